/*
 * Supplies the database login used for direct connections, kept in user table BOY_SBO_DBINFO under
 * the key "Setup" with the password encrypted. GetDatabaseInformation reads that row once and
 * creates a default row with user "sa" if it is missing. It combines the row with server, database
 * name and server type from the company connection, and caches the result until Refresh or
 * ClearCache. SetDatabaseInformation encrypts and writes new values, then re-reads them.
 * CanConnect runs a trivial query over ODBC or SqlClient, chosen by Addon.IsHanaConnection, and
 * reports success or the exception message.
 */
using System;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using SAPbobsCOM;
using SBO.AddonLogic.Model;
using SBO.DI;

namespace SBO.AddonLogic.Control
{
    public static class DatabaseInformationController
    {
        /// <summary>
        /// Shared cache; null means the next GetDatabaseInformation call reads the table again.
        /// </summary>
        private static DatabaseInformation _cacheddatabaseInformation;

        #region Public CLR methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DatabaseInformation GetDatabaseInformation()
        {
            // Loads lazily on the first call; after that every call returns the same object until
            // Refresh or ClearCache replaces it.
            return _cacheddatabaseInformation ?? (_cacheddatabaseInformation = GetFromDatabase());
        }

        #endregion

        #region Private CLR methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string GetSeed()
        {
            // Passphrase from which the key and IV are derived; a different value would make
            // passwords stored earlier impossible to decrypt.
            return "<ENCRYPTION_SEED_PLACEHOLDER>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DatabaseInformation GetFromDatabase()
        {
            var ut = new B1UserTable("BOY_SBO_DBINFO");

            // A missing row is created with defaults and read again; if the second read also
            // fails, the method throws.
            if (!ut.GetByKey("Setup"))
            {
                CreateDefaultConfig(ut);

                if (!ut.GetByKey("Setup"))
                {
                    throw new Exception("Unable to find configuration. Please restart add-on");
                }
            }

            var xpass = ut["U_BOY_DB_PASS"].ValueAsString;
            var pass = string.Empty;

            // An empty stored value skips decryption and gives an empty password, as on a freshly
            // created default row.
            if (xpass != string.Empty)
            {
                pass = DatabasePasswordDecrypt(xpass);
            }

            // Server, database and server type come from the live company connection, not from the
            // table.
            var server = Connection.SboCompany.Server;
            var dbname = Connection.SboCompany.CompanyDB;
            var sqlver = Connection.SboCompany.DbServerType;

            var user = ut["U_BOY_DB_USER"].ValueAsString;

            var uis = ut["U_BOY_UIS"].ValueAsBool;

            return new DatabaseInformation(user, pass, uis, server, dbname, sqlver);
        }

        #endregion

        #region Internal CLR methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Refresh()
        {
            // Reloads unconditionally; if GetFromDatabase throws, the assignment does not happen
            // and the previous cache stays.
            _cacheddatabaseInformation = GetFromDatabase();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DatabaseInformationConnectionResult CanConnect(DatabaseInformation databaseInformation)
        {
            // Open and query failures become a failed result that carries the exception message.
            if (!Addon.IsHanaConnection)
            {
                return CanConnectMsSql(databaseInformation);
            }
            return CanConnectHana(databaseInformation);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DatabaseInformationConnectionResult CanConnectHana(DatabaseInformation databaseInformation)
        {
            using (var con = new OdbcConnection((databaseInformation.GetConnectionString())))
            {
                // Selects a constant from DUMMY; success only shows that login and query execution
                // work.
                var cmd = new OdbcCommand("SELECT 'TEST' FROM DUMMY", con);

                try
                {
                    cmd.Connection.Open();
                    cmd.ExecuteNonQuery();

                    return new DatabaseInformationConnectionResult(true, string.Empty);
                }
                catch (Exception ex)
                {
                    return new DatabaseInformationConnectionResult(false, ex.Message);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static DatabaseInformationConnectionResult CanConnectMsSql(DatabaseInformation databaseInformation)
        {
            using (var con = new SqlConnection(databaseInformation.GetConnectionString()))
            {
                var cmd = new SqlCommand("SELECT 'TEST'", con);

                try
                {
                    cmd.Connection.Open();
                    cmd.ExecuteNonQuery();

                    return new DatabaseInformationConnectionResult(true, string.Empty);
                }
                catch (Exception ex)
                {
                    return new DatabaseInformationConnectionResult(false, ex.Message);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetDatabaseInformation(string username, string password, bool useIntegratedSecurity)
        {
            var ut = new B1UserTable("BOY_SBO_DBINFO");

            if (!ut.GetByKey("Setup"))
            {
                throw new Exception("Unable to find configuration. Please restart add-on");
            }

            // Encrypts first so the Base64 length can be checked against the field size. Example:
            // a 10-character password is 20 UTF-16 bytes, padded to 32 bytes by the 16-byte block
            // cipher, giving 44 Base64 characters.
            string encryptedPassword = DatabasePasswordEncrypt(password);
            if (encryptedPassword.Length > ut["U_BOY_DB_PASS"].Size)
            {
                // When the encrypted password is too long, the method shows a message and returns
                // before any field is written, so user and integrated-security flag stay unchanged
                // too.
                MessageBox.Show("The field in the database ([@BOY_SBO_DBINFO].U_BOY_DB_PASS) is too small to store the encrypted version of your password. Please manually increase the size of the field via Tools > Customization tools > User defined Fields - Management and restart the add-on or create a small lenght password.");
                return;
            }

            ut["U_BOY_DB_PASS"].ValueAsString = encryptedPassword;

            ut["U_BOY_DB_USER"].ValueAsString = username;

            ut["U_BOY_UIS"].ValueAsBool = useIntegratedSecurity;

            // A failed update throws; Refresh runs only after a successful write, so the cache
            // matches the table.
            if (!ut.Update())
            {
                throw new Exception("Could not update configuration: " + GetLastError.ErrorNumberAndDescription);
            }

            Refresh();
        }
        #endregion

        #region Misc helper methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CreateDefaultConfig(B1UserTable ut)
        {
            // Code and Name are set to the key that GetFromDatabase looks up; password and
            // integrated-security fields are not set here.
            ut.Code = "Setup";
            ut.Name = "Setup";
            ut["U_BOY_DB_USER"].ValueAsString = "sa";

            if (!ut.Add())
            {
                throw new Exception("Could not create default config: " + GetLastError.ErrorNumberAndDescription);
            }
        }
        #endregion

        #region Password encryption

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DatabasePasswordDecrypt(string passwordEntrypted)
        {
            return Encryption.Decrypt(passwordEntrypted, GetSeed());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string DatabasePasswordEncrypt(string clearText)
        {
            return Encryption.Encrypt(clearText, GetSeed());
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearCache()
        {
            // Unlike Refresh, this does not touch the database; the next GetDatabaseInformation
            // call reloads.
            _cacheddatabaseInformation = null;
        }

        /// <summary>
        /// Encrypts strings symmetrically. Text is encoded as UTF-16 and encrypted with Rijndael,
        /// using a 32-byte key and a 16-byte IV derived from a passphrase and a fixed salt by
        /// PasswordDeriveBytes. The result is carried as Base64.
        /// </summary>
        private static class Encryption
        {
            /// <summary>
            /// Fixed salt; the same passphrase and salt must yield the same key and IV for Decrypt
            /// to reverse Encrypt.
            /// </summary>
            private static readonly byte[] Salt = Encoding.ASCII.GetBytes("<SALT_PLACEHOLDER>");

            [MethodImpl(MethodImplOptions.NoInlining)]
            static byte[] Encrypt(byte[] clearData, byte[] key, byte[] iv)
            {
                MemoryStream ms = new MemoryStream();
                Rijndael alg = Rijndael.Create();
                alg.Key = key;
                alg.IV = iv;
                CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
                cs.Write(clearData, 0, clearData.Length);
                // Closing the CryptoStream flushes the final padded block into the memory stream;
                // reading ms before Close would miss it.
                cs.Close();
                return ms.ToArray();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string Encrypt(string clearText, string password)
            {
                byte[] clearBytes = Encoding.Unicode.GetBytes(clearText);
                // The key is drawn before the IV from the same PasswordDeriveBytes instance;
                // Decrypt must draw the same sizes in the same order to get matching values.
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, Salt);
                return Convert.ToBase64String(Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16)));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            static byte[] Decrypt(byte[] cipherData, byte[] key, byte[] iv)
            {
                MemoryStream ms = new MemoryStream();
                Rijndael alg = Rijndael.Create();
                alg.Key = key;
                alg.IV = iv;
                CryptoStream cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(cipherData, 0, cipherData.Length);
                // Close also removes the padding and can throw CryptographicException when key or
                // data do not match.
                cs.Close();
                return ms.ToArray();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public static string Decrypt(string cipherText, string password)
            {
                // Text that is not Base64 throws FormatException, which reaches the caller of
                // GetDatabaseInformation or Refresh.
                byte[] cipherBytes = Convert.FromBase64String(cipherText);
                PasswordDeriveBytes pdb = new PasswordDeriveBytes(password, Salt);
                byte[] decryptedData = Decrypt(cipherBytes, pdb.GetBytes(32), pdb.GetBytes(16));
                return Encoding.Unicode.GetString(decryptedData);
            }
        }
    }
}
