/*
 * Provides a DevExpress settings panel that edits an identifier string (the Rak box) and a timeout
 * in seconds for a DbGroupConnection record. LoadData must run first, because it stores the record
 * that ValidateData and SaveData later read and write, and it fills both editors from it. SaveData
 * calls ValidateData, then clears the record's serial, network, phone and SIP fields and writes
 * the identifier and timeout back. Unless the owning GroupConnectionControl is read-only,
 * validation also asks ConnectionTypeHelper whether another adapter connection already uses the
 * identifier. The file also holds a small class that pairs an equipment type parameter with a data
 * column and its measure units.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;

namespace ObvaTo.Forms
{
    public class VspGroupConnectionSettingsEscoGPRS : XtraUserControl, IVspGroupConnectionSettingsForm
    {
        //Database object
        DbGroupConnection _dbObject;

        // Group Connection Control
        public VspGroupConnectionControl GroupConnectionControl { get; set; }

        private IContainer components;
        private LabelControl labelControl1;
        private TextEdit RakBox;
        private SpinEdit neSpinEdit5;
        private LabelControl labelControl7;
        private LabelControl labelControl9;

        public VspGroupConnectionSettingsEscoGPRS()
        {
            InitializeComponent();
            
        }


        /// <summary>
        /// MaxLength of 11 stops typing at the same limit that ValidateData enforces, so the length
        /// warning only fires for text that reached the box some other way.
        /// </summary>
        public void LoadData(DbGroupConnection groupConnection, ConnectionGroupTypeEnum connectionType)
        {
            _dbObject = groupConnection;
            ConnectionTypeEnum type = (ConnectionTypeEnum)groupConnection.Type;
            RakBox.Properties.MaxLength = 11;
            RakBox.Text = groupConnection.AdapterId;

            // Only the listed types show the stored TimeOut. Any other type shows 30, so a record
            // of an unlisted type with TimeOut 90 opens showing 30.
            switch (type)
            {
                case ConnectionTypeEnum.RADIO869_MODEM_GPRS:
                case ConnectionTypeEnum.RADIO869_MODEM_ENC_GPRS:
                case ConnectionTypeEnum.GSM_MODEM_ENC:
                case ConnectionTypeEnum.GSM_MODEM_GPRS:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS:
                case ConnectionTypeEnum.IP_DIRECT:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GALLEZA:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GallezaCns:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GallezaCom:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V2:
                case ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V4:
                    neSpinEdit5.Value = groupConnection.TimeOut;
                    break;
                default:
                    neSpinEdit5.Value = 30;
                    break;
            }
        }

        /// <summary>
        /// Has an empty body because this panel has no serial port editor.
        /// </summary>
        public void UpdateSerialPorts(int? portToSelect)
        {
        }

        /// <summary>
        /// The checks run in order: longer than 11 characters, blank, the editor's own mask
        /// validation, then uniqueness. The first failure focuses the box, shows a warning and
        /// returns false, and ErrorText is cleared so only the message box reports the problem.
        /// </summary>
        public bool ValidateData()
        {
            if (_dbObject == null) return false;
            //Rak
            if (RakBox.Text.Length > 11)
            {
                RakBox.Focus();
                RakBox.ErrorText = null;
                XtraMessageBox.Show(this, @"Значение Рак не должно превышать 11 символов", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
            }

            if (StringHelper.IsNullOrWhiteSpace(RakBox.Text))
            {
                RakBox.Focus();
                RakBox.ErrorText = null;
                XtraMessageBox.Show(this, @"Введите значение Рак", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
            }
            if (!RakBox.DoValidate())
            {
                RakBox.Focus();
                RakBox.ErrorText = null;
                XtraMessageBox.Show(this, @"Проверьте значение Рак", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning); return false;
            }

            // In read-only mode the database lookup is skipped, so validation passes on the text
            // checks alone. The record's own Id is passed along with the identifier.
            if (!GroupConnectionControl.IsReadOnlyMode())
            {
                if (ConnectionTypeHelper.ExistsAdapterConnection(_dbObject.Session, ConnectionAdapterGroupEnum.EscoGprs, RakBox.Text,
                    null, _dbObject.Id))
                {
                    XtraMessageBox.Show(this, @"Значение Рак уже существует. Укажите уникальное значение Рак", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Changes only the in-memory record and commits nothing here. Fields that this connection
        /// kind does not use are reset: Properties to 0 and RxDelay to its default.
        /// </summary>
        public bool SaveData()
        {
            if (!ValidateData()) return false;
            _dbObject.ComPort = null;
            _dbObject.ComSpeed = null;
            _dbObject.Properties = 0;
            _dbObject.NetworkAddress = null;
            _dbObject.NetworkPort = null;
            _dbObject.AdapterPassword = null;
            _dbObject.PhoneNumber = null;
            _dbObject.PhoneIMEI = null;
            _dbObject.SipAccountId = null;
            _dbObject.RxDelay = DbGroupConnection.Default_RxDelay;
            // Whatever type the link had before, saving always turns it into
            // GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V4, so reopening the panel takes the
            // stored-timeout branch in LoadData.
            _dbObject.Type = (int)ConnectionTypeEnum.GSM_MODEM_ENC_GPRS_GallezaCns_Gfk201V4;
            _dbObject.AdapterId = RakBox.Text;
            // The cast truncates the decimal, and the spin editor's range of 1 to 1000 keeps the
            // result inside int.
            _dbObject.TimeOut = (int)neSpinEdit5.Value;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The spin editor starts at 1 and is bounded to 1 to 1000. The Rak box accepts only digits
        /// and Cyrillic letters through its regex mask.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.RakBox = new DevExpress.XtraEditors.TextEdit();
            this.neSpinEdit5 = new DevExpress.XtraEditors.SpinEdit();
            this.labelControl7 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl9 = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.RakBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.neSpinEdit5.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(13, 14);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(190, 13);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Идентификатор КС (DeviceId):";
            // 
            // RakBox
            // 
            this.RakBox.CausesValidation = false;
            this.RakBox.Location = new System.Drawing.Point(231, 11);
            this.RakBox.Name = "RakBox";
            this.RakBox.Properties.Mask.EditMask = "[0-9А-Яа-я]*";
            this.RakBox.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.RakBox.Size = new System.Drawing.Size(130, 20);
            this.RakBox.TabIndex = 2;
            // 
            // neSpinEdit5
            // 
            this.neSpinEdit5.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.neSpinEdit5.Location = new System.Drawing.Point(74, 40);
            this.neSpinEdit5.Name = "neSpinEdit5";
            this.neSpinEdit5.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.neSpinEdit5.Properties.Mask.EditMask = "[0-9А-Яа-я]*";
            this.neSpinEdit5.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.neSpinEdit5.Properties.MaxValue = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.neSpinEdit5.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.neSpinEdit5.Size = new System.Drawing.Size(72, 20);
            this.neSpinEdit5.TabIndex = 16;
            // 
            // labelControl7
            // 
            this.labelControl7.Location = new System.Drawing.Point(154, 43);
            this.labelControl7.Name = "labelControl7";
            this.labelControl7.Size = new System.Drawing.Size(21, 13);
            this.labelControl7.TabIndex = 17;
            this.labelControl7.Text = "сек.";
            // 
            // labelControl9
            // 
            this.labelControl9.Location = new System.Drawing.Point(13, 43);
            this.labelControl9.Name = "labelControl9";
            this.labelControl9.Size = new System.Drawing.Size(50, 13);
            this.labelControl9.TabIndex = 15;
            this.labelControl9.Text = "Таймаут:";
            // 
            // VspGroupConnectionSettingsEscoGPRS
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.neSpinEdit5);
            this.Controls.Add(this.labelControl7);
            this.Controls.Add(this.labelControl9);
            this.Controls.Add(this.RakBox);
            this.Controls.Add(this.labelControl1);
            this.Name = "VspGroupConnectionSettingsEscoGPRS";
            this.Size = new System.Drawing.Size(421, 75);
            ((System.ComponentModel.ISupportInitialize)(this.RakBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.neSpinEdit5.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

    /// <summary>
    /// Plain holder that links an equipment type parameter to a DataColumn, the set of units it may
    /// use, and one chosen unit.
    /// </summary>
    internal class EquipTypeParamColumnInfo
    {
        internal ObvaTo.Data.SpDef.DbEquipTypeParam Param
        {
            get { return _param; }
            set { _param = value; }
        }

        internal System.Data.DataColumn Column
        {
            get { return _column; }
            set { _column = value; }
        }

        internal System.Collections.Generic.HashSet<ObvaTo.Data.MeasureUnitInfo> MeasureUnits
        {
            get { return _measureUnits; }
            set { _measureUnits = value; }
        }

        internal ObvaTo.Data.MeasureUnitInfo MeasureUnit
        {
            get { return _measureUnit; }
            set { _measureUnit = value; }
        }

        private ObvaTo.Data.SpDef.DbEquipTypeParam _param;

        private System.Data.DataColumn _column;

        private System.Collections.Generic.HashSet<ObvaTo.Data.MeasureUnitInfo> _measureUnits;

        private ObvaTo.Data.MeasureUnitInfo _measureUnit;

        /// <summary>
        /// MeasureUnits starts as an empty set rather than null, so callers can add to it at once.
        /// Duplicates collapse according to MeasureUnitInfo equality.
        /// </summary>
        internal EquipTypeParamColumnInfo()
        {
            MeasureUnits = new System.Collections.Generic.HashSet<ObvaTo.Data.MeasureUnitInfo>();
        }
    }
}
