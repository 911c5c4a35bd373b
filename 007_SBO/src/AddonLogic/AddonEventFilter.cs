using System;
using System.Collections.Generic;
using System.Text;
using SAPbouiCOM;
using Application = SBO.UI.Connection;
namespace SBO.AddonLogic
{
    /// <summary>
    /// Gathers event types and their form types and turns them into the client's XML event filter.
    /// </summary>
    public class AddonEventFilter
    {
        #region Private field(s)

        private readonly List<AddonFilterEntry> _entries;

        #endregion

        #region Constructor(s)

        public AddonEventFilter()
        {
            _entries = new List<AddonFilterEntry>();
         
            //Status- and progressbar events are disabled as default
            CatchProgressbarEvent = false;
            // Status bar and progress bar events stay off unless a caller turns them on.
            CatchStatusbarEvent = false;
        }

        #endregion

        #region Public Methods
        public void Add(AddonFilterEntry entry)
        {
            // Copies the form types so that the entry is merged through the same path as a direct
            // Add.
            var s = new string[entry.FormTypes.Count];
            for (var i = 0; i < entry.FormTypes.Count; i++)
                s[i] = entry.FormTypes[i];

            Add(entry.EventType, s);
        }
        /// <summary>
        /// Add an <see cref="SAPbouiCOM.BoEventTypes"/> to the filter with selected FormTypes or use "null" or empty to bind it to all.
        /// </summary>
        /// <param name="eventType">An <see cref="SAPbouiCOM.BoEventTypes"/> enum.</param>
        /// <param name="formTypes">The FormTypes to filter on</param>
        public void Add(SAPbouiCOM.BoEventTypes eventType, params string[] formTypes)
        {
            AddonFilterEntry entry = null;

            //Sjekk om vi har et filter for denne typen fra før
            var idx = 0;
            var hasType = false;
            
            // Stops at the first entry with this event type. Add never creates a second entry for
            // the same type.
            while (!hasType && idx < _entries.Count)
            {
                entry = _entries[idx];
                if (entry.EventType == eventType)
                    hasType = true;
                else
                    idx++;
            }

            //Hvis vi har et filter fra før, så legger vi til nye formtypes i dette
            if (hasType)
            {
                // When no form types are given, an existing entry is widened to all forms.
                // Otherwise the new form types are merged into it.
                entry.Add(formTypes);   
            }
            else //Ellers så oppretter vi et nytt
            {
                // A new entry with no form types covers all forms.
                _entries.Add(new AddonFilterEntry(eventType, formTypes));
            }
        }

        /// <summary>
        /// Get <see cref="AddonFilterEntry"/> by index
        /// </summary>
        /// <param name="index">The index of the entry</param>
        /// <returns>An instance of a <see cref="AddonFilterEntry"/> by index</returns>
        public AddonFilterEntry this[int index] { get { return _entries[index]; } }

        /// <summary>
        /// Get the number of entries added to the internal entry collection
        /// </summary>
        public int Count { get { return _entries.Count; } }

        /// <summary>
        /// Reset the current filter.
        /// </summary>
        public void Reset()
        {
            _entries.Clear();
        }

        public bool CatchStatusbarEvent { get; set; }
        public bool CatchProgressbarEvent { get; set; }

        /// <summary>
        /// Register the current filter with SBO
        /// </summary>
        public void ApplyToSap()
        {
            // The whole filter is rebuilt from the entries, and SetFilter replaces what was
            // registered before.
            var b = new StringBuilder();
            b.AppendFormat("<?xml version=\"1.0\" encoding=\"utf-16\"?><filter><events>");

            foreach (var entry in _entries)
            {
                // The client expects the event type as its integer enum value, not as its name.
                b.AppendFormat("<event type=\"{0}\">", Convert.ToInt32(entry.EventType));
                b.AppendFormat("<forms>");
                

                if (entry.FormTypes.Count > 0)
                {
                    foreach (var f in entry.FormTypes)
                    {
                        // Form types are written without XML escaping, so a value containing
                        // quotes or '<' would produce invalid XML.
                        b.AppendFormat("<form form_id=\"{0}\"/>", f);
                    }
                }
                else
                {
                    // An entry without form types becomes the ALL_FORMS wildcard.
                    b.AppendFormat("<form form_id=\"ALL_FORMS\"/>");
                }
                b.AppendFormat("</forms>");
                b.AppendFormat("</event>");
            }
            b.AppendFormat("</events></filter>");


            var filter = new EventFilters();
            filter.LoadFromXML(b.ToString());
            // An empty entry list still sets an empty filter.
            Application.SboApplication.SetFilter(filter);
        }

