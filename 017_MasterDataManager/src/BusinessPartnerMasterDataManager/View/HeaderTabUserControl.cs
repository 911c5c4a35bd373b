/*
 * Builds the Header tab of business partner options: type, customer group, supplier group and
 * currency. Design registers a user data source for each option and binds a combo to it. Fill
 * loads the lists, adding a fixed do-not-change entry to the type list and an all-currencies entry
 * at the front of the currency list. Reset and GetOptions write and read those data sources, and
 * they depend on the UIDs that Design creates, so Design must run first.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using System;
using System.Collections.Generic;
using System.Globalization;
using SBO.UI;
using SBO.UI.FormItems;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
	public class HeaderTabUserControl : B1UserControl, IOptionsTab<BusinessPartnerHeader>
	{
		#region Ui Elements

		/// <summary>
		/// This key is stored in the currency source when the all-currencies entry is chosen.
		/// </summary>
		private const string AllCurrencyIdentifier = "##";

		private struct StaticText
		{
			public const string OptionType = "BOY_20";
			public const string OptionCustomerGroup = "BOY_24";
			public const string OptionSupplierGroup = "BOY_25";
			public const string OptionCurrency = "BOY_26";
		}

		private struct Combobox
		{
			public const string OptionType = "BOY_19";
			public const string OptionCustomerGroup = "BOY_23";
			public const string OptionSupplierGroup = "BOY_60";
			public const string OptionCurrency = "BOY_61";
		}

		private struct Userdatasource
		{
			public const string OptionType = "BOY_21";
			public const string OptionCustomerGroup = "BOY_22";
			public const string OptionSupplierGroup = "BOY_80";
			public const string OptionCurrency = "BOY_81";
		}

		#endregion Ui Elements

		//--------------------------------------------------------------------------------------------------------
		// constructor
		//--------------------------------------------------------------------------------------------------------

		public HeaderTabUserControl(B1Form form)
			: base(form)
		{ }

		//--------------------------------------------------------------------------------------------------------
		// methods / functions
		//--------------------------------------------------------------------------------------------------------

		public override void Design(B1UserControlPlacement placement)
		{
			#region Userdatasources

			// Currency is text of up to 30 characters; the customer and supplier groups are
			// numbers.
			Form.UserDatasources.Add(Userdatasource.OptionCurrency, BoDataType.dt_SHORT_TEXT, 30);
			Form.UserDatasources.Add(Userdatasource.OptionCustomerGroup, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionSupplierGroup, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionType, BoDataType.dt_SHORT_TEXT, 30);

			#endregion Userdatasources

			// labelDebitorType and comboboxDebitorType hold the currency label and combo, despite
			// their names.
			var labelDebitorType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionCurrency, SboTranslation.Currency, 220);
			var labelCustomerGroup = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionCustomerGroup, Translation.CustomerGroup, 220);
			var labelSupplierGroup = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionSupplierGroup, Translation.SupplierGroup, 220);
			var labelType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionType, SboTranslation.BpType, 220);

			var comboboxDebitorType = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionCurrency, true, Userdatasource.OptionCurrency, 300);
			var comboBoxCustomerGroup = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionCustomerGroup, true, Userdatasource.OptionCustomerGroup, 300);
			var comboBoxSupplierGroup = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionSupplierGroup, true, Userdatasource.OptionSupplierGroup, 300);
			var comboboxType = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionType, true, Userdatasource.OptionType, 300);

			// The type label anchors the tab, and PlaceItems then lays out each label with its
			// combo in the given order.
			PlaceFirstItem(labelType, placement);

			Form.PlaceItems(2, true, 15, 5,
				labelType, comboboxType,
				labelCustomerGroup, comboBoxCustomerGroup,
				labelSupplierGroup, comboBoxSupplierGroup,
				labelDebitorType, comboboxDebitorType);

			// set tab order
			Form.SetTabOrder(100, Combobox.OptionType, Combobox.OptionCustomerGroup, Combobox.OptionSupplierGroup, Combobox.OptionCurrency);
		}

		/// <summary>
		/// Type and both groups get -999, while the string-keyed currency combo gets "X".
		/// </summary>
		public void Reset()
		{
			Form.ComboBoxes[Combobox.OptionType].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionCurrency].SetDatasourceValue("X");
			Form.ComboBoxes[Combobox.OptionCustomerGroup].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionSupplierGroup].SetDatasourceValue(-999);
		}

		public BusinessPartnerHeader GetOptions()
		{
			// Arguments go in the order currency, customer group, supplier group, type, as the
			// BusinessPartnerHeader constructor takes them.
			return new BusinessPartnerHeader(Form.UserDatasources[Userdatasource.OptionCurrency].ValueAsString,
				Form.UserDatasources[Userdatasource.OptionCustomerGroup].ValueAsInteger,
				Form.UserDatasources[Userdatasource.OptionSupplierGroup].ValueAsInteger,
				Form.UserDatasources[Userdatasource.OptionType].ValueAsInteger);
		}

		public void Fill()
		{
			// The type combo is filled by its own method because its entries are built here from
			// card types, not taken from the helper.
			PopulateComboBoxSpecialBpType();

			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionCustomerGroup, ValidValuesHelper.Common.BpCustomerGroups);
			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionSupplierGroup, ValidValuesHelper.Common.BpSupplierGroups);

			var currencies = ValidValuesHelper.Common.Currencies;
			// The list is passed by ref so the helper can hand back a different dictionary with
			// the all-currencies entry first.
			ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>(AllCurrencyIdentifier, Translation.AllCurrencies), ref currencies);
			Module.PopulateComboBoxAsString(Form, Combobox.OptionCurrency, currencies);
		}

		/// <summary>
		/// The keys are -999 followed by the integer values of the customer, supplier and lead card
		/// types, each formatted with the invariant culture.
		/// </summary>
		private void PopulateComboBoxSpecialBpType()
		{
			var validValues = new Dictionary<string, string>();
			// -999 is the do-not-change key, the same value that Reset writes into the type combo.
			validValues.Add((-999).ToString(CultureInfo.InvariantCulture), Translation.DoNotChangeThisField);
			validValues.Add(Convert.ToInt32(BoCardTypes.cCustomer).ToString(CultureInfo.InvariantCulture), SboTranslation.Customer);
			validValues.Add(Convert.ToInt32(BoCardTypes.cSupplier).ToString(CultureInfo.InvariantCulture), SboTranslation.Supplier);
			validValues.Add(Convert.ToInt32(BoCardTypes.cLid).ToString(CultureInfo.InvariantCulture), SboTranslation.Lead);

			var comboBox = Form.ComboBoxes[Combobox.OptionType];
			// The dropdown shows both the key and the description of each entry.
			comboBox.ExpandType = BoExpandType.et_ValueDescription;
			comboBox.SetValidValues(validValues);

			// Writing -999 to the source makes the combo start on the do-not-change entry after
			// each Fill.
			Form.UserDatasources[Userdatasource.OptionType].ValueAsInteger = -999;
		}
	}
}
