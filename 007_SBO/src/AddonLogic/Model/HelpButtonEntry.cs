/*
 * Groups the help items shown for one form type; the list starts empty and callers fill it through
 * the getter.
 */
using System.Collections.Generic;

namespace SBO.AddonLogic.Model
{
    public class HelpButtonEntry
    {
        public string FormType { get; private set; }
        public List<HelpButtonItem> HelpButtonItems { get; private set; }

        public HelpButtonEntry(string formType)
        {
            FormType = formType;
            HelpButtonItems = new List<HelpButtonItem>();
        }
    }
}
