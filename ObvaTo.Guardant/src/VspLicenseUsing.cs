/*
 * Counts equipment in the database by type code and carries those counts to and from XML and into
 * a service model. LoadUsing fills EquipTypes, and Count sums it through a predicate on the type
 * enum. VspLicense and CopyToModel derive totals from it the same way: all equipment, apartment,
 * Galleza, and everything not Galleza.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Remote.Spl;

namespace ObvaTo.Guardant
{
    /// <summary>
    /// Использование лицензии: количество оборудования в базе данных по типам приборов
    /// </summary>
    [VspContentIdent("Using")]
    public sealed class VspLicenseUsing : VspContent
    {
        /// <summary>
        /// Код типа прибора -> количество оборудования этого типа
        /// </summary>
        public Dictionary<int, int> EquipTypes { get; } = new Dictionary<int, int>();

        /// <summary>
        /// Подсчёт оборудования в базе данных
        /// </summary>
        public static VspLicenseUsing LoadUsing(Session session, Version dbVersion)
        {
            var result = new VspLicenseUsing();
            // Each row adds 1 under its type's Code. Three rows of one code give an entry of 3.
            foreach (var dbEquip in session.Query<DbEquip>().ToList())
            {
                var code = dbEquip.EquipTypeId.Code;
                result.EquipTypes[code] = result.EquipTypes.TryGetValue(code, out var count) ? count + 1 : 1;
            }
            return result;
        }

        /// <summary>
        /// Количество оборудования, тип которого удовлетворяет условию
        /// </summary>
        internal uint Count(Func<EquipTypeCodeEnum, bool> predicate) =>
            (uint)EquipTypes.Where(p => predicate((EquipTypeCodeEnum)p.Key)).Sum(p => p.Value);

        public void CopyToModel(SpInstanceModel model)
        {
            // The dictionary is copied, so later changes to either one do not affect the other.
            model.EquipTypes = new Dictionary<int, int>(EquipTypes);
            model.TotalEquipCount = (int)Count(c => true);
            model.TotalEquipCountApartment = (int)Count(EquipTypeHelper.ApartmentEquipTypes.Contains);
            model.TotalEquipCountGalleza = (int)Count(EquipTypeHelper.GallezaEquipTypes.Contains);
            // Same rule as TotalEquipCountOther in VspLicense: all equipment outside the Galleza
            // types.
            model.TotalEquipCountOther = model.TotalEquipCount - model.TotalEquipCountGalleza;
        }

        protected override void OnToXml(XElement xObject)
        {
            // Writes one Type element per code with its count, the same shape that OnFromXml
            // reads.
            foreach (var p in EquipTypes)
                xObject.Add(new XElement("Type", new XAttribute("Code", p.Key), new XAttribute("Count", p.Value)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            // Cleared first, so loading replaces the counts instead of merging them. A repeated
            // Code keeps its last Count. A missing attribute or a non-numeric value throws.
            EquipTypes.Clear();
            foreach (var xType in xObject.Elements("Type"))
                EquipTypes[int.Parse(xType.Attribute("Code")!.Value)] = int.Parse(xType.Attribute("Count")!.Value);
        }
    }
}
