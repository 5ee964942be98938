/*
 * Converts a list of metering-point definitions to and from XML. The root element carries the
 * MainData and CustomProperties flags as boolean attributes and holds one MeteringPoint element
 * per Defines. Each Defines writes its key as attributes on its own element through
 * MeteringPointKey, then adds optional MainData and CustomProperties children, and FromXml reads
 * the same layout back. Parse returns null both for a wrong root name and for any exception thrown
 * while reading.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace ObvaTo.Services.Extension.Itb
{
	public class MeteringPointDefinesResponse : ResponseBase
	{
		public const string RootName = "MeteringPointDefinesResponse";

		/// <summary>
		/// Written as "true"/"false" attributes, which bool.Parse reads back; a missing attribute
		/// leaves the flag false.
		/// </summary>
		public bool MainData;
		public bool CustomProperties;

        public List<Defines> MeteringPoints = new List<Defines>();

		public override string ToString()
		{
			XElement root = new XElement(RootName, new XAttribute("MainData", MainData), new XAttribute("CustomProperties", CustomProperties));
			foreach (var point in MeteringPoints)
				root.Add(point.ToXml("MeteringPoint"));
			return root.ToString();
		}

		/// <summary>
		/// Every failure lands in the empty catch, so callers get null with no error detail. That
		/// includes malformed XML, a non-boolean flag or a MeteringPoint without a key attribute.
		/// </summary>
		public static MeteringPointDefinesResponse Parse(string str)
		{
			try
			{
				XElement root = XElement.Parse(str);
				if (root.Name != (XName)RootName)
					return null;
				var parseResult = new MeteringPointDefinesResponse();
				string value;
				if (root.TryGetAttributeValue("MainData", out value))
					parseResult.MainData = bool.Parse(value);
				if (root.TryGetAttributeValue("CustomProperties", out value))
					parseResult.CustomProperties = bool.Parse(value);
                foreach (var el in root.Elements("MeteringPoint"))
                    parseResult.MeteringPoints.Add(Defines.FromXml(el));
				return parseResult;
			}
			catch
			{ }
			return null;
		}

		/// <summary>
		/// Keeps a null CustomProperties apart from an empty one. A null list writes no
		/// CustomProperties element. An empty list writes an empty element, which FromXml reads
		/// back as an empty list.
		/// </summary>
		public class Defines
		{
			public MeteringPointKey Key;
			public MainDataClass MainData;
			public List<ObjectCustomProperty> CustomProperties;

			public Defines(MeteringPointKey key)
			{
				Key = key;
			}

			public XElement ToXml(string name)
			{
				return ToXml(new XElement(name));
			}

			public XElement ToXml(XElement xElement)
			{
				// The key goes onto this element as attributes rather than into a child, which is
				// where MeteringPointKey.FromXml looks for it.
				Key.ToXml(xElement);
				if (MainData != null)
					xElement.Add(MainData.ToXml("MainData"));
				if (CustomProperties != null)
				{
					var cpXml = new XElement("CustomProperties");
					xElement.Add(cpXml);
					foreach (var p in CustomProperties)
						cpXml.Add(p.ToXml("CustomProperty"));
				}
				return xElement;
			}

			public static Defines FromXml(XElement xElement)
			{
				// Throws when any of the three key attributes is missing, and Parse turns that
				// into a null result.
				var key = MeteringPointKey.FromXml(xElement);
				var result = new Defines(key);
				XElement mainXml;
				if (xElement.TryGetElement("MainData", out mainXml))
					result.MainData = MainDataClass.FromXml(mainXml);
				XElement cpXml;
				if (xElement.TryGetElement("CustomProperties", out cpXml))
				{
					result.CustomProperties = new List<ObjectCustomProperty>();
					foreach (var el in cpXml.Elements("CustomProperty"))
						result.CustomProperties.Add(ObjectCustomProperty.FromXml(el));
				}
				return result;
			}

			public string ToJson()
			{
				return JsonConvert.SerializeObject(this);
			}
		}

		public class MainDataClass
		{
			public string Name;
			public string Note;
			public double? Latitude;
			public double? Longitude;
			public string Address;
			public int? EquipType;
			public int SchemeId;
			public int SystemType;
			public int? EquipSystemNumber;
			public bool? ClientPollData;

			public XElement ToXml(string Name)
			{
				return ToXml(new XElement(Name));
			}

			/// <summary>
			/// Name, SchemeId and SystemType are always written. Note and Address are skipped when
			/// null or whitespace, and nullable values are written only when they have one.
			/// Coordinates use the invariant culture, so 55.5 is written as "55.5" whatever the
			/// current decimal separator.
			/// </summary>
			public XElement ToXml(XElement xElement)
			{
				xElement.Add(new XElement("Name", Name));
				if (!Note.IsNullOrWhiteSpace())
					xElement.Add(new XElement("Note", Note));
				if (Latitude.HasValue)
					xElement.Add(new XElement("Latitude", Latitude.Value.ToString(CultureInfo.InvariantCulture)));
				if (Longitude.HasValue)
					xElement.Add(new XElement("Longitude", Longitude.Value.ToString(CultureInfo.InvariantCulture)));
				if (!Address.IsNullOrWhiteSpace())
					xElement.Add(new XElement("Address", Address));
				if (EquipType.HasValue)
					xElement.Add(new XElement("EquipType", EquipType));
				xElement.Add(new XElement("SchemeId", SchemeId));
				xElement.Add(new XElement("SystemType", SystemType));
				if (EquipSystemNumber.HasValue)
					xElement.Add(new XElement("EquipSystemNumber", EquipSystemNumber));
				if (ClientPollData.HasValue)
					xElement.Add(new XElement("ClientPollData", ClientPollData));
				return xElement;
			}

			public static MainDataClass FromXml(XElement xElement)
			{
				var result = new MainDataClass();
				// Name is mandatory: without the element this throws NullReferenceException, and
				// the enclosing Parse returns null.
				result.Name = xElement.Element("Name").Value;
				string value;
				if (xElement.TryGetElementValue("Note", out value))
					result.Note = value;
				if (xElement.TryGetElementValue("Latitude", out value))
					result.Latitude = value.StringToDouble();
				if (xElement.TryGetElementValue("Longitude", out value))
					result.Longitude = value.StringToDouble();
				if (xElement.TryGetElementValue("Address", out value))
					result.Address = value;
				if (xElement.TryGetElementValue("EquipType", out value))
					result.EquipType = int.Parse(value);
				// SchemeId and SystemType stay 0 when absent, so a parsed 0 cannot be told apart
				// from a missing element.
				if (xElement.TryGetElementValue("SchemeId", out value))
					result.SchemeId = int.Parse(value);
				if (xElement.TryGetElementValue("SystemType", out value))
					result.SystemType = int.Parse(value);
				if (xElement.TryGetElementValue("EquipSystemNumber", out value))
					result.EquipSystemNumber = int.Parse(value);
				if (xElement.TryGetElementValue("ClientPollData", out value))
					result.ClientPollData = bool.Parse(value);
				return result;
			}
		}
	}

	public struct MeteringPointKey : IMeteringPointKey
	{
		public int MeteringPointCode { get; set; }
		public string FactoryNumber { get; set; }
		public int HouseCode { get; set; }

		/// <summary>
		/// XORs the two ints with the FactoryNumber hash. An int hashes to itself, so code 5 and
		/// house 3 give 5 ^ 3 = 6, and a null FactoryNumber adds nothing. Swapping the code and
		/// house values gives the same hash.
		/// </summary>
		public override int GetHashCode()
		{
			int hash = MeteringPointCode.GetHashCode() ^ HouseCode.GetHashCode();
			if (FactoryNumber != null)
				hash ^= FactoryNumber.GetHashCode();
			return hash;
		}

		public override string ToString()
		{
			return $"MeteringPointCode: {MeteringPointCode}, FactoryNumber: {FactoryNumber}, HouseCode: {HouseCode}";
		}

		public XElement ToXml(string name)
		{
			return ToXml(new XElement(name));
		}

		public XElement ToXml(XElement xElement)
		{
			// A null FactoryNumber is written as an empty string, because FromXml requires the
			// attribute.
			xElement.Add(new XAttribute("MeteringPointCode", MeteringPointCode), new XAttribute("FactoryNumber", FactoryNumber ?? string.Empty), new XAttribute("HouseCode", HouseCode));
			return xElement;
		}

		/// <summary>
		/// Reads the attributes of the given element itself; a missing attribute or a non-integer
		/// code throws. An empty FactoryNumber comes back as an empty string, not null.
		/// </summary>
		public static MeteringPointKey FromXml(XElement xElement)
		{
			return new MeteringPointKey
			{
				MeteringPointCode = int.Parse(xElement.Attribute("MeteringPointCode").Value),
				FactoryNumber = xElement.Attribute("FactoryNumber").Value,
				HouseCode = int.Parse(xElement.Attribute("HouseCode").Value),
			};
		}
	}
}
