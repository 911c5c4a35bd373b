/*
 * Manages the user-defined objects registered in the company database through SAPbobsCOM
 * UserObjectsMD: creating them as master data or document objects, updating the delete and logging
 * settings of ones that already exist, removing them, and looking up their type. Lookups go
 * through a static dictionary keyed by uppercased code, which is loaded from OUDO rows via
 * UdoEntry when it is null and kept in step after a successful add or update. The public add
 * overloads all lead into the private Add. Add either hands an existing code to UpdateUdo or
 * validates the input and builds a new object. Each successful change sets the caller's
 * metadataChanges flag and raises UdoAdded or UdoUpdated. TableAddedEventArgs carries a table name
 * and description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Runtime.CompilerServices;

namespace SBO.DI.Metadata
{
    /// <summary>
    /// All members are static, so the cache and both event delegates are shared by every caller in
    /// the process.
    /// </summary>
    public abstract class UserDefinedObjects
    {
        /// <summary>
        /// Subscribers receive the uid and unsanitized name that were passed to Add, wrapped in
        /// UdoAddedEventArgs.
        /// </summary>
        internal delegate void UdoAddedDelegate(UdoAddedEventArgs e);
        /// <summary>
        /// Holds the combined invocation list and is null when there are no subscribers, which is
        /// why Add tests it before invoking.
        /// </summary>
        private static UdoAddedDelegate _udoAdded;
        internal static event UdoAddedDelegate UdoAdded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Lock-free subscribe: take a snapshot, build the combined list, and store it only
                // if the field still equals the snapshot. If another thread changed the field in
                // between, CompareExchange returns that newer list, it differs from previous, and
                // the loop retries with it, so no handler is lost.
                UdoAddedDelegate current = _udoAdded;
                UdoAddedDelegate previous;
                do
                {
                    previous = current;
                    UdoAddedDelegate combined = (UdoAddedDelegate)System.Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref _udoAdded, combined, previous);
                }
                while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                // Mirrors add. Delegate.Remove returns null once the last handler is gone, which
                // puts the field back to its no-subscriber state.
                UdoAddedDelegate current = _udoAdded;
                UdoAddedDelegate previous;
                do
                {
                    previous = current;
                    UdoAddedDelegate combined = (UdoAddedDelegate)System.Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _udoAdded, combined, previous);
                }
                while (current != previous);
            }
        }

        internal delegate void UdoUpdatedDelegate(UdoUpdatedEventArgs e);
        private static UdoUpdatedDelegate _udoUpdated;
        /// <summary>
        /// Same compare-and-swap pattern as UdoAdded, guarding _udoUpdated for UpdateUdo.
        /// </summary>
        internal static event UdoUpdatedDelegate UdoUpdated
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                UdoUpdatedDelegate current = _udoUpdated;
                UdoUpdatedDelegate previous;
                do
                {
                    previous = current;
                    UdoUpdatedDelegate combined = (UdoUpdatedDelegate)System.Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref _udoUpdated, combined, previous);
                }
                while (current != previous);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                UdoUpdatedDelegate current = _udoUpdated;
                UdoUpdatedDelegate previous;
                do
                {
                    previous = current;
                    UdoUpdatedDelegate combined = (UdoUpdatedDelegate)System.Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _udoUpdated, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Codes are compared case-insensitively because the cache keys are uppercased. The first
        /// call loads the cache from the database, and a null uid throws on ToUpperInvariant.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ExistUserObject(string uid)
        {
            return GetAllUdos().ContainsKey(uid.ToUpperInvariant());
        }

        /// <summary>
        /// Runs only for new objects, before any SDK call. For example, a 51-character uid throws
        /// here. The table must already be of the kind matching the requested type, and any type
        /// other than document or master data is rejected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void CheckInput(SAPbobsCOM.BoUDOObjType type, string uid, string title, string table)
        {
            if (uid.Length > 50)
                throw new System.Exception("Error during creation of user object: uid too long");

            if (title.Length > 100)
                throw new System.Exception("Error during creation of user object: Name too long");

            if (table.Length > 50)
                throw new System.Exception("Error during creation of user object: tablename too long");

            switch (type)
            {
                case SAPbobsCOM.BoUDOObjType.boud_Document:
                    {
                        // The table kind is read through UserDefinedTables, so the table has to be
                        // registered before the object that uses it.
                        if (!UserDefinedTables.IsTableDocumentType(table))
                            throw new System.Exception("Error during creation of user object: table is not of type Document");
                        break;
                    }
                case SAPbobsCOM.BoUDOObjType.boud_MasterData:
                    {
                        if (!UserDefinedTables.IsTableMasterDataType(table))
                            throw new System.Exception("Error during creation of user object: table is not of type MasterData");
                        break;
                    }
                default:
                    {
                        throw new System.Exception("Error during creation of user object: Unknow objectType");
                    }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static SAPbobsCOM.UserObjectsMD CreateTemplateUserObject()
        {
            // Each call returns a fresh, empty metadata object from the shared
            // Connection.SboCompany.
            SAPbobsCOM.UserObjectsMD UDO = (SAPbobsCOM.UserObjectsMD)(((SAPbobsCOM.ICompany)Connection.SboCompany).GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD));
            return UDO;
        }

        /// <summary>
        /// Master data objects always pass false for canClose and canManageSeries. The four
        /// overloads differ only in whether logTable and udoLines are supplied or left null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMasterDataUdo(string uid, string title, string table, bool canCancel, bool canDelete, bool canYearTransfer, UserDefinedObjectsSearchFields searchFields, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_MasterData, uid, title, table, canCancel, false, canDelete, canYearTransfer, false, searchFields, null, null, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMasterDataUdo(string uid, string title, string table, bool canCancel, bool canDelete, bool canYearTransfer, UserDefinedObjectsSearchFields searchFields, string logTable, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_MasterData, uid, title, table, canCancel, false, canDelete, canYearTransfer, false, searchFields, logTable, null, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMasterDataUdo(string uid, string title, string table, bool canCancel, bool canDelete, bool canYearTransfer, UserDefinedObjectsSearchFields searchFields, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_MasterData, uid, title, table, canCancel, false, canDelete, canYearTransfer, false, searchFields, null, udoLines, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddMasterDataUdo(string uid, string title, string table, bool canCancel, bool canDelete, bool canYearTransfer, UserDefinedObjectsSearchFields searchFields, string logTable, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_MasterData, uid, title, table, canCancel, false, canDelete, canYearTransfer, false, searchFields, logTable, udoLines, ref metadataChanges);
        }

        /// <summary>
        /// Document objects pass every flag through. As with master data, the overloads differ only
        /// in the optional log table and child lines.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDocumentUdo(string uid, string name, string table, bool canCancel, bool canClose, bool canDelete, bool canYearTransfer, bool canMangeSeries, UserDefinedObjectsSearchFields searchFields, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_Document, uid, name, table, canCancel, canClose, canDelete, canYearTransfer, canMangeSeries, searchFields, null, null, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDocumentUdo(string uid, string name, string table, bool canCancel, bool canClose, bool canDelete, bool canYearTransfer, bool canMangeSeries, UserDefinedObjectsSearchFields searchFields, string logTable, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_Document, uid, name, table, canCancel, canClose, canDelete, canYearTransfer, canMangeSeries, searchFields, logTable, null, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddDocumentUdo(string uid, string name, string table, bool canCancel, bool canClose, bool canDelete, bool canYearTransfer, bool canMangeSeries, UserDefinedObjectsSearchFields searchFields, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_Document, uid, name, table, canCancel, canClose, canDelete, canYearTransfer, canMangeSeries, searchFields, null, udoLines, ref metadataChanges);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public static void AddDocumentUdo(string uid, string name, string table, bool canCancel, bool canClose, bool canDelete, bool canYearTransfer, bool canMangeSeries, UserDefinedObjectsSearchFields searchFields, string logTable, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            Add(SAPbobsCOM.BoUDOObjType.boud_Document, uid, name, table, canCancel, canClose, canDelete, canYearTransfer, canMangeSeries, searchFields, logTable, udoLines, ref metadataChanges);
        }

        /// <summary>
        /// The path splits on whether the code is cached. An existing object is never revalidated
        /// and only gets the settings that UpdateUdo applies. A new object is validated, filled and
        /// added, then recorded in the cache.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Add(SAPbobsCOM.BoUDOObjType type, string uid, string name, string table, bool canCancel, bool canClose, bool canDelete, bool canYearTransfer, bool canManageSeries, UserDefinedObjectsSearchFields searchFields, string logTable, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            // Check if user object already exist and need update
            UdoEntry existingUdo = GetUdoObject(uid);
            // For an existing code, table, type, cancel, close, year transfer, series and search
            // fields are neither compared nor applied. The method returns here even when nothing
            // changed, and in that case metadataChanges is left as the caller set it.
            if (existingUdo != null)
            {
                // An update happens only when the delete flag differs or logging is requested but
                // not yet on. A changed title alone does not trigger one.
                if (existingUdo.NeedChanges(RemoveInvalidCharsFromTitleDueToSdkLimitation(name), canDelete, logTable))
                    UpdateUdo(existingUdo, uid, name, canDelete, logTable, udoLines, ref metadataChanges);

                return;
            }

            CheckInput(type, uid, name, table);

            SAPbobsCOM.UserObjectsMD UDO = CreateTemplateUserObject();

            try
            {
                // The code keeps the caller's casing here, while the cache key stores it
                // uppercased.
                UDO.Code = uid;
                // Only the title is sanitized, and the sanitizing replaces characters one for one,
                // so the length checked earlier still holds.
                UDO.Name = RemoveInvalidCharsFromTitleDueToSdkLimitation(name);
                UDO.ObjectType = type;
                UDO.TableName = table;
                UDO.CanCancel = canCancel ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                UDO.CanClose = canClose ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                UDO.CanDelete = canDelete ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                UDO.CanYearTransfer = canYearTransfer ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                UDO.ManageSeries = canManageSeries ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;

                if (searchFields != null)
                {
                    // Each dictionary key becomes a column alias with its value as the
                    // description. Add() appends the row just filled, so the next alias goes into
                    // a fresh row.
                    UDO.CanFind = SAPbobsCOM.BoYesNoEnum.tYES;
                    SAPbobsCOM.UserObjectMD_FindColumns findColumns = UDO.FindColumns;
                    foreach (string searchField in searchFields.Keys)
                    {
                        findColumns.ColumnAlias = searchField;
                        findColumns.ColumnDescription = searchFields[searchField];
                        findColumns.Add();
                    }
                }

                // An empty or null logTable leaves CanLog at the object's default, so the new
                // object is created without logging.
                if (!string.IsNullOrEmpty(logTable))
                {
                    UDO.CanLog = SAPbobsCOM.BoYesNoEnum.tYES;
                    UDO.LogTableName = logTable;
                }

                if (udoLines != null)
                {
                    // Each key names a child table and its value becomes that child's log table
                    // name, appended one row per key.
                    SAPbobsCOM.UserObjectMD_ChildTables childTables = UDO.ChildTables;
                    foreach (string childTable in udoLines.Keys)
                    {
                        childTables.TableName = childTable;
                        childTables.LogTableName = udoLines[childTable];
                        childTables.Add();
                    }
                }

                // Add UDO
                if (UDO.Add() == 0)
                {
                    // Update UDO cache
                    if (!_cachedUdos.ContainsKey(uid.ToUpperInvariant()))
                        _cachedUdos.Add(uid.ToUpperInvariant(), new UdoEntry(uid.ToUpperInvariant(), name, type));
                    // Set only on a successful add. A failure throws first, so neither the flag
                    // nor the cache changes.
                    metadataChanges = true;
                    // The field is read directly, so handlers run synchronously on the calling
                    // thread before Add returns.
                    if (_udoAdded != null)
                        _udoAdded(new UdoAddedEventArgs(uid, name));
                }
                else
                    throw new System.Exception(string.Format("Error creating UDO: {0} - {1} ({2})", uid, name, new GetLastError().Description));
            }
            finally
            {
                // Runs on success and on exception alike. It drops the reference and forces a
                // collection so the COM object behind it is released now instead of at some later
                // collection.
                UDO = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Reloads the stored object by its code, applies the name, delete flag and logging
        /// settings, and saves it. If the code no longer exists in the database, it returns
        /// silently, leaving the cache entry and metadataChanges untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void UpdateUdo(UdoEntry udoEntry, string uid, string name, bool canDelete, string logTable, UserDefinedObjectsLines udoLines, ref bool metadataChanges)
        {
            SAPbobsCOM.UserObjectsMD UDO = (SAPbobsCOM.UserObjectsMD)(((SAPbobsCOM.ICompany)Connection.SboCompany).GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD));

            try
            {
                // Return if UDO could not be found
                if (!UDO.GetByKey(uid))
                    return;

                UDO.Name = RemoveInvalidCharsFromTitleDueToSdkLimitation(name);

                UDO.CanDelete = canDelete ? SAPbobsCOM.BoYesNoEnum.tYES : SAPbobsCOM.BoYesNoEnum.tNO;
                // A non-empty logTable turns logging on. An empty one turns it off, even if it was
                // on before.
                if (!string.IsNullOrEmpty(logTable))
                {
                    UDO.CanLog = SAPbobsCOM.BoYesNoEnum.tYES;
                    UDO.LogTableName = logTable;
                    // Only child tables that already exist are touched. A key in udoLines that
                    // matches no existing child is ignored rather than added.
                    if (udoLines != null)
                    {
                        SAPbobsCOM.UserObjectMD_ChildTables childTables = UDO.ChildTables;
                        // Iterate through existing lines
                        for (int i = 0; i < childTables.Count; i++)
                        {
                            // SetCurrentLine selects the row that TableName and LogTableName read
                            // and write. For example, with existing children A and B and udoLines
                            // {B: LB}, only B gets LB.
                            childTables.SetCurrentLine(i);
                            // Set log table name for lines with same name as one that should have logging enabled
                            foreach (KeyValuePair<string, string> udoLine in udoLines)
                            {
                                if (childTables.TableName == udoLine.Key)
                                {
                                    childTables.LogTableName = udoLine.Value;
                                }
                            }
                        }
                    }
                }
                else
                    UDO.CanLog = SAPbobsCOM.BoYesNoEnum.tNO;

                // Update UDO
                if (UDO.Update() == 0)
                {
                    // Update UDO cache
                    udoEntry.Name = name;
                    // udoEntry is the same instance held in the cache dictionary, so these
                    // assignments update the cache in place.
                    udoEntry.CanDelete = canDelete;
                    udoEntry.CanLog = !string.IsNullOrEmpty(logTable);
                    // Set only after Update succeeds. A failed update throws UdoException with the
                    // last error number and description instead.
                    metadataChanges = true;
                    if (_udoUpdated != null)
                        _udoUpdated(new UdoUpdatedEventArgs(uid, name));
                }
                else
                    throw new UdoException("Error updating UDO", uid, GetLastError.ErrorNumberAndDescription);
            }
            finally
            {
                // Same release step as in Add. It also runs after the early return for a missing
                // object.
                UDO = null;
                System.GC.Collect();
            }
        }

        /// <summary>
        /// Returns the cached instance itself, not a copy, which lets UpdateUdo change the cache by
        /// editing it. It returns null when the code is unknown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static UdoEntry GetUdoObject(string uid)
        {
            // Convert to uppercase invariantly
            uid = uid.ToUpperInvariant();

            // Check if we have the UDO cached
            if (GetAllUdos().ContainsKey(uid))
                return _cachedUdos[uid];

            // We'll return null if UDO was not found
            return null;
        }

        /// <summary>
        /// Every listed character becomes an underscore, one for one, so the length is unchanged.
        /// For example, "Sales Order: A/B" becomes "Sales_Order__A_B".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string RemoveInvalidCharsFromTitleDueToSdkLimitation(string title)
        {
            title = title.Replace(' ', '_');
            title = title.Replace(':', '_');
            title = title.Replace('-', '_');
            title = title.Replace('<', '_');
            title = title.Replace('>', '_');
            title = title.Replace('&', '_');
            title = title.Replace('/', '_');
            title = title.Replace('\\', '_');
            title = title.Replace(':', '_');
            title = title.Replace(';', '_');
            title = title.Replace('.', '_');
            title = title.Replace(',', '_');
            title = title.Replace('*', '_');
            title = title.Replace('\'', '_');
            title = title.Replace('"', '_');
            title = title.Replace('@', '_');
            title = title.Replace('#', '_');
            title = title.Replace('!', '_');
            title = title.Replace('+', '_');
            title = title.Replace('?', '_');
            title = title.Replace('|', '_');

            return title;
        }

        /// <summary>
        /// Get a dictionary containing UDO information for all existing UDOs
        /// </summary>
        /// <returns>A dictionary with the key being the udo code (uppercase) and the value being the udo entry</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Dictionary<string, UdoEntry> GetAllUdos()
        {
            // Loads on first use or after ClearCache. No lock is taken, so concurrent first calls
            // may each query the database, and the last assignment wins.
            return _cachedUdos ?? (_cachedUdos = GetAllUdosFromDatabase());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, UdoEntry> GetAllUdosFromDatabase()
        {
            // Rows are read from OUDO by mapping the B1Field columns of UdoEntry onto its
            // properties.
            List<UdoEntry> udoEntries = B1Recordset.ObjectGenerator<UdoEntry>.GetRecords();
            foreach (UdoEntry e in udoEntries)
                e.Code = e.Code.ToUpperInvariant();
            // Keys are the uppercased codes. ToDictionary throws if two codes differ only in case,
            // such as "myUdo" and "MYUDO".
            return (from x in udoEntries select x).ToDictionary(x => x.Code, x => x);
        }

        /// <summary>
        /// A code that does not exist is a no-op and leaves metadataChanges untouched. A failed
        /// removal throws UdoException with the last error number and description.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Remove(string uid, ref bool metadataChanges)
        {
            try
            {
                SAPbobsCOM.UserObjectsMD UDO = (SAPbobsCOM.UserObjectsMD)(((SAPbobsCOM.ICompany)Connection.SboCompany).GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserObjectsMD));

                if (UDO.GetByKey(uid))
                {
                    if (UDO.Remove() != 0)
                        throw new UdoException("Error removing udo", uid, GetLastError.ErrorNumberAndDescription);

                    metadataChanges = true;
                }
            }
            finally
            {
                // Forces a collection after each attempt, whether it succeeded or not, so the
                // metadata COM object can be released.
                System.GC.Collect();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ClearCache()
        {
            // Nulling the field makes the next lookup reload every entry from the database.
            _cachedUdos = null;
        }

        /// <summary>
        /// Returns the cached type for the code in any casing, or null when no such object exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static SAPbobsCOM.BoUDOObjType? GetUdoType(string udoCode)
        {
            //Convert to uppercase invariantly
            udoCode = udoCode.ToUpperInvariant();

            //Check if we have udo in cache
            if (GetAllUdos().ContainsKey(udoCode))
                return _cachedUdos[udoCode].Type;

            return null;
        }

        /// <summary>
        /// Null means not yet loaded. Otherwise it maps each uppercased code to its entry.
        /// </summary>
        private static Dictionary<string, UdoEntry> _cachedUdos;


	}

    /// <summary>
    /// One row of the OUDO table. Each B1Field attribute names the column that fills its property.
    /// </summary>
    [B1Table("OUDO")]
    public class UdoEntry : IB1Object
    {
        private string _code;
		[B1Field("Code")]
		public string Code
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _code;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_code = value;
			}
		}
		private string _name;
		[B1Field("Name")]
		public string Name
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _name;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_name = value;
			}
		}
		private bool _canDelete;
		[B1Field("CanDelete")]
		public bool CanDelete
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _canDelete;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_canDelete = value;
			}
		}
		private bool _canLog;
		[B1Field("CanLog")]
		public bool CanLog
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _canLog;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_canLog = value;
			}
		}
		private SAPbobsCOM.BoUDOObjType _type;
		[B1Field("TYPE")]
		public SAPbobsCOM.BoUDOObjType Type
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _type;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				_type = value;
			}
		}

        /// <summary>
        /// Initializes a new instance of the <see cref="UdoEntry" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public UdoEntry()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UdoEntry" /> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public UdoEntry(string code, string name, SAPbobsCOM.BoUDOObjType type)
        {
			// Add passes the uppercased code here. CanDelete and CanLog keep their default false
			// on entries built this way.
			this.Code = code;
			this.Name = name;
			this.Type = type;
        }

        /// <summary>
        /// The NeedChanges.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="canDelete">
        /// The can delete.
        /// </param>
        /// <param name="logTable">
        /// The log table.
        /// </param>
        /// <returns>
        /// The <see cref="Boolean"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool NeedChanges(string name, bool canDelete, string logTable)
        {
            name.Replace(" ", "_");
            // Returns true when the delete flag differs, or when a log table is given while
            // logging is off. For example, CanLog false with logTable "LOG1" returns true.
            // Switching logging off, and any difference in name, do not count.
            return (CanDelete != canDelete) || (!CanLog && !string.IsNullOrEmpty(logTable));
        }

	}

    /// <summary>
    /// The table added event args.
    /// </summary>
    internal class TableAddedEventArgs : System.EventArgs
    {
        /// <summary>
        /// Both values are set once in the constructor, and the private setters keep them read-only
        /// to other code.
        /// </summary>
        private string _table;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableAddedEventArgs"/> class.
        /// </summary>
        /// <param name="table">
        /// The table.
        /// </param>
        /// <param name="description">
        /// The description.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public TableAddedEventArgs(string table, string description)
        {
			 this.Table = table;
			 this.Description = description;
        }

        /// <summary>
        /// Gets the Table.
        /// </summary>
        public string Table
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _table; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _table = value; }
        }
        private string _description;

        /// <summary>
        /// Gets the Description.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _description; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set { _description = value; }
        }
    }
}
