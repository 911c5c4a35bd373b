using System;
using System.Runtime.InteropServices;
using SAPbouiCOM;

namespace SBO.UI
{
	/// <summary>
	/// A menu of the client: the add-on's own entries and headers, and the client's top menus and
	/// record menus (find, add, remove, duplicate) by their ids.
	/// </summary>
	public partial class B1MenuItem
	{
		public const string Find = "1281";
		public const string Add = "1282";
		public const string Remove = "1283";
		public const string Duplicate = "1287";

		/// <summary>
		/// The client's top menus.
		/// </summary>
		public static class TopmenuSections
		{
			public static B1MenuItem Files => GetMenuItem("512");
			public static B1MenuItem Edit => GetMenuItem("768");
			public static B1MenuItem Data => GetMenuItem("1280");
			public static B1MenuItem Tools => GetMenuItem("3328");
			public static B1MenuItem Modules => GetMenuItem("43520");
		}

		public MenuItem InnerMenuItem { get; private set; }

		public B1MenuItem(MenuItem innerMenuItem)
		{
			InnerMenuItem = innerMenuItem;
		}

		public string UID => InnerMenuItem.UID;

		public string String
		{
			get { return InnerMenuItem.String; }
			set { InnerMenuItem.String = value; }
		}

		public bool Enabled
		{
			get { return InnerMenuItem.Enabled; }
			set { InnerMenuItem.Enabled = value; }
		}

		public void Activate()
		{
			InnerMenuItem.Activate();
		}

		/// <summary>
		/// The sub menus; only a header (pop-up) has them, so on any other entry this throws.
		/// </summary>
		public Menus GetInnerSubMenus()
		{
			var subMenus = InnerMenuItem.SubMenus;
			if (subMenus == null)
				throw new MenuNullException();
			return subMenus;
		}

		public B1MenuItem AddMenuHeader(string menuUid, string title, int position, string image)
		{
			return CreateMenuItem(menuUid, title, image, position, BoMenuType.mt_POPUP, GetInnerSubMenus(), 0);
		}

		public B1MenuItem AddMenuHeader(string menuUid, string title, int position)
		{
			return AddMenuHeader(menuUid, title, position, string.Empty);
		}

		public B1MenuItem AddMenuHeader(string menuUid, string title)
		{
			return AddMenuHeader(menuUid, title, -1, string.Empty);
		}

		public B1MenuItem AddMenuItem(string menuUid, string title, int position, string image)
		{
			return CreateMenuItem(menuUid, title, image, position, BoMenuType.mt_STRING, GetInnerSubMenus(), 0);
		}

		public B1MenuItem AddMenuItem(string menuUid, string title, string image)
		{
			return AddMenuItem(menuUid, title, -1, image);
		}

		public B1MenuItem AddMenuItem(string menuUid, string title, int position)
		{
			return AddMenuItem(menuUid, title, position, null);
		}

		public B1MenuItem AddMenuItem(string menuUid, string title)
		{
			return AddMenuItem(menuUid, title, -1, null);
		}

		/// <summary>
		/// Adds the entry to the given menus. An entry left with the same id (from an earlier
		/// start) is removed and the entry added once more; attempt counts these tries.
		/// </summary>
		public static B1MenuItem CreateMenuItem(string menuUid, string title, string image, int position, BoMenuType type, Menus parentMenus, int attempt)
		{
			var creationParams = (MenuCreationParams)Connection.SboApplication.CreateObject(BoCreatableObjectType.cot_MenuCreationParams);
			creationParams.UniqueID = menuUid;
			creationParams.String = title ?? string.Empty;
			creationParams.Image = image ?? string.Empty;
			creationParams.Type = type;
			creationParams.Position = position;
			try
			{
				return new B1MenuItem(parentMenus.AddEx(creationParams));
			}
			catch (COMException)
			{
				if (attempt > 0 || !Connection.SboApplication.Menus.Exists(menuUid))
					throw;
				RemoveMenuItem(menuUid);
				return CreateMenuItem(menuUid, title, image, position, type, parentMenus, attempt + 1);
			}
		}

		public static B1MenuItem GetMenuItem(string menuUid)
		{
			return new B1MenuItem(Connection.SboApplication.Menus.Item(menuUid));
		}

		/// <summary>
		/// Removes the entry and its sub menus; an entry that does not exist is left alone.
		/// </summary>
		public static void RemoveMenuItem(string menuUid)
		{
			if (Connection.SboApplication.Menus.Exists(menuUid))
				Connection.SboApplication.Menus.RemoveEx(menuUid);
		}

		/// <summary>
		/// The client's entry that opens the window of a user table without object (under Tools,
		/// User-Defined Windows, "51200"; its text starts with the table's name); null when there is
		/// none.
		/// </summary>
		public static string GetMenuUidFromUserdefinedTable(string table)
		{
			if (!Connection.SboApplication.Menus.Exists("51200"))
				return null;
			foreach (MenuItem entry in GetMenuItem("51200").GetInnerSubMenus())
			{
				if (entry.String.StartsWith(table.TrimStart('@') + " "))
					return entry.UID;
			}
			return null;
		}

		public static void ActivateMenuItem(string menuUid)
		{
			Connection.SboApplication.ActivateMenuItem(menuUid);
		}
	}
}
