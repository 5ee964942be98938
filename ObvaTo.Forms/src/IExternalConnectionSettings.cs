/*
 * Editor contract: load connection settings, validate the input, then return the settings from
 * SaveData.
 */
using ObvaTo.External;

namespace ObvaTo.Forms
{
    internal interface IExternalConnectionSettings
    {
        void LoadData(ExternalConnectionSettings connection);
        bool ValidateData();
        ExternalConnectionSettings SaveData();
    }
}
