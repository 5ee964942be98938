// Stand-in for DevExpress WinForms (not the vendor's code): tooltip controller and rich ("super") tooltips.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace DevExpress.Utils
{
	public enum ToolTipType { Default, Standard, SuperTip, Flyout }

	public class ToolTipItemImageOptions { public Image Image { get; set; } public int ImageIndex { get; set; } = -1; }

	public class BaseToolTipItem { }

	public class ToolTipItem : BaseToolTipItem
	{
		public string Text { get; set; }
		public Image Image { get => ImageOptions.Image; set => ImageOptions.Image = value; }
		public ToolTipItemImageOptions ImageOptions { get; } = new ToolTipItemImageOptions();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool AllowHtmlText { get; set; }
	}
	public class ToolTipTitleItem : ToolTipItem { }
	public class ToolTipSeparatorItem : BaseToolTipItem { }

	public class ToolTipItemCollection : List<BaseToolTipItem>
	{
		public ToolTipItem Add(string text) { var i = new ToolTipItem { Text = text }; Add(i); return i; }
		public ToolTipSeparatorItem AddSeparator() { var i = new ToolTipSeparatorItem(); Add(i); return i; }
	}

	/// <summary>A tooltip of several items; shown as their text lines.</summary>
	public class SuperToolTip
	{
		public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
		public bool AllowHtmlText { get; set; }
		public override string ToString() =>
			string.Join(Environment.NewLine, Items.Select(i => i is ToolTipItem t ? t.Text : "----"));
	}


	public class ToolTipControlInfo
	{
		public ToolTipControlInfo() { }
		public ToolTipControlInfo(object @object, string text) { Object = @object; Text = text; }
		public ToolTipControlInfo(object @object, string text, string title) : this(@object, text) { Title = title; }
		public object Object { get; set; }
		public string Text { get; set; }
		public string Title { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public ToolTipType ToolTipType { get; set; }
		public bool Interval { get; set; }
	}

	public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
	{
		public ToolTipControllerGetActiveObjectInfoEventArgs(Control control, object selectedObject, ToolTipControlInfo info, Point controlMousePosition)
		{ SelectedControl = control; SelectedObject = selectedObject; Info = info; ControlMousePosition = controlMousePosition; }
		public Control SelectedControl { get; }
		public object SelectedObject { get; set; }
		public ToolTipControlInfo Info { get; set; }
		public Point ControlMousePosition { get; }
	}
	public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

	public class ToolTipControllerShowEventArgs : EventArgs
	{
		public Control SelectedControl { get; set; }
		public object SelectedObject { get; set; }
		public string ToolTip { get; set; }
		public string Title { get; set; }
		public bool Show { get; set; } = true;
		public DefaultBoolean AllowHtmlText { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public ToolTipType ToolTipType { get; set; }
	}
	public delegate void ToolTipControllerBeforeShowEventHandler(object sender, ToolTipControllerShowEventArgs e);

	/// <summary>Shows hints for the controls that are given to it, asking the form (GetActiveObjectInfo) what to show.</summary>
	public class ToolTipController : Component
	{
		readonly ToolTip tip = new ToolTip();
		readonly HashSet<Control> controls = new HashSet<Control>();
		Control shownOn;
		object shownObject;

		public ToolTipController() { }
		public ToolTipController(IContainer container) : this() { container?.Add(this); }


		/// <summary>
		/// ToolTipType, AllowHtmlText and Appearance are kept only: every hint is a standard
		/// tooltip of plain text, while in the suite they choose the hint's kind, markup and look.
		/// </summary>
		public ToolTipType ToolTipType { get; set; }
		public bool AllowHtmlText { get; set; }
		public int InitialDelay { get => tip.InitialDelay; set => tip.InitialDelay = value; }
		public int AutoPopDelay { get => tip.AutoPopDelay; set => tip.AutoPopDelay = value; }
		public int ReshowDelay { get => tip.ReshowDelay; set => tip.ReshowDelay = value; }
		public bool Active { get; set; } = true;
		public AppearanceObject Appearance { get; } = new AppearanceObject();

		public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;
		public event ToolTipControllerBeforeShowEventHandler BeforeShow;

		/// <summary>Starts asking for hints when the mouse moves over the control.</summary>
		public void AddClientControl(Control control)
		{
			if (control == null || !controls.Add(control)) return;
			control.MouseMove += OnClientMouseMove;
			control.MouseLeave += (s, e) => HideHint();
		}

		void OnClientMouseMove(object sender, MouseEventArgs e)
		{
			if (!Active) return;
			var control = (Control)sender;
			var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, null, null, e.Location);
			GetActiveObjectInfo?.Invoke(this, args);
			if (args.Info == null) { HideHint(); return; }
			if (shownOn == control && Equals(shownObject, args.Info.Object)) return;
			shownObject = args.Info.Object;
			var show = new ToolTipControllerShowEventArgs
			{
				SelectedControl = control, SelectedObject = args.Info.Object, ToolTip = args.Info.Text,
				Title = args.Info.Title, SuperTip = args.Info.SuperTip, ToolTipType = args.Info.ToolTipType
			};
			ShowHint(show, control, new Point(e.X + 12, e.Y + 18));
		}

		void ShowHint(ToolTipControllerShowEventArgs args, Control control, Point clientPoint)
		{
			BeforeShow?.Invoke(this, args);
			if (!args.Show) { HideHint(); return; }
			string text = args.SuperTip != null ? args.SuperTip.ToString() : args.ToolTip;
			if (string.IsNullOrEmpty(text)) { HideHint(); return; }
			tip.ToolTipTitle = args.Title ?? "";
			tip.Show(text, control, clientPoint);
			shownOn = control;
		}

		public void ShowHint(string toolTip) => ShowHint(toolTip, Control.MousePosition);
		public void ShowHint(string toolTip, Point screenPoint) => ShowHint(toolTip, null, screenPoint);
		public void ShowHint(string toolTip, string title) => ShowHint(toolTip, title, Control.MousePosition);
		/// <summary>Shows the text near a screen point over the active form.</summary>
		public void ShowHint(string toolTip, string title, Point screenPoint)
		{
			var owner = Form.ActiveForm ?? (Application.OpenForms.Count > 0 ? Application.OpenForms[0] : null);
			if (owner == null) return;
			var args = new ToolTipControllerShowEventArgs { SelectedControl = owner, ToolTip = toolTip, Title = title };
			ShowHint(args, owner, owner.PointToClient(new Point(screenPoint.X + 12, screenPoint.Y + 18)));
		}
		/// <summary>
		/// Only the text and the title of these arguments are used, at the mouse position; their
		/// super tip, tooltip type and Show flag are dropped, and BeforeShow gets new arguments.
		/// The suite shows the hint these arguments describe.
		/// </summary>
		public void ShowHint(ToolTipControllerShowEventArgs args) => ShowHint(args.ToolTip, args.Title, Control.MousePosition);
		/// <summary>
		/// Likewise only the text and title are used here; the info's super tip and tooltip type
		/// are ignored.
		/// </summary>
		public void ShowHint(ToolTipControlInfo info) => ShowHint(info.Text, info.Title, Control.MousePosition);

		public void HideHint()
		{
			if (shownOn != null && !shownOn.IsDisposed) tip.Hide(shownOn);
			shownOn = null; shownObject = null;
		}

		public void SetToolTip(Control control, string text) => tip.SetToolTip(control, text);
		public string GetToolTip(Control control) => tip.GetToolTip(control);

		protected override void Dispose(bool disposing)
		{
			if (disposing) tip.Dispose();
			base.Dispose(disposing);
		}
	}
}

namespace DevExpress.Utils
{
	/// <summary>Mouse event arguments whose handler can stop the control's own handling.</summary>
	public class DXMouseEventArgs : System.Windows.Forms.MouseEventArgs
	{
		public DXMouseEventArgs(System.Windows.Forms.MouseEventArgs e) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { }
		public bool Handled { get; set; }
		public static DXMouseEventArgs GetMouseArgs(System.Windows.Forms.MouseEventArgs e) => e as DXMouseEventArgs ?? new DXMouseEventArgs(e);
	}
}

namespace DevExpress.Utils.Diagnostics
{
	public enum PaintApiDiagnosticsLevel { Default, Disable, Trace, Active, Throw }
}

namespace DevExpress.XtraEditors
{
	/// <summary>Application-wide settings of the suite; the standard controls draw themselves, so these are kept only.</summary>
	public static class WindowsFormsSettings
	{
		public static PopupAnimation PopupAnimation { get; set; }
		public static void EnableFormSkins() { }
		public static void ForceDirectXPaint() { }
		public static void SetPerMonitorDpiAware() { }
		public static void ForcePaintApiDiagnostics(Utils.Diagnostics.PaintApiDiagnosticsLevel level, object options) { }
	}
}
