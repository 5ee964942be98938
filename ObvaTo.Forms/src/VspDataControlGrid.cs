/*
 * Grid version of the data control. InitializeComponent builds a bar manager with a top command
 * bar, a hidden status bar, a popup menu with the same commands, a grid view and a print helper.
 * The constructor then hands each of these to the base class properties. Toolbar clicks, selection
 * and focus changes, keys, double clicks and context menu requests are all forwarded to base
 * methods. VspDataControlGridV2 adds a helper for adding menu images in code.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Табличный элемент данных: таблица (VspGridControl), панель команд (добавить, открыть,
	/// удалить, фильтр, выбрать), контекстное меню и печать; строки держит DataTable Table.
	/// </summary>
	public class VspDataControlGrid : VspDataControlGridBase
	{
		public VspDataControlGrid()
		{
			// Must run first, because the assignments below read the fields it creates.
			InitializeComponent();

			InternalGridControl = gridControl;
			GridView = gridView;
			BarManager = barManager;
			MenuBar = bar1;
			StatusBar = bar3;
			MenuPopup = popupMenu;
			ImagesMenu = imagesMenu;
			BarItemGet = butGet;
			BarItemNew = butNew;
			BarItemNewSub = butNewSub;
			BarItemOpen = butOpen;
			BarItemDelete = butDelete;
			BarItemFilter = butFilter;
			PrintHelper = vspPrintHelper1;
			Table = new DataTable();

			// Each button's Tag carries its action. The new-item submenu shares ItemNew with the
			// plain new button.
			butGet.Tag = VspDataControlAction.ActionItemGet;
			butNew.Tag = VspDataControlAction.ActionItemNew;
			butNewSub.Tag = VspDataControlAction.ActionItemNew;
			butOpen.Tag = VspDataControlAction.ActionItemOpen;
			butDelete.Tag = VspDataControlAction.ActionItemDelete;
			butFilter.Tag = VspDataControlAction.ActionFilter;

			// Панель команд следует оформлению элемента.
			LookAndFeelComponents.Add(barManager);
		}

		protected void BarMenuItemClick(object sender, ItemClickEventArgs e)
		{
			RaiseMenuItemClick(sender, e);
		}

		private void gridView_SelectionChanged(object sender, EventArgs e)
		{
			RaiseSelectionChanged();
		}

		/// <summary>
		/// The own menu is used for right-clicks on a row, for points outside the view, or when no
		/// hit info exists. Elsewhere, such as on column headers, the grid's standard menu is left
		/// alone.
		/// </summary>
		private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			// Меню строк заменяется своим; подписчики могут его отменить.
			if (e.HitInfo == null || e.HitInfo.InRow || !e.HitInfo.IsValid)
			{
				var popupArgs = new VspDataControlPopupShowingEventArgs();
				RaisePopupShowing(popupArgs);
				if (!popupArgs.Cancel)
					popupMenu.ShowPopup(gridControl.PointToScreen(e.Point));
				// The standard menu is suppressed in this branch even when a subscriber cancels,
				// so in that case no menu appears at all.
				e.Allow = false;
			}
		}

		private void gridControl_KeyDown(object sender, KeyEventArgs e)
		{
			DoKeyDown(sender, e);
		}

		private void gridControl_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			// Двойной щелчок по строке данных открывает объект.
			GridHitInfo hitInfo = gridView.CalcHitInfo(e.Location);
			// Only rows with a non-negative handle open an object, so group rows do not.
			if (hitInfo.InRow && hitInfo.RowHandle >= 0)
				RaiseAction(GetOpenAction());
		}

		/// <summary>
		/// Disposing the container also disposes the bar manager, image list, popup menu and print
		/// helper, which were created with it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.bar3 = new DevExpress.XtraBars.Bar();
			this.butGet = new DevExpress.XtraBars.BarButtonItem();
			this.butNew = new DevExpress.XtraBars.BarButtonItem();
			this.butNewSub = new DevExpress.XtraBars.BarSubItem();
			this.butOpen = new DevExpress.XtraBars.BarButtonItem();
			this.butDelete = new DevExpress.XtraBars.BarButtonItem();
			this.butFilter = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.imagesMenu = new DevExpress.Utils.ImageCollection(this.components);
			this.gridControl = new VspGridControl();
			this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
			this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			this.vspPrintHelper1 = new VspPrintHelper(this.components);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Controller = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] { this.bar1, this.bar3 });
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Images = this.imagesMenu;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { this.butGet, this.butNew, this.butNewSub, this.butOpen, this.butDelete, this.butFilter });
			this.barManager.StatusBar = this.bar3;
			// 
			// bar1
			// 
			this.bar1.BarName = "Сервис";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 0;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.butGet),
			new DevExpress.XtraBars.LinkPersistInfo(this.butNew),
			new DevExpress.XtraBars.LinkPersistInfo(this.butNewSub),
			new DevExpress.XtraBars.LinkPersistInfo(this.butOpen),
			new DevExpress.XtraBars.LinkPersistInfo(this.butDelete),
			new DevExpress.XtraBars.LinkPersistInfo(this.butFilter, true)});
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.Text = "Сервис";
			// 
			// bar3
			// 
			this.bar3.BarName = "Строка состояния";
			this.bar3.DockCol = 0;
			this.bar3.DockRow = 0;
			this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			this.bar3.OptionsBar.DrawDragBorder = false;
			this.bar3.OptionsBar.UseWholeRow = true;
			this.bar3.Text = "Строка состояния";
			this.bar3.Visible = false;
			// 
			// butGet
			// 
			this.butGet.Caption = BarItemCaptionGet;
			this.butGet.ImageOptions.ImageIndex = 6;
			this.butGet.Name = "butGet";
			this.butGet.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			this.butGet.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
			// 
			// butNew
			// 
			this.butNew.Caption = BarItemCaptionNew;
			this.butNew.ImageOptions.ImageIndex = 0;
			this.butNew.Name = "butNew";
			this.butNew.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
			// 
			// butNewSub
			// 
			this.butNewSub.Caption = BarItemCaptionNew;
			this.butNewSub.ImageOptions.ImageIndex = 0;
			this.butNewSub.Name = "butNewSub";
			this.butNewSub.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.butNewSub.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
			// 
			// butOpen
			// 
			this.butOpen.Caption = BarItemCaptionOpen;
			this.butOpen.ImageOptions.ImageIndex = 1;
			this.butOpen.Name = "butOpen";
			this.butOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
			// 
			// butDelete
			// 
			this.butDelete.Caption = BarItemCaptionDelete;
			this.butDelete.ImageOptions.ImageIndex = 2;
			this.butDelete.Name = "butDelete";
			this.butDelete.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
			// 
			// butFilter
			// 
			this.butFilter.Caption = BarItemCaptionFilter;
			this.butFilter.ImageOptions.ImageIndex = 4;
			this.butFilter.Name = "butFilter";
			this.butFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarMenuItemClick);
			// 
			// barDockControls
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Manager = this.barManager;
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Manager = this.barManager;
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Manager = this.barManager;
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Manager = this.barManager;
			// 
			// imagesMenu
			// 
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Item_Add_16x16, "Item_Add_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16, "Action_Refresh_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16");
			this.imagesMenu.AddImage(global::ObvaTo.Forms.Properties.Resources.Item_Get_16x16, "Item_Get_16x16");
			// 
			// gridControl
			// 
			this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridControl.MainView = this.gridView;
			this.gridControl.MenuManager = this.barManager;
			this.gridControl.Name = "gridControl";
			this.gridControl.TabIndex = 4;
			this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { this.gridView });
			this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridControl_KeyDown);
			this.gridControl.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.gridControl_MouseDoubleClick);
			// 
			// gridView
			// 
			this.gridView.GridControl = this.gridControl;
			this.gridView.Name = "gridView";
			this.gridView.OptionsBehavior.Editable = false;
			this.gridView.OptionsSelection.MultiSelect = true;
			this.gridView.OptionsView.ShowGroupPanel = false;
			this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler((s, e) => this.gridView_SelectionChanged(s, e));
			this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler((s, e) => this.gridView_SelectionChanged(s, e));
			this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.butGet),
			new DevExpress.XtraBars.LinkPersistInfo(this.butNew),
			new DevExpress.XtraBars.LinkPersistInfo(this.butNewSub),
			new DevExpress.XtraBars.LinkPersistInfo(this.butOpen),
			new DevExpress.XtraBars.LinkPersistInfo(this.butDelete),
			new DevExpress.XtraBars.LinkPersistInfo(this.butFilter, true)});
			this.popupMenu.Manager = this.barManager;
			this.popupMenu.Name = "popupMenu";
			// 
			// vspPrintHelper1
			// 
			this.vspPrintHelper1.Component = this.gridControl;
			// 
			// VspDataControlGrid
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.gridControl);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "VspDataControlGrid";
			this.Size = new System.Drawing.Size(440, 280);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.imagesMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.ComponentModel.IContainer components;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.Bar bar3;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.Utils.ImageCollection imagesMenu;
		private DevExpress.XtraBars.BarButtonItem butGet;
		private DevExpress.XtraBars.BarButtonItem butNew;
		private DevExpress.XtraBars.BarSubItem butNewSub;
		private DevExpress.XtraBars.BarButtonItem butOpen;
		private DevExpress.XtraBars.BarButtonItem butDelete;
		private DevExpress.XtraBars.BarButtonItem butFilter;
		private VspGridControl gridControl;
		private DevExpress.XtraGrid.Views.Grid.GridView gridView;
		private DevExpress.XtraBars.PopupMenu popupMenu;
		protected VspPrintHelper vspPrintHelper1;
	}

	/// <summary>
	/// Табличный элемент данных, который добавляет команды в коде: AddImage возвращает индекс
	/// картинки в меню.
	/// </summary>
	public class VspDataControlGridV2 : VspDataControlGrid
	{
		/// <summary>
		/// Appends the image and returns its index, which is the count minus one. For example,
		/// after the seven images from InitializeComponent, the first image added here gets index
		/// 7.
		/// </summary>
		protected int AddImage(Image image)
		{
			ImagesMenu.AddImage(image);
			return ImagesMenu.Images.Count - 1;
		}
	}
}
