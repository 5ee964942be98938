/*
 * Bundles a scheme parameter with its archive and current measure parameters and an optional node
 * equipment record.
 */
using System.Linq;

using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemeParamInfo
    {
        public SchemeParamInfo SchemeParam { get; private set; }
        public MeasureParam ArchiveMeasureParam { get; private set; }
        public MeasureParam CurrentMeasureParam { get; private set; }
        public DbNodeEquip NodeEquip { get; private set; }

        public MeasureParam[] ArchiveAndCurrentParams
        {
            get
            {
                var list = new[] { ArchiveMeasureParam, CurrentMeasureParam };
                // Distinct runs before the null filter. If both slots hold equal parameters, one
                // element comes back, and with both null the array is empty. When the two differ,
                // archive comes before current.
                return list.Distinct().Where(it => it != null).ToArray();
            }
        }

        public MeasureSchemeParamInfo(SchemeParamInfo schemeParam, MeasureParam archiveMeasureParam, MeasureParam currentMeasureParam, DbNodeEquip nodeEquip = null)
        {
            SchemeParam = schemeParam;
            ArchiveMeasureParam = archiveMeasureParam;
            CurrentMeasureParam = currentMeasureParam;

            NodeEquip = nodeEquip;
        }

        public override string ToString()
        {
            return SchemeParam.ToString();
        }
    }
}
