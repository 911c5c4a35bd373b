using System;
using System.Collections.Generic;
using System.Linq;

namespace SBO.DI.Metadata
{
    using System.Runtime.CompilerServices;

    using SAPbobsCOM;

    /// <summary>
    /// OUKD - Business One User Defined Keys
    /// </summary>
    public abstract class UserDefinedKeys
    {
        /// <summary>
        /// The key added delegate is fired when an udk is added
        /// </summary>
        /// <param name="e">The <see cref="KeyAddedEventArgs"/> instance.</param>
        internal delegate void KeyAddedDelegate(KeyAddedEventArgs e);

        /// <summary>
        /// Fires when a key is added to the system.  User is responsible for signaling when a BO has been added.
        /// </summary>
        internal static event KeyAddedDelegate KeyAdded;

        /// <summary>
        /// Caches all the keys at one time upon the first info request
        /// </summary>
        private static List<KeyEntry> _cachedUserDefinedKeys;

        /// <summary>
        /// Adds a new user defined key to the specified table
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="tableName"></param>
        /// <param name="field"></param>
        /// <param name="unique"></param>
        /// <param name="metadataChanges">If data has been changed it is important to signal this by updating the parameter. Only set to true</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string keyName, string tableName, string field, bool unique, ref bool metadataChanges)
        {
            // The single column is wrapped in a one-item list, so it takes the same path as a
            // multi-column key and ends up as one element.
            Add(keyName, tableName, new List<string> { field }, unique, ref metadataChanges);
        }

        /// <summary>
        /// Adds a multi field key
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="tableName"></param>
        /// <param name="field"></param>
        /// <param name="unique"></param>
        /// <param name="metadataChanges">If data has been changed it is important to signal this by updating the parameter. Only set to true</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Add(string keyName, string tableName, List<string> field, bool unique, ref bool metadataChanges)
        {
            // An existing key makes this a no-op and leaves metadataChanges untouched, so repeated
            // setup runs don't report a change. The check reads the cache, so a key added outside
            // this class since the cache was filled is not seen until ClearCache is called.
            if (ExistKey(tableName, keyName))
            {
                return;
            }

            UserKeysMD userkeyMD = null;

            try
            {
                userkeyMD = (UserKeysMD)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserKeys);
                userkeyMD.TableName = tableName;
                userkeyMD.KeyName = keyName;

                // first field is not add, so not add in loop
                bool skipAdd = true;
                // Elements starts with one empty row, so the first column is written straight into
                // it and Add() is called only before each further column. For three columns that
                // is one filled row plus two Add() calls. An empty list adds no column at all.
                UserKeysMD_Elements udkElements = userkeyMD.Elements;
                foreach (string fieldName in field)
                {
                    if (skipAdd)
                    {
                        skipAdd = false;
                    }
                    else
                    {
                        udkElements.Add();
                    }

                    udkElements.ColumnAlias = fieldName;
                }

                userkeyMD.Unique = unique ? BoYesNoEnum.tYES : BoYesNoEnum.tNO;

                // Zero means success. Any other result falls through to the UdkException below,
                // carrying the last error number and description.
                if (userkeyMD.Add() == 0)
                {
                    // GetAllUserDefinedKeys fills _cachedUserDefinedKeys when it is null, so the
                    // Add on the next line always has a list to work on. The entry is stored
                    // upper-cased so later ExistKey lookups, which compare upper-case values, will
                    // find it.
                    if (!GetAllUserDefinedKeys().Any(userDefinedField => userDefinedField.TableId.EndsWith(tableName.ToUpperInvariant()) && userDefinedField.KeyAlias == keyName.ToUpperInvariant()))
                    {
                        _cachedUserDefinedKeys.Add(new KeyEntry(tableName.ToUpperInvariant(), keyName.ToUpperInvariant()));
                    }

                    // metadataChanges is only ever set to true here, never reset, so a flag that
                    // one call raised survives later calls that change nothing.
                    metadataChanges = true;

                    // Listeners hear about a key only after it has been added and cached. A failed
                    // add raises no event.
                    if (KeyAdded != null)
                    {
                        KeyAdded(new KeyAddedEventArgs(keyName, tableName, field.ToArray()));
                    }

                    return;
                }
                
                throw new UdkException("Error adding udk", keyName, tableName, string.Join(", ", field), unique, GetLastError.ErrorNumberAndDescription);
            }
            finally
            {
                userkeyMD = null;
                // Forces a collection so the COM metadata object is released before the next
                // metadata call, even when the add throws.
                GC.Collect();
            }
        }

        /// <summary>
        /// Detremines whether a key exist for the table
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="keyName"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistKey(string tableName, string keyName)
        {
            // cannot use query, as it is cached
            return GetAllUserDefinedKeys().Any(userDefinedField => userDefinedField.TableId.EndsWith(tableName.ToUpperInvariant()) && userDefinedField.KeyAlias == keyName.ToUpperInvariant());
        }

