/*
 * Describes one device type to the framework. The constructor registers its settings, measure
 * parameters, six consumer systems, twelve pipeline channels and status-word event groups. It also
 * registers a triple of hourly, daily and monthly archive tables for each of four general groups
 * and for each per-pipeline or per-consumer parameter. Later methods find those objects again
 * through the MeasureParams and Tables lookups and through plain strings, so OnDefineTable,
 * OnGetEquipEvents and OnGetEquipGroupValues must build exactly the names the constructor used
 * ("Тт01", "НСот07", "СосТр"). OnDefineTable lists each table's columns and GetTableFieldSettings
 * picks their units from the UnitCode1 setting. OnProcessEquipSettingResponses stores the device's
 * setting responses, OnCheckEquipSettings checks that the needed ones are present and in range,
 * and OnGetTableSpan returns a span for three table parameter ids.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора "SPG762.1-2"
    /// </summary>
    public sealed class EquipTypeInfo_SPG762_1_2 : EquipTypeInfoSpData3
    {
        #region ** Init, Event OnDefine...

        /// <summary>
        /// Runs the whole registration in one pass, and the order of steps matters. Later steps
        /// look objects up by key through this.MeasureParams and this.Tables. A parameter must
        /// therefore be registered before an event group or table field refers to it, and an hourly
        /// table before the daily and monthly tables linked to it. The settings argument goes to
        /// the base constructor before any of this runs.
        /// </summary>
        internal EquipTypeInfo_SPG762_1_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device supports live parameters and archives.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Registers ASDV as the connection type with the All case value. No other connection
            // type is set anywhere in this class.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // OnProcessEquipSettingResponses fills setting 110244 under the key "Version" from the
            // first value of the response with the same id. ReadOnly is set on the object that
            // DefineSettings returns, so the definition and the flag form one statement.
            this.DefineSettings(
                new EquipSettingParam(110244, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)
                ).ReadOnly = true;

            // The list keys below are the same codes that GetTableFieldSettings switches on.
            // Adding a key here without handling it there leaves those fields with no unit.
            EquipSettingParam p1 = this.DefineSettings(
                new EquipSettingParam(110245, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения", EquipSettingParamValueTypeEnum.List)
                );
            // The first character selects the pressure unit and the second selects the volume and
            // mass scale.
            p1.values.Add("00", "МПа, м3, кг");
            // Key "10": the first character '1' gives kgf/cm2 for pressure and the second
            // character '0' gives m3 and kg. GetTableFieldSettings then returns
            // KiloGramForceSquareCentimeter for a pressure field and KiloGram for a mass field.
            p1.values.Add("10", "кгс/см2, м3, кг");
            // Key "01": MPa for pressure with thousands of m3 and tonnes. Under it a volume field
            // gets ThousandMeterCubic, a mass-flow field TonPerHour and a "dPт.." field
            // KiloPascal.
            p1.values.Add("01", "МПа, 1000*м3, т");
            // Key "11" combines both: kgf/cm2 for pressure, ThousandMeterCubic for volume and Ton
            // for mass. A "dPт.." field under this key gets KiloGramForceSquareMeter.
            p1.values.Add("11", "кгс/см2, 1000*м3, т");

            // The serial number setting is defined without a value type argument, unlike the
            // string and list settings around it. OnProcessEquipSettingResponses puts the response
            // with id 109078 into TempData["SerialNumber"] instead of writing it through the
            // settings indexer.
            this.DefineSettings(
                new EquipSettingParam(109078, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора")
                );

            // The archive structure settings are hidden. Their values are stored in TempData when
            // responses are processed.
            this.DefineSettings(
                new EquipSettingParam(110247, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива", EquipSettingParamValueTypeEnum.String)
                ).Visible = false;

            // The hourly structure setting, id 110246, is hidden like the daily one and its
            // response goes to TempData["StructHourArray"]. Its id is lower than that of the daily
            // setting defined just before it, so these ids do not follow the order of definition.
            this.DefineSettings(
                new EquipSettingParam(110246, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива", EquipSettingParamValueTypeEnum.String)
                ).Visible = false;

            // UnitCode2 and UnitCode3 are required by OnCheckEquipSettings. A null value marks the
            // settings as missing.
            this.DefineSettings(
                new EquipSettingParam(109090, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час")
                );

            // OnProcessEquipSettingResponses parses the response for 109091 with int.Parse into
            // the Units3 property, as it does for 109090 into Units2. A non-numeric value from the
            // device makes that parse throw.
            this.DefineSettings(
                new EquipSettingParam(109091, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день")
                );

            // Id 16005 is also the id of the measure parameter "КС" defined below.
            this.DefineSettings(
                new EquipSettingParam(16005, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы данных")
                ).ReadOnly = true;

            // Схема подключения
            this.SchemeSystemType = SchemeSystemTypeEnum.GS;

            #region ** M & S **

            // Each array holds one parameter id per pipeline: index i - 1 belongs to pipeline i.
            // All twelve arrays must keep the same pipeline order and exactly 12 entries, or the
            // loop below will throw or map ids to the wrong pipeline.
            int[] paramIds_TemperatureGas = new int[] {
                109783, 109250, 109362, 109586, 109474, 109167, 110194, 109672, 109854, 109939, 110024, 110109
            };

            // Pressure ids per pipeline, in the same order as the temperature array. Pipeline 1
            // gets 109802 as the id of "Pт01", and pipeline 12 gets 110107 as the id of "Pт12".
            int[] paramIds_PressureGas = new int[] {
                109802, 109269, 109381, 109605, 109493, 109165, 110192, 109691, 109852, 109937, 110022, 110107
            };

            // Standard-volume ids for the "Vт.." parameters. For example, pipeline 3 reads index
            // 2, so "Vт03" gets 109388.
            int[] paramIds_VolumeStandart = new int[] {
                109809, 109276, 109388, 109612, 109500, 109171, 110199, 109698, 109859, 109944, 110029, 110114
            };

            // Working-volume ids for the "Vрт.." parameters. Pipeline 3 reads index 2 and gets
            // 109387, which here happens to be one below its standard-volume id.
            int[] paramIds_VolumeWork = new int[] {
                109808, 109275, 109387, 109611, 109499, 109000, 110200, 109697, 109860, 109945, 110030, 110115
            };

            // Mass ids for the "Mт.." parameters. Pipeline 5 reads index 4 and gets 109501.
            int[] paramIds_Weight = new int[] {
                109810, 109277, 109389, 109613, 109501, 109170, 110198, 109699, 109858, 109943, 110028, 110113
            };

            // Mass-flow ids for the "gт.." parameters; pipeline 1 gets 109812. OnDefineTable gives
            // these fields the WeightExpense group, so their unit is kg/h or t/h depending on
            // UnitCode1.
            int[] paramIds_ExpenseWeight = new int[] {
                109812, 109279, 109391, 109615, 109503, 109168, 110195, 109701, 109855, 109940, 110025, 110110
            };

            // Differential-pressure ids for the "dPт.." parameters. Pipeline 12 reads index 11 and
            // gets 110103.
            int[] paramIds_DifferencePressure = new int[] {
                109776, 109243, 109355, 109579, 109467, 109161, 110188, 109665, 109848, 109933, 110018, 110103
            };

            // Working volume-flow ids, assigned to the "Qот.." names. Pipeline 7 reads index 6 and
            // gets 110196.
            int[] paramIds_ExpenseVolumeWork = new int[] {
                109811, 109278, 109390, 109614, 109502, 109169, 110196, 109700, 109856, 109941, 110026, 110111
            };

            // Standard volume-flow ids, assigned to the "Qт.." names. Pipeline 6 reads index 5 and
            // gets 109053.
            int[] paramIds_ExpenseVolumeStandart = new int[] {
                109723, 109190, 109302, 109526, 109414, 109053, 110197, 109636, 109857, 109942, 110027, 110112
            };

            // The consumer arrays hold six entries, one per measure system 1..6, indexed by s - 1.
            int[] paramIds_VolumeStandartGas = new int[] {
                109766, 109233, 109345, 109569, 109457, 109042
            };

            // Consumer mass ids, indexed by s - 1 like the volume array. "Mп1" gets 109765 and
            // "Mп6" gets 109043.
            int[] paramIds_WeightConsumedGas = new int[] {
                109765, 109232, 109344, 109568, 109456, 109043
            };

            // The device clock parameter, registered with the DateTime common parameter. No table
            // field is built from it, because every table's "Time" field is created by name and
            // type only.
            this.DefineMeasureParam(new MeasureParam("Time", 110249, CommonParamEnum.DateTime));
            // The contract hour and contract day use the same ids as the settings UnitCode2 and
            // UnitCode3.
            this.DefineMeasureParam(new MeasureParam("ContractTime", 109090, CommonParamEnum.ContractTime));
            // This id equals that of the UnitCode3 setting. The parameter and the Units3 value
            // parsed in OnProcessEquipSettingResponses therefore both come from device id 109091.
            this.DefineMeasureParam(new MeasureParam("ContractDay", 109091, CommonParamEnum.ContractDay));
            // Registered as CrcSettings. The read-only setting "CrcSettings" receives the first
            // value of the response with the same id 16005.
            this.DefineMeasureParam(new MeasureParam("КС", 16005, CommonParamEnum.CrcSettings));

            // "tи" is defined by its parameter group only, without an id.
            this.DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork));
            // Pб appears in the group 1 tables and alone in the group 2 tables. Both use the
            // Pressure unit group, so its unit follows the first character of UnitCode1.
            this.DefineMeasureParam(new MeasureParam("Pб", 109113, CommonParamEnum.PressureBarometric));
            // Тнв appears in the group 1 and group 3 tables with the fixed Celsius type. As
            // GetTableFieldSettings notes, such fields get no unit from UnitCode1.
            this.DefineMeasureParam(new MeasureParam("Тнв", 109112, CommonParamEnum.TemperatureOutside));

            // Each status word is defined before its event group because the group is looked up
            // through MeasureParams by the same key.
            this.DefineMeasureParam(new MeasureParam("СосТр", 16001, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            // The group name must equal the name checked in OnGetEquipEvents and
            // OnGetEquipGroupValues. Renaming it on one side only removes its events.
            this.DefineEquipEventGroup(this.MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));

            // The consumer status word. OnGetEquipGroupValues reads up to seven characters of its
            // string, and OnGetEquipEvents defines events 0..6 for its group.
            this.DefineMeasureParam(new MeasureParam("СосПт", 16002, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));

            // "ВыхК" passes false where the other status words pass true, and it uses the
            // bit-string format with the low bit on the left.
            this.DefineMeasureParam(new MeasureParam("ВыхК", 16003, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            // OnGetEquipEvents defines only event 0 for this group. OnGetEquipGroupValues has no
            // branch for "ВыхК", so it returns null for it.
            this.DefineEquipEventGroup(this.MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));

            // The input word passes true where "ВыхК" passes false, yet both use the
            // low-bit-on-the-left string format.
            this.DefineMeasureParam(new MeasureParam("ВхК", 16004, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            // As with "ВыхК", this group gets only event 0 and no conversion in
            // OnGetEquipGroupValues.
            this.DefineEquipEventGroup(this.MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));

            // Тэги: Принадлежные системам
            for (int s = 1; s <= 6; s++)
            {
                // Systems are numbered 1..6. OnGetEquipEvents finds each one with First by Number
                // when it defines the "СосПт" events, so a missing number would make First throw
                // there.
                var ms = new MeasureSystem(s, $"ИС {s}");
                // The system is registered before the two consumer parameters that take ms.
                this.DefineMeasureSystem(ms);
                // Consumer parameter names use the plain number ("Vп1"). OnDefineTable uses these
                // same names.
                this.DefineMeasureParam(new MeasureParam(ms, "Vп" + s.ToString(), paramIds_VolumeStandartGas[s - 1], CommonParamEnum.VolumeStandartGas));
                // Both consumer parameters belong to ms. For example, s = 3 defines "Vп3" with id
                // 109345 and "Mп3" with id 109344, both tied to system 3.
                this.DefineMeasureParam(new MeasureParam(ms, "Mп" + s.ToString(), paramIds_WeightConsumedGas[s - 1], CommonParamEnum.WeightConsumedGas));
            }

            // Тэги: Комплексные
            MeasureChannelGroup gT = new MeasureChannelGroup(1, "Трубопроводы");
            // The group is registered before the loop because each channel created below takes gT.
            this.DefineMeasureChannelGroup(gT);

            // i runs from 1 to 12 and every id array is read at i - 1, so i = 12 reads entry 11,
            // the last of the twelve.
            for (int i = 1; i <= 12; i++)
            {
                // Pipelines are not tied to any measure system.
                MeasureChannel c = new MeasureChannel(gT, i, $"Трубопровод {i}", null, SchemeChannelTypeEnum.GS);
                // The channel is registered before its parameters, and each MeasureParam below
                // takes c, which ties it to this pipeline. OnGetEquipEvents later finds the
                // channel again by its number i.
                this.DefineMeasureChannel(c);

                // "tот.." is defined without an id, and "НСот.." further down is too.
                this.DefineMeasureParam(new MeasureParam(c, "tот" + i.ToString("00")));
                // Names are padded to two digits ("Тт01"). OnDefineTable and OnGetEquipEvents
                // build the same strings, and the latter parses the number back out of them.
                this.DefineMeasureParam(new MeasureParam(c, "Тт" + i.ToString("00"), paramIds_TemperatureGas[i - 1], CommonParamEnum.Temperature));
                // Pт.. fields use the Pressure unit group, so they get MPa or kgf/cm2 from the
                // first character of UnitCode1.
                this.DefineMeasureParam(new MeasureParam(c, "Pт" + i.ToString("00"), paramIds_PressureGas[i - 1], CommonParamEnum.Pressure));
                // For i = 1 this defines "Vт01" with id 109809.
                this.DefineMeasureParam(new MeasureParam(c, "Vт" + i.ToString("00"), paramIds_VolumeStandart[i - 1], CommonParamEnum.VolumeStandart));
                // The working-volume name puts "р" before "т" ("Vрт01"), and OnDefineTable builds
                // the same string for its lookup.
                this.DefineMeasureParam(new MeasureParam(c, "Vрт" + i.ToString("00"), paramIds_VolumeWork[i - 1], CommonParamEnum.VolumeWork));
                // Mт.. fields use the Weight group, so they switch between kg and t with the
                // second character of UnitCode1.
                this.DefineMeasureParam(new MeasureParam(c, "Mт" + i.ToString("00"), paramIds_Weight[i - 1], CommonParamEnum.Weight));
                // gт.. fields use the WeightExpense group and get kg/h or t/h.
                this.DefineMeasureParam(new MeasureParam(c, "gт" + i.ToString("00"), paramIds_ExpenseWeight[i - 1], CommonParamEnum.ExpenseWeight));
                // Qот.. takes the working volume-flow ids and Qт.. on the next line takes the
                // standard ones. For i = 5 they are 109502 and 109414.
                this.DefineMeasureParam(new MeasureParam(c, "Qот" + i.ToString("00"), paramIds_ExpenseVolumeWork[i - 1], CommonParamEnum.ExpenseVolumeWork));
                this.DefineMeasureParam(new MeasureParam(c, "Qт" + i.ToString("00"), paramIds_ExpenseVolumeStandart[i - 1], CommonParamEnum.ExpenseVolumeStandart));
                // GetTableFieldSettings tests the "dPт" prefix with StartsWith to choose kPa or
                // kgf/m2 instead of MPa or kgf/cm2. Renaming the prefix changes those units.
                this.DefineMeasureParam(new MeasureParam(c, "dPт" + i.ToString("00"), paramIds_DifferencePressure[i - 1], CommonParamEnum.DifferenceOfPressure));

                // Created as StatusWordChannel with no id. The loop below attaches an event group
                // of the same name, and OnDefineTable adds the parameter as an event pair with
                // Int32 data.
                this.DefineMeasureParam(new MeasureParam(c, "НСот" + i.ToString("00"), CommonParamEnum.StatusWordChannel));
            }

            // This loop runs after all channels are created, so every "НСот.." parameter already
            // exists when it is looked up.
            for (int i = 1; i <= 12; i++)
            {
                // Each group name equals its parameter name. OnGetEquipEvents removes the first
                // four characters and parses the rest, so "НСот01" gives channel 1 and "НСот12"
                // gives channel 12.
                this.DefineEquipEventGroup(this.MeasureParams["НСот" + i.ToString("00")],
                    new EquipEventGroup("НСот" + i.ToString("00"), BitNumberStyleEnum.BitNumber));
            }

            #endregion

            #region ** Tables **

            // Only group 1 is created with true. The tables of each group are defined hourly
            // first, then daily and monthly.
            this.DefineTable(new TableInfo(109128, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
            // Daily and monthly tables are linked to the hourly table of their group, so the
            // hourly table must be defined first or the this.Tables lookup throws.
            this.DefineTable(new TableInfo(109129, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), this.Tables[109128]);
            // The 24 monthly rows match the two years noted in OnDefineTable. OnDefineTable gives
            // 109128, 109129 and 109130 one shared field list.
            this.DefineTable(new TableInfo(109130, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), this.Tables[109128]);
            // Group 2 starts here, and every table from this one on is created with false. The
            // depth 1080 matches the 45 days noted in OnDefineTable: 45 × 24 = 1080 hours.
            this.DefineTable(new TableInfo(109114, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // The daily table of group 2 is linked to 109114. Its 366 rows match the one year
            // noted in OnDefineTable.
            this.DefineTable(new TableInfo(109115, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109114]);
            this.DefineTable(new TableInfo(109116, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109114]);
            // Group 3, whose tables hold only Тнв next to Time.
            this.DefineTable(new TableInfo(109117, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109118, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109117]);
            this.DefineTable(new TableInfo(109119, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109117]);
            // Group 4, whose tables hold only tи next to Time.
            this.DefineTable(new TableInfo(109120, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109121, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109120]);
            // After the four groups the remaining tables come in triples, one per parameter and
            // pipeline or consumer, in the order Тт, Pт, Mт, Vт, Vрт, tот, Д1т, Д2т, НСот, Mп, Vп.
            this.DefineTable(new TableInfo(109122, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109120]);

            // Тт01
            this.DefineTable(new TableInfo(109801, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // In every triple the daily and monthly tables are linked to the hourly table defined
            // just above them. For pipeline 1 the three ids count down: 109801, 109800, 109799.
            this.DefineTable(new TableInfo(109800, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109801]);
            this.DefineTable(new TableInfo(109799, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109801]);
            // Тт02
            this.DefineTable(new TableInfo(109268, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pipeline 2's triple also counts down, from 109268.
            this.DefineTable(new TableInfo(109267, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109268]);
            this.DefineTable(new TableInfo(109266, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109268]);
            // Тт03
            this.DefineTable(new TableInfo(109380, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109380]);
            this.DefineTable(new TableInfo(109378, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109380]);
            // Тт04
            this.DefineTable(new TableInfo(109604, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109603, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109604]);
            this.DefineTable(new TableInfo(109602, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109604]);
            // Тт05
            this.DefineTable(new TableInfo(109492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109492]);
            this.DefineTable(new TableInfo(109490, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109492]);
            // Тт06
            this.DefineTable(new TableInfo(109007, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // For pipeline 6 the ids count up instead (109007, 109008, 109009). No id can be
            // derived from another by a fixed step, so each must be copied exactly into
            // OnDefineTable.
            this.DefineTable(new TableInfo(109008, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109007]);
            this.DefineTable(new TableInfo(109009, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109007]);
            // Тт07
            this.DefineTable(new TableInfo(110210, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pipeline 7 uses ids above 110000 in every block, here 110210, 110211 and 110212.
            this.DefineTable(new TableInfo(110211, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110210]);
            this.DefineTable(new TableInfo(110212, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110210]);
            // Тт08
            this.DefineTable(new TableInfo(109688, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pipeline 8 counts up from 109688, unlike pipelines 1 to 5.
            this.DefineTable(new TableInfo(109689, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109688]);
            this.DefineTable(new TableInfo(109690, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109688]);
            // Тт09
            this.DefineTable(new TableInfo(109870, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109871, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109870]);
            this.DefineTable(new TableInfo(109872, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109870]);
            // Тт10
            this.DefineTable(new TableInfo(109955, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109956, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109955]);
            this.DefineTable(new TableInfo(109957, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109955]);
            // Тт11
            this.DefineTable(new TableInfo(110040, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110041, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110040]);
            this.DefineTable(new TableInfo(110042, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110040]);
            // Тт12
            this.DefineTable(new TableInfo(110125, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110126, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110125]);
            this.DefineTable(new TableInfo(110127, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110125]);

            // Pт01
            this.DefineTable(new TableInfo(109798, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pressure triples follow the temperature ones. Pipeline 1 counts down from 109798, as
            // Тт01 counts down from 109801.
            this.DefineTable(new TableInfo(109797, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109798]);
            this.DefineTable(new TableInfo(109796, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109798]);
            // Pт02
            this.DefineTable(new TableInfo(109265, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109264, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109265]);
            this.DefineTable(new TableInfo(109263, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109265]);
            // Pт03
            this.DefineTable(new TableInfo(109377, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109376, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109377]);
            this.DefineTable(new TableInfo(109375, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109377]);
            // Pт04
            this.DefineTable(new TableInfo(109601, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109600, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109601]);
            this.DefineTable(new TableInfo(109599, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109601]);
            // Pт05
            this.DefineTable(new TableInfo(109489, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109489]);
            this.DefineTable(new TableInfo(109487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109489]);
            // Pт06
            this.DefineTable(new TableInfo(109010, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pipeline 6 again counts up, from 109010.
            this.DefineTable(new TableInfo(109011, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109010]);
            this.DefineTable(new TableInfo(109012, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109010]);
            // Pт07
            this.DefineTable(new TableInfo(110213, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110214, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110213]);
            this.DefineTable(new TableInfo(110215, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110213]);
            // Pт08
            this.DefineTable(new TableInfo(109685, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109686, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109685]);
            this.DefineTable(new TableInfo(109687, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109685]);
            // Pт09
            this.DefineTable(new TableInfo(109873, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109874, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109873]);
            this.DefineTable(new TableInfo(109875, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109873]);
            // Pт10
            this.DefineTable(new TableInfo(109958, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109959, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109958]);
            this.DefineTable(new TableInfo(109960, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109958]);
            // Pт11
            this.DefineTable(new TableInfo(110043, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110044, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110043]);
            this.DefineTable(new TableInfo(110045, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110043]);
            // Pт12
            this.DefineTable(new TableInfo(110128, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110129, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110128]);
            this.DefineTable(new TableInfo(110130, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110128]);

            // Mт01
            this.DefineTable(new TableInfo(109795, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109794, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109795]);
            // The monthly id of Mт01, 109770, is not next to its hourly and daily ids 109795 and
            // 109794. OnDefineTable lists the same three ids under one case.
            this.DefineTable(new TableInfo(109770, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109795]);
            // Mт02
            this.DefineTable(new TableInfo(109262, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109261, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109262]);
            this.DefineTable(new TableInfo(109237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109262]);
            // Mт03
            this.DefineTable(new TableInfo(109374, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109373, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109374]);
            this.DefineTable(new TableInfo(109349, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109374]);
            // Mт04
            this.DefineTable(new TableInfo(109598, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109597, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109598]);
            this.DefineTable(new TableInfo(109573, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109598]);
            // Mт05
            this.DefineTable(new TableInfo(109486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109486]);
            this.DefineTable(new TableInfo(109461, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109486]);
            // Mт06
            this.DefineTable(new TableInfo(109013, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109014, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109013]);
            this.DefineTable(new TableInfo(109015, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109013]);
            // Mт07
            this.DefineTable(new TableInfo(110216, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110217, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110216]);
            this.DefineTable(new TableInfo(110218, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110216]);
            // Mт08
            this.DefineTable(new TableInfo(109684, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109683, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109684]);
            this.DefineTable(new TableInfo(109660, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109684]);
            // Mт09
            this.DefineTable(new TableInfo(109876, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109877, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109876]);
            this.DefineTable(new TableInfo(109878, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109876]);
            // Mт10
            this.DefineTable(new TableInfo(109961, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109962, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109961]);
            this.DefineTable(new TableInfo(109963, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109961]);
            // Mт11
            this.DefineTable(new TableInfo(110046, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110047, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110046]);
            this.DefineTable(new TableInfo(110048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110046]);
            // Mт12
            this.DefineTable(new TableInfo(110131, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110132, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110131]);
            this.DefineTable(new TableInfo(110133, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110131]);

            // Vт01
            this.DefineTable(new TableInfo(109739, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // The daily id of Vт01, 109781, is higher than both its hourly id 109739 and its
            // monthly id 109748. The case labels in OnDefineTable use the same three numbers.
            this.DefineTable(new TableInfo(109781, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109739]);
            this.DefineTable(new TableInfo(109748, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109739]);
            // Vт02
            this.DefineTable(new TableInfo(109206, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109248, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109206]);
            this.DefineTable(new TableInfo(109215, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109206]);
            // Vт03
            this.DefineTable(new TableInfo(109318, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109360, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109318]);
            this.DefineTable(new TableInfo(109327, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109318]);
            // Vт04
            this.DefineTable(new TableInfo(109542, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109584, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109542]);
            this.DefineTable(new TableInfo(109551, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109542]);
            // Vт05
            this.DefineTable(new TableInfo(109430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109430]);
            this.DefineTable(new TableInfo(109439, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109430]);
            // Vт06
            this.DefineTable(new TableInfo(109016, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Pipeline 6's volume triple counts up from 109016, following the pattern of its other
            // blocks.
            this.DefineTable(new TableInfo(109017, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109016]);
            this.DefineTable(new TableInfo(109018, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109016]);
            // Vт07
            this.DefineTable(new TableInfo(110219, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110220, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110219]);
            this.DefineTable(new TableInfo(110221, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110219]);
            // Vт08
            this.DefineTable(new TableInfo(109649, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109670, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109649]);
            this.DefineTable(new TableInfo(109657, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109649]);
            // Vт09
            this.DefineTable(new TableInfo(109879, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109880, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109879]);
            this.DefineTable(new TableInfo(109881, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109879]);
            // Vт10
            this.DefineTable(new TableInfo(109964, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109965, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109964]);
            this.DefineTable(new TableInfo(109966, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109964]);
            // Vт11
            this.DefineTable(new TableInfo(110049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110050, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110049]);
            this.DefineTable(new TableInfo(110051, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110049]);
            // Vт12
            this.DefineTable(new TableInfo(110134, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110135, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110134]);
            this.DefineTable(new TableInfo(110136, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110134]);

            // Vрт01
            this.DefineTable(new TableInfo(109747, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Working-volume triples. Pipeline 1 counts down from 109747.
            this.DefineTable(new TableInfo(109746, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109747]);
            this.DefineTable(new TableInfo(109745, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109747]);
            // Vрт02
            this.DefineTable(new TableInfo(109214, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109213, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109214]);
            this.DefineTable(new TableInfo(109212, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109214]);
            // Vрт03
            this.DefineTable(new TableInfo(109326, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109325, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109326]);
            this.DefineTable(new TableInfo(109324, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109326]);
            // Vрт04
            this.DefineTable(new TableInfo(109550, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109549, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109550]);
            this.DefineTable(new TableInfo(109548, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109550]);
            // Vрт05
            this.DefineTable(new TableInfo(109438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109438]);
            this.DefineTable(new TableInfo(109436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109438]);
            // Vрт06
            this.DefineTable(new TableInfo(109019, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109020, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109019]);
            this.DefineTable(new TableInfo(109021, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109019]);
            // Vрт07
            this.DefineTable(new TableInfo(110222, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110223, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110222]);
            this.DefineTable(new TableInfo(110224, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110222]);
            // Vрт08
            this.DefineTable(new TableInfo(109656, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109655, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109656]);
            this.DefineTable(new TableInfo(109654, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109656]);
            // Vрт09
            this.DefineTable(new TableInfo(109882, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109883, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109882]);
            this.DefineTable(new TableInfo(109884, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109882]);
            // Vрт10
            this.DefineTable(new TableInfo(109967, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109968, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109967]);
            this.DefineTable(new TableInfo(109969, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109967]);
            // Vрт11
            this.DefineTable(new TableInfo(110052, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110053, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110052]);
            this.DefineTable(new TableInfo(110054, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110052]);
            // Vрт12
            this.DefineTable(new TableInfo(110137, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110138, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110137]);
            this.DefineTable(new TableInfo(110139, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110137]);

            // tот01
            this.DefineTable(new TableInfo(109744, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Triples for the "tот.." hour counters. OnDefineTable adds their fields with
            // DefineMakeTotal and the Hour unit type.
            this.DefineTable(new TableInfo(109743, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109744]);
            this.DefineTable(new TableInfo(109742, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109744]);
            // tот02
            this.DefineTable(new TableInfo(109211, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109210, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109211]);
            this.DefineTable(new TableInfo(109209, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109211]);
            // tот03
            this.DefineTable(new TableInfo(109323, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109322, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109323]);
            this.DefineTable(new TableInfo(109321, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109323]);
            // tот04
            this.DefineTable(new TableInfo(109547, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109546, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109547]);
            this.DefineTable(new TableInfo(109545, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109547]);
            // tот05
            this.DefineTable(new TableInfo(109435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109435]);
            this.DefineTable(new TableInfo(109433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109435]);
            // tот06
            this.DefineTable(new TableInfo(109022, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109023, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109022]);
            this.DefineTable(new TableInfo(109024, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109022]);
            // tот07
            this.DefineTable(new TableInfo(110228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110229, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110228]);
            this.DefineTable(new TableInfo(110230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110228]);
            // tот08
            this.DefineTable(new TableInfo(109653, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109652, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109653]);
            this.DefineTable(new TableInfo(109651, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109653]);
            // tот09
            this.DefineTable(new TableInfo(109888, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109889, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109888]);
            this.DefineTable(new TableInfo(109890, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109888]);
            // tот10
            this.DefineTable(new TableInfo(109973, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109974, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109973]);
            this.DefineTable(new TableInfo(109975, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109973]);
            // tот11
            this.DefineTable(new TableInfo(110058, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110059, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110058]);
            this.DefineTable(new TableInfo(110060, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110058]);
            // tот12
            this.DefineTable(new TableInfo(110143, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110144, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110143]);
            this.DefineTable(new TableInfo(110145, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110143]);

            // Д1т01
            this.DefineTable(new TableInfo(109730, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Д1т triples have no measure parameter behind them. For pipeline 1 the ids step by
            // ten: 109730, 109740, 109750.
            this.DefineTable(new TableInfo(109740, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109730]);
            this.DefineTable(new TableInfo(109750, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109730]);
            // Д1т02
            this.DefineTable(new TableInfo(109197, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109207, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109197]);
            this.DefineTable(new TableInfo(109217, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109197]);
            // Д1т03
            this.DefineTable(new TableInfo(109309, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109319, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109309]);
            this.DefineTable(new TableInfo(109329, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109309]);
            // Д1т04
            this.DefineTable(new TableInfo(109533, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109543, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109533]);
            this.DefineTable(new TableInfo(109553, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109533]);
            // Д1т05
            this.DefineTable(new TableInfo(109421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109421]);
            this.DefineTable(new TableInfo(109441, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109421]);
            // Д1т06
            this.DefineTable(new TableInfo(109025, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109026, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109025]);
            this.DefineTable(new TableInfo(109027, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109025]);
            // Д1т07
            this.DefineTable(new TableInfo(110231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110232, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110231]);
            this.DefineTable(new TableInfo(110233, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110231]);
            // Д1т08
            this.DefineTable(new TableInfo(109642, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // For pipeline 8 the Д1т ids are 109642, 109650 and 109659, with uneven gaps.
            this.DefineTable(new TableInfo(109650, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109642]);
            this.DefineTable(new TableInfo(109659, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109642]);
            // Д1т09
            this.DefineTable(new TableInfo(109891, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109892, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109891]);
            this.DefineTable(new TableInfo(109893, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109891]);
            // Д1т10
            this.DefineTable(new TableInfo(109976, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109977, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109976]);
            this.DefineTable(new TableInfo(109978, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109976]);
            // Д1т11
            this.DefineTable(new TableInfo(110061, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110062, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110061]);
            this.DefineTable(new TableInfo(110063, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110061]);
            // Д1т12
            this.DefineTable(new TableInfo(110146, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110147, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110146]);
            this.DefineTable(new TableInfo(110148, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110146]);

            // Д2т01
            this.DefineTable(new TableInfo(109738, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Д2т triples also have name-only fields. Pipeline 1 counts down from 109738.
            this.DefineTable(new TableInfo(109737, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109738]);
            this.DefineTable(new TableInfo(109736, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109738]);
            // Д2т02
            this.DefineTable(new TableInfo(109205, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109204, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109205]);
            this.DefineTable(new TableInfo(109203, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109205]);
            // Д2т03
            this.DefineTable(new TableInfo(109317, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109316, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109317]);
            this.DefineTable(new TableInfo(109315, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109317]);
            // Д2т04
            this.DefineTable(new TableInfo(109541, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109540, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109541]);
            this.DefineTable(new TableInfo(109539, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109541]);
            // Д2т05
            this.DefineTable(new TableInfo(109429, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109428, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109429]);
            this.DefineTable(new TableInfo(109427, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109429]);
            // Д2т06
            this.DefineTable(new TableInfo(109028, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109029, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109028]);
            this.DefineTable(new TableInfo(109030, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109028]);
            // Д2т07
            this.DefineTable(new TableInfo(110234, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110235, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110234]);
            this.DefineTable(new TableInfo(110236, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110234]);
            // Д2т08
            this.DefineTable(new TableInfo(109648, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109647, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109648]);
            this.DefineTable(new TableInfo(109646, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109648]);
            // Д2т09
            this.DefineTable(new TableInfo(109894, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109895, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109894]);
            this.DefineTable(new TableInfo(109896, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109894]);
            // Д2т10
            this.DefineTable(new TableInfo(109979, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109980, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109979]);
            this.DefineTable(new TableInfo(109981, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109979]);
            // Д2т11
            this.DefineTable(new TableInfo(110064, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110065, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110064]);
            this.DefineTable(new TableInfo(110066, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110064]);
            // Д2т12
            this.DefineTable(new TableInfo(110149, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110150, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110149]);
            this.DefineTable(new TableInfo(110151, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110149]);

            // НСот01
            this.DefineTable(new TableInfo(109735, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Status-word triples per pipeline. OnDefineTable adds the value with DefineEventPair,
            // so its bits can be matched to the "НСот.." events.
            this.DefineTable(new TableInfo(109734, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109735]);
            this.DefineTable(new TableInfo(109733, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109735]);
            // НСот02
            this.DefineTable(new TableInfo(109202, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109201, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109202]);
            this.DefineTable(new TableInfo(109200, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109202]);
            // НСот03
            this.DefineTable(new TableInfo(109314, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109313, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109314]);
            this.DefineTable(new TableInfo(109312, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109314]);
            // НСот04
            this.DefineTable(new TableInfo(109538, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109537, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109538]);
            this.DefineTable(new TableInfo(109536, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109538]);
            // НСот05
            this.DefineTable(new TableInfo(109426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109426]);
            this.DefineTable(new TableInfo(109424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109426]);
            // НСот06
            this.DefineTable(new TableInfo(109031, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109032, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109031]);
            this.DefineTable(new TableInfo(109033, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109031]);
            // НСот07
            this.DefineTable(new TableInfo(110237, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110237]);
            this.DefineTable(new TableInfo(110239, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110237]);
            // НСот08
            this.DefineTable(new TableInfo(109645, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109644, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109645]);
            this.DefineTable(new TableInfo(109643, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109645]);
            // НСот09
            this.DefineTable(new TableInfo(109897, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109898, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109897]);
            this.DefineTable(new TableInfo(109899, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109897]);
            // НСот10
            this.DefineTable(new TableInfo(109982, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109983, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109982]);
            this.DefineTable(new TableInfo(109984, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109982]);
            // НСот11
            this.DefineTable(new TableInfo(110067, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110068, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110067]);
            this.DefineTable(new TableInfo(110069, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110067]);
            // НСот12
            this.DefineTable(new TableInfo(110152, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(110153, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[110152]);
            this.DefineTable(new TableInfo(110154, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[110152]);

            // Mп1
            this.DefineTable(new TableInfo(109764, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Consumer mass triples, six in all, one per system. Their names use a single digit
            // ("Mп1").
            this.DefineTable(new TableInfo(109763, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109764]);
            this.DefineTable(new TableInfo(109751, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109764]);
            // Mп2
            this.DefineTable(new TableInfo(109231, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109230, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109231]);
            this.DefineTable(new TableInfo(109218, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109231]);
            // Mп3
            this.DefineTable(new TableInfo(109343, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109342, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109343]);
            this.DefineTable(new TableInfo(109330, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109343]);
            // Mп4
            this.DefineTable(new TableInfo(109567, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109566, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109567]);
            this.DefineTable(new TableInfo(109554, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109567]);
            // Mп5
            this.DefineTable(new TableInfo(109455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109455]);
            this.DefineTable(new TableInfo(109442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109455]);
            // Mп6
            this.DefineTable(new TableInfo(109044, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Consumer 6's ids count up from 109044, like the pipeline 6 triples.
            this.DefineTable(new TableInfo(109045, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109044]);
            this.DefineTable(new TableInfo(109046, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109044]);

            // Vп1
            this.DefineTable(new TableInfo(109761, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Consumer volume triples. The daily id of Vп1, 109771, is above both its hourly id
            // 109761 and its monthly id 109759.
            this.DefineTable(new TableInfo(109771, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109761]);
            this.DefineTable(new TableInfo(109759, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109761]);
            // Vп2
            this.DefineTable(new TableInfo(109228, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109238, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109228]);
            this.DefineTable(new TableInfo(109226, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109228]);
            // Vп3
            this.DefineTable(new TableInfo(109340, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109350, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109340]);
            this.DefineTable(new TableInfo(109338, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109340]);
            // Vп4
            this.DefineTable(new TableInfo(109564, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109574, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109564]);
            this.DefineTable(new TableInfo(109562, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109564]);
            // Vп5
            this.DefineTable(new TableInfo(109452, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109462, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109452]);
            this.DefineTable(new TableInfo(109450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109452]);
            // Vп6
            this.DefineTable(new TableInfo(109047, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(109048, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[109047]);
            this.DefineTable(new TableInfo(109049, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[109047]);

            #endregion

            // Version and serial number are read with the SpData3 algorithm at the given
            // positions. The pairs differ only in the second number: 0 for the version, 2 for the
            // serial number.
            this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            this.VersionPositions = new int[] { 255, 0 };
            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            this.SerialNumberPositions = new int[] { 255, 2 };
        }

        /// <summary>
        /// The switch has no default branch. A table id not listed here gets no fields at all, so
        /// every table defined in the constructor needs a matching case.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The table's ParamId selects the case. Every case adds the DateTime field "Time"
            // first and then its value fields, so Time comes first in every table defined here.
            switch (args.Table.ParamId)
            {
                // All three archive depths of group 1 share one field list, so hourly, daily and
                // monthly rows have the same columns.
                case 109128: // Таблица часовых архивов 1080 (45 дней) ID = 109128
                case 109129: // Таблица среднесуточных архивах 366 (1 год) ID = 109129
                case 109130: // Таблица месячных архивах 24 (2 года) ID = 109130
                    #region ** Архивы 1 **

                    // The five definitions before the loop (Time, tи, tио, Pб, Тнв) come first in
                    // the group 1 column order, ahead of every pipeline field.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // Fields passed to DefineMakeTotal are counted values such as hours, mass and
                    // volume. Instantaneous values such as pressure and temperature are added as
                    // plain fields.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // "tио" is not tied to any measure parameter, so it is filled from the archive
                    // only.
                    args.DefineMakeTotal(new TableFieldInfo("tио", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // Pб uses a unit group, so its unit follows UnitCode1. Тнв on the next line
                    // uses the fixed Celsius type.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                    // Fields are added pipeline by pipeline, with all fields of pipeline 01 before
                    // those of 02. Changing this order changes the column order of the group 1
                    // tables.
                    for (int i = 1; i <= 12; i++)
                    {
                        // tот.. has no device id, but it exists in MeasureParams from the
                        // constructor's channel loop, so this lookup finds it for every i from 1
                        // to 12.
                        args.DefineMakeTotal(
                            new TableFieldInfo(this.MeasureParams["tот" + i.ToString("00")], "tот" + i.ToString("00"), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        // dPт.. is the only pressure field here whose name starts with "dPт", so
                        // GetTableFieldSettings gives it kPa or kgf/m2.
                        args.Fields.Add(
                            new TableFieldInfo(this.MeasureParams["dPт" + i.ToString("00")], "dPт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        // VolumeExpense gives m3/h or thousands of m3 per hour from the second
                        // character of UnitCode1.
                        args.Fields.Add(
                            new TableFieldInfo(this.MeasureParams["Qот" + i.ToString("00")], "Qот" + i.ToString("00"), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double));
                        // WeightExpense gives kg/h or t/h from the same character.
                        args.Fields.Add(
                            new TableFieldInfo(this.MeasureParams["gт" + i.ToString("00")], "gт" + i.ToString("00"), MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.Double));
                        // Temperature uses the fixed Celsius type, so UnitCode1 does not affect
                        // it.
                        args.Fields.Add(
                            new TableFieldInfo(this.MeasureParams["Тт" + i.ToString("00")], "Тт" + i.ToString("00"), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        // Pт.. gets MPa or kgf/cm2 from the first character of UnitCode1.
                        args.Fields.Add(
                            new TableFieldInfo(this.MeasureParams["Pт" + i.ToString("00")], "Pт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        // Д1т and Д2т have no measure parameter and no unit, so
                        // GetTableFieldSettings returns null for them.
                        args.Fields.Add(
                            new TableFieldInfo("Д1т" + i.ToString("00"), TableFieldDataType.Double));
                        args.Fields.Add(
                            new TableFieldInfo("Д2т" + i.ToString("00"), TableFieldDataType.Double));
                        // Mass, both volumes and the consumer values below are the counted fields
                        // of each pipeline block, all added through DefineMakeTotal.
                        args.DefineMakeTotal(
                            new TableFieldInfo(this.MeasureParams["Mт" + i.ToString("00")], "Mт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                        args.DefineMakeTotal(
                            new TableFieldInfo(this.MeasureParams["Vт" + i.ToString("00")], "Vт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                        args.DefineMakeTotal(
                            new TableFieldInfo(this.MeasureParams["Vрт" + i.ToString("00")], "Vрт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                        // The pipeline status word is added as an event pair with Int32 data, so
                        // its bits map to the events defined for the "НСот.." groups.
                        args.DefineEventPair(
                            new TableFieldInfo(this.MeasureParams["НСот" + i.ToString("00")], "НСот" + i.ToString("00"), TableFieldDataType.Int32));
                        // Only six consumers exist, so the Mп/Vп fields are added while i is 1..6.
                        // Their names use a single digit ("Mп1"), unlike the two-digit pipeline
                        // names.
                        if (i <= 6)
                        {
                            // For i = 4 this adds "Mп4" and then "Vп4" right after the "НСот04"
                            // pair, so the consumer columns sit inside the blocks of pipelines 1
                            // to 6.
                            args.DefineMakeTotal(
                                new TableFieldInfo(this.MeasureParams["Mп" + i.ToString()], "Mп" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                            args.DefineMakeTotal(
                                new TableFieldInfo(this.MeasureParams["Vп" + i.ToString()], "Vп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                        }
                    }

                    // Counting calls: 5 before the loop, 12 per pipeline over 12 pipelines, and 2
                    // per consumer over 6 consumers. That is 5 + 144 + 12 = 161 field definitions
                    // for each group 1 table.
                    break;
                    #endregion

                // Groups 2, 3 and 4 each hold a single value next to Time.
                case 109114: // Таблица часовых архивов 1080 (45 дней) ID = 109114
                case 109115: // Таблица среднесуточных архивах 366 (1 год) ID = 109115
                case 109116: // Таблица месячных архивах 24 (2 года) ID = 109116
                    #region ** Архивы 2 **

                    // Group 2 repeats Pб with the same Pressure unit group as group 1, so both
                    // switch units together.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                    #endregion

                case 109117: // Таблица часовых архивов 1080 (45 дней) ID = 109117
                case 109118: // Таблица среднесуточных архивах 366 (1 год) ID = 109118
                case 109119: // Таблица месячных архивах 24 (2 года) ID = 109119
                    #region ** Архивы 3 **

                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Тнв again uses the fixed Celsius type, as in group 1.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                    #endregion

                case 109120: // Таблица часовых архивов 1080 (45 дней) ID = 109120
                case 109121: // Таблица среднесуточных архивах 366 (1 год) ID = 109121
                case 109122: // Таблица месячных архивах 24 (2 года) ID = 109122
                    #region ** Архивы 4 **

                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // tи is added through DefineMakeTotal with the Hour type, the same call as in
                    // group 1.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                    #endregion

                #region ** Тт **

                // Each case below lists the hourly, daily and monthly ids of one parameter's
                // tables and gives them the same two columns: Time and that parameter.
                case 109801:
                case 109800:
                case 109799:
                    // The case labels list the hourly, daily and monthly ids in the order the
                    // constructor defined them. Only the exact ids matter to the switch.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Тт fields use the fixed Celsius type, so UnitCode1 does not affect them.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109268:
                case 109267:
                case 109266:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109380:
                case 109379:
                case 109378:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109604:
                case 109603:
                case 109602:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109492:
                case 109491:
                case 109490:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109007:
                case 109008:
                case 109009:
                    // Pipeline 6's labels ascend (109007 to 109009), unlike pipeline 1's, matching
                    // the constructor.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 110210:
                case 110211:
                case 110212:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109688:
                case 109689:
                case 109690:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109870:
                case 109871:
                case 109872:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 109955:
                case 109956:
                case 109957:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 110040:
                case 110041:
                case 110042:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 110125:
                case 110126:
                case 110127:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Pт **

                case 109798:
                case 109797:
                case 109796:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Pт fields use the Pressure group. With UnitCode1 "10", a "Pт01" value is
                    // shown in kgf/cm2.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109265:
                case 109264:
                case 109263:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109377:
                case 109376:
                case 109375:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109601:
                case 109600:
                case 109599:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109489:
                case 109488:
                case 109487:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109010:
                case 109011:
                case 109012:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 110213:
                case 110214:
                case 110215:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109685:
                case 109686:
                case 109687:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109873:
                case 109874:
                case 109875:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 109958:
                case 109959:
                case 109960:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 110043:
                case 110044:
                case 110045:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 110128:
                case 110129:
                case 110130:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Mт **

                // Mass, volume, hours and consumer totals use DefineMakeTotal, as in group 1.
                // Temperature, pressure and Д1т/Д2т use plain fields.
                case 109795:
                case 109794:
                case 109770:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Mт fields are totals in the Weight group: kg for UnitCode1 "00" or "10", and
                    // t for "01" or "11".
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт01"], "Mт01", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109262:
                case 109261:
                case 109237:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт02"], "Mт02", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109374:
                case 109373:
                case 109349:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт03"], "Mт03", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109598:
                case 109597:
                case 109573:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт04"], "Mт04", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109486:
                case 109485:
                case 109461:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт05"], "Mт05", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109013:
                case 109014:
                case 109015:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт06"], "Mт06", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 110216:
                case 110217:
                case 110218:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт07"], "Mт07", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109684:
                case 109683:
                case 109660:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт08"], "Mт08", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109876:
                case 109877:
                case 109878:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт09"], "Mт09", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109961:
                case 109962:
                case 109963:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт10"], "Mт10", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 110046:
                case 110047:
                case 110048:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт11"], "Mт11", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 110131:
                case 110132:
                case 110133:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mт12"], "Mт12", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Vт **

                case 109739:
                // These labels match the constructor's Vт01 triple exactly, including the daily id
                // 109781 that is not between the other two.
                case 109781:
                case 109748:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Vт fields are totals in the Volume group: m3 or thousands of m3, chosen by
                    // the second character of UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт01"], "Vт01", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109206:
                case 109248:
                case 109215:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт02"], "Vт02", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109318:
                case 109360:
                case 109327:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт03"], "Vт03", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109542:
                case 109584:
                case 109551:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт04"], "Vт04", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109430:
                case 109472:
                case 109439:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт05"], "Vт05", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109016:
                case 109017:
                case 109018:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт06"], "Vт06", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110219:
                case 110220:
                case 110221:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт07"], "Vт07", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109649:
                case 109670:
                case 109657:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт08"], "Vт08", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109879:
                case 109880:
                case 109881:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт09"], "Vт09", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109964:
                case 109965:
                case 109966:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт10"], "Vт10", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110049:
                case 110050:
                case 110051:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт11"], "Vт11", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110134:
                case 110135:
                case 110136:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vт12"], "Vт12", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Vрт **

                case 109747:
                case 109746:
                case 109745:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Vрт uses the same Volume group and DefineMakeTotal as Vт, so both volumes
                    // switch units together.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт01"], "Vрт01", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109214:
                case 109213:
                case 109212:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт02"], "Vрт02", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109326:
                case 109325:
                case 109324:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт03"], "Vрт03", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109550:
                case 109549:
                case 109548:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт04"], "Vрт04", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109438:
                case 109437:
                case 109436:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт05"], "Vрт05", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109019:
                case 109020:
                case 109021:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт06"], "Vрт06", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110222:
                case 110223:
                case 110224:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт07"], "Vрт07", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109656:
                case 109655:
                case 109654:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт08"], "Vрт08", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109882:
                case 109883:
                case 109884:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт09"], "Vрт09", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109967:
                case 109968:
                case 109969:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт10"], "Vрт10", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110052:
                case 110053:
                case 110054:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт11"], "Vрт11", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 110137:
                case 110138:
                case 110139:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт12"], "Vрт12", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** tот **

                case 109744:
                case 109743:
                case 109742:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // tот uses the fixed Hour type, so its unit does not depend on UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот01"], "tот01", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109211:
                case 109210:
                case 109209:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот02"], "tот02", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109323:
                case 109322:
                case 109321:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот03"], "tот03", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109547:
                case 109546:
                case 109545:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот04"], "tот04", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109435:
                case 109434:
                case 109433:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот05"], "tот05", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109022:
                case 109023:
                case 109024:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот06"], "tот06", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 110228:
                case 110229:
                case 110230:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот07"], "tот07", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109653:
                case 109652:
                case 109651:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот08"], "tот08", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109888:
                case 109889:
                case 109890:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот09"], "tот09", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 109973:
                case 109974:
                case 109975:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот10"], "tот10", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 110058:
                case 110059:
                case 110060:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот11"], "tот11", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 110143:
                case 110144:
                case 110145:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот12"], "tот12", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Д1т **

                // These tables carry no measure parameter, only a field name.
                case 109730:
                case 109740:
                case 109750:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Only a name and the Double type are given, with no measure parameter, so the
                    // field carries no unit settings.
                    args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
                    break;

                case 109197:
                case 109207:
                case 109217:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
                    break;

                case 109309:
                case 109319:
                case 109329:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
                    break;

                case 109533:
                case 109543:
                case 109553:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
                    break;

                case 109421:
                case 109431:
                case 109441:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
                    break;

                case 109025:
                case 109026:
                case 109027:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
                    break;

                case 110231:
                case 110232:
                case 110233:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
                    break;

                case 109642:
                case 109650:
                case 109659:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
                    break;

                case 109891:
                case 109892:
                case 109893:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
                    break;

                case 109976:
                case 109977:
                case 109978:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
                    break;

                case 110061:
                case 110062:
                case 110063:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
                    break;

                case 110146:
                case 110147:
                case 110148:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Д2т **

                case 109738:
                case 109737:
                case 109736:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Д2т uses the same name-only form as Д1т.
                    args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
                    break;

                case 109205:
                case 109204:
                case 109203:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
                    break;

                case 109317:
                case 109316:
                case 109315:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
                    break;

                case 109541:
                case 109540:
                case 109539:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
                    break;

                case 109429:
                case 109428:
                case 109427:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
                    break;

                case 109028:
                case 109029:
                case 109030:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
                    break;

                case 110234:
                case 110235:
                case 110236:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
                    break;

                case 109648:
                case 109647:
                case 109646:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
                    break;

                case 109894:
                case 109895:
                case 109896:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
                    break;

                case 109979:
                case 109980:
                case 109981:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
                    break;

                case 110064:
                case 110065:
                case 110066:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
                    break;

                case 110149:
                case 110150:
                case 110151:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
                    break;

                #endregion

                #region ** НСот **

                // Each pipeline's status word table defines its value as an event pair, like in
                // group 1.
                case 109735:
                case 109734:
                case 109733:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The status word is added as an Int32 event pair, the same call the group 1
                    // loop uses for it.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот01"], "НСот01", TableFieldDataType.Int32));
                    break;

                case 109202:
                case 109201:
                case 109200:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот02"], "НСот02", TableFieldDataType.Int32));
                    break;

                case 109314:
                case 109313:
                case 109312:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот03"], "НСот03", TableFieldDataType.Int32));
                    break;

                case 109538:
                case 109537:
                case 109536:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот04"], "НСот04", TableFieldDataType.Int32));
                    break;

                case 109426:
                case 109425:
                case 109424:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот05"], "НСот05", TableFieldDataType.Int32));
                    break;

                case 109031:
                case 109032:
                case 109033:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот06"], "НСот06", TableFieldDataType.Int32));
                    break;

                case 110237:
                case 110238:
                case 110239:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот07"], "НСот07", TableFieldDataType.Int32));
                    break;

                case 109645:
                case 109644:
                case 109643:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот08"], "НСот08", TableFieldDataType.Int32));
                    break;

                case 109897:
                case 109898:
                case 109899:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот09"], "НСот09", TableFieldDataType.Int32));
                    break;

                case 109982:
                case 109983:
                case 109984:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот10"], "НСот10", TableFieldDataType.Int32));
                    break;

                case 110067:
                case 110068:
                case 110069:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот11"], "НСот11", TableFieldDataType.Int32));
                    break;

                case 110152:
                case 110153:
                case 110154:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот12"], "НСот12", TableFieldDataType.Int32));
                    break;

                #endregion

                #region ** Mп **

                case 109764:
                case 109763:
                case 109751:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Consumer mass uses the Weight group, so "Mп1" switches between kg and t
                    // together with the "Mт.." fields.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп1"], "Mп1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109231:
                case 109230:
                case 109218:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп2"], "Mп2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109343:
                case 109342:
                case 109330:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп3"], "Mп3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109567:
                case 109566:
                case 109554:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп4"], "Mп4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109455:
                case 109454:
                case 109442:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп5"], "Mп5", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 109044:
                case 109045:
                case 109046:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп6"], "Mп6", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                #endregion

                #region ** Vп **

                case 109761:
                case 109771:
                case 109759:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Consumer volume uses the Volume group, like "Vт.." and "Vрт..".
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп1"], "Vп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109228:
                case 109238:
                case 109226:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп2"], "Vп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109340:
                case 109350:
                case 109338:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп3"], "Vп3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109564:
                case 109574:
                case 109562:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп4"], "Vп4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109452:
                case 109462:
                case 109450:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп5"], "Vп5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 109047:
                case 109048:
                case 109049:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп6"], "Vп6", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                #endregion
            }
        }

        #endregion

        /// <summary>
        /// Chooses a display unit for one table field from its unit group and the UnitCode1 string.
        /// For example, a "Vт03" field in the Volume group with UnitCode1 "01" reaches the Volume
        /// branch and returns ThousandMeterCubic. Every branch either returns or breaks to the
        /// final return null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Fields with no unit group, such as Time, Д1т.., Д2т.. and the status words, get null
            // here. So do fields with a fixed unit type such as hours or Celsius.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // Only five unit groups have a branch. A field in any other group falls out of the
                // switch and gets null.
                switch (tableField.Settings.MeasureUnitGroup.Type)
                {
                    case MeasureUnitGroupTypeEnum.Pressure:
                        // UnitCode1 is one of the four list keys defined in the constructor. Its
                        // first character picks the pressure unit ('0' MPa, '1' kgf/cm2). A code
                        // outside the list falls to break and the method returns null.
                        switch (equipSettings["UnitCode1"])
                        {
                            // Keys "00" and "01" share the MPa system. For a "Pт02" field this
                            // returns MegaPascal, and for "dPт02" KiloPascal.
                            case "00":
                            case "01":
                                // Differential-pressure fields ("dPт..") get the smaller unit of
                                // the same system: kPa instead of MPa, kgf/m2 instead of kgf/cm2.
                                // This relies on their names starting with "dPт".
                                if (!tableField.Name.StartsWith("dPт"))
                                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                                else
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);

                            // Keys "10" and "11" share the kgf system. "Pт02" gets
                            // KiloGramForceSquareCentimeter and "dPт02" gets
                            // KiloGramForceSquareMeter.
                            case "10":
                            case "11":
                                if (!tableField.Name.StartsWith("dPт"))
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                                else
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                        }
                        // Reached only when UnitCode1 is none of the four keys, for example null.
                        // The method then returns null.
                        break;

                    case MeasureUnitGroupTypeEnum.Weight:
                        // For mass, the second character of UnitCode1 picks the unit: '0' gives kg
                        // and '1' gives tonnes. Example: "10" gives kg, "11" gives t.
                        switch (equipSettings["UnitCode1"])
                        {
                            case "00":
                            case "10":
                                return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);
                            case "01":
                            case "11":
                                return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                        }
                        // As for pressure, an unknown code ends here and leads to null.
                        break;

                    case MeasureUnitGroupTypeEnum.WeightExpense:
                        // Mass flow follows the same second character as mass, so kg/h goes with
                        // kg and t/h goes with t.
                        switch (equipSettings["UnitCode1"])
                        {
                            case "00":
                            case "10":
                                return new TableFieldSettings(MeasureUnitTypeEnum.KilogramPerHour);
                            case "01":
                            case "11":
                                return new TableFieldSettings(MeasureUnitTypeEnum.TonPerHour);
                        }
                        break;

                    case MeasureUnitGroupTypeEnum.Volume:
                        // Volume follows the second character as well: '0' gives m3 and '1' gives
                        // thousands of m3, as the list texts in the constructor state.
                        switch (equipSettings["UnitCode1"])
                        {
                            case "00":
                            case "10":
                                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                            case "01":
                            case "11":
                                return new TableFieldSettings(MeasureUnitTypeEnum.ThousandMeterCubic);
                        }
                        break;

                    case MeasureUnitGroupTypeEnum.VolumeExpense:
                        // Volume flow pairs with the volume unit: m3/h or thousands of m3 per
                        // hour.
                        switch (equipSettings["UnitCode1"])
                        {
                            case "00":
                            case "10":
                                return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubicHour);
                            case "01":
                            case "11":
                                return new TableFieldSettings(MeasureUnitTypeEnum.ThousandMeterCubicPerHour);
                        }
                        break;
                }
            }
            // Reached for fields without settings or a unit group, for groups without a branch,
            // and for unknown UnitCode1 values.
            return null;
        }

        /// <summary>
        /// Turns the current status string of the "СосТр" or "СосПт" group into a bit array in
        /// which each '2' character sets the bit at its position. Any other group, and any input
        /// that fails the checks, gives null.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // Only current values given as strings are turned into bits here. An empty string, an
            // archived value or a non-string value returns null.
            if (isCurrentValue && val is string)
            {
                // The as cast cannot yield null here because the is test above has passed.
                string sval = val as string;
                // An empty string gives null rather than a group with no bits set.
                if (sval.Length > 0)
                {
                    // Groups are matched by exact name, not by prefix as in OnGetEquipEvents.
                    // "ВыхК", "ВхК" and the "НСот.." groups skip both branches and return null.
                    if (equipEventGroup.Name == "СосТр")
                    {
                        // A value holding any character other than '0', '1' or '2' is not decoded
                        // at all and the method returns null. Otherwise each position i with '2'
                        // sets bit i. For example, "0201" sets only bit 1.
                        if (sval.All(c => { return c == '0' || c == '1' || c == '2'; }))
                        {
                            // Only '2' sets a bit; '0' and '1' leave their position unset. For
                            // example, "2112" sets bits 0 and 3.
                            var bna = new BitNumberArray();
                            // At most 12 positions are read, one per pipeline, matching the event
                            // numbers 0..11 defined for "СосТр". A shorter string reads only its
                            // own length, and longer strings are cut at 12.
                            for (int i = 0; 12 > i && i < sval.Length; i++)
                                if (sval[i] == '2')
                                    bna[i] = true;
                            // A string of only '0' and '1' characters still returns a group, just
                            // with no bit set.
                            return new EquipEventBitNumberGroup(equipEventGroup, bna);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт")
                    {
                        // The same character check as for "СосТр". "0203" is rejected as a whole
                        // and returns null.
                        if (sval.All(c => { return c == '0' || c == '1' || c == '2'; }))
                        {
                            var bna = new BitNumberArray();
                            // Seven positions are read: bits 0..5 for the six consumers and bit 6
                            // for the system channel event defined for "СосПт".
                            for (int i = 0; 7 > i && i < sval.Length; i++)
                                if (sval[i] == '2')
                                    bna[i] = true;
                            // For example, "0000002" sets bit 6, the system channel event.
                            // "2000000000" sets only bit 0, because positions 7 and up are not
                            // read.
                            return new EquipEventBitNumberGroup(equipEventGroup, bna);
                        }
                    }
                }
            }
            // Reached for every input the checks above reject, including a string with a character
            // other than '0', '1' or '2'.
            return null;
        }

        /// <summary>
        /// Defines the events of one group, chosen by the start of its name. DefineMeaning ties an
        /// event to a common event type and to a channel or system. A name that matches none of the
        /// five prefixes gets no events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // StartsWith is needed here because twelve groups share the "НСот" prefix, from
            // "НСот01" to "НСот12".
            if (args.EquipEventGroup.Name.StartsWith("НСот"))
            {
                // The pipeline number comes from the group name after its four-letter prefix.
                // "НСот07" becomes "07" and parses to 7. int.Parse throws if the suffix is not
                // numeric; the constructor only creates the suffixes 01..12.
                var ch = this.measureChannels.FirstOrDefault(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 4)));
                // Event numbers 1..5 are bit numbers inside a pipeline's "НСот" word. Numbers 1..4
                // are tied to the pipeline found above, and 5 has no meaning attached.
                args.DefineEquipEvent(1, "Ошибка вычислений по трубопроводу").DefineMeaning(
                    CommonEventTypeEnum.Failure_Channel, ch);
                // Events 2 to 4 each name a sensor fault and pass the same channel ch as event 1.
                args.DefineEquipEvent(2, "НС по датчику давления по трубопроводу").DefineMeaning(
                    CommonEventTypeEnum.Failure_PressureSensor, ch);
                args.DefineEquipEvent(3, "НС по датчику температуры по трубопроводу").DefineMeaning(
                    CommonEventTypeEnum.Failure_TemperatureSensor, ch);
                args.DefineEquipEvent(4, "НС по датчику расхода или перепада давления по трубопроводу").DefineMeaning(
                    CommonEventTypeEnum.Failure_ExpenseVolumeSensor, ch);
                // Event 5 has no DefineMeaning call, so it carries no common event type and no
                // channel.
                args.DefineEquipEvent(5, "НС по датчику атмосферного давления");
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                // Event i stands for pipeline i + 1, so bit 0 is pipeline 1. First throws if a
                // channel number is missing; the constructor defines channels 1..12.
                for (int i = 0; 12 > i; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) в трубопроводе {(i + 1)}").DefineMeaning(
                        CommonEventTypeEnum.Failure_Channel, this.MeasureChannels.First(c => c.Number == (i + 1)));
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                // Event i stands for consumer system i + 1. Systems 1..6 are defined in the
                // constructor, so First finds each of them.
                for (int i = 0; 6 > i; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) по потребителю {(i + 1)}").DefineMeaning(
                        CommonEventTypeEnum.Failure_System, this.MeasureSystems.First(c => c.Number == (i + 1)));
                // Bit 6 follows the six consumer bits, which is why OnGetEquipGroupValues reads
                // seven positions for this group.
                args.DefineEquipEvent(6, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // Only bit 0 of the output word has an event. Other bits of "ВыхК" get none.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                // Only bit 0 of the input word has an event here.
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }

        /// <summary>
        /// Checks the stored settings and returns a set of flags. The result stays Ok only if every
        /// check below passes.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and can only gain flags, since nothing below clears one.
            var ret = EquipSettingsCheckResultEnum.Ok;

            // Each missing setting adds the NoSettings flag to the result. The flags are OR-ed
            // together, so several failures still give one combined result.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["UnitCode3"] == null)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            // Index 2 must lie in 0..23, and index 3 below must lie in 1..28. A value outside
            // these ranges is treated the same as a missing setting.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            // For example, 28 passes, while 0 and 29 both add NoSettings. Because the flag is
            // OR-ed, a failure here and one above still give a single NoSettings.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            return ret;
        }

        /// <summary>
        /// Stores each setting response by its ParamId. Version, UnitCode1 and CrcSettings go
        /// through the settings indexer, the serial number and archive structure strings go into
        /// TempData, and the contract hour and day become integers in Units2 and Units3. Ids
        /// without a case are parsed and then dropped.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            // Responses are handled one at a time in list order.
            foreach (ObvaTo.Data.Transport.RequestDef response in responses)
            {
                // Every response is parsed before its id is checked, so responses with ids not
                // listed below are parsed and then ignored.
                ResponseData rdata = ResponseData.Parse(response);

                // The case ids are the setting ids defined in the constructor, so a new setting
                // needs a case here to be filled.
                switch (response.ParamId)
                {
                    case 110244:
                        // Only the first value of each response is used.
                        esProcessInfo.EquipSettingsInfo["Version"] = rdata.Values[0];
                        break;

                    case 109078:
                        // The serial number and both archive structure strings go into TempData
                        // instead of the settings. They are kept only while the settings are being
                        // processed.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdata.Values[0];
                        break;

                    // The raw string is stored as received. GetTableFieldSettings recognises only
                    // "00", "01", "10" and "11".
                    case 110245:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rdata.Values[0];
                        break;

                    // Id 110247 is the daily structure setting; 110246 below is the hourly one.
                    case 110247:
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = rdata.Values[0];
                        break;

                    case 110246:
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = rdata.Values[0];
                        break;

                    case 109090:
                        // int.Parse throws if the device returns a non-numeric value here or at
                        // 109091, which stops processing the rest of the responses.
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(rdata.Values[0]);
                        break;

                    case 109091:
                        esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(rdata.Values[0]);
                        break;

                    // Id 16005 fills the read-only CRC setting, which shares its id with the "КС"
                    // parameter.
                    case 16005:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = rdata.Values[0];
                        break;

                }
            }
        }

        /// <summary>
        /// Chooses an archive time span from the table parameter id alone.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // A span is returned only when both arguments are given and the id matches one of the
            // ids listed below. Every other case gets ArchiveTimeSpan.Empty.
            if (equipSettingsInfo != null && tableParamInfo != null)
            {
                // tableParamInfo is a nullable struct, so Value is read only after the null check
                // above.
                switch (tableParamInfo.Value.Id)
                {
                    case 109124:
                    case 109125:
                    case 109126:
                        // For these ids the span is set to FromTimes(0, 0, 1).
                        return ArchiveTimeSpan.FromTimes(0, 0, 1);
                }
            }
            // Reached when either argument is null or when the id has no case.
            return ArchiveTimeSpan.Empty;
        }
    }
}
