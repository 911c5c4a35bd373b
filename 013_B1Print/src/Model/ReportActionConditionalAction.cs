/*
 * Pairs a condition query text with string-keyed report actions; the query is fixed at
 * construction, while the PossibleActions list can be replaced afterwards.
 */
using System.Collections.Generic;

namespace B1Print.Model
{
    public class ReportActionConditionalAction
    {
        public string ConditionQuery { get; private set; }
        public List<KeyValuePair<string, ReportAction>> PossibleActions { get; set; }

        public ReportActionConditionalAction(string conditionQuery, List<KeyValuePair<string, ReportAction>> possibleActions)
        {
            ConditionQuery = conditionQuery;
            PossibleActions = possibleActions;
        }
    }
}
