/*
 * Holds the mapping for one business partner header property: the chosen enum value stored as an
 * integer, a validation flag and an optional UDF identifier.
 */
using SBO.DI.BusinessObjectGenerators.BusinessPartner.PropertyTypes;
using SBO.DI.BusinessObjectGenerators.Common;
using System;

namespace SBO.DI.BusinessObjectGenerators.BusinessPartner.Attributes
{
    public class B1BusinessPartnerProperty : B1BusinessObjectProperty
    {
        public B1BusinessPartnerProperty(B1BusinessPartnerPropertyType propertyType, bool validate = true, string udfUid = "")
        {
            Validate = validate;
            this.TypeAsInteger = Convert.ToInt32(propertyType);
            this.UdfUid = udfUid;
        }
    }
}
