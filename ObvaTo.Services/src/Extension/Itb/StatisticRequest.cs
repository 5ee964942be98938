/*
 * Builds and reads a StatisticRequest XML document that carries optional credentials and a list of
 * metering points. It uses the same root declarations and MeteringPoint layout as NSRequest but
 * has no date range. Parse is more lenient than NSRequest.Parse: missing key attributes and a
 * missing ResourceCode fall back to defaults, while ArchiveType stays required. A wrong root name
 * or any exception yields null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObvaTo.Services.Extension.Itb
{
	public class StatisticRequest : RequestBase
	{
		public const string RootName = "StatisticRequest";

		public List<MeteringPoint> MeteringPoints { get; set; }

		public StatisticRequest()
		{
			MeteringPoints = new List<MeteringPoint>();
		}

		public override string ToString()
		{
			XNamespace ns = "http://www.w3.org/2001/XMLSchema-instance";
			XDeclaration declar = new XDeclaration("1.0", "utf-16", null);
			XElement root = new XElement(RootName);
			root.Add(new XAttribute(XNamespace.Xmlns + "xsi", @"http://www.w3.org/2001/XMLSchema-instance"));
			root.Add(new XAttribute(XNamespace.Xmlns + "xsd", @"http://www.w3.org/2001/XMLSchema"));
			XDocument doc = new XDocument(declar, root);

			if (!VspCommonHelper.IsNullOrDefaultValue(Login))
			{
				root.Add(new XElement("Login", Login));
			}
			if (!VspCommonHelper.IsNullOrDefaultValue(Password))
			{
				root.Add(new XElement("Password", Password));
			}

			foreach (var item in MeteringPoints)
			{
				var mp = new XElement("MeteringPoint");
				mp.Add(new XAttribute("MeteringPointCode", item.Key.MeteringPointCode));
				mp.Add(new XAttribute("FactoryNumber", item.Key.FactoryNumber));
				mp.Add(new XAttribute("HouseCode", item.Key.HouseCode));
				mp.Add(new XElement("ArchiveType", item.ArchiveType));
				// ResourceCode is written here and read back by Parse.
				mp.Add(new XElement("ResourceCode", item.ResourceCode));
				root.Add(mp);
			}

			return VspCommonHelper.ToStringWithDeclaration(doc);
		}

		public static StatisticRequest Parse(string str)
		{
			try
			{
				XElement root = XElement.Parse(str);
				if (root.Name != (XName)RootName)
					return null;

				var parseResult = new StatisticRequest();
				if (!VspCommonHelper.IsNullOrDefaultValue(root.Element("Login")))
					if (!root.Element("Login").IsEmpty)
						parseResult.Login = root.Element("Login").Value;

				if (!VspCommonHelper.IsNullOrDefaultValue(root.Element("Password")))
					if (!root.Element("Password").IsEmpty)
						parseResult.Password = root.Element("Password").Value;

				MeteringPoint point = null;
				foreach (XElement mpEl in root.Elements("MeteringPoint"))
				{
					point = new MeteringPoint();
					// Each missing key attribute defaults instead of throwing: the codes become 0
					// and FactoryNumber an empty string. A MeteringPoint element holding only
					// ArchiveType therefore yields the key (0, "", 0). A code that is present but
					// not numeric still throws.
					point.Key = new MeteringPointKey { MeteringPointCode = VspCommonHelper.IsNullOrDefaultValue(mpEl.Attribute("MeteringPointCode")) ? 0 : int.Parse(mpEl.Attribute("MeteringPointCode").Value), FactoryNumber = VspCommonHelper.IsNullOrDefaultValue(mpEl.Attribute("FactoryNumber")) ? string.Empty : mpEl.Attribute("FactoryNumber").Value, HouseCode = VspCommonHelper.IsNullOrDefaultValue(mpEl.Attribute("HouseCode")) ? 0 : int.Parse(mpEl.Attribute("HouseCode").Value) };
					// ArchiveType is the one mandatory child; without it this access throws and
					// the whole request parses to null.
					point.ArchiveType = mpEl.Element("ArchiveType").Value;
					// When ResourceCode is absent, the property keeps the value a new
					// MeteringPoint starts with.
					if (!VspCommonHelper.IsNullOrDefaultValue(mpEl.Element("ResourceCode")))
						point.ResourceCode = int.Parse(mpEl.Element("ResourceCode").Value);
					parseResult.MeteringPoints.Add(point);
				}
				return parseResult;
			}
			catch
			{ }
			return null;
		}
	}
}
