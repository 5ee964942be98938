/*
 * A WinForms user control that edits the display settings of a label-type schema item: font and
 * text colour, background colour, border flag, text alignment, tooltip text and a link to another
 * diagram. Assigning SchemaItem passes the item to the embedded general editor and calls FillData.
 * FillData copies the item's values into the controls while FSavingChanges is false, so the change
 * handlers ignore those updates. The font, colour, tooltip, border and alignment handlers each
 * push the item onto its schema's undo list, when it has a schema, and then write the new value
 * straight to the item. FillData also resets link fields to -1 and hides controls that do not
 * apply to spreadsheet, table and graph items. It runs again when the control becomes visible and
 * after a link is set or removed.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Implements ISchemaItemEditor through the SchemaItem property. The item must be a
	/// SchemaItemLabel or a type derived from it.
	/// </summary>
	public class SchemaItemEditorLabelTime : VspDataControl, ISchemaItemEditor
    {
        /// <summary> 
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip controller, because the controller was created with this
            // container, so disposing the container releases the controller as well.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemEditorLabelTime));
			this.groupBoxStil = new DevExpress.XtraEditors.GroupControl();
			this.colorEditBackColor = new DevExpress.XtraEditors.ColorEdit();
			this.CheckAllowBorder = new DevExpress.XtraEditors.CheckEdit();
			this.PanelBackColorText = new DevExpress.XtraEditors.LabelControl();
			this.ElemFontSample = new DevExpress.XtraEditors.LabelControl();
			this.VAlignText = new DevExpress.XtraEditors.LabelControl();
			this.ComboTextVAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.HAlignText = new DevExpress.XtraEditors.LabelControl();
			this.ComboTextHAlign = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.LinkSchemaNameText = new DevExpress.XtraEditors.LabelControl();
			this.LinkSchemaName = new DevExpress.XtraEditors.TextEdit();
			this.ToolTipText = new DevExpress.XtraEditors.LabelControl();
			this.EditToolTip = new DevExpress.XtraEditors.TextEdit();
			this.ElemFontDialog = new System.Windows.Forms.FontDialog();
			this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
			this.ButRemoveLinkSchemaName = new DevExpress.XtraEditors.SimpleButton();
			this.ButLinkSchemaName = new DevExpress.XtraEditors.SimpleButton();
			this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
			this.ElemSchemaItemEditor = new ObvaTo.Forms.SchemaItemEditor();
			((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).BeginInit();
			this.groupBoxStil.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.CheckAllowBorder.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextVAlign.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextHAlign.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.LinkSchemaName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.EditToolTip.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// groupBoxStil
			// 
			this.groupBoxStil.Controls.Add(this.colorEditBackColor);
			this.groupBoxStil.Controls.Add(this.CheckAllowBorder);
			this.groupBoxStil.Controls.Add(this.PanelBackColorText);
			this.groupBoxStil.Controls.Add(this.ElemFontSample);
			this.groupBoxStil.Controls.Add(this.VAlignText);
			this.groupBoxStil.Controls.Add(this.ComboTextVAlign);
			this.groupBoxStil.Controls.Add(this.HAlignText);
			this.groupBoxStil.Controls.Add(this.ComboTextHAlign);
			this.groupBoxStil.Location = new System.Drawing.Point(3, 89);
			this.groupBoxStil.Name = "groupBoxStil";
			this.groupBoxStil.Size = new System.Drawing.Size(355, 128);
			this.groupBoxStil.TabIndex = 1;
			this.groupBoxStil.Text = "Основной стиль";
			// 
			// colorEditBackColor
			// 
			this.colorEditBackColor.EditValue = System.Drawing.Color.Empty;
			this.colorEditBackColor.Location = new System.Drawing.Point(206, 29);
			this.colorEditBackColor.Name = "colorEditBackColor";
			this.colorEditBackColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.colorEditBackColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.colorEditBackColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
			this.colorEditBackColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
			this.colorEditBackColor.Size = new System.Drawing.Size(143, 20);
			this.colorEditBackColor.TabIndex = 2;
			this.colorEditBackColor.EditValueChanged += new System.EventHandler(this.colorEditBackColor_EditValueChanged);
			// 
			// CheckAllowBorder
			// 
			this.CheckAllowBorder.Location = new System.Drawing.Point(8, 51);
			this.CheckAllowBorder.Name = "CheckAllowBorder";
			this.CheckAllowBorder.Properties.AutoWidth = true;
			this.CheckAllowBorder.Properties.Caption = "Рамка";
			this.CheckAllowBorder.Size = new System.Drawing.Size(53, 20);
			this.CheckAllowBorder.TabIndex = 3;
			this.CheckAllowBorder.CheckedChanged += new System.EventHandler(this.CheckAllowBorder_CheckedChanged);
			// 
			// PanelBackColorText
			// 
			this.PanelBackColorText.Location = new System.Drawing.Point(167, 30);
			this.PanelBackColorText.Name = "PanelBackColorText";
			this.PanelBackColorText.Size = new System.Drawing.Size(24, 13);
			this.PanelBackColorText.TabIndex = 1;
			this.PanelBackColorText.Text = "Фон:";
			// 
			// ElemFontSample
			// 
			this.ElemFontSample.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
			this.ElemFontSample.Location = new System.Drawing.Point(8, 28);
			this.ElemFontSample.Name = "ElemFontSample";
			this.ElemFontSample.Size = new System.Drawing.Size(38, 15);
			this.ElemFontSample.TabIndex = 0;
			this.ElemFontSample.Text = "Шрифт";
			this.ElemFontSample.Click += new System.EventHandler(this.ElemFontSample_Click);
			// 
			// VAlignText
			// 
			this.VAlignText.Location = new System.Drawing.Point(8, 104);
			this.VAlignText.Name = "VAlignText";
			this.VAlignText.Size = new System.Drawing.Size(150, 13);
			this.VAlignText.TabIndex = 6;
			this.VAlignText.Text = "Выравнивание по вертикали:";
			// 
			// ComboTextVAlign
			// 
			this.ComboTextVAlign.Location = new System.Drawing.Point(182, 101);
			this.ComboTextVAlign.Name = "ComboTextVAlign";
			this.ComboTextVAlign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ComboTextVAlign.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сверху", 0, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("По центру", 1, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Снизу", 2, -1)});
			this.ComboTextVAlign.Size = new System.Drawing.Size(168, 20);
			this.ComboTextVAlign.TabIndex = 7;
			this.ComboTextVAlign.SelectedIndexChanged += new System.EventHandler(this.ComboTextAlign_SelectedIndexChanged);
			// 
			// HAlignText
			// 
			this.HAlignText.Location = new System.Drawing.Point(8, 80);
			this.HAlignText.Name = "HAlignText";
			this.HAlignText.Size = new System.Drawing.Size(160, 13);
			this.HAlignText.TabIndex = 4;
			this.HAlignText.Text = "Выравнивание по горизонтали:";
			// 
			// ComboTextHAlign
			// 
			this.ComboTextHAlign.Location = new System.Drawing.Point(182, 77);
			this.ComboTextHAlign.Name = "ComboTextHAlign";
			this.ComboTextHAlign.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.ComboTextHAlign.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Слева", 0, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("По центру", 1, -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Справа", 2, -1)});
			this.ComboTextHAlign.Size = new System.Drawing.Size(168, 20);
			this.ComboTextHAlign.TabIndex = 5;
			this.ComboTextHAlign.SelectedIndexChanged += new System.EventHandler(this.ComboTextAlign_SelectedIndexChanged);
			// 
			// LinkSchemaNameText
			// 
			this.LinkSchemaNameText.Location = new System.Drawing.Point(8, 52);
			this.LinkSchemaNameText.Name = "LinkSchemaNameText";
			this.LinkSchemaNameText.Size = new System.Drawing.Size(95, 13);
			this.LinkSchemaNameText.TabIndex = 4;
			this.LinkSchemaNameText.Text = "Переход на схему:";
			// 
			// LinkSchemaName
			// 
			this.LinkSchemaName.Location = new System.Drawing.Point(5, 68);
			this.LinkSchemaName.Name = "LinkSchemaName";
			this.LinkSchemaName.Properties.ReadOnly = true;
			this.LinkSchemaName.Size = new System.Drawing.Size(288, 20);
			this.LinkSchemaName.TabIndex = 5;
			this.LinkSchemaName.MouseEnter += new System.EventHandler(this.LinkSchemaName_MouseEnter);
			this.LinkSchemaName.MouseLeave += new System.EventHandler(this.LinkSchemaName_MouseLeave);
			// 
			// ToolTipText
			// 
			this.ToolTipText.Appearance.ForeColor = System.Drawing.SystemColors.ControlText;
			this.ToolTipText.Appearance.Options.UseForeColor = true;
			this.ToolTipText.Location = new System.Drawing.Point(8, 29);
			this.ToolTipText.Name = "ToolTipText";
			this.ToolTipText.Size = new System.Drawing.Size(58, 13);
			this.ToolTipText.TabIndex = 0;
			this.ToolTipText.Text = "Подсказка:";
			// 
			// EditToolTip
			// 
			this.EditToolTip.Location = new System.Drawing.Point(75, 26);
			this.EditToolTip.Name = "EditToolTip";
			this.EditToolTip.Properties.MaxLength = 255;
			this.EditToolTip.Size = new System.Drawing.Size(274, 20);
			this.EditToolTip.TabIndex = 1;
			this.EditToolTip.TextChanged += new System.EventHandler(this.EditToolTip_TextChanged);
			this.EditToolTip.MouseEnter += new System.EventHandler(this.EditToolTip_MouseEnter);
			this.EditToolTip.MouseLeave += new System.EventHandler(this.EditToolTip_MouseLeave);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.ButRemoveLinkSchemaName);
			this.groupBox1.Controls.Add(this.ButLinkSchemaName);
			this.groupBox1.Controls.Add(this.LinkSchemaNameText);
			this.groupBox1.Controls.Add(this.EditToolTip);
			this.groupBox1.Controls.Add(this.ToolTipText);
			this.groupBox1.Controls.Add(this.LinkSchemaName);
			this.groupBox1.Location = new System.Drawing.Point(3, 223);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(355, 93);
			this.groupBox1.TabIndex = 2;
			this.groupBox1.Text = "Основные параметры";
			// 
			// ButRemoveLinkSchemaName
			// 
			this.ButRemoveLinkSchemaName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButRemoveLinkSchemaName.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButRemoveLinkSchemaName.ImageOptions.Image")));
			this.ButRemoveLinkSchemaName.Location = new System.Drawing.Point(326, 64);
			this.ButRemoveLinkSchemaName.Name = "ButRemoveLinkSchemaName";
			this.ButRemoveLinkSchemaName.Size = new System.Drawing.Size(23, 26);
			this.ButRemoveLinkSchemaName.TabIndex = 7;
			this.ButRemoveLinkSchemaName.Text = "...";
			this.ButRemoveLinkSchemaName.Click += new System.EventHandler(this.ButRemoveLinkSchemaName_Click);
			this.ButRemoveLinkSchemaName.MouseEnter += new System.EventHandler(this.ButRemoveLinkSchemaName_MouseEnter);
			this.ButRemoveLinkSchemaName.MouseLeave += new System.EventHandler(this.ButRemoveLinkSchemaName_MouseLeave);
			// 
			// ButLinkSchemaName
			// 
			this.ButLinkSchemaName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.ButLinkSchemaName.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("ButLinkSchemaName.ImageOptions.Image")));
			this.ButLinkSchemaName.Location = new System.Drawing.Point(297, 64);
			this.ButLinkSchemaName.Name = "ButLinkSchemaName";
			this.ButLinkSchemaName.Size = new System.Drawing.Size(23, 26);
			this.ButLinkSchemaName.TabIndex = 6;
			this.ButLinkSchemaName.Text = "...";
			this.ButLinkSchemaName.Click += new System.EventHandler(this.ButLinkSchemeSet_Click);
			this.ButLinkSchemaName.MouseEnter += new System.EventHandler(this.ButLinkSchemaName_MouseEnter);
			this.ButLinkSchemaName.MouseLeave += new System.EventHandler(this.ButLinkSchemaName_MouseLeave);
			// 
			// ElemSchemaItemEditor
			// 
			this.ElemSchemaItemEditor.Location = new System.Drawing.Point(2, 3);
			this.ElemSchemaItemEditor.Name = "ElemSchemaItemEditor";
			this.ElemSchemaItemEditor.SchemaItem = null;
			this.ElemSchemaItemEditor.Size = new System.Drawing.Size(356, 80);
			this.ElemSchemaItemEditor.TabIndex = 0;
			// 
			// SchemaItemEditorLabelTime
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.groupBoxStil);
			this.Controls.Add(this.ElemSchemaItemEditor);
			this.Name = "SchemaItemEditorLabelTime";
			this.Size = new System.Drawing.Size(362, 319);
			this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorLabel_VisibleChanged);
			((System.ComponentModel.ISupportInitialize)(this.groupBoxStil)).EndInit();
			this.groupBoxStil.ResumeLayout(false);
			this.groupBoxStil.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.colorEditBackColor.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.CheckAllowBorder.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextVAlign.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ComboTextHAlign.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.LinkSchemaName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.EditToolTip.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion
		/// <summary>
		/// The item being edited. It stays null until SchemaItem is set. The font, colour, tooltip,
		/// border and alignment handlers return early while it is null, and so does FillData.
		/// </summary>
		private SchemaItemLabel FSchemaItem;
		public SchemaItem SchemaItem
		{
			get { return FSchemaItem; }
			set
			{
                ElemSchemaItemEditor.SchemaItem = value;
				// The setter casts to SchemaItemLabel, so assigning any other SchemaItem type
				// throws InvalidCastException. The embedded editor receives the item before
				// FillData runs.
				FSchemaItem = (SchemaItemLabel)value;
				FillData();
			}
		}
		/// <summary>
		/// Set by the caller. The link button does nothing while this is null, and no other code
		/// here reads it.
		/// </summary>
		public VspSymbolScheme VspSymbolScheme;
		private DevExpress.XtraEditors.GroupControl groupBoxStil;
        private System.Windows.Forms.FontDialog ElemFontDialog;
		public DevExpress.XtraEditors.LabelControl ElemFontSample;
		private DevExpress.XtraEditors.LabelControl PanelBackColorText;
		private DevExpress.XtraEditors.LabelControl ToolTipText;		
		private SchemaItemEditor ElemSchemaItemEditor;				
		public DevExpress.XtraEditors.ImageComboBoxEdit ComboTextHAlign;
		public DevExpress.XtraEditors.LabelControl HAlignText;
		public DevExpress.XtraEditors.ImageComboBoxEdit ComboTextVAlign;
		public DevExpress.XtraEditors.LabelControl VAlignText;
		private DevExpress.XtraEditors.TextEdit EditToolTip;
		private DevExpress.XtraEditors.SimpleButton ButLinkSchemaName;
		private DevExpress.XtraEditors.LabelControl LinkSchemaNameText;
		public DevExpress.XtraEditors.TextEdit LinkSchemaName;
		private DevExpress.XtraEditors.GroupControl groupBox1;		
		/// <summary>
		/// Starts true, so handlers work as soon as an item is assigned. FillData lowers it only
		/// for the span of its control updates.
		/// </summary>
		private bool FSavingChanges = true;
		public DevExpress.XtraEditors.CheckEdit CheckAllowBorder;
		private DevExpress.XtraEditors.SimpleButton ButRemoveLinkSchemaName;
		public DevExpress.XtraEditors.ColorEdit colorEditBackColor;
		private DevExpress.Utils.ToolTipController toolTipController;

		public SchemaItemEditorLabelTime()
		{
			InitializeComponent();
		}

		protected override void OnLoadData()
		{
			// The unit of work is created only on the first load. FillData replaces it whenever an
			// item is shown.
			if (IsDataLoaded)
				return;
			Session = VspClient.Default.CreateUnitOfWork(true);
		}

		public void FillData()
		{
			if (FSchemaItem == null)
				return;
			// Each refill opens a new unit of work for the lookups below.
			Session = VspClient.Default.CreateUnitOfWork(true);
			// While this is false, every change handler that checks it returns early. The control
			// updates below then neither record undo entries nor write back to the item. It must
			// be set to true again at the end.
			FSavingChanges = false;
			// The Font object is kept in Tag so that the font dialog and the style rebuild can
			// read it back directly instead of parsing the sample text.
			ElemFontSample.Tag = FSchemaItem.StyleNormal.Font;
			ElemFontSample.ForeColor = FSchemaItem.StyleNormal.ForeColor;
			// Convert.ToInt32 rounds half to even, so a size of 10.5 shows as 10 and 11.5 shows as
			// 12.
			ElemFontSample.Text = FSchemaItem.StyleNormal.Font.Name + ", " + Convert.ToInt32(FSchemaItem.StyleNormal.Font.Size).ToString();
			EditToolTip.Text = FSchemaItem.ToolTip;
			// All alignment controls are shown first and then hidden below for item types that do
			// not use them. Without this, a control reused for a different item would keep the
			// hidden state from the earlier item.
			ComboTextHAlign.Visible = true;
			ComboTextVAlign.Visible = true;
			HAlignText.Visible = true;
			VAlignText.Visible = true;
			// Spreadsheet, table and graph items cannot link to another diagram or take text
			// alignment. Their link is cleared and those controls are hidden.
			if (FSchemaItem is SchemaItemSpreadsheet || FSchemaItem is SchemaItemTbl || FSchemaItem is SchemaItemGrph)
			{
				LinkSchemaNameText.Visible = false;
				LinkSchemaName.Visible = false;
				ButLinkSchemaName.Visible = false;
				ButRemoveLinkSchemaName.Visible = false;
				// The reset is written to the item itself, not only to the display.
				FSchemaItem.LinkSchema = -1;
				FSchemaItem.LinkEquip = -1;
				ComboTextHAlign.Visible = false;
				ComboTextVAlign.Visible = false;
				HAlignText.Visible = false;
				VAlignText.Visible = false;
			}
			// A negative value in either field counts as no link. Both are reset to -1 so that a
			// half-set link, such as LinkSchema 5 with LinkEquip -1, never survives.
			if (FSchemaItem.LinkSchema < 0 || FSchemaItem.LinkEquip < 0)
			{
				LinkSchemaName.Text = "";
				// The parent's FillData runs before the two fields are reset just below, so at
				// that point it still sees the item's original values.
				if (Parent is SchemaItemEditorLabelValue)
					(Parent as SchemaItemEditorLabelValue).FillData();
				FSchemaItem.LinkSchema = -1;
				FSchemaItem.LinkEquip = -1;
			}
			else
			{
				((DevExpress.Xpo.Session)Session).Query<ObvaTo.Data.SpDef.DbEquip>().Where(c => c.Id == FSchemaItem.LinkEquip).FirstOrDefault();
				// Only link type 1 is resolved to a scheme name. Any other type clears all three
				// link fields.
				if (FSchemaItem.LinkSchemaType == 1)
				{
					// FirstOrDefault returns null when no scheme has this id, and the name is then
					// not assigned.
					ObvaTo.Data.SpDef.DbSymbolScheme scheme = ((DevExpress.Xpo.Session)Session).Query<ObvaTo.Data.SpDef.DbSymbolScheme>().Where(c => c.Id == FSchemaItem.LinkSchema).FirstOrDefault();
					if (scheme != null)
						LinkSchemaName.Text = scheme.Name;
				}
				else
				{
					FSchemaItem.LinkSchemaType = -1;
					FSchemaItem.LinkSchema = -1;
					FSchemaItem.LinkEquip = -1;
				}
				if (Parent is SchemaItemEditorLabelValue)
					(Parent as SchemaItemEditorLabelValue).FillData();
			}
			// This is raised after the link fields are normalised, so listeners see the final -1
			// or resolved values.
			FSchemaItem.OnItemLinkSchemaChanged();
			// Setting EditValue raises colorEditBackColor_EditValueChanged, which returns at once
			// because FSavingChanges is false.
			colorEditBackColor.EditValue = FSchemaItem.StyleNormal.BackColor;
			// The border checkbox is hidden for spreadsheets and button values by the item's own
			// type, but for tables and graphs by the item's Parent. In other words, it is hidden
			// for items placed inside a table or a graph.
			if (FSchemaItem is SchemaItemSpreadsheet || FSchemaItem.Parent is SchemaItemTbl || FSchemaItem.Parent is SchemaItemGrph || FSchemaItem is SchemaItemButValue)
				CheckAllowBorder.Visible = false;
			else
				CheckAllowBorder.Visible = true;
			// Items inside a graph lose the alignment controls too. The check above only covered
			// items that are graphs themselves.
			if (FSchemaItem.Parent is SchemaItemGrph)
			{
				ComboTextHAlign.Visible = false;
				ComboTextVAlign.Visible = false;
				HAlignText.Visible = false;
				VAlignText.Visible = false;
			}
			CheckAllowBorder.Checked = FSchemaItem.AllowBorder;
			int vAlign = -1;
			int hAlign = -1;
			// The vertical index is the row and the horizontal index the column of the two combos.
			// For example, MiddleRight gives vAlign 1 and hAlign 2. Any other value leaves both at
			// -1 and the combos keep their previous selection.
			switch (FSchemaItem.TextAlign)
			{
				case ContentAlignment.TopLeft: vAlign = 0; hAlign = 0; break;
				case ContentAlignment.MiddleLeft: vAlign = 1; hAlign = 0; break;
				case ContentAlignment.BottomLeft: vAlign = 2; hAlign = 0; break;
				case ContentAlignment.TopCenter: vAlign = 0; hAlign = 1; break;
				case ContentAlignment.MiddleCenter: vAlign = 1; hAlign = 1; break;
				case ContentAlignment.BottomCenter: vAlign = 2; hAlign = 1; break;
				case ContentAlignment.TopRight: vAlign = 0; hAlign = 2; break;
				case ContentAlignment.MiddleRight: vAlign = 1; hAlign = 2; break;
				case ContentAlignment.BottomRight: vAlign = 2; hAlign = 2; break;
			}
			if (vAlign >= 0)
			{
				// GetItem takes an index. The designer added the items with values 0, 1 and 2 in
				// that order, so index and value are the same. The alignment handler relies on
				// this when it reads Value back.
				ComboTextVAlign.SelectedItem = ComboTextVAlign.Properties.Items.GetItem(vAlign);
				ComboTextHAlign.SelectedItem = ComboTextHAlign.Properties.Items.GetItem(hAlign);
			}
			// Edits made by the user are recorded and applied again from here on.
			FSavingChanges = true;
		}

		private void ElemFontSample_Click(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			// Tag holds the font set by FillData, or the one from the last accepted dialog, so the
			// dialog opens with the current font and colour.
			ElemFontDialog.Font = (Font)ElemFontSample.Tag;
			ElemFontDialog.Color = ElemFontSample.ForeColor;
			ElemFontDialog.ShowColor = true;
			if (ElemFontDialog.ShowDialog(this) == DialogResult.OK)
			{
				if (FSchemaItem.FUzelSchema != null)
				{
					// The item's state is pushed onto the undo list before the change is applied,
					// so undo returns to the value it had before. Nothing is recorded when the
					// item belongs to no schema.
					SchemaItem[] items = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
					FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, items);
				}
				ElemFontSample.Tag = ElemFontDialog.Font;
				ElemFontSample.ForeColor = ElemFontDialog.Color;
				ElemFontSample.Text = ElemFontDialog.Font.Name + ", " + Convert.ToInt32(ElemFontDialog.Font.Size).ToString();
				if (!FSavingChanges)
					return;
				// The style is replaced as a whole, combining the chosen font and colour with the
				// current background colour.
				FSchemaItem.StyleNormal = new ObvaTo.Data.SymbolSchema.SchemaItemStyle("StyleNormal", FSchemaItem, ElemFontSample.ForeColor, (Color)colorEditBackColor.EditValue, (Font)ElemFontSample.Tag);
			}
		}

		/// <summary>
		/// Fires on every background colour pick. The style is rebuilt rather than only its
		/// BackColor being changed.
		/// </summary>
		private void colorEditBackColor_EditValueChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				SchemaItem[] items = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, items);
			}
			// The style is rebuilt from the font sample's colour and font together with the new
			// background colour.
			FSchemaItem.StyleNormal = new ObvaTo.Data.SymbolSchema.SchemaItemStyle("StyleNormal", FSchemaItem, ElemFontSample.ForeColor, (Color)colorEditBackColor.EditValue, (Font)ElemFontSample.Tag);
		}

		private void SchemaItemEditorLabel_VisibleChanged(object sender, EventArgs e)
		{
			// The panel is refilled each time it becomes visible, so it shows changes made to the
			// item while it was hidden.
			if (Visible)
				FillData();
		}

		/// <summary>
		/// TextChanged fires for every edit, so each typed or deleted character adds its own undo
		/// entry before ToolTip is updated.
		/// </summary>
		private void EditToolTip_TextChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				SchemaItem[] items = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, items);
			}
			FSchemaItem.ToolTip = EditToolTip.Text;
		}

		private void CheckAllowBorder_CheckedChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				SchemaItem[] items = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, items);
			}
			FSchemaItem.AllowBorder = CheckAllowBorder.Checked;
		}

		/// <summary>
		/// Both alignment combos are wired to this handler, so a change in either combo rebuilds
		/// TextAlign from the pair. For example, vertical value 2 with horizontal value 0 gives
		/// BottomLeft.
		/// </summary>
		private void ComboTextAlign_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (FSchemaItem == null)
				return;
			if (!FSavingChanges)
				return;
			if (FSchemaItem.FUzelSchema != null)
			{
				SchemaItem[] items = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
				FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, items);
			}
			// Alignment is rebuilt from both combos together. If either has no selection, or a
			// value other than 0, 1 or 2, TextAlign stays unchanged.
			ImageComboBoxItem vItem = ComboTextVAlign.SelectedItem as ImageComboBoxItem;
			// The unboxing cast requires Value to be an int, which holds for the items the
			// designer added.
			int vAlign = vItem != null ? (int)vItem.Value : -1;
			ImageComboBoxItem hItem = ComboTextHAlign.SelectedItem as ImageComboBoxItem;
			int hAlign = hItem != null ? (int)hItem.Value : -1;
			switch (vAlign)
			{
				case 0:
					switch (hAlign)
					{
						case 0: FSchemaItem.TextAlign = ContentAlignment.TopLeft; break;
						case 1: FSchemaItem.TextAlign = ContentAlignment.TopCenter; break;
						case 2: FSchemaItem.TextAlign = ContentAlignment.TopRight; break;
					}
					break;
				case 1:
					switch (hAlign)
					{
						case 0: FSchemaItem.TextAlign = ContentAlignment.MiddleLeft; break;
						case 1: FSchemaItem.TextAlign = ContentAlignment.MiddleCenter; break;
						case 2: FSchemaItem.TextAlign = ContentAlignment.MiddleRight; break;
					}
					break;
				case 2:
					switch (hAlign)
					{
						case 0: FSchemaItem.TextAlign = ContentAlignment.BottomLeft; break;
						case 1: FSchemaItem.TextAlign = ContentAlignment.BottomCenter; break;
						case 2: FSchemaItem.TextAlign = ContentAlignment.BottomRight; break;
					}
					break;
			}
		}

		private void ButLinkSchemeSet_Click(object sender, EventArgs e)
		{
			// The link dialog opens only after the owning symbol scheme has been assigned.
			if (this.VspSymbolScheme == null)
				return;
			// The dialog is seeded with the item's current link type, scheme id and equipment id
			// before its FillData is called.
			FormLinkScheme form = new FormLinkScheme();
			form.SchemaItem = FSchemaItem;
			form.FItemEquipID = FSchemaItem.LinkEquip;
			form.FItemSymbolSchemeType = FSchemaItem.LinkSchemaType;
			form.FItemSymbolSchemeID = FSchemaItem.LinkSchema;
			form.FillData();
			try
			{
				// The item's link is changed only when the user confirms with OK. The dialog is
				// disposed on every path.
				if (form.ShowDialog(ParentForm) == DialogResult.OK)
				{
					// No undo entry is recorded for a link change, unlike the style and text
					// handlers. The FillData call afterwards checks the new values, and any link
					// type other than 1 resets all three fields to -1.
					FSchemaItem.LinkSchemaType = form.FItemSymbolSchemeType;
					FSchemaItem.LinkSchema = form.FItemSymbolSchemeID;
					FSchemaItem.LinkEquip = form.FItemEquipID;
					FSchemaItem.OnItemLinkSchemaChanged();
					FillData();
				}
			}
			finally
			{
				form.Dispose();
			}
		}

		private void ButRemoveLinkSchemaName_Click(object sender, EventArgs e)
		{
			// The value -1 in all three fields is the "no link" state that FillData expects.
			FSchemaItem.LinkSchemaType = -1;
			FSchemaItem.LinkSchema = -1;
			FSchemaItem.LinkEquip = -1;
			// FillData then rereads the -1 state, clears the displayed name and raises
			// OnItemLinkSchemaChanged a second time.
			FSchemaItem.OnItemLinkSchemaChanged();
			FillData();
		}

		private void LinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			// A hint is shown only for non-blank text. Otherwise any hint still open is hidden.
			if (!StringHelper.IsNullOrWhiteSpace(LinkSchemaName.Text))
			{
				toolTipController.ShowHint(LinkSchemaName.Text, new Point(MousePosition.X, MousePosition.Y));
				return;
			}
			toolTipController.HideHint();
		}

		/// <summary>
		/// One controller serves the hints for all four controls, so each MouseLeave handler hides
		/// whatever hint it is showing.
		/// </summary>
		private void LinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// Works like the link-name hint: hovering shows the full tooltip text, which can be up to
		/// 255 characters because of the editor's MaxLength.
		/// </summary>
		private void EditToolTip_MouseEnter(object sender, EventArgs e)
		{
			if (!StringHelper.IsNullOrWhiteSpace(EditToolTip.Text))
			{
				toolTipController.ShowHint(EditToolTip.Text, new Point(MousePosition.X, MousePosition.Y));
				return;
			}
			toolTipController.HideHint();
		}

		private void EditToolTip_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		/// <summary>
		/// The button hints are fixed captions and are shown whatever the item's link state.
		/// </summary>
		private void ButRemoveLinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			toolTipController.ShowHint("Удалить ссылку", new Point(MousePosition.X, MousePosition.Y));
		}

		private void ButRemoveLinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}

		private void ButLinkSchemaName_MouseEnter(object sender, EventArgs e)
		{
			toolTipController.ShowHint("Создать ссылку", new Point(MousePosition.X, MousePosition.Y));
		}

		private void ButLinkSchemaName_MouseLeave(object sender, EventArgs e)
		{
			toolTipController.HideHint();
		}
	}
}
