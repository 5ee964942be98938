/*
 * Serializes a request that carries a list of UpdateMessageData items to XML and back. Writing
 * adds each item's element to the request element, and reading collects every child element named
 * UpdateMessageData in document order.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services;

//Request:Ds\UpdateMessage
namespace ObvaTo.Services
{
    [VspContentIdent($@"{VspConstContentType.Request}:Ds\UpdateMessage")]
    public class DsUpdateMessageRequestContent: VspContentRequest {
        
        public List<UpdateMessageData> UpdateMessageDatas { get; set; }

        public DsUpdateMessageRequestContent() {
            this.UpdateMessageDatas = new List<UpdateMessageData>();
        }

        protected override void OnToXml(XElement xObject) {
            foreach (var engineDatasReportsItem in UpdateMessageDatas) {
                xObject.Add(engineDatasReportsItem.ToXml());
            }
        }

        protected override void OnFromXml(XElement xObject) {
            // Items are appended to the existing list, and children under any other name are
            // ignored.
            foreach (var engineDatasReportsItemElement in xObject.Elements(nameof(UpdateMessageData))) {
                this.UpdateMessageDatas.Add(UpdateMessageData.FromXml(engineDatasReportsItemElement));
            }
        }
    }
}
