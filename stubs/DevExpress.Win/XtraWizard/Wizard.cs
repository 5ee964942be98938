// Stand-in for DevExpress WinForms (not the vendor's code): wizard control (pages shown one at a time with Back/Next/Finish/Cancel buttons), progress panel, and the splash screen manager and alert control classes (no members: they keep the namespaces the parts name).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraWizard
{
	public enum WizardStyle { Wizard97, WizardAero }
	public enum Direction { Forward, Backward }

	/// <summary>A page of a wizard.</summary>
	public class BaseWizardPage : Panel
	{
		bool allowNext = true, allowBack = true, allowFinish, allowCancel = true, pageVisible = true;
		public BaseWizardPage() { base.Visible = false; }
		/// <summary>Whether the page takes part in the wizard (the wizard shows its current page itself).</summary>
		public new bool Visible { get => PageVisible; set => PageVisible = value; }
		internal void SetShown(bool shown) => base.Visible = shown;
		/// <summary>The wizard that holds the page (the page itself sits in the wizard's page area).</summary>
		public WizardControl Owner { get; internal set; }
		public bool AllowNext { get => allowNext; set { allowNext = value; Owner?.UpdateButtons(); } }
		public bool AllowBack { get => allowBack; set { allowBack = value; Owner?.UpdateButtons(); } }
		public bool AllowFinish { get => allowFinish; set { allowFinish = value; Owner?.UpdateButtons(); } }
		public bool AllowCancel { get => allowCancel; set { allowCancel = value; Owner?.UpdateButtons(); } }
		public bool PageVisible { get => pageVisible; set { pageVisible = value; Owner?.UpdateButtons(); } }
		public event WizardPageValidatingEventHandler PageValidating;
		/// <summary>Raised when the page is about to be shown.</summary>
		public event EventHandler PageInit;
		/// <summary>Raised when the wizard moves forward off the page.</summary>
		public event EventHandler PageCommit;
		/// <summary>Raised when the wizard moves back off the page.</summary>
		public event EventHandler PageRollback;
		internal void RaisePageInit() => PageInit?.Invoke(this, EventArgs.Empty);
		internal void RaiseLeave(Direction direction) => (direction == Direction.Forward ? PageCommit : PageRollback)?.Invoke(this, EventArgs.Empty);
		internal bool Validate(Direction direction)
		{
			var e = new WizardPageValidatingEventArgs(direction);
			PageValidating?.Invoke(this, e);
			if (!e.Valid && !string.IsNullOrEmpty(e.ErrorText)) MessageBox.Show(e.ErrorText, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return e.Valid;
		}
	}

	public class WizardPage : BaseWizardPage
	{
		/// <summary>
		/// Only stored: the title bar shows the page's Text alone, whereas the library draws this
		/// description under the page title.
		/// </summary>
		public string DescriptionText { get; set; }
	}

	public class WelcomeWizardPage : BaseWizardPage
	{
		/// <summary>
		/// Only stored: the library draws the introduction and proceed text on the welcome page,
		/// but this stub draws neither of them.
		/// </summary>
		public string IntroductionText { get; set; }
		public string ProceedText { get; set; }
	}

	public class CompletionWizardPage : BaseWizardPage
	{
		public CompletionWizardPage() { AllowFinish = true; }
		/// <summary>
		/// Only stored, as on the welcome page: the library draws the finish and proceed text on
		/// the completion page, but this stub does not.
		/// </summary>
		public string FinishText { get; set; }
		public string ProceedText { get; set; }
	}

	public class WizardPageCollection : List<BaseWizardPage>
	{
		readonly WizardControl owner;
		internal WizardPageCollection(WizardControl owner) { this.owner = owner; }
		public new void Add(BaseWizardPage page) { if (Contains(page)) return; base.Add(page); owner.OnPageAdded(page); }
		public void AddRange(BaseWizardPage[] pages) { foreach (var p in pages) Add(p); }
	}

	public class WizardAppearanceCollection
	{
		public AppearanceObject Page { get; } = new AppearanceObject();
		public AppearanceObject PageTitle { get; } = new AppearanceObject();
		public AppearanceObject ExteriorPage { get; } = new AppearanceObject();
		public AppearanceObject ExteriorPageTitle { get; } = new AppearanceObject();
		public AppearanceObject AeroWizardTitle { get; } = new AppearanceObject();
	}

	public class WizardButton
	{
		readonly Button button;
		internal WizardButton(Button button) { this.button = button; }
		public string Text { get => button.Text; set => button.Text = value; }
		public Point Location { get => button.Location; set => button.Location = value; }
		public bool Visible { get; set; } = true;
		public bool Enabled { get; set; } = true;
		internal void Reset(string text) { button.Text = text; Visible = true; Enabled = true; }
		internal void Apply(bool enabled) { button.Visible = Visible; button.Enabled = Enabled && enabled; }
	}

	/// <summary>Shows one page at a time and moves through the pages with Back/Next; Finish and Cancel end it.</summary>
	public class WizardControl : Control, ISupportInitialize
	{
		readonly Panel buttonBar = new Panel { Dock = DockStyle.Bottom, Height = 44 };
		readonly Label title = new Label { Dock = DockStyle.Top, Height = 34, Font = new Font(Control.DefaultFont.FontFamily, 11f), TextAlign = ContentAlignment.MiddleLeft, Padding = new Padding(8, 0, 0, 0) };
		readonly Button back = new Button { Width = 90, Height = 26 }, next = new Button { Width = 90, Height = 26 }, finish = new Button { Width = 90, Height = 26 }, cancel = new Button { Width = 90, Height = 26 }, help = new Button { Width = 90, Height = 26, Location = new Point(8, 9) };
		readonly Panel host = new Panel { Dock = DockStyle.Fill };
		BaseWizardPage selected;
		string nextText = "Далее >", finishText = "Готово";

		public WizardControl()
		{
			Pages = new WizardPageCollection(this);
			buttonBar.Controls.AddRange(new Control[] { back, next, finish, cancel, help });
			help.Text = "Справка";
			help.Click += (s, e) => HelpClick?.Invoke(this, new WizardButtonClickEventArgs(selected));
			buttonBar.Resize += (s, e) => LayoutButtons();
			Controls.Add(host);
			Controls.Add(title);
			Controls.Add(buttonBar);
			back.Text = "< Назад";
			next.Text = nextText;
			finish.Text = finishText;
			cancel.Text = "Отмена";
			back.Click += (s, e) => GoBack();
			next.Click += (s, e) => GoNext();
			finish.Click += (s, e) => Finish();
			cancel.Click += (s, e) => Cancel();
			LayoutButtons();
		}

		public WizardPageCollection Pages { get; }
		/// <summary>
		/// Appearance, WizardStyle and Image are only stored here, so every page gets the same
		/// title bar, page area and button bar, whereas the library paints pages and titles with
		/// these appearances and lays the wizard out differently for WizardAero and Wizard97.
		/// </summary>
		public WizardAppearanceCollection Appearance { get; } = new WizardAppearanceCollection();
		public WizardStyle WizardStyle { get; set; }
		public string FinishText { get => finishText; set { finishText = value; UpdateButtons(); } }
		public string NextText { get => nextText; set { nextText = value; UpdateButtons(); } }
		public string CancelText { get => cancel.Text; set => cancel.Text = value; }
		public string HelpText { get => help.Text; set => help.Text = value; }
		public Image Image { get; set; }

		public BaseWizardPage SelectedPage
		{
			get => selected;
			set
			{
				if (value == selected || value == null) return;
				var prev = selected;
				var direction = prev == null || Pages.IndexOf(value) >= Pages.IndexOf(prev) ? Direction.Forward : Direction.Backward;
				var changing = new WizardPageChangingEventArgs(prev, value, direction);
				SelectedPageChanging?.Invoke(this, changing);
				if (changing.Cancel) return;
				prev?.RaiseLeave(direction);
				ShowPage(changing.Page ?? value);
				SelectedPageChanged?.Invoke(this, new WizardPageChangedEventArgs(prev, selected, direction));
			}
		}

		public event WizardCommandButtonClickEventHandler NextClick;
		public event WizardCommandButtonClickEventHandler PrevClick;
		public event CancelEventHandler FinishClick;
		public event CancelEventHandler CancelClick;
		public event WizardButtonClickEventHandler HelpClick;
		public event WizardPageChangedEventHandler SelectedPageChanged;
		public event WizardPageChangingEventHandler SelectedPageChanging;
		public event WizardCustomizeCommandButtonsEventHandler CustomizeCommandButtons;

		internal void OnPageAdded(BaseWizardPage page)
		{
			if (page.Parent != host) host.Controls.Add(page);
			page.Owner = this;
			if (Created) page.Dock = DockStyle.Fill;
			if (selected == null && !initializing) ShowPage(page);
			UpdateButtons();
		}

		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);
			if (e.Control is BaseWizardPage page) { Controls.Remove(page); host.Controls.Add(page); page.Owner = this; if (Created) page.Dock = DockStyle.Fill; }
		}

		void ShowPage(BaseWizardPage page)
		{
			page.RaisePageInit();
			foreach (var p in Pages) p.SetShown(p == page);
			selected = page;
			title.Text = page.Text;
			UpdateButtons();
		}

		IEnumerable<BaseWizardPage> VisiblePages => Pages.Where(p => p.PageVisible);
		BaseWizardPage NextPage => VisiblePages.SkipWhile(p => p != selected).Skip(1).FirstOrDefault();
		BaseWizardPage PrevPage => VisiblePages.TakeWhile(p => p != selected).LastOrDefault();
		bool IsLastStep => selected != null && (NextPage == null || selected is CompletionWizardPage);

		/// <summary>
		/// Shows the buttons the page allows (CustomizeCommandButtons may change them): Next on the steps before
		/// the last, Finish in its place on the last one.
		/// </summary>
		internal void UpdateButtons()
		{
			if (selected == null) return;
			var nb = new WizardButton(next); var fb = new WizardButton(finish); var bb = new WizardButton(back); var cb = new WizardButton(cancel); var hb = new WizardButton(help);
			nb.Reset(nextText);
			fb.Reset(finishText);
			nb.Visible = !IsLastStep;
			fb.Visible = IsLastStep;
			bb.Reset(back.Text);
			cb.Reset(cancel.Text);
			hb.Reset(help.Text);
			hb.Visible = false;
			CustomizeCommandButtons?.Invoke(this, new CustomizeCommandButtonsEventArgs(selected, nb, bb, cb, hb, fb));
			hb.Apply(true);
			nb.Apply(selected.AllowNext);
			fb.Apply(selected.AllowFinish || NextPage == null && selected.AllowNext);
			bb.Apply(selected.AllowBack && PrevPage != null);
			cb.Apply(selected.AllowCancel);
		}

		void LayoutButtons()
		{
			int x = buttonBar.Width - 8;
			foreach (var b in new[] { cancel, next, back })
			{
				x -= b.Width;
				b.Location = new Point(x, (buttonBar.Height - b.Height) / 2);
				if (b == next) finish.Location = next.Location;
				x -= b == next ? 2 : 8;
			}
		}

		public void GoNext()
		{
			if (selected == null) return;
			var e = new WizardCommandButtonClickEventArgs(selected);
			NextClick?.Invoke(this, e);
			if (e.Handled || !selected.Validate(Direction.Forward)) return;
			var n = NextPage;
			if (n != null) SelectedPage = n;
		}

		/// <summary>Shows the next page (after work the Next click started).</summary>
		public void SetNextPage() { var n = NextPage; if (n != null) SelectedPage = n; }

		public void GoPrev()
		{
			if (selected == null) return;
			var e = new WizardCommandButtonClickEventArgs(selected);
			PrevClick?.Invoke(this, e);
			if (e.Handled || !selected.Validate(Direction.Backward)) return;
			var p = PrevPage;
			if (p != null) SelectedPage = p;
		}
		void GoBack() => GoPrev();

		void Finish()
		{
			var e = new CancelEventArgs();
			FinishClick?.Invoke(this, e);
			if (e.Cancel) return;
			var form = FindForm();
			if (form != null) { form.DialogResult = DialogResult.OK; if (!form.Modal) form.Close(); }
		}

		void Cancel()
		{
			var e = new CancelEventArgs();
			CancelClick?.Invoke(this, e);
			if (e.Cancel) return;
			var form = FindForm();
			if (form != null) { form.DialogResult = DialogResult.Cancel; if (!form.Modal) form.Close(); }
		}

		/// <summary>
		/// The bars and the page area are docked again when the wizard is shown: a designer sets the wizard's size
		/// while its layout is suspended, so they would keep the size they had when the wizard was created.
		/// The pages fill the page area from then on: until then they keep the size the designer gives them, which
		/// their anchored controls take their distances from.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			foreach (var page in host.Controls.OfType<BaseWizardPage>()) page.Dock = DockStyle.Fill;
			PerformLayout();
		}

		bool initializing;
		public void BeginInit() => initializing = true;
		public void EndInit()
		{
			initializing = false;
			if (selected == null && Pages.Count > 0) ShowPage(Pages[0]);
		}
	}

	// ---- event arguments ----
	public class WizardCommandButtonClickEventArgs : EventArgs
	{
		public WizardCommandButtonClickEventArgs(BaseWizardPage page) { Page = page; }
		public BaseWizardPage Page { get; }
		public bool Handled { get; set; }
	}
	public delegate void WizardCommandButtonClickEventHandler(object sender, WizardCommandButtonClickEventArgs e);
	public class WizardButtonClickEventArgs : WizardCommandButtonClickEventArgs { public WizardButtonClickEventArgs(BaseWizardPage page) : base(page) { } }
	public delegate void WizardButtonClickEventHandler(object sender, WizardButtonClickEventArgs e);

	public class WizardPageChangedEventArgs : EventArgs
	{
		public WizardPageChangedEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) { PrevPage = prevPage; Page = page; Direction = direction; }
		public BaseWizardPage PrevPage { get; }
		public BaseWizardPage Page { get; }
		public Direction Direction { get; }
	}
	public delegate void WizardPageChangedEventHandler(object sender, WizardPageChangedEventArgs e);

	public class WizardPageChangingEventArgs : EventArgs
	{
		public WizardPageChangingEventArgs(BaseWizardPage prevPage, BaseWizardPage page, Direction direction) { PrevPage = prevPage; Page = page; Direction = direction; }
		public BaseWizardPage PrevPage { get; }
		public BaseWizardPage Page { get; set; }
		public Direction Direction { get; }
		public bool Cancel { get; set; }
	}
	public delegate void WizardPageChangingEventHandler(object sender, WizardPageChangingEventArgs e);

	public class WizardPageValidatingEventArgs : EventArgs
	{
		public WizardPageValidatingEventArgs(Direction direction) { Direction = direction; }
		public Direction Direction { get; }
		public bool Valid { get; set; } = true;
		public string ErrorText { get; set; }
	}
	public delegate void WizardPageValidatingEventHandler(object sender, WizardPageValidatingEventArgs e);

	public class CustomizeCommandButtonsEventArgs : EventArgs
	{
		public CustomizeCommandButtonsEventArgs(BaseWizardPage page, WizardButton nextButton, WizardButton prevButton, WizardButton cancelButton, WizardButton helpButton, WizardButton finishButton)
		{ Page = page; NextButton = nextButton; PrevButton = prevButton; CancelButton = cancelButton; FinishButton = finishButton; HelpButton = helpButton; }
		public WizardButton HelpButton { get; }
		public BaseWizardPage Page { get; }
		public WizardButton NextButton { get; }
		public WizardButton PrevButton { get; }
		public WizardButton CancelButton { get; }
		public WizardButton FinishButton { get; }
	}
	public delegate void WizardCustomizeCommandButtonsEventHandler(object sender, CustomizeCommandButtonsEventArgs e);
}

