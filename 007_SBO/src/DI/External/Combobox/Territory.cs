using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SBO.DI.External.Combobox
{
	/// <summary>
	/// Summary description for Territory.
	/// </summary>
	public class Territory : System.Windows.Forms.UserControl
	{
		#region Controls
		private System.Windows.Forms.ComboBox _comboBox;
		#endregion

		#region Internal members
		private System.ComponentModel.Container _components = null;
		#endregion

		public const int ALL_VALUE = -999;

		#region constructors & destructor
		public Territory()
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
			this._comboBox.Size = new System.Drawing.Size(128, 21);
			this._comboBox.TabIndex = 64;
			// 
			// Territory
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "Prisliste";
			this.Size = new System.Drawing.Size(128, 24);
			this.ResumeLayout(false);

		}
		#endregion

		#region Public
		
		/// <summary>
		/// Appends to the current entries, so call Clear first before refilling. Each row gives the
		/// integer "code" as key and "name" as text.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption) 
			{
				_comboBox.Items.Add(new InnerItem(ALL_VALUE, "- All Territories -"));
			}

			// With an empty list the loop adds nothing, and only the optional "all" entry remains.
			B1Recordset rs = B1Recordset.Lists.Territories;

            while (!rs.EoF)
            {
                int key = rs.GetValueAsInteger("code");
                string val = rs.GetValueAsString("name");
                _comboBox.Items.Add(new InnerItem(key, val));
                rs.MoveNext();
            }
			

			if (_comboBox.Items.Count > 0)
			{
				// Starts on the first entry, which is the "all" entry when one was requested.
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
				// Returns null while the list is empty.
				if (_comboBox.Items.Count <= 0) return null;
				return (InnerItem)_comboBox.SelectedItem;
			}		
		}

		#endregion

		/// <summary>
		/// Internal class for keeping a Key/Text pair for the comboBox
		/// </summary>
		public class InnerItem
		{
			public int Key;
			public string Text;

			/// <summary>
			/// This table is static, so it is shared by every Territory control. Clear does not
			/// remove entries from it, and for a duplicate key the first text stays.
			/// </summary>
			public static System.Collections.Hashtable Values;

			static InnerItem()
			{
				Values = new System.Collections.Hashtable();
			}

			public InnerItem(int key, string text)
			{
				Key  = key;
				Text = text;

				//Add to static HashTable, if the key don't already exist
				if(!Values.ContainsKey(key))
					Values.Add(key, text);
			}

			public override string ToString()
			{
				return Text;
			}
		}

		/// <summary>
		/// Get text for given key
		/// </summary>
		/// <param name="key">Key</param>
		/// <returns>returns text for given key</returns>
		public string GetTextFromKey(int key)
		{
			// Only keys already passed to an InnerItem can be looked up here.
			return InnerItem.Values[key].ToString();		
		}
	}
}
