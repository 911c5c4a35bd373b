/*
 * Checks a business partner object and returns every problem found instead of stopping at the
 * first. Header maps come from the shared base, and the header, address and contact-person checks
 * append to one list in that order, so errors read header first. Each mapped property is
 * length-checked; linked-table lookups run only for maps marked for validation that name both a
 * linked table and a linked field.
 */
using SBO.DI.BusinessObjectGenerators.BusinessPartner.PropertyTypes;
using SBO.DI.BusinessObjectGenerators.Common;
using System;
using System.Collections;
using System.Collections.Generic;

namespace SBO.DI.BusinessObjectGenerators.BusinessPartner
{
    public class B1BusinessPartnerValidator : B1BusinessObjectValidator
    {
        public override IEnumerable<BusinessObjectValidationError> Validate(IB1BusinessObject businessObject)
        {
            // Must run first: it fills HeaderPropertyMaps, which the three checks below read.
            SetHeaderPropertyMaps(businessObject, typeof(B1BusinessPartnerPropertyType));

            var result = new List<BusinessObjectValidationError>();
            // Passing the same list to each check keeps all errors together in one result.
            ValidateHeader(ref result);
            ValidateAddresses(ref result);
            ValidateContactPersons(ref result);
            
            return result;
        }

        private void ValidateHeader(ref List<BusinessObjectValidationError> result)
        {
            foreach (B1BusinessObjectPropertyMap propertyMap in HeaderPropertyMaps)
            {
                // The length check is called for every map regardless of the condition below.
                B1BusinessObjectValidatorHelper.ValidateDataLenghts("Header", BusinessObject, propertyMap, ref result);

                if (propertyMap.Validate && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedTable) && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedField)) 
                {
                    var propertyTypeValue = (B1BusinessPartnerPropertyType)propertyMap.TypeAsInteger;

                    // Channel BP and father card hold card codes, so they are checked for an
                    // existing partner with no card-type filter; other linked fields go through
                    // the generic lookup.
                    if (propertyTypeValue == B1BusinessPartnerPropertyType.ChannelBp || propertyTypeValue == B1BusinessPartnerPropertyType.FatherCard)
                        CommonValidator.ValidateCardCodeExist("Header", propertyMap, BusinessObject, CardCodeFilter.None, ref result); 
                    else
                        CommonValidator.ValidateDynamicData("Header", propertyMap, BusinessObject, ref result);
                }
            }
        }

        /// <summary>
        /// Returns with no errors when there is no Addresses mapping or its list is null.
        /// </summary>
        private void ValidateAddresses(ref List<BusinessObjectValidationError> result)
        {
            var propertyMapEntry = B1BusinessObjectController.GetPropertyMapEntry(HeaderPropertyMaps, (int)B1BusinessPartnerPropertyType.Addresses);
            if (propertyMapEntry == null)
                return;

            var value = B1BusinessObjectController.GetValueAsList(propertyMapEntry, BusinessObject);
            if (value == null)
                return;

            var propertyMaps = B1BusinessObjectController.GetPropertyMapFromMapEntry(propertyMapEntry, typeof(B1BusinessPartnerPropertyTypeAddress), true);
            // Row numbers start at 1, so the third address reports errors as "Address 3".
            int i = 1;

            foreach (IB1BusinessObject o in value)
            {
                string documentRow = string.Format("Address {0}", i);

                foreach (B1BusinessObjectPropertyMap propertyMap in propertyMaps)
                {
                    B1BusinessObjectValidatorHelper.ValidateDataLenghts(documentRow, o, propertyMap, ref result);

                    // Address fields have no card-code case; every qualifying linked field uses
                    // the generic lookup.
                    if (propertyMap.Validate && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedTable) && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedField)) 
                        CommonValidator.ValidateDynamicData(documentRow, propertyMap, o, ref result);
                }

                i++;
            }
        }

        /// <summary>
        /// Same walk as the address check over the ContactPersons list; the first contact is
        /// labelled "ContactPerson 1".
        /// </summary>
        private void ValidateContactPersons(ref List<BusinessObjectValidationError> result)
        {
            var propertyMapEntry = B1BusinessObjectController.GetPropertyMapEntry(HeaderPropertyMaps, (int)B1BusinessPartnerPropertyType.ContactPersons);
            if (propertyMapEntry == null)
                return;

            var value = B1BusinessObjectController.GetValueAsList(propertyMapEntry, BusinessObject);
            if (value == null)
                return;

            var propertyMaps = B1BusinessObjectController.GetPropertyMapFromMapEntry(propertyMapEntry,
                                                                                     typeof(B1BusinessPartnerPropertyTypeContactPerson), true);
            int i = 1;

            foreach (IB1BusinessObject o in value)
            {
                string documentRow = string.Format("ContactPerson {0}", i);

                foreach (B1BusinessObjectPropertyMap propertyMap in propertyMaps)
                {
                    B1BusinessObjectValidatorHelper.ValidateDataLenghts(documentRow, o, propertyMap, ref result);

                    if (propertyMap.Validate && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedTable) && !String.IsNullOrEmpty(propertyMap.B1BusinessObjectPropertyInformation.LinkedField)) 
                        CommonValidator.ValidateDynamicData(documentRow, propertyMap, o, ref result);
                }

                i++;
            }
        }
    }
}
