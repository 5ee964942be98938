// Stand-in for DevExpress WinForms (not the vendor's code): popup windows of the drop-down editors, and the view-info/painter bases that custom editors derive from.
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Popup
{
	/// <summary>Borderless window shown under a drop-down editor; closes when another window is activated.</summary>
	public class PopupBaseForm : Form
	{
		public PopupBaseForm(PopupBaseEdit ownerEdit)
		{
			OwnerEdit = ownerEdit;
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
			Padding = new Padding(1);
			BackColor = SystemColors.ControlDark;
		}

		public PopupBaseEdit OwnerEdit { get; }
		/// <summary>The value the editor takes when the popup closes with accept.</summary>
		public virtual object ResultValue => OwnerEdit.EditValue;
		/// <summary>Whether a click on the control keeps the popup open.</summary>
		public virtual bool AllowMouseClick(Control control, Point mousePosition) =>
			control != null && (control == this || Contains(control) || control.FindForm() == this);

		/// <summary>Builds the content and sets the size before the popup is shown.</summary>
		protected internal virtual void PrepareToShow() { }
		protected internal virtual void FocusContent() { if (Controls.Count > 0) Controls[0].Focus(); }
		/// <summary>Takes back content that must outlive the popup.</summary>
		protected internal virtual void ReleaseContent() { }

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			if (!IsHandleCreated) return;
			BeginInvoke(new Action(() =>
			{
				if (OwnerEdit.PopupForm != this || !Visible) return;
				var active = Form.ActiveForm;
				if (active != null && active != OwnerEdit.FindForm() && AllowMouseClick(active, Control.MousePosition)) return;
				OwnerEdit.ClosePopupCore(PopupCloseMode.Normal, AcceptOnOuterClick);
			}));
		}
		/// <summary>A container keeps what was done in it when the popup closes by a click outside; a list does not.</summary>
		protected virtual bool AcceptOnOuterClick => false;

		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (keyData == Keys.Escape) { OwnerEdit.CancelPopup(); return true; }
			if (keyData == Keys.Enter && !(ActiveControl is TextBoxBase)) { OwnerEdit.ClosePopup(); return true; }
			return base.ProcessDialogKey(keyData);
		}
	}

	/// <summary>List popup of combo boxes and look-up editors.</summary>
	public class PopupListBoxForm : PopupBaseForm
	{
		readonly ListBox list = new ListBox { Dock = DockStyle.Fill, IntegralHeight = false, BorderStyle = BorderStyle.None };
		IList values;

		public PopupListBoxForm(PopupBaseEdit ownerEdit) : base(ownerEdit)
		{
			Controls.Add(list);
			list.MouseClick += (s, e) => { if (list.IndexFromPoint(e.Location) >= 0) OwnerEdit.ClosePopup(); };
		}

		protected internal override void PrepareToShow()
		{
			int rows = 7;
			values = new ArrayList();
			int selected = -1;
			switch (OwnerEdit.Properties)
			{
				case RepositoryItemComboBox combo:
					rows = combo.DropDownRows;
					foreach (var item in combo.ItemList) { list.Items.Add(combo.GetItemText(item)); values.Add(combo.GetItemValue(item)); }
					selected = combo.FindItemIndex(OwnerEdit.EditValue);
					break;
				case RepositoryItemLookUpEdit lookUp:
					rows = lookUp.DropDownRows;
					var visible = lookUp.Columns.Where(c => c.Visible).ToList();
					foreach (var row in lookUp.GetRows())
					{
						// With more than one visible column, this stub joins the column values
						// with spaces into one list line without headers, whereas the DevExpress
						// look-up popup shows the columns side by side under their headers.
						list.Items.Add(visible.Count > 1
							? string.Join("   ", visible.Select(c => Convert.ToString(RepositoryItemLookUpEditBase.GetMemberValue(row, c.FieldName))))
							: lookUp.GetRowText(row));
						values.Add(lookUp.GetRowValue(row));
						if (Equals(lookUp.GetRowValue(row), OwnerEdit.EditValue)) selected = values.Count - 1;
					}
					break;
			}
			list.SelectedIndex = selected < list.Items.Count ? selected : -1;
			Size = new Size(OwnerEdit.Width, Math.Max(1, Math.Min(rows, Math.Max(1, list.Items.Count))) * list.ItemHeight + 4);
		}

		public override object ResultValue => list.SelectedIndex >= 0 ? values[list.SelectedIndex] : OwnerEdit.EditValue;
	}

	/// <summary>Month calendar popup of the date editor.</summary>
	public class PopupDateEditForm : PopupBaseForm
	{
		readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
		bool picked;

		public PopupDateEditForm(DateEdit ownerEdit) : base(ownerEdit)
		{
			Controls.Add(calendar);
			calendar.DateSelected += (s, e) => { picked = true; OwnerEdit.ClosePopup(); };
		}

		new DateEdit OwnerEdit => (DateEdit)base.OwnerEdit;

		protected internal override void PrepareToShow()
		{
			var p = OwnerEdit.Properties;
			if (p.MinValue > DateTime.MinValue && p.MinValue >= calendar.MinDate) calendar.MinDate = p.MinValue;
			if (p.MaxValue < DateTime.MaxValue && p.MaxValue <= calendar.MaxDate) calendar.MaxDate = p.MaxValue;
			if (OwnerEdit.EditValue is DateTime d && d >= calendar.MinDate && d <= calendar.MaxDate) calendar.SetDate(d);
			Size = new Size(calendar.Width + 2, calendar.Height + 2);
		}

		/// <summary>The picked day with the time of day the value had.</summary>
		public override object ResultValue
		{
			get
			{
				if (!picked) return OwnerEdit.EditValue;
				var time = OwnerEdit.EditValue is DateTime d ? d.TimeOfDay : TimeSpan.Zero;
				return calendar.SelectionStart.Date + time;
			}
		}
	}

	/// <summary>Checked list popup of the checked combo box.</summary>
	public class PopupCheckedListForm : PopupBaseForm
	{
		readonly CheckedListBox list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, IntegralHeight = false, BorderStyle = BorderStyle.None };

		public PopupCheckedListForm(CheckedComboBoxEdit ownerEdit) : base(ownerEdit) { Controls.Add(list); }

		new CheckedComboBoxEdit OwnerEdit => (CheckedComboBoxEdit)base.OwnerEdit;
		protected override bool AcceptOnOuterClick => true;

		protected internal override void PrepareToShow()
		{
			var p = OwnerEdit.Properties;
			p.SetCheckedFromValue(OwnerEdit.EditValue);
			foreach (var item in p.Items) list.Items.Add(item, item.CheckState);
			Size = new Size(OwnerEdit.Width, Math.Max(1, Math.Min(p.DropDownRows, p.Items.Count)) * list.ItemHeight + 6);
		}

		public override object ResultValue
		{
			get
			{
				var p = OwnerEdit.Properties;
				for (int i = 0; i < list.Items.Count; i++) p.Items[i].CheckState = list.GetItemCheckState(i);
				return p.GetEditValue();
			}
		}
	}

	/// <summary>Popup that shows the editor's popup container control.</summary>
	public class PopupContainerForm : PopupBaseForm
	{
		PopupContainerControl content;
		Control homeParent;

		public PopupContainerForm(PopupContainerEdit ownerEdit) : base(ownerEdit) { }
		public new PopupContainerEdit OwnerEdit => (PopupContainerEdit)base.OwnerEdit;
		protected override bool AcceptOnOuterClick => true;

		protected internal override void PrepareToShow()
		{
			content = OwnerEdit.Properties.PopupControl;
			if (content == null) return;
			homeParent = content.Parent;
			var size = content.Size;
			content.OwnerEdit = OwnerEdit;
			content.Dock = DockStyle.Fill;
			Controls.Add(content);
			content.Visible = true;
			Size = new Size(Math.Max(size.Width, MinimumSize.Width) + 2, Math.Max(size.Height, MinimumSize.Height) + 2);
		}

		public override object ResultValue => OwnerEdit.GetResultValue();

		protected internal override void ReleaseContent()
		{
			if (content == null) return;
			var size = ClientSize;
			Controls.Remove(content);
			content.Dock = DockStyle.None;
			content.Size = new Size(size.Width - 2, size.Height - 2);
			homeParent?.Controls.Add(content);
			content.Visible = false;
			content = null;
		}
	}
}

