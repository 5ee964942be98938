/*
 * Edits a schema item that shows a value taken from a temperature graph, framed by a start value,
 * start and end text and a separator. Setting SchemaItem hands the item to the embedded label
 * editor, and FillData then copies the item's fields into the controls. FillData runs again each
 * time the control becomes visible. The four text boxes and the value combo send edits back
 * through SaveChanges, while the two picker buttons write graph ids straight to the item. The
 * FSavingChanges flag stops this write-back while FillData is loading values into the controls.
 */
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Places the generic label editor at the top, with a formatting group and a graph-selection
    /// group below it, and implements ISchemaItemEditor for this item kind.
    /// </summary>
    public class SchemaItemEditorTempGraphLabelValue : VspUserControl, ISchemaItemEditor
    {
        /// <summary>
        /// Releases the designer container, which owns the tooltip controller created in
        /// InitializeComponent, before the base control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Код, автоматически создаваемый конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.EditSeparator = new DevExpress.XtraEditors.TextEdit();
            this.EditStartText = new DevExpress.XtraEditors.TextEdit();
            this.EditStartTextText = new DevExpress.XtraEditors.LabelControl();
            this.EditSeparatorText = new DevExpress.XtraEditors.LabelControl();
            this.FormatString = new DevExpress.XtraEditors.LabelControl();
            this.EditEndText = new DevExpress.XtraEditors.TextEdit();
            this.EditEndTextText = new DevExpress.XtraEditors.LabelControl();
            this.EditStartValue = new DevExpress.XtraEditors.TextEdit();
            this.EditStartValueText = new DevExpress.XtraEditors.LabelControl();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.SummariValueText = new DevExpress.XtraEditors.LabelControl();
            this.ComboTempGraphValue = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.TempGraphName = new DevExpress.XtraEditors.TextEdit();
            this.groupBox2 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
            this.ButSelectDispatcherGraph = new DevExpress.XtraEditors.SimpleButton();
            this.textDispatcherGraph = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.ButSelectTemperatureGraph = new DevExpress.XtraEditors.SimpleButton();
            this.ElemSchemaItemEditorLabel = new ObvaTo.Forms.SchemaItemEditorLabel();
            ((System.ComponentModel.ISupportInitialize)(this.EditSeparator.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditStartText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditEndText.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditStartValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboTempGraphValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.TempGraphName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textDispatcherGraph.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // EditSeparator
            // 
            this.EditSeparator.Location = new System.Drawing.Point(134, 113);
            this.EditSeparator.Margin = new System.Windows.Forms.Padding(5);
            this.EditSeparator.Name = "EditSeparator";
            this.EditSeparator.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditSeparator.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.EditSeparator.Size = new System.Drawing.Size(215, 20);
            this.EditSeparator.TabIndex = 7;
            this.EditSeparator.TextChanged += new System.EventHandler(this.SaveChanges);
            // 
            // EditStartText
            // 
            this.EditStartText.Location = new System.Drawing.Point(134, 67);
            this.EditStartText.Margin = new System.Windows.Forms.Padding(5);
            this.EditStartText.Name = "EditStartText";
            this.EditStartText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditStartText.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.EditStartText.Size = new System.Drawing.Size(215, 20);
            this.EditStartText.TabIndex = 3;
            this.EditStartText.TextChanged += new System.EventHandler(this.SaveChanges);
            // 
            // EditStartTextText
            // 
            this.EditStartTextText.Location = new System.Drawing.Point(13, 70);
            this.EditStartTextText.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditStartTextText.LookAndFeel.UseWindowsXPTheme = true;
            this.EditStartTextText.Margin = new System.Windows.Forms.Padding(5);
            this.EditStartTextText.Name = "EditStartTextText";
            this.EditStartTextText.Size = new System.Drawing.Size(111, 13);
            this.EditStartTextText.TabIndex = 2;
            this.EditStartTextText.Text = "Начальный текст (Н):";
            // 
            // EditSeparatorText
            // 
            this.EditSeparatorText.Location = new System.Drawing.Point(13, 116);
            this.EditSeparatorText.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditSeparatorText.LookAndFeel.UseWindowsXPTheme = true;
            this.EditSeparatorText.Margin = new System.Windows.Forms.Padding(5);
            this.EditSeparatorText.Name = "EditSeparatorText";
            this.EditSeparatorText.Size = new System.Drawing.Size(87, 13);
            this.EditSeparatorText.TabIndex = 6;
            this.EditSeparatorText.Text = "Разделитель (Р):";
            // 
            // FormatString
            // 
            this.FormatString.Enabled = false;
            this.FormatString.Location = new System.Drawing.Point(9, 24);
            this.FormatString.LookAndFeel.UseDefaultLookAndFeel = false;
            this.FormatString.LookAndFeel.UseWindowsXPTheme = true;
            this.FormatString.Margin = new System.Windows.Forms.Padding(5);
            this.FormatString.Name = "FormatString";
            this.FormatString.Size = new System.Drawing.Size(137, 13);
            this.FormatString.TabIndex = 0;
            this.FormatString.Text = "Формат: Н+Значение+Р+К";
            // 
            // EditEndText
            // 
            this.EditEndText.Location = new System.Drawing.Point(134, 90);
            this.EditEndText.Margin = new System.Windows.Forms.Padding(5);
            this.EditEndText.Name = "EditEndText";
            this.EditEndText.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditEndText.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.EditEndText.Size = new System.Drawing.Size(215, 20);
            this.EditEndText.TabIndex = 5;
            this.EditEndText.TextChanged += new System.EventHandler(this.SaveChanges);
            // 
            // EditEndTextText
            // 
            this.EditEndTextText.Location = new System.Drawing.Point(13, 93);
            this.EditEndTextText.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditEndTextText.LookAndFeel.UseWindowsXPTheme = true;
            this.EditEndTextText.Margin = new System.Windows.Forms.Padding(5);
            this.EditEndTextText.Name = "EditEndTextText";
            this.EditEndTextText.Size = new System.Drawing.Size(105, 13);
            this.EditEndTextText.TabIndex = 4;
            this.EditEndTextText.Text = "Конечный текст (К):";
            // 
            // EditStartValue
            // 
            this.EditStartValue.Location = new System.Drawing.Point(134, 44);
            this.EditStartValue.Margin = new System.Windows.Forms.Padding(5);
            this.EditStartValue.Name = "EditStartValue";
            this.EditStartValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditStartValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.EditStartValue.Size = new System.Drawing.Size(215, 20);
            this.EditStartValue.TabIndex = 1;
            this.EditStartValue.TextChanged += new System.EventHandler(this.SaveChanges);
            // 
            // EditStartValueText
            // 
            this.EditStartValueText.Location = new System.Drawing.Point(13, 47);
            this.EditStartValueText.LookAndFeel.UseDefaultLookAndFeel = false;
            this.EditStartValueText.LookAndFeel.UseWindowsXPTheme = true;
            this.EditStartValueText.Margin = new System.Windows.Forms.Padding(5);
            this.EditStartValueText.Name = "EditStartValueText";
            this.EditStartValueText.Size = new System.Drawing.Size(109, 13);
            this.EditStartValueText.TabIndex = 0;
            this.EditStartValueText.Text = "Начальное значение:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.EditStartValueText);
            this.groupBox1.Controls.Add(this.EditStartValue);
            this.groupBox1.Controls.Add(this.EditEndTextText);
            this.groupBox1.Controls.Add(this.EditEndText);
            this.groupBox1.Controls.Add(this.FormatString);
            this.groupBox1.Controls.Add(this.EditSeparatorText);
            this.groupBox1.Controls.Add(this.EditStartTextText);
            this.groupBox1.Controls.Add(this.EditStartText);
            this.groupBox1.Controls.Add(this.EditSeparator);
            this.groupBox1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox1.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox1.Location = new System.Drawing.Point(3, 347);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(5);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(355, 143);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.Text = "Форматирование";
            // 
            // SummariValueText
            // 
            this.SummariValueText.Location = new System.Drawing.Point(8, 130);
            this.SummariValueText.LookAndFeel.UseDefaultLookAndFeel = false;
            this.SummariValueText.LookAndFeel.UseWindowsXPTheme = true;
            this.SummariValueText.Margin = new System.Windows.Forms.Padding(5);
            this.SummariValueText.Name = "SummariValueText";
            this.SummariValueText.Size = new System.Drawing.Size(137, 13);
            this.SummariValueText.TabIndex = 5;
            this.SummariValueText.Text = "Тип выводимого значения:";
            // 
            // ComboTempGraphValue
            // 
            this.ComboTempGraphValue.Location = new System.Drawing.Point(155, 127);
            this.ComboTempGraphValue.Margin = new System.Windows.Forms.Padding(5);
            this.ComboTempGraphValue.Name = "ComboTempGraphValue";
            this.ComboTempGraphValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.ComboTempGraphValue.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("t1 задан.", ((object)("0")), -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("t2 задан.", ((object)("1")), -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("t нв.", ((object)("2")), -1)});
            this.ComboTempGraphValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ComboTempGraphValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.ComboTempGraphValue.Size = new System.Drawing.Size(137, 20);
            this.ComboTempGraphValue.TabIndex = 6;
            this.ComboTempGraphValue.SelectedIndexChanged += new System.EventHandler(this.ComboTempGraphValue_SelectedIndexChanged);
            // 
            // TempGraphName
            // 
            this.TempGraphName.Location = new System.Drawing.Point(8, 47);
            this.TempGraphName.Margin = new System.Windows.Forms.Padding(5);
            this.TempGraphName.Name = "TempGraphName";
            this.TempGraphName.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.TempGraphName.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.TempGraphName.Properties.ReadOnly = true;
            this.TempGraphName.Size = new System.Drawing.Size(305, 20);
            this.TempGraphName.TabIndex = 1;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.labelControl2);
            this.groupBox2.Controls.Add(this.ButSelectDispatcherGraph);
            this.groupBox2.Controls.Add(this.textDispatcherGraph);
            this.groupBox2.Controls.Add(this.labelControl1);
            this.groupBox2.Controls.Add(this.ButSelectTemperatureGraph);
            this.groupBox2.Controls.Add(this.TempGraphName);
            this.groupBox2.Controls.Add(this.ComboTempGraphValue);
            this.groupBox2.Controls.Add(this.SummariValueText);
            this.groupBox2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupBox2.LookAndFeel.UseWindowsXPTheme = true;
            this.groupBox2.Location = new System.Drawing.Point(3, 500);
            this.groupBox2.Margin = new System.Windows.Forms.Padding(5);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(355, 162);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.Text = "Дополнительные параметры";
            // 
            // labelControl2
            // 
            this.labelControl2.Location = new System.Drawing.Point(10, 77);
            this.labelControl2.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelControl2.LookAndFeel.UseWindowsXPTheme = true;
            this.labelControl2.Margin = new System.Windows.Forms.Padding(5);
            this.labelControl2.Name = "labelControl2";
            this.labelControl2.Size = new System.Drawing.Size(122, 13);
            this.labelControl2.TabIndex = 16;
            this.labelControl2.Text = "Диспетчерский график:";
            // 
            // ButSelectDispatcherGraph
            // 
            this.ButSelectDispatcherGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButSelectDispatcherGraph.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
            this.ButSelectDispatcherGraph.Location = new System.Drawing.Point(323, 97);
            this.ButSelectDispatcherGraph.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ButSelectDispatcherGraph.LookAndFeel.UseWindowsXPTheme = true;
            this.ButSelectDispatcherGraph.Margin = new System.Windows.Forms.Padding(5);
            this.ButSelectDispatcherGraph.Name = "ButSelectDispatcherGraph";
            this.ButSelectDispatcherGraph.Size = new System.Drawing.Size(23, 26);
            this.ButSelectDispatcherGraph.TabIndex = 4;
            this.ButSelectDispatcherGraph.Click += new System.EventHandler(this.ButSelectDispatcherGraph_Click);
            // 
            // textDispatcherGraph
            // 
            this.textDispatcherGraph.Location = new System.Drawing.Point(8, 100);
            this.textDispatcherGraph.Margin = new System.Windows.Forms.Padding(5);
            this.textDispatcherGraph.Name = "textDispatcherGraph";
            this.textDispatcherGraph.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.textDispatcherGraph.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.textDispatcherGraph.Properties.ReadOnly = true;
            this.textDispatcherGraph.Size = new System.Drawing.Size(305, 20);
            this.textDispatcherGraph.TabIndex = 3;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 24);
            this.labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.labelControl1.Margin = new System.Windows.Forms.Padding(5);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(124, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Температурный график:";
            // 
            // ButSelectTemperatureGraph
            // 
            this.ButSelectTemperatureGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ButSelectTemperatureGraph.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Open_16x16;
            this.ButSelectTemperatureGraph.Location = new System.Drawing.Point(323, 44);
            this.ButSelectTemperatureGraph.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ButSelectTemperatureGraph.LookAndFeel.UseWindowsXPTheme = true;
            this.ButSelectTemperatureGraph.Margin = new System.Windows.Forms.Padding(5);
            this.ButSelectTemperatureGraph.Name = "ButSelectTemperatureGraph";
            this.ButSelectTemperatureGraph.Size = new System.Drawing.Size(23, 26);
            this.ButSelectTemperatureGraph.TabIndex = 2;
            this.ButSelectTemperatureGraph.Click += new System.EventHandler(this.ButSelectTemperatureGraph_Click);
            // 
            // ElemSchemaItemEditorLabel
            // 
            this.ElemSchemaItemEditorLabel.AutoScroll = true;
            this.ElemSchemaItemEditorLabel.AutoSize = true;
            this.ElemSchemaItemEditorLabel.LookAndFeel.UseDefaultLookAndFeel = false;
            this.ElemSchemaItemEditorLabel.LookAndFeel.UseWindowsXPTheme = true;
            this.ElemSchemaItemEditorLabel.Location = new System.Drawing.Point(0, 0);
            this.ElemSchemaItemEditorLabel.Margin = new System.Windows.Forms.Padding(8, 9, 8, 9);
            this.ElemSchemaItemEditorLabel.Name = "ElemSchemaItemEditorLabel";
            this.ElemSchemaItemEditorLabel.SchemaItem = null;
            this.ElemSchemaItemEditorLabel.Size = new System.Drawing.Size(361, 345);
            this.ElemSchemaItemEditorLabel.TabIndex = 0;
            // 
            // SchemaItemEditorTempGraphLabelValue
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ElemSchemaItemEditorLabel);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Margin = new System.Windows.Forms.Padding(5);
            this.Name = "SchemaItemEditorTempGraphLabelValue";
            this.Size = new System.Drawing.Size(365, 671);
            this.VisibleChanged += new System.EventHandler(this.SchemaItemEditorLabelValue_VisibleChanged);
            ((System.ComponentModel.ISupportInitialize)(this.EditSeparator.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditStartText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditEndText.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.EditStartValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.ComboTempGraphValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.TempGraphName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox2)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textDispatcherGraph.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IContainer components;
        private SchemaItemEditorLabel ElemSchemaItemEditorLabel;
        private DevExpress.Utils.ToolTipController toolTipController;
        private DevExpress.XtraEditors.TextEdit EditSeparator;
        private DevExpress.XtraEditors.TextEdit EditStartText;
        private DevExpress.XtraEditors.LabelControl EditStartTextText;
        private DevExpress.XtraEditors.LabelControl EditSeparatorText;
        private DevExpress.XtraEditors.LabelControl FormatString;
        private DevExpress.XtraEditors.TextEdit EditEndText;
        private DevExpress.XtraEditors.LabelControl EditEndTextText;
        private DevExpress.XtraEditors.TextEdit EditStartValue;
        private DevExpress.XtraEditors.LabelControl EditStartValueText;
        private GroupControl groupBox1;
        private LabelControl SummariValueText;
        public TextEdit TempGraphName;
        private SimpleButton ButSelectTemperatureGraph;
        private GroupControl groupBox2;
        private LabelControl labelControl1;
        private LabelControl labelControl2;
        private SimpleButton ButSelectDispatcherGraph;
        public TextEdit textDispatcherGraph;
        public ImageComboBoxEdit ComboTempGraphValue;



        private SchemaItemTempGraphLabelValue FSchemaItem;
        /// <summary>
        /// The label editor receives the value first, and then the value is cast. Any SchemaItem
        /// subtype other than SchemaItemTempGraphLabelValue throws InvalidCastException, while null
        /// passes the cast and FillData returns at once. VspSymbolScheme is read here, so it must
        /// be assigned before SchemaItem; otherwise the label editor gets null and FillData skips
        /// filling.
        /// </summary>
        public SchemaItem SchemaItem
        {
            get
            {
                return FSchemaItem;
            }
            set
            {
                ElemSchemaItemEditorLabel.SchemaItem = value;
                FSchemaItem = (SchemaItemTempGraphLabelValue)value;
                ElemSchemaItemEditorLabel.VspSymbolScheme = VspSymbolScheme;
                FillData();
            }
        }
        /// <summary>
        /// Set by the caller; FillData does nothing while it is null.
        /// </summary>
        public VspSymbolScheme VspSymbolScheme;

        /// <summary>
        /// While this is false, SaveChanges and the combo handler ignore events. FillData clears it
        /// for its duration, so setting Text and SelectedIndex there does not write back into the
        /// item or add undo entries.
        /// </summary>
        private bool FSavingChanges = true;
        private StringBuilder fBuilder = new StringBuilder();

        public SchemaItemEditorTempGraphLabelValue()
        {
            InitializeComponent();
            // Session comes from the base control and is created here only if it is still empty.
            // The two picker handlers query through it, whereas FillData opens its own short-lived
            // units of work.
            if (Session == null)
            {
                Session = VspClient.Default.CreateUnitOfWork(true);
            }
        }

        public void FillData()
        {
            if (FSchemaItem == null)
                return;
            if (VspSymbolScheme == null)
                return;
            fBuilder.Clear();
            fBuilder.AppendLine("Единицы измерения системы:");

            FSavingChanges = false;
            // The label text is editable only when the item's parent is a spreadsheet, graph or
            // table item. Any other parent, including none, makes it read-only.
            if (FSchemaItem.Parent is SchemaItemSpreadsheet || FSchemaItem.Parent is SchemaItemGrph || FSchemaItem.Parent is SchemaItemTbl)
            {
                ElemSchemaItemEditorLabel.EditText.ReadOnly = false;
            }
            else
            {
                ElemSchemaItemEditorLabel.EditText.ReadOnly = true;
            }
            EditStartValue.Text = FSchemaItem.StartValue;
            EditStartText.Text = FSchemaItem.StartText;
            EditSeparator.Text = FSchemaItem.Separator;
            EditEndText.Text = FSchemaItem.EndText;
            // The enum value is used directly as the combo index, matching items 0, 1 and 2 in the
            // order they are added in InitializeComponent.
            ComboTempGraphValue.SelectedIndex = (int)FSchemaItem.TemperatureGraphParam;
            // A negative id means no graph is linked. A non-negative id whose record is not found
            // also leaves the name blank.
            if (FSchemaItem.IDTemperatureGraph >= 0)
            {
                using UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true);
                var graph = unitOfWork.GetObjectByKey<DbTemperatureGraph>(FSchemaItem.IDTemperatureGraph);

                TempGraphName.Text = graph != null
                    ? graph.Name
                    : "";
            }
            else
            {
                TempGraphName.Text = "";
            }
            // The same rule applies to the dispatcher graph, which is looked up as a
            // DbTemperatureOutside record.
            if (FSchemaItem.IDDispatcherGraph >= 0)
            {
                using UnitOfWork unitOfWork = VspClient.Default.CreateUnitOfWork(true);
                var graph = unitOfWork.GetObjectByKey<DbTemperatureOutside>(FSchemaItem.IDDispatcherGraph);

                textDispatcherGraph.Text = graph != null
                    ? graph.Name
                    : "";
            }
            else
            {
                textDispatcherGraph.Text = "";
            }
            FSavingChanges = true;
        }

        private void VerifyChanges()
        {
        }

        /// <summary>
        /// Shared TextChanged handler for the four text boxes, also called by the combo handler.
        /// </summary>
        private void SaveChanges(object sender, EventArgs e)
        {
            if (!FSavingChanges)
                return;
            if (FSchemaItem == null)
                return;
            // The item is located in its parent schema's item list and passed to that schema's
            // undo/redo list. Without a parent schema, no undo entry is made.
            if (FSchemaItem.FUzelSchema != null)
            {
                var a = FSchemaItem.FUzelSchema.ItemsSchema.Where(it => it == FSchemaItem).ToArray();
                FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, a);
            }
            VerifyChanges();
            // The undo entry and both notifications come before the four text properties are
            // copied from the controls.
            FSchemaItem.OnItemLinkSchemaChanged();
            FSchemaItem.OnItemAllowWriteChanged();

            // All four fields are copied on every call, whichever box changed. For example, typing
            // in the separator box also re-copies the start value, start text and end text.
            FSchemaItem.StartValue = EditStartValue.Text;
            FSchemaItem.StartText = EditStartText.Text;
            FSchemaItem.Separator = EditSeparator.Text;
            FSchemaItem.EndText = EditEndText.Text;
        }

        private void SchemaItemEditorLabelValue_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                // Reloading on every show refreshes the controls from the item's current state.
                FillData();
            }
        }

        private void ButSelectDispatcherGraph_Click(object sender, EventArgs e)
        {
            // Opens the territories form as a modal single-selection dialog. A null result, a
            // result that is not an int array or an array whose length is not exactly one leaves
            // everything unchanged.
            var res = VspFormManager.OpenForm<VspFormTerritories>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Single) as int[];
            if (res != null && res.Length == 1)
            {
                // The record is read through Session, and an unknown id changes nothing. The id is
                // written straight to the item without SaveChanges, so no undo entry or
                // notifications are produced here.
                DbTemperatureOutside device = Session.Query<DbTemperatureOutside>().Where(c => c.Id == res[0]).FirstOrDefault();
                if (device != null)
                {
                    textDispatcherGraph.Text = device.Name;
                    textDispatcherGraph.Tag = device;
                    FSchemaItem.IDDispatcherGraph = device.Id;
                }
            }
        }


        private void ButSelectTemperatureGraph_Click(object sender, EventArgs e)
        {
            // Same flow as the dispatcher picker, using the temperature graphs form and
            // DbTemperatureGraph records and writing IDTemperatureGraph.
            var res = VspFormManager.OpenForm<VspFormTemperatureGraphs>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, VspDataControlGettingModeEnum.Single) as int[];
            if (res != null && res.Length == 1)
            {
                DbTemperatureGraph device = Session.Query<DbTemperatureGraph>().Where(c => c.Id == res[0]).FirstOrDefault();
                if (device != null)
                {
                    TempGraphName.Text = device.Name;
                    TempGraphName.Tag = device;
                    FSchemaItem.IDTemperatureGraph = device.Id;
                }
            }
        }
        /// <summary>
        /// Выбор графика:
        ///Температурный график: t1  \ t2 \ tнв 0\1\2
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboTempGraphValue_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!FSavingChanges)
                return;
            if (FSchemaItem == null)
                return;

            // SelectedIndex is -1 when nothing is selected; the stored parameter is then kept, but
            // the text is still rebuilt and saved. Index 1, for example, becomes
            // TemperatureGraphParamEnum value 1, the second item.
            if (ComboTempGraphValue.SelectedIndex >= 0)
            {
                FSchemaItem.TemperatureGraphParam = (TemperatureGraphParamEnum)ComboTempGraphValue.SelectedIndex;
            }
            // UpdateText runs before SaveChanges records the undo entry, raises notifications and
            // copies the text boxes.
            FSchemaItem.UpdateText();
            SaveChanges(sender, e);
        }
    }
}
