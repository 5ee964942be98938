// Stand-in for DevExpress WinForms (not the vendor's code): the editor base (edit value, change events, repository item) and the text, button, popup and spin editors built on a standard TextBox.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	public enum ImageLocation { Default, TopCenter, TopLeft, TopRight, MiddleCenter, MiddleLeft, MiddleRight, BottomCenter, BottomLeft, BottomRight }
	public enum PopupAnimation { Default, System, None, Fade, Slide, Roll }
	public enum PopupFilterMode { Default, StartsWith, Contains }
	public enum RadioGroupItemsLayout { Default, Column, Flow }
	public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
	public enum DropDownArrowStyle { Default, Show, SplitButton, Hide }
	public enum SplitFixedPanel { None, Panel1, Panel2 }
	public enum SplitPanelVisibility { Both, Panel1, Panel2 }
	public enum SvgImageSizeMode { Clip, Stretch, Zoom, Squeeze, StretchHorizontal, StretchVertical }

	/// <summary>
	/// Base of the editors: a container holding a standard control, an edit value with its change events,
	/// and the settings (<see cref="Properties"/>) that a grid cell may share.
	/// </summary>
	public class BaseEdit : Control, ISupportLookAndFeel
	{
		readonly RepositoryItem properties;
		object editValue;
		ToolTipController toolTipController;
		readonly ToolTip toolTip = new ToolTip();
		string toolTipText;
		protected int UpdatingDisplay;

		public BaseEdit()
		{
			var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
			properties = info?.PropertiesType != null ? (RepositoryItem)Activator.CreateInstance(info.PropertiesType) : CreateRepositoryItem();
			properties.OwnerEdit = this;
			SetStyle(ControlStyles.Selectable, false);
		}

		protected override Size DefaultSize => new Size(100, 20);
		protected virtual RepositoryItem CreateRepositoryItem() => new RepositoryItem();
		public virtual string EditorTypeName => "BaseEdit";
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public RepositoryItem Properties => properties;
		/// <summary>The standard control that shows the value.</summary>
		protected internal Control InnerControl { get; private set; }

		/// <summary>
		/// The LookAndFeel object is exposed but never used for drawing in this stub, so skins have
		/// no effect. DevExpress paints the editor with the chosen skin.
		/// </summary>
		public UserLookAndFeel LookAndFeel => properties.LookAndFeel;
		public bool IgnoreChildren => true;
		/// <summary>
		/// MenuManager is only stored in this stub. DevExpress uses it to show the editor's context
		/// menu in the skinned style.
		/// </summary>
		public IDXMenuManager MenuManager { get; set; }
		public bool EnterMoveNextControl { get; set; }
		public bool IsModified { get; set; }
		public object OldEditValue { get; private set; }
		/// <summary>
		/// StyleController is only stored in this stub. DevExpress applies the controller's
		/// appearance and look-and-feel settings to the editor.
		/// </summary>
		public object StyleController { get; set; }
		public virtual bool ReadOnly { get => properties.ReadOnly; set => properties.ReadOnly = value; }

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event EventHandler Modified;

		public virtual object EditValue
		{
			get => editValue;
			set => ChangeEditValue(value, false, true);
		}

		/// <summary>Sets the value with its events; returns false when a handler cancelled it.</summary>
		protected internal bool ChangeEditValue(object value, bool userInput, bool refreshDisplay)
		{
			value = properties.ParseValue(value);
			if (Equals(editValue, value) || (editValue is DBNull && value == null))
			{
				if (refreshDisplay) UpdateDisplay();
				return true;
			}
			var e = new ChangingEventArgs(editValue, value);
			OnEditValueChanging(e);
			if (e.Cancel)
			{
				if (userInput) UpdateDisplay();
				return false;
			}
			OldEditValue = editValue;
			editValue = e.NewValue;
			if (refreshDisplay || !Equals(e.NewValue, value)) UpdateDisplay();
			if (userInput)
			{
				IsModified = true;
				Modified?.Invoke(this, EventArgs.Empty);
			}
			OnEditValueChanged();
			return true;
		}
		/// <summary>Sets the starting value without events.</summary>
		protected void SetEditValueSilent(object value) { editValue = value; }

		protected virtual void OnEditValueChanging(ChangingEventArgs e)
		{
			EditValueChanging?.Invoke(this, e);
			properties.RaiseEditValueChanging(e);
		}
		protected virtual void OnEditValueChanged()
		{
			EditValueChanged?.Invoke(this, EventArgs.Empty);
			properties.RaiseEditValueChanged(EventArgs.Empty);
		}

		/// <summary>The text shown for the current value.</summary>
		public virtual string DisplayText => properties.GetDisplayText(editValue);
		public override string Text
		{
			get => DisplayText;
			set => EditValue = value;
		}

		/// <summary>Shows the current value in the inner control.</summary>
		protected virtual void UpdateDisplay() { }

		/// <summary>Applies changed settings (read-only, items, buttons ...) to the inner control.</summary>
		protected internal virtual void OnPropertiesChanged()
		{
			if (InnerControl != null) properties.Appearance.ApplyTo(InnerControl);
			UpdateDisplay();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			OnPropertiesChanged();
		}

		/// <summary>Puts the standard control inside and passes its keyboard and mouse events on as this editor's.</summary>
		protected void SetInnerControl(Control control)
		{
			if (InnerControl != null)
			{
				Controls.Remove(InnerControl);
				InnerControl.Dispose();
			}
			InnerControl = control;
			control.Dock = DockStyle.Fill;
			Controls.Add(control);
			control.BringToFront();
			control.KeyDown += (s, e) => { OnKeyDown(e); properties.RaiseKeyDown(this, e); if (!e.Handled) HandleInnerKey(e); };
			control.KeyUp += (s, e) => OnKeyUp(e);
			control.KeyPress += (s, e) => { OnKeyPress(e); properties.RaiseKeyPress(this, e); };
			control.Click += (s, e) => { OnClick(e); properties.RaiseClick(this, e); };
			control.DoubleClick += (s, e) => { OnDoubleClick(e); properties.RaiseDoubleClick(this, e); };
			control.MouseDown += (s, e) => OnMouseDown(Translate(control, e));
			control.MouseUp += (s, e) => OnMouseUp(Translate(control, e));
			control.MouseMove += (s, e) => OnMouseMove(Translate(control, e));
			control.MouseEnter += (s, e) => OnMouseEnter(e);
			control.MouseLeave += (s, e) => OnMouseLeave(e);
			control.MouseWheel += (s, e) => OnMouseWheel(Translate(control, e));
			if (!string.IsNullOrEmpty(toolTipText)) toolTip.SetToolTip(control, toolTipText);
		}
		MouseEventArgs Translate(Control from, MouseEventArgs e) =>
			new MouseEventArgs(e.Button, e.Clicks, e.X + from.Left, e.Y + from.Top, e.Delta);

		/// <summary>Enter moves to the next control when <see cref="EnterMoveNextControl"/> is set.</summary>
		protected virtual void HandleInnerKey(KeyEventArgs e)
		{
			if (EnterMoveNextControl && e.KeyCode == Keys.Enter && e.Modifiers == Keys.None)
			{
				Parent?.SelectNextControl(this, true, true, true, true);
				e.Handled = e.SuppressKeyPress = true;
			}
		}

		public virtual bool IsNeededKey(KeyEventArgs e) => false;

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			if (InnerControl != null && InnerControl.CanFocus) InnerControl.Focus();
		}
		public new bool Focused => base.Focused || (InnerControl != null && InnerControl.ContainsFocus);

		protected override void OnEnter(EventArgs e) { base.OnEnter(e); properties.RaiseEnter(this); }
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			properties.RaiseLeave(this);
			UpdateDisplay();
		}
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);
			properties.RaiseValidating(this, e);
		}

		/// <summary>Raises validation of the value as leaving the editor would.</summary>
		public virtual bool DoValidate()
		{
			var e = new CancelEventArgs();
			OnValidating(e);
			if (!e.Cancel) OnValidated(EventArgs.Empty);
			return !e.Cancel;
		}
		public void Reset() => EditValue = null;
		public virtual void SelectAll() { }

		/// <summary>
		/// ErrorText and ErrorIcon are only stored in this stub. In DevExpress, setting ErrorText
		/// shows an error icon beside the editor, with the text as its hint.
		/// </summary>
		public string ErrorText { get; set; }
		public Image ErrorIcon { get; set; }
		public string ToolTip
		{
			get => toolTipText;
			set { toolTipText = value; toolTip.SetToolTip(this, value); if (InnerControl != null) toolTip.SetToolTip(InnerControl, value); }
		}
		/// <summary>
		/// In this stub the getter always gives null, and a SuperToolTip that is set becomes a
		/// plain tooltip of its ToString text. DevExpress keeps the assigned SuperToolTip and shows
		/// it as a rich hint.
		/// </summary>
		public SuperToolTip SuperTip { get => null; set => ToolTip = value?.ToString(); }
		public ToolTipController ToolTipController
		{
			get => toolTipController;
			set { toolTipController = value; value?.AddClientControl(this); if (InnerControl != null) value?.AddClientControl(InnerControl); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) toolTip.Dispose();
			base.Dispose(disposing);
		}
	}

	/// <summary>The TextBox inside a text editor.</summary>
	[ToolboxItem(false)]
	public class TextBoxMaskBox : TextBox
	{
		public TextBoxMaskBox(TextEdit ownerEdit) { OwnerEdit = ownerEdit; }
		public TextEdit OwnerEdit { get; }
	}

	/// <summary>Single-line text editor; the typed text becomes the edit value (parsed for numeric and date masks).</summary>
	public class TextEdit : BaseEdit
	{
		public TextEdit()
		{
			var box = CreateMaskBoxInstance();
			box.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			SetInnerControl(box);
			box.TextChanged += MaskBoxTextChanged;
		}

		protected virtual TextBoxMaskBox CreateMaskBoxInstance() => new TextBoxMaskBox(this);
		public TextBoxMaskBox MaskBox => (TextBoxMaskBox)InnerControl;
		public override string EditorTypeName => "TextEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTextEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemTextEdit Properties => (RepositoryItemTextEdit)base.Properties;

		void MaskBoxTextChanged(object sender, EventArgs e)
		{
			if (UpdatingDisplay == 0)
			{
				ChangeEditValue(Properties.ParseText(MaskBox.Text, EditValue), true, false);
			}
			OnTextChanged(EventArgs.Empty);
		}

		public override string Text
		{
			get => MaskBox.Text;
			set => EditValue = value;
		}

		protected override void UpdateDisplay()
		{
			string text = DisplayText;
			if (MaskBox.Text == text) return;
			UpdatingDisplay++;
			try { MaskBox.Text = text; }
			finally { UpdatingDisplay--; }
		}

		protected internal override void OnPropertiesChanged()
		{
			var p = Properties;
			MaskBox.ReadOnly = p.ReadOnly;
			// Here a MaxLength of zero or less caps the text at 32767 characters. In DevExpress, a
			// MaxLength of zero leaves the text length unlimited.
			MaskBox.MaxLength = p.MaxLength > 0 ? p.MaxLength : 32767;
			MaskBox.UseSystemPasswordChar = p.UseSystemPasswordChar;
			MaskBox.PasswordChar = p.PasswordChar;
			MaskBox.CharacterCasing = p.CharacterCasing;
			MaskBox.TextAlign = p.Appearance.TextOptions.HAlignment == HorzAlignment.Far ? HorizontalAlignment.Right
				: p.Appearance.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
			base.OnPropertiesChanged();
		}

		public int SelectionStart { get => MaskBox.SelectionStart; set => MaskBox.SelectionStart = value; }
		public int SelectionLength { get => MaskBox.SelectionLength; set => MaskBox.SelectionLength = value; }
		public string SelectedText { get => MaskBox.SelectedText; set => MaskBox.SelectedText = value; }
		public override void SelectAll() => MaskBox.SelectAll();
		public void Select(int start, int length) => MaskBox.Select(start, length);
		public void Paste() => MaskBox.Paste();
		public void Copy() => MaskBox.Copy();
		public void Cut() => MaskBox.Cut();
		public void Undo() => MaskBox.Undo();
	}

	/// <summary>Text editor with buttons at its side.</summary>
	public class ButtonEdit : TextEdit
	{
		readonly List<Control> buttonControls = new List<Control>();

		public override string EditorTypeName => "ButtonEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemButtonEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemButtonEdit Properties => (RepositoryItemButtonEdit)base.Properties;

		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;

		protected internal override void OnPropertiesChanged()
		{
			base.OnPropertiesChanged();
			var style = Properties.TextEditStyle;
			MaskBox.Visible = style != TextEditStyles.HideTextEditor;
			if (style == TextEditStyles.DisableTextEditor) MaskBox.ReadOnly = true;
			RebuildButtons();
		}

		void RebuildButtons()
		{
			SuspendLayout();
			foreach (var c in buttonControls) { Controls.Remove(c); c.Dispose(); }
			buttonControls.Clear();
			for (int i = Properties.Buttons.Count - 1; i >= 0; i--)
			{
				var b = Properties.Buttons[i];
				if (!b.Visible) continue;
				var c = CreateButtonControl(b);
				c.Dock = b.IsLeft ? DockStyle.Left : DockStyle.Right;
				c.Enabled = b.Enabled;
				buttonControls.Add(c);
				Controls.Add(c);
			}
			InnerControl.BringToFront();
			ResumeLayout();
		}

		/// <summary>The standard control that draws one editor button.</summary>
		protected virtual Control CreateButtonControl(EditorButton button)
		{
			bool arrow = button.Image == null && string.IsNullOrEmpty(button.Caption) && (button.Kind == ButtonPredefines.Combo || button.Kind == ButtonPredefines.DropDown || button.Kind == ButtonPredefines.Down);
			var c = new Button
			{
				Text = button.Image == null && !arrow ? button.GlyphText : "", Image = button.Image, TabStop = false,
				FlatStyle = FlatStyle.Flat, Width = button.Width > 0 ? button.Width : 18, Margin = Padding.Empty, Padding = Padding.Empty
			};
			if (arrow) c.Paint += (s, e) => DrawArrow(e.Graphics, c.ClientRectangle, c.Enabled);
			c.FlatAppearance.BorderSize = 1;
			c.Click += (s, e) => PerformClick(button);
			if (!string.IsNullOrEmpty(button.ToolTip)) new ToolTip().SetToolTip(c, button.ToolTip);
			return c;
		}

		/// <summary>A small down arrow in the middle of a button.</summary>
		internal static void DrawArrow(Graphics g, Rectangle r, bool enabled)
		{
			int cx = r.X + r.Width / 2, cy = r.Y + r.Height / 2;
			g.FillPolygon(enabled ? SystemBrushes.ControlText : SystemBrushes.GrayText, new[] { new Point(cx - 4, cy - 2), new Point(cx + 4, cy - 2), new Point(cx, cy + 2) });
		}

		/// <summary>Does what pressing the button does.</summary>
		public void PerformClick(EditorButton button)
		{
			if (button == null || !Enabled) return;
			var e = new ButtonPressedEventArgs(button);
			ButtonPressed?.Invoke(this, e);
			Properties.RaiseButtonPressed(e);
			ButtonClick?.Invoke(this, e);
			Properties.RaiseButtonClick(e);
			OnButtonPressed(button);
		}
		protected virtual void OnButtonPressed(EditorButton button) { }
	}

	/// <summary>Button editor that opens a popup window under itself.</summary>
	public class PopupBaseEdit : ButtonEdit
	{
		PopupBaseForm popupForm;

		public override string EditorTypeName => "PopupBaseEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPopupBase();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemPopupBase Properties => (RepositoryItemPopupBase)base.Properties;

		public event CancelEventHandler QueryPopUp;
		public event CancelEventHandler QueryCloseUp;
		public event EventHandler Popup;
		public event CloseUpEventHandler CloseUp;
		public event ClosedEventHandler Closed;

		public bool IsPopupOpen => popupForm != null && popupForm.Visible;
		public PopupBaseForm PopupForm => popupForm;

		public PopupBaseEdit()
		{
			MaskBox.Click += (s, e) =>
			{
				if (Properties.TextEditStyle == TextEditStyles.DisableTextEditor && Properties.ShowDropDown != ShowDropDown.Never) ShowPopup();
			};
		}

		/// <summary>The window shown as popup; null when there is nothing to show.</summary>
		protected virtual PopupBaseForm CreatePopupForm() => null;

		protected override void OnButtonPressed(EditorButton button)
		{
			switch (button.Kind)
			{
				case ButtonPredefines.Combo:
				case ButtonPredefines.DropDown:
				case ButtonPredefines.Down:
				case ButtonPredefines.Calendar:
					if (IsPopupOpen) ClosePopup(); else ShowPopup();
					break;
			}
		}

		protected override void HandleInnerKey(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Down && e.Alt) || e.KeyCode == Keys.F4)
			{
				ShowPopup();
				e.Handled = e.SuppressKeyPress = true;
				return;
			}
			base.HandleInnerKey(e);
		}

		public virtual void ShowPopup()
		{
			if (IsPopupOpen || !Enabled || !Visible || (Properties.ReadOnly && Properties.AllowDropDownWhenReadOnly != DefaultBoolean.True)) return;
			var ce = new CancelEventArgs();
			QueryPopUp?.Invoke(this, ce);
			Properties.RaiseQueryPopUp(ce);
			if (ce.Cancel) return;
			var form = CreatePopupForm();
			if (form == null) return;
			popupForm = form;
			form.PrepareToShow();
			var size = form.Size;
			if (Properties.PopupFormSize.Width > 0) size.Width = Properties.PopupFormSize.Width;
			if (Properties.PopupFormSize.Height > 0) size.Height = Properties.PopupFormSize.Height;
			size.Width = Math.Max(size.Width, Width);
			var location = PointToScreen(new Point(0, Height));
			var screen = Screen.FromControl(this).WorkingArea;
			if (location.Y + size.Height > screen.Bottom) location.Y = Math.Max(screen.Top, PointToScreen(Point.Empty).Y - size.Height);
			if (location.X + size.Width > screen.Right) location.X = Math.Max(screen.Left, screen.Right - size.Width);
			form.Bounds = new Rectangle(location, size);
			var owner = FindForm();
			if (owner != null) form.Show(owner); else form.Show();
			form.FocusContent();
			Popup?.Invoke(this, EventArgs.Empty);
			Properties.RaisePopup(EventArgs.Empty);
		}

		public void ClosePopup() => ClosePopup(PopupCloseMode.Normal);
		public void ClosePopup(PopupCloseMode mode) => ClosePopupCore(mode, mode != PopupCloseMode.Cancel);
		public void CancelPopup() => ClosePopupCore(PopupCloseMode.Cancel, false);

		internal void ClosePopupCore(PopupCloseMode mode, bool accept)
		{
			var form = popupForm;
			if (form == null) return;
			if (accept)
			{
				var q = new CancelEventArgs();
				QueryCloseUp?.Invoke(this, q);
				Properties.RaiseQueryCloseUp(q);
				if (q.Cancel) return;
			}
			popupForm = null;
			object value = accept ? form.ResultValue : EditValue;
			form.Hide();
			var e = new CloseUpEventArgs(value, accept, mode);
			CloseUp?.Invoke(this, e);
			Properties.RaiseCloseUp(e);
			if (e.AcceptValue) ChangeEditValue(e.Value, true, true);
			var closed = new ClosedEventArgs(mode);
			Closed?.Invoke(this, closed);
			Properties.RaiseClosed(closed);
			form.ReleaseContent();
			form.Dispose();
			if (!IsDisposed && InnerControl.CanFocus) InnerControl.Focus();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && popupForm != null) CancelPopup();
			base.Dispose(disposing);
		}
	}

	/// <summary>Editor whose value is stepped by its up/down buttons, the arrow keys and the mouse wheel.</summary>
	public class BaseSpinEdit : ButtonEdit
	{
		public override string EditorTypeName => "BaseSpinEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemBaseSpinEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemBaseSpinEdit Properties => (RepositoryItemBaseSpinEdit)base.Properties;

		protected override Control CreateButtonControl(EditorButton button)
		{
			if (button.Kind != ButtonPredefines.Combo && button.Kind != ButtonPredefines.SpinUp && button.Kind != ButtonPredefines.SpinDown)
				return base.CreateButtonControl(button);
			var panel = new Panel { Width = button.Width > 0 ? button.Width : 16 };
			var up = new Button { Text = "\u25B4", Dock = DockStyle.Top, FlatStyle = FlatStyle.Flat, TabStop = false, Padding = Padding.Empty, Font = new Font(Font.FontFamily, 6f) };
			var down = new Button { Text = "\u25BE", Dock = DockStyle.Fill, FlatStyle = FlatStyle.Flat, TabStop = false, Padding = Padding.Empty, Font = new Font(Font.FontFamily, 6f) };
			panel.Resize += (s, e) => up.Height = panel.Height / 2;
			up.Click += (s, e) => DoSpin(true);
			down.Click += (s, e) => DoSpin(false);
			panel.Controls.Add(down);
			panel.Controls.Add(up);
			return panel;
		}

		protected override void HandleInnerKey(KeyEventArgs e)
		{
			if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && e.Modifiers == Keys.None)
			{
				DoSpin(e.KeyCode == Keys.Up);
				e.Handled = e.SuppressKeyPress = true;
				return;
			}
			base.HandleInnerKey(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (Properties.AllowMouseWheelSpin && e.Delta != 0 && Focused) DoSpin(e.Delta > 0);
		}

		/// <summary>Steps the value up or down.</summary>
		public void DoSpin(bool up)
		{
			if (Properties.ReadOnly || !Enabled) return;
			SpinValue(up);
		}
		protected virtual void SpinValue(bool up) { }
	}
}
