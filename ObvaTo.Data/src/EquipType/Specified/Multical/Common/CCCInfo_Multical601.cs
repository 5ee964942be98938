/*
 * Builds a fixed list of eight CCCTable groups of CCCTableLine rows, and exposes three static
 * lookups that pass that list, with the caller's CCC code, to CCCTableHelper. The list is made
 * once, by FillTables, when the class is first used. It is held in a static readonly field, so
 * every call works on the same instances. Rows keep the order in which they are added, table by
 * table. The same code string can occur in several tables, and twice in one table, so a code alone
 * does not pick out a single row.
 */
using System.Collections.Generic;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common {
    /// <summary>
    /// Has no instance state. Callers share only the table list below, and each public method is a
    /// one-line pass-through to CCCTableHelper.
    /// </summary>
    public static class CCCInfo_Multical601 {
        /// <summary>
        /// The static field initializer runs FillTables before the first access to any member of
        /// this class. If FillTables threw, that first access and every later one would fail with
        /// TypeInitializationException rather than retry. The field cannot be reassigned, but the
        /// List itself is not read-only.
        /// </summary>
        static readonly List<CCCTable> tables = FillTables();

        /// <summary>
        /// Reuses one local variable, table, for every group. Each new CCCTable replaces the
        /// previous reference, so an AddInfo call always lands in the most recently created table.
        /// A row therefore belongs to the nearest CCCTable opened above it. Each table is appended
        /// with list.Add only after its rows are added. Moving a row across a new CCCTable line
        /// moves it into another group.
        /// </summary>
        static List<CCCTable> FillTables() {
            var list = new List<CCCTable>();

            // First group, mechanical flow meters with a reed switch. In each row the fifth and
            // sixth arguments are reciprocals, for example 10 and 0.1, 2.5 and 0.4, or 250 and
            // 0.004. The second and third arguments give the same product in every row: 1 × 921600
            // = 4 × 230400 = 921600.
            var table = new CCCTable("Механические расходомеры с герконом");
            // Every SeparatorOffsets call in this file follows three patterns. The third and
            // fourth arguments are equal. Exactly one of the fifth and sixth arguments is null. An
            // eighth argument is given exactly when the seventh is null. Here the seventh argument
            // is 1, so the call has seven arguments.
            table.AddInfo(new CCCTableLine("010", 1, 921600, new SeparatorOffsets(1, null, 3, 3, 0, null, 1), 1, 1, null, null, null));
            // From 011 to 013, each step multiplies the fifth argument by ten and divides the
            // sixth by ten. At the same time, the second, third, fourth and sixth SeparatorOffsets
            // arguments each drop by one: 3,2,2,2 then 2,1,1,1 then 1,0,0,0.
            table.AddInfo(new CCCTableLine("011", 1, 921600, new SeparatorOffsets(null, 3, 2, 2, null, 2, 0), 10, 0.1, null, null, null));
            table.AddInfo(new CCCTableLine("012", 1, 921600, new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), 100, 0.01, null, null, null));
            table.AddInfo(new CCCTableLine("013", 1, 921600, new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), 1000, 0.001, null, null, null));
            // Rows 020 to 022 repeat the stepping of 011 to 013, using 4 and 230400 in place of 1
            // and 921600. The offsets of 020, 021 and 022 match those of 011, 012 and 013 except
            // for the leading 0 in 020.
            table.AddInfo(new CCCTableLine("020", 4, 230400, new SeparatorOffsets(0, 3, 2, 2, null, 2, 0), 2.5, 0.4, null, null, null));
            table.AddInfo(new CCCTableLine("021", 4, 230400, new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), 25, 0.04, null, null, null));
            table.AddInfo(new CCCTableLine("022", 4, 230400, new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), 250, 0.004, null, null, null));
            list.Add(table);

            // From this group on, the sixth argument is a string, not a double, and most rows end
            // with an array of one or more strings. That argument shape selects a different
            // CCCTableLine constructor overload than the first group uses. Some sixth-position
            // strings hold several space-separated values, such as "6 6 10 10".
            table = new CCCTable("ULTRAFLOW II, тип 65 54 XXX ");
            // Code 116 also occurs in the third and seventh groups with the same 3000 and 78642.
            // Those rows differ only in their strings (the seventh group also passes 300.0 for
            // 300). A search by code over the whole list can therefore meet three rows for 116.
            table.AddInfo(new CCCTableLine("116", 3000, 78642, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 300, "0.6", new string[] { "65 54 A8X", "65 54 AAX" }));
            table.AddInfo(new CCCTableLine("119", 1000, 235926, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 100, "1.5", new string[] { " 65 54 A6X", "65 54 A7X", "65 54 A1X", "65 54 A2X", "65 54 A3X" }));
            table.AddInfo(new CCCTableLine("136", 500, 471852, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 50, "2.5", new string[] { "65 54 A4X", "65 54 ADX" }));
            table.AddInfo(new CCCTableLine("151", 5000, 471852, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 50, "3.5", new string[] { "65 54 B1X", "65 54 B7X" }));
            table.AddInfo(new CCCTableLine("137", 2500, 943704, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 25, "6 6 10 10", new string[] { "65 54 B2X", "65 54 B5X", "65 54 BGX", "65 54 BHX" }));
            // Code 120 is also added twice in the third group, with the same numbers as here but
            // different strings.
            table.AddInfo(new CCCTableLine("120", 1000, 2359260, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 10, "15 25", new string[] { "65 54 B4X", "65 54 B8X" }));
            table.AddInfo(new CCCTableLine("158", 5000, 471852, new SeparatorOffsets(null, 1, 0, 0, null, 2, 0), 5, "40", new string[] { "65 54 B9X" }));
            table.AddInfo(new CCCTableLine("170", 2500, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 2.5, "60", new string[] { "65 54 BAX" }));
            table.AddInfo(new CCCTableLine("147", 1000, 2359260, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1, "150", new string[] { "65 54 BBX" }));
            table.AddInfo(new CCCTableLine("194", 400, 5898150, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.4, "400", new string[] { "65 54 BCX" }));
            table.AddInfo(new CCCTableLine("195", 250, 9437040, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.25, "1000", new string[] { "65 54 BKX" }));
            list.Add(table);

            // Most array strings in this group use form-feed characters (\f) between their parts,
            // while some rows from code 147 onward use hyphens. The strings are stored exactly as
            // written, so any comparison against them sees the form feeds or hyphens as they are.
            table = new CCCTable("ULTRAFLOW® тип 65-R/S/T");
            table.AddInfo(new CCCTableLine("116", 3000, 78642, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 300, "0.6", new string[] { "65\fX\fCAAA\fXXX", "65\fX\fCAAD\fXXX" }));
            table.AddInfo(new CCCTableLine("119", 1000, 235926, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 100, "1.5", new string[] { "65\fX\fCDAC\fXXX", "65\fX\fCDAD\fXXX", "65\fX\fCDAE\fXXX", "65\fX\fCDAF\fXXX", "65\fX\fCDAA\fXXX" }));
            table.AddInfo(new CCCTableLine("136", 500, 471852, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 50, "3", new string[] { "65\fX\fCFAF\fXXX", "65\fX\fCFBA\fXXX" }));
            table.AddInfo(new CCCTableLine("151", 5000, 471852, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 50, "3.5", new string[] { "65\fX\fCGAG\fXXX", "65\fX\fCGBB\fXXX" }));
            table.AddInfo(new CCCTableLine("137", 2500, 943704, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 25, "6 6 10 10", new string[] { "65\fX\fCHAG\fXXX", "65\fX\fCHBB\fXXX", "65\fX\fC1AJ\fXXX", "65\fX\fC1BD\fXXX" }));
            table.AddInfo(new CCCTableLine("178", 1500, 1572840, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 15, "10", new string[] { "65\fX\fCJAJ\fXXX", "65\fX\fCJBD\fXXX" }));
            table.AddInfo(new CCCTableLine("120", 1000, 2359260, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 10, "15", new string[] { "65\fX\fCKBE\fXXX" }));
            table.AddInfo(new CCCTableLine("179", 600, 3932100, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 6, "25", new string[] { "65\fX\fCLBG\fXXX" }));
            // This is the second row with code 120 in this group, with the same numbers as the row
            // two lines up. The rows differ in the sixth string ("15" there, "25" here) and in
            // their arrays. A lookup by code inside this table has two candidates.
            table.AddInfo(new CCCTableLine("120", 1000, 2359260, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 10, "25", new string[] { "65\fX\fC2BG\fXXX" }));
            table.AddInfo(new CCCTableLine("158", 5000, 471852, new SeparatorOffsets(null, 1, 0, 0, null, 2, 0), 5, "40", new string[] { "65\fX\fCMBH\fXXX" }));
            table.AddInfo(new CCCTableLine("170", 2500, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 2.5, "60", new string[] { "65\fX\fFABL\fXXX", "65\fX\fFACL\fXXX" }));
            table.AddInfo(new CCCTableLine("180", 1500, 1572840, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1.5, "100", new string[] { "65\fX\fFBCL\fXXX" }));
            // This single array mixes the form-feed spelling and the hyphen spelling of the same
            // pattern. The two entries are distinct strings.
            table.AddInfo(new CCCTableLine("147", 1000, 2359260, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1, "150", new string[] { "65\fX\fFCBN\fXXX", "65-X-FCCN-XXX" }));
            table.AddInfo(new CCCTableLine("181", 600, 3932100, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.6, "250", new string[] { "65\fX\fFDBN\fXXX" }));
            table.AddInfo(new CCCTableLine("191", 400, 589815, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.4, "400", new string[] { "65-X-FEBN-XXX", "65-X-FEBR-XXX", "65-X-FECN-XXX", "65-X-FECP-XXX", "65-X-FECR-XXX" }));
            table.AddInfo(new CCCTableLine("192", 250, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.25, "600 600 1000 1000", new string[] { "65-X-FFCP-XXX", "65-X-FFCR-XXX", "65-X-F1BR-XXX", "65-X-F1CR-XXX" }));
            table.AddInfo(new CCCTableLine("193", 150, 1572840, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.15, "1000", new string[] { "65\fX\fFGBR\fXXX" }));
            list.Add(table);

            // Rows here use the six-argument form with no string array. Several rows repeat a code
            // from the second group with a second argument ten times smaller. For example, 184
            // uses 300 where 116 uses 3000, both with 78642, and its offsets start 1, null, 3, 3
            // instead of 0, 3, 2, 2.
            table = new CCCTable("CCC коды высокого разрешения для ULTRAFLOW® (для счетчиков охлаждения и т.п.) ");
            table.AddInfo(new CCCTableLine("184", 300, 78642, new SeparatorOffsets(1, null, 3, 3, 0, null, 1), 300, "0.6"));
            table.AddInfo(new CCCTableLine("107", 100, 235926, new SeparatorOffsets(1, null, 3, 3, 0, null, 1), 100, "1.5"));
            table.AddInfo(new CCCTableLine("136", 500, 471852, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 50, "3.5"));
            table.AddInfo(new CCCTableLine("138", 250, 943704, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 25, "6 10"));
            table.AddInfo(new CCCTableLine("183", 150, 1572840, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 15, "10"));
            table.AddInfo(new CCCTableLine("185", 100, 2359260, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 10, "15"));
            // From here to 189, the second to fourth offsets are 2, 1, 1, one step above rows 186
            // to 189's counterparts (158, 170, 180, 147) in the third group, which use 1, 0, 0.
            table.AddInfo(new CCCTableLine("186", 500, 471852, new SeparatorOffsets(null, 2, 1, 1, null, 2, 0), 5, "40"));
            table.AddInfo(new CCCTableLine("187", 250, 943704, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 2.5, "60"));
            table.AddInfo(new CCCTableLine("188", 150, 1572840, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 1.5, "100"));
            table.AddInfo(new CCCTableLine("189", 100, 2359260, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 1, "150"));
            table.AddInfo(new CCCTableLine("191", 400, 589815, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.4, "400"));
            table.AddInfo(new CCCTableLine("192", 250, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.25, "600 1000"));
            table.AddInfo(new CCCTableLine("193", 150, 1572840, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.15, "1000"));
            list.Add(table);

            // Fifth group, electronic meters with a passive output. Each row passes the default
            // literal, the default value of that parameter's type, in the fifth or sixth position.
            // Codes 147 to 150 give a number fifth and default sixth, and codes 175 to 177 do the
            // reverse. A range string such as "18-75" follows.
            table = new CCCTable("Электронные счетчики с пассивным выходом");
            // Code 147 here has the same 1000, 2359260 and offsets as 147 in the second and third
            // groups. Only the remaining arguments differ.
            table.AddInfo(new CCCTableLine("147", 1000, 2359260, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1, default, "18-75", new string[] { "SC\f18" }));
            table.AddInfo(new CCCTableLine("148", 400, 5898150, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 2.5, default, "120-300", new string[] { "SC\f120" }));
            table.AddInfo(new CCCTableLine("149", 100, 2359260, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 10, default, "450-1200", new string[] { "SC\f450" }));
            table.AddInfo(new CCCTableLine("150", 20, 11796300, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 50, default, "1800-3000", new string[] { "SC\f1800" }));
            table.AddInfo(new CCCTableLine("175", 7500, 314568, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), default, 7.5, "15-30", new string[] { "DF\f15" }));
            table.AddInfo(new CCCTableLine("176", 4500, 524280, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), default, 4.5, "25-50", new string[] { "DF\f25" }));
            table.AddInfo(new CCCTableLine("177", 2500, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), default, 2.5, "40-80", new string[] { "DF\f40" }));
            list.Add(table);

            // Sixth group, electronic meters with an active output. As in the first group, the
            // fifth and sixth arguments are reciprocals, for example 1 and 1, 2.5 and 0.4, or 50
            // and 0.02. Each array pairs the same first string with a different second string.
            table = new CCCTable("Электронные счетчики с активным выходом");
            table.AddInfo(new CCCTableLine("201", 100, 235926, new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), 1, 1, "10-100", new string[] { "FUS380", "DN50-65" }));
            table.AddInfo(new CCCTableLine("202", 40, 589815, new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), 2.5, 0.4, "40-200", new string[] { "FUS380", "DN80-100" }));
            table.AddInfo(new CCCTableLine("203", 400, 589815, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 2.5, 0.4, "100-400", new string[] { "FUS380", "DN125" }));
            table.AddInfo(new CCCTableLine("204", 100, 235926, new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), 10, 0.1, "150-1200", new string[] { "FUS380", "DN150-250" }));
            table.AddInfo(new CCCTableLine("205", 20, 1179630, new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), 50, 0.02, "500-3000", new string[] { "FUS380", "DN300-400" }));
            list.Add(table);

            // Seventh group, mechanical meters with an electronic pulse generator. In most rows
            // the fifth argument is the second divided by a power of ten. That power depends on
            // the second offset argument: 3 gives a divisor of 10, 2 gives 100, and 1 gives 1000.
            // For example, 1403 gives 140.3, 2982 gives 29.82, and 1280 gives 1.28. A few rows
            // differ in the last digits, such as 132 with 365 and 36.54. A trailing asterisk in
            // strings like "1.5-2.5*" is kept as plain text.
            table = new CCCTable("Механические счетчики с электронным формирователем импульсов");
            table.AddInfo(new CCCTableLine("108", 1403, 168158, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 140.3, "0.6", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("109", 957, 246527, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 95.7, "1", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("110", 646, 365211, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 64.6, "1.5", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("111", 404, 583975, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 40.4, "1.5 2.5", new string[] { "HM", "GWF" }));
            table.AddInfo(new CCCTableLine("112", 502, 469972, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 50.2, "1.5-2.5*", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("113", 2350, 1003940, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 23.5, "3.5-6*", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("114", 712, 331357, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 7.12, "10-15*", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("115", 757, 311659, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 75.7, "1*", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("116", 3000, 78642, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 300.0, "0.6*", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("117", 269, 877048, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 26.9, "1.5", new string[] { "Brunata" }));
            table.AddInfo(new CCCTableLine("118", 665, 354776, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 66.5, "1.5", new string[] { "Aquastar" }));
            table.AddInfo(new CCCTableLine("119", 1000, 235926, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 100.0, "0.6", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("121", 294, 802469, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 29.4, "1.5-2.5", new string[] { "" }));
            table.AddInfo(new CCCTableLine("122", 1668, 141442, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 166.8, "0.6", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("123", 864, 273063, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 86.4, "0.75-1*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("124", 522, 451966, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 52.2, "2.5 1.5*", new string[] { "CG", "HM" }));
            table.AddInfo(new CCCTableLine("125", 607, 388675, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 60.7, "1.5-1* 1.5*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("126", 420, 561729, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 42.0, "1 2.5*", new string[] { "CG", "HM" }));
            table.AddInfo(new CCCTableLine("127", 2982, 791167, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 29.82, "2.5-3.5*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("128", 2424, 973292, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 24.24, "3.5*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("129", 1854, 1272524, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 18.54, "6*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("130", 770, 3063974, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 7.7, "10*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("131", 700, 3370371, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 7.0, "15*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("132", 365, 645665, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 36.54, "2.5", new string[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("133", 604, 390154, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 60.47, "1.5", new string[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("134", 1230, 191732, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 123.05, "0.6", new string[] { "Wehrle" }));
            table.AddInfo(new CCCTableLine("135", 1600, 1474538, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 16.0, "10*", new string[] { "HM" }));
            table.AddInfo(new CCCTableLine("139", 256, 921586, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 25.6, "1.5-2.5", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("140", 1280, 1843172, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 12.8, "3.5-5", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("141", 1140, 2069526, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 11.4, "6", new string[] { "GWF" }));
            // These offsets use 2, 1, 1 like the rows above, but their seventh argument is null,
            // so they carry the eighth argument 3.
            table.AddInfo(new CCCTableLine("142", 400, 589815, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 4.0, "10", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("143", 320, 737269, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 3.2, "10-15", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("144", 1280, 1843172, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1.28, "25-40", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("145", 640, 3686344, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.64, "60", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("146", 128, 18431719, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 0.128, "125", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("152", 1194, 1975930, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 11.94, "10", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("153", 1014, 2326686, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 10.14, "15", new string[] { "GWF" }));
            table.AddInfo(new CCCTableLine("156", 594, 397182, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 59.4, "1.5", new string[] { "Metron" }));
            table.AddInfo(new CCCTableLine("157", 3764, 626796, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 37.64, "2.5", new string[] { "Metron" }));
            table.AddInfo(new CCCTableLine("163", 1224, 192750, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 122.4, "0.6-1", new string[] { "GWF/U2" }));
            table.AddInfo(new CCCTableLine("164", 852, 280064, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 85.24, "1.5", new string[] { "GWF/U2" }));
            table.AddInfo(new CCCTableLine("165", 599, 393735, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 59.92, "2.5", new string[] { "GWF/U2" }));
            table.AddInfo(new CCCTableLine("168", 449, 5259161, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 4.486, "15/25", new string[] { "HM/WS" }));
            table.AddInfo(new CCCTableLine("169", 1386, 1702208, new SeparatorOffsets(null, 1, 0, 0, null, 2, 0), 1.386, "40", new string[] { "HM/WS" }));
            table.AddInfo(new CCCTableLine("173", 500, 471852, new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), 0.5, "80", new string[] { "Westland" }));
            list.Add(table);

            // Eighth group. Its codes in the 400s reuse the numbers of other groups' codes: 416
            // matches 116, and 484 matches 184 exactly. Rows without an array often follow a row
            // with an array that has the same fifth argument and a second argument ten times
            // larger, for example 419 with 1000 and 407 with 100, or 478 with 1500 and 483 with
            // 150.
            table = new CCCTable("ULTRAFLOW X4 CCC-коды");
            table.AddInfo(new CCCTableLine("416", 3000, 78642, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 300, "0.6", new string[] { "65-X-CAAA-XXX", "65-X-CAAD-XXX", "65-X-CAAF-XXX" }));
            table.AddInfo(new CCCTableLine("484", 300, 78642, new SeparatorOffsets(1, null, 3, 3, 0, null, 1), 300, "0.6"));
            table.AddInfo(new CCCTableLine("419", 1000, 235926, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 100, "1.5", new string[] { "65-X-CDA1-XXX", "65-X-CDAA-XXX", "65-X-CDAC-XXX", "65-X-CDAD-XXX", "65-X-CDAE-XXX", "65-X-CDAF-XXX", "65-X-CDBA-XXX" }));
            table.AddInfo(new CCCTableLine("407", 100, 235926, new SeparatorOffsets(1, null, 3, 3, 0, null, 1), 100, "1.5"));
            // Strings such as "65-X-CEB/CA-XXX" contain a slash inside one part. They are stored
            // unchanged, like every other string in these arrays.
            table.AddInfo(new CCCTableLine("498", 600, 393210, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 60, "2.5", new string[] { "65-X-CEAF-XXX", "65-X-CEB/CA-XXX" }));
            table.AddInfo(new CCCTableLine("451", 5000, 471852, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 50, "3.5", new string[] { "65-X-CGAG-XXX", "65-X-CGB/CB-XXX" }));
            table.AddInfo(new CCCTableLine("436", 500, 471852, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 50, "3.5"));
            table.AddInfo(new CCCTableLine("437", 2500, 943704, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 25, "6", new string[] { "65-X-CHAF-XXX", "65-X-CHAG-XXX", "65-X-CHAH-XXX", "65-X-CHB/CB-XXX" }));
            table.AddInfo(new CCCTableLine("438", 250, 943704, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 25, "6"));
            table.AddInfo(new CCCTableLine("478", 1500, 1572840, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 15, "10", new string[] { "65-X-CJAJ-XXX", "65-X-CJB/C2-XXX", "65-X-CJB/CD-XXX" }));
            table.AddInfo(new CCCTableLine("483", 150, 1572840, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 15, "10"));
            table.AddInfo(new CCCTableLine("420", 1000, 2359260, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 10, "15", new string[] { "65-X-CKB/C4-XXX", "65-X-CKB/CE-XXX" }));
            table.AddInfo(new CCCTableLine("485", 100, 2359260, new SeparatorOffsets(0, 3, 2, 2, 0, null, 1), 10, "15"));
            table.AddInfo(new CCCTableLine("479", 600, 3932100, new SeparatorOffsets(null, 2, 1, 1, 0, null, 1), 6, "25", new string[] { "65-X-CLBG-XXX" }));
            table.AddInfo(new CCCTableLine("458", 5000, 471852, new SeparatorOffsets(null, 1, 0, 0, null, 2, 0), 5, "40", new string[] { "65-X-CMBH-XXX", "65-X-CMBJ-XXX" }));
            table.AddInfo(new CCCTableLine("486", 500, 471852, new SeparatorOffsets(null, 2, 1, 1, null, 2, 0), 5, "40"));
            table.AddInfo(new CCCTableLine("470", 2500, 943704, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 2.5, "60", new string[] { "65-X-FACL-XXX" }));
            table.AddInfo(new CCCTableLine("487", 250, 943704, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 2.5, "60"));
            table.AddInfo(new CCCTableLine("480", 1500, 1572840, new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), 1.5, "100", new string[] { "65-X-FBCL-XXX" }));
            table.AddInfo(new CCCTableLine("488", 150, 1572840, new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), 1.5, "100"));
            list.Add(table);

            // The caller receives the eight tables in the order they were added above. Each table
            // holds its rows in AddInfo order.
            return list;
        }

        /// <summary>
        /// Hands the shared list and the code straight to CCCTableHelper without checking or
        /// trimming the code. Whatever the helper returns, including for a code found in no table,
        /// is returned unchanged.
        /// </summary>
        public static string GetDeviceTypeByCode(string CCC_Code) {
            return CCCTableHelper.GetDeviceTypeByCode(tables, CCC_Code);
        }

        /// <summary>
        /// Passes group through with the code and the shared list. This class adds no filtering of
        /// its own, so any choice between rows that share a code is made by CCCTableHelper.
        /// </summary>
        public static MeasureUnitTypeEnum GetMeasureUnitByCCC(string CCC_Code, MeasureUnitGroupTypeEnum group) {
            return CCCTableHelper.GetMeasureUnitByCCC(tables, CCC_Code, group);
        }

        /// <summary>
        /// Passes settings through unchanged with the code and the shared list. The double returned
        /// is whatever CCCTableHelper computes from the rows above.
        /// </summary>
        public static double GetIntegratorLimitValueByCCC(string CCC_Code, TableFieldSettings settings) {
            return CCCTableHelper.GetIntegratorLimitValueByCCC(tables, CCC_Code, settings);
        }
    }
}
