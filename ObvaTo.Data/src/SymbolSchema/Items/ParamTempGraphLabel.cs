/*
 * Extends the label with value display settings: a digit count, write and save flags, three pairs
 * of nullable values each with an on/off flag, framing text, bit selection, number format,
 * measure-unit conversion, eight extra styles and graph IDs. Build calls Label.Build first, so
 * StyleNormal has already been read from XML when the extra styles are parsed. The extra styles go
 * through this class's own private GetStyle. That method takes only the colours from XML and
 * reuses StyleNormal's font, so a Font block under these styles is never read.
 */
using System;
using System.Drawing;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data.SymbolSchema.Items;
public class ParamTempGraphLabel : Label
{
	public int DotDigitCount { get; set; } = 2;

	public bool AllowWrite { get; set; }

	public bool AllowSave { get; set; }

	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public TypeSummaryValue SummariValue { get; set; }

	/// <summary>
	/// The V-prefixed values default to 100 and the N-prefixed ones to null. Build assigns
	/// StringHelper.StringToDouble's result directly, so a present element can also set a V value
	/// to null.
	/// </summary>
	public double? VGD { get; set; } = 100.0;

	public double? NGD { get; set; }

	public double? VAG { get; set; } = 100.0;

	public double? NAG { get; set; }

	public double? VRG { get; set; } = 100.0;

	public double? NRG { get; set; }

	public bool GDOnOff { get; set; }

	public bool AGOnOff { get; set; }

	public bool RGOnOff { get; set; }

	public bool ConvertMeasureUnit { get; set; }

	public MeasureUnitTypeEnum MeasureUnit { get; set; }

	/// <summary>
	/// StartValue is kept as raw text and is never parsed to a number.
	/// </summary>
	public string StartValue { get; set; } = "0";

	public string StartText { get; set; } = string.Empty;

	public string Separator { get; set; } = string.Empty;

	public string EndText { get; set; } = string.Empty;

	public bool UseSpServerUnit { get; set; } = true;

	public bool ReversBits { get; set; }

	public int BitNumber { get; set; }

