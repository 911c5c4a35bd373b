using System;

namespace SBO.DataAccess
{
    /// <summary>
    /// Class is used to set Parameterized queries against the database when using the DataLayerCommand Class
    /// 
    /// Use the static create<Type>Parameter methods within this class to create a parameter of a given type. Parameter classes are better utilised 
    /// as part of a DataLayerRecordSet object when executing a query against the database. Using parameterized queries offers some protection from 
    /// SQL injection attacks and also improves processing time under most circumstances.
    /// </summary>
    public class DataLayerCommandParameter : IDataLayerCommandParameter
    {
        /// <summary>
        /// Private backing fields; the static CreateParameter factories are the only path that sets
        /// the type without the obsolete constructor.
        /// </summary>
        private string _Name;
        private object _Value;
        private DataLayerCommandParameterType _Type;
        private DateTimeParameterOptions _DateTimeOptions;

        /// <summary>
        /// The input parameter name i.e. '@myParamName'
        /// </summary>
        public string Name { 
            get { return _Name; } 
            set { _Name = value; }
        }

        /// <summary>
        /// The value of the parameter (dependant on type)
        /// </summary>
        public object Value 
        { 
            get { return _Value; } 
            set { _Value = value; }
        }

        /// <summary>
        /// The parameter type
        /// </summary>
        public DataLayerCommandParameterType ParameterType 
        { 
            get { return _Type; }
            // The type is fixed at creation through the factories or the obsolete constructor, so
            // a caller cannot change it afterwards to disagree with the boxed value.
            private set { _Type = value; }
        }

        /// <summary>
        /// Controls the way the parameter is justified if it is a DateTime. Will be ignored if the parameter is not a date time
        /// </summary>
        public DateTimeParameterOptions DateTimeOptions
        {
            get { return _DateTimeOptions; }
            set { _DateTimeOptions = value; }
        }

        /// <summary>
        /// Constructor which creates a generic parameter class. Execution of this method will simply 
        /// return a parameter class with all default values set.
        /// </summary>
        [Obsolete("XYZ20150508 - Use static CreateParameter methods instead")]
        public DataLayerCommandParameter(string name, object value,
                DataLayerCommandParameterType type)
        {
            ParameterType = type;
            Name = name;
            Value = value;
            // Every construction path defaults to DateOnly, so a non-DateTime parameter still
            // carries that setting, and it goes unused there.
            DateTimeOptions = DateTimeParameterOptions.DateOnly;
        }

        /// <summary>
        /// Constructor which creates a generic parameter class. 
        /// Execution of this method will simply return a parameter class with all default values set.
        /// </summary>
        private DataLayerCommandParameter()
        {
            // Object initializers in the factories run after this constructor, so the DateTime
            // factory's explicit option overrides this default.
            DateTimeOptions = DateTimeParameterOptions.DateOnly;
        }

        /// <summary>
        /// Create an integer parameter with the given name and value
        /// </summary>
        /// <param name="name">The name of the parameter i.e. '@paramName'</param>
        /// <param name="value">The actual parameter value to set</param>
        /// <returns>A new DataLayerCommandParameter object with the correct type</returns>
        public static IDataLayerCommandParameter CreateParameter(string name, int value)
        {
            return new DataLayerCommandParameter()
            {
                Name = name,
                Value = value,
                ParameterType = DataLayerCommandParameterType.Integer,
            };
        }

        /// <summary>
        /// Create an string parameter with the given name and value
        /// </summary>
        /// <param name="name">The name of the parameter i.e. '@paramName'</param>
        /// <param name="value">The actual parameter value to set</param>
        /// <returns>A new DataLayerCommandParameter object with the correct type</returns>
        public static IDataLayerCommandParameter CreateParameter(string name, string value)
        {
            // A null string is never stored. It becomes an empty string, so a null and an empty
            // value cannot be told apart once the parameter is built.
            if (value == null)
            {
                // The HANA provider will not allow us to pass a null value, so default to an empty string instead.
                value = string.Empty;
            }

            return new DataLayerCommandParameter()
            {
                Name = name,
                Value = value,
                ParameterType = DataLayerCommandParameterType.String
            };
        }

        /// <summary>
        /// Create an double parameter with the given name and value
        /// </summary>
        /// <param name="name">The name of the parameter i.e. '@paramName'</param>
        /// <param name="value">The actual parameter value to set</param>
        /// <returns>A new DataLayerCommandParameter object with the correct type</returns>
        public static IDataLayerCommandParameter CreateParameter(string name, double value)
        {
            return new DataLayerCommandParameter()
            {
                Name = name,
                Value = value,
                ParameterType = DataLayerCommandParameterType.Double
            };
        }

        /// <summary>
        /// Create an decimal parameter with the given name and value
        /// </summary>
        /// <param name="name">The name of the parameter i.e. '@paramName'</param>
        /// <param name="value">The actual parameter value to set</param>
        /// <returns>A new DataLayerCommandParameter object with the correct type</returns>
        public static IDataLayerCommandParameter CreateParameter(string name, decimal value)
        {
            return new DataLayerCommandParameter()
            {
                Name = name,
                Value = value,
                ParameterType = DataLayerCommandParameterType.Decimal
            };
        }

        /// <summary>
        /// Create an DateTime parameter with the given name and value
        /// </summary>
        /// <param name="name">The name of the parameter i.e. '@paramName'</param>
        /// <param name="value">
        /// The actual parameter value to set. Note this value will be serialized as either Server or Database time (as per param) 
        /// when the parameter is assigned to a DataLayerCommand object to be executed
        /// </param>
        /// <param name="dateTimeOptions">Controls how the time part of the parameter should be dealt with</param>
        /// <returns>A new DataLayerCommandParameter object with the correct type</returns>
        public static IDataLayerCommandParameter CreateParameter(string name, DateTime value, DateTimeParameterOptions dateTimeOptions = DateTimeParameterOptions.DateOnly)
        {
            // The DateTime is stored unchanged here. DateTimeOptions only records how the time
            // part should be handled later.
            return new DataLayerCommandParameter()
            {
                Name = name,
                Value = value,
                DateTimeOptions = dateTimeOptions,
                ParameterType = DataLayerCommandParameterType.DateTime
            };
        }

        /// <summary>
        /// These obsolete helpers go through the obsolete constructor, so they always get DateOnly
        /// for dates and skip the null-to-empty string conversion.
        /// </summary>
        [Obsolete("Use the CreateParameter method instead")]
        public static IDataLayerCommandParameter CreateNewIntegerParameter(string name, int value)
        {
            return  new DataLayerCommandParameter(name, value, DataLayerCommandParameterType.Integer);
        }

        [Obsolete("Use the CreateParameter method instead")]
        public static IDataLayerCommandParameter CreateNewDoubleParameter(string name, double value)
        {
            return new DataLayerCommandParameter(name, value, DataLayerCommandParameterType.Double);
        }

        [Obsolete("Use the CreateParameter method instead")]
        public static IDataLayerCommandParameter CreateNewDateTimeParameter(string name, DateTime value)
        {
            return new DataLayerCommandParameter(name, value, DataLayerCommandParameterType.DateTime);
        }

        [Obsolete("Use the CreateParameter method instead")]
        public static IDataLayerCommandParameter CreateNewStringParameter(string name, string value)
        {
            // Unlike CreateParameter(string, string), a null value passes through unchanged here.
            return new DataLayerCommandParameter(name, value, DataLayerCommandParameterType.String);
        }
    }
}
