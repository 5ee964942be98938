/*
 * Defines one calculator type, read over Modbus, for the surrounding framework. The constructor
 * registers, in a fixed order, the register groups, the unsupported register ranges, the device
 * settings, four measure systems, seven channels, their parameters, the status-word event groups
 * and ten archive tables. Later steps look up earlier ones by name. When a table is built,
 * OnDefineTable maps each field to a byte offset in a device record. While rows are presented,
 * OnMakePresentRowBegin adds status bits and OnMakePresentRowEnd derives work and idle times. The
 * other overrides check and store settings, supply bit texts for each event group and turn raw
 * configuration values into display text.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Describes the TSRV SMART calculator over Modbus: four metering systems, six channels plus
    /// channel "2о", status words with their bit texts, and the archive layouts from which idle and
    /// work times are derived.
    /// </summary>
    public sealed class EquipTypeInfo_TSRV_SMART : EquipTypeInfoGallezaModbus
    {
#region Constants
        /// <summary>
        /// ParamIds of the plain hourly, daily and monthly archive tables. The same constants are
        /// passed to DefineTable, select the case in OnDefineTable and form the table filter in
        /// both row hooks. A changed id must therefore stay in step across all four places, or rows
        /// will lose their layout or their derived fields.
        /// </summary>
        private const int Archive_Hour = 117763;
        private const int Archive_Day = 117764;
        private const int Archive_Month = 117765;
        /// <summary>
        /// ParamIds of the joined archives. Their records carry a main part and an appended event
        /// part, addressed in OnDefineTable as archive numbers 0 and 1. These ids sit next to the
        /// plain ids in the row-hook filters, so joined rows get the same СостИзм bits and derived
        /// times as plain rows.
        /// </summary>
        private const int ArchiveJoined_Hour = 117794;
        private const int ArchiveJoined_Day = 117795;
        private const int ArchiveJoined_Month = 117796;
#endregion // Constants

#region Constructors and destructors
        /// <summary>
        /// Builds the whole type description in one pass, and the order of the steps matters.
        /// Settings come first. Parameters must exist before the event groups that fetch them from
        /// MeasureParams by name. A month table can only be defined after the table it takes from
        /// this.Tables. OnDefineTable also indexes MeasureParams by name, so every name it uses,
        /// such as V2_2п or Tоткс, must be defined here with exactly that spelling.
        /// </summary>
        internal EquipTypeInfo_TSRV_SMART(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // Only parameters and archives are offered for this type.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            // Типы протоколов 2-ФП и Modbus одного и того же Универсального адаптера могут быть пересечены
            this.AllowProtocolMerge = true;

            // The largest record defined here is the 229-byte joined day or month record, which
            // stays under this buffer size.
            this.DataBufferSize = 250;

            // Группа регистров 4-ого типа регистров
            this.Group4Registers = new ReadOnlyDictionary<int, int[]>(new Dictionary<int, int[]>
            {
                [4] = new int[] { 32772, 32776, 32966, 32780, 32784, 32788, 32792, 32796, 32800, 32970, 32804, 32808, 32812, 32816, 32820, 32824, 32828, 32832, 32836, 32840, 32844, 32848 }
            });
            // Перечень диапазонов регистров, для которых возврашается код неизвестной команды
            this.NotExistRegisters = new ReadOnlyDictionary<int, Range<int>[]>(new Dictionary<int, Range<int>[]>
            {
                // 3-ий тип регистров
                [3] = new Range<int>[]
                {
                    new Range<int>(3, 3), new Range<int>(7, 16), new Range<int>(29, 33), new Range<int>(38, 45), new Range<int>(57, 58),
                    new Range<int>(65, 66), new Range<int>(68, 103), new Range<int>(110, 114), new Range<int>(125, 125), new Range<int>(138, 149),
                    new Range<int>(156, 156), new Range<int>(159, 159), new Range<int>(164, 167), new Range<int>(180, 180), new Range<int>(186, 186),
                    new Range<int>(196, 197), new Range<int>(200, 200), new Range<int>(209, 209), new Range<int>(221, 221), new Range<int>(228, 228),
                    new Range<int>(235, 235), new Range<int>(240, 240), new Range<int>(245, 245), new Range<int>(248, 250), new Range<int>(283, 283), 
                    new Range<int>(292, 292), new Range<int>(314, 16383), new Range<int>(16387, 16388), new Range<int>(16390, 16390), new Range<int>(16393, 16393), 
                    new Range<int>(16397, 16403), new Range<int>(16406, 16418), new Range<int>(16423, 16423), new Range<int>(16425, 16446), new Range<int>(16463, 16463), 
                    new Range<int>(16482, 16482), new Range<int>(16486, 32767), new Range<int>(32770, 32771), new Range<int>(32812, 32813), new Range<int>(32842, 49191), 
                    new Range<int>(49230, 49243), new Range<int>(49246, 49249), new Range<int>(49252, 49255), new Range<int>(49258, 49261), new Range<int>(49288, 49289), 
                    new Range<int>(49298, 49393), new Range<int>(49406, 49457), new Range<int>(49478, 49479), new Range<int>(49504, 49505), new Range<int>(49538, 49539)
                },
                // 4-ый тип регистров
                [4] = new Range<int>[]
                {
                    new Range<int>(13, 13), new Range<int>(50, 50), new Range<int>(58, 70), new Range<int>(88, 88), new Range<int>(98, 98),
                    new Range<int>(108, 108), new Range<int>(158, 158), new Range<int>(162, 16383), new Range<int>(16385, 16385), new Range<int>(16387, 16387),
                    new Range<int>(16406, 16415), new Range<int>(16419, 16419), new Range<int>(16421, 16421), new Range<int>(16430, 16430), new Range<int>(16434, 16435),
                    new Range<int>(16437, 16460), new Range<int>(16489, 32767), new Range<int>(32852, 32853), new Range<int>(32860, 32861), new Range<int>(32864, 32865),
                    new Range<int>(32872, 32893), new Range<int>(33088, 33089), new Range<int>(33104, 49161), new Range<int>(49184, 49193), new Range<int>(49206, 49209),
                    new Range<int>(49246, 49257), new Range<int>(49310, 49323)
                }
            });

            // Settings are defined before the parameters, so the version list exists when the rest
            // is built.
            this.DefineEquipSettings();

            // Declares the scheme system kinds this type supports by ORing six
            // SchemeSystemTypeEnum flags into one value. Removing a flag drops that kind from the
            // value and leaves the channel definitions below unchanged.
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Регистры
            var QTSRegs = new int[] { 117784, 117785, 117786, 117787 };
            // QTSRegs, on the line above, feeds the Mтс parameters, and QTSPRegs feeds the Qтс
            // parameters. Both are indexed by system number minus one, so entry 0 serves ТС1 and
            // entry 3 serves ТС4, which is built in its own block below.
            var QTSPRegs = new int[] { 117788, 117789, 117790, 117791 };
            // Six temperature registers, one per channel 1..6, read as tReg[i - 1]. The last
            // entry, 117754, is not part of the run 117693..117697, so the array cannot be
            // replaced by a computed range.
            var tReg = new int[] { 117693, 117694, 117695, 117696, 117697, 117754 };
            // Pressure registers for channels 1..6, read as PRegs[i - 1] in the channel loop. This
            // array and the five-channel arrays below need at least six entries, or the loop
            // throws IndexOutOfRangeException when i reaches 6.
            var PRegs = new int[] { 117704, 117705, 117706, 117707, 117708, 117709 };
            // Mass registers per channel. Entry 1, for channel 2, becomes the parameter M2_2п
            // rather than M2.
            var MRegs = new int[] { 117778, 117779, 117780, 117781, 117782, 117783 };
            // GMRegs feeds the Volume parameters V1..V6, with V2_2п for channel 2.
            var GMRegs = new int[] { 117772, 117773, 117774, 117775, 117776, 117777 };
            // GVMRegs feeds the ExpenseWeight parameters Gm, and GVRegs, below, feeds the
            // ExpenseVolume parameters Gv.
            var GVMRegs = new int[] { 117740, 117741, 117742, 117743, 117744, 117745 };
            var GVRegs = new int[] { 117728, 117729, 117730, 117731, 117732, 117733 };
            // Two-dimensional: row i - 1 is system i (1..3) and column j - 1 is TНС j. For
            // example, TNSRegs[1, 2] = 117497 becomes TНС3_ТС2. Each row holds four consecutive
            // registers.
            var TNSRegs = new int[,]
            {
                { 117491, 117492, 117493, 117494 }, { 117495, 117496, 117497, 117498 },
                { 117499, 117500, 117501, 117502 }
            };
            // The column order of TNSRegs maps onto these groups. TНС1 is
            // TimeDeltaTMoreDifferenceTemperatures, TНС2 is TimeReverseMoreDirect, TНС3 is
            // TimeGMoreGmax and TНС4 is TimeGLessGmin. TНС2 is also the only TНС value that
            // OnMakePresentRowEnd adds into Tф.
            var TNSGroups = new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures, CommonParamGroupEnum.TimeReverseMoreDirect, CommonParamGroupEnum.TimeGMoreGmax, CommonParamGroupEnum.TimeGLessGmin };

            // Регистры для EventPair (архив событий)
            var intCodeAsDeltaReg = new int[] { 117522, 117523, 117524, 117525, 117526, 117527 };
            // The pairing is by position in the channel loop: intCodeAsDeltaReg, on the line
            // above, feeds ИнфПТ, this array feeds ИнфПД, and intCodeExitReg feeds ИнфПР.
            var intCodeReachedReg = new int[] { 117528, 117529, 117530, 117531, 117532, 117533 };
            var intCodeExitReg = new int[] { 117534, 117535, 117536, 117537, 117538, 117539 };
            // statusPRReg, statusPTReg and statusPDReg feed СостПР, СостПТ and СостПД of channels
            // 1..6. Each is indexed by channel number minus one.
            var statusPRReg = new int[] { 117636, 117637, 117638, 117639, 117640, 117641 };
            var statusPTReg = new int[] { 117642, 117643, 117644, 117645, 117646, 117647 };
            var statusPDReg = new int[] { 117648, 117649, 117650, 117651, 117652, 117653 };

            // Системные параметры
            this.DefineMeasureParam(new MeasureParam("Time", 117234, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            // ContractTime and ContractDay read 117068 and 117069. DefineEquipSettings registers
            // the same two registers as UnitCode1 and UnitCode2, so the live values and the
            // checked settings come from the same registers.
            this.DefineMeasureParam(new MeasureParam("ContractTime", 117068, CommonParamEnum.ContractTime));
            this.DefineMeasureParam(new MeasureParam("ContractDay", 117069, CommonParamEnum.ContractDay));
            // КСПО and КС, on the next line, share registers 117483 and 117484 with the read-only
            // settings UnitCode3 and CrcSettings.
            this.DefineMeasureParam(new MeasureParam("КСПО", 117483, CommonParamEnum.CrcSoftware));
            this.DefineMeasureParam(new MeasureParam("КС", 117484, CommonParamEnum.CrcSettings));
            // Tнар is the only time read from the device. The other times below have no register
            // and are computed per archive row.
            this.DefineMeasureParam(new MeasureParam("Tнар", 117548, CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            // Tэп is defined without a register. OnMakePresentRowEnd writes it into each
            // time-archive row as the part of the row span not covered by Tнар.
            this.DefineMeasureParam(new MeasureParam("Tэп", CommonParamEnum.TimeIdlePowerLack));
            // Tпит has no register either. In the time archives it is read by DefineMakeTotal from
            // offset 126: one byte in the hourly layouts and two bytes in the daily ones.
            this.DefineMeasureParam(new MeasureParam("Tпит", CommonParamEnum.TimeExternalPowerLack));

            // The measured cold-water temperature and pressure. Both are also archive fields at
            // offsets 110 and 124.
            this.DefineMeasureParam(new MeasureParam("tхв", 117703, CommonParamEnum.TemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam("Pхв", 117714, CommonParamEnum.PressureColdWater));
            // The remote cold-water values use their own registers (117286 instead of 117703,
            // 117304 instead of 117714) and the SetData enums. They do not appear in any archive
            // layout.
            this.DefineMeasureParam(new MeasureParam("tхв.удал", 117286, CommonParamEnum.SetDataTemperatureColdWater));
            this.DefineMeasureParam(new MeasureParam("Pхв.удал", 117304, CommonParamEnum.SetDataPressureColdWater));

            // СостСис has no register, so its values come only from the one-byte archive field at
            // offset 143 (hourly) or 160 (daily). The event group and the EventPair fields both
            // find it by this name.
            this.DefineMeasureParam(new MeasureParam("СостСис", CommonParamEnum.StatusWord));
            // СостИзм is shown as hex with the low byte on the left. Its bit texts come from
            // OnGetEquipEvents.
            this.DefineMeasureParam(new MeasureParam("СостИзм", 117771, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

            // Инициализация ТС
            MeasureSystem ms = null;
            // Systems 1..3 each take one row of TNSRegs, whose four columns line up with
            // TNSGroups. System 4 has no TНС and uses Tоткс instead.
            for (int i = 1; i <= 3; i++)
            {
                // Systems ТС1..ТС3 are built in this loop. The variable ms is reused and holds the
                // last system created, which matters only because the ТС4 block below assigns it
                // again.
                ms = new MeasureSystem(i, $"ТС{i}");
                this.DefineMeasureSystem(ms);
                // For i = 2 these calls read QTSRegs[1] = 117785 for Mтс2 and QTSPRegs[1] = 117789
                // for Qтс2.
                this.DefineMeasureParam(new MeasureParam(ms, $"Mтс{i}", QTSRegs[i - 1], CommonParamGroupEnum.WeightConsumed));
                this.DefineMeasureParam(new MeasureParam(ms, $"Qтс{i}", QTSPRegs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                // Tраб_штат, Tф and Tош get no register. They exist only as archive columns that
                // OnMakePresentRowEnd derives from Tнар, Tэп, the TНС times and Tотк.
                this.DefineMeasureParam(new MeasureParam(ms, $"Tраб_штат{i}", CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(ms, $"Tф{i}", CommonParamGroupEnum.TimeIdleFailure));
                this.DefineMeasureParam(new MeasureParam(ms, $"Tош{i}", CommonParamGroupEnum.TimeIdle));
                // For system i the inner loop creates TНС1_ТСi..TНС4_ТСi. The name pattern
                // TНСj_ТСi must match the string lookups in OnDefineTable, OnMakePresentRowBegin
                // and OnMakePresentRowEnd exactly.
                for (int j = 1; j <= 4; j++)
                    this.DefineMeasureParam(new MeasureParam(ms, $"TНС{j}_ТС{i}", TNSRegs[i - 1, j - 1], TNSGroups[j - 1]));

                // Tотк has no register. In the archives it is read from the bytes after Tпит:
                // 127..129 hourly, or the words at 128..132 daily.
                this.DefineMeasureParam(new MeasureParam(ms, $"Tотк{i}", CommonParamGroupEnum.TimeIdleSensorFailure));
            }

            {
                // System 4 is built in its own block with i fixed at 4, so the array lookups take
                // the last entries of QTSRegs and QTSPRegs, 117787 and 117791. It gets no TНС
                // parameters.
                var i = 4;
                ms = new MeasureSystem(i, $"ТС{i}");
                this.DefineMeasureSystem(ms);
                this.DefineMeasureParam(new MeasureParam(ms, $"Mтс{i}", QTSRegs[i - 1], CommonParamGroupEnum.WeightConsumed));
                this.DefineMeasureParam(new MeasureParam(ms, $"Qтс{i}", QTSPRegs[i - 1], CommonParamGroupEnum.ThermalEnergyConsumed));
                this.DefineMeasureParam(new MeasureParam(ms, $"Tраб_штат{i}", CommonParamGroupEnum.TimeWork));
                this.DefineMeasureParam(new MeasureParam(ms, $"Tф{i}", CommonParamGroupEnum.TimeIdleFailure));
                this.DefineMeasureParam(new MeasureParam(ms, $"Tош{i}", CommonParamGroupEnum.TimeIdle));

                // The name Tоткс carries no system number, unlike Tотк1..3. OnDefineTable, both
                // row hooks and the list that sets СостИзм bit 64 all refer to it by this exact
                // name.
                this.DefineMeasureParam(new MeasureParam(ms, $"Tоткс", CommonParamGroupEnum.TimeIdleSensorFailure));
            }

            // Инициализация каналов
            var mcg = new MeasureChannelGroup();
            // All seven channels, including channel 7 below, go into this single group.
            this.DefineMeasureChannelGroup(mcg);

            // mc is reused by each pass of the loop and then by channel 7, so it always holds the
            // most recently defined channel.
            MeasureChannel mc = null;
            // 1-6
            for (int i = 1; i <= 6; i++)
            {
                // Each channel accepts the same eight channel roles, from SO_in to STV.
                mc = new MeasureChannel(mcg, i, $"Канал {i}", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                // The channel is defined before its parameters, which take it as their owner.
                this.DefineMeasureChannel(mc);

                // Channel 2 holds the supply half and is named with "_2п". The archive fields
                // refer to these names, so renaming breaks the MeasureParams lookups in
                // OnDefineTable.
                if (i == 2)
                {
                    // Only mass, volume and both flows get the _2п suffix. t2, P2 and the status
                    // words below keep plain names, so lookups such as "t" + i in OnDefineTable
                    // still find channel 2.
                    this.DefineMeasureParam(new MeasureParam(mc, $"M2_2п", MRegs[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(mc, $"V2_2п", GMRegs[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, $"Gm2_2п", GVMRegs[i - 1], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(mc, $"Gv2_2п", GVRegs[i - 1], CommonParamEnum.ExpenseVolume));
                }
                else
                {
                    this.DefineMeasureParam(new MeasureParam(mc, $"M{i}", MRegs[i - 1], CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(mc, $"V{i}", GMRegs[i - 1], CommonParamEnum.Volume));
                    this.DefineMeasureParam(new MeasureParam(mc, $"Gm{i}", GVMRegs[i - 1], CommonParamEnum.ExpenseWeight));
                    this.DefineMeasureParam(new MeasureParam(mc, $"Gv{i}", GVRegs[i - 1], CommonParamEnum.ExpenseVolume));
                }

                // Temperature and pressure come from tReg and PRegs for every channel, channel 2
                // included.
                this.DefineMeasureParam(new MeasureParam(mc, $"t{i}", tReg[i - 1], CommonParamEnum.Temperature));
                this.DefineMeasureParam(new MeasureParam(mc, $"P{i}", PRegs[i - 1], CommonParamEnum.Pressure));

                // Each channel gets three binary status words and, below, three binary info words.
                // Each is later bound to an event group whose name equals the parameter name.
                this.DefineMeasureParam(new MeasureParam(mc, $"СостПР{i}", statusPRReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                this.DefineMeasureParam(new MeasureParam(mc, $"СостПТ{i}", statusPTReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                this.DefineMeasureParam(new MeasureParam(mc, $"СостПД{i}", statusPDReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

                // ИнфПТ takes intCodeAsDeltaReg, ИнфПД takes intCodeReachedReg and ИнфПР takes
                // intCodeExitReg. Swapping the arrays would swap the bit texts these words
                // receive.
                this.DefineMeasureParam(new MeasureParam(mc, $"ИнфПТ{i}", intCodeAsDeltaReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                this.DefineMeasureParam(new MeasureParam(mc, $"ИнфПД{i}", intCodeReachedReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
                this.DefineMeasureParam(new MeasureParam(mc, $"ИнфПР{i}", intCodeExitReg[i - 1], true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            }
            // Channel "2о" is number 7 and has only mass and volume, read from their own
            // registers.
            mc = new MeasureChannel(mcg, 7, "Канал 2о", SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            // Number 7 lies outside the 1..6 range that OnGetEquipEvents looks up for СостИзм, so
            // no СостИзм bit refers to this channel.
            this.DefineMeasureChannel(mc);
            // The archive tables read M2о and V2о as running counters at offsets 46 and 18. The
            // live registers are 117793 for mass and 117792 for volume.
            this.DefineMeasureParam(new MeasureParam(mc, $"M2о", 117793, CommonParamEnum.Weight));
            this.DefineMeasureParam(new MeasureParam(mc, $"V2о", 117792, CommonParamEnum.Volume));

            // НС, НСчасов and НСпамяти are device-level status words with no system or channel
            // owner. OnGetEquipEvents matches them by exact name, not by prefix.
            this.DefineMeasureParam(new MeasureParam("НС", 117365, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam("НСчасов", 117420, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam("НСпамяти", 117507, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));

            // Every status parameter must be defined before its event group, since the group is
            // found through MeasureParams by the same name.
            this.DefineEquipEventGroup(this.MeasureParams["СостСис"], new EquipEventGroup("СостСис", BitNumberStyleEnum.BitNumber));
            // The СостИзм group receives the per-channel bits 0..59, the power bit 60 and the
            // computed system bits 61..76.
            this.DefineEquipEventGroup(this.MeasureParams["СостИзм"], new EquipEventGroup("СостИзм", BitNumberStyleEnum.BitNumber));

            // Six groups per channel, eighteen in all. OnGetEquipEvents chooses the bit texts by
            // the start of the group name, so the digit suffix does not change the texts.
            for (int i = 1; i <= 6; i++)
            {
                // Each parameter gets its own new group object, so every channel's status word has
                // separate events, even though all channels receive identical bit texts.
                this.DefineEquipEventGroup(this.MeasureParams["СостПР" + i], new EquipEventGroup("СостПР" + i, BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams["СостПТ" + i], new EquipEventGroup("СостПТ" + i, BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams["СостПД" + i], new EquipEventGroup("СостПД" + i, BitNumberStyleEnum.BitNumber));

                this.DefineEquipEventGroup(this.MeasureParams["ИнфПТ" + i], new EquipEventGroup("ИнфПТ" + i, BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams["ИнфПД" + i], new EquipEventGroup("ИнфПД" + i, BitNumberStyleEnum.BitNumber));
                this.DefineEquipEventGroup(this.MeasureParams["ИнфПР" + i], new EquipEventGroup("ИнфПР" + i, BitNumberStyleEnum.BitNumber));
            }

            // These three groups match the exact-name branches of OnGetEquipEvents.
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСчасов"], new EquipEventGroup("НСчасов", BitNumberStyleEnum.BitNumber));
            this.DefineEquipEventGroup(this.MeasureParams["НСпамяти"], new EquipEventGroup("НСпамяти", BitNumberStyleEnum.BitNumber));

            // Архивы
            //** Объединённый архив
            this.DefineTable(new TableInfo(ArchiveJoined_Hour, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1440, 212), null, null);
            // The last TableInfo argument is the record size. The joined records are 212 bytes
            // (hourly) and 229 bytes (daily and monthly): 60 more than the plain 152 and 169,
            // which equals the size of one event record. The flag after the key type is true only
            // for the three joined tables.
            this.DefineTable(new TableInfo(ArchiveJoined_Day, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 186, 229), null, null);
            // The month table receives this.Tables[ArchiveJoined_Day], so the day definition must
            // come before it.
            this.DefineTable(new TableInfo(ArchiveJoined_Month, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 229), this.Tables[ArchiveJoined_Day], null);

            //** Инициализация параметров часового/суточного/месячного архивов
            this.DefineTable(new TableInfo(Archive_Hour, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1440, 152), null, null);
            // The plain day record is 169 bytes because СостИзм starts at 161 and takes 8 bytes.
            // Likewise 144 + 8 = 152 gives the hourly size.
            this.DefineTable(new TableInfo(Archive_Day, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 186, 169), null, null);
            // Month tables pass the day table as the second argument, so month and day share one
            // definition path; OnDefineTable handles both with one case.
            this.DefineTable(new TableInfo(Archive_Month, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 169), this.Tables[Archive_Day], null);

            //** Инициализация параметров архива изменений параметров
            this.DefineTable(new TableInfo(117766, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 1400, 16), null, null);

            //** Инициализация параметров архива событий
            this.DefineTable(new TableInfo(117767, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Hour, 1440, 60), null, null);
            // The daily and monthly event tables both pass the hourly event table, not the daily
            // one, as their related table.
            this.DefineTable(new TableInfo(117768, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Day, 186, 60), this.Tables[117767], null);
            this.DefineTable(new TableInfo(117769, TableKeyTypeEnum.Time, false, ArchiveTypeEnum.Month, 48, 60), this.Tables[117767], null);
        }

        /// <summary>
        /// Registers the device settings. Each EquipSettingParam binds a register to a name, and
        /// those names (Version, UnitCode1..3, CrcSettings) are the keys that OnCheckEquipSettings
        /// reads and OnProcessEquipSettingResponses writes. SerialNumber is registered here, but
        /// its response goes to TempData instead.
        /// </summary>
        private void DefineEquipSettings()
        {
            #region Версия
            {
                // Определить параметр - Версия
                var equipSettingParam = this.DefineSettings(new EquipSettingParam(117770, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                // Добавить варианты значений
                equipSettingParam.values.Add("Galleza 69.00.03.00", "69.00.03.xx");
                // List values pair a display name with a version mask; OnGetVersionGroup accepts
                // 69.00.03 and 69.00.04.
                equipSettingParam.values.Add("Galleza 69.00.04.00", "69.00.04.xx");
            }
            #endregion // Версия

            // Заводской номер прибора
            this.DefineSettings(new EquipSettingParam(117233, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Контрактный час
            this.DefineSettings(new EquipSettingParam(117068, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Контрактный час"));
            // Контрактный день
            this.DefineSettings(new EquipSettingParam(117069, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Контрактный день"));
            // Контрольная сумма ПО
            this.DefineSettings(new EquipSettingParam(117483, EquipSettingParamPurposeEnum.All, null, "UnitCode3", "Контрольная сумма ПО")).ReadOnly = true;
            // Контрольная сумма базы
            this.DefineSettings(new EquipSettingParam(117484, EquipSettingParamPurposeEnum.Equip, null, "CrcSettings", "Контрольная сумма базы")).ReadOnly = true;
        }
#endregion // Constructors and destructors

#region Overriden members of EquipTypeInfoGallezaModbus
        /// <summary>
        /// Maps a device version to a group: 69.0.3 gives 1 and 69.0.4 gives 2. Empty, unparsable
        /// or other versions give -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace text returns -1 before any parsing.
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            // GetVersionParts comes from the base class and is called with 2 and 3. A null result
            // skips both comparisons and ends in -1.
            var verParts = GetVersionParts(version, 2, 3);
            if (verParts != null)
            {
                // Only parts 0..2 are compared, so no later part of the version affects the group.
                if (verParts[0] == 69 && verParts[1] == 0 && verParts[2] == 3) return 1;
                if (verParts[0] == 69 && verParts[1] == 0 && verParts[2] == 4) return 2;
            }
            // Некорректная версия прибора
            return -1;
        }
        /// <summary>
        /// Flags are ORed, so one result can carry both NoVersion and NoSettings. The contract hour
        /// must be 0..23 and the contract day 1..28. The missing-value check uses the names
        /// UnitCode1..3, while the range checks read indices 1 and 2.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok and flags are only ever added, so Ok is returned only when
            // every check below passes.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // Reuses the version mapping: any version outside groups 1 and 2 sets NoVersion.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            // These lookups test only that a value is present. A present value can still fail the
            // range checks below and set NoSettings again, which has no further effect because the
            // flag is ORed.
            if ((equipSettings["UnitCode1"] == null) || (equipSettings["UnitCode2"] == null) || (equipSettings["UnitCode3"] == null)) result |= EquipSettingsCheckResultEnum.NoSettings;
            // Hour example: 24 fails the upper bound and sets NoSettings, while 0 and 23 pass.
            if (equipSettings[1] < 0 || equipSettings[1] > 23) result |= EquipSettingsCheckResultEnum.NoSettings;
            // Day example: 0 and 29 set NoSettings, while 1 and 28 pass.
            if (equipSettings[2] < 1 || equipSettings[2] > 28) result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }
        /// <summary>
        /// Copies the first value of each known response into the settings. The serial number goes
        /// to TempData, not to a setting, and unknown ParamIds are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is handled on its own. If a ParamId appears twice, the later
            // assignment overwrites the earlier one, so the last response wins.
            foreach (var r in responses)
            {
                // Only Values[0] is read below, so any further values in a response are ignored.
                ResponseData rd = ResponseData.Parse(r);
                // The cases mirror the registers in DefineEquipSettings: one case per setting
                // register.
                switch (r.ParamId)
                {
                    // Версия
                    case 117770: esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;
                    // Заводской номер прибора
                    case 117233: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;
                    // Контрактный час
                    case 117068: esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;
                    // Контрактный день
                    case 117069: esProcessInfo.EquipSettingsInfo["UnitCode2"] = rd.Values[0]; break;
                    // Контрольная сумма ПО
                    case 117483: esProcessInfo.EquipSettingsInfo["UnitCode3"] = rd.Values[0]; break;
                    // Контрольная сумма базы
                    case 117484: esProcessInfo.EquipSettingsInfo["CrcSettings"] = rd.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Builds the field layout of each archive table from its ParamId. Byte offsets count from
        /// the start of one device record. The order of Fields.Add, DefineMakeDelta and
        /// DefineMakeTotal calls sets the column order. Any table id not listed gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // paramId is compared with the constants and with the literal ids 117766..117769,
            // which must match the DefineTable calls in the constructor.
            var paramId = args.Table.ParamId;
            switch (paramId)
            {
                // Main part, archive number 0: bytes 0..151, the same as Archive_Hour. Event part,
                // archive number 1: bytes 0..59, the same as table 117767. The two parts together
                // give the 212 bytes passed to DefineTable.
                case ArchiveJoined_Hour:
                {
                    #region Часовой архиv объединённый
                    // The trailing 0 in ConstructWithArchiveNumber selects the first part of the
                    // joined record, the plain archive layout. Parts marked 1 below read from the
                    // appended event record, with offsets counted from that part's own start.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 0)));
                    // Tнар is read as a running UInt32 counter and turned into a per-row delta.
                    // ZeroValue_UInt32 is passed as the wrap value for that delta.
                    // OnMakePresentRowEnd finds this delta by name, so the field name must keep
                    // containing "Tнар".
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 6, 0)), ZeroValue_UInt32);
                    // Volumes and masses are 4-byte running counters at 4-byte steps: V1 at 10,
                    // V2_2п at 14, V2о at 18, and V3..V6 at 22..34.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 10, 0)), ZeroValue_1_000_000_000);
                    // V2_2п sits at 14, right after V1. The masses repeat the volume order 28
                    // bytes later, so M1 is at 38 and M2_2п at 42.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 14, 0)), ZeroValue_1_000_000_000);
                    // V2о belongs to channel 7's parameter, taken from MeasureParams["V2о"], yet
                    // it shares the volume block with channels 1..6.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 18, 0)), ZeroValue_1_000_000_000);
                    // For i = 3..6 the offset is 22 + (i - 3) * 4, giving 22, 26, 30 and 34.
                    // Channel 2 has its own V2_2п and V2о fields above, so the loop starts at 3.
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 22 + (i - 3) * 4, 0)), ZeroValue_1_000_000_000);
                    // Masses start at 38, directly after V6, which occupies 34..37.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 38, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 42, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 46, 0)), ZeroValue_1_000_000_000);
                    // M3..M6 land at 50, 54, 58 and 62 with the same step as the volumes.
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 50 + (i - 3) * 4, 0)), ZeroValue_1_000_000_000);
                    // Mтс and Qтс are read as signed Int32, unlike the unsigned channel counters.
                    // Mтс1..4 lie at 66..78 and Qтс1..4 at 82..94.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 66 + (i - 1) * 4, 0)), ZeroValue_1_000_000_000);
                    // Qтс4 occupies 94..97, so t1 starts at 98.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 82 + (i - 1) * 4, 0)), ZeroValue_1_000_000_000);
                    // Temperatures are signed 16-bit values in hundredths of a degree, so a raw
                    // 2150 gives 21.5 °C. The channels sit at 98..108 and tхв at 110.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int16), 2, 98 + (i - 1) * 2, 0)));
                    // tхв at 110 follows t6 at 108. Because the field is a signed Int16, a raw
                    // -500 gives -5.0 °C.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int16), 2, 110, 0)));
                    // Pressures are unsigned 16-bit values divided by ZeroValue_10_000. P1..P6 sit
                    // at 112..122 and Pхв at 124.
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 112 + (i - 1) * 2, 0)));
                    // Pхв at 124..125 follows P6 at 122. ZeroValue_10_000 comes from the base
                    // class, and the raw word is divided by it.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 124, 0)));
                    // The hourly layout stores Tпит and the fault times as single bytes in
                    // minutes. The daily layout uses two bytes for the same fields, which shifts
                    // every later offset.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 126, 0)));
                    // Tраб_штат, Tф, Tош and Tэп have no device source (TableFieldDataType.None).
                    // They are filled in OnMakePresentRowEnd from Tнар and the fault-time fields,
                    // so those fields must be defined in the same table.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб_штат" + i], "Tраб_штат" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // Tф1..4 are computed values placed between Tраб_штат and Tотк. Their position
                    // affects only the column order, not any byte offset.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // Hourly Tотк1..3 are bytes at 127..129 and Tоткс is at 130.
                    for (int i = 1; i <= 3; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 127 + (i - 1), 0)));
                    // Tоткс at 130 is the last of the fault-time bytes before the TНС block at
                    // 131.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткс"], "Tоткс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 130, 0)));
                    // Hourly TНС offsets are 131 + (i - 1) * 4 + (j - 1), covering 131..142. For
                    // example, TНС4_ТС3 is at 131 + 8 + 3 = 142, the last byte before СостСис at
                    // 143.
                    for (int i = 1; i <= 3; i++)
                        for (int j = 1; j <= 4; j++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TНС" + j + "_ТС" + i], "TНС" + j + "_ТС" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 131 + (i - 1) * 4 + j - 1, 0)));
                    // Tош and Tэп come after the fields read from the device, but
                    // OnMakePresentRowEnd fills them as well.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // СостСис is one byte at 143, so СостИзм starts at 144 and the main part ends
                    // at 151.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 143, 0)));
                    // СостИзм is read as 8 bytes but stored as 10. The two extra bytes hold bits
                    // 61..76, which OnMakePresentRowBegin sets from the fault-time fields.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(Byte[]), 8), new TableFieldDataType(typeof(Byte[]), 10), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 8, 144, 0)));
                    #region Архив событий
                    // Time_1 reads the first UInt32 of the event part, the same position that Time
                    // reads in the main part.
                    args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 1)) { IsNoEquipDataSkip = true }); // Для исключения проезда архива на время следующей записи, кэшируем время 1 записи, чтобы исключить незапись событий
                    // СостПР is 3 bytes per channel at 6 + (i - 1) * 3, giving 6..21. СостПТ and
                    // СостПД are 2 bytes each, starting at 24 and 36.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 3, 6 + (i - 1) * 3, 1)));
                    // СостПТ6 starts at 24 + 10 = 34 and ends at 35, so СостПД1 starts at 36.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 24 + (i - 1) * 2, 1)));
                    // СостПД6 occupies 46..47, so TптПР1 starts at 48.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 36 + (i - 1) * 2, 1)));
                    // TптПР has no MeasureParam and is defined by name only; the six values sit at
                    // 48..58 of the event part.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeTotal(new TableFieldInfo("TптПР" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 48 + (i - 1) * 2, 1)));
                    #endregion // Архив событий
                    #endregion // Часовой архив объединённый
                }
                break;

                // The daily and monthly joined tables share this layout. It differs from the
                // hourly case only from offset 126 of the main part; the event part is identical.
                case ArchiveJoined_Day:
                case ArchiveJoined_Month:
                {
                    #region Суточный/месячный архив объединённый
                    // The day and month layout matches the hourly one up to offset 126; from there
                    // the fields are two bytes wide.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 0)));
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 6, 0)), ZeroValue_UInt32);
                    // From Time through Pхв every offset equals the hourly joined case and both
                    // plain cases. A change to this block must be made in all four time-archive
                    // cases.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 10, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 14, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 18, 0)), ZeroValue_1_000_000_000);
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 22 + (i - 3) * 4, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 38, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 42, 0)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 46, 0)), ZeroValue_1_000_000_000);
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 50 + (i - 3) * 4, 0)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 66 + (i - 1) * 4, 0)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int32), 4, 82 + (i - 1) * 4, 0)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int16), 2, 98 + (i - 1) * 2, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Int16), 2, 110, 0)));
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 112 + (i - 1) * 2, 0)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 124, 0)));
                    // Tпит is a UInt16 at 126..127 here, one byte wider than in the hourly record.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 126, 0)));
                    // The computed fields are defined in the same order as in the hourly case, so
                    // hourly and daily tables have the same column order.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб_штат" + i], "Tраб_штат" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // Daily Tотк1..3 are at 128, 130 and 132, and Tоткс is at 134.
                    for (int i = 1; i <= 3; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 128 + (i - 1) * 2, 0)));
                    // Tоткс occupies 134..135 and ends right before TНС1_ТС1 at 136.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткс"], "Tоткс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 134, 0)));
                    // Daily TНС offsets are 136 + (i - 1) * 8 + (j - 1) * 2, covering 136..158.
                    // TНС4_ТС3 ends at byte 159, just before СостСис at 160.
                    for (int i = 1; i <= 3; i++)
                        for (int j = 1; j <= 4; j++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TНС" + j + "_ТС" + i], "TНС" + j + "_ТС" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 136 + (i - 1) * 8 + (j - 1) * 2, 0)));
                    // A worked case of the daily formula: TНС3_ТС3 is at 136 + 16 + 4 = 156.
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // СостСис at 160 and СостИзм at 161..168 lie 17 bytes later than their hourly
                    // positions, 143 and 144.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte), 1, 160, 0)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(Byte[]), 8), new TableFieldDataType(typeof(Byte[]), 10), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 8, 161, 0)));
                    #region Архив событий
                    // Unlike the hourly joined table, this Time_1 field is not marked
                    // IsNoEquipDataSkip.
                    args.Fields.Add(new TableFieldInfo("Time_1", TableFieldDataType.DateTime, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt32), 4, 0, 1)));
                    // The event part keeps the same offsets as in the hourly joined case: СостПР
                    // at 6, СостПТ at 24, СостПД at 36.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 3, 6 + (i - 1) * 3, 1)));
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 24 + (i - 1) * 2, 1)));
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i, new TableFieldDataType(typeof(Byte[]), 2), RealDeviceDataType.ConstructWithArchiveNumber(typeof(Byte[]), 2, 36 + (i - 1) * 2, 1)));
                    // TптПР values are UInt16 minutes at 48..58. The last one ends at byte 59,
                    // closing the 60-byte event part.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeTotal(new TableFieldInfo("TптПР" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, RealDeviceDataType.ConstructWithArchiveNumber(typeof(UInt16), 2, 48 + (i - 1) * 2, 1)));
                    #endregion // Архив событий
                    #endregion // Суточный/месячный архив объединённый
                }
                break;

                // Same offsets as the main part of ArchiveJoined_Hour, with no event fields and no
                // Time_1.
                case Archive_Hour:
                {
                    #region Часовой архиv
                    // The plain archives use RealDeviceDataType without an archive number. Their
                    // offsets must stay equal to the first part of the joined layouts.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // As in the joined tables, Tнар's delta uses ZeroValue_UInt32 and every other
                    // counter uses ZeroValue_1_000_000_000.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 6)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 10)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 14)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 18)), ZeroValue_1_000_000_000);
                    // The loops keep the joined formulas; only the archive-number argument is
                    // dropped.
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 22 + (i - 3) * 4)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 38)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 42)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 46)), ZeroValue_1_000_000_000);
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 50 + (i - 3) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 66 + (i - 1) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 82 + (i - 1) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 98 + (i - 1) * 2)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 110)));
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 112 + (i - 1) * 2)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 124)));
                    // Byte-wide Tпит at 126, as in the joined hourly record.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 126)));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб_штат" + i], "Tраб_штат" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // Tотк1..3 are bytes 127..129 and Tоткс is byte 130, as in the joined hourly
                    // record.
                    for (int i = 1; i <= 3; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 127 + (i - 1))));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткс"], "Tоткс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 130)));
                    // The TНС bytes occupy 131..142 by the hourly formula. For example, TНС1_ТС2
                    // is at 131 + 4 = 135.
                    for (int i = 1; i <= 3; i++)
                        for (int j = 1; j <= 4; j++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TНС" + j + "_ТС" + i], "TНС" + j + "_ТС" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(Byte), 1, 131 + (i - 1) * 4 + j - 1)));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // СостСис at 143 and СостИзм at 144..151 fill the 152-byte record given to
                    // DefineTable.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 143)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(Byte[]), 8), new TableFieldDataType(typeof(Byte[]), 10), new RealDeviceDataType(typeof(Byte[]), 8, 144)));
                    #endregion // Часовой архив
                }
                break;

                // Archive_Month shares this case with Archive_Day. In the constructor the month
                // table is also given the day table.
                case Archive_Day:
                case Archive_Month:
                {
                    #region Суточный/месячный архиv
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // The offsets match the main part of the joined daily table.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.UInt32, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 6)), ZeroValue_UInt32);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V1"], "V1", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 10)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2_2п"], "V2_2п", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 14)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V2о"], "V2о", MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 18)), ZeroValue_1_000_000_000);
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["V" + i], "V" + i, MeasureUnitTypeEnum.Liter, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 22 + (i - 3) * 4)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M1"], "M1", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 38)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2_2п"], "M2_2п", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 42)), ZeroValue_1_000_000_000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M2о"], "M2о", MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 46)), ZeroValue_1_000_000_000);
                    for (int i = 3; i <= 6; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["M" + i], "M" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt32), 4, 50 + (i - 3) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Mтс" + i], "Mтс" + i, MeasureUnitTypeEnum.KiloGram, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 66 + (i - 1) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Qтс" + i], "Qтс" + i, MeasureUnitTypeEnum.MegaJoule, TableFieldDataType.Double, new RealDeviceDataType(typeof(Int32), 4, 82 + (i - 1) * 4)), ZeroValue_1_000_000_000);
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["t" + i], "t" + i, MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 98 + (i - 1) * 2)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0D), TableFieldDataType.Double, new RealDeviceDataType(typeof(Int16), 2, 110)));
                    for (int i = 1; i <= 6; i++)
                        args.Fields.Add(new TableFieldInfo(this.MeasureParams["P" + i], "P" + i, MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 112 + (i - 1) * 2)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, new ConvertInfo(ConvertTypeEnum.Divide, ZeroValue_10_000), TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 124)));
                    // Word-wide Tпит at 126, matching the joined daily layout.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tпит"], "Tпит", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 126)));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tраб_штат" + i], "Tраб_штат" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tф" + i], "Tф" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    for (int i = 1; i <= 3; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tотк" + i], "Tотк" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 128 + (i - 1) * 2)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tоткс"], "Tоткс", MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 134)));
                    // The TНС words occupy 136..159 by the daily formula. For example, TНС1_ТС2 is
                    // at 136 + 8 = 144.
                    for (int i = 1; i <= 3; i++)
                        for (int j = 1; j <= 4; j++)
                            args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TНС" + j + "_ТС" + i], "TНС" + j + "_ТС" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 136 + (i - 1) * 8 + (j - 1) * 2)));
                    for (int i = 1; i <= 4; i++)
                        args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tош" + i], "Tош" + i, MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tэп"], "Tэп", MeasureUnitTypeEnum.Second, TableFieldDataType.None, TableFieldDataType.Double));
                    // СостИзм ends at 168, the last byte of the 169-byte record.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостСис"], "СостСис", TableFieldDataType.Byte, new RealDeviceDataType(typeof(Byte), 1, 160)));
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостИзм"], "СостИзм", new TableFieldDataType(typeof(Byte[]), 8), new TableFieldDataType(typeof(Byte[]), 10), new RealDeviceDataType(typeof(Byte[]), 8, 161)));
                    #endregion // Суточный/месячный архив
                }
                break;

                // Change archive. It is keyed by index rather than time and uses 16-byte records.
                case 117766:
                {
                    #region Архив изменений параметров
                    // Index has no RealDeviceDataType, so no record bytes are read for it.
                    args.Fields.Add(new TableFieldInfo("Index", new TableFieldDataType(typeof(Int32))));
                    // Time occupies 0..3. Bytes 4..5 are not read, and the parameter index starts
                    // at 6.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // The parameter index is kept as a raw UInt16. The new and old values are 4
                    // raw bytes each, shown as strings.
                    args.Fields.Add(new TableFieldInfo("ИндПарам", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(UInt16)), TableFieldDataType.None, new RealDeviceDataType(typeof(UInt16), 2, 6)));
                    // НовЗначПар at 8..11 and ПрежЗначПар at 12..15 end the 16-byte record.
                    args.Fields.Add(new TableFieldInfo("НовЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 8)));
                    args.Fields.Add(new TableFieldInfo("ПрежЗначПар", MeasureUnitTypeEnum.None, new TableFieldDataType(typeof(string)), TableFieldDataType.None, new RealDeviceDataType(typeof(Byte[]), 4, 12)));
                    #endregion // Архив изменений параметров
                }
                break;

                // The three event tables share one layout, equal to the event part (archive number
                // 1) of the joined tables.
                case 117767:
                case 117768:
                case 117769:
                {
                    #region Архив событий
                    // Time occupies 0..3. As in the other layouts, bytes 4..5 are skipped and the
                    // first field starts at 6.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(UInt32), 4, 0)));
                    // Each СостПР takes three bytes. For example, channel 4 starts at 6 + 9 = 15.
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПР" + i], "СостПР" + i, new TableFieldDataType(typeof(Byte[]), 3), new RealDeviceDataType(typeof(Byte[]), 3, 6 + (i - 1) * 3)));
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПТ" + i], "СостПТ" + i, new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 24 + (i - 1) * 2)));
                    for (int i = 1; i <= 6; i++)
                        args.DefineEventPair(new TableFieldInfo(this.MeasureParams["СостПД" + i], "СостПД" + i, new TableFieldDataType(typeof(Byte[]), 2), new RealDeviceDataType(typeof(Byte[]), 2, 36 + (i - 1) * 2)));
                    // TптПР is defined by field name only, so it has no MeasureParam and no event
                    // group.
                    for (int i = 1; i <= 6; i++)
                        args.DefineMakeTotal(new TableFieldInfo("TптПР" + i, MeasureUnitTypeEnum.Minute, TableFieldDataType.Double, new RealDeviceDataType(typeof(UInt16), 2, 48 + (i - 1) * 2)));
                    #endregion // Архив событий
                }
                break;
            }
        }
        /// <summary>
        /// Before a row of any main or joined archive is presented, this marks СостИзм bits 61..76
        /// from the fault-time fields. The bit numbers must match the "Ошибка по ТС" and
        /// "Возникновение НС" events in OnGetEquipEvents.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // A row without a Table object is left untouched.
            if (args.Table != null)
            {
                // Only the six time-archive tables are handled. The event and change tables are
                // skipped because they have no СостИзм field and none of the fault-time fields
                // read below.
                if (
                    (args.Table.ParamId == Archive_Hour) || (args.Table.ParamId == Archive_Day) || (args.Table.ParamId == Archive_Month) ||
                    (args.Table.ParamId == ArchiveJoined_Hour) || (args.Table.ParamId == ArchiveJoined_Day) || (args.Table.ParamId == ArchiveJoined_Month)
                    )
                {
                    // The 8 device bytes are copied into a 10-byte buffer, so bits up to 79 can be
                    // set without growing the array. If СостИзм is absent or not a byte array, it
                    // becomes null.
                    var syst = new byte[10];
                    // Array.Copy takes exactly 8 bytes. A source array shorter than 8 bytes makes
                    // it throw ArgumentException, and bytes 8 and 9 of syst start at zero.
                    if (args.Fields["СостИзм"].Value != null && args.Fields["СостИзм"].Value is byte[]) Array.Copy((byte[])args.Fields["СостИзм"].Value, syst, 8); else syst = null;
                    if (syst != null)
                    {
                        // The list order fixes the bit numbers. Tотк1..3 give bits 61..63, Tоткс
                        // gives 64, and TНС1_ТС1..TНС4_ТС3 give 65..76. For example, TНС2_ТС2 is
                        // list index 9, so it sets bit 70.
                        List<string> systemMsgs = new List<string>();
                        systemMsgs.Add("Tотк1");
                        systemMsgs.Add("Tотк2");
                        systemMsgs.Add("Tотк3");
                        systemMsgs.Add("Tоткс");
                        // The nested loop appends TНСj_ТСi with j changing fastest, so TНСj_ТСi
                        // lands at list index 4 + (i - 1) * 4 + (j - 1). For example, TНС1_ТС3 is
                        // index 12 and sets bit 73, the "Возникновение НС1 по ТС3" bit.
                        for (int i = 1; i <= 3; i++)
                            for (int j = 1; j <= 4; j++)
                                systemMsgs.Add("TНС" + j + "_ТС" + i);
                        // A bit is set only when its time is above zero; it is never cleared here.
                        // If any of the 16 fields is null, the whole СостИзм is set to null, not
                        // left partly filled.
                        for (int i = 0; i < systemMsgs.Count; i++)
                            if (args.Fields[systemMsgs[i]].Value != null) { if (Convert.ToDouble(args.Fields[systemMsgs[i]].Value) > 0) syst = SystemMessageHelper.SetBit(syst, 61 + i, true); }
                            else { syst = null; break; }
                    }
                    // The 8-byte value is replaced by the 10-byte buffer, or by null. That matches
                    // the 10-byte stored type declared for СостИзм in OnDefineTable.
                    args.Fields["СостИзм"].Value = syst;
                }
            }
        }
        /// <summary>
        /// After a row of any main or joined archive is built, this derives the work, idle and
        /// failure times from the Tнар delta. Without a Tнар delta, all of them for systems 1..4
        /// and Tэп are nulled.
        /// </summary>
        internal override void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
            // Uses the same table filter as OnMakePresentRowBegin. Both hooks must list the same
            // six ids.
            if (args.Table != null)
            {
                if (
                    (args.Table.ParamId == Archive_Hour) || (args.Table.ParamId == Archive_Day) || (args.Table.ParamId == Archive_Month) ||
                    (args.Table.ParamId == ArchiveJoined_Hour) || (args.Table.ParamId == ArchiveJoined_Day) || (args.Table.ParamId == ArchiveJoined_Month)
                    )
                {
                    // The delta is located by the text of its field, so it depends on
                    // DefineMakeDelta having been given a field named with "Tнар".
                    var integs = args.Integrators.FindAll((it) => { return it.DeltaField.ToString().Contains("Tнар"); });
                    // Only the first matching integrator is used when several match.
                    if(integs.Count == 0 || integs[0].DeltaValue == null)
                    {
                        for (int i = 1; i <= 4; i++)
                        {
                            // Per-system results are nulled together, so a row never shows some
                            // derived times for a system while missing others.
                            args.Fields["Tраб_штат" + i].Value = null;
                            args.Fields["Tош" + i].Value = null;
                            args.Fields["Tф" + i].Value = null;
                        }
                        // Tэп is nulled too, because without Tнар there is nothing to subtract
                        // from the row span.
                        args.Fields["Tэп"].Value = null;
                    }
                    else
                    {
                        // If the Tнар field itself is null, the method returns and leaves the
                        // derived fields as they were.
                        if (args.Fields["Tнар"].Value == null) return;
                        // This is the integrator's delta for the row, not the raw counter reading
                        // tested just above.
                        double Tнар = Convert.ToDouble(integs[0].DeltaValue);
                        // The delta is rounded up to a whole minute: 3541 s becomes 3600 s, while
                        // 3600 s stays 3600 s.
                        if (Tнар % 60 > 0) Tнар += (60 - (Tнар % 60));
                        // Tэп is the part of the row span not covered by Tнар. For an hourly row
                        // of 3600 s with Tнар 3000 s it is 600 s. It is 0 when the span is zero or
                        // shorter than Tнар.
                        args.Fields["Tэп"].Value = (args.RowTimeSpan != TimeSpan.Zero && args.RowTimeSpan.TotalSeconds >= Tнар) ? (args.RowTimeSpan.TotalSeconds - Tнар) : 0;
                        // Systems 1..3 are computed in turn. Each reads only its own TНС and Tотк
                        // fields plus the shared Tнар and Tэп.
                        for (int i = 1; i <= 3; i++)
                        {
                            // Systems 1..3 need all four TНС values and Tотк. If any one is null,
                            // both Tраб_штат and Tош are nulled, while Tф is decided separately
                            // below from TНС2 and Tотк only.
                            if (args.Fields["TНС1_ТС" + i].Value == null || args.Fields["TНС2_ТС" + i].Value == null || args.Fields["TНС3_ТС" + i].Value == null || args.Fields["TНС4_ТС" + i].Value == null || args.Fields["Tотк" + i].Value == null)
                            {
                                // The two sums below need all five inputs, so a single missing
                                // input nulls both results.
                                args.Fields["Tраб_штат" + i].Value = null;
                                args.Fields["Tош" + i].Value = null;
                            }
                            else
                            {
                                // Work time is Tнар minus the four TНС times and Tотк, clamped to
                                // at least 0. Tош adds Tэп to the same fault times, also clamped.
                                args.Fields["Tраб_штат" + i].Value = Tнар - Convert.ToDouble(args.Fields["TНС1_ТС" + i].Value) - Convert.ToDouble(args.Fields["TНС2_ТС" + i].Value) - Convert.ToDouble(args.Fields["TНС3_ТС" + i].Value) - Convert.ToDouble(args.Fields["TНС4_ТС" + i].Value) - Convert.ToDouble(args.Fields["Tотк" + i].Value);
                                // The clamp applies only when the fault times add up to more than
                                // the rounded Tнар. For example, Tнар 600 with Tотк 900 gives
                                // -300, stored as 0.0. As a normal case, Tнар 3600 with TНС 0, 0,
                                // 60, 0 and Tотк 120 gives 3420.
                                if (Convert.ToDouble(args.Fields["Tраб_штат" + i].Value) < 0) args.Fields["Tраб_штат" + i].Value = 0.0D;
                                // Tош reads Tэп back from the field written above, so the Tэп
                                // assignment must stay before this loop. Continuing the example,
                                // Tэп 0 with TНС3 60 and Tотк 120 gives Tош 180.
                                args.Fields["Tош" + i].Value = Convert.ToDouble(args.Fields["Tэп"].Value) + Convert.ToDouble(args.Fields["TНС1_ТС" + i].Value) + Convert.ToDouble(args.Fields["TНС2_ТС" + i].Value) + Convert.ToDouble(args.Fields["TНС3_ТС" + i].Value) + Convert.ToDouble(args.Fields["TНС4_ТС" + i].Value) + Convert.ToDouble(args.Fields["Tотк" + i].Value);
                                if (Convert.ToDouble(args.Fields["Tош" + i].Value) < 0) args.Fields["Tош" + i].Value = 0.0D;
                            }
                            // Tф is still computed when Tраб_штат and Tош were nulled, as long as
                            // TНС2 and Tотк are present.
                            if (args.Fields["TНС2_ТС" + i].Value == null || args.Fields["Tотк" + i].Value == null) args.Fields["Tф" + i].Value = null;
                            else
                            {
                                // Tф counts only Tотк plus TНС2.
                                args.Fields["Tф" + i].Value = Convert.ToDouble(args.Fields["Tотк" + i].Value) + Convert.ToDouble(args.Fields["TНС2_ТС" + i].Value);
                                // Both terms are added, so the clamp applies only when the inputs
                                // are negative. For example, Tотк 120 and TНС2 30 give Tф 150.
                                if (Convert.ToDouble(args.Fields["Tф" + i].Value) < 0) args.Fields["Tф" + i].Value = 0.0D;
                            }
                        }
                        // System 4 has no TНС fields, so its times depend on Tоткс alone. Tф4
                        // equals Tоткс and is clamped at 0.
                        if (args.Fields["Tоткс"].Value == null)
                        {
                            // A missing Tоткс nulls all three system-4 results together.
                            args.Fields["Tраб_штат4"].Value = null;
                            args.Fields["Tош4"].Value = null;
                            args.Fields["Tф4"].Value = null;
                        }
                        else
                        {
                            // For example, Tнар 3600 and Tоткс 600 give Tраб_штат4 3000 and, with
                            // Tэп 0, Tош4 600.
                            args.Fields["Tраб_штат4"].Value = Tнар - Convert.ToDouble(args.Fields["Tоткс"].Value);
                            if (Convert.ToDouble(args.Fields["Tраб_штат4"].Value) < 0) args.Fields["Tраб_штат4"].Value = 0.0D;
                            args.Fields["Tош4"].Value = Convert.ToDouble(args.Fields["Tэп"].Value) + Convert.ToDouble(args.Fields["Tоткс"].Value);
                            if (Convert.ToDouble(args.Fields["Tош4"].Value) < 0) args.Fields["Tош4"].Value = 0.0D;
                            // Tф4 is a copy of Tоткс; a negative Tоткс becomes 0.0.
                            args.Fields["Tф4"].Value = Convert.ToDouble(args.Fields["Tоткс"].Value);
                            if (Convert.ToDouble(args.Fields["Tф4"].Value) < 0) args.Fields["Tф4"].Value = 0.0D;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Supplies the text for each bit of an event group. Groups are matched by name, and the
        /// per-channel names (СостПР1..6 and so on) are matched by prefix.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // The exact names СостСис and СостИзм are handled first. Every other group goes to the
            // default branch, which tests prefixes and exact names in turn.
            switch (args.EquipEventGroup.Name)
            {
                #region СостСис
                case "СостСис":
                    // Bits 0..7 fill one byte, matching the single-byte СостСис field in the
                    // archives.
                    args.DefineEquipEvent(0, "Сброс накопленных значений");
                    args.DefineEquipEvent(1, "Ошибка накопленных значений при рестарте");
                    args.DefineEquipEvent(2, "Ошибка параметров при рестарте");
                    // Only bits 3 and 4 carry a CommonEventTypeEnum meaning; the other СостСис
                    // bits are text only.
                    args.DefineEquipEvent(3, "Режим Сервис").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                    args.DefineEquipEvent(4, "Режим Настройка").DefineMeaning(CommonEventTypeEnum.OutOfWorkMode_Equip);
                    args.DefineEquipEvent(5, "Перевод времени");
                    args.DefineEquipEvent(6, "Пустая запись");
                    args.DefineEquipEvent(7, "Ошибка контрольной суммы архивной записи");
                    break;
                #endregion // СостСис
                #region СостИзм
                case "СостИзм":
                    // Channels are keyed by number. Lookups for 1..6 rely on the channels defined
                    // in the constructor with those numbers.
                    var mchCodeDictionary = this.MeasureChannels.ToDictionary(it => it.Number);
                    // ToDictionary throws if two channels share a number. Channels 1..7 have
                    // distinct numbers, and this loop reads only 1..6, so channel 7 gets no
                    // СостИзм event.
                    for (int i = 1; i <= 6; i++)
                    {
                        // СостИзм bits come in blocks of six, one bit per channel: 0..5 flow
                        // error, 6..11 empty pipe, 12..17 over max, up to 54..59 pressure under
                        // setpoint.
                        args.DefineEquipEvent(0 + (i - 1), $"Ошибка измерений расхода {i}").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchCodeDictionary[i]);
                        args.DefineEquipEvent(6 + (i - 1), $"Пустая труба расхода {i}").DefineMeaning(CommonEventTypeEnum.Failure_ExpenseVolumeSensor, mchCodeDictionary[i]);
                        args.DefineEquipEvent(12 + (i - 1), $"Расход {i} выше метрологического максимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, mchCodeDictionary[i]);
                        args.DefineEquipEvent(18 + (i - 1), $"Расход {i} ниже метрологического минимума").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Lo, mchCodeDictionary[i]);
                        args.DefineEquipEvent(24 + (i - 1), $"Ошибка измерений температуры {i}").DefineMeaning(CommonEventTypeEnum.Failure_TemperatureSensor, mchCodeDictionary[i]);
                        args.DefineEquipEvent(30 + (i - 1), $"Температура {i} выше верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Hi, mchCodeDictionary[i]);
                        args.DefineEquipEvent(36 + (i - 1), $"Температура {i} ниже нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature_Lo, mchCodeDictionary[i]);
                        args.DefineEquipEvent(42 + (i - 1), $"Сбой измерений давления {i}").DefineMeaning(CommonEventTypeEnum.Failure_PressureSensor, mchCodeDictionary[i]);
                        args.DefineEquipEvent(48 + (i - 1), $"Давление {i} выше верхней уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Hi, mchCodeDictionary[i]);
                        args.DefineEquipEvent(54 + (i - 1), $"Давление {i} ниже нижней уставки").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Pressure_Lo, mchCodeDictionary[i]);
                    }
                    // Bits 61..76 are the ones set by OnMakePresentRowBegin. System 4 has only the
                    // "Ошибка по ТС4" bit at 64, since it has no TНС.
                    args.DefineEquipEvent(60, "Отсутствие внешнего питания").DefineMeaning(CommonEventTypeEnum.ExternalPowerLack_Equip);
                    // ТС1..ТС4 get bits 61..64. Systems 1..3 also get four-bit blocks from 65, so
                    // ТС3 НС4 is 68 + 8 = 76.
                    for (int i = 1; i <= 4; i++)
                    {
                        args.DefineEquipEvent(61 + (i - 1), $"Ошибка по ТС{i}");
                        if (i <= 3)
                        {
                            args.DefineEquipEvent(65 + 4 * (i - 1), $"Возникновение НС1 по ТС{i}");
                            args.DefineEquipEvent(66 + 4 * (i - 1), $"Возникновение НС2 по ТС{i}");
                            args.DefineEquipEvent(67 + 4 * (i - 1), $"Возникновение НС3 по ТС{i}");
                            args.DefineEquipEvent(68 + 4 * (i - 1), $"Возникновение НС4 по ТС{i}");
                        }
                    }
                    break;
                #endregion // СостИзм
                default:
                    // fName is the group name including its channel digit, for example СостПТ3.
                    string fName = args.EquipEventGroup.Name;
                    #region СостПР
                    // StartsWith is used because the group names carry the channel number.
                    // Unlisted bits get no text.
                    if (fName.StartsWith("СостПР"))
                    {
                        // СостПР texts reach bit 23, the top of its three-byte field. Bits 12 and
                        // 14..19 get no text.
                        args.DefineEquipEvent(0, "Пустая труба");
                        args.DefineEquipEvent(1, "Ошибка памяти");
                        args.DefineEquipEvent(2, "Значение КР универсального выхода 1 некорректно");
                        args.DefineEquipEvent(3, "Значение КР универсального выхода 2 некорректно");
                        args.DefineEquipEvent(4, "Некорректный входной сигнал, устойчивый зашкал");
                        args.DefineEquipEvent(5, "G>Gвм");
                        args.DefineEquipEvent(6, "Аппаратная неисправность прибора – некорректная опора");
                        args.DefineEquipEvent(7, "Рабочий режим без инициализации");
                        args.DefineEquipEvent(8, "Напряжение питания ниже допустимого");
                        args.DefineEquipEvent(9, "Нет контакта нулевого потенциала с водой");
                        args.DefineEquipEvent(10, "Воздействие внешним магнитом");
                        args.DefineEquipEvent(11, "Загрязнение электродов");
                        args.DefineEquipEvent(13, "G<Gнм");
                        args.DefineEquipEvent(20, "Закончился срок поверки");
                        args.DefineEquipEvent(21, "Ошибка индекса ключа");
                        args.DefineEquipEvent(22, "Ошибка заводского номера");
                        args.DefineEquipEvent(23, "Ошибка связи");
                    }
                    #endregion // СостПР
                    #region СостПТ
                    else if (fName.StartsWith("СостПТ"))
                    {
                        // СостПТ texts reach bit 15, the top of its two-byte field. Bits 5..11 get
                        // no text.
                        args.DefineEquipEvent(0, "Сбой АЦП");
                        args.DefineEquipEvent(1, "Обрыв контура тока");
                        args.DefineEquipEvent(2, "Короткое замыкание");
                        args.DefineEquipEvent(3, "t<tнм");
                        args.DefineEquipEvent(4, "t>tвм");
                        args.DefineEquipEvent(12, "Закончился срок поверки");
                        args.DefineEquipEvent(13, "Ошибка индекса ключа");
                        args.DefineEquipEvent(14, "Ошибка заводского номера");
                        args.DefineEquipEvent(15, "Ошибка связи");
                    }
                    #endregion // СостПТ
                    #region СостПД
                    else if (fName.StartsWith("СостПД"))
                    {
                        // СостПД leaves bits 4..11 and 13 without text.
                        args.DefineEquipEvent(0, "Ошибка датчика");
                        args.DefineEquipEvent(1, "P < P.нм");
                        args.DefineEquipEvent(2, "P > P.вм");
                        args.DefineEquipEvent(3, "P > 120% P.вм");
                        args.DefineEquipEvent(12, "Закончился срок поверки");
                        args.DefineEquipEvent(14, "Ошибка заводского номера");
                        args.DefineEquipEvent(15, "Ошибка связи");
                    }
                    #endregion // СостПД
                    #region НС
                    else if (fName == "НС")
                    {
                        // НС leaves bit 3 without text.
                        args.DefineEquipEvent(0, "Сброс накопленных значений (при установке режима Работа)");
                        args.DefineEquipEvent(1, "Ошибка накопленных значений (при установке режима Работа)");
                        args.DefineEquipEvent(2, "Сбой параметров (при рестарте, при восстановлении параметров после инициализации для поверки)");
                        args.DefineEquipEvent(4, "Сбой таймера");
                        args.DefineEquipEvent(5, "Сбой микросхемы часов");
                        args.DefineEquipEvent(6, "Сбой времени при рестарте");
                    }
                    #endregion // НС
                    #region НСчасов
                    else if (fName == "НСчасов")
                    {
                        // НСчасов defines bits 0..5 only.
                        args.DefineEquipEvent(0, "Сбой обмена");
                        args.DefineEquipEvent(1, "Микросхема часов остановлена");
                        args.DefineEquipEvent(2, "Сбой тактового генератора");
                        args.DefineEquipEvent(3, "Сбой значений компонентов времени");
                        args.DefineEquipEvent(4, "Время в микросхеме часов меньше, чем в часовом архиве");
                        args.DefineEquipEvent(5, "Год в микросхеме часов вне диапазона");
                    }
                    #endregion // НСчасов
                    #region НСпамяти
                    else if (fName == "НСпамяти")
                    {
                        // Bits come in pairs: bit 2k is the read failure and bit 2k + 1 the write
                        // failure of the k + 1-th memory entry.
                        args.DefineEquipEvent(0, "Сбой чтения DD1");
                        args.DefineEquipEvent(1, "Сбой записи DD1");
                        args.DefineEquipEvent(2, "Сбой чтения DD2");
                        args.DefineEquipEvent(3, "Сбой записи DD2");
                        args.DefineEquipEvent(4, "Сбой чтения DD3");
                        args.DefineEquipEvent(5, "Сбой записи DD3");
                        args.DefineEquipEvent(6, "Сбой чтения DD4");
                        args.DefineEquipEvent(7, "Сбой записи DD4");
                    }
                    #endregion // НСпамяти
                    #region ИнфПТ, ИнфПР
                    else if (fName.StartsWith("ИнфПТ") || fName.StartsWith("ИнфПР"))
                    {
                        // ИнфПТ and ИнфПР share one list of bits 0..7.
                        args.DefineEquipEvent(0, "Получение заводского номера");
                        args.DefineEquipEvent(1, "Получение времени поверки");
                        args.DefineEquipEvent(2, "Получение срока окончания поверки");
                        args.DefineEquipEvent(3, "Получение использования шифрования");
                        args.DefineEquipEvent(4, "Получение индекса ключа шифрования");
                        args.DefineEquipEvent(5, "Получение режима функционирования");
                        args.DefineEquipEvent(6, "Заводской номер совпадает");
                        args.DefineEquipEvent(7, "Индекс ключа шифрования корректный");
                    }
                    #endregion // ИнфПТ, ИнфПР
                    #region ИнфПД
                    else if (fName.StartsWith("ИнфПД"))
                    {
                        // ИнфПД uses only bits 0, 1, 2 and 6 of the same texts.
                        args.DefineEquipEvent(0, "Получение заводского номера");
                        args.DefineEquipEvent(1, "Получение времени поверки");
                        args.DefineEquipEvent(2, "Получение срока окончания поверки");
                        args.DefineEquipEvent(6, "Заводской номер совпадает");
                    }
                    #endregion // ИнфПД
                    // A group name that matches no branch gets no events.
                    break;
            }
        }

        /// <summary>
        /// Attaches display texts to configuration registers. Plain string lists give texts in
        /// order, tuple lists set each code explicitly, and DefineFunc formats the raw value text.
        /// The EquipTypeParamInfoEx helpers apply one definition to several registers at once.
        /// </summary>
        protected override void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
            #region 117001, 117106
            // One call gives both registers the same three speed texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(117001, 117106), "1200 бит/с", "2400 бит/с", "4800 бит/с");
            #endregion // 117001, 117106
            #region 117003
            args.Define(117003).DefineValues("прямое", "модемное");
            #endregion // 117003
            #region 117004
            args.Define(117004).DefineValues("нет автоответа");
            #endregion // 117004
            #region 117005
            args.Define(117005).DefineValues("запись разрешена", "запись запрещена");
            #endregion // 117005
            #region 117006, 117007, 117008, 117009, 117010, 117147
            // These are the "t при ошибке" registers listed in OnDefineEquipDatabaseParams for
            // t1..t6.
            EquipTypeParamInfoEx.DefineValues(args.Define(117006, 117007, 117008, 117009, 117010, 117147), "t=0, стоп расч.", "t=t.дог");
            #endregion // 117006, 117007, 117008, 117009, 117010, 117147
            #region 117011
            args.Define(117011).DefineValues("договорное", "удалённое", "договорное сезонное", "t1", "t2", "t3", "t4", "t5", "t6");
            #endregion // 117011
            #region 117012, 117013, 117014, 117015, 117016, 117148, 117028, 117029, 117030, 117031, 117153, 117154
            // Twelve registers share the same eleven source texts.
            EquipTypeParamInfoEx.DefineValues(args.Define(117012, 117013, 117014, 117015, 117016, 117148, 117028, 117029, 117030, 117031, 117153, 117154), "T", "M1", "M2", "M3", "M4", "M5", "M6", "Mтс1", "Mтс2", "Mтс3", "Mтс4");
            #endregion // 117012, 117013, 117014, 117015, 117016, 117148, 117028, 117029, 117030, 117031, 117153, 117154
            #region 117017, 117032
            EquipTypeParamInfoEx.DefineValues(args.Define(117017, 117032), "T");
            #endregion // 117017, 117032
            #region 117018, 117019, 117020, 117021, 117149, 117150
            EquipTypeParamInfoEx.DefineValues(args.Define(117018, 117019, 117020, 117021, 117149, 117150), "абсолютное", "избыточное (к атмосферному)");
            #endregion // 117018, 117019, 117020, 117021, 117149, 117150
            #region 117022, 117023, 117024, 117025, 117151, 117152
            // These are the "P при ошибке" registers of P1..P6 in the database list.
            EquipTypeParamInfoEx.DefineValues(args.Define(117022, 117023, 117024, 117025, 117151, 117152), "P=0, стоп расч.", "P=P.дог");
            #endregion // 117022, 117023, 117024, 117025, 117151, 117152
            #region 117026
            args.Define(117026).DefineValues("договорное", "удалённое", "P1", "P2", "P3", "P4", "P5", "P6");
            #endregion // 117026
            #region 117027
            args.Define(117027).DefineValues("договорное", "удалённое");
            #endregion // 117027
            #region 117033
            // In 117033..117038 the first entry stops calculation, the next six pair the system's
            // temperature with P1..P6, and the last pairs it with Pхв.
            args.Define(117033).DefineValues("0, стоп расч.", "по t1, P1", "по t1, P2", "по t1, P3", "по t1, P4", "по t1, P5", "по t1, P6", "по t1, Pхв");
            #endregion // 117033
            #region 117034
            args.Define(117034).DefineValues("0, стоп расч.", "по t2, P1", "по t2, P2", "по t2, P3", "по t2, P4", "по t2, P5", "по t2, P6", "по t2, Pхв");
            #endregion // 117034
            #region 117035
            args.Define(117035).DefineValues("0, стоп расч.", "по t3, P1", "по t3, P2", "по t3, P3", "по t3, P4", "по t3, P5", "по t3, P6", "по t3, Pхв");
            #endregion // 117035
            #region 117036
            args.Define(117036).DefineValues("0, стоп расч.", "по t4, P1", "по t4, P2", "по t4, P3", "по t4, P4", "по t4, P5", "по t4, P6", "по t4, Pхв");
            #endregion // 117036
            #region 117037
            args.Define(117037).DefineValues("0, стоп расч.", "по t5, P1", "по t5, P2", "по t5, P3", "по t5, P4", "по t5, P5", "по t5, P6", "по t5, Pхв");
            #endregion // 117037
            #region 117038
            args.Define(117038).DefineValues("0, стоп расч.", "по t6, P1", "по t6, P2", "по t6, P3", "по t6, P4", "по t6, P5", "по t6, P6", "по t6, Pхв");
            #endregion // 117038
            #region 117039
            args.Define(117039).DefineValues("не используется", "используется");
            #endregion // 117039
            #region 117040, 117041, 117042, 117043, 117044, 117045
            // Explicit codes are given so that 6 maps to the cold-water density.
            EquipTypeParamInfoEx.DefineValues(args.Define(117040, 117041, 117042, 117043, 117044, 117045), new ValueTuple<int, string>(0, "плотность 1"), new ValueTuple<int, string>(1, "плотность 2"), new ValueTuple<int, string>(2, "плотность 3"), new ValueTuple<int, string>(3, "плотность 4"), new ValueTuple<int, string>(4, "плотность 5"), new ValueTuple<int, string>(5, "плотность 6"), new ValueTuple<int, string>(6, "плотность хв"));
            #endregion // 117040, 117041, 117042, 117043, 117044, 117045
            #region 117046, 117047, 117048
            // Three registers share the three mass-balance options.
            EquipTypeParamInfoEx.DefineValues(args.Define(117046, 117047, 117048), "баланс масс отключён", "стандартное условие: Gm.под < Gm.обр < Gm.под * Кпр", "полное условие: Gm.под / Кпр < Gm.обр < Gm.под * Кпр");
            #endregion // 117046, 117047, 117048
            #region 117049, 117050, 117051
            // The "ТС1..ТС3 тип" registers; ТС4, on 117052, has its own list with a leak option.
            EquipTypeParamInfoEx.DefineValues(args.Define(117049, 117050, 117051), "не задан", "СО", "ГВ", "СО + ГВ", "подпитка");
            #endregion // 117049, 117050, 117051
            #region 117052
            args.Define(117052).DefineValues("не задан Σ", "СО Σ", "ГВ Σ", "СО + ГВ Σ", "утечки");
            #endregion // 117052
            #region 117053, 117054, 117055
            EquipTypeParamInfoEx.DefineValues(args.Define(117053, 117054, 117055), "=Mпод", "=Mобр", "=Mсредн");
            #endregion // 117053, 117054, 117055
            #region 117056, 117057, 117058, 117059, 117060, 117061, 117062, 117063, 117064, 117065, 117066, 117067
            // Twelve registers, the "ТС НС учёт" positions 4..21 in the database list, share four
            // switch states.
            EquipTypeParamInfoEx.DefineValues(args.Define(117056, 117057, 117058, 117059, 117060, 117061, 117062, 117063, 117064, 117065, 117066, 117067), "отключён", "включён", "включён зимой", "включён летом");
            #endregion // 117056, 117057, 117058, 117059, 117060, 117061, 117062, 117063, 117064, 117065, 117066, 117067
            #region 117070, 117071, 117072, 117074, 117076, 117077, 117078
            EquipTypeParamInfoEx.DefineValues(args.Define(117070, 117071, 117072, 117074, 117076, 117077, 117078), "нет операции", "запуск");
            #endregion // 117070, 117071, 117072, 117074, 117076, 117077, 117078
            #region 117073
            args.Define(117073).DefineValues("отключён", "включён");
            #endregion // 117073
            #region 117075
            args.Define(117075).DefineValues("для отключения дисплея передаётся команда дисплею", "для отключения снимается питание дисплея");
            #endregion // 117075
            #region 117080, 117082, 117084, 117086, 117088, 117090
            // The even registers, "При Gv>вм", get three options. The odd registers below, "При
            // Gv<нм", get a fourth one, Gv=Gv.нм.
            EquipTypeParamInfoEx.DefineValues(args.Define(117080, 117082, 117084, 117086, 117088, 117090), "Gv=0, стоп расч.", "Gv=Gv.изм", "Gv=Gv.дог");
            #endregion // 117080, 117082, 117084, 117086, 117088, 117090
            #region 117081, 117083, 117085, 117087, 117089, 117091
            EquipTypeParamInfoEx.DefineValues(args.Define(117081, 117083, 117085, 117087, 117089, 117091), "Gv=0, стоп расч.", "Gv=Gv.изм", "Gv=Gv.нм", "Gv=Gv.дог");
            #endregion // 117081, 117083, 117085, 117087, 117089, 117091
            #region 117092
            // 117092 lists only code 1; other codes have no text here.
            args.Define(117092).DefineValues(new ValueTuple<int, string>(1, "включён"));
            #endregion // 117092
            #region 117094
            args.Define(117094).DefineValues("ч:мин", "0,01 ч");
            #endregion // 117094
            #region 117095
            args.Define(117095).DefineValues("МПа", "кгс/см2", "бар");
            #endregion // 117095
            #region 117096
            args.Define(117096).DefineValues("МПа", "кгс/см2", "бар", "мм рт.ст.");
            #endregion // 117096
            #region 117097
            args.Define(117097).DefineValues("м3/ч", "л/мин.");
            #endregion // 117097
            #region 117098
            args.Define(117098).DefineValues("т/ч", "кг/мин.");
            #endregion // 117098
            #region 117099
            args.Define(117099).DefineValues("м3", "л");
            #endregion // 117099
            #region 117100
            args.Define(117100).DefineValues("т", "кг");
            #endregion // 117100
            #region 117101
            args.Define(117101).DefineValues("Гкал/ч", "ГДж/ч", "МВт");
            #endregion // 117101
            #region 117102
            args.Define(117102).DefineValues("Гкал", "ГДж", "МВт*ч");
            #endregion // 117102
            #region 117103
            args.Define(117103).DefineValues("кДж/кг", "МДж/т", "ккал/кг", "Мкал/т");
            #endregion // 117103
            #region 117104
            args.Define(117104).DefineValues("т/м3", "кг/м3", "кг/л");
            #endregion // 117104
            #region 117105
            args.Define(117105).DefineValues("МПа", "кгс/см2", "бар", "м вод.ст.");
            #endregion // 117105
            #region 117108
            // Bits 0..2 plus 1 give the enthalpy index, and bit 3 picks the form. For example, 9
            // gives t = 2 and bt = 1, so "Мтс4ут*h2". bt is always 0 or 1, so the default branch
            // is never taken.
            args.Define(117108).DefineFunc((strValue) =>
            {
                // Byte.Parse throws on non-numeric text or on values outside 0..255; nothing
                // catches it here.
                var value = Byte.Parse(strValue);
                // The low three bits give 0..7, so t runs from 1 to 8.
                var t = (value & 0x7) + 1;
                var bt = (value >> 3) & 0x01;
                // For example, value 2 gives t = 3 and bt = 0, so "Мтс4ут*(h3-hхв)".
                switch (bt)
                {
                    case 0:
                        return $"Мтс4ут*(h{t}-hхв)";
                    case 1:
                        return $"Мтс4ут*h{t}";
                    default:
                        return strValue;
                }
            });
            #endregion // 117108
            #region 117110, 117111, 117112, 117113, 117114, 117115
            EquipTypeParamInfoEx.DefineValues(args.Define(117110, 117111, 117112, 117113, 117114, 117115), "не учитывается", "учитывается");
            #endregion // 117110, 117111, 117112, 117113, 117114, 117115
            #region 117116
            args.Define(117116).DefineValues("не используется", "используется", "используется для дат начала, окончания сезона");
            #endregion // 117116
            #region 117117, 117118, 117119, 117120, 117121, 117122, 117123, 117124, 117125, 117126, 117155, 117156, 117133, 117134, 117135, 117136, 117137, 117138
            // These are the season registers of t1..t6, P1..P6 and Gv1..Gv6 from the database
            // list.
            EquipTypeParamInfoEx.DefineValues(args.Define(117117, 117118, 117119, 117120, 117121, 117122, 117123, 117124, 117125, 117126, 117155, 117156, 117133, 117134, 117135, 117136, 117137, 117138), "не используются", "по датам", "по ТС1", "по ТС2", "по ТС3", "по ТС4");
            #endregion // 117117, 117118, 117119, 117120, 117121, 117122, 117123, 117124, 117125, 117126, 117155, 117156, 117133, 117134, 117135, 117136, 117137, 117138
            #region 117127, 117128, 117129, 117130, 117131, 117132
            // The "Gv при ошибке" registers of channels 1..6.
            EquipTypeParamInfoEx.DefineValues(args.Define(117127, 117128, 117129, 117130, 117131, 117132), "Gv=0, стоп расч.", "Gv=Gv.дог");
            #endregion // 117127, 117128, 117129, 117130, 117131, 117132
            #region 117139, 117140, 117141, 117142
            // The "ТС1..ТС4 при ош." registers.
            EquipTypeParamInfoEx.DefineValues(args.Define(117139, 117140, 117141, 117142), "E=0, Gm.тс=0, стоп расч.", "E=E.дог, Gm.тс=Gm.тс.дог");
            #endregion // 117139, 117140, 117141, 117142
            #region 117143
            // 117143 lists codes 0..15 explicitly. The next three registers add negative codes
            // that follow the season of an earlier system.
            args.Define(117143).DefineValues(new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"), new ValueTuple<int, string>(2, "по датам, Gобр"), new ValueTuple<int, string>(3, "по Gобр"), new ValueTuple<int, string>(4, "по датам, G1"), new ValueTuple<int, string>(5, "по датам, G2"), new ValueTuple<int, string>(6, "по датам, G3"), new ValueTuple<int, string>(7, "по датам, G4"), new ValueTuple<int, string>(8, "по датам, G5"), new ValueTuple<int, string>(9, "по датам, G6"), new ValueTuple<int, string>(10, "по G1"), new ValueTuple<int, string>(11, "по G2"), new ValueTuple<int, string>(12, "по G3"), new ValueTuple<int, string>(13, "по G4"), new ValueTuple<int, string>(14, "по G5"), new ValueTuple<int, string>(15, "по G6"));
            #endregion // 117143
            #region 117144
            // Negative codes point to another system's season: 117144 allows -1, 117145 allows
            // -2..-1 and 117146 allows -3..-1.
            args.Define(117144).DefineValues(new ValueTuple<int, string>(-1, "по ТС1"), new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"), new ValueTuple<int, string>(2, "по датам, Gобр"), new ValueTuple<int, string>(3, "по Gобр"), new ValueTuple<int, string>(4, "по датам, G1"), new ValueTuple<int, string>(5, "по датам, G2"), new ValueTuple<int, string>(6, "по датам, G3"), new ValueTuple<int, string>(7, "по датам, G4"), new ValueTuple<int, string>(8, "по датам, G5"), new ValueTuple<int, string>(9, "по датам, G6"), new ValueTuple<int, string>(10, "по G1"), new ValueTuple<int, string>(11, "по G2"), new ValueTuple<int, string>(12, "по G3"), new ValueTuple<int, string>(13, "по G4"), new ValueTuple<int, string>(14, "по G5"), new ValueTuple<int, string>(15, "по G6"));
            #endregion // 117144
            #region 117145
            args.Define(117145).DefineValues(new ValueTuple<int, string>(-2, "по ТС2"), new ValueTuple<int, string>(-1, "по ТС1"), new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"), new ValueTuple<int, string>(2, "по датам, Gобр"), new ValueTuple<int, string>(3, "по Gобр"), new ValueTuple<int, string>(4, "по датам, G1"), new ValueTuple<int, string>(5, "по датам, G2"), new ValueTuple<int, string>(6, "по датам, G3"), new ValueTuple<int, string>(7, "по датам, G4"), new ValueTuple<int, string>(8, "по датам, G5"), new ValueTuple<int, string>(9, "по датам, G6"), new ValueTuple<int, string>(10, "по G1"), new ValueTuple<int, string>(11, "по G2"), new ValueTuple<int, string>(12, "по G3"), new ValueTuple<int, string>(13, "по G4"), new ValueTuple<int, string>(14, "по G5"), new ValueTuple<int, string>(15, "по G6"));
            #endregion // 117145
            #region 117146
            // 117146 stops at code 1 and offers none of the flow-based codes 2..15.
            args.Define(117146).DefineValues(new ValueTuple<int, string>(-3, "по ТС3"), new ValueTuple<int, string>(-2, "по ТС2"), new ValueTuple<int, string>(-1, "по ТС1"), new ValueTuple<int, string>(0, "не используются"), new ValueTuple<int, string>(1, "по датам"));
            #endregion // 117146
            #region 117157, 117158, 117159, 117160, 117161, 117162
            // Each of these three converter lists starts with a no-converter choice that falls
            // back to the contract value.
            EquipTypeParamInfoEx.DefineValues(args.Define(117157, 117158, 117159, 117160, 117161, 117162), "нет преобразователя (t=t.дог)", "Взлёт ТПС СМАРТ");
            #endregion // 117157, 117158, 117159, 117160, 117161, 117162
            #region 117163, 117164, 117165, 117166, 117167, 117168
            EquipTypeParamInfoEx.DefineValues(args.Define(117163, 117164, 117165, 117166, 117167, 117168), "нет преобразователя (P=P.дог)", "Стэнли Корунд", "НПКВИП СДВ", "APZ Piezus", "ПД СМАРТ");
            #endregion // 117163, 117164, 117165, 117166, 117167, 117168
            #region 117169, 117170, 117171, 117172, 117173, 117174
            EquipTypeParamInfoEx.DefineValues(args.Define(117169, 117170, 117171, 117172, 117173, 117174), "нет преобразователя (Gv=Gv.дог)", "Взлёт ЭР ЛАЙТ СМАРТ");
            #endregion // 117169, 117170, 117171, 117172, 117173, 117174
            #region 117175, 117176, 117177, 117178, 117179, 117180
            // Three Gv options per channel for registers 117175..117180.
            EquipTypeParamInfoEx.DefineValues(args.Define(117175, 117176, 117177, 117178, 117179, 117180), "Gv=0, стоп расч.", "Gv=0", "Gv=0, счёт T НС");
            #endregion // 117175, 117176, 117177, 117178, 117179, 117180
            #region 117184, 117185
            EquipTypeParamInfoEx.DefineValues(args.Define(117184, 117185), "отключён", "включён");
            #endregion // 117184, 117185
            #region 117186
            // 117364, below, repeats these four mode texts.
            args.Define(117186).DefineValues("Работа", "Сервис", "Конфигурация", "Настройка");
            #endregion // 117186
            #region 117187
            args.Define(117187).DefineValues("запись: выход из режима", "запись: инициализация");
            #endregion // 117187
            #region 117188
            args.Define(117188).DefineValues("режим отключён", "режим включён");
            #endregion // 117188
            #region 117189, 117190, 117191, 117192, 117193, 117194
            EquipTypeParamInfoEx.DefineValues(args.Define(117189, 117190, 117191, 117192, 117193, 117194), "заданные значения", "значения из ПД");
            #endregion // 117189, 117190, 117191, 117192, 117193, 117194
            #region 117195, 117196, 117197, 117198, 117199, 117200
            EquipTypeParamInfoEx.DefineValues(args.Define(117195, 117196, 117197, 117198, 117199, 117200), "проверка отключена", "проверка включена");
            #endregion // 117195, 117196, 117197, 117198, 117199, 117200
            #region 117797, 117798, 117799, 117800, 117801, 117802
            EquipTypeParamInfoEx.DefineValues(args.Define(117797, 117798, 117799, 117800, 117801, 117802), "отображается \"включён\"", "отображается название типа ПД");
            #endregion // 117797, 117798, 117799, 117800, 117801, 117802
            #region 117803, 117804, 117805
            // The sign gives the pipe: negative values are the return pipe and positive values the
            // supply pipe of the same converter number; 0 means none.
            EquipTypeParamInfoEx.DefineValues(args.Define(117803, 117804, 117805),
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
            #endregion // 117803, 117804, 117805
            #region 117212, 117213, 117214
            // The 16-bit value packs the formula: bits 0..2 select the form, 3..5 index G, 6..8
            // the second M, 9..11 h1, 12..14 h2, and bit 15 the sign (0 gives '-'). For example,
            // 4099 = 3 + (1 << 12) gives "M1*(h1-h2)". The length is always 0..7, so the default
            // branch is never taken.
            EquipTypeParamInfoEx.DefineFunc(args.Define(117212, 117213, 117214), (strValue) =>
            {
                // UInt16.Parse throws on negatives, on values above 65535 and on non-numeric text.
                var value = UInt16.Parse(strValue);
                var length = value & 0x7;
                // Each index is a three-bit field plus 1, so it ranges from 1 to 8.
                var idxG = ((value >> 3) & 0x7) + 1;
                var idxGHv = ((value >> 6) & 0x7) + 1;
                var idxH1 = ((value >> 9) & 0x7) + 1;
                var idxH2 = ((value >> 12) & 0x7) + 1;

                // With bit 15 set the sign is '+'. For example, 0x8004 with all other fields zero
                // yields "M1*h1+M1*h1".
                var signH = ((value >> 15) & 0x1) == 0 ? '-' : '+';
                switch (length)
                {
                    case 0:
                        return $"0";
                    case 1:
                        return $"M{idxG}*h{idxH1}";
                    case 2:
                        return $"M{idxG}*(h{idxH1}-hхв)";
                    case 3:
                        return $"M{idxG}*(h{idxH1}-h{idxH2})";
                    case 4:
                        // Forms 4..7 use the second mass and the sign. Forms 1..3 ignore both, and
                        // form 0 ignores every field.
                        return $"M{idxG}*h{idxH1}{signH}M{idxGHv}*h{idxH2}";
                    case 5:
                        return $"M{idxG}*(h{idxH1}-hхв){signH}M{idxGHv}*(h{idxH2}-hхв)";
                    case 6:
                        return $"(M{idxG}{signH}M{idxGHv})*h{idxH1}";
                    case 7:
                        return $"(M{idxG}{signH}M{idxGHv})*(h{idxH1}-hхв)";
                    default:
                        return strValue;
                }
            });
            #endregion // 117212, 117213, 117214
            #region 117215
            // Bits 0..2 add a system with '+' and bits 8..10 with '-'. If both bits of one system
            // are set, '+' wins. For example, 0x0201 gives "+Qтс1-Qтс2", and no bits give "0".
            args.Define(117215).DefineFunc((strValue) =>
            {
                // Bits 3..7 and 11..15 are never read.
                UInt16 value = UInt16.Parse(strValue);
                var str = "";
                if (SystemMessageHelper.HasBit(value, 0)) str += "+Qтс1"; else if(SystemMessageHelper.HasBit(value, 8)) str += "-Qтс1";
                if (SystemMessageHelper.HasBit(value, 1)) str += "+Qтс2"; else if (SystemMessageHelper.HasBit(value, 9)) str += "-Qтс2";
                if (SystemMessageHelper.HasBit(value, 2)) str += "+Qтс3"; else if (SystemMessageHelper.HasBit(value, 10)) str += "-Qтс3";
                // When none of the six read bits is set, the result "0" is shown instead of an
                // empty string.
                if (str == "") str = "0";
                return str;
            });
            #endregion // 117215
            #region 117216
            // Same scheme over seven channels: bit n gives '+' and bit n + 8 gives '-'. Bit 1 is
            // M2п and bit 2 is M2о.
            args.Define(117216).DefineFunc((strValue) =>
            {
                // uint.Parse accepts values wider than 16 bits, but only bits 0..6 and 8..14 are
                // read.
                uint value = uint.Parse(strValue);
                var str = "";
                if (SystemMessageHelper.HasBit(value, 0)) str += "+M1"; else if (SystemMessageHelper.HasBit(value, 8)) str += "-M1";
                // Bits 1 and 9 refer to M2п, and bits 2 and 10 to M2о.
                if (SystemMessageHelper.HasBit(value, 1)) str += "+M2п"; else if (SystemMessageHelper.HasBit(value, 9)) str += "-M2п";
                if (SystemMessageHelper.HasBit(value, 2)) str += "+M2о"; else if (SystemMessageHelper.HasBit(value, 10)) str += "-M2о";
                if (SystemMessageHelper.HasBit(value, 3)) str += "+M3"; else if (SystemMessageHelper.HasBit(value, 11)) str += "-M3";
                if (SystemMessageHelper.HasBit(value, 4)) str += "+M4"; else if (SystemMessageHelper.HasBit(value, 12)) str += "-M4";
                if (SystemMessageHelper.HasBit(value, 5)) str += "+M5"; else if (SystemMessageHelper.HasBit(value, 13)) str += "-M5";
                if (SystemMessageHelper.HasBit(value, 6)) str += "+M6"; else if (SystemMessageHelper.HasBit(value, 14)) str += "-M6";
                if (str == "") str = "0";
                return str;
            });
            #endregion // 117216
            #region 117806, 117807, 117808, 117809, 117810, 117811, 117812, 117813, 117814, 117815, 117816, 117817, 117818, 117819, 117820, 117821, 117822, 117823
            // The low byte is the sensor role and the high byte the system. For example, 0x0102
            // gives "СО.под в ТС1". Codes outside the cases leave that part empty, but the joining
            // space stays.
            EquipTypeParamInfoEx.DefineFunc(args.Define(117806, 117807, 117808, 117809, 117810, 117811, 117812, 117813, 117814, 117815, 117816, 117817, 117818, 117819, 117820, 117821, 117822, 117823), (strValue) =>
            {
                // UInt16.Parse limits the value to two bytes, so valHi is 0..255.
                UInt16 value = UInt16.Parse(strValue);
                var valLo = value & 0xFF;
                var valHi = (value >> 8) & 0xFF;
                var roleText = "";
                // For example, low byte 3 gives "СО.обр".
                switch (valLo)
                {
                    case 0: roleText = "нет (не используется)"; break;
                    case 1: roleText = "хв"; break;
                    case 2: roleText = "СО.под"; break;
                    case 3: roleText = "СО.обр"; break;
                    case 4: roleText = "ГВ.под"; break;
                    case 5: roleText = "ГВ.цирк"; break;
                    case 6: roleText = "СО + ГВ.под"; break;
                    case 7: roleText = "СО + ГВ.обр"; break;
                    case 8: roleText = "подпитка"; break;
                }
                var systemText = "";
                // For example, 0x0405 gives "ГВ.цирк в ТС4", while 0x0509 gives a single space
                // because both parts stay empty.
                switch (valHi)
                {
                    case 0: systemText = "ТС не задана"; break;
                    case 1: systemText = "в ТС1"; break;
                    case 2: systemText = "в ТС2"; break;
                    case 3: systemText = "в ТС3"; break;
                    case 4: systemText = "в ТС4"; break;
                }
                strValue = roleText + " " + systemText;
                return strValue;
            });
            #endregion // 117806, 117807, 117808, 117809, 117810, 117811, 117812, 117813, 117814, 117815, 117816, 117817, 117818, 117819, 117820, 117821, 117822, 117823
            #region 117824, 117825, 117826
            // 0xFFFF means "same as winter". Any other value is formatted by the function defined
            // for 252291, which must be defined in args.
            EquipTypeParamInfoEx.DefineFunc(args.Define(117824, 117825, 117826), (value) =>
            {
                // UInt16.Parse throws on non-numeric or out-of-range text rather than falling
                // through.
                return UInt16.Parse(value) == 0xFFFF ? "cовпадает с зимней" : args[252291].Func(value, null);
            });
            #endregion // 117824, 117825, 117826
            #region 117364
            // Same four mode texts as 117186.
            args.Define(117364).DefineValues("Работа", "Сервис", "Конфигурация", "Настройка");
            #endregion // 117364
            #region 117366, 117367, 117368, 117369, 117370, 117431
            EquipTypeParamInfoEx.DefineFunc(args.Define(117366, 117367, 117368, 117369, 117370, 117431), (strValue) =>
            {
                // Codes 0..10 have text; any other number returns the input text unchanged.
                switch (UInt16.Parse(strValue))
                {
                    case 0: return "ПТ не используется или ещё не получены результаты измерений";
                    case 1: return "норма";
                    case 2: return "сопротивление ниже диапазона";
                    case 3: return "сопротивление выше диапазона";
                    case 4: return "замыкание контура тока термосопротивления";
                    case 5: return "разрыв контура тока термосопротивления";
                    case 6: return "сбой АЦП измерений температуры";
                    case 7: return "ошибка ПТ";
                    case 8: return "ошибка индекса ключа шифрования";
                    case 9: return "ошибка заводского номера";
                    case 10: return "ошибка связи с ПТ";
                    default:
                        return strValue;
                }
            });
            #endregion // 117366, 117367, 117368, 117369, 117370, 117431
            #region 117377, 117378, 117379, 117380, 117433, 117434
            EquipTypeParamInfoEx.DefineFunc(args.Define(117377, 117378, 117379, 117380, 117433, 117434), (strValue) =>
            {
            // Pressure-sensor states 0..7; other codes are returned unchanged.
            switch (UInt16.Parse(strValue))
            {
                case 0: return "ПД не используется или ещё не получены результаты измерений";
                case 1: return "норма";
                case 2: return "давление ниже диапазона";
                case 3: return "давление выше диапазона";
                case 4: return "нет внешнего питания ПД";
                case 5: return "ошибка ПД";
                case 6: return "ошибка заводского номера / ошибка связи с ПД";
                case 7: return "ошибка связи с ПД";
                default:
                    return strValue;
            }
            });
            #endregion // 117377, 117378, 117379, 117380, 117433, 117434
            #region 117393, 117394, 117395, 117396, 117397, 117398, 117438
            EquipTypeParamInfoEx.DefineFunc(args.Define(117393, 117394, 117395, 117396, 117397, 117398, 117438), (strValue) =>
            {
                // Flow-converter states 0..11; other codes are returned unchanged.
                switch (UInt16.Parse(strValue))
                {
                    case 0: return "ПР не используется или ещё не получены результаты измерений";
                    case 1: return "расход не выше отсечки";
                    case 2: return "норма";
                    case 3: return "предупреждение у ПР";
                    case 4: return "расход ниже метрологического минимума";
                    case 5: return "расход выше метрологического максимума";
                    case 6: return "пустая труба";
                    case 7: return "ошибка параметров";
                    case 8: return "ошибка ПР";
                    case 9: return "ошибка индекса ключа шифрования";
                    case 10: return "ошибка заводского номера";
                    case 11: return "ошибка связи с ПР";
                    default:
                        return strValue;
                }
            });
            #endregion // 117393, 117394, 117395, 117396, 117397, 117398, 117438
            #region 117371, 117372, 117373, 117374, 117375, 117376, 117432, 117381, 117382, 117383, 117384, 117385, 117386, 117435, 117436, 117387, 117388, 117389, 117390, 117391, 117392, 117437, 117409, 117410, 117411, 117412
            EquipTypeParamInfoEx.DefineFunc(args.Define(117371, 117372, 117373, 117374, 117375, 117376, 117432, 117381, 117382, 117383, 117384, 117385, 117386, 117435, 117436, 117387, 117388, 117389, 117390, 117391, 117392, 117437, 117409, 117410, 117411, 117412), (strValue) =>
            {
                // Twenty-six registers share a valid/invalid text for codes 0 and 1.
                switch (UInt16.Parse(strValue))
                {
                    case 0: return "значение недействительно";
                    case 1: return "значение действительно";
                    default:
                        return strValue;
                }
            });
            #endregion // 117371, 117372, 117373, 117374, 117375, 117376, 117432, 117381, 117382, 117383, 117384, 117385, 117386, 117435, 117436, 117387, 117388, 117389, 117390, 117391, 117392, 117437, 117409, 117410, 117411, 117412
            #region 117399, 117400, 117401, 117402, 117403, 117404, 117439
            EquipTypeParamInfoEx.DefineFunc(args.Define(117399, 117400, 117401, 117402, 117403, 117404, 117439), (strValue) =>
            {
                // The two bits are read independently. For example, value 2 reports the volume
                // flow as invalid and the mass flow as valid.
                byte value = Byte.Parse(strValue);
                return $"значение объемного преобразованного расхода {(SystemMessageHelper.HasBit(value, 0) ? "" : "не")}действительно; значение массового расхода {(SystemMessageHelper.HasBit(value, 1) ? "" : "не")}действительно";
            });
            #endregion // 117399, 117400, 117401, 117402, 117403, 117404, 117439
            #region 117405, 117406, 117407, 117408
            EquipTypeParamInfoEx.DefineFunc(args.Define(117405, 117406, 117407, 117408), (strValue) =>
            {
                // Only bit 1 is read, so value 1 reports the mass flow as invalid.
                byte value = Byte.Parse(strValue);
                return $"значение массового расхода {(SystemMessageHelper.HasBit(value, 1) ? "" : "не")}действительно";
            });
            #endregion // 117405, 117406, 117407, 117408
            #region 117422, 117423, 117424, 117425, 117426
            // Two-state season texts for five registers.
            EquipTypeParamInfoEx.DefineValues(args.Define(117422, 117423, 117424, 117425, 117426), "зимний", "летний");
            #endregion // 117422, 117423, 117424, 117425, 117426
            #region 117848, 117849, 117850
            // The three registers here treat the first code as either unused or winter.
            EquipTypeParamInfoEx.DefineValues(args.Define(117848, 117849, 117850), "не используется либо зимний", "летний");
            #endregion // 117848, 117849, 117850
            #region 117427, 117428, 117429, 117430, 117440, 117441, 117442, 117443, 117444, 117445, 117446, 117447, 117448, 117449, 117450, 117451, 117452, 117453, 117454, 117455, 117456, 117457, 117458, 117459, 117460, 117461, 117462, 117463, 117464, 117465, 117467, 117468, 117469, 117470, 117471, 117472, 117473, 117474, 117475, 117476, 117477, 117478, 117479, 117480, 117481, 117482
            EquipTypeParamInfoEx.DefineFunc(args.Define(117427, 117428, 117429, 117430, 117440, 117441, 117442, 117443, 117444, 117445, 117446, 117447, 117448, 117449, 117450, 117451, 117452, 117453, 117454, 117455, 117456, 117457, 117458, 117459, 117460, 117461, 117462, 117463, 117464, 117465, 117467, 117468, 117469, 117470, 117471, 117472, 117473, 117474, 117475, 117476, 117477, 117478, 117479, 117480, 117481, 117482), (strValue) =>
            {
                // Codes 0..19. The registers 117842..117847 below use the same list and add codes
                // 20 and 21.
                switch (UInt16.Parse(strValue))
                {
                    case 0: return "вычисления не проведены";
                    case 1: return "вычисления отключены";
                    case 2: return "вычисления отключены, установлено договорное зимнее значение";
                    case 3: return "вычисления отключены, установлено договорное летнее значение";
                    case 4: return "вычисления отключены, установлено договорное значение";
                    case 5: return "вычисления отключены, установлено удалённое значение";
                    case 6: return "нулевое значение";
                    case 7: return "вычисления в норме";
                    case 8: return "предупреждение: значение не выше отсечки";
                    case 9: return "предупреждение: у преобразователя";
                    case 10: return "предупреждение: значение ниже ну";
                    case 11: return "предупреждение: значение выше ву";
                    case 12: return "предупреждение: установлено нм значение";
                    case 13: return "предупреждение: значение ниже нм";
                    case 14: return "предупреждение: значение выше вм";
                    case 15: return "предупреждение: ошибки измерений, установлено договорное зимнее значение";
                    case 16: return "предупреждение: ошибки измерений, установлено договорное летнее значение";
                    case 17: return "предупреждение: ошибки измерений, установлено договорное значение";
                    case 18: return "предупреждение: у исходных значений";
                    case 19: return "ошибка: у исходных значений";
                    default:
                        return strValue;
                }
            });
            #endregion // 117427, 117428, 117429, 117430, 117440, 117441, 117442, 117443, 117444, 117445, 117446, 117447, 117448, 117449, 117450, 117451, 117452, 117453, 117454, 117455, 117456, 117457, 117458, 117459, 117460, 117461, 117462, 117463, 117464, 117465, 117467, 117468, 117469, 117470, 117471, 117472, 117473, 117474, 117475, 117476, 117477, 117478, 117479, 117480, 117481, 117482
            #region 117842, 117843, 117844, 117845, 117846, 117847
            EquipTypeParamInfoEx.DefineFunc(args.Define(117842, 117843, 117844, 117845, 117846, 117847), (strValue) =>
            {
                switch (UInt16.Parse(strValue))
                {
                    case 0: return "вычисления не проведены";
                    case 1: return "вычисления отключены";
                    case 2: return "вычисления отключены, установлено договорное зимнее значение";
                    case 3: return "вычисления отключены, установлено договорное летнее значение";
                    case 4: return "вычисления отключены, установлено договорное значение";
                    case 5: return "вычисления отключены, установлено удалённое значение";
                    case 6: return "нулевое значение";
                    case 7: return "вычисления в норме";
                    case 8: return "предупреждение: значение не выше отсечки";
                    case 9: return "предупреждение: у преобразователя";
                    case 10: return "предупреждение: значение ниже ну";
                    case 11: return "предупреждение: значение выше ву";
                    case 12: return "предупреждение: установлено нм значение";
                    case 13: return "предупреждение: значение ниже нм";
                    case 14: return "предупреждение: значение выше вм";
                    case 15: return "предупреждение: ошибки измерений, установлено договорное зимнее значение";
                    case 16: return "предупреждение: ошибки измерений, установлено договорное летнее значение";
                    case 17: return "предупреждение: ошибки измерений, установлено договорное значение";
                    case 18: return "предупреждение: у исходных значений";
                    case 19: return "ошибка: у исходных значений";
                    case 20: return "ошибка: абсолютное давление ниже 0, значение недействительно";
                    case 21: return "ошибка: абсолютное давление  выше 2,5 МПа, значение недействительно";
                    default:
                        return strValue;
                }
            });
            #endregion // 117842, 117843, 117844, 117845, 117846, 117847
            #region 117466
            // Codes 0..5 name points 1..6, and code 6 marks that polling is finished.
            args.Define(117466).DefineValues(new ValueTuple<int, string>(0, "точка 1"), new ValueTuple<int, string>(1, "точка 2"), new ValueTuple<int, string>(2, "точка 3"), new ValueTuple<int, string>(3, "точка 4"), new ValueTuple<int, string>(4, "точка 5"), new ValueTuple<int, string>(5, "точка 6"), new ValueTuple<int, string>(6, "опрос точек завершён"));
            #endregion // 117466
        }

        /// <summary>
        /// Each database setting is named with its position number and label. The numbers have
        /// gaps, and one register can appear under one name only.
        /// </summary>
        protected override void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
            // КС has no position number. It reads 117484, the same register as the CrcSettings
            // setting and the КС measure parameter.
            args.Define("КС", 117484);
            // The Qтс1 formula register 117212 is shown through the bit-decoding function in
            // OnDefineEquipTypeParamInfos.
            args.Define("1: Qтс1/Qтс1.з", 117212);
            args.Define("2: Dtтс1", 117310);
            args.Define("3: Kпр.тс1", 117307);
            // Positions 4..21 use the НС accounting registers 117056..117067, four per system.
            args.Define("4: ТС1 НС1 учёт", 117056);
            args.Define("5: ТС1 НС2 учёт", 117057);
            args.Define("6: ТС1 НС3 учёт", 117058);
            args.Define("7: ТС1 НС4 учёт", 117059);
            args.Define("8: Qтс2/Qтс2.з", 117213);
            args.Define("9: Dtтс2", 117311);
            args.Define("10: Kпр.тс2", 117308);
            args.Define("11: ТС2 НС1 учёт", 117060);
            args.Define("12: ТС2 НС2 учёт", 117061);
            args.Define("13: ТС2 НС3 учёт", 117062);
            args.Define("14: ТС2 НС4 учёт", 117063);
            args.Define("15: Qтс3/Qтс3.з", 117214);
            args.Define("16: Dtтс3", 117312);
            args.Define("17: Kпр.тс3", 117309);
            args.Define("18: ТС3 НС1 учёт", 117064);
            args.Define("19: ТС3 НС2 учёт", 117065);
            args.Define("20: ТС3 НС3 учёт", 117066);
            args.Define("21: ТС3 НС4 учёт", 117067);
            // Positions 22..24 read registers formatted by the decoders for 117215, 117108 and
            // 117216.
            args.Define("22: Qтс4S", 117215);
            args.Define("23: Qтс4ут", 117108);
            args.Define("24: Mтс4ут", 117216);
            // Position 25 is absent; position numbers skip wherever no register is listed.
            args.Define("26: tхв значение", 117011);
            args.Define("27: tхв.дог", 117285);
            args.Define("28: tхв.дог.л", 117283);
            args.Define("29: tхв.дог.з", 117284);
            // ПР1..ПР6 sit at positions 30, 37, ..., 65, seven apart, and read 117818..117823,
            // shown as role plus system.
            args.Define("30: ПР1", 117818);
            args.Define("34: При Gv1>вм", 117080);
            args.Define("36: При Gv1<нм", 117081);
            args.Define("37: ПР2", 117819);
            args.Define("41: При Gv2>вм", 117082);
            args.Define("43: При Gv2<нм", 117083);
            args.Define("44: ПР3", 117820);
            args.Define("48: При Gv3>вм", 117084);
            args.Define("50: При Gv3<нм", 117085);
            args.Define("51: ПР4", 117821);
            args.Define("55: При Gv4>вм", 117086);
            args.Define("57: При Gv4<нм", 117087);
            args.Define("58: ПР5", 117822);
            args.Define("62: При Gv5>вм", 117088);
            args.Define("64: При Gv5<нм", 117089);
            args.Define("65: ПР6", 117823);
            args.Define("69: При Gv6>вм", 117090);
            args.Define("71: При Gv6<нм", 117091);
            // ПТ1..ПТ5 sit four positions apart from 72; ПТ6 appears later at position 193.
            args.Define("72: ПТ1", 117806);
            args.Define("74: t1 при ошибке", 117006);
            args.Define("75: t1.дог/t1.дог.з", 117270);
            args.Define("76: ПТ2", 117807);
            args.Define("78: t2 при ошибке", 117007);
            args.Define("79: t2.дог/t2.дог.з", 117273);
            args.Define("80: ПТ3", 117808);
            args.Define("82: t3 при ошибке", 117008);
            args.Define("83: t3.дог/t3.дог.з", 117276);
            args.Define("84: ПТ4", 117809);
            args.Define("86: t4 при ошибке", 117009);
            args.Define("87: t4.дог/t4.дог.з", 117279);
            args.Define("88: ПТ5", 117810);
            args.Define("90: t5 при ошибке", 117010);
            args.Define("91: t5.дог/t5.дог.з", 117282);
            // ПД1..ПД4 sit six positions apart from 92; ПД5 and ПД6 follow at 198 and 203.
            args.Define("92: ПД1", 117812);
            args.Define("96: P1 при ошибке", 117022);
            args.Define("97: P1.дог/P1.дог.з", 117293);
            args.Define("98: ПД2", 117813);
            args.Define("102: P2 при ошибке", 117023);
            args.Define("103: P2.дог/P2.дог.з", 117296);
            args.Define("104: ПД3", 117814);
            args.Define("108: P3 при ошибке", 117024);
            args.Define("109: P3.дог/P3.дог.з", 117299);
            args.Define("110: ПД4", 117815);
            args.Define("114: P4 при ошибке", 117025);
            args.Define("115: P4.дог/P4.дог.з", 117302);
            // 117116 uses the three season-mode texts.
            args.Define("116: Сезон лето/зима", 117116);
            args.Define("117: Летний сезон с даты", 117205);
            args.Define("118: Летний сезон по дату", 117206);
            args.Define("119: ТС1 тип", 117049);
            args.Define("120: ТС1 при ош.", 117139);
            // Season registers 117143..117146 let system 2 follow ТС1, system 3 follow ТС1 or ТС2,
            // and system 4 follow any of ТС1..ТС3.
            args.Define("121: ТС1 сезон", 117143);
            args.Define("122: Eтс1.дог/Eтс1.дог.з", 117343);
            args.Define("123: Eтс1.дог.л", 117347);
            args.Define("124: Gm.тс1.дог/Gm.тс1.дог.з", 117335);
            args.Define("125: Gm.тс1.дог.л", 117339);
            args.Define("126: ТС2 тип", 117050);
            args.Define("127: ТС2 при ош.", 117140);
            args.Define("128: ТС2 сезон", 117144);
            args.Define("129: Eтс2.дог/Eтс2.дог.з", 117344);
            args.Define("130: Eтс2.дог.л", 117348);
            args.Define("131: Gm.тс2.дог/Gm.тс2.дог.з", 117336);
            args.Define("132: Gm.тс2.дог.л", 117340);
            args.Define("133: ТС3 тип", 117051);
            args.Define("136: ТС3 при ош.", 117141);
            args.Define("137: ТС3 сезон", 117145);
            args.Define("138: Eтс3.дог/Eтс3.дог.з", 117345);
            args.Define("139: Eтс3.дог.л", 117349);
            args.Define("140: Gm.тс3.дог/Gm.тс3.дог.з", 117337);
            args.Define("141: Gm.тс3.дог.л", 117341);
            args.Define("142: ТС4 тип", 117052);
            args.Define("145: ТС4 при ош.", 117142);
            args.Define("146: ТС4 сезон", 117146);
            args.Define("147: Eтс4.дог/Eтс4.дог.з", 117346);
            args.Define("148: Eтс4.дог.л", 117350);
            args.Define("149: Gm.тс4.дог/Gm.тс4.дог.з", 117338);
            args.Define("150: Gm.тс4.дог.л", 117342);
            // The Gv positions run in blocks of four per channel, from 151 to 174.
            args.Define("151: Gv1 при ошибке", 117127);
            args.Define("152: Gv1 сезон", 117133);
            args.Define("153: Gv1.дог/Gv1.дог.з", 117323);
            args.Define("154: Gv1.дог.л", 117329);
            args.Define("155: Gv2 при ошибке", 117128);
            args.Define("156: Gv2 сезон", 117134);
            args.Define("157: Gv2.дог/Gv2.дог.з/Gv2п.дог", 117324);
            args.Define("158: Gv2.дог.л/Gv2о.дог", 117330);
            args.Define("159: Gv3 при ошибке", 117129);
            args.Define("160: Gv3 сезон", 117135);
            args.Define("161: Gv3.дог/Gv3.дог.з", 117325);
            args.Define("162: Gv3.дог.л", 117331);
            args.Define("163: Gv4 при ошибке", 117130);
            args.Define("164: Gv4 сезон", 117136);
            args.Define("165: Gv4.дог/Gv4.дог.з", 117326);
            args.Define("166: Gv4.дог.л", 117332);
            args.Define("167: Gv5 при ошибке", 117131);
            args.Define("168: Gv5 сезон", 117137);
            args.Define("169: Gv5.дог/Gv5.дог.з", 117327);
            args.Define("170: Gv5.дог.л", 117333);
            args.Define("171: Gv6 при ошибке", 117132);
            args.Define("172: Gv6 сезон", 117138);
            args.Define("173: Gv6.дог/Gv6.дог.з", 117328);
            args.Define("174: Gv6.дог.л", 117334);
            args.Define("175: t1 сезон", 117117);
            args.Define("176: t1.дог.л", 117313);
            args.Define("177: t2 сезон", 117118);
            args.Define("178: t2.дог.л", 117314);
            args.Define("179: t3 сезон", 117119);
            args.Define("180: t3.дог.л", 117315);
            args.Define("181: t4 сезон", 117120);
            args.Define("182: t4.дог.л", 117316);
            args.Define("183: t5 сезон", 117121);
            args.Define("184: t5.дог.л", 117317);
            args.Define("185: P1 сезон", 117123);
            args.Define("186: P1.дог.л", 117319);
            args.Define("187: P2 сезон", 117124);
            args.Define("188: P2.дог.л", 117320);
            args.Define("189: P3 сезон", 117125);
            args.Define("190: P3.дог.л", 117321);
            args.Define("191: P4 сезон", 117126);
            args.Define("192: P4.дог.л", 117322);
            args.Define("193: ПТ6", 117811);
            args.Define("194: t6 при ошибке", 117147);
            args.Define("195: t6.дог/t6.дог.з", 117353);
            args.Define("196: t6 сезон", 117122);
            args.Define("197: t6.дог.л", 117318);
            args.Define("198: ПД5", 117816);
            args.Define("199: P5 при ошибке", 117151);
            args.Define("200: P5.дог/P5.дог.з", 117358);
            args.Define("201: P5 сезон", 117155);
            args.Define("202: P5.дог.л", 117362);
            args.Define("203: ПД6", 117817);
            args.Define("204: P6 при ошибке", 117152);
            args.Define("205: P6.дог/P6.дог.з", 117361);
            args.Define("206: P6 сезон", 117156);
            args.Define("207: P6.дог.л", 117363);
            // 117039 is shown as "не используется" or "используется".
            args.Define("208: Gv2о использ.", 117039);
            // Positions 209..211 read 117824..117826. These show the same-as-winter text for
            // 0xFFFF and otherwise pass the value to the formatter of 252291.
            args.Define("209: Qтс1.л=", 117824);
            args.Define("210: Qтс2.л=", 117825);
            args.Define("211: Qтс3.л=", 117826);
        }
#endregion // Overriden members of EquipTypeInfoGallezaModbus
    }
}
