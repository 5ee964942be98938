// Stand-in for DevExpress WinForms (not the vendor's code): repository items (the settings of an editor, shared by stand-alone editors and grid cells), editor registration and masks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// Repository items hold an editor's settings and events. Each item turns a value into display
	/// text through FormatEditValue, then FormatValue, then CustomDisplayText, and turns typed text
	/// back into an edit value according to its mask kind. A settings change reaches the owning
	/// editor and the PropertiesChanged event through OnPropertiesChanged, except while BeginUpdate
	/// holds the lock count above zero. Assign copies settings and event handlers inside such an
	/// update, so one notice follows when it finishes. CreateEditor looks up the item's
	/// EditorTypeName in the editor registry, falls back to the subclass's default editor, and then
	/// assigns the settings to it. MaskSettings keeps named values in a dictionary and mirrors
	/// "mask" and "MaskManagerType" into the owning MaskProperties.
	/// </summary>
	public enum ExportMode { Default, Value, DisplayText }
	public enum EditValueTypeCollection { CSV, List }

	/// <summary>The settings of one kind of editor; an editor owns one, a grid column may share one.</summary>
	public class RepositoryItem : Component, ISupportInitialize
	{
		bool readOnly;
		int lockCount;
		public BaseEdit OwnerEdit { get; internal set; }

		public RepositoryItem() { }

		public virtual string EditorTypeName => "";
		public string Name { get; set; }
		public object Tag { get; set; }
		public bool ReadOnly { get => readOnly; set { readOnly = value; OnPropertiesChanged(); } }
		public bool AutoHeight { get; set; } = true;
		public bool AllowFocused { get; set; } = true;
		public string NullText { get; set; } = "";
		public ExportMode ExportMode { get; set; }
		public BorderStyles BorderStyle { get; set; }
		public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public FormatInfo DisplayFormat { get; } = new FormatInfo();
		public FormatInfo EditFormat { get; } = new FormatInfo();
		public EditValueChangedFiringMode EditValueChangedFiringMode { get; set; }
		public bool IsLockUpdate => lockCount > 0;

		public event EventHandler EditValueChanged;
		public event ChangingEventHandler EditValueChanging;
		public event CustomDisplayTextEventHandler CustomDisplayText;
		public event ConvertEditValueEventHandler ParseEditValue;
		public event ConvertEditValueEventHandler FormatEditValue;
		public event EventHandler Click;
		public event EventHandler DoubleClick;
		public event KeyEventHandler KeyDown;
		public event KeyPressEventHandler KeyPress;
		public event EventHandler Leave;
		public event EventHandler Enter;
		public event CancelEventHandler Validating;

		/// <summary>Sender of the item's events: the editor that owns it, else the item.</summary>
		protected object EventSender => OwnerEdit ?? (object)this;
		protected internal virtual void RaiseEditValueChanged(EventArgs e) => EditValueChanged?.Invoke(EventSender, e);
		protected internal virtual void RaiseEditValueChanging(ChangingEventArgs e) => EditValueChanging?.Invoke(EventSender, e);
		protected internal virtual void RaiseParseEditValue(ConvertEditValueEventArgs e) => ParseEditValue?.Invoke(EventSender, e);
		internal void RaiseClick(object sender, EventArgs e) => Click?.Invoke(sender, e);
		internal void RaiseDoubleClick(object sender, EventArgs e) => DoubleClick?.Invoke(sender, e);
		internal void RaiseKeyDown(object sender, KeyEventArgs e) => KeyDown?.Invoke(sender, e);
		internal void RaiseKeyPress(object sender, KeyPressEventArgs e) => KeyPress?.Invoke(sender, e);
		internal void RaiseEnter(object sender) => Enter?.Invoke(sender, EventArgs.Empty);
		internal void RaiseLeave(object sender) => Leave?.Invoke(sender, EventArgs.Empty);
		internal void RaiseValidating(object sender, CancelEventArgs e) => Validating?.Invoke(sender, e);

		/// <summary>A value given to the editor turned into its edit value (ParseEditValue may convert it).</summary>
		internal object ParseValue(object value)
		{
			var e = new ConvertEditValueEventArgs(value);
			RaiseParseEditValue(e);
			return e.Value;
		}

		/// <summary>The text an editor or a grid cell shows for a value.</summary>
		public virtual string GetDisplayText(object editValue) => GetDisplayText(DisplayFormat, editValue);
		public virtual string GetDisplayText(FormatInfo format, object editValue)
		{
			object value = editValue;
			if (FormatEditValue != null)
			{
				var c = new ConvertEditValueEventArgs(value);
				FormatEditValue(this, c);
				value = c.Value;
			}
			string text = FormatValue(format, value);
			if (CustomDisplayText != null)
			{
				var e = new CustomDisplayTextEventArgs(editValue, text);
				CustomDisplayText(EventSender, e);
				text = e.DisplayText;
			}
			return text;
		}
		protected virtual string FormatValue(FormatInfo format, object value)
		{
			if (value == null || value is DBNull) return "";
			if (format != null && !string.IsNullOrEmpty(format.FormatString)) return format.GetDisplayText(value);
			return Convert.ToString(value, CultureInfo.CurrentCulture);
		}

		/// <summary>A new editor that uses a copy of these settings.</summary>
		public virtual BaseEdit CreateEditor()
		{
			var info = EditorRegistrationInfo.Default.Editors[EditorTypeName];
			var edit = info != null ? (BaseEdit)Activator.CreateInstance(info.EditorType) : CreateDefaultEditor();
			edit.Properties.Assign(this);
			return edit;
		}
		protected virtual BaseEdit CreateDefaultEditor() => new TextEdit();

		public virtual BaseEditViewInfo CreateViewInfo() => new BaseEditViewInfo(this);

		/// <summary>Copies the settings of another item of the same kind.</summary>
		public virtual void Assign(RepositoryItem item)
		{
			if (item == null) return;
			BeginUpdate();
			try
			{
				readOnly = item.readOnly; AutoHeight = item.AutoHeight; NullText = item.NullText; Tag = item.Tag;
				Appearance.Assign(item.Appearance);
				DisplayFormat.FormatType = item.DisplayFormat.FormatType; DisplayFormat.FormatString = item.DisplayFormat.FormatString;
				EditFormat.FormatType = item.EditFormat.FormatType; EditFormat.FormatString = item.EditFormat.FormatString;
				EditValueChanged = item.EditValueChanged; EditValueChanging = item.EditValueChanging;
				CustomDisplayText = item.CustomDisplayText; ParseEditValue = item.ParseEditValue; FormatEditValue = item.FormatEditValue;
				Click = item.Click; DoubleClick = item.DoubleClick; KeyDown = item.KeyDown; KeyPress = item.KeyPress;
				Enter = item.Enter; Leave = item.Leave; Validating = item.Validating;
			}
			finally { EndUpdate(); }
		}

		public void BeginUpdate() => lockCount++;
		public void EndUpdate() { if (--lockCount <= 0) { lockCount = 0; OnPropertiesChanged(); } }
		public virtual void BeginInit() => BeginUpdate();
		public virtual void EndInit() => EndUpdate();

		/// <summary>Raised when settings or items change; editors made from this item (in bars) take them over.</summary>
		internal event EventHandler PropertiesChanged;

		/// <summary>Tells the owning editor to show the changed settings.</summary>
		protected internal void OnPropertiesChanged()
		{
			if (lockCount != 0) return;
			OwnerEdit?.OnPropertiesChanged();
			PropertiesChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public class RepositoryItemCollection : List<RepositoryItem>
	{
		public void AddRange(RepositoryItem[] items) => base.AddRange(items);
		public RepositoryItem this[string name] => Find(i => i.Name == name);
	}

	public class RepositoryItemTextEdit : RepositoryItem
	{
		int maxLength;
		bool useSystemPasswordChar;
		char passwordChar;
		public RepositoryItemTextEdit() { Mask = new MaskProperties(this); MaskSettings = new MaskSettings(Mask); }
		public override string EditorTypeName => "TextEdit";
		public MaskProperties Mask { get; }
		public MaskSettings MaskSettings { get; }
		public int MaxLength { get => maxLength; set { maxLength = value; OnPropertiesChanged(); } }
		public bool UseSystemPasswordChar { get => useSystemPasswordChar; set { useSystemPasswordChar = value; OnPropertiesChanged(); } }
		public char PasswordChar { get => passwordChar; set { passwordChar = value; OnPropertiesChanged(); } }
		public CharacterCasing CharacterCasing { get; set; }
		public DefaultBoolean AllowNullInput { get; set; }
		internal bool NullAllowed => AllowNullInput != DefaultBoolean.False;
		public string XlsxFormatString { get; set; }
		public string EditMask { get => Mask.EditMask; set => Mask.EditMask = value; }
		public ContextImageOptions ContextImageOptions { get; } = new ContextImageOptions();
		public bool BeepOnError { get; set; }
		public bool HideSelection { get; set; } = true;
		protected override BaseEdit CreateDefaultEditor() => new TextEdit();

		protected override string FormatValue(FormatInfo format, object value)
		{
			if ((format == null || string.IsNullOrEmpty(format.FormatString)) && Mask.UseMaskAsDisplayFormat && value is IFormattable f
				&& (Mask.MaskType == MaskType.Numeric || Mask.MaskType == MaskType.DateTime) && !string.IsNullOrEmpty(Mask.EditMask))
			{
				try { return f.ToString(Mask.EditMask, CultureInfo.CurrentCulture); } catch (FormatException) { }
			}
			return base.FormatValue(format, value);
		}

		/// <summary>The edit value for the text the user typed, by the kind of mask.</summary>
		internal virtual object ParseText(string text, object oldValue)
		{
			if (string.IsNullOrEmpty(text) && NullAllowed && !(oldValue is string)) return null;
			switch (Mask.MaskType)
			{
				case MaskType.Numeric:
					if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out var d)) return d;
					return string.IsNullOrEmpty(text) ? null : oldValue;
				case MaskType.DateTime:
				case MaskType.DateTimeAdvancingCaret:
					if (DateTime.TryParseExact(text, Mask.EditMask ?? "", CultureInfo.CurrentCulture, DateTimeStyles.None, out var t)
						|| DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out t)) return t;
					return string.IsNullOrEmpty(text) ? null : oldValue;
				default:
					return text;
			}
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemTextEdit t)
			{
				maxLength = t.maxLength; useSystemPasswordChar = t.useSystemPasswordChar; passwordChar = t.passwordChar;
				CharacterCasing = t.CharacterCasing; AllowNullInput = t.AllowNullInput; Mask.Assign(t.Mask);
			}
		}
	}

	public class ContextImageOptions
	{
		public Image Image { get; set; }
		public Utils.Svg.SvgImage SvgImage { get; set; }
	}

	public class RepositoryItemButtonEdit : RepositoryItemTextEdit
	{
		TextEditStyles textEditStyle;
		public RepositoryItemButtonEdit() { Buttons.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "ButtonEdit";
		public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
		public TextEditStyles TextEditStyle { get => textEditStyle; set { textEditStyle = value; OnPropertiesChanged(); } }
		public event ButtonPressedEventHandler ButtonClick;
		public event ButtonPressedEventHandler ButtonPressed;
		protected override BaseEdit CreateDefaultEditor() => new ButtonEdit();

		protected internal virtual void RaiseButtonPressed(ButtonPressedEventArgs e) => ButtonPressed?.Invoke(EventSender, e);
		protected internal virtual void RaiseButtonClick(ButtonPressedEventArgs e) => ButtonClick?.Invoke(EventSender, e);
		public void SetButtonVisible(int index, bool visible) { if (index >= 0 && index < Buttons.Count) { Buttons[index].Visible = visible; OnPropertiesChanged(); } }

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemButtonEdit b)
			{
				textEditStyle = b.textEditStyle;
				Buttons.BeginUpdate(); Buttons.Clear(); foreach (var x in b.Buttons) Buttons.Add(x); Buttons.EndUpdate();
				ButtonClick = b.ButtonClick; ButtonPressed = b.ButtonPressed;
			}
		}
	}

	public class RepositoryItemPopupBase : RepositoryItemButtonEdit
	{
		public ShowDropDown ShowDropDown { get; set; }
		public Size PopupFormSize { get; set; }
		public bool CloseOnOuterMouseClick { get; set; } = true;
		public bool CloseOnLostFocus { get; set; } = true;
		public DefaultBoolean AllowDropDownWhenReadOnly { get; set; }
		public bool ImmediatePopup { get; set; }
		public PopupAnimation PopupAnimation { get; set; }
		public event CancelEventHandler QueryPopUp;
		public event CancelEventHandler QueryCloseUp;
		public event EventHandler Popup;
		public event CloseUpEventHandler CloseUp;
		public event ClosedEventHandler Closed;
		protected internal virtual void RaiseQueryPopUp(CancelEventArgs e) => QueryPopUp?.Invoke(EventSender, e);
		protected internal virtual void RaiseQueryCloseUp(CancelEventArgs e) => QueryCloseUp?.Invoke(EventSender, e);
		protected internal virtual void RaisePopup(EventArgs e) => Popup?.Invoke(EventSender, e);
		protected internal virtual void RaiseCloseUp(CloseUpEventArgs e) => CloseUp?.Invoke(EventSender, e);
		protected internal virtual void RaiseClosed(ClosedEventArgs e) => Closed?.Invoke(EventSender, e);
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemPopupBase p) { QueryPopUp = p.QueryPopUp; QueryCloseUp = p.QueryCloseUp; Popup = p.Popup; CloseUp = p.CloseUp; Closed = p.Closed; PopupFormSize = p.PopupFormSize; }
		}
	}

	public class RepositoryItemComboBox : RepositoryItemPopupBase
	{
		public RepositoryItemComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		/// <summary>The items, whatever the kind of combo box.</summary>
		internal virtual IList ItemList => Items;
		public override string EditorTypeName => "ComboBoxEdit";
		public ComboBoxItemCollection Items { get; } = new ComboBoxItemCollection();
		public int DropDownRows { get; set; } = 7;
		public bool Sorted { get; set; }
		public event EventHandler SelectedIndexChanged;
		public event EventHandler SelectedValueChanged;
		internal void RaiseSelectedIndexChanged() { SelectedIndexChanged?.Invoke(EventSender, EventArgs.Empty); SelectedValueChanged?.Invoke(EventSender, EventArgs.Empty); }
		protected override BaseEdit CreateDefaultEditor() => new ComboBoxEdit();

		/// <summary>The edit value an item stands for.</summary>
		internal virtual object GetItemValue(object item) => item;
		internal virtual int FindItemIndex(object value)
		{
			var items = ItemList;
			for (int i = 0; i < items.Count; i++) if (Equals(GetItemValue(items[i]), value)) return i;
			return -1;
		}
		internal virtual string GetItemText(object item) => item?.ToString() ?? "";
		/// <summary>The value of the item whose text was typed, else the text itself.</summary>
		internal override object ParseText(string text, object oldValue)
		{
			foreach (var item in ItemList) if (GetItemText(item) == text) return GetItemValue(item);
			return base.ParseText(text, oldValue);
		}

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemComboBox c)
			{
				var target = ItemList;
				target.Clear(); foreach (var i in c.ItemList) target.Add(i);
				OnPropertiesChanged();
				DropDownRows = c.DropDownRows; SelectedIndexChanged = c.SelectedIndexChanged; SelectedValueChanged = c.SelectedValueChanged;
			}
		}
	}

	public class RepositoryItemImageComboBox : RepositoryItemComboBox
	{
		public override string EditorTypeName => "ImageComboBoxEdit";
		public RepositoryItemImageComboBox() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public new ImageComboBoxItemCollection Items { get; } = new ImageComboBoxItemCollection();
		internal override IList ItemList => Items;
		public void AddEnum<T>() => Items.AddEnum(typeof(T));
		public void AddEnum(Type enumType) => Items.AddEnum(enumType);
		public object SmallImages { get; set; }
		public object LargeImages { get; set; }
		public HorzAlignment GlyphAlignment { get; set; }
		protected override BaseEdit CreateDefaultEditor() => new ImageComboBoxEdit();
		internal override object GetItemValue(object item) => item is ImageComboBoxItem i ? i.Value : item;
		protected override string FormatValue(FormatInfo format, object value)
		{
			var item = Items.GetItem(value);
			return item != null ? item.Description : base.FormatValue(format, value);
		}
	}

	public class RepositoryItemDateEdit : RepositoryItemPopupBase
	{
		public override string EditorTypeName => "DateEdit";
		public DateTime MinValue { get; set; } = DateTime.MinValue;
		public DateTime MaxValue { get; set; } = DateTime.MaxValue;
		public DefaultBoolean CalendarTimeEditing { get; set; }
		public bool CalendarDateEditing { get; set; } = true;
		public RepositoryItemTimeEdit CalendarTimeProperties { get; } = new RepositoryItemTimeEdit();
		public DateTimeFormatInfo CalendarDateTimeFormatInfo { get; } = (DateTimeFormatInfo)CultureInfo.CurrentCulture.DateTimeFormat.Clone();
		protected override BaseEdit CreateDefaultEditor() => new DateEdit();

		protected override string FormatValue(FormatInfo format, object value)
		{
			if (value is DateTime d && (format == null || string.IsNullOrEmpty(format.FormatString)) && string.IsNullOrEmpty(Mask.EditMask))
				return d.ToString(d.TimeOfDay == TimeSpan.Zero ? "d" : "g", CultureInfo.CurrentCulture);
			return base.FormatValue(format, value);
		}
		internal override object ParseText(string text, object oldValue)
		{
			if (string.IsNullOrWhiteSpace(text)) return NullAllowed ? null : oldValue;
			if (!string.IsNullOrEmpty(Mask.EditMask) && DateTime.TryParseExact(text, Mask.EditMask, CultureInfo.CurrentCulture, DateTimeStyles.None, out var t)) return t;
			return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out t) ? t : oldValue;
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemDateEdit d) { MinValue = d.MinValue; MaxValue = d.MaxValue; }
		}
	}

	public class RepositoryItemBaseSpinEdit : RepositoryItemButtonEdit
	{
		public override string EditorTypeName => "BaseSpinEdit";
		public bool AllowMouseWheelSpin { get; set; } = true;
	}

	public class RepositoryItemTimeEdit : RepositoryItemBaseSpinEdit
	{
		public RepositoryItemTimeEdit() { Mask.MaskType = MaskType.DateTime; Mask.EditMask = "T"; }
		public override string EditorTypeName => "TimeEdit";
		protected override BaseEdit CreateDefaultEditor() => new TimeEdit();
		protected override string FormatValue(FormatInfo format, object value)
		{
			if (value is TimeSpan ts) value = DateTime.Today + ts;
			if (value is DateTime d && (format == null || string.IsNullOrEmpty(format.FormatString)))
			{
				try { return d.ToString(string.IsNullOrEmpty(Mask.EditMask) ? "T" : Mask.EditMask, CultureInfo.CurrentCulture); }
				catch (FormatException) { }
			}
			return base.FormatValue(format, value);
		}
		internal override object ParseText(string text, object oldValue)
		{
			if (string.IsNullOrWhiteSpace(text)) return NullAllowed ? null : oldValue;
			var day = oldValue is DateTime od ? od.Date : new DateTime(0001, 1, 1);
			if (!string.IsNullOrEmpty(Mask.EditMask) && DateTime.TryParseExact(text, Mask.EditMask, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out var t))
				return day + t.TimeOfDay;
			if (TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out var ts)) return day + ts;
			return DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out t) ? day + t.TimeOfDay : oldValue;
		}
	}

	public class RepositoryItemTimeSpanEdit : RepositoryItemTimeEdit
	{
		public override string EditorTypeName => "TimeSpanEdit";
		public TimeSpan MinValue { get; set; } = TimeSpan.MinValue;
		public TimeSpan MaxValue { get; set; } = TimeSpan.MaxValue;
		protected override BaseEdit CreateDefaultEditor() => new TimeSpanEdit();
		protected override string FormatValue(FormatInfo format, object value) =>
			value is TimeSpan ts ? ts.ToString() : base.FormatValue(format, value);
		internal override object ParseText(string text, object oldValue)
		{
			if (string.IsNullOrWhiteSpace(text)) return NullAllowed ? null : oldValue;
			return TimeSpan.TryParse(text, CultureInfo.CurrentCulture, out var ts) ? ts : oldValue;
		}
	}

	public class RepositoryItemSpinEdit : RepositoryItemBaseSpinEdit
	{
		public RepositoryItemSpinEdit() { Mask.MaskType = MaskType.Numeric; }
		public override string EditorTypeName => "SpinEdit";
		public decimal MinValue { get; set; }
		public decimal MaxValue { get; set; }
		public decimal Increment { get; set; } = 1;
		public bool IsFloatValue { get; set; } = true;
		protected override BaseEdit CreateDefaultEditor() => new SpinEdit();
		/// <summary>The value kept within MinValue..MaxValue (no limits when both are zero).</summary>
		internal decimal Limit(decimal value)
		{
			if (MinValue == 0 && MaxValue == 0) return value;
			return Math.Max(MinValue, Math.Min(MaxValue, value));
		}
		internal override object ParseText(string text, object oldValue)
		{
			if (string.IsNullOrWhiteSpace(text)) return NullAllowed ? null : oldValue;
			return decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out var d) ? Limit(IsFloatValue ? d : Math.Truncate(d)) : oldValue;
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemSpinEdit s) { MinValue = s.MinValue; MaxValue = s.MaxValue; Increment = s.Increment; IsFloatValue = s.IsFloatValue; }
		}
	}

	public class RepositoryItemMemoEdit : RepositoryItemTextEdit
	{
		ScrollBars scrollBars = ScrollBars.Vertical;
		bool wordWrap = true;
		public override string EditorTypeName => "MemoEdit";
		public ScrollBars ScrollBars { get => scrollBars; set { scrollBars = value; OnPropertiesChanged(); } }
		public bool WordWrap { get => wordWrap; set { wordWrap = value; OnPropertiesChanged(); } }
		public bool AcceptsReturn { get; set; } = true;
		public bool AcceptsTab { get; set; }
		protected override BaseEdit CreateDefaultEditor() => new MemoEdit();
	}

	public class RepositoryItemCheckEdit : RepositoryItem
	{
		string caption = "";
		CheckStyles checkStyle;
		int radioGroupIndex = -1;
		public RepositoryItemCheckEdit() { CheckBoxOptions = new CheckBoxOptions(this); }
		public override string EditorTypeName => "CheckEdit";
		public string Caption { get => caption; set { caption = value ?? ""; OnPropertiesChanged(); } }
		public CheckStyles CheckStyle { get => checkStyle; set { checkStyle = value; OnPropertiesChanged(); } }
		public int RadioGroupIndex { get => radioGroupIndex; set { radioGroupIndex = value; OnPropertiesChanged(); } }
		public CheckBoxOptions CheckBoxOptions { get; }
		public bool AllowGrayed { get; set; }
		public object ValueChecked { get; set; } = true;
		public object ValueUnchecked { get; set; } = false;
		public object ValueGrayed { get; set; }
		public HorzAlignment GlyphAlignment { get; set; }
		public bool AutoWidth { get; set; }
		public bool IsRadioButton => CheckStyle == CheckStyles.Radio || CheckBoxOptions.Style == CheckBoxStyle.Radio || CheckBoxOptions.Style == CheckBoxStyle.SvgRadio1 || CheckBoxOptions.Style == CheckBoxStyle.SvgRadio2;
		public event EventHandler CheckedChanged;
		public event EventHandler CheckStateChanged;
		internal void RaiseCheckedChanged() { CheckedChanged?.Invoke(EventSender, EventArgs.Empty); CheckStateChanged?.Invoke(EventSender, EventArgs.Empty); }
		protected override BaseEdit CreateDefaultEditor() => new CheckEdit();

		internal CheckState GetCheckState(object value)
		{
			if (value is CheckState cs) return cs;
			if (Equals(value, ValueChecked) || (value is bool b && b && ValueChecked is bool)) return CheckState.Checked;
			if (Equals(value, ValueUnchecked) || value is bool) return CheckState.Unchecked;
			return AllowGrayed && (value == null || value is DBNull || Equals(value, ValueGrayed)) ? CheckState.Indeterminate : CheckState.Unchecked;
		}
		internal object GetValue(CheckState state) =>
			state == CheckState.Checked ? ValueChecked : state == CheckState.Unchecked ? ValueUnchecked : ValueGrayed;
		protected override string FormatValue(FormatInfo format, object value) => GetCheckState(value) == CheckState.Checked ? "\u2611" : "\u2610";

		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemCheckEdit c)
			{
				caption = c.caption; checkStyle = c.checkStyle; radioGroupIndex = c.radioGroupIndex; AllowGrayed = c.AllowGrayed;
				ValueChecked = c.ValueChecked; ValueUnchecked = c.ValueUnchecked; ValueGrayed = c.ValueGrayed;
				CheckBoxOptions.Style = c.CheckBoxOptions.Style; CheckedChanged = c.CheckedChanged; CheckStateChanged = c.CheckStateChanged;
			}
		}
	}

	public class CheckBoxOptions
	{
		readonly RepositoryItemCheckEdit owner;
		CheckBoxStyle style;
		internal CheckBoxOptions(RepositoryItemCheckEdit owner) { this.owner = owner; }
		public CheckBoxStyle Style { get => style; set { style = value; owner.OnPropertiesChanged(); } }
		public Size SvgImageSize { get; set; }
	}

	public class RepositoryItemRadioGroup : RepositoryItem
	{
		public RepositoryItemRadioGroup() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "RadioGroup";
		public RadioGroupItemCollection Items { get; } = new RadioGroupItemCollection();
		public int Columns { get; set; }
		public RadioGroupItemsLayout ItemsLayout { get; set; }
		public HorzAlignment GlyphAlignment { get; set; }
		public event EventHandler SelectedIndexChanged;
		internal void RaiseSelectedIndexChanged() => SelectedIndexChanged?.Invoke(EventSender, EventArgs.Empty);
		protected override BaseEdit CreateDefaultEditor() => new RadioGroup();
		protected override string FormatValue(FormatInfo format, object value)
		{
			int i = Items.GetItemIndexByValue(value);
			return i >= 0 ? Items[i].Description : base.FormatValue(format, value);
		}
	}

	public class RepositoryItemPictureEdit : RepositoryItem
	{
		public override string EditorTypeName => "PictureEdit";
		public PictureSizeMode SizeMode { get; set; }
		public bool ShowMenu { get; set; } = true;
		public DefaultBoolean ShowZoomSubMenu { get; set; }
		public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
		protected override BaseEdit CreateDefaultEditor() => new PictureEdit();
		protected override string FormatValue(FormatInfo format, object value) => "";
	}

	public class RepositoryItemProgressBar : RepositoryItem
	{
		public override string EditorTypeName => "ProgressBarControl";
		public int Minimum { get; set; }
		public int Maximum { get; set; } = 100;
		public int Step { get; set; } = 10;
		public bool ShowTitle { get; set; }
		public bool PercentView { get; set; } = true;
		protected override BaseEdit CreateDefaultEditor() => new ProgressBarControl();
		protected override string FormatValue(FormatInfo format, object value)
		{
			if (!ShowTitle || value == null) return "";
			try
			{
				decimal v = Convert.ToDecimal(value);
				return PercentView && Maximum > Minimum ? $"{(v - Minimum) * 100 / (Maximum - Minimum):0}%" : v.ToString(CultureInfo.CurrentCulture);
			}
			catch (FormatException) { return value.ToString(); }
			catch (InvalidCastException) { return value.ToString(); }
		}
	}

	public class RepositoryItemMarqueeProgressBar : RepositoryItem
	{
		public override string EditorTypeName => "MarqueeProgressBarControl";
		public int MarqueeAnimationSpeed { get; set; } = 100;
		public bool Stopped { get; set; }
		public bool ShowTitle { get; set; }
		protected override BaseEdit CreateDefaultEditor() => new MarqueeProgressBarControl();
		protected override string FormatValue(FormatInfo format, object value) => ShowTitle ? base.FormatValue(format, value) : "";
	}

	public class RepositoryItemColorEdit : RepositoryItemPopupBase
	{
		public override string EditorTypeName => "ColorEdit";
		public bool StoreColorAsInteger { get; set; }
		protected override BaseEdit CreateDefaultEditor() => new ColorEdit();
		protected override string FormatValue(FormatInfo format, object value) =>
			value is Color c ? (c.IsNamedColor ? c.Name : $"{c.R}, {c.G}, {c.B}") : base.FormatValue(format, value);
	}

	public class RepositoryItemLookUpEditBase : RepositoryItemPopupBase
	{
		object dataSource;
		string displayMember = "", valueMember = "";
		public object DataSource { get => dataSource; set { dataSource = value; OnPropertiesChanged(); } }
		public string DisplayMember { get => displayMember; set { displayMember = value ?? ""; OnPropertiesChanged(); } }
		public string ValueMember { get => valueMember; set { valueMember = value ?? ""; OnPropertiesChanged(); } }
		public int PopupWidth { get; set; }
		public bool ShowFooter { get; set; }

		/// <summary>The data source as a list of rows.</summary>
		internal IList GetRows()
		{
			if (dataSource == null) return new object[0];
			return XtraGrid.GridControl.ResolveList(dataSource, null) ?? new object[0];
		}
		internal static object GetMemberValue(object row, string member)
		{
			if (row == null || string.IsNullOrEmpty(member)) return row;
			object value = row;
			foreach (var part in member.Split('.'))
			{
				if (value == null) return null;
				var pd = TypeDescriptor.GetProperties(value).Find(part, true);
				if (pd == null) return null;
				value = pd.GetValue(value);
			}
			return value;
		}
		internal object GetRowValue(object row) => GetMemberValue(row, ValueMember);
		internal string GetRowText(object row)
		{
			var v = GetMemberValue(row, DisplayMember);
			return v == null || v is DBNull ? "" : Convert.ToString(v, CultureInfo.CurrentCulture);
		}
		public object GetDataSourceRowByKeyValue(object keyValue)
		{
			foreach (var row in GetRows()) if (Equals(GetRowValue(row), keyValue)) return row;
			return null;
		}
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			var row = GetDataSourceRowByKeyValue(editValue);
			return row != null ? base.GetDisplayText(format, GetMemberValue(row, DisplayMember)) : (editValue == null || editValue is DBNull ? NullText : base.GetDisplayText(format, editValue));
		}
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemLookUpEditBase l) { dataSource = l.dataSource; displayMember = l.displayMember; valueMember = l.valueMember; }
		}
	}

	public class RepositoryItemLookUpEdit : RepositoryItemLookUpEditBase
	{
		public RepositoryItemLookUpEdit() { Columns.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "LookUpEdit";
		public LookUpColumnInfoCollection Columns { get; } = new LookUpColumnInfoCollection();
		public int DropDownRows { get; set; } = 7;
		public int AutoSearchColumnIndex { get; set; }
		public SearchMode SearchMode { get; set; }
		public HeaderClickMode HeaderClickMode { get; set; }
		public PopupFilterMode PopupFilterMode { get; set; }
		public object KeyMember { get; set; }
		public void PopulateColumns()
		{
			Columns.BeginUpdate(); Columns.Clear();
			var rows = GetRows();
			foreach (PropertyDescriptor pd in XtraGrid.GridControl.GetItemProperties(rows)) Columns.Add(new LookUpColumnInfo(pd.Name, pd.DisplayName));
			Columns.EndUpdate();
		}
		protected override BaseEdit CreateDefaultEditor() => new LookUpEdit();
	}
	public enum SearchMode { OnlyInPopup, AutoComplete, AutoFilter, AutoSearch }
	public enum HeaderClickMode { Sorting, AutoSearch }

	public class RepositoryItemPopupContainerEdit : RepositoryItemPopupBase
	{
		public override string EditorTypeName => "PopupContainerEdit";
		PopupContainerControl popupControl;
		/// <summary>The panel this editor shows; the panel knows the editor's properties from then on.</summary>
		public PopupContainerControl PopupControl
		{
			get => popupControl;
			set { popupControl = value; if (value != null) value.AssignedProperties = this; }
		}
		public event QueryResultValueEventHandler QueryResultValue;
		public event QueryDisplayTextEventHandler QueryDisplayText;
		protected internal virtual void RaiseQueryResultValue(QueryResultValueEventArgs e) => QueryResultValue?.Invoke(EventSender, e);
		protected internal virtual void RaiseQueryDisplayText(QueryDisplayTextEventArgs e) => QueryDisplayText?.Invoke(EventSender, e);
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			var e = new QueryDisplayTextEventArgs(editValue, base.GetDisplayText(format, editValue));
			RaiseQueryDisplayText(e);
			return e.DisplayText;
		}
		protected override BaseEdit CreateDefaultEditor() => new PopupContainerEdit();
		public override void Assign(RepositoryItem item)
		{
			base.Assign(item);
			if (item is RepositoryItemPopupContainerEdit p) { PopupControl = p.PopupControl; QueryResultValue = p.QueryResultValue; QueryDisplayText = p.QueryDisplayText; }
		}
	}

	public class RepositoryItemCheckedComboBoxEdit : RepositoryItemPopupBase
	{
		public RepositoryItemCheckedComboBoxEdit() { Items.CollectionChanged += (s, e) => OnPropertiesChanged(); }
		public override string EditorTypeName => "CheckedComboBoxEdit";
		public CheckedListBoxItemCollection Items { get; } = new CheckedListBoxItemCollection();
		public char SeparatorChar { get; set; } = ',';
		public bool SelectAllItemVisible { get; set; } = true;
		public object DataSource { get; set; }
		public string DisplayMember { get; set; }
		public string ValueMember { get; set; }
		public EditValueTypeCollection EditValueType { get; set; }
		public int DropDownRows { get; set; } = 7;
		protected override BaseEdit CreateDefaultEditor() => new CheckedComboBoxEdit();

		/// <summary>The edit value for the checked items: their values joined by the separator, or a list.</summary>
		internal object GetEditValue()
		{
			var values = Items.GetCheckedValues();
			if (EditValueType == EditValueTypeCollection.List) return values.ToList();
			return string.Join(SeparatorChar + " ", values.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)));
		}
		/// <summary>Checks the items that the edit value names.</summary>
		internal void SetCheckedFromValue(object value)
		{
			IEnumerable<object> values = value is string s
				? s.Split(SeparatorChar).Select(x => (object)x.Trim())
				: value is IEnumerable e ? e.Cast<object>() : new object[0];
			var set = values.Select(v => Convert.ToString(v, CultureInfo.CurrentCulture)).ToList();
			foreach (var item in Items) item.Checked = set.Contains(Convert.ToString(item.Value, CultureInfo.CurrentCulture));
		}
		public override string GetDisplayText(FormatInfo format, object editValue)
		{
			// The value names the checked items: joined by the separator, or as a list.
			if (editValue is IEnumerable) { SetCheckedFromValue(editValue); }
			var texts = Items.Where(i => i.Checked).Select(i => i.ToString()).ToArray();
			return texts.Length == 0 ? base.GetDisplayText(format, editValue) : string.Join(SeparatorChar + " ", texts);
		}
	}
}

