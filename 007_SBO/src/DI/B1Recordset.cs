using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using SAPbobsCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.Businesslogic;
using SBO.Logging;
using SBO.UI;
using B1Time = SBO.Businesslogic.B1Time;

namespace SBO.DI {
    public class B1Recordset {

        #region Query cache stuff

        internal static bool SaveInQueryCache = true;

        #endregion

        private readonly Recordset _innerRecordset;
        private Fields _cachedfieldCollection;
        private int? _cachedRecordCount;
        private int? _cachedFieldsCount;
        private Dictionary<string, Field> _cachedFieldsByFieldName;
        private Dictionary<int, Field> _cachedFieldsByIndex;

        private int _counter;

        /// <summary>
        /// The count is read once and kept until ResetCache, so later changes to the inner
        /// recordset are not reflected.
        /// </summary>
        private int CachedFieldsCount {
            get {
                if (!_cachedFieldsCount.HasValue) {
                    lock (this) {
                        _cachedFieldsCount = CachedFieldCollection.Count;
                    }
                }
                return (int)_cachedFieldsCount;
            }
        }


        private int CachedRecordCount {
            get {
                if (!_cachedRecordCount.HasValue) {
                    lock (this) {
                        // RecordCount is fetched from the inner recordset only on first use. EoF
                        // depends on this cached value.
                        _cachedRecordCount = _innerRecordset.RecordCount;
                    }
                }
                return (int)_cachedRecordCount;
            }
        }

        private Fields CachedFieldCollection {
            get {
                // The Fields collection is fetched lazily once and reused by both field caches.
                return _cachedfieldCollection ?? (_cachedfieldCollection = _innerRecordset.Fields);
            }
        }

        private Field GetCachedFieldByFieldName(string fieldName) {
            lock (this) {
                if (_cachedFieldsByFieldName == null) {
                    _cachedFieldsByFieldName = new Dictionary<string, Field>();
                }
                // Field names are cached upper-cased, which makes lookups case-insensitive:
                // "CardCode" and "CARDCODE" share one cached Field. The Field is fetched using the
                // spelling of the first request.
                var key = fieldName.ToUpperInvariant();
                if (!_cachedFieldsByFieldName.ContainsKey(key)) {
                    // A Field is fetched from the collection once per name and then reused for
                    // every row. This relies on the Field object always reflecting the current
                    // row.
                    var field = CachedFieldCollection.Item(fieldName);
                    _cachedFieldsByFieldName.Add(key, field);
                }
                return _cachedFieldsByFieldName[key];
            }
        }

        private Field GetCachedFieldByIndex(int index) {
            lock (this) {
                if (_cachedFieldsByIndex == null) {
                    _cachedFieldsByIndex = new Dictionary<int, Field>();
                }
                // The index cache is separate from the name cache, so the same column reached by
                // name and by index may be held twice.
                if (!_cachedFieldsByIndex.ContainsKey(index)) {
                    var field = CachedFieldCollection.Item(index);
                    _cachedFieldsByIndex.Add(index, field);
                }
                return _cachedFieldsByIndex[index];
            }
        }

        /// <summary>
        /// Clearing everything, including the row counter, keeps the caches tied to the inner
        /// recordset that is created next.
        /// </summary>
        private void ResetCache() {
            _cachedFieldsByFieldName = null;
            _cachedFieldsByIndex = null;
            _cachedfieldCollection = null;
            _cachedRecordCount = null;
            _cachedFieldsCount = null;
            _counter = 0;
        }

        [Obsolete("Please contact KLM if you see this message. Candidate to be internal")]
        public B1Recordset(Recordset recordset) {
            // The counter starts at 0, so a new wrapper reports BoF as true and EoF as true only
            // when the result is empty.
            ResetCache();
            _innerRecordset = recordset;
        }

        /// <summary>
        /// Runs B1SQL against the B1 DataBase
        /// </summary>
        /// <param name="sql">SQL command to use</param>
        /// <param name="options">Options as to the recordset returned</param>
        public B1Recordset(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var finalSQL = sql;
            lock (this) {
                try {
                    // Creating the recordset object is tried up to three times, with a 10 ms pause
                    // and a cache reset before each retry. A failure on the third attempt leaves
                    // this block.
                    try {
                        ResetCache();
                        _innerRecordset = (Recordset)Connection.SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                    } catch (Exception e) {

                        //Possible randome SAP instability - Try again
                        if (new FileOptionController(FileType.CreateDmpOnRecordsetException).IsFilePresent(new FileLocation[1])) {
                            Log.WriteDefaultLogEntry("SAP:INSTABILITY EXCEPTION (1): " + e, LogEntryType.Error);
                        }
                        try {
                            System.Threading.Thread.Sleep(10);
                            // The cache is cleared again before each retry so no field, count or
                            // counter from a failed attempt survives.
                            ResetCache();
                            _innerRecordset = (Recordset)Connection.SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                        } catch (Exception e2) {
                            //It seems that when B1 has a stack overflow error - that originate from the trigger thread - it does not properly inform the caller
                            if (new FileOptionController(FileType.CreateDmpOnRecordsetException).IsFilePresent(new FileLocation[1])) {
                                Log.WriteDefaultLogEntry("SAP:INSTABILITY EXCEPTION (2): " + e2, LogEntryType.Error);
                            }
                            System.Threading.Thread.Sleep(10);
                            ResetCache();
                            _innerRecordset = (Recordset)Connection.SboCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
                        }
                    }
                } catch (COMException e) {
                    //catch random sap exceptions
                    if (new FileOptionController(FileType.CreateDmpOnRecordsetException).IsFilePresent(new FileLocation[1])) {
                        Log.WriteDefaultLogEntry("SAP:INSTABILITY EXCEPTION (3): " + e, LogEntryType.Error);
                        // The message box is shown only when the option file is present, so
                        // without it users see only the wrapped exception.
                        Notification.MessageBox("SAP:INSTABILITY DETECTED. Please note the date and time of the message and send Eventlog to support");
                    }
                    throw new Exception(string.Format("Could not prepare recordset for SQL: {0} ({1})", sql, e.Message));
                }

                try {
                    // The SQL is converted only when all three hold: the connection is HANA, the
                    // caller left the Default option, and the query cache switch is on.
                    // NoConversion callers, such as the object generator, pass SQL that is already
                    // written for the backend.
                    if (Addon.IsHanaConnection && options != QueryParsingOptions.NoConversion && SaveInQueryCache) {
                        //If we are indeed running on a hana connection
                        //Check if this is actually query that have been deliberately converted to HANA previously
                        //if so, no need to convert it (again)
                        //put the query in the query cache
                        //and finally run the converted query
                        finalSQL = AddonLogic.Control.QueryCacheController.GetHanaFromTsql(finalSQL);
                        // sql is overwritten with the converted text so that the exception below
                        // reports the statement that was actually run.
                        sql = finalSQL; //just to make sure the log/exception messages represent the actual final executed query
                    }

                    //We dont need a retry here as we can actually catch the exceptions in debug (Unlike GetBusinessObject)
                    _innerRecordset.DoQuery(finalSQL);

                } catch (COMException e) {
                    throw new Exception(string.Format("Could not execute SQL: {0} ({1})", sql, e.Message));
                }
            }
        }

