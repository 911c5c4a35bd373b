/*
 * Strips every ampersand from a caption when the add-on runs in Hebrew and returns any other
 * caption unchanged.
 */
using System;
using SBO.AddonLogic.Model;
using SBO.Logging;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    public static class LanguageHandler
    {
        /// <summary>
        /// A null caption throws, because Contains is called before the language check.
        /// </summary>
        public static string PrepareCaption(string caption)
        {
            if (caption.Contains("&") && Addon.CurrentRunningLanguage == BoLanguages.ln_Hebrew)
            {
                return caption.Replace("&", string.Empty);
            }

            return caption;
        }
    }
}
