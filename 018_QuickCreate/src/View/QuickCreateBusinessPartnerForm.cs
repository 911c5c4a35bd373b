/*
 * Opens, lays out and drives a dialog that creates one business partner through the DI API and
 * then hands the new code back to the form it was opened from. OpenForm loads a cached XML layout
 * or builds it in DesignForm, fills the combo boxes and defaults, and keeps the parent form UID in
 * a hidden datasource. The rows below the name come from the configured business partner fields:
 * each built-in item is moved back into view, or each UDF is generated as an item group BOY_U{n}.
 * Item events drive the rest. The type, series, group and country combos refresh dependent values,
 * the provider button runs a provider search on a worker thread, and the Add button runs
 * QuickAddBusinessPartner, which reads the datasources into a template business partner. Several
 * helpers must walk the configured fields in the same sorted, filtered order, because the UDF
 * number n is a running counter and not a stored key.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using QuickCreate.Control;
using QuickCreate.Control.Common;
using QuickCreate.LRF;
using QuickCreate.Model;
using SAPbobsCOM;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.AddonLogic.LRF;
using SBO.Businesslogic;
using SBO.DI;
using SBO.ID;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItemCollections;
using SBO.UI.FormItems;
using SBO.UI.FormItems.Xml;
using Shared.Control;
using BoCardTypes = SAPbobsCOM.BoCardTypes;
using BoDataType = SAPbouiCOM.BoDataType;
using BoFormBorderStyle = SAPbouiCOM.BoFormBorderStyle;
using BoFormItemTypes = SAPbouiCOM.BoFormItemTypes;
using BPAddresses = SAPbobsCOM.BPAddresses;

namespace QuickCreate.View
{
	/// <summary>
	/// Implementation of the View, allowing Quick Create of Business Partners in the SAP Business One Client.
	/// </summary>
	public class QuickCreateBusinessPartnerForm : ModuleFormAdapter
	{
		/// <summary>
		/// Form type checked by EventItem and SetValidValuesAndDefaultValueGroupCbx, and the key
		/// CacheController uses to find and store this form's cached XML layout.
		/// </summary>
		public const string FormType = "BOY_23_01";
		/// <summary>
		/// Shared label width, so the fixed labels, the labels made in
		/// PlaceUnusedFieldsAndAddStatictexts and the generated UDF labels end at the same x
		/// position and their input items line up.
		/// </summary>
		private const int StaticTextsWidth = 140;
		private const int EditTextsWith = 150;
		private const int ComboBoxWidth = 150;

		public QuickCreateBusinessPartnerForm(AddonData addonData) : base(addonData)
		{
		}

		/// <summary>
		/// Represents a Quick Create Business Partner Form Loaded Event Handler.
		/// </summary>
		/// <param name="loadedForm">The loaded form.</param>
		/// <param name="defaultCardType">Type of the default card.</param>
		public delegate void FormQuickCreateBusinessPartnerLoadedHandler(B1Form loadedForm, BoCardTypes defaultCardType);

		/// <summary>
		/// Occurs when [form business partner loaded event].
		/// </summary>
		public static event FormQuickCreateBusinessPartnerLoadedHandler FormBusinessPartnerLoadedEvent;

		/// <summary>
		/// Represents a Quick Create Business Partner Handler.
		/// </summary>
		/// <param name="quickCreateBusinessPartnerForm">The Quick Create Business Partner form that raised an event.</param>
		/// <param name="bp">Business partner object.</param>
		public delegate void QuickCreateBusinessPartnerHandler(B1Form quickCreateBusinessPartnerForm,
		                                                       BusinessPartners bp);

		/// <summary>
		/// Handles SBO item events for Quick Create Business Partner form.
		/// </summary>
		/// <param name="pVal">The specified SBO Item event used in this event.</param>
		/// <param name="f">The specified form used in this event.</param>
		public override void EventItem(B1ItemEvent pVal, B1Form f)
		{
			// The base adapter sees every event first, including those of other form types; the
			// type filter below only then cuts off events not meant for this form.
			base.EventItem(pVal, f);

			if (pVal.FormTypeEx != FormType)
			{
				return;
			}

			// A type change reloads the number series and with it the code, then the group list
			// for that type with its first group selected, then the default payment terms. The
			// group step reads the new type from BOY_23_10U, so the combo's bound datasource must
			// already hold the selection at this point.
			if (pVal.IsComboSelect("BOY_23_10"))
			{
				HandleBusinessPartnerTypeComboboxSwitch(f);
				SetValidValuesAndDefaultValueGroupCbx(f);
				SetDefaultValuePaymentTerms(f);
			}
			// This is a new if, not an else-if, so after a type change the rest of the chain is
			// still tested. A country change clears the state and loads the states of the new
			// country.
			if (pVal.IsComboSelect("BOY_23_12") && pVal.ItemChanged)
			{
				SetValidStates(f);
			}
			else if (pVal.IsItemPressed("BOY_23_31"))
			{
				// With the duplicate check on, the tax ID and card type are looked up first. A hit
				// asks whether to add anyway, and a No leaves the form open with its values. With
				// the check off, the add runs at once.
				if (ConfigurationController.GetConfiguration().QuickCreate.CheckFederalTaxIdDuplicates)
				{
					var federalTaxId = f.UserDatasources["BOY_23_19U"].ValueAsString;
					var bpType = f.UserDatasources["BOY_23_10U"].ValueAsInteger;
					var federalTaxIdIsInUse = FederalTaxIdController.FederalTaxdIdInUse(federalTaxId, bpType);

					// An empty tax ID never prompts, even when the lookup reports it in use.
					if (federalTaxIdIsInUse && !string.IsNullOrEmpty(federalTaxId))
					{
						var userContinue = Notification.Prompt(Translation.FederalTaxIdIsAlreadyInUseDoYouWishToContinue, SboTranslation.Yes, SboTranslation.No, false);

						if (userContinue)
						{
							HandleBpAdd(f);
						}
					}
					else
					{
						HandleBpAdd(f);
					}
				}
				else
				{
					HandleBpAdd(f);
				}
			}
			else if (pVal.IsItemPressed("BOY_23_BC1") && f.UserDatasources["BOY_23_90U"].ValueAsString != Translation.Provider)
			{
				// Reached only when the provider button is pressed while a real provider is
				// chosen; the placeholder caption Translation.Provider set by SetDefaultProvider
				// makes the press do nothing. Failed term checks write to the status bar and queue
				// no search.
				if (SearchTermsAreValid(f))
				{
					ExecuteSearch(f, GetSelectedProvider(f));
				}
			}
			else if (pVal.IsComboSelect("BOY_23_BC1") && pVal.ItemChanged)
			{
				// Unmark has to run before mark. Marking appends " *" to the new provider's
				// labels, so without the unmark the old stars would stay and stack, e.g. "City *
				// *".
				UnmarkSearchableFields(f);
				MarkProviderSpecificSearchableFields(f);
			}
			else if (pVal.IsComboSelect("BOY_CB1") && pVal.ItemChanged)
			{
				// A new series either fills the code from the series' next number and locks the
				// code box, or clears and unlocks it for a manual series.
				HandleNumberingOptionComboboxSwitch(f);
			}
			else if (pVal.IsComboSelect("BOY_23_11"))
			{
				// Picking a group copies that group's price list into BOY_23_51U, the visible
				// price list combo, which ApplyAdditionalData later reads as the customer price
				// list.
				HandleGroupComboBoxSelect(f);
			}
		}

		private void HandleGroupComboBoxSelect(B1Form f)
		{
			var group = BpGroupController.GetBpGroupByGroupCode(f.UserDatasources["BOY_23_11U"].ValueAsInteger);
			f.UserDatasources["BOY_23_51U"].ValueAsInteger = group.PriceList;
		}

		/// <summary>
		/// Handles SBO menu events for Quick Create Business Partner form.
		/// </summary>
		/// <param name="pVal">The specified SBO Menu event used in this event.</param>
		/// <param name="f">The specified form used in this event.</param>
		public override void EventMenu(B1MenuEvent pVal, B1Form f)
		{
			base.EventMenu(pVal, f);

			// Both menu UIDs are the entries EventRightClick adds to the context menu of this
			// form.
			switch (pVal.MenuUID)
			{
				case "BOY_23_QUIC_QCCONFB":
					// The configuration form opens only in the after-action phase, so one click
					// opens it once.
					if (!pVal.BeforeAction)
					{
						ConfigurationForm.OpenForm();
					}
					break;
				case "BOY_23_QCRCCF":
					// Clearing has no BeforeAction test, so it runs in each phase the menu event
					// arrives in; clearing again gives the same result.
					ClearFields(f);
					break;
			}
		}

		/// <summary>
		/// Handles SBO right click events for Quick Create Business Partner form.
		/// </summary>
		/// <param name="pVal">The specified SBO Right Click event used in this event.</param>
		/// <param name="eventForm">The specified form used in this event.</param>
		public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm)
		{
			base.EventRightClick(pVal, eventForm);

			// The two extra entries are offered only to users accepted by
			// AdditionalSuperUserController, and only on this form type.
			if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser() &&
			    eventForm.TypeEx == FormType)
			{
				// Entries are added before the context menu appears and removed in the after
				// phase, so they do not stay in the menu for other forms.
				if (pVal.BeforeAction)
				{
					RightClickController.GetRightClickMenuItemParent().AddMenuItem(
						"BOY_23_QUIC_QCCONFB",
						Translation.QuickCreateConfiguration,
						AddonData.GetAddonResourceFolder() + "\\quick_create.bmp");

					RightClickController.GetRightClickMenuItemParent().AddMenuItem("BOY_23_QCRCCF", "Clear Fields");
				}
				else
				{
					B1MenuItem.RemoveMenuItem("BOY_23_QUIC_QCCONFB");
					B1MenuItem.RemoveMenuItem("BOY_23_QCRCCF");
				}
			}
		}

		/// <summary>
		/// Opens the Quick Create Business Partner form.
		/// </summary>
		/// <param name="parentUid">The parent UID.</param>
		/// <param name="defaultCardType">Type of the default card.</param>
		/// <param name="allowedBusinessPartnerTypes">The allowed business partner types.</param>
		public static void OpenForm(string parentUid, BoCardTypes defaultCardType, AllowedBusinessPartnerTypes allowedBusinessPartnerTypes)
		{
			// Every type is allowed unless allowedBusinessPartnerTypes names one of the three
			// restricted cases; e.g. LeadsAndCustomers clears only the supplier flag, so the type
			// combo offers customer and lead.
			var validCustomer = true;
			var validSupplier = true;
			var validLead = true;
			switch (allowedBusinessPartnerTypes)
			{
				case QuickCreate.Model.AllowedBusinessPartnerTypes.OnlyCustomers:
					validSupplier = false;
					validLead = false;
					break;
				case QuickCreate.Model.AllowedBusinessPartnerTypes.OnlySuppliers:
					validCustomer = false;
					validLead = false;
					break;
				case QuickCreate.Model.AllowedBusinessPartnerTypes.LeadsAndCustomers:
					validSupplier = false;
					break;
			}

			Module.FeedbackUseOfBusinessPartner++;
			// DesignForm returns either the cached layout or a freshly built one. The form is then
			// frozen so the many value changes are drawn once, and the finally block unfreezes it
			// even when a step throws.
			var form = DesignForm();
			try
			{
				form.Freeze();
				// The opening form's UID is kept in the hidden datasource BOY_23_32 so that
				// HandleBpAdd can find that form after the add and pass it the new code.
				form.UserDatasources["BOY_23_32"].ValueAsString = parentUid;
				var cbxType = form.ComboBoxes["BOY_23_10"];
				var validValuesType = new Dictionary<string, string>();

				// Keys are the numeric card type values as text. BOY_23_10U stores the same text,
				// and HandleBusinessPartnerTypeComboboxSwitch and QuickAddBusinessPartner read it
				// back. Insertion order gives the combo order: customer, lead, supplier.
				if (validCustomer)
				{
					validValuesType.Add(Convert.ToInt32(BoCardTypes.cCustomer).ToString(), SboTranslation.Customer);
				}
				if (validLead)
				{
					validValuesType.Add(Convert.ToInt32(BoCardTypes.cLid).ToString(), SboTranslation.Lead);
				}
				if (validSupplier)
				{
					validValuesType.Add(Convert.ToInt32(BoCardTypes.cSupplier).ToString(), SboTranslation.Supplier);
				}

				cbxType.SetValidValues(validValuesType);

				form.ComboBoxes["BOY_23_12"].SetValidValues(ValidValuesHelper.Common.Countries);
				form.ComboBoxes["BOY_23_64"].SetValidValues(ValidValuesHelper.Common.Currencies);
				form.ComboBoxes["BOY_23_13"].SetValidValues(ValidValuesHelper.Common.PaymentTerms);

				// The list is seeded with key "0" and an empty caption as the unset choice. The
				// filter drops any "0" from the helper's list, since adding a second "0" key would
				// throw. ApplyAdditionalData ignores shipping type 0.
				var shippingTypeValidValues = new Dictionary<string, string>
				{
					{ "0", string.Empty }
				};

				var shippingTypes = ValidValuesHelper.Common.ShippingTypes.Where(
					shippingType => !shippingTypeValidValues.ContainsKey(shippingType.Key));

				foreach (var type in shippingTypes)
				{
					shippingTypeValidValues.Add(type.Key, type.Value);
				}

				// Same pattern for projects, with an empty key as the blank choice;
				// ApplyAdditionalData sets no project when the key is empty.
				var projectValidValues = new Dictionary<string, string> { { string.Empty, string.Empty } };

				var projects = ValidValuesHelper.Common.Projects.Where(project => !projectValidValues.ContainsKey(project.Key));

				foreach (var type in projects)
				{
					projectValidValues.Add(type.Key, type.Value);
				}

				form.ComboBoxes["BOY_23_70"].SetValidValues(shippingTypeValidValues);
				form.ComboBoxes["BOY_23_71"].SetValidValues(projectValidValues);
				form.ComboBoxes["BOY_23_72"].SetValidValues(ValidValuesHelper.Common.SalesEmployees);
				form.ComboBoxes["BOY_23_73"].SetValidValues(ValidValuesHelper.Common.Languages);
				var pricelists = ValidValuesHelper.Common.Pricelists;
				// Price list 0 with a blank caption is put in front as the "none" entry;
				// ApplyAdditionalData writes no price list for 0.
				ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>("0", ""), ref pricelists);
				form.ComboBoxes["BOY_23_78"].SetValidValues(pricelists);
				// The default type must be in BOY_23_10U before
				// SetValidValuesAndDefaultValueGroupCbx runs, because that method picks supplier
				// or customer groups from this value.
				form.UserDatasources["BOY_23_10U"].ValueAsString =
					((int) defaultCardType).ToString(CultureInfo.InvariantCulture);
				SetValidValuesAndDefaultValueGroupCbx(form);
				// Language, sales employee and country start from the company defaults. The
				// country has to be set before SetValidStates, which loads the states of
				// BOY_23_12U.
				var businesslogic = B1CompanyInfo.GetCompanyInfo();
				form.UserDatasources["BOY_23_73U"].ValueAsInteger = businesslogic.DefaultLanguage;
				form.UserDatasources["BOY_23_72U"].ValueAsInteger = businesslogic.DefaultSalesEmployee;
				form.UserDatasources["BOY_23_12U"].ValueAsString = businesslogic.Address.Country;

				// The series of the default card type is loaded: a supplier starts with the
				// supplier series, a customer or lead with the customer series.
				if (defaultCardType != BoCardTypes.cSupplier)
				{
					HandleSeriesSelectionComboboxOnLoadAndSwitch(form, BusinessPartnerNumberSeriesType.Customer);
				}
				else
				{
					HandleSeriesSelectionComboboxOnLoadAndSwitch(form, BusinessPartnerNumberSeriesType.Supplier);
				}

				// Fills the lists and defaults of the generated UDF items, so the BOY_U{n} items
				// must already exist from DesignForm or the cached XML.
				SetValidValuesForUdf(form);

				// The search button combo is shown only when at least one provider is active. It
				// then becomes the default button, so Enter starts a search rather than the add,
				// and the default provider's searchable labels get their stars.
				var numberOfActiveProviders = ProviderController.GetActiveProviders().Count;
				var buttonComboboxSearch = form.ButtonComboboxes["BOY_23_BC1"];

				if (numberOfActiveProviders > 0)
				{
					form.DefButton = "BOY_23_BC1";
					buttonComboboxSearch.Visible = true;
					PopulateProviderButtonCombobox(form);
					SetDefaultProvider(form);
					MarkProviderSpecificSearchableFields(form);
				}
				else
				{
					buttonComboboxSearch.Visible = false;
				}

				SetValidStates(form);
				// Uses the default card type passed in: vendor payment terms for a supplier,
				// customer payment terms otherwise, lead included.
				SetDefaultValuePaymentTerms(defaultCardType, form);
				// Subscribers run while the form is still frozen and after every default above is
				// in place, so values they write replace those defaults.
				NotifyBusinessPartnerFormLoaded(form, defaultCardType);

				// Done last: the type, group, currency and payment term combos show only the
				// description, not the key.
				ShowDescriptionOnlyInComboBoxes(form);
			}
			finally
			{
				form.UnFreeze();
			}
		}

		/// <summary>
		/// Get the Quick Create Business Partner Form from xml if exist otherwise
		/// design the form and return it.
		/// </summary>
		/// <returns>The form</returns>
		private static B1Form DesignForm()
		{
			// The cached XML is tried first. form stays null when no cache file is found or
			// GetFromXml gives null, and only then is the layout built in code.
			B1Form form = null;

			if (CacheController.CheckXmlFile(FormType))
			{
				form = B1Form.GetFromXml(FormType, CacheController.GetPath(FormType));
			}

			if (form == null)
			{
				// A built form starts at 340 by 150; SetDefaultHeightAndWidth later grows it by
				// the number of configured fields.
				form = new B1Form(Translation.QuickCreate, FormType, BoFormBorderStyle.fbs_Fixed, 340, 150, string.Empty, false);

				// Datasource sizes bound the input length, e.g. code 15, name 50, tax ID 32
				// characters. Most datasources are the item UID plus U, but not all, so check the
				// binding in the Add calls below.
				form.UserDatasources.Add("BOY_23_14U", BoDataType.dt_SHORT_TEXT, 15);
				form.UserDatasources.Add("BOY_23_10U", BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add("BOY_23_15U", BoDataType.dt_SHORT_TEXT, 50);
				form.UserDatasources.Add("BOY_23_11U", BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add("BOY_23_16U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_17U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_18U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_12U", BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add("BOY_23_62U", BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add("BOY_23_13U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_19U", BoDataType.dt_SHORT_TEXT, 32);
				form.UserDatasources.Add("BOY_23_64U", BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add("BOY_23_34U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_65U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_66U", BoDataType.dt_SHORT_TEXT, 50);
				form.UserDatasources.Add("BOY_23_67U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_68U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_69U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_70U", BoDataType.dt_SHORT_NUMBER);
				form.UserDatasources.Add("BOY_23_71U", BoDataType.dt_SHORT_TEXT, 8);
				form.UserDatasources.Add("BOY_23_72U", BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add("BOY_23_73U", BoDataType.dt_LONG_NUMBER);
				form.UserDatasources.Add("BOY_23_74U", BoDataType.dt_SHORT_TEXT, 50);
				form.UserDatasources.Add("BOY_23_75U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_81U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_76U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_82U", BoDataType.dt_SHORT_TEXT, 20);
				form.UserDatasources.Add("BOY_23_83U", BoDataType.dt_SHORT_TEXT, 50);
				form.UserDatasources.Add("BOY_23_88U", BoDataType.dt_SHORT_TEXT, 10);
				form.UserDatasources.Add("BOY_23_89U", BoDataType.dt_SHORT_TEXT, 90);
				form.UserDatasources.Add("BOY_23_77U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_51U", BoDataType.dt_SHORT_NUMBER);
				form.UserDatasources.Add("BOY_23_54U", BoDataType.dt_PERCENT);
				form.UserDatasources.Add("BOY_23_55U", BoDataType.dt_PRICE);
				form.DBDatasources.Add("@BOY_23_QCCBF");
				// These datasources without the U suffix are bound to no item built here. They
				// carry the parent UID and the values ApplyAdditionalData uses when BOY_23_60
				// holds "Y".
				form.UserDatasources.Add("BOY_23_60", BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add("BOY_23_47", BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add("BOY_23_48", BoDataType.dt_SHORT_TEXT, 8);
				form.UserDatasources.Add("BOY_23_49", BoDataType.dt_SHORT_TEXT, 1);
				form.UserDatasources.Add("BOY_23_50", BoDataType.dt_SHORT_TEXT, 8);
				form.UserDatasources.Add("BOY_23_52", BoDataType.dt_SHORT_NUMBER);
				form.UserDatasources.Add("BOY_23_53", BoDataType.dt_PERCENT);
				form.UserDatasources.Add("BOY_23_56", BoDataType.dt_PRICE);
				form.UserDatasources.Add("BOY_23_57", BoDataType.dt_SHORT_TEXT, 3);
				form.UserDatasources.Add("BOY_23_58", BoDataType.dt_SHORT_TEXT, 30);
				form.UserDatasources.Add("BOY_23_59", BoDataType.dt_SHORT_TEXT, 50);
				form.UserDatasources.Add("BOY_23_32", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_92U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_91U", BoDataType.dt_SHORT_NUMBER);
				form.UserDatasources.Add("BOY_23_90U", BoDataType.dt_SHORT_TEXT, 100);
				form.UserDatasources.Add("BOY_23_93U", BoDataType.dt_SHORT_TEXT, 254);

				var cardCodeTextLabel = form.StaticTexts.Add(StaticText.Code, SboTranslation.Code, StaticTextsWidth);
				var cardNameTextLabel = form.StaticTexts.Add(StaticText.Name, SboTranslation.Name, StaticTextsWidth);
				// The reminder about starred fields starts hidden;
				// MarkProviderSpecificSearchableFields shows it when the chosen provider has
				// search fields.
				var searchReminder = form.StaticTexts.Add(StaticText.SearchInfo, Translation.FieldsMarkedWithAsteriskAreSearchable, 180);

				searchReminder.ForeColorEx = Color.Maroon;
				searchReminder.Visible = false;

				var cardCodeEditText = form.EditTexts.Add(EditTexts.Code, SboTranslation.Code, "BOY_23_14U", 80);
				var cardNameEditText = form.EditTexts.Add(EditTexts.Name, SboTranslation.Name, "BOY_23_15U", EditTextsWith);
				var cardTypeCombobox = form.ComboBoxes.Add(ComboBoxes.Type, true, "BOY_23_10U", 69);
				form.EditTexts.Add(EditTexts.Address, string.Empty, "BOY_23_16U", EditTextsWith);
				form.EditTexts.Add(EditTexts.AddressZipCode, string.Empty, "BOY_23_17U", EditTextsWith);

				form.EditTexts.Add(EditTexts.AddressCity, string.Empty, "BOY_23_18U", EditTextsWith);
				form.EditTexts.Add(EditTexts.FederalTaxId, string.Empty, "BOY_23_19U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Phone, string.Empty, "BOY_23_34U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Phone2, string.Empty, "BOY_23_65U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Mobile, string.Empty, "BOY_23_66U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Fax, string.Empty, "BOY_23_67U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Email, string.Empty, "BOY_23_68U", EditTextsWith);
				form.EditTexts.Add(EditTexts.Website, string.Empty, "BOY_23_69U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactId, string.Empty, "BOY_23_74U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactPhone, string.Empty, "BOY_23_75U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactPhone2, string.Empty, "BOY_23_81U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactMobil, string.Empty, "BOY_23_83U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactFax, string.Empty, "BOY_23_82U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactEmail, string.Empty, "BOY_23_76U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactTitle, string.Empty, "BOY_23_88U", EditTextsWith);
				form.EditTexts.Add(EditTexts.ContactPosition, string.Empty, "BOY_23_89U", EditTextsWith);
				form.EditTexts.Add(EditTexts.AddressStreet, string.Empty, "BOY_23_77U", EditTextsWith);
				form.EditTexts.Add(EditTexts.PaymentTotalDiscount, string.Empty, "BOY_23_54U", EditTextsWith);
				form.EditTexts.Add(EditTexts.PaymentCreditLimit, string.Empty, "BOY_23_55U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.Group, true, "BOY_23_11U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.AddressCountry, true, "BOY_23_12U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.AddressState, true, "BOY_23_62U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.Currency, true, "BOY_23_64U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.ShippingType, true, "BOY_23_70U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.Project, true, "BOY_23_71U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.SalesEmployee, true, "BOY_23_72U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.PaymentPriceList, true, "BOY_23_51U", EditTextsWith);
				form.ComboBoxes.Add(ComboBoxes.Language, true, "BOY_23_73U", EditTextsWith);
				// The series combo is bound to BOY_23_91U. QuickAddBusinessPartner writes that
				// value to Series, and HandleNumberingOptionComboboxSwitch uses it to choose
				// between manual and automatic codes.
				var numberSeriesCombobox = form.ComboBoxes.Add(ComboBoxes.NumberSeriesType, true, "BOY_23_91U", 75);

				var expandWidth1 = form.StaticTexts.Add(StaticText.ExpandWidth1, string.Empty);
				var expandWidth2 = form.StaticTexts.Add(StaticText.ExpandWidth2, string.Empty);
				var comboBoxPaymentTerms = form.ComboBoxes.Add(ComboBoxes.PaymentTerms, true, "BOY_23_13U", EditTextsWith);
				var linkedButtonPaymentTerms = form.LinkedButtons.Add(LinkedButtons.PaymentTerms,
				                                                      comboBoxPaymentTerms.UniqueID,
				                                                      BoLinkedObject.lf_PaymentTermsTypes);
				form.Buttons.AddOk(Buttons.Add, SboTranslation.Add);
				form.Buttons.AddCancel();

				// Only the code and name rows are placed here: the series combo left of the code
				// box and the type combo to its right. All further rows are placed by
				// AddCustomizedFields, chained below the name label.
				cardCodeTextLabel.Move(10, 10);
				cardCodeEditText.PlaceRightTo(cardCodeTextLabel);
				cardTypeCombobox.PlaceRightTo(cardCodeEditText, 1);
				numberSeriesCombobox.PlaceLeftTo(cardCodeEditText, 1);
				cardNameTextLabel.PlaceBelow(cardCodeTextLabel);
				cardNameEditText.PlaceRightTo(cardNameTextLabel);
				// Both helper labels sit above the visible area at x 300 and 600;
				// AddCustomizedFields looks up BOY_23_81 as the anchor of its second column.
				expandWidth1.Move(300, -5);
				expandWidth2.Move(600, -5);
				// Must run before AddCustomizedFields. It creates the ItemUid + "L" labels that
				// PlaceBpItems looks up, and it parks every configured built-in item 200 to the
				// left with tab order 999, so items that are not placed back stay out of the way.
				PlaceUnusedFieldsAndAddStatictexts(form);

				comboBoxPaymentTerms.LinkToLinkButton(linkedButtonPaymentTerms);
				form.SetTabOrder(numberSeriesCombobox, cardCodeEditText, cardTypeCombobox, cardNameEditText);
				cardNameTextLabel.LinkTo(cardNameEditText);
				form.SupportedModes = (int)BoAutoFormMode.afm_Ok;
				form.ActiveItem = EditTexts.Code;


				// Places the configured fields in order below the name label, 16 per column; the
				// form size is then adjusted for the same count.
				AddCustomizedFields(form, cardNameTextLabel);

				SetDefaultHeightAndWidth(form);

				// The provider button combo sits bottom right and stays hidden until OpenForm
				// finds an active provider; the search reminder is put 10 above it.
				var providerCombobox = form.ButtonComboboxes.AddBottomRight(
					ButtonComboboxes.Provider, true, "BOY_23_90U", 124);

				providerCombobox.Visible = false;
				searchReminder.PlaceAboveEx(providerCombobox, 10);
				// Shifts the reminder left by its width minus the combo width minus 10; with
				// widths 180 and 124 that is -(180 - 124 - 10) = -46.
				searchReminder.Move(-(searchReminder.Width - providerCombobox.Width - 10), 0);

				form.AddSupportForHebrewLanguage();
				// The finished layout is written to the cache path and its hash recorded, so a
				// later OpenForm can load it with GetFromXml. A cached load skips this whole
				// block, so any item or datasource a handler needs has to be created here.
				form.SaveToXML(CacheController.GetPath(FormType));
				CacheController.UpdateDatabaseXmlHash(FormType);
			}
			return form;
		}

		private static void ShowDescriptionOnlyInComboBoxes(B1Form f)
		{
			f.ComboBoxes["BOY_23_64"].ExpandType = BoExpandType.et_DescriptionOnly;
			f.ComboBoxes["BOY_23_11"].ExpandType = BoExpandType.et_DescriptionOnly;
			f.ComboBoxes["BOY_23_10"].ExpandType = BoExpandType.et_DescriptionOnly;
			f.ComboBoxes["BOY_23_13"].ExpandType = BoExpandType.et_DescriptionOnly;
		}

		private static B1Item AddAndPlaceUdfItems(BusinessPartnerField businessPartnerField, B1Form f,
		                                          B1Item placeBelow, int udfNumber, int tabOrder)
		{
			// Each generated UDF gets three UIDs from its running number; e.g. udfNumber 2 gives
			// label BOY_U2L, item BOY_U2 and datasource BOY_U2U. Other methods rebuild these names
			// from their own counters.
			var staticId = string.Format("BOY_U{0}L", udfNumber);
			var id = string.Format("BOY_U{0}", udfNumber);
			var datasourceName = string.Format("BOY_U{0}U", udfNumber);

			var udf = BusinessPartnerFieldsController.GetUdfByAlias(businessPartnerField.Udf);

			var gen = new XmlGuiGenerator();
			// The datasource type comes from GetBoDataTypeFromUdfType and its size from the UDF's
			// SizeId. QuickAddBusinessPartner later picks its value conversion by this datasource
			// type.
			var xmlUdfDatasource = new XmlUserDatasource(datasourceName, GetBoDataTypeFromUdfType(udf.UdfType),
			                                             udf.SizeId);
			var staticText = new XmlStaticText(staticId, businessPartnerField.Name);
			staticText.Width = StaticTextsWidth;
			gen.AddUserDatasource(xmlUdfDatasource);
			gen.AddItem(staticText);

			// A UDF with valid values becomes a combo showing descriptions, and any other becomes
			// an edit text. SetValidValuesForUdf makes the same test to decide whether to fill a
			// combo or an edit.
			if (UdfHelper.GetValidValuesFromUdf(udf.Table, udf.Alias).Count > 0)
			{
				var comboBox = new XmlComboBox(id)
				{
					DisplayDesc = true,
					DataBindTable = string.Empty,
					DatabindAlias = datasourceName,
					Width = EditTextsWith,
					TabOrder = tabOrder,
					LinkTo = staticId
				};

				gen.AddItem(comboBox);
			}
			else
			{
				var editText = new XmlEditText(id)
				{
					Description = udf.Description,
					DataBindTable = string.Empty,
					DatabindAlias = datasourceName,
					Width = EditTextsWith,
					TabOrder = tabOrder,
					LinkTo = staticId
				};
				gen.AddItem(editText);
			}

			// The items exist on the form only after Apply pushes the generated XML, so they can
			// be fetched and positioned only from here on.
			gen.Apply(f.UniqueID);

			var udfStaticText = f.Items[staticId];
			udfStaticText.PlaceBelow(placeBelow);
			f.Items[id].PlaceRightTo(udfStaticText);

			// The label is returned so the next field is placed below it.
			return udfStaticText;
		}

		private static B1StaticText PlaceBpItems(B1Form f, BusinessPartnerField businessPartnerField,
		                                         B1Item placeBelow, int tabOrder)
		{
			// Built-in items already exist, parked by PlaceUnusedFieldsAndAddStatictexts. This
			// moves the label below the previous row, puts the item to its right and links the
			// two.
			var staticTextItem = f.StaticTexts[businessPartnerField.ItemUid + "L"];
			staticTextItem.PlaceBelow(placeBelow);

			var item = f.Items[businessPartnerField.ItemUid];
			item.PlaceRightTo(staticTextItem);
			staticTextItem.LinkTo(item);

			// Only edits and combos get the new tab order, and an edit also takes the configured
			// field name as its description; other item types are only moved.
			switch (item.Type)
			{
				case BoFormItemTypes.it_EDIT:
					item.Description = businessPartnerField.Name;
					var editText = new B1EditText(item.InnerItem, item.InnerForm);
					editText.TabOrder = tabOrder;
					break;
				case BoFormItemTypes.it_COMBO_BOX:
					var comboBox = new B1ComboBox(item.InnerItem, item.InnerForm);
					comboBox.TabOrder = tabOrder;
					break;
			}

			return staticTextItem;
		}

		private static void AddCustomizedFields(B1Form f, B1StaticText staticName)
		{
			// The sort gives the display order and is repeated by every method that numbers UDFs.
			// Fields at position 999 are skipped and stay where PlaceUnusedFieldsAndAddStatictexts
			// parked them.
			var bpFields = BusinessPartnerFieldsController.GetBpFields();
			bpFields.Sort();

			B1Item lastItem = staticName;
			var udfId = 0;
			var fieldCount = 0;
			// Tab order starts at 20 and grows by one per placed field, so placed fields tab in
			// display order.
			var tabOrder = 20;
			foreach (var bpField in bpFields.Where(bpField => bpField.Position != 999))
			{
				// After 16 placed fields the chain restarts below the BOY_23_81 helper at x 300,
				// so field 17 opens a second column. The switch happens only at count 16, so a
				// 33rd field continues the second column.
				if (fieldCount == 16)
				{
					lastItem = f.StaticTexts["BOY_23_81"];
				}

				// A field with an ItemUid is a built-in item; otherwise a field with a UDF alias
				// is generated. Fields with neither are skipped and don't count toward the 16.
				if (!string.IsNullOrEmpty(bpField.ItemUid))
				{
					lastItem = PlaceBpItems(f, bpField, lastItem, tabOrder);
					fieldCount++;
					tabOrder++;
				}
				else if (!string.IsNullOrEmpty(bpField.Udf))
				{
					lastItem = AddAndPlaceUdfItems(bpField, f, lastItem, udfId, tabOrder);

					udfId++;
					fieldCount++;
					tabOrder++;
				}
			}
		}

		private static void PlaceUnusedFieldsAndAddStatictexts(B1Form f)
		{
			// Walks every configured field with an ItemUid, position 999 included, so each
			// built-in item gets its label even if it is never shown.
			var bpFields = BusinessPartnerFieldsController.GetBpFields();
			bpFields.Sort();

			foreach (
				var bpField in bpFields.Where(
					bpField => !string.IsNullOrEmpty(bpField.ItemUid)))
			{
				var item = f.Items[bpField.ItemUid];

				// Tab order 999 puts parked items at the end of the tab sequence; PlaceBpItems
				// lowers it for the items it places.
				switch (item.Type)
				{
					case BoFormItemTypes.it_EDIT:
						var editText = new B1EditText(item.InnerItem, item.InnerForm);
						editText.TabOrder = 999;
						break;
					case BoFormItemTypes.it_COMBO_BOX:
						var comboBox = new B1ComboBox(item.InnerItem, item.InnerForm);
						comboBox.TabOrder = 999;
						break;
				}

				// Item and label both move 200 to the left; placing a field later moves them to
				// their real row.
				item.Move(-200, 0);
				var staticText = f.StaticTexts.Add(bpField.ItemUid + "L", bpField.Name, StaticTextsWidth);

				staticText.Move(-200, 0);
			}
		}

		/// <summary>
		/// Notifies the business partner form loaded.
		/// </summary>
		/// <param name="loadedForm">The loaded form.</param>
		/// <param name="defaultCardType">Type of the default card.</param>
		private static void NotifyBusinessPartnerFormLoaded(B1Form loadedForm, BoCardTypes defaultCardType)
		{
			// Raised only when a subscriber is attached. The event is static, so each subscriber
			// receives every opened quick create form.
			if (FormBusinessPartnerLoadedEvent != null)
			{
				FormBusinessPartnerLoadedEvent(loadedForm, defaultCardType);
			}
		}

		private static void SetDefaultValuePaymentTerms(B1Form quickCreateBusinessPartnerForm)
		{
			SetDefaultValuePaymentTerms((BoCardTypes) quickCreateBusinessPartnerForm.UserDatasources["BOY_23_10U"].ValueAsInteger, quickCreateBusinessPartnerForm);
		}

		private static void SetDefaultValuePaymentTerms(BoCardTypes defaultCardType, B1Form f)
		{
			// A supplier gets the company's default vendor payment terms; customer and lead get
			// the default customer terms. The code is stored as text in BOY_23_13U.
			AdminInfo adminInfo = SBO.DI.Connection.SboCompany.GetCompanyService().GetAdminInfo();
			var defaultPaymentTerms = defaultCardType == BoCardTypes.cSupplier
				? adminInfo.DefaultVendorPaymentTerms.ToString()
				: adminInfo.DefaultCustomerPaymentTerms.ToString();

			f.UserDatasources["BOY_23_13U"].ValueAsString = defaultPaymentTerms;
		}

		private static void SetValidStates(B1Form eventForm)
		{
			// The state is cleared before the list is replaced, so a state of the previous country
			// cannot stay selected.
			eventForm.UserDatasources["BOY_23_62U"].ValueAsString = string.Empty;
			var cbx = eventForm.ComboBoxes["BOY_23_62"];
			cbx.Clear();
			cbx.SetValidValues(ValidValuesHelper.Common.GetStatesAsValidValues(eventForm.UserDatasources["BOY_23_12U"].ValueAsString));
		}

		private static void SetValidValuesForUdf(B1Form f)
		{
			// The counter must number fields just as AddCustomizedFields did, so this uses the
			// same sort and skips position 999.
			var bpFields = BusinessPartnerFieldsController.GetBpFields();
			bpFields.Sort();

			var counter = 0;
			foreach (var bpField in bpFields)
			{
				if (bpField.Position != 999 && !string.IsNullOrEmpty(bpField.Udf))
				{
					var itemUid = string.Format("BOY_U{0}", counter);


					var udf = BusinessPartnerFieldsController.GetUdfByAlias(bpField.Udf);
					var validValues = UdfHelper.GetValidValuesFromUdf(udf.Table, udf.Alias);
					// A combo takes the UDF's valid values and its default value; an edit is
					// filled only when a default exists.
					if (validValues.Count > 0)
					{
						var cbx = f.ComboBoxes[itemUid];
						cbx.SetValidValues(validValues);
						cbx.SetDatasourceValue(udf.DefaultValue);
					}
					else if (!string.IsNullOrEmpty(udf.DefaultValue))
					{
						f.EditTexts[itemUid].SetDatasourceValue(udf.DefaultValue);
					}

					counter++;
				}
			}
		}

		private static void SetValidValuesAndDefaultValueGroupCbx(B1Form quickCreateBusinessPartnerForm)
		{
			// Only this form type is accepted; any other throws ArgumentException.
			var formType = quickCreateBusinessPartnerForm.TypeEx;
			if (formType.Equals(FormType))
			{
				var cbxGroups = quickCreateBusinessPartnerForm.ComboBoxes[ComboBoxes.Group];
				var datasources = quickCreateBusinessPartnerForm.UserDatasources;
				// Value 1 in BOY_23_10U selects supplier groups, the same value
				// HandleBusinessPartnerTypeComboboxSwitch treats as supplier; every other type,
				// lead included, gets customer groups.
				if (datasources[UserDatasources.Type].ValueAsInteger == 1)
				{
					cbxGroups.Clear();
					cbxGroups.SetValidValues(ValidValuesHelper.Common.BpSupplierGroups);
				}
				else
				{
					cbxGroups.Clear();
					cbxGroups.SetValidValues(ValidValuesHelper.Common.BpCustomerGroups);
				}

				// The first group of the new list becomes the selection, so each call resets the
				// group; this relies on the list having at least one entry.
				datasources[UserDatasources.Group].ValueAsInteger = Convert.ToInt32(cbxGroups.ValidValues[0].Value);
			}
			else
			{
				throw new ArgumentException("Form type '" + formType + "' not valid for this method.");
			}
		}

		private static void SetDefaultHeightAndWidth(B1Form f)
		{
			const int additionalWidh = 300;
			
			var udfs = BusinessPartnerFieldsController.GetBpFields().Where(bpField => bpField.Position != 999).ToList();

			// Height grows by 15 per placed field (240 - 225) up to 16 fields, e.g. 10 fields add
			// 150. From 17 fields on the height grows by a fixed 240, one full column, and the
			// width by 300 for the second column.
			var additionalHeight = 0;
			var additionalWidth = 0;

			if (udfs.Count <= 16)
			{
				additionalHeight += udfs.Sum(bpField => 240 - 225);
			}
			else
			{
				additionalHeight += 240;
			}
			
			if(udfs.Count > 16)
			{
				additionalWidth += additionalWidh;
			}

			((B1Item)f.Buttons["BOY_23_31"]).Move(0, additionalHeight);
			((B1Item)f.Buttons["2"]).Move(0, additionalHeight);
			// The Add and cancel buttons were moved down by the same extra height before the form
			// grows, so they stay below the last row.
			f.Width += additionalWidth;
			f.Height += additionalHeight;
		}

		private static BoDataType GetBoDataTypeFromUdfType(UdfType udfType)
		{
			// Maps a UDF type to the datasource type used in AddAndPlaceUdfItems; an unmapped type
			// throws ArgumentOutOfRangeException, which stops the form from being built.
			switch (udfType)
			{
				case UdfType.AlphanumericMemo:
				case UdfType.Image:
				case UdfType.LargeAlphanumericMemo:
					return BoDataType.dt_SHORT_TEXT;
				case UdfType.Text:
					return BoDataType.dt_LONG_TEXT;
				case UdfType.Integer:
					return BoDataType.dt_LONG_NUMBER;
				case UdfType.Date:
					return BoDataType.dt_DATE;
				case UdfType.LongInteger:
					return BoDataType.dt_SHORT_NUMBER;
				case UdfType.Rate:
					return BoDataType.dt_RATE;
				case UdfType.Sum:
					return BoDataType.dt_SUM;
				case UdfType.Price:
					return BoDataType.dt_PRICE;
				case UdfType.Quantity:
					return BoDataType.dt_QUANTITY;
				case UdfType.Percentage:
					return BoDataType.dt_PERCENT;
				case UdfType.Measurement:
					return BoDataType.dt_MEASURE;
				default:
					throw new ArgumentOutOfRangeException("udfType");
			}
		}

		private static int QuickAddBusinessPartner(B1Form eventForm)
		{
			// Starts from the template object and sets each header property from its datasource,
			// empty or not; only the UDFs and the additional data below skip empty values.
			var bp = B1BusinessObjects.BusinessPartners.TemplateObject;

			bp.CardCode = eventForm.UserDatasources["BOY_23_14U"].ValueAsString;
			bp.Series = eventForm.UserDatasources["BOY_23_91U"].ValueAsInteger;
			// BOY_23_10U holds the numeric card type as text, so it is cast back to BoCardTypes.
			var cardType = (BoCardTypes) eventForm.UserDatasources["BOY_23_10U"].ValueAsInteger;
			bp.CardType = cardType;
			var cardName = eventForm.UserDatasources["BOY_23_15U"].ValueAsString;
			bp.CardName = cardName;
			var groupCode = eventForm.UserDatasources["BOY_23_11U"].ValueAsInteger;
			bp.GroupCode = groupCode;
			// The effective discount is copied from the group record found by the chosen group
			// code.
			var bpGroup = BpGroupController.GetBpGroupByGroupCode(groupCode);
			bp.EffectiveDiscount = bpGroup.EffectiveDiscount;
			bp.Phone1 = eventForm.UserDatasources["BOY_23_34U"].ValueAsString;
			bp.Phone2 = eventForm.UserDatasources["BOY_23_65U"].ValueAsString;
			bp.Cellular = eventForm.UserDatasources["BOY_23_66U"].ValueAsString;
			bp.SalesPersonCode = eventForm.UserDatasources["BOY_23_72U"].ValueAsInteger;
			bp.LanguageCode = eventForm.UserDatasources["BOY_23_73U"].ValueAsInteger;
			bp.Fax = eventForm.UserDatasources["BOY_23_67U"].ValueAsString;
			bp.EmailAddress = eventForm.UserDatasources["BOY_23_68U"].ValueAsString;
			bp.Website = eventForm.UserDatasources["BOY_23_69U"].ValueAsString;

			// Only the current contact line is filled, and it is filled even when all contact
			// fields are empty.
			var contact = bp.ContactEmployees;
			contact.Name = eventForm.UserDatasources["BOY_23_74U"].ValueAsString;
			contact.Phone1 = eventForm.UserDatasources["BOY_23_75U"].ValueAsString;
			contact.Phone2 = eventForm.UserDatasources["BOY_23_81U"].ValueAsString;
			contact.MobilePhone = eventForm.UserDatasources["BOY_23_83U"].ValueAsString;
			contact.Fax = eventForm.UserDatasources["BOY_23_82U"].ValueAsString;
			contact.E_Mail = eventForm.UserDatasources["BOY_23_76U"].ValueAsString;
			contact.Title = eventForm.UserDatasources["BOY_23_88U"].ValueAsString;
			contact.Position = eventForm.UserDatasources["BOY_23_89U"].ValueAsString;

			// With an address and no street, the address text becomes the street and the card name
			// the address name; e.g. address "Main St 1" with an empty street gives name = card
			// name, street = "Main St 1". With no address, the card name is the name and the
			// street stays as entered. With both, both are used as entered.
			var address = eventForm.UserDatasources["BOY_23_16U"].ValueAsString;
			var street = eventForm.UserDatasources["BOY_23_77U"].ValueAsString;
			if (!string.IsNullOrEmpty(address))
			{
				if (string.IsNullOrEmpty(street))
				{
					street = address;
					address = cardName;
				}
			}
			else
			{
				address = cardName;
			}
			
			// The first address line is the bill-to address.
			BPAddresses addresses = bp.Addresses;
			addresses.AddressName = address;
			addresses.Street = street;
			addresses.City = eventForm.UserDatasources["BOY_23_18U"].ValueAsString;
			addresses.ZipCode = eventForm.UserDatasources["BOY_23_17U"].ValueAsString;
			addresses.Country = eventForm.UserDatasources["BOY_23_12U"].ValueAsString;
			addresses.AddressType = BoAddressType.bo_BillTo;
			addresses.State = eventForm.UserDatasources["BOY_23_62U"].ValueAsString;

			if (ConfigurationController.GetConfiguration().QuickCreate.CreateBothBillToAndShipToAddress)
			{
				// Add appends a second line and moves to it; that line gets the same values as a
				// ship-to address.
				addresses.Add();
				addresses.AddressName = address;
				addresses.Street = street;
				addresses.City = eventForm.UserDatasources["BOY_23_18U"].ValueAsString;
				addresses.ZipCode = eventForm.UserDatasources["BOY_23_17U"].ValueAsString;
				addresses.Country = eventForm.UserDatasources["BOY_23_12U"].ValueAsString;
				addresses.AddressType = BoAddressType.bo_ShipTo;
				addresses.State = eventForm.UserDatasources["BOY_23_62U"].ValueAsString;
			}

			// Payment terms are stored as text in BOY_23_13U and read back as an integer group
			// code.
			bp.PayTermsGrpCode = eventForm.UserDatasources["BOY_23_13U"].ValueAsInteger;
			bp.FederalTaxID = eventForm.UserDatasources["BOY_23_19U"].ValueAsString;

			var bpFields = BusinessPartnerFieldsController.GetBpFields();
			bpFields.Sort();


			// The counter advances for every field with a UDF and a position other than 999, even
			// when the value is empty, so BOY_U{counter}U stays in step with the generated items.
			var counter = 0;
			foreach (var bpField in bpFields)
			{
				if (bpField.Udf != string.Empty && bpField.Position != 999)
				{
					var udsName = string.Format("BOY_U{0}U", counter);
					counter++;
					var uds = eventForm.UserDatasources[udsName];

					// An empty value writes nothing to that UDF.
					if (!string.IsNullOrEmpty(uds.ValueAsString))
					{
						var field = bp.UserFields.Fields.Item("U_" + bpField.Udf);

						// Conversion follows the datasource type chosen in AddAndPlaceUdfItems:
						// dates, integers and decimal types get typed values, every other type the
						// text.
						switch (uds.DataType)
						{
							case BoDataType.dt_DATE:
								field.Value = uds.ValueAsDateTime;
								break;

							case BoDataType.dt_LONG_NUMBER:
							case BoDataType.dt_SHORT_NUMBER:
								field.Value = uds.ValueAsInteger;
								break;
							case BoDataType.dt_RATE:
							case BoDataType.dt_PERCENT:
							case BoDataType.dt_PRICE:
							case BoDataType.dt_SUM:
							case BoDataType.dt_MEASURE:
							case BoDataType.dt_QUANTITY:
								field.Value = uds.ValueAsDouble;
								break;
							default:
								field.Value = uds.ValueAsString.ToString(CultureInfo.InvariantCulture);
								break;
						}
					}
				}
			}

			if (eventForm.UserDatasources[UserDatasources.UseAdditionalData].ValueAsString == "Y")
			{
				ApplyAdditionalData(bp, eventForm);
			}

			// check if federal tax id is in multiple use
			var multipleUse = eventForm.UserDatasources[UserDatasources.CompanyStatus].ValueAsString;
			// The company status comes from a search result or CheckCompanyStatus and is written
			// to U_BOY_23_QCCS only when present.
			if (!string.IsNullOrEmpty(multipleUse))
			{
				bp.UserFields.Fields.Item("U_BOY_23_QCCS").Value = multipleUse;
			}

			// Returns the DI result code of Add; HandleBpAdd treats 0 as success and otherwise
			// shows GetLastError's description and leaves the form open.
			return bp.Add();
		}

		private static void ApplyAdditionalData(BusinessPartners bp, B1Form eventForm)
		{
			// applying additional values
			var currency = eventForm.UserDatasources[UserDatasources.Currency].ValueAsString;
			var shippingType = eventForm.UserDatasources[UserDatasources.ShippingType].ValueAsInteger;
			var project = eventForm.UserDatasources[UserDatasources.Project].ValueAsString;
			var interestOnArrework = eventForm.UserDatasources[UserDatasources.InterestOnArrears].ValueAsDouble;
			var payComDiscount = eventForm.UserDatasources[UserDatasources.TotalDiscount].ValueAsDouble;
			var creditLimit = eventForm.UserDatasources[UserDatasources.CreditLimit].ValueAsDouble;
			var commitmentLimit = eventForm.UserDatasources[UserDatasources.CommitmentLimit].ValueAsDouble;
			var bankCountryCode = eventForm.UserDatasources[UserDatasources.BankCountryCode].ValueAsString;
			var bankKey = eventForm.UserDatasources[UserDatasources.BankCode].ValueAsString;
			var bankAccountNumber = eventForm.UserDatasources[UserDatasources.BankAccount].ValueAsString;

			string taxType;
			string taxGroup;
			int priceList;

			// Suppliers read the supplier set of tax and price list values; customers and leads
			// read the customer set. The customer price list is the visible combo BOY_23_51U, the
			// supplier one the hidden BOY_23_52.
			var bpType = bp.CardType;
			if (bpType == BoCardTypes.cSupplier)
			{
				taxType = eventForm.UserDatasources[UserDatasources.TaxTypeSupplier].ValueAsString;
				taxGroup = eventForm.UserDatasources[UserDatasources.TaxGroupSupplier].ValueAsString;
				priceList = eventForm.UserDatasources[UserDatasources.PriceListSupplier].ValueAsInteger;
			}
			else
			{
				taxType = eventForm.UserDatasources[UserDatasources.TaxTypeCustomer].ValueAsString;
				taxGroup = eventForm.UserDatasources[UserDatasources.TaxGroupCustomer].ValueAsString;
				priceList = eventForm.UserDatasources[UserDatasources.PriceListCustomer].ValueAsInteger;
			}

			// Each value below replaces the template's value only when set: non-empty text, or a
			// number other than 0.
			if (!string.IsNullOrEmpty(currency))
			{
				bp.Currency = currency;
			}

			if (shippingType != 0)
			{
				bp.ShippingType = shippingType;
			}

			if (!string.IsNullOrEmpty(project))
			{
				bp.ProjectCode = project;
			}

			if (interestOnArrework != 0.0)
			{
				bp.IntrestRatePercent = interestOnArrework;
			}

			if (payComDiscount != 0.0)
			{
				bp.DiscountPercent = payComDiscount;
			}

			if (creditLimit != 0.0)
			{
				bp.CreditLimit = creditLimit;
			}

			if (commitmentLimit != 0.0)
			{
				bp.MaxCommitment = commitmentLimit;
			}

			// The house bank is written only when country, bank code and account are all filled;
			// partial bank data is dropped.
			if (!string.IsNullOrEmpty(bankCountryCode) && !string.IsNullOrEmpty(bankKey) &&
				!string.IsNullOrEmpty(bankAccountNumber))
			{
				bp.HouseBankCountry = bankCountryCode;
				bp.HouseBank = bankKey;
				bp.HouseBankAccount = bankAccountNumber;
			}

			if (!string.IsNullOrEmpty(taxType))
			{
				switch (taxType)
				{
					// "E" is the EU status. Any other value leaves the VAT status unchanged.
					case "Y":
						bp.VatLiable = BoVatStatus.vLiable;
						break;
					case "N":
						bp.VatLiable = BoVatStatus.vExempted;
						break;
					case "E":
						bp.VatLiable = BoVatStatus.vEC;
						break;
				}
			}

			if (!string.IsNullOrEmpty(taxGroup))
			{
				bp.VatGroup = taxGroup;
			}

			if (priceList != 0)
			{
				bp.PriceListNum = priceList;
			}
		}

		/// <summary>
		/// Update parent form after Quick Create Business Partner add.
		/// </summary>
		/// <param name="parentForm">The parent form.</param>
		/// <param name="addedBpCode">The added BP code.</param>
		private static void UpdateParentFormAfterQuickCreateBusinessPartnerAdd(B1Form parentForm, string addedBpCode)
		{
			// A null parent, one no longer open when the add finished, is skipped.
			if (parentForm != null)
			{
				// Parent type 134 is put in find mode with the new code in item 5; pressing item 1
				// then runs the find, so the parent shows the new record.
				if (parentForm.TypeEx.Equals("134"))
				{
					parentForm.Select();
					parentForm.SwitchToFind();
					parentForm.EditTexts["5"].Value = addedBpCode;
					((B1Item) parentForm.Buttons["1"]).Click();
					parentForm.Select();
					return;
				}

				// Sales and purchase documents go to add mode with the code in item 4, and focus
				// moves to item 54. Each remaining listed type goes to add mode with the code in
				// its own item; unlisted types are left untouched.
				if (SBO.ID.FormType.IsSalesOrPurchaseDocument(parentForm.TypeEx))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["4"].Value = addedBpCode;
					parentForm.Items["54"].Focus();
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("651"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["9"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("60110"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["14"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("60150"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["48"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("60126"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["2"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("320"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["9"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("170"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["5"].Value = addedBpCode;
					parentForm.Select();
					return;
				}

				if (parentForm.TypeEx.Equals("426"))
				{
					parentForm.SwitchToAdd();
					parentForm.EditTexts["5"].Value = addedBpCode;
					parentForm.Select();
				}
			}
		}

		/// <summary>
		/// Populate provider button combobox.
		/// </summary>
		/// <param name="f">B1Form</param>
		private static void PopulateProviderButtonCombobox(B1Form f)
		{
			f.ButtonComboboxes[ButtonComboboxes.Provider].SetValidValues(ProviderController.GetActiveProviders());
			f.ButtonComboboxes[ButtonComboboxes.Provider].ExpandType = BoExpandType.et_DescriptionOnly;
		}

		private static void SetDefaultProvider(B1Form f)
		{
			// An empty default leaves the placeholder caption Translation.Provider selected, which
			// EventItem treats as no provider chosen.
			var defaultProvider = ProviderController.GetDefaultProvider();

			if (!defaultProvider.Equals(string.Empty))
			{
				f.UserDatasources[UserDatasources.Provider].ValueAsString = defaultProvider;
				return;
			}

			f.UserDatasources[UserDatasources.Provider].ValueAsString = Translation.Provider;
		}

		private static string GetSelectedProvider(B1Form f)
		{
			return f.UserDatasources[UserDatasources.Provider].ValueAsString;
		}

		/// <summary>
		/// Fills the UserDataSources with the values of the first SearchResult.
		/// </summary>
		/// <param name="f">B1Form</param>
		/// <param name="result">Search result.</param>
		public static void FillFieldsWithSearchResult(B1Form f, SearchResult result)
		{
			try
			{
				f.Freeze();

				// Only the listed fields are overwritten; the rest keeps what the user entered.
				// The street goes into the address box BOY_23_16U, which QuickAddBusinessPartner
				// turns into the street when BOY_23_77U is empty.
				f.UserDatasources["BOY_23_15U"].ValueAsString = result.BpName;
				f.UserDatasources["BOY_23_16U"].ValueAsString = result.Street;
				f.UserDatasources["BOY_23_17U"].ValueAsString = result.ZipCode;
				f.UserDatasources["BOY_23_18U"].ValueAsString = result.City;
				// Spaces are removed from phone and mobile, e.g. "030 1234 567" becomes
				// "0301234567"; a null number becomes empty text.
				f.UserDatasources["BOY_23_34U"].ValueAsString = result.Phone != null
					? result.Phone.Replace(" ", string.Empty)
					: string.Empty;
				f.UserDatasources["BOY_23_66U"].ValueAsString = result.Mobile != null
					? result.Mobile.Replace(" ", string.Empty)
					: string.Empty;
				f.UserDatasources["BOY_23_68U"].ValueAsString = result.Email;
				f.UserDatasources["BOY_23_12U"].ValueAsString = result.CountryCode;
				f.UserDatasources["BOY_23_19U"].ValueAsString = result.FederalTaxId;
				// The provider's UID is kept for SaveBpProviderIdentifierData, which links it to
				// the new code after the add.
				f.UserDatasources["BOY_23_92U"].ValueAsString = result.ProviderUid;
				f.UserDatasources["BOY_23_93U"].ValueAsString = result.CompanyStatus;

				// The loop index is used as the number in "BOY_U{i}U". This only finds the right
				// datasource if i counts exactly the fields that AddCustomizedFields numbered:
				// only fields with a UDF and a position other than 999, sorted the same way.
				var bpFields = BusinessPartnerFieldsController.GetBpFields().Where(x => x.Position != 999 && x.Udf != string.Empty).ToList();
				bpFields.Sort();

				// Only the UDF with alias BOY_23_ADPRTCD is written, as "Y" or "N" from
				// AdProtected; other UDFs keep their values.
				for (var i = 0; i < bpFields.Count; i++)
				{
					if (bpFields[i].Udf == "BOY_23_ADPRTCD")
					{
						f.UserDatasources["BOY_U" + i + "U"].ValueAsString =
							result.AdProtected
								? "Y"
								: "N";
					}
				}
			}
			finally
			{
				f.UnFreeze();
			}
		}

		/// <summary>
		/// Executes search on UserDataSources.
		/// </summary>
		/// <param name="eventForm">B1Form</param>
		/// <param name="providerCode">Provider code.</param>
		private static void ExecuteSearch(B1Form eventForm, string providerCode)
		{
			// The search runs as a thread-pool work item, so the item event handler returns at
			// once.
			ThreadPool.QueueUserWorkItem(o =>
				{
					try
					{
						// The provider combo is disabled for the search and enabled again in
						// finally, even when the search throws.
						eventForm.Freeze();
						eventForm.ButtonComboboxes[ButtonComboboxes.Provider].Enabled = false;


						var search = CreateSearchFromSearchableFields(eventForm, providerCode);

						// The result form is opened before the search so it can take a result
						// list; it is closed again for zero or one results.
						var searchResultForm = SearchResultForm.OpenForm(eventForm.UniqueID, providerCode);

						var searchResult = SearchController.ExecuteSearch(search);

						var counterResult = searchResult.Count;

						switch (counterResult)
						{
							// A single result is copied straight into this form. If the provider
							// supports a company status search, that status is fetched and stored
							// for QuickAddBusinessPartner.
							case 1:
								searchResultForm.Close();

								FillFieldsWithSearchResult(eventForm, searchResult.First());

								if (ProviderController.CompanyStatusSearchIsEnabled(providerCode))
								{
									var companyStatus = CheckCompanyStatus(searchResult.First(), providerCode);

									eventForm.UserDatasources[UserDatasources.CompanyStatus].ValueAsString = companyStatus;
								}

								Notification.StatusbarSuccess(Translation.SearchCompleteOneEntryFound);

								break;
							case 0:
								Notification.MessageBox(Translation.SearchFinishedWithNoResult);

								searchResultForm.Close();

								Notification.StatusbarClear();

								break;
							default:
								// With several results the grid is filled only if the result form
								// is still open, so one closed during the search gets no grid; the
								// count is appended to the title, e.g. 5 results add " - 5".
								if (B1Form.IsFormOpen(searchResultForm.UniqueID, true))
								{
									SearchResultForm.CreateAndFillSearchResultGrid(searchResultForm, searchResult, providerCode);

									searchResultForm.Title = string.Format("{0} - {1}", searchResultForm.Title,
									                                       searchResult.Count);
									Notification.StatusbarSuccess(Translation.SearchCompleteXEntriesFound, searchResult.Count);
								}

								break;
						}
					}
					finally
					{
						eventForm.ButtonComboboxes[ButtonComboboxes.Provider].Enabled = true;

						eventForm.UnFreeze();
					}
				});
		}

		private static Search CreateSearchFromSearchableFields(B1Form eventForm, string providerCode)
		{
			// get empty provider search objects. Search will be empty if provider has no searchable fields.
			var searchFields = ConfigurationController.GetEmptySearchObjects(providerCode);

			// update search objects with search terms from user datasources
			foreach (var searchField in searchFields)
			{
				// Each provider search field takes its edit's value with trailing spaces removed,
				// e.g. "Berlin  " becomes "Berlin".
				searchField.Value.Value = eventForm.EditTexts[searchField.Value.EditTextUid].GetDataSourceValueAsString().TrimEnd();
			}

			// The provider code is set on the built search object so the search controller knows
			// which provider to query.
			var search = SearchController.CreateSearchObjectFromSearchFields(searchFields);

			search.ProviderCode = providerCode;

			return search;
		}

		/// <summary>
		/// Check if item events should trigger search or add.
		/// If all search terms are valid it returns true.
		/// </summary>
		/// <param name="f">B1Form</param>
		private static bool SearchTermsAreValid(B1Form f)
		{
			var success = true;

			// Both checks run, so both error messages can be written in turn; the result is true
			// only when neither fails.
			if (!SearchableFieldsHaveValues(f))
			{
				Notification.StatusbarError(Translation.NoSearchTermsHaveBeenEntered);
				success = false;
			}

			// For provider value "3" only, a search whose single filled term is the city box
			// BOY_23_18 is refused.
			if (f.UserDatasources["BOY_23_90U"].ValueAsString == "3" && !NmmSearchTermConditionsAreValid(f))
			{
				Notification.StatusbarError(
					"Please narrow your search by entering more search terms - e.g. street name.");
				success = false;
			}

			return success;
		}

		/// <summary>
		/// Check if search fields are valid in terms of having any values that are > String.Empty.
		/// </summary>
		/// <param name="f">B1Form</param>
		/// <returns>True if any of the search fields contain a non-empty value.</returns>
		private static bool SearchableFieldsHaveValues(B1Form f)
		{
			var selectedProvider = GetSelectedProvider(f);

			var searchFields = ConfigurationController.GetEmptySearchObjects(selectedProvider);

			// True as soon as one of the provider's search edits is not empty; a provider with no
			// search fields gives false. A value of only spaces counts as filled here, though
			// CreateSearchFromSearchableFields trims it later.
			return searchFields.Any(searchField => f.EditTexts[searchField.Value.EditTextUid].GetDataSourceValueAsString() != string.Empty);
		}

		/// <summary>
		/// Indicates whether the NMM search's terms conditions are valid - i.e. more values were 
		/// entered than only a city.
		/// </summary>
		/// <param name="f">B1Form</param>
		/// <returns>True/false</returns>
		private static bool NmmSearchTermConditionsAreValid(B1Form f)
		{
			var result = true;

			var searchFields = ConfigurationController.GetEmptySearchObjects(GetSelectedProvider(f));

			var definedSearchFieldUids = new List<string>();

			// only grab ItemUids of filled search fields
			// we are only interested in what has been entered into the form
			foreach (var searchField in searchFields)
			{
				if (f.EditTexts[searchField.Value.EditTextUid].GetDataSourceValueAsString() != string.Empty)
				{
					definedSearchFieldUids.Add(searchField.Value.EditTextUid);
				}
			}

			// E.g. only the city filled gives false, and city plus street gives true. No field
			// filled gives true here; SearchableFieldsHaveValues reports that case.
			if (definedSearchFieldUids.Count == 1 && definedSearchFieldUids.FirstOrDefault() == "BOY_23_18")
			{
				result = false;
			}

			return result;
		}

		/// <summary>
		/// Gives the form a visual cue of what's searchable
		/// </summary>
		/// <param name="f">B1Form</param>
		private static void MarkProviderSpecificSearchableFields(B1Form f)
		{
			try
			{
				f.Freeze();

				var searchFields = ConfigurationController.GetEmptySearchObjects(GetSelectedProvider(f));

				if(searchFields.Count > 0)
				{
					f.StaticTexts["BOY_23_83"].Visible = true;

					foreach (var searchfield in searchFields)
					{
						// A search field's label is its edit UID plus "L", the naming used in
						// PlaceUnusedFieldsAndAddStatictexts and for the code and name labels. The
						// appended " *" stacks if this runs twice without UnmarkSearchableFields.
						var staticItem = f.StaticTexts[searchfield.Value.EditTextUid + "L"];
						staticItem.Caption = staticItem.Caption + " *";
					}
				}
			}
			finally
			{
				f.UnFreeze();
			}
		}

		/// <summary>
		/// Undoes what MarkProviderSpecificSearchableFields did
		/// </summary>
		/// <param name="f">B1Form</param>
		private static void UnmarkSearchableFields(B1Form f)
		{
			try
			{
				f.Freeze();

				var count = ((ItemCollection) f.StaticTexts).Count;

				for (var index = 0; index < count; index++)
				{
					var staticText = ((ItemCollection) f.StaticTexts)[index];
					// Any static text whose last space-separated word is "*" loses its last two
					// characters, e.g. "City *" becomes "City"; this also hits a caption ending in
					// " *" that was never marked.
					if (staticText.Type == BoFormItemTypes.it_STATIC && staticText.ItemValue.Split(' ').Last() == "*")
					{
						staticText.ItemValue = staticText.ItemValue.Substring(0, staticText.ItemValue.Length - 2);
					}
				}

				f.StaticTexts["BOY_23_83"].Visible = false;
			}
			finally
			{
				f.UnFreeze();
			}
		}
		
		private static void SaveBpProviderIdentifierData(B1Form f)
		{
			// Provider data is saved only when a search result filled BOY_23_92U.
			var providerUid = f.UserDatasources["BOY_23_92U"].ValueAsString;

			if (!string.IsNullOrEmpty(providerUid))
			{
				// Links the new code and name to the provider's UID and the selected provider,
				// with the current time converted by DateController.
				var idData = new BpDataToCompare
					{
						BpCode = f.UserDatasources["BOY_23_14U"].ValueAsString,
						BpName = f.UserDatasources["BOY_23_15U"].ValueAsString,
						ProviderCode = GetSelectedProvider(f),
						BpProviderUid = providerUid,
						NewLastUpdated = DateController.ConvertToQuickCreateDateTimeStandard(DateTime.Now)
					};

				BpUidController.SaveBpProviderData(idData);
			}
		}

		/// <summary>
		///  Handle add of new business partner
		/// </summary>
		/// <param name="f"></param>
		private static void HandleBpAdd(B1Form f)
		{
			// On failure the form stays open, so the user can correct the values and press Add
			// again.
			if (QuickAddBusinessPartner(f) == 0)
			{
				// The new key is read right after the add, before any other work, and is the code
				// passed to the parent form.
				var key = GetNewObjectKey.KeyAsString;

				SaveBpProviderIdentifierData(f);

				Notification.StatusbarSuccess(Translation.OperationCompletedSuccessfully);

				var parentUid = f.UserDatasources["BOY_23_32"].ValueAsString;

				// The parent is fetched before closing, since its UID lives in this form's
				// BOY_23_32 datasource; a parent closed meanwhile gives null and is not updated.
				var parentForm = B1Form.IsFormOpen(parentUid, false) ? B1Form.GetForm(parentUid) : null;

				f.Close();

				UpdateParentFormAfterQuickCreateBusinessPartnerAdd(parentForm, key);
			}
			else
			{
				Notification.StatusbarError(GetLastError.ErrorDescription);
			}
		}

		/// <summary>
		/// Checks company status (multiple use)
		/// </summary>
		/// <param name="result"></param>
		/// <param name="providerCode"></param>
		private static string CheckCompanyStatus(SearchResult result, string providerCode)
		{
			// A warning shows in the status bar during the check and is cleared afterwards. A
			// status whose Key is false is also shown in a message box, and the status text is
			// returned either way.
			Notification.StatusbarWarning(Translation.CheckingCompanyStatus);


			var companyStatus = SearchController.CheckCompanyStatus(result, providerCode);

			if (companyStatus.Key == false)
			{
				Notification.MessageBox(Translation.CurrentStatusOfCompanyIs + "\n" + companyStatus.Value);
			}

			Notification.StatusbarClear();

			return companyStatus.Value;
		}

		private static void ClearFields(B1Form f)
		{
			try
			{
				f.Freeze();

				// Only enabled edits with positive Left and Top are cleared. Combos, disabled
				// edits such as the code under an automatic series, and edits outside that area
				// keep their values.
				for (var index = 0; index < f.Items.Count; index++)
				{
					var item = f.Items[index];
					if (item.Type == BoFormItemTypes.it_EDIT && item.Enabled && item.Left > 0 && item.Top > 0 )
					{
						item.ItemValue = string.Empty;
					}
				}
			}
			finally
			{
				// Focus returns to the code box even when clearing throws.
				f.EditTexts[EditTexts.Code].Focus();
				f.UnFreeze();
			}
		}

		private static void HandleBusinessPartnerTypeComboboxSwitch(B1Form eventForm)
		{
			// Types "0" and "2" use customer series and "1" supplier series; any other value
			// leaves the series as they are.
			switch (eventForm.UserDatasources[UserDatasources.Type].ValueAsString)
			{
				case "0":
					HandleSeriesSelectionComboboxOnLoadAndSwitch(eventForm, BusinessPartnerNumberSeriesType.Customer);
					break;
				case "2":
					HandleSeriesSelectionComboboxOnLoadAndSwitch(eventForm, BusinessPartnerNumberSeriesType.Customer);
					break;
				case "1":
					HandleSeriesSelectionComboboxOnLoadAndSwitch(eventForm, BusinessPartnerNumberSeriesType.Supplier);
					break;
			}
		}

		private static void HandleSeriesSelectionComboboxOnLoadAndSwitch(B1Form f, BusinessPartnerNumberSeriesType bpType)
		{
			try
			{
				f.Freeze();

				// The series list is rebuilt for the type, and then the type's default series is
				// selected.
				f.ComboBoxes[ComboBoxes.NumberSeriesType].Clear();
				f.ComboBoxes[ComboBoxes.NumberSeriesType].SetValidValues(AutoNumberController.ValidValues(bpType, true));

				f.ComboBoxes[ComboBoxes.NumberSeriesType].ExpandType = BoExpandType.et_DescriptionOnly;

				var defaultSeries = AutoNumberController.GetDefaultNumberingSeries(bpType);
				f.UserDatasources[UserDatasources.NumberSeriesType].ValueAsString = defaultSeries.ToString();
			}
			finally
			{
				f.UnFreeze();
			}

			// Runs after the unfreeze so the code box follows the newly selected default series.
			HandleNumberingOptionComboboxSwitch(f);
		}

		private static void HandleNumberingOptionComboboxSwitch(B1Form f)
		{
			try
			{
				f.Freeze();
				var selectedSeries = AutoNumberController.GetSeries(f.UserDatasources[UserDatasources.NumberSeriesType].
				                                                       ValueAsInteger);

				// A manual series clears and unlocks the code for typing. Otherwise the series'
				// next number goes into the locked code box, and QuickAddBusinessPartner sends it
				// as CardCode.
				if (selectedSeries.IsManual)
				{
					((B1Item)f.EditTexts[EditTexts.Code]).Enabled = true;
					f.UserDatasources[UserDatasources.Code].ValueAsString = string.Empty;
				}
				else
				{
					var nextCardCode = selectedSeries.NextAutoNumber;
					f.UserDatasources[UserDatasources.Code].ValueAsString = nextCardCode;
					((B1Item)f.EditTexts[EditTexts.Code]).Enabled = false;
				}

			}
			finally
			{
				f.UnFreeze();
			}
		}

		/// <summary>
		/// Structure of all the staticTexts in the Quick Create Business Partner form.
		/// </summary>
		internal struct StaticText
		{
			/// <summary>
			/// The two helper labels are placed above the form by DesignForm; BOY_23_81 is also
			/// looked up directly as the second-column anchor in AddCustomizedFields.
			/// </summary>
			public const string ExpandWidth1 = "BOY_23_81";
			public const string ExpandWidth2 = "BOY_23_82";
			public const string Code = "BOY_23_14L";
			public const string Name = "BOY_23_15L";
			public const string SearchInfo = "BOY_23_83";
		}

		/// <summary>
		/// Structure of all the EditTexts in the Quick Create Business Partner form.
		/// </summary>
		public struct EditTexts
		{
			/// <summary>
			/// Most edit UIDs plus "U" name their datasource, but not all: PaymentTotalDiscount
			/// BOY_23_79 is bound to BOY_23_54U and ContactPhone2 BOY_23_85 to BOY_23_81U.
			/// </summary>
			public const string Code = "BOY_23_14";
			public const string Name = "BOY_23_15";
			public const string Address = "BOY_23_16";
			public const string AddressZipCode = "BOY_23_17";
			public const string AddressCity = "BOY_23_18";
			public const string FederalTaxId = "BOY_23_19";
			public const string Phone = "BOY_23_34";
			public const string Phone2 = "BOY_23_65";
			public const string Mobile = "BOY_23_66";
			public const string Fax = "BOY_23_67";
			public const string Email = "BOY_23_68";
			public const string Website = "BOY_23_69";
			public const string ContactId = "BOY_23_74";
			public const string ContactPhone = "BOY_23_75";
			public const string ContactEmail = "BOY_23_76";
			public const string AddressStreet = "BOY_23_77";
			public const string PaymentTotalDiscount = "BOY_23_79";
			public const string PaymentCreditLimit = "BOY_23_80";
			public const string ContactPhone2 = "BOY_23_85";
			public const string ContactFax = "BOY_23_86";
			public const string ContactMobil = "BOY_23_87";
			public const string ContactTitle = "BOY_23_88";
			public const string ContactPosition = "BOY_23_89";
		}

		/// <summary>
		/// Structure of all the ComboBoxes in the Quick Create Business Partner form.
		/// </summary>
		public struct ComboBoxes
		{
			public const string Type = "BOY_23_10";
			public const string Group = "BOY_23_11";
			public const string AddressCountry = "BOY_23_12";
			public const string PaymentTerms = "BOY_23_13";
			public const string AddressState = "BOY_23_62";
			public const string Currency = "BOY_23_64";
			public const string ShippingType = "BOY_23_70";
			public const string Project = "BOY_23_71";
			public const string SalesEmployee = "BOY_23_72";
			public const string Language = "BOY_23_73";
			public const string PaymentPriceList = "BOY_23_78";
			/// <summary>
			/// The series combo is the only UID here without the BOY_23_ prefix; EventItem reacts
			/// to it as BOY_CB1.
			/// </summary>
			public const string NumberSeriesType = "BOY_CB1";
		}

		/// <summary>
		/// Structure of all the ButtonComboboxes in the Quick Create Business Partner form.
		/// </summary>
		private struct ButtonComboboxes
		{
			/// <summary>
			/// EventItem uses this UID both for the button press and for the provider choice.
			/// </summary>
			public const string Provider = "BOY_23_BC1";
		}

		/// <summary>
		/// Structure of all the LinkedButtons in the Quick Create Business Partner form.
		/// </summary>
		private struct LinkedButtons
		{
			public const string PaymentTerms = "BOY_23_30";
		}

		/// <summary>
		/// Structure of all the Buttons in the Quick Create Business Partner form.
		/// </summary>
		public struct Buttons
		{
			/// <summary>
			/// SetDefaultHeightAndWidth moves this button down as well, below the added rows.
			/// </summary>
			public const string Add = "BOY_23_31";
		}

		/// <summary>
		/// Structure of all the used UserDatasources in the Quick Create Business Partner form.
		/// </summary>
		public struct UserDatasources
		{
			#region ComboBox's Datasources

			/// <summary>
			/// PriceListCustomer is the visible price list combo, which a group selection
			/// overwrites.
			/// </summary>
			public const string Type = "BOY_23_10U";
			public const string Group = "BOY_23_11U";
			public const string Country = "BOY_23_12U";
			public const string PaymentTerms = "BOY_23_13U";
			public const string State = "BOY_23_62U";
			public const string Currency = "BOY_23_64U";
			public const string ShippingType = "BOY_23_70U";
			public const string Project = "BOY_23_71U";
			public const string SalesEmployee = "BOY_23_72U";
			public const string Language = "BOY_23_73U";
			public const string PriceListCustomer = "BOY_23_51U";
			public const string NumberSeriesType = "BOY_23_91U";

			#endregion

			#region EditText's Datasources

			public const string Code = "BOY_23_14U";
			public const string Name = "BOY_23_15U";
			public const string Address = "BOY_23_16U";
			public const string ZipCode = "BOY_23_17U";
			public const string City = "BOY_23_18U";
			public const string FederalTaxId = "BOY_23_19U";
			public const string Phone = "BOY_23_34U";
			public const string Phone2 = "BOY_23_65U";
			public const string Mobile = "BOY_23_66U";
			public const string Fax = "BOY_23_67U";
			public const string Email = "BOY_23_68U";
			public const string Website = "BOY_23_69U";
			public const string ContactId = "BOY_23_74U";
			public const string ContactPhone1 = "BOY_23_75U";
			public const string ContactEmail = "BOY_23_76U";
			public const string AddressStreet = "BOY_23_77U";
			public const string TotalDiscount = "BOY_23_54U";
			public const string CreditLimit = "BOY_23_55U";
			public const string ContactPhone2 = "BOY_23_81U";
			public const string ContactFax = "BOY_23_82U";
			public const string ContactMobil = "BOY_23_83U";
			public const string ContactTitle = "BOY_23_88U";
			public const string ContactPosition = "BOY_23_89U";

			#endregion

			/// <summary>
			/// From here on are the hidden datasources without the U suffix, then the provider
			/// ones. ParentFormUid holds the UID of the form the quick create was opened from.
			/// </summary>
			public const string ParentFormUid = "BOY_23_32";
			public const string TaxTypeCustomer = "BOY_23_47";
			public const string TaxGroupCustomer = "BOY_23_48";
			public const string TaxTypeSupplier = "BOY_23_49";
			public const string TaxGroupSupplier = "BOY_23_50";
			public const string PriceListSupplier = "BOY_23_52";
			public const string InterestOnArrears = "BOY_23_53";
			public const string CommitmentLimit = "BOY_23_56";
			public const string BankCountryCode = "BOY_23_57";
			public const string BankCode = "BOY_23_58";
			public const string BankAccount = "BOY_23_59";
			/// <summary>
			/// ApplyAdditionalData runs only when this holds exactly "Y".
			/// </summary>
			public const string UseAdditionalData = "BOY_23_60";
			public const string Provider = "BOY_23_90U";
			public const string ProviderUid = "BOY_23_92U";
			/// <summary>
			/// Filled by a search result or CheckCompanyStatus, and written to U_BOY_23_QCCS when
			/// it is not empty.
			/// </summary>
			public const string CompanyStatus = "BOY_23_93U";
		}
	}
}
