namespace MasterDataManager.BusinessPartnerMasterDataManager.Model
{
    /// <summary>
    /// Intrastat values to set on the selected partners; -999 leaves a value unchanged, and the
    /// identifier is set only when its Change flag is on.
    /// </summary>
    public class BusinessPartnerIntrastat
    {
        public int IntrastatRelevant { get; set; } = -999;
        public int NatureOfTransactions { get; set; } = -999;
        public int StatisticalProcedure { get; set; } = -999;
        public int Incoterms { get; set; } = -999;
        public int TransportMode { get; set; } = -999;
        public int PortOfEntryOrExit { get; set; } = -999;
        public int CustomsProcedure { get; set; } = -999;
        public int DomesticForeignIdentifier { get; set; }
        public bool DomesticForeignIdentifierChange { get; set; }
    }
}
