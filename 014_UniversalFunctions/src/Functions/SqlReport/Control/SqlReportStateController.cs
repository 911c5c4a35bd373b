using System.Collections.Generic;
using UniversalFunctions.LRF;

namespace UniversalFunctions.Functions.SqlReport.Control
{
    /// <summary>
    /// The window states a SQL report can open in, keyed by the codes stored in U_BOY_STA.
    /// </summary>
    public static class SqlReportStateController
    {
        /// <summary>
        /// "RE" restored, "MI" minimized and "MA" maximized, with their texts.
        /// </summary>
        public static Dictionary<string, string> GetAsValidValues()
        {
            return new Dictionary<string, string>
            {
                {"RE", Translation.Normal},
                {"MI", Translation.Minimized},
                {"MA", Translation.Maximized}
            };
        }
    }
}
