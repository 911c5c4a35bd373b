/*
 * Drives the batch runner dialog, which has one combo box of batch configurations and an OK
 * button. Pressing OK looks up the chosen batch and its universal function. A function of the
 * pane-level-11 kind runs on a new thread through Runner, and one of the pane-level-10 kind opens
 * BatchRunSelectionForm. Any other kind reports that the batch cannot run. Runner turns the file
 * handler results into rows for BatchRunnerResultForm, and the linked button opens the chosen
 * batch in BatchConfigurationForm.
 */
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using UniversalFunctions.Control;
using UniversalFunctions.LRF;
using BoEventTypes = SAPbouiCOM.BoEventTypes;
using BoExpandType = SAPbouiCOM.BoExpandType;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;
using UniversalFunctions.Model;
using System.Threading;
using UniversalFunctions.Functions.FileImporter;

namespace UniversalFunctions.View
{
    /// <summary>
    /// Defines the <see cref="BatchRunForm" /> class.
    /// </summary>
    public class BatchRunForm : ModuleFormAdapter
    {
        /// <summary>
        /// Form type ID that EventItem filters on; EventMenu opens the form from its menu ID
        /// without this check.
        /// </summary>
        public const string FormType = "BOY_41_BATCCRFROM";

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchRunForm"/> class.
        /// </summary>
        /// <param name="addonData">The addonData<see cref="AddonData"/>.</param>
        public BatchRunForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// The EventItem.
        /// </summary>
        /// <param name="pVal">The pVal<see cref="B1ItemEvent"/>.</param>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            // IsItemPressed takes the after phase of the OK press only. Without a selected batch,
            // the press is cancelled.
            if (pVal.IsItemPressed(Button.Ok))
            {
                // The combo box writes the selected batch code into this user data source, so an
                // empty value means no batch was chosen.
                string uid = eventForm.UserDatasources[UserdataSources.UFBacthConfiguration].ValueAsString;
                if (string.IsNullOrEmpty(uid))
                {
                    pVal.BubbleEvent = false;
                    Notification.StatusbarError(Translation.PleaseSelectAConfigurationToRun);
                }

                if (pVal.BubbleEvent)
                {
                    UniversalFunctionBatch configuration = UniversalFunctionBatchController.GetConfiguration(uid);
                    Model.Configuration function = UniversalFunctionController.GetConfiguration(configuration.UniversalFunction);
                    if (function.Function == Module.GetPaneLevelAsString(11))
                    {
                        // The new thread lets this handler return at once. Runner reports through
                        // the status bar and the result form, so nothing here waits for the thread
                        // to finish.
                        Thread t = new Thread((new Runner(configuration)).Run);
                        t.Start();
                    }
                    else if (function.Function == Module.GetPaneLevelAsString(10))
                    {
                        BatchRunSelectionForm.OpenForm(configuration);
                    }
                    else
                    {
                        Notification.StatusbarError(Translation.CouldNotRunTheConfiguration, configuration.Code);
                    }
                }
            }
            else if (pVal.EventType == BoEventTypes.et_ITEM_PRESSED && !pVal.BeforeAction)
            {
                // The linked button's LinkTo names the combo box, whose bound value is the batch
                // code opened in BatchConfigurationForm.
                if (pVal.ItemUID.StartsWith(LinkedButton.UFBatchConfiguration))
                {
                    string linkedItemId = ((IItem)eventForm.LinkedButtons[pVal.ItemUID].InnerItem).LinkTo;
                    BatchConfigurationForm.OpenForm(eventForm.ComboBoxes[linkedItemId].GetDataSourceValueAsString());
                }
            }
        }

        /// <summary>
        /// The EventMenu.
        /// </summary>
        /// <param name="pVal">The pVal<see cref="B1MenuEvent"/>.</param>
        /// <param name="eventForm">The eventForm<see cref="B1Form"/>.</param>
        public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
        {
            base.EventMenu(pVal, eventForm);
            if (pVal.MenuUID == MenuId.UniversalFunctionBatchRunner)
            {
                // The form opens in the before phase of its menu entry.
                if (pVal.BeforeAction)
                {
                    OpenForm();
                }
            }
        }

        // ReSharper disable once UnusedMember.Global
        /// <summary>
        /// The OpenForm.
        /// </summary>
        public static void OpenForm()
        {
            B1Form form = DesignForm();
            try
            {
                form.Freeze();
                // Valid values are set on every open rather than in DesignForm, whose early return
                // for a saved form would skip them. Value-description expansion shows each entry's
                // description in the combo box.
                B1ComboBox combobox = form.ComboBoxes[Combobox.UFBatchConfiguration];
                combobox.ExpandType = BoExpandType.et_ValueDescription;
                combobox.SetValidValues(UniversalFunctionBatchController.GetAsValidValuesShouldShowInForm());
            }
            finally
            {
                form.UnFreeze();
            }
        }

