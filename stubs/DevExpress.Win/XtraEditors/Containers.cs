// Stand-in for DevExpress WinForms (not the vendor's code): label, buttons, group box, panel, split container, list boxes and SVG picture box.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public class LabelControl : Label, ISupportLookAndFeel
	{
		LabelAutoSizeMode autoSizeMode;
		public LabelControl()
		{
			AutoSize = true;
			Appearance.Changed += (s, e) => ApplyAppearance();
		}
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => true;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public LabelAutoSizeMode AutoSizeMode
		{
			get => autoSizeMode;
			set { autoSizeMode = value; AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal; FitHeight(); }
		}
		/// <summary>Vertical auto-size keeps the width and grows the height to the wrapped text.</summary>
		void FitHeight()
		{
			if (autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
			int height = TextRenderer.MeasureText(Text, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak).Height + Padding.Vertical;
			if (Height != height) Height = height;
		}
		protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
		protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
		protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
		public LabelImageOptions ImageOptions { get; } = new LabelImageOptions();
		/// <summary>
		/// ToolTip is only stored in this stub, so hovering over the label shows nothing.
		/// DevExpress shows the text as a hint.
		/// </summary>
		public string ToolTip { get; set; }
		public new BorderStyles BorderStyle
		{
			get => base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Simple;
			set => base.BorderStyle = value == BorderStyles.NoBorder || value == BorderStyles.Default ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
		}
		public void UpdateText() => Invalidate();
		void ApplyAppearance()
		{
			Appearance.ApplyTo(this);
			TextAlign = Appearance.TextOptions.ToContentAlignment(ContentAlignment.TopLeft);
		}
	}

	public class LabelImageOptions
	{
		public Image Image { get; set; }
		public ContentAlignment Alignment { get; set; }
	}

	/// <summary>Image settings of a button; the image is shown on the standard button.</summary>
	public class SimpleButtonImageOptions
	{
		readonly ButtonBase owner;
		int imageIndex = -1;
		object imageList;
		internal SimpleButtonImageOptions(ButtonBase owner) { this.owner = owner; }
		public Image Image { get => owner.Image; set { owner.Image = value; Apply(); } }
		public int ImageIndex { get => imageIndex; set { imageIndex = value; Apply(); } }
		public object ImageList { get => imageList; set { imageList = value; Apply(); } }
		/// <summary>
		/// The SvgImage and SvgImageSize are kept but never drawn on the button in this stub.
		/// DevExpress renders the vector image.
		/// </summary>
		public Utils.Svg.SvgImage SvgImage { get; set; }
		public Size SvgImageSize { get; set; }
		public ImageLocation Location { get; set; }
		void Apply()
		{
			if (owner.Image == null && imageIndex >= 0) owner.Image = ImageCollection.GetImage(imageList, imageIndex);
			if (owner.Image != null && !string.IsNullOrEmpty(owner.Text)) owner.TextImageRelation = TextImageRelation.ImageBeforeText;
		}
	}

	public class SimpleButton : Button, ISupportLookAndFeel
	{
		public SimpleButton()
		{
			ImageOptions = new SimpleButtonImageOptions(this);
			Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
		}
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => true;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public SimpleButtonImageOptions ImageOptions { get; }
		/// <summary>
		/// ButtonStyle, ToolTip and PaintStyle are only stored in this stub and do not change how
		/// the button looks or behaves. DevExpress applies all three.
		/// </summary>
		public BorderStyles ButtonStyle { get; set; }
		public bool AllowFocus { get => TabStop; set => TabStop = value; }
		public IDXMenuManager MenuManager { get; set; }
		public string ToolTip { get; set; }
		public PaintStyles PaintStyle { get; set; }
		public new object ImageList { get => ImageOptions.ImageList; set => ImageOptions.ImageList = value; }
		public new int ImageIndex { get => ImageOptions.ImageIndex; set => ImageOptions.ImageIndex = value; }
	}
	public enum PaintStyles { Default, Light }

	/// <summary>A button that also shows a drop-down menu.</summary>
	public class DropDownButton : SimpleButton
	{
		public object DropDownControl { get; set; }
		public DropDownArrowStyle DropDownArrowStyle { get; set; }
		public bool ActAsDropDown { get; set; }
		public event EventHandler ArrowButtonClick;

		protected override void OnClick(EventArgs e)
		{
			if (ActAsDropDown || DropDownArrowStyle == DropDownArrowStyle.Show || DropDownArrowStyle == DropDownArrowStyle.Default)
			{
				if (DropDownControl != null) { ShowDropDown(); return; }
			}
			base.OnClick(e);
		}
		public void ShowDropDown()
		{
			ArrowButtonClick?.Invoke(this, EventArgs.Empty);
			if (DropDownControl is XtraBars.PopupMenu menu) menu.ShowPopup(PointToScreen(new Point(0, Height)));
			else if (DropDownControl is DXPopupMenu dx) dx.ShowPopup(this, new Point(0, Height));
		}
	}

	public class GroupControl : GroupBox, ISupportLookAndFeel, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public GroupControl() { Appearance.Changed += (s, e) => Appearance.ApplyTo(this); }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => false;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		/// <summary>
		/// AppearanceCaption, BorderStyle, AllowHtmlText and TextPadding are stored without effect
		/// in this stub. DevExpress uses them to draw the caption and the border.
		/// </summary>
		public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();
		public bool ShowCaption { get; set; } = true;
		public override string Text { get => ShowCaption ? base.Text : ""; set => base.Text = value; }
		public BorderStyles BorderStyle { get; set; }
		public bool AllowHtmlText { get; set; }
		public Padding TextPadding { get; set; }
	}

	/// <summary>Panel with the suite's border styles.</summary>
	public class PanelControl : Panel, ISupportLookAndFeel, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		BorderStyles borderStyle;
		public PanelControl()
		{
			base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			Appearance.Changed += (s, e) => Appearance.ApplyTo(this);
		}
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => false;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public new BorderStyles BorderStyle
		{
			get => borderStyle;
			set { borderStyle = value; base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : value == BorderStyles.Style3D ? System.Windows.Forms.BorderStyle.Fixed3D : System.Windows.Forms.BorderStyle.FixedSingle; }
		}
	}

	/// <summary>One side of a split container.</summary>
	public class SplitGroupPanel : PanelControl
	{
		public SplitGroupPanel() { BorderStyle = BorderStyles.NoBorder; }
		public SplitContainerControl Owner => Parent as SplitContainerControl;
		/// <summary>
		/// MinSize is only stored in this stub, so dragging the splitter can shrink the panel below
		/// it. DevExpress keeps the panel at least this size.
		/// </summary>
		public int MinSize { get; set; }
		public bool ShowCaption { get; set; }
	}

	/// <summary>Two panels with a movable splitter between them.</summary>
	public class SplitContainerControl : ContainerControl, ISupportInitialize, ISupportLookAndFeel
	{
		readonly Splitter splitter = new Splitter();
		bool horizontal = true;
		int position = 100;
		SplitFixedPanel fixedPanel = SplitFixedPanel.Panel1;
		SplitPanelVisibility visibility;

		public SplitContainerControl()
		{
			Panel1 = new SplitGroupPanel { Name = "Panel1" };
			Panel2 = new SplitGroupPanel { Name = "Panel2" };
			Controls.Add(Panel2);
			Controls.Add(splitter);
			Controls.Add(Panel1);
			splitter.SplitterMoved += (s, e) => { position = horizontal ? FixedSide.Width : FixedSide.Height; SplitterPositionChanged?.Invoke(this, EventArgs.Empty); };
			Arrange();
		}

		public SplitGroupPanel Panel1 { get; }
		public SplitGroupPanel Panel2 { get; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public bool IgnoreChildren => false;
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool Horizontal { get => horizontal; set { horizontal = value; Arrange(); } }
		public int SplitterPosition { get => position; set { position = value; Arrange(); } }
		public SplitFixedPanel FixedPanel { get => fixedPanel; set { fixedPanel = value; Arrange(); } }
		public SplitPanelVisibility PanelVisibility { get => visibility; set { visibility = value; Arrange(); } }
		/// <summary>
		/// BorderStyle is ignored by this stub, which never draws a border around the container.
		/// </summary>
		public BorderStyles BorderStyle { get; set; }
		public event EventHandler SplitterPositionChanged;

		SplitGroupPanel FixedSide => fixedPanel == SplitFixedPanel.Panel2 ? Panel2 : Panel1;

		void Arrange()
		{
			SuspendLayout();
			var fixedSide = FixedSide;
			var other = fixedSide == Panel1 ? Panel2 : Panel1;
			DockStyle side = horizontal ? (fixedSide == Panel1 ? DockStyle.Left : DockStyle.Right) : (fixedSide == Panel1 ? DockStyle.Top : DockStyle.Bottom);
			fixedSide.Dock = side;
			splitter.Dock = side;
			other.Dock = DockStyle.Fill;
			if (horizontal) fixedSide.Width = position; else fixedSide.Height = position;
			Panel1.Visible = visibility != SplitPanelVisibility.Panel2;
			Panel2.Visible = visibility != SplitPanelVisibility.Panel1;
			splitter.Visible = visibility == SplitPanelVisibility.Both;
			if (!Panel1.Visible || !Panel2.Visible) (Panel1.Visible ? Panel1 : Panel2).Dock = DockStyle.Fill;
			// docking goes from the back of the z-order: fixed side, then splitter, then the filling panel
			other.BringToFront();
			ResumeLayout();
		}

		public void BeginInit() { }
		public void EndInit() => Arrange();
	}

	/// <summary>List box with the suite's items.</summary>
	public class ListBoxControl : ListBox, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
	}

	/// <summary>List of check boxes; its items are <see cref="CheckedListBoxItem"/>s.</summary>
	public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
	{
		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		bool filling;
		public CheckedListBoxControl()
		{
			CheckOnClick = true;
			Items = new CheckedListBoxItemCollection();
			Items.CollectionChanged += (s, e) => Fill();
			base.ItemCheck += (s, e) =>
			{
				if (filling || e.Index < 0 || e.Index >= Items.Count) return;
				if (!Items[e.Index].Enabled) { e.NewValue = e.CurrentValue; return; }
				Items[e.Index].CheckState = e.NewValue;
				BeginInvoke(new Action(() => ItemCheck?.Invoke(this, new Controls.ItemCheckEventArgs(e.Index, Items[e.Index].CheckState))));
			};
		}
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public new CheckedListBoxItemCollection Items { get; }
		public new event Controls.ItemCheckEventHandler ItemCheck;

		void Fill()
		{
			filling = true;
			BeginUpdate();
			base.Items.Clear();
			foreach (var i in Items) base.Items.Add(i, i.CheckState);
			EndUpdate();
			filling = false;
		}
	}

	/// <summary>Shows an SVG picture (kept, drawn blank).</summary>
	public class SvgImageBox : Control, ISupportInitialize
	{
		// The designers give the picture a transparent background.
		public SvgImageBox() => SetStyle(ControlStyles.SupportsTransparentBackColor, true);

		void ISupportInitialize.BeginInit() { }
		void ISupportInitialize.EndInit() { }

		public Utils.Svg.SvgImage SvgImage { get; set; }
		public SvgImageSizeMode SizeMode { get; set; }
	}
}