namespace DevExpress.XtraEditors.ViewInfo
{
	/// <summary>Layout data of an editor as its painter sees it.</summary>
	public class BaseEditViewInfo
	{
		public BaseEditViewInfo(RepositoryItem item) { Item = item; }
		public RepositoryItem Item { get; }
		public object EditValue { get; set; }
		public string DisplayText { get; set; }
		public Rectangle Bounds { get; set; }
		public AppearanceObject PaintAppearance => Item.Appearance;
	}
	public class TextEditViewInfo : BaseEditViewInfo { public TextEditViewInfo(RepositoryItem item) : base(item) { } }
	public class ButtonEditViewInfo : TextEditViewInfo { public ButtonEditViewInfo(RepositoryItem item) : base(item) { } }
	public class PopupBaseEditViewInfo : ButtonEditViewInfo { public PopupBaseEditViewInfo(RepositoryItem item) : base(item) { } }
	public class DateEditViewInfo : PopupBaseEditViewInfo { public DateEditViewInfo(RepositoryItem item) : base(item) { } }
	public class PopupContainerEditViewInfo : PopupBaseEditViewInfo { public PopupContainerEditViewInfo(RepositoryItem item) : base(item) { } }
	public class MemoEditViewInfo : TextEditViewInfo { public MemoEditViewInfo(RepositoryItem item) : base(item) { } }
}

namespace DevExpress.XtraEditors.Drawing
{
	using DevExpress.XtraEditors.ViewInfo;

