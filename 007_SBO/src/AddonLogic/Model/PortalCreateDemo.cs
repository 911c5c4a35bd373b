/*
 * Carries the fields of a demo-creation request: installation number, product identifier, address,
 * contact and company details, and the ids of a selected partner and country.
 */
namespace SBO.AddonLogic.Model
{
    class PortalCreateDemo
    {
        public string InstallationNumber { get; set; }
        public string ProductIdentifier { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ContactName { get; set; }
        public string CompanyName { get; set; }
        public string ContactEmail { get; set; }
        public int SelectedPartnerId { get; set; }
        public int SelectedCountryId { get; set; }
        public string ZipCode { get; set; }

        /// <summary>
        /// Parameters follow the property declaration order. The two adjacent int ids, like the
        /// runs of string arguments, compile just as well when swapped, so positional callers must
        /// keep the order.
        /// </summary>
        public PortalCreateDemo(string installationNumber, string productIdentifier,
            string address, string city, string contactName, string companyName,
            string contactEmail, int selectedPartnerId, int selectedCountryId, string zipCode)
        {
            InstallationNumber = installationNumber;
            ProductIdentifier = productIdentifier;
            Address = address;
            City = city;
            ContactName = contactName;
            CompanyName = companyName;
            ContactEmail = contactEmail;
            SelectedPartnerId = selectedPartnerId;
            SelectedCountryId = selectedCountryId;
            ZipCode = zipCode;
        }

        /// <summary>
        /// Leaves every string null and both ids 0, so an unset partner or country reads as id 0.
        /// </summary>
        public PortalCreateDemo() { }
    }
}
