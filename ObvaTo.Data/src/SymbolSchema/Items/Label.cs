/*
 * Adds link targets, a border flag, text alignment, default text and a normal style to the base
 * element, and reads them from XML. Build runs the base Build first, then reads these elements,
 * and finally copies DefaultText into Text. StyleNormal is parsed through GetStyle only when its
 * element exists; otherwise the gray bold default stays. GetStyle turns hex colour text and an
 * optional Font block into a SchemaItemStyle.
 */
using System.Drawing;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data.SymbolSchema.Items;
public class Label : Item
{
	public int LinkSchemaType { get; set; } = -1;


	public int LinkSchema { get; set; } = -1;


	public int LinkEquip { get; set; } = -1;


	public bool AllowBorder { get; set; }

	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public ContentAlignment TextAlign { get; set; } = ContentAlignment.MiddleCenter;

	public string DefaultText { get; set; }

	public string Text { get; set; }

	/// <summary>
	/// This default is built for each instance; Build replaces it only when a StyleNormal element
	/// is present.
	/// </summary>
	public SchemaItemStyle StyleNormal { get; set; } = new SchemaItemStyle("StyleNormal", Color.FromArgb(255, 128, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));


	public Label()
	{
	}

	public override void Build(XmlNode node)
	{
		base.Build(node);
		if (node.SelectSingleNode("./AllowBorder/text()") != null)
		{
			AllowBorder = bool.Parse(node.SelectSingleNode("./AllowBorder/text()").Value);
		}
		if (node.SelectSingleNode("./LinkSchemaType/text()") != null)
		{
			LinkSchemaType = int.Parse(node.SelectSingleNode("./LinkSchemaType/text()").Value);
		}
		if (node.SelectSingleNode("./LinkSchema/text()") != null)
		{
			LinkSchema = int.Parse(node.SelectSingleNode("./LinkSchema/text()").Value);
		}
		if (node.SelectSingleNode("./LinkEquip/text()") != null)
		{
			LinkEquip = int.Parse(node.SelectSingleNode("./LinkEquip/text()").Value);
		}
		if (node.SelectSingleNode("./TextAlign/text()") != null)
		{
			// Enum.Parse accepts a ContentAlignment name such as MiddleLeft or a numeric string;
			// any other text throws.
			TextAlign = (ContentAlignment)System.Enum.Parse(typeof(ContentAlignment), node.SelectSingleNode("./TextAlign/text()").Value);
		}
		if (node.SelectSingleNode("./DefaultText/text()") != null)
		{
			DefaultText = node.SelectSingleNode("./DefaultText/text()").Value;
		}
		if (node.SelectSingleNode("./StyleNormal") != null)
		{
			StyleNormal = GetStyle(node, "StyleNormal");
		}
		// This runs last and unconditionally, so any Text set before Build is replaced. Without a
		// DefaultText element, Text takes whatever DefaultText already held, which is null on a
		// fresh instance.
		Text = DefaultText;
	}

	/// <summary>
	/// Once the Font element is present, its Name, Size and all four flags are required. A missing
	/// flag passes null to bool.Parse, which throws, and a missing or unparsable Size makes
	/// fontSize.Value throw.
	/// </summary>
	private SchemaItemStyle GetStyle(XmlNode node, string styleName)
	{
		// Colours are hex ARGB parsed as an int. "FF0000FF" gives alpha 255, red 0, green 0, blue
		// 255, while the six-digit "FF0000" leaves alpha 0 and so is fully transparent. A missing
		// element falls back to opaque gray 192,192,192.
		Color backColor = ((node.SelectSingleNode("./" + styleName + "/BackColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode("./" + styleName + "/BackColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192));
		Color foreColor = ((node.SelectSingleNode("./" + styleName + "/ForeColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode("./" + styleName + "/ForeColor/text()").InnerText, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192));
		// This is the fallback font when the style has no Font child; when a Font child is present
		// the fallback is replaced entirely.
		Font font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold);
		if (node.SelectSingleNode("./" + styleName + "/Font") != null)
		{
			// Flags start from Regular and are OR-ed in, so Bold true and Italic true yield Bold |
			// Italic. bool.Parse accepts True or False in any casing.
			FontStyle fontStyle = FontStyle.Regular;
			string fontName = node.SelectSingleNode("./" + styleName + "/Font/Name/text()")?.Value;
			XmlNode sizeNode = node.SelectSingleNode("./" + styleName + "/Font/Size/text()");
			float? fontSize = ((sizeNode == null) ? null : StringHelper.StringToFloat(sizeNode.Value));
			bool bold = bool.Parse(node.SelectSingleNode("./" + styleName + "/Font/Bold/text()")?.Value);
			bool italic = bool.Parse(node.SelectSingleNode("./" + styleName + "/Font/Italic/text()")?.Value);
			bool underline = bool.Parse(node.SelectSingleNode("./" + styleName + "/Font/Underline/text()")?.Value);
			bool strikeout = bool.Parse(node.SelectSingleNode("./" + styleName + "/Font/Strikeout/text()")?.Value);
			if (bold)
			{
				fontStyle |= FontStyle.Bold;
			}
			if (italic)
			{
				fontStyle |= FontStyle.Italic;
			}
			if (underline)
			{
				fontStyle |= FontStyle.Underline;
			}
			if (strikeout)
			{
				fontStyle |= FontStyle.Strikeout;
			}
			font = new Font(fontName, fontSize.Value, fontStyle);
		}
		return new SchemaItemStyle(styleName, foreColor, backColor, font);
	}
}
