/*
 * Adds configured function buttons to SAP Business One forms, resizes those forms to make room for
 * them, enables the buttons according to form mode, runs a button's configured function when it is
 * pressed, and offers right-click entries for editing the buttons. On form load, or on every
 * second visibility event of a UDO form, the configuration is looked up by form type and current
 * user. Its buttons are then generated as XML items in a right-hand column, linked to the first
 * button, and enabled or disabled. A press on an item with the function-button prefix is routed
 * through ExecuteButtonOnPress into PerformFunction's switch on the function code. A right-click
 * stores the button's universal function or multi-button code in instance fields, which EventMenu
 * reads and then clears.
 */
using System;
using System.Linq;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using FunctionButtons.Model;
using FunctionButtons.View.FunctionExecution;
using SBO.AddonLogic;
using SBO.AddonLogic.Control;
using SBO.Businesslogic.FormInfo;
using SBO.Enviroment;
using SBO.UI;
using SBO.UI.Events;
using SBO.UI.FormItems;
using SBO.UI.FormItems.Xml;
using SAPbouiCOM;
using SBO.Logging;
using Shared.Control;
using UniversalFunctions;

namespace FunctionButtons.View {
	#region AllSystemForms
	public class AllSystemForms : ModuleFormAdapter {
		/// <summary>
		/// Prefix that identifies function buttons. Presses and right-clicks on items without it
		/// are ignored.
		/// </summary>
		private const string FunctionButtionUidPrefix = "BOY_99";
		/// <summary>
		/// Set during the before-action right-click on a button with function 036, then read and
		/// reset to null by EventMenu.
		/// </summary>
		private string _rightClickedButtonUfCode;
		private string _rightClickedButtonMultiButtonCode;
		/// <summary>
		/// Toggled by each matching UDO visibility event, so buttons are added only on every second
		/// one.
		/// </summary>
		private bool _firstEvent = true;
		public AllSystemForms(AddonData addonData)
			: base(addonData) {
		}
		public override void EventItem(B1ItemEvent pVal, B1Form eventForm) {
			base.EventItem(pVal, eventForm);
			if (pVal.FormTypeEx != "0" && pVal.FormTypeEx != "169" && pVal.FormTypeEx != "198") {//Main, data import, bank statemnt
				if (!pVal.FormTypeEx.StartsWith("UDO")) {
					if (pVal.IsFormLoading(EventState.Before)) {
						// Serialises the configuration lookup and form changes among events
						// handled by this instance.
						lock (this) {
							try {
								Model.Configuration configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(pVal.FormTypeEx, UserInformation.CurrentUser.Username);
								if (configuration != null) {
									AddButtonsToForm(eventForm, configuration);
									Refocus.DoRefocus(eventForm);
									ReEnableButtons(eventForm, pVal.FormTypeEx, configuration);
									// Height grows by one only after the buttons have been added
									// and enabled.
									eventForm.ClientHeight += 1;
								}
							}
							catch (Exception ex) {
								Notification.StatusbarWarning(ex.Message);
								// Any exception from lookup, layout or enabling is shown as a
								// warning and the form is unfrozen.
								eventForm.UnFreeze();
							}
						}
					} else if (pVal.IsFormLoading(EventState.AfterInitContent) && B1Form.IsSystemForm(pVal.FormTypeEx, eventForm)) {
						TestForNeededChangeFormWidthAndHeight(eventForm, pVal.FormTypeEx);
						ApplyNewWidthAndheight(eventForm, pVal.FormTypeEx);
					} else {
						ExecuteButtonOnPress(pVal, eventForm);
					}
				} else if (pVal.IsUdoFormVisible(EventState.After) || pVal.IsUdoFormVisible(EventState.AfterInitContent)) {
					// The first matching event only clears the flag and returns. The next one sets
					// it back and does the work.
					if (_firstEvent) {
						_firstEvent = false;
						return;
					}
					_firstEvent = true;
					lock (this) {
						try {
							Model.Configuration configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(pVal.FormTypeEx, UserInformation.CurrentUser.Username);
							if (configuration != null) {
								AddButtonsToForm(eventForm, configuration);
								Refocus.DoRefocus(eventForm);
								ReEnableButtons(eventForm, pVal.FormTypeEx, configuration);
								TestForNeededChangeFormWidthAndHeight(eventForm, pVal.FormTypeEx);
							}
						}
						catch (Exception ex) {
							Notification.StatusbarWarning(ex.Message);
							eventForm.UnFreeze();
						}
					}
				} else {
					ExecuteButtonOnPress(pVal, eventForm);
				}
			}

			// Form type 150 with combo item "24" selected has its button enablement recomputed
			// from a fresh configuration lookup.
			if (pVal.FormTypeEx == "150" && pVal.IsComboSelect("24")) {
				ReEnableButtons(eventForm, pVal.FormTypeEx, null);
			}
		}

