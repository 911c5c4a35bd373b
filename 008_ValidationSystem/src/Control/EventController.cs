using System;
using System.Collections.Generic;
using System.Globalization;

using SAPbouiCOM;

namespace ValidationSystem.Control
{
	/// <summary>
	/// The events a rule can be triggered by, for the event combos and the feedback report.
	/// </summary>
	public static class EventController
	{
		private static readonly BoEventTypes[] Events =
		{
			BoEventTypes.et_ITEM_PRESSED, BoEventTypes.et_KEY_DOWN, BoEventTypes.et_GOT_FOCUS, BoEventTypes.et_LOST_FOCUS, BoEventTypes.et_COMBO_SELECT,
			BoEventTypes.et_CLICK, BoEventTypes.et_DOUBLE_CLICK, BoEventTypes.et_MATRIX_LINK_PRESSED, BoEventTypes.et_VALIDATE, BoEventTypes.et_FORM_LOAD,
			BoEventTypes.et_FORM_UNLOAD, BoEventTypes.et_FORM_CLOSE, BoEventTypes.et_FORM_RESIZE, BoEventTypes.et_FORM_KEY_DOWN, BoEventTypes.et_CHOOSE_FROM_LIST,
			BoEventTypes.et_MENU_CLICK, BoEventTypes.et_FORM_DATA_ADD, BoEventTypes.et_FORM_DATA_UPDATE, BoEventTypes.et_FORM_DATA_DELETE,
			BoEventTypes.et_FORM_DATA_LOAD, BoEventTypes.et_PICKER_CLICKED
		};

		/// <summary>
		/// Event number → name, ending with the start-up pseudo event 999.
		/// </summary>
		public static Dictionary<string, string> GetEventsAsValidValues()
		{
			var values = new Dictionary<string, string>();
			foreach (BoEventTypes eventType in Events)
			{
				values.Add(Convert.ToInt32(eventType).ToString(CultureInfo.InvariantCulture), eventType.ToString().Substring(3).Replace('_', ' '));
			}
			values.Add(TriggerController.StartupEventType.ToString(CultureInfo.InvariantCulture), "WhenSOLVABEXFinishedLoading");
			return values;
		}
	}
}
