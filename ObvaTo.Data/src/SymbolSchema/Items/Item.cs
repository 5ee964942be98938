/*
 * Holds the fields that every schema element shares and fills them from an XML element. Build
 * stores the node it is given in Node, reads the Type attribute and a fixed set of child elements,
 * and overwrites a property only when that element's text is present. Elements that are absent
 * leave the initializer defaults, such as -1 for IDs and table cells. The subclasses in this
 * namespace call this Build first and then read their own elements from the same node.
 */
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data.SymbolSchema.Items;
public class Item
{
	/// <summary>
	/// Set once by the constructor to "a" followed by 32 lowercase hex digits (Guid format "N"), so
	/// the value starts with a letter; Build never changes it.
	/// </summary>
	public string Guid { get; private set; }

	/// <summary>
	/// JSON writes this as the camel-cased enum name rather than its number.
	/// </summary>
	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public SchemaItemType Type { get; set; }

	public int IDItem { get; set; } = -1;


	public int IDParentItem { get; set; } = -1;


	public int ParamCode { get; set; }

	public int ChannelNumber { get; set; } = -1;


	public string ParamName { get; set; } = string.Empty;


	public int Left { get; set; }

	public int Top { get; set; }

	public int Width { get; set; }

	public int Height { get; set; }

	public int ColumnTbl { get; set; } = -1;


	public int RowTbl { get; set; } = -1;


	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public ParamMelvizaTypeEnum TypeParam { get; set; }

	public int EquipID { get; set; } = -1;


	/// <summary>
	/// The setter is private, so apart from the initializer only Build assigns this, from the
	/// EquipIdAsoi element.
	/// </summary>
	public int EquipIdAsoi { get; private set; } = -1;


	public int EquipTypeID { get; set; } = -1;


	public string ToolTip { get; set; }

	/// <summary>
	/// The constructor is protected, so instances come only through subclasses such as Label.
	/// </summary>
	protected Item()
	{
		Guid = "a" + System.Guid.NewGuid().ToString("N");
	}

	public XmlNode Node { get; set; }

	public virtual void Build(XmlNode node)
	{
		Node = node;
		// Type comes from an attribute of the node, not from a child element. Enum.Parse is
		// case-sensitive here and throws ArgumentException on an unknown name.
		if (Node.SelectSingleNode("./@Type") != null)
		{
			Type = (SchemaItemType)System.Enum.Parse(typeof(SchemaItemType), Node.SelectSingleNode("./@Type").Value);
		}
		// Each int.Parse throws FormatException on non-numeric text and OverflowException outside
		// the int range. There is no fallback to the default, and properties read before the throw
		// stay assigned.
		if (Node.SelectSingleNode("./IDItem/text()") != null)
		{
			IDItem = int.Parse(Node.SelectSingleNode("./IDItem/text()").Value);
		}
		if (Node.SelectSingleNode("./IDParentItem/text()") != null)
		{
			IDParentItem = int.Parse(Node.SelectSingleNode("./IDParentItem/text()").Value);
		}
		if (Node.SelectSingleNode("./ParamCode/text()") != null)
		{
			ParamCode = int.Parse(Node.SelectSingleNode("./ParamCode/text()").Value);
		}
		// The element read is ChanelNumber, although the property is ChannelNumber; an element
		// spelled ChannelNumber is not read.
		if (Node.SelectSingleNode("./ChanelNumber/text()") != null)
		{
			ChannelNumber = int.Parse(Node.SelectSingleNode("./ChanelNumber/text()").Value);
		}
		if (Node.SelectSingleNode("./ParamName/text()") != null)
		{
			ParamName = Node.SelectSingleNode("./ParamName/text()").Value;
		}
		if (Node.SelectSingleNode("./Left/text()") != null)
		{
			Left = int.Parse(Node.SelectSingleNode("./Left/text()").Value);
		}
		if (Node.SelectSingleNode("./Top/text()") != null)
		{
			Top = int.Parse(Node.SelectSingleNode("./Top/text()").Value);
		}
		if (Node.SelectSingleNode("./Width/text()") != null)
		{
			Width = int.Parse(Node.SelectSingleNode("./Width/text()").Value);
		}
		if (Node.SelectSingleNode("./Height/text()") != null)
		{
			Height = int.Parse(Node.SelectSingleNode("./Height/text()").Value);
		}
		if (Node.SelectSingleNode("./ColumnTbl/text()") != null)
		{
			ColumnTbl = int.Parse(Node.SelectSingleNode("./ColumnTbl/text()").Value);
		}
		if (Node.SelectSingleNode("./RowTbl/text()") != null)
		{
			RowTbl = int.Parse(Node.SelectSingleNode("./RowTbl/text()").Value);
		}
		if (Node.SelectSingleNode("./TypeParam/text()") != null)
		{
			TypeParam = (ParamMelvizaTypeEnum)System.Enum.Parse(typeof(ParamMelvizaTypeEnum), Node.SelectSingleNode("./TypeParam/text()").Value);
		}
		if (Node.SelectSingleNode("./EquipID/text()") != null)
		{
			EquipID = int.Parse(Node.SelectSingleNode("./EquipID/text()").Value);
		}
		if (Node.SelectSingleNode("./EquipIdAsoi/text()") != null)
		{
			EquipIdAsoi = int.Parse(Node.SelectSingleNode("./EquipIdAsoi/text()").Value);
		}
		if (Node.SelectSingleNode("./EquipTypeID/text()") != null)
		{
			EquipTypeID = int.Parse(Node.SelectSingleNode("./EquipTypeID/text()").Value);
		}
		if (Node.SelectSingleNode("./ToolTip/text()") != null)
		{
			ToolTip = Node.SelectSingleNode("./ToolTip/text()").Value;
		}
	}
}
