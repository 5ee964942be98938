/*
 * Describes one device type with twelve pipelines and six consumers. The constructor registers
 * settings, measure parameters, measure systems and channels, status-word event groups, and
 * hour/day/month archive tables, all keyed by numeric ids. The overrides then work from those
 * registrations. Responses are copied into the settings, the settings are validated, and columns
 * are picked per table id. Mass and volume go to net or gross columns per row, display units
 * follow UnitCode1, and status words become events. Names built here, such as "Тт01" or "НСот12",
 * are looked up again by string, and anything found by name or id must be defined before the
 * lookup.
 */
using System;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed device description built on EquipTypeInfoSpData3. It declares no fields of its own:
    /// every Define call stores into collections exposed by the base, such as MeasureParams,
    /// Tables, MeasureChannels and MeasureSystems, and the overrides read them back by string name
    /// or numeric id.
    /// </summary>
    public sealed class EquipTypeInfo_SPG763_1_2 : EquipTypeInfoSpData3
    {
        /// <summary>
        /// Internal, so instances are created only inside this assembly. The settings object goes
        /// to the base constructor, which the language runs before this body, so every Define call
        /// below can rely on the base collections already existing.
        /// </summary>
        internal EquipTypeInfo_SPG763_1_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The two capability flags are OR-ed into one value, declaring that this type supports
            // both parameter reading and archive reading at once.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // ASDV is the only connection type registered, and it applies to every connection case
            // (ConnectionTypeCaseEnum.All).
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            // Setting 120405 is declared as an ordinary setting. When its response arrives,
            // OnProcessEquipSettingResponses stores the value in TempData["SerialNumber"] rather
            // than in the settings dictionary.
            this.DefineSettings(new EquipSettingParam(120405, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // DefineSettings returns the parameter it registered, which is why ReadOnly can be set
            // on the same expression. The value is filled from response 121581 in
            // OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(121581, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            EquipSettingParam esp;

            // UnitCode1 has two-character keys. Judging by the labels, the first character picks
            // the pressure unit (0 for MPa, 1 for kgf/cm2) and the second picks the volume and
            // mass scale (0 for m3 and kg, 1 for 1000 m3 and t). GetTableFieldSettings switches on
            // exactly these four keys.
            esp = this.DefineSettings(new EquipSettingParam(120464, EquipSettingParamPurposeEnum.All, null,
                "UnitCode1", "Единицы измерения", EquipSettingParamValueTypeEnum.List));
            esp.values.Add("00", "МПа, м3, кг");
            esp.values.Add("10", "кгс/см2, м3, кг");
            esp.values.Add("01", "МПа, 1000*м3, т");
            esp.values.Add("11", "кгс/см2, 1000*м3, т");

            // Both archive-structure settings are hidden from display. Their responses (121553,
            // 121552) are kept only in TempData by OnProcessEquipSettingResponses.
            this.DefineSettings(new EquipSettingParam(121553, EquipSettingParamPurposeEnum.All, null, "StructDayArray", "Структура суточного архива")).Visible = false;
            this.DefineSettings(new EquipSettingParam(121552, EquipSettingParamPurposeEnum.All, null, "StructHourArray", "Структура часового архива")).Visible = false;
            // Id 120458 is registered twice: here as setting UnitCode2, and again below as the
            // ContractTime measure parameter. Its response is parsed with int.Parse into Units2,
            // and OnCheckEquipSettings accepts only 0 to 23 for index 2.
            this.DefineSettings(new EquipSettingParam(120458, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный час"));
            // Same pairing for id 120459: setting UnitCode3 here and the ContractDay measure
            // parameter below. The parsed value goes to Units3, and the check accepts only 1 to 28
            // for index 3.
            this.DefineSettings(new EquipSettingParam(120459, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрактный день"));

            // Требования по учету воды (водяного пара) в углеводородной смеси
            int[] paramRequirementIds = new[] { 121589, 121590, 121591, 121592, 121593, 121594, 121595, 121596, 121597, 121598, 121599, 121600 };
            // The loop runs i from 1 to 12, once per pipeline. The index is 1-based for the names
            // and shifted by one for the array.
            for (int i = 1; i <= paramRequirementIds.Length; i++)
            {
                // Names are UnitCode4 to UnitCode15 because of the +3 offset. For example, i = 1
                // gives id 121589 and "UnitCode4", and i = 12 gives 121600 and "UnitCode15".
                // OnProcessEquipSettingResponses uses ParamId - 121589 + 4 and
                // OnMakePresentRowBegin uses 3 + i, and both land on the same names.
                esp = this.DefineSettings(new EquipSettingParam(paramRequirementIds[i - 1], EquipSettingParamPurposeEnum.All, null,
                    $"UnitCode{i + 3}", $"Требования по учету воды (водяного пара) в углеводородной смеси {i}", EquipSettingParamValueTypeEnum.List));
                // The three keys must match the strings the other methods use. The response
                // handler stores "-1" when the device returns blank, and OnMakePresentRowBegin
                // acts only on "0" and "1", so "-1" leaves both net and gross columns untouched.
                esp.values.Add("0", "нетто");
                esp.values.Add("1", "брутто");
                esp.values.Add("-1", "не задано");
            }

            // Контрольная сумма базы данных
            this.DefineSettings(new EquipSettingParam(121621, EquipSettingParamPurposeEnum.All, null, "UnitCode16", "Контрольная сумма базы данных", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            // The system type is GS, and every pipeline channel created below is also given
            // SchemeChannelTypeEnum.GS.
            this.SchemeSystemType = SchemeSystemTypeEnum.GS;

            // Each pipeline array has twelve ids, and entry i - 1 belongs to pipeline i. For
            // example, pipeline 5 reads temperature id 120912 here and pressure id 120888 from the
            // next array.
            int[] temperaturePipeline = { 120908, 120909, 120910, 120911, 120912, 120913, 120914, 120915, 120916, 120917, 120918, 120919 };
            int[] pressurePipeline = { 120884, 120885, 120886, 120887, 120888, 120889, 120890, 120891, 120892, 120893, 120894, 120895 };
            // This standard-volume id is used for two parameters per pipe, Vнетто and Vбрутто. For
            // pipe 1 both get 120968.
            int[] volumeStandartPipeline = { 120968, 120969, 120970, 120971, 120972, 120973, 120974, 120975, 120976, 120977, 120978, 120979 };
            int[] volumeWorkPipeline = { 120980, 120981, 120982, 120983, 120984, 120985, 120986, 120987, 120988, 120989, 120990, 120991 };
            // Like the standard volume, the mass id is used for both Mнетто and Mбрутто. For pipe
            // 12 both get 120967.
            int[] weightPipeline = { 120956, 120957, 120958, 120959, 120960, 120961, 120962, 120963, 120964, 120965, 120966, 120967 };
            int[] expenseWeightPipeline = { 120920, 120921, 120922, 120923, 120924, 120925, 120926, 120927, 120928, 120929, 120930, 120931 };
            int[] expenseVolumeStandartPipeline = { 120944, 120945, 120946, 120947, 120948, 120949, 120950, 120951, 120952, 120953, 120954, 120955 };
            int[] expenseVolumeWorkPipeline = { 120932, 120933, 120934, 120935, 120936, 120937, 120938, 120939, 120940, 120941, 120942, 120943 };
            // These ids feed the F parameters, which are the only ones here given two common kinds
            // (ExpenseVolume and ExpenseWeight).
            int[] expensePipeline = { 121028, 121029, 121030, 121031, 121032, 121033, 121034, 121035, 121036, 121037, 121038, 121039 };
            int[] differenceOfPressurePipeline = { 120836, 120837, 120838, 120839, 120840, 120841, 120842, 120843, 120844, 120845, 120846, 120847 };
            // The three system arrays hold six ids each, one per consumer, indexed by system
            // number minus one. For example, consumer 6 uses 121489 for standard volume, 121495
            // for working volume and 121606 for mass.
            int[] volumeStandartSystem = { 121484, 121485, 121486, 121487, 121488, 121489 };
            int[] volumeWorkSystem = { 121490, 121491, 121492, 121493, 121494, 121495 };
            int[] weightConsumedGas = { 121601, 121602, 121603, 121604, 121605, 121606 };

            // The current device time is id 121557, tagged as the common DateTime parameter.
            this.DefineMeasureParam(new MeasureParam("Time", 121557, CommonParamEnum.DateTime));
            // ContractTime and ContractDay reuse the setting ids 120458 and 120459, so the same
            // device value serves both as a setting and as a measure parameter.
            this.DefineMeasureParam(new MeasureParam("ContractTime", 120458, CommonParamEnum.ContractTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 120459, CommonParamEnum.ContractDay));
            // КС shares id 121621 with the read-only setting UnitCode16, whose response is copied
            // verbatim in OnProcessEquipSettingResponses.
            this.DefineMeasureParam(new MeasureParam("КС", 121621, CommonParamEnum.CrcSettings));
            // tи has no device id, only the TimeWork group. It becomes a column of the main
            // archive and of the включений archive.
            this.DefineMeasureParam(new MeasureParam("tи", CommonParamGroupEnum.TimeWork));
            // tио is also TimeWork, but SetIsNoDefault is applied to it. It appears in the main
            // archive and in the нештатных ситуаций archive.
            this.DefineMeasureParam(new MeasureParam("tио", CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            // Pб (id 121563) is a column of the main archive and of the журнал archive. Its
            // pressure group lets GetTableFieldSettings pick MPa or kgf/cm2 from UnitCode1.
            this.DefineMeasureParam(new MeasureParam("Pб", 121563, CommonParamEnum.PressureBarometric));
            // Тнв (id 121562) is used in the main archive and in the соединений archive, always in
            // Celsius.
            this.DefineMeasureParam(new MeasureParam("Тнв", 121562, CommonParamEnum.TemperatureOutside));

            // Each status word is defined before its event group because DefineEquipEventGroup
            // looks it up through the MeasureParams indexer by name. OnGetEquipGroupValues decodes
            // СосТр strings into up to twelve bits.
            this.DefineMeasureParam(new MeasureParam("СосТр", 121619, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["СосТр"], new EquipEventGroup("СосТр", BitNumberStyleEnum.BitNumber));
            // СосПт is paired the same way. Its string is decoded into seven positions: six
            // consumers plus one system channel.
            this.DefineMeasureParam(new MeasureParam("СосПт", 121620, true, StatusWordFormatEnum.Program, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["СосПт"], new EquipEventGroup("СосПт", BitNumberStyleEnum.BitNumber));
            // ВыхК (id 16006) uses the BitStringLowAtLeft format instead of Program.
            // OnGetEquipEvents defines only bit 0 for it.
            this.DefineMeasureParam(new MeasureParam("ВыхК", 16006, false, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["ВыхК"], new EquipEventGroup("ВыхК", BitNumberStyleEnum.BitNumber));
            // ВхК (id 16007) mirrors ВыхК with the same format and a single event at bit 0,
            // differing only in the boolean argument.
            this.DefineMeasureParam(new MeasureParam("ВхК", 16007, true, StatusWordFormatEnum.BitStringLowAtLeft, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["ВхК"], new EquipEventGroup("ВхК", BitNumberStyleEnum.BitNumber));


            // Six consumers are created, numbered 1 to 6. OnGetEquipEvents later finds them
            // through MeasureSystems by Number, so the numbers must stay 1-based.
            for (int i = 1; i <= 6; i++)
            {
                // The system number given here is what the СосПт events match on: bit i maps to
                // the system whose Number is i + 1.
                var measureSystem = new MeasureSystem(i, $"ИС {i}");
                this.DefineMeasureSystem(measureSystem);
                // Consumer names are not zero-padded ("Vп1", unlike "Тт01"). OnDefineTable builds
                // the same keys with i.ToString(), so the two formats must stay in step. System 2
                // gets id 121485.
                this.DefineMeasureParam(new MeasureParam(measureSystem, "Vп" + i, volumeStandartSystem[i - 1], CommonParamEnum.VolumeStandartGas));
                // Working volume for system i takes volumeWorkSystem[i - 1]. For example, system 3
                // gets 121492.
                this.DefineMeasureParam(new MeasureParam(measureSystem, "Vрп" + i, volumeWorkSystem[i - 1], CommonParamEnum.VolumeWorkGas));
                // Consumed mass for system i takes weightConsumedGas[i - 1]. For example, system 4
                // gets 121604.
                this.DefineMeasureParam(new MeasureParam(measureSystem, "Mп" + i, weightConsumedGas[i - 1], CommonParamEnum.WeightConsumedGas));
            }

            // All twelve pipelines belong to this single channel group, number 1.
            var mcg = new MeasureChannelGroup(1, "Трубопроводы");
            this.DefineMeasureChannelGroup(mcg);
            // Channels are numbered 1 to 12. OnGetEquipEvents maps СосТр bit i to channel number i
            // + 1, and maps an НСот group to the channel whose number follows the prefix.
            for (int i = 1; i <= 12; i++)
            {
                // The channel number i is what later lookups match on. The channel is registered
                // before its parameters because each MeasureParam below is built with it.
                var mc = new MeasureChannel(mcg, i, $"Трубопровод {i}", null, SchemeChannelTypeEnum.GS);
                this.DefineMeasureChannel(mc);
                // tот has no device id. Its name is padded with ToString("00"), so pipe 7 gives
                // "tот07", the form OnDefineTable looks up.
                this.DefineMeasureParam(new MeasureParam(mc, "tот" + i.ToString("00")));
                // For example, pipe 10 yields "Тт10" bound to temperature id 120917.
                this.DefineMeasureParam(new MeasureParam(mc, "Тт" + i.ToString("00"), temperaturePipeline[i - 1], CommonParamEnum.Temperature));
                this.DefineMeasureParam(new MeasureParam(mc, "Pт" + i.ToString("00"), pressurePipeline[i - 1], CommonParamEnum.Pressure));
                // Mнетто and Mбрутто get the same device id. OnMakePresentRowBegin fills only one
                // of them per row, according to UnitCode(3 + i).
                this.DefineMeasureParam(new MeasureParam(mc, "Mнетто_т" + i.ToString("00"), weightPipeline[i - 1], CommonParamEnum.Weight));
                this.DefineMeasureParam(new MeasureParam(mc, "Mбрутто_т" + i.ToString("00"), weightPipeline[i - 1], CommonParamEnum.Weight));
                // The standard-volume pair shares an id the same way. For example, pipe 3 gives
                // both 120970.
                this.DefineMeasureParam(new MeasureParam(mc, "Vнетто_т" + i.ToString("00"), volumeStandartPipeline[i - 1], CommonParamEnum.VolumeStandart));
                this.DefineMeasureParam(new MeasureParam(mc, "Vбрутто_т" + i.ToString("00"), volumeStandartPipeline[i - 1], CommonParamEnum.VolumeStandart));
                // Vрт takes the working-volume id. For example, pipe 1 gets 120980, which also
                // backs the cumulative working-volume archive column "Vрт01".
                this.DefineMeasureParam(new MeasureParam(mc, "Vрт" + i.ToString("00"), volumeWorkPipeline[i - 1], CommonParamEnum.VolumeWork));
                this.DefineMeasureParam(new MeasureParam(mc, "gт" + i.ToString("00"), expenseWeightPipeline[i - 1], CommonParamEnum.ExpenseWeight));
                this.DefineMeasureParam(new MeasureParam(mc, "Qт" + i.ToString("00"), expenseVolumeStandartPipeline[i - 1], CommonParamEnum.ExpenseVolumeStandart));
                this.DefineMeasureParam(new MeasureParam(mc, "Qот" + i.ToString("00"), expenseVolumeWorkPipeline[i - 1], CommonParamEnum.ExpenseVolumeWork));
                // F is defined but never listed by OnDefineTable, so it appears only as a measure
                // parameter.
                this.DefineMeasureParam(new MeasureParam(mc, "F" + i.ToString("00"), expensePipeline[i - 1], CommonParamEnum.ExpenseVolume, CommonParamEnum.ExpenseWeight));
                this.DefineMeasureParam(new MeasureParam(mc, "dPт" + i.ToString("00"), differenceOfPressurePipeline[i - 1], CommonParamEnum.DifferenceOfPressure));
                // НСот has no device id and is tagged StatusWordChannel. It must exist before the
                // loop below attaches an event group to it by name.
                this.DefineMeasureParam(new MeasureParam(mc, "НСот" + i.ToString("00"), CommonParamEnum.StatusWordChannel));
            }

            // This is a second pass, run only after all twelve НСот parameters exist. Group names
            // keep the "НСот" prefix and two digits, because OnGetEquipEvents strips the first
            // four characters and parses the rest as the channel number.
            for (int i = 1; i <= 12; i++)
                this.DefineEquipEventGroup(
                    this.MeasureParams["НСот" + i.ToString("00")],
                    new EquipEventGroup("НСот" + i.ToString("00"), BitNumberStyleEnum.BitNumber));

            // tableId is reassigned before each archive block and is the base from which that
            // block's day and month ids are derived.
            int tableId;

            #region Почасовой технологический архив

            // Почасовой технологический архив
            tableId = 121551;
            // The main hourly table is 121551 and is the only one defined with the boolean flag
            // set to true. The numeric arguments are 1080 for hourly tables, 366 for daily and 24
            // for monthly, and all tables pass 0 as the last argument.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0));
            // The day table is 121551 + 3 = 121554. The second argument fetches the hourly table
            // through the Tables indexer, so the hourly table must already be defined.
            this.DefineTable(new TableInfo(tableId + 3, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // The month table is 121551 + 4 = 121555, also linked to the hourly table.
            // OnDefineTable and OnMakePresentRowBegin test for exactly 121551, 121554 and 121555.
            this.DefineTable(new TableInfo(tableId + 4, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой служебный архив журнала вмешательства абонента

            // Почасовой служебный архив журнала вмешательства абонента
            tableId = 121564;
            // The service archives use a stride of 1, so this trio is 121564, 121565 and 121566.
            // OnDefineTable gives these tables only Time and Pб.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой служебный архив соединений

            // Почасовой служебный архив соединений
            tableId = 121567;
            // Trio 121567, 121568, 121569. OnDefineTable gives these tables only Time and Тнв.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой служебный архив нештатных ситуаций

            // Почасовой служебный архив нештатных ситуаций
            tableId = 121570;
            // Trio 121570, 121571, 121572. OnDefineTable gives these tables Time and a tио total.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой служебный архив включений

            // Почасовой служебный архив включений
            tableId = 121573;
            // Trio 121573, 121574, 121575. OnDefineTable gives these tables Time and a tи total,
            // so the four service trios fill ids 121564 to 121575 without gaps.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 1, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 2, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр1

            // Почасовой технологический архив тр1
            tableId = 121100;
            // The per-pipe archives use a stride of 12: pipe 1 is 121100 hourly, 121112 daily and
            // 121124 monthly. The twelve pipes of one kind therefore occupy 36 consecutive ids,
            // and OnDefineTable gives this trio the "Тт01" column.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // The +12 offset puts each daily table right after the twelve hourly tables of the
            // same series. For example, 121100 maps to 121112.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // The +24 offset puts the monthly tables after both previous runs. For example, 121100
            // maps to 121124, and the series ends at 121135.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр2

            // Почасовой технологический архив тр2
            tableId = 121101;
            // Pipe 2 temperature archive: 121101 hourly, 121113 daily, 121125 monthly, each with
            // the "Тт02" column.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр3

            // Почасовой технологический архив тр3
            tableId = 121102;
            // Pipe 3: 121102, 121114 and 121126. OnDefineTable binds them to "Тт03".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр4

            // Почасовой технологический архив тр4
            tableId = 121103;
            // Pipe 4: 121103, 121115 and 121127, carrying "Тт04".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр5

            // Почасовой технологический архив тр5
            tableId = 121104;
            // Pipe 5 trio is 121104, 121116 and 121128. The column is "Тт05".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр6

            // Почасовой технологический архив тр6
            tableId = 121105;
            // Pipe 6: 121105, 121117 and 121129, matched in OnDefineTable for "Тт06".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр7

            // Почасовой технологический архив тр7
            tableId = 121106;
            // Pipe 7: 121106, 121118 and 121130, giving the "Тт07" column.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр8

            // Почасовой технологический архив тр8
            tableId = 121107;
            // Pipe 8 temperature trio: 121107, 121119 and 121131 ("Тт08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр9

            // Почасовой технологический архив тр9
            tableId = 121108;
            // Pipe 9: 121108, 121120 and 121132, all with "Тт09".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр10

            // Почасовой технологический архив тр10
            tableId = 121109;
            // Pipe 10: 121109, 121121 and 121133, carrying "Тт10".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр11

            // Почасовой технологический архив тр11
            tableId = 121110;
            // Pipe 11: 121110, 121122 and 121134 ("Тт11").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив тр12

            // Почасовой технологический архив тр12
            tableId = 121111;
            // Pipe 12 closes the temperature series at 121111, 121123 and 121135. The next series
            // starts at 121136.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр1

            // Почасовой технологический архив давления тр1
            tableId = 121136;
            // The pressure series repeats the stride-12 layout from 121136. Pipe 1 is 121136,
            // 121148 and 121160, with column "Pт01".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121136 + 12 = 121148.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121136 + 24 = 121160. The pressure series thus covers 121136 to 121171.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр2

            // Почасовой технологический архив давления тр2
            tableId = 121137;
            // Pipe 2 pressure: 121137, 121149, 121161 ("Pт02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр3

            // Почасовой технологический архив давления тр3
            tableId = 121138;
            // Pipe 3 pressure: 121138, 121150 and 121162, column "Pт03".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр4

            // Почасовой технологический архив давления тр4
            tableId = 121139;
            // Pipe 4: 121139, 121151, 121163, giving "Pт04".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр5

            // Почасовой технологический архив давления тр5
            tableId = 121140;
            // Pipe 5: 121140, 121152 and 121164 ("Pт05").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр6

            // Почасовой технологический архив давления тр6
            tableId = 121141;
            // Pipe 6 pressure trio: 121141, 121153, 121165.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр7

            // Почасовой технологический архив давления тр7
            tableId = 121142;
            // Pipe 7: 121142, 121154 and 121166, matched for "Pт07".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр8

            // Почасовой технологический архив давления тр8
            tableId = 121143;
            // Pipe 8: 121143, 121155, 121167 ("Pт08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр9

            // Почасовой технологический архив давления тр9
            tableId = 121144;
            // Pipe 9: 121144, 121156 and 121168.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр10

            // Почасовой технологический архив давления тр10
            tableId = 121145;
            // Pipe 10: 121145, 121157, 121169, carrying "Pт10".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр11

            // Почасовой технологический архив давления тр11
            tableId = 121146;
            // Pipe 11: 121146, 121158 and 121170 ("Pт11").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив давления тр12

            // Почасовой технологический архив давления тр12
            tableId = 121147;
            // Pipe 12 ends the pressure series at 121147, 121159 and 121171.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр1

            // Почасовой технологический архив массы нарастающим итогом тр1
            tableId = 121172;
            // The cumulative-mass series starts at 121172. Pipe 1 is 121172, 121184 and 121196,
            // whose column in OnDefineTable is the "Mт01" total.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121172 + 12 = 121184.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121172 + 24 = 121196. The mass series spans 121172 to 121207.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр2

            // Почасовой технологический архив массы нарастающим итогом тр2
            tableId = 121173;
            // Pipe 2 mass: 121173, 121185, 121197 ("Mт02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр3

            // Почасовой технологический архив массы нарастающим итогом тр3
            tableId = 121174;
            // Pipe 3: 121174, 121186 and 121198 ("Mт03").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр4

            // Почасовой технологический архив массы нарастающим итогом тр4
            tableId = 121175;
            // Pipe 4: 121175, 121187, 121199.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр5

            // Почасовой технологический архив массы нарастающим итогом тр5
            tableId = 121176;
            // Pipe 5: 121176, 121188 and 121200, giving "Mт05".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр6

            // Почасовой технологический архив массы нарастающим итогом тр6
            tableId = 121177;
            // Pipe 6: 121177, 121189, 121201 ("Mт06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр7

            // Почасовой технологический архив массы нарастающим итогом тр7
            tableId = 121178;
            // Pipe 7 mass trio: 121178, 121190 and 121202.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр8

            // Почасовой технологический архив массы нарастающим итогом тр8
            tableId = 121179;
            // Pipe 8: 121179, 121191, 121203 ("Mт08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр9

            // Почасовой технологический архив массы нарастающим итогом тр9
            tableId = 121180;
            // Pipe 9: 121180, 121192 and 121204.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр10

            // Почасовой технологический архив массы нарастающим итогом тр10
            tableId = 121181;
            // Pipe 10: 121181, 121193, 121205 ("Mт10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр11

            // Почасовой технологический архив массы нарастающим итогом тр11
            tableId = 121182;
            // Pipe 11: 121182, 121194 and 121206.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы нарастающим итогом тр12

            // Почасовой технологический архив массы нарастающим итогом тр12
            tableId = 121183;
            // Pipe 12 ends the mass series at 121183, 121195 and 121207.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр1

            // Почасовой технологический архив объема нарастающим итогом тр1
            tableId = 121208;
            // The cumulative-volume series starts at 121208. Pipe 1 is 121208, 121220 and 121232,
            // and its column is the "Vт01" total.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121208 + 12 = 121220.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121208 + 24 = 121232. The series spans 121208 to 121243.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр2

            // Почасовой технологический архив объема нарастающим итогом тр2
            tableId = 121209;
            // Pipe 2 volume: 121209, 121221, 121233 ("Vт02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр3

            // Почасовой технологический архив объема нарастающим итогом тр3
            tableId = 121210;
            // Pipe 3: 121210, 121222 and 121234.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр4

            // Почасовой технологический архив объема нарастающим итогом тр4
            tableId = 121211;
            // Pipe 4: 121211, 121223, 121235 ("Vт04").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр5

            // Почасовой технологический архив объема нарастающим итогом тр5
            tableId = 121212;
            // Pipe 5: 121212, 121224 and 121236.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр6

            // Почасовой технологический архив объема нарастающим итогом тр6
            tableId = 121213;
            // Pipe 6: 121213, 121225, 121237 ("Vт06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр7

            // Почасовой технологический архив объема нарастающим итогом тр7
            tableId = 121214;
            // Pipe 7: 121214, 121226 and 121238.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр8

            // Почасовой технологический архив объема нарастающим итогом тр8
            tableId = 121215;
            // Pipe 8: 121215, 121227, 121239 ("Vт08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр9

            // Почасовой технологический архив объема нарастающим итогом тр9
            tableId = 121216;
            // Pipe 9: 121216, 121228 and 121240.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр10

            // Почасовой технологический архив объема нарастающим итогом тр10
            tableId = 121217;
            // Pipe 10: 121217, 121229, 121241 ("Vт10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр11

            // Почасовой технологический архив объема нарастающим итогом тр11
            tableId = 121218;
            // Pipe 11: 121218, 121230 and 121242.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема нарастающим итогом тр12

            // Почасовой технологический архив объема нарастающим итогом тр12
            tableId = 121219;
            // Pipe 12 ends the volume series at 121219, 121231 and 121243.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр1

            // Почасовой технологический архив объема рабочего нарастающим итогом тр1
            tableId = 121244;
            // The working-volume series starts at 121244. Pipe 1 is 121244, 121256 and 121268,
            // with column "Vрт01" bound to parameter id 120980.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121244 + 12 = 121256.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121244 + 24 = 121268. The series spans 121244 to 121279.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр2

            // Почасовой технологический архив объема рабочего нарастающим итогом тр2
            tableId = 121245;
            // Pipe 2: 121245, 121257, 121269 ("Vрт02", parameter id 120981).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр3

            // Почасовой технологический архив объема рабочего нарастающим итогом тр3
            tableId = 121246;
            // Pipe 3: 121246, 121258 and 121270 (parameter id 120982).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр4

            // Почасовой технологический архив объема рабочего нарастающим итогом тр4
            tableId = 121247;
            // Pipe 4: 121247, 121259, 121271 (id 120983).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр5

            // Почасовой технологический архив объема рабочего нарастающим итогом тр5
            tableId = 121248;
            // Pipe 5: 121248, 121260 and 121272 (id 120984).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр6

            // Почасовой технологический архив объема рабочего нарастающим итогом тр6
            tableId = 121249;
            // Pipe 6: 121249, 121261, 121273 (id 120985).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр7

            // Почасовой технологический архив объема рабочего нарастающим итогом тр7
            tableId = 121250;
            // Pipe 7: 121250, 121262 and 121274 (id 120986).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр8

            // Почасовой технологический архив объема рабочего нарастающим итогом тр8
            tableId = 121251;
            // Pipe 8: 121251, 121263, 121275 (id 120987).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр9

            // Почасовой технологический архив объема рабочего нарастающим итогом тр9
            tableId = 121252;
            // Pipe 9: 121252, 121264 and 121276 (id 120988).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр10

            // Почасовой технологический архив объема рабочего нарастающим итогом тр10
            tableId = 121253;
            // Pipe 10: 121253, 121265, 121277 (id 120989).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр11

            // Почасовой технологический архив объема рабочего нарастающим итогом тр11
            tableId = 121254;
            // Pipe 11: 121254, 121266 and 121278 (id 120990).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив объема рабочего нарастающим итогом тр12

            // Почасовой технологический архив объема рабочего нарастающим итогом тр12
            tableId = 121255;
            // Pipe 12 ends this series at 121255, 121267 and 121279 (id 120991).
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр1

            // Почасовой технологический архив tот тр1
            tableId = 121280;
            // The tот series starts at 121280. Pipe 1 is 121280, 121292 and 121304, with a "tот01"
            // total in hours. The underlying parameter has no device id.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121280 + 12 = 121292.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121280 + 24 = 121304. The series spans 121280 to 121315.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр2

            // Почасовой технологический архив tот тр2
            tableId = 121281;
            // Pipe 2: 121281, 121293, 121305 ("tот02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр3

            // Почасовой технологический архив tот тр3
            tableId = 121282;
            // Pipe 3: 121282, 121294 and 121306.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр4

            // Почасовой технологический архив tот тр4
            tableId = 121283;
            // Pipe 4: 121283, 121295, 121307 ("tот04").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр5

            // Почасовой технологический архив tот тр5
            tableId = 121284;
            // Pipe 5: 121284, 121296 and 121308.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр6

            // Почасовой технологический архив tот тр6
            tableId = 121285;
            // Pipe 6: 121285, 121297, 121309 ("tот06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр7

            // Почасовой технологический архив tот тр7
            tableId = 121286;
            // Pipe 7: 121286, 121298 and 121310.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр8

            // Почасовой технологический архив tот тр8
            tableId = 121287;
            // Pipe 8: 121287, 121299, 121311 ("tот08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр9

            // Почасовой технологический архив tот тр9
            tableId = 121288;
            // Pipe 9: 121288, 121300 and 121312.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр10

            // Почасовой технологический архив tот тр10
            tableId = 121289;
            // Pipe 10: 121289, 121301, 121313 ("tот10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр11

            // Почасовой технологический архив tот тр11
            tableId = 121290;
            // Pipe 11: 121290, 121302 and 121314.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив tот тр12

            // Почасовой технологический архив tот тр12
            tableId = 121291;
            // Pipe 12 ends the tот series at 121291, 121303 and 121315.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр1

            // Почасовой технологический архив Д1 тр1
            tableId = 121316;
            // The Д1 series starts at 121316. Pipe 1 is 121316, 121328 and 121340, whose only data
            // column is the plain double "Д1т01" with no parameter or unit.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121316 + 12 = 121328.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121316 + 24 = 121340. The series spans 121316 to 121351.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр2

            // Почасовой технологический архив Д1 тр2
            tableId = 121317;
            // Pipe 2: 121317, 121329, 121341 ("Д1т02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр3

            // Почасовой технологический архив Д1 тр3
            tableId = 121318;
            // Pipe 3: 121318, 121330 and 121342.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр4

            // Почасовой технологический архив Д1 тр4
            tableId = 121319;
            // Pipe 4: 121319, 121331, 121343 ("Д1т04").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр5

            // Почасовой технологический архив Д1 тр5
            tableId = 121320;
            // Pipe 5: 121320, 121332 and 121344.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр6

            // Почасовой технологический архив Д1 тр6
            tableId = 121321;
            // Pipe 6: 121321, 121333, 121345 ("Д1т06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр7

            // Почасовой технологический архив Д1 тр7
            tableId = 121322;
            // Pipe 7: 121322, 121334 and 121346.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр8

            // Почасовой технологический архив Д1 тр8
            tableId = 121323;
            // Pipe 8: 121323, 121335, 121347 ("Д1т08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр9

            // Почасовой технологический архив Д1 тр9
            tableId = 121324;
            // Pipe 9: 121324, 121336 and 121348.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр10

            // Почасовой технологический архив Д1 тр10
            tableId = 121325;
            // Pipe 10: 121325, 121337, 121349 ("Д1т10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр11

            // Почасовой технологический архив Д1 тр11
            tableId = 121326;
            // Pipe 11: 121326, 121338 and 121350.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д1 тр12

            // Почасовой технологический архив Д1 тр12
            tableId = 121327;
            // Pipe 12 ends the Д1 series at 121327, 121339 and 121351.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр1

            // Почасовой технологический архив Д2 тр1
            tableId = 121352;
            // The Д2 series starts at 121352. Pipe 1 is 121352, 121364 and 121376, with the plain
            // double "Д2т01".
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121352 + 12 = 121364.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121352 + 24 = 121376. The series spans 121352 to 121387.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр2

            // Почасовой технологический архив Д2 тр2
            tableId = 121353;
            // Pipe 2: 121353, 121365, 121377 ("Д2т02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр3

            // Почасовой технологический архив Д2 тр3
            tableId = 121354;
            // Pipe 3: 121354, 121366 and 121378.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр4

            // Почасовой технологический архив Д2 тр4
            tableId = 121355;
            // Pipe 4: 121355, 121367, 121379 ("Д2т04").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр5

            // Почасовой технологический архив Д2 тр5
            tableId = 121356;
            // Pipe 5: 121356, 121368 and 121380.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр6

            // Почасовой технологический архив Д2 тр6
            tableId = 121357;
            // Pipe 6: 121357, 121369, 121381 ("Д2т06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр7

            // Почасовой технологический архив Д2 тр7
            tableId = 121358;
            // Pipe 7: 121358, 121370 and 121382.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр8

            // Почасовой технологический архив Д2 тр8
            tableId = 121359;
            // Pipe 8: 121359, 121371, 121383 ("Д2т08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр9

            // Почасовой технологический архив Д2 тр9
            tableId = 121360;
            // Pipe 9: 121360, 121372 and 121384.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр10

            // Почасовой технологический архив Д2 тр10
            tableId = 121361;
            // Pipe 10: 121361, 121373, 121385 ("Д2т10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр11

            // Почасовой технологический архив Д2 тр11
            tableId = 121362;
            // Pipe 11: 121362, 121374 and 121386.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив Д2 тр12

            // Почасовой технологический архив Д2 тр12
            tableId = 121363;
            // Pipe 12 ends the Д2 series at 121363, 121375 and 121387.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр1

            // Почасовой технологический архив нарушений по потреблению тр1
            tableId = 121388;
            // The violation series starts at 121388. Pipe 1 is 121388, 121400 and 121412, and
            // OnDefineTable gives these tables the "НСот01" event pair.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            // Day id 121388 + 12 = 121400.
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            // Month id 121388 + 24 = 121412. The series spans 121388 to 121423.
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр2

            // Почасовой технологический архив нарушений по потреблению тр2
            tableId = 121389;
            // Pipe 2: 121389, 121401, 121413 ("НСот02").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр3

            // Почасовой технологический архив нарушений по потреблению тр3
            tableId = 121390;
            // Pipe 3: 121390, 121402 and 121414.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр4

            // Почасовой технологический архив нарушений по потреблению тр4
            tableId = 121391;
            // Pipe 4: 121391, 121403, 121415 ("НСот04").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр5

            // Почасовой технологический архив нарушений по потреблению тр5
            tableId = 121392;
            // Pipe 5: 121392, 121404 and 121416.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр6

            // Почасовой технологический архив нарушений по потреблению тр6
            tableId = 121393;
            // Pipe 6: 121393, 121405, 121417 ("НСот06").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр7

            // Почасовой технологический архив нарушений по потреблению тр7
            tableId = 121394;
            // Pipe 7: 121394, 121406 and 121418.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр8

            // Почасовой технологический архив нарушений по потреблению тр8
            tableId = 121395;
            // Pipe 8: 121395, 121407, 121419 ("НСот08").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр9

            // Почасовой технологический архив нарушений по потреблению тр9
            tableId = 121396;
            // Pipe 9: 121396, 121408 and 121420.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр10

            // Почасовой технологический архив нарушений по потреблению тр10
            tableId = 121397;
            // Pipe 10: 121397, 121409, 121421 ("НСот10").
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр11

            // Почасовой технологический архив нарушений по потреблению тр11
            tableId = 121398;
            // Pipe 11: 121398, 121410 and 121422.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив нарушений по потреблению тр12

            // Почасовой технологический архив нарушений по потреблению тр12
            tableId = 121399;
            // Pipe 12 ends the violation series at 121399, 121411 and 121423.
            this.DefineTable(new TableInfo(tableId, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
            this.DefineTable(new TableInfo(tableId + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId]);
            this.DefineTable(new TableInfo(tableId + 24, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId]);

            #endregion

            #region Почасовой технологический архив массы потребления 1-6

            // Почасовой технологический архив массы потребления 1-6
            tableId = 121496;
            // The consumer archives are generated in a loop with a stride of 6. Consumer i + 1
            // gets hourly 121496 + i, daily +6 and monthly +12, so i = 0 gives 121496, 121502 and
            // 121508 (column "Mп1").
            for (int i = 0; i < 6; i++)
            {
                // The hourly table is defined first in each iteration so that the Tables lookups
                // on the next two lines find it.
                this.DefineTable(new TableInfo(tableId + i, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
                // Worked example: i = 5 gives day table 121507, linked to hourly table 121501.
                this.DefineTable(new TableInfo(tableId + i + 6, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId + i]);
                // Worked example: i = 5 gives month table 121513, so the mass block covers 121496
                // to 121513.
                this.DefineTable(new TableInfo(tableId + i + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId + i]);
            }

            #endregion

            #region Почасовой технологический архив объема потребления 1-6

            // Почасовой технологический архив объема потребления 1-6
            tableId = 121514;
            // The standard-volume consumer tables use the same stride from 121514. Consumer 1 is
            // 121514, 121520 and 121526, and consumer 6 is 121519, 121525 and 121531, matching the
            // "Vп" branches of OnDefineTable.
            for (int i = 0; i < 6; i++)
            {
                // Same order as the mass loop: the hourly table 121514 + i must exist before the
                // day and month tables reference it.
                this.DefineTable(new TableInfo(tableId + i, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
                this.DefineTable(new TableInfo(tableId + i + 6, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId + i]);
                this.DefineTable(new TableInfo(tableId + i + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId + i]);
            }

            #endregion

            #region Почасовой технологический архив объема рабочего потребления 1-6

            // Почасовой технологический архив объема рабочего потребления 1-6
            tableId = 121532;
            // The working-volume consumer tables start at 121532. Consumer 1 is 121532, 121538 and
            // 121544, and consumer 6 ends at 121549, just below the main archive id 121551.
            for (int i = 0; i < 6; i++)
            {
                // The hourly table is defined before the two dependants in every iteration, as in
                // the other loops.
                this.DefineTable(new TableInfo(tableId + i, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1080, 0));
                this.DefineTable(new TableInfo(tableId + i + 6, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 366, 0), this.Tables[tableId + i]);
                this.DefineTable(new TableInfo(tableId + i + 12, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 24, 0), this.Tables[tableId + i]);
            }

            #endregion

            // Version and serial number are both located with the SpData3 algorithm. The position
            // pairs differ only in their second element, 0 for the version and 2 for the serial
            // number.
            this.VersionAlgorithm = EquipTypeCategoryEnum.SpData3;
            this.VersionPositions = new int[] { 255, 0 };
            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.SpData3;
            // The serial-number positions are set last, after all tables, so no definition above
            // depends on them.
            this.SerialNumberPositions = new int[] { 255, 2 };
        }

        /// <summary>
        /// Returns a fixed one-second span for three table parameters and an empty span for
        /// everything else. The result does not depend on tableInfo.
        /// </summary>
        protected override ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo tableInfo, TableParamInfo? tableParamInfo)
        {
            // Both the settings and a table parameter must be present. Otherwise .Value is never
            // read and the method falls through to Empty.
            if (equipSettingsInfo != null && tableParamInfo.HasValue)
            {
                // The switch keys on the id inside the nullable struct, which is safe to read here
                // because HasValue was checked.
                switch (tableParamInfo.Value.Id)
                {
                    // Ids 121577, 121578 and 121579 share one result through fall-through. None of
                    // them is a table id defined in the constructor.
                    case 121577:
                    case 121578:
                    case 121579:
                        // FromTimes(0, 0, 1) builds a span of one second, as the trailing comment
                        // says.
                        return ArchiveTimeSpan.FromTimes(0, 0, 1); // 1 сек
                }
            }

            // Any other table parameter, or a call with null settings or no parameter, gets
            // ArchiveTimeSpan.Empty.
            return ArchiveTimeSpan.Empty;
        }

        /// <summary>
        /// Validates settings by OR-ing problem flags into one result instead of stopping at the
        /// first failure. Every failed check adds NoSettings, so several failures give the same
        /// result as one.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts as Ok and stays Ok only if no check below adds a flag.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // Checks UnitCode1 to UnitCode16, which covers every UnitCode the constructor defines:
            // 1, 2 and 3 directly, 4 to 15 in the water-requirement loop, and 16 for the checksum.
            // A null in any of them marks the settings incomplete.
            for (int i = 1; i <= 16; i++)
                if (equipSettings["UnitCode" + i.ToString()] == null)
                    result |= EquipSettingsCheckResultEnum.NoSettings;

            // Index 2 must be an hour from 0 to 23. For example, 24 or -1 adds NoSettings, while 0
            // and 23 pass.
            if (equipSettings[2] < 0 || equipSettings[2] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Index 3 must lie between 1 and 28. For example, 29 adds NoSettings even though some
            // months have such a day.
            if (equipSettings[3] < 1 || equipSettings[3] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The combined flags are returned. A result of Ok means every UnitCode was present and
            // both numbers were in range.
            return result;
        }

        /// <summary>
        /// Walks every response, parses it once, and routes its first value by ParamId into the
        /// settings dictionary, TempData, or the numeric Units2 and Units3. Responses with an id
        /// not listed here are parsed but ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, System.Collections.Generic.List<Transport.RequestDef> responses)
        {
            foreach (Transport.RequestDef requestDef in responses)
            {
                // Each response is parsed before the switch. Every handled case reads only
                // Values[0], the first value in the response.
                ResponseData rd = ResponseData.Parse(requestDef);

                // Keys are device parameter ids. They must match the ids given to DefineSettings
                // in the constructor for the values to land under the right setting names.
                switch (requestDef.ParamId)
                {
                    // The version text goes into the read-only "Version" setting.
                    case 121581: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0];
                        break;
                    // The serial number goes into TempData, not into the settings dictionary,
                    // unlike the version.
                    case 120405: // Заводской номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0];
                        break;
                    // The units code is stored as the raw text, which GetTableFieldSettings
                    // compares with "00", "01", "10" and "11".
                    case 120464: // Единицы измерения
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0];
                        break;
                    // Both archive-structure values are kept only in TempData, matching their
                    // hidden settings.
                    case 121553:
                        esProcessInfo.EquipSettingsInfo.TempData["StructDayArray"] = rd.Values[0];
                        break;
                    case 121552:
                        esProcessInfo.EquipSettingsInfo.TempData["StructHourArray"] = rd.Values[0];
                        break;
                    // int.Parse throws on text that is not an integer, so a malformed contract
                    // hour aborts the rest of the loop. The range 0 to 23 is checked only later,
                    // in OnCheckEquipSettings.
                    case 120458: // Контрактный час
                        // Stored in Units2, the property form of the contract hour setting.
                        esProcessInfo.EquipSettingsInfo.Units2 = int.Parse(rd.Values[0]);
                        break;
                    // The contract day is parsed the same way into Units3, later limited to 1 to
                    // 28.
                    case 120459: // Контрактный день
                        esProcessInfo.EquipSettingsInfo.Units3 = int.Parse(rd.Values[0]);
                        break;
                    // The twelve water-requirement ids fall through to one handler, which derives
                    // the setting name from the id.
                    case 121589:
                    case 121590:
                    case 121591:
                    case 121592:
                    case 121593:
                    case 121594:
                    case 121595:
                    case 121596:
                    case 121597:
                    case 121598:
                    case 121599:
                    case 121600: // Требования по учету воды (водяного пара) в углеводородной смеси с 1 по 12
                        // A blank or whitespace response becomes "-1", the "не задано" key of the
                        // list. Example: a blank answer for 121592 stores "-1" under UnitCode7,
                        // because 121592 - 121589 + 4 = 7.
                        if (rd.Values[0].IsNullOrWhiteSpace())
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (requestDef.ParamId - 121589 + 4).ToString()] = "-1";
                        else
                            esProcessInfo.EquipSettingsInfo["UnitCode" + (requestDef.ParamId - 121589 + 4).ToString()] = rd.Values[0];
                        break;
                    // The database checksum is copied as text into UnitCode16, the setting that
                    // shares id 121621 with the КС measure parameter.
                    case 121621:// значение контрольной суммы
                        esProcessInfo.EquipSettingsInfo["UnitCode16"] = rd.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Picks the columns of a table by its id. Every branch starts with a DateTime "Time"
        /// column and then adds the data columns of one archive kind; ids that match no branch get
        /// no columns here. Columns meant to be summed are registered through DefineMakeTotal,
        /// status columns through DefineEventPair, and the rest go straight into Fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The id was assigned when the constructor called DefineTable, so every branch below
            // mirrors one id trio defined there.
            int paramId = args.Table.ParamId;
            // Matches the main hourly table 121551 and its day and month tables at +3 (121554) and
            // +4 (121555). OnMakePresentRowBegin tests the same three ids, because it writes into
            // the net and gross columns built here.
            if (paramId == 121551 || paramId == 121554 || paramId == 121555)
            {
                // Почасовой технологический архив, Суточный технологический архив 1, Суточный технологический архив 2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Operating time tи goes in as an hour total. Fields registered through
                // DefineMakeTotal are kept apart from plain Fields.Add columns.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                // This tио total is built from the name alone, without the MeasureParams entry.
                // The нештатных ситуаций branch does attach MeasureParams["tио"].
                args.DefineMakeTotal(new TableFieldInfo("tио", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                // Pб is in the pressure group and its name lacks the "dPт" prefix, so
                // GetTableFieldSettings shows it in MPa or kgf/cm2 depending on UnitCode1.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                // The outside temperature column has a fixed Celsius unit, so
                // GetTableFieldSettings does not change it.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));

                // Each pass adds 16 pipe columns, plus three consumer totals while i is at most 6.
                // The main table therefore ends with 5 + 12 × 16 + 6 × 3 = 215 columns.
                for (int i = 1; i <= 12; i++)
                {
                    // The key "tот" + i.ToString("00") must be spelled exactly as the constructor
                    // built it. For example, i = 4 looks up "tот04", and a differently padded key
                    // would not be found.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот" + i.ToString("00")], "tот" + i.ToString("00"), MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
                    // The differential pressure is the only pressure column that starts with
                    // "dPт". For codes "00" and "01" it ends up in kPa, for "10" and "11" in
                    // kgf/m2.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["dPт" + i.ToString("00")], "dPт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    // Working volume flow and mass flow use the VolumeExpense and WeightExpense
                    // groups. GetTableFieldSettings returns null for those groups.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Qот" + i.ToString("00")], "Qот" + i.ToString("00"), MeasureUnitGroupTypeEnum.VolumeExpense, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["gт" + i.ToString("00")], "gт" + i.ToString("00"), MeasureUnitGroupTypeEnum.WeightExpense, TableFieldDataType.Double));
                    // The pipe temperature is in Celsius and the pipe pressure takes MPa or
                    // kgf/cm2 from UnitCode1.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт" + i.ToString("00")], "Тт" + i.ToString("00"), MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт" + i.ToString("00")], "Pт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
                    // Д1 and Д2 columns are plain doubles with no measure parameter or unit.
                    args.Fields.Add(new TableFieldInfo("Д1т" + i.ToString("00"), TableFieldDataType.Double));
                    args.Fields.Add(new TableFieldInfo("Д2т" + i.ToString("00"), TableFieldDataType.Double));
                    // Mт has no measure parameter, and its two data-type arguments are Double then
                    // None. Its value is copied into Mнетто or Mбрутто by OnMakePresentRowBegin.
                    args.Fields.Add(new TableFieldInfo("Mт" + i.ToString("00"), TableFieldDataType.Double, TableFieldDataType.None));
                    // The net and gross mass totals list their data types the other way round
                    // (None then Double). Both are bound to parameters that share one device id,
                    // and which one is filled depends on the pipe's water-requirement setting.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mнетто_т" + i.ToString("00")], "Mнетто_т" + i.ToString("00"), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mбрутто_т" + i.ToString("00")], "Mбрутто_т" + i.ToString("00"), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.None, TableFieldDataType.Double));
                    // Vт follows the same Double then None pattern as Mт and is the source value
                    // for the net or gross volume.
                    args.Fields.Add(new TableFieldInfo("Vт" + i.ToString("00"), TableFieldDataType.Double, TableFieldDataType.None));
                    // The volume totals have the Volume group, so GetTableFieldSettings shows them
                    // in m3 or 1000 m3 according to the second character of UnitCode1.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vнетто_т" + i.ToString("00")], "Vнетто_т" + i.ToString("00"), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vбрутто_т" + i.ToString("00")], "Vбрутто_т" + i.ToString("00"), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.None, TableFieldDataType.Double));
                    // The working-volume total uses Double only, with no second type, and comes
                    // from the Vрт parameter (120980 to 120991).
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт" + i.ToString("00")], "Vрт" + i.ToString("00"), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));

                    // The pipe status word becomes an event pair. Its НСот event group was
                    // attached in the constructor, and OnGetEquipEvents defines its five events.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот" + i.ToString("00")], "НСот" + i.ToString("00"), TableFieldDataType.Int32));

                    // Only six consumers exist, so the consumer totals are added during the first
                    // six pipe passes and sit among those pipes' columns.
                    if (i <= 6)
                    {
                        // Consumer keys are unpadded ("Mп" + i). For example, i = 2 looks up
                        // "Mп2", which is bound to id 121602.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп" + i.ToString()], "Mп" + i.ToString(), MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
                        // Consumer standard and working volumes both use the Volume group, so
                        // their units follow UnitCode1 just like the pipe volumes.
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп" + i.ToString()], "Vп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп" + i.ToString()], "Vрп" + i.ToString(), MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
                    }
                }
            }
            else if (paramId == 121564 || paramId == 121565 || paramId == 121566)
            {
                // Почасовой служебный архив журнала вмешательства абонента, Суточный архив журнала вмешательства абонента, Месячный архив журнала вмешательства абонента
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The журнал archive carries only the barometric pressure beyond Time. This line
                // reads MeasureParams without this., which is the same property.
                args.Fields.Add(new TableFieldInfo(MeasureParams["Pб"], "Pб", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121567 || paramId == 121568 || paramId == 121569)
            {
                // Почасовой служебный архив соединений, Суточный служебный архив соединений, Месячный служебный архив соединений
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The соединений archive adds only the outside temperature, in Celsius.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тнв"], "Тнв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121570 || paramId == 121571 || paramId == 121572)
            {
                // Почасовой служебный архив нештатных ситуаций, Суточный служебный архив нештатных ситуаций, Месячный служебный архив нештатных ситуаций
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The нештатных ситуаций archive totals tио with its measure parameter attached.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tио"], "tио", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121573 || paramId == 121574 || paramId == 121575)
            {
                // Почасовой служебный архив включений, Суточный служебный архив включений, Месячный служебный архив включений
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The включений archive totals operating time tи in hours.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tи"], "tи", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121100 || paramId == 121112 || paramId == 121124)
            {
                // Почасовой технологический архив тр1, Суточный технологический архив 1 тр1, Суточный технологический архив 2 тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт01 resolves to the pipe-1 temperature parameter, id 120908, shown in Celsius.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт01"], "Тт01", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121101 || paramId == 121113 || paramId == 121125)
            {
                // Почасовой технологический архив тр2, Суточный технологический архив 1 тр2, Суточный технологический архив 2 тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт02 is bound to id 120909.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт02"], "Тт02", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121102 || paramId == 121114 || paramId == 121126)
            {
                // Почасовой технологический архив тр3, Суточный технологический архив 1 тр3, Суточный технологический архив 2 тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт03 is bound to id 120910.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт03"], "Тт03", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121103 || paramId == 121115 || paramId == 121127)
            {
                // Почасовой технологический архив тр4, Суточный технологический архив 1 тр4, Суточный технологический архив 2 тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт04 is bound to id 120911, in Celsius like the others.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт04"], "Тт04", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121104 || paramId == 121116 || paramId == 121128)
            {
                // Почасовой технологический архив тр5, Суточный технологический архив 1 тр5, Суточный технологический архив 2 тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт05 is bound to id 120912.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт05"], "Тт05", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121105 || paramId == 121117 || paramId == 121129)
            {
                // Почасовой технологический архив тр6, Суточный технологический архив 1 тр6, Суточный технологический архив 2 тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт06 is bound to id 120913.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт06"], "Тт06", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121106 || paramId == 121118 || paramId == 121130)
            {
                // Почасовой технологический архив тр7, Суточный технологический архив 1 тр7, Суточный технологический архив 2 тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт07 is bound to id 120914.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт07"], "Тт07", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121107 || paramId == 121119 || paramId == 121131)
            {   // Почасовой технологический архив тр8, Суточный технологический архив 1 тр8, Суточный технологический архив 2 тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт08 is bound to id 120915. The comment shares a line with the brace, but the
                // branch is built the same way.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт08"], "Тт08", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121108 || paramId == 121120 || paramId == 121132)
            {
                // Почасовой технологический архив тр9, Суточный технологический архив 1 тр9, Суточный технологический архив 2 тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт09 is bound to id 120916.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт09"], "Тт09", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121109 || paramId == 121121 || paramId == 121133)
            {
                // Почасовой технологический архив тр10, Суточный технологический архив 1 тр10, Суточный технологический архив 2 тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт10 is bound to id 120917.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт10"], "Тт10", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121110 || paramId == 121122 || paramId == 121134)
            {
                // Почасовой технологический архив тр11, Суточный технологический архив 1 тр11, Суточный технологический архив 2 тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт11 is bound to id 120918.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт11"], "Тт11", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121111 || paramId == 121123 || paramId == 121135)
            {
                // Почасовой технологический архив тр12, Суточный технологический архив 1 тр12, Суточный технологический архив 2 тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Тт12 is bound to id 120919, the last entry of the temperature array.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Тт12"], "Тт12", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
            }
            else if (paramId == 121136 || paramId == 121148 || paramId == 121160)
            {
                // Почасовой технологический архив давления тр1, Суточный технологический архив 1 давления тр1 , Суточный технологический архив 2 давления тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт01 is the pipe-1 pressure parameter, id 120884. Its unit comes from UnitCode1:
                // MPa for "00" and "01", kgf/cm2 for "10" and "11".
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт01"], "Pт01", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121137 || paramId == 121149 || paramId == 121161)
            {
                // Почасовой технологический архив давления тр2, Суточный технологический архив 1 давления тр2 , Суточный технологический архив 2 давления тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт02 is bound to id 120885.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт02"], "Pт02", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121138 || paramId == 121150 || paramId == 121162)
            {
                // Почасовой технологический архив давления тр3, Суточный технологический архив 1 давления тр3 , Суточный технологический архив 2 давления тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт03 is bound to id 120886.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт03"], "Pт03", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121139 || paramId == 121151 || paramId == 121163)
            {
                // Почасовой технологический архив давления тр4, Суточный технологический архив 1 давления тр4 , Суточный технологический архив 2 давления тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт04 is bound to id 120887.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт04"], "Pт04", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121140 || paramId == 121152 || paramId == 121164)
            {
                // Почасовой технологический архив давления тр5, Суточный технологический архив 1 давления тр5 , Суточный технологический архив 2 давления тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт05 is bound to id 120888.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт05"], "Pт05", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121141 || paramId == 121153 || paramId == 121165)
            {
                // Почасовой технологический архив давления тр6, Суточный технологический архив 1 давления тр6, Суточный технологический архив 2 давления тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт06 is bound to id 120889.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт06"], "Pт06", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121142 || paramId == 121154 || paramId == 121166)
            {
                // Почасовой технологический архив давления тр7, Суточный технологический архив 1 давления тр7, Суточный технологический архив 2 давления тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт07 is bound to id 120890.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт07"], "Pт07", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121143 || paramId == 121155 || paramId == 121167)
            {
                // Почасовой технологический архив давления тр8, Суточный технологический архив 1 давления тр8, Суточный технологический архив 2 давления тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт08 is bound to id 120891.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт08"], "Pт08", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121144 || paramId == 121156 || paramId == 121168)
            {
                // Почасовой технологический архив давления тр9, Суточный технологический архив 1 давления тр9, Суточный технологический архив 2 давления тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт09 is bound to id 120892.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт09"], "Pт09", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121145 || paramId == 121157 || paramId == 121169)
            {
                // Почасовой технологический архив давления тр10, Суточный технологический архив 1 давления тр10, Суточный технологический архив 2 давления тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт10 is bound to id 120893.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт10"], "Pт10", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121146 || paramId == 121158 || paramId == 121170)
            {
                // Почасовой технологический архив давления тр11, Суточный технологический архив 1 давления тр11, Суточный технологический архив 2 давления тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт11 is bound to id 120894.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт11"], "Pт11", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121147 || paramId == 121159 || paramId == 121171)
            {
                // Почасовой технологический архив давления тр12, Суточный технологический архив 1 давления тр12, Суточный технологический архив 2 давления тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Pт12 is bound to id 120895, the last pressure id.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pт12"], "Pт12", MeasureUnitGroupTypeEnum.Pressure, TableFieldDataType.Double));
            }
            else if (paramId == 121172 || paramId == 121184 || paramId == 121196)
            {
                // Почасовой технологический архив тр1, Суточный технологический архив 1 тр1, Суточный технологический архив 2 тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // In these tables Mт01 is a summed Weight column with a single Double type and no
                // measure parameter. Its unit is kg or t from UnitCode1.
                args.DefineMakeTotal(new TableFieldInfo("Mт01", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121173 || paramId == 121185 || paramId == 121197)
            {
                // Почасовой технологический архив тр2, Суточный технологический архив 1 тр2, Суточный технологический архив 2 тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт02 is a weight total for pipe 2 with no measure parameter.
                args.DefineMakeTotal(new TableFieldInfo("Mт02", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121174 || paramId == 121186 || paramId == 121198)
            {
                // Почасовой технологический архив тр3, Суточный технологический архив 1 тр3, Суточный технологический архив 2 тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт03 is a weight total for pipe 3.
                args.DefineMakeTotal(new TableFieldInfo("Mт03", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121175 || paramId == 121187 || paramId == 121199)
            {
                // Почасовой технологический архив тр4, Суточный технологический архив 1 тр4, Суточный технологический архив 2 тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт04 is a weight total for pipe 4.
                args.DefineMakeTotal(new TableFieldInfo("Mт04", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121176 || paramId == 121188 || paramId == 121200)
            {
                // Почасовой технологический архив тр5, Суточный технологический архив 1 тр5, Суточный технологический архив 2 тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт05 is a weight total for pipe 5.
                args.DefineMakeTotal(new TableFieldInfo("Mт05", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121177 || paramId == 121189 || paramId == 121201)
            {
                // Почасовой технологический архив тр6, Суточный технологический архив 1 тр6, Суточный технологический архив 2 тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт06 is a weight total for pipe 6.
                args.DefineMakeTotal(new TableFieldInfo("Mт06", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121178 || paramId == 121190 || paramId == 121202)
            {
                // Почасовой технологический архив тр7, Суточный технологический архив 1 тр7, Суточный технологический архив 2 тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт07 is a weight total for pipe 7.
                args.DefineMakeTotal(new TableFieldInfo("Mт07", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121179 || paramId == 121191 || paramId == 121203)
            {
                // Почасовой технологический архив тр8, Суточный технологический архив 1 тр8, Суточный технологический архив 2 тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт08 is a weight total for pipe 8.
                args.DefineMakeTotal(new TableFieldInfo("Mт08", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121180 || paramId == 121192 || paramId == 121204)
            {
                // Почасовой технологический архив тр9, Суточный технологический архив 1 тр9, Суточный технологический архив 2 тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт09 is a weight total for pipe 9.
                args.DefineMakeTotal(new TableFieldInfo("Mт09", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121181 || paramId == 121193 || paramId == 121205)
            {
                // Почасовой технологический архив тр10, Суточный технологический архив 1 тр10, Суточный технологический архив 2 тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт10 is a weight total for pipe 10.
                args.DefineMakeTotal(new TableFieldInfo("Mт10", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121182 || paramId == 121194 || paramId == 121206)
            {
                // Почасовой технологический архив тр11, Суточный технологический архив 1 тр11, Суточный технологический архив 2 тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт11 is a weight total for pipe 11.
                args.DefineMakeTotal(new TableFieldInfo("Mт11", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121183 || paramId == 121195 || paramId == 121207)
            {
                // || Почасовой технологический архив тр12, Суточный технологический архив 1 тр12, Суточный технологический архив 2 тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mт12 is a weight total for pipe 12, the last of the mass series.
                args.DefineMakeTotal(new TableFieldInfo("Mт12", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121208 || paramId == 121220 || paramId == 121232)
            {
                // Почасовой технологический архив тр1, Суточный технологический архив 1 тр1, Суточный технологический архив 2 тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт01 is a summed Volume column without a parameter. GetTableFieldSettings shows
                // it in m3 for "00" and "10", or in 1000 m3 for "01" and "11".
                args.DefineMakeTotal(new TableFieldInfo("Vт01", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121209 || paramId == 121221 || paramId == 121233)
            {
                // Почасовой технологический архив тр2, Суточный технологический архив 1 тр2, Суточный технологический архив 2 тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт02 is a volume total for pipe 2.
                args.DefineMakeTotal(new TableFieldInfo("Vт02", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121210 || paramId == 121222 || paramId == 121234)
            {
                // Почасовой технологический архив тр3, Суточный технологический архив 1 тр3, Суточный технологический архив 2 тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт03 is a volume total for pipe 3.
                args.DefineMakeTotal(new TableFieldInfo("Vт03", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121211 || paramId == 121223 || paramId == 121235)
            {
                // Почасовой технологический архив тр4, Суточный технологический архив 1 тр4, Суточный технологический архив 2 тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт04 is a volume total for pipe 4.
                args.DefineMakeTotal(new TableFieldInfo("Vт04", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121212 || paramId == 121224 || paramId == 121236)
            {
                // Почасовой технологический архив тр5, Суточный технологический архив 1 тр5, Суточный технологический архив 2 тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт05 is a volume total for pipe 5.
                args.DefineMakeTotal(new TableFieldInfo("Vт05", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121213 || paramId == 121225 || paramId == 121237)
            {
                // Почасовой технологический архив тр6, Суточный технологический архив 1 тр6, Суточный технологический архив 2 тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт06 is a volume total for pipe 6.
                args.DefineMakeTotal(new TableFieldInfo("Vт06", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121214 || paramId == 121226 || paramId == 121238)
            {
                // Почасовой технологический архив тр7, Суточный технологический архив 1 тр7, Суточный технологический архив 2 тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт07 is a volume total for pipe 7.
                args.DefineMakeTotal(new TableFieldInfo("Vт07", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121215 || paramId == 121227 || paramId == 121239)
            {
                // Почасовой технологический архив тр8, Суточный технологический архив 1 тр8, Суточный технологический архив 2 тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт08 is a volume total for pipe 8.
                args.DefineMakeTotal(new TableFieldInfo("Vт08", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121216 || paramId == 121228 || paramId == 121240)
            {
                // Почасовой технологический архив тр9, Суточный технологический архив 1 тр9, Суточный технологический архив 2 тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт09 is a volume total for pipe 9.
                args.DefineMakeTotal(new TableFieldInfo("Vт09", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121217 || paramId == 121229 || paramId == 121241)
            {
                // Почасовой технологический архив тр10, Суточный технологический архив 1 тр10, Суточный технологический архив 2 тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт10 is a volume total for pipe 10.
                args.DefineMakeTotal(new TableFieldInfo("Vт10", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121218 || paramId == 121230 || paramId == 121242)
            {
                // Почасовой технологический архив тр11, Суточный технологический архив 1 тр11, Суточный технологический архив 2 тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт11 is a volume total for pipe 11.
                args.DefineMakeTotal(new TableFieldInfo("Vт11", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121219 || paramId == 121231 || paramId == 121243)
            {
                // || Почасовой технологический архив тр12, Суточный технологический архив 1 тр12, Суточный технологический архив 2 тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vт12 is a volume total for pipe 12, the last of the volume series.
                args.DefineMakeTotal(new TableFieldInfo("Vт12", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121244 || paramId == 121256 || paramId == 121268)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр1, Суточный технологический архив 1 объема рабочего нарастающим итогом тр1, Суточный технологический архив 2 объема рабочего нарастающим итогом тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Unlike Vт, Vрт01 carries its measure parameter, id 120980, while still being
                // summed as a Volume column.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт01"], "Vрт01", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121245 || paramId == 121257 || paramId == 121269)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр2, Суточный технологический архив 1 объема рабочего нарастающим итогом тр2, Суточный технологический архив 2 объема рабочего нарастающим итогом тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт02 uses id 120981.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт02"], "Vрт02", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121246 || paramId == 121258 || paramId == 121270)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр3, Суточный технологический архив 1 объема рабочего нарастающим итогом тр3, Суточный технологический архив 2 объема рабочего нарастающим итогом тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт03 uses id 120982.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт03"], "Vрт03", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121247 || paramId == 121259 || paramId == 121271)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр4, Суточный технологический архив 1 объема рабочего нарастающим итогом тр4, Суточный технологический архив 2 объема рабочего нарастающим итогом тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт04 uses id 120983.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт04"], "Vрт04", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121248 || paramId == 121260 || paramId == 121272)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр5, Суточный технологический архив 1 объема рабочего нарастающим итогом тр5, Суточный технологический архив 2 объема рабочего нарастающим итогом тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт05 uses id 120984.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт05"], "Vрт05", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121249 || paramId == 121261 || paramId == 121273)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр6, Суточный технологический архив 1 объема рабочего нарастающим итогом тр6, Суточный технологический архив 2 объема рабочего нарастающим итогом тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт06 uses id 120985.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт06"], "Vрт06", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121250 || paramId == 121262 || paramId == 121274)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр7, Суточный технологический архив 1 объема рабочего нарастающим итогом тр7, Суточный технологический архив 2 объема рабочего нарастающим итогом тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт07 uses id 120986.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт07"], "Vрт07", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121251 || paramId == 121263 || paramId == 121275)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр8, Суточный технологический архив 1 объема рабочего нарастающим итогом тр8, Суточный технологический архив 2 объема рабочего нарастающим итогом тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт08 uses id 120987.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт08"], "Vрт08", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121252 || paramId == 121264 || paramId == 121276)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр9, Суточный технологический архив 1 объема рабочего нарастающим итогом тр9, Суточный технологический архив 2 объема рабочего нарастающим итогом тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт09 uses id 120988.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт09"], "Vрт09", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121253 || paramId == 121265 || paramId == 121277)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр10, Суточный технологический архив 1 объема рабочего нарастающим итогом тр10, Суточный технологический архив 2 объема рабочего нарастающим итогом тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт10 uses id 120989.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт10"], "Vрт10", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121254 || paramId == 121266 || paramId == 121278)
            {
                // Почасовой технологический архив объема рабочего нарастающим итогом тр11, Суточный технологический архив 1 объема рабочего нарастающим итогом тр11, Суточный технологический архив 2 объема рабочего нарастающим итогом тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт11 uses id 120990.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт11"], "Vрт11", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121255 || paramId == 121267 || paramId == 121279)
            {
                // || Почасовой технологический архив объема рабочего нарастающим итогом тр12, Суточный технологический архив 1 объема рабочего нарастающим итогом тр12, Суточный технологический архив 2 объема рабочего нарастающим итогом тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрт12 uses id 120991, the last working-volume id.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрт12"], "Vрт12", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121280 || paramId == 121292 || paramId == 121304)
            {
                // Почасовой технологический архив tот тр1, Суточный технологический архив 1 tот тр1, Суточный технологический архив 2 tот тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот01 is summed in hours and carries its parameter, which was defined without a
                // device id.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот01"], "tот01", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121281 || paramId == 121293 || paramId == 121305)
            {
                // Почасовой технологический архив tот тр2, Суточный технологический архив 1 tот тр2, Суточный технологический архив 2 tот тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот02 is an hour total for pipe 2.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот02"], "tот02", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121282 || paramId == 121294 || paramId == 121306)
            {
                // Почасовой технологический архив tот тр3, Суточный технологический архив 1 tот тр3, Суточный технологический архив 2 tот тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот03 is an hour total for pipe 3.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот03"], "tот03", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121283 || paramId == 121295 || paramId == 121307)
            {
                // Почасовой технологический архив tот тр4, Суточный технологический архив 1 tот тр4, Суточный технологический архив 2 tот тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот04 is an hour total for pipe 4.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот04"], "tот04", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121284 || paramId == 121296 || paramId == 121308)
            {
                // Почасовой технологический архив tот тр5, Суточный технологический архив 1 tот тр5, Суточный технологический архив 2 tот тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот05 is an hour total for pipe 5.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот05"], "tот05", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121285 || paramId == 121297 || paramId == 121309)
            {
                // Почасовой технологический архив tот тр6, Суточный технологический архив 1 tот тр6, Суточный технологический архив 2 tот тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот06 is an hour total for pipe 6.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот06"], "tот06", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121286 || paramId == 121298 || paramId == 121310)
            {
                // Почасовой технологический архив tот тр7, Суточный технологический архив 1 tот тр7, Суточный технологический архив 2 tот тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот07 is an hour total for pipe 7.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот07"], "tот07", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121287 || paramId == 121299 || paramId == 121311)
            {
                // Почасовой технологический архив tот тр8, Суточный технологический архив 1 tот тр8, Суточный технологический архив 2 tот тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот08 is an hour total for pipe 8.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот08"], "tот08", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121288 || paramId == 121300 || paramId == 121312)
            {
                // Почасовой технологический архив tот тр9, Суточный технологический архив 1 tот тр9, Суточный технологический архив 2 tот тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот09 is an hour total for pipe 9.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот09"], "tот09", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121289 || paramId == 121301 || paramId == 121313)
            {
                // || Почасовой технологический архив tот тр10, Суточный технологический архив 1 tот тр10, Суточный технологический архив 2 tот тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот10 is an hour total for pipe 10.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот10"], "tот10", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121290 || paramId == 121302 || paramId == 121314)
            {
                // Почасовой технологический архив tот тр11, Суточный технологический архив 1 tот тр11, Суточный технологический архив 2 tот тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот11 is an hour total for pipe 11.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот11"], "tот11", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121291 || paramId == 121303 || paramId == 121315)
            {
                // Почасовой технологический архив tот тр12, Суточный технологический архив 1 tот тр12, Суточный технологический архив 2 tот тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // tот12 is an hour total for pipe 12.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["tот12"], "tот12", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double));
            }
            else if (paramId == 121316 || paramId == 121328 || paramId == 121340)
            {
                // Почасовой технологический архив Д1 тр1, Суточный технологический архив 1 Д1 тр1, Суточный технологический архив 2 Д1 тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т01 is a plain double column with no parameter, unit group or total, so
                // GetTableFieldSettings returns null for it.
                args.Fields.Add(new TableFieldInfo("Д1т01", TableFieldDataType.Double));
            }
            else if (paramId == 121317 || paramId == 121329 || paramId == 121341)
            {
                // Почасовой технологический архив Д1 тр2, Суточный технологический архив 1 Д1 тр2, Суточный технологический архив 2 Д1 тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т02 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т02", TableFieldDataType.Double));
            }
            else if (paramId == 121318 || paramId == 121330 || paramId == 121342)
            {
                // Почасовой технологический архив Д1 тр3, Суточный технологический архив 1 Д1 тр3, Суточный технологический архив 2 Д1 тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т03 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т03", TableFieldDataType.Double));
            }
            else if (paramId == 121319 || paramId == 121331 || paramId == 121343)
            {
                // Почасовой технологический архив Д1 тр4, Суточный технологический архив 1 Д1 тр4, Суточный технологический архив 2 Д1 тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т04 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т04", TableFieldDataType.Double));
            }
            else if (paramId == 121320 || paramId == 121332 || paramId == 121344)
            {
                // Почасовой технологический архив Д1 тр5, Суточный технологический архив 1 Д1 тр5, Суточный технологический архив 2 Д1 тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т05 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т05", TableFieldDataType.Double));
            }
            else if (paramId == 121321 || paramId == 121333 || paramId == 121345)
            {
                // Почасовой технологический архив Д1 тр6, Суточный технологический архив 1 Д1 тр6, Суточный технологический архив 2 Д1 тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т06 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т06", TableFieldDataType.Double));
            }
            else if (paramId == 121322 || paramId == 121334 || paramId == 121346)
            {
                // Почасовой технологический архив Д1 тр7, Суточный технологический архив 1 Д1 тр7, Суточный технологический архив 2 Д1 тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т07 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т07", TableFieldDataType.Double));
            }
            else if (paramId == 121323 || paramId == 121335 || paramId == 121347)
            {
                // Почасовой технологический архив Д1 тр8, Суточный технологический архив 1 Д1 тр8, Суточный технологический архив 2 Д1 тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т08 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т08", TableFieldDataType.Double));
            }
            else if (paramId == 121324 || paramId == 121336 || paramId == 121348)
            {
                // Почасовой технологический архив Д1 тр9, Суточный технологический архив 1 Д1 тр9, Суточный технологический архив 2 Д1 тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т09 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т09", TableFieldDataType.Double));
            }
            else if (paramId == 121325 || paramId == 121337 || paramId == 121349)
            {
                // Почасовой технологический архив Д1 тр10, Суточный технологический архив 1 Д1 тр10, Суточный технологический архив 2 Д1 тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т10 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т10", TableFieldDataType.Double));
            }
            else if (paramId == 121326 || paramId == 121338 || paramId == 121350)
            {
                // Почасовой технологический архив Д1 тр11, Суточный технологический архив 1 Д1 тр11, Суточный технологический архив 2 Д1 тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т11 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д1т11", TableFieldDataType.Double));
            }
            else if (paramId == 121327 || paramId == 121339 || paramId == 121351)
            {
                // || Почасовой технологический архив Д1 тр12, Суточный технологический архив 1 Д1 тр12, Суточный технологический архив 2 Д1 тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д1т12 is a plain double, the last of the Д1 series.
                args.Fields.Add(new TableFieldInfo("Д1т12", TableFieldDataType.Double));
            }
            else if (paramId == 121352 || paramId == 121364 || paramId == 121376)
            {
                // Почасовой технологический архив Д2 тр1, Суточный технологический архив 1 Д2 тр1, Суточный технологический архив 2 Д2 тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т01 mirrors the Д1 columns: a plain double with no unit handling.
                args.Fields.Add(new TableFieldInfo("Д2т01", TableFieldDataType.Double));
            }
            else if (paramId == 121353 || paramId == 121365 || paramId == 121377)
            {
                // Почасовой технологический архив Д2 тр2, Суточный технологический архив 1 Д2 тр2, Суточный технологический архив 2 Д2 тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т02 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т02", TableFieldDataType.Double));
            }
            else if (paramId == 121354 || paramId == 121366 || paramId == 121378)
            {
                // Почасовой технологический архив Д2 тр3, Суточный технологический архив 1 Д2 тр3, Суточный технологический архив 2 Д2 тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т03 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т03", TableFieldDataType.Double));
            }
            else if (paramId == 121355 || paramId == 121367 || paramId == 121379)
            {
                // Почасовой технологический архив Д2 тр4, Суточный технологический архив 1 Д2 тр4, Суточный технологический архив 2 Д2 тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т04 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т04", TableFieldDataType.Double));
            }
            else if (paramId == 121356 || paramId == 121368 || paramId == 121380)
            {
                // Почасовой технологический архив Д2 тр5, Суточный технологический архив 1 Д2 тр5, Суточный технологический архив 2 Д2 тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т05 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т05", TableFieldDataType.Double));
            }
            else if (paramId == 121357 || paramId == 121369 || paramId == 121381)
            {
                // Почасовой технологический архив Д2 тр6, Суточный технологический архив 1 Д2 тр6, Суточный технологический архив 2 Д2 тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т06 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т06", TableFieldDataType.Double));
            }
            else if (paramId == 121358 || paramId == 121370 || paramId == 121382)
            {
                // Почасовой технологический архив Д2 тр7, Суточный технологический архив 1 Д2 тр7, Суточный технологический архив 2 Д2 тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т07 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т07", TableFieldDataType.Double));
            }
            else if (paramId == 121359 || paramId == 121371 || paramId == 121383)
            {
                // Почасовой технологический архив Д2 тр8, Суточный технологический архив 1 Д2 тр8, Суточный технологический архив 2 Д2 тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т08 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т08", TableFieldDataType.Double));
            }
            else if (paramId == 121360 || paramId == 121372 || paramId == 121384)
            {
                // Почасовой технологический архив Д2 тр9, Суточный технологический архив 1 Д2 тр9, Суточный технологический архив 2 Д2 тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т09 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т09", TableFieldDataType.Double));
            }
            else if (paramId == 121361 || paramId == 121373 || paramId == 121385)
            {
                // Почасовой технологический архив Д2 тр10, Суточный технологический архив 1 Д2 тр10, Суточный технологический архив 2 Д2 тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т10 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т10", TableFieldDataType.Double));
            }
            else if (paramId == 121362 || paramId == 121374 || paramId == 121386)
            {
                // Почасовой технологический архив Д2 тр11, Суточный технологический архив 1 Д2 тр11, Суточный технологический архив 2 Д2 тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т11 is a plain double.
                args.Fields.Add(new TableFieldInfo("Д2т11", TableFieldDataType.Double));
            }
            else if (paramId == 121363 || paramId == 121375 || paramId == 121387)
            {
                // || Почасовой технологический архив Д2 тр12, Суточный технологический архив 1 Д2 тр12, Суточный технологический архив 2 Д2 тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Д2т12 is a plain double, the last of the Д2 series.
                args.Fields.Add(new TableFieldInfo("Д2т12", TableFieldDataType.Double));
            }
            else if (paramId == 121388 || paramId == 121400 || paramId == 121412)
            {
                // Почасовой технологический архив нарушений по потреблению тр1, Суточный технологический архив 1 нарушений по потреблению тр1, Суточный технологический архив 2 нарушений по потреблению тр1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот01 is an Int32 event pair tied to the group OnGetEquipEvents maps to channel
                // 1.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот01"], "НСот01", TableFieldDataType.Int32));
            }
            else if (paramId == 121389 || paramId == 121401 || paramId == 121413)
            {
                // Почасовой технологический архив нарушений по потреблению тр2, Суточный технологический архив 1 нарушений по потреблению тр2, Суточный технологический архив 2 нарушений по потреблению тр2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот02 is an event pair for channel 2.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот02"], "НСот02", TableFieldDataType.Int32));
            }
            else if (paramId == 121390 || paramId == 121402 || paramId == 121414)
            {
                // Почасовой технологический архив нарушений по потреблению тр3, Суточный технологический архив 1 нарушений по потреблению тр3, Суточный технологический архив 2 нарушений по потреблению тр3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот03 is an event pair for channel 3.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот03"], "НСот03", TableFieldDataType.Int32));
            }
            else if (paramId == 121391 || paramId == 121403 || paramId == 121415)
            {
                // Почасовой технологический архив нарушений по потреблению тр4, Суточный технологический архив 1 нарушений по потреблению тр4, Суточный технологический архив 2 нарушений по потреблению тр4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот04 is an event pair for channel 4.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот04"], "НСот04", TableFieldDataType.Int32));
            }
            else if (paramId == 121392 || paramId == 121404 || paramId == 121416)
            {
                // Почасовой технологический архив нарушений по потреблению тр5, Суточный технологический архив 1 нарушений по потреблению тр5, Суточный технологический архив 2 нарушений по потреблению тр5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот05 is an event pair for channel 5.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот05"], "НСот05", TableFieldDataType.Int32));
            }
            else if (paramId == 121393 || paramId == 121405 || paramId == 121417)
            {
                // Почасовой технологический архив нарушений по потреблению тр6, Суточный технологический архив 1 нарушений по потреблению тр6, Суточный технологический архив 2 нарушений по потреблению тр6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот06 is an event pair for channel 6.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот06"], "НСот06", TableFieldDataType.Int32));
            }
            else if (paramId == 121394 || paramId == 121406 || paramId == 121418)
            {
                // Почасовой технологический архив нарушений по потреблению тр7, Суточный технологический архив 1 нарушений по потреблению тр7, Суточный технологический архив 2 нарушений по потреблению тр7
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот07 is an event pair for channel 7.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот07"], "НСот07", TableFieldDataType.Int32));
            }
            else if (paramId == 121395 || paramId == 121407 || paramId == 121419)
            {
                // Почасовой технологический архив нарушений по потреблению тр8, Суточный технологический архив 1 нарушений по потреблению тр8, Суточный технологический архив 2 нарушений по потреблению тр8
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот08 is an event pair for channel 8.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот08"], "НСот08", TableFieldDataType.Int32));
            }
            else if (paramId == 121396 || paramId == 121408 || paramId == 121420)
            {
                // Почасовой технологический архив нарушений по потреблению тр9, Суточный технологический архив 1 нарушений по потреблению тр9, Суточный технологический архив 2 нарушений по потреблению тр9
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот09 is an event pair for channel 9.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот09"], "НСот09", TableFieldDataType.Int32));
            }
            else if (paramId == 121397 || paramId == 121409 || paramId == 121421)
            {
                // Почасовой технологический архив нарушений по потреблению тр10, Суточный технологический архив 1 нарушений по потреблению тр10, Суточный технологический архив 2 нарушений по потреблению тр10
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот10 is an event pair for channel 10.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот10"], "НСот10", TableFieldDataType.Int32));
            }
            else if (paramId == 121398 || paramId == 121410 || paramId == 121422)
            {
                // Почасовой технологический архив нарушений по потреблению тр11, Суточный технологический архив 1 нарушений по потреблению тр11, Суточный технологический архив 2 нарушений по потреблению тр11
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот11 is an event pair for channel 11.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот11"], "НСот11", TableFieldDataType.Int32));
            }
            else if (paramId == 121399 || paramId == 121411 || paramId == 121423)
            {
                // || Почасовой технологический архив нарушений по потреблению тр12, Суточный технологический архив 1 нарушений по потреблению тр12, Суточный технологический архив 2 нарушений по потреблению тр12
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // НСот12 is an event pair for channel 12.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НСот12"], "НСот12", TableFieldDataType.Int32));
            }
            else if (paramId == 121496 || paramId == 121502 || paramId == 121508)
            {
                // Почасовой технологический архив массы потребления 1, Суточный технологический архив 1 массы потребления 1, Суточный технологический архив 2 массы потребления 1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп1 is the consumer-1 mass total, bound to id 121601, with kg or t from
                // UnitCode1.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп1"], "Mп1", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121497 || paramId == 121503 || paramId == 121509)
            {
                // Почасовой технологический архив массы потребления 2, Суточный технологический архив 1 массы потребления 2, Суточный технологический архив 2 массы потребления 2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп2 is bound to id 121602.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп2"], "Mп2", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121498 || paramId == 121504 || paramId == 121510)
            {
                // Почасовой технологический архив массы потребления 3, Суточный технологический архив 1 массы потребления 3, Суточный технологический архив 2 массы потребления 3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп3 is bound to id 121603.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп3"], "Mп3", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121499 || paramId == 121505 || paramId == 121511)
            {
                // Почасовой технологический архив массы потребления 4, Суточный технологический архив 1 массы потребления 4, Суточный технологический архив 2 массы потребления 4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп4 is bound to id 121604.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп4"], "Mп4", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121500 || paramId == 121506 || paramId == 121512)
            {
                // Почасовой технологический архив массы потребления 5, Суточный технологический архив 1 массы потребления 5, Суточный технологический архив 2 массы потребления 5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп5 is bound to id 121605.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп5"], "Mп5", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121501 || paramId == 121507 || paramId == 121513)
            {
                // Почасовой технологический архив массы потребления 6, Суточный технологический архив 1 массы потребления 6, Суточный технологический архив 2 массы потребления 6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Mп6 is bound to id 121606, the last consumer mass id.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Mп6"], "Mп6", MeasureUnitGroupTypeEnum.Weight, TableFieldDataType.Double));
            }
            else if (paramId == 121514 || paramId == 121520 || paramId == 121526)
            {
                // Почасовой технологический архив объема потребления 1, Суточный технологический архив 1 объема потребления 1, Суточный технологический архив 2 объема потребления 1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп1 is the consumer-1 standard volume total, bound to id 121484, in m3 or 1000
                // m3.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп1"], "Vп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121515 || paramId == 121521 || paramId == 121527)
            {
                // Почасовой технологический архив объема потребления 2, Суточный технологический архив 1 объема потребления 2, Суточный технологический архив 2 объема потребления 2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп2 is bound to id 121485.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп2"], "Vп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121516 || paramId == 121522 || paramId == 121528)
            {
                // Почасовой технологический архив объема потребления 3, Суточный технологический архив 1 объема потребления 3, Суточный технологический архив 2 объема потребления 3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп3 is bound to id 121486.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп3"], "Vп3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121517 || paramId == 121523 || paramId == 121529)
            {
                // Почасовой технологический архив объема потребления 4, Суточный технологический архив 1 объема потребления 4, Суточный технологический архив 2 объема потребления 4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп4 is bound to id 121487.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп4"], "Vп4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121518 || paramId == 121524 || paramId == 121530)
            {
                // Почасовой технологический архив объема потребления 5, Суточный технологический архив 1 объема потребления 5, Суточный технологический архив 2 объема потребления 5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп5 is bound to id 121488.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп5"], "Vп5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121519 || paramId == 121525 || paramId == 121531)
            {
                // Почасовой технологический архив объема потребления 6, Суточный технологический архив 1 объема потребления 6, Суточный технологический архив 2 объема потребления 6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vп6 is bound to id 121489.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vп6"], "Vп6", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121532 || paramId == 121538 || paramId == 121544)
            {
                // || Почасовой технологический архив объема рабочего потребления 1, Суточный технологический архив 1 объема рабочего потребления 1, Суточный технологический архив 2 объема рабочего потребления 1
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп1 is the consumer-1 working volume total, bound to id 121490.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп1"], "Vрп1", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121533 || paramId == 121539 || paramId == 121545)
            {
                // || Почасовой технологический архив объема рабочего потребления 2, Суточный технологический архив 1 объема рабочего потребления 2, Суточный технологический архив 2 объема рабочего потребления 2
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп2 is bound to id 121491.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп2"], "Vрп2", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121534 || paramId == 121540 || paramId == 121546)
            {
                // || Почасовой технологический архив объема рабочего потребления 3, Суточный технологический архив 1 объема рабочего потребления 3, Суточный технологический архив 2 объема рабочего потребления 3
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп3 is bound to id 121492.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп3"], "Vрп3", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121535 || paramId == 121541 || paramId == 121547)
            {
                // || Почасовой технологический архив объема рабочего потребления 4, Суточный технологический архив 1 объема рабочего потребления 4, Суточный технологический архив 2 объема рабочего потребления 4
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп4 is bound to id 121493.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп4"], "Vрп4", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121536 || paramId == 121542 || paramId == 121548)
            {
                // || Почасовой технологический архив объема рабочего потребления 5, Суточный технологический архив 1 объема рабочего потребления 5, Суточный технологический архив 2 объема рабочего потребления 5
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп5 is bound to id 121494.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп5"], "Vрп5", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
            else if (paramId == 121537 || paramId == 121543 || paramId == 121549)
            {
                // || Почасовой технологический архив объема рабочего потребления 6, Суточный технологический архив 1 объема рабочего потребления 6, Суточный технологический архив 2 объема рабочего потребления 6
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Vрп6 is bound to id 121495, which closes the last consumer archive range at
                // 121549.
                args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Vрп6"], "Vрп6", MeasureUnitGroupTypeEnum.Volume, TableFieldDataType.Double));
            }
        }

        /// <summary>
        /// Runs at the start of each presented row and copies each pipe's raw mass and volume into
        /// either the net or the gross columns. The choice follows that pipe's water-requirement
        /// setting.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            int paramId = args.Table.ParamId;
            // Only the main archive trio has the Mт, Vт and net/gross columns, so every other
            // table is left unchanged.
            if (paramId == 121551 || paramId == 121554 || paramId == 121555)
            {
                // Pipe i is paired with setting UnitCode(3 + i), so pipe 1 reads UnitCode4 and
                // pipe 12 reads UnitCode15. This is the same offset used when those settings were
                // defined.
                for (int i = 1; i <= 12; i++)
                {
                    // The switch compares the setting as text. "-1", null or any other value
                    // matches no case, and both column pairs keep whatever value they already had.
                    switch (args.EquipSettings["UnitCode" + (3 + i).ToString()])
                    {
                        // Net case. Example: UnitCode6 = "0" makes pipe 3's Mнетто_т03 take Mт03
                        // and Vнетто_т03 take Vт03, while the brutto columns are not touched.
                        case "0":
                            args.Fields["Mнетто_т" + i.ToString("00")].Value = args.Fields["Mт" + i.ToString("00")].Value;
                            args.Fields["Vнетто_т" + i.ToString("00")].Value = args.Fields["Vт" + i.ToString("00")].Value;
                            break;
                        // Gross case. Example: UnitCode15 = "1" copies Mт12 and Vт12 into
                        // Mбрутто_т12 and Vбрутто_т12.
                        case "1":
                            args.Fields["Mбрутто_т" + i.ToString("00")].Value = args.Fields["Mт" + i.ToString("00")].Value;
                            args.Fields["Vбрутто_т" + i.ToString("00")].Value = args.Fields["Vт" + i.ToString("00")].Value;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a display unit from the field's unit group and the two-character UnitCode1. It
        /// returns null when the field has no group, when the group is not Pressure, Weight or
        /// Volume, or when the code is none of the four known keys.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            // Both Settings and its MeasureUnitGroup must be present. Plain fields such as Д1т01
            // have no group and go straight to the final null.
            if (tableField.Settings != null && tableField.Settings.MeasureUnitGroup != null)
            {
                // In the pressure branch the first character of the code decides the unit, and the
                // "dPт" name prefix separates differential pressure from the others.
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure)
                {
                    switch (equipSettings["UnitCode1"])
                    {
                        // "00" and "01" both mean MPa for ordinary pressure, so they share one
                        // case.
                        case "00":
                        case "01":
                            {
                                // Ordinary pressure such as "Pт05" or "Pб" returns MPa
                                // immediately. A name starting with "dPт" skips the return.
                                if (!tableField.Name.StartsWith("dPт"))
                                    return new TableFieldSettings(MeasureUnitTypeEnum.MegaPascal);
                                // Leaving the switch here takes a differential pressure to the
                                // KiloPascal return after the switch. For example, "dPт03" with
                                // code "01" ends up in kPa.
                                break;
                            }
                        // "10" and "11" select kgf-based units, and both paths of this case
                        // return, so nothing reaches the code after the switch.
                        case "10":
                        case "11":
                            {
                                // Ordinary pressure gets kgf/cm2 and differential pressure gets
                                // kgf/m2. For example, with code "11", "Pт01" is shown in kgf/cm2
                                // and "dPт01" in kgf/m2.
                                if (!tableField.Name.StartsWith("dPт"))
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareCentimeter);
                                else
                                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloGramForceSquareMeter);
                            }
                        // An unknown or missing code returns null for pressure fields and leaves
                        // their unit unchanged.
                        default:
                            return null;
                    }
                    // Reached only by the "dPт" fields when the code is "00" or "01".
                    return new TableFieldSettings(MeasureUnitTypeEnum.KiloPascal);
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Weight)
                {
                    // For weight only the second character matters: 0 means kilograms and 1 means
                    // tonnes. Any other code falls out of the if-chain to the final null.
                    switch (equipSettings["UnitCode1"])
                    {
                        // "00" and "10" both end in 0, so masses such as Mт04 or Mп2 are shown in
                        // kilograms.
                        case "00":
                        case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.KiloGram);
                        // "01" and "11" end in 1, so the same masses are shown in tonnes.
                        case "01":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.Ton);
                    }
                }
                else if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.Volume)
                {
                    // Volume follows the same second character: "00" or "10" gives m3, "01" or
                    // "11" gives thousands of m3, and anything else gives null.
                    switch (equipSettings["UnitCode1"])
                    {
                        case "00":
                        case "10":
                            return new TableFieldSettings(MeasureUnitTypeEnum.MeterCubic);
                        case "01":
                        case "11":
                            return new TableFieldSettings(MeasureUnitTypeEnum.ThousandMeterCubic);
                    }
                }
            }
            // Also reached for unit groups not handled above, such as VolumeExpense and
            // WeightExpense, so those fields keep their default units.
            return null;
        }

        /// <summary>
        /// Turns a СосТр or СосПт status string into a bit set: each character '2' sets the bit at
        /// its position. Archived values and every other group return null here.
        /// </summary>
        protected override EquipEventBitNumberGroup OnGetEquipGroupValues(EquipEventGroup equipEventGroup, object val, bool isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            // учитываем только текущие значения
            if (isCurrentValue)
            {
                // A non-string value becomes null under the as-cast and is rejected with empty
                // strings by the next test.
                string strVal = val as string;
                // An empty string gives no bits at all, so the method returns null rather than an
                // empty group.
                if (strVal != null && strVal.Length > 0)
                {
                    // СосТр has one character per pipeline. The group name must match exactly,
                    // unlike OnGetEquipEvents, which tests only the prefix.
                    if (equipEventGroup.Name == "СосТр") // Состояние трубопроводов
                    {
                        // Any character other than 0, 1 or 2 rejects the whole string, and the
                        // method ends with null.
                        if (strVal.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            var bna = new BitNumberArray();
                            // At most twelve positions are read, one per pipeline. A shorter
                            // string sets only the bits it covers. For example, "0200" sets bit 1,
                            // which OnGetEquipEvents maps to pipeline 2.
                            for (int ibit = 0; ibit < 12 && ibit < strVal.Length; ibit++)
                            {
                                // Only '2' sets a bit. Both '0' and '1' leave it clear, so '1' is
                                // accepted but not reported.
                                if (strVal[ibit] == '2')
                                    bna[ibit] = true;
                            }
                            return new EquipEventBitNumberGroup(equipEventGroup, bna);
                        }
                    }
                    else if (equipEventGroup.Name == "СосПт") // Состояние потребителей
                    {
                        // СосПт is accepted under the same 0/1/2 rule as СосТр.
                        if (strVal.All(c => c == '0' || c == '1' || c == '2'))
                        {
                            // тестовая строка "21000000000000" - 1 контур с неисправностью
                            var bna = new BitNumberArray();
                            // Seven positions are read: bits 0 to 5 for consumers 1 to 6 and bit 6
                            // for the system channel. Worked example: "21000000000000" sets only
                            // bit 0 (consumer 1), and the characters beyond the seventh are
                            // ignored.
                            for (int ibit = 0; ibit < 7 && ibit < strVal.Length; ibit++)
                            {
                                if (strVal[ibit] == '2')
                                    bna[ibit] = true;
                            }
                            return new EquipEventBitNumberGroup(equipEventGroup, bna);
                        }
                    }
                }
            }

            // Reached for archived values, non-string or empty values, characters outside 0/1/2,
            // and the НСот, ВыхК and ВхК groups.
            return null;
        }

        /// <summary>
        /// Declares the events of each group, chosen by name prefix, and attaches a common meaning
        /// with the matching channel or system where one applies. Groups with other names get no
        /// events.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // НСот groups carry five numbered events for one pipeline.
            if (args.EquipEventGroup.Name.StartsWith("НСот"))
            {
                // The pipeline number is parsed from the name after its four-character prefix. For
                // example, "НСот07" becomes "07" and then 7. FirstOrDefault gives null if no
                // channel has that number, and channels 1 to 12 exist.
                var mc = this.measureChannels.FirstOrDefault(it => it.Number == int.Parse(args.EquipEventGroup.Name.Remove(0, 4)));
                // Events 1 to 4 get failure meanings tied to the channel found above: calculation,
                // pressure sensor, temperature sensor, and flow or differential-pressure sensor.
                args.DefineEquipEvent(1, "Ошибка вычислений по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_Channel, mc);
                args.DefineEquipEvent(2, "НС по датчику давления по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mc);
                args.DefineEquipEvent(3, "НС по датчику температуры по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mc);
                args.DefineEquipEvent(4, "НС по датчику расхода или перепада давления по трубопроводу").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mc);
                // Event 5 is declared without DefineMeaning, so it has no common event type and no
                // channel attached.
                args.DefineEquipEvent(5, "НС по датчику атмосферного давления");
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосТр"))
            {
                // Bits 0 to 11 of СосТр map to channels 1 to 12. First throws if a number is
                // missing, so all twelve channels must be defined, as the constructor does.
                for (int i = 0; i < 12; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) в трубопроводе {i + 1}").DefineMeaning(CommonEventTypeEnum.Failure_Channel,
                        this.MeasureChannels.First(c => c.Number == i + 1));
            }
            else if (args.EquipEventGroup.Name.StartsWith("СосПт"))
            {
                // Bits 0 to 5 of СосПт map to measure systems 1 to 6 as system failures. First
                // requires every one of those systems to exist.
                for (int i = 0; i < 6; i++)
                    args.DefineEquipEvent(i, $"Нештатная ситуация(ии) по потребителю {i + 1}").DefineMeaning(CommonEventTypeEnum.Failure_System, this.MeasureSystems.First(c => c.Number == i + 1));
                // Bit 6 is the system channel. It has no measure system and no meaning, and it is
                // the seventh position that OnGetEquipGroupValues reads.
                args.DefineEquipEvent(6, "Нештатная ситуация в системном канале");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВыхК"))
            {
                // ВыхК defines only bit 0, the two-position output signal, with no common meaning.
                args.DefineEquipEvent(0, "Установлен двухпозиционный выходной сигнал");
            }
            else if (args.EquipEventGroup.Name.StartsWith("ВхК"))
            {
                // ВхК likewise defines only bit 0, for the two-position input signal.
                args.DefineEquipEvent(0, "Установлен двухпозиционный входной сигнал");
            }
        }
    }
}
