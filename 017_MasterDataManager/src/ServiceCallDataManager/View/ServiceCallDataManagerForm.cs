/*
 * Provides the service call mass-update window. It composes a condition header, a result grid,
 * four option tabs (Header, General, UDF, Advanced) and a footer. The constructor designs the
 * items unless LoadedFromXml reports true, fills every control and opens on the Header tab. Find
 * runs the condition SQL into the result grid. Execute takes the DocEntry keys of the selected
 * rows and the options from each tab, runs a ServiceCallUpdater asynchronously, then shows the
 * results and re-enables the controls. ResetAllSettings returns every option tab to its reset
 * values; it is handed to both the footer and the result grid.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SBO;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.Feedback.Control;
using SBO.UI;
using SBO.UI.Events;
using MasterDataManager.LRF;
using MasterDataManager.ServiceCallDataManager.Control;
using MasterDataManager.ServiceCallDataManager.Model;
using MasterDataManager.Shared.Control;
using MasterDataManager.Shared.Model;
using MasterDataManager.Shared.View;

namespace MasterDataManager.ServiceCallDataManager.View
{
    /// <summary>
    /// The form type string here matches the FormType constant, and the listed event types are the
    /// ones this form handles.
    /// </summary>
    [B1FormAttribute("BOY_81_SCLDM", B1EventTypes.ItemPressed, B1EventTypes.ComboSelect, B1EventTypes.DoubleClick,
        B1EventTypes.Validate, B1EventTypes.MatrixLinkPressed)]
    public class ServiceCallDataManagerForm : ModuleFormAdapterEx
    {
        /// <summary>
        /// Folder ids are built as prefix + "_" + pane level, so the Header folder is "BOY_F1_1".
        /// </summary>
        struct Folder
        {
            public const string Prefix = "BOY_F1";
        }

        /// <summary>
        /// Pane numbers for the tabs. Each tab control is designed on its pane, and the folder with
        /// the same number switches to it.
        /// </summary>
        struct Panelevel
        {
            public const int Header = 1;
            public const int General = 2;
            public const int Udf = 7;
            public const int Advanced = 9;
        }

        public const string FormType = "BOY_81_SCLDM";

        private readonly ManagerResultUserControl _resultUserControl;
        private readonly UdfTabUserControl _udfTabUserControl;
        private readonly HeaderUserControl _headerUserControl;
        private readonly FooterUserControl _footerUserControl;
        private readonly AdvancedTabUserControl _advancedTabUserControl;
        private readonly HeaderTabUserControl _headerTabUserControl;
        private readonly GeneralTabUserControl _generalTabUserControl;
        /// <summary>
        /// The object type string shared by the header control, the UDF tab and the update result
        /// form.
        /// </summary>
        private readonly string _objectType;


        /// <summary>
        /// Controls are created and registered first, then designed, and only then filled. Fill
        /// needs the combos and tables that Design creates.
        /// </summary>
        public ServiceCallDataManagerForm() : base(Translation.ServiceCallDataManager, SAPbouiCOM.BoFormBorderStyle.fbs_Sizable, 1028, 540, null)
        {
            ConditionController.AddDefaultConditions();

            _objectType = "191";

            _resultUserControl = new ServiceCallManagerResultUserControl(this);
            // The header control receives Find as its search callback, and the footer receives
            // Execute and ResetAllSettings.
            _headerUserControl = new ServiceCallHeaderUserControl(this, Find, _objectType);
            _udfTabUserControl = new UdfTabUserControl(this, _objectType);
            _headerTabUserControl = new HeaderTabUserControl(this);
            _generalTabUserControl = new GeneralTabUserControl(this);
            _advancedTabUserControl = new AdvancedTabUserControl(this);
            _footerUserControl = new FooterUserControl(this, Execute, ResetAllSettings);

            B1UserControls.Add(_resultUserControl);
            B1UserControls.Add(_udfTabUserControl);
            B1UserControls.Add(_generalTabUserControl);
            B1UserControls.Add(_headerTabUserControl);
            B1UserControls.Add(_advancedTabUserControl);
            B1UserControls.Add(_headerUserControl);
            B1UserControls.Add(_footerUserControl);

            DesignForm();

            using (Freeze())
            {
                AddEnviromentInformationToTitle();
                _headerUserControl.Fill();
                _resultUserControl.Format();
                _udfTabUserControl.Fill();
                _udfTabUserControl.Format();
                _advancedTabUserControl.Fill<SAPbobsCOM.IServiceCalls>();
                _advancedTabUserControl.Format();
                _generalTabUserControl.Fill();
                _headerTabUserControl.Fill();

                // Clicking the Header folder and setting PaneLevel makes the Header tab the
                // visible one when the form opens.
                Folders[Folder.Prefix + "_" + Panelevel.Header].Click();
                PaneLevel = Panelevel.Header;
            }
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);
            // Switches panes when a folder whose id starts with the prefix is pressed.
            pVal.HandleFolderPaneSwitch(this, Folder.Prefix);
        }

        /// <summary>
        /// The result control may ask the user to reset settings before replacing existing rows,
        /// which is why ResetAllSettings is passed along.
        /// </summary>
        private void Find()
        {
            _resultUserControl.Fill(_headerUserControl.EditTextConditionSql.ValueAsString, ResetAllSettings);
        }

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
        /// Runs only after the user confirms. The options are read on the calling thread before the
        /// update starts, and the updater then works on that snapshot.
        /// </summary>
        private void Execute()
        {
            List<int> itemsToBeUpdate = _resultUserControl.GetSelectedPrimaryKeys<int>();

            // With nothing selected the method shows a warning and returns, so no prompt appears
            // and no update runs.
            if (itemsToBeUpdate.Count == 0)
            {
                Notification.StatusbarWarning(Translation.NothingSelected);
                return;
            }

            if (Notification.Prompt(string.Format(Translation.AreYouSureYouWishToUpdateXSelectedServiceSalls, itemsToBeUpdate.Count)))
            {
                // The usage counter is incremented only after the user confirms.
                FeedbackController.UsageOfServiceCallsDataManager++;

                List<AdvancedProperty> advancedProperties = _advancedTabUserControl.GetOptions();
                List<UdfHelper.Udf> udfs = _udfTabUserControl.GetOptions();

                bool transationMode = _footerUserControl.UseTansactions;

                // Only the header and footer controls are disabled here; the final continuation
                // enables them again.
                EnableDisableItems(false);

                ServiceCallHeader headerOptions = _headerTabUserControl.GetOptions();
                ServiceCallGeneral generalOptions = _generalTabUserControl.GetOptions();

                ServiceCallUpdater serviceCallUpdater = new ServiceCallUpdater(itemsToBeUpdate, headerOptions, generalOptions, advancedProperties, udfs, transationMode);
                serviceCallUpdater.NotifyProgress += ActivitynotifyProgress;

                // The first continuation shows the error or the results. The second runs after it
                // whatever its outcome, because ContinueWith with no options runs on any
                // completion, so the controls always come back enabled.
                serviceCallUpdater
                    .UpdateAsync()
                    .ContinueWith(OperationCompleted)
                    .ContinueWith(x =>
                    {
                        EnableDisableItems(true);
                        Notification.StatusbarClear();
                    });
            }
        }

        /// <summary>
        /// A faulted task shows its exception and opens no result form. Otherwise the result
        /// collection is shown for this form's object type.
        /// </summary>
        void OperationCompleted(Task<ResultEntryCollection> task)
        {
            if (task.IsFaulted)
            {
                Addon.ShowError(task.Exception);
                return;
            }

            UpdateResultForm.OpenForm(task.Result, _objectType);

            Notification.StatusbarClear();
        }

        /// <summary>
        /// Only every tenth count updates the status bar: counts 10, 20 and 30 pass, while 1 to 9
        /// and 11 are skipped. Count 0 also passes because 0 % 10 is 0.
        /// </summary>
        void ActivitynotifyProgress(ProgressEventArgs obj)
        {
            if (obj.ProgressCurrentCount%10 != 0)
            {
                return;
            }

            string text;

            switch (obj.ProgressType)
            {
                case ProgressEventArgsType.Sub:
                    text = string.Format(Translation.UpdateServiceCallXofYPleaseWait, obj.ProgressCurrentCount,
                        obj.ProgressTotalCount);
                    break;
                default:
                    // Any progress type other than Sub throws from inside the progress handler.
                    throw new System.ArgumentException("Not supported progresstype", "obj");
            }

            Notification.StatusbarWarning(text);
        }

        /// <summary>
        /// Only the header and footer are toggled; the option tabs and the grid stay enabled.
        /// </summary>
        private void EnableDisableItems(bool enabled)
        {
            _headerUserControl.EnableDisableItems(enabled);
            _footerUserControl.EnableDisableItems(enabled);
        }

        private void DesignForm()
        {
            // When LoadedFromXml reports true, all item creation below is skipped. Otherwise the
            // items are built and SaveToXML is called at the end.
            if (LoadedFromXml())
            {
                return;
            }

            _headerUserControl.Design(new B1UserControlPlacement(Left: 5, Top: 5));
            _resultUserControl.Design(new B1UserControlPlacement(Left: 5, Top: 40));

            Folders.AddRangeEx(Folder.Prefix, new Dictionary<int, string>
            {
                {Panelevel.Header, Translation.Header},
                {Panelevel.General, SboTranslation.General},
                {Panelevel.Udf, SboTranslation.Udf},
                {Panelevel.Advanced, SboTranslation.Advanced}
            }, left: 535, top: 400, width: 470, height: 47);

            // All four tabs share the same rectangle and differ only by pane level, so only the
            // active folder's tab is shown.
            _udfTabUserControl.Design(new B1UserControlPlacement(480, 75, Panelevel.Udf, 510, 360));
            _advancedTabUserControl.Design(new B1UserControlPlacement(480, 75, Panelevel.Advanced, 510, 360));
            _headerTabUserControl.Design(new B1UserControlPlacement(480, 75, Panelevel.Header, 510, 360));
            _generalTabUserControl.Design(new B1UserControlPlacement(480, 75, Panelevel.General, 510, 360));
            _footerUserControl.Design(null);

            AddSupportForHebrewLanguage();
            SaveToXML();
        }
    }
}
