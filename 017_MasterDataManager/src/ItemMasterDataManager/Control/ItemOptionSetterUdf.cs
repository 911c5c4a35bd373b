/*
 * Writes user-defined field values onto a SAPbobsCOM Items object from the changed entries in
 * ManagerSettingsUdf. An entry's text is used as the value itself, or, with a "PROPERTY:" prefix,
 * read from an item property by reflection. With an "SQL:" prefix it is run as a query after the
 * item code is substituted in. Property and SQL results are converted to the CLR type matching the
 * field's UdfType before the value is assigned to the field "U_" plus its alias.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Reflection;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.Control;
using SAPbobsCOM;

namespace MasterDataManager.ItemMasterDataManager.Control
{
    public class ItemOptionSetterUdf : SetterKeywordReplacer
    {
        readonly ManagerSettingsUdf _udfs;

        public ItemOptionSetterUdf(ManagerSettingsUdf udfs)
        {
            _udfs = udfs;
        }

        public void SetUdfs(Items itm)
        {
            // The item code is read once and used only to fill keywords in SQL-prefixed values.
            // The item should already carry its code before this runs.
            var documentKey = itm.ItemCode;
            var fields = itm.UserFields.Fields;

            // Entries with Changed false or a null Value are skipped entirely, so their fields
            // keep what the item already had.
            foreach (var udf in _udfs.Udfs.Where(udf => udf.Changed && udf.Value != null))
            {
                try
                {
                    var type = typeof(Items);
                    // Plain text with neither prefix is written unconverted as a string.
                    object value = udf.Value;

                    // ToUpperInvariant makes the prefix case-insensitive: "property:ItemName"
                    // matches, and Remove(0, 9) leaves "ItemName".
                    if (udf.Value.ToUpperInvariant().StartsWith("PROPERTY:"))
                    {
                        // Reads a public instance property of Items by name, ignoring case, so
                        // "itemname" reads ItemName; an unknown name throws from InvokeMember.
                        value = type.InvokeMember(udf.Value.Remove(0, "PROPERTY:".Length), BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase, null, itm, null, CultureInfo.InvariantCulture);
                        switch (udf.UdfType)
                        {
                            case SBO.Businesslogic.UdfType.ShortNumeric:
                            case SBO.Businesslogic.UdfType.Integer:
                                // These are unboxing casts, so the property must return exactly an
                                // int here, or a double or DateTime below; any other boxed type
                                // throws InvalidCastException.
                                value = (int) value;
                                break;
                            case SBO.Businesslogic.UdfType.Float:
                            case SBO.Businesslogic.UdfType.Measurement:
                            case SBO.Businesslogic.UdfType.Price:
                            case SBO.Businesslogic.UdfType.Quantity:
                            case SBO.Businesslogic.UdfType.Percentage:
                            case SBO.Businesslogic.UdfType.Rate:
                                value = (double) value;
                                break;
                            case SBO.Businesslogic.UdfType.Date:
                                value = (DateTime) value;
                                break;
                            default:
                                // Text-like and unlisted UDF types take the property's ToString()
                                // result.
                                value = value.ToString();
                                break;
                        }
                    }
                    else if (udf.Value.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        var sql = udf.Value.Remove(0, "SQL:".Length);
                        // The inherited ReplaceDocKeyWithData gets the item code and the query
                        // text, and its result is the query that runs.
                        sql = ReplaceDocKeyWithData(documentKey, sql);

                        switch (udf.UdfType)
                        {
                            case SBO.Businesslogic.UdfType.ShortNumeric:
                            case SBO.Businesslogic.UdfType.Integer:
                                // Each branch asks a read-only data layer instance for the query's
                                // value in the type that fits the field.
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance()
                                                .GetValueAsInteger(sql, SBO.QueryParsingOptions.None);
                                break;
                            case SBO.Businesslogic.UdfType.Float:
                            case SBO.Businesslogic.UdfType.Measurement:
                            case SBO.Businesslogic.UdfType.Price:
                            case SBO.Businesslogic.UdfType.Quantity:
                            case SBO.Businesslogic.UdfType.Percentage:
                            case SBO.Businesslogic.UdfType.Rate:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance()
                                                .GetValueAsDouble(sql, SBO.QueryParsingOptions.None);
                                break;
                            case SBO.Businesslogic.UdfType.Date:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance()
                                                .GetValueAsDateTime(sql, SBO.QueryParsingOptions.None);
                                break;
                            default:
                                value = SBO.DataAccess.DataLayer.GetConfiguredReadOnlyInstance()
                                                .GetValueAsString(sql, SBO.QueryParsingOptions.None);
                                break;
                        }
                    }

                    // The field name is "U_" plus the alias, so alias "Color" writes field
                    // "U_Color".
                    fields.Item("U_" + udf.Alias).Value = value;
                }
                catch (System.Runtime.InteropServices.COMException ex)
                {
                    // Only COMException is caught. It is rethrown with the alias, the table and
                    // the original message, but the original exception is not attached as an inner
                    // exception. Other exceptions pass through unchanged.
                    throw new System.Runtime.InteropServices.COMException(String.Format("UDF [{0}] on table [{1}] Error: {2}", udf.Alias, udf.Table, ex.Message));
                }
            }
        }
    }
}
