/*
 * Wraps a drop-down list of payment block reasons for a Windows Forms screen. Fill can put a
 * catch-all entry keyed -999 first. It then adds one item per row of the OPYB query, sorted by
 * block name, and selects the first item. Each item also records its key and text in a static
 * table that every instance of this control shares, and GetTextFromKey reads that table. Clear
 * empties only this control's list, so the table keeps entries from earlier fills.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using SAPbouiCOM;
using SAPbobsCOM;

namespace SBO.DI.External.Combobox
{
	/// <summary> 
	/// Summary description for BpPaymentBlockReason.
	/// </summary>
	public class BpPaymentBlockReason : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox _comboBox;
		private readonly System.ComponentModel.Container _components;
		public const int ALL_VALUE = -999;
		
		public BpPaymentBlockReason()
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
			this._comboBox.Size = new System.Drawing.Size(112, 21);
			this._comboBox.TabIndex = 64;
			// 
			// BpPaymentBlockReason
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "Kundegruppe";
			this.Size = new System.Drawing.Size(112, 24);
			this.ResumeLayout(false);
		}
		#endregion



		#region Proprietær kode
		/// <summary>
		/// Appends to the current list without clearing it first, so a second call without Clear
		/// adds a second copy of every entry.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption)
			{
				// The catch-all item is built like any other, so -999 also enters the shared
				// key-to-text table.
				_comboBox.Items.Add(new InnerItem(ALL_VALUE, "- All payment block reasons -"));
			}
			
			B1Recordset blockReasons = new B1Recordset("SELECT AbsEntry AS code, PayBlock AS name FROM OPYB ORDER BY PayBlock", QueryParsingOptions.Default);
			while (!blockReasons.EoF)
			{
				int blockReasonId = blockReasons.GetValueAsInteger("code");
				string blockReasonText = blockReasons.GetValueAsString("name");
				_comboBox.Items.Add(new InnerItem(blockReasonId, blockReasonText));
				blockReasons.MoveNext();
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

		/// <summary>
		/// Returns null when the list is empty; otherwise returns the selected item, which is null
		/// if no index is selected.
		/// </summary>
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

		public void Add(int key, string text)
		{
			_comboBox.Items.Add(new InnerItem(key, text));
		}

		/// <summary>
		/// Reads the shared table, not this control's items. For a key that no instance has ever
		/// added, the Hashtable gives null, and ToString then throws NullReferenceException.
		/// </summary>
		public string GetTextFromKey(int key)
		{
			return InnerItem.Values[key].ToString();
		}

		#endregion
		#region helpers

		public class InnerItem
		{
			public int Key;
			public string Text;

			public static Hashtable Values = new Hashtable();
			public InnerItem(int key, string text)
			{
				this.Key = key;
				this.Text = text;

				// The first text seen for a key is kept; a later item with the same key but
				// different text leaves the table unchanged.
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
