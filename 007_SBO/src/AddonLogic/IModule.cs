/*
 * Declares the three contracts the framework's dispatch code works with: a module, which gets
 * client events with their form, runs setup steps and carries licence facts; a form handler
 * registered with a module, which gets the same events; and a self-handling form, which gets only
 * the events of its own instance, matched on its unique ID while it stays in the open-form list.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.AddonLogic.Model;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;

namespace SBO.AddonLogic
{
    /// <summary>
    /// A feature module of the add-on: its setup steps, the client events it gets and its licence
    /// facts. ModuleAdapter is the base of every module.
    /// </summary>
    public interface IModule
    {
        AddonData AddonData { get; }
        string ModuleProductIdentifier { get; set; }
        bool ModuleLicenseCheck { get; set; }
        /// <summary>
        /// ModuleFormAdapterExFormController.RegisterFormsWithAttributeAutomatically adds one entry
        /// per event type named in each form's B1Form attribute to this filter, keyed by the
        /// attribute's form type, so the filter must exist when that runs.
        /// </summary>
        AddonEventFilter EventFilter { get; }
        AddonEventFilter SetupEventFilter();

        void EventItem(B1ItemEvent pVal, B1Form eventForm);
        void EventMenu(B1MenuEvent pVal, B1Form eventForm);
        void EventPrint(B1PrintEvent pVal, B1Form eventForm);
        void EventProgressBar(B1ProgressBarEvent pVal);
        void EventReportData(B1ReportDataEvent pVal, B1Form eventForm);
        void EventRightClick(B1RightClickEvent pVal, B1Form eventForm);
        void EventStatusBar(string text, BoStatusBarMessageType messageType);
        void EventExternal(ExternalEvent pVal, B1Form eventForm);
        void EventFormData(B1FormDataEvent pVal, B1Form eventForm);
        void EventWidget(B1WidgetEvent pVal);
        /// <summary>
        /// metadataChanges is passed by reference so the module can report a change; writing false
        /// into it would discard a true set before the call.
        /// </summary>
        void EventUpgrade(Version previousVersion, Version runningVersion, ref bool metadataChanges);
        void EventShutdown(bool fullShutdown);

        void SetupData();
        void PostStartup();
        void SetupFields(ref bool metadataChanges);
        /// <summary>
        /// ModuleAdapterController.FindAndApplyLanguages runs the static constructors of the
        /// module's types in namespaces ending in .LRF, which sets their text fields.
        /// </summary>
        void SetupLanguageAutomatically(IModule callingModule);
        void SetupLanguage();
        void SetupMenuItems();
        void SetupUDO(ref bool metadataChanges);
        void SetupTables(ref bool metadataChanges);
        void SetupKeys(ref bool metadataChanges);
        void RemoveMenuItems();
        void SetupUserPermissionTree();
        List<HelpButtonEntry> SetupHelpButtons();
        FeedbackModule ReportFeedback();
        /// <summary>
        /// ModuleFormAdapterController.FindAndRegisterIModuleForms registers each non-abstract
        /// IModuleForm of the module's root namespace once, keyed by full type name.
        /// </summary>
        void RegisterModuleFormsAutomatically(IModule callingModule);
        /// <summary>
        /// HostedB1FormAdapterController reads HosterController.MainHosterForm only when the module
        /// has a non-abstract HostedB1Form, so a module without one never touches the hoster.
        /// </summary>
        void RegisterHostedB1FormsAutomatically(IModule callingModule);
        void PostLicenseCheck(Status licenseStatus);
        void SetupWidgets();
        void SetupLastValueItems();
    }

    /// <summary>
    /// A form handler registered with a module: it gets the module's client events.
    /// </summary>
    public interface IModuleForm
    {
        /// <summary>
        /// Implementations are built by reflection: a public constructor taking AddonData is used
        /// when present, else a parameterless one, whose absence makes Activator.CreateInstance
        /// throw.
        /// </summary>
        B1Form CurrentForm { get; set; }
        void EventItem(B1ItemEvent pVal, B1Form eventForm);
        void EventMenu(B1MenuEvent pVal, B1Form eventForm);
        void EventPrint(B1PrintEvent pVal, B1Form eventForm);
        void EventProgressBar(B1ProgressBarEvent pVal);
        void EventReportData(B1ReportDataEvent pVal, B1Form eventForm);
        void EventFormData(B1FormDataEvent pVal, B1Form eventForm);
        void EventRightClick(B1RightClickEvent pVal, B1Form eventForm);
        void EventStatusBar(string text, BoStatusBarMessageType messageType);
        void EventExternal(ExternalEvent pVal, B1Form eventForm);
        void EventWidget(B1WidgetEvent pVal);
        void SetupLastValueItems();
    }

    /// <summary>
    /// A form of the add-on that is its own handler (ModuleFormAdapterEx): it gets the events of
    /// its own instance.
    /// </summary>
    public interface IModuleFormEx
    {
        string FormType { get; }
        string UniqueID { get; }
        /// <summary>
        /// After an after-action form unload the instance is dropped from the open-form list, so
        /// that call is the last event it gets.
        /// </summary>
        void EventItem(B1ItemEvent pVal);
        void EventMenu(B1MenuEvent pVal);
        void EventFormData(B1FormDataEvent pVal);
        void EventRightClick(B1RightClickEvent pVal);
        void EventExternal(ExternalEvent pVal);
        void EventWidget(B1WidgetEvent pVal);
        void SetupLastValueItems();
    }
}
