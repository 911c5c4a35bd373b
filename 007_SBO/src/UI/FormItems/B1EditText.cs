/*
 * Wraps a client edit field. InnerEditText casts the item's Specific once and caches it. The typed
 * ValueAs properties convert the field's raw Value text through B1ValueText in both directions,
 * and the remaining properties pass straight through to the client object. The SetDatasourceValue
 * overloads here write into the form's user data source named by the field's DataBind alias. The
 * partial part's string overload goes through B1DataSourceValue to a user or DB source.
 */
using System;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.Businesslogic;

namespace SBO.UI.FormItems
{
    /// <summary>
    /// Wraps an edit field (or text area) with typed access to its value.
    /// </summary>
    public partial class B1EditText : B1Item
    {
        private SAPbouiCOM.EditText _cachedInnerSpecific;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public B1EditText(SAPbouiCOM.Item innerItem, B1Form innerB1Form) : base(innerItem, innerB1Form)
        {
        }

        public SAPbouiCOM.EditText InnerEditText
        {
            // The cast happens on first access only; later reads return the cached reference.
            get { return _cachedInnerSpecific ?? (_cachedInnerSpecific = (SAPbouiCOM.EditText)InnerItem.Specific); }
        }

        /// <summary>
        /// This is the raw text, not trimmed. Each ValueAs getter below reads this same text.
        /// </summary>
        public string Value { get { return InnerEditText.Value; } set { InnerEditText.Value = value; } }

        /// <summary>
        /// The value without surrounding blanks.
        /// </summary>
        public string ValueAsString
        {
            // Trimming here is what makes IsEmpty treat a field holding only blanks as empty.
            get { return InnerEditText.Value.Trim(); }
            // A null value is turned into an empty text before it reaches the client object.
            set { InnerEditText.Value = value ?? string.Empty; }
        }

        public int ValueAsInteger
        {
            // Parsing and formatting both go through B1ValueText, so each typed getter reads the
            // text format its setter writes.
            get { return B1ValueText.ToInteger(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        public double ValueAsDouble
        {
            get { return B1ValueText.ToDouble(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        public decimal ValueAsDecimal
        {
            get { return B1ValueText.ToDecimal(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        /// <summary>
        /// An empty field reads as DateTime.MinValue, and DateTime.MinValue empties it.
        /// </summary>
        public DateTime ValueAsDateTime
        {
            get { return B1ValueText.ToDateTime(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        public bool ValueAsBoolean
        {
            get { return B1ValueText.ToBoolean(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        public B1Time ValueAsB1Time
        {
            get { return B1ValueText.ToB1Time(InnerEditText.Value); }
            set { InnerEditText.Value = B1ValueText.From(value); }
        }

        /// <summary>
        /// This is true for an empty field and for one holding only blanks, because ValueAsString
        /// trims first; for example, "   " gives true.
        /// </summary>
        public bool IsEmpty { get { return string.IsNullOrEmpty(ValueAsString); } }

        public bool Active { get { return InnerEditText.Active; } set { InnerEditText.Active = value; } }
        public string ChooseFromListUID { get { return InnerEditText.ChooseFromListUID; } set { InnerEditText.ChooseFromListUID = value; } }
        public string ChooseFromListAlias { get { return InnerEditText.ChooseFromListAlias; } set { InnerEditText.ChooseFromListAlias = value; } }
        public bool IsPassword { get { return InnerEditText.IsPassword; } set { InnerEditText.IsPassword = value; } }
        public bool SuppressZeros { get { return InnerEditText.SuppressZeros; } set { InnerEditText.SuppressZeros = value; } }
        public int TabOrder { get { return InnerEditText.TabOrder; } set { InnerEditText.TabOrder = value; } }
        public BoScrollBars ScrollBars { get { return InnerEditText.ScrollBars; } set { InnerEditText.ScrollBars = value; } }
        public DataBind DataBind { get { return InnerEditText.DataBind; } }

        /// <summary>
        /// Sets the user datasource the field is bound to, so the field shows the value
        /// (DateTime.MinValue empties a date).
        /// </summary>
        public void SetDatasourceValue(DateTime value)
        {
            // The field must be bound to a user data source, since the alias is looked up in the
            // form's UserDatasources. SetDatasourceValue(string) in the partial part also handles
            // DB-bound and unbound fields.
            InnerB1Form.UserDatasources[DataBind.Alias].ValueAsDateTime = value;
        }

        public void SetDatasourceValue(int value)
        {
            // This uses the same alias lookup as the DateTime overload; the conversion of the int
            // is left to the user data source's ValueAsInteger.
            InnerB1Form.UserDatasources[DataBind.Alias].ValueAsInteger = value;
        }


        /// <summary>
        /// Lets the user pick the value from a choose-from-list by the given field of its object.
        /// </summary>
        public void SetChooseFromList(string chooseFromListUid, string alias)
        {
            // The UID should match the UniqueID of a choose-from-list on this form, and the alias
            // names a field of that list's object type.
            ChooseFromListUID = chooseFromListUid;
            ChooseFromListAlias = alias;
        }
    }
}
