/*
 * Moves user-defined metadata through XML files. The Get methods read the company's tables,
 * fields, keys and objects from the system tables, one query per kind, and attach child rows
 * (valid values, key columns, child tables, find columns) through lookups built first. Export
 * serializes each list into its own file, and the Load methods and ImportUdfKeys read them back.
 * Import creates each item not yet present and returns one result entry per item. GetRows and the
 * private Import helper are shared by all kinds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using MasterDataManager.LRF;
using MasterDataManager.MetaDataManager.Model;
using SAPbobsCOM;
using SBO.DataAccess;
using SBO.DI.Metadata;
using SBO.Logging;

namespace MasterDataManager.MetaDataManager.Control
{
    /// <summary>
    /// Reads the company's user-defined tables, fields, keys and objects, writes them to a folder
    /// (one XML file a kind), reads them back and creates those that do not exist yet.
    /// </summary>
    public static class MetadataImportExportController
    {
        /// <summary>
        /// File names are fixed, so an import folder must hold files with exactly these names. A
        /// file that is absent loads as an empty list.
        /// </summary>
        private const string TablesFile = "Tables.xml";
        private const string FieldsFile = "Fields.xml";
        private const string KeysFile = "Keys.xml";
        private const string UdosFile = "Objects.xml";

        public static List<UdfTable> GetUdfTables()
        {
            // ObjectType is cast straight to the DI API table type enum, so the stored integers
            // must match its values.
            return GetRows("SELECT TableName, Descr, ObjectType FROM OUTB ORDER BY TableName", row => new UdfTable
            {
                TableName = row.GetValueAsString("TableName"),
                Description = row.GetValueAsString("Descr"),
                TableType = (BoUTBTableType)row.GetValueAsInteger("ObjectType")
            });
        }

        /// <summary>
        /// Type and sub type are the letters the field list holds (no letter: no sub type).
        /// </summary>
        public static List<UdfField> GetUdfFields()
        {
            // Valid values are keyed by table and the numeric FieldID joined with a bar; for
            // example, table T and field 3 give "T|3". ToLookup keeps source order, so each group
            // stays in IndexID order.
            var validValues = GetRows("SELECT TableID, FieldID, FldValue, Descr FROM UFD1 ORDER BY TableID, FieldID, IndexID", row => new
            {
                Field = row.GetValueAsString("TableID") + "|" + row.GetValueAsString("FieldID"),
                Value = new UdfValidValue { Value = row.GetValueAsString("FldValue"), Description = row.GetValueAsString("Descr") }
            }).ToLookup(x => x.Field, x => x.Value);

            // TypeID must hold at least one character, because its first character is cast through
            // its char code to BoFieldTypes. An empty EditType means no sub type. Valid values are
            // looked up with the same table|FieldID key, not the alias, and a field with none gets
            // an empty list, since a lookup returns an empty sequence for an unknown key.
            return GetRows("SELECT TableID, FieldID, AliasID, Descr, TypeID, EditType, EditSize, Dflt, NotNull, RTable FROM CUFD ORDER BY TableID, FieldID", row => new UdfField
            {
                TableName = row.GetValueAsString("TableID"),
                Name = row.GetValueAsString("AliasID"),
                Description = row.GetValueAsString("Descr"),
                Type = (BoFieldTypes)row.GetValueAsString("TypeID")[0],
                SubType = row.GetValueAsString("EditType").Length == 0 ? BoFldSubTypes.st_None : (BoFldSubTypes)row.GetValueAsString("EditType")[0],
                Size = row.GetValueAsInteger("EditSize"),
                DefaultValue = row.GetValueAsString("Dflt"),
                Mandatory = row.GetValueAsString("NotNull") == "Y",
                LinkedTable = row.GetValueAsString("RTable"),
                ValidValues = validValues[row.GetValueAsString("TableID") + "|" + row.GetValueAsString("FieldID")].ToList()
            });
        }

        public static List<UdfKeys> GetUdfKeys()
        {
            // Key columns are grouped by table and KeyId and kept in UKeyId order, so a key is
            // recreated with its columns in the same order.
            var fields = GetRows("SELECT TableName, KeyId, ColAlias FROM UKD1 ORDER BY TableName, KeyId, UKeyId", row => new
            {
                Key = row.GetValueAsString("TableName") + "|" + row.GetValueAsString("KeyId"),
                Field = row.GetValueAsString("ColAlias")
            }).ToLookup(x => x.Key, x => x.Field);

            // Unique is true only for "Y"; any other stored value, including an empty one, gives a
            // non-unique key.
            return GetRows("SELECT TableName, KeyId, KeyName, UniqueKey FROM OUKD ORDER BY TableName, KeyId", row => new UdfKeys
            {
                TableName = row.GetValueAsString("TableName"),
                KeyName = row.GetValueAsString("KeyName"),
                Unique = row.GetValueAsString("UniqueKey") == "Y",
                Fields = fields[row.GetValueAsString("TableName") + "|" + row.GetValueAsString("KeyId")].ToList()
            });
        }

        public static List<Udo> GetUdos()
        {
            // Child tables and find columns are grouped by object code, in SonNum and ColumnNum
            // order.
            var childTables = GetRows("SELECT Code, TableName, LogName FROM UDO1 ORDER BY Code, SonNum", row => new
            {
                Code = row.GetValueAsString("Code"),
                Table = new UdoChildTable { TableName = row.GetValueAsString("TableName"), LogTable = row.GetValueAsString("LogName") }
            }).ToLookup(x => x.Code, x => x.Table);
            var findColumns = GetRows("SELECT Code, ColAlias, ColumnDesc FROM UDO2 ORDER BY Code, ColumnNum", row => new
            {
                Code = row.GetValueAsString("Code"),
                Column = new UdoFindColumn { Alias = row.GetValueAsString("ColAlias"), Description = row.GetValueAsString("ColumnDesc") }
            }).ToLookup(x => x.Code, x => x.Column);

            // Objects without child tables or find columns get empty lists from the lookups, and
            // TYPE is cast directly to the object type enum.
            return GetRows("SELECT Code, Name, TableName, LogTable, TYPE, MngSeries, CanDelete, CanClose, CanCancel, CanYrTrnsf FROM OUDO ORDER BY Code", row => new Udo
            {
                Code = row.GetValueAsString("Code"),
                Name = row.GetValueAsString("Name"),
                TableName = row.GetValueAsString("TableName"),
                LogTable = row.GetValueAsString("LogTable"),
                ObjectType = (BoUDOObjType)row.GetValueAsInteger("TYPE"),
                ManageSeries = row.GetValueAsString("MngSeries") == "Y",
                CanDelete = row.GetValueAsString("CanDelete") == "Y",
                CanClose = row.GetValueAsString("CanClose") == "Y",
                CanCancel = row.GetValueAsString("CanCancel") == "Y",
                CanYearTransfer = row.GetValueAsString("CanYrTrnsf") == "Y",
                ChildTables = childTables[row.GetValueAsString("Code")].ToList(),
                FindColumns = findColumns[row.GetValueAsString("Code")].ToList()
            });
        }

        /// <summary>
        /// Writes one file a kind into the folder, replacing earlier ones.
        /// </summary>
        public static void Export(string folder, List<UdfTable> tables, List<UdfField> fields, List<Udo> udos, List<UdfKeys> keys)
        {
            // Each list goes to its own file. If one write throws, the files written before it
            // stay in the folder and the later ones are not written.
            Save(folder, TablesFile, tables);
            Save(folder, FieldsFile, fields);
            Save(folder, UdosFile, udos);
            Save(folder, KeysFile, keys);
        }

        public static List<UdfTable> LoadUdfTables(string folder)
        {
            return Load<UdfTable>(folder, TablesFile);
        }

        public static List<UdfField> LoadUdfFields(string folder)
        {
            return Load<UdfField>(folder, FieldsFile);
        }

        public static List<Udo> LoadUdos(string folder)
        {
            return Load<Udo>(folder, UdosFile);
        }

        /// <summary>
        /// Reads the keys from the folder; they are created by Import.
        /// </summary>
        public static List<UdfKeys> ImportUdfKeys(string folder)
        {
            return Load<UdfKeys>(folder, KeysFile);
        }

        /// <summary>
        /// Creates what does not exist yet, in the order each needs the one before: tables, fields,
        /// keys, objects. An item that fails is reported and the others go on. The caches of the
        /// metadata calls are cleared first, so what was removed since is seen as missing.
        /// </summary>
        public static List<ImportResultEntry> Import(List<UdfTable> tables, List<UdfField> fields, List<Udo> udos, List<UdfKeys> keys)
        {
            // Only the field, key and object caches are cleared here, and tables are checked
            // through ExistTable.
            UserDefinedFields.ClearCache();
            UserDefinedKeys.ClearCache();
            UserDefinedObjects.ClearCache();
            var changes = false;
            var results = new List<ImportResultEntry>();

            // Select is lazy and AddRange enumerates it, so each table's existence check and its
            // creation run one table after another.
            results.AddRange(tables.Select(x => Import(Translation.UserDefinedTable, x.TableName, UserDefinedTables.ExistTable(x.TableName),
                () => UserDefinedTables.Add(x.TableName, x.Description, x.TableType, ref changes))));

            // A field is shown as table.U_name. A null default value or linked table becomes an
            // empty string, and null is passed for the valid values when there are none.
            results.AddRange(fields.Select(x => Import(Translation.UserDefinedField, x.TableName + ".U_" + x.Name, UserDefinedFields.ExistField(x.TableName, x.Name), () =>
            {
                var validValues = new UserDefinedFieldsValidValues();
                x.ValidValues.ForEach(v => validValues.Add(v.Value, v.Description));
                UserDefinedFields.Add(x.TableName, x.Name, x.Description, x.Size, x.Type, x.SubType, x.DefaultValue ?? string.Empty, x.Mandatory,
                    x.LinkedTable ?? string.Empty, validValues.Count > 0 ? validValues : null, ref changes);
            })));

            // The key columns are passed in the order they were loaded, which is the UKeyId order
            // of export.
            results.AddRange(keys.Select(x => Import(Translation.UserDefinedKey, x.TableName + "." + x.KeyName, UserDefinedKeys.ExistKey(x.TableName, x.KeyName),
                () => UserDefinedKeys.Add(x.KeyName, x.TableName, x.Fields, x.Unique, ref changes))));

            results.AddRange(udos.Select(x => Import(Translation.UserDefinedObject, x.Code, UserDefinedObjects.ExistUserObject(x.Code), () =>
            {
                var findColumns = new UserDefinedObjectsSearchFields();
                x.FindColumns.ForEach(c => findColumns.Add(c.Alias, c.Description));
                var childTables = new UserDefinedObjectsLines();
                x.ChildTables.ForEach(c => childTables.Add(c.TableName, c.LogTable ?? string.Empty));
                // Document objects also pass CanClose and ManageSeries, and every other object
                // type is created as master data without them. Find columns become null when
                // empty, while child tables are passed even when empty. A null child log table
                // becomes an empty string, but the header's LogTable is passed as it is.
                if (x.ObjectType == BoUDOObjType.boud_Document)
                    UserDefinedObjects.AddDocumentUdo(x.Code, x.Name, x.TableName, x.CanCancel, x.CanClose, x.CanDelete, x.CanYearTransfer, x.ManageSeries,
                        findColumns.Count > 0 ? findColumns : null, x.LogTable, childTables, ref changes);
                else
                    UserDefinedObjects.AddMasterDataUdo(x.Code, x.Name, x.TableName, x.CanCancel, x.CanDelete, x.CanYearTransfer,
                        findColumns.Count > 0 ? findColumns : null, x.LogTable, childTables, ref changes);
            })));

            return results;
        }

        private static ImportResultEntry Import(string type, string name, bool exists, Action add)
        {
            // An existing item is reported without calling add, so a rerun over the same files
            // leaves existing items untouched.
            if (exists)
                return new ImportResultEntry(type, name, ImportResult.AlreadyExist, string.Empty);
            try
            {
                add();
                return new ImportResultEntry(type, name, ImportResult.Ok, string.Empty);
            }
            catch (Exception e)
            {
                // The log gets the whole exception text with its stack trace, while the result
                // gets only the message.
                Log.WriteDefaultLogEntry(type + " " + name + ": " + e, LogEntryType.Error);
                return new ImportResultEntry(type, name, ImportResult.Error, e.Message);
            }
        }

        private static List<T> GetRows<T>(string sql, Func<IDataLayerReaderRow, T> read)
        {
            // A fresh read-only reader is opened for each query and is closed whatever happens.
            var reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(sql);
            try
            {
                // ToList reads every row before the finally closes the reader. A lazy sequence
                // returned here would be enumerated only after Close.
                return reader.Rows.Select(read).ToList();
            }
            finally
            {
                reader.Close();
            }
        }

        private static void Save<T>(string folder, string file, List<T> items)
        {
            // StreamWriter creates the file or overwrites an existing one, and the using disposes
            // it even when serializing throws.
            using (var writer = new StreamWriter(Path.Combine(folder, file)))
            {
                new XmlSerializer(typeof(List<T>)).Serialize(writer, items);
            }
        }

        /// <summary>
        /// A kind without its file in the folder is an empty list.
        /// </summary>
        private static List<T> Load<T>(string folder, string file)
        {
            var path = Path.Combine(folder, file);
            if (!File.Exists(path))
                return new List<T>();
            // DTDs are refused and no resolver is set, so loading fetches no external entities or
            // documents.
            using (var reader = XmlReader.Create(path, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
            {
                // The file's root must be the list form XmlSerializer writes in Save, or
                // Deserialize throws an InvalidOperationException.
                return (List<T>)new XmlSerializer(typeof(List<T>)).Deserialize(reader);
            }
        }
    }
}
