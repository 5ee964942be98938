/*
 * Declares the XML response content registered under the Response:Ds\UpdateMessage identifier; it
 * adds no fields and leaves both XML directions to the base class.
 */
namespace ObvaTo.Services
{
    #region Ds
    [VspContentIdent("Response:Ds\\UpdateMessage")]
    public class DsUpdateMessageResponseContent : VspContentResponse
    {
        protected override void OnToXml(System.Xml.Linq.XElement xObject)
        {
            base.OnToXml(xObject);
        }
        protected override void OnFromXml(System.Xml.Linq.XElement xObject)
        {
            base.OnFromXml(xObject);
        }
    }
    #endregion
}
