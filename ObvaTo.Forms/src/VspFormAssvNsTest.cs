/*
 * Lets a user open a journal file, edit its switch flags as a checklist and save the result as a
 * new single-row journal. Opening loads the file, finds the driver for its driver type, lists that
 * driver's switch values, and keeps the system info, header and first row. Saving builds a fresh
 * row from the checklist, records which flags differ from the kept row, replaces the kept row and
 * writes the file to the user-documents store.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Drivers;

namespace ObvaTo.Forms
{
    public class VspFormAssvNsTest : VspForm
    {
        /// <summary>
        /// These stay null until a file loads successfully, and saving does nothing while any is
        /// null.
        /// </summary>
        AssvSysInfo SysInfo;
        AssvSwLogHeader Header;
        AssvSwLogRow Row;

        private IContainer components;
        private OpenFileDialog openFileDialog1;
        private SimpleButton butOpenFile;
        private CheckedListBoxControl checkedListBoxControl;
        private SimpleButton butSaveFile;

        public VspFormAssvNsTest()
        {
            InitializeComponent();
        }

        private void butOpenFile_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() != DialogResult.OK) return;
            try
            {
                var log = AssvSwLogFile.LoadFromFile(openFileDialog1.FileName, out bool error);
                // A load error, an unknown driver type or an empty row list all end in the same
                // error message below.
                if (error) throw new Exception();
                if (!AssvHelper.DriversByDriverType.TryGetValue(log.SysInfo.DriverType, out var driver)) throw new Exception();
                var row = log.LogInfo.Rows[0];
                checkedListBoxControl.Items.Clear();
                for (int i = 0; i < driver.SwValues.Count; i++)
                {
                    var cfg = driver.SwValues[i];
                    // Item value is the index i, so list position j matches flag bit j; the check
                    // state comes from bit i of the first row.
                    checkedListBoxControl.Items.Add(i, cfg.Name, SystemMessageHelper.HasBit(row.CurrentFlags, i) ? CheckState.Checked : CheckState.Unchecked, true);
                }
                SysInfo = log.SysInfo;
                Header = log.LogInfo.Header;
                Header.arcnum = 1;
                Row = log.LogInfo.Rows[0];
            }
            catch
            {
                XtraMessageBox.Show(ParentForm, "Не удалось открыть файл", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void butSaveFile_Click(object sender, EventArgs e)
        {
            if (SysInfo == null || Header == null || Row == null) return;
            var log = new AssvSwLogInfo { Header = Header };
            // Both flag arrays start as Header.bitlen zero bytes, so only checked items set bits.
            var row2 = new AssvSwLogRow { SysDateTime = DateTime.Now, CurrentSignals = Row.CurrentSignals, ChangeSignals = 0, CurrentFlags = new byte[Header.bitlen], ChangeFlags = new byte[Header.bitlen] };
            for (int j = 0; j < checkedListBoxControl.Items.Count; j++)
            {
                if (checkedListBoxControl.Items[j].CheckState == CheckState.Checked) row2.CurrentFlags = SystemMessageHelper.SetBit(row2.CurrentFlags, j, true);
                // If bit 3 was set in the kept row and item 3 is now unchecked, bit 3 of
                // ChangeFlags is set.
                if (SystemMessageHelper.HasBit(row2.CurrentFlags, j) != SystemMessageHelper.HasBit(Row.CurrentFlags, j)) row2.ChangeFlags = SystemMessageHelper.SetBit(row2.ChangeFlags, j, true);
            }
            // The next save compares against this row, not the loaded one.
            Row = row2;
            log.Rows = new() { row2 };
            AssvSwLogFile.SaveToFile(SysInfo, log.ToData(), VspPathInfo.Create(VspPathStoreEnum.Assv, VspPathEnum.UserDocuments));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            openFileDialog1 = new OpenFileDialog();
            butOpenFile = new SimpleButton();
            checkedListBoxControl = new CheckedListBoxControl();
            butSaveFile = new SimpleButton();
            ((ISupportInitialize)checkedListBoxControl).BeginInit();
            SuspendLayout();
            // 
            // openFileDialog1
            // 
            openFileDialog1.FileName = "openFileDialog1";
            openFileDialog1.Filter = "Файлы журнала АССВ (*.asl)|*.asl";
            // 
            // butOpenFile
            // 
            butOpenFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            butOpenFile.Location = new Point(606, 12);
            butOpenFile.Name = "butOpenFile";
            butOpenFile.Size = new Size(146, 23);
            butOpenFile.TabIndex = 0;
            butOpenFile.Text = "Открыть файл";
            butOpenFile.Click += new EventHandler(butOpenFile_Click);
            // 
            // checkedListBoxControl
            // 
            checkedListBoxControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            checkedListBoxControl.Location = new Point(12, 12);
            checkedListBoxControl.Name = "checkedListBoxControl";
            checkedListBoxControl.Size = new Size(588, 426);
            checkedListBoxControl.TabIndex = 1;
            // 
            // butSaveFile
            // 
            butSaveFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            butSaveFile.Location = new Point(606, 41);
            butSaveFile.Name = "butSaveFile";
            butSaveFile.Size = new Size(146, 23);
            butSaveFile.TabIndex = 0;
            butSaveFile.Text = "Сохранить файл";
            butSaveFile.Click += new EventHandler(butSaveFile_Click);
            // 
            // VspFormAssvNsTest
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(764, 450);
            Controls.Add(checkedListBoxControl);
            Controls.Add(butSaveFile);
            Controls.Add(butOpenFile);
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormAssvNsTest";
            Text = "VspFormAssvNsTest";
            ((ISupportInitialize)checkedListBoxControl).EndInit();
            ResumeLayout(false);
        }
    }
}
