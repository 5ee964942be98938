/*
 * Validates three pages of the setup wizard and applies their settings when the user leaves each
 * one. Leaving the system node page saves the node data and the server configuration file, then
 * decides whether the web settings page and the server mode page appear next. That choice depends
 * on the selected components, on whether the web site is already installed, and on how many system
 * nodes the database holds. On failure, each handler sets e.Valid to false so the wizard stays on
 * that page.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Forms.Controls;
using ObvaTo.Services;

namespace ObvaTo.Update.Setup
{
    public partial class MainForm : VspForm
    {
        private void pageSystemNode_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            // Each failed step clears e.Valid and returns early, so later steps run only after the
            // node data and the configuration file have both been saved.
            if (!vspSystemNodeControl1.SaveData())
            {
                e.Valid = false;
                return;
            }

            if (!VspGlobal.ServerConfiguration.Save())
            {
                XtraMessageBox.Show(this, "Не удалось сохранить файл конфигурации.", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Valid = false;
                return;
            }

            // Both optional pages are hidden first and shown again only when their condition
            // holds, so returning here after changing components resets them correctly.
            wpWebSettings.Visible = false;
            if (SetupInfo.Components.HasFlag(SetupComponent.AspNetCore))
            {
                using (IisBase iis = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.WebPath, SetupInfo.InstallPath)))
                {
                    // The web settings page is offered only when the web site at the install's web
                    // path is not yet installed.
                    if (!iis.IsInstall)
                    {
                        wpWebSettings.Visible = true;
                    }
                }
            }

            pageSystemProperty.Visible = false;
            if (SetupInfo.Components.HasFlag(SetupComponent.ConfigurationTool))
            {
                using (IVspProvider dataStore =
                    (IVspProvider)VspDataHelper.GetConnectionProvider(
                        VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource),
                        AutoCreateOption.SchemaAlreadyExists, true))
                using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dataStore))
                using (UnitOfWork uow = new(dataLayer))
                {
                    // The server mode page is shown only when exactly one DbSystemNode exists;
                    // with zero nodes, or with two or more, it stays hidden.
                    if (DevExpress.Xpo.XPQueryExtensions.Query<DbSystemNode>(uow).Count() == 1)
                    {
                        pageSystemProperty.Visible = true;

                        // A fresh install defaults to Server mode, while an update reads the
                        // currently active mode for the database version being upgraded.
                        ServerModeEnum serverMode = SetupInfo.WorkType == SetupWorkType.Install
                            ? ServerModeEnum.Server
                            : CommonProperties.GetActiveServerMode(uow, SetupInfo.DataBaseVersion);
                        comboServerMode.EditValue = serverMode;
                    }
                }
            }
        }

        private async void wpWebSettings_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            // Moving backward skips installation, so only moving forward installs the site.
            if (e.Direction != Direction.Forward)
                return;
            try
            {
                using IisBase iis = IisBase.GetNewIis(VspGlobal.GetPath(VspPathEnum.WebPath, SetupInfo.InstallPath));
                // A null instance is turned into an exception so it reaches the same error message
                // as a failed install.
                _ = iis ?? throw new Exception();

                iis.Install(Convert.ToInt32(spinEditWebSitePort.Value), SetupInfo.PrefferedPlatform);
                iis.UpdateWebPath();
            }
            catch
            {
                XtraMessageBox.Show(this, "Не удалось установить Web-интерфейс", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                e.Valid = false;
            }
        }

        private void pageSystemProperty_PageValidating(object sender, WizardPageValidatingEventArgs e)
        {
            ServerModeEnum serverMode;
            object value = comboServerMode.EditValue;
            // A null or non-enum edit value fails this pattern check, which blocks leaving the
            // page until a mode is chosen.
            if (value is ServerModeEnum mode)
            {
                serverMode = mode;
            }
            else
            {
                XtraMessageBox.Show(this, "Необходимо задать режим сервера", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                e.Valid = false;
                return;
            }

            try
            {
                // Opens a new connection for this save and does not reuse the one from the system
                // node page, and any exception, connection failures included, leads to the error
                // message below.
                using (IVspProvider dataStore =
                    (IVspProvider)VspDataHelper.GetConnectionProvider(
                        VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource),
                        AutoCreateOption.SchemaAlreadyExists, true))
                using (IDataLayer dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, dataStore))
                using (UnitOfWork uow = new(dataLayer))
                {
                    CommonProperties.SaveActiveServerMode(uow, serverMode);
                }
            }
            catch
            {
                XtraMessageBox.Show(this, "Не удалось сохранить режим сервера", VspFormManager.AppCaptionName, MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
                e.Valid = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The designer's components container is disposed only on an explicit dispose, not
            // from a finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
