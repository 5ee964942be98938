// Stand-in for DevExpress WinForms (not the vendor's code): dock manager and dock panels (panels docked to the form's sides; tabbed containers show their panels as tabs), and the ribbon shown as a menu strip.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraBars.Docking
{
	public enum DockingStyle { Float, Top, Bottom, Left, Right, Fill }
	public enum DockVisibility { Visible, Hidden, AutoHide }

	/// <summary>
	/// These options are only stored in this stub: the caption has no close, maximize or auto-hide
	/// buttons, and nothing floats or redocks. In DevExpress they govern those buttons and the
	/// allowed dock targets.
	/// </summary>
	public class DockingOptions
	{
		public bool ShowCloseButton { get; set; } = true;
		public bool ShowMaximizeButton { get; set; } = true;
		public bool ShowAutoHideButton { get; set; } = true;
		public bool FloatOnDblClick { get; set; } = true;
		public bool AllowFloating { get; set; } = true;
		public bool AllowDockAsTabbedDocument { get; set; } = true;
		public bool AllowDockTop { get; set; } = true;
		public bool AllowDockBottom { get; set; } = true;
		public bool AllowDockLeft { get; set; } = true;
		public bool AllowDockRight { get; set; } = true;
		public bool AllowDockFill { get; set; } = true;
	}

	/// <summary>The panel inside a dock panel that holds its controls.</summary>
	public class ControlContainer : Panel { }

	/// <summary>A panel docked to a side of its form, with a caption; a tabbed one shows its child panels as tabs.</summary>
	public class DockPanel : Panel
	{
		readonly Label caption = new Label { Dock = DockStyle.Top, Height = 20, TextAlign = ContentAlignment.MiddleLeft, BackColor = SystemColors.ActiveCaption, ForeColor = SystemColors.ActiveCaptionText };
		DockingStyle dock;
		TabControl tabs;
		bool tabbed;

		public DockPanel()
		{
			Controls.Add(caption);
		}

		/// <summary>
		/// Float maps to DockStyle.None, so the panel stays inside its parent at its current
		/// bounds; in DevExpress a floating panel moves to its own float form, whose position and
		/// size FloatLocation and FloatSize set, and this stub ignores both.
		/// </summary>
		public new DockingStyle Dock
		{
			get => dock;
			set
			{
				dock = value;
				base.Dock = value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom : value == DockingStyle.Left ? DockStyle.Left
					: value == DockingStyle.Right ? DockStyle.Right : value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.None;
			}
		}
		public Guid ID { get; set; }
		public DockingOptions Options { get; } = new DockingOptions();
		public Size OriginalSize { get; set; }
		public bool FloatVertical { get; set; }
		public Point FloatLocation { get; set; }
		public Size FloatSize { get; set; }
		public DockManager DockManager { get; internal set; }
		public ControlContainer ControlContainer => Controls.OfType<ControlContainer>().FirstOrDefault();
		/// <summary>
		/// AutoHide leaves the panel fully shown here, unlike DevExpress, where an auto-hidden
		/// panel collapses to a tab on the form's edge and slides out only when hovered.
		/// </summary>
		public DockVisibility Visibility { get => visibility; set { visibility = value; Visible = value != DockVisibility.Hidden; } }
		DockVisibility visibility = DockVisibility.Visible;
		public int Index { get; set; }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public Image Image { get; set; }
		public override string Text { get => base.Text; set { base.Text = value; caption.Text = value; if (Parent is TabPage p) p.Text = value; } }

		/// <summary>Child panels shown as tabs.</summary>
		public bool Tabbed
		{
			get => tabbed;
			set { tabbed = value; if (IsHandleCreated) ArrangeChildren(); }
		}
		public DockPanel ActiveChild
		{
			get => tabs?.SelectedTab?.Controls.OfType<DockPanel>().FirstOrDefault();
			set { var page = tabs?.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Controls.Contains(value)); if (page != null) tabs.SelectedTab = page; else pendingActive = value; }
		}
		DockPanel pendingActive;

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is ControlContainer cc) { cc.Dock = DockStyle.Fill; cc.BringToFront(); }
			if (e.Control is DockPanel child) child.caption.Visible = false;
		}

		/// <summary>Child dock panels go side by side, or into tabs when Tabbed.</summary>
		internal void ArrangeChildren()
		{
			var children = Controls.OfType<DockPanel>().ToList();
			if (children.Count == 0 && tabs != null) children = tabs.TabPages.Cast<TabPage>().SelectMany(p => p.Controls.OfType<DockPanel>()).ToList();
			if (children.Count == 0) return;
			caption.Visible = false;
			if (tabbed)
			{
				if (tabs == null) { tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom }; Controls.Add(tabs); }
				foreach (var c in children.Where(c => c.Parent == this))
				{
					var page = new TabPage(c.Text);
					Controls.Remove(c);
					c.base_Dock = DockStyle.Fill;
					page.Controls.Add(c);
					tabs.TabPages.Add(page);
				}
				if (pendingActive != null) { ActiveChild = pendingActive; pendingActive = null; }
			}
			else
			{
				bool vertical = Dock == DockingStyle.Left || Dock == DockingStyle.Right;
				for (int i = 0; i < children.Count; i++)
				{
					var c = children[i];
					c.caption.Visible = true;
					c.base_Dock = i == children.Count - 1 ? DockStyle.Fill : vertical ? DockStyle.Top : DockStyle.Left;
				}
			}
		}
		internal DockStyle base_Dock { set => base.Dock = value; }

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			ArrangeChildren();
		}

		public void Show() { Visibility = DockVisibility.Visible; }
		public new void Hide() { Visibility = DockVisibility.Hidden; }
		public void Close()
		{
			var e = new DockPanelCancelEventArgs(this);
			DockManager?.RaiseClosingPanel(e);
			if (!e.Cancel) Visibility = DockVisibility.Hidden;
		}
	}

	public class DockPanelEventArgs : EventArgs
	{
		public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
		public DockPanel Panel { get; }
	}
	public class DockPanelCancelEventArgs : DockPanelEventArgs
	{
		public DockPanelCancelEventArgs(DockPanel panel) : base(panel) { }
		public bool Cancel { get; set; }
	}
	public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

	public class DockPanelCollection : List<DockPanel>
	{
		public void AddRange(DockPanel[] panels) => base.AddRange(panels);
		public DockPanel this[string name] => Find(p => p.Name == name);
	}

	/// <summary>Puts its root dock panels on its form.</summary>
	public class DockManager : Component, ISupportInitialize
	{
		int initCount;
		ContainerControl form;
		public DockManager() { }
		public DockManager(IContainer container) { container?.Add(this); }

		public ContainerControl Form { get => form; set { form = value; Attach(); } }
		public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
		public IEnumerable<DockPanel> Panels => RootPanels.SelectMany(All);
		public DockingOptions DockingOptions { get; } = new DockingOptions();
		public List<string> TopZIndexControls { get; } = new List<string>();
		public BarAndDockingController Controller { get; set; }
		public Utils.Menu.IDXMenuManager MenuManager { get; set; }
		/// <summary>
		/// Setting this in the stub activates nothing, unlike DevExpress, where setting ActivePanel
		/// activates that panel.
		/// </summary>
		public DockPanel ActivePanel { get; set; }
		public object Images { get; set; }
		public event DockPanelCancelEventHandler ClosingPanel;
		internal void RaiseClosingPanel(DockPanelCancelEventArgs e) => ClosingPanel?.Invoke(this, e);

		static IEnumerable<DockPanel> All(DockPanel p) => new[] { p }.Concat(p.Controls.OfType<DockPanel>().SelectMany(All));

		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; Attach(); } }

		void Attach()
		{
			if (initCount > 0 || form == null) return;
			foreach (var p in RootPanels)
			{
				p.DockManager = this;
				if (p.Parent == null)
				{
					form.Controls.Add(p);
					// root panels dock inside the bars: behind them in z-order only the bar dock controls stay
					p.BringToFront();
				}
				p.ArrangeChildren();
			}
			foreach (Control c in form.Controls.Cast<Control>().ToArray())
				if (c is BarDockControl || c is MenuStrip || c is StatusStrip || c is Ribbon.RibbonControl || c is Ribbon.RibbonStatusBar) c.SendToBack();
			var fill = form.Controls.Cast<Control>().Where(c => c.Dock == DockStyle.Fill).ToArray();
			foreach (var c in fill) c.BringToFront();
		}

		/// <summary>The layout: for each panel its side, size and visibility, as XML.</summary>
		XElement Layout() => new XElement("DockLayout", Panels.Select(p => new XElement("Panel",
			new XAttribute("ID", p.ID), new XAttribute("Name", p.Name ?? ""), new XAttribute("Dock", p.Dock), new XAttribute("Visibility", p.Visibility),
			new XAttribute("Width", p.Width), new XAttribute("Height", p.Height))));
		/// <summary>
		/// The stub saves only each panel's ID, name, side, visibility and size, in its own element
		/// layout rather than DevExpress's layout XML. Tab arrangement and float positions are
		/// therefore not kept across a save and restore.
		/// </summary>
		public void SaveLayoutToStream(Stream stream) => Layout().Save(stream);
		public void SaveLayoutToXml(string path) => Layout().Save(path);
		/// <summary>Puts the panels (found by ID, else by name) back as a saved layout has them; panels it does not name stay.</summary>
		public void RestoreLayoutFromStream(Stream stream)
		{
			foreach (var e in XElement.Load(stream).Elements("Panel"))
			{
				var id = (Guid?)e.Attribute("ID") ?? Guid.Empty;
				var name = (string)e.Attribute("Name");
				var panel = Panels.FirstOrDefault(p => id != Guid.Empty && p.ID == id) ?? Panels.FirstOrDefault(p => !string.IsNullOrEmpty(name) && p.Name == name);
				if (panel == null) continue;
				if (Enum.TryParse((string)e.Attribute("Dock"), out DockingStyle dock)) panel.Dock = dock;
				if (Enum.TryParse((string)e.Attribute("Visibility"), out DockVisibility visibility)) panel.Visibility = visibility;
				panel.Size = new Size((int?)e.Attribute("Width") ?? panel.Width, (int?)e.Attribute("Height") ?? panel.Height);
			}
		}
	}
}

