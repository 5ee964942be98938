using DevExpress.XtraBars;

namespace ObvaTo.Forms
{
	/// <summary>
	/// A toolbar item setting where a null field means "leave that aspect of the item unchanged".
	/// </summary>
	public class BarSetting
	{
		public bool? Enable { get; private set; }
		public BarItemVisibility? Visibility { get; private set; }

		private BarSetting(BarItemVisibility? visibility, bool? enable)
		{
			Visibility = visibility;
			Enable = enable;
		}

		/// <summary>
		/// True maps to Always and false to Never, so the item's visibility and enabled state are
		/// both applied.
		/// </summary>
		public static BarSetting Set(bool visibility, bool enable)
		{
			return new BarSetting(visibility ? BarItemVisibility.Always : BarItemVisibility.Never, enable);
		}

		public static BarSetting Set(BarItemVisibility visibility, bool enable)
		{
			return new BarSetting(visibility, enable);
		}

		/// <summary>
		/// Visibility stays null, so only the enabled state is applied.
		/// </summary>
		public static BarSetting SetEnable(bool enable)
		{
			return new BarSetting(null, enable);
		}

		public static BarSetting SetVisibility(BarItemVisibility visibility)
		{
			return new BarSetting(visibility, null);
		}

		public static BarSetting SetVisibility(bool visibility)
		{
			return new BarSetting(visibility ? BarItemVisibility.Always : BarItemVisibility.Never, null);
		}

		/// <summary>
		/// Applies the set parts (visibility and/or enabled state) to a bar item; returns this
		/// setting, so one setting can be applied to several items in a chain.
		/// </summary>
		public BarSetting ApplyTo(BarItem item)
		{
			if (Visibility != null)
				item.Visibility = Visibility.Value;
			if (Enable != null)
				item.Enabled = Enable.Value;
			return this;
		}
	}
}
