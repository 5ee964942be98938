/*
 * Describes one Galleza Modbus device type to the rest of the library, keyed throughout by numeric
 * parameter ids and parameter names. The constructor sets connection and protocol options,
 * register address lists, measure systems and channels with their parameters, then status-word
 * event groups and archive tables, and each step looks up what the step before it created.
 * OnDefineTable maps byte offsets in each archive record to those named parameters, and
 * OnGetEquipEvents gives the event groups their bit meanings. Settings pass through
 * DefineEquipSettings, OnProcessEquipSettingResponses and OnCheckEquipSettings. The two database
 * overrides turn raw configuration values into text and labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ObvaTo.Data.ResponseData;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора "ТСРВ-044 PRO".
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_044_PRO : EquipTypeInfoGallezaModbus
    {
        #region Construct

        /// <summary>
        /// The steps inside run in a fixed order. Measure parameters are created first, the event
        /// groups then fetch them from MeasureParams by name, and the tables are declared last, so
        /// the fields that OnDefineTable adds for them can refer to those parameters. Renaming a
        /// parameter here means renaming it in every MeasureParams lookup further down and in
        /// OnDefineTable as well. Otherwise the lookups no longer match the names that were
        /// actually defined.
        /// </summary>
        internal EquipTypeInfo_TSRV_044_PRO(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // The device type supports current parameters and archives only.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Connection settings are made in two separate calls. A single connection type is
            // registered with the All case, and the connection group on the next line is
            // registered with the AsAlone case only, so the two options are not limited in the
            // same way.
            this.SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usb, ConnectionTypeCaseEnum.AsAlone);

            // Protocols are registered by number, and only 0 and 2 are used. No protocol number 1
            // is defined for this device type, so code that selects protocols by number must not
            // assume the numbers run without gaps.
            this.DefineProtocol(0, "Modbus RTU");
            this.DefineProtocol(2, "Modbus TCP");

            // Merging is switched on only after both protocols have been defined, so it applies to
            // the Modbus RTU and Modbus TCP entries registered just above.
            this.AllowProtocolMerge = true;

            // This is the data buffer size for this device type.
            this.DataBufferSize = 250;

            // Only key 4 lists separate register addresses. They are spaced 4 apart.
            this.Group4Registers = new ReadOnlyDictionary<int, int[]>(
                new Dictionary<int, int[]>(
                    new Dictionary<int, int[]>()
                    {            
                        { 4, new int[] { 33320, 33324, 33328, 33332, 33336, 33340, 33344, 33348, 33352, 33356, 33380, 33384, 33388, 33392, 33396, 33400, 33404, 33408, 33412, 33416, 33538, 33542, 33546, 33550, 33554, 33582, 33586, 33590, 33594, 33598 } }
                    }
                ));

            // Ranges are kept separately for keys 3 and 4. Range(3,3) covers a single address,
            // which shows that both ends are inclusive. An address is in this list only if a range
            // contains it.
            this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(
                new Dictionary<int, Range<int>[]>(
                    new Dictionary<int, Range<int>[]>()
                    {
                        { 3, new Range<int>[] { new Range<int>(3,3), new Range<int>(6,8), new Range<int>(10,11), new Range<int>(15,15), new Range<int>(18,20), new Range<int>(22,37), new Range<int>(39,39), new Range<int>(41,41), new Range<int>(44,49), new Range<int>(56,61), new Range<int>(68,73), new Range<int>(80,85), new Range<int>(92,133), new Range<int>(135,141), new Range<int>(148,153), new Range<int>(160,165), new Range<int>(172,177), new Range<int>(184,189), new Range<int>(196,213), new Range<int>(220,225), new Range<int>(227,227), new Range<int>(229,243), new Range<int>(250,259), new Range<int>(269,278), new Range<int>(280,295), new Range<int>(305,313), new Range<int>(323,331), new Range<int>(341,349), new Range<int>(356,367), new Range<int>(374,385), new Range<int>(395,403), new Range<int>(413,421), new Range<int>(431,475), new Range<int>(485,508), new Range<int>(510,515), new Range<int>(521,527), new Range<int>(531,533), new Range<int>(538,545), new Range<int>(551,557), new Range<int>(561,566), new Range<int>(570,575), new Range<int>(588,599), new Range<int>(602,607), new Range<int>(610,614), new Range<int>(616,616), new Range<int>(618,621), new Range<int>(625,625), new Range<int>(627,628), new Range<int>(630,630), new Range<int>(633,634), new Range<int>(637,640), new Range<int>(644,644), new Range<int>(675, 16383), new Range<int>(16386, 16406), new Range<int>(16408, 16409), new Range<int>(16426, 16431), new Range<int>(16435, 16435), new Range<int>(16437, 16439), new Range<int>(16442, 16443), new Range<int>(16446, 16447), new Range<int>(16454, 16459), new Range<int>(16466, 16471), new Range<int>(16490, 16501), new Range<int>(16517, 16525), new Range<int>(16529, 16534), new Range<int>(16538, 16543), new Range<int>(16546, 32767), new Range<int>(32770, 32771), new Range<int>(32776, 32779), new Range<int>(32784, 32789), new Range<int>(32792, 32797), new Range<int>(32810, 32821), new Range<int>(32834, 32845), new Range<int>(32858, 32869), new Range<int>(32882, 32893), new Range<int>(32906, 32917), new Range<int>(32930, 32941), new Range<int>(32960, 32977), new Range<int>(32996, 33013), new Range<int>(33032, 33049), new Range<int>(33068, 33085), new Range<int>(33088, 49151), new Range<int>(49164, 49175), new Range<int>(49200, 49211), new Range<int>(49236, 49247), new Range<int>(49308, 49319), new Range<int>(49332, 49343), new Range<int>(49352, 49355), new Range<int>(49358, 49359), new Range<int>(49372, 49383), new Range<int>(49396, 49407), new Range<int>(49420, 49431), new Range<int>(49444, 49455), new Range<int>(49468, 49479), new Range<int>(49492, 49503), new Range<int>(49516, 49527), new Range<int>(49540, 49551), new Range<int>(49564, 49575), new Range<int>(49588, 49599), new Range<int>(49602, 49605), new Range<int>(49608, 49609), new Range<int>(49612, 49615), new Range<int>(49618, 49621), new Range<int>(49634, 49645), new Range<int>(49658, 49669), new Range<int>(49688, 49705), new Range<int>(49724, 49741), new Range<int>(49760, 49777), new Range<int>(49796, 49813), new Range<int>(49832, 49849), new Range<int>(49868, 49885), new Range<int>(49896, 49909), new Range<int>(49920, 49933), new Range<int>(49944, 49957), new Range<int>(49968, 49981), new Range<int>(49988, 49993), } },
                        { 4, new Range<int>[] { new Range<int>(3,3), new Range<int>(5,12), new Range<int>(14,26), new Range<int>(44,50), new Range<int>(57,60), new Range<int>(67,72), new Range<int>(79,84), new Range<int>(86,86), new Range<int>(88,88), new Range<int>(96,101), new Range<int>(103,106), new Range<int>(113,118), new Range<int>(125,130), new Range<int>(132,132), new Range<int>(134,134), new Range<int>(136,144), new Range<int>(151,156), new Range<int>(159,164), new Range<int>(171,176), new Range<int>(178,178), new Range<int>(180,182), new Range<int>(189,194), new Range<int>(196,197), new Range<int>(208,217), new Range<int>(228,236), new Range<int>(248,257), new Range<int>(259,259), new Range<int>(270,278), new Range<int>(282,289), new Range<int>(293,295), new Range<int>(306,312), new Range<int>(314,314), new Range<int>(320,326), new Range<int>(332,16383), new Range<int>(16392,16394), new Range<int>(16397,16398), new Range<int>(16400,16404), new Range<int>(16407,16413), new Range<int>(16416,16423), new Range<int>(16428,16428), new Range<int>(16432,16432), new Range<int>(16436,16436), new Range<int>(16440,16444), new Range<int>(16447,16475), new Range<int>(16485,16548), new Range<int>(16553,16555), new Range<int>(16560,16562), new Range<int>(16567,32767), new Range<int>(32770,32771), new Range<int>(32784,32785), new Range<int>(32790,32793), new Range<int>(32848,32921), new Range<int>(32926,32971), new Range<int>(32984,32987), new Range<int>(33020,33115), new Range<int>(33128,33283), new Range<int>(33360,33379), new Range<int>(33420,33439), new Range<int>(33450,33455), new Range<int>(33466,33471), new Range<int>(33496,33521), new Range<int>(33532,33537), new Range<int>(33558,33581), new Range<int>(33602,33631), new Range<int>(33634,33639), new Range<int>(33648,33665), new Range<int>(33674,33679), new Range<int>(33686,33691), new Range<int>(33698,33703), new Range<int>(33710,49163), new Range<int>(49176,49187), new Range<int>(49200,49211), new Range<int>(49224,49235), new Range<int>(49238,49241), new Range<int>(49254,49265), new Range<int>(49278,49289), new Range<int>(49302,49313), new Range<int>(49316,49319), new Range<int>(49322,49325), new Range<int>(49338,49349), new Range<int>(49352,49355), new Range<int>(49368,49379), new Range<int>(49382,49493), new Range<int>(49512,49529), new Range<int>(49550,49569), new Range<int>(49590,49607), new Range<int>(49630,49649), new Range<int>(49660,49673), } }
                    }
                ));

            // The settings are defined here, before any measure parameters.
            this.DefineEquipSettings();

            // The flags OR together every heating system kind that this device can be assigned.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO
                | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // The id arrays are indexed by channel or system number minus one. Their lengths set
            // the loop bounds below: 9 volume and mass ids, 6 temperature and pressure ids, 5
            // system ids, and Tнс ids for systems 1..3 only.
            int[] IDs_V = new int[] { 239139, 239140, 239142, 239143, 239144, 239145, 239146, 239147, 239148 };
            // IDs_M uses the same channel order as IDs_V, so entries at the same index belong to
            // the same channel. Both arrays skip one id after their second entry (239141 in IDs_V,
            // 239151 in IDs_M). Those two ids are given to V2о and M2о on channel 10 further down.
            int[] IDs_M = new int[] { 239149, 239150, 239152, 239153, 239154, 239155, 239156, 239157, 239158 };
            // Channels 1..6 use these ids for Tпуст, and channels 7..9 use them for Tсигн.
            int[] IDs_Tpustik = new int[] { 238820, 238821, 238822, 238823, 238824, 238825, 238826, 238827, 238828 };

            // IDs_t and IDs_P have only six entries. Only the loop for channels 1..6 indexes them,
            // and the loop for channels 7..9 never touches them, so a seventh temperature or
            // pressure id would need a loop change as well as an array change.
            int[] IDs_t = new int[] { 238947, 238948, 238949, 238950, 238951, 238952 };
            // P1..P6 take their ids from this array by channel number minus one. For example,
            // channel 4 uses IDs_P[3].
            int[] IDs_P = new int[] { 238960, 238961, 238962, 238963, 238964, 238965 };
            // IDs_Q, IDs_M_Sys, IDs_Trab and IDs_Tosh each hold five entries, one per measure
            // system. Indexes 0..2 serve ТС1..ТС3, index 3 serves the leak system and index 4
            // serves the sum system, matching the five entries of msNames below.
            int[] IDs_Q = new int[] { 239164, 239165, 239166, 239167, 239168 };
            int[] IDs_M_Sys = new int[] { 239159, 239160, 239161, 239162, 239163 };
            // Working-time ids feed Tрабтс1..3, Tрабут and Tрабсум in that order.
            int[] IDs_Trab = new int[] { 238870, 238871, 238872, 238873, 238874 };
            // Fault-time ids feed Tошдтс1..3 and then Tфут and Tфсум. The last two keep the same
            // index positions 3 and 4 although their names differ.
            int[] IDs_Tosh = new int[] { 238875, 238876, 238877, 238878, 238879 };
            // IDs_Tns is a 3 by 4 table. The row is the system number minus one and the column
            // picks one of the four Tнс counters, so IDs_Tns[1, 2] is the id used for Tнс3тс2.
            // Systems 4 and 5 have no row here, and the loop never reads one for them.
            int[,] IDs_Tns = new int[,] {
                     { 238880, 238881, 238882, 238883 },
                     { 238884, 238885, 238886, 238887 },
                     { 238888, 238889, 238890, 238891 } };

            // IDs_SostPR has nine entries because every channel from 1 to 9 gets a flow status
            // word. IDs_SostPT and IDs_SostPD below have six, because only channels 1..6 carry
            // temperature and pressure status words.
            int[] IDs_SostPR = new int[] { 238574, 238575, 238576, 238577, 238578, 238579, 238580, 238581, 238582 };
            // СостПТ1..6 take their ids from this array by channel number minus one.
            int[] IDs_SostPT = new int[] { 238583, 238584, 238585, 238586, 238587, 238588 };
            // СостПД1..6 take their ids from this array by channel number minus one. The array
            // ends just before the id used for СостЭнтальп further down.
            int[] IDs_SostPD = new int[] { 238589, 238590, 238591, 238592, 238593, 238594 };

            // Device-wide parameters are created with no system or channel. Time is the one
            // parameter here that carries two common meanings at once, DateTime and SetDateTime,
            // in a single definition.
            DefineMeasureParam(new MeasureParam("Time", 238302, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            // ContractTime and ContractDay use ids 238206 and 238207. DefineEquipSettings reads
            // the same two ids as UnitCode1 and UnitCode2, so the measure parameter and the
            // setting share one device id.
            DefineMeasureParam(new MeasureParam("ContractTime", 238206, CommonParamEnum.ContractTime));
            DefineMeasureParam(new MeasureParam("ContractDay", 238207, CommonParamEnum.ContractDay));

            // КСПО uses the same id as the read-only CrcSoftware setting, and КС uses the same id
            // as CrcSettings. The value is therefore available both as a measure parameter and as
            // a checked setting.
            DefineMeasureParam(new MeasureParam("КСПО", 238737, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 239189, CommonParamEnum.CrcSettings));
            // КС and КС2 both map to CrcSettings but come from different ids, so they stay
            // separate parameters.
            DefineMeasureParam(new MeasureParam("КС2", 238738, CommonParamEnum.CrcSettings));

            // These three counters, together with Tперев, are stored in the third archive block at
            // offsets 4, 8, 12 and 16. They are read there for tables 239171, 239174 and 239177
            // and for block 2 of the combined tables.
            DefineMeasureParam(new MeasureParam("Tэп", 239230, CommonParamEnum.TimeIdlePowerLack));
            DefineMeasureParam(new MeasureParam("Tотс_пит", 239231, CommonParamEnum.TimeExternalPowerLack));
            DefineMeasureParam(new MeasureParam("Tреж", 239232, CommonParamEnum.TimeIdleWorkOutRegim));
            // Tперев has an id but no common parameter meaning.
            DefineMeasureParam(new MeasureParam("Tперев", 239233));

            // tхв, Pхв and Pатм belong to the device as a whole rather than to a channel. In the
            // first archive block they sit at offsets 152, 166 and 168, right after the
            // per-channel temperatures and pressures.
            DefineMeasureParam(new MeasureParam("tхв", 238953, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 238972, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("Pатм", 238973, CommonParamEnum.PressureBarometric));

            // The .удал parameters map to the SetData common meanings rather than the plain
            // temperature and pressure meanings. They also have their own ids, so they stay
            // separate from the tхв and Pхв parameters above.
            DefineMeasureParam(new MeasureParam("tхв.удал", 238416, CommonParamEnum.SetDataTemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв.удал", 238479, CommonParamEnum.SetDataPressureColdWater));


            // ms is reused in every pass of the loop below. Each parameter defined inside a pass
            // is attached to the system created at the start of that same pass.
            MeasureSystem ms = null;
            // msNames is indexed by system number minus one. Its five entries must stay in step
            // with the loop bound of 5, because a sixth pass would index past the end of the
            // array.
            string[] msNames = new string[] { "ТС1", "ТС2", "ТС3", "ТС_утечка", "ТС_сумма" };
            // Systems 1..3 share one set of names built with their number. Systems 4 (leak) and 5
            // (sum) get their own names and no Tнс counters.
            for (int numberMeasureSystem = 1; numberMeasureSystem <= 5; numberMeasureSystem++)
            {
                // Each system is created and registered first, and only then passed to each
                // MeasureParam of the pass as its owner.
                ms = new MeasureSystem(numberMeasureSystem, msNames[numberMeasureSystem - 1]);
                this.DefineMeasureSystem(ms);

                // Systems 1..3 share one naming pattern in which the system number is appended to
                // a prefix.
                if (numberMeasureSystem <= 3)
                {
                    // For system 2 this gives the name Qтс2 with id IDs_Q[1]. OnDefineTable later
                    // finds the parameter by exactly that name, "Qтс" + i1, so the prefix must
                    // match in both places.
                    DefineMeasureParam(new MeasureParam(ms, "Qтс" + numberMeasureSystem, IDs_Q[numberMeasureSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    DefineMeasureParam(new MeasureParam(ms, "Mтс" + numberMeasureSystem, IDs_M_Sys[numberMeasureSystem - 1], CommonParamGroupEnum.WeightConsumed));
                    // Tрабтс and Tошдтс names are built the same way as Qтс.
                    // OnNormalizeMeasureParamName relies on this pattern when it maps Tрабтс4 and
                    // Tошдтс5 to the leak and sum names.
                    DefineMeasureParam(new MeasureParam(ms, "Tрабтс" + numberMeasureSystem, IDs_Trab[numberMeasureSystem - 1], CommonParamGroupEnum.TimeWork));
                    DefineMeasureParam(new MeasureParam(ms, "Tошдтс" + numberMeasureSystem, IDs_Tosh[numberMeasureSystem - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                    // The Tнс names put the counter number before the system number. Tнс1тс2 is
                    // counter 1 of system 2 and takes its id from IDs_Tns[1, 0].
                    DefineMeasureParam(new MeasureParam(ms, "Tнс1тс" + numberMeasureSystem, IDs_Tns[numberMeasureSystem - 1, 0], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                    DefineMeasureParam(new MeasureParam(ms, "Tнс2тс" + numberMeasureSystem, IDs_Tns[numberMeasureSystem - 1, 1], CommonParamGroupEnum.TimeReverseMoreDirect));
                    DefineMeasureParam(new MeasureParam(ms, "Tнс3тс" + numberMeasureSystem, IDs_Tns[numberMeasureSystem - 1, 2], CommonParamGroupEnum.TimeGMoreGmax));
                    // The four Tнс counters of each system map to four different
                    // CommonParamGroupEnum values. They are kept apart rather than merged under
                    // one group.
                    DefineMeasureParam(new MeasureParam(ms, "Tнс4тс" + numberMeasureSystem, IDs_Tns[numberMeasureSystem - 1, 3], CommonParamGroupEnum.TimeGLessGmin));

                    // The _штат parameters have no id of their own. They are only filled from
                    // archive fields.
                    DefineMeasureParam(new MeasureParam(ms, "Qтс" + numberMeasureSystem + "_штат", CommonParamGroupEnum.ThermalEnergyConsumed));
                    // Mтс1_штат, Mтс2_штат and Mтс3_штат are read only in the third archive block,
                    // at 148, 180 and 212. Each sits 8 bytes after its Q counterpart at 140, 172
                    // and 204.
                    DefineMeasureParam(new MeasureParam(ms, "Mтс" + numberMeasureSystem + "_штат", CommonParamGroupEnum.WeightConsumed));
                }

                // Systems 4 and 5 reuse the same id arrays at indexes 3 and 4 but under their own
                // names. OnNormalizeMeasureParamName maps generic names such as Qтс4 onto these
                // names, so both spellings reach the same parameter.
                if (numberMeasureSystem == 4)
                {
                    DefineMeasureParam(new MeasureParam(ms, "Qут", IDs_Q[numberMeasureSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    DefineMeasureParam(new MeasureParam(ms, "Mут", IDs_M_Sys[numberMeasureSystem - 1], CommonParamGroupEnum.WeightConsumed));
                    DefineMeasureParam(new MeasureParam(ms, "Tрабут", IDs_Trab[numberMeasureSystem - 1], CommonParamGroupEnum.TimeWork));
                    // Tфут takes its id from IDs_Tosh and uses the same TimeIdleSensorFailure
                    // group as Tошдтс1..3. Only the name differs, and the name normalization maps
                    // Tошдтс4 to it.
                    DefineMeasureParam(new MeasureParam(ms, "Tфут", IDs_Tosh[numberMeasureSystem - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                }

                // The sum system gets the same four parameter kinds as the leak system but no Tнс
                // counters and no _штат values.
                if (numberMeasureSystem == 5)
                {
                    DefineMeasureParam(new MeasureParam(ms, "Qсум", IDs_Q[numberMeasureSystem - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                    DefineMeasureParam(new MeasureParam(ms, "Mсум", IDs_M_Sys[numberMeasureSystem - 1], CommonParamGroupEnum.WeightConsumed));
                    DefineMeasureParam(new MeasureParam(ms, "Tрабсум", IDs_Trab[numberMeasureSystem - 1], CommonParamGroupEnum.TimeWork));
                    // Tфсум is the name reached when Tошдтс5 is normalized.
                    DefineMeasureParam(new MeasureParam(ms, "Tфсум", IDs_Tosh[numberMeasureSystem - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                }
            }


            // One channel group holds every channel created below: channels 1..9 from the two
            // loops and channel 10 for the reverse part of channel 2.
            MeasureChannelGroup mchg = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(mchg);

            // mc is reused like ms. Parameters defined in each pass attach to the channel created
            // at the start of that pass, and after the loops mc is reassigned once more for
            // channel 10.
            MeasureChannel mc = null;
            // Channels 1..6 get volume, mass, a Tпуст counter, temperature, pressure and three
            // status words. Channels 7..9 in the next loop get fewer parameters.
            for (int numberMeasureChannel = 1; numberMeasureChannel <= 6; numberMeasureChannel++)
            {
                // Every channel, in both loops and for channel 10, accepts the same eight scheme
                // channel types.
                mc = new MeasureChannel(mchg, numberMeasureChannel, string.Format("Канал {0}", numberMeasureChannel),
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                this.DefineMeasureChannel(mc);

                // Channel 2 takes the name V2_2п for the id at index 1, because its reverse part
                // is defined separately as channel 10.
                if (numberMeasureChannel == 2)
                {
                    // With numberMeasureChannel equal to 2 this takes IDs_V[1] and IDs_M[1] under
                    // the names V2_2п and M2_2п. No parameters named V2 or M2 are ever created, so
                    // lookups of V2 or M2 find nothing.
                    DefineMeasureParam(new MeasureParam(mc, "V2_2п", IDs_V[numberMeasureChannel - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mc, "M2_2п", IDs_M[numberMeasureChannel - 1], CommonParamEnum.Weight));
                }
                else
                {
                    // For every channel other than 2 the names are V plus the number and M plus
                    // the number, for example V5 and M5 with IDs_V[4] and IDs_M[4].
                    DefineMeasureParam(new MeasureParam(mc, "V" + numberMeasureChannel, IDs_V[numberMeasureChannel - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(mc, "M" + numberMeasureChannel, IDs_M[numberMeasureChannel - 1], CommonParamEnum.Weight));
                }

                // The Tпуст parameter has no common meaning, so it is only stored under its name.
                DefineMeasureParam(new MeasureParam(mc, "Tпуст" + numberMeasureChannel, IDs_Tpustik[numberMeasureChannel - 1]));

                // t1..t6 and P1..P6 are read by OnDefineTable from offsets 140 + (i-1)*2 and 154 +
                // (i-1)*2 in the first archive block.
                DefineMeasureParam(new MeasureParam(mc, "t" + numberMeasureChannel, IDs_t[numberMeasureChannel - 1], CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(mc, "P" + numberMeasureChannel, IDs_P[numberMeasureChannel - 1], CommonParamEnum.Pressure));

                // Each status word is defined with the flag true and StatusWordFormatEnum.Binary.
                // Each one later gets its own event group with the same name as the parameter, for
                // example СостПТ4.
                DefineMeasureParam(new MeasureParam(mc, "СостПР" + numberMeasureChannel, IDs_SostPR[numberMeasureChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(mc, "СостПТ" + numberMeasureChannel, IDs_SostPT[numberMeasureChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                DefineMeasureParam(new MeasureParam(mc, "СостПД" + numberMeasureChannel, IDs_SostPD[numberMeasureChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            }

            // Каналы расхода
            for (int numberMeasureChannel = 7; numberMeasureChannel <= 9; numberMeasureChannel++)
            {
                // Channels 7..9 use the same scheme channel types as channels 1..6 but are given
                // no temperature, pressure, СостПТ or СостПД parameters.
                mc = new MeasureChannel(mchg, numberMeasureChannel, string.Format("Канал {0}", numberMeasureChannel),
                  SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                  SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
                  SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                this.DefineMeasureChannel(mc);

                // Indexes 6..8 of IDs_V and IDs_M belong to these channels. Their values are read
                // from the second archive block, not the first.
                DefineMeasureParam(new MeasureParam(mc, "V" + numberMeasureChannel, IDs_V[numberMeasureChannel - 1], CommonParamEnum.Volume));
                DefineMeasureParam(new MeasureParam(mc, "M" + numberMeasureChannel, IDs_M[numberMeasureChannel - 1], CommonParamEnum.Weight));

                // Tсигн uses IDs_Tpustik at indexes 6..8. Tсигн7..9 and Tпуст1..6 therefore never
                // share an id.
                DefineMeasureParam(new MeasureParam(mc, "Tсигн" + numberMeasureChannel, IDs_Tpustik[numberMeasureChannel - 1]));

                // Only СостПР exists for these channels. OnGetEquipEvents gives СостПР7..9 a
                // separate bit list from the one for СостПР1..6.
                DefineMeasureParam(new MeasureParam(mc, "СостПР" + numberMeasureChannel, IDs_SostPR[numberMeasureChannel - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            }

            // Канал 2о
            mc = new MeasureChannel(mchg, 10, "Канал 2-",
               SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
               SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill,
               SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Channel number 10 lies outside both loops, so it cannot collide with channels 1..9.
            // Its display name "Канал 2-" ties it to channel 2.
            this.DefineMeasureChannel(mc);

            // The ids for V2о and M2о are not in IDs_V and IDs_M, so they are given here directly.
            DefineMeasureParam(new MeasureParam(mc, "V2о", 239141, CommonParamEnum.Volume));
            // V2о and M2о sit right after V2_2п and M2_2п in the first archive block, at offsets
            // 20 and 76. Changing their order would shift every later volume and mass offset.
            DefineMeasureParam(new MeasureParam(mc, "M2о", 239151, CommonParamEnum.Weight));

            // These device-wide status words have no channel. Each of them receives an event group
            // below, named after the parameter itself.
            DefineMeasureParam(new MeasureParam("СостЭнтальп", 238595, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("СостТС", 238596, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // СостТСинт has no id. It is filled only from archive records but still gets an event
            // group.
            DefineMeasureParam(new MeasureParam("СостТСинт", CommonParamEnum.StatusWord));
            // All НС words use the Binary status format. OnGetEquipEvents gives each one its own
            // bit list, except НСпамятиflash and НСпамятиFRAM, which share one.
            DefineMeasureParam(new MeasureParam("НС", 238598, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НСчасов", 238601, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НСпамяти", 238741, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НСпамятиflash", 238742, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НСпамятиFRAM", 238743, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam("НСвнеш", 239194, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // The event groups look up their parameters by name. They must therefore follow the
            // DefineMeasureParam calls that create those names.
            this.DefineEquipEventGroup(this.MeasureParams["СостЭнтальп"], new EquipEventGroup("СостЭнтальп", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["СостТС"], new EquipEventGroup("СостТС", BitNumberStyleEnum.BitNumber));
            // СостТСинт can be found here by name even though it has no id, because it was defined
            // a few lines above without one.
            this.DefineEquipEventGroup(this.MeasureParams["СостТСинт"], new EquipEventGroup("СостТСинт", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСчасов"], new EquipEventGroup("НСчасов", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСпамяти"], new EquipEventGroup("НСпамяти", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСпамятиflash"], new EquipEventGroup("НСпамятиflash", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСпамятиFRAM"], new EquipEventGroup("НСпамятиFRAM", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСвнеш"], new EquipEventGroup("НСвнеш", BitNumberStyleEnum.BitNumber));

            // СостПР exists for channels 1..9 but СостПТ and СостПД only for 1..6, matching the
            // parameters defined above.
            for (int numberMeasureChannel = 1; numberMeasureChannel <= 9; numberMeasureChannel++)
            {
                // The group name is always the parameter name, and OnGetEquipEvents depends on
                // that. It picks the bit list by comparing group names with СостПР1..9 exactly and
                // by the СостПТ and СостПД prefixes.
                this.DefineEquipEventGroup(this.MeasureParams["СостПР" + numberMeasureChannel], new EquipEventGroup("СостПР" + numberMeasureChannel, BitNumberStyleEnum.BitNumber));
                if (numberMeasureChannel <= 6)
                {
                    this.DefineEquipEventGroup(this.MeasureParams["СостПТ" + numberMeasureChannel], new EquipEventGroup("СостПТ" + numberMeasureChannel, BitNumberStyleEnum.BitNumber));
                    this.DefineEquipEventGroup(this.MeasureParams["СостПД" + numberMeasureChannel], new EquipEventGroup("СостПД" + numberMeasureChannel, BitNumberStyleEnum.BitNumber));
                }
            }

            // Each table's dataBlockSize equals the end of its last field. Here that is СостТСинт
            // at 213 with 2 bytes, giving 215. Changing any field offset or length in
            // OnDefineTable must keep this size in step.
            this.DefineTable(new TableInfo(239169, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 215));
            // The day and month tables pass the hour table with the same layout as slaveTable. The
            // hour table must therefore be defined first, because this.Tables[...] looks it up by
            // id.
            this.DefineTable(new TableInfo(239172, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 215), this.Tables[239169]);
            // Hour, day and month tables of this layout keep 2400, 1461 and 144 records. All three
            // share the 215-byte block.
            this.DefineTable(new TableInfo(239175, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 215), this.Tables[239169]);
            // Block size 75 is the end of СостТСинт at 73 with 2 bytes.
            this.DefineTable(new TableInfo(239170, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 75));
            // Like 239172 and 239175, these reuse their hour table 239170, which is declared on
            // the line just above the pair.
            this.DefineTable(new TableInfo(239173, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 75), this.Tables[239170]);
            // The month table passes the same hour table as its day sibling, not the day table.
            this.DefineTable(new TableInfo(239176, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 75), this.Tables[239170]);
            // Block size 242 is the end of СостТСинт at 240 with 2 bytes.
            this.DefineTable(new TableInfo(239171, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 242));
            // The third layout follows the same pattern. Day and month tables 239174 and 239177
            // refer to hour table 239171, declared on the line above.
            this.DefineTable(new TableInfo(239174, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 242), this.Tables[239171]);
            this.DefineTable(new TableInfo(239177, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 242), this.Tables[239171]);

            // Event log records are keyed by index, not time. The block size of 16 is the end of
            // the previous-value field at 12 with 4 bytes.
            this.DefineTable(new TableInfo(239178, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000, 16)); // События
            // The combined tables read the three blocks together, so their size is 215 + 75 + 242
            // = 532. Their fields use archive numbers 0, 1 and 2 to say which block each offset
            // belongs to.
            this.DefineTable(new TableInfo(239179, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 532));
            // The combined day and month tables take 239179 as their slaveTable. The third
            // TableInfo argument is true only for the three combined tables and false for every
            // other table here.
            this.DefineTable(new TableInfo(239180, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1461, 532), this.Tables[239179]);
            this.DefineTable(new TableInfo(239181, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144, 532), this.Tables[239179]);
        }

        #endregion

        #region Base properties

        /// <summary>
        /// The leak and sum systems were defined with their own names. Names built the generic way
        /// for systems 4 and 5 are mapped to those names here, so lookups find the defined
        /// parameters. Any other name is returned unchanged.
        /// </summary>
        protected override string OnNormalizeMeasureParamName(string name)
        {
            // Only the four base names Q, M, Tраб and Tошд are mapped for systems 4 and 5. Names
            // such as Tнс1тс4 or Qтс5_штат are returned unchanged, and no parameters with those
            // names were defined.
            switch (name)
            {
                // For example, a request for "Qтс4" gets back "Qут", the name defined for the leak
                // system in the constructor.
                case "Qтс4":
                    return "Qут";
                case "Qтс5":
                    return "Qсум";
                case "Mтс4":
                    return "Mут";
                case "Mтс5":
                    return "Mсум";
                case "Tрабтс4":
                    return "Tрабут";
                case "Tрабтс5":
                    return "Tрабсум";
                case "Tошдтс4":
                    return "Tфут";
                case "Tошдтс5":
                    return "Tфсум";
                // For any name that was defined as written, such as Qтс1 or V7, the input is
                // returned unchanged.
                default: return name;
            }
        }

        #endregion

        #region Service

        /// <summary>
        /// The ids of the settings read during polling must match the cases in
        /// OnProcessEquipSettingResponses, or a read value is never stored.
        /// </summary>
        private void DefineEquipSettings()
        {
            // The list maps the displayed version text to the version pattern it stands for.
            this.DefineSettings(new EquipSettingParam(239138, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("Galleza 67.00.20.00", "67.00.20.xx");
            // The serial number setting has no value list and no ReadOnly flag, unlike the version
            // and checksum settings around it.
            this.DefineSettings(new EquipSettingParam(238298, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // UnitCode1 and UnitCode2 read the same ids as the ContractTime and ContractDay
            // measure parameters. OnCheckEquipSettings requires both to be present.
            this.DefineSettings(new EquipSettingParam(238206, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            this.DefineSettings(new EquipSettingParam(238207, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));

            // The checksums and module identifier are read only.
            this.DefineSettings(new EquipSettingParam(238737, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО") { ReadOnly = true });
            // CrcSettings and CrcSettings2 are two distinct settings with distinct ids, and both
            // are required by OnCheckEquipSettings.
            this.DefineSettings(new EquipSettingParam(239189, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма отображаемых параметров базы") { ReadOnly = true });
            this.DefineSettings(new EquipSettingParam(238738, EquipSettingParamPurposeEnum.All, null, "CrcSettings2", "Контрольная сумма установочных параметров") { ReadOnly = true });

            // Only Version, not ExtendedVersion, decides the version group. ExtendedVersion is
            // required only to be non-null.
            this.DefineSettings(new EquipSettingParam(238780, EquipSettingParamPurposeEnum.All, null, "ExtendedVersion", "Идентификатор модуля") { ReadOnly = true });
        }

        /// <summary>
        /// The first group of three version parts must be exactly 67.0.20. Later parts do not
        /// affect the group.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // The method knows a single group, so it returns either 0 or -1. Only the first three
            // numeric parts are compared against 67, 0 and 20.
            var versionParts = EquipTypeInfo.GetVersionParts(version, 3, 3);
            // GetVersionParts may return null for text it cannot split. In that case, as for any
            // version other than 67.00.20, the method returns -1.
            if (versionParts != null && versionParts[0] == 67 && versionParts[1] == 0 && versionParts[2] == 20)
                return 0;

            // OnCheckEquipSettings tests for exactly this -1 to raise NoVersion.
            return -1;
        }

        /// <summary>
        /// The result is built only from flags that are ORed in. NoSettings set by several checks
        /// still appears once. Example: a missing CrcSettings2 together with an index 2 value of 30
        /// gives NoSettings, and a version of 66.00.20 adds NoVersion, for NoVersion | NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Each check ORs in its own flag, so several failures add up. The result stays Ok only
            // when every check passes.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Only version 67.00.20 maps to a group. Any other version, or one that cannot be
            // parsed, gives -1 and so sets NoVersion.
            var versionGroup = this.OnGetVersionGroup(equipSettings.Version);
            // A version group of 0 adds nothing here, so a known version never clears flags set by
            // other checks.
            if (versionGroup == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            // Every one of these settings must have been read. SerialNumber is not checked because
            // it is stored in TempData, not in the settings.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null || equipSettings["CrcSoftware"] == null
                || equipSettings["CrcSettings"] == null || equipSettings["CrcSettings2"] == null || equipSettings["ExtendedVersion"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            // Index 1 must lie in 0..23 and index 2 in 1..28. A value outside these ranges sets
            // NoSettings in addition to any other flag already set.
            if (equipSettings[1] < 0 || equipSettings[1] > 23)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            // Worked values: 0 and 29 each set NoSettings, while 1 and 28 pass. For index 1, the
            // values 0 and 23 pass and 24 fails.
            if (equipSettings[2] < 1 || equipSettings[2] > 28)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        /// <summary>
        /// Responses are processed in list order. If two responses carry the same ParamId, the
        /// later one overwrites the value stored by the earlier one.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                // Each case reads Values[0], so every handled response must carry at least one
                // value. Responses with other ParamIds are ignored.
                var responseData = ResponseData.Parse(response);

                // The case ids are the same ids declared in DefineEquipSettings, one case per
                // setting.
                switch (response.ParamId)
                {
                    // Version is stored as the raw first value. OnGetVersionGroup parses it later,
                    // when the settings are checked.
                    case 239138:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 238298:
                        // The serial number goes to TempData, not to the checked settings, so a
                        // missing serial number never affects OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;

                    // These two cases fill UnitCode1 and UnitCode2, which OnCheckEquipSettings
                    // requires to be non-null.
                    case 238206: esProcessInfo.EquipSettingsInfo["UnitCode1"] = responseData.Values[0]; break;
                    case 238207: esProcessInfo.EquipSettingsInfo["UnitCode2"] = responseData.Values[0]; break;

                    // The three checksum replies are stored under the same names the check method
                    // tests: CrcSoftware, CrcSettings and CrcSettings2.
                    case 238737:
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                    case 239189:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                        break;
                    case 238738:
                        esProcessInfo.EquipSettingsInfo["CrcSettings2"] = responseData.Values[0];
                        break;

                    case 238780:
                        // The module identifier is converted by GetExtendedVersion before it is
                        // stored, so the stored value is not the raw response value.
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(responseData.Values[0], false);
                        break;
                }
            }
        }

        #endregion

        #region Storage

        /// <summary>
        /// Each case adds the fields of one record layout. The hour, day and month ids of a layout
        /// share one case, so all three read identical offsets. A table id outside the listed cases
        /// adds no fields. Every MeasureParams lookup here uses a name created in the constructor.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // i is shared by the loops of several cases. The third layout declares its own i1
            // instead.
            int i;

            int paramId = args.Table.ParamId;
            switch (paramId)
            {
                // This case serves the first layout of 215 bytes. The constructor sets 239172 and
                // 239175 to use 239169 as slaveTable, and here they also receive the same field
                // list.
                case 239169://ЧАС
                case 239172://СУТ
                case 239175://МЕС

                    // Every time-keyed layout begins with a 4-byte UInt32 at offset 0 that is
                    // stored as a DateTime. The event log also reads its Time from offset 0.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));

                    // Volumes are 8-byte doubles packed back to back from offset 4. V1 is at 4,
                    // V2_2п at 12, V2о at 20 and V6 at 52, and the masses follow from 60.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 4)), ZeroValue_1_000_000_000);
                    // The second flow channel occupies two slots: V2_2п here and the reverse part
                    // V2о right after it. This is why V3 sits at 28 rather than 20.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 12)), ZeroValue_1_000_000_000);
                    // Volume offsets advance by 8 per double: 4, 12, 20, 28, 36, 44 and 52. The
                    // seventh volume therefore ends at 60, where M1 begins.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 20)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 28)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 36)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 44)), ZeroValue_1_000_000_000);
                    // V6 is the last volume of this block. Channels 7..9 keep their volumes in the
                    // second block.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 52)), ZeroValue_1_000_000_000);

                    // Masses use the same order as the volumes, M1, M2_2п, M2о, M3 to M6, at 60 to
                    // 108. They end at 116, where Tпуст1 starts.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 60)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 68)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 76)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 84)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 92)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 100)), ZeroValue_1_000_000_000);
                    // Every volume and mass here passes ZeroValue_1_000_000_000 to
                    // DefineMakeDelta, while the 4-byte counters below pass ZeroValue_UInt32.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M6"], "M6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 108)), ZeroValue_1_000_000_000);

                    // The Tпуст counters are 4-byte unsigned integers from 116 to 136, converted
                    // to double for storage.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 116)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 120)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 124)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 128)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст5"], "Tпуст5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 132)), ZeroValue_UInt32);
                    // Tпуст6 ends at 140, the first temperature offset.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст6"], "Tпуст6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 136)), ZeroValue_UInt32);

                    // Each temperature is read as a signed 16-bit value and divided by 100. For i
                    // = 3 the offset is 140 + 2*2 = 144, and a raw 2150 becomes 21.5 °C. Being
                    // signed, the value can also come out below zero.
                    for (i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 140 + (i - 1) * 2)));
                    // tхв follows t6 at 152, so the seven temperatures cover bytes 140 to 153.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 152)));

                    // Pressures are unsigned 16-bit values divided by ZeroValue_10_000. For i = 6
                    // the offset is 154 + 5*2 = 164, so the six pressures end at 166, where Pхв
                    // starts.
                    for (i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154 + (i - 1) * 2)));
                    // Pхв and Pатм are built with ConstructWithArchiveNumber and archive 0. Every
                    // other field of this layout uses the plain RealDeviceDataType constructor.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 166, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 168, 0)));

                    // Six 3-byte СостПР words fill bytes 170 to 187. For i = 4 the offset is 170 +
                    // 3*3 = 179. Like every status word here, they go through DefineEventPair
                    // rather than Fields.Add.
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), new RealDeviceDataType(typeof(Byte[]), 3, 170 + (i - 1) * 3)));
                    // СостПТ words are 2 bytes each from 188 to 199, and the СостПД loop below
                    // fills 200 to 211. This leaves byte 212 for СостЭнтальп.
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i, new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 188 + (i - 1) * 2)));
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i, new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 200 + (i - 1) * 2)));

                    // СостЭнтальп is a single byte at 212, so СостТСинт starts at the odd offset
                    // 213.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 212)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 213)));

                    break;
                // This case serves the second layout of 75 bytes, used by 239170 and its day and
                // month tables.
                case 239170://ЧАС
                case 239173://СУТ
                case 239176://МЕС

                    // The time stamp of this block is also at offset 0, independent of the first
                    // block.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));

                    // This block holds flow channels 7..9 only. Volumes are at 4..27, masses at
                    // 28..51, Tсигн counters at 52..63, 3-byte СостПР words at 64, 67 and 70, and
                    // СостТСинт at 73.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V7"], "V7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 4)), ZeroValue_1_000_000_000);
                    // V7, V8 and V9 sit 8 bytes apart from offset 4. Their masses continue from 28
                    // in the same order.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V8"], "V8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 12)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V9"], "V9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 20)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M7"], "M7", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 28)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M8"], "M8", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 36)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M9"], "M9", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 44)), ZeroValue_1_000_000_000);

                    // The Tсигн counters are unsigned 32-bit values and pass ZeroValue_UInt32,
                    // like the Tпуст counters of the first layout.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн7"], "Tсигн7", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 52)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн8"], "Tсигн8", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 56)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн9"], "Tсигн9", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 60)), ZeroValue_UInt32);

                    // For i = 9 the offset is 64 + 2*3 = 70. That word ends at 73, where СостТСинт
                    // starts.
                    for (i = 7; i <= 9; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), new RealDeviceDataType(typeof(Byte[]), 3, 64 + (i - 7) * 3)));

                    // СостТСинт ends at 75, the block size given for 239170.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 73)));

                    break;
                // This case serves the third layout of 242 bytes, used by 239171 and its day and
                // month tables.
                case 239171://ЧАС
                case 239174://СУТ
                case 239177://МЕС

                    // i1 is declared inside this case, but C# scopes a switch section's locals to
                    // the whole switch block. No other case may declare a variable with the same
                    // name.
                    int i1;

                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));

                    // The block opens with four 4-byte time counters from 4 to 19, so the first
                    // energy double begins at 20.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 4)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 8)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 12)), ZeroValue_UInt32);
                    // Unlike the other time counters, Tперев is a signed 32-bit value and uses
                    // ZeroValue_Int32.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 16)), ZeroValue_Int32);

                    // Heat energies are doubles at 20, 28 and 36 for ТС1..3, followed by Qут at 44
                    // and Qсум at 52. The masses then follow the same pattern from 60.
                    for (i1 = 1; i1 <= 3; i1++) args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i1], "Qтс" + i1, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 20 + (i1 - 1) * 8)), ZeroValue_1_000_000_000);
                    // Qут and Qсум are added outside the loop because systems 4 and 5 were defined
                    // with their own names. The loop covers only Qтс1..3.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qут"], "Qут", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 44)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qсум"], "Qсум", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 52)), ZeroValue_1_000_000_000);

                    // For i1 = 3 the offset is 60 + 2*8 = 76, and Mут follows at 84 and Mсум at
                    // 92.
                    for (i1 = 1; i1 <= 3; i1++) args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i1], "Mтс" + i1, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 60 + (i1 - 1) * 8)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mут"], "Mут", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 84)), ZeroValue_1_000_000_000);
                    // Mсум ends at 100, where the working-time counters begin.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mсум"], "Mсум", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 92)), ZeroValue_1_000_000_000);

                    // The working-time counters for ТС1..3 are at 100..111, followed by the leak
                    // and sum systems at 112 and 116. The fault-time counters follow the same
                    // pattern from 120.
                    for (i1 = 1; i1 <= 3; i1++) args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс" + i1], "Tрабтс" + i1, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 100 + (i1 - 1) * 4)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабут"], "Tрабут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 112)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабсум"], "Tрабсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 116)), ZeroValue_UInt32);
                    // For i1 = 2 the offset is 120 + 4 = 124. Tфут at 132 and Tфсум at 136 follow
                    // the three system counters.
                    for (i1 = 1; i1 <= 3; i1++) args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс" + i1], "Tошдтс" + i1, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 120 + (i1 - 1) * 4)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tфут"], "Tфут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 132)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tфсум"], "Tфсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 136)), ZeroValue_UInt32);

                    // Each of ТС1..3 has a 32-byte group: the Q and M doubles, then the four Tнс
                    // counters. ТС1 starts at 140, ТС2 at 172 and ТС3 at 204.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 140)), ZeroValue_1_000_000_000);
                    // Mтс1_штат follows Qтс1_штат by 8 bytes, and the four Tнс counters of ТС1
                    // follow at 156, 160, 164 and 168.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 148)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 156)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 160)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 164)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 168)), ZeroValue_UInt32);

                    // ТС2's group starts at 140 + 32 = 172, with the Tнс counters from 188.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 172)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 180)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 188)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 192)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 196)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 200)), ZeroValue_UInt32);

                    // ТС3's group starts at 172 + 32 = 204. Its last Tнс counter ends at 236,
                    // where СостТС starts.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3_штат"], "Qтс3_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 204)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3_штат"], "Mтс3_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(Double), 8, 212)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс3"], "Tнс1тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 220)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс3"], "Tнс2тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 224)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс3"], "Tнс3тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 228)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс3"], "Tнс4тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 232)), ZeroValue_UInt32);

                    // СостТС is 4 bytes wide at 236, followed by СостТСинт at 240.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТС"], "СостТС", new TableFieldDataType(typeof(Byte[]), 4), new RealDeviceDataType(typeof(Byte[]), 4, 236)));
                    // СостТСинт ends at 242, the block size given for 239171.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 240)));

                    break;
                // The event log has its own index-keyed layout. Its five fields are plain
                // Fields.Add entries with no measure parameter, no DefineMakeDelta and no event
                // pair.
                case 239178://Журнал событий
                    // Index has no device data type, so it is filled in rather than read from the
                    // record bytes.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    // Time comes from the first four bytes of each 16-byte record, the same offset
                    // the archive layouts use.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // The parameter index is at 6. Bytes 4..5 are not mapped to any field.
                    args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(UInt16)), TableFieldDataType.None, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                    // The new and previous values are kept as raw 4-byte fields and stored as
                    // strings.
                    args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(String)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 8)));
                    // ПрежЗначПар occupies bytes 12 to 15, so the record ends at 16, the block
                    // size of 239178.
                    args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(String)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 12)));
                    break;
                // The three combined tables share this case, so hour, day and month records are
                // split into blocks the same way.
                case 239179:
                case 239180:
                case 239181:
                    // Offsets in this table start again at 0 inside each block. Archive number 0
                    // is the 215-byte block with the same layout as 239169; archive 1 follows
                    // 239170 and archive 2 follows 239171.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 0)));

                    // Block 0 fields repeat the 239169 offsets, with archive number 0 added. An
                    // offset changed in one of the two cases and not the other would make the
                    // tables read different bytes for the same name.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 4, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 12, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 20, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 28, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 36, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 44, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 52, 0)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 60, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 68, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 76, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 84, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 92, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 100, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M6"], "M6", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 108, 0)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 116, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 120, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 124, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 128, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст5"], "Tпуст5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 132, 0)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tпуст6"], "Tпуст6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 136, 0)), ZeroValue_UInt32);

                    // For i = 1 the offset is 140 inside block 0, the same as in the separate
                    // first-layout table.
                    for (i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int16), 2, 140 + (i - 1) * 2, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 152)));

                    // Pressures keep the 154 + (i-1)*2 offsets inside block 0, and Pхв and Pатм
                    // stay at 166 and 168.
                    for (i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 154 + (i - 1) * 2, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 166, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 168, 0)));

                    // Status words in block 0 keep the offsets of the separate tables: СостПР at
                    // 170 + (i-1)*3, СостПТ at 188 + (i-1)*2 and СостПД at 200 + (i-1)*2.
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 3, 170 + (i - 1) * 3, 0)));
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 188 + (i - 1) * 2, 0)));
                    for (i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 200 + (i - 1) * 2, 0)));

                    // СостЭнтальп and СостТСинт close block 0 at 212 and 213, so block 0 again
                    // ends at 215, the first share of the 532-byte size.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостЭнтальп"], "СостЭнтальп", TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 212, 0)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТСинт"], "СостТСинт", new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 213, 0)));

                    // Each block carries its own time stamp at offset 0, so blocks 1 and 2 are
                    // stored as separate fields, Time_1 and Time_2.
                    args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 1)));

                    // Offsets in block 1 restart at 4 for V7, exactly as in the 239170 layout.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V7"], "V7", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 4, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V8"], "V8", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 12, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V9"], "V9", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 20, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M7"], "M7", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 28, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M8"], "M8", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 36, 1)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M9"], "M9", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 44, 1)), ZeroValue_1_000_000_000);

                    // The Tсигн counters keep offsets 52, 56 and 60 inside block 1.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн7"], "Tсигн7", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 52, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн8"], "Tсигн8", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 56, 1)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tсигн9"], "Tсигн9", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 60, 1)), ZeroValue_UInt32);

                    // This uses the same 3-byte layout as 239170, counted from channel 7, but
                    // inside archive block 1.
                    for (i = 7; i <= 9; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 3, 64 + (i - 7) * 3, 1)));

                    // Time_2 is read from offset 0 of block 2. Block 2 is the third share of the
                    // combined size, at 242 bytes.
                    args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 2)));

                    // Block 2 follows the 239171 layout: time counters at 4..19, energies from 20,
                    // masses from 60, working times from 100, fault times from 120, then the
                    // ТС1..3 groups from 140.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 4, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 8, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 12, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 16, 2)), ZeroValue_Int32);

                    // For i = 2 the offset is 20 + 8 = 28 inside block 2, matching Qтс2 in the
                    // separate table.
                    for (i = 1; i <= 3; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 20 + (i - 1) * 8, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qут"], "Qут", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 44, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qсум"], "Qсум", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 52, 2)), ZeroValue_1_000_000_000);

                    for (i = 1; i <= 3; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 60 + (i - 1) * 8, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mут"], "Mут", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 84, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mсум"], "Mсум", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 92, 2)), ZeroValue_1_000_000_000);

                    for (i = 1; i <= 3; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабтс" + i], "Tрабтс" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 100 + (i - 1) * 4, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабут"], "Tрабут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 112, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tрабсум"], "Tрабсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 116, 2)), ZeroValue_UInt32);
                    // For i = 3 the offset is 120 + 2*4 = 128, followed by Tфут at 132 and Tфсум
                    // at 136.
                    for (i = 1; i <= 3; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tошдтс" + i], "Tошдтс" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 120 + (i - 1) * 4, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tфут"], "Tфут", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 132, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tфсум"], "Tфсум", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 136, 2)), ZeroValue_UInt32);

                    // The 32-byte system groups again start at 140, 172 and 204 inside block 2.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 140, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 148, 2)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 156, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 160, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 164, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 168, 2)), ZeroValue_UInt32);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 172, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 180, 2)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 188, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 192, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 196, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 200, 2)), ZeroValue_UInt32);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс3_штат"], "Qтс3_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 204, 2)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс3_штат"], "Mтс3_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Double), 8, 212, 2)), ZeroValue_1_000_000_000);

                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс1тс3"], "Tнс1тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 220, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс2тс3"], "Tнс2тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 224, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс3тс3"], "Tнс3тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 228, 2)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнс4тс3"], "Tнс4тс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 232, 2)), ZeroValue_UInt32);

                    // Block 2 of the combined table maps СостТС at 236 but has no field at 240.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостТС"], "СостТС", new TableFieldDataType(typeof(Byte[]), 4), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 4, 236, 2)));

                    break;
            }
        }

        /// <summary>
        /// Branches match single status words by exact name and match СостПТ and СостПД by prefix.
        /// The prefix match covers СостПТ1..6 and СостПД1..6, the only ones defined. The first
        /// matching branch wins.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Each group name selects its own bit meanings. A group whose name matches no branch
            // gets no events.
            if (args.EquipEventGroup.Name == "СостТСинт")
            {
                // Bit numbers are positions within the status word. СостТСинт defines bits 0 to 9,
                // and any higher bit has no event.
                args.DefineEquipEvent(0, "Сброс накопленных значений по команде");
                args.DefineEquipEvent(1, "Ошибка итоговых накопленных значений при рестарте");
                args.DefineEquipEvent(2, "Ошибка накопленных значений для архивных интервалов при рестарте");
                args.DefineEquipEvent(3, "Ошибка параметров при рестарте");
                // Service mode and setup mode are both reported as the device being out of working
                // mode.
                args.DefineEquipEvent(4, "Режим Сервис")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(5, "Режим Настройка")
                    .DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(6, "Перевод времени");
                // Bit 7 is reported as a device shutdown.
                args.DefineEquipEvent(7, "Отсутствие питания")
                    .DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                // Bits 8 and 9 carry only text, with no common meaning, unlike bits 4, 5 and 7.
                args.DefineEquipEvent(8, "Пустая запись");
                args.DefineEquipEvent(9, "Ошибка контрольной суммы архивной записи");
            }
            else if (
                 args.EquipEventGroup.Name.Equals("СостПР1") || args.EquipEventGroup.Name.Equals("СостПР2") || args.EquipEventGroup.Name.Equals("СостПР3") ||
                 args.EquipEventGroup.Name.Equals("СостПР4") || args.EquipEventGroup.Name.Equals("СостПР5") || args.EquipEventGroup.Name.Equals("СостПР6"))
            {
                // Channels 1..6 define bit 0, while channels 7..9 define bit 12 instead. The rest
                // of the list, bits 5, 13 and 15 to 20, is the same in both branches.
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
            else if (
                 args.EquipEventGroup.Name.Equals("СостПР7") || args.EquipEventGroup.Name.Equals("СостПР8") || args.EquipEventGroup.Name.Equals("СостПР9"))
            {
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
                // The СостПТ list uses bits 0 to 4 and 8 to 12. Bits 5 to 7 have no event.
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
                // СостПД defines bits 1, 2, 4, 5 and 8 to 12. Bits 0, 3, 6 and 7 have no event.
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
                // Bits 0 to 5 follow channels 1 to 6 and bit 6 is the cold-water value. All seven
                // bits fit the single byte that СостЭнтальп occupies at offset 212.
                args.DefineEquipEvent(0, "h1,ρ1: ошибка вычисления");
                args.DefineEquipEvent(1, "h2,ρ2: ошибка вычисления");
                args.DefineEquipEvent(2, "h3,ρ3: ошибка вычисления");
                args.DefineEquipEvent(3, "h4,ρ4: ошибка вычисления");
                args.DefineEquipEvent(4, "h5,ρ5: ошибка вычисления");
                args.DefineEquipEvent(5, "h6,ρ6: ошибка вычисления");
                args.DefineEquipEvent(6, "hхв,ρхв: ошибка вычисления");
            }
            else if (args.EquipEventGroup.Name == "СостТС")
            {
                // СостТС uses bits 0 to 24, which fit the 4-byte field read from offset 236. Bits
                // 5 to 16 are four НС bits per system, in the order ТС1, ТС2, ТС3.
                args.DefineEquipEvent(0, "ТС1 ошибка датчиков");
                args.DefineEquipEvent(1, "ТС2 ошибка датчиков");
                args.DefineEquipEvent(2, "ТС3 ошибка датчиков");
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
                args.DefineEquipEvent(13, "ТС3 НС1");
                args.DefineEquipEvent(14, "ТС3 НС2");
                args.DefineEquipEvent(15, "ТС3 НС3");
                args.DefineEquipEvent(16, "ТС3 НС4");
                args.DefineEquipEvent(17, "ТС1 используется зимний сезон");
                args.DefineEquipEvent(18, "ТС1 используется летний сезон");
                args.DefineEquipEvent(19, "ТС2 используется зимний сезон");
                args.DefineEquipEvent(20, "ТС2 используется летний сезон");
                args.DefineEquipEvent(21, "ТС3 используется зимний сезон");
                args.DefineEquipEvent(22, "ТС3 используется летний сезон");
                args.DefineEquipEvent(23, "ТС утечка  используется зимний сезон");
                args.DefineEquipEvent(24, "ТС утечка используется летний сезон");
            }
            else if (args.EquipEventGroup.Name == "НС")
            {
                // НС defines bits 0 to 6 only. A set bit above 6 produces no named event.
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
                // НСчасов starts at bit 4, and bits 7 to 10 all carry the same text.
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
                // НСпамяти defines four bits, a read and a write bit for each of two memory chips.
                args.DefineEquipEvent(0, "Ошибка чтения A1.DD1 (flash)");
                args.DefineEquipEvent(1, "Ошибка записи A1.DD1 (flash)");
                args.DefineEquipEvent(2, "Ошибка чтения A1.DD2 (FRAM)");
                args.DefineEquipEvent(3, "Ошибка записи A1.DD2 (FRAM)");
            }
            else if (args.EquipEventGroup.Name == "НСпамятиflash" || args.EquipEventGroup.Name == "НСпамятиFRAM")
            {
                // Both memory group names reach this branch, so their bits 0 to 3 always mean the
                // same four errors.
                args.DefineEquipEvent(0, "Ошибка обмена");
                args.DefineEquipEvent(1, "Ошибка идентификации");
                args.DefineEquipEvent(2, "Ошибка очистки");
                args.DefineEquipEvent(3, "Ошибка записи");
            }
            else if (args.EquipEventGroup.Name == "НСвнеш")
            {
                // НСвнеш defines bits 0 to 2 only.
                args.DefineEquipEvent(0, "Ошибка чтения информации о модуле");
                args.DefineEquipEvent(1, "Ошибка чтения параметров");
                args.DefineEquipEvent(2, "Ошибка записи параметров");
            }
        }

        #endregion

        #region Database

        /// <summary>
        /// Each args.Define call binds one or more parameter ids to a formatter. DefineValues takes
        /// either a plain text list, whose position gives the code starting at 0, or explicit
        /// (code, text) pairs. DefineFunc takes a lambda that turns the raw value string into text.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Определение значений AT
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238001, 238007),
                "1200 бит/с", "2400 бит/с", "4800 бит/с", "9600 бит/с", "19200 бит/с", "38400 бит/с", "57600 бит/с", "115200 бит/с"
                );
            // Multi-id calls such as args.Define(238003, 238009) go through
            // EquipTypeParamInfoEx.DefineValues, so one list serves every listed id.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238003, 238009),
                "прямое", "модемное"
                );
            // This list names only code 0.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238004, 238010),
                "нет автоответа"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238005, 238011),
                "запись разрешена", "запись запрещена"
                );

            // Plain lists here are positional, so 0 is отключён and 1 is включён.
            args.Define(238013).DefineValues("отключён", "включён");
            // Code 2 names the G2 season mode, and code 3 combines it with the date.
            args.Define(238014).DefineValues("не используются", "сезон по дате", "сезон по G2 (при ошибке измерения Gv2: по дате)", "сезон по G2 и дате");
            args.Define(239368).DefineValues("удалённая установки дат в режиме Работа запрещена", "удалённая установки дат в режиме Работа разрешена");

            // These lists start at -1, which means the channel is switched off.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238015, 238016, 238017, 238018, 238019, 238020),
                new ValueTuple<int, string>(-1, "канал t отключён"),
                new ValueTuple<int, string>(0, "ПТ не используется, t=t.дог"),
                new ValueTuple<int, string>(1, "Pt100/0,00385"),
                new ValueTuple<int, string>(2, "100П/0,00391"),
                new ValueTuple<int, string>(3, "Pt500/0,00385"),
                new ValueTuple<int, string>(4, "500П/0,00391"),
                new ValueTuple<int, string>(5, "Pt1000/0,00385"),
                new ValueTuple<int, string>(6, "1000П/0,00391"));
            // These six ids share one two-entry list. Code 0 stops the calculation and code 1 uses
            // t.дог.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238021, 238022, 238023, 238024, 238025, 238026),
                "t=0, стоп расч.", "t=t.дог"
                );

            // Twenty-one ids share the same two texts, 0 for не используются and 1 for
            // используются.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238027, 238028, 238029, 238030, 238031, 238032, 238058, 238059, 238060, 238061, 238062, 238063, 238151, 238152, 238153, 238154, 238155, 238156, 238157, 238158, 238159),
                "не используются", "используются"
                );
            // Position 0 is "T" and positions 1..14 name the masses and system masses, so fifteen
            // values are accepted.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238033, 238034, 238035, 238036, 238037, 238038, 238064, 238065, 238066, 238067, 238068, 238069),
                "T", "M1", "M2", "M3", "M4", "M5", "M6", "M7", "M8", "M9", "Mтс1", "Mтс2", "Mтс3", "Mут", "Mсум"
                );
            // Codes 3 to 8 name t1 to t6, so code minus 2 gives the temperature channel; 5 shows
            // t3. Code -1 switches tхв off.
            args.Define(238039).DefineValues(
                new ValueTuple<int, string>(-1, "канал tхв отключён"), new ValueTuple<int, string>(0, "договорное"), new ValueTuple<int, string>(1, "удалённое"), new ValueTuple<int, string>(2, "договорное сезонное"),
                new ValueTuple<int, string>(3, "t1"), new ValueTuple<int, string>(4, "t2"), new ValueTuple<int, string>(5, "t3"), new ValueTuple<int, string>(6, "t4"), new ValueTuple<int, string>(7, "t5"), new ValueTuple<int, string>(8, "t6"));

            // Pressure channel types run from -1, switched off, through 0, which uses P.дог, to
            // the three current-signal ranges at 1 to 3.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238040, 238041, 238042, 238043, 238044, 238045),
                new ValueTuple<int, string>(-1, "канал P отключён"),
                new ValueTuple<int, string>(0, "ПД не используется, P=P.дог"),
                new ValueTuple<int, string>(1, "токовый сигнал 0 .. 5 мА"),
                new ValueTuple<int, string>(2, "токовый сигнал 0 .. 20 мА"),
                new ValueTuple<int, string>(3, "токовый сигнал 4 .. 20 мА"));
            // Code 0 is absolute pressure and code 1 is pressure relative to atmospheric.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238046, 238047, 238048, 238049, 238050, 238051),
                "абсолютное", "избыточное (к атмосферному)"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238052, 238053, 238054, 238055, 238056, 238057),
                "P=0, стоп расч.", "P=P.дог"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238070, 238071, 238072, 238073, 238074, 238075),
                "работа", "ошибка"
                );
            // The list is positional: 0 is договорное, 1 is удалённое, and 2 to 7 are P1 to P6.
            args.Define(238076).DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4", "P5", "P6");
            // Pатм has only codes -1, 0 and 1, so it cannot take a value from a channel.
            args.Define(238077).DefineValues(new ValueTuple<int, string>(-1, "канал Pатм отключён"), new ValueTuple<int, string>(0, "договорное"), new ValueTuple<int, string>(1, "удалённое"));
            // Each of these six ids has its own list because the temperature name changes. Code n
            // from 1 to 6 pairs it with Pn, and code 7 pairs it with Pхв.
            args.Define(238078).DefineValues("0, стоп расч.", "по t1, P1", "по t1, P2", "по t1, P3", "по t1, P4", "по t1, P5", "по t1, P6", "по t1, Pхв");
            args.Define(238079).DefineValues("0, стоп расч.", "по t2, P1", "по t2, P2", "по t2, P3", "по t2, P4", "по t2, P5", "по t2, P6", "по t2, Pхв");
            args.Define(238080).DefineValues("0, стоп расч.", "по t3, P1", "по t3, P2", "по t3, P3", "по t3, P4", "по t3, P5", "по t3, P6", "по t3, Pхв");
            args.Define(238081).DefineValues("0, стоп расч.", "по t4, P1", "по t4, P2", "по t4, P3", "по t4, P4", "по t4, P5", "по t4, P6", "по t4, Pхв");
            args.Define(238082).DefineValues("0, стоп расч.", "по t5, P1", "по t5, P2", "по t5, P3", "по t5, P4", "по t5, P5", "по t5, P6", "по t5, Pхв");
            args.Define(238083).DefineValues("0, стоп расч.", "по t6, P1", "по t6, P2", "по t6, P3", "по t6, P4", "по t6, P5", "по t6, P6", "по t6, Pхв");

            // The six channels sharing this list only go up to code 1. The lists for 238090 and
            // for 238091 and 238092 below add logical and signal codes.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238084, 238085, 238086, 238087, 238088, 238089),
                new ValueTuple<int, string>(-1, "канал расхода/логический отключён"),
                new ValueTuple<int, string>(0, "не используется, Gv=Gv.дог"),
                new ValueTuple<int, string>(1, "импульсный сигнал ПР")
                );
            // Only 238090 adds code 5, the Gv2 direction signal. This matches channel 2 being the
            // one with a reverse part.
            args.Define(238090).DefineValues(
                new ValueTuple<int, string>(-1, "канал расхода/логический отключён"),
                new ValueTuple<int, string>(0, "не используется, Gv=Gv.дог"),
                new ValueTuple<int, string>(1, "импульсный сигнал ПР"),
                new ValueTuple<int, string>(2, "логический сигнал ПР"),
                new ValueTuple<int, string>(3, "сигнал отсутствия ПР"),
                new ValueTuple<int, string>(4, "сигнал пустой трубы ПР"),
                new ValueTuple<int, string>(5, "сигнал направления Gv2")
                );
            // 238091 and 238092 have codes up to 4, one fewer than 238090.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238091, 238092),
                new ValueTuple<int, string>(-1, "канал расхода/логический отключён"),
                new ValueTuple<int, string>(0, "не используется, Gv=Gv.дог"),
                new ValueTuple<int, string>(1, "импульсный сигнал ПР"),
                new ValueTuple<int, string>(2, "логический сигнал ПР"),
                new ValueTuple<int, string>(3, "сигнал отсутствия ПР"),
                new ValueTuple<int, string>(4, "сигнал пустой трубы ПР")
                );

            args.Define(238093).DefineValues("не используется", "используется");

            // Nine ids, one for each of channels 1 to 9, share the two level texts.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238094, 238095, 238096, 238097, 238098, 238099, 238100, 238101, 238102),
                "низкий", "высокий"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238103, 238104, 238105, 238106, 238107, 238108, 238109, 238110, 238111),
                "отключена", "включена"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238112, 238113, 238114, 238115, 238116, 238117, 238118, 238119, 238120),
                "Gv=0, стоп расч.", "Gv=Gv.дог"
                );
            // Six ids share this list, and both codes set Gv to zero.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238121, 238122, 238123, 238124, 238125, 238126),
                "Gv=0, стоп расч.", "Gv=0"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238127, 238128, 238129, 238130, 238131, 238132),
                "не учитывается в НС4", "учитывается в НС4"
                );
            // Four codes, 0 to 3, while the list below for the other nine ids has three.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238133, 238134, 238135, 238136, 238137, 238138, 238139, 238140, 238141),
                "Gv=0, стоп расч.", "Gv=Gv.и", "Gv=Gv.нм", "Gv=Gv.дог"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238142, 238143, 238144, 238145, 238146, 238147, 238148, 238149, 238150),
                "Gv=0, стоп расч.", "Gv=Gv.и", "Gv=Gv.дог"
                );

            // Code -1 maps to the text "0". Codes 0 to 5 name densities 1 to 6, and code 6 the
            // cold-water density.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238160, 238161, 238162, 238163, 238164, 238165, 238166, 238167, 238168),
                new ValueTuple<int, string>(-1, "0"),
                new ValueTuple<int, string>(0, "плотность 1"),
                new ValueTuple<int, string>(1, "плотность 2"),
                new ValueTuple<int, string>(2, "плотность 3"),
                new ValueTuple<int, string>(3, "плотность 4"),
                new ValueTuple<int, string>(4, "плотность 5"),
                new ValueTuple<int, string>(5, "плотность 6"),
                new ValueTuple<int, string>(6, "плотность хв")
                );
            // Code n from 1 to 9 names Gvn, and 0 means not used.
            args.Define(239362).DefineValues("не используется", "Gv1", "Gv2", "Gv3", "Gv4", "Gv5", "Gv6", "Gv7", "Gv8", "Gv9");
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238169, 238170, 238173),
                "не задан", "СО", "ГВ", "ТС", "хв"
                );
            // 238171 adds code 5, подпитка, to the list that 238169, 238170 and 238173 share.
            args.Define(238171).DefineValues("не задан", "СО", "ГВ", "ТС", "хв", "подпитка");
            // Only the codes 0 and 6 are named for this parameter.
            args.Define(238172).DefineValues(new ValueTuple<int, string>(0, "не задан"), new ValueTuple<int, string>(6, "утечки"));
            // A negative code names the same transducer as the positive one, but placed on the
            // return pipe instead of the supply pipe.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238174, 238175, 238176),
                new ValueTuple<int, string>(-6, "ПР6 на обратном трубопроводе"),
                new ValueTuple<int, string>(-5, "ПР5 на обратном трубопроводе"),
                new ValueTuple<int, string>(-4, "ПР4 на обратном трубопроводе"),
                new ValueTuple<int, string>(-3, "ПР3 на обратном трубопроводе"),
                new ValueTuple<int, string>(-2, "ПР2 на обратном трубопроводе"),
                new ValueTuple<int, string>(-1, "ПР1 на обратном трубопроводе"),
                new ValueTuple<int, string>(0, "нет"),
                new ValueTuple<int, string>(1, "ПР1 на подающем трубопроводе"),
                new ValueTuple<int, string>(2, "ПР2 на подающем трубопроводе"),
                new ValueTuple<int, string>(3, "ПР3 на подающем трубопроводе"),
                new ValueTuple<int, string>(4, "ПР4 на подающем трубопроводе"),
                new ValueTuple<int, string>(5, "ПР5 на подающем трубопроводе"),
                new ValueTuple<int, string>(6, "ПР6 на подающем трубопроводе")
                );
            // Four ids share the reaction to an error. Code 0 stops with E and Gm equal to zero.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238177, 238178, 238179, 238180),
                "стоп (E,Gm=0)", "E,Gm=дог"
                );
            // 238182 to 238185 each have their own identical two-entry list. 238186 below names
            // code 0 only.
            args.Define(238182).DefineValues("не используются", "используются");
            args.Define(238183).DefineValues("не используются", "используются");
            args.Define(238184).DefineValues("не используются", "используются");
            args.Define(238185).DefineValues("не используются", "используются");
            args.Define(238186).DefineValues("не используются");
            // The three mass-balance modes differ in whether a lower bound is checked.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238187, 238188, 238189),
                "баланс масс отключён", "стандартное условие: Gm.под < Gm.обр < Gm.под * Кпр", "полное условие: Gm.под / Кпр < Gm.обр < Gm.под * Кпр"
                );
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238190, 238191, 238192),
                "Gm.обр = Gm.под", "Gm.под = Gm.обр", "Gm.под,Gm.обр = (Gm.под + Gm.обр)/2"
                );
            // Twelve ids share the four-value list.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238193, 238194, 238195, 238196, 238197, 238198, 238199, 238200, 238201, 238202, 238203, 238204),
                "отключён", "включён", "включён зимой", "включён летом"
                );
            // The value is parsed as a byte and decoded bit by bit below.
            args.Define(238205).DefineFunc(value =>
            {
                // Bits 0..2 pick the enthalpy index (stored one less) and bits 3..4 pick the
                // formula. Example: 19 = 0b10011 gives num 4 and formula 2, so the text is
                // "Мут*(h4-hхв)". byte.Parse throws on text that is not a number from 0 to 255.
                var byteValue = byte.Parse(value); int num = (byteValue & 0x7) + 1;
                // Worked example: 10 = 0b01010 gives num 3 and formula 1, so the text is "Мут*hхв"
                // and num is not used. Bits 5 to 7 do not affect the text.
                switch ((byteValue >> 3) & 3) { case 0: return "0"; case 1: return "Мут*hхв"; case 2: return "Мут*(h" + num + "-hхв)"; case 3: return "Мут*h" + num; default: return value; }
            });

            // Измерительная схема
            args.Define(239182).DefineValues("не используется", "используется");

            // Each unit list is positional, so code 0 is always the first unit shown.
            args.Define(238209).DefineValues("МПа", "кгс/см2", "бар");
            args.Define(238210).DefineValues("МПа", "кгс/см2", "бар", "м вод.ст.");
            args.Define(238211).DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
            args.Define(238212).DefineValues("МДж/т", "Мкал/т");
            args.Define(238213).DefineValues("имп/л", "имп/м3");
            args.Define(238214).DefineValues("м3/ч", "л/мин");
            args.Define(238215).DefineValues("т/ч", "кг/мин");
            args.Define(238216).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
            args.Define(238217).DefineValues("Гкал", "ГДж", "МВт*ч");
            args.Define(239263).DefineValues("не отображается", "отображается");

            // Code 0 is Работа, 1 is Сервис and 2 is Настройка. 238597 further down uses the same
            // list.
            args.Define(238218).DefineValues("Работа", "Сервис", "Настройка");
            // Ten ids share the no-operation and start texts.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238219, 238220, 238221, 238222, 238223, 238224, 238225, 238226, 238227, 238228),
                "нет операции", "запуск"
                );
            // Key codes skip 4 to 8, so the list needs explicit pairs.
            args.Define(238229).DefineValues(
                new ValueTuple<int, string>(1, "Выход"), new ValueTuple<int, string>(2, "Вверх"), new ValueTuple<int, string>(3, "Вход"),
                new ValueTuple<int, string>(9, "Влево"), new ValueTuple<int, string>(10, "Вниз"), new ValueTuple<int, string>(11, "Вправо"));

            // Codes jump from 11 to 22 and from 25 to 31, so explicit pairs are needed. Code 0 is
            // the user-defined scheme.
            args.Define(239184).DefineValues(
                new ValueTuple<int, string>(0, "Пользовательская"),
                new ValueTuple<int, string>(1, "A1"), new ValueTuple<int, string>(2, "A2"), new ValueTuple<int, string>(3, "A3"),
                new ValueTuple<int, string>(4, "A4"), new ValueTuple<int, string>(5, "A5"), new ValueTuple<int, string>(6, "A6"),
                new ValueTuple<int, string>(7, "A7"), new ValueTuple<int, string>(8, "A8"), new ValueTuple<int, string>(9, "A9"),
                new ValueTuple<int, string>(10, "A10"), new ValueTuple<int, string>(11, "A11"),
                new ValueTuple<int, string>(22, "B1"), new ValueTuple<int, string>(23, "B2"), new ValueTuple<int, string>(24, "B3"),
                new ValueTuple<int, string>(25, "B4"), new ValueTuple<int, string>(31, "A9.з + B2.л"), new ValueTuple<int, string>(32, "A10.з + B4.л"),
                new ValueTuple<int, string>(33, "A11.з + B1.л")
                );
            // Code 2 is Стандартная and code 1 is Пользовательская.
            args.Define(239367).DefineValues(new ValueTuple<int, string>(0, "нет"), new ValueTuple<int, string>(1, "Пользовательская"), new ValueTuple<int, string>(2, "Стандартная"));

            // One formatter serves all twenty-one transducer assignments.
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238255, 238256, 238257, 238258, 238259, 238260, 238261, 238262, 238263, 238264, 238265, 238266, 238267, 238268, 238269, 238270, 238271, 238272, 238273, 238274, 238275),
                strValue =>
                {
                    // The low byte names the pipeline role and the high byte names the heating
                    // system it belongs to. Example: 515 = 0x0203 gives "ГВ.под в ТС2". A code
                    // with no case leaves its part empty, so the result keeps a stray space.
                    UInt16 value = UInt16.Parse(strValue);
                    // Example: 0x0106 gives low byte 6, ТС.обр, and high byte 1, so the text is
                    // "ТС.обр в ТС1".
                    var opByte = value & 0xFF;
                    var tsByte = (value >> 8) & 0xFF;
                    var opStr = "";

                    switch (opByte)
                    {
                        case 0: opStr = "не задано"; break;
                        case 1: opStr = "СО.под"; break;
                        case 2: opStr = "СО.обр"; break;
                        case 3: opStr = "ГВ.под"; break;
                        case 4: opStr = "ГВ.цирк"; break;
                        case 5: opStr = "ТС.под"; break;
                        case 6: opStr = "ТС.обр"; break;
                        case 7: opStr = "подпитка"; break;
                        case 8: opStr = "хв"; break;
                    }

                    var tsStr = "";
                    // Only high bytes 0 to 3 have text, and 0 gives "ТС не задана".
                    switch (tsByte)
                    {
                        case 0: tsStr = "ТС не задана"; break;
                        case 1: tsStr = "в ТС1"; break;
                        case 2: tsStr = "в ТС2"; break;
                        case 3: tsStr = "в ТС3"; break;
                    }

                    strValue = opStr + " " + tsStr;
                    return strValue;
                });
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(239353, 239354, 239355, 239356, 239357, 239358, 239359, 239360, 239361),
                strValue =>
                {
                    // The low byte is the flow transducer model and the high byte is its pulse
                    // output mode. Example: 261 = 0x0105 gives "ЭР440/32 100 Гц при Gv.max".
                    UInt16 value = UInt16.Parse(strValue);
                    // Example: 0x030E gives model 14, ЭР470/10, and mode 3, so the text is
                    // "ЭР470/10 500 Гц при Gv.max".
                    var opByte = value & 0xFF;
                    var modeByte = (value >> 8) & 0xFF;
                    var opStr = "";

                    switch (opByte)
                    {
                        case 0: opStr = "Пользов."; break;
                        case 1: opStr = "ЭР440/10"; break;
                        case 2: opStr = "ЭР440/15"; break;
                        case 3: opStr = "ЭР440/20"; break;
                        case 4: opStr = "ЭР440/25"; break;
                        case 5: opStr = "ЭР440/32"; break;
                        case 6: opStr = "ЭР440/40"; break;
                        case 7: opStr = "ЭР440/50"; break;
                        case 8: opStr = "ЭР440/65"; break;
                        case 9: opStr = "ЭР440/80"; break;
                        case 10: opStr = "ЭР440/100"; break;
                        case 11: opStr = "ЭР440/150"; break;
                        case 12: opStr = "ЭР440/200"; break;
                        case 13: opStr = "ЭР440/300"; break;
                        case 14: opStr = "ЭР470/10"; break;
                        case 15: opStr = "ЭР470/15"; break;
                        case 16: opStr = "ЭР470/20"; break;
                        case 17: opStr = "ЭР470/25"; break;
                        case 18: opStr = "ЭР470/32"; break;
                        case 19: opStr = "ЭР470/40"; break;
                        case 20: opStr = "ЭР470/50"; break;
                        case 21: opStr = "ЭР470/65"; break;
                        case 22: opStr = "ЭР470/80"; break;
                        case 23: opStr = "ЭР470/100"; break;
                        case 24: opStr = "ЭР470/150"; break;
                        case 25: opStr = "ЭР470/200"; break;
                        case 26: opStr = "ЭР470/300"; break;
                    }

                    var modeStr = "";
                    // Modes 0 and 1 give 100 Гц and modes 2 and 3 give 500 Гц. Even modes refer to
                    // 0,5 Gv.max and odd modes to Gv.max.
                    switch (modeByte)
                    {
                        case 0: modeStr = "100 Гц при 0,5 Gv.max"; break;
                        case 1: modeStr = "100 Гц при Gv.max"; break;
                        case 2: modeStr = "500 Гц при 0,5 Gv.max"; break;
                        case 3: modeStr = "500 Гц при Gv.max"; break;
                    }

                    strValue = opStr + " " + modeStr;
                    return strValue;
                });

            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238276, 238277, 238278, 238279, 238280, 238281),
                value =>
                {
                    // Each of bits 0..5 adds one flow transducer to the list. Example: 5 gives
                    // "для ПР1, ПР3". A value with none of these bits set gives "не используется",
                    // and higher bits are ignored.
                    Byte byteValue = Byte.Parse(value);

                    // Bits are checked from 0 upward, so the list is always in ПР1 to ПР6 order.
                    // 0x24 gives "для ПР3, ПР6".
                    var items = new List<string>();
                    if (SystemMessageHelper.HasBit(byteValue, 0)) items.Add("ПР1");
                    if (SystemMessageHelper.HasBit(byteValue, 1)) items.Add("ПР2");
                    if (SystemMessageHelper.HasBit(byteValue, 2)) items.Add("ПР3");
                    if (SystemMessageHelper.HasBit(byteValue, 3)) items.Add("ПР4");
                    if (SystemMessageHelper.HasBit(byteValue, 4)) items.Add("ПР5");
                    if (SystemMessageHelper.HasBit(byteValue, 5)) items.Add("ПР6");

                    // Zero reaches this return, and so does a value with only bits 6 and 7 set,
                    // such as 192.
                    if (items.Count <= 0)
                        return "не используется";

                    return "для " + string.Join(", ", items);
                });

            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238291, 238292, 238293),
                value =>
                {
                    // Unpacks a 16-bit formula word. Bits 0..2 hold the operation code. Bits 3..5
                    // and 6..8 hold the two mass indexes, bits 9..11 and 12..14 the two enthalpy
                    // indexes, each stored one less than shown. Bit 15 holds the sign. Example:
                    // 8707 = 3 | (1 << 9) | (2 << 12) gives opCode 3, m1 1, h1 2, h2 3, so the
                    // text is "M1*(h2-h3)".
                    UInt16 value16 = UInt16.Parse(value);
                    // The 0x7 mask keeps three bits, so opCode is always 0 to 7 and each value has
                    // a case below.
                    Int32 opCode = value16 & 0x7;
                    int m1 = ((value16 >> 3) & 0x7) + 1;
                    int m2 = ((value16 >> 6) & 0x7) + 1;
                    int h1 = ((value16 >> 9) & 0x7) + 1;
                    int h2 = ((value16 >> 12) & 0x7) + 1;
                    // A clear bit 15 gives '-' and a set bit 15 gives '+'. The sign is only used
                    // by operation codes 4..7, which combine two terms.
                    char sign = ((value16 >> 15) & 0x1) == 0 ? '-' : '+';

                    switch (opCode)
                    {
                        case 0: return "ТС отключена";
                        // An enthalpy field of 5 decodes to index 6, which this operation shows as
                        // the cold-water enthalpy hхв rather than h6.
                        case 1: if (h1 != 6) return "M" + m1 + "*h" + h1; else return "M" + m1 + "*hхв";
                        // Operation 2 uses neither h2 nor m2, and operation 3 uses h2 but not m2.
                        case 2: return "M" + m1 + "*(h" + h1 + "-hхв)";
                        case 3: return "M" + m1 + "*(h" + h1 + "-h" + h2 + ")";
                        // Example: 37004 = 0x8000 | 4 | (1 << 3) | (2 << 6) | (1 << 12) gives
                        // opCode 4, m1 2, m2 3, h1 1 and h2 2, with sign '+'. The text is
                        // "M2*h1+M3*h2".
                        case 4: return "M" + m1 + "*h" + h1 + sign + "M" + m2 + "*h" + h2;
                        case 5: return "M" + m1 + "*(h" + h1 + "-hхв)" + sign + "M" + m2 + "*(h" + h2 + "-hхв)";
                        // Example with a clear sign bit: 1606 = 6 | (1 << 6) | (3 << 9) gives
                        // opCode 6, m1 1, m2 2 and h1 4, so the text is "(M1-M2)*h4".
                        case 6: return "(M" + m1 + sign + "M" + m2 + ")*h" + h1;
                        case 7: return "(M" + m1 + sign + "M" + m2 + ")*(h" + h1 + "-hхв)";
                    }

                    return value;
                });

            // This lambda captures args and calls it when the value is formatted, not when it is
            // defined.
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238294, 238295, 238296),
                value => UInt16.Parse(value) != 65535 ? args[238291].Func(value, null) : "cовпадает с зимней");

            // UInt16.Parse accepts 0 to 65535. Terms are appended in the fixed order Qтс1, Qтс2,
            // Qтс3, Qут, so any non-"0" result begins with a sign character.
            args.Define(238297).DefineFunc(strValue =>
            {
                var byteValue = UInt16.Parse(strValue);

                var resultStr = "";
                // Bits 0..3 add a term with '+' and bits 8..11 add the same term with '-'. When
                // both bits are set, the '+' bit wins. Example: 0x0201 gives "+Qтс1-Qтс2". With no
                // term set the result is "0".
                if (SystemMessageHelper.HasBit(byteValue, 0)) resultStr += "+Qтс1"; else if (SystemMessageHelper.HasBit(byteValue, 8)) resultStr += "-Qтс1";
                // Bits 4 to 7 and 12 to 15 add no term.
                if (SystemMessageHelper.HasBit(byteValue, 1)) resultStr += "+Qтс2"; else if (SystemMessageHelper.HasBit(byteValue, 9)) resultStr += "-Qтс2";
                if (SystemMessageHelper.HasBit(byteValue, 2)) resultStr += "+Qтс3"; else if (SystemMessageHelper.HasBit(byteValue, 10)) resultStr += "-Qтс3";
                if (SystemMessageHelper.HasBit(byteValue, 3)) resultStr += "+Qут"; else if (SystemMessageHelper.HasBit(byteValue, 11)) resultStr += "-Qут";

                if (resultStr == "")
                    resultStr = "0";

                return resultStr;
            });

            // 239186 is bound to the label "75: Mсум" in OnDefineEquipDatabaseParams, just as
            // 238297 is bound to "74: Qсум".
            args.Define(239186).DefineFunc(strValue =>
            {
                var byteValue = UInt16.Parse(strValue);

                var resultStr = "";
                // This uses the same layout as the Qсум formatter above: bits 0..3 give '+', bits
                // 8..11 give '-', and '+' wins when both are set.
                if (SystemMessageHelper.HasBit(byteValue, 0)) resultStr += "+Mтс1"; else if (SystemMessageHelper.HasBit(byteValue, 8)) resultStr += "-Mтс1";
                if (SystemMessageHelper.HasBit(byteValue, 1)) resultStr += "+Mтс2"; else if (SystemMessageHelper.HasBit(byteValue, 9)) resultStr += "-Mтс2";
                if (SystemMessageHelper.HasBit(byteValue, 2)) resultStr += "+Mтс3"; else if (SystemMessageHelper.HasBit(byteValue, 10)) resultStr += "-Mтс3";
                if (SystemMessageHelper.HasBit(byteValue, 3)) resultStr += "+Mут"; else if (SystemMessageHelper.HasBit(byteValue, 11)) resultStr += "-Mут";

                if (resultStr == "")
                    resultStr = "0";

                return resultStr;
            });

            // 238376 is bound to the label "64: Mут" below. Bits 10 to 15 and 26 to 31 add no
            // term.
            args.Define(238376).DefineFunc(strValue =>
            {
                var dWordValue = UInt32.Parse(strValue);
                var resultStr = "";

                // This is a 32-bit word. Bits 0..9 add a term with '+' and bits 16..25 add the
                // same term with '-'; the '+' bit wins when both are set. Example: 0x00010002
                // gives "-M1+M2_2п".
                if (SystemMessageHelper.HasBit(dWordValue, 0)) resultStr += "+M1"; else if (SystemMessageHelper.HasBit(dWordValue, 16)) resultStr += "-M1";
                if (SystemMessageHelper.HasBit(dWordValue, 1)) resultStr += "+M2_2п"; else if (SystemMessageHelper.HasBit(dWordValue, 17)) resultStr += "-M2_2п";
                if (SystemMessageHelper.HasBit(dWordValue, 2)) resultStr += "+M2о"; else if (SystemMessageHelper.HasBit(dWordValue, 18)) resultStr += "-M2о";
                if (SystemMessageHelper.HasBit(dWordValue, 3)) resultStr += "+M3"; else if (SystemMessageHelper.HasBit(dWordValue, 19)) resultStr += "-M3";
                if (SystemMessageHelper.HasBit(dWordValue, 4)) resultStr += "+M4"; else if (SystemMessageHelper.HasBit(dWordValue, 20)) resultStr += "-M4";
                if (SystemMessageHelper.HasBit(dWordValue, 5)) resultStr += "+M5"; else if (SystemMessageHelper.HasBit(dWordValue, 21)) resultStr += "-M5";
                if (SystemMessageHelper.HasBit(dWordValue, 6)) resultStr += "+M6"; else if (SystemMessageHelper.HasBit(dWordValue, 22)) resultStr += "-M6";
                if (SystemMessageHelper.HasBit(dWordValue, 7)) resultStr += "+Mтс1"; else if (SystemMessageHelper.HasBit(dWordValue, 23)) resultStr += "-Mтс1";
                if (SystemMessageHelper.HasBit(dWordValue, 8)) resultStr += "+Mтс2"; else if (SystemMessageHelper.HasBit(dWordValue, 24)) resultStr += "-Mтс2";
                if (SystemMessageHelper.HasBit(dWordValue, 9)) resultStr += "+Mтс3"; else if (SystemMessageHelper.HasBit(dWordValue, 25)) resultStr += "-Mтс3";

                if (resultStr == "")
                    resultStr = "0";

                return resultStr;
            });

            // 238597 shows the same three mode names as 238218.
            args.Define(238597).DefineValues("Работа", "Сервис", "Настройка");
            args.Define(238600).DefineValues("не сохранены", "сохранены");
            // Unlike the list for 238229, code 0 is named here as отсутствует.
            args.Define(239191).DefineValues(
                new ValueTuple<int, string>(0, "отсутствует"), new ValueTuple<int, string>(1, "Выход"), new ValueTuple<int, string>(2, "Вверх"), new ValueTuple<int, string>(3, "Вход"),
                new ValueTuple<int, string>(9, "Влево"), new ValueTuple<int, string>(10, "Вниз"), new ValueTuple<int, string>(11, "Вправо"));
            // Code -1 is shown as не определен and code 0 as отсутствует.
            args.Define(239192).DefineValues(new ValueTuple<int, string>(-1, "не определен"), new ValueTuple<int, string>(0, "отсутствует"), new ValueTuple<int, string>(1, "Ethernet"));
            // Code 0 is не используется, then the winter and summer seasons.
            args.Define(239188).DefineValues("не используется", "зимний", "летний");
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238603, 238604, 238605, 238606, 238607),
                "не используется либо зимний", "летний"
                );

            // Экран: Основные
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238609, 238610, 238611, 238612, 238613, 238614, 238631, 238632, 238633, 238634, 238635, 238636),
                new ValueTuple<int, string>(0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                new ValueTuple<int, string>(7, "измерение в норме"),
                new ValueTuple<int, string>(14, "предупреждение для измерения: \"!\""),
                new ValueTuple<int, string>(15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // This list has the codes of the list above, 0, 7, 14 and 15, plus codes 1 and 6.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238669, 238670, 238671, 238672, 238673, 238674, 238675, 238676, 238677, 238678),
                new ValueTuple<int, string>(0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                new ValueTuple<int, string>(1, "логический сигнал (для каналов расхода/логических 7..9 как логических)"),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки (для канала расхода)"),
                new ValueTuple<int, string>(7, "измерение в норме"),
                new ValueTuple<int, string>(14, "предупреждение для измерения: \"!\""),
                new ValueTuple<int, string>(15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // This list covers codes 2 to 15. Codes 0 and 1 have no text for these ids.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238615, 238616, 238617, 238618, 238619, 238620, 238621, 238622, 238637, 238638, 238639, 238640, 238641, 238642, 238643, 238644, 238713, 238714, 238715, 238721, 238722, 238723, 238724, 238725, 238726),
                new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // The same texts as the previous list, plus code 0.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238654, 238655, 238656, 238657, 238658, 238659, 238660, 238661),
                new ValueTuple<int, string>(0, "измерения отключены, вычисления отключены"),
                new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // The same texts as the 238615 list, plus code 1 for a logical signal.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238679, 238680, 238681, 238682, 238683, 238684, 238685, 238686, 238687, 238688, 239364, 238689, 238690, 238691, 238692, 238693, 238694, 238695, 238696, 238697, 238698, 238699, 238716, 238717, 238718, 238719, 238720),
                new ValueTuple<int, string>(1, "логический сигнал "),
                new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""),
                new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""),
                new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"),
                new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""),
                new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""),
                new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // Code 0 marks the value invalid and code 1 valid.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238624, 238625, 238626, 238627, 238628, 238629, 238630, 238646, 238647, 238648, 238649, 238650, 238651, 238652, 238653, 238662, 238663, 238664, 238665, 238666, 238667, 238668, 238732, 238733, 238734, 238735, 238736),
                "значение недействительно", "значение действительно"
                );
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238700, 238701, 238702, 238703, 238704, 238705, 238706, 238707, 238708, 238709),
                strValue =>
                {
                    // Example: 1 gives a valid volume flow and "недействительно" for the mass
                    // flow. 3 marks both valid.
                    var value = byte.Parse(strValue);
                    // Bit 0 marks the volume flow value as valid and bit 1 marks the mass flow
                    // value. A clear bit inserts "не" directly before "действительно".
                    return string.Format("значение объемного преобразованного расхода {0}действительно; значение массового расхода {1}действительно",
                        SystemMessageHelper.HasBit(value, 0) ? "" : "не", SystemMessageHelper.HasBit(value, 1) ? "" : "не");
                });
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(238727, 238728, 238729, 238730, 238731),
                strValue =>
                {
                    // Example: 2 gives "значение массового расхода действительно", and 1 gives
                    // "недействительно" because bit 0 is not read.
                    var value = byte.Parse(strValue);
                    // Only bit 1 (mass flow) is read here. These parameters have no volume flow
                    // flag.
                    return string.Format("значение массового расхода {0}действительно", SystemMessageHelper.HasBit(value, 1) ? "" : "не");
                });
            // Three ids share the season list with 238603 to 238607.
            EquipTypeParamInfoEx.DefineValues(
                args.Define(238710, 238711, 238712),
                "не используется либо зимний", "летний"
                );
        }

        /// <summary>
        /// The label numbers skip some values, so they cannot be used as positions. Each label is
        /// bound to one parameter id.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // КС is the only label without a number. It uses the same id as the CrcSettings
            // setting.
            args.Define("КС", 239189);
            // Label 1 shows the scheme id 239184, whose code list is defined in
            // OnDefineEquipTypeParamInfos.
            args.Define("1: Схема", 239184);
            args.Define("5: Использование сезонов", 238014);
            // ТС1 labels run from 8 to 22 with gaps. ТС2 repeats the pattern 18 higher, at 26 to
            // 40, and ТС3 36 higher, at 44 to 58.
            args.Define("8: ТС1 сезон", 238182);
            // 238291 and 238294 are the ids given formula formatters in
            // OnDefineEquipTypeParamInfos, so these labels show decoded formula text.
            args.Define("9: Qтс1/Qтс1.з", 238291);
            args.Define("10: Qтс1.л", 238294);
            args.Define("12: ТС1 ош.", 238177);
            args.Define("13: Eтс1д/Eтс1д.з", 238548);
            args.Define("14: Eтс1д.л", 238553);
            args.Define("15: Gm.тс1д/Gm.тс1д.з", 238558);
            args.Define("16: Gm.тс1д.л", 238563);
            args.Define("17: Δtтс1", 238571);
            args.Define("18: Kпр.тс1", 238568);
            args.Define("19: ТС1 НС1 учёт", 238193);
            args.Define("20: ТС1 НС2 учёт", 238194);
            args.Define("21: ТС1 НС3 учёт", 238195);
            args.Define("22: ТС1 НС4 учёт", 238196);
            args.Define("26: ТС2 сезон", 238183);
            args.Define("27: Qтс2/Qтс2.з", 238292);
            args.Define("28: Qтс2.л", 238295);
            args.Define("30: ТС2 ош.", 238178);
            args.Define("31: Eтс2д/Eтс2д.з", 238549);
            args.Define("32: Eтс2д.л", 238554);
            args.Define("33: Gm.тс2д/Gm.тс2д.з", 238559);
            args.Define("34: Gm.тс2д.л", 238564);
            args.Define("35: Δtтс2", 238572);
            args.Define("36: Kпр.тс2", 238569);
            args.Define("37: ТС2 НС1 учёт", 238197);
            args.Define("38: ТС2 НС2 учёт", 238198);
            args.Define("39: ТС2 НС3 учёт", 238199);
            args.Define("40: ТС2 НС4 учёт", 238200);
            args.Define("44: ТС3 сезон", 238184);
            args.Define("45: Qтс3/Qтс3.з", 238293);
            args.Define("46: Qтс3.л", 238296);
            args.Define("48: ТС3 ош.", 238179);
            args.Define("49: Eтс3д/Eтс3д.з", 238550);
            args.Define("50: Eтс3д.л", 238555);
            args.Define("51: Gm.тс3д/Gm.тс3д.з", 238560);
            args.Define("52: Gm.тс3д.л", 238565);
            args.Define("53: Δtтс3", 238573);
            args.Define("54: Kпр.тс3", 238570);
            args.Define("55: ТС3 НС1 учёт", 238201);
            args.Define("56: ТС3 НС2 учёт", 238202);
            args.Define("57: ТС3 НС3 учёт", 238203);
            args.Define("58: ТС3 НС4 учёт", 238204);
            // The leak system labels run from 62 to 70. Labels 63 and 64 use the Qут and Mут
            // formatters 238205 and 238376.
            args.Define("62: Утеч. сезон", 238185);
            args.Define("63: Qут", 238205);
            args.Define("64: Mут", 238376);
            args.Define("66: Утеч. ош.", 238180);
            args.Define("67: Eут.д/Eут.д.з", 238551);
            args.Define("68: Eут.д.л", 238556);
            args.Define("69: Gm.ут.д/Gm.ут.д.з", 238561);
            args.Define("70: Gm.ут.д.л", 238566);
            // The sum labels use the two sign-bit formatters 238297 and 239186.
            args.Define("74: Qсум", 238297);
            args.Define("75: Mсум", 239186);
            // Cold-water temperature labels 82 to 85 bind to 238039 and three value ids.
            args.Define("82: tхв знач.", 238039);
            args.Define("83: tхв.д", 238413);
            args.Define("84: tхв.д.з", 238414);
            args.Define("85: tхв.д.л", 238415);
            // Flow channel blocks start 14 or 15 labels apart: ПР1 at 88, ПР2 at 102, ПР3 at 117,
            // continuing to ПР9 at 202. The ПР ids 238267 to 238275 are among those handled by the
            // pipeline-role formatter.
            args.Define("88: ПР1", 238267);
            args.Define("91: Gv1 ош.изм", 238112);
            args.Define("92: ПР1 Kp", 238494);
            args.Define("93: Gv1 сезон", 238151);
            args.Define("95: Gv1вм", 238539);
            args.Define("96: G1>вм", 238142);
            args.Define("97: Gv1нм", 238530);
            args.Define("98: G1<нм", 238133);
            args.Define("99: Gv1д/Gv1д.з", 238503);
            args.Define("100: Gv1д.л", 238512);
            args.Define("102: ПР2", 238268);
            args.Define("105: Gv2 ош.изм", 238113);
            args.Define("106: ПР2 Kp", 238495);
            args.Define("107: Gv2 сезон", 238152);
            // Only channel 2 has a reverse label, bound to 238093.
            args.Define("108: Gv2- реверс", 238093);
            args.Define("110: Gv2вм", 238540);
            args.Define("111: G2>вм", 238143);
            args.Define("112: Gv2нм", 238531);
            args.Define("113: G2<нм", 238134);
            args.Define("114: Gv2д/Gv2д.з", 238504);
            args.Define("115: Gv2д.л", 238513);
            args.Define("117: ПР3", 238269);
            args.Define("120: Gv3 ош.изм", 238114);
            args.Define("121: ПР3 Kp", 238496);
            args.Define("122: Gv3 сезон", 238153);
            args.Define("124: Gv3вм", 238541);
            args.Define("125: G3>вм", 238144);
            args.Define("126: Gv3нм", 238532);
            args.Define("127: G3<нм", 238135);
            args.Define("128: Gv3д/Gv3д.з", 238505);
            args.Define("129: Gv3д.л", 238514);
            args.Define("131: ПР4", 238270);
            args.Define("134: Gv4 ош.изм", 238115);
            args.Define("135: ПР4 Kp", 238497);
            args.Define("136: Gv4 сезон", 238154);
            args.Define("138: Gv4вм", 238542);
            args.Define("139: G4>вм", 238145);
            args.Define("140: Gv4нм", 238533);
            args.Define("141: G4<нм", 238136);
            args.Define("142: Gv4д/Gv4д.з", 238506);
            args.Define("143: Gv4д.л", 238515);
            args.Define("145: ПР5", 238271);
            args.Define("148: Gv5 ош.изм", 238116);
            args.Define("149: ПР5 Kp", 238498);
            args.Define("150: Gv5 сезон", 238155);
            args.Define("152: Gv5вм", 238543);
            args.Define("153: G5>вм", 238146);
            args.Define("154: Gv5нм", 238534);
            args.Define("155: G5<нм", 238137);
            args.Define("156: Gv5д/Gv5д.з", 238507);
            args.Define("157: Gv5д.л", 238516);
            args.Define("159: ПР6", 238272);
            args.Define("162: Gv6 ош.изм", 238117);
            args.Define("163: ПР6 Kp", 238499);
            args.Define("164: Gv6 сезон", 238156);
            args.Define("166: Gv6вм", 238544);
            args.Define("167: G6>вм", 238147);
            args.Define("168: Gv6нм", 238535);
            args.Define("169: G6<нм", 238138);
            args.Define("170: Gv6д/Gv6д.з", 238508);
            args.Define("171: Gv6д.л", 238517);
            args.Define("174: ПР7", 238273);
            args.Define("177: Gv7 ош.изм", 238118);
            args.Define("178: ПР7 Kp", 238500);
            args.Define("179: Gv7 сезон", 238157);
            args.Define("181: Gv7вм", 238545);
            args.Define("182: G7>вм", 238148);
            args.Define("183: Gv7нм", 238536);
            args.Define("184: G7<нм", 238139);
            args.Define("185: Gv7д/Gv7д.з", 238509);
            args.Define("186: Gv7д.л", 238518);
            args.Define("188: ПР8", 238274);
            args.Define("191: Gv8 ош.изм", 238119);
            args.Define("192: ПР8 Kp", 238501);
            args.Define("193: Gv8 сезон", 238158);
            args.Define("195: Gv8вм", 238546);
            args.Define("196: G8>вм", 238149);
            args.Define("197: Gv8нм", 238537);
            args.Define("198: G8<нм", 238140);
            args.Define("199: Gv8д/Gv8д.з", 238510);
            args.Define("200: Gv8д.л", 238519);
            args.Define("202: ПР9", 238275);
            args.Define("205: Gv9 ош.изм", 238120);
            args.Define("206: ПР9 Kp", 238502);
            args.Define("207: Gv9 сезон", 238159);
            args.Define("209: Gv9вм", 238547);
            args.Define("210: G9>вм", 238150);
            args.Define("211: Gv9нм", 238538);
            args.Define("212: G9<нм", 238141);
            args.Define("213: Gv9д/Gv9д.з", 238511);
            args.Define("214: Gv9д.л", 238520);
            // Temperature labels run from 225 to 259 in steps of 6 per channel, with ПТ1 to ПТ6
            // bound to 238255 to 238260.
            args.Define("225: ПТ1", 238255);
            args.Define("226: t1 ош.изм", 238021);
            args.Define("227: t1 сезон", 238027);
            args.Define("228: t1д/t1д.з", 238401);
            args.Define("229: t1д.л", 238407);
            args.Define("231: ПТ2", 238256);
            args.Define("232: t2 ош.изм", 238022);
            args.Define("233: t2 сезон", 238028);
            args.Define("234: t2д/t2д.з", 238402);
            args.Define("235: t2д.л", 238408);
            args.Define("237: ПТ3", 238257);
            args.Define("238: t3 ош.изм", 238023);
            args.Define("239: t3 сезон", 238029);
            args.Define("240: t3д/t3д.з", 238403);
            args.Define("241: t3д.л", 238409);
            args.Define("243: ПТ4", 238258);
            args.Define("244: t4 ош.изм", 238024);
            args.Define("245: t4 сезон", 238030);
            args.Define("246: t4д/t4д.з", 238404);
            args.Define("247: t4д.л", 238410);
            args.Define("249: ПТ5", 238259);
            args.Define("250: t5 ош.изм", 238025);
            args.Define("251: t5 сезон", 238031);
            args.Define("252: t5д/t5д.з", 238405);
            args.Define("253: t5д.л", 238411);
            args.Define("255: ПТ6", 238260);
            args.Define("256: t6 ош.изм", 238026);
            args.Define("257: t6 сезон", 238032);
            args.Define("258: t6д/t6д.з", 238406);
            args.Define("259: t6д.л", 238412);
            // Pressure labels run from 262 to 309 in steps of 8 per channel, and each block lists
            // the вм limit before the нм limit.
            args.Define("262: ПД1", 238261);
            args.Define("263: P1вм", 238488);
            args.Define("264: P1нм", 238482);
            args.Define("266: P1 ош.изм", 238052);
            args.Define("267: P1 сезон", 238058);
            args.Define("268: P1д/P1д.з", 238466);
            args.Define("269: P1д.л", 238472);
            args.Define("270: ПД2", 238262);
            args.Define("271: P2вм", 238489);
            args.Define("272: P2нм", 238483);
            args.Define("274: P2 ош.изм", 238053);
            args.Define("275: P2 сезон", 238059);
            args.Define("276: P2д/P2д.з", 238467);
            args.Define("277: P2д.л", 238473);
            args.Define("278: ПД3", 238263);
            args.Define("279: P3вм", 238490);
            args.Define("280: P3нм", 238484);
            args.Define("282: P3 ош.изм", 238054);
            args.Define("283: P3 сезон", 238060);
            args.Define("284: P3д/P3д.з", 238468);
            args.Define("285: P3д.л", 238474);
            args.Define("286: ПД4", 238264);
            args.Define("287: P4вм", 238491);
            args.Define("288: P4нм", 238485);
            args.Define("290: P4 ош.изм", 238055);
            args.Define("291: P4 сезон", 238061);
            args.Define("292: P4д/P4д.з", 238469);
            args.Define("293: P4д.л", 238475);
            args.Define("294: ПД5", 238265);
            args.Define("295: P5вм", 238492);
            args.Define("296: P5нм", 238486);
            args.Define("298: P5 ош.изм", 238056);
            args.Define("299: P5 сезон", 238062);
            args.Define("300: P5д/P5д.з", 238470);
            args.Define("301: P5д.л", 238476);
            args.Define("302: ПД6", 238266);
            args.Define("303: P6вм", 238493);
            args.Define("304: P6нм", 238487);
            args.Define("306: P6 ош.изм", 238057);
            args.Define("307: P6 сезон", 238063);
            args.Define("308: P6д/P6д.з", 238471);
            args.Define("309: P6д.л", 238477);
        }

        #endregion
    }
}
