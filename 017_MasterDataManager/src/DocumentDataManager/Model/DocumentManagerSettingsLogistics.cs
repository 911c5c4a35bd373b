/*
 * Holds the logistics values for a bulk document update: picking list, approval and partial
 * delivery choices, pick-and-pack remark, BpChannelName and BpChannelContact, shipping type,
 * language and tracking number. All values are set once in the constructor and are read-only
 * afterwards.
 */
namespace MasterDataManager.DocumentDataManager.Model
{
    public class DocumentManagerSettingsLogistics
    {
        /// <summary>
        /// Only PickAndPackRemark, BpChannelName and TrackingNumber have a companion flag ending in
        /// Change. The other values are ints stored as given, with no range checks.
        /// </summary>
        public DocumentManagerSettingsLogistics(int printPickingList, int approved, int allowPartialDelivery, string pickAndPackRemark, bool pickAndPackRemarkChange, string bpChannelName, bool bpChannelNameChange, int bpChannelContact, int shippingType, int language, string trackingNumber, bool trackingNumberChange)
        {
            PrintPickingList = printPickingList;
            Approved = approved;
            AllowPartialDelivery = allowPartialDelivery;
            PickAndPackRemark = pickAndPackRemark;
            PickAndPackRemarkChange = pickAndPackRemarkChange;
            BpChannelName = bpChannelName;
            BpChannelNameChange = bpChannelNameChange;
            BpChannelContact = bpChannelContact;
            ShippingType = shippingType;
            Language = language;
            TrackingNumber = trackingNumber;
            TrackingNumberChange = trackingNumberChange;
        }

        public int PrintPickingList { get; private set; }
        public int Approved { get; private set; }
        public int AllowPartialDelivery { get; private set; }
        public string PickAndPackRemark { get; private set; }
        public bool PickAndPackRemarkChange { get; private set; }
        public string BpChannelName { get; private set; }
        public bool BpChannelNameChange { get; private set; }
        public int BpChannelContact { get; private set; }
        public int ShippingType { get; private set; }
        public int Language { get; private set; }
        public string TrackingNumber { get; private set; }
        public bool TrackingNumberChange { get; private set; }
    }
}
