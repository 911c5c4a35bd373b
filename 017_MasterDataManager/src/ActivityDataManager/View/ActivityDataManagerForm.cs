/*
 * Runs a bulk editor for activities: the user enters or picks an SQL condition in the header, Find
 * fills the result grid, and the selected rows are either updated with the options from the
 * Header, General, UDF and Advanced tabs or removed from the Special tab. Both actions read the
 * selected primary keys, ask for confirmation, disable the header, footer and delete button, and
 * run an ActivityUpdater or ActivityRemover as a task. Progress events go to the status bar. When
 * the task ends, OperationCompleted shows either the error or the result form, and then the
 * controls are enabled again. The header and footer get Find, Execute and ResetAllSettings as
 * callbacks, so those methods are started from inside the user controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SBO;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.Businesslogic;
using SBO.AddonLogic;
using SBO.AddonLogic.Model;
using Udf = SBO.Businesslogic.UdfHelper.Udf;
using SBO.AddonLogic.LRF;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.View;
using MasterDataManager.ActivityDataManager.Control;
using MasterDataManager.ActivityDataManager.Model;
using MasterDataManager.Shared.Model;

namespace MasterDataManager.ActivityDataManager.View
{
    /// <summary>
    /// Registers the form under the same type string as FormType, together with the event types
    /// listed here.
    /// </summary>
    [B1Form("BOY_81_ACTDM", B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick, B1EventTypes.Validate, B1EventTypes.MatrixLinkPressed)]
    public class ActivityDataManagerForm : ModuleFormAdapterEx
    {
        public const string FormType = "BOY_81_ACTDM";
        /// <summary>
        /// Object type code handed to the header, the UDF tab and the result form, so all three
        /// work on the same kind of object.
        /// </summary>
        private readonly string _objectType = "33";

        private ManagerResultUserControl _resultUserControl;
        private UdfTabUserControl _udfTabUserControl;
        private HeaderUserControl _headerUserControl;
        private FooterUserControl _footerUserControl;
        private AdvancedTabUserControl _advancedTabUserControl;
        private HeaderTabUserControl _headerTabUserControl;
        private GeneralTabUserControl _generalTabUserControl;

        public ActivityDataManagerForm()
            : base(MasterDataManager.LRF.Translation.ActivityDataManager, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 1028, 540)
        {
            // Default conditions are added before any control is built, and
            // GetDefaultActivityConditionSql is read further down, inside the freeze.
            ConditionController.AddDefaultConditions();

            // Controls are created before DesignForm because DesignForm calls Design on each of
            // them; the header gets Find and the footer gets Execute and ResetAllSettings as
            // callbacks.
            _resultUserControl = new ActivityManagerResultUserControl(this);
            _headerUserControl = new ActivityHeaderUserControl(this, Find, _objectType);
            _udfTabUserControl = new UdfTabUserControl(this, _objectType);
            _advancedTabUserControl = new AdvancedTabUserControl(this);
            _headerTabUserControl = new HeaderTabUserControl(this);
            _generalTabUserControl = new GeneralTabUserControl(this);
            _footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);

            B1UserControls.Add(_resultUserControl);
            B1UserControls.Add(_generalTabUserControl);
            B1UserControls.Add(_udfTabUserControl);
            B1UserControls.Add(_advancedTabUserControl);
            B1UserControls.Add(_headerTabUserControl);
            B1UserControls.Add(_headerUserControl);
            B1UserControls.Add(_footerUserControl);

            // DesignForm must run before the Fill and Format calls below, since they work on items
            // and data sources that DesignForm creates or that come from saved XML.
            DesignForm();

            // The form stays frozen while every control is filled and formatted; disposing the
            // returned object at the end of the block ends the freeze.
            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                _headerUserControl.Fill();
                _resultUserControl.Format();
                _udfTabUserControl.Fill();
                _udfTabUserControl.Format();
                // The Advanced tab is filled for the activity business object interface, matching
                // the records this form edits.
                _advancedTabUserControl.Fill<SAPbobsCOM.IActivity>();
                _advancedTabUserControl.Format();
                _headerTabUserControl.Fill();
                _generalTabUserControl.Fill();

                // Seeds the header's condition SQL data source with the default activity
                // condition.
                _headerUserControl.UserDatasourceConditionSql.ValueAsString = ConditionController.GetDefaultActivityConditionSql();

                // Opens on folder 1 and pane level 1, which is Panelevel.Header, so the Header tab
                // is shown first.
                Folders[Folder.Prefix + "_" + 1].Click();
                PaneLevel = 1;
            }
        }

        //Designtime properties
        private struct Panelevel { public const int Header = 1; public const int General = 2; public const int Udf = 7; public const int Special = 8; public const int Advanced = 9; }
        /// <summary>
        /// Folder ids are built as this prefix, an underscore and the pane number, as in the
        /// constructor.
        /// </summary>
        private struct Folder { public const string Prefix = "BOY_F1"; }
        private struct Button { public const string DeleteSelected = "BOY_B8"; }

        /// <summary>
        /// Base handling runs first, then folder clicks switch panes, then a press on the delete
        /// button of the Special pane starts Remove.
        /// </summary>
        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            pVal.HandleFolderPaneSwitch(this, Folder.Prefix);

            if (pVal.IsItemPressed(Button.DeleteSelected))
                Remove();
        }


        /// <summary>
        /// Header callback: fills the result grid from the condition SQL text and hands
        /// ResetAllSettings to the result control as its own callback.
        /// </summary>
        private void Find()
        {
            _resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

        /// <summary>
        /// Only the four option tabs are reset; the header's condition and the result grid keep
        /// their state.
        /// </summary>
        private void ResetAllSettings()
        {
            using (Freeze())
            {
                _udfTabUserControl.Reset();
                _advancedTabUserControl.Reset();
                _headerTabUserControl.Reset();
                _generalTabUserControl.Reset();
            }
        }

        /// <summary>
        /// Removes the selected activities after confirmation, on a background task.
        /// </summary>
        private void Remove()
        {
            var selectedPrimaryKeys = _resultUserControl.GetSelectedPrimaryKeys<int>();

            // With no selection a warning is shown and nothing is counted or started.
            if (selectedPrimaryKeys.Count == 0)
            {
                Notification.StatusbarWarning(LRF.Translation.NothingSelected);
                return;
            }

            if (!Notification.Prompt(string.Format(LRF.Translation.AreYouSureYouWishToRemoveXSelectedActivities, selectedPrimaryKeys.Count)))
                return;

            // The usage counter is raised only after the user confirms.
            FeedbackController.UsageOfActivityDataManager++;

            // The transaction choice is read before the items are disabled and stays fixed for the
            // whole run.
            var useTransactions = _footerUserControl.UseTansactions;
            EnableDisableItems(false);
            var activityRemover = new ActivityRemover(selectedPrimaryKeys, useTransactions);
            activityRemover.NotifyProgress += NotifyProgress;
            // OperationCompleted runs when the removal task ends, faulted or not. The second
            // continuation runs after it whatever happened, re-enabling the items and clearing the
            // status bar, so the form is not left disabled after an error.
            activityRemover.RemoveAsync().ContinueWith(OperationCompleted).ContinueWith(x => { EnableDisableItems(true); Notification.StatusbarClear(); });
        }

        /// <summary>
        /// Footer callback: updates the selected activities with the current options of all four
        /// tabs.
        /// </summary>
        private void Execute()
        {
            var selectedPrimaryKeys = _resultUserControl.GetSelectedPrimaryKeys<int>();

            if (selectedPrimaryKeys.Count == 0)
            {
                Notification.StatusbarWarning(LRF.Translation.NothingSelected);
                return;
            }

            if (!Notification.Prompt(string.Format(LRF.Translation.AreYouSureYouWishToUpdateXActivities, selectedPrimaryKeys.Count)))
                return;

            FeedbackController.UsageOfActivityDataManager++;

            // Options are read from each tab here, before the items are disabled, so the updater
            // gets the values shown when the user confirmed.
            var activityHeader = _headerTabUserControl.GetOptions();
            var activityGeneral = _generalTabUserControl.GetOptions();
            var advancedProperties = _advancedTabUserControl.GetOptions();
            var udfs = _udfTabUserControl.GetOptions();
            var useTransactions = _footerUserControl.UseTansactions;

            EnableDisableItems(false);
            var activityUpdater = new ActivityUpdater(selectedPrimaryKeys, activityHeader, activityGeneral, advancedProperties, udfs, useTransactions);
            activityUpdater.NotifyProgress += NotifyProgress;
            // Same continuation chain as in Remove: the result or error first, then the items are
            // enabled again whatever happened.
            activityUpdater.UpdateAsync().ContinueWith(OperationCompleted).ContinueWith(x => { EnableDisableItems(true); Notification.StatusbarClear(); });
        }

        /// <summary>
        /// Completion step shared by update and remove. A faulted task reports its exception and
        /// returns without opening the result form. Otherwise the result entries are shown in
        /// UpdateResultForm for this object type.
        /// </summary>
        private void OperationCompleted(System.Threading.Tasks.Task<ResultEntryCollection> task)
        {
            if (task.IsFaulted)
            {
                Addon.ShowError(task.Exception, ErrorSource.OMD, SBO.Feedback.Control.SendErrorCategory.Bug);
                return;
            }

            UpdateResultForm.OpenForm(task.Result, _objectType);

            Notification.StatusbarClear();
        }

        /// <summary>
        /// Progress handler attached to both the updater and the remover.
        /// </summary>
        private void NotifyProgress(ProgressEventArgs obj)
        {
            // Only counts divisible by 10 update the status bar. With a total of 25, messages
            // appear at 10 and 20, and the counts in between are dropped.
            if (obj.ProgressCurrentCount % 10 == 0) //perf: don't set too often
            {
                string text;

                switch (obj.ProgressType)
                {
                    case ProgressEventArgsType.Update:
                        text = string.Format(LRF.Translation.UpdatingActivitiesXofYPleaseWait, obj.ProgressCurrentCount, obj.ProgressTotalCount);
                        break;
                    case ProgressEventArgsType.Remove:
                        text = string.Format(LRF.Translation.RemovingActivitiesXofYPleaseWait, obj.ProgressCurrentCount, obj.ProgressTotalCount);
                        break;
                    // Any progress type other than Update or Remove throws from inside the
                    // progress event.
                    default:
                        throw new ArgumentException("Not supported progresstype", "obj");
                }

                Notification.StatusbarWarning(text);
            }
        }

        /// <summary>
        /// Turns the header, the footer and the delete button off or on while a task runs; the
        /// option tabs are left as they are.
        /// </summary>
        private void EnableDisableItems(bool enabled)
        {
            _headerUserControl.EnableDisableItems(enabled);
            _footerUserControl.EnableDisableItems(enabled);

            ButtonDeleteSelected.Enabled = enabled;
        }

        private B1Button ButtonDeleteSelected { get { return Buttons[Button.DeleteSelected]; } }

        /// <summary>
        /// Builds the layout only when the form was not loaded from saved XML. When it was, every
        /// Design call below is skipped, including the data sources those calls add, and SaveToXML
        /// at the end stores the built form.
        /// </summary>
        private void DesignForm()
        {
            if (LoadedFromXml())
                return;

            _headerUserControl.Design(new B1UserControlPlacement(Left: 5, Top: 5));
            _resultUserControl.Design(new B1UserControlPlacement(Left: 5, Top: 40));

            // Maps each pane number to its folder caption; the Special pane holds the delete
            // button.
            var panelevel = new Dictionary<int, string>{
                { Panelevel.Header ,MasterDataManager.LRF.Translation.Header},
                { Panelevel.General,SBO.AddonLogic.LRF.SboTranslation.General },
                { Panelevel.Udf, SBO.AddonLogic.LRF.SboTranslation.Udf },
                { Panelevel.Advanced, SBO.AddonLogic.LRF.SboTranslation.Advanced },
                { Panelevel.Special,MasterDataManager.LRF.Translation.Special }};

            Folders.AddRangeEx(Folder.Prefix, panelevel, 535, 400, 470, 47);

            _udfTabUserControl.Design(new B1UserControlPlacement(Top: 75, Left: 480, Panelevel: Panelevel.Udf, Height: 360, Width: 510));
            _advancedTabUserControl.Design(new B1UserControlPlacement(Top: 75, Left: 480, Panelevel: Panelevel.Advanced, Height: 360, Width: 510));
            _headerTabUserControl.Design(new B1UserControlPlacement(Top: 75, Left: 480, Panelevel: Panelevel.Header));
            _generalTabUserControl.Design(new B1UserControlPlacement(Top: 75, Left: 480, Panelevel: Panelevel.General));
            // The footer is designed without a placement.
            _footerUserControl.Design(null);

            Buttons.AddToPane(Panelevel.Special, Button.DeleteSelected, MasterDataManager.LRF.Translation.DeleteSelectedActivities, 475).Move(490, 100);
            
            AddSupportForHebrewLanguage(); 
            SaveToXML();
        }
    }
}
