using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.Businesslogic;
using SBO.Logging;

namespace SBO.UI
{
    /// <summary>
    /// The per-language cache of form layouts: a form built in code is saved as XML once, and
    /// later openings load it from the cache instead of building it again.
    /// </summary>
    public partial class B1Form
    {
        private static bool _sendExternalEventOnLoadOfXmlForm = true;

        /// <summary>
        /// When true (the default), loading a form from the XML cache raises FormLoadedFromXml;
        /// callers turn it off while they build a form that others must not react to yet.
        /// </summary>
        public static bool SendExternalEventOnLoadOfXmlForm
        {
            get { return _sendExternalEventOnLoadOfXmlForm; }
            set { _sendExternalEventOnLoadOfXmlForm = value; }
        }

        /// <summary>
        /// Raised with the new form when a form is loaded from the XML cache (see
        /// SendExternalEventOnLoadOfXmlForm).
        /// </summary>
        public static event Action<B1Form> FormLoadedFromXml;

        /// <summary>
        /// The cache file of a form type for the running language:
        /// &lt;user cache folder&gt;/&lt;formType&gt;_&lt;language&gt;.xml.
        /// </summary>
        public static string GetXmlCachePath(string formType)
        {
            return Path.Combine(Addon.AddonData.GetUserCachedDataFolder(), string.Format("{0}_{1}.xml", formType, Addon.LanguageIdentifier));
        }

        /// <summary>
        /// Opens a new form of the type from the XML cache; null when there is no cached layout
        /// (or the add-on runs in XML mode, where forms are always built from code). A cache file
        /// the client refuses is deleted, so the form is built from code again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Form GetFromXml(string formType)
        {
            return GetFromXml(formType, GetXmlCachePath(formType));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static B1Form GetFromXml(string formType, string xmlPath)
        {
            if (AddonData.IsXmlMode || string.IsNullOrEmpty(xmlPath) || !File.Exists(xmlPath))
                return null;
            var form = new B1Form();
            form._typeEx = formType;
            try
            {
                form.LoadFormFromXml(xmlPath, GenerateUniqueFormUid(formType), null);
            }
            catch (Exception e)
            {
                Log.WriteDefaultLogEntry("Cached form layout " + xmlPath + " could not be loaded and is deleted: " + e.Message, LogEntryType.Warning);
                TryDelete(xmlPath);
                return null;
            }
            return form;
        }

        /// <summary>
        /// Creates the inner form from a cached layout under a new unique id. Replacements swap
        /// the tables of DB data sources (a history window reads the log tables of its UDO).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void LoadFormFromXml(string xmlPath, string uniqueId, List<LogInstanceTableReplace> replacements)
        {
            var xml = File.ReadAllText(xmlPath);
            if (replacements != null)
            {
                foreach (var replacement in replacements)
                    xml = xml.Replace("\"" + replacement.OriginalTable + "\"", "\"" + replacement.ReplacementTable + "\"");
            }
            var creationParams = (FormCreationParams)Connection.SboApplication.CreateObject(BoCreatableObjectType.cot_FormCreationParams);
            creationParams.UniqueID = uniqueId;
            creationParams.FormType = TypeEx;
            creationParams.XmlData = xml;
            var form = Connection.SboApplication.Forms.AddEx(creationParams);
            _innerForm = form;
            _typeEx = form.TypeEx;
            if (!form.Visible)
                _showOnUnfreeze = true;
            SetupFormItemCollections();
            if (SendExternalEventOnLoadOfXmlForm && FormLoadedFromXml != null)
                FormLoadedFromXml(this);
        }

        /// <summary>
        /// Saves the form's layout to the XML cache of its type and the running language. The
        /// layout is saved hidden and with a neutral uid, so every load shows it fresh.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToXML()
        {
            var path = GetXmlCachePath(TypeEx);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // Only the form itself is saved hidden; its items keep their own visibility.
                var xml = _innerForm.GetAsXML();
                var formStart = xml.IndexOf("<form ", StringComparison.Ordinal);
                var formVisible = formStart < 0 ? -1 : xml.IndexOf(" visible=\"1\"", formStart, StringComparison.Ordinal);
                if (formVisible >= 0 && formVisible < xml.IndexOf('>', formStart))
                    xml = xml.Remove(formVisible, 12).Insert(formVisible, " visible=\"0\"");
                File.WriteAllText(path, xml);
            }
            catch (Exception e)
            {
                // A layout that cannot be cached is built from code next time; the form itself works.
                Log.WriteDefaultLogEntry("Could not cache the layout of form " + TypeEx + ": " + e.Message, LogEntryType.Warning);
            }
        }

        /// <summary>
        /// Deletes the cached layouts of every form type (all languages), so forms are built from
        /// code again.
        /// </summary>
        public static void ClearXmlCache()
        {
            var folder = Addon.AddonData.GetUserCachedDataFolder();
            if (!Directory.Exists(folder))
                return;
            foreach (var file in Directory.GetFiles(folder, "*.xml").Where(f => Path.GetFileName(f).Contains("_")))
                TryDelete(file);
        }

        private static void TryDelete(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        /// <summary>
        /// The form a sidebar (the user-defined-fields form, type "-&lt;parent type&gt;") belongs
        /// to: the open form whose UDF form is this one, else the newest form of the parent type.
        /// Null when none is open.
        /// </summary>
        public static B1Form GetParentFormToSidebar(string sidebarUid)
        {
            var forms = Connection.SboApplication.Forms.Cast<SAPbouiCOM.Form>().ToList();
            var parent = forms.FirstOrDefault(f => !string.IsNullOrEmpty(f.UDFFormUID) && f.UDFFormUID == sidebarUid);
            if (parent == null)
            {
                var sidebar = forms.FirstOrDefault(f => f.UniqueID == sidebarUid);
                if (sidebar == null || !sidebar.TypeEx.StartsWith("-", StringComparison.Ordinal))
                    return null;
                var parentType = sidebar.TypeEx.Substring(1);
                parent = forms.LastOrDefault(f => f.TypeEx == parentType && f.TypeCount == sidebar.TypeCount)
                         ?? forms.LastOrDefault(f => f.TypeEx == parentType);
            }
            return parent == null ? null : new B1Form(parent);
        }
    }
}
