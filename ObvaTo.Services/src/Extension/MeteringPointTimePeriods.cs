/*
 * Pairs one metering point with a list of time periods of type T and moves them to and from a
 * single XML element. The point is read from the element's own attributes and the periods from its
 * Period children. Each T is created with new() and filled by its virtual OnFromXml, so a subclass
 * such as ShutdownPeriod decides what a period reads and writes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.Extension
{
    public class MeteringPointTimePeriods<T>
        where T : Extension.TimePeriod, new()
    {
        /// <summary>
        /// Must be set before ToXml, which dereferences it without a null check.
        /// </summary>
        public MeteringPointItb MeteringPoint { get; set; }
        public List<T> Periods { get; set; } = new List<T>();

        #region CONSTRUCTORS
        public MeteringPointTimePeriods()
        {
        }
        public MeteringPointTimePeriods(MeteringPointItb meteringPoint)
        {
            this.MeteringPoint = meteringPoint;
        }
        public MeteringPointTimePeriods(XElement xElement)
        {
            this.OnFromXml(xElement);
        }
        #endregion

        #region PUBLIC_METHODS
        public void OnFromXml(XElement xElement)
        {
            this.MeteringPoint = new MeteringPointItb(xElement);
            xElement.Elements("Period").ForEach(it =>
            {
                // T is filled through its virtual OnFromXml rather than a constructor taking
                // XElement, so subclass overrides run.
                T tp = new T();
                tp.OnFromXml(it);
                this.Periods.Add(tp);
            });
        }
        public XElement ToXml(string name)
        {
            return ToXml(new XElement(name));
        }
        public XElement ToXml(XElement xElement)
        {
            // The point's attributes go on the same element as the Period children, so point data
            // and periods share one element.
            this.MeteringPoint.ToXml(xElement);
            this.Periods.ForEach(it => 
            {
                xElement.Add(it.ToXml("Period"));
            });
            return xElement;
        }
        #endregion
    }
}
