/*
 * Describes one Pulsar water-meter electronics model to the framework. The constructor registers
 * two settings, one measuring system with a single volume channel, two status-word parameters with
 * their event groups, and three time-keyed archive tables, each identified by a numeric parameter
 * id. When setting responses arrive, the override copies the version and serial number out of
 * them. The version then decides whether the settings check reports NoVersion. The table and event
 * overrides answer by matching the same ids and group names used in the constructor, so an id
 * changed in one place must be changed in the other.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о средстве измерений: "Пульсар" (версия 1) в составе водомера электронного 
    /// ("Пульсар" ДСК2; ДСК2R; ДСК2i; ДСК2iR; ПУ2; ПУ2i; ПУ2iR; ПУ2iR/\/; GallezaMSule, ППВ50-1 и т.д.)
    /// </summary>
    public class EquipTypeInfo_PulsarWaterMeterElectronic_V1 : EquipTypeInfo_Pulsar_Base
    {
        /// <summary>
        /// The order of registration matters. Each status-word parameter must be defined before
        /// MeasureParams is indexed by its name for the event group. The "V" parameter must also
        /// exist by the time OnDefineTable reads MeasureParams["V"].
        /// </summary>
        internal EquipTypeInfo_PulsarWaterMeterElectronic_V1(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Настройки (чтение-запись)
            // -----------------------------
            DefineSettings(new EquipSettingParam(229000, EquipSettingParamPurposeEnum.All, null, "Version",
                       "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The serial number setting is defined without an explicit value type. Its response is
            // kept only in TempData, not in the main settings.
            DefineSettings(new EquipSettingParam(229001, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                       "Заводской номер прибора"));

            // Схема
            // -----------------------------
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            // Система измеряемых величин
            // -----------------------------
            const int MeasureSystem_IS_idx = 1;
            MeasureSystem MeasureSystem_IS = new MeasureSystem(MeasureSystem_IS_idx, "ИС");
            DefineMeasureSystem(MeasureSystem_IS);

            // Измеряемые параметры для измерительной системы
            // -----------------------------            
            DefineMeasureParam(new MeasureParam("Time", 229002, CommonParamEnum.DateTime));

            // Группа каналов измерений
            // -----------------------------
            // формируется по условиям: Общие параметры ИУ должны быть одинаковыми
            MeasureChannelGroup mChGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mChGroup);

            // Канал измерений
            // -----------------------------
            MeasureChannel mCh_1 = new MeasureChannel(mChGroup, 1, string.Format("Канал {0}", 1), MeasureSystem_IS,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // The channel accepts the GVS_in, GVS_out, HVS and STV scheme types, which matches the
            // GVS | HVS | STV system type set above.
            DefineMeasureChannel(mCh_1);
            // Данные канала
            // ---
            DefineMeasureParam(new MeasureParam(mCh_1, "V", 229062, CommonParamEnum.Volume));

            // Измеряемые параметры для измерительной системы, имеющие свойства, одинаковые для всех каналов измерений
            // -----------------------------
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НС", 229052, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The lookup by "НС" relies on the parameter registered on the previous line. The
            // group name starting with "НС" is what OnGetEquipEvents matches on.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(MeasureSystem_IS, "НСнакоп", 229053, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // "НСнакоп" also starts with "НС", so this group receives the same bit descriptions as
            // the "НС" group.
            DefineEquipEventGroup(MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));

            // Таблица для хранения данных 
            // -----------------------------
            var table = new TableInfo(229068, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488);
            // Table ids 229068 to 229070 must stay in step with the cases in OnDefineTable, which
            // supply the fields for these three tables.
            DefineTable(table);

            table = new TableInfo(229069, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184);
            DefineTable(table);

            table = new TableInfo(229070, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60);
            DefineTable(table);
        }

        protected override int OnGetVersionGroup(string version)
        {
            // A null, empty or whitespace-only version gives -1, the result that
            // OnCheckEquipSettings turns into NoVersion.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            const int VersionGroup_Default = 0;

            // The comparison is exact and ordinal. "371" maps to group 0, while " 371" or "0371"
            // fall through to -1.
            if (version == "371")
                return VersionGroup_Default;

            return -1;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef resp in responses)
            {
                // Every response is parsed, but only the two known ids are used, and from each
                // only Values[0]. Responses with any other id are ignored.
                var data = ResponseData.Parse(resp);

                switch (resp.ParamId)
                {
                    case 229000:
                        // The version goes into the settings through the indexer, while the serial
                        // number below goes only into TempData.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break;
                    case 229001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break;
                }
            }                
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The result starts as Ok and gains NoVersion only when OnGetVersionGroup returns -1,
            // for example for a null version or "372".
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // The hourly, daily and monthly archive tables share one layout: a Time field and
                // a volume field. Any other table id gets no fields here.
                case 229068:
                case 229069:
                case 229070:
                    {
                        // Таблица архивная ...
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)),
                            new RealDeviceDataType(typeof(DateTime), 6)));

                        // Volume is added through DefineMakeDelta rather than Fields.Add. This
                        // pairs a double field in cubic metres with a device-side float type read
                        // through PulsarArchiveStructure(1), under the ZeroValue_100_000 limit.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                            new RealDeviceDataType(typeof(float), 4, 0, new PulsarArchiveStructure(1))), TableIntegratorMaxValue.ZeroValue_100_000);
                        break;
                    }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith matches both "НС" and "НСнакоп", so the two status-word groups share one
            // map of numbered events.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(1, "Ошибка чтения/записи FLASH");
                args.DefineEquipEvent(2, "Ошибка чтения/записи EEPROM");
                // Event 3 is the only one here tied to a common event type, LowBattery_Equip. The
                // others carry only their text.
                args.DefineEquipEvent(3, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(4, "Замкнут геркон");
                args.DefineEquipEvent(5, "Неисправность модуля RF");
                args.DefineEquipEvent(6, "Неисправность часового кварца");
                args.DefineEquipEvent(7, "Обрыв/Замыкание дроселя 1");
                args.DefineEquipEvent(8, "Обрыв/Замыкание дроселя 2");
                args.DefineEquipEvent(9, "Ошибка направления потока");
                args.DefineEquipEvent(10, "Зафиксирован расход ниже настраиваемого порога");
                args.DefineEquipEvent(11, "Зафиксирован расход выше настраиваемого порога");
            }
        }

    }
}
