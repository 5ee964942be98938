/*
 * Builds a command for the data collection service, with an optional request id and a list of
 * per-request entries, and converts it to and from XML by hand. ToXml writes Type as an attribute,
 * and writes RequestId and a Requests wrapper only when they are present; each entry is written by
 * RequestDataService.ToXml. FromXml checks the root name and reads the same layout back, so
 * element names must match on both sides.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace ObvaTo.Data
{
	// Запрос службе сбора данных

	public class RemoteDataServiceRequest
	{
		[XmlAttribute]
		public DataServiceCommandEnum Type;
		public int? RequestId;
		// Информация запросов сбора
		public List<RequestDataService> Requests = new List<RequestDataService>();

		public XElement ToXml()
		{
			XElement xObject = null;
			xObject = new XElement(XName.Get("RemoteDataServiceRequest"));
			xObject.SetAttributeValue(XName.Get("Type"), Type.ToString());
			if (RequestId != null)
				xObject.Add(new XElement(XName.Get("RequestId"), RequestId.ToString()));
			// An empty list writes no Requests element. FromXml then leaves the list empty, so the
			// round trip still matches.
			if (Requests.Count > 0)
			{
				XElement xRequests = new XElement(XName.Get("Requests"));
				foreach (var req in Requests)
				{
					var xDataService = req.ToXml();
					xRequests.Add(xDataService);
				}
				xObject.Add(xRequests);
			}
			
			return xObject;
		}

		public static RemoteDataServiceRequest FromXml(XElement xObject)
		{
			if (xObject.Name != XName.Get("RemoteDataServiceRequest"))
			{
				// Any other root name is rejected, and that name becomes the exception message.
				throw new System.ArgumentException(xObject.Name.LocalName);
			}
			var obj = new RemoteDataServiceRequest();
			XAttribute xAttr;
			if ((xAttr = xObject.Attribute(XName.Get("Type"))) != null)
			{
				// An unrecognised Type value is ignored, which leaves the enum's default value
				// instead of failing.
				if (System.Enum.TryParse(xAttr.Value, out DataServiceCommandEnum enumVal))
				{
					obj.Type = enumVal;
				}
			}
			XElement xElement = null;
			if ((xElement = xObject.Element(XName.Get("RequestId"))) != null)
				obj.RequestId = int.Parse(xElement.Value);
			if ((xElement = xObject.Element(XName.Get("Requests"))) != null)
			{
				// Only children named RequestDataService are read; any other child of Requests is
				// skipped.
				foreach (var xDataService in xElement.Elements(XName.Get("RequestDataService")))
				{
					obj.Requests.Add(RequestDataService.FromXml(xDataService));
				}
			}
			return obj;
		}
	}

	public class RequestDataService
	{
		/// <summary>
		/// CDNP протокол только
		/// </summary>
		[XmlAttribute]
		public int Priority;

		public XElement ToXml()
		{
			XElement xObject = new XElement(XName.Get("RequestDataService"));
			xObject.SetAttributeValue(XName.Get("Priority"), Priority.ToString());
			return xObject;
		}

		public static RequestDataService FromXml(XElement xObject)
		{
			if (xObject.Name != XName.Get("RequestDataService"))
			{
				throw new System.ArgumentException(xObject.Name.LocalName);
			}
			XAttribute xAttr;
			var obj = new RequestDataService();
			if ((xAttr = xObject.Attribute(XName.Get("Priority"))) != null)
				obj.Priority = int.Parse(xAttr.Value);
			return obj;
		}
	}
}
