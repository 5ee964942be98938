/*
 * Turns the fixed byte records of this meter's archive tables into typed table fields, with one
 * hand-written layout per table id. OnDefineTable reads args.Table.ParamId, falls into one of
 * three case groups and registers fields on args in a fixed order: a Time field first, then each
 * value with its device type, byte width and record offset under key 0 of its dictionary. Plain
 * values go through args.Fields.Add, counters through DefineMakeTotal or DefineMakeDelta, and
 * status words through DefineEventPair. Most measured fields look up the inherited MeasureParams
 * with the same string they use as field name; the summary's "_итог" fields pair the plain key
 * with a suffixed name.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
   public partial class EquipTypeInfo_TVK_02 : EquipTypeInfo_TVK_Base
    {
      
        /// <summary>
        /// Fills the field layout of one archive table of this meter, chosen by args.Table.ParamId.
        /// Each entry is read from the record at the byte offset in its RealDeviceDataType
        /// dictionary (key 0), with the byte count given beside the type. A ParamId that matches no
        /// case adds no fields at all, because the switch has no default.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The ParamId picks the layout. The hourly, daily and summary cases below differ in
            // counter widths and offsets, so a new table id must go under the case whose byte
            // layout it really has.
            int Param = args.Table.ParamId;
            // Fall-through groups the seven ids into three layouts: 233580..233582, 233583..233584
            // and 233585..233586. Every id in a group gets the same fields in the same order, and
            // each group repeats its own Time field and its own break. The groups share no helper,
            // so an offset corrected in one group stays unchanged in the others; the hourly field
            // list is written out twice, once here and once in the summary group.
            switch (Param)
            {             
                //Часовой
                case 233580:
                // 233580 to 233582 share one hourly layout. In it the time counters are 2-byte
                // UInt16 and temperatures, pressures and status flags are present.
                case 233581:
                // Layout map for this case: floats at 4..48, Int16 temperatures at 52..62, UInt16
                // pressures at 64..76, UInt16 times at 78..108, status at 110..120, a gap at
                // 121..129, connection 1 at 130..183, a gap at 184..191, and connection 2 at
                // 192..245.
                case 233582:
                    //Дата-Время
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    //Расход теплоносителя
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], 
                        "V1", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double, 
                        new RealDeviceDataType(typeof(float), 4,new Dictionary<int, int>() { { 0, 4 } })));
                    // Volumes V1..V6 are consecutive 4-byte floats. Each offset is the previous
                    // one plus 4 (4, 8 ... 24), so changing one size shifts every later offset.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"],
                        "V2", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 8 } })));
                    // V3 covers bytes 12..15, after V1 at 4..7 and V2 at 8..11. Every offset in
                    // this method is a literal, not a sum of earlier widths, so inserting or
                    // widening a field never moves the ones after it; each later offset has to be
                    // edited by hand.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], 
                        "V3",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 12 } })));
                    // V4 covers 16..19. Volumes carry no ConvertInfo, so the float read from the
                    // record is passed on without the divide-by-100 step that the temperatures
                    // further down apply.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], 
                        "V4",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 16 } })));
                    // V5 covers 20..23. For the volumes the offset is 4 times the index in the
                    // name: V1 is 4 × 1 = 4 and V5 is 4 × 5 = 20. The daily and summary groups
                    // keep the same rule for V1..V6.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], 
                        "V5",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 20 } })));
                    // V6 covers 24..27 and closes the volume block, 6 × 4 = 24 bytes from 4 to 27.
                    // The mass block starts on the very next byte, 28.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V6"], 
                        "V6",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 24 } })));


                    //Масса
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], 
                        "M1",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 28 } })));
                    // M2 covers 32..35. Masses follow offset = 24 + 4 × index, so M1 is 24 + 4 =
                    // 28 and M2 is 24 + 8 = 32. The unit changes from MeterCubic to Ton but the
                    // width stays 4 bytes.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], 
                        "M2",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 32 } })));
                    // M3 covers 36..39. There are five masses against six volumes, so the mass
                    // block is 5 × 4 = 20 bytes, 28..47.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], 
                        "M3",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 36 } })));
                    // M4 covers 40..43. From V1 to Q3 there are 6 volumes, 5 masses and 1 power,
                    // 12 floats in all, filling 12 × 4 = 48 bytes from 4 to 51 with no gap between
                    // them.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], 
                        "M4",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 40 } })));
                    // M5 covers 44..47, the last mass by 24 + 4 × 5 = 44. Q3 follows at 48, so a
                    // field placed between them needs Q3 and every later literal offset moved by
                    // its width.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M5"], 
                        "M5",
                        MeasureUnitTypeEnum.Ton,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 44 } })));

                    //Тепловая мощность
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"],
                        "Q3",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 48 } })));

                    //Температура в подаче/обратного трубопровода 1 контура теплоснабжения, гвс, хв            
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"],
                        "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide,100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 52 } })));

                    // Temperatures are signed Int16 in hundredths of a degree and are divided by
                    // 100. A raw 6523 gives 65.23 °C and a raw -150 gives -1.5 °C. Because the
                    // type is signed, values below zero survive.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"],
                        "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 54 } })));

                    // t3 reads 56..57. Temperatures bypass DefineMakeTotal and DefineEventPair and
                    // are registered with args.Fields.Add, carrying only their unit, their
                    // divide-by-100 ConvertInfo and the device type.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"],
                        "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 56 } })));

                    // t4 reads 58..59. Each temperature builds its own ConvertInfo with Divide and
                    // 100.0. A raw 2500 yields 25.00 °C, and the Int16 limits -32768 and 32767
                    // bound the result to -327.68..327.67 °C.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"],
                        "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 58 } })));

                    // t5 reads 60..61. The six temperatures t1..t5 and tхв take 6 × 2 = 12 bytes,
                    // exactly the 52..63 span between the end of Q3 at 51 and P1 at 64.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t5"],
                        "t5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 60 } })));

                    // tхв ends the temperature block at 62..63. The pressures start right after it
                    // at 64.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"],
                        "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 62 } })));

                    //Давление в подачи/обратного трубопровода 1 контура теплоснабжения, гвс, хв 
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 64 } })));

                    // Pressures are unsigned 2-byte values with no ConvertInfo. The raw integer
                    // goes to the MPa field without scaling, and a negative reading cannot be
                    // represented.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 66 } })));

                    // P3 reads 68..69. Pressures follow offset = 62 + 2 × index: P1 is 62 + 2 = 64
                    // and P3 is 62 + 6 = 68. With a UInt16 device type the stored value stays
                    // within 0..65535.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 68 } })));

                    // P4 reads 70..71. Pressures use the TableFieldInfo form with name, unit,
                    // field type and device type and pass no ConvertInfo, unlike the temperature
                    // form above them.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 70 } })));

                    // P5 reads 72..73 by 62 + 2 × 5 = 72. Pressures are plain fields added with
                    // args.Fields.Add, like the temperatures, and are neither totals nor event
                    // pairs.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 72 } })));

                    // P6 reads 74..75, the last numbered pressure at 62 + 2 × 6 = 74. The seven
                    // pressures including Pхв take 7 × 2 = 14 bytes, 64..77.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 74 } })));

                    // Pхв at 76..77 is the last pressure. The UInt16 time counters follow at 78.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 76 } })));

                    //Время прибора 1 контура
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твкл"],
                        "Твкл",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 78 } })));
                    // In the hourly layout the operating times are UInt16, so one record can hold
                    // at most 65535 s. The daily layout widens the same counters to UInt32.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твыкл"],
                        "Твыкл",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 80 } })));

                    //Время приборов системы хв
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс1",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 82 } })));

                    // These time fields have no MeasureParams entry and use the name-only
                    // constructor, so they carry only a name, a unit and a device type.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс2",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 84 } })));

                    // Тхвс3 reads 86..87. The Тхвс counters follow offset = 80 + 2 × index in this
                    // group, so Тхвс1 is 82 and Тхвс6 is 92; the daily group places the same names
                    // by a different rule.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс3",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 86 } })));

                    // Тхвс4 reads 88..89. The daily group puts Тхвс4 at 72 as a UInt32, bytes that
                    // this layout gives to P5 and P6, so an offset copied between the groups lands
                    // on other fields.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс4",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 88 } })));

                    // Тхвс5 reads 90..91. The 65535 s ceiling of a UInt16 counter equals 18 h 12
                    // min 15 s, so a longer period cannot appear in one field of this layout.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс5",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 90 } })));

                    // Тхвс6 reads 92..93 and is the last Тхвс counter. Тсоб1 starts at 94 right
                    // after it, so the time counters form one unbroken run of 2-byte slots.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс6",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 92 } })));

                    // Тсоб counters follow offset = 92 + 2 × index, so Тсоб1 is 94 and Тсоб8 is
                    // 108. With Твкл, Твыкл and the six Тхвс counters they make 16 UInt16 times,
                    // 16 × 2 = 32 bytes from 78 to 109.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб1",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 94 } })));

                    // Тсоб2 reads 96..97. Like every Тхвс and Тсоб field it is built without a
                    // MeasureParams entry, so renaming it only changes the string passed here; no
                    // lookup key has to match it.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб2",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 96 } })));

                    // Тсоб3 reads 98..99 here. The daily group reads Тсоб3 from 92..95, bytes that
                    // this layout gives to Тхвс6 and Тсоб1.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб3",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 98 } })));

                    // Тсоб4 reads 100..101 here and 96..99 in the daily group, where the same
                    // bytes in this layout hold Тсоб2 and Тсоб3.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб4",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 100 } })));

                    // Тсоб5 reads 102..103. Its daily counterpart starts at 100, two bytes earlier
                    // and twice as wide.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб5",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 102 } })));

                    // Тсоб6 reads 104..105. The daily group also starts Тсоб6 at 104 but reads
                    // four bytes there, so only the start offset is shared between the two
                    // layouts.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб6",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 104 } })));

                    // Тсоб7 reads 106..107 here and 108..111 in the daily group.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб7",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 106 } })));

                    // Тсоб8 reads 108..109, the last time slot by 92 + 2 × 8 = 108. The status
                    // bytes begin at 110 directly after it.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб8",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 108 } })));

                    //Cостояния
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан1"],
                        "НС_Кан1",
                        TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 110 } })));
                    // Channel statuses are single bytes at consecutive offsets 110..115. Each is
                    // defined as an event pair rather than a total.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан2"],
                        "НС_Кан2",
                        TableFieldDataType.Byte,
                         new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 111 } })));
                    // НС_Кан3 reads byte 112. Channel statuses follow offset = 109 + index, so
                    // НС_Кан1 is 110 and НС_Кан6 is 115, one byte each with no padding.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан3"],
                        "НС_Кан3",
                        TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 112 } })));
                    // НС_Кан4 reads byte 113. Both the field type and the device type are Byte, so
                    // the raw value 0..255 keeps its own width instead of being widened to Double
                    // like the measured values.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан4"],
                        "НС_Кан4",
                        TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 113 } })));
                    // НС_Кан5 reads byte 114. Event pairs take no unit argument; their
                    // TableFieldInfo carries only the MeasureParams entry, the name, the field
                    // type and the device type.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан5"],
                        "НС_Кан5",
                        TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 114 } })));
                    // НС_Кан6 reads byte 115, the last one-byte status. The six channel bytes fill
                    // 110..115, so the two-byte НС_апп starts right after them at 116.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан6"],
                        "НС_Кан6",
                        TableFieldDataType.Byte,
                         new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 115 } })));

                    //Состояния фатальные
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"],
                        "НС_апп",
                        TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 116 } })));

                    // НС_апп and НС_общ are 2-byte UInt16 flags at 116 and 118. Their event pairs
                    // keep the UInt16 field type, so the byte-wide channel layout above must not
                    // be copied onto them.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_общ"],
                        "НС_общ",
                        TableFieldDataType.UInt16,
                         new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 118 } })));

                    // НС_соб is added as a plain byte field, not an event pair, so no event
                    // handling is set up for it. It is the last status byte, at 120. Connection 1
                    // begins at 130, leaving bytes 121..129 unread.
                    args.Fields.Add(new TableFieldInfo("НС_соб", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 120 } })));


                    //Подключение 1

                    //Тепловая мощность
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс1"],
                        "Q_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4,new Dictionary<int, int>() { { 0, 130 } })));

                    //Тепловая мощность потребления тепла
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс1"],
                        "Qо_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4,new Dictionary<int, int>() { { 0, 134 } })));

                    //Тепловая мощность потребления гвс
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс1"],
                        "Qгвс_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 138 } })));

                    //Тепловая мощность потребления из сети
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс1"],
                       "Qиз_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 142 } })));

                    //Тепловая мощность потребления из подпитки системы
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс1"],
                      "Qэп_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 146 } })));

                    //Тепловая мощность потребления непосредственным путем
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс1"],
                        "Qф_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 150 } })));

                    //Тепловая мощность разность расходов
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс1"],
                        "Qdt_Тс1",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 154 } })));

                    //Тепловая мощность измерительной схеме
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1", 
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 158 } })));


                    //Тепловая мощность при минимальном расходе
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 162 } })));

                    //Время 
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 166 } })));

                    // Connection 1 times are UInt16 at 166..180, spaced 2 bytes apart. They follow
                    // the last float Qmin_Тс1 at 162..165.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 168 } })));

                    // Tраб_Тс1 reads 170..171. Connection 1 times follow 164 + 2 × k for the k-th
                    // name in the order Tсчет, Tост, Tраб, Tэп, Tф, Tdt, Tmax, Tmin, so Tсчет is
                    // 166, Tраб is 170 and Tmin is 180.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 170 } })));

                    // Tэп_Тс1 reads 172..173, k = 4 in that order. It and the power Qэп_Тс1 at 146
                    // are separate fields with separate MeasureParams keys.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 172 } })));

                    // Tф_Тс1 reads 174..175, k = 5. All connection 1 times are totals with unit
                    // Second and a UInt16 device type, so each holds at most 65535.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 174 } })));

                    // Tdt_Тс1 reads 176..177, k = 6. Nine powers and eight times make up
                    // connection 1 before its status word: 9 × 4 + 8 × 2 = 52 bytes from 130 to
                    // 181.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,  
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 176 } })));

                    // Tmax_Тс1 reads 178..179, k = 7. With НС_Тс1 at 182..183 the connection 1
                    // block totals 52 + 2 = 54 bytes, 130..183.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 178 } })));

                    // Tmin_Тс1 reads 180..181, k = 8, the last connection 1 time before its status
                    // word.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 180 } })));

                    // НС_Тс1 at 182..183 closes connection 1. Connection 2 starts at 192, so bytes
                    // 184..191 are skipped.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс1"],
                        "НС_Тс1",
                        TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 182 } })));

                    //Подключение 2

                    //Тепловая мощность
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс2"],
                        "Q_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 192 } })));

                    //Тепловая мощность потребления тепла
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс2"],
                        "Qо_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4,new Dictionary<int, int>() { { 0, 196 } })));

                    //Тепловая мощность потребления гвс
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс2"],
                        "Qгвс_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 200 } })));

                    //Тепловая мощность потребления из сети
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс2"],
                       "Qиз_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 204 } })));

                    //Тепловая мощность потребления из подпитки системы
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс2"],
                      "Qэп_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 208 } })));

                    //Тепловая мощность потребления непосредственным путем
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс2"],
                        "Qф_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 212 } })));

                    //Тепловая мощность разность расходов
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс2"],
                        "Qdt_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 216 } })));

                    //Тепловая мощность измерительной схеме
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс2"], "Qmax_Тс2",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 220 } })));


                    //Тепловая мощность при минимальном расходе
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс2"], "Qmin_Тс2",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 224 } })));

                    //Время 
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс2"], "Tсчет_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 228 } })));

                    // Connection 2 repeats connection 1 at a fixed shift of 62 bytes, the 54-byte
                    // block plus the 8-byte gap 184..191. Tост_Тс1 at 168 thus becomes Tост_Тс2 at
                    // 168 + 62 = 230, and Q_Тс1 at 130 becomes Q_Тс2 at 192.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс2"], "Tост_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 230 } })));

                    // Tраб_Тс2 reads 232..233, Tраб_Тс1's 170 plus the 62-byte shift. Keys and
                    // names differ from connection 1 only in the _Тс2 suffix, so each needs its
                    // own MeasureParams entry.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс2"], "Tраб_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 232 } })));

                    // Tэп_Тс2 reads 234..235, from 172 + 62.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс2"], "Tэп_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 234 } })));

                    // Tф_Тс2 reads 236..237, from 174 + 62.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс2"], "Tф_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 236 } })));

                    // Tdt_Тс2 reads 238..239, from 176 + 62.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс2"], "Tdt_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 238 } })));

                    // Tmax_Тс2 reads 240..241, from 178 + 62.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс2"], "Tmax_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 240 } })));

                    // Tmin_Тс2 reads 242..243, from 180 + 62, the last time of connection 2.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс2"], "Tmin_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 242 } })));

                    // НС_Тс2 reads 244..245, from 182 + 62, and like НС_Тс1 it is an event pair
                    // with field type UInt16.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс2"],
                        "НС_Тс2",
                        TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 244 } })));

                    // Ends the hourly layout. The last byte read is 245, the high byte of НС_Тс2.
                    break;

                //Cуточный
                case 233583:
                // 233583 and 233584 share the daily layout. Here the counters are turned into
                // per-period differences with DefineMakeDelta, and temperatures, pressures and
                // status flags are absent.
                case 233584:
                    //Дата-Время
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    //Расход теплоносителя
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], 
                        "V1", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 4 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // The second argument of DefineMakeDelta is the integrator maximum. Float
                    // quantities always pass ZeroValue_1_000_000_000 and UInt32 counters always
                    // pass ZeroValue_UInt32, so a field whose type changes needs the matching
                    // limit too.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"],
                        "V2", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 8 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V3 reads 12..15 as in the hourly group. The floats V1..Q3 keep the hourly
                    // offsets 4..51 here; what changes is the call, DefineMakeDelta with an
                    // integrator maximum instead of DefineMakeTotal.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], 
                        "V3", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 12 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V4 reads 16..19. DefineMakeDelta takes the whole TableFieldInfo as its first
                    // argument, so the parenthesis after the RealDeviceDataType closes the
                    // TableFieldInfo and the integrator maximum stands as a separate second
                    // argument.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], 
                        "V4", 
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 16 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V5 reads 20..23, again 4 × 5. Volumes keep the unit MeterCubic and the field
                    // type Double in this group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"],
                        "V5",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 20 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V6 reads 24..27. The masses continue at 28, exactly as in the hourly group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V6"],
                        "V6",
                        MeasureUnitTypeEnum.MeterCubic, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 24 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    
                    //Масса теплоносителя
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"],
                        "M1",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double, 
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 28 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M2 reads 32..35 by 24 + 4 × 2. The masses use the same MeasureParams keys
                    // and names M1..M5 as the hourly group; only the registration call differs.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"],
                        "M2",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 32 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M3 reads 36..39, so a daily M3 and an hourly M3 come from the same record
                    // position even though they belong to different tables.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"],
                        "M3",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 36 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M4 reads 40..43 with unit Ton and the float integrator maximum.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"],
                        "M4",
                        MeasureUnitTypeEnum.Ton,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 40 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M5 reads 44..47. Q3 follows at 48..51, and from 52 onward this group's
                    // offsets no longer match the hourly group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"],
                        "M5",
                        MeasureUnitTypeEnum.Ton, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 44 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q3"],
                        "Q3",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 48 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

		    //Время
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твкл"],
                        "Твкл",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 52 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Daily times are 4-byte UInt32. They start at 52, straight after Q3 at
                    // 48..51, and sit where the hourly layout keeps its temperatures. Offsets from
                    // the hourly case must not be reused here.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твыкл"],
                        "Твыкл",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 56 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // The fourteen hot-water and event time counters run at 60..112 in steps of 4.
                    // Тсоб8 ends at 115.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс1",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 60 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс2 reads 64..67. Daily Тхвс counters follow 56 + 4 × index: Тхвс1 is 56 +
                    // 4 = 60 and Тхвс6 is 56 + 24 = 80.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс2",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 64 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс3 reads 68..71, the four bytes the hourly group reads as P3 and P4.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс3",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 68 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс4 reads 72..75, where the hourly group reads P5 and P6.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс4",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 72 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс5 reads 76..79, where the hourly group reads Pхв and Твкл.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс5",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 76 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс6 reads 80..83 by 56 + 4 × 6 = 80, the last Тхвс counter in this group.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс6",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 80 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // The hourly-style gap is absent in the daily layout. Тсоб1 follows Тхвс6
                    // directly at 84.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб1",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 84 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб2 reads 88..91. Daily Тсоб counters follow 80 + 4 × index: Тсоб1 is 84
                    // and Тсоб8 is 80 + 32 = 112.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб2",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 88 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб3 reads 92..95, by 80 + 4 × 3.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб3",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 92 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб4 reads 96..99, by 80 + 4 × 4.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб4",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 96 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб5 reads 100..103, by 80 + 4 × 5.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб5",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 100 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб6 reads 104..107, by 80 + 4 × 6.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб6",
                        MeasureUnitTypeEnum.Second,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 104 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб7 reads 108..111, by 80 + 4 × 7.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб7",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 108 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб8 reads 112..115. Each UInt32 counter holds up to 4294967295 s, about
                    // 136 years, against 65535 s for the hourly UInt16 form of the same name.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб8",
                        MeasureUnitTypeEnum.Second, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 112 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    //Подключение 1

                    //Тепловая мощность
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс1"],
                        "Q_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 118 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления тепла
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс1"],
                        "Qо_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 122 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления гвс
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], 
                        "Qгвс_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 126 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления из сети
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс1"], 
                        "Qиз_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 130 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления из подпитки системы
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс1"], 
                        "Qэп_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 134 } })), 
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления непосредственным путем
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс1"], 
                        "Qф_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 138 } })), 
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность разность расходов
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс1"], 
                        "Qdt_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, 
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 142 } })), 
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность измерительной схеме
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 146 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);


                    //Тепловая мощность при минимальном расходе
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 150 } })), 
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Время 
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 154 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Connection 1 floats sit at 118..150 and its UInt32 times at 154..182. Q_Тс1
                    // starts at 118, leaving bytes 116..117 unread after Тсоб8.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 158 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tраб_Тс1 reads 162..165. Daily connection 1 times follow 150 + 4 × k in the
                    // order Tсчет, Tост, Tраб, Tэп, Tф, Tdt, Tmax, Tmin, so Tсчет is 154 and Tраб,
                    // k = 3, is 162.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 162 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tэп_Тс1 reads 166..169, k = 4.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 166 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tф_Тс1 reads 170..173, k = 5.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 170 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tdt_Тс1 reads 174..177, k = 6.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 174 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tmax_Тс1 reads 178..181, k = 7.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 178 } })), 
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tmin_Тс1 reads 182..185, k = 8. The daily connection 1 block is 9 × 4 + 8 ×
                    // 4 = 68 bytes, 118..185, and connection 2 starts on the next byte, 186, with
                    // no status word or gap between them.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 182 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    //Подключение 2

                    //Тепловая мощность
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс2"],
                        "Q_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 186 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления тепла
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс2"],
                        "Qо_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 190 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления гвс
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс2"],
                        "Qгвс_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 194 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления из сети
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс2"],
                        "Qиз_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 198 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления из подпитки системы
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс2"],
                      "Qэп_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 202 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность потребления непосредственным путем
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс2"],
                        "Qф_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 206 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность разность расходов
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс2"],
                        "Qdt_Тс2",
                        MeasureUnitTypeEnum.MegaWatt,
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 210 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Тепловая мощность измерительной схеме
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс2"], "Qmax_Тс2",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 214 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);


                    //Тепловая мощность при минимальном расходе
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс2"], "Qmin_Тс2",
                        MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 218 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    //Время 
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс2"], "Tсчет_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 222 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Daily connection 2 repeats connection 1 at a shift of 68 bytes, the block
                    // size with no gap: Tост_Тс1 at 158 becomes 158 + 68 = 226 here, and Q_Тс1 at
                    // 118 becomes Q_Тс2 at 186.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс2"], "Tост_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 226 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tраб_Тс2 reads 230..233, from 162 + 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс2"], "Tраб_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 230 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tэп_Тс2 reads 234..237, from 166 + 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс2"], "Tэп_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 234 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tф_Тс2 reads 238..241, from 170 + 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс2"], "Tф_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 238 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tdt_Тс2 reads 242..245, from 174 + 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс2"], "Tdt_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 242 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tmax_Тс2 reads 246..249, from 178 + 68.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс2"], "Tmax_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 246 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Tmin_Тс2 reads 250..253, from 182 + 68. This group registers no event pair
                    // and no plain field besides Time; every value is a delta.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс2"], "Tmin_Тс2",
                        MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 250 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Ends the daily layout. Connection 2 times run to Tmin_Тс2 at 250..253, which
                    // is the last byte read.
                    break;

                // 233585 and 233586 are the summary tables. They first define the hourly-layout
                // fields as totals, then read a second set of fields from the same record as
                // daily-style deltas.
                case 233585:
                // Both ids share this definition, so a change here affects both tables.
                case 233586:
                    //Дата-Время
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    //Расход теплоносителя
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 4 } })));
                    // The totals in this case use exactly the hourly offsets and types from the
                    // case above. The two lists must be kept in step.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 8 } })));
                    // V3 reads 12..15. Here each total is written on one line, but the fields,
                    // offsets and types match the hourly group one for one.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V3"], "V3", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 12 } })));
                    // V4 is read twice in this group: as this total and later as V4_итог, a delta
                    // over the same bytes 16..19.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V4"], "V4", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 16 } })));
                    // V5 reads 20..23, the bytes V5_итог reads again further down.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V5"], "V5", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 20 } })));
                    // V6 reads 24..27 and is paired with V6_итог over the same four bytes.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V6"], "V6", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 24 } })));

                    //Масса
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 28 } })));
                    // M2 reads 32..35, the same offset M2_итог uses.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 32 } })));
                    // M3 reads 36..39, the same offset M3_итог uses.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 36 } })));
                    // M4 reads 40..43, the same offset M4_итог uses.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 40 } })));
                    // M5 reads 44..47, the same offset M5_итог uses.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M5"], "M5", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 44 } })));

                    //Тепловая мощность
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 48 } })));

                    //Температура в подаче/обратного трубопровода 1 контура теплоснабжения, гвс, хв
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 52 } })));
                    // t2 reads 54..55. These bytes also lie inside the four that Твкл_итог reads
                    // at 52..55, together with t1 at 52..53.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 54 } })));
                    // t3 reads 56..57, the first two of the four bytes Твыкл_итог reads at 56..59.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 56 } })));
                    // t4 reads 58..59, the last two bytes of Твыкл_итог.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 58 } })));
                    // t5 reads 60..61, inside the four bytes Тхвс1_итог reads at 60..63.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t5"], "t5", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 60 } })));
                    // tхв reads 62..63, the remaining half of Тхвс1_итог's 60..63.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tхв"], "tхв", MeasureUnitTypeEnum.Celsius, new ConvertInfo(ConvertTypeEnum.Divide, 100.0),
                        TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(Int16), 2, new Dictionary<int, int>() { { 0, 62 } })));

                    //Давление в подачи/обратного трубопровода 1 контура теплоснабжения, гвс, хв
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 64 } })));
                    // P2 reads 66..67; with P1 at 64..65 it fills the four bytes Тхвс2_итог reads
                    // at 64..67.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 66 } })));
                    // P3 reads 68..69, the first half of Тхвс3_итог at 68..71.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P3"], "P3", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 68 } })));
                    // P4 reads 70..71, the second half of Тхвс3_итог.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P4"], "P4", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 70 } })));
                    // P5 reads 72..73, the first half of Тхвс4_итог at 72..75.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P5"], "P5", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 72 } })));
                    // P6 reads 74..75, the second half of Тхвс4_итог.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P6"], "P6", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 74 } })));
                    // Pхв reads 76..77; with the Твкл total at 78..79 it covers the bytes
                    // Тхвс5_итог reads at 76..79.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Pхв"], "Pхв", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 76 } })));

                    //Время прибора 1 контура
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твкл"], "Твкл", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 78 } })));
                    // Твыкл reads 80..81; with Тхвс1 at 82..83 it covers Тхвс6_итог at 80..83.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 80 } })));

                    //Время приборов системы хв
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 82 } })));
                    // Тхвс2 reads 84..85; with Тхвс3 at 86..87 it covers Тсоб1_итог at 84..87.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 84 } })));
                    // Тхвс3 reads 86..87, the second half of Тсоб1_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 86 } })));
                    // Тхвс4 reads 88..89; with Тхвс5 it covers Тсоб2_итог at 88..91.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 88 } })));
                    // Тхвс5 reads 90..91, the second half of Тсоб2_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 90 } })));
                    // Тхвс6 reads 92..93; with Тсоб1 it covers Тсоб3_итог at 92..95.
                    args.DefineMakeTotal(new TableFieldInfo("Тхвс6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 92 } })));
                    // Тсоб1 reads 94..95, the second half of Тсоб3_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 94 } })));
                    // Тсоб2 reads 96..97; with Тсоб3 it covers Тсоб4_итог at 96..99.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 96 } })));
                    // Тсоб3 reads 98..99, the second half of Тсоб4_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб3", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 98 } })));
                    // Тсоб4 reads 100..101; with Тсоб5 it covers Тсоб5_итог at 100..103.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб4", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 100 } })));
                    // Тсоб5 reads 102..103, the second half of Тсоб5_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб5", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 102 } })));
                    // Тсоб6 reads 104..105 and Тсоб6_итог reads 104..107, so the two share a name
                    // stem and a start offset but not a width.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб6", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 104 } })));
                    // Тсоб7 reads 106..107, the second half of Тсоб6_итог.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб7", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 106 } })));
                    // Тсоб8 reads 108..109; with НС_Кан1 at 110 and НС_Кан2 at 111 it covers
                    // Тсоб7_итог at 108..111.
                    args.DefineMakeTotal(new TableFieldInfo("Тсоб8", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 108 } })));

                    //Cостояния
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан1"], "НС_Кан1", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 110 } })));
                    // НС_Кан2 reads byte 111, the last byte of Тсоб7_итог.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан2"], "НС_Кан2", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 111 } })));
                    // НС_Кан3 reads byte 112; НС_Кан3..НС_Кан6 together cover Тсоб8_итог at
                    // 112..115.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан3"], "НС_Кан3", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 112 } })));
                    // НС_Кан4 reads byte 113, inside Тсоб8_итог.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан4"], "НС_Кан4", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 113 } })));
                    // НС_Кан5 reads byte 114, inside Тсоб8_итог.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан5"], "НС_Кан5", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 114 } })));
                    // НС_Кан6 reads byte 115, the last byte of Тсоб8_итог.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Кан6"], "НС_Кан6", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 115 } })));

                    //Состояния фатальные
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_апп"], "НС_апп", TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 116 } })));
                    // НС_общ reads 118..119, the first two bytes of Q_Тс1_итог at 118..121. НС_апп
                    // at 116..117 lies in the two bytes the daily offsets leave unread.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_общ"], "НС_общ", TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 118 } })));

                    // The layout matches the hourly НС_соб: a plain byte at 120 that is not an
                    // event pair.
                    args.Fields.Add(new TableFieldInfo("НС_соб", TableFieldDataType.Byte,
                        new RealDeviceDataType(typeof(Byte), 1, new Dictionary<int, int>() { { 0, 120 } })));

                    //Подключение 1
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 130 } })));
                    // Qо_Тс1 reads 134..137, the same four bytes as Qэп_Тс1_итог. Likewise Q_Тс1
                    // at 130 shares its bytes with Qиз_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 134 } })));
                    // Qгвс_Тс1 reads 138..141, the same bytes as Qф_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 138 } })));
                    // Qиз_Тс1 reads 142..145, the same bytes as Qdt_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 142 } })));
                    // Qэп_Тс1 reads 146..149, the same bytes as Qmax_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 146 } })));
                    // Qф_Тс1 reads 150..153, the same bytes as Qmin_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 150 } })));
                    // Qdt_Тс1 reads 154..157 as a float, the same bytes Tсчет_Тс1_итог reads as a
                    // UInt32.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 154 } })));
                    // Qmax_Тс1 reads 158..161 as a float, the bytes Tост_Тс1_итог reads as a
                    // UInt32.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 158 } })));
                    // Qmin_Тс1 reads 162..165 as a float, the bytes Tраб_Тс1_итог reads as a
                    // UInt32.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 162 } })));

                    // The summary totals keep 2-byte UInt16 times at 166..180, like the hourly
                    // layout.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 166 } })));
                    // Tост_Тс1 reads 168..169; with Tсчет_Тс1 at 166..167 it covers Tэп_Тс1_итог
                    // at 166..169.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 168 } })));
                    // Tраб_Тс1 reads 170..171; with Tэп_Тс1 it covers Tф_Тс1_итог at 170..173.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 170 } })));
                    // Tэп_Тс1 reads 172..173, the second half of Tф_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 172 } })));
                    // Tф_Тс1 reads 174..175; with Tdt_Тс1 it covers Tdt_Тс1_итог at 174..177.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 174 } })));
                    // Tdt_Тс1 reads 176..177, the second half of Tdt_Тс1_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 176 } })));
                    // Tmax_Тс1 reads 178..179; with Tmin_Тс1 it covers Tmax_Тс1_итог at 178..181.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 178 } })));
                    // Tmin_Тс1 reads 180..181, the second half of Tmax_Тс1_итог. Tmin_Тс1_итог at
                    // 182..185 spans НС_Тс1 and two bytes of the gap after it.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 180 } })));

                    // The НС_Тс1 event pair reads the UInt16 at 182, as in the hourly case.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс1"], "НС_Тс1", TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 182 } })));

                    //Подключение 2
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q_Тс2"], "Q_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 192 } })));
                    // Qо_Тс2 reads 196..199, straddling Qгвс_Тс2_итог at 194..197 and Qиз_Тс2_итог
                    // at 198..201, because connection 2 totals start at 192 while the deltas start
                    // at 186.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qо_Тс2"], "Qо_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 196 } })));
                    // Qгвс_Тс2 reads 200..203, across Qиз_Тс2_итог at 198..201 and Qэп_Тс2_итог at
                    // 202..205.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qгвс_Тс2"], "Qгвс_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 200 } })));
                    // Qиз_Тс2 reads 204..207, across Qэп_Тс2_итог and Qф_Тс2_итог at 206..209.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qиз_Тс2"], "Qиз_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 204 } })));
                    // Qэп_Тс2 reads 208..211, across Qф_Тс2_итог and Qdt_Тс2_итог at 210..213.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qэп_Тс2"], "Qэп_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 208 } })));
                    // Qф_Тс2 reads 212..215, across Qdt_Тс2_итог and Qmax_Тс2_итог at 214..217.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qф_Тс2"], "Qф_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 212 } })));
                    // Qdt_Тс2 reads 216..219, across Qmax_Тс2_итог and Qmin_Тс2_итог at 218..221.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qdt_Тс2"], "Qdt_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 216 } })));
                    // Qmax_Тс2 reads 220..223, across Qmin_Тс2_итог and Tсчет_Тс2_итог at
                    // 222..225.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmax_Тс2"], "Qmax_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 220 } })));
                    // Qmin_Тс2 reads 224..227, across Tсчет_Тс2_итог and Tост_Тс2_итог at
                    // 226..229.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Qmin_Тс2"], "Qmin_Тс2", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 224 } })));

                    // Connection 2 totals keep the hourly UInt16 times at 228..242, by 226 + 2 × k
                    // in the order Tсчет, Tост, Tраб, Tэп, Tф, Tdt, Tmax, Tmin. Tсчет_Тс2 at
                    // 228..229 is the second half of Tост_Тс2_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tсчет_Тс2"], "Tсчет_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 228 } })));
                    // Tост_Тс2 reads 230..231; with Tраб_Тс2 it covers Tраб_Тс2_итог at 230..233.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tост_Тс2"], "Tост_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 230 } })));
                    // Tраб_Тс2 reads 232..233, the second half of Tраб_Тс2_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб_Тс2"], "Tраб_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 232 } })));
                    // Tэп_Тс2 reads 234..235; with Tф_Тс2 it covers Tэп_Тс2_итог at 234..237.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tэп_Тс2"], "Tэп_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 234 } })));
                    // Tф_Тс2 reads 236..237, the second half of Tэп_Тс2_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tф_Тс2"], "Tф_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 236 } })));
                    // Tdt_Тс2 reads 238..239; with Tmax_Тс2 it covers Tф_Тс2_итог at 238..241.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdt_Тс2"], "Tdt_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 238 } })));
                    // Tmax_Тс2 reads 240..241, the second half of Tф_Тс2_итог.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax_Тс2"], "Tmax_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 240 } })));
                    // Tmin_Тс2 reads 242..243; with НС_Тс2 at 244..245 it covers Tdt_Тс2_итог at
                    // 242..245.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin_Тс2"], "Tmin_Тс2", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 242 } })));

                    // НС_Тс2 at 244 is the last hourly-style field. The "_итог" deltas after it go
                    // back to offset 4 and read the record again.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["НС_Тс2"], "НС_Тс2", TableFieldDataType.UInt16,
                        new RealDeviceDataType(typeof(UInt16), 2, new Dictionary<int, int>() { { 0, 244 } })));

                    //Итоговые значения
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 4 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Each "_итог" field reuses the MeasureParams entry of the matching total
                    // above. The suffix on the field name is the only thing that tells the pair
                    // apart in the table.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 8 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V3_итог reads 12..15, the same bytes as the V3 total, and is passed to
                    // DefineMakeDelta with the float integrator maximum.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V3"], "V3_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 12 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V4_итог reads 16..19, the same bytes as the V4 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V4"], "V4_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 16 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V5_итог reads 20..23, the same bytes as the V5 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V5"], "V5_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 20 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // V6_итог reads 24..27, the last volume, the same bytes as the V6 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V6"], "V6_итог", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 24 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    // These mass deltas read the same floats at 28..44 as the M totals and apply
                    // the 1_000_000_000 integrator limit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 28 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M2_итог reads 32..35 under the MeasureParams key M2 and the unit Ton.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 32 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M3_итог reads 36..39, the same bytes as the M3 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 36 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M4_итог reads 40..43, the same bytes as the M4 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 40 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // M5_итог reads 44..47, the same bytes as the M5 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M5"], "M5_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 44 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    // Q3_итог reads the same float at 48 as the Q3 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q3"], "Q3_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 48 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    // From here on, "_итог" times use the daily offsets and UInt32 widths.
                    // Твкл_итог reads 4 bytes at 52..55, the same bytes the totals above read as
                    // t1 and t2. These offsets follow the daily layout, not the hourly one.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твкл"], "Твкл_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 52 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Твыкл_итог reads 56..59 as one UInt32, the four bytes the totals read as t3
                    // and t4.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Твыкл"], "Твыкл_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 56 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Тхвс and Тсоб "_итог" counters are UInt32 at 60..112, the daily offsets.
                    // They cover bytes the totals read as pressures, times and status.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 60 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс2_итог reads 64..67 by the daily rule 56 + 4 × 2, the bytes of the P1
                    // and P2 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 64 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс3_итог reads 68..71, the bytes of the P3 and P4 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс3_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 68 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс4_итог reads 72..75, the bytes of the P5 and P6 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс4_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 72 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс5_итог reads 76..79, the bytes of the Pхв and Твкл totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс5_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 76 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тхвс6_итог reads 80..83, the bytes of the Твыкл and Тхвс1 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тхвс6_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 80 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // The daily spacing is kept here, with Тсоб1_итог at 84 right after Тхвс6_итог
                    // at 80.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 84 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб2_итог reads 88..91 by 80 + 4 × 2. Like the other Тхвс and Тсоб "_итог"
                    // fields it has no MeasureParams entry; the suffix is part of its only name
                    // string.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 88 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб3_итог reads 92..95, the bytes of the Тхвс6 and Тсоб1 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб3_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 92 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб4_итог reads 96..99, the bytes of the Тсоб2 and Тсоб3 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб4_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 96 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб5_итог reads 100..103, the bytes of the Тсоб4 and Тсоб5 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб5_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 100 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб6_итог reads 104..107, the bytes of the Тсоб6 and Тсоб7 totals.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб6_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 104 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб7_итог reads 108..111, the bytes of the Тсоб8 total and the НС_Кан1 and
                    // НС_Кан2 statuses.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб7_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 108 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Тсоб8_итог reads 112..115, the bytes of НС_Кан3..НС_Кан6.
                    args.DefineMakeDelta(new TableFieldInfo("Тсоб8_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 112 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Connection 1 "_итог" floats start at 118 as in the daily layout, not at 130
                    // as in the totals above.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс1"], "Q_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 118 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qо_Тс1_итог reads 122..125, inside the 121..129 span that the totals leave
                    // unread after НС_соб.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс1"], "Qо_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 122 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qгвс_Тс1_итог reads 126..129, also inside the span the totals leave unread.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс1"], "Qгвс_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 126 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qиз_Тс1_итог reads 130..133, the same bytes as the Q_Тс1 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс1"], "Qиз_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 130 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qэп_Тс1_итог reads 134..137, the same bytes as the Qо_Тс1 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс1"], "Qэп_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 134 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qф_Тс1_итог reads 138..141, the same bytes as the Qгвс_Тс1 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс1"], "Qф_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 138 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qdt_Тс1_итог reads 142..145, the same bytes as the Qиз_Тс1 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс1"], "Qdt_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 142 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qmax_Тс1_итог reads 146..149, the same bytes as the Qэп_Тс1 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс1"], "Qmax_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 146 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qmin_Тс1_итог reads 150..153, the same bytes as the Qф_Тс1 total; it is the
                    // last float of connection 1 in the daily offsets.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс1"], "Qmin_Тс1_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 150 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    // Connection 1 "_итог" times are UInt32 at 154..182 and use the UInt32
                    // integrator limit.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс1"], "Tсчет_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 154 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tост_Тс1_итог reads 158..161, by the daily rule 150 + 4 × 2, where the
                    // totals read the float Qmax_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс1"], "Tост_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 158 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tраб_Тс1_итог reads 162..165, where the totals read the float Qmin_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс1"], "Tраб_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 162 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tэп_Тс1_итог reads 166..169, where the totals read Tсчет_Тс1 and Tост_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс1"], "Tэп_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 166 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tф_Тс1_итог reads 170..173, where the totals read Tраб_Тс1 and Tэп_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс1"], "Tф_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 170 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tdt_Тс1_итог reads 174..177, where the totals read Tф_Тс1 and Tdt_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс1"], "Tdt_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 174 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tmax_Тс1_итог reads 178..181, where the totals read Tmax_Тс1 and Tmin_Тс1.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс1"], "Tmax_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 178 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tmin_Тс1_итог reads 182..185, over НС_Тс1 and the first two bytes of the
                    // 184..191 span the totals skip.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс1"], "Tmin_Тс1_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 182 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);

                    // Connection 2 "_итог" floats start at 186, the daily offset, where the totals
                    // use 192.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q_Тс2"], "Q_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 186 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qо_Тс2_итог reads 190..193, the last two bytes of the skipped span and the
                    // first two of the Q_Тс2 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qо_Тс2"], "Qо_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 190 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qгвс_Тс2_итог reads 194..197, across the Q_Тс2 and Qо_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qгвс_Тс2"], "Qгвс_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 194 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qиз_Тс2_итог reads 198..201, across the Qо_Тс2 and Qгвс_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qиз_Тс2"], "Qиз_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 198 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qэп_Тс2_итог reads 202..205, across the Qгвс_Тс2 and Qиз_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qэп_Тс2"], "Qэп_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 202 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qф_Тс2_итог reads 206..209, across the Qиз_Тс2 and Qэп_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qф_Тс2"], "Qф_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 206 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qdt_Тс2_итог reads 210..213, across the Qэп_Тс2 and Qф_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qdt_Тс2"], "Qdt_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 210 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qmax_Тс2_итог reads 214..217, across the Qф_Тс2 and Qdt_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmax_Тс2"], "Qmax_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 214 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);
                    // Qmin_Тс2_итог reads 218..221, across the Qdt_Тс2 and Qmax_Тс2 totals, and is
                    // the last float delta of the group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Qmin_Тс2"], "Qmin_Тс2_итог", MeasureUnitTypeEnum.MegaWatt, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(float), 4, new Dictionary<int, int>() { { 0, 218 } })),
                        TableIntegratorMaxValue.ZeroValue_1_000_000_000);

                    // Connection 2 "_итог" times are UInt32 at 222..250. Tmin_Тс2_итог ends at
                    // byte 253.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tсчет_Тс2"], "Tсчет_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 222 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tост_Тс2_итог reads 226..229, from the daily 158 + 68, across the end of
                    // Qmin_Тс2 and the Tсчет_Тс2 total.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tост_Тс2"], "Tост_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 226 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tраб_Тс2_итог reads 230..233, the bytes of the Tост_Тс2 and Tраб_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб_Тс2"], "Tраб_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 230 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tэп_Тс2_итог reads 234..237, the bytes of the Tэп_Тс2 and Tф_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tэп_Тс2"], "Tэп_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 234 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tф_Тс2_итог reads 238..241, the bytes of the Tdt_Тс2 and Tmax_Тс2 totals.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tф_Тс2"], "Tф_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 238 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tdt_Тс2_итог reads 242..245, the bytes of the Tmin_Тс2 total and НС_Тс2.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tdt_Тс2"], "Tdt_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 242 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tmax_Тс2_итог reads 246..249, past НС_Тс2 at 244..245, the last byte any
                    // total in this group reads.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmax_Тс2"], "Tmax_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 246 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Tmin_Тс2_итог reads 250..253 by 182 + 68, so the summary group reads up to
                    // the same last byte as the daily group.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tmin_Тс2"], "Tmin_Тс2_итог", MeasureUnitTypeEnum.Second, TableFieldDataType.Double,
                        new RealDeviceDataType(typeof(UInt32), 4, new Dictionary<int, int>() { { 0, 250 } })),
                        TableIntegratorMaxValue.ZeroValue_UInt32);
                    // Ends the summary layout. No later case exists, so any other ParamId leaves
                    // args.Fields untouched.
                    break;
            }
        }
    }
}
