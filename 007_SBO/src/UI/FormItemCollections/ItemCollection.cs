using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using SAPbouiCOM;
using SBO.UI.FormItems;

namespace SBO.UI.FormItemCollections
{
    /// <summary>
    /// The items of a form (all, or those of some item types), by unique id or index. Each access
    /// gives a fresh wrapper of the item's type (B1EditText for an edit field, …).
    /// </summary>
    public class ItemCollection : IEnumerable<B1Item>
    {
        /// <summary>
        /// Height of a one-line item, in pixels.
        /// </summary>
        public const int DefaultHeight = 14;
        /// <summary>
        /// Width of an item when the caller gives none, in pixels.
        /// </summary>
        public const int DefaultWidth = 80;
        /// <summary>
        /// Margin from the form's edge of the first item and of items placed at the bottom.
        /// </summary>
        public const int Margin = 5;

        private readonly BoFormItemTypes[] _types;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemCollection(B1Form form, params BoFormItemTypes[] types)
        {
            Form = form;
            _types = types;
        }

        protected B1Form Form { get; private set; }

        private bool IsOfType(SAPbouiCOM.Item item)
        {
            return _types.Length == 0 || _types.Contains(item.Type);
        }

        private List<SAPbouiCOM.Item> InnerItems()
        {
            return Form.InnerForm.Items.Cast<SAPbouiCOM.Item>().Where(IsOfType).ToList();
        }

        public int Count { get { return InnerItems().Count; } }

        public B1Item this[string uid] { get { return Wrap(GetInnerItem(uid), Form); } }

        public B1Item this[int index] { get { return Wrap(InnerItems()[index], Form); } }

        public bool Contains(string uid)
        {
            var item = Form.FindInnerItem(uid);
            return item != null && IsOfType(item);
        }

        public void Remove(string uid)
        {
            Form.InnerForm.Items.Remove(uid);
        }

        /// <summary>
        /// The client's item under the uid. On a client (system) form the client makes unknown
        /// items on demand, so they are not checked against the collection's types there.
        /// </summary>
        protected SAPbouiCOM.Item GetInnerItem(string uid)
        {
            var item = Form.InnerForm.Items.Item(uid);
            if (!IsOfType(item) && !Form.IsSystem)
                throw new ArgumentException(string.Format("Item {0} is of type {1}, not {2}", uid, item.Type, string.Join("/", _types)), "uid");
            return item;
        }

        /// <summary>
        /// The wrapper class that belongs to the item's type.
        /// </summary>
        public static B1Item Wrap(SAPbouiCOM.Item item, B1Form form)
        {
            switch (item.Type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT: return new B1EditText(item, form);
                case BoFormItemTypes.it_STATIC: return new B1StaticText(item, form);
                case BoFormItemTypes.it_BUTTON: return new B1Button(item, form);
                case BoFormItemTypes.it_BUTTON_COMBO: return new B1ButtonCombobox(item, form);
                case BoFormItemTypes.it_CHECK_BOX: return new B1CheckBox(item, form);
                case BoFormItemTypes.it_COMBO_BOX:
                case BoFormItemTypes.it_PANE_COMBO_BOX: return new B1ComboBox(item, form);
                case BoFormItemTypes.it_OPTION_BUTTON: return new B1OptionBtn(item, form);
                case BoFormItemTypes.it_FOLDER: return new B1Folder(item, form);
                case BoFormItemTypes.it_MATRIX: return new B1Matrix(item, form);
                case BoFormItemTypes.it_GRID: return new B1Grid(item, form);
                case BoFormItemTypes.it_RECTANGLE: return new B1Rectangle(item, form);
                case BoFormItemTypes.it_PICTURE: return new B1PictureBox(item, form);
                case BoFormItemTypes.it_LINKED_BUTTON: return new B1LinkedButton(item, form);
                default: return new B1Item(item, form);
            }
        }

        /// <summary>
        /// Adds an item at the form's top left corner, on one pane (0: every pane).
        /// </summary>
        protected SAPbouiCOM.Item AddInnerItem(string uid, BoFormItemTypes type, int pane, int width, int height)
        {
            var item = Form.InnerForm.Items.Add(uid, type);
            item.Left = Margin;
            item.Top = Margin;
            item.Width = width > 0 ? width : DefaultWidth;
            item.Height = height > 0 ? height : DefaultHeight;
            item.FromPane = pane;
            item.ToPane = pane;
            return item;
        }

        /// <summary>
        /// Binds a value item to a user data source (no table) or to a field of a DB data source.
        /// </summary>
        protected static void Bind(DataBind dataBind, string table, string alias)
        {
            if (string.IsNullOrEmpty(alias))
                return;
            dataBind.SetBound(true, table ?? string.Empty, alias);
        }

        public IEnumerator<B1Item> GetEnumerator()
        {
            return InnerItems().Select(i => Wrap(i, Form)).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// The items of the types a wrapper class covers, typed as that wrapper.
    /// </summary>
    public class ItemCollection<T> : ItemCollection, IEnumerable<T> where T : B1Item
    {
        private readonly Func<SAPbouiCOM.Item, B1Form, T> _create;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemCollection(B1Form form, Func<SAPbouiCOM.Item, B1Form, T> create, params BoFormItemTypes[] types) : base(form, types)
        {
            _create = create;
        }

        public new T this[string uid] { get { return _create(GetInnerItem(uid), Form); } }

        public new T this[int index] { get { return _create(base[index].InnerItem, Form); } }

        /// <summary>
        /// Wraps a newly added item as this collection's type.
        /// </summary>
        protected T Create(SAPbouiCOM.Item item)
        {
            return _create(item, Form);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<B1Item>)this).Select(i => _create(i.InnerItem, Form)).ToList().GetEnumerator();
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
