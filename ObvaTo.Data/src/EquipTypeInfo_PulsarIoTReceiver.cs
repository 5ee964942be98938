/*
 * Describes a Pulsar IoT receiver device type built on the general Pulsar base rather than the IoT
 * base. Its constructor registers read-only identifier and serial-number settings and a single
 * index-keyed table with no archive type. The identifier is accepted only when it is exactly
 * "309"; otherwise the settings check reports NoVersion. Setting responses store the identifier in
 * the settings and the serial number in TempData. The table override fills in the columns of the
 * reception log.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarIoTReceiver : EquipTypeInfo_Pulsar_Base
    {
        #region Constructors

        internal EquipTypeInfo_PulsarIoTReceiver(EquipTypeInfoSettings settings) : base(settings)
        {
            //Настройки
            DefineSettings(new EquipSettingParam(248000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(248001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора") { });

            //Архивы
            DefineTable(new TableInfo(248014, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None));
        }

        #endregion

        #region Override

        protected override int OnGetVersionGroup(string version)
        {
            if (string.IsNullOrWhiteSpace(version))
                return -1;
            switch (version)
            {
                // Only the exact text "309" gives group 0; anything else, including blank text,
                // gives -1.
                case "309":
                    return 0;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Обработка ответов получения настроек прибора
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each response is parsed separately and only its first value is read; other ids
                // fall through.
                var parsed = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 248000:
                        esProcessInfo.EquipSettingsInfo["Version"] = parsed.Values[0];
                        break;
                    case 248001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = parsed.Values[0];
                        break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var res = EquipSettingsCheckResultEnum.Ok;
            // The check passes only when OnGetVersionGroup recognises the stored version.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                res |= EquipSettingsCheckResultEnum.NoVersion;
            return res;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Any table other than 248014 is left without added fields.
            if (args.Table.ParamId != 248014)
                return;
            // These columns carry only storage types, with no RealDeviceDataType byte layout like
            // the archive columns of the IoT device types.
            args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32));
            args.Fields.Add(new TableFieldInfo("Сетевой_адрес_передатчика", TableFieldDataType.UInt32));
            args.Fields.Add(new TableFieldInfo("Время_приёма", TableFieldDataType.DateTime));
            args.Fields.Add(new TableFieldInfo("Уровень_сигнала", TableFieldDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Резерв", TableFieldDataType.Byte));
            args.Fields.Add(new TableFieldInfo("VDI", TableFieldDataType.Byte));
            args.Fields.Add(new TableFieldInfo("Модель", new TableFieldDataType(typeof(string))));
        }

        #endregion
    }
}
