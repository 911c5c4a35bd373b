/*
 * Stores and maintains data launcher entries: for each form type and record key, an ordered list
 * of elements, each of which can offer functions that run an external program with the element's
 * data. Elements live in @BOY_BUTTONS_DL and functions in @BOY_BUTTONS_DLF. @BOY_BUTTONS_DLAF ties
 * the two, its BOY_DATA holding an element Code and its BOY_FUNK a function Code. Reads go through
 * the read-only data layer, and writes through ExecuteCommand or a B1UserTable, with SQL built by
 * concatenating quote-escaped values. Element order is kept in U_BOY_SORT, which the remove and
 * move methods shift to close gaps and swap neighbours.
 */
using System.Collections.Generic;
using SBO.DataAccess;
using FunctionButtons.Model;
using SBO.DI;
using SBO.DI.Metadata;
using SBO.Businesslogic;

namespace FunctionButtons.Control
{
    public static class DataLauncherController
    {
        public static List<DataLauncherElement> GetDataLauncherElements(string formType, string key)
        {
            List<DataLauncherElement> list = new List<DataLauncherElement>();

            // Rows come back ordered by U_BOY_SORT, so the list order is the display order.
            string sqlQuery = "SELECT Code, U_BOY_DESC, U_BOY_DATA, U_BOY_SORT FROM [@BOY_BUTTONS_DL] WHERE U_BOY_TYPE='" + EscapeSql(formType) + "' AND U_BOY_KEY='" + EscapeSql(key) + "' ORDER BY U_BOY_SORT";
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sqlQuery);
            try
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    list.Add(new DataLauncherElement(
                        row.GetValueAsString("Code"),
                        row.GetValueAsString("U_BOY_DESC"),
                        row.GetValueAsString("U_BOY_DATA"),
                        row.GetValueAsInteger("U_BOY_SORT")
                        ));
                }
            }
            finally
            {
                // Closing in finally releases the reader even when reading a row throws.
                reader.Close();
            }
            return list;
        }

        public static int GetNumberOfDataLauncherFunctions()
        {
            // Functions with an empty name are left out of the count.
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger("SELECT COUNT(*) FROM [@BOY_BUTTONS_DLF] WHERE U_BOY_NAME!=''");
        }

        public static void UpdateDataLauncherFunctions(IEnumerable<DataLauncherFunction> dataLauncherFunctions, List<string> functionsToDelete)
        {
            B1UserTable utf = new B1UserTable("BOY_BUTTONS_DLF");
            // Deletes run before adds and updates. Each deleted function also loses its ties in
            // @BOY_BUTTONS_DLAF, so no element keeps offering a removed function. Codes not found
            // in the table are skipped.
            foreach (string function in functionsToDelete)
            {
                if (utf.GetByKey(function))
                {
                    utf.Remove();
                    DataLayer.ExecuteCommand("DELETE FROM [@BOY_BUTTONS_DLAF] WHERE U_BOY_FUNK='" + EscapeSql(function) + "'");
                }
            }
            // Empties the caller's list, so the same deletions are not repeated on the next save.
            functionsToDelete.Clear();
            foreach (DataLauncherFunction dataLauncherFunction in dataLauncherFunctions)
            {
                if (dataLauncherFunction.Code == string.Empty)
                {
                    utf["U_BOY_NAME"].ValueAsString = dataLauncherFunction.Name;
                    utf["U_BOY_FILE"].ValueAsString = dataLauncherFunction.File;
                    utf["U_BOY_ARG"].ValueAsString = dataLauncherFunction.Args;
                    // A failed add or update throws with the last DI API error text, and deletes
                    // and saves done before it stay in place.
                    if (!utf.AddWithAutoCode(true)) throw new System.Exception(GetLastError.ErrorDescription);
                }
                else
                {
                    if (utf.GetByKey(dataLauncherFunction.Code))
                    {
                        utf["U_BOY_NAME"].ValueAsString = dataLauncherFunction.Name;
                        utf["U_BOY_FILE"].ValueAsString = dataLauncherFunction.File;
                        utf["U_BOY_ARG"].ValueAsString = dataLauncherFunction.Args;
                        if (!utf.Update()) throw new System.Exception(GetLastError.ErrorDescription);
                    }
                }
            }
        }

        /// <summary>
        /// Also removes the element's function ties and closes the gap in sort order: removing sort
        /// 2 from elements sorted 1, 2, 3, 4 turns 3 and 4 into 2 and 3.
        /// </summary>
        public static void RemoveElement(string code, int sort, string key, string formType)
        {
            DataLayer.ExecuteCommand("DELETE FROM [@BOY_BUTTONS_DL] WHERE Code = '" + EscapeSql(code) + "'");
            DataLayer.ExecuteCommand("DELETE FROM [@BOY_BUTTONS_DLAF] WHERE U_BOY_DATA = '" + EscapeSql(code) + "'");
            DataLayer.ExecuteCommand("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT-1 WHERE U_BOY_SORT>'" + sort + "' AND U_BOY_KEY='" + EscapeSql(key) + "' AND U_BOY_TYPE='" + EscapeSql(formType) + "'");
        }

        public static void MoveElementUp(int sort, string key, string formType, string code)
        {
            // Order matters. With sort 3, the neighbour at 2 first moves to 3, then this element
            // drops from 3 to 2; running the second update first would put this element at 2,
            // where the first update would catch it and push it back to 3.
            DataLayer.ExecuteCommand("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT+1 WHERE U_BOY_SORT='" + (sort - 1) + "' AND U_BOY_KEY='" + EscapeSql(key) + "' AND U_BOY_TYPE='" + EscapeSql(formType) + "'");
            DataLayer.ExecuteCommand("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT-1 WHERE Code='" + EscapeSql(code) + "'");
        }

        public static int GetMaxElementSort(string key, string formType)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger("SELECT MAX(U_BOY_SORT) FROM [@BOY_BUTTONS_DL] WHERE U_BOY_KEY='" + EscapeSql(key) + "' AND U_BOY_TYPE='" + EscapeSql(formType) + "'");
        }

        public static void MoveElementDown(int sort, string key, string formType, string code)
        {
            // Mirror of MoveElementUp: with sort 3, the neighbour at 4 drops to 3 before this
            // element rises to 4, so the first update cannot match this element.
            DataLayer.ExecuteCommand("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT-1 WHERE U_BOY_SORT='" + (sort + 1) + "' AND U_BOY_KEY='" + EscapeSql(key) + "' AND U_BOY_TYPE='" + EscapeSql(formType) + "'");
            DataLayer.ExecuteCommand("UPDATE [@BOY_BUTTONS_DL] SET U_BOY_SORT = U_BOY_SORT+1 WHERE Code='" + EscapeSql(code) + "'");
        }

        public static void LaunchDataLauncherFunction(string function, string data)
        {
            string sqlQuery = "SELECT U_BOY_FILE, U_BOY_ARG FROM [@BOY_BUTTONS_DLF] WHERE Code='" + EscapeSql(function) + "'";

            IDataLayerRecord reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecord(sqlQuery);

            try
            {
                // Nothing is launched when the function code has no row.
                if (reader.HasRow)
                {
                    string path = reader.GetValueAsString("U_BOY_FILE");
                    // Every "$data" in the stored arguments becomes the element's data, and then
                    // surrounding spaces are trimmed: arguments " /open $data" with data "A1" give
                    // "/open A1".
                    string arg = reader.GetValueAsString("U_BOY_ARG").Replace("$data", data).Trim();
                    ExternalLauncher.Run(path, arg);
                }
            }
            finally
            {
                reader.Close();
            }
        }

        public static Dictionary<string, string> GetFunctionsFromDataLauncherElement(string code)
        {
            var toReturn = new Dictionary<string, string>();

            // Joins the element's ties to the function table so the result maps function Code to
            // name; Dictionary.Add throws if the same function is tied twice to the element.
            string sqlQuery = "SELECT T1.Code, T1.U_BOY_NAME FROM [@BOY_BUTTONS_DLAF] T0 JOIN [@BOY_BUTTONS_DLF] T1 ON T1.Code=T0.U_BOY_FUNK WHERE T0.U_BOY_DATA = '" + EscapeSql(code) + "'";
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sqlQuery);

            try
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    toReturn.Add(row.GetValueAsString("Code"), row.GetValueAsString("U_BOY_NAME"));
                }
            }
            finally
            {
                reader.Close();
            }
            return toReturn;
        }

        public static void DeleteOldTiedFunctions(string lineToEdit)
        {
            // lineToEdit is an element Code, and every function tie of that element is removed.
            DataLayer.ExecuteCommand(string.Format("DELETE FROM [@{0}] WHERE U_{1}='{2}'", "BOY_BUTTONS_DLAF", "BOY_DATA", EscapeSql(lineToEdit)));
        }

        public static int GetMaxSort(string parentFormType, string parentFormKey)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(string.Format("SELECT MAX(U_{0}) FROM [@{1}] WHERE U_{2}='{3}' AND U_{4}='{5}'",
                "BOY_SORT", "BOY_BUTTONS_DL", "BOY_TYPE",
                EscapeSql(parentFormType), "BOY_KEY", EscapeSql(parentFormKey)));
        }

        public static Dictionary<string, string> GetAllFunctions()
        {
            var toReturn = new Dictionary<string, string>();
            // Keyed by function Code, the table's key, so Add meets no duplicate.
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords("SELECT Code,U_BOY_NAME, 'N' FROM [@BOY_BUTTONS_DLF]");
            try
            {
                foreach (IDataLayerReaderRow row in reader.Rows)
                {
                    toReturn.Add(row.GetValueAsString("Code"), row.GetValueAsString("U_BOY_NAME"));
                }
            }
            finally
            {
                reader.Close();
            }

            return toReturn;
        }

        /// <summary>
        /// Counts the ties between one element and one function; a result above zero means that
        /// element already offers the function.
        /// </summary>
        public static int GetNumberOfRecordsForFunctionAndLine(string lineCodeToEdit, string functionCode)
        {
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(string.Format("SELECT COUNT(*) FROM [@{0}] WHERE U_{1}='{2}' AND U_{3}='{4}'",
                "BOY_BUTTONS_DLAF", "BOY_FUNK", EscapeSql(functionCode), "BOY_DATA", EscapeSql(lineCodeToEdit)));
        }

        /// <summary>
        /// Doubles single quotes so values stay inside their SQL string literals; null stays null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Creates the data launcher's tables: the elements of a record (@BOY_BUTTONS_DL), the
        /// functions (@BOY_BUTTONS_DLF) and which functions an element offers (@BOY_BUTTONS_DLAF).
        /// </summary>
        public static void CreateMetadata(ref bool metadataChanges)
        {
            UserDefinedTables.Add("BOY_BUTTONS_DL", "FB: Data launcher elements", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_BUTTONS_DLF", "FB: Data launcher functions", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);
            UserDefinedTables.Add("BOY_BUTTONS_DLAF", "FB: Data launcher element func.", SAPbobsCOM.BoUTBTableType.bott_NoObject, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DL", "BOY_TYPE", "Form type", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DL", "BOY_KEY", "Record key", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DL", "BOY_DESC", "Description", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DL", "BOY_DATA", "Data", 254, ref metadataChanges);
            UserDefinedFields.AddNumeric("BOY_BUTTONS_DL", "BOY_SORT", "Sort", 11, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DLF", "BOY_NAME", "Name", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DLF", "BOY_FILE", "Program or file", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DLF", "BOY_ARG", "Arguments", 254, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DLAF", "BOY_DATA", "Element", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_BUTTONS_DLAF", "BOY_FUNK", "Function", 50, ref metadataChanges);
        }
    }
}
