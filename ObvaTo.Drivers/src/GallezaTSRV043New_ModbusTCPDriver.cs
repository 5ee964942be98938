/*
 * Wraps each outgoing request from the GallezaTSRV043New base driver in a Modbus TCP header and
 * hands the base driver a reworked reply. OnCompleteRequestData replaces RequestData on every
 * request, and OnProcessResponse rewrites ResponseData before the base handles it.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class GallezaTSRV043New_ModbusTCPDriver : GallezaTSRV043NewDriver
    {
        public GallezaTSRV043New_ModbusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            List<byte> requestDataList = new List<byte>();

            // The header is four zero bytes, then a byte count written high byte first. The count
            // is the request length minus 2, so an 8-byte request gives 6.
            requestDataList.Add(0);
            requestDataList.Add(0);
            requestDataList.Add(0);
            requestDataList.Add(0);
            requestDataList.Add((byte)((data.RequestData.Length - 2) >> 8));
            requestDataList.Add((byte)((data.RequestData.Length - 2) & 0xFF));

            //Если в протоколе в пакете запроса до указано, что нужно вставлять адрес - вставляем
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                requestDataList.AddRange(addr);
            }

            // Пропускаем 2 байта CRC (они нам не нужны)
            var buffer = new byte[data.RequestData.Length - 3];
            // Everything except the first byte and the last two is kept, so an 8-byte request
            // contributes 5 bytes here.
            System.Array.Copy(data.RequestData, 1, buffer, 0, data.RequestData.Length - 3);
            requestDataList.AddRange(buffer);

            data.RequestData = requestDataList.ToArray();
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Base parsing gets the array that GetClearedModbusRTU returns, not the raw TCP reply.
            data.ResponseData = ModBusTCPProtocol.GetClearedModbusRTU(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
