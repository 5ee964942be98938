/*
 * Describes a graphic primitive on top of the label: its GraphicPrimitiveType, Rotate,
 * DepthGradient, ParityLengths, a back colour and UseDefaultText. Build reads these from XML after
 * Label.Build has filled the label and base fields.
 */
using System.Drawing;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using ObvaTo.Data.SymbolSchema.Enums;
using ObvaTo.Data.SymbolSchema.JsonConverters;

namespace ObvaTo.Data.SymbolSchema.Items;

public class SimpleGrphObj : Label
{
	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public GraphicPrimitiveType TypeObj { get; set; }

	public int Rotate { get; set; }

	public double DepthGradient { get; set; } = 75.0;

	public double ParityLengths { get; set; } = 50.0;

	[JsonConverter(typeof(ColorJsonConverter))]
	public Color BackColor { get; set; } = Color.FromArgb(255, 0, 0, 0);

	public bool UseDefaultText { get; set; }

	public SimpleGrphObj()
	{
	}

	public override void Build(XmlNode node)
	{
		base.Build(node);
		if (node.SelectSingleNode("./TypeObj/text()") != null)
		{
			TypeObj = (GraphicPrimitiveType)System.Enum.Parse(typeof(GraphicPrimitiveType), node.SelectSingleNode("./TypeObj/text()").Value);
		}
		// Rotate is read from the RotateObj element and BackColor from ObjBackColor, not from
		// elements named after the properties.
		if (node.SelectSingleNode("./RotateObj/text()") != null)
		{
			Rotate = int.Parse(node.SelectSingleNode("./RotateObj/text()").Value);
		}
		if (node.SelectSingleNode("./DepthGradient/text()") != null)
		{
			// A missing element keeps 75 (50 for ParityLengths). A present element for which
			// StringToDouble yields null sets 100 instead.
			DepthGradient = StringHelper.StringToDouble(node.SelectSingleNode("./DepthGradient/text()").Value) ?? 100.0;
		}
		if (node.SelectSingleNode("./ParityLengths/text()") != null)
		{
			ParityLengths = StringHelper.StringToDouble(node.SelectSingleNode("./ParityLengths/text()").Value) ?? 100.0;
		}
		if (node.SelectSingleNode("./ObjBackColor/text()") != null)
		{
			// This uses the same hex ARGB parse as the label styles, so "FF00FF00" is opaque
			// green; without the element the colour stays opaque black.
			BackColor = Color.FromArgb(int.Parse(node.SelectSingleNode("./ObjBackColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
		}
		if (node.SelectSingleNode("./UseDefaultText/text()") != null)
		{
			UseDefaultText = bool.Parse(node.SelectSingleNode("./UseDefaultText/text()").Value);
		}
	}
}
