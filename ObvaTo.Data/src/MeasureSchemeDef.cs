/*
 * Links a measure scheme id to an optional system node id and an optional equipment id. It
 * converts to and from a "MeasureScheme" XML element and can be built from an
 * SpDef.DbMeasureScheme row.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Data
{
	public class MeasureSchemeDef
	{
		public int Id;
		public int? SystemNodeId;
		public int? EquipId;


		public XElement ToXml()
		{
			var xMeasureScheme = new XElement("MeasureScheme");
			xMeasureScheme.Add(
				new XAttribute("Id", Id.ToString()));

			// Null ids are left out, and FromXml then keeps them null, so a missing attribute and
			// a null value mean the same thing.
			if (SystemNodeId != null)
			{
				xMeasureScheme.Add(
					new XAttribute("SystemNodeId", SystemNodeId.Value.ToString()));
			}

			if (EquipId != null)
			{
				xMeasureScheme.Add(
					new XAttribute("EquipId", EquipId.Value.ToString()));
			}

			return xMeasureScheme;
		}


		/// <exception cref="ArgumentException"><paramref name="xObject"/> is wrong XElement.</exception>
		public static MeasureSchemeDef FromXml(XElement xObject)
		{
			if (xObject.Name != "MeasureScheme")
			{
				throw new ArgumentException(xObject.Name.LocalName);
			}


			XAttribute attr;
			var result = new MeasureSchemeDef();

			// A missing Id leaves 0; a non-numeric value makes int.Parse throw FormatException.
			if ((attr = xObject.Attribute("Id")) != null) { result.Id = int.Parse(attr.Value); }
			if ((attr = xObject.Attribute("SystemNodeId")) != null)
			{
				result.SystemNodeId = int.Parse(attr.Value);
			}
			if ((attr = xObject.Attribute("EquipId")) != null) { result.EquipId = int.Parse(attr.Value); }

			return result;
		}


		public static MeasureSchemeDef FromDb(SpDef.DbMeasureScheme dbMeasureScheme)
		{
			// The system node id comes from SchemeHelper. The equipment id is null when the row
			// has no NodeEquipId link.
			return new MeasureSchemeDef
			{
				Id = dbMeasureScheme.Id,
				SystemNodeId = SchemeHelper.GetSystemNodeId(dbMeasureScheme),
				EquipId = dbMeasureScheme.NodeEquipId?.EquipId.Id
			};
		}
	}
}
