/*
 * Shows a table item inside a docked symbol-scheme control, and opens a binary viewer when a value
 * item in the scheme is right-clicked. FillWindow creates the table item once, and only for the
 * Param view type. FillDataWindow and the resize handler do nothing until FItemTbl is set, so
 * calls made before FillWindow have no effect. Once set, they size the table to fill the scheme
 * below the date picker, and for Param they load real data. Closing the form notifies FMainSchema,
 * and the explicit IItemValueViewer members forward to the Form base.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using System;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
	public partial class ItemViewerTbl : VspForm, IItemValueViewer
	{
		public SchemaItem FSchemaItem;
		public SchemaItem FItemTbl;
		public VspFormSymbolSchemeViewer FMainSchema;
		public TypeParameterViewSymbolSchemeEnum FTypePrm;
		public int FId;
		private IItemValueViewer FIItemValueViewer;

		public SchemaItem SchemaItem
		{
			get { return FSchemaItem; }
			// Reloads only when a different item is assigned, so assigning the same item again
			// does not refresh the data.
			set
			{
				if (FSchemaItem != value)
				{
					FSchemaItem = value;
					FillDataWindow();
				}
			}
		}

        public bool ConvertMeasureUnits { get; set; }

        public ItemViewerTbl()
		{
			InitializeComponent();
			FillDataWindow();
			VspSymbolScheme.textBoxDateHome.Visible = false;
			VspSymbolScheme.textBoxDateEnd.Visible = false;
			VspSymbolScheme.dateTimePickerHome.Visible = false;
			VspSymbolScheme.dateTimePickerEnd.Visible = false;
			VspSymbolScheme.dateTimeText.Visible = false;
		}

		/// <summary>
		/// Ignores notifications from any sender other than the item currently shown.
		/// </summary>
		public void OnValuesChanged(object sender, EventArgs e)
		{
			if (sender is SchemaItem)
				if ((SchemaItem)sender == FSchemaItem)
					FillDataWindow();
		}

		public void FillWindow()
		{
			if (FItemTbl == null)
			{
				if (FTypePrm == TypeParameterViewSymbolSchemeEnum.Param)
				{
					FItemTbl = VspSymbolScheme.AddParamTbl(new Point(0, 0), null, null, null);
					((SchemaItemLabel)FItemTbl).ToolTip = "";
					((SchemaItemLabel)FItemTbl).DisableSelected = true;
				}

				VspSymbolScheme.AutoScroll = false;
				if (FItemTbl != null)
				{
					((SchemaItemTbl)FItemTbl).StyleNormal.ForeColor = Color.Black;
					((SchemaItemTbl)FItemTbl).StyleNormal.BackColor = VspSymbolScheme.BackColor;
				}
			}
			VspSymbolScheme.ParentFormWnd = this;
		}

		public void FillDataWindow()
		{
			if (FItemTbl == null)
				return;

			// This is an exact type match, so items of a type derived from SchemaItemTbl are not
			// laid out.
			if (FItemTbl.GetType() == typeof(SchemaItemTbl))
			{
				VspSymbolScheme.Dock = DockStyle.Fill;
				// The date picker is hidden, but its Bottom still sets the table's top. For
				// example, with a picker bottom of 27 and a scheme of 912x693, the table gets top
				// 30, width 907 and height 658.
				FItemTbl.Top = VspSymbolScheme.dateTimePickerHome.Bottom + 3;
				FItemTbl.Width = VspSymbolScheme.Width - 5;
				FItemTbl.Height = VspSymbolScheme.Height - FItemTbl.Top - 5;
				if (FTypePrm == TypeParameterViewSymbolSchemeEnum.Param)
				{
					((SchemaItemTbl)FItemTbl).startItemViewer = true;
					((SchemaItemTbl)FItemTbl).Tbl_LoadRealData();
				}
			}
		}

		/// <summary>
		/// Only the four value item types open a viewer. Any previous viewer is closed first, so
		/// this form tracks at most one. The item is assigned after Show.
		/// </summary>
		void VspSymbolScheme_RightClickItem(object sender, VspSymbolScheme.ItemChangedEventArgs e)
		{
			if (e == null)
				return;
			if (e.Item == null)
				return;
			if (e.Item.GetType() == typeof(SchemaItemLabelValue) || e.Item.GetType() == typeof(SchemaItemButValue) ||
				e.Item.GetType() == typeof(SchemaItemPictValue) || e.Item.GetType() == typeof(SchemaItemGrphObjValue))
			{
				_ = e.Item.ItemStatus;
				if (FIItemValueViewer != null)
					FIItemValueViewer.Close();
				FIItemValueViewer = new ItemViewerBinary();
				FIItemValueViewer.Show(this);
				FIItemValueViewer.SchemaItem = e.Item;
			}
		}

		private void ItemViewerTbl_Resize(object sender, EventArgs e)
		{
			if (FItemTbl == null)
				return;

			VspSymbolScheme.Dock = DockStyle.Fill;
			if (FItemTbl.GetType() == typeof(SchemaItemTbl))
			{
				FItemTbl.Top = VspSymbolScheme.dateTimePickerHome.Bottom + 3;
				FItemTbl.Width = VspSymbolScheme.Width - 5;
				FItemTbl.Height = VspSymbolScheme.Height - FItemTbl.Top - 5;
			}
		}

		/// <summary>
		/// Tells the owning scheme viewer that this child has closed; nothing happens when
		/// FMainSchema is null.
		/// </summary>
		private void ItemViewerTbl_FormClosed(object sender, FormClosedEventArgs e)
		{
			if (FMainSchema != null)
				FMainSchema.ChildFormClosed(this);
		}

		/// <summary>
		/// These explicit members let callers drive the form through IItemValueViewer.
		/// </summary>
		void IItemValueViewer.Show(IWin32Window owner)
		{
			base.Show(owner);
		}

		void IItemValueViewer.Activate()
		{
			base.Activate();
		}

		void IItemValueViewer.Close()
		{
			base.Close();
		}

		DialogResult IItemValueViewer.ShowDialog(IWin32Window owner)
		{
			return this.ShowDialog(owner);
		}

		event FormClosingEventHandler IItemValueViewer.FormClosing
		{
			add
			{
				this.FormClosing += value;
			}
			remove
			{
				this.FormClosing -= value;
			}
		}

		bool IItemValueViewer.IsDisposed
		{
			get { return base.IsDisposed; }
		}
	}
}
