/*
 * Turns totals and work counters into XElement trees for the protocol XML that the page script in
 * ReportHTML reads. TOTAL collects TOTAL_VALUE name/value pairs and writes each one as a child
 * element named after its NAME, while COUNTER writes its fields as child elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using System.IO.Compression;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	/// <summary>
	/// The page script finds a total cell by using a parameter ID as the child element name, so
	/// NAME values are matched against those IDs. Add does not check for duplicates, and for a
	/// repeated name the script reads only the first child.
	/// </summary>
	internal class TOTAL
	{
        internal List<TOTAL_VALUE> VALUES;

		internal TOTAL()
		{
            VALUES = new List<TOTAL_VALUE>();
		}

		internal void Add(string name, string val)
		{
            var TOTAL_VALUE = new TOTAL_VALUE();
            TOTAL_VALUE.NAME = name;
            TOTAL_VALUE.VALUE = val;
            VALUES.Add(TOTAL_VALUE);
		}

        internal XElement ToXml()
        {
            XElement xElementTOTALS = null;

            xElementTOTALS = new XElement("TOTAL");

            foreach (var TOTAL_VALUE in this.VALUES)
            {
                var xElementTOTAL_VALUE = TOTAL_VALUE.ToXml();
                xElementTOTALS.Add(xElementTOTAL_VALUE);
            }

            return xElementTOTALS;
        }
	}

    /// <summary>
    /// The page script shows NAME over VALUE in hours and QVALUE in Gcal. The first counter is
    /// followed by "=", middle ones by "+" and the last by nothing, so the row reads as the first
    /// counter equalling the sum of the others.
    /// </summary>
    internal class COUNTER
    {
        public string ID = string.Empty;
        public string NAME = string.Empty;
        public string VALUE = string.Empty;
        public string QVALUE = string.Empty;

        internal XElement ToXml()
        {
            XElement xElementPARAMETER = null;

            xElementPARAMETER = new XElement("COUNTER");

            if (ID != null) { xElementPARAMETER.Add(new XElement("ID", ID)); }
            if (NAME != null) { xElementPARAMETER.Add(new XElement("NAME", NAME)); }
            // A null field is left out, while an empty or whitespace VALUE or QVALUE is written as
            // "0.000". The fields start as empty strings, so unset values appear as zero.
            if (VALUE != null) { xElementPARAMETER.Add(new XElement("VALUE", (StringHelper.IsNullOrWhiteSpace(VALUE) ? "0.000" : VALUE))); }
            if (QVALUE != null) { xElementPARAMETER.Add(new XElement("QVALUE", (StringHelper.IsNullOrWhiteSpace(QVALUE) ? "0.000" : QVALUE))); }

            return xElementPARAMETER;
        }
    }

    public class TOTAL_VALUE
    {
        public string NAME;
        public string VALUE;

        internal XElement ToXml()
        {
            // Converting NAME to an XName throws when NAME is null, empty or not a valid XML
            // element name.
            return new XElement(this.NAME, this.VALUE);
        }
    }
}
