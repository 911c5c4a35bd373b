/*
 * Builds and drives the add-on's exchange-rate configuration form, whose settings are kept in the
 * "@BOY_EXCHANGE_CONFIG" record with code "Setup" and whose optional server schedule is held in
 * user datasources. A menu event whose ID equals the form type calls OpenForm, which designs the
 * form or loads it from XML, queries the record, fills the comboboxes and copies any stored
 * recurring schedule into the form. Item events then send the OK press, source combobox, server
 * checkbox and buttons to static helpers. U_BOY_CONFID links the record to its schedule: saving
 * with the server enabled adds or updates that schedule, and saving with it disabled removes it.
 */
namespace ExchangeRates.View
{
	using System;
	using System.Collections.Generic;
	using Elderix.ExchangeRates;
	using Control;
	using Model;
	using SAPbouiCOM;
	using SBO.AddonLogic;
	using SBO.UI;
	using SBO.UI.Events;
	using SBO.UI.FormItems;
	using static SBO.UI.FormItems.B1DBDatasource;
	using Shared.Control;
	using Shared.Model;

	public class ConfigurationForm : ModuleFormAdapter
	{
		/// <summary>
		/// The form type is used both as the key for the saved XML design and as the menu UID that
		/// opens the form.
		/// </summary>
		public const string FormType = "BOY_EXCHANGE_CONFIG";
		/// <summary>
		/// Passed as the executable path of the schedule that SaveSchedule builds; ComponentName
		/// fills two further arguments beside it.
		/// </summary>
		private const string ServerPath = "\\Components\\Exchange rates\\ExchangeRateComponent.exe";
		private const string ComponentName = "Exchange rates";

		/// <summary>
		/// These nested structs only group UIDs as constants. UserdataSource names the unbound
		/// values behind the server schedule, and the others name form items.
		/// </summary>
		private struct Rectangle
		{
			public const string Server = "BOY_27";
		}

		/// <summary>
		/// Items added with AddToPane use this level. ValidateServerEnabled and
		/// SetScheduleInformation switch the form to it.
		/// </summary>
		private struct PaneLevels
		{
			public const int Server = 1;
		}

		private struct Button
		{
			public const string CredentialsDialog = "BOY_B1";
			public const string SetRatesNow = "BOY_17";
		}

		private struct StaticText
		{
			public const string Source = "BOY_1";
			public const string Rounding = "BOY_2";
			public const string Interval = "BOY_3";
			public const string FillMissingDays = "BOY_4";
			public const string DeviationWarningPercentage = "BOY_5";

			public const string ProcentageFee = "BOY_11";
			public const string DirectFee = "BOY_12";
			public const string SetInFuture = "BOY_13";

			public const string ServerRunTime = "BOY_18";
			public const string TimeSeperator = "BOY_19";
			public const string ServerDayInMonth = "BOY_22";

			public const string ServerSetup = "BOY_26";
			public const string SuccessEmail = "BOY_28";
			public const string ErrorEmail = "BOY_29";
		}

		public struct EditText
		{
			public const string Rounding = "BOY_6";
			public const string FillMissingDays = "BOY_7";
			public const string DeviationWarningPercentage = "BOY_8";

			public const string ProcentageFee = "BOY_14";
			public const string DirectFee = "BOY_15";
			public const string SetInFuture = "BOY_16";

			public const string RunTimeHour = "BOY_20";
			public const string RunTimeMin = "BOY_21";
			public const string ServerDayInMonth = "BOY_23";
			public const string SucessEmail = "BOY_30";
			public const string ErrorEmail = "BOY_31";
		}

		private struct Checkbox
		{
			public const string Enabled = "BOY_25";
			public const string ServerUpdateAlways = "BOY_36";
			public const string DoNotSetRatesWhenUserLogIn = "BOY_37";
		}

		private struct Combobox
		{
			public const string Source = "BOY_9";
			public const string Interval = "BOY_10";
		}

