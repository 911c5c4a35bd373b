/*
 * Builds an SAP Business One business partner from a mapped business object and adds it through
 * the DI API. GetBusinessObject takes a fresh template, copies header values by reflection, then
 * fills address and contact-person lines from the object's list properties, and Add submits the
 * result. The header maps are shared by all three fill steps, while line collections and their
 * user-field sets are cached lazily in fields that Add clears after every attempt.
 */
using SBO.DI.BusinessObjectGenerators.BusinessPartner.PropertyTypes;
using SBO.DI.BusinessObjectGenerators.Common;
using SAPbobsCOM;
using System;

namespace SBO.DI.BusinessObjectGenerators.BusinessPartner
{
    public class B1BusinessPartnerGenerator : B1BusinessObjectGenerator<IBusinessPartners>
    {
        /// <summary>
        /// Any failure, including a non-zero result from the SAP Add call, is rethrown as one
        /// wrapping exception that keeps the original as its inner exception.
        /// </summary>
        public override void Add(IB1BusinessObject businessObject)
        {
            try
            {
                SapObject = GetBusinessObject(businessObject);

                // The DI API Add returns 0 on success; any other value is an error code, so the
                // message is read from the last-error helper.
                if (SapObject.Add() != 0)
                    throw new Exception(GetLastError.ErrorNumberAndDescription);
            }
            catch (Exception e)
            {
                throw new Exception(string.Format("Error generating document with BusinessObjectGenerator ({0})", e.Message), e);
            }
            finally
            {
                // Clearing the SAP object and every cached line and user-field accessor is
                // required, because the lazy getters would otherwise hand the next call
                // collections belonging to this partner.
                SapObject = null;

                _addressObject = null;
                _addressUdfFieldsObject = null;
                _contactPersonObject = null;
                _contactPersonUdfFieldsObject = null;
                _headerUdfFieldsObject = null;

                GC.Collect();
            }
        }

        /// <summary>
        /// Each call starts from a new template object. The header maps are built only on the first
        /// call, from that call's runtime type, so later calls reuse them even for a different
        /// object type.
        /// </summary>
        public override IBusinessPartners GetBusinessObject(IB1BusinessObject businessObject)
        {
            BusinessObject = businessObject;
            SapObject = B1BusinessObjects.BusinessPartners.TemplateObject;

            if (HeaderPropertyMaps == null)
            {
                var businessObjectType = businessObject.GetType();
                HeaderPropertyMaps = B1BusinessObjectController.GetPropertyMaps(businessObjectType,
                    B1BusinessObjectController.GetAllB1BusinessObjectPropertyInformation(typeof(B1BusinessPartnerPropertyType)),
                    typeof(B1BusinessPartnerPropertyType), true);
            }

            // Header values are set first; the Addresses and ContactPersons entries are skipped
            // there and handled by the two line steps that follow.
            SetHeaderData();
            SetAddressData();
            SetContactPersonData();

            return SapObject;
        }

        #region Contact Person

        /// <summary>
        /// Returns without changes when no ContactPersons mapping exists or its list value is null;
        /// an empty list also leaves the collection untouched.
        /// </summary>
        private void SetContactPersonData()
        {
            var propertyMapEntry = B1BusinessObjectController.GetPropertyMapEntry(HeaderPropertyMaps, (int)B1BusinessPartnerPropertyType.ContactPersons);
            if (propertyMapEntry == null)
                return;

            var value = B1BusinessObjectController.GetValueAsList(propertyMapEntry, BusinessObject);
            if (value == null)
                return;

            var propertyMaps = B1BusinessObjectController
                .GetPropertyMapFromMapEntry(propertyMapEntry, typeof(B1BusinessPartnerPropertyTypeContactPerson), true);

            // The SAP contact collection already holds one line, so the first item fills it and
            // each later item calls Add to append a line first; three contacts therefore cause two
            // Add calls.
            bool firstTime = true;

            foreach (IB1BusinessObject o in value)
            {
                if (firstTime)
                    firstTime = false;
                else
                    GetContactPersonObject().Add();

                foreach (B1BusinessObjectPropertyMap propertyMap in propertyMaps)
                {
                    // The integer is cast back to the contact-person enum to pick the target:
                    // user-defined fields go to the line's UserFields, everything else to the line
                    // itself.
                    var type = (B1BusinessPartnerPropertyTypeContactPerson)propertyMap.TypeAsInteger;

                    if (type == B1BusinessPartnerPropertyTypeContactPerson.UserDefinedField)
                        B1BusinessObjectController.SetUdfViaReflection(o, propertyMap, GetContactPersonUdfFieldsObject());
                    else
                        B1BusinessObjectController.SetPropertyViaReflection(o, propertyMap, GetContactPersonObject());
                }
            }
        }

