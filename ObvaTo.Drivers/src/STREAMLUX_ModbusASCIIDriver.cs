/*
 * Modbus ASCII driver built on the STREAMLUX RTU driver. Outgoing requests get the bus address and
 * checksum, then are encoded as an ASCII frame. Incoming ASCII frames are decoded back to bytes
 * before the inherited response handling runs, and data bytes are swapped within each two-byte
 * pair.
 */
using System;
using System.Linq;
using ObvaTo.Data;


namespace ObvaTo.Drivers
{
    public class STREAMLUX_ModbusASCIIDriver : STREAMLUX_ModbusRTUDriver
    {
        #region Constructors

        ///<inheritdoc />
        public STREAMLUX_ModbusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }
        #endregion

        #region Protocol

        #region RequestHelper

        ///<inheritdoc />
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // When Protocol asks for leading bytes, the address from GetAddress overwrites the
            // start of the request.
            if (Protocol.StuffRequest.Before > 0)
            {
                var addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
                Array.Copy(addr, 0, data.RequestData, 0, addr.Length);
            }

            // The last byte is dropped, so an 8-byte request becomes 7 bytes.
            var requestData = new byte[data.RequestData.Length - 1];
            Array.Copy(data.RequestData, 0, requestData, 0, data.RequestData.Length - 1);

            if (Protocol.StuffRequest.After > 0)
            {
                // The sum covers all but the last After bytes and is written over the end of the
                // request. With After = 1 on 7 bytes, it covers bytes 0–5.
                var crc = Protocol.GetSum(ref requestData, 0, requestData.Length - Protocol.StuffRequest.After);
                Array.Copy(crc, 0, requestData, requestData.Length - crc.Length, crc.Length);
            }

            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(requestData);
        }
        #endregion

        #region ProcessHelper
        internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
        {
            // Skips address, function and byte count and takes the declared count. Bytes
            // within each pair are swapped, so AA BB CC DD becomes BB AA DD CC. An odd length is
            // left unswapped.
            var responseData = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
            if (responseData.Length % 2 == 0)
                for (var i = 0; i < responseData.Length; i += 2)
                    Array.Reverse(responseData, i, 2);
            return responseData;
        }



        ///<inheritdoc />
        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // The ASCII frame is turned back into binary bytes first, so the inherited processing
            // receives bytes.
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
        #endregion

        #endregion
    }
}
