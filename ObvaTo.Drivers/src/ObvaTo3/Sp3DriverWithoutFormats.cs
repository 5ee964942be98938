/*
 * Gives a whole set of device drivers one shared behaviour: every read request, write request and
 * reply parse is refused. Each override calls NotSupported, which writes a fixed answer line into
 * the task and returns the format-disabled error code. Callers therefore see the same result
 * whichever step they reach.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Драйвер СП3 прибора, описание протокола которого в комплекс не входит:
    /// ни один формат параметра не поддерживается (ответ "Функция не поддерживается").
    /// </summary>
    internal abstract class Sp3DriverWithoutFormats : Sp3Driver
    {
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request) => NotSupported(myTask);

        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue) => NotSupported(myTask);

        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite) => NotSupported(myTask);

        private static int NotSupported(ClientTask myTask)
        {
            // The answer keeps the field shape used for real values (tab, text, form feed), so it
            // is read the same way as any other answer.
            myTask.m_Answer = "\tФункция не поддерживается\f";
            // The ErrorEnum value is returned as its int code.
            return (int)ErrorEnum.FormatDisabled;
        }
    }

    /// <summary>
    /// These sealed drivers declare no members. They differ only by type, and all their behaviour
    /// comes from Sp3DriverWithoutFormats.
    /// </summary>
    internal sealed class Sp3Driver_ApzTs11 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Elf : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Esco_mtr_06 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Eu20m : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Im2300 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_ModBus : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Pch3Art : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ro2m : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ro2vent : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Rslc : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv010 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv010m : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv020 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv026 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv026m : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv027 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv030 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv034 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv042 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv043 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ursv010m : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Vkt5 : Sp3DriverWithoutFormats { }

    // Драйверы, чьи файлы не собираются: их таблицы форматов, коды ошибок и команд в комплекс не входят (см. ObvaTo.Drivers.csproj)
    internal sealed class Sp3Driver_Ivk102 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ivk103 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ro2 : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Rt : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Tsrv024m_plus : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ursv5xx : Sp3DriverWithoutFormats { }
    internal sealed class Sp3Driver_Ursv5xxC : Sp3DriverWithoutFormats { }
}
