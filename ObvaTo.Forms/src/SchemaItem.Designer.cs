using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;

// ReSharper disable LoopCanBeConvertedToQuery

namespace ObvaTo.Forms
{
	[DesignTimeVisible(false)]
	public class SchemaItem : VspUserControl
	{
		private string FToolTip = string.Empty;
		private SchemaItemType FItemType = SchemaItemType.SimpleSymbol;
		private int FIDParam { get; set; }
		private int FChanelNumberParam { get; set; }
		private string FNameParam { get; set; }
		private int FIDParentItem = -1;
		private int FIDItem = -1;
		private int FIDItemDop = -1;
		private int FEquipID = -1;
		private int FEquipTypeID = -1;
		private int FEquipIdAsoi { get; set; }

		private int FColumnTbl = -1;
		private int FRowTbl = -1;
		private SchemaItemStatus FItemStatus;
		private bool FSelected = false;
		private bool FDisableSelected;
		private bool FEditMode;
		internal VspSymbolScheme FUzelSchema;
		private ParamMelvizaTypeEnum FTypeParamMelviza = ParamMelvizaTypeEnum.None;
		public MeasureUnitInfo measureUnitForView;
		public DataTypeInfo dataType;

		private IContainer components;
		private BarAndDockingController barAndDockingController1;
		private BarManager barManager;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private BarButtonItem barItemBringToFront;
		private BarButtonItem barItemBringToBack;
		private BarButtonItem barItemMoveUp;
		private BarButtonItem barItemMoveDown;
		private BarButtonItem barItemMoveLeft;
		private BarButtonItem barItemMoveRight;
		private BarButtonItem barItemRestoreSize;
		private BarButtonItem barItemCut;
		private BarButtonItem barItemCopy;
		private BarButtonItem barItemPaste;
		private BarButtonItem barItemDelete;
		protected PopupMenu popupMenu;

        #region Properties

        public SchemaItemType ItemType
		{
			get { return FItemType; }
			set
			{
				if (FItemType != value)
				{
					FItemType = value;
					OnItemTypeChanged();
				}
			}
		}

		public bool Selected
		{
			get { return !DisableSelected && FSelected; }
			set
			{
				if (!DisableSelected)
				{
					if (FSelected != value)
					{
						FSelected = value;
						OnChanged();
					}
				}
				else
					FSelected = false;
			}
		}

		public bool DisableSelected
		{
			get { return FDisableSelected; }
			set { FDisableSelected = value; }
		}

		public SchemaItemStatus ItemStatus
		{
			get { return FItemStatus; }
			set
			{
				if (FItemStatus != value)
				{
					FItemStatus = value;
					OnItemStatusChanged();
				}
			}
		}

		public string ToolTip
		{
			get { return FToolTip; }
			set
			{
				if (FToolTip != value)
				{
					FToolTip = value;
					this.OnLocationChanged(null);
				}
			}
		}

		public bool EditMode
		{
			get { return FEditMode; }
			set
			{
				if (FEditMode != value)
				{
					FEditMode = value;
					OnItemEditModeChanged();
				}
			}
		}

		public int IDParam
		{
			get { return FIDParam; }
			set
			{
				if (FIDParam != value)
				{
					FIDParam = value;
					OnChanged();
				}
			}
		}

		public int ChanelNumberParam
		{
			get { return FChanelNumberParam; }
			set
			{
				if (FChanelNumberParam != value)
				{
					FChanelNumberParam = value;
					OnChanged();
				}
			}
		}

		public string NameParam
		{
			get { return FNameParam; }
			set
			{
				if (FNameParam != value)
				{
					FNameParam = value;
					OnChanged();
				}
			}
		}

		public int IDParentItem
		{
			get { return FIDParentItem; }
			set
			{
				if (FIDParentItem != value)
				{
					FIDParentItem = value;
					OnChanged();
				}
			}
		}

