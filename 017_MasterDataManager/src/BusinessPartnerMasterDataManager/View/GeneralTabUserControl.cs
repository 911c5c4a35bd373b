/*
 * Builds the General tab of business partner options: shipping type, project, sales employee,
 * territory, channel code, technician, factoring indicator, language and active state. Design
 * registers one user data source per option and binds a combo, edit field or checkbox to it. Fill
 * loads the combo lists, Reset writes fixed starting values through the bindings, and GetOptions
 * reads the data sources into a BusinessPartnerGeneral. Design has to run before the other
 * methods, because they look up items and sources by the UIDs it creates.
 */
using MasterDataManager.BusinessPartnerMasterDataManager.Model;
using MasterDataManager.LRF;
using MasterDataManager.Shared.Model;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.UI;
using System;
using System.Collections.Generic;
using SAPbouiCOM;
using SBO.UI.FormItems;
using System.Globalization;

namespace MasterDataManager.BusinessPartnerMasterDataManager.View
{
	public class GeneralTabUserControl : B1UserControl, IOptionsTab<BusinessPartnerGeneral>
	{
		#region Ui Elements

		/// <summary>
		/// Label UIDs; in PlaceItems each label is paired with the input shown beside it.
		/// </summary>
		private struct StaticText
		{
			public const string OptionShippingType = "BOY_27";
			public const string OptionProject = "BOY_28";
			public const string OptionSalesEmployee = "BOY_29";
			public const string OptionTerritory = "BOY_30";
			public const string OptionBpChannelCode = "BOY_31";
			public const string OptionTechnician = "BOY_32";
			public const string OptionFactoringIndicator = "BOY_33";
			public const string OptionLanguage = "BOY_199";
			public const string OptionActiveInactive = "BOY_200";
		}

		private struct Edittext
		{
			public const string OptionBpChannelCode = "BOY_53";
			public const string OptionTechnician = "BOY_54";
		}

		private struct Combobox
		{
			public const string OptionShippingType = "BOY_62";
			public const string OptionProject = "BOY_63";
			public const string OptionSalesEmployee = "BOY_64";
			public const string OptionTerritory = "BOY_65";
			public const string OptionFactoringIndicator = "BOY_66";
			public const string OptionLanguage = "BOY_198";
			public const string OptionActiveInactive = "BOY_201";
		}

		private struct Checkbox
		{
			public const string OptionBpChannelCodeChange = "BOY_110";
			public const string OptionTechnicanChange = "BOY_111";
		}

		/// <summary>
		/// GetOptions reads values from these sources rather than from the items. A new option
		/// therefore needs a source here, a binding in Design, a value in Reset and an argument in
		/// GetOptions.
		/// </summary>
		private struct Userdatasource
		{
			public const string OptionShippingType = "BOY_82";
			public const string OptionProject = "BOY_83";
			public const string OptionSalesEmployee = "BOY_84";
			public const string OptionTerritory = "BOY_85";
			public const string OptionBpChannelCode = "BOY_86";
			public const string OptionTechnician = "BOY_87";
			public const string OptionFactoringIndicator = "BOY_88";
			public const string OptionLanguage = "BOY_197";
			public const string OptionActiveInactive = "BOY_202";
			public const string OptionBpChannelCodeChange = "BOY_108";
			public const string OptionTechnicianChange = "BOY_109";
		}

		#endregion Ui Elements

		//--------------------------------------------------------------------------------------------------------
		// constructor
		//--------------------------------------------------------------------------------------------------------

		public GeneralTabUserControl(B1Form form)
			: base(form)
		{ }

		//--------------------------------------------------------------------------------------------------------
		// methods / functions
		//--------------------------------------------------------------------------------------------------------