		private void ExecuteButtonOnPress(B1ItemEvent pVal, B1Form eventForm) {
			// Reacts only after the action. Combo select is included because multi-buttons
			// (function 042) are button comboboxes.
			if (!pVal.BeforeAction && (pVal.EventType == BoEventTypes.et_ITEM_PRESSED || pVal.EventType == BoEventTypes.et_COMBO_SELECT)) {
				if (pVal.ItemUID.StartsWith(FunctionButtionUidPrefix)) {
					ConfigurationButton button = ConfigurationController.GetButton(pVal.ItemUID, pVal.FormTypeEx, UserInformation.CurrentUser.Username);
					if (button != null) {
						// The formatted search field passed on is the hidden edit text with suffix
						// "E" that is created alongside each button.
						PerformFunction(eventForm, button.Function, pVal.ItemUID + "E", button.FormattedSearchTarget,
										button.FormattedSearchTargetColumn, button.FormattedSearchTargetIdentifier,
										button.Arguments, button.UniversalFunction, pVal);
					}
				}
			}
		}

		/// <summary>
		/// Sets ClientHeight so that the outer Height matches the configured FormHeight. Example:
		/// Height 500 and ClientHeight 470 give a 30 frame, so FormHeight 600 yields ClientHeight
		/// 570. A FormHeight of 0 leaves the form unchanged.
		/// </summary>
		public static void ApplyNewWidthAndheight(B1Form eventForm, string formType) {
			Model.Configuration configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(formType, UserInformation.CurrentUser.Username);
			if (configuration != null && configuration.FormHeight != 0) {
				eventForm.ClientHeight = configuration.FormHeight - (eventForm.Height - eventForm.ClientHeight);
			}
		}

		/// <summary>
		/// Returns true only if a configuration exists and the resize finished without an
		/// exception. Failures become a status-bar warning and false.
		/// </summary>
		private bool TestForNeededChangeFormWidthAndHeight(B1Form eventForm, string formType) {
			bool founded = false;
			lock (this) {
				try {
					var configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(formType, UserInformation.CurrentUser.Username);
					if (configuration != null) {
						ChangeFormWidthAndHeight(eventForm, configuration);
						founded = true;
					}
				}
				catch (Exception ex) {
					Notification.StatusbarWarning(ex.Message);
					eventForm.UnFreeze();
				}
			}
			return founded;
		}

		public override void EventExternal(ExternalEvent pVal, B1Form eventForm) {
			base.EventExternal(pVal, eventForm);
			if (pVal.EventType == ExternalEventType.WindowsActivate) {
				if (eventForm.State != BoFormStateEnum.fs_Minimized) {
					// The width is then increased by one.
					if (TestForNeededChangeFormWidthAndHeight(eventForm, eventForm.TypeEx)) {
						eventForm.Width++; //So the button captions can re-draw on the old form.
					}
				}
			}
		}