namespace DevExpress.XtraBars.Ribbon
{
	[Flags] public enum RibbonItemStyles { Default = 0, Large = 1, SmallWithText = 2, SmallWithoutText = 4, All = 7 }
	public enum RibbonPageGroupAlignment { Default, Far }

	public class RibbonPageGroup
	{
		bool visible = true;
		public RibbonPageGroup() { ItemLinks = new BarItemLinkCollection(this); }
		public RibbonPageGroup(string text) : this() { Text = text; }
		public string Name { get; set; }
		public string Text { get; set; }
		public bool Visible { get => visible; set { if (visible == value) return; visible = value; OnLinksChanged(); } }
		public RibbonPageGroupAlignment Alignment { get; set; }
		public BarItemLinkCollection ItemLinks { get; }
		public RibbonPage Page { get; internal set; }
		internal void OnLinksChanged() => Page?.Ribbon?.Rebuild();
	}

	public class RibbonPageGroupCollection : List<RibbonPageGroup>
	{
		readonly RibbonPage page;
		internal RibbonPageGroupCollection(RibbonPage page) { this.page = page; }
		public new void Add(RibbonPageGroup group) { base.Add(group); group.Page = page; page.Ribbon?.Rebuild(); }
		public void AddRange(RibbonPageGroup[] groups) { foreach (var g in groups) Add(g); }
	}

