/*
 * Describes one heat-meter equipment type to the shared framework. The constructor registers, in a
 * fixed order, its settings, common and per-system measure parameters, twelve measure channels,
 * four status-word event groups, and 181 hour archive tables, each with a day and a month child.
 * OnDefineTable then gives every table its fields, looking up the parameters by the names the
 * constructor built, so a renamed parameter must be renamed in both places. Device replies are
 * stored by OnProcessEquipSettingResponses, checked by OnCheckEquipSettings, and read back by
 * GetTableFieldSettings (units from UnitCode1) and OnMakePresentEquipSettingsChanged (rollover
 * limits from UnitCode2 and UnitCode3). OnGetEquipEvents declares the events of each status-word
 * group and OnGetEquipGroupValues turns a current status string into set bits for them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Описатель типа оборудования "СПТ962"
    /// </summary>
    public sealed class EquipTypeInfo_SPT962 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        internal EquipTypeInfo_SPT962(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The capability is a flag combination, so this type declares both current-parameter
            // reading and archive reading; both kinds of data are defined further down in this
            // constructor.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // One connection type, ASDV, is registered, paired with the All case value, which is
            // the only case this constructor sets.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            //
            // Настройки

            DefineSettings(new EquipSettingParam(80553, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)) // Версия программного обеспечения прибора
                .ReadOnly = true;
            // This setting passes no value type, unlike the version and unit-resolution settings,
            // so it takes whatever default the EquipSettingParam constructor applies. The reply to
            // its id 79069 is written into TempData under "SerialNumber" by
            // OnProcessEquipSettingResponses, not into the settings collection.
            DefineSettings(new EquipSettingParam(79069, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")); // Заводской номер прибора
            // The returned setting is kept in a local because, being a List type, it needs its
            // allowed values filled in below. Its id 80554 is the one
            // OnProcessEquipSettingResponses matches to store the raw reply as "UnitCode1".
            EquipSettingParam unitCode1Setting = DefineSettings(new EquipSettingParam(80554, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));   // Единицы измерения тепла и давления
            // The keys are two-digit codes that GetTableFieldSettings decodes digit by digit, so
            // adding a key here also needs a matching case there.
            unitCode1Setting.values.Add("00", "ГДж, МПа");
            // Traced through GetTableFieldSettings, "10" has first digit 1 and second digit 0, so
            // pressure fields get kgf/cm2 and energy fields get GJ, which is what this display
            // text says.
            unitCode1Setting.values.Add("10", "ГДж, кгс/см2");
            // "01" is the mirror of "10": first digit 0 gives MPa for pressure and second digit 1
            // gives Gcal for energy.
            unitCode1Setting.values.Add("01", "Гкал, МПа");
            unitCode1Setting.values.Add("11", "Гкал, кгс/см2");
            // Second digit 2 is the only code that selects MWh; with first digit 0 the pressure
            // unit stays MPa.
            unitCode1Setting.values.Add("02", "МВт*ч, МПа");
            // "12" is the last key; any reply outside these six keys falls through both switches
            // in GetTableFieldSettings and leaves unit-group fields with a null result.
            unitCode1Setting.values.Add("12", "МВт*ч, кгс/см2");
            // The mass resolution is kept as a String and only later converted to a number in
            // OnMakePresentEquipSettingsChanged, where it becomes equipFlowFactor and scales the
            // rollover limit of mass delta fields.
            DefineSettings(new EquipSettingParam(80555, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Дискретность показаний прибора по массе теплоносителя", EquipSettingParamValueTypeEnum.String));         // Дискретность показаний прибора по массе теплоносителя
            // Same handling as UnitCode2, but this value becomes equipThermalFactor and scales the
            // rollover limit of energy delta fields.
            DefineSettings(new EquipSettingParam(80556, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Дискретность показаний прибора по тепловой энергии", EquipSettingParamValueTypeEnum.String));    // Дискретность показаний прибора по тепловой энергии
            // Id 79085 is also given to the "ContractTime" measure parameter below, so the setting
            // and the measure parameter share one device parameter. The reply to this id is stored
            // as an integer in Units4 and OnCheckEquipSettings requires index 4 to lie between 0
            // and 23.
            DefineSettings(new EquipSettingParam(79085, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Контрактный час"));                       // Контрактный час (час начала расчетных суток)
            // Id 79086 is shared with the "ContractDay" measure parameter. Its reply is parsed
            // into Units5, and OnCheckEquipSettings requires index 5 to lie between 1 and 28.
            DefineSettings(new EquipSettingParam(79086, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Контрактный день"));                      // Контрактное число месяца (число начала расчетного месяца)

            // Unlike the other settings this one uses the Equip purpose instead of All, and it is
            // read-only. The same id 121626 is also the "КС" measure parameter with the
            // CrcSettings common value.
            DefineSettings(new EquipSettingParam(121626, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы данных")) // Контрольная сумма базы данных
                .ReadOnly = true;

            // Hidden from display; OnProcessEquipSettingResponses places its reply into
            // TempData["StructDayArray"] rather than into the settings collection.
            DefineSettings(new EquipSettingParam(80557, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива"))     // Структура суточного архива
                .Visible = false;
            // Hidden like the day structure; its reply goes into TempData["StructHourArray"].
            DefineSettings(new EquipSettingParam(80558, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива"))     // Структура часового архива
                .Visible = false;

            //
            // Характеристики узла учета

            SchemeSystemType = SchemeSystemTypeEnum.SO | // ЦО
                SchemeSystemTypeEnum.GVS | // ГВС
                SchemeSystemTypeEnum.HVS | // ХВС
                SchemeSystemTypeEnum.PS | // ПС
                SchemeSystemTypeEnum.Refill | // Подпитка
                SchemeSystemTypeEnum.SV | // СВ
                SchemeSystemTypeEnum.STV;  // ЛТВ

            // 
            // Параметры измерений

            int[] C_MP_Ids = new[] { 79550, 79712, 79805, 79898, 79991, 80084 }; // Масса по потребителям
            // Six energy ids, one per heat system, read as C_WP_Ids[TH - 1]; the entry at index 0
            // belongs to system 1.
            int[] C_WP_Ids = new[] { 79553, 79713, 79806, 79899, 79992, 80085 }; // Энергия по потребителям

            // Twelve ids, one per channel, read as C_TT_Ids[N - 1]. From index 6 on they do not
            // ascend, so an entry's position, not its value, decides which channel gets it: 80281
            // at index 6 goes to channel 7. Sorting the array would move ids between channels.
            int[] C_TT_Ids = new[] { 79307, 79664, 79757, 79850, 79943, 80036, 80281, 80205, 80129, 80357, 80433, 80509 }; // Температура
            // Pressure ids per channel, indexed like the temperature ids; index 0, 79295, becomes
            // parameter "Pт01".
            int[] C_PT_Ids = new[] { 79295, 79662, 79755, 79848, 79941, 80034, 80279, 80203, 80127, 80355, 80431, 80507 }; // Давление
            // Mass ids per channel; index 11, 80512, becomes "Mт12", the name OnDefineTable uses
            // for the mass table and the mass delta table of channel 12.
            int[] C_MT_Ids = new[] { 79325, 79667, 79760, 79853, 79946, 80039, 80284, 80208, 80132, 80360, 80436, 80512 }; // Масса
            // Energy ids per channel, in the same channel order as the other per-channel arrays;
            // each becomes a "Wт" parameter that OnDefineTable uses for both a total and a delta
            // field.
            int[] C_WT_Ids = new[] { 79331, 79668, 79761, 79854, 79947, 80040, 80285, 80209, 80133, 80361, 80437, 80513 }; // Энергия
            // Volume ids per channel; each becomes a "Vот" parameter, from which OnDefineTable
            // also derives the "Vоит" delta fields.
            int[] C_VT_Ids = new[] { 79337, 79669, 79762, 79855, 79948, 80041, 80286, 80210, 80134, 80362, 80438, 80514 }; // Объем
            // Flow ids per channel, used for the "Q" parameters, whose names carry an unpadded
            // channel number.
            int[] C_Q__Ids = new[] { 79313, 79665, 79758, 79851, 79944, 80037, 80282, 80206, 80130, 80358, 80434, 80510 }; // Расход

            // Volumetric-flow ids per channel, used for the "F" parameters, which also carry an
            // unpadded channel number.
            int[] C_F__Ids = new[] { 79343, 79670, 79763, 79856, 79949, 80042, 80287, 80211, 80135, 80363, 80439, 80515 }; // Объемный расход

            // Общие параметры
            DefineMeasureParam(new MeasureParam("Time", 80627, CommonParamEnum.DateTime));
            // Shares id 79085 with the UnitCode4 setting, so the contract hour exists both as a
            // setting and as a measured value.
            DefineMeasureParam(new MeasureParam("ContractTime", 79085, CommonParamEnum.ContractTime));
            // Shares id 79086 with the UnitCode5 setting.
            DefineMeasureParam(new MeasureParam("ContractDay", 79086, CommonParamEnum.ContractDay));
            // Shares id 121626 with the CrcSettings setting.
            DefineMeasureParam(new MeasureParam("КС", 121626, CommonParamEnum.CrcSettings));

            // Defined with a common parameter group and no device id, and flagged through
            // SetIsNoDefault. OnDefineTable reads it by the name "tи" for the combined tables and
            // for the tables with ids 79057 to 79059.
            DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork)
                .SetIsNoDefault());
            // Also defined without a device id. The combined tables link their "tэп" field to it
            // through MeasureParams, while the tables with ids 96645 to 96647 add a plain "tэп"
            // field with no parameter link.
            DefineMeasureParam(new MeasureParam("tэп", CommonParamEnum.TimeIdlePowerLack));
            // The cold-water temperature. It is the only field, after Time, of the tables with ids
            // 79042 to 79044, and it also appears in the combined tables.
            DefineMeasureParam(new MeasureParam("Тхв", 79037, CommonParamEnum.TemperatureColdWater));
            // The cold-water pressure. Its table fields use the Pressure unit group, so their unit
            // follows the first digit of UnitCode1.
            DefineMeasureParam(new MeasureParam("Рхв", 79038, CommonParamEnum.PressureColdWater));
            // Defined with the SetData common value for cold-water temperature, beside the
            // measured "Тхв" above, with a separate device id.
            DefineMeasureParam(new MeasureParam("tхв.удал", 191556, CommonParamEnum.SetDataTemperatureColdWater));
            // The SetData counterpart of "Рхв", with its own device id.
            DefineMeasureParam(new MeasureParam("Pхв.удал", 191557, CommonParamEnum.SetDataPressureColdWater));
            // The barometric pressure, with the Pressure unit group in every table field that uses
            // it.
            DefineMeasureParam(new MeasureParam("Рб", 79036, CommonParamEnum.PressureBarometric));
            // The outside temperature, with a Celsius field in the combined tables and in the
            // tables with ids 79051 to 79053.
            DefineMeasureParam(new MeasureParam("Тнв", 79035, CommonParamEnum.TemperatureOutside));

            // The first status word. Its event group below has the same name, "СосТр", and both
            // OnGetEquipGroupValues and OnGetEquipEvents branch on that name, so the name must not
            // change in one place alone.
            DefineMeasureParam(new MeasureParam("СосТр", 121622, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // Each status word must be defined as a measure parameter before its event group,
            // because the group is registered against MeasureParams by name.
            DefineEquipEventGroup(MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));

            // The second status word, in the same Program format as "СосТр"; its group name
            // "СосПт" selects the seven-event branch in OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam("СосПт", 121623, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // Registered right after its parameter, which has to exist for the MeasureParams
            // lookup by name to succeed.
            DefineEquipEventGroup(MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));

            // This status word passes false where the others pass true and uses the
            // BitStringLowAtLeft format. OnGetEquipGroupValues only decodes "СосТр" and "СосПт",
            // so for this group it returns null, and OnGetEquipEvents gives it a single event 0.
            DefineMeasureParam(new MeasureParam("ВыхК", 121624, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            // Each group here uses the BitNumber style; the bit numbers are the event indexes that
            // OnGetEquipEvents declares.
            DefineEquipEventGroup(MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));

            // Defined like "ВыхК" but with true as the flag; its group also receives one event 0
            // from OnGetEquipEvents.
            DefineMeasureParam(new MeasureParam("ВхК", 121625, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            // The last event group; any later group would need its own branch in OnGetEquipEvents
            // to receive events.
            DefineEquipEventGroup(MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));

            // The counter is declared outside the loop and only used within it.
            int TH;
            // Systems are numbered 1 to 6. OnGetEquipEvents finds them by Number with First, so
            // this range has to cover the six consumer events.
            for (TH = 1; TH <= 6; TH++)
            {
                // Each system carries its number and a display name made from it, such as
                // "Теплосистема 3".
                MeasureSystem measureSystem = new MeasureSystem(TH, "Теплосистема " + TH);
                // The system is registered before its parameters are created, since each of them
                // receives it as an owner.
                DefineMeasureSystem(measureSystem);

                // Indexing by TH-1 requires six entries in C_MP_Ids and C_WP_Ids.
                DefineMeasureParam(new MeasureParam(measureSystem, "Mп" + TH, C_MP_Ids[TH - 1], CommonParamGroupEnum.WeightConsumed));
                // Built like the mass parameter above from the matching array slot, so system 4
                // gets id 79899 and the name "Wп4".
                DefineMeasureParam(new MeasureParam(measureSystem, "Wп" + TH, C_WP_Ids[TH - 1], CommonParamGroupEnum.ThermalEnergyConsumed));

                // The time counters have no device id, only a common group. Their names use the
                // unpadded system number, such as "tрабп2", and OnDefineTable reads "tрабп" by
                // that spelling both in the combined tables and in the single tables with ids
                // 80624 and 96630 onward.
                DefineMeasureParam(new MeasureParam(measureSystem, "tрабп" + TH, CommonParamGroupEnum.TimeWork));
                // Same spelling rule as "tрабп"; the single tables for this counter, unlike the
                // combined tables, build their field without a parameter link.
                DefineMeasureParam(new MeasureParam(measureSystem, "tmaxп" + TH, CommonParamGroupEnum.TimeGMoreGmax));
                // Defined with the TimeGLessGmin group; "tminп1" to "tminп6" appear in the
                // combined tables linked to these parameters.
                DefineMeasureParam(new MeasureParam(measureSystem, "tminп" + TH, CommonParamGroupEnum.TimeGLessGmin));
                // Defined with the TimeIdleFailure group; read by name for the combined tables
                // only.
                DefineMeasureParam(new MeasureParam(measureSystem, "tфп" + TH, CommonParamGroupEnum.TimeIdleFailure));
                // Defined with the TimeDeltaTMoreDifferenceTemperatures group; the combined tables
                // read it as "tнип" plus the system number.
                DefineMeasureParam(new MeasureParam(measureSystem, "tнип" + TH, CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            }

            // One group holds all twelve channels; each channel below receives it in its
            // constructor.
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            // The group is registered before any channel that refers to it.
            DefineMeasureChannelGroup(measureChannelGroup);

            int N;
            // Channels are numbered 1 to 12. OnDefineTable loops over the same range and
            // OnGetEquipEvents finds channels by Number with First, so all three ranges have to
            // agree.
            for (N = 1; N <= 12; N++)
            {
                // Each channel gets the number N, a display name such as "Канал 7", a null
                // argument, and the ten scheme channel types it may be assigned to.
                MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, N, "Канал " + N, null, SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.PS, SchemeChannelTypeEnum.Condensat);
                // Registered before its parameters, which take it as their owner.
                DefineMeasureChannel(measureChannel);

                // Names use a two-digit channel number, as in "Тт01", and OnDefineTable looks them
                // up by that spelling. Q and F use an unpadded number instead.
                DefineMeasureParam(new MeasureParam(measureChannel, "Тт" + N.ToString("00"), C_TT_Ids[N - 1], CommonParamEnum.Temperature));
                // Pressure for the channel, named "Pт" plus the two-digit number, such as "Pт05"
                // for channel 5.
                DefineMeasureParam(new MeasureParam(measureChannel, "Pт" + N.ToString("00"), C_PT_Ids[N - 1], CommonParamEnum.Pressure));
                // Mass total for the channel. OnDefineTable uses "Mт" names for a total field and
                // also, with the same parameter, for a delta field named "Mит".
                DefineMeasureParam(new MeasureParam(measureChannel, "Mт" + N.ToString("00"), C_MT_Ids[N - 1], CommonParamEnum.Weight));
                // Energy total; the delta fields built from it are named "Wит" plus the same two
                // digits.
                DefineMeasureParam(new MeasureParam(measureChannel, "Wт" + N.ToString("00"), C_WT_Ids[N - 1], CommonParamEnum.ThermalEnergy));
                // Volume total; its delta fields are spelled "Vоит" plus the two digits.
                DefineMeasureParam(new MeasureParam(measureChannel, "Vот" + N.ToString("00"), C_VT_Ids[N - 1], CommonParamEnum.Volume));
                // Here N.ToString() gives "1" to "12" with no padding, so channel 1's parameter is
                // "Q1", not "Q01".
                DefineMeasureParam(new MeasureParam(measureChannel, "Q" + N.ToString(), C_Q__Ids[N - 1], CommonParamEnum.ExpenseWeight));
                // Uses an unpadded name like "Q" and passes two common parameter values,
                // ExpenseVolume and ExpenseWeight.
                DefineMeasureParam(new MeasureParam(measureChannel, "F" + N.ToString(), C_F__Ids[N - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
            }

            //
            // Таблицы

            DefineTable(new TableInfo(79103, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1488, 0), null);
            // Day and month archives are defined with their hour archive as parent, so each hour
            // table must be defined before its children, which look it up in Tables.
            DefineTable(new TableInfo(79614, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), Tables[79103]);
            // The month table of the combined set also names 79103 as its parent. In OnDefineTable
            // each day and month id shares a case with its hour id, so all three receive the same
            // fields.
            DefineTable(new TableInfo(79615, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 36, 0), Tables[79103]);
            // From here on every table passes false where the combined set passed true. Each
            // triple is one hour table, then its day and month tables with the hour table as
            // parent, all keyed by time and each with a single value field besides Time.
            DefineTable(new TableInfo(79042, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79042]);
            DefineTable(new TableInfo(79044, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79042]);
            // The cold-water pressure triple; OnDefineTable gives it only the "Рхв" field after
            // Time.
            DefineTable(new TableInfo(79045, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79046, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79045]);
            DefineTable(new TableInfo(79047, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79045]);
            // The barometric pressure triple, with the "Рб" field.
            DefineTable(new TableInfo(79048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79048]);
            DefineTable(new TableInfo(79050, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79048]);
            // The outside temperature triple, with the "Тнв" field.
            DefineTable(new TableInfo(79051, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79052, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79051]);
            DefineTable(new TableInfo(79053, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79051]);
            // This triple has ids far above its neighbours but keeps its place in the call order;
            // OnDefineTable gives it the unlinked "tэп" hour field.
            DefineTable(new TableInfo(96645, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96646, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96645]);
            DefineTable(new TableInfo(96647, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96645]);
            // The "tи" triple, whose field is linked to the "tи" parameter and registered with
            // DefineMakeTotal.
            DefineTable(new TableInfo(79057, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79058, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79057]);
            DefineTable(new TableInfo(79059, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79057]);
            // Start of twelve per-channel temperature triples, channel 1 first. The hour ids
            // follow the channel order of C_TT_Ids in spirit but not in value, since 80293
            // (channel 7) comes before 80217 (channel 8).
            DefineTable(new TableInfo(79379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79385, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79379]);
            DefineTable(new TableInfo(79391, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79379]);
            // Channel 2 temperature triple; its field is "Тт02".
            DefineTable(new TableInfo(79676, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79677, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79676]);
            DefineTable(new TableInfo(79678, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79676]);
            DefineTable(new TableInfo(79769, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79770, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79769]);
            DefineTable(new TableInfo(79771, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79769]);
            DefineTable(new TableInfo(79862, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79863, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79862]);
            DefineTable(new TableInfo(79864, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79862]);
            DefineTable(new TableInfo(79955, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79956, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79955]);
            DefineTable(new TableInfo(79957, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79955]);
            DefineTable(new TableInfo(80048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80048]);
            DefineTable(new TableInfo(80050, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80048]);
            // Channel 7 temperature triple; ids drop from here to channel 9 and rise again at
            // channel 10, yet the case labels in OnDefineTable still map each triple to its own
            // channel.
            DefineTable(new TableInfo(80293, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80294, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80293]);
            DefineTable(new TableInfo(80295, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80293]);
            DefineTable(new TableInfo(80217, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80218, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80217]);
            DefineTable(new TableInfo(80219, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80217]);
            DefineTable(new TableInfo(80141, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80142, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80141]);
            DefineTable(new TableInfo(80143, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80141]);
            DefineTable(new TableInfo(80369, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80370, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80369]);
            DefineTable(new TableInfo(80371, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80369]);
            DefineTable(new TableInfo(80445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80446, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80445]);
            DefineTable(new TableInfo(80447, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80445]);
            DefineTable(new TableInfo(80521, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80522, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80521]);
            DefineTable(new TableInfo(80523, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80521]);
            // Start of twelve per-channel pressure triples, each with one Pressure-group field,
            // "Pт01" to "Pт12".
            DefineTable(new TableInfo(79397, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79403, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79397]);
            DefineTable(new TableInfo(79409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79397]);
            DefineTable(new TableInfo(79679, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79680, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79679]);
            DefineTable(new TableInfo(79681, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79679]);
            DefineTable(new TableInfo(79772, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79773, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79772]);
            DefineTable(new TableInfo(79774, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79772]);
            DefineTable(new TableInfo(79865, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79866, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79865]);
            DefineTable(new TableInfo(79867, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79865]);
            DefineTable(new TableInfo(79958, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79959, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79958]);
            DefineTable(new TableInfo(79960, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79958]);
            DefineTable(new TableInfo(80051, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80052, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80051]);
            DefineTable(new TableInfo(80053, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80051]);
            DefineTable(new TableInfo(80296, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80297, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80296]);
            DefineTable(new TableInfo(80298, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80296]);
            DefineTable(new TableInfo(80220, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80221, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80220]);
            DefineTable(new TableInfo(80222, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80220]);
            DefineTable(new TableInfo(80144, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80145, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80144]);
            DefineTable(new TableInfo(80146, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80144]);
            DefineTable(new TableInfo(80372, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80373, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80372]);
            DefineTable(new TableInfo(80374, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80372]);
            DefineTable(new TableInfo(80448, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80449, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80448]);
            DefineTable(new TableInfo(80450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80448]);
            DefineTable(new TableInfo(80524, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80525, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80524]);
            DefineTable(new TableInfo(80526, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80524]);
            // Start of twelve per-channel mass triples, each with a "Mт" total field registered
            // through DefineMakeTotal.
            DefineTable(new TableInfo(79415, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79415]);
            DefineTable(new TableInfo(79427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79415]);
            DefineTable(new TableInfo(79682, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79683, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79682]);
            DefineTable(new TableInfo(79684, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79682]);
            DefineTable(new TableInfo(79775, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79776, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79775]);
            DefineTable(new TableInfo(79777, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79775]);
            DefineTable(new TableInfo(79868, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79869, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79868]);
            DefineTable(new TableInfo(79870, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79868]);
            DefineTable(new TableInfo(79961, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79962, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79961]);
            DefineTable(new TableInfo(79963, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79961]);
            DefineTable(new TableInfo(80054, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80055, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80054]);
            DefineTable(new TableInfo(80056, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80054]);
            DefineTable(new TableInfo(80299, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80300, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80299]);
            DefineTable(new TableInfo(80301, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80299]);
            DefineTable(new TableInfo(80223, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80224, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80223]);
            DefineTable(new TableInfo(80225, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80223]);
            DefineTable(new TableInfo(80147, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80148, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80147]);
            DefineTable(new TableInfo(80149, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80147]);
            DefineTable(new TableInfo(80375, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80376, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80375]);
            DefineTable(new TableInfo(80377, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80375]);
            DefineTable(new TableInfo(80451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80451]);
            DefineTable(new TableInfo(80453, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80451]);
            DefineTable(new TableInfo(80527, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80528, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80527]);
            DefineTable(new TableInfo(80529, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80527]);
            // Start of twelve per-channel energy triples, each with a "Wт" total field in the
            // ThermalEnergy unit group.
            DefineTable(new TableInfo(79433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79433]);
            DefineTable(new TableInfo(79445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79433]);
            DefineTable(new TableInfo(79685, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79686, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79685]);
            DefineTable(new TableInfo(79687, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79685]);
            DefineTable(new TableInfo(79778, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79779, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79778]);
            DefineTable(new TableInfo(79780, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79778]);
            DefineTable(new TableInfo(79871, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79872, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79871]);
            DefineTable(new TableInfo(79873, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79871]);
            DefineTable(new TableInfo(79964, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79965, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79964]);
            DefineTable(new TableInfo(79966, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79964]);
            DefineTable(new TableInfo(80057, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80058, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80057]);
            DefineTable(new TableInfo(80059, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80057]);
            DefineTable(new TableInfo(80302, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80303, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80302]);
            DefineTable(new TableInfo(80304, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80302]);
            DefineTable(new TableInfo(80226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80227, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80226]);
            DefineTable(new TableInfo(80228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80226]);
            DefineTable(new TableInfo(80150, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80151, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80150]);
            DefineTable(new TableInfo(80152, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80150]);
            DefineTable(new TableInfo(80378, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80378]);
            DefineTable(new TableInfo(80380, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80378]);
            DefineTable(new TableInfo(80454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80454]);
            DefineTable(new TableInfo(80456, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80454]);
            DefineTable(new TableInfo(80530, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80531, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80530]);
            DefineTable(new TableInfo(80532, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80530]);
            // Start of twelve per-channel volume triples, each with a "Vот" total field in cubic
            // metres.
            DefineTable(new TableInfo(79451, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79451]);
            DefineTable(new TableInfo(79463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79451]);
            DefineTable(new TableInfo(79688, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79689, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79688]);
            DefineTable(new TableInfo(79690, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79688]);
            DefineTable(new TableInfo(79781, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79782, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79781]);
            DefineTable(new TableInfo(79783, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79781]);
            DefineTable(new TableInfo(79874, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79875, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79874]);
            DefineTable(new TableInfo(79876, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79874]);
            DefineTable(new TableInfo(79967, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79968, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79967]);
            DefineTable(new TableInfo(79969, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79967]);
            DefineTable(new TableInfo(80060, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80061, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80060]);
            DefineTable(new TableInfo(80062, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80060]);
            DefineTable(new TableInfo(80305, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80306, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80305]);
            DefineTable(new TableInfo(80307, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80305]);
            DefineTable(new TableInfo(80229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80229]);
            DefineTable(new TableInfo(80231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80229]);
            DefineTable(new TableInfo(80153, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80154, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80153]);
            DefineTable(new TableInfo(80155, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80153]);
            DefineTable(new TableInfo(80381, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80382, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80381]);
            DefineTable(new TableInfo(80383, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80381]);
            DefineTable(new TableInfo(80457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80457]);
            DefineTable(new TableInfo(80459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80457]);
            DefineTable(new TableInfo(80533, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80534, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80533]);
            DefineTable(new TableInfo(80535, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80533]);
            // Start of 36 triples with consecutive ids 96648 to 96755: twelve for channel mass
            // deltas, then twelve for energy deltas from 96684 and twelve for volume deltas from
            // 96720.
            DefineTable(new TableInfo(96648, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96649, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96648]);
            DefineTable(new TableInfo(96650, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96648]);
            DefineTable(new TableInfo(96651, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96652, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96651]);
            DefineTable(new TableInfo(96653, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96651]);
            DefineTable(new TableInfo(96654, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96655, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96654]);
            DefineTable(new TableInfo(96656, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96654]);
            DefineTable(new TableInfo(96657, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96658, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96657]);
            DefineTable(new TableInfo(96659, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96657]);
            DefineTable(new TableInfo(96660, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96661, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96660]);
            DefineTable(new TableInfo(96662, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96660]);
            DefineTable(new TableInfo(96663, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96664, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96663]);
            DefineTable(new TableInfo(96665, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96663]);
            DefineTable(new TableInfo(96666, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96667, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96666]);
            DefineTable(new TableInfo(96668, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96666]);
            DefineTable(new TableInfo(96669, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96670, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96669]);
            DefineTable(new TableInfo(96671, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96669]);
            DefineTable(new TableInfo(96672, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96673, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96672]);
            DefineTable(new TableInfo(96674, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96672]);
            DefineTable(new TableInfo(96675, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96676, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96675]);
            DefineTable(new TableInfo(96677, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96675]);
            DefineTable(new TableInfo(96678, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96679, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96678]);
            DefineTable(new TableInfo(96680, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96678]);
            DefineTable(new TableInfo(96681, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96682, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96681]);
            DefineTable(new TableInfo(96683, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96681]);
            // First of the energy-delta triples; OnDefineTable gives it "Wит01", a delta of the
            // "Wт01" parameter.
            DefineTable(new TableInfo(96684, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96685, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96684]);
            DefineTable(new TableInfo(96686, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96684]);
            DefineTable(new TableInfo(96687, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96688, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96687]);
            DefineTable(new TableInfo(96689, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96687]);
            DefineTable(new TableInfo(96690, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96691, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96690]);
            DefineTable(new TableInfo(96692, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96690]);
            DefineTable(new TableInfo(96693, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96694, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96693]);
            DefineTable(new TableInfo(96695, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96693]);
            DefineTable(new TableInfo(96696, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96697, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96696]);
            DefineTable(new TableInfo(96698, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96696]);
            DefineTable(new TableInfo(96699, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96700, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96699]);
            DefineTable(new TableInfo(96701, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96699]);
            DefineTable(new TableInfo(96702, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96703, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96702]);
            DefineTable(new TableInfo(96704, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96702]);
            DefineTable(new TableInfo(96705, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96706, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96705]);
            DefineTable(new TableInfo(96707, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96705]);
            DefineTable(new TableInfo(96708, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96709, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96708]);
            DefineTable(new TableInfo(96710, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96708]);
            DefineTable(new TableInfo(96711, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96712, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96711]);
            DefineTable(new TableInfo(96713, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96711]);
            DefineTable(new TableInfo(96714, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96715, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96714]);
            DefineTable(new TableInfo(96716, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96714]);
            DefineTable(new TableInfo(96717, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96718, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96717]);
            DefineTable(new TableInfo(96719, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96717]);
            // First of the volume-delta triples; its field is "Vоит01", a delta of "Vот01".
            DefineTable(new TableInfo(96720, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96721, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96720]);
            DefineTable(new TableInfo(96722, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96720]);
            DefineTable(new TableInfo(96723, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96724, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96723]);
            DefineTable(new TableInfo(96725, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96723]);
            DefineTable(new TableInfo(96726, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96727, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96726]);
            DefineTable(new TableInfo(96728, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96726]);
            DefineTable(new TableInfo(96729, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96730, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96729]);
            DefineTable(new TableInfo(96731, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96729]);
            DefineTable(new TableInfo(96732, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96733, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96732]);
            DefineTable(new TableInfo(96734, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96732]);
            DefineTable(new TableInfo(96735, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96736, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96735]);
            DefineTable(new TableInfo(96737, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96735]);
            DefineTable(new TableInfo(96738, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96739, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96738]);
            DefineTable(new TableInfo(96740, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96738]);
            DefineTable(new TableInfo(96741, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96742, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96741]);
            DefineTable(new TableInfo(96743, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96741]);
            DefineTable(new TableInfo(96744, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96745, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96744]);
            DefineTable(new TableInfo(96746, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96744]);
            DefineTable(new TableInfo(96747, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96748, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96747]);
            DefineTable(new TableInfo(96749, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96747]);
            DefineTable(new TableInfo(96750, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96751, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96750]);
            DefineTable(new TableInfo(96752, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96750]);
            DefineTable(new TableInfo(96753, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96754, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96753]);
            DefineTable(new TableInfo(96755, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96753]);
            // Start of twelve triples holding the "Д1т" values, which OnDefineTable adds as plain
            // double fields with no parameter link and no unit.
            DefineTable(new TableInfo(79487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79487]);
            DefineTable(new TableInfo(79499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79487]);
            DefineTable(new TableInfo(79694, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79695, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79694]);
            DefineTable(new TableInfo(79696, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79694]);
            DefineTable(new TableInfo(79787, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79788, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79787]);
            DefineTable(new TableInfo(79789, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79787]);
            DefineTable(new TableInfo(79880, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79881, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79880]);
            DefineTable(new TableInfo(79882, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79880]);
            DefineTable(new TableInfo(79973, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79974, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79973]);
            DefineTable(new TableInfo(79975, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79973]);
            DefineTable(new TableInfo(80066, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80066]);
            DefineTable(new TableInfo(80068, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80066]);
            DefineTable(new TableInfo(80311, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80312, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80311]);
            DefineTable(new TableInfo(80313, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80311]);
            DefineTable(new TableInfo(80235, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80236, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80235]);
            DefineTable(new TableInfo(80237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80235]);
            DefineTable(new TableInfo(80159, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80160, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80159]);
            DefineTable(new TableInfo(80161, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80159]);
            DefineTable(new TableInfo(80387, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80388, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80387]);
            DefineTable(new TableInfo(80389, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80387]);
            DefineTable(new TableInfo(80463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80463]);
            DefineTable(new TableInfo(80465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80463]);
            DefineTable(new TableInfo(80539, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80540, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80539]);
            DefineTable(new TableInfo(80541, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80539]);
            // Start of twelve triples holding "Д2т" values, built the same way as the "Д1т" ones.
            DefineTable(new TableInfo(79505, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79511, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79505]);
            DefineTable(new TableInfo(79517, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79505]);
            DefineTable(new TableInfo(79697, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79698, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79697]);
            DefineTable(new TableInfo(79699, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79697]);
            DefineTable(new TableInfo(79790, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79791, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79790]);
            DefineTable(new TableInfo(79792, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79790]);
            DefineTable(new TableInfo(79883, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79884, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79883]);
            DefineTable(new TableInfo(79885, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79883]);
            DefineTable(new TableInfo(79976, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79977, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79976]);
            DefineTable(new TableInfo(79978, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79976]);
            DefineTable(new TableInfo(80069, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80070, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80069]);
            DefineTable(new TableInfo(80071, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80069]);
            DefineTable(new TableInfo(80162, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80163, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80162]);
            DefineTable(new TableInfo(80164, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80162]);
            DefineTable(new TableInfo(80238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80239, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80238]);
            DefineTable(new TableInfo(80240, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80238]);
            DefineTable(new TableInfo(80314, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80315, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80314]);
            DefineTable(new TableInfo(80316, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80314]);
            DefineTable(new TableInfo(80390, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80391, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80390]);
            DefineTable(new TableInfo(80392, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80390]);
            DefineTable(new TableInfo(80466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80466]);
            DefineTable(new TableInfo(80468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80466]);
            DefineTable(new TableInfo(80542, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80543, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80542]);
            DefineTable(new TableInfo(80544, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80542]);
            // Start of six per-system mass triples; the fields are "Mп1" to "Mп6", unpadded
            // because they come from system numbers.
            DefineTable(new TableInfo(79556, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79559, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79556]);
            DefineTable(new TableInfo(79562, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79556]);
            DefineTable(new TableInfo(79714, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79715, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79714]);
            DefineTable(new TableInfo(79716, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79714]);
            DefineTable(new TableInfo(79807, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79808, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79807]);
            DefineTable(new TableInfo(79809, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79807]);
            DefineTable(new TableInfo(79900, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79901, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79900]);
            DefineTable(new TableInfo(79902, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79900]);
            DefineTable(new TableInfo(79993, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79994, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79993]);
            DefineTable(new TableInfo(79995, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79993]);
            DefineTable(new TableInfo(80086, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80087, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80086]);
            DefineTable(new TableInfo(80088, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80086]);
            // Start of six per-system energy triples with "Wп1" to "Wп6" totals.
            DefineTable(new TableInfo(79565, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79568, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79565]);
            DefineTable(new TableInfo(79571, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79565]);
            DefineTable(new TableInfo(79717, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79718, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79717]);
            DefineTable(new TableInfo(79719, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79717]);
            DefineTable(new TableInfo(79810, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79811, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79810]);
            DefineTable(new TableInfo(79812, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79810]);
            DefineTable(new TableInfo(79903, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79904, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79903]);
            DefineTable(new TableInfo(79905, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79903]);
            DefineTable(new TableInfo(79996, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(79997, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[79996]);
            DefineTable(new TableInfo(79998, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[79996]);
            DefineTable(new TableInfo(80089, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80090, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80089]);
            DefineTable(new TableInfo(80091, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80089]);
            // System 1 mass-delta triple. Systems 2 to 6 follow with ids from 80628 on, so a
            // search for the six of them must include this one placed apart.
            DefineTable(new TableInfo(80606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80606]);
            DefineTable(new TableInfo(80608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80606]);
            // Mass-delta triples for systems 2 to 6, with hour ids 80628, 80631, 80634, 80637 and
            // 80640.
            DefineTable(new TableInfo(80628, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80629, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80628]);
            DefineTable(new TableInfo(80630, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80628]);
            DefineTable(new TableInfo(80631, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80632, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80631]);
            DefineTable(new TableInfo(80633, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80631]);
            DefineTable(new TableInfo(80634, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80635, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80634]);
            DefineTable(new TableInfo(80636, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80634]);
            DefineTable(new TableInfo(80637, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80638, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80637]);
            DefineTable(new TableInfo(80639, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80637]);
            DefineTable(new TableInfo(80640, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80641, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80640]);
            DefineTable(new TableInfo(80642, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80640]);
            // System 1 energy-delta triple, with "Wип1"; systems 2 to 6 follow from 80643.
            DefineTable(new TableInfo(80609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80609]);
            DefineTable(new TableInfo(80611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80609]);
            DefineTable(new TableInfo(80643, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80644, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80643]);
            DefineTable(new TableInfo(80645, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80643]);
            DefineTable(new TableInfo(80646, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80647, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80646]);
            DefineTable(new TableInfo(80648, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80646]);
            DefineTable(new TableInfo(80649, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80650, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80649]);
            DefineTable(new TableInfo(80651, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80649]);
            DefineTable(new TableInfo(80652, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80653, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80652]);
            DefineTable(new TableInfo(80654, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80652]);
            DefineTable(new TableInfo(80655, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80656, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80655]);
            DefineTable(new TableInfo(80657, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80655]);
            // System 1 triple for the "tmaxп" counter; the others, for systems 2 to 6, start at
            // 80658.
            DefineTable(new TableInfo(80612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80613, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80612]);
            DefineTable(new TableInfo(80614, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80612]);
            DefineTable(new TableInfo(80658, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80659, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80658]);
            DefineTable(new TableInfo(80660, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80658]);
            DefineTable(new TableInfo(80661, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80662, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80661]);
            DefineTable(new TableInfo(80663, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80661]);
            DefineTable(new TableInfo(80664, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80665, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80664]);
            DefineTable(new TableInfo(80666, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80664]);
            DefineTable(new TableInfo(80667, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80668, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80667]);
            DefineTable(new TableInfo(80669, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80667]);
            DefineTable(new TableInfo(80670, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80671, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80670]);
            DefineTable(new TableInfo(80672, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80670]);
            // System 1 triple for "tminп"; systems 2 to 6 follow from 80673.
            DefineTable(new TableInfo(80615, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80616, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80615]);
            DefineTable(new TableInfo(80617, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80615]);
            DefineTable(new TableInfo(80673, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80674, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80673]);
            DefineTable(new TableInfo(80675, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80673]);
            DefineTable(new TableInfo(80676, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80677, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80676]);
            DefineTable(new TableInfo(80678, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80676]);
            DefineTable(new TableInfo(80679, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80680, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80679]);
            DefineTable(new TableInfo(80681, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80679]);
            DefineTable(new TableInfo(80682, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80683, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80682]);
            DefineTable(new TableInfo(80684, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80682]);
            DefineTable(new TableInfo(80685, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80686, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80685]);
            DefineTable(new TableInfo(80687, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80685]);
            // System 1 triple for "tфп"; systems 2 to 6 use ids 96600 to 96614.
            DefineTable(new TableInfo(80618, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80619, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80618]);
            DefineTable(new TableInfo(80620, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80618]);
            DefineTable(new TableInfo(96600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96600]);
            DefineTable(new TableInfo(96602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96600]);
            DefineTable(new TableInfo(96603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96603]);
            DefineTable(new TableInfo(96605, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96603]);
            DefineTable(new TableInfo(96606, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96607, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96606]);
            DefineTable(new TableInfo(96608, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96606]);
            DefineTable(new TableInfo(96609, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96610, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96609]);
            DefineTable(new TableInfo(96611, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96609]);
            DefineTable(new TableInfo(96612, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96613, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96612]);
            DefineTable(new TableInfo(96614, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96612]);
            // System 1 triple for "tнип"; systems 2 to 6 use ids 96615 to 96629.
            DefineTable(new TableInfo(80621, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80622, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80621]);
            DefineTable(new TableInfo(80623, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80621]);
            DefineTable(new TableInfo(96615, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96616, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96615]);
            DefineTable(new TableInfo(96617, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96615]);
            DefineTable(new TableInfo(96618, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96619, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96618]);
            DefineTable(new TableInfo(96620, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96618]);
            DefineTable(new TableInfo(96621, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96622, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96621]);
            DefineTable(new TableInfo(96623, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96621]);
            DefineTable(new TableInfo(96624, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96625, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96624]);
            DefineTable(new TableInfo(96626, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96624]);
            DefineTable(new TableInfo(96627, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96628, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96627]);
            DefineTable(new TableInfo(96629, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96627]);
            // System 1 triple for "tрабп"; systems 2 to 6 use ids 96630 to 96644, and these six
            // are linked to their MeasureParams in OnDefineTable.
            DefineTable(new TableInfo(80624, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(80625, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[80624]);
            DefineTable(new TableInfo(80626, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[80624]);
            DefineTable(new TableInfo(96630, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96631, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96630]);
            DefineTable(new TableInfo(96632, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96630]);
            DefineTable(new TableInfo(96633, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96634, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96633]);
            DefineTable(new TableInfo(96635, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96633]);
            DefineTable(new TableInfo(96636, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96637, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96636]);
            DefineTable(new TableInfo(96638, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96636]);
            DefineTable(new TableInfo(96639, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96640, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96639]);
            DefineTable(new TableInfo(96641, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96639]);
            DefineTable(new TableInfo(96642, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1488, 0), null);
            DefineTable(new TableInfo(96643, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), Tables[96642]);
            // The last triple of the 181; a new table would need both a DefineTable call here and
            // a case in OnDefineTable, or it would get no fields.
            DefineTable(new TableInfo(96644, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 36, 0), Tables[96642]);
            
            //
            // Прошивка
            VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            // These positions are for the SpData3 reader; their meaning is defined there.
            VersionPositions = new[] { 255, 0 };

            //
            // Серийный номер
            SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            // Shares the first position value with VersionPositions and differs only in the
            // second; both are read by the SpData3 algorithm selected just above.
            SerialNumberPositions = new[] { 255, 2 };
            
        }

        /// <summary>
        /// Происходит при определении параметров таблицы
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Table ids that match no case add no fields. Every case adds the DateTime "Time"
            // field first, and each day and month id falls through to its hour id's code.
            switch (args.Table.ParamId)
            {
                // The combined hour table; with 79614 and 79615 these are the three tables whose
                // TableInfo passed true in the constructor.
                case 79103:
                case 79614:
                case 79615:
                    // The three combined tables share one layout. Field order follows the loop,
                    // with per-channel fields followed by per-system fields for channels 1 to 6.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Counter-like values, here the work hours, go through DefineMakeTotal, while
                    // temperatures and pressures below are added straight to Fields; the method
                    // keeps that split throughout.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // Registered like "tи"; the single "tэп" tables differ by building the field
                    // without MeasureParams.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tэп"], "tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // Temperatures use the fixed Celsius unit, so GetTableFieldSettings, which
                    // only handles unit groups, returns null for them.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    // Pressure uses a unit group instead of a fixed unit, so its unit is chosen at
                    // read time from UnitCode1: "10", "11" and "12" give kgf/cm2, the other three
                    // codes give MPa.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    // Registers 181 definitions in all: 7 before the loop, then 10 per channel for
                    // all twelve channels and 9 per system for the first six, so 7 + 120 + 54 =
                    // 181. The per-system entries come right after the entries of the channel with
                    // the same number.
                    for (int channel = 1; channel <= 12; channel++)
                    {
                        // "00" pads to two digits, so channel 3 gives "03" and the key "Тт03", the
                        // spelling the constructor used.
                        string ch = channel.ToString("00");
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Тт" + ch], "Тт" + ch, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + ch], "Pт" + ch, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        // The two "Д" values per channel have no parameter and no unit, only a
                        // double type, and they are not totals.
                        args.Fields.Add(new TableFieldInfo("Д1т" + ch, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Д2т" + ch, TableFieldDataType.Double));
                        // Energy total with the ThermalEnergy group, so its unit follows the
                        // second digit of UnitCode1.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт" + ch], "Wт" + ch, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                        // Mass total in tonnes, a fixed unit.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт" + ch], "Mт" + ch, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                        // Volume total in cubic metres, a fixed unit.
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот" + ch], "Vот" + ch, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                        // Interval values come from differences of the running totals and use
                        // ZeroValue_Int32 as the zero. Their rollover limit is set in
                        // OnMakePresentEquipSettingsChanged.
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт" + ch], "Wит" + ch, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                        // The mass delta links to the same "Mт" parameter as the total two lines
                        // up; only the field name differs, with "и" inserted, as in "Mит05".
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт" + ch], "Mит" + ch, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                        // The volume delta's name inserts "и" after "Vо", giving for example
                        // "Vоит12".
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот" + ch], "Vоит" + ch, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);

                        // There are only six heat systems, so system fields reuse the channel
                        // counter only for channels 1 to 6.
                        if (channel <= 6)
                        {
                            // System names are unpadded, so system 2 looks up "Mп2", matching the
                            // constructor's "Mп" + TH.
                            string sys = channel.ToString();
                            // Per-system mass total, registered before its delta just as on the
                            // channel side.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп" + sys], "Mп" + sys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                            // Per-system energy total, in the ThermalEnergy group.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп" + sys], "Wп" + sys, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                            // System mass delta, named "Mип" plus the system number and given
                            // ZeroValue_Int32 like the channel deltas.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп" + sys], "Mип" + sys, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                            // System energy delta in the ThermalEnergy group, so
                            // OnMakePresentEquipSettingsChanged sets its MaxValue from UnitCode3.
                            args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп" + sys], "Wип" + sys, MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                            // The five time counters of the system are all hour totals linked to
                            // their MeasureParams here, unlike in the single tables for tmax,
                            // tmin, tф and tни.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tmaxп" + sys], "tmaxп" + sys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // Linked to the "tminп" parameter of the system, like the other
                            // counters in this block.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tminп" + sys], "tminп" + sys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // Linked to the "tфп" parameter of the system.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tфп" + sys], "tфп" + sys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // Linked to the "tнип" parameter of the system.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tнип" + sys], "tнип" + sys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                            // The work-time counter comes last in the system block; its single
                            // tables also link it to the parameter.
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп" + sys], "tрабп" + sys, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        }
                    }
                    // Ends the combined layout; every case below adds only Time and one value
                    // field.
                    break;
                case 79042:
                case 79043:
                case 79044:
                    // The cold-water temperature triple; the Time field comes first here as in
                    // every case.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Uses the same definition as the combined tables, Celsius with a link to
                    // "Тхв".
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тхв"], "Тхв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79045:
                case 79046:
                case 79047:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The pressure field here has the Pressure unit group like its combined-table
                    // counterpart, so UnitCode1 sets its unit.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рхв"], "Рхв", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79048:
                case 79049:
                case 79050:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Barometric pressure, again with the Pressure unit group.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Рб"], "Рб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79051:
                case 79052:
                case 79053:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Outside temperature in Celsius, linked to "Тнв".
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79057:
                case 79058:
                case 79059:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The work-time total is registered through DefineMakeTotal here too, linked
                    // to the "tи" parameter.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 79379:
                case 79385:
                case 79391:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 temperature. Each of the following eleven cases repeats this with
                    // the next two-digit channel number, and the names must exist in MeasureParams
                    // or the indexer lookup fails.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79676:
                case 79677:
                case 79678:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 temperature, reached by the ids 79676 to 79678.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79769:
                case 79770:
                case 79771:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79862:
                case 79863:
                case 79864:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79955:
                case 79956:
                case 79957:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80048:
                case 80049:
                case 80050:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80293:
                case 80294:
                case 80295:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80217:
                case 80218:
                case 80219:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80141:
                case 80142:
                case 80143:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80369:
                case 80370:
                case 80371:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 10 temperature; the two-digit spelling "Тт10" needs no padding but
                    // still matches the constructor.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80445:
                case 80446:
                case 80447:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 80521:
                case 80522:
                case 80523:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 79397:
                case 79403:
                case 79409:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 pressure; this and the next eleven cases use the Pressure unit
                    // group, so their unit follows UnitCode1.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79679:
                case 79680:
                case 79681:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 pressure, keyed "Pт02".
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79772:
                case 79773:
                case 79774:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79865:
                case 79866:
                case 79867:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79958:
                case 79959:
                case 79960:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80051:
                case 80052:
                case 80053:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80296:
                case 80297:
                case 80298:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80220:
                case 80221:
                case 80222:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80144:
                case 80145:
                case 80146:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80372:
                case 80373:
                case 80374:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80448:
                case 80449:
                case 80450:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 80524:
                case 80525:
                case 80526:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 79415:
                case 79421:
                case 79427:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 mass total in tonnes; the eleven cases after it do the same for
                    // channels 2 to 12.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт01"], "Mт01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79682:
                case 79683:
                case 79684:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 mass total, keyed "Mт02".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт02"], "Mт02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79775:
                case 79776:
                case 79777:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт03"], "Mт03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79868:
                case 79869:
                case 79870:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт04"], "Mт04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79961:
                case 79962:
                case 79963:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт05"], "Mт05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80054:
                case 80055:
                case 80056:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт06"], "Mт06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80299:
                case 80300:
                case 80301:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт07"], "Mт07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80223:
                case 80224:
                case 80225:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт08"], "Mт08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80147:
                case 80148:
                case 80149:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт09"], "Mт09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80375:
                case 80376:
                case 80377:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт10"], "Mт10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80451:
                case 80452:
                case 80453:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт11"], "Mт11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80527:
                case 80528:
                case 80529:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mт12"], "Mт12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79433:
                case 79439:
                case 79445:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 energy total; ThermalEnergy group, so GJ, Gcal or MWh depending on
                    // the second digit of UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт01"], "Wт01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79685:
                case 79686:
                case 79687:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 energy total, keyed "Wт02".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт02"], "Wт02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79778:
                case 79779:
                case 79780:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт03"], "Wт03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79871:
                case 79872:
                case 79873:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт04"], "Wт04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79964:
                case 79965:
                case 79966:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт05"], "Wт05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80057:
                case 80058:
                case 80059:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт06"], "Wт06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80302:
                case 80303:
                case 80304:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт07"], "Wт07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80226:
                case 80227:
                case 80228:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт08"], "Wт08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80150:
                case 80151:
                case 80152:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт09"], "Wт09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80378:
                case 80379:
                case 80380:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт10"], "Wт10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80454:
                case 80455:
                case 80456:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт11"], "Wт11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80530:
                case 80531:
                case 80532:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wт12"], "Wт12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79451:
                case 79457:
                case 79463:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 volume total in cubic metres, a fixed unit that
                    // GetTableFieldSettings leaves alone.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот01"], "Vот01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 79688:
                case 79689:
                case 79690:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 volume total, keyed "Vот02".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот02"], "Vот02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 79781:
                case 79782:
                case 79783:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот03"], "Vот03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 79874:
                case 79875:
                case 79876:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот04"], "Vот04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 79967:
                case 79968:
                case 79969:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот05"], "Vот05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80060:
                case 80061:
                case 80062:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот06"], "Vот06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80305:
                case 80306:
                case 80307:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот07"], "Vот07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80229:
                case 80230:
                case 80231:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот08"], "Vот08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80153:
                case 80154:
                case 80155:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот09"], "Vот09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80381:
                case 80382:
                case 80383:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот10"], "Vот10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80457:
                case 80458:
                case 80459:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот11"], "Vот11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 80533:
                case 80534:
                case 80535:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vот12"], "Vот12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                    break;
                case 79487:
                case 79493:
                case 79499:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // A plain double field with no parameter link, as in the combined tables, so
                    // no MeasureParams lookup takes place.
                    args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
                    break;
                case 79694:
                case 79695:
                case 79696:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The "Д1т" value for channel 2, again unlinked.
                    args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
                    break;
                case 79787:
                case 79788:
                case 79789:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
                    break;
                case 79880:
                case 79881:
                case 79882:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
                    break;
                case 79973:
                case 79974:
                case 79975:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
                    break;
                case 80066:
                case 80067:
                case 80068:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
                    break;
                case 80311:
                case 80312:
                case 80313:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
                    break;
                case 80235:
                case 80236:
                case 80237:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
                    break;
                case 80159:
                case 80160:
                case 80161:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
                    break;
                case 80387:
                case 80388:
                case 80389:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
                    break;
                case 80463:
                case 80464:
                case 80465:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
                    break;
                case 80539:
                case 80540:
                case 80541:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
                    break;
                case 79505:
                case 79511:
                case 79517:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The "Д2т" value for channel 1, built the same way as the "Д1т" fields.
                    args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
                    break;
                case 79697:
                case 79698:
                case 79699:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The "Д2т" value for channel 2, unlinked and without a unit.
                    args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
                    break;
                case 79790:
                case 79791:
                case 79792:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
                    break;
                case 79883:
                case 79884:
                case 79885:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
                    break;
                case 79976:
                case 79977:
                case 79978:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
                    break;
                case 80069:
                case 80070:
                case 80071:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
                    break;
                case 80314:
                case 80315:
                case 80316:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
                    break;
                case 80238:
                case 80239:
                case 80240:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
                    break;
                case 80162:
                case 80163:
                case 80164:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
                    break;
                case 80390:
                case 80391:
                case 80392:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
                    break;
                case 80466:
                case 80467:
                case 80468:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
                    break;
                case 80542:
                case 80543:
                case 80544:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
                    break;
                case 79556:
                case 79559:
                case 79562:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 mass total; system names are unpadded, so the key is "Mп1".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп1"], "Mп1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79714:
                case 79715:
                case 79716:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 mass total, keyed "Mп2".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп2"], "Mп2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79807:
                case 79808:
                case 79809:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп3"], "Mп3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79900:
                case 79901:
                case 79902:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп4"], "Mп4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79993:
                case 79994:
                case 79995:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп5"], "Mп5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 80086:
                case 80087:
                case 80088:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mп6"], "Mп6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                    break;
                case 79565:
                case 79568:
                case 79571:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 energy total in the ThermalEnergy group.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп1"], "Wп1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79717:
                case 79718:
                case 79719:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 energy total, keyed "Wп2".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп2"], "Wп2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79810:
                case 79811:
                case 79812:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп3"], "Wп3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79903:
                case 79904:
                case 79905:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп4"], "Wп4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 79996:
                case 79997:
                case 79998:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп5"], "Wп5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80089:
                case 80090:
                case 80091:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Wп6"], "Wп6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double));
                    break;
                case 80606:
                case 80607:
                case 80608:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 mass delta, linked to "Mп1" and registered through DefineMakeDelta
                    // with ZeroValue_Int32 like every delta in this method.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп1"], "Mип1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80628:
                case 80629:
                case 80630:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 mass delta; its hour id 80628 is not next to the system 1 id 80606.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп2"], "Mип2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80631:
                case 80632:
                case 80633:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп3"], "Mип3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80634:
                case 80635:
                case 80636:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп4"], "Mип4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80637:
                case 80638:
                case 80639:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп5"], "Mип5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80640:
                case 80641:
                case 80642:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп6"], "Mип6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80609:
                case 80610:
                case 80611:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 energy delta; as a ThermalEnergy delta its MaxValue is set from
                    // UnitCode3 in OnMakePresentEquipSettingsChanged.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп1"], "Wип1", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80643:
                case 80644:
                case 80645:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 energy delta, keyed "Wп2" and named "Wип2".
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп2"], "Wип2", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80646:
                case 80647:
                case 80648:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп3"], "Wип3", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80649:
                case 80650:
                case 80651:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп4"], "Wип4", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80652:
                case 80653:
                case 80654:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп5"], "Wип5", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80655:
                case 80656:
                case 80657:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wп6"], "Wип6", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 80612:
                case 80613:
                case 80614:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // These time-counter fields are built without a MeasureParam, unlike the
                    // combined table, so they carry no parameter link.
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80658:
                case 80659:
                case 80660:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 tmax counter, built by name alone like system 1.
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80661:
                case 80662:
                case 80663:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80664:
                case 80665:
                case 80666:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80667:
                case 80668:
                case 80669:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80670:
                case 80671:
                case 80672:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tmaxп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80615:
                case 80616:
                case 80617:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 tmin counter; like the tmax fields, it is built from a name and a
                    // fixed hour unit with no MeasureParams link.
                    args.DefineMakeTotal(new TableFieldInfo("tminп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80673:
                case 80674:
                case 80675:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 tmin counter, unlinked.
                    args.DefineMakeTotal(new TableFieldInfo("tminп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80676:
                case 80677:
                case 80678:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tminп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80679:
                case 80680:
                case 80681:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tminп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80682:
                case 80683:
                case 80684:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tminп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80685:
                case 80686:
                case 80687:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tminп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80618:
                case 80619:
                case 80620:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 tф counter, also without a parameter link.
                    args.DefineMakeTotal(new TableFieldInfo("tфп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96600:
                case 96601:
                case 96602:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 tф counter; its case ids start the run 96600 to 96614.
                    args.DefineMakeTotal(new TableFieldInfo("tфп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96603:
                case 96604:
                case 96605:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tфп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96606:
                case 96607:
                case 96608:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tфп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96609:
                case 96610:
                case 96611:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tфп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96612:
                case 96613:
                case 96614:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tфп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80621:
                case 80622:
                case 80623:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 1 tни counter, unlinked.
                    args.DefineMakeTotal(new TableFieldInfo("tнип1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96615:
                case 96616:
                case 96617:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 tни counter; its ids start the run 96615 to 96629.
                    args.DefineMakeTotal(new TableFieldInfo("tнип2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96618:
                case 96619:
                case 96620:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tнип3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96621:
                case 96622:
                case 96623:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tнип4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96624:
                case 96625:
                case 96626:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tнип5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96627:
                case 96628:
                case 96629:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("tнип6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 80624:
                case 80625:
                case 80626:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Unlike the tmax, tmin, tф and tни cases, the work-time counters are linked
                    // to their parameters, here "tрабп1".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп1"], "tрабп1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96630:
                case 96631:
                case 96632:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // System 2 work time, linked to "tрабп2".
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп2"], "tрабп2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96633:
                case 96634:
                case 96635:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп3"], "tрабп3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96636:
                case 96637:
                case 96638:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп4"], "tрабп4", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96639:
                case 96640:
                case 96641:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп5"], "tрабп5", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96642:
                case 96643:
                case 96644:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tрабп6"], "tрабп6", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96645:
                case 96646:
                case 96647:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // A "tэп" parameter exists, but this field is built from the name alone,
                    // unlike the "tэп" field of the combined tables.
                    args.DefineMakeTotal(new TableFieldInfo("tэп", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 96648:
                case 96649:
                case 96650:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 mass delta, a field of its own table; its name "Mит01" matches the
                    // delta name the combined tables use for the same channel.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт01"], "Mит01", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96651:
                case 96652:
                case 96653:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 mass delta, linked to "Mт02".
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт02"], "Mит02", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96654:
                case 96655:
                case 96656:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт03"], "Mит03", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96657:
                case 96658:
                case 96659:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт04"], "Mит04", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96660:
                case 96661:
                case 96662:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт05"], "Mит05", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96663:
                case 96664:
                case 96665:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт06"], "Mит06", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96666:
                case 96667:
                case 96668:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт07"], "Mит07", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96669:
                case 96670:
                case 96671:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт08"], "Mит08", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96672:
                case 96673:
                case 96674:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт09"], "Mит09", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96675:
                case 96676:
                case 96677:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт10"], "Mит10", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96678:
                case 96679:
                case 96680:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт11"], "Mит11", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96681:
                case 96682:
                case 96683:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mт12"], "Mит12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96684:
                case 96685:
                case 96686:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 energy delta; as a ThermalEnergy delta its rollover limit is set
                    // from UnitCode3.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт01"], "Wит01", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96687:
                case 96688:
                case 96689:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 energy delta, linked to "Wт02".
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт02"], "Wит02", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96690:
                case 96691:
                case 96692:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт03"], "Wит03", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96693:
                case 96694:
                case 96695:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт04"], "Wит04", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96696:
                case 96697:
                case 96698:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт05"], "Wит05", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96699:
                case 96700:
                case 96701:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт06"], "Wит06", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96702:
                case 96703:
                case 96704:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт07"], "Wит07", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96705:
                case 96706:
                case 96707:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт08"], "Wит08", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96708:
                case 96709:
                case 96710:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт09"], "Wит09", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96711:
                case 96712:
                case 96713:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт10"], "Wит10", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96714:
                case 96715:
                case 96716:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт11"], "Wит11", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96717:
                case 96718:
                case 96719:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Wт12"], "Wит12", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96720:
                case 96721:
                case 96722:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 1 volume delta. OnMakePresentEquipSettingsChanged only sets limits
                    // for Weight and ThermalEnergy groups, so this field is not changed there.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот01"], "Vоит01", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96723:
                case 96724:
                case 96725:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Channel 2 volume delta, linked to "Vот02".
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот02"], "Vоит02", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96726:
                case 96727:
                case 96728:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот03"], "Vоит03", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96729:
                case 96730:
                case 96731:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот04"], "Vоит04", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96732:
                case 96733:
                case 96734:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот05"], "Vоит05", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96735:
                case 96736:
                case 96737:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот06"], "Vоит06", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96738:
                case 96739:
                case 96740:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот07"], "Vоит07", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96741:
                case 96742:
                case 96743:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот08"], "Vоит08", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96744:
                case 96745:
                case 96746:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот09"], "Vоит09", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96747:
                case 96748:
                case 96749:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот10"], "Vоит10", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96750:
                case 96751:
                case 96752:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот11"], "Vоит11", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
                case 96753:
                case 96754:
                case 96755:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The last case; any table id defined in the constructor but not listed in
                    // this switch ends up with no fields.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vот12"], "Vоит12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double), ZeroValue_Int32);
                    break;
            }
        }

        /// <summary>
        /// Происходит при получении параметров поля таблицы
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Only fields whose settings carry a unit group get a result; fixed units such as
            // Celsius, tonnes, cubic metres and hours skip both branches and reach the final
            // return.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // Единица измерения тепловой энергии
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    // Codes follow the UnitCode1 list: the second digit selects the energy unit, 0
                    // for GJ, 1 for Gcal and 2 for MWh. An unknown or null code falls through and
                    // returns null.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            // Reached for "00" and "10", the two codes whose second digit is 0.
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                        case "01":
                        case "11":
                            // Reached for "01" and "11"; for example "11" yields Gcal for energy
                            // and kgf/cm2 for pressure.
                            return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case "02":
                        case "12":
                            // Reached for "02" and "12", the only codes that select MWh.
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaWattHour);
                    }
                }
                // Единица измерения давления
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    // The first digit selects the pressure unit: 0 for MPa and 1 for kgf/cm2. Any
                    // other code falls through and returns null.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "01":
                        case "02":
                            // The three codes starting with 0 give MPa whatever their energy digit
                            // is, so "02" yields MPa here and MWh in the energy branch.
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case "10":
                        case "11":
                        case "12":
                            // The three codes starting with 1 give kgf/cm2.
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    }
                }
            }

            // Reached by fields with no settings or no unit group, by unit groups other than
            // thermal energy and pressure, and by codes not among the six keys.
            return null;
        }

        /// <summary>
        /// Происходит при получении интервала одного поля таблицы
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Интервал на ЗКЧ, ЗКС
            if (equipSettingsInfo != null && tableParamInfo != null)
            {
                // Value is read only after the null check above, so the nullable struct is known
                // to hold a value.
                int paramId = tableParamInfo.Value.Id;
                // The hour archive's contract hour and day, and the month archive's contract day,
                // are stored with a one-second span instead of a full archive interval.
                if ((paramId >= 79062 && paramId <= 79063 /*Архив за час - Контрактный час, Контрактный день*/) ||
                    paramId == 79623 /*Месячный архив - Контрактный день*/)
                    return ArchiveTimeSpan.FromTimes(0, 0, 1);
            }
            // Every other case, including null settings or a null parameter, returns the empty
            // span.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Происходит при проверки метрологических параметров
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts at Ok and only ever gains flags, so Ok survives only when every check below
            // passes.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Every failed check ORs the same flag, so the result says only that something is
            // wrong, not which value failed.
            if (equipSettings["UnitCode1"] == null
                || equipSettings["UnitCode2"] == null
                || equipSettings["UnitCode3"] == null
                || equipSettings["UnitCode4"] == null
                || equipSettings["UnitCode5"] == null)
            {
                // Any one of the five unit codes missing is enough; the check does not say which
                // one.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Index 4 is the contract hour, which must be between 0 and 23. Out-of-range values
            // are reported as missing settings rather than as a separate result.
            if (equipSettings[4] < 0 || equipSettings[4] > 23)
            {
                // For example 24 or -1 adds the flag, while 0 and 23 pass.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Index 5 is the contract day of the month, which must be between 1 and 28, so that
            // every month contains it.
            if (equipSettings[5] < 1 || equipSettings[5] > 28)
            {
                // For example 0 or 29 adds the flag, while 1 and 28 pass.
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Because every check ORs the same flag, the result is either Ok or NoSettings,
            // however many checks failed.
            return result;
        }

        /// <summary>
        /// Происходит после процесса чтения метрологических параметров
        /// </summary>
        /// <param name="esProcessInfo">Значения читаемых метрологических параметров</param>
        /// <param name="responses">Ответы прибора</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is parsed and dispatched by its ParamId. Only the first parsed value is
            // used, and a reply with an id not handled in the switch is parsed and then ignored.
            foreach (RequestDef response in responses)
            {
                // Parsing happens before the switch, so every response is parsed, including those
                // whose id matches no case.
                ResponseData data = ResponseData.Parse(response);
                switch (response.ParamId)
                {
                    case 80553:
                        // Stored by name into the settings; the id matches the read-only "Version"
                        // setting defined in the constructor.
                        esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0];
                        break; // Версия
                    case 79069:
                        // The serial number and archive structures go to TempData rather than to
                        // persisted settings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0];
                        break; // Заводской номер
                    case 80554:
                        // The raw reply is stored as it comes, so GetTableFieldSettings compares
                        // exactly this text with "00", "10" and the other keys.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = data.Values[0];
                        break; // Единицы измерения тепла и давления
                    case 80555:
                        // Kept as text; OnMakePresentEquipSettingsChanged converts it to a number
                        // and treats a failed conversion as 0.
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = data.Values[0];
                        break; // Дискретность показаний прибора по массе теплоносителя
                    case 80556:
                        // Kept as text like UnitCode2 and converted later into equipThermalFactor.
                        esProcessInfo.EquipSettingsInfo["UnitCode3"] = data.Values[0];
                        break; // Дискретность показаний прибора по тепловой энергии
                    case 79085:
                        // Contract hour and day are parsed strictly with int.Parse, so a
                        // non-numeric reply throws instead of being stored.
                        esProcessInfo.EquipSettingsInfo.Units4 = int.Parse(data.Values[0]);
                        break; // Контрактный час 
                    case 79086:
                        // Parsed strictly like the contract hour and written to Units5, not
                        // through the string indexer.
                        esProcessInfo.EquipSettingsInfo.Units5 = int.Parse(data.Values[0]);
                        break; // Контрактный день
                    case 121626:
                        // The checksum is stored as the raw reply text.
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = data.Values[0];
                        break; // Контрольная сумма базы данных
                    case 80557:
                        // Stored in TempData like the serial number, matching the hidden setting
                        // of the same name.
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = data.Values[0];
                        break; // Структура суточного архива
                    case 80558:
                        // The hour structure also goes to TempData, under its own key.
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = data.Values[0];
                        break; // Структура часового архива
                }
            }
        }

        /// <summary>
        /// Происходит при обновлении метрологических параметров 
        /// </summary>
        /// <param name="args">Обрабатываемые параметры</param>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // A resolution of zero, meaning blank or unparseable, leaves MaxValue untouched, so
            // the delta integrators keep their default rollover handling.
            double equipFlowFactor = 0;
            // A blank or whitespace value skips the conversion and the factor stays 0.
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode2"]))
                equipFlowFactor = StringHelper.StringToFloat(args.EquipSettings["UnitCode2"]).GetValueOrDefault();

            // Starts at 0 for the same reason as the mass factor: 0 skips the energy branch below.
            double equipThermalFactor = 0;
            // GetValueOrDefault turns a failed conversion into 0, so an unparseable code behaves
            // like a missing one.
            if (!StringHelper.IsNullOrWhiteSpace(args.EquipSettings["UnitCode3"]))
                equipThermalFactor = StringHelper.StringToFloat(args.EquipSettings["UnitCode3"]).GetValueOrDefault();

            // Tolerance for treating the parsed resolution as exactly 1, since the text-to-float
            // conversion may not produce exactly 1.0.
            double zeroEpsilon = 0.0000001;

            // Every integrator of the row is visited, but only delta integrators of mass or energy
            // fields are changed.
            foreach (PresentIntegrator integrator in args.Integrators)
            {
                // Only delta integrators take a rollover limit, because a counter that wraps would
                // otherwise produce a large negative interval value. Fields without settings are
                // skipped because their unit group cannot be read.
                if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta &&
                    !VspCommonHelper.IsNullOrDefaultValue(integrator.TotalField.Field.Settings))
                {
                    // Для массы
                    if (integrator.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight &&
                        equipFlowFactor != 0.0)
                    {
                        // The rollover limit depends on the resolution: at a resolution of exactly
                        // 1 the counter holds nine digits, so a mass total wraps after 999999999;
                        // at any other resolution it holds eight digits times the resolution, so
                        // 0.01 gives 99999999 × 0.01 = 999999.99.
                        if (Math.Abs(equipFlowFactor - 1.0) <= zeroEpsilon)
                        {
                            // With the factor within the tolerance of 1, this yields 999999999,
                            // the nine-digit limit.
                            integrator.MaxValue = 999999999 * equipFlowFactor;
                        }
                        else
                        {
                            // For example a resolution of 0.1 gives 99999999 × 0.1 = 9999999.9.
                            integrator.MaxValue = 99999999 * equipFlowFactor;
                        }
                    }

                    // Для энергии
                    if (integrator.TotalField.Field.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy &&
                        equipThermalFactor != 0.0)
                    {
                        // Same rule as for mass: a resolution of 1 gives a nine-digit limit of
                        // 999999999; otherwise the limit is eight digits times the resolution, so
                        // 0.001 gives 99999.999.
                        if (Math.Abs(equipThermalFactor - 1.0) <= zeroEpsilon)
                        {
                            // A thermal resolution of 1 yields the same nine-digit limit,
                            // 999999999, as for mass.
                            integrator.MaxValue = 999999999 * equipThermalFactor;
                        }
                        else
                        {
                            // For example a resolution of 0.01 gives 99999999 × 0.01 = 999999.99.
                            integrator.MaxValue = 99999999 * equipThermalFactor;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Происходит при получении значений группы событий по слову состояния
        /// </summary>
        /// <returns></returns>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Archived status values are never decoded here; only the current value yields events.
            if (isCurrentValue)
            {
                // A non-string value turns into null here and so leads to a null result.
                string statusWordValue = val as string;

                // An empty string is treated like null and yields no events.
                if (statusWordValue != null && statusWordValue.Length > 0)
                {
                    // The name is compared exactly here, while OnGetEquipEvents uses StartsWith;
                    // both match the names the constructor registered.
                    if (equipEventGroup.Name == "СосТр")
                    {
                        // The value must consist only of the digits 0, 1 and 2, or the whole word
                        // is ignored and null is returned. Only '2' at a position raises that
                        // position's event.
                        if (statusWordValue.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            // A fresh array per call, so bits from an earlier value never carry
                            // over.
                            BitNumberArray current = new BitNumberArray();
                            // Positions 0 to 11 map to pipelines 1 to 12, matching the events
                            // defined in OnGetEquipEvents. A shorter string leaves the remaining
                            // bits clear.
                            for (int index = 0; index < 12 && index < statusWordValue.Length; index++)
                            {
                                // For example "0120" sets only index 2, the event for pipeline 3;
                                // the '1' at index 1 sets nothing.
                                if (statusWordValue[index] == '2')
                                    current[index] = true;
                            }

                            // The group is returned even when no position holds '2', so an all-'0'
                            // string gives a group with no set bits rather than null.
                            return new EquipEventBitNumberGroup(equipEventGroup, current);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт")
                    {
                        // Same digit check as for "СосТр"; a single other character, such as a
                        // space, makes the method return null.
                        if (statusWordValue.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            // Fresh for each call, like the array for "СосТр".
                            BitNumberArray current = new BitNumberArray();
                            // Positions 0 to 5 are consumers 1 to 6, and position 6 is the system
                            // channel, seven in all.
                            for (int index = 0; index < 7 && index < statusWordValue.Length; index++)
                            {
                                // For example "0000002" sets only index 6, the system-channel
                                // event; "2000000" sets index 0, consumer 1.
                                if (statusWordValue[index] == '2')
                                    current[index] = true;
                            }

                            // Returned even when no bit is set, as for "СосТр".
                            return new EquipEventBitNumberGroup(equipEventGroup, current);
                        }
                    }
                }
            }
            // Reached for archived values, null or empty values, strings with characters other
            // than 0, 1 and 2, and groups other than "СосТр" and "СосПт".
            return null;
        }

        /// <summary>
        /// Происходит при необходимости получить список событий по имеющейся группе
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Prefix checks here; each group gets the events whose indexes OnGetEquipGroupValues
            // can set.
            if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                // Twelve events, indexes 0 to 11, the same range the "СосТр" decoder loops over.
                for (int i = 0; i < 12; i++)
                {
                    // Event index i is tied to channel number i+1. First throws if the constructor
                    // has not defined that channel, so the channel count must stay at 12.
                    args.DefineEquipEvent(i, "Нештатная ситуация(ии) в трубопроводе " + (i + 1))
                        .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == i + 1));
                }
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                // Indexes 0 to 5 become system events; index 6, the seventh position in the
                // decoder, is defined separately below.
                for (int i = 0; i < 6; i++)
                {
                    // Event index i is tied to system number i+1, which relies on the six systems
                    // defined in the constructor.
                    args.DefineEquipEvent(i, "Нештатная ситуация(ии) по потребителю " + (i + 1))
                        .DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == i + 1));
                }
                // Defined without DefineMeaning, so this event is tied to no system or channel.
                args.DefineEquipEvent(6, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // The output group's only event sits at index 0, a bit OnGetEquipGroupValues never
                // sets for this group.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                // The input group has one event at index 0, defined like the output group's.
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }
    }
}
