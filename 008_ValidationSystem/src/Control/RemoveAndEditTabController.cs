using System.Linq;
using SBO.UI;
using SBO.UI.FormItems;
using ValidationSystem.View;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Removes or redefines a tab that AddTabController put on the active window.
	/// </summary>
	public static class RemoveAndEditTabController
	{
		/// <summary>
		/// Whether the right-clicked item is such a tab (its folder).
		/// </summary>
		public static bool ShouldDisplayRightClick(string formType, B1Item item)
		{
			string itemUid = item == null ? null : item.UniqueID;
			return !string.IsNullOrEmpty(itemUid) && itemUid.StartsWith(AddTabController.TabPrefix) && itemUid.IndexOf('_') < 0
				&& B1Form.ActiveForm != null && B1Form.ActiveForm.TypeEx == formType;
		}

		/// <summary>
		/// Removes the tab and its fields from the active window.
		/// </summary>
		public static void RemoveTab(string tabUid)
		{
			B1Form form = B1Form.ActiveForm;
			foreach (string uid in form.Items.Select(i => i.UniqueID).Where(u => u == tabUid || u.StartsWith(tabUid + "_")).ToList())
				form.Items.Remove(uid);
		}

		/// <summary>
		/// Takes the tab off the active window and opens the tab editor for it, whose new
		/// definition replaces the old one.
		/// </summary>
		public static void EditTab(string tabUid)
		{
			B1Form form = B1Form.ActiveForm;
			RemoveTab(tabUid);
			AddTabForm.OpenForm(form);
		}
	}
}
