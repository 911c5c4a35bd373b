using System;
using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;
using SBO.UI;
using SBO.UI.Events;

namespace SBO.AddonLogic
{
    /// <summary>
    /// Keeps the open forms of the add-on that handle their own events (ModuleFormAdapterEx) and
    /// hands each the events of its own instance. A form belongs to the module whose root
    /// namespace it shares; the framework's own forms (root SBO) get their events from Addon.
    /// </summary>
    public static class ModuleFormAdapterExFormController
    {
        private static readonly List<ModuleFormAdapterExWrapper> _openForms = new List<ModuleFormAdapterExWrapper>();

        /// <summary>
        /// Forgets the forms of an earlier start: a new connection to the client has none open.
        /// </summary>
        internal static void Clear()
        {
            _openForms.Clear();
        }

        internal static void AddNewForm(ModuleFormAdapterEx form)
        {
            _openForms.Add(new ModuleFormAdapterExWrapper(form.TypeEx, form.UniqueID, form, form.GetType().FullName));
        }

        internal static void SubscribeLogInstanceOpen(ModuleFormAdapterEx form)
        {
            foreach (var wrapper in _openForms.Where(x => x.Form == form))
                wrapper.IsSubscribedToLogInstanceOpen = true;
        }

        private static string RootNamespace(string fullName)
        {
            var dot = fullName.IndexOf('.');
            return dot < 0 ? fullName : fullName.Substring(0, dot);
        }

        private static IEnumerable<ModuleFormAdapterExWrapper> FormsOf(IModule module, string formUid)
        {
            var root = RootNamespace(module == null ? typeof(Addon).FullName : module.GetType().FullName);
            return _openForms.Where(x => RootNamespace(x.FullTypeName) == root && (formUid == null || x.UniqueId == formUid)).ToList();
        }

        /// <summary>
        /// The form's own handler gets the event; a form of the client's change-log window (285)
        /// opens the history of a subscribed form instead. A closed form is forgotten.
        /// </summary>
        public static void EventItem(B1ItemEvent pVal, IModule module)
        {
            foreach (var wrapper in FormsOf(module, null).Where(x => x.IsSubscribedToLogInstanceOpen))
            {
                if (wrapper.Form.TriggerLogInstanceOpenAndReturnTrueIfFormWasOpened(pVal))
                    return;
            }
            foreach (var wrapper in FormsOf(module, pVal.FormUID))
            {
                wrapper.Form.EventItem(pVal);
                if (pVal.EventType == BoEventTypes.et_FORM_UNLOAD && !pVal.BeforeAction)
                    _openForms.Remove(wrapper);
            }
        }

        public static void EventMenu(B1MenuEvent pVal, IModule module, B1Form eventForm)
        {
            if (eventForm == null)
                return;
            foreach (var wrapper in FormsOf(module, eventForm.UniqueID))
                wrapper.Form.EventMenu(pVal);
        }

        public static void EventRightClick(B1RightClickEvent pVal, IModule module)
        {
            foreach (var wrapper in FormsOf(module, pVal.FormUID))
                wrapper.Form.EventRightClick(pVal);
        }

        public static void EventExternal(ExternalEvent pVal, IModule module)
        {
            foreach (var wrapper in FormsOf(module, pVal.FormUID))
                wrapper.Form.EventExternal(pVal);
        }

        public static void EventFormData(B1FormDataEvent pVal, IModule module)
        {
            foreach (var wrapper in FormsOf(module, pVal.FormUID))
                wrapper.Form.EventFormData(pVal);
        }

        public static void EventWidget(B1WidgetEvent pVal, IModule module)
        {
            if (pVal.B1Form == null)
                return;
            foreach (var wrapper in FormsOf(module, pVal.B1Form.UniqueID))
                wrapper.Form.EventWidget(pVal);
        }

        public static void SetupLastValueItems(IModule module)
        {
            foreach (var wrapper in FormsOf(module, null))
                wrapper.Form.SetupLastValueItems();
        }

        /// <summary>
        /// Adds the events named in the B1Form attribute of each of the module's forms to the
        /// module's event filter, for that form type.
        /// </summary>
        public static void RegisterFormsWithAttributeAutomatically(IModule module)
        {
            var root = RootNamespace(module.GetType().FullName);
            var formTypes = module.GetType().Assembly.GetTypes()
                .Where(t => typeof(ModuleFormAdapterEx).IsAssignableFrom(t) && t.FullName != null && RootNamespace(t.FullName) == root);
            foreach (var type in formTypes)
            {
                var attribute = Attribute.GetCustomAttribute(type, typeof(B1FormAttribute)) as B1FormAttribute;
                if (attribute == null)
                    continue;
                foreach (var eventType in attribute.B1EventTypes)
                    module.EventFilter.Add((BoEventTypes)eventType, attribute.FormType);
            }
        }
    }
}
