/*
 * Implements every IModuleForm event handler as an empty virtual method, so a subclass overrides
 * only the events it needs. It also gives typed access to the items, choose-from lists, data
 * tables and datasources of CurrentForm. Each lookup by UID is cached in a dictionary that belongs
 * to the current form, and assigning CurrentForm clears every cache. Every accessor throws while
 * CurrentForm is null, so the form must be set before any lookup. Last-value loading and saving
 * pass the form and the LastValueItems collection to one LastValueController that the adapter
 * owns.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    /// <summary>
    /// Use this class as a base class for ModuleForms (overrides all methods in IModuleForm)
    /// </summary>
    public class ModuleFormAdapter : IModuleForm
    {
        /// <summary>
        /// Caches keyed by UID or table name; entries are valid only for _currentForm, and the
        /// CurrentForm setter clears them.
        /// </summary>
        private readonly Dictionary<string, B1Item> _cachedItems;
        private readonly Dictionary<string, B1ChooseFormList> _cachedChooseFromLists;
        private readonly Dictionary<string, B1DBDatasource> _cachedDbDatasources;
        private readonly Dictionary<string, B1UserDatasource> _cachedUserDatasource;
        private readonly Dictionary<string, B1DataTable> _cachedDataTables;

        /// <summary>
        /// A single controller is created per adapter and serves both loading and saving.
        /// </summary>
        private readonly LastValueController _lastValueController;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ModuleFormAdapter(AddonData addonData)
        {
            _cachedItems                = new Dictionary<string, B1Item>();
            _cachedChooseFromLists      = new Dictionary<string, B1ChooseFormList>();
            _cachedDbDatasources        = new Dictionary<string, B1DBDatasource>();
            _cachedUserDatasource       = new Dictionary<string, B1UserDatasource>();
            _cachedDataTables           = new Dictionary<string, B1DataTable>();

            _lastValueController        = new LastValueController();
            // AddonData is set once here; its setter is private.
            AddonData                   = addonData;
            LastValueItems              = new LastValueItemCollection();
        }

        /// <summary>
        /// Starts empty and is handed as-is to the controller by LoadLastValues and SaveLastValues;
        /// SetupLastValueItems is an empty virtual method here.
        /// </summary>
        protected LastValueItemCollection LastValueItems { get; private set; }

        /// <summary>
        /// Each Event handler below does nothing by default; form events also receive the form they
        /// occurred on.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventPrint(B1PrintEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventProgressBar(B1ProgressBarEvent pVal)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventReportData(B1ReportDataEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventStatusBar(string text, BoStatusBarMessageType messageType)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventExternal(ExternalEvent pVal, B1Form eventForm)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void EventWidget(B1WidgetEvent pVal)
        {
            
        }

        /// <summary>
        /// Throws while no form is set; the first lookup for a UID reads CurrentForm.Items and
        /// caches the result, and later calls return the same B1Item until CurrentForm is assigned
        /// again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Item GetItemOnCurrentForm(string itemUid)
        {
            if (CurrentForm == null)
            {
                throw new Exception("Current Form was null");
            }
            if (_cachedItems.ContainsKey(itemUid))
            {
                return _cachedItems[itemUid];
            }
            var item = CurrentForm.Items[itemUid];
            // Reached only when the key is absent, so Add never hits a duplicate key.
            _cachedItems.Add(itemUid, item);
            return item;
        }

        /// <summary>
        /// The typed getters wrap the cached item's InnerItem in a new wrapper on every call; only
        /// the base B1Item is cached, and the null-form exception comes from GetItemOnCurrentForm.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1StaticText GetStaticTextOnCurrentForm(string itemUid)
        {
            return new B1StaticText(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1EditText GetEditTextOnCurrentForm(string itemUid)
        {
            return new B1EditText(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ComboBox GetComboBoxOnCurrentForm(string itemUid)
        {
            return new B1ComboBox(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Grid GetGridOnCurrentForm(string itemUid)
        {
            return new B1Grid(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Matrix GetMatrixOnCurrentForm(string itemUid)
        {
            return new B1Matrix(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1CheckBox GetCheckboxOnCurrentForm(string itemUid)
        {
            return new B1CheckBox(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Button GetButtonOnCurrentForm(string itemUid)
        {
            return new B1Button(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ButtonCombobox GetButtonComboboxOnCurrentForm(string itemUid)
        {
            return new B1ButtonCombobox(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        /// <summary>
        /// Same pattern as items, in a separate dictionary, so a choose-from list may share a UID
        /// with an item without a clash.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ChooseFormList GetChooseFromListOnCurrentForm(string chooseFromListUid)
        {
            if (CurrentForm == null)
            {
                throw new Exception("Current Form was null");
            }
            if (_cachedChooseFromLists.ContainsKey(chooseFromListUid))
            {
                return _cachedChooseFromLists[chooseFromListUid];
            }
            var chooseFormList = CurrentForm.ChooseFromLists[chooseFromListUid];
            _cachedChooseFromLists.Add(chooseFromListUid, chooseFormList);
            return chooseFormList;
        }
        /// <summary>
        /// Data tables follow the same check, cache and return steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1DataTable GetDataTableOnCurrentForm(string dataTableUid)
        {
            if (CurrentForm == null)
            {
                throw new Exception("Current Form was null");
            }
            if (_cachedDataTables.ContainsKey(dataTableUid))
            {
                return _cachedDataTables[dataTableUid];
            }
            var dataTable = CurrentForm.DataTables[dataTableUid];
            _cachedDataTables.Add(dataTableUid, dataTable);
            return dataTable;
        }
        /// <summary>
        /// Keyed by table name; the first lookup caches the form's datasource for that table.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1DBDatasource GetDbDatasourceOnCurrentForm(string table)
        {
            if (CurrentForm == null)
            {
                throw new Exception("Current Form was null");
            }
            if (_cachedDbDatasources.ContainsKey(table))
            {
                return _cachedDbDatasources[table];
            }
            var dbDs = CurrentForm.DBDatasources[table];
            _cachedDbDatasources.Add(table, dbDs);
            return dbDs;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Folder GetFolderOnCurrentForm(string itemUid)
        {
            return new B1Folder(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1LinkedButton GetLinkedButtonOnCurrentForm(string itemUid)
        {
            return new B1LinkedButton(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1OptionBtn GetOptionBtnOnCurrentForm(string itemUid)
        {
            return new B1OptionBtn(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1PictureBox GetPictureBoxOnCurrentForm(string itemUid)
        {
            return new B1PictureBox(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1Rectangle GetRectangleOnCurrentForm(string itemUid)
        {
            return new B1Rectangle(GetItemOnCurrentForm(itemUid).InnerItem, CurrentForm);
        }

        /// <summary>
        /// User datasources follow the same check, cache and return steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1UserDatasource GetUserdatasourceOnCurrentForm(string udsUid)
        {
            if (CurrentForm == null)
            {
                throw new Exception("Current Form was null");
            }
            if (_cachedUserDatasource.ContainsKey(udsUid))
            {
                return _cachedUserDatasource[udsUid];
            }
            var uds = CurrentForm.UserDatasources[udsUid];
            _cachedUserDatasource.Add(udsUid, uds);
            return uds;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void SetupLastValueItems()
        {
        }

        /// <summary>
        /// Any failure while loading becomes a status bar warning that carries the exception
        /// message, and does not propagate.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLastValues(B1Form eventForm)
        {
            try
            {
                _lastValueController.LoadLastValues(eventForm, LastValueItems);
            }
            catch (Exception e)
            {
                Notification.StatusbarWarning("Could not load last saved values: " + e.Message);
            }
        }

        /// <summary>
        /// Unlike loading, exceptions from saving propagate to the caller.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveLastValues(B1Form eventForm)
        {
            _lastValueController.SaveLastValues(eventForm, LastValueItems);
        }

        private B1Form _currentForm;
        public B1Form CurrentForm
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _currentForm;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Any assignment, even of the same form or null, clears all five caches, so a
                // wrapper from an earlier form is never returned.
                _currentForm = value;
                _cachedItems.Clear();
                _cachedChooseFromLists.Clear();
                _cachedDataTables.Clear();
                _cachedDbDatasources.Clear();
                _cachedUserDatasource.Clear();
            }
        }

        /// <summary>
        /// The add-on data passed to the constructor; read-only to callers.
        /// </summary>
        public AddonData AddonData { get; private set; }
    }
}
