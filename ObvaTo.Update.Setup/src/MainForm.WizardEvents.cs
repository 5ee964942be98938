/*
 * Drives the setup wizard's page flow and its final actions. Clicking the install or uninstall
 * link picks which pages are visible and, after a reboot, resumes at the page matching the reboot
 * reason. Page validation handlers check the user's input and copy it into the shared SetupInfo
 * object. Later pages and the finish handler read SetupInfo. On Finish, if setup actually ran and
 * includes services, the instance is registered or unregistered with the remote server, then the
 * installed console program, services and optionally IIS Express are started, and the form closes.
 */
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraWizard;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Remote.Spl;
using ObvaTo.Win;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security.Principal;
using System.ServiceProcess;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    {
        #region LinkClicked

        /// <summary>
        /// Shared handler for both start links; sender tells which one was clicked. Every page from
        /// index 2 onward is hidden first, so each run rebuilds visibility from scratch and pages
        /// left visible by an earlier click do not leak into this path.
        /// </summary>
        private void linkInstall_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            for (var i = 2; i < wizard.Pages.Count; i++)
            {
                wizard.Pages[i].Visible = false;
            }
            // These three pages are part of every install, modify, update and uninstall path, so
            // they are switched back on after the bulk hide.
            wpStart.Visible = true;
            wpInstall.Visible = true;
            wpComplete.Visible = true;

            if (sender == linkInstall)
            {
                // initWorkType is what the program decided before the wizard opened. When it is
                // null, no work type is set here and only the reboot-resume logic below applies.
                if (initWorkType!=null)
                {
                    if (initWorkType == SetupWorkType.Install)
                    {
                        // Полная установка.
                        SetupInfo.WorkType = SetupWorkType.Install;

                        wpLicense.Visible = true;
                        wpComponents.Visible = true;
                        wpPath.Visible = true;
                        wpConnection.Visible = true;
                    }
                    else
                    {
                        // Only ServiceOpcClassic is turned into text here. If other obsolete flags
                        // are set without it, text stays empty and no warning is shown.
                        if (SetupInfo.ObsoleteComponents != SetupComponent.None)
                        {
                            var text = string.Empty;
                            if (SetupInfo.ObsoleteComponents.HasFlag(SetupComponent.ServiceOpcClassic))
                            {
                                text += "Служба OPC COM Classic";
                            }

                            if (!text.IsNullOrEmpty())
                            {
                                XtraMessageBox.Show(this, "Внимание!\r\nСледующие компоненты более не поддерживаются и будут автоматически удалены: " + text + ".", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            }
                        }

                        if (initWorkType == SetupWorkType.Modify)
                        {
                            // Восстановить.
                            SetupInfo.WorkType = SetupWorkType.Modify;

                            // The license page reappears on modify or update when the installed
                            // version compares lower than any listed version. For example,
                            // installed 2.1 with 2.5 in showLicenseVersionsAtUpdate gives a
                            // negative comparison, so the page is shown. A null ProductVersion
                            // skips it.
                            if (SetupInfo.ProductVersion != null && showLicenseVersionsAtUpdate.Any(c => SetupInfo.ProductVersion.VspCompareTo(c) < 0))
                            {
                                wpLicense.Visible = true;
                            }

                            // Called here for its side effects. Its return value is not used on
                            // this path; the reboot branch below uses it to pick a page.
                            CheckNeedInstallComponent();

                            wpComponents.Visible = true;
                        }
                        else if (initWorkType == SetupWorkType.Update)
                        {
                            // обновление.
                            SetupInfo.WorkType = SetupWorkType.Update;

                            if (SetupInfo.ProductVersion != null && showLicenseVersionsAtUpdate.Any(c => SetupInfo.ProductVersion.VspCompareTo(c) < 0))
                            {
                                wpLicense.Visible = true;
                            }
                            wpComponents.Visible = true;
                        }
                    }
                }

                // page stays null unless a reboot is being resumed. Null means the wizard just
                // moves to the next visible page.
                BaseWizardPage? page = null;
                if (RebootInfo != null)
                {
                    // After a reboot for component install, the wizard goes back to the component
                    // install page if something is still missing. Otherwise it jumps to the page
                    // each work type would reach next.
                    if (RebootInfo.RebootReason == RebootReasonEnum.InstallComponent)
                    {
                        if (CheckNeedInstallComponent())
                        {
                            page = wpComponentInstall;
                        }
                        else
                        {
                            if (SetupInfo.WorkType == SetupWorkType.Install)
                            {
                                page = wpPath;
                            }
                            else if (SetupInfo.WorkType == SetupWorkType.Modify)
                            {
                                // A modify that includes a service goes on to the database
                                // connection check. One without services has nothing to connect
                                // and returns to the start page.
                                if (SetupInfo.Components.HasAnyService())
                                {
                                    page = wpCheckBaseConnection;
                                }
                                else
                                {
                                    page = wpStart;
                                }
                            }
                            else if (SetupInfo.WorkType == SetupWorkType.Update)
                            {
                                page = wpStart;
                            }
                        }
                    }
                    else
                    {
                        // перезагрузка для установки сервера
                        switch (SetupInfo.InstallServerDb)
                        {
                            case "MSSqlServer":
                                if (MsSql.AllowInstallServer(out _))
                                {
                                    page = wpInstallServerDb;
                                }
                                else
                                {
                                    page = wpConnection;
                                }
                                break;

                            case "Firebird":
                                if (Firebird.AllowInstallServer(out _))
                                {
                                    page = wpInstallServerDb;
                                }
                                else
                                {
                                    page = wpConnection;
                                }
                                break;

                            case "Postgres":
                                if (PostgreSql.AllowInstallServer(out _))
                                {
                                    page = wpInstallServerDb;
                                }
                                else
                                {
                                    page = wpConnection;
                                }
                                break;
                        }
                    }
                }

                if (page != null)
                {
                    ShowPage(page);
                }
                else
                {
                    wizard.SetNextPage();
                }

                // Reboot data is cleared once it has been used to choose the page.
                Program.RebootInfo = null;
            }
            else if (sender == linkUninstall)
            {
                // Uninstall uses the two-page path: setup type, then start. Adding both to
                // PageOrder lets Back return to the setup type page.
                SetupInfo.WorkType = SetupWorkType.Uninstall;

                PageOrder.Add(wpSetupType);
                PageOrder.Add(wpStart);

                wizard.SelectedPage = wpStart;
            }
        }

        #endregion

        #region Wizard

        /// <summary>
        /// Always closes the form at the end. Post-install work runs only if setup actually ran
        /// (SetupIsDone) and includes at least one service component. SetupIsCompleted is set
        /// before any of that so the rest of the program can tell that Finish was reached.
        /// </summary>
        private void wizard_FinishClick(object? sender, CancelEventArgs e)
        {
            if (SetupInfo != null)
            {
                SetupInfo.SetupIsCompleted = true;

                if (SetupInfo.SetupIsDone)
                {
                    if (SetupInfo.Components.HasAnyService())
                    {
                        try
                        {
                            Cursor = Cursors.WaitCursor;

                            // Registration needs a working database, so it is skipped when no SQL
                            // connection was made during the wizard.
                            if (SetupInfo.WorkType != SetupWorkType.Uninstall && SetupInfo.SqlConnected)
                            {
                                progressInfo.SetProgress("Обновление регистрации сервера...", 0, VspProgressBarStyle.Marquee);

                                try
                                {
                                    var connectionString = VspDataHelper.GetConnectionString(SetupInfo.DataSource);

                                    // SchemaAlreadyExists opens the existing database without
                                    // creating or changing its schema.
                                    if (!connectionString.IsNullOrWhiteSpace())
                                    {
                                        using (var dataProvider = (IVspProvider) VspDataHelper.GetConnectionProvider(connectionString, autoCreateOption: DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists))
                                        {
                                            using (var database = new VspDatabase(dataProvider))
                                            {
                                                using (var uow = database.CreateSession(false))
                                                {
                                                    // If either the Db.Version or the Db.Ident property
                                                    // is missing, or its value does not parse, an
                                                    // exception is thrown and the empty catch below
                                                    // skips registration. The rest of Finish is
                                                    // unaffected.
                                                    var dbVersion = uow.Query<DbSystemProperty>().First(c => c.Name == "Db.Version").Value;
                                                    var v = Version.Parse(dbVersion);

                                                    // Сформируем информацию для передачи на сервер
                                                    var instanceInfo = new SpInstanceModel
                                                    {
                                                        AppType = AppTypeEnum.Console,

                                                        InstanceId = SetupInfo.InstanceId.Value,

                                                        ProductBit = Environment.Is64BitProcess ? PlatformTypeEnum.X64 : PlatformTypeEnum.X86,
                                                        ProductVersion = VspGlobal.ProductVersion.ToString(),
                                                        InstanceComponents = SetupInfo.Components,

                                                        OsBit = Environment.Is64BitOperatingSystem ? PlatformTypeEnum.X64 : PlatformTypeEnum.X86,
                                                        OsType = OsTypeEnum.Windows,
                                                        OsVersion = Environment.OSVersion.Version.ToString(),
                                                        OsVersionString = Environment.OSVersion.VersionString,
                                                        MachineName = Environment.MachineName,

                                                        DatabaseVersion = dbVersion,
                                                        DatabaseIdent = Guid.ParseExact(uow.Query<DbSystemProperty>().First(c => c.Name == "Db.Ident").Value, "D"),
                                                    };

                                                    // дополнительная информация
                                                    var licenseUsing = VspLicenseUsing.LoadUsing(uow, v);
                                                    // License usage is always copied. Full license
                                                    // details are added only for installs that include
                                                    // the Client component, and only if the store
                                                    // returns one.
                                                    licenseUsing.CopyToModel(instanceInfo);

                                                    if (SetupInfo.Components.HasFlag(SetupComponent.Client))
                                                    {
                                                        var licenseInfo = Guardant.VspLicense.LoadFromStore(uow, licenseUsing, false, CancellationToken.None);
                                                        if (licenseInfo != null)
                                                        {
                                                            licenseInfo.CopyToModel(instanceInfo);
                                                        }
                                                    }

                                                    // отправка информации на сервер
                                                    SplHelper.RegInstance(instanceInfo, 5000, CancellationToken.None);
                                                }
                                            }
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }


                            // Unregistration sends only instance, product and OS fields. By this
                            // point the database may already be gone, so nothing is read from it.
                            if (SetupInfo.WorkType == SetupWorkType.Uninstall)
                            {
                                progressInfo.SetProgress("Обновление регистрации сервера...", 0, VspProgressBarStyle.Marquee);

                                try
                                {
                                    // Сформируем информацию для передачи на сервер
                                    var instanceInfo = new SpInstanceModel
                                    {
                                        AppType = AppTypeEnum.Console,

                                        InstanceId = SetupInfo.InstanceId.Value,

                                        ProductBit = Environment.Is64BitProcess ? PlatformTypeEnum.X64 : PlatformTypeEnum.X86,
                                        ProductVersion = VspGlobal.ProductVersion.ToString(),
                                        InstanceComponents = SetupInfo.Components,

                                        OsBit = Environment.Is64BitOperatingSystem ? PlatformTypeEnum.X64 : PlatformTypeEnum.X86,
                                        OsType = OsTypeEnum.Windows,
                                        OsVersion = Environment.OSVersion.Version.ToString(),
                                        OsVersionString = Environment.OSVersion.VersionString,
                                        MachineName = Environment.MachineName,
                                    };

                                    // отправка информации на сервер
                                    SplHelper.UnregInstance(instanceInfo, 5000, CancellationToken.None);
                                }
                                catch
                                {
                                }
                            }

                            // After install, modify or update, the installed programs are
                            // restarted. Each start runs as its own task, so the starts run in
                            // parallel, and WaitAll holds the UI thread until every one has
                            // finished.
                            if (SetupInfo.WorkType != SetupWorkType.Uninstall && !SetupInfo.InstallPath.IsNullOrWhiteSpace())
                            {
                                try
                                {
                                    var newProcessTasks = new List<Task>();

                                    newProcessTasks.Add(Task.Factory.StartNew(() =>
                                    {
                                        var command = VspUtils.CombinePath(SetupInfo.InstallPath, "Bin", "ObvaTo.Services.Console.exe");
                                        var arguments = "";

                                        var startInfo = VspProcessHelper.GetProcessStartInfo(command, arguments);
                                        startInfo.WorkingDirectory = VspUtils.CombinePath(SetupInfo.InstallPath, "Bin");

                                        VspProcessHelper.Run(startInfo);
                                    }));


                                    // Each known service is started only if it is registered on
                                    // the machine. Starting a service that is already running
                                    // throws inside its task; WaitAll then rethrows that as an
                                    // AggregateException, which is caught below.
                                    var services = ServiceControl.GetServices();

                                    var service = services.FirstOrDefault(c => string.Compare(c.ServiceName, "ObvaTo.Services.AppService", StringComparison.OrdinalIgnoreCase) == 0);
                                    if (service != null)
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(s =>
                                        {
                                            ((ServiceController) s).Start();
                                        }, service));
                                    }

                                    service = services.FirstOrDefault(c => string.Compare(c.ServiceName, "ObvaTo.Services.DataService", StringComparison.OrdinalIgnoreCase) == 0);
                                    if (service != null)
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(s =>
                                        {
                                            ((ServiceController) s).Start();
                                        }, service));
                                    }
                                    service = services.FirstOrDefault(c => string.Compare(c.ServiceName, "ObvaTo.Services.TransportService", StringComparison.OrdinalIgnoreCase) == 0);
                                    if (service != null)
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(s =>
                                        {
                                            ((ServiceController) s).Start();
                                        }, service));
                                    }

                                    service = services.FirstOrDefault(c => string.Compare(c.ServiceName, "ObvaTo.Services.OpcService", StringComparison.OrdinalIgnoreCase) == 0);
                                    if (service != null)
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(s =>
                                        {
                                            ((ServiceController) s).Start();
                                        }, service));
                                    }

                                    service = services.FirstOrDefault(c => string.Compare(c.ServiceName, "ObvaTo.Services.ExtensionService", StringComparison.OrdinalIgnoreCase) == 0);
                                    if (service != null)
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(s =>
                                        {
                                            ((ServiceController) s).Start();
                                        }, service));
                                    }

                                    // IIS Express is started only when the MainWeb component is
                                    // installed. GetNewIis may return null, which the ?. call
                                    // handles.
                                    if (SetupInfo.Components.HasFlag(SetupComponent.MainWeb))
                                    {
                                        newProcessTasks.Add(Task.Factory.StartNew(() =>
                                        {
                                            using var iis = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.IisExpressDir, SetupInfo.InstallPath));
                                            iis?.Start(CancellationToken.None);
                                        }));
                                    }

                                    // WaitAll throws only after all tasks have completed, so one
                                    // failed start does not cut short the others.
                                    if (newProcessTasks.Count > 0)
                                    {
                                        Task.WaitAll(newProcessTasks.ToArray());
                                    }
                                }
                                catch
                                {
                                }
                            }

                            // The cursor is reset on both the normal and the exception path so the
                            // form never stays in the wait cursor before Close.
                            Cursor = Cursors.Default;
                        }
                        catch
                        {
                            Cursor = Cursors.Default;
                        }
                    }
                }
            }

            Close();
        }

        
        #endregion

        /// <summary>
        /// Next on the license page follows the acceptance checkbox directly.
        /// </summary>
        private void checkAcceptLicense_CheckedChanged(object? sender, EventArgs e)
        {
            wpLicense.AllowNext = checkAcceptLicense.Checked;
        }


        /// <summary>
        /// The close button is hidden again after every resize, keeping the window without a
        /// working close button.
        /// </summary>
        private void MainForm_SizeChanged(object? sender, EventArgs e)
        {
            ObvaToWin32.HideCloseButton(Handle);
        }

        /// <summary>
        /// Syncs Next with the checkbox each time the page is entered, because the checkbox may
        /// already have been set on an earlier visit.
        /// </summary>
        private void wpLicense_PageInit(object? sender, EventArgs e)
        {
            wpLicense.AllowNext = checkAcceptLicense.Checked;
        }

        /// <summary>
        /// Backward moves are never blocked. A forward move without acceptance is refused with an
        /// explanation. This also catches forward navigation that does not go through the Next
        /// button.
        /// </summary>
        private void wpLicense_PageValidating(object? sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction != Direction.Forward)
            {
                return;
            }

            if (!checkAcceptLicense.Checked)
            {
                e.Valid = false;
                XtraMessageBox.Show(this, "Для продолжения установки требуется принять условия лицензионного соглашения.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
        /// <summary>
        /// Prompts are chained through e.Valid, so the license prompt is shown only if the
        /// uninstall deletion prompt was accepted or not needed. Cancelling either prompt keeps the
        /// user on the start page.
        /// </summary>
        private void wpStart_PageValidating(object? sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction == Direction.Forward)
            {
                // обработать предупреждения
                if (SetupInfo.WorkType == SetupWorkType.Uninstall && !SetupInfo.InstallPath.IsNullOrWhiteSpace())
                {
                    e.Valid = XtraMessageBox.Show(this, "Внимание! Все файлы в каталоге \"" + SetupInfo.InstallPath +  "\" будут удалены. Все равно продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question)==DialogResult.OK;
                }

                if (e.Valid && SetupInfo.CheckLicense.NeedSubscription && SetupInfo.CheckLicense.ErrorMessage != null)
                {
                    e.Valid = XtraMessageBox.Show(this, SetupInfo.CheckLicense.ErrorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
                }
            }
        }

        /// <summary>
        /// Checks run in order, and the first failure shows a message and blocks Next. The values
        /// are copied into SetupInfo at the end on every call, including Back, so moving backward
        /// keeps what was typed without validating it.
        /// </summary>
        private void wpPath_PageValidating(object? sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction == Direction.Forward)
            {
                if (textPath.Text.IsNullOrWhiteSpace())
                {
                    XtraMessageBox.Show(this, "Необходимо выбрать путь для установки.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Valid = false;
                    return;
                }

                // A non-ASCII path is only a warning: OK continues and Cancel stays on the page.
                if (!textPath.Text.IsOnlyAscii() && XtraMessageBox.Show(this, "Для работы с СУБД Firebird необходимо чтобы путь для установки '" + textPath.Text + "' содержал только цифры и латинские символы. Все равно продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                {
                    e.Valid = false;
                    return;
                }

                // A Start menu folder name is needed only when creating Start menu shortcuts has
                // not been turned off.
                if (!checkStartPathNoCreate.Checked && textStartPath.Text.IsNullOrWhiteSpace())
                {
                    XtraMessageBox.Show(this, "Необходимо указать имя для папки в меню «Пуск».", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Valid = false;
                    return;
                }

                try
                {
                    var rootDrives = Directory.GetLogicalDrives();
                    // The path must begin with an existing drive root, case-insensitively. With
                    // drives C:\ and D:\, the path c:\App passes and E:\App is rejected. If no
                    // drives are reported, this check is skipped.
                    if (rootDrives.Length > 0 && rootDrives.All(t => !textPath.Text.StartsWith(t, StringComparison.CurrentCultureIgnoreCase)))
                    {
                        XtraMessageBox.Show(this, "Путь указан некорректно. Необходимо указать абсолютный путь, включающий в себя имя существующего логического диска.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Valid = false;
                        return;
                    }
                }
                catch
                {
                    XtraMessageBox.Show(this, "Произошла внутренняя ошибка.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Valid = false;
                    return;
                }

                var normalizedPath = VspUtils.NormalizePath(textPath.Text, true);
                // A normalized path with exactly one directory separator, or with no parent
                // directory, is treated as a drive root, and installing there is refused.
                if (normalizedPath.ToCharArray().Count(c => c == VspUtils.DirSeparator) == 1 || Path.GetDirectoryName(normalizedPath) == null)
                {
                    XtraMessageBox.Show(this, "Путь указан некорректно. Установка в корневой каталог невозможна, укажите подкаталог.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    e.Valid = false;
                    return;
                }

                if (!Directory.Exists(textPath.Text))
                {
                    // A missing folder is created and then deleted again only to prove it can be
                    // created. The real folder is made later by the install.
                    if (!DirectoryHelper.TryCreate(textPath.Text))
                    {
                        XtraMessageBox.Show(this, "Не удается создать указанный путь. Задайте другой путь.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        e.Valid = false;
                        return;
                    }

                    DirectoryHelper.TryDelete(textPath.Text, false);
                }
                else
                {
                    // An existing folder passes silently when empty. If it holds files, the user
                    // has to confirm.
                    if (DirectoryHelper.GetFilesSafe(textPath.Text).Length > 0)
                    {
                        if (XtraMessageBox.Show(this, "Указанная папка уже существует и она не пуста. Все равно продолжить?", VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.Cancel)
                        {
                            e.Valid = false;
                            return;
                        }
                    }
                }
            }

            SetupInfo.InstallPath = textPath.Text;

            SetupInfo.StartLinkPath = textStartPath.Text;
            SetupInfo.CreateDesktopLinks = checkDesktopIcons.Checked;
            SetupInfo.CreateStartPathLinks = !checkStartPathNoCreate.Checked;
        }

        /// <summary>
        /// The dialog starts at the typed path only the first time. After that it keeps the last
        /// folder chosen in it.
        /// </summary>
        private void butSelectPath_Click(object? sender, EventArgs e)
        {
            folderBrowser.Description = "Выберите существующую или создайте новую папку для установки";
            if (folderBrowser.SelectedPath.IsNullOrWhiteSpace() && !textPath.Text.IsNullOrWhiteSpace())
            {
                folderBrowser.SelectedPath = textPath.Text;
            }

            if (folderBrowser.ShowDialog(this) == DialogResult.OK)
            {
                textPath.Text = folderBrowser.SelectedPath;
            }
        }

        /// <summary>
        /// The user's choice is stored before the direction check, so it survives Back as well. The
        /// two options clear each other: an existing server sets DataSource and clears
        /// InstallServerDb, and a new server does the opposite.
        /// </summary>
        private void wpConnection_PageValidating(object? sender, WizardPageValidatingEventArgs e)
        {
            if (radioServerExist.Checked)
            {
                SetupInfo.DataSource = connectionControl.SaveData(true)!;
                SetupInfo.InstallServerDb = null;
            }
            else
            {
                SetupInfo.DataSource = null;
                SetupInfo.InstallServerDb = (string?) ((ImageComboBoxItem?) comboInstallServerDb.SelectedItem)?.Value;
            }

            if (e.Direction != Direction.Forward)
            {
                return;
            }

            if (radioServerExist.Checked)
            {
                // параметры подключения к SQL-серверу
                if (!connectionControl.ValidateData())
                {
                    e.Valid = false;
                    return;
                }

                // проверим подключение
                try
                {
                    Cursor = Cursors.WaitCursor;

                    var errorMessage = (string?) null;
                    // A failed connection that the check marks as restorable does not block the
                    // user. It reveals the restore-database page instead. Any other failure shows
                    // the returned message, or a generic one, and blocks Next.
                    if (!Work.TryDbConnected(SetupInfo, out errorMessage))
                    {
                        if (SetupInfo.SqlNeedRestore)
                        {
                            wpRestoreBase.Visible = true;
                        }
                        else
                        {
                            if (!errorMessage.IsNullOrWhiteSpace())
                            {
                                XtraMessageBox.Show(this, errorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                            {
                                XtraMessageBox.Show(this, "Ошибка при подключении к базе данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

                            e.Valid = false;
                            return;
                        }
                    }
                    else
                    {
                        // The license is checked only after a successful connection.
                        TryCheckLicense(CancellationToken.None);
                    }
                }
                finally
                {
                    Cursor = Cursors.Default;
                }

                //если база уже есть и версия не совпадает, то показываем страницу, иначе проходим дальше
                wpSettings.Visible = SetupInfo.SqlConnected && SetupInfo.DataBaseVersion != null && SetupInfo.DataBaseVersion.VspCompareTo(VspGlobal.DatabaseVersion) != 0;

                // An existing server needs no server installation, so that page is hidden.
                wpInstallServerDb.Visible = false;
            }
            else if (radioInstalNewServer.Checked)
            {
                // автоматически установить SQL-сервер
                var errorMessage = (string?) null;
                // Each engine is checked for whether it can be installed on this machine before
                // its install page is shown. A null or unknown engine name blocks Next without a
                // message.
                switch (SetupInfo.InstallServerDb)
                {
                    case "MSSqlServer":
                        if (!MsSql.AllowInstallServer(out errorMessage))
                        {
                            XtraMessageBox.Show(this, errorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            e.Valid = false;
                            return;
                        }

                        break;

                    case "Firebird":
                        if (!Firebird.AllowInstallServer(out errorMessage))
                        {
                            XtraMessageBox.Show(this, errorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            e.Valid = false;
                            return;
                        }

                        break;

                    case "Postgres":

                        if (!PostgreSql.AllowInstallServer(out errorMessage))
                        {
                            XtraMessageBox.Show(this, errorMessage, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            e.Valid = false;
                            return;
                        }

                        break;

                    default:
                        e.Valid = false;
                        return;
                }

                wpSettings.Visible = false; // пропускаем setting
                wpInstallServerDb.Visible = true;
            }
            else
            {
                // If neither radio button is checked, the page cannot be left forward.
                e.Valid = false;
            }
        }

        /// <summary>
        /// The Help button is reused as an extra button at the left edge, x = 10, level with
        /// Cancel. It is shown only when a setup path is known and the initial work type is not
        /// uninstall. The check on visibility and x = 10 keeps it from being moved again once it
        /// has been placed.
        /// </summary>
        private void wizard_CustomizeCommandButtons(object? sender, CustomizeCommandButtonsEventArgs e)
        {
            if (!e.HelpButton.Visible || e.HelpButton.Location.X != 10)
            {
                if (Program.SetupPath != null && initWorkType != null && initWorkType.Value != SetupWorkType.Uninstall)
                {
                    e.HelpButton.Visible = true;
                    e.HelpButton.Location = new Point(10, e.CancelButton.Location.Y);
                }
            }

            // Cancel disappears on the final page, where only Finish remains.
            e.CancelButton.Visible = e.Page != wpComplete;

            // Next is hidden on pages that advance by their own means: the init and setup-type
            // pages move on through links and code, the install page runs its own work, and the
            // complete page ends the wizard.
            e.NextButton.Visible = e.Page != wpInit && e.Page != wpSetupType && e.Page != wpComplete && e.Page != wpInstall;
        }
    }
}