	public class ControlGraphicsInfoArgs
	{
		public ControlGraphicsInfoArgs(BaseEditViewInfo viewInfo, GraphicsCache cache, Rectangle bounds) { ViewInfo = viewInfo; Cache = cache; Bounds = bounds; }
		public BaseEditViewInfo ViewInfo { get; }
		public GraphicsCache Cache { get; }
		public Rectangle Bounds { get; }
		public Graphics Graphics => Cache.Graphics;
	}

	/// <summary>Draws an editor's content: its display text.</summary>
	public class BaseEditPainter
	{
		protected virtual void DrawContent(ControlGraphicsInfoArgs info)
		{
			var vi = info.ViewInfo;
			info.Cache.DrawString(vi.DisplayText ?? "", vi.PaintAppearance.GetFont(), vi.PaintAppearance.GetForeColor(), info.Bounds, new StringFormat { LineAlignment = StringAlignment.Center });
		}
	}
	public class TextEditPainter : BaseEditPainter { }
	public class ButtonEditPainter : TextEditPainter { }
	public class MemoEditPainter : TextEditPainter { }
}

namespace DevExpress.Utils.Drawing
{
	[Flags] public enum ObjectState { Normal = 0, Hot = 1, Pressed = 2, Disabled = 4, Selected = 8 }

	public class ObjectInfoArgs
	{
		public ObjectState State { get; set; }
		public Rectangle Bounds { get; set; }
		public Graphics Graphics { get; set; }
	}

	public class CheckObjectInfoArgs : ObjectInfoArgs
	{
		public CheckObjectInfoArgs(AppearanceObject appearance) { Appearance = appearance ?? new AppearanceObject(); }
		public AppearanceObject Appearance { get; }
		public System.Windows.Forms.CheckState CheckState { get; set; }
		public XtraEditors.Controls.CheckStyles CheckStyle { get; set; }
		public Rectangle GlyphRect { get; set; }
	}

	/// <summary>Draws an object (here: a check box) into its bounds.</summary>
	public class ObjectPainter
	{
		public virtual void CalcObjectBounds(ObjectInfoArgs e) { }
		public virtual void DrawObject(ObjectInfoArgs e) { }
	}

	public class CheckObjectPainter : ObjectPainter
	{
		public override void CalcObjectBounds(ObjectInfoArgs e)
		{
			if (e is CheckObjectInfoArgs c) { int s = Math.Min(13, Math.Min(e.Bounds.Width, e.Bounds.Height)); c.GlyphRect = new Rectangle(e.Bounds.X + (e.Bounds.Width - s) / 2, e.Bounds.Y + (e.Bounds.Height - s) / 2, s, s); }
		}
		public override void DrawObject(ObjectInfoArgs e)
		{
			if (!(e is CheckObjectInfoArgs c) || e.Graphics == null || c.GlyphRect.Width <= 0) return;
			var state = c.CheckState == System.Windows.Forms.CheckState.Checked ? System.Windows.Forms.ButtonState.Checked : System.Windows.Forms.ButtonState.Normal;
			if ((e.State & ObjectState.Disabled) != 0) state |= System.Windows.Forms.ButtonState.Inactive;
			System.Windows.Forms.ControlPaint.DrawCheckBox(e.Graphics, c.GlyphRect, state);
		}
	}

	/// <summary>A graphics object with cached pens and brushes by colour.</summary>
	public class GraphicsCache : IDisposable
	{
		readonly System.Collections.Generic.Dictionary<Color, SolidBrush> brushes = new System.Collections.Generic.Dictionary<Color, SolidBrush>();
		public GraphicsCache(Graphics graphics) { Graphics = graphics; }
		public GraphicsCache(System.Windows.Forms.PaintEventArgs e) : this(e.Graphics) { }
		public Graphics Graphics { get; }
		public Brush GetSolidBrush(Color color)
		{
			if (!brushes.TryGetValue(color, out var b)) brushes[color] = b = new SolidBrush(color);
			return b;
		}
		public void FillRectangle(Color color, RectangleF rect) => Graphics.FillRectangle(GetSolidBrush(color), rect);
		public void FillRectangle(Color color, Rectangle rect) => Graphics.FillRectangle(GetSolidBrush(color), rect);
		public void FillRectangle(Brush brush, float x, float y, float width, float height) => Graphics.FillRectangle(brush, x, y, width, height);
		public void FillRectangle(Brush brush, Rectangle rect) => Graphics.FillRectangle(brush, rect);
		public void DrawRectangle(Pen pen, Rectangle rect) => Graphics.DrawRectangle(pen, rect);
		public void DrawRectangle(Rectangle rect, Color color, int thickness) { using (var p = new Pen(color, thickness)) Graphics.DrawRectangle(p, rect); }
		public void DrawString(string text, Font font, Color foreColor, RectangleF rect, StringFormat format) => Graphics.DrawString(text, font, GetSolidBrush(foreColor), rect, format);
		public void DrawString(string text, Font font, Brush brush, RectangleF rect, StringFormat format) => Graphics.DrawString(text, font, brush, rect, format);
		public void Dispose() { foreach (var b in brushes.Values) b.Dispose(); brushes.Clear(); }
	}
}
