/*
 * A drop-down-only picker for three fixed item valuation codes, optionally headed by an "all"
 * entry keyed by AllValue. Fill loads the entries and selects the first, SelectedItem returns the
 * chosen InnerItem, and GetBoInventorySystem converts its one-letter key into the SAPbobsCOM
 * inventory system value.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SBO.DI.External.Combobox
{
	/// <summary>
	/// Summary description for ItemValuationMethod.
	/// </summary>
	public class ItemValuationMethod : System.Windows.Forms.UserControl
	{
		#region Controls
		private System.Windows.Forms.ComboBox _comboBox;
		#endregion

		#region Internal members
		private System.ComponentModel.Container _components = null;
		#endregion

		#region constructors & destructor
		public ItemValuationMethod()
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
		/// Items are appended, not replaced, so a second Fill without Clear lists each method
		/// twice; when includeAllOption is true the "all" entry is first and preselected.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption) 
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- All Item Valueation Methods -"));
			}
			_comboBox.Items.Add(new InnerItem("A", "Moving Avarage"));
			_comboBox.Items.Add(new InnerItem("S", "Standard"));
			_comboBox.Items.Add(new InnerItem("F", "FIFO"));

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
				// Returns null when nothing is listed; once Fill has run, SelectedIndex is 0, so a
				// real item comes back.
				if (_comboBox.Items.Count <= 0) return null;
				return (InnerItem)_comboBox.SelectedItem;
			}		
		}

		/// <summary>
		/// The "all" key is a string here because InnerItem keys are strings; it matches none of A,
		/// S or F.
		/// </summary>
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
			this._comboBox.Size = new System.Drawing.Size(120, 21);
			this._comboBox.TabIndex = 0;
			// 
			// ItemValuationMethod
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "ItemValuationMethod";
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

			public SAPbobsCOM.BoInventorySystem GetBoInventorySystem() {
				// A, S and F are the only keys with a mapping; choosing the "all" entry, or any
				// other key, raises the exception instead of returning a value.
				switch (Key) {
				    case "A":
					    return SAPbobsCOM.BoInventorySystem.bis_MovingAverage;
				    case "S":
                        return SAPbobsCOM.BoInventorySystem.bis_Standard;
                    case "F":
                        return SAPbobsCOM.BoInventorySystem.bis_FIFO;
                    default:
                        throw new System.Exception("\"- All Item Valueation Methods -\" is not a valid entry for this method for this method");
				}
                
            }

		}
	}
}
