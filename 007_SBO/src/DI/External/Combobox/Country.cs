using System;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SBO.DI.External.Combobox
{
	/// <summary>
	/// Summary description for Country.
	/// </summary>
	public class Country : System.Windows.Forms.UserControl
	{
		#region Controls
		private System.Windows.Forms.ComboBox _comboBox;
		#endregion

		#region Internal members
		private System.ComponentModel.Container _components = null;
		#endregion

		#region constructors & destructor
		public Country()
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
			this._comboBox.Size = new System.Drawing.Size(88, 21);
			this._comboBox.TabIndex = 64;
			// 
			// Country
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "Land";
			this.Size = new System.Drawing.Size(88, 24);
			this.ResumeLayout(false);
		}
		#endregion

		#region Public

		/// <summary>
		/// Appends to the current entries, so call Clear first before refilling. Keys here are the
		/// string country "code" values, unlike the integer keys of the group lists.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption) 
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- Alle Countries -"));
			}

			// With an empty list the loop adds nothing, and only the optional "all" entry remains.
			B1Recordset rs = B1Recordset.Lists.Countries;

            while (!rs.EoF)
            {
                string key = rs.GetValueAsString("code");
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

		/// <summary>
		/// Add new item to combobox
		/// </summary>
		/// <param name="key">Key</param>
		/// <param name="text">Text</param>
		public void Add(string key, string text)
		{
			// Entries added here also go into the shared static lookup table.
			_comboBox.Items.Add(new InnerItem(key, text));
		}

		public string AllValue
		{
			get
			{
				return "-999"; 
			}
		}

		#endregion


		/// <summary>
		/// Internal class for keeping a Key/Text pair for the comboBox
		/// </summary>
		public class InnerItem
		{
			public string Key;
			public string Text;

			/// <summary>
			/// This table is static, so it is shared by every Country control. Clear does not
			/// remove entries from it, and the first text stored for a key stays.
			/// </summary>
			public static System.Collections.Hashtable Values;

			static InnerItem()
			{
				Values = new System.Collections.Hashtable();
			}

			public InnerItem(string key, string text)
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
		public string GetTextFromKey(string key)
		{
			// Only keys already passed to an InnerItem can be looked up here.
			return InnerItem.Values[key].ToString();		
		}
	}
}
