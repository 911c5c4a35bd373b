namespace ExchangeRates.View
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using SAPbouiCOM;
	using SBO;
	using SBO.AddonLogic;
	using SBO.Businesslogic;
	using SBO.DI;
	using SBO.UI;
	using SBO.UI.Events;
	using Translation = LRF.Translation;

	/// <summary>
	/// The currency converter, opened from the Tools menu (BOY_EXCHANGE_CONVERT) and shown on the
	/// cockpit widget BOY_EXCHANGE_CONV: an amount converted from one of the company's currencies
	/// (OCRN) to another with their latest rates (ORTT; the local currency at 1).
	/// </summary>
	public class ConverterForm : ModuleFormAdapter
	{
		public const string FormType = "BOY_EXCHANGE_CONV";
		public const string WidgetFormType = "BOY_EXCHANGE_CONVWIDGET";
		private const string MenuUid = "BOY_EXCHANGE_CONVERT";

		private struct EditText
		{
			public const string Amount = "BOY_E1";
			public const string Result = "BOY_E2";
		}

		private struct Combobox
		{
			public const string From = "BOY_C1";
			public const string To = "BOY_C2";
		}

		private struct UserdataSource
		{
			public const string Amount = "BOY_U1";
			public const string From = "BOY_U2";
			public const string To = "BOY_U3";
			public const string Result = "BOY_U4";
		}

		public ConverterForm(AddonData addonData)
			: base(addonData)
		{
		}

		public override void EventMenu(B1MenuEvent pVal, B1Form eventForm)
		{
			base.EventMenu(pVal, eventForm);
			if (pVal.MenuUID == MenuUid && pVal.BeforeAction)
			{
				OpenForm(FormType);
			}
		}

		/// <summary>
		/// A validated amount or a chosen currency converts anew, on the form and on the widget.
		/// </summary>
		public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
		{
			base.EventItem(pVal, eventForm);
			if ((pVal.FormTypeEx == FormType || pVal.FormTypeEx == WidgetFormType)
				&& (pVal.IsValidate(EditText.Amount) || pVal.IsComboSelect(Combobox.From) || pVal.IsComboSelect(Combobox.To)))
			{
				Convert(eventForm);
			}
		}

		public override void EventWidget(B1WidgetEvent pVal)
		{
			base.EventWidget(pVal);
			if (pVal.IsWidgetCreated(FormType))
			{
				pVal.B1Form = OpenForm(WidgetFormType);
			}
		}

		/// <summary>
		/// The amount times the rate of the from currency, divided by the rate of the to currency,
		/// to 2 decimals. An empty amount, or a to currency without rate, empties the result.
		/// </summary>
		private static void Convert(B1Form form)
		{
			var amount = form.UserDatasources[UserdataSource.Amount];
			var to = Rate(form.UserDatasources[UserdataSource.To].ValueAsString);
			form.UserDatasources[UserdataSource.Result].ValueAsString = amount.IsEmpty || to == 0 ? string.Empty
				: Math.Round(amount.ValueAsDecimal * Rate(form.UserDatasources[UserdataSource.From].ValueAsString) / to, 2).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The currency's latest rate in local currency: 1 for the local currency, 0 without rate.</summary>
		private static decimal Rate(string currency)
		{
			if (currency == Currencies.GetLocalCurrency().CurrencyCode)
				return 1m;
			var cmd = new B1RecordsetCommand("SELECT TOP 1 \"Rate\" FROM \"ORTT\" WHERE \"Currency\" = @Currency ORDER BY \"RateDate\" DESC", QueryParsingOptions.NoConversion);
			cmd.AddParameter("@Currency", currency);
			return (decimal)cmd.ExecuteAndGetDoubleValue();
		}

		/// <summary>
		/// The converter form of the type (the menu's or the widget's), its currencies those of
		/// the company, the first one chosen.
		/// </summary>
		private static B1Form OpenForm(string formType)
		{
			var form = B1Form.GetFromXml(formType);
			if (form == null)
			{
				form = new B1Form(Translation.CurrencyConverter, formType, BoFormBorderStyle.fbs_Fixed, 240, 110);
				form.UserDatasources.Add(UserdataSource.Amount, BoDataType.dt_SUM);
				form.UserDatasources.Add(UserdataSource.From, BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add(UserdataSource.To, BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add(UserdataSource.Result, BoDataType.dt_SUM);

				var amountLabel = form.StaticTexts.Add("BOY_S1", Translation.Amount, 90);
				var amount = form.EditTexts.Add(EditText.Amount, Translation.Amount, UserdataSource.Amount, 120);
				var fromLabel = form.StaticTexts.Add("BOY_S2", Translation.FromCurrency, 90);
				var from = form.ComboBoxes.Add(Combobox.From, false, UserdataSource.From, 120);
				var toLabel = form.StaticTexts.Add("BOY_S3", Translation.ToCurrency, 90);
				var to = form.ComboBoxes.Add(Combobox.To, false, UserdataSource.To, 120);
				var resultLabel = form.StaticTexts.Add("BOY_S4", Translation.ConvertedAmount, 90);
				var result = form.EditTexts.Add(EditText.Result, Translation.ConvertedAmount, UserdataSource.Result, 120);
				result.Enabled = false;

				amountLabel.Move(5, 5);
				amount.PlaceRightTo(amountLabel);
				fromLabel.PlaceBelow(amountLabel);
				from.PlaceRightTo(fromLabel);
				toLabel.PlaceBelow(fromLabel);
				to.PlaceRightTo(toLabel);
				resultLabel.PlaceBelow(toLabel);
				result.PlaceRightTo(resultLabel);
				form.SaveToXML();
			}

			using (form.Freeze())
			{
				var currencies = new Dictionary<string, string>();
				for (var rs = B1Recordset.DoQuery("SELECT \"CurrCode\", \"CurrName\" FROM \"OCRN\" ORDER BY \"CurrCode\"", QueryParsingOptions.NoConversion); !rs.EoF; rs.MoveNext())
				{
					currencies.Add(rs.GetValueAsString("CurrCode"), rs.GetValueAsString("CurrName"));
				}

				form.ComboBoxes[Combobox.From].SetValidValues(currencies, true);
				form.ComboBoxes[Combobox.To].SetValidValues(currencies, true);
			}

			return form;
		}
	}
}
