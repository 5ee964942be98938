/*
 * Carries the RTU driver's traffic as Modbus ASCII frames. Outgoing bytes get their address and
 * checksum filled before framing, and incoming frames are turned back into bytes before RTU
 * response handling runs.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class GallezaModBusASCIIDriver : GallezaModBusRTUDriver
    {
        public GallezaModBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] bytes = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(bytes, 0, data.RequestData, 0, bytes.Length);
            }

            // The last byte of the built request is dropped before the checksum and framing steps.
            byte[] reqData = new byte[data.RequestData.Length - 1];
            Array.Copy(data.RequestData, 0, reqData, 0, data.RequestData.Length - 1);
            if (Protocol.StuffRequest.After > 0)
            {
                // The checksum covers every byte before the trailing After slots and is written
                // into the last bytes of the trimmed buffer.
                byte[] bytes = Protocol.GetSum(ref reqData, 0, reqData.Length - Protocol.StuffRequest.After);
                Array.Copy(bytes, 0, reqData, reqData.Length - bytes.Length, bytes.Length);
            }

            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(reqData);
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
