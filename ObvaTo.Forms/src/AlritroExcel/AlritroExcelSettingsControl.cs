/*
 * Edits a single setting for an external connection: a directory path. LoadData shows the path
 * from the given settings in the text box. SaveData validates the text box and returns a new
 * settings object holding only that path, or null if validation fails. Validation requires a
 * non-blank path to an existing directory and shows a warning otherwise. The "..." button opens a
 * folder browser to pick the path.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.External;
using ObvaTo.External.AlritroExcel;

namespace ObvaTo.Forms.AlritroExcel;

public class AlritroExcelSettingsControl : VspUserControl, IExternalConnectionSettings
{
    private ExternalConnectionSettingsAlritroExcel ConnectionSettings;

    private IContainer components;
    private LabelControl labelControl1;
    private TextEdit textPath;
    private SimpleButton butPath;
    private XtraFolderBrowserDialog xtraFolderBrowserDialog1;

    public AlritroExcelSettingsControl()
    {
        InitializeComponent();
    }

    public void LoadData(ExternalConnectionSettings connectionSettings)
    {
        // Settings of any other type, or null, fall back to a new default object, so the text box
        // is still filled.
        if (connectionSettings is ExternalConnectionSettingsAlritroExcel)
        {
            ConnectionSettings = (ExternalConnectionSettingsAlritroExcel) connectionSettings;
        }
        else
        {
            ConnectionSettings = new ExternalConnectionSettingsAlritroExcel();
        }

        textPath.Text = ConnectionSettings.Path;
    }

    public ExternalConnectionSettings SaveData()
    {
        // A new object is built from the text box instead of updating the loaded one, so only the
        // path carries over. Null means validation failed and the warning has already been shown.
        return ValidateData()
            ? new ExternalConnectionSettingsAlritroExcel
            {
                Path = textPath.Text
            }
            : null;
    }

    public bool ValidateData()
    {
        if (textPath.Text.IsNullOrWhiteSpace())
        {
            textPath.Focus();
            XtraMessageBox.Show(this, "Необходимо задать путь к директории.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        // This check is only reached for a non-blank path. A path that points to a file, not a
        // directory, also fails here.
        if (!Directory.Exists(textPath.Text))
        {
            XtraMessageBox.Show(this, "Директория не существует по заданному пути.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return false;
        }

        return true;
    }

    private void butPath_Click(object sender, EventArgs e)
    {
        // The dialog opens at the current text box path. Cancelling leaves the text unchanged.
        xtraFolderBrowserDialog1.SelectedPath = textPath.Text;
        if (xtraFolderBrowserDialog1.ShowDialog() == DialogResult.OK) textPath.Text = xtraFolderBrowserDialog1.SelectedPath;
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
        components = new Container();
        labelControl1 = new LabelControl();
        textPath = new TextEdit();
        butPath = new SimpleButton();
        xtraFolderBrowserDialog1 = new XtraFolderBrowserDialog(components);
        ((ISupportInitialize) textPath.Properties).BeginInit();
        SuspendLayout();
        //
        // labelControl1
        //
        labelControl1.Location = new Point(12, 12);
        labelControl1.Name = "labelControl1";
        labelControl1.Size = new Size(29, 13);
        labelControl1.TabIndex = 0;
        labelControl1.Text = "Путь:";
        //
        // textPath
        //
        textPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
        textPath.Location = new Point(47, 9);
        textPath.Name = "textPath";
        textPath.Size = new Size(445, 20);
        textPath.TabIndex = 1;
        //
        // butPath
        //
        butPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
        butPath.Location = new Point(498, 7);
        butPath.Name = "butPath";
        butPath.Size = new Size(29, 23);
        butPath.TabIndex = 2;
        butPath.Text = "...";
        butPath.Click += new EventHandler(butPath_Click);
        //
        // xtraFolderBrowserDialog1
        //
        xtraFolderBrowserDialog1.DialogStyle = FolderBrowserDialogStyle.Wide;
        xtraFolderBrowserDialog1.SelectedPath = "xtraFolderBrowserDialog1";
        //
        // AlritroExcelSettingsControl
        //
        AutoScaleDimensions = new SizeF(6F, 13F);
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(butPath);
        Controls.Add(labelControl1);
        Controls.Add(textPath);
        Name = "AlritroExcelSettingsControl";
        Size = new Size(530, 150);
        ((ISupportInitialize) textPath.Properties).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }
}
