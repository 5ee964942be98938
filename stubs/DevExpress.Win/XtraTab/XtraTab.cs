// Stand-in for DevExpress WinForms (not the vendor's code): tab control and pages (a standard TabControl), tabbed MDI manager, and the view-info bases that custom tab headers derive from.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTab.Buttons;
using DevExpress.XtraTab.ViewInfo;

namespace DevExpress.XtraTab
{
	public enum TabOrientation { Default, Horizontal, Vertical }
	[Flags] public enum TabButtons { None = 0, Prev = 1, Next = 2, Close = 4, Default = 8 }
	public enum ClosePageButtonShowMode { Default, InActiveTabPageHeader, InAllTabPageHeaders, InActiveTabPageAndTabControlHeader, InAllTabPagesAndTabControlHeader, InTabControlHeader, InActiveTabPageHeaderAndOnMouseHover, InAllTabPageHeadersOutsideOfTabs }

	/// <summary>What the tab view infos know of their tab control.</summary>
	public interface IXtraTab
	{
		int PageCount { get; }
	}

	public class TabPageChangedEventArgs : EventArgs
	{
		public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
		public XtraTabPage PrevPage { get; }
		public XtraTabPage Page { get; }
	}
	public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

	public class TabPageChangingEventArgs : TabPageChangedEventArgs
	{
		public TabPageChangingEventArgs(XtraTabPage prevPage, XtraTabPage page) : base(prevPage, page) { }
		public bool Cancel { get; set; }
	}
	public delegate void TabPageChangingEventHandler(object sender, TabPageChangingEventArgs e);

	public class ClosePageButtonEventArgs : EventArgs
	{
		public ClosePageButtonEventArgs(XtraTabPage page) { Page = page; PrevPage = page; }
		public object Page { get; }
		public object PrevPage { get; }
	}

	public class XtraTabPage : TabPage
	{
		bool pageVisible = true;
		internal XtraTabControl owner;
		public XtraTabPage() { }
		public XtraTabPage(string text) : base(text) { }
		/// <summary>A hidden page leaves the tab headers and comes back at its place.</summary>
		public bool PageVisible
		{
			get => pageVisible;
			set { if (pageVisible == value) return; pageVisible = value; owner?.UpdatePageVisibility(this); }
		}
		public XtraTabPageImageOptions ImageOptions { get; } = new XtraTabPageImageOptions();
		public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
		public DefaultBoolean ShowCloseButton { get; set; }
		public PageAppearance Appearance { get; } = new PageAppearance();
	}
	public class XtraTabPageImageOptions { public Image Image { get; set; } public int ImageIndex { get; set; } = -1; }
	public class PageAppearance
	{
		public AppearanceObject Header { get; } = new AppearanceObject();
	}

	/// <summary>The pages of a tab control (hidden pages included).</summary>
	public class XtraTabPageCollection : IEnumerable<XtraTabPage>
	{
		readonly XtraTabControl owner;
		internal XtraTabPageCollection(XtraTabControl owner) { this.owner = owner; }
		IEnumerable<XtraTabPage> Pages => owner.AllPages;
		public int Count => Pages.Count();
		public XtraTabPage this[int index] => Pages.ElementAt(index);
		public XtraTabPage Add(string text) { var p = new XtraTabPage(text); Add(p); return p; }
		public void Add(XtraTabPage page) => owner.BasePages.Add(page);
		public void AddRange(XtraTabPage[] pages) { foreach (var p in pages) Add(p); }
		public void Insert(int index, XtraTabPage page) => owner.BasePages.Insert(Math.Min(index, owner.BasePages.Count), page);
		public void Remove(XtraTabPage page) { owner.ForgetPage(page); owner.BasePages.Remove(page); }
		public void RemoveAt(int index) => Remove(this[index]);
		public void Clear() { foreach (var p in Pages.ToList()) Remove(p); }
		public bool Contains(XtraTabPage page) => Pages.Contains(page);
		public int IndexOf(XtraTabPage page) => Pages.ToList().IndexOf(page);
		public IEnumerator<XtraTabPage> GetEnumerator() => Pages.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
	}

