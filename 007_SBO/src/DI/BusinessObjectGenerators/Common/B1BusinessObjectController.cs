/*
 * Copies values from properties of business objects onto SAP Business One DI API objects, either
 * as user-defined fields through a Fields collection or as named properties set by reflection, and
 * builds the property maps that drive those copies. The maps come first:
 * GetAllB1BusinessObjectPropertyInformation reads the B1BusinessObjectPropertyInformation
 * attributes on the members of an enum into a dictionary keyed by member name. GetPropertyMaps
 * then pairs each B1BusinessObjectProperty attribute on a type's properties with its dictionary
 * entry, found through the attribute's integer value. SetUdfViaReflection and
 * SetPropertyViaReflection take one map at a time, read the source property through its
 * PropertyInfo with the GetValueAs helpers, convert the value, and write it to the target. Each
 * failure while writing is rethrown as a plain Exception that names the field or property and the
 * value being written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using SBO.Businesslogic;
using SAPbobsCOM;

namespace SBO.DI.BusinessObjectGenerators.Common
{
    /// <summary>
    /// Static class used by the B1BusinessObject partial class
    /// </summary>
    static class B1BusinessObjectController
    {
        /// <summary>
        /// A method that can be invoked via reflection to set an UDF value on a BusinessObject
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="map"></param>
        /// <param name="udfFields"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetUdfViaReflection(IB1BusinessObject businessObject, IB1BusinessObjectPropertyMap map, Fields udfFields)
        {
            // Holds a printable form of the value for the error message in the catch block. It
            // starts empty so the message still reads sensibly when reading the source property
            // throws before any value is recorded. Each branch sets it just before calling
            // SetValue.
            string currentPropertyValueAsString = string.Empty;
            // Read before the try so the catch block can name the UDF. A failure in this read is
            // not wrapped by the catch.
            var udfUid = map.UdfUid;
            try
            {
                // The switch follows map.ValueType, the kind of the source CLR property, not the
                // kind of the UDF. Each branch reads the value with the matching GetValueAs helper
                // and passes it to SetValue in a form that suits that kind.
                switch (map.ValueType)
                {
                    // Both kinds are read by GetValueAsString, which casts the boxed value to
                    // string. An Object property that holds a non-string value therefore throws
                    // InvalidCastException, and the catch block wraps it.
                    case B1ValueType.String:
                    case B1ValueType.Object:
                        var strValue = GetValueAsString(map, businessObject);
                        currentPropertyValueAsString = strValue;

                        // An empty value is written only when IgnoreEmptyValues is false. With
                        // IgnoreEmptyValues true, "" is skipped and the UDF keeps its current
                        // value. With it false, "" is written. A null property value arrives here
                        // as "" because GetValueAsString replaces null.
                        if (!string.IsNullOrEmpty(strValue) || !map.B1BusinessObjectPropertyInformation.IgnoreEmptyValues)
                        {
                            udfFields.SetValue(udfUid, strValue);
                        }
                        break;
                    case B1ValueType.Integer:
                    case B1ValueType.Enum:
                    case B1ValueType.NullableInteger:
                        // Only NullableInteger is read as int?. Integer and Enum are unboxed to
                        // int and then lifted to int?, so for them HasValue is always true. A
                        // boxed enum unboxes to int only when its underlying type is int.
                        var propertyValueAsInt = map.ValueType == B1ValueType.NullableInteger
                                                     ? GetValueAsNullableInteger(map, businessObject)
                                                     : GetValueAsInteger(map, businessObject);

                        // A null nullable value skips the write entirely, so the UDF is not
                        // cleared.
                        if (propertyValueAsInt.HasValue)
                        {
                            // Formats with the invariant culture so the error message is the same
                            // on every machine, for example 1234 becomes "1234" with no group
                            // separators.
                            currentPropertyValueAsString = ((int)propertyValueAsInt).ToString(CultureInfo.InvariantCulture);
                            udfFields.SetValue(udfUid, propertyValueAsInt.Value);
                        }
                        break;
                    case B1ValueType.Double:
                    case B1ValueType.NullableDouble:
                        // The same nullable-or-plain choice as for integers. Only NullableDouble
                        // can produce a missing value.
                        var propertyValueAsDouble = map.ValueType == B1ValueType.NullableDouble
                                                        ? GetValueAsNullableDouble(map, businessObject)
                                                        : GetValueAsDouble(map, businessObject);

                        // Invariant formatting keeps the decimal point a dot in the message, so
                        // 1234.5 prints as "1234.5" even where the local culture uses a comma.
                        if (propertyValueAsDouble.HasValue)
                        {
                            currentPropertyValueAsString = propertyValueAsDouble.Value.ToString(CultureInfo.InvariantCulture);
                            udfFields.SetValue(udfUid, propertyValueAsDouble.Value);
                        }
                        break;
                    case B1ValueType.Decimal:
                    case B1ValueType.NullableDecimal:
                        // A non-nullable decimal goes through Convert.ToDecimal, which also
                        // accepts a double property. A nullable decimal is unboxed directly and
                        // must really be decimal?.
                        var propertyValueAsDecimal = map.ValueType == B1ValueType.NullableDecimal
                                                         ? GetValueAsNullableDecimal(map, businessObject)
                                                         : GetValueAsDecimal(map, businessObject);

                        if (propertyValueAsDecimal.HasValue)
                        {
                            currentPropertyValueAsString = propertyValueAsDecimal.Value.ToString(CultureInfo.InvariantCulture);
                            udfFields.SetValue(udfUid, propertyValueAsDecimal.Value);
                        }
                        break;
                    case B1ValueType.DateTime:
                    case B1ValueType.NullableDateTime:
                        // A null NullableDateTime is skipped. A plain DateTime property is
                        // unboxed, and a null there throws NullReferenceException before anything
                        // is written.
                        var propertyValueAsDateTime = map.ValueType == B1ValueType.NullableDateTime
                                                          ? GetValueAsNullableDateTime(map, businessObject)
                                                          : GetValueAsDateTime(map, businessObject);

                        if (propertyValueAsDateTime.HasValue)
                        {
                            // The yyyyMMdd text (four-digit year, two-digit month, two-digit day,
                            // no separators) is used only in the error message. SetValue receives
                            // the DateTime itself.
                            currentPropertyValueAsString = propertyValueAsDateTime.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                            udfFields.SetValue(udfUid, propertyValueAsDateTime.Value);
                        }
                        break;
                    case B1ValueType.B1Time:
                        // This branch has no null check or HasValue test, so the value is always
                        // written. The string form for the message comes from B1Time's own
                        // ToString.
                        var propertyValueAsB1Time = GetValueAsB1Time(map, businessObject);

                        currentPropertyValueAsString = propertyValueAsB1Time.ToString();

                        udfFields.SetValue(udfUid, propertyValueAsB1Time);
                        break;
                    case B1ValueType.Boolean:
                    case B1ValueType.NullableBoolean:
                        var propertyValueAsBool = map.ValueType == B1ValueType.NullableBoolean
                                                      ? GetValueAsNullableBoolean(map, businessObject)
                                                      : GetValueAsBoolean(map, businessObject);

                        // Booleans are written as one-character strings, never as a bool. For
                        // example, true becomes "Y" and false becomes "N". A null NullableBoolean
                        // skips the write.
                        if (propertyValueAsBool.HasValue)
                        {
                            var valueAsChar = propertyValueAsBool.Value ? "Y" : "N";
                            currentPropertyValueAsString = valueAsChar;
                            udfFields.SetValue(udfUid, valueAsChar);
                        }
                        break;
                    default:
                        // Any source kind not listed above raises ArgumentOutOfRangeException. The
                        // catch block wraps it, so callers see it only as the InnerException.
                        throw new ArgumentOutOfRangeException();
                }

            }
            catch (Exception ex)
            {
                // Every exception, including the ArgumentOutOfRangeException above, is rethrown as
                // a plain Exception. The message names the UDF, the last recorded value (or "" if
                // none was recorded) and the inner message, and the original exception is kept as
                // InnerException.
                throw new Exception(string.Format("Error setting UDF: '{0}' with value '{1}' ({2})", udfUid, currentPropertyValueAsString, ex.Message), ex);
            }
        }

        /// <summary>
        /// A method that can be invoked via reflection to set a property on a BusinessObject
        /// </summary>
        /// <param name="businessObject"></param>
        /// <param name="map"></param>
        /// <param name="targetBusinessObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void SetPropertyViaReflection(IB1BusinessObject businessObject, IB1BusinessObjectPropertyMap map, object targetBusinessObject)
        {
            // Read-only properties are skipped before anything is read from the source object, so
            // a source getter that would throw is never called for them.
            if (map.B1BusinessObjectPropertyInformation.ReadOnly)
            {
                return;
            }

            // Stays null until a branch decides what to assign. string.Format renders null as
            // empty text, so a failure during the read shows as value '' in the message.
            object currentPropertyValue = null;

            try
            {
                // Two enums decide the branch. The outer switch uses the target property's kind
                // from the attribute information. The inner reads and the nested switches use
                // map.ValueType, the source kind. The target kind picks the conversion, and the
                // source kind picks how the raw value is read.
                switch (map.B1BusinessObjectPropertyInformation.ValueType)
                {
                    case B1BusinessObjectPropertyValueType.String:
                    case B1BusinessObjectPropertyValueType.Unknown:
                        // Unknown is the value type recorded when no attribute information was
                        // found for the enum member, so such properties are handled as strings.
                        // The same empty-value rule as for UDFs applies.
                        var stringValue = GetValueAsString(map, businessObject);

                        if (!string.IsNullOrEmpty(stringValue) || !map.B1BusinessObjectPropertyInformation.IgnoreEmptyValues)
                        {
                            currentPropertyValue = stringValue;
                            // InvokeMember with BindingFlags.SetProperty looks up the setter by
                            // name on the target's runtime type on every call and passes the value
                            // as its only argument. Any failure in the setter comes back through
                            // reflection and is wrapped by the catch block.
                            targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { stringValue });
                        }
                        break;
                    case B1BusinessObjectPropertyValueType.Integer:
                        // Only a NullableInteger source can produce a missing value. Every other
                        // source kind, such as Enum, is read with GetValueAsInteger, which unboxes
                        // to int and throws on any other boxed type.
                        var propertyValueAsInt = map.ValueType == B1ValueType.NullableInteger
                                                     ? GetValueAsNullableInteger(map, businessObject)
                                                     : GetValueAsInteger(map, businessObject);

                        // A null source leaves the target property untouched rather than setting
                        // it to zero.
                        if (propertyValueAsInt.HasValue)
                        {
                            // Recorded before the reflective call, so an exception thrown by the
                            // setter reports the value that was being assigned.
                            currentPropertyValue = propertyValueAsInt.Value;
                            targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsInt.Value });
                        }
                        break;
                    case B1BusinessObjectPropertyValueType.Double:
                        // A Double target reads a NullableDouble source as double?. Any other
                        // source kind is unboxed as a plain double, so a float or decimal source
                        // would throw InvalidCastException.
                        var propertyValueAsDouble = map.ValueType == B1ValueType.NullableDouble
                                                        ? GetValueAsNullableDouble(map, businessObject)
                                                        : GetValueAsDouble(map, businessObject);

                        if (propertyValueAsDouble.HasValue)
                        {
                            currentPropertyValue = propertyValueAsDouble.Value;
                            targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsDouble.Value });
                        }
                        break;
                    case B1BusinessObjectPropertyValueType.Decimal:
                        // A non-nullable source goes through Convert.ToDecimal and can hold a
                        // double. A nullable source must be decimal? exactly.
                        var propertyValueAsDecimal = map.ValueType == B1ValueType.NullableDecimal
                                                         ? GetValueAsNullableDecimal(map, businessObject)
                                                         : GetValueAsDecimal(map, businessObject);

                        if (propertyValueAsDecimal.HasValue)
                        {
                            currentPropertyValue = propertyValueAsDecimal.Value;
                            targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsDecimal.Value });
                        }
                        break;
                    case B1BusinessObjectPropertyValueType.DateTime:
                        // A DateTime target can be filled from a DateTime, a nullable DateTime or
                        // a B1Time source. Other source kinds are rejected.
                        switch (map.ValueType)
                        {
                            case B1ValueType.DateTime:
                            case B1ValueType.NullableDateTime:
                                var propertyValueAsDateTime = map.ValueType == B1ValueType.NullableDateTime
                                                                  ? GetValueAsNullableDateTime(map, businessObject)
                                                                  : GetValueAsDateTime(map, businessObject);
                                // A null NullableDateTime leaves the target unchanged. A plain
                                // DateTime source is always assigned.
                                if (propertyValueAsDateTime.HasValue)
                                {
                                    currentPropertyValue = propertyValueAsDateTime.Value;
                                    targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsDateTime.Value });
                                }
                                break;
                            case B1ValueType.B1Time:
                                // The B1Time is turned into a DateTime by its GetAsDateTime method
                                // and assigned without a null or HasValue check.
                                var propertyValueAsB1Time = GetValueAsB1Time(map, businessObject).GetAsDateTime();

                                currentPropertyValue = propertyValueAsB1Time;
                                targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsB1Time });
                                break;
                            default:
                                // The message names the source kind, for example "A DateTime
                                // Property can't be set via a String value-type". The outer catch
                                // wraps it as the inner message.
                                throw new ArgumentOutOfRangeException(string.Format("A DateTime Property can't be set via a {0} value-type", map.ValueType));
                        }
                        break;
                    case B1BusinessObjectPropertyValueType.YesNoEnum:
                        // Each enum-typed target below follows the same pattern. An int is
                        // computed from a string code, a bool, or a raw integer or enum value, and
                        // then assigned. Every inner branch either sets the variable or throws,
                        // which satisfies definite assignment.
                        int propertyValueAsYesNoInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);
                                // Only "Y", in any case, gives 1; every other string gives 0. For
                                // example, "y" gives 1, while "N", "" and "X" give 0.
                                // GetValueAsString never returns null, so ToUpperInvariant always
                                // has a string to work on.
                                propertyValueAsYesNoInteger = strValue.ToUpperInvariant() == "Y" ? 1 : 0;
                                break;
                            case B1ValueType.Boolean:
                                var boolValue = GetValueAsBoolean(map, businessObject);
                                // true maps to 1 and false to 0, the same encoding as the "Y" and
                                // "N" strings.
                                propertyValueAsYesNoInteger = boolValue ? 1 : 0;
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // Integer and enum sources are passed through as they are, with no
                                // check that the number is a defined member of the target enum.
                                propertyValueAsYesNoInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        // This assignment is unconditional. Unlike the string branch above,
                        // IgnoreEmptyValues is not consulted, so an empty source string still
                        // writes 0.
                        currentPropertyValue = propertyValueAsYesNoInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsYesNoInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoDocumentTypes:
                        int propertyValueAsBoDocumentTypesInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);
                                // Only "I", in any case, selects items, and everything else
                                // selects service. For example, "i" gives dDocument_Items, while
                                // "S" and "" give dDocument_Service.
                                propertyValueAsBoDocumentTypesInteger = strValue.ToUpperInvariant() == "I" ? (int)BoDocumentTypes.dDocument_Items : (int)BoDocumentTypes.dDocument_Service;
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // A numeric source is taken as the raw BoDocumentTypes value
                                // without validation.
                                propertyValueAsBoDocumentTypesInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoDocumentTypesInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoDocumentTypesInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoStatus:
                        int propertyValueAsBoStatusInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // Three letters are recognised and everything else means open. For
                                // example, "c" gives bost_Close, "D" gives bost_Delivered, and ""
                                // or "X" gives bost_Open.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "P":
                                        propertyValueAsBoStatusInteger = (int)BoStatus.bost_Paid;
                                        break;
                                    case "C":
                                        propertyValueAsBoStatusInteger = (int)BoStatus.bost_Close;
                                        break;
                                    case "D":
                                        propertyValueAsBoStatusInteger = (int)BoStatus.bost_Delivered;
                                        break;
                                    default:
                                        propertyValueAsBoStatusInteger = (int)BoStatus.bost_Open;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // The raw integer is assigned as the BoStatus value unchanged.
                                propertyValueAsBoStatusInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoStatusInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoStatusInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoItemTreeTypes:
                        int propertyValueAsBoItemTreeTypesInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // Five letters select specific tree types, and any other string,
                                // including "", gives iNotATree. For example, "p" gives
                                // iProductionTree.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "A":
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iAssemblyTree;
                                        break;
                                    case "S":
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iSalesTree;
                                        break;
                                    case "I":
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iIngredient;
                                        break;
                                    case "P":
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iProductionTree;
                                        break;
                                    case "T":
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iTemplateTree;
                                        break;
                                    default:
                                        propertyValueAsBoItemTreeTypesInteger = (int)BoItemTreeTypes.iNotATree;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // A numeric source is used directly as the BoItemTreeTypes value.
                                propertyValueAsBoItemTreeTypesInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoItemTreeTypesInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoItemTreeTypesInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoDocSpecialLineType:

                        int propertyValueAsBoDocSpecialLineTypeInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                // The value is upper-cased once here, so the comparison below is
                                // case-insensitive.
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();
                                // "S" selects dslt_Subtotal, and any other string, including "",
                                // selects dslt_Text.
                                propertyValueAsBoDocSpecialLineTypeInteger = strValue == "S" ? (int)BoDocSpecialLineType.dslt_Subtotal : (int)BoDocSpecialLineType.dslt_Text;
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoDocSpecialLineTypeInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoDocSpecialLineTypeInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoDocSpecialLineTypeInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoCardTypes:
                        int propertyValueAsBoCardTypesInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                // "L" selects cLid, "S" selects cSupplier, and anything else,
                                // including "" and "C", falls back to cCustomer.
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();
                                switch (strValue)
                                {
                                    case "L":
                                        propertyValueAsBoCardTypesInteger = (int)BoCardTypes.cLid;
                                        break;
                                    case "S":
                                        propertyValueAsBoCardTypesInteger = (int)BoCardTypes.cSupplier;
                                        break;
                                    default:
                                        propertyValueAsBoCardTypesInteger = (int)BoCardTypes.cCustomer;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // A numeric source is taken as the BoCardTypes value with no range
                                // check.
                                propertyValueAsBoCardTypesInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoCardTypesInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoCardTypesInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoFatherCardTypes:
                        int propertyValueAsBoFatherCardTypesInteger;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();

                                // "D" selects cDelivery_sum, and every other string selects
                                // cPayments_sum.
                                propertyValueAsBoFatherCardTypesInteger = strValue == "D" ? (int)BoFatherCardTypes.cDelivery_sum : (int)BoFatherCardTypes.cPayments_sum;

                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoFatherCardTypesInteger = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoFatherCardTypesInteger;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoFatherCardTypesInteger });
                        break;
                    case B1BusinessObjectPropertyValueType.BoVatStatus:
                        int propertyValueAsBoVatStatus;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // "E" selects vEC and "N" selects vExempted. Any other string,
                                // including "", gives vLiable.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "E":
                                        propertyValueAsBoVatStatus = (int)BoVatStatus.vEC;
                                        break;
                                    case "N":
                                        propertyValueAsBoVatStatus = (int)BoVatStatus.vExempted;
                                        break;
                                    default:
                                        propertyValueAsBoVatStatus = (int)BoVatStatus.vLiable;
                                        break;
                                }

                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoVatStatus = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoVatStatus;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoVatStatus });
                        break;
                    case B1BusinessObjectPropertyValueType.BoAddressType:
                        int propertyValueAsBoAddressType;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();
                                // "S" selects bo_ShipTo, and every other string, including "B" and
                                // "", gives bo_BillTo.
                                propertyValueAsBoAddressType = strValue == "S" ? (int)BoAddressType.bo_ShipTo : (int)BoAddressType.bo_BillTo;

                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoAddressType = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoAddressType;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoAddressType });
                        break;
                    case B1BusinessObjectPropertyValueType.BoGenderTypes:
                        int propertyValueAsBoGenderTypes;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();
                                // This is the only mapping here where an empty string has its own
                                // case. "" and "E" give gt_Undefined, "F" gives gt_Female, and
                                // anything else, such as "M" or "X", gives gt_Male.
                                switch (strValue)
                                {
                                    case "F":
                                        propertyValueAsBoGenderTypes = (int)BoGenderTypes.gt_Female;
                                        break;
                                    case "":
                                    case "E":
                                        propertyValueAsBoGenderTypes = (int)BoGenderTypes.gt_Undefined;
                                        break;
                                    default:
                                        propertyValueAsBoGenderTypes = (int)BoGenderTypes.gt_Male;
                                        break;
                                }

                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoGenderTypes = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoGenderTypes;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoGenderTypes });
                        break;
                    case B1BusinessObjectPropertyValueType.BoInventorySystem:
                        int propertyValueAsBoInventorySystem;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // "F" selects bis_FIFO and "S" selects bis_Standard. Any other
                                // string, including "" and "A", gives bis_MovingAverage.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "F":
                                        propertyValueAsBoInventorySystem = (int)BoInventorySystem.bis_FIFO;
                                        break;
                                    case "S":
                                        propertyValueAsBoInventorySystem = (int)BoInventorySystem.bis_Standard;
                                        break;
                                    default:
                                        propertyValueAsBoInventorySystem = (int)BoInventorySystem.bis_MovingAverage;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoInventorySystem = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoInventorySystem;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoInventorySystem });
                        break;
                    case B1BusinessObjectPropertyValueType.BoGlMethods:
                        int propertyValueAsBoGlMethods;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // L and C map to item level and item class, and any other value
                                // gives warehouse.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "L":
                                        propertyValueAsBoGlMethods = (int) BoGlMethods.glm_ItemLevel;
                                        break;
                                    case "C":
                                        propertyValueAsBoGlMethods = (int) BoGlMethods.glm_ItemClass;
                                        break;
                                    default:
                                        propertyValueAsBoGlMethods = (int) BoGlMethods.glm_WH;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // A numeric source is passed through as the BoGlMethods value
                                // unchanged.
                                propertyValueAsBoGlMethods = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoGlMethods;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoGlMethods });
                        break;
                    case B1BusinessObjectPropertyValueType.BoIssueMethod:
                        int propertyValueAsBoIssueMethod;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject).ToUpperInvariant();
                                // "M" selects im_Manual, and any other string, including "",
                                // selects im_Backflush.
                                propertyValueAsBoIssueMethod = strValue == "M" ? (int)BoIssueMethod.im_Manual : (int)BoIssueMethod.im_Backflush;

                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                propertyValueAsBoIssueMethod = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsBoIssueMethod;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsBoIssueMethod });
                        break;
                    case B1BusinessObjectPropertyValueType.ItemTypeEnum:
                        int propertyValueAsItemTypeEnum;
                        switch (map.ValueType)
                        {
                            case B1ValueType.String:
                                var strValue = GetValueAsString(map, businessObject);

                                // "L" selects itLabor and "T" selects itTravel. Any other string,
                                // including "", gives itItems.
                                switch (strValue.ToUpperInvariant())
                                {
                                    case "L":
                                        propertyValueAsItemTypeEnum = (int)ItemTypeEnum.itLabor;
                                        break;
                                    case "T":
                                        propertyValueAsItemTypeEnum = (int)ItemTypeEnum.itTravel;
                                        break;
                                    default:
                                        propertyValueAsItemTypeEnum = (int)ItemTypeEnum.itItems;
                                        break;
                                }
                                break;
                            case B1ValueType.Integer:
                            case B1ValueType.Enum:
                                // A numeric source is used directly as the ItemTypeEnum value.
                                propertyValueAsItemTypeEnum = GetValueAsInteger(map, businessObject);
                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }

                        currentPropertyValue = propertyValueAsItemTypeEnum;
                        targetBusinessObject.GetType().InvokeMember(map.B1BusinessObjectPropertyInformation.PropertyName, BindingFlags.SetProperty, null, targetBusinessObject, new object[] { propertyValueAsItemTypeEnum });
                        break;
                    default:
                        // A target kind not handled above raises ArgumentOutOfRangeException,
                        // which the catch block then wraps.
                        throw new ArgumentOutOfRangeException();
                }
            }
            catch (Exception ex)
            {
                // The message names the target property, the last recorded value (empty text if
                // none was recorded) and the inner message, and the original exception is kept as
                // InnerException.
                throw new Exception(string.Format("Exception setting property '{0}' with value '{1}' ({2})", map.B1BusinessObjectPropertyInformation.PropertyName, currentPropertyValue, ex.Message), ex);
            }
        }

        /// <summary>
        /// A method that returns the DateTime value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static DateTime GetValueAsDateTime(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The getter's result is unboxed to DateTime. A null result throws
            // NullReferenceException, and a boxed value of another type throws
            // InvalidCastException.
            return (DateTime)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the Nullable DateTime value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static DateTime? GetValueAsNullableDateTime(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // A null result becomes a DateTime? without a value, and a boxed DateTime becomes a
            // DateTime? with that value.
            return (DateTime?)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the B1Time value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static B1Time GetValueAsB1Time(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The cast accepts only a B1Time instance. Any other returned type throws
            // InvalidCastException.
            return (B1Time)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the string value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static string GetValueAsString(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // A null property value is replaced with "", so callers never receive null. A
            // non-string value throws InvalidCastException.
            return (string)map.PropertyInfo.GetValue(businessObject, null) ?? string.Empty;
        }

        /// <summary>
        /// A method that returns the bool value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool GetValueAsBoolean(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The getter's result is unboxed to bool. A null result throws NullReferenceException,
            // which is why nullable sources use GetValueAsNullableBoolean instead.
            return (bool)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the bool? value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool? GetValueAsNullableBoolean(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // A null result becomes a bool? without a value, which lets the callers skip the
            // write.
            return (bool?)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the int value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int GetValueAsInteger(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The getter's result is unboxed to int. A boxed enum whose underlying type is int
            // also unboxes here, but a long, short or null result throws.
            return (int)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the int? value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static int? GetValueAsNullableInteger(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // A null result becomes an int? without a value. Otherwise the boxed value must be an
            // int.
            return (int?)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the double value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static double GetValueAsDouble(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The unbox is exact: only a boxed double succeeds. Unlike GetValueAsDecimal, no
            // conversion is attempted, so a float or decimal source throws.
            return (double)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the decimal value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static decimal GetValueAsDecimal(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The property's value is converted to decimal, so a decimal or a double property may
            // hold it.
            return Convert.ToDecimal(map.PropertyInfo.GetValue(businessObject, null), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A method that returns the Nullable double value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static double? GetValueAsNullableDouble(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // A null result gives a double? without a value. A non-null result must be a boxed
            // double.
            return (double?)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns the Nullable decimal value of a property on a BusinessObject via reflection
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static decimal? GetValueAsNullableDecimal(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // The nullable variant unboxes directly and does not call Convert, so a double? source
            // property throws here even though the non-nullable decimal read accepts a double.
            return (decimal?)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns an enumerable of the current value of a specific property on a Business Object
        /// </summary>
        /// <param name="map"></param>
        /// <param name="businessObject"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IList GetValueAsList(IB1BusinessObjectPropertyMap map, IB1BusinessObject businessObject)
        {
            // Returns the collection through the non-generic IList interface. A null property
            // value is returned as null, and a value that does not implement IList throws
            // InvalidCastException.
            return (IList)map.PropertyInfo.GetValue(businessObject, null);
        }

        /// <summary>
        /// A method that returns a dictionary containing all the information defined via attributes on the PropertyEnum of a given Business Object
        /// </summary>
        /// <param name="enumType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static Dictionary<string, B1BusinessObjectPropertyInformation> GetAllB1BusinessObjectPropertyInformation(Type enumType)
        {
            // Keyed by enum member name. Enum.GetNames never yields the same name twice, so the
            // Add calls below cannot collide.
            var allB1BusinessObjectPropertyInformation = new Dictionary<string, B1BusinessObjectPropertyInformation>();

            foreach (var propertyEnumName in Enum.GetNames(enumType))
            {
                // These defaults describe a member that has no attribute: no names, a maximum
                // length of -1, Unknown value type, not read-only, empty values not ignored, and
                // no linked table or field.
                string propertyName = null;
                string fieldName = null;
                int maxLenght = -1;
                bool readOnly = false;
                bool ignoreEmptyValues = false;
                string linkedTable = null;
                string linkedField = null;
                B1BusinessObjectPropertyValueType valueType = B1BusinessObjectPropertyValueType.Unknown;

                // The attribute is looked up on the enum field of that name, without inheritance.
                // If a member carries more than one such attribute, only the first is used.
                var attribute = enumType
                    .GetField(propertyEnumName)
                    .GetCustomAttributes(typeof(B1BusinessObjectPropertyInformation), false)
                    .FirstOrDefault() as B1BusinessObjectPropertyInformation;

                // When an attribute is present, all of its settings replace the defaults together.
                // No setting is merged with the defaults one at a time.
                if (attribute != null)
                {
                    fieldName = attribute.FieldName;
                    maxLenght = attribute.MaxLenght;
                    propertyName = attribute.PropertyName;
                    valueType = attribute.ValueType;
                    readOnly = attribute.ReadOnly;
                    ignoreEmptyValues = attribute.IgnoreEmptyValues;
                    linkedTable = attribute.LinkedTable;
                    linkedField = attribute.LinkedField;
                }

                // A new B1BusinessObjectPropertyInformation is built from the copied values rather
                // than storing the attribute instance. Every enum member gets an entry, with or
                // without an attribute. Here the linked table and field default to null, while
                // GetAttributeInformation uses empty strings for its own fallback.
                allB1BusinessObjectPropertyInformation.Add(propertyEnumName, new B1BusinessObjectPropertyInformation(propertyName, fieldName, valueType, maxLenght, readOnly, ignoreEmptyValues, linkedTable, linkedField));
            }

            return allB1BusinessObjectPropertyInformation;
        }

        /// <summary>
        /// A method that returns an IEnumerable of <see cref="IB1BusinessObjectPropertyMap"/> for a given type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="allB1BusinessObjectPropertyInformation"></param>
        /// <param name="enumType"></param>
        /// <param name="ignoreReadOnlyProperties"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<IB1BusinessObjectPropertyMap> GetPropertyMaps(Type type, IDictionary<string, B1BusinessObjectPropertyInformation> allB1BusinessObjectPropertyInformation, Type enumType, bool ignoreReadOnlyProperties)
        {
            // Builds one map for each B1BusinessObjectProperty attribute on each public property
            // of the type. Each attribute is resolved to its enum member's information from the
            // dictionary, so that dictionary must come from the same enumType.
            var b1BusinessObjectPropertyMaps = new List<IB1BusinessObjectPropertyMap>();

            // GetProperties with no arguments returns the public instance and static properties of
            // the type.
            foreach (var propertyInfo in type.GetProperties())
            {
                // Attributes inherited from base declarations are included. Because each attribute
                // yields its own map, a property with two attributes produces two maps that share
                // the same PropertyInfo.
                var b1BusinessObjectPropertyAttributes = propertyInfo
                    .GetCustomAttributes(typeof(B1BusinessObjectProperty), true)
                    .Select(x => GetAttributeInformation(x, allB1BusinessObjectPropertyInformation, enumType));

                // The Select above is lazy, so GetAttributeInformation runs for each attribute
                // only as this loop reaches it.
                foreach (var b1BusinessObjectPropertyAttribute in b1BusinessObjectPropertyAttributes)
                {
                    // The map bundles the PropertyInfo, the attribute's integer type and UDF
                    // identifier, the resolved information, the value kind derived from the
                    // property by ObjectGeneratorHelper, and the Validate flag.
                    b1BusinessObjectPropertyMaps.Add(new B1BusinessObjectPropertyMap(propertyInfo,
                                                        b1BusinessObjectPropertyAttribute.TypeAsInteger,
                                                        b1BusinessObjectPropertyAttribute.B1BusinessObjectPropertyInformation,
                                                        b1BusinessObjectPropertyAttribute.UdfUid,
                                                        ObjectGeneratorHelper.GetTypeOfProperty(propertyInfo),
                                                        b1BusinessObjectPropertyAttribute.Validate));
                }
            }

            // Filtering uses ReadOnly from the enum information. Attributes without enum
            // information get ReadOnly false and are kept. The filtered result is a new list,
            // while the unfiltered result is the list built above.
            return ignoreReadOnlyProperties
                ? b1BusinessObjectPropertyMaps.Where(x => !x.B1BusinessObjectPropertyInformation.ReadOnly).ToList()
                : b1BusinessObjectPropertyMaps;
        }

        /// <summary>
        /// A method that extracts a possible <see cref="B1BusinessObjectPropertyMap"/> for a specific property-type from a IEnumerable of <see cref="IB1BusinessObjectPropertyMap"/> based on a given TYPE AS INTEGeR property-type identifier
        /// </summary>
        /// <param name="b1BusinessObjectPropertyMaps"></param>
        /// <param name="propertyTypeIntegerValue"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static B1BusinessObjectPropertyMap GetPropertyMapEntry(IEnumerable<IB1BusinessObjectPropertyMap> b1BusinessObjectPropertyMaps, int propertyTypeIntegerValue)
        {
            // Returns the first map whose TypeAsInteger matches, in property order, or null when
            // none matches. Cast is evaluated lazily, so an element that is not a
            // B1BusinessObjectPropertyMap throws InvalidCastException only if it is reached before
            // a match.
            return b1BusinessObjectPropertyMaps.Cast<B1BusinessObjectPropertyMap>().FirstOrDefault(x => x.TypeAsInteger == propertyTypeIntegerValue);
        }

        /// <summary>
        /// A private method that extracts the information in a BusinessObjectProperty attibute
        /// </summary>
        /// <param name="propertyAttibute"></param>
        /// <param name="allB1BusinessObjectPropertyInformation"></param>
        /// <param name="enumType"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static B1BusinessObjectProperty GetAttributeInformation(
            object propertyAttibute, 
            IDictionary<string, B1BusinessObjectPropertyInformation> allB1BusinessObjectPropertyInformation,
            Type enumType)
        {
            // The attribute arrives typed as object, so its members are read by reflection.
            // TypeAsInteger is a non-public instance property, which is why NonPublic and Instance
            // are passed, while UdfUid and Validate are read as public properties.
            var typeAsInteger = (int)propertyAttibute.GetType().GetProperty("TypeAsInteger", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(propertyAttibute, null);
            var udfUid = (string)propertyAttibute.GetType().GetProperty("UdfUid").GetValue(propertyAttibute, null);
            var validate = (bool)propertyAttibute.GetType().GetProperty("Validate").GetValue(propertyAttibute, null);

            // Enum.GetName returns null when the integer matches no member of enumType. For
            // example, a value of 999 with no such member gives null, and the fallback information
            // below is used.
            var propertyEnumName = Enum.GetName(enumType, typeAsInteger);

            // The fallback has no property or field name, Unknown value type, a maximum length of
            // -1, no read-only or ignore-empty flags, and empty linked table and field.
            B1BusinessObjectPropertyInformation b1BusinessObjectPropertyInformation = new B1BusinessObjectPropertyInformation(null, null, B1BusinessObjectPropertyValueType.Unknown, -1, false, false, string.Empty, string.Empty);
            // A member name that exists in the enum but not in the dictionary also keeps the
            // fallback. That happens only when the dictionary was built from a different enum
            // type.
            if (propertyEnumName != null && allB1BusinessObjectPropertyInformation.ContainsKey(propertyEnumName))
            {
                b1BusinessObjectPropertyInformation = allB1BusinessObjectPropertyInformation[propertyEnumName];
            }

            // The result is a fresh B1BusinessObjectProperty carrying the resolved information,
            // used by GetPropertyMaps only as a carrier for these four values.
            return new B1BusinessObjectProperty(typeAsInteger, udfUid, validate, b1BusinessObjectPropertyInformation);
        }

        /// <summary>
        /// A method that extracts an IEnumerable of <see cref="IB1BusinessObjectPropertyMap"/> from a given <see cref="B1BusinessObjectPropertyMap"/> entry for a type
        /// </summary>
        /// <param name="headerLineMap"></param>
        /// <param name="enumType"></param>
        /// <param name="ignoreReadOnlyProperties"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static IEnumerable<IB1BusinessObjectPropertyMap> GetPropertyMapFromMapEntry(B1BusinessObjectPropertyMap headerLineMap, Type enumType, bool ignoreReadOnlyProperties)
        {
            // Takes the first generic argument of the collection property's type. For example, a
            // property of type List<Line> gives Line. A non-generic property type yields an empty
            // array, and indexing it throws IndexOutOfRangeException.
            var headerLinesGenericType = headerLineMap.PropertyInfo.PropertyType.GetGenericArguments()[0];
            // The line maps are built with the same two steps as the header maps. The information
            // dictionary for enumType is rebuilt on every call rather than reused.
            var lineMaps = GetPropertyMaps(headerLinesGenericType,
                                           GetAllB1BusinessObjectPropertyInformation(enumType),
                                           enumType,
                                           ignoreReadOnlyProperties);
            return lineMaps;
        }
    }
}