		/// <summary>
		/// Appends to the current filter from the current addon.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="formTypes">Form types.</param>
        public static void AddToCurrentEventFilter(SAPbouiCOM.BoEventTypes eventType, params string[] formTypes)
        {
            // Works on the filter currently registered with the client, not on this object's
            // entries, so the two can drift apart.
            EventFilters filters = Application.SboApplication.GetFilter();
            
            EventFilter entry = null;
            for (int i = 0; i < filters.Count; i++)
            {
                EventFilter currentEntry = filters.Item(i);
                if (currentEntry.EventType == eventType)
                {
                    entry = currentEntry;
                    break;
                }
            }

            bool changed = false;
            if (entry == null)
            {
                entry = filters.Add(eventType);
                changed = true;
            }

            var currentFormTypes = new List<string>();
            for (int c = 0; c < entry.Count; c++)
                currentFormTypes.Add(entry.Item(c).StringValue);

            foreach (var formType in formTypes)
            {
                if (!currentFormTypes.Contains(formType))
                {
                    entry.AddEx(formType);
                    changed = true;
                }
            }

            // SetFilter is called only when something was added, so repeated calls with the same
            // form types leave the client untouched.
            if (changed)
                Application.SboApplication.SetFilter(filters);
        }
		/// <summary>
		/// Removes from the current filter from the current addon.
		/// </summary>
		/// <param name="eventType">Event type.</param>
		/// <param name="formTypes">Form types.</param>
        public static void RemoveFromCurrentEventFilter(SAPbouiCOM.BoEventTypes eventType, params string[] formTypes)
        {
            EventFilters filters = Application.SboApplication.GetFilter();
            EventFilter entry = null;

            for (int i = 0; i < filters.Count; i++)
            {
                EventFilter currentEntry = filters.Item(i);
                if (currentEntry.EventType == eventType)
                {
                    entry = currentEntry;
                    break;
                }
            }

            // Nothing to remove when this event type has no filter.
            if (entry == null)
                return;

            var currentFormTypes = new List<string>();
            for (int c = 0; c < entry.Count; c++)
                currentFormTypes.Add(entry.Item(c).StringValue);

            bool changed = false;
            foreach (var formType in formTypes)
            {
                if (currentFormTypes.Contains(formType))
                {
                    entry.RemoveEx(formType);
                    // Once an event type's last form type is removed, its filter is dropped
                    // entirely.
                    if(entry.Count == 0)
                        filters.Remove(eventType);

                    changed = true;
                }
            }

            if (changed)
                Application.SboApplication.SetFilter(filters);
        }

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the current <see cref="SBO.AddonLogic.AddonEventFilter"/>.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents the current <see cref="SBO.AddonLogic.AddonEventFilter"/>.</returns>
        public override string ToString()
        {
            try
            {
                var b = new StringBuilder();
                foreach (var entry in _entries)
                {
                    b.AppendLine("Event: " + entry.EventType);
                    if (entry.FormTypes.Count == 0) b.AppendLine("Formtypes: All forms");
                    else b.AppendLine("- Formtypes: " + String.Join(", ", entry.FormTypes.ToArray()));
                    b.AppendLine("-----------------------------------------------------------------------");

                }
                return b.ToString();
            }
            catch
            {
                return string.Empty;
            }
        }
		#endregion
	}
}
