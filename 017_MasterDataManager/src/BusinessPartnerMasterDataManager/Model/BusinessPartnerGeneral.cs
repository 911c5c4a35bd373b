/*
 * Holds the general-tab values chosen for the selected business partners as one object that cannot
 * be changed once built. The constructor takes every value at once, and the private setters let
 * only it assign them.
 */
using MasterDataManager.Shared.Model;

namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// General-tab values to set on the selected partners; -999 and "X" leave a value unchanged,
    /// and a value with a ...Change flag is set only when the flag is on.
    /// </summary>
    public class BusinessPartnerGeneral
    {
        /// <summary>
        /// Stores each argument as given, with no check or default. A caller that wants a value
        /// left unchanged must pass -999 or "X" itself, unlike the intrastat, payment-system and
        /// payment-terms models, whose properties start on -999 or "X".
        /// </summary>
        public BusinessPartnerGeneral(string bpChannelCode, bool bpChannelCodeChange, string factoringIndicator, string project, int salesEmployee, int shippingType, int technician, bool technicianChange, int territory, int language, ActiveInactive activeInactive)
        {
            BpChannelCode = bpChannelCode;
            BpChannelCodeChange = bpChannelCodeChange;
            FactoringIndicator = factoringIndicator;
            Project = project;
            SalesEmployee = salesEmployee;
            ShippingType = shippingType;
            Technician = technician;
            TechnicianChange = technicianChange;
            Territory = territory;
            Language = language;
            ActiveInactive = activeInactive;
        }

        public string BpChannelCode { get; private set; }
        public bool BpChannelCodeChange { get; private set; }
        public string FactoringIndicator { get; private set; }
        public string Project { get; private set; }
        public int SalesEmployee { get; private set; }
        public int ShippingType { get; private set; }
        public int Technician { get; private set; }
        public bool TechnicianChange { get; private set; }
        public int Territory { get; private set; }
        public int Language { get; private set; }
        /// <summary>
        /// Its type, ActiveInactive, comes from the Shared.Model namespace imported at the top of
        /// the file.
        /// </summary>
        public ActiveInactive ActiveInactive { get; private set; }
    }
}
