// Stand-in for DevExpress WinForms (not the vendor's code): look-and-feel settings and skin catalogue (no skin is drawn; standard controls keep the system look).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.LookAndFeel
{
	public enum LookAndFeelStyle { Flat, UltraFlat, Style3D, Office2003, Skin, WindowsXP = Style3D + 10, Light = 20 }

	public interface ISupportLookAndFeel
	{
		bool IgnoreChildren { get; }
		UserLookAndFeel LookAndFeel { get; }
	}

	/// <summary>Style settings of a control or of the application (<see cref="Default"/>).</summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class UserLookAndFeel
	{
		public UserLookAndFeel() { }
		public UserLookAndFeel(object owner) { }

		public static UserLookAndFeel Default { get; } = new UserLookAndFeel { UseDefaultLookAndFeel = false };

		public bool UseDefaultLookAndFeel { get; set; } = true;
		public bool UseWindowsXPTheme { get; set; }
		public LookAndFeelStyle Style { get; set; } = LookAndFeelStyle.Skin;
		public string SkinName { get; set; } = "Office 2016 Colorful";
		public string ActiveSvgPaletteName { get; private set; } = "";
		public UserLookAndFeel ActiveLookAndFeel => UseDefaultLookAndFeel && this != Default ? Default : this;
		public event EventHandler StyleChanged;

		public void SetSkinStyle(string skinName) => SetSkinStyle(skinName, "");
		public void SetSkinStyle(string skinName, string paletteName)
		{
			SkinName = skinName; ActiveSvgPaletteName = paletteName ?? ""; Style = LookAndFeelStyle.Skin; UseDefaultLookAndFeel = false;
			OnStyleChanged();
		}
		public void SetStyle(LookAndFeelStyle style, bool useWindowsXPTheme, bool useDefaultLookAndFeel)
		{
			Style = style; UseWindowsXPTheme = useWindowsXPTheme; UseDefaultLookAndFeel = useDefaultLookAndFeel;
			OnStyleChanged();
		}
		public void Assign(UserLookAndFeel source)
		{
			if (source == null) return;
			UseDefaultLookAndFeel = source.UseDefaultLookAndFeel; UseWindowsXPTheme = source.UseWindowsXPTheme;
			Style = source.Style; SkinName = source.SkinName;
		}
		public void Reset() => UseDefaultLookAndFeel = true;
		internal void OnStyleChanged() => StyleChanged?.Invoke(this, EventArgs.Empty);
	}

	public static class LookAndFeelHelper
	{
		/// <summary>The system colour itself: skins are not drawn here.</summary>
		public static Color GetSystemColor(UserLookAndFeel lookAndFeel, Color systemColor) => systemColor;
		public static void ForceDefaultLookAndFeelChanged() => UserLookAndFeel.Default.OnStyleChanged();
	}

	/// <summary>Named colours of the (not drawn) skin: plain standard colours.</summary>
	public static class DXSkinColors
	{
		public static class FillColors
		{
			public static Color Danger => Color.Red;
			public static Color Warning => Color.Orange;
			public static Color Success => Color.Green;
		}
		public static class ForeColors
		{
			public static Color ControlText => SystemColors.ControlText;
			public static Color DisabledText => SystemColors.GrayText;
			public static Color WindowText => SystemColors.WindowText;
		}
	}
}

namespace DevExpress.Skins
{
	using DevExpress.LookAndFeel;

	public enum SkinCategory { Default, Bonus, Theme, Office }
	public enum SkinIconsSize { Small, Large }

	/// <summary>Names of the skins the program picks.</summary>
	public class SkinStyle
	{
		readonly string name;
		SkinStyle(string name) { this.name = name; }
		public static readonly SkinStyle Office2019Colorful = new SkinStyle("Office 2019 Colorful");
		public static readonly SkinStyle Office2019DarkGray = new SkinStyle("Office 2019 Dark Gray");
		public static readonly SkinStyle Office2016Colorful = new SkinStyle("Office 2016 Colorful");
		public static implicit operator string(SkinStyle style) => style?.name;
		public override string ToString() => name;
	}

	public interface IOwnerSkinSvgPalette
	{
		Dictionary<string, SkinSvgPalette> PaletteSet { get; }
	}

	/// <summary>A colour palette of a vector skin; the catalogue here holds none.</summary>
	public class SkinSvgPalette
	{
		public SkinStyle SkinStyle { get; protected set; }
		public string Name { get; protected set; }
		public static explicit operator string(SkinSvgPalette palette) => palette?.Name;
	}

	public class SkinObject
	{
		public SkinObject(string skinName, SkinCategory category) { SkinName = skinName; SkinCategory = category; }
		public string SkinName { get; }
		public SkinCategory SkinCategory { get; }
	}

	public static class SkinCollectionHelper
	{
		/// <summary>
		/// Only three skins are listed here, while DevExpress lists every registered skin.
		/// </summary>
		public static IList<SkinObject> OrderedSkins { get; } = new List<SkinObject>
		{
			new SkinObject(SkinStyle.Office2016Colorful, SkinCategory.Default),
			new SkinObject(SkinStyle.Office2019Colorful, SkinCategory.Default),
			new SkinObject(SkinStyle.Office2019DarkGray, SkinCategory.Default),
		};
		/// <summary>
		/// No skin counts as a bonus or theme skin here, and no icon is returned. DevExpress
		/// classifies its registered skins and returns their icons.
		/// </summary>
		public static bool IsBonusSkin(string skinName) => false;
		public static bool IsThemeSkin(string skinName) => false;
		public static Image GetSkinIcon(string skinName, SkinIconsSize size) => null;
		public static DevExpress.Utils.Svg.SvgImage GetSvgSkinIcon(string skinName) => null;
	}

	public static class SkinHelper
	{
		public static string GetSkinCaptionBySkinName(string skinName) => skinName;
	}

	public class SkinColors
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public Color GetColor(string name, Color defaultColor) => colors.TryGetValue(name, out var c) ? c : defaultColor;
	}

	public class Skin
	{
		public const string DefaultSkinPaletteName = "DefaultSkinPalette";
		public SkinColors Colors { get; } = new SkinColors();
	}

	public static class EditorsSkins
	{
		public const string SkinHyperlinkTextColor = "HyperLinkTextColor";
		static readonly Skin skin = new Skin();
		/// <summary>
		/// Every look and feel gets the same empty skin, so SkinColors.GetColor always returns the
		/// given default colour. DevExpress returns the active skin's colours.
		/// </summary>
		public static Skin GetSkin(UserLookAndFeel lookAndFeel) => skin;
	}
}

namespace DevExpress.UserSkins
{
	public static class BonusSkins
	{
		/// <summary>
		/// Registers nothing here, while DevExpress registers its bonus skins in this call.
		/// </summary>
		public static void Register() { }
	}
}
