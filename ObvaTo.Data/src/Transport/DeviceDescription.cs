/*
 * Describes a communication device by type, name, state and status text, and writes it to or reads
 * it from a DeviceDescription XML element. ToXml writes the state as its enum name and FromXml
 * parses that name back, so both methods must use the same element names.
 */
using System.Xml.Linq;
using System;

namespace ObvaTo.Data.Transport
{
	public class DeviceDescription
	{
		public const string SerialComType = "SerialCom";
		public const string UsbDeviceType = "UsbDevice";
		public string DeviceType;
		public string DeviceName;
		public CommunicationDeviceStateEnum DeviceState;
		public string DeviceStatus;

		public XElement ToXml()
		{
			XElement xObject = new XElement("DeviceDescription");
			if (DeviceType != null)
			{
				XElement xDeviceType = new XElement("DeviceType", DeviceType);
				xObject.Add(xDeviceType);
			}
			if (DeviceName != null)
			{
				XElement xDeviceName = new XElement("DeviceName", DeviceName);
				xObject.Add(xDeviceName);
			}
			// DeviceState is written even when it holds the default value, unlike the string
			// fields, which are skipped when null.
			xObject.Add(new XElement("DeviceState", DeviceState.ToString()));
			if (DeviceStatus != null)
				xObject.Add(new XElement("DeviceStatus", DeviceStatus));
			return xObject;
		}

		public static DeviceDescription FromXml(XElement xObject)
		{
			if (xObject.Name != "DeviceDescription")
				throw new ArgumentException(xObject.Name.LocalName);
			XElement xElement;
			string value2;
			DeviceDescription value = new DeviceDescription();
			if ((xElement = xObject.Element("DeviceName")) != null)
				value.DeviceName = xElement.Value;
			if ((xElement = xObject.Element("DeviceType")) != null)
				value.DeviceType = xElement.Value;

			CommunicationDeviceStateEnum deviceState;
			// An absent or unrecognized state name does not throw; DeviceState simply stays at its
			// default.
			if ((xElement = xObject.Element("DeviceState")) != null &&
				Enum.TryParse(xElement.Value, out deviceState))
				value.DeviceState = deviceState;
			if (xObject.TryGetElementValue("DeviceStatus", out value2))
				value.DeviceStatus = value2;
			return value;
		}
	}
}
