/*
 * Collects company and contact details and registers a demo license for the current installation
 * through a web portal. OpenForm is the entry point. It refuses while a modal form is active. It
 * then asks the portal whether this installation already has a customer id, and if so posts a demo
 * activation at once without showing anything. Otherwise it loads country and partner lists,
 * builds or loads the form, fills both dropdowns and may prefill fields from company and user
 * data. When the send button is pressed, EventItem validates the user data sources, posts the
 * request, runs a second license check and closes the form. Both paths rely on the same user data
 * source ids, such as BOY_30 for the country and BOY_39 for the reseller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using SBO.AddonLogic.Control;
using SBO.AddonLogic.LRF;
using SBO.AddonLogic.Model;
using SBO.Businesslogic;
using SBO.Logging;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SAPbouiCOM;

namespace SBO.AddonLogic.View
{
    /// <summary>
    /// The instance only handles item events for this form. Building, filling and posting are done
    /// by the static members.
    /// </summary>
    internal class CreateDemoLicenseForm : ModuleFormAdapter
    {
        /// <summary>
        /// Used to load or create the form and to filter events in EventItem, so events from other
        /// forms are ignored.
        /// </summary>
        public const string FormType = "BOY_SBO_DEMOLICENSE";

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateDemoLicenseForm"/> class.
        /// </summary>
        /// <param name="addonData">The addon data.</param>
        public CreateDemoLicenseForm(AddonData addonData)
            : base(addonData)
        {
        }

        /// <summary>
        /// Handels events on items
        /// </summary>
        /// <param name="pVal">The arguments of the current event.</param>
        public override void EventItem(B1ItemEvent pVal, B1Form eventForm)
        {
            // Base handling runs before the send check for every item event.
            base.EventItem(pVal, eventForm);

            // Acts only in the before phase of pressing BOY_43, the OK button added by DesignForm.
            // Because it runs before, clearing BubbleEvent on failed validation can cancel the
            // press.
            if ((pVal.FormTypeEx == CreateDemoLicenseForm.FormType) &&
                (pVal.IsItemPressed("BOY_43", EventState.Before)))
            {
                this.ValidateInfoAndSendIt(pVal, eventForm);
            }
        }

        /// <summary>
        /// Reads the bound user data sources and collects the translated label of every required
        /// field that is null or empty. It then either posts the request or reports all missing
        /// fields in one message.
        /// </summary>
        private void ValidateInfoAndSendIt(B1ItemEvent pVal, B1Form eventForm)
        {
            //Validating for NULL or empty values
            var companyName = eventForm.UserDatasources["BOY_28"].ValueAsString;
            var address = eventForm.UserDatasources["BOY_31"].ValueAsString;
            var zipCode = eventForm.UserDatasources["BOY_32"].ValueAsString;
            var city = eventForm.UserDatasources["BOY_33"].ValueAsString;
            var email = eventForm.UserDatasources["BOY_35"].ValueAsString;
            // BOY_44 is never bound to a visible item. It holds the product identifier that
            // OpenForm wrote, and it is still checked like the typed fields.
            var productIdentifier = eventForm.UserDatasources["BOY_44"].ValueAsString;

            // The order of the checks below sets the order in which missing fields are listed.
            var errors = new List<string>();
            if (string.IsNullOrEmpty(companyName))
            {
                errors.Add(SboTranslation.CompanyName);
            }
            if (string.IsNullOrEmpty(address))
            {
                errors.Add(SboTranslation.Address);
            }
            if (string.IsNullOrEmpty(zipCode))
            {
                errors.Add(SboTranslation.ZipCode);
            }
            if (string.IsNullOrEmpty(city))
            {
                errors.Add(SboTranslation.City);
            } 
            if (string.IsNullOrEmpty(email))
            {
                errors.Add(SboTranslation.Email);
            }
            if (string.IsNullOrEmpty(productIdentifier))
            {
                errors.Add(SboTranslation.ProductIdentifier);
            }

            // Contact person, country and reseller are not part of the empty check. The reseller
            // is checked separately below.
            if (errors.Count == 0)
            {
                var contactPerson = eventForm.UserDatasources["BOY_29"].ValueAsString;
                // Read as an integer because BOY_30 is a long number source bound to the country
                // dropdown.
                var countryId = eventForm.UserDatasources["BOY_30"].ValueAsInteger;
                var reseller = eventForm.UserDatasources["BOY_39"].ValueAsString;

                var installationId = Addon.CurrentInstallationId;

                try
                {
                    // Partner ids are stored as strings in the reseller dropdown. The value -1 is
                    // the blank entry that OpenForm adds in front and preselects, so it means
                    // nothing was chosen. A non-numeric value throws here and goes to the catch.
                    var resellerId = Convert.ToInt32(reseller);
                    if (resellerId == -1)
                    {
                        // Warns and returns without posting or closing the form from this code.
                        Notification.StatusbarWarning("You have to select a re-seller");
                        return;
                    }

                    //Post valid license
                    var pcd = new PortalCreateDemo(installationId, productIdentifier, address, city, contactPerson, companyName,
                                                   email, resellerId, countryId, zipCode);
                    // The request object is serialized with Json.NET and posted as text/json.
                    var json = Newtonsoft.Json.JsonConvert.SerializeObject(pcd);

                    string response;
                    HttpElderixPortalServiceHelper.SendPostRequest("https://portal.example/api/portalapi/ActivateMainProductDemo", "POST", json, "text/json", null, out response);

                    //Activate the license, then check it again to activate the form
                    Addon.DoASecondLicenseCheck();

                    // The form is closed only after the post and the second license check succeed,
                    // and then success is shown in the status bar.
                    eventForm.Close();
                    Notification.StatusbarSuccess(SboTranslation.DemoRegistrationCompleteTheAddonIsNowReadyToUse);
                }
                catch (Exception ex)
                {
                    // Any exception from the conversion, serialization, post or license check
                    // lands here. The form is closed, so the entered values are gone, and a
                    // warning is logged. If the user accepts the prompt, the license site is
                    // opened externally.
                    eventForm.Close();
                    Log.WriteDefaultLogEntry("License creator (Could not create demo): " + ex, LogEntryType.Warning);
                    if (Notification.Prompt(SboTranslation.CouldNotCreateDemoLicense))
                    {
                        ExternalLauncher.Run("http://license.example");
                    }
                }
            }
            else
            {
                // Joins the labels starting from an empty string, each followed by a separator.
                // For example, City and Email give "City | Email | ".
                var errorText = errors.Aggregate(string.Empty, (current, error) => current + error + " | ");
                Notification.StatusbarError(SboTranslation.PleaseProvide + errorText);
                // Cancels the button press so the form stays open for corrections.
                pVal.BubbleEvent = false;
            }
        }

        /// <summary>
        /// Check if sboGUIApi is in modal state (sboGUIApi throws CTD if an event is raised while modal)
        /// </summary>
        /// <returns></returns>
        private static bool ModalFormIsActive()
        {
            try
            {
                // A modal active form means this form must not be opened now.
                return SBO.UI.B1Form.ActiveForm.Modal;
            }
            catch (Exception exception)
            {
                Log.WriteDefaultLogEntry("Error checking for modal form in Create Demo (" + exception.Message + ")", LogEntryType.Warning);
                // If the active form cannot be read, it is treated as modal, so OpenForm returns
                // Error instead of opening anything.
                return true;
            }
        }

        /// <summary>
        /// Returns Error, AddedDemoLicenseAutomatically when the portal already knows the
        /// installation, or ShowedDemoLicenseCreationForm once the form is shown and filled.
        /// </summary>
        internal static StatusOfLicenseCreation OpenForm(string productIdentifier)
        {
            if (ModalFormIsActive())
            {
                return StatusOfLicenseCreation.Error;
            }

            Dictionary<string, string> countries;
            Dictionary<string, string> partners;
            try
            {
                var installationId = Addon.CurrentInstallationId;
                //Check if we can reuse existing demo license
                try
                {
                    // A non-empty customer id means the portal already has this installation. In
                    // that case a demo is posted with only the installation and product id, and no
                    // form is shown. Any failure in this lookup or post is swallowed, and the code
                    // falls through to showing the form.
                    var customerId = GetCustomerIdFromInstallationId(installationId);
                    if (!string.IsNullOrEmpty(customerId))
                    {
                        CreateDemoLicense(productIdentifier, installationId);
                        return StatusOfLicenseCreation.AddedDemoLicenseAutomatically;
                    }
                }
                catch
                {
                }

                // Both lists must load. A failure in either returns Error before any form is
                // created.
                countries = GetCountries();
                partners = GetPartners();
            }
            catch
            {
                return StatusOfLicenseCreation.Error;
            }

            try
            {
                // Loads the saved form when one exists, otherwise builds and saves a new one.
                var form = DesignForm();
                try
                {
                    // Freeze holds redraws while items are filled. The finally block centres and
                    // unfreezes the form even if filling throws, and the outer catch then logs the
                    // error and returns Error.
                    form.Freeze();
                    var countrydropdown = form.ComboBoxes["BOY_24"];
                    countrydropdown.SetValidValues(countries);
                    countrydropdown.DisplayDescription = true;
                    countrydropdown.ExpandType = BoExpandType.et_DescriptionOnly;
                    // The country defaults to value 1 before any company data is applied.
                    form.UserDatasources["BOY_30"].ValueAsInteger = 1;
                    // Stored here so that the send handler can post the product identifier with
                    // the form data.
                    form.UserDatasources["BOY_44"].ValueAsString = productIdentifier;

                    var partnerdropdown = form.ComboBoxes["BOY_26"];
                    partnerdropdown.DisplayDescription = true;
                    partnerdropdown.ExpandType = BoExpandType.et_DescriptionOnly;
                    // Puts a blank entry with key -1 in front of the partners. Its preselection
                    // through BOY_39 below makes the user choose a reseller explicitly.
                    ValidValuesHelper.AddFixedValidValueInFront(new KeyValuePair<string, string>("-1", string.Empty), ref partners);
                    partnerdropdown.SetValidValues(partners);

                    form.UserDatasources["BOY_39"].ValueAsString = "-1";

                    var companyInfo = B1CompanyInfo.GetCompanyInfo();
                    // Prefills only when neither the company name nor the database name contains
                    // DEMO, in any letter case. For example, a database named SBODemo_US skips
                    // prefilling and leaves the fields blank.
                    if (!companyInfo.Name.ToUpperInvariant().Contains("DEMO") && !Addon.CachedStartupInformation.Database.ToUpperInvariant().Contains("DEMO"))
                    {
                        form.UserDatasources["BOY_28"].ValueAsString = companyInfo.Name;
                        form.UserDatasources["BOY_29"].ValueAsString = Enviroment.UserInformation.CurrentUser.Name;
                        form.UserDatasources["BOY_35"].ValueAsString = Enviroment.UserInformation.CurrentUser.Email;

                        try
                        {
                            // If the company country cannot be assigned to the numeric source, the
                            // error is ignored and the default 1 stays.
                            form.UserDatasources["BOY_30"].ValueAsString = companyInfo.Address.Country;
                        }
                        catch
                        {
                        }

                        form.UserDatasources["BOY_32"].ValueAsString = companyInfo.Address.ZipCode;
                        form.UserDatasources["BOY_33"].ValueAsString = companyInfo.Address.City;
                        form.UserDatasources["BOY_31"].ValueAsString = companyInfo.Address.Street;
                    }
                }
                finally
                {
                    form.Centrer();
                    form.UnFreeze();
                }

                return StatusOfLicenseCreation.ShowedDemoLicenseCreationForm;
            }
            catch (Exception ex)
            {
                Log.WriteDefaultLogEntry("Could not show CreateDemoLicenseForm: " + ex);
                return StatusOfLicenseCreation.Error;
            }
        }

        /// <summary>
        /// Converts the portal country list into id-to-name pairs for the dropdown. A duplicate id
        /// makes Add throw, which OpenForm turns into Error.
        /// </summary>
        private static Dictionary<string, string> GetCountries()
        {
            HttpStatusCode statusCode;
            var response = HttpElderixPortalServiceHelper.SendRequest("https://portal.example/api/portalapi/GetCountries", null, out statusCode, "text/json", null);
            var countriesCollection = Newtonsoft.Json.JsonConvert.DeserializeObject<PortalCountriesCollection>(response);
            var countries = new Dictionary<string, string>();
            foreach (var country in countriesCollection.Countries)
            {
                countries.Add(country.Id.ToString(), country.Name);
            }
            return countries;
        }

        /// <summary>
        /// Same pattern for the partner customers offered as resellers: ids become the keys and
        /// names become the descriptions. A duplicate id also throws.
        /// </summary>
        private static Dictionary<string, string> GetPartners()
        {
            HttpStatusCode statusCode;
            var response = HttpElderixPortalServiceHelper.SendRequest("https://portal.example/api/portalapi/GetPartnerCustomers", null, out statusCode, "text/json", null);
            var customers = Newtonsoft.Json.JsonConvert.DeserializeObject<IEnumerable<PortalCustomerResponseDto>>(response);
            var partners = new Dictionary<string, string>();
            foreach (var partner in customers)
            {
                partners.Add(partner.Id.ToString(), partner.Name);
            }
            return partners;
        }

        /// <summary>
        /// Posts a demo activation with only the installation and product id, using empty contact
        /// fields and zero for the reseller and country.
        /// </summary>
        private static void CreateDemoLicense(string productIdentifier, string installationId)
        {
            var pcd = new PortalCreateDemo(installationId, productIdentifier, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, 0, 0,
                                           string.Empty);
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(pcd);
            HttpElderixPortalServiceHelper.SendPostRequest("https://portal.example/api/portalapi/ActivateMainProductDemo", "POST", json, "text/json", null);
        }

        /// <summary>
        /// Asks the portal for the customer id of this installation. A null or empty Id means the
        /// portal has none, and exceptions propagate to OpenForm.
        /// </summary>
        private static string GetCustomerIdFromInstallationId(string installationId)
        {
            HttpStatusCode statusCode;
            var response = HttpElderixPortalServiceHelper.SendRequest(string.Format("https://portal.example/api/portalapi/GetCustomerIdByInstallNo?InstallNo={0}", installationId), null, out statusCode, "text/json", null);
            var customers = Newtonsoft.Json.JsonConvert.DeserializeObject<PortalCustomerIdResponse>(response);
            
            return customers.Id;
        }

        /// <summary>
        /// Designs the form.
        /// </summary>
        private static B1Form DesignForm()
        {
            // A non-null result is returned as is, so the layout code below runs only when no
            // saved form is found.
            var newForm = B1Form.GetFromXml(FormType);
            if (newForm != null) return newForm;

            newForm = new B1Form(SboTranslation.SignupForDemoLicense, CreateDemoLicenseForm.FormType, BoFormBorderStyle.fbs_Fixed, 320, 280, false);
            // The data sources hold the field values, and each number is its size. BOY_30 is a
            // long number because the country keys are numeric ids.
            newForm.UserDatasources.Add("BOY_27", BoDataType.dt_SHORT_TEXT, 50);
            newForm.UserDatasources.Add("BOY_28", BoDataType.dt_SHORT_TEXT, 100);
            newForm.UserDatasources.Add("BOY_29", BoDataType.dt_SHORT_TEXT, 50);
            newForm.UserDatasources.Add("BOY_30", BoDataType.dt_LONG_NUMBER, 100);
            newForm.UserDatasources.Add("BOY_31", BoDataType.dt_SHORT_TEXT, 100);
            newForm.UserDatasources.Add("BOY_32", BoDataType.dt_SHORT_TEXT, 20);
            newForm.UserDatasources.Add("BOY_33", BoDataType.dt_SHORT_TEXT, 100);
            newForm.UserDatasources.Add("BOY_35", BoDataType.dt_SHORT_TEXT, 100);
            newForm.UserDatasources.Add("BOY_39", BoDataType.dt_SHORT_TEXT, 100);
            newForm.UserDatasources.Add("BOY_44", BoDataType.dt_SHORT_TEXT, 100);

            //1. paragraph
            var par1 = newForm.StaticTexts.Add("BOY_40", SboTranslation.WeCouldNotFindAValidLicenseForThisAddon, 300);
            var par2 = newForm.StaticTexts.Add("BOY_41", SboTranslation.IfYouWouldLikeA20DayFREEDemoVersionPlease, 300);
            var par3 = newForm.StaticTexts.Add("BOY_42", SboTranslation.ProvideTheInformationBelowToRegisterForFree, 300);

            var informationText = newForm.StaticTexts.Add("BOY_2", SboTranslation.CompanyName);

            newForm.StaticTexts.Add("BOY_3", SboTranslation.ContactPerson);
            newForm.StaticTexts.Add("BOY_4", SboTranslation.Country);
            newForm.StaticTexts.Add("BOY_5", SboTranslation.Address);
            newForm.StaticTexts.Add("BOY_6", SboTranslation.ZipCode);
            newForm.StaticTexts.Add("BOY_7", SboTranslation.City);
            newForm.StaticTexts.Add("BOY_9", SboTranslation.Email);
            newForm.StaticTexts.Add("BOY_13", SboTranslation.Reseller);

            newForm.EditTexts.Add("BOY_14", SboTranslation.CompanyName, "BOY_28", 200);
            newForm.EditTexts.Add("BOY_15", SboTranslation.ContactPerson, "BOY_29", 200);
            newForm.ComboBoxes.Add("BOY_24", true, "BOY_30", 200);

            newForm.EditTexts.Add("BOY_16", SboTranslation.Address, "BOY_31", 200);
            newForm.EditTexts.Add("BOY_17", SboTranslation.ZipCode, "BOY_32", 200);
            newForm.EditTexts.Add("BOY_18", SboTranslation.City, "BOY_33", 200);
            newForm.EditTexts.Add("BOY_20", SboTranslation.Email, "BOY_35", 200);
            newForm.ComboBoxes.Add("BOY_26", true, "BOY_39", 200);

            par1.Move(5, 5);
            par2.PlaceBelow(par1);
            par3.PlaceBelow(par2);

            // The first label sits 10 below the last paragraph. PlaceItems then receives the
            // labels and their input items as consecutive pairs, in display order.
            informationText.PlaceBelow(par3, 10);
            newForm.PlaceItems(2, true, 
                "BOY_2", "BOY_14",
                "BOY_3", "BOY_15",
                "BOY_4", "BOY_24",
                "BOY_5", "BOY_16",
                "BOY_6", "BOY_17",
                "BOY_7", "BOY_18",
                "BOY_9", "BOY_20",
                "BOY_13", "BOY_26");

            // BOY_43 is the button whose press EventItem handles.
            newForm.Buttons.AddOk("BOY_43", SboTranslation.Send); 
            newForm.Buttons.AddCancel();
            newForm.AddSupportForHebrewLanguage();
            // Saved only after every item and the language support are added, so the saved form
            // includes the full layout.
            newForm.SaveToXML();

            return newForm;
        }
    }
}
