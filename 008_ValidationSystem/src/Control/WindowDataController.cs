using System.Linq;
using SBO.UI;
using SBO.UI.FormItems;
using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Reads what a tab needs from an open window: its tabs (folders), its main table and where
	/// the tab area ends. A window takes tabs when it has tabs and a table to bind fields to.
	/// </summary>
	public static class WindowDataController
	{
		private const int StaticTextWidth = 120;
		private const int ItemWidth = 150;

		/// <summary>
		/// Whether an open window of the form type takes a tab of user-defined fields.
		/// </summary>
		public static bool IsActiveForForm(string formType)
		{
			return GetWindowData(formType) != null;
		}

		/// <summary>
		/// The newest open window of the form type, read as tab data; null when there is none or
		/// it has no tabs or no table.
		/// </summary>
		public static WindowData GetWindowData(string formType)
		{
			var form = B1Form.GetFormsOfType(formType).LastOrDefault();
			if (form == null || form.DBDatasources.Count == 0)
				return null;
			var folders = form.Items.Where(i => i.InnerItem.Type == SAPbouiCOM.BoFormItemTypes.it_FOLDER).OrderBy(i => i.Left).ToList();
			if (folders.Count == 0)
				return null;
			B1Item mainTab = folders.First();
			return new WindowData(formType, mainTab.UniqueID, folders.Last().UniqueID, form.DBDatasources[0].TableName,
				mainTab.Left, StaticTextWidth, ItemWidth, mainTab.Top + mainTab.Height);
		}
	}
}
