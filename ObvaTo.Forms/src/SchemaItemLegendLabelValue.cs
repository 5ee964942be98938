/*
 * Lets the user edit the text and background colours of eight display states of a schema label
 * value item, with one pair of colour editors per state. Assigning SchemaItem runs FillData, which
 * copies the item's sixteen style colours into the editors while FSavingChanges is cleared.
 * SaveChanges works the other way: it first records an undo entry on the item's schema, then
 * writes every editor value back to the item. The defaults button and PanelDisable act only on the
 * editors and buttons, so the item itself changes only through SaveChanges. The OK and Cancel
 * handlers set DialogResult and close the form.
 */
namespace ObvaTo.Forms
{
    using ObvaTo.External;
    using ObvaTo.Services;
    using DevExpress.XtraEditors;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;

    /// <summary>
    /// Форма настройки стилей отображения значения элемента мнемосхемы
    /// </summary>
    public class SchemaItemLegendLabelValue : VspForm
    {
        /// <summary>
        /// Выбранный элемент мнемосхемы
        /// </summary>
        /// <value>The schema item.</value>
        public SchemaItemLabelValue SchemaItem
        {
            // Returns the attached item without touching the editors, so the item's styles and the
            // editor contents can differ until SaveChanges runs.
            get { return this.FSchemaItem; }
            set
            {
                // The field is set before FillData, because FillData reads the item only through
                // FSchemaItem.
                this.FSchemaItem = value;
                // Assigning the same item again reloads the editors from it and discards any
                // editor values not yet saved. Assigning null stores null, and FillData then
                // returns at once, so the editors keep the previous item's colours while
                // SaveChanges and the defaults button do nothing.
                this.FillData();
            }
        }
        /// <summary>
        /// Null from construction until SchemaItem is assigned. FillData, SaveChanges and
        /// ButLegendDefault_Click each test it first and do nothing while it is null.
        /// </summary>
        private SchemaItemLabelValue FSchemaItem;

        /// <summary>
        /// Флаг разрешения сохранения изменений. Сбрасывается на время заполнения формы данными элемента.
        /// </summary>
        private bool FSavingChanges = true;

        /// <summary>
        /// Обязательный конструктор
        /// </summary>
        public SchemaItemLegendLabelValue()
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            // The item is not set yet during construction, so this call returns at once. The
            // editors stay at Color.Empty until SchemaItem is assigned.
            this.FillData();
        }

