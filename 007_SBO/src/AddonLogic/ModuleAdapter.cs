/*
 * Base class for an add-on module. It fans each incoming SAP Business One UI event out to the
 * module's registered forms and supplies empty virtual hooks for setup, upgrade, license and
 * shutdown steps that derived modules override. Most event methods first pass the event to
 * ModuleFormAdapterExFormController and then loop over ModuleForms. For each form they set
 * CurrentForm to the event's form before calling its handler, so overrides that call base keep
 * that order. ModuleForms starts empty and is filled by RegisterModuleFormsAutomatically; until
 * then, the loops do nothing.
 */
using System;
using System.Collections.Generic;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.Model;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    public abstract class ModuleAdapter : IModule
    {
        /// <summary>
        /// Each concrete module must supply its own filter here. The constructor only seeds
        /// EventFilter with a new empty instance, and nothing in this class assigns this method's
        /// result to it.
        /// </summary>
        public abstract AddonEventFilter SetupEventFilter();

        /// <summary>
        ///   Only Constructor!
        /// </summary>
        /// <param name = "addonData">Gives access to all the important AddonData</param>
        protected ModuleAdapter(AddonData addonData)
        {
            // Defaults are license checking off and an empty product identifier; both can be
            // changed later through their public setters.
            AddonData = addonData;
            EventFilter = new AddonEventFilter();
            ModuleForms = new ModuleFormCollection();
            ModuleLicenseCheck = false;
            ModuleProductIdentifier = string.Empty;
        }

        protected ModuleFormCollection ModuleForms { get; private set; }
        public AddonData AddonData { get; protected set; }
        public string ModuleProductIdentifier { get; set; }
      
        public AddonEventFilter EventFilter { get; protected set; }
        public bool ModuleLicenseCheck { get; set; }

        /// <summary>
        /// Calling base.EventItem will raise all Events for the 
        /// SAPbouiCOM.B1Forms in this module.
        /// Surround your custom code with try/catch statements for increased stability!
        /// </summary>
        public virtual void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            //process other events
            ModuleFormAdapterExFormController.EventItem(pVal, this);
            // CurrentForm is reassigned before each call so a form's handler sees the form that
            // raised this event. It stays set after the loop ends.
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventItem(pVal, eventForm);
            }
        }

        /// <summary>
        /// Calling base.EventMenu will raise all Events for the 
        /// SAPbouiCOM.B1Forms in this module.
        /// Surround your custom code with try/catch statements for increased stability!
        /// </summary>
        public virtual void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            //process other events
            ModuleFormAdapterExFormController.EventMenu(pVal, this, eventForm);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventMenu(pVal, eventForm);
            }
        }

        public virtual void EventPrint(B1PrintEvent pVal, B1Form eventForm)
        {
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventPrint(pVal, eventForm);
            }
        }

        /// <summary>
        /// Progress bar events carry no form, so CurrentForm is not touched and each form keeps
        /// whatever the previous event set.
        /// </summary>
        public virtual void EventProgressBar(B1ProgressBarEvent pVal)
        {
            //process ProgressBarEvents
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.EventProgressBar(pVal);
            }
        }

        public virtual void EventReportData(B1ReportDataEvent pVal, B1Form eventForm)
        {
            //process ReportData
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventReportData(pVal, eventForm);
            }
        }

        /// <summary>
        /// Unlike most form-bound events here, CurrentForm is not updated, so handlers get
        /// eventForm only as the argument.
        /// </summary>
        public virtual void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
        {
            //process other events
            ModuleFormAdapterExFormController.EventRightClick(pVal, this);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.EventRightClick(pVal, eventForm);
            }
        }

        public virtual void EventStatusBar(string text, BoStatusBarMessageType messageType)
        {
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.EventStatusBar(text, messageType);
            }
        }

        public virtual void EventExternal(ExternalEvent pVal, B1Form eventForm)
        {
            ModuleFormAdapterExFormController.EventExternal(pVal, this);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventExternal(pVal, eventForm);
            }
        }

        public virtual void EventFormData(B1FormDataEvent pVal, B1Form eventForm)
        {
            ModuleFormAdapterExFormController.EventFormData(pVal, this);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = eventForm;
                moduleForm.EventFormData(pVal, eventForm);
            }
        }

        public virtual void SetupData() { }

        public virtual void PostStartup() { }

        /// <summary>
        /// Hooks that take ref bool metadataChanges let an override report that it altered database
        /// metadata; the base versions leave the flag untouched.
        /// </summary>
        public virtual void SetupFields(ref bool metadataChanges) { }

        /// <summary>
        /// This delegates with the module passed in rather than this, so the languages applied are
        /// those found for callingModule.
        /// </summary>
        public void SetupLanguageAutomatically(IModule callingModule)
        {
            ModuleAdapterController.FindAndApplyLanguages(callingModule);
        }

        /// <summary>
        /// Override for detailed setup
        /// </summary>
        public virtual void SetupLanguage() { }

        public virtual void SetupMenuItems() { }

        public virtual void SetupUDO(ref bool metadataChanges) { }
        public virtual void SetupTables(ref bool metadataChanges) { }
        public virtual void SetupKeys(ref bool metadataChanges) { }

        public virtual void RemoveMenuItems() { }

        public virtual void SetupUserPermissionTree() { }

        /// <summary>
        /// The base returns a new empty list, never null, so callers can iterate the result without
        /// a null check.
        /// </summary>
        public virtual List<HelpButtonEntry> SetupHelpButtons()
        {
            return new List<HelpButtonEntry>();
        }

        /// <summary>
        /// The base returns null, so there is no feedback module unless an override supplies one.
        /// </summary>
        public virtual FeedbackModule ReportFeedback()
        {
            return null;
        }

        /// <summary>
        /// This fills the protected ModuleForms collection that every event loop above iterates, so
        /// it must run before form events are expected to reach the forms.
        /// </summary>
        public virtual void RegisterModuleFormsAutomatically(IModule callingModule)
        {
            ModuleFormAdapterController.FindAndRegisterIModuleForms(callingModule, ModuleForms, AddonData);
        }

        public virtual void RegisterHostedB1FormsAutomatically(IModule callingModule)
        {
            //by default:
            HostedB1FormAdapterController.FindAndRegisterHostedB1Forms(callingModule, AddonData);
        }

        public virtual void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges) { }

        public virtual void PostLicenseCheck(Status licenseStatus) { }

        public virtual void EventShutdown(bool fullShutdown) { }

        public virtual void SetupWidgets() { }

        /// <summary>
        /// A widget event carries its own form, so CurrentForm is taken from pVal.B1Form rather
        /// than from a separate argument.
        /// </summary>
        public virtual void EventWidget(B1WidgetEvent pVal)
        {
            ModuleFormAdapterExFormController.EventWidget(pVal, this);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.CurrentForm = pVal.B1Form;
                moduleForm.EventWidget(pVal);
            }
        }

        /// <summary>
        /// This is not virtual: the controller sets up its items first, then each registered form
        /// gets its own SetupLastValueItems call.
        /// </summary>
        public void SetupLastValueItems()
        {
            ModuleFormAdapterExFormController.SetupLastValueItems(this);
            foreach (IModuleForm moduleForm in ModuleForms)
            {
                moduleForm.SetupLastValueItems();
            }
        }
    }
}
