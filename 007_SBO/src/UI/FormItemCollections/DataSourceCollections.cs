/*
 * Wraps four collections of a form's data: user data sources, DB data sources, data tables and
 * choose-from-lists. Each collection keeps only the B1Form and fetches the client's collection
 * through it on every access, so counts and lookups show the form's current state. Indexers, Add
 * and enumeration wrap each client object in a new wrapper on every call, and enumerators copy all
 * wrappers into a list first. Contains scans the whole collection and compares keys
 * case-insensitively.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItems;

namespace SBO.UI.FormItemCollections
{
    /// <summary>
    /// The user data sources of a form, by uid or index.
    /// </summary>
    public class UserDatasourceCollection : IEnumerable<B1UserDatasource>
    {
        /// <summary>
        /// The form is the collection's only state; the client's collection is fetched through it
        /// each time and never cached.
        /// </summary>
        private readonly B1Form _form;

        public UserDatasourceCollection(B1Form form)
        {
            _form = form;
        }

        /// <summary>
        /// Read anew on every use, so data sources added to the form by other code are counted and
        /// found here too.
        /// </summary>
        private UserDataSources Inner { get { return _form.InnerForm.DataSources.UserDataSources; } }

        public int Count { get { return Inner.Count; } }
        /// <summary>
        /// Every read builds a new wrapper, so two reads of the same uid give two distinct
        /// B1UserDatasource objects around the client's data source.
        /// </summary>
        public B1UserDatasource this[string uid] { get { return new B1UserDatasource(Inner.Item(uid)); } }
        public B1UserDatasource this[int index] { get { return new B1UserDatasource(Inner.Item(index)); } }

        /// <summary>
        /// Adds a user data source; the length matters for texts (0: the client's default).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1UserDatasource Add(string uid, BoDataType dataType, int length = 0)
        {
            // The length goes to the client unchanged; with the default 0 the client picks the
            // length, as the summary says.
            return new B1UserDatasource(Inner.Add(uid, dataType, length));
        }

        public bool Contains(string uid)
        {
            // The match ignores case, while the indexers pass the uid to the client unchanged; the
            // scan goes over every user data source.
            return Inner.Cast<UserDataSource>().Any(u => string.Equals(u.UID, uid, System.StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<B1UserDatasource> GetEnumerator()
        {
            // ToList wraps every data source before iteration starts, so adding data sources
            // inside a foreach does not change the running loop.
            return Inner.Cast<UserDataSource>().Select(u => new B1UserDatasource(u)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The DB data sources of a form, by table name or index.
    /// </summary>
    public class DBDatasourceCollection : IEnumerable<B1DBDatasource>
    {
        private readonly B1Form _form;

        public DBDatasourceCollection(B1Form form)
        {
            _form = form;
        }

        private DBDataSources Inner { get { return _form.InnerForm.DataSources.DBDataSources; } }

        /// <summary>
        /// Count comes from the client's collection each time, like every other member here.
        /// </summary>
        public int Count { get { return Inner.Count; } }
        public B1DBDatasource this[string tableName] { get { return new B1DBDatasource(Inner.Item(tableName)); } }
        public B1DBDatasource this[int index] { get { return new B1DBDatasource(Inner.Item(index)); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1DBDatasource Add(string tableName)
        {
            return new B1DBDatasource(Inner.Add(tableName));
        }

        public bool Contains(string tableName)
        {
            // DB data sources are keyed by table name, so Contains tests TableName, the same key
            // the string indexer takes.
            return Inner.Cast<DBDataSource>().Any(d => string.Equals(d.TableName, tableName, System.StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerator<B1DBDatasource> GetEnumerator()
        {
            return Inner.Cast<DBDataSource>().Select(d => new B1DBDatasource(d)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The data tables of a form, by uid or index.
    /// </summary>
    public class DataTableCollection : IEnumerable<B1DataTable>
    {
        private readonly B1Form _form;

        public DataTableCollection(B1Form form)
        {
            _form = form;
        }

        private DataTables Inner { get { return _form.InnerForm.DataSources.DataTables; } }

        public int Count { get { return Inner.Count; } }
        public B1DataTable this[string uid] { get { return new B1DataTable(Inner.Item(uid)); } }
        public B1DataTable this[int index] { get { return new B1DataTable(Inner.Item(index)); } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1DataTable Add(string uid)
        {
            return new B1DataTable(Inner.Add(uid));
        }

        public bool Contains(string uid)
        {
            // Data tables are matched on UniqueID, the same uid that Add and Remove take.
            return Inner.Cast<SAPbouiCOM.DataTable>().Any(d => string.Equals(d.UniqueID, uid, System.StringComparison.OrdinalIgnoreCase));
        }

        public void Remove(string uid)
        {
            // There is no Contains check first; what happens for an unknown uid is up to the
            // client's collection.
            Inner.Remove(uid);
        }

        public IEnumerator<B1DataTable> GetEnumerator()
        {
            return Inner.Cast<SAPbouiCOM.DataTable>().Select(d => new B1DataTable(d)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The choose-from-lists of a form, by uid or index.
    /// </summary>
    public class B1ChooseFromListCollection : IEnumerable<B1ChooseFormList>
    {
        private readonly B1Form _form;

        public B1ChooseFromListCollection(B1Form form)
        {
            _form = form;
        }

        private SAPbouiCOM.ChooseFromListCollection Inner { get { return _form.InnerForm.ChooseFromLists; } }

        public int Count { get { return Inner.Count; } }
        public B1ChooseFormList this[string uid] { get { return new B1ChooseFormList(Inner.Item(uid)); } }
        public B1ChooseFormList this[int index] { get { return new B1ChooseFormList(Inner.Item(index)); } }

        /// <summary>
        /// Adds a choose-from-list of an object type ("2" partners, "4" items, a UDO code…), with
        /// conditions that limit the records it offers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ChooseFormList Add(string uid, string objectType, bool multiSelection = false, B1Conditions conditions = null)
        {
            // The creation parameters come from the application object, and uid, object type and
            // multi-selection must all be set on them before Add, because the list is built from
            // them.
            var creationParams = (ChooseFromListCreationParams)Connection.SboApplication.CreateObject(BoCreatableObjectType.cot_ChooseFromListCreationParams);
            creationParams.UniqueID = uid;
            creationParams.ObjectType = objectType;
            creationParams.MultiSelection = multiSelection;
            var chooseFromList = new B1ChooseFormList(Inner.Add(creationParams));
            // Conditions can only be set once the list exists; with null the list offers every
            // record of the object type.
            if (conditions != null)
                chooseFromList.SetConditions(conditions);
            return chooseFromList;
        }

        public IEnumerator<B1ChooseFormList> GetEnumerator()
        {
            return Inner.Cast<ChooseFromList>().Select(c => new B1ChooseFormList(c)).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
