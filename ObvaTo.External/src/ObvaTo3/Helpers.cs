/*
 * Defines three small internal helper types. ObvaTo3ModeTsrv010 is a fixed, read-only table in
 * which each row links one equipment value id to up to three other ids, and GetIdByEquipType picks
 * one of those ids by a source equipment type number. CorrectSp3FieldNameResult holds a field name
 * with two flags. ObvaTo3TableFieldLink pairs a source table field with a destination table field
 * and a part number.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ObvaTo.Data;

namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// The constructor sets both flags to true, so a caller has to clear them explicitly; FieldName
    /// stays null until it is assigned.
    /// </summary>
    internal class CorrectSp3FieldNameResult
    {
        internal bool IsSp3FieldNeed { get; set; }
        internal bool IsSp4FieldNeed { get; set; }
        internal string FieldName { get; set; }
        internal CorrectSp3FieldNameResult()
        {
            IsSp3FieldNeed = true;
            IsSp4FieldNeed = true;
        }

    }

    internal class ObvaTo3ModeTsrv010
    {
        /// <summary>
        /// The static constructor fills this once, before the type is first used. EquipValueId
        /// values 1, 2 and 3 each occur in two rows, so a search on that column alone can match
        /// more than one row.
        /// </summary>
        internal static ReadOnlyCollection<ObvaTo3ModeTsrv010> Modes { get; private set; }

        internal int? EquipValueId { get; private set; }

        internal int? Mt200Ds_Id { get; private set; }

        internal int? Tsrv010_Id { get; private set; }

        internal int? Tsrv010m_Id { get; private set; }

        private ObvaTo3ModeTsrv010(int? equipValueId, int? mt200Ds_Id, int? tsrv010_Id, int? tsrv010m_Id)
        {
            EquipValueId = equipValueId;
            Mt200Ds_Id = mt200Ds_Id;
            Tsrv010_Id = tsrv010_Id;
            Tsrv010m_Id = tsrv010m_Id;
        }

        /// <summary>
        /// For the row (3, 19, 1, 91), passing 27 yields 1, passing 26 yields 19 and passing 46
        /// yields 91. For the row (67, null, 5, 95), passing 26 yields null.
        /// </summary>
        internal int? GetIdByEquipType(int sourceEquipTypeId)
        {
            switch (sourceEquipTypeId)
            {
                case 26: return Mt200Ds_Id;
                case 27: return Tsrv010_Id;
                case 46: return Tsrv010m_Id;
            }
            return null;
        }

        /// <summary>
        /// A row with a null column returns null for the matching type, exactly as an unknown type
        /// number does, so callers cannot tell the two cases apart.
        /// </summary>
        static ObvaTo3ModeTsrv010()
        {
            Modes = new ReadOnlyCollection<ObvaTo3ModeTsrv010>(new List<ObvaTo3ModeTsrv010>
            {
                new ObvaTo3ModeTsrv010(3, 19, 1, 91),
                new ObvaTo3ModeTsrv010(19, 20, 2, 92),
                new ObvaTo3ModeTsrv010(35, 21, 3, 93),
                new ObvaTo3ModeTsrv010(51, 22, 4, 94),
                new ObvaTo3ModeTsrv010(67, null, 5, 95),
                new ObvaTo3ModeTsrv010(83, null, 6, 96),
                new ObvaTo3ModeTsrv010(99, null, 7, 97),
                new ObvaTo3ModeTsrv010(1, 23, 8, 98),
                new ObvaTo3ModeTsrv010(17, 24, 9, 99),
                new ObvaTo3ModeTsrv010(33, 25, 10, 100),
                new ObvaTo3ModeTsrv010(49, 26, 11, 101),
                new ObvaTo3ModeTsrv010(65, null, 12, 102),
                new ObvaTo3ModeTsrv010(81, null, 13, 103),
                new ObvaTo3ModeTsrv010(2, 27, 14, 104),
                new ObvaTo3ModeTsrv010(18, null, 15, 105),
                new ObvaTo3ModeTsrv010(34, null, 16, 106),
                new ObvaTo3ModeTsrv010(113, null, 89, 109),
                new ObvaTo3ModeTsrv010(114, null, null, null),
                new ObvaTo3ModeTsrv010(4, null, null, null),
                new ObvaTo3ModeTsrv010(5, null, null, null),
                new ObvaTo3ModeTsrv010(6, null, null, null),
                new ObvaTo3ModeTsrv010(1, 29, null, null),
                new ObvaTo3ModeTsrv010(2, 30, null, null),
                new ObvaTo3ModeTsrv010(3, 28, null, null),
                new ObvaTo3ModeTsrv010(null, null, 17, 107),
                new ObvaTo3ModeTsrv010(null, null, 18, 108),



            });
        }

    }

    internal class ObvaTo3TableFieldLink
    {
        internal ObvaTo3TableField SourceField { get; set; }
        internal ObvaTo3TableField DestinationField { get; set; }
        internal int Part { get; set; }

        internal ObvaTo3TableFieldLink(ObvaTo3TableField sourceField, ObvaTo3TableField destinationField, int part)
        {
            SourceField = sourceField;
            DestinationField = destinationField;
            Part = part;
        }
    }
}
