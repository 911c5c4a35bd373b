/*
 * Holds one event type together with the form types it applies to, where an empty list means all
 * forms. The constructor and Add drop null, empty and duplicate form types. Passing no form types
 * switches the entry to all forms, and a later Add with form types cannot switch it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SAPbouiCOM;

namespace SBO.AddonLogic
{
    public class AddonFilterEntry
    {
        private readonly BoEventTypes _eventType;
        private readonly List<string> _formTypes;
        private bool _useSpecific;           

        public AddonFilterEntry(SAPbouiCOM.BoEventTypes eventType, params string[] formTypes)
        {
            _eventType = eventType;
            _formTypes = new List<string>();
            if (formTypes.Length == 0)
            {
                _useSpecific = false;
            }
            else
            {
                // If every form type given is null or empty, the entry is still marked specific
                // but its list stays empty.
                _useSpecific = true;

                foreach (var form in formTypes.Where(formType => !string.IsNullOrEmpty(formType)).Where(formType => !_formTypes.Contains(formType)))
                {
                    _formTypes.Add(form);
                }
            }
        }

        public void Add(string[] formTypes)
        {
            if(formTypes.Length == 0)
            {
                _useSpecific = false;
                _formTypes.Clear();
            }
            else
            {
                // Once the entry covers all forms, further form types are ignored: Add with none,
                // then Add with "139", leaves the list empty.
                if (_useSpecific)
                    foreach (var form in formTypes.Where(formType => !string.IsNullOrEmpty(formType) && !_formTypes.Contains(formType)))
                        _formTypes.Add(form);
            }
        }

        public SAPbouiCOM.BoEventTypes EventType { get { return _eventType; } }

        public List<string> FormTypes { get { return _formTypes; } }

        public override string ToString()
        {
            try
            {
                return String.Format("{0} - ({1} FormTypes)", _eventType, _formTypes.Count);
            }
            catch
            {
                return base.ToString();
            }
        }
    }
}
