/*
 * Reads the DocEntry of the document shown on a form, for sales and purchase documents and a fixed
 * list of other form types. It also keeps a shared nullable value for the last pressed entry,
 * which ResetLastPressed clears.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.UI;

namespace SBO.AddonLogic.Control.CopySystemInformation
{
    internal class DocEntryController
    {
        #region Properties
        /// <summary>
        /// Static, so every instance shares one value; null means no entry is held.
        /// </summary>
        internal static int? LastPressedDocEntry { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        #endregion

        #region Internal CLR methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal int? GetDocEntryFromForm(B1Form eventForm)
        {
            // TypeEx strings accepted in addition to sales and purchase document forms.
            var nonItemDocumentFormTypes = new List<string> { "65211", "65213", "65214", "170", "426", "720", "721", "940", "1250000940", "60110" };
            if (ID.FormType.IsSalesOrPurchaseDocument(eventForm.TypeEx) || nonItemDocumentFormTypes.Contains(eventForm.TypeEx))
            {
                // The data source name comes from the form type; an empty result means no table is
                // known and the method returns null.
                var tableName = ID.Table.GetFromFormType(eventForm.TypeEx);

                if (!string.IsNullOrEmpty(tableName))
                {
                    try
                    {
                        // Any exception while reading DocEntry from the form's data source gives
                        // null instead of reaching the caller.
                        return eventForm.DBDatasources[tableName].GetValueAsInteger("DocEntry");
                    }
                    catch
                    {
                        return null;
                    }
                }
            }

            // Also null when the form type is not covered at all.
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void ResetLastPressed()
        {
            LastPressedDocEntry = null;
        }
        #endregion
    }
}
