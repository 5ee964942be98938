/*
 * Builds and reads a StatisticResponse XML document that lists a set of time intervals for each
 * metering point. ToString writes each point's key as attributes and its ArchiveType as a child.
 * It also writes an Intervals child holding one Interval element per interval, with TimeStart and
 * TimeEnd attributes. Parse rebuilds the intervals as archive timestamps, picking the span table
 * entry from ArchiveType, and returns null for a wrong root name or any exception.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Globalization;
using ObvaTo.Data;

namespace ObvaTo.Services.Extension.Itb
{
	public class StatisticResponse : ResponseBase
	{
		public const string RootName = "StatisticResponse";

		public List<MeteringPointIntervalResponse> MeteringPoints { get; private set; } = new List<MeteringPointIntervalResponse>();

		public StatisticResponse()
		{
		}

		public override string ToString()
		{
			XNamespace ns = "http://www.w3.org/2001/XMLSchema-instance";
			XDeclaration declar = new XDeclaration("1.0", "utf-16", null);
			XElement root = new XElement(RootName);
			root.Add(new XAttribute(XNamespace.Xmlns + "xsi", @"http://www.w3.org/2001/XMLSchema-instance"));
			root.Add(new XAttribute(XNamespace.Xmlns + "xsd", @"http://www.w3.org/2001/XMLSchema"));
			XDocument doc = new XDocument(declar, root);

			foreach (var item in MeteringPoints)
			{
				var mp = new XElement("MeteringPoint");
				mp.Add(new XAttribute("MeteringPointCode", item.Key.MeteringPointCode));
				mp.Add(new XAttribute("FactoryNumber", item.Key.FactoryNumber));
				mp.Add(new XAttribute("HouseCode", item.Key.HouseCode));
				mp.Add(new XElement("ArchiveType", item.ArchiveType));
				var xIntervals = new XElement("Intervals");
				// Intervals is written even for a point with no intervals, since Parse reads this
				// element and fails without it.
				mp.Add(xIntervals);
				foreach (var interval in item.Intervals)
				{
					var intervalXml = new XElement("Interval");
					// Only the Time of each timestamp is written, in invariant format without
					// fractional seconds, so sub-second parts do not survive a round trip.
					intervalXml.Add(new XAttribute("TimeStart", interval.TimeStart.Time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
					intervalXml.Add(new XAttribute("TimeEnd", interval.TimeEnd.Time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)));
					xIntervals.Add(intervalXml);
				}
				root.Add(mp);
			}

			return VspCommonHelper.ToStringWithDeclaration(doc);
		}

		public static StatisticResponse Parse(string str)
		{
			try
			{
				XElement root = XElement.Parse(str);
				if (root.Name != (XName)RootName)
					return null;

				var parseResult = new StatisticResponse();

				MeteringPointIntervalResponse point = null;
				foreach (XElement mpEl in root.Elements("MeteringPoint"))
				{
					point = new MeteringPointIntervalResponse();
					point.Key = new MeteringPointKey { MeteringPointCode = int.Parse(mpEl.Attribute("MeteringPointCode").Value), FactoryNumber = mpEl.Attribute("FactoryNumber").Value, HouseCode = int.Parse(mpEl.Attribute("HouseCode").Value) };
					point.ArchiveType = mpEl.Element("ArchiveType").Value;
					// An ArchiveType of exactly "3600" selects the TwoHour span entry. Any other
					// string, including "3600" with a trailing space, selects TwoMinute.
					var parser = ArchiveTimeSpan.ArchiveSpans[point.ArchiveType == "3600" ? ArchiveTypeEnum.TwoHour : ArchiveTypeEnum.TwoMinute];
					foreach (XElement intervalEl in mpEl.Element("Intervals").Elements("Interval"))
					{
						// The last two constructor arguments do not come from the XML. Every
						// parsed interval gets true and DbBaseArchivePropertyEnum.None, whatever
						// the serialized object held.
						var interval = new ArchiveTimeStampIntervalEx(new ArchiveTimeStamp(parser, DateTime.ParseExact(intervalEl.Attribute("TimeStart").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)), new ArchiveTimeStamp(parser, DateTime.ParseExact(intervalEl.Attribute("TimeEnd").Value, "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)), true, DbBaseArchivePropertyEnum.None);
						point.Intervals.Add(interval);
					}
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
