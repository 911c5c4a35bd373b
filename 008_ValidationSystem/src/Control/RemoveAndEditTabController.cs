using System.Collections.Generic;
using System.Linq;
using SBO.DataAccess;
using SBO.DI;
using SBO.UI;
using SBO.UI.FormItems;
using ValidationSystem.View;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Removes or redefines a tab stored by AddTabController: its function and rule, and its
	/// items on the active window.
	/// </summary>
	public static class RemoveAndEditTabController
	{
		/// <summary>
		/// Whether the right-clicked item is such a tab (its folder).
		/// </summary>
		public static bool ShouldDisplayRightClick(string formType, B1Item item)
		{
			string itemUid = item == null ? null : item.UniqueID;
			return !string.IsNullOrEmpty(itemUid) && itemUid.StartsWith(AddTabController.TabPrefix) && itemUid.Substring(AddTabController.TabPrefix.Length).All(char.IsDigit)
				&& B1Form.ActiveForm != null && B1Form.ActiveForm.TypeEx == formType;
		}

		/// <summary>
		/// Removes the tab's function and the rules that run it on the active window's form type,
		/// and takes the tab and its items off the window.
		/// </summary>
		public static void RemoveTab(string tabUid)
		{
			B1Form form = B1Form.ActiveForm;
			var command = new DataLayerCommand("SELECT DISTINCT C.\"DocEntry\", C.\"U_BOY_NUP\" FROM \"@BOY_40_CONFIG\" C INNER JOIN \"" + AddTabController.FunctionLinesTable
				+ "\" L ON L.\"Code\" = C.\"U_BOY_NUP\" WHERE L.\"U_BOY_UID\" = @Uid AND C.\"U_BOY_FORM\" = @FormType");
			command.AddParameter("@Uid", tabUid);
			command.AddParameter("@FormType", form.TypeEx);
			var stored = new List<KeyValuePair<int, string>>();
			using (var reader = DataLayer.GetRecords(command, SBO.QueryParsingOptions.NoConversion))
			{
				foreach (var row in reader.Rows)
					stored.Add(new KeyValuePair<int, string>(row.GetValueAsInteger("DocEntry"), row.GetValueAsString("U_BOY_NUP")));
			}

			foreach (KeyValuePair<int, string> entry in stored)
			{
				var rule = new B1UserObjectDocument("BOY_40_CONFIG");
				rule.GetByKey(entry.Key);
				rule.Remove();
			}
			var items = new List<string> { tabUid };
			foreach (string code in stored.Select(s => s.Value).Distinct())
			{
				items.AddRange(UniversalFunctions.Control.ConfigurationController.GetConfiguration(code).ContentCreatorLines.Select(l => l.ItemUid));
				var function = new B1UserObjectMasterData(UniversalFunctions.Control.ConfigurationController.Udo);
				function.GetByKey(code);
				function.Remove();
			}
			ConfigurationController.Refresh();
			UniversalFunctions.Control.ConfigurationController.Refresh();
			SBO.AddonLogic.Addon.SetupEventFilter();

			foreach (string uid in form.Items.Select(i => i.UniqueID).Where(items.Contains).ToList())
				form.Items.Remove(uid);
		}

		/// <summary>
		/// Removes the tab and opens the tab editor for the window, whose new definition replaces
		/// the old one.
		/// </summary>
		public static void EditTab(string tabUid)
		{
			B1Form form = B1Form.ActiveForm;
			RemoveTab(tabUid);
			AddTabForm.OpenForm(form);
		}
	}
}
