/*
 * Turns frames of VoStok_ModbusRTUDriver into Modbus TCP. Each request gets a TCP header in place
 * of its first byte and last two bytes, and each response is converted back to RTU form before the
 * base parser reads it.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class VoStok_ModbusTCPDriver : VoStok_ModbusRTUDriver
    {
        public VoStok_ModbusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) :
            base(equipTypeInfo, protocol)
        {}

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            var bytes = new List<byte>();

            bytes.Add(0x00);
            bytes.Add(0x00);
            bytes.Add(0x00);
            bytes.Add(0x00);
            // The length field, high byte first, is the frame length minus 2: an 8-byte frame
            // gives 0x00, 0x06.
            bytes.Add((byte)((data.RequestData.Length - 2) >> 8));
            bytes.Add((byte)((data.RequestData.Length - 2) & 0xFF));

            if (Protocol.StuffRequest.Before > 0)
            {
                var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                bytes.AddRange(address);
            }

            // Copies bytes 1 to Length - 3, dropping the first byte and the last two.
            var tempData = new byte[data.RequestData.Length - 3];
            Array.Copy(data.RequestData, 1, tempData, 0, data.RequestData.Length - 3);
            bytes.AddRange(tempData);

            data.RequestData = bytes.ToArray();
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            data.ResponseData = ModBusTCPProtocol.GetClearedModbusRTU(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
