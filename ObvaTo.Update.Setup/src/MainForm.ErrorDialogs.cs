/*
 * Error dialogs for the setup's file and directory steps, plus launching the services console and
 * starting IIS once the install path is known. Each dialog is modal to this form, shows the
 * failing path in quotes with a hint about permissions or a busy file, and returns the user's
 * Retry or Cancel choice so the caller decides whether to repeat the step.
 */
#region

using System;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Forms;
using ObvaTo.Services;
using DialogResult = System.Windows.Forms.DialogResult;

#endregion

namespace ObvaTo.Update.Setup;

public partial class MainForm : VspForm
{
    /// <summary>
    /// Returns DialogResult.Retry or DialogResult.Cancel from the RetryCancel buttons; the name is
    /// inserted verbatim between quotes.
    /// </summary>
    private DialogResult ShowCreateDirectoryError(string name)
    {
        return XtraMessageBox.Show(this,
            "Не удается создать директорию: \"" + name + "\"" + Environment.NewLine +
            "Возможно у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName,
            MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
    }

    private DialogResult ShowCreateTargetDirectoryError(string name)
    {
        return XtraMessageBox.Show(this,
            "Не удается создать директорию: \"" + name + "\"" + Environment.NewLine +
            "Возможно у Вас не достаточно прав для данной операции. Повторить попытку?", VspFormManager.AppCaptionName,
            MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
    }

    /// <summary>
    /// Besides permissions, the message suggests another process may hold the file open.
    /// </summary>
    private DialogResult ShowCopyFileError(string filename)
    {
        return XtraMessageBox.Show(this,
            "Не удается скопировать файл: \"" + filename + "\"" + Environment.NewLine +
            "Возможно файл занят другим процессом или у Вас не достаточно прав для данной операции. Повторить попытку?",
            VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
    }

    private DialogResult ShowDeleteFileError(string filename)
    {
        return XtraMessageBox.Show(this,
            "Не удается удалить файл: \"" + filename + "\"" + Environment.NewLine +
            "Возможно файл занят другим процессом или у Вас не достаточно прав для данной операции. Повторить попытку?",
            VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
    }

    private DialogResult ShowDeleteDirectoryError(string filename)
    {
        return XtraMessageBox.Show(this,
            "Не удается удалить директорию: \"" + filename + "\"" + Environment.NewLine +
            "Возможно директория используется или у Вас не достаточно прав для данной операции. Повторить попытку?",
            VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Hand);
    }


    /// <summary>
    /// Builds the executable path as InstallPath\Bin\ObvaTo.Services.Console.exe and passes an
    /// empty argument string.
    /// </summary>
    private void RunServicesConsole()
    {
        var info = VspProcessHelper.GetProcessStartInfo(
            VspUtils.CombinePath(SetupInfo.InstallPath, "Bin", "ObvaTo.Services.Console.exe"), "");
        // Setting the working directory to Bin makes relative paths inside the console resolve
        // there rather than in the setup's own folder.
        info.WorkingDirectory = VspUtils.CombinePath(SetupInfo.InstallPath, "Bin");
        VspProcessHelper.Run(info);
    }

    /// <summary>
    /// GetNewIis may yield null, so ?. skips the start; using still disposes a non-null instance,
    /// and CancellationToken.None means the start cannot be cancelled.
    /// </summary>
    private void StartIis()
    {
        using (var iis = IisBase.GetNewIis(
                   VspGlobal.GetPath(VspPathEnum.Databases, SetupInfo.InstallPath)))
            iis?.Start(CancellationToken.None);
    }
}
