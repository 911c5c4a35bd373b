/*
 * List of results whose CountError recounts failed entries on each read; one failure among three
 * gives 1.
 */
using System.Collections.Generic;
using System.Linq;

namespace MasterDataManager.Shared.Model
{
    /// <summary>
    /// Collection of result entries
    /// </summary>
    public class ResultEntryCollection : List<ResultEntry>
    {
        public int CountError
        {
            get { return this.Count(x => !x.Success); }
        }
    }
}
