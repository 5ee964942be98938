/*
 * Keeps a fixed, in-memory set of reference tables for Multical602 CCC codes and answers three
 * lookups against them: a device type, a measure unit within a given unit group, and an integrator
 * limit value for given field settings. FillTables builds the whole list once, when the static
 * field is initialised, and each public method hands that same list, together with the caller's
 * code, to CCCTableHelper, which does the actual search. Each table groups rows under a title, and
 * each row ties a three-digit code string to flow, resolution and display-format numbers, plus, in
 * most tables, related model or size strings. No code in this class changes the list after it is
 * built, so every call reads the same data.
 */
using System.Collections.Generic;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    /// <summary>
    /// Static holder with no instance state: everything it knows lives in the single tables field,
    /// and all three public methods read it.
    /// </summary>
    public static class CCCInfo_Multical602
    {
        /// <summary>
        /// The static initializer runs FillTables once, before the class is first used, so callers
        /// never see a partly filled list. readonly only fixes the reference: the list and its
        /// tables stay mutable objects. If FillTables threw, every later access to this class would
        /// fail with a TypeInitializationException.
        /// </summary>
        private static readonly List<CCCTable> tables = FillTables();

        /// <summary>
        /// Builds the tables in a fixed order and the rows inside each table in the order written.
        /// That order is exactly what CCCTableHelper receives, so any first-match behaviour there
        /// depends on it. Some codes appear in more than one table, for example 116, 119, 136 and
        /// 147.
        /// </summary>
        private static List<CCCTable> FillTables()
        {
            List<CCCTable> list = new List<CCCTable>();
            // One variable is reused for every table. Each table is added to the list before the
            // variable is pointed at a new one; reassigning it first would drop the previous
            // table.
            CCCTable currentTable;

            // In this table Y1 is numeric, calculationValueForOneImpulse is passed as an explicit
            // null, and no model strings are given. In every row X1 × Y1 equals 1: 1 × 1, 10 ×
            // 0.1, 100 × 0.01, 1000 × 0.001, and 2.5 × 0.4 for code 020.
            currentTable = new CCCTable(title: "Механические расходомеры с герконом");
            // Rmax × Qmax is the same for both flow groups of this table: 921 600 × 1 = 921 600
            // here, and 230 400 × 4 = 921 600 for codes 020–022.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "010", C2_Qmax: 1, C2_Resolution_Rmax: 921_600, CCC_Format: new SeparatorOffsets(1, null, 3, 3, 0, null, 1, null), X1: 1, Y1: 1, calculationValueForOneImpulse: null));
            // Codes 010–013 share Qmax and Rmax. From one code to the next, X1 grows tenfold, Y1
            // shrinks tenfold, and the third and fourth format values drop by one (3, 2, 1, 0).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "011", C2_Qmax: 1, C2_Resolution_Rmax: 921_600, CCC_Format: new SeparatorOffsets(null, 3, 2, 2, null, 2, 0, null), X1: 10, Y1: 0.1, calculationValueForOneImpulse: null));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "012", C2_Qmax: 1, C2_Resolution_Rmax: 921_600, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), X1: 100, Y1: 0.01, calculationValueForOneImpulse: null));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "013", C2_Qmax: 1, C2_Resolution_Rmax: 921_600, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), X1: 1000, Y1: 0.001, calculationValueForOneImpulse: null));

            // Same stepping as 010–013, but starting from X1 2.5 and Qmax 4: X1 runs 2.5, 25, 250
            // and Y1 runs 0.4, 0.04, 0.004.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "020", C2_Qmax: 4, C2_Resolution_Rmax: 230_400, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, null, 2, 0, null), X1: 2.5, Y1: 0.4, calculationValueForOneImpulse: null));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "021", C2_Qmax: 4, C2_Resolution_Rmax: 230_400, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), X1: 25, Y1: 0.04, calculationValueForOneImpulse: null));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "022", C2_Qmax: 4, C2_Resolution_Rmax: 230_400, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), X1: 250, Y1: 0.004, calculationValueForOneImpulse: null));
            list.Add(currentTable);

            // From this table on, Y1 is passed as text, not as a number. Some entries hold several
            // space-separated values, such as "6 6 10 10" against four model strings or "15 25"
            // against two. Others hold a single value beside several strings, such as "1.5" with
            // five.
            currentTable = new CCCTable(title: "ULTRAFLOW II, тип 65 54 XXX ");
            // In this table Rmax × Qmax is 235 926 times a power of ten. For example, 78 642 ×
            // 3000 = 235 926 000 and 471 852 × 5000 = 2 359 260 000.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "116", C2_Qmax: 3000, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 300, Y1: "0.6", CCC_analog: new[] { "65 54 A8X", "65 54 AAX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "119", C2_Qmax: 1000, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 100, Y1: "1.5", CCC_analog: new[] { " 65 54 A6X", "65 54 A7X", "65 54 A1X", "65 54 A2X", "65 54 A3X" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "136", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 50, Y1: "2.5", CCC_analog: new[] { "65 54 A4X", "65 54 ADX" }));
            // Compared with code 136 above, code 151 has Qmax ten times larger (5000 against 500)
            // with the same Rmax and X1. The format's first value is null instead of 0, and its
            // next three values are one lower.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "151", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 50, Y1: "3.5", CCC_analog: new[] { "65 54 B1X", "65 54 B7X" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "137", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 25, Y1: "6 6 10 10", CCC_analog: new[] { "65 54 B2X", "65 54 B5X", "65 54 BGX", "65 54 BHX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "120", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10, Y1: "15 25", CCC_analog: new[] { "65 54 B4X", "65 54 B8X" }));
            // From code 158 onward, the format's second value is 1. The fifth/sixth and
            // seventh/eighth positions change which member of each pair is null.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "158", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, 0, null), X1: 5, Y1: "40", CCC_analog: new[] { "65 54 B9X" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "170", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 2.5, Y1: "60", CCC_analog: new[] { "65 54 BAX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "147", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1, Y1: "150", CCC_analog: new[] { "65 54 BBX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "194", C2_Qmax: 400, C2_Resolution_Rmax: 5_898_150, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.4, Y1: "400", CCC_analog: new[] { "65 54 BCX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "195", C2_Qmax: 250, C2_Resolution_Rmax: 9_437_040, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.25, Y1: "1000", CCC_analog: new[] { "65 54 BKX" }));
            list.Add(currentTable);

            // Repeats many codes from the previous table (116, 119, 136, 151, 137, 120, 158, 170,
            // 147) with the same Qmax, Rmax, X1 and format but other model strings. Y1 can differ:
            // code 136 carries "3" here and "2.5" above. It also adds codes 178–181.
            currentTable = new CCCTable(title: "ULTRAFLOW® тип 65-R/S/T");
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "116", C2_Qmax: 3000, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 300, Y1: "0.6", CCC_analog: new[] { "65\fX\fCAAA\fXXX", "65\fX\fCAAD\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "119", C2_Qmax: 1000, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 100, Y1: "1.5", CCC_analog: new[] { "65\fX\fCDAC\fXXX", "65\fX\fCDAD\fXXX", "65\fX\fCDAE\fXXX", "65\fX\fCDAF\fXXX", "65\fX\fCDAA\fXXX" }));
            // Code 136 appears in three tables, with Y1 "2.5", "3" and "3.5", while Qmax, Rmax, X1
            // and format stay the same. A lookup by code alone therefore cannot tell these rows
            // apart by Y1.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "136", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 50, Y1: "3", CCC_analog: new[] { "65\fX\fCFAF\fXXX", "65\fX\fCFBA\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "151", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 50, Y1: "3.5", CCC_analog: new[] { "65\fX\fCGAG\fXXX", "65\fX\fCGBB\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "137", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 25, Y1: "6 6 10 10", CCC_analog: new[] { "65\fX\fCHAG\fXXX", "65\fX\fCHBB\fXXX", "65\fX\fC1AJ\fXXX", "65\fX\fC1BD\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "178", C2_Qmax: 1500, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 15, Y1: "10", CCC_analog: new[] { "65\fX\fCJAJ\fXXX", "65\fX\fCJBD\fXXX" }));
            // Code 120 is listed twice in this table, here with Y1 "15" and again below with "25",
            // under different model strings. Both rows carry identical numeric fields.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "120", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10, Y1: "15", CCC_analog: new[] { "65\fX\fCKBE\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "179", C2_Qmax: 600, C2_Resolution_Rmax: 3_932_100, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 6, Y1: "25", CCC_analog: new[] { "65\fX\fCLBG\fXXX" }));
            // Second entry for code 120 in the same table. Only Y1 and the model string differ
            // from the first.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "120", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10, Y1: "25", CCC_analog: new[] { "65\fX\fC2BG\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "158", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, 0, null), X1: 5, Y1: "40", CCC_analog: new[] { "65\fX\fCMBH\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "170", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 2.5, Y1: "60", CCC_analog: new[] { "65\fX\fFABL\fXXX", "65\fX\fFACL\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "180", C2_Qmax: 1500, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1.5, Y1: "100", CCC_analog: new[] { "65\fX\fFBCL\fXXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "147", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1, Y1: "150", CCC_analog: new[] { "65\fX\fFCBN\fXXX", "65-X-FCCN-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "181", C2_Qmax: 600, C2_Resolution_Rmax: 3_932_100, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.6, Y1: "250", CCC_analog: new[] { "65\fX\fFDBN\fXXX" }));
            // Codes 191–193 have Rmax × Qmax of 235 926 000 rather than 2 359 260 000 (589 815 ×
            // 400 here, against 5 898 150 × 400 for code 194). Their format's sixth and eighth
            // values are each one lower (1 and 2 instead of 2 and 3).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "191", C2_Qmax: 400, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.4, Y1: "400", CCC_analog: new[] { "65-X-FEBN-XXX", "65-X-FEBR-XXX", "65-X-FECN-XXX", "65-X-FECP-XXX", "65-X-FECR-XXX" }));
            // Y1 "600 600 1000 1000" lines up one value per model string, four of each.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "192", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.25, Y1: "600 600 1000 1000", CCC_analog: new[] { "65-X-FFCP-XXX", "65-X-FFCR-XXX", "65-X-F1BR-XXX", "65-X-F1CR-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "193", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.15, Y1: "1000", CCC_analog: new[] { "65\fX\fFGBR\fXXX" }));
            list.Add(currentTable);

            // This table has no model strings. Several rows share X1 and Rmax with a standard row
            // but have a Qmax ten times smaller, with the format's leading values shifted. Code
            // 184 (Qmax 300) pairs with code 116 (Qmax 3000): both have X1 300 and Rmax 78 642.
            // Their formats are (1, null, 3, 3) against (0, 3, 2, 2).
            currentTable = new CCCTable(title: "CCC коды высокого разрешения для ULTRAFLOW® (для счетчиков охлаждения и т.п.) ");
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "184", C2_Qmax: 300, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(1, null, 3, 3, 0, null, 1, null), X1: 300, Y1: "0.6"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "107", C2_Qmax: 100, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(1, null, 3, 3, 0, null, 1, null), X1: 100, Y1: "1.5"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "136", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 50, Y1: "3.5"));
            // Y1 "6 10" lists two values with no model strings to pair them with.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "138", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 25, Y1: "6 10"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "183", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 15, Y1: "10"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "185", C2_Qmax: 100, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 10, Y1: "15"));
            // From code 186 on, the first format value is null and the second is 2, one step above
            // the matching standard rows, which have second value 1 (158, 170, 147).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "186", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, 0, null), X1: 5, Y1: "40"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "187", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 2.5, Y1: "60"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "188", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 1.5, Y1: "100"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "189", C2_Qmax: 100, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 1, Y1: "150"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "191", C2_Qmax: 400, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.4, Y1: "400"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "192", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.25, Y1: "600 1000"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "193", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.15, Y1: "1000"));
            list.Add(currentTable);

            // Here Q3_Qn_Dn carries a size range as text. Either X1 or Y1 is null. Codes 147–150
            // give X1 and leave Y1 null; codes 175–177 give Y1 and leave X1 null. Any code reading
            // these rows must cope with either one being absent.
            currentTable = new CCCTable(title: "Электронные счетчики с пассивным выходом");
            // Code 147 also appears in both ULTRAFLOW tables, with the same Qmax, Rmax, format and
            // X1. This row adds a size range and a different model string.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "147", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1, Y1: null, Q3_Qn_Dn: "18-75", CCC_analog: new[] { "SC\f18" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "148", C2_Qmax: 400, C2_Resolution_Rmax: 5_898_150, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 2.5, Y1: null, Q3_Qn_Dn: "120-300", CCC_analog: new[] { "SC\f120" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "149", C2_Qmax: 100, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 10, Y1: null, Q3_Qn_Dn: "450-1200", CCC_analog: new[] { "SC\f450" }));
            // Rmax × Qmax still fits the same family: 11 796 300 × 20 = 235 926 000, and 2 359 260
            // × 1000 = 2 359 260 000 for code 147.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "150", C2_Qmax: 20, C2_Resolution_Rmax: 11_796_300, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 50, Y1: null, Q3_Qn_Dn: "1800-3000", CCC_analog: new[] { "SC\f1800" }));
            // First of three rows where X1 is null and Y1 is numeric. Qmax scales with Y1 by a
            // factor of 1000 (7.5 → 7500, 4.5 → 4500, 2.5 → 2500).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "175", C2_Qmax: 7500, C2_Resolution_Rmax: 314_568, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: null, Y1: 7.5, Q3_Qn_Dn: "15-30", CCC_analog: new[] { "DF\f15" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "176", C2_Qmax: 4500, C2_Resolution_Rmax: 524_280, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: null, Y1: 4.5, Q3_Qn_Dn: "25-50", CCC_analog: new[] { "DF\f25" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "177", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: null, Y1: 2.5, Q3_Qn_Dn: "40-80", CCC_analog: new[] { "DF\f40" }));
            list.Add(currentTable);

            // Numeric Y1 again, with X1 × Y1 equal to 1 in each row: 1 × 1, 2.5 × 0.4, 10 × 0.1,
            // 50 × 0.02. Each model array holds the same model name followed by a DN size range.
            currentTable = new CCCTable(title: "Электронные счетчики с активным выходом");
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "201", C2_Qmax: 100, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), X1: 1, Y1: 1, Q3_Qn_Dn: "10-100", CCC_analog: new[] { "FUS380", "DN50-65" }));
            // Codes 202 and 203 share X1, Y1 and Rmax. Code 203 has Qmax 400 instead of 40, and
            // its format's second to fourth values are one lower.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "202", C2_Qmax: 40, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 1, null, 2), X1: 2.5, Y1: 0.4, Q3_Qn_Dn: "40-200", CCC_analog: new[] { "FUS380", "DN80-100" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "203", C2_Qmax: 400, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 2.5, Y1: 0.4, Q3_Qn_Dn: "100-400", CCC_analog: new[] { "FUS380", "DN125" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "204", C2_Qmax: 100, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), X1: 10, Y1: 0.1, Q3_Qn_Dn: "150-1200", CCC_analog: new[] { "FUS380", "DN150-250" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "205", C2_Qmax: 20, C2_Resolution_Rmax: 1_179_630, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 0, null, 1), X1: 50, Y1: 0.02, Q3_Qn_Dn: "500-3000", CCC_analog: new[] { "FUS380", "DN300-400" }));
            list.Add(currentTable);

            // In this table Qmax matches X1 scaled by the format's second value to within one. A 3
            // scales by 10, a 2 by 100 and a 1 by 1000. Code 132 gives 36.54 × 10 = 365.4 and
            // stores 365; code 168 gives 4.486 × 100 = 448.6 and stores 449; code 144 gives 1.28 ×
            // 1000 = 1280.
            currentTable = new CCCTable(title: "Механические счетчики с электронным формирователем импульсов");
            // Y1 here is free text rather than a single number. It uses "/" (as in "1.5/2.5"), "-"
            // ranges, trailing "*" marks and space-separated lists, so anything that reads it as a
            // number has to handle these forms.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "102", C2_Qmax: 560, C2_Resolution_Rmax: 421_296, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 56, Y1: "1.5/2.5", CCC_analog: new[] { "GWF-MT3" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "103", C2_Qmax: 300, C2_Resolution_Rmax: 786_420, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 30, Y1: "3.5", CCC_analog: new[] { "GWF-MT3" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "104", C2_Qmax: 2520, C2_Resolution_Rmax: 936_214, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 25.2, Y1: "6", CCC_analog: new[] { "GWF-MT3" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "105", C2_Qmax: 1230, C2_Resolution_Rmax: 1_918_098, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 12.3, Y1: "10", CCC_analog: new[] { "GWF-MT3" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "106", C2_Qmax: 1080, C2_Resolution_Rmax: 2_184_500, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10.8, Y1: "15", CCC_analog: new[] { "GWF-MT3" }));
            // From code 108 on, X1 carries one or more decimals. These are where the stored Qmax
            // is a whole number close to the scaled value rather than equal to it, such as 140.3 ×
            // 10 = 1403.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "108", C2_Qmax: 1403, C2_Resolution_Rmax: 168_158, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 140.3, Y1: "0.6", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "109", C2_Qmax: 957, C2_Resolution_Rmax: 246_527, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 95.7, Y1: "1", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "110", C2_Qmax: 646, C2_Resolution_Rmax: 365_211, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 64.6, Y1: "1.5", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "111", C2_Qmax: 404, C2_Resolution_Rmax: 583_975, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 40.4, Y1: "1.5 2.5", CCC_analog: new[] { "HM", "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "112", C2_Qmax: 502, C2_Resolution_Rmax: 469_972, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 50.2, Y1: "1.5-2.5*", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "113", C2_Qmax: 2350, C2_Resolution_Rmax: 1_003_940, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 23.5, Y1: "3.5-6*", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "114", C2_Qmax: 712, C2_Resolution_Rmax: 3_313_567, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 7.12, Y1: "10-15*", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "115", C2_Qmax: 757, C2_Resolution_Rmax: 311_659, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 75.7, Y1: "1*", CCC_analog: new[] { "GWF" }));
            // Code 116 appears here with the same numbers as in the ULTRAFLOW tables, but with Y1
            // "0.6*" and a different model string.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "116", C2_Qmax: 3000, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 300, Y1: "0.6*", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "117", C2_Qmax: 269, C2_Resolution_Rmax: 877_048, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 26.9, Y1: "1.5", CCC_analog: new[] { "Brunata" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "118", C2_Qmax: 665, C2_Resolution_Rmax: 354_776, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 66.5, Y1: "1.5", CCC_analog: new[] { "Aquastar" }));
            // Code 119 here has Y1 "0.6", while the ULTRAFLOW tables give "1.5" for the same code
            // and numbers.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "119", C2_Qmax: 1000, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 100, Y1: "0.6", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "121", C2_Qmax: 294, C2_Resolution_Rmax: 802_469, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 29.4, Y1: "1.5-2.5", CCC_analog: new[] { "" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "122", C2_Qmax: 1668, C2_Resolution_Rmax: 141_442, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 166.8, Y1: "0.6", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "123", C2_Qmax: 864, C2_Resolution_Rmax: 273_063, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 86.4, Y1: "0.75-1*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "124", C2_Qmax: 522, C2_Resolution_Rmax: 451_966, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 52.2, Y1: "2.5 1.5*", CCC_analog: new[] { "CG", "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "125", C2_Qmax: 607, C2_Resolution_Rmax: 388_675, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 60.7, Y1: "1.5-1* 1.5*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "126", C2_Qmax: 420, C2_Resolution_Rmax: 561_729, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 42.0, Y1: "1 2.5*", CCC_analog: new[] { "CG", "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "127", C2_Qmax: 2982, C2_Resolution_Rmax: 791_167, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 29.82, Y1: "2.5-3.5*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "128", C2_Qmax: 2424, C2_Resolution_Rmax: 973_292, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 24.24, Y1: "3.5*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "129", C2_Qmax: 1854, C2_Resolution_Rmax: 1_272_524, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 18.54, Y1: "6*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "130", C2_Qmax: 770, C2_Resolution_Rmax: 3_063_974, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 7.7, Y1: "10*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "131", C2_Qmax: 700, C2_Resolution_Rmax: 3_370_371, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 7, Y1: "15*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "132", C2_Qmax: 365, C2_Resolution_Rmax: 645_665, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 36.54, Y1: "2.5", CCC_analog: new[] { "Wehrle" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "133", C2_Qmax: 604, C2_Resolution_Rmax: 390_154, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 60.47, Y1: "1.5", CCC_analog: new[] { "Wehrle" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "134", C2_Qmax: 1230, C2_Resolution_Rmax: 191_732, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 123.05, Y1: "0.6", CCC_analog: new[] { "Wehrle" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "135", C2_Qmax: 1600, C2_Resolution_Rmax: 1_474_538, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 16, Y1: "10*", CCC_analog: new[] { "HM" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "139", C2_Qmax: 256, C2_Resolution_Rmax: 921_586, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 25.6, Y1: "1.5-2.5", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "140", C2_Qmax: 1280, C2_Resolution_Rmax: 1_843_172, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 12.8, Y1: "3.5-5", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "141", C2_Qmax: 1140, C2_Resolution_Rmax: 2_069_526, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 11.4, Y1: "6", CCC_analog: new[] { "GWF" }));
            // Codes 130 and 131 have small X1 values (7.7 and 7) with the second format value 2.
            // That gives Qmax 770 and 700 and very large Rmax values, above three million.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "142", C2_Qmax: 400, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 4, Y1: "10", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "143", C2_Qmax: 320, C2_Resolution_Rmax: 737_269, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 3.2, Y1: "10-15", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "144", C2_Qmax: 1280, C2_Resolution_Rmax: 1_843_172, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1.28, Y1: "25-40", CCC_analog: new[] { "GWF" }));
            // 60.47 × 10 = 604.7, yet Qmax is stored as 604. The stored Qmax is not produced by
            // one fixed rounding rule, so it must not be recomputed from X1.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "145", C2_Qmax: 640, C2_Resolution_Rmax: 3_686_344, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.64, Y1: "60", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "146", C2_Qmax: 128, C2_Resolution_Rmax: 18_431_719, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.128, Y1: "125", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "152", C2_Qmax: 1194, C2_Resolution_Rmax: 1_975_930, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 11.94, Y1: "10", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "153", C2_Qmax: 1014, C2_Resolution_Rmax: 2_326_686, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10.14, Y1: "15", CCC_analog: new[] { "GWF" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "156", C2_Qmax: 594, C2_Resolution_Rmax: 397_182, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 59.4, Y1: "1.5", CCC_analog: new[] { "Metron" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "157", C2_Qmax: 3764, C2_Resolution_Rmax: 626_796, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 37.64, Y1: "2.5", CCC_analog: new[] { "Metron" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "163", C2_Qmax: 1224, C2_Resolution_Rmax: 192_750, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 122.4, Y1: "0.6-1", CCC_analog: new[] { "GWF/U2" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "164", C2_Qmax: 852, C2_Resolution_Rmax: 280_064, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 85.24, Y1: "1.5", CCC_analog: new[] { "GWF/U2" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "165", C2_Qmax: 599, C2_Resolution_Rmax: 393_735, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 59.92, Y1: "2.5", CCC_analog: new[] { "GWF/U2" }));
            // Codes 142 and 143 use format (null, 2, 1, 1, null, 2, null, 3). Their Qmax is X1 ×
            // 100: 4 → 400 and 3.2 → 320.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "168", C2_Qmax: 449, C2_Resolution_Rmax: 5_259_161, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 4.486, Y1: "15/25", CCC_analog: new[] { "HM/WS" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "169", C2_Qmax: 1386, C2_Resolution_Rmax: 1_702_208, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, 0, null), X1: 1.386, Y1: "40", CCC_analog: new[] { "HM/WS" }));
            // Second format value 1, so Qmax is X1 × 1000: 1.28 → 1280, 0.64 → 640, 0.128 → 128
            // for the next code.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "173", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.5, Y1: "80", CCC_analog: new[] { "Westland" }));
            list.Add(currentTable);

            // Codes in the 400 range follow the same numbers as their ULTRAFLOW counterparts with
            // the leading digit changed: 416 matches 116, 419 matches 119, 451 matches 151. Rows
            // with model strings are interleaved with rows that have none.
            currentTable = new CCCTable(title: "ULTRAFLOW X4 CCC-коды");
            // Y1 "0.6" applies to all three model strings here. Unlike the older tables, Y1 in
            // this table is always a single value.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "416", C2_Qmax: 3000, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 300, Y1: "0.6", CCC_analog: new[] { "65-X-CAAA-XXX", "65-X-CAAD-XXX", "65-X-CAAF-XXX" }));
            // Code 484 has no model strings. It shares X1 300 and Rmax 78 642 with code 416 but
            // has Qmax 300 instead of 3000, and its format is (1, null, 3, 3) instead of (0, 3, 2,
            // 2).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "484", C2_Qmax: 300, C2_Resolution_Rmax: 78_642, CCC_Format: new SeparatorOffsets(1, null, 3, 3, 0, null, 1, null), X1: 300, Y1: "0.6"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "419", C2_Qmax: 1000, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 100, Y1: "1.5", CCC_analog: new[] { "65-X-CDA1-XXX", "65-X-CDAA-XXX", "65-X-CDAC-XXX", "65-X-CDAD-XXX", "65-X-CDAE-XXX", "65-X-CDAF-XXX", "65-X-CDBA-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "407", C2_Qmax: 100, C2_Resolution_Rmax: 235_926, CCC_Format: new SeparatorOffsets(1, null, 3, 3, 0, null, 1, null), X1: 100, Y1: "1.5"));
            // Code 498 has no counterpart among the 100-range ULTRAFLOW codes. Its Rmax × Qmax is
            // 393 210 × 600 = 235 926 000, matching the rest of the table.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "498", C2_Qmax: 600, C2_Resolution_Rmax: 393_210, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 60, Y1: "2.5", CCC_analog: new[] { "65-X-CEAF-XXX", "65-X-CEBA/CECA-XXX", "65-X-CEAD-XX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "451", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 50, Y1: "3.5", CCC_analog: new[] { "65-X-CGAG-XXX", "65-X-CGBB/CGCB-XXX" }));
            // Code 436 is the model-less partner of code 451. Both have X1 50 and Rmax 471 852,
            // but Qmax is 500 against 5000.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "436", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 50, Y1: "3.5"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "437", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 25, Y1: "6", CCC_analog: new[] { "65-X-CHAF-XXX", "65-X-CHAG-XXX", "65-X-CHAH-XXX", "65-X-CHBB/CHCB-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "438", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 25, Y1: "6"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "478", C2_Qmax: 1500, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 15, Y1: "10", CCC_analog: new[] { "65-X-CJAJ-XXX", "65-X-CJB2/CJC2-XXX", "65-X-CJBD/CJCD-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "483", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 15, Y1: "10"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "420", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 10, Y1: "15", CCC_analog: new[] { "65-X-CKB4/CKC4-XXX", "65-X-CKBE/CKCE-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "485", C2_Qmax: 100, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(0, 3, 2, 2, 0, null, 1, null), X1: 10, Y1: "15"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "479", C2_Qmax: 600, C2_Resolution_Rmax: 3_932_100, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, 0, null, 1, null), X1: 6, Y1: "25", CCC_analog: new[] { "65-X-CLBG/CLCG-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "458", C2_Qmax: 5000, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, 0, null), X1: 5, Y1: "40", CCC_analog: new[] { "65-X-CMBH/CMCH-XXX", "65-X-CMBJ/CMCJ-XXX" }));
            // Code 486 pairs with code 458 above: same X1 5 and Rmax 471 852, with Qmax 500
            // against 5000. Its format's second to fourth values are one step higher (2, 1, 1
            // against 1, 0, 0).
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "486", C2_Qmax: 500, C2_Resolution_Rmax: 471_852, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, 0, null), X1: 5, Y1: "40"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "470", C2_Qmax: 2500, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 2.5, Y1: "60", CCC_analog: new[] { "65-X-FACL-XXX" }));
            // The rows alternate between a code with model strings and one without. Each
            // unlabelled row has the same X1 and Rmax, a Qmax one tenth as large, and format
            // values one step higher.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "487", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 2.5, Y1: "60"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "480", C2_Qmax: 1500, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1.5, Y1: "100", CCC_analog: new[] { "65-X-FBCL-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "488", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 1.5, Y1: "100"));
            // 4.486 × 100 = 448.6 is stored as 449. Y1 "15/25" uses the slash form.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "447", C2_Qmax: 1000, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 1, Y1: "150", CCC_analog: new[] { "65-X-FCCN-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "489", C2_Qmax: 100, C2_Resolution_Rmax: 2_359_260, CCC_Format: new SeparatorOffsets(null, 2, 1, 1, null, 2, null, 3), X1: 1, Y1: "150"));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "481", C2_Qmax: 600, C2_Resolution_Rmax: 3_932_100, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 2, null, 3), X1: 0.6, Y1: "250", CCC_analog: new[] { "65-X-FDCN-XXX" }));
            // Codes 491–493 reuse the lower Rmax × Qmax of 235 926 000 together with the format
            // (null, 1, 0, 0, null, 1, null, 2), as codes 191–193 do in the ULTRAFLOW tables.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "491", C2_Qmax: 400, C2_Resolution_Rmax: 589_815, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.4, Y1: "400", CCC_analog: new[] { "65-X-FECN-XXX", "65-X-FECP-XXX", "65-X-FECR-XXX" }));
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "492", C2_Qmax: 250, C2_Resolution_Rmax: 943_704, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.25, Y1: "600", CCC_analog: new[] { "65-X-FFCP-XXX", "65-X-FFCR-XXX" }));
            // Last row of this table, with format (null, 1, 0, 0, null, 1, null, 2) and Qmax 0.5 ×
            // 1000 = 500.
            currentTable.AddInfo(new CCCTableLine(CCC_Code: "493", C2_Qmax: 150, C2_Resolution_Rmax: 1_572_840, CCC_Format: new SeparatorOffsets(null, 1, 0, 0, null, 1, null, 2), X1: 0.15, Y1: "1000", CCC_analog: new[] { "65-X-FGCR-XXX" }));
            list.Add(currentTable);

            // Returns the eight tables in the order they were added. The list is stored once in
            // the static field and never rebuilt.
            return list;
        }

        /// <summary>
        ///  метод выполняет поиск типа устройства по коду CCC_Code в таблице соответствий
        /// </summary>
        public static string GetDeviceTypeByCode(string CCC_Code)
        {
            // Passes the full list of eight tables, so the search covers every table, not just one
            // family. Because some codes occur in several tables, or twice in one, which row
            // supplies the answer is decided inside CCCTableHelper. A null or unknown code is
            // forwarded here without any check.
            return CCCTableHelper.GetDeviceTypeByCode(tables, CCC_Code);
        }

        /// <summary>
        /// Returns the measure unit for a code within the given unit group. The search itself, and
        /// what comes back when the code is missing, are left to CCCTableHelper. This method only
        /// adds the shared tables to the call.
        /// </summary>
        public static MeasureUnitTypeEnum GetMeasureUnitByCCC(string CCC_Code, MeasureUnitGroupTypeEnum group)
        {
            return CCCTableHelper.GetMeasureUnitByCCC(tables, CCC_Code, group);
        }

        /// <summary>
        /// Returns the integrator limit for a code as a double. The settings object is forwarded
        /// unchanged and the value comes entirely from CCCTableHelper, so the tables' Qmax, Rmax
        /// and format figures reach the caller only through that helper.
        /// </summary>
        public static double GetIntegratorLimitValueByCCC(string CCC_Code, TableFieldSettings settings)
        {
            return CCCTableHelper.GetIntegratorLimitValueByCCC(tables, CCC_Code, settings);
        }
    }
}