		public int IDItem
		{
			get { return FIDItem; }
			set
			{
				FIDItem = value;
				if (GetType() == typeof(SchemaItemSpreadsheet) ||
					GetType() == typeof(SchemaItemTbl) ||
					GetType() == typeof(SchemaItemDispatcherGraphTbl) ||
					GetType() == typeof(SchemaItemGrph) || GetType() == typeof(SchemaItemGroup))
						foreach (SchemaItem item in Controls.Cast<Control>().Where(it => (it) is SchemaItem).ToArray())
							item.IDParentItem = IDItem;
			}
		}

		private static int FPointerCount;

		/// <summary>
		/// Order in which the elements were created (elements read from a scheme text are created
		/// in its order).
		/// </summary>
		public int Pointer { get; } = ++FPointerCount;

		public int IDItemDop
		{
			get { return FIDItemDop; }
			set { FIDItemDop = value; }
		}

		/// <summary>
		/// Id of the parent as read from the scheme text (a pasted or loaded container gets a new
		/// id, its elements still name the old one).
		/// </summary>
		public int IDParentItemDop
		{
			get { return FIDParentItem; }
		}

		/// <summary>
		/// Id the element is found by: for 1, the id its children name (the id read from the
		/// scheme text while it is loaded, else its id); any other value is itself a candidate id.
		/// </summary>
		public int GetIndex(int index)
		{
			if (index == 1)
				return FIDItemDop >= 0 ? FIDItemDop : FIDItem;
			return index;
		}

		public int EquipID
		{
			get { return FEquipID; }
			set { FEquipID = value; }
		}

		public int EquipIdAsoi
		{
			get { return FEquipIdAsoi; }
			set { FEquipIdAsoi = value; }
		}

		public int EquipTypeID
		{
			get { return FEquipTypeID; }
			set { FEquipTypeID = value; }
		}

		public int ColumnTbl
		{
			get { return FColumnTbl; }
			set
			{
				if (FColumnTbl != value)
				{
					FColumnTbl = value;
					this.OnLocationChanged(null);
				}
			}
		}

		public int RowTbl
		{
			get { return FRowTbl; }
			set
			{
				if (FRowTbl != value)
				{
					FRowTbl = value;
					this.OnLocationChanged(null);
				}
			}
		}

		public ParamMelvizaTypeEnum TypeParamMelviza
		{
			get { return FTypeParamMelviza; }
			set
			{
				if (FTypeParamMelviza != value)
				{
					FTypeParamMelviza = value;
					this.OnLocationChanged(null);
				}
			}
		}

		#endregion

		public SchemaItem()
		{
			this.InitializeComponent();
			base.Visible = false;
			FIDParam = -1;
			FNameParam = "";
			FEquipIdAsoi = -1;
			FItemStatus = SchemaItemStatus.None;
			AutoSize = true;
			barItemMoveUp.Visibility = BarItemVisibility.Never;
			barItemMoveDown.Visibility = BarItemVisibility.Never;
			LookAndFeelComponents.Add(this.barManager);
		}

		#region Events

		protected virtual void OnItemTypeChanged() { }

		protected virtual void OnItemStatusChanged() { }

		protected virtual void OnItemEditModeChanged() { }

		protected virtual void OnChanged()
		{
			this.OnClick(null);
		}

		protected virtual void OnItemRotateChanged(int rotateVal)
		{
		}

		#endregion

		#region Event Handlers

		#region ContextMenu event handlers

		private void barItemBringToFront_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (FSelected)
				FUzelSchema.BringToFrontSchema();
			else
				this.BringToFront();
		}

