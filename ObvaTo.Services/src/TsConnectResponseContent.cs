//Response:Ts\Connect
namespace ObvaTo.Services {
    [VspContentIdent($@"{VspConstContentType.Response}:Ts\Connect")]
    public class TsConnectResponseContent: TsResponseContentBase {

        /// <summary>
        /// Replaces the base default GetData with Connect, which OnToXml writes as the CommandType
        /// attribute.
        /// </summary>
        public TsConnectResponseContent() {
            this.CommandType = TransportServiceCommandEnum.Connect;
        }
    }
}
