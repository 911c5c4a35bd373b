/*
 * Holds the General tab's choices for a service call update: origin, problem type, call type,
 * technician and assignee as integer codes, and queue as text. All values are set only in the
 * constructor.
 */
namespace MasterDataManager.ServiceCallDataManager.Model
{
    public class ServiceCallGeneral
    {
        public int Origin { get; private set; }

        public int ProblemType { get; private set; }

        public int CallType { get; private set; }

        public int Technician { get; private set; }

        public int Assignee { get; private set; }

        public string Queue { get; private set; }

        /// <summary>
        /// The parameters run alphabetically (assignee, callType, origin, problemType, queue,
        /// technician), not in property order, so callers must pass them in that order.
        /// </summary>
        public ServiceCallGeneral(int assignee, int callType, int origin, int problemType, string queue, int technician)
        {
            Assignee = assignee;
            CallType = callType;
            Origin = origin;
            ProblemType = problemType;
            Queue = queue;
            Technician = technician;
        }
    }
}
