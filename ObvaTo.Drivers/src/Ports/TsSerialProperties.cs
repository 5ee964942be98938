/*
 * Holds a copy of a serial port's line settings so a driver can change some of them and then put
 * them back. FromSerialPort takes the copy and remembers the port, the caller edits the
 * properties, FlushStream drains bytes already written through that remembered port, and
 * ToSerialPort writes the values to a port.
 */
using System.IO.Ports;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.Ports
{
    /// <summary>
    /// Настройки последовательного порта, которые драйвер может изменить перед передачей и после неё
    /// </summary>
    public class TsSerialProperties
    {
        /// <summary>
        /// Set only by FromSerialPort; an instance built any other way keeps it null, and
        /// FlushStream then does nothing.
        /// </summary>
        private SerialPort serialPort;

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public StopBits StopBits { get; set; }
        public Parity Parity { get; set; }
        public Handshake Handshake { get; set; }
        public bool DtrEnable { get; set; }
        public bool RtsEnable { get; set; }
        public int WriteTimeout { get; set; }

        public static TsSerialProperties FromSerialPort(SerialPort serialPort)
        {
            return new TsSerialProperties
            {
                serialPort = serialPort,
                BaudRate = serialPort.BaudRate,
                DataBits = serialPort.DataBits,
                StopBits = serialPort.StopBits,
                Parity = serialPort.Parity,
                Handshake = serialPort.Handshake,
                DtrEnable = serialPort.DtrEnable,
                RtsEnable = serialPort.RtsEnable,
                WriteTimeout = serialPort.WriteTimeout,
            };
        }

        /// <summary>
        /// Передача в порт изменённых настроек
        /// </summary>
        public void ToSerialPort(SerialPort serialPort, EquipDef equipDef)
        {
            // Each setting is assigned only when it differs, because on an open port every
            // assignment takes effect at once, so unchanged values cause no reconfiguration.
            if (serialPort.BaudRate != BaudRate) serialPort.BaudRate = BaudRate;
            if (serialPort.DataBits != DataBits) serialPort.DataBits = DataBits;
            if (serialPort.StopBits != StopBits) serialPort.StopBits = StopBits;
            if (serialPort.Parity != Parity) serialPort.Parity = Parity;
            if (serialPort.Handshake != Handshake) serialPort.Handshake = Handshake;
            if (serialPort.DtrEnable != DtrEnable) serialPort.DtrEnable = DtrEnable;
            if (serialPort.RtsEnable != RtsEnable) serialPort.RtsEnable = RtsEnable;
            if (serialPort.WriteTimeout != WriteTimeout) serialPort.WriteTimeout = WriteTimeout;
        }

        /// <summary>
        /// Дождаться передачи уже записанных в порт байт (до смены настроек)
        /// </summary>
        public void FlushStream()
        {
            // BaseStream requires an open port; calling this before ToSerialPort keeps pending
            // bytes from going out under the new settings.
            serialPort?.BaseStream.Flush();
        }
    }
}
