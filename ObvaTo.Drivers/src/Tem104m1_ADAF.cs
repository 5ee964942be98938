/*
 * Variant of Tem104m_ADAF that keeps its record counts, date parsing and request building, and
 * changes only where each archive starts in memory: 0 for parameter 1500, 22600 for 1501, 33900
 * otherwise.
 */
using System.Diagnostics.CodeAnalysis;
using ObvaTo.Data; using ObvaTo;

namespace ObvaTo.Drivers
{
    public class Tem104m1_ADAF : Tem104m_ADAF
    {
        public Tem104m1_ADAF(EquipTask equipTask, int recordSize) : base(equipTask, recordSize)
        {
        }

        protected override long archiveStartAddressInMemory
        {
            get
            {
                switch (equipTask.ReqParam.ParamNumber)
                {
                    case 1500:
                        return 0;
                    case 1501:
                        return 22600;
                    default:
                        return 33900;
                }
            }
        }

    }
}
