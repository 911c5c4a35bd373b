/*
 * Carries one company found by a register search as settable properties, all of them text except
 * the AdProtected flag. Nothing is set by default, so any property left unassigned is null or
 * false.
 */
namespace QuickCreate.Model
{
    /// <summary>
    /// One company found by a company-register search.
    /// </summary>
    public class SearchResult
    {
        public string ProviderUid { get; set; }
        public string BpName { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string CountryCode { get; set; }
        public string Phone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        public string FederalTaxId { get; set; }
        public string CompanyStatus { get; set; }
        public bool AdProtected { get; set; }
    }
}
