/*
 * Wraps the XML-RPC MailChimp proxy from the cached configuration and turns its raw results into
 * lists and dictionaries. Each method reads Api and ApiKey from
 * ConfigurationController.GetConfiguration at call time, so a cache refresh there changes what
 * every later call uses. Several methods page through results: they request page 0, read the
 * reported total, then request further pages while page index times page size stays below that
 * total, merging the pages in order. Specific XML-RPC fault codes become empty or marker results,
 * and other faults reach the caller unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Model;
using B1MailChimp.Model.Raw;
using CookComputing.XmlRpc;

namespace B1MailChimp.Control
{
    public static class CampaignController
    {
        /// <summary>
        /// Get a list of campaign ids based on an email address
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static List<string> GetCampaignIdsFromEmail(string email)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;
            string[] ids;
            try
            {
                ids = mc.campaignsForEmail(apiKey, email);
            }
            catch (XmlRpcFaultException faultException)
            {
                // Fault code 232 yields an empty list instead of an exception. Any other fault is
                // rethrown with its original stack.
                if (faultException.FaultCode == 232)
                    return new List<string>();
                throw;
            }

            return ids.ToList();
        }

        /// <summary>
        /// Get a list of campaign based on a list of campaign Ids
        /// </summary>
        /// <param name="campingIdsToFind"></param>
        /// <returns></returns>
        public static List<CampaignsRaw> GetCampaigns(List<string> campingIdsToFind, DateTime start, DateTime end)
        {
            // The ids go to the API as one comma-separated string in the campaign_id filter. For
            // example, ["a","b"] becomes "a,b", and an empty list gives an empty string.
            string campaignIdsJoined = string.Join(",", campingIdsToFind.ToArray());
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;
            XmlRpcStruct dateRange = new XmlRpcStruct
                                         {
                                             {"campaign_id", campaignIdsJoined},
                                             {"sendtime_start", start.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)},
                                             {"sendtime_end", end.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}
                                         };

            // Only one request is made, with the arguments 0 and 1000. No further pages are
            // fetched here, unlike GetAllCampaignDetails.
            CampaignsHeaderRaw campaignsHeaderRaw = mc.campaigns(apiKey, dateRange, 0, 1000);

            List<CampaignsRaw> campaigns = campaignsHeaderRaw.data.ToList();

            return campaigns;
        }

        /// <summary>
        /// Get all campaigns where status = 'sent'.
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> GetCampaigns()
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;
            XmlRpcStruct status = new XmlRpcStruct
                                      {
                                          {"status", "sent"},
                                      };

            // The filter holds only status "sent". One request is made with 0 and 1000, and no
            // further pages are fetched.
            CampaignsHeaderRaw campaignsHeaderRaw = mc.campaigns(apiKey, status, 0, 1000);

            List<CampaignsRaw> campaigns = campaignsHeaderRaw.data.ToList();

            Dictionary<string, string> result = new Dictionary<string, string>();
            foreach (CampaignsRaw campaign in campaigns)
            {
                // Dictionary.Add throws ArgumentException if the response contains the same
                // campaign id twice.
                result.Add(campaign.id, campaign.title);
            }
            return result;
        }

        /// <summary>
        /// Get detailed information about an sent campaign.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="emailAddress"></param>
        /// <returns></returns>
        public static CampaignEmailStatsRaw GetCampaignDetails(string campaignId, string[] emailAddress)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;

            return mc.campaignEmailStatsAIM(apiKey, campaignId, emailAddress);
        }

        /// <summary>
        /// Get detailed bounce message information about a single email based on a campaign.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="email"></param>
        /// <returns></returns>
        public static CampaignBounceMessageRaw GetBouncedMessageInfo(string campaignId, string email)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;
            // The object is created up front so the catch branches have something to set message
            // on when the call throws.
            CampaignBounceMessageRaw retVal = new CampaignBounceMessageRaw();
            try
            {
                retVal = mc.campaignBounceMessage(apiKey, campaignId, email);
            }
            catch(XmlRpcFaultException xmlRpcFaultException)
            {
                // Fault codes 319 and 232 both store the text "319" in message and return the
                // otherwise empty object, so callers test that string rather than catch. Other
                // faults are rethrown.
                if (xmlRpcFaultException.FaultCode == 319)
                    retVal.message = 319.ToString();
                else if (xmlRpcFaultException.FaultCode == 232)
                    retVal.message = 319.ToString();
                else
                    throw;
            }
            return retVal;
        }

        /// <summary>
        /// Get all addresses that did not open the given campaign.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static List<string> GetEmailAddressesThatDidNotOpenAGivenCampaign(string campaignId)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;

            return mc.campaignNotOpenedAIM(apiKey, campaignId).data.ToList();
        }

        /// <summary>
        /// Get all who unsubscribe from a given campaign.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static CampaignUnsubscribedRaw GetAllUnsubscribedFromGivenCampaign(string campaignId)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;

            return mc.campaignUnsubscribes(apiKey, campaignId);
        }

        /// <summary>
        /// All campaings, email sent, opened, clicked...
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static List<CampaignEmailStatsAIMAIIDetailsRaw> GetAllCampaignDetails(string campaignId)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;

            // The first page (index 0, size 1000) also supplies total, which decides how many more
            // pages are requested.
            CampaignEmailStatsAIMAIIRaw campaignOpened = mc.campaignEmailStatsAIMAll(apiKey, campaignId, 0, 1000);

            List<CampaignEmailStatsAIMAIIDetailsRaw> resultList = new List<CampaignEmailStatsAIMAIIDetailsRaw>();

            int total = campaignOpened.total;
            List<CampaignEmailStatsAIMAIIRaw> campaignList = new List<CampaignEmailStatsAIMAIIRaw>() { campaignOpened };
            if (total > 1000)
            {
                // Pages 1 onward are fetched while i*1000 < total. For total 2500, pages 1 and 2
                // are requested (3000 is not below 2500), giving pages 0 to 2 in all. A total of
                // exactly 1000 fetches only page 0.
                for (int i = 1; i * 1000 < total; i++)
                {
                    CampaignEmailStatsAIMAIIRaw campaignRaw = mc.campaignEmailStatsAIMAll(apiKey, campaignId, i, 1000);
                    campaignList.Add(campaignRaw);
                }
            }

            foreach (CampaignEmailStatsAIMAIIRaw campaign in campaignList)
            {
                // Each page's GetActivites list is appended in page order, so the result keeps the
                // API's order across pages.
                List<CampaignEmailStatsAIMAIIDetailsRaw> getActivites = campaign.GetActivites;

                resultList.AddRange(getActivites);
            }
            return resultList;
        }

        /// <summary>
        /// Get every permament bounce from a campaign. 
        /// </summary>
        /// <param name="campaignId"></param>
        /// <param name="sinceDateTime">Since DateTime format is 'YYYY-MM-dd HH:mm:ss'. If null get from the beginning of time</param>
        /// <returns></returns>
        public static List<CampaignBounceMessagesDetailsRaw> GetAllBouncedEmailsFromOneCampaign(string campaignId, string sinceDateTime)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;
            // The page size here is 50. sinceDateTime is passed unchanged to every page request,
            // so all pages share the same lower bound.
            CampaignBounceMessagesRaw first = mc.campaignBounceMessages(apiKey, campaignId, 0, 50, sinceDateTime);

            List<CampaignBounceMessagesRaw> msgList = new List<CampaignBounceMessagesRaw>() { first };
            int total = first.total;

            if (total > 50)
            {
                // The paging rule is the same with size 50. For total 120, pages 1 and 2 are
                // requested (50 and 100 are below 120; 150 is not).
                for (int i = 1; i * 50 < total; i++)
                {
                    CampaignBounceMessagesRaw campaignBounceMessages = mc.campaignBounceMessages(apiKey, campaignId, i, 50, sinceDateTime);
                    msgList.Add(campaignBounceMessages);
                }
            }

            List<CampaignBounceMessagesDetailsRaw> result = new List<CampaignBounceMessagesDetailsRaw>();

            foreach (CampaignBounceMessagesRaw campaignBounceMessagesRaw in msgList)
            {
                // Count() is the LINQ extension over the data array. Items are copied one by one
                // in their received order.
                for (int i = 0; i < campaignBounceMessagesRaw.data.Count(); i++)
                {
                    result.Add(campaignBounceMessagesRaw.data[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Get all soft and hard bounces from a campaign.
        /// </summary>
        /// <param name="campaignId"></param>
        /// <returns></returns>
        public static List<CampaignMembersDetailsRaw> GetHardbouncesFromOneCampaign(string campaignId)
        {
            // Soft bounces come first, then hard ones. Each type is fetched and paged on its own,
            // so an address returned under both types appears twice.
            List<CampaignMembersDetailsRaw> resultOfSoft = GetHardbouncesHelper(campaignId, "soft");
            List<CampaignMembersDetailsRaw> resultOfHard = GetHardbouncesHelper(campaignId, "hard");
            resultOfSoft.AddRange(resultOfHard);
            return resultOfSoft;
        }

        /// <summary>
        /// Requests the members of one bounce type, "soft" or "hard" as passed by
        /// GetHardbouncesFromOneCampaign, in pages of 15000. Because total is a double, i*15000 is
        /// promoted for the comparison. For total 30001, pages 1 and 2 are also fetched.
        /// </summary>
        private static List<CampaignMembersDetailsRaw> GetHardbouncesHelper(string campaignId, string type)
        {
            IMailChimp mc = ConfigurationController.GetConfiguration().Api;
            string apiKey = ConfigurationController.GetConfiguration().ApiKey;

            CampaignMembersRaw first = mc.campaignMembers(apiKey, campaignId, type, 0, 15000);
            List<CampaignMembersRaw> msgList = new List<CampaignMembersRaw>() { first };
            double total = first.Total;

            if (total > 15000)
            {
                for (int i = 1; i * 15000 < total; i++)
                {
                    CampaignMembersRaw campaignBounceMessages = mc.campaignMembers(apiKey, campaignId, type, i, 15000);
                    msgList.Add(campaignBounceMessages);
                }
            }

            List<CampaignMembersDetailsRaw> result = new List<CampaignMembersDetailsRaw>();

            foreach (CampaignMembersRaw campaignMembersRaw in msgList)
            {
                for (int i = 0; i < campaignMembersRaw.data.Count(); i++)
                {
                    result.Add(campaignMembersRaw.data[i]);
                }
            }

            return result;
        }
    }
}
