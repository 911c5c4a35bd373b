/*
 * Describes one report action as a run loads it: the identity, type and print flag fixed by the
 * constructor, plus one settings object per action type. The settings properties are independent
 * and freely settable, so code running the action reads the one matching Type; the others stay
 * null unless assigned.
 */
namespace B1Print.Model
{
    /// <summary>
    /// A report action (@BOY_85_REP_ACT): what a button of a configuration line does with the
    /// report. Only the settings of its type are filled.
    /// </summary>
    public class ReportAction
    {
        public ReportAction(string code, string name, ReportActionType type, bool markAsPrinted)
        {
            Code = code;
            Name = name;
            Type = type;
            MarkAsPrinted = markAsPrinted;
        }

        public string Code { get; private set; }
        public string Name { get; private set; }
        public ReportActionType Type { get; private set; }
        /// <summary>
        /// Unlike the settings objects below, this flag is fixed at construction.
        /// </summary>
        public bool MarkAsPrinted { get; private set; }
        public ReportActionShow ReportActionShow { get; set; }
        public ReportActionPrint ReportActionPrint { get; set; }
        public ReportActionSave ReportActionSave { get; set; }
        public ReportActionEmail ReportActionEmail { get; set; }
        public ReportActionSql ReportActionSql { get; set; }
        public ReportActionMultiple ReportActionMultiple { get; set; }
        public ReportActionConditionalAction ReportActionConditionalAction { get; set; }
        public ReportActionCreateActivity ReportActionCreateActivity { get; set; }
        public ReportActionInternalMessage ReportActionInternalMessage { get; set; }

        /// <summary>
        /// Code "PRT" with name "Print" shows as "PRT - Print".
        /// </summary>
        public override string ToString()
        {
            return Code + " - " + Name;
        }
    }
}
