/*
 * Holds the drawing style of a raster map object and turns it into GDI+ pens and brushes at paint
 * time. Pen and Brush pick normal or blink colors from the style's Blink flag and the owning
 * control's current Blink phase. Pen also reacts to selection and to the control's Scale. ToString
 * writes the style as one XML element, and Parse reads one back, leaving any missing attribute at
 * its constructor default. MapObject must be set before Pen is read, and before Brush when Blink
 * is on and the fill is not transparent.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Linq;

namespace ObvaTo.Map.RasterMap
{
    public class RasterMapStyle
    {
        /// <summary>
        /// This is the owning object: Pen reads its IsSelected and its MapControl's Blink and
        /// Scale, while Parse leaves it null.
        /// </summary>
        public RasterMapObject MapObject;
        public Color BorderColor { get; set; }
        public Color BorderColorBlink { get; set; }
        public Color FillColor { get; set; }
        public Color FillColorBlink { get; set; }
        public float BorderWidth { get; set; }
        public bool ScaleBorder { get; set; }
        public bool Blink { get; set; }
        public bool Visible { get; set; }
        public bool FillTranspent { get; set; }

        public Pen Pen
        {
            get
            {
                Color C;
                // With Blink on, the color follows the control's blink phase: BorderColorBlink
                // while MapControl.Blink is true and BorderColor otherwise, so repaints in
                // alternate phases alternate the two colors.
                if (!Blink)
                    C = BorderColor;
                else if (MapObject.MapControl.Blink)
                    C = BorderColorBlink;
                else
                    C = BorderColor;

                float W = BorderWidth;

                // Selection overrides both color and width: a selected object with BorderWidth 1
                // gets a black pen 2 wide.
                if (MapObject.IsSelected)
                {
                    C = Color.Black;
                    W *= 2;
                }

                Pen P = null;
                // With ScaleBorder set, the width is divided by the control's Scale, so width 2 at
                // Scale 4 becomes 0.5 and the pen gets thinner as Scale grows.
                if (ScaleBorder)
                    P = new(C, W / MapObject.MapControl.Scale);
                else
                    P = new(C, W);
                // Each read builds a new Pen with round joins, and the caller owns it.
                P.LineJoin = LineJoin.Round;
                return P;
            }
        }

        public Brush Brush
        {
            get
            {
                // A transparent fill takes precedence over blinking and never touches MapObject.
                if (FillTranspent)
                    return new SolidBrush(Color.Transparent);

                Color C;
                if (!Blink)
                    C = FillColor;
                else if (MapObject.MapControl.Blink)
                    C = FillColorBlink;
                else
                    C = FillColor;
                return new SolidBrush(C);
            }
        }



        /// <summary>
        /// The defaults are a black border of width 1, a gray fill at alpha 128 out of 255, no
        /// blinking, and visible; Parse starts from these values.
        /// </summary>
        public RasterMapStyle ()
        {
            BorderColor = Color.Black;
            BorderColorBlink = Color.Black;
            FillColor = Color.FromArgb(128, 192, 192, 192);
            FillColorBlink = Color.FromArgb(128, 192, 192, 192);
            FillTranspent = false;
            BorderWidth = 1;
            ScaleBorder = false;
            Blink = false;
            Visible = true;
        }

        /// <summary>
        /// Uses the same values as the constructor, except that alpha is 255 unless transparent is
        /// true, when it is 128; FillTranspent stays false in both cases.
        /// </summary>
        public static RasterMapStyle getDefaultSetting(bool transparent)
        {
            int a = 255;
            if (transparent)
                a = 128;

            return new RasterMapStyle()
            {
                BorderColor = Color.Black,
                BorderColorBlink = Color.Black,
                FillColor = Color.FromArgb(a, 192, 192, 192),
                FillColorBlink = Color.FromArgb(a, 192, 192, 192),
                FillTranspent = false,
                BorderWidth = 1f,
                ScaleBorder = false,
                Blink = false,
                Visible = true
            };
        }

        public override string ToString()
        {
            XElement Data = new XElement("RasterMapStyle");
            // Colors are written as eight hex digits in ARGB order, with the 0xFFFFFFFF mask
            // keeping the value unsigned, so Color.Black becomes FF000000; FillTranspent is not
            // written.
            Data.Add(new XAttribute("BorderColor", String.Format("{0:X8}", (BorderColor.ToArgb() & 0xFFFFFFFF))));
            Data.Add(new XAttribute("BorderColorBlink", String.Format("{0:X8}", (BorderColorBlink.ToArgb() & 0xFFFFFFFF))));
            Data.Add(new XAttribute("FillColor", String.Format("{0:X8}", (FillColor.ToArgb() & 0xFFFFFFFF))));
            Data.Add(new XAttribute("FillColorBlink", String.Format("{0:X8}", (FillColorBlink.ToArgb() & 0xFFFFFFFF))));
            // BorderWidth is written with the CultureRu number format.
            Data.Add(new XAttribute("BorderWidth", BorderWidth.ToString(VspGlobal.CultureRu.NumberFormat)));
            Data.Add(new XAttribute("ScaleBorder", ScaleBorder.ToString()));
            Data.Add(new XAttribute("Blink", Blink.ToString()));
            Data.Add(new XAttribute("Visible", Visible.ToString()));

            return Data.ToString();
        }

        /// <summary>
        /// Starts from a default style and overwrites only the attributes that are present, so
        /// FillTranspent always comes back false; malformed XML throws from XElement.Parse.
        /// </summary>
        public static RasterMapStyle Parse(string text)
        {
            RasterMapStyle ms = new();

            XElement Data = XElement.Parse(text);

            // AllowHexSpecifier reads the eight digits back into a signed int, so FF000000 gives
            // -16777216, which Color.FromArgb turns back into opaque black.
            if (Data.Attribute("BorderColor") != null)
                ms.BorderColor = Color.FromArgb(int.Parse(Data.Attribute("BorderColor").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
            if (Data.Attribute("BorderColorBlink") != null)
                ms.BorderColorBlink = Color.FromArgb(int.Parse(Data.Attribute("BorderColorBlink").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
            if (Data.Attribute("FillColor") != null)
                ms.FillColor = Color.FromArgb(int.Parse(Data.Attribute("FillColor").Value, System.Globalization.NumberStyles.AllowHexSpecifier));
            if (Data.Attribute("FillColorBlink") != null)
                ms.FillColorBlink = Color.FromArgb(int.Parse(Data.Attribute("FillColorBlink").Value, System.Globalization.NumberStyles.AllowHexSpecifier));

            if (Data.Attribute("BorderWidth") != null)
                ms.BorderWidth = StringHelper.StringToFloat(Data.Attribute("BorderWidth").Value).Value;
            // Booleans use bool.Parse, which accepts the True and False text that ToString writes;
            // any other text throws FormatException.
            if (Data.Attribute("ScaleBorder") != null)
                ms.ScaleBorder = bool.Parse(Data.Attribute("ScaleBorder").Value);
            if (Data.Attribute("Blink") != null)
                ms.Blink = bool.Parse(Data.Attribute("Blink").Value);
            if (Data.Attribute("Visible") != null)
                ms.Visible = bool.Parse(Data.Attribute("Visible").Value);

            return ms;
        }
    }
}
