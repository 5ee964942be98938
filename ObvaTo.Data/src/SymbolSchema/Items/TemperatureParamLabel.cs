/*
 * Describes a value label's display and limit settings and its eight state styles, all filled from
 * one XML schema node. Build calls the base reader first, then overrides each property only where
 * the node supplies a value, so absent elements keep the initializers shown here. Scalar settings
 * come from element text, Separator from a Value attribute and Format from a Type attribute. Each
 * style is rebuilt by GetStyle from its own element's colours plus the font of the inherited
 * StyleNormal. A malformed number, boolean or enum name throws from the matching Parse call and
 * leaves later properties unread.
 */
using System;
using System.Globalization;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Data.SymbolSchema.Items
{
    using System.Drawing;

    public class TemperatureParamLabel : Label
    {
        public bool AllowWrite { get; set; }
        public bool AllowSave { get; set; }

        /// <summary>
        /// XML holds this enum as its numeric value, while JSON output writes the member name in
        /// camel case.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public TypeSummaryValue SummariValue { get; set; }

        public int DotDigitCount { get; set; } = 2;
        /// <summary>
        /// Nullable limits: NGD, NAG and NRG stay null unless the node has their text, while VGD,
        /// VAG and VRG start at 100.
        /// </summary>
        public double? NGD { get; set; }
        public double? VGD { get; set; } = 100;
        public double? NAG { get; set; }
        public double? VAG { get; set; } = 100;
        public double? NRG { get; set; }
        public double? VRG { get; set; } = 100;
        public bool GDOnOff { get; set; }
        public bool AGOnOff { get; set; }
        public bool RGOnOff { get; set; }
        public string StartValue { get; set; } = "0";
        public string StartText { get; set; } = string.Empty;
        public string Separator { get; set; } = string.Empty;
        public string EndText { get; set; } = string.Empty;

        [JsonConverter(typeof(StringEnumConverter), typeof(CamelCaseNamingStrategy))]
        public ParamFormat Format { get; set; } = ParamFormat.Decimal;

        public bool UseSpServerUnit { get; set; } = true;
        public bool ConvertMeasureUnit { get; set; }
        public MeasureUnitTypeEnum MeasureUnit { get; set; }
        public bool ReversBits { get; set; }
        public int BitNumber { get; set; }
        public bool ViewOnlyResult { get; set; }

        /// <summary>
        /// Each default style passes foreground, then background colour, then the bold 8.25-point
        /// font. A style read by GetStyle instead takes StyleNormal's font, so reading a style from
        /// XML can change its font as well as its colours.
        /// </summary>
        public SchemaItemStyle StyleDisabled { get; set; } = new SchemaItemStyle("StyleDisabled",
            Color.FromArgb(0xFF, 0x80, 0x80, 0x80),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleNotCriticalError { get; set; } = new SchemaItemStyle("StyleNotCriticalError",
            Color.FromArgb(0xFF, 0xFF, 0x00, 0xFF),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleCriticalError { get; set; } = new SchemaItemStyle("StyleCriticalError",
            Color.FromArgb(0xFF, 0x80, 0x00, 0x80),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleShowValue { get; set; } = new SchemaItemStyle("StyleShowValue",
            Color.FromArgb(0xFF, 0x00, 0x00, 0xC0),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleBadFormat { get; set; } = new SchemaItemStyle("StyleBadFormat",
            Color.FromArgb(0xFF, 0xFF, 0x80, 0xFF),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleHLDFormat { get; set; } = new SchemaItemStyle("StyleHLDFormat",
            Color.FromArgb(0xFF, 0xC0, 0x00, 0x00),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleHLAGFormat { get; set; } = new SchemaItemStyle("StyleHLAGFormat",
            Color.FromArgb(0xFF, 0xFF, 0x00, 0x00),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        public SchemaItemStyle StyleHLRGFormat { get; set; } = new SchemaItemStyle("StyleHLRGFormat",
            Color.FromArgb(0xFF, 0xFF, 0x80, 0x80),
            Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font("Microsoft Sans Serif", 8.25f, FontStyle.Bold));

        /// <summary>
        /// Both graph IDs stay -1 unless the node gives their text, as in the dispatcher table
        /// item.
        /// </summary>
        public int IDTemperatureGraph { get; set; } = -1;
        public int IDDispatcherGraph { get; set; } = -1;


        public override void Build(XmlNode node)
        {
            // The base reads its own elements first; GetStyle later uses the inherited StyleNormal
            // as it stands after this call.
            base.Build(node);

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
                // The integer is cast without a range check, so any number becomes the value,
                // including one with no named member.
                SummariValue = (TypeSummaryValue)int.Parse(node.SelectSingleNode("./SummariValue/text()").Value);
            }

            if (node.SelectSingleNode("./NGD/text()") != null)
            {
                // StringHelper.StringToDouble does the conversion for all six limits, so their
                // accepted text format is whatever that helper parses.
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
                // Kept as raw text; unlike the numeric fields it is not parsed here, so any string
                // is accepted.
                StartValue = node.SelectSingleNode("./StartValue/text()").Value;
            }

            if (node.SelectSingleNode("./StartText/text()") != null)
            {
                StartText = node.SelectSingleNode("./StartText/text()").Value;
            }

            // Read from the Value attribute rather than element text. An attribute value keeps a
            // separator made only of spaces, which a whitespace-only text node can lose when the
            // document is loaded without PreserveWhitespace.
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

            if (node.SelectSingleNode("./Format/@Type") != null)
            {
                // Enum.Parse takes the member name from the Type attribute, case-sensitively, and
                // also accepts a numeric string; an unknown name throws ArgumentException.
                Format = (ParamFormat)Enum.Parse(typeof(ParamFormat), node.SelectSingleNode("./Format/@Type").Value);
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
                // Same name-based parse as Format, but from element text.
                MeasureUnit = (MeasureUnitTypeEnum)Enum.Parse(typeof(MeasureUnitTypeEnum),
                    node.SelectSingleNode("./MeasureUnit/text()").Value);
            }

            // A style is replaced whenever its element exists, even with no colour children; in
            // that case GetStyle gives it silver on silver.
            if (node.SelectSingleNode("./StyleDisabled") != null) StyleDisabled = GetStyle(node, "StyleDisabled");
            if (node.SelectSingleNode("./StyleCriticalError") != null)
                StyleCriticalError = GetStyle(node, "StyleCriticalError");
            if (node.SelectSingleNode("./StyleNotCriticalError") != null)
                StyleNotCriticalError = GetStyle(node, "StyleNotCriticalError");
            if (node.SelectSingleNode("./StyleShowValue") != null) StyleShowValue = GetStyle(node, "StyleShowValue");
            if (node.SelectSingleNode("./StyleBadFormat") != null) StyleBadFormat = GetStyle(node, "StyleBadFormat");
            if (node.SelectSingleNode("./StyleHLDFormat") != null) StyleHLDFormat = GetStyle(node, "StyleHLDFormat");
            if (node.SelectSingleNode("./StyleHLAGFormat") != null) StyleHLAGFormat = GetStyle(node, "StyleHLAGFormat");
            if (node.SelectSingleNode("./StyleHLRGFormat") != null) StyleHLRGFormat = GetStyle(node, "StyleHLRGFormat");

            if (node.SelectSingleNode("./IDTemperatureGraph/text()") != null)
            {
                IDTemperatureGraph = int.Parse(node.SelectSingleNode("./IDTemperatureGraph/text()").Value);
            }

            if (node.SelectSingleNode("./IDDispatcherGraph/text()") != null)
            {
                IDDispatcherGraph = int.Parse(node.SelectSingleNode("./IDDispatcherGraph/text()").Value);
            }
        }

        /// <summary>
        /// Builds one style from the child element named styleName. Each colour is 32-bit ARGB hex
        /// text, so FF0000C0 parses to opaque dark blue, while six digits such as 0000C0 leave
        /// alpha at zero and give a fully transparent colour. A missing colour falls back to opaque
        /// silver C0C0C0.
        /// </summary>
        private SchemaItemStyle GetStyle(XmlNode node, string styleName)
        {
            // int.Parse with AllowHexSpecifier accepts up to eight digits and yields a negative
            // number when the top bit is set. For example, FFC0C0C0 gives -4144960, which
            // FromArgb(int) reads back as alpha FF, red C0, green C0, blue C0.
            var backColor = node.SelectSingleNode("./" + styleName + "/BackColor/text()") == null
                ? Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0)
                : Color.FromArgb(
                    int.Parse(node.SelectSingleNode("./" + styleName + "/BackColor/text()").Value,
                        NumberStyles.AllowHexSpecifier));

            // The foreground uses InnerText where the background uses Value; for a text node both
            // return the same string.
            var foreColor = node.SelectSingleNode("./" + styleName + "/ForeColor/text()") == null
                ? Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0)
                : Color.FromArgb(
                    int.Parse(node.SelectSingleNode("./" + styleName + "/ForeColor/text()").InnerText,
                        NumberStyles.AllowHexSpecifier));

            // Foreground comes before background in the constructor, matching the default styles
            // above, and the font is taken from StyleNormal, not from the style being replaced.
            return new SchemaItemStyle(styleName, foreColor, backColor, StyleNormal.Font);
        }
    }
}
