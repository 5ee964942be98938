/*
 * Builds and reads the setup exchange of a UsrGprs730 adapter. decode turns a reply into an
 * adapter id. PortSelect turns a connection's stored serial settings into an 8-byte command ending
 * in a byte checksum.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Drivers;

public class UsrGprs730Protocol {

    public static UsrGprs730SysInfo decode(MemoryStream stream) {
        // Reads the whole stream as code page 1251 text and trims NULs; an empty or whitespace
        // reply yields null.
        string serialString = Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Trim('\0');
        UsrGprs730SysInfo info=null;
        if (stream.Length > 0 && !serialString.IsNullOrWhiteSpace()) {
            info = new UsrGprs730SysInfo() { AdapterId = serialString };
        }

        return info;
    }

    struct PortInfo {
        public int Speed;
        public int DataBit;
        public int StopBit;
        public int Parity;
    }

    public static byte[] PortSelect(DbGroupConnection connection) {
        var portInfo = GetPortInfo(connection);

        // The frame is 55 AA 55, then three speed bytes high first, one settings byte and the sum.
        List<byte> buffer = new() {
            0x55,
            0xAA,
            0x55
        };

        //speed
        buffer.Add((byte)(portInfo.Speed >> 16 & 0xFF));
        buffer.Add((byte)(portInfo.Speed >> 8 & 0xFF));
        buffer.Add((byte)(portInfo.Speed & 0xFF));

        //byte check
        byte dataByte = (byte)((portInfo.Parity > 0 ? portInfo.Parity - 1 : 0) << 4 | (portInfo.Parity > 0 ? 1 : 0) << 3 | (portInfo.StopBit - 1) << 2 | portInfo.DataBit);
        // The settings byte holds parity-1 in bits 4–5, a parity-on flag in bit 3, stop bits-1 in
        // bit 2 and DataBit in bits 0–1; no parity with one stop bit gives 0x03.
        buffer.Add(dataByte);

        //sum
        byte sum = 0;
        // Sums only the speed and settings bytes: speed 9600 (00 25 80) with settings 0x03 gives
        // 0xA8.
        for (var i = 0; i < 4; i++) {
            sum += buffer[i + 3];
        }
        buffer.Add(sum);

        return buffer.ToArray();
    }

    static PortInfo GetPortInfo(DbGroupConnection connection) {
        PortInfo portInfo = new();

        // A null setting leaves its field at zero, while DataBit is always 3.
        if (connection.InternalComSpeed.HasValue)
            portInfo.Speed = connection.InternalComSpeed.Value;

        if (connection.InternalStopBits.HasValue)
            portInfo.StopBit = connection.InternalStopBits.Value;

        if (connection.InternalParity.HasValue)
            portInfo.Parity = connection.InternalParity.Value;

        portInfo.DataBit = 3;

        return portInfo;
    }
}
