using System.Collections.Generic;
using QuickCreate.Control.Common;

namespace QuickCreate.Model
{
    /// <summary>
    /// A company-register search: the provider and the filled search fields.
    /// </summary>
    public class Search
    {
        public Search()
        {
            Fields = new Dictionary<string, SearchField>();
        }

        public string ProviderCode { get; set; }
        public Dictionary<string, SearchField> Fields { get; private set; }
    }
}