        /// <summary>
        /// Returns the inner SAPbobsCOM.Recordset
        /// </summary>
        /// <remarks>
        /// Every call returns a reference, i.e. MyB1Recordset.InnerRecordset.MoveNext() will not work as the
        /// next call to MyB1Recordset.InnerRecordset will still return the same reference/object.
        /// </remarks>
        public Recordset InnerRecordset {
            // The returned object is the same instance every time. Moving it directly bypasses the
            // counter used by EoF.
            get { return _innerRecordset; }
        }

        /// <summary>
        /// Returns the state of the InnerRecordset object if the recordset is after the last record
        /// </summary>
        public bool EoF {
            // End of data is judged by comparing the row counter kept by the Move methods with the
            // cached record count, not by asking the inner recordset. Any move made directly on
            // InnerRecordset leaves the counter behind, so EoF and BoF then no longer match the
            // row actually being read.
            get { return RecordCount == _counter; }
        }

        /// <summary>
        /// Returns the state of the InnerRecordset object if the recordset is before the first record.
        /// </summary>
        public bool BoF {
            get { return _counter == 0; }
        }

        /// <summary>
        /// Contains a SAPbobsCOM.Command object. Holds the command
        /// and parameters (if appropriate) that are to be executed
        /// at the server for SAPbobsCOM.Recordset.
        /// </summary>
        public Command Command {
            get {
                lock (this) {
                    return _innerRecordset.Command;
                }
            }
        }

        /// <summary>
        /// Contains the number of records.
        /// </summary>
        public int RecordCount {
            get {
                return CachedRecordCount;
            }
        }
        #region Navigation Methods

        public void MoveNext() {
            lock (this) {
                // The counter and the inner cursor must move together, since EoF and BoF read only
                // the counter.
                _counter++;
                _innerRecordset.MoveNext();
            }
        }

        public void MovePrevious() {
            lock (this) {
                _counter--;
                _innerRecordset.MovePrevious();
            }
        }

        public void MoveFirst() {
            lock (this) {
                // MoveFirst resets the counter to 0, so BoF is true again afterwards.
                _counter = 0;
                _innerRecordset.MoveFirst();
            }
        }

        public void MoveLast() {
            lock (this) {
                // After MoveLast the counter points at the last row, so EoF stays false unless the
                // result is empty.
                _counter = Math.Max(0, RecordCount - 1);
                _innerRecordset.MoveLast();
            }
        }

        #endregion

        #region XML Methods

        /// <summary>
        /// Retrieves data from the recordset in the form of an XML string.
        /// </summary>
        /// <returns>XML string</returns>
        public string GetAsXml() {
            lock (this) {
                return _innerRecordset.GetAsXML();
            }
        }

        /// <summary>
        /// Saves the Recordset object's data to an XML file.
        /// </summary>
        public void SaveToFile(string fileName) {
            lock (this) {
                _innerRecordset.SaveToFile(fileName);
            }
        }

        /// <summary>
        /// Saves the Recordset object's data as an XML file.
        /// </summary>
        public void SaveXml(ref string fileName) {
            lock (this) {
                _innerRecordset.SaveXML(ref fileName);
            }
        }
        #endregion

        /// <summary>
        /// Helper method for doing a simple query on the built in connection object
        /// </summary>
        /// <param name="sql">The SQL to execute</param>
        /// <param name="options">Optional option parameters (optional)</param>
        /// <returns>The B1 resultset object</returns>
        public static B1Recordset DoQuery(StringBuilder sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            return DoQuery(sql.ToString(), options);
        }

        /// <summary>
        /// Helper method for doing a simple query on the built in connection object
        /// </summary>
        /// <param name="sql">The SQL to execute</param>
        /// <param name="options">Optional option parameters (optional)</param>
        /// <returns>The B1 resultset object</returns>
        public static B1Recordset DoQuery(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            lock (new object()) {
                try {
                    var recordSet = new B1Recordset(sql, options);
                    return recordSet;
                } catch (COMException e) {
                    // Only a COMException is wrapped here, with the SQL text included. Exceptions
                    // already wrapped by the constructor pass through unchanged.
                    throw new Exception(string.Format("Could not execute SQL: {0} ({1})", sql, e.Message));
                }
            }
        }

        /// <summary>
        /// Gets the total number of the fields in the Recordset object.
        /// </summary>
        public int FieldsCount {
            get {
                return CachedFieldsCount;
            }
        }

        /// <summary>
        /// Returns the current enumeration of the recordset
        /// </summary>
        public B1RecordsetEnumearble Rows {
            get {
                // The enumerable wraps this same instance, so iterating it shares the wrapper's
                // current position.
                var e = new B1RecordsetEnumearble(this);
                return e;
            }
        }


        /// <summary>
        /// Returns the internal B1 Recordsets collection of fields
        /// </summary>
        public Field this[string fieldName] {
            get {
                var field = GetCachedFieldByFieldName(fieldName);
                return field;
            }
        }

        /// <summary>
        /// Returns the internal B1 Recordsets collection of fields
        /// </summary>
        public Field this[int index] {
            get {
                var field = GetCachedFieldByIndex(index);
                return field;
            }
        }

        #region Helper methods

        /// <summary>
        /// Helper method that retrieves given name from value
        /// <remarks>
        /// Retrieves the actual Name value from a joined (Master table , userdefined table)
        /// </remarks>
        /// </summary>
        /// <param name="value">The value from where to get name from</param>
        /// <param name="objectType">The kind of object the value holds (i.e. employee / partner etc.)</param>
        /// <param name="language">The present user language</param>
        /// <returns>The name value (as specified in the object type)</returns>
        [Obsolete("20110905: Candidate for deletion - Contact KLM if you see this message")]
        public static object GetNameFromValue(object value, ObjectValueTypes objectType, SAPbouiCOM.BoLanguages language) {
            lock (new object()) {
                switch (objectType) {
                    case ObjectValueTypes.BusinesspartnerType:
                        // Values other than the three listed card types give an empty string
                        // rather than null.
                        switch (value.ToString()) {
                            case "cCustomer":
                                if (language == SAPbouiCOM.BoLanguages.ln_Danish) {
                                    return "Kunde";
                                }
                                return "Customer";

                            case "cSupplier":
                                if (language == SAPbouiCOM.BoLanguages.ln_Danish) {
                                    return "Leverandør";
                                }
                                return "Supplier";

                            case "cLid":
                                if (language == SAPbouiCOM.BoLanguages.ln_Danish) {
                                    return "Kundeemne";
                                }
                                return "Lead";

                            default:
                                return string.Empty;
                        }
                    case ObjectValueTypes.BusinesspartnerGroup:
                        // Text codes are quoted with single quotes doubled. Numeric codes go
                        // through Convert.ToInt32, so a non-numeric value throws before any query
                        // runs.
                        return GetStringValueFromSQL("SELECT GroupName FROM OCRG WHERE GroupCode='" + Convert.ToString(value).Replace("'", "''") + "'");
                    case ObjectValueTypes.SalesEmployee:
                        return GetStringValueFromSQL("SELECT SlpName FROM OSLP WHERE SlpCode=" + Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    case ObjectValueTypes.ShippingType:
                        return GetStringValueFromSQL("SELECT TrnspName FROM OSHP WHERE TrnspCode=" + Convert.ToInt32(value, CultureInfo.InvariantCulture));
                    case ObjectValueTypes.Indicator:
                        return GetStringValueFromSQL("SELECT Name FROM OIDC WHERE Code='" + Convert.ToString(value).Replace("'", "''") + "'");
                    case ObjectValueTypes.Project:
                        return GetStringValueFromSQL("SELECT PrjName FROM OPRJ WHERE PrjCode='" + Convert.ToString(value).Replace("'", "''") + "'");
                    default:
                        // Object types not listed return null, whereas unknown card types above
                        // return an empty string.
                        return null;
                }
            }
        }
        #endregion

      