namespace DevExpress.XtraWaitForm
{
	/// <summary>A panel with a running marquee and a caption and description.</summary>
	public class ProgressPanel : Panel
	{
		readonly Label caption = new Label { Dock = DockStyle.Top, Height = 18, Font = new Font(Control.DefaultFont, FontStyle.Bold) };
		readonly Label description = new Label { Dock = DockStyle.Top, Height = 18 };
		readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Height = 14, Style = ProgressBarStyle.Marquee };
		public ProgressPanel()
		{
			Size = new Size(246, 66);
			Controls.Add(bar);
			Controls.Add(description);
			Controls.Add(caption);
			caption.Text = "Пожалуйста, подождите";
		}
		public string Caption { get => caption.Text; set => caption.Text = value; }
		public string Description { get => description.Text; set => description.Text = value; }
		public bool ShowCaption { get => caption.Visible; set => caption.Visible = value; }
		/// <summary>
		/// These appearance, offset, border and look-and-feel settings are only stored and change
		/// nothing on screen, whereas the library paints the panel with them.
		/// </summary>
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
		public AppearanceObject AppearanceDescription { get; } = new AppearanceObject();
		public int ImageHorzOffset { get; set; }
		public int CaptionToDescriptionDistance { get; set; }
		public XtraEditors.Controls.BorderStyles BorderStyle { get; set; }
		public LookAndFeel.UserLookAndFeel LookAndFeel { get; } = new LookAndFeel.UserLookAndFeel();
	}
}

namespace DevExpress.XtraSplashScreen
{
	/// <summary>Named by no part: the parts' using directives name its namespace, which this class keeps.</summary>
	public static class SplashScreenManager
	{
	}
}

namespace DevExpress.XtraBars.Alerter
{
	/// <summary>Named by no part: a part's using directive names its namespace, which this class keeps.</summary>
	public class AlertControl : Component
	{
	}
}

namespace DevExpress.XtraEditors.DXErrorProvider
{
	public enum ErrorType { None, Default, Information, Warning, Critical, User1, User2, User3, User4, User5, User6, User7, User8, User9 }

	/// <summary>The standard error provider with error kinds.</summary>
	public class DXErrorProvider : ErrorProvider
	{
		public DXErrorProvider() { }
		public DXErrorProvider(IContainer container) : base(container) { }
		/// <summary>
		/// The error type is dropped and the standard error icon is always shown, whereas the
		/// library picks the icon that goes with the given type.
		/// </summary>
		public void SetError(Control control, string errorText, ErrorType errorType) => SetError(control, errorText);
	}
}
