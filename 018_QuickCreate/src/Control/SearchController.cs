using System;
using System.Collections.Generic;
using QuickCreate.Control.Common;
using QuickCreate.Model;

namespace QuickCreate.Control
{
    /// <summary>
    /// Company-register searches. The first commit holds no client of any provider (no address,
    /// no format), so a search is refused; the searchable fields of every provider are empty, so
    /// the form never starts one.
    /// </summary>
    public static class SearchController
    {
        /// <summary>A search from the filled search fields.</summary>
        public static Search CreateSearchObjectFromSearchFields(Dictionary<string, SearchField> searchFields)
        {
            var search = new Search();
            foreach (var searchField in searchFields)
            {
                search.Fields.Add(searchField.Key, searchField.Value);
            }

            return search;
        }

        /// <summary>Refused: no provider client is in the first commit.</summary>
        public static List<SearchResult> ExecuteSearch(Search search)
        {
            throw new NotSupportedException("No client for provider " + search.ProviderCode + " is in this build.");
        }

        /// <summary>Refused: no provider client is in the first commit.</summary>
        public static KeyValuePair<bool, string> CheckCompanyStatus(SearchResult result, string providerCode)
        {
            throw new NotSupportedException("No client for provider " + providerCode + " is in this build.");
        }
    }
}
