/*
 * Lists every user-defined table, field, key and object of the company in a grid, and on Export
 * writes the ticked ones to a folder. OpenForm gets the form from DesignForm, then fills the data
 * table from the controller with every row ticked. Pressing Export gathers the ticked rows as
 * "type|name" keys. It then queries the controller again and passes on only the items whose
 * rebuilt key is in that set. The name formats in GetItems and in Export must stay identical, or a
 * ticked row matches nothing and is left out without any message.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MasterDataManager.LRF;
using MasterDataManager.MetaDataManager.Control;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.MetaDataManager.View
{
    /// <summary>
    /// The metadata manager's export form: every user-defined table, field, key and object of the
    /// company in a grid, all included; Export writes the included ones to the folder.
    /// </summary>
    public class MetadataManagerExportForm : ModuleFormAdapter
    {
        /// <summary>
        /// Key for GetFromXml and for the FormTypeEx check in EventItem.
        /// </summary>
        public const string FormType = "BOY_81_MDMFE";

        private struct UserDataSource
        {
            /// <summary>
            /// Holds the folder path typed into the edit text; it is created with 254 characters in
            /// DesignForm.
            /// </summary>
            public const string Folder = "BOY_U1";
        }

        private struct DataTable
        {
            public const string Uid = "BOY_DT1";

            public struct Columns
            {
                /// <summary>
                /// Single-character column that the grid shows as a checkbox; Export counts a row
                /// only when it holds "Y".
                /// </summary>
                public const string Include = "BOY_DT1A";
                public const string Type = "BOY_DT1B";
                public const string Name = "BOY_DT1C";
            }
        }

        private struct Item
        {
            public const string Folder = "BOY_E1";
            public const string Grid = "BOY_G1";
            public const string Export = "BOY_B1";
        }

        public MetadataManagerExportForm(AddonData addonData)
            : base(addonData)
        {
        }

        public static void OpenForm()
        {
            // DesignForm returns the stored form when there is one and builds it otherwise, so the
            // rows are always filled here.
            var form = DesignForm();
            using (form.Freeze())
            {
                var items = form.DataTables[DataTable.Uid];
                // Starts from an empty table, so the grid holds exactly the items returned by
                // GetItems.
                items.Rows.Clear();
                foreach (var item in GetItems())
                {
                    items.Rows.Add();
                    // Add appends at the end, so the new row is Count - 1; after the third Add,
                    // Count is 3 and the row index is 2.
                    var row = items.Rows.Count - 1;
                    items.SetValue(DataTable.Columns.Include, row, "Y");
                    items.SetValue(DataTable.Columns.Type, row, item.Key);
                    items.SetValue(DataTable.Columns.Name, row, item.Value);
                }
                form.Grids[Item.Grid].AutoResizeColumns();
            }
        }

        /// <summary>
        /// Type and name of each item as the grid and the import result show them.
        /// </summary>
        private static IEnumerable<KeyValuePair<string, string>> GetItems()
        {
            // Tables come first, then fields, keys and objects. A field shows as table + ".U_" +
            // name, e.g. table "@ORDERS" and field "Qty" give "@ORDERS.U_Qty". A key shows as
            // table + "." + key name, and an object by its code.
            return MetadataImportExportController.GetUdfTables().Select(x => Pair(Translation.UserDefinedTable, x.TableName))
                .Concat(MetadataImportExportController.GetUdfFields().Select(x => Pair(Translation.UserDefinedField, x.TableName + ".U_" + x.Name)))
                .Concat(MetadataImportExportController.GetUdfKeys().Select(x => Pair(Translation.UserDefinedKey, x.TableName + "." + x.KeyName)))
                .Concat(MetadataImportExportController.GetUdos().Select(x => Pair(Translation.UserDefinedObject, x.Code)));
        }

        private static KeyValuePair<string, string> Pair(string type, string name)
        {
            return new KeyValuePair<string, string>(type, name);
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            // Acts only for this form type and only when the Export button is pressed.
            if (pVal.FormTypeEx == FormType && pVal.IsItemPressed(Item.Export))
                Export(eventForm);
        }

        /// <summary>
        /// The included rows are matched by type and name against the company's metadata as it is now.
        /// </summary>
        private static void Export(B1Form eventForm)
        {
            var folder = eventForm.UserDatasources[UserDataSource.Folder].ValueAsString;
            // An empty path gets its own message before the existence check.
            if (string.IsNullOrEmpty(folder))
            {
                Notification.StatusbarError(SboTranslation.NoFolderSelected);
                return;
            }
            if (!Directory.Exists(folder))
            {
                Notification.StatusbarError(Translation.TargetFolderDoesNotExist);
                return;
            }

            var items = eventForm.DataTables[DataTable.Uid];
            var included = new HashSet<string>();
            for (var row = 0; row < items.Rows.Count; row++)
            {
                // Rows that are not ticked are skipped.
                if (items.GetValueAsString(DataTable.Columns.Include, row) == "Y")
                    included.Add(items.GetValueAsString(DataTable.Columns.Type, row) + "|" + items.GetValueAsString(DataTable.Columns.Name, row));
            }

            // Items are read from the company again, not from the grid. An item removed since the
            // grid was filled is no longer exported, and one added since is not in the set. The
            // arguments go in the order tables, fields, objects, keys.
            MetadataImportExportController.Export(folder,
                MetadataImportExportController.GetUdfTables().Where(x => included.Contains(Translation.UserDefinedTable + "|" + x.TableName)).ToList(),
                MetadataImportExportController.GetUdfFields().Where(x => included.Contains(Translation.UserDefinedField + "|" + x.TableName + ".U_" + x.Name)).ToList(),
                MetadataImportExportController.GetUdos().Where(x => included.Contains(Translation.UserDefinedObject + "|" + x.Code)).ToList(),
                MetadataImportExportController.GetUdfKeys().Where(x => included.Contains(Translation.UserDefinedKey + "|" + x.TableName + "." + x.KeyName)).ToList());
            Notification.StatusbarSuccess(SboTranslation.ExportComplete);
        }

        private static B1Form DesignForm()
        {
            // Returns null when no stored form exists; only then is the form built and then saved
            // with SaveToXML.
            var form = B1Form.GetFromXml(FormType);
            if (form == null)
            {
                form = new B1Form(Translation.MetadataManager + " - " + Translation.Export, FormType, BoFormBorderStyle.fbs_Fixed, 500, 400);
                form.UserDatasources.Add(UserDataSource.Folder, BoDataType.dt_SHORT_TEXT, 254);
                var folder = form.EditTexts.Add(Item.Folder, SboTranslation.FolderToExportTo, UserDataSource.Folder, 300);

                var items = form.DataTables.Add(DataTable.Uid);
                // Include needs one character for "Y"; Type holds 50 and Name 254.
                items.Columns.Add(DataTable.Columns.Include, BoFieldsType.ft_AlphaNumeric, 1);
                items.Columns.Add(DataTable.Columns.Type, BoFieldsType.ft_AlphaNumeric, 50);
                items.Columns.Add(DataTable.Columns.Name, BoFieldsType.ft_AlphaNumeric, 254);
                var grid = form.Grids.Add(Item.Grid, items, 480, 300);
                // The grid sits 5 units below the folder edit text.
                grid.PlaceBelow(folder, 5);
                grid.CheckBoxColumns[DataTable.Columns.Include].TitleObject.Caption = SboTranslation.Include;
                grid.Columns[DataTable.Columns.Type].TitleObject.Caption = Translation.Type;
                // Type and Name are read-only, so the keys Export rebuilds match the text the rows
                // were filled with.
                grid.Columns[DataTable.Columns.Type].Editable = false;
                grid.Columns[DataTable.Columns.Name].TitleObject.Caption = SboTranslation.Name;
                grid.Columns[DataTable.Columns.Name].Editable = false;

                // The OK-style button carries the Export id, and pressing it raises the event
                // handled in EventItem.
                form.Buttons.AddOk(Item.Export, Translation.Export);
                form.Buttons.AddCancel();
                form.SaveToXML();
            }
            return form;
        }
    }
}