namespace DevExpress.XtraEditors.Registrator
{
	using DevExpress.XtraEditors.Drawing;
	using DevExpress.XtraEditors.Repository;

	/// <summary>Registration of a custom editor kind: its editor, repository item, view info and painter.</summary>
	public class EditorClassInfo
	{
		public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible)
		{ Name = name; EditorType = editorType; PropertiesType = repositoryType; ViewInfoType = viewInfoType; Painter = painter; DesignTimeVisible = designTimeVisible; }
		public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, Image image)
			: this(name, editorType, repositoryType, viewInfoType, painter, designTimeVisible) { Image = image; }
		public string Name { get; }
		public Type EditorType { get; }
		public Type PropertiesType { get; }
		public Type ViewInfoType { get; }
		public BaseEditPainter Painter { get; }
		public bool DesignTimeVisible { get; }
		public Image Image { get; }
	}

	public class EditorInfoCollection : List<EditorClassInfo>
	{
		public EditorClassInfo this[string name] => FindLast(e => e.Name == name);
		public bool Contains(string name) => this[name] != null;
	}

	public class EditorRegistrationInfo
	{
		/// <summary>
		/// Editors starts empty in this stub, unlike the library's registry, which already lists
		/// its built-in editors such as TextEdit. Here a lookup finds only kinds that the program
		/// adds itself, so CreateEditor otherwise falls back to CreateDefaultEditor.
		/// </summary>
		public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
		public EditorInfoCollection Editors { get; } = new EditorInfoCollection();
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class UserRepositoryItemAttribute : Attribute
	{
		public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
		public string RegisterMethodName { get; }
	}
}

