namespace UniversalFunctions.Functions.CrystalReport.View
{
    #region Using

    using System.Collections.Generic;
    using System.Drawing.Printing;

    using SAPbouiCOM;

    using SBO.AddonLogic;
    using SBO.UI;
    using SBO.UI.Events;

    using SboTranslation = SBO.AddonLogic.LRF.SboTranslation;

    #endregion

    /// <summary>
    /// Picks one of the printers installed on this machine and writes its name into an edit text
    /// of another open form (the Crystal report's printer field), putting that form in update mode.
    /// </summary>
    public class ChoosePrinterForm : ModuleFormAdapter
    {
        /// <summary>
        /// The form type; the item events of other forms are ignored.
        /// </summary>
        public const string FormType = "BOY_41_PRINTER";

        public ChoosePrinterForm(AddonData addonData) : base(addonData)
        {
        }

        /// <summary>
        /// Opens the printer list; the chosen name goes into the edit text targetItem of the form
        /// targetFormUid.
        /// </summary>
        public static void OpenForm(string targetFormUid, string targetItem)
        {
            var form = new B1Form(SboTranslation.Printer, FormType, BoFormBorderStyle.fbs_Fixed, 350, 110);
            try
            {
                form.Freeze();
                form.UserDatasources.Add(UserDatasource.TargetFormUid, BoDataType.dt_SHORT_TEXT, 254);
                form.UserDatasources.Add(UserDatasource.TargetItem, BoDataType.dt_SHORT_TEXT, 20);
                form.UserDatasources.Add(UserDatasource.Printer, BoDataType.dt_SHORT_TEXT, 254);

                var printers = new Dictionary<string, string>();
                foreach (string printer in PrinterSettings.InstalledPrinters)
                {
                    printers.Add(printer, printer);
                }

                var printerCombo = form.ComboBoxes.Add(Item.Printer, printers, true, UserDatasource.Printer, 320);
                printerCombo.Move(5, 5);
                form.Buttons.AddOk(Item.Choose, SboTranslation.Choose);
                form.Buttons.AddCancel();

                form.UserDatasources[UserDatasource.TargetFormUid].ValueAsString = targetFormUid;
                form.UserDatasources[UserDatasource.TargetItem].ValueAsString = targetItem;
            }
            finally
            {
                form.UnFreeze();
            }
        }

        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            base.EventItem(pVal, eventForm);
            if (pVal.FormTypeEx != FormType)
            {
                return;
            }

            if (pVal.IsItemPressed(Item.Choose))
            {
                SendPrinterToTarget(eventForm);
            }
        }

        /// <summary>
        /// Writes the chosen printer into the target field and closes. Nothing is written when no
        /// printer is chosen or the target form has been closed meanwhile.
        /// </summary>
        private static void SendPrinterToTarget(B1Form eventForm)
        {
            string printer = eventForm.UserDatasources[UserDatasource.Printer].ValueAsString;
            B1Form targetForm;
            if (printer != string.Empty &&
                B1Form.IsFormOpen(eventForm.UserDatasources[UserDatasource.TargetFormUid].ValueAsString, false, out targetForm))
            {
                targetForm.EditTexts[eventForm.UserDatasources[UserDatasource.TargetItem].ValueAsString].SetDatasourceValue(printer);
                // Setting the data source from code leaves the form in OK mode, so it is switched
                // to update mode to let the user save the printer.
                if (targetForm.Mode == BoFormMode.fm_OK_MODE)
                    targetForm.SwitchToUpdate();
            }

            eventForm.Close();
        }

        #region Form components identification

        private struct UserDatasource
        {
            public const string TargetFormUid = "BOY_1";
            public const string TargetItem = "BOY_2";
            public const string Printer = "BOY_3";
        }

        private struct Item
        {
            public const string Printer = "BOY_4";
            public const string Choose = "BOY_5";
        }

        #endregion
    }
}
