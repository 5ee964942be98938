/*
 * Holds a serial port name, optionally with the modem definition the name was taken from.
 */
using ObvaTo.Data;

namespace ObvaTo.Services.TransportService
{
    class SerialPortFree
    {
        internal string Name { get; private set; }
        internal ModemDef Modem { get; private set; }

        /// <summary>
        /// Leaves Modem null, so only the port name is known.
        /// </summary>
        internal SerialPortFree(string name)
        {
            Name = name;
        }

        internal SerialPortFree(ModemDef modem)
        {
            Name = modem.ComPortName;
            Modem = modem;
        }
    }
}
