/*
 * Response content registered under the "Response:Base" id, adding a request id and an error code
 * that are written as XML attributes only when they differ from their defaults.
 */
using System.Xml.Linq;

namespace ObvaTo.Data
{
  [VspContentIdent(VspContent.Response)]
  public class VspContentResponse : VspContent
  {
    public VspContentResponse()
    {
      Error = ErrorEnum.Unknown;
    }
    public VspContentResponse(ErrorEnum error)
    {
      Error = error;
    }

    public int RequestId { get; set; }

    public ErrorEnum Error { get; set; }

    protected override void OnToXml(XElement xObject)
    {
      // Unknown and a request id of 0 are left out of the XML.
      if (Error != ErrorEnum.Unknown)
        xObject.SetAttributeValue("error", ((int)Error).ToString());

      if (RequestId != 0)
        xObject.SetAttributeValue("requestId", RequestId.ToString());
    }

    protected override void OnFromXml(XElement xObject)
    {
      XAttribute xAttr;

      // Absent attributes keep the current values, which for an instance made by the parameterless
      // constructor are Unknown and 0.
      if ((xAttr = xObject.Attribute("error")) != null)
        Error = (ErrorEnum)int.Parse(xAttr.Value);
      if ((xAttr = xObject.Attribute("requestId")) != null)
        RequestId = int.Parse(xAttr.Value);
    }
  }
}
