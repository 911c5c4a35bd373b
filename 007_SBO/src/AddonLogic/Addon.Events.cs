/*
 * Routes the client's UI events to the framework and to the add-on's modules. Start calls
 * SubscribeToEvents after the event filter has been applied. Each handler wraps the raw event,
 * looks up its form and passes the event through Dispatch, to the framework's handlers first and
 * then to each module in the order of _modules. Modules cancel the client's action through the
 * event's BubbleEvent, which is copied back once dispatch ends, even after a fault. Shutdown tells
 * every module and then ends the message loop that Start runs.
 */
using System;
using System.IO;
using SAPbouiCOM;
using SBO.AddonLogic.Model;
using SBO.AddonLogic.View;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;

namespace SBO.AddonLogic
{
    public static partial class Addon
    {
        private static void SubscribeToEvents()
        {
            var application = UI.Connection.SboApplication;
            // Each handler is attached once here, so a second call to this method would make every
            // event run twice.
            application.ItemEvent += OnItemEvent;
            application.MenuEvent += OnMenuEvent;
            application.RightClickEvent += OnRightClickEvent;
            application.FormDataEvent += OnFormDataEvent;
            application.PrintEvent += OnPrintEvent;
            application.ReportDataEvent += OnReportDataEvent;
            application.WidgetEvent += OnWidgetEvent;
            application.StatusBarEvent += OnStatusBarEvent;
            application.ProgressBarEvent += OnProgressBarEvent;
            application.AppEvent += OnAppEvent;
            B1Form.FormLoadedFromXml += OnFormLoadedFromXml;
        }

        /// <summary>
        /// The open form of an event, or null when it is gone (e.g. after it was unloaded).
        /// </summary>
        private static B1Form EventForm(string formUid)
        {
            // GetForm is reached only after IsFormOpen, so a handler never asks for a form that
            // the client has already closed.
            if (string.IsNullOrEmpty(formUid) || !B1Form.IsFormOpen(formUid, false))
                return null;
            return B1Form.GetForm(formUid);
        }

        /// <summary>
        /// Runs an event handler; a fault in it is shown through ShowError and the client goes on.
        /// </summary>
        private static void Dispatch(Action handler)
        {
            try
            {
                // If the handler throws, the modules after the failing one miss this event, but
                // the caller still reads BubbleEvent afterwards.
                handler();
            }
            catch (Exception e)
            {
                ShowError(e, ErrorSource.Addon, SendErrorCategory.None);
            }
        }