	/// <summary>Tab control whose pages can be hidden and whose page change can be cancelled.</summary>
	public class XtraTabControl : TabControl, IXtraTab, ISupportInitialize
	{
		readonly List<XtraTabPage> allPages = new List<XtraTabPage>();
		XtraTabPage previous;
		DefaultBoolean showTabHeader;
		bool reordering, reselecting;

		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public int PageCount => BasePages.Count;
		public XtraTabPage SelectedTabPage
		{
			get => SelectedTab as XtraTabPage;
			set { if (value != null && BasePages.Contains(value)) SelectedTab = value; }
		}
		public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
		public TabButtons HeaderButtons { get; set; }
		public object Images { get; set; }
		public DefaultBoolean MultiLine { get => Multiline ? DefaultBoolean.True : DefaultBoolean.False; set => Multiline = value == DefaultBoolean.True; }
		public DefaultBoolean HeaderAutoFill { get; set; }
		public new XtraTabPageCollection TabPages => pages ??= new XtraTabPageCollection(this);
		XtraTabPageCollection pages;
		internal TabPageCollection BasePages => base.TabPages;
		public void BeginUpdate() => SuspendLayout();
		public void EndUpdate() => ResumeLayout();
		/// <summary>False hides the tab headers: only the selected page shows.</summary>
		public DefaultBoolean ShowTabHeader
		{
			get => showTabHeader;
			set
			{
				showTabHeader = value;
				if (value == DefaultBoolean.False) { Appearance2 = TabAppearance.FlatButtons; ItemSize = new Size(0, 1); SizeMode = TabSizeMode.Fixed; }
				else { Appearance2 = TabAppearance.Normal; SizeMode = TabSizeMode.Normal; }
			}
		}
		TabAppearance Appearance2 { set => base.Appearance = value; }

		public event TabPageChangedEventHandler SelectedPageChanged;
		public event TabPageChangingEventHandler SelectedPageChanging;
		public event EventHandler CloseButtonClick;

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is XtraTabPage p && !reordering)
			{
				p.owner = this;
				if (!allPages.Contains(p)) allPages.Add(p);
				if (!p.PageVisible) BeginInvoke2(() => UpdatePageVisibility(p));
			}
		}
		protected override void OnControlRemoved(ControlEventArgs e)
		{
			base.OnControlRemoved(e);
			if (e.Control is XtraTabPage p && !reordering && p.PageVisible) allPages.Remove(p);
		}
		internal IEnumerable<XtraTabPage> AllPages => allPages.Concat(BasePages.OfType<XtraTabPage>().Where(p => !allPages.Contains(p)));
		internal void ForgetPage(XtraTabPage page) => allPages.Remove(page);
		void BeginInvoke2(Action a) { if (IsHandleCreated) BeginInvoke(a); else a(); }

		internal void UpdatePageVisibility(XtraTabPage page)
		{
			var selected = SelectedTab;
			reordering = true;
			try
			{
				if (!page.PageVisible) { if (BasePages.Contains(page)) BasePages.Remove(page); }
				else if (!BasePages.Contains(page))
				{
					int index = allPages.Where(p => p.PageVisible).ToList().IndexOf(page);
					BasePages.Insert(Math.Max(0, Math.Min(index, BasePages.Count)), page);
				}
				// Mono keeps the selected index through an insertion or removal and does not show the page now at it:
				// select again (through no selection, without the change events) the page selected before, or the one
				// that took the place of a removed selected page.
				var target = selected != null && BasePages.Contains(selected) ? selected : SelectedIndex >= 0 && SelectedIndex < BasePages.Count ? BasePages[SelectedIndex] : null;
				if (target != null && IsHandleCreated)
				{
					reselecting = true;
					try { SelectedIndex = -1; SelectedTab = target; }
					finally { reselecting = false; }
					previous = SelectedTabPage;
				}
			}
			finally { reordering = false; }
		}

		protected override void OnSelecting(TabControlCancelEventArgs e)
		{
			base.OnSelecting(e);
			if (reordering || reselecting) return;
			var args = new TabPageChangingEventArgs(previous ?? SelectedTabPage, e.TabPage as XtraTabPage);
			SelectedPageChanging?.Invoke(this, args);
			if (args.Cancel) e.Cancel = true;
		}
		protected override void OnSelectedIndexChanged(EventArgs e)
		{
			if (reselecting) return;
			base.OnSelectedIndexChanged(e);
			var page = SelectedTabPage;
			var prev = previous;
			previous = page;
			SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, page));
		}
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			if (e.Button == MouseButtons.Middle && ClosePageButtonShowMode != ClosePageButtonShowMode.Default)
				CloseButtonClick?.Invoke(this, new ClosePageButtonEventArgs(SelectedTabPage));
		}

		public void BeginInit() { }
		public void EndInit() { }
	}
}

namespace DevExpress.XtraTab.Buttons
{
	public enum TabButtonType { Prev, Next, Close, Custom1, Custom2, User }

	public class TabButtonInfo
	{
		public TabButtonInfo(EditorButton button, TabButtonType buttonType) { Button = button; ButtonType = buttonType; }
		public EditorButton Button { get; }
		public TabButtonType ButtonType { get; }
		public Rectangle Bounds { get; set; }
	}

	public class CustomHeaderButtonCollection : NotifyingList<EditorButton>
	{
		public void AddRange(EditorButton[] buttons) => base.AddRange(buttons);
	}