	[JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
	public ParamFormat Format { get; set; } = ParamFormat.Decimal;


	public bool ViewOnlyResult { get; set; }

	/// <summary>
	/// Each default style has its own foreground colour, with the same gray background and bold
	/// font. Build replaces one only when its element exists.
	/// </summary>
	public SchemaItemStyle StyleDisabled { get; set; } = new SchemaItemStyle("StyleDisabled", Color.FromArgb(255, 128, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleNotCriticalError { get; set; } = new SchemaItemStyle("StyleNotCriticalError", Color.FromArgb(255, 255, 0, 255), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleCriticalError { get; set; } = new SchemaItemStyle("StyleCriticalError", Color.FromArgb(255, 128, 0, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleShowValue { get; set; } = new SchemaItemStyle("StyleShowValue", Color.FromArgb(255, 0, 0, 192), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleBadFormat { get; set; } = new SchemaItemStyle("StyleBadFormat", Color.FromArgb(255, 255, 128, 255), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleHLDFormat { get; set; } = new SchemaItemStyle("StyleHLDFormat", Color.FromArgb(255, 192, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleHLAGFormat { get; set; } = new SchemaItemStyle("StyleHLAGFormat", Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public SchemaItemStyle StyleHLRGFormat { get; set; } = new SchemaItemStyle("StyleHLRGFormat", Color.FromArgb(255, 255, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

	public int IDTemperatureGraph { get; set; } = -1;

	public int IDDispatcherGraph { get; set; } = -1;

	public TemperatureGraphParamEnum TemperatureGraphParam { get; set; } = TemperatureGraphParamEnum.None;


	public ParamTempGraphLabel()
	{
	}

	public override void Build(XmlNode node)
	{
		base.Build(node);
		// Boolean elements go through bool.Parse, which throws FormatException on text other than
		// true or false. A throw anywhere in this method leaves the object partly filled with the
		// values read before it.
		if (node.SelectSingleNode("./DotDigitCount/text()") != null)
		{
			DotDigitCount = int.Parse(node.SelectSingleNode("./DotDigitCount/text()").Value);
		}
		if (node.SelectSingleNode("./AllowWrite/text()") != null)
		{
			AllowWrite = bool.Parse(node.SelectSingleNode("./AllowWrite/text()").Value);
		}
		if (node.SelectSingleNode("./AllowSave/text()") != null)
		{
			AllowSave = bool.Parse(node.SelectSingleNode("./AllowSave/text()").Value);
		}
		if (node.SelectSingleNode("./SummariValue/text()") != null)
		{
			// The integer text is cast without checking that the value is defined, so "7" gives
			// (TypeSummaryValue)7 even if no member has that value. A member name throws
			// FormatException here, unlike the fields read with Enum.Parse.
			SummariValue = (TypeSummaryValue)int.Parse(node.SelectSingleNode("./SummariValue/text()").Value);
		}
		if (node.SelectSingleNode("./NGD/text()") != null)
		{
			NGD = StringHelper.StringToDouble(node.SelectSingleNode("./NGD/text()").Value);
		}
		if (node.SelectSingleNode("./VGD/text()") != null)
		{
			VGD = StringHelper.StringToDouble(node.SelectSingleNode("./VGD/text()").Value);
		}
		if (node.SelectSingleNode("./NAG/text()") != null)
		{
			NAG = StringHelper.StringToDouble(node.SelectSingleNode("./NAG/text()").Value);
		}
		if (node.SelectSingleNode("./VAG/text()") != null)
		{
			VAG = StringHelper.StringToDouble(node.SelectSingleNode("./VAG/text()").Value);
		}
		if (node.SelectSingleNode("./NRG/text()") != null)
		{
			NRG = StringHelper.StringToDouble(node.SelectSingleNode("./NRG/text()").Value);
		}
		if (node.SelectSingleNode("./VRG/text()") != null)
		{
			VRG = StringHelper.StringToDouble(node.SelectSingleNode("./VRG/text()").Value);
		}
		if (node.SelectSingleNode("./GDOnOff/text()") != null)
		{
			GDOnOff = bool.Parse(node.SelectSingleNode("./GDOnOff/text()").Value);
		}
		if (node.SelectSingleNode("./AGOnOff/text()") != null)
		{
			AGOnOff = bool.Parse(node.SelectSingleNode("./AGOnOff/text()").Value);
		}
		if (node.SelectSingleNode("./RGOnOff/text()") != null)
		{
			RGOnOff = bool.Parse(node.SelectSingleNode("./RGOnOff/text()").Value);
		}
		if (node.SelectSingleNode("./StartValue/text()") != null)
		{
			StartValue = node.SelectSingleNode("./StartValue/text()").Value;
		}
		if (node.SelectSingleNode("./StartText/text()") != null)
		{
			StartText = node.SelectSingleNode("./StartText/text()").Value;
		}
		// Separator comes from the Value attribute of its element, not from its text. An element
		// with only text content therefore leaves it as string.Empty.
		if (node.SelectSingleNode("./Separator/@Value") != null)
		{
			Separator = node.SelectSingleNode("./Separator/@Value").Value;
		}
		if (node.SelectSingleNode("./EndText/text()") != null)
		{
			EndText = node.SelectSingleNode("./EndText/text()").Value;
		}
		if (node.SelectSingleNode("./UseSpServerUnit/text()") != null)
		{
			UseSpServerUnit = bool.Parse(node.SelectSingleNode("./UseSpServerUnit/text()").Value);
		}
		if (node.SelectSingleNode("./ReversBits/text()") != null)
		{
			ReversBits = bool.Parse(node.SelectSingleNode("./ReversBits/text()").Value);
		}
		if (node.SelectSingleNode("./BitNumber/text()") != null)
		{
			BitNumber = int.Parse(node.SelectSingleNode("./BitNumber/text()").Value);
		}
		// Format also comes from a Type attribute; without that attribute the Decimal default
		// stays.
		if (node.SelectSingleNode("./Format/@Type") != null)
		{
			Format = (ParamFormat)System.Enum.Parse(typeof(ParamFormat), node.SelectSingleNode("./Format/@Type").Value);
		}
		if (node.SelectSingleNode("./ViewOnlyResult/text()") != null)
		{
			ViewOnlyResult = bool.Parse(node.SelectSingleNode("./ViewOnlyResult/text()").Value);
		}
		if (node.SelectSingleNode("./ConvertMeasureUnit/text()") != null)
		{
			ConvertMeasureUnit = bool.Parse(node.SelectSingleNode("./ConvertMeasureUnit/text()").Value);
		}
		if (node.SelectSingleNode("./MeasureUnit/text()") != null)
		{
			MeasureUnit = (MeasureUnitTypeEnum)System.Enum.Parse(typeof(MeasureUnitTypeEnum), node.SelectSingleNode("./MeasureUnit/text()").Value);
		}
		// Each style element is optional, and the order among them does not matter because each
		// writes a different property.
		if (node.SelectSingleNode("./StyleDisabled") != null)
		{
			StyleDisabled = GetStyle(node, "StyleDisabled");
		}
		if (node.SelectSingleNode("./StyleCriticalError") != null)
		{
			StyleCriticalError = GetStyle(node, "StyleCriticalError");
		}
		if (node.SelectSingleNode("./StyleNotCriticalError") != null)
		{
			StyleNotCriticalError = GetStyle(node, "StyleNotCriticalError");
		}
		if (node.SelectSingleNode("./StyleShowValue") != null)
		{
			StyleShowValue = GetStyle(node, "StyleShowValue");
		}
		if (node.SelectSingleNode("./StyleBadFormat") != null)
		{
			StyleBadFormat = GetStyle(node, "StyleBadFormat");
		}
		if (node.SelectSingleNode("./StyleHLDFormat") != null)
		{
			StyleHLDFormat = GetStyle(node, "StyleHLDFormat");
		}
		if (node.SelectSingleNode("./StyleHLAGFormat") != null)
		{
			StyleHLAGFormat = GetStyle(node, "StyleHLAGFormat");
		}
		if (node.SelectSingleNode("./StyleHLRGFormat") != null)
		{
			StyleHLRGFormat = GetStyle(node, "StyleHLRGFormat");
		}
		if (node.SelectSingleNode("./IDTemperatureGraph/text()") != null)
		{
			IDTemperatureGraph = int.Parse(node.SelectSingleNode("./IDTemperatureGraph/text()").Value);
		}
		if (node.SelectSingleNode("./IDDispatcherGraph/text()") != null)
		{
			IDDispatcherGraph = int.Parse(node.SelectSingleNode("./IDDispatcherGraph/text()").Value);
		}
		if (node.SelectSingleNode("./TemperatureGraphParam/text()") != null)
		{
			// This uses the same unchecked integer cast as SummariValue; a missing element keeps
			// None.
			TemperatureGraphParam = (TemperatureGraphParamEnum)int.Parse(node.SelectSingleNode("./TemperatureGraphParam/text()").Value);
		}
	}

	/// <summary>
	/// Label.GetStyle is private, so Label.Build still calls Label's version and only the calls in
	/// this class reach this one. Colours follow the same hex ARGB rule with a gray fallback. The
	/// font is StyleNormal's at call time, so a Font block under StyleNormal in the XML sets the
	/// font of every style read here. Styles absent from the XML keep their own default font.
	/// </summary>
	private SchemaItemStyle GetStyle(XmlNode node, string styleName)
	{
		Color backColor = ((node.SelectSingleNode("./" + styleName + "/BackColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode("./" + styleName + "/BackColor/text()").Value, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192));
		Color foreColor = ((node.SelectSingleNode("./" + styleName + "/ForeColor/text()") != null) ? Color.FromArgb(int.Parse(node.SelectSingleNode("./" + styleName + "/ForeColor/text()").InnerText, System.Globalization.NumberStyles.AllowHexSpecifier)) : Color.FromArgb(255, 192, 192, 192));
		return new SchemaItemStyle(styleName, foreColor, backColor, base.StyleNormal.Font);
	}
}