		private struct UserdataSource
		{
			public const string ServerEnabled = "BOY_24";
			public const string SucessEmail = "BOY_32";
			public const string ErrorEmail = "BOY_33";
			public const string ServerRunTimeMinute = "BOY_34";
			public const string ServerRunTimeHour = "BOY_36";
			public const string ServerDayInMonth = "BOY_35";
			public const string KillIfFinished = "BOY_38";
			public const string RetryCountBeforeKill = "BOY_39";
		}

		public ConfigurationForm(AddonData addonData)
			: base(addonData)
		{
		}

		public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
		{
			// The base adapter handles the event first, and the rest runs only for this form type.
			// The branches are tested in order, so at most one of them runs per event.
			base.EventItem(pVal, eventForm);

			if (pVal.FormTypeEx == ConfigurationForm.FormType)
			{
				// The OK button ("1") pressed in update mode triggers a save, and the handler runs
				// after the event.
				if (pVal.IsItemPressed("1", BoFormMode.fm_UPDATE_MODE, EventState.After))
				{
					ConfigurationForm.UpdateConfiguration(pVal, eventForm);
				}
				else if (pVal.IsItemPressed("BOY_17"))
				{
					// The rates are set immediately, and then the exchange rates menu entry is
					// activated.
					CurrencyRateController.SetCurrencyRates();
					B1MenuItem.Favorits.ExchangeRatesAndIndexes.Activate();
				}
				else if (pVal.IsComboSelect("BOY_9"))
				{
					ConfigurationForm.HandleComboboxSelect(eventForm, false);
				}
				else if (pVal.IsClick("BOY_25", EventState.After))
				{
					// A click and a double click on the server checkbox both re-evaluate the pane.
					this.ValidateServerEnabled(pVal, eventForm);
				}
				else if (pVal.IsItemPressed("BOY_B1"))
				{
					ConfigurationForm.OpenCredentialsDialog(eventForm);
				}
				else if (pVal.IsDoubleClick("BOY_25", EventState.After))
				{
					this.ValidateServerEnabled(pVal, eventForm);
				}
			}
		}

		private static void OpenCredentialsDialog(B1Form eventForm)
		{
			// The dialog gets this form's unique ID so that it can write back to this form, and it
			// gets the username currently held in U_BOY_USER.
			CredentialsDialog.OpenForm(eventForm.UniqueID, eventForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].GetValueAsString("U_BOY_USER"));
		}

		/// <summary>
		/// When the source value is 9, the "..." button is shown and the source combobox is
		/// narrowed from 150 to 135. This keeps the combobox clear of the 14-wide button that
		/// DesignForm places over its right end. When the user selects that source, the dialog
		/// opens at once. Passing isFormOpening true skips this, so loading a saved source does not
		/// pop the dialog open.
		/// </summary>
		private static void HandleComboboxSelect(B1Form eventForm, bool isFormOpening)
		{
			var combobox = eventForm.ComboBoxes["BOY_9"];
			if (combobox.GetDataSourceValueAsInteger() == 9)
			{
				eventForm.Buttons["BOY_B1"].Visible = true;
				combobox.Width = 135;
				if (!isFormOpening)
				{
					ConfigurationForm.OpenCredentialsDialog(eventForm);
				}
			}
			else
			{
				eventForm.Buttons["BOY_B1"].Visible = false;
				combobox.Width = 150;
			}
		}

		/// <summary>
		/// The pane is chosen from the BOY_24 flag: false gives pane 1, which holds the schedule
		/// fields, and true gives pane 0.
		/// </summary>
		private void ValidateServerEnabled(B1ItemEvent pVal, B1Form eventForm)
		{
			if (!eventForm.UserDatasources["BOY_24"].ValueAsBoolean)
			{
				eventForm.PaneLevel = PaneLevels.Server;
			}
			else
			{
				eventForm.PaneLevel = 0;
			}
		}

