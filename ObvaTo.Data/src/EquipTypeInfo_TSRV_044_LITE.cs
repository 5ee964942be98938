/*
 * Describes one Modbus heat-metering device type to the data layer: which registers exist, and how
 * its live values, archive records, status bits and settings are named and decoded. The
 * constructor builds the whole model in one pass. It sets up the register maps and settings first,
 * then the measure parameters grouped into five heat systems and six flow channels, then the event
 * groups bound to status words, and last the archive tables. The overrides work against that
 * model. OnDefineTable looks parameters up by name to lay out archive records byte by byte,
 * OnGetEquipEvents gives text to status bits per event group, and OnDefineEquipTypeParamInfos and
 * OnDefineEquipDatabaseParams turn raw register values into readable text. Settings pass through
 * DefineEquipSettings, OnProcessEquipSettingResponses and OnCheckEquipSettings, which share the
 * setting names as keys, and OnGetVersionGroup decides which firmware versions are accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования ТСРВ-044 LITE.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_044_LITE
        : EquipTypeInfoGallezaModbus
    {
        #region Constructors: EquipTypeInfo_TSRV_044_LITE
        /// <summary>
        /// The base call passes GallezaModbus as the category. All configuration below goes through
        /// Define and Set calls on the base class, and later steps read back what earlier steps
        /// registered, through MeasureParams and Tables.
        /// </summary>
        public EquipTypeInfo_TSRV_044_LITE(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // The constructor fills the whole model once: registers, parameters, systems,
            // channels, event groups and archive tables. The later steps look parameters up by
            // name in MeasureParams, so each name must be defined before it is used.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usb, ConnectionTypeCaseEnum.AsAlone);
            // Protocol numbers are keys, not positions: only 0 (RTU) and 2 (TCP) are defined, and
            // there is no entry for 1.
            this.DefineProtocol(0, "Modbus RTU");
            this.DefineProtocol(2, "Modbus TCP");
            this.AllowProtocolMerge = true;
            // Responses are split to fit this buffer size; the archive records of 215, 242 and 457
            // bytes below are larger than it.
            this.DataBufferSize = 250;

            #region Группа 4 (непоследовательные регистры)
            //Группа 4:
            Dictionary<int, int[]> group4 = new Dictionary<int, int[]>();
            // Register addresses in table 4 that are not contiguous, kept in a separate list so
            // they can be read one by one.
            group4.Add(4, new int[] {
                33320,
                33324,
                33328,
                33332,
                33336,
                33348,
                33380,
                33384,
                33388,
                33392,
                33396,
                33408,
                33538,
                33542,
                33546,
                33550,
                33554,
                33582,
                33586,
                33590,
                33594,
                33598,
            });
            // Only table 4 gets a list. The 22 addresses form runs with a step of 4 (33320..33336,
            // 33380..33396, 33538..33554, 33582..33598) plus the single addresses 33348 and 33408.
            // For example, 33408 lies between the table 4 gaps that end at 33407 and start at
            // 33412.
            this.Group4Registers = new ReadOnlyDictionary<int, int[]>(group4);
            #region NotExistsRegisters
            // Address ranges, per register table, that the device does not implement; both ends of
            // a range are included. A request is kept out of these gaps.
            Dictionary<int, Range<int>[]> NotExistRegisters = new Dictionary<int, Range<int>[]>();
            // Both ends of a range count, so (6, 8) removes 6, 7 and 8 and leaves 4, 5 and 9
            // readable. The wide spans 657-16383, 16546-32767 and 33088-49151 leave four separate
            // blocks of real registers, beginning at 0, 16384, 32768 and 49152.
            NotExistRegisters.Add(3, new Range<int>[] {
                new Range<int>(3, 3),
                new Range<int>(6, 8),
                new Range<int>(10, 11),
                new Range<int>(15, 15),
                new Range<int>(18, 20),
                new Range<int>(22, 37),
                new Range<int>(39, 39),
                new Range<int>(41, 41),
                new Range<int>(44, 49),
                new Range<int>(54, 61),
                new Range<int>(66, 73),
                new Range<int>(78, 85),
                new Range<int>(90, 133),
                new Range<int>(135, 141),
                new Range<int>(146, 153),
                new Range<int>(158, 165),
                new Range<int>(170, 177),
                new Range<int>(182, 189),
                new Range<int>(194, 213),
                new Range<int>(218, 225),
                new Range<int>(227, 227),
                new Range<int>(229, 243),
                new Range<int>(248, 259),
                new Range<int>(264, 265),
                new Range<int>(267, 278),
                new Range<int>(280, 295),
                new Range<int>(300, 301),
                new Range<int>(303, 313),
                new Range<int>(318, 319),
                new Range<int>(321, 331),
                new Range<int>(336, 337),
                new Range<int>(339, 349),
                new Range<int>(354, 367),
                new Range<int>(372, 385),
                new Range<int>(390, 391),
                new Range<int>(393, 403),
                new Range<int>(408, 409),
                new Range<int>(411, 421),
                new Range<int>(426, 427),
                new Range<int>(429, 475),
                new Range<int>(480, 481),
                new Range<int>(483, 508),
                new Range<int>(510, 515),
                new Range<int>(521, 527),
                new Range<int>(530, 533),
                new Range<int>(536, 536),
                new Range<int>(538, 545),
                new Range<int>(551, 557),
                new Range<int>(560, 566),
                new Range<int>(569, 575),
                new Range<int>(584, 599),
                new Range<int>(602, 607),
                new Range<int>(610, 614),
                new Range<int>(616, 621),
                new Range<int>(625, 625),
                new Range<int>(627, 628),
                new Range<int>(630, 630),
                new Range<int>(633, 634),
                new Range<int>(637, 640),
                new Range<int>(644, 644),
                new Range<int>(657, 16383),
                new Range<int>(16386, 16406),
                new Range<int>(16408, 16409),
                new Range<int>(16426, 16431),
                new Range<int>(16435, 16435),
                new Range<int>(16437, 16439),
                new Range<int>(16442, 16443),
                new Range<int>(16446, 16447),
                new Range<int>(16452, 16459),
                new Range<int>(16464, 16471),
                new Range<int>(16476, 16477),
                new Range<int>(16479, 16480),
                new Range<int>(16485, 16486),
                new Range<int>(16488, 16501),
                new Range<int>(16503, 16504),
                new Range<int>(16506, 16507),
                new Range<int>(16512, 16513),
                new Range<int>(16515, 16525),
                new Range<int>(16529, 16534),
                new Range<int>(16537, 16543),
                new Range<int>(16546, 32767),
                new Range<int>(32770, 32771),
                new Range<int>(32776, 32779),
                new Range<int>(32784, 32789),
                new Range<int>(32792, 32797),
                new Range<int>(32806, 32821),
                new Range<int>(32830, 32845),
                new Range<int>(32854, 32869),
                new Range<int>(32878, 32893),
                new Range<int>(32902, 32917),
                new Range<int>(32926, 32941),
                new Range<int>(32950, 32953),
                new Range<int>(32956, 32977),
                new Range<int>(32986, 32989),
                new Range<int>(32992, 33013),
                new Range<int>(33022, 33025),
                new Range<int>(33028, 33049),
                new Range<int>(33058, 33061),
                new Range<int>(33064, 33085),
                new Range<int>(33088, 49151),
                new Range<int>(49160, 49175),
                new Range<int>(49184, 49187),
                new Range<int>(49196, 49211),
                new Range<int>(49220, 49223),
                new Range<int>(49220, 49223),
                new Range<int>(49232, 49247),
                new Range<int>(49256, 49259),
                new Range<int>(49268, 49271),
                new Range<int>(49280, 49283),
                new Range<int>(49292, 49295),
                new Range<int>(49304, 49319),
                new Range<int>(49328, 49343),
                new Range<int>(49352, 49355),
                new Range<int>(49358, 49359),
                new Range<int>(49368, 49383),
                new Range<int>(49392, 49407),
                new Range<int>(49416, 49431),
                new Range<int>(49440, 49455),
                new Range<int>(49464, 49479),
                new Range<int>(49488, 49503),
                new Range<int>(49512, 49527),
                new Range<int>(49536, 49551),
                new Range<int>(49560, 49575),
                new Range<int>(49584, 49599),
                new Range<int>(49602, 49605),
                new Range<int>(49608, 49609),
                new Range<int>(49612, 49615),
                new Range<int>(49618, 49621),
                new Range<int>(49630, 49645),
                new Range<int>(49654, 49669),
                new Range<int>(49678, 49681),
                new Range<int>(49684, 49705),
                new Range<int>(49714, 49717),
                new Range<int>(49720, 49741),
                new Range<int>(49750, 49753),
                new Range<int>(49756, 49777),
                new Range<int>(49786, 49789),
                new Range<int>(49792, 49813),
                new Range<int>(49822, 49825),
                new Range<int>(49828, 49849),
                new Range<int>(49858, 49861),
                new Range<int>(49864, 49885),
                new Range<int>(49890, 49893),
                new Range<int>(49896, 49909),
                new Range<int>(49914, 49917),
                new Range<int>(49920, 49933),
                new Range<int>(49938, 49941),
                new Range<int>(49944, 49957),
                new Range<int>(49962, 49965),
                new Range<int>(49968, 49981),
                new Range<int>(49986, 49993),
            });
            // The same kind of gap list for register table 4; it must stay consistent with
            // Group4Registers above, whose addresses fall outside these ranges.
            NotExistRegisters.Add(4, new Range<int>[] {
                new Range<int>(  3,  3),
                new Range<int>(5,12),
                new Range<int>(14,26),
                new Range<int>(44,50),
                new Range<int>( 55, 55),
                new Range<int>(57, 60),
                new Range<int>(65,72),
                new Range<int>(77,84),
                new Range<int>( 86, 86),
                new Range<int>( 88,  88),
                new Range<int>(  94, 101),
                new Range<int>(103,106),
                new Range<int>( 111, 118),
                new Range<int>( 123, 130),
                new Range<int>( 132, 132),
                new Range<int>( 134, 134),
                new Range<int>( 136, 144),
                new Range<int>( 149, 156),
                new Range<int>( 159, 164),
                new Range<int>( 169, 176),
                new Range<int>( 178, 178),
                new Range<int>( 180, 182),
                new Range<int>( 187, 194),
                new Range<int>( 196, 197),
                new Range<int>( 203, 204),
                new Range<int>( 206, 217),
                new Range<int>( 223, 224),
                new Range<int>( 226, 236),
                new Range<int>( 243, 244),
                new Range<int>( 246, 257),
                new Range<int>( 259, 259),
                new Range<int>( 265, 266),
                new Range<int>( 268, 278),
                new Range<int>( 282, 289),
                new Range<int>( 292, 295),
                new Range<int>( 306, 312),
                new Range<int>( 314, 314),
                new Range<int>( 320, 326),
                new Range<int>( 332, 16383),
                new Range<int>( 16392, 16394),
                new Range<int>( 16397, 16398),
                new Range<int>( 16400, 16404),
                new Range<int>( 16407, 16413),
                new Range<int>( 16416, 16423),
                new Range<int>( 16428, 16428),
                new Range<int>( 16432, 16432),
                new Range<int>( 16436, 16436),
                new Range<int>( 16440, 16444),
                new Range<int>( 16447, 16475),
                new Range<int>( 16480, 16481),
                new Range<int>( 16483, 16548),
                new Range<int>( 16553, 16555),
                new Range<int>( 16560, 16562),
                new Range<int>( 16567, 32767),
                new Range<int>( 32770, 32771),
                new Range<int>( 32784, 32785),
                new Range<int>( 32790, 32793),
                new Range<int>( 32848, 32921),
                new Range<int>( 32926, 32971),
                new Range<int>( 32984, 32987),
                new Range<int>( 33012, 33115),
                new Range<int>( 33124, 33283),
                new Range<int>( 33292, 33295),
                new Range<int>( 33298, 33301),
                new Range<int>( 33310, 33313),
                new Range<int>( 33316, 33319),
                new Range<int>( 33340, 33347),
                new Range<int>( 33352, 33379),
                new Range<int>( 33400, 33407),
                new Range<int>( 33412, 33439),
                new Range<int>( 33450, 33455),
                new Range<int>( 33466, 33471),
                new Range<int>( 33488, 33521),
                new Range<int>( 33532, 33537),
                new Range<int>( 33558, 33581),
                new Range<int>( 33602, 33631),
                new Range<int>( 33634, 33639),
                new Range<int>( 33648, 33665),
                new Range<int>( 33674, 33679),
                new Range<int>( 33686, 33691),
                new Range<int>( 33698, 33703),
                new Range<int>( 33710, 49163),
                new Range<int>( 49172, 49187),
                new Range<int>( 49196, 49211),
                new Range<int>( 49220, 49235),
                new Range<int>( 49238, 49241),
                new Range<int>( 49250, 49265),
                new Range<int>( 49274, 49289),
                new Range<int>( 49298, 49313),
                new Range<int>( 49316, 49319),
                new Range<int>( 49322, 49325),
                new Range<int>( 49334, 49349),
                new Range<int>( 49352, 49355),
                new Range<int>( 49364, 49379),
                new Range<int>( 49382, 49493),
                new Range<int>( 49502, 49505),
                new Range<int>( 49508, 49529),
                new Range<int>( 49540, 49543),
                new Range<int>( 49546, 49569),
                new Range<int>( 49580, 49583),
                new Range<int>( 49586, 49607),
                new Range<int>( 49620, 49623),
                new Range<int>( 49626, 49649),
                new Range<int>( 49660, 49673),
            });

            // The local dictionary has the same name as the property, and the this. prefix is what
            // makes the left side the property. Without it, the assignment would target the local
            // variable instead.
            this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(NotExistRegisters);
            #endregion
            #endregion

            // The settings are defined before the parameters, so the contract hour and day
            // registers exist both as settings and as measure parameters.
            DefineEquipSettings();

            // Six scheme system kinds are combined as flags. The channels below list their own
            // scheme channel types, which cover SO, GVS, Refill, HVS and STV but not SV.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region ИНТЕГРАТОРЫ
            //V1, V2(2.п), V2о, V3-V5
            int[] IntegratorVNumbers = new int[5] { 295626, 295629, 295635, 295638, 295641 };
            //M1, M2(2.п), M2о, M3-M5
            int[] IntegratorMNumbers = new int[5] { 295644, 295647, 295653, 295656, 295659 };
            //Tпуст1-Tпуст4 и Tсигн5
            int[] IntegratorTzeroAndTnumbers = new int[5] { 295620, 295621, 295622, 295623, 295624 };
            #endregion 

            #region АЦП
            //t1-t4
            int[] ADCtNumbers = new int[4] { 295731, 295732, 295733, 295734 };
            //P1-P4
            int[] ADCpNumbers = new int[4] { 295740, 295741, 295742, 295743 };
            #endregion 

            #region TS
            //Qтс1, Qтс2, Qп, Qут, Qсум
            int[] TsQ = new int[5] { 295694, 295697, 295849, 295700, 295703 };
            //Mтс1, Mтс2, Mп, Mут, Mсум
            int[] TsM = new int[5] { 295682, 295685, 295846, 295688, 295691 };
            //Tрабтс1, Tрабтс2, Tрабп, Tрабут, Tрабсум
            int[] TsTraboch = new int[5] { 295661, 295662, 295842, 295663, 295664 };
            //Tошдтс1, Tошдтс2, Tфп, Tфут, Tфсум
            int[] TsToshodat = new int[5] { 295665, 295666, 295843, 295667, 295668};
            //Tнс1тс1-Tнс4тс2
            int[,] TsNumbers = new int[2, 4] 
            {
                { 295669, 295670, 295671, 295672 },
                { 295673, 295674, 295675, 295676 },
            };
            #endregion 

            #region ПР
            //СостПР1-СостПР5
            int[] PRnumbers = new int[5] { 295412, 295413, 295414, 295415, 295416 };
            #endregion 

            #region ПТ
            //СостПТ1-СостПТ4
            int[] PTnumbers = new int[4] { 295417, 295418, 295419, 295420 };
            #endregion 

            #region ПД
            //СостПД1-СостПД4
            int[] PDnumbers = new int[4] { 295421, 295422, 295423, 295424 };
            #endregion

            // Time carries both DateTime and SetDateTime, so the one register 295227 is listed
            // both for reading the clock and for setting it.
            this.DefineMeasureParam(new MeasureParam("Time", 295227, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            this.DefineMeasureParam(new MeasureParam("ContractTime", 295139, CommonParamEnum.ContractTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 295140, CommonParamEnum.ContractDay));
            // Register 295546 (КС) also opens the database parameter list in
            // OnDefineEquipDatabaseParams. КС and КС2 both carry CrcSettings as their common
            // parameter, so only their names and registers tell them apart.
            this.DefineMeasureParam(new MeasureParam("КСПО", 295545, CommonParamEnum.CrcSoftware));
            this.DefineMeasureParam(new MeasureParam("КС", 295546, CommonParamEnum.CrcSettings));
            this.DefineMeasureParam(new MeasureParam("КС2", 295547, CommonParamEnum.CrcSettings));
            // Tэп, Tотс_пит, Tреж and Tперев are the first four counters of every second-group
            // archive record, at offsets 4, 8, 12 and 16, and of sub-record 1 in the third group.
            // OnDefineTable reaches them by these exact names.
            this.DefineMeasureParam(new MeasureParam("Tэп", 295792, CommonParamEnum.TimeIdlePowerLack));
            this.DefineMeasureParam(new MeasureParam("Tотс_пит", 295793, CommonParamEnum.TimeExternalPowerLack));
            this.DefineMeasureParam(new MeasureParam("Tреж", 295794, CommonParamEnum.TimeIdleWorkOutRegim));
            // Tперев gets no common parameter, unlike its three neighbours, so it is known only by
            // its name and register.
            this.DefineMeasureParam(new MeasureParam("Tперев", 295795));
            // tхв, Pхв and Pатм are plain parameters with no system or channel. The first archive
            // group and sub-record 0 of the third group read them at offsets 152, 166 and 168.
            this.DefineMeasureParam(new MeasureParam("tхв", 295735, CommonParamEnum.TemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam("Pхв", 295748, CommonParamEnum.PressureColdWater));
            this.DefineMeasureParam(new MeasureParam("Pатм", 295749, CommonParamEnum.PressureBarometric));
            // The remote values tхв.удал and Pхв.удал use registers separate from the measured
            // ones and carry SetData common parameters. No archive layout reads them.
            this.DefineMeasureParam(new MeasureParam("tхв.удал", 295308, CommonParamEnum.SetDataTemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam("Pхв.удал", 295351, CommonParamEnum.SetDataPressureColdWater));

            #region ТС
            // One variable is reused for all five systems. Each pass of the loop replaces it with
            // a new MeasureSystem, so the parameters defined in a pass belong to that pass's
            // system only.
            MeasureSystem ts = null;
            string[] TsTitles = new string[] {
                "ТС1",
                "ТС2",
                "ТС_подпитка",
                "ТС_утечка",
                "ТС_сумма",
            };
            // Systems 1-2 are heat systems with a full set of fault timers; 3 is make-up, 4 is
            // leak and 5 is the total, and these three get only heat, mass, operating time and
            // fault time. Array index i-1 follows this order, so TsQ and the other arrays must
            // keep it too.
            for (int i = 1; i <= 5; i++)
            {
                // System numbers run 1..5 and equal i, while the arrays are indexed from 0. For i
                // = 3 the title is TsTitles[2] and the registers are TsQ[2] = 295849 and TsM[2] =
                // 295846.
                ts = new MeasureSystem(i, TsTitles[i - 1]);
                // The system is registered before any parameter refers to it.
                this.DefineMeasureSystem(ts);

                // Names are built from i, so i = 2 gives Qтс2 on TsQ[1] = 295697 and Tнс4тс2 on
                // TsNumbers[1, 3] = 295676. The conditions below are separate ifs, but their
                // ranges do not overlap, so exactly one branch runs per pass.
                if (i <= 2)
                {
                    this.DefineMeasureParam(new MeasureParam(ts, "Qтс" + i.ToString(), TsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Mтс" + i.ToString(), TsM[i - 1], CommonParamGroupEnum.WeightConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tрабтс" + i.ToString(), TsTraboch[i - 1], CommonParamGroupEnum.TimeWork));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tошдтс" + i.ToString(), TsToshodat[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                    // Row i-1 of TsNumbers holds the four fault timers of system i, column by
                    // column Tнс1..Tнс4. For i = 1 these are 295669, 295670, 295671 and 295672.
                    this.DefineMeasureParam(new MeasureParam(ts, "Tнс1тс" + i.ToString(), TsNumbers[i - 1, 0], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tнс2тс" + i.ToString(), TsNumbers[i - 1, 1], CommonParamGroupEnum.TimeReverseMoreDirect));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tнс3тс" + i.ToString(), TsNumbers[i - 1, 2], CommonParamGroupEnum.TimeGMoreGmax));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tнс4тс" + i.ToString(), TsNumbers[i - 1, 3], CommonParamGroupEnum.TimeGLessGmin));

                    //штатные
                    this.DefineMeasureParam(new MeasureParam(ts, "Qтс" + i.ToString() + "_штат", CommonParamGroupEnum.ThermalEnergyConsumed));
                    // Like the Qтс..._штат parameter just above, this one has no register address.
                    // Its values come only from the second and third archive groups, at offset 148
                    // for ТС1 and 180 for ТС2.
                    this.DefineMeasureParam(new MeasureParam(ts, "Mтс" + i.ToString() + "_штат", CommonParamGroupEnum.WeightConsumed));
                }
                //Подпитка
                if (i == 3)
                {
                    // The third slot of each TS array holds the make-up registers, which are
                    // numbered apart from the rest (TsQ[2] = 295849 sits between 295697 and
                    // 295700). The arrays therefore follow system order, not register order.
                    this.DefineMeasureParam(new MeasureParam(ts, "Qп", TsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Mп", TsM[i - 1], CommonParamGroupEnum.WeightConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tрабп", TsTraboch[i - 1], CommonParamGroupEnum.TimeWork));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tфп", TsToshodat[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                }
                //Утечки
                if (i == 4)
                {
                    // For the leak system, i = 4 reads TsQ[3] = 295700 and TsTraboch[3] = 295663,
                    // back in register sequence after the make-up entries.
                    this.DefineMeasureParam(new MeasureParam(ts, "Qут", TsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Mут", TsM[i - 1], CommonParamGroupEnum.WeightConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tрабут", TsTraboch[i - 1], CommonParamGroupEnum.TimeWork));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tфут", TsToshodat[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                }
                // The total system takes the last entry of every array, for example TsQ[4] =
                // 295703 and TsToshodat[4] = 295668.
                if (i == 5)
                {
                    this.DefineMeasureParam(new MeasureParam(ts, "Qсум", TsQ[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Mсум", TsM[i - 1], CommonParamGroupEnum.WeightConsumed));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tрабсум", TsTraboch[i - 1], CommonParamGroupEnum.TimeWork));
                    this.DefineMeasureParam(new MeasureParam(ts, "Tфсум", TsToshodat[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                }

            }
            #endregion

            #region Channels
            // All six channels share this one group, which is registered before the first channel
            // is created from it.
            MeasureChannelGroup mg = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mg);
            MeasureChannel mc;

            // Channels 1-4 have volume, mass, empty-pipe time, temperature, pressure and three
            // status words. Channel 2 is named "_2п" so that it is not confused with the
            // reverse-flow channel 6.
            for (int i = 1; i <= 4; i++)
            {
                // Every channel, including 5 and 6, accepts the same eight scheme channel types.
                // The display name uses the plain number, so channel 2 is shown as Канал 2 even
                // though its parameters carry the _2п suffix.
                mc = new MeasureChannel(mg, i, string.Format("Канал {0}", i), 
                    SchemeChannelTypeEnum.SO_in, 
                    SchemeChannelTypeEnum.SO_out, 
                    SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, 
                    SchemeChannelTypeEnum.GVS_out, 
                    SchemeChannelTypeEnum.Refill, 
                    SchemeChannelTypeEnum.HVS,
                    SchemeChannelTypeEnum.STV
                    );
                // The channel is registered before its parameters, as with the heat systems.
                this.DefineMeasureChannel(mc);

                // For i = 2 the registers are IntegratorVNumbers[1] = 295629 and
                // IntegratorMNumbers[1] = 295647. The archive layouts look up V2_2п and M2_2п by
                // these names, so shortening them to V2 or M2 would break those lookups.
                if (i == 2)
                {
                    this.DefineMeasureParam(new MeasureParam(mc, "V2_2п", IntegratorVNumbers[i-1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, "M2_2п", IntegratorMNumbers[i-1], CommonParamEnum.Weight));
                }
                else
                {
                    // IntegratorVNumbers jumps from 295629 to 295635, and IntegratorMNumbers from
                    // 295647 to 295653. The skipped 295632 and 295650 belong to channel 6, so
                    // index i-1 still lines up with channels 1..5; for example, i = 3 gives V3 on
                    // 295635.
                    this.DefineMeasureParam(new MeasureParam(mc, "V" + i.ToString(), IntegratorVNumbers[i-1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, "M" + i.ToString(), IntegratorMNumbers[i-1], CommonParamEnum.Weight));
                }

                // The empty-pipe time gets no common parameter. Channel 5 uses the fifth slot of
                // the same array for its signal time instead.
                this.DefineMeasureParam(new MeasureParam(mc, "Tпуст" + i.ToString(), IntegratorTzeroAndTnumbers[i-1]));
                //АЦП
                this.DefineMeasureParam(new MeasureParam(mc, "t" + i.ToString(), ADCtNumbers[i-1], CommonParamEnum.Temperature));
                // ADCtNumbers and ADCpNumbers hold four entries each, which is why this loop stops
                // at 4 and channel 5 is built separately.
                this.DefineMeasureParam(new MeasureParam(mc, "P" + i.ToString(), ADCpNumbers[i-1], CommonParamEnum.Pressure));
                //СОСТОЯНИЯ
                //ПР
                this.DefineMeasureParam(new MeasureParam(mc, "СостПР" + i.ToString(), PRnumbers[i-1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                //ПТ
                this.DefineMeasureParam(new MeasureParam(mc, "СостПТ" + i.ToString(), PTnumbers[i-1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                //СостПД1-СостПД4
                this.DefineMeasureParam(new MeasureParam(mc, "СостПД" + i.ToString(), PDnumbers[i-1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                

            }
            #region 5 канал
            // Channel 5 has no temperature or pressure sensor; its time counter is a signal time
            // (Tсигн5), and it has only a flow status word.
            int ch = 5;
            // Channel 5 is built outside the loop because the four-entry arrays for t, P, ПТ and
            // ПД have no index 4; only the five-entry arrays are read for it.
            mc = new MeasureChannel(mg, ch, "Канал 5", 
                SchemeChannelTypeEnum.SO_in, 
                SchemeChannelTypeEnum.SO_out, 
                SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, 
                SchemeChannelTypeEnum.GVS_out, 
                SchemeChannelTypeEnum.Refill, 
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV
                );
            this.DefineMeasureChannel(mc);
            
            // ch - 1 = 4 picks the last entries of the integrator arrays: V5 on 295641 and M5 on
            // 295659.
            this.DefineMeasureParam(new MeasureParam(mc, "V" + ch.ToString(), IntegratorVNumbers[ch-1], CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(mc, "M" + ch.ToString(), IntegratorMNumbers[ch-1], CommonParamEnum.Weight));
            // Tсигн5 reads IntegratorTzeroAndTnumbers[4] = 295624. The first and third archive
            // groups look it up by this name at offset 132.
            this.DefineMeasureParam(new MeasureParam(mc, "Tсигн" + ch.ToString(), IntegratorTzeroAndTnumbers[ch-1]));
            // PRnumbers is the only status array with a fifth entry (295416). This matches the
            // five СостПР event groups defined further down.
            this.DefineMeasureParam(new MeasureParam(mc, "СостПР" + ch.ToString(), PRnumbers[ch-1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            #endregion
            #region 6 канал
            // ch is reused for the second channel built outside the loop. Its number 6 follows
            // channel 5, even though its display name refers to channel 2.
            ch = 6;
            // Channel 6 is the reverse flow of channel 2 and takes its registers directly, not
            // from the integrator arrays.
            mc = new MeasureChannel(mg, ch, "Канал 2-", 
                SchemeChannelTypeEnum.SO_in, 
                SchemeChannelTypeEnum.SO_out, 
                SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, 
                SchemeChannelTypeEnum.GVS_out, 
                SchemeChannelTypeEnum.Refill, 
                SchemeChannelTypeEnum.HVS,
                SchemeChannelTypeEnum.STV
                );
            this.DefineMeasureChannel(mc);
            // 295632 and 295650 are exactly the values skipped in IntegratorVNumbers and
            // IntegratorMNumbers.
            this.DefineMeasureParam(new MeasureParam(mc, "V2о", 295632, CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(mc, "M2о", 295650, CommonParamEnum.Weight));
            #endregion
            #endregion

            //состояние теплоносителя
            this.DefineMeasureParam(new MeasureParam("СостЭнтальп", 295425, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //Состояние тепловычислителя
            this.DefineMeasureParam(new MeasureParam("СостТС", 295426, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // СостТСинт has no register address; it is filled only from the archive tables, where
            // it is an event pair.
            this.DefineMeasureParam(new MeasureParam("СостТСинт", CommonParamEnum.StatusWord));
            //НС
            this.DefineMeasureParam(new MeasureParam("НС", 295428, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            //НСчасов
            this.DefineMeasureParam(new MeasureParam("НСчасов", 295433, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // The memory status word and its flash and FRAM words each get their own event group
            // below. OnGetEquipEvents gives the flash and FRAM groups one shared bit list.
            this.DefineMeasureParam(new MeasureParam("НСпамяти", 295550, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam("НСпамятиflash", 295551, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam("НСпамятиFRAM", 295552, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            this.DefineMeasureParam(new MeasureParam("НСвнеш", 295557, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Each event group is bound to a status word by name, so every name here must already
            // be defined as a measure parameter above, or the lookup in MeasureParams fails.
            DefineEquipEventGroup(MeasureParams["СостЭнтальп"], new EquipEventGroup("СостЭнтальп", BitNumberStyleEnum.BitNumber));
            // The group name matches both the parameter name and a branch in OnGetEquipEvents.
            // Renaming one of the three without the others leaves the group without bit texts.
            DefineEquipEventGroup(MeasureParams["СостТС"], new EquipEventGroup("СостТС", BitNumberStyleEnum.BitNumber));
            // СостТСинт has no register, yet it still gets an event group; its bits reach the
            // group through the archive event pairs in OnDefineTable.
            DefineEquipEventGroup(MeasureParams["СостТСинт"], new EquipEventGroup("СостТСинт", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСчасов"], new EquipEventGroup("НСчасов", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамяти"], new EquipEventGroup("НСпамяти", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамятиflash"], new EquipEventGroup("НСпамятиflash", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамятиFRAM"], new EquipEventGroup("НСпамятиFRAM", BitNumberStyleEnum.BitNumber));

            DefineEquipEventGroup(MeasureParams["НСвнеш"], new EquipEventGroup("НСвнеш", BitNumberStyleEnum.BitNumber));

            // Five flow status groups but only four temperature and four pressure groups, matching
            // channel 5, which has no t or P sensor.
            for (int i = 1; i <= 5; i++)
            {
                // Pass 5 defines only СостПР5, while passes 1..4 also add СостПТi and СостПДi. The
                // loop thus yields 13 groups in all.
                DefineEquipEventGroup(MeasureParams["СостПР" + i.ToString()], new EquipEventGroup("СостПР" + i.ToString(), BitNumberStyleEnum.BitNumber));

                if (i <= 4)
                {
                    DefineEquipEventGroup(MeasureParams["СостПТ" + i.ToString()], new EquipEventGroup("СостПТ" + i.ToString(), BitNumberStyleEnum.BitNumber));
                    DefineEquipEventGroup(MeasureParams["СостПД" + i.ToString()], new EquipEventGroup("СостПД" + i.ToString(), BitNumberStyleEnum.BitNumber));
                }
            }

            #region Tables 
            // Day and month tables are linked to the hour table of the same group, so their layout
            // is taken from it. The record size (215, 242, 457) must cover the last field defined
            // in OnDefineTable.
            this.DefineTable(new TableInfo(295797, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 215));
            // Tables[295797] is read right after the hour table is defined, so the hour table must
            // come first. The day and month tables keep the same 215-byte record and differ only
            // in archive type and capacity (2400, 1461, 144).
            this.DefineTable(new TableInfo(295799, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 215), Tables[295797]);
            this.DefineTable(new TableInfo(295801, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 215), Tables[295797]);

            // The second group repeats the pattern with a 242-byte record and parent 295798. Its
            // IDs interleave with the first group's (295797, 295798, 295799, ...), so a table's
            // group is set by the case labels in OnDefineTable, not by ID order.
            this.DefineTable(new TableInfo(295798, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 242));
            this.DefineTable(new TableInfo(295800, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 242), Tables[295798]);
            this.DefineTable(new TableInfo(295802, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 242), Tables[295798]);

            // The event archive is keyed by index, not time, with 16-byte records.
            this.DefineTable(new TableInfo(295803, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000, 16));

            // The third group is flagged differently (true) and each record holds two sub-records:
            // archive number 0 with the channel layout and number 1 with the heat system layout.
            this.DefineTable(new TableInfo(295804, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 457));
            // The day and month tables of the third group use 295804 as their parent and keep the
            // hour table's true flag and 457-byte record size.
            this.DefineTable(new TableInfo(295805, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1461, 457), Tables[295804]);
            this.DefineTable(new TableInfo(295806, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144, 457), Tables[295804]);
            #endregion
        }

        /// <summary>
        /// Переименовывает параметр, для более наглядного отображения в программе "Мониторинг"
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        protected override string OnNormalizeMeasureParamName(string name)
        {
            switch (name)
            {
                // The device reports heat systems 3 and 4 with numeric suffixes; they are mapped
                // to the names the constructor gives the make-up and leak systems, so both sources
                // land on one parameter. Names not listed pass through unchanged.
                case "Qтс3":
                    return "Qп";
                case "Qтс4":
                    return "Qут";
                case "Mтс3":
                    return "Mп";
                case "Mтс4":
                    return "Mут";
                case "Tрабтс3":
                    return "Tрабп";
                case "Tрабтс4":
                    return "Tрабут";
                // The fault-time names change stem as well as suffix: Tошдтс3 becomes Tфп,
                // matching the constructor, where systems 3 and 4 use Tф while systems 1 and 2
                // keep Tошд.
                case "Tошдтс3":
                    return "Tфп";
                case "Tошдтс4":
                    return "Tфут";
                // A name already in its final form, such as Qп, falls through unchanged, so
                // applying this method twice gives the same result as applying it once.
                default:
                    return name;
            }
        }
        #endregion

        #region DefineEquipSettings
        /// <summary>
        /// Each DefineSettings call returns the new setting, which is why value lists and ReadOnly
        /// are set on the same line. The keys given here (Version, UnitCode1, CrcSoftware and so
        /// on) are the ones OnProcessEquipSettingResponses writes and OnCheckEquipSettings reads.
        /// </summary>
        private void DefineEquipSettings()
        {
            // Only firmware 67.00.10.xx is offered; OnGetVersionGroup accepts exactly that
            // major.minor.build triple.
            DefineSettings(new EquipSettingParam(295791, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("Galleza 67.00.10.00", "67.00.10.xx");
            // SerialNumber is not marked read-only and is not in the required list of
            // OnCheckEquipSettings.
            DefineSettings(new EquipSettingParam(295222, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // These two registers are also defined as the ContractTime and ContractDay measure
            // parameters in the constructor, so the same addresses are read both as settings and
            // as values.
            DefineSettings(new EquipSettingParam(295139, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            DefineSettings(new EquipSettingParam(295140, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
            // The three checksums and the module identifier are read-only: they are read for the
            // settings check and never written back.
            DefineSettings(new EquipSettingParam(295545, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(295546, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма отображаемых параметров базы")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(295547, EquipSettingParamPurposeEnum.All, null, "CrcSettings2", "Контрольная сумма установочных параметров")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(295589, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Идентификатор модуля")).ReadOnly = true;
        }

        #region OnGetVersionGroup
        /// <summary>
        /// Returns the version group index: 0 for the one supported firmware line and -1 for
        /// anything else. OnCheckEquipSettings turns -1 into the NoVersion flag. Text that yields
        /// the parts 67, 0, 10 maps to 0, while 67, 0, 11 maps to -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // GetVersionParts is asked for exactly three parts; a null result (unparsable text)
            // and any other triple both fall to -1.
            List<int> versionParts = GetVersionParts(version, 3, 3);
            // The null check comes first, and && stops at the first false term, so the list is
            // never indexed after a failed parse.
            if (versionParts != null && versionParts[0] == 67 && versionParts[1] == 0 && versionParts[2] == 10)
                return 0;

            return -1;
        }
        #endregion

        #region OnCheckEquipSettings
        /// <summary>
        /// Builds a flag set from three independent checks: version, presence of values, and
        /// contract hour and day ranges. The result stays Ok only when none of them adds a flag.
        /// checkReason is not consulted, so every reason gets the same checks.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var rc = EquipSettingsCheckResultEnum.Ok;

            // Flags are OR-ed together, so one call can report both a missing version and missing
            // settings.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                rc |= EquipSettingsCheckResultEnum.NoVersion;

            // All six settings must have been read; one missing response is enough to flag
            // NoSettings.
            if (equipSettings["UnitCode1"] == null
                 || equipSettings["UnitCode2"] == null
                 || equipSettings["CrcSoftware"] == null
                 || equipSettings["CrcSettings"] == null
                 || equipSettings["CrcSettings2"] == null
                 || equipSettings["ExtendedVersion"] == null
                 )
            {
                rc |= EquipSettingsCheckResultEnum.NoSettings;
            }

            //Проверяем контрактное время и день
            if (equipSettings[1] < 0 || equipSettings[1] > 23)
            {
                // The value at index 1 is checked as the contract hour: 0..23 passes, while 24 or
                // -1 adds NoSettings rather than a flag of its own.
                rc |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // The value at index 2 is checked as the contract day: 1..28 passes, so 0, 29, 30 and
            // 31 all add NoSettings.
            if (equipSettings[2] < 1 || equipSettings[2] > 28)
            {
                rc |= EquipSettingsCheckResultEnum.NoSettings;
            }
            // Several failing checks still give a single NoSettings bit, since OR-ing the same
            // flag again changes nothing. NoVersion and NoSettings can come back together.
            return rc;
        }
        #endregion

        #region OnProcessEquipSettingResponses
        /// <summary>
        /// Matches each response to a setting by its ParamId, which is the register given to
        /// DefineSettings. A ParamId not listed in the switch is parsed and then ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each response is parsed once, and only the first value is kept for every
                // setting.
                var responseData = ObvaTo.Data.ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 295791:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 295222:
                        // The serial number goes into TempData rather than the checked settings,
                        // so it takes no part in OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 295139:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0];
                        break;
                    case 295140:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0];
                        break;
                    case 295545:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                    case 295546:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                        break;
                    case 295547:
                        esProcessInfo.EquipSettingsInfo["CrcSettings2"] = responseData.Values[0];
                        break;
                    case 295589:
                        // The module identifier is converted to its text form before storing; the
                        // raw value is not kept.
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(responseData.Values[0], false);
                        break;
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Fills args.Fields for one table at a time, chosen by the table's ParamId; a table ID
        /// that matches no case gets no fields. Every MeasureParams lookup here relies on the names
        /// the constructor defined, including the _2п and _штат suffixes.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Byte offsets are within one archive record. Counters are stored as running totals
            // and turned into interval deltas, with the given value marking the counter wrap
            // point, so an offset here has to match the device record exactly.
            switch (args.Table.ParamId)
            {
                #region Архива часовой, периодический
                // The hour, day and month tables of the first group share one layout, so their IDs
                // fall through to the same case.
                case 295797:
                case 295799:
                case 295801:
                    // The time is a 4-byte unsigned value at offset 0 and is converted to
                    // DateTime.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    //база данных объемов
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), ZeroValue_1_000_000_000);
                    // Volumes are consecutive 8-byte doubles from offset 4: V1 at 4, V2_2п at 12,
                    // V2о at 20, and so on up to V5 at 44, ending at byte 51. V2о sits third,
                    // between channel 2 and channel 3, rather than in channel-number order.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), ZeroValue_1_000_000_000);
                    //База данных масс
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), ZeroValue_1_000_000_000);
                    // Masses start at 60, so bytes 52..59 after V5 are not read. Each mass sits at
                    // 60 + 8k in the same order as the volumes, ending with M5 at 100..107.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 92)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 100)), ZeroValue_1_000_000_000);
                    //база данных времени "пустой" трубы
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 116)), ZeroValue_UInt32);
                    // Empty-pipe times are 4-byte unsigned counters starting at 116 (bytes
                    // 108..115 are skipped), from Tпуст1 at 116 to Tпуст4 at 128. They pass
                    // ZeroValue_UInt32 instead of the value used for the double counters.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 120)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 124)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 128)), ZeroValue_UInt32);
                    // Tсигн5 takes the fifth 4-byte slot, 132..135, right after Tпуст4.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн5"], "Tсигн5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 132)), ZeroValue_UInt32);
                    //базы данных параметров от АЦП
                    for (int i = 1; i <= 4; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 140 + (i - 1) * 2)));
                    // The four t fields before this sit at 140, 142, 144 and 146 (140 + (i-1)*2).
                    // Bytes 148..151 are not read, and tхв follows at 152. Raw values are signed
                    // and divided by 100, so 2150 reads as 21.5 °C and -500 as -5 °C.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 152)));
                    // The P loop reads unsigned 2-byte values at 154 + (i-1)*2, so P4 is at 160.
                    // Like the temperatures, these are scaled by division and added as plain
                    // fields, not turned into deltas.
                    for (int i = 1; i <= 4; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 154 + (i - 1) * 2)));
                    // Pхв sits at 166, leaving bytes 162..165 between P4 and Pхв unread.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 166, 0)));
                    // Pатм follows at 168..169, just before the first status word at 170.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 168, 0)));
                    //параметры состояния
                    for (int i = 1; i <= 5; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i.ToString()], "СостПР" + i.ToString(), new TableFieldDataType(typeof(byte[]), 3), new RealDeviceDataType(typeof(byte[]), 3, 170 + (i - 1) * 3)));
                    // СостПР words are 3 bytes each at 170 + (i-1)*3, so СостПР5 is at 182..184.
                    // Bytes 185..187 are unread, and the 2-byte СостПТ words start at 188, with
                    // СостПТ4 at 194.
                    for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i.ToString()], "СостПТ" + i.ToString(), new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 188 + (i - 1) * 2)));
                    // СостПД words follow at 200 + (i-1)*2, leaving 196..199 unread; СостПД4 ends
                    // at 207.
                    for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i.ToString()], "СостПД" + i.ToString(), new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 200 + (i - 1) * 2)));
                    // The enthalpy status is a single byte at 212, after the unread bytes
                    // 208..211.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп", TableFieldDataType.Byte, new RealDeviceDataType(typeof(byte), 1, 212)));
                    // СостТСинт ends at byte 214, the last byte of the 215-byte record.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 213)));
                    break;
                #endregion
                #region Архив часовой группы 291, 292, 293 (тепловычислителей - 1, 2 и т. д.)
                // The hour, day and month tables of the second group share this layout of
                // heat-system counters.
                case 295798:
                case 295800:
                case 295802:
                    // The time field is the same 4-byte unsigned value at offset 0 as in the first
                    // group.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    // Tэп, Tотс_пит and Tреж are 4-byte unsigned counters at 4, 8 and 12.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 4)), ZeroValue_UInt32);//1,2,3 эл. питание
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 8)), ZeroValue_UInt32); //1,2,3 алгоритм
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 12)), ZeroValue_UInt32);//1,2,3 реж
                    // The clock-change counter is signed, unlike the other time counters, so it
                    // uses the Int32 wrap value.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(int), 4, 16)), ZeroValue_Int32);//1,2,3 летнее время
                    // Heat values are 8-byte doubles from offset 20: Qтс1 at 20, Qтс2 at 28, Qп at
                    // 36, Qут at 44 and Qсум at 52. This is the same order as the TS arrays in the
                    // constructor.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qп"], "Qп", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qут"], "Qут", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qсум"], "Qсум", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 52)), ZeroValue_1_000_000_000);
                    // Masses follow directly at 60 + 8k, from Mтс1 at 60 to Mсум at 92, in the
                    // same system order.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп"], "Mп", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mут"], "Mут", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mсум"], "Mсум", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 92)), ZeroValue_1_000_000_000);
                    // Operating times are 4-byte counters from offset 100, from Tрабтс1 at 100 to
                    // Tрабсум at 116.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 100)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 104)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабп"], "Tрабп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 108)), ZeroValue_UInt32);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабут"], "Tрабут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 112)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабсум"], "Tрабсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 116)), ZeroValue_UInt32);
                    // Fault times continue at 120 + 4k: Tошдтс1 and Tошдтс2, then the make-up,
                    // leak and total times Tфп, Tфут and Tфсум at 128, 132 and 136.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 120)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 124)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфп"], "Tфп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 128)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфут"], "Tфут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 132)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфсум"], "Tфсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 136)), ZeroValue_UInt32);
                    // штатные
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 140)), ZeroValue_1_000_000_000);
                    // The ТС1 block (140..171) and the ТС2 block (172..203) share one shape: two
                    // 8-byte doubles, then four 4-byte fault timers. Every ТС2 offset is therefore
                    // the ТС1 offset plus 32; for example, Tнс4тс1 is at 168 and Tнс4тс2 at 200.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 148)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 156)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 160)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 164)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 168)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 172)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 180)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 188)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 192)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 196)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 200)), ZeroValue_UInt32);

                   
                    // Offsets 204..235 are not read; СостТС (4 bytes) and СостТСинт (2 bytes) end
                    // at 241, the last byte of the 242-byte record.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТС"], "СостТС", new TableFieldDataType(typeof(byte[]), 4), new RealDeviceDataType(typeof(byte[]), 4, 236)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(byte[]), 2), new RealDeviceDataType(typeof(byte[]), 2, 240)));
                    break;
                #endregion
                #region Архив событий
                // The event archive record holds a time, a parameter identifier and two 4-byte
                // values. Its fields carry no measure parameter, so none of them is tied to a
                // channel or system.
                case 295803:
                    // Index has no device data type: it is the record's place in the archive, not
                    // a value read from the record.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    // The record time is read at offset 0, as in the other archives.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(uint), 4, 0)));
                    // Offsets 4-5 are skipped; the parameter id is at 6, followed by the new and
                    // the old value as 4 raw bytes each, shown as text.
                    args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(ushort)), TableFieldDataType.None, new RealDeviceDataType(typeof(ushort), 2, 6)));
                    args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(byte[]), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(byte[]), 4, 12)));
                    break;
                #endregion
                #region Третья группа архивов
                // The hour, day and month tables of the third group share one layout made of two
                // sub-records.
                case 295804:
                case 295805:
                case 295806:

                    // The last argument of ConstructWithArchiveNumber picks the sub-record: 0 here
                    // uses the channel layout of the first group.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 0)));
                    //База данных объемов за время, пока тепловычислитель в состоянии СБОЙ (группа 1, 2 и т. д.)
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 4, 0)), ZeroValue_1_000_000_000);
                    // Sub-record 0 repeats the first group's offsets exactly: V at 4 + 8k, M at 60
                    // + 8k, Tпуст from 116, t from 140, P from 154 and the status words from 170.
                    // A change to one of the two layouts has to be made in both.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 12, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 0)), ZeroValue_1_000_000_000);
                    //База данных масс за соответствующее время
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 0)), ZeroValue_1_000_000_000);
                    // The masses of sub-record 0 keep the first group's offsets, 60 + 8k.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 92, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 100, 0)), ZeroValue_1_000_000_000);
                    //База данных времени "пустой" трубы за время, пока тепловычислитель в состоянии СБОЙ
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 116, 0)), ZeroValue_UInt32);
                    // The empty-pipe and signal times keep the offsets 116..135 of the first
                    // group.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 120, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 124, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 128, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн5"], "Tсигн5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 132, 0)), ZeroValue_UInt32);
                    // Temperatures again sit at 140 + (i-1)*2 and are divided by 100; only the
                    // archive number 0 is new.
                    for (int i = 1; i <= 4; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i.ToString()], "t" + i.ToString(), MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(short), 2, 140 + (i - 1) * 2, 0)));
                    // tхв is at 152, as in the first group.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(short), 2, 152, 0)));
                    // P1..P4 occupy 154..161, as before.
                    for (int i = 1; i <= 4; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i.ToString()], "P" + i.ToString(), MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 154 + (i - 1) * 2, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 166, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(ushort), 2, 168, 0)));

                    //параметры состояния
                    for (int i = 1; i <= 5; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i.ToString()], "СостПР" + i.ToString(), new TableFieldDataType(typeof(byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 3, 170 + (i - 1) * 3, 0)));
                    // The СостПТ words sit at 188 + (i-1)*2 inside sub-record 0.
                    for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i.ToString()], "СостПТ" + i.ToString(), new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 188 + (i - 1) * 2, 0)));
                    for (int i = 1; i <= 4; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i.ToString()], "СостПД" + i.ToString(), new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 200 + (i - 1) * 2, 0)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп", TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte), 1, 212, 0)));
                    // Sub-record 0 ends with СостТСинт at 213..214, the same last bytes as in the
                    // 215-byte first-group record.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 2, 213, 0)));
                    
                    //База данных значений тепловычислителей за время, пока тепловычислитель в состоянии СБОЙ. Группа 1, 2 и т. д. (все 3 группы).
                    args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 0, 1)));
                    // Offsets restart at 0 for sub-record 1, which follows the second group's
                    // layout. Its timestamp above is named Time_2, so it stays apart from the Time
                    // field of sub-record 0. No other field name is used in both sub-records.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 4, 1)), ZeroValue_UInt32);//1,2,3 эл. питание
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 8, 1)), ZeroValue_UInt32); //1,2,3 алгоритм
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 12, 1)), ZeroValue_UInt32);//1,2,3 реж
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(int), 4, 16, 1)), ZeroValue_Int32);//1,2,3 летнее время
                    // Heat values of sub-record 1 keep the second group's offsets, 20 + 8k, with
                    // archive number 1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qп"], "Qп", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qут"], "Qут", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qсум"], "Qсум", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 52, 1)), ZeroValue_1_000_000_000);
                    // Masses sit at 60 + 8k, as in the second group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mп"], "Mп", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mут"], "Mут", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mсум"], "Mсум", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 92, 1)), ZeroValue_1_000_000_000);
                    // Operating times start at 100, as before.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 100, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 104, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабп"], "Tрабп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 108, 1)), ZeroValue_UInt32);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабут"], "Tрабут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 112, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабсум"], "Tрабсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 116, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 120, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 124, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфп"], "Tфп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 128, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфут"], "Tфут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 132, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tфсум"], "Tфсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 136, 1)), ZeroValue_UInt32);
                    // штатные
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 140, 1)), ZeroValue_1_000_000_000);
                    // The _штат blocks keep offsets 140..203, with ТС2 again 32 bytes after ТС1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 148, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 156, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 160, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 164, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 168, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 172, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 180, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 188, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 192, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 196, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(uint), 4, 200, 1)), ZeroValue_UInt32);

                    // Unlike the second group, sub-record 1 reads only СостТС, not СостТСинт,
                    // which already comes from sub-record 0.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТС"], "СостТС", new TableFieldDataType(typeof(byte[]), 4), RealDeviceDataType.ConstructWithArchiveNumber(typeof(byte[]), 4, 236, 1)));
                    
                    break;
                #endregion
            }
        }

        /// <summary>
        /// Defines the bit texts for the one event group in args by matching its name. The chain is
        /// checked top to bottom and stops at the first match. Every group created in the
        /// constructor has a branch here; a name with no branch would receive no DefineEquipEvent
        /// calls.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Bit numbers follow the status words, with bit 0 the lowest; bits not listed have no
            // text. Only the service, set-up and power-loss bits are tied to common event
            // meanings.
            if (args.EquipEventGroup.Name == "СостТСинт")
            {
                // Bits 0..10 are defined without gaps. The archives read СостТСинт as 2 bytes, so
                // bits 11..15 exist in the data but have no text.
                args.DefineEquipEvent(0, "Сброс накопленных значений по команде");
                args.DefineEquipEvent(1, "Ошибка итоговых накопленных значений при рестарте");
                args.DefineEquipEvent(2, "Ошибка накопленных значений для архивных интервалов при рестарте");
                args.DefineEquipEvent(3, "Ошибка параметров при рестарте");
                // The Сервис and Настройка bits carry the same common meaning, so either one marks
                // the device as out of work mode.
                args.DefineEquipEvent(4, "Режим Сервис").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(5, "Режим Настройка").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(6, "Перевод времени");
                // Only the power-loss bit is tied to the shutdown meaning; the restart error bits
                // 1..3 have text but no common meaning.
                args.DefineEquipEvent(7, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(8, "Пустая запись");
                args.DefineEquipEvent(9, "Летнее время");
                args.DefineEquipEvent(10, "Ошибка контрольной суммы архивной записи");
            }
            else if (args.EquipEventGroup.Name.Equals("СостПР1") || args.EquipEventGroup.Name.Equals("СостПР2") || args.EquipEventGroup.Name.Equals("СостПР3") || args.EquipEventGroup.Name.Equals("СостПР4"))
            {
                // Bit numbers here reach 20, which fits in the 3-byte СостПР archive field. Bit 0
                // (empty pipe) appears only for channels 1..4, the channels that have empty-pipe
                // time counters.
                args.DefineEquipEvent(0, "Пустая труба");
                args.DefineEquipEvent(5, "G > Gвм");
                args.DefineEquipEvent(13, "G < Gнм");
                args.DefineEquipEvent(15, "Gm ошибка вычисления");
                args.DefineEquipEvent(16, "Gv ошибка измерения");
                args.DefineEquipEvent(17, "Gv ошибка вычисления");
                args.DefineEquipEvent(18, "ПР отсутствует");
                args.DefineEquipEvent(19, "Превышение частоты");
                args.DefineEquipEvent(20, "Предупреждение о сроке поверки");
            }
            else if (args.EquipEventGroup.Name.Equals("СостПР5"))
            {
                // СостПР5 has no empty-pipe bit 0 and adds bit 12 for a present signal, matching
                // channel 5's signal time Tсигн5. Its other bits repeat those of СостПР1..4.
                args.DefineEquipEvent(5, "G > Gвм");
                args.DefineEquipEvent(12, "Есть сигнал");
                args.DefineEquipEvent(13, "G < Gнм");
                args.DefineEquipEvent(15, "Gm ошибка вычисления");
                args.DefineEquipEvent(16, "Gv ошибка измерения");
                args.DefineEquipEvent(17, "Gv ошибка вычисления");
                args.DefineEquipEvent(18, "ПР отсутствует");
                args.DefineEquipEvent(19, "Превышение частоты");
                args.DefineEquipEvent(20, "Предупреждение о сроке поверки");
            }
            else if (args.EquipEventGroup.Name.StartsWith("СостПТ"))
            {
                // StartsWith covers СостПТ1..СостПТ4 in one branch, and bits 0..12 fit in the
                // 2-byte archive field.
                args.DefineEquipEvent(0, "Сбой АЦП");
                args.DefineEquipEvent(1, "Разрыв контура тока");
                args.DefineEquipEvent(2, "Короткое замыкание");
                args.DefineEquipEvent(3, "t < tнм");
                args.DefineEquipEvent(4, "t > tвм");
                args.DefineEquipEvent(8, "Ошибка измерения");
                args.DefineEquipEvent(9, "Ошибка вычисления");
                args.DefineEquipEvent(10, "t < tну");
                args.DefineEquipEvent(11, "t > tву");
                args.DefineEquipEvent(12, "Предупреждение о сроке поверки");
            }
            else if (args.EquipEventGroup.Name.StartsWith("СостПД"))
            {
                // The pressure groups share one list through StartsWith; bits 0, 3, 6 and 7 have
                // no text.
                args.DefineEquipEvent(1, "P < Pнм");
                args.DefineEquipEvent(2, "P > Pвм");
                args.DefineEquipEvent(4, "Ошибка АЦП");
                args.DefineEquipEvent(5, "Нет внешнего электропитания");
                args.DefineEquipEvent(8, "Ошибка измерения");
                args.DefineEquipEvent(9, "Ошибка вычисления");
                args.DefineEquipEvent(10, "P < Pну");
                args.DefineEquipEvent(11, "P > Pву");
                args.DefineEquipEvent(12, "Предупреждение о сроке поверки");
            }
            else if (args.EquipEventGroup.Name == "СостЭнтальп")
            {
                // Five bits cover the enthalpy and density calculations for h1..h4 and hхв, and
                // they fit in the one-byte archive field.
                args.DefineEquipEvent(0, "h1,ρ1: ошибка вычисления");
                args.DefineEquipEvent(1, "h2,ρ2: ошибка вычисления");
                args.DefineEquipEvent(2, "h3,ρ3: ошибка вычисления");
                args.DefineEquipEvent(3, "h4,ρ4: ошибка вычисления");
                args.DefineEquipEvent(4, "hхв,ρхв: ошибка вычисления");
            }
            else if (args.EquipEventGroup.Name == "СостТС")
            {
                // СостТС is read as 4 bytes in the archives, so bits up to 24 are reachable; bits
                // 13..16, 21 and 22 have no text.
                args.DefineEquipEvent(0, "ТС1 ошибка датчиков");
                args.DefineEquipEvent(1, "ТС2 ошибка датчиков");
                args.DefineEquipEvent(2, "ТС подпитка функциональный отказ");
                args.DefineEquipEvent(3, "ТС утечка функциональный отказ");
                args.DefineEquipEvent(4, "ТС сумма функциональный отказ");
                args.DefineEquipEvent(5, "ТС1 НС1");
                args.DefineEquipEvent(6, "ТС1 НС2");
                args.DefineEquipEvent(7, "ТС1 НС3");
                args.DefineEquipEvent(8, "ТС1 НС4");
                args.DefineEquipEvent(9, "ТС2 НС1");
                args.DefineEquipEvent(10, "ТС2 НС2");
                args.DefineEquipEvent(11, "ТС2 НС3");
                args.DefineEquipEvent(12, "ТС2 НС4");
                args.DefineEquipEvent(17, "ТС1 используется зимний сезон");
                args.DefineEquipEvent(18, "ТС1 используется летний сезон");
                args.DefineEquipEvent(19, "ТС2 используется зимний сезон");
                args.DefineEquipEvent(20, "ТС2 используется летний сезон");
                args.DefineEquipEvent(23, "ТС утечка используется зимний сезон");
                args.DefineEquipEvent(24, "ТС утечка используется летний сезон");
            }
            else if (args.EquipEventGroup.Name == "НС")
            {
                // НС defines bits 0..6 only.
                args.DefineEquipEvent(0, "Сбой и сброс итоговых накопленных значений (при установке режима Работа)");
                args.DefineEquipEvent(1, "Сбой и сброс накопленных значений для архивов (при установке режима Работа)");
                args.DefineEquipEvent(2, "Сбой параметров (при рестарте, при восстановлении параметров после инициализации для поверки)");
                args.DefineEquipEvent(3, "Сбой АЦП");
                args.DefineEquipEvent(4, "Сбой таймера");
                args.DefineEquipEvent(5, "Сбой микросхемы часов");
                args.DefineEquipEvent(6, "Сбой времени при рестарте");
            }
            else if (args.EquipEventGroup.Name == "НСчасов")
            {
                // Bits 7..10 carry the same text, so an event from any of them reads the same;
                // bits 0..3 have no text.
                args.DefineEquipEvent(4, "Ошибка значений компонентов времени");
                args.DefineEquipEvent(5, "Время меньше архивного");
                args.DefineEquipEvent(6, "Ошибка значения года");
                args.DefineEquipEvent(7, "Ошибка регистров");
                args.DefineEquipEvent(8, "Ошибка регистров");
                args.DefineEquipEvent(9, "Ошибка регистров");
                args.DefineEquipEvent(10, "Ошибка регистров");
            }
            else if (args.EquipEventGroup.Name == "НСпамяти")
            {
                // НСпамяти uses bits 0..3 for read and write errors of two memory chips. The
                // separate flash and FRAM words share the next branch.
                args.DefineEquipEvent(0, "Ошибка чтения A1.DD1 (flash)");
                args.DefineEquipEvent(1, "Ошибка записи A1.DD1 (flash)");
                args.DefineEquipEvent(2, "Ошибка чтения A1.DD2 (FRAM)");
                args.DefineEquipEvent(3, "Ошибка записи A1.DD2 (FRAM)");
            }
            else if (args.EquipEventGroup.Name == "НСпамятиflash" || args.EquipEventGroup.Name == "НСпамятиFRAM")
            {
                args.DefineEquipEvent(0, "Ошибка обмена");
                args.DefineEquipEvent(1, "Ошибка идентификации");
                args.DefineEquipEvent(2, "Ошибка очистки");
                args.DefineEquipEvent(3, "Ошибка записи");
            }
            else if (args.EquipEventGroup.Name == "НСвнеш")
            {
                args.DefineEquipEvent(0, "Ошибка чтения информации о модуле");
                args.DefineEquipEvent(1, "Ошибка чтения параметров");
                args.DefineEquipEvent(2, "Ошибка записи параметров");
            }
        }

        /// <summary>
        /// Attaches a value list or a formatter to each setting register; a formatter decodes the
        /// raw number passed in as a string. One formatter may call another through args, so the
        /// order of the Define calls matters wherever a lambda reads args[...].
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // EquipTypeParamInfoEx.DefineValues maps list positions to texts starting at 0, so
            // position 0 is the first text; the tuple overloads below give explicit, possibly
            // negative or gapped, codes instead.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295001, 295007 }), "1200 бит/с", "2400 бит/с", "4800 бит/с", "9600 бит/с", "19200 бит/с", "38400 бит/с", "57600 бит/с", "115200 бит/с");
            // Each array groups registers that share one list. In these first four calls the
            // second register is the first plus 6 (295001/295007, 295003/295009 and so on), and
            // both get the same texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295003, 295009 }), "прямое", "модемное");
            // With a single text, only raw 0 is named; any other value has no text.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295004, 295010 }), "нет автоответа");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{295005,295011}), "запись разрешена", "запись запрещена");
            // A single register is defined directly through args.Define(id), while a group of
            // registers goes through the EquipTypeParamInfoEx helpers with an int array.
            args.Define(295013).DefineValues("отключён", "включён");
            args.Define(295014).DefineValues("не используются", "сезон по дате", "сезон по G2 (при ошибке измерения Gv2: по дате)", "сезон по G2 и дате");
            args.Define(295831).DefineValues("удалённая установки дат в режиме Работа запрещена", "удалённая установки дат в режиме Работа разрешена");
            // -1 means the channel is switched off and 0 means no sensor, with the agreed value
            // used; only codes 1..6 select a sensor type.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295015, 295016, 295017, 295018 }),
                (-1, "канал t отключён"),
                (0, "ПТ не используется, t=t.дог"),
                (1, "Pt100/0,00385"),
                (2, "100П/0,00391"),
                (3, "Pt500/0,00385"),
                (4, "500П/0,00391"),
                (5, "Pt1000/0,00385"),
                (6, "1000П/0,00391"));
            // Registers 295019..295022 appear in the database list as 't1 ош.изм'..'t4 ош.изм'.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295019, 295020, 295021, 295022 }), "t=0, стоп расч.", "t=t.дог");
            // Thirteen registers share the same two texts. Among them, 295023..295026 and
            // 295044..295047 are the t and P seasons in the database list, and 295101..295105 are
            // the Gv seasons.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295023, 295024, 295025, 295026, 295044, 295045, 295046, 295047, 295101, 295102, 295103, 295104, 295105 }), "не используются", "используются");
            // Eleven texts cover positions 0..10, so raw 6 shows 'Mтс1' and raw 10 shows 'Mсум'.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295027, 295028, 295029, 295030, 295048, 295049, 295050, 295051 }), "T", "M1", "M2", "M3", "M4", "M5", "Mтс1", "Mтс2", "Mп", "Mут", "Mсум");

            // Codes -1..6 select the cold-water temperature source; the same register appears as
            // '82: tхв знач.' in the database list.
            args.Define(295031).DefineValues(
                (-1, "канал tхв отключён"),
                (0, "договорное"),
                (1, "удалённое"),
                (2, "договорное сезонное"),
                (3, "t1"),
                (4, "t2"),
                (5, "t3"),
                (6, "t4")
                );
            // The same -1/0 convention as for the t channels applies, with codes 1..3 choosing a
            // current signal range.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{295032,295033,295034,295035}), 
                (-1, "канал P отключён"),
                (0, "ПД не используется, P=P.дог"),
                (1, "токовый сигнал 0 .. 5 мА"),
                (2, "токовый сигнал 0 .. 20 мА"),
                (3, "токовый сигнал 4 .. 20 мА")
                );
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295036,295037,295038,295039}), "абсолютное", "избыточное (к атмосферному)");
            // Registers 295040..295043 appear in the database list as 'P1 ош.изм'..'P4 ош.изм'.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295040,295041,295042,295043}), "P=0, стоп расч.", "P=P.дог");
            
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295052, 295053, 295054, 295055 }), "работа", "ошибка");
            args.Define(295056).DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4");
            args.Define(295057).DefineValues(
                (-1,"канал Pатм отключён"),
                (0,"договорное"),
                (1, "удалённое"));
            // The four registers 295058..295061 differ only in the t number in their texts. In
            // each, position 0 stops the calculation and positions 1..5 pair that t with P1..P4 or
            // Pхв.
            args.Define(295058).DefineValues("0, стоп расч.", "по t1, P1", "по t1, P2", "по t1, P3", "по t1, P4", "по t1, Pхв");
            args.Define(295059).DefineValues("0, стоп расч.", "по t2, P1", "по t2, P2", "по t2, P3", "по t2, P4", "по t2, Pхв");
            args.Define(295060).DefineValues("0, стоп расч.", "по t3, P1", "по t3, P2", "по t3, P3", "по t3, P4", "по t3, Pхв");
            args.Define(295061).DefineValues("0, стоп расч.", "по t4, P1", "по t4, P2", "по t4, P3", "по t4, P4", "по t4, Pхв");

            // These four registers get codes -1..1 only.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295062,295063,295064,295065 }),
                (-1, "канал расхода/логический отключён"),
                (0, "не используется, Gv=Gv.дог"),
                (1, "импульсный сигнал ПР"));
            // 295066 takes the same first three codes plus four more, 2..5, which the registers
            // above do not have.
            args.Define(295066).DefineValues(
                (-1, "канал расхода/логический отключён"),
                (0, "не используется, Gv=Gv.дог"),
                (1, "импульсный сигнал ПР"),
                (2, "логический сигнал ПР"),
                (3, "сигнал отсутствия ПР"),
                (4, "сигнал пустой трубы ПР"),
                (5, "сигнал направления Gv2"));
            args.Define(295067).DefineValues("не используется", "используется");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295068, 295069, 295070, 295071, 295072 }), "низкий", "высокий");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295073, 295074, 295075, 295076, 295077 }), "отключена", "включена");
            // Registers 295078..295082 appear as 'Gv1 ош.изм'..'Gv5 ош.изм' in the database list.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295078, 295079, 295080, 295081, 295082 }), "Gv=0, стоп расч.", "Gv=Gv.дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295083, 295084, 295085, 295086 }), "Gv=0, стоп расч.", "Gv=0");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] {295087,295088,295089,295090}), "не учитывается в НС4", "учитывается в НС4");
            // 295091..295095 are the 'G<нм' entries of the database list and take four positions.
            // 295096..295100, the 'G>вм' entries on the next line, take three.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295091, 295092, 295093, 295094, 295095 }), "Gv=0, стоп расч.", "Gv=Gv.и", "Gv=Gv.нм", "Gv=Gv.дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295096, 295097, 295098, 295099, 295100 }), "Gv=0, стоп расч.", "Gv=Gv.и", "Gv=Gv.дог");
            // Codes run -1..4, and raw -1 shows the text '0' rather than a density name.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295106, 295107, 295108, 295109, 295110 }),
                (-1, "0"),
                (0, "плотность 1"),
                (1, "плотность 2"),
                (2, "плотность 3"),
                (3, "плотность 4"),
                (4, "плотность хв"));
            args.Define(295825).DefineValues("не используется", "Gv1", "Gv2", "Gv3", "Gv4", "Gv5");
            // Positions 0..4 of this list, together with the explicit codes 5 and 6 used for
            // 295834 and 295113 below, form one numbering of system kinds.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295111, 295112, 295114 }), "не задан", "СО", "ГВ", "ТС", "хв");
            // Only 0 and 5 are named for 295834; raw 1..4 have no text.
            args.Define(295834).DefineValues(
                (0, "не задан"),
                (5, "подпитка"));
            // Likewise, 295113 names only 0 and 6.
            args.Define(295113).DefineValues(
                (0, "не задан"),
                (6, "утечки")
                );
            // The sign encodes the pipe: negative numbers put the flow transducer on the return
            // pipe and positive ones on the supply pipe, and the absolute value is the transducer
            // number.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{295115, 295116}),
                (-4, "ПР4 на обратном трубопроводе"),
                (-3, "ПР3 на обратном трубопроводе"),
                (-2, "ПР2 на обратном трубопроводе"),
                (-1, "ПР1 на обратном трубопроводе"),
                (0, "нет"),
                (1, "ПР1 на подающем трубопроводе"),
                (2, "ПР2 на подающем трубопроводе"),
                (3, "ПР3 на подающем трубопроводе"),
                (4, "ПР4 на подающем трубопроводе"));
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{295117 ,295118,295119,295120}), "стоп (E,Gm=0)", "E,Gm=дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295121, 295122, 295123 }), "сезоны не используются", "сезоны используются");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295835, 295124 }), "сезоны не используются");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295125, 295126 }), "баланс масс отключён", "стандартное условие: Gm.под < Gm.обр < Gm.под * Кпр", "полное условие: Gm.под / Кпр < Gm.обр < Gm.под * Кпр");
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295127, 295128 }), "Gm.обр = Gm.под", "Gm.под = Gm.обр", "Gm.под, Gm.обр = (Gm.под + Gm.обр)/2");
            // Eight registers, 295129..295136, share four positions. They appear in the database
            // list as the НС1..НС4 учёт settings of ТС1 and ТС2.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[]{295129, 295130, 295131, 295132, 295133, 295134, 295135, 295136}), "отключён", "включён", "включён зимой", "включён летом");
            //295137
            args.Define(295137).DefineFunc((string value) =>
            {
                // Only the low five bits are decoded: bits 0-2 hold an enthalpy number stored as
                // zero-based (raw 0 shows as h1, raw 7 as h8), and bits 3-4 choose one of four
                // formula modes. Example: 0x1A = 0b11010 gives nr = (2)+1 = 3 and mode 3, so the
                // text is "Мут*h3". byte.Parse throws on a value outside 0..255 or on non-numeric
                // text.
                byte v = byte.Parse(value);

                int nr = (v & 0x07) + 1;

                int modeN = ((v >> 3) & 0x03);
                switch (modeN)
                {
                    case 0: return "0";
                    // Mode 1 ignores nr, so raw 0x08 and raw 0x0F both give 'Мут*hхв'.
                    case 1: return string.Format("Мут*hхв");
                    // Mode 2 uses nr; for example, raw 0x10 gives 'Мут*(h1-hхв)'.
                    case 2: return string.Format("Мут*(h{0}-hхв)", nr);
                    case 3: return string.Format("Мут*h{0}", nr);
                }
                // Every two-bit mode is handled above, so this return is reached only if the
                // switch is extended with fewer cases.
                return value;
            });
            args.Define(295138).DefineValues("не используется", "используется");
            // The three pressure-unit registers share their first three units, and 295144 and
            // 295145 each add a different fourth unit at position 3.
            args.Define(295143).DefineValues("МПа", "кгс/см2", "бар");
            args.Define(295144).DefineValues("МПа", "кгс/см2", "бар", "м вод.ст.");
            args.Define(295145).DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
            args.Define(295146).DefineValues("МДж/т", "Мкал/т");
            args.Define(295147).DefineValues("имп/л", "имп/м3");
            args.Define(295148).DefineValues("м3/ч", "л/мин");
            args.Define(295149).DefineValues("т/ч", "кг/мин");
            // The power units for 295150 and the energy units for 295151 are listed in the same
            // order, so one position picks matching units in both.
            args.Define(295150).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
            args.Define(295151).DefineValues("Гкал", "ГДж", "МВт*ч");
            args.Define(295826).DefineValues("не отображается", "отображается");

            // 295152 uses the same three mode texts as 295427 further down.
            args.Define(295152).DefineValues("Работа", "Сервис", "Настройка");
            // Ten registers, 295153..295162, share 'нет операции' at 0 and 'запуск' at 1.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295153, 295154, 295155, 295156, 295157, 295158, 295159, 295160, 295161, 295162 }), "нет операции", "запуск");
            // The codes are not contiguous (1-3, then 9-11), so they are listed as explicit pairs;
            // a plain list would number them 0..5.
            args.Define(295163).DefineValues(
                (1, "Выход"),
                (2, "Вверх"),
                (3, "Вход"),
                (9, "Влево"),
                (10, "Вниз"),
                (11, "Вправо"));
            // Scheme codes jump from 11 to 22 and from 25 to 31; the 31-33 entries combine a
            // winter scheme with a summer one.
            args.Define(295164).DefineValues(
                (0, "Пользовательская"),
                (1, "A1"),
                (2, "A2"),
                (3, "A3"),
                (4, "A4"),
                (5, "A5"),
                (6, "A6"),
                (7, "A7"),
                (8, "A8"),
                (9, "A9"),
                (10, "A10"),
                (11, "A11"),
                (22, "B1"),
                (23, "B2"),
                (24, "B3"),
                (25, "B4"),
                (31, "A9.з + B2.л"),
                (32, "A10.з + B4.л"),
                (33, "A11.з + B1.л"));
            args.Define(295830).DefineValues(
                (0, "нет"),
                (1, "Пользовательская"),
                (2, "Стандартная"));
            // The database list shows 295196..295199 as ПТ1..ПТ4, 295200..295203 as ПД1..ПД4 and
            // 295204..295208 as ПР1..ПР5, all decoded by this formatter.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 295196, 295197, 295198, 295199, 295200, 295201, 295202, 295203, 295204, 295205, 295206, 295207, 295208 }), (string strValue) =>
            {
                // The low byte is the pipeline place and the high byte is the heat system number.
                // Example: 0x0102 gives "СО.обр в ТС1". A byte value not listed here leaves that
                // half empty, so the text can start or end with a lone space.
                ushort v = ushort.Parse(strValue);

                // A low byte of 0..8 names the place. For example, raw 7 gives 'подпитка ТС не
                // задана', since its high byte is 0.
                int lowbyte = (v & 0xff);
                string paramName = "";
                switch (lowbyte)
                {
                    case 0: paramName = "не задано"; break;
                    case 1: paramName = "СО.под"; break;
                    case 2: paramName = "СО.обр"; break;
                    case 3: paramName = "ГВ.под"; break;
                    case 4: paramName = "ГВ.цирк"; break;
                    case 5: paramName = "ТС.под"; break;
                    case 6: paramName = "ТС.обр"; break;
                    case 7: paramName = "подпитка"; break;
                    case 8: paramName = "хв"; break;
                }

                // The high byte is named only for 0..2. Raw 0x0203 gives 'ГВ.под в ТС2', while
                // 0x0303 gives 'ГВ.под ' with a trailing space.
                int hignbyte = ((v >> 8) & 0xff);
                string nTS = "";
                switch (hignbyte)
                {
                    case 0: nTS = "ТС не задана"; break;
                    case 1: nTS = "в ТС1"; break;
                    case 2: nTS = "в ТС2"; break;
                }

                strValue = paramName + " " + nTS;

                return strValue;
            });

            // Five registers, 295820..295824, use this formatter.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[]{295820,295821,295822,295823,295824}), (string strValue) =>
            {
                // The low byte picks the flowmeter model and the high byte picks the pulse
                // frequency scaling. Example: 0x0203 gives "ЭР440/20 500 Гц при 0,5 Gv.max".
                // Values not listed leave that part blank.
                ushort v = ushort.Parse(strValue);

                // Codes 1..13 name the ЭР440 sizes and 14..26 the ЭР470 sizes in the same order,
                // so code n+13 has the same size as code n; for example, 14 gives ЭР470/10.
                int paramId = (v & 0xff);

                string paramName = "";
                switch (paramId)
                {
                    case 0: paramName = "Пользов."; break;
                    case 1: paramName = "ЭР440/10"; break;
                    case 2: paramName = "ЭР440/15"; break;
                    case 3: paramName = "ЭР440/20"; break;
                    case 4: paramName = "ЭР440/25"; break;
                    case 5: paramName = "ЭР440/32"; break;
                    case 6: paramName = "ЭР440/40"; break;
                    case 7: paramName = "ЭР440/50"; break;
                    case 8: paramName = "ЭР440/65"; break;
                    case 9: paramName = "ЭР440/80"; break;
                    case 10: paramName = "ЭР440/100"; break;
                    case 11: paramName = "ЭР440/150"; break;
                    case 12: paramName = "ЭР440/200"; break;
                    case 13: paramName = "ЭР440/300"; break;
                    case 14: paramName = "ЭР470/10"; break;
                    case 15: paramName = "ЭР470/15"; break;
                    case 16: paramName = "ЭР470/20"; break;
                    case 17: paramName = "ЭР470/25"; break;
                    case 18: paramName = "ЭР470/32"; break;
                    case 19: paramName = "ЭР470/40"; break;
                    case 20: paramName = "ЭР470/50"; break;
                    case 21: paramName = "ЭР470/65"; break;
                    case 22: paramName = "ЭР470/80"; break;
                    case 23: paramName = "ЭР470/100"; break;
                    case 24: paramName = "ЭР470/150"; break;
                    case 25: paramName = "ЭР470/200"; break;
                    case 26: paramName = "ЭР470/300"; break;
                }
                // Only 0..3 are named in the high byte, so raw 0x0400 gives 'Пользов. ' with an
                // empty frequency part.
                int setting_8 = ((v >> 8) & 0xff);


                string refr = "";
                switch (setting_8)
                {
                    case 0: refr = "100 Гц при 0,5 Gv.max"; break;
                    case 1: refr = "100 Гц при Gv.max"; break;
                    case 2: refr = "500 Гц при 0,5 Gv.max"; break;
                    case 3: refr = "500 Гц при Gv.max"; break;
                }

                strValue = paramName + " " + refr;

                return strValue;
            });

            // Raw 5 sets bits 0 and 2 and gives 'для ПР1, ПР3'. Raw 16 sets only bit 4, which is
            // not checked, and gives 'не используется'.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[]{295209, 295210}), (string value) => 
            {
                // Bits 0-3 mark which flow transducers ПР1-ПР4 the setting applies to; higher bits
                // are ignored. With no bit set the text is "не используется".
                byte v = byte.Parse(value);
                List<string> Prs = new List<string>();
                if(SystemMessageHelper.HasBit(v, 0))
                    Prs.Add("ПР1");
                if(SystemMessageHelper.HasBit(v, 1))
                    Prs.Add("ПР2");
                if(SystemMessageHelper.HasBit(v, 2))
                    Prs.Add("ПР3");
                if(SystemMessageHelper.HasBit(v, 3))
                    Prs.Add("ПР4");

                if (Prs.Count > 0)
                    return "для " + string.Join(", ", Prs);

                return "не используется";
            });

            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[]{295216, 295217}), (string value)=>{
                // Layout of the 16-bit word: bits 0-2 the algorithm, bits 3-5 and 6-8 two mass
                // source numbers, bits 9-11 and 12-14 two enthalpy or density source numbers (each
                // stored zero-based, so +1), bit 15 the sign between the two terms (0 gives '-', 1
                // gives '+'). Example: 0x8223 gives alg 3, n1 5, n2 1, n3 2, n4 1, and the text
                // "M5*(h2-h1)".
                ushort v = ushort.Parse(value);
                /*Алгоритм ТС*/
                int alg = v & 0x0007;
                /*Номер исходного значения M1, M2, M3, M4, M5, Mт1, Mт2, Mп, Mут*/
                int n1 = ((v >> 3) & 0x0007) + 1;
                int n2 = ((v >> 6) & 0x0007) + 1;
                /*Номер исходного значения плотности или энтальпии*/
                int n3 = ((v >> 9) & 0x0007) + 1;
                int n4 = ((v >> 12) & 0x0007) + 1;
                /*Направление расхода*/
                char k = (((v >> 15) & 0x0001) == 0) ? '-' : '+';

                // Raw 0x8446 has alg 6, n1 1, n2 2, n3 3 and bit 15 set, and gives '(M1+M2)*h3'.
                switch (alg)
                {
                    case 0: return "ТС отключена";
                    case 1:
                        // In algorithm 1 an enthalpy source number of 4 is shown as the cold-water
                        // enthalpy hхв, not h4; algorithm 2 has no such substitution.
                        if (n3 == 4)
                            return string.Format("M{0}*hхв", n1);
                        // n3 runs 1..8, so algorithm 1 can show h5..h8 as well as hхв for n3 = 4.
                        // Raw 0x0001 has every source field at 0 and gives 'M1*h1'.
                        return string.Format("M{0}*h{1}", n1, n3);
                    case 2: return string.Format("M{0}*(h{1}-hхв)", n1, n3);
                    case 3: return string.Format("M{0}*(h{1}-h{2})", n1, n3, n4);
                    // Algorithm 4 is the first to use k and the second mass n2; raw 0x8224 gives
                    // 'M5*h2+M1*h1'.
                    case 4: return string.Format("M{0}*h{1}{2}M{3}*h{4}", n1, n3, k, n2, n4);
                    case 5: return string.Format("M{0}*(h{1}-hхв){2}M{3}*(h{4}-hхв)", n1, n3, k, n2, n4);
                    // Algorithms 6 and 7 leave out n4, so bits 12..14 have no effect on their
                    // text.
                    case 6: return string.Format("(M{0}{1}M{2})*h{3}", n1, k, n2, n3);
                    case 7: return string.Format("(M{0}{1}M{2})*(h{3}-hхв)", n1, k, n2, n3);
                    // Any raw value whose algorithm is outside 0..7 cannot occur after the
                    // three-bit mask, so in practice the fallback only guards future edits.
                    default: return value;
                }
            });

            // Register 295836 appears as '45: Qп' in the database list.
            args.Define(295836).DefineFunc((string value) =>
            {
                // Same bit layout as the formatter for 295216/295217, but only one mass term and
                // one enthalpy term are decoded, so only algorithms 0-2 get text and any other
                // algorithm shows the raw number.
                ushort v = ushort.Parse(value);
                /*Алгоритм ТС*/
                int alg = v & 0x0007;
                /*Номер исходного значения M1, M2, M3, M4, M5, Mт1, Mт2, Mп, Mут*/
                int n1 = ((v >> 3) & 0x0007) + 1;
                /*Номер исходного значения плотности или энтальпии*/
                int n3 = ((v >> 9) & 0x0007) + 1;

                switch (alg)
                {
                    case 0: return "ТС отключена";
                    case 1:
                        // As in the two-system formatter, n3 = 4 is shown as hхв.
                        if (n3 == 4)
                            return string.Format("M{0}*hхв", n1);
                        return string.Format("M{0}*h{1}", n1, n3);
                    case 2: return string.Format("M{0}*(h{1}-hхв)", n1, n3);
                    // Raw 0x0003 has algorithm 3 and comes back unchanged as '3'.
                    default: return value;
                }
            });

            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 295218, 295219 }), (string value) =>
           {
               // 65535 (all bits set) marks the summer formula as the same as the winter one; any
               // other value is rendered by the formatter registered for 295216. That formatter
               // must already be defined in args before this lambda runs, which the order of the
               // calls above keeps.
               return ushort.Parse(value) == 65535 ? "cовпадает с зимней" : args[295216].Func(value, null);
           });

            //295220 - тепловая энергия: потреблённая, переданная потребителю
            args.Define(295220).DefineFunc((string strValue) =>
            {
                // ushort.Parse throws for text outside 0..65535 or text that is not a number, so
                // only 16-bit values reach the bit checks.
                ushort v = ushort.Parse(strValue);

                string refr = "";
                // For each term the "+" bit in the low byte (bits 0-3) wins over the "-" bit eight
                // positions higher (bits 8-11); with both set only "+" is shown. Example: 0x0201
                // gives "+Qтс1-Qтс2". If no bit is set the text is "0".
                if (SystemMessageHelper.HasBit(v, 0))
                    refr += "+Qтс1";
                else if (SystemMessageHelper.HasBit(v, 8))
                    refr += "-Qтс1";

                if (SystemMessageHelper.HasBit(v, 1))
                    refr += "+Qтс2";
                else if (SystemMessageHelper.HasBit(v, 9))
                    refr += "-Qтс2";

                if (SystemMessageHelper.HasBit(v, 2))
                    refr += "+Qп";
                else if (SystemMessageHelper.HasBit(v, 10))
                    refr += "-Qп";

                if (SystemMessageHelper.HasBit(v, 3))
                    refr += "+Qут";
                else if (SystemMessageHelper.HasBit(v, 11))
                    refr += "-Qут";

                // Terms come out in the fixed order тс1, тс2, п, ут. Raw 0x0C00 sets bits 10 and
                // 11 and gives '-Qп-Qут'.
                if (refr == "")
                    refr = "0";
                return refr;
            });

            //295221 - масса теплоносителя: потреблённая, переданная потребителю
            args.Define(295221).DefineFunc((string strValue) =>
            {
                // Raw 0x0101 sets both bits for Mтс1, and only '+Mтс1' is shown.
                ushort v = ushort.Parse(strValue);

                string refr = "";
                // Same sign scheme as for 295220: bits 0-3 add a mass term, bits 8-11 subtract it,
                // and "+" wins when both bits are set.
                if (SystemMessageHelper.HasBit(v, 0))
                    refr += "+Mтс1";
                else if (SystemMessageHelper.HasBit(v, 8))
                    refr += "-Mтс1";

                if (SystemMessageHelper.HasBit(v, 1))
                    refr += "+Mтс2";
                else if (SystemMessageHelper.HasBit(v, 9))
                    refr += "-Mтс2";

                if (SystemMessageHelper.HasBit(v, 2))
                    refr += "+Mп";
                else if (SystemMessageHelper.HasBit(v, 10))
                    refr += "-Mп";

                if (SystemMessageHelper.HasBit(v, 3))
                    refr += "+Mут";
                else if (SystemMessageHelper.HasBit(v, 11))
                    refr += "-Mут";

                // With no bit set among 0..3 and 8..11 the text is '0'; bits 4..7 and 12..15 are
                // not checked.
                if (refr == "")
                    refr = "0";
                return refr;
            });

            //295272 - направление расхода на трубопроводах
            args.Define(295272).DefineFunc((string strValue) =>
            {
                // A 32-bit word: bits 0-8 add a mass term and bits 16-24 subtract the same term
                // (offset 16), and "+" wins when both are set. uint.Parse is used because the high
                // bits do not fit in 16 bits.
                uint v = uint.Parse(strValue);

                // Raw 0x00010002 sets bit 16 and bit 1. The checks run in term order, so the text
                // is '-M1+M2_2п'.
                string refr = "";
                if (SystemMessageHelper.HasBit(v, 0))
                    refr += "+M1";
                else if (SystemMessageHelper.HasBit(v, 16))
                    refr += "-M1";

                if (SystemMessageHelper.HasBit(v, 1))
                    refr += "+M2_2п";
                else if (SystemMessageHelper.HasBit(v, 17))
                    refr += "-M2_2п";

                if (SystemMessageHelper.HasBit(v, 2))
                    refr += "+M2о";
                else if (SystemMessageHelper.HasBit(v, 18))
                    refr += "-M2о";

                if (SystemMessageHelper.HasBit(v, 3))
                    refr += "+M3";
                else if (SystemMessageHelper.HasBit(v, 19))
                    refr += "-M3";

                if (SystemMessageHelper.HasBit(v, 4))
                    refr += "+M4";
                else if (SystemMessageHelper.HasBit(v, 20))
                    refr += "-M4";

                if (SystemMessageHelper.HasBit(v, 5))
                    refr += "+M5";
                else if (SystemMessageHelper.HasBit(v, 21))
                    refr += "-M5";

                if (SystemMessageHelper.HasBit(v, 6))
                    refr += "+Mтс1";
                else if (SystemMessageHelper.HasBit(v, 22))
                    refr += "-Mтс1";

                if (SystemMessageHelper.HasBit(v, 7))
                    refr += "+Mтс2";
                else if (SystemMessageHelper.HasBit(v, 23))
                    refr += "-Mтс2";

                // Bits 9..15 and 25..31 are not checked. The nine terms use the measure parameter
                // names of the channels and systems, such as M2_2п and Mтс1.
                if (SystemMessageHelper.HasBit(v, 8))
                    refr += "+Mп";
                else if (SystemMessageHelper.HasBit(v, 24))
                    refr += "-Mп";

                if (refr == "")
                    refr = "0";
                return refr;
            });

            /*ID 295427
			0 – Работа
			1 – Сервис
			2 - Настройка*/
            args.Define(295427).DefineValues("Работа", "Сервис", "Настройка");
            // Same key codes as 295163 plus 0 for "no key pressed".
            args.Define(295431).DefineValues(
                (0, "отсутствует"),
                (1, "Выход"),
                (2, "Вверх"),
                (3, "Вход"),
                (9, "Влево"),
                (10, "Вниз"),
                (11, "Вправо"));
            // 295432 names -1, 0 and 1 only.
            args.Define(295432).DefineValues(
                (-1, "не определен"),
                (0, "отсутствует"),
                (1, "Ethernet"));
            args.Define(295796).DefineValues("не используется", "зимний", "летний");

            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295450, 295451, 295452, 295454 }), "не используется либо зимний", "летний");
            // These status codes are sparse (0, 7, 14, 15); any other raw value has no text here.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295455, 295456, 295457, 295458, 295471, 295472, 295473, 295474 }),
                (0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                (7, "измерение в норме"),
                (14, "предупреждение для измерения: \"!\""),
                (15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // This register set adds codes 1 and 6 to the 0, 7, 14, 15 set above.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295499, 295500, 295501, 295502, 295503, 295504 }),
                (0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                (1, "логический сигнал (для канала расхода/логического 5 как логического)"),
                (6, "измеренное значение нулевое или не выше отсечки (для канала расхода)"),
                (7, "измерение в норме"),
                (14, "предупреждение для измерения: \"!\""),
                (15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // Status codes for computed values start at 2; 0 and 1 are not listed for this
            // register set, unlike the similar sets that follow.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295459, 295460, 295461, 295462, 295463, 295464, 295475, 295476, 295477, 295478, 295479, 295480, 295526, 295527, 295532, 295533, 295839, 295534, 295535, 295536 }),
                (2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                (3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                (4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                (5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                (6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                (7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                (8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                (9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                (10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                (11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                (14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                (15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295488, 295489, 295490, 295491, 295492, 295493 }),
                (0, "измерения отключены, вычисления отключены"),
                (2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                (3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                (4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                (5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                (6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                (7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                (8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                (9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                (10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                (11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                (14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                (15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // This set starts at 1, a logical signal, and has no text for 0.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295505, 295506, 295507, 295508, 295509, 295510, 295827, 295511, 295512, 295513, 295514, 295515, 295516, 295517, 295528, 295529, 295838, 295530, 295531 }),
                (1, "логический сигнал"),
                (2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                (3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                (4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                (5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                (6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                (7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                (8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                (9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                (10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                (11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                (13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                (14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                (15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // Twenty-one registers share 'значение недействительно' at 0 and 'значение
            // действительно' at 1.
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295466, 295467, 295468, 295469, 295470, 295482, 295483, 295484, 295485, 295486, 295487, 295494, 295495, 295496, 295497, 295498, 295541, 295542, 295841, 295543, 295544 }), "значение недействительно", "значение действительно");
            //295518, 295519, 295520, 295521, 295522, 295523
            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 295518, 295519, 295520, 295521, 295522, 295523 }), (string strValue) =>
            {
                // Bit 0 flags the volume flow and bit 1 the mass flow; a clear bit inserts "не"
                // before "действительно".
                byte v = byte.Parse(strValue);
                // Raw 1 gives a valid volume flow and an invalid mass flow. Because 'не' is joined
                // directly to 'действительно', the second half reads 'недействительно'.
                return string.Format("значение объемного преобразованного расхода {0}действительно; значение массового расхода {1}действительно"
                    , SystemMessageHelper.HasBit(v, 0) ? "" : "не"
                    , SystemMessageHelper.HasBit(v, 1) ? "" : "не");
            });
            EquipTypeParamInfoEx.DefineFunc(args.Define(new int[] { 295537, 295538, 295840, 295539, 295540 }), (string strValue) =>
            {
                // Only bit 1 (mass flow) is checked here; bit 0 is ignored for these registers.
                byte v = byte.Parse(strValue);
                // Raw 1 therefore shows the mass flow as 'недействительно', while raw 2 or 3 shows
                // it as 'действительно'.
                return string.Format("значение массового расхода {0}действительно"
                    , SystemMessageHelper.HasBit(v, 1) ? "" : "не");
            });
            EquipTypeParamInfoEx.DefineValues(args.Define(new int[] { 295524, 295525, 295837 }), "не используется либо зимний", "летний");
        }

        /// <summary>
        /// Many registers listed here also have a value list or formatter in
        /// OnDefineEquipTypeParamInfos, for example 295164 for the scheme and 295216 for the ТС1
        /// algorithm.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // Each entry pairs a numbered label with a register, and the number prefix sets the
            // display order. The label numbers have gaps, so they are not positions in this list.
            args.Define("КС", 295546);
            args.Define("1: Схема", 295164);
            args.Define("5: Использование сезонов", 295014);
            args.Define("8: ТС1 сезон", 295121);
            // Labels 9 and 10 are the ТС1 algorithm registers decoded by the bit formatters, and
            // labels 27 and 28 repeat the pair for ТС2 with 295217 and 295219.
            args.Define("9: Qтс1/Qтс1.з", 295216);
            args.Define("10: Qтс1.л", 295218); 
            args.Define("12: ТС1 ош.", 295117);
            // ТС1 and ТС2 take neighbouring registers, such as 295392 and 295393, and the leak
            // entries 67..70 take the registers two further on: 295395, 295399, 295403 and 295407.
            args.Define("13: Eтс1д/Eтс1д.з", 295392);
            args.Define("14: Eтс1д.л", 295396);
            args.Define("15: Gm.тс1д/Gm.тс1д.з", 295400);
            args.Define("16: Gm.тс1д.л", 295404);
            // Δtтс1 uses 295410 and Kпр.тс1 uses 295408, so the label order here does not follow
            // register order; ТС2 uses 295411 and 295409.
            args.Define("17: Δtтс1", 295410);
            args.Define("18: Kпр.тс1", 295408);
            args.Define("19: ТС1 НС1 учёт", 295129);
            args.Define("20: ТС1 НС2 учёт", 295130);
            args.Define("21: ТС1 НС3 учёт", 295131);
            args.Define("22: ТС1 НС4 учёт", 295132);
            args.Define("26: ТС2 сезон", 295122);
            args.Define("27: Qтс2/Qтс2.з", 295217);
            args.Define("28: Qтс2.л", 295219); 
            args.Define("30: ТС2 ош.", 295118);
            args.Define("31: Eтс2д/Eтс2д.з", 295393);
            args.Define("32: Eтс2д.л", 295397);
            args.Define("33: Gm.тс2д/Gm.тс2д.з", 295401);
            args.Define("34: Gm.тс2д.л", 295405);
            args.Define("35: Δtтс2", 295411);
            args.Define("36: Kпр.тс2", 295409);
            args.Define("37: ТС2 НС1 учёт", 295133);
            args.Define("38: ТС2 НС2 учёт", 295134);
            args.Define("39: ТС2 НС3 учёт", 295135);
            args.Define("40: ТС2 НС4 учёт", 295136);
            // Label 45 points at 295836, the single-system formatter, and no labels between 46 and
            // 61 appear.
            args.Define("45: Qп", 295836);
            args.Define("62: Утеч. сезон", 295123);
            // Labels 63 and 64 show the leak formulas through the 295137 enthalpy formatter and
            // the 295272 direction formatter.
            args.Define("63: Qут", 295137);
            args.Define("64: Mут", 295272);
            args.Define("66: Утеч. ош.", 295119);
            args.Define("67: Eут.д/Eут.д.з", 295395);
            args.Define("68: Eут.д.л", 295399);
            args.Define("69: Gm.ут.д/Gm.ут.д.з", 295403);
            args.Define("70: Gm.ут.д.л", 295407);
            args.Define("73: Сумма сезон", 295124);
            // Labels 74 and 75 use the sign formatters of 295220 and 295221.
            args.Define("74: Qсум", 295220);
            args.Define("75: Mсум", 295221);
            args.Define("82: tхв знач.", 295031);
            args.Define("83: tхв.д", 295305);
            args.Define("84: tхв.д.з", 295306);
            args.Define("85: tхв.д.л", 295307);
            // Each flow transducer block starts with its register decoded by the low/high byte
            // formatter (ПР1 on 295204). It is followed by the error reaction, coefficient,
            // season, limit and agreed-value registers.
            args.Define("88: ПР1", 295204);
            args.Define("91: Gv1 ош.изм", 295078);
            args.Define("92: ПР1 Kp", 295362);
            args.Define("93: Gv1 сезон", 295101);
            args.Define("95: Gv1вм", 295387);
            args.Define("96: G1>вм", 295096);
            args.Define("97: Gv1нм", 295382);
            args.Define("98: G1<нм", 295091);
            args.Define("99: Gv1д/Gv1д.з", 295367);
            args.Define("100: Gv1д.л", 295372);
            args.Define("102: ПР2", 295205);
            args.Define("105: Gv2 ош.изм", 295079);
            args.Define("106: ПР2 Kp", 295363);
            args.Define("107: Gv2 сезон", 295102);
            // Only ПР2 has the extra 'Gv2- использ.' entry on 295067.
            args.Define("108: Gv2- использ.", 295067);
            args.Define("110: Gv2вм", 295388);
            args.Define("111: G2>вм", 295097);
            args.Define("112: Gv2нм", 295383);
            args.Define("113: G2<нм", 295092);
            args.Define("114: Gv2д/Gv2д.з/Gv2+д.з", 295368);
            args.Define("115: Gv2д.л/Gv2-д.л", 295373);
            args.Define("117: ПР3", 295206);
            args.Define("120: Gv3 ош.изм", 295080);
            args.Define("121: ПР3 Kp", 295364);
            args.Define("122: Gv3 сезон", 295103);
            args.Define("124: Gv3вм", 295389);
            args.Define("125: G3>вм", 295098);
            args.Define("126: Gv3нм", 295384);
            args.Define("127: G3<нм", 295093);
            args.Define("128: Gv3д/Gv3д.з", 295369);
            args.Define("129: Gv3д.л", 295374);
            args.Define("131: ПР4", 295207);
            args.Define("134: Gv4 ош.изм", 295081);
            args.Define("135: ПР4 Kp", 295365);
            args.Define("136: Gv4 сезон", 295104);
            args.Define("138: Gv4вм", 295390);
            args.Define("139: G4>вм", 295099);
            args.Define("140: Gv4нм", 295385);
            args.Define("141: G4<нм", 295094);
            args.Define("142: Gv4д/Gv4д.з", 295370);
            args.Define("143: Gv4д.л", 295375);
            // ПР5 starts at label 174, after the ПР4 block ends at 143.
            args.Define("174: ПР5", 295208);
            args.Define("177: Gv5 ош.изм", 295082);
            args.Define("178: ПР5 Kp", 295366);
            args.Define("179: Gv5 сезон", 295105);
            args.Define("181: Gv5вм", 295391);
            args.Define("182: G5>вм", 295100);
            args.Define("183: Gv5нм", 295386);
            args.Define("184: G5<нм", 295095);
            args.Define("185: Gv5д/Gv5д.з", 295371);
            args.Define("186: Gv5д.л", 295376);
            // The temperature blocks at labels 225..247 step one register per channel; for
            // example, the t1 error register is 295019 and the t4 one is 295022.
            args.Define("225: ПТ1", 295196);
            args.Define("226: t1 ош.изм", 295019);
            args.Define("227: t1 сезон", 295023);
            args.Define("228: t1д/t1д.з", 295297);
            args.Define("229: t1д.л", 295301);
            args.Define("231: ПТ2", 295197);
            args.Define("232: t2 ош.изм", 295020);
            args.Define("233: t2 сезон", 295024);
            args.Define("234: t2д/t2д.з", 295298);
            args.Define("235: t2д.л", 295302);
            args.Define("237: ПТ3", 295198);
            args.Define("238: t3 ош.изм", 295021);
            args.Define("239: t3 сезон", 295025);
            args.Define("240: t3д/t3д.з", 295299);
            args.Define("241: t3д.л", 295303);
            args.Define("243: ПТ4", 295199);
            args.Define("244: t4 ош.изм", 295022);
            args.Define("245: t4 сезон", 295026);
            args.Define("246: t4д/t4д.з", 295300);
            args.Define("247: t4д.л", 295304);
            // The pressure blocks list the upper limit (295358..295361) before the lower limit
            // (295354..295357).
            args.Define("262: ПД1", 295200);
            args.Define("263: P1вм", 295358);
            args.Define("264: P1нм", 295354);
            args.Define("266: P1 ош.изм", 295040);
            args.Define("267: P1 сезон", 295044);
            args.Define("268: P1д/P1д.з", 295342);
            args.Define("269: P1д.л", 295346);
            args.Define("270: ПД2", 295201);
            args.Define("271: P2вм", 295359);
            args.Define("272: P2нм", 295355);
            args.Define("274: P2 ош.изм", 295041);
            args.Define("275: P2 сезон", 295045);
            args.Define("276: P2д/P2д.з", 295343);
            args.Define("277: P2д.л", 295347);
            args.Define("278: ПД3", 295202);
            args.Define("279: P3вм", 295360);
            args.Define("280: P3нм", 295356);
            args.Define("282: P3 ош.изм", 295042);
            args.Define("283: P3 сезон", 295046);
            args.Define("284: P3д/P3д.з", 295344);
            args.Define("285: P3д.л", 295348);
            args.Define("286: ПД4", 295203);
            args.Define("287: P4вм", 295361);
            args.Define("288: P4нм", 295357);
            args.Define("290: P4 ош.изм", 295043);
            args.Define("291: P4 сезон", 295047);
            args.Define("292: P4д/P4д.з", 295345);
            args.Define("293: P4д.л", 295349);
        }
    }
}
