/*
 * Wraps a single string Id, which can be set through the constructor or the property.
 */
namespace SBO.AddonLogic.Model
{
    class PortalCustomerIdResponse
    {
        public string Id { get; set; }

        public PortalCustomerIdResponse(string id) { Id = id; }
        public PortalCustomerIdResponse() { }
    }
}
