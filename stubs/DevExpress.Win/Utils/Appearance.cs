// Stand-in for DevExpress WinForms (not the vendor's code): appearance settings (colours, font, text options) and value formats.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.Utils
{
	public class AppearanceOptions
	{
		public bool UseBackColor { get; set; }
		public bool UseForeColor { get; set; }
		public bool UseFont { get; set; }
		public bool UseTextOptions { get; set; }
		public bool UseBorderColor { get; set; }
	}

	public class TextOptions
	{
		public HorzAlignment HAlignment { get; set; }
		public VertAlignment VAlignment { get; set; }
		public WordWrap WordWrap { get; set; }
		public Trimming Trimming { get; set; }

		/// <summary>Content alignment for standard controls; Default keeps <paramref name="fallback"/>.</summary>
		public ContentAlignment ToContentAlignment(ContentAlignment fallback)
		{
			if (HAlignment == HorzAlignment.Default && VAlignment == VertAlignment.Default)
				return fallback;
			int col = HAlignment == HorzAlignment.Center ? 1 : HAlignment == HorzAlignment.Far ? 2 : 0;
			int row = VAlignment == VertAlignment.Top ? 0 : VAlignment == VertAlignment.Bottom ? 2 : 1;
			return (ContentAlignment)(1 << (row * 4 + col));
		}
	}

	public enum Trimming { Default, None, Character, Word, EllipsisCharacter, EllipsisWord, EllipsisPath }
	public enum Locations { Default, Top, Bottom, Left, Right }
	public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused }

	/// <summary>Colours, font and text layout of one visual element.</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class AppearanceObject
	{
		Color backColor = Color.Empty, foreColor = Color.Empty, borderColor = Color.Empty;
		Font font;
		public event EventHandler Changed;

		public AppearanceObject() { }
		public AppearanceObject(AppearanceObject source) { Assign(source); }

		public AppearanceOptions Options { get; } = new AppearanceOptions();
		public TextOptions TextOptions { get; } = new TextOptions();
		public Color BackColor { get => backColor; set { backColor = value; Options.UseBackColor = true; OnChanged(); } }
		public Color BackColor2 { get; set; }
		public Color ForeColor { get => foreColor; set { foreColor = value; Options.UseForeColor = true; OnChanged(); } }
		public Color BorderColor { get => borderColor; set { borderColor = value; Options.UseBorderColor = true; OnChanged(); } }
		public Font Font { get => font; set { font = value; Options.UseFont = value != null; OnChanged(); } }
		public Image Image { get; set; }
		public string Name { get; set; }

		public void Assign(AppearanceObject source)
		{
			if (source == null) return;
			backColor = source.backColor; foreColor = source.foreColor; borderColor = source.borderColor; font = source.font;
			BackColor2 = source.BackColor2; Image = source.Image;
			Options.UseBackColor = source.Options.UseBackColor; Options.UseForeColor = source.Options.UseForeColor;
			Options.UseFont = source.Options.UseFont; Options.UseBorderColor = source.Options.UseBorderColor;
			Options.UseTextOptions = source.Options.UseTextOptions;
			// TextOptions.Trimming is not copied here, while DevExpress's Assign copies all of the
			// text options.
			TextOptions.HAlignment = source.TextOptions.HAlignment; TextOptions.VAlignment = source.TextOptions.VAlignment;
			TextOptions.WordWrap = source.TextOptions.WordWrap;
			OnChanged();
		}

		public void Reset()
		{
			backColor = foreColor = borderColor = Color.Empty; font = null;
			Options.UseBackColor = Options.UseForeColor = Options.UseFont = Options.UseBorderColor = Options.UseTextOptions = false;
			OnChanged();
		}

		public Font GetFont() => font ?? System.Windows.Forms.Control.DefaultFont;
		public Color GetForeColor() => foreColor.IsEmpty ? System.Drawing.SystemColors.ControlText : foreColor;

		/// <summary>Copies the set values onto a standard control.</summary>
		public void ApplyTo(System.Windows.Forms.Control control)
		{
			if (control == null) return;
			if (Options.UseBackColor && !backColor.IsEmpty) control.BackColor = backColor;
			if (Options.UseForeColor && !foreColor.IsEmpty) control.ForeColor = foreColor;
			if (Options.UseFont && font != null) control.Font = font;
		}

		protected virtual void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
	}


	/// <summary>Format of a value's display text.</summary>
	public class FormatInfo
	{
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; } = "";
		public IFormatProvider Format { get; set; }

		public string GetDisplayText(object value)
		{
			if (value == null || value is DBNull) return "";
			if (!string.IsNullOrEmpty(FormatString))
			{
				try
				{
					return FormatString.Contains("{") ? string.Format(Format, FormatString, value)
						: value is IFormattable f ? f.ToString(FormatString, Format) : value.ToString();
				}
				catch (FormatException) { }
			}
			return value.ToString();
		}
	}
}
