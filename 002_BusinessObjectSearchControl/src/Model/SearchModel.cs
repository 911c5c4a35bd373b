using System;
using System.Collections.Generic;

namespace BusinessObjectSearch.Model
{
    /// <summary>
    /// What to search for: the words, the objects to search in, the period and how many results
    /// each object may give.
    /// </summary>
    public class SearchOptions
    {
        public string SearchTerm { get; set; }
        public List<SearchObjects> SearchObjects { get; set; } = new List<SearchObjects>();
        public int SearchResultLimit { get; set; } = 100;
        public DateTime FromDate { get; set; } = DateTime.MinValue;
        public DateTime ToDate { get; set; } = DateTime.MinValue;

        /// <summary>
        /// The text shown while the objects are searched, followed by the progress.
        /// </summary>
        public string NotificationDuringSearch { get; set; } = string.Empty;
    }

    /// <summary>
    /// One kind of business object to search in (by its object type) and its filters: the
    /// conditional ones, of which one must match; the strict ones, which must all match; and
    /// advanced SQL conditions, which must all hold.
    /// </summary>
    public class SearchObjects
    {
        public string ObjectType { get; set; }
        public List<SearchObjectFilter> ConditionalFilter { get; set; } = new List<SearchObjectFilter>();
        public List<SearchObjectFilter> StrictFilter { get; set; } = new List<SearchObjectFilter>();
        public List<string> AdvancedFilter { get; set; } = new List<string>();
        public bool CurrentUserDataOnly { get; set; }
        public bool IncludeClosedAndFrozenData { get; set; }
        public bool IncludeLines { get; set; }
    }

    /// <summary>
    /// A field compared with a value, or with the search words when no value is given.
    /// </summary>
    public class SearchObjectFilter
    {
        public string Field { get; set; }
        public SearchOperation SearchOperation { get; set; }
        public string Value { get; set; }
    }

    public enum SearchOperation
    {
        Equal,
        Like
    }

    /// <summary>
    /// How filters are joined.
    /// </summary>
    public enum MatchOperator
    {
        And,
        Or
    }

    /// <summary>
    /// One object found: its type, key, number shown, description and date.
    /// </summary>
    public class SearchResult
    {
        public string ObjectType { get; private set; }
        public string ObjectKey { get; private set; }
        public string Number { get; private set; }
        public string Description { get; private set; }
        public DateTime Date { get; private set; }

        public SearchResult(string objectType, string objectKey, string number, string description, DateTime date)
        {
            ObjectType = objectType;
            ObjectKey = objectKey;
            Number = number;
            Description = description;
            Date = date;
        }
    }
}
