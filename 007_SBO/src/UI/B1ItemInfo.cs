/*
 * Resolves the alias of an item or column from a form's resource info. The constructors take an
 * existing B1FormInfo, or a form type that starts a new lookup.
 */
namespace SBO.UI
{
	public class B1ItemInfo
	{
		public string Alias { get; private set; }

		public B1ItemInfo(B1FormInfo forminfo, string itemUid, string columnUid)
		{
			var info = forminfo.GetItemInfo(itemUid, columnUid);
			Alias = info.Alias;
		}

		public B1ItemInfo(string formType, string itemUid, string columnUid)
		{
			var forminfo = new B1FormInfo(formType);
			var info = forminfo.GetItemInfo(itemUid, columnUid);
			Alias = info.Alias;
		}

		public B1ItemInfo(B1FormInfo formInfo, string itemUid)
		{
			var info = formInfo.GetItemInfo(itemUid, "-1");
			Alias = info.Alias;
		}

		/// <summary>
		/// Without a column uid, "-1" is passed, the same value as B1FormInfo.GetItemInfo(itemUid).
		/// </summary>
		public B1ItemInfo(string formType, string itemUid)
		{
			var forminfo = new B1FormInfo(formType);
			var info = forminfo.GetItemInfo(itemUid, "-1");
			Alias = info.Alias;
		}
	}
}
