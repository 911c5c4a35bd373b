/*
 * Builds the Intrastat tab and reads it into a BusinessPartnerIntrastat. One yes/no combo and
 * seven values with change boxes are registered in AddOptions, and their data-source uids are kept
 * in the fields. In GetOptions, six of the values become plain integers: -999 when their box is
 * unticked. The identifier keeps its own value and flag.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SBO.UI;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    /// <summary>
    /// Intrastat tab: relevance, and the codes of transaction nature, statistical and customs
    /// procedure, incoterms, transport mode, port and the domestic or foreign identifier.
    /// </summary>
    public class IntrastatTabUserControl : OptionsTabUserControl, IOptionsTab<BusinessPartnerIntrastat>
    {
        private string _relevant, _nature, _statistical, _incoterms, _transportMode, _port, _customs, _identifier;

        public IntrastatTabUserControl(B1Form form)
            : base(form, "BOY_IS")
        { }

        /// <summary>
        /// The call order sets the uids: _relevant is BOY_IS1U and _identifier is BOY_IS8U.
        /// </summary>
        protected override void AddOptions(int paneLevel)
        {
            _relevant = AddYesNo(paneLevel, Translation.IntrastatRelevant);
            _nature = AddValue(paneLevel, Translation.NatureOfTransaction);
            _statistical = AddValue(paneLevel, Translation.StatisticalProcedure);
            _incoterms = AddValue(paneLevel, Translation.Incoterms);
            _transportMode = AddValue(paneLevel, Translation.TransportMode);
            _port = AddValue(paneLevel, Translation.PortOfEntryOrExit);
            _customs = AddValue(paneLevel, Translation.CustomsProcedure);
            _identifier = AddValue(paneLevel, Translation.DomesticForeignIdentifier);
        }

        /// <summary>
        /// ChangedInteger gives -999 for an unticked box. A ticked "12" gives 12, and a ticked
        /// empty or non-numeric text gives 0. The identifier is cast from Number, so "3.7" becomes
        /// 3, and it is sent even when its flag is off.
        /// </summary>
        public BusinessPartnerIntrastat GetOptions()
        {
            return new BusinessPartnerIntrastat
            {
                IntrastatRelevant = Integer(_relevant),
                NatureOfTransactions = ChangedInteger(_nature),
                StatisticalProcedure = ChangedInteger(_statistical),
                Incoterms = ChangedInteger(_incoterms),
                TransportMode = ChangedInteger(_transportMode),
                PortOfEntryOrExit = ChangedInteger(_port),
                CustomsProcedure = ChangedInteger(_customs),
                DomesticForeignIdentifier = (int)Number(_identifier),
                DomesticForeignIdentifierChange = Changed(_identifier)
            };
        }
    }
}
