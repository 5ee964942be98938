// Stand-in for DevExpress WinForms (not the vendor's code): menu items of the grids' and trees' context menus.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Menu
{
	/// <summary>Whatever shows context menus for a control (the bar manager here).</summary>
	public interface IDXMenuManager { }

	public class DXMenuItemImageOptions
	{
		public Image Image { get; set; }
		public Svg.SvgImage SvgImage { get; set; }
		public Size SvgImageSize { get; set; }
		public int ImageIndex { get; set; } = -1;
	}

	public class DXMenuItem
	{
		public DXMenuItem() { }
		public DXMenuItem(string caption) { Caption = caption; }
		public DXMenuItem(string caption, EventHandler click) : this(caption) { if (click != null) Click += click; }
		public DXMenuItem(string caption, EventHandler click, Image image) : this(caption, click) { ImageOptions.Image = image; }

		public string Caption { get; set; }
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; } = true;
		public bool BeginGroup { get; set; }
		public object Tag { get; set; }
		public Shortcut Shortcut { get; set; }
		public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
		public DXMenuItemImageOptions ImageOptions { get; } = new DXMenuItemImageOptions();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public event EventHandler Click;
		public void PerformClick() => OnClick();
		protected virtual void OnClick() => Click?.Invoke(this, EventArgs.Empty);

		internal virtual ToolStripItem CreateToolStripItem()
		{
			// The built item shows only the caption, the image and the enabled state. Shortcut,
			// SvgImage, ImageIndex and Appearance are kept but never shown, whereas the suite's
			// menu shows an item's shortcut text and its image options.
			var item = new ToolStripMenuItem(Caption, Image, (s, e) => OnClick()) { Enabled = Enabled, Tag = this };
			return item;
		}
	}

	public class DXMenuItemCollection : List<DXMenuItem> { }

	public class DXSubMenuItem : DXMenuItem
	{
		public DXSubMenuItem() { }
		public DXSubMenuItem(string caption) : base(caption) { }
		public DXMenuItemCollection Items { get; } = new DXMenuItemCollection();

		internal override ToolStripItem CreateToolStripItem()
		{
			var item = (ToolStripMenuItem)base.CreateToolStripItem();
			AddItems(item.DropDownItems, Items);
			return item;
		}

		internal static void AddItems(ToolStripItemCollection target, IEnumerable<DXMenuItem> items)
		{
			bool first = true;
			foreach (var i in items)
			{
				if (!i.Visible) continue;
				if (i.BeginGroup && !first) target.Add(new ToolStripSeparator());
				target.Add(i.CreateToolStripItem());
				first = false;
			}
		}
	}

	/// <summary>A context menu; <see cref="ShowPopup"/> shows its visible items.</summary>
	public class DXPopupMenu : DXSubMenuItem
	{
		public DXPopupMenu() { }
		public DXPopupMenu(string caption) : base(caption) { }

		public void ShowPopup(Control control, Point clientPoint)
		{
			var strip = new ContextMenuStrip();
			AddItems(strip.Items, Items);
			if (strip.Items.Count == 0) { strip.Dispose(); return; }
			strip.Closed += (s, e) => control.BeginInvoke(new Action(strip.Dispose));
			strip.Show(control, clientPoint);
		}
	}
}
