// Stand-in for the client's UI API (SAPbouiCOM): event filters, which event types (and for which
// form types) the client passes to the add-on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace SAPbouiCOM
{
    public class EventFilters : IEnumerable
    {
        private readonly List<EventFilter> _filters = new List<EventFilter>();

        public int Count => _filters.Count;

        public EventFilter Add(BoEventTypes EventType)
        {
            var filter = _filters.FirstOrDefault(f => f.EventType == EventType);
            if (filter == null) _filters.Add(filter = new EventFilter(EventType));
            return filter;
        }

        public EventFilter Item(object Index)
        {
            if (Index is BoEventTypes type) return _filters.FirstOrDefault(f => f.EventType == type) ?? throw Errors.Com("Event filter - Not found (" + type + ")");
            return _filters[Convert.ToInt32(Index, CultureInfo.InvariantCulture)];
        }

        public void Remove(BoEventTypes EventType) => _filters.RemoveAll(f => f.EventType == EventType);

        public void Reset() => _filters.Clear();

        /// <summary>Reads &lt;filter&gt;&lt;events&gt;&lt;event type="n"&gt;&lt;forms&gt;&lt;form form_id=".."/&gt;…; it replaces the filters.</summary>
        public void LoadFromXML(string XmlData)
        {
            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(XmlData);
            _filters.Clear();
            foreach (XmlElement e in doc.SelectNodes("//events/event"))
            {
                var filter = Add((BoEventTypes)Values.Int(e.GetAttribute("type")));
                foreach (XmlElement f in e.SelectNodes("forms/form"))
                    filter.AddEx(f.GetAttribute("form_id"));
            }
        }

        public string GetAsXML()
        {
            var xml = new System.Text.StringBuilder("<?xml version=\"1.0\" encoding=\"utf-16\"?><filter><events>");
            foreach (var filter in _filters)
            {
                xml.AppendFormat("<event type=\"{0}\"><forms>", (int)filter.EventType);
                foreach (var form in filter.FormTypes) xml.AppendFormat("<form form_id=\"{0}\"/>", XmlText.Escape(form));
                xml.Append("</forms></event>");
            }
            return xml.Append("</events></filter>").ToString();
        }

        public IEnumerator GetEnumerator() => _filters.GetEnumerator();

        internal EventFilters Copy()
        {
            var copy = new EventFilters();
            foreach (var filter in _filters)
            {
                var f = copy.Add(filter.EventType);
                foreach (var form in filter.FormTypes) f.AddEx(form);
            }
            return copy;
        }

        /// <summary>Whether an event of the type on a form of the type passes (no form list or ALL_FORMS: every form).</summary>
        internal bool Passes(BoEventTypes type, string formType)
        {
            var filter = _filters.FirstOrDefault(f => f.EventType == type);
            if (filter == null) return false;
            return filter.FormTypes.Count == 0 || filter.FormTypes.Contains("ALL_FORMS") || formType == null || filter.FormTypes.Contains(formType);
        }
    }

    /// <summary>One event type of a filter with its form types.</summary>
    public class EventFilter
    {
        internal readonly List<string> FormTypes = new List<string>();

        internal EventFilter(BoEventTypes type) { EventType = type; }

        public BoEventTypes EventType { get; }
        public int Count => FormTypes.Count;

        public FormTypeFilter Item(int Index) => new FormTypeFilter(FormTypes[Index]);

        public void AddEx(string FormType)
        {
            if (!string.IsNullOrEmpty(FormType) && !FormTypes.Contains(FormType)) FormTypes.Add(FormType);
        }

        public void RemoveEx(string FormType) => FormTypes.Remove(FormType);
    }

    public class FormTypeFilter
    {
        internal FormTypeFilter(string formType) { StringValue = formType; }

        public string StringValue { get; }
    }
}
