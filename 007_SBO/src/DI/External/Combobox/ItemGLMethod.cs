/*
 * A drop-down-only picker for three fixed G/L method codes, optionally headed by an "all" entry
 * keyed by AllValue. Fill loads the list and selects the first entry, SelectedItem returns the
 * chosen InnerItem, and GetBoGlMethods turns its one-letter key into the SAPbobsCOM enum value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SBO.DI.External.Combobox
{
	/// <summary>
	/// Summary description for ItemGlMethod.
	/// </summary>
	public class ItemGlMethod : System.Windows.Forms.UserControl
	{
		#region Controls
		private System.Windows.Forms.ComboBox _comboBox;
		#endregion

		#region Internal members
		private System.ComponentModel.Container _components = null;
		#endregion

		#region constructors & destructor
		public ItemGlMethod()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if( disposing && _components != null )
				_components.Dispose();
			base.Dispose( disposing );
		}

		#endregion


		#region Public

		/// <summary>
		/// Appends to any existing items without clearing, so call Clear before refilling; with
		/// includeAllOption the "all" entry sits at index 0 and becomes the default selection.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption) 
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- All G/L Methods -"));
			}
			_comboBox.Items.Add(new InnerItem("W", "Warehouse"));
			_comboBox.Items.Add(new InnerItem("C", "Item Group"));
			_comboBox.Items.Add(new InnerItem("L", "Item Level"));

			if (_comboBox.Items.Count > 0)
			{
				_comboBox.SelectedIndex = 0;
			}
		}
		
		public void Clear()
		{
			_comboBox.Items.Clear();
		}
		
		public InnerItem SelectedItem
			{
			get
			{
				// An empty list yields null; after Fill, index 0 is selected, so the cast gets an
				// item.
				if (_comboBox.Items.Count <= 0) return null;
				return (InnerItem)_comboBox.SelectedItem;
			}		
		}

		public string AllValue
		{
			get
			{
				return "-999"; 
			}
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._comboBox = new System.Windows.Forms.ComboBox();
			this.SuspendLayout();
			// 
			// comboBox
			// 
			this._comboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this._comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBox.Location = new System.Drawing.Point(0, 0);
			this._comboBox.Name = "_comboBox";
			this._comboBox.Size = new System.Drawing.Size(118, 21);
			this._comboBox.TabIndex = 0;
			// 
			// ItemGLMethod
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "ItemGLMethod";
			this.Size = new System.Drawing.Size(120, 24);
			this.ResumeLayout(false);

		}
		#endregion

		public class InnerItem
		{
			public string Key;
			public string Text;

			public InnerItem(string key, string text)
			{
				Key  = key;
				Text = text;
			}

			public override string ToString()
			{
				return Text;
			}

            public SAPbobsCOM.BoGLMethods GetBoGlMethods()
			{
				// Only W, C and L map to a method; the AllValue key "-999" or any other key
				// throws, so test the key before calling.
				switch (Key) {
				    case "W":
					    return SAPbobsCOM.BoGLMethods.glm_WH;
				    case "C":
					    return SAPbobsCOM.BoGLMethods.glm_ItemClass;
				    case "L":
					    return SAPbobsCOM.BoGLMethods.glm_ItemLevel;
				    default:
					    throw new System.Exception("\"- All GL Methods -\" is not a valid entry for this method for this method");
				}
			}

		}
	}
}
