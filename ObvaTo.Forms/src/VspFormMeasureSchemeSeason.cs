/*
 * Edits one measure-scheme season entry (start date, season type and confirmation state) in a
 * small dialog. OnLoadData takes the entry and the list of existing entries from Params.Objects.
 * When no entry is passed, it creates one with defaults, then copies the entry's values into the
 * editors. The Save handler validates the editors and rejects a start date already used by another
 * non-removed entry in the list. It then writes the values back into the same entry object and
 * returns it through Params.Result; Cancel just closes without touching the entry.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Forms.MeasureSchemeSeason;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFormMeasureSchemeSeason : VspForm
    {
        /// <summary>
        /// Entry being edited, either passed in by the caller or created in OnLoadData; Save
        /// modifies it in place.
        /// </summary>
        private WrapMeasureSchemeSeason wrapMsSeason;
        /// <summary>
        /// All entries of the scheme, used only to detect duplicate start dates; OnLoadData throws
        /// if it is not supplied.
        /// </summary>
        private System.Collections.Generic.List<WrapMeasureSchemeSeason> msSeasons;
        private System.ComponentModel.IContainer components;
        private LabelControl labelControl1;
        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private LabelControl labelControl3;
        private VspDateEdit dateTimeStart;
        private ImageComboBoxEdit comboConfirm;
        private ImageComboBoxEdit comboSeason;
        private LabelControl labelControl2;

        protected override void OnLoadData()
        {
            Session = VspClient.Default.CreateUnitOfWork(true);

            // Objects are matched by type, so their order in Params.Objects does not matter; if
            // several of one type are passed, the last one wins.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj is WrapMeasureSchemeSeason)
                    wrapMsSeason = (WrapMeasureSchemeSeason) obj;
                else if (obj is System.Collections.Generic.List<WrapMeasureSchemeSeason>)
                    msSeasons = (System.Collections.Generic.List<WrapMeasureSchemeSeason>) obj;
            }

            if (msSeasons == null)
                throw new ArgumentNullException("EquipSeasons");

            // With no entry passed the dialog adds a new one, defaulting to today's date, winter,
            // not confirmed and power-hour as the source type, which this dialog never edits.
            if (wrapMsSeason == null)
            {
                wrapMsSeason = new WrapMeasureSchemeSeason(null)
                               {
                                   TimeStart = DateTime.Today,
                                   SeasonType = SeasonTypeEnum.Winter,
                                   ConfirmType = SeasonConfirmEnum.No,
                                   SourceType = PollDataTypeEnum.PowerHour
                               };
            }

            if (wrapMsSeason != null)
            {
                dateTimeStart.DateTime = wrapMsSeason.TimeStart;
                comboSeason.EditValue = wrapMsSeason.SeasonType;
                comboConfirm.EditValue = wrapMsSeason.ConfirmType;
            }

            IsDataLoaded = true;
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // EditValue is checked by type as well as against None, so an empty combo whose
            // EditValue is null also fails here.
            if (!(comboSeason.EditValue is SeasonTypeEnum season) || (season == SeasonTypeEnum.None))
            {
                XtraMessageBox.Show(this, "Необходимо выбрать режим.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (!(comboConfirm.EditValue is SeasonConfirmEnum confirm) || (confirm == SeasonConfirmEnum.None))
            {
                XtraMessageBox.Show(this, "Необходимо выбрать состояние.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The entry itself is excluded, so saving an existing entry with its own date passes,
            // and removed entries do not block a date; dates are compared exactly with ==.
            if (msSeasons.Any(c => !c.IsRemoved && (c != wrapMsSeason) && (c.TimeStart == dateTimeStart.DateTime)))
            {
                XtraMessageBox.Show(this, "Режим работы с такой датой начала уже существует.",
                    VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Values are written only after every check passes, so a rejected Save leaves the
            // entry unchanged.
            wrapMsSeason.TimeStart = dateTimeStart.DateTime;
            wrapMsSeason.SeasonType = season;
            wrapMsSeason.ConfirmType = confirm;
            // Only the Save path sets the result; the Cancel handler does not.
            Params.Result = wrapMsSeason;
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormMeasureSchemeSeason));
            labelControl1 = new LabelControl();
            panelControl2 = new PanelControl();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            labelControl3 = new LabelControl();
            dateTimeStart = new VspDateEdit();
            comboConfirm = new ImageComboBoxEdit();
            comboSeason = new ImageComboBoxEdit();
            labelControl2 = new LabelControl();
            ((System.ComponentModel.ISupportInitialize) panelControl2).BeginInit();
            panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) dateTimeStart.Properties.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize) dateTimeStart.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize) comboConfirm.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize) comboSeason.Properties).BeginInit();
            SuspendLayout();

            labelControl1.Location = new System.Drawing.Point(12, 12);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(69, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Дата начала:";

            panelControl2.Controls.Add(butOk);
            panelControl2.Controls.Add(butCancel);
            panelControl2.Dock = DockStyle.Bottom;
            panelControl2.Location = new System.Drawing.Point(0, 97);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(284, 45);
            panelControl2.TabIndex = 6;

            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            butOk.Location = new System.Drawing.Point(66, 10);
            butOk.Name = "butOk";
            butOk.Size = new System.Drawing.Size(100, 23);
            butOk.TabIndex = 0;
            butOk.Text = "Сохранить";
            butOk.Click += butOk_Click;

            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            butCancel.Location = new System.Drawing.Point(172, 10);
            butCancel.Name = "butCancel";
            butCancel.Size = new System.Drawing.Size(100, 23);
            butCancel.TabIndex = 1;
            butCancel.Text = "Отмена";
            butCancel.Click += butCancel_Click;

            labelControl3.Location = new System.Drawing.Point(12, 38);
            labelControl3.Name = "labelControl3";
            labelControl3.Size = new System.Drawing.Size(36, 13);
            labelControl3.TabIndex = 2;
            labelControl3.Tag = "pollDataProperties";
            labelControl3.Text = "Режим:";

            dateTimeStart.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            dateTimeStart.EditValue = null;
            dateTimeStart.Location = new System.Drawing.Point(98, 9);
            dateTimeStart.Name = "dateTimeStart";
            dateTimeStart.Properties.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
            dateTimeStart.Properties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Combo)});
            dateTimeStart.Properties.CalendarTimeEditing = DevExpress.Utils.DefaultBoolean.False;
            dateTimeStart.Properties.CalendarTimeProperties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Combo)});
            dateTimeStart.Size = new System.Drawing.Size(174, 20);
            dateTimeStart.TabIndex = 1;

            comboConfirm.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboConfirm.Location = new System.Drawing.Point(98, 61);
            comboConfirm.Name = "comboConfirm";
            comboConfirm.Properties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Combo)});
            comboConfirm.Size = new System.Drawing.Size(174, 20);
            comboConfirm.TabIndex = 5;

            comboSeason.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboSeason.Location = new System.Drawing.Point(98, 35);
            comboSeason.Name = "comboSeason";
            comboSeason.Properties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Combo)});
            comboSeason.Size = new System.Drawing.Size(174, 20);
            comboSeason.TabIndex = 3;

            labelControl2.Location = new System.Drawing.Point(12, 64);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(58, 13);
            labelControl2.TabIndex = 4;
            labelControl2.Tag = "pollDataProperties";
            labelControl2.Text = "Состояние:";

            AcceptButton = butOk;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new System.Drawing.Size(284, 142);
            Controls.Add(comboSeason);
            Controls.Add(comboConfirm);
            Controls.Add(dateTimeStart);
            Controls.Add(labelControl2);
            Controls.Add(labelControl3);
            Controls.Add(panelControl2);
            Controls.Add(labelControl1);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            IconOptions.Icon = (System.Drawing.Icon) resources.GetObject("VspFormMeasureSchemeSeason.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimumSize = new System.Drawing.Size(300, 100);
            Name = "VspFormMeasureSchemeSeason";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Режим работы";

            ((System.ComponentModel.ISupportInitialize) panelControl2).EndInit();
            panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize) dateTimeStart.Properties.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize) dateTimeStart.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize) comboConfirm.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize) comboSeason.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Each item carries the enum value itself, so a chosen item's EditValue is the enum type
        /// the Save checks expect; the text shown is the enum's description.
        /// </summary>
        private void AddSeasonItem(SeasonTypeEnum item)
        {
            comboSeason.Properties.Items.Add(new ImageComboBoxItem(VspCommonHelper.GetDescription<SeasonTypeEnum>(item), item));
        }

        private void AddConfirmItem(SeasonConfirmEnum item)
        {
            comboConfirm.Properties.Items.Add(new ImageComboBoxItem(VspCommonHelper.GetDescription<SeasonConfirmEnum>(item), item));
        }
    }
}
