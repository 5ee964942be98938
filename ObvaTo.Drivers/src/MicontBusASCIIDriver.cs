/*
 * Adds ASCII framing to the base RTU driver. Outgoing requests get the bus address and checksum
 * written into the binary request, and the result is encoded as an ASCII frame. Incoming ASCII
 * frames are decoded back to bytes before the base response handling runs.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class MicontBusASCIIDriver : MicontBusRTUDriver
    {
        public MicontBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            //// Формирование байтов для протокола Micont входящих в расчет контрольной суммы
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(address, 0, data.RequestData, 0, address.Length);
            }

            // The last request byte is dropped. The checksum then covers all but the last
            // StuffRequest.After bytes of this copy and is written over its final bytes.
            byte[] requestDataTmp = new byte[data.RequestData.Length - 1];
            Array.Copy(data.RequestData, 0, requestDataTmp, 0, data.RequestData.Length - 1);

            //// Заполнение байтами за контрольной суммой (байты, не входящие в расчет контрольной суммы - напр., номер device)
            if (Protocol.StuffRequest.After > 0)
            {
                var sum = Protocol.GetSum(ref requestDataTmp, 0, requestDataTmp.Length - Protocol.StuffRequest.After);
                Array.Copy(sum, 0, requestDataTmp, requestDataTmp.Length - sum.Length, sum.Length);
            }

            data.RequestData = MicontBusASCIIProtocol.BytesToMiconBusASCIIFrame(requestDataTmp);
        }
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Decoding must come first, because the base handler parses binary bytes.
            data.ResponseData = MicontBusASCIIProtocol.MicontBusASCIIFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
