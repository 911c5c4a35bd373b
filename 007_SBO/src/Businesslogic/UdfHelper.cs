/*
 * Reads user-defined field metadata from the CUFD, UFD1 and OUTB tables through the DataLayer and
 * turns it into field types, valid-value dictionaries, related-table names, Udf objects and
 * counts. GetTypeOfUdf and the Udf class both turn a stored type code and edit-type code into a
 * UdfType through GetUdfType. The valid-values path branches on AddonLogic.Addon.IsHanaConnection:
 * a single batch that branches on the server, or step-by-step queries in
 * GetValidValuesFromUdfHana. The shorter GetValidValuesFromUdf overloads forward to the
 * five-argument one and drop the extra outputs. Every method that takes a field name passes it
 * through RemovePrefix before matching it against AliasID.
 */
namespace SBO.Businesslogic
{
    #region 

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Runtime.CompilerServices;

    #endregion

    #region 

    using DataAccess;

    #endregion

    /// <summary>
    /// Holds no state. Each call opens its own command and closes its reader or record in a finally
    /// block, so callers need no setup and no order of calls.
    /// </summary>
    public static class UdfHelper
    {
        /// <summary>
        /// Returns the type of the provided user defined field.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UdfType GetTypeOfUdf(string table, string field)
        {
            // The stored AliasID is compared without the prefix, so "U_Color" and "Color" both
            // look up AliasID "Color".
            field = RemovePrefix(field);

            // The table and field go in as @table and @field parameters. Nothing is spliced into
            // the SQL text.
            var query = new StringBuilder();
            query.AppendFormat("SELECT ");
            query.AppendFormat("TypeID, ");
            query.AppendFormat("EditType ");
            query.AppendFormat("FROM CUFD ");
            query.AppendFormat("WHERE TableID = @table ");
            query.AppendFormat("AND AliasID = @field ");

            var command = new DataLayerCommand(query.ToString());
            command.AddParameter("@table", table);
            command.AddParameter("@field", field);

            // GetRecord yields at most the one CUFD row for this table and alias. HasRow is false
            // when the field is not defined, and the method then answers Unknown instead of
            // reading empty columns.
            IDataLayerRecord record = DataLayer.GetConfiguredReadOnlyInstance().GetRecord(command);
            try
            {
                if (!record.HasRow)
                {
                    return UdfType.Unknown;
                }

                // The raw codes are handed to GetUdfType, which also decides the result for code
                // pairs it does not know.
                string udfType = record.GetValueAsString("TypeId");
                string editType = record.GetValueAsString("EditType");

                return GetUdfType(udfType, editType);
            }
            finally
            {
                // The finally block also runs on the early Unknown return, so the record is closed
                // on every path.
                record.Close();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string RemovePrefix(string field)
        {
            // The check ignores case and strips only the first two characters, once. For example,
            // "u_Qty" becomes "Qty" and "U_U_X" becomes "U_X". A null field throws at
            // ToUpperInvariant.
            if (field.ToUpperInvariant().StartsWith("U_"))
            {
                field = field.Substring(2);
            }

            return field;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string EscapeSqlLiteral(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' literal. For example,
            // O'Neil becomes O''Neil. Null comes back as null, and string.Format then inserts
            // nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string EscapeSqlIdentifier(string value)
        {
            // Doubles each closing bracket so the value can sit inside [ ] as an identifier. For
            // example, a]b becomes a]]b.
            return value == null ? null : value.Replace("]", "]]");
        }

        /// <summary>
        /// Gets the type of an udf.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="editType">Type of the edit.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UdfType GetUdfType(string type, string editType)
        {
            // This is a two-level switch, first on the type code and then on the edit-type code,
            // both upper-cased, so "a" with "" matches the same as "A" with "". Any pair not
            // listed drops out to Unknown. For example, "B" with "" gives Unknown because the B
            // branch has no empty case. Both N/T and D/T map to Hour. A null type or editType
            // throws at ToUpperInvariant.
            switch (type.ToUpperInvariant())
            {
                case "A":
                    switch (editType.ToUpperInvariant())
                    {
                        case "": return UdfType.AlphaRegular;
                        case "?": return UdfType.AlphaAddress;
                        case "#": return UdfType.AlphaPhone;
                        case "I": return UdfType.Image;
                    }
                    break;
                case "M":
                    switch (editType.ToUpperInvariant())
                    {
                        case "": return UdfType.AlphaText;
                        case "B": return UdfType.Link;
                    }
                    break;
                case "N":
                    switch (editType.ToUpperInvariant())
                    {
                        case "": return UdfType.Numeric;
                        case "T": return UdfType.Hour;
                    }
                    break;
                case "D":
                    switch (editType.ToUpperInvariant())
                    {
                        case "": return UdfType.Date;
                        case "T": return UdfType.Hour;
                    }
                    break;
                case "B":
                    switch (editType.ToUpperInvariant())
                    {
                        case "R": return UdfType.Rate;
                        case "S": return UdfType.Sum;
                        case "P": return UdfType.Price;
                        case "M": return UdfType.Measure;
                        case "Q": return UdfType.Quantity;
                        case "%": return UdfType.Percentage;
                    }
                    break;
            }

            return UdfType.Unknown;
        }

        /// <summary>
        /// Gets the valid values from an udf.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetValidValuesFromUdf(string table, string field)
        {
            // The source output is needed only to satisfy the longer overload's signature and is
            // then discarded.
            UdfValidValuesSource udfValidValuesSource;
            return GetValidValuesFromUdf(table, field, out udfValidValuesSource);
        }

        /// <summary>
        /// Gets the linked table from udf.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetRelatedTableOfUdf(string table, string field)
        {
            // Brackets are stripped so "[@ABC]" and "@ABC" query the same TableID.
            table = table.Replace("[", "").Replace("]", "");
            field = RemovePrefix(field);

            // ISNULL turns a missing RTable into an empty string, so a field with no link returns
            // "" rather than a database null.
            var command = new DataLayerCommand("(SELECT ISNULL(RTable,'') AS 'Table' FROM CUFD WHERE TableID = @table AND AliasID = @field)");
            command.AddParameter("@table", table);
            command.AddParameter("@field", field);
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsString(command);
        }

        /// <summary>
        /// Gets the valid values from an udf.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <param name="udfValidValuesSource">The source of data to use.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetValidValuesFromUdf(string table, string field, out UdfValidValuesSource udfValidValuesSource)
        {
            string relatedTable;
            SAPbobsCOM.BoUTBTableType relatedTableObjectType;
            // Forwards with throwaway locals for the related-table outputs, so both short
            // overloads end up in the same logic.
            return GetValidValuesFromUdf(table, field, out udfValidValuesSource, out relatedTable, out relatedTableObjectType);
        }

        /// <summary>
        /// Gets the valid values from an udf.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <param name="udfValidValuesSource">The source of data to use.</param>
        /// <param name="relatedTable">The table that the values are related to.</param>
        /// <param name="relatedTableObjectType">Object type of the related table.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetValidValuesFromUdf(
            string table,
            string field,
            out UdfValidValuesSource udfValidValuesSource,
            out string relatedTable,
            out SAPbobsCOM.BoUTBTableType relatedTableObjectType)
        {
            // On HANA the whole result, including all three outputs, comes from the separate
            // method. The code below runs only on the other connection type.
            if (AddonLogic.Addon.IsHanaConnection)
            {
                return GetValidValuesFromUdfHana(table, field, out udfValidValuesSource, out relatedTable, out relatedTableObjectType);
            }

            // Out parameters must be set before the method returns. These defaults are also what
            // callers see when the batch returns no rows and the fallback finds no RTable.
            udfValidValuesSource = UdfValidValuesSource.None;
            relatedTableObjectType = 0;
            relatedTable = string.Empty;

            var result = new Dictionary<string, string>();

            field = RemovePrefix(field);

            var query = new StringBuilder();

            //Find related table
            query.AppendFormat(" DECLARE @RelatedTable NVARCHAR(100)");
            // If CUFD has no row for the field, @RelatedTable stays NULL. The IF that follows is
            // then not true, so the ELSE branch runs rather than the fixed-values branch.
            query.AppendFormat(" SET @RelatedTable = (SELECT ISNULL(RTable,'') FROM CUFD WHERE TableID = @table AND AliasID = @field)");

            //First check for data in UFD1
            query.AppendFormat(" IF(@RelatedTable = '')");
            query.AppendFormat(" BEGIN");
            query.AppendFormat(" SELECT");
            query.AppendFormat(" T1.FldValue AS Code,");
            query.AppendFormat(" T1.Descr AS Name,");
            query.AppendFormat(" 'F' AS Type, ");
            query.AppendFormat(" '' AS RelatedTable,");
            query.AppendFormat(" -1 AS ObjectType");
            query.AppendFormat(" FROM CUFD T0");
            query.AppendFormat(" JOIN UFD1 T1 ON T0.TableID = T1.TableID AND T0.FieldID = T1.FieldID");
            query.AppendFormat(" WHERE T0.TableID = @table");
            query.AppendFormat(" AND T0.AliasID = @field");
            query.AppendFormat(" END");

            //Else check for data in a relation
            query.AppendFormat(" ELSE");
            query.AppendFormat(" BEGIN");

            //Check if relation has Code
            query.AppendFormat(" DECLARE @ObjecType INT");
            // The OUTB ObjectType of the related table decides which columns of that table become
            // Code and Name.
            query.AppendFormat(" SET @ObjecType = (SELECT ObjectType FROM OUTB WHERE TableName = @RelatedTable)");

            // Each EXEC builds a SELECT against [@<RelatedTable>] and tags its rows 'R', carrying
            // the table name and object type. Types 0 and 1 read Code/Name, 2 reads Code/LineId, 3
            // reads DocEntry/DocNum and 4 reads DocEntry/LineId. The ORDER BY is on the column
            // used as Code.
            query.AppendFormat(" IF(@ObjecType = 0) EXEC ('SELECT Code, Name, ''R'' AS Type, '''+@RelatedTable+''' AS RelatedTable, '+@ObjecType+' AS ObjectType FROM [@'+@RelatedTable+'] ORDER BY Code') ");
            query.AppendFormat(" ELSE IF(@ObjecType = 1) EXEC ('SELECT Code, Name, ''R'' AS Type, '''+@RelatedTable+''' AS RelatedTable, '+@ObjecType+' AS ObjectType FROM [@'+@RelatedTable+'] ORDER BY Code') ");
            query.AppendFormat(" ELSE IF(@ObjecType = 2) EXEC ('SELECT Code, LineId AS Name, ''R'' AS Type, '''+@RelatedTable+''' AS RelatedTable, '+@ObjecType+' AS ObjectType FROM [@'+@RelatedTable+'] ORDER BY Code') ");
            query.AppendFormat(" ELSE IF(@ObjecType = 3) EXEC ('SELECT DocEntry AS Code, DocNum AS Name, ''R'' AS Type, '''+@RelatedTable+''' AS RelatedTable, '+@ObjecType+' AS ObjectType FROM [@'+@RelatedTable+'] ORDER BY DocEntry') ");
            query.AppendFormat(" ELSE IF(@ObjecType = 4) EXEC ('SELECT DocEntry AS Code, LineId AS Name, ''R'' AS Type, '''+@RelatedTable+''' AS RelatedTable, '+@ObjecType+' AS ObjectType FROM [@'+@RelatedTable+'] ORDER BY DocEntry') ");
            // Any other object type returns one placeholder row with empty Code and Name. The loop
            // then produces a dictionary holding only the "" key.
            query.AppendFormat(" ELSE SELECT '' AS Code, '' AS Name, 'R' AS TYPE, @RelatedTable AS RelatedTable, @ObjecType AS ObjectType");

            query.AppendFormat(" END");

            // The declarations, IF branches and EXECs all go to the server as one command sharing
            // the two parameters.
            var command = new DataLayerCommand(query.ToString());
            command.AddParameter("@table", table);
            command.AddParameter("@field", field);

            DataLayerInstance dataInstance = DataLayer.GetConfiguredReadOnlyInstance();
            IDataLayerReader reader = dataInstance.GetRecords(command);

            try
            {
                // The RelatedTable and ObjectType columns are read only from the first row, since
                // every row of one branch carries the same values.
                bool relatedTableSet = false;
                foreach (var row in reader.Rows)
                {
                    //Check source
                    if (udfValidValuesSource == UdfValidValuesSource.None)
                    {
                        switch (row.GetValueAsString("Type"))
                        {
                            case "F":
                                udfValidValuesSource = UdfValidValuesSource.FixedValidValues;
                                break;
                            case "R":
                                udfValidValuesSource = UdfValidValuesSource.LinkedTable;
                                break;
                        }
                    }

                    //Set related table
                    if (relatedTableSet == false)
                    {
                        // On fixed-value rows ObjectType is -1, and this cast carries that value
                        // into the enum as it is.
                        relatedTableObjectType = (SAPbobsCOM.BoUTBTableType)row.GetValueAsInteger("ObjectType");
                        relatedTable = row.GetValueAsString("RelatedTable");
                        relatedTableSet = true;
                    }

                    string value = row.GetValueAsString("Code");

                    // When a Code repeats, the first Name is kept. A second Add with the same key
                    // would throw.
                    if (!result.ContainsKey(value))
                    {
                        result.Add(value, row.GetValueAsString("Name"));
                    }
                }
            }
            finally
            {
                reader.Close();
            }

            // No rows came back, for example a linked table with no records or a field with no
            // fixed values. Because no row was read, the source is still None here.
            if (result.Count == 0)
            {
                var q = new StringBuilder();
                // The field's RTable and its OUTB type are re-read directly. The subquery yields
                // no type when RTable is not listed in OUTB.
                q.Append(" SELECT T0.RTable, (SELECT TS0.ObjectType FROM OUTB TS0 WHERE TS0.TableName = T0.RTable) AS RTableType FROM CUFD T0 WHERE T0.TableID = @table AND T0.AliasID = @field ");

                var c = new DataLayerCommand(q.ToString());
                c.AddParameter("@table", table);
                c.AddParameter("@field", field);

                // This reuses the same read-only instance as the first batch.
                IDataLayerRecord record = dataInstance.GetRecord(c);
                try
                {
                    relatedTable = record.GetValueAsString("RTable");
                    relatedTableObjectType = (SAPbobsCOM.BoUTBTableType)record.GetValueAsInteger("RTableType");
                    // If the field has a link, the source becomes LinkedTable and a single empty
                    // entry is added, so callers see one blank choice rather than an empty
                    // dictionary. With no link, the result stays empty and the source stays None.
                    if (!string.IsNullOrEmpty(relatedTable))
                    {
                        udfValidValuesSource = UdfValidValuesSource.LinkedTable;
                        result.Add(string.Empty, string.Empty);
                    }
                }
                finally
                {
                    record.Close();
                }
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, string> GetValidValuesFromUdfHana(
            string table,
            string field,
            out UdfValidValuesSource udfValidValuesSource,
            out string relatedTable,
            out SAPbobsCOM.BoUTBTableType relatedTableObjectType)
        {
            // The HANA path takes separate steps. Table and field values are placed as escaped
            // literals in the SQL text instead of parameters.
            udfValidValuesSource = UdfValidValuesSource.None;

            field = RemovePrefix(field);

            // An empty RTable here means the field has no link, and the UFD1 values are used
            // below.
            relatedTable = DataLayer.GetValueAsString(
                string.Format(
                    "SELECT T0.RTable FROM CUFD T0 WHERE T0.TableID = '{0}' AND T0.AliasID = '{1}'",
                    EscapeSqlLiteral(table),
                    EscapeSqlLiteral(field)));

            // With no related table, the type stays at the enum's zero value. The bott_NoObject
            // case below checks for an empty relatedTable to choose the UFD1 query.
            relatedTableObjectType = 0;

            if (!string.IsNullOrEmpty(relatedTable))
            {
                udfValidValuesSource = UdfValidValuesSource.LinkedTable;
                relatedTableObjectType = (SAPbobsCOM.BoUTBTableType)DataLayer.GetValueAsInteger(
                    string.Format(
                        "SELECT ObjectType FROM OUTB WHERE TableName = '{0}'",
                        EscapeSqlLiteral(relatedTable)));
            }

            var result = new Dictionary<string, string>();
            var query = new StringBuilder();

            // An object type not listed here throws ArgumentOutOfRangeException. The other path
            // instead returns a placeholder row, and GetValidValuesFromUdfFromRelatedTable returns
            // an empty dictionary.
            switch (relatedTableObjectType)
            {
                case SAPbobsCOM.BoUTBTableType.bott_NoObject:
                    if (string.IsNullOrEmpty(relatedTable))
                    {
                        // The empty new object[0] arguments leave these text fragments
                        // unformatted.
                        query.AppendFormat(" SELECT", new object[0]);
                        query.AppendFormat(" T1.FldValue AS Code,", new object[0]);
                        query.AppendFormat(" T1.Descr AS Name", new object[0]);
                        query.AppendFormat(" FROM CUFD T0", new object[0]);
                        query.AppendFormat(" JOIN UFD1 T1 ON T0.TableID = T1.TableID AND T0.FieldID = T1.FieldID", new object[0]);
                        query.AppendFormat(" WHERE T0.TableID = '{0}'", EscapeSqlLiteral(table));
                        query.AppendFormat(" AND T0.AliasID = '{0}'", EscapeSqlLiteral(field));
                    }
                    else
                    {
                        // A linked table whose type is bott_NoObject is still read as Code/Name
                        // from the user table.
                        query.AppendFormat("SELECT Code, Name FROM [@{0}]", EscapeSqlIdentifier(relatedTable));
                    }

                    break;

                case SAPbobsCOM.BoUTBTableType.bott_MasterData:
                    query.AppendFormat("SELECT Code, Name FROM [@{0}]", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_MasterDataLines:
                    query.AppendFormat("SELECT Code, LineId AS Name FROM [@{0}]", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_Document:
                    query.AppendFormat("SELECT DocEntry AS Code, DocNum AS Name FROM [@{0}]", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_DocumentLines:
                    query.AppendFormat("SELECT DocEntry AS Code, LineId AS Name FROM [@{0}]", EscapeSqlIdentifier(relatedTable));
                    break;

                default:
                    throw new ArgumentOutOfRangeException("relatedTableObjectType");
            }
            
            // Unlike the other path, the HANA queries add no ORDER BY.
            IDataLayerReader reader = DataLayer.GetRecords(query.ToString());
            try
            {
                foreach (var row in reader.Rows)
                {
                    string value = row.GetValueAsString("Code");
                    // When a Code repeats, the first Name is kept, matching the other path.
                    if (!result.ContainsKey(value))
                    {
                        result.Add(value, row.GetValueAsString("Name"));
                    }
                }
            }
            finally
            {
                reader.Close();
            }

             // This gives the same outcome as the other path's fallback: a linked table with no
             // rows gives one empty entry, and a field with no link gives an empty result with the
             // source None.
             if (result.Count == 0)
             {
                 if (!string.IsNullOrEmpty(relatedTable))
                 {
                     result.Add(string.Empty, string.Empty);
                 }
                 else
                 {
                     udfValidValuesSource = UdfValidValuesSource.None;
                 }
             }
             
             return result;
        }


        /// <summary>
        /// Gets the valid values from an udf from a related table.
        /// </summary>
        /// <param name="relatedTable">The related table.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, string> GetValidValuesFromUdfFromRelatedTable(string relatedTable)
        {
            // This empty dictionary is what comes back for any table type the switch does not
            // list.
            var result = new Dictionary<string, string>();

            //Check what type of table to retrieve data from (blank, UDT, Reg document, User document, Reg Document Lines, User Document Lines)
            SAPbobsCOM.BoUTBTableType relatedTableType = DI.Metadata.UserDefinedTables.GetTableType(relatedTable);

            var query = new StringBuilder();
            // Each case maps columns the same way as the non-HANA batch: Code/Name, Code/LineId,
            // DocEntry/DocNum or DocEntry/LineId, ordered by the Code column. bott_NoObject is
            // read like master data.
            switch (relatedTableType)
            {
                case SAPbobsCOM.BoUTBTableType.bott_MasterData:
                    query.AppendFormat("SELECT Code AS Code, Name AS Name FROM [@{0}] ORDER BY Code", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_MasterDataLines:
                    query.AppendFormat("SELECT Code AS Code, LineId AS Name FROM [@{0}] ORDER BY Code", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_Document:
                    query.AppendFormat("SELECT DocEntry AS Code, DocNum AS Name FROM [@{0}] ORDER BY DocEntry", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_DocumentLines:
                    query.AppendFormat("SELECT DocEntry AS Code, LineId AS Name FROM [@{0}] ORDER BY DocEntry", EscapeSqlIdentifier(relatedTable));
                    break;

                case SAPbobsCOM.BoUTBTableType.bott_NoObject:
                    query.AppendFormat("SELECT Code AS Code, Name AS Name FROM [@{0}] ORDER BY Code", EscapeSqlIdentifier(relatedTable));
                    break;

                default:
                    return result;
            }

            // The query text is built with the escaped name and sent without parameters.
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(query.ToString());

            try
            {
                foreach (var row in reader.Rows)
                {
                    string value = row.GetValueAsString("Code");
                    // When a key repeats, the first row's Name wins, so Add never sees a
                    // duplicate.
                    if (!result.ContainsKey(value))
                    {
                        result.Add(value, row.GetValueAsString("Name"));
                    }
                }
            }
            finally
            {
                reader.Close();
            }

            return result;
        }

        /// <summary>
        /// Holds one CUFD field definition plus a current value and a changed flag. All setters are
        /// private, so values come only from the constructor.
        /// </summary>
        public class Udf
        {
            public string EditType { get; private set; }
            public string Value { get; private set; }
            public bool Changed { get; private set; }
            public string Table { get; private set; }
            public int FieldId { get; private set; }
            public string Alias { get; private set; }
            public string Description { get; private set; }
            /// <summary>
            /// Computed on each read from Type and EditType through GetUdfType. A Udf built with a
            /// null Type or EditType throws only when this property is read.
            /// </summary>
            public UdfType UdfType { get { return GetUdfType(Type, EditType); } }
            public string Type { get; private set; }
            public int SizeId { get; private set; }
            public string LinkedTable { get; private set; }
            public string DefaultValue { get; private set; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public Udf(
                string table,
                int fieldId,
                string alias,
                string description,
                string type,
                string editType,
                int sizeId,
                string linkedTable,
                bool changed,
                string value,
                string defaultValue)
            {
                // The arguments are copied one to one. Nothing is validated here.
                Table = table;
                Value = value;
                DefaultValue = defaultValue;
                Changed = changed;
                FieldId = fieldId;
                Alias = alias;
                Description = description;
                Type = type;
                EditType = editType;
                SizeId = sizeId;
                LinkedTable = linkedTable;
            }
        }

        /// <summary>
        /// Gets all udfs from a particular table.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Udf> GetUdfsFromTable(string table)
        {
            var result = new List<Udf>();
            // This selects every CUFD column the Udf constructor needs, for all fields of the
            // table. An unknown table gives an empty list.
            string query = string.Format("SELECT FieldID, AliasID, Descr, TypeID, EditType, SizeID, RTable, Dflt FROM CUFD WHERE TableID = '{0}'", EscapeSqlLiteral(table));
            
            IDataLayerReader reader = DataLayer.GetConfiguredReadOnlyInstance().GetRecords(query);
            // Each row becomes a Udf with Changed false and Value null. Dflt becomes DefaultValue.
            // AddRange runs the lazy Select while the reader is still open, before the finally
            // block closes it.
            try { result.AddRange(reader.Rows.Select(row => new Udf(table, row.GetValueAsInteger("FieldID"), row.GetValueAsString("AliasID"), row.GetValueAsString("Descr"), row.GetValueAsString("TypeID"), row.GetValueAsString("EditType"), row.GetValueAsInteger("SizeId"), row.GetValueAsString("RTable"), false, null, row.GetValueAsString("Dflt")))); }
            finally { reader.Close(); }

            return result;
        }

        /// <summary>
        /// Gets the amount of valid valules for a user defined field.
        /// </summary>
        /// <param name="table">The table.</param>
        /// <param name="field">The field.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetValidValuesCount(string table, string field)
        {
            // Counts only UFD1 fixed values joined to the field's CUFD entry. Rows in a linked
            // table are not counted, so a linked field with no fixed values gives 0.
            var query = new StringBuilder();

            query.AppendFormat("SELECT ", new object[0]);
            query.AppendFormat("Count(*) ", new object[0]);
            // The CUFD and UFD1 names go in through format placeholders as constants. Only table
            // and field come from the caller.
            query.AppendFormat("FROM {0} T0 ", "CUFD");
            query.AppendFormat("JOIN {0} T1 ON T0.TableID = T1.TableID AND T0.FieldID = T1.FieldID ", "UFD1");
            query.AppendFormat("WHERE T0.TableID = '{0}' ", EscapeSqlLiteral(table));
            // RemovePrefix drops a leading U_ if present, so the field name may be given with or
            // without it.
            query.AppendFormat("AND T0.AliasID='{0}' ", EscapeSqlLiteral(RemovePrefix(field)));

            // The count is read back as a single scalar.
            return DataLayer.GetConfiguredReadOnlyInstance().GetValueAsInteger(query.ToString());
        }
    }
}
