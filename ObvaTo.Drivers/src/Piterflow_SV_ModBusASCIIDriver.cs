/*
 * Runs the Piterflow SV RTU driver over Modbus ASCII: the base request gets the bus address and a
 * checksum and is encoded as an ASCII frame. Each reply is decoded back to bytes before the base
 * class processes it.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Piterflow_SV_ModBusASCIIDriver : Piterflow_SV_ModBusRTUDriver
    {
        #region Constructors

        // Собственный конструктор класса
        public Piterflow_SV_ModBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }
        #endregion


        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // When leading bytes are reserved, the bus address overwrites the first bytes of the
            // base request.
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] adresMess = Protocol.GetAddress(this.Equip.EquipDef.BusAddress);
                System.Array.Copy(adresMess, 0, data.RequestData, 0, adresMess.Length);
            }

            // The last byte of the base request is dropped before the checksum is placed at the
            // end.
            byte[] dataWithChecksume = new byte[data.RequestData.Length - 1];
            System.Array.Copy(data.RequestData, 0, dataWithChecksume, 0, (data.RequestData.Length - 1));

            if (Protocol.StuffRequest.After > 0)
            {
                // The checksum covers all but the last StuffRequest.After bytes and is written
                // over the tail of the buffer.
                byte[] checksum = Protocol.GetSum(ref dataWithChecksume, 0, dataWithChecksume.Length - Protocol.StuffRequest.After);
                System.Array.Copy(checksum, 0, dataWithChecksume, dataWithChecksume.Length - checksum.Length, checksum.Length);
            }

            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(dataWithChecksume);
           
        }



        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // The reply is converted to bytes before the base handler reads it.
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