        #region SQL Execution Helpers

        /// <summary>
        /// Executes the specified SQL and returns an IEnumerable of objects containing the field values
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private static IEnumerable<object> GetArrayAsObjects(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            lock (new object()) {
                B1Recordset recordSet = null;
                try {
                    recordSet = DoQuery(sql, options);
                    if (recordSet.RecordCount != 0) {
                        var returnArray = new object[recordSet.RecordCount];
                        int currentIndex = 0;
                        // The first column's Field is taken once before the loop. Each pass reads
                        // its Value after MoveNext has moved to the next row, so one Field serves
                        // all rows.
                        Field f = recordSet[0];
                        while (!recordSet.EoF) {
                            returnArray[currentIndex] = f.Value;
                            recordSet.MoveNext();
                            currentIndex++;
                        }
                        return returnArray;
                    }
                    // A query with no rows gives an empty array rather than null, so the
                    // conversion helpers return empty arrays too.
                    return new string[0];
                } finally {
                    recordSet = null;
                    GC.Collect(); //Do this because for some reason this might not be properly released
                }
            }
        }

        /// <summary>
        /// Executes the specified SQL and returns an array of strings containing the field values
        /// (Warning: The records count might be high)
        /// </summary>
        /// <param name="sql">SQL code</param>
        /// <returns>Returns a collection of string as the object[]</returns>
        public static string[] GetArrayAsStrings(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var o = GetArrayAsObjects(sql, options);
            // Each value is turned into text with ToString, using whatever form the field value
            // has.
            return o.Select(x => x.ToString()).ToArray();
        }

        ///<summary>
        ///Executes the specified SQL and returns an array of integers containing the field values
        ///(Warning: The records count might be high)
        ///</summary>
        /// <remarks>If the string value is empty - it will be converted to a 0</remarks>
        ///<param name="sql">SQL code</param>
        ///<returns>Returns a collection of integers</returns>
        public static int[] GetArrayAsIntegers(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            //convert from objects to string array to integer array
            return GetArrayAsObjects(sql, options)
                .Select(x => x.ToString() != string.Empty ? Convert.ToInt32(x, CultureInfo.InvariantCulture) : 0)
                .ToArray();
        }

        ///<summary>
        ///Executes the specified SQL and returns an array of doubles containing the field values
        ///(Warning: The records count might be high)
        ///</summary>
        /// <remarks>If the string value is empty - it will be converted to a 0</remarks>
        ///<param name="sql">SQL code</param>
        ///<returns>Returns a collection of doubles</returns>
        public static double[] GetArrayAsDoubles(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            //convert from objects to string array to double array
            return GetArrayAsObjects(sql, options)
                .Select(x => x.ToString() != string.Empty ? Convert.ToDouble(x, CultureInfo.InvariantCulture) : 0)
                .ToArray();
        }

        /// <summary>
        /// Returns the value of the given field in the current record (an empty string after the last record)
        /// </summary>
        /// <param name="fieldName">The name of the field</param>
        /// <returns>The field value</returns>
        internal object GetValueAsObject(string fieldName) {
            lock (this) {
                try {
                    // Past the last row an empty string is returned instead of touching the inner
                    // recordset. The typed getters then turn it into 0, false or
                    // DateTime.MinValue.
                    return !EoF ? GetCachedFieldByFieldName(fieldName).Value : string.Empty;
                } catch (COMException e) {
                    throw new Exception(string.Format("Error getting fieldname {0} ({1})", fieldName, e.Message));
                }
            }
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a string
        /// </summary>
        public string GetValueAsString(string fieldName) {
            return GetValueAsObject(fieldName).ToString();
        }

