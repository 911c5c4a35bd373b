// Stand-in for the client's UI API (SAPbouiCOM): the menu tree (the client's own top menus and
// data menu entries, and what the add-on adds), menu items and their creation parameters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace SAPbouiCOM
{
    public class MenuCreationParams
    {
        public string UniqueID { get; set; } = string.Empty;
        public string String { get; set; } = string.Empty;
        public BoMenuType Type { get; set; } = BoMenuType.mt_STRING;
        /// <summary>Zero-based place among its siblings; -1 puts it last.</summary>
        public int Position { get; set; } = -1;
        public string Image { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }
    }

    /// <summary>
    /// The sub menus of a menu item (or the top menus). Item and Exists find a menu by UID anywhere
    /// in the tree; Add puts one under this item.
    /// </summary>
    public class Menus : IEnumerable
    {
        private readonly Application _application;
        private readonly Form _form;
        internal readonly List<MenuItem> List = new List<MenuItem>();

        internal Menus(Application application, MenuItem parent, Form form)
        {
            _application = application;
            Parent = parent;
            _form = form;
        }

        internal MenuItem Parent { get; }

        public int Count => List.Count;

        /// <summary>A menu by UID (searched in the whole tree) or by index among these.</summary>
        public MenuItem Item(object Index)
        {
            if (Index is int i)
                return i >= 0 && i < List.Count ? List[i] : throw Errors.Com("Menu - Invalid index (" + i + ")");
            var uid = Convert.ToString(Index, CultureInfo.InvariantCulture);
            return Root.Find(uid) ?? throw Errors.Com("Menu - Not found (" + uid + ")");
        }

        public bool Exists(string MenuUID) => Root.Find(MenuUID) != null;

        public MenuItem Add(string UniqueID, string String, BoMenuType Type, int Position)
        {
            return AddEx(new MenuCreationParams { UniqueID = UniqueID, String = String, Type = Type, Position = Position });
        }

        public MenuItem AddEx(MenuCreationParams oCreationPackage)
        {
            if (string.IsNullOrEmpty(oCreationPackage.UniqueID)) throw Errors.Com("Menu - Invalid unique ID");
            if (Root.Find(oCreationPackage.UniqueID) != null)
                throw Errors.Com("Menu - Already exists  [66000-68] (" + oCreationPackage.UniqueID + ")");
            var item = new MenuItem(_application, _form, oCreationPackage.UniqueID, oCreationPackage.Type)
            {
                String = oCreationPackage.String ?? string.Empty,
                Image = oCreationPackage.Image ?? string.Empty,
                Enabled = oCreationPackage.Enabled,
                Checked = oCreationPackage.Checked,
                ParentMenus = this
            };
            var position = oCreationPackage.Position;
            List.Insert(position < 0 || position > List.Count ? List.Count : position, item);
            return item;
        }

        /// <summary>Removes a menu (found anywhere in the tree) with its sub menus.</summary>
        public void RemoveEx(string MenuUID)
        {
            var item = Root.Find(MenuUID) ?? throw Errors.Com("Menu - Not found (" + MenuUID + ")");
            item.ParentMenus.List.Remove(item);
        }

        public void Remove(MenuItem oMenuItem) => RemoveEx(oMenuItem.UID);

        public IEnumerator GetEnumerator() => List.ToList().GetEnumerator();

        private Menus Root
        {
            get
            {
                var menus = this;
                while (menus.Parent != null) menus = menus.Parent.ParentMenus;
                return menus;
            }
        }

        internal MenuItem Find(string uid)
        {
            foreach (var item in List)
            {
                if (item.UID == uid) return item;
                var found = item.Children?.Find(uid);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class MenuItem
    {
        internal MenuItem(Application application, Form form, string uid, BoMenuType type)
        {
            UID = uid;
            Type = type;
            Children = type == BoMenuType.mt_POPUP ? new Menus(application, this, form) : null;
            Application = application;
        }

        internal Application Application { get; }
        internal Menus ParentMenus { get; set; }
        internal Menus Children { get; }

        public string UID { get; }
        public BoMenuType Type { get; }
        public string String { get; set; } = string.Empty;
        public string Image { get; set; } = string.Empty;
        public bool Enabled { get; set; } = true;
        public bool Checked { get; set; }

        /// <summary>The sub menus of a pop-up; null for a plain entry or a separator.</summary>
        public Menus SubMenus
        {
            get
            {
                if (UID == UserTableWindows.MenuUid) UserTableWindows.Refresh(this);
                return Children;
            }
        }

        /// <summary>Runs the menu as if the user chose it.</summary>
        public void Activate() => Application.User.Menu(UID);
    }
}
