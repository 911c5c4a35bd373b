namespace SBO.UI
{
	/// <summary>
	/// Wraps a form's menu collection; every item created here goes in at the top level, since the
	/// last argument is always 0.
	/// </summary>
	public class B1FormMenu
	{
		private readonly SAPbouiCOM.Menus _innerMenu;

		public B1FormMenu(SAPbouiCOM.Menus innerMenu)
		{
			_innerMenu = innerMenu;
		}

		/// <summary>
		/// Adds a new header menu item.
		/// </summary>
		public B1MenuItem AddMenuHeader(string menuUid, string title, int position, string image)
		{
			// Header items are popups, so other menu items can be placed under them.
			return B1MenuItem.CreateMenuItem(menuUid, title, image, position,
			                                 SAPbouiCOM.BoMenuType.mt_POPUP, _innerMenu, 0);
		}

		/// <summary>
		/// Adds a new header menu item at the end of the form.
		/// </summary>
		public B1MenuItem AddMenuHeader(string menuUid, string title, string image)
		{
			// A position of -1 puts the item at the end.
			return AddMenuHeader(menuUid, title, -1, image);
		}

		/// <summary>
		/// Adds a new header menu item.
		/// </summary>
		public B1MenuItem AddMenuHeader(string menuUid, string title, int position)
		{
			// An empty image string means the header shows no image.
			return AddMenuHeader(menuUid, title, position, string.Empty);
		}

		/// <summary>
		/// Adds a new header menu item at the end of the form.
		/// </summary>
		public B1MenuItem AddMenuHeader(string menuUid, string title)
		{
			return AddMenuHeader(menuUid, title, -1, string.Empty);
		}

		/// <summary>
		/// Adds a new menu item.
		/// </summary>
		public B1MenuItem AddMenuItem(string menuUid, string title, int position)
		{
			// Plain string items never carry an image, so null is passed for it.
			return B1MenuItem.CreateMenuItem(menuUid, title, null, position,
			                                 SAPbouiCOM.BoMenuType.mt_STRING, _innerMenu, 0);
		}

		/// <summary>
		/// Adds a new menu item at the end of the form.
		/// </summary>
		public B1MenuItem AddMenuItem(string menuUid, string title)
		{
			return AddMenuItem(menuUid, title, -1);
		}

		/// <summary>
		/// Adds a new seperator menu item.
		/// </summary>
		public B1MenuItem AddSeperator(string menuUid, int position)
		{
			// Separators have neither a title nor an image.
			return B1MenuItem.CreateMenuItem(menuUid, null, null, position,
			                                 SAPbouiCOM.BoMenuType.mt_SEPERATOR, _innerMenu, 0);
		}

		/// <summary>
		/// Adds a new seperator menu item at the end of the form.
		/// </summary>
		public B1MenuItem AddSeperator(string menuUid)
		{
			return AddSeperator(menuUid, -1);
		}
	}
}
