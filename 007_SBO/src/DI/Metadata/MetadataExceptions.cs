using System;
using SAPbobsCOM;

namespace SBO.DI.Metadata
{
    /// <summary>
    /// A user-defined field could not be added, updated or removed.
    /// </summary>
    public class UdfException : Exception
    {
        public UdfException(string fieldUid, string tableUid, string error, string message)
            : base(string.Format("{0}: {1}.{2} ({3})", message, tableUid, fieldUid, error))
        {
        }

        public UdfException(string fieldUid, string tableUid, string error)
            : base(string.Format("{0}.{1}: {2}", tableUid, fieldUid, error))
        {
        }
    }

    /// <summary>
    /// The sub type does not go with the field type.
    /// </summary>
    public class UdfTypeMatchException : Exception
    {
        public UdfTypeMatchException(string fieldUid, string tableUid, BoFieldTypes type, BoFldSubTypes subType)
            : base(string.Format("UDF {0}.{1}: sub type {2} does not go with type {3}", tableUid, fieldUid, subType, type))
        {
        }
    }

    /// <summary>
    /// The field's description is longer than allowed.
    /// </summary>
    public class UdfDecriptionToLongException : Exception
    {
        public UdfDecriptionToLongException(string fieldUid, string tableUid, string description, int maxLength)
            : base(string.Format("UDF {0}.{1}: the description '{2}' is longer than {3} characters", tableUid, fieldUid, description, maxLength))
        {
        }
    }

    /// <summary>
    /// The field's name is longer than allowed.
    /// </summary>
    public class UdfUidToLongException : Exception
    {
        public UdfUidToLongException(string fieldUid, string tableUid, int maxLength)
            : base(string.Format("UDF {0}.{1}: the name is longer than {2} characters", tableUid, fieldUid, maxLength))
        {
        }
    }

    /// <summary>
    /// The table name is longer than allowed.
    /// </summary>
    public class UdfTableNameToLongException : Exception
    {
        public UdfTableNameToLongException(string fieldUid, string tableUid, int maxLength)
            : base(string.Format("UDF {0}.{1}: the table name is longer than {2} characters", tableUid, fieldUid, maxLength))
        {
        }
    }

    /// <summary>
    /// The linked table name is longer than allowed.
    /// </summary>
    public class UdfLinkTableNameToLongException : Exception
    {
        public UdfLinkTableNameToLongException(string fieldUid, string tableUid, string linkedTable, int maxLength)
            : base(string.Format("UDF {0}.{1}: the linked table name '{2}' is longer than {3} characters", tableUid, fieldUid, linkedTable, maxLength))
        {
        }
    }

    /// <summary>
    /// A mandatory field needs a default value.
    /// </summary>
    public class UdfMandatoryException : Exception
    {
        public UdfMandatoryException(string fieldUid, string tableUid)
            : base(string.Format("UDF {0}.{1}: a mandatory field needs a default value", tableUid, fieldUid))
        {
        }
    }

    /// <summary>
    /// A user-defined key could not be added or removed.
    /// </summary>
    public class UdkException : Exception
    {
        public UdkException(string message, string keyName, string tableName, string fields, bool unique, string error)
            : base(string.Format("{0}: {1} on {2} ({3}{4}) ({5})", message, keyName, tableName, fields, unique ? ", unique" : string.Empty, error))
        {
        }

        public UdkException(string message, string tableName, string keyName, string error)
            : base(string.Format("{0}: {1} on {2} ({3})", message, keyName, tableName, error))
        {
        }
    }

    /// <summary>
    /// A user-defined object could not be updated or removed.
    /// </summary>
    public class UdoException : Exception
    {
        public UdoException(string message, string udoUid, string error)
            : base(string.Format("{0}: {1} ({2})", message, udoUid, error))
        {
        }
    }
}
