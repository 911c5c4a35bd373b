/*
 * Holds the mapping for one business partner address-line property: the address enum value stored
 * as an integer, whether it is validated, and an optional UDF identifier.
 */
using SBO.DI.BusinessObjectGenerators.BusinessPartner.PropertyTypes;
using SBO.DI.BusinessObjectGenerators.Common;
using System;

namespace SBO.DI.BusinessObjectGenerators.BusinessPartner.Attributes
{
    public class B1BusinessPartnerPropertyAddress : B1BusinessObjectProperty
    {
        public B1BusinessPartnerPropertyAddress(B1BusinessPartnerPropertyTypeAddress propertyType, bool validate = true, string udfUid = "")
        {
            Validate = validate;
            this.TypeAsInteger = Convert.ToInt32(propertyType);
            this.UdfUid = udfUid;
        }
    }
}
