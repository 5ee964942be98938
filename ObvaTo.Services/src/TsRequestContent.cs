/*
 * Request content tagged Ts\Old that keeps every base default, including GetData.
 */
namespace ObvaTo.Services {
    [VspContentIdent($@"{VspConstContentType.Request}:Ts\Old")]
    public class TsRequestContent : TsRequestContentBase {

        public TsRequestContent() {

        }
    }
}
