/*
 * Carries the Header tab's call status and priority codes into a service call update.
 */
namespace MasterDataManager.ServiceCallDataManager.Model
{
    public class ServiceCallHeader
    {
        public int Priority { get; private set; }

        public int CallStatus { get; private set; }

        /// <summary>
        /// Status comes before priority here, which is the reverse of the property order.
        /// </summary>
        public ServiceCallHeader(int callStatus, int priority)
        {
            CallStatus = callStatus;
            Priority = priority;
        }
    }
}
