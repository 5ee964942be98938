// Stand-in for DevExpress WinForms (not the vendor's code): forms, user controls, scrollable panel, message box and file dialogs.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;

namespace DevExpress.XtraEditors
{
	public class FormIconOptions
	{
		readonly Form owner;
		internal FormIconOptions(Form owner) { this.owner = owner; }
		public Icon Icon { get => owner.Icon; set => owner.Icon = value; }
		/// <summary>
		/// Image and SvgImage are only stored in this stub and never reach the form's icon, whereas
		/// in DevExpress setting either of them sets the icon the form shows.
		/// </summary>
		public Image Image { get; set; }
		public Utils.Svg.SvgImage SvgImage { get; set; }
		public bool ShowIcon { get => owner.ShowIcon; set => owner.ShowIcon = value; }
	}

	/// <summary>A standard form with the look-and-feel settings of the suite.</summary>
	public class XtraForm : Form, ISupportLookAndFeel
	{
		public XtraForm() { IconOptions = new FormIconOptions(this); }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public FormIconOptions IconOptions { get; }
		public bool IgnoreChildren => false;

		/// <summary>
		/// Lays out the form's containers, parents before children, when it is first shown: designer code sets their
		/// sizes with layout suspended and resumes it without a layout, which Mono does not do later by itself.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			LayOut(this);
			base.OnShown(e);
		}
		static void LayOut(Control control)
		{
			if (control.Controls.Count == 0) return;
			control.PerformLayout();
			foreach (Control child in control.Controls) LayOut(child);
		}

		/// <summary>
		/// A maximized MDI child keeps the bounds Mono's MDI manager gives it, which the layout of the MDI area does
		/// not change: a child docked to fill the area would be set to the area and back to the maximized bounds
		/// without end.
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			if (specified == BoundsSpecified.None && IsMdiChild && WindowState == FormWindowState.Maximized) return;
			base.SetBoundsCore(x, y, width, height, specified);
		}
	}

	public class XtraUserControl : UserControl, ISupportLookAndFeel
	{
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool IgnoreChildren => false;
	}

	/// <summary>A panel that scrolls its content.</summary>
	public class XtraScrollableControl : Panel, ISupportLookAndFeel
	{
		public XtraScrollableControl() { AutoScroll = true; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool IgnoreChildren => false;
	}

	public class HScrollBar : System.Windows.Forms.HScrollBar
	{
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
	}

	public class VScrollBar : System.Windows.Forms.VScrollBar
	{
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
	}

	/// <summary>Asks the user through the standard message box.</summary>
	public static class XtraMessageBox
	{
		/// <summary>
		/// Both flags are only stored in this stub, since every Show below opens the standard
		/// message box, so skins and HTML markup in the text have no effect, unlike DevExpress,
		/// which draws its own skinned box.
		/// </summary>
		public static bool AllowCustomLookAndFeel { get; set; }
		public static bool AllowHtmlText { get; set; }

		public static DialogResult Show(string text) => MessageBox.Show(text);
		public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
		public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
		public static DialogResult Show(IWin32Window owner, string text) => Show(owner, text, "");
		public static DialogResult Show(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxButtons.OK);
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons) => Show(owner, text, caption, buttons, MessageBoxIcon.None);
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(owner, text, caption, buttons, icon, MessageBoxDefaultButton.Button1);
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) =>
			owner == null || (owner is Control c && (c.IsDisposed || !c.IsHandleCreated))
				? MessageBox.Show(text, caption, buttons, icon, defaultButton)
				: MessageBox.Show(owner, text, caption, buttons, icon, defaultButton);
		/// <summary>
		/// The lookAndFeel argument here and the allowHtmlText argument below are dropped in this
		/// stub, whereas DevExpress paints the box with that look and feel and reads the text as
		/// HTML when asked.
		/// </summary>
		public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => Show(owner, text, caption, buttons, icon);
		public static DialogResult Show(UserLookAndFeel lookAndFeel, IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton) => Show(owner, text, caption, buttons, icon, defaultButton);
		public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, DefaultBoolean allowHtmlText) => Show(owner, text, caption, buttons, icon, defaultButton);
		public static DialogResult Show(XtraMessageBoxArgs args) => Show(args.Owner, args.Text, args.Caption, args.Buttons, args.Icon, args.DefaultButton);
	}

	public class XtraMessageBoxArgs
	{
		public IWin32Window Owner { get; set; }
		public string Text { get; set; }
		public string Caption { get; set; }
		public MessageBoxButtons Buttons { get; set; }
		public MessageBoxIcon Icon { get; set; }
		public MessageBoxDefaultButton DefaultButton { get; set; }
	}

	public enum FolderBrowserDialogStyle { Default, Compact, Wide }

	public class XtraFolderBrowserDialog : Component
	{
		public XtraFolderBrowserDialog() { }
		public XtraFolderBrowserDialog(IContainer container) { container?.Add(this); }
		public string SelectedPath { get; set; }
		public string Description { get; set; }
		public string Title { get; set; }
		public bool ShowNewFolderButton { get; set; } = true;
		/// <summary>
		/// DialogStyle is stored but ignored in this stub, because ShowDialog always opens the
		/// standard folder browser, while DevExpress picks the layout of its own dialog by this
		/// style.
		/// </summary>
		public FolderBrowserDialogStyle DialogStyle { get; set; }
		public DialogResult ShowDialog() => ShowDialog(null);
		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (var d = new FolderBrowserDialog { SelectedPath = SelectedPath ?? "", Description = Description ?? Title ?? "", ShowNewFolderButton = ShowNewFolderButton })
			{
				var r = owner == null ? d.ShowDialog() : d.ShowDialog(owner);
				if (r == DialogResult.OK) SelectedPath = d.SelectedPath;
				return r;
			}
		}
	}

	public class XtraSaveFileDialog : Component
	{
		public XtraSaveFileDialog() { }
		public XtraSaveFileDialog(IContainer container) { container?.Add(this); }
		public string FileName { get; set; }
		public string Filter { get; set; }
		public int FilterIndex { get; set; } = 1;
		public string DefaultExt { get; set; }
		public string InitialDirectory { get; set; }
		public string Title { get; set; }
		public bool OverwritePrompt { get; set; } = true;
		public bool RestoreDirectory { get; set; }
		public bool AddExtension { get; set; } = true;
		public DialogResult ShowDialog() => ShowDialog(null);
		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (var d = new SaveFileDialog { FileName = FileName ?? "", Filter = Filter ?? "", FilterIndex = FilterIndex, DefaultExt = DefaultExt ?? "",
				InitialDirectory = InitialDirectory ?? "", Title = Title ?? "", OverwritePrompt = OverwritePrompt, RestoreDirectory = RestoreDirectory, AddExtension = AddExtension })
			{
				var r = owner == null ? d.ShowDialog() : d.ShowDialog(owner);
				if (r == DialogResult.OK) { FileName = d.FileName; FilterIndex = d.FilterIndex; }
				return r;
			}
		}
	}
}
