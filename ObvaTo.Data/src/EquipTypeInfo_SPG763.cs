/*
 * Describes one metering device type with three pipelines and two consumers. The constructor
 * registers the type's setting parameters, measurement systems, pipeline channels, archive tables
 * and status events, and the overrides below read device data against that description.
 * OnProcessEquipSettingResponses copies the first value of each settings response into named
 * settings such as UnitCode1 to UnitCode8, and OnCheckEquipSettings checks them. Those codes then
 * steer OnMakePresentRowBegin, which moves raw volume and mass columns into their working/standard
 * and gross/net columns, and GetTableFieldSettings, which picks pressure, mass and volume units.
 * OnDefineTable lays out archive columns by table id, and OnGetEquipGroupValues with
 * OnGetEquipEvents turn the status string into six events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Every override looks up parameters by the exact strings the constructor registers, such as
    /// "Tт1", "Vп2" or "Сост". Renaming a parameter in the constructor therefore means changing
    /// every matching string lookup in OnDefineTable, OnMakePresentRowBegin and the event methods,
    /// or those lookups stop matching.
    /// </summary>
    public sealed class EquipTypeInfo_SPG763 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Order inside this constructor matters. The "Сост" parameter must exist before its event
        /// group is defined. Channels and systems must exist before their parameters. Every parent
        /// archive table must be defined before the child tables that fetch it through Tables[id].
        /// Being internal, this type can only be constructed from within its own assembly.
        /// </summary>
        internal EquipTypeInfo_SPG763(EquipTypeInfoSettings settings) : base(settings)
        {
            // The two flags are combined with a bitwise OR, so the type declares both parameter
            // reading and archive reading.
            Capability = EquipTypeCapabilityEnum.Params |
                         EquipTypeCapabilityEnum.Archives;

            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // The device version is read-only here; OnProcessEquipSettingResponses fills it from
            // the response to id 15354.
            DefineSettings(new EquipSettingParam(15354, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора",
                    EquipSettingParamValueTypeEnum.String))
                .ReadOnly = true;

            // List keys for UnitCode1 have two digits. GetTableFieldSettings reads the first digit
            // as the pressure unit (0 for MPa, 1 for kgf/cm2). It reads the second digit as the
            // mass and volume scale (0 for kg and m3, 1 for t and 1000 m3).
            EquipSettingParam es49 = DefineSettings(
                new EquipSettingParam(15531, EquipSettingParamPurposeEnum.All, null, "UnitCode1",
                    "Единицы измерения", EquipSettingParamValueTypeEnum.List));
            es49.values.Add("00", "МДж, МПа, м3, кг");
            es49.values.Add("10", "ккал, кгс/см2, м3, кг");
            es49.values.Add("01", "МДж, МПа, 1000*м3, т");
            es49.values.Add("11", "ккал, кгс/см2, 1000*м3, т");

            // There is one list per pipeline, and the name offset puts them after UnitCode1. For
            // example, id 15292 gives "UnitCode" + (2 + 1) = "UnitCode3", labelled pipeline 1 + 1
            // = 2. In each key, the first digit selects working (0) or standard (1) conditions for
            // volume, and the second selects gross (0) or net (1) mass. The "-1" entry is the
            // value stored when the device returns a blank code.
            foreach (int unitCode in new[] {15291, 15292, 15293})
            {
                EquipSettingParam has9 = DefineSettings(new EquipSettingParam(unitCode, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode" + string.Format("{0}", 2 + unitCode - 15291),
                    string.Format("Назначение архивов по массе и объему для трубопровода {0}",
                        1 + unitCode - 15291), EquipSettingParamValueTypeEnum.List));
                has9.values.Add("00", "раб. усл., брутто");
                has9.values.Add("10", "стд. усл., брутто");
                has9.values.Add("01", "раб. усл., нетто");
                has9.values.Add("11", "стд. усл., нетто");
                has9.values.Add("-1", "не задано");
            }

            // The name offset is counted from 15333 but the label offset from 15337, so both stay
            // in step. Id 15337 gives UnitCode5 for consumer 1, and 15338 gives UnitCode6 for
            // consumer 2. This continues the numbering after the pipeline codes UnitCode2 to
            // UnitCode4. Keys have one digit: "0" for gross, "1" for net.
            foreach (int unitCode in new[] {15337, 15338})
            {
                EquipSettingParam has9 = DefineSettings(new EquipSettingParam(unitCode, EquipSettingParamPurposeEnum.All,
                    null, "UnitCode" + string.Format("{0}", 1 + unitCode - 15333),
                    string.Format("Назначение архивов по массе для потребителя {0}",
                        1 + unitCode - 15337), EquipSettingParamValueTypeEnum.List));
                has9.values.Add("0", "брутто");
                has9.values.Add("1", "нетто");
                has9.values.Add("-1", "не задано");
            }

            // The serial number reply is stored in TempData rather than through the settings
            // indexer.
            DefineSettings(new EquipSettingParam(15194, EquipSettingParamPurposeEnum.All, null, "SerialNumber",
                "Заводской номер прибора"));

            // Both archive structure settings are hidden from display. Their replies go to
            // TempData as well.
            DefineSettings(new EquipSettingParam(15533, EquipSettingParamPurposeEnum.All, null, "StructDayArray",
                "Структура суточного архива")).Visible = false;
            DefineSettings(new EquipSettingParam(15532, EquipSettingParamPurposeEnum.All, null, "StructHourArray",
                "Структура часового архива")).Visible = false;
            // The contract hour and day are named UnitCode7 and UnitCode8, so the loop to 8 in
            // OnCheckEquipSettings covers them too. The same ids are also registered below as the
            // ContractTime and ContractDay measure parameters.
            DefineSettings(new EquipSettingParam(15206, EquipSettingParamPurposeEnum.All, null, "UnitCode7",
                "Контрактный час"));
            DefineSettings(new EquipSettingParam(15207, EquipSettingParamPurposeEnum.All, null, "UnitCode8",
                "Контрактный день"));

            SchemeSystemType = SchemeSystemTypeEnum.GS;

            //Параметры
            int[] pidTT = {15376, 15377, 15378};
            // These arrays of device parameter ids are indexed by pipeline number minus one, so
            // each holds three entries. The loops below read them with [i - 1], so every array
            // must have as many entries as the loop's upper bound.
            int[] pidPT = {15370, 15371, 15372};
            int[] pidVstdT = {15391, 15392, 15393};
            int[] pidVworkT = {15394, 15395, 15396};
            int[] pidMT = {15388, 15389, 15390};
            int[] pidMTb = {120370, 120371, 120372};
            int[] pidQstdT = {15379, 15380, 15381};
            int[] pidQtT = {15385, 15386, 15387};
            int[] pidQworkT = {15382, 15383, 15384};
            // These three arrays are per consumer, so each holds two entries, indexed by system
            // number minus one.
            int[] pidMIM = {15483, 15484};
            int[] pidMonM = {15479, 15480};
            int[] pidMbrM = {15481, 15482};


            // The idle time "tпр" is registered without a device id, like "tот", "tит" and "dPт"
            // further down.
            DefineMeasureParam(new MeasureParam("Time", 77519, CommonParamEnum.DateTime));
            DefineMeasureParam(new MeasureParam("ContractTime", 15206, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 15207, CommonParamEnum.ContractDay));
            DefineMeasureParam(new MeasureParam("tпр", CommonParamEnum.TimeIdlePowerLack));
            // The status word parameter is registered before DefineEquipEventGroup, because that
            // call reads MeasureParams["Сост"]. Its string value is later decoded by
            // OnGetEquipGroupValues.
            DefineMeasureParam(new MeasureParam("Сост", 15339, true, StatusWordFormatEnum.Program,
                CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["Сост"],
                new EquipEventGroup("Сост", BitNumberStyleEnum.BitNumber));

            // Two measurement systems are numbered 1 and 2. OnGetEquipEvents finds them by Number,
            // so these numbers must stay 1 and 2. Parameter names carry the system number, for
            // example "Vп1" or "Mнетто_п2".
            for (int i = 1; i <= 2; i++)
            {
                MeasureSystem msx = new MeasureSystem(i, string.Format("ИС {0}", i));
                DefineMeasureSystem(msx);

                DefineMeasureParam(new MeasureParam(msx, "Vп" + i, pidMIM[i - 1], CommonParamEnum.VolumeStandartGas));
                DefineMeasureParam(new MeasureParam(msx, "Mнетто_п" + i, pidMonM[i - 1],
                    CommonParamEnum.WeightConsumedGas));
                DefineMeasureParam(new MeasureParam(msx, "Mбрутто_п" + i, pidMbrM[i - 1],
                    CommonParamEnum.WeightConsumedGas));
            }

            // A single channel group holds the three pipelines. Their channel numbers 1 to 3 are
            // what OnGetEquipEvents looks up for bits 0 to 2.
            MeasureChannelGroup pipelineGroup = new MeasureChannelGroup(1, "Трубопроводы");
            DefineMeasureChannelGroup(pipelineGroup);

            for (int i = 1; i <= 3; i++)
            {
                // Each pipeline channel carries one set of parameters, all suffixed with the
                // pipeline number, so pipeline 3 has "Tт3", "Pт3", "Vстд_т3" and so on.
                MeasureChannel pipeline = new MeasureChannel(pipelineGroup, i, string.Format("Трубопровод {0}", i), null, SchemeChannelTypeEnum.GS);
                DefineMeasureChannel(pipeline);

                // The operating time "tот" is defined without a device id; its archive values come
                // from the per-pipeline tot tables.
                DefineMeasureParam(new MeasureParam(pipeline, "tот" + i));
                DefineMeasureParam(new MeasureParam(pipeline, "Tт" + i, pidTT[i - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(pipeline, "Pт" + i, pidPT[i - 1], CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(pipeline, "Vстд_т" + i, pidVstdT[i - 1],
                    CommonParamEnum.VolumeStandart));
                DefineMeasureParam(new MeasureParam(pipeline, "Vраб_т" + i, pidVworkT[i - 1],
                    CommonParamEnum.VolumeWork));
                DefineMeasureParam(new MeasureParam(pipeline, "Mнетто_т" + i, pidMT[i - 1], CommonParamEnum.Weight));
                // Gross mass per pipeline takes its ids from the separate range 120370 to 120372
                // in pidMTb, while net mass uses pidMT.
                DefineMeasureParam(new MeasureParam(pipeline, "Mбрутто_т" + i, pidMTb[i - 1], CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(pipeline, "tит" + i, CommonParamEnum.TimeWorkChannel));
                DefineMeasureParam(new MeasureParam(pipeline, "dPт" + i, CommonParamEnum.DifferenceOfPressure));
                DefineMeasureParam(new MeasureParam(pipeline, "Qт" + i, pidQtT[i - 1],
                    CommonParamEnum.ExpenseVolumeStandart));
                DefineMeasureParam(new MeasureParam(pipeline, "Qот" + i, pidQworkT[i - 1],
                    CommonParamEnum.ExpenseVolumeWork));
                DefineMeasureParam(new MeasureParam(pipeline, "gт" + i, pidQstdT[i - 1],
                    CommonParamEnum.ExpenseWeight));
            }
            // These four tables share one multi-column layout in OnDefineTable, and they are the
            // only tables OnMakePresentRowBegin rewrites. Capacities are 40 * 24 = 960 hourly
            // records, 366 daily, 72 decade and 24 monthly. The first three pass true and take no
            // trailing argument, while the decade table passes false with a trailing 0 like the
            // per-parameter tables.
            DefineTable(new TableInfo(15502, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 40 * 24), null, null);
            DefineTable(new TableInfo(15503, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366), null, null);
            DefineTable(new TableInfo(15504, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24), null, null);
            DefineTable(new TableInfo(15501, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), null, null);

            // Each group below has a parent table, whose second argument is null, followed by
            // child tables that pass Tables[parentId]. The Tables lookup only finds tables already
            // defined, so a parent must stay above its children. The idle time group starts at the
            // daily level, with no hourly table.
            DefineTable(new TableInfo(15345, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), null, null);
            DefineTable(new TableInfo(15346, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15345], null);
            DefineTable(new TableInfo(15347, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), Tables[15345],
                null);

            // The temperature groups step by 3 across archive depths. Pipeline n uses hour
            // 15408+n, day 15411+n, decade 15414+n and month 15417+n. For n = 2 that gives 15410,
            // 15413, 15416 and 15419, which OnDefineTable maps to the single column "Tт2".
            DefineTable(new TableInfo(15409, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15412, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15409], null);
            DefineTable(new TableInfo(15415, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15409], null);
            DefineTable(new TableInfo(15418, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15409], null);

            DefineTable(new TableInfo(15410, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15413, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15410], null);
            DefineTable(new TableInfo(15416, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15410], null);
            DefineTable(new TableInfo(15419, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15410], null);

            DefineTable(new TableInfo(15411, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15414, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15411], null);
            DefineTable(new TableInfo(15417, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15411], null);
            DefineTable(new TableInfo(15420, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15411], null);

            // The pressure groups follow the same stride-of-3 pattern, from 15420+n for the hourly
            // table. Their children are mapped to "Pт1" to "Pт3".
            DefineTable(new TableInfo(15421, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15424, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15421], null);
            DefineTable(new TableInfo(15427, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15421], null);
            DefineTable(new TableInfo(15430, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15421], null);

            DefineTable(new TableInfo(15422, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15425, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15422], null);
            DefineTable(new TableInfo(15428, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15422], null);
            DefineTable(new TableInfo(15431, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15422], null);

            DefineTable(new TableInfo(15423, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15426, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15423], null);
            DefineTable(new TableInfo(15429, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15423], null);
            DefineTable(new TableInfo(15432, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15423], null);

            // The raw volume groups use the same stride, from 15432+n for the hourly table.
            // OnDefineTable maps each to one "Vт" column.
            DefineTable(new TableInfo(15433, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15436, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15433], null);
            DefineTable(new TableInfo(15439, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15433], null);
            DefineTable(new TableInfo(15442, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15433], null);

            DefineTable(new TableInfo(15434, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15437, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15434], null);
            DefineTable(new TableInfo(15440, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15434], null);
            DefineTable(new TableInfo(15443, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15434], null);

            DefineTable(new TableInfo(15435, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15438, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15435], null);
            DefineTable(new TableInfo(15441, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15435], null);
            DefineTable(new TableInfo(15444, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15435], null);

            // The raw mass groups use the same stride, from 15444+n for the hourly table, and map
            // to the "Mт" columns.
            DefineTable(new TableInfo(15445, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15448, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15445], null);
            DefineTable(new TableInfo(15451, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15445], null);
            DefineTable(new TableInfo(15454, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15445], null);

            DefineTable(new TableInfo(15446, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15449, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15446], null);
            DefineTable(new TableInfo(15452, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15446], null);
            DefineTable(new TableInfo(15455, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15446], null);

            DefineTable(new TableInfo(15447, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15450, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15447], null);
            DefineTable(new TableInfo(15453, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15447], null);
            DefineTable(new TableInfo(15456, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15447], null);


            // The operating time "tит" groups have no hourly level. The daily table is the parent
            // and holds 366 records, and the decade and month tables hang off it.
            DefineTable(new TableInfo(15457, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), null, null);
            DefineTable(new TableInfo(15460, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15457], null);
            DefineTable(new TableInfo(15463, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15457], null);

            DefineTable(new TableInfo(15458, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), null, null);
            DefineTable(new TableInfo(15461, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15458], null);
            DefineTable(new TableInfo(15464, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15458], null);

            DefineTable(new TableInfo(15459, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), null, null);
            DefineTable(new TableInfo(15462, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15459], null);
            DefineTable(new TableInfo(15465, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15459], null);


            // Each "tот" group has an hourly parent from the 120373 to 120375 range and children
            // from the 15466 range. Pipeline 1 uses 120373, 15466, 15469 and 15472.
            DefineTable(new TableInfo(120373, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15466, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120373], null);
            DefineTable(new TableInfo(15469, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120373], null);
            DefineTable(new TableInfo(15472, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120373], null);

            DefineTable(new TableInfo(120374, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15467, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120374], null);
            DefineTable(new TableInfo(15470, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120374], null);
            DefineTable(new TableInfo(15473, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120374], null);

            DefineTable(new TableInfo(120375, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15468, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120375], null);
            DefineTable(new TableInfo(15471, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120375], null);
            DefineTable(new TableInfo(15474, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120375], null);

            // The consumer volume groups step by 2 across depths, because there are two consumers.
            // Consumer n uses hour 15484+n, day 15486+n, decade 15488+n and month 15490+n, mapped
            // to "Vп1" and "Vп2".
            DefineTable(new TableInfo(15485, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15487, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15485], null);
            DefineTable(new TableInfo(15489, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15485], null);
            DefineTable(new TableInfo(15491, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15485], null);

            DefineTable(new TableInfo(15486, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15488, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15486], null);
            DefineTable(new TableInfo(15490, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15486], null);
            DefineTable(new TableInfo(15492, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15486], null);

            // The consumer mass groups use the same stride-of-2 layout, from 15492+n for the
            // hourly table, and map to the raw "Mп" columns.
            DefineTable(new TableInfo(15493, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15495, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15493], null);
            DefineTable(new TableInfo(15497, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15493], null);
            DefineTable(new TableInfo(15499, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15493], null);

            DefineTable(new TableInfo(15494, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(15496, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[15494], null);
            DefineTable(new TableInfo(15498, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[15494], null);
            DefineTable(new TableInfo(15500, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[15494], null);


            // The last three groups use ids 120376 to 120387. Like the pipeline groups, they step
            // by 3 across hour, day, decade and month.
            DefineTable(new TableInfo(120376, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(120379, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120376], null);
            DefineTable(new TableInfo(120382, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120376], null);
            DefineTable(new TableInfo(120385, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120376], null);

            DefineTable(new TableInfo(120377, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(120380, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120377], null);
            DefineTable(new TableInfo(120383, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120377], null);
            DefineTable(new TableInfo(120386, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120377], null);

            DefineTable(new TableInfo(120378, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 40 * 24, 0), null,
                null);
            DefineTable(new TableInfo(120381, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0),
                Tables[120378], null);
            DefineTable(new TableInfo(120384, TableKeyTypeEnum.Time, false,
                ArchiveTimeSpan.FromSpanType(ArchiveTimeSpanTypeEnum.Decade), 72, 0), Tables[120378], null);
            DefineTable(new TableInfo(120387, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0),
                Tables[120378], null);

            // Version and serial number are both read with the SpData3 category algorithm. The two
            // position pairs differ only in their second element.
            VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            VersionPositions = new[] {255, 0};

            SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            SerialNumberPositions = new[] {255, 2};
        }

        /// <summary>
        /// Each check ORs its flag into result and never returns early, so every check runs. Ok
        /// survives only if all pass. A pipeline code stored as "-1" for a blank reply is non-null
        /// and passes, while a missing UnitCode5 sets NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings,
            EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            for(int i=1; i<=8; i++)
            {
                if(equipSettings["UnitCode" + i] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                }
            }

            // The integer-indexed setting 7 must lie in 0 to 23 inclusive and setting 8 in 1 to 28
            // inclusive. For example, 24 at index 7 or 0 at index 8 adds NoSettings; 23 and 28
            // pass.
            if(equipSettings[7] < 0 || equipSettings[7] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings[8] < 1 || equipSettings[8] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// A fixed span is returned only when both the settings and the parameter info are supplied
        /// and the parameter id is one of 15350, 15351, 15352 or 15353. The bounds are inclusive.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo,
            TableParamInfo? tableParamInfo)
        {
            //Мгновенные значения
            if (equipSettingsInfo != null && tableParamInfo != null && 15350 <= tableParamInfo.Value.Id && tableParamInfo.Value.Id <= 15353)
                return ArchiveTimeSpan.FromTimes(0, 0, 1);

            // Every other case, including a null settings object or null parameter info, falls
            // through to ArchiveTimeSpan.Empty.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Responses are handled one by one, and each is dispatched on its ParamId. Ids without a
        /// case are ignored, so response order does not matter, and a repeated id simply overwrites
        /// the earlier value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                // Each response is parsed once, and only its first value is used by the cases
                // below.
                ResponseData resposeData = ResponseData.Parse(response);
                switch(response.ParamId)
                {
                    case 15354:
                        esProcessInfo.EquipSettingsInfo["Version"] = resposeData.Values[0];
                        break;
                    case 15194:
                        // The serial number and the two archive structures go into TempData, not
                        // the settings indexer that OnCheckEquipSettings inspects.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resposeData.Values[0];
                        break;
                    case 15531:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = resposeData.Values[0];
                        break;
                    case 15533:
                        //Структура суточного архива
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = resposeData.Values[0];
                        break;
                    case 15532:
                        //Структура часового архива
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = resposeData.Values[0];
                        break;
                    case 15291:
                    case 15292:
                    case 15293:
                        // The pipeline id is turned into a setting name: 15293 - 15291 + 2 = 4
                        // gives "UnitCode4". A blank or whitespace reply becomes "-1", the "не
                        // задано" list key. That keeps the setting non-null for
                        // OnCheckEquipSettings and matches no case in OnMakePresentRowBegin.
                        if(resposeData.Values[0].IsNullOrWhiteSpace())
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (response.ParamId - 15291 + 2)] = "-1";
                        else
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (response.ParamId - 15291 + 2)] = resposeData.Values[0];
                        break;
                    case 15337:
                    case 15338:
                        // The consumer id is turned into a setting name the same way: 15338 -
                        // 15337 + 5 = 6 gives "UnitCode6". Blank replies again become "-1".
                        if (resposeData.Values[0].IsNullOrWhiteSpace())
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (response.ParamId - 15337 + 5)] = "-1";
                        else
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (response.ParamId - 15337 + 5)] = resposeData.Values[0];
                        break;
                    // int.Parse throws a FormatException on a blank or non-numeric reply. That
                    // ends the loop, so later responses in the list are not applied. The same
                    // holds for the contract day below.
                    case 15206:
                        //Контрактный час
                        esProcessInfo.EquipSettingsInfo.Units7 = int.Parse(resposeData.Values[0]);
                        break;
                    case 15207:
                        //Контрактный день
                        esProcessInfo.EquipSettingsInfo.Units8 = int.Parse(resposeData.Values[0]);
                        break;
                }
            }
        }

        /// <summary>
        /// The fields added depend on the table's ParamId. A table id with no case gets no fields
        /// from this method. Fields added through DefineMakeTotal are the accumulating quantities
        /// (times, volumes, masses), while instant readings are added directly.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 15502:
                    // The hourly combined table starts with Time, then one block per pipeline.
                    // Because the consumer block sits inside the same loop, columns run pipeline
                    // 1, consumer 1, pipeline 2, consumer 2, pipeline 3.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    for (int i = 1; i <= 3; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот" + i], "tот" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tт" + i], "Tт" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i], "Pт" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        // The raw "Vт" and "Mт" columns are not registered in MeasureParams and
                        // take the type pair (Double, None). Their split columns take the mirrored
                        // pair (None, Double). OnMakePresentRowBegin copies each raw value into
                        // one split column according to the pipeline's UnitCode.
                        args.Fields.Add(new TableFieldInfo("Vт" + i, TableFieldDataType.Double, TableFieldDataType.None));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vстд_т" + i], "Vстд_т" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vраб_т" + i], "Vраб_т" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Mт" + i, TableFieldDataType.Double, TableFieldDataType.None));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mбрутто_т" + i], "Mбрутто_т" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mнетто_т" + i], "Mнетто_т" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dPт" + i], "dPт" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qот" + i], "Qот" + i, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["gт" + i], "gт" + i, MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
                        //ИС
                        if (i <= 2)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп" + i], "Vп" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            // The raw consumer mass "Mп" has no MeasureParams entry either. Its
                            // gross and net columns are filled from it by UnitCode5 or UnitCode6.
                            args.Fields.Add(new TableFieldInfo("Mп" + i, TableFieldDataType.Double, TableFieldDataType.None));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mбрутто_п" + i], "Mбрутто_п" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mнетто_п" + i], "Mнетто_п" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        }
                    }
                    break;
            
                // The day, decade and month combined tables share one layout. It differs from the
                // hourly one only by the leading idle time "tпр" column and a "tит" column per
                // pipeline.
                case 15501:
                case 15503:
                case 15504:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tпр"], "tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    for (int i = 1; i <= 3; i++)
                    {
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот" + i], "tот" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Tт" + i], "Tт" + i, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Pт" + i], "Pт" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Vт" + i, TableFieldDataType.Double, TableFieldDataType.None));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vстд_т" + i], "Vстд_т" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vраб_т" + i], "Vраб_т" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo("Mт" + i, TableFieldDataType.Double, TableFieldDataType.None));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mбрутто_т" + i], "Mбрутто_т" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mнетто_т" + i], "Mнетто_т" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит" + i], "tит" + i, MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["dPт" + i], "dPт" + i, MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["Qот" + i], "Qот" + i, MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                        args.Fields.Add(new TableFieldInfo(MeasureParams["gт" + i], "gт" + i, MeasureUnitTypeEnum.TonPerHour, TableFieldDataType.Double));
                        //ИС
                        if (i <= 2)
                        {
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп" + i], "Vп" + i, MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                            args.Fields.Add(new TableFieldInfo("Mп" + i, TableFieldDataType.Double, TableFieldDataType.None));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mбрутто_п" + i], "Mбрутто_п" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                            args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mнетто_п" + i], "Mнетто_п" + i, MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                        }
                    }
                    break;
                // Each single-parameter table has Time plus one column. All depths of a group
                // share the same case, so hour, day, decade and month tables have identical
                // layouts.
                case 15409:
                case 15412:
                case 15415:
                case 15418:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Tт1"], "Tт1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 15410:
                case 15413:
                case 15416:
                case 15419:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Tт2"], "Tт2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;
                case 15411:
                case 15414:
                case 15417:
                case 15420:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Tт3"], "Tт3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    break;

                case 15421:
                case 15424:
                case 15427:
                case 15430:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт1"], "Pт1", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 15422:
                case 15425:
                case 15428:
                case 15431:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт2"], "Pт2", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;
                case 15423:
                case 15426:
                case 15429:
                case 15432:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pт3"], "Pт3", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    break;

                case 15433:
                case 15436:
                case 15439:
                case 15442:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Volume tables use only the raw "Vт" name and unit group; they are not split
                    // into standard and working columns, because OnMakePresentRowBegin handles
                    // only the combined tables.
                    args.DefineMakeTotal(new TableFieldInfo("Vт1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;
                case 15434:
                case 15437:
                case 15440:
                case 15443:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("Vт2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;
                case 15435:
                case 15438:
                case 15441:
                case 15444:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("Vт3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;
                    
                case 15445:
                case 15448:
                case 15451:
                case 15454:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The raw mass tables carry only the "Mт" column under the weight unit group,
                    // so GetTableFieldSettings gives them kg or t from UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo("Mт1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;
                case 15446:
                case 15449:
                case 15452:
                case 15455:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("Mт2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;
                case 15447:
                case 15450:
                case 15453:
                case 15456:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("Mт3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                case 15457:
                case 15460:
                case 15463:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The "tит" tables, whose ids have no hourly level, take their column from the
                    // registered measure parameter and are totalled in hours.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит1"], "tит1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 15458:
                case 15461:
                case 15464:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит2"], "tит2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 15459:
                case 15462:
                case 15465:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tит3"], "tит3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 15466:
                case 15469:
                case 15472:
                case 120373:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Each "tот" case groups an hourly id from the 120373 range with three
                    // children from the 15466 range, matching the parent links set in the
                    // constructor.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот1"], "tот1", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 15467:
                case 15470:
                case 15473:
                case 120374:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот2"], "tот2", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;
                case 15468:
                case 15471:
                case 15474:
                case 120375:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tот3"], "tот3", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

                case 15485:
                case 15487:
                case 15489:
                case 15491:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Consumer volume tables reuse the registered "Vп" parameters, so
                    // GetTableFieldSettings applies the UnitCode1 volume scale to them.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп1"], "Vп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;
                case 15486:
                case 15488:
                case 15490:
                case 15492:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vп2"], "Vп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    break;

                case 15493:
                case 15495:
                case 15497:
                case 15499:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // Consumer mass tables hold the raw "Mп" value only; no gross or net split
                    // happens outside the combined tables.
                    args.DefineMakeTotal(new TableFieldInfo("Mп1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;
                case 15494:
                case 15496:
                case 15498:
                case 15500:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo("Mп2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                    break;

                // The idle time tables cover only day, decade and month, matching the three tables
                // defined for id 15345 and its children.
                case 15345:
                case 15346:
                case 15347:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["tпр"], "tпр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    break;

            }
        }

        /// <summary>
        /// Only the four combined tables are rewritten. Rows of every per-parameter table pass
        /// through unchanged. This runs for each row and relies on the raw and split columns
        /// defined in OnDefineTable for those tables.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 15501:
                case 15502:
                case 15503:
                case 15504:
                    for (int i = 1; i <= 3; i++)
                    {
                        // Pipeline i reads UnitCode{i + 1}, so pipeline 1 uses UnitCode2. With
                        // "10", raw Vт1 is copied to Vстд_т1 and Mт1 to Mбрутто_т1. Any other
                        // value, including "-1" or a missing code, matches no case, so both split
                        // columns keep whatever they held.
                        switch (args.EquipSettings["UnitCode" + $"{i + 1}"])
                        {
                            case "00":
                                args.Fields["Vраб_т" + i].Value = args.Fields["Vт" + i].Value;
                                args.Fields["Mбрутто_т" + i].Value = args.Fields["Mт" + i].Value;
                                break;
                            case "10":
                                args.Fields["Vстд_т" + i].Value = args.Fields["Vт" + i].Value;
                                args.Fields["Mбрутто_т" + i].Value = args.Fields["Mт" + i].Value;
                                break;
                            case "01":
                                args.Fields["Vраб_т" + i].Value = args.Fields["Vт" + i].Value;
                                args.Fields["Mнетто_т" + i].Value = args.Fields["Mт" + i].Value;
                                break;
                            case "11":
                                args.Fields["Vстд_т" + i].Value = args.Fields["Vт" + i].Value;
                                args.Fields["Mнетто_т" + i].Value = args.Fields["Mт" + i].Value;
                                break;
                        }
                    }

                    // Consumer i reads UnitCode{i + 4}, so consumer 2 uses UnitCode6. "0" copies
                    // Mп into the gross column and "1" into the net column. "-1" or any other
                    // value copies nothing.
                    for (int i = 1; i <= 2; i++)
                    {
                        switch (args.EquipSettings["UnitCode" + $"{i + 4}"])
                        {
                            case "0":
                                args.Fields["Mбрутто_п" + i].Value = args.Fields["Mп" + i].Value;
                                break;
                            case "1":
                                args.Fields["Mнетто_п" + i].Value = args.Fields["Mп" + i].Value;
                                break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Only fields whose settings carry a unit group are considered. Within the pressure,
        /// weight and volume groups, the unit comes from UnitCode1. A missing or unrecognised
        /// UnitCode1, any other group, or a field without settings all fall through to null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField,
            EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // For pressure, only the first digit of UnitCode1 matters: "00" and "01" give MPa,
                // "10" and "11" give kgf/cm2.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "01":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                        case "10":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                    }
                }

                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    // For weight, only the second digit matters: "00" and "10" give kilograms,
                    // "01" and "11" give tons.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);
                        case "01":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                    }
                }

                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    // For volume, the second digit again decides. "01" and "11" keep cubic metres
                    // but add a multiply-by-1000 conversion, so a device value of 2.5 corresponds
                    // to 2500 m3, matching the "1000*м3" list label.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                        case "01":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic,
                                new ConvertInfo(ConvertTypeEnum.Multiply, 1000));
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only current values are decoded, and only for the "Сост" group. Archived values, other
        /// groups, and null or empty strings return null, as does any non-string value.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            if (isCurrentValue)
            {
                string sw = val as string;
                if (!string.IsNullOrEmpty(sw) && equipEventGroup.Name == "Сост")
                {
                    // The string is accepted only if every character is a digit from 0 to 4. A
                    // single other character, such as '5' or a space, makes the method return
                    // null.
                    if (sw.All(c => (c == '0' || c == '1' || c == '2' || c == '3' || c == '4')))
                    {
                        BitNumberArray bitArray = new BitNumberArray();

                        // At most the first six characters are read. A '2' or '4' sets the bit at
                        // that position. For example, "021400" sets bits 1 and 3, meaning pipeline
                        // 2 and consumer 1. Characters beyond the sixth are ignored, and a shorter
                        // string sets only the positions it has.
                        for (int i = 0; i < 6 && i < sw.Length; i++)
                        {
                            if (sw[i] == '2' || sw[i] == '4')
                                bitArray[i] = true;
                        }
                        return new EquipEventBitNumberGroup(equipEventGroup, bitArray);
                    }
                }
            }

            return null;
            
        }

        /// <summary>
        /// Bit positions match the decoding above. Bits 0 to 2 are pipeline channels 1 to 3, and
        /// bits 3 and 4 are measurement systems 1 and 2. First throws if no channel or system with
        /// that Number exists, so this depends on the numbering set in the constructor.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "Сост")
            {
                args.DefineEquipEvent(0, "Нештатная ситуация(ии) в трубопроводе 1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 1));
                args.DefineEquipEvent(1, "Нештатная ситуация(ии) в трубопроводе 2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 2));
                args.DefineEquipEvent(2, "Нештатная ситуация(ии) в трубопроводе 3")
                    .DefineMeaning(CommonEventTypeEnum.Failure_Channel, MeasureChannels.First(c => c.Number == 3));
                args.DefineEquipEvent(3, "Нештатная ситуация(ии) по потребителю 1")
                    .DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == 1));
                args.DefineEquipEvent(4, "Нештатная ситуация(ии) по потребителю 2")
                    .DefineMeaning(CommonEventTypeEnum.Failure_System, MeasureSystems.First(c => c.Number == 2));
                // Bit 5 gets a description but no DefineMeaning call, so it is tied to no channel
                // or system.
                args.DefineEquipEvent(5, "Системные НС (аппаратные средства прибора или датчик барометрического давления)");
            }
        }
    }
}
