/*
 * Applies a list of advanced settings to an object by reflection. For each AdvancedProperty it
 * finds the public setter named by Property and works out a value from the Value text. That text
 * is a PROPERTY: reference to another property of the same object, an SQL: scalar query with
 * DocKey@ filled in by the inherited ReplaceDocKeyWithData, or a literal. The value is converted
 * to the setter's parameter type and the setter is invoked. Write is the one-call entry point.
 */
using System;
using System.Globalization;
using System.Reflection;
using MasterDataManager.Shared.Model;
using SBO.DataAccess;

namespace MasterDataManager.Shared.Control
{
    /// <summary>
    /// Updates a Sap object (from em content) with the desired advanced properties
    /// </summary>
    public class SetterAdvanced : SetterKeywordReplacer
    {
        private readonly SettingsAdvanced _advanced;

        internal static void Write<T>(SettingsAdvanced settings, T target,string primaryKey)
        {
            var setter = new SetterAdvanced(settings);
            // typeof(T), not the runtime type of target, drives every lookup, so only members
            // visible on T can be set.
            setter.SetAdvanced(target, typeof(T),primaryKey);
        }

        public SetterAdvanced(SettingsAdvanced advanced)
        {
            _advanced = advanced;
        }
        
        internal void SetAdvanced(object target, Type targetType, string primaryKey)
        {
            // Settings are applied in list order, so a PROPERTY: value reads whatever earlier
            // entries in the same list have already set.
            foreach (AdvancedProperty advancedProperty in _advanced.AdvancedProperties)
            {
                // GetMethod is case-sensitive here, so Property must match the setter name
                // exactly; for example, Name looks up set_Name.
                MethodInfo methodInfo = targetType.GetMethod("set_"+advancedProperty.Property);
                ParameterInfo[] parameter = methodInfo.GetParameters();
                // Setters with more than one parameter, such as indexers, are skipped without
                // reading their value.
                if (parameter.Length == 1)
                {
                    Type parameterType = parameter[0].ParameterType;

                    object value;
                    // The keyword check ignores case, and the referenced property name is trimmed
                    // and looked up case-insensitively; its value is used as returned, except for
                    // the enum parse below.
                    if (advancedProperty.Value.ToUpperInvariant().StartsWith("PROPERTY:"))
                    {
	                    value = targetType.InvokeMember(
                            advancedProperty.Value.Remove(0,"PROPERTY:".Length).Trim(), //get property used for value
                            BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.Public | BindingFlags.IgnoreCase
                            ,
                            null, target, null,CultureInfo.InvariantCulture);
                    }
	                else if (advancedProperty.Value.ToUpperInvariant().StartsWith("SQL:"))
                    {
                        //getting value from sql scalar
                        string query = advancedProperty.Value.Remove(0,"SQL:".Length);
                        // Unlike the PROPERTY: branch, the query text is not trimmed; the scalar
                        // read method is chosen by the setter's parameter type.
                        query = ReplaceDocKeyWithData(primaryKey, query); 
                        
                        //if int, get as int...
                        if (parameterType == typeof(int))
                        {
                            value = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(query);
                        }
                        else if (parameterType == typeof(double))
                        {
                            value = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDouble(query);
                        }
                        else if (parameterType == typeof(DateTime))
                        {
                            value = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsDateTime(query);
                        }
                        else
                        {
                            value = DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(query);
                        }
                    }
                    else
                    {
                        //if int, convert to int...
                        if (parameterType == typeof(int))
                        {
                            // Literals are parsed with the invariant culture, so doubles use a
                            // dot, as in 1.5. A format error throws out of the loop and leaves
                            // earlier properties already set.
                            value = Convert.ToInt32(advancedProperty.Value, CultureInfo.InvariantCulture);
                        }
                        else if (parameterType == typeof(double))
                        {
                            value = Convert.ToDouble(advancedProperty.Value, CultureInfo.InvariantCulture);
                        }
                        else if (parameterType == typeof(DateTime))
                        {
                            // Dates must be exactly a four-digit year, month and day joined by
                            // hyphens; any other form throws FormatException.
                            value = DateTime.ParseExact(advancedProperty.Value, "yyyy-MM-dd",CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            value = advancedProperty.Value;
                        }
                    }

                    //if enum, parse the enum
                    if (parameterType.IsEnum)
                    {
                        // Enum values arrive as text or as whatever a PROPERTY: or SQL: read
                        // returned, and are parsed by name, ignoring case.
                        value = Enum.Parse(parameterType, value.ToString(),true);
                    }

                    targetType.InvokeMember(
                        advancedProperty.Property,
                        BindingFlags.SetProperty
                        ,
                        null, target, new[]{value},
                        CultureInfo.InvariantCulture);

                }

            }
        }


    }
}
