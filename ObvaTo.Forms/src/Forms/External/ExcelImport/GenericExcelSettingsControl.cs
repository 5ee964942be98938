/*
 * Edits the two paths an Excel import needs, the workbook and its JSON import description, as a
 * pair of browse fields. LoadData copies both paths from saved connection settings. ValidateData
 * requires each path to name an existing file. SaveData builds a new settings object only when
 * validation passes and returns null otherwise.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.External;
using ObvaTo.External.GenericExcel;

namespace ObvaTo.Forms.Forms.External.ExcelImport
{
    /// <summary>
    /// Settings of an Excel import of device descriptions (ExternalConnectionSettingsGenericExcel):
    /// the Excel file and its import specification file.
    /// </summary>
    public class GenericExcelSettingsControl : VspUserControl, IExternalConnectionSettings
    {
        private readonly ButtonEdit textExcelFile = new ButtonEdit();
        private readonly ButtonEdit textSpecFile = new ButtonEdit();

        public GenericExcelSettingsControl()
        {
            AddRow("Файл Excel:", textExcelFile, 8, "Файлы Excel|*.xls;*.xlsx|Все файлы|*.*");
            AddRow("Файл описания импорта:", textSpecFile, 36, "Файлы описания|*.json|Все файлы|*.*");
            // The two rows, at tops 8 and 36, fit within this height.
            Height = 64;
        }

        private void AddRow(string caption, ButtonEdit edit, int top, string filter)
        {
            // The label sits 3 pixels lower so it lines up with the editor's text; every editor
            // starts at x=160 and stretches with the control's width.
            Controls.Add(new LabelControl { Text = caption, Location = new Point(8, top + 3) });
            edit.Location = new Point(160, top);
            edit.Width = 300;
            edit.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            edit.ButtonClick += (s, e) =>
            {
                // The dialog opens on the current path, and the field changes only when the user
                // confirms with OK; the dialog is disposed after each click.
                using (var dialog = new OpenFileDialog { Filter = filter, FileName = edit.Text })
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        edit.Text = dialog.FileName;
            };
            Controls.Add(edit);
        }

        public void LoadData(ExternalConnectionSettings connection)
        {
            // Settings of another connection type fall back to a fresh default object, so both
            // fields are always assigned.
            var settings = connection as ExternalConnectionSettingsGenericExcel ?? new ExternalConnectionSettingsGenericExcel();
            textExcelFile.Text = settings.ExcelFilePath;
            textSpecFile.Text = settings.SpecFilePath;
        }

        public bool ValidateData()
        {
            foreach (var (edit, name) in new[] { (textExcelFile, "файл Excel"), (textSpecFile, "файл описания импорта") })
            {
                // Checks run in order, so only the first bad field gets focus and a warning; a
                // blank path fails before File.Exists is consulted.
                if (edit.Text.IsNullOrWhiteSpace() || !File.Exists(edit.Text))
                {
                    edit.Focus();
                    XtraMessageBox.Show(this, $"Необходимо указать существующий {name}.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }
            return true;
        }

        public ExternalConnectionSettings SaveData()
        {
            return ValidateData()
                ? new ExternalConnectionSettingsGenericExcel { ExcelFilePath = textExcelFile.Text, SpecFilePath = textSpecFile.Text }
                : null;
        }
    }
}
