/*
 * Describes one metering device type for a Modbus-based data layer: which registers exist, which
 * settings to read, which measure systems, channels and parameters it exposes, and how its
 * archives are laid out. The constructor fills the shared MeasureParams, MeasureChannels and
 * Tables collections under names such as "Qсо_ТС1" or "Сост_расх_3". Every override afterwards
 * finds its parameters by rebuilding those names, so the constructor must run first and the names
 * must stay in step. Setting responses are parsed into EquipSettingsInfo by
 * OnProcessEquipSettingResponses, then checked by OnCheckEquipSettings and turned into a
 * consumption scheme by OnGetSchemeMeasureSystem. OnDefineTable fixes the field order of each
 * archive, OnMakePresentRowBegin unpacks packed words in each row, and the remaining overrides
 * name event bits, parameter values and stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе оборудования ТСРВ-042
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_042 : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// .ctor
        /// </summary>
        /// <param name="settings"></param>
        internal EquipTypeInfo_TSRV_042(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Combines two capability flags with a bitwise OR, so both parameter reading and
            // archive reading are declared for this type in one value.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.DriverFileName = "Tsrv042.dll";

            // The ASDV connection type is registered for every case (All), while the USB
            // connection group is registered only for the AsAlone case.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usb, ConnectionTypeCaseEnum.AsAlone);

            this.AllowProtocolMerge = true;

            this.DataBufferSize = 240;

            // Register list for key 4, the same key used in NotExistRegisters. The addresses
            // mostly step by four, and each run begins just after one of the excluded key-4 spans:
            // 32812 follows 32808..32811, 32928 follows 32916..32927, and 33236 follows
            // 33086..33235. A new address here should stay outside those spans.
            this.Group4Registers = new ReadOnlyDictionary<int, int[]>
            (new Dictionary<int, int[]>()
            {
                { 4, new int[] { 32812, 32816, 32820, 32824, 32828, 32832, 32836, 32840, 32844, 32848, 32852, 32856, 32860, 32864, 32868,
32872, 32876, 32880, 32884, 32888, 32892, 32896, 32900, 32904, 32908, 32912, 32928, 32932, 32938, 32942, 32946, 32950, 33002, 33006,
33010, 33014, 33018, 33022, 33026, 33030, 33034, 33038, 33042, 33046, 33066, 33070, 33078, 33082, 33236, 33240, 33244, 33248, 33252,
33256, 33260, 33276, 33280, 33284, 33288, 33292, 33296, 33300, 33304, 33308, 33312, 33316, 33320, 33324, 33328, 33332, 33336, 33340,
33344, 33348, 33352, 33356, 33360, 33364, 33368, 33482, 33486, 33490, 33494, 33498, 33502 } }
            }
            );

            // Excluded address spans for keys 3 and 4. Within each key the spans are listed in
            // ascending order without overlap, and a single address is written with equal bounds,
            // such as (1,1) or (16425,16425).
            this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>()
            {
                {3, new Range<int>[]{ new Range<int>(1,1), new Range<int>(4,6), new Range<int>(40,46), new Range<int>(104,116), new Range<int>(128,128), new Range<int>(156, 159), new Range<int>(162,178), new Range<int>(188,191), new Range<int>(193,215),
                                      new Range<int>(237,257), new Range<int>(279,290), new Range<int>(303,314), new Range<int>(329,338), new Range<int>(426,435), new Range<int>(447,464), new Range<int>(466,16383), new Range<int>(16401,16405),
                                      new Range<int>(16425,16425), new Range<int>(16429,16429), new Range<int>(16438,16439), new Range<int>(16459,16460), new Range<int>(16467,32767), new Range<int>(32796,32797), new Range<int>(32802,49189) } },
                {4, new Range<int>[]{ new Range<int>(20,25), new Range<int>(40,46), new Range<int>(48,16383), new Range<int>(16385,16395), new Range<int>(16432,16435), new Range<int>(16457,16466), new Range<int>(16469,32771), new Range<int>(32784,32805),
                                      new Range<int>(32808,32811), new Range<int>(32916,32927), new Range<int>(32936,32937), new Range<int>(33050,33063), new Range<int>(33074,33077), new Range<int>(33086,33235), new Range<int>(33264,33275),
                                      new Range<int>(33474,33481), new Range<int>(33506,33513), new Range<int>(33526,49189), new Range<int>(49226,49231), new Range<int>(49326,49327), new Range<int>(49374,49431), new Range<int>(49474,49479) } },
            });

            #region - DefineSettings -

            this.DefineSettings(new EquipSettingParam(71546, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List
                ) { values = { { "Galleza 66.00.00.00", "66.00.xx.xx" } } });

            // Declares the serial number setting under id 70523. Its response is routed to
            // TempData rather than into this named setting.
            this.DefineSettings(new EquipSettingParam(70523, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // The seven unit settings use the consecutive ids 71024..71030, which
            // OnProcessEquipSettingResponses turns into setting indices 1..7 by subtracting 71024
            // and adding one. Their list keys start at "1" because the raw device codes are
            // shifted up by one on the way in. DefineSettings returns the created parameter, so
            // list entries can be added after the call.
            var unitCode1 = this.DefineSettings(new EquipSettingParam(71024, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Единицы измерения тепла", EquipSettingParamValueTypeEnum.List));
            unitCode1.values.Add("1", "Гкал");
            unitCode1.values.Add("2", "ГДж");
            unitCode1.values.Add("3", "МВт*ч");

            var unitCode2 = this.DefineSettings(new EquipSettingParam(71025, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Единицы измерения тепловой мощности", EquipSettingParamValueTypeEnum.List));
            unitCode2.values.Add("1", "Гкал/ч");
            unitCode2.values.Add("2", "ГДж/ч");
            unitCode2.values.Add("3", "МВт");

            var unitCode3 = this.DefineSettings(new EquipSettingParam(71026, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Единицы измерения расхода", EquipSettingParamValueTypeEnum.List));
            unitCode3.values.Add("1", "м3/ч");
            unitCode3.values.Add("2", "л/мин");
            unitCode3.values.Add("3", "л/ч");

            // Volume has only two entries, matching the two labels given to 71027 in
            // OnDefineEquipTypeParamInfos.
            var unitCode4 = this.DefineSettings(new EquipSettingParam(71027, EquipSettingParamPurposeEnum.All, null, "UnitCode4", "Единицы измерения объема", EquipSettingParamValueTypeEnum.List));
            unitCode4.values.Add("1", "м3");
            unitCode4.values.Add("2", "л");

            var unitCode5 = this.DefineSettings(new EquipSettingParam(71028, EquipSettingParamPurposeEnum.All, null, "UnitCode5", "Единицы измерения массового расхода", EquipSettingParamValueTypeEnum.List));
            unitCode5.values.Add("1", "т/ч");
            unitCode5.values.Add("2", "кг/ч");
            unitCode5.values.Add("3", "кг/мин");

            // Mass also has two entries, matching the two labels given to 71029.
            var unitCode6 = this.DefineSettings(new EquipSettingParam(71029, EquipSettingParamPurposeEnum.All, null, "UnitCode6", "Единицы измерения массы", EquipSettingParamValueTypeEnum.List));
            unitCode6.values.Add("1", "т");
            unitCode6.values.Add("2", "кг");

            var unitCode7 = this.DefineSettings(new EquipSettingParam(71030, EquipSettingParamPurposeEnum.All, null, "UnitCode7", "Единицы измерения давления", EquipSettingParamValueTypeEnum.List));
            unitCode7.values.Add("1", "МПа");
            unitCode7.values.Add("2", "кгс/см2");
            unitCode7.values.Add("3", "бар");

            // OnProcessEquipSettingResponses stores the contract hour at setting index 8, the
            // number in its name, and OnCheckEquipSettings accepts 0..23, so the default "0" sits
            // at the low end of that range. The same id 71042 also backs the ContractTime measure
            // parameter.
            this.DefineSettings(new EquipSettingParam(71042, EquipSettingParamPurposeEnum.Equip, null, "UnitCode8", "Контрактный час") { DefaultValue = "0" });
            // The default "1" is the lowest contract day the check accepts. The value is stored at
            // index 9, and id 71043 is also the ContractDay measure parameter.
            this.DefineSettings(new EquipSettingParam(71043, EquipSettingParamPurposeEnum.Equip, null, "UnitCode9", "Контрактный день") { DefaultValue = "1" });

            // The keys "0" and "1" are compared as strings in OnGetSchemeMeasureSystem and in the
            // Mode2 label function of OnDefineEquipTypeParamInfos, so they must stay exactly these
            // strings.
            var autoRevers = this.DefineSettings(new EquipSettingParam(71041, EquipSettingParamPurposeEnum.Equip, null, "AutoRevers", "Автореверс", EquipSettingParamValueTypeEnum.List));
            autoRevers.values.Add("0", "откл");
            autoRevers.values.Add("1", "вкл");

            // Mode1 keys run 0..10 and then 12, with no "11", matching the "Резерв" placeholder at
            // position 11 of the 71032 label list.
            var mode1 = this.DefineSettings(new EquipSettingParam(71032, EquipSettingParamPurposeEnum.Equip, null, "Mode1", "Схема потребления ТС1", EquipSettingParamValueTypeEnum.List));
            mode1.values.Add("0", "ТС откл.");
            mode1.values.Add("1", "А1");
            mode1.values.Add("2", "А2");
            mode1.values.Add("3", "А3");
            mode1.values.Add("4", "А4");
            mode1.values.Add("5", "А5");
            mode1.values.Add("6", "А6");
            mode1.values.Add("7", "А7");
            mode1.values.Add("8", "А8");
            mode1.values.Add("9", "А9");
            mode1.values.Add("10", "А10");
            mode1.values.Add("12", "А12");

            // The Mode2 labels combine both readings of a code, because OnGetSchemeMeasureSystem
            // and the 71033 label function read Mode2 differently depending on AutoRevers.
            var mode2 = this.DefineSettings(new EquipSettingParam(71033, EquipSettingParamPurposeEnum.Equip, null, "Mode2", "Схема потребления ТС2", EquipSettingParamValueTypeEnum.List));
            mode2.values.Add("0", "ТС откл.");
            mode2.values.Add("1", "А1 / В1 Лето");
            mode2.values.Add("2", "А2 / В2 Лето");
            mode2.values.Add("3", "А3 / В3 Лето");
            mode2.values.Add("4", "А4 / В4 Лето");
            mode2.values.Add("5", "А12");
            mode2.values.Add("6", "В2");
            mode2.values.Add("7", "В3");

            // The algorithm keys "1" and "2" are the strings OnGetSchemeMeasureSystem compares
            // when it decides whether to add Qтс. Key "0" never enables it.
            var algorithm1 = this.DefineSettings(new EquipSettingParam(70528, EquipSettingParamPurposeEnum.Equip, null, "Algorithm1", "Алгоритм вычисления тепла Q ТС1", EquipSettingParamValueTypeEnum.List));
            algorithm1.values.Add("0", "нет");
            algorithm1.values.Add("1", "Qтс - Qгв");
            algorithm1.values.Add("2", "Qсо + Qгв");

            var algorithm2 = this.DefineSettings(new EquipSettingParam(70529, EquipSettingParamPurposeEnum.Equip, null, "Algorithm2", "Алгоритм вычисления тепла Q ТС2", EquipSettingParamValueTypeEnum.List));
            algorithm2.values.Add("0", "нет");
            algorithm2.values.Add("1", "Qтс - Qгв");
            algorithm2.values.Add("2", "Qсо + Qгв");

            // Both checksum settings are marked ReadOnly, and their ids 71479 and 71467 are reused
            // for the КС and КСПО measure parameters.
            this.DefineSettings(new EquipSettingParam(71479, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы") { ReadOnly = true });
            this.DefineSettings(new EquipSettingParam(71467, EquipSettingParamPurposeEnum.Equip, null, "CrcSoftware", "Контрольная сумма ПО") { ReadOnly = true });

            #endregion //- DefineSettings -

            // Declares all six scheme system kinds as one OR-ed flag value.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region DefineMeasureParams

            // Группы регистров
            int[] tWorkSO = new int[] {70536, 70537};
            // Each two-element register array holds the ТС1 register at index 0 and the ТС2
            // register at index 1. The system loop reads them as array[pn - 1], so pn = 2 picks
            // the second entry, for example 70539 from tWorkGVS.
            int[] tWorkGVS = new int[] { 70538, 70539 };
            int[] tIdlePowerLack = new int[] { 70634, 70635 };
            int[] tSensorFailureSO = new int[] { 70638, 70639 };
            int[] tSensorFailureGVS = new int[] { 70654, 70655 };
            int[] tOutRegim = new int[] { 70636, 70637 };
            int[] tReverseMoreDirectSO = new int[] { 70646, 70647 };
            int[] tDeltaTMoreDifferenceTemperaturesSO = new int[] { 70640, 70641 };
            int[] tGMoreGmaxSO = new int[] { 70642, 70643 };
            int[] tGLessGminSO = new int[] { 70644, 70645 };
            int[] tDeltaTMoreDifferenceTemperaturesGVS = new int[] { 70656, 70657 };
            int[] tGMoreGmaxGVS = new int[] { 70658, 70659 };
            int[] tGLessGminGVS = new int[] { 70660, 70661 };
            int[] StateShemes = new int[] { 71515, 71516 };

            // DevNoValue feeds the ОтказыДатчиков status words and StateShemes feeds the НС status
            // words. Both are passed true for the flag when defined.
            int[] DevNoValue = new int[] { 70540, 70541 };
            int[] StateWord = new int[] { 279104, 279105 };

            // These three arrays are the heat-consumed registers of each system, used for Qсо,
            // Qгвс and Qтс in that order.
            int[] QSO = new int[] { 70544, 70545 };
            int[] QGVS = new int[] { 70546, 70547 };
            int[] QTS = new int[] { 70548, 70549 };

            // tWork and tWorkGVS2 feed Qсо_штат and Qгвс_штат. The tExc, tVoltage and tDelta
            // arrays below feed the failure, power-lack and situation heat parameters, so follow
            // the DefineMeasureParam calls to see what each array is used for.
            int[] tWork = new int[] { 70596, 70597 };
            int[] tWorkGVS2 = new int[] { 70598, 70599 };

            int[] tExcSensor = new int[] { 70612, 70613 };
            int[] tExcSensorGVS = new int[] { 70626, 70627 };

            int[] tVoltage = new int[] { 70610, 70611 };

            int[] tDeltaOrG = new int[] { 70620, 70621 };

            int[] tDeltaGmax = new int[] { 70614, 70615 };

            int[] tDeltaGmin = new int[] { 70616, 70617 };

            int[] tDeltaT = new int[] { 70618, 70619 };

            int[] tDeltaOrGGVS = new int[] { 70628, 70629 };

            int[] tDeltaGmaxGVS = new int[] { 70630, 70631 };

            int[] tDeltaGminGVS = new int[] { 70632, 70633 };

            // makeDelta and makeDelta2 feed the Mсо and Mгвс mass parameters, and makeDelta3 and
            // makeDelta4 feed the Vсо and Vгвс volume parameters.
            int[] makeDelta = new int[] { 70554, 70555 };

            int[] makeDelta2 = new int[] { 70556, 70557 };

            int[] makeDelta3 = new int[] { 70550, 70551 };

            int[] makeDelta4 = new int[] { 70552, 70553 };

            // Per-channel arrays are indexed by channel number minus one. M, P and Gm have four
            // entries for channels 1..4. V and Gv have seven because channels 5..7 also take a
            // volume and a flow, and T has six.
            int[] M = new int[] { 70565, 70566, 70567, 70568 };

            int[] V = new int[] { 70558, 70559, 70560, 70561, 70562, 70563, 70564 };

            int[] Q = new int[] { 70603, 70604, 70605, 70606 };

            int[] T = new int[] { 71504, 71505, 71506, 71507, 71508, 71509 };

            int[] P = new int[] { 71510, 71511, 71512, 71513 };

            int[] Gm = new int[] { 70832, 70833, 70834, 70835 };

            int[] Gv = new int[] { 70825, 70826, 70827, 70828, 70829, 70830, 70831 };

            // Общие параметры
            this.DefineMeasureParam(new MeasureParam("Time", 70520,
                CommonParamEnum.DateTime,
                CommonParamEnum.SetDateTime
                ));

            // ContractTime and ContractDay reuse the ids of the contract hour and day settings,
            // 71042 and 71043.
            this.DefineMeasureParam(new MeasureParam("ContractTime", 71042,
                CommonParamEnum.ContractTime
                ));

            this.DefineMeasureParam(new MeasureParam("ContractDay", 71043,
                CommonParamEnum.ContractDay
                ));

            // The device-wide КС and КСПО use the checksum setting ids. The per-system КС_ТС
            // parameters defined in the loop have no register and are filled from the packed СП_КС
            // word instead.
            this.DefineMeasureParam(new MeasureParam("КС", 71479,
                CommonParamEnum.CrcSettings));

            this.DefineMeasureParam(new MeasureParam("КСПО", 71467,
                CommonParamEnum.CrcSoftware));

            // ТС1, ТС2
            for (int pn = 1; pn <= 2; pn++)
            {
                // Measure systems are numbered 1 and 2 and named ТС1 and ТС2. Every parameter in
                // this loop gets the suffix "_ТС" + pn, and the table and scheme code rebuild
                // exactly that suffix to find them.
                var ms = new MeasureSystem(pn, $"ТС{pn}");
                // The system is registered first, and each parameter in the loop takes it as its
                // owner.
                this.DefineMeasureSystem(ms);

                // One register is reported under several common parameters at once.
                // OnGetSchemeMeasureSystem later attaches it under just the one that fits the
                // actual scheme, here TimeWorkSO.
                this.DefineMeasureParam(new MeasureParam(ms, "Tраб_со_ТС" + pn, tWorkSO[pn - 1],
                    CommonParamEnum.TimeWork,
                    CommonParamEnum.TimeWorkSO,
                    CommonParamEnum.TimeWorkRefill,
                    CommonParamEnum.TimeWorkHVS
                    ));

                // Tраб_гвс lists the same two extra common parameters as Tраб_со, TimeWorkRefill
                // and TimeWorkHVS.
                this.DefineMeasureParam(new MeasureParam(ms, "Tраб_гвс_ТС" + pn, tWorkGVS[pn - 1],
                    CommonParamEnum.TimeWork,
                    CommonParamEnum.TimeWorkGVS,
                    CommonParamEnum.TimeWorkRefill,
                    CommonParamEnum.TimeWorkHVS
                    ));

                // Power-lack idle time has a single common parameter, and it is attached to every
                // scheme that is neither Off nor Unknown.
                this.DefineMeasureParam(new MeasureParam(ms, "Tпр_пит_ТС" + pn, tIdlePowerLack[pn - 1],
                    CommonParamEnum.TimeIdlePowerLack
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Tпр_со_отк_ТС" + pn, tSensorFailureSO[pn - 1],
                    CommonParamEnum.TimeIdleSensorFailure,
                    CommonParamEnum.TimeIdleSensorFailureSO,
                    CommonParamEnum.TimeIdleSensorFailureRefill,
                    CommonParamEnum.TimeIdleSensorFailureHVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Tпр_гвс_отк_ТС" + pn, tSensorFailureGVS[pn - 1],
                    CommonParamEnum.TimeIdleSensorFailure,
                    CommonParamEnum.TimeIdleSensorFailureGVS,
                    CommonParamEnum.TimeIdleSensorFailureRefill,
                    CommonParamEnum.TimeIdleSensorFailureHVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Tпр_реж_ТС" + pn, tOutRegim[pn - 1],
                    CommonParamEnum.TimeIdleWorkOutRegim
                    ));

                // The numbers in braces are the abnormal situation numbers (1, 3, 4, 5, 8, 9, 10).
                // IdleFields and OnGetSchemeMeasureSystem look these names up, so they must keep
                // the same numbering.
                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{1}_ТС" + pn, tReverseMoreDirectSO[pn - 1],
                    CommonParamEnum.TimeReverseMoreDirectSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{3}_ТС" + pn, tDeltaTMoreDifferenceTemperaturesSO[pn - 1],
                    CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{4}_ТС" + pn, tGMoreGmaxSO[pn - 1],
                    CommonParamEnum.TimeGMoreGmaxSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{5}_ТС" + pn, tGLessGminSO[pn - 1],
                    CommonParamEnum.TimeGLessGminSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{8}_ТС" + pn, tDeltaTMoreDifferenceTemperaturesGVS[pn - 1],
                    CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{9}_ТС" + pn, tGMoreGmaxGVS[pn - 1],
                    CommonParamEnum.TimeGMoreGmaxGVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Tнс{10}_ТС" + pn, tGLessGminGVS[pn - 1],
                    CommonParamEnum.TimeGLessGminGVS
                    ));

                // The status word comes from register 279104 for ТС1 and 279105 for ТС2. It is the
                // only status word here marked false for the flag parameter.
                this.DefineMeasureParam(new MeasureParam(ms, "Стат_ТС" + pn, StateWord[pn - 1], false, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord
                    ));

                // ТС1 gets separate winter and summer scheme parameters and ТС2 a single one. None
                // of them has a register, and their values are unpacked from the СП_КС word in
                // OnMakePresentRowBegin. SystemFields branches on the same test, so both places
                // must change together.
                if (pn == 1)
                {
                    this.DefineMeasureParam(new MeasureParam(ms, "СПзима_ТС" + pn,
                        CommonParamEnum.SchemeConsumptionWint
                        ));

                    this.DefineMeasureParam(new MeasureParam(ms, "СПлето_ТС" + pn,
                        CommonParamEnum.SchemeConsumptionSumm
                        ));
                }
                else
                {
                    this.DefineMeasureParam(new MeasureParam(ms, "СП_ТС" + pn,
                        CommonParamEnum.SchemeConsumption
                        ));
                }

                // КС_ТС has no register. OnMakePresentRowBegin sets it from the packed СП_КС word
                // of the same row.
                this.DefineMeasureParam(new MeasureParam(ms, "КС_ТС" + pn,
                    CommonParamEnum.CrcSettings
                    ));

                // The sensor-failure and НС status words are both passed true for the flag, unlike
                // Стат_ТС, and both get event groups later in the constructor.
                this.DefineMeasureParam(new MeasureParam(ms, "ОтказыДатчиков_ТС" + pn, DevNoValue[pn - 1], true, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "НС_ТС" + pn, StateShemes[pn - 1], true, StatusWordFormatEnum.Binary,
                    CommonParamEnum.StatusWord
                    ));


                // Qсо and Qтс both list ThermalEnergyConsumedSO and ThermalEnergyConsumedTS, in a
                // different order. OnGetSchemeMeasureSystem attaches each under only one of them,
                // depending on whether the scheme is open.
                this.DefineMeasureParam(new MeasureParam(ms, "Qсо_ТС" + pn, QSO[pn - 1],
                    CommonParamEnum.ThermalEnergyConsumedTS,
                    CommonParamEnum.ThermalEnergyConsumedSO,
                    CommonParamEnum.ThermalEnergyConsumedRefill
                    ));

                // Qгвс is not listed under any TS common parameter, unlike Qсо and Qтс.
                this.DefineMeasureParam(new MeasureParam(ms, "Qгвс_ТС" + pn, QGVS[pn - 1],
                    CommonParamEnum.ThermalEnergyConsumedGVS,
                    CommonParamEnum.ThermalEnergyConsumedRefill
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Qтс_ТС" + pn, QTS[pn - 1],
                    CommonParamEnum.ThermalEnergyConsumedSO,
                    CommonParamEnum.ThermalEnergyConsumedTS,
                    CommonParamEnum.ThermalEnergyConsumedRefill
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Qсо_штат_ТС" + pn, tWork[pn - 1],
                    CommonParamEnum.ThermalEnergyAtWorkTS,
                    CommonParamEnum.ThermalEnergyAtWorkSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Qгвс_штат_ТС" + pn, tWorkGVS2[pn - 1],
                    CommonParamEnum.ThermalEnergyAtWorkGVS
                    ));

                // On the heating side the failure and situation heat parameters list both a TS and
                // an SO common parameter. The hot-water ones list only a GVS parameter.
                this.DefineMeasureParam(new MeasureParam(ms, "Qсо_отк_ТС" + pn, tExcSensor[pn - 1],
                    CommonParamEnum.ThermalEnergyAtSensorFailureTS,
                    CommonParamEnum.ThermalEnergyAtSensorFailureSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Qгвс_отк_ТС" + pn, tExcSensorGVS[pn - 1],
                    CommonParamEnum.ThermalEnergyAtSensorFailureGVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, "Qпит_ТС" + pn, tVoltage[pn - 1],
                    CommonParamEnum.ThermalEnergyAtPowerLackTS
                    ));

                // The Qнс parameters reuse the situation numbers of the Tнс parameters, so
                // IdleFields and OnGetSchemeMeasureSystem can find them with the same numbering.
                // Their registers come from tDeltaOrG, tDeltaGmax, tDeltaGmin and tDeltaT for
                // situations 1, 3, 4 and 5, and from the three GVS arrays for 8, 9 and 10.
                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{1}_ТС" + pn, tDeltaOrG[pn - 1],
                    CommonParamEnum.ThermalEnergyAtReverseMoreDirectTS,
                    CommonParamEnum.ThermalEnergyAtReverseMoreDirectSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{3}_ТС" + pn, tDeltaGmax[pn - 1],
                    CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesTS,
                    CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{4}_ТС" + pn, tDeltaGmin[pn - 1],
                    CommonParamEnum.ThermalEnergyAtGMoreGmaxTS,
                    CommonParamEnum.ThermalEnergyAtGMoreGmaxSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{5}_ТС" + pn, tDeltaT[pn - 1],
                    CommonParamEnum.ThermalEnergyAtGLessGminTS,
                    CommonParamEnum.ThermalEnergyAtGLessGminSO
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{8}_ТС" + pn, tDeltaOrGGVS[pn - 1],
                    CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{9}_ТС" + pn, tDeltaGmaxGVS[pn - 1],
                    CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Qнс{10}_ТС" + pn, tDeltaGminGVS[pn - 1],
                    CommonParamEnum.ThermalEnergyAtGLessGminGVS
                    ));

                // Qут has no register and is listed only under ThermalEnergyAtLeak. It is still
                // attached to every scheme that is neither Off nor Unknown.
                this.DefineMeasureParam(new MeasureParam(ms, $"Qут_ТС" + pn,
                    CommonParamEnum.ThermalEnergyAtLeak
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Mсо_ТС" + pn, makeDelta[pn - 1],
                    CommonParamEnum.WeightConsumedTS,
                    CommonParamEnum.WeightConsumedSO,
                    CommonParamEnum.WeightConsumedRefill
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Mгвс_ТС" + pn, makeDelta2[pn - 1],
                    CommonParamEnum.WeightConsumedGVS,
                    CommonParamEnum.WeightConsumedRefill
                    ));

                // Vсо and Vгвс also list VolumeConsumedHVS, which the mass parameters do not.
                this.DefineMeasureParam(new MeasureParam(ms, $"Vсо_ТС" + pn, makeDelta3[pn - 1],
                    CommonParamEnum.VolumeConsumedTS,
                    CommonParamEnum.VolumeConsumedSO,
                    CommonParamEnum.VolumeConsumedRefill,
                    CommonParamEnum.VolumeConsumedHVS
                    ));

                this.DefineMeasureParam(new MeasureParam(ms, $"Vгвс_ТС" + pn, makeDelta4[pn - 1],
                    CommonParamEnum.VolumeConsumedGVS,
                    CommonParamEnum.VolumeConsumedRefill,
                    CommonParamEnum.VolumeConsumedHVS
                    ));
            }

            // Каналы 1-4
            MeasureChannelGroup mcg = new MeasureChannelGroup();
            // The channel group is registered first, because channels 1..4 and the refill and
            // cold-water channels take it as their group. Channels 5..7 pass null instead.
            this.DefineMeasureChannelGroup(mcg);

            // mc is reused for every channel defined below. The switch has a case for each pn from
            // 1 to 4, so mc is always set before DefineMeasureChannel.
            MeasureChannel mc = null;

            for (int pn = 1; pn <= 4; pn++)
            {
                // The scheme channel types listed per channel match the numbers
                // OnGetSchemeMeasureSystem uses. Channels 1 and 2 are heating supply and return
                // for ТС1, while channels 3 and 4 serve either hot water or ТС2 heating, which is
                // why they carry both GVS and SO types.
                switch (pn)
                {
                    case 1:
                        mc = new MeasureChannel(mcg, pn, $"Канал {pn}",
                            SchemeChannelTypeEnum.SO_in,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV
                            );
                        break;
                    // Only channels 2 and 4 list SO_out_rev, the two return-side channels.
                    case 2:
                        mc = new MeasureChannel(mcg, pn, $"Канал {pn}",
                            SchemeChannelTypeEnum.SO_out,
                            SchemeChannelTypeEnum.SO_out_rev,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV
                            );
                        break;
                    case 3:
                        mc = new MeasureChannel(mcg, pn, $"Канал {pn}",
                            SchemeChannelTypeEnum.GVS_in,
                            SchemeChannelTypeEnum.SO_in,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV
                            );
                        break;
                    case 4:
                        mc = new MeasureChannel(mcg, pn, $"Канал {pn}",
                            SchemeChannelTypeEnum.GVS_out,
                            SchemeChannelTypeEnum.SO_out,
                            SchemeChannelTypeEnum.SO_out_rev,
                            SchemeChannelTypeEnum.Refill,
                            SchemeChannelTypeEnum.HVS,
                            SchemeChannelTypeEnum.STV
                            );
                        break;
                }

                this.DefineMeasureChannel(mc);

                // Channel parameter names are a letter code plus the channel number, for example
                // "M3" or "F3". AddSchemeMeasureChannel and ChannelFields rebuild these names, so
                // renaming one here breaks their lookups.
                this.DefineMeasureParam(new MeasureParam(mc, "M" + pn, M[pn - 1],
                    CommonParamEnum.Weight
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "V" + pn, V[pn - 1],
                    CommonParamEnum.Volume
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "Q" + pn, Q[pn - 1],
                    CommonParamEnum.ThermalEnergy
                    ));

                // The average temperature tвз is defined without a register number.
                this.DefineMeasureParam(new MeasureParam(mc, "tвз" + pn,
                    CommonParamEnum.TemperatureAverage
                    ));

                // For pn = 3 this reads T[2] = 71506, and the pressure below reads P[2] = 71512.
                this.DefineMeasureParam(new MeasureParam(mc, "t" + pn, T[pn - 1],
                    CommonParamEnum.Temperature
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "P" + pn, P[pn - 1],
                    CommonParamEnum.Pressure
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "Qm" + pn, Gm[pn - 1],
                    CommonParamEnum.ExpenseWeight
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "F" + pn, Gv[pn - 1],
                    CommonParamEnum.ExpenseVolume
                    ));

                // The three per-channel status words have no register. Each gets an event group
                // later in the constructor, and in the minute archive its value is rebuilt from a
                // flag field in OnMakePresentRowBegin.
                this.DefineMeasureParam(new MeasureParam(mc, "Сост_расх_" + pn,
                    CommonParamEnum.StatusWord
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "Сост_темп_" + pn,
                    CommonParamEnum.StatusWord
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "Сост_давл_" + pn,
                    CommonParamEnum.StatusWord
                    ));
            }

            // Каналы 5-7
            for (int pn = 5; pn <= 7; pn++)
            {
                // Channels 5..7 have no group and no scheme types, and OnGetSchemeMeasureSystem
                // never adds them to a scheme. For pn = 5 the volume comes from V[4] = 70562 and
                // the flow from Gv[4] = 70829.
                mc = new MeasureChannel(null, pn, $"Канал {pn}");
                this.DefineMeasureChannel(mc);

                this.DefineMeasureParam(new MeasureParam(mc, "V" + pn, V[pn - 1],
                    CommonParamEnum.Volume
                    ));

                this.DefineMeasureParam(new MeasureParam(mc, "F" + pn, Gv[pn - 1],
                    CommonParamEnum.ExpenseVolume
                    ));

                // Channel 7 has a volume and a flow but no temperature, because T holds only six
                // registers.
                if (pn <= 6)
                {
                    this.DefineMeasureParam(new MeasureParam(mc, "t" + pn, T[pn - 1],
                        CommonParamEnum.Temperature
                        ));
                }
            }

            // Канал подпитки
            mc = new MeasureChannel(mcg, 8, "Канал подпитки", null,
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.Refill
                );
            // The refill channel is number 8, with fixed registers instead of the per-channel
            // arrays. Its names end in "подп", the names ChannelFields looks up.
            this.DefineMeasureChannel(mc);

            // Refill volume, mass and heat use the generic Volume, Weight and ThermalEnergy common
            // parameters.
            this.DefineMeasureParam(new MeasureParam(mc, "Vподп", 70600,
                CommonParamEnum.Volume
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Mподп", 70601,
                CommonParamEnum.Weight
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Qподп", 70602,
                CommonParamEnum.ThermalEnergy
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Сост_расх_подп",
                CommonParamEnum.StatusWord
                ));

            // Канал ХВС
            mc = new MeasureChannel(mcg, 9, $"Канал ХВ", null,
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV,
                SchemeChannelTypeEnum.Refill
                );
            // The cold-water channel is number 9. Its tхв, Pхв and Vхв parameters are also added
            // as common parameters to every scheme that OnGetSchemeMeasureSystem builds past the
            // Off and Unknown returns.
            this.DefineMeasureChannel(mc);

            // Each cold-water value is listed under a cold-water-specific common parameter and
            // also under the generic one.
            this.DefineMeasureParam(new MeasureParam(mc, "tхв", 71528,
                CommonParamEnum.TemperatureColdWater,
                CommonParamEnum.Temperature
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Pхв", 71530,
                CommonParamEnum.PressureColdWater,
                CommonParamEnum.Pressure
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Vхв", 70569,
                CommonParamEnum.VolumeColdWater,
                CommonParamEnum.Volume
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "tхв.удал", 71427,
                CommonParamEnum.SetDataTemperatureColdWater
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Pхв.удал", 71428,
                CommonParamEnum.SetDataPressureColdWater
                ));

            // Qхв is listed under the volume flow common parameters, not under heat.
            this.DefineMeasureParam(new MeasureParam(mc, "Qхв", 70863,
                CommonParamEnum.ExpenseVolumeColdWater,
                CommonParamEnum.ExpenseVolume
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Сост_расх_хв",
                CommonParamEnum.StatusWord
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Сост_темп_хв",
                CommonParamEnum.StatusWord
                ));

            this.DefineMeasureParam(new MeasureParam(mc, "Сост_давл_хв",
                CommonParamEnum.StatusWord
                ));

            // Канал НВС
            this.DefineMeasureParam(new MeasureParam("tнв", 71527,
                CommonParamEnum.TemperatureOutside
                ));

            // The outside temperature and its status word are defined without any system or
            // channel owner.
            this.DefineMeasureParam(new MeasureParam("Сост_темп_нв",
                CommonParamEnum.StatusWord
                ));

            // Регистры событий
            for (int pn = 1; pn <= 2; pn++)
            {
                // Each event group finds its status parameter by name in MeasureParams, so these
                // calls must come after the definitions above. The Стат and ОтказыДатчиков groups
                // use plain bit numbers, matching the bit indices given in OnGetEquipEvents.
                this.DefineEquipEventGroup(this.MeasureParams["Стат_ТС" + pn], new EquipEventGroup("Стат_ТС" + pn, BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams["ОтказыДатчиков_ТС" + pn], new EquipEventGroup("ОтказыДатчиков_ТС" + pn, BitNumberStyleEnum.BitNumber));
                // The НС words number their bits from one, while the status and sensor-failure
                // words number them from zero.
                this.DefineEquipEventGroup(this.MeasureParams["НС_ТС" + pn], new EquipEventGroup("НС_ТС" + pn, BitNumberStyleEnum.BitNumberPlusOne));
            }

            // Каналы 1-4
            for (int pn = 1; pn <= 4; pn++)
            {
                // Each of channels 1..4 gets three status groups, for flow, temperature and
                // pressure. Their names start with "Сост_расх", "Сост_темп" and "Сост_давл", the
                // prefixes OnGetEquipEvents tests.
                this.DefineEquipEventGroup(this.MeasureParams["Сост_расх_" + pn], new EquipEventGroup("Сост_расх_" + pn, BitNumberStyleEnum.BitNumberPlusOne));
                this.DefineEquipEventGroup(this.MeasureParams["Сост_темп_" + pn], new EquipEventGroup("Сост_темп_" + pn, BitNumberStyleEnum.BitNumberPlusOne));
                this.DefineEquipEventGroup(this.MeasureParams["Сост_давл_" + pn], new EquipEventGroup("Сост_давл_" + pn, BitNumberStyleEnum.BitNumberPlusOne));
            }

            // Канал подпитки
            this.DefineEquipEventGroup(this.MeasureParams["Сост_расх_подп"], new EquipEventGroup("Сост_расх_подп", BitNumberStyleEnum.BitNumberPlusOne));

            // Канал ХВС
            this.DefineEquipEventGroup(this.MeasureParams["Сост_расх_хв"], new EquipEventGroup("Сост_расх_хв", BitNumberStyleEnum.BitNumberPlusOne));
            this.DefineEquipEventGroup(this.MeasureParams["Сост_темп_хв"], new EquipEventGroup("Сост_темп_хв", BitNumberStyleEnum.BitNumberPlusOne));
            this.DefineEquipEventGroup(this.MeasureParams["Сост_давл_хв"], new EquipEventGroup("Сост_давл_хв", BitNumberStyleEnum.BitNumberPlusOne));

            // Канал НВС
            this.DefineEquipEventGroup(this.MeasureParams["Сост_темп_нв"], new EquipEventGroup("Сост_темп_нв", BitNumberStyleEnum.BitNumberPlusOne));

            #endregion //- DefineMeasureParams

            #region - DefineTables -

            // The combined archive tables share the hour table 71567 as their parent. Each group
            // of four is hour, day, month and year, with the same row width. The depths are 4320
            // hours, 1800 days, 192 months and 16 years.
            this.DefineTable(new TableInfo(71567, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 4320, 1049), null);
            // Each dependent table passes an already defined parent from Tables, so the hour table
            // of a group must be defined before its day, month and year tables.
            this.DefineTable(new TableInfo(71568, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1800, 1049), this.Tables[71567]);
            this.DefineTable(new TableInfo(71569, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 192, 1049), this.Tables[71567]);
            // Only the first three tables of the combined group pass true for the third argument.
            // This year table and all other groups pass false.
            this.DefineTable(new TableInfo(77591, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 1049), this.Tables[71567]);

            // This group (71547, 71548, 71549, 77586) is the ТС1 system archive and the next group
            // is the ТС2 one, as OnDefineTable maps them.
            this.DefineTable(new TableInfo(71547, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4320, 172), null);
            this.DefineTable(new TableInfo(71548, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1800, 172), this.Tables[71547]);
            this.DefineTable(new TableInfo(71549, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 192, 172), this.Tables[71547]);
            this.DefineTable(new TableInfo(77586, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 172), this.Tables[71547]);

            this.DefineTable(new TableInfo(71550, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4320, 172), null);
            this.DefineTable(new TableInfo(71551, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1800, 172), this.Tables[71550]);
            this.DefineTable(new TableInfo(71552, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 192, 172), this.Tables[71550]);
            this.DefineTable(new TableInfo(77587, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 172), this.Tables[71550]);

            // The groups starting at 71553 and 71556 are the ТС1 and ТС2 idle archives in
            // OnDefineTable.
            this.DefineTable(new TableInfo(71553, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4320, 246), null);
            this.DefineTable(new TableInfo(71554, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1800, 246), this.Tables[71553]);
            this.DefineTable(new TableInfo(71555, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 192, 246), this.Tables[71553]);
            this.DefineTable(new TableInfo(77588, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 246), this.Tables[71553]);

            this.DefineTable(new TableInfo(71556, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4320, 246), null);
            this.DefineTable(new TableInfo(71557, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1800, 246), this.Tables[71556]);
            this.DefineTable(new TableInfo(71558, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 192, 246), this.Tables[71556]);
            this.DefineTable(new TableInfo(77589, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 246), this.Tables[71556]);

            // The group starting at 71559 is the channel archive, laid out by
            // ChannelFields(false).
            this.DefineTable(new TableInfo(71559, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 4320, 188), null);
            this.DefineTable(new TableInfo(71560, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1800, 188), this.Tables[71559]);
            this.DefineTable(new TableInfo(71561, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 192, 188), this.Tables[71559]);
            this.DefineTable(new TableInfo(77590, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Year, 16, 188), this.Tables[71559]);

            // The minute archive holds 46080 one-minute rows of 138 units each.
            this.DefineTable(new TableInfo(77592, TableKeyTypeEnum.Time, false, ArchiveTimeSpan.FromTimes(0, 1, 0), 46080, 138), null);

            // The five index-keyed tables have no case in OnDefineTable, so no fields are added
            // for them there.
            this.DefineTable(new TableInfo(71562, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2048, 6), null);
            this.DefineTable(new TableInfo(71563, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2048, 6), null);
            this.DefineTable(new TableInfo(71564, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2048, 6), null);
            // 71565 passes 5 as the last argument where the other index tables pass 6, and 71566
            // passes 100 rows instead of 2048.
            this.DefineTable(new TableInfo(71565, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 2048, 5), null);
            this.DefineTable(new TableInfo(71566, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 100, 6), null);

            #endregion //- DefineTables -
            // Zero is passed for the row-length calculation algorithm.
            this.AlgorithmCalcLengthArchiveRow = 0;

            #region - Нормативнее времена обработки разделов -
            // Five entries in fixed order, one per stage named in the trailing comments, used as
            // given.
            this.StageLengthArray = new int[]
            {
                177,    // Расчет 0
                177,    // Расчет 1
                251,    // Расчет 2
                251,    // Расчет 3
                193     // Расчет Final
            };
            #endregion - Нормативнее времена обработки разделов -

            this.VersionAlgorithm = EquipTypeCategoryEnum.Modbus;
            // 0xff paired with 0 and 1 selects the Modbus positions for the version and the serial
            // number.
            this.VersionPositions = new int[] { 0xff, 0 };

            this.SerialNumberAlgorithm = EquipTypeCategoryEnum.Modbus;
            this.SerialNumberPositions = new int[] { 0xff, 1 };
        }

        /// <summary>
        /// Определение группы версий прибора
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Only a version whose first two parts are 66 and 0 belongs to group 0. Anything else,
            // or an unparseable version, gives -1, and OnCheckEquipSettings reports that as
            // NoVersion.
            List<int> parts = EquipTypeInfo.GetVersionParts(version, 2, 3);

            // Example: when GetVersionParts returns 66 and 0 the group is 0, while 66 and 1 give
            // -1.
            if (parts != null && parts[0] == 66 && parts[1] == 0)
                return 0;

            // OnCheckEquipSettings compares the result with -1 only, so any new group number added
            // here counts as a known version.
            return -1;
        }

        /// <summary>
        /// Проверка настроек прибора
        /// </summary>
        /// <param name="equipSettings"></param>
        /// <param name="checkReason"></param>
        /// <returns></returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Each failed test ORs its flag into result instead of returning early, so one call
            // can report several problems at once.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The version rule is not repeated here. This calls OnGetVersionGroup, so widening the
            // accepted versions there also widens this check.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Единицы измерения
            for (int unitIndex = 1; unitIndex <= 7; unitIndex++)
            {
                // Any unit setting below 1 means it was not read or the device reported a code
                // outside the expected range. One failure is enough to flag NoSettings, so the
                // loop stops there.
                if (equipSettings[unitIndex] < 1)
                {
                    result |= EquipSettingsCheckResultEnum.NoSettings;
                    break;
                }
            }

            // Контрактный час
            if (equipSettings[8] < 0 || equipSettings[8] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Контрактный день
            if (equipSettings[9] < 1 || equipSettings[9] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // The scheme, autoreverse and algorithm settings are only required for the extended
            // check. A basic check passes without them.
            if (checkReason == EquipSettingsCheckReasonEnum.Extended)
            {
                // The extended check only tests that each value is present, not that it is one of
                // the listed keys. An unlisted Mode1 or Mode2 value passes here and is reported as
                // Unknown by OnGetSchemeMeasureSystem instead.
                if (equipSettings["AutoRevers"] == null
                    || equipSettings["Mode1"] == null
                    || equipSettings["Mode2"] == null
                    || equipSettings["Algorithm1"] == null
                    || equipSettings["Algorithm2"] == null)
                {
                    result |= EquipSettingsCheckResultEnum.NoExtended;
                }
            }

            return result;
        }

        /// <summary>
        /// Разбор ответов прибора на запросы настроек
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed on its own, and a ParamId with no case below is ignored. The
            // order of responses does not matter, because every case writes a different setting.
            foreach (RequestDef request in responses)
            {
                ResponseData response = ResponseData.Parse(request);

                // The ParamId values are the setting ids used with DefineSettings in the
                // constructor.
                switch (request.ParamId)
                {
                    case 71546:
                        // The version is stored as the raw string and parsed only later, by
                        // OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;

                    case 70523:
                        // The serial number goes to TempData, not into a named setting, so it is
                        // not covered by the settings check.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;

                    case 71024:
                    case 71025:
                    case 71026:
                    case 71027:
                    case 71028:
                    case 71029:
                    case 71030:
                        // The device reports unit codes from zero, while settings 1..7 and the
                        // list keys "1".."3" start at one. So the raw value is shifted up by one.
                        // Example: raw 0 on 71024 becomes UnitCode1 = 1 (Гкал).
                        // OnCheckEquipSettings then treats any value below 1 as unset. The setting
                        // index is derived from the register, so 71024..71030 map to indices 1..7,
                        // and this relies on those registers staying consecutive.
                        esProcessInfo.EquipSettingsInfo[request.ParamId - 71024 + 1] = int.Parse(response.Values[0]) + 1;
                        break;

                    case 71042:
                        // The contract hour is stored as is, with no +1 shift. The check requires
                        // it to be in 0..23.
                        esProcessInfo.EquipSettingsInfo[8] = int.Parse(response.Values[0]);
                        break;

                    case 71043:
                        // The contract day is stored as is. The check requires it to be in 1..28.
                        esProcessInfo.EquipSettingsInfo[9] = int.Parse(response.Values[0]);
                        break;

                    // The AutoRevers, Mode and Algorithm values are stored as raw strings, because
                    // OnGetSchemeMeasureSystem compares them with the string keys "0", "1", "2"
                    // and so on.
                    case 71041:
                        esProcessInfo.EquipSettingsInfo["AutoRevers"] = response.Values[0];
                        break;

                    case 71032:
                        esProcessInfo.EquipSettingsInfo["Mode1"] = response.Values[0];
                        break;

                    case 71033:
                        esProcessInfo.EquipSettingsInfo["Mode2"] = response.Values[0];
                        break;

                    case 70528:
                        esProcessInfo.EquipSettingsInfo["Algorithm1"] = response.Values[0];
                        break;

                    case 70529:
                        esProcessInfo.EquipSettingsInfo["Algorithm2"] = response.Values[0];
                        break;

                    // The checksum values are stored as strings under the setting names declared
                    // in the constructor.
                    case 71479:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = response.Values[0];
                        break;

                    case 71467:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = response.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// Описание полей архивных таблиц
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // All local helpers append to the same args.Fields, so the order of calls below is the
            // field order of the table.
            void AddTimeField()
            {
                // The main Time field builds its type from typeof(DateTime), while sub-time fields
                // use the predefined DateTime type and set IsNoEquipDataSkip.
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
            }

            void AddSubTimeField(string name)
            {
                args.Fields.Add(new TableFieldInfo(name, TableFieldDataType.DateTime) { IsNoEquipDataSkip = true });
            }

            // Delta accepts a null param, and IdleFields relies on that for situation numbers that
            // have no measure parameter.
            void Delta(MeasureParam param, string name, MeasureUnitTypeEnum unit)
            {
                // Delta fields integrate successive readings. The integrator maximum is
                // ZeroValue_Int32.
                args.DefineMakeDelta(new TableFieldInfo(param, name, unit, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
            }

            // DeltaCalculated defines a delta field with a name and a unit but no measure
            // parameter.
            void DeltaCalculated(string name, MeasureUnitTypeEnum unit)
            {
                args.DefineMakeDelta(new TableFieldInfo(name, unit, TableFieldDataType.Double), (TableIntegratorMaxValue)ZeroValue_Int32);
            }

            void Temperature(string key)
            {
                // The device stores temperatures in hundredths of a degree. Example: a raw value
                // of 6523 becomes 65.23 °C.
                args.Fields.Add(new TableFieldInfo(this.MeasureParams[key], key, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100d), TableFieldDataType.Double));
            }

            // Pressures are divided by the base constant ZeroValue_1_000, in the same way
            // temperatures are divided by 100.
            void Pressure(string key)
            {
                args.Fields.Add(new TableFieldInfo(this.MeasureParams[key], key, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_1_000), TableFieldDataType.Double));
            }

            // Параметры тепловой системы
            void SystemFields(int systemNumber, string nameSuffix)
            {
                // sfx selects the measure parameter and nameSuffix names the field. Example:
                // SystemFields(2, string.Empty) for table 71550 looks up "Qсо_ТС2" but names the
                // field "Qсо", while the combined archive passes "_ТС2" and gets "Qсо_ТС2".
                string sfx = "_ТС" + systemNumber;

                Delta(this.MeasureParams["Tраб_со" + sfx], "Tраб_со" + nameSuffix, MeasureUnitTypeEnum.Minute);
                Delta(this.MeasureParams["Tраб_гвс" + sfx], "Tраб_гвс" + nameSuffix, MeasureUnitTypeEnum.Minute);
                // Status words are added through DefineEventPair rather than as plain fields.
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["Стат" + sfx], "Стат" + nameSuffix, TableFieldDataType.UInt32));
                // СП_КС has no measure parameter and puts its type in the first slot with None in
                // the second. This is the reverse of the СП, СПзима, СПлето and КС fields below,
                // which OnMakePresentRowBegin fills from this one.
                args.Fields.Add(new TableFieldInfo("СП_КС" + nameSuffix, TableFieldDataType.UInt32, TableFieldDataType.None));

                // This matches the constructor, which defines СПзима and СПлето only for ТС1 and
                // СП only for ТС2, so the other names are not defined for the other system.
                if (systemNumber == 1)
                {
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["СПзима" + sfx], "СПзима" + nameSuffix, TableFieldDataType.None, TableFieldDataType.UInt32));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["СПлето" + sfx], "СПлето" + nameSuffix, TableFieldDataType.None, TableFieldDataType.UInt32));
                }
                else
                {
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["СП" + sfx], "СП" + nameSuffix, TableFieldDataType.None, TableFieldDataType.UInt32));
                }

                args.Fields.Add(new TableFieldInfo(this.MeasureParams["КС" + sfx], "КС" + nameSuffix, TableFieldDataType.None, TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["ОтказыДатчиков" + sfx], "ОтказыДатчиков" + nameSuffix, TableFieldDataType.UInt32));
                args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС" + sfx], "НС" + nameSuffix, TableFieldDataType.UInt32));

                // The heat, mass and volume deltas follow in a fixed order, with their units set
                // here.
                Delta(this.MeasureParams["Qсо" + sfx], "Qсо" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Qгвс" + sfx], "Qгвс" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Qтс" + sfx], "Qтс" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Mсо" + sfx], "Mсо" + nameSuffix, MeasureUnitTypeEnum.Ton);
                Delta(this.MeasureParams["Mгвс" + sfx], "Mгвс" + nameSuffix, MeasureUnitTypeEnum.Ton);
                Delta(this.MeasureParams["Vсо" + sfx], "Vсо" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                Delta(this.MeasureParams["Vгвс" + sfx], "Vгвс" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                Delta(this.MeasureParams["Qсо_штат" + sfx], "Qсо_штат" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Qгвс_штат" + sfx], "Qгвс_штат" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                // The _штат mass and volume fields, and the leak volume and mass after them, have
                // no measure parameter and are defined as calculated deltas.
                DeltaCalculated("Mсо_штат" + nameSuffix, MeasureUnitTypeEnum.Ton);
                DeltaCalculated("Mгвс_штат" + nameSuffix, MeasureUnitTypeEnum.Ton);
                DeltaCalculated("Vсо_штат" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                DeltaCalculated("Vгвс_штат" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                DeltaCalculated("Vут" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                DeltaCalculated("Mут" + nameSuffix, MeasureUnitTypeEnum.Ton);
                Delta(this.MeasureParams["Qут" + sfx], "Qут" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
            }

            // Времена простоя и нештатных ситуаций тепловой системы
            void IdleFields(int systemNumber, string nameSuffix, bool powerLackBeforeEmptyPipe)
            {
                string sfx = "_ТС" + systemNumber;

                Delta(this.MeasureParams["Tпр_со_отк" + sfx], "Tпр_со_отк" + nameSuffix, MeasureUnitTypeEnum.Minute);
                Delta(this.MeasureParams["Tпр_гвс_отк" + sfx], "Tпр_гвс_отк" + nameSuffix, MeasureUnitTypeEnum.Minute);
                Delta(this.MeasureParams["Tпр_реж" + sfx], "Tпр_реж" + nameSuffix, MeasureUnitTypeEnum.Minute);

                // The flag only moves Tпр_пит. With true it follows Tпр_реж, and with false it
                // follows the four Tпуст fields.
                if (powerLackBeforeEmptyPipe)
                    Delta(this.MeasureParams["Tпр_пит" + sfx], "Tпр_пит" + nameSuffix, MeasureUnitTypeEnum.Minute);

                // The four empty-pipe times, Tпуст1..Tпуст4 plus the suffix, have no measure
                // parameter.
                for (int sensor = 1; sensor <= 4; sensor++)
                    DeltaCalculated("Tпуст" + sensor + nameSuffix, MeasureUnitTypeEnum.Minute);

                if (!powerLackBeforeEmptyPipe)
                    Delta(this.MeasureParams["Tпр_пит" + sfx], "Tпр_пит" + nameSuffix, MeasureUnitTypeEnum.Minute);

                // Situation numbers 2, 6, 7, 11 and 12 have no measure parameter, so TryGetValue
                // leaves param null. The field is still added, so that every row keeps twelve
                // slots.
                for (int situation = 1; situation <= 12; situation++)
                {
                    this.MeasureParams.TryGetValue("Tнс" + situation + sfx, out MeasureParam param);
                    Delta(param, "Tнс" + situation + nameSuffix, MeasureUnitTypeEnum.Minute);
                }

                Delta(this.MeasureParams["Qсо_отк" + sfx], "Qсо_отк" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Qгвс_отк" + sfx], "Qгвс_отк" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                Delta(this.MeasureParams["Qпит" + sfx], "Qпит" + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);

                // Heat uses the same twelve-slot pattern, so situation numbers without a Qнс
                // parameter still get a field.
                for (int situation = 1; situation <= 12; situation++)
                {
                    this.MeasureParams.TryGetValue("Qнс" + situation + sfx, out MeasureParam param);
                    Delta(param, "Qнс" + situation + nameSuffix, MeasureUnitTypeEnum.GigaCalorie);
                }

                DeltaCalculated("Mсо_отк_нс" + nameSuffix, MeasureUnitTypeEnum.Ton);
                DeltaCalculated("Mгвс_отк_нс" + nameSuffix, MeasureUnitTypeEnum.Ton);
                DeltaCalculated("Vсо_отк_нс" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
                DeltaCalculated("Vгвс_отк_нс" + nameSuffix, MeasureUnitTypeEnum.MeterCubic);
            }

            // Параметры каналов
            void ChannelFields(bool asTotal)
            {
                // asTotal picks the field kind for every accumulated value: DefineMakeTotal in the
                // minute archive and Delta elsewhere. Temperatures and pressures are added the
                // same way in both cases.
                void Accumulated(string key, MeasureUnitTypeEnum unit)
                {
                    if (asTotal)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams[key], key, unit, TableFieldDataType.Double));
                    else
                        Delta(this.MeasureParams[key], key, unit);
                }

                // Six fields per channel, for channels 1..4 only, so channels 5..7 are not stored
                // in these tables. Example order for channel 1: M1, V1, Q1, tвз1, t1, P1.
                for (int pn = 1; pn <= 4; pn++)
                {
                    Accumulated("M" + pn, MeasureUnitTypeEnum.Ton);
                    Accumulated("V" + pn, MeasureUnitTypeEnum.MeterCubic);
                    Accumulated("Q" + pn, MeasureUnitTypeEnum.GigaCalorie);
                    Temperature("tвз" + pn);
                    Temperature("t" + pn);
                    Pressure("P" + pn);
                }

                Temperature("tхв");
                Pressure("Pхв");
                Accumulated("Vхв", MeasureUnitTypeEnum.MeterCubic);

                // W has no measure parameter, so it is built with the name-only constructor in
                // both modes.
                if (asTotal)
                    args.DefineMakeTotal(new TableFieldInfo("W", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double));
                else
                    DeltaCalculated("W", MeasureUnitTypeEnum.KiloWattHour_E);

                Temperature("tнв");
                Accumulated("Vподп", MeasureUnitTypeEnum.MeterCubic);
                Accumulated("Mподп", MeasureUnitTypeEnum.Ton);
                Accumulated("Qподп", MeasureUnitTypeEnum.GigaCalorie);
            }

            // The switch dispatches on the table id. An id with no case, such as the index tables,
            // gets no fields at all.
            int tableId = args.Table.ParamId;

            switch (tableId)
            {
                // Общий архив
                case 71567:
                case 71568:
                case 71569:
                case 77591:
                    // The combined archive starts with the main Time field, followed by the
                    // system, idle and channel blocks.
                    AddTimeField();

                    for (int pn = 1; pn <= 2; pn++)
                    {
                        // In the combined archive, each block after the first one starts with its
                        // own sub-time field. This gives the sequence Time, ТС1, Time_1, ТС2,
                        // Time_2 and Time_3 (idle), Time_4 (channels). The field order must match
                        // the device row layout.
                        if (pn >= 2)
                            AddSubTimeField("Time_" + (pn - 1));

                        SystemFields(pn, "_ТС" + pn);
                    }

                    for (int pn = 1; pn <= 2; pn++)
                    {
                        // Sub-time numbering continues from the system loop: pn = 1 gives Time_2
                        // and pn = 2 gives Time_3.
                        AddSubTimeField("Time_" + (pn + 1));
                        // The combined archive passes true, so "Tпр_пит" comes before the
                        // empty-pipe times. The idle-only archives pass false and place it after
                        // them. The field order follows the row layout of each table.
                        IdleFields(pn, "_ТС" + pn, true);
                    }

                    // Time_4 opens the channel block, which uses deltas just like the channel
                    // archive.
                    AddSubTimeField("Time_4");
                    ChannelFields(false);
                    break;

                // Архивы ТС1, ТС2
                case 71547:
                case 71548:
                case 71549:
                case 71550:
                case 71551:
                case 71552:
                case 77586:
                case 77587:
                    {
                        // Tables 71547, 71548, 71549 and 77586 belong to ТС1, and any other id in
                        // this case belongs to ТС2. Adding a new table id here without updating
                        // this test would silently assign it to ТС2.
                        int pn = (tableId == 71547 || tableId == 71548 || tableId == 71549 || tableId == 77586) ? 1 : 2;

                        // The per-system archive is a Time field followed by one system block.
                        AddTimeField();
                        // The empty nameSuffix names the fields without a system suffix, which is
                        // why OnMakePresentRowBegin can meet "СП_КС" with an empty suffix.
                        SystemFields(pn, string.Empty);
                        break;
                    }

                // Архивы простоев ТС1, ТС2
                case 71553:
                case 71554:
                case 71555:
                case 71556:
                case 71557:
                case 71558:
                case 77588:
                case 77589:
                    {
                        // Tables 71553, 71554, 71555 and 77588 are ТС1 idle tables, and the rest
                        // of this case are ТС2.
                        int pn = (tableId == 71553 || tableId == 71554 || tableId == 71555 || tableId == 77588) ? 1 : 2;

                        // The idle archive is a Time field followed by one idle block.
                        AddTimeField();
                        IdleFields(pn, string.Empty, false);
                        break;
                    }

                // Архивы каналов
                case 71559:
                case 71560:
                case 71561:
                case 77590:
                    AddTimeField();
                    // The channel archive is the channel block of the combined archive on its own,
                    // after a Time field.
                    ChannelFields(false);
                    break;

                // Минутный архив
                case 77592:
                    {
                        // The minute archive is a Time field, the channel block as running totals,
                        // and then one flag and event field pair per state name.
                        AddTimeField();
                        // The minute archive stores running totals instead of deltas, so it passes
                        // true.
                        ChannelFields(true);

                        // Each of the seventeen names must exist in MeasureParams. The list runs
                        // flow, then temperature, then pressure, and it sets the field order.
                        string[] stateNames = new string[]
                        {
                            "Сост_расх_1", "Сост_расх_2", "Сост_расх_3", "Сост_расх_4", "Сост_расх_хв", "Сост_расх_подп",
                            "Сост_темп_1", "Сост_темп_2", "Сост_темп_3", "Сост_темп_4", "Сост_темп_хв", "Сост_темп_нв",
                            "Сост_давл_1", "Сост_давл_2", "Сост_давл_3", "Сост_давл_4", "Сост_давл_хв"
                        };

                        foreach (string stateName in stateNames)
                        {
                            // Each state in the minute archive takes a flag field plus an event
                            // field. OnMakePresentRowBegin rebuilds the event bit from the flag.
                            args.Fields.Add(new TableFieldInfo(stateName + "_флаг", TableFieldDataType.UInt16, TableFieldDataType.None));
                            // The flag is added with its type in the first slot, and the event
                            // field with None there and UInt16 in the second.
                            // OnMakePresentRowBegin tells the two apart by that difference.
                            args.DefineEventPair(new TableFieldInfo(this.MeasureParams[stateName], stateName, TableFieldDataType.None, TableFieldDataType.UInt16));
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Предварительная обработка строки архива
        /// </summary>
        /// <param name="args"></param>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Разбор слова схемы потребления и контрольной суммы
            foreach (PresentField spField in args.Fields.Values.Where(it => it.Field.Name.StartsWith("СП_КС")))
            {
                // The suffix is everything after the five-character "СП_КС" prefix. It is "_ТС1"
                // or "_ТС2" in the combined archive and empty in the per-system archives, so it
                // selects the matching СП/КС fields of the same row.
                string suffix = spField.Field.Name.Remove(0, 5);
                // Unlike the three optional lookups, КС is read with the indexer, because
                // SystemFields always adds a КС field next to СП_КС.
                PresentField field;

                // The "СП_КС" word packs the winter scheme in bits 0..3. Example: 0x12AB34 & 0x0F
                // gives 4. A null source leaves the target null rather than zero.
                if (args.Fields.TryGetValue("СПзима" + suffix, out field))
                    field.Value = spField.Value == null ? null : Convert.ToUInt32(spField.Value) & 0x0Fu;

                // The summer scheme sits in bits 4..7. Example: (0x12AB34 & 0xF0) >> 4 gives 3.
                if (args.Fields.TryGetValue("СПлето" + suffix, out field))
                    field.Value = spField.Value == null ? null : (Convert.ToUInt32(spField.Value) & 0xF0u) >> 4;

                // ТС2 has a single scheme field, and it is read from the same bits 4..7 as the ТС1
                // summer scheme, not from bits 0..3.
                if (args.Fields.TryGetValue("СП" + suffix, out field))
                    field.Value = spField.Value == null ? null : (Convert.ToUInt32(spField.Value) & 0xF0u) >> 4;

                // Bits 8..23 of the same word are the settings checksum: mask 0xFFFF00 then shift
                // by 8. Example: 0x12AB34 gives 0x12AB. Bits above 23 are dropped, so the checksum
                // is never wider than 16 bits.
                args.Fields["КС" + suffix].Value = spField.Value == null ? null : (Convert.ToUInt32(spField.Value) & 0xFFFF00u) >> 8;
            }

            // Минутный архив: номер бита состояния хранится во флаге
            if (args.Table != null && args.Table.ParamId == 77592)
            {
                // Only present-only "Сост..." fields are picked, that is, those with no device
                // type and no natural store. This leaves out the "_флаг" fields themselves.
                var stateFields = args.Fields
                    .Where(f => f.Value.Field.DataTypeRealDevice == null
                        && f.Value.Field.StoreNatural == null
                        && f.Value.Field.StorePresent.IsStored
                        && f.Value.Field.Name.StartsWith("Сост"))
                    .Select(f => f.Value.Field);

                // Only the Value of existing entries is set inside the loop, so the dictionary is
                // not changed while the query over it is enumerated. Convert.ToUInt16 turns a null
                // flag into 0, so a missing flag value leaves the state field as it is.
                foreach (TableFieldInfo stateField in stateFields)
                {
                    PresentField flagField;
                    // In the minute archive a state field holds one bit, stored as a one-based bit
                    // number in its "_флаг" field. Zero means no bit and leaves the value alone.
                    // Example: a flag of 3 gives 1 << 2 = 4, which matches the BitNumberPlusOne
                    // style of these event groups.
                    if (args.Fields.TryGetValue(stateField.Name + "_флаг", out flagField) && Convert.ToUInt16(flagField.Value) > 0)
                        args.Fields[stateField.Name].Value = 1 << (Convert.ToUInt16(flagField.Value) - 1);
                }
            }
        }

        /// <summary>
        /// Построение схемы измерительной системы по настройкам прибора
        /// </summary>
        /// <param name="measureSystem"></param>
        /// <param name="equipSettings"></param>
        /// <returns></returns>
        protected override SchemeMeasureSystem OnGetSchemeMeasureSystem(MeasureSystem measureSystem, EquipSettingsInfo equipSettings)
        {
            // A new scheme is built on every call, from the settings alone.
            SchemeMeasureSystem scheme = new SchemeMeasureSystem();
            // sfx matches the suffix the constructor gave to this system's parameters.
            string sfx = "_ТС" + measureSystem.Number;

            // The flags start false and the channel numbers start at zero, where zero means no
            // channel of that kind. The branches below set only what the scheme uses.
            bool hasSO = false;
            bool hasGVS = false;
            bool isOpened = false;
            bool useQts = false;
            int chSOIn = 0;
            int chSOOut = 0;
            int chGVSIn = 0;
            int chGVSOut = 0;

            // Systems other than 1 and 2 skip both branches and go straight to the parameter list
            // with all flags false.
            if (measureSystem.Number == 1)
            {
                // Mode1 maps to scheme type and channels. In this mapping, codes 1..3 are closed
                // heating on channels 1 and 2. Codes 4 and 12 are open heating. Codes 5 and 7 add
                // dead-end hot water on channel 3. Codes 6 and 8 add circulating hot water on
                // channels 3 and 4. Codes 9 and 10 are open variants with hot water. Any other
                // code, including the unlisted 11, yields Unknown with no parameters.
                switch (equipSettings["Mode1"])
                {
                    case "0":
                        scheme.Type = SchemeTypeEnum.Off;
                        // Off returns before any parameters or channels are added to the scheme.
                        return scheme;

                    case "1":
                    case "2":
                    case "3":
                        scheme.Type = SchemeTypeEnum.SO_2_Closed;
                        hasSO = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        break;

                    // Codes 4 and 12 set hasGVS without assigning a GVS channel, and they leave
                    // isOpened false.
                    case "4":
                    case "12":
                        scheme.Type = SchemeTypeEnum.SO_2_Opened;
                        hasSO = true;
                        hasGVS = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        break;

                    case "5":
                    case "7":
                        scheme.Type = SchemeTypeEnum.SO_GVS_3_SO_Closed_GVS_Deadlock;
                        hasSO = true;
                        hasGVS = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        chGVSIn = 3;
                        break;

                    case "6":
                    case "8":
                        scheme.Type = SchemeTypeEnum.SO_GVS_4_SO_Closed_GVS_Сirculation;
                        hasSO = true;
                        hasGVS = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        chGVSIn = 3;
                        chGVSOut = 4;
                        break;

                    // Only codes 9 and 10 set isOpened, which later swaps the SO and TS common
                    // parameters.
                    case "9":
                        scheme.Type = SchemeTypeEnum.SO_GVS_2_SO_Opened_GVS_Сirculation;
                        hasSO = true;
                        hasGVS = true;
                        isOpened = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        chGVSIn = 3;
                        chGVSOut = 4;
                        break;

                    case "10":
                        scheme.Type = SchemeTypeEnum.SO_GVS_2_SO_Opened_GVS_Deadlock;
                        hasSO = true;
                        hasGVS = true;
                        isOpened = true;
                        chSOIn = 1;
                        chSOOut = 2;
                        chGVSIn = 3;
                        break;

                    default:
                        scheme.Type = SchemeTypeEnum.Unknown;
                        return scheme;
                }

                // Qтс is only a candidate when both SO and GVS are present. Example: Mode1 "5"
                // leaves isOpened false, so useQts needs Algorithm1 "2"; Mode1 "9" sets isOpened,
                // so it needs "1"; Mode1 "1" has no GVS and never adds Qтс.
                if (hasSO && hasGVS)
                    useQts = equipSettings["Algorithm1"] == (isOpened ? "1" : "2");
            }
            else if (measureSystem.Number == 2)
            {
                // ТС2 uses channels 3 and 4. The meaning of Mode2 depends on AutoRevers, so the
                // same code maps to different schemes. With autoreverse, only 0, 2 and 3 are
                // accepted. Any other AutoRevers value, including null, leaves the scheme type at
                // its default, with no parameters apart from the common ones.
                if (equipSettings["AutoRevers"] == "0")
                {
                    // With AutoRevers "0", channels 3 and 4 serve ТС2 heating for codes 1..5 or
                    // hot water for codes 6 and 7.
                    switch (equipSettings["Mode2"])
                    {
                        case "0":
                            scheme.Type = SchemeTypeEnum.Off;
                            return scheme;

                        case "1":
                        case "2":
                        case "3":
                            scheme.Type = SchemeTypeEnum.SO_2_Closed;
                            hasSO = true;
                            chSOIn = 3;
                            chSOOut = 4;
                            break;

                        case "4":
                        case "5":
                            scheme.Type = SchemeTypeEnum.SO_2_Opened;
                            hasSO = true;
                            hasGVS = true;
                            chSOIn = 3;
                            chSOOut = 4;
                            break;

                        // Code 6 uses both channels for circulating hot water, while code 7 uses
                        // only channel 3.
                        case "6":
                            scheme.Type = SchemeTypeEnum.GVS_2_Opened_GVS_Сirculation;
                            hasGVS = true;
                            chGVSIn = 3;
                            chGVSOut = 4;
                            break;

                        case "7":
                            scheme.Type = SchemeTypeEnum.GVS_1_Opened_GVS_Deadlock;
                            hasGVS = true;
                            chGVSIn = 3;
                            break;

                        default:
                            scheme.Type = SchemeTypeEnum.Unknown;
                            return scheme;
                    }
                }
                else if (equipSettings["AutoRevers"] == "1")
                {
                    // With AutoRevers "1" only hot-water schemes on channels 3 and 4 are possible,
                    // so hasSO stays false.
                    switch (equipSettings["Mode2"])
                    {
                        case "0":
                            scheme.Type = SchemeTypeEnum.Off;
                            return scheme;

                        case "2":
                            scheme.Type = SchemeTypeEnum.GVS_2_Opened_GVS_Сirculation;
                            hasGVS = true;
                            chGVSIn = 3;
                            chGVSOut = 4;
                            break;

                        case "3":
                            scheme.Type = SchemeTypeEnum.GVS_1_Opened_GVS_Deadlock;
                            hasGVS = true;
                            chGVSIn = 3;
                            break;

                        default:
                            scheme.Type = SchemeTypeEnum.Unknown;
                            return scheme;
                    }
                }

                // isOpened is not set in the ТС2 branch, so this compares Algorithm2 with "2".
                // Only Mode2 codes 4 and 5 with AutoRevers "0" set both flags.
                if (hasSO && hasGVS)
                    useQts = equipSettings["Algorithm2"] == (isOpened ? "1" : "2");
            }

            // Add rebuilds the full name with the system suffix, so Add("Qсо", ...) for ТС2 adds
            // "Qсо_ТС2". That name must exist in MeasureParams.
            void Add(string name, CommonParamEnum commonParam)
            {
                scheme.AddMeasureParam(this.MeasureParams[name + sfx], commonParam);
            }

            // Времена
            if (hasSO)
            {
                Add("Tраб_со", CommonParamEnum.TimeWorkSO);
                Add("Tпр_со_отк", CommonParamEnum.TimeIdleSensorFailureSO);
                Add("Tнс1", CommonParamEnum.TimeReverseMoreDirectSO);
                Add("Tнс3", CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesSO);
                Add("Tнс4", CommonParamEnum.TimeGMoreGmaxSO);
                Add("Tнс5", CommonParamEnum.TimeGLessGminSO);
            }

            if (hasGVS)
            {
                Add("Tраб_гвс", CommonParamEnum.TimeWorkGVS);
                Add("Tпр_гвс_отк", CommonParamEnum.TimeIdleSensorFailureGVS);
                Add("Tнс8", CommonParamEnum.TimeDeltaTMoreDifferenceTemperaturesGVS);
                Add("Tнс9", CommonParamEnum.TimeGMoreGmaxGVS);
                Add("Tнс10", CommonParamEnum.TimeGLessGminGVS);
            }

            // The power-lack and out-of-regime times are added for every scheme that reaches this
            // point, whatever the flags.
            Add("Tпр_пит", CommonParamEnum.TimeIdlePowerLack);
            Add("Tпр_реж", CommonParamEnum.TimeIdleWorkOutRegim);

            // Тепло, масса, объем СО
            if (hasSO)
            {
                // For open circuits the heating totals are reported under the ТС common
                // parameters, and "Qтс" takes the СО slot. Closed circuits swap these roles.
                if (isOpened)
                {
                    Add("Qсо", CommonParamEnum.ThermalEnergyConsumedTS);
                    Add("Qсо_штат", CommonParamEnum.ThermalEnergyAtWorkTS);
                    Add("Qсо_отк", CommonParamEnum.ThermalEnergyAtSensorFailureTS);
                    Add("Qнс1", CommonParamEnum.ThermalEnergyAtReverseMoreDirectTS);
                    Add("Qнс3", CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesTS);
                    Add("Qнс4", CommonParamEnum.ThermalEnergyAtGMoreGmaxTS);
                    Add("Qнс5", CommonParamEnum.ThermalEnergyAtGLessGminTS);
                    Add("Mсо", CommonParamEnum.WeightConsumedTS);
                    Add("Vсо", CommonParamEnum.VolumeConsumedTS);

                    if (useQts)
                        Add("Qтс", CommonParamEnum.ThermalEnergyConsumedSO);
                }
                else
                {
                    Add("Qсо", CommonParamEnum.ThermalEnergyConsumedSO);
                    Add("Qсо_штат", CommonParamEnum.ThermalEnergyAtWorkSO);
                    Add("Qсо_отк", CommonParamEnum.ThermalEnergyAtSensorFailureSO);
                    Add("Qнс1", CommonParamEnum.ThermalEnergyAtReverseMoreDirectSO);
                    Add("Qнс3", CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesSO);
                    Add("Qнс4", CommonParamEnum.ThermalEnergyAtGMoreGmaxSO);
                    Add("Qнс5", CommonParamEnum.ThermalEnergyAtGLessGminSO);
                    Add("Mсо", CommonParamEnum.WeightConsumedSO);
                    Add("Vсо", CommonParamEnum.VolumeConsumedSO);

                    if (useQts)
                        Add("Qтс", CommonParamEnum.ThermalEnergyConsumedTS);
                }
            }

            // The power-lack and leak heat are added regardless of hasSO and hasGVS.
            Add("Qпит", CommonParamEnum.ThermalEnergyAtPowerLackTS);
            Add("Qут", CommonParamEnum.ThermalEnergyAtLeak);

            // Тепло, масса, объем ГВС
            if (hasGVS)
            {
                // The hot-water heat, mass and volume use only GVS common parameters. Unlike
                // heating, they do not switch with isOpened.
                Add("Qгвс", CommonParamEnum.ThermalEnergyConsumedGVS);
                Add("Qгвс_штат", CommonParamEnum.ThermalEnergyAtWorkGVS);
                Add("Qгвс_отк", CommonParamEnum.ThermalEnergyAtSensorFailureGVS);
                Add("Qнс8", CommonParamEnum.ThermalEnergyAtDeltaTMoreDifferenceTemperaturesGVS);
                Add("Qнс9", CommonParamEnum.ThermalEnergyAtGMoreGmaxGVS);
                Add("Qнс10", CommonParamEnum.ThermalEnergyAtGLessGminGVS);
                Add("Mгвс", CommonParamEnum.WeightConsumedGVS);
                Add("Vгвс", CommonParamEnum.VolumeConsumedGVS);
            }

            // Общие параметры
            scheme.AddMeasureParam(this.MeasureParams["Time"], CommonParamEnum.DateTime);
            scheme.AddMeasureParam(this.MeasureParams["SerialNumber"], CommonParamEnum.SerialNumber);
            scheme.AddMeasureParam(this.MeasureParams["tхв"], CommonParamEnum.TemperatureColdWater);
            scheme.AddMeasureParam(this.MeasureParams["Pхв"], CommonParamEnum.PressureColdWater);
            scheme.AddMeasureParam(this.MeasureParams["Vхв"], CommonParamEnum.VolumeColdWater);
            scheme.AddMeasureParam(this.MeasureParams["tнв"], CommonParamEnum.TemperatureOutside);

            // Каналы
            if (chSOIn != 0)
                this.AddSchemeMeasureChannel(scheme, SchemeChannelTypeEnum.SO_in, chSOIn);

            // A channel is added only if its number was set. Example: Mode1 "7" gives SO_in on 1,
            // SO_out on 2 and GVS_in on 3, with no GVS_out.
            if (chSOOut != 0)
                this.AddSchemeMeasureChannel(scheme, SchemeChannelTypeEnum.SO_out, chSOOut);

            if (chGVSIn != 0)
                this.AddSchemeMeasureChannel(scheme, SchemeChannelTypeEnum.GVS_in, chGVSIn);

            if (chGVSOut != 0)
                this.AddSchemeMeasureChannel(scheme, SchemeChannelTypeEnum.GVS_out, chGVSOut);

            return scheme;
        }

        /// <summary>
        /// Добавление канала в схему измерительной системы
        /// </summary>
        /// <param name="measureSystem"></param>
        /// <param name="channelType"></param>
        /// <param name="pn"></param>
        private void AddSchemeMeasureChannel(SchemeMeasureSystem measureSystem, SchemeChannelTypeEnum channelType, int pn)
        {
            // The channel type comes from the scheme and the number from the caller, so physical
            // channel 3 becomes GVS_in for ТС1 or SO_in for ТС2. The eight parameters follow the
            // channel naming of the constructor, such as "Qm3" and "F3".
            SchemeMeasureChannel channel = measureSystem.AddChannel(channelType);

            channel.AddMeasureParam(this.MeasureParams["M" + pn], CommonParamEnum.Weight);
            channel.AddMeasureParam(this.MeasureParams["V" + pn], CommonParamEnum.Volume);
            channel.AddMeasureParam(this.MeasureParams["Q" + pn], CommonParamEnum.ThermalEnergy);
            channel.AddMeasureParam(this.MeasureParams["tвз" + pn], CommonParamEnum.TemperatureAverage);
            channel.AddMeasureParam(this.MeasureParams["t" + pn], CommonParamEnum.Temperature);
            channel.AddMeasureParam(this.MeasureParams["P" + pn], CommonParamEnum.Pressure);
            channel.AddMeasureParam(this.MeasureParams["Qm" + pn], CommonParamEnum.ExpenseWeight);
            channel.AddMeasureParam(this.MeasureParams["F" + pn], CommonParamEnum.ExpenseVolume);
        }

        /// <summary>
        /// Генерация разбираемых событием групп параметров для конкретного типа оборудования
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Состояние ТС1, ТС2
            if (args.EquipEventGroup.Name.StartsWith("Стат_ТС"))
            {
                // The text after the seven-character "Стат_ТС" prefix is the system number. Bits
                // 20, 21, 29 and 30 are defined only for ТС1.
                int pn = int.Parse(args.EquipEventGroup.Name.Remove(0, 7));

                // The Стат groups use plain bit numbers, so these indices are the bit positions
                // themselves. Bits 4, 5, 15, 19, 26..28 and 31 are left undefined.
                args.DefineEquipEvent(0, "Останов счета по СО");
                args.DefineEquipEvent(1, "Переход на договор по СО");
                args.DefineEquipEvent(2, "Останов счета по ГВС");
                args.DefineEquipEvent(3, "Переход на договор по ГВС");
                args.DefineEquipEvent(6, "Балансировка масс");
                args.DefineEquipEvent(7, "Останов счета утечек");

                // Both pn values pass this test, so bits 8..10 exist for either system.
                if (pn == 1 || pn == 2) // ТС1, ТС2
                {
                    args.DefineEquipEvent(8, "Отказ канала холодной воды по температуре");
                    args.DefineEquipEvent(9, "Отказ канала холодной воды по давлению");
                    args.DefineEquipEvent(10, "Отказ канала холодной воды по расходу");
                }

                args.DefineEquipEvent(11, "Отказ датчика температуры наружного воздуха");
                args.DefineEquipEvent(12, "Отказ канала подпитки");
                args.DefineEquipEvent(13, "Отказ контрольного расходомера");
                args.DefineEquipEvent(14, "Балансировка масс ГВС");
                args.DefineEquipEvent(16, "Сигнализация 1");
                args.DefineEquipEvent(17, "Сигнализация 2");
                args.DefineEquipEvent(18, "Сигнализация 3");

                // pn != 2 selects ТС1 here.
                if (pn != 2) // ТС2
                {
                    args.DefineEquipEvent(20, "Пустая труба в датчике 1");
                    args.DefineEquipEvent(21, "Пустая труба в датчике 2");
                }

                // Для всех
                args.DefineEquipEvent(22, "Пустая труба в датчике 3");
                args.DefineEquipEvent(23, "Пустая труба в датчике 4");

                // Состояние по питанию (Для всех)
                args.DefineEquipEvent(24, "Работа от батареи")
                    .DefineMeaning(
                        CommonEventTypeEnum.ExternalPowerLack_Equip
                        );

                // Bits 24 and 25 are the only bits of this word that carry a DefineMeaning.
                args.DefineEquipEvent(25, "Батарея разряжена")
                    .DefineMeaning(
                        CommonEventTypeEnum.LowBattery_Equip
                        );

                if (pn != 2) // ТС2
                {
                    args.DefineEquipEvent(29, "Флаг зимнего режима");
                    args.DefineEquipEvent(30, "Флаг летнего режима");
                }
            }
            // Отказы датчиков по расходу, температуре, давлению ТС1, ТС2
            else if (args.EquipEventGroup.Name.StartsWith("ОтказыДатчиков_ТС"))
            {
                // "ОтказыДатчиков_ТС" is seventeen characters long. Each sensor channel takes five
                // bits, starting at bit 1, and bit 0 is the power failure bit. Example: channel 3
                // takes bits 11..15. ТС2 skips channels 1 and 2, so its bits 1..10 stay undefined.
                int pn = int.Parse(args.EquipEventGroup.Name.Remove(0, 17));

                // The channel lookup by number expects channels 1..4 to be defined exactly once,
                // otherwise ToDictionary or the indexer throws.
                Dictionary<int, MeasureChannel> mcDict = this.MeasureChannels.ToDictionary(it => it.Number);

                // Для всех
                args.DefineEquipEvent(0, "Нет питания")
                    .DefineMeaning(
                    CommonEventTypeEnum.Shutdown_Equip
                    );

                // For ТС2 the loop skips channels 1 and 2. For pr = 4 the loop defines bits
                // 16..20.
                for (int pr = 1; pr <= 4; pr++)
                {
                    if (pn == 2 && pr <= 2)
                        continue; // ТС2

                    args.DefineEquipEvent((pr - 1) * 5 + 1, $"Gv{pr} > Gv{pr}.вн")
                        .DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi,
                            mcDict[pr]
                            );

                    args.DefineEquipEvent((pr - 1) * 5 + 2, $"Gv{pr} < Gv{pr}.нн")
                        .DefineMeaning(
                            CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo,
                            mcDict[pr]
                            );

                    args.DefineEquipEvent((pr - 1) * 5 + 3, $"Отказ ПР{pr}")
                        .DefineMeaning(
                            CommonEventTypeEnum.Failure_ExpenseVolumeSensor,
                            mcDict[pr]
                            );

                    args.DefineEquipEvent((pr - 1) * 5 + 4, $"Отказ ПТ{pr}")
                        .DefineMeaning(
                            CommonEventTypeEnum.Failure_TemperatureSensor,
                            mcDict[pr]
                            );

                    args.DefineEquipEvent((pr - 1) * 5 + 5, $"Отказ ПД{pr}")
                        .DefineMeaning(
                            CommonEventTypeEnum.Failure_PressureSensor,
                            mcDict[pr]
                            );
                }
            }
            // Нештатные ситуации ТС1
            else if (args.EquipEventGroup.Name.StartsWith($"НС_ТС1"))
            {
                // The НС groups use BitNumberPlusOne, so bit b stands for situation b + 1: bit 0
                // is situation 1 (Gm2 > Кпр*Gm1) and bit 2 is situation 3. Bit 1, situation 2, has
                // no event here, just as it has no Tнс or Qнс parameter. The lookups need channels
                // 1..4 to be defined.
                Dictionary<int, MeasureChannel> mcDict = this.MeasureChannels.ToDictionary(it => it.Number);

                // Для ТС1
                args.DefineEquipEvent(0, "Gm2 > Кпр*Gm1")
                    .DefineMeaning(
                        CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight,
                        mcDict[1],
                        mcDict[2]
                        );

                args.DefineEquipEvent(2, $"t1 - t2 < dt")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,
                        mcDict[1],
                        mcDict[2]
                        );

                args.DefineEquipEvent(3, $"Gm1 > Gm1.вп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[1]
                        );

                args.DefineEquipEvent(4, $"Gm1 < Gm1.нп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[1]
                        );

                args.DefineEquipEvent(5, $"Gm2 > Gm2.вп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[2]
                        );

                args.DefineEquipEvent(6, $"Gm2 < Gm2.нп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[2]
                        );

                // Bits 7..11 refer to channels 3 and 4, even in the ТС1 group.
                args.DefineEquipEvent(7, $"t3 - t4 < dt")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,
                    mcDict[3],
                    mcDict[4]
                        );

                args.DefineEquipEvent(8, $"Gm3 > Gm3.вп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[3]
                        );

                args.DefineEquipEvent(9, $"Gm3 < Gm3.нп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[3]
                        );

                args.DefineEquipEvent(10, $"Gm4 > Gm4.вп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[4]
                        );

                args.DefineEquipEvent(11, $"Gm4 < Gm4.нп")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[4]
                        );
            }
            // Нештатные ситуации ТС2
            else if (args.EquipEventGroup.Name.StartsWith($"НС_ТС2"))
            {
                // ТС2 uses the same bit layout, all on channels 3 and 4, with the A schemes on
                // bits 2..6 and the B schemes on bits 7..11.
                Dictionary<int, MeasureChannel> mcDict = this.MeasureChannels.ToDictionary(it => it.Number);

                args.DefineEquipEvent(0, $"Gm4 > Кпр*Gm3")
                    .DefineMeaning(
                        CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight,
                        mcDict[3],
                        mcDict[4]
                        ); 
                    
                args.DefineEquipEvent(2, $"t3 - t4 < dt (схемы A)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,
                        mcDict[3],
                        mcDict[4]
                        );
                
                args.DefineEquipEvent(3, $"Gm3 > Gm3.вп (схемы A)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[3]
                        );
                
                args.DefineEquipEvent(4, $"Gm3 < Gm3.нп (схемы A)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[3]
                        );

                args.DefineEquipEvent(5, $"Gm4 > Gm4.вп (схемы A)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[4]
                        );

                args.DefineEquipEvent(6, $"Gm4 < Gm4.нп (схемы A)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[4]
                        );

                args.DefineEquipEvent(7, $"t3 - t4 < dt (схемы B)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_DifferenceOfTemperatures_Lo,
                        mcDict[3],
                        mcDict[4]
                        );
                
                args.DefineEquipEvent(8, $"Gm3 > Gm3.вп (схемы B)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[3]
                        );
                
                args.DefineEquipEvent(9, $"Gm3 < Gm3.нп (схемы B)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[3]
                        );

                args.DefineEquipEvent(10, $"Gm4 > Gm4.вп (схемы B)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Hi,
                        mcDict[4]
                        );

                args.DefineEquipEvent(11, $"Gm4 < Gm4.нп (схемы B)")
                    .DefineMeaning(
                        CommonEventTypeEnum.OutOfSetPoint_ExpenseWeight_Lo,
                        mcDict[4]
                        );
            }
            // Разбор регистров состояния по расходу ПР1-4, ПД1-4, СИГН.1-3
            else if (args.EquipEventGroup.Name.StartsWith("Сост_расх"))
            {
                // Flow status bits run 0..13. In the minute archive a flag value of 3 gives value
                // 4, which is bit 2, "Откл ИК".
                args.DefineEquipEvent(0, "Отключен");
                args.DefineEquipEvent(1, "Отказ ИМ");
                args.DefineEquipEvent(2, "Откл ИК");
                args.DefineEquipEvent(3, "Отказ ИК");
                args.DefineEquipEvent(4, "F < Fнм");
                args.DefineEquipEvent(5, "F > Fвм");
                args.DefineEquipEvent(6, "F < Fнн");
                args.DefineEquipEvent(7, "F > Fвн");
                args.DefineEquipEvent(8, "Gv <= Gv.отс");
                args.DefineEquipEvent(9, "Gv < Gv.нн");
                args.DefineEquipEvent(10, "Gv > Gv.вн");
                args.DefineEquipEvent(11, "Договор");
                args.DefineEquipEvent(12, "F > Fмакс");
                args.DefineEquipEvent(13, "Ошиб.настр.");
            }
            // Разбор регистров состояния по температуре ПТ1-4, канала ХВС
            else if (args.EquipEventGroup.Name.StartsWith("Сост_темп"))
            {
                // Temperature status has bits 0..10. Bit 11 is defined only for flow and pressure.
                args.DefineEquipEvent(0, "Отключен");
                args.DefineEquipEvent(1, "Отказ ИМ");
                args.DefineEquipEvent(2, "Откл ИК");
                args.DefineEquipEvent(3, "Отказ ИК");
                args.DefineEquipEvent(4, "R < Rнм");
                args.DefineEquipEvent(5, "R > Rвм");
                args.DefineEquipEvent(6, "R < Rнн");
                args.DefineEquipEvent(7, "R > Rвн");
                args.DefineEquipEvent(8, "t <= tотс");
                args.DefineEquipEvent(9, "t < tнн");
                args.DefineEquipEvent(10, "t > tвн");
            }
            // Разбор регистров состояния по давлению ПД1-ПД4, канала ХВС
            else if (args.EquipEventGroup.Name.StartsWith("Сост_давл"))
            {
                args.DefineEquipEvent(0, "Отключен");
                args.DefineEquipEvent(1, "Отказ ИМ");
                args.DefineEquipEvent(2, "Откл ИК");
                args.DefineEquipEvent(3, "Отказ ИК");
                args.DefineEquipEvent(4, "I < Iнм");
                args.DefineEquipEvent(5, "I > Iвм");
                args.DefineEquipEvent(6, "I < Iнн");
                args.DefineEquipEvent(7, "I > Iвн");
                args.DefineEquipEvent(8, "P <= Pотс");
                args.DefineEquipEvent(9, "P < Pнн");
                args.DefineEquipEvent(10, "P > Pвн");
                args.DefineEquipEvent(11, "Договор");
            }
        }

        /// <summary>
        /// Генерация значений параметров прибора в базе данных
        /// </summary>
        /// <param name="args"></param>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // DefineValues lists labels by position, and several ids can share one list when they
            // are passed together.
            args.Define(70940).DefineValues("1200 бит/с", "2400 бит/с", "4800 бит/с", "9600 бит/с", "19200 бит/с");
            args.Define(70941).DefineValues("нет перевода", "стандарт", "пользоват");
            args.Define(70970, 70971, 70972, 70973, 70974, 70975, 70976, 279013, 279017).DefineValues("низкий", "высокий");
            args.Define(70977, 70978, 70979, 70980, 70981, 70982, 70983, 279014, 279018).DefineValues("откл", "вкл");
            args.Define(70984, 70985, 70986, 70987).DefineValues("Откл.", "Вкл.");
            args.Define(70988, 70989, 70990, 70991).DefineValues("измерение", "договор");
            args.Define(70992, 70993, 70994, 70995, 70996, 70997).DefineValues("Откл.", "Вкл.");
            args.Define(70998, 70999, 71000, 71001, 71002, 71003).DefineValues("измерение", "договор");
            args.Define(71004, 71005, 71006, 71007, 71008, 71009).DefineValues("Pt500/0.00385", "500П/0.00391");
            args.Define(71010, 71011, 71012, 71013, 71014, 71015, 71016).DefineValues("Откл.", "Вкл.");
            args.Define(71017, 71018, 71019, 71020, 71021, 71022, 71023).DefineValues("измерение", "договор");
            // Position 0 is "Гкал", the same unit that UnitCode1 = 1 stands for after the settings
            // shift of a raw 0.
            args.Define(71024).DefineValues("Гкал", "ГДж", "МВтч");
            args.Define(71025).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
            args.Define(71026).DefineValues("м3/ч", "л/мин", "л/ч");
            args.Define(71027).DefineValues("м3", "л");
            args.Define(71028).DefineValues("т/ч", "кг/ч", "кг/мин");
            args.Define(71029).DefineValues("т", "кг");
            args.Define(71030).DefineValues("МПа", "кгс/см2", "бар");
            args.Define(71031).DefineValues("имп/м3", "имп/л");

            // Index 11 is a placeholder "Резерв", so that position 12 maps to "А12". The settings
            // list skips 11.
            args.Define(71032).DefineValues("ТС откл.", "А1", "А2", "А3", "А4", "А5", "А6", "А7", "А8", "А9", "А10", "Резерв", "А12");
            // The label for Mode2 depends on AutoRevers in the same way as the scheme mapping. An
            // unmatched code falls back to the raw string. The value must parse as ushort,
            // otherwise Parse throws.
            args.Define(71033).DefineFunc((strValue, equipSettings) =>
            {
                ushort usValue = ushort.Parse(strValue);

                if (usValue == 0)
                    return "ТС откл.";

                // Example: strValue "5" with AutoRevers "0" gives "А12", while with AutoRevers "1"
                // it has no case and gives "5".
                if (equipSettings["AutoRevers"] == "0")
                {
                    switch (usValue)
                    {
                        case 1: return "А1";
                        case 2: return "А2";
                        case 3: return "А3";
                        case 4: return "А4";
                        case 5: return "А12";
                        case 6: return "B2";
                        case 7: return "B3";
                    }
                }
                else if (equipSettings["AutoRevers"] == "1")
                {
                    switch (usValue)
                    {
                        case 1: return "B1";
                        case 2: return "B2";
                        case 3: return "B3";
                        case 4: return "B4";
                    }
                }

                return strValue;
            });

            args.Define(71034, 71035, 71036).DefineValues("откл", "вкл");
            args.Define(71037, 71038, 71039).DefineValues("нет", "Напр.потока", "Кон.пит.ПР1", "Кон.пит.ПР2", "Кон.пит.ПР3", "Кон.пит.ПР4", "Пуст.труба ПР1", "Пуст.труба ПР2",
                "Пуст.труба ПР3", "Пуст.труба ПР4");
            args.Define(71040).DefineValues("Нет", "Есть");
            args.Define(71041).DefineValues("откл", "вкл");
            args.Define(71045, 279000, 279001, 279002, 279003, 279022, 279023, 279024).DefineValues("нет", "да");
            args.Define(71047, 71048).DefineValues("Договор", "Удаленное", "Датчик");
            args.Define(71050, 71051, 71052, 71053, 71054, 71055, 71056).DefineValues("пассивный", "активный");
            args.Define(71057, 279004).DefineValues("откл", "вкл");
            args.Define(71058, 71059, 71060, 71061, 71062, 71063, 71064, 279015, 279019).DefineValues("100Гц Gv", "100Гц 0.5Gv", "500Гц Gv", "500Гц 0.5Gv");
            args.Define(71065, 71066, 71067, 71068, 71069, 71070, 71071, 279016, 279020).DefineValues("Пользоват.", "ЭР440/10 М", "ЭР440/15 М", "ЭР440/20 М", "ЭР440/25 М",
                "ЭР440/32 М", "ЭР440/40 М", "ЭР440/50 М", "ЭР440/65 М", "ЭР440/80 М", "ЭР440/100 М", "ЭР440/150 М", "ЭР440/200 М", "ЭР440/300 М", "ЭР470/10 М", "ЭР470/15 М",
                "ЭР470/20 М", "ЭР470/25 М", "ЭР470/32 М", "ЭР470/40 М", "ЭР470/50 М", "ЭР470/65 М", "ЭР470/80 М", "ЭР470/100 М", "ЭР470/150 М", "ЭР470/200 М", "ЭР470/300 М");
            args.Define(71076).DefineValues("выключен", "включен");
            args.Define(71077).DefineValues("нет", "перезагрузка");
            args.Define(71098, 71100, 71101, 71102, 71103).DefineValues("откл", "вкл");
            args.Define(71099, 279070, 279071).DefineValues("Нет", "Есть");
            args.Define(71106).DefineValues("Сигн", "Нет сигн", "Сигн/G2=0", "Нет сигн/G2=0");
            // The tuple form sets explicit values, so only value 1 gets a label here.
            args.Define(71129, 71171).DefineValues(new ValueTuple<int, string>(1, "Останов расч."));
            args.Define(71130, 71132, 71133, 71135, 71137, 71138, 71140, 71142, 71143, 71145, 71147, 71148, 71172, 71174, 71175, 71177, 71179, 71180, 71182, 71184, 71185, 71187, 71189, 71190
                ).DefineValues("Регистрация", "Останов расч.", "Расчет дог.", "Датчик дог.");
            args.Define(71131, 71136, 71141, 71146, 71173, 71178, 71183, 71188).DefineValues("Регистрация", "Останов расч.", "Расчет дог.", "Датчик дог.", "Gv=Gv.нн");
            // Positions 1 and 2 are "-" placeholders, which keeps "Датчик дог." at position 3 as
            // in the other reaction lists.
            args.Define(71134, 71139, 71144, 71149, 71176, 71181, 71186, 71191).DefineValues("Регистрация", "-", "-", "Датчик дог.");
            args.Define(71204, 71205, 71206, 71207, 71208, 71209, 71210, 71211, 71212, 71213, 71214, 71215).DefineValues("Регистрация", "Останов расч.", "Расчет дог.", "(Gm1+Gm2)/2",
                "Gm1=Gm2", "Gm2=Gm1", "W=Wраб", "Gm1=Gm1.вп", "Gm1=Gm1.нп", "Gm2=Gm2.вп", "Gm2=Gm2.нп", "Gm3=Gm3.вп", "Gm3=Gm3.нп", "Gm4=Gm4.вп", "Gm4=Gm4.нп");
            args.Define(279025, 279026).DefineValues("Регистрация", "Останов расч.", "Расчет дог.", "(Gm3+Gm4)/2", "Gm3=Gm4", "Gm4=Gm3", "W=Wраб", "G1=G1.вп", "G1=G1.нп", "G2=G2.вп",
                "G2=G2.нп", "G3=G3.вп", "G3=G3.нп", "G4=G4.вп", "G4=G4.нп");
            args.Define(71228, 71229, 71230, 71231, 71232, 71233, 71234, 71235, 71236, 71237, 71238, 71239).DefineValues("Регистрация", "Останов расч.", "Расчет дог.",
                "(Gm3+Gm4)/2", "Gm3=Gm4", "Gm4=Gm3", "W=Wраб", "Gm1=Gm1.вп", "Gm1=Gm1.нп", "Gm2=Gm2.вп", "Gm2=Gm2.нп", "Gm3=Gm3.вп", "Gm3=Gm3.нп", "Gm4=Gm4.вп", "Gm4=Gm4.нп");
            args.Define(71241, 279032, 279033, 279034, 279035).DefineValues("откл", "вкл");
            args.Define(279027, 279028, 279029, 279030, 279031).DefineValues("избыт.датч.", "абсолют.датч.");
            args.Define(279036, 279145, 279146, 279147).DefineValues("пров. Gm<Gm.нп", "не пров. Gm<Gm.нп");
            args.Define(71242, 71243, 71244, 71245, 71246, 71247, 71248, 71249, 71250, 71251, 71252, 71253, 71254, 71255, 71256, 71257, 71258).DefineValues("ТС1", "ТС2");
            args.Define(71259, 71260, 71261, 71262, 71263, 71264, 71265, 71266, 71267, 71268, 71269, 71270, 71271, 71272, 71273, 71274, 71275, 71276, 71277, 71278, 71279, 71280, 71281,
                71282, 71283, 71284, 71285, 71286, 71287, 71288, 71289, 71290, 71291, 71292, 71293, 71294, 71295, 71296, 71297, 71298, 71299, 71300, 71301, 71302, 71303, 71304, 71305,
                71306, 71307, 71308, 71309, 71310, 71311, 71312, 71313, 71314, 71315, 71316, 71317, 71318, 71319, 71320, 71321, 71322, 71323, 71324).DefineValues("откл", "вкл");
            args.Define(71192, 71193, 71194, 71195, 71196, 71197, 71198, 71199, 71200, 71201, 71202, 71203, 71216, 71217, 71218, 71219, 71220, 71221, 71222, 71223, 71224, 71225, 71226, 71227,
                71108, 71109, 71110, 71111, 71112, 71113, 71114, 71115, 71116, 71117, 71118, 71119, 71120, 71121, 71122, 71123, 71124, 71125, 71126, 71127, 71128, 71150, 71151, 71152, 71153,
                71154, 71155, 71156, 71157, 71158, 71159, 71160, 71161, 71162, 71163, 71164, 71165, 71166, 71167, 71168, 71169, 71170).DefineValues("откл", "вкл");
            // This list has no "Регистрация" entry, so position 0 is "Останов расч.".
            args.Define(71325, 71326, 71327, 71328).DefineValues("Останов расч.", "Расчет дог.");
            args.Define(71339, 71340).DefineValues("откл", "вкл");
            args.Define(71341, 71342, 71343, 71344, 71345, 71346, 71347, 279005, 279006, 279007, 279008, 279009, 279010, 279011).DefineValues("ТС1", "Зима");
            // The explicit values 3..5 line up with the positions of "(Gm1+Gm2)/2", "Gm1=Gm2" and
            // "Gm2=Gm1" in the 71204 list, so both show the same label for the same raw value.
            args.Define(71348).DefineValues(
                new ValueTuple<int, string>(3, "(Gm1+Gm2)/2"),
                new ValueTuple<int, string>(4, "Gm1=Gm2"),
                new ValueTuple<int, string>(5, "Gm2=Gm1")
                );
            // The values 3..5 line up in the same way with the 71228 list for ТС2.
            args.Define(71349).DefineValues(
                new ValueTuple<int, string>(3, "(Gm3+Gm4)/2"),
                new ValueTuple<int, string>(4, "Gm3=Gm4"),
                new ValueTuple<int, string>(5, "Gm4=Gm3")
                );
            args.Define(71423, 71424, 71425, 71426, 71433).DefineValues("0-1.0МПа", "0-1.6МПа", "0-2.5МПа");
            args.Define(71429).DefineValues("откл", "вкл");
            args.Define(71461).DefineValues("нет", "ХВ", "ПТ1", "обрТР");
            args.Define(71462).DefineValues("Откл", "Арх", "Арх+Учет Qу");
            args.Define(71465, 71466).DefineValues("нет", "ПР1", "ПР2", "ПР3", "ПР4");
            args.Define(71463, 71464).DefineValues("Откл", "Арх", "Арх+Учет Qу");
            // The three labels sit at positions 0, 1 and 2, the same numbers as the Algorithm
            // setting keys.
            args.Define(70528, 70529).DefineValues("НЕТ", "Qтс-Qгв", "Qco+Qгв");

            // Команды
            args.Define(71350).DefineValues("зимнее", "летнее");
            args.Define(71351).DefineValues("Вс", "Пн", "Вт", "Ср", "Чт", "Пт", "Сб");
            args.Define(71352).DefineValues("РАБОТА", "СЕРВИС", "КАЛИБРОВКА", "НЕТ");

            // События
            args.Define(71353, 71354, 71355, 71356).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "I<Iнм", "I>Iвм", "I<Iнн", "I>Iвн", "P<=Pотс", "P<Pнн", "P>Pвн", "Договор");
            // The event lists put "Норма" at position 0, one ahead of OnGetEquipEvents, where
            // "Отключен" is bit 0.
            args.Define(71357, 71358, 71359, 71360, 71361, 71362).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "R<Rнм", "R>Rвм", "R<Rнн", "R>Rвн", "t<=tотс", "t<tнн", "t>tвн");
            args.Define(71363, 71364, 71365, 71366, 71367, 71368, 71369).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "F<Fнм", "F>Fвм", "F<Fнн", "F>Fвн", "Gv<=Gv.отс", "Gv<Gv.нн", "Gv>Gv.вн", "Договор", "F>Fмакс", "Ошиб.настр.");
            args.Define(71376, 71377, 71378).DefineValues("нет", "есть");
            args.Define(71379, 71380, 71381, 71382, 71383, 71384, 71385).DefineValues(
                "ПО ИМП", "ПР1", "ПР2", "ПР3", "ПР4", "ПР5", "СИГН.1", "СИГН.2", "СИГН.3");
            args.Define(71386, 71387, 77571).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "F<Fнм", "F>Fвм", "F<Fнн", "F>Fвн", "Gv<=Gv.отс", "Gv<Gv.нн", "Gv>Gv.вн", "Договор", "F>Fмакс", "Ошиб.настр.");
            args.Define(71388).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "R<Rнм", "R>Rвм", "R<Rнн", "R>Rвн", "t<=tотс", "t<tнн", "t>tвн");
            args.Define(71389).DefineValues(
                "Норма", "Откл", "Отказ ИМ", "Откл ИК", "Отказ ИК", "I<Iнм", "I>Iвм", "I<Iнн", "I>Iвн", "P<=Pотс", "P<Pнн", "P>Pвн", "Договор");
            args.Define(279072, 279073, 279074, 279075).DefineValues("Связь отсутствует", "Связь установлена");
            args.Define(279122).DefineValues("не идет", "идет");
        }

        /// <summary>
        /// Генерация параметров для храниения в базе данных
        /// </summary>
        /// <param name="args"></param>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // Each entry stores one register under a display name, and the leading number in each
            // name gives the sequence from 0 to 265.
            args.Define("КС", 71479);

            // ТС1 стр.3 список параметров 27,36-46
            args.Define("0: Схема ТС1", 71032);
            args.Define("1: Eco.д ТС1", 70764);
            args.Define("2: Eгв.д ТС1", 70766);
            args.Define("3: Gm.co.д ТС1", 70756);
            args.Define("4: Gm.гв.д ТС1", 70758);
            args.Define("5: Gv.co.д ТС1", 70760);
            args.Define("6: Gv.гв.д ТС1", 70762);
            args.Define("7: Кпр ТС1", 71445);
            args.Define("8: dtтс ТС1", 71447);
            args.Define("9: Учет Энт.ХВ ТС1", 71102);
            args.Define("10: Автореверс ТС1", 71041);
            args.Define("11: Усл.Авторев. ТС1", 71106);
            // ТС1 стр.4 список параметров 73-117
            args.Define("12: Отказ 0 (Нет питания) в ТС1", 71283);
            // Each failure pair couples a flag id from the 71259..71324 range, labelled off/on,
            // with a reaction id. 71129 has only value 1 labelled, while the later reactions use
            // the four- or five-entry lists.
            args.Define("13: Реакция отказ 0 в ТС1", 71129);
            args.Define("14: Отказ 1 (Gv1>Gv1.вн) в ТС1", 71284);
            args.Define("15: Реакция отказ 1 в ТС1", 71130);
            args.Define("16: Отказ 2 (Gv1<Gv1.нн) в ТС1", 71285);
            args.Define("17: Реакция отказ 2 в ТС1", 71131);
            args.Define("18: Отказ 3 (Отказ ПР1) в ТС1", 71286);
            args.Define("19: Реакция отказ 3 в ТС1", 71132);
            args.Define("20: Отказ 4 (Отказ ПТ1) в ТС1", 71287);
            args.Define("21: Реакция отказ 4 в ТС1", 71133);
            args.Define("22: Отказ 5 (Отказ ПД1) в ТС1", 71288);
            args.Define("23: Реакция отказ 5 в ТС1", 71134);
            args.Define("24: Отказ 6 (Gv2>Gv2.вн) в ТС1", 71289);
            args.Define("25: Реакция отказ 6 в ТС1", 71135);
            args.Define("26: Отказ 7 (Gv2<Gv2.нн) в ТС1", 71290);
            args.Define("27: Реакция отказ 7 в ТС1", 71136);
            args.Define("28: Отказ 8 (Отказ ПР2) в ТС1", 71291);
            args.Define("29: Реакция отказ 8 в ТС1", 71137);
            args.Define("30: Отказ 9 (Отказ ПТ2) в ТС1", 71292);
            args.Define("31: Реакция отказ 9 в ТС1", 71138);
            args.Define("32: Отказ 10 (Отказ ПД2) в ТС1", 71293);
            args.Define("33: Реакция отказ 10 в ТС1", 71139);
            args.Define("34: Отказ 11 (Gv3>Gv3.вн) в ТС1", 71294);
            args.Define("35: Реакция отказ 11 в ТС1", 71140);
            args.Define("36: Отказ 12 (Gv3<Gv3.нн) в ТС1", 71295);
            args.Define("37: Реакция отказ 12 в ТС1", 71141);
            args.Define("38: Отказ 13 (Отказ ПР3) в ТС1", 71296);
            args.Define("39: Реакция отказ 13 в ТС1", 71142);
            args.Define("40: Отказ 14 (Отказ ПТ3) в ТС1", 71297);
            args.Define("41: Реакция отказ 14 в ТС1", 71143);
            args.Define("42: Отказ 15 (Отказ ПД3) в ТС1", 71298);
            args.Define("43: Реакция отказ 15 в ТС1", 71144);
            args.Define("44: Отказ 16 (Gv4>Gv4.вн) в ТС1", 71299);
            args.Define("45: Реакция отказ 16 в ТС1", 71145);
            args.Define("46: Отказ 17 (Gv4<Gv4.нн) в ТС1", 71300);
            args.Define("47: Реакция отказ 17 в ТС1", 71146);
            args.Define("48: Отказ 18 (Отказ ПР4) в ТС1", 71301);
            args.Define("49: Реакция отказ 18 в ТС1", 71147);
            args.Define("50: Отказ 19 (Отказ ПТ4) в ТС1", 71302);
            args.Define("51: Реакция отказ 19 в ТС1", 71148);
            args.Define("52: Отказ 20 (Отказ ПД4) в ТС1", 71303);
            args.Define("53: Реакция отказ 20 в ТС1", 71149);
            // ТС1 стр.5 список параметров 118-168
            args.Define("54: НС 1 (Gm2>Kпр*Gm1) в ТС1", 71259);
            // The НС reactions for ТС1 are 71204..71215, labelled with the list that offers the
            // Gm1/Gm2 options.
            args.Define("55: Реакция НС 1 в ТС1", 71204);
            args.Define("56: НС 2 (Gm1/Kпр<Gm2<Kпр*Gm1) в ТС1", 71260);
            args.Define("57: Реакция НС 2 в ТС1", 71205);
            args.Define("58: НС 3 (t1-t2<dtтс1) в ТС1", 71261);
            args.Define("59: Реакция НС 3 в ТС1", 71206);
            args.Define("60: НС 4 (Gm1>Gm1.вп) в ТС1", 71262);
            args.Define("61: Реакция НС 4 в ТС1", 71207);
            args.Define("62: Gm1.вп ТС1", 70770);
            args.Define("63: НС 5 (Gm1<Gm1.нп) в ТС1", 71263);
            args.Define("64: Реакция НС 5 в ТС1", 71208);
            args.Define("65: Gm1.нп ТС1", 70768);
            args.Define("66: НС 6 (Gm2>Gm2.вп) в ТС1", 71264);
            args.Define("67: Реакция НС 6 в ТС1", 71209);
            args.Define("68: Gm2.вп ТС1", 70774);
            args.Define("69: НС 7 (Gm2<Gm2.нп) в ТС1", 71265);
            args.Define("70: Реакция НС 7 в ТС1", 71210);
            args.Define("71: Gm2.нп ТС1", 70772);
            args.Define("72: НС 8 (t3-t4<dtтс) в ТС1", 71266);
            args.Define("73: Реакция НС 8 в ТС1", 71211);
            args.Define("74: НС 9 (Gm3>Gm3.вп) в ТС1", 71267);
            args.Define("75: Реакция НС 9 в ТС1", 71212);
            args.Define("76: Gm3.вп ТС1", 70778);
            args.Define("77: НС 10 (Gm3<Gm3.нп) в ТС1", 71268);
            args.Define("78: Реакция НС 10 в ТС1", 71213);
            args.Define("79: Gm3.нп ТС1", 70776);
            args.Define("80: НС 11 (Gm4>Gm4.вп) в ТС1", 71269);
            args.Define("81: Реакция НС 11 в ТС1", 71214);
            args.Define("82: Gm4.вп ТС1", 70782);
            args.Define("83: НС 12 (Gm4<Gm4.нп) в ТС1", 71270);
            args.Define("84: Реакция НС 12 в ТС1", 71215);
            args.Define("85: Gm4.нп ТС1", 70780);
            // ТС2 стр.6 список параметров 27,36-46
            args.Define("86: Схема ТС2", 71033);
            // ТС2 repeats the ТС1 layout with substitute-value ids one higher, such as 70765 after
            // 70764.
            args.Define("87: Eco.д ТС2", 70765);
            args.Define("88: Eгв.д ТС2", 70767);
            args.Define("89: Gm.co.д ТС2", 70757);
            args.Define("90: Gm.гв.д ТС2", 70759);
            args.Define("91: Gv.co.д ТС2", 70761);
            args.Define("92: Gv.гв.д ТС2", 70763);
            args.Define("93: Кпр ТС2", 71446);
            args.Define("94: dtтс ТС2", 71448);
            args.Define("95: Учет Энт.ХВ ТС2", 71103);
            // ТС2 стр.7 список параметров 73-117
            args.Define("96: Отказ 0 (Нет питания) в ТС2", 71304);
            // The ТС2 reactions start at 71171, which, like 71129, has only value 1 labelled.
            args.Define("97: Реакция отказ 0 в ТС2", 71171);
            args.Define("98: Отказ 1 (Gv1>Gv1.вн) в ТС2", 71305);
            args.Define("99: Реакция отказ 1 в ТС2", 71172);
            args.Define("100: Отказ 2 (Gv1<Gv1.нн) в ТС2", 71306);
            args.Define("101: Реакция отказ 2 в ТС2", 71173);
            args.Define("102: Отказ 3 (Отказ ПР1) в ТС2", 71307);
            args.Define("103: Реакция отказ 3 в ТС2", 71174);
            args.Define("104: Отказ 4 (Отказ ПТ1) в ТС2", 71308);
            args.Define("105: Реакция отказ 4 в ТС2", 71175);
            args.Define("106: Отказ 5 (Отказ ПД1) в ТС2", 71309);
            args.Define("107: Реакция отказ 5 в ТС2", 71176);
            args.Define("108: Отказ 6 (Gv2>Gv2.вн) в ТС2", 71310);
            args.Define("109: Реакция отказ 6 в ТС2", 71177);
            args.Define("110: Отказ 7 (Gv2<Gv2.нн) в ТС2", 71311);
            args.Define("111: Реакция отказ 7 в ТС2", 71178);
            args.Define("112: Отказ 8 (Отказ ПР2) в ТС2", 71312);
            args.Define("113: Реакция отказ 8 в ТС2", 71179);
            args.Define("114: Отказ 9 (Отказ ПТ2) в ТС2", 71313);
            args.Define("115: Реакция отказ 9 в ТС2", 71180);
            args.Define("116: Отказ 10 (Отказ ПД2) в ТС2", 71314);
            args.Define("117: Реакция отказ 10 в ТС2", 71181);
            args.Define("118: Отказ 11 (Gv3>Gv3.вн) в ТС2", 71315);
            args.Define("119: Реакция отказ 11 в ТС2", 71182);
            args.Define("120: Отказ 12 (Gv3<Gv3.нн) в ТС2", 71316);
            args.Define("121: Реакция отказ 12 в ТС2", 71183);
            args.Define("122: Отказ 13 (Отказ ПР3) в ТС2", 71317);
            args.Define("123: Реакция отказ 13 в ТС2", 71184);
            args.Define("124: Отказ 14 (Отказ ПТ3) в ТС2", 71318);
            args.Define("125: Реакция отказ 14 в ТС2", 71185);
            args.Define("126: Отказ 15 (Отказ ПД3) в ТС2", 71319);
            args.Define("127: Реакция отказ 15 в ТС2", 71186);
            args.Define("128: Отказ 16 (Gv4>Gv4.вн) в ТС2", 71320);
            args.Define("129: Реакция отказ 16 в ТС2", 71187);
            args.Define("130: Отказ 17 (Gv4<Gv4.нн) в ТС2", 71321);
            args.Define("131: Реакция отказ 17 в ТС2", 71188);
            args.Define("132: Отказ 18 (Отказ ПР4) в ТС2", 71322);
            args.Define("133: Реакция отказ 18 в ТС2", 71189);
            args.Define("134: Отказ 19 (Отказ ПТ4) в ТС2", 71323);
            args.Define("135: Реакция отказ 19 в ТС2", 71190);
            args.Define("136: Отказ 20 (Отказ ПД4) в ТС2", 71324);
            args.Define("137: Реакция отказ 20 в ТС2", 71191);
            // ТС2 стр.8 список параметров 118-168
            args.Define("138: НС 1 (Gm4>Kпр*Gm3) в ТС2", 71271);
            // The ТС2 НС reactions 71228..71239 use the list with the Gm3/Gm4 options.
            args.Define("139: Реакция НС 1 в ТС2", 71228);
            args.Define("140: НС 2 (Gm3/Kпр<Gm4<Kпр*Gm3) в ТС2", 71272);
            args.Define("141: Реакция НС 2 в ТС2", 71229);
            args.Define("142: НС 3 (t3-t4<dtтс) в ТС2", 71273);
            args.Define("143: Реакция НС 3 в ТС2", 71230);
            args.Define("144: НС 4 (Gm3>Gm3.вп) в ТС2", 71274);
            args.Define("145: Реакция НС 4 в ТС2", 71231);
            args.Define("146: Gm1.вп ТС2", 70771);
            args.Define("147: НС 5 (Gm3<Gm3.нп) в ТС2", 71275);
            args.Define("148: Реакция НС 5 в ТС2", 71232);
            args.Define("149: Gm1.нп ТС2", 70769);
            args.Define("150: НС 6 (Gm4>Gm4.вп) в ТС2", 71276);
            args.Define("151: Реакция НС 6 в ТС2", 71233);
            args.Define("152: Gm2.вп ТС2", 70775);
            args.Define("153: НС 7 (Gm4<Gm4.нп) в ТС2", 71277);
            args.Define("154: Реакция НС 7 в ТС2", 71234);
            args.Define("155: Gm2.нп ТС2", 70773);
            args.Define("156: НС 8 (t3-t4<dtтс) в ТС2", 71278);
            args.Define("157: Реакция НС 8 в ТС2", 71235);
            args.Define("158: НС 9 (Gm3>Gm3.вп) в ТС2", 71279);
            args.Define("159: Реакция НС 9 в ТС2", 71236);
            args.Define("160: Gm3.вп ТС2", 70779);
            args.Define("161: НС 10 (Gm3<Gm3.нп) в ТС2", 71280);
            args.Define("162: Реакция НС 10 в ТС2", 71237);
            args.Define("163: Gm3.нп ТС2", 70777);
            args.Define("164: НС 11 (Gm4>Gm4.вп) в ТС2", 71281);
            args.Define("165: Реакция НС 11 в ТС2", 71238);
            args.Define("166: Gm4.вп ТС2", 70783);
            args.Define("167: НС 12 (Gm4<Gm4.нп) в ТС2", 71282);
            args.Define("168: Реакция НС 12 в ТС2", 71239);
            args.Define("169: Gm4.нп ТС2", 70781);
            // стр.13 ХВС    
            args.Define("170: Знач.tхв", 71047);
            // Several ids in the cold-water, refill, leak and balance pages, such as 71429 and
            // 71462, have value lists in OnDefineEquipTypeParamInfos.
            args.Define("171: tхв зима/лето", 71429);
            args.Define("172: tхв.з.д", 71430);
            args.Define("173: tхв.л.д", 71431);
            args.Define("174: НСХ", 71008);
            args.Define("175: Знач.Pхв", 71048);
            args.Define("176: Pхв.д", 71432);
            args.Define("177: Диап.Pхв", 71433);
            args.Define("178: Измерение Gv.хв", 71057);
            args.Define("179: Kp ХВ", 77570);
            args.Define("180: Gv.вн ХВ", 77569);
            args.Define("181: Gv.нн ХВ", 77568);
            args.Define("182: Gv.отс ХВ", 77567);
            args.Define("183: Част. режим ХВ", 279019);
            // стр.14 Конт.хв    
            args.Define("184: Подп. КП", 71462);
            args.Define("185: Энт.+Плот. КП", 71461);
            args.Define("186: Kp подп КП", 77566);
            args.Define("187: Gv.вн КП", 77565);
            args.Define("188: Gv.нн КП", 77564);
            args.Define("189: Gv.отс КП", 77563);
            args.Define("190: Режим КП", 279015);
            // стр.15 Утечки 1    
            args.Define("191: Утечки ТС1", 71463);
            args.Define("192: Алг.утечек ТС1", 77576);
            args.Define("193: Gv.у.д ТС1", 77525);
            args.Define("194: Gm.у.д ТС1", 77523);
            args.Define("195: Eу.д ТС1", 77527);
            // стр.16 Утечки 2    
            args.Define("196: Утечки ТС2", 71464);
            args.Define("197: Алг.утечек ТС2", 77577);
            args.Define("198: Gv.у.д ТС2", 77526);
            args.Define("199: Gm.у.д ТС2", 77524);
            args.Define("200: Eу.д ТС2", 77528);
            // стр.17 Балансировка масс    
            args.Define("201: Баланc.масс TC1", 71339);
            args.Define("202: Действ. TC1", 71348);
            args.Define("203: Баланc.масс TC2", 71340);
            args.Define("204: Действ. TC2", 71349);
            // стр.18 ПР1
            args.Define("205: Kp ПР1", 70734);
            // The per-sensor pages repeat in the order ПР1..ПР4, ПТ1..ПТ4, ПД1..ПД4, with ids
            // rising by one per sensor, for example Kp 70734..70737.
            args.Define("206: Gv1.вн ПР1", 70784);
            args.Define("207: Gv1.нн ПР1", 70791);
            args.Define("208: Gv.отс ПР1", 70748);
            args.Define("209: Част. режим ПР1", 71058);
            args.Define("210: Gv.д ПР1", 70741);
            // стр.19 ПР2
            args.Define("211: Kp ПР2", 70735);
            args.Define("212: Gv2.вн ПР2", 70785);
            args.Define("213: Gv2.нн ПР2", 70792);
            args.Define("214: Gv.отс ПР2", 70749);
            args.Define("215: Част. режим ПР2", 71059);
            args.Define("216: Gv.д ПР2", 70742);
            // стр.20 ПР3
            args.Define("217: Kp ПР3", 70736);
            args.Define("218: Gv3.вн ПР3", 70786);
            args.Define("219: Gv3.нн ПР3", 70793);
            args.Define("220: Gv.отс ПР3", 70750);
            args.Define("221: Част. режим ПР3", 71060);
            args.Define("222: Gv.д ПР3", 70743);
            // стр.21 ПР4
            args.Define("223: Kp ПР4", 70737);
            args.Define("224: Gv4.вн ПР4", 70787);
            args.Define("225: Gv4.нн ПР4", 70794);
            args.Define("226: Gv.отс ПР4", 70751);
            args.Define("227: Част. режим ПР4", 71061);
            args.Define("228: Gv.д ПР4", 70744);
            // стр.22 ПТ1
            args.Define("229: НСХ ПТ1", 71004);
            args.Define("230: tд ПТ1", 71413);
            // стр.23 ПТ2
            args.Define("231: НСХ ПТ2", 71005);
            args.Define("232: tд ПТ2", 71414);
            // стр.24 ПТ3
            args.Define("233: НСХ ПТ3", 71006);
            args.Define("234: tд ПТ3", 71415);
            // стр.25 ПТ4
            args.Define("235: НСХ ПТ4", 71007);
            args.Define("236: tд ПТ4", 71416);
            // стр.26 ПД1
            args.Define("237: Канал P ПД1", 70988);
            args.Define("238: Диап.P ПД1", 71423);
            args.Define("239: Pд ПД1", 71419);
            // стр.27 ПД2
            args.Define("240: Канал P ПД2", 70989);
            args.Define("241: Диап.P ПД2", 71424);
            args.Define("242: Pд ПД2", 71420);
            // стр.28 ПД3
            args.Define("243: Канал P ПД3", 70990);
            args.Define("244: Диап.P ПД3", 71425);
            args.Define("245: Pд ПД3", 71421);
            // стр.29 ПД4
            args.Define("246: Канал P ПД4", 70991);
            args.Define("247: Диап.P ПД4", 71426);
            args.Define("248: Pд ПД4", 71422);
            // стр.31 Зоны нечувствительности ПР1-4, 
            args.Define("249: Gv.д.л ПР1", 279062);
            args.Define("250: Gv.д.л ПР2", 279063);
            args.Define("251: Gv.д.л ПР3", 279064);
            args.Define("252: Gv.д.л ПР4", 279065);
            // стр.32 ПТ1-ПТ4
            args.Define("253: tд.л ПТ1", 279040);
            args.Define("254: tд.л ПТ2", 279041);
            args.Define("255: tд.л ПТ3", 279042);
            args.Define("256: tд.л ПТ4", 279043);
            // стр.33 ПД1
            args.Define("257: Pд.л ПД1", 279044);
            args.Define("258: Pд.л ПД2", 279045);
            args.Define("259: Pд.л ПД3", 279046);
            args.Define("260: Pд.л ПД4", 279047);
            // стр.34 Тнс при Gv<=Gv.отс => Gm=0 для ПР1-4         
            args.Define("261: Тнс ПР1 при Gv<=Gv.отс", 279036);
            // These four ids share the two-label list defined for 279036, 279145, 279146 and
            // 279147.
            args.Define("262: Тнс ПР2 при Gv<=Gv.отс", 279145);
            args.Define("263: Тнс ПР3 при Gv<=Gv.отс", 279146);
            args.Define("264: Тнс ПР4 при Gv<=Gv.отс", 279147);
            // стр.414 прочее
            args.Define("265: Qтс", 70528);
        }
    }
}
