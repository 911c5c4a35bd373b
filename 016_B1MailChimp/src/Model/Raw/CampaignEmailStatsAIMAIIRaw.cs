/*
 * Turns an XML-RPC reply whose data member is an untyped struct keyed by email address into typed
 * per-address activity records. GetActivites walks each key and reads the array of hashtables
 * stored under it. It copies the action, ip, url and timestamp entries of each hashtable into an
 * ActivityRaw, keeping the reply's order, and returns one details object per address.
 */
using System.Collections;
using System.Collections.Generic;
using CookComputing.XmlRpc;

namespace B1MailChimp.Model.Raw
{
    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignEmailStatsAIMAIIDetailsRaw
    {
        public CampaignEmailStatsAIMAIIDetailsRaw(string emailAdress, ActivityRaw[] activity)
        {
            this.activity = activity;
            email_adress = emailAdress;
        }

        public string email_adress { get; set; }
        public ActivityRaw[] activity { get; set; }
    }

    [XmlRpcMissingMapping(MappingAction.Ignore)]
    public class CampaignEmailStatsAIMAIIRaw
    {
        public int total { get; set; }

        public XmlRpcStruct data { get; set; }

        /// <summary>
        /// Get Data as Activities
        /// </summary>
        public List<CampaignEmailStatsAIMAIIDetailsRaw> GetActivites
        {
            // A new list is built on every read and nothing is cached, so repeated reads decode
            // the struct again.
            get
            {
                XmlRpcStruct struc = data;
                List<CampaignEmailStatsAIMAIIDetailsRaw> list = new List<CampaignEmailStatsAIMAIIDetailsRaw>();

                foreach (object o in struc.Keys)
                {
                    string x = o.ToString();

                    // The as-cast gives null when the value under a key is not an object array,
                    // and the foreach below then throws.
                    object[] objArray = struc[o] as object[];

                    List<ActivityRaw> activites = new List<ActivityRaw>();

                    foreach (object t in objArray)
                    {
                        Hashtable hs = t as Hashtable;
                        // Each of the four keys must be present with a non-null value, because the
                        // Hashtable indexer returns null for a missing key and ToString on it
                        // throws.
                        string action = hs["action"].ToString();
                        string ip = hs["ip"].ToString();
                        string url = hs["url"].ToString();
                        string timestamp = hs["timestamp"].ToString();

                        ActivityRaw raw = new ActivityRaw();
                        raw.action = action;
                        raw.url = url;
                        raw.ip = ip;
                        raw.timestamp = timestamp;

                        activites.Add(raw);
                    }

                    list.Add(new CampaignEmailStatsAIMAIIDetailsRaw(x, activites.ToArray()));
                }

                return list;
            }
        }
    }
}
