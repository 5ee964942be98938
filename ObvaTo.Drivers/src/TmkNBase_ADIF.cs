/*
 * Sets up ArchiveDateIndexFinder for a task, always passing true as the base constructor's second
 * argument.
 */
using ObvaTo.Data; using ObvaTo;

namespace ObvaTo.Drivers
{
    public class TmkNBase_ADIF : ArchiveDateIndexFinder
    {
        public TmkNBase_ADIF(EquipTask equipTask) : base(equipTask, true)
        {
        }
    }
}
