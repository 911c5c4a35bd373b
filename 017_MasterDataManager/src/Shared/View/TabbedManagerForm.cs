using System;
using System.Collections.Generic;
using System.Linq;
using MasterDataManager.BusinessPartnerMasterDataManager.View;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;

namespace MasterDataManager.Shared.View
{
    /// <summary>
    /// The frame of the item, document and employee managers: condition header, key/name result
    /// grid and footer on the left; on the right one folder per tab of the manager, then UDF,
    /// Advanced and Special. Find fills the grid; the footer's execute and the Special pane's
    /// actions run on the ticked rows once the user agreed, and show the result form.
    /// TObject is the DI object whose properties the Advanced tab lists.
    /// </summary>
    public abstract class TabbedManagerForm<TObject> : ModuleFormAdapterEx
    {
        private const string FolderPrefix = "BOY_18";

        protected readonly BusinessPartnerHeaderUserControl HeaderUserControl;
        protected readonly KeyNameResultUserControl ResultUserControl;
        protected readonly FooterUserControl FooterUserControl;
        protected readonly UdfTabUserControl UdfTab;
        protected readonly AdvancedTabUserControl AdvancedTab;
        private readonly string _nothingSelected;
        private readonly Action _countUsage;
        private string[] _labels;
        private B1UserControl[] _tabs;

        /// <param name="selectFrom">The key and name expressions and the FROM part of the result grid.</param>
        /// <param name="countUsage">Counts a use of the manager (null: not counted).</param>
        protected TabbedManagerForm(string title, string objectType, string selectFrom, string keyCaption, string nameCaption, string nothingSelected, Action countUsage)
            : base(title, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 1028, 540)
        {
            ConditionController.AddDefaultConditions();
            ObjectType = objectType;
            _nothingSelected = nothingSelected;
            _countUsage = countUsage;
            HeaderUserControl = new BusinessPartnerHeaderUserControl(this, Find, objectType);
            FooterUserControl = new FooterUserControl(this, Execute, ResetAllSettings);
            ResultUserControl = new KeyNameResultUserControl(this, selectFrom, objectType, keyCaption, nameCaption);
            UdfTab = new UdfTabUserControl(this, objectType);
            AdvancedTab = new AdvancedTabUserControl(this);
        }

        /// <summary>The object type of the managed records, which the result form links.</summary>
        protected string ObjectType { get; set; }

        /// <summary>The option tabs among the manager's own tabs.</summary>
        private IEnumerable<OptionsTabUserControl> OptionsTabs
        {
            get { return _tabs.OfType<OptionsTabUserControl>(); }
        }

        /// <summary>
        /// Builds (unless loaded from the XML cache) and fills the form with the manager's own
        /// tabs, in folder order with their folder labels; called at the end of the constructor.
        /// </summary>
        protected void Open(string[] labels, params B1UserControl[] tabs)
        {
            _labels = labels;
            _tabs = tabs;
            B1UserControls.AddRange(new B1UserControl[] { HeaderUserControl, FooterUserControl, ResultUserControl }.Concat(tabs).Concat(new B1UserControl[] { UdfTab, AdvancedTab }));

            DesignForm();

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                ResultUserControl.Format();
                HeaderUserControl.Fill();
                FillTabs();
                UdfTab.Fill();
                UdfTab.Format();
                AdvancedTab.Fill<TObject>();
                AdvancedTab.Format();
                Folders[FolderPrefix + "_1"].Focus();
                PaneLevel = 1;
            }
        }

        /// <summary>Adds the manager's own items, those of its Special pane among them.</summary>
        protected abstract void DesignItems(int specialPane);

        /// <summary>The footer's execute: the tabs' values on the ticked rows (see Run).</summary>
        protected abstract void Execute();

        /// <summary>Fills the manager's own items and tabs; the option tabs start on "do not change".</summary>
        protected virtual void FillTabs()
        {
            foreach (var tab in OptionsTabs)
            {
                tab.Fill();
                tab.Reset();
            }
        }

        protected virtual void ResetAllSettings()
        {
            using (Freeze())
            {
                foreach (var tab in OptionsTabs)
                {
                    tab.Reset();
                }
                UdfTab.Reset();
                AdvancedTab.Reset();
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            if (pVal.FormTypeEx == FormType)
            {
                pVal.HandleFolderPaneSwitch(this, FolderPrefix);
            }
        }

        /// <summary>
        /// Runs an action on the keys of the ticked rows once the user agreed to the question (its
        /// {0} takes their count), and shows its result. Execute also wants valid UDF values.
        /// </summary>
        protected void Run<TKey>(string question, Func<List<TKey>, bool, ResultEntryCollection> action, bool validateUdf = false)
        {
            var keys = ResultUserControl.GetSelectedPrimaryKeys<TKey>();
            if (keys.Count == 0)
            {
                Notification.StatusbarWarning(_nothingSelected);
                return;
            }

            if ((validateUdf && !UdfTab.Validate()) || !Notification.Prompt(string.Format(question, keys.Count)))
            {
                return;
            }

            if (_countUsage != null)
            {
                _countUsage();
            }
            var result = action(keys, FooterUserControl.UseTansactions);
            Notification.StatusbarClear();
            UpdateResultForm.OpenForm(result, ObjectType);
        }

        private void Find()
        {
            ResultUserControl.Fill(HeaderUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

        private void DesignForm()
        {
            // The form is not cached as XML: its option tabs name their items while they design
            // them, so the form is always built from code.
            if (LoadedFromXml())
            {
                return;
            }

            HeaderUserControl.Design(new B1UserControlPlacement(5, 5, 0));
            ResultUserControl.Design(new B1UserControlPlacement(5, 40, 0));
            FooterUserControl.Design(null);
            DesignItems(_tabs.Length + 3);

            var folderLabels = _labels.Concat(new[] { SboTranslation.Udf, SboTranslation.Advanced, Translation.Special })
                .Select((label, i) => new { label, pane = i + 1 }).ToDictionary(x => x.pane, x => x.label);
            Folders.AddRangeEx(FolderPrefix, folderLabels, 635, 400, 370, 47);
            for (var i = 0; i < _tabs.Length; i++)
            {
                _tabs[i].Design(new B1UserControlPlacement(380, 75, i + 1));
            }
            UdfTab.Design(new B1UserControlPlacement(380, 75, _tabs.Length + 1, 610, 360));
            AdvancedTab.Design(new B1UserControlPlacement(380, 75, _tabs.Length + 2, 610, 360));

            AddSupportForHebrewLanguage();
        }
    }
}
