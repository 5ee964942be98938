/*
 * Maps an equipment assignment between a database row, the shared Data store and an XML element.
 * OnFromObject takes the id and start time from the row and resolves the device through
 * Data.UpdateObject, while the XML pair writes and reads the id, the start time and the nested
 * assignment fields. On read, each nested field is linked back to this assignment and then added
 * both to this object's list and to Data.EquipAssignFields under its own id.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("EquipAssign")]
    public class ExternalEquipAssign : ExternalDataObject
    {
        public int Id { get; internal set; }
        /// <summary>
        /// Set only on the database path; neither OnToXml nor OnFromXml writes or reads the device.
        /// </summary>
        public ExternalEquip Equip { get; internal set; }
        public DateTime TimeStart { get; internal set; }

        /// <summary>
        /// Filled only by OnFromXml here; it becomes a child element that is left out entirely when
        /// the list is empty.
        /// </summary>
        internal List<ExternalEquipAssignField> EquipAssignFields { get; private set; }
        #region ctor
        public ExternalEquipAssign()
        {
            EquipAssignFields = new List<ExternalEquipAssignField>();
        }
        #endregion ctor

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute(nameof(Id), Id.ToString()));
            // The fixed day-first pattern with invariant culture must stay identical to the
            // ParseExact pattern in OnFromXml; anything below whole seconds is dropped on the way
            // out.
            xObject.Add(new XAttribute(nameof(TimeStart), TimeStart.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture)));
            if (EquipAssignFields.Count > 0)
            {
                XElement xEquipAssignFields = new XElement("EquipAssignFields");
                foreach (ExternalEquipAssignField item in EquipAssignFields)
                    xEquipAssignFields.Add(item.ToXml());
                xObject.Add(xEquipAssignFields);
            }
        }
        protected override void OnFromXml(XElement xObject)
        {
            Id = int.Parse(xObject.Attribute(nameof(Id)).Value);
            TimeStart = DateTime.ParseExact(xObject.Attribute(nameof(TimeStart)).Value, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
            XElement xEquipAssignFields = xObject.Element("EquipAssignFields");
            if (xEquipAssignFields != null)
            {
                foreach (XElement xEquipAssignField in xEquipAssignFields.Elements("EquipAssignField"))
                {
                    ExternalEquipAssignField equipAssignField = FromXml<ExternalEquipAssignField>(Data, xEquipAssignField);
                    // The back-reference is set before the field is stored, so both this list and
                    // Data receive a field that is already linked to its assignment.
                    equipAssignField.EquipAssign = this;
                    EquipAssignFields.Add(equipAssignField);
                    Data.EquipAssignFields.Add(equipAssignField.Id, equipAssignField);
                }
            }
        }
        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbEquipAssign DbObj = (DbEquipAssign)obj;
            Id = DbObj.Id;
            Equip = (ExternalEquip)Data.UpdateObject(DbObj.EquipId);
            TimeStart = DbObj.TimeStart;
        }
    }
}
