/*
 * Groups several report actions into one; the SubActions list can be replaced after construction.
 */
using System.Collections.Generic;

namespace B1Print.Model
{
    public class ReportActionMultiple
    {
        public ReportActionMultiple(List<ReportAction> subActions)
        {
            SubActions = subActions;
        }

        public List<ReportAction> SubActions { get; set; }
    }
}
