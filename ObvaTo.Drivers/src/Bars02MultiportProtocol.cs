/*
 * Builds the ASCII command frames sent to the multiport adapter and checks its text replies.
 * PortSelect reads the internal port settings of a group connection through GetPortInfo and
 * formats them into one port-select command. IsNeedReconnect and IsActivationAdapterError scan the
 * received buffer for fixed markers, while Connect and Disconect return fixed byte sequences. All
 * members are static and keep no state between calls.
 */
using System;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол многопортового адаптера БАРС02м
    /// </summary>
    public class Bars02MultiportProtocol : Bars02Protocol
    {
        /// <summary>
        /// Port settings gathered from the connection; each field stays 0, and PortTitle stays
        /// null, when the matching connection value is absent.
        /// </summary>
        private struct PortInfo
        {
            public int Speed;
            public int StopBit;
            public int Parity;
            public int PortNumber;
            public string PortTitle;
        }

        /// <summary>
        /// Выбор порта
        /// </summary>
        /// <param name="connection"></param>
        /// <returns></returns>
        public static Byte[] PortSelect(DbGroupConnection connection)
        {
            PortInfo portInfo = GetPortInfo(connection);

            // A semicolon comes before the speed and tabs come after it; e.g. port 2, speed 9600,
            // stop bit 1 and parity 0 give #W;P2;9600\t1\t0$.
            string command = $"#W;P{portInfo.PortNumber};{portInfo.Speed}\t{portInfo.StopBit}\t{portInfo.Parity}$";
            Byte[] response = Encoding.ASCII.GetBytes(command);
            return response;
        }

        private static PortInfo GetPortInfo(DbGroupConnection connection)
        {
            PortInfo result = new PortInfo();
            if(connection.InternalComPort != null)
            {
                // Only the values 0, 1 and 2 set the port; any other value leaves PortNumber at 0
                // and PortTitle null, so the command then selects port 0.
                switch (connection.InternalComPort.Value)
                {
                    case 0:
                        result.PortNumber = 0;
                        result.PortTitle = "RS-232";
                        break;
                    case 1:
                        result.PortNumber = 1;
                        result.PortTitle = "RS-232 + RTS";
                        break;
                    case 2:
                        result.PortNumber = 2;
                        result.PortTitle = "RS-485";
                        break;
                    default:
                        break;
                }
            }
            if(connection.InternalComSpeed != null)
            {
                result.Speed = connection.InternalComSpeed.Value;
            }
            if (connection.InternalStopBits != null)
            {
                result.StopBit = connection.InternalStopBits.Value;
            }
            if (connection.InternalParity != null)
            {
                result.Parity = connection.InternalParity.Value;
            }
            return result;
        }

        public static bool IsNeedReconnect(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            // GetBuffer returns the whole backing array, not just Length bytes, so trailing zero
            // padding is trimmed before the search; any reply containing the port-select prefix
            // #W; gives true.
            if (Encoding.Default.GetString(receiveBuffer).Trim('\0').Contains("#W;")) return true;
            return false;
        }

        /// <summary>
        /// Если EQUIP возвращает что не активирован, то возвращаем true
        /// </summary>
        /// <param name="stream"></param>
        /// <returns></returns>
        public static bool IsActivationAdapterError(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            // Gives true whenever the marker is absent, including for an empty stream.
            if (!Encoding.Default.GetString(receiveBuffer).Trim('\0').Contains("#Y$")) return true;
            return false;
        }

        /// <summary>
        /// new hides the base Connect, so the bytes returned depend on the static type the call is
        /// made through.
        /// </summary>
        public static new Byte[] Connect()
        {
            return Encoding.ASCII.GetBytes("#S$");
        }

        public static Byte[] Disconect()
        {
            // Fixed ASCII sequence, the same on every call.
            return Encoding.ASCII.GetBytes("~~~^^^~~~");
        }
    }
}
