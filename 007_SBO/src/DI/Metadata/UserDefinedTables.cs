using System;
using System.Runtime.CompilerServices;
using SAPbobsCOM;

namespace SBO.DI.Metadata
{
    /// <summary>
    /// Creates the add-on's user-defined tables through the DI API and answers whether a table
    /// exists and of which type. Table names are given without the leading '@'.
    /// </summary>
    public abstract class UserDefinedTables
    {
        /// <summary>
        /// Adds the table when it does not exist yet and then sets metadataChanges; an existing
        /// table is left as it is.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string tableName, string description, BoUTBTableType type, ref bool metadataChanges)
        {
            if (ExistTable(tableName))
                return;

            if (tableName.Length > 50)
                throw new Exception(string.Format("Error during creation of user table {0}: name too long", tableName));

            UserTablesMD utMd = (UserTablesMD)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserTables);
            try
            {
                utMd.TableName = tableName;
                utMd.TableDescription = description;
                utMd.TableType = type;
                if (utMd.Add() != 0)
                    throw new Exception(string.Format("Error adding user table {0}: {1}", tableName, GetLastError.ErrorNumberAndDescription));
                metadataChanges = true;
            }
            finally
            {
                utMd = null;
                GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistTable(string tableName)
        {
            return GetTableTypeOrNull(tableName) != null;
        }

        /// <summary>
        /// Throws when the table does not exist.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BoUTBTableType GetTableType(string tableName)
        {
            var type = GetTableTypeOrNull(tableName);
            if (type == null)
                throw new Exception(string.Format("The user table {0} does not exist", tableName));
            return type.Value;
        }

        public static bool IsTableDocumentType(string tableName)
        {
            return GetTableTypeOrNull(tableName) == BoUTBTableType.bott_Document;
        }

        public static bool IsTableMasterDataType(string tableName)
        {
            return GetTableTypeOrNull(tableName) == BoUTBTableType.bott_MasterData;
        }

        private static BoUTBTableType? GetTableTypeOrNull(string tableName)
        {
            UserTablesMD utMd = (UserTablesMD)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserTables);
            try
            {
                return utMd.GetByKey(tableName.TrimStart('@')) ? utMd.TableType : (BoUTBTableType?)null;
            }
            finally
            {
                utMd = null;
                GC.Collect();
            }
        }
    }
}
