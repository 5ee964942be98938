/*
 * Builds a chart element from an XML Item node in three stages: Label's Build loads the common
 * fields and normal style, the chart settings below then replace their defaults, and last the
 * matching ParamLabel nodes are each built and appended to Items. Items is only appended to, so a
 * second Build on the same object adds the children again.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;
using ObvaTo.Data.SymbolSchema.JsonConverters;

namespace ObvaTo.Data.SymbolSchema.Items;

/// <summary>
/// Chart element whose curves are the ParamLabel items naming this chart's IDItem as their parent.
/// </summary>
public class ParamGrph : Label
{
	/// <summary>
	/// Filled only by Build, and holds the built ParamLabel objects typed as Item.
	/// </summary>
	public List<Item> Items { get; set; } = new List<Item>();

	public string TypeGrph { get; set; } = "GrphA";


	public int CountMinorGridHeight { get; set; } = 4;


	public int CountMinorGridWidth { get; set; } = 4;


	/// <summary>
	/// Parsed with long.Parse, while ParamTbl keeps its DpzTime as an int.
	/// </summary>
	public long DpzTime { get; set; } = 600L;


	public int BufVal { get; set; } = 1000;


	public bool AutoSizeCheck { get; set; } = true;


	public bool AutoSortCheck { get; set; } = true;


	/// <summary>
	/// Written to JSON by ColorJsonConverter and read from XML as hex ARGB in Build.
	/// </summary>
	[JsonConverter(typeof(ColorJsonConverter))]
	public Color MajorGridColor { get; set; } = Color.FromArgb(255, 92, 92, 92);


	[JsonConverter(typeof(ColorJsonConverter))]
	public Color MinorGridColor { get; set; } = Color.FromArgb(255, 128, 128, 128);


	public ParamGrph()
	{
	}

	public override void Build(XmlNode node)
	{
		base.Build(node);
		// Every setting is optional, but an element that is present and malformed throws from its
		// Parse call.
		if (node.SelectSingleNode("./TypeGrph/text()") != null)
		{
			TypeGrph = node.SelectSingleNode("./TypeGrph/text()").Value;
		}
		if (node.SelectSingleNode("./CountMinorGridHeight/text()") != null)
		{
			CountMinorGridHeight = int.Parse(node.SelectSingleNode("./CountMinorGridHeight/text()").Value);
		}
		if (node.SelectSingleNode("./CountMinorGridWidth/text()") != null)
		{
			CountMinorGridWidth = int.Parse(node.SelectSingleNode("./CountMinorGridWidth/text()").Value);
		}
		if (node.SelectSingleNode("./DpzTime/text()") != null)
		{
			DpzTime = long.Parse(node.SelectSingleNode("./DpzTime/text()").Value);
		}
		if (node.SelectSingleNode("./BufVal/text()") != null)
		{
			BufVal = int.Parse(node.SelectSingleNode("./BufVal/text()").Value);
		}
		if (node.SelectSingleNode("./AutoSizeCheck/text()") != null)
		{
			AutoSizeCheck = bool.Parse(node.SelectSingleNode("./AutoSizeCheck/text()").Value);
		}
		if (node.SelectSingleNode("./AutoSortCheck/text()") != null)
		{
			AutoSortCheck = bool.Parse(node.SelectSingleNode("./AutoSortCheck/text()").Value);
		}
		if (node.SelectSingleNode("./MajorGridColor/text()") != null)
		{
			// For example, "FF5C5C5C" gives opaque 92, 92, 92, the same as the default, and a
			// six-digit value leaves alpha at 0.
			MajorGridColor = Color.FromArgb(int.Parse(node.SelectSingleNode("./MajorGridColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
		}
		if (node.SelectSingleNode("./MinorGridColor/text()") != null)
		{
			MinorGridColor = Color.FromArgb(int.Parse(node.SelectSingleNode("./MinorGridColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
		}
		// Children are searched among the direct Item elements of the document root, so IDItem
		// must already be parsed by base.Build. An unset IDItem of -1 matches children with parent
		// -1. The children are added in document order.
		foreach (XmlNode item in node.OwnerDocument.DocumentElement.SelectNodes($"Item[@Type='ParamLabel' and ./IDParentItem/text()='{IDItem}']"))
		{
			// The XPath test compares strings, so a parent id written as "07" or with spaces does
			// not match an IDItem of 7.
			ParamLabel paramLabel = new ParamLabel();
			paramLabel.Build(item);
			Items.Add(paramLabel);
		}
	}
}
