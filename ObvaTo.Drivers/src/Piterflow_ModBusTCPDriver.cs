/*
 * Sends Piterflow RTU requests over Modbus TCP: the RTU request built by the base class loses its
 * address placeholder and CRC bytes and gets a TCP header instead. Replies are reduced back to RTU
 * layout before the base parser runs.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Piterflow_ModBusTCPDriver : Piterflow_ModBusRTUDriver
    {
        #region Constructors

        // Собственный конструктор класса
        public Piterflow_ModBusTCPDriver (EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {

        }
        #endregion

        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            System.Collections.Generic.List< byte > request = new System.Collections.Generic.List< byte >();
            
            // Transaction and protocol identifiers are all zero.
            request.Add(0);
            request.Add(0);
            request.Add(0);
            request.Add(0);

            // The length field counts the address byte, the function and the data: an 8-byte RTU
            // request with two CRC bytes gives 6.
            request.Add((byte)((data.RequestData.Length - 2) >> 8));
            request.Add((byte)((data.RequestData.Length - 2) & 0x00FF));

            if (Protocol.StuffRequest.Before > 0)
            {
                byte[] adresMess = Protocol.GetAddress(this.Equip.EquipDef.BusAddress);
                request.AddRange(adresMess);
            }
            
            // Copies from index 1 to skip the zero address placeholder and drops the last two CRC
            // bytes; the address bytes come from GetAddress above.
            byte[] data2 = new byte[data.RequestData.Length - 3];
            System.Array.Copy(data.RequestData, 1, data2, 0, data.RequestData.Length - 3);
            request.AddRange(data2);
            
            data.RequestData = request.ToArray();
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            // Stripping the TCP framing first lets the base handler find the function and
            // exception bytes at RTU positions.
            data.ResponseData = ModBusTCPProtocol.GetClearedModbusRTU(data.ResponseData);
            
            base.OnProcessResponse(data);
        }

    }
}
