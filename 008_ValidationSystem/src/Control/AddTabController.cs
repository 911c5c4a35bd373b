using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SAPbouiCOM;
using SBO.UI;
using Shared.Model;
using UniversalFunctions.Functions.ContentCreator.Model;
using ValidationSystem.Model;
using FunctionConfiguration = UniversalFunctions.Model.Configuration;
using FunctionController = UniversalFunctions.Control.ConfigurationController;
using FunctionImport = UniversalFunctions.Control.ImportExportController;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Stores a tab with user-defined fields for a form type: a content creator function (part
	/// 014) with a folder after the window's last tab and, per chosen field, a caption and a field
	/// bound to the window's table; and a rule without condition that runs the function whenever a
	/// window of the form type opens.
	/// </summary>
	public static class AddTabController
	{
		public const string TabPrefix = "BOY_T";
		public const string ContentCreatorFunction = "00000004";
		public const string FunctionLinesTable = "@BOY_41_FUNC_L02";
		private const int LineHeight = 15;

		/// <summary>
		/// Stores the tab and returns the code of its function.
		/// </summary>
		public static string AddTab(AddTab addTab)
		{
			WindowData window = addTab.WindowData;
			string pane = addTab.ParentMaxPane.ToString(CultureInfo.InvariantCulture);
			string tabUid = TabPrefix + pane;
			int tabTop = B1Form.GetFormsOfType(window.FormType).Last().Items[window.LastTabUid].Top;
			var lines = new List<Dictionary<string, string>> { Line(tabUid, ItemType.Folder, addTab.Name, addTab.PlacementOfLeftTab, tabTop, 0, pane) };
			lines[0]["U_BOY_GW"] = window.LastTabUid;
			int top = addTab.TopPlacmentOfItems;
			for (int i = 0; i < addTab.Udfs.Count; i++, top += LineHeight)
			{
				string uid = tabUid + i.ToString(CultureInfo.InvariantCulture);
				Dictionary<string, string> caption = Line(uid + "L", ItemType.StaticText, addTab.Udfs[i].Description, window.StartLeft, top, window.StaticTextWidth, pane);
				caption["U_BOY_LT"] = uid + "E";
				Dictionary<string, string> field = Line(uid + "E", ItemType.EditText, addTab.Udfs[i].Description, window.StartLeft + window.StaticTextWidth, top, window.ItemWidth, pane);
				field["U_BOY_BTBL"] = window.Table;
				field["U_BOY_BFLD"] = "U_" + addTab.Udfs[i].Alias;
				lines.Add(caption);
				lines.Add(field);
			}

			string code = FunctionController.GetNextCode();
			FunctionConfiguration function = FunctionConfiguration.CreateEmptyInstance();
			function.Code = code;
			function.Tables["@BOY_41_FUNCTIONS"] = new List<Dictionary<string, string>> { new Dictionary<string, string> { { "Name", addTab.Name }, { "U_BOY_FUNC", ContentCreatorFunction } } };
			function.Tables[FunctionLinesTable] = lines;
			if (FunctionImport.ImportAll(new Dictionary<FunctionConfiguration, bool> { { function, false } }).Canceled)
				return code;

			ValidationConfig rule = ValidationConfig.CreateEmptyConfiguration();
			rule.Name = addTab.Name;
			rule.UserSetting = UserSetting.Include;
			rule.Trigger = new ValidationConfigTrigger(window.FormType, string.Empty, string.Empty, 0, string.Empty, ValidationFormMode.All, BoEventTypes.et_FORM_LOAD,
			                                           Validation3State.True, Validation3State.Ignore, Validation3State.Ignore, Validation3State.Ignore, Validation3State.Ignore, 0, 0);
			rule.NoCondition = new ValidationConfigNoCondition(code);
			ImportExportController.ImportAll(new List<ValidationConfig> { rule });
			SBO.AddonLogic.Addon.SetupEventFilter();
			return code;
		}

		/// <summary>
		/// A content creator line for an active item on the tab's pane, editable in every mode.
		/// </summary>
		private static Dictionary<string, string> Line(string uid, ItemType type, string description, int left, int top, int width, string pane)
		{
			return new Dictionary<string, string>
			{
				{ "U_BOY_ACT", "Y" }, { "U_BOY_UID", uid }, { "U_BOY_TYP", ((int)type).ToString(CultureInfo.InvariantCulture) }, { "U_BOY_DESC", description },
				{ "U_BOY_LFT", left.ToString(CultureInfo.InvariantCulture) }, { "U_BOY_TOP", top.ToString(CultureInfo.InvariantCulture) },
				{ "U_BOY_WDT", width.ToString(CultureInfo.InvariantCulture) }, { "U_BOY_FPN", pane }, { "U_BOY_TPN", pane },
				{ "U_BOY_EAD", "Y" }, { "U_BOY_EFI", "Y" }, { "U_BOY_EOK", "Y" }, { "U_BOY_AFM", "Y" }
			};
		}
	}
}
