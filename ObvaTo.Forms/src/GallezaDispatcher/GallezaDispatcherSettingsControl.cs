/*
 * Wraps the SQL Server settings editor of a Galleza Dispatcher connection as an
 * external-connection settings page and passes load, validation and save straight through to it.
 */
using System.Windows.Forms;
using ObvaTo.External;
using ObvaTo.External.GallezaDispatcher;

namespace ObvaTo.Forms.GallezaDispatcher
{
    /// <summary>
    /// Settings of a Galleza Dispatcher connection in VspExternalConnectionControl: the SQL Server
    /// database of the dispatcher (GallezaDispatcherSettingsMsSqlControl).
    /// </summary>
    public class GallezaDispatcherSettingsControl : VspUserControl, IExternalConnectionSettings
    {
        private readonly GallezaDispatcherSettingsMsSqlControl msSqlControl = new GallezaDispatcherSettingsMsSqlControl();

        public GallezaDispatcherSettingsControl()
        {
            msSqlControl.Dock = DockStyle.Fill;
            Controls.Add(msSqlControl);
        }

        public void LoadData(ExternalConnectionSettings connection)
        {
            // A connection of another type is replaced by a fresh settings object, so the editor
            // always receives a non-null instance.
            msSqlControl.LoadData(connection as ExternalConnectionSettingsGallezaDispatcher ?? new ExternalConnectionSettingsGallezaDispatcher());
        }

        public bool ValidateData() => msSqlControl.ValidateData();

        public ExternalConnectionSettings SaveData()
        {
            // A validation failure yields null; otherwise the editor fills a brand-new settings
            // object.
            if (!ValidateData())
                return null;
            var result = new ExternalConnectionSettingsGallezaDispatcher();
            msSqlControl.SaveData(result);
            return result;
        }
    }
}
