/*
 * Loads the add-on's MailChimp settings from the BOY_18_CONFIG user table row with Code 'Setup',
 * builds an XML-RPC proxy from them, and caches the resulting Configuration in a static field.
 * GetConfiguration fills the cache lazily. UpdateConfiguration writes the row back and, only when
 * the write succeeds, clears this cache and CacheController's caches so the next caller reloads.
 * If the row is missing, it is created once and the read is retried. A key without a data-center
 * part yields a Configuration with an empty key and no proxy.
 */
using System;
using B1MailChimp.Model;
using B1MailChimp.LRF;
using Elderix.Utilities;
using CookComputing.XmlRpc;
using SBO.DataAccess;
using SBO.DI;
using SBO.UI;

namespace B1MailChimp.Control
{
    public static class ConfigurationController
    {
        /// <summary>
        /// This field is null until the first GetConfiguration call, and null again after
        /// RefreshCache. It is shared by every caller in the process.
        /// </summary>
        private static Configuration _cachedConfiguration;

        /// <summary>
        /// Get the configuration
        /// </summary>
        /// <returns></returns>
        public static Configuration GetConfiguration()
        {
            // The database is read only when the cache is empty. A read that throws leaves the
            // cache null, so the next call tries again.
            return _cachedConfiguration ?? (_cachedConfiguration = GetFromDatabase());
        }

        /// <summary>
        /// Everyone who use the configuration class is responsible of clearning any cache
        /// </summary>
        public static void RefreshCache()
        {
            _cachedConfiguration = null;
        }

        /// <summary>
        /// Only Code and Name are set on the new row. The key, secure flag and configuration id
        /// stay unset until UpdateConfiguration writes them.
        /// </summary>
        private static void CreateDefaultConfiguration(B1UserTable ut)
        {
            ut.Code = "Setup";
            ut.Name = "MailChimp Config";
            
            ut.Add();

            // Must collect so hanging records are closed
            GC.Collect();
        }

        /// <summary>
        /// createDefaultIfNotFound limits the recursion. The retry passes false, so a row that is
        /// still missing throws instead of looping.
        /// </summary>
        private static Configuration GetFromDatabase(bool createDefaultIfNotFound = true)
        {
            SqlBuilder sqlBuilder = new SqlBuilder();
            sqlBuilder.AppendFormat("SELECT");
            sqlBuilder.AppendFormat(string.Format("U_{0},", "BOY_18_APIKEY"));
            sqlBuilder.AppendFormat(string.Format("U_{0},", "BOY_18_SECURE"));
            sqlBuilder.AppendFormat(string.Format("U_{0}", "BOY_18_CONFID"));
            sqlBuilder.AppendFormat("FROM [@{0}]", "BOY_18_CONFIG");
            sqlBuilder.AppendFormat("WHERE Code = @Code");
            DataLayerInstance dli = DataLayer.GetConfiguredReadOnlyInstance();
            IDataLayerCommand cmd = new DataLayerCommand(sqlBuilder.ToString());
            cmd.AddParameter("@Code", "Setup");
            using (IDataLayerRecord r = dli.GetRecord(cmd))
            {
                if (!r.HasRow)
                {
                    if (createDefaultIfNotFound)
                    {
                        CreateDefaultConfiguration(new B1UserTable("BOY_18_CONFIG"));
                        return GetFromDatabase(false);
                    }
                    throw new Exception("Error reading mailchimp config. Make sure a record with Code='Setup' is present");
                }

                bool secure = r.GetValueAsBoolean("U_BOY_18_SECURE");
                string apiKey = r.GetValueAsString("U_BOY_18_APIKEY");
                string id = r.GetValueAsString("U_BOY_18_CONFID");

                IMailChimp mailChimp = XmlRpcProxyGen.Create<IMailChimp>();
                mailChimp.UserAgent = "SOLVABEX";
                // Five minutes is 300000 milliseconds.
                mailChimp.Timeout = Convert.ToInt32(TimeSpan.FromMinutes(5).TotalMilliseconds);
                try
                {
                    mailChimp.Url = BuildUrl(apiKey, secure);
                }
                catch (ArgumentException)
                {
                    // When BuildUrl rejects the key, the caller still gets a Configuration: empty
                    // key, secure false and a null proxy, with the stored id kept.
                    return new Configuration(String.Empty, false, null, id);
                }

                return new Configuration(apiKey, secure, mailChimp, id);
            }
        }

        public static void UpdateConfiguration(Configuration config)
        {
            B1UserTable ut = new B1UserTable("BOY_18_CONFIG");
            // If no 'Setup' row exists, nothing is written, no cache is cleared and no message is
            // shown.
            if (ut.GetByKey("Setup"))
            {
                ut["U_BOY_18_APIKEY"].ValueAsString = config.ApiKey;
                ut["U_BOY_18_SECURE"].ValueAsBool = config.SecureConnection;
                ut["U_BOY_18_CONFID"].ValueAsString = config.ConfigurationId;

                if (ut.Update())
                {
                    RefreshCache();
                    CacheController.ClearAllCache();
                }
                else
                {
                    Notification.StatusbarError(String.Format(Translation.ErrorDuringUpdateOfConfiguration, "BOY_18_CONFIG"));
                }
            }
        }

        private static string BuildUrl(string apiKey, bool secure)
        {
            string dataCenter = string.Empty;
            int count = 0;
            // Splitting on '-' takes the first piece as the key and the second as the data center;
            // later pieces are ignored. For example, "abc-xy1" gives "abc" and "xy1". The
            // reassignment changes only this local copy, so the stored key keeps its suffix.
            foreach (string s in apiKey.Split('-'))
            {
                if (count == 0)
                    apiKey = s;
                if (count == 1)
                    dataCenter = s;
                count++;
            }

            if (string.IsNullOrEmpty(apiKey) || string.IsNullOrEmpty(dataCenter))
                throw new ArgumentException();

            string url = secure ? "https://" : "http://";
            // The path segment "/1.3/" is appended to the base address built from the scheme and
            // the data center.
            return Api.ServiceAddress.BaseUrl(url, dataCenter) + "/1.3/";
        }
    }
}
