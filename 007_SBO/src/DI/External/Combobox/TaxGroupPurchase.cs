/*
 * Fills a drop-down with purchase tax groups from B1Recordset.Lists.TaxGroupsEu, keyed by their
 * string code. A catch-all entry keyed "-999" can come first, and the first entry is selected
 * after filling. Each InnerItem created registers its code and text in a static table shared by
 * all instances of this control. GetTextFromKey can therefore name a code even after Clear, which
 * empties only the visible list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SAPbouiCOM;

namespace SBO.DI.External.Combobox
{
	/// <summary> 
	/// Summary description for TaxGroupPurchase.
	/// </summary>
	public class TaxGroupPurchase : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox _comboBox;
		private readonly System.ComponentModel.Container _components;

		public TaxGroupPurchase()
		{
			// This call is required by the Windows Form Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( _components != null )
					_components.Dispose();
			}
			base.Dispose( disposing );
		}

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
			// _comboBox
			// 
			this._comboBox.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right);
			this._comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._comboBox.Location = new System.Drawing.Point(0, 0);
			this._comboBox.Name = "_comboBox";
			this._comboBox.Size = new System.Drawing.Size(128, 21);
			this._comboBox.TabIndex = 64;
			// 
			// TaxGroupPurchase
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "Prisliste";
			this.Size = new System.Drawing.Size(128, 24);
			this.ResumeLayout(false);
		}
		#endregion



		#region Proprietær kode
		/// <summary>
		/// Appends to the current list, so call Clear before refilling to avoid duplicates.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption)
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- All Taxgroups -"));
			}
			
			var taxGroupRecords = B1Recordset.Lists.TaxGroupsEu;
			while (!taxGroupRecords.EoF)
			{
				string taxGroupId = taxGroupRecords.GetValueAsString("code");
				string taxGroupText = taxGroupRecords.GetValueAsString("name");
				_comboBox.Items.Add(new InnerItem(taxGroupId, taxGroupText));
				taxGroupRecords.MoveNext();
			}
			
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
				if (_comboBox.Items.Count <= 0)
				{
					return null;
				}
				else
				{
					return (InnerItem)_comboBox.SelectedItem;
				}
			}
		}

		/// <summary>
		/// Items added here also enter the shared key-to-text table.
		/// </summary>
		public void Add(string key, string text)
		{
			_comboBox.Items.Add(new InnerItem(key, text));
		}

		public string AllValue { get { return "-999"; } }

		/// <summary>
		/// Turns the number into its decimal text before the lookup, so 5 finds the code "5" but
		/// not "05". -999 returns the catch-all text once that entry has been created. A code that
		/// is not in the table gives null, and ToString then throws NullReferenceException.
		/// </summary>
		public string GetTextFromKey(int key)
		{
			return InnerItem.Values[key.ToString()].ToString();
		}
		#endregion
		#region helpers

		public class InnerItem
		{
			public string Key;
			public string Text;

			public static Hashtable Values = new Hashtable();
			public InnerItem(string key, string text) {
				this.Key = key;
				this.Text = text;
				
				// The first text registered for a code is kept; a later item with the same code
				// leaves the table unchanged.
				if (!Values.ContainsKey(key))
					Values.Add(key, text);
			}
			public override string ToString()
			{
				return Text;
			}
		}
		#endregion

	}
}
