/*
 * Declares LoadData and SaveData, both taking an ExternalConnectionSettingsGallezaDispatcher, plus
 * a ValidateData member that returns a bool.
 */
using ObvaTo.External.GallezaDispatcher;

namespace ObvaTo.Forms.GallezaDispatcher {

    internal interface IExternalConnectionSettingsGallezaDispatcher {
        void LoadData(ExternalConnectionSettingsGallezaDispatcher connectionSettings);
        bool ValidateData();
        void SaveData(ExternalConnectionSettingsGallezaDispatcher connectionSettings);
    }

}
