/*
 * Carries one archive job (retry count, poll data type, and start and finish date strings) and
 * converts it to and from an ArchiveJob XML element. FromXml reads back the child names that ToXml
 * writes, so a job survives a round trip. The copy constructor and Equals handle in-memory copying
 * and comparison.
 */
using System.Xml.Linq;
using System;

namespace ObvaTo.Data.Transport
{
	public class ArchJob : IEquatable<ArchJob>
	{
		public int Retry;
		public AsdvJobPollDataTypeEnum PollDataType;
		public string DateStart;
		public string DateFinish;

		public ArchJob()
		{
		}

		public ArchJob(ArchJob src)
		{
			Retry = src.Retry;
			PollDataType = src.PollDataType;
			DateStart = src.DateStart;
			DateFinish = src.DateFinish;
		}

		/// <summary>
		/// Retry is left out, so two jobs that differ only in retry count are equal; the date
		/// strings are compared ordinally.
		/// </summary>
		public bool Equals(ArchJob other)
		{
			if (other == null)
				return false;

			return
				PollDataType == other.PollDataType &&
				DateStart == other.DateStart &&
				DateFinish == other.DateFinish;
		}

		/// <summary>
		/// Retry and ArchType are always written, ArchType as its integer value; either date
		/// element is skipped when its string is null.
		/// </summary>
		public XElement ToXml()
		{
			XElement xObject = new XElement("ArchiveJob");
			xObject.Add(new XElement("Retry", Retry.ToString()));
			xObject.Add(new XElement("ArchType", ((int)PollDataType).ToString()));
			if (DateStart != null)
				xObject.Add(new XElement("DateStart", DateStart));
			if (DateFinish != null)
				xObject.Add(new XElement("DateFinish", DateFinish));
			return xObject;
		}

		/// <summary>
		/// Missing children keep their default values. A non-numeric Retry or ArchType makes
		/// Int32.Parse throw, and the ArchType number is cast to the enum without a range check.
		/// </summary>
		internal static ArchJob FromXml(XElement xObject)
		{
			if (xObject.Name != "ArchiveJob")
				throw new ArgumentException(xObject.Name.LocalName);
			XElement xElement;
			ArchJob value = new ArchJob();
			if ((xElement = xObject.Element("Retry")) != null)
				value.Retry = Int32.Parse(xElement.Value);
			if ((xElement = xObject.Element("ArchType")) != null)
				value.PollDataType = (AsdvJobPollDataTypeEnum)Int32.Parse(xElement.Value);
			if ((xElement = xObject.Element("DateStart")) != null)
				value.DateStart = xElement.Value;
			if ((xElement = xObject.Element("DateFinish")) != null)
				value.DateFinish = xElement.Value;
			return value;
		}
	}
}
