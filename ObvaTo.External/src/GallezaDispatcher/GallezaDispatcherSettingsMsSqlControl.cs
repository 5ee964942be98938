/*
 * Edits the MS SQL connection settings of an ExternalConnectionSettingsGallezaDispatcher. LoadData
 * fills the server, database, user and password fields, and SaveData validates them and writes a
 * new data source back. The instance and catalog dropdowns are filled lazily. Two flags record
 * whether each list has been fetched, so the first popup triggers enumeration and the "..."
 * buttons fetch again on demand. Leaving the instance, user or password field clears the catalog
 * flag, so the next catalog popup queries again with the values now typed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Sql;
using System.Linq;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using ObvaTo.Forms;

using DevExpress.Xpo.DB;
using System.Diagnostics.CodeAnalysis;
using ObvaTo;

namespace ObvaTo.External.GallezaDispatcher
{
  /// <summary>
  /// Элемент настройки подключения к базе MS SQL.
  /// </summary>
  public partial class GallezaDispatcherSettingsMsSqlControl : VspDataControl
  {
    #region Fields

    /// <summary>
    /// Becomes true after any instance enumeration attempt. Once data is loaded, editing the
    /// instance text resets it.
    /// </summary>
    bool isInstanceRefreshed;
    /// <summary>
    /// Becomes true after the database list is fetched. It resets whenever a connection field loses
    /// focus.
    /// </summary>
    bool isCatalogRefreshed;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="GallezaDispatcherSettingsMsSqlControl" /> class. 
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public GallezaDispatcherSettingsMsSqlControl()
    {
      // Must run before the images are assigned, because the buttons are created inside it.
      InitializeComponent();
      buttonRefreshInstances.Image = ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16;
      buttonRefreshCatalog.Image = ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Загружает данные из обекта в форму. 
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public void LoadData(ExternalConnectionSettingsGallezaDispatcher connectionSettings)
    {
      // Reloaded on every call, so the fallback branch below reads current global values.
      VspGlobal.ServerConfiguration.Load();
      // Saved settings are used only when their provider is the MS SQL XPO provider. Any other
      // provider falls through to the global settings, whose branch leaves the database name empty
      // for the user to choose.
      if (connectionSettings.DataSource != null && connectionSettings.DataSource.Provider == MSSqlConnectionProvider.XpoProviderTypeString) {
        comboInstance.Text = connectionSettings.DataSource.Server;
        comboCatalog.Text = connectionSettings.DataSource.Database;
        textUserName.Text = connectionSettings.DataSource.User;
        textPassword.Text = connectionSettings.DataSource.Password;
      }
      // Берем настройки из глобальных настроек.
      else if (!StringHelper.IsNullOrWhiteSpace(VspGlobal.ServerConfiguration.DataSource.Provider)) {
        comboInstance.Text = VspGlobal.ServerConfiguration.DataSource.Server;
        textUserName.Text = VspGlobal.ServerConfiguration.DataSource.User;
        textPassword.Text = VspGlobal.ServerConfiguration.DataSource.Password;
      }
      // Устанавливаем по умолчанию
      else {
        // Last resort: the local SQLEXPRESS instance, with no user or password.
        comboInstance.Text = ".\\SQLEXPRESS";
      }
      // Set last, so the text assignments made while loading are not treated as user edits in
      // comboInstance_EditValueChanged.
      IsDataLoaded = true;
    }

    void StartEnumInstances()
    {
      try {
        Cursor = Cursors.WaitCursor;

        // Any exception in this block is swallowed, so the list can end up empty or partly filled.
        // The finally block still restores the cursor.
        DataTable sqlInstances = SqlDataSourceEnumerator.Instance.GetDataSources();
        comboInstance.Properties.Items.Clear();
        foreach (DataRow instance in sqlInstances.Rows) {
          String instanceName = Convert.ToString(instance["InstanceName"]);
          // A row with ServerName "SRV" and InstanceName "SQL1" gives "SRV\SQL1". An empty
          // InstanceName gives just "SRV".
          comboInstance.Properties.Items.Add(String.IsNullOrEmpty(instanceName) ? Convert.ToString(instance["ServerName"]) : String.Format(@"{0}\{1}", instance["ServerName"], instanceName));
        }
        // Adds the machine name for the default instance, then "MACHINE\name" for each local
        // instance. Entries that repeat network results are kept.
        comboInstance.Properties.Items.Add(Environment.MachineName);
        foreach (String lclInstance in ObvaTo.Data.MsSqlHelper.GetLocalSqlServerInstanceNames().Select(lclInstance => String.Format(@"{0}\{1}", Environment.MachineName, lclInstance)))
        {
          comboInstance.Properties.Items.Add(lclInstance);
        }
      }
      catch { }
      finally {
        Cursor = Cursors.Default;
      }
    }

    void StartEnumCatalog()
    {
      // The query uses whatever instance, user and password are typed now. The results are sorted.
      // With no try block here, an exception propagates after the list has been cleared, and
      // isCatalogRefreshed stays false.
      ProviderFactory providerFactory = new MSSqlProviderFactory();
      comboCatalog.Properties.Items.Clear();
      comboCatalog.Properties.Items.AddRange(
        providerFactory.GetDatabases(comboInstance.Text, textUserName.Text, textPassword.Text)
          .OrderBy(c => c).ToArray());
    }

    void comboInstance_EditValueChanged(object sender, EventArgs e)
    {
      if (IsDataLoaded) {
        isInstanceRefreshed = false;
        comboInstance.Properties.Items.Clear();
      }
    }

    void comboInstance_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!isInstanceRefreshed) {
        // Fetches the list only on the first popup after a reset, not on every popup.
        buttonRefreshInstances_Click(sender, e);
      }
    }

    void buttonRefreshInstances_Click(object sender, EventArgs e)
    {
      StartEnumInstances();
      // Set even when enumeration failed silently, so later popups will not retry until the button
      // is pressed.
      isInstanceRefreshed = true;
    }

    void comboCatalog_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (!isCatalogRefreshed) {
        buttonRefreshCatalog_Click(sender, e);
      }
    }

    void buttonRefreshCatalog_Click(object sender, EventArgs e)
    {
      StartEnumCatalog();
      // Reached only if StartEnumCatalog returned without throwing.
      isCatalogRefreshed = true;
    }

    #endregion

    #region IConnectionSettingsEditor Members

    /// <summary>
    /// Checks the instance, catalog and user in that order. It shows a message for the first empty
    /// one and returns false. The password may be empty.
    /// </summary>
    public bool ValidateData()
    {
      if (StringHelper.IsNullOrWhiteSpace(comboInstance.Text)) {
        XtraMessageBox.Show(this, String.Format(ObvaTo.Forms.Properties.Resources.ERROR_OBLIGATORY_FIELD_MSG, ObvaTo.Forms.Properties.Resources.VspDataSourceControlMsSql_LabelSqlInstanceName_Text), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      if (StringHelper.IsNullOrWhiteSpace(comboCatalog.Text)) {
        XtraMessageBox.Show(this, String.Format(ObvaTo.Forms.Properties.Resources.ERROR_OBLIGATORY_FIELD_MSG, ObvaTo.Forms.Properties.Resources.VspDataSourceControlMsSql_LabelSqlCatalogName_Text), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }
      if (StringHelper.IsNullOrWhiteSpace(textUserName.Text)) {
        XtraMessageBox.Show(this, String.Format(ObvaTo.Forms.Properties.Resources.ERROR_OBLIGATORY_FIELD_MSG, ObvaTo.Forms.Properties.Resources.VspDataSourceControlMsSql_LabelUserName_Text), VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
        return false;
      }

      return true;
    }

    public void SaveData(ExternalConnectionSettingsGallezaDispatcher connectionSettings)
    {
      // On invalid input connectionSettings is left unchanged, and nothing is returned to tell the
      // caller.
      if (!ValidateData()) {
        return;
      }
      // A fresh object replaces any previous DataSource rather than updating it.
      var dataSource = new DataSourceConfiguration();
      dataSource.Provider = MSSqlConnectionProvider.XpoProviderTypeString;
      dataSource.Server = comboInstance.Text;
      dataSource.Database = comboCatalog.Text;
      dataSource.User = textUserName.Text;
      dataSource.Password = textPassword.Text;
      connectionSettings.SourceType = GallezaDispatcherSourceTypeEnum.MsSql;
      connectionSettings.DataSource = dataSource;
    }

    #endregion

    #region Overrides

    void ConnectionField_Leave(object sender, EventArgs e)
    {
      // Wired to the Leave event of the instance, user and password editors, since any of them
      // changes which databases are visible.
      isCatalogRefreshed = false;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
