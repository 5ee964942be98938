/*
 * Runs the Piterflow RTU driver over Modbus ASCII. The RTU-style request built by the base class
 * gets the bus address and a checksum, and is then encoded as an ASCII frame. Each reply is
 * decoded from its ASCII frame back to bytes before the RTU parsing in the base class sees it.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Piterflow_ModBusASCIIDriver : Piterflow_ModBusRTUDriver
    {
        #region Constructors

        // Собственный конструктор класса
        public Piterflow_ModBusASCIIDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }
        #endregion

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            // When the protocol reserves leading bytes, the bus address overwrites the request's
            // first bytes, which the base request leaves as a zero placeholder.
            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] adresMess = Protocol.GetAddress(this.Equip.EquipDef.BusAddress);
                System.Array.Copy(adresMess, 0, data.RequestData, 0, adresMess.Length);
            }

            // One of the two trailing zero CRC bytes of the base request is dropped, leaving a
            // shorter tail for the checksum computed below.
            byte[] dataWithChecksume = new byte[data.RequestData.Length - 1];
            System.Array.Copy(data.RequestData, 0, dataWithChecksume, 0, (data.RequestData.Length - 1));

            if (Protocol.StuffRequest.After > 0)
            {
                // GetSum covers everything except the last StuffRequest.After bytes, and its
                // result is written over the end of the buffer.
                byte[] checksum = Protocol.GetSum(ref dataWithChecksume, 0, dataWithChecksume.Length - Protocol.StuffRequest.After);
                System.Array.Copy(checksum, 0, dataWithChecksume, dataWithChecksume.Length - checksum.Length, checksum.Length);
            }

            data.RequestData = ModBusAsciiProtocol.BytesToModBusAsciiFrame(dataWithChecksume);
        }



        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Decoding must come first: the base handler reads the function and exception bytes at
            // RTU positions 1 and 2.
            data.ResponseData = ModBusAsciiProtocol.ModbusAsciiFrameToBytes(data.ResponseData);
            base.OnProcessResponse(data);
        }
    }
}
