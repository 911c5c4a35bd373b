/*
 * Manages add-on licensing through SAP Business One user tables. BOY_SBO_LICASSN pairs users with
 * products, BOY_SBO_LICDATA keeps one encrypted license per product with its last update date, and
 * BOY_SBO_LICCONF holds the download URL template. A license is downloaded from a URL built from
 * that template and from facts about the environment, checked by decrypting it, and returned so it
 * can be saved with SaveEncryptedLicenseToDatabase. Validation passes the current assigned-user
 * list and translated messages to LicenseController. Auto-assignment adds the current user and
 * revalidates only while seats remain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Runtime.CompilerServices;
using SBO.DI;
using SBO.Enviroment;
using SBO.Logging;
using SBO.AddonLogic.LRF;
using SBOLicense;

namespace SBO.AddonLogic
{
    public static class LicenseChecker
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAssignedUsers(string productIdentifier)
        {
            // Every call first deletes the assignment rows of users whose OUSR GROUPS value is 99,
            // so even a plain read changes the table and those users never appear in the result.
            B1Recordset.DoQuery("DELETE FROM [@BOY_SBO_LICASSN] WHERE U_BOY_USR IN (SELECT USER_CODE FROM OUSR WHERE GROUPS = 99)");
            var assignedUsers = new List<string>();
            // Selects the user code of each assignment row for the product; the product id is
            // bound as a parameter rather than spliced into the SQL text.
            var query =
                string.Format("SELECT {0} FROM [@{1}] WHERE {2}=@ProductIdentifier", "U_BOY_USR",
                              "BOY_SBO_LICASSN", "U_BOY_ID");
            var recCom = new B1RecordsetCommand(query);
            recCom.AddParameter("@ProductIdentifier", productIdentifier);
            var rec = recCom.Execute();
            // Reads forward until EoF: no matching rows give an empty list, and duplicate
            // assignment rows give duplicate entries.
            while (rec.EoF == false)
            {
                assignedUsers.Add(rec.GetValueAsString("U_BOY_USR"));
                rec.MoveNext();
            }

            GC.Collect();

            return assignedUsers;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetAssignedUsersCount(string productIdentifier)
        {
            // Unlike GetAssignedUsers, this deletes nothing first, so it counts every assignment
            // row for the product, including rows of users that GetAssignedUsers would remove.
            int assignedUsers = 0;
            var query =
                string.Format("SELECT Count(*) FROM [@{0}] WHERE {1}=@ProductIdentifier",
                              "BOY_SBO_LICASSN", "U_BOY_ID");
            var recCom = new B1RecordsetCommand(query);
            recCom.AddParameter("@ProductIdentifier", productIdentifier);
            var rec = recCom.Execute();
            // COUNT(*) yields a single row whose first field is the count; if no row comes back
            // the result stays 0.
            if (rec.RecordCount > 0)
                assignedUsers = Convert.ToInt32(((SAPbobsCOM.IField) rec[0]).Value);
            GC.Collect();
            return assignedUsers;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AutoAssignLicenseToUserAndRevalidateLicense(AddonData addonData, License license)
        {
            string username = Addon.CurrentUsername;
            string productIdentifier = addonData.ProductIdentifier;

            var assignedUsers = GetAssignedUsers(productIdentifier);

            // A user is added only while seats remain: with NumberOfUsers 5 and 3 assigned the
            // user is added, but with 5 assigned nothing happens and no validation runs here.
            if (license.NumberOfUsers > assignedUsers.Count)
            {
                Log.WriteDefaultLogEntry(string.Format("License check: Auto assigning '{0}' a license to '{1}'", username, productIdentifier), LogEntryType.Information);
                AutoAssignUserToValidUsers(username, productIdentifier);
                // Revalidates after the insert, so the new row is part of the assigned list handed
                // to LicenseController.
                ValidateLicense(addonData, license);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ValidateLicense(AddonData addonData, License license)
        {
            // Reading the list also runs the group-99 deletion in GetAssignedUsers before
            // validation.
            var assignedUsers = GetAssignedUsers(addonData.ProductIdentifier);

            // Passes the license, assembly version, product, current user and installation, the
            // assigned users, and one translated message per failure kind; only the database-limit
            // message is formatted, with the add-on display name.
            LicenseController.ValidateLicense(
                license,
                addonData.AssemblyVersion,
                addonData.ProductIdentifier,
                Addon.CurrentUsername,
                Addon.CurrentInstallationId,
                assignedUsers,
                SboTranslation.TooHighVersion,
                string.Format(SboTranslation.MaxNumberOfDatabasesExceeded, addonData.AddonHumanName),
                SboTranslation.LicenseIsOnlyValidFromTo,
                SboTranslation.UserNotAssignedLicense,
                SboTranslation.InvalidCustomerId,
                SboTranslation.InvalidProductId,
                SboTranslation.InvalidNumberOfAssignedUsers);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AutoAssignUserToValidUsers(string username, string identifier)
        {
            // Inserts one assignment row pairing the product id with the user name, and lets the
            // table generate the row code.
            var recordSet = new B1UserTable("BOY_SBO_LICASSN");

            recordSet["U_BOY_ID"].ValueAsString = identifier;
            recordSet["U_BOY_USR"].ValueAsString = username;

            recordSet.AddWithAutoCode(true);
            GC.Collect();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string DownloadEncryptedLicense(string customerIdentifier, AddonData addonData)
        {
            // Building the URL can write a default configuration row as a side effect.
            var urlAddress = GetLicenseUrl(customerIdentifier, addonData);
            var request = (HttpWebRequest)WebRequest.Create(urlAddress);
            // 30000 ms is a 30-second timeout; the proxy is replaced only when one is configured.
            request.Timeout = 30000;
            var webProxy = Proxy.GetWebProxy();
            if (webProxy != null)
                request.Proxy = webProxy;
            var response = (HttpWebResponse)request.GetResponse();
            var receiveStream = response.GetResponseStream();
            var readStream = new StreamReader(receiveStream);

            // The whole response body, trimmed, is taken as the encrypted license text.
            var encryptedLicense = readStream.ReadToEnd().Trim();

            // Decrypt only checks the body: its result is discarded, and any failure is rethrown
            // as a WebException with an "Unexpected data:" prefix, so a bad body looks like a
            // network error to the caller.
            try
            {
                LicenseController.Decrypt(encryptedLicense);
            }
            catch (Exception ex)
            {
                throw new WebException("Unexpected data: " + ex.Message);
            }
            finally
            {
                // Runs whether or not the check passes, closing the response and both streams
                // before either the return or the rethrow.
                response.Close();
                if (receiveStream != null) receiveStream.Close();
                readStream.Close();
                GC.Collect();
            }
            return encryptedLicense;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetLicenseUrl(string customerIdentifier, AddonData addonData)
        {
            // Reads the template from the row with key "setup"; if that row is missing, the
            // default template is stored there so later calls read it from the table.
            string urlAddress;
            var userTable = new B1UserTable("BOY_SBO_LICCONF");
            if (userTable.GetByKey("setup"))
                urlAddress = userTable["U_BOY_URL"].ValueAsString;
            else
            {
                urlAddress = "http://license.vendor.example/licensekey?ProductIdentifier=%1&CustomerIdentifier=%2";
                userTable.Code = "setup";
                userTable.Name = "setup";
                userTable["U_BOY_URL"].ValueAsString = urlAddress;
                userTable.Add();
            }
            GC.Collect();

            // %1 becomes the product id and %2 the customer id; for example, product P1 and
            // customer C9 give ...ProductIdentifier=P1&CustomerIdentifier=C9.
            urlAddress = urlAddress.Replace("%1", addonData.ProductIdentifier);
            urlAddress = urlAddress.Replace("%2", customerIdentifier);
            urlAddress += "&ProductVersion=" + addonData.AssemblyVersion;
            urlAddress += "&SapVersion=" + SboVersion.Raw;
            // "v0.0" is sent when the framework lookup returns null or throws.
            string version = "v0.0";
            try
            {
                var temp = DotNetFrameworkVersion.GetHighestInstalledVersion();
                if (temp != null)
                    version = temp;
            }
            catch
            {
            }
            urlAddress += "&DotNetFrameworkVersion=" + version;
            // Sends the raw row count, which includes rows that GetAssignedUsers would delete.
            urlAddress += "&AssignedUsers=" + GetAssignedUsersCount(addonData.ProductIdentifier);
            // Replaces &, " and = with _, so that a database name such as A&B=1 becomes A_B_1 and
            // cannot split the query string.
            urlAddress += "&DbName=" + Addon.CurrentDatabaseName.Replace("&", "_").Replace("\"", "_").Replace("=", "_");
            // Reports N when the cockpit lookup throws.
            bool hasCockpit = false;
            try
            {
                hasCockpit = UserInformation.CurrentUser.HasCockpitEnabled;
            }
            catch { }
            urlAddress += "&SapCockpit=" + (hasCockpit ? "Y" : "N");
            return urlAddress;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SaveEncryptedLicenseToDatabase(string encryptedLicense, string productIdentifier)
        {
            // Inserts or updates the license row keyed on the product id, and stamps today's date
            // in U_BOY_LASTU either way.
            var recordSet = new B1UserTable("BOY_SBO_LICDATA");

            var query =
                string.Format("SELECT Code FROM [@{0}] WHERE {1} = @ProductIdentifier", "BOY_SBO_LICDATA", "U_BOY_ID");

            var recordSetCmd = new B1RecordsetCommand(query);
            recordSetCmd.AddParameter("@ProductIdentifier", productIdentifier);
            var currentCode = recordSetCmd.ExecuteAndGetStringValue();

            // An empty code from the lookup is taken to mean that no row exists yet: a new row is
            // added; otherwise the existing row is loaded by its code and updated.
            if (currentCode == string.Empty)
            {
                recordSet["U_BOY_ID"].ValueAsString = productIdentifier;
                recordSet["U_BOY_DAT"].ValueAsString = encryptedLicense;
                recordSet["U_BOY_LASTU"].ValueAsDateTimeEx = DateTime.Today;

                recordSet.AddWithAutoCode(true);
            }
            else
            {
                recordSet.GetByKey(currentCode);
                recordSet["U_BOY_DAT"].ValueAsString = encryptedLicense;
                recordSet["U_BOY_LASTU"].ValueAsDateTimeEx = DateTime.Today;

                recordSet.Update();
            }

            GC.Collect();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime GetLastUpdatedFromServer(string productIdentifier)
        {
            // Returns the U_BOY_LASTU date that SaveEncryptedLicenseToDatabase stored for the
            // product.
            var query =
                string.Format("SELECT U_{0} FROM [@{1}] WHERE U_{2} = @ProductIdentifier", "BOY_LASTU", "BOY_SBO_LICDATA",
                              "BOY_ID");
            var recordSetCmd = new B1RecordsetCommand(query);
            recordSetCmd.AddParameter("@ProductIdentifier", productIdentifier);
            return recordSetCmd.ExecuteAndGetDateTimeValue();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetEncryptedLicenseFromDatabase(string productIdentifier)
        {
            var query =
                string.Format("SELECT U_{0} FROM [@{1}] WHERE U_{2} = @ProductIdentifier", new object[] { "BOY_DAT", "BOY_SBO_LICDATA", "BOY_ID", productIdentifier });
            var recordSetCmd = new B1RecordsetCommand(query);
            recordSetCmd.AddParameter("@ProductIdentifier", productIdentifier);
            var encryptedLicense = recordSetCmd.ExecuteAndGetStringValue();

            // When no license text is found, an empty license row dated today is written, so later
            // saves update that row instead of adding another.
            if (encryptedLicense == string.Empty)
                SaveEncryptedLicenseToDatabase(string.Empty, productIdentifier);

            return encryptedLicense;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DemoActivationResult ActivateComponentDemo(string productIdentifier, string customerIdentifier, string componentIdentifier)
        {
            var webProxy = Proxy.GetWebProxy();
            // The request comes from LicenseController; the proxy may be null.
            var request = LicenseController.GetActivateComponentRequest(productIdentifier, customerIdentifier, componentIdentifier, webProxy);
            var response = (HttpWebResponse)request.GetResponse();
            var receiveStream = response.GetResponseStream();
            var readStream = new StreamReader(receiveStream);
            var resultString = readStream.ReadToEnd().Trim();
            var result = DemoActivationResult.Unknown;
            int resultNumber;
            // A numeric body is cast directly to DemoActivationResult, so numbers the enum does
            // not name still cast without error; any other body is logged and Unknown is returned.
            if (int.TryParse(resultString, out resultNumber))
                result = (DemoActivationResult)resultNumber;
            else
                Log.WriteDefaultLogEntry("Error activating component-demo for component " + componentIdentifier + ". (" + resultString + ")");

            // The license-system callback runs whenever Addon supplies one, whatever the
            // activation result.
            Action licenseSystemCheckCallback = Addon.LicenseSystemCheck();
            if (licenseSystemCheckCallback != null)
                licenseSystemCheckCallback.Invoke();
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Status ConvertSboLicenseStatus(SboLicenseStatus status)
        {
            // Maps one-to-one, except that InvalidCustomerId becomes InvalidCustomerIdentifier and
            // both InvalidData and Error_License_Data become InvalidData; any other value throws
            // ArgumentOutOfRangeException.
            switch (status)
            {
                case SboLicenseStatus.InvalidStructure:
                    return Status.InvalidStructure;
                case SboLicenseStatus.UserNotAssignedLicense:
                    return Status.UserNotAssignedLicense;
                case SboLicenseStatus.InvalidNumberOfAssignedUsers:
                    return Status.InvalidNumberOfAssignedUsers;
                case SboLicenseStatus.InvalidProductId:
                    return Status.InvalidProductId;
                case SboLicenseStatus.InvalidCustomerId:
                    return Status.InvalidCustomerIdentifier;
                case SboLicenseStatus.LicenseExpired:
                    return Status.LicenseExpired;
                case SboLicenseStatus.NotValid:
                    return Status.NotValid;
                case SboLicenseStatus.Valid:
                    return Status.Valid;
                case SboLicenseStatus.LicenseDoesNotExist:
                    return Status.LicenseDoesNotExist;
                case SboLicenseStatus.Timeout:
                    return Status.Timeout;
                case SboLicenseStatus.InvalidData:
                case SboLicenseStatus.Error_License_Data:
                    return Status.InvalidData;
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }
    }
}
