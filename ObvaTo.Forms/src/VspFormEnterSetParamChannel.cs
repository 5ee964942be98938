/*
 * Shows a dialog where the user types channel or register numbers as a comma-separated list of
 * single values and ranges. Each item is checked against the minimum and maximum allowed by the
 * equipment type, and the distinct numbers are returned as a HashSet<int> in Params.Result.
 * OnLoadData must first take the DbEquipTypeParam from Params.Objects, because butOk_Click reads
 * it to get those limits. The title and prompt start with register-address wording and switch to
 * channel wording for equipment types with editable channel numbers.
 */
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class VspFormEnterSetParamChannel : VspForm
    {
        private IContainer components;
        private TextEdit textValues;
        private SimpleButton butOk;
        private SimpleButton butCancel;
        private Label labelMessage;

        DbEquipTypeParam EquipTypeParam { get; set; }

        public VspFormEnterSetParamChannel()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Only an exact DbEquipTypeParam type matches, so subclasses are skipped, and if
            // several match the last one wins. One must be present, since the lookup below
            // dereferences it.
            for (int i = 0; i < Params.Objects.Length; i++)
            {
                if (Params.Objects[i] != null && Params.Objects[i].GetType() == typeof(DbEquipTypeParam))
                    EquipTypeParam = (DbEquipTypeParam)Params.Objects[i];
            }

            if (EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)EquipTypeParam.EquipTypeId.Code).IsEditableChannelNumber())
            {
                Text = "Ввод канала";
                labelMessage.Text = "Введите необходимые номера каналов.\r\nДопускаются задания интервалов (1-18) и перечисления.\r\nНапример: 1,2,10-18,38-101,119.";
            }
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // RemoveEmptyEntries drops empty items such as in "1,,2" or a trailing comma. A
            // whitespace-only item like " " is kept, trims to "" and fails parsing below.
            string[] pollAddrArray = textValues.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            if (pollAddrArray.Length == 0)
            {
                XtraMessageBox.Show(this, "Значение не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textValues.Select();
                return;
            }

            string pollAddrText;
            int firstNumber = 0, secondNumber = 0, separatorIndex = 0;
            // Duplicates and overlapping ranges collapse, so "1,1-3,2" yields {1,2,3}.
            var pollAddrSet = new HashSet<int>();
            EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)EquipTypeParam.EquipTypeId.Code);
            int minPollAddr = equipTypeInfo.GetMinEnterChannel();
            int maxPollAddr = equipTypeInfo.GetMaxEnterChannel();

            foreach (var pollAddr in pollAddrArray)
            {
                pollAddrText = pollAddr.Trim();

                // An out-of-range single number falls through to the range check. For example,
                // "-5" parses, but its dash sits at index 0, so it is reported as a format error.
                if (Int32.TryParse(pollAddrText, out firstNumber) && firstNumber >= minPollAddr && firstNumber <= maxPollAddr)
                {
                    pollAddrSet.Add(firstNumber);
                    continue;
                }
                else
                {
                    separatorIndex = pollAddrText.IndexOf('-');
                    // The split uses only the first dash, so "3-5-7" fails because "5-7" does not
                    // parse. Both ends must be within the limits; otherwise the whole range is
                    // rejected rather than clipped.
                    if (separatorIndex > 0 &&
                        Int32.TryParse(pollAddrText.Substring(0, separatorIndex), out firstNumber) &&
                        Int32.TryParse(pollAddrText.Substring(separatorIndex + 1, pollAddrText.Length - separatorIndex - 1), out secondNumber) &&
                        firstNumber >= minPollAddr && firstNumber <= maxPollAddr &&
                        secondNumber >= minPollAddr && secondNumber <= maxPollAddr)
                    {
                        // Reversed ranges are accepted: "18-10" is treated as 10 through 18.
                        if (firstNumber > secondNumber)
                        {
                            var t = firstNumber;
                            firstNumber = secondNumber;
                            secondNumber = t;
                        }

                        for (var i = firstNumber; i <= secondNumber; i++)
                        {
                            pollAddrSet.Add(i);
                        }
                        continue;
                    }
                }

                // The first bad item stops processing. No partial result is stored and the dialog
                // stays open for correction.
                XtraMessageBox.Show(this, "Ошибка формата - \"" + pollAddrText + "\".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                textValues.Select();
                return;
            }

            // Result is set only when every item was valid.
            Params.Result = pollAddrSet;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            // Params.Result is left untouched, so a caller can tell a cancel from a successful
            // entry.
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter run the validation in butOk_Click, and MaxLength caps the input
        /// at 200 characters.
        /// </summary>
        private void InitializeComponent()
        {
            textValues = new TextEdit();
            butOk = new SimpleButton();
            butCancel = new SimpleButton();
            labelMessage = new Label();
            ((ISupportInitialize)textValues.Properties).BeginInit();
            SuspendLayout();
            // 
            // textValues
            // 
            textValues.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textValues.Location = new Point(15, 66);
            textValues.Name = "textValues";
            textValues.Properties.MaxLength = 200;
            textValues.Size = new Size(340, 20);
            textValues.TabIndex = 7;
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.Location = new Point(149, 100);
            butOk.Name = "butOk";
            butOk.Size = new Size(100, 23);
            butOk.TabIndex = 10;
            butOk.Text = "Ok";
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.Location = new Point(255, 100);
            butCancel.Name = "butCancel";
            butCancel.Size = new Size(100, 23);
            butCancel.TabIndex = 11;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            // 
            // labelMessage
            // 
            labelMessage.AutoSize = true;
            labelMessage.Location = new Point(12, 15);
            labelMessage.Name = "labelMessage";
            labelMessage.Size = new Size(304, 39);
            labelMessage.TabIndex = 6;
            labelMessage.Text = "Введите необходимые физические адреса регистров.\nДопускаются задания интервалов (1000-1008) и перечисления.\nНапример: 1,2,10-18,38-101,119.";
            // 
            // VspFormEnterSetParamChannel
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = butCancel;
            ClientSize = new Size(367, 135);
            Controls.Add(textValues);
            Controls.Add(butOk);
            Controls.Add(butCancel);
            Controls.Add(labelMessage);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            IconOptions.Image = Properties.Resources.Action_EnterChannel;
            LookAndFeel.Style = LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            Name = "VspFormEnterSetParamChannel";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Ввод адресов регистров";
            ((ISupportInitialize)textValues.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
