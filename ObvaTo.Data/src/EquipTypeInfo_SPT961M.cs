/*
 * Describes one device type to the framework: its settings, measured values, archive tables, unit
 * choice and status-word events. The constructor registers every item by name or number, and the
 * override methods later look those items up in MeasureParams, MeasureChannels and MeasureSystems.
 * The names built in the constructor and the strings used in the overrides must therefore stay
 * identical. Setting responses pass through OnProcessEquipSettingResponses into EquipSettingsInfo,
 * which OnCheckEquipSettings then validates and GetTableFieldSettings reads to pick energy and
 * pressure units. Each archive table id selects its field layout in OnDefineTable, and current
 * Сост strings are turned into event bits by OnGetEquipGroupValues and given names by
 * OnGetEquipEvents.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Model description for the SPT961M meter: its device settings, per-system and per-channel
    /// measured values, hourly, daily and monthly archives, unit selection and status-word events.
    /// The constructor's definition order matters, because later steps look up items defined
    /// earlier by name or number.
    /// </summary>
    public sealed class EquipTypeInfo_SPT961M : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Params and event groups are looked up by name right after they are defined. Measure
        /// channels and systems must exist before OnGetEquipEvents runs, because it binds events to
        /// them with First.
        /// </summary>
        internal EquipTypeInfo_SPT961M(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two capability flags are combined with a bitwise OR into one Capability value.
            // This matches the rest of the constructor, which defines both current measured params
            // and hour, day and month archive tables.
            base.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            
            // Only one connection type is registered, ASDV. ConnectionTypeCaseEnum.All applies it
            // to every case that this enum value covers, so no per-case connection setup follows.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // One variable receives every DefineSettings result. It is read again only where a
            // setting needs more than its constructor arguments: the ReadOnly flag, the UnitCode1
            // list entries and the two Visible flags.
            EquipSettingParam param;
            // Version is read-only. The number in each EquipSettingParam is the device parameter
            // id that OnProcessEquipSettingResponses switches on, so changing one here means
            // changing it there too.
            param = DefineSettings(new EquipSettingParam(37105, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            param.ReadOnly = true;
            // SerialNumber, UnitCode4, UnitCode5 and the two structure settings use the overload
            // without a value type. Version, UnitCode2 and UnitCode3 pass String, and UnitCode1
            // passes List.
            param = DefineSettings(new EquipSettingParam(37002, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // The list keys are two-character codes. GetTableFieldSettings reads this same setting
            // to pick the energy and pressure units.
            param = DefineSettings(new EquipSettingParam(37620, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
            // In each key the first character picks the pressure unit (0 for МПа, 1 for кгс/см2)
            // and the second picks the heat unit (0, 1 or 2). GetTableFieldSettings decodes the
            // same split, so "12" gives МВт*ч together with кгс/см2.
            param.values.Add("00", "ГДж, МПа");
            param.values.Add("10", "ГДж, кгс/см2");
            // Keys 01 and 11 share the heat unit Гкал, so GetTableFieldSettings maps both to
            // GigaCalorie for thermal energy fields. They differ only in the pressure unit they
            // select.
            param.values.Add("01", "Гкал, МПа");
            param.values.Add("11", "Гкал, кгс/см2");
            // The 02 and 12 pair closes the list. Any other UnitCode1 text matches no case in
            // GetTableFieldSettings, and thermal energy and pressure fields then get no unit
            // choice.
            param.values.Add("02", "МВт*ч, МПа");
            param.values.Add("12", "МВт*ч, кгс/см2");
            // UnitCode2 and UnitCode3 are kept as text. Within this class they are only checked
            // for presence by OnCheckEquipSettings, and nothing reads their content.
            param = DefineSettings(new EquipSettingParam(75179, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));
            param = DefineSettings(new EquipSettingParam(75180, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));
            // Id 37018 is also given to the ContractTime measure param below.
            // OnProcessEquipSettingResponses parses this response as an integer into Units4 rather
            // than storing text under the UnitCode4 key.
            param = DefineSettings(new EquipSettingParam(37018, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час"));
            // Likewise, 37019 is shared with the ContractDay measure param. Its response is parsed
            // into Units5 as an integer.
            param = DefineSettings(new EquipSettingParam(37019, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день"));
            // The two archive-structure settings are hidden. Their responses are stored in
            // TempData rather than as visible settings.
            param = DefineSettings(new EquipSettingParam(37623, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива"));
            // Hidden from the visible settings. The response with id 37623 is kept as raw text in
            // TempData under StructDayArray.
            param.Visible = false;
            param = DefineSettings(new EquipSettingParam(37622, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива"));
            // The hour structure, id 37622, is handled the same way and stored in TempData under
            // StructHourArray. Nothing in this class reads either TempData entry back.
            param.Visible = false;

            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.PS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Each id array is indexed by number minus one. The per-system arrays hold 3 entries
            // and the per-channel arrays hold 6, matching the loop bounds below. Example: channel
            // 4 temperature uses paramId_T[3] = 37313.
            var paramId_Md = new int[] { 37553, 37554, 37555 };
            // paramId_Wd continues straight after paramId_Md, so the six per-system ids 37553 to
            // 37558 form one run. System 3 uses 37555 for dMп3 and 37558 for dWп3.
            var paramId_Wd = new int[] { 37556, 37557, 37558 };
            // Each per-channel array is a run of six consecutive ids, and channel n takes element
            // n - 1. So channel 1 temperature is 37310 and channel 6 temperature is 37315.
            var paramId_T = new int[] { 37310, 37311, 37312, 37313, 37314, 37315 };
            // The pressure ids 37298 to 37303 sit just below the temperature run. Channel 2
            // pressure, Рт2, gets 37299.
            var paramId_P = new int[] { 37298, 37299, 37300, 37301, 37302, 37303 };
            var paramId_M = new int[] { 37328, 37329, 37330, 37331, 37332, 37333 };
            var paramId_Vo = new int[] { 37340, 37341, 37342, 37343, 37344, 37345 };
            // The M, W and Vo runs are adjacent: 37328 to 37333, then 37334 to 37339, then 37340
            // to 37345. So channel 5 gets 37332 for mass, 37338 for energy and 37344 for volume.
            var paramId_W = new int[] { 37334, 37335, 37336, 37337, 37338, 37339 };
            // The G and F runs are separate blocks of six. Channel 6 gets 37321 for G6 and 37351
            // for F6.
            var paramId_G = new int[] { 37316, 37317, 37318, 37319, 37320, 37321 };
            var paramId_F = new int[] { 37346, 37347, 37348, 37349, 37350, 37351 };

            #region MeasureParams

            // общие параметры
            DefineMeasureParam(new MeasureParam("Time", 77515, CommonParamEnum.DateTime));
            // ContractTime and ContractDay reuse 37018 and 37019, the ids of the UnitCode4 and
            // UnitCode5 settings above. So each of these device values is registered both as a
            // setting and as a measured param.
            DefineMeasureParam(new MeasureParam("ContractTime", 37018, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 37019, CommonParamEnum.ContractDay));
            // OnDefineTable looks up Tхв, Pхв and Рб by these exact names, both for the combined
            // archive and for their own single-field archives. Renaming one here means changing
            // every lookup there.
            DefineMeasureParam(new MeasureParam("Tхв", 37077, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 37078, CommonParamEnum.PressureColdWater));
            // No table layout in this class references tхв.удал or Pхв.удал. They exist here only
            // as measured params.
            DefineMeasureParam(new MeasureParam("tхв.удал", 191550, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв.удал", 191551, CommonParamEnum.SetDataPressureColdWater));
            // tи is defined by group only, with no device parameter id. The archive tables still
            // reference it by name.
            DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam("Рб", 37076, CommonParamEnum.PressureBarometric));
            // Сост and ВыхК use different status-word formats. OnGetEquipGroupValues decodes only
            // Сост.
            DefineMeasureParam(new MeasureParam("Сост", 37631, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The group is attached to a param looked up by name, so it must come after that
            // param's DefineMeasureParam.
            DefineEquipEventGroup(MeasureParams["Сост"], new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam("ВыхК", 37633, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));

            // теплосистемы
            for (int systemNum = 1; systemNum <= 3; systemNum++)
            {
                // Systems are numbered 1 to 3. OnGetEquipEvents finds them by these numbers for
                // status bits 6 to 8, so bit 7 is bound to system 2.
                MeasureSystem system = new MeasureSystem(systemNum, $"Теплосистема {systemNum}");
                // The system is registered before its params, because the next two calls pass it
                // as their owner.
                DefineMeasureSystem(system);

                // System params are named with the system number appended, e.g. "dMп2".
                // OnDefineTable looks them up by those exact names.
                DefineMeasureParam(new MeasureParam(system, "dMп" + systemNum.ToString(), paramId_Md[systemNum - 1], CommonParamGroupEnum.WeightConsumed));
                DefineMeasureParam(new MeasureParam(system, "dWп" + systemNum.ToString(), paramId_Wd[systemNum - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
            }

            // измерительные каналы
            MeasureChannelGroup mcGroup = new MeasureChannelGroup();
            // The group is registered once, before the loop, and every channel created below
            // belongs to it.
            DefineMeasureChannelGroup(mcGroup);
            // Channel numbers 1 to 6 are the ones OnGetEquipEvents looks up for status bits 0 to
            // 5, and the suffixes OnDefineTable appends to field names such as Тт4.
            for (int channelNum = 1; channelNum <= 6; channelNum++)
            {
                // Every channel accepts the same set of scheme channel types.
                MeasureChannel mc = new MeasureChannel(mcGroup, channelNum, $"Канал {channelNum}", null,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV,
                    SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);

                // The channel is defined before its params, so each MeasureParam below can take it
                // as owner.
                DefineMeasureChannel(mc);

                // For channelNum = 3: Тт3 gets paramId_T[2] = 37312, Рт3 gets 37300, Mт3 gets
                // 37330, Wт3 gets 37336 and Voт3 gets 37342.
                DefineMeasureParam(new MeasureParam(mc, "Тт" + channelNum.ToString(), paramId_T[channelNum - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc, "Рт" + channelNum.ToString(), paramId_P[channelNum - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(mc, "Mт" + channelNum.ToString(), paramId_M[channelNum - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(mc, "Wт" + channelNum.ToString(), paramId_W[channelNum - 1], CommonParamEnum.ThermalEnergy));
                DefineMeasureParam(new MeasureParam(mc, "Voт" + channelNum.ToString(), paramId_Vo[channelNum - 1], CommonParamEnum.Volume));
                // dPт, Qoт and gт are defined without a device parameter id. They appear only as
                // archive fields in the combined table.
                DefineMeasureParam(new MeasureParam(mc, "dPт" + channelNum.ToString(), CommonParamEnum.DifferenceOfPressure));
                DefineMeasureParam(new MeasureParam(mc, "Qoт" + channelNum.ToString(), CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(mc, "gт" + channelNum.ToString(), CommonParamEnum.ExpenseWeight));
                // G and gт both map to ExpenseWeight, but only G carries a device id from
                // paramId_G. For channel 1 that id is 37316.
                DefineMeasureParam(new MeasureParam(mc, "G" + channelNum.ToString(), paramId_G[channelNum - 1], CommonParamEnum.ExpenseWeight));
                // F is mapped to both the volume and the weight flow common params.
                DefineMeasureParam(new MeasureParam(mc, "F" + channelNum.ToString(), paramId_F[channelNum - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
            }

            #endregion

            #region Tables

            // table holds the current hour table, so that the day and month definitions after it
            // can pass it as parent. table1 and table2 receive the results of those child
            // definitions.
            TableInfo table;
            TableInfo table1;
            TableInfo table2;

            // Each hour table is defined first, and its day and month tables take it as parent,
            // with capacities 960, 366 and 24 records. Only this first triple passes true.
            // OnDefineTable gives this triple the full multi-field layout.
            table = DefineTable(new TableInfo(37617, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 960));
            {
                // Day archive of the combined layout. It holds up to 366 records and has hour
                // table 37617 as its parent.
                table1 = DefineTable(new TableInfo(37618, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), table);
                // All three ids of this triple fall into the first case group of OnDefineTable. So
                // the day and month archives get exactly the same fields as the hour table.
                table2 = DefineTable(new TableInfo(37619, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), table);
            }
            // From here on, every table passes false instead of true. This triple, 37082 to 37084,
            // uses consecutive ids and carries Tхв alone after Time.
            table = DefineTable(new TableInfo(37082, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37083, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37084, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37085 to 37087 carry Pхв alone. As a pressure field it takes MPa or kgf/cm²,
            // depending on UnitCode1.
            table = DefineTable(new TableInfo(37085, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37086, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37087, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37088 to 37090 carry Рб alone, under the same pressure unit rule as Pхв.
            table = DefineTable(new TableInfo(37088, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37091 to 37093 carry Д1с alone: a plain Double with no measure param behind it.
            table = DefineTable(new TableInfo(37091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37092, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37093, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37094 to 37096 carry Д2с alone, which also has no measure param.
            table = DefineTable(new TableInfo(37094, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37095, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37096, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37097 to 37099 carry tи alone, added through DefineMakeTotal in hours. These
            // seven common triples use consecutive ids, unlike the per-channel triples below.
            table = DefineTable(new TableInfo(37097, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37098, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37099, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // For per-channel archives, the day id is the hour id plus 6 and the month id is the
            // hour id plus 12. Example: 37382 gives 37388 and 37394. OnDefineTable's case groups
            // rely on these exact triples.
            table = DefineTable(new TableInfo(37364, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                // None of the case groups in OnDefineTable lists the hour ids 37364 to 37369, or
                // their day and month ids 37370 to 37381. So the switch adds no fields for these
                // six triples.
                table1 = DefineTable(new TableInfo(37370, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37376, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37365, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37371, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37377, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37366, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37372, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37378, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37367, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37373, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37368, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37374, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37380, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37369, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37375, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37381, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37382, 37388 and 37394 carry Тт1. The next five hour ids, up to 37387, carry Тт2
            // to Тт6 in order.
            table = DefineTable(new TableInfo(37382, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37388, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37394, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37383, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37389, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37395, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37384, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37390, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37396, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37385, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37391, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37397, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37386, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37392, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37398, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37387, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37393, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37399, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37400 to 37405 carry Рт1 to Рт6, with day ids from 37406 and month ids from
            // 37412. All six are pressure fields.
            table = DefineTable(new TableInfo(37400, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37406, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37401, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37407, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37402, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37408, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37403, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37404, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37416, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37405, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37417, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37418 to 37423 carry the six channel mass totals. OnDefineTable names each
            // field with a Cyrillic Мт but looks it up under the Latin Mт key.
            table = DefineTable(new TableInfo(37418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37428, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37436 to 37441 carry Wт1 to Wт6. These thermal energy totals take their
            // unit from the second character of UnitCode1.
            table = DefineTable(new TableInfo(37436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37448, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37443, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37449, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37444, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37440, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37446, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37441, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37447, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37454 to 37459 carry Voт1 to Voт6, volume totals in cubic meters.
            table = DefineTable(new TableInfo(37454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37460, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37461, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37456, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37462, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37469, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37470, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37471, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37472 to 37477 carry toт1 to toт6, hour totals with no measure param behind
            // them.
            table = DefineTable(new TableInfo(37472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37478, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37484, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37473, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37479, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37474, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37480, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37475, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37481, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37476, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37482, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37477, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37483, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37489, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37490 to 37495 carry Д1т1 to Д1т6, one plain Double field per channel.
            table = DefineTable(new TableInfo(37490, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37496, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37502, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37497, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37503, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37498, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37504, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37494, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37500, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37506, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37495, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37501, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37507, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Hour ids 37508 to 37513 carry Д2т1 to Д2т6. This is the last per-channel block, and
            // its month ids end at 37525.
            table = DefineTable(new TableInfo(37508, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37514, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37520, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37509, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37515, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37521, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37510, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37516, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37522, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37517, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37523, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37512, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37518, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37524, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37513, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37519, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37525, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // For per-system archives, the step is 3 instead of 6. Example: 37559 gives 37562 and
            // 37565.
            table = DefineTable(new TableInfo(37559, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                // Day id 37562 is 37559 + 3, with 37559 as parent. All three archives carry dMп1.
                table1 = DefineTable(new TableInfo(37562, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37565, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Id 37560 is the system 2 mass, dMп2. Its day id is 37563 and its month id 37566.
            table = DefineTable(new TableInfo(37560, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37563, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37566, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37561, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37564, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37567, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // Ids 37568 to 37570 carry dWп1 to dWп3, the per-system thermal energy totals, again
            // with a step of 3.
            table = DefineTable(new TableInfo(37568, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37571, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37574, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            table = DefineTable(new TableInfo(37569, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37572, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37575, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }
            // The last triple, 37570, 37573 and 37576, carries dWп3. The no-field list in
            // OnDefineTable starts again at 37577.
            table = DefineTable(new TableInfo(37570, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 960));
            {
                table1 = DefineTable(new TableInfo(37573, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366), table);
                table2 = DefineTable(new TableInfo(37576, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24), table);
            }

            #endregion

            // Version and serial number are read with the SpData3 algorithm at the listed
            // positions.
            VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            VersionPositions = new int[] { 0xFF, 0x0 };
            SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            SerialNumberPositions = new int[] { 0xFF, 0x02 };
        }

        /// <summary>
        /// Failures are OR-ed into one result, and every failed check sets the same NoSettings
        /// flag. The caller cannot tell which check failed. The checks are: any of the five unit
        /// codes missing, a contract hour outside 0–23, or a contract day outside 1–28.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // If every check passes, the starting Ok value is returned unchanged.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // Only null is tested here, so an empty or unknown code passes. An unknown UnitCode1
            // later makes GetTableFieldSettings return null for unit-group fields.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null ||
                equipSettings["UnitCode4"] == null || equipSettings["UnitCode5"] == null)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Example: 24 fails, while 23 and 0 pass. This test reads equipSettings by the integer
            // index 4, not by the named UnitCode4 key checked above.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Example: 0 and 29 fail, while 1 and 28 pass.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }
            return result;
        }

        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // When settings are absent or no table param is given, the result is Empty.
            if (equipSettingsInfo != null && tableParamInfo.HasValue)
            {
                // Value is read only after HasValue has been confirmed, because reading Value of
                // an empty Nullable throws InvalidOperationException.
                int pid = (tableParamInfo.Value).Id;
                // Only table params 37100 to 37104 inclusive get a non-empty span. Every other
                // param returns Empty.
                if (pid >= 37100 && pid <= 37104)
                {
                    // All five ids get the same span. Beyond the non-null check, the contents of
                    // the settings do not affect it.
                    return ArchiveTimeSpan.FromTimes(0, 0, 1);
                }
            }
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Each response is parsed, and only its first value is used. Ids not listed in the switch
        /// are silently ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Responses are handled in list order. If two share a ParamId, the later value
            // overwrites the earlier one, because each case simply assigns.
            foreach (var req in responses)
            {
                // Each response is parsed before its ParamId is examined, so even ids that the
                // switch ignores still go through ResponseData.Parse.
                ResponseData rd = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 37105:
                        // The Version text is stored under the same key the constructor defined,
                        // so it shows up as the value of the Version setting.
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    case 37002:
                        // The serial number and archive structures go to TempData, not to the
                        // settings values checked in OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    case 37620:
                        // The raw UnitCode1 text is stored unchanged. GetTableFieldSettings later
                        // matches it against the six two-character keys, for example "01".
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    case 75179:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0];
                        break;
                    case 75180:
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0];
                        break;
                    case 37018:
                        // int.Parse throws on non-integer text. That exception leaves the rest of
                        // the responses unprocessed.
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(rd.Values[0]);
                        break;
                    case 37019:
                        // Example: the text "15" becomes 15, while text such as "15.0" makes
                        // int.Parse throw a FormatException.
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(rd.Values[0]);
                        break;
                    case 37623:
                        // Both structure responses keep only the first value, unparsed, as raw
                        // text.
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = rd.Values[0];
                        break;
                    case 37622:
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Field layout is chosen by the table's parameter id. Every archive starts with a Time
        /// field. DefineMakeTotal is used for accumulated quantities, and Fields.Add for
        /// instantaneous ones.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            #region DefineTable

            // Each case group lists the hour, day and month ids of one constructor triple, so all
            // three archives of a triple get the same fields in the same order.
            int id = args.Table.ParamId;
            switch (id)
            {
                case 37617:
                case 37618:
                case 37619:
                    {
                        // Time is always the first field and is typed as DateTime. Every field
                        // after it is a Double.
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        // The combined archive carries the common fields, then per-channel blocks
                        // for channels 1 to 6.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tхв"], "Tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Д1с", TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Д2с", TableFieldDataType.Double));
                        // Each pass adds eleven fields, and the first three passes add two system
                        // totals each. That gives 66 + 6 = 72 fields after the seven common ones,
                        // 79 in all.
                        for (int channel = 1; channel <= 6; channel++)
                        {
                            // toт has no measure param. The field is built only from its name,
                            // unit and data type, so no MeasureParams lookup is needed.
                            args.DefineMakeTotal(new TableFieldInfo("toт" + channel.ToString(), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // This field's dPт prefix is what makes GetTableFieldSettings choose
                            // the smaller pressure unit. Renaming the field would change the unit
                            // it is shown in.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["dPт" + channel.ToString()], "dPт" + channel.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            // Qoт and gт are flow values, added as instantaneous fields in m³/h
                            // and t/h rather than through DefineMakeTotal.
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Qoт" + channel.ToString()], "Qoт" + channel.ToString(), MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["gт" + channel.ToString()], "gт" + channel.ToString(), MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + channel.ToString()], "Тт" + channel.ToString(), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo(MeasureParams["Рт" + channel.ToString()], "Рт" + channel.ToString(), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("Д1т" + channel.ToString(), TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("Д2т" + channel.ToString(), TableFieldDataType.Double));
                            // The field name starts with Cyrillic "Мт", while the param key starts
                            // with Latin "Mт". Lookups in MeasureParams must use the Latin key.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + channel.ToString()], "Мт" + channel.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                            // Wт is grouped under ThermalEnergy, so its unit follows the second
                            // character of UnitCode1. For "11" that unit is Gcal.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт" + channel.ToString()], "Wт" + channel.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт" + channel.ToString()], "Voт" + channel.ToString(), MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));

                            // System totals exist only for systems 1 to 3. They are emitted inside
                            // the channel loop, so system n's fields follow channel n's block.
                            if (channel <= 3)
                            {
                                // Example for channel 2: dMп2 and dWп2 come right after Voт2.
                                // Channels 4 to 6 get no system fields.
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп" + channel.ToString()], "dMп" + channel.ToString(), MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп" + channel.ToString()], "dWп" + channel.ToString(), MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                            }
                        }
                        break;
                    }
                // Tхв archive. The field is declared with the fixed unit Celsius rather than with
                // a unit group.
                case 37082:
                case 37083:
                case 37084:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tхв"], "Tхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Pхв archive, declared with the Pressure unit group. With UnitCode1 "10" it is
                // shown in kgf/cm², and with "00" in MPa.
                case 37085:
                case 37086:
                case 37087:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рб archive. It is in the same Pressure group as Pхв, so both follow the first
                // character of UnitCode1.
                case 37088:
                case 37089:
                case 37090:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Д1с archive: Time plus one Double with neither a measure param nor a unit.
                case 37091:
                case 37092:
                case 37093:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1с", TableFieldDataType.Double));
                        break;
                    }
                // Д2с archive, built the same way as the Д1с archive.
                case 37094:
                case 37095:
                case 37096:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2с", TableFieldDataType.Double));
                        break;
                    }
                // tи archive. Unlike the archives above, its value field goes through
                // DefineMakeTotal, as it does in the combined layout.
                case 37097:
                case 37098:
                case 37099:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // Channel 1 temperature archive. The per-channel temperature cases run from 37382
                // to 37387 for channels 1 to 6, each with its day and month ids 6 and 12 higher.
                case 37382:
                case 37388:
                case 37394:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт1"], "Тт1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Channel 2 temperature: hour 37383, day 37389, month 37395, for the Тт2 param
                // defined with id 37311.
                case 37383:
                case 37389:
                case 37395:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт2"], "Тт2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Channel 3 temperature archive, for the Тт3 param defined with id 37312.
                case 37384:
                case 37390:
                case 37396:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт3"], "Тт3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Channel 4 temperature archive, for the Тт4 param defined with id 37313.
                case 37385:
                case 37391:
                case 37397:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт4"], "Тт4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Channel 5 temperature archive, for the Тт5 param defined with id 37314.
                case 37386:
                case 37392:
                case 37398:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт5"], "Тт5", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Channel 6 temperature archive, for Тт6 with id 37315. This closes the
                // temperature block.
                case 37387:
                case 37393:
                case 37399:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт6"], "Тт6", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        break;
                    }
                // Pressure archives start at 37400. Each Рт field uses the Pressure group, and
                // because its name lacks the dPт prefix it gets MPa or kgf/cm².
                case 37400:
                case 37406:
                case 37412:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт1"], "Рт1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рт2 archive, for the param defined with id 37299.
                case 37401:
                case 37407:
                case 37413:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт2"], "Рт2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рт3 archive, for the param defined with id 37300.
                case 37402:
                case 37408:
                case 37414:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт3"], "Рт3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рт4 archive, for the param defined with id 37301.
                case 37403:
                case 37409:
                case 37415:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт4"], "Рт4", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рт5 archive, for the param defined with id 37302.
                case 37404:
                case 37410:
                case 37416:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт5"], "Рт5", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Рт6 archive, for the param defined with id 37303. This closes the pressure
                // block.
                case 37405:
                case 37411:
                case 37417:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Рт6"], "Рт6", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        break;
                    }
                // Mass totals start at 37418, in tons. The field name and the param key follow the
                // same Мт and Mт pairing as in the combined layout.
                case 37418:
                case 37424:
                case 37430:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт1"], "Мт1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Channel 2 mass total, for the param defined with id 37329.
                case 37419:
                case 37425:
                case 37431:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт2"], "Мт2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Channel 3 mass total, for the param defined with id 37330.
                case 37420:
                case 37426:
                case 37432:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт3"], "Мт3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Channel 4 mass total, for the param defined with id 37331.
                case 37421:
                case 37427:
                case 37433:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт4"], "Мт4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Channel 5 mass total, for the param defined with id 37332.
                case 37422:
                case 37428:
                case 37434:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт5"], "Мт5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Channel 6 mass total, for the param defined with id 37333.
                case 37423:
                case 37429:
                case 37435:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт6"], "Мт6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // Thermal energy totals start at 37436. Wт1 comes from param id 37334, and its
                // unit is taken from UnitCode1: for example, "02" gives MWh.
                case 37436:
                case 37442:
                case 37448:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт1"], "Wт1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Wт2 total, for param id 37335. Its unit depends on UnitCode1 in the same way as
                // Wт1.
                case 37437:
                case 37443:
                case 37449:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт2"], "Wт2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Wт3 total, for param id 37336.
                case 37438:
                case 37444:
                case 37450:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт3"], "Wт3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Wт4 total, for param id 37337.
                case 37439:
                case 37445:
                case 37451:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт4"], "Wт4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Wт5 total, for param id 37338.
                case 37440:
                case 37446:
                case 37452:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт5"], "Wт5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Wт6 total, for param id 37339. This closes the energy block.
                case 37441:
                case 37447:
                case 37453:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт6"], "Wт6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // Volume totals start at 37454, in cubic meters. Voт1 comes from param id 37340.
                case 37454:
                case 37460:
                case 37466:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт1"], "Voт1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // Voт2 total, for param id 37341.
                case 37455:
                case 37461:
                case 37467:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт2"], "Voт2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // Voт3 total, for param id 37342.
                case 37456:
                case 37462:
                case 37468:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт3"], "Voт3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // Voт4 total, for param id 37343.
                case 37457:
                case 37463:
                case 37469:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт4"], "Voт4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // Voт5 total, for param id 37344.
                case 37458:
                case 37464:
                case 37470:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт5"], "Voт5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // Voт6 total, for param id 37345. This closes the volume block.
                case 37459:
                case 37465:
                case 37471:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Voт6"], "Voт6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        break;
                    }
                // toт totals start at 37472. They are name-only fields in hours with no
                // MeasureParams lookup, so no param has to exist for them in the constructor.
                case 37472:
                case 37478:
                case 37484:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // toт2 total: hour 37473, day 37479, month 37485.
                case 37473:
                case 37479:
                case 37485:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // toт3 total: hour 37474, day 37480, month 37486.
                case 37474:
                case 37480:
                case 37486:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // toт4 total: hour 37475, day 37481, month 37487.
                case 37475:
                case 37481:
                case 37487:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // toт5 total: hour 37476, day 37482, month 37488.
                case 37476:
                case 37482:
                case 37488:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // toт6 total: hour 37477, day 37483, month 37489.
                case 37477:
                case 37483:
                case 37489:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo("toт6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        break;
                    }
                // Д1т archives start at 37490. Each is a name-only Double field with no unit and
                // no MeasureParams lookup.
                case 37490:
                case 37496:
                case 37502:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т1", TableFieldDataType.Double));
                        break;
                    }
                // Д1т2 archive: hour 37491, day 37497, month 37503.
                case 37491:
                case 37497:
                case 37503:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т2", TableFieldDataType.Double));
                        break;
                    }
                // Д1т3 archive: hour 37492, day 37498, month 37504.
                case 37492:
                case 37498:
                case 37504:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т3", TableFieldDataType.Double));
                        break;
                    }
                // Д1т4 archive: hour 37493, day 37499, month 37505.
                case 37493:
                case 37499:
                case 37505:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т4", TableFieldDataType.Double));
                        break;
                    }
                // Д1т5 archive: hour 37494, day 37500, month 37506.
                case 37494:
                case 37500:
                case 37506:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т5", TableFieldDataType.Double));
                        break;
                    }
                // Д1т6 archive: hour 37495, day 37501, month 37507.
                case 37495:
                case 37501:
                case 37507:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д1т6", TableFieldDataType.Double));
                        break;
                    }
                // Д2т archives start at 37508. This is the last per-channel block, and its month
                // ids end at 37525.
                case 37508:
                case 37514:
                case 37520:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т1", TableFieldDataType.Double));
                        break;
                    }
                // Д2т2 archive: hour 37509, day 37515, month 37521.
                case 37509:
                case 37515:
                case 37521:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т2", TableFieldDataType.Double));
                        break;
                    }
                // Д2т3 archive: hour 37510, day 37516, month 37522.
                case 37510:
                case 37516:
                case 37522:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т3", TableFieldDataType.Double));
                        break;
                    }
                // Д2т4 archive: hour 37511, day 37517, month 37523.
                case 37511:
                case 37517:
                case 37523:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т4", TableFieldDataType.Double));
                        break;
                    }
                // Д2т5 archive: hour 37512, day 37518, month 37524.
                case 37512:
                case 37518:
                case 37524:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т5", TableFieldDataType.Double));
                        break;
                    }
                // Д2т6 archive: hour 37513, day 37519, month 37525.
                case 37513:
                case 37519:
                case 37525:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.Fields.Add(new TableFieldInfo("Д2т6", TableFieldDataType.Double));
                        break;
                    }
                // System archives step by 3: 37559, 37562 and 37565 carry dMп1, the total for
                // param id 37553.
                case 37559:
                case 37562:
                case 37565:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп1"], "dMп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // dMп2 total, for param id 37554.
                case 37560:
                case 37563:
                case 37566:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп2"], "dMп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // dMп3 total, for param id 37555.
                case 37561:
                case 37564:
                case 37567:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dMп3"], "dMп3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        break;
                    }
                // dWп1 comes from param id 37556. It is a ThermalEnergy total, so its unit comes
                // from UnitCode1.
                case 37568:
                case 37571:
                case 37574:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп1"], "dWп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // dWп2 total, for param id 37557.
                case 37569:
                case 37572:
                case 37575:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп2"], "dWп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // dWп3 total, for param id 37558.
                case 37570:
                case 37573:
                case 37576:
                    {
                        args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(System.DateTime))));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["dWп3"], "dWп3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        break;
                    }
                // These ids create no fields.
                case 37526:
                // These ids end up exactly like an id listed in no case: the switch adds nothing.
                // None of them is a table id defined in the constructor.
                case 37527:
                case 37528:
                case 37529:
                case 37530:
                case 37531:
                case 37532:
                case 37533:
                case 37534:
                case 37535:
                case 37536:
                case 37537:
                case 37538:
                case 37539:
                case 37540:
                case 37541:
                case 37542:
                case 37543:
                case 37544:
                case 37545:
                case 37546:
                case 37547:
                case 37548:
                case 37549:
                case 37550:
                case 37551:
                case 37552:
                // Ids 37553 to 37558 in this list are the same numbers the constructor gives the
                // dMп and dWп measure params. As table ids they produce no fields.
                case 37553:
                case 37554:
                case 37555:
                case 37556:
                case 37557:
                case 37558:
                // The list starts again at 37577, right after the last system month id 37576, and
                // runs to 37616, just below the combined hour id 37617.
                case 37577:
                case 37578:
                case 37579:
                case 37580:
                case 37581:
                case 37582:
                case 37583:
                case 37584:
                case 37585:
                case 37586:
                case 37587:
                case 37588:
                case 37589:
                case 37590:
                case 37591:
                case 37592:
                case 37593:
                case 37594:
                case 37595:
                case 37596:
                case 37597:
                case 37598:
                case 37599:
                case 37600:
                case 37601:
                case 37602:
                case 37603:
                case 37604:
                case 37605:
                case 37606:
                case 37607:
                case 37608:
                case 37609:
                case 37610:
                case 37611:
                case 37612:
                case 37613:
                case 37614:
                case 37615:
                case 37616:
                    break;
            }
            #endregion
        }

        /// <summary>
        /// Unit choice is made only for fields that have a unit group: thermal energy and pressure.
        /// Any other field, or an unrecognised UnitCode1 value, returns null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Both null checks come first, so that reading MeasureUnitGroup.Type below cannot fail
            // on a missing object.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // Here the second character decides: 0 gives GJ, 1 gives Gcal and 2 gives MWh.
                    // The first character is ignored. A null UnitCode1 matches no case and falls
                    // through to the final null.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            // Example: UnitCode1 "10" lands here and gives GJ, even though its
                            // pressure unit is kgf/cm².
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case "01":
                        case "11":
                            // Example: both "01" and "11" give Gcal for every thermal energy
                            // field, including Wт, dWп and the combined layout's totals.
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "02":
                        case "12":
                            // Example: "02" and "12" give MWh. These are the highest heat codes
                            // the list in the constructor offers.
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // Here the first character decides: 0 gives the MPa family and 1 gives the
                    // kgf/cm² family. The second character is ignored.
                    switch (equipSettings["UnitCode1"])
                    {
                        // мпа
                        case "00":
                        case "01":
                        case "02":
                            // Fields named dPт use the smaller unit of the same family: kPa
                            // instead of MPa, and kgf/m² instead of kgf/cm².
                            if (!tableField.Name.StartsWith("dPт"))
                            {
                                return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                            }
                            else
                            {
                                return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                            }
                        // кгс/см2
                        case "10":
                        case "11":
                        case "12":
                            if (!tableField.Name.StartsWith("dPт"))
                            {
                                // Example: UnitCode1 "11" with field Рт2 gives kgf/cm², while
                                // field dPт2 with the same code gives kgf/m².
                                return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                            }
                            else
                            {
                                return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                            }
                    }
                }
            }
            
            // Reached for fields without a unit group, for unit groups other than ThermalEnergy
            // and Pressure, and for any UnitCode1 outside the six keys.
            return null;
        }

        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current values are decoded. Archive values and non-string values return null.
            if (isCurrentValue)
            {
                // The as cast gives null for a non-string value instead of throwing, and the next
                // check then rejects that null.
                string bitString = val as string;
                // An empty string is rejected too, so an empty status yields null rather than an
                // empty bit group.
                if (bitString != null && bitString.Length > 0)
                {
                    // Only the Сост group is decoded, so ВыхК values return null here.
                    if(equipEventGroup.Name == "Сост")
                    {
                        // Every character must be a digit 0 to 4, or nothing is returned.
                        if (bitString.All(c => c == '0' || c == '1' || c == '2' || c == '3' || c == '4'))
                        {
                            // The digit check covers the whole string, so a '5' at position 12
                            // still gives null, even though the loop never reads past position 9.
                            BitNumberArray bna = new BitNumberArray();
                            // Only the first 10 positions are read, one per event bit 0–9. A
                            // position raises its bit only when it holds '2' or '4'. Example:
                            // "0200400000" sets bits 1 and 4.
                            for (int i = 0; i < 10 && i < bitString.Length; i++)
                            {
                                // Example: "44" is shorter than 10, so the loop stops after two
                                // positions and sets bits 0 and 1. "13" sets no bit but still
                                // returns a group.
                                if (bitString[i] == '2' || bitString[i] == '4')
                                {
                                    bna[i] = true;
                                }
                            }
                            // Bit i corresponds to event number i defined for Сост in
                            // OnGetEquipEvents. For example, a '2' at position 7 sets the bit
                            // defined there for system 2.
                            return new EquipEventBitNumberGroup(equipEventGroup, bna);
                        }
                    }
                }
            }
            return null;
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Bits 0–5 map to channels 1–6, bits 6–8 map to systems 1–3, and bit 9 has no bound
            // channel or system. First throws if that channel or system number was not defined in
            // the constructor.
            if (args.EquipEventGroup.Name == "Сост")
            {
                // Each channel event is defined and given its meaning in one chained call, and the
                // channel is resolved by number at that moment.
                args.DefineEquipEvent(0, "Нештатная ситуация(ии) в трубопроводе 1").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 1));
                args.DefineEquipEvent(1, "Нештатная ситуация(ии) в трубопроводе 2").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 2));
                args.DefineEquipEvent(2, "Нештатная ситуация(ии) в трубопроводе 3").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 3));
                // Example: a Сост string with '4' at position 3 sets bit 3, which is defined here
                // as a channel failure bound to channel 4.
                args.DefineEquipEvent(3, "Нештатная ситуация(ии) в трубопроводе 4").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 4));
                args.DefineEquipEvent(4, "Нештатная ситуация(ии) в трубопроводе 5").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 5));
                args.DefineEquipEvent(5, "Нештатная ситуация(ии) в трубопроводе 6").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                    MeasureChannels.First(c => c.Number == 6));

                // Example: a '2' at position 6 of the Сост string raises bit 6, which is reported
                // as a failure of system 1.
                args.DefineEquipEvent(6, "Нештатная ситуация(ии) в магистрали 1").DefineMeaning(CommonEventTypeEnum.Failure_System,
                    MeasureSystems.First(c => c.Number == 1));
                args.DefineEquipEvent(7, "Нештатная ситуация(ии) в магистрали 2").DefineMeaning(CommonEventTypeEnum.Failure_System,
                    MeasureSystems.First(c => c.Number == 2));
                args.DefineEquipEvent(8, "Нештатная ситуация(ии) в магистрали 3").DefineMeaning(CommonEventTypeEnum.Failure_System,
                    MeasureSystems.First(c => c.Number == 3));

                // Bit 9 is defined without DefineMeaning, so it carries only its text, with no
                // channel, no system and no common event type.
                args.DefineEquipEvent(9, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name == "ВыхК")
            {
                // ВыхК defines only bit 0.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
        }
    }
}
