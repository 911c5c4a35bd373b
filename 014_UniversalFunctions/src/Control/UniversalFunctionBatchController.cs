using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using SBO;
using SBO.DI;
using SBO.DI.Metadata;
using SBO.Enviroment;
using Shared.Control;
using UniversalFunctions.Model;

namespace UniversalFunctions.Control
{
    /// <summary>
    /// The universal-function batches (UDO BOY_41_UFBATCH, table @BOY_41_UFBATCHES), read once
    /// and kept until Refresh, and the metadata behind them and their schedules.
    /// </summary>
    public static class UniversalFunctionBatchController
    {
        private const string CodePrefix = "UFB-";

        private static Dictionary<string, UniversalFunctionBatch> _cachedConfigurations;

        /// <summary>
        /// Every batch, keyed by code.
        /// </summary>
        public static Dictionary<string, UniversalFunctionBatch> GetConfigurations()
        {
            return _cachedConfigurations ?? (_cachedConfigurations = GetDataFromDatabase());
        }

        /// <summary>
        /// The batch with the code, or null.
        /// </summary>
        public static UniversalFunctionBatch GetConfiguration(string code)
        {
            UniversalFunctionBatch configuration;
            return code != null && GetConfigurations().TryGetValue(code, out configuration) ? configuration : null;
        }

        /// <summary>
        /// Reads the batches again from the database.
        /// </summary>
        public static void Refresh()
        {
            _cachedConfigurations = GetDataFromDatabase();
        }

        /// <summary>
        /// The first code "UFB-&lt;n&gt;" that no batch in the database has yet.
        /// </summary>
        public static string GetNextCode()
        {
            var codes = B1Recordset.GetArrayAsStrings("SELECT \"Code\" FROM \"@BOY_41_UFBATCHES\"", QueryParsingOptions.NoConversion).ToList();
            int number = codes.Count + 1;
            while (codes.Contains(CodePrefix + number))
            {
                number++;
            }

            return CodePrefix + number;
        }

        /// <summary>
        /// The batches the batch runner offers the current user (active, shown in the runner and
        /// meant for the user), code and name.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValuesShouldShowInForm()
        {
            string user = UserInformation.CurrentUser.Username;
            return GetConfigurations().Values
                .Where(x => x.Active && x.ShowInForm && UserController.IsRelevantForUser(user, x.Users, x.UserSettings))
                .ToDictionary(x => x.Code, x => x.Name);
        }

        /// <summary>
        /// Creates the tables, fields and objects of the batches (@BOY_41_UFBATCHES, UDO
        /// BOY_41_UFBATCH) and of their schedules (@BOY_41_UFSCHEDULES, UDO BOY_41_UFSCHEDULE),
        /// those that do not exist yet.
        /// </summary>
        public static void CreateMetadata(ref bool metadataChanges)
        {
            UserDefinedTables.Add("BOY_41_UFBATCHES", "UF: Batches", BoUTBTableType.bott_MasterData, ref metadataChanges);
            UserDefinedTables.Add("BOY_41_UFSCHEDULES", "UF: Schedules", BoUTBTableType.bott_Document, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_REMARK", "Remarks", 254, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_ACTIVE", "Active", 1, "Y", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_SHOWIF", "Show in batch runner", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_LOGGING", "Logging", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddText("BOY_41_UFBATCHES", "BOY_SQL", "SQL", ref metadataChanges);
            UserDefinedFields.AddText("BOY_41_UFBATCHES", "BOY_USERS", "Users", ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_UNI", "Universal function", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFBATCHES", "BOY_USETTINGS", "Usersettings", 1, 0.ToString(), true, ref metadataChanges);

            UserDefinedFields.AddAlphaRegular("BOY_41_UFSCHEDULES", "BOY_NAME", "Name", 100, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFSCHEDULES", "BOY_UNI", "Batch", 50, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFSCHEDULES", "BOY_ACTIVE", "Active", 1, "N", true, ref metadataChanges);
            UserDefinedFields.AddAlphaRegular("BOY_41_UFSCHEDULES", "BOY_CONFID", "Configuration Id", 100, ref metadataChanges);

            var batchFields = new UserDefinedObjectsSearchFields
                                  {
                                      { "Code", "Code" },
                                      { "Name", "Name" }
                                  };
            UserDefinedObjects.AddMasterDataUdo(MenuId.UniversalFunctionBatch, "UF: Batch", "BOY_41_UFBATCHES", false, true, false, batchFields, ref metadataChanges);

            var scheduleFields = new UserDefinedObjectsSearchFields
                                     {
                                         { "DocNum", "Number" },
                                         { "U_BOY_NAME", "Name" }
                                     };
            UserDefinedObjects.AddDocumentUdo("BOY_41_UFSCHEDULE", "UF: Schedule", "BOY_41_UFSCHEDULES", false, false, true, false, false, scheduleFields, ref metadataChanges);
        }

        private static Dictionary<string, UniversalFunctionBatch> GetDataFromDatabase()
        {
            return B1Recordset.ObjectGenerator<UniversalFunctionBatch>.GetRecords().ToDictionary(x => x.Code);
        }
    }
}
