using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps a combo box: its valid values (value and description) and the chosen one.
    /// </summary>
    public partial class B1ComboBox : B1Item
    {
        private SAPbouiCOM.ComboBox _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1ComboBox(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.ComboBox InnerComboBox
        {
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.ComboBox)InnerItem.Specific); }
        }

        public SAPbouiCOM.ValidValues ValidValues { get { return InnerComboBox.ValidValues; } }
        public BoExpandType ExpandType { get { return InnerComboBox.ExpandType; } set { InnerComboBox.ExpandType = value; } }
        public DataBind DataBind { get { return InnerComboBox.DataBind; } }

        /// <summary>
        /// Whether the combo shows the description of the chosen value instead of the value.
        /// </summary>
        public bool DisplayDescription { get { return DisplayDesc; } set { DisplayDesc = value; } }

        /// <summary>
        /// The chosen value, or an empty text when none is chosen.
        /// </summary>
        public string SelectedValue
        {
            get
            {
                var selected = InnerComboBox.Selected;
                return selected == null ? InnerComboBox.Value.Trim() : selected.Value;
            }
        }

        /// <summary>
        /// The description of the chosen value, or an empty text when none is chosen.
        /// </summary>
        public string SelectedDescription
        {
            get
            {
                var selected = InnerComboBox.Selected;
                return selected == null ? string.Empty : selected.Description;
            }
        }

        public string ValueAsString
        {
            get { return SelectedValue; }
            set { SelectByValue(value); }
        }

        public int ValueAsInteger
        {
            get { return B1ValueText.ToInteger(SelectedValue); }
            set { SelectByValue(B1ValueText.From(value)); }
        }

        public bool ValueAsBoolean
        {
            get { return B1ValueText.ToBoolean(SelectedValue); }
            set { SelectByValue(B1ValueText.From(value)); }
        }

        public bool HasValidValue(string value)
        {
            return InnerComboBox.ValidValues.Cast<ValidValue>().Any(v => v.Value == value);
        }

        public void SelectByValue(string value)
        {
            InnerComboBox.Select(value ?? string.Empty, BoSearchKey.psk_ByValue);
        }

        public void SelectByDescription(string description)
        {
            InnerComboBox.Select(description ?? string.Empty, BoSearchKey.psk_ByDescription);
        }

        public void SelectByIndex(int index)
        {
            InnerComboBox.Select(index, BoSearchKey.psk_Index);
        }

        /// <summary>
        /// Removes every valid value.
        /// </summary>
        public int TabOrder { get { return InnerComboBox.TabOrder; } set { InnerComboBox.TabOrder = value; } }

        public void Clear() => ClearValidValues();

        public void ClearValidValues()
        {
            InnerComboBox.ValidValues.Clear();
        }

        public void AddValidValue(string value, string description)
        {
            InnerComboBox.ValidValues.Add(value, description);
        }

        /// <summary>
        /// Replaces the valid values by the given value-description pairs (in their order).
        /// With selectFirstValue, the first value is chosen when the current value is not among
        /// them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetValidValues(IEnumerable<KeyValuePair<string, string>> validValues, bool selectFirstValue = false)
        {
            ValidValuesFiller.Fill(InnerComboBox.ValidValues, validValues);
            if (!selectFirstValue || InnerComboBox.ValidValues.Count == 0 || InnerComboBox.Selected != null)
                return;
            SelectByIndex(0);
        }
    }

    /// <summary>
    /// Fills client valid values (of combo boxes and combo columns) from value-description pairs.
    /// </summary>
    internal static class ValidValuesFiller
    {
        internal static void Fill(SAPbouiCOM.ValidValues target, IEnumerable<KeyValuePair<string, string>> validValues)
        {
            target.Clear();
            if (validValues == null)
                return;
            foreach (var validValue in validValues)
            {
                // The client keeps a value once; a repeated value keeps its first description.
                if (target.Cast<ValidValue>().Any(v => v.Value == validValue.Key))
                    continue;
                target.Add(validValue.Key, TrimDescription(validValue.Value));
            }
        }

        /// <summary>
        /// The client takes descriptions of up to 254 characters.
        /// </summary>
        private static string TrimDescription(string description)
        {
            description = description ?? string.Empty;
            return description.Length > 254 ? description.Substring(0, 254) : description;
        }
    }
}
