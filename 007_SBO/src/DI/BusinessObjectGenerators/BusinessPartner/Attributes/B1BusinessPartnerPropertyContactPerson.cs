/*
 * Holds the mapping for one business partner contact-person property, storing the contact-person
 * enum value as an integer next to the validation flag and an optional UDF identifier.
 */
using SBO.DI.BusinessObjectGenerators.BusinessPartner.PropertyTypes;
using SBO.DI.BusinessObjectGenerators.Common;
using System;

namespace SBO.DI.BusinessObjectGenerators.BusinessPartner.Attributes
{
    public class B1BusinessPartnerPropertyContactPerson : B1BusinessObjectProperty
    {
        public B1BusinessPartnerPropertyContactPerson(B1BusinessPartnerPropertyTypeContactPerson propertyType, bool validate = true, string udfUid = "")
        {
            Validate = validate;
            this.TypeAsInteger = Convert.ToInt32(propertyType);
            this.UdfUid = udfUid;
        }
    }
}