		/// <summary>
		/// The server fields are filled from the schedule stored under the record's U_BOY_CONFID.
		/// If a schedule exists, the hour and minute come from its start date, the interval
		/// combobox is set to "D" or "M", the flag is turned on and pane 1 is shown. If none
		/// exists, the fields get day 1 and 00:00, and a new GUID is written into U_BOY_CONFID so
		/// that a later save has an ID to store the schedule under.
		/// </summary>
		private static void SetScheduleInformation(B1Form f)
		{
			var configID = f.DBDatasources["@BOY_EXCHANGE_CONFIG"].GetValueAsString("U_BOY_CONFID");
			var existingSchedule = new RecurringScheduleController().Get(configID);

			if (existingSchedule != null)
			{
				f.UserDatasources["BOY_35"].ValueAsInteger = existingSchedule.DayInMonth;
				f.UserDatasources["BOY_36"].ValueAsInteger = existingSchedule.StartDate.Hour;
				f.UserDatasources["BOY_34"].ValueAsInteger = existingSchedule.StartDate.Minute;
				f.UserDatasources["BOY_32"].ValueAsString = existingSchedule.SuccessEmail;
				f.UserDatasources["BOY_33"].ValueAsString = existingSchedule.ErrorEmail;
				f.UserDatasources["BOY_38"].ValueAsBoolean = existingSchedule.KillIfNotFinished;
				f.UserDatasources["BOY_39"].ValueAsInteger = existingSchedule.RetryCountBeforeKill;

				var bDataCombo = f.ComboBoxes["BOY_10"];

				// Any other recurring type leaves the interval combobox at the value loaded from
				// the record.
				switch (existingSchedule.RecuringType)
				{
					case RecuringTypeEnum.Daily:
						bDataCombo.SetDatasourceValue("D");
						break;
					case RecuringTypeEnum.Monthly:
						bDataCombo.SetDatasourceValue("M");
						break;
				}

				f.UserDatasources["BOY_24"].ValueAsBoolean = true;
				f.PaneLevel = PaneLevels.Server;
			}
			else
			{
				f.UserDatasources["BOY_35"].ValueAsInteger = 1;
				f.UserDatasources["BOY_36"].ValueAsInteger = 0;
				f.UserDatasources["BOY_34"].ValueAsInteger = 0;
				f.DBDatasources["@BOY_EXCHANGE_CONFIG"].SetValue("U_BOY_CONFID", Guid.NewGuid().ToString());
			}
		}

		public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
		{
			base.EventMenu(pVal, eventForm);

			string sMenuID = pVal.MenuUID;

			// The form is opened during the before-action phase of its own menu entry.
			if (sMenuID == FormType && pVal.BeforeAction)
			{
				ConfigurationForm.OpenForm();
			}
		}