		public override void Design(B1UserControlPlacement placement)
		{
			#region UserDataSource

			// The channel code is text of up to 15 characters, and its change flag is a
			// one-character checkbox value.
			Form.UserDatasources.Add(Userdatasource.OptionBpChannelCode, BoDataType.dt_SHORT_TEXT, 15);
			Form.UserDatasources.Add(Userdatasource.OptionBpChannelCodeChange, BoDataType.dt_SHORT_TEXT, 1);

			Form.UserDatasources.Add(Userdatasource.OptionFactoringIndicator, BoDataType.dt_SHORT_TEXT, 2);
			Form.UserDatasources.Add(Userdatasource.OptionProject, BoDataType.dt_SHORT_TEXT, 20);
			// Sales employee, shipping type and territory are stored as numbers, so their combos
			// hold integer keys such as -999 and -1.
			Form.UserDatasources.Add(Userdatasource.OptionSalesEmployee, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionShippingType, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionTerritory, BoDataType.dt_LONG_NUMBER, 11);

			Form.UserDatasources.Add(Userdatasource.OptionTechnician, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionTechnicianChange, BoDataType.dt_SHORT_TEXT, 1);

			// The active state is stored as a number, and GetOptions casts it to ActiveInactive.
			Form.UserDatasources.Add(Userdatasource.OptionLanguage, BoDataType.dt_LONG_NUMBER, 11);
			Form.UserDatasources.Add(Userdatasource.OptionActiveInactive, BoDataType.dt_LONG_NUMBER, 11);

			#endregion UserDataSource

			var labelBpChannelCode = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionBpChannelCode, Translation.BpChannelCode, 199);
			var labelFactoryIndi = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionFactoringIndicator, Translation.FactoringIndicator, 220);
			var labelProject = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionProject, SboTranslation.Project, 220);
			var labelSalesEmployee = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionSalesEmployee, SboTranslation.SalesEmployee, 220);
			var labelShippingType = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionShippingType, SboTranslation.ShippingType, 220);
			var labelTechnician = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionTechnician, Translation.Technician, 199);
			var labelTerritory = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionTerritory, Translation.Territory, 220);
			var labelLanguage = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionLanguage, SboTranslation.Language, 220);
			var labelActiveInactive = Form.StaticTexts.AddToPane(placement.Panelevel, StaticText.OptionActiveInactive, Translation.ActiveInactive, 220);

			var comboBoxLanguage = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionLanguage, true, Userdatasource.OptionLanguage, 300);
			var comboBoxActiveInactive = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionActiveInactive, true, Userdatasource.OptionActiveInactive, 300);

			var editTextBpChannelCode = Form.EditTexts.AddToPane(placement.Panelevel, Edittext.OptionBpChannelCode, Translation.BpChannelCode, Userdatasource.OptionBpChannelCode, 300);
			var editTextTechnician = Form.EditTexts.AddToPane(placement.Panelevel, Edittext.OptionTechnician, Translation.Technician, Userdatasource.OptionTechnician, 300);
			// Reset writes 0 to the technician source, and SuppressZeros shows that 0 as an empty
			// field.
			editTextTechnician.SuppressZeros = true;

			var comboBoxFactoryIndi = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionFactoringIndicator, true, Userdatasource.OptionFactoringIndicator, 300);
			var comboBoxProject = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionProject, true, Userdatasource.OptionProject, 300);
			var comboBoxSalesEmployee = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionSalesEmployee, true, Userdatasource.OptionSalesEmployee, 300);
			var comboBoxShippingType = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionShippingType, true, Userdatasource.OptionShippingType, 300);
			var comboBoxTerritory = Form.ComboBoxes.AddToPane(placement.Panelevel, Combobox.OptionTerritory, true, Userdatasource.OptionTerritory, 300);

			// The checkboxes have no caption. Their flags are read as booleans next to the channel
			// code and technician values in GetOptions.
			var checkBoxBpChannelCodeChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.OptionBpChannelCodeChange, string.Empty, Userdatasource.OptionBpChannelCodeChange, 20);
			var checkBoxTechnicanChange = Form.CheckBoxes.AddToPane(placement.Panelevel, Checkbox.OptionTechnicanChange, string.Empty, Userdatasource.OptionTechnicianChange, 20);

			PlaceFirstItem(labelShippingType, placement);

			// Items are given as label and input pairs. For channel code and technician the input
			// slot holds the checkbox, not the edit field, so the edit fields are placed
			// separately afterwards.
			Form.PlaceItems(2, true, 15, 5,
				labelShippingType, comboBoxShippingType,
				labelProject, comboBoxProject,
				labelSalesEmployee, comboBoxSalesEmployee,
				labelTerritory, comboBoxTerritory,
				labelBpChannelCode, checkBoxBpChannelCodeChange,
				labelTechnician, checkBoxTechnicanChange,
				labelFactoryIndi, comboBoxFactoryIndi,
				labelLanguage, comboBoxLanguage,
				labelActiveInactive, comboBoxActiveInactive
				);

			// Each edit field goes on the same row, to the right of its checkbox, because
			// PlaceItems put only the checkbox in the input column.
			editTextBpChannelCode.PlaceRightTo(checkBoxBpChannelCodeChange, 1);
			editTextTechnician.PlaceRightTo(checkBoxTechnicanChange, 1);

			// The sequence starts at 200 while the header tab starts at 100, so the two ranges
			// stay apart. The checkboxes are not in the tab order.
			Form.SetTabOrder(200,
				Combobox.OptionShippingType,
				Combobox.OptionProject,
				Combobox.OptionSalesEmployee,
				Combobox.OptionTerritory,
				Edittext.OptionBpChannelCode,
				Edittext.OptionTechnician,
				Combobox.OptionFactoringIndicator,
				Combobox.OptionLanguage,
				Combobox.OptionActiveInactive
				);
		}

		/// <summary>
		/// Writes go through each item's data-source binding, so every value ends up in the user
		/// data source that GetOptions reads.
		/// </summary>
		public void Reset()
		{
			Form.EditTexts[Edittext.OptionBpChannelCode].SetDatasourceValue(string.Empty);
			Form.EditTexts[Edittext.OptionTechnician].SetDatasourceValue(0);

			// "N" clears both change checkboxes.
			Form.CheckBoxes[Checkbox.OptionBpChannelCodeChange].SetDatasourceValue("N");
			Form.CheckBoxes[Checkbox.OptionTechnicanChange].SetDatasourceValue("N");

			// String-keyed combos get "X" and number-keyed combos get -999, matching each data
			// source's type.
			Form.ComboBoxes[Combobox.OptionFactoringIndicator].SetDatasourceValue("X");
			Form.ComboBoxes[Combobox.OptionProject].SetDatasourceValue("X");
			Form.ComboBoxes[Combobox.OptionSalesEmployee].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionShippingType].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionTerritory].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionLanguage].SetDatasourceValue(-999);
			Form.ComboBoxes[Combobox.OptionActiveInactive].SetDatasourceValue(-999);
		}

		/// <summary>
		/// Arguments follow the BusinessPartnerGeneral constructor order rather than the on-screen
		/// order; for example, technician comes after shipping type here.
		/// </summary>
		public BusinessPartnerGeneral GetOptions()
		{
			var ds = Form.UserDatasources;
			return new BusinessPartnerGeneral(
				ds[Userdatasource.OptionBpChannelCode].ValueAsString,
				ds[Userdatasource.OptionBpChannelCodeChange].ValueAsBoolean,
				ds[Userdatasource.OptionFactoringIndicator].ValueAsString,
				ds[Userdatasource.OptionProject].ValueAsString,
				ds[Userdatasource.OptionSalesEmployee].ValueAsInteger,
				ds[Userdatasource.OptionShippingType].ValueAsInteger,
				ds[Userdatasource.OptionTechnician].ValueAsInteger,
				ds[Userdatasource.OptionTechnicianChange].ValueAsBoolean,
				ds[Userdatasource.OptionTerritory].ValueAsInteger,
				ds[Userdatasource.OptionLanguage].ValueAsInteger,
				(ActiveInactive)ds[Userdatasource.OptionActiveInactive].ValueAsInteger
				);
		}

		/// <summary>
		/// Shipping type, project and factoring indicator get an extra entry captioned with the
		/// remove-value text. Its key is -1 for shipping type and an empty string for the other
		/// two.
		/// </summary>
		public void Fill()
		{
			var validValuesShippingType = ValidValuesHelper.Common.ShippingTypes;

			// Dictionary.Add throws on a duplicate key, so this guard keeps a repeated Fill from
			// failing when the helper returns a dictionary that already holds the entry.
			if (!validValuesShippingType.ContainsKey("-1"))
			{
				validValuesShippingType.Add("-1", string.Format("[{0}]", Translation.RemoveValue));
			}
			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionShippingType, validValuesShippingType, true);

			var validValuesProject = ValidValuesHelper.Common.Projects;
			// The same guard is used with an empty-string key, because project is a string-keyed
			// combo.
			if (!validValuesProject.ContainsKey(string.Empty))
			{
				validValuesProject.Add(string.Empty, string.Format("[{0}]", Translation.RemoveValue));
			}
			Module.PopulateComboBoxAsString(Form, Combobox.OptionProject, validValuesProject, false);

			// Sales employee, territory and language are filled as returned, with no remove-value
			// entry.
			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionSalesEmployee, ValidValuesHelper.Common.SalesEmployees, true);
			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionTerritory, ValidValuesHelper.Common.Territories, true);

			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionLanguage, ValidValuesHelper.Common.Languages, true);

			var validValuesIndicator = ValidValuesHelper.Common.Indicators;
			if (!validValuesIndicator.ContainsKey(string.Empty))
			{
				validValuesIndicator.Add(string.Empty, string.Format("[{0}]", Translation.RemoveValue));
			}
			Module.PopulateComboBoxAsString(Form, Combobox.OptionFactoringIndicator, validValuesIndicator, false);

			// Keys are the enum's integer values formatted with the invariant culture, so
			// GetOptions can read the selection as an integer and cast it back to ActiveInactive.
			var activeInactives = new Dictionary<string, string>();
			activeInactives.Add(Convert.ToInt32(ActiveInactive.Active).ToString(CultureInfo.InvariantCulture), SboTranslation.Active);
			activeInactives.Add(Convert.ToInt32(ActiveInactive.Inactive).ToString(CultureInfo.InvariantCulture), SboTranslation.Inactive);
			Module.PopulateComboBoxAsInteger(Form, Combobox.OptionActiveInactive, activeInactives, true);
		}
	}
}
