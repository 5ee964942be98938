/*
 * Adapts the inherited RTU driver to Modbus ASCII framing. Outgoing requests get the bus address
 * and a sum written into them, then are encoded as an ASCII frame. Incoming frames are decoded to
 * bytes before the base response handling runs.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class RusFlow_ModbusASCIIDriver : RusFlow_ModbusRTUDriver
    {
        public RusFlow_ModbusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol)
            : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            if (this.Protocol.StuffRequest.Before > 0)
            {
                byte[] bytes = this.Protocol.GetAddress(this.Equip.EquipDef.BusAddress);
                Array.Copy(bytes, 0, data.RequestData, 0, bytes.Length);
            }

            // The working buffer is one byte shorter than the request. For example, an 8-byte
            // request with After = 1 gives a 7-byte buffer.
            byte[] buffer = new byte[data.RequestData.Length - 1];

            Array.Copy(data.RequestData, 0, buffer, 0, data.RequestData.Length - 1);

            if (this.Protocol.StuffRequest.After > 0)
            {
                // In that example the sum covers bytes 0 to 5 and is copied into the tail, ending
                // at index 6.
                byte[] sum = this.Protocol.GetSum(ref buffer, 0, buffer.Length - this.Protocol.StuffRequest.After);
                Array.Copy(sum, 0, buffer, buffer.Length - sum.Length, sum.Length);
            }

            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(buffer);
        }

        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            // The payload starts after three header bytes, and its length is the count byte
            // at index 2.
            byte[] responseData =
                data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();

            // Each pair is swapped, so AA BB CC DD becomes BB AA DD CC; odd-length payloads stay
            // unswapped.
            if (responseData.Length % 2 == 0)
                for (int i = 0; i < responseData.Length; i += 2)
                    Array.Reverse(responseData, i, 2);

            return responseData;
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // The ASCII frame is decoded first so the base processing works on raw bytes.
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
