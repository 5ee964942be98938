/*
 * Describes one Pulsar IoT heat distributor device type. The constructor registers its version and
 * serial-number settings, a "ТС" measure system with a time value and an "НС" status word, an
 * event group over that status word, and a daily and a monthly time-keyed archive. The device is
 * recognised only when its version text is exactly "353". Setting responses are written back into
 * the settings info. The archive and event overrides give the column layout of each table and the
 * meaning of status bits 0 to 7.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Pulsar-IoT распределитель ТМ8101.А (в.353)
    /// </summary>
    public class EquipTypeInfo_PulsarIoTHeatDistibutor_URT : EquipTypeInfo_Pulsar_IoT_Base
    {
        #region Constructors

        /// <summary>
        /// Definition order matters: "НС" must be defined as a measure parameter before the event
        /// group below looks it up by name.
        /// </summary>
        internal EquipTypeInfo_PulsarIoTHeatDistibutor_URT(EquipTypeInfoSettings settings) : base(settings)
        {
            //Настройки
            DefineSettings(new EquipSettingParam(275000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(275001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора") { });

            //Измерения
            SchemeSystemType = SchemeSystemTypeEnum.SO;
            MeasureSystem ics;
            // ics is assigned inline so that the "НС" parameter below can be attached to this
            // system.
            DefineMeasureSystem(ics = new MeasureSystem(1, "ТС"));
            DefineMeasureParam(new MeasureParam("Time", 275003, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam(ics, "НС", 275005, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            
            // The key "НС" must match the name given to the parameter above, or the lookup fails.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            //Архивы
            DefineTable(new TableInfo(275006, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 32));
            DefineTable(new TableInfo(275007, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 18));
        }

        #endregion

        #region Override

        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or blank text is rejected before the switch and gets the same -1 as an
            // unknown version.
            if (string.IsNullOrWhiteSpace(version))
                return -1;
            // The match is exact, so "353" gives group 0, while " 353" or "353.0" gives -1.
            switch (version)
            {
                case "353":
                    return 0;
                default:
                    return -1;
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var res = EquipSettingsCheckResultEnum.Ok;
            // The result depends only on the version: a -1 group ORs NoVersion into Ok, and
            // anything else leaves it Ok.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                res |= EquipSettingsCheckResultEnum.NoVersion;
            return res;
        }

        /// <summary>
        /// Обработка ответов получения настроек прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each response is parsed on its own, and only its first value is used.
                var parsed = ResponseData.Parse(response);
                // Responses with any other ParamId are parsed but have no effect.
                switch (response.ParamId)
                {
                    case 275000:
                        // The version goes into the settings themselves, but the serial number
                        // goes only into TempData.
                        esProcessInfo.EquipSettingsInfo["Version"] = parsed.Values[0];
                        break;
                    case 275001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = parsed.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 275006:
                    {
                        // Both archives start with the same 6-byte device time column.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        // A daily reading is a 4-byte uint at offset 2, stored as a delta with
                        // ZeroValue_1_000_000 passed as the integrator maximum.
                        args.DefineMakeDelta(new TableFieldInfo("Показания", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 2)), TableIntegratorMaxValue.ZeroValue_1_000_000);
                    }
                    break;
                case 275007:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        // Monthly readings come as a 4-byte uint at offset 6 and are stored as
                        // totals, not deltas.
                        args.DefineMakeTotal(new TableFieldInfo("Показания", TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 6)));
                    }
                    break;
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith also accepts any group name that merely begins with "НС".
            if (!args.EquipEventGroup.Name.StartsWith("НС"))
                return;
            // Bit 0 is the only event that also gets a common meaning, low battery.
            args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
            args.DefineEquipEvent(1, "Ошибка чтения/записи энергонезависимой памяти");
            args.DefineEquipEvent(2, "Ошибка чтения/записи оперативной памяти");
            args.DefineEquipEvent(3, "Обрыв/замыкание датчика температуры радиатора");
            args.DefineEquipEvent(4, "Обрыв/замыкание датчика температуры воздуха");
            args.DefineEquipEvent(5, "Неисправность радиомодуля");
            args.DefineEquipEvent(6, "Демонтаж электронной пломбы");
            args.DefineEquipEvent(7, "Сбой ПО");
        }
        
        #endregion
    }
}
