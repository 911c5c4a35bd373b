/*
 * Defines the report parameter dialog. A menu click runs OpenForm, which gets the form from
 * DesignForm and fills its user data sources from the stored Config; DesignForm loads a saved XML
 * definition, or builds the form control by control and then saves it. While the form is open,
 * EventItem passes item events to helpers. They check the lines-per-page field, switch the
 * business partner choose-from-list filters and group list between customers and suppliers, show
 * or hide the Fik-dependent check boxes and copy the period end into the due date. Pressing OK
 * reads the form's data sources and check boxes and passes them to ReportGenerator.GenerateReport,
 * and the properties form reports back through UpdateProperties. The private structs hold the item
 * and data source UIDs that all these methods use to look controls up.
 */
namespace AccountBalance.View
{
  using System;
  using System.Collections.Generic;
  using AccountBalance.Control;
  using AccountBalance.LRF;
  using AccountBalance.Model;
  using SBO.Businesslogic;
  using SBO.UI;
  using SBO.UI.Events;
  using SBO.UI.FormItems;
  using SAPbobsCOM;

  /// <summary>
  /// MainForm Class.
  /// </summary>
  public class MainForm : SBO.AddonLogic.ModuleFormAdapter
  {
    /// <summary>
    /// Form Type.
    /// </summary>
    public const string FormType = "BOY_10_KONTOUDTOG";

    /// <summary>
    /// Initializes a new instance of the <see cref="MainForm"/> class.
    /// </summary>
    /// <param name="addonData">The addonData to pass along.</param>
    public MainForm(SBO.AddonLogic.AddonData addonData) : base(addonData)
    {
    }

    /// <summary>
    /// Init, looks for a serialized form if invalid, works the form.
    /// </summary>
    /// <param name="pVal">The B1item event.</param>
    /// <param name="eventForm">The form it belongs to.</param>
    public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
    {
      // The adapter base handles the event first. The rest runs only for events raised on this
      // form type, so events from forms of other types pass through untouched.
      base.EventItem(pVal, eventForm);
      if (pVal.FormTypeEx == MainForm.FormType)
      {
        if (pVal.IsValidate(EditText.AntalLinierPrSide))
        {
          // When the lines-per-page field is validated, it is checked against the bounds 1 and 55
          // before its value can reach the report.
          Module.ValidateNumericValue(pVal, eventForm, 1, 55);
        }

        // Either radio button refilters the business partner lists and reloads the group combo box
        // for the chosen card type.
        if (pVal.IsItemPressed(RadioButton.Customer) || pVal.IsItemPressed(RadioButton.Supplier))
        {
          ChooseBpTypeInMain(pVal, eventForm);
        }

        // Each choose-from-list writes its selected card code into its own data source, so the two
        // ends of the range are filled independently.
        if (pVal.IsChooseFromList(EditText.BpBegin, ChooseFromList.BpBegin))
        {
          ChooseFromListBp(pVal, eventForm, Userdatasource.BpBegin);
        }

        if (pVal.IsChooseFromList(EditText.BpEnd, ChooseFromList.BpEnd))
        {
          ChooseFromListBp(pVal, eventForm, Userdatasource.BpEnd);
        }

        if (pVal.IsItemPressed(CheckBox.Fik))
        {
          EnableDisableFikDataOnMain(eventForm);
        }

        // Leaving the period-to field copies its date into the due date and replaces whatever was
        // typed there.
        if (pVal.IsValidate(EditText.PeriodTo))
        {
          SetDueDateToTheSameAsPeriodTo(eventForm);
        }

        // Both usage counters are raised before the report runs; the second one only when Fik is
        // ticked.
        if (pVal.IsItemPressed(Buttons.Ok))
        {
          Module.FeedbackUsage++;
          // Read once so that the counter and the report call see the same Fik state.
          bool fikChecked = eventForm.CheckBoxes[CheckBox.Fik].Checked;
          if (fikChecked)
          {
            Module.FeedbackUsageGotCode++;
          }

          // All arguments are read from the form at click time. Flags bound to data sources are
          // compared with "Y", AddToInvoiceTable is compared with its check box ValOn, and the
          // card type is cCustomer exactly when the Customer radio button is selected, otherwise
          // cSupplier.
          ReportGenerator.GenerateReport(
            eventForm.UserDatasources[Userdatasource.PeriodeStart].ValueAsDateTime,
            eventForm.UserDatasources[Userdatasource.PeriodeStart].ValueAsString,
            eventForm.UserDatasources[Userdatasource.PeriodTo].ValueAsDateTime,
            eventForm.UserDatasources[Userdatasource.PeriodTo].ValueAsString,
            eventForm.UserDatasources[Userdatasource.BpBegin].ValueAsString,
            eventForm.UserDatasources[Userdatasource.BpEnd].ValueAsString,
            eventForm.UserDatasources[Userdatasource.DueDate].ValueAsDateTime,
            eventForm.UserDatasources[Userdatasource.ShowBpWithNoTransactionsButPrimo].ValueAsString == "Y",
            eventForm.UserDatasources[Userdatasource.ExcludeDocThatAreNotYetDue].ValueAsString == "Y",
            eventForm.UserDatasources[Userdatasource.BpGroup].ValueAsInteger,
            eventForm.UserDatasources[Userdatasource.AddToInvoiceTable].ValueAsString == eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].ValOn,
            eventForm.UserDatasources[Userdatasource.Properties].ValueAsString,
            eventForm.UserDatasources[Userdatasource.AndOr].ValueAsString,
            eventForm.UserDatasources[Userdatasource.IgnoreProperties].ValueAsString,
            eventForm.OptionBtns[RadioButton.Customer].Selected ? BoCardTypes.cCustomer : BoCardTypes.cSupplier,
            eventForm.CheckBoxes[CheckBox.OnlyOpenTransactions].Checked,
            fikChecked,
            eventForm.UserDatasources[Userdatasource.AntalLinierPrSide].ValueAsInteger,
            eventForm.CheckBoxes[CheckBox.Forfaldsbeløb].Checked,
            eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked,
            eventForm.CheckBoxes[CheckBox.ShowAmountDate].Checked);
        }

        // Opens the properties form; its result comes back through UpdateProperties, which writes
        // into this form's data sources.
        if (pVal.IsItemPressed(Buttons.Properties))
        {
          PropertiesForm.OpenForm(eventForm);
        }
      }
    }