        /// <summary>
        /// Returns true if the value of the given field in the current record is Y
        /// </summary>
        public bool GetValueAsBoolean(string fieldName) {
            // The check is case-insensitive, so "y" and "Y" give true. Anything else, including an
            // empty value, gives false.
            return GetValueAsObject(fieldName).ToString().ToUpperInvariant() == "Y";
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a DateTime value
        /// </summary>
        public DateTime GetValueAsDateTime(string fieldName) {
            var val = GetValueAsObject(fieldName);
            if (!string.IsNullOrEmpty(val.ToString())) {
                return Convert.ToDateTime(val, CultureInfo.InvariantCulture);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a DateTime value
        /// (the B1 empty date 1899-12-30 is returned as DateTime.MinValue)
        /// </summary>
        public DateTime GetValueAsDateTimeEx(string fieldName) {
            var val = GetValueAsObject(fieldName);
            if (string.IsNullOrEmpty(val.ToString())) {
                return DateTime.MinValue;
            }
            DateTime dtVal = Convert.ToDateTime(val, CultureInfo.InvariantCulture);
            // The B1 empty date is mapped to MinValue so callers test one sentinel. For example, a
            // stored 1899-12-30 comes back as 0001-01-01.
            if (dtVal == new DateTime(1899, 12, 30)) {
                dtVal = DateTime.MinValue;
            }
            return dtVal;
        }

        /// <summary>
        /// Returns the value of the given field in the current record as an integer value
        /// </summary>
        public int GetValueAsInteger(string fieldName) {
            var val = GetValueAsObject(fieldName);
            if (!string.IsNullOrEmpty(val.ToString())) {
                return Convert.ToInt32(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a double value
        /// </summary>
        public double GetValueAsDouble(string fieldName) {
            var val = GetValueAsObject(fieldName);
            if (!string.IsNullOrEmpty(val.ToString())) {
                return Convert.ToDouble(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a decimal value
        /// </summary>
        public decimal GetValueAsDecimal(string fieldName) {
            // The value goes through double first, so a decimal column is limited to double
            // precision. An empty value gives 0m.
            return Convert.ToDecimal(GetValueAsDouble(fieldName), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the value of the given field in the current record as a B1Time value
        /// </summary>
        public B1Time GetValueAsB1Time(string fieldName) {
            // Short times are padded to four digits before B1Time parses them. For example, 930
            // becomes "0930" and 5 becomes "0005".
            return new B1Time(GetValueAsString(fieldName).PadLeft(4, '0'));
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as an object.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        private static object GetObjectValueFromSql(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            lock (new object()) {
                B1Recordset recordSet = null;
                try {
                    recordSet = DoQuery(sql, options);
                    // Because EoF is counter-based, a query returning no rows has RecordCount 0
                    // and counter 0, so EoF is true and an empty string is returned.
                    if (recordSet.EoF) {
                        //if not found, return an empty string
                        return string.Empty;
                    }
                    return recordSet[0].Value;
                } finally {
                    recordSet = null;
                    GC.Collect(); //Do this because for some reason this might not be properly released
                }
            }
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as a string.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static string GetStringValueFromSQL(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetObjectValueFromSql(sql, options);
            return val.ToString();
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as a B1Time value.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static B1Time GetB1TimeValueFromSql(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetStringValueFromSQL(sql, options);
            if (!string.IsNullOrEmpty(val)) {
                // The same four-digit padding applies here. An empty result gives 00:00.
                return new B1Time(val.PadLeft(4, '0'));
            }
            return new B1Time(0, 0);
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as an integer value.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static int GetIntegerValueFromSQL(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetObjectValueFromSql(sql, options);
            if (!string.IsNullOrEmpty(val.ToString())) {
                return Convert.ToInt32(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as a double value.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static double GetDoubleValueFromSQL(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetObjectValueFromSql(sql, options);
            if (!string.IsNullOrEmpty(val.ToString())) {
                return Convert.ToDouble(val, CultureInfo.InvariantCulture);
            }
            return 0;
        }

        /// <summary>
        /// Runs a SQL statement, and returns the first value as a DateTime value.
        /// </summary>
        /// <param name="sql"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeValueFromSQL(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetObjectValueFromSql(sql, options);
            if (!string.IsNullOrEmpty(val.ToString())) {
                // No culture is passed here, so string values are parsed with the current thread
                // culture, unlike GetValueAsDateTime.
                return Convert.ToDateTime(val);
            }
            return DateTime.MinValue;
        }


        /// <summary>
        /// Runs a SQL statement, and returns the first value as a DateTime value.
        /// </summary>
        /// <param name="sql"></param>
        /// <param name="options"></param>
        /// <returns></returns>
        public static DateTime GetDateTimeValueFromSQLEx(string sql, QueryParsingOptions options = QueryParsingOptions.Default) {
            var val = GetObjectValueFromSql(sql, options);
            if (string.IsNullOrEmpty(val.ToString())) {
                return DateTime.MinValue;
            }
            // As in GetValueAsDateTimeEx, 1899-12-30 is returned as DateTime.MinValue.
            DateTime dtVal = Convert.ToDateTime(val);
            if (dtVal == new DateTime(1899, 12, 30)) {
                dtVal = DateTime.MinValue;
            }
            return dtVal;
        }

        /// <summary>
        /// Returns the next numeric code of a user table (the table must be written [@TABLENAME])
        /// </summary>
        /// <param name="userTable">The user table</param>
        /// <returns>The next free numeric code</returns>
        public static int GetNextAutoCode(string userTable) {
            // The check is literal and case-sensitive. "[@MYTABLE]" passes, while "@MYTABLE" or
            // "MYTABLE" throws before any query runs.
            if (!userTable.StartsWith("[@")) {
                throw new Exception("When calling getNextAutoCode the table must be written [@TABLENAME]: " + userTable);
            }
            // On HANA every Code is read and parsed client-side instead of using MAX in SQL, so
            // cost grows with table size.
            if (Addon.IsHanaConnection) {
                return GetNextAutoCodeWithNameTakenIntoAccountHana(userTable);
            }
            // Non-numeric codes are excluded by ISNUMERIC before the cast. For example, codes "1",
            // "7" and "X" give 8.
            return GetIntegerValueFromSQL(string.Format("SELECT MAX(CAST(code AS INT))+1 as nextcode FROM {0} WHERE ISNUMERIC(Code)=1", userTable));
        }

        private static int GetNextAutoCodeWithNameTakenIntoAccountHana(string userTable) {
            return GetHighestNumberFromStringArray(GetArrayAsStrings(string.Format("SELECT Code FROM {0}", userTable)));
        }

        /// <summary>
        /// Codes that int.TryParse rejects are ignored and the maximum starts at 0. For example,
        /// {"3", "0007", "A1"} gives 8, and an empty table gives 1.
        /// </summary>
        private static int GetHighestNumberFromStringArray(string[] stringNumbers) {
            int highest = 0;
            foreach (var stringNumber in stringNumbers) {
                int number;
                if (int.TryParse(stringNumber, out number) && number > highest) {
                    highest = number;
                }
            }
            highest++;
            return highest;
        }

        /// <summary>
        /// Returns the next numeric code of a user table padded with leading zeroes
        /// </summary>
        public static string GetNextAutoCodeWithLeadingZeroes(string userTable) {
            return AddZeroesToNextCode(GetNextAutoCode(userTable));
        }

        /// <summary>
        /// Pads the code with leading zeroes to a length of 8
        /// </summary>
        public static string AddZeroesToNextCode(int nextCode) {
            // The value is padded to at least eight characters but not cut. For example, 42
            // becomes "00000042", while 123456789 stays nine digits.
            return nextCode.ToString().PadLeft(8, '0');
        }
        #endregion

        /// <summary>
        /// Browsers hand back the raw inner Recordset; the B1Recordset wrapper and its row counter
        /// are not kept.
        /// </summary>
        public struct Browsers {
            /// <summary>
            /// A Recordset containing the available warehouse codes
            /// </summary>
            public static Recordset Warehouses {
                get {
                    var recordSet = new B1BOB().GetWareHouseList();
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available employee codes
            /// </summary>
            public static Recordset Employees {
                get {
                    var recordSet = DoQuery("SELECT empId FROM OHEM");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available item group codes
            /// </summary>
            public static Recordset Itemgroups {
                get {
                    var recordSet = DoQuery("SELECT ItmsGrpCod FROM OITB");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available payment term codes
            /// </summary>
            public static Recordset PaymentTerms {
                get {
                    var recordSet = DoQuery("SELECT GroupNum FROM OCTG");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available items from the master list
            /// </summary>
            public static Recordset Items {
                get {
                    var recordSet = new B1BOB().GetItemList();
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available business partners from the master list
            /// </summary>
            public static Recordset BusinessPartners {
                get {
                    var recordSet = DoQuery("SELECT CardCode, CardName, CardType FROM OCRD");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available business partners from the master list
            /// </summary>
            public static Recordset GetBusinessPartners(BoCardTypes fpType) {
                var recordSet = new B1BOB().GetBpList(fpType);
                return recordSet.InnerRecordset;
            }

            /// <summary>
            /// A Recordset containing the available GL account codes
            /// </summary>
            public static Recordset GlAccounts {
                get {
                    var recordSet = DoQuery("SELECT AcctCode FROM OACT");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the available users from the master list
            /// </summary>
            public static Recordset Users {
                get {
                    var recordSet = new B1BOB().GetUserList();
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the pricelist from the master list
            /// </summary>
            public static Recordset Pricelists {
                get {
                    var recordSet = DoQuery("SELECT ListNum FROM OPLN");
                    return recordSet.InnerRecordset;
                }
            }

            /// <summary>
            /// A Recordset containing the user query groups from the master list
            /// </summary>
            public static Recordset QueryGroups {
                get {
                    var recordSet = DoQuery("SELECT CategoryId FROM OQCN");
                    return recordSet.InnerRecordset;
                }
            }
        }

        /// <summary>
        /// Class containing helper methods for getting common SAP available lists from the SAP system
        /// </summary>
        public struct Lists {

            /// <summary>
            /// Recordset with Length and Width Units of Measure
            /// </summary>
            public static B1Recordset LengthAndWidthUoM {
                get { return DoQuery(string.Format("SELECT UnitCode AS Code, UnitName AS Name FROM {0} ORDER BY UnitCode", "OLGT")); }
            }

            /// <summary>
            /// Recordset with Weight Units of Measure
            /// </summary>
            public static B1Recordset WeightUoM {
                get { return DoQuery(string.Format("SELECT UnitCode AS Code, UnitName AS Name FROM {0} ORDER BY UnitCode", "OWGT")); }
            }

            public static B1Recordset InventoryCycles {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OCYC")); }
            }

            /// <summary>
            /// Recordset with Price lists
            /// </summary>
            public static B1Recordset Pricelists {
                get { return DoQuery(string.Format("SELECT ListNum AS Code, ListName AS Name FROM {0}", "OPLN")); }
            }

            /// <summary>
            /// Recordset with Territories
            /// </summary>
            public static B1Recordset Territories {
                get { return DoQuery(string.Format("SELECT territryID AS Code, descript AS Name FROM {0} ORDER BY territryID", "OTER")); }
            }

            /// <summary>
            /// Recordset with Customs Groups
            /// </summary>
            public static B1Recordset CustomsGroups {
                get { return DoQuery(string.Format("SELECT CstGrpCode AS Code, CstGrpName AS Name FROM {0} ORDER BY CstGrpCode", "OARG")); }
            }

            /// <summary>
            /// Recordset with Business Partners properties
            /// <remarks>
            /// Should pass param with GroupCode
            /// </remarks>
            /// </summary>
            public static B1Recordset BpProperties {
                get { return DoQuery(string.Format("SELECT GroupCode AS Code, GroupName AS Name FROM {0} ORDER BY GroupCode", "OCQG")); }
            }

            /// <summary>
            /// Recordset with Item properties
            /// </summary>
            public static B1Recordset ItemProperties {
                get { return DoQuery(string.Format("SELECT ItmsTypCod AS Code, ItmsGrpNam AS Name FROM {0} ORDER BY ItmsTypCod", "OITG")); }
            }

            /// <summary>
            /// Recordset with User Query Groups
            /// <remarks>
            /// Query Categories
            /// </remarks>
            /// </summary>
            public static B1Recordset UserQueryGroups {
                get { return DoQuery(string.Format("SELECT CategoryId AS Code, CatName AS Name FROM {0}", "OQCN")); }
            }

            /// <summary>
            /// Recordset with Holidays
            /// </summary>
            public static B1Recordset Holidays {
                get { return DoQuery(string.Format("SELECT HldCode AS Code, HldCode AS Name FROM {0}", "OHLD")); }
            }

            /// <summary>
            /// Recordset with Dunning Terms
            /// </summary>
            public static B1Recordset DunningTerms {
                get { return DoQuery(string.Format("SELECT TermCode AS Code, TermName AS Name FROM {0}", "ODUT")); }
            }

            /// <summary>
            /// Recordset with GL Accounts
            /// </summary>
            public static B1Recordset GlAccounts {
                get { return DoQuery(string.Format("SELECT AcctCode AS Code, AcctName AS Name FROM {0}", "OACT")); }
            }

            /// <summary>
            /// Recordset with Countries Code and Name
            /// </summary>
            public static B1Recordset Countries {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OCRY")); }
            }

            /// <summary>
            /// Recordset with Business Partners Code and Name
            /// </summary>
            public static B1Recordset BusinessPartners {
                get { return DoQuery(string.Format("SELECT CardCode AS Code, CardName AS Name FROM {0}", "OCRD")); }
            }

            /// <summary>
            /// Recordset with Customers Code and Name
            /// </summary>
            public static B1Recordset Customers {
                get { return DoQuery(string.Format("SELECT CardCode AS Code, CardName AS Name FROM {0} WHERE CardType='C'", "OCRD")); }
            }

            /// <summary>
            /// Recordset with Suppliers Code and Name
            /// </summary>
            public static B1Recordset Suppliers {
                get { return DoQuery(string.Format("SELECT CardCode AS Code, CardName AS Name FROM {0} WHERE CardType='S'", "OCRD")); }
            }

            /// <summary>
            /// Recordset with Leads Code and Name
            /// </summary>
            public static B1Recordset Leads {
                get { return DoQuery(string.Format("SELECT CardCode AS Code, CardName AS Name FROM {0} WHERE CardType='L'", "OCRD")); }
            }

            /// <summary>
            /// Recordset with Items Code and Name
            /// </summary>
            public static B1Recordset Items {
                get { return DoQuery(string.Format("SELECT ItemCode AS Code, ItemName AS Name FROM {0}", "OITM")); }
            }

            /// <summary>
            /// Recordset with Item Groups Code and Name
            /// </summary>
            public static B1Recordset ItemGroups {
                get { return DoQuery(string.Format("SELECT ItmsGrpCod AS Code, ItmsGrpNam AS Name FROM {0}", "OITB")); }
            }

            /// <summary>
            /// Recordset with Payment Terms Code and Name
            /// </summary>
            public static B1Recordset PaymentTerms {
                get { return DoQuery(string.Format("SELECT GroupNum AS Code, PymntGroup AS Name FROM {0}", "OCTG")); }
            }

            /// <summary>
            /// Recordset with Currency Code and Name
            /// </summary>
            public static B1Recordset Currencies {
                get { return DoQuery(string.Format("SELECT CurrCode AS Code, CurrName AS Name FROM {0}", "OCRN")); }
            }

            /// <summary>
            /// Recordset with Sales Employees Code and Name
            /// </summary>
            public static B1Recordset SalesEmployees {
                get { return DoQuery(string.Format("SELECT SlpCode AS Code, SlpName AS Name FROM {0} ORDER BY SlpCode", "OSLP")); }
            }

            /// <summary>
            /// Recordset with Business Partners Groups Code and Name
            /// </summary>
            public static B1Recordset BusinessPartnerGroups {
                get { return DoQuery(string.Format("SELECT GroupCode AS Code, GroupName AS Name FROM {0}", "OCRG")); }
            }

            /// <summary>
            /// Recordset with Customer Groups Code and Name
            /// </summary>
            public static B1Recordset CustomerGroups {
                get { return DoQuery(string.Format("SELECT GroupCode AS Code, GroupName AS Name FROM {0} WHERE GroupType='C'", "OCRG")); }
            }

            /// <summary>
            /// Recordset with Supplier Groups Code and Name
            /// </summary>
            public static B1Recordset SupplierGroups {
                get { return DoQuery(string.Format("SELECT GroupCode AS Code, GroupName AS Name FROM {0} WHERE GroupType='S'", "OCRG")); }
            }

            /// <summary>
            /// Recordset with Business Partner Priorities Code and Name
            /// </summary>
            public static B1Recordset BpPriorities {
                get { return DoQuery(string.Format("SELECT PrioCode AS Code, PrioDesc AS Name FROM {0}", "OBPP")); }
            }

            /// <summary>
            /// Recordset with Tax Group for EU Code and Name
            /// </summary>
            public static B1Recordset TaxGroupsEu {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OVTG")); }
            }

            /// <summary>
            /// Recordset with Languages Code and Name
            /// </summary>
            public static B1Recordset Languages {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OLNG")); }
            }

            /// <summary>
            /// Recordset with Mauufacturers Code and Name
            /// </summary>
            public static B1Recordset Manufacturers {
                get { return DoQuery(string.Format("SELECT FirmCode AS Code, FirmName AS Name FROM {0}", "OMRC")); }
            }

            /// <summary>
            /// Recordset with Tax Groups for Sales Code and Name
            /// </summary>
            public static B1Recordset TaxGroupsSales {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0} WHERE Category='O'", "OVTG")); }
            }

            /// <summary>
            /// Recordset with Tax Groups for Sales US (Sales Tax Code) Code and Name
            /// </summary>
            public static B1Recordset TaxGroupsSalesUs {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0} WHERE ValidForAR='Y'", "OSTC")); }
            }

            /// <summary>
            /// Recordset with Tax Groups for Purchase Code and Name
            /// </summary>
            public static B1Recordset TaxGroupsPurchase {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0} WHERE Category='I'", "OVTG")); }
            }

            /// <summary>
            /// Recordset with Journal Entry Series Code and Name
            /// </summary>
            public static B1Recordset JournalEntrySeries {
                get { return DoQuery("SELECT Series AS Code, SeriesName AS Name FROM NNM1 WHERE ObjectCode='30' ORDER BY Series"); }
            }

            /// <summary>
            /// Recordset with Projects Code and Name
            /// </summary>
            public static B1Recordset Projects {
                get { return DoQuery(string.Format("SELECT PrjCode AS Code, PrjName AS Name FROM {0}", "OPRJ")); }
            }

            /// <summary>
            /// Recordset with Distribution Rules Code and Name
            /// </summary>
            public static B1Recordset DistributionRules {
                get { return DoQuery(string.Format("SELECT OcrCode AS Code, OcrName AS Name FROM {0}", "OOCR")); }
            }

            /// <summary>
            /// Recordset with Shipping Types Code and Name
            /// </summary>
            public static B1Recordset ShippingTypes {
                get { return DoQuery(string.Format("SELECT TrnspCode AS Code, TrnspName AS Name FROM {0}", "OSHP")); }
            }

            /// <summary>
            /// Recordset with Factoring Indicators Code and Name
            /// </summary>
            public static B1Recordset FactoringIndicators {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OIDC")); }
            }

            /// <summary>
            /// Recordset with Payment Methods Code and Name
            /// </summary>
            public static B1Recordset PaymentMethods {
                // These payment method queries keep their original column names instead of the
                // Code and Name aliases used by most lists.
                get { return DoQuery("SELECT PayMethCod, Descript FROM OPYM"); }
            }

            /// <summary>
            /// Recordset with Payment Methods Incoming Code and Name
            /// </summary>
            public static B1Recordset PaymentMethodsIn {
                get { return DoQuery("SELECT PayMethCod, Descript FROM OPYM WHERE Type='I'"); }
            }

            /// <summary>
            /// Recordset with Payment Methods Outgoing Code and Name
            /// </summary>
            public static B1Recordset PaymentMethodsOut {
                get { return DoQuery("SELECT PayMethCod, Descript FROM OPYM WHERE Type='O'"); }
            }

            /// <summary>
            /// Recordset with Activity Types Code and Name
            /// </summary>
            public static B1Recordset ActivityTypes {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OCLT")); }
            }

            /// <summary>
            /// Recordset with Activity Assigned To  
            /// not in super
            /// </summary>
            public static B1Recordset ActivityAssignedTo {
                // Users in group '99' are left out of this list.
                get { return DoQuery(string.Format("SELECT T0.INTERNAL_K, T0.U_NAME FROM {0} T0 WHERE T0.GROUPS!='99'", "OUSR")); }
            }

            /// <summary>
            /// Recordset with Employee Departments Code and Name
            /// </summary>
            public static B1Recordset EmployeeDepartments {
                get { return DoQuery(string.Format("SELECT Code, Name FROM {0}", "OUDP")); }
            }

            /// <summary>
            /// Recordset with Employee Termination Reason Code and Name
            /// </summary>
            public static B1Recordset EmployeeTerminationReason {
                get { return DoQuery(string.Format("SELECT reasonID AS Code, name AS Name FROM {0}", "OHTR")); }
            }

            /// <summary>
            /// Recordset with Employee Branches Code and Name
            /// </summary>
            public static B1Recordset EmployeeBranches {
                get { return DoQuery(string.Format("SELECT Code, Name  FROM {0}", "OUBR")); }
            }

            /// <summary>
            /// Recordset with Employee Roles Code and Name
            /// </summary>
            public static B1Recordset EmployeeRoles {
                get { return DoQuery(string.Format("SELECT typeID AS Code, name AS Name FROM {0} ORDER BY name", "OHTY")); }
            }

            /// <summary>
            /// Recordset with Employee Teams Code and Name
            /// </summary>
            public static B1Recordset EmployeeTeams {
                get { return DoQuery(string.Format("SELECT teamID AS Code, name AS Name FROM {0} ORDER BY name", "OHTM")); }
            }

            /// <summary>
            /// Recordset with Employee Position Code and Name
            /// </summary>
            public static B1Recordset EmployeePosition {
                get { return DoQuery(string.Format("SELECT posID AS Code, name AS Name FROM {0}", "OHPS")); }
            }

            /// <summary>
            /// Recordset with Employee Statuses Code and Name
            /// </summary>
            public static B1Recordset EmployeeStatus {
                get { return DoQuery(string.Format("SELECT statusID AS Code, name AS Name FROM {0}", "OHST")); }
            }

            /// <summary>
            /// Recordset with Employee Education Types Code and Name
            /// </summary>
            public static B1Recordset EmployeeEducationType {
                get { return DoQuery(string.Format("SELECT edType AS Code, name AS Name FROM {0}", "OHED")); }
            }

            /// <summary>
            /// Recordset with Budget Distribution Methods Code and Name
            /// </summary>
            public static B1Recordset BudgetDistributionMethods {
                get { return DoQuery(string.Format("SELECT BgdCode AS Code, BgdName AS Name FROM {0} Order BY BgdCode ", "OBGD")); }
            }

            /// <summary>
            /// Recordset with Users Code and Name
            /// </summary>
            public static B1Recordset Users {
                get { return DoQuery(string.Format("SELECT USER_CODE AS Code, U_NAME AS Name FROM {0} Order BY U_NAME", "OUSR")); }
            }

            /// <summary>
            /// Recordset with Warehouses Code and Name
            /// </summary>
            public static B1Recordset Warehouses {
                get { return DoQuery(string.Format("SELECT WhsCode AS Code, WhsName AS Name FROM {0}", "OWHS")); }
            }

            /// <summary>
            /// Recordset with Freight Code and Name
            /// </summary>
            public static B1Recordset Freight {
                get { return DoQuery(string.Format("SELECT ExpnsCode AS Code, ExpnsName AS Name FROM {0}", "OEXD")); }
            }
        }

        #region Business object B1Recordset conversion

        /// <summary>
        /// Class for generating an object setup containing a recordset
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public static class ObjectGenerator<T> where T : IB1Object, new() {
            /// <summary>
            /// Only the first matching record is returned. When no record matches, default(T) is
            /// returned.
            /// </summary>
            public static T GetUserTableRecord(string code) {
                if (Addon.IsHanaConnection) {
                    // Identifier quoting differs by backend: double quotes on HANA, square
                    // brackets otherwise. Single quotes in the code are doubled in both cases.
                    return GetUserTableRecords(string.Format(" WHERE \"Code\" = N'{0}' ", code.Replace("'", "''"))).FirstOrDefault();
                } else {
                    return GetUserTableRecords(string.Format(" WHERE [Code] = N'{0}' ", code.Replace("'", "''"))).FirstOrDefault();
                }
            }

            public static List<T> GetRecords() {
                return GetUserTableRecords(null);
            }

            public static List<T> GetRecords(string whereCondition) {
                return GetUserTableRecords(whereCondition);
            }

            public static List<T> GetRecords(string whereCondition, List<B1RecordsetCommandParameter> parameters) {
                return GetUserTableRecords(whereCondition, parameters);
            }

            private static List<T> GetUserTableRecords(string whereCondition) {
                return GetUserTableRecords(whereCondition, null);
            }

            private static List<T> GetUserTableRecords(string whereCondition, List<B1RecordsetCommandParameter> parameters) {
                var returnList = new Dictionary<string, object>();
                var data = new T();
                // This check repeats the IB1Object constraint on T at run time and fails before
                // any query is built.
                if (!(data is IB1Object)) {
                    throw new Exception("T does not have the correct interface implementation");
                }
                //Find the class information
                var classInformation = ObjectGeneratorHelper.GetInformationFromClassAttribute(typeof(T), B1ClassIdentifierType.Table);

                //Header
                //Find the field - and map them into a temporary object
                var headerPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.Field);
                var headerSubLinesProperityMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(typeof(T));
                var headerSubObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(typeof(T));

                // When T has no mapped fields or sub-objects, no query runs and an empty list is
                // returned.
                if (headerPropertyMap.Count > 0 || headerSubObjects.Count > 0) {
                    //Build the sql
                    var sql = ObjectGeneratorHelper.BuildHeaderSql(whereCondition, headerPropertyMap, classInformation, headerSubObjects);

                    if (parameters != null) {
                        var cmd = new B1RecordsetCommand(sql) { Parameters = parameters };
                        // With parameters, the SQL handed to the mapper is the text produced by
                        // the command from the built SQL and the parameters.
                        B1RecordSetObjectGeneratorHelper.MapHeaderIntoRecords(typeof(T), cmd.GetSqlToExecute(), headerPropertyMap, headerSubLinesProperityMap, returnList, headerSubObjects);
                    } else {
                        B1RecordSetObjectGeneratorHelper.MapHeaderIntoRecords(typeof(T), sql, headerPropertyMap, headerSubLinesProperityMap, returnList, headerSubObjects);
                    }
                }
                //Lines

                if (headerSubLinesProperityMap.Count > 0 && returnList.Count > 0) {
                    //continue to find the lines
                    B1RecordSetObjectGeneratorHelper.CollectSubTableData(headerSubLinesProperityMap, returnList);
                }
                // Records are returned from the dictionary values, keyed by upper-cased header uid
                // or by Guid.
                return returnList.Values.Select(x => (T)x).ToList();
            }

            public static List<T> GetRecordsFromQuery(B1RecordsetCommand command) {
               return GetRecordsFromQuery(command.GetSqlToExecute().ToString());
            }

            public static List<T> GetRecordsFromQuery(string sql) {
                var returnList = new Dictionary<string, object>();
                var data = new T();
                if (!(data is IB1Object)) {
                    throw new Exception("T does not have the correct interface implementation");
                }

                //Header
                //Find the field - and map them into a temporary object
                var headerPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(typeof(T), B1PropertyIdentifierType.Field);
                var headerSubLinesProperityMap = ObjectGeneratorHelper.GetB1PropertySubTableMap(typeof(T));
                var headerSubObjects = ObjectGeneratorHelper.GetB1PropertySubObjectMap(typeof(T));
                // Here the caller's SQL is used as is. Its columns must carry the names the
                // property map expects, or the field lookup fails.
                if (headerPropertyMap.Count > 0 || headerSubObjects.Count > 0) {
                    B1RecordSetObjectGeneratorHelper.MapHeaderIntoRecords(typeof(T), new StringBuilder(sql), headerPropertyMap, headerSubLinesProperityMap, returnList, headerSubObjects);
                }

                //Lines
                if (headerSubLinesProperityMap.Count > 0 && returnList.Count > 0) {
                    //continue to find the lines
                    B1RecordSetObjectGeneratorHelper.CollectSubTableData(headerSubLinesProperityMap, returnList);
                }
                return returnList.Values.Select(x => (T)x).ToList();
            }
        }

        internal static class B1RecordSetObjectGeneratorHelper {
            internal static void MapHeaderIntoRecords(Type type, StringBuilder sql, List<ObjectGeneratorHelper.PropertyMap> fieldPropertyMap, List<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, object> results, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps) {

                //Now we must fetch out the data for this object
                var rs = new B1Recordset(sql.ToString(), QueryParsingOptions.NoConversion);
                while (!rs.EoF) {
                    //Setup the basic skeleton
                    var data = Activator.CreateInstance(type);

                    //for each property from the class - 
                    //check if it exists in the record,
                    //get its value and set the properity value (taking specified type into account)

                    var headerPropertyUid = GetValues(rs, data, fieldPropertyMap, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);

                    //Check for subobjects on the header
                    foreach (var subObjectMap in subObjectMaps) {
                        //create a new instance of the object
                        var subObject = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                        // The sub-object is attached before it is filled, and its fields are read
                        // from the same row as the parent.
                        subObjectMap.PropertyInfo.SetValue(data, subObject, null);

                        var fieldMapping = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);
                        // The sub-object's return value is discarded, so only the parent's fields
                        // decide the record key.
                        GetValues(rs, subObject, fieldMapping, subTablePropertyMap.Count > 0 ? subTablePropertyMap[0].HeaderPropertyUidToMatch : null);
                    }

                    //Find any subtables that the record might have and create instances of them
                    InstantiateSubLinesProperties(data, subTablePropertyMap);

                    rs.MoveNext();
                    // The recordset is advanced before the record is stored. If two header rows
                    // carry the same uid value (compared upper-cased, so "a1" and "A1" collide),
                    // Add throws and the row already moved past is lost from the loop.
                    results.Add(headerPropertyUid.ToUpperInvariant(), data);
                }
                rs = null;
                GC.Collect(); //Do this because for some reason this might not be properly released
            }

            internal static void CollectSubTableData(IEnumerable<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap, Dictionary<string, object> results) {
                foreach (var map in subTablePropertyMap) {
                    // The line type is taken as the first generic argument of the collection
                    // property. For example, List<OrderLine> yields OrderLine, so the property
                    // must be a generic collection type.
                    var linesType = map.PropertyInfo.PropertyType.GetGenericArguments()[0];

                    //Find the field - and map them into a temporary object
                    var linesPropertyMap = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(linesType, B1PropertyIdentifierType.Field);
                    //Check for subobjects on the lines object
                    var subObjectMaps = ObjectGeneratorHelper.GetB1PropertySubObjectMap(linesType);

                    //Build the sql
                    if (linesPropertyMap.Count > 0 || subObjectMaps.Count > 0) {
                        var sqlLines = ObjectGeneratorHelper.BuildLineSql(results, linesPropertyMap, map, subObjectMaps);
                        //Now we must fetch out the data for this object
                        MapLinesIntoRecords(results, sqlLines, linesType, linesPropertyMap, map, subObjectMaps);
                    }
                }
            }

            private static void MapLinesIntoRecords(Dictionary<string, object> results, StringBuilder sqlLines, Type genericArgumentType, List<ObjectGeneratorHelper.PropertyMap> linesFieldPropertyMap, ObjectGeneratorHelper.SubTablePropertyMap subTableMap, List<ObjectGeneratorHelper.SubObjectMap> subObjectMaps) {
                //Now we must fetch out the data for this object
                var rs = new B1Recordset(sqlLines.ToString(), QueryParsingOptions.NoConversion);
                while (!rs.EoF) {
                    //Setup the basic skeleton
                    var data = Activator.CreateInstance(genericArgumentType);

                    //for each property from the class - 
                    //check if it exists in the record,
                    //get its value and set the properity value (taking mandatory / unmandatory into account)
                    var headerPropertyUid = GetValues(rs, data, linesFieldPropertyMap, subTableMap.LinesPropertyUidToMatch);

                    //Check for subobjects on the header
                    foreach (var subObjectMap in subObjectMaps) {
                        //create a new instance of the object
                        var subObject = Activator.CreateInstance(subObjectMap.PropertyInfo.PropertyType);
                        subObjectMap.PropertyInfo.SetValue(data, subObject, null);

                        var fieldMapping = ObjectGeneratorHelper.GetB1PropertyIdentiferMap(subObject.GetType(), B1PropertyIdentifierType.Field);
                        GetValues(rs, subObject, fieldMapping, subTableMap.LinesPropertyUidToMatch);
                    }

                    // Each line row must point at a header already loaded by MapHeaderIntoRecords,
                    // using the same upper-cased key. A line whose header was filtered out of the
                    // header query stops the whole load with this exception.
                    if (!results.ContainsKey(headerPropertyUid.ToUpperInvariant())) {
                        throw new Exception("Could not map lines data as header result did not contain key: " + headerPropertyUid);
                    }

                    //find the array collection object which should have been instantiated already
                    object arrayCollectionObject = subTableMap.PropertyInfo.GetValue(results[headerPropertyUid.ToUpperInvariant()], null);

                    //add to the objects collection
                    subTableMap.PropertyInfo.PropertyType.GetMethod("Add").Invoke(arrayCollectionObject, new[] { data });

                    rs.MoveNext();
                }
                rs = null;
                GC.Collect(); //Do this because for some reason this might not be properly released
            }

            private static void InstantiateSubLinesProperties(object objectToApplyDataTo, ICollection<ObjectGeneratorHelper.SubTablePropertyMap> subTablePropertyMap) {
                // With no sub-tables, nothing is created and the record keeps no collection
                // properties set.
                if (subTablePropertyMap.Count == 0) {
                    return;
                }
                foreach (var sub in subTablePropertyMap) {
                    sub.PropertyInfo.SetValue(objectToApplyDataTo, Activator.CreateInstance(sub.PropertyInfo.PropertyType), null);
                }
            }

            private static string GetValues(B1Recordset rs, object @object, IEnumerable<ObjectGeneratorHelper.PropertyMap> propertyMap, string headerPropertyUid) {
                // A fresh Guid is the default key, so a record whose map has no property matching
                // the header uid still gets a unique key. Several such records can then sit in the
                // results dictionary without colliding.
                var headerPropertyValue = Guid.NewGuid().ToString();

                foreach (var map in propertyMap) {
                    switch (map.ValueType) {
                        case B1ValueType.String:
                        case B1ValueType.Object: {
                                var val = rs.GetValueAsString(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                // The uid comparison is case-insensitive, matching the upper-cased
                                // keys used in the results dictionary.
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    headerPropertyValue = val;
                                }
                            }
                            break;

                        case B1ValueType.Integer:
                        case B1ValueType.Enum: {
                                var val = rs.GetValueAsInteger(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    // Integer and enum keys are formatted with the invariant
                                    // culture, so the header and line keys produce the same text.
                                    headerPropertyValue = val.ToString(CultureInfo.InvariantCulture);
                                }
                            }
                            break;

                        case B1ValueType.Double: {
                                var val = rs.GetValueAsDouble(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    // Only string, object, integer and enum fields may serve as
                                    // the linking key. Any other type that matches the uid throws
                                    // after the value has already been set.
                                    throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                                }
                            }
                            break;

                        case B1ValueType.Decimal: {
                                var val = rs.GetValueAsDecimal(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                                }
                            }
                            break;

                        case B1ValueType.DateTime: {
                                var val = rs.GetValueAsDateTimeEx(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                                }
                            }
                            break;

                        case B1ValueType.B1Time: {
                                var val = rs.GetValueAsB1Time(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                                }
                            }
                            break;

                        case B1ValueType.Boolean: {
                                var val = rs.GetValueAsBoolean(map.PropertyIdentifier.Uid);
                                map.PropertyInfo.SetValue(@object, val, null);
                                if (headerPropertyUid != null && headerPropertyUid.ToUpperInvariant() == map.PropertyIdentifier.Uid.ToUpperInvariant()) {
                                    throw new Exception("HeaderProperty was of an unsupported property type (Only string, int and enum are supported)");
                                }
                            }
                            break;

                        default:
                            // A value type not listed here stops mapping of the whole query.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                return headerPropertyValue;
            }
        }

        #endregion
    }
}
