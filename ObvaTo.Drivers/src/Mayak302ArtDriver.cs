using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер тепловычислителя Маяк-302 Арт. Описание его параметров в комплекс не входит: запросы не поддерживаются.
    /// </summary>
    public class Mayak302ArtDriver : Driver
    {
        public Mayak302ArtDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.Mayak)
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
