/*
 * Holds an age counter and an optional last time for a data event, and round-trips them through an
 * XML element named DataEvent. ToXml always writes Age and writes LastTime only when it has a
 * value. FromXml rejects any other element name and leaves missing attributes at their defaults.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data;

public class DataEventInfo {
	#region - public
	public	const	    string		XName = "DataEvent";

	public ulong Age { get; set; }

	public DateTime? LastTime { get; set; }
	#endregion
	#region - ctor
	public DataEventInfo() {
	}
	public DataEventInfo(ulong age, DateTime? lastTime) {
		this.Age      = age;
		this.LastTime = lastTime;
	}
	#endregion
	#region - XML
	public XElement ToXml() {
		var xObject = new XElement(XName);
		{
			xObject.Add(new XAttribute("Age", this.Age.ToString()));
			if(this.LastTime is { } dt) {
				// The format and culture here must match the ParseExact call in FromXml, or a
				// written value can no longer be read back.
				xObject.Add(new XAttribute("LastTime", dt.ToString("dd.MM.yyyy HH:mm:ss.fff", VspGlobal.CultureRu)));
			}
		}
		return xObject;
	}
	public static DataEventInfo FromXml(XElement xObject) {
		if(xObject.Name != XName) {
			throw new ArgumentException(xObject.Name.LocalName);
		}

		var dataEvent = new DataEventInfo();
		XAttribute xAttribute;
		if((xAttribute = xObject.Attribute("Age")) != null) {
			// UInt64.Parse throws if the attribute text is not a valid unsigned number.
			dataEvent.Age = UInt64.Parse(xAttribute.Value);
		}
		if((xAttribute = xObject.Attribute("LastTime")) != null) {
			dataEvent.LastTime = DateTime.ParseExact(xAttribute.Value, "dd.MM.yyyy HH:mm:ss.fff", VspGlobal.CultureRu);
		}
		return dataEvent;
	}
	#endregion
}
