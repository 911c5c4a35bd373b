/*
 * Fetches the account's mailing lists from MailChimp once, maps each raw entry to a MailList, and
 * keeps the result in a static field until RefreshCache clears it.
 */
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Model;
using B1MailChimp.Model.Raw;

namespace B1MailChimp.Control
{
    public static class ListController
    {
        private static List<MailList> _cachedList;

        public static List<MailList> Lists()
        {
            if (_cachedList == null)
            {
                // One request is made with empty filter arguments and the values 0 and 100, and no
                // further pages are requested. The same list object is returned to every caller
                // until the cache is cleared.
                _cachedList = Transform(ConfigurationController.GetConfiguration().Api.lists(ConfigurationController.GetConfiguration().ApiKey, new string[0], 0, 100, string.Empty, string.Empty));
            }
            return _cachedList;
        }

        public static void RefreshCache()
        {
            _cachedList = null;
        }

        private static List<MailList> Transform(MCList mcList)
        {
            // Each raw item's fields are copied into a MailList, keeping the order of data.
            List<MailList> retVal = mcList.data.Select(dataItem => new MailList(dataItem.id, dataItem.web_id, dataItem.name, dataItem.date_created, dataItem.email_type_option, dataItem.use_awesomebar, dataItem.default_from_name, dataItem.default_from_email, dataItem.default_subject, dataItem.default_language, dataItem.list_rating)).ToList();
            return retVal;
        }
    }
}