        private static void OnItemEvent(string formUid, ref ItemEvent pVal, out bool bubbleEvent)
        {
            var e = new B1ItemEvent(formUid, pVal);
            // The form is looked up before the handlers run, so every module gets the same form
            // object, or null.
            var form = EventForm(formUid);
            Dispatch(() =>
            {
                // The form controller gets null as its form, while the demo licence form and the
                // modules get the looked-up form.
                ModuleFormAdapterExFormController.EventItem(e, null);
                DemoLicenseForm.EventItem(e, form);
                foreach (IModule module in _modules)
                    module.EventItem(e, form);
                // The flag stays set until RunFeedbackRoutine clears it, so the routine runs once
                // per request and not on every item event.
                if (ShowPaticipateFeedbackForm)
                    RunFeedbackRoutine();
            });
            // Any handler may set BubbleEvent to false, and this stops the client from carrying
            // out its own action.
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnMenuEvent(ref MenuEvent pVal, out bool bubbleEvent)
        {
            var e = new B1MenuEvent(pVal);
            // A menu event names no form, so the form active at the time of the click is used.
            var form = B1Form.ActiveForm;
            Dispatch(() =>
            {
                // The framework's own menu entries are handled before the modules see the click.
                HandleFrameworkMenu(e, form);
                ModuleFormAdapterExFormController.EventMenu(e, null, form);
                foreach (IModule module in _modules)
                    module.EventMenu(e, form);
            });
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnRightClickEvent(ref ContextMenuInfo eventInfo, out bool bubbleEvent)
        {
            var e = new B1RightClickEvent(eventInfo);
            var form = EventForm(eventInfo.FormUID);
            Dispatch(() =>
            {
                ModuleFormAdapterExFormController.EventRightClick(e, null);
                foreach (IModule module in _modules)
                    module.EventRightClick(e, form);
            });
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnFormDataEvent(ref BusinessObjectInfo businessObjectInfo, out bool bubbleEvent)
        {
            var e = new B1FormDataEvent(businessObjectInfo);
            var form = EventForm(businessObjectInfo.FormUID);
            Dispatch(() =>
            {
                ModuleFormAdapterExFormController.EventFormData(e, null);
                foreach (IModule module in _modules)
                    module.EventFormData(e, form);
            });
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnPrintEvent(ref PrintEventInfo eventInfo, out bool bubbleEvent)
        {
            var e = new B1PrintEvent(eventInfo);
            var form = EventForm(eventInfo.FormUID);
            Dispatch(() =>
            {
                foreach (IModule module in _modules)
                    module.EventPrint(e, form);
            });
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnReportDataEvent(ref ReportDataInfo eventInfo, out bool bubbleEvent)
        {
            var e = new B1ReportDataEvent(eventInfo);
            var form = EventForm(eventInfo.FormUID);
            Dispatch(() =>
            {
                foreach (IModule module in _modules)
                    module.EventReportData(e, form);
            });
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnWidgetEvent(ref WidgetData widgetData, out bool bubbleEvent)
        {
            // The widget's form goes inside the event itself, because EventWidget takes no form
            // argument.
            var e = new B1WidgetEvent(widgetData, EventForm(widgetData.FormUID));
            Dispatch(() =>
            {
                // A module can set e.B1Form to a form it has built for this widget.
                foreach (IModule module in _modules)
                    module.EventWidget(e);
            });
            // The form a module made for the widget is the one the client shows in it.
            if (e.B1Form != null)
                widgetData.FormUID = e.B1Form.UniqueID;
            bubbleEvent = e.BubbleEvent;
        }

        private static void OnStatusBarEvent(string text, BoStatusBarMessageType messageType)
        {
            // CatchStatusbarEvent is turned on by SetupEventFilter when any module's filter asks
            // for status bar events; if none asks, the modules never see these events.
            if (!CatchStatusbarEvent)
                return;
            Dispatch(() =>
            {
                foreach (IModule module in _modules)
                    module.EventStatusBar(text, messageType);
            });
        }

        private static void OnProgressBarEvent(ref ProgressBarEvent pVal, out bool bubbleEvent)
        {
            // The event is built even when it is not dispatched, so BubbleEvent keeps its starting
            // value in that case.
            var e = new B1ProgressBarEvent(pVal);
            if (CatchProgressbarEvent)
            {
                Dispatch(() =>
                {
                    foreach (IModule module in _modules)
                        module.EventProgressBar(e);
                });
            }
            bubbleEvent = e.BubbleEvent;
        }

        /// <summary>
        /// The client shuts down, changes company or language, or loses its server: the add-on
        /// ends with it.
        /// </summary>
        private static void OnAppEvent(BoAppEventTypes eventType)
        {
            // Every event type that reaches this handler ends the add-on, whatever the type is.
            Shutdown();
        }

        private static void Shutdown()
        {
            foreach (IModule module in _modules)
            {
                try
                {
                    // Each module has its own try block, so a module that throws does not keep the
                    // modules after it from shutting down.
                    module.EventShutdown(true);
                }
                catch (Exception e)
                {
                    Logging.Log.WriteDefaultLogEntry("Error during shutdown: " + e, Logging.LogEntryType.Error);
                }
            }
            // Exit ends the Application.Run loop in Start, so Start returns and disposes the
            // memory timer.
            System.Windows.Forms.Application.Exit();
        }

        /// <summary>
        /// One of the add-on's forms was loaded from its cached XML: the modules hear of it as an
        /// external event, as they would of a form built in code.
        /// </summary>
        private static void OnFormLoadedFromXml(B1Form form)
        {
            // With this switch off, forms loaded from XML raise no event for the modules.
            if (!B1Form.SendExternalEventOnLoadOfXmlForm)
                return;
            // The event is sent as FormVisible and carries the form's unique ID and its type.
            var e = new ExternalEvent(ExternalEventType.FormVisible, form.UniqueID, form.TypeEx);
            Dispatch(() =>
            {
                ModuleFormAdapterExFormController.EventExternal(e, null);
                foreach (IModule module in _modules)
                    module.EventExternal(e, form);
            });
        }

        /// <summary>
        /// The framework's own menu entries, acting on the active form.
        /// </summary>
        private static void HandleFrameworkMenu(B1MenuEvent pVal, B1Form activeForm)
        {
            // Only the after-action pass acts, so a single click does not run the entry twice.
            if (pVal.BeforeAction)
                return;
            switch (pVal.MenuUID)
            {
                case SboFunctionMenuItems.FormSpy:
                    new FormSpyForm(activeForm);
                    break;
                case SboFunctionMenuItems.UnfreezeCurrentWindow:
                    activeForm?.UnFreeze();
                    break;
                case SboFunctionMenuItems.SaveCurrentWindowAsXml:
                    if (activeForm != null)
                    {
                        // The file is named after the form type, e.g. form type 139 gives 139.xml
                        // in the user folder, and saving the same type again overwrites it.
                        var path = Path.Combine(AddonData.GetUserFolder(), activeForm.TypeEx + ".xml");
                        File.WriteAllText(path, activeForm.InnerForm.GetAsXML());
                        Notification.StatusbarSuccess(path);
                    }
                    break;
                case SboFunctionMenuItems.XmlMode:
                    // Each click flips the mode, and the menu's check mark is set to match the new
                    // value.
                    AddonData.IsXmlMode = !AddonData.IsXmlMode;
                    B1MenuItem.GetMenuItem(SboFunctionMenuItems.XmlMode).InnerMenuItem.Checked = AddonData.IsXmlMode;
                    break;
                default:
                    // An unknown menu ID does nothing here.
                    if (pVal.MenuUID == SboFunctionMenuItems.ShutdownAddon)
                        Shutdown();
                    break;
            }
        }
    }
}
