/*
 * Carries the pieces needed to load one measurement point's archive: its equipment and type info,
 * the point and its scheme info, the time span, measure units keyed by group type, and the loaded
 * archive rows.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.WebService.Helpers
{
    class LoadDataArchiveInfo
    {
        internal DbEquip Equip { get; set; }

        internal DbMeasureScheme Point { get; set; }

        internal SchemeInfo PointInfo { get; set; }

        internal EquipTypeInfo EquipTypeInfo { get; set; }

        internal ArchiveTimeSpan TableSpan { get; set; }

        internal Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> Mu { get; set; }

        internal List<DbArchiveMeasureScheme> Rows { get; set; }
    }
}
