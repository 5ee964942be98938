/*
 * Describes a single-channel Pulsar water meter. The constructor registers the version, serial
 * number and pulse-weight settings, one measure system with time, volume and status-word
 * parameters, and hourly, daily and monthly archive tables. Device responses pass through
 * OnProcessEquipSettingResponses into EquipSettingsInfo, and OnCheckEquipSettings reports a
 * missing version or pulse weight. OnDefineTable gives each archive a time field and a volume
 * field read directly from the device in litres, and OnGetEquipEvents names the status-word bits.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Data
{
    public class EquipTypeInfo_PulsarWaterMeter_M : EquipTypeInfo_Pulsar_Base
    {
        internal EquipTypeInfo_PulsarWaterMeter_M(EquipTypeInfoSettings settings) : base(settings)
        {
            // ReadOnly is set on the returned parameter in the same statement; Version is the
            // value OnGetVersionGroup compares against "260".
            this.DefineSettings(new EquipSettingParam(180000, EquipSettingParamPurposeEnum.All, null, "Version", "Идентификатор прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            this.DefineSettings(new EquipSettingParam(180001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            this.DefineSettings(new EquipSettingParam(180012, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Вес импульса", EquipSettingParamValueTypeEnum.String));

            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.STV;

            MeasureSystem ms;
            ms = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(ms);
            
            this.DefineMeasureParam(new MeasureParam("Time", 180008, CommonParamEnum.DateTime));
            
            MeasureChannelGroup mcg;
            mcg = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mcg);
            MeasureChannel mc;
            mc = new MeasureChannel(mcg, 1, string.Format("Канал {0}", 1), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            this.DefineMeasureChannel(mc);
            // Volume belongs to the single channel, while the status word defined next is tied to
            // the measure system.
            this.DefineMeasureParam(new MeasureParam(mc, "V", 180007, CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(ms, "НС", 180004, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // These three table ids are the only cases OnDefineTable handles; other ids get no
            // fields.
            this.DefineTable(new TableInfo(180009, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null, null);
            this.DefineTable(new TableInfo(180010, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 184, 0), null, null);
            this.DefineTable(new TableInfo(180011, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 60, 0), null, null);
        }

        /// <summary>
        /// Only "260" maps to group 0. Anything else, including null or whitespace, gives -1, and
        /// OnCheckEquipSettings reports that as NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) { return -1; }
            if (version == "260") { return 0; }
            return -1;
        }

        /// <summary>
        /// Stores the first parsed value of each known response; the serial number goes to
        /// TempData, and any other id is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            int paramId;
            ResponseData smResponseData;
            foreach (RequestDef response in responses)
            {
                smResponseData = ResponseData.Parse(response);
                paramId = response.ParamId;
                switch (paramId)
                {
                    case 180000:
                        esProcessInfo.EquipSettingsInfo["Version"] = smResponseData.Values[0];
                        break;
                    case 180001:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = smResponseData.Values[0];
                        break;
                    case 180012:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = smResponseData.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Flags combine with bitwise OR; only the version group and UnitCode1 are checked, so both
        /// NoVersion and NoSettings can be returned together.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) { result = result | EquipSettingsCheckResultEnum.NoVersion; }
            if (equipSettings["UnitCode1"] == null) { result = result | EquipSettingsCheckResultEnum.NoSettings; }
            return result;
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int tableParameterId;
            tableParameterId = args.Table.ParamId;
            switch (tableParameterId)
            {
                case 180009:
                case 180010:
                case 180011:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime)), new RealDeviceDataType(typeof(System.DateTime), 6)));
                    // Volume is read directly as an int with PulsarArchiveStructure(1) and stored
                    // in litres. Unlike the three-channel registrar, there are no derived fields
                    // and no unit setting to match.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V"], "V", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 0, new PulsarArchiveStructure(1))), ZeroValue_Int32);
                    break;
            }
        }

        /// <summary>
        /// Bits 4 and 5 get no event, and only bit 0 carries the low-battery meaning; in the
        /// three-channel registrar, low battery is bit 1.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                args.DefineEquipEvent(0, "Разрядилась батарея питания").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Ошибка чтения/записи EEPROM");
                args.DefineEquipEvent(2, "Произошёл сброс даты, времени, всех значений счетчиков");
                args.DefineEquipEvent(3, "Неисправность часового кварца");
                args.DefineEquipEvent(6, "Ошибка направления течения жидкости");
                args.DefineEquipEvent(7, "Замкнут геркон");
            }
        }
    }
}
