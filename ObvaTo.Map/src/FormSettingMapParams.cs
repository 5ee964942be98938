/*
 * A modal settings dialog for map display and parameter-archive options. The caller fills the
 * public F-fields, calls FillData to copy them into the controls, and then shows the form.
 * ButOK_Click reads the controls back into those fields, sets DialogResult.OK and closes;
 * ButCancel_Click leaves the fields untouched. The CheckedChanged handlers only show or hide the
 * archive-type panel, the time panel, and the date and hour pickers. FSavingChanges mutes
 * SaveChanges while FillData sets controls from code.
 */
using System;
using System.ComponentModel;
using ObvaTo.Forms;
using ObvaTo.Data;
using System.Windows.Forms;

namespace ObvaTo.Map
{
    public class FormSettingMapParams : VspForm
    {
        public bool FViewParams;
        public bool FAutoUpdateParams;
        /// <summary>
        /// Defaults to the moment the form is constructed, unless the caller overwrites it before
        /// FillData.
        /// </summary>
        public DateTime FDataTime = DateTime.Now;
        /// <summary>
        /// Copied into hourDay, whose range is 0 to 23. NumericUpDown throws
        /// ArgumentOutOfRangeException when Value is set outside that range.
        /// </summary>
        public int FHour;
        public Boolean FAllowEquip = true;
        public Boolean FAllowEquipAssignScheme = true;
        /// <summary>
        /// Opaque black, since FromArgb(r, g, b) sets alpha to 255.
        /// </summary>
        public System.Drawing.Color FTextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
        public Double FTextSize = 0.5;

        /// <summary>
        /// False only for the duration of FillData. SaveChanges returns early while it is false.
        /// The other two handlers do not check it, so they still run when FillData sets their radio
        /// buttons.
        /// </summary>
        private Boolean FSavingChanges = true;

        public FormSettingMapParams()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must run after the caller has set the F-fields and before the form is shown. Otherwise
        /// the controls keep their designer defaults.
        /// </summary>
        public void FillData()
        {
            FSavingChanges = false;
            checkViewParams.Checked = FViewParams;
            checkAutoUpdateParams.Checked = FAutoUpdateParams;
            checkAllowEquip.Checked = FAllowEquip;
            checkAllowEquipAssignScheme.Checked = FAllowEquipAssignScheme;
            colorEditFColor.EditValue = FTextColor;
            // Matches numTextSize.Minimum of 0.1, because a smaller Value would throw. For
            // example, 0.05 becomes 0.1 in both the field and the control.
            if (FTextSize < 0.1)
            {
                FTextSize = 0.1;
            }
            numTextSize.Value = (decimal)FTextSize;
            // Curr hides both the archive-type and time panels. Day hides the hour radio and
            // picker, and Hour shows them.
            switch (FTypeArch)
            {
                case MapArchiveTypeEnum.Day:
                    checkArch.Checked = true;
                    panelArchiveType.Visible = true;
                    panelTime.Visible = true;
                    checkDayArch.Checked = true;
                    checkHour.Visible = false;
                    hourDay.Visible = false;
                    break;
                case MapArchiveTypeEnum.Hour:
                    checkArch.Checked = true;
                    panelArchiveType.Visible = true;
                    panelTime.Visible = true;
                    checkHourArch.Checked = true;
                    checkHour.Visible = true;
                    hourDay.Visible = true;
                    break;
                case MapArchiveTypeEnum.Curr:
                    checkCurr.Checked = true;
                    panelArchiveType.Visible = false;
                    panelTime.Visible = false;
                    break;
            }
            // Both pickers are reset to visible here, so the view switch below decides their final
            // state over the archive switch above. For example, with Day plus view Hour, hourDay
            // ends visible while checkHour stays hidden.
            timeDay.Visible = true;
            hourDay.Visible = true;
            switch (FTypeArchView)
            {
                case MapArchiveTypeViewEnum.Hour:
                    checkHour.Checked = true;
                    timeDay.Visible = false;
                    break;
                case MapArchiveTypeViewEnum.Date:
                    checkDataTime.Checked = true;
                    // On a date, the hour picker is shown only for an hourly archive.
                    if (checkDayArch.Checked == true)
                    {
                        hourDay.Visible = false;
                    }
                    else if (checkHourArch.Checked == true)
                    {
                        hourDay.Visible = true;
                    }
                    break;
                case MapArchiveTypeViewEnum.PreviousHour:
                    checkPreviousHour.Checked = true;
                    timeDay.Visible = false;
                    hourDay.Visible = false;
                    break;
                case MapArchiveTypeViewEnum.CurrentHour:
                    checkCurrentHour.Checked = true;
                    timeDay.Visible = false;
                    hourDay.Visible = false;
                    break;
                case MapArchiveTypeViewEnum.LastRecord:
                    checkLastRecord.Checked = true;
                    timeDay.Visible = false;
                    hourDay.Visible = false;
                    break;
            }
            // Set after the switches. This runs whether or not the pickers are visible, so a
            // hidden picker still carries the caller's value.
            timeDay.Value = FDataTime;
            hourDay.Value = (decimal)FHour;
            FSavingChanges = true;
        }

