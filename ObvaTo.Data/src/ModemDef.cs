/*
 * Describes a modem on a serial port: its optional pool, port name, allowed port speeds and init
 * string. It converts to and from a "Modem" XML element and to and from an SpDef.DbModem row. In
 * both forms the speeds are stored as one string, written with SerialPortHelper.PackSpeedsToString
 * and read back with UnpackSpeedsFromString.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Data
{
	public class ModemDef
	{
		public int Id;

		public int? ModemPoolId { get; set; }
		public string Name { get; set; }
		public string ComPortName { get; set; }
		/// <summary>
		/// Starts as an empty list so callers can add to it without a null check; FromDb replaces
		/// it with the unpacked list.
		/// </summary>
		public List<ComPortSpeedEnum> ComSpeeds { get; private set; } = new List<ComPortSpeedEnum>();
		public string ModemInitString { get; set; }
		public int RowVersion { get; private set; }


		public XElement ToXml()
		{
			var xModem = new XElement("Modem");

			// A zero Id and zero RowVersion are left out, as are null fields and an empty speed
			// list. A new unsaved modem therefore serializes without identity attributes and reads
			// back with the same zero defaults.
			if (Id != 0) { xModem.Add(new XAttribute("Id", Id.ToString())); }
			if (ModemPoolId != null) { xModem.Add(new XAttribute("ModemPoolId", ModemPoolId.Value.ToString())); }
			if (Name != null) { xModem.Add(new XAttribute("Name", Name)); }
			if (ComPortName != null) { xModem.Add(new XAttribute("ComPortName", ComPortName)); }
			if (ComSpeeds.Count > 0)
			{
				xModem.Add(new XAttribute("ComSpeeds", SerialPortHelper.PackSpeedsToString(ComSpeeds)));
			}
			if (ModemInitString != null) { xModem.Add(new XAttribute("ModemInitString", ModemInitString)); }

			if (RowVersion != 0) { xModem.Add(new XAttribute("RowVersion", RowVersion.ToString())); }

			return xModem;
		}


		/// <exception cref="ArgumentException"><paramref name="xObject"/> is wrong XElement.</exception>
		public static ModemDef FromXml(XElement xObject)
		{
			if (xObject.Name != "Modem")
			{
				throw new ArgumentException(xObject.Name.LocalName);
			}


			XAttribute attr;
			var result = new ModemDef();

			if ((attr = xObject.Attribute("Id")) != null) { result.Id = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("ModemPoolId")) != null) { result.ModemPoolId = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("Name")) != null) { result.Name = attr.Value; }
			if ((attr = xObject.Attribute("ComPortName")) != null) { result.ComPortName = attr.Value; }
			if ((attr = xObject.Attribute("ComSpeeds")) != null)
			{
				// UpsertRange merges into the list created by the initializer instead of replacing
				// it.
				result.ComSpeeds.UpsertRange(SerialPortHelper.UnpackSpeedsFromString(attr.Value));
			}
			if ((attr = xObject.Attribute("ModemInitString")) != null) { result.ModemInitString = attr.Value; }

			if ((attr = xObject.Attribute("RowVersion")) != null) { result.RowVersion = int.Parse(attr.Value); }

			return result;
		}


		public static ModemDef FromDb(SpDef.DbModem dbModem)
		{
			if (dbModem is null)
			{
				return null;
			}


			var res = new ModemDef();
			res.Id = dbModem.Id;
			// The pool is a related row, so only its Id is kept; a modem with no pool keeps
			// ModemPoolId null.
			if (!(dbModem.ModemPoolId is null)) { res.ModemPoolId = dbModem.ModemPoolId.Id; }
			res.Name = dbModem.Name;
			res.ComPortName = dbModem.ComPortName;
			res.ComSpeeds = SerialPortHelper.UnpackSpeedsFromString(dbModem.ComSpeeds);
			res.ModemInitString = dbModem.ModemInitString;

			res.RowVersion = dbModem.GetRowVersion();


			return res;
		}


		/// <summary>
		/// Writes only the name, port name, speeds and init string. An empty speed list is stored
		/// as null.
		/// </summary>
		public void ToDb(SpDef.DbModem dbModem)
		{
			dbModem.Name = Name;
			dbModem.ComPortName = ComPortName;
			dbModem.ComSpeeds = ComSpeeds.Count > 0 ? SerialPortHelper.PackSpeedsToString(ComSpeeds) : null;
			dbModem.ModemInitString = ModemInitString;
		}
	}
}
