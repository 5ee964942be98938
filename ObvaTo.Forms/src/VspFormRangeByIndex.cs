/*
 * Shows a modal dialog in which the user picks a start and an end index within a parameter's
 * array, and a channel number when needed. OnLoadData reads its inputs from Params.Objects, sets
 * the editor bounds and fills in any earlier values. butOk_Click checks the range, stores a
 * FormRangeResult in Params.Result and closes the form. Cancel closes without touching
 * Params.Result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    public class VspFormRangeByIndex : VspForm
    {
        private System.ComponentModel.IContainer components = null;

        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl2;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SpinEdit spinStart;
        private DevExpress.XtraEditors.SpinEdit spinEnd;
        private DevExpress.XtraEditors.LabelControl labelChannelNumber;

        private DevExpress.XtraEditors.SpinEdit spinChannelNumber;
        public VspFormRangeByIndex()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            DbEquipTypeParam tmpParam = null;
            int? channelNumber = null;
            Data.Transport.RangeDef tmpRange = null;

            // Matching is by exact runtime type, so a subclass of RangeDef is ignored. If two
            // objects share a type, the last one wins.
            for (int i = 0; i < Params.Objects.Length; i++)
            {
                if (Params.Objects[i] != null)
                {
                    if (Params.Objects[i].GetType() == typeof(Data.Transport.RangeDef))
                    {
                        tmpRange = (Data.Transport.RangeDef)Params.Objects[i];
                    }
                    else if (Params.Objects[i].GetType() == typeof(DbEquipTypeParam))
                    {
                        tmpParam = (DbEquipTypeParam)Params.Objects[i];
                    }
                    else if (Params.Objects[i].GetType() == typeof(int))
                    {
                        channelNumber = (int)Params.Objects[i];
                    }
                }
            }
            // This assumes a DbEquipTypeParam was passed and that ArrayStart and ArrayCount have
            // values. Both editors get the same inclusive bounds: for example, ArrayStart 1 and
            // ArrayCount 10 give 1..10.
            spinStart.Properties.MinValue = (decimal)tmpParam.ArrayStart.Value;
            spinStart.Properties.MaxValue = (decimal)(tmpParam.ArrayStart.Value + tmpParam.ArrayCount.Value - 1);
            spinEnd.Properties.MinValue = (decimal)tmpParam.ArrayStart.Value;
            spinEnd.Properties.MaxValue = (decimal)(tmpParam.ArrayStart.Value + tmpParam.ArrayCount.Value - 1);


            Data.EquipTypeInfo tmpEquipType = Data.EquipTypeHelper.FindEquipType((Data.EquipTypeCodeEnum)tmpParam.EquipTypeId.Code);
            // Whether to ask for a channel depends on the parameter's own ChannelNumber, not on
            // the int passed in Params.Objects.
            if (Data.EquipTypeInfo.IsNeedEnterChannel(tmpParam.ChannelNumber))
            {
                spinChannelNumber.Properties.MinValue = tmpEquipType.GetMinEnterChannel();
                spinChannelNumber.Properties.MaxValue = tmpEquipType.GetMaxEnterChannel();
                // If no int was passed, the editor keeps its designer default of zero.
                if (channelNumber != null)
                {
                    spinChannelNumber.Value = channelNumber.Value;
                }

                labelChannelNumber.Visible = spinChannelNumber.Visible = true;
            }
            else
            {
                labelChannelNumber.Visible = spinChannelNumber.Visible = false;
            }


            // The bounds are set first, then any earlier range is restored from its start and end
            // indices.
            if (tmpRange != null)
            {
                spinStart.Value = tmpRange.Start.GetIndex();
                spinEnd.Value = tmpRange.End.GetIndex();
            }


        }


        private void butOk_Click(object sender, EventArgs e)
        {
            // An equal start and end is accepted as a one-element range.
            if ((int)spinStart.Value > (int)spinEnd.Value)
            {
                spinStart.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Индекс начала диапазона больше индекса окончания.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            var tmpRes = new FormRangeResult();
            // The decimal values are cast to int. The editors use IsFloatValue false, so they hold
            // whole numbers.
            tmpRes.Range = new Data.Transport.RangeDef((int)spinStart.Value, (int)spinEnd.Value);
            // Visibility was decided in OnLoadData, so a channel is returned only when the
            // parameter requires one.
            if (spinChannelNumber.Visible)
            {
                tmpRes.ChannelNumber = (int)spinChannelNumber.Value;
            }

            Params.Result = tmpRes;
            Close();
        }

        /// <summary>
        /// butCancel is also the form's CancelButton with DialogResult Cancel, so Esc closes the
        /// form the same way.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormRangeByIndex));
            butOk = new DevExpress.XtraEditors.SimpleButton();
            butCancel = new DevExpress.XtraEditors.SimpleButton();
            spinEnd = new DevExpress.XtraEditors.SpinEdit();
            spinStart = new DevExpress.XtraEditors.SpinEdit();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            labelChannelNumber = new DevExpress.XtraEditors.LabelControl();
            spinChannelNumber = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)spinEnd.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)spinStart.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)spinChannelNumber.Properties).BeginInit();
            SuspendLayout();
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom;
            butOk.ImageOptions.Image = Properties.Resources.Action_Ok;
            butOk.Location = new Point(123, 105);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 6;
            butOk.Text = "ОК";
            butOk.Click += butOk_Click;
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new Point(229, 105);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 7;
            butCancel.Text = "Отмена";
            butCancel.Click += butCancel_Click;
            // 
            // spinEnd
            // 
            spinEnd.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinEnd.Location = new Point(108, 38);
            spinEnd.Name = "spinEnd";
            spinEnd.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinEnd.Properties.IsFloatValue = false;
            spinEnd.Properties.Mask.EditMask = "N00";
            spinEnd.Size = new Size(100, 20);
            spinEnd.TabIndex = 3;
            // 
            // spinStart
            // 
            spinStart.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinStart.Location = new Point(108, 12);
            spinStart.Name = "spinStart";
            spinStart.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinStart.Properties.IsFloatValue = false;
            spinStart.Properties.Mask.EditMask = "N00";
            spinStart.Size = new Size(100, 20);
            spinStart.TabIndex = 1;
            // 
            // labelControl2
            // 
            labelControl2.Location = new Point(12, 41);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new Size(60, 13);
            labelControl2.TabIndex = 2;
            labelControl2.Text = "Окончание:";
            // 
            // labelControl1
            // 
            labelControl1.Location = new Point(12, 15);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new Size(41, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Начало:";
            // 
            // labelChannelNumber
            // 
            labelChannelNumber.Location = new Point(12, 67);
            labelChannelNumber.Name = "labelChannelNumber";
            labelChannelNumber.Size = new Size(74, 13);
            labelChannelNumber.TabIndex = 4;
            labelChannelNumber.Text = "Номер канала:";
            // 
            // spinChannelNumber
            // 
            spinChannelNumber.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinChannelNumber.Location = new Point(108, 64);
            spinChannelNumber.Name = "spinChannelNumber";
            spinChannelNumber.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            spinChannelNumber.Properties.IsFloatValue = false;
            spinChannelNumber.Properties.Mask.EditMask = "N00";
            spinChannelNumber.Size = new Size(100, 20);
            spinChannelNumber.TabIndex = 5;
            // 
            // VspFormRangeByIndex
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(341, 140);
            Controls.Add(spinChannelNumber);
            Controls.Add(spinEnd);
            Controls.Add(spinStart);
            Controls.Add(butOk);
            Controls.Add(labelChannelNumber);
            Controls.Add(butCancel);
            Controls.Add(labelControl2);
            Controls.Add(labelControl1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Icon = (Icon)resources.GetObject("VspFormRangeByIndex.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormRangeByIndex";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Диапазон считывания";
            ((System.ComponentModel.ISupportInitialize)spinEnd.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)spinStart.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)spinChannelNumber.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
