/*
 * Builds a table element from an XML Item node: Label's Build loads the common fields, the table
 * settings below replace their defaults, and the ParamLabel nodes whose IDParentItem text equals
 * this IDItem are sorted by ColumnTbl and each built into Items.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace ObvaTo.Data.SymbolSchema.Items;
/// <summary>
/// Table element whose columns are child ParamLabel items ordered by their table column.
/// </summary>
public class ParamTbl : Label
{
	public List<Item> Items { get; set; } = new List<Item>();

	/// <summary>
	/// This is an int parsed with int.Parse, so a value beyond int range throws.
	/// </summary>
	public int DpzTime { get; set; } = 600;


	public int BufVal { get; set; } = 1000;


	public bool AutoSizeCheck { get; set; } = true;


	public bool AutoWidthColumnCheck { get; set; } = true;


	/// <summary>
	/// The defaults of 20 and 15 stay unless the matching element is present.
	/// </summary>
	public int ColumnHeadersHeight { get; set; } = 20;


	public int RowHeadersHeight { get; set; } = 15;


	public ParamTbl()
	{
	}

	public override void Build(XmlNode node)
	{
		base.Build(node);
		if (node.SelectSingleNode("./DpzTime/text()") != null)
		{
			DpzTime = int.Parse(node.SelectSingleNode("./DpzTime/text()").Value);
		}
		if (node.SelectSingleNode("./BufVal/text()") != null)
		{
			BufVal = int.Parse(node.SelectSingleNode("./BufVal/text()").Value);
		}
		if (node.SelectSingleNode("./AutoSizeCheck/text()") != null)
		{
			AutoSizeCheck = bool.Parse(node.SelectSingleNode("./AutoSizeCheck/text()").Value);
		}
		if (node.SelectSingleNode("./AutoWidthColumnCheck/text()") != null)
		{
			AutoWidthColumnCheck = bool.Parse(node.SelectSingleNode("./AutoWidthColumnCheck/text()").Value);
		}
		if (node.SelectSingleNode("./ColumnHeadersHeight/text()") != null)
		{
			ColumnHeadersHeight = int.Parse(node.SelectSingleNode("./ColumnHeadersHeight/text()").Value);
		}
		if (node.SelectSingleNode("./RowHeadersHeight/text()") != null)
		{
			RowHeadersHeight = int.Parse(node.SelectSingleNode("./RowHeadersHeight/text()").Value);
		}
		// Every child must have a numeric ColumnTbl, or the sort throws. Children with equal
		// columns keep document order, because OrderBy is a stable sort.
		foreach (XmlNode item in from r in from XmlNode r in node.OwnerDocument.DocumentElement.SelectNodes($"Item[@Type='ParamLabel' and ./IDParentItem/text()='{IDItem}']")
				select r
			orderby int.Parse(r.SelectSingleNode("./ColumnTbl/text()").Value)
			select r)
		{
			// Sorting uses the raw XML ColumnTbl before each child is built, so children with
			// columns 2, 0 and 1 in document order end up in Items as 0, 1 and 2.
			ParamLabel paramLabel = new ParamLabel();
			paramLabel.Build(item);
			Items.Add(paramLabel);
		}
	}
}
