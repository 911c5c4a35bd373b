/*
 * Script value stored as text and typed on demand. Each Is check re-parses the string, and each
 * Get conversion returns a fallback instead of throwing, except GetDateTimeValue.
 */
#region

using System;
using System.Globalization;

#endregion

namespace UniversalFunctions.Functions.FileExporter.FileExporterScripter.Model
{
    public class Value:object
    {
        /// <summary>
        /// Shared results returned by the boolean and comparison nodes; their text never changes
        /// after construction.
        /// </summary>
        public static readonly Value FalseValue = new Value("false");
        public static readonly Value TrueValue = new Value("true");
        private readonly string _value;
        public Value(string val)
        {
            _value = val;
        }

        public bool GetBoolValue()
        {
            try
            {
                // Accepts 'true' or 'false' in any case; any other text becomes false through the
                // catch.
                return Convert.ToBoolean(_value);
            }
            catch
            {
                return false;
            }
        }

        public bool IsInt()
        {
            if (string.IsNullOrEmpty(_value))
                return false;

            try
            {
                // Parsing is invariant: '12' and '-3' pass, while '1.5' and values beyond int
                // range fail, which lets them fall through to the double checks.
                Convert.ToInt32(_value, CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
            }
            return false;
        }

        public bool IsDouble()
        {
            
            if (string.IsNullOrEmpty(_value))
                return false;

            try
            {
                // Commas become dots before parsing, so '1,5' reads as 1.5 and '1,000' reads as
                // 1.0.
                Convert.ToDouble(_value.Replace(",", "."), CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
            }
            return false;
        }

        public int GetIntValue()
        {
            try
            {
                // Returns 0 for text that is not an integer; callers check IsInt first.
                return Convert.ToInt32(_value, CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return 0;
        }

        public double GetDoubleValue()
        {
            try
            {
                // Null or unparseable text yields 0.0, because the exception is caught.
                return Convert.ToDouble(_value.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
            }
            return 0.0;
        }

        public override string ToString()
        {
            return _value;
        }

        public string GetStringValue()
        {
            return _value;
        }

     

        public bool IsDateTime()
        {
            try
            {
                // Only the exact yyyy-MM-dd pattern counts; null or any other format falls into
                // the catch.
                DateTime.ParseExact(_value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
                return true;
            }
            catch
            {
            }
            return false;
        }

        public DateTime GetDateTimeValue()
        {
            // Throws on text that does not match the pattern, so call this only after IsDateTime.
            return DateTime.ParseExact(_value, "yyyy-MM-dd", CultureInfo.InvariantCulture);
        }
    }
}