namespace DevExpress.XtraEditors.Mask
{
	using DevExpress.XtraEditors.Repository;

	public enum MaskType { None, DateTime, DateTimeAdvancingCaret, Numeric, RegEx, Regular, Simple, Custom, DateTimeOffset, TimeSpan }

	/// <summary>Input mask of a text editor: the kind and the mask text.</summary>
	public class MaskProperties
	{
		readonly RepositoryItemTextEdit owner;
		internal MaskProperties(RepositoryItemTextEdit owner) { this.owner = owner; }
		public MaskType MaskType { get; set; }
		public string EditMask { get; set; } = "";
		public bool UseMaskAsDisplayFormat { get; set; }
		public bool IgnoreMaskBlank { get; set; } = true;
		public bool ShowPlaceHolders { get; set; } = true;
		public bool BeepOnError { get; set; }
		public System.Globalization.CultureInfo Culture { get; set; }
		public void Assign(MaskProperties m)
		{
			MaskType = m.MaskType; EditMask = m.EditMask; UseMaskAsDisplayFormat = m.UseMaskAsDisplayFormat;
			IgnoreMaskBlank = m.IgnoreMaskBlank; ShowPlaceHolders = m.ShowPlaceHolders;
		}
	}

	/// <summary>Mask settings set by name ("MaskManagerType", "mask", ...), kept in the mask properties.</summary>
	public class MaskSettings
	{
		readonly MaskProperties mask;
		readonly Dictionary<string, object> values = new Dictionary<string, object>();
		internal MaskSettings(MaskProperties mask) { this.mask = mask; }
		public bool UseMaskAsDisplayFormat { get => mask.UseMaskAsDisplayFormat; set => mask.UseMaskAsDisplayFormat = value; }
		public object Get(string name) => values.TryGetValue(name, out var v) ? v : null;
		public void Set(string name, object value)
		{
			values[name] = value;
			if (name == "mask") mask.EditMask = value as string;
			else if (name == "MaskManagerType" && value is Type t)
				mask.MaskType = t == typeof(Data.Mask.RegExpMaskManager) ? MaskType.RegEx
					: t == typeof(Data.Mask.NumericMaskManager) ? MaskType.Numeric
					: t == typeof(Data.Mask.DateTimeMaskManager) ? MaskType.DateTime : MaskType.Simple;
		}
	}
}

namespace DevExpress.Data.Mask
{
	/// <summary>Kinds of input mask, named by the editors' mask settings.</summary>
	public class MaskManager { }
	/// <summary>
	/// These classes have empty bodies in this stub and serve only as the types that
	/// MaskSettings.Set maps to a MaskType. The library's mask managers do the actual input
	/// handling.
	/// </summary>
	public class RegExpMaskManager : MaskManager { }
	public class NumericMaskManager : MaskManager { }
	public class DateTimeMaskManager : MaskManager { }
}
