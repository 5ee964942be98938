using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ModBus TCP: запрос ModBus RTU в кадре с заголовком MBAP
    /// </summary>
    public class GallezaModBusTCPDriver : GallezaModBusRTUDriver
    {
        public GallezaModBusTCPDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        /// <summary>
        /// Заголовок MBAP (номер транзакции и протокола - нули, длина), адрес, затем кадр RTU без адреса и CRC
        /// </summary>
        protected override void OnCompleteRequestData(ProcessRequestData data)
        {
            var bytes = new List<byte> { 0, 0, 0, 0, (byte)((data.RequestData.Length - 2) >> 8), (byte)((data.RequestData.Length - 2) & 0xFF) };
            bytes.AddRange(Protocol.GetAddress(Equip.EquipDef.BusAddress));
            var tempData = new byte[data.RequestData.Length - 3];
            Array.Copy(data.RequestData, 1, tempData, 0, tempData.Length);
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
