/*
 * Writes user-defined field values onto a document. Each value is taken as literal text, from a
 * document property after a "PROPERTY:" prefix, or from a SQL query after a "SQL:" prefix. Only
 * UDFs marked Changed with a non-null Value are handled, in the order the settings list them. Each
 * result goes into the field named "U_" plus the alias, and a COM error is rethrown with the alias
 * and table in its message.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SBO.Businesslogic;
using SBO.DataAccess;

namespace MasterDataManager.DocumentDataManager.Control
{
    public class DocumentOptionSetterUdf : SetterKeywordReplacer
    {
        private readonly ManagerSettingsUdf _udfs;

        public DocumentOptionSetterUdf(ManagerSettingsUdf udfs)
        {
            _udfs = udfs;
        }

        public void SetUdfs(IDocuments doc)
        {
            // DocEntry and the field collection are read once and reused for every UDF.
            var docEntry = doc.DocEntry;
            var fields = doc.UserFields.Fields;

            foreach (var udf in _udfs.Udfs.Where(udf => udf.Changed && udf.Value != null))
            {
                try
                {
                    var documents = typeof(IDocuments);
                    var obj = (object)udf.Value;

                    // Prefixes are matched ignoring case. Remove(0, 9) drops the nine characters
                    // of "PROPERTY:", so "property:DocTotal" reads doc.DocTotal through a
                    // case-insensitive public property lookup on IDocuments.
                    if (udf.Value.ToUpperInvariant().StartsWith("PROPERTY:"))
                    {
                        obj = documents.InvokeMember(udf.Value.Remove(0, 9), BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase, null, doc, null, CultureInfo.InvariantCulture);

                        // The casts unbox the property value, so its runtime type must match
                        // exactly. A mismatch throws InvalidCastException, which the COMException
                        // handler does not catch.
                        switch (udf.UdfType)
                        {
                            case UdfType.Integer:
                            case UdfType.AlphaNumeric:
                                obj = (int)obj;
                                break;
                            case UdfType.Price:
                            case UdfType.Quantity:
                            case UdfType.Percentage:
                            case UdfType.SumOfParts:
                            case UdfType.Rate:
                            case UdfType.MeasurementUnit:
                                obj = (double)obj;
                                break;
                            case UdfType.Date:
                                obj = (DateTime)obj;
                                break;
                            default:
                                obj = obj.ToString();
                                break;
                        }
                    }

                    // Remove(0, 4) drops "SQL:". The remaining query runs on a read-only data
                    // layer instance and is read as the type the UDF type calls for.
                    if (udf.Value.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        var sql = udf.Value.Remove(0, 4);
                        sql = ReplaceDocKeyWithData(docEntry.ToString(CultureInfo.InvariantCulture), sql);

                        switch (udf.UdfType)
                        {
                            case UdfType.Integer:
                            case UdfType.AlphaNumeric:
                                obj = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(sql);
                                break;
                            case UdfType.Price:
                            case UdfType.Quantity:
                            case UdfType.Percentage:
                            case UdfType.SumOfParts:
                            case UdfType.Rate:
                            case UdfType.MeasurementUnit:
                                obj = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(sql);
                                break;
                            case UdfType.Date:
                                obj = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(sql);
                                break;
                            default:
                                obj = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql);
                                break;
                        }
                    }

                    // A value with neither prefix is stored as its text.
                    fields.Item("U_" + udf.Alias).Value = obj;
                }
                catch (COMException ex)
                {
                    // Only the original message is carried into the new exception.
                    throw new COMException(string.Format("UDF [{0}] on table [{1}] Error: {2}", udf.Alias, udf.Table, ex.Message));
                }
            }
        }
    }
}
