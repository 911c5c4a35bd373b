/*
 * Builds field mappings for every item of an open form and stores them, replacing the mappings
 * already kept for that form type. System forms take each item's alias from the application's form
 * resource data. Other forms take the items bound to the given table from the form's item list. At
 * the end, the entries found are passed to UiInformationFromFieldController.AddEntries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1Print.LRF;
using B1Print.Model;
using SAPbouiCOM;
using Shared.Control;
using SBO.UI;
using SBO.UI.FormItemCollections;

namespace B1Print.Control
{
    // ReSharper disable once InconsistentNaming
    internal class UiInformationFromFieldMapperController
    {
        public static void MapForm(B1Form eventForm, string table)
        {
            Notification.StatusbarWarning(Translation.StartingMapping);
            string formType = eventForm.TypeEx;
            List<DynamicSyntaxEntry> dynamicSyntaxEntries = new List<DynamicSyntaxEntry>();
            if (eventForm.IsSystem)
            {
                FormInfo formInfo = Connection.SboApplication.ResourceData.GetFormInfo(formType);
                ItemCollection items = eventForm.Items;
                // Items whose information lookup throws are skipped silently, and an item UID
                // already seen is not added twice.
                for (int i = 0; i < items.Count; i++)
                {
                    try
                    {
                        string itemUid = items[i].UniqueID;
                        string itemAlias = formInfo.GetItemInfo(itemUid, "-1").Alias;
                        if (!String.IsNullOrEmpty(itemAlias) && !dynamicSyntaxEntries.Any(x => x.ItemUid == itemUid))
                        {
                            dynamicSyntaxEntries.Add(new DynamicSyntaxEntry(String.Empty, String.Empty, formType, itemUid, itemAlias, table));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                // The form is frozen during the scan and unfrozen in finally, even if reading the
                // items throws.
                eventForm.Freeze();
                try
                {
                    // Brackets are removed only for this comparison, so "[T1]" matches a data
                    // table named t1. The entries still store table as it was passed, and later
                    // lookups must use that same form.
                    string defaultTable = table.Replace("[", String.Empty).Replace("]", String.Empty);
                    foreach (var item in XmlItemController.GetAllItems(eventForm))
                    {
                        if (item.DataBound && item.DataTable.ToUpperInvariant() == defaultTable.ToUpperInvariant() && !dynamicSyntaxEntries.Any(x => x.ItemUid == item.UniqueId))
                        {
                            dynamicSyntaxEntries.Add(new DynamicSyntaxEntry(String.Empty, String.Empty, formType, item.UniqueId, item.DataAlias, table));
                        }
                    }
                }
                finally
                {
                    eventForm.UnFreeze();
                }
            }
            Notification.StatusbarSuccess(string.Format(Translation.MappingDone, dynamicSyntaxEntries.Count));
            // When no entries were found, AddEntries does nothing, so the mappings stored earlier
            // for this form type are kept.
            UiInformationFromFieldController.AddEntries(dynamicSyntaxEntries);
        }
    }
}
