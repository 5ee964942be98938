/*
 * Holds a LoRa server connection record and converts it between this object, an XML element named
 * by XName, and an SpDef.DbLoRaServer row. Password and Token pass through
 * CryptHelper.CryptStringToStringUTF8 with false when they leave the object (ToXml, ToDb) and with
 * true when they enter it (FromXml, FromDb). In memory they therefore hold the form produced by
 * the true mode. RowVersion is set only by FromXml and FromDb.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
	public class LoRaServerDef
	{
		public const string XName = "LoraServer";
		public int Id { get; set; }
		public LoRaTypeEnum Type { get; set; }
		public string Name { get; set; }
		public string NetworkAddress { get; set; }
		public int? NetworkPort { get; set; }
		public string UserName { get; set; }
		public string Password { get; set; }
		public string Token { get; set; }
		public string Note { get; set; }
		public int RowVersion { get; private set; }
		public bool IsDisabled { get; set; }


		public XElement ToXml()
		{
			var node = new XElement(XName);
			node.Add(new XAttribute("Id", Id.ToString()));
			// Type is stored as its integer value, and FromXml casts it back without checking that
			// it names a defined member.
			node.Add(new XAttribute("Type", (int)Type));
			// Null strings and a null port are left out instead of being written as empty
			// attributes, so FromXml leaves those properties null. Id, Type, RowVersion and
			// IsDisabled are always written.
			if (Name != null) { node.Add(new XAttribute("Name", Name)); }
			if (NetworkAddress != null) { node.Add(new XAttribute("NetworkAddress", NetworkAddress)); }
			if (NetworkPort != null) { node.Add(new XAttribute("NetworkPort", NetworkPort.Value.ToString())); }
			if (UserName != null) { node.Add(new XAttribute("UserName", UserName)); }
			if (Password != null) { node.Add(new XAttribute("Password", CryptHelper.CryptStringToStringUTF8(Password, false))); }
			if (Token != null) { node.Add(new XAttribute("Token", CryptHelper.CryptStringToStringUTF8(Token, false))); }
			if (Note != null) { node.Add(new XAttribute("Note", Note)); }
			node.Add(new XAttribute("RowVersion", RowVersion.ToString()));
			// bool.ToString yields "True" or "False", which bool.Parse in FromXml accepts.
			node.Add(new XAttribute("IsDisabled", IsDisabled.ToString()));

			return node;
		}


		public static LoRaServerDef FromXml(XElement xObject)
		{
			// Only an element named exactly XName is accepted; any other name throws
			// ArgumentException carrying the element's local name.
			if (xObject.Name != XName)
			{
				throw new ArgumentException(xObject.Name.LocalName);
			}

			XAttribute attr;
			var result = new LoRaServerDef();

			// A missing attribute leaves its default (0, null or false). A present but non-numeric
			// value makes int.Parse throw FormatException.
			if ((attr = xObject.Attribute("Id")) != null) { result.Id = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("Type")) != null) { result.Type = (LoRaTypeEnum)int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("Name")) != null) { result.Name = attr.Value; }
			if ((attr = xObject.Attribute("NetworkAddress")) != null) { result.NetworkAddress = attr.Value; }
			if ((attr = xObject.Attribute("NetworkPort")) != null) { result.NetworkPort = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("UserName")) != null) { result.UserName = attr.Value; }
			if ((attr = xObject.Attribute("Password")) != null) { result.Password = CryptHelper.CryptStringToStringUTF8(attr.Value, true); }
			if ((attr = xObject.Attribute("Token")) != null) { result.Token = CryptHelper.CryptStringToStringUTF8(attr.Value, true); }
			if ((attr = xObject.Attribute("Note")) != null) { result.Note = attr.Value; }
			if ((attr = xObject.Attribute("RowVersion")) != null) { result.RowVersion = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("IsDisabled")) != null) {result.IsDisabled = bool.Parse(attr.Value); }

			return result;
		}


		public static LoRaServerDef FromDb(SpDef.DbLoRaServer dbLoRaServer)
		{
			// A null row maps to null instead of throwing.
			if (dbLoRaServer is null)
			{
				return null;
			}

			var res = new LoRaServerDef();
			res.Id = dbLoRaServer.Id;
			res.Type = (LoRaTypeEnum)dbLoRaServer.Type;
			res.Name = dbLoRaServer.Name;
			res.NetworkAddress = dbLoRaServer.NetworkAddress;
			res.NetworkPort = dbLoRaServer.NetworkPort;
			res.UserName = dbLoRaServer.UserName;
			// Null, empty or whitespace-only stored values become null and are not passed to
			// CryptHelper.
			res.Password = !StringHelper.IsNullOrWhiteSpace(dbLoRaServer.Password) ? CryptHelper.CryptStringToStringUTF8(dbLoRaServer.Password, true) : null;
			res.Token = !StringHelper.IsNullOrWhiteSpace(dbLoRaServer.Token) ? CryptHelper.CryptStringToStringUTF8(dbLoRaServer.Token, true) : null;
			res.Note = dbLoRaServer.Note;
			res.RowVersion = dbLoRaServer.GetRowVersion();
			res.IsDisabled = dbLoRaServer.IsDisabled;

			return res;
		}


		/// <summary>
		/// Copies the editable fields into an existing row. Id and RowVersion are not written, so
		/// the row keeps its own identity and version.
		/// </summary>
		public void ToDb(SpDef.DbLoRaServer dbLoRaServer)
		{
			dbLoRaServer.Type = (int)Type;
			dbLoRaServer.Name = Name;
			dbLoRaServer.NetworkAddress = NetworkAddress;
			dbLoRaServer.UserName = UserName;
			// Empty or whitespace-only secrets are stored as null, which matches how FromDb reads
			// them back.
			dbLoRaServer.Password = !StringHelper.IsNullOrWhiteSpace(Password) ? CryptHelper.CryptStringToStringUTF8(Password, false) : null;
			dbLoRaServer.Token = !StringHelper.IsNullOrWhiteSpace(Token) ? CryptHelper.CryptStringToStringUTF8(Token, false) : null;
			dbLoRaServer.NetworkPort = NetworkPort;
			dbLoRaServer.Note = Note;
			dbLoRaServer.IsDisabled = IsDisabled;
		}
	}
}
