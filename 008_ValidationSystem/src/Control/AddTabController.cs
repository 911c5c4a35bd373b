using System.Globalization;
using System.Linq;
using SBO.UI;
using SBO.UI.FormItems;
using ValidationSystem.Model;

namespace ValidationSystem.Control
{
	/// <summary>
	/// Puts a tab with user-defined fields on the open windows of a form type: a folder after
	/// the last tab, and under it one caption and one bound field per chosen field.
	/// </summary>
	public static class AddTabController
	{
		public const string TabPrefix = "BOY_40T";
		private const int LineHeight = 15;

		/// <summary>
		/// Adds the tab and returns the form type of the window that got it.
		/// </summary>
		public static string AddTab(AddTab addTab)
		{
			WindowData window = addTab.WindowData;
			string tabUid = TabPrefix + addTab.ParentMaxPane.ToString(CultureInfo.InvariantCulture);
			foreach (B1Form form in B1Form.GetFormsOfType(window.FormType).Where(f => !f.Items.Contains(tabUid)))
			{
				B1Folder folder = form.Folders.Add(tabUid, addTab.Name, addTab.ParentMaxPane, window.LastTabUid);
				folder.Left = addTab.PlacementOfLeftTab;
				folder.Top = form.Items[window.LastTabUid].Top;
				int top = addTab.TopPlacmentOfItems;
				for (int i = 0; i < addTab.Udfs.Count; i++, top += LineHeight)
				{
					string uid = tabUid + "_" + i.ToString(CultureInfo.InvariantCulture);
					B1StaticText caption = form.StaticTexts.AddToPane(addTab.ParentMaxPane, uid + "L", addTab.Udfs[i].Description, window.StaticTextWidth);
					caption.Move(window.StartLeft, top);
					B1EditText field = form.EditTexts.AddToPane(addTab.ParentMaxPane, uid, string.Empty, window.Table, "U_" + addTab.Udfs[i].Alias, window.ItemWidth);
					field.Move(window.StartLeft + window.StaticTextWidth, top);
				}
			}
			return window.FormType;
		}
	}
}
