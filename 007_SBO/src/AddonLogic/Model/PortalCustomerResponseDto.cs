/*
 * Describes one customer record: address fields, details, name and SapId, plus ids for itself, its
 * country, a parent customer and a SAP database.
 */
namespace SBO.AddonLogic.Model
{
    class PortalCustomerResponseDto
    {
        public string Address { get; set; }
        public string City { get; set; }
        /// <summary>
        /// CountryId, ParentCustomerId and SapDatabase are nullable, so an absent value is null
        /// rather than 0, unlike Id, which always holds an int.
        /// </summary>
        public int? CountryId { get; set; }
        public string Details { get; set; }
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ParentCustomerId { get; set; }
        public int? SapDatabase { get; set; }
        public string SapId { get; set; }
        public string ZipCode { get; set; }

        public PortalCustomerResponseDto(string address, string city, int? countryId,
            string details, int id, string name, int? parentCustomerId, int? sapDatabase,
            string sapId, string zipCode)
        {
            Address = address;
            City = city;
            CountryId = countryId;
            Details = details;
            Id = id;
            Name = name;
            ParentCustomerId = parentCustomerId;
            SapDatabase = sapDatabase;
            SapId = sapId;
            ZipCode = zipCode;
        }

        /// <summary>
        /// The parameterless constructor leaves the nullable ints and the strings null and Id at 0.
        /// </summary>
        public PortalCustomerResponseDto() { }
    }
}
