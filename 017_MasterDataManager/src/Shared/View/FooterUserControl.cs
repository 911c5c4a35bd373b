/*
 * Adds a footer to a form with Execute, Cancel and reset buttons and a use-transactions check box,
 * and routes button presses to callbacks given by the owning form. Design creates the
 * one-character user data source that the check box is bound to, so UseTansactions can only be
 * read after Design. EnableDisableItems switches all four items on or off together.
 */
using System;
using MasterDataManager.LRF;
using SAPbouiCOM;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;

namespace MasterDataManager.Shared.View
{
    public class FooterUserControl : B1UserControl
    {
        private struct Button
        {
            public const string Execute = "BOY_F_B1";
            public const string ResetAllSettings = "BOY_F_B2";
        }

        private struct Userdatasource
        {
            public const string UseTransactions = "BOY_F_U1";
        }

        private struct Checkbox
        {
            public const string UseTransactions = "BOY_F_CK1";
        }

        /// <summary>
        /// Both callbacks are supplied by the owner. Execute calls the first one directly, and
        /// reset calls the second only after confirmation.
        /// </summary>
        private readonly Action _execute;
        private readonly Action _resetSettings;

        public FooterUserControl(B1Form form, Action execute, Action resetSettings) : base(form)
        {
            _execute = execute;
            _resetSettings = resetSettings;
        }

        public bool UseTansactions
        {
            get { return Form.UserDatasources[Userdatasource.UseTransactions].ValueAsBoolean; }
        }

        public override void Design(B1UserControlPlacement placement)
        {
            // The check box value is stored as one character in this source, and UseTansactions
            // reads it as a boolean.
            Form.UserDatasources.Add(Userdatasource.UseTransactions, BoDataType.dt_SHORT_TEXT, 1);

            var checkTran = Form
                .CheckBoxes
                .Add(Checkbox.UseTransactions, Translation.UseTransactionsRollbackIfOneOrMoreFails, Userdatasource.UseTransactions, 300);

            Form.Buttons.AddBottomRight(Button.ResetAllSettings, Translation.ResetAllSelectedSettings, 200);
            Form.Buttons.AddOk(Button.Execute, Translation.Execute);
            Form.Buttons.AddCancel();
            // "2" is the id that ButtonCancel also reads, so the check box sits to the right of
            // the cancel button.
            checkTran.PlaceRightTo("2");
        }

        public override void EventItem(B1ItemEvent pVal)
        {
            base.EventItem(pVal);

            if (pVal.IsItemPressed(Button.Execute))
            {
                _execute();
            }
            else if (pVal.IsItemPressed(Button.ResetAllSettings))
            {
                // A declined prompt leaves all settings as they are.
                if (Notification.Prompt(Translation.AreYouSureYouWishToResetAllSelectedSettings))
                {
                    _resetSettings();
                }
            }
        }

        public void EnableDisableItems(bool enabled)
        {
            // The form is frozen for the four changes and unfrozen when the using block ends.
            using (Form.Freeze())
            {
                ButtonExecute.Enabled = enabled;
                ButtonCancel.Enabled = enabled;
                ButtonResetAllSettings.Enabled = enabled;
                CheckBoxUseTransactions.Enabled = enabled;
            }
        }

        private B1Button ButtonExecute { get { return Form.Buttons[Button.Execute]; } }

        private B1Button ButtonCancel { get { return Form.Buttons["2"]; } }

        private B1Button ButtonResetAllSettings { get { return Form.Buttons[Button.ResetAllSettings]; } }

        private B1CheckBox CheckBoxUseTransactions { get { return Form.CheckBoxes[Checkbox.UseTransactions]; } }
    }
}