		/// <summary>
		/// Width is set from the configured FormWidth minus 7 plus the button column width, which
		/// is scaled by font size relative to 10. Example: font 12 gives 100*1.2 = 120, so
		/// FormWidth 800 with ButtonWidth 0 becomes ClientWidth 793 + 120 = 913. When FormWidth is
		/// 0, the current ClientWidth is widened instead.
		/// </summary>
		private static void ChangeFormWidthAndHeight(B1Form eventForm, Model.Configuration configuration) {
			int buttonwidth = 100;
			int fontSize = ClientConfiguration.CurrentConfiguration.FontSize;
			if (fontSize != 10) {
				double percentToEnlarge = Convert.ToDouble(fontSize) / Convert.ToDouble(10);
				buttonwidth = Convert.ToInt32(buttonwidth * percentToEnlarge);
			}

			// The frame height is captured before the width changes. It is used to turn the
			// configured outer height into a client height.
			int heightDificiency = eventForm.Height - eventForm.ClientHeight;

			if (configuration.FormWidth != 0) {
				eventForm.ClientWidth = configuration.FormWidth - 7;//Use client width because how it is handled by sap.
			}
			if (configuration.ButtonWidth != 0) {
				eventForm.ClientWidth += configuration.ButtonWidth;
			}
			else {
				eventForm.ClientWidth += buttonwidth;
			}
			if (configuration.FormHeight != 0) {
				//It is a dumb but needs to be done twise
				eventForm.ClientHeight = configuration.FormHeight - heightDificiency;
				eventForm.ClientHeight = configuration.FormHeight - heightDificiency;
			}
		}

		public override void EventFormData(B1FormDataEvent pVal, B1Form eventForm) {
			base.EventFormData(pVal, eventForm);
			if (pVal.EventType == BoEventTypes.et_FORM_DATA_LOAD && !pVal.BeforeAction) {
				ReEnableButtons(eventForm, pVal.FormTypeEx, null);
			}
		}

		/// <summary>
		/// A null configuration is looked up by form type. Buttons are disabled only in OK mode
		/// without ActiveInOkMode or in add mode without ActiveInAddMode; any other mode enables
		/// them. The button and its "E" edit text always get the same state. A missing item throws,
		/// and the exception is logged as a warning, so the remaining buttons are skipped.
		/// </summary>
		private static void ReEnableButtons(B1Form eventForm, string formType, Model.Configuration configuration) {
			try {
				if (configuration == null) {
					configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(formType, UserInformation.CurrentUser.Username);
				}
				if (configuration != null) {
					// Empty-caption buttons are created invisible by AddNormalButton and are not
					// touched here.
					foreach (ConfigurationButton button in configuration.Buttons.Where(button => button.Caption != String.Empty)) {
						bool enabled = true;
						switch (eventForm.Mode) {
							case BoFormMode.fm_OK_MODE:
								if (!button.ActiveInOkMode) {
									enabled = false;
								}
								break;
							case BoFormMode.fm_ADD_MODE:
								if (!button.ActiveInAddMode) {
									enabled = false;
								}
								break;
						}

						eventForm.Items[button.ButtonUid].Enabled = enabled;
						eventForm.Items[button.ButtonUid + "E"].Enabled = enabled;
					}
				}
			}
			catch (Exception ex) {
				Log.WriteDefaultLogEntry("Unable to enable buttons of form: " + formType + " (" + ex.Message + ")", LogEntryType.Warning);
			}
		}

		public override void EventRightClick(B1RightClickEvent pVal, B1Form eventForm) {
			base.EventRightClick(pVal, eventForm);
			ShowAddButtonsOnTheFlyOption(pVal, eventForm);
		}

