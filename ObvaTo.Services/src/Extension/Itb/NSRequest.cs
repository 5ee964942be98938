/*
 * Builds and reads an NSRequest XML document that covers a date range for a list of metering
 * points. ToString puts a declaration and the xsi/xsd namespace declarations on the root. It then
 * writes BeginDate, EndDate, the optional Login and Password, and one MeteringPoint element per
 * item, with the key as attributes and ArchiveType and ResourceCode as children. Parse reads the
 * same layout and returns null for a wrong root name or any failure.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;

namespace ObvaTo.Services.Extension.Itb
{
	public class NSRequest : RequestBase
	{
		public const string RootName = "NSRequest";

		public DateTime BeginDate { get; set; }
		public DateTime EndDate { get; set; }

		public List<MeteringPoint> MeteringPoints { get; set; }

		public NSRequest()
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
			// The root is already inside the document here, so the elements added below still end
			// up in the serialized output.
			XDocument doc = new XDocument(declar, root);
			// Dates use a fixed invariant pattern with no fractional seconds or offset.
			// Milliseconds are therefore dropped, and a parsed date has DateTimeKind.Unspecified.
			root.Add(new XElement("BeginDate", BeginDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
			root.Add(new XElement("EndDate", EndDate.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));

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
				mp.Add(new XElement("ResourceCode", item.ResourceCode));
				root.Add(mp);
			}

			return VspCommonHelper.ToStringWithDeclaration(doc);
		}

		public static NSRequest Parse(string str)
		{
			try
			{
				XElement root = XElement.Parse(str);
				if (root.Name != (XName)RootName)
					return null;

				var parseResult = new NSRequest();
				// BeginDate and EndDate are required; a missing element throws and Parse returns
				// null.
				parseResult.BeginDate = DateTime.ParseExact(root.Element("BeginDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
				parseResult.EndDate = DateTime.ParseExact(root.Element("EndDate").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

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
					// Unlike StatisticRequest.Parse, this requires every key attribute plus
					// ArchiveType and ResourceCode; if one is missing, the whole request parses to
					// null.
					point.Key = new MeteringPointKey { MeteringPointCode = int.Parse(mpEl.Attribute("MeteringPointCode").Value), FactoryNumber = mpEl.Attribute("FactoryNumber").Value, HouseCode = int.Parse(mpEl.Attribute("HouseCode").Value) };
					point.ArchiveType = mpEl.Element("ArchiveType").Value;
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
