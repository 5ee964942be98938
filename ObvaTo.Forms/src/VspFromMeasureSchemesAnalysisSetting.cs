/*
 * Dialog that turns analysis for one scheme event on or off across a set of measure schemes and
 * edits its parameters. OnLoadData reads the event, the summer flag and a scheme-to-setting
 * dictionary from Params.Objects, clones the schemes into its own unit of work, and picks a
 * parameter control by the event's group type. On save, existing database records are deleted when
 * analysis is disabled, or created and updated from the control when it is enabled, with commits
 * in batches. While the dialog is open it watches for user-rights changes and for database
 * removals of schemes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class VspFromMeasureSchemesAnalysisSetting : VspDataForm
    {
        private SchemeEventMeaning SchemeEvent;
        private bool IsSummer;
        /// <summary>
        /// Maps schemes cloned into Session to the caller's setting objects; the settings are the
        /// same instances, so saving also writes into them.
        /// </summary>
        protected Dictionary<DbMeasureScheme, AnalysisSetting> Data;
        /// <summary>
        /// Parameter editor for the event's group type; it is null when the group type has no
        /// editor, which leaves only the on/off combo.
        /// </summary>
        private VspAnalysisSettingBaseControl TypedControl;
        private IContainer components;

        public VspFromMeasureSchemesAnalysisSetting()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Есть ли права
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EventAnalysisSettingsUpdate, UserRightEnum.EventAnalysisUpdate);

            // Создаем сессию
            Session = VspClient.Default.CreateVspUnitOfWork(false);

            bool[] distincts;

            // Inputs are recognized by runtime type, so their order in Params.Objects does not
            // matter; a later object of the same type replaces an earlier one.
            foreach (var it in Params.Objects.Where(obj => obj is not null))
            {
                switch (it)
                {
                    case SchemeEventMeaning value:
                        SchemeEvent = value;
                        break;
                    case bool value:
                        IsSummer = value;
                        break;
                    case Dictionary<DbMeasureScheme, AnalysisSetting> value:
                    {
                        Data = new Dictionary<DbMeasureScheme, AnalysisSetting>();

                        foreach (var keyValuePair in value)
                        {
                            // Keys are re-read into this form's session so that edits and commits
                            // run through Session; the setting values are kept as given.
                            var scheme = VspDataHelper.CloneObject(Session, keyValuePair.Key);
                            Data[scheme] = keyValuePair.Value;
                        }

                        break;
                    }
                }
            }

            if (SchemeEvent == null)
            {
                throw new NullReferenceException(nameof(SchemeEvent));
            }

            // Every setting must exist and belong to the same scheme event as the dialog, because
            // one editor and one database query serve them all.
            if (Data == null || Data.Count == 0
                || Data.Any(it => !SchemeEvent.Equals(it.Value?.SchemeEvent)))
            {
                throw new InvalidOperationException();
            }

            // Group types not listed here leave TypedControl null.
            switch (SchemeEvent.CommonEvent.EventGroupType)
            {
                case CommonEventGroupTypeEnum.Nb:
                case CommonEventGroupTypeEnum.NbImd:
                    TypedControl = new VspAnalysisSettingNotBalanceControl();
                    break;
                    
                case CommonEventGroupTypeEnum.Td:
                    TypedControl = new VspAnalysisSettingOutOfAvgControl();
                    break;
                    
                case CommonEventGroupTypeEnum.Tu:
                case CommonEventGroupTypeEnum.TuImd:
                case CommonEventGroupTypeEnum.CalibratedTu:
                case CommonEventGroupTypeEnum.Outlet:
                    // Inside these groups only the TimeWork_Day_Lo event type gets
                    // VspAnalysisSettingTimeWorkLoControl; the other types use the set-point
                    // control.
                    if (SchemeEvent.CommonEvent.Type == CommonEventTypeEnum.TimeWork_Day_Lo)
                    {
                        TypedControl = new VspAnalysisSettingTimeWorkLoControl();
                    }
                    else
                    {
                        TypedControl = new VspAnalysisSettingOutOfSetPointControl();
                    }
                    break;
                    
                case CommonEventGroupTypeEnum.Leak:
                    TypedControl = new VspAnalysisSettingLeakControl();
                    break;
                    
                case CommonEventGroupTypeEnum.Discharge:
                    TypedControl = new VspAnalysisSettingDischargeControl();
                    break;
                    
                case CommonEventGroupTypeEnum.NullMass:
            
                    TypedControl = new VspAnalysisSettingNullMassControl();
                    break;
            }
            
            #region Формирование формы

            Text = string.Format("Параметры анализа - {0}", SchemeEvent);

            // The combo is preselected only when all settings agree. Enable values true, true give
            // [true] and index 1; true, false give two values and leave the combo unselected, so
            // the user must choose.
            distincts = Data.Values.Select(it => it.Enable).Distinct().ToArray();
            if (distincts.Length == 1)
            {
                comboEnabled.SelectedIndex = distincts[0] ? 1 : 0;
            }

            if (TypedControl != null)
            {
                // The form grows by the control's height, and the control sits at y 38 under the
                // combo and above the bottom-docked button panel.
                Size = new Size(Size.Width, Size.Height + TypedControl.Height);
                TypedControl.Appearance.BackColor = Color.Transparent;
                TypedControl.Appearance.Options.UseBackColor = true;
                TypedControl.Location = new Point(0, 38);
                Controls.Add(TypedControl);
                // The control receives all settings at once.
                TypedControl.LoadData(Data.Values);
            }

            // Called directly because no change event fires when nothing was preselected; at index
            // -1 the control stays disabled until the user picks index 1.
            comboEnabled_SelectedIndexChanged(this, EventArgs.Empty);
            #endregion

            // Подписка при выполнении функции OnLoadData
            VspClient.Default.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
            // Adds measure schemes to the watched classes; OnRemoveObjectEx handles their removal.
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbMeasureScheme);

            // Обновить параметры
            OnUserRightsChanged();
            SubscribeToUserRightsChanged();
        }

        protected override void OnUserRightsChanged()
        {
            // Losing either right closes the dialog without saving.
            if (VspClient.Default.UserRights.AnyDeny(UserRightEnum.EventAnalysisSettingsUpdate, UserRightEnum.EventAnalysisUpdate))
            {
                Close();
            }
        }

        private bool ValidateData()
        {
            if (comboEnabled.SelectedIndex == -1)
            {
                comboEnabled.Focus();
                XtraMessageBox.Show(this, "Необходимо задать состояние.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // Parameters are validated only when analysis is being enabled; when disabling, the
            // control's values are not used.
            if (TypedControl != null && comboEnabled.SelectedIndex == 1 && !TypedControl.ValidateData())
            {
                return false;
            }

            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (!ValidateData()) return;

            // The time comes from the session and the user record is loaded in the same session,
            // so both can be assigned to the cloned schemes.
            var now = Session.GetSystemTimeUtc();
            var user = Session.GetObjectByKey<DbUser>(VspClient.Default.UserId);
            
            // Pending objects are committed whenever their count reaches this value, so a large
            // selection is saved in batches rather than in one commit.
            const int uploadThreshold = 2000;

            // Existing database records for these schemes, season and event, keyed by scheme so
            // they can be looked up while enabling.
            var schemeDict = AnalysisSettingsTuple.GetDbMeasureSchemeAnalysisSetting(Data.Keys.ToArray(), IsSummer, SchemeEvent)
                .ToDictionary(it => it.MeasureSchemeId);

            // Если отключено
            if (comboEnabled.SelectedIndex == 0)
            {
                // Disabling deletes every existing record and stamps its scheme with the edit time
                // and user; schemes without a record are left as they are.
                foreach (var keyValuePair in schemeDict)
                {
                    keyValuePair.Value.Delete();

                    keyValuePair.Key.TimeLastEditUtc = now;
                    keyValuePair.Key.UserIdLastEdit = user;

                    if (Session.GetObjectsToSave().Count >= uploadThreshold)
                    {
                        Session.CommitChanges();
                    }
                }
            }
            // Если включено
            else
            {
                foreach (var keyValuePair in Data)
                {
                    // Enable is set before the control writes its values and before SaveData
                    // copies the setting into the record.
                    keyValuePair.Value.Enable = true;
                    
                    TypedControl?.SaveData(keyValuePair.Value);

                    // Schemes without a record get a new one in the scheme's own session. It is
                    // marked summer only if the dialog is for summer and the scheme's system type
                    // has seasons, so schemes without seasons always get a non-summer record.
                    if (!schemeDict.TryGetValue(keyValuePair.Key, out var dbObj))
                    {
                        dbObj = new DbMeasureSchemeAnalysisSetting(keyValuePair.Key.Session)
                        {
                            MeasureSchemeId = keyValuePair.Key,
                            IsSummer = IsSummer && ((SchemeSystemTypeEnum)keyValuePair.Key.SchemeId.SystemType).IsHaveSeasons()
                        };
                        
                        // Fills the record's event fields from the dialog's scheme event.
                        SchemeEvent.ToDb(dbObj);
                    }
                    
                    keyValuePair.Value.SaveData(dbObj);

                    // The scheme's edit stamp changes only when the record actually has pending
                    // changes, so saving unchanged settings leaves the scheme's stamp as it was.
                    if (Session.IsObjectToSave(dbObj))
                    {
                        keyValuePair.Key.TimeLastEditUtc = now;
                        keyValuePair.Key.UserIdLastEdit = user;
                    }

                    if (Session.GetObjectsToSave().Count >= uploadThreshold)
                    {
                        Session.CommitChanges();
                    }
                }
            }

            // Commits whatever stayed below the batch threshold.
            if (Session.GetObjectsToSave().Count > 0)
                Session.CommitChanges();

            // Tells the caller that data was saved; Cancel leaves Params.Result unchanged.
            Params.Result = DialogResult.OK;
            
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Parameters can be edited only while index 1 is selected.
        /// </summary>
        private void comboEnabled_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TypedControl != null)
                TypedControl.Enabled = comboEnabled.SelectedIndex == 1;
        }

        /// <summary>
        /// Действие при удалении объекта из базы напрямую минуя интерфейс программного обеспечения
        /// </summary>
        protected override void OnRemoveObjectEx(DataEventObjectInfo objectInfo, DevExpress.Xpo.Metadata.XPClassInfo xpClassInfo, int id)
        {
            // A scheme deleted outside this dialog is removed from Data, so a later save skips it.
            if (objectInfo.Object is DbMeasureScheme scheme)
            {
                Data.Remove(scheme);
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFromMeasureSchemesAnalysisSetting));
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.comboEnabled = new DevExpress.XtraEditors.ComboBoxEdit();
            this.labelPollDataEnabled = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.panelControl2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboEnabled.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl2
            // 
            this.panelControl2.Controls.Add(this.butOk);
            this.panelControl2.Controls.Add(this.butCancel);
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl2.Location = new System.Drawing.Point(0, 51);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(428, 45);
            this.panelControl2.TabIndex = 6;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(210, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(316, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // comboEnabled
            // 
            this.comboEnabled.Location = new System.Drawing.Point(150, 12);
            this.comboEnabled.Name = "comboEnabled";
            this.comboEnabled.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboEnabled.Properties.Items.AddRange(new object[] {
            "отключен",
            "включен"});
            this.comboEnabled.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.comboEnabled.Size = new System.Drawing.Size(100, 20);
            this.comboEnabled.TabIndex = 8;
            this.comboEnabled.Tag = "";
            this.comboEnabled.SelectedIndexChanged += new System.EventHandler(this.comboEnabled_SelectedIndexChanged);
            // 
            // labelPollDataEnabled
            // 
            this.labelPollDataEnabled.Location = new System.Drawing.Point(12, 15);
            this.labelPollDataEnabled.Name = "labelPollDataEnabled";
            this.labelPollDataEnabled.Size = new System.Drawing.Size(58, 13);
            this.labelPollDataEnabled.TabIndex = 7;
            this.labelPollDataEnabled.Tag = "";
            this.labelPollDataEnabled.Text = "Состояние:";
            // 
            // VspFromMeasureSchemesAnalysisSetting
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(428, 96);
            this.Controls.Add(this.comboEnabled);
            this.Controls.Add(this.labelPollDataEnabled);
            this.Controls.Add(this.panelControl2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFromMeasureSchemesAnalysisSetting.IconOptions.Icon")));
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Menu_AnalysisSettings;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Light;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFromMeasureSchemesAnalysisSetting";
            this.Text = "Параметры анализа";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.panelControl2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.comboEnabled.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private PanelControl panelControl2;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private ComboBoxEdit comboEnabled;
        private LabelControl labelPollDataEnabled;

        #endregion
    }
}
