/*
 * Describes the АПЗ-3420 device type on top of the PIEZUS base. The constructor registers three
 * settings under numeric parameter ids. OnProcessEquipSettingResponses copies the first value of
 * each matching device response into the settings store. OnCheckEquipSettings flags the result
 * when either unit code is absent. The ids declared in the constructor and the case labels in the
 * response switch must stay equal, because a response whose ParamId has no case is dropped without
 * any trace.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора АПЗ-3420
    /// </summary>
    public class EquipTypeInfo_APZ_3420 : EquipTypeInfo_PIEZUS_Base
    {
        #region Constructors
        internal EquipTypeInfo_APZ_3420(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Зав. №
            {
                // The serial number is declared like the other settings, but its response is
                // written to TempData rather than the settings indexer, so OnCheckEquipSettings
                // never tests it.
                var setting = DefineSettings(new EquipSettingParam(225000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            }
            // единицы измерения давления
            {
                // Each key in values is a code string and each value its label; the pressure codes
                // run from "3" to "15" with no gaps.
                var setting = DefineSettings(new EquipSettingParam(225001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
                setting.values.Add("3", "мм вод. ст.");
                setting.values.Add("4", "мм.рт.ст.");
                setting.values.Add("5", "psi");
                setting.values.Add("6", "бар");
                setting.values.Add("7", "мбар");
                setting.values.Add("8", "гс/см2");
                setting.values.Add("9", "кгс/см2");
                setting.values.Add("10", "Па");
                setting.values.Add("11", "кПа");
                setting.values.Add("12", "торр");
                setting.values.Add("13", "атм");
                setting.values.Add("14", "м вод. ст.");
                setting.values.Add("15", "МПа");
            }
            // единицы измерения температуры
            {
                var setting = DefineSettings(new EquipSettingParam(225002, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения температуры", EquipSettingParamValueTypeEnum.List));
                setting.values.Add("0", "°C");
                setting.values.Add("1", "K");
            }
        }
        #endregion

        #region Check equip settings
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
                                                                        EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // Builds the keys "UnitCode1" and "UnitCode2". Only a null value counts as missing, so
            // an empty string passes. Because the flag is OR-ed in, both missing still yields a
            // single NoSettings.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            return result;
        }
        #endregion

        #region Process equip setting
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Only Values[0] of each parsed response is used.
                var data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    // Зав. №
                    case 225000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                    // единицы измерения давления
                    case 225001:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break;
                    // единицы измерения температуры
                    case 225002:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break;
                }
            }
        }
        #endregion
    }
}
