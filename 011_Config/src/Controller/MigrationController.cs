/*
 * Copies the database user and password columns from the configuration table into the 'Setup' row
 * of the database-info table when the stored version is below 3.8.0.0. Any exception is logged and
 * not rethrown.
 */
using System;
using SBO.DataAccess;
using SBO.Logging;

namespace Config.Controller
{
    public static class MigrationController
    {
        public static void MigrateDatabaseInformationToSboFunctions()
        {
            try
            {
                Version configurationVersion = ConfigurationController.GetConfiguration().GetVersionObject();
                var fixedVersion = new Version(3, 8, 0, 0);
                if (configurationVersion < fixedVersion)
                {
                    // Only a row whose password is empty or null is overwritten, so values already
                    // set are kept.
                    DataLayer.ExecuteCommand("UPDATE [@BOY_SBO_DBINFO] SET U_BOY_DB_USER = (SELECT TOP 1 T0.U_BOY_DBUSER FROM [@BOY_SOLVABEX_CONFIG] T0), U_BOY_DB_PASS = (SELECT TOP 1 T0.U_BOY_DBPASS FROM [@BOY_SOLVABEX_CONFIG] T0) WHERE (U_BOY_DB_PASS = '' OR U_BOY_DB_PASS IS NULL) AND Code = 'Setup'");
                }
            }
            catch (Exception err)
            {
                Log.WriteDefaultLogEntry("Error during migration of DB Username and Password (" + err + ")");
            }

        }
    }
}
