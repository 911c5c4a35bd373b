using System.Collections.Generic;
using SAPbouiCOM;

namespace UniversalFunctions.Functions.SqlReport.Model
{
    /// <summary>
    /// What one [%n] variable of a SQL report asks for: the data type and length of its value,
    /// the prompt, and either the object its choose-from-list opens or the values of its
    /// drop-down.
    /// </summary>
    public class SqlVariableDataObject
    {
        /// <summary>
        /// Takes the parsed definition of one variable.
        /// </summary>
        public SqlVariableDataObject(BoDataType dataType, int dataTypeLenght, string description, string objectType,
                                     string objectTypeFieldName, Dictionary<string, string> validValues)
        {
            DataType = dataType;
            DataTypeLenght = dataTypeLenght;
            Description = description;
            ObjectType = objectType;
            ObjectTypeFieldName = objectTypeFieldName;
            ValidValues = validValues;
        }

        /// <summary>Data type of the value.</summary>
        public BoDataType DataType { get; private set; }

        /// <summary>Length of the value.</summary>
        public int DataTypeLenght { get; private set; }

        /// <summary>The prompt shown before the field.</summary>
        public string Description { get; private set; }

        /// <summary>Object type the choose-from-list and linked button open, or null.</summary>
        public string ObjectType { get; private set; }

        /// <summary>Field of that object the choose-from-list fills in, or null.</summary>
        public string ObjectTypeFieldName { get; private set; }

        /// <summary>Values of the drop-down (value, description); empty for a text box.</summary>
        public Dictionary<string, string> ValidValues { get; private set; }
    }
}
