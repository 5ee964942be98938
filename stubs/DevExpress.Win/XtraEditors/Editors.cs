// Stand-in for DevExpress WinForms (not the vendor's code): the concrete editors (combo, look-up, date, time, spin, memo, check, radio, picture, progress, colour, checked combo, popup container).
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
	/// <summary>Drop-down list of items; the edit value is the chosen item (or the typed text).</summary>
	public class ComboBoxEdit : PopupBaseEdit
	{
		int lastIndex = -1;
		public override string EditorTypeName => "ComboBoxEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemComboBox();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemComboBox Properties => (RepositoryItemComboBox)base.Properties;

		public event EventHandler SelectedIndexChanged;
		public event EventHandler SelectedValueChanged;

		public int SelectedIndex
		{
			get => Properties.FindItemIndex(EditValue);
			set => EditValue = value >= 0 && value < Properties.ItemList.Count ? Properties.GetItemValue(Properties.ItemList[value]) : null;
		}
		public object SelectedItem
		{
			get { int i = SelectedIndex; return i >= 0 ? Properties.ItemList[i] : this is ImageComboBoxEdit ? null : EditValue; }
			set => EditValue = Properties.GetItemValue(value);
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			int index = SelectedIndex;
			if (index == lastIndex) return;
			lastIndex = index;
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			SelectedValueChanged?.Invoke(this, EventArgs.Empty);
			Properties.RaiseSelectedIndexChanged();
		}

		protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);

		protected override void HandleInnerKey(KeyEventArgs e)
		{
			var items = Properties.ItemList;
			if (!IsPopupOpen && !Properties.ReadOnly && (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && e.Modifiers == Keys.None && items.Count > 0)
			{
				int i = SelectedIndex + (e.KeyCode == Keys.Down ? 1 : -1);
				if (i >= 0 && i < items.Count) ChangeEditValue(Properties.GetItemValue(items[i]), true, true);
				e.Handled = e.SuppressKeyPress = true;
				return;
			}
			base.HandleInnerKey(e);
		}
	}

	/// <summary>Combo box whose items carry a value, a description and an image.</summary>
	public class ImageComboBoxEdit : ComboBoxEdit
	{
		public override string EditorTypeName => "ImageComboBoxEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemImageComboBox();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemImageComboBox Properties => (RepositoryItemImageComboBox)base.Properties;
	}

	/// <summary>Picks a row of a data source; the edit value is the row's ValueMember.</summary>
	public class LookUpEdit : PopupBaseEdit
	{
		public override string EditorTypeName => "LookUpEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemLookUpEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemLookUpEdit Properties => (RepositoryItemLookUpEdit)base.Properties;
		protected override PopupBaseForm CreatePopupForm() => new PopupListBoxForm(this);
	}

	/// <summary>Date editor with a month calendar as popup.</summary>
	public class DateEdit : PopupBaseEdit
	{
		public override string EditorTypeName => "DateEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemDateEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemDateEdit Properties => (RepositoryItemDateEdit)base.Properties;
		public DateTime DateTime
		{
			get => EditValue is DateTime d ? d : DateTime.MinValue;
			set => EditValue = value;
		}
		protected override PopupBaseForm CreatePopupForm() => new PopupDateEditForm(this);
		public event EventHandler DateTimeChanged;
		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			DateTimeChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class TimeEdit : BaseSpinEdit
	{
		public TimeEdit() { SetEditValueSilent(DateTime.Today); }
		public override string EditorTypeName => "TimeEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTimeEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemTimeEdit Properties => (RepositoryItemTimeEdit)base.Properties;
		public DateTime Time
		{
			get => EditValue is DateTime d ? d : EditValue is TimeSpan t ? DateTime.Today + t : DateTime.MinValue;
			set => EditValue = value;
		}
		/// <summary>One minute, or one second when the mask shows seconds.</summary>
		protected override void SpinValue(bool up)
		{
			// Here the step depends only on the mask, never on the caret. DevExpress spins
			// whichever part of the time the caret is in.
			var step = (Properties.Mask.EditMask ?? "").Contains("s") || Properties.Mask.EditMask == "T" ? TimeSpan.FromSeconds(1) : TimeSpan.FromMinutes(1);
			ChangeEditValue(Time + (up ? step : -step), true, true);
		}
	}

	public class TimeSpanEdit : TimeEdit
	{
		public TimeSpanEdit() { SetEditValueSilent(TimeSpan.Zero); }
		public override string EditorTypeName => "TimeSpanEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemTimeSpanEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemTimeSpanEdit Properties => (RepositoryItemTimeSpanEdit)base.Properties;
		public TimeSpan TimeSpan
		{
			get => EditValue is TimeSpan t ? t : TimeSpan.Zero;
			set => EditValue = value;
		}
		/// <summary>
		/// Each spin always moves by one minute, whatever the mask or the caret position.
		/// DevExpress spins the part of the value under the caret.
		/// </summary>
		protected override void SpinValue(bool up) => ChangeEditValue(TimeSpan + TimeSpan.FromMinutes(up ? 1 : -1), true, true);
	}

	/// <summary>Numeric editor stepped by Increment within MinValue..MaxValue.</summary>
	public class SpinEdit : BaseSpinEdit
	{
		public SpinEdit() { SetEditValueSilent(0m); }
		public override string EditorTypeName => "SpinEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemSpinEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemSpinEdit Properties => (RepositoryItemSpinEdit)base.Properties;
		public decimal Value
		{
			get
			{
				try { return EditValue == null || EditValue is DBNull ? 0m : Convert.ToDecimal(EditValue, CultureInfo.CurrentCulture); }
				catch (FormatException) { return 0m; }
			}
			set => EditValue = Properties.Limit(value);
		}
		protected override void SpinValue(bool up) => ChangeEditValue(Properties.Limit(Value + (up ? Properties.Increment : -Properties.Increment)), true, true);
		public event EventHandler ValueChanged;
		protected override void OnEditValueChanged() { base.OnEditValueChanged(); ValueChanged?.Invoke(this, EventArgs.Empty); }
	}

	/// <summary>Multi-line text editor.</summary>
	public class MemoEdit : TextEdit
	{
		public MemoEdit()
		{
			MaskBox.Multiline = true;
			MaskBox.AcceptsReturn = true;
			MaskBox.ScrollBars = ScrollBars.Vertical;
		}
		protected override Size DefaultSize => new Size(100, 96);
		public override string EditorTypeName => "MemoEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMemoEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemMemoEdit Properties => (RepositoryItemMemoEdit)base.Properties;
		public string[] Lines { get => MaskBox.Lines; set => MaskBox.Lines = value; }
		protected internal override void OnPropertiesChanged()
		{
			MaskBox.ScrollBars = Properties.ScrollBars;
			MaskBox.WordWrap = Properties.WordWrap;
			MaskBox.AcceptsReturn = Properties.AcceptsReturn;
			MaskBox.AcceptsTab = Properties.AcceptsTab;
			base.OnPropertiesChanged();
			// Under Mono the docked box keeps the one-line height it had before it became multi-line.
			MaskBox.Size = ClientSize;
		}
	}

	/// <summary>Check box (or radio button) editor; the edit value is ValueChecked/ValueUnchecked.</summary>
	public class CheckEdit : BaseEdit
	{
		public CheckEdit()
		{
			SetEditValueSilent(false);
			CreateBox();
		}
		protected override Size DefaultSize => new Size(75, 19);
		public override string EditorTypeName => "CheckEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemCheckEdit Properties => (RepositoryItemCheckEdit)base.Properties;

		public event EventHandler CheckedChanged;
		public event EventHandler CheckStateChanged;

		void CreateBox()
		{
			ButtonBase box = Properties.IsRadioButton ? new RadioButton { AutoCheck = false } : (ButtonBase)new CheckBox { AutoCheck = false };
			box.Click += (s, e) => Toggle();
			SetInnerControl(box);
			UpdateDisplay();
		}

		void Toggle()
		{
			if (Properties.ReadOnly || !Enabled) return;
			if (Properties.IsRadioButton) { if (!Checked) ChangeEditValue(Properties.GetValue(CheckState.Checked), true, true); return; }
			var next = CheckState == CheckState.Checked ? CheckState.Unchecked
				: CheckState == CheckState.Unchecked && Properties.AllowGrayed ? CheckState.Indeterminate : CheckState == CheckState.Indeterminate ? CheckState.Unchecked : CheckState.Checked;
			if (CheckState == CheckState.Unchecked && !Properties.AllowGrayed) next = CheckState.Checked;
			ChangeEditValue(Properties.GetValue(next), true, true);
		}

		public bool Checked
		{
			get => CheckState == CheckState.Checked;
			set => CheckState = value ? CheckState.Checked : CheckState.Unchecked;
		}
		public CheckState CheckState
		{
			get => Properties.GetCheckState(EditValue);
			set => EditValue = Properties.GetValue(value);
		}
		public override string Text { get => Properties.Caption; set => Properties.Caption = value; }

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			if (Checked && Properties.RadioGroupIndex >= 0 && Parent != null)
				foreach (var other in Parent.Controls.OfType<CheckEdit>())
					if (other != this && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex && other.Checked) other.Checked = false;
			CheckedChanged?.Invoke(this, EventArgs.Empty);
			CheckStateChanged?.Invoke(this, EventArgs.Empty);
			Properties.RaiseCheckedChanged();
		}

		protected override void UpdateDisplay()
		{
			switch (InnerControl)
			{
				case CheckBox c: c.ThreeState = Properties.AllowGrayed; c.CheckState = CheckState; c.Text = Properties.Caption; break;
				case RadioButton r: r.Checked = Checked; r.Text = Properties.Caption; break;
			}
		}

		protected internal override void OnPropertiesChanged()
		{
			if (Properties.IsRadioButton != InnerControl is RadioButton) CreateBox();
			if (InnerControl is ButtonBase b)
				b.TextAlign = Properties.Appearance.TextOptions.ToContentAlignment(ContentAlignment.MiddleLeft);
			base.OnPropertiesChanged();
		}
	}

	/// <summary>A set of radio buttons; the edit value is the chosen item's value.</summary>
	public class RadioGroup : BaseEdit
	{
		int lastIndex = -1;
		public RadioGroup() { SetInnerControl(new Panel()); }
		public override string EditorTypeName => "RadioGroup";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemRadioGroup();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemRadioGroup Properties => (RepositoryItemRadioGroup)base.Properties;
		public event EventHandler SelectedIndexChanged;

		public int SelectedIndex
		{
			get => Properties.Items.GetItemIndexByValue(EditValue);
			set => EditValue = value >= 0 && value < Properties.Items.Count ? Properties.Items[value].Value : null;
		}

		protected override void OnEditValueChanged()
		{
			base.OnEditValueChanged();
			if (SelectedIndex == lastIndex) return;
			lastIndex = SelectedIndex;
			SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
			Properties.RaiseSelectedIndexChanged();
		}

		protected internal override void OnPropertiesChanged()
		{
			var panel = InnerControl;
			panel.SuspendLayout();
			foreach (Control c in panel.Controls.Cast<Control>().ToArray()) c.Dispose();
			int count = Properties.Items.Count;
			if (count > 0)
			{
				int rowHeight = Math.Max(Font.Height + 6, 20);
				int columns = Properties.Columns > 0 ? Properties.Columns : (Height < rowHeight * 2 ? count : 1);
				int rows = (count + columns - 1) / columns;
				int w = Math.Max(1, panel.ClientSize.Width / columns), h = Math.Max(rowHeight, panel.ClientSize.Height / Math.Max(1, rows));
				for (int i = 0; i < count; i++)
				{
					var item = Properties.Items[i];
					int index = i;
					var rb = new RadioButton { Text = item.Description, Enabled = item.Enabled, AutoCheck = false, Bounds = new Rectangle(i % columns * w + 2, i / columns * h, w - 4, h) };
					rb.Click += (s, e) => { if (!Properties.ReadOnly) { var v = Properties.Items[index].Value; ChangeEditValue(v, true, true); } };
					panel.Controls.Add(rb);
				}
			}
			panel.ResumeLayout();
			base.OnPropertiesChanged();
		}
		protected override void OnResize(EventArgs e) { base.OnResize(e); if (IsHandleCreated) OnPropertiesChanged(); }

		protected override void UpdateDisplay()
		{
			int index = SelectedIndex, i = 0;
			foreach (RadioButton rb in InnerControl.Controls) rb.Checked = i++ == index;
		}
	}

	/// <summary>Shows an image (the edit value: an image or its bytes).</summary>
	public class PictureEdit : BaseEdit
	{
		public PictureEdit() { SetInnerControl(new PictureBox { SizeMode = PictureBoxSizeMode.Zoom }); }
		public override string EditorTypeName => "PictureEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPictureEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)base.Properties;
		public Utils.Svg.SvgImage SvgImage { get; set; }
		public Size SvgImageSize { get; set; }
		public Image Image
		{
			get
			{
				if (EditValue is Image img) return img;
				if (EditValue is byte[] bytes && bytes.Length > 0)
				{
					try { return Image.FromStream(new MemoryStream(bytes)); } catch (ArgumentException) { }
				}
				return null;
			}
			set => EditValue = value;
		}
		protected override void UpdateDisplay() => ((PictureBox)InnerControl).Image = Image;
		protected internal override void OnPropertiesChanged()
		{
			var box = (PictureBox)InnerControl;
			switch (Properties.SizeMode)
			{
				case PictureSizeMode.Clip: box.SizeMode = PictureBoxSizeMode.Normal; break;
				case PictureSizeMode.Stretch: box.SizeMode = PictureBoxSizeMode.StretchImage; break;
				// StretchHorizontal, StretchVertical, Squeeze and Zoom all fall through to zoom
				// here. In DevExpress, the first two stretch along one axis only, and Squeeze
				// shrinks only images larger than the editor.
				default: box.SizeMode = PictureBoxSizeMode.Zoom; break;
			}
			base.OnPropertiesChanged();
		}
	}

	/// <summary>Progress bar; the edit value is the position.</summary>
	public class ProgressBarControl : BaseEdit
	{
		public ProgressBarControl() { SetEditValueSilent(0); SetInnerControl(new ProgressBar()); }
		protected override Size DefaultSize => new Size(100, 18);
		public override string EditorTypeName => "ProgressBarControl";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemProgressBar();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemProgressBar Properties => (RepositoryItemProgressBar)base.Properties;
		public int Position
		{
			get { try { return Convert.ToInt32(EditValue ?? 0, CultureInfo.CurrentCulture); } catch (FormatException) { return 0; } }
			set => EditValue = Math.Max(Properties.Minimum, Math.Min(Properties.Maximum, value));
		}
		public void Increment(int value) => Position += value;
		protected override void UpdateDisplay()
		{
			var bar = (ProgressBar)InnerControl;
			bar.Minimum = Math.Min(Properties.Minimum, Properties.Maximum);
			bar.Maximum = Properties.Maximum;
			bar.Value = Math.Max(bar.Minimum, Math.Min(bar.Maximum, Position));
		}
	}

	/// <summary>Progress bar that runs without a position.</summary>
	public class MarqueeProgressBarControl : BaseEdit
	{
		public MarqueeProgressBarControl() { SetInnerControl(new ProgressBar { Style = ProgressBarStyle.Marquee }); }
		protected override Size DefaultSize => new Size(100, 18);
		public override string EditorTypeName => "MarqueeProgressBarControl";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemMarqueeProgressBar();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemMarqueeProgressBar Properties => (RepositoryItemMarqueeProgressBar)base.Properties;
		protected internal override void OnPropertiesChanged()
		{
			var bar = (ProgressBar)InnerControl;
			bar.Style = Properties.Stopped ? ProgressBarStyle.Continuous : ProgressBarStyle.Marquee;
			bar.MarqueeAnimationSpeed = Properties.MarqueeAnimationSpeed;
			base.OnPropertiesChanged();
		}
	}

	/// <summary>Colour editor; the button opens the colour dialog.</summary>
	public class ColorEdit : PopupBaseEdit
	{
		public ColorEdit() { SetEditValueSilent(Color.Empty); }
		public override string EditorTypeName => "ColorEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemColorEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemColorEdit Properties => (RepositoryItemColorEdit)base.Properties;
		public Color Color
		{
			get => EditValue is Color c ? c : EditValue is int i ? Color.FromArgb(i) : Color.Empty;
			set => EditValue = Properties.StoreColorAsInteger ? (object)value.ToArgb() : value;
		}
		public override void ShowPopup()
		{
			if (Properties.ReadOnly || !Enabled) return;
			// This opens the standard Windows colour dialog, unlike DevExpress, whose ColorEdit
			// drops down its own colour palette popup.
			using (var d = new ColorDialog { Color = Color, FullOpen = true })
				if (d.ShowDialog(FindForm()) == DialogResult.OK)
					ChangeEditValue(Properties.StoreColorAsInteger ? (object)d.Color.ToArgb() : d.Color, true, true);
		}
		public event EventHandler ColorChanged;
		protected override void OnEditValueChanged() { base.OnEditValueChanged(); ColorChanged?.Invoke(this, EventArgs.Empty); }
		protected override void UpdateDisplay()
		{
			base.UpdateDisplay();
			var c = Color;
			MaskBox.BackColor = c.IsEmpty || c.A == 0 ? SystemColors.Window : Color.FromArgb(255, c);
			MaskBox.ForeColor = c.GetBrightness() < 0.5f && !c.IsEmpty ? Color.White : SystemColors.WindowText;
		}
	}

	/// <summary>Drop-down list with check boxes; the edit value lists the checked values.</summary>
	public class CheckedComboBoxEdit : PopupBaseEdit
	{
		public CheckedComboBoxEdit() { Properties.TextEditStyle = TextEditStyles.DisableTextEditor; }
		public override string EditorTypeName => "CheckedComboBoxEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemCheckedComboBoxEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemCheckedComboBoxEdit Properties => (RepositoryItemCheckedComboBoxEdit)base.Properties;
		public void SetEditValue(object value) => EditValue = value;
		protected override PopupBaseForm CreatePopupForm() => new PopupCheckedListForm(this);
	}

	/// <summary>Editor whose popup is a panel the form designs (<see cref="RepositoryItemPopupContainerEdit.PopupControl"/>).</summary>
	public class PopupContainerEdit : PopupBaseEdit
	{
		public override string EditorTypeName => "PopupContainerEdit";
		protected override RepositoryItem CreateRepositoryItem() => new RepositoryItemPopupContainerEdit();
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public new RepositoryItemPopupContainerEdit Properties => (RepositoryItemPopupContainerEdit)base.Properties;
		public event QueryResultValueEventHandler QueryResultValue;
		public event QueryDisplayTextEventHandler QueryDisplayText;

		protected override PopupBaseForm CreatePopupForm() => Properties.PopupControl != null ? new PopupContainerForm(this) : null;

		internal object GetResultValue()
		{
			var e = new QueryResultValueEventArgs(EditValue);
			QueryResultValue?.Invoke(this, e);
			Properties.RaiseQueryResultValue(e);
			return e.Value;
		}
		public override string DisplayText
		{
			get
			{
				string text = base.DisplayText;
				if (QueryDisplayText == null) return text;
				var e = new QueryDisplayTextEventArgs(EditValue, text);
				QueryDisplayText(this, e);
				return e.DisplayText;
			}
		}
	}

	/// <summary>The panel shown by a popup container editor; hidden while it is not shown as a popup.</summary>
	public class PopupContainerControl : PanelControl
	{
		public PopupContainerEdit OwnerEdit { get; internal set; }
		internal RepositoryItemPopupContainerEdit AssignedProperties { get; set; }
		public RepositoryItemPopupContainerEdit PopupContainerProperties => OwnerEdit?.Properties ?? AssignedProperties;
		public bool CloseOnOuterMouseClick { get; set; }
		protected override void OnParentChanged(EventArgs e)
		{
			base.OnParentChanged(e);
			if (!(Parent is PopupBaseForm)) Visible = false;
		}
	}
}
