using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using SAPbobsCOM;
using System.Runtime.InteropServices;


namespace SBO.DI.Metadata
{
    /// <summary>
    /// Managing UDF's within a SAP Business One Company database.
    /// </summary>
    public abstract class UserDefinedFields
    {
        internal delegate void FieldAddedDelegate(FieldAddedEventArgs e);

        private static FieldAddedDelegate FieldAddedEvent = null;

        /// <summary>
        /// The add and remove accessors swap the backing delegate with a compare-and-swap loop, so
        /// concurrent subscribers do not overwrite each other's handlers.
        /// </summary>
        internal static event FieldAddedDelegate FieldAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                while (true)
                {
                    // Snapshot of the current invocation list. Delegates are immutable, so Combine
                    // builds a new list and leaves this one unchanged.
                    FieldAddedDelegate tmp = FieldAddedEvent;
                    FieldAddedDelegate tmp2 = (FieldAddedDelegate) Delegate.Combine(tmp, value);
                    // CompareExchange returns the value it found. If that is not the snapshot,
                    // another thread changed the list in between and the loop rebuilds from the
                    // newer value.
                    if (Interlocked.CompareExchange<FieldAddedDelegate>(ref FieldAddedEvent, tmp2, tmp) != tmp)
                        continue;
                    break;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                while (true)
                {
                    FieldAddedDelegate tmp = FieldAddedEvent;
                    // Removing a handler that is not subscribed returns the list unchanged, and
                    // the swap still succeeds.
                    FieldAddedDelegate tmp2 = (FieldAddedDelegate) Delegate.Remove(tmp, value);
                    if (Interlocked.CompareExchange<FieldAddedDelegate>(ref FieldAddedEvent, tmp2, tmp) != tmp)
                        continue;
                    break;
                }
            }
        }

        internal delegate void FieldUpdatedDelegate(FieldUpdatedEventArgs e);

        private static FieldUpdatedDelegate FieldUpdatedEvent = null;