        /// <summary>
        /// DialogResult is set before Close so the caller of ShowDialog sees OK.
        /// </summary>
        private void ButOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            FViewParams = checkViewParams.Checked;
            FAutoUpdateParams = checkAutoUpdateParams.Checked;
            FAllowEquip = checkAllowEquip.Checked;
            FAllowEquipAssignScheme = checkAllowEquipAssignScheme.Checked;

            // With the archive option checked but neither archive radio selected, the result falls
            // back to Hour. If checkArch is not checked, the result is Curr, even when checkCurr
            // is not selected either.
            if (checkArch.Checked == true)
            {
                if (checkDayArch.Checked == true)
                {
                    FTypeArch = MapArchiveTypeEnum.Day;
                }
                else if (checkHourArch.Checked == true)
                {
                    FTypeArch = MapArchiveTypeEnum.Hour;
                }
                else
                {
                    FTypeArch = MapArchiveTypeEnum.Hour;
                }
            }
            else
            {
                FTypeArch = MapArchiveTypeEnum.Curr;
            }

            // The first checked radio wins. When none is checked, the result is LastRecord.
            if (checkHour.Checked == true)
            {
                FTypeArchView = MapArchiveTypeViewEnum.Hour;
            }
            else if (checkDataTime.Checked == true)
            {
                FTypeArchView = MapArchiveTypeViewEnum.Date;
            }
            else if (checkPreviousHour.Checked == true)
            {
                FTypeArchView = MapArchiveTypeViewEnum.PreviousHour;
            }
            else if (checkCurrentHour.Checked == true)
            {
                FTypeArchView = MapArchiveTypeViewEnum.CurrentHour;
            }
            else if (checkLastRecord.Checked == true)
            {
                FTypeArchView = MapArchiveTypeViewEnum.LastRecord;
            }
            else
            {
                FTypeArchView = MapArchiveTypeViewEnum.LastRecord;
            }
            // Both values are copied even when the pickers are hidden, so the caller gets whatever
            // they last held.
            FDataTime = timeDay.Value;
            FHour = (int)hourDay.Value;
            // The cast requires EditValue to hold a Color. Any other type throws
            // InvalidCastException.
            FTextColor = (System.Drawing.Color)colorEditFColor.EditValue;
            FTextSize = (double)numTextSize.Value;
            Close();
        }

        /// <summary>
        /// No field is written, so the caller keeps its previous values.
        /// </summary>
        private void ButCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Wired to the auto-update checkbox and both archive-type radios. It only toggles the hour
        /// radio and picker, and no field is written. If neither archive radio is checked, nothing
        /// changes.
        /// </summary>
        private void SaveChanges(object sender, EventArgs e)
        {
            if (!FSavingChanges) return;

            if (checkDayArch.Checked == true)
            {
                checkHour.Visible = false;
                hourDay.Visible = false;
            }
            else if (checkHourArch.Checked == true)
            {
                checkHour.Visible = true;
                hourDay.Visible = true;
            }
        }

        /// <summary>
        /// Wired only to checkDataTime and checkHour. It also fires when either of them becomes
        /// unchecked. Both pickers start visible, and then the checked view option hides what it
        /// does not need.
        /// </summary>
        private void checkTypeArchView_CheckedChanged(object sender, EventArgs e)
        {
            timeDay.Visible = true;
            hourDay.Visible = true;
            if (checkHour.Checked == true)
            {
                timeDay.Visible = false;
            }
            else if (checkDataTime.Checked == true)
            {
                if (checkDayArch.Checked == true)
                {
                    checkHour.Visible = false;
                    hourDay.Visible = false;
                }
                else if (checkHourArch.Checked == true)
                {
                    checkHour.Visible = true;
                    hourDay.Visible = true;
                }
            }
            else if (checkPreviousHour.Checked == true)
            {
                timeDay.Visible = false;
                hourDay.Visible = false;
            }
            else if (checkCurrentHour.Checked == true)
            {
                timeDay.Visible = false;
                hourDay.Visible = false;
            }
            else if (checkLastRecord.Checked == true)
            {
                timeDay.Visible = false;
                hourDay.Visible = false;
            }
        }

