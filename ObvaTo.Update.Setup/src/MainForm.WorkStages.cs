/*
 * Stage methods of the setup wizard that run on a worker thread and share the SetupInfo state that
 * WorkInit fills from the machine and the distribution. Each stage reports where the wizard goes
 * next by setting workerState.PageToOpen, and adds the text for the completion page to
 * workerState.RichCompleteItems under a lock on workerState. WorkInit picks the work type
 * (install, update, modify or auto-update). WorkCheckBaseConnection tests the database and then
 * reads subscription data, WorkInstallServerDb installs a local database server and builds the
 * DataSource for it, and WorkRestoreBase restores a backup while keeping the backup records.
 * Failures pass through WriteErrorInfo, which shows the whole exception chain, or logs it in
 * silent mode.
 */
using DevExpress.XtraEditors;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Metadata;
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Guardant;
using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    {
        /// <summary>
        /// Инициализация установки. 
        /// </summary>
        public void WorkInit(VspThreadWorkEventArgs e)
        {
            // Any exception thrown below, including the ones for a missing installation or an
            // empty distribution, goes to WriteErrorInfo, so the user sees the message and its
            // stack trace.
            try
            {
                //при проверке установки - сбор сведений
                progressInfo.SetProgress("Сбор сведений...", 0, VspProgressBarStyle.Marquee);
                // The gathered information replaces Program.SetupInfo before any decision below is
                // made.
                Program.SetupInfo = Work.GetSpSetupInfo();

                if (SetupInfo.Components.HasFlag(SetupComponent.MobileSiteIIS))
                {
                    // HasFlag has just confirmed that Components holds MobileSiteIIS, so XOR
                    // clears it there; the same toggle is applied to OldComponents, and the flag
                    // is ORed into ObsoleteComponents.
                    SetupInfo.Components = SetupInfo.Components ^ SetupComponent.MobileSiteIIS;
                    SetupInfo.OldComponents = SetupInfo.OldComponents ^ SetupComponent.MobileSiteIIS;
                    SetupInfo.ObsoleteComponents = SetupInfo.ObsoleteComponents | SetupComponent.MobileSiteIIS;
                }

                // The Update run type only accepts a machine that is already installed, and it
                // goes straight to AutoUpdate, skipping the distribution scan, the reboot restore
                // and the version comparison.
                if (Program.SetupRunType == SetupRunTypeEnum.Update)
                {
                    if (!SetupInfo.Installed)
                        throw new Exception("Не обнаружен установленный Взлет СП.");

                    SetupInfo.WorkType = SetupWorkType.AutoUpdate;
                }
                else
                {
                    // The components come from the distribution files under RootPath; None means
                    // no usable component files were found, so setup stops with an error.
                    SetupInfo.AvailableComponents = SetupPathHelper.GetAvailableComponents(Program.RootPath);
                    if (SetupInfo.AvailableComponents == SetupComponent.None)
                        throw new Exception("Файлы дистрибутива повреждены, установка невозможна.");

                    // An existing InstanceId is kept, and a new one is generated only when none
                    // was recorded.
                    if (!SetupInfo.InstanceId.HasValue)
                        SetupInfo.InstanceId = Guid.NewGuid();

                    //если были перезагрузки восстановить 
                    ObvaToRebootInfo rebootInfo = new ObvaToRebootInfo();
                    // HasFlag with a multi-bit value needs every bit, so the saved reboot state is
                    // applied only when all the components it recorded are in this distribution.
                    // For example, saved A|B against available A gives false, and the state is
                    // ignored.
                    if (rebootInfo.Load())
                    {
                        if (SetupInfo.AvailableComponents.HasFlag(rebootInfo.Components))
                        {
                            Program.RebootInfo = rebootInfo;

                            SetupInfo.PrefferedPlatform = RebootInfo.PrefferedPlatform;
                            SetupInfo.Components = RebootInfo.Components;

                            // Install paths and shortcut options are restored only when the reboot
                            // came from installing the database server; any other reason restores
                            // just the platform and components.
                            if (RebootInfo.RebootReason == RebootReasonEnum.InstallServerDb)
                            {
                                SetupInfo.InstallServerDb = RebootInfo.InstallServerDb;
                                SetupInfo.InstallPath = RebootInfo.InstallPath;
                                SetupInfo.StartLinkPath = RebootInfo.StartLinkPath;
                                SetupInfo.CreateDesktopLinks = RebootInfo.CreateDesktopLinks;
                                SetupInfo.CreateStartPathLinks = RebootInfo.CreateStartPathLinks;
                            }
                        }
                        // The reboot file is removed whether or not its contents were applied, so
                        // a later run cannot pick it up again.
                        ObvaToRebootInfo.RemoveFile();
                    }

                    //определить режим работы
                    if (SetupInfo.Installed)
                    {
                        // Every installed component bit must be present in the distribution; if
                        // one is missing, the run ends on the completion page and never reaches
                        // the setup type page. Components equal to None always passes, because
                        // HasFlag of zero is true.
                        if (!SetupInfo.AvailableComponents.HasFlag(SetupInfo.Components))
                        {
                            lock (workerState)
                            {
                                // In silent mode there is no completion page to read, so the same
                                // text goes to the log as an error.
                                if (!Program.SilentMode)
                                {
                                    workerState.RichCompleteItems.Add(new RichTextItem()
                                    {
                                        Text = "Внимание",
                                        Style = RichTextBoxHelperStyle.Title,
                                        ForeColor = VspFormCommonHelper.ColorSuccess
                                    });
                                    workerState.RichCompleteItems.Add(new RichTextItem()
                                    {
                                        Text = $"Обнаружен установленный компонент Взлет СП, который отсутствует в текущем дистрибутиве ({(int)SetupInfo.Components}, {(int)SetupInfo.AvailableComponents}). Для обновления или изменения запустите полную версию дистрибутива.",
                                        Style = RichTextBoxHelperStyle.Text
                                    });
                                }
                                else
                                    Program.Log.Write(VspLogMessageType.Error, $"Обнаружен установленный компонент Взлет СП, который отсутствует в текущем дистрибутиве ({(int)SetupInfo.Components}, {(int)SetupInfo.AvailableComponents}). Для обновления или изменения запустите полную версию дистрибутива.");
                                workerState.PageToOpen = this.wpComplete;
                                return;
                            }
                        }

                        //хак для перехода с 4.0.46-48 на 4.0.49 и выше
                        if (VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, new Version(4, 0)) == 0 &&
                            SetupInfo.AvailableComponents.HasFlag(SetupComponent.CommonSiteIIS))
                            SetupInfo.Components = SetupInfo.Components | SetupComponent.CommonSiteIIS;

                        // NeedWorkUpdate forces Update even when the installed version equals the
                        // new one.
                        if (Program.NeedWorkUpdate)
                        {
                            SetupInfo.WorkType = SetupWorkType.Update;
                        }
                        else
                        {
                            // Comparing installed with new version: -1 (older installed) gives
                            // Update, 0 gives Modify, and 1 or any other result stops setup with
                            // the newer-version notice.
                            switch (VspCommonHelper.VspCompareTo(SetupInfo.ProductVersion, Program.VersionNewProduct))
                            {
                                case -1:
                                    SetupInfo.WorkType = SetupWorkType.Update;
                                    break;
                                case 0:
                                    SetupInfo.WorkType = SetupWorkType.Modify;
                                    break;
                                case 1:
                                default:
                                    lock (workerState)
                                    {
                                        if (!Program.SilentMode)
                                        {
                                            workerState.RichCompleteItems.Add(new RichTextItem()
                                            {
                                                Text = "Внимание",
                                                Style = RichTextBoxHelperStyle.Title,
                                                ForeColor = VspFormCommonHelper.ColorSuccess
                                            });
                                            workerState.RichCompleteItems.Add(new RichTextItem()
                                            {
                                                Text = "На данном компьютере уже установлена более новая версия Взлет СП. Данная установка не применима.",
                                                Style = RichTextBoxHelperStyle.Text
                                            });
                                        }
                                        else
                                            Program.Log.Write(VspLogMessageType.Error, $"На данном компьютере уже установлена более новая версия Взлет СП. Данная установка не применима.");
                                        workerState.PageToOpen = this.wpComplete;
                                        return;
                                    }
                            }
                        }
                    }
                    else
                    {
                        // No installation was found, so this is a fresh install; components or
                        // paths restored from a reboot file are kept, and only missing values get
                        // defaults.
                        SetupInfo.WorkType = SetupWorkType.Install;

                        //настройки установки 
                        if (SetupInfo.Components == SetupComponent.None)
                        {
                            // Default selection when nothing is chosen yet: the 1C mobile client
                            // is used only if the plain mobile client is absent. Masking with
                            // AvailableComponents drops what the distribution lacks, so available
                            // MobileClient1C|SpServices gives exactly MobileClient1C|SpServices.
                            if (!SetupInfo.AvailableComponents.HasFlag(SetupComponent.MobileClient) &&
                                SetupInfo.AvailableComponents.HasFlag(SetupComponent.MobileClient1C))
                                SetupInfo.Components = SetupInfo.AvailableComponents & (SetupComponent.MobileClient1C | SetupComponent.SpServices | SetupComponent.CommonSiteIIS);
                            else
                                SetupInfo.Components = SetupInfo.AvailableComponents & (SetupComponent.MobileClient | SetupComponent.SpServices | SetupComponent.CommonSiteIIS);
                        }


                        if (StringHelper.IsNullOrWhiteSpace(SetupInfo.InstallPath))
                        {
                            // The default install folder is a subfolder of the Program Files
                            // folder that Environment reports for this process.
                            SetupInfo.InstallPath = VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "ObvaTo");
                        }
                        if (StringHelper.IsNullOrWhiteSpace(SetupInfo.StartLinkPath))
                        {
                            SetupInfo.StartLinkPath = "Взлет СП 4";
                        }
                    }
                }

                // Reached only when no branch above has returned; initWorkType keeps the work type
                // decided here, because the user may change SetupInfo.WorkType later.
                workerState.PageToOpen = this.wpSetupType;
                initWorkType = SetupInfo.WorkType;
            }
            catch (Exception err)
            {
                WriteErrorInfo(err);
            }
        }

        /// <summary>
        /// Проверить подключение к БД.
        /// </summary>
        public void WorkCheckBaseConnection(VspThreadWorkEventArgs e)
        {
            // AutoUpdate skips the connection and license checks and leaves PageToOpen unchanged.
            string errMessage = null;
            if (SetupInfo.WorkType != SetupWorkType.AutoUpdate)
            {
                if (!Work.TryDbConnected(SetupInfo, out errMessage))
                {
                    // SqlNeedRestore is checked only after a failed connection, and it sends the
                    // wizard to the restore page instead of reporting an error.
                    if (SetupInfo.SqlNeedRestore)
                    {
                        workerState.PageToOpen = this.wpRestoreBase;
                        return;
                    }
                    // A failed connection with no text from TryDbConnected still gets a readable
                    // message.
                    if (StringHelper.IsNullOrWhiteSpace(errMessage))
                        errMessage = "Ошибка при подключении к базе данных.";

                    // The completion page shows the error title, a header, the statement that the
                    // update cannot continue, and then the error text itself.
                    lock (workerState)
                    {
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "Ошибка",
                            Style = RichTextBoxHelperStyle.Title,
                            ForeColor = VspFormCommonHelper.ColorDanger
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "Сообщение:",
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "Продолжение обновления не возможно.",
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = errMessage,
                            Style = RichTextBoxHelperStyle.Text
                        });

                        workerState.PageToOpen = wpComplete;
                    }
                    return;
                }

                // License data is read only after a successful connection; cancelling the stage is
                // passed on to the license store lookup.
                TryCheckLicense(e.CancellationToken);
            }
        }

        /// <summary>
        /// Проверка лицензии.
        /// </summary>
        /// <param name="cancellationToken"></param>
        private void TryCheckLicense(CancellationToken cancellationToken)
        {
            // Results from an earlier call are cleared first, so a skipped or failed check leaves
            // no stale subscription data.
            SetupInfo.CheckLicense.Clear();
            // The check runs only outside AutoUpdate, only when a service component is selected,
            // and only when the database connection succeeded.
            if (SetupInfo.WorkType != SetupWorkType.AutoUpdate
                && VspCommonHelper.HasAnyService(SetupInfo.Components)
                && SetupInfo.SqlConnected
                )
            {
                // The check is best effort: any exception is swallowed, leaving CheckLicense
                // cleared or partly filled, and setup goes on.
                try
                {
                    // An empty connection string skips the check without an error.
                    string conStr = VspDataHelper.GetConnectionString(SetupInfo.DataSource);
                    if (!StringHelper.IsNullOrWhiteSpace(conStr))
                    {

                        // The schema must already exist and is not created here; the using blocks
                        // dispose the session, then the database, then the provider.
                        using (IVspProvider provider = (IVspProvider)VspDataHelper.GetConnectionProvider(conStr, AutoCreateOption.SchemaAlreadyExists, true))
                        using (VspDatabase database = new VspDatabase(provider))
                        using (Session session = database.CreateSession(false))
                        {
                            SpInstanceModel adminModel = new SpInstanceModel();
                            // Without a known database version, usage data cannot be loaded, and
                            // an empty usage object is used.
                            VspLicenseUsing licUsing = SetupInfo.DataBaseVersion != null
                                ? VspLicenseUsing.LoadUsing(session, SetupInfo.DataBaseVersion)
                                : new VspLicenseUsing();
                            licUsing.CopyToModel(adminModel);

                            // A subscription is needed when the database version is unknown or
                            // when the active server mode is Subscription.
                            if (SetupInfo.DataBaseVersion == null || CommonProperties.GetActiveServerMode(session, SetupInfo.DataBaseVersion) == ServerModeEnum.Subscription)
                            {
                                SetupInfo.CheckLicense.NeedSubscription = true;

                                // Only with SpServices is the license loaded from the store;
                                // copying it into the model gives the subscription end time.
                                if (SetupInfo.Components.HasFlag(SetupComponent.SpServices))
                                {
                                    VspLicense license = VspLicense.LoadFromStore(session, licUsing, false, cancellationToken);
                                    if (license != null)
                                    {
                                        license.CopyToModel(adminModel);
                                        SetupInfo.CheckLicense.TimeEndOfSubscription = adminModel.TimeEndOfSubscription;
                                    }
                                }

                                // When the license gave no end time, or SpServices was not
                                // selected, the value stored in the database's common properties
                                // is used.
                                if (!SetupInfo.CheckLicense.TimeEndOfSubscription.HasValue)
                                    SetupInfo.CheckLicense.TimeEndOfSubscription = CommonProperties.GetSubscriptionEndTimeName(session);
                            }
                        }
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Установка сервера БД.
        /// </summary>
        public void WorkInstallServerDb(VspThreadWorkEventArgs e)
        {
            // installed is set by the assignment inside each if condition below and decides which
            // way the wizard goes after the switch.
            bool installed = false;


            try
            {
                // The provider name chosen earlier selects which server to install; any other
                // value throws and ends on the completion page with error details.
                switch (SetupInfo.InstallServerDb)
                {
                    case "MSSqlServer":
                        progressInfo.SetProgress("Microsoft SQL Server 2012 Express SP4 Rus", 0, VspProgressBarStyle.Marquee);
                        // The last configured instance and database name are used; LINQ Last
                        // throws on an empty list, and the general catch below reports that.
                        var newInstance = MsSql.DbConnections.Last();
                        var newDbName = MsSql.DbNames.Last();

                        if (installed = MsSql.InstallServer(newInstance))
                        {
                            // A named SQL Server instance is addressed as machine name, backslash,
                            // instance name, using the account created with the instance.
                            SetupInfo.DataSource = new DataSourceConfiguration()
                            {
                                Provider = "MSSqlServer",
                                Server = $"{Environment.MachineName}\\{newInstance.InstanceName}",
                                User = newInstance.UserName,
                                Password = newInstance.UserPassword,
                                Database = newDbName,
                            };
                        }
                        break;
                    case "Firebird":
                        progressInfo.SetProgress("Firebird 3.0", 0, VspProgressBarStyle.Marquee);
                        if (installed = Firebird.InstallServer())
                        {
                            // Firebird is reached on localhost with the SYSDBA account and the
                            // database location given by FirebirdHelper.
                            SetupInfo.DataSource = new DataSourceConfiguration()
                            {
                                Provider = "Firebird",
                                Server = "localhost",
                                User = "SYSDBA",
                                Password = "DB_PASSWORD_PLACEHOLDER",
                                Database = FirebirdHelper.Database
                            };
                        }
                        break;
                    case "Postgres":
                        progressInfo.SetProgress("PostgreSQL 12", 0, VspProgressBarStyle.Marquee);
                        if (installed = PostgreSql.InstallServer())
                        {
                            // PostgreSQL is reached on localhost with the postgres account and a
                            // database named ObvaTo.
                            SetupInfo.DataSource = new DataSourceConfiguration()
                            {
                                Provider = "Postgres",
                                Server = "localhost",
                                User = "postgres",
                                Password = "DB_PASSWORD_PLACEHOLDER",
                                Database = "ObvaTo",
                            };
                        }
                        break;
                    default:
                        throw new Exception("Провайдер не поддерживается");
                }

                // After a successful install the new server is probed at once, so the wizard knows
                // whether to continue, adjust settings or ask for connection details.
                if (installed)
                {
                    string sqlConErr = null;
                    //проверка версии базы данных. Если версия базы данных не актуальная, открыть страницу WPSettings, чтобы вернуться к воркеру.
                    if (Work.TryDbConnected(SetupInfo, out sqlConErr))
                    {
                        // A connected database whose version differs from the version this build
                        // expects goes to the settings page. A null or equal version leaves
                        // PageToOpen unchanged here.
                        if (SetupInfo.DataBaseVersion != null && VspCommonHelper.VspCompareTo(SetupInfo.DataBaseVersion, VspGlobal.DatabaseVersion) != 0)
                        {
                            lock (workerState)
                                workerState.PageToOpen = wpSettings;
                        }
                    }
                    else
                    {
                        // The new server was installed but cannot be reached, so the user is asked
                        // for connection details.
                        lock (workerState)
                            workerState.PageToOpen = this.wpConnection;
                    }
                }
                else
                {
                    // An install that could not finish because a reboot is pending ends setup on
                    // the completion page with a reboot notice instead of an error.
                    if (Program.NeedReboot)
                    {
                        lock (workerState)
                        {
                            workerState.PageToOpen = wpComplete;
                            workerState.RichCompleteItems.Add(new RichTextItem()
                            {
                                Text = "Внимание",
                                Style = RichTextBoxHelperStyle.Title,
                                ForeColor = VspFormCommonHelper.ColorSuccess
                            });
                            workerState.RichCompleteItems.Add(new RichTextItem()
                            {
                                Text = "Сообщение:",
                                Style = RichTextBoxHelperStyle.Text
                            });
                            workerState.RichCompleteItems.Add(new RichTextItem()
                            {
                                Text = "Для продолжения установки необходимо перезагрузить компьютер.",
                                Style = RichTextBoxHelperStyle.Text
                            });
                        }
                    }
                    else
                    {
                        //подключиться к БД - не получится так как пароли могут быть другими
                        lock (workerState)
                            workerState.PageToOpen = wpConnection;
                    }
                }
            }
            catch (UserException exu)
            {
                // A UserException is shown as a warning containing only its message, with no stack
                // trace, and setup ends on the completion page.
                lock (workerState)
                {
                    workerState.PageToOpen = this.wpComplete;
                    workerState.RichCompleteItems.Add(new RichTextItem()
                    {
                        Text = "Внимание",
                        Style = RichTextBoxHelperStyle.Title,
                        ForeColor = VspFormCommonHelper.ColorSuccess
                    });
                    workerState.RichCompleteItems.Add(new RichTextItem()
                    {
                        Text = "Сообщение:",
                        Style = RichTextBoxHelperStyle.Text
                    });
                    workerState.RichCompleteItems.Add(new RichTextItem()
                    {
                        Text = exu.Message,
                        Style = RichTextBoxHelperStyle.Text
                    });
                }
            }
            catch (Exception err)
            {
                // Any other failure shows full error details and ends setup.
                WriteErrorInfo(err);
                workerState.PageToOpen = this.wpComplete;
            }
        }

        /// <summary>
        /// Восстановление БД.
        /// </summary>
        public void WorkRestoreBase(VspThreadWorkEventArgs e)
        {
            try
            {
                // The backup records are read before the restore, because restoring replaces the
                // database contents, and missing records are added back afterwards. A failure
                // here, such as no connection, aborts the whole stage.
                WrapBackup[] savedBackups = null;
                var dbCon = VspDataHelper.GetConnectionString(SetupInfo.DataSource);

                using (IVspProvider provider = (IVspProvider)VspDataHelper.GetConnectionProvider(dbCon, AutoCreateOption.SchemaAlreadyExists, false))
                using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
                using (Session session = new Session(dataLayer))
                {
                    // Each DbBackup entity is wrapped in a WrapBackup, and the wrapped list is
                    // used after this session has been disposed.
                    savedBackups = session.Query<DbBackup>().ToArray().Select(it => new WrapBackup(it)).ToArray();
                }

                // With no factory for the provider, the restore is skipped, but the backup records
                // are still written back and the connection is still tested.
                var factory = VspDataHelper.GetVspProviderFactory(SetupInfo.Provider);
                if (factory != null)
                {
                    // Running product processes are stopped before the restore begins.
                    Work.StopVspProcess(SetupInfo.InstallPath, progressInfo, e.CancellationToken);

                    bool fSuccess = true;
                    progressInfo.SetProgress("Восстановление базы данных...", 0);
                    // Retry loop: success breaks out. A retriable provider error asks the user,
                    // and Retry runs the loop again; Cancel or a non-retriable error is rethrown
                    // to the outer catch.
                    while (fSuccess)
                    {
                        // Cancelling between attempts returns without setting PageToOpen.
                        if (e.Cancel)
                            return;
                        try
                        {
                            factory.Restore(SetupInfo.DataSource, SetupInfo.RestoreFileName);
                            fSuccess = false;
                            break;
                        }
                        catch (ThreadAbortException) { throw; }
                        catch (ThreadInterruptedException) { throw; }
                        catch (VspProviderException exSql)
                        {
                            if (exSql.AllowRetry)
                            {
                                // The worker thread cannot show a dialog itself, so the message
                                // box is wrapped in a delegate and run on the form's UI thread
                                // through Control.Invoke; the filename argument is not used.
                                var d = new QueryDialogResult((string filename) =>
                                {
                                    return XtraMessageBox.Show(this, $"Не удалось восстановить базу данных из резервной копии.{Environment.NewLine}Закройте другие приложения использующие базу данных Взлет СП и повторите попытку.", VspFormManager.AppCaptionName, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error);
                                });
                                var result = this.Invoke(d, "");

                                // fSuccess here means to keep trying: true only when the user
                                // chose Retry.
                                fSuccess = (DialogResult)result == DialogResult.Retry;

                                if (!fSuccess)
                                    throw;
                            }
                            else
                                throw;
                        }
                    }
                }

                string connectionError = null;
                // Restoring the backup records is best effort; any error is ignored, and the
                // connection test below still runs.
                try
                {
                    using (IVspProvider provider = (IVspProvider)VspDataHelper.GetConnectionProvider(dbCon, AutoCreateOption.SchemaAlreadyExists, false))
                    using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
                    using (UnitOfWork session = new UnitOfWork(dataLayer))
                    {
                        var restoredBackups = session.Query<DbBackup>().ToArray();

                        foreach (var oldBuckup in savedBackups)
                        {
                            // A saved record is added back only if no restored record matches all
                            // three of FileName, DbVersion and Time, so records kept by the
                            // restore are not duplicated.
                            if (!restoredBackups.Any(it => it.FileName == oldBuckup.FileName && it.DbVersion == oldBuckup.DbVersion && it.Time == oldBuckup.Time))
                            {
                                // Creating the DbBackup with the UnitOfWork registers it, so
                                // CommitChanges saves it even though the variable is never read.
                                var addedBackup = new DbBackup(session)
                                {
                                    FileName = oldBuckup.FileName,
                                    DbVersion = oldBuckup.DbVersion,
                                    Time = oldBuckup.Time
                                };
                            }
                        }

                        session.CommitChanges();
                    }
                }
                catch { }

                // After a restore, a working connection returns to the start page; otherwise the
                // next page depends on the work type, and AutoUpdate gets no page set here.
                if (Work.TryDbConnected(SetupInfo, out connectionError))
                {
                    workerState.PageToOpen = this.wpStart;
                }
                else if (SetupInfo.WorkType == SetupWorkType.Update)
                {
                    workerState.PageToOpen = this.wpCheckBaseConnection;
                }
                else if (SetupInfo.WorkType == SetupWorkType.Modify)
                {
                    // When modifying, the base connection is checked again only if the previous
                    // installation had a service component; without one, the connection page is
                    // shown instead.
                    if (VspCommonHelper.HasAnyService(SetupInfo.OldComponents))
                    {
                        workerState.PageToOpen = this.wpCheckBaseConnection;
                    }
                    else
                    {
                        workerState.PageToOpen = this.wpConnection;
                    }
                }
                else if (SetupInfo.WorkType == SetupWorkType.Install)
                {
                    workerState.PageToOpen = this.wpConnection;
                }
            }
            catch (Exception err)
            {
                WriteErrorInfo(err);
                workerState.PageToOpen = this.wpComplete;
            }
        }

        /// <summary>
        /// Adds error text for the completion page, or logs in silent mode, all under the
        /// workerState lock so other stages' items do not interleave with it.
        /// </summary>
        private void WriteErrorInfo(Exception err)
        {
            lock (workerState)
            {
                if (!Program.SilentMode)
                {
                    string message;
                    workerState.RichCompleteItems.Add(new RichTextItem()
                    {
                        Text = "Ошибка",
                        Style = RichTextBoxHelperStyle.Title,
                        ForeColor = VspFormCommonHelper.ColorDanger
                    });

                    // Walks the exception chain from the outer exception inward and adds six items
                    // for each level: a header, the message, a blank line, a details header, the
                    // stack trace and a blank line. One inner exception gives the title plus
                    // twelve items.
                    var exception = err;

                    var stackTrace = "";
                    while (exception != null)
                    {
                        message = "";
                        message += exception.Message;
                        stackTrace = exception.StackTrace;

                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "Сообщение:",
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = message,
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "",
                            Style = RichTextBoxHelperStyle.Text
                        });

                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "Подробности:",
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = stackTrace,
                            Style = RichTextBoxHelperStyle.Text
                        });
                        workerState.RichCompleteItems.Add(new RichTextItem()
                        {
                            Text = "",
                            Style = RichTextBoxHelperStyle.Text
                        });

                        exception = exception.InnerException;
                    }
                }
                else
                {
                    // Silent mode logs only the outer exception's message, passing the exception
                    // object along with it; a null err is skipped.
                    if (err != null)
                        Program.Log.Write(VspLogMessageType.Error, err.Message, err, true);
                }
            }
        }
    }
}
