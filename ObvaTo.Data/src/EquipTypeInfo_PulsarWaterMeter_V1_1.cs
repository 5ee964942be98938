/*
 * Defines one water meter type on top of the Pulsar base. The constructor registers four device
 * settings, one measuring system with one volume channel, two status words with their event
 * groups, and hour, day and month archives. Setting responses are copied into the settings store
 * and then checked against version "319" and both UnitCode values. Every archive gets the same
 * fields: a timestamp and a delta-integrated volume. Once settings are known, the parsed UnitCode2
 * becomes the MaxValue of those delta integrators, and status word bits are named by group-name
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeter_V1_1 : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarWaterMeter_V1_1(EquipTypeInfoSettings settings) : base(settings)
        {
            #region Параметры прибора

            // DefineSettings returns the registered parameter, so ReadOnly is set on it in place;
            // only Version is marked this way here.
            DefineSettings(new EquipSettingParam(177000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;
            DefineSettings(new EquipSettingParam(177001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // OnCheckEquipSettings requires both UnitCode1 and UnitCode2, and
            // OnMakePresentEquipSettingsChanged parses UnitCode2 as a number.
            DefineSettings(new EquipSettingParam(177008, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Объём на поворот диска", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(177009, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Порог переполнения счетчика", EquipSettingParamValueTypeEnum.String));

            #endregion Параметры прибора

            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            var mSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(mSystem);

            #region Общие параметры

            DefineMeasureParam(new MeasureParam("Time", 177002, CommonParamEnum.DateTime));

            #endregion Общие параметры

            var g = new MeasureChannelGroup();
            DefineMeasureChannelGroup(g);

            var c1 = new MeasureChannel(g, 1, $"Канал {1}", mSystem, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(c1);

            // OnDefineTable looks V up by this name, so both places must use the same text.
            DefineMeasureParam(new MeasureParam(c1, "V", 177016, CommonParamEnum.Volume));

            #region Общие параметры

            DefineMeasureParam(new MeasureParam(mSystem, "НС", 177012, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // The group takes its status word's name; OnGetEquipEvents matches both groups through
            // the shared "НС" prefix.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(mSystem, "НСнакоп", 177013, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["НСнакоп"], new EquipEventGroup("НСнакоп", BitNumberStyleEnum.BitNumber));

            #endregion Общие параметры

            DefineTable(new TableInfo(177017, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0));
            DefineTable(new TableInfo(177018, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0));
            DefineTable(new TableInfo(177019, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0));
        }

        /// <summary>
        /// Only the exact text "319" maps to group 0; null, blank or any other version gives -1,
        /// which OnCheckEquipSettings reports as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            if (version == "319")
                return 0;

            return -1;
        }

        /// <summary>
        /// Only the first parsed value of each response is used, and other ParamId values are
        /// ignored; the serial number goes to TempData, the rest through the settings indexer.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var req in responses)
            {
                var reqData = ResponseData.Parse(req);

                switch (req.ParamId)
                {
                    case 177000: esProcessInfo.EquipSettingsInfo["Version"] = reqData.Values[0]; break;
                    case 177001: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = reqData.Values[0]; break;
                    case 177008: esProcessInfo.EquipSettingsInfo["UnitCode1"] = reqData.Values[0]; break;
                    case 177009: esProcessInfo.EquipSettingsInfo["UnitCode2"] = reqData.Values[0]; break;
                }
            }
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Each failed check ORs its flag into the result, so a missing version and missing
            // unit codes are reported together.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Checks UnitCode1 and UnitCode2; if both are missing, NoSettings is still set just
            // once, since OR repeats harmlessly.
            for (int i = 1; i <= 2; i++)
            {
                if (equipSettings["UnitCode" + i] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 177017:
                case 177018:
                case 177019:
                    {
                        // Time is a 6-byte device value; V is a 4-byte integer at offset 0 of the
                        // Pulsar archive structure, turned into a per-record delta in liters with
                        // ZeroValue_100_000_000 as its maximum.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(DateTime), 6)));
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 0, new PulsarArchiveStructure(1))),
                            ZeroValue_100_000_000);
                        break;
                    }
            }
        }

        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // maxValue stays 0 when UnitCode2 is blank or does not parse, and a 0 leaves every
            // integrator untouched; a UnitCode2 of "100000" sets MaxValue to 100000.
            double maxValue = 0;
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
                maxValue = StringHelper.StringToDouble(args.EquipSettings["UnitCode2"]).GetValueOrDefault();

            foreach (var integrator in args.Integrators)
            {
                // Only MakeDelta integrators whose total field has non-default settings are
                // changed.
                if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta && !(integrator.TotalField.Field.Settings).IsNullOrDefaultValue() && maxValue != 0)
                {
                    integrator.MaxValue = maxValue;
                }
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith covers both "НС" and "НСнакоп", so both status words share this bit map;
            // bit 7 is left undefined, and only bit 1 carries a common meaning, LowBattery_Equip.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(00, "Произошёл сброс всех значений счетчиков");
                args.DefineEquipEvent(01, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(02, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(03, "Ошибка направления течения жидкости (обратный поток)");
                args.DefineEquipEvent(04, "Косвенный признак поднесенного магнита");
                args.DefineEquipEvent(05, "Неисправность трансивера (радио)");
                args.DefineEquipEvent(06, "XTAL");
                args.DefineEquipEvent(08, "L12MIN");
                args.DefineEquipEvent(09, "L12MAX");
                args.DefineEquipEvent(10, "L1MIN");
                args.DefineEquipEvent(11, "L1MAX");
                args.DefineEquipEvent(12, "L2MIN");
                args.DefineEquipEvent(13, "L2MAX");
            }
        }
    }
}
