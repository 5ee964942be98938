/*
 * Declares LoadData and SaveData, both taking an ExternalConnectionSettingsObvaTo4, plus
 * ValidateData, which returns a bool.
 */
using ObvaTo.External.ObvaTo4;

namespace ObvaTo.Forms.ObvaTo4 {

    internal interface IExternalConnectionSettingsObvaTo4 {

        void LoadData(ExternalConnectionSettingsObvaTo4 connectionSettings);
        bool ValidateData();
        void SaveData(ExternalConnectionSettingsObvaTo4 connectionSettings);

    }

}
