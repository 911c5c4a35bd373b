/*
 * Holds the export format, open-after-generation flag and file-name template of a save report
 * action, and serves the template in a requested language. The template is translated through
 * LanguageController with key BOY_SAVE_FILE and this action's code. When the result is empty, it
 * falls back to the default template. The result is cached per language.
 */
using System.Collections.Generic;
using B1Print.Control;

namespace B1Print.Model
{
    public class ReportActionSave
    {
        private readonly string _code;
        private readonly string _templateFileName;

        public ReportActionSave(string code, ReportExportType reportExportType, string templateFileName, bool openAfterGeneration)
        {
            _code = code;
            ReportExportType = reportExportType;
            _templateFileName = templateFileName;
            OpenAfterGeneration = openAfterGeneration;
        }

        public ReportExportType ReportExportType { get; private set; }
        public bool OpenAfterGeneration { get; private set; }

        /// <summary>
        /// Keyed by int?, unlike the email caches, but null is never stored, because
        /// GetTemplateFileName returns the default before reaching the cache.
        /// </summary>
        private readonly Dictionary<int?, string> _templateFileNameTranslations = new Dictionary<int?, string>();

        public string GetTemplateFileName(int? lang)
        {
            if (lang == null)
            {
                return _templateFileName;
            }
            else
            {
                if (_templateFileNameTranslations.ContainsKey(lang))
                {
                    return _templateFileNameTranslations[lang];
                }
                else
                {
                    string translation = LanguageController.GetTranslation("BOY_SAVE_FILE", _code, (int)lang);
                    if (string.IsNullOrEmpty(translation))
                    {
                        translation = _templateFileName;
                    }
                    _templateFileNameTranslations.Add(lang, translation);
                    return translation;
                }
            }
        }
    }
}
