using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.DataAccess;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using Shared.LRF;

namespace Shared.Control
{
    /// <summary>
    /// The select-users dialog (BOY_SBO_SELECTUSERS): a list of the users and user groups to tick;
    /// OK writes the ticked codes, separated by commas, into the field of the form that opened it.
    /// Other modules open it from a button or from the right-click entry of their users field.
    /// </summary>
    public static class SelectUsers
    {
        public const string FormType = "BOY_SBO_SELECTUSERS";
        private const string MenuUid = "BOY_SBO_SELUSR";
        private const string Grid = "BOY_1";
        private const string Table = "BOY_2";
        private const string Include = "Include";
        private const string Parent = "BOY_U1";

        /// <summary>
        /// Opens the dialog for a field (an edit, or a matrix column's cell) of the parent form,
        /// with the codes already in it ticked.
        /// </summary>
        public static void OpenForm(B1Form parentForm, BoFormItemTypes itemType, string itemUid, string colUid = null, int row = 0)
        {
            Module.FeedbackSelectUsersCount++;
            string current = itemType == BoFormItemTypes.it_MATRIX
                ? new B1Matrix(parentForm.Items[itemUid].InnerItem, parentForm).Columns[colUid].GetValueAsString(row)
                : parentForm.Items[itemUid].ItemValue;
            var selected = (current ?? string.Empty).Split(',', ';').Select(u => u.Trim().ToLowerInvariant()).ToList();

            var form = new B1Form(Translation.SelectUsers, FormType, BoFormBorderStyle.fbs_Fixed, 400, 400);
            form.UserDatasources.Add(Parent, BoDataType.dt_LONG_TEXT);
            form.UserDatasources[Parent].ValueAsString = string.Join("|", parentForm.UniqueID, itemType == BoFormItemTypes.it_MATRIX ? "M" : "E", itemUid, colUid ?? string.Empty, row.ToString());
            B1DataTable table = form.DataTables.Add(Table);
            table.Columns.Add(Include, BoFieldsType.ft_AlphaNumeric, 1);
            table.Columns.Add("Code", BoFieldsType.ft_AlphaNumeric, 50);
            table.Columns.Add("Name", BoFieldsType.ft_AlphaNumeric, 155);
            var entries = new List<KeyValuePair<string, string>>();
            using (var reader = DataLayer.GetRecords("SELECT \"USER_CODE\", \"U_NAME\" FROM \"OUSR\" ORDER BY \"USER_CODE\"", SBO.QueryParsingOptions.NoConversion))
            {
                entries.AddRange(reader.Rows.Select(r => new KeyValuePair<string, string>(r.GetValueAsString("USER_CODE"), r.GetValueAsString("U_NAME"))));
            }

            entries.AddRange(UserGroupController.GetUserGroups().Values.Select(g => new KeyValuePair<string, string>(g.Code, g.Name)));
            table.Rows.Add(entries.Count);
            for (int i = 0; i < entries.Count; i++)
            {
                table.SetValue(Include, i, selected.Contains(entries[i].Key.ToLowerInvariant()) ? Y.Yes : Y.No);
                table.SetValue("Code", i, entries[i].Key);
                table.SetValue("Name", i, entries[i].Value);
            }

            B1Grid grid = form.Grids.Add(Grid, table, 370, 320);
            grid.Move(5, 5);
            form.Buttons.AddOk();
            form.Buttons.AddCancel();
            form.UnFreeze();
        }

        /// <summary>
        /// OK of the dialog: the ticked codes go into the parent's field.
        /// </summary>
        public static void HandleItemEvent(B1ItemEvent pVal, B1Form form)
        {
            if (pVal.FormTypeEx != FormType || !pVal.IsItemPressed("1"))
            {
                return;
            }

            string[] parent = form.UserDatasources[Parent].ValueAsString.Split('|');
            B1DataTable table = form.DataTables[Table];
            var users = new List<string>();
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (table.GetValueAsString(Include, i) == Y.Yes)
                {
                    users.Add(table.GetValueAsString("Code", i));
                }
            }

            B1Form parentForm;
            if (B1Form.IsFormOpen(parent[0], false, out parentForm))
            {
                if (parent[1] == "M")
                {
                    new B1Matrix(parentForm.Items[parent[2]].InnerItem, parentForm).Columns[parent[3]].SetValue(int.Parse(parent[4]), string.Join(",", users));
                }
                else
                {
                    parentForm.Items[parent[2]].ItemValue = string.Join(",", users);
                }
            }

            form.Close();
        }

        /// <summary>
        /// Right-click on the users field of a form of the given type offers the dialog.
        /// </summary>
        public static void HandleRightClickEvent(B1RightClickEvent pVal, B1Form form, string formType, string itemUid)
        {
            if (pVal.BeforeAction && form.TypeEx == formType && pVal.ItemUid == itemUid)
            {
                RightClickController.GetRightClickMenuItemParent().AddMenuItem(MenuUid, Translation.SelectUsers);
            }
            else if (!pVal.BeforeAction)
            {
                B1MenuItem.RemoveMenuItem(MenuUid);
            }
        }

        /// <summary>
        /// The right-click entry opens the dialog for the users field.
        /// </summary>
        public static void HandleMenuEvent(B1MenuEvent pVal, B1Form form, string formType, BoFormItemTypes itemType, string itemUid)
        {
            if (pVal.MenuUID == MenuUid && !pVal.BeforeAction && form != null && form.TypeEx == formType)
            {
                OpenForm(form, itemType, itemUid);
            }
        }
    }
}
