using SBO.DataAccess;

namespace QuickCreate.Control
{
    /// <summary>
    /// Federal tax ids of business partners.
    /// </summary>
    public static class FederalTaxIdController
    {
        /// <summary>
        /// Whether a partner of the type (0 customer, 1 supplier, 2 lead) already has the federal tax id.
        /// </summary>
        public static bool FederalTaxdIdInUse(string federalTaxId, int cardType)
        {
            var command = new DataLayerCommand("SELECT COUNT(*) FROM \"OCRD\" WHERE \"LicTradNum\" = @FederalTaxId AND \"CardType\" = @CardType");
            command.AddParameter("@FederalTaxId", federalTaxId);
            command.AddParameter("@CardType", cardType == 1 ? "S" : cardType == 2 ? "L" : "C");
            return DataLayer.GetValueAsInteger(command) > 0;
        }
    }
}
