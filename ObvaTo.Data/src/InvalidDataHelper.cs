/*
 * Converts invalid-data flags into the forms stored on archive rows. ToBitNumberGroup turns a flag
 * set into a labelled bit group, and GetDescription gives the text for a single bit position.
 * FillInvalidData recomputes the flags of each row through CalcIrcutskRow and writes both the raw
 * flags and the bit group into the row's InvalidData and InvalidData_Object members.
 */
using System.Collections.Generic;
using ObvaTo.Data.CalcAlritro;
using ObvaTo.Data.SpData;

namespace ObvaTo.Data
{
    public static class InvalidDataHelper
    {
        public static BitNumberGroup ToBitNumberGroup(this InvalidDataEnum invalidData)
        {
            // VspCommonHelper.GetBitArray splits the flag value's integer into bits, which are
            // shown zero-based under the label "НД".
            return new("НД", BitNumberStyleEnum.BitNumber, new BitNumberArray(VspCommonHelper.GetBitArray((int) invalidData)));
        }

        public static string GetDescription(int code)
        {
            // code is a bit position, so code 3 selects the flag with value 8 (1 << 3). When no
            // description exists, a fixed placeholder text is returned.
            return VspCommonHelper.GetDescription((InvalidDataEnum) (1 << code), false) ?? "<нет описания>";
        }

        public static void FillInvalidData(List<DbArchiveMeasureScheme> rows, SchemeInfo scheme, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnits)
        {
            if (rows.Count == 0) return;

            // Both members are looked up once from the first row's class info and reused for every
            // row, so all rows are expected to share that class.
            var classInfo = rows[0].ClassInfo;
            var invalidDataMember = classInfo.GetMember(DbArchiveMeasureScheme.StoreFields.InvalidData);
            var invalidDataObjectMember = classInfo.GetMember(DbArchiveMeasureScheme.StoreFields.InvalidData + "_Object");
            // Nothing is written unless both target members exist.
            if (invalidDataMember == null) return;
            if (invalidDataObjectMember == null) return;

            foreach (var amsc in rows)
            {
                var inv = new CalcIrcutskRow();
                // The row is filled from the archive record before Init, which takes the scheme,
                // and InvalidData is read only after both steps.
                inv.FillFromDbArchiveMeasureScheme(amsc, scheme, measureUnits);
                inv.Init(scheme);
                invalidDataMember.SetValue(amsc, inv.InvalidData);
                invalidDataObjectMember.SetValue(amsc, inv.InvalidData.ToBitNumberGroup());
            }
        }
    }
}