		/// <summary>
		/// Only super users get the entries, and only on system forms or forms supported for
		/// external events. Listed types, types starting with "-" and widget forms are excluded.
		/// Before the action the entries are added; after it they are removed.
		/// </summary>
		private void ShowAddButtonsOnTheFlyOption(B1RightClickEvent pVal, B1Form eventForm) {
			if (AdditionalSuperUserController.IsCurrentUserSOLVABEXSuperUser()) {
				switch (eventForm.TypeEx) {
					case "40005": //Report (Drill-down report)
					case "198": //Add-on
					case "820": //Tools Setting
					case "BOY_63_01": //Budget Report
					case "BOY_63_02": //Budget-target with pane level
					case "BOY_41_SQLCHART"://SQL Chart
					case "60500": //Simple SOLVABEX
					case "60550": //Step 1
					case "60551": //Step 2
					case "60401": //Data Box
					case "169": //Data Import
					case "0": //Main Menu
						break;
					default:
						if (!eventForm.TypeEx.StartsWith("-")) {//-2, -5, -6 etc when report is viewed in the report viewer
							if (B1Form.IsSystemForm(eventForm.TypeEx, eventForm) || ExternalEventController.IsFormTypeSupportedForExternalEvents(eventForm.TypeEx)) {
								if (!eventForm.IsWidgetForm) {
									if (pVal.BeforeAction) {
										string caption;
										string image;
										Model.Configuration configuration = (Model.Configuration)ConfigurationController.GetConfigByFromType(eventForm.TypeEx, UserInformation.CurrentUser.Username);
										// The caption and icon depend on whether the form already
										// has a configuration: edit if it does, add if it does
										// not.
										string resourcesFolder = AddonData.GetAddonResourceFolder();
										if (configuration != null) {
											caption = Translation.EditFunctionButtonsOnThisWindow;
											image = String.Format("{0}\\edit_function_buttons.bmp", resourcesFolder);
										}
										else {
											caption = Translation.AddFunctionButtonsToThisWindow;
											image = String.Format("{0}\\add_function_buttons.bmp", resourcesFolder);
										}
										B1MenuItem menuItem = RightClickController.GetRightClickMenuItemParent();
										menuItem.AddMenuItem("BOY_BUTTONS_ADD", caption, image);

										// A right-click on a function button of type 036 or 042
										// adds a go-to entry and remembers the code for EventMenu.
										if (configuration != null && pVal.ItemUid.StartsWith(FunctionButtionUidPrefix)) {
											var currentButton =
												configuration.Buttons.FirstOrDefault(x => x.ButtonUid == pVal.ItemUid);
											if (currentButton != null) {
												switch (currentButton.Function) {
													case "036": {
														_rightClickedButtonUfCode = currentButton.UniversalFunction;
														menuItem.AddMenuItem("BOY_BUTTONS_GT_UF", Translation.GoToThisButtonsUniversalFunction, String.Format("{0}\\go_to.bmp", resourcesFolder));
														break;
													}
													case "042": {
														_rightClickedButtonMultiButtonCode = currentButton.MultiButton;
														menuItem.AddMenuItem("BOY_BUTTONS_GT_MB", Translation.GoToThisButtonsMultiButton, String.Format("{0}\\go_to.bmp", resourcesFolder));
														break;
													}
												}
											}
										}
									}
									else {
										B1MenuItem.RemoveMenuItem("BOY_BUTTONS_ADD");
										B1MenuItem.RemoveMenuItem("BOY_BUTTONS_GT_UF");
										B1MenuItem.RemoveMenuItem("BOY_BUTTONS_GT_MB");
									}
								}
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Builds every configured button in one XML batch, then links the buttons and fills the
		/// multi-button comboboxes. A system form with no stored size writes its current Width + 10
		/// and Height into the configuration object.
		/// </summary>
		private static void AddButtonsToForm(B1Form eventForm, Model.Configuration configuration) {
			if (configuration.FormWidth == 0 && configuration.FormHeight == 0 && eventForm.IsSystem) {
				configuration.FormWidth = eventForm.Width + 10;
				configuration.FormHeight = eventForm.Height;
			}
			int buttonwidth = 100;
			int spacing = 5;
			int height = 19;

			int fontSize = ClientConfiguration.CurrentConfiguration.FontSize;
			// Sizes are scaled by font size relative to 10. Example: font 8 gives factor 0.8, so
			// spacing 4, height 15 (15.2 rounded) and button width 80.
			if (fontSize != 10) {
				double percentToEnlarge = Convert.ToDouble(fontSize) / Convert.ToDouble(10);
				spacing = Convert.ToInt32(spacing * percentToEnlarge);
				height = Convert.ToInt32(height * percentToEnlarge);
				buttonwidth = Convert.ToInt32(buttonwidth * percentToEnlarge);
			}


			// Width is the right edge that buttons are aligned against. Example: FormWidth 800,
			// ButtonWidth 0 and font 10 give 800 + 100 + 10 = 910.
			int width = eventForm.Width;

			if (configuration.FormWidth != 0) {
				width = configuration.FormWidth;
			}
			if (configuration.ButtonWidth != 0) {
				width += configuration.ButtonWidth + 10;
			}
			else {
				width += buttonwidth + 10;
			}

			var guiGenerator = new XmlGuiGenerator();
			// Indexing Buttons[0] requires at least one button. An empty list throws, and the
			// exception is caught by EventItem.
			string firstButtonUid = configuration.Buttons[0].ButtonUid;
			// spacing is passed by ref as the running top position. It starts at the scaled
			// spacing and each helper advances it by height + 5.
			foreach (var button in configuration.Buttons) {
				if (button.Function == "042") {
					AddMultiButton(configuration, button, buttonwidth, width, ref spacing, height,
							   firstButtonUid, guiGenerator);
				}
				else {
					AddNormalButton(configuration, button, buttonwidth, width, ref spacing, height,
									firstButtonUid, guiGenerator);
				}
			}
			// Linking and combo values are set only after Apply, because the items must exist on
			// the form first.
			guiGenerator.Apply(eventForm.UniqueID);

			foreach (var button in configuration.Buttons) {
				if (button.ButtonUid != firstButtonUid) {
					eventForm.Items[button.ButtonUid].LinkTo(firstButtonUid);
				}
				if (button.Function == "042") {
					// The combobox is filled from the multi-button's lines. If any exist, the
					// first key is preselected by writing it into the user datasource with suffix
					// "U".
					var validvalues =
						MultiButtonController.GetValidValuesForMultiButton(button.MultiButton);
					B1ButtonCombobox combobox = eventForm.ButtonComboboxes[button.ButtonUid];
					combobox.InnerButtonCombo.ExpandType = BoExpandType.et_DescriptionOnly;
					combobox.SetValidValues(validvalues);
					if (validvalues.Count > 0) {
						string dsUid = button.ButtonUid + "U";
						eventForm.UserDatasources[dsUid].ValueAsString = validvalues.Keys.First();
					}
				}
			}
		}

		/// <summary>
		/// Adds a button combobox bound to a 30-character user datasource (UID + "U"), a hidden
		/// edit text (UID + "E") and the datasource to the generator. Changing the combo does not
		/// change the form mode.
		/// </summary>
		private static void AddMultiButton(Model.Configuration configuration, ConfigurationButton button,
										  int defaultButtonWidth, int width, ref int y,
										  int buttonHeight, string firstButtonUid,
										  XmlGuiGenerator guiGenerator) {

			var xmlButtonCombo = new XmlButtonComboBox(button.ButtonUid, button.Caption);
			int usedButtonWidth = defaultButtonWidth;
			if (configuration.ButtonWidth != 0) {
				usedButtonWidth = configuration.ButtonWidth;
			}
			// Right-aligned: with width 910 and button width 100, Left = 910 - 20 - 100 = 790.
			int x = width - 20 - usedButtonWidth;

			xmlButtonCombo.Left = x;
			xmlButtonCombo.Width = usedButtonWidth;
			xmlButtonCombo.Top = y;
			xmlButtonCombo.Height = buttonHeight;

			xmlButtonCombo.LinkTo = firstButtonUid;

			string dsUid = button.ButtonUid + "U";
			xmlButtonCombo.DatabindAlias = dsUid;

			xmlButtonCombo.EditableInFindMode = button.ActiveInFindMode;
			xmlButtonCombo.EditableInAddMode = button.ActiveInAddMode;
			xmlButtonCombo.EditableInOkMode = button.ActiveInOkMode;
			xmlButtonCombo.AffectsFormMode = false;

			// The edit text sits off-screen at Left -200 with TabOrder -1.
			var buttonComboDummy = new XmlEditText(button.ButtonUid + "E") {
				Left = -200,
				Width = 25,
				Top = y,
				Height = 14,
				TabOrder = -1
			};

			// The next button starts below this one with a fixed gap of 5.
			y = y + (buttonHeight + 5);

			var userDatasource = new XmlUserDatasource(dsUid,
													  BoDataType.dt_SHORT_TEXT, 30);

			guiGenerator.AddUserDatasource(userDatasource);
			guiGenerator.AddItem(xmlButtonCombo);
			guiGenerator.AddItem(buttonComboDummy);
		}

		/// <summary>
		/// Same layout as AddMultiButton, but with a plain button. A button with an empty caption
		/// is invisible yet still takes its vertical slot because y advances anyway.
		/// </summary>
		private static void AddNormalButton(Model.Configuration configuration, ConfigurationButton button,
										  int defaultButtonWidth, int width, ref int y,
									  	  int buttonHeight, string firstButtonUid,
										  XmlGuiGenerator guiGenerator) {
				var xmlButton = new XmlButton(button.ButtonUid, button.Caption);
				if (button.Caption == string.Empty) {
					xmlButton.Visible = false;
				}
				int usedButtonWidth = defaultButtonWidth;
				if (configuration.ButtonWidth != 0) {
					usedButtonWidth = configuration.ButtonWidth;
				}
				int x = width - 20 - usedButtonWidth;

				xmlButton.Left = x;
				xmlButton.Width = usedButtonWidth;
				xmlButton.Top = y;
				xmlButton.Height = buttonHeight;
				xmlButton.LinkTo = firstButtonUid;

				xmlButton.EditableInFindMode = button.ActiveInFindMode;
				xmlButton.EditableInAddMode = button.ActiveInAddMode;
				xmlButton.EditableInOkMode = button.ActiveInOkMode;

				var buttonDummy = new XmlEditText(button.ButtonUid + "E") {
					Left = -200,
					Width = 25,
					Top = y,
					Height = 14,
					TabOrder = -1
				};

				y = y + (buttonHeight + 5);

				guiGenerator.AddItem(xmlButton);
				guiGenerator.AddItem(buttonDummy);
		}

		/// <summary>
		/// Dispatches on the function code. Unknown codes and 037 do nothing. Any exception,
		/// including a bad combo value, is reported as a status-bar error.
		/// </summary>
		private void PerformFunction(B1Form eventForm, string function,
									 string formattedSearchField, string target,
									 string targetColumn, string targetIdentifier,
									 string targetMenuUidOrParam, string universalFunction,
									 B1ItemEvent pVal) {
			try {
				if (function == "042") {//Function is a combo - for multi button
					// The selected value has the form "code_gui". Example: "12_3" gives
					// multiButtonCode 12 and multiButtonGui 3, whose line then supplies the
					// function and universal function.
					string[] value = eventForm.ButtonComboboxes[pVal.ItemUID].SelectedValue.Split('_');
					int multiButtonCode = Convert.ToInt32(value[0]);
					int multiButtonGui = Convert.ToInt32(value[1]);

					var info = MultiButtonController.GetMultiButtonLine(multiButtonCode, multiButtonGui);

					function = info.Function;
					universalFunction = info.UniversalFunction;
				}
				switch (function) {

					case "000": //Formatted Search
						FormattedSearch.Execute(target, formattedSearchField, targetColumn, targetIdentifier, eventForm);
						break;
					case "004": //New Invoice (Ar)
						ActivateWindow.ExecuteDefaultDocument(eventForm, "2053", "2308");
						break;
					case "005": //New Invoice (Ap)
						ActivateWindow.ExecuteDefaultDocument(eventForm, "2055", "2309");
						break;
					case "003": //New Delivery
						ActivateWindow.ExecuteDefaultDocument(eventForm, "2051", "2306");
						break;
					case "012": //New Return
						ActivateWindow.ExecuteDefaultDocument(eventForm, "2052", "2307");
						break;
					case "001": //New Quotation
						ActivateWindow.ExecuteQuotation(eventForm);
						break;
					case "002": //New Order
						ActivateWindow.ExecuteOrder(eventForm);
						break;
					case "033": //New Sales opportunity
						ActivateWindow.ExecuteSalesOpportunity(eventForm);
						break;
					case "039": //New Service call
						ActivateWindow.ExecuteServiceCall(eventForm);
						break;
					case "006": //New Bank in
						ActivateWindow.ExecuteBankIn(eventForm);
						break;
					case "007": //New Bank out
						ActivateWindow.ExecuteBankOut(eventForm);
						break;
					case "009": //Posting Period
						ActivateWindow.ExecutePostingPeriod();
						break;
					case "011": //Reconciliation
						ActivateWindow.ExecuteReconciliation(eventForm);
						break;
					case "018": //New Good Receipt
						ActivateWindow.ExecuteGoodReceipt(eventForm);
						break;
					case "019": //New Good Issue
						ActivateWindow.ExecuteGoodsIssue(eventForm);
						break;
					case "040": //New Inventory Transfer
						ActivateWindow.ExecuteInventoryTransfer(eventForm);
						break;
					case "024": //Last Prices Report
						ActivateWindow.ExecuteLastPricesReport(eventForm);
						break;
					case "025": //User Defined Menu
						// targetMenuUidOrParam carries the button's Arguments value.
						FunctionExecution.UserDefinedMenu.Execute(targetMenuUidOrParam);
						break;
					case "038": //User Query
						UserQuery.Execute(targetMenuUidOrParam);
						break;
					case "026": //Special prices
						ActivateWindow.ExecuteSpecialPrices(eventForm);
						break;
					case "027": //Discount Groups
						ActivateWindow.ExecuteDiscountGroups(eventForm);
						break;
					case "028": //Ageing (Not to be confused with Aging in SBO :-)
						ActivateWindow.ExecuteAgeing(eventForm);
						break;
					case "041": //New Activity
						ActivateWindow.ExecuteActivity(eventForm);
						break;
					case "034": //DataLauncher
						DataLauncher.Execute(eventForm);
						break;
					case "035": //External Launcher
						ExternalLauncher.Execute(targetMenuUidOrParam, pVal.Row, eventForm);
						break;
					case "036":
						UniversalFunctions.Module.ActivateUniversalFunction(AddonData, pVal, eventForm, universalFunction);
						break;
					case "043":
						ActivateWindow.ExecuteBlanketAgreement(eventForm);
						break;
					case "044":
						ActivateWindow.ExecuteDownPayment(eventForm);
						break;
					case "037": //Function buttons
						break;
				}
			}
			catch (Exception ex) {
				Notification.StatusbarError(Translation.ErrorDuringActivationOfButton + ": " + ex.Message);
			}
		}

		/// <summary>
		/// Acts only after the action. The stored code is cleared in finally, so a later menu event
		/// without a fresh right-click opens the editor with null.
		/// </summary>
		public override void EventMenu(B1MenuEvent pVal, B1Form eventForm) {
			base.EventMenu(pVal, eventForm);
			switch (pVal.MenuUID) {
				case "BOY_BUTTONS_GT_UF":
					if (pVal.BeforeAction) return;
					try {
						B1MenuItem.RemoveMenuItem("BOY_BUTTONS_GT_UF");
						UniversalFunctions.View.ConfigurationForm.OpenForm(_rightClickedButtonUfCode);
					}
					finally {
						_rightClickedButtonUfCode = null;
					}
					break;

				case "BOY_BUTTONS_GT_MB":
					if (pVal.BeforeAction) return;
					try {
						B1MenuItem.RemoveMenuItem("BOY_BUTTONS_GT_MB");
						MultiButtonForm.OpenForm(_rightClickedButtonMultiButtonCode);
					}
					finally {
						_rightClickedButtonMultiButtonCode = null;
					}
					break;
			}
		}
	}
	#endregion
}
