// Stand-in for DevExpress WinForms (not the vendor's code): bar manager, bars, bar items and popup menus, shown as standard tool strips, menus and context menus.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraBars
{
	public enum BarDockStyle { None, Left, Top, Right, Bottom, Standalone }
	[Flags] public enum BarCanDockStyle { None = 0, Floating = 1, Left = 2, Top = 4, Right = 8, Bottom = 16, Standalone = 32, All = 63 }
	public enum BarItemVisibility { Always, Never, OnlyInCustomizing, OnlyInRuntime }
	public enum BarItemPaintStyle { Standard, Caption, CaptionInMenu, CaptionGlyph }
	public enum BarItemLinkAlignment { Default, Left, Right }
	public enum BarButtonStyle { Default, Check, DropDown, CheckDropDown }
	[Flags] public enum BarLinkUserDefines { None = 0, PaintStyle = 1, Width = 2, Caption = 4, Glyph = 8, KeyTip = 16 }
	public enum CheckBoxVisibility { None, BeforeText, AfterText }
	public enum BarStaticItemSize { None, Content, Spring }

	public class ItemClickEventArgs : EventArgs
	{
		public ItemClickEventArgs(BarItem item, BarItemLink link) { Item = item; Link = link; }
		public BarItem Item { get; }
		public BarItemLink Link { get; }
	}
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	public class BarShortcut
	{
		public static readonly BarShortcut Empty = new BarShortcut(Keys.None);
		public BarShortcut(Keys key) { Key = key; }
		/// <summary>
		/// key2 is dropped, so a two-key shortcut runs on its first key alone through
		/// ProcessShortcut, unlike the suite, where both keys must be pressed in turn.
		/// </summary>
		public BarShortcut(Keys key1, Keys key2) : this(key1) { }
		public Keys Key { get; }
		public bool IsExist => Key != Keys.None;
		public override string ToString() => Key == Keys.None ? "" : new KeysConverter().ConvertToString(Key);
	}

	public class BarItemImageOptions
	{
		readonly BarItem owner;
		Image image, largeImage;
		int imageIndex = -1, largeImageIndex = -1;
		internal BarItemImageOptions(BarItem owner) { this.owner = owner; }
		public Image Image { get => image; set { image = value; owner.UpdateViews(); } }
		public Image LargeImage { get => largeImage; set { largeImage = value; owner.UpdateViews(); } }
		public int ImageIndex { get => imageIndex; set { imageIndex = value; owner.UpdateViews(); } }
		public int LargeImageIndex { get => largeImageIndex; set { largeImageIndex = value; owner.UpdateViews(); } }
		public Utils.Svg.SvgImage SvgImage { get; set; }
		public Size SvgImageSize { get; set; }
		public object Images { get; set; }
		/// <summary>The image to show: the set one, else the manager's image of the index (the large one when asked and set).</summary>
		internal Image GetImage(bool large = false)
		{
			var m = owner.Manager;
			if (large && largeImage != null) return largeImage;
			if (large && largeImageIndex >= 0 && m != null) return ImageCollection.GetImage(m.LargeImages, largeImageIndex) ?? GetImage();
			if (image != null) return image;
			return imageIndex >= 0 && m != null ? ImageCollection.GetImage(m.Images, imageIndex) : null;
		}
	}

	/// <summary>A command of a bar or menu; every place it is linked to shows it and runs its ItemClick.</summary>
	public class BarItem : Component
	{
		string caption = "";
		bool enabled = true;
		BarItemVisibility visibility;
		internal readonly List<ToolStripItem> views = new List<ToolStripItem>();
		BarManager manager;

		public BarItem() { ImageOptions = new BarItemImageOptions(this); }
		public BarItem(BarManager manager, string caption) : this() { Caption = caption; Manager = manager; }
		public BarItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageOptions.ImageIndex = imageIndex; }

		public BarManager Manager
		{
			get => manager;
			set { if (manager == value) return; manager?.Items.Remove(this); manager = value; if (value != null && !value.Items.Contains(this)) value.Items.Add(this); }
		}
		internal void SetManager(BarManager m) => manager = m;
		public int Id { get; set; } = -1;
		public string Name { get; set; }
		public object Tag { get; set; }
		public string Caption { get => caption; set { caption = value ?? ""; UpdateViews(); } }
		public string Description { get; set; }
		public string Hint { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public bool Enabled { get => enabled; set { enabled = value; UpdateViews(); } }
		public BarItemVisibility Visibility { get => visibility; set { visibility = value; UpdateViews(); } }
		public BarItemImageOptions ImageOptions { get; }
		public Image Glyph { get => ImageOptions.Image; set => ImageOptions.Image = value; }
		public int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
		public int LargeImageIndex { get => ImageOptions.LargeImageIndex; set => ImageOptions.LargeImageIndex = value; }
		public BarShortcut ItemShortcut { get; set; } = BarShortcut.Empty;
		public BarItemPaintStyle PaintStyle { get; set; }
		public BarItemLinkAlignment Alignment { get; set; }
		public BarManagerCategory Category { get; set; }
		public Ribbon.RibbonItemStyles RibbonStyle { get; set; }
		public int Width { get; set; }
		public bool CausesValidation { get; set; }
		public DefaultBoolean AllowHtmlText { get; set; }
		/// <summary>The places the item is linked to.</summary>
		public List<BarItemLink> Links { get; } = new List<BarItemLink>();
		public string AccessibleName { get; set; }
		public string ShortcutKeyDisplayString { get; set; }
		public bool IsVisible => visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;

		public event ItemClickEventHandler ItemClick;
		public event ItemClickEventHandler ItemPress;

		public void PerformClick() => OnClick(null);
		public void PerformClick(BarItemLink link) => OnClick(link);
		protected virtual void OnClick(BarItemLink link)
		{
			if (!enabled) return;
			var e = new ItemClickEventArgs(this, link);
			ItemPress?.Invoke(this, e);
			ItemClick?.Invoke(this, e);
			manager?.RaiseItemClick(e);
		}

		public void Refresh() => UpdateViews();

		/// <summary>A standard item that shows this one in a tool strip or a menu.</summary>
		internal virtual ToolStripItem CreateView(BarItemLink link, bool inMenu)
		{
			ToolStripItem view = inMenu ? new ToolStripMenuItem() : (ToolStripItem)new ToolStripButton();
			view.Click += (s, e) => OnClick(link);
			return Track(view, link);
		}

		protected ToolStripItem Track(ToolStripItem view, BarItemLink link)
		{
			view.Tag = link;
			views.Add(view);
			view.Disposed += (s, e) => views.Remove(view);
			UpdateView(view);
			return view;
		}

		internal void UpdateViews() { foreach (var v in views.ToArray()) UpdateView(v); }

		protected virtual void UpdateView(ToolStripItem view)
		{
			var link = view.Tag as BarItemLink;
			bool inMenu = view is ToolStripMenuItem;
			var style = link != null && link.UserPaintStyle != BarItemPaintStyle.Standard ? link.UserPaintStyle : PaintStyle;
			// A ribbon group shows its buttons with their captions and large images.
			bool inRibbon = link?.LinkedObject is Ribbon.RibbonPageGroup;
			if (inRibbon) style = BarItemPaintStyle.CaptionGlyph;
			view.Text = caption;
			view.Image = BlankImage.IsBlank(ImageOptions.GetImage(inRibbon)) ? null : ImageOptions.GetImage(inRibbon);
			view.DisplayStyle = inMenu || view.Image == null || style == BarItemPaintStyle.CaptionGlyph ? ToolStripItemDisplayStyle.ImageAndText
				: style == BarItemPaintStyle.Caption ? ToolStripItemDisplayStyle.Text : ToolStripItemDisplayStyle.Image;
			if (style == BarItemPaintStyle.Caption && !inMenu) view.DisplayStyle = ToolStripItemDisplayStyle.Text;
			view.ToolTipText = !string.IsNullOrEmpty(Hint) ? Hint : SuperTip?.ToString() ?? caption;
			view.Enabled = enabled;
			view.Visible = IsVisible && (link?.Visible ?? true);
			view.Alignment = Alignment == BarItemLinkAlignment.Right ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
			if (view is ToolStripMenuItem mi && ItemShortcut.IsExist)
			{
				try { mi.ShortcutKeys = ItemShortcut.Key; } catch (InvalidEnumArgumentException) { mi.ShortcutKeyDisplayString = ItemShortcut.ToString(); }
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) foreach (var v in views.ToArray()) v.Dispose();
			base.Dispose(disposing);
		}
	}


	/// <summary>
	/// An image with no visible pixel shows nothing: a bar item with such an image (the placeholders that stand for
	/// pictures not shipped with the code) is shown by its caption, as one without an image.
	/// </summary>
	internal static class BlankImage
	{
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<Image, object> blank = new System.Runtime.CompilerServices.ConditionalWeakTable<Image, object>();
		internal static bool IsBlank(Image image)
		{
			if (!(image is Bitmap bitmap)) return false;
			return blank.GetValue(image, i =>
			{
				for (int y = 0; y < bitmap.Height; y++)
					for (int x = 0; x < bitmap.Width; x++)
						if (bitmap.GetPixel(x, y).A != 0) return null;
				return bitmap;
			}) != null;
		}
	}

	public class BarManagerCategory
	{
		public BarManagerCategory() { }
		public BarManagerCategory(string name) { Name = name; }
		public BarManagerCategory(string name, Guid guid) : this(name) { Guid = guid; }
		public string Name { get; set; }
		public Guid Guid { get; set; }
	}

	public class BarButtonItem : BarItem
	{
		bool down;
		public BarButtonItem() { }
		public BarButtonItem(BarManager manager, string caption) : base(manager, caption) { }
		public BarButtonItem(BarManager manager, string caption, int imageIndex) : base(manager, caption, imageIndex) { }
		public BarButtonItem(BarManager manager, string caption, int imageIndex, BarShortcut shortcut) : base(manager, caption, imageIndex) { ItemShortcut = shortcut; }
		public BarButtonStyle ButtonStyle { get; set; }
		public int GroupIndex { get; set; }
		public bool AllowAllUp { get; set; }
		public bool ActAsDropDown { get; set; }
		public object DropDownControl { get; set; }
		public bool Down
		{
			get => down;
			set
			{
				if (down == value) return;
				down = value;
				if (value && GroupIndex > 0 && Manager != null)
					foreach (var other in Manager.Items.OfType<BarButtonItem>())
						if (other != this && other.GroupIndex == GroupIndex) other.Down = false;
				UpdateViews();
				DownChanged?.Invoke(this, new ItemClickEventArgs(this, null));
			}
		}
		public event ItemClickEventHandler DownChanged;

		protected override void OnClick(BarItemLink link)
		{
			if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown)
				Down = GroupIndex > 0 && !AllowAllUp || !Down;
			base.OnClick(link);
		}

		internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
		{
			if ((ButtonStyle == BarButtonStyle.DropDown || ActAsDropDown) && DropDownControl is PopupMenu popup)
			{
				ToolStripDropDownItem dd = inMenu ? new ToolStripMenuItem() : ActAsDropDown ? (ToolStripDropDownItem)new ToolStripDropDownButton() : new ToolStripSplitButton();
				if (dd is ToolStripSplitButton split) split.ButtonClick += (s, e) => OnClick(link);
				else if (!ActAsDropDown) dd.Click += (s, e) => OnClick(link);
				popup.Attach(dd);
				return Track(dd, link);
			}
			return base.CreateView(link, inMenu);
		}

		protected override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			if (view is ToolStripButton b) b.Checked = down;
			else if (view is ToolStripMenuItem m && ButtonStyle == BarButtonStyle.Check) m.Checked = down;
		}
	}


	public class BarCheckItem : BarItem
	{
		bool isChecked;
		public BarCheckItem() { }
		public BarCheckItem(BarManager manager) { Manager = manager; }
		public BarCheckItem(BarManager manager, bool isChecked) : this(manager) { this.isChecked = isChecked; }
		public int GroupIndex { get; set; }
		public CheckBoxVisibility CheckBoxVisibility { get; set; }
		public bool Checked
		{
			get => isChecked;
			set
			{
				if (isChecked == value) return;
				isChecked = value;
				if (value && GroupIndex > 0 && Manager != null)
					foreach (var other in Manager.Items.OfType<BarCheckItem>())
						if (other != this && other.GroupIndex == GroupIndex) other.Checked = false;
				UpdateViews();
				CheckedChanged?.Invoke(this, new ItemClickEventArgs(this, null));
			}
		}
		public bool BindableChecked { get => Checked; set => Checked = value; }
		public event ItemClickEventHandler CheckedChanged;

		protected override void OnClick(BarItemLink link)
		{
			if (GroupIndex > 0) Checked = true; else Checked = !Checked;
			base.OnClick(link);
		}
		protected override void UpdateView(ToolStripItem view)
		{
			base.UpdateView(view);
			if (view is ToolStripButton b) b.Checked = isChecked;
			else if (view is ToolStripMenuItem m) m.Checked = isChecked;
		}
	}

	public class BarStaticItem : BarItem
	{
		public StringAlignment TextAlignment { get; set; }
		public BarStaticItemSize AutoSize { get; set; }
		internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
		{
			if (inMenu) return base.CreateView(link, true);
			var label = new ToolStripStatusLabel { Spring = AutoSize == BarStaticItemSize.Spring, TextAlign = TextAlignment == StringAlignment.Far ? ContentAlignment.MiddleRight : TextAlignment == StringAlignment.Center ? ContentAlignment.MiddleCenter : ContentAlignment.MiddleLeft };
			if (Width > 0 && AutoSize == BarStaticItemSize.None) { label.AutoSize = false; label.Width = Width; }
			label.Click += (s, e) => OnClick(link);
			return Track(label, link);
		}
	}


	/// <summary>An item with links of its own (a sub-menu).</summary>
	public class BarLinkContainerItem : BarItem
	{
		public BarLinkContainerItem() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
		public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
		public event EventHandler Popup;
		public event EventHandler CloseUp;

		internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
		{
			ToolStripDropDownItem view = inMenu ? new ToolStripMenuItem() : (ToolStripDropDownItem)new ToolStripDropDownButton();
			view.DropDownItems.Add(new ToolStripMenuItem());
			view.DropDownOpening += (s, e) =>
			{
				Popup?.Invoke(this, EventArgs.Empty);
				view.DropDownItems.Clear();
				BarItemLinkCollection.AddViews(view.DropDownItems, ItemLinks, true);
			};
			view.DropDownClosed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
			return Track(view, link);
		}
		internal void OnLinksChanged() => UpdateViews();
	}

	public class BarSubItem : BarLinkContainerItem
	{
		public BarSubItem() { }
		public BarSubItem(BarManager manager, string caption) { Manager = manager; Caption = caption; }
		public BarSubItem(BarManager manager, string caption, int imageIndex) : this(manager, caption) { ImageIndex = imageIndex; }
		public BarSubItem(BarManager manager, string caption, BarItem[] items) : this(manager, caption) { AddItems(items); }
	}

	/// <summary>An editor in a bar: the item keeps the value; each place shows its own editor.</summary>
	public class BarEditItem : BarItem
	{
		object editValue;
		RepositoryItem edit;
		public BarEditItem() { }
		public BarEditItem(BarManager manager, RepositoryItem edit) { Manager = manager; this.edit = edit; }
		public bool AutoFillWidth { get; set; }
		public DefaultBoolean AutoFillWidthInMenu { get; set; }
		public Size Size { get; set; }
		public RepositoryItem Edit { get => edit; set { edit = value; UpdateViews(); } }
		public int EditWidth { get; set; } = 100;
		public object EditValue
		{
			get => editValue;
			set
			{
				if (Equals(editValue, value)) return;
				editValue = value;
				foreach (var host in views.OfType<ToolStripControlHost>()) if (host.Control is BaseEdit be && !Equals(be.EditValue, value)) be.EditValue = value;
				EditValueChanged?.Invoke(this, EventArgs.Empty);
			}
		}
		public event EventHandler EditValueChanged;
		public event EventHandler ShownEditor;
		public event EventHandler HiddenEditor;

		internal override ToolStripItem CreateView(BarItemLink link, bool inMenu)
		{
			var editor = edit?.CreateEditor() ?? new TextEdit();
			if (edit != null)
			{
				// The editor follows its repository item: items added to it later show in the editor.
				EventHandler follow = (s, e) => editor.Properties.Assign(edit);
				edit.PropertiesChanged += follow;
				editor.Disposed += (s, e) => edit.PropertiesChanged -= follow;
			}
			editor.Width = EditWidth > 0 ? EditWidth : 100;
			editor.EditValue = editValue;
			editor.EditValueChanged += (s, e) => EditValue = editor.EditValue;
			editor.Enter += (s, e) => ShownEditor?.Invoke(this, EventArgs.Empty);
			editor.Leave += (s, e) => HiddenEditor?.Invoke(this, EventArgs.Empty);
			var host = new ToolStripControlHost(editor) { AutoSize = false, Width = editor.Width };
			return Track(host, link);
		}
		protected override void UpdateView(ToolStripItem view)
		{
			view.Enabled = Enabled;
			view.Visible = IsVisible;
			view.ToolTipText = Hint ?? Caption;
		}
	}

	// ---- links ----
	public class BarItemLink
	{
		internal BarItemLink(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public BarItem Item { get; }
		public bool BeginGroup { get; set; }
		public bool Visible { get; set; } = true;
		/// <summary>
		/// Setting a link's caption here renames the item, so every other link of that item changes
		/// too; in the suite the link keeps a caption of its own.
		/// </summary>
		public string Caption { get => Item.Caption; set => Item.Caption = value; }
		public int Width { get; set; }
		public BarItemPaintStyle UserPaintStyle { get; set; }
		public BarLinkUserDefines UserDefine { get; set; }
		public object Data { get; set; }
		public BarItemLinkCollection Links { get; internal set; }
		/// <summary>What holds the link: a bar, a popup menu or a sub-menu item.</summary>
		public object LinkedObject => Links?.Owner;
		public Bar Bar => Links?.Owner as Bar;
		/// <summary>
		/// Empty body: nothing gets focus, unlike the suite, where the link takes keyboard focus.
		/// </summary>
		public void Focus() { }
	}

	public class BarItemLinkCollection : IEnumerable<BarItemLink>
	{
		readonly List<BarItemLink> links = new List<BarItemLink>();
		readonly object owner;
		internal BarItemLinkCollection(object owner) { this.owner = owner; }
		internal object Owner => owner;
		public int Count => links.Count;
		public BarItemLink this[int index] => links[index];
		public BarItemLink Add(BarItem item) => Add(item, false);
		public BarItemLink Add(BarItem item, bool beginGroup) => Insert(links.Count, item, beginGroup);
		public BarItemLink Insert(int index, BarItem item) => Insert(index, item, false);
		public BarItemLink Insert(BarItemLink beforeLink, BarItem item) => Insert(beforeLink == null ? links.Count : Math.Max(0, links.IndexOf(beforeLink)), item, false);
		BarItemLink Insert(int index, BarItem item, bool beginGroup)
		{
			var link = new BarItemLink(item, beginGroup);
			AddLink(link, index);
			return link;
		}
		internal void AddLink(BarItemLink link, int index = int.MaxValue)
		{
			link.Links = this;
			links.Insert(Math.Max(0, Math.Min(index, links.Count)), link);
			link.Item.Links.Add(link);
			Changed();
		}
		void Unlink(BarItemLink link) { link.Item.Links.Remove(link); }
		public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
		public void Remove(BarItemLink link) { if (links.Remove(link)) { Unlink(link); Changed(); } }
		public void Remove(BarItem item) { foreach (var l in links.Where(l => l.Item == item).ToList()) Remove(l); }
		public void RemoveAt(int index) => Remove(links[index]);
		public int IndexOf(BarItemLink link) => links.IndexOf(link);
		public void Clear() { foreach (var l in links) Unlink(l); links.Clear(); Changed(); }
		void Changed()
		{
			switch (owner)
			{
				case Bar bar: bar.OnLinksChanged(); break;
				case BarLinkContainerItem item: item.OnLinksChanged(); break;
				case Ribbon.RibbonPageGroup group: group.OnLinksChanged(); break;
			}
		}
		public IEnumerator<BarItemLink> GetEnumerator() => links.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => links.GetEnumerator();

		/// <summary>Adds the standard items showing the links, with a separator where a group of shown links begins.</summary>
		internal static void AddViews(ToolStripItemCollection target, IEnumerable<BarItemLink> links, bool inMenu)
		{
			bool shownBefore = false;
			foreach (var link in links)
			{
				bool shown = link.Visible && link.Item.IsVisible;
				if (link.BeginGroup && shown && shownBefore) target.Add(new ToolStripSeparator());
				target.Add(link.Item.CreateView(link, inMenu));
				shownBefore |= shown;
			}
		}
	}

	/// <summary>Link description written by the form designer.</summary>
	public class LinkPersistInfo
	{
		public LinkPersistInfo(BarItem item) : this(item, false) { }
		public LinkPersistInfo(BarItem item, bool beginGroup) { Item = item; BeginGroup = beginGroup; }
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, BarItemPaintStyle paintStyle) : this(item) { UserDefine = userDefine; PaintStyle = paintStyle; }
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, bool beginGroup, BarItemPaintStyle paintStyle) : this(item, beginGroup) { UserDefine = userDefine; PaintStyle = paintStyle; }
		/// <summary>
		/// caption, visibleWhenSearch and imageOptions are dropped, so the link shows its item's
		/// caption and image even when UserDefine names Caption or Glyph; the suite gives such a
		/// link its own caption and image.
		/// </summary>
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool visibleWhenSearch, int width, object imageOptions, BarItemPaintStyle paintStyle)
			: this(item, beginGroup) { UserDefine = userDefine; Visible = visible; Width = width; PaintStyle = paintStyle; }
		public LinkPersistInfo(BarLinkUserDefines userDefine, BarItem item, string caption, bool beginGroup, bool visible, bool visibleWhenSearch, int width)
			: this(item, beginGroup) { UserDefine = userDefine; Visible = visible; Width = width; }
		public BarItem Item { get; }
		public bool BeginGroup { get; }
		public bool Visible { get; } = true;
		public int Width { get; }
		public BarLinkUserDefines UserDefine { get; }
		public BarItemPaintStyle PaintStyle { get; }
		internal BarItemLink CreateLink() => new BarItemLink(Item, BeginGroup) { Visible = Visible, Width = Width, UserDefine = UserDefine, UserPaintStyle = (UserDefine & BarLinkUserDefines.PaintStyle) != 0 ? PaintStyle : BarItemPaintStyle.Standard };
	}

	/// <summary>Designer link list: adding to it adds links.</summary>
	public class LinksInfo : IEnumerable<LinkPersistInfo>
	{
		readonly BarItemLinkCollection links;
		readonly List<LinkPersistInfo> list = new List<LinkPersistInfo>();
		internal LinksInfo(BarItemLinkCollection links) { this.links = links; }
		public void Add(LinkPersistInfo info) { list.Add(info); if (info?.Item != null) links.AddLink(info.CreateLink()); }
		public void AddRange(LinkPersistInfo[] infos) { foreach (var i in infos) Add(i); }
		public void Clear() { list.Clear(); links.Clear(); }
		public int Count => list.Count;
		public IEnumerator<LinkPersistInfo> GetEnumerator() => list.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => list.GetEnumerator();
	}

	// ---- bars ----
	public class BarOptions
	{
		public bool AllowQuickCustomization { get; set; } = true;
		public bool DrawDragBorder { get; set; } = true;
		public bool UseWholeRow { get; set; }
		public bool MultiLine { get; set; }
		public bool DisableCustomization { get; set; }
		public bool DisableClose { get; set; }
		public bool DrawBorder { get; set; } = true;
		public bool Hidden { get; set; }
	}

	/// <summary>A toolbar, the main menu or the status bar of a bar manager.</summary>
	public class Bar
	{
		bool visible = true;
		internal ToolStrip strip;
		public Bar() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
		public Bar(BarManager manager) : this() { manager?.Bars.Add(this); }
		public Bar(BarManager manager, string name) : this(manager) { BarName = name; Text = name; }

		public BarManager Manager { get; internal set; }
		public string BarName { get; set; }
		public string Text { get; set; }
		/// <summary>
		/// DockCol, DockRow, FloatLocation, FloatSize and Offset are kept only: a docked strip is
		/// placed by the order the bars are built, and a bar never floats, while the suite places
		/// each bar by its row, column and offset.
		/// </summary>
		public int DockCol { get; set; }
		public int DockRow { get; set; }
		public BarDockStyle DockStyle { get; set; } = BarDockStyle.Top;
		public BarCanDockStyle CanDockStyle { get; set; } = BarCanDockStyle.All;
		public Point FloatLocation { get; set; }
		public Size FloatSize { get; set; }
		public int Offset { get; set; }
		/// <summary>
		/// Of these options only Hidden is read, by RebuildBar and FitToBars; the others, such as
		/// UseWholeRow and MultiLine, change nothing here, unlike the suite.
		/// </summary>
		public BarOptions OptionsBar { get; } = new BarOptions();
		public StandaloneBarDockControl StandaloneBarDockControl { get; set; }
		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public bool IsMainMenu => Manager?.MainMenu == this;
		public bool IsStatusBar => Manager?.StatusBar == this;
		public bool Visible { get => visible; set { visible = value; if (strip != null) { strip.Visible = value; (strip.Parent as BarDockControl)?.FitToBars(); } } }
		public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
		public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
		internal void OnLinksChanged() => Manager?.RebuildBar(this);
	}

	public class Bars : List<Bar>
	{
		readonly BarManager manager;
		internal Bars(BarManager manager) { this.manager = manager; }
		public new void Add(Bar bar) { if (bar == null || Contains(bar)) return; base.Add(bar); bar.Manager = manager; manager.RebuildBar(bar); }
		public void AddRange(Bar[] bars) { foreach (var b in bars) Add(b); }
		public Bar this[string name] => Find(b => b.BarName == name);
	}

	public class BarItems : List<BarItem>
	{
		readonly BarManager manager;
		internal BarItems(BarManager manager) { this.manager = manager; }
		public new void Add(BarItem item)
		{
			if (item == null || Contains(item)) return;
			base.Add(item);
			item.SetManager(manager);
			if (item.Id < 0) item.Id = manager.GetNewItemId();
		}
		public void AddRange(BarItem[] items) { foreach (var i in items) Add(i); }
		public BarItem this[string name] => Find(i => i.Name == name);
	}

	public class BarDockControls : List<BarDockControl>
	{
		readonly BarManager manager;
		internal BarDockControls(BarManager manager) { this.manager = manager; }
		public new void Add(BarDockControl c) { if (c == null || Contains(c)) return; base.Add(c); c.Manager = manager; }
		public void AddRange(BarDockControl[] items) { foreach (var i in items) Add(i); }
	}

	/// <summary>The strip of a form's edge that holds the bars docked there.</summary>
	public class BarDockControl : Panel
	{
		public BarDockControl() { Size = Size.Empty; }
		public BarManager Manager { get; set; }
		internal BarDockStyle DockSide => Dock == DockStyle.Top ? BarDockStyle.Top : Dock == DockStyle.Bottom ? BarDockStyle.Bottom : Dock == DockStyle.Left ? BarDockStyle.Left : Dock == DockStyle.Right ? BarDockStyle.Right : BarDockStyle.Standalone;

		/// <summary>Fits the strip to the bars it holds.</summary>
		internal void FitToBars()
		{
			int total = 0;
			bool vertical = Dock == DockStyle.Left || Dock == DockStyle.Right;
			foreach (var strip in Controls.OfType<ToolStrip>())
				if (!(strip.Tag is Bar bar) || (bar.Visible && !bar.OptionsBar.Hidden)) total += vertical ? strip.Width : strip.Height;
			if (vertical) Width = total; else Height = total;
		}
	}

	public class StandaloneBarDockControl : BarDockControl
	{
	}

	public class BarAndDockingController : Component, ISupportInitialize
	{
		public BarAndDockingController() { }
		public BarAndDockingController(IContainer container) { container?.Add(this); }
		/// <summary>
		/// The look-and-feel and both property sets are kept only: no strip is drawn by them, while
		/// in the suite they set how the bars of the managers using this controller look.
		/// </summary>
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public BarAndDockingPropertiesBar PropertiesBar { get; } = new BarAndDockingPropertiesBar();
		public BarAndDockingPropertiesRibbon PropertiesRibbon { get; } = new BarAndDockingPropertiesRibbon();
		public void BeginInit() { }
		public void EndInit() { }
	}
	public class BarAndDockingPropertiesBar
	{
		public bool AllowLinkLighting { get; set; } = true;
		public bool LargeIcons { get; set; }
		public DefaultBoolean LargeIconsInMenu { get; set; }
		public bool SubmenuHasShadow { get; set; } = true;
		public Size DefaultGlyphSize { get; set; }
		public Size DefaultLargeGlyphSize { get; set; }
	}
	public class BarAndDockingPropertiesRibbon { public int DefaultGlyphSize { get; set; } }

	/// <summary>
	/// Shows the bars of a form as standard tool strips in the form's bar dock controls (or on the form),
	/// gives the items' ItemClick, and shows popup menus.
	/// </summary>
	public class BarManager : Component, ISupportInitialize, IDXMenuManager, ISupportLookAndFeel
	{
		int initCount, maxItemId;
		Control form;
		Bar mainMenu, statusBar;

		public BarManager() { Bars = new Bars(this); Items = new BarItems(this); DockControls = new BarDockControls(this); }
		public BarManager(IContainer container) : this() { container?.Add(this); }

		public Bars Bars { get; }
		public BarItems Items { get; }
		public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
		public UserLookAndFeel LookAndFeel => Controller?.LookAndFeel ?? ownLookAndFeel;
		readonly UserLookAndFeel ownLookAndFeel = new UserLookAndFeel();
		public bool IgnoreChildren => false;
		public BarDockControls DockControls { get; }
		public Control Form
		{
			get => form;
			set
			{
				form = value;
				if (value is Form f)
				{
					f.KeyPreview = true;
					f.KeyDown += (s, e) => { if (!e.Handled && ProcessShortcut(e.KeyData)) e.Handled = e.SuppressKeyPress = true; };
				}
				RebuildAll();
			}
		}
		public Bar MainMenu { get => mainMenu; set { mainMenu = value; RebuildAll(); } }
		public Bar StatusBar { get => statusBar; set { statusBar = value; RebuildAll(); } }
		public object Images { get; set; }
		public object LargeImages { get; set; }
		public int MaxItemId { get => maxItemId; set => maxItemId = Math.Max(maxItemId, value); }
		public BarAndDockingController Controller { get; set; }
		public Docking.DockManager DockManager { get; set; }
		public ToolTipController ToolTipController { get; set; }
		/// <summary>
		/// None of these Allow options has any effect: no customization window or toolbar menu is
		/// ever offered, and highlighting is left to the standard strips, unlike the suite.
		/// </summary>
		public bool AllowCustomization { get; set; } = true;
		public bool AllowQuickCustomization { get; set; } = true;
		public bool AllowShowToolbarsPopup { get; set; } = true;
		public bool AllowMoveBarOnToolbar { get; set; } = true;
		public bool AllowItemAnimatedHighlighting { get; set; } = true;
		public bool ShowFullMenus { get; set; }
		public bool AllowHtmlText { get; set; }
		public event ItemClickEventHandler ItemClick;

		internal int GetNewItemId() => maxItemId++;
		internal void RaiseItemClick(ItemClickEventArgs e) => ItemClick?.Invoke(this, e);

		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; RebuildAll(); } }
		public void BeginUpdate() => initCount++;
		public void EndUpdate() => EndInit();
		public void ForceInitialize() => RebuildAll();
		public void ForceLinkCreate() => RebuildAll();

		void RebuildAll() { foreach (var b in Bars) RebuildBar(b); }

		/// <summary>Shows the bar as a tool strip (menu strip for the main menu, status strip for the status bar).</summary>
		internal void RebuildBar(Bar bar)
		{
			if (initCount > 0 || form == null || bar.Manager != this) return;
			Control host = bar.DockStyle == BarDockStyle.Standalone && bar.StandaloneBarDockControl != null
				? bar.StandaloneBarDockControl
				: (Control)DockControls.FirstOrDefault(d => !(d is StandaloneBarDockControl) && d.DockSide == bar.DockStyle) ?? form;
			if (bar.strip != null && (bar.strip.Parent != host || (bar.strip is MenuStrip) != bar.IsMainMenu || (bar.strip is StatusStrip) != bar.IsStatusBar))
			{
				var old = bar.strip.Parent as BarDockControl;
				bar.strip.Dispose();
				bar.strip = null;
				old?.FitToBars();
			}
			if (bar.strip == null)
			{
				bar.strip = bar.IsMainMenu ? new MenuStrip() : bar.IsStatusBar ? new StatusStrip() : new BarToolStrip { GripStyle = ToolStripGripStyle.Hidden };
				bar.strip.Name = bar.BarName;
				bar.strip.Tag = bar;
				bar.strip.Text = bar.Text;
				bar.strip.ImageList = ImageCollection.ToImageList(Images);
				bar.strip.Dock = bar.DockStyle == BarDockStyle.Bottom ? DockStyle.Bottom : bar.DockStyle == BarDockStyle.Left ? DockStyle.Left : bar.DockStyle == BarDockStyle.Right ? DockStyle.Right : DockStyle.Top;
				if (host is BarDockControl dc) bar.strip.Resize += (s, e) => dc.FitToBars();
				host.Controls.Add(bar.strip);
				if (host == form && form is Form f && bar.IsMainMenu && bar.strip is MenuStrip ms) f.MainMenuStrip = ms;
			}
			var strip = bar.strip;
			strip.SuspendLayout();
			foreach (ToolStripItem old in strip.Items.Cast<ToolStripItem>().ToArray()) old.Dispose();
			strip.Items.Clear();
			BarItemLinkCollection.AddViews(strip.Items, bar.ItemLinks, bar.IsMainMenu);
			strip.Visible = bar.Visible && !bar.OptionsBar.Hidden;
			strip.ResumeLayout();
			(host as BarDockControl)?.FitToBars();
		}

		/// <summary>Shortcut keys of the items run them while the form has focus.</summary>
		internal bool ProcessShortcut(Keys keyData)
		{
			var item = Items.FirstOrDefault(i => i.ItemShortcut.IsExist && i.ItemShortcut.Key == keyData && i.Enabled && i.IsVisible);
			if (item == null) return false;
			item.PerformClick();
			return true;
		}

	}

	/// <summary>
	/// A bar's tool strip. A drop-down of it closed by Escape leaves it in keyboard mode, in which Mono sends it every
	/// key, and goes on doing so once the strip is disposed with its screen, which ends the program: the strip leaves
	/// keyboard mode as it is disposed, as a second Escape would.
	/// </summary>
	class BarToolStrip : ToolStrip
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing) ProcessDialogKey(Keys.Escape);
			base.Dispose(disposing);
		}
	}

	/// <summary>A context menu made of bar items.</summary>
	public class PopupMenu : Component, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		ContextMenuStrip shown;
		public PopupMenu() { ItemLinks = new BarItemLinkCollection(this); LinksPersistInfo = new LinksInfo(ItemLinks); }
		public PopupMenu(IContainer container) : this() { container?.Add(this); }
		public PopupMenu(BarManager manager) : this() { Manager = manager; }

		public BarManager Manager { get; set; }
		public Ribbon.RibbonControl Ribbon { get; set; }
		public string Name { get; set; }
		public BarItemLinkCollection ItemLinks { get; }
		public LinksInfo LinksPersistInfo { get; }
		public bool ShowCaption { get; set; }
		public bool Visible => shown != null && shown.Visible;
		public BarItemLink AddItem(BarItem item) => ItemLinks.Add(item);
		public void AddItems(BarItem[] items) { foreach (var i in items) ItemLinks.Add(i); }
		public void BeginUpdate() { }
		public void EndUpdate() { }
		public event CancelEventHandler BeforePopup;
		public event EventHandler Popup;
		public event EventHandler CloseUp;

		internal void Fill(ToolStripItemCollection target)
		{
			var e = new CancelEventArgs();
			BeforePopup?.Invoke(this, e);
			if (e.Cancel) return;
			Popup?.Invoke(this, EventArgs.Empty);
			BarItemLinkCollection.AddViews(target, ItemLinks, true);
		}

		internal void Attach(ToolStripDropDownItem owner)
		{
			owner.DropDownItems.Add(new ToolStripMenuItem());
			owner.DropDownOpening += (s, e) => { owner.DropDownItems.Clear(); Fill(owner.DropDownItems); };
			owner.DropDownClosed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>Shows the menu at a screen point.</summary>
		public void ShowPopup(Point screenPoint)
		{
			HidePopup();
			var strip = new ContextMenuStrip();
			Fill(strip.Items);
			if (strip.Items.Count == 0) { strip.Dispose(); return; }
			strip.Closed += (s, e) => CloseUp?.Invoke(this, EventArgs.Empty);
			shown = strip;
			strip.Show(screenPoint);
		}
		/// <summary>
		/// The manager argument is ignored; the menu is shown at the screen point as the
		/// one-argument overload does.
		/// </summary>
		public void ShowPopup(BarManager manager, Point screenPoint) => ShowPopup(screenPoint);
		public void HidePopup() { shown?.Close(); shown = null; }
	}
}

namespace DevExpress.XtraBars.Forms
{
	/// <summary>Window of a bar popup.</summary>
	public class ControlForm : Form
	{
		public BarManager Manager { get; set; }
	}
}

namespace DevExpress.XtraBars.Localization
{
	public enum BarString { ShowAbove, AddOrRemove, ResetBar, CustomizeButton }
	public class BarLocalizer
	{
		public static BarLocalizer Active { get; set; } = new BarLocalizer();
		public virtual string GetLocalizedString(BarString id) => id == BarString.ShowAbove ? "Показать сверху" : id.ToString();
	}
}
