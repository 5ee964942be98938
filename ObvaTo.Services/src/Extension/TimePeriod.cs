/*
 * A start time with an optional end, stored in XML as StartPeriod and EndPeriod attributes in the
 * format "dd-MM-yyyyTHH:mm:ss". OnFromXml and ToXml are virtual so subclasses can add their own
 * fields on top of these two.
 */
using System;
using System.Xml.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.Extension
{
    public class TimePeriod
    {
        public DateTime Start_period;
        /// <summary>
        /// Null means open-ended; the EndPeriod attribute is then left out when writing.
        /// </summary>
        public DateTime? End_period;

        #region CONSTRUCTORS
        public TimePeriod()
        {
        }
        public TimePeriod(XElement xElement)
        {
            this.OnFromXml(xElement);
        }
        public TimePeriod(ISimpleTimeInterval simpleTimeInterval)
        {
            this.Start_period = simpleTimeInterval.PeriodStart;
            this.End_period = simpleTimeInterval.PeriodEnd;
        }
        #endregion

        #region PUBLIC_METHODS
        public virtual void OnFromXml(XElement xElement)
        {
            // The format puts day before month and uses a literal T and a 24-hour clock. It has no
            // zone or fraction, so milliseconds and DateTime.Kind do not survive a round trip.
            this.Start_period = xElement.GetAttributeValueDateTime("StartPeriod", "dd-MM-yyyyTHH:mm:ss");
            // A missing or unreadable EndPeriod gives null rather than an error.
            this.End_period = xElement.TryGetAttributeValue("EndPeriod", out DateTime dt, "dd-MM-yyyyTHH:mm:ss") ? dt : (DateTime?)null;
        }
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }
        /// <summary>
        /// Writes with the same format OnFromXml reads, so the two stay paired.
        /// </summary>
        public virtual XElement ToXml(XElement xElement)
        {
            xElement.Add(new XAttribute("StartPeriod", this.Start_period.ToString("dd-MM-yyyyTHH:mm:ss")));
            if (this.End_period.HasValue)
                xElement.Add(new XAttribute("EndPeriod", this.End_period.Value.ToString("dd-MM-yyyyTHH:mm:ss")));
            return xElement;
        }
        #endregion
    }
}
