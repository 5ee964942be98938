/*
 * Pairs an archive MeasureParam with a current one, optionally tied to a node's equipment. It
 * prints them as "archive - current", with a placeholder word for either side that is null.
 */
namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class MeasureParamTuple
    {
        public MeasureParam Archive { get; set; }
        public MeasureParam Current { get; set; }
        public DbNodeEquip NodeEquip { get; set; }

        public MeasureParamTuple()
        {}

        public MeasureParamTuple(MeasureParam archive, MeasureParam current)
        {
            Archive = archive;
            Current = current;
        }

        public override string ToString()
        {
            return string.Format(@"{0} - {1}", Archive != null ? Archive.ToString() : "Нет", Current != null ? Current.ToString() : "Нет");
        }
    }
}
