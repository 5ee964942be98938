/*
 * Holds a named host and port bound to a system node. It converts to and from a "RedirectEndpoint"
 * XML element and to and from an SpDef.DbRedirectEndpoint row. RowVersion is read from XML or the
 * row and written to XML, but never written to the row.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
	public class RedirectEndpointDef
	{
		public int Id { get; set; }
		public int SystemNodeId { get; set; }
		public string Name { get; set; }
		public string Host { get; set; }
		public int Port { get; set; }

		public int RowVersion { get; private set; }


		public RedirectEndpointDef()
		{
		}


		public XElement ToXml()
		{
			var xRedirectEndpoint = new XElement("RedirectEndpoint");
			// Every attribute is written unconditionally, and XAttribute rejects a null value, so
			// Name and Host must be set before calling this.
			xRedirectEndpoint.Add(
				new XAttribute("Id", Id.ToString()),
				new XAttribute("SystemNodeId", SystemNodeId.ToString()),
				new XAttribute("Name", Name),
				new XAttribute("Host", Host),
				new XAttribute("Port", Port.ToString()),
				new XAttribute("RowVersion", RowVersion.ToString()));

			return xRedirectEndpoint;
		}


		public static RedirectEndpointDef FromXml(XElement xObject)
		{
			// Any other element name throws ArgumentException carrying the element's local name.
			if (xObject.Name != "RedirectEndpoint")
			{
				throw new ArgumentException(xObject.Name.LocalName);
			}


			XAttribute attr;
			var result = new RedirectEndpointDef();

			if ((attr = xObject.Attribute("Id")) != null) { result.Id = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("SystemNodeId")) != null) { result.SystemNodeId = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("Name")) != null) { result.Name = attr.Value; }
			if ((attr = xObject.Attribute("Host")) != null) { result.Host = attr.Value; }
			if ((attr = xObject.Attribute("Port")) != null) { result.Port = int.Parse(attr.Value); }

			if ((attr = xObject.Attribute("RowVersion")) != null) { result.RowVersion = int.Parse(attr.Value); }

			return result;
		}


		public static RedirectEndpointDef FromDb(SpDef.DbRedirectEndpoint dbRedirectEndpoint)
		{
			if (dbRedirectEndpoint is null)
			{
				return null;
			}


			// The node link is reduced to its Id, so the row must have its SystemNodeId set.
			return new RedirectEndpointDef
			{
				Id = dbRedirectEndpoint.Id,
				SystemNodeId = dbRedirectEndpoint.SystemNodeId.Id,
				Name = dbRedirectEndpoint.Name,
				Host = dbRedirectEndpoint.Host,
				Port = dbRedirectEndpoint.Port,
				RowVersion = dbRedirectEndpoint.GetRowVersion()
			};
		}


		/// <summary>
		/// Copies only the name, host and port; the row keeps its own Id, node and RowVersion.
		/// </summary>
		public void ToDb(SpDef.DbRedirectEndpoint dbRedirectEndpoint)
		{
			dbRedirectEndpoint.Name = Name;
			dbRedirectEndpoint.Host = Host;
			dbRedirectEndpoint.Port = Port;
		}
	}
}
