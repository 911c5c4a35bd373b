/*
 * Adds a "New" button to the choose-from-list form (type 9999) and, when it is pressed, cancels
 * the list and opens the universal function or multi-button editor aimed at the stored target
 * cell. All target data is static and set by ReadyForOpen, which must be called before the list
 * form loads. Only the first load after that call adds the button.
 */
using System;
using FunctionButtons.Control;
using FunctionButtons.LRF;
using SAPbouiCOM;
using SBO.AddonLogic;
using SBO.UI;
using SBO.UI.Events;
using Xml = SBO.UI.FormItems.Xml;

namespace FunctionButtons.View {
	#region ChooseFromListForm
	public class ChooseFromListForm : ModuleFormAdapter {
		/// <summary>
		/// Consumed by the next loading event, so the button is added only once per ReadyForOpen
		/// call.
		/// </summary>
		private static bool _chooseFromListWindowAboutToBeShown = false;
		private static string _addTargetFormUid;
		private static String _addTargetItemUid;
		private static String _addTargetColUid;
		private static int _addTargetRowIndex = 0;
		private static AddTargetType _addTargetType;
		public const string FormType = "9999";

		public ChooseFromListForm(AddonData addonData)
			: base(addonData) {
		}

		private struct Button {
			public const string New = "BOY_99_1";
		}

		public override void EventItem(B1ItemEvent pVal, B1Form eventForm) {
			base.EventItem(pVal, eventForm);
			if (pVal.FormTypeEx == FormType) {//ChooseFromList
				if (_chooseFromListWindowAboutToBeShown && pVal.IsFormLoading()) {
					_chooseFromListWindowAboutToBeShown = false;

					// Add button
					if (Addon.CurrentRunningLanguage != BoLanguages.ln_Hebrew) {
						var btnNew = eventForm.Buttons.Add(Button.New, Translation.NewWithShortcut);
						btnNew.PlaceRightTo("2", Xml.MarginType.WithinMargin);
					}
					else {
						var btnNew = eventForm.Buttons.Add(Button.New, Translation.NewWithShortcut);
						btnNew.PlaceLeftTo("2", Xml.MarginType.WithinMargin);
					}
					return;
				}

				if (pVal.IsItemPressed(Button.New)) {// New
					// The list is closed before the editor opens.
					eventForm.Buttons["2"].Click();// Click on Cancel
					switch (_addTargetType) {
						case AddTargetType.UniversalFunction:
							UniversalFunctions.View.ConfigurationForm.OpenForm(_addTargetFormUid, _addTargetItemUid, _addTargetColUid, _addTargetRowIndex);
							break;
						case AddTargetType.MultiButton:
							MultiButtonForm.OpenForm(_addTargetFormUid, _addTargetItemUid, _addTargetColUid, _addTargetRowIndex);
							break;
						default:
							// Any target type other than the two handled ones throws.
							throw new ArgumentOutOfRangeException();
					}
				}
			}
		}

		/// <summary>
		/// Records where a newly created entry should be written back, and arms the next list-form
		/// load.
		/// </summary>
		public static void ReadyForOpen(string addTargetFormUid,
										AddTargetType addTargetType,
										string addTargetItemUid,
										string addTargetColUid,
										int addTargetRowIndex) {
			_addTargetType = addTargetType;
			_addTargetFormUid = addTargetFormUid;
			_addTargetItemUid = addTargetItemUid;
			_addTargetColUid = addTargetColUid;
			_addTargetRowIndex = addTargetRowIndex;
			_chooseFromListWindowAboutToBeShown = true;
		}
	}
	#endregion
}