	/// <summary>The header buttons of a tab control's view info.</summary>
	public class TabButtonsPanel
	{
		protected int keepButtons;
		public TabButtonsPanel(BaseTabControlViewInfo tabViewInfo) { TabViewInfo = tabViewInfo; }
		public BaseTabControlViewInfo TabViewInfo { get; }
		public List<TabButtonInfo> Buttons { get; } = new List<TabButtonInfo>();
		public TabOrientation Orientation { get; set; } = TabOrientation.Horizontal;
		public void CreateButtons(TabButtons buttons, CustomHeaderButtonCollection userButtons) => CreateButtonsCore(buttons, userButtons);
		/// <summary>
		/// CreateButtonsCore ignores userButtons here, so custom header buttons never reach
		/// Buttons, while in DevExpress the tab control's custom header buttons are added to the
		/// panel too.
		/// </summary>
		protected virtual void CreateButtonsCore(TabButtons buttons, CustomHeaderButtonCollection userButtons)
		{
			Buttons.Clear();
			if ((buttons & TabButtons.Prev) != 0) Buttons.Add(CreateButton(TabButtonType.Prev));
			if ((buttons & TabButtons.Next) != 0) Buttons.Add(CreateButton(TabButtonType.Next));
			if ((buttons & TabButtons.Close) != 0) Buttons.Add(CreateButton(TabButtonType.Close));
		}
		protected virtual TabButtonInfo CreateButton(TabButtonType buttonType) =>
			new TabButtonInfo(new EditorButton(buttonType == TabButtonType.Prev ? ButtonPredefines.Left : buttonType == TabButtonType.Next ? ButtonPredefines.Right : ButtonPredefines.Close), buttonType);
		/// <summary>
		/// CalcSize counts each button as a fixed 16 by 16 pixel square and ignores the Graphics
		/// argument; for example, three buttons give 48 by 16. DevExpress measures the buttons with
		/// the current paint style instead.
		/// </summary>
		public Size CalcSize(Graphics graphics) => new Size(Buttons.Count * 16, Buttons.Count > 0 ? 16 : 0);
	}
}

namespace DevExpress.XtraTab.ViewInfo
{
	public class GraphicsInfo { public Graphics Graphics { get; set; } }

	public class BaseTabControlViewInfo
	{
		public BaseTabControlViewInfo(IXtraTab tabControl) { TabControl = tabControl; }
		public IXtraTab TabControl { get; }
		protected virtual void OnHeaderButtonClick(TabButtonInfo button) { }
	}
	public class SkinTabControlViewInfo : BaseTabControlViewInfo
	{
		public SkinTabControlViewInfo(IXtraTab tabControl) : base(tabControl) { }
	}

	public class BaseTabHeaderViewInfo
	{
		TabButtonsPanel buttons;
		public BaseTabHeaderViewInfo(BaseTabControlViewInfo viewInfo) { ViewInfo = viewInfo; }
		public BaseTabControlViewInfo ViewInfo { get; }
		public TabButtonsPanel Buttons => buttons ??= CreateHeaderButtons();
		public GraphicsInfo GraphicsInfo { get; } = new GraphicsInfo();
		protected virtual TabButtonsPanel CreateHeaderButtons() => new TabButtonsPanel(ViewInfo);
		protected virtual Size CalcButtonsSize(TabButtons btns) { Buttons.CreateButtons(btns, null); return Buttons.Buttons.Count == 0 ? Size.Empty : Buttons.CalcSize(GraphicsInfo.Graphics); }
	}
	public class SkinTabHeaderViewInfo : BaseTabHeaderViewInfo
	{
		public SkinTabHeaderViewInfo(BaseTabControlViewInfo viewInfo) : base(viewInfo) { }
	}
}

namespace DevExpress.XtraTab.Registrator
{
	using DevExpress.XtraTab.ViewInfo;

	/// <summary>Creates the view infos of a tab paint style.</summary>
	public class BaseViewInfoRegistrator
	{
		public virtual BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl) => new BaseTabControlViewInfo(tabControl);
		public virtual BaseTabHeaderViewInfo CreateHeaderViewInfo(BaseTabControlViewInfo viewInfo) => new BaseTabHeaderViewInfo(viewInfo);
	}
	public class SkinViewInfoRegistrator : BaseViewInfoRegistrator
	{
		public override BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl) => new SkinTabControlViewInfo(tabControl);
		public override BaseTabHeaderViewInfo CreateHeaderViewInfo(BaseTabControlViewInfo viewInfo) => new SkinTabHeaderViewInfo(viewInfo);
	}
}

namespace DevExpress.XtraTabbedMdi
{
	using DevExpress.XtraTab;

	/// <summary>Shows the MDI children of its parent form (standard MDI windows here).</summary>
	public class XtraTabbedMdiManager : Component, IXtraTab, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public XtraTabbedMdiManager() { }
		public XtraTabbedMdiManager(IContainer container) { container?.Add(this); }
		public Form MdiParent { get; set; }
		public int PageCount => MdiParent?.MdiChildren.Length ?? 0;
		public ClosePageButtonShowMode ClosePageButtonShowMode { get; set; }
		public TabButtons HeaderButtons { get; set; }
		public DefaultBoolean UseFormIconAsPageImage { get; set; }
		public XtraBars.BarAndDockingController Controller { get; set; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public event EventHandler SelectedPageChanged;
	}
}
