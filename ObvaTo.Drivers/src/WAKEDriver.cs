using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер приборов с протоколом WAKE. Описание их параметров в комплекс не входит: запросы не поддерживаются.
    /// </summary>
    public class WAKEDriver : Driver
    {
        public WAKEDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected override void OnProcessRequest(ProcessRequestData data)
        {
            data.Error = ErrorEnum.FunctionNotSupported;
        }

        protected override void OnProcessResponse(ProcessResponseData data)
        {
            data.Error = ErrorEnum.FunctionNotSupported;
        }
    }
}
