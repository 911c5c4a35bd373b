/*
 * Offers a fixed drop-down of item planning methods, None and MRP, which can be headed by a
 * catch-all entry keyed "-999". The first entry is selected after filling. The selected InnerItem
 * turns its one-letter key into the SAP Business One DI API planning enum through
 * GetBoPlanningSystem. Items here keep no shared key-to-text table.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using SAPbobsCOM;

namespace SBO.DI.External.Combobox
{
	/// <summary> 
	/// Summary description for ItemPlanningMethod.
	/// </summary>
	public class ItemPlanningMethod : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox _comboBox;
		private readonly System.ComponentModel.Container _components;

		public ItemPlanningMethod()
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
			this._comboBox.Size = new System.Drawing.Size(120, 21);
			this._comboBox.TabIndex = 0;
			// 
			// ItemPlanningMethod
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "ItemPlanningMethod";
			this.Size = new System.Drawing.Size(120, 24);
			this.ResumeLayout(false);
		}
		#endregion



		#region Proprietær kode
		/// <summary>
		/// Appends without clearing first, so calling it twice lists None and MRP twice.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption)
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- All Planning Methods -"));
			}

			_comboBox.Items.Add(new InnerItem("N", "None"));
			_comboBox.Items.Add(new InnerItem("M", "MRP"));
			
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
		/// Null when the list is empty, so check for null before calling GetBoPlanningSystem on the
		/// result.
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

		/// <summary>
		/// Compare the selected Key with this value to detect the catch-all entry.
		/// </summary>
		public string AllValue { get { return "-999"; } }
		#endregion
		#region helpers

		public class InnerItem
		{
			public string Key = null;
			public string Text = null;

			public InnerItem(string key, string text)
			{
				Key = key;
				Text = text;
			}
			public override string ToString()
			{
				return Text;
			}
			/// <summary>
			/// Maps only the keys N and M. The catch-all key "-999", or any other key, throws, so a
			/// caller that offers the catch-all entry has to compare Key with AllValue first.
			/// </summary>
			public BoPlanningSystem GetBoPlanningSystem()
			{
				switch (Key)
				{
					case "N":
						return BoPlanningSystem.bop_None;
					case "M":
						return BoPlanningSystem.bop_MRP;
					default:
						throw new Exception("\"- All Planning Methods -\" is not a valid entry for this method");
				}
			}
		}
		#endregion

	}
}