		private void barItemBringToBack_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (FSelected)
				FUzelSchema.SendToBackSchema();
			else
				this.SendToBack();
		}

		private void barItemDelete_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (FSelected)
				FUzelSchema.RemoveSchema();
			else
				FUzelSchema.Remove(this, true);
		}
		
		public void SchemaItem_MouseClick(object sender, MouseEventArgs e)
        {
			if (e == null)
				return;
            if (e.Button == MouseButtons.Right && FEditMode)
			{
				barItemBringToFront.Enabled = true;
				barItemBringToBack.Enabled = true;
				barItemRestoreSize.Visibility = BarItemVisibility.Never;
				barItemMoveUp.Visibility = BarItemVisibility.Never;
				barItemMoveDown.Visibility = BarItemVisibility.Never;
				barItemMoveLeft.Visibility = BarItemVisibility.Never;
				barItemMoveRight.Visibility = BarItemVisibility.Never;
				barItemPaste.Visibility = BarItemVisibility.Never;

				if (sender == null || sender.GetType() == typeof(SchemaItemGrph) ||
					sender.GetType() == typeof(SchemaItemTbl) || 
					sender.GetType() == typeof(SchemaItemDispatcherGraphTbl) || 
					sender.GetType() == typeof(SchemaItemSpreadsheet) || 
					sender.GetType() == typeof(SchemaItemGroup))
					barItemPaste.Visibility = BarItemVisibility.Always;

				if (sender != null && sender.GetType() == typeof(SchemaItemLabelValue))
				{
					if (((SchemaItemLabelValue)sender).Parent is SchemaItemTbl | ((SchemaItemLabelValue)sender).Parent is SchemaItemSpreadsheet |
						((SchemaItemLabelValue)sender).Parent is SchemaItemGrph)
					{
						barItemBringToFront.Enabled = false;
						barItemBringToBack.Enabled = false;
						if (((SchemaItemLabelValue)sender).Parent is SchemaItemTbl || ((SchemaItemLabelValue)sender).Parent is SchemaItemSpreadsheet)
						{
							barItemMoveLeft.Visibility = BarItemVisibility.Always;
							barItemMoveRight.Visibility = BarItemVisibility.Always;
						}
					}
				}

				if (sender != null && sender is SchemaItemPict)
				{
					if (FUzelSchema.ItemsSchema.Where(it => it.Selected).ToArray().Length <= 1)
					{
						barItemRestoreSize.Visibility = BarItemVisibility.Always;
					}
				}

				if (this.Parent is SchemaItem)
					popupMenu.ShowPopup(Parent.PointToScreen(e.Location));
				else
					popupMenu.ShowPopup(this.PointToScreen(e.Location));
            }
        }

		private void barItemCut_ItemClick(object sender, ItemClickEventArgs e)
		{
			FUzelSchema.CutToClipboard(this);
		}

		private void barItemCopy_ItemClick(object sender, ItemClickEventArgs e)
		{
			FUzelSchema.CopyToClipboard(this);
		}

		private void barItemPaste_ItemClick(object sender, ItemClickEventArgs e)
		{
			Point location = new Point(-1, -1);
			FUzelSchema.PasteFromClipboard(this, location);
		}
        #endregion

        #endregion

        #region Methods
        private void barItemMoveUp_ItemClick(object sender, ItemClickEventArgs e)
        {
			this.MoveUp();
		}

		private void barItemMoveDown_ItemClick(object sender, ItemClickEventArgs e)
		{
			this.MoveDown();
		}

		public void MoveUp()
		{
			if (Parent is SchemaItemTbl || Parent is SchemaItemSpreadsheet || Parent is SchemaItemGrph)
			{
				if (ColumnTbl > 1)
				{
					SchemaItem[] i = FUzelSchema.ItemsSchema.Where(it => it.Parent == Parent && it.ColumnTbl == ColumnTbl - 1).ToArray();
					if (i.Length == 1)
					{
						i[0].ColumnTbl += 1;
						ColumnTbl -= 1;
					}
				}
			}
		}

		public void MoveDown()
		{
			if (Parent is SchemaItemTbl || Parent is SchemaItemSpreadsheet || Parent is SchemaItemGrph)
			{
				if (ColumnTbl < 128)
				{
					SchemaItem[] i = FUzelSchema.ItemsSchema.Where(it => it.Parent == Parent && it.ColumnTbl == ColumnTbl + 1).ToArray();
					if (i.Length == 1)
					{
						i[0].ColumnTbl -= 1;
						ColumnTbl += 1;
					}
				}
			}
		}

		private void barItemRestoreSize_ItemClick(object sender, ItemClickEventArgs e)
		{
            if (this is SchemaItemPict it)
                it.OriginalSize();
        }
		#endregion

		#region Component Designer generated code

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(SchemaItem));
			this.barAndDockingController1 = new BarAndDockingController(this.components);
			this.barManager = new BarManager(this.components);
			this.barDockControlTop = new BarDockControl();
			this.barDockControlBottom = new BarDockControl();
			this.barDockControlLeft = new BarDockControl();
			this.barDockControlRight = new BarDockControl();
			this.barItemBringToFront = new BarButtonItem();
			this.barItemBringToBack = new BarButtonItem();
			this.barItemMoveUp = new BarButtonItem();
			this.barItemMoveDown = new BarButtonItem();
			this.barItemMoveLeft = new BarButtonItem();
			this.barItemMoveRight = new BarButtonItem();
			this.barItemRestoreSize = new BarButtonItem();
			this.barItemCut = new BarButtonItem();
			this.barItemCopy = new BarButtonItem();
			this.barItemPaste = new BarButtonItem();
			this.barItemDelete = new BarButtonItem();
			this.popupMenu = new PopupMenu(this.components);
			((ISupportInitialize)(this.barAndDockingController1)).BeginInit();
			((ISupportInitialize)(this.barManager)).BeginInit();
			((ISupportInitialize)(this.popupMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.Controller = this.barAndDockingController1;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new BarItem[] {
			this.barItemBringToFront,
			this.barItemBringToBack,
			this.barItemMoveUp,
			this.barItemMoveDown,
			this.barItemMoveLeft,
			this.barItemMoveRight,
			this.barItemRestoreSize,
			this.barItemCut,
			this.barItemCopy,
			this.barItemPaste,
			this.barItemDelete});
			this.barManager.MaxItemId = 11;
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = DockStyle.Top;
			this.barDockControlTop.Location = new Point(0, 0);
			this.barDockControlTop.Manager = this.barManager;
			this.barDockControlTop.Size = new Size(150, 0);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = DockStyle.Bottom;
			this.barDockControlBottom.Location = new Point(0, 150);
			this.barDockControlBottom.Manager = this.barManager;
			this.barDockControlBottom.Size = new Size(150, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = DockStyle.Left;
			this.barDockControlLeft.Location = new Point(0, 0);
			this.barDockControlLeft.Manager = this.barManager;
			this.barDockControlLeft.Size = new Size(0, 150);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = DockStyle.Right;
			this.barDockControlRight.Location = new Point(150, 0);
			this.barDockControlRight.Manager = this.barManager;
			this.barDockControlRight.Size = new Size(0, 150);
			// 
			// barItemBringToFront
			// 
			this.barItemBringToFront.AccessibleName = "ContextMenuItemBringToFront";
			this.barItemBringToFront.Alignment = BarItemLinkAlignment.Left;
			this.barItemBringToFront.Caption = "На передний план";
			this.barItemBringToFront.Hint = null;
			this.barItemBringToFront.Id = 0;
			this.barItemBringToFront.ImageOptions.Image = ((Image)(resources.GetObject("barItemBringToFront.ImageOptions.Image")));
			this.barItemBringToFront.Name = "barItemBringToFront";
			this.barItemBringToFront.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemBringToFront.ItemClick += new ItemClickEventHandler(this.barItemBringToFront_ItemClick);
			// 
			// barItemBringToBack
			// 
			this.barItemBringToBack.AccessibleName = "ContextMenuItemSendToBack";
			this.barItemBringToBack.Alignment = BarItemLinkAlignment.Left;
			this.barItemBringToBack.Caption = "На задний план";
			this.barItemBringToBack.Hint = null;
			this.barItemBringToBack.Id = 1;
			this.barItemBringToBack.ImageOptions.Image = ((Image)(resources.GetObject("barItemBringToBack.ImageOptions.Image")));
			this.barItemBringToBack.Name = "barItemBringToBack";
			this.barItemBringToBack.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemBringToBack.ItemClick += new ItemClickEventHandler(this.barItemBringToBack_ItemClick);
			// 
			// barItemMoveUp
			// 
			this.barItemMoveUp.AccessibleName = "ContextMenuMoveUp";
			this.barItemMoveUp.Alignment = BarItemLinkAlignment.Left;
			this.barItemMoveUp.Caption = "Переместить вверх";
			this.barItemMoveUp.Hint = null;
			this.barItemMoveUp.Id = 2;
			this.barItemMoveUp.ImageOptions.Image = ((Image)(resources.GetObject("barItemMoveUp.ImageOptions.Image")));
			this.barItemMoveUp.Name = "barItemMoveUp";
			this.barItemMoveUp.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemMoveUp.ItemClick += new ItemClickEventHandler(this.barItemMoveUp_ItemClick);
			// 
			// barItemMoveDown
			// 
			this.barItemMoveDown.AccessibleName = "ContextMenuMoveDown";
			this.barItemMoveDown.Alignment = BarItemLinkAlignment.Left;
			this.barItemMoveDown.Caption = "Переместить вниз";
			this.barItemMoveDown.Hint = null;
			this.barItemMoveDown.Id = 3;
			this.barItemMoveDown.ImageOptions.Image = ((Image)(resources.GetObject("barItemMoveDown.ImageOptions.Image")));
			this.barItemMoveDown.Name = "barItemMoveDown";
			this.barItemMoveDown.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemMoveDown.ItemClick += new ItemClickEventHandler(this.barItemMoveDown_ItemClick);
			// 
			// barItemMoveLeft
			// 
			this.barItemMoveLeft.AccessibleName = "ContextMenuMoveLeft";
			this.barItemMoveLeft.Alignment = BarItemLinkAlignment.Left;
			this.barItemMoveLeft.Caption = "Переместить влево";
			this.barItemMoveLeft.Hint = null;
			this.barItemMoveLeft.Id = 4;
			this.barItemMoveLeft.ImageOptions.Image = ((Image)(resources.GetObject("barItemMoveLeft.ImageOptions.Image")));
			this.barItemMoveLeft.Name = "barItemMoveLeft";
			this.barItemMoveLeft.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemMoveLeft.ItemClick += new ItemClickEventHandler(this.barItemMoveUp_ItemClick);
			// 
			// barItemMoveRight
			// 
			this.barItemMoveRight.AccessibleName = "ContextMenuMoveRight";
			this.barItemMoveRight.Alignment = BarItemLinkAlignment.Left;
			this.barItemMoveRight.Caption = "Переместить вправо";
			this.barItemMoveRight.Hint = null;
			this.barItemMoveRight.Id = 5;
			this.barItemMoveRight.ImageOptions.Image = ((Image)(resources.GetObject("barItemMoveRight.ImageOptions.Image")));
			this.barItemMoveRight.Name = "barItemMoveRight";
			this.barItemMoveRight.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemMoveRight.ItemClick += new ItemClickEventHandler(this.barItemMoveDown_ItemClick);
			// 
			// barItemRestoreSize
			// 
			this.barItemRestoreSize.AccessibleName = "ContextMenuItemOriginalSize";
			this.barItemRestoreSize.Alignment = BarItemLinkAlignment.Left;
			this.barItemRestoreSize.Caption = "Оригинальный размер";
			this.barItemRestoreSize.Hint = null;
			this.barItemRestoreSize.Id = 6;
			this.barItemRestoreSize.ImageOptions.Image = ((Image)(resources.GetObject("barItemRestoreSize.ImageOptions.Image")));
			this.barItemRestoreSize.Name = "barItemRestoreSize";
			this.barItemRestoreSize.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemRestoreSize.ItemClick += new ItemClickEventHandler(this.barItemRestoreSize_ItemClick);
			// 
			// barItemCut
			// 
			this.barItemCut.AccessibleName = "ContextMenuItemCut";
			this.barItemCut.Alignment = BarItemLinkAlignment.Left;
			this.barItemCut.Caption = "Вырезать";
			this.barItemCut.Hint = null;
			this.barItemCut.Id = 7;
			this.barItemCut.ImageOptions.Image = ((Image)(resources.GetObject("barItemCut.ImageOptions.Image")));
			this.barItemCut.Name = "barItemCut";
			this.barItemCut.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemCut.ItemClick += new ItemClickEventHandler(this.barItemCut_ItemClick);
			// 
			// barItemCopy
			// 
			this.barItemCopy.AccessibleName = "ContextMenuItemCopy";
			this.barItemCopy.Alignment = BarItemLinkAlignment.Left;
			this.barItemCopy.Caption = "Копировать";
			this.barItemCopy.Hint = null;
			this.barItemCopy.Id = 8;
			this.barItemCopy.ImageOptions.Image = ((Image)(resources.GetObject("barItemCopy.ImageOptions.Image")));
			this.barItemCopy.Name = "barItemCopy";
			this.barItemCopy.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemCopy.ItemClick += new ItemClickEventHandler(this.barItemCopy_ItemClick);
			// 
			// barItemPaste
			// 
			this.barItemPaste.AccessibleName = "ContextMenuItemPaste";
			this.barItemPaste.Alignment = BarItemLinkAlignment.Left;
			this.barItemPaste.Caption = "Вставить";
			this.barItemPaste.Hint = null;
			this.barItemPaste.Id = 9;
			this.barItemPaste.ImageOptions.Image = ((Image)(resources.GetObject("barItemPaste.ImageOptions.Image")));
			this.barItemPaste.Name = "barItemPaste";
			this.barItemPaste.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemPaste.ItemClick += new ItemClickEventHandler(this.barItemPaste_ItemClick);
			// 
			// barItemDelete
			// 
			this.barItemDelete.AccessibleName = "ContextMenuItemDelete";
			this.barItemDelete.Alignment = BarItemLinkAlignment.Left;
			this.barItemDelete.Caption = "Удалить";
			this.barItemDelete.Hint = null;
			this.barItemDelete.Id = 10;
			this.barItemDelete.ImageOptions.Image = ((Image)(resources.GetObject("barItemDelete.ImageOptions.Image")));
			this.barItemDelete.Name = "barItemDelete";
			this.barItemDelete.PaintStyle = BarItemPaintStyle.CaptionGlyph;
			this.barItemDelete.ItemClick += new ItemClickEventHandler(this.barItemDelete_ItemClick);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
			new LinkPersistInfo(this.barItemBringToFront, true),
			new LinkPersistInfo(this.barItemBringToBack),
			new LinkPersistInfo(this.barItemMoveUp, true),
			new LinkPersistInfo(this.barItemMoveDown),
			new LinkPersistInfo(this.barItemMoveLeft),
			new LinkPersistInfo(this.barItemMoveRight),
			new LinkPersistInfo(this.barItemRestoreSize, true),
			new LinkPersistInfo(this.barItemCut, true),
			new LinkPersistInfo(this.barItemCopy),
			new LinkPersistInfo(this.barItemPaste),
			new LinkPersistInfo(this.barItemDelete, true)});
			this.popupMenu.Manager = this.barManager;
			this.popupMenu.Name = "popupMenu";
			// 
			// SchemaItem
			// 
			this.Appearance.BackColor = Color.Transparent;
			this.Appearance.Options.UseBackColor = true;
			this.AutoScaleDimensions = new SizeF(96F, 96F);
			this.AutoScaleMode = AutoScaleMode.Dpi;
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "SchemaItem";
			this.MouseClick += new MouseEventHandler(this.SchemaItem_MouseClick);
			((ISupportInitialize)(this.barAndDockingController1)).EndInit();
			((ISupportInitialize)(this.barManager)).EndInit();
			((ISupportInitialize)(this.popupMenu)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
