/*
 * Fetches a list's interest groupings from MailChimp, converts them into InterestGroup objects,
 * and caches them per list id in a static dictionary. GetInterestGroup searches that cached
 * result. RefreshCache empties the dictionary so the next call fetches again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using B1MailChimp.Model;
using B1MailChimp.Model.Raw;
using CookComputing.XmlRpc;

namespace B1MailChimp.Control
{
    public static class GroupController
    {
        /// <summary>
        /// The key is the list id. An entry is added only after a successful fetch and transform,
        /// and stays until RefreshCache.
        /// </summary>
        static Dictionary<string, List<InterestGroup>> _cachedInterstGroups = new Dictionary<string, List<InterestGroup>>();

        /// <summary>
        /// Returns a list of all intrest groups including all groups
        /// </summary>
        /// <param name="listId"></param>
        /// <returns></returns>
        public static List<InterestGroup> GetInterestGroupings(string listId)
        {
            if (!_cachedInterstGroups.ContainsKey(listId))
            {
                try
                {
                    // Api and ApiKey are read on each cache miss. After a configuration refresh,
                    // new fetches use the new key, but entries already cached stay.
                    _cachedInterstGroups.Add(listId, Transform(ConfigurationController.GetConfiguration().Api.listInterestGroupings(ConfigurationController.GetConfiguration().ApiKey, listId).ToList()));
                }
                catch (XmlRpcFaultException xmlRpcFaultException)
                {
                    // Fault 211 returns an empty list without caching it, so the next call for the
                    // same list queries the API again. Other faults are rethrown.
                    if (xmlRpcFaultException.FaultCode == 211)
                        return new List<InterestGroup>();
                    throw;
                }
            }
            return _cachedInterstGroups[listId];
        }

        /// <summary>
        /// Get an intrestgroup by group key
        /// </summary>
        /// <param name="listId">The mailinglist id</param>
        /// <param name="groupId">The group id</param>
        /// <returns></returns>
        public static InterestGroup GetInterestGroup(string listId, int groupId)
        {
            // Returns null when no grouping of the list has the given id.
            return GetInterestGroupings(listId).FirstOrDefault(interestGroup => interestGroup.Id == groupId);    
        }

        public static void RefreshCache()
        {
            _cachedInterstGroups.Clear();
        }

        private static List<InterestGroup> Transform(IEnumerable<MCInterestGroupings> mcInterestGroupings)
        {
            List<InterestGroup> retVal = new List<InterestGroup>();
            foreach (MCInterestGroupings interestGrouping in mcInterestGroupings)
            {
                GroupFormField groupFormField;
                // Maps the API's form_field text to GroupFormField. Any other value throws, which
                // aborts the whole transformation and leaves nothing cached for that list.
                switch (interestGrouping.form_field)
                {
                    case "checkboxes":
                        groupFormField = GroupFormField.CheckBox;
                        break;
                    case "radio":
                        groupFormField = GroupFormField.Radio;
                        break;
                    case "select":
                        groupFormField = GroupFormField.Select;
                        break;
                    case "dropdown":
                        groupFormField = GroupFormField.DropDown;
                        break;
                    case "hidden":
                        groupFormField = GroupFormField.Hidden;
                        break;
                    default:
                        throw new Exception(string.Format("Unknown form_field for GetIntrestGroupings: {0}", interestGrouping.form_field));
                }
                // Each group's bit, name, display order and subscriber count are copied into a
                // Group, keeping the API's order.
                List<Group> groups = interestGrouping.groups.Select(interestGroup => new Group(interestGroup.bit, interestGroup.name, interestGroup.display_order, interestGroup.subscribers)).ToList();
                retVal.Add(new InterestGroup(interestGrouping.id, interestGrouping.name, groupFormField, groups));
            }
            return retVal;
        }
    }
}