        /// <summary>
        /// Запрещает изменение стилей на форме.
        /// </summary>
        public void PanelDisable()
        {
            // Read-only mode disables all sixteen colour editors, so the user cannot change any
            // style.
            this.colorEditFShowValue.Enabled = false;
            this.colorEditBShowValue.Enabled = false;
            this.colorEditFDisabled.Enabled = false;
            this.colorEditBDisabled.Enabled = false;
            this.colorEditFCriticalErr.Enabled = false;
            this.colorEditBCriticalErr.Enabled = false;
            this.colorEditFNotCriticalErr.Enabled = false;
            this.colorEditBNotCriticalErr.Enabled = false;
            this.colorEditFFormatErr.Enabled = false;
            this.colorEditBFormatErr.Enabled = false;
            this.colorEditFHLD.Enabled = false;
            this.colorEditBHLD.Enabled = false;
            this.colorEditFHLAG.Enabled = false;
            this.colorEditBHLAG.Enabled = false;
            this.colorEditFHLRG.Enabled = false;
            this.colorEditBHLRG.Enabled = false;
            // The defaults button is hidden rather than disabled. It writes to the editors
            // directly, so leaving it visible would still allow changes.
            this.ButLegendDefault.Visible = false;
        }
        /// <summary>
        /// Запись информации элемента в объекты формы.
        /// </summary>
        public void FillData()
        {
            // With no item there is nothing to show, and the editors keep their current values.
            if (this.FSchemaItem == null)
                return;

            // Cleared before the editors are touched. Any SaveChanges call raised by these
            // assignments then returns early.
            this.FSavingChanges = false;

            // Each ColorEdit receives the boxed Color from the item's style, foreground first and
            // then background. SaveChanges unboxes the values back in this same pairing, so an
            // editor moved to another state must be changed in both methods.
            this.colorEditFShowValue.EditValue = this.FSchemaItem.StyleShowValue.ForeColor;
            this.colorEditBShowValue.EditValue = this.FSchemaItem.StyleShowValue.BackColor;
            this.colorEditFDisabled.EditValue = this.FSchemaItem.StyleDisabled.ForeColor;
            this.colorEditBDisabled.EditValue = this.FSchemaItem.StyleDisabled.BackColor;
            this.colorEditFCriticalErr.EditValue = this.FSchemaItem.StyleCriticalError.ForeColor;
            this.colorEditBCriticalErr.EditValue = this.FSchemaItem.StyleCriticalError.BackColor;
            this.colorEditFNotCriticalErr.EditValue = this.FSchemaItem.StyleNotCriticalError.ForeColor;
            this.colorEditBNotCriticalErr.EditValue = this.FSchemaItem.StyleNotCriticalError.BackColor;
            this.colorEditFFormatErr.EditValue = this.FSchemaItem.StyleBadFormat.ForeColor;
            this.colorEditBFormatErr.EditValue = this.FSchemaItem.StyleBadFormat.BackColor;
            // The HLD, HLAG and HLRG pairs sit in the three groups at the top of the form, titled
            // for going outside the range, the emergency range and the regulated range.
            this.colorEditFHLD.EditValue = this.FSchemaItem.StyleHLDFormat.ForeColor;
            this.colorEditBHLD.EditValue = this.FSchemaItem.StyleHLDFormat.BackColor;
            this.colorEditFHLAG.EditValue = this.FSchemaItem.StyleHLAGFormat.ForeColor;
            this.colorEditBHLAG.EditValue = this.FSchemaItem.StyleHLAGFormat.BackColor;
            this.colorEditFHLRG.EditValue = this.FSchemaItem.StyleHLRGFormat.ForeColor;
            this.colorEditBHLRG.EditValue = this.FSchemaItem.StyleHLRGFormat.BackColor;

            // Restored only after all sixteen editors hold the item's values. From here on, user
            // edits are saved again.
            this.FSavingChanges = true;
        }
        /// <summary>
        /// Сохранение информации со формы в объекты
        /// </summary>
        public void SaveChanges(Object sender, System.EventArgs e)
        {
            // Without an item there is nothing to write to and no schema to record undo in.
            if (this.FSchemaItem == null)
                return;

            // While FillData is copying values into the editors, the flag is false. This keeps
            // those programmatic writes from recording undo entries or writing the same values
            // back to the item.
            if (this.FSavingChanges == false)
                return;

            //Добавляем информацию в таблицу буферных изменений мнемосхемы.
            if (this.FSchemaItem.FUzelSchema != null)
            {
                // Selects only the edited item from the schema list, so the undo entry covers just
                // this label. If the item is not in ItemsSchema, the array is empty. This runs
                // before any style is written, so the undo record captures the old colours.
                SchemaItem[] arr = this.FSchemaItem.FUzelSchema.ItemsSchema.Where(
                    (it) => { return it == this.FSchemaItem; }).ToArray();
                // Must stay before the assignments below, or undo would store the already changed
                // styles.
                this.FSchemaItem.FUzelSchema.AddUndoRedoUzelSchemaEditorList(0, arr);
            }

            // Each editor value is unboxed straight to Color. Foreground and background of every
            // state are written in the same order that FillData reads them.
            this.FSchemaItem.StyleShowValue.ForeColor = (Color)this.colorEditFShowValue.EditValue;
            // The cast needs EditValue to hold a Color. The designer starts every editor at
            // Color.Empty, and FillData and the defaults button only store Color values. If a cast
            // throws partway through, the states above it are already written and the undo entry
            // is already recorded.
            this.FSchemaItem.StyleShowValue.BackColor = (Color)this.colorEditBShowValue.EditValue;
            this.FSchemaItem.StyleDisabled.ForeColor = (Color)this.colorEditFDisabled.EditValue;
            this.FSchemaItem.StyleDisabled.BackColor = (Color)this.colorEditBDisabled.EditValue;
            this.FSchemaItem.StyleCriticalError.ForeColor = (Color)this.colorEditFCriticalErr.EditValue;
            this.FSchemaItem.StyleCriticalError.BackColor = (Color)this.colorEditBCriticalErr.EditValue;
            this.FSchemaItem.StyleNotCriticalError.ForeColor = (Color)this.colorEditFNotCriticalErr.EditValue;
            this.FSchemaItem.StyleNotCriticalError.BackColor = (Color)this.colorEditBNotCriticalErr.EditValue;
            this.FSchemaItem.StyleBadFormat.ForeColor = (Color)this.colorEditFFormatErr.EditValue;
            this.FSchemaItem.StyleBadFormat.BackColor = (Color)this.colorEditBFormatErr.EditValue;
            // These three pairs are written last, after the five status styles, in the same order
            // FillData reads them.
            this.FSchemaItem.StyleHLDFormat.ForeColor = (Color)this.colorEditFHLD.EditValue;
            this.FSchemaItem.StyleHLDFormat.BackColor = (Color)this.colorEditBHLD.EditValue;
            this.FSchemaItem.StyleHLAGFormat.ForeColor = (Color)this.colorEditFHLAG.EditValue;
            this.FSchemaItem.StyleHLAGFormat.BackColor = (Color)this.colorEditBHLAG.EditValue;
            this.FSchemaItem.StyleHLRGFormat.ForeColor = (Color)this.colorEditFHLRG.EditValue;
            this.FSchemaItem.StyleHLRGFormat.BackColor = (Color)this.colorEditBHLRG.EditValue;
        }

