/*
 * Base for add-on forms whose content is a hosted user control shown inside a B1 form of type
 * HostedFormType. Hosted windows are opened through HosterController.MainHosterForm in three ways:
 * when a widget of HostedWidgetType is created, when the menu HostedMenuUid is chosen, or through
 * OpenNewHostedForm. ReloadHostedForm reattaches visible forms that lack a control. Item events on
 * forms of this type are forwarded as resize, close or activate calls keyed by the form's
 * UniqueID, and each event override calls its base handler first.
 */
using System;
using SBO.AddonLogic;
using SBO.UI.Events;
using SBO.UI.HostedForm.Control;

namespace SBO.UI.HostedForm.View
{
    public abstract class HostedB1Form : ModuleFormAdapter
    {
        public abstract String HostedFormType { get; }

        public virtual String HostedMenuUid
        {
            get { return String.Empty; }
        }

        public virtual String HostedWidgetType
        {
            get { return String.Empty; }
        }

        public abstract AbstractHosterForm HostedUserControl { get; }

        public abstract B1Form DesignForm { get; }

        protected HostedB1Form(AddonData addonData)
            : base(addonData)
        {
        }

        public virtual void FormLoaded(B1Form eventForm)
        {
        }

        internal void ReloadHostedForm()
        {
            // Rebuilds hosted windows for forms that already exist: only visible forms get a
            // control, and a form whose UniqueID is already reported as loaded is skipped.
            foreach (var b1Form in B1Form.GetFormsOfType(HostedFormType))
            {
                if (b1Form.Visible && !HosterController.MainHosterForm.IsUserControlAlreadyLoaded(b1Form.UniqueID))
                {
                    HosterController.MainHosterForm.CreateHostedWindow(b1Form, this);
                }
            }
        }

        public override void EventWidget(B1WidgetEvent pVal)
        {
            base.EventWidget(pVal);

            // An empty HostedWidgetType, which is the default, turns this path off. Otherwise the
            // newly created form is handed back to the event through pVal.B1Form.
            if (!string.IsNullOrEmpty(HostedWidgetType) && pVal.IsWidgetCreated(HostedWidgetType))
            {
                pVal.B1Form = HosterController.MainHosterForm.CreateHostedWindow(null, this);
            }
        }

        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);

            // Acts only in the before-action phase of the menu event, and only when HostedMenuUid
            // is set and matches.
            if (!string.IsNullOrEmpty(HostedMenuUid) && pVal.MenuUID == HostedMenuUid && pVal.BeforeAction)
            {
                HosterController.MainHosterForm.CreateHostedWindow(null, this);
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);

            // Events for other form types are ignored. The checks run in the order resize,
            // closing, activated, so one event triggers at most one handler.
            if (pVal.FormTypeEx == HostedFormType)
            {
                //Handle resize
                if (pVal.IsFormResized(eventForm))
                {
                    HosterController.MainHosterForm.HandleResize(eventForm.UniqueID);
                }
                else if (pVal.IsFormClosing())
                {
                    HosterController.MainHosterForm.HandleClose(eventForm.UniqueID);
                }
                else if (pVal.IsFormActivated())
                {
                    HosterController.MainHosterForm.HandleActivate(eventForm.UniqueID);
                }
            }
        }

        internal B1Form OpenNewHostedForm()
        {
            return HosterController.MainHosterForm.CreateHostedWindow(null, this);
        }
    }
}
