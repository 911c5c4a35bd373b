/*
 * Reads a list's merge variables from the MailChimp XML-RPC API into a static per-list cache that
 * stays until RefreshCache clears it. It also turns a member's merge values into the XmlRpcStruct
 * that MemberController sends on subscribe and update calls.
 */
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Model;
using CookComputing.XmlRpc;
using B1MailChimp.Model.Raw;

namespace B1MailChimp.Control
{
    public class MailChimpMergeVarsController
    {
        /// <summary>
        /// Keyed by list id; callers get the cached List object itself, and entries stay until
        /// RefreshCache empties the whole dictionary.
        /// </summary>
        private static readonly Dictionary<string, List<MergeVar>> CachedMergeVars = new Dictionary<string, List<MergeVar>>(); 

        public static List<MergeVar> GetInterestGroupings(string listId)
        {
            if (!CachedMergeVars.ContainsKey(listId))
            {
                try
                {
                    CachedMergeVars.Add(listId, Transform(ConfigurationController.GetConfiguration().Api.listMergeVars(ConfigurationController.GetConfiguration().ApiKey, listId).ToList()));
                }
                catch (XmlRpcFaultException ex)
                {
                    // Fault 211 returns an empty list without caching it, so the next call for
                    // that list asks the API again; any other fault propagates.
                    if (ex.FaultCode == 211)
                    {
                        return new List<MergeVar>();
                    }
                    throw;
                }
            }
            return CachedMergeVars[listId];
        }

        public static void RefreshCache()
        {
            CachedMergeVars.Clear();
        }

        private static List<MergeVar> Transform(IEnumerable<MCMergeVars> mergeVars)
        {
            return mergeVars.Select(mcInterestGroupingse => new MergeVar(mcInterestGroupingse.name, mcInterestGroupingse.tag)).ToList();
        }

        public static XmlRpcStruct FormatMemberMergeVars(Dictionary<string, object> mergeVars)
        {
            var newMergeVars = new XmlRpcStruct();

            foreach (var mergeVar in mergeVars)
            {
                // Only the comparison ignores case, so "Groupings" is also treated as groupings,
                // but the original key is written to the result.
                var key = mergeVar.Key.ToLowerInvariant();
                if (key == "groupings")
                {
                    var xmlStructForGroupings = new XmlRpcStruct();
                    // Any other value type, or null, still yields an empty groupings struct under
                    // the key.
                    var groupings = mergeVar.Value as List<Dictionary<string, string>>;
                    var i = 0;
                    if (groupings != null)
                    {
                        foreach (var grouping in groupings)
                        {
                            var xmlStructForGrouping = new XmlRpcStruct();
                            foreach (var childItem in grouping)
                            {
                                // Only the exact keys "id" and "groups" are copied; other entries
                                // of a grouping are dropped.
                                switch (childItem.Key)
                                {
                                    case "id":
                                        xmlStructForGrouping.Add("id", childItem.Value);
                                        break;
                                    case "groups":
                                        xmlStructForGrouping.Add("groups", childItem.Value);
                                        break;
                                }
                            }
                            // Groupings are keyed by position as strings, so two groupings become
                            // members "0" and "1".
                            xmlStructForGroupings.Add(i.ToString(), xmlStructForGrouping);
                            i++;
                        }
                    }
                    newMergeVars.Add(mergeVar.Key, xmlStructForGroupings);
                }
                else
                {
                    newMergeVars.Add(mergeVar.Key, mergeVar.Value);
                }
            }
            return newMergeVars;
        }
    }
}
