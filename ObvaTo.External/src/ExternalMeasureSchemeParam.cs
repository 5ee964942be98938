/*
 * Links a measure scheme to one of its scheme parameters, to archive and current measure
 * parameters, and optionally to a node equipment, and writes or reads this link as XML attributes.
 * References are stored as ids, names or enum integers and resolved again on read through Data and
 * the scheme's own lookups. The measure scheme and node equipment must therefore be loaded before
 * this object.
 */
namespace ObvaTo.External
{
    using Data;
    using System.Xml.Linq;
    using ObvaTo.Services;

    [VspContentIdent("MeasureSchemeParam")]
    public class ExternalMeasureSchemeParam : ExternalDataObject
    {
        public int Id { get; set; }

        public ExternalMeasureScheme MeasureScheme { get; set; }

        public SchemeParamInfo SchemeParam { get; set; }

        public MeasureParam ParamArchive { get; set; }

        public MeasureParam ParamCurrent { get; set; }

        public ExternalNodeEquip NodeEquip { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Id", Id.ToString()));
            // MeasureScheme and SchemeParam are dereferenced without checks, so both must be set
            // before writing.
            xObject.Add(new XAttribute("MeasureSchemeId", MeasureScheme.Id.ToString()));
            xObject.Add(new XAttribute("CommonParam", (int)SchemeParam.CommonParam.Type));
            if (ParamArchive != null) { xObject.Add(new XAttribute("ParamArchive", ParamArchive.Name)); }
            if (ParamCurrent != null) { xObject.Add(new XAttribute("ParamCurrent", ParamCurrent.Name)); }
            if (NodeEquip != null) { xObject.Add(new XAttribute("NodeEquipId", NodeEquip.Id.ToString())); }
            if (SchemeParam.ChannelKey != null)
            {
                // The three channel attributes are always written together, and reading treats the
                // presence of Channel_Type as the sign that the other two exist.
                xObject.Add(new XAttribute("Channel_Type", (int)SchemeParam.ChannelKey.ChannelType));
                xObject.Add(new XAttribute("Channel_Number", SchemeParam.ChannelKey.Number));
                xObject.Add(new XAttribute("Channel_IsExclude", SchemeParam.ChannelKey.IsExclude));
            }
        }

        protected override void OnFromXml(XElement xObject)
        {
            Id = int.Parse(xObject.Attribute("Id").Value);
            // This must run before the parameter lookups below, which all go through the resolved
            // MeasureScheme.
            MeasureScheme = Data.MeasureSchemes[int.Parse(xObject.Attribute("MeasureSchemeId").Value)];

            XAttribute xAttr;
            SchemeChannelKey channelKey = null;
            if ((xAttr = xObject.Attribute("Channel_Type")) != null) { channelKey = new SchemeChannelKey((SchemeChannelTypeEnum)int.Parse(xAttr.Value), int.Parse(xObject.Attribute("Channel_Number").Value), bool.Parse(xObject.Attribute("Channel_IsExclude").Value)); }
            var commonParam = (CommonParamEnum)int.Parse(xObject.Attribute("CommonParam").Value);
            // The parameter is found by its common type plus the channel key, which stays null
            // when no channel attributes were written.
            SchemeParam = MeasureScheme.Scheme.SchemeInfo.FindParam(commonParam, channelKey);

            // Without equipment type info, the archive and current parameters stay unset even if
            // their names are present in the XML.
            var mm = MeasureScheme.Equip?.EquipType?.Info;
            if (mm != null)
            {
                if ((xAttr = xObject.Attribute("ParamArchive")) != null) { ParamArchive = mm.FindMeasureParam(xAttr.Value); }
                if ((xAttr = xObject.Attribute("ParamCurrent")) != null) { ParamCurrent = mm.FindMeasureParam(xAttr.Value); }
            }

            if ((xAttr = xObject.Attribute("NodeEquipId")) != null)
            {
                // An id that Data.NodeEquips does not hold sets NodeEquip to null.
                NodeEquip = Data.NodeEquips.TryGetValue(int.Parse(xObject.Attribute("NodeEquipId").Value), out var node) ? node : null;
            }

        }
    }
}
