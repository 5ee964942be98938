/*
 * Drives the setup wizard's pages and the helpers that detect and install its prerequisites. The
 * component tree's check handlers keep the server group, its children and the adapters node
 * consistent. The page validating and commit handlers copy choices into SetupInfo and show or hide
 * later pages, which routes the wizard through connection, database settings or restore steps. The
 * Check methods look in the registry or the file system for an installed driver or runtime. The
 * Install methods run a bundled installer and map its exit code: true means done, false means
 * cancelled or a reboot is pending (Program.NeedReboot is set), and other failures throw.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using ObvaTo.Forms;
using ObvaTo.Data;
using ObvaTo.Services;
using ObvaTo.Update.Setup.Properties;
using ObvaTo.Win;
using ObvaTo;
using System.Linq;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTreeList;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    {
        #region Methods
        private void wizard_HelpClick(
                           object sender,
                           WizardButtonClickEventArgs e)
        {
            // VspGlobal.ShowWebHelp reports failure through its return value, so the error box is
            // the user's only sign that help did not open.
            if (!VspGlobal.ShowWebHelp())
            {
                XtraMessageBox.Show(this,
                                    "Ошибка при открытии справки.",
                                    VspFormManager.AppCaptionName,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
            }
        }

        private void chMakeBackup_CheckedChanged(
                           object sender,
                           EventArgs e)
        {
            // The backup file name only matters when a backup is requested, so the box is disabled
            // otherwise; its text is kept rather than cleared.
            textEditBackupFileName.Enabled = chMakeBackup.Checked;
        }

        /// <summary>
        /// Replaces the default check box drawing so that nodes disabled through
        /// treeComponents.SetEnableNode are painted greyed out while keeping their current check
        /// state.
        /// </summary>
        private void treeList1_CustomDrawNodeCheckBox(object sender, DevExpress.XtraTreeList.CustomDrawNodeCheckBoxEventArgs e)
        {
            CheckObjectInfoArgs checkInfo = new CheckObjectInfoArgs(e.Appearance);
            checkInfo.CheckState = e.Node.CheckState;
            checkInfo.Graphics = e.Graphics;
            checkInfo.Bounds = e.Bounds;
            checkInfo.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            checkInfo.State = e.ObjectArgs.State;

            // The Disabled flag is OR-ed onto the state the painter supplied, so hover and pressed
            // bits are kept.
            if (!treeComponents.GetEnableNode(e.Node))
                checkInfo.State |= DevExpress.Utils.Drawing.ObjectState.Disabled;

            e.Painter.CalcObjectBounds(checkInfo);
            e.Painter.DrawObject(checkInfo);
            // Setting Handled stops the tree from drawing its own check box on top of this one.
            e.Handled = true;
        }

        /// <summary>
        /// Works together with the custom drawing: a node that is painted disabled must also refuse
        /// clicks, otherwise the user could toggle a greyed-out box.
        /// </summary>
        private void treeComponents_BeforeCheckNode(object sender, CheckNodeEventArgs e)
        {
            TreeListNode node = e.Node;

            if (!treeComponents.GetEnableNode(node))
            {
                e.CanCheck = false;
                return;
            }
        }

        /// <summary>
        /// Runs after every check change and recomputes the dependent nodes in a fixed order: first
        /// the group cascade, then the forced server checks, then the group's tri-state, then the
        /// adapters, then the database settings box. Each step reads the results of the steps
        /// before it.
        /// </summary>
        private void treeComponents_AfterCheckNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {

            // Checking or unchecking the group node copies its state to each child, but hidden
            // children are always set to unchecked so they never add a component.
            if (e.Node == NodeServerComponents)
            {
                NodeServerComponent.Checked = NodeServerComponent.Visible && e.Node.Checked;
                NodeOpcServiceComponent.Checked = NodeOpcServiceComponent.Visible && e.Node.Checked;
                NodeOpcServiceProxyComponent.Checked = NodeOpcServiceProxyComponent.Visible && e.Node.Checked;
                NodeExtensionServiceComponent.Checked = NodeExtensionServiceComponent.Visible && e.Node.Checked;
                NodeWebComponent.Checked = NodeWebComponent.Visible && e.Node.Checked;
            }

            // A checked data reader needs the server, so the server is forced on whenever both are
            // visible. Unchecking the data reader later does not uncheck the server.
            if (NodeServerComponent.Visible && NodeDataReaderComponent.Visible && NodeDataReaderComponent.Checked)
            {
                NodeServerComponent.Checked = true;
            }

            // The web component needs the server in the same way, for example checking Web alone
            // also leaves Server checked.
            if (NodeServerComponent.Visible && NodeWebComponent.Visible && NodeWebComponent.Checked)
            {
                NodeServerComponent.Checked = true;
            }

            // The group's state is derived from its visible children only. For example, with
            // Server and Web checked and OPC unchecked, it becomes Indeterminate. A hidden group
            // is always Unchecked.
            if (!NodeServerComponents.Visible)
            {
                NodeServerComponents.CheckState = CheckState.Unchecked;
            }
            else if (NodeServerComponents.Nodes.Where(it => it.Visible).All(it => it.Checked))
            {
                NodeServerComponents.CheckState = CheckState.Checked;
            }
            else if (NodeServerComponents.Nodes.Where(it => it.Visible).Any(it => it.Checked))
            {
                NodeServerComponents.CheckState = CheckState.Indeterminate;
            }
            else
            {
                NodeServerComponents.CheckState = CheckState.Unchecked;
            }

            // When the server, client or data reader is selected, the adapters are required: they
            // are checked and locked. Once none of those is selected, the adapters node is
            // unlocked but keeps its check state. A hidden adapters node is always unchecked.
            if (NodeAdapters.Visible)
            {
                if (NodeServerComponent.Checked || NodeClientComponent.Checked || NodeDataReaderComponent.Checked)
                {
                    NodeAdapters.Checked = true;
                    treeComponents.SetEnableNode(NodeAdapters, false);
                }
                else
                    treeComponents.SetEnableNode(NodeAdapters, true);
            }
            else
                NodeAdapters.Checked = false;

            // Updating database settings only makes sense when some server component is chosen.
            // Disabling the box also clears it, so a stale tick cannot reach
            // wpComponents_PageValidating.
            checkNeedUpdateDbSettings.Enabled = NodeServerComponents.CheckState != CheckState.Unchecked;
            if(NodeServerComponents.CheckState == CheckState.Unchecked)
                checkNeedUpdateDbSettings.CheckState = CheckState.Unchecked;
        }

        /// <summary>
        /// Refuses to turn this radio off unless the other one is already on, so the pair can never
        /// end up with neither selected.
        /// </summary>
        private void radioServerExist_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (!(bool)e.NewValue && !radioInstalNewServer.Checked)
                e.Cancel = true;
        }

        /// <summary>
        /// Mirror of the handler above for the other radio of the pair.
        /// </summary>
        private void radioInstalNewServer_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            if (!(bool)e.NewValue && !radioServerExist.Checked)
                e.Cancel = true;
        }

        /// <summary>
        /// Shared by both radios and keeps them mutually exclusive. Whichever one raised the event
        /// decides the other's value, and the dependent controls follow: an existing server enables
        /// connectionControl, a new server enables the database combo.
        /// </summary>
        private void radioServerExist_CheckedChanged(object sender, EventArgs e)
        {
            if (sender == radioServerExist)
            {
                radioInstalNewServer.Checked = !radioServerExist.Checked;
            }
            else
                radioServerExist.Checked = !radioInstalNewServer.Checked;

            connectionControl.Enabled = radioServerExist.Checked;
            comboInstallServerDb.Enabled = radioInstalNewServer.Checked;
        }

        /// <summary>
        /// The external components page is shown only when SQL installation is not being skipped;
        /// the choice is re-evaluated each time this page is validated.
        /// </summary>
        private void wpComponentInstall_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            if (checkIgnoreInstallSQL.Checked)
            {
                wpInstallExternallComp.Visible = false;
            }
            else
                wpInstallExternallComp.Visible = true;
        }

        /// <summary>
        /// The wizard caption shows the title of the nearest visible page before the new one. For
        /// example, with pages A (visible), B (hidden), C, selecting C shows A's text. It is empty
        /// when the page disallows going back or when no earlier page is visible.
        /// </summary>
        private void wizard_SelectedPageChanged(object sender, WizardPageChangedEventArgs e)
        {
            String curPageName = "";
            if (e.Page.AllowBack)
            {
                // Найти предыдущую страницу и её имя взять для заголовка 
                int ipage = wizard.Pages.IndexOf(e.Page);
                if (ipage != -1)
                    for (int i = ipage - 1; i >= 0; i--)
                    {
                        if (wizard.Pages[i].Visible)
                        {
                            curPageName = wizard.Pages[i].Text;
                            break;
                        }
                    }
            }
            wizard.Text = curPageName;
        }
        /// <summary>
        /// Once the external installs are committed, both this page and the component install page
        /// are hidden, so navigating back skips them instead of repeating the installation.
        /// </summary>
        private void wpInstallExternallComp_PageCommit(object sender, EventArgs e)
        {
            this.wpInstallExternallComp.Visible = false;
            this.wpComponentInstall.Visible = false;
        }

        /// <summary>
        /// The try/finally ensures ForceShowPage is true only while the selection is being made,
        /// and is reset even if changing the page throws.
        /// </summary>
        private void ShowPage(BaseWizardPage page)
        {
            try
            {
                ForceShowPage = true;
                wizard.SelectedPage = page;
            }
            finally
            {
                ForceShowPage = false;
            }
        }

        /// <summary>
        /// Only forward moves are validated, so going back never blocks and never changes
        /// SetupInfo.
        /// </summary>
        private void wpComponents_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {

            if (e.Direction == Direction.Forward)
            {

                // Uses the platform chosen in the combo. When nothing is chosen, or Unknown is
                // chosen, it falls back to the bitness of the running process: a 64-bit process
                // gives X64.
                SetupInfo.PrefferedPlatform = (comboPlatformTypes.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem)?.Value is PlatformTypeEnum platform
                    && platform != PlatformTypeEnum.Unknown
                    ? platform
                    : Environment.Is64BitProcess
                        ? PlatformTypeEnum.X64
                        : PlatformTypeEnum.X86;

                // Builds a flag set from the checked tree nodes. The group node and hidden nodes
                // play no part here, because hidden nodes were already forced unchecked.
                SetupComponent components = SetupComponent.None;

                if (NodeServerComponent.Checked)
                    components |= SetupComponent.Server;

                if (NodeOpcServiceComponent.Checked)
                    components |= SetupComponent.OpcService;

                // The extension service counts only when SetupInfo.InternalFlags contains
                // "AllowExtensionService"; a checked node without that flag is ignored.
                if (SetupInfo.InternalFlags.Contains("AllowExtensionService") && NodeExtensionServiceComponent.Checked)
                    components |= SetupComponent.ExtensionService;

                if (NodeWebComponent.Checked)
                    components |= SetupComponent.MainWeb;

                if (NodeClientComponent.Checked)
                    components |= SetupComponent.Client;

                if (NodeDataReaderComponent.Checked)
                    components |= SetupComponent.DataReader;

                if (NodeAdapters.Checked)
                    components |= SetupComponent.Adapters;

                if (components == SetupComponent.None)
                {
                    XtraMessageBox.Show(this,
                                        "Для продолжения установки необходимо выбрать хотя бы один компонент.",
                                        VspFormManager.AppCaptionName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    e.Valid = false;
                    return;
                }
                // Version 6.0 on the Win32NT platform is Windows Vista, so any older or non-NT
                // system is rejected when web components are selected.
                if (components.HasFlag(SetupComponent.MainWeb) && (
                                    Environment.OSVersion.Platform != PlatformID.Win32NT || Environment.OSVersion.Version < new Version(6, 0)))
                {
                    XtraMessageBox.Show(this,
                                        "Для установки Web-компонент необходима операционная система Windows Vista или выше.",
                                        VspFormManager.AppCaptionName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Warning);
                    e.Valid = false;
                    return;
                }

                SetupInfo.Components = components;

                // Called only after SetupInfo.Components holds the validated selection.
                CheckNeedInstallComponent();

                // Both connection pages are hidden first, so at most one of them is shown below,
                // and neither is shown when no service component is selected.
                this.wpConnection.Visible = false;
                this.wpCheckBaseConnection.Visible = false;
                if (VspCommonHelper.HasAnyService(SetupInfo.Components))
                {
                    // A full connection page is needed for a fresh install, when the old install
                    // had no service to reuse settings from, or when the user asked to update
                    // database settings. Otherwise the old data source is reused and only checked.
                    if (SetupInfo.WorkType == SetupWorkType.Install ||
                        !VspCommonHelper.HasAnyService(SetupInfo.OldComponents) ||  // если старая версия не содержит серверных компонент, но должна содержать, то придется ее не учитывать.
                        checkNeedUpdateDbSettings.Checked)
                    {
                        this.wpConnection.Visible = true;
                    }
                    else
                    {
                        SetupInfo.DataSource = SetupInfo.OldDataSource;
                        this.wpCheckBaseConnection.Visible = true;
                    }
                }

                // Hides the database settings page and clears SqlConnected, so that a later
                // connection check must succeed again before wpCheckBaseConnection_PageValidating
                // can reveal the settings page.
                this.wpSettings.Visible = false;
                SetupInfo.SqlConnected = false;
            }
        }

        /// <summary>
        /// Hiding the page on commit keeps later back navigation from returning to a check that has
        /// already been done.
        /// </summary>
        private void wpCheckBaseConnection_PageCommit(object sender, EventArgs e)
        {
            this.wpCheckBaseConnection.Visible = false;
        }

        private void wpCheckBaseConnection_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            // The settings (backup) page appears only after a successful connection to a database
            // whose version differs from VspGlobal.DatabaseVersion, whether older or newer.
            wpSettings.Visible = SetupInfo.SqlConnected && SetupInfo.DataBaseVersion != null && SetupInfo.DataBaseVersion.VspCompareTo(VspGlobal.DatabaseVersion) != 0; // и обновление базы данных
        }

        private void wpInstallServerDb_PageCommit(object sender, EventArgs e)
        {
            this.wpInstallServerDb.Visible = false;
        }

        /// <summary>
        /// Moving forward without a backup needs explicit confirmation, and with a backup needs a
        /// valid file path. The chosen values are saved to SetupInfo in either direction.
        /// </summary>
        private void wpSettings_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {

            if (e.Direction == Direction.Forward)
            {
                if (!chMakeBackup.Checked)
                {
                    if (XtraMessageBox.Show(this,
                                            "Внимание! Резервная копия базы данных создаваться не будет." + Environment.NewLine +
                                            "При возникновении ошибок база данных войдет в нерабочее состояние и невозможно будет её восстановить." + Environment.NewLine +
                                            "Все равно продолжить?",
                                            VspFormManager.AppCaptionName,
                                            MessageBoxButtons.OKCancel,
                                            MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        e.Valid = false;
                        return;
                    }
                }
                else if (!VspPath.IsFilePathValid(textEditBackupFileName.Text))
                {
                    XtraMessageBox.Show(this,
                                        "Имя файла указано некорректно.",
                                        VspFormManager.AppCaptionName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Information);
                    e.Valid = false;
                    return;
                }
            }
            SetupInfo.MakeBackup = chMakeBackup.Checked;
            SetupInfo.BackupFileName = textEditBackupFileName.Text;
        }

        /// <summary>
        /// Moving forward asks for confirmation before the restore is scheduled. The selected
        /// backup's file name is stored in either direction.
        /// </summary>
        private void wpRestoreBase_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            if (e.Direction == Direction.Forward)
                if (XtraMessageBox.Show(this,
                            "Вы действительно хотите продолжить?",
                            VspFormManager.AppCaptionName,
                            MessageBoxButtons.OKCancel,
                            MessageBoxIcon.Question) != DialogResult.OK)
                {
                    e.Valid = false;
                    return;
                }
            SetupInfo.RestoreFileName = (((comboBoxRestoreBases.SelectedItem as DevExpress.XtraEditors.Controls.ImageComboBoxItem).Value) as WrapBackup).FileName;
            // The processing page is made visible only for a forward move, so going back cannot
            // enter the restore step.
            wpProcessRestoreBase.Visible = (e.Direction == Direction.Forward);
        }

        /// <summary>
        /// After a restore, whether committed or rolled back, both restore pages are hidden so the
        /// user cannot re-enter them.
        /// </summary>
        private void wpProcessRestoreBase_PageCommit(object sender, EventArgs e)
        {
            this.wpProcessRestoreBase.Visible = false;
            this.wpRestoreBase.Visible = false;
        }

        private void wpProcessRestoreBase_PageRollback(object sender, EventArgs e)
        {
            this.wpProcessRestoreBase.Visible = false;
            this.wpRestoreBase.Visible = false;
        }

        /// <summary>
        /// Rolling back from the selection page hides only that page.
        /// </summary>
        private void wpRestoreBase_PageRollback(object sender, EventArgs e)
        {
            this.wpRestoreBase.Visible = false;
        }

        /// <summary>
        /// F1 opens help the same way as the wizard's Help button, except in the RestoreComponents
        /// mode.
        /// </summary>
        private void MainForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.F1 && initWorkType.Value != SetupWorkType.RestoreComponents)
                wizard_HelpClick(null, null);
        }

        /// <summary>
        /// Runs the bundled MSI for the OS bitness with passive UI and no restart. It returns false
        /// when the process cannot be run or gives no exit code.
        /// </summary>
        private bool InstallGuardant()
        {
            // The same bitness test chooses both the folder and the file name, for example
            // Install/x64/GrdDrivers-x64.msi on a 64-bit OS.
            bool is64 = Win.OSVersionInfo.OSBits == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit;
            string msiPath = ObvaTo.VspUtils.CombinePath(Program.SetupPath, $"Install/{(is64 ? "x64" : "x86")}/GrdDrivers-{(is64 ? "x64" : "x86")}.msi");
            string commandLineParams = "/passive /norestart";

            if (!File.Exists(msiPath))
                throw new Exception($"Не найден файл '{msiPath}'");

            if (VspProcessHelper.Execute(msiPath, commandLineParams, out int? exitCode) && exitCode.HasValue)
                switch (exitCode.Value)
                {
                    case 0:
                        return true;

                    // Программа установки была прервана.
                    case 1602:
                    case 259:
                        return false;

                    // Требуется перезагрузка, чтобы завершить установку. Перезагрузка не была запрошена.
                    case 3010:
                        Program.NeedReboot = true;
                        return false;
                        
                    default:
                        throw new Exception($"Не удалось установить {ComponentName_Guardant}.\r\n" +
                                        $"Программа установки вернула код ошибки: {exitCode.Value}.");
                }

            return false;
        }
        /// <summary>
        /// Looks through the uninstall entries in the machine registry view that matches the OS
        /// bitness. The first entry whose DisplayName contains ComponentName_Guardant decides the
        /// result. Any later entries are never looked at.
        /// </summary>
        private bool CheckGuardant()
        {
            if (OperatingSystem.IsWindows())
            {
                RegistryView registryView = RegistryView.Registry32;
                if (Win.OSVersionInfo.OSBits == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit)
                    registryView = RegistryView.Registry64;

                using (RegistryKey proc = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                using (RegistryKey net = proc.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
                {
                    if (net != null)
                        foreach (string installed in net.GetSubKeyNames())
                        {
                            using (RegistryKey installedApp = net.OpenSubKey(installed))
                            {
                                if (installedApp != null)
                                {
                                    object DisplayName = installedApp.GetValue("DisplayName");
                                    // The local DisplayName variable is reused for the Version
                                    // value below. An entry with no integer Version makes the
                                    // result false right away.
                                    if (DisplayName != null && DisplayName.ToString().Contains(ComponentName_Guardant))
                                    {
                                        DisplayName = installedApp.GetValue("Version");
                                        if (DisplayName != null && DisplayName is Int32 intVersion)
                                        {
                                            // Unpacks the DWORD as major (top byte), minor (next
                                            // byte) and build (low 16 bits). For example,
                                            // 0x0700013B gives 7.0.315, which just meets the
                                            // minimum.
                                            Version version = new Version((intVersion >> 24) & 0xFF, (intVersion >> 16) & 0xFF, intVersion & 0xFFFF);
                                            return version.VspCompareTo(new Version(7, 0, 315)) >= 0;
                                        }
                                        return false;
                                    }
                                }
                            }
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// On Windows 10 and later the built-in USB serial support is treated as enough. On older
        /// systems the driver counts as present only if an uninstall entry's DisplayName contains
        /// the STMicroelectronics usbser ports name.
        /// </summary>
        private bool CheckAssvDrivers()
        {
            // Windows 10 already supports USB serial adapters.
            if (Environment.OSVersion.Version >= new Version(10, 0))
                return true;

            if (OperatingSystem.IsWindows())
            {
                RegistryView registryView = RegistryView.Registry32;
                if (Win.OSVersionInfo.OSBits == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit)
                    registryView = RegistryView.Registry64;

                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, registryView))
                using (RegistryKey uninstallKey = baseKey.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
                {
                    if (uninstallKey != null)
                        foreach (string installed in uninstallKey.GetSubKeyNames())
                        {
                            using (RegistryKey installedApp = uninstallKey.OpenSubKey(installed))
                            {
                                if (installedApp != null)
                                {
                                    object displayName = installedApp.GetValue("DisplayName");
                                    if (displayName != null && displayName.ToString().Contains("STMicroelectronics (usbser) Ports"))
                                        return true;
                                }
                            }
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs the DPInst installer for the OS bitness from the Win7 folder (before version 6.2)
        /// or the Win8 folder. The Windows 10 shortcut matches CheckAssvDrivers.
        /// </summary>
        private bool InstallAssvDrivers()
        {
            // Windows 10 already supports USB serial adapters.
            if (Environment.OSVersion.Version >= new Version(10, 0))
                return true;

            string exePath = ObvaTo.VspUtils.CombinePath(Program.SetupPath, "Install", "Driver ASSV-030 v2.0",
                                            Environment.OSVersion.Version < new Version(6, 2) ? "Win7" : "Win8",
                                            Win.OSVersionInfo.OSBits == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit ? "dpinst_amd64.exe" : "dpinst_x86.exe");
            string commandLineParams = string.Empty;
            if (!File.Exists(exePath))
                throw new Exception($"Не найден файл '{exePath}'");

            if (VspProcessHelper.Execute(exePath, commandLineParams, out int? exitCode) && exitCode.HasValue)
            {
                // Only the top byte of the exit code is examined, as flags. For example,
                // 0x40000001 gives 0x40, the reboot flag, and 0x00000002 gives 0, which counts as
                // success.
                int nErrEx = (((exitCode.Value) >> 24)) & 0xFF;
                if (nErrEx == 0)   //  Code for successful operation.
                    return true; // No reboot needed.
                if ((nErrEx & 0x40) == 0x40)		 // if the system requires rebooting.
                {
                    Program.NeedReboot = true;
                    return false; // За одну сессию не доходит обновление драйверов - по этому мы выходим с кодом сообщаящим о необходимости перезагрузки
                }
                // Остальные коды выхода содержат признак ошибки - поэтому выводим сообщение об ошибке 
                throw new Exception($"Не удалось установить {ComponentName_Assv2Driver}.\r\n" +
                                $"Программа установки вернула код ошибки: {exitCode.Value}.");
            }

            return false;
        }

        /// <summary>
        /// Both the 32-bit and the 64-bit runtimes must be present at or above the minimum version;
        /// otherwise the result is false.
        /// </summary>
        private bool CheckVCRedist()
        {
            return CheckVCRedistInternal(Win.OSVersionInfo.SoftwareArchitecture.IA32_bit) &&
                    CheckVCRedistInternal(Win.OSVersionInfo.SoftwareArchitecture.IA64_bit);
        }

        /// <summary>
        /// Looks for Installer\Dependencies subkeys under HKEY_CLASSES_ROOT whose names start with
        /// "VC,redist.&lt;arch&gt;,&lt;old arch&gt;", for example "VC,redist.x64,amd64". Any key
        /// with a parseable Version at or above 14.29.30133 counts. Registry errors give false.
        /// </summary>
        private bool CheckVCRedistInternal(Win.OSVersionInfo.SoftwareArchitecture archType)
        {
            if (!OperatingSystem.IsWindows())
                return true;

            try
            {
                RegistryView registryView = RegistryView.Registry32;
                if (Win.OSVersionInfo.OSBits == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit)
                    registryView = RegistryView.Registry64;

                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, registryView))
                using (RegistryKey dependenciesKey = baseKey.OpenSubKey("Installer\\Dependencies"))
                {
                    if (dependenciesKey != null)
                    {
                        string archKey = archType == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit ? "x64" : "x86";
                        string archKeyOld = archType == Win.OSVersionInfo.SoftwareArchitecture.IA64_bit ? "amd64" : "x86";

                        foreach (string installed in dependenciesKey.GetSubKeyNames().Where(it =>
                                                it.StartsWith($"VC,redist.{archKey},{archKeyOld}", StringComparison.InvariantCultureIgnoreCase)))
                            using (RegistryKey installedApp = dependenciesKey.OpenSubKey(installed))
                            {
                                if (installedApp != null)
                                {
                                    object version = installedApp.GetValue("Version");
                                    if (version != null && System.Version.TryParse(version.ToString(), out var redistVersion)
                                            && redistVersion.VspCompareTo(new Version(14, 29, 30133)) >= 0)
                                        return true;
                                }
                            }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs each VC++ installer in turn, stopping at the first one that needs a reboot or
        /// fails. On a 64-bit OS the x86 installer runs before the x64 one; on a 32-bit OS only the
        /// x86 installer runs.
        /// </summary>
        private bool InstallVCRedist()
        {
            if (!OperatingSystem.IsWindows())
                return true;

            const string exePathX64 = @"Install/VC_redist.x64.exe";
            const string exePathX86 = @"Install/VC_redist.x86.exe";
            string commandLineParams = "/install /passive /norestart";

            foreach (string exePath in Environment.Is64BitOperatingSystem 
                                        ? new string[] { exePathX86, exePathX64 }
                                        : new string[] { exePathX86 }.Select(it => it.NormalizePath()).ToArray())
            {
                if (!VspProcessHelper.Execute(new ProcessStartInfo(ObvaTo.VspUtils.CombinePath(Program.SetupPath, exePath), commandLineParams) { UseShellExecute = true },
                        out int? exitCode) || !exitCode.HasValue)
                    throw new Exception("Не удалось выполнить установку \"Microsoft Visual C++ 2015-2019\".");

                switch (exitCode.Value)
                {
                    // Установка выполнена успешно.
                    case 0:
                    // The requested operation completed successfully. 
                    // Another program is being installed. 
                    // This installation will continue after the preceding installation completes.
                    case 1638:
                        // Exit codes 0 and 1638 both move on to the next installer.
                        break;

                    // Требуется перезагрузка, чтобы завершить установку. 
                    // Перезагрузка не была запрошена
                    case 3010:
                        Program.NeedReboot = true;
                        return false;

                    default:
                        throw new Exception($"Не удалось установить {ComponentName_VCRedist}.\r\n" +
                                        $"Программа установки вернула код ошибки: {exitCode.Value}.");
                }
            }
            return true;
        }

        /// <summary>
        /// Treats the hosting bundle as installed when the ASP.NET Core Module V2 DLL exists under
        /// Program Files and its ProductVersion is at least 15.0.21326.13. A missing or unparseable
        /// version gives false through the catch.
        /// </summary>
        private bool CheckAspNetCoreHostingBundle()
        {
            if (!OperatingSystem.IsWindows())
                return true;

            try
            {
                string aspNetCoreModuleDir = ObvaTo.VspUtils.CombinePath(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), @"IIS/Asp.Net Core Module/V2");
                if (Directory.Exists(aspNetCoreModuleDir) && File.Exists(ObvaTo.VspUtils.CombinePath(aspNetCoreModuleDir, "aspnetcorev2.dll")) &&
                    System.Version.Parse(FileVersionInfo.GetVersionInfo(ObvaTo.VspUtils.CombinePath(aspNetCoreModuleDir, "aspnetcorev2.dll")).ProductVersion).VspCompareTo(new Version(15, 0, 21326, 13)) >= 0)
                    return true;

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// After the bundled hosting installer succeeds, IIS is restarted so it loads the new
        /// module. "net stop was /y" stops the Windows Process Activation Service and its
        /// dependents, and "net start w3svc" starts the web service again. Only a missing exit code
        /// from net throws; its value is not checked.
        /// </summary>
        private bool InstallAspNetCoreHostingBundle()
        {
            if (!OperatingSystem.IsWindows())
                return true;

            if (!VspProcessHelper.Execute(ObvaTo.VspUtils.CombinePath(Program.SetupPath, "Install/dotnet-hosting-5.0.13-win.exe"), "/install /passive /norestart",
                                    out int? exitCode) || !exitCode.HasValue)
                throw new Exception($"Не удалось выполнить установку \"{ComponentName_AspNetCoreHostingBundle}\".");

            //  Code for successful operation.
            if (exitCode.Value != 0)
                throw new Exception($"Не удалось установить {ComponentName_AspNetCoreHostingBundle}.\r\n" +
                        $"Программа установки вернула код ошибки: {exitCode.Value}.");

            if (!VspProcessHelper.Execute(new ProcessStartInfo("net", "stop was /y") { UseShellExecute = true, WindowStyle = ProcessWindowStyle.Hidden },
                        out exitCode) || !exitCode.HasValue)
                throw new Exception($"Не удалось выполнить остановку служб IIS.");

            if (!VspProcessHelper.Execute(new ProcessStartInfo("net", "start w3svc") { UseShellExecute = true, WindowStyle = ProcessWindowStyle.Hidden },
                        out exitCode) || !exitCode.HasValue)
                throw new Exception($"Не удалось выполнить запуск служб IIS.");

            return true;
        }

        #endregion //Methods
    }
}
