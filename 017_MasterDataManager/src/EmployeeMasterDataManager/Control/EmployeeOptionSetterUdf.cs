/*
 * Writes configured user-defined field values onto an employee record. Each value is either
 * literal text, a property read from the employee, or the result of a SQL query. For a property or
 * a query, the UDF's declared type decides how the value is converted.
 */
namespace MasterDataManager.EmployeeMasterDataManager.Control
{
    using MasterDataManager.EmployeeMasterDataManager.Model;
    using MasterDataManager.Shared.Control;
    using SAPbobsCOM;
    using SBO.Businesslogic;
    using SBO.DataAccess;
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;

    public class EmployeeOptionSetterUdf : SetterKeywordReplacer
    {
        private readonly EmployeeManagerSettingsUdf _udfs;
        public EmployeeOptionSetterUdf(EmployeeManagerSettingsUdf udfs)
        {
            this._udfs = udfs;
        }

        /// <summary>
        /// Only UDFs marked Changed and with a non-null Value are written. The record's fields are
        /// set but not saved here.
        /// </summary>
        public void SetUdfs(IEmployeesInfo emp)
        {
            int employeeId = emp.EmployeeID;

            var fields = emp.UserFields.Fields;
            foreach (var udf in _udfs.Udfs.Where(udfTemp => udfTemp.Changed && udfTemp.Value != null))
            {
                try
                {
                    Type t = typeof(IEmployeesInfo);
                    object val = udf.Value;
                    // The prefix test ignores case, so "property:EmployeeID" also matches. The
                    // remainder after the 9-character prefix is used as the property name, which
                    // is also matched without regard to case.
                    if (udf.Value.ToUpperInvariant().StartsWith("PROPERTY:"))
                    {
                        val =
                            t.InvokeMember(
                                udf.Value.Remove(0, "PROPERTY:".Length),
                                BindingFlags.GetProperty
                                | BindingFlags.Instance | BindingFlags.Public
                                | BindingFlags.IgnoreCase,
                                null,
                                emp,
                                null,
                                CultureInfo.InvariantCulture);
                        // These casts unbox, so the property must return exactly int, double or
                        // DateTime for those UDF types. Otherwise an InvalidCastException is
                        // thrown, which the COMException handler below does not catch.
                        switch (udf.UdfType)
                        {

                            case UdfType.Integer:
                            case UdfType.Number:
                                val = (int)val;
                                break;
                            case UdfType.Float:
                            case UdfType.Price:
                            case UdfType.Percent:
                            case UdfType.Rate:
                            case UdfType.Quantity:
                            case UdfType.Measure:
                                val = (Double)val;
                                break;
                            case UdfType.DateTime:
                                val = (DateTime)val;
                                break;
                            default:
                                val = val.ToString();
                                break;
                        }
                    }
                    else if (udf.Value.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        // For example, "SQL:SELECT 1" becomes "SELECT 1". The employee id,
                        // formatted with the invariant culture, is then passed with the query to
                        // the inherited ReplaceDocKeyWithData.
                        var sql = udf.Value.Remove(0, "SQL:".Length);
                        sql = ReplaceDocKeyWithData(employeeId.ToString(CultureInfo.InvariantCulture), sql);
                        // Each query runs on the configured read-only data layer, using the getter
                        // that matches the UDF type.
                        switch (udf.UdfType)
                        {
                            case UdfType.Integer:
                            case UdfType.Number:
                                val = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(sql, SBO.QueryParsingOptions.Parse);
                                break;
                            case UdfType.Float:
                            case UdfType.Price:
                            case UdfType.Percent:
                            case UdfType.Rate:
                            case UdfType.Quantity:
                            case UdfType.Measure:
                                val = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(sql, SBO.QueryParsingOptions.Parse);
                                break;
                            case UdfType.DateTime:
                                val = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(sql, SBO.QueryParsingOptions.Parse);
                                break;
                            default:
                                val = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(sql, SBO.QueryParsingOptions.Parse);
                                break;
                        }
                    }
                    // A value with neither prefix is written as the original string. The field is
                    // addressed by the alias with the "U_" prefix added.
                    fields.Item("U_" + udf.Alias).Value = val;
                }
                catch (COMException cex)
                {
                    // The new message adds the UDF alias and table to the original message. Errors
                    // that are not COMExceptions, such as a missing property, pass through without
                    // this added detail.
                    throw new COMException(string.Format("UDF [{0}] on table [{1}] Error: {2}", udf.Alias, udf.Table, cex.Message));
                }
            }
        }
    }
}
