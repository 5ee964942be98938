/*
 * Represents a named field of an equipment assignment with an optional total counter. The XML form
 * carries only Id, Name and TotalCounter. The link to the assignment is set only when filling from
 * a DbEquipAssignField, through Data.UpdateObject.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("EquipAssignField")]
    public class ExternalEquipAssignField : ExternalDataObject
    {
        public int Id { get; internal set; }
        public ExternalEquipAssign EquipAssign { get; internal set; }
        public string Name { get; internal set; }
        public double? TotalCounter { get; internal set; }

        public ExternalEquipAssignField() : base()
        {
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // Name must be non-null here, because the XAttribute constructor throws
            // ArgumentNullException on a null value.
            xObject.Add(new XAttribute("Name", Name));
            // The "R" format with the invariant culture lets double.Parse recover the same value
            // whatever the current locale. A null counter writes no attribute.
            if (TotalCounter.HasValue) xObject.Add(new XAttribute("TotalCounter", TotalCounter.Value.ToString("R", CultureInfo.InvariantCulture)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            Id = int.Parse(xObject.Attribute("Id").Value);
            // Name is required on reading; a missing attribute makes .Value throw.
            Name = xObject.Attribute("Name").Value;

            XAttribute xAttr;

            if ((xAttr = xObject.Attribute("TotalCounter")) != null) TotalCounter = double.Parse(xAttr.Value, CultureInfo.InvariantCulture);
        }

        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbEquipAssignField dbObject = (DbEquipAssignField)obj;

            Id = dbObject.Id;
            // The assignment is fetched through Data.UpdateObject and cast to ExternalEquipAssign.
            EquipAssign = (ExternalEquipAssign)Data.UpdateObject(dbObject.EquipAssignId);
            Name = dbObject.Name;
            TotalCounter = dbObject.TotalCounter;
        }
    }
}
