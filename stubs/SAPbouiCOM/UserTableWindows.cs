// Stand-in for the client's user-defined windows (Tools > User-Defined Windows, menu 51200): one
// entry "<TABLE> - <Description>" per user table without an object (OUTB), read from the company
// database when the menu is looked at. An entry opens the table's window (form type UDT_<TABLE>):
// matrix "3" with the table's rows (Code, Name and its user fields, bound to "@<TABLE>") and the
// buttons "1" and "2". Typing in a cell puts the window in update mode; "1" in update mode writes
// the rows back to the table (new codes added, existing ones updated) through the DI API.
using System;
using System.Linq;

namespace SAPbouiCOM
{
    internal static class UserTableWindows
    {
        internal const string MenuUid = "51200";
        private const string FormTypePrefix = "UDT_";

        /// <summary>Lists the tables without an object under the menu, as the company database holds them now.</summary>
        internal static void Refresh(MenuItem menu)
        {
            var tables = CompanyDb.Query(menu.Application, "SELECT \"TableName\", \"Descr\" FROM \"OUTB\" WHERE \"ObjectType\" = "
                + (int)SAPbobsCOM.BoUTBTableType.bott_NoObject + " ORDER BY \"TblNum\"");
            menu.Children.List.RemoveAll(IsEntry);
            for (var i = 0; i < tables.Rows.Count; i++)
                menu.Children.Add((51201 + i).ToString(System.Globalization.CultureInfo.InvariantCulture),
                    Values.Text(tables.Rows[i][0]) + " - " + Values.Text(tables.Rows[i][1]), BoMenuType.mt_STRING, -1);
        }

        /// <summary>An entry of the menu by UID, looked for after the menu is read anew.</summary>
        internal static MenuItem Find(Application application, string uid)
        {
            var menu = application.Menus.Find(MenuUid);
            return menu?.SubMenus.Find(uid);
        }

        /// <summary>The form type of the window an entry of the menu opens, else null.</summary>
        internal static string FormType(MenuItem item)
        {
            if (!IsEntry(item) || item.ParentMenus.Parent?.UID != MenuUid) return null;
            return FormTypePrefix + item.String.Substring(0, item.String.IndexOf(" - ", StringComparison.Ordinal));
        }

        /// <summary>Fills a newly opened window of a table with its rows, in OK mode.</summary>
        internal static void Load(Form form)
        {
            var table = Table(form);
            if (table == null) return;
            var description = CompanyDb.Query(form.Application, "SELECT \"Descr\" FROM \"OUTB\" WHERE \"TableName\" = '" + table.Replace("'", "''") + "'");
            form.Title = table + " - " + (description.Rows.Count > 0 ? Values.Text(description.Rows[0][0]) : string.Empty);
            var rows = form.DataSources.DBDataSources.Item("@" + table);
            var matrix = (Matrix)form.Items.Add("3", BoFormItemTypes.it_MATRIX).Specific;
            foreach (Field field in rows.Fields)
                if (field.Name == "Code" || field.Name == "Name" || field.Name.StartsWith("U_", StringComparison.Ordinal))
                    matrix.Columns.Add(field.Name, BoFormItemTypes.it_EDIT).DataBind.SetBound(true, rows.TableName, field.Name);
            form.Items.Add("1", BoFormItemTypes.it_BUTTON).Caption = "OK";
            form.Items.Add("2", BoFormItemTypes.it_BUTTON).Caption = "Cancel";
            rows.Query();
            matrix.LoadFromDataSource();
            form.Mode = BoFormMode.fm_OK_MODE;
        }

        /// <summary>Writes the rows with a code back to the table; false, with the error in the status bar, when the DI API refuses one.</summary>
        internal static bool Write(Form form)
        {
            var table = Table(form);
            if (table == null) return true;
            ((Matrix)form.Items.Item("3").Specific).FlushToDataSource();
            var rows = form.DataSources.DBDataSources.Item("@" + table);
            var session = form.Application.Session;
            var userTable = session.UserTables.Item(table);
            for (var row = 0; row < rows.Size; row++)
            {
                var code = rows.GetValue("Code", row).Trim();
                if (code.Length == 0) continue;
                var exists = userTable.GetByKey(code);
                userTable.Code = code;
                userTable.Name = rows.GetValue("Name", row).Trim();
                foreach (Field field in rows.Fields)
                    if (field.Name.StartsWith("U_", StringComparison.Ordinal))
                        userTable.UserFields.Fields.Item(field.Name).Value = rows.GetValue(field.Name, row).Trim();
                if ((exists ? userTable.Update() : userTable.Add()) != 0)
                {
                    form.Application.ShowStatus(session.GetLastErrorDescription(), BoStatusBarMessageType.smt_Error);
                    return false;
                }
            }
            return true;
        }

        private static bool IsEntry(MenuItem item) => int.TryParse(item.UID, out var uid) && uid > 51200 && uid < 51456;

        private static string Table(Form form) => form.TypeEx.StartsWith(FormTypePrefix, StringComparison.Ordinal) ? form.TypeEx.Substring(FormTypePrefix.Length) : null;
    }
}
