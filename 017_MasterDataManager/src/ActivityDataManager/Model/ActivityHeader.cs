/*
 * Carries the header filter values that HeaderTabUserControl reads from its form, fixed at
 * construction.
 */
namespace MasterDataManager.ActivityDataManager.Model
{
    public class ActivityHeader
    {
        /// <summary>
        /// GetOptions relies on this parameter order (activity, assignTo, assignToSelection,
        /// personal, subject, type), not on the property order.
        /// </summary>
        public ActivityHeader(string activity, string assignTo, int assignToSelection, int personal, int subject, int type)
        {
            Activity = activity;
            AssignTo = assignTo;
            AssignToSelection = assignToSelection;
            Personal = personal;
            Subject = subject;
            Type = type;
        }

        public string Activity { get; private set; }
        public int Type { get; private set; }
        public int Subject { get; private set; }
        public string AssignTo { get; private set; }
        public int AssignToSelection { get; private set; }
        public int Personal { get; private set; }
    }
}