        /// <summary>
        /// Same compare-and-swap scheme as FieldAdded. Raised only by UpdateSize after a successful
        /// resize.
        /// </summary>
        internal static event FieldUpdatedDelegate FieldUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                while (true)
                {
                    FieldUpdatedDelegate tmp = FieldUpdatedEvent;
                    FieldUpdatedDelegate tmp2 = (FieldUpdatedDelegate) Delegate.Combine(tmp, value);
                    // A mismatch means another thread subscribed or unsubscribed meanwhile, so the
                    // combine is repeated on the fresh value.
                    if (
                        Interlocked.CompareExchange<FieldUpdatedDelegate>(ref FieldUpdatedEvent, tmp2, tmp) !=
                        tmp)
                        continue;
                    break;
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                while (true)
                {
                    FieldUpdatedDelegate tmp = FieldUpdatedEvent;
                    FieldUpdatedDelegate tmp2 = (FieldUpdatedDelegate) Delegate.Remove(tmp, value);
                    if (
                        Interlocked.CompareExchange<FieldUpdatedDelegate>(ref FieldUpdatedEvent, tmp2, tmp) !=
                        tmp)
                        continue;
                    break;
                }
            }
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Obsolete(
            "Please contact KTV if you use this method (Candicate for deletion)"
        )]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size,
                                           UserDefinedFieldsValidValues validValues,
                                           string defaultValue, bool mandatory, string linkedTable, ref bool metadataChanges)
        {
            // Passes every argument through as an Alpha field with no subtype. This is the only
            // overload here that sets both valid values and a linked table.
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, defaultValue, mandatory,
                linkedTable, validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// 
        /// NB: This method adds an UDF with no default values.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size,
            string linkedTable, ref bool metadataChanges)
        {
            // No default and not mandatory, so the mandatory check in CheckInput cannot fire for
            // this overload.
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, string.Empty, false,
                linkedTable, null, ref metadataChanges);
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, string.Empty, false,
                string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// 
        /// NB: This method adds an UDF with no default values.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size,
            UserDefinedFieldsValidValues validValues, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, string.Empty, false, string.Empty,
                validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size,
            string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            // With mandatory true, defaultValue must be non-empty or CheckInput throws before
            // anything is created.
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, defaultValue, mandatory, string.Empty,
                null, ref metadataChanges);
        }

        /// <summary>
        /// Adding a simple Alpha (String) UDF with minimal info.
        /// </summary>
        /// <param name="tableUid">UID of the containing table</param>
        /// <param name="fieldUid">UID of the new UDF</param>
        /// <param name="description">Description in SAP UI</param>
        /// <param name="size">Size of the field</param>
        /// <param name="validValues">Any valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="linkedTable">Table it links to</param>
        /// <param name="metadataChanges"></param>
        /// <remarks>DI API method with no UI component showing progress</remarks>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAlphaRegular(string tableUid, string fieldUid, string description, int size,
            UserDefinedFieldsValidValues validValues,
            string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Alpha, BoFldSubTypes.st_None, defaultValue, mandatory, string.Empty,
                validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Alpha and subtype Address to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF.</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAddress(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            // Size -1 leaves the width to SAP. DoesFieldNeedAnUpdate ignores -1, so an existing
            // Address field is never resized by this call.
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Address, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Alpha and subtype Address to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF.</param>
        /// <param name="validValues">The valid values for this fields</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAddress(string tableUid, string fieldUid, string description, UserDefinedFieldsValidValues validValues, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Address, string.Empty, false, string.Empty, validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Alpha and subtype Address to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="metadataChanges"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddAddress(string tableUid, string fieldUid, string description, string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Address, defaultValue, mandatory, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Phone is an Alpha subtype with size -1, so an existing Phone field is never resized
        /// through these overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPhone(string tableUid, string fieldUid, string description, UserDefinedFieldsValidValues validValues, string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Phone, defaultValue, mandatory, string.Empty, validValues, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPhone(string tableUid, string fieldUid, string description,  ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Phone, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPhone(string tableUid, string fieldUid, string description, UserDefinedFieldsValidValues validValues, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Phone, string.Empty, false, string.Empty, validValues, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPhone(string tableUid, string fieldUid, string description, string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Phone, defaultValue, mandatory, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Text and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF.</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddText(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            // A Text field is stored as Memo with no subtype. Memo is never resized when the field
            // already exists.
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Memo, BoFldSubTypes.st_None, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Text and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="metadataChanges"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddText(string tableUid, string fieldUid, string description, string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Memo, BoFldSubTypes.st_None, defaultValue, mandatory, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Numeric and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="size">The size of the UDF. Must be between 1 and 8.</param>
        /// <param name="validValues">The valid values for this fields</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddNumeric(string tableUid, string fieldUid, string description, int size,
            UserDefinedFieldsValidValues validValues,
            string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            // Size is passed unchecked to the DI API. Only an existing Numeric field with a
            // smaller stored size is widened.
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Numeric, BoFldSubTypes.st_None, defaultValue,
                mandatory, string.Empty, validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Numeric and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddNumeric(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            // Can in theory be 1 to 8, max as string '99,999,999 so 10 + 1 for dot character = 11
            Add(tableUid, fieldUid, description, 11, BoFieldTypes.db_Numeric, BoFldSubTypes.st_None, string.Empty, false, string.Empty, null,
                ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Numeric and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="size">The size of the UDF. Must be between 1 and 8.</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddNumeric(string tableUid, string fieldUid, string description, int size, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Numeric, BoFldSubTypes.st_None, string.Empty, false,
                string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Numeric and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="size">The size of the UDF. Must be between 1 and 8.</param>
        /// <param name="validValues">The valid values for this fields</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddNumeric(string tableUid, string fieldUid, string description, int size, UserDefinedFieldsValidValues validValues, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Numeric, BoFldSubTypes.st_None, string.Empty, false,
                string.Empty, validValues, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Numeric and subtype None to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="size">The size of the UDF. Must be between 1 and 8.</param>
        /// <param name="defaultValue">DB default value for this field</param>
        /// <param name="mandatory">Is this field necessary or not</param>
        /// <param name="metadataChanges"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddNumeric(string tableUid, string fieldUid, string description, int size, string defaultValue, bool mandatory, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, size, BoFieldTypes.db_Numeric, BoFldSubTypes.st_None, defaultValue, mandatory, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Date to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDate(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            // Date with no subtype. Time is the same type with subtype st_Time, so both share the
            // Date checks in SetType.
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Date, BoFldSubTypes.st_None, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Date and subtype Time to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddTime(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Date, BoFldSubTypes.st_Time, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddRate(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            // All Float helpers pass size -1. Float is not handled by DoesFieldNeedAnUpdate, so
            // these fields are never resized.
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Rate, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float and subtype Sum to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddSum(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Sum, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float and subtype Price to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPrice(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Price, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float and subtype Quantity to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddQuantity(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Quantity, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float and subtype Percentage to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddPercentage(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Percentage, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Float and subtype Measure to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMeasure(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Float, BoFldSubTypes.st_Measurement, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Memo and subtype Link to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddLink(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Memo, BoFldSubTypes.st_Link, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF of type Alpha and subtype Image to the given table and UDT.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddImage(string tableUid, string fieldUid, string description, ref bool metadataChanges)
        {
            Add(tableUid, fieldUid, description, -1, BoFieldTypes.db_Alpha, BoFldSubTypes.st_Image, string.Empty, false, string.Empty, null, ref metadataChanges);
        }

        /// <summary>
        /// Adds an UDF as declared by the member parameters.
        /// </summary>
        /// <param name="tableUid">The uid of the table or UDT where the UDF should be added.</param>
        /// <param name="fieldUid">The UID of the new UDF, excluding the leading "U_" in the name.</param>
        /// <param name="description">The description of the new UDF</param>
        /// <param name="size">
        /// The size of the UDF. For the size boundaries see:
        /// http://help.sap.com/saphelp_hanaplatform/helpdata/en/72/8271ccf08c45d4b9a62e72fecd87c2/content.htm?frameset=/en/18/68469e6148401fa05c050f3660f1c3/frameset.htm&amp;current_toc=/en/61/f772f830374873808d02d27fec149d/plain.htm&amp;node_id=3&amp;show_children=false
        /// (Scroll down a little until "General Limitations on Component Configuration")
        /// If leaved to -1, the editSize is defaulted by SAP's UI.
        /// </param>
        /// <param name="type">The SAP Type of the UDF.</param>
        /// <param name="subType">The SAP Subtype of the UDF.</param>
        /// <param name="defaultValue">The default value of the UDF.</param>
        /// <param name="mandatory">Whether or not the field is mandatory.</param>
        /// <param name="linkedTable">The linked table of the UDF.</param>
        /// <param name="validValues">The valid values for this fields</param>
        /// <param name="metadataChanges">Out - Parameter. Is set to true, when metadata chages occured</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string tableUid, string fieldUid, string description, int size, BoFieldTypes type, BoFldSubTypes subType, string defaultValue, bool mandatory, string linkedTable, UserDefinedFieldsValidValues validValues, ref bool metadataChanges)
        {
            // The existence check runs against the cached CUFD snapshot, not a fresh query. An
            // existing field is never re-created and never gets new valid values, a new default,
            // mandatory flag or description. At most its size grows. CheckInput is also skipped on
            // this path.
            FieldEntry existing = GetField(tableUid, fieldUid);
            if (existing != null)
            {
                // A resize happens only for Alpha and Numeric fields whose stored EditSize is
                // smaller than the requested size. For example, EditSize 10 with size 20 updates,
                // while size 5 or -1 does nothing.
                if (existing.DoesFieldNeedAnUpdate(type, size))
                    UpdateSize(existing, size, description, ref metadataChanges);

                return;
            }

            //Check input.
            CheckInput(tableUid, fieldUid, description, linkedTable, defaultValue, mandatory);

            // The business object is created before the try block. If the cast or the call fails,
            // there is nothing to release.
            UserFieldsMD ufMd = (UserFieldsMD)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserFields);
            try
            {
                ufMd.TableName = tableUid;

                // When adding a user defined field in a table, SAP automatically adds "U_" before the field name.
                // Hence, there is no reason to add this ourselves.
                ufMd.Name = fieldUid;

                // The description is the actual SAP UDF identifier, which is shown in the SAP UI
                ufMd.Description = description;

                ufMd.LinkedTable = linkedTable;
                ufMd.DefaultValue = defaultValue;
                ufMd.Mandatory = mandatory ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;
                // Size and EditSize both get the same value, including -1 from the subtype
                // helpers, which leaves the width to SAP's defaults.
                ufMd.Size = size;
                ufMd.EditSize = size;
                
                // The type and subtype pair is validated here, after the plain properties are set
                // but before ufMd.Add(). A mismatched pair throws UdfTypeMatchException and
                // nothing reaches the database.
                SetType(tableUid, fieldUid, ufMd, type, subType);

                // Valid values are written last, onto the already configured object. A null
                // collection leaves the field without a value list.
                SetValidValues(ufMd, validValues);

                int i = ufMd.Add();
                if (i == 0)
                {
                    string tableId = tableUid.ToUpperInvariant();
                    string fieldId = fieldUid.ToUpperInvariant();
                    // Same key layout as GetField and GetAllUserDefinedFieldsFromDatabase:
                    // upper-cased table, the separator string, then the upper-cased alias. All
                    // three must build it identically, or lookups miss and Add tries to create a
                    // field that already exists.
                    string uniqueCompositeKey = tableId + "_ELDERIX_UNIQUE_SEPARATOR_" + fieldId;
                    // On a first call with an empty cache, this call loads CUFD from the database
                    // after ufMd.Add() succeeded, so the new field may already be in it. The
                    // ContainsKey check keeps Dictionary.Add from throwing on a duplicate key in
                    // that case.
                    if (!GetAllUserDefinedFields().ContainsKey(uniqueCompositeKey))
                    {
                        // Writing to the field directly is only valid because the call above has
                        // just filled _cachedUserDefinedFields. The entry carries only TableId and
                        // FieldAlias, so its TypeId is null and EditSize is 0.
                        // DoesFieldNeedAnUpdate therefore returns false for it until ClearCache
                        // forces a reload.
                        _cachedUserDefinedFields.Add(uniqueCompositeKey, new FieldEntry(tableId, fieldId));
                    }
                    // metadataChanges is only ever set to true and never reset here, so a caller
                    // can pass one flag through many calls and check it once at the end.
                    metadataChanges = true;
                    if(FieldAddedEvent != null)
                        FieldAddedEvent(new FieldAddedEventArgs(tableUid, fieldUid, description));
                }
                else
                {
                    // A non-zero return from Add() means the DI API rejected the field. The cache
                    // and metadataChanges are left untouched and the last company error is carried
                    // in the exception.
                    throw new UdfException(fieldUid, tableUid, GetLastError.ErrorNumberAndDescription, "Error adding UDF");
                }
            }
            finally
            {
                // The metadata object is released in finally so it also goes away when Add() fails
                // or SetType throws. The DI API expects a user-fields metadata object to be
                // released before another metadata object is created.
                if (Marshal.IsComObject(ufMd))
                    Marshal.ReleaseComObject(ufMd);
                ufMd = null;
                // GC.Collect runs after every add, update, remove and field-id lookup, so each of
                // these calls pays for a full collection.
                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateSize(FieldEntry fieldEntry, int newSize, string description, ref bool metadataChanges)
        {
            UserFieldsMD ufMd = (UserFieldsMD) Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserFields);
            try
            {
                // The entry's FieldId, not its alias, is passed as the key. For a cache entry
                // created by Add that is 0, because only table and alias are set there.
                bool result = ufMd.GetByKey(fieldEntry.TableId, fieldEntry.FieldId);
                if (!result)
                    return; // Could not find this UDF (probably this method has been called because the object existed in _cachedUserDefinedFields but not anymore).
                ufMd.Size = newSize;
                ufMd.EditSize = newSize;
                int i = ufMd.Update();
                if (i == 0)
                {
                    // The cached EditSize is raised to the new size, so a repeated Add with the
                    // same size no longer counts as needing an update.
                    fieldEntry.EditSize = newSize;
                    metadataChanges = true;
                    // FieldUpdated reports the alias as stored in the cache, which is upper-cased,
                    // not the caller's spelling.
                    if (FieldUpdatedEvent != null)
                        FieldUpdatedEvent(new FieldUpdatedEventArgs(fieldEntry.TableId, fieldEntry.FieldAlias,
                            description));
                }
                else
                {
                    // A failed Update() throws after the cache has been left at the old size, so a
                    // later call will try the resize again.
                    throw new UdfException(fieldEntry.FieldAlias, fieldEntry.TableId, GetLastError.ErrorNumberAndDescription, "Error updating UDF");
                }
            }
            finally
            {
                if (Marshal.IsComObject(ufMd))
                    Marshal.ReleaseComObject(ufMd);
                ufMd = null;
                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetValidValues(UserFieldsMD ufMd, UserDefinedFieldsValidValues validValues)
        {
            // Null means no valid values. An empty collection also adds nothing, because the loop
            // body never runs.
            if (validValues == null)
                return;
            int i = 0;
            ValidValuesMD valids = ufMd.ValidValues;
            foreach (KeyValuePair<string, string> keyValue in validValues)
            {
                // Each pair is written on line i and then appended with Add(), which opens the
                // next line for the following pair. The dictionary key becomes the stored value
                // and the dictionary value becomes the text shown for it.
                valids.SetCurrentLine(i);
                valids.Value = keyValue.Key;
                valids.Description = keyValue.Value;
                valids.Add();
                i++;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SetType(string tableName, string uid, UserFieldsMD ufMd, BoFieldTypes type,
            BoFldSubTypes subType)
        {
            // Each field type accepts only the listed subtypes and throws UdfTypeMatchException
            // for any other. For example, Float accepts no st_None, so a plain Float field cannot
            // be made through Add.
            switch (type)
            {
                case BoFieldTypes.db_Alpha:
                    switch (subType)
                    {
                        case BoFldSubTypes.st_None:
                        case BoFldSubTypes.st_Address:
                        case BoFldSubTypes.st_Phone:
                        case BoFldSubTypes.st_Image:
                            ufMd.SubType = subType;
                            break;
                        default:
                            throw new UdfTypeMatchException(uid, tableName, type, subType);
                    }
                    break;
                case BoFieldTypes.db_Date:
                    switch (subType)
                    {
                        case BoFldSubTypes.st_None:
                        case BoFldSubTypes.st_Time:
                            ufMd.SubType = subType;
                            break;
                        default:
                            throw new UdfTypeMatchException(uid, tableName, type, subType);
                    }
                    break;
                case BoFieldTypes.db_Float:
                    switch (subType)
                    {
                        case BoFldSubTypes.st_Rate:
                        case BoFldSubTypes.st_Sum:
                        case BoFldSubTypes.st_Price:
                        case BoFldSubTypes.st_Quantity:
                        case BoFldSubTypes.st_Percentage:
                        case BoFldSubTypes.st_Measurement:
                            ufMd.SubType = subType;
                            break;
                        default:
                            throw new UdfTypeMatchException(uid, tableName, type, subType);
                    }
                    break;
                case BoFieldTypes.db_Memo:
                    switch (subType)
                    {
                        case BoFldSubTypes.st_None:
                        case BoFldSubTypes.st_Link:
                            ufMd.SubType = subType;
                            break;
                        default:
                            throw new UdfTypeMatchException(uid, tableName, type, subType);
                    }
                    break;
                // Numeric fields accept only st_None.
                case BoFieldTypes.db_Numeric:
                    switch (subType)
                    {
                        case BoFldSubTypes.st_None:
                            ufMd.SubType = subType;
                            break;

                        default:
                            throw new UdfTypeMatchException(uid, tableName, type, subType);
                    }
                    break;
            }

            // Type is assigned after SubType for every type. A type not listed in the switch gets
            // its Type set with no SubType assigned and no exception.
            ufMd.Type = type;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckInput(string tableName, string uid, string description, string linkedTable,
            string defaultValue, bool mandatory)
        {
            // When adding a user defined field in a table, SAP automatically adds the "U_" to the actual name of the field in the database.
            // (Thats why we cannot handle a field name of 19,  since it becomes 21 characters in the DB)
            // If you think this restriction is a bit out of proportion, well... I thought so as well, and initially added this
            // restriction on a 29 boundary, since thats the actual amount of characters stored in CUFD for description. However, 
            // SAP is obviously fine with this, because they even let you create an UDF with a field of 20 characters named without
            // the "U_" yet create a physical DB field of 21 characters named with the "U_".
            // However, in specific queries SAP Error messages will show that the field is not valid. Omitting it from your query, will
            // ofcourse be faster, since your specific query then have less data to handle, but will then give a runtime error instead.. 

            if (description.Length > 30)
                throw new UdfDecriptionToLongException(uid, tableName, description, 30);

            // The alias limit is 18 characters because SAP stores the column with a "U_" prefix.
            // An 18-character alias becomes a 20-character database column.
            if (uid.Length > 18)
                // 18.999999.. or infinity? Whichever, we accept 20 characters in the physical DB. (constraint might have changed with the RTM version)
                throw new UdfUidToLongException(uid, tableName, 18);

            // Table names and linked table names are limited to 50 characters. linkedTable must
            // not be null, since its Length is read; the overloads pass string.Empty when there is
            // no link.
            if (tableName.Length > 50)
                throw new UdfTableNameToLongException(uid, tableName, 19);

            if (linkedTable.Length > 50)
                throw new UdfLinkTableNameToLongException(uid, tableName, linkedTable, 19);

            // Only an empty-string default together with mandatory is rejected. The
            // non-short-circuit & evaluates both operands, so a null defaultValue with mandatory
            // passes this check.
            if (defaultValue == string.Empty & mandatory)
                throw new UdfMandatoryException(uid, tableName);
        }

        /// <summary>
        /// Checks whether an UDF with the given name exists in the given table.
        /// </summary>
        /// <param name="tableName">The name of the table containing the UDF to find.</param>
        /// <param name="uid">The UID of the UDF.</param>
        /// <returns>True, if the field exists in the given table.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistField(string tableName, string uid)
        {
            // Answers from the cache, so a field created outside this class after the cache was
            // loaded reports false until ClearCache is called.
            return GetField(tableName, uid) != null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static FieldEntry GetField(string tableName, string uid)
        {
            // Lookups are case-insensitive because both the cache keys and this key are
            // upper-cased. For example, ("ocrd", "myField") and ("OCRD", "MYFIELD") find the same
            // entry.
            string tableId = tableName.ToUpperInvariant();
            string fieldId = uid.ToUpperInvariant();
            string uniqueCompositeKey = tableId + "_ELDERIX_UNIQUE_SEPARATOR_" + fieldId;
            Dictionary<string, FieldEntry> all = GetAllUserDefinedFields();
            if (all.ContainsKey(uniqueCompositeKey))
                return all[uniqueCompositeKey];
            
            // Apparently it is possible for a company to contain udf's of type "@TABLENAME" on the table and on the UDF themselves...

            uniqueCompositeKey = "@" + uniqueCompositeKey;

            // The second attempt prefixes the key with "@", so a field of a user table is found
            // whether or not the caller included the "@" in the table name.
            if (all.ContainsKey(uniqueCompositeKey))
                return all[uniqueCompositeKey];

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, FieldEntry> GetAllUserDefinedFields()
        {
            // The whole CUFD table is loaded on the first lookup and reused until ClearCache sets
            // the field back to null. Nothing here synchronises concurrent first loads.
            return _cachedUserDefinedFields ?? (_cachedUserDefinedFields = GetAllUserDefinedFieldsFromDatabase());
        }

        private static Dictionary<string, FieldEntry> _cachedUserDefinedFields;

        /// <summary>
        /// One row of CUFD, the user-field metadata table. Each property is mapped to the column
        /// named in its B1Field attribute.
        /// </summary>
        [B1Table("CUFD")]
        private class FieldEntry : IB1Object
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public FieldEntry() { }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public FieldEntry(string tableId, string fieldAlias)
            {
                TableId = tableId;
                FieldAlias = fieldAlias;
            }

            [B1Field("TableID")]
            public string TableId { [MethodImpl(MethodImplOptions.NoInlining)]  get; [MethodImpl(MethodImplOptions.NoInlining)]  internal set; }

            [B1Field("AliasID")]
            public string FieldAlias { [MethodImpl(MethodImplOptions.NoInlining)]  get; [MethodImpl(MethodImplOptions.NoInlining)]  internal set; }

            [B1Field("FieldID")]
            public int FieldId { [MethodImpl(MethodImplOptions.NoInlining)]  get; [MethodImpl(MethodImplOptions.NoInlining)]  internal set; }

            [B1Field("TypeID")]
            public string TypeId { [MethodImpl(MethodImplOptions.NoInlining)]  get; [MethodImpl(MethodImplOptions.NoInlining)]  internal set; }

            [B1Field("EditSize")]
            public int EditSize { [MethodImpl(MethodImplOptions.NoInlining)]  get; [MethodImpl(MethodImplOptions.NoInlining)]  internal set; }

            /// <summary>
            /// Returns true only when the requested size is larger than the stored edit size and
            /// the stored type letter matches the requested type: "A" for Alpha, "N" for Numeric.
            /// Size -1 and a stored EditSize of 0 never trigger an update, and other types are
            /// never resized.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public bool DoesFieldNeedAnUpdate(BoFieldTypes type, int size)
            {
                switch (type)
                {
                    case BoFieldTypes.db_Alpha:
                        if (TypeId != null && TypeId.ToUpperInvariant() == "A" && size != -1 && EditSize != 0 && EditSize < size)
                            return true;
                        break;
                    case BoFieldTypes.db_Numeric:
                        if (TypeId != null && TypeId.ToUpperInvariant() == "N" && size != -1 && EditSize != 0 && EditSize < size)
                            return true;
                        break;
                }
                return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, FieldEntry> GetAllUserDefinedFieldsFromDatabase()
        {
            List<FieldEntry> entries = B1Recordset.ObjectGenerator<FieldEntry>.GetRecords();
            // Uppercase
            foreach (FieldEntry entry in entries)
            {
                // Alias and table are upper-cased in place, so the dictionary keys and the stored
                // entries use the same casing as the keys built in GetField.
                entry.FieldAlias = entry.FieldAlias.ToUpperInvariant();
                entry.TableId = entry.TableId.ToUpperInvariant();
            }

            // By doing a dictionary with key - table/field combination unique.
            // the JIT compiler will error better, if the from SAP given always unique constraint fails
            return
                entries.ToDictionary(x => (x.TableId + "_ELDERIX_UNIQUE_SEPARATOR_" + x.FieldAlias), x => x);
        }

        /// <summary>
        /// Removes a user defined field
        /// </summary>
        /// <param name="tableName">The table containing the UDF</param>
        /// <param name="uid">The UID containing the UDF (excluding the '@' in the "@TABLENAME" syntax)</param>
        /// <param name="metadataChanges"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Remove(string tableName, string uid, ref bool metadataChanges)
        {
            UserFieldsMD ufMd = null;
            try
            {
                // The field id is read straight from CUFD, not from the cache. This finds fields
                // created outside this class, but the table name is compared exactly as passed,
                // without upper-casing.
                int? fieldId = GetFieldId(tableName, uid);
                if (fieldId != null)
                {

                    ufMd = (UserFieldsMD) Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserFields);
                    // If the field id is unknown or GetByKey fails, the method does nothing and
                    // metadataChanges keeps its value.
                    if (ufMd.GetByKey(tableName, fieldId.Value))
                    {
                        if (ufMd.Remove() != 0)
                        {
                            // The exception is thrown before the cache entry is touched, so a
                            // field that could not be removed stays in the cache.
                            throw new UdfException(uid, tableName,
                                "Error removing udf: " + GetLastError.ErrorNumberAndDescription);
                        }
                        // Remove from "cache" as well.
                        if (_cachedUserDefinedFields != null)
                        {
                            // Only the key without the "@" prefix is removed. GetField can still
                            // return an "@"-prefixed entry for the same table and alias.
                            string tableId = tableName.ToUpperInvariant();
                            string fieldId2 = uid.ToUpperInvariant();
                            string uniqueCompositeKey = tableId + "_ELDERIX_UNIQUE_SEPARATOR_" + fieldId2;
                            if (_cachedUserDefinedFields.ContainsKey(uniqueCompositeKey))
                            {
                                _cachedUserDefinedFields.Remove(uniqueCompositeKey);
                            }
                        }
                        metadataChanges = true;
                    }
                }
            }
            finally
            {
                // ufMd stays null when the field id was not found, so it is checked before
                // release.
                if (ufMd != null && Marshal.IsComObject(ufMd))
                    Marshal.ReleaseComObject(ufMd);
                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int? GetFieldId(string tableName, string uid)
        {
            // The lock object is created on each call, so no two calls ever share it and the block
            // runs without mutual exclusion.
            lock (new object())
            {
                // Single quotes in both values are doubled by EscapeSqlLiteral before they are
                // placed inside the quoted literals of the query.
                string id = B1Recordset.GetStringValueFromSQL("SELECT FieldID FROM CUFD WHERE TableID = '" + EscapeSqlLiteral(tableName) + "' and AliasID = '" + EscapeSqlLiteral(uid) + "'", QueryParsingOptions.Default);
                GC.Collect();
                // An empty or null result means no matching row. Any other text must parse as an
                // int, or Convert.ToInt32 throws.
                return string.IsNullOrEmpty(id) ? (int?) null : Convert.ToInt32(id);
            }
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Null passes through as null. For example, O'Neil becomes O''Neil.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Clears the cache of the values - default behavior is to cache the values to speed up lookups.
        /// If you have special reasons for wanting to access the DB everytime, please use this method to clear the cache, so it only gets cleared once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearCache()
        {
            // The next lookup reloads all of CUFD, and fields added in the meantime by Add or
            // removed by Remove are then read from the database again.
            _cachedUserDefinedFields = null;
        }
    }
}
