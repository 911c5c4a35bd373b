/*
 * Abstract base for an add-on form. It builds its SAP Business One inner form either from a cached
 * per-language XML file or from its constructor parameters, and it carries the form's last-value
 * items, B1 user controls and hosted .NET user controls. Event methods forward each event to every
 * B1 user control, and item events that resize the form also reposition the hosted .NET controls.
 * The static _isNextFormAFormHistoryWindow flag links the history-matrix double-click handler to
 * the next form instance created: the handler sets it before creating a disabled copy,
 * LoadedFromXml reads it to fetch replacements, and SetupLogInstanceSupport clears it so that copy
 * does not subscribe to history opens itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SBO.Businesslogic;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.UI.HostedForm.Control;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    public abstract class ModuleFormAdapterEx : B1Form, IModuleFormEx
    {
        private readonly string _title;
        private readonly BoFormBorderStyle _borderStyle;
        private readonly int _width;
        private readonly int _height;
        private readonly string _udoType;
        /// <summary>
        /// The flag is static, so it is shared by every form of every type and describes only the
        /// single instance created next.
        /// </summary>
        private static bool _isNextFormAFormHistoryWindow;

        private LastValueItemCollection _lastValueItems;
        private List<IB1UserControl> _b1UserControls;
        private DotNetUserControlCollection _dotNetUserControls;
        private readonly LastValueController _lastValueController;

        /// <summary>
        /// Used when the form type is already known; it skips the attribute checks and leaves
        /// title, size, border style and UDO type at their defaults.
        /// </summary>
        internal ModuleFormAdapterEx(string formType)
        {
            _lastValueController = new LastValueController();
            TypeEx = formType;
            LastValueItems = new LastValueItemCollection();
            B1UserControls = new List<IB1UserControl>();
            DotNetUserControls = new DotNetUserControlCollection(this);
        }

        protected ModuleFormAdapterEx(string title, BoFormBorderStyle borderStyle, int width, int height, string udoType = null)
        {
            _lastValueController = new LastValueController();
            LastValueItems = new LastValueItemCollection();
            B1UserControls = new List<IB1UserControl>();
            DotNetUserControls = new DotNetUserControlCollection(this);

            _udoType = udoType;
            _title = title;
            _borderStyle = borderStyle;
            _width = width;
            _height = height;

            // The form type comes from the B1Form attribute on the derived class, not from a
            // parameter. A missing attribute, an empty FormType or one longer than 20 characters
            // throws before TypeEx is set; a 21-character type, for example, fails with a message
            // reporting 21.
            var b1FormAttribute = Attribute.GetCustomAttribute(GetType(), typeof(B1FormAttribute)) as B1FormAttribute;

            if (b1FormAttribute == null)
            {
                throw new Exception("Remember to add a B1Form attribute to your form instance before using it. Form title: " + title);
            }
            if (string.IsNullOrEmpty(b1FormAttribute.FormType))
            {
                throw new Exception("Form type not provided in you B1Form Attribute");
            }
            if (b1FormAttribute.FormType.Length > 20)
            {
                throw new Exception("Form type can max be 20 chars. Yours is: " + b1FormAttribute.FormType + " - " + b1FormAttribute.FormType.Length + "chars");
            }
            TypeEx = b1FormAttribute.FormType;
        }

        public bool LoadedFromXml()
        {
            List<LogInstanceTableReplace> changedValues = null;
            // Only a form being opened from the history matrix gets replacement values; otherwise
            // null is passed to LoadFormFromXml.
            if (_isNextFormAFormHistoryWindow)
            {
                changedValues = LogInstanceHelper.GetNeededReplacementsForUdo(_udoType);
            }
            // For form type ABC this yields the user cached-data folder, a backslash, then ABC_
            // followed by the language identifier and .xml.
            string xmlPath = GetPathFromXml(TypeEx);
            // XML mode forces the create path even when a cached file exists. Both paths register
            // the form with the controller, and the return value tells the caller which path was
            // taken.
            if (File.Exists(xmlPath) && !AddonData.IsXmlMode)
            {
                LoadFormFromXml(xmlPath, GenerateUniqueFormUid(), changedValues);
                ModuleFormAdapterExFormController.AddNewForm(this);
           
                return true;
            }

            CreateInnerForm(GenerateUniqueFormUid(), _title, _width, _height, TypeEx, _borderStyle, _udoType, true);
            SetupFormItemCollections();
            BeginDesignNotification();
            ModuleFormAdapterExFormController.AddNewForm(this);
      
            return false;
        }

        private static string GetPathFromXml(string formType)
        {
            return string.Format("{0}\\{1}_{2}.xml", Addon.AddonData.GetUserCachedDataFolder(), formType, Addon.LanguageIdentifier);
        }
       
        public string FormType
        {
            get { return TypeEx; }
        }

        /// <summary>
        /// B1 user controls see every item event, while hosted .NET controls are repositioned only
        /// when the event is a resize of this form, each by its own placement.
        /// </summary>
        public virtual void EventItem(B1ItemEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventItem(pVal);
            }
            if (pVal.IsFormResized(this))
            {
                foreach (var userControl in DotNetUserControls.Controls)
                {
                    userControl.Control.HandleResize(userControl.Placement, this);  
                }
            }
        }

        public virtual void EventMenu(B1MenuEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventMenu(pVal);
            }
        }

        public virtual void EventFormData(B1FormDataEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventFormData(pVal);
            }
        }

        public virtual void EventRightClick(B1RightClickEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventRightClick(pVal);
            }
        }

        public virtual void EventExternal(ExternalEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventExternal(pVal);
            }
        }

        public virtual void EventWidget(B1WidgetEvent pVal)
        {
            foreach (var userControl in B1UserControls)
            {
                userControl.EventWidget(pVal);
            }
        }

        public virtual void SetupLastValueItems() { }

        /// <summary>
        /// Load failures become a status bar warning and are swallowed, whereas SaveLastValues lets
        /// exceptions reach the caller.
        /// </summary>
        public void LoadLastValues()
        {
            try
            {
                _lastValueController.LoadLastValues(this, LastValueItems);
            }
            catch (Exception ex)
            {
                Notification.StatusbarWarning("Could not load last saved values: " + ex.Message);
            }
        }

        public void SaveLastValues()
        {
            _lastValueController.SaveLastValues(this, LastValueItems);
        }

        protected LastValueItemCollection LastValueItems
        {
            get { return _lastValueItems; }
            private set { _lastValueItems = value; }
        }

        public List<IB1UserControl> B1UserControls
        {
            get { return _b1UserControls; }
            private set { _b1UserControls = value; }
        }

        public DotNetUserControlCollection DotNetUserControls
        {
            get { return _dotNetUserControls; }
            private set { _dotNetUserControls = value; }
        }


        /// <summary>
        /// A form created for history viewing consumes the flag and is not subscribed, so forms
        /// created after it subscribe normally.
        /// </summary>
        internal void SetupLogInstanceSupport()
        {
            if (_isNextFormAFormHistoryWindow)
            {
                _isNextFormAFormHistoryWindow = false;
            }
            else
            {
                ModuleFormAdapterExFormController.SubscribeLogInstanceOpen(this);
            }
        }

        internal bool TriggerLogInstanceOpenAndReturnTrueIfFormWasOpened(B1ItemEvent pVal)
        {
            // This acts only on a before-event double-click on item 3 of form type 285, on any row
            // but 0.
            if (pVal.FormTypeEx == "285" //ID of a add-on's form type that contains a logInstance matrix
                && pVal.IsDoubleClick("3", EventState.Before)
                && pVal.Row != 0)
            {
                var historyMatrix = B1Form.GetForm(pVal.FormUID).Matrixes["3"];
                var row = historyMatrix.Rows.SelectedRows.FirstOrDefault();

                // Only a selected row whose column 5 matches this form's UDO type is handled;
                // otherwise the method returns false.
                if (row != null && row.GetValueAsString("5") == _udoType) //5 - udo code
                {
                    // Cancelling the event stops the default handling of the double-click, because
                    // this form opens the history view itself.
                    pVal.BubbleEvent = false;

                    var keyValue = row.GetValueAsString("6"); //6 - key
                    var instance = row.GetValueAsInteger("1"); //1 - instance

                    // The flag is set before Activator.CreateInstance so the new instance's
                    // construction and loading see it. That call needs a public parameterless
                    // constructor on the derived type, or it throws MissingMethodException.
                    _isNextFormAFormHistoryWindow = true;

                    ModuleFormAdapterEx newHistoryInstanceForm;
                    try
                    {
                        newHistoryInstanceForm = Activator.CreateInstance(GetType()) as ModuleFormAdapterEx;
                    }
                    catch (MissingMethodException)
                    {
                        newHistoryInstanceForm = null;
                    }
                    // Without a usable instance, the flag is reset so the next normal form is not
                    // treated as a history window. True is still returned because the event is
                    // already cancelled.
                    if (newHistoryInstanceForm == null)
                    {
                        _isNextFormAFormHistoryWindow = false;
                        Notification.StatusbarError(LRF.SboTranslation.FormNotReadyForHistoryModePleaseCloseAndReopenTheForm);
                        return true;
                    }
                    // The new form stays frozen while data loads. LogInstanceOpenAdditionalActions
                    // runs only when loading succeeded, giving derived forms the UDO code, key and
                    // instance.
                    using (newHistoryInstanceForm.Freeze())
                    {
                        var neededReplacementsForUdo = LogInstanceHelper.GetNeededReplacementsForUdo(_udoType);
                        var logInstanceLoaded = LogInstanceHelper.LoadLogInstanceDataAndDisableForm(newHistoryInstanceForm, _udoType, keyValue, instance, neededReplacementsForUdo);
                        if (logInstanceLoaded)
                        {
                            newHistoryInstanceForm.LogInstanceOpenAdditionalActions(new LogInstanceOpenEventArgs(_udoType, keyValue, instance));
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        public virtual void LogInstanceOpenAdditionalActions(LogInstanceOpenEventArgs e)
        { }

        /// <summary>
        /// Key is fixed at construction, while UdoCode and Instance also have public setters.
        /// </summary>
        public class LogInstanceOpenEventArgs
        {
            public string UdoCode { get; set; }
            public string Key { get; private set; }
            public int Instance { get; set; }

            internal LogInstanceOpenEventArgs(string udoCode, string key, int instance)
            {
                UdoCode = udoCode;
                Key = key;
                Instance = instance;
            }
        }

        /// <summary>
        /// The setter changes the SAP form's pane first, then shows or hides each hosted .NET
        /// control. Setting InnerForm.PaneLevel directly would skip that step and leave hosted
        /// controls in their previous visibility.
        /// </summary>
        public int PaneLevel
        {
            get { return InnerForm.PaneLevel; }
            set
            {
                InnerForm.PaneLevel = value;
                DotNetUserControls.HandlePanelevelSwitch(value);
            }
        }
    }
}
