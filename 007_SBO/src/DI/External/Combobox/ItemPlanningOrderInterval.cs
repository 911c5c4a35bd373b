using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SBO.DI.External.Combobox
{
	/// <summary> 
	/// Summary description for ItemPlanningOrderInterval.
	/// </summary>
	public class ItemPlanningOrderInterval : System.Windows.Forms.UserControl
	{
		private System.Windows.Forms.ComboBox _comboBox;
		private readonly System.ComponentModel.Container _components;

		public ItemPlanningOrderInterval()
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
			// ItemPlanningOrderInterval
			// 
			this.Controls.Add(this._comboBox);
			this.Name = "Prisliste";
			this.Size = new System.Drawing.Size(128, 24);
			this.ResumeLayout(false);
		}
		#endregion



		#region Proprietær kode
		/// <summary>
		/// Appends without clearing, so calling Fill twice without Clear duplicates every entry.
		/// </summary>
		public void Fill(bool includeAllOption)
		{
			if (includeAllOption)
			{
				_comboBox.Items.Add(new InnerItem(AllValue, "- All Order Intervals -"));
			}
			
			var orderIntervals = B1Recordset.Lists.InventoryCycles;
			while (!orderIntervals.EoF)
			{
				int orderIntervalId = orderIntervals.GetValueAsInteger("code");
				string orderIntervalText = orderIntervals.GetValueAsString("name");
				_comboBox.Items.Add(new InnerItem(orderIntervalId, orderIntervalText));
				orderIntervals.MoveNext();
			}
			
			// Selects the first entry, the "all" entry when requested; with no rows and no "all"
			// entry nothing is selected.
			if (_comboBox.Items.Count > 0)
			{
				_comboBox.SelectedIndex = 0;
			}
		}

		public void Clear()
		{
			_comboBox.Items.Clear();
			// Also empties the key-to-text table shared by all instances; GetTextFromKey then
			// falls back to each control's own items.
			InnerItem.Values.Clear();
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

		public void Add(int key, string text)
		{
			_comboBox.Items.Add(new InnerItem(key, text));
		}

		public int AllValue { get { return -999; } }

		/// <summary>
		/// Throws NullReferenceException for a key not added since the last Clear and not listed in this control.
		/// </summary>
		public string GetTextFromKey(int key)
		{
			if (!InnerItem.Values.ContainsKey(key))
			{
				foreach (InnerItem item in _comboBox.Items)
				{
					if (item.Key == key)
						return item.Text;
				}
			}
			return InnerItem.Values[key].ToString();
		}
		#endregion
		#region helpers

		public class InnerItem
		{
			public int Key;
			public string Text;

			/// <summary>
			/// Static, so first text added for a key wins across all instances until any instance
			/// calls Clear.
			/// </summary>
			public static Hashtable Values = new Hashtable();
			public InnerItem(int key, string text)
			{
				this.Key = key;
				this.Text = text;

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
