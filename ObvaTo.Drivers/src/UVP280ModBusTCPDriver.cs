/*
 * Adapts the UVP-280 RTU driver to Modbus TCP by rewriting finished RTU frames into TCP frames and
 * converting replies before the inherited parsing.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class UVP280ModBusTCPDriver : UVP280ModBusRTUDriver
    {
        public UVP280ModBusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            List<byte> bytes = new List<byte>();
            bytes.Add(0); //Идентификатор транзакции.
            bytes.Add(0);
            bytes.Add(0); //Идентификатор протокола.
            bytes.Add(0);
            // The length is the RTU frame size minus its two trailing bytes. The copy drops the
            // leading address byte and those two bytes, so an 8-byte frame gives length 6 and 5
            // copied bytes.
            bytes.Add((byte)((data.RequestData.Length - 2) >> 8)); //Длина полезной нагрузки.
            bytes.Add((byte)((data.RequestData.Length - 2) & 0xFF));

            if (Protocol.StuffRequest.Before > 0)
            {
                //Добавляем адрес устройства.
                byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                bytes.AddRange(address);
            }
            byte[] newBuffer = new byte[data.RequestData.Length - 3];
            Array.Copy(data.RequestData, 1, newBuffer, 0, data.RequestData.Length - 3);
            bytes.AddRange(newBuffer);

            data.RequestData = bytes.ToArray();
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // The inherited parser reads the function byte at index 1, so the reply is converted
            // first.
            data.ResponseData = ModBusTCPProtocol.GetClearedModbusRTU(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