        #region Кнопки
        /// <summary>
        /// Обработчик нажатия кнопки ОК
        /// </summary>
        private void ButOK_Click(object sender, System.EventArgs e)
        {
            // DialogResult is set before Close so the caller reading the result after ShowDialog
            // sees OK.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            // Closing does not touch the item. Whatever SaveChanges has already written to it
            // stays in place.
            this.Close();
        }
        /// <summary>
        /// Обработчик нажатия кнопки Отмена
        /// </summary>
        private void ButCancel_Click(object sender, System.EventArgs e)
        {
            // ButCancel also has DialogResult.Cancel set in the designer and is the form's
            // CancelButton. Setting it here keeps the result Cancel when the handler closes the
            // form itself.
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            // Cancel does not restore the item either. Colours already written by SaveChanges
            // remain, and the schema's undo entry is the only record of the earlier values.
            this.Close();
        }
        /// <summary>
        /// Обработчик нажатия кнопки По умолчанию
        /// </summary>
        private void ButLegendDefault_Click(object sender, System.EventArgs e)
        {
            // Defaults are applied only when an item is attached, matching the guard in
            // SaveChanges.
            if (this.FSchemaItem == null)
                return;
            
            // All defaults are fully opaque (alpha 255). Every state uses the same background of
            // 192,192,192, and the states differ only in text colour.
            this.colorEditFShowValue.EditValue = System.Drawing.Color.FromArgb(255, 0, 0, 192);
            // These writes change only the editors, and FSavingChanges stays true here, unlike in
            // FillData. The item picks the colours up only when SaveChanges copies the editor
            // values back. Arguments are alpha, red, green and blue. For example, (255, 0, 0, 192)
            // is opaque with only the blue channel set, at 192.
            this.colorEditBShowValue.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFDisabled.EditValue = System.Drawing.Color.FromArgb(255, 128, 128, 128);
            this.colorEditBDisabled.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 128, 0, 128);
            this.colorEditBCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 255);
            this.colorEditBNotCriticalErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 255);
            this.colorEditBFormatErr.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            // The three range styles share the grey background and use text colours from dark red
            // (192, 0, 0) through pure red (255, 0, 0) to light red (255, 128, 128).
            this.colorEditFHLD.EditValue = System.Drawing.Color.FromArgb(255, 192, 0, 0);
            this.colorEditBHLD.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFHLAG.EditValue = System.Drawing.Color.FromArgb(255, 255, 0, 0);
            this.colorEditBHLAG.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
            this.colorEditFHLRG.EditValue = System.Drawing.Color.FromArgb(255, 255, 128, 128);
            this.colorEditBHLRG.EditValue = System.Drawing.Color.FromArgb(255, 192, 192, 192);
        }
        #endregion

        #region Конструктор Windows Form

        /// <summary>
        /// Designer component container; Dispose releases it only when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Releases the designer component container together with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The container exists only if the designer created components for it, and it is
            // disposed only on an explicit Dispose, not from a finalizer.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            // Runs on both the explicit and the finalizer path, so the form's own resources and
            // child controls are released even when the container is skipped.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Every group and editor is put into BeginInit or SuspendLayout before it is configured,
        /// and EndInit or ResumeLayout runs only at the end, so the settings apply as one batch.
        /// The eight groups are 52 px tall and stacked 56 px apart, at y = 12, 68, 124, 180, 236,
        /// 292, 348 and 404. The buttons sit at y = 468 in a client area 503 px high. Group
        /// TabIndex runs 0 to 7 from top to bottom, followed by defaults 8, OK 9 and Cancel 10.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SchemaItemLegendLabelValue));
            this.groupBoxShowValue = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBShowValue = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFShowValue = new DevExpress.XtraEditors.ColorEdit();
            this.TextFShowValue = new DevExpress.XtraEditors.LabelControl();
            this.TextBShowValue = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxHLD = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBHLD = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFHLD = new DevExpress.XtraEditors.ColorEdit();
            this.TextFHLD = new DevExpress.XtraEditors.LabelControl();
            this.TextBHLD = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxHLAG = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBHLAG = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFHLAG = new DevExpress.XtraEditors.ColorEdit();
            this.TextFHLAG = new DevExpress.XtraEditors.LabelControl();
            this.TextBHLAG = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxHLRG = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBHLRG = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFHLRG = new DevExpress.XtraEditors.ColorEdit();
            this.TextFHLRG = new DevExpress.XtraEditors.LabelControl();
            this.TextBHLRG = new DevExpress.XtraEditors.LabelControl();
            this.ButOK = new DevExpress.XtraEditors.SimpleButton();
            this.ButLegendDefault = new DevExpress.XtraEditors.SimpleButton();
            this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupBoxFormatErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBFormatErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFFormatErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFFormatErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBFormatErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxNotCriticalErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFNotCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBNotCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxCriticalErr = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFCriticalErr = new DevExpress.XtraEditors.ColorEdit();
            this.TextFCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.TextBCriticalErr = new DevExpress.XtraEditors.LabelControl();
            this.groupBoxDisabled = new DevExpress.XtraEditors.GroupControl();
            this.colorEditBDisabled = new DevExpress.XtraEditors.ColorEdit();
            this.colorEditFDisabled = new DevExpress.XtraEditors.ColorEdit();
            this.TextFDisabled = new DevExpress.XtraEditors.LabelControl();
            this.TextBDisabled = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).BeginInit();
            this.groupBoxShowValue.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).BeginInit();
            this.groupBoxHLD.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).BeginInit();
            this.groupBoxHLAG.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLRG)).BeginInit();
            this.groupBoxHLRG.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLRG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLRG.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).BeginInit();
            this.groupBoxFormatErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).BeginInit();
            this.groupBoxNotCriticalErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).BeginInit();
            this.groupBoxCriticalErr.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).BeginInit();
            this.groupBoxDisabled.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxShowValue
            // 
            this.groupBoxShowValue.Controls.Add((System.Windows.Forms.Control)(this.colorEditBShowValue));
            this.groupBoxShowValue.Controls.Add((System.Windows.Forms.Control)(this.colorEditFShowValue));
            this.groupBoxShowValue.Controls.Add((System.Windows.Forms.Control)(this.TextFShowValue));
            this.groupBoxShowValue.Controls.Add((System.Windows.Forms.Control)(this.TextBShowValue));
            this.groupBoxShowValue.Location = new System.Drawing.Point(12, 180);
            this.groupBoxShowValue.Name = "groupBoxShowValue";
            this.groupBoxShowValue.Size = new System.Drawing.Size(360, 52);
            this.groupBoxShowValue.TabIndex = 3;
            this.groupBoxShowValue.Text = "Стиль при приходе данных";
            this.groupBoxShowValue.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBShowValue
            // 
            this.colorEditBShowValue.EditValue = System.Drawing.Color.Empty;
            this.colorEditBShowValue.Location = new System.Drawing.Point(229, 23);
            this.colorEditBShowValue.Name = "colorEditBShowValue";
            this.colorEditBShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBShowValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBShowValue.Size = new System.Drawing.Size(125, 20);
            this.colorEditBShowValue.TabIndex = 3;
            // 
            // colorEditFShowValue
            // 
            this.colorEditFShowValue.EditValue = System.Drawing.Color.Empty;
            this.colorEditFShowValue.Location = new System.Drawing.Point(53, 23);
            this.colorEditFShowValue.Name = "colorEditFShowValue";
            this.colorEditFShowValue.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFShowValue.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFShowValue.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFShowValue.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFShowValue.Size = new System.Drawing.Size(125, 20);
            this.colorEditFShowValue.TabIndex = 1;
            // 
            // TextFShowValue
            // 
            this.TextFShowValue.Location = new System.Drawing.Point(7, 25);
            this.TextFShowValue.Name = "TextFShowValue";
            this.TextFShowValue.Size = new System.Drawing.Size(33, 13);
            this.TextFShowValue.TabIndex = 0;
            this.TextFShowValue.Text = "Текст:";
            // 
            // TextBShowValue
            // 
            this.TextBShowValue.Location = new System.Drawing.Point(190, 25);
            this.TextBShowValue.Name = "TextBShowValue";
            this.TextBShowValue.Size = new System.Drawing.Size(24, 13);
            this.TextBShowValue.TabIndex = 2;
            this.TextBShowValue.Text = "Фон:";
            // 
            // groupBoxHLD
            // 
            this.groupBoxHLD.Controls.Add((System.Windows.Forms.Control)(this.colorEditBHLD));
            this.groupBoxHLD.Controls.Add((System.Windows.Forms.Control)(this.colorEditFHLD));
            this.groupBoxHLD.Controls.Add((System.Windows.Forms.Control)(this.TextFHLD));
            this.groupBoxHLD.Controls.Add((System.Windows.Forms.Control)(this.TextBHLD));
            this.groupBoxHLD.Location = new System.Drawing.Point(12, 12);
            this.groupBoxHLD.Name = "groupBoxHLD";
            this.groupBoxHLD.Size = new System.Drawing.Size(360, 52);
            this.groupBoxHLD.TabIndex = 0;
            this.groupBoxHLD.Text = "Стиль при выходе за диапазон";
            this.groupBoxHLD.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBHLD
            // 
            this.colorEditBHLD.EditValue = System.Drawing.Color.Empty;
            this.colorEditBHLD.Location = new System.Drawing.Point(229, 23);
            this.colorEditBHLD.Name = "colorEditBHLD";
            this.colorEditBHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBHLD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBHLD.Size = new System.Drawing.Size(125, 20);
            this.colorEditBHLD.TabIndex = 3;
            // 
            // colorEditFHLD
            // 
            this.colorEditFHLD.EditValue = System.Drawing.Color.Empty;
            this.colorEditFHLD.Location = new System.Drawing.Point(53, 23);
            this.colorEditFHLD.Name = "colorEditFHLD";
            this.colorEditFHLD.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFHLD.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFHLD.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFHLD.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFHLD.Size = new System.Drawing.Size(125, 20);
            this.colorEditFHLD.TabIndex = 1;
            // 
            // TextFHLD
            // 
            this.TextFHLD.Location = new System.Drawing.Point(7, 25);
            this.TextFHLD.Name = "TextFHLD";
            this.TextFHLD.Size = new System.Drawing.Size(33, 13);
            this.TextFHLD.TabIndex = 0;
            this.TextFHLD.Text = "Текст:";
            // 
            // TextBHLD
            // 
            this.TextBHLD.Location = new System.Drawing.Point(190, 25);
            this.TextBHLD.Name = "TextBHLD";
            this.TextBHLD.Size = new System.Drawing.Size(24, 13);
            this.TextBHLD.TabIndex = 2;
            this.TextBHLD.Text = "Фон:";
            // 
            // groupBoxHLAG
            // 
            this.groupBoxHLAG.Controls.Add((System.Windows.Forms.Control)(this.colorEditBHLAG));
            this.groupBoxHLAG.Controls.Add((System.Windows.Forms.Control)(this.colorEditFHLAG));
            this.groupBoxHLAG.Controls.Add((System.Windows.Forms.Control)(this.TextFHLAG));
            this.groupBoxHLAG.Controls.Add((System.Windows.Forms.Control)(this.TextBHLAG));
            this.groupBoxHLAG.Location = new System.Drawing.Point(12, 68);
            this.groupBoxHLAG.Name = "groupBoxHLAG";
            this.groupBoxHLAG.Size = new System.Drawing.Size(360, 52);
            this.groupBoxHLAG.TabIndex = 1;
            this.groupBoxHLAG.Text = "Стиль при выходе за аварийный диапазон";
            this.groupBoxHLAG.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBHLAG
            // 
            this.colorEditBHLAG.EditValue = System.Drawing.Color.Empty;
            this.colorEditBHLAG.Location = new System.Drawing.Point(229, 23);
            this.colorEditBHLAG.Name = "colorEditBHLAG";
            this.colorEditBHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBHLAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBHLAG.Size = new System.Drawing.Size(125, 20);
            this.colorEditBHLAG.TabIndex = 3;
            // 
            // colorEditFHLAG
            // 
            this.colorEditFHLAG.EditValue = System.Drawing.Color.Empty;
            this.colorEditFHLAG.Location = new System.Drawing.Point(53, 23);
            this.colorEditFHLAG.Name = "colorEditFHLAG";
            this.colorEditFHLAG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFHLAG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFHLAG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFHLAG.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFHLAG.Size = new System.Drawing.Size(125, 20);
            this.colorEditFHLAG.TabIndex = 1;
            // 
            // TextFHLAG
            // 
            this.TextFHLAG.Location = new System.Drawing.Point(7, 25);
            this.TextFHLAG.Name = "TextFHLAG";
            this.TextFHLAG.Size = new System.Drawing.Size(33, 13);
            this.TextFHLAG.TabIndex = 0;
            this.TextFHLAG.Text = "Текст:";
            // 
            // TextBHLAG
            // 
            this.TextBHLAG.Location = new System.Drawing.Point(190, 25);
            this.TextBHLAG.Name = "TextBHLAG";
            this.TextBHLAG.Size = new System.Drawing.Size(24, 13);
            this.TextBHLAG.TabIndex = 2;
            this.TextBHLAG.Text = "Фон:";
            // 
            // groupBoxHLRG
            // 
            this.groupBoxHLRG.Controls.Add((System.Windows.Forms.Control)(this.colorEditBHLRG));
            this.groupBoxHLRG.Controls.Add((System.Windows.Forms.Control)(this.colorEditFHLRG));
            this.groupBoxHLRG.Controls.Add((System.Windows.Forms.Control)(this.TextFHLRG));
            this.groupBoxHLRG.Controls.Add((System.Windows.Forms.Control)(this.TextBHLRG));
            this.groupBoxHLRG.Location = new System.Drawing.Point(12, 124);
            this.groupBoxHLRG.Name = "groupBoxHLRG";
            this.groupBoxHLRG.Size = new System.Drawing.Size(360, 52);
            this.groupBoxHLRG.TabIndex = 2;
            this.groupBoxHLRG.Text = "Стиль при выходе за регламентный диапазон";
            this.groupBoxHLRG.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBHLRG
            // 
            this.colorEditBHLRG.EditValue = System.Drawing.Color.Empty;
            this.colorEditBHLRG.Location = new System.Drawing.Point(229, 23);
            this.colorEditBHLRG.Name = "colorEditBHLRG";
            this.colorEditBHLRG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBHLRG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBHLRG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBHLRG.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBHLRG.Size = new System.Drawing.Size(125, 20);
            this.colorEditBHLRG.TabIndex = 3;
            // 
            // colorEditFHLRG
            // 
            this.colorEditFHLRG.EditValue = System.Drawing.Color.Empty;
            this.colorEditFHLRG.Location = new System.Drawing.Point(53, 23);
            this.colorEditFHLRG.Name = "colorEditFHLRG";
            this.colorEditFHLRG.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFHLRG.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFHLRG.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFHLRG.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFHLRG.Size = new System.Drawing.Size(125, 20);
            this.colorEditFHLRG.TabIndex = 1;
            // 
            // TextFHLRG
            // 
            this.TextFHLRG.Location = new System.Drawing.Point(7, 25);
            this.TextFHLRG.Name = "TextFHLRG";
            this.TextFHLRG.Size = new System.Drawing.Size(33, 13);
            this.TextFHLRG.TabIndex = 0;
            this.TextFHLRG.Text = "Текст:";
            // 
            // TextBHLRG
            // 
            this.TextBHLRG.Location = new System.Drawing.Point(190, 25);
            this.TextBHLRG.Name = "TextBHLRG";
            this.TextBHLRG.Size = new System.Drawing.Size(24, 13);
            this.TextBHLRG.TabIndex = 2;
            this.TextBHLRG.Text = "Фон:";
            // 
            // ButOK
            // 
            this.ButOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButOK.Location = new System.Drawing.Point(216, 468);
            this.ButOK.Name = "ButOK";
            this.ButOK.Size = new System.Drawing.Size(75, 23);
            this.ButOK.TabIndex = 9;
            this.ButOK.Text = "OK";
            this.ButOK.Click += new System.EventHandler(this.ButOK_Click);
            // 
            // ButLegendDefault
            // 
            this.ButLegendDefault.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ButLegendDefault.Location = new System.Drawing.Point(12, 468);
            this.ButLegendDefault.Name = "ButLegendDefault";
            this.ButLegendDefault.Size = new System.Drawing.Size(100, 23);
            this.ButLegendDefault.TabIndex = 8;
            this.ButLegendDefault.Text = "По умолчанию";
            this.ButLegendDefault.Click += new System.EventHandler(this.ButLegendDefault_Click);
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.Location = new System.Drawing.Point(297, 468);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(75, 23);
            this.ButCancel.TabIndex = 10;
            this.ButCancel.Text = "Отмена";
            this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
            // 
            // groupBoxFormatErr
            // 
            this.groupBoxFormatErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditBFormatErr));
            this.groupBoxFormatErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditFFormatErr));
            this.groupBoxFormatErr.Controls.Add((System.Windows.Forms.Control)(this.TextFFormatErr));
            this.groupBoxFormatErr.Controls.Add((System.Windows.Forms.Control)(this.TextBFormatErr));
            this.groupBoxFormatErr.Location = new System.Drawing.Point(12, 404);
            this.groupBoxFormatErr.Name = "groupBoxFormatErr";
            this.groupBoxFormatErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxFormatErr.TabIndex = 7;
            this.groupBoxFormatErr.Text = "Стиль при неверном формате";
            this.groupBoxFormatErr.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBFormatErr
            // 
            this.colorEditBFormatErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBFormatErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBFormatErr.Name = "colorEditBFormatErr";
            this.colorEditBFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBFormatErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBFormatErr.TabIndex = 3;
            // 
            // colorEditFFormatErr
            // 
            this.colorEditFFormatErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFFormatErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFFormatErr.Name = "colorEditFFormatErr";
            this.colorEditFFormatErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFFormatErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFFormatErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFFormatErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFFormatErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFFormatErr.TabIndex = 1;
            // 
            // TextFFormatErr
            // 
            this.TextFFormatErr.Location = new System.Drawing.Point(7, 25);
            this.TextFFormatErr.Name = "TextFFormatErr";
            this.TextFFormatErr.Size = new System.Drawing.Size(33, 13);
            this.TextFFormatErr.TabIndex = 0;
            this.TextFFormatErr.Text = "Текст:";
            // 
            // TextBFormatErr
            // 
            this.TextBFormatErr.Location = new System.Drawing.Point(190, 25);
            this.TextBFormatErr.Name = "TextBFormatErr";
            this.TextBFormatErr.Size = new System.Drawing.Size(24, 13);
            this.TextBFormatErr.TabIndex = 2;
            this.TextBFormatErr.Text = "Фон:";
            // 
            // groupBoxNotCriticalErr
            // 
            this.groupBoxNotCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditBNotCriticalErr));
            this.groupBoxNotCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditFNotCriticalErr));
            this.groupBoxNotCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.TextFNotCriticalErr));
            this.groupBoxNotCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.TextBNotCriticalErr));
            this.groupBoxNotCriticalErr.Location = new System.Drawing.Point(12, 348);
            this.groupBoxNotCriticalErr.Name = "groupBoxNotCriticalErr";
            this.groupBoxNotCriticalErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxNotCriticalErr.TabIndex = 6;
            this.groupBoxNotCriticalErr.Text = "Стиль при некритической ошибке";
            this.groupBoxNotCriticalErr.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBNotCriticalErr
            // 
            this.colorEditBNotCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBNotCriticalErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBNotCriticalErr.Name = "colorEditBNotCriticalErr";
            this.colorEditBNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBNotCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBNotCriticalErr.TabIndex = 3;
            // 
            // colorEditFNotCriticalErr
            // 
            this.colorEditFNotCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFNotCriticalErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFNotCriticalErr.Name = "colorEditFNotCriticalErr";
            this.colorEditFNotCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFNotCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFNotCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFNotCriticalErr.TabIndex = 1;
            // 
            // TextFNotCriticalErr
            // 
            this.TextFNotCriticalErr.Location = new System.Drawing.Point(7, 25);
            this.TextFNotCriticalErr.Name = "TextFNotCriticalErr";
            this.TextFNotCriticalErr.Size = new System.Drawing.Size(33, 13);
            this.TextFNotCriticalErr.TabIndex = 0;
            this.TextFNotCriticalErr.Text = "Текст:";
            // 
            // TextBNotCriticalErr
            // 
            this.TextBNotCriticalErr.Location = new System.Drawing.Point(190, 25);
            this.TextBNotCriticalErr.Name = "TextBNotCriticalErr";
            this.TextBNotCriticalErr.Size = new System.Drawing.Size(24, 13);
            this.TextBNotCriticalErr.TabIndex = 2;
            this.TextBNotCriticalErr.Text = "Фон:";
            // 
            // groupBoxCriticalErr
            // 
            this.groupBoxCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditBCriticalErr));
            this.groupBoxCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.colorEditFCriticalErr));
            this.groupBoxCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.TextFCriticalErr));
            this.groupBoxCriticalErr.Controls.Add((System.Windows.Forms.Control)(this.TextBCriticalErr));
            this.groupBoxCriticalErr.Location = new System.Drawing.Point(12, 292);
            this.groupBoxCriticalErr.Name = "groupBoxCriticalErr";
            this.groupBoxCriticalErr.Size = new System.Drawing.Size(360, 52);
            this.groupBoxCriticalErr.TabIndex = 5;
            this.groupBoxCriticalErr.Text = "Стиль при критической ошибке";
            this.groupBoxCriticalErr.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBCriticalErr
            // 
            this.colorEditBCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditBCriticalErr.Location = new System.Drawing.Point(229, 23);
            this.colorEditBCriticalErr.Name = "colorEditBCriticalErr";
            this.colorEditBCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditBCriticalErr.TabIndex = 3;
            // 
            // colorEditFCriticalErr
            // 
            this.colorEditFCriticalErr.EditValue = System.Drawing.Color.Empty;
            this.colorEditFCriticalErr.Location = new System.Drawing.Point(53, 23);
            this.colorEditFCriticalErr.Name = "colorEditFCriticalErr";
            this.colorEditFCriticalErr.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFCriticalErr.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFCriticalErr.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFCriticalErr.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFCriticalErr.Size = new System.Drawing.Size(125, 20);
            this.colorEditFCriticalErr.TabIndex = 1;
            // 
            // TextFCriticalErr
            // 
            this.TextFCriticalErr.Location = new System.Drawing.Point(7, 25);
            this.TextFCriticalErr.Name = "TextFCriticalErr";
            this.TextFCriticalErr.Size = new System.Drawing.Size(33, 13);
            this.TextFCriticalErr.TabIndex = 0;
            this.TextFCriticalErr.Text = "Текст:";
            // 
            // TextBCriticalErr
            // 
            this.TextBCriticalErr.Location = new System.Drawing.Point(190, 25);
            this.TextBCriticalErr.Name = "TextBCriticalErr";
            this.TextBCriticalErr.Size = new System.Drawing.Size(24, 13);
            this.TextBCriticalErr.TabIndex = 2;
            this.TextBCriticalErr.Text = "Фон:";
            // 
            // groupBoxDisabled
            // 
            this.groupBoxDisabled.Controls.Add((System.Windows.Forms.Control)(this.colorEditBDisabled));
            this.groupBoxDisabled.Controls.Add((System.Windows.Forms.Control)(this.colorEditFDisabled));
            this.groupBoxDisabled.Controls.Add((System.Windows.Forms.Control)(this.TextFDisabled));
            this.groupBoxDisabled.Controls.Add((System.Windows.Forms.Control)(this.TextBDisabled));
            this.groupBoxDisabled.Location = new System.Drawing.Point(12, 236);
            this.groupBoxDisabled.Name = "groupBoxDisabled";
            this.groupBoxDisabled.Size = new System.Drawing.Size(360, 52);
            this.groupBoxDisabled.TabIndex = 4;
            this.groupBoxDisabled.Text = "Стиль при отсутствии связи";
            this.groupBoxDisabled.TextPadding = new System.Windows.Forms.Padding(5);
            // 
            // colorEditBDisabled
            // 
            this.colorEditBDisabled.EditValue = System.Drawing.Color.Empty;
            this.colorEditBDisabled.Location = new System.Drawing.Point(229, 23);
            this.colorEditBDisabled.Name = "colorEditBDisabled";
            this.colorEditBDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditBDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditBDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditBDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditBDisabled.Size = new System.Drawing.Size(125, 20);
            this.colorEditBDisabled.TabIndex = 3;
            // 
            // colorEditFDisabled
            // 
            this.colorEditFDisabled.EditValue = System.Drawing.Color.Empty;
            this.colorEditFDisabled.Location = new System.Drawing.Point(53, 23);
            this.colorEditFDisabled.Name = "colorEditFDisabled";
            this.colorEditFDisabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.colorEditFDisabled.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.colorEditFDisabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.colorEditFDisabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.colorEditFDisabled.Size = new System.Drawing.Size(125, 20);
            this.colorEditFDisabled.TabIndex = 1;
            // 
            // TextFDisabled
            // 
            this.TextFDisabled.Location = new System.Drawing.Point(7, 25);
            this.TextFDisabled.Name = "TextFDisabled";
            this.TextFDisabled.Size = new System.Drawing.Size(33, 13);
            this.TextFDisabled.TabIndex = 0;
            this.TextFDisabled.Text = "Текст:";
            // 
            // TextBDisabled
            // 
            this.TextBDisabled.Location = new System.Drawing.Point(190, 25);
            this.TextBDisabled.Name = "TextBDisabled";
            this.TextBDisabled.Size = new System.Drawing.Size(24, 13);
            this.TextBDisabled.TabIndex = 2;
            this.TextBDisabled.Text = "Фон:";
            // 
            // SchemaItemLegendLabelValue
            // 
            this.AcceptButton = this.ButOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.CancelButton = this.ButCancel;
            this.ClientSize = new System.Drawing.Size(384, 503);
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxFormatErr));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxNotCriticalErr));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxCriticalErr));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxDisabled));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxHLD));
            this.Controls.Add((System.Windows.Forms.Control)(this.ButCancel));
            this.Controls.Add((System.Windows.Forms.Control)(this.ButLegendDefault));
            this.Controls.Add((System.Windows.Forms.Control)(this.ButOK));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxHLRG));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxHLAG));
            this.Controls.Add((System.Windows.Forms.Control)(this.groupBoxShowValue));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimumSize = new System.Drawing.Size(350, 440);
            this.Name = "SchemaItemLegendLabelValue";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Стили отображения";
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxShowValue)).EndInit();
            this.groupBoxShowValue.ResumeLayout(false);
            this.groupBoxShowValue.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBShowValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFShowValue.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLD)).EndInit();
            this.groupBoxHLD.ResumeLayout(false);
            this.groupBoxHLD.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLD.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLAG)).EndInit();
            this.groupBoxHLAG.ResumeLayout(false);
            this.groupBoxHLAG.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLAG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLAG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxHLRG)).EndInit();
            this.groupBoxHLRG.ResumeLayout(false);
            this.groupBoxHLRG.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBHLRG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFHLRG.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxFormatErr)).EndInit();
            this.groupBoxFormatErr.ResumeLayout(false);
            this.groupBoxFormatErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBFormatErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFFormatErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxNotCriticalErr)).EndInit();
            this.groupBoxNotCriticalErr.ResumeLayout(false);
            this.groupBoxNotCriticalErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBNotCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFNotCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxCriticalErr)).EndInit();
            this.groupBoxCriticalErr.ResumeLayout(false);
            this.groupBoxCriticalErr.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFCriticalErr.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxDisabled)).EndInit();
            this.groupBoxDisabled.ResumeLayout(false);
            this.groupBoxDisabled.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditBDisabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.colorEditFDisabled.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #region Объекты формы

        /// <summary>
        /// Group boxes and labels serve layout only. Outside InitializeComponent, code reads the
        /// colour editors and ButLegendDefault but none of these.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl groupBoxShowValue;
        private DevExpress.XtraEditors.LabelControl TextBShowValue;
        private DevExpress.XtraEditors.LabelControl TextFShowValue;
        private DevExpress.XtraEditors.GroupControl groupBoxHLD;
        private DevExpress.XtraEditors.LabelControl TextBHLD;
        private DevExpress.XtraEditors.GroupControl groupBoxHLAG;
        private DevExpress.XtraEditors.LabelControl TextFHLAG;
        private DevExpress.XtraEditors.LabelControl TextBHLAG;
        private DevExpress.XtraEditors.GroupControl groupBoxHLRG;
        private DevExpress.XtraEditors.LabelControl TextFHLRG;
        private DevExpress.XtraEditors.LabelControl TextBHLRG;
        private DevExpress.XtraEditors.LabelControl TextFHLD;
        /// <summary>
        /// The three buttons are public, unlike every other control, so code outside the form can
        /// reach them. AcceptButton and CancelButton bind OK to Enter and Cancel to Escape.
        /// </summary>
        public DevExpress.XtraEditors.SimpleButton ButOK;
        public DevExpress.XtraEditors.SimpleButton ButLegendDefault;
        public DevExpress.XtraEditors.SimpleButton ButCancel;
        /// <summary>
        /// In each group, the F editor at x = 53 follows the "Текст:" label and holds the text
        /// colour. The B editor at x = 229 follows the "Фон:" label and holds the background. Tab
        /// order inside a group runs label, F editor, label, B editor (0 to 3).
        /// </summary>
        private DevExpress.XtraEditors.ColorEdit colorEditBHLD;
        private DevExpress.XtraEditors.ColorEdit colorEditFHLD;
        private DevExpress.XtraEditors.ColorEdit colorEditBHLAG;
        private DevExpress.XtraEditors.ColorEdit colorEditFHLAG;
        private DevExpress.XtraEditors.GroupControl groupBoxFormatErr;
        private DevExpress.XtraEditors.ColorEdit colorEditBFormatErr;
        private DevExpress.XtraEditors.ColorEdit colorEditFFormatErr;
        private DevExpress.XtraEditors.LabelControl TextFFormatErr;
        private DevExpress.XtraEditors.LabelControl TextBFormatErr;
        private DevExpress.XtraEditors.GroupControl groupBoxNotCriticalErr;
        private DevExpress.XtraEditors.ColorEdit colorEditBNotCriticalErr;
        private DevExpress.XtraEditors.ColorEdit colorEditFNotCriticalErr;
        private DevExpress.XtraEditors.LabelControl TextFNotCriticalErr;
        private DevExpress.XtraEditors.LabelControl TextBNotCriticalErr;
        private DevExpress.XtraEditors.GroupControl groupBoxCriticalErr;
        private DevExpress.XtraEditors.ColorEdit colorEditBCriticalErr;
        private DevExpress.XtraEditors.ColorEdit colorEditFCriticalErr;
        private DevExpress.XtraEditors.LabelControl TextFCriticalErr;
        private DevExpress.XtraEditors.LabelControl TextBCriticalErr;
        private DevExpress.XtraEditors.GroupControl groupBoxDisabled;
        private DevExpress.XtraEditors.ColorEdit colorEditBDisabled;
        private DevExpress.XtraEditors.ColorEdit colorEditFDisabled;
        private DevExpress.XtraEditors.LabelControl TextFDisabled;
        private DevExpress.XtraEditors.LabelControl TextBDisabled;
        private DevExpress.XtraEditors.ColorEdit colorEditFHLRG;
        private DevExpress.XtraEditors.ColorEdit colorEditBHLRG;
        private DevExpress.XtraEditors.ColorEdit colorEditBShowValue;
        private DevExpress.XtraEditors.ColorEdit colorEditFShowValue;
        #endregion //Объекты формы

        #endregion
    }
}
