using System;
using System.Collections.Generic;
using System.Globalization;
using SAPbouiCOM;
using SBO.UI;
using SBO.UI.FormItems;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
    /// <summary>
    /// A tab of options in two columns, label and input: combos that start on "do not change"
    /// (-999 or "X"), and values that are set only when their change box is ticked.
    /// </summary>
    public abstract class OptionsTabUserControl : B1UserControl
    {
        private readonly string _prefix;
        private readonly List<B1Item> _layout = new List<B1Item>();
        private readonly List<Tuple<B1Item, B1Item>> _valueEdits = new List<Tuple<B1Item, B1Item>>();
        private readonly List<Action> _fills = new List<Action>();
        private readonly List<Action> _resets = new List<Action>();
        private int _count;
        private bool _design;

        protected OptionsTabUserControl(B1Form form, string prefix)
            : base(form)
        {
            _prefix = prefix;
        }

        /// <summary>
        /// Adds the tab's options with AddCombo, AddYesNo and AddValue: their items only in
        /// Design, their data sources also for a form loaded from the XML cache (at Fill).
        /// </summary>
        protected abstract void AddOptions(int paneLevel);

        public override void Design(B1UserControlPlacement placement)
        {
            _design = true;
            AddOptions(placement.Panelevel);
            _design = false;
            PlaceFirstItem(_layout[0], placement);
            Form.PlaceItems(2, true, 15, 5, _layout.ToArray());
            foreach (var valueEdit in _valueEdits)
            {
                valueEdit.Item2.PlaceRightTo(valueEdit.Item1, 1);
            }
        }

        public void Fill()
        {
            if (_count == 0) AddOptions(0);
            _fills.ForEach(x => x());
        }

        public void Reset()
        {
            _resets.ForEach(x => x());
        }

        /// <summary>
        /// A combo of the values with "do not change" in front; returns its data source.
        /// </summary>
        protected string AddCombo(int paneLevel, string caption, Func<Dictionary<string, string>> validValues, bool integerKeys)
        {
            var uid = AddLabel(paneLevel, caption);
            if (_design) AddComboItem(paneLevel, uid);
            _fills.Add(() =>
            {
                if (integerKeys) { Module.PopulateComboBoxAsInteger(Form, uid + "C", validValues(), true); }
                else { Module.PopulateComboBoxAsString(Form, uid + "C", validValues(), true); }
            });
            _resets.Add(() => Form.UserDatasources[uid + "U"].ValueAsString = integerKeys ? Module.IgnoreValueInteger.ToString(CultureInfo.InvariantCulture) : Module.IgnoreValueString);
            return uid + "U";
        }

        /// <summary>
        /// A combo of "do not change", yes and no; returns its data source.
        /// </summary>
        protected string AddYesNo(int paneLevel, string caption)
        {
            var uid = AddLabel(paneLevel, caption);
            if (_design) AddComboItem(paneLevel, uid);
            _fills.Add(() => Module.PopulateComboBoxSpecialIgnoreYesNo(Form, uid + "C"));
            _resets.Add(() => Form.UserDatasources[uid + "U"].ValueAsInteger = Module.IgnoreValueInteger);
            return uid + "U";
        }

        /// <summary>
        /// A value with its change box; returns the value's data source, whose change flag
        /// Changed reads. A date value takes dt_DATE and is read by Date.
        /// </summary>
        protected string AddValue(int paneLevel, string caption, BoDataType dataType = BoDataType.dt_SHORT_TEXT)
        {
            var uid = AddLabel(paneLevel, caption);
            _resets.Add(() =>
            {
                Form.UserDatasources[uid + "U"].ValueAsString = string.Empty;
                Form.UserDatasources[uid + "K"].ValueAsString = "N";
            });
            if (!_design) return uid + "U";
            Form.UserDatasources.Add(uid + "U", dataType, dataType == BoDataType.dt_SHORT_TEXT ? 254 : 0);
            Form.UserDatasources.Add(uid + "K", BoDataType.dt_SHORT_TEXT, 1);
            var checkBox = Form.CheckBoxes.AddToPane(paneLevel, uid + "K", string.Empty, uid + "K", 20);
            _layout.Add(checkBox);
            _valueEdits.Add(Tuple.Create((B1Item)checkBox, (B1Item)Form.EditTexts.AddToPane(paneLevel, uid + "E", string.Empty, uid + "U", 270)));
            return uid + "U";
        }

        protected string Text(string dataSource)
        {
            return Form.UserDatasources[dataSource].ValueAsString;
        }

        protected int Integer(string dataSource)
        {
            return Form.UserDatasources[dataSource].ValueAsInteger;
        }

        protected double Number(string dataSource)
        {
            double value;
            return double.TryParse(Text(dataSource), NumberStyles.Any, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        protected DateTime Date(string dataSource)
        {
            return Form.UserDatasources[dataSource].ValueAsDateTime;
        }

        protected bool Changed(string dataSource)
        {
            return Form.UserDatasources[dataSource.Substring(0, dataSource.Length - 1) + "K"].ValueAsBoolean;
        }

        /// <summary>
        /// A changed value as a number, else -999 (do not change).
        /// </summary>
        protected int ChangedInteger(string dataSource)
        {
            return Changed(dataSource) ? (int)Number(dataSource) : Module.IgnoreValueInteger;
        }

        private string AddLabel(int paneLevel, string caption)
        {
            var uid = _prefix + (++_count).ToString(CultureInfo.InvariantCulture);
            if (_design) _layout.Add(Form.StaticTexts.AddToPane(paneLevel, uid + "S", caption, 220));
            return uid;
        }

        private void AddComboItem(int paneLevel, string uid)
        {
            Form.UserDatasources.Add(uid + "U", BoDataType.dt_SHORT_TEXT, 30);
            _layout.Add(Form.ComboBoxes.AddToPane(paneLevel, uid + "C", true, uid + "U", 300));
        }
    }
}
