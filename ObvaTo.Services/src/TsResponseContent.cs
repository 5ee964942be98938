/*
 * Response content tagged Ts\Old that keeps every base default, including GetData.
 */
namespace ObvaTo.Services {   
    [VspContentIdent($@"{VspConstContentType.Response}:Ts\Old")]
    public class TsResponseContent : TsResponseContentBase {

        public TsResponseContent() {
            
        }
    }
}