	public class RibbonPage
	{
		bool visible = true;
		public RibbonPage() { Groups = new RibbonPageGroupCollection(this); }
		public RibbonPage(string text) : this() { Text = text; }
		public string Name { get; set; }
		public string Text { get; set; }
		public bool Visible { get => visible; set { visible = value; Ribbon?.Rebuild(); } }
		public RibbonPageGroupCollection Groups { get; }
		public RibbonControl Ribbon { get; internal set; }
	}

	public class RibbonPageCollection : List<RibbonPage>
	{
		readonly RibbonControl ribbon;
		internal RibbonPageCollection(RibbonControl ribbon) { this.ribbon = ribbon; }
		public new void Add(RibbonPage page) { base.Add(page); page.Ribbon = ribbon; ribbon.Rebuild(); }
		public void AddRange(RibbonPage[] pages) { foreach (var p in pages) Add(p); }
	}

	public class RibbonQuickAccessToolbar
	{
		public bool ShowCustomizeItem { get; set; } = true;
		public BarItemLinkCollection ItemLinks { get; } = new BarItemLinkCollection(null);
	}

	public class RibbonOptionsTouch
	{
		public bool ShowTouchUISelectorInQAT { get; set; }
	}

	public class RibbonHitInfo { public ViewInfo.RibbonHitTest HitTest { get; set; } }
	public class RibbonCustomizationMenuEventArgs : EventArgs
	{
		public RibbonCustomizationMenuEventArgs(PopupMenu menu, RibbonHitInfo hitInfo) { CustomizationMenu = menu; HitInfo = hitInfo; }
		public PopupMenu CustomizationMenu { get; }
		public RibbonHitInfo HitInfo { get; }
	}
	public delegate void RibbonCustomizationMenuEventHandler(object sender, RibbonCustomizationMenuEventArgs e);

