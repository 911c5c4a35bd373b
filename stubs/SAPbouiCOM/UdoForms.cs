// Stand-in for the client's own handling of a form that edits a user-defined object (its
// object type is a UDO code): the form gets a DB data source for the object's table and each of
// its child tables, and the client adds, updates, finds and removes the object's records through
// the DI object service, lines included.
using System;
using System.Linq;

namespace SAPbouiCOM
{
    internal static class UdoForms
    {
        /// <summary>The object's table and child tables (with '@'), or null when the type is no UDO.</summary>
        internal static string[] Tables(Application application, string objectType)
        {
            if (string.IsNullOrEmpty(objectType) || ClientObjects.ForObject(objectType) != null) return null;
            var code = objectType.Replace("'", "''");
            var header = CompanyDb.Query(application, "SELECT \"TableName\" FROM \"OUDO\" WHERE \"Code\" = '" + code + "'");
            if (header.Rows.Count == 0) return null;
            var children = CompanyDb.Query(application, "SELECT \"TableName\" FROM \"UDO1\" WHERE \"Code\" = '" + code + "' ORDER BY \"SonNum\"");
            return new[] { header.Rows[0][0] }.Concat(children.Rows.Select(r => r[0])).Select(t => "@" + Values.Text(t)).ToArray();
        }

        /// <summary>The object's data sources; the form starts in add mode on a new record.</summary>
        internal static void AddDataSources(Application application, Form form)
        {
            var tables = Tables(application, form.BusinessObject.Type);
            if (tables == null) return;
            foreach (var table in tables)
                if (form.DataSources.DBDataSources.List.Find(table) == null) form.DataSources.DBDataSources.Add(table);
            var main = form.DataSources.DBDataSources.Item(tables[0]);
            main.InsertRecord(0);
            SetDefaults(form, main);
            form.Mode = BoFormMode.fm_ADD_MODE;
        }

        /// <summary>A new record of the object starts with the default values of its user fields.</summary>
        internal static void SetDefaults(Form form, DBDataSource main)
        {
            var tables = Tables(form.Application, form.BusinessObject.Type);
            if (tables == null) return;
            var defaults = CompanyDb.Query(form.Application, "SELECT \"AliasID\", \"Dflt\" FROM \"CUFD\" WHERE \"TableID\" = '" + tables[0].Replace("'", "''") + "' AND \"Dflt\" IS NOT NULL AND \"Dflt\" <> ''");
            foreach (var row in defaults.Rows)
                main.SetValue("U_" + Values.Text(row[0]), 0, Values.Text(row[1]));
        }

        /// <summary>Loads the lines of the loaded record into the child data sources, by its DocEntry (a document) or Code.</summary>
        internal static void LoadLines(Form form)
        {
            var tables = Tables(form.Application, form.BusinessObject.Type);
            if (tables == null) return;
            var header = form.DataSources.DBDataSources.Item(tables[0]);
            var keyField = header.Fields.Cast<Field>().Any(f => f.Name == "Code") ? "Code" : "DocEntry";
            foreach (var table in tables.Skip(1))
            {
                var conditions = new Conditions();
                var c = conditions.Add();
                c.Alias = keyField;
                c.CondVal = header.GetValue(keyField, 0).Trim();
                form.DataSources.DBDataSources.Item(table).Query(conditions);
            }
        }

        /// <summary>Adds or updates the record of the form's data sources; false, with the error in the status bar, when the object service refuses.</summary>
        internal static bool Write(Form form, bool add)
        {
            var tables = Tables(form.Application, form.BusinessObject.Type);
            if (tables == null) return true;
            var service = form.Application.Session.GetCompanyService().GetGeneralService(form.BusinessObject.Type);
            var data = (SAPbobsCOM.GeneralData)service.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralData);
            var header = form.DataSources.DBDataSources.Item(tables[0]);
            // What was typed in a matrix bound to a child table goes into its data source first.
            foreach (var matrix in form.Items.List.Select(i => i.Specific).OfType<Matrix>().Where(m => m.Columns.List.Any(c => c.DataBind.DataBound && tables.Skip(1).Contains(c.DataBind.TableName, StringComparer.OrdinalIgnoreCase))))
                matrix.FlushToDataSource();
            foreach (Field field in header.Fields)
                if (field.Name == "Code" || field.Name == "Name" || field.Name.StartsWith("U_", StringComparison.Ordinal) || (!add && field.Name == "DocEntry"))
                    data.SetProperty(field.Name, Value(header.GetValue(field.Name, header.Offset)));
            foreach (var table in tables.Skip(1))
            {
                var lines = form.DataSources.DBDataSources.Item(table);
                var child = data.Child(table);
                for (var row = 0; row < lines.Size; row++)
                {
                    var userFields = lines.Fields.Cast<Field>().Where(f => f.Name.StartsWith("U_", StringComparison.Ordinal)).ToList();
                    if (userFields.All(f => lines.GetValue(f.Name, row).Trim().Length == 0)) continue;
                    var line = child.Add();
                    // A field left empty is not given, so the object service takes its default.
                    foreach (var field in userFields.Where(f => Value(lines.GetValue(f.Name, row)) != null)) line.SetProperty(field.Name, Value(lines.GetValue(field.Name, row)));
                }
            }
            try
            {
                if (add) service.Add(data);
                else service.Update(data);
                return true;
            }
            catch (Exception e)
            {
                form.Application.ShowStatus(e.Message, BoStatusBarMessageType.smt_Error);
                return false;
            }
        }

        /// <summary>Removes the record with the key, lines included.</summary>
        internal static void Remove(Form form, string keyField, string key)
        {
            if (Tables(form.Application, form.BusinessObject.Type) == null) return;
            var service = form.Application.Session.GetCompanyService().GetGeneralService(form.BusinessObject.Type);
            var parameters = (SAPbobsCOM.GeneralDataParams)service.GetDataInterface(SAPbobsCOM.GeneralServiceDataInterfaces.gsGeneralDataParams);
            parameters.SetProperty(keyField, key);
            service.Delete(parameters);
        }

        private static object Value(string text)
        {
            text = text.Trim();
            return text.Length == 0 ? null : text;
        }
    }
}