        /// <summary>
        /// Wired only to checkArch, and it fires on both check and uncheck. If neither checkArch
        /// nor checkCurr is checked, the panels keep their current visibility.
        /// </summary>
        private void checkArchCurr_CheckedChanged(object sender, EventArgs e)
        {
            if (checkArch.Checked == true)
            {
                panelArchiveType.Visible = true;
                panelTime.Visible = true;
            }
            else if (checkCurr.Checked == true)
            {
                panelArchiveType.Visible = false;
                panelTime.Visible = false;
            }
        }


        /// <summary>
        /// Disposes the designer container when one exists, then lets the base form dispose the
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires the CheckedChanged and Click handlers. The
        /// decimal arrays with scale 65536 encode one decimal place, so numTextSize has Minimum and
        /// Increment 0.1 and starts at 0.5. ButCancel also carries DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSettingMapParams));
            ButCancel = new Button();
            ButOK = new Button();
            groupBoxSetLink = new GroupBox();
            label2 = new Label();
            label1 = new Label();
            numTextSize = new NumericUpDown();
            TextFColor = new Label();
            colorEditFColor = new DevExpress.XtraEditors.ColorEdit();
            checkAllowEquipAssignScheme = new CheckBox();
            checkAllowEquip = new CheckBox();
            checkViewParams = new CheckBox();
            checkAutoUpdateParams = new CheckBox();
            panelArchiveType = new GroupBox();
            checkHourArch = new RadioButton();
            checkDayArch = new RadioButton();
            panelTime = new GroupBox();
            checkPreviousHour = new RadioButton();
            checkDataTime = new RadioButton();
            timeDay = new DateTimePicker();
            hourDay = new NumericUpDown();
            checkCurrentHour = new RadioButton();
            checkLastRecord = new RadioButton();
            checkHour = new RadioButton();
            groupBox1 = new GroupBox();
            checkCurr = new RadioButton();
            checkArch = new RadioButton();
            groupBoxSetLink.SuspendLayout();
            ((ISupportInitialize)numTextSize).BeginInit();
            ((ISupportInitialize)colorEditFColor.Properties).BeginInit();
            panelArchiveType.SuspendLayout();
            panelTime.SuspendLayout();
            ((ISupportInitialize)hourDay).BeginInit();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // ButCancel
            // 
            ButCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            ButCancel.DialogResult = DialogResult.Cancel;
            ButCancel.Location = new System.Drawing.Point(177, 460);
            ButCancel.Name = "ButCancel";
            ButCancel.Size = new System.Drawing.Size(75, 23);
            ButCancel.TabIndex = 2;
            ButCancel.Text = "Отмена";
            ButCancel.UseVisualStyleBackColor = true;
            ButCancel.Click += ButCancel_Click;
            // 
            // ButOK
            // 
            ButOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            ButOK.Location = new System.Drawing.Point(96, 460);
            ButOK.Name = "ButOK";
            ButOK.Size = new System.Drawing.Size(75, 23);
            ButOK.TabIndex = 1;
            ButOK.Text = "OK";
            ButOK.UseVisualStyleBackColor = true;
            ButOK.Click += ButOK_Click;
            // 
            // groupBoxSetLink
            // 
            groupBoxSetLink.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            groupBoxSetLink.Controls.Add(label2);
            groupBoxSetLink.Controls.Add(label1);
            groupBoxSetLink.Controls.Add(numTextSize);
            groupBoxSetLink.Controls.Add(TextFColor);
            groupBoxSetLink.Controls.Add(colorEditFColor);
            groupBoxSetLink.Controls.Add(checkAllowEquipAssignScheme);
            groupBoxSetLink.Controls.Add(checkAllowEquip);
            groupBoxSetLink.Controls.Add(checkViewParams);
            groupBoxSetLink.Controls.Add(checkAutoUpdateParams);
            groupBoxSetLink.Location = new System.Drawing.Point(12, 12);
            groupBoxSetLink.Name = "groupBoxSetLink";
            groupBoxSetLink.Size = new System.Drawing.Size(240, 163);
            groupBoxSetLink.TabIndex = 0;
            groupBoxSetLink.TabStop = false;
            groupBoxSetLink.Text = "Настройки отображения";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(147, 139);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(77, 13);
            label2.TabIndex = 40;
            label2.Text = "размера узла";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 139);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(83, 13);
            label1.TabIndex = 39;
            label1.Text = "Размер текста";
            // 
            // numTextSize
            // 
            numTextSize.DecimalPlaces = 1;
            numTextSize.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            numTextSize.Location = new System.Drawing.Point(95, 137);
            numTextSize.Minimum = new decimal(new int[] { 1, 0, 0, 65536 });
            numTextSize.Name = "numTextSize";
            numTextSize.Size = new System.Drawing.Size(46, 20);
            numTextSize.TabIndex = 38;
            numTextSize.Value = new decimal(new int[] { 5, 0, 0, 65536 });
            // 
            // TextFColor
            // 
            TextFColor.AutoSize = true;
            TextFColor.Location = new System.Drawing.Point(6, 113);
            TextFColor.Name = "TextFColor";
            TextFColor.Size = new System.Drawing.Size(69, 13);
            TextFColor.TabIndex = 37;
            TextFColor.Text = "Цвет текста";
            // 
            // colorEditFColor
            // 
            colorEditFColor.EditValue = System.Drawing.Color.Empty;
            colorEditFColor.Location = new System.Drawing.Point(81, 109);
            colorEditFColor.Name = "colorEditFColor";
            colorEditFColor.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            colorEditFColor.Properties.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            colorEditFColor.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            colorEditFColor.Properties.LookAndFeel.UseWindowsXPTheme = true;
            colorEditFColor.Size = new System.Drawing.Size(125, 22);
            colorEditFColor.TabIndex = 36;
            // 
            // checkAllowEquipAssignScheme
            // 
            checkAllowEquipAssignScheme.AutoSize = true;
            checkAllowEquipAssignScheme.Checked = true;
            checkAllowEquipAssignScheme.CheckState = CheckState.Checked;
            checkAllowEquipAssignScheme.Location = new System.Drawing.Point(6, 86);
            checkAllowEquipAssignScheme.Name = "checkAllowEquipAssignScheme";
            checkAllowEquipAssignScheme.Size = new System.Drawing.Size(193, 17);
            checkAllowEquipAssignScheme.TabIndex = 35;
            checkAllowEquipAssignScheme.Text = "Отображать наименования схем";
            checkAllowEquipAssignScheme.UseVisualStyleBackColor = true;
            // 
            // checkAllowEquip
            // 
            checkAllowEquip.AutoSize = true;
            checkAllowEquip.Checked = true;
            checkAllowEquip.CheckState = CheckState.Checked;
            checkAllowEquip.Location = new System.Drawing.Point(6, 63);
            checkAllowEquip.Name = "checkAllowEquip";
            checkAllowEquip.Size = new System.Drawing.Size(216, 17);
            checkAllowEquip.TabIndex = 34;
            checkAllowEquip.Text = "Отображать наименования приборов";
            checkAllowEquip.UseVisualStyleBackColor = true;
            // 
            // checkViewParams
            // 
            checkViewParams.AutoSize = true;
            checkViewParams.Checked = true;
            checkViewParams.CheckState = CheckState.Checked;
            checkViewParams.Location = new System.Drawing.Point(6, 17);
            checkViewParams.Name = "checkViewParams";
            checkViewParams.Size = new System.Drawing.Size(148, 17);
            checkViewParams.TabIndex = 33;
            checkViewParams.Text = "Отображать параметры";
            checkViewParams.UseVisualStyleBackColor = true;
            // 
            // checkAutoUpdateParams
            // 
            checkAutoUpdateParams.AutoSize = true;
            checkAutoUpdateParams.Checked = true;
            checkAutoUpdateParams.CheckState = CheckState.Checked;
            checkAutoUpdateParams.Location = new System.Drawing.Point(6, 40);
            checkAutoUpdateParams.Name = "checkAutoUpdateParams";
            checkAutoUpdateParams.Size = new System.Drawing.Size(173, 17);
            checkAutoUpdateParams.TabIndex = 5;
            checkAutoUpdateParams.Text = "Автоматическое обновление";
            checkAutoUpdateParams.UseVisualStyleBackColor = true;
            checkAutoUpdateParams.CheckedChanged += SaveChanges;
            // 
            // panelArchiveType
            // 
            panelArchiveType.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            panelArchiveType.Controls.Add(checkHourArch);
            panelArchiveType.Controls.Add(checkDayArch);
            panelArchiveType.Location = new System.Drawing.Point(12, 238);
            panelArchiveType.Name = "panelArchiveType";
            panelArchiveType.Size = new System.Drawing.Size(240, 51);
            panelArchiveType.TabIndex = 3;
            panelArchiveType.TabStop = false;
            panelArchiveType.Text = "Тип архива";
            // 
            // checkHourArch
            // 
            checkHourArch.AutoSize = true;
            checkHourArch.Location = new System.Drawing.Point(122, 20);
            checkHourArch.Name = "checkHourArch";
            checkHourArch.Size = new System.Drawing.Size(69, 17);
            checkHourArch.TabIndex = 1;
            checkHourArch.TabStop = true;
            checkHourArch.Text = "Часовой";
            checkHourArch.UseVisualStyleBackColor = true;
            checkHourArch.CheckedChanged += SaveChanges;
            // 
            // checkDayArch
            // 
            checkDayArch.AutoSize = true;
            checkDayArch.Location = new System.Drawing.Point(6, 20);
            checkDayArch.Name = "checkDayArch";
            checkDayArch.Size = new System.Drawing.Size(73, 17);
            checkDayArch.TabIndex = 0;
            checkDayArch.TabStop = true;
            checkDayArch.Text = "Суточный";
            checkDayArch.UseVisualStyleBackColor = true;
            checkDayArch.CheckedChanged += SaveChanges;
            // 
            // panelTime
            // 
            panelTime.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            panelTime.Controls.Add(checkPreviousHour);
            panelTime.Controls.Add(checkDataTime);
            panelTime.Controls.Add(timeDay);
            panelTime.Controls.Add(hourDay);
            panelTime.Controls.Add(checkCurrentHour);
            panelTime.Controls.Add(checkLastRecord);
            panelTime.Controls.Add(checkHour);
            panelTime.Location = new System.Drawing.Point(12, 295);
            panelTime.Name = "panelTime";
            panelTime.Size = new System.Drawing.Size(240, 159);
            panelTime.TabIndex = 6;
            panelTime.TabStop = false;
            panelTime.Text = "Время";
            // 
            // checkPreviousHour
            // 
            checkPreviousHour.AutoSize = true;
            checkPreviousHour.Location = new System.Drawing.Point(6, 91);
            checkPreviousHour.Name = "checkPreviousHour";
            checkPreviousHour.Size = new System.Drawing.Size(157, 17);
            checkPreviousHour.TabIndex = 10;
            checkPreviousHour.TabStop = true;
            checkPreviousHour.Text = "за предыдущий час/сутки";
            checkPreviousHour.UseVisualStyleBackColor = true;
            // 
            // checkDataTime
            // 
            checkDataTime.AutoSize = true;
            checkDataTime.Location = new System.Drawing.Point(6, 19);
            checkDataTime.Name = "checkDataTime";
            checkDataTime.Size = new System.Drawing.Size(62, 17);
            checkDataTime.TabIndex = 8;
            checkDataTime.TabStop = true;
            checkDataTime.Text = "на дату";
            checkDataTime.UseVisualStyleBackColor = true;
            checkDataTime.CheckedChanged += checkTypeArchView_CheckedChanged;
            // 
            // timeDay
            // 
            timeDay.CustomFormat = "dd.MM.yyyy";
            timeDay.Format = DateTimePickerFormat.Custom;
            timeDay.Location = new System.Drawing.Point(25, 65);
            timeDay.Name = "timeDay";
            timeDay.Size = new System.Drawing.Size(122, 20);
            timeDay.TabIndex = 9;
            // 
            // hourDay
            // 
            hourDay.Location = new System.Drawing.Point(153, 65);
            hourDay.Maximum = new decimal(new int[] { 23, 0, 0, 0 });
            hourDay.Name = "hourDay";
            hourDay.Size = new System.Drawing.Size(46, 20);
            hourDay.TabIndex = 7;
            hourDay.Value = new decimal(new int[] { 3, 0, 0, 0 });
            // 
            // checkCurrentHour
            // 
            checkCurrentHour.AutoSize = true;
            checkCurrentHour.Location = new System.Drawing.Point(6, 114);
            checkCurrentHour.Name = "checkCurrentHour";
            checkCurrentHour.Size = new System.Drawing.Size(136, 17);
            checkCurrentHour.TabIndex = 4;
            checkCurrentHour.TabStop = true;
            checkCurrentHour.Text = "за текущий час/сутки";
            checkCurrentHour.UseVisualStyleBackColor = true;
            // 
            // checkLastRecord
            // 
            checkLastRecord.AutoSize = true;
            checkLastRecord.Location = new System.Drawing.Point(6, 137);
            checkLastRecord.Name = "checkLastRecord";
            checkLastRecord.Size = new System.Drawing.Size(79, 17);
            checkLastRecord.TabIndex = 2;
            checkLastRecord.TabStop = true;
            checkLastRecord.Text = "последняя";
            checkLastRecord.UseVisualStyleBackColor = true;
            // 
            // checkHour
            // 
            checkHour.AutoSize = true;
            checkHour.Location = new System.Drawing.Point(6, 42);
            checkHour.Name = "checkHour";
            checkHour.Size = new System.Drawing.Size(57, 17);
            checkHour.TabIndex = 0;
            checkHour.TabStop = true;
            checkHour.Text = "на час";
            checkHour.UseVisualStyleBackColor = true;
            checkHour.CheckedChanged += checkTypeArchView_CheckedChanged;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            groupBox1.Controls.Add(checkCurr);
            groupBox1.Controls.Add(checkArch);
            groupBox1.Location = new System.Drawing.Point(12, 181);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(240, 51);
            groupBox1.TabIndex = 7;
            groupBox1.TabStop = false;
            groupBox1.Text = "Параметры";
            // 
            // checkCurr
            // 
            checkCurr.AutoSize = true;
            checkCurr.Location = new System.Drawing.Point(122, 20);
            checkCurr.Name = "checkCurr";
            checkCurr.Size = new System.Drawing.Size(70, 17);
            checkCurr.TabIndex = 1;
            checkCurr.TabStop = true;
            checkCurr.Text = "Текущие";
            checkCurr.UseVisualStyleBackColor = true;
            // 
            // checkArch
            // 
            checkArch.AutoSize = true;
            checkArch.Location = new System.Drawing.Point(6, 20);
            checkArch.Name = "checkArch";
            checkArch.Size = new System.Drawing.Size(75, 17);
            checkArch.TabIndex = 0;
            checkArch.TabStop = true;
            checkArch.Text = "Архивные";
            checkArch.UseVisualStyleBackColor = true;
            checkArch.CheckedChanged += checkArchCurr_CheckedChanged;
            // 
            // FormSettingMapParams
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(264, 495);
            Controls.Add(groupBox1);
            Controls.Add(panelTime);
            Controls.Add(panelArchiveType);
            Controls.Add(groupBoxSetLink);
            Controls.Add(ButCancel);
            Controls.Add(ButOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(270, 520);
            Name = "FormSettingMapParams";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Параметры";
            groupBoxSetLink.ResumeLayout(false);
            groupBoxSetLink.PerformLayout();
            ((ISupportInitialize)numTextSize).EndInit();
            ((ISupportInitialize)colorEditFColor.Properties).EndInit();
            panelArchiveType.ResumeLayout(false);
            panelArchiveType.PerformLayout();
            panelTime.ResumeLayout(false);
            panelTime.PerformLayout();
            ((ISupportInitialize)hourDay).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }

        private IContainer components;
        public Button ButCancel;
        public Button ButOK;
        private GroupBox groupBoxSetLink;
        private CheckBox checkAutoUpdateParams;
        private CheckBox checkViewParams;
        private GroupBox panelArchiveType;
        private RadioButton checkHourArch;
        private RadioButton checkDayArch;
        private GroupBox panelTime;
        private RadioButton checkCurrentHour;
        private RadioButton checkLastRecord;
        private RadioButton checkHour;
        private NumericUpDown hourDay;
        private RadioButton checkDataTime;
        private DateTimePicker timeDay;
        private RadioButton checkPreviousHour;
        /// <summary>
        /// These two defaults are what FillData displays when the caller does not set them.
        /// ButOK_Click overwrites both.
        /// </summary>
        public MapArchiveTypeEnum FTypeArch = MapArchiveTypeEnum.Hour;
        public MapArchiveTypeViewEnum FTypeArchView = MapArchiveTypeViewEnum.PreviousHour;
        private CheckBox checkAllowEquipAssignScheme;
        private CheckBox checkAllowEquip;
        private DevExpress.XtraEditors.ColorEdit colorEditFColor;
        private Label TextFColor;
        private GroupBox groupBox1;
        private RadioButton checkCurr;
        private RadioButton checkArch;
        private Label label2;
        private Label label1;
        private NumericUpDown numTextSize;
    }
}