	public enum RibbonControlStyle { Default, Office2007, Office2010, Office2013, Office2019, OfficeUniversal }

	/// <summary>
	/// The ribbon: a row of page tabs (with the page header and caption bar items on its right) above a tool strip
	/// that shows the selected page's groups, each group's item links as buttons with their captions.
	/// </summary>
	public class RibbonControl : Panel, ISupportInitialize
	{
		readonly BarManager manager = new BarManager();
		readonly ToolStrip pageStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
		readonly ToolStrip groupStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top, LayoutStyle = ToolStripLayoutStyle.Flow, AutoSize = false };
		RibbonPage selectedPage;
		int initCount;

		public RibbonControl()
		{
			Pages = new RibbonPageCollection(this);
			Dock = DockStyle.Top;
			Controls.Add(groupStrip);
			Controls.Add(pageStrip);
			pageStrip.SizeChanged += (s, e) => FitHeight();
			groupStrip.SizeChanged += (s, e) => FitHeight();
			FitHeight();
		}
		public BarManager Manager => manager;
		public BarItems Items => manager.Items;
		public RibbonPageCollection Pages { get; }
		public RibbonPage SelectedPage { get => selectedPage; set { selectedPage = value; Rebuild(); } }
		public RibbonStatusBar StatusBar { get; set; }
		public RibbonQuickAccessToolbar Toolbar { get; } = new RibbonQuickAccessToolbar();
		public RibbonOptionsTouch OptionsTouch { get; } = new RibbonOptionsTouch();
		public BarItemLinkCollection PageHeaderItemLinks { get; } = new BarItemLinkCollection(null);
		public BarItemLinkCollection CaptionBarItemLinks { get; } = new BarItemLinkCollection(null);
		public BarButtonItem ExpandCollapseItem { get; } = new BarButtonItem();
		public BarItem SearchEditItem { get; } = new BarButtonItem();
		public object Images { get => manager.Images; set => manager.Images = value; }
		public object LargeImages { get => manager.LargeImages; set => manager.LargeImages = value; }
		public int MaxItemId { get => manager.MaxItemId; set => manager.MaxItemId = value; }
		public bool ShowToolbarCustomizeItem { get; set; }
		public bool ShowItemCaptionsInPageHeader { get; set; }
		public bool ShowItemCaptionsInCaptionBar { get; set; }
		public DefaultBoolean ShowExpandCollapseButton { get; set; }
		public DefaultBoolean ShowDisplayOptionsMenuButton { get; set; }
		/// <summary>
		/// This stub never raises this event; DevExpress raises it before showing the ribbon's
		/// right-click customization menu.
		/// </summary>
		public event RibbonCustomizationMenuEventHandler ShowCustomizationMenu;
		public DefaultBoolean ShowApplicationButton { get; set; }
		public DefaultBoolean DrawGroupCaptions { get; set; }
		public bool AllowMinimizeRibbon { get; set; }
		/// <summary>
		/// The stub ignores the style and always draws two tool strips; in DevExpress it selects
		/// the ribbon's paint style.
		/// </summary>
		public RibbonControlStyle RibbonStyle { get; set; }
		/// <summary>
		/// Stored only: the stub always shows the group strip. In DevExpress, a minimized ribbon
		/// shows just its page headers until a page is clicked.
		/// </summary>
		public bool Minimized { get; set; }
		public event ItemClickEventHandler ItemClick { add => manager.ItemClick += value; remove => manager.ItemClick -= value; }

