/*
 * Abstract base for drivers that fill a caller-supplied byte list with read or write requests and
 * unpack answer bytes into unit descriptions, with a parameter-type check that reports success
 * unless a driver overrides it.
 */
#region Using directives
using System.Collections.Generic;
using ObvaTo.Data.Transport;
#endregion

namespace ObvaTo.Drivers.ObvaTo3
{
    abstract class Sp3Driver
    {
        internal bool NeedUseGetParamType { get; set; } = false;

        internal abstract int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request);
        internal abstract int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue);

        internal abstract int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite);

        internal virtual bool GetParamType(ClientTask myTask) => true;


    }
}
