/*
 * Describes one equipment type to the data layer. The constructor registers the connection type,
 * two readable settings (a version list and a serial-number string), and one measure system. That
 * system has three status words, each tied to an event group, plus a single channel with forward
 * volume, reverse volume and volume flow. A version counts as known only when its leading parts
 * are 41 and 81, and the settings check reports NoVersion otherwise. Setting responses are routed
 * by parameter id, and event texts are supplied per group by matching its name.
 */
using System.Collections.Generic;

namespace ObvaTo.Data {

    public sealed class EquipTypeInfo_Galleza_EM_Profi_M: EquipTypeInfoGallezaModbus {

        internal EquipTypeInfo_Galleza_EM_Profi_M(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            Capability = EquipTypeCapabilityEnum.Params;
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            {
                // The version list holds a single entry for the 41.81 family, the same prefix
                // OnGetVersionGroup maps to group 0, so both must change together.
                EquipSettingParam param = DefineSettings(new EquipSettingParam(69922, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                param.values.Add("GALLEZA 41.81.00.00", "41.81.xx.xx");
            }
            DefineSettings(new EquipSettingParam(69731, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;
            MeasureSystem ms1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(ms1);
            DefineMeasureParam(new MeasureParam(ms1, "Ошибки", 69762, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The event group is found through MeasureParams by the name just defined, and
            // OnGetEquipEvents matches groups by these same strings, so a renamed status word must
            // be renamed in all three places.
            DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(ms1, "Отказы", 69770, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["Отказы"], new EquipEventGroup("Отказы", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(ms1, "Предупреждения", 69769, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["Предупреждения"], new EquipEventGroup("Предупреждения", BitNumberStyleEnum.BitNumber));
            MeasureChannelGroup mcg1 = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg1);
            // The bounds make the loop run once, defining only channel 1, named "Канал 1".
            for (int i = 1; i <= 1; i++) {
                MeasureChannel mc = new MeasureChannel(mcg1, i, string.Format("Канал {0}", i), ms1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(mc);
                // Both volume directions also carry CommonParamEnum.Volume alongside their
                // direction-specific role.
                DefineMeasureParam(new MeasureParam(mc, "Vплюс", 69785, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "Vминус", 69787, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "Gv", 69794, CommonParamEnum.ExpenseVolume));
            }
        }

        protected override int OnGetVersionGroup(string version) {
            // For example, a version whose first two parts are 41 and 81 gives group 0. A null
            // result from GetVersionParts, or any other leading pair, falls through to -1.
            List<int> versionParts = EquipTypeInfo.GetVersionParts(version, 2, 4);
            if (versionParts != null) {
                if (versionParts[0] == 41 && versionParts[1] == 81) {
                    return 0;
                }
            }
            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason) {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // The result starts as Ok and flags are OR-ed in, so NoVersion is the only flag this
            // check can add.
            if (OnGetVersionGroup(equipSettings.Version) == -1) {
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }
            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses) {
            foreach (ObvaTo.Data.Transport.RequestDef responseDef in responses) {
                // Only Values[0] of each response is used. The ids match the SerialNumber and
                // Version settings defined in the constructor, and other ids are ignored. The
                // serial number lands in TempData, while the version is stored through the
                // settings indexer that OnCheckEquipSettings later reads.
                ResponseData response = ResponseData.Parse(responseDef);
                switch (responseDef.ParamId) {
                    case 69731:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 69922:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args) {
            // Events are keyed by bit number: bits 0–2 for errors, bit 0 for failures and bits 0–7
            // for warnings. A group whose name matches none of these defines no events.
            if (args.EquipEventGroup.Name == "Ошибки") {
                args.DefineEquipEvent(0, "Аппаратная неисправность прибора - нет промера опоры");
                args.DefineEquipEvent(1, "Рабочий режим без инициализации");
                args.DefineEquipEvent(2, "Некорректный входной сигнал");
            } else if (args.EquipEventGroup.Name == "Отказы") {
                args.DefineEquipEvent(0, "Сбой энергонезависимой памяти");
            } else if (args.EquipEventGroup.Name == "Предупреждения") {
                args.DefineEquipEvent(0, "Q > Qмакс");
                args.DefineEquipEvent(1, "Значение КР универсального выхода №1  некорректно");
                args.DefineEquipEvent(2, "Значение КР универсального выхода №2  некорректно");
                args.DefineEquipEvent(3, "Токовый выход");
                args.DefineEquipEvent(4, "Расход ниже пользовательской границы");
                args.DefineEquipEvent(5, "Расход выше пользовательской границы");
                args.DefineEquipEvent(6, "Пустая труба");
                args.DefineEquipEvent(7, "Переполнение настроечного журнала");
            }
        }
    }
}
