/*
 * Writes logistics settings onto a Documents object, one field per method. Integer settings use
 * -999 as no change, and the three yes/no options are stored as integers and cast to BoYesNoEnum.
 * The channel name uses "X" as no change, and the remark and tracking number use ...Change flags.
 */
using MasterDataManager.DocumentDataManager.Model;
using SAPbobsCOM;

namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetterLogistics
    {
        private readonly DocumentManagerSettingsLogistics _logistics;

        public DocumentOptionSetterLogistics(DocumentManagerSettingsLogistics logistics)
        {
            _logistics = logistics;
        }

        public void SetPrintPickingList(Documents doc)
        {
            if (_logistics.PrintPickingList != -999)
            {
                // The cast does not check the number, so the stored integer has to be one of
                // BoYesNoEnum's values.
                doc.Pick = (BoYesNoEnum)_logistics.PrintPickingList;
            }
        }

        public void Approved(Documents doc)
        {
            if (_logistics.Approved != -999)
            {
                doc.Confirmed = (BoYesNoEnum)_logistics.Approved;
            }
        }

        public void AllowPartialDelivery(Documents doc)
        {
            if (_logistics.AllowPartialDelivery != -999)
            {
                doc.PartialSupply = (BoYesNoEnum)_logistics.AllowPartialDelivery;
            }
        }

        public void PickAndPackRemark(Documents doc)
        {
            if (_logistics.PickAndPackRemarkChange)
            {
                doc.PickRemark = _logistics.PickAndPackRemark;
            }
        }

        /// <summary>
        /// The channel setting is written to BPChannelCode, not to a name field.
        /// </summary>
        public void BpChannelName(Documents doc)
        {
            if (_logistics.BpChannelName != "X")
            {
                doc.BPChannelCode = _logistics.BpChannelName;
            }
        }

        public void BpChannelContact(Documents doc)
        {
            if (_logistics.BpChannelContact != -999)
            {
                doc.BPChannelContact = _logistics.BpChannelContact;
            }
        }

        /// <summary>
        /// ShippingType is written to TransportationCode.
        /// </summary>
        public void ShippingType(Documents doc)
        {
            if (_logistics.ShippingType != -999)
            {
                doc.TransportationCode = _logistics.ShippingType;
            }
        }

        /// <summary>
        /// Writes TrackingNumber whenever TrackingNumberChange is set, even if the number is empty.
        /// </summary>
        public void TrackpingNumber(Documents doc)
        {
            if (_logistics.TrackingNumberChange)
            {
                doc.TrackingNumber = _logistics.TrackingNumber;
            }
        }
    }
}