		public void BeginInit() => initCount++;
		public void EndInit() { if (--initCount <= 0) { initCount = 0; Rebuild(); } }
		public void ForceInitialize() => Rebuild();

		/// <summary>The ribbon is as high as its two strips; the group strip as high as its buttons take at the ribbon's width.</summary>
		void FitHeight()
		{
			if (Width > 0) groupStrip.Height = groupStrip.GetPreferredSize(new Size(Width, 0)).Height;
			Height = pageStrip.Height + groupStrip.Height;
		}
		protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified) => base.SetBoundsCore(x, y, width, pageStrip.Height + groupStrip.Height, specified);

		/// <summary>Shows the visible pages as tabs and the selected page's visible groups, separated, as buttons.</summary>
		internal void Rebuild()
		{
			if (initCount > 0) return;
			var pages = Pages.Where(p => p.Visible).ToList();
			if (selectedPage == null || !pages.Contains(selectedPage)) selectedPage = pages.FirstOrDefault();
			foreach (var strip in new[] { pageStrip, groupStrip })
			{
				strip.SuspendLayout();
				foreach (ToolStripItem old in strip.Items.Cast<ToolStripItem>().ToArray()) old.Dispose();
				strip.Items.Clear();
			}
			foreach (var page in pages)
			{
				var tab = new ToolStripButton(page.Text) { Checked = page == selectedPage };
				tab.Click += (s, e) => SelectedPage = page;
				pageStrip.Items.Add(tab);
			}
			foreach (var link in CaptionBarItemLinks.Concat(PageHeaderItemLinks).Reverse())
			{
				var view = link.Item.CreateView(link, false);
				view.Alignment = ToolStripItemAlignment.Right;
				pageStrip.Items.Add(view);
			}
			if (selectedPage != null)
				foreach (var group in selectedPage.Groups.Where(g => g.Visible))
				{
					if (groupStrip.Items.Count > 0) groupStrip.Items.Add(new ToolStripSeparator());
					BarItemLinkCollection.AddViews(groupStrip.Items, group.ItemLinks, false);
				}
			pageStrip.ResumeLayout();
			groupStrip.ResumeLayout();
		}
	}

	/// <summary>The status bar of a ribbon form.</summary>
	public class RibbonStatusBar : StatusStrip
	{
		public RibbonStatusBar() { Dock = DockStyle.Bottom; ItemLinks = new BarItemLinkCollection(this); }
		public RibbonControl Ribbon { get; set; }
		public BarItemLinkCollection ItemLinks { get; }
		/// <summary>
		/// The stub builds its items only once, when the handle is created, so links added
		/// afterwards are not shown until the handle is recreated. DevExpress shows status bar
		/// links as soon as they are added.
		/// </summary>
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			Items.Clear();
			BarItemLinkCollection.AddViews(Items, ItemLinks, false);
		}
	}

	/// <summary>A form with a ribbon.</summary>
	public class RibbonForm : XtraEditors.XtraForm
	{
		public RibbonControl Ribbon { get; set; }
		public RibbonStatusBar StatusBar { get; set; }
	}
}

namespace DevExpress.XtraBars.Ribbon.ViewInfo
{
	public enum RibbonHitTest { None, Item, PageHeader, PageGroup, PageGroupCaption, Panel, StatusBar }
}
