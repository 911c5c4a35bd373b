/*
 * Holds SQL text and typed parameters, and renders them into three self-contained statement forms
 * with the values embedded as literals. Callers build a command through the constructor and the
 * AddParameter overloads, which delegate value wrapping to DataLayerCommandParameter. The three
 * computed properties read CommandText and Parameters on every access and cache nothing. One
 * prefixes the text with DECLARE and SET lines, one wraps it in an sp_executesql call, and one
 * converts it to HANA syntax and replaces each @name with a literal. Each throws
 * ArgumentOutOfRangeException for an unknown parameter type or date option.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SBO.DataAccess
{
    /// <summary>
    /// Mutable command object: both properties have public setters, so callers may replace the text
    /// or the whole parameter list after construction.
    /// </summary>
    public class DataLayerCommand
        : IDataLayerCommand
    {
        /// <summary>
        /// The backing fields are nullable, but the constructor fills both and the getters use the
        /// null-forgiving operator. The renderers still check Parameters for null because the
        /// setter accepts null.
        /// </summary>
        private string? _commandText;
        private List<IDataLayerCommandParameter>? _parameters;

        public DataLayerCommand(string commandText)
        {
            CommandText = commandText;
            // Starting with an empty list lets every AddParameter overload append without a null
            // check.
            Parameters = new List<IDataLayerCommandParameter>();
        }

        public void AddParameter(string parameterName, string value)
        {
            Parameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, value));
        }

        public void AddParameter(string parameterName, int value)
        {
            Parameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, value));
        }

        public void AddParameter(string parameterName, double value)
        {
            Parameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, value));
        }

        public void AddParameter(string parameterName, decimal value)
        {
            Parameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, value));
        }

        /// <summary>
        /// Dates default to DateOnly, which all three renderers write as yyyyMMdd with no time
        /// part.
        /// </summary>
        public void AddParameter(string parameterName, DateTime value, DateTimeParameterOptions options = DateTimeParameterOptions.DateOnly)
        {
            Parameters.Add(DataLayerCommandParameter.CreateParameter(parameterName, value, options));
        }
        
        public string CommandText
        {
            get => _commandText!;
            set => _commandText = value;
        }

        public List<IDataLayerCommandParameter> Parameters
        {
            get => _parameters!;
            set => _parameters = value;
        }

        /// <summary>
        /// Creates a statement that declares the variables to be used in the command
        /// with the proper syntax that would be valid for submission as a statement
        /// </summary>
        public string CommandTextWithParameterDeclaration
        {
            get
            {
                // Without parameters the plain text comes back as is, with no blank line added.
                if (Parameters == null || Parameters.Count == 0)
                {
                    return CommandText;
                }

                var paramDeclarations = new StringBuilder();

                foreach (var param in Parameters)
                {
                    // Names may be stored with or without the @ prefix; it is added here so the
                    // DECLARE and SET lines name valid variables.
                    var paramName = param.Name;
                    if (!paramName.StartsWith("@"))
                    {
                        paramName = "@" + paramName;
                    }

                    switch (param.ParameterType)
                    {
                        case DataLayerCommandParameterType.String:
                            // The length is taken before quotes are doubled, so it counts the
                            // characters the variable must hold, and an empty string gets
                            // NVARCHAR(1). Example: it's has 4 characters, giving DECLARE @p
                            // NVARCHAR(4); SET @p = N'it''s';.
                            var size = param.Value.ToString()!.Length;
                            paramDeclarations.AppendLine($@"DECLARE {paramName} NVARCHAR({(size == 0 ? 1 : size)});");
                            paramDeclarations.AppendLine($@"SET {paramName} = N'" + param.Value.ToString()!.Replace("'", "''") + "';");
                            break;

                        case DataLayerCommandParameterType.Integer:
                            paramDeclarations.AppendLine($@"DECLARE {paramName} INT;");
                            // Convert with the invariant culture accepts any convertible boxed
                            // value and writes numbers with a period separator, whatever the
                            // machine's regional settings.
                            paramDeclarations.AppendLine($@"SET {paramName} = " + Convert.ToInt32(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ";");
                            break;

                        case DataLayerCommandParameterType.Double:
                            // Doubles and decimals both become NUMERIC(19,6), so the variable
                            // holds at most six decimal places.
                            paramDeclarations.AppendLine($@"DECLARE {paramName} NUMERIC(19,6);");
                            paramDeclarations.AppendLine($@"SET {paramName} = " + Convert.ToDouble(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ";");
                            break;

                        case DataLayerCommandParameterType.Decimal:
                            paramDeclarations.AppendLine($@"DECLARE {paramName} NUMERIC(19,6);");
                            paramDeclarations.AppendLine($@"SET {paramName} = " + Convert.ToDecimal(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) + ";");
                            break;

                        case DataLayerCommandParameterType.DateTime:
                            paramDeclarations.AppendLine($@"DECLARE {paramName} DATETIME;");
                            switch (param.DateTimeOptions)
                            {
                                case DateTimeParameterOptions.DateOnly:
                                    // DateOnly writes yyyyMMdd and DateAndTime writes yyyyMMdd
                                    // HH:mm:ss:fff, with a colon before the milliseconds. Both are
                                    // quoted strings assigned to a DATETIME variable.
                                    paramDeclarations.AppendLine($@"SET {paramName} = '" + Convert.ToDateTime(param.Value, CultureInfo.InvariantCulture).ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "';");
                                    break;

                                case DateTimeParameterOptions.DateAndTime:
                                    paramDeclarations.AppendLine($@"SET {paramName} = '" + Convert.ToDateTime(param.Value, CultureInfo.InvariantCulture).ToString("yyyyMMdd HH:mm:ss:fff", CultureInfo.InvariantCulture) + "';");
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // A blank line separates the declarations from the original text, which is
                // appended unchanged and can refer to the declared @ variables.
                paramDeclarations.AppendLine(@"");
                paramDeclarations.AppendLine(CommandText);

                return paramDeclarations.ToString();
            }
        }

        /// <summary>
        /// Creates a sp_executesql statement with prepared variables with
        /// a proper declaration so it can be submission as a statement
        /// </summary>
        public string CommandTextWithPreparedParameters
        {
            get
            {
                if (Parameters == null || Parameters.Count == 0)
                {
                    return CommandText;
                }

                var statement = new StringBuilder();
                // The command text becomes the first sp_executesql argument, an N'' literal, so
                // its own single quotes are doubled to stay inside it.
                statement.Append(@"EXEC sp_executesql N'");
                statement.Append(CommandText.Replace("'", "''"));
                statement.Append(@"'");

                // Declarations and assignments are collected separately because sp_executesql
                // takes one string listing every declaration, followed by each assignment as its
                // own argument.
                var declarations = new List<string>();
                var parameters = new List<string>();

                foreach (var param in Parameters)
                {
                    string declaration;
                    string parameter;
                    switch (param.ParameterType)
                    {
                        case DataLayerCommandParameterType.String:
                            // These direct casts need Value to hold exactly the matching CLR type.
                            // A boxed value of another type, such as an int stored under the
                            // Double type, throws InvalidCastException, unlike the Convert calls
                            // in the other two renderers.
                            var strValue = (string)param.Value;
                            // Here param.Name is used exactly as stored; a missing @ prefix is
                            // added after the switch so it is a valid sp_executesql parameter.
                            declaration = $@"{param.Name} nvarchar({(strValue.Length == 0 ? 1 : strValue.Length)})";
                            parameter = $@"{param.Name}=N'{strValue.Replace("'", "''")}'";
                            break;

                        case DataLayerCommandParameterType.Integer:
                            var intValue = (int)param.Value;
                            declaration = $@"{param.Name} int";
                            parameter = $@"{param.Name}={intValue.ToString(CultureInfo.InvariantCulture)}";
                            break;

                        case DataLayerCommandParameterType.Double:
                            var dblValue = (double)param.Value;
                            declaration = $@"{param.Name} numeric(19,6)";
                            parameter = $@"{param.Name}={dblValue.ToString(CultureInfo.InvariantCulture)}";
                            break;

                        case DataLayerCommandParameterType.Decimal:
                            var decValue = (decimal)param.Value;
                            declaration = $@"{param.Name} numeric(19,6)";
                            parameter = $@"{param.Name}={decValue.ToString(CultureInfo.InvariantCulture)}";
                            break;

                        case DataLayerCommandParameterType.DateTime:
                            var dateValue = (DateTime)param.Value;
                            declaration = $@"{param.Name} datetime";

                            switch (param.DateTimeOptions)
                            {
                                case DateTimeParameterOptions.DateOnly:
                                    parameter = $@"{param.Name}='{dateValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture)}'";
                                    break;
                                case DateTimeParameterOptions.DateAndTime:
                                    parameter = $@"{param.Name}='{dateValue.ToString("yyyyMMdd HH:mm:ss:fff", CultureInfo.InvariantCulture)}'";
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    if (!param.Name.StartsWith("@"))
                    {
                        // Prefixing the whole string works because both strings begin with the
                        // name: Id int becomes @Id int and Id=5 becomes @Id=5.
                        declaration = "@" + declaration;
                        parameter = "@" + parameter;
                    }

                    declarations.Add(declaration);
                    parameters.Add(parameter);
                }

                // Example: parameters Id (Integer, 5) and Name (String, A) on the text SELECT 1
                // yield EXEC sp_executesql N'SELECT 1',N'@Id int,@Name
                // nvarchar(1)',@Id=5,@Name=N'A'.
                statement.AppendFormat(@",N'{0}'", string.Join(",", declarations.ToArray()));

                statement.AppendFormat(@",{0}", string.Join(",", parameters.ToArray()));

                return statement.ToString();
            }
        }

        public string CommandTextAsHanaSql
        {
            get
            {
                // Conversion runs before the empty-parameter check, so even a command without
                // parameters comes back in HANA syntax. Substitution then runs on the converted
                // text, so only @names that appear there are replaced.
                var hanaCommand = Elderix.TSQLToHANA.Converter.ConvertToHANA(CommandText, true);
                if (Parameters == null || Parameters.Count == 0)
                {
                    return hanaCommand;
                }

                var replacements = new List<(string Name, string Value)>();
                // Longest names come first because regex alternation takes the first alternative
                // that matches at a position. With @Code and @CodeEx both present, @CodeEx must be
                // tried first, or @Code would match its prefix and leave Ex behind.
                foreach (var param in Parameters.OrderByDescending(x => x.Name.Length))
                {
                    var paramName = param.Name;
                    if (!paramName.StartsWith("@"))
                    {
                        paramName = "@" + paramName;
                    }

                    switch (param.ParameterType)
                    {
                        case DataLayerCommandParameterType.String:
                            // Values are inlined as literals, so strings get N'' quoting with
                            // their single quotes doubled, and numbers use the invariant culture.
                            replacements.Add((paramName, "N'" + param.Value.ToString()!.Replace("'", "''") + "'"));
                            break;

                        case DataLayerCommandParameterType.Integer:
                            replacements.Add((paramName, Convert.ToInt32(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
                            break;

                        case DataLayerCommandParameterType.Double:
                            replacements.Add((paramName, Convert.ToDouble(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
                            break;

                        case DataLayerCommandParameterType.Decimal:
                            replacements.Add((paramName, Convert.ToDecimal(param.Value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
                            break;

                        case DataLayerCommandParameterType.DateTime:
                            switch (param.DateTimeOptions)
                            {
                                case DateTimeParameterOptions.DateOnly:
                                    replacements.Add((paramName, "'" + Convert.ToDateTime(param.Value, CultureInfo.InvariantCulture).ToString("yyyyMMdd", CultureInfo.InvariantCulture) + "'"));
                                    break;

                                case DateTimeParameterOptions.DateAndTime:
                                    replacements.Add((paramName, "'" + Convert.ToDateTime(param.Value, CultureInfo.InvariantCulture).ToString("yyyyMMdd HH:mm:ss:fff", CultureInfo.InvariantCulture) + "'"));
                                    break;
                                default:
                                    throw new ArgumentOutOfRangeException();
                            }

                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                // All names are escaped and joined into one pattern, so the text is scanned once
                // and an inserted literal is never rescanned for another name. Each match maps
                // back to its value by exact name; when two parameters share a name, the first in
                // the sorted list wins.
                hanaCommand = Regex.Replace(hanaCommand, string.Join("|", replacements.Select(r => Regex.Escape(r.Name))), m => replacements.First(r => r.Name == m.Value).Value);

                return hanaCommand;
            }
        }
    }
}