    /// <summary>
    /// Capture the menu-click when star the addon, at this point we can init the form.
    /// </summary>
    /// <param name="pVal">The event.</param>
    /// <param name="eventForm">The form it belongs to.</param>
    public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
    {
      base.EventMenu(pVal, eventForm);

      string menuUid = pVal.MenuUID;
      // Both menu UIDs open the same form. Menu events are raised before and after the action, so
      // acting only on the before pass opens one form per click.
      if (menuUid == "BOY_10_KONTOUDTOG1" || menuUid == "BOY_10_KONTOUDTOG2")
      {
        if (pVal.BeforeAction)
        {
          OpenForm();
        }
      }
    }

    private static B1Form DesignForm()
    {
      // A saved XML definition is reused when one exists. The whole build below runs only when
      // none is found, and it ends by saving the form, so later opens skip it.
      B1Form eventForm = B1Form.GetFromXml(FormType);

      if (eventForm == null)
      {
        eventForm = new B1Form(Translation.AccountBalanceReport, FormType, SAPbouiCOM.BoFormBorderStyle.fbs_FixedNoTitle, 400, 300, false);

        // ds
        eventForm.UserDatasources.Add(Userdatasource.PeriodeStart, SAPbouiCOM.BoDataType.dt_DATE);
        eventForm.UserDatasources.Add(Userdatasource.PeriodTo, SAPbouiCOM.BoDataType.dt_DATE);
        // Both card code range fields hold up to 50 characters; the one-character text sources
        // back the check boxes and the radio group.
        eventForm.UserDatasources.Add(Userdatasource.BpBegin, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50);
        eventForm.UserDatasources.Add(Userdatasource.BpEnd, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 50);
        // BpGroup is numeric, so both the "-1" All entry and the group keys can be read with
        // ValueAsInteger when the report is generated.
        eventForm.UserDatasources.Add(Userdatasource.BpGroup, SAPbouiCOM.BoDataType.dt_LONG_NUMBER);
        eventForm.UserDatasources.Add(Userdatasource.DueDate, SAPbouiCOM.BoDataType.dt_DATE);
        eventForm.UserDatasources.Add(Userdatasource.KunÅbne, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.Forfaldsbeløb, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.Fikort, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.VisbeløbDato, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.KunderLeverandoerer, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.InternEksternPdf, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        // Lines per page is a number of up to 3 digits; its 1 to 55 bounds are checked by the
        // validate handler in EventItem.
        eventForm.UserDatasources.Add(Userdatasource.AntalLinierPrSide, SAPbouiCOM.BoDataType.dt_LONG_NUMBER, 3);
        eventForm.UserDatasources.Add(Userdatasource.AddToInvoiceTable, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.OnlyFikNumber, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.ShowBpWithNoTransactionsButPrimo, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        // Properties stores the string sent back by the properties form, up to 64 characters,
        // while PropertiesSummeryText holds the short text built by GetPropertiesSummeryText.
        eventForm.UserDatasources.Add(Userdatasource.Properties, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 64);
        eventForm.UserDatasources.Add(Userdatasource.IgnoreProperties, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.AndOr, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);
        eventForm.UserDatasources.Add(Userdatasource.PropertiesSummeryText, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 30);
        eventForm.UserDatasources.Add(Userdatasource.ExcludeDocThatAreNotYetDue, SAPbouiCOM.BoDataType.dt_SHORT_TEXT, 1);

        // ChooseFromLists
        eventForm.ChooseFromLists.Add(ChooseFromList.BpBegin, "2", false, B1Conditions.CommonConditions.BpOnlyCustomers);
        // Both lists start filtered to customers, which matches the default card type.
        // ChooseBpTypeInMain replaces the conditions when the type changes.
        eventForm.ChooseFromLists.Add(ChooseFromList.BpEnd, "2", false, B1Conditions.CommonConditions.BpOnlyCustomers);

        // Option btns
        eventForm.OptionBtns.Add(RadioButton.Customer, SBO.AddonLogic.LRF.SboTranslation.Customers, bindingDataSource: Userdatasource.KunderLeverandoerer);
        // Supplier is grouped with Customer, and both are bound to KunderLeverandoerer. The data
        // source therefore holds the selected button's value, which UpdateFormMainBpGroupComboBox
        // compares with Customer's ValOn.
        eventForm.OptionBtns.Add(RadioButton.Supplier, SBO.AddonLogic.LRF.SboTranslation.Suppliers, group: RadioButton.Customer, bindingDataSource: Userdatasource.KunderLeverandoerer);

        // StaticTexts
        eventForm.StaticTexts.Add(StaticText.BpCardCode, SBO.AddonLogic.LRF.SboTranslation.BpCode);
        eventForm.StaticTexts.Add(StaticText.PeriodeFra, SBO.AddonLogic.LRF.SboTranslation.From, 30);
        eventForm.StaticTexts.Add(StaticText.Periode, Translation.Period);
        eventForm.StaticTexts.Add(StaticText.PeriodeTil, SBO.AddonLogic.LRF.SboTranslation.To, 30);
        eventForm.StaticTexts.Add(StaticText.BpFrom, SBO.AddonLogic.LRF.SboTranslation.From, 30);
        eventForm.StaticTexts.Add(StaticText.BpTo, SBO.AddonLogic.LRF.SboTranslation.To, 30);
        eventForm.StaticTexts.Add(StaticText.BpGroup, SBO.AddonLogic.LRF.SboTranslation.BpGroup);
        eventForm.StaticTexts.Add(StaticText.Forfaldsdato, SBO.AddonLogic.LRF.SboTranslation.DueDate, 115);

        // EditTexts
        eventForm.EditTexts.Add(EditText.PeriodeStart, Translation.TermStartDate, Userdatasource.PeriodeStart);
        eventForm.EditTexts.Add(EditText.PeriodTo, Translation.TermFinishDate, Userdatasource.PeriodTo);
        // Ties each range field to its choose-from-list and returns the CardCode column, the same
        // column ChooseFromListBp reads from the selection.
        eventForm.EditTexts.Add(EditText.BpBegin, Translation.BusinessPartnerStart, Userdatasource.BpBegin).SetChooseFromList(ChooseFromList.BpBegin, "CardCode");
        eventForm.EditTexts.Add(EditText.BpEnd, Translation.BusinessPartnerFinish, Userdatasource.BpEnd).SetChooseFromList(ChooseFromList.BpEnd, "CardCode");
        // The group combo box starts with no entries; UpdateFormMainBpGroupComboBox fills them
        // each time the form opens or the card type changes.
        eventForm.ComboBoxes.Add(ComboBox.BpGroup, true, Userdatasource.BpGroup, 220);
        eventForm.EditTexts.Add(EditText.DueDate, SBO.AddonLogic.LRF.SboTranslation.DueDate, Userdatasource.DueDate);

        // Ok and cancel
        eventForm.Buttons.AddCancel();
        eventForm.Buttons.AddOk(Buttons.Ok, SBO.AddonLogic.LRF.SboTranslation.Ok);

        // CheckBoxes
        eventForm.CheckBoxes.Add(CheckBox.OnlyOpenTransactions, Translation.ShowOpenTransactionsOnly, Userdatasource.KunÅbne, 125);
        eventForm.CheckBoxes.Add(CheckBox.Forfaldsbeløb, Translation.ShowDueAmounts, Userdatasource.Forfaldsbeløb, 200);
        eventForm.CheckBoxes.Add(CheckBox.Fik, Translation.PayInForm, Userdatasource.Fikort, 200);
        // The check boxes kept in locals are positioned below through these references instead of
        // by UID lookup.
        B1CheckBox visBeløbDato = eventForm.CheckBoxes.Add(CheckBox.ShowAmountDate, Translation.ShowAmountAndDueDate, Userdatasource.VisbeløbDato, 200);
        B1CheckBox afTia = eventForm.CheckBoxes.Add(CheckBox.AddToInvoiceTable, Translation.AddToInvoiceTable, Userdatasource.AddToInvoiceTable, 200);
        B1CheckBox onlyFik = eventForm.CheckBoxes.Add(CheckBox.OnlyFikNumber, Translation.PayInFormOnlyFIKNo, Userdatasource.OnlyFikNumber, 200);
        B1CheckBox shouBpWithNoTraButPrimo = eventForm.CheckBoxes.Add(CheckBox.ShowBpWithNoTransactionsButPrimo, Translation.ShowBpWithNoTransactionsButPrimo, Userdatasource.ShowBpWithNoTransactionsButPrimo, 400);
        B1CheckBox excludeDocNotYetDue = eventForm.CheckBoxes.Add(CheckBox.ExcludeDocThatAreNotYetDue, Translation.ExcludeDocThatAreNotYetDue, Userdatasource.ExcludeDocThatAreNotYetDue, 270);

        // Button
        B1Button propertiesBtn = eventForm.Buttons.Add(Buttons.Properties, SBO.AddonLogic.LRF.SboTranslation.Properties);

        // Summary field for the properties selection. OpenForm disables it and UpdateProperties
        // fills its data source.
        B1EditText properties = eventForm.EditTexts.Add(EditText.Properties, SBO.AddonLogic.LRF.SboTranslation.Properties, Userdatasource.PropertiesSummeryText);
        B1StaticText propertiesLable = eventForm.StaticTexts.Add(StaticText.Properties, SBO.AddonLogic.LRF.SboTranslation.Properties);

        // Lines per page
        eventForm.StaticTexts.Add(StaticText.AntalLinierPrSide, Translation.NumberOfLinesPerPage + ":", 115);
        eventForm.EditTexts.Add(EditText.AntalLinierPrSide, Translation.NumberOfLinesPerPage, Userdatasource.AntalLinierPrSide, 20);

        // Place controls
        eventForm.OptionBtns[RadioButton.Customer].Move(10, 15);
        eventForm.OptionBtns[RadioButton.Supplier].PlaceRightTo(RadioButton.Customer);
        eventForm.StaticTexts[StaticText.BpCardCode].PlaceBelow(RadioButton.Customer);
        eventForm.StaticTexts[StaticText.BpFrom].PlaceRightTo(StaticText.BpCardCode);
        eventForm.EditTexts[EditText.BpBegin].PlaceRightTo(StaticText.BpFrom);
        eventForm.StaticTexts[StaticText.BpTo].PlaceRightTo(EditText.BpBegin);
        eventForm.EditTexts[EditText.BpEnd].PlaceRightTo(StaticText.BpTo);

        eventForm.StaticTexts[StaticText.BpGroup].PlaceBelow(StaticText.BpCardCode);
        eventForm.ComboBoxes[ComboBox.BpGroup].PlaceBelow(EditText.BpBegin);

        eventForm.StaticTexts[StaticText.Periode].PlaceBelow(StaticText.BpGroup);
        eventForm.StaticTexts[StaticText.PeriodeFra].PlaceRightTo(StaticText.Periode);
        eventForm.EditTexts[EditText.PeriodeStart].PlaceRightTo(StaticText.PeriodeFra);
        eventForm.StaticTexts[StaticText.PeriodeTil].PlaceRightTo(EditText.PeriodeStart);
        eventForm.EditTexts[EditText.PeriodTo].PlaceRightTo(StaticText.PeriodeTil);

        eventForm.StaticTexts[StaticText.Forfaldsdato].PlaceBelow(StaticText.Periode);
        eventForm.EditTexts[EditText.DueDate].PlaceRightTo(StaticText.Forfaldsdato, 25);
        eventForm.StaticTexts[StaticText.AntalLinierPrSide].PlaceBelow(StaticText.Forfaldsdato);
        eventForm.EditTexts[EditText.AntalLinierPrSide].PlaceRightTo(StaticText.AntalLinierPrSide, 25);
        eventForm.CheckBoxes[CheckBox.OnlyOpenTransactions].PlaceBelow(StaticText.AntalLinierPrSide);
        excludeDocNotYetDue.PlaceBelow(CheckBox.OnlyOpenTransactions);
        eventForm.CheckBoxes[CheckBox.Forfaldsbeløb].PlaceBelow(CheckBox.ExcludeDocThatAreNotYetDue);
        shouBpWithNoTraButPrimo.PlaceBelow(CheckBox.Forfaldsbeløb);
        eventForm.CheckBoxes[CheckBox.Fik].PlaceBelow(shouBpWithNoTraButPrimo);
        // ShowAmountDate is indented 15 to the right of the Fik box and 15 below it, and the next
        // two boxes stack under it, so the Fik-dependent options appear nested under Fik.
        visBeløbDato.Move(eventForm.CheckBoxes[CheckBox.Fik].Left + 15, eventForm.CheckBoxes[CheckBox.Fik].Top + 15);
        afTia.PlaceBelow(visBeløbDato);
        onlyFik.PlaceBelow(afTia);
        // The properties button, its label and the summary field form a separate column under the
        // period-to field.
        propertiesBtn.PlaceBelow(EditText.PeriodTo);
        propertiesLable.PlaceBelow(propertiesBtn);
        properties.PlaceBelow(propertiesLable);

        // Labes
        eventForm.StaticTexts[StaticText.Periode].LinkTo(EditText.PeriodeStart);
        // Each label is linked to the control it describes; BpCardCode links to the From label
        // rather than to a field.
        eventForm.StaticTexts[StaticText.PeriodeTil].LinkTo(EditText.PeriodTo);
        eventForm.StaticTexts[StaticText.BpCardCode].LinkTo(StaticText.BpFrom);
        eventForm.StaticTexts[StaticText.BpFrom].LinkTo(EditText.BpBegin);
        eventForm.StaticTexts[StaticText.BpTo].LinkTo(EditText.BpEnd);
        eventForm.StaticTexts[StaticText.BpGroup].LinkTo(ComboBox.BpGroup);
        eventForm.StaticTexts[StaticText.Forfaldsdato].LinkTo(EditText.DueDate);

        // tab
        eventForm.SetTabOrder(
          EditText.BpBegin,
          EditText.BpEnd,
          ComboBox.BpGroup,
          EditText.PeriodeStart,
          EditText.PeriodTo,
          EditText.DueDate,
          EditText.AntalLinierPrSide);

        eventForm.AddSupportForHebrewLanguage();
        // Saves the finished form so that GetFromXml returns it on later opens, and this build
        // block is skipped then.
        eventForm.SaveToXML();
      }

      return eventForm;
    }

    private static void OpenForm()
    {
      var eventForm = DesignForm();
      // The form stays frozen for all the setup below and is unfrozen when the using block
      // disposes the handle, so only the finished state is drawn.
      using (eventForm.Freeze())
      {
        // Every default below comes from the stored Config, as a string code or a flag.
        Config config = ConfigurationController.GetConfig();
        // The properties summary is display-only; its text changes only through UpdateProperties.
        eventForm.EditTexts[EditText.Properties].Enabled = false;

        // Default är kund
        if (config.KundeLeverandør == "C")
        {
          eventForm.OptionBtns[RadioButton.Customer].Selected = true;
        }

        // Om man har gemt å leverandør i config
        if (config.KundeLeverandør == "S")
        {
          eventForm.OptionBtns[RadioButton.Supplier].Selected = true;
        }

        // Runs after the radio button is set because it reads KunderLeverandoerer to choose
        // between customer and supplier groups.
        UpdateFormMainBpGroupComboBox(eventForm);

        // Sæt periode fra
        B1EditText dateStartEdit = eventForm.EditTexts[EditText.PeriodeStart];
        // Start date codes: FD takes the fixed date from Config, FM the first day of the current
        // month, FA the first of January of the current year. Any other code leaves the field as
        // it is.
        if (config.RdoDatoFra == "FD")
        {
          dateStartEdit.SetDatasourceValue(config.EdiFastDatoFra);
        }

        if (config.RdoDatoFra == "FM")
        {
          int month = DateTime.Now.Month;
          int year = DateTime.Now.Year;
          dateStartEdit.SetDatasourceValue(new DateTime(year, month, 1));
        }

        if (config.RdoDatoFra == "FA")
        {
          int year = DateTime.Now.Year;
          dateStartEdit.SetDatasourceValue(new DateTime(year, 1, 1));
        }

        // Sæt periode til
        B1EditText dateToEdit = eventForm.EditTexts[EditText.PeriodTo];
        B1EditText dueDateEdit = eventForm.EditTexts[EditText.DueDate];

        // End date codes set period-to and the due date to the same value: FD the fixed date from
        // Config, SM the last day of the current month, SA the last day of December.
        if (config.RdoDatoTil == "FD")
        {
          dateToEdit.SetDatasourceValue(config.EdiFastDatoTil);
          dueDateEdit.SetDatasourceValue(config.EdiFastDatoTil);
        }

        if (config.RdoDatoTil == "SM")
        {
          int month = DateTime.Today.Month;
          int year = DateTime.Today.Year;
          // DaysInMonth gives the last day number, for example 29 for month 2 of a leap year or 30
          // for month 4, so the date falls on the month's final day.
          int daysInMonth = DateTime.DaysInMonth(year, month);
          dateToEdit.SetDatasourceValue(new DateTime(year, month, daysInMonth));
          dueDateEdit.SetDatasourceValue(new DateTime(year, month, daysInMonth));
        }

        if (config.RdoDatoTil == "SA")
        {
          int year = DateTime.Today.Year;
          int daysInMonth = DateTime.DaysInMonth(year, 12);
          DateTime newDate = new DateTime(year, 12, daysInMonth);
          dateToEdit.SetDatasourceValue(newDate);
          dueDateEdit.SetDatasourceValue(newDate);
        }

        // Sæt antal linier pr side
        eventForm.EditTexts[EditText.AntalLinierPrSide].SetDatasourceValue(config.EdiAntalLinierPrSide);

        // Sæt checkboxes
        eventForm.CheckBoxes[CheckBox.OnlyOpenTransactions].SetDatasourceValue(config.ChkVisKunÅbneTransaktioner);
        // OnlyOpenTransactions and Forfaldsbeløb take their ticks straight from Config, whatever
        // the card type.
        eventForm.CheckBoxes[CheckBox.Forfaldsbeløb].SetDatasourceValue(config.ChkVisIkkeForfalsbeløb);

        // Indbetalingskort
        if (config.ChkIndbetalingskort && config.KundeLeverandør == "C")
        {
          // Only when the saved type is customer does Fik start ticked from Config, with
          // ShowAmountDate shown and set to its saved value. Update then refreshes the form after
          // the visibility changes.
          B1CheckBox fik = eventForm.CheckBoxes[CheckBox.Fik];
          fik.SetDatasourceValue(true);
          fik.Visible = true;
          B1CheckBox visAmountAndDate = eventForm.CheckBoxes[CheckBox.ShowAmountDate];
          visAmountAndDate.SetDatasourceValue(config.ChkVisBeløbOgForfaldsdato);
          visAmountAndDate.Visible = true;
          eventForm.Update();
        }

        // Indbetalingskort, men vis beløb og dato skal være false
        if (!config.ChkIndbetalingskort && config.KundeLeverandør == "C")
        {
          // With the flag off, Fik starts unticked and ShowAmountDate is hidden, although its data
          // source still receives the saved value. When the saved type is supplier, neither of
          // these two blocks runs.
          eventForm.CheckBoxes[CheckBox.Fik].SetDatasourceValue(false);
          B1CheckBox visAmountAndDate = eventForm.CheckBoxes[CheckBox.ShowAmountDate];
          visAmountAndDate.SetDatasourceValue(config.ChkVisBeløbOgForfaldsdato);
          visAmountAndDate.Visible = false;
          eventForm.Update();
        }

        // Tilføj til faktura tabel
        B1CheckBox afTa = eventForm.CheckBoxes[CheckBox.AddToInvoiceTable];
        // AddToInvoiceTable is shown only when the bank module is in use and ChkIndbetalingskort
        // is set, and then its tick follows ChkAddToInvoiceTable. In every other case it is hidden
        // and unticked.
        if (!Module.UseBankModule)
        {
          afTa.Visible = false;
          afTa.Checked = false;
        }
        else if (config.ChkIndbetalingskort)
        {
          if (config.ChkAddToInvoiceTable)
          {
            afTa.Checked = true;
            afTa.Visible = true;
          }
          else
          {
            afTa.Checked = false;
            afTa.Visible = true;
          }
        }
        else
        {
          afTa.Checked = false;
          afTa.Visible = false;
        }

        // Kun fik nummer.
        if (config.ChkIndbetalingskort)
        {
          // OnlyFikNumber is visible exactly when ChkIndbetalingskort is set, and ticked only if
          // ChkOnlyFikNumber is also set.
          if (config.ChkOnlyFikNumber)
          {
            eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked = true;
            eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = true;
          }
          else
          {
            eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked = false;
            eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = true;
          }
        }
        else
        {
          eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked = false;
          eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = false;
        }

        // Select first item
        eventForm.EditTexts[EditText.BpBegin].Focus();
      }
    }

    private static void SetDueDateToTheSameAsPeriodTo(B1Form eventForm)
    {
      // Called when the period-to field is validated, so the due date follows the period end
      // unless it is edited again afterwards.
      eventForm.UserDatasources[Userdatasource.DueDate].ValueAsDateTime = eventForm.UserDatasources[Userdatasource.PeriodTo].ValueAsDateTime;
    }

    private static void EnableDisableFikDataOnMain(B1Form eventForm)
    {
      // Every toggle resets the dependent boxes to unticked, so options chosen before unticking
      // Fik are not restored when it is ticked again.
      if (eventForm.CheckBoxes[CheckBox.Fik].Checked)
      {
        eventForm.CheckBoxes[CheckBox.ShowAmountDate].Visible = true;
        eventForm.CheckBoxes[CheckBox.ShowAmountDate].Checked = false;
        eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = true;
        eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked = false;

        // AddToInvoiceTable becomes visible only with the bank module, the same rule OpenForm
        // applies.
        if (Module.UseBankModule)
        {
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Visible = true;
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Checked = false;
        }
        else
        {
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Visible = false;
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Checked = false;
        }
      }
      else
      {
        eventForm.CheckBoxes[CheckBox.ShowAmountDate].Checked = false;
        eventForm.CheckBoxes[CheckBox.ShowAmountDate].Visible = false;
        eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Visible = false;
        eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Checked = false;
        eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = false;
        eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Checked = false;
      }
    }

    /// <summary>
    /// Choose BP's from chooselists.
    /// </summary>
    /// <param name="eventForm">The eventForm.</param>
    /// <param name="pVal">Event args.</param>
    /// <param name="userdatasourceToSet">The userdatasource to set with the value from the chooselist.</param>
    private static void ChooseFromListBp(B1ItemEvent pVal, B1Form eventForm, string userdatasourceToSet)
    {
      // Reads the CardCode column of the first selected row only; if several rows are chosen, the
      // others are ignored.
      string cardCode = pVal.SelectedObjects.GetValueAsString("CardCode", 0);
      eventForm.UserDatasources[userdatasourceToSet].ValueAsString = cardCode;
      // Refreshes the form so that the field bound to this data source shows the new code.
      eventForm.Update();
    }

    private static void ChooseBpTypeInMain(B1ItemEvent pVal, B1Form eventForm)
    {
      // conditions stays null only if the item UID matches neither case; EventItem calls this
      // method only for the two radio buttons.
      B1Conditions conditions = null;
      bool enableFik = false;
      switch (pVal.ItemUID)
      {
        case RadioButton.Customer:
          conditions = B1Conditions.CommonConditions.BpOnlyCustomers;
          // enableFik makes Fik and OnlyFikNumber visible below. ShowAmountDate and
          // AddToInvoiceTable keep their current state until Fik is toggled.
          enableFik = true;
          break;
        case RadioButton.Supplier:
          conditions = B1Conditions.CommonConditions.BpOnlySuppliers;
          // For suppliers, the Fik box and its dependants are set to "N" and ShowAmountDate and
          // AddToInvoiceTable are hidden here. Fik and OnlyFikNumber are hidden below.
          eventForm.CheckBoxes[CheckBox.ShowAmountDate].Visible = false;

          // Set data values to N, to make sure none are on...
          eventForm.CheckBoxes[CheckBox.Fik].SetDatasourceValue("N");
          eventForm.CheckBoxes[CheckBox.ShowAmountDate].SetDatasourceValue("N");
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].SetDatasourceValue("N");
          eventForm.CheckBoxes[CheckBox.AddToInvoiceTable].Visible = false;
          break;
      }

      // Both range lists share the same filter. The range fields are cleared because codes picked
      // under the other card type would fall outside the new filter.
      eventForm.ChooseFromLists[ChooseFromList.BpBegin].SetConditions(conditions);
      eventForm.ChooseFromLists[ChooseFromList.BpEnd].SetConditions(conditions);
      eventForm.EditTexts[EditText.BpBegin].SetDatasourceValue(string.Empty);
      eventForm.EditTexts[EditText.BpEnd].SetDatasourceValue(string.Empty);

      // Activate fik
      eventForm.CheckBoxes[CheckBox.Fik].Visible = enableFik;
      eventForm.CheckBoxes[CheckBox.OnlyFikNumber].Visible = enableFik;

      // Reloads the group list for the new card type before the final refresh.
      UpdateFormMainBpGroupComboBox(eventForm);
      eventForm.Update();
    }

    private static void UpdateFormMainBpGroupComboBox(B1Form f)
    {
      // The radio group's bound data source holds the selected button's value, so matching
      // Customer's ValOn means customers are chosen.
      bool isCustomers = f.UserDatasources[Userdatasource.KunderLeverandoerer].ValueAsString == f.OptionBtns[RadioButton.Customer].ValOn;
      B1ComboBox comboBox = f.ComboBoxes[ComboBox.BpGroup];
      // Clearing first keeps entries from the other card type from remaining after a switch.
      comboBox.ClearValidValues();

      // Ingen vælges
      var allDictionary = new Dictionary<string, string>
                            {
                             { "-1", SBO.AddonLogic.LRF.SboTranslation.All },
                            };
      // The "-1" All entry is added before the group entries, so it sits at the top; "-1" is also
      // the default written below.
      comboBox.SetValidValues(allDictionary);

      Dictionary<string, string> values = isCustomers ? SBO.Businesslogic.ValidValuesHelper.Common.BpCustomerGroups : SBO.Businesslogic.ValidValuesHelper.Common.BpSupplierGroups;
      comboBox.SetValidValues(values);

      // Only an empty selection is reset to All; a group already chosen is kept as it is.
      if (f.UserDatasources[Userdatasource.BpGroup].ValueAsString == string.Empty)
      {
        f.UserDatasources[Userdatasource.BpGroup].ValueAsString = "-1";
      }
    }

    /// <summary>
    /// Called when the properties form was closed. The ok button was clicked.
    /// </summary>
    /// <param name="eventForm">The properti form insatnce.</param>
    /// <param name="properties">Value string.</param>
    /// <param name="numOfCheckedProperties">Number of checked property checkboxes.</param>
    /// <param name="partenUid">The parent form uid.</param>
    /// <param name="ignoreProperties">We ignore properties completely.</param>
    /// <param name="andOr">And or or.</param>
    public static void UpdateProperties(B1Form eventForm, string properties, int numOfCheckedProperties, string partenUid, string ignoreProperties, string andOr)
    {
      // The parent form is found by the UID passed in, because this method is called from the
      // properties form and not from an event on this one.
      B1Form parentForm = B1Form.GetForm(partenUid);
      parentForm.UserDatasources[Userdatasource.Properties].ValueAsString = properties;
      parentForm.UserDatasources[Userdatasource.IgnoreProperties].ValueAsString = ignoreProperties;
      parentForm.UserDatasources[Userdatasource.AndOr].ValueAsString = andOr;
      string text = GetPropertiesSummeryText(numOfCheckedProperties, andOr, ignoreProperties);
      parentForm.UserDatasources[Userdatasource.PropertiesSummeryText].ValueAsString = text;
      // Focus returns to the parent form before the properties form is closed.
      parentForm.Select();
      eventForm.Close();
    }

    // Helper method to get the summery text from the properties settings.
    private static string GetPropertiesSummeryText(int numOfCheckedProperties, string andOr, string ignoreProperties)
    {
      // Cases: ignoreProperties other than "N" gives "Ignore"; "N" with no checked properties
      // gives "None of the properties"; "N" with 3 checked and andOr "A" gives "3 Properties
      // ]AND[", and any andOr other than "A" gives OR.
      string text = "Ignore";

      if (ignoreProperties == "N")
      {
        text = "None of the properties";

        if (numOfCheckedProperties > 0)
        {
          string andOrText = andOr == "A" ? "AND" : "OR";
          text = numOfCheckedProperties + " Properties ]" + andOrText + "[";
        }
      }

      return text;
    }

    /// <summary>
    /// Item UIDs for the buttons. The constants in these structs are the keys every method uses to
    /// look controls up, so each must stay unique on the form and match a saved XML definition.
    /// </summary>
    private struct Buttons
    {
      public const string Ok = "BOY_23";
      public const string Properties = "BOY_43";
    }

    private struct CheckBox
    {
      public const string Fik = "BOY_24";
      public const string OnlyOpenTransactions = "BOY_25";
      public const string Forfaldsbeløb = "BOY_26";
      public const string ShowAmountDate = "BOY_27";
      public const string AddToInvoiceTable = "BOY_38";
      public const string OnlyFikNumber = "BOY_50";
      public const string ShowBpWithNoTransactionsButPrimo = "BOY_41";
      public const string ExcludeDocThatAreNotYetDue = "BOY_51";
    }

    private struct ChooseFromList
    {
      public const string BpBegin = "BOY_28";
      public const string BpEnd = "BOY_29";
    }

    private struct ComboBox
    {
      public const string BpGroup = "BOY_39";
    }

    private struct EditText
    {
      public const string PeriodeStart = "BOY_8";
      public const string PeriodTo = "BOY_9";
      public const string BpBegin = "BOY_10";
      public const string BpEnd = "BOY_11";
      public const string DueDate = "BOY_12";
      public const string AntalLinierPrSide = "BOY_37";
      public const string Properties = "BOY_44";
    }

    private struct RadioButton
    {
      public const string Customer = "BOY_30";
      public const string Supplier = "BOY_31";
    }

    private struct StaticText
    {
      public const string Periode = "BOY_1";
      public const string PeriodeFra = "BOY_2";
      public const string PeriodeTil = "BOY_3";
      public const string BpCardCode = "BOY_4";
      public const string BpFrom = "BOY_5";
      public const string BpTo = "BOY_6";
      public const string BpGroup = "BOY_40";
      public const string Forfaldsdato = "BOY_7";
      public const string AntalLinierPrSide = "BOY_36";
      public const string Properties = "BOY_45";
    }

    /// <summary>
    /// UIDs of the user data sources created in DesignForm and bound to the controls; EventItem
    /// reads the report arguments through these keys.
    /// </summary>
    private struct Userdatasource
    {
      public const string PeriodeStart = "BOY_13U";
      public const string PeriodTo = "BOY_14U";
      public const string BpBegin = "BOY_15U";
      public const string BpEnd = "BOY_16U";
      public const string BpGroup = "BOY_39U";
      public const string Fikort = "BOY_17U";
      public const string KunÅbne = "BOY_19U";
      public const string DueDate = "BOY_20U";
      public const string Forfaldsbeløb = "BOY_21U";
      public const string VisbeløbDato = "BOY_22U";
      public const string KunderLeverandoerer = "BOY_32U";
      public const string InternEksternPdf = "BOY_34U";
      public const string AntalLinierPrSide = "BOY_37U";
      public const string AddToInvoiceTable = "BOY_38U";
      public const string OnlyFikNumber = "BOY_50U";
      public const string ShowBpWithNoTransactionsButPrimo = "BOY_42";
      public const string Properties = "BOY_46U";
      public const string AndOr = "BOY_47U";
      public const string IgnoreProperties = "BOY_48U";
      public const string PropertiesSummeryText = "BOY_49U";
      public const string ExcludeDocThatAreNotYetDue = "BOY_51U";
    }
  }
}
