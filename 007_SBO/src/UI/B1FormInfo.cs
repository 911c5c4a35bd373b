/*
 * Looks up a form type's resource info through the shared UI connection, keeps its title and type,
 * and fetches item info on demand.
 */
namespace SBO.UI
{
	/// <summary>
	/// Form Information
	/// </summary>
	public class B1FormInfo
	{
		public string Title { get; private set; }
		public string Type { get; private set; }

		public B1FormInfo(string formType)
		{
			var id = Connection.SboApplication.ResourceData.GetFormInfo(formType);
			Title = id.Title;
			Type = id.Type;
		}

		public SAPbouiCOM.ItemInfo GetItemInfo(string itemUid, string columnUid)
		{
			// Queries the resource data again on every call instead of reusing the lookup from the
			// constructor.
			return Connection.SboApplication.ResourceData.GetFormInfo(Type).GetItemInfo(itemUid, columnUid);
		}

		public SAPbouiCOM.ItemInfo GetItemInfo(string itemUid)
		{
			return GetItemInfo(itemUid, "-1");
		}
	}
}
