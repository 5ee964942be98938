//Request:Ts\Connect
namespace ObvaTo.Services {
    [VspContentIdent($@"{VspConstContentType.Request}:Ts\Connect")]
    public class TsConnectRequestContent: TsRequestContentBase {
               
        /// <summary>
        /// Overrides the base default GetData with Connect, so the serialized CommandType attribute
        /// reads Connect.
        /// </summary>
        public TsConnectRequestContent() {
            this.CommandType = TransportServiceCommandEnum.Connect;
        }
    }
}
