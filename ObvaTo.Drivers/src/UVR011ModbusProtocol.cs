/*
 * Changes only how a Modbus RTU response length is found from the function code in byte 1. All
 * other framing comes from ModBusRTUProtocol.
 */
using System.IO;

namespace ObvaTo.Drivers;

public class UVR011ModbusProtocol : ModBusRTUProtocol {

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length > 2) {
            var buffer = stream.GetBuffer();
            int count;
            // Bit 7 set marks an exception reply: address, function, code and a two-byte CRC.
            if ((buffer[1] & 0x80) > 0) {
                count = 5;
            } else {
                switch (buffer[1]) {
                    case ModBusRTUProtocol.ReadHoldingRegisters:
                    case ModBusRTUProtocol.ReadInputRegisters:
                        // The byte count in byte 2 plus address, function, count and two CRC
                        // bytes, so 4 data bytes give 9.
                        count = buffer[2] + 5;
                        break;
                    case 0x08:
                        // Function 0x08 with sub-function 80 05 carries its own length in byte 4;
                        // sub-function 80 03 is a fixed 14 bytes and any other is 8.
                        if (buffer[2] == 0x80 && buffer[3] == 0x05) {
                            count = buffer[4] + 7;
                        } else if (buffer[2] == 0x80 && buffer[3] == 0x03) {
                            count = 14;
                        } else {
                            count = 8;
                        }
                        break;
                    default:
                        count = buffer[2] + 5;
                        break;
                }
            }

            if (stream.Length >= count) {
                rInfo.ReviewedBytes = (int)stream.Length;
                rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
        }

        return rInfo;
    }
}
