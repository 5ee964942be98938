/*
 * Declares LoadData and SaveData, both taking an ExternalConnectionSettingsObvaTo3, plus
 * ValidateData, which returns a bool.
 */
using ObvaTo.External.ObvaTo3;

namespace ObvaTo.Forms.ObvaTo3 {

    internal interface IExternalConnectionSettingsObvaTo3 {

        void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings);
        bool ValidateData();
        void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings);

    }

}
