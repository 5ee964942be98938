/*
 * Names a list of measure schemes and holds its members, following the same pattern as the scheme
 * group. XML stores each member only by id and reading resolves the ids in Data.MeasureSchemes, so
 * those schemes must already be in Data when the list is read. Reading from the database row fills
 * only Id and Name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("MeasureSchemeList")]
    public class ExternalMeasureSchemeList : ExternalDataObject
    {
        public int Id { get; private set; }
        public string Name { get; private set; }

        public List<ExternalMeasureScheme> MeasureSchemes { get; private set; }
        #region ctor
        public ExternalMeasureSchemeList()
        {
            MeasureSchemes = new List<ExternalMeasureScheme>();
        }
        #endregion ctor

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute(nameof(Id), Id.ToString()));
            if (Name != null)
                xObject.Add(new XAttribute(nameof(Name), Name));
            if (MeasureSchemes.Count > 0)
            {
                XElement xMeasures = new XElement("MeasureSchemes");
                foreach (ExternalMeasureScheme measure in MeasureSchemes)
                {
                    XElement xMeasure = new XElement("MeasureScheme");
                    // Each member is reduced to a MeasureScheme element carrying only its id.
                    xMeasure.Add(new XAttribute(nameof(measure.Id), measure.Id));
                    xMeasures.Add(xMeasure);
                }
                xObject.Add(xMeasures);
            }
        }
        protected override void OnFromXml(XElement xObject)
        {
            XAttribute xAttr;
            if ((xAttr = xObject.Attribute(nameof(Id))) != null)
                Id = int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute(nameof(Name))) != null)
                Name = xAttr.Value;
            XElement xMeasureSchemes;
            if ((xMeasureSchemes = xObject.Element("MeasureSchemes")) != null)
            {
                foreach (XElement xMeasureScheme in xMeasureSchemes.Elements("MeasureScheme"))
                {
                    // Resolution goes through the Data.MeasureSchemes indexer, so every id written
                    // must be present there when the list is read back.
                    ExternalMeasureScheme measureScheme = Data.MeasureSchemes[int.Parse(xMeasureScheme.Attribute(nameof(measureScheme.Id)).Value)];
                    // Schemes whose device has a type without Info are left out; schemes with no
                    // device or no device type are still kept.
                    if (measureScheme.Equip == null || measureScheme.Equip.EquipType == null || measureScheme.Equip.EquipType.Info != null)
                        MeasureSchemes.Add(measureScheme);
                }
            }
        }
        protected override void OnFromObject(object obj, params object[] caches)
        {
            DbMeasureSchemeList DbObj = (DbMeasureSchemeList)obj;
            Id = DbObj.Id;
            Name = DbObj.Name;
        }
    }
}