        /// <summary>
        /// The DesignForm.
        /// </summary>
        /// <returns>The <see cref="B1Form"/>.</returns>
        private static B1Form DesignForm()
        {
            B1Form form = B1Form.GetFromXml(FormType);
            if (form != null)
            {
                return form;
            }

            form = new B1Form(Translation.UniversalFunctionBatchRunner, FormType, BoFormBorderStyle.fbs_Floating, 300, 80, false);
            // The combo box binds to this 100-character user data source, not to a table, so the
            // selection is never saved.
            form.UserDatasources.Add(UserdataSources.UFBacthConfiguration, BoDataType.dt_SHORT_TEXT, 100);

            B1StaticText ofBatchConfiguration = form.StaticTexts.Add(StaticText.UFBacthConfiguration, Translation.ConfigurationToRun, 130);
            B1ComboBox comboBox = form.ComboBoxes.Add(Combobox.UFBatchConfiguration, true, UserdataSources.UFBacthConfiguration, 130);
            ofBatchConfiguration.Move(5, 5);
            comboBox.PlaceRightTo(ofBatchConfiguration);
            B1LinkedButton linkedButton = form.LinkedButtons.Add(LinkedButton.UFBatchConfiguration, Combobox.UFBatchConfiguration, BoLinkedObject.lf_None);
            comboBox.LinkToLinkButton(linkedButton);

            form.Buttons.AddOk(Button.Ok, SboTranslation.Ok);
            form.Buttons.AddCancel();
            form.AddSupportForHebrewLanguage();
            form.SaveToXML();

            return form;
        }

        /// <summary>
        /// Wraps one batch so its function can run on the worker thread started from EventItem.
        /// </summary>
        private class Runner
        {
            private readonly UniversalFunctionBatch _configurationToRun;

            public Runner(UniversalFunctionBatch configurationToRun)
            {
                this._configurationToRun = configurationToRun;
            }

            /// <summary>
            /// ActivateFunctionServer runs the batch's function with its logging flag. Each success
            /// entry becomes a row marked true, and each skipped or error entry becomes a row
            /// marked false, carrying the entry's key and text. Entries with any other status are
            /// dropped.
            /// </summary>
            public void Run()
            {
                try
                {
                    Notification.StatusbarWarning(Translation.Running);
                    Function function = new Function();
                    List<Elderix.Utilities.FileHandler.Model.FileHandlerResultEntry> result = function.ActivateFunctionServer(this._configurationToRun.UniversalFunction, this._configurationToRun.LoggingEnabled).FileHandlerResultCollection;
                    List<UniversalFunctionGenerationStatus> resultList = new List<UniversalFunctionGenerationStatus>();
                    foreach (Elderix.Utilities.FileHandler.Model.FileHandlerResultEntry resultEntry in result)
                    {
                        switch (resultEntry.FileHandlerResultStatus)
                        {
                            case Elderix.Utilities.FileHandler.Model.FileHandlerResultStatus.Success:
                                resultList.Add(new UniversalFunctionGenerationStatus(resultEntry.TargetKey, true, resultEntry.ToString()));
                                break;
                            case Elderix.Utilities.FileHandler.Model.FileHandlerResultStatus.Skipped:
                            case Elderix.Utilities.FileHandler.Model.FileHandlerResultStatus.Error:
                                resultList.Add(new UniversalFunctionGenerationStatus(resultEntry.TargetKey, false, resultEntry.ToString()));
                                break;
                        }
                    }

                    // With no rows, the Running warning is replaced by an empty status message;
                    // otherwise the result form lists the rows.
                    if (resultList.Count > 0)
                    {
                        BatchRunnerResultForm.OpenForm(resultList);
                    }
                    else
                    {
                        Notification.StatusbarWarning(string.Empty);
                    }
                }
                catch (Exception e)
                {
                    // Any exception becomes one failed row with an empty key and the exception
                    // text, so errors appear in the same result form.
                    BatchRunnerResultForm.OpenForm(new List<UniversalFunctionGenerationStatus>() {
                        new UniversalFunctionGenerationStatus(string.Empty, false, "Error in run: " + e)
                    });
                }
            }
        }

        /// <summary>
        /// Item UIDs for this form's own items, grouped by item kind.
        /// </summary>
        private struct Button
        {
            public const string Ok = "BOY_B1";
        }

        private struct Combobox
        {
            public const string UFBatchConfiguration = "BOY_CB1";
        }

        private struct LinkedButton
        {
            public const string UFBatchConfiguration = "BOY_LB1";
        }

        private struct StaticText
        {
            public const string UFBacthConfiguration = "BOY_S1";
        }

        private struct UserdataSources
        {
            public const string UFBacthConfiguration = "BOY_U1";
        }
    }
}
