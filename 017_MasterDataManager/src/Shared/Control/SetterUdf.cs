/*
 * Writes user-defined field values onto a business object's field collection. Only UDFs flagged
 * Changed with a non-null Value are written. Each value is a literal string, a PROPERTY: read from
 * the object by reflection, or an SQL: scalar query with DocKey@ replaced by the primary key; the
 * last two are typed by the UDF type. Write is the one-call entry point.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using MasterDataManager.Shared.Model;
using SBO.Businesslogic;
using SBO.DataAccess;
using Udf = SBO.Businesslogic.UdfHelper.Udf;

namespace MasterDataManager.Shared.Control
{
    internal class SetterUdf : SetterKeywordReplacer
    {
        private const string PropertyKeyword = "PROPERTY:";
        private const string SqlKeyword = "SQL:";

        private readonly ManagerSettingsUdf _udfs;

        internal static void Write<T>(ManagerSettingsUdf settings, T target, SAPbobsCOM.IFields fields, string primaryKey)
        {
            SetterUdf setter = new SetterUdf(settings);
            setter.SetUdfs(target, typeof (T), fields, primaryKey);

        }

        public SetterUdf(ManagerSettingsUdf udfs)
        {
            _udfs = udfs;
        }

        public void SetUdfs(object obj, Type type, SAPbobsCOM.IFields fields, string primaryKey)
        {
            // UDFs are written in list order, and a failure stops the loop with earlier fields
            // already assigned.
            foreach (Udf udf in _udfs.Udfs.Where(x=>x.Changed && x.Value!=null))
            {
                try
                {
                    string value = udf.Value;//"PROPERTY:Name"

                    // Without a keyword, the raw string goes to the field unchanged, whatever the
                    // UDF type.
                    object toSet = value;

                    //If value starts with property keyword, get value from property
                    if (value.StartsWith(PropertyKeyword, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The name is not trimmed here, so a space after the colon becomes part of
                        // the property name that is looked up.
                        string propertyName = value.Remove(0, PropertyKeyword.Length); //"Name"

                        toSet = type.InvokeMember(propertyName,
                                                   System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public |
                                                   System.Reflection.BindingFlags.IgnoreCase,
                                                   null, obj, null, CultureInfo.InvariantCulture);

                        switch (udf.UdfType)
                        {
                            case UdfType.Integer:
                            case UdfType.Enum:
                                // These are unboxing casts, so the property must return exactly
                                // this type. Otherwise InvalidCastException is thrown, which the
                                // COMException handler below does not catch.
                                toSet = (int) toSet;
                                break;
                            case UdfType.Currency:
                            case UdfType.Percentage:
                            case UdfType.Price:
                            case UdfType.Quantity:
                            case UdfType.Rate:
                            case UdfType.Sum:
                                toSet = (Double) toSet;
                                break;
                            case UdfType.Date:
                                toSet = (DateTime) toSet;
                                break;
                            default:
                                toSet = toSet.ToString();
                                break;
                        }


                    }

                    // A value starting with PROPERTY: cannot also start with SQL:, so at most one
                    // of the two branches runs.
                    if (value.StartsWith(SqlKeyword, StringComparison.InvariantCultureIgnoreCase))
                    {
                        string sql = value.Remove(0, SqlKeyword.Length);
                        sql = ReplaceDocKeyWithData(primaryKey, sql);

                        //do the scalar retrieval
                        switch (udf.UdfType)
                        {
                            case UdfType.Integer:
                            case UdfType.Enum:
                                toSet = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(sql);
                                break;
                            case UdfType.Currency:
                            case UdfType.Percentage:
                            case UdfType.Price:
                            case UdfType.Quantity:
                            case UdfType.Rate:
                            case UdfType.Sum:
                                toSet = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(sql);
                                break;
                            case UdfType.Date:
                                toSet = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(sql);
                                break;
                            default:
                                toSet = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql);
                                break;
                        }
                    }

                    // The field name is U_ plus the alias; for example, alias Color writes
                    // U_Color.
                    fields.Item("U_" + udf.Alias).Value = toSet;
                }
                catch (COMException ex)
                {
                    // Only COM errors are rewrapped, adding the UDF alias and table to the
                    // message; the new exception carries only the original message text.
                    throw new COMException(String.Format("UDF [{0}] on table [{1}] Error: {2}", udf.Alias,udf.Table, ex.Message));
                }
            }
        }
    }
}