		/// <summary>
		/// The server-enabled path checks four things in order: hour 0 to 23, minute 0 to 59, day 1
		/// to 31, and a non-empty error email. The first failure is shown on the status bar, and
		/// the method returns before anything is saved; for example, hour 24 stops at the first
		/// check. If every check passes, the schedule is saved. In the disabled path, any schedule
		/// under the current ID is removed and the ID is cleared. Both paths then save the record
		/// through ConfigController.
		/// </summary>
		private static void UpdateConfiguration(B1ItemEvent pVal, B1Form eventForm)
		{
			if (eventForm.UserDatasources["BOY_24"].ValueAsBoolean)
			{
				var serverRunTimeHour = eventForm.UserDatasources["BOY_36"].ValueAsInteger;
				var serverRunTimeMinut = eventForm.UserDatasources["BOY_34"].ValueAsInteger;
				var serverDayInMonth = eventForm.UserDatasources["BOY_35"].ValueAsInteger;
				if (serverRunTimeHour < 0 || serverRunTimeHour > 23 || serverRunTimeMinut < 0 || serverRunTimeMinut > 59)
				{
					Notification.StatusbarError(LRF.Translation.InvalidServerRunTime);
					pVal.BubbleEvent = false;
					return;
				}

				if (serverDayInMonth <= 0 || serverDayInMonth > 31)
				{
					Notification.StatusbarError(LRF.Translation.InvalidServerDayInTheMonth);
					pVal.BubbleEvent = false;
					return;
				}

				// Only the error email is required; the success email may be empty.
				if (string.IsNullOrEmpty(eventForm.UserDatasources["BOY_33"].ValueAsString))
				{
					Notification.StatusbarError(LRF.Translation.PleaseProvideAnErrorEmail);
					pVal.BubbleEvent = false;
					return;
				}

				// This call must come before the record is saved, because it may write a new ID
				// into U_BOY_CONFID that the saved record needs to carry.
				SaveSchedule(eventForm);
			}
			else
			{
				var currentID = eventForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].GetValueAsString("U_BOY_CONFID");
				var scheduleController = new RecurringScheduleController();
				if (scheduleController.Get(currentID) != null)
				{
					scheduleController.Remove(currentID);
				}

				// Because the ID is cleared, re-enabling the server later makes SaveSchedule
				// generate a fresh ID.
				eventForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].SetValue("U_BOY_CONFID", string.Empty);
			}

			ConfigController.UpdateConfiguration(ObjectGenerator<Config>.GetCurrentRecord(eventForm));
		}

		/// <summary>
		/// The configuration's recurring schedule is built from the form and then added or updated
		/// by its ID. An interval other than "D" or "M" falls back to daily. The start is today at
		/// the entered time with zero seconds; for example, hour 6 and minute 30 give today at
		/// 06:30:00. The end is DateTime.MaxValue, with a continuing end type. The DateTime
		/// constructor throws if the hour or minute is out of range, which is why
		/// UpdateConfiguration validates them first.
		/// </summary>
		private static void SaveSchedule(B1Form eventForm)
		{
			var recuringType = RecuringTypeEnum.Daily;
			switch (eventForm.ComboBoxes["BOY_10"].GetDataSourceValueAsString())
			{
				case "D":
					recuringType = RecuringTypeEnum.Daily;
					break;

				case "M":
					recuringType = RecuringTypeEnum.Monthly;
					break;
			}

			var serverRunTimeHour = eventForm.UserDatasources["BOY_36"].ValueAsInteger;
			var serverRunTimeMinut = eventForm.UserDatasources["BOY_34"].ValueAsInteger;
			var startTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, serverRunTimeHour, serverRunTimeMinut, 0);
			var serverDayInMonth = eventForm.UserDatasources["BOY_35"].ValueAsInteger;

			var successEmail = eventForm.UserDatasources["BOY_32"].ValueAsString;
			var errorEmail = eventForm.UserDatasources["BOY_33"].ValueAsString;

			var serverExecutableID = eventForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].GetValueAsString("U_BOY_CONFID");
			// The ID is empty after the server was disabled and saved. A new GUID is generated and
			// written back so that the record stored next refers to this schedule.
			if (string.IsNullOrEmpty(serverExecutableID))
			{
				serverExecutableID = Guid.NewGuid().ToString();
				eventForm.DBDatasources["@BOY_EXCHANGE_CONFIG"].SetValue("U_BOY_CONFID", serverExecutableID);
			}

			var killIfNotFinished = eventForm.UserDatasources["BOY_38"].ValueAsBoolean;
			var retryBeforeKill = eventForm.UserDatasources["BOY_39"].ValueAsInteger;

			var schedule = new RecurringSchedule(
											serverExecutableID,
											ConfigurationForm.ComponentName,
											ConfigurationForm.ComponentName,
											ConfigurationForm.ServerPath,
											serverDayInMonth,
											0,
											recuringType,
											EndTypeEnum.Continues,
											false,
											false,
											false,
											false,
											false,
											false,
											false,
											startTime,
											DateTime.MaxValue,
											successEmail,
											errorEmail,
											killIfNotFinished,
											retryBeforeKill);

			var scheduleHandler = new RecurringScheduleController();
			scheduleHandler.AddOrUpdate(schedule);
		}

		/// <summary>
		/// GetConfiguration is called first, and then the form is designed or loaded. Inside a
		/// freeze, it queries the "Setup" record, fills both comboboxes' valid values, applies the
		/// schedule and the source-dependent button, and centres the form. Update runs only after
		/// the freeze ends.
		/// </summary>
		private static void OpenForm()
		{
			ConfigController.GetConfiguration();
			var form = ConfigurationForm.DesignForm();

			using (form.Freeze())
			{
				form.AddEnviromentInformationToTitle();
				form.DBDatasources["@BOY_EXCHANGE_CONFIG"].Query(new B1Conditions("Code", "Setup"));
				B1ComboBox solution = form.ComboBoxes["BOY_9"];
				solution.ExpandType = SAPbouiCOM.BoExpandType.et_ValueDescription;

				// Each key is a provider's enum value written as an integer string, which is the
				// value the source combobox stores in U_BOY_SRC; the dictionary value is its
				// label.
				var sourceValues = new Dictionary<string, string>
									{
										{ Convert.ToInt32(ExchangeRatesProvider.ECB).ToString(), "European Central Bank" },
										{ Convert.ToInt32(ExchangeRatesProvider.NationalBankOfDenmark).ToString(), "National Bank of Denmark" },
										{ Convert.ToInt32(ExchangeRatesProvider.BankOfIsrael).ToString(), "Bank of Israel" },
										{ Convert.ToInt32(ExchangeRatesProvider.Westpac).ToString(), "Westpac (NZ)" },
										{ Convert.ToInt32(ExchangeRatesProvider.BankOfCanada).ToString(), "Bank of Canada" },
										{ Convert.ToInt32(ExchangeRatesProvider.CzechNationalBank).ToString(), "Czech National Bank" },
										{ Convert.ToInt32(ExchangeRatesProvider.Nordea).ToString(), "Nordea" },
										{ Convert.ToInt32(ExchangeRatesProvider.ReserveBankOfAustralia).ToString(), "Reserve Bank Of Australia" },
										{ Convert.ToInt32(ExchangeRatesProvider.FederalTaxAdministrationSwitzerlandMonthly).ToString(), "Federal Tax administration (Switzerland) [Monthly]" },
										{ Convert.ToInt32(ExchangeRatesProvider.FederalTaxAdministrationSwitzerlandDaily).ToString(), "Federal Tax administration (Switzerland) [Daily]" },
										{ Convert.ToInt32(ExchangeRatesProvider.BancoDeMexico).ToString(), "Banco De México" },
										{ Convert.ToInt32(ExchangeRatesProvider.BancoDeGuatemala).ToString(), "Banco De Guatemala" },
										{ Convert.ToInt32(ExchangeRatesProvider.CentralBankOfRussia).ToString(), "Central Bank of Russia" },
										{ Convert.ToInt32(ExchangeRatesProvider.BancoCentralDoBrasilPurchaseRate).ToString(), "Banco Central do Brasil (Purchase rate)" },
										{ Convert.ToInt32(ExchangeRatesProvider.BancoCentralDoBrasilSalesRate).ToString(), "Banco Central do Brasil (Sales rate)" },
										{ Convert.ToInt32(ExchangeRatesProvider.NationalBankOfPoland).ToString(), "National Bank of Poland" },
										{ Convert.ToInt32(ExchangeRatesProvider.HmRevenueAndCustomsUkMonthly).ToString(), "HM Revenue & Customs (UK) [Monthly]" },
										{ Convert.ToInt32(ExchangeRatesProvider.Csv).ToString(), "Oanda CSV (Requires subscription)" }
									};
				solution.SetValidValues(sourceValues);

				var interval = form.ComboBoxes["BOY_10"];
				interval.ExpandType = BoExpandType.et_ValueDescription;

				// "D" and "M" are the same codes that SaveSchedule and SetScheduleInformation map
				// to the daily and monthly recurring types.
				var intervalValues = new Dictionary<string, string>
										{
											{ "D", LRF.Translation.Daily },
											{ "M", LRF.Translation.Monthly }
										};
				interval.SetValidValues(intervalValues);

				// Set server information
				ConfigurationForm.SetScheduleInformation(form);
				// This call comes after the record query so that the combobox reads the loaded
				// source. Passing true keeps the credentials dialog closed while the form opens.
				ConfigurationForm.HandleComboboxSelect(form, true);

				form.Centrer();
			}

			form.Update();
		}

		private static B1Form DesignForm()
		{
			var form = B1Form.GetFromXml(ConfigurationForm.FormType);
			if (form == null)
			{
				form = new B1Form(LRF.Translation.OnlineExchangeRateConfiguration, ConfigurationForm.FormType, BoFormBorderStyle.fbs_Fixed, 430, 330, true);

				// Server
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.ServerEnabled, BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.SucessEmail, BoDataType.dt_SHORT_TEXT, 254);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.ErrorEmail, BoDataType.dt_SHORT_TEXT, 254);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.ServerRunTimeMinute, BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.ServerRunTimeHour, BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.ServerDayInMonth, BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.KillIfFinished, BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add(ConfigurationForm.UserdataSource.RetryCountBeforeKill, BoDataType.dt_SHORT_NUMBER);
				form.DBDatasources.Add("@BOY_EXCHANGE_CONFIG");

				//// Controls

				// StaticTexts
				var lblSource = form.StaticTexts.Add(StaticText.Source, LRF.Translation.Source, 220);
				var lblRounding = form.StaticTexts.Add(StaticText.Rounding, LRF.Translation.RoundingOffDecimals, 220);
				var lblInterval = form.StaticTexts.Add(StaticText.Interval, LRF.Translation.IntervalOfCheck, 220);
				var lblFillInMissingDays = form.StaticTexts.Add(StaticText.FillMissingDays, LRF.Translation.FillInIndicatedDaysBackIfMissing, 220);
				var lblDeviationWarningProcentage = form.StaticTexts.Add(StaticText.DeviationWarningPercentage, LRF.Translation.WarnIfDeviationFromLastRateIsAbove, 220);

				var lblDirectFee = form.StaticTexts.Add(StaticText.DirectFee, LRF.Translation.AdditionalFeeDirect, 220);
				var lblProcentageFee = form.StaticTexts.Add(StaticText.ProcentageFee, LRF.Translation.AdditionalFeePercentage, 220);
				var lblSetInFuture = form.StaticTexts.Add(StaticText.SetInFuture, LRF.Translation.DaysSetInTheFuture, 220);

				var lblServerSetup = form.StaticTexts.Add(StaticText.ServerSetup, LRF.Translation.ServerSetup, 220);
				var lblServerStartTime = form.StaticTexts.AddToPane(ConfigurationForm.PaneLevels.Server, StaticText.ServerRunTime, LRF.Translation.ServerRunTime, 215);
				var lblTimeSeperator = form.StaticTexts.AddToPane(ConfigurationForm.PaneLevels.Server, StaticText.TimeSeperator, ":", 5);
				var lblServerDayInMonth = form.StaticTexts.AddToPane(ConfigurationForm.PaneLevels.Server, StaticText.ServerDayInMonth, LRF.Translation.ServerDayInMonthToRun, 215);
				var lblSuccessEmail = form.StaticTexts.AddToPane(ConfigurationForm.PaneLevels.Server, StaticText.SuccessEmail, LRF.Translation.SuccessEmail, 215);
				var lblErrorEmail = form.StaticTexts.AddToPane(ConfigurationForm.PaneLevels.Server, StaticText.ErrorEmail, LRF.Translation.ErrorEmail, 215);

				// ComboBoxes and EditTexts
				var cbSource = form.ComboBoxes.Add(Combobox.Source, true, "@BOY_EXCHANGE_CONFIG", "U_BOY_SRC", 150);
				var edRounding = form.EditTexts.Add(EditText.Rounding, LRF.Translation.RoundingOffDecimals, "@BOY_EXCHANGE_CONFIG", "U_BOY_RND", 150);
				var cbInterval = form.ComboBoxes.Add(Combobox.Interval, true, "@BOY_EXCHANGE_CONFIG", "U_BOY_INT", 150);
				var edFillinMissingDays = form.EditTexts.Add(EditText.FillMissingDays, LRF.Translation.FillInIndicatedDaysBackIfMissing, "@BOY_EXCHANGE_CONFIG", "U_BOY_FM", 150);
				var edDeviationWarningPercentage = form.EditTexts.Add(EditText.DeviationWarningPercentage, LRF.Translation.WarnIfDeviationFromLastRateIsAbove, "@BOY_EXCHANGE_CONFIG", "U_BOY_DWP", 150);

				// These schedule fields live on pane 1 and bind to user datasources rather than to
				// the record. Their values therefore reach storage only through SaveSchedule.
				var edServerRunTimeHour = form.EditTexts.AddToPane(ConfigurationForm.PaneLevels.Server, EditText.RunTimeHour, LRF.Translation.ServerRunTime, ConfigurationForm.UserdataSource.ServerRunTimeHour, 69);
				var edServerRunTimeMinut = form.EditTexts.AddToPane(ConfigurationForm.PaneLevels.Server, EditText.RunTimeMin, LRF.Translation.ServerRunTime, ConfigurationForm.UserdataSource.ServerRunTimeMinute, 69);
				var edServerDayInMont = form.EditTexts.AddToPane(ConfigurationForm.PaneLevels.Server, EditText.ServerDayInMonth, LRF.Translation.ServerDayInMonthToRun, ConfigurationForm.UserdataSource.ServerDayInMonth, 150);

				var edDirectFee = form.EditTexts.Add(EditText.DirectFee, LRF.Translation.AdditionalFeeDirect, "@BOY_EXCHANGE_CONFIG", "U_BOY_DFEE", 150);
				var edProcentageFere = form.EditTexts.Add(EditText.ProcentageFee, LRF.Translation.AdditionalFeePercentage, "@BOY_EXCHANGE_CONFIG", "U_BOY_PFEE", 150);
				var edSetInFuture = form.EditTexts.Add(EditText.SetInFuture, LRF.Translation.DaysSetInTheFuture, "@BOY_EXCHANGE_CONFIG", "U_BOY_SIF", 150);

				var edSuccessEmail = form.EditTexts.AddToPane(ConfigurationForm.PaneLevels.Server, EditText.SucessEmail, LRF.Translation.SuccessEmail, ConfigurationForm.UserdataSource.SucessEmail, 150);
				var edErrorEmail = form.EditTexts.AddToPane(ConfigurationForm.PaneLevels.Server, EditText.ErrorEmail, LRF.Translation.ErrorEmail, ConfigurationForm.UserdataSource.ErrorEmail, 150);

				// Checkboxes
				var chbUpdateAlways = form.CheckBoxes.AddToPane(ConfigurationForm.PaneLevels.Server, Checkbox.ServerUpdateAlways, LRF.Translation.AlwaysUpdateExchangeRates, "@BOY_EXCHANGE_CONFIG", "U_BOY_SUA", 300);
				var chbUserIsLoggingInDoNotSet = form.CheckBoxes.AddToPane(ConfigurationForm.PaneLevels.Server, Checkbox.DoNotSetRatesWhenUserLogIn, LRF.Translation.DoNotSetRatesOnUserLogin, "@BOY_EXCHANGE_CONFIG", "U_BOY_DNSRWULI", 300);

				// Buttons
				form.Buttons.AddOk();
				form.Buttons.AddCancel();
				var btnSetRatesNow = form.Buttons.AddBottomRight(Button.SetRatesNow, LRF.Translation.SetRatesNow, 150);
				btnSetRatesNow.Move(-20, 0);
				var btnServerCredentials = form.Buttons.Add(Button.CredentialsDialog, "...", 14, 14);
				// The "..." button starts hidden, and HandleComboboxSelect shows it when the
				// source is 9.
				btnServerCredentials.Visible = false;

				// Rectangles
				var recServer = form.Rectangles.Add(Rectangle.Server, 400, 120);

				// Checkboxes
				var chbEnabled = form.CheckBoxes.Add(Checkbox.Enabled, LRF.Translation.Enabled + " " + Shared.LRF.Translation.NbServerComponentNeedToBeInstalledAndConfigured, "BOY_24", 360);

				// Place items
				lblSource.Move(5, 5);
				form.PlaceItems(2, true, lblSource, cbSource, lblRounding, edRounding, lblInterval, cbInterval, lblFillInMissingDays, edFillinMissingDays, lblDeviationWarningProcentage, edDeviationWarningPercentage, lblDirectFee, edDirectFee, lblProcentageFee, edProcentageFere, lblSetInFuture, edSetInFuture);
				lblServerSetup.PlaceBelow(lblSetInFuture);
				recServer.PlaceBelow(lblServerSetup);

				chbEnabled.PlaceBelow(lblServerSetup, 10);
				chbEnabled.Move(5, 0);
				lblSuccessEmail.PlaceBelow(chbEnabled);
				form.PlaceItems(2, true, lblSuccessEmail, edSuccessEmail, lblErrorEmail, edErrorEmail);

				lblServerStartTime.PlaceBelow(lblErrorEmail);
					edServerRunTimeHour.PlaceRightTo(lblServerStartTime);
					lblTimeSeperator.PlaceRightTo(edServerRunTimeHour, 2);
					edServerRunTimeMinut.PlaceRightTo(lblTimeSeperator, 5);
				lblServerDayInMonth.PlaceBelow(lblServerStartTime);
					edServerDayInMont.PlaceRightTo(lblServerDayInMonth);
				chbUpdateAlways.PlaceBelow(lblServerDayInMonth);
				chbUserIsLoggingInDoNotSet.PlaceBelow(chbUpdateAlways);
				// The negative offset places the button over the last 14 units of the source
				// combobox at its designed width of 150.
				btnServerCredentials.PlaceRightTo(cbSource, -14);
				form.Buttons.AddHelpButton(EditText.FillMissingDays, true);
				form.Buttons.AddHelpButton(EditText.DeviationWarningPercentage, true);
				form.Buttons.AddHelpButton(EditText.SetInFuture, true);
				form.Buttons.AddHelpButtonToPane(ConfigurationForm.PaneLevels.Server, EditText.RunTimeMin, true);
				form.Buttons.AddHelpButtonToPane(ConfigurationForm.PaneLevels.Server, EditText.ServerDayInMonth, true);

				// Setup tab order
				form.SetTabOrder(cbSource, edRounding, cbInterval, edFillinMissingDays, edDeviationWarningPercentage, edDirectFee, edProcentageFere, edSetInFuture, chbEnabled, edSuccessEmail, edErrorEmail, edServerRunTimeHour, edServerRunTimeMinut, edServerDayInMont, chbUpdateAlways, chbUserIsLoggingInDoNotSet);

				form.AddSupportForHebrewLanguage();
				form.SaveToXML();
			}

			return form;
		}
	}
}