        private Fields _contactPersonUdfFieldsObject;
        private Fields GetContactPersonUdfFieldsObject()
        {
            return _contactPersonUdfFieldsObject ?? (_contactPersonUdfFieldsObject = GetContactPersonObject().UserFields.Fields);
        }

        private ContactEmployees _contactPersonObject;
        private ContactEmployees GetContactPersonObject()
        {
            return _contactPersonObject ?? (_contactPersonObject = SapObject.ContactEmployees);
        }

        #endregion Contact Person

        #region Address

        /// <summary>
        /// Mirrors the contact-person step for the Addresses list: no mapping or a null list means
        /// no change, the first address fills the existing line and each later one appends a line
        /// with Add.
        /// </summary>
        private void SetAddressData()
        {
            var propertyMapEntry = B1BusinessObjectController.GetPropertyMapEntry(HeaderPropertyMaps, (int)B1BusinessPartnerPropertyType.Addresses);
            if (propertyMapEntry == null)
                return;

            var value = B1BusinessObjectController.GetValueAsList(propertyMapEntry, BusinessObject);
            if (value == null)
                return;

            var propertyMaps = B1BusinessObjectController
                .GetPropertyMapFromMapEntry(propertyMapEntry, typeof(B1BusinessPartnerPropertyTypeAddress), true);

            bool firstTime = true;

            foreach (IB1BusinessObject o in value)
            {
                if (firstTime)
                    firstTime = false;
                else
                    GetAddressObject().Add();

                foreach (B1BusinessObjectPropertyMap propertyMap in propertyMaps)
                {
                    var type = (B1BusinessPartnerPropertyTypeAddress)propertyMap.TypeAsInteger;

                    if (type == B1BusinessPartnerPropertyTypeAddress.UserDefinedField)
                        B1BusinessObjectController.SetUdfViaReflection(o, propertyMap, GetAddressUdfFieldsObject());
                    else
                        B1BusinessObjectController.SetPropertyViaReflection(o, propertyMap, GetAddressObject());
                }
            }
        }

        private Fields _addressUdfFieldsObject;
        private Fields GetAddressUdfFieldsObject()
        {
            return _addressUdfFieldsObject ?? (_addressUdfFieldsObject = GetAddressObject().UserFields.Fields);
        }

        private BPAddresses _addressObject;
        private BPAddresses GetAddressObject()
        {
            return _addressObject ?? (_addressObject = SapObject.Addresses);
        }

        #endregion

        #region Header

        /// <summary>
        /// Walks every header map: UDF entries go to the partner's UserFields, the two line
        /// collections are left for their own steps, and any other type is copied by reflection
        /// onto the SAP object.
        /// </summary>
        private void SetHeaderData()
        {
            foreach (B1BusinessObjectPropertyMap propertyMap in HeaderPropertyMaps)
            {
                switch ((B1BusinessPartnerPropertyType)propertyMap.TypeAsInteger)
                {
                    case B1BusinessPartnerPropertyType.UserDefinedField:
                        B1BusinessObjectController.SetUdfViaReflection(BusinessObject, propertyMap, GetHeaderUdfFieldsObject());
                        break;

                    case B1BusinessPartnerPropertyType.ContactPersons:
                        break;

                    case B1BusinessPartnerPropertyType.Addresses:
                        break;

                    default:
                        B1BusinessObjectController.SetPropertyViaReflection(BusinessObject, propertyMap, SapObject);
                        break;
                }
            }
        }

        private Fields _headerUdfFieldsObject;
        private Fields GetHeaderUdfFieldsObject()
        {
            return _headerUdfFieldsObject ?? (_headerUdfFieldsObject = SapObject.UserFields.Fields);
        }

        #endregion
    }
}
