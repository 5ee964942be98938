/*
 * Shows the details of an available product update passed in as a CheckUpdateResponseModel and
 * lets the user open its download. OnLoadData checks the user's right, takes the response from the
 * form parameters, and rejects any response that is not an available update with both changes and
 * packages. It then fills in the version, the release time and a changelog. The OK button later
 * opens the first package's path through the shell, using the response stored during load.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Forms.Properties;
using ObvaTo.Services.Clients;
using ObvaTo.Services.Remote.Soft;

namespace ObvaTo.Forms { public class VspFormUpdateInfo : VspForm
{
    #region Private Fields

    private CheckUpdateResponseModel Response;

    private IContainer components;
    private SimpleButton butCancel;
    private SimpleButton butOk;
    private LabelControl labelVersion;
    private RichTextBox rich;
    private LabelControl labelControl2;
    private LabelControl labelTime;

    #endregion Private Fields

    #region Public Constructors

    public VspFormUpdateInfo()
    {
        InitializeComponent();

        // Replaces the designer's fixed control colour with the active skin's control colour so
        // the read-only text box blends into the form.
        rich.BackColor = LookAndFeelHelper.GetSystemColor(UserLookAndFeel.Default.ActiveLookAndFeel, SystemColors.Control);
    }

    #endregion Public Constructors

    #region Protected Methods

    protected override void OnLoadData()
    {
        #region Проверка прав доступа

        // Outside the Client application the user must hold UpdateProduct; a missing client or
        // rights object counts as no right through the ?? false.
        if (VspGlobal.ApplicationType != VspApplicationEnum.Client && !(VspClient.Default?.UserRights?.Allow(UserRightEnum.UpdateProduct) ?? false))
            throw new AccessRightExeption(UserRightEnum.UpdateProduct);

        #endregion Проверка прав доступа

        // The form appears in the taskbar only when it was not opened from another form.
        base.ShowInTaskbar = Params.PreviousForm == null;

        #region Распоковка параметров

        // Null parameters are skipped, and if several responses are passed the last one wins.
        foreach (var item in Params.Objects.Where(obj => obj != null))
        {
            if (item is CheckUpdateResponseModel rep)
                Response = rep;
        }

        if (Response == null)
            throw new ArgumentNullException(nameof(Response));

        #endregion Распоковка параметров

        #region Данные

        // These checks guarantee that Changes.Last() here and Packages.First() in the OK handler
        // both have an item to return.
        if (Response.Error != CheckUpdateResponseModel.CheckUpdateResponseResultEnum.IsAvailable
            || Response.Changes == null
            || Response.Changes.Count == 0
            || Response.Packages == null
            || Response.Packages.Count == 0)
        {
            throw new InvalidOperationException();
        }

        // The header uses the last change in the order the response lists them, not the highest
        // version.
        CheckUpdateResponseModel.Change ch = Response.Changes.Last();

        labelVersion.Text = string.Format("Версия продукта: {0}", ch.Version);
        labelTime.Text = "Дата выпуска: " + ch.Time.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat, CultureInfo.InvariantCulture);

        string changelog = string.Empty;
        // Newest version first; each entry is a dashed header "Версия X от time" followed by its
        // log, with a blank line between entries.
        foreach (CheckUpdateResponseModel.Change c in Response.Changes.OrderByDescending(c => c.Version))
        {
            if (!StringHelper.IsNullOrWhiteSpace(changelog))
                changelog += "\r\n";
            changelog += "--------------------------------------------------\r\n";
            changelog += string.Format("Версия {0} от {1}\r\n", c.Version, c.Time.ToString(VspGlobal.DateTimeFormats[DateTimeAccuracyLevelEnum.Second].ViewFormat, CultureInfo.InvariantCulture));
            changelog += "--------------------------------------------------\r\n";
            // A log that already ends in "\n" is added as is, so entries do not gain an extra
            // blank line; a null or blank log becomes a bare line break.
            if (!StringHelper.IsNullOrWhiteSpace(c.ChangeLog) && c.ChangeLog.EndsWith("\n"))
                changelog += c.ChangeLog;
            else
                changelog += c.ChangeLog + "\r\n";
        }
        rich.AddText(changelog, RichTextBoxHelperStyle.Text, Color.Black, false);
        // Puts the caret at the start so the view opens on the newest version.
        rich.Select(0, 0);

        #endregion Данные
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    #endregion Protected Methods

    #region Private Methods

    private void butCancel_Click(object sender, EventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Opens the first package's path through the shell and closes the form; if the start throws,
    /// an error message is shown and the form stays open.
    /// </summary>
    private void butOk_Click(object sender, EventArgs e)
    {
        try
        {
            new Process
            {
                StartInfo = { UseShellExecute = true, FileName = Response.Packages.First().FilePath }
            }.Start();
            Close();
        }
        catch
        {
            XtraMessageBox.Show(this, "Не удалось открыть ссылку на скачивание файла.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    #endregion Private Methods

    #region Windows Form Designer generated code

    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormUpdateInfo));
        butCancel = new SimpleButton();
        butOk = new SimpleButton();
        labelVersion = new LabelControl();
        rich = new RichTextBox();
        labelControl2 = new LabelControl();
        labelTime = new LabelControl();
        SuspendLayout();
        //
        // butCancel
        //
        butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        butCancel.DialogResult = DialogResult.Cancel;
        butCancel.Image = Resources.Action_Cancel;
        butCancel.Location = new Point(510, 258);
        butCancel.Name = "butCancel";
        butCancel.Size = new Size(100, 24);
        butCancel.TabIndex = 5;
        butCancel.Text = "Отмена";
        butCancel.Click += new EventHandler(butCancel_Click);
        //
        // butOk
        //
        butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        butOk.Image = Resources.Action_Ok;
        butOk.Location = new Point(404, 258);
        butOk.Name = "butOk";
        butOk.Size = new Size(100, 24);
        butOk.TabIndex = 4;
        butOk.Text = "Загрузить...";
        butOk.Click += new EventHandler(butOk_Click);
        //
        // labelVersion
        //
        labelVersion.Location = new Point(12, 12);
        labelVersion.Name = "labelVersion";
        labelVersion.Size = new Size(91, 13);
        labelVersion.TabIndex = 0;
        labelVersion.Text = "Версия продукта:";
        //
        // rich
        //
        rich.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        rich.BackColor = SystemColors.Control;
        rich.BorderStyle = BorderStyle.FixedSingle;
        rich.Location = new Point(12, 83);
        rich.Name = "rich";
        rich.ReadOnly = true;
        rich.Size = new Size(598, 169);
        rich.TabIndex = 3;
        rich.Text = "";
        //
        // labelControl2
        //
        labelControl2.Location = new Point(12, 64);
        labelControl2.Name = "labelControl2";
        labelControl2.Size = new Size(109, 13);
        labelControl2.TabIndex = 2;
        labelControl2.Text = "Перечень изменений:";
        //
        // labelTime
        //
        labelTime.Location = new Point(12, 38);
        labelTime.Name = "labelTime";
        labelTime.Size = new Size(76, 13);
        labelTime.TabIndex = 1;
        labelTime.Text = "Дата выпуска:";
        //
        // VspFormUpdateInfo
        //
        AcceptButton = butOk;
        AutoScaleDimensions = new SizeF(96F, 96F);
        AutoScaleMode = AutoScaleMode.Dpi;
        CancelButton = butCancel;
        ClientSize = new Size(622, 294);
        Controls.Add(rich);
        Controls.Add(labelControl2);
        Controls.Add(labelTime);
        Controls.Add(labelVersion);
        Controls.Add(butCancel);
        Controls.Add(butOk);
        Icon = (Icon)resources.GetObject("$this.Icon");
        LookAndFeel.Style = LookAndFeelStyle.Style3D;
        LookAndFeel.UseDefaultLookAndFeel = false;
        LookAndFeel.UseWindowsXPTheme = true;
        Name = "VspFormUpdateInfo";
        StartPosition = FormStartPosition.CenterParent;
        Text = "Обновление продукта";
        ResumeLayout(false);
        PerformLayout();
    }

    #endregion Windows Form Designer generated code
}}