        /// <summary>
        /// Removes an existing user defined key
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="keyName"></param>
        /// <param name="metadataChanges">If data has been changed it is important to signal this by updating the parameter. Only set to true</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Remove(string tableName, string keyName, ref bool metadataChanges)
        {
            try
            {
                var keyId = GetKeyId(tableName, keyName);
                if (keyId.HasValue)
                {
                    var udkMd = (UserKeysMD)Connection.SboCompany.GetBusinessObject(BoObjectTypes.oUserKeys);
                    // GetByKey needs the numeric KeyId, not the key name, which is why GetKeyId is
                    // looked up first. A missing key, or one that GetByKey cannot load, is skipped
                    // without an error and leaves metadataChanges unchanged.
                    if (udkMd.GetByKey(tableName, keyId.Value))
                    {
                        if (udkMd.Remove() != 0)
                        {
                            throw new UdkException("Error removing udk", tableName, keyName, GetLastError.ErrorNumberAndDescription);
                        }

                        // The cached key list is not updated here, so ExistKey can still report a
                        // removed key until ClearCache is called.
                        metadataChanges = true;
                    }
                }
            }
            finally
            {
                // purge memory to clean up foreign object calls
                GC.Collect();
            }
        }

        /// <summary>
        /// Gets the id of the key.
        /// </summary>
        /// <param name="tableName">Name of the OUKD.TableId.</param>
        /// <param name="keyName">Name of the OUKD.Alias.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int? GetKeyId(string tableName, string keyName)
        {
            lock (new object())
            {
                // Both values are quoted with EscapeSqlLiteral because they are joined into the
                // SQL text. For example, O'X becomes 'O''X'.
                var id = B1Recordset.GetStringValueFromSQL(string.Concat("SELECT KeyId FROM OUKD WHERE TableName = '", EscapeSqlLiteral(tableName), "' and KeyName = '", EscapeSqlLiteral(keyName), "'"), QueryParsingOptions.Default);
                GC.Collect();
                // No row, or an empty value, comes back as null, which Remove treats as "nothing
                // to remove".
                return !string.IsNullOrEmpty(id) ? (int?)Convert.ToInt32(id) : null;
            }
        }

        /// <summary>
        /// Escapes a value for use inside a quoted SQL literal.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private static string EscapeSqlLiteral(string value)
        {
            // A single quote is doubled, the standard SQL way to write a quote inside a quoted
            // literal. Null is passed through unchanged.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Gets all the user defined keys with caching retrieval
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static IEnumerable<KeyEntry> GetAllUserDefinedKeys()
        {
            // The database is read only on the first call, or the first call after ClearCache.
            // After that, every lookup uses the same list object, which Add also appends to.
            return _cachedUserDefinedKeys ?? (_cachedUserDefinedKeys = GetAllUserDefinedKeysFromDatabase());
        }

        /// <summary>
        /// Gets the user defined keys from the database.
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static List<KeyEntry> GetAllUserDefinedKeysFromDatabase()
        {
            var t = B1Recordset.ObjectGenerator<KeyEntry>.GetRecords();

            foreach (var k in t)
            {
                // Alias and table id are upper-cased once here, so lookups can compare them with
                // upper-cased arguments. The TableId match uses EndsWith, so a table name given
                // without its prefix still matches.
                k.KeyAlias = k.KeyAlias.ToUpperInvariant();
                k.TableId = k.TableId.ToUpperInvariant();
            }

            return t;
        }

        /// <summary>
        /// Clears the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearCache()
        {
            // The next lookup reloads the keys from the database, which picks up keys added or
            // removed by anything else.
            _cachedUserDefinedKeys = null;
        }

        /// <summary>
        /// Used for enumerating the OUKD table.  This is just a container and not to be used outside of UserDefinedKeys. 
        /// </summary>
        [B1Table("OUKD")]
        private class KeyEntry : IB1Object
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="KeyEntry" /> class.
            /// </summary>
            public KeyEntry() { }

            /// <summary>
            /// Initializes a new instance of the <see cref="KeyEntry"/> class.
            /// </summary>
            /// <param name="tableId">The table id.</param>
            /// <param name="keyAlias">The key alias.</param>
            public KeyEntry(string tableId, string keyAlias)
            {
                TableId = tableId;
                KeyAlias = keyAlias;
            }

            /// <summary>
            /// Gets the id of the table.
            /// </summary>
            /// <value>
            /// The id of the table.
            /// </value>
            [B1Field("TableName")]
            public string TableId { get; internal set; }

            /// <summary>
            /// Gets the key alias.
            /// </summary>
            /// <value>The key alias.</value>
            [B1Field("KeyName")]
            public string KeyAlias { get; internal set; }
        }
    }

    /// <summary>
    /// KeyAddedEventArgs
    /// </summary>
    internal class KeyAddedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the table.
        /// </summary>
        /// <value>
        /// The table.
        /// </value>
        public string Table { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the key.
        /// </summary>
        /// <value>
        /// The key.
        /// </value>
        public string Key { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Gets the field.
        /// </summary>
        /// <value>
        /// The field.
        /// </value>
        public string[] Field { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="KeyAddedEventArgs"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="table">The table.</param>
        /// <param name="fields">The fields.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyAddedEventArgs(string key, string table, string[] fields)
        {
            Table = table;
            Key = key;
            // The fields array is a copy made with ToArray in Add, so listeners do not share the
            // caller's list.
            Field = fields;
        }
    }
}
