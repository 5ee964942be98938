/*
 * Describes one Galleza Modbus meter model. The constructor fills the inherited model description
 * with connection and protocol choices, register maps and identification settings. It then adds
 * named measure parameters under heating systems and flow channels, status-word event groups and
 * archive tables, and the overrides below work on that same model afterwards. The state they share
 * is the set of parameter names held in MeasureParams and the table IDs held in Tables, which
 * later steps look up by exact string or number. OnProcessEquipSettingResponses copies device
 * replies into the settings that OnGetVersionGroup and OnCheckEquipSettings then judge.
 * OnDefineTable maps raw record bytes to named fields for each table ID, OnGetEquipEvents attaches
 * text to status bits by group name, and the last two overrides turn raw setting values into text
 * and list the settings for the database view.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Sealed, and built only through its internal constructor. Everything specific to the model is
    /// set either in that constructor or in one of the overrides. Many of them spell the same
    /// parameter names out as literal strings, such as "V2_2п", "Qтс1_штат" or "СостТСинт".
    /// Renaming a parameter therefore means changing every place that writes the name, or the
    /// MeasureParams lookups in the event and table code stop matching.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_043_New : EquipTypeInfoGallezaModbus
    {
        #region construct

        /// <summary>
        /// The base constructor receives the settings and the GallezaModbus category before the
        /// body runs. The body then fills in the model in a fixed order: register maps,
        /// identification settings, plain and per-system parameters, channel parameters, event
        /// groups and finally tables. Event groups look parameters up by name, and daily and
        /// monthly tables look hourly tables up by ID. Moving a block above what it refers to makes
        /// that lookup fail during construction.
        /// </summary>
        internal EquipTypeInfo_TSRV_043_New(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // A flag set built with |. Only Params and Archives are included, so any other
            // capability value is absent from this model's mask.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // The ASDV connection type is registered for every case, while the USB group on the
            // next line is limited to the AsAlone case. The two calls pass different case values,
            // so changing one does not carry over to the other.
            SetConnectionType(ConnectionTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usb, ConnectionTypeCaseEnum.AsAlone);

            // Protocol codes 0 and 2 are taken as given. Code 1 is not defined for this model.
            DefineProtocol(0, "Modbus RTU");
            DefineProtocol(2, "Modbus TCP");
            // Set only after both protocol codes are registered, so at this point the type already
            // lists Modbus RTU under code 0 and Modbus TCP under code 2.
            AllowProtocolMerge = true;

            // Size of the data buffer used when talking to this model, in bytes.
            DataBufferSize = 250;

            // Under key 4, each start address is followed by a gap of NotExistRegisters of the
            // same key. For example, 33320 sits after the excluded range 33316-33319, and the next
            // excluded range starts only at 33340.
            Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                {
                    4,
                    new int[]
                    {
                        33320, 33324, 33328, 33332, 33336, 33348, 33380, 33384, 33388, 33392,
                        33396, 33408, 33538, 33542, 33550, 33554, 33582, 33586, 33594, 33598,
                    }
                },
            });

            // Address ranges that this model does not answer, under keys 3 and 4. Both ends are
            // included, since single addresses are written as (n, n). Reading into one of these
            // gaps is excluded by the table, so new registers must stay outside them.
            NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                {
                    3,
                    new Range<int>[]
                    {
                        new Range<int>(3, 3),
                        new Range<int>(6, 8),
                        new Range<int>(10, 11),
                        new Range<int>(15, 15),
                        new Range<int>(18, 20),
                        new Range<int>(22, 37),
                        new Range<int>(39, 39),
                        new Range<int>(41, 41),
                        new Range<int>(43, 49),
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
                        new Range<int>(518, 518),
                        new Range<int>(521, 527),
                        new Range<int>(530, 533),
                        new Range<int>(536, 536),
                        new Range<int>(539, 545),
                        new Range<int>(548, 548),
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
                        new Range<int>(675, 16383),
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
                        new Range<int>(16528, 16534),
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
                        new Range<int>(49890, 49891),
                        new Range<int>(49896, 49909),
                        new Range<int>(49914, 49915),
                        new Range<int>(49920, 49933),
                        new Range<int>(49938, 49939),
                        new Range<int>(49944, 49957),
                        new Range<int>(49962, 49963),
                        new Range<int>(49968, 49981),
                        new Range<int>(49986, 49993),
                    }
                },
                {
                    4,
                    new Range<int>[]
                    {
                        new Range<int>(3, 3),
                        new Range<int>(5, 12),
                        new Range<int>(14, 26),
                        new Range<int>(44, 50),
                        new Range<int>(57, 60),
                        new Range<int>(65, 72),
                        new Range<int>(77, 84),
                        new Range<int>(86, 86),
                        new Range<int>(88, 88),
                        new Range<int>(94, 101),
                        new Range<int>(103, 106),
                        new Range<int>(111, 118),
                        new Range<int>(123, 130),
                        new Range<int>(132, 132),
                        new Range<int>(134, 134),
                        new Range<int>(136, 144),
                        new Range<int>(149, 156),
                        new Range<int>(159, 164),
                        new Range<int>(169, 176),
                        new Range<int>(178, 178),
                        new Range<int>(180, 182),
                        new Range<int>(187, 194),
                        new Range<int>(196, 197),
                        new Range<int>(203, 204),
                        new Range<int>(206, 217),
                        new Range<int>(223, 224),
                        new Range<int>(226, 236),
                        new Range<int>(243, 244),
                        new Range<int>(246, 257),
                        new Range<int>(259, 259),
                        new Range<int>(265, 266),
                        new Range<int>(268, 278),
                        new Range<int>(281, 289),
                        new Range<int>(292, 295),
                        new Range<int>(298, 298),
                        new Range<int>(303, 303),
                        new Range<int>(306, 312),
                        new Range<int>(314, 314),
                        new Range<int>(317, 317),
                        new Range<int>(320, 326),
                        new Range<int>(329, 329),
                        new Range<int>(332, 16383),
                        new Range<int>(16390, 16390),
                        new Range<int>(16392, 16394),
                        new Range<int>(16397, 16398),
                        new Range<int>(16400, 16404),
                        new Range<int>(16407, 16413),
                        new Range<int>(16415, 16423),
                        new Range<int>(16428, 16428),
                        new Range<int>(16432, 16432),
                        new Range<int>(16436, 16436),
                        new Range<int>(16440, 16444),
                        new Range<int>(16447, 16475),
                        new Range<int>(16480, 16481),
                        new Range<int>(16483, 16548),
                        new Range<int>(16553, 16555),
                        new Range<int>(16560, 16562),
                        new Range<int>(16567, 32767),
                        new Range<int>(32770, 32771),
                        new Range<int>(32784, 32785),
                        new Range<int>(32790, 32793),
                        new Range<int>(32848, 32921),
                        new Range<int>(32926, 32971),
                        new Range<int>(32984, 32987),
                        new Range<int>(33012, 33115),
                        new Range<int>(33124, 33283),
                        new Range<int>(33292, 33295),
                        new Range<int>(33298, 33301),
                        new Range<int>(33310, 33313),
                        new Range<int>(33316, 33319),
                        new Range<int>(33340, 33347),
                        new Range<int>(33352, 33379),
                        new Range<int>(33400, 33407),
                        new Range<int>(33412, 33439),
                        new Range<int>(33444, 33445),
                        new Range<int>(33450, 33455),
                        new Range<int>(33460, 33461),
                        new Range<int>(33466, 33471),
                        new Range<int>(33488, 33521),
                        new Range<int>(33526, 33527),
                        new Range<int>(33532, 33537),
                        new Range<int>(33546, 33549),
                        new Range<int>(33558, 33581),
                        new Range<int>(33590, 33593),
                        new Range<int>(33602, 33631),
                        new Range<int>(33634, 33639),
                        new Range<int>(33648, 33665),
                        new Range<int>(33674, 33679),
                        new Range<int>(33686, 33691),
                        new Range<int>(33698, 33703),
                        new Range<int>(33710, 49163),
                        new Range<int>(49172, 49187),
                        new Range<int>(49196, 49211),
                        new Range<int>(49220, 49235),
                        new Range<int>(49238, 49241),
                        new Range<int>(49250, 49265),
                        new Range<int>(49274, 49289),
                        new Range<int>(49298, 49313),
                        new Range<int>(49316, 49319),
                        new Range<int>(49322, 49325),
                        new Range<int>(49334, 49349),
                        new Range<int>(49352, 49355),
                        new Range<int>(49364, 49379),
                        new Range<int>(49382, 49493),
                        new Range<int>(49502, 49505),
                        new Range<int>(49508, 49529),
                        new Range<int>(49540, 49543),
                        new Range<int>(49546, 49569),
                        new Range<int>(49580, 49583),
                        new Range<int>(49586, 49607),
                        new Range<int>(49620, 49623),
                        new Range<int>(49626, 49649),
                        new Range<int>(49654, 49655),
                        new Range<int>(49660, 49673),
                        new Range<int>(49678, 49679),
                    }
                },
            });

            // Called before any measure parameter is made. The setting IDs 282139, 282140, 282545,
            // 282546 and 282547 registered there are reused below as the register IDs of
            // ContractTime, ContractDay, КСПО, КС and КС2. One register is therefore both a
            // setting and a measured value, and renumbering one side means renumbering the other.
            DefineEquipSettings();

            // System types form a flag set of six values. Each channel defined below carries its
            // own list of SchemeChannelTypeEnum values, which is separate from this mask and is
            // repeated in full for every channel.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            #region constants
            // Register IDs per channel, with index 0 for channel 1. The volume list skips 282632
            // and the mass list skips 282650, because those two belong to the reverse channel
            // "Канал 2-" defined below. Lists of length 5 cover channel 5, and lists of length 4
            // stop at channel 4.
            var V_idx_registers = new int[5] { 282626, 282629, 282635, 282638, 282641 };
            // Mass register per flow channel, indexed the same way as V_idx_registers. Index 1
            // (282647) becomes M2_2п of channel 2 and index 4 (282659) becomes M5 of channel 5,
            // while 282650 is given to M2о as a literal further down.
            var Mch_idx_registers = new int[5] { 282644, 282647, 282653, 282656, 282659 };
            // Five entries, read under two different names. Indices 0-3 become Tпуст1-Tпуст4
            // inside the channel loop, and index 4 (282624) becomes Tсигн5 for channel 5. The list
            // is read both inside and outside the loop, so its length must stay at five.
            var T_idx_registers = new int[5] { 282620, 282621, 282622, 282623, 282624 };
            // Temperature registers for channels 1-4 only, read as t_idx_registers[i - 1] inside
            // the loop. Channel 5 never reads this list, so four entries are enough, and t1 gets
            // 282731 while t4 gets 282734.
            var t_idx_registers = new int[4] { 282731, 282732, 282733, 282734 };
            // Pressure registers for channels 1-4, read the same way as the temperature list. P1
            // is 282740 and P4 is 282743.
            var P_idx_registers = new int[4] { 282740, 282741, 282742, 282743 };
            // Heat register per heating system, not per channel: the system loop reads
            // Q_idx_registers[i - 1], so ТС3 gets 282700. The entries step by 3 in this list but
            // by 1 in the temperature and pressure lists, so each value is written out rather than
            // computed from the first one.
            var Q_idx_registers = new int[4] { 282694, 282697, 282700, 282703 };
            // Mass per heating system (Mтс), kept apart from Mch_idx_registers, which holds mass
            // per flow channel. The system loop pairs ТС1-ТС4 with 282682, 282685, 282688 and
            // 282691.
            var M_idx_registers = new int[4] { 282682, 282685, 282688, 282691 };
            // Work-time register for each heating system, used to build Tрабтс1-Tрабтс4. ТС1 gets
            // 282661 and ТС4 gets 282664.
            var Twork_idx = new int[4] { 282661, 282662, 282663, 282664 };
            // Register for the Tошдтс time of each heating system. There is one entry per
            // iteration of the four-pass system loop, so ТС2 gets 282666.
            var Timeout_idx = new int[4] { 282665, 282666, 282667, 282668 };
            // Only heating systems 1 and 2 have Tнс registers, matching the i <= 2 branch in the
            // loop below.
            var Tshn_idx_registers = new int[2][] {
                new int[4] { 282669, 282670, 282671, 282672 },
                new int[4] { 282673, 282674, 282675, 282676 },
            };
            // СостПР has five entries because channel 5 also has a flow status word. СостПТ and
            // СостПД have four, since channel 5 has no temperature or pressure.
            var SostPR_idx_registers = new int[5] { 282412, 282413, 282414, 282415, 282416 };
            // Status-word registers for channels 1-4. Together with SostPR_idx_registers,
            // SostPD_idx_registers and the two single registers below they form one consecutive
            // run from 282412 to 282426, one ID per status word.
            var SostPT_idx_registers = new int[4] { 282417, 282418, 282419, 282420 };
            // Read only inside the channel loop for channels 1-4, so index 4 is never asked for.
            var SostPD_idx_registers = new int[4] { 282421, 282422, 282423, 282424 };
            // Single register for the СостЭнтальп status word, which is later defined with no
            // system or channel as owner.
            var status_tsh_ent_register = 282425;
            // Single register for the СостТС status word. Like the one above, it is attached to no
            // system or channel.
            var status_tsh_register = 282426;
            #endregion

            // Time is both read and set through this parameter.
            DefineMeasureParam(new MeasureParam("Time", 282227, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            // Parameters 282139 and 282140 also serve as the settings UnitCode1 and UnitCode2.
            // OnCheckEquipSettings limits the values it checks at indices 1 and 2 to 0-23 and
            // 1-28.
            DefineMeasureParam(new MeasureParam("ContractTime", 282139, CommonParamEnum.ContractTime));
            // ContractTime and ContractDay use the constructor without an owner, so they belong to
            // the device as a whole rather than to a heating system or channel.
            DefineMeasureParam(new MeasureParam("ContractDay", 282140, CommonParamEnum.ContractDay));
            // The three checksum parameters reuse the read-only setting IDs 282545-282547 from
            // DefineEquipSettings.
            DefineMeasureParam(new MeasureParam("КСПО", 282545, CommonParamEnum.CrcSoftware));
            DefineMeasureParam(new MeasureParam("КС", 282546, CommonParamEnum.CrcSettings));
            // КС and КС2 both map to CrcSettings, so the common parameter alone does not tell them
            // apart. Only their names and registers do.
            DefineMeasureParam(new MeasureParam("КС2", 282547, CommonParamEnum.CrcSettings));
            // Four whole-device time counters follow. The first three carry a common parameter,
            // while Tперев carries none. In the heating-system archive layout Tперев is also the
            // one counter read as a signed value.
            DefineMeasureParam(new MeasureParam("Tэп", 282792, CommonParamEnum.TimeIdlePowerLack));
            DefineMeasureParam(new MeasureParam("Tотс_пит", 282793, CommonParamEnum.TimeExternalPowerLack));
            DefineMeasureParam(new MeasureParam("Tреж", 282794, CommonParamEnum.TimeIdleWorkOutRegim));
            DefineMeasureParam(new MeasureParam("Tперев", 282795));
            // Measured cold-water temperature and pressure, plus barometric pressure.
            // OnDefineTable reads all three from the accounting record at offsets 152, 166 and
            // 168.
            DefineMeasureParam(new MeasureParam("tхв", 282735, CommonParamEnum.TemperatureColdWater));
            DefineMeasureParam(new MeasureParam("Pхв", 282748, CommonParamEnum.PressureColdWater));
            DefineMeasureParam(new MeasureParam("Pатм", 282749, CommonParamEnum.PressureBarometric));

            // Remote (удал) values for cold-water temperature and pressure are tied to the
            // set-data common parameters. They are separate from the measured tхв and Pхв above.
            DefineMeasureParam(new MeasureParam("tхв.удал", 282308, CommonParamEnum.SetDataTemperatureColdWater));
            // Neither remote value appears in any archive layout in OnDefineTable. They exist only
            // as parameters with a register.
            DefineMeasureParam(new MeasureParam("Pхв.удал", 282351, CommonParamEnum.SetDataPressureColdWater));

            // The same variable is reused for each system. Every parameter in the body must be
            // created before the next iteration replaces it.
            MeasureSystem measureSystem = null;
            // Builds heating systems 1-4. The loop index is both the system number and, minus one,
            // the index into each per-system register list. Every list read here therefore needs
            // at least four entries, and only the i <= 2 branch reads the two-row
            // Tshn_idx_registers.
            for (var i = 1; i <= 4; i++)
            {
                // The name is ТС followed by the number, so i = 3 gives ТС3.
                measureSystem = new MeasureSystem(i, String.Format("ТС{0}", i));
                // The system is registered before its parameters are created, since each parameter
                // below takes this object as its owner.
                DefineMeasureSystem(measureSystem);

                // Parameter names are built by appending the system number, so i = 2 yields Qтс2
                // with register 282697. OnDefineTable spells these names out literally, such as
                // "Qтс4", so the name-plus-number form must stay the same.
                DefineMeasureParam(new MeasureParam(measureSystem,
                    "Qтс" + i.ToString(), Q_idx_registers[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // Mтс{i} reads M_idx_registers, so i = 4 gives Mтс4 with register 282691.
                DefineMeasureParam(new MeasureParam(measureSystem,
                    "Mтс" + i.ToString(), M_idx_registers[i - 1], CommonParamGroupEnum.WeightConsumed));
                // Tрабтс{i}: for i = 1 the register is 282661.
                DefineMeasureParam(new MeasureParam(measureSystem,
                    "Tрабтс" + i.ToString(), Twork_idx[i - 1], CommonParamGroupEnum.TimeWork));
                // Tошдтс{i}: for i = 3 the register is 282667.
                DefineMeasureParam(new MeasureParam(measureSystem,
                    "Tошдтс" + i.ToString(), Timeout_idx[i - 1], CommonParamGroupEnum.TimeIdleSensorFailure));
                // Heating systems 3 and 4 get no Tнс counters and no _штат values. OnDefineTable
                // reads those names only for systems 1 and 2.
                if (i <= 2)
                {
                    // Tнс{k}тс{i} takes row i - 1 and column k - 1 of Tshn_idx_registers. Tнс1тс2
                    // is therefore 282673 and Tнс4тс2 is 282676. The digit after Tнс names the
                    // counter and the one after тс names the system, and OnDefineTable looks up
                    // all eight names in exactly this form.
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Tнс1тс" + i.ToString(), Tshn_idx_registers[i - 1][0], CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Tнс2тс" + i.ToString(), Tshn_idx_registers[i - 1][1], CommonParamGroupEnum.TimeReverseMoreDirect));
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Tнс3тс" + i.ToString(), Tshn_idx_registers[i - 1][2], CommonParamGroupEnum.TimeGMoreGmax));
                    // Tнс4тс1 takes the last entry of the first row, 282672.
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Tнс4тс" + i.ToString(), Tshn_idx_registers[i - 1][3], CommonParamGroupEnum.TimeGLessGmin));

                    // These two parameters have no register. They are filled only from archive
                    // records (offsets 140 and 148 for system 1, 172 and 180 for system 2).
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Qтс" + i.ToString() + "_штат", CommonParamGroupEnum.ThermalEnergyConsumed));
                    DefineMeasureParam(new MeasureParam(measureSystem,
                        "Mтс" + i.ToString() + "_штат", CommonParamGroupEnum.WeightConsumed));
                }
            }

            // One channel group holds all six channels, including channel 5 and the reverse
            // channel created last.
            var measureChannelGroup = new MeasureChannelGroup();
            // Registered before any channel is created, since every channel takes this group as
            // its first argument.
            DefineMeasureChannelGroup(measureChannelGroup);

            // Reused for each channel. Every parameter of a loop pass is attached before the next
            // pass reassigns the variable, which is then reassigned again for channels 5 and 6.
            MeasureChannel measureChild;
            // Only channels 1-4 share the full parameter set, so only they go through this loop.
            // The index reads the four-element lists at i - 1, from 0 to 3.
            for (var i = 1; i <= 4; i++)
            {
                // все каналы соответствуют всем типам систем теплоснабжения
                measureChild = new MeasureChannel(measureChannelGroup, i,
                    String.Format("Канал {0}", i),
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                // Registered before its parameters, which take it as their owner.
                DefineMeasureChannel(measureChild);

                // Channel 2 names its values V2_2п and M2_2п instead of V2 and M2, so that they
                // can be told apart from V2о and M2о of the reverse channel 6. The archive code
                // looks them up by these exact names.
                if (i == 2)
                {
                    // V2_2п uses index 1 of the volume list, 282629. Register 282632, which sits
                    // between channels 2 and 3 in ID order, is kept for V2о of channel 6.
                    DefineMeasureParam(new MeasureParam(measureChild,
                        "V2_2п", V_idx_registers[i - 1], CommonParamEnum.Volume));
                    // M2_2п uses index 1 of the mass list, 282647.
                    DefineMeasureParam(new MeasureParam(measureChild,
                        "M2_2п", Mch_idx_registers[i - 1], CommonParamEnum.Weight));
                }
                else
                {
                    // For i = 3 this gives V3 with V_idx_registers[2] = 282635. For i = 1 it gives
                    // V1 with 282626.
                    DefineMeasureParam(new MeasureParam(measureChild, 
                        "V" + i.ToString(), V_idx_registers[i-1], CommonParamEnum.Volume));    // для каналов 1, 3, 4
                    // For i = 4 this gives M4 with Mch_idx_registers[3] = 282656.
                    DefineMeasureParam(new MeasureParam(measureChild, 
                        "M" + i.ToString(), Mch_idx_registers[i-1], CommonParamEnum.Weight));    // для каналов 1, 3, 4
                }
                // Channels 1-4 get an empty-pipe time, temperature, pressure and all three status
                // words. Channel 5 below gets only volume, mass, a signal time and a flow status
                // word.
                DefineMeasureParam(new MeasureParam(measureChild, 
                    "Tпуст"+i.ToString(), T_idx_registers[i-1]));
                // Tпуст{i} has no common parameter, only a name and a register. For i = 2 that is
                // Tпуст2 with 282621.
                DefineMeasureParam(new MeasureParam(measureChild, 
                    "t"+i.ToString(), t_idx_registers[i-1], CommonParamEnum.Temperature));
                // P{i} for i = 1 uses 282740, and the Pressure common parameter is attached to
                // each of the four.
                DefineMeasureParam(new MeasureParam(measureChild, 
                    "P"+i.ToString(), P_idx_registers[i-1], CommonParamEnum.Pressure));

                // Every status word is built in the same form: register, true, binary format and
                // the StatusWord common parameter. The names СостПР1-СостПР4 built here are looked
                // up again by the event-group loop and matched exactly by Equals in
                // OnGetEquipEvents.
                DefineMeasureParam(new MeasureParam(measureChild, "СостПР" + i.ToString(),
                    SostPR_idx_registers[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // СостПТ{i}: for i = 1 the register is 282417.
                DefineMeasureParam(new MeasureParam(measureChild, "СостПТ" + i.ToString(),
                    SostPT_idx_registers[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                // СостПД{i}: for i = 4 the register is 282424.
                DefineMeasureParam(new MeasureParam(measureChild, "СостПД" + i.ToString(),
                    SostPD_idx_registers[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            }

            // канал 5
            var j = 5;
            // Channel 5 uses the last entry of each five-element list. Reading the four-element
            // lists with index 4 would go out of range, which is why it is defined apart from the
            // loop.
            measureChild = new MeasureChannel(measureChannelGroup, j, "Канал 5",
                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Channel 5 joins the same group with the same scheme channel types as channels 1-4.
            DefineMeasureChannel(measureChild);
            // V5 and M5 read index 4 of the two five-element lists, 282641 and 282659.
            DefineMeasureParam(new MeasureParam(measureChild, 
                "V"+j.ToString(), V_idx_registers[j-1], CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(measureChild, 
                "M"+j.ToString(), Mch_idx_registers[j-1], CommonParamEnum.Weight));
            // The fifth time register, 282624, is named Tсигн5 here instead of Tпуст5.
            // OnDefineTable reads it under that name at offset 132 of the accounting record.
            DefineMeasureParam(new MeasureParam(measureChild, 
                "Tсигн"+j.ToString(), T_idx_registers[j-1]));
            // СостПР5 uses 282416, the last entry of the flow status list. Its event texts come
            // from a branch of their own in OnGetEquipEvents, with bit 12 in place of bit 0.
            DefineMeasureParam(new MeasureParam(measureChild, "СостПР" + j.ToString(),
                SostPR_idx_registers[j - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // канал 2-
            measureChild = new MeasureChannel(measureChannelGroup, 6, 
                "Канал 2-", 
                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev,
                SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Channel number 6 is shown as Канал 2-. Both of its parameters use register IDs
            // written out here rather than taken from the lists.
            DefineMeasureChannel(measureChild);

            // V2о and M2о are the names the accounting archive layout reads at offsets 20 and 76.
            DefineMeasureParam(new MeasureParam(measureChild,
                "V2о", 282632, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(measureChild, 
                "M2о", 282650, CommonParamEnum.Weight));

            // Status words for the whole device follow, defined without an owner. They use the
            // same binary status-word form as the channel words.
            DefineMeasureParam(new MeasureParam(
                "СостЭнтальп",
                status_tsh_ent_register,
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(
                "СостТС",
                status_tsh_register,
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // СостТСинт has no register. Its values come only from the archive tables (offset 213
            // of archive 0 and offset 240 of archive 1). It is still given an event group below.
            DefineMeasureParam(new MeasureParam("СостТСинт", 
                CommonParamEnum.StatusWord));
            // The НС words take their registers inline rather than from the constant lists above.
            DefineMeasureParam(new MeasureParam(
                "НС",
                282428, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // НСчасов, НСпамяти, НСпамятиflash, НСпамятиFRAM and НСвнеш follow the same form, and
            // each gets an event group of the same name below.
            DefineMeasureParam(new MeasureParam(
                "НСчасов",
                282433, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(
                "НСпамяти",
                282550, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(
                "НСпамятиflash",
                282551, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(
                "НСпамятиFRAM",
                282552, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(
                "НСвнеш",
                282557, 
                true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Each event group is tied to a status-word parameter that must already be defined.
            // The group name is the key OnGetEquipEvents uses to choose which bits to describe.
            DefineEquipEventGroup(MeasureParams["СостЭнтальп"], new EquipEventGroup("СостЭнтальп", BitNumberStyleEnum.BitNumber));
            // Each group is built from the parameter whose name equals its own. The string must
            // therefore match both the parameter defined above and the branch that
            // OnGetEquipEvents uses to name its bits.
            DefineEquipEventGroup(MeasureParams["СостТС"], new EquipEventGroup("СостТС", BitNumberStyleEnum.BitNumber));
            // СостТСинт has no register but still gets a group, so its bits can be named when it
            // is read from archive records.
            DefineEquipEventGroup(MeasureParams["СостТСинт"], new EquipEventGroup("СостТСинт", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСчасов"], new EquipEventGroup("НСчасов", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамяти"], new EquipEventGroup("НСпамяти", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамятиflash"], new EquipEventGroup("НСпамятиflash", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСпамятиFRAM"], new EquipEventGroup("НСпамятиFRAM", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["НСвнеш"],
                new EquipEventGroup("НСвнеш", BitNumberStyleEnum.BitNumber));

            // СостПР goes up to 5, while СостПТ and СостПД stop at 4, matching the status words
            // defined per channel.
            for (var i = 1; i <= 5; i++)
            {
                // For i = 5 only the СостПР5 group is created. The i <= 4 test keeps the loop from
                // looking up СостПТ5 and СостПД5, which are never defined.
                DefineEquipEventGroup(MeasureParams["СостПР" + i.ToString()], new EquipEventGroup("СостПР" + i.ToString(), BitNumberStyleEnum.BitNumber));
                if (i <= 4)
                {
                    // Binds СостПТ1-СостПТ4 and СостПД1-СостПД4 each to its own parameter. The
                    // names come from the same "prefix + number" form the channel loop used.
                    DefineEquipEventGroup(MeasureParams["СостПТ" + i.ToString()], new EquipEventGroup("СостПТ" + i.ToString(), BitNumberStyleEnum.BitNumber));
                    DefineEquipEventGroup(MeasureParams["СостПД" + i.ToString()], new EquipEventGroup("СостПД" + i.ToString(), BitNumberStyleEnum.BitNumber));
                }
            }

            #region архивы

            // Tables 282797 and 282798 are the two hourly archives. The daily and monthly tables
            // that follow give one of them as the second argument, so the hourly table must be
            // defined first or the Tables lookup fails. The last number is the record size in
            // bytes that the field offsets in OnDefineTable add up to.
            DefineTable(new TableInfo(282797, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 215), null, null);
            // Daily table with 1461 records of 215 bytes, linked to hourly table 282797, which
            // must already be in Tables when this line runs.
            DefineTable(new TableInfo(282799, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 215), Tables[282797], null);
            // Monthly table with 144 records, linked to the same hourly table and sharing its
            // 215-byte record size.
            DefineTable(new TableInfo(282801, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 215), Tables[282797], null);
            // Second hourly table, with 242-byte records. The daily and monthly tables after it
            // refer to it and share its record size.
            DefineTable(new TableInfo(282798, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 2400, 242), null, null);
            // Daily table for the heating-system archive, pointing at 282798 and using the same
            // 242-byte layout in OnDefineTable.
            DefineTable(new TableInfo(282800, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 1461, 242), Tables[282798], null);
            DefineTable(new TableInfo(282802, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 144, 242), Tables[282798], null);
            // The event archive is keyed by index, not by time, and has no archive type. Its
            // 16-byte records are laid out in OnDefineTable.
            DefineTable(new TableInfo(282803, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 3000, 16), null, null);
            // Only these three tables pass true as the third argument. Their record size of 457 is
            // the sum of the 215-byte and 242-byte records joined in OnDefineTable.
            DefineTable(new TableInfo(282804, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2400, 457), null, null);
            // Daily and monthly versions of the joined table. Each refers to 282804 in the same
            // way as the other two sets refer to their hourly table.
            DefineTable(new TableInfo(282805, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 1461, 457), Tables[282804], null);
            DefineTable(new TableInfo(282806, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 144, 457), Tables[282804], null);

            #endregion

        }

        /// <summary>
        /// Settings read from the device to identify it. The read-only entries are checksums and
        /// the module identifier, which are only read back.
        /// </summary>
        private void DefineEquipSettings()
        {
            // The list maps a display name to the version pattern 76.30.50.xx, the only pattern
            // OnGetVersionGroup accepts.
            DefineSettings(new EquipSettingParam(282791, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List))
                .values.Add("Galleza 76.30.50.00", "76.30.50.xx");
            // The serial number is requested like the other settings, but
            // OnProcessEquipSettingResponses puts its reply into TempData.
            DefineSettings(new EquipSettingParam(282222, EquipSettingParamPurposeEnum.All, null, 
                "SerialNumber", "Заводской номер прибора"));
            // UnitCode1 and UnitCode2 carry the contract hour and day under generic key names.
            // OnCheckEquipSettings requires both keys to be present.
            DefineSettings(new EquipSettingParam(282139, EquipSettingParamPurposeEnum.All, null, 
                "UnitCode1", "Контрактный час"));
            DefineSettings(new EquipSettingParam(282140, EquipSettingParamPurposeEnum.All, null, 
                "UnitCode2", "Контрактный день"));
            // ReadOnly is set on the object returned by DefineSettings. That is how the three
            // checksums and the module identifier are marked.
            DefineSettings(new EquipSettingParam(282545, EquipSettingParamPurposeEnum.All, null,
                "CrcSoftware", "Контрольная сумма ПО")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(282546, EquipSettingParamPurposeEnum.All, null,
                "CrcSettings", "Контрольная сумма отображаемых параметров базы")).ReadOnly = true;
            DefineSettings(new EquipSettingParam(282547, EquipSettingParamPurposeEnum.All, null,
                "CrcSettings2", "Контрольная сумма установочных параметров")).ReadOnly = true;
            // The reply to this request is passed through EquipTypeHelper.GetExtendedVersion
            // before it is stored under this key.
            DefineSettings(new EquipSettingParam(282589, EquipSettingParamPurposeEnum.All, null,
                "ExtendedVersion", "Идентификатор модуля")).ReadOnly = true;
        }

        /// <summary>
        /// Any version with first three parts 76.30.50 is group 0. Anything else, including a
        /// string GetVersionParts cannot split (null), is -1, which the settings check reports as
        /// NoVersion.
        /// </summary>
        protected override int OnGetVersionGroup(String version)
        {
            // The null test below guards the three index reads, which would otherwise throw on a
            // null result.
            var versionParts = GetVersionParts(version, 3, 3);

            // 76.30.50
            if (versionParts != null
                && versionParts[0] == 76
                && versionParts[1] == 30
                && versionParts[2] == 50)
            {
                // Group 0 is the only group this model defines, so every accepted version falls
                // into it. A string whose third part is 51 instead of 50 goes to the else branch.
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Problems are ORed into the result, so one call can report both NoVersion and NoSettings.
        /// Ok is returned only when nothing is flagged.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // Starts with no problem flagged. Every later check can only add flags with |=, never
            // clear them.
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

            // Version is the string stored from reply 282791. Any result other than group 0 counts
            // as no version.
            if (OnGetVersionGroup(equipSettings.Version) == -1) res |= EquipSettingsCheckResultEnum.NoVersion;

            // SerialNumber is not checked here, because the response handler stores it in
            // TempData, not among these settings.
            if (
                (equipSettings["UnitCode1"] == null)
                || (equipSettings["UnitCode2"] == null)
                || (equipSettings["CrcSoftware"] == null)
                || (equipSettings["CrcSettings"] == null)
                || (equipSettings["CrcSettings2"] == null)
                || (equipSettings["ExtendedVersion"] == null)
                )
            {
                // One missing key is enough to set the flag, and the flag is the same whichever
                // key is absent.
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Accepted range is 0-23 inclusive. 24 or -1 flag NoSettings.
            if ((equipSettings[1] < 0) || (equipSettings[1] > 23))
            {
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Accepted range is 1-28 inclusive. 0 and 29-31 both flag NoSettings.
            if ((equipSettings[2] < 1) || (equipSettings[2] > 28))
            {
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }

            // Example: a matching version with every key present and a day value of 30 returns
            // NoSettings only. The same settings with an unknown version return NoVersion |
            // NoSettings.
            return res;
        }

        /// <summary>
        /// Each response is matched by its parameter ID. IDs not listed here are parsed but
        /// ignored. Only the first parsed value of a response is kept.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Every reply in the batch is handled in turn, in list order. A later reply with the
            // same ID overwrites the value stored by an earlier one.
            foreach (var item in responses)
            {
                // Parsed before the switch, so replies whose ID has no case are parsed as well and
                // then dropped.
                var response = ResponseData.Parse(item);

                switch (item.ParamId)
                {
                    // Версия
                    case 282791:
                        // The stored Version string is what OnCheckEquipSettings later passes to
                        // OnGetVersionGroup.
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                    // Заводской номер
                    case 282222:
                        // The serial number goes to TempData, so it is neither stored with the
                        // settings nor checked by OnCheckEquipSettings.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    // Контрактный час
                    case 282139:
                        // Stored under UnitCode1, one of the keys whose presence
                        // OnCheckEquipSettings requires. The next case does the same for
                        // UnitCode2.
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = response.Values[0];
                        break;
                    // Контрактный день
                    case 282140:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = response.Values[0];
                        break;
                    // CrcSoftware
                    case 282545:
                        // The three checksum replies are copied unchanged under the keys that
                        // OnCheckEquipSettings checks for null.
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = response.Values[0];
                        break;
                    // CrcSettings
                    case 282546:
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = response.Values[0];
                        break;
                    // CrcSettings2
                    case 282547:
                        esProcessInfo.EquipSettingsInfo["CrcSettings2"] = response.Values[0];
                        break;
                    // ExtendedVersion
                    case 282589:
                        // The module identifier is converted through GetExtendedVersion before
                        // storing, unlike the other settings, which are stored as received.
                        esProcessInfo.EquipSettingsInfo["ExtendedVersion"] = EquipTypeHelper.GetExtendedVersion(response.Values[0], false);
                        break;

                }
            }
        }

        /// <summary>
        /// Field offsets and sizes here must match the record sizes given to DefineTable in the
        /// constructor (215, 242, 16 and 457 bytes).
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // A table ID with no case here adds no fields. Each case builds the whole field list
            // of its table, adding fields in offset order. Every name passed to MeasureParams must
            // exist from the constructor.
            switch (args.Table.ParamId)
            {
                // СуточныйАрх.Учёт
                case 282797:
                // The daily and monthly accounting tables fall through to the hourly case and get
                // the identical 215-byte layout.
                case 282799:
                case 282801:
                    // Record layout shared by the hourly, daily and monthly accounting tables: a
                    // 215-byte record with the time at offset 0. Volumes start at 4 and masses at
                    // 60, 8 bytes each, so V5 ends at 52 and M5 at 108. Bytes 52-59 and 108-115
                    // belong to no field. Moving one offset shifts nothing else, so each field
                    // must keep the offset the device writes.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // V2_2п and M2_2п exist only because channel 2 is defined under that name at
                    // line 413. V2о and M2о come from channel 6. Every MeasureParams lookup here
                    // fails if the name used in the constructor changes.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Each 8-byte double starts where the previous one ends: V2_2п at 12 ends at
                    // 20, where V2о begins. Volumes, masses and times are added through
                    // DefineMakeDelta with a limit. Temperatures and pressures further down are
                    // added with Fields.Add and no limit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Masses start at 60, not 52, so the 8-byte gap after V5 is skipped. M1 covers
                    // 60-67 and M2_2п starts at 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 92)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M5 at 100 ends at 108.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 100)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Empty-pipe times are 4-byte unsigned counts at 116-128, and Tсигн5 comes
                    // last at 132, ending at 136. They are paired with the UInt32 limit because
                    // the device counter is 32-bit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 116)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Offsets step by 4 from Tпуст1 at 116: Tпуст2 at 120, Tпуст3 at 124 and
                    // Tпуст4 at 128.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 120)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 124)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 128)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсигн5"], "Tсигн5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 132)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Offsets are computed from the loop index: i = 1 gives 140 and i = 4 gives
                    // 146, so the four temperatures fill 140-147.
                    for (var i = 1; i <= 4; i++)
                    {
                        // Temperatures are signed 16-bit values in hundredths of a degree at
                        // offsets 140, 142, 144 and 146. A raw -512 becomes -5.12 °C and a raw
                        // 2345 becomes 23.45 °C. tхв follows at 152, so bytes 148-151 belong to no
                        // field.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t"+i.ToString()], "t"+i.ToString(),
                            MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 140 + (i - 1) * 2)));
                    }
                    // tхв uses the same signed type and divisor as t1-t4, so a raw 850 reads 8.5
                    // °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double, new RealDeviceDataType(typeof(short), 2, 152)));
                    // i = 1 gives 154 and i = 4 gives 160. The four pressures fill 154-161, and
                    // bytes 162-165 belong to no field.
                    for (var i = 1; i <= 4; i++)
                    {
                        // Pressures are unsigned 16-bit values at 154, 156, 158 and 160, divided
                        // by TableIntegratorMaxValue.ZeroValue_10_000 to give MPa. Pхв and Pатм
                        // follow at 166 and 168.
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P"+i.ToString()], "P"+i.ToString(),
                            MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 154 + (i - 1) * 2)));
                    }
                    // Unlike the neighbouring fields of this table, Pхв and Pатм name archive
                    // number 0 explicitly. The offsets are the same as in the hourly table.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide,  TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 166, 0)));
                    // Pатм ends at 170, exactly where the first flow status word starts.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide,  TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 168, 0)));
                    // Offset 170 + (i - 1) * 3: i = 2 gives 173 and i = 3 gives 176. The next
                    // block starts at 188, so bytes 185-187 belong to no field.
                    for (var i = 1; i <= 5; i++)
                    {
                        // Each flow status word takes 3 bytes starting at 170, so СостПР5 occupies
                        // 182-184. Pressure and temperature words take 2 bytes: СостПТ at 188-195
                        // and СостПД at 200-207.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПР" + i.ToString()], "СостПР" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 3), new RealDeviceDataType(typeof(Byte[]), 3, 170 + (i - 1) * 3)));
                    }
                    for (var i = 1; i <= 4; i++)
                    {
                        // 188 + (i - 1) * 2 gives 188, 190, 192 and 194. Bytes 196-199 fall
                        // between this block and СостПД.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПТ" + i.ToString()], "СостПТ" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 188 + (i - 1) * 2)));
                    }
                    for (var i = 1; i <= 4; i++)
                    {
                        // 200 + (i - 1) * 2 gives 200 through 206, ending at 208. Bytes 208-211
                        // belong to no field before СостЭнтальп at 212.
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПД" + i.ToString()], "СостПД" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 200 + (i - 1) * 2)));
                    }
                    // СостЭнтальп is a single byte at 212. It is immediately followed by the
                    // 2-byte СостТСинт at 213, which closes the 215-byte record.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостЭнтальп"], "СостЭнтальп",
                        TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 212)));
                    // СостТСинт is read in both the accounting and the heating-system layouts,
                    // each at its own offset (213 here, 240 there).
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТСинт"], "СостТСинт",
                        new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 213)));
                    break;

                // СуточныйАрх.ТС
                case 282798:
                case 282800:
                case 282802:
                    // Heating-system record of 242 bytes. Four 4-byte times sit at 4-16, heat at
                    // 20-44 and mass at 60-84, 8 bytes each. Work times sit at 100-112 and error
                    // times at 120-132. The blocks for systems 1 and 2 start at 140 and 172 and
                    // end at 204. СостТС (4 bytes at 236) and СостТСинт (2 bytes at 240) end
                    // exactly at 242.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // Offsets 4, 8 and 12 hold the first three device time counters. Each is a
                    // UInt32 paired with the UInt32 limit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 4)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 8)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 12)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tперев is the only time counter read as a signed Int32, so it is paired with
                    // the Int32 limit rather than the UInt32 one.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 16)), TableIntegratorMaxValue.ZeroValue_Int32);
                    // Heat per system: Qтс1 at 20 through Qтс4 at 44, ending at 52. Bytes 52-59
                    // belong to no field before Mтс1 at 60.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 20)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 28)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс3"], "Qтс3", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 36)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс4"], "Qтс4", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 44)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Mтс4 at 84 ends at 92. Bytes 92-99 belong to no field before the work times
                    // at 100.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 60)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 68)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс3"], "Mтс3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 76)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс4"], "Mтс4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 84)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Work times fill 100-115. Bytes 116-119 are skipped before the error times at
                    // 120.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 100)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 104)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс3"], "Tрабтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 108)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс4"], "Tрабтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 112)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 120)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 124)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс3"], "Tошдтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 128)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс4"], "Tошдтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 132)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // The _штат parameters and Tнс1-4 exist only for heating systems 1 and 2 (the
                    // i <= 2 branch in the constructor). Systems 3 and 4 have no fields at these
                    // offsets.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 140)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Systems 1 and 2 each have a 32-byte block: two doubles followed by four
                    // UInt32 counters. System 1 runs from 140 to 171, and system 2 repeats the
                    // pattern 32 bytes later, from 172 to 203.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 148)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 156)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 160)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 164)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 168)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // In the system 2 block each offset is its system 1 counterpart plus 32, so
                    // Tнс3тс2 sits at 196 = 164 + 32.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 172)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 180)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 188)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 192)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 196)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 200)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Bytes 204-235 belong to no field. СостТС is a 4-byte Byte[] at 236, the
                    // widest status word in these layouts.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТС"], "СостТС",
                        new TableFieldDataType(typeof(Byte[]), 4), new RealDeviceDataType(typeof(Byte[]), 4, 236)));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТСинт"], "СостТСинт",
                        new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 240)));
                    break;

                // СуточныйАрх.События
                case 282803:
                    // Event records are 16 bytes: time at 0, the parameter index as UInt16 at 6,
                    // and the new and previous values as 4 raw bytes each at 8 and 12. Index comes
                    // from the row position, not from the record, since it has no device offset.
                    // Bytes 4-5 are not read.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(int))));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // ИндПарам keeps UInt16 as its field type and passes TableFieldDataType.None
                    // as the second type, unlike the measured fields, which pass Double.
                    args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(UInt16)), TableFieldDataType.None, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                    // The new and previous values are copied as 4 raw bytes into String fields,
                    // with no ConvertInfo. The previous value at 12-15 ends the 16-byte record.
                    args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(String)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(String)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 12)));
                    break;

                // ЧасовойАрх.Учёт
                case 282804:
                // The daily and monthly joined tables fall through to the same two-archive layout.
                case 282805:
                case 282806:
                    // The hourly table joins two device records into one row. Archive number 0 has
                    // the accounting layout (215 bytes) and archive number 1 has the
                    // heating-system layout (242 bytes), which gives the 457-byte size given to
                    // tables 282804-282806. The offsets below restart at 0 for each archive
                    // number.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 0)));
                    // Every field in this case uses ConstructWithArchiveNumber, whose last
                    // argument picks the archive: 0 for this accounting half and 1 for the
                    // heating-system half further down. The archive-0 offsets repeat the 282797
                    // case exactly.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 4, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 12, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 92, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 100, 0)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст1"], "Tпуст1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 116, 0)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст2"], "Tпуст2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 120, 0)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст3"], "Tпуст3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 124, 0)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tпуст4"], "Tпуст4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 128, 0)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсигн5"], "Tсигн5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 132, 0)), TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Same temperature formula as in the accounting case: i = 3 gives offset 144
                    // in archive 0.
                    for (var i = 1; i <= 4; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["t" + i.ToString()], "t" + i.ToString(),
                            MeasureUnitTypeEnum.Celsius,
                            new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double,
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(short), 2, 140 + (i - 1) * 2, 0)));
                    }
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius,
                        new ConvertInfo(ConvertTypeEnum.Divide, 100), TableFieldDataType.Double,
                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(short), 2, 152, 0)));
                    
                    // Same pressure formula: i = 2 gives offset 156 in archive 0.
                    for (var i = 1; i <= 4; i++)
                    {
                        args.Fields.Add(new TableFieldInfo(MeasureParams["P" + i.ToString()], "P" + i.ToString(),
                            MeasureUnitTypeEnum.MegaPascal,
                            new ConvertInfo(ConvertTypeEnum.Divide,  TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double,
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 154 + (i - 1) * 2, 0)));
                    }
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal,
                        new ConvertInfo(ConvertTypeEnum.Divide,  TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double,
                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 166, 0)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pатм"], "Pатм", MeasureUnitTypeEnum.MegaPascal,
                        new ConvertInfo(ConvertTypeEnum.Divide,  TableIntegratorMaxValue.ZeroValue_10_000), TableFieldDataType.Double,
                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 168, 0)));

                    // The flow status words keep their 3-byte width and the 170 + (i - 1) * 3
                    // offsets of the accounting case, read from archive 0.
                    for (var i = 1; i <= 5; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПР" + i.ToString()], "СостПР" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 3),
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 3, 170 + (i - 1) * 3, 0)));
                    }
                    for (var i = 1; i <= 4; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПТ" + i.ToString()], "СостПТ" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 2),
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 188 + (i - 1) * 2, 0)));
                    }
                    for (var i = 1; i <= 4; i++)
                    {
                        args.DefineEventPair(new TableFieldInfo(MeasureParams["СостПД" + i.ToString()], "СостПД" + i.ToString(),
                            new TableFieldDataType(typeof(Byte[]), 2),
                            RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 200 + (i - 1) * 2, 0)));
                    }
                    // СостЭнтальп is read at 212 of archive 0, as in the accounting layout.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостЭнтальп"], "СостЭнтальп",
                        TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 212, 0)));
                    // This СостТСинт is the one taken from archive 0.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТСинт"], "СостТСинт",
                        new TableFieldDataType(typeof(Byte[]), 2),
                        RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 213, 0)));
                    // This starts the part read from archive number 1. Its offsets are the ones
                    // used for tables 282798-282802, so those two cases must change together.
                    // Time_2 repeats the record time of archive 1 under its own name so that it
                    // does not clash with Time.
                    args.Fields.Add(new TableFieldInfo("Time_2", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 1)));
                    // Offsets start again from 0 here, within archive 1. Tэп at 4 of archive 1
                    // mirrors Tэп at 4 of table 282798.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 4, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tотс_пит"], "Tотс_пит", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 8, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tреж"], "Tреж", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 12, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tперев keeps its signed Int32 type and Int32 limit in this layout as well.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tперев"], "Tперев", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 16, 1)), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1"], "Qтс1", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 20, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2"], "Qтс2", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 28, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс3"], "Qтс3", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 36, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс4"], "Qтс4", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 44, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1"], "Mтс1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 60, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2"], "Mтс2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 68, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс3"], "Mтс3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 76, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс4"], "Mтс4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 84, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс1"], "Tрабтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 100, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс2"], "Tрабтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 104, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс3"], "Tрабтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 108, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tрабтс4"], "Tрабтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 112, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс1"], "Tошдтс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 120, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс2"], "Tошдтс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 124, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс3"], "Tошдтс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 128, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tошдтс4"], "Tошдтс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 132, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // The system 1 and system 2 blocks keep their offsets of 140 and 172 within
                    // archive 1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс1_штат"], "Qтс1_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 140, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс1_штат"], "Mтс1_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 148, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс1"], "Tнс1тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 156, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс1"], "Tнс2тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 160, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс1"], "Tнс3тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 164, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс1"], "Tнс4тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 168, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qтс2_штат"], "Qтс2_штат", MeasureUnitTypeEnum.GigaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 172, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Mтс2_штат"], "Mтс2_штат", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(double), 8, 180, 1)), TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс1тс2"], "Tнс1тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 188, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс2тс2"], "Tнс2тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 192, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс3тс2"], "Tнс3тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 196, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tнс4тс2"], "Tнс4тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 200, 1)), TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Of the archive-1 status words, only СостТС is read here. СостТСинт at offset
                    // 240 of archive 1 is not defined, so the row keeps the СостТСинт taken from
                    // archive 0 at line 837.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["СостТС"], "СостТС", new TableFieldDataType(typeof(Byte[]), 4), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 4, 236, 1)));
                    break;
            }
        }

        /// <summary>
        /// Groups are matched by name. A group with a name not listed gets no events. Bits not
        /// listed inside a matching group get no text either.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // СостТСинт
            if (args.EquipEventGroup.Name == "СостТСинт")
            {
                // Bits 4, 5 and 7 are the only ones here given a common meaning, as out-of-work
                // mode and shutdown.
                args.DefineEquipEvent(0, "Сброс накопленных значений по команде");
                // Bits are passed as plain indexes. Bits 11 and above have no text in this group.
                args.DefineEquipEvent(1, "Ошибка итоговых накопленных значений при рестарте");
                args.DefineEquipEvent(2, "Ошибка накопленных значений для архивных интервалов при рестарте");
                args.DefineEquipEvent(3, "Ошибка параметров при рестарте");
                args.DefineEquipEvent(4, "Режим Сервис").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(5, "Режим Настройка").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                args.DefineEquipEvent(6, "Перевод времени");
                args.DefineEquipEvent(7, "Отсутствие питания").DefineMeaning(CommonEventTypeEnum.Shutdown_Equip);
                args.DefineEquipEvent(8, "Пустая запись");
                args.DefineEquipEvent(9, "Летнее время");
                args.DefineEquipEvent(10, "Ошибка контрольной суммы архивной записи");
            }
            // СостПР
            else if (args.EquipEventGroup.Name.Equals("СостПР1") || args.EquipEventGroup.Name.Equals("СостПР2") ||
                     args.EquipEventGroup.Name.Equals("СостПР3") || args.EquipEventGroup.Name.Equals("СостПР4"))
            {
                // Channels 1-4 share one bit table. Equals compares the whole name, so СостПР5
                // does not enter this branch and reaches its own branch next. Bits 1-4, 6-12 and
                // 14 have no text here.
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
            // СостПР5
            else if (args.EquipEventGroup.Name.Equals("СостПР5"))
            {
                // Differs from channels 1-4 only in that bit 12 (Есть сигнал) replaces bit 0
                // (Пустая труба). Bits 5 and 13-20 read the same.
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
            // СостПТ
            else if (args.EquipEventGroup.Name.StartsWith("СостПТ"))
            {
                // StartsWith matches any name that begins with СостПТ, so СостПТ1-СостПТ4 all
                // share this table. Bits 5-7 have no text.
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
            // СостПД
            else if (args.EquipEventGroup.Name.StartsWith("СостПД"))
            {
                // The same StartsWith test covers СостПД1-СостПД4. Bits 0, 3, 6 and 7 have no
                // text.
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
            // СостЭнтальп
            else if (args.EquipEventGroup.Name == "СостЭнтальп")
            {
                // One bit per channel 1-4, then bit 4 for cold water. Bits 5 and above have no
                // text.
                args.DefineEquipEvent(0, "h1,ρ1: останов/ошибка вычисления");
                args.DefineEquipEvent(1, "h2,ρ2: останов/ошибка вычисления");
                args.DefineEquipEvent(2, "h3,ρ3: останов/ошибка вычисления");
                args.DefineEquipEvent(3, "h4,ρ4: останов/ошибка вычисления");
                args.DefineEquipEvent(4, "hхв,ρхв: ошибка вычисления");
            }
            // СостТС
            else if (args.EquipEventGroup.Name == "СостТС")
            {
                // Bits 0-3 are per-system errors and bits 5-12 are Tнс flags for systems 1 and 2.
                // Bits 17-24 are season flags, two per system, for all four systems. Bits 4 and
                // 13-16 have no text.
                args.DefineEquipEvent(0, "ТС1 ошибка датчиков");
                args.DefineEquipEvent(1, "ТС2 ошибка датчиков");
                args.DefineEquipEvent(2, "ТС3 ошибка");
                args.DefineEquipEvent(3, "ТС4 ошибка");
                // Tнс bits: system 1 uses 5-8 and system 2 uses 9-12, in НС1-НС4 order, so counter
                // k of system n is bit 4 + k + 4(n - 1). For example, ТС2 НС3 is 4 + 3 + 4 = 11.
                args.DefineEquipEvent(5, "ТС1 НС1");
                args.DefineEquipEvent(6, "ТС1 НС2");
                args.DefineEquipEvent(7, "ТС1 НС3");
                args.DefineEquipEvent(8, "ТС1 НС4");
                args.DefineEquipEvent(9, "ТС2 НС1");
                args.DefineEquipEvent(10, "ТС2 НС2");
                args.DefineEquipEvent(11, "ТС2 НС3");
                args.DefineEquipEvent(12, "ТС2 НС4");
                // Season bits come in winter-then-summer pairs starting at 17, so system n uses
                // bits 15 + 2n and 16 + 2n. ТС3 therefore uses 21 and 22.
                args.DefineEquipEvent(17, "ТС1 используется зимний сезон");
                args.DefineEquipEvent(18, "ТС1 используется летний сезон");
                args.DefineEquipEvent(19, "ТС2 используется зимний сезон");
                args.DefineEquipEvent(20, "ТС2 используется летний сезон");
                args.DefineEquipEvent(21, "ТС3 используется зимний сезон");
                args.DefineEquipEvent(22, "ТС3 используется летний сезон");
                args.DefineEquipEvent(23, "ТС4 используется зимний сезон");
                args.DefineEquipEvent(24, "ТС4 используется летний сезон");
            }

            // НС
            else if (args.EquipEventGroup.Name == "НС")
            {
                // Bits 0-6 are listed in order, and any higher bit has no text.
                args.DefineEquipEvent(0, "Сбой и сброс итоговых накопленных значений (при установке режима Работа)");
                args.DefineEquipEvent(1, "Сбой и сброс накопленных значений для архивов (при установке режима Работа)");
                args.DefineEquipEvent(2, "Сбой параметров (при рестарте, при восстановлении параметров после инициализации для поверки)");
                args.DefineEquipEvent(3, "Сбой АЦП");
                args.DefineEquipEvent(4, "Сбой таймера");
                args.DefineEquipEvent(5, "Сбой микросхемы часов");
                args.DefineEquipEvent(6, "Сбой времени при рестарте");
            }
            // НСчасов
            else if (args.EquipEventGroup.Name == "НСчасов")
            {
                // Bits 7-10 share the same text.
                args.DefineEquipEvent(4, "Ошибка значений компонентов времени");
                // Bits 0-3 of this word have no text.
                args.DefineEquipEvent(5, "Время меньше архивного");
                args.DefineEquipEvent(6, "Ошибка значения года");
                args.DefineEquipEvent(7, "Ошибка регистров");
                args.DefineEquipEvent(8, "Ошибка регистров");
                args.DefineEquipEvent(9, "Ошибка регистров");
                args.DefineEquipEvent(10, "Ошибка регистров");
            }
            // НСпамяти
            else if (args.EquipEventGroup.Name == "НСпамяти")
            {
                // Bits 0-1 refer to flash and bits 2-3 to FRAM, each as a read then a write error.
                args.DefineEquipEvent(0, "Ошибка чтения A1.DD1 (flash)");
                args.DefineEquipEvent(1, "Ошибка записи A1.DD1 (flash)");
                args.DefineEquipEvent(2, "Ошибка чтения A1.DD2 (FRAM)");
                args.DefineEquipEvent(3, "Ошибка записи A1.DD2 (FRAM)");
            }
            // НСпамятиflash, НСпамятиFRAM
            else if (args.EquipEventGroup.Name == "НСпамятиflash" || args.EquipEventGroup.Name == "НСпамятиFRAM")
            {
                // Both memory groups share one table because the condition accepts either name.
                args.DefineEquipEvent(0, "Ошибка обмена");
                args.DefineEquipEvent(1, "Ошибка идентификации");
                args.DefineEquipEvent(2, "Ошибка очистки");
                args.DefineEquipEvent(3, "Ошибка записи");
            }
            // НСвнеш
            else if (args.EquipEventGroup.Name == "НСвнеш")
            {
                // Only three bits are named, and higher bits have no text.
                args.DefineEquipEvent(0, "Ошибка чтения информации о модуле");
                args.DefineEquipEvent(1, "Ошибка чтения параметров");
                args.DefineEquipEvent(2, "Ошибка записи параметров");
            }
        }

        /// <summary>
        /// Value-to-text tables for settings, keyed by parameter ID. Lists of several IDs give them
        /// the same texts. Explicit (code, text) pairs are used where codes skip values or go
        /// negative.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            // Each pair of IDs takes one ID from each of two runs, 282001-282005 and
            // 282007-282011, and both get the same texts. The rates are given in rising order as a
            // plain list.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282001, 282007 }),
                "1200 бит/с", "2400 бит/с", "4800 бит/с", "9600 бит/с", "19200 бит/с", "38400 бит/с", "57600 бит/с",
                "115200 бит/с");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282003, 282009 }), "прямое", "модемное");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282004, 282010 }), "нет автоответа");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282005, 282011 }), "запись разрешена", "запись запрещена");
            // A single ID uses the instance DefineValues on the result of args.Define, while lists
            // of IDs go through the static EquipTypeParamInfoEx.DefineValues. Both take the texts
            // in the same form.
            args.Define(282013).DefineValues("отключён", "включён");
            args.Define(282014).DefineValues("не используются", "используются", "используются, удалённая установка дат");
            // Four IDs, 282015-282018, share the same seven sensor texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282015, 282016, 282017, 282018 }),
                "ПТ не используется, t=t.дог", "Pt100/0,00385", "100П/0,00391", "Pt500/0,00385", "500П/0,00391", "Pt1000/0,00385",
                "1000П/0,00391");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282019, 282020, 282021, 282022 }), "t=0, стоп расч.", "t=t.дог");
            // Thirteen IDs share four texts, among them 282023-282026, 282044-282047 and
            // 282101-282105. The database list labels these as the t, P and Gv season settings.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282023, 282024, 282025, 282026, 282044, 282045, 282046, 282047,
                282101, 282102, 282103, 282104, 282105 }), "не используются", "по датам", "по ТС1", "по ТС2");
            // Ten texts in this order: T, then M1-M5, then Mтс1-Mтс4.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282027, 282028, 282029, 282030,
                282048, 282049, 282050, 282051}), "T", "M1", "M2", "M3", "M4", "M5", "Mтс1", "Mтс2", "Mтс3", "Mтс4");
            // Shown in the database view as "82: tхв знач.".
            args.Define(282031).DefineValues("договорное", "удалённое", "договорное сезонное", "t1", "t2", "t3", "t4");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282032, 282033, 282034, 282035 }),
                "ПД не используется, P=P.дог", "токовый сигнал 0 .. 5 мА", "токовый сигнал 0 .. 20 мА", "токовый сигнал 4 .. 20 мА");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282036, 282037, 282038, 282039 }), "абсолютное", "избыточное (к атмосферному)");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282040, 282041, 282042, 282043 }), "P=0, стоп расч.", "P=P.дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282052, 282053, 282054, 282055 }), "работа", "ошибка");
            // Starts with the same two texts as 282031, then lists P1-P4 where 282031 lists a
            // seasonal option and t1-t4.
            args.Define(282056).DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4");
            args.Define(282057).DefineValues("договорное", "удалённое");
            // One ID per temperature. 282058-282061 differ only in the t number, and each has six
            // texts ending with the cold-water pressure option.
            args.Define(282058).DefineValues("0, стоп расч.", "по t1, P1", "по t1, P2", "по t1, P3", "по t1, P4", "по t1, Pхв");
            args.Define(282059).DefineValues("0, стоп расч.", "по t2, P1", "по t2, P2", "по t2, P3", "по t2, P4", "по t2, Pхв");
            args.Define(282060).DefineValues("0, стоп расч.", "по t3, P1", "по t3, P2", "по t3, P3", "по t3, P4", "по t3, Pхв");
            args.Define(282061).DefineValues("0, стоп расч.", "по t4, P1", "по t4, P2", "по t4, P3", "по t4, P4", "по t4, Pхв");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282062, 282063, 282064, 282065 }), "не используется, Gv=Gv.дог", "импульсный сигнал ПР");
            // 282066 extends the two-text table of 282062-282065 with four more signal kinds,
            // giving six texts.
            args.Define(282066).DefineValues(
                "не используется, Gv=Gv.дог", "импульсный сигнал ПР", "логический сигнал ПР", "сигнал отсутствия ПР", "сигнал пустой трубы ПР", "сигнал направления G2");
            args.Define(282067).DefineValues("не используется", "используется");
            // The runs 282068-282072, 282073-282077 and 282078-282082 each share a two-text table.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282068, 282069, 282070, 282071, 282072 }), "низкий", "высокий");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282073, 282074, 282075, 282076, 282077 }), "отключена", "включена");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282078, 282079, 282080, 282081, 282082 }), "Gv=0, стоп расч.", "Gv=Gv.дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282083, 282084, 282085, 282086 }), "Gv=0, стоп расч.", "Gv=0");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282087, 282088, 282089, 282090 }), "не учитывается в НС4", "учитывается в НС4");
            // 282091-282095 get four texts and 282096-282100 get three. The database list shows
            // them as the G<нм and G>вм settings.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282091, 282092, 282093, 282094, 282095 }),
                "Gv=0, стоп расч.", "Gv=Gvи", "Gv=Gvнм", "Gv=Gv.дог");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282096, 282097, 282098, 282099, 282100 }),
                "Gv=0, стоп расч.", "Gv=Gvи", "Gv=Gv.дог");
            // Code -1 reads "0", and codes 0-4 name the densities.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282106, 282107, 282108, 282109, 282110 }),
                new ValueTuple<int, string>(-1, "0"), new ValueTuple<int, string>(0, "плотность 1"), new ValueTuple<int, string>(1, "плотность 2"), new ValueTuple<int, string>(2, "плотность 3"),
                new ValueTuple<int, string>(3, "плотность 4"), new ValueTuple<int, string>(4, "плотность хв"));
            // Six texts: not used, then Gv1-Gv5.
            args.Define(282825).DefineValues("не используется", "Gv1", "Gv2", "Gv3", "Gv4", "Gv5");
            // Seven texts shared by the four IDs 282111-282114.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282111, 282112, 282113, 282114 }), "не задан", "СО", "ГВ", "ТС", "подпитка", "хв", "утечки");
            // The sign gives the pipe: negative codes are the return pipe and positive codes the
            // supply pipe, with the size of the number giving the flow meter. For example, -3
            // reads "ПР3 на обратном трубопроводе" and 0 reads "нет".
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282115, 282116 }),
                new ValueTuple<int, string>(-4, "ПР4 на обратном трубопроводе"), new ValueTuple<int, string>(-3, "ПР3 на обратном трубопроводе"), new ValueTuple<int, string>(-2, "ПР2 на обратном трубопроводе"), 
                new ValueTuple<int, string>(-1, "ПР1 на обратном трубопроводе"), new ValueTuple<int, string>(0, "нет"), new ValueTuple<int, string>(1, "ПР1 на подающем трубопроводе"), 
                new ValueTuple<int, string>(2, "ПР2 на подающем трубопроводе"), new ValueTuple<int, string>(3, "ПР3 на подающем трубопроводе"), new ValueTuple<int, string>(4, "ПР4 на подающем трубопроводе"));
            // 282117-282120 appear in the database list as the ТС ош. settings of systems 1-4.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282117, 282118, 282119, 282120 }), "стоп (E,G=0)", "E,G=дог");
            // Explicit pairs are used here although the codes run from 0 to 11 with no gap. 282122
            // repeats the same pairs and adds -1.
            args.Define(282121).DefineValues(new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"), 
                new ValueTuple<int, string>(2, "по датам, Gобр"), new ValueTuple<int, string>(3, "по Gобр"), 
                new ValueTuple<int, string>(4, "по датам, G1"), new ValueTuple<int, string>(5, "по датам, G2"), 
                new ValueTuple<int, string>(6, "по датам, G3"), new ValueTuple<int, string>(7, "по датам, G4"), 
                new ValueTuple<int, string>(8, "по G1"), new ValueTuple<int, string>(9, "по G2"), 
                new ValueTuple<int, string>(10, "по G3"), new ValueTuple<int, string>(11, "по G4"));
            // This is the same table as 282121, with one extra code -1 for following heating
            // system 1.
            args.Define(282122).DefineValues(new ValueTuple<int, string>(-1, "по ТС1"), new ValueTuple<int, string>(0, "не используются"),
                new ValueTuple<int, string>(1, "по датам"), new ValueTuple<int, string>(2, "по датам, Gобр"), new ValueTuple<int, string>(3, "по Gобр"), 
                new ValueTuple<int, string>(4, "по датам, G1"), new ValueTuple<int, string>(5, "по датам, G2"), new ValueTuple<int, string>(6, "по датам, G3"), new ValueTuple<int, string>(7, "по датам, G4"),
                new ValueTuple<int, string>(8, "по G1"), new ValueTuple<int, string>(9, "по G2"), 
                new ValueTuple<int, string>(10, "по G3"), new ValueTuple<int, string>(11, "по G4"));
            // Two negative codes: -2 follows system 2 and -1 follows system 1, then 0 and 1 read
            // as at the start of 282121.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282123, 282124 }), new ValueTuple<int, string>(-2, "по ТС2"), new ValueTuple<int, string>(-1, "по ТС1"), 
                new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"));
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282125, 282126 }), 
                "баланс масс отключён", "стандартное условие: Gm.под < Gm.обр < Gm.под * Кпр", "полное условие: Gm.под / Кпр < Gm.обр < Gm.под * Кпр");
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282127, 282128 }), "Gm.обр = Gm.под", "Gm.под = Gm.обр", "Gm.под, Gm.обр = (Gm.под + Gm.обр)/2");
            // Eight IDs, 282129-282136, shown in the database view as the НС1-НС4 accounting
            // switches of systems 1 and 2.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282129, 282130, 282131, 282132, 282133, 282134, 282135, 282136 }), "отключён", "включён", "включён зимой", "включён летом");
            // The low 3 bits give the enthalpy number minus one, and bits 3-4 choose the formula.
            // For example, 19 gives osn = (19 & 7) + 1 = 4 and (19 >> 3) & 3 = 2, so the text is
            // "Мтс3ут*(h4-hхв)". Byte.Parse throws on text that is not a number from 0 to 255.
            args.Define(282137).DefineFunc(value =>
            {
                // Byte.Parse reads the value text as a decimal number from 0 to 255.
                var intValue = Byte.Parse(value);
                // osn comes from bits 0-2, so it is always 1-8. For example, 24 gives (24 & 7) + 1
                // = 1.
                var osn = (intValue & 7) + 1;
                // Bits 3-4 pick the text and bits 5-7 are ignored, so 32 gives (32 >> 3) & 3 = 0
                // and reads "0". Every result of & 3 is 0-3 and all four are handled, so the
                // default branch is not reached.
                switch ((intValue >> 3) & 3)
                {
                    case 0: return "0";
                    // Example: 8 gives (8 >> 3) & 3 = 1 and this text, and osn is not used.
                    case 1: return "Мтс3ут*hхв";
                    case 2: return String.Format("Мтс3ут*(h{0}-hхв)", osn);
                    // Example: 24 gives formula 3 and osn 1, so the text is "Мтс3ут*h1".
                    case 3: return String.Format("Мтс3ут*h{0}", osn);
                    default: return value;
                }
            });
            args.Define(282138).DefineValues("не используется", "используется");
            // Pressure units. 282144 and 282145 each add one more unit to the same first three
            // texts.
            args.Define(282143).DefineValues("МПа", "кгс/см2", "бар");
            args.Define(282144).DefineValues("МПа", "кгс/см2", "бар", "м вод.ст.");
            args.Define(282145).DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
            args.Define(282146).DefineValues("МДж/т", "Мкал/т");
            args.Define(282147).DefineValues("имп/л", "имп/м3");
            args.Define(282148).DefineValues("м3/ч", "л/мин");
            args.Define(282149).DefineValues("т/ч", "кг/мин");
            args.Define(282150).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
            args.Define(282151).DefineValues("Гкал", "ГДж", "МВт*ч");
            args.Define(282826).DefineValues("отображается", "не отображается");
            // The same three mode texts are repeated for 282427 further down.
            args.Define(282152).DefineValues("Работа", "Сервис", "Настройка");
            // Ten IDs, 282153-282162, share the two texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282153, 282154, 282155, 282156, 282157,
                282158, 282159, 282160, 282161, 282162}), "нет операции", "запуск");
            // Explicit codes because the values jump from 3 to 9, so codes 4-8 have no text.
            // 282431 later reuses these codes and adds 0.
            args.Define(282163).DefineValues(new ValueTuple<int, string>(1, "Выход"), new ValueTuple<int, string>(2, "Вверх"), new ValueTuple<int, string>(3, "Вход"),
                new ValueTuple<int, string>(9, "Влево"), new ValueTuple<int, string>(10, "Вниз"), new ValueTuple<int, string>(11, "Вправо"));
            // Codes 12-21 and 26-30 have no text, and codes 31-33 each pair two schemes in one
            // text.
            args.Define(282164).DefineValues(new ValueTuple<int, string>(0, "Пользовательская"), new ValueTuple<int, string>(1, "A1"), new ValueTuple<int, string>(2, "A2"), new ValueTuple<int, string>(3, "A3"), 
                new ValueTuple<int, string>(4, "A4"), new ValueTuple<int, string>(5, "A5"), new ValueTuple<int, string>(6, "A6"), new ValueTuple<int, string>(7, "A7"), new ValueTuple<int, string>(8, "A8"), 
                new ValueTuple<int, string>(9, "A9"), new ValueTuple<int, string>(10, "A10"), new ValueTuple<int, string>(11, "A11"), new ValueTuple<int, string>(22, "B1"), new ValueTuple<int, string>(23, "B2"), 
                new ValueTuple<int, string>(24, "B3"), new ValueTuple<int, string>(25, "B4"), new ValueTuple<int, string>(31, "A9.з + B2.л"), new ValueTuple<int, string>(32, "A10.з + B4.л"), new ValueTuple<int, string>(33, "A11.з + B1.л"));
            args.Define(282830).DefineValues(new ValueTuple<int, string>(0, "нет"), new ValueTuple<int, string>(1, "Пользовательская"), new ValueTuple<int, string>(2, "Стандартная"));
            
            // Low byte is the sensor place and high byte the heating system. For example, 513 =
            // 0x0201 gives a = 1 and b = 2, so the text is "СО.под в ТС2". Codes not listed leave
            // that part empty, and the space between the parts is still added.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] { 282196, 282197, 282198, 282199, 282200, 282201,
                282202, 282203, 282204, 282205, 282206, 282207, 282208 }), strValue =>
                {
                    // UInt16.Parse accepts 0-65535, and the value packs two independent bytes.
                    var value = UInt16.Parse(strValue);
                    // a is the low byte, the sensor place. Codes above 8 leave sensor empty.
                    var a = value & 0xff;
                    // b is the high byte, the heating system. Codes above 3 leave tc empty.
                    var b = (value >> 8) & 0xff;
                    var sensor = "";
                    switch (a)
                    {
                        case 0: sensor = "нет (не используется)";
                            break;
                        case 1: sensor = "СО.под";
                            break;
                        case 2: sensor = "СО.обр";
                            break;
                        case 3: sensor = "ГВ.под";
                            break;
                        case 4: sensor = "ГВ.цирк";
                            break;
                        case 5: sensor = "ТС.под";
                            break;
                        case 6: sensor = "ТС.обр";
                            break;
                        case 7: sensor = "подпитка";
                            break;
                        case 8: sensor = "хв";
                            break;
                    }
                    var tc = "";
                    switch (b)
                    {
                        case 0: tc = "ТС не задана";
                            break;
                        case 1: tc = "в ТС1";
                            break;
                        case 2: tc = "в ТС2";
                            break;
                        case 3: tc = "в ТС3";
                            break;
                    }
                    // Example: 4 gives a = 4 and b = 0, so the text is "ГВ.цирк ТС не задана".
                    // 0x0409 gives two empty parts and a lone space.
                    strValue = sensor + " " + tc;
                    return strValue;
                });
            // Low byte is the meter model and high byte the pulse frequency. For example, 773 =
            // 0x0305 gives "ЭР440/32 500 Гц при Gv.max". Unlisted codes leave that part empty.
            EquipTypeParamInfoEx.DefineFunc(
                args.Define(new[] { 282820, 282821, 282822, 282823, 282824 }), strValue =>
                {
                    // Same low-byte and high-byte split as the sensor-place function above.
                    var value = UInt16.Parse(strValue);
                    var a = value & 0xff;
                    var b = (value >> 8) & 0xff;
                    var sensor = "";
                    switch (a)
                    {
                        // Codes 1-13 are ЭР440 sizes and codes 14-26 are ЭР470 sizes in the same
                        // order, so code 14 + k names the ЭР470 counterpart of code 1 + k.
                        case 0: sensor = "Пользов.";
                            break;
                        case 1: sensor = "ЭР440/10";
                            break;
                        case 2: sensor = "ЭР440/15";
                            break;
                        case 3: sensor = "ЭР440/20";
                            break;
                        case 4: sensor = "ЭР440/25";
                            break;
                        case 5: sensor = "ЭР440/32";
                            break;
                        case 6: sensor = "ЭР440/40";
                            break;
                        case 7: sensor = "ЭР440/50";
                            break;
                        case 8: sensor = "ЭР440/65";
                            break;
                        case 9: sensor = "ЭР440/80";
                            break;
                        case 10: sensor = "ЭР440/100";
                            break;
                        case 11: sensor = "ЭР440/150";
                            break;
                        case 12: sensor = "ЭР440/200";
                            break;
                        case 13: sensor = "ЭР440/300";
                            break;
                        case 14: sensor = "ЭР470/10";
                            break;
                        case 15: sensor = "ЭР470/15";
                            break;
                        case 16: sensor = "ЭР470/20";
                            break;
                        case 17: sensor = "ЭР470/25";
                            break;
                        case 18: sensor = "ЭР470/32";
                            break;
                        case 19: sensor = "ЭР470/40";
                            break;
                        case 20: sensor = "ЭР470/50";
                            break;
                        case 21: sensor = "ЭР470/65";
                            break;
                        case 22: sensor = "ЭР470/80";
                            break;
                        case 23: sensor = "ЭР470/100";
                            break;
                        case 24: sensor = "ЭР470/150";
                            break;
                        case 25: sensor = "ЭР470/200";
                            break;
                        case 26: sensor = "ЭР470/300";
                            break;
                    }
                    var freq = "";
                    switch (b)
                    {
                        // Bit 0 of b chooses between 0,5 Gv.max and Gv.max, and bit 1 chooses
                        // between 100 and 500 Гц.
                        case 0: freq = "100 Гц при 0,5 Gv.max";
                            break;
                        case 1: freq = "100 Гц при Gv.max";
                            break;
                        case 2: freq = "500 Гц при 0,5 Gv.max";
                            break;
                        case 3: freq = "500 Гц при Gv.max";
                            break;
                    }
                    // Example: 14 = 0x000E gives "ЭР470/10 100 Гц при 0,5 Gv.max", and 256 =
                    // 0x0100 gives "Пользов. 100 Гц при Gv.max".
                    strValue = sensor + " " + freq;
                    return strValue;
                });
            // Bits 0-3 mark flow meters 1-4, and higher bits are ignored. For example, 5 gives
            // "для ПР1, ПР3", and a value with none of these bits set gives "не используется".
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] { 282209, 282210 }), value =>
            {
                // Byte.Parse, so values above 255 throw before any bit is tested.
                var intValue = Byte.Parse(value);
                var lst = new List<string>();
                if (SystemMessageHelper.HasBit(intValue, 0)) lst.Add("ПР1");
                if (SystemMessageHelper.HasBit(intValue, 1)) lst.Add("ПР2");
                if (SystemMessageHelper.HasBit(intValue, 2)) lst.Add("ПР3");
                if (SystemMessageHelper.HasBit(intValue, 3)) lst.Add("ПР4");
                // Example: 15 gives "для ПР1, ПР2, ПР3, ПР4". 16 sets only bit 4, which is not
                // tested, so it reads "не используется".
                if (lst.Count <= 0) return "не используется";
                return "для " + string.Join(", ", lst);
            });
            // Bits 0-2 are the formula, bits 3-5 and 6-8 the two mass numbers minus one, and bits
            // 9-11 and 12-14 the two enthalpy numbers minus one. Bit 15 is the sign, where 1 means
            // '+'. For example, 46148 = 4 + (1 << 6) + (2 << 9) + (3 << 12) + (1 << 15) gives
            // "M1*h3+M2*h4". All eight formula values are handled, so the default branch is never
            // reached.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] { 282216, 282217 }), value =>
            {
                // Each field is three bits wide except the single sign bit. Adding 1 turns a
                // stored 0-7 into a number from 1 to 8.
                var intValue = UInt16.Parse(value);
                var oP = intValue & 0x0007;
                var kS1 = ((intValue >> 3) & 0x0007) + 1;
                var kS2 = ((intValue >> 6) & 0x0007) + 1;
                var kd1 = ((intValue >> 9) & 0x0007) + 1;
                var kd2 = ((intValue >> 12) & 0x0007) + 1;
                // The sign is computed for every formula but used only by cases 4-7.
                var znak = ((intValue >> 15) & 0x0001) == 0 ? '-' : '+';
                switch (oP)
                {
                    case 0: return "0";
                    case 1: return String.Format("M{0}*h{1}", kS1, kd1);
                    // Example: 2 selects formula 2 with all index fields at 0, so the text is
                    // "M1*(h1-hхв)".
                    case 2: return String.Format("M{0}*(h{1}-hхв)", kS1, kd1);
                    // Example: 8707 = 3 + (1 << 9) + (2 << 12) gives kS1 = 1, kd1 = 2 and kd2 = 3,
                    // so the text is "M1*(h2-h3)".
                    case 3: return String.Format("M{0}*(h{1}-h{2})", kS1, kd1, kd2);
                    case 4: return String.Format("M{0}*h{1}{2}M{3}*h{4}", kS1, kd1, znak, kS2, kd2);
                    case 5: return String.Format("M{0}*(h{1}-hхв){2}M{3}*(h{4}-hхв)", kS1, kd1, znak, kS2, kd2);
                    // Example: 70 = 6 + (1 << 6) with bit 15 clear gives "(M1-M2)*h1". kd2 is not
                    // used in this formula.
                    case 6: return String.Format("(M{0}{1}M{2})*h{3}", kS1, znak, kS2, kd1);
                    case 7: return String.Format("(M{0}{1}M{2})*(h{3}-hхв)", kS1, znak, kS2, kd1);
                    default: return value;
                }
            });
            // 0xFFFF means the summer formula is the same as the winter one. Any other value is
            // decoded by the 282216 function, so 282216 must be defined before this function runs.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] { 282218, 282219 }),
                value => UInt16.Parse(value) != 0xFFFF
                    ? args[282216].Func(value, null)
                    : @"cовпадает с зимней");
            // For each system, bit n adds it and bit n + 8 subtracts it. If both are set, the plus
            // wins. For example, 513 = 0x0201 gives "+Qтс1-Qтс2", and a value with none of these
            // bits gives "0".
            args.Define(282220).DefineFunc(strValue =>
            {
                // Only bits 0-2 and 8-10 are tested, and every other bit is ignored.
                var value = UInt16.Parse(strValue);
                var result = "";
                if (SystemMessageHelper.HasBit(value, 0)) result += "+Qтс1";
                else if (SystemMessageHelper.HasBit(value, 8)) result += "-Qтс1";
                if (SystemMessageHelper.HasBit(value, 1)) result += "+Qтс2";
                else if (SystemMessageHelper.HasBit(value, 9)) result += "-Qтс2";
                if (SystemMessageHelper.HasBit(value, 2)) result += "+Qтс3";
                else if (SystemMessageHelper.HasBit(value, 10)) result += "-Qтс3";
                // Terms are appended in system order 1, 2, 3. So 260 = 0x0104, with bits 8 and 2
                // set, gives "-Qтс1+Qтс3".
                if (result == "") result = "0";
                return result;
            });
            // This uses the same bit layout as 282220, but for masses.
            args.Define(282221).DefineFunc(strValue =>
            {
                // Example: 0x0707 = 1799 sets both the add bit and the subtract bit for all three
                // systems, and the plus wins each time, giving "+Mтс1+Mтс2+Mтс3".
                var value = UInt16.Parse(strValue);
                var result = "";
                if (SystemMessageHelper.HasBit(value, 0)) result += "+Mтс1";
                else if (SystemMessageHelper.HasBit(value, 8)) result += "-Mтс1";
                if (SystemMessageHelper.HasBit(value, 1)) result += "+Mтс2";
                else if (SystemMessageHelper.HasBit(value, 9)) result += "-Mтс2";
                if (SystemMessageHelper.HasBit(value, 2)) result += "+Mтс3";
                else if (SystemMessageHelper.HasBit(value, 10)) result += "-Mтс3";
                if (result == "") result = "0";
                return result;
            });
            // This is the 32-bit form of the same layout. Bits 0-7 add a mass and bits 16-23
            // subtract it, in the order M1, M2_2п, M2о, M3, M4, M5, Mтс1, Mтс2. For example,
            // 0x00040001 gives "+M1-M2о".
            args.Define(282272).DefineFunc(strValue =>
            {
                // UInt32.Parse is used because the subtract bits reach bit 23. Bits 8-15 and 24-31
                // are never tested.
                var value = UInt32.Parse(strValue);
                var result = "";
                if (SystemMessageHelper.HasBit(value, 0)) result += "+M1";
                else if (SystemMessageHelper.HasBit(value, 16)) result += "-M1";
                if (SystemMessageHelper.HasBit(value, 1)) result += "+M2_2п";
                else if (SystemMessageHelper.HasBit(value, 17)) result += "-M2_2п";
                if (SystemMessageHelper.HasBit(value, 2)) result += "+M2о";
                else if (SystemMessageHelper.HasBit(value, 18)) result += "-M2о";
                if (SystemMessageHelper.HasBit(value, 3)) result += "+M3";
                else if (SystemMessageHelper.HasBit(value, 19)) result += "-M3";
                if (SystemMessageHelper.HasBit(value, 4)) result += "+M4";
                else if (SystemMessageHelper.HasBit(value, 20)) result += "-M4";
                if (SystemMessageHelper.HasBit(value, 5)) result += "+M5";
                else if (SystemMessageHelper.HasBit(value, 21)) result += "-M5";
                if (SystemMessageHelper.HasBit(value, 6)) result += "+Mтс1";
                else if (SystemMessageHelper.HasBit(value, 22)) result += "-Mтс1";
                if (SystemMessageHelper.HasBit(value, 7)) result += "+Mтс2";
                else if (SystemMessageHelper.HasBit(value, 23)) result += "-Mтс2";
                if (result == "") result = "0";
                // Example: 0x00C00001 = 12582913 gives "+M1-Mтс1-Mтс2".
                return result;
            });

            // Same texts as 282152.
            args.Define(282427).DefineValues("Работа", "Сервис", "Настройка");
            // Same key codes as 282163, plus code 0 for none.
            args.Define(282431).DefineValues(new ValueTuple<int, string>(0, "отсутствует"), new ValueTuple<int, string>(1, "Выход"), new ValueTuple<int, string>(2, "Вверх"), new ValueTuple<int, string>(3, "Вход"),
                new ValueTuple<int, string>(9, "Влево"), new ValueTuple<int, string>(10, "Вниз"), new ValueTuple<int, string>(11, "Вправо"));
            // Only codes -1, 0 and 1 have text.
            args.Define(282432).DefineValues(new ValueTuple<int, string>(-1, "не определен"), new ValueTuple<int, string>(0, "отсутствует"), new ValueTuple<int, string>(1, "Ethernet"));
            args.Define(282796).DefineValues("не используется", "зимний", "летний");
            // Five IDs, 282450-282454, where the first text covers both unused and winter.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282450, 282451, 282452, 282453, 282454 }), "не используется либо зимний", "летний");
            // Status codes use explicit pairs because the defined codes are sparse (0, 7, 14 and
            // 15). Any other code has no text in this table.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282455, 282456, 282457, 282458, 282471, 282472, 282473, 282474 }),
                new ValueTuple<int, string>(0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                new ValueTuple<int, string>(7, "измерение в норме"),
                new ValueTuple<int, string>(14, "предупреждение для измерения: \"!\""), new ValueTuple<int, string>(15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // The same texts as the list above, plus codes 1 and 6.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282499, 282500, 282501, 282502, 282503, 282504 }),
                new ValueTuple<int, string>(0, "измерения отключены, измеренное значение недействительно, установлено на нулевое значение: \"-\""),
                new ValueTuple<int, string>(1, "логический сигнал (для канала расхода/логического 5 как логического)"),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки (для канала расхода)"), new ValueTuple<int, string>(7, "измерение в норме"),
                new ValueTuple<int, string>(14, "предупреждение для измерения: \"!\""), new ValueTuple<int, string>(15, "ошибка измерения, измеренное значение недействительно: \"!!\")"));
            // Codes 2-15 only. Codes 0 and 1 have no text in this list, unlike the two lists after
            // it.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[]
            {
                282459,282460,282461,282462,282463,282464,282475,282476,282477,282478,282479,282480, 282526,282527,282532,282533,282534,282535,282536,
            }),
                new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""), new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""),
                new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""), new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""),
                new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"), new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"),
                new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""), new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""),
                new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""), new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""), new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"), new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // The same texts for codes 2-15 as the list above, plus code 0. Code 1 has no text.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282488, 282489, 282490, 282491, 282492, 282493 }),
                new ValueTuple<int, string>(0, "измерения отключены, вычисления отключены"), new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""), new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""), new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""), new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""), new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"), new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"), new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""), new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""), new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""), new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""), new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"), new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));
            // The same texts for codes 2-15, plus code 1, while code 0 has no text. The list also
            // holds 282827, placed among IDs from the 2825xx run.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] { 282505, 282506, 282507, 282508, 282509, 282510, 282827, 282511,
                282512, 282513, 282514, 282515, 282516, 282517, 282528, 282529, 282530, 282531 }),
                new ValueTuple<int, string>(1, "логический сигнал"), new ValueTuple<int, string>(2, "измерения отключены, вычисленное значение установлено на договорное зимнее значение: \"д\""), new ValueTuple<int, string>(3, "измерения отключены, вычисленное значение установлено на договорное летнее значение: \"д\""), new ValueTuple<int, string>(4, "измерения отключены, вычисленное значение установлено на договорное значение: \"д\""), new ValueTuple<int, string>(5, "измерения отключены, вычисленное значение установлено на удалённое значение: \"у\""), new ValueTuple<int, string>(6, "измеренное значение нулевое или не выше отсечки, вычисленное значение установлено на нулевое значение"), new ValueTuple<int, string>(7, "измерение в норме, вычисление в норме, вычисленное значение установлено на измеренное значение"), new ValueTuple<int, string>(8, "измереннное значение ниже нм, вычисленное значение установлено на нм: \"н!\""), new ValueTuple<int, string>(9, "измереннное значение ниже нм, вычисленное значение установлено на измеренное значение ниже нм: \"!\""), new ValueTuple<int, string>(10, "измереннное значение выше вм, вычисленное значение установлено на измеренное значение выше вм: \"!\""), new ValueTuple<int, string>(11, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное зимнее значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(12, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное летнее значение: реакция на предупреждение или ошибку: \"Д!\""), new ValueTuple<int, string>(13, "предупреждение или ошибка измерения, вычисленное значение  установлено на договорное значение: реакция на предупреждение или ошибку: \"Д!\""),
                new ValueTuple<int, string>(14, "для вычисленного значения предупреждение по статусам исходных значений или НС: \"!\", вычисленное значение установлено на измеренное значение"), new ValueTuple<int, string>(15, "для вычисленного значения ошибка по статусам исходных значений или НС: \"!!\", вычисленное значение недействительно"));

            // Twenty IDs share two texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] {
                282466, 282467, 282468, 282469, 282470, 282482, 282483, 282484, 282485, 282486, 282487, 282494, 282495,
                282496, 282497, 282498, 282541, 282542, 282543, 282544  }), "значение недействительно", "значение действительно");

            // Bit 0 tells whether the volume flow is valid and bit 1 whether the mass flow is
            // valid. "не" is put in front of "действительно" when the bit is clear. For example, 2
            // reports the volume flow as not valid and the mass flow as valid.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] {
                282518, 282519, 282520, 282521, 282522, 282523
            }), strValue =>
            {
                // byte.Parse, and only bits 0 and 1 are tested. Example: 1 reads the volume flow
                // as valid and the mass flow as "недействительно", while 3 reads both as valid.
                var value = byte.Parse(strValue);
                return String.Format("значение объемного преобразованного расхода {0}действительно; значение массового расхода {1}действительно",
                    ((value & 1) == 1) ? "" : "не", (((value >> 1) & 1) == 1) ? "" : "не");
            });

            // Only bit 1 (the mass flow) is read for these four parameters.
            EquipTypeParamInfoEx.DefineFunc(args.Define(new[] {
                282537, 282538, 282539, 282540
            }), strValue =>
            {
                // Example: 1 has bit 1 clear, so the text ends with "недействительно". 2 and 3 end
                // with "действительно".
                var value = byte.Parse(strValue);
                return String.Format("значение массового расхода {0}действительно",
                    (((value >> 1) & 1) == 1) ? "" : "не");
            });

            // 282524 and 282525 reuse the two season texts of 282450-282454.
            EquipTypeParamInfoEx.DefineValues(args.Define(new[] {
                282524, 282525
            }), "не используется либо зимний", "летний");
        }

        /// <summary>
        /// Settings shown in the device database list. The numbers in the labels are kept as given
        /// and have gaps. A label can point to the same ID as a measured parameter, as "КС" does
        /// with 282546.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // Each call pairs a label with an ID. IDs that also appear in
            // OnDefineEquipTypeParamInfos have a value table there, while others, such as 282392
            // below, do not.
            args.Define("КС", 282546);
            // 282164 is the scheme table with codes 0-11, 22-25 and 31-33.
            args.Define("1: Схема", 282164);
            args.Define("5: Использование сезонов", 282014);
            // The ТС1-ТС4 season settings use 282121-282124, whose tables differ: ТС2 adds -1, and
            // ТС3 and ТС4 only have codes -2 to 1.
            args.Define("8: ТС1 сезон", 282121);
            // 282216 and 282218 are formula settings decoded bit by bit. For 0xFFFF, 282218 reads
            // the same-as-winter text instead.
            args.Define("9: Qтс1/Qтс1.з", 282216);
            args.Define("10: Qтс1.л", 282218);
            // 282117 is decoded by the two-text table of 282117-282120.
            args.Define("12: ТС1 ош.", 282117);
            args.Define("13: Eтс1д/Eтс1д.з", 282392);
            args.Define("14: Eтс1д.л", 282396);
            args.Define("15: Gm.тс1д/Gm.тс1д.з", 282400);
            args.Define("16: Gm.тс1д.л", 282404);
            // Labels 17 and 18 point to 282410 and 282408, so the order of IDs does not follow the
            // label numbers. Neither ID has a value table in this class.
            args.Define("17: Δtтс1", 282410);
            args.Define("18: Kпр.тс1", 282408);
            // The НС accounting switches use the four-text table shared by 282129-282136.
            args.Define("19: ТС1 НС1 учёт", 282129);
            args.Define("20: ТС1 НС2 учёт", 282130);
            args.Define("21: ТС1 НС3 учёт", 282131);
            args.Define("22: ТС1 НС4 учёт", 282132);
            args.Define("26: ТС2 сезон", 282122);
            // The system 2 formula settings 282217 and 282219 share the decoders of system 1.
            args.Define("27: Qтс2/Qтс2.з", 282217);
            args.Define("28: Qтс2.л", 282219);
            args.Define("30: ТС2 ош.", 282118);
            args.Define("31: Eтс2д/Eтс2д.з", 282393);
            args.Define("32: Eтс2д.л", 282397);
            args.Define("33: Gm.тс2д/Gm.тс2д.з", 282401);
            args.Define("34: Gm.тс2д.л", 282405);
            args.Define("35: Δtтс2", 282411);
            args.Define("36: Kпр.тс2", 282409);
            args.Define("37: ТС2 НС1 учёт", 282133);
            args.Define("38: ТС2 НС2 учёт", 282134);
            args.Define("39: ТС2 НС3 учёт", 282135);
            args.Define("40: ТС2 НС4 учёт", 282136);
            args.Define("62: ТС3 сезон", 282123);
            // ТС3 heat and mass use the single-formula decoder 282137 and the 32-bit mass sum
            // 282272, unlike systems 1 and 2.
            args.Define("63: Qтс3", 282137);
            args.Define("64: Mтс3", 282272);
            args.Define("66: ТС3 ош.", 282119);
            args.Define("67: Eтс3д/Eтс3д.з", 282394);
            args.Define("68: Eтс3д.л", 282398);
            args.Define("69: Gm.тс3д/Gm.тс3д.з", 282402);
            args.Define("70: Gm.тс3д.л", 282406);
            args.Define("73: ТС4 сезон", 282124);
            // ТС4 heat and mass use the 16-bit sum decoders 282220 and 282221.
            args.Define("74: Qтс4", 282220);
            args.Define("75: Mтс4", 282221);
            args.Define("76: ТС4 ош.", 282120);
            args.Define("77: Eтс4д/Eтс4д.з", 282395);
            args.Define("78: Eтс4д.л", 282399);
            args.Define("79: Gm.тс4д/Gm.тс4д.з", 282403);
            args.Define("80: Gm.тс4д.л", 282407);
            // The tхв value choice 282031 has seven texts. Its contract values 282305-282307
            // follow and have no value table.
            args.Define("82: tхв знач.", 282031);
            args.Define("83: tхв.д", 282305);
            args.Define("84: tхв.д.з", 282306);
            args.Define("85: tхв.д.л", 282307);
            // The ПР1-ПР5 labels point to 282204-282208, the last five IDs of the sensor-place
            // decoder list, so they read as a place plus a system.
            args.Define("88: ПР1", 282204);
            // The error reactions for Gv1-Gv5 come from the 282078-282082 table.
            args.Define("91: Gv1 ош.изм", 282078);
            args.Define("92: ПР1 Kp", 282362);
            // The Gv season settings 282101-282105 use the four-text season table shared with the
            // t and P season settings.
            args.Define("93: Gv1 сезон", 282101);
            args.Define("95: Gv1вм", 282387);
            // The above-maximum reactions 282096-282100 have three texts, and the below-minimum
            // reactions 282091-282095 have four.
            args.Define("96: G1>вм", 282096);
            args.Define("97: Gv1нм", 282382);
            args.Define("98: G1<нм", 282091);
            args.Define("99: Gv1д/Gv1д.з", 282367);
            args.Define("100: Gv1д.л", 282372);
            args.Define("102: ПР2", 282205);
            args.Define("105: Gv2 ош.изм", 282079);
            args.Define("106: ПР2 Kp", 282363);
            args.Define("107: Gv2 сезон", 282102);
            // Only channel 2 has this entry. 282067 reads either used or not used.
            args.Define("108: Gv2- использ.", 282067);
            args.Define("110: Gv2вм", 282388);
            args.Define("111: G2>вм", 282097);
            args.Define("112: Gv2нм", 282383);
            args.Define("113: G2<нм", 282092);
            args.Define("114: Gv2д/Gv2д.з/Gv2+д.з", 282368);
            args.Define("115: Gv2д.л/Gv2-д.л", 282373);
            args.Define("117: ПР3", 282206);
            args.Define("120: Gv3 ош.изм", 282080);
            args.Define("121: ПР3 Kp", 282364);
            args.Define("122: Gv3 сезон", 282103);
            args.Define("124: Gv3вм", 282389);
            args.Define("125: G3>вм", 282098);
            args.Define("126: Gv3нм", 282384);
            args.Define("127: G3<нм", 282093);
            args.Define("128: Gv3д/Gv3д.з", 282369);
            args.Define("129: Gv3д.л", 282374);
            args.Define("131: ПР4", 282207);
            args.Define("134: Gv4 ош.изм", 282081);
            args.Define("135: ПР4 Kp", 282365);
            args.Define("136: Gv4 сезон", 282104);
            args.Define("138: Gv4вм", 282390);
            args.Define("139: G4>вм", 282099);
            args.Define("140: Gv4нм", 282385);
            args.Define("141: G4<нм", 282094);
            args.Define("142: Gv4д/Gv4д.з", 282370);
            args.Define("143: Gv4д.л", 282375);
            // The channel 5 labels jump from 143 to 174, while their IDs continue the same pattern
            // as channels 1-4.
            args.Define("174: ПР5", 282208);
            args.Define("177: Gv5 ош.изм", 282082);
            args.Define("178: ПР5 Kp", 282366);
            args.Define("179: Gv5 сезон", 282105);
            args.Define("181: Gv5вм", 282391);
            args.Define("182: G5>вм", 282100);
            args.Define("183: Gv5нм", 282386);
            args.Define("184: G5<нм", 282095);
            args.Define("185: Gv5д/Gv5д.з", 282371);
            args.Define("186: Gv5д.л", 282376);
            // ПТ1-ПТ4 point to 282196-282199 in the same sensor-place decoder list as the ПР
            // labels.
            args.Define("225: ПТ1", 282196);
            // The t1-t4 error reactions use the two-text table of 282019-282022.
            args.Define("226: t1 ош.изм", 282019);
            args.Define("227: t1 сезон", 282023);
            args.Define("228: t1д/t1д.з", 282297);
            args.Define("229: t1д.л", 282301);
            args.Define("231: ПТ2", 282197);
            args.Define("232: t2 ош.изм", 282020);
            args.Define("233: t2 сезон", 282024);
            args.Define("234: t2д/t2д.з", 282298);
            args.Define("235: t2д.л", 282302);
            args.Define("237: ПТ3", 282198);
            args.Define("238: t3 ош.изм", 282021);
            args.Define("239: t3 сезон", 282025);
            args.Define("240: t3д/t3д.з", 282299);
            args.Define("241: t3д.л", 282303);
            args.Define("243: ПТ4", 282199);
            args.Define("244: t4 ош.изм", 282022);
            args.Define("245: t4 сезон", 282026);
            args.Define("246: t4д/t4д.з", 282300);
            args.Define("247: t4д.л", 282304);
            // ПД1-ПД4 point to 282200-282203, again in the sensor-place decoder list.
            args.Define("262: ПД1", 282200);
            args.Define("263: P1вм", 282358);
            args.Define("264: P1нм", 282354);
            // The P error reactions use the 282040-282043 table, and the P seasons 282044-282047
            // use the shared season table.
            args.Define("266: P1 ош.изм", 282040);
            args.Define("267: P1 сезон", 282044);
            args.Define("268: P1д/P1д.з", 282342);
            args.Define("269: P1д.л", 282346);
            args.Define("270: ПД2", 282201);
            args.Define("271: P2вм", 282359);
            args.Define("272: P2нм", 282355);
            args.Define("274: P2 ош.изм", 282041);
            args.Define("275: P2 сезон", 282045);
            args.Define("276: P2д/P2д.з", 282343);
            args.Define("277: P2д.л", 282347);
            args.Define("278: ПД3", 282202);
            args.Define("279: P3вм", 282360);
            args.Define("280: P3нм", 282356);
            args.Define("282: P3 ош.изм", 282042);
            args.Define("283: P3 сезон", 282046);
            args.Define("284: P3д/P3д.з", 282344);
            args.Define("285: P3д.л", 282348);
            args.Define("286: ПД4", 282203);
            args.Define("287: P4вм", 282361);
            args.Define("288: P4нм", 282357);
            args.Define("290: P4 ош.изм", 282043);
            args.Define("291: P4 сезон", 282047);
            args.Define("292: P4д/P4д.з", 282345);
            args.Define("293: P4д.л", 282349);
        }

        #endregion
    }
}
