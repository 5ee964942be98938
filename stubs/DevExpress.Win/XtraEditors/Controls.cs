// Stand-in for DevExpress WinForms (not the vendor's code): editor buttons, list items, editor event arguments and enums (DevExpress.XtraEditors.Controls).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Controls
{
	public enum ButtonPredefines { Glyph, Close, SpinRight, SpinLeft, SpinUp, SpinDown, Combo, Right, Left, Up, Down, Ellipsis, Delete, OK, Plus, Minus, Redo, Undo, Search, Clear, Separator, DropDown, Calendar, FormSystemMinumumButton }
	public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat, Style3D, Office2003, Single }
	public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }
	public enum CheckStyles { Standard, Radio, UserDefined, Style1, Style2, Style3, Style4, Style5, Style6, Style7, Style8, Style9, Style10, Style11, Style12, Style13, Style14, Style15, Style16 }
	public enum CheckBoxStyle { Default, Custom, CheckBox, Radio, SvgCheckBox1, SvgToggle1, SvgStar1, SvgStar2, SvgHeart1, SvgHeart2, SvgFlag1, SvgFlag2, SvgLock1, SvgThumb1, SvgRadio1, SvgRadio2 }
	public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
	public enum ShowDropDown { SingleClick, DoubleClick, Never }
	public enum EditValueChangedFiringMode { Default, Buffered }
	public enum PopupCloseMode { Normal, Cancel, Immediate, CloseUpKey, ButtonClick }
	public enum CameraMenuItemVisibility { Auto, Always, Never }

	public class EditorButtonImageOptions
	{
		public Image Image { get; set; }
		public int ImageIndex { get; set; } = -1;
		public object ImageList { get; set; }
		public Utils.Svg.SvgImage SvgImage { get; set; }
		public Size SvgImageSize { get; set; }
		public ImageLocation Location { get; set; }
	}

	/// <summary>A button of a button editor (drop-down arrow, ellipsis, clear ...).</summary>
	public class EditorButton
	{
		bool visible = true, enabled = true;
		public EditorButton() : this(ButtonPredefines.Ellipsis) { }
		public EditorButton(ButtonPredefines kind) { Kind = kind; }

		public ButtonPredefines Kind { get; set; }
		public string Caption { get; set; } = "";
		public int Width { get; set; } = -1;
		public bool IsLeft { get; set; }
		public object Tag { get; set; }
		public string ToolTip { get; set; }
		public SuperToolTip SuperTip { get; set; }
		public EditorButtonImageOptions ImageOptions { get; } = new EditorButtonImageOptions();
		public Image Image { get => ImageOptions.Image; set { ImageOptions.Image = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public AppearanceObject Appearance { get; } = new AppearanceObject();
		public bool Visible { get => visible; set { visible = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public bool Enabled { get => enabled; set { enabled = value; Changed?.Invoke(this, EventArgs.Empty); } }
		public int Index { get; internal set; }
		internal event EventHandler Changed;

		/// <summary>Text shown on the standard button that draws this one.</summary>
		internal string GlyphText
		{
			get
			{
				// A non-empty Caption is shown as it is. Otherwise each kind gets a fixed text
				// character, Glyph gets empty text, and any kind not listed gets the default one.
				// DevExpress instead paints these buttons with skin images, and for Glyph it uses
				// the button's image options.
				if (!string.IsNullOrEmpty(Caption)) return Caption;
				switch (Kind)
				{
					case ButtonPredefines.Combo: case ButtonPredefines.DropDown: case ButtonPredefines.Down: case ButtonPredefines.SpinDown: return "\u25BE";
					case ButtonPredefines.Up: case ButtonPredefines.SpinUp: return "\u25B4";
					case ButtonPredefines.Left: case ButtonPredefines.SpinLeft: return "<";
					case ButtonPredefines.Right: case ButtonPredefines.SpinRight: return ">";
					case ButtonPredefines.Close: case ButtonPredefines.Delete: case ButtonPredefines.Clear: return "\u00D7";
					case ButtonPredefines.Plus: return "+";
					case ButtonPredefines.Minus: return "-";
					case ButtonPredefines.OK: return "\u2713";
					case ButtonPredefines.Search: return "?";
					case ButtonPredefines.Calendar: return "\u25A6";
					case ButtonPredefines.Glyph: return "";
					default: return "\u2026";
				}
			}
		}
	}

	public class EditorButtonCollection : NotifyingList<EditorButton>
	{
		protected override void OnChanged() { for (int i = 0; i < Count; i++) this[i].Index = i; base.OnChanged(); }
	}


	/// <summary>A list that tells its owner about changes (items of combo boxes, radio groups, buttons).</summary>
	public class NotifyingList<T> : IList<T>, IList
	{
		protected readonly List<T> List = new List<T>();
		int lockCount;
		public event EventHandler CollectionChanged;

		public int Count => List.Count;
		public T this[int index] { get => List[index]; set { List[index] = value; Changed(); } }
		public void Add(T item) { List.Add(item); Changed(); }
		public void AddRange(IEnumerable<T> items) { List.AddRange(items); Changed(); }
		public void Insert(int index, T item) { List.Insert(index, item); Changed(); }
		public bool Remove(T item) { bool r = List.Remove(item); Changed(); return r; }
		public void RemoveAt(int index) { List.RemoveAt(index); Changed(); }
		public void Clear() { List.Clear(); Changed(); }
		public int IndexOf(T item) => List.IndexOf(item);
		public bool Contains(T item) => List.Contains(item);
		public void CopyTo(T[] array, int index) => List.CopyTo(array, index);
		public void BeginUpdate() => lockCount++;
		public void EndUpdate() { if (--lockCount <= 0) { lockCount = 0; Changed(); } }
		void Changed() { if (lockCount == 0) OnChanged(); }
		protected virtual void OnChanged() => CollectionChanged?.Invoke(this, EventArgs.Empty);
		public IEnumerator<T> GetEnumerator() => List.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => List.GetEnumerator();
		bool ICollection<T>.IsReadOnly => false;
		bool IList.IsReadOnly => false;
		bool IList.IsFixedSize => false;
		object ICollection.SyncRoot => List;
		bool ICollection.IsSynchronized => false;
		object IList.this[int index] { get => List[index]; set => this[index] = (T)value; }
		int IList.Add(object value) { Add((T)value); return Count - 1; }
		bool IList.Contains(object value) => value is T t && Contains(t);
		int IList.IndexOf(object value) => value is T t ? IndexOf(t) : -1;
		void IList.Insert(int index, object value) => Insert(index, (T)value);
		void IList.Remove(object value) { if (value is T t) Remove(t); }
		void ICollection.CopyTo(Array array, int index) => ((ICollection)List).CopyTo(array, index);
	}

	/// <summary>Items of a combo box: any objects.</summary>
	public class ComboBoxItemCollection : NotifyingList<object>
	{
		public void AddRange(object[] items) => base.AddRange(items);
		public void AddRange(ICollection items) => base.AddRange(items.Cast<object>());
	}

	public class ComboBoxItem
	{
		public ComboBoxItem() { }
		public ComboBoxItem(object value) { Value = value; }
		public object Value { get; set; }
		public override string ToString() => Value?.ToString() ?? "";
	}

	/// <summary>A combo item with a value, the text shown and an image index.</summary>
	public class ImageComboBoxItem : ComboBoxItem
	{
		public ImageComboBoxItem() { }
		public ImageComboBoxItem(object value) : base(value) { Description = value?.ToString(); }
		public ImageComboBoxItem(object value, int imageIndex) : this(value) { ImageIndex = imageIndex; }
		public ImageComboBoxItem(string description, object value) : base(value) { Description = description; }
		public ImageComboBoxItem(string description, int imageIndex) : base(imageIndex) { Description = description; ImageIndex = imageIndex; }
		public ImageComboBoxItem(string description, object value, int imageIndex) : this(description, value) { ImageIndex = imageIndex; }
		public string Description { get; set; }
		public int ImageIndex { get; set; } = -1;
		public object Images { get; set; }
		public override string ToString() => Description ?? base.ToString();
	}

	public class ImageComboBoxItemCollection : NotifyingList<ImageComboBoxItem>
	{
		public ImageComboBoxItem GetItem(object value) => List.FirstOrDefault(i => Equals(i.Value, value));
		public void AddRange(ImageComboBoxItem[] items) => base.AddRange(items);
		/// <summary>One item per member of the enum, described by its name.</summary>
		public void AddEnum(Type enumType) { foreach (var v in Enum.GetValues(enumType)) Add(new ImageComboBoxItem(v.ToString(), v)); }
		public void AddEnum<T>() => AddEnum(typeof(T));
		public void AddEnum<T>(Converter<T, string> displayText) { foreach (T v in Enum.GetValues(typeof(T))) Add(new ImageComboBoxItem(displayText(v), v)); }
		public ImageComboBoxItem Add(string description, object value, int imageIndex) { var item = new ImageComboBoxItem(description, value, imageIndex); Add(item); return item; }
	}

	public class CheckedListBoxItem
	{
		public CheckedListBoxItem() { }
		public CheckedListBoxItem(object value) { Value = value; }
		public CheckedListBoxItem(object value, bool isChecked) : this(value) { CheckState = isChecked ? CheckState.Checked : CheckState.Unchecked; }
		public CheckedListBoxItem(object value, CheckState checkState) : this(value) { CheckState = checkState; }
		public CheckedListBoxItem(object value, string description) : this(value) { Description = description; }
		public CheckedListBoxItem(object value, string description, CheckState checkState) : this(value, description) { CheckState = checkState; }
		public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled) : this(value, description, checkState) { Enabled = enabled; }
		public object Value { get; set; }
		public string Description { get; set; }
		public CheckState CheckState { get; set; }
		public bool Enabled { get; set; } = true;
		public object Tag { get; set; }
		public bool Checked { get => CheckState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
		public override string ToString() => Description ?? Value?.ToString() ?? "";
	}

	public class CheckedListBoxItemCollection : NotifyingList<CheckedListBoxItem>
	{
		public void Add(object value) => base.Add(value as CheckedListBoxItem ?? new CheckedListBoxItem(value));
		public void Add(object value, bool isChecked) => Add(new CheckedListBoxItem(value, isChecked));
		public void Add(object value, string description) => Add(new CheckedListBoxItem(value, description));
		public void Add(object value, string description, CheckState state, bool enabled) => Add(new CheckedListBoxItem(value, description, state, enabled));
		public void AddRange(CheckedListBoxItem[] items) => base.AddRange(items);
		public CheckedListBoxItem this[object value] => List.FirstOrDefault(i => Equals(i.Value, value));
		public object[] GetCheckedValues() => List.Where(i => i.Checked).Select(i => i.Value).ToArray();
	}

	public class RadioGroupItem
	{
		public RadioGroupItem() { }
		public RadioGroupItem(object value, string description) { Value = value; Description = description; }
		public RadioGroupItem(object value, string description, bool enabled) : this(value, description) { Enabled = enabled; }
		public RadioGroupItem(object value, string description, bool enabled, object tag) : this(value, description, enabled) { Tag = tag; }
		public object Value { get; set; }
		public string Description { get; set; }
		public bool Enabled { get; set; } = true;
		public object Tag { get; set; }
		public override string ToString() => Description;
	}

	public class RadioGroupItemCollection : NotifyingList<RadioGroupItem>
	{
		public void AddRange(RadioGroupItem[] items) => base.AddRange(items);
		public int GetItemIndexByValue(object value) => List.FindIndex(i => Equals(i.Value, value));
	}

	public class LookUpColumnInfo
	{
		public LookUpColumnInfo() { }
		public LookUpColumnInfo(string fieldName) { FieldName = fieldName; }
		public LookUpColumnInfo(string fieldName, string caption) : this(fieldName) { Caption = caption; }
		public LookUpColumnInfo(string fieldName, int width) : this(fieldName) { Width = width; }
		public LookUpColumnInfo(string fieldName, string caption, int width) : this(fieldName, caption) { Width = width; }
		public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment)
			: this(fieldName, caption, width) { Visible = visible; FormatType = formatType; FormatString = formatString; Alignment = alignment; }
		public LookUpColumnInfo(string fieldName, string caption, int width, FormatType formatType, string formatString, bool visible, HorzAlignment alignment, Data.ColumnSortOrder sortOrder, DefaultBoolean allowSort)
			: this(fieldName, caption, width, formatType, formatString, visible, alignment) { SortOrder = sortOrder; AllowSort = allowSort; }
		public DefaultBoolean AllowSort { get; set; }
		public string FieldName { get; set; }
		public string Caption { get; set; }
		public int Width { get; set; } = 20;
		public bool Visible { get; set; } = true;
		public FormatType FormatType { get; set; }
		public string FormatString { get; set; }
		public HorzAlignment Alignment { get; set; }
		public Data.ColumnSortOrder SortOrder { get; set; }
	}

	public class LookUpColumnInfoCollection : NotifyingList<LookUpColumnInfo>
	{
		public void AddRange(LookUpColumnInfo[] items) => base.AddRange(items);
		public LookUpColumnInfo this[string fieldName] => List.FirstOrDefault(c => c.FieldName == fieldName);
	}

	// Event arguments and handlers of the editors.
	public class ChangingEventArgs : CancelEventArgs
	{
		public ChangingEventArgs(object oldValue, object newValue) { OldValue = oldValue; NewValue = newValue; }
		public ChangingEventArgs(object oldValue, object newValue, bool cancel) : this(oldValue, newValue) { Cancel = cancel; }
		public object OldValue { get; }
		public object NewValue { get; set; }
	}
	public delegate void ChangingEventHandler(object sender, ChangingEventArgs e);

	public class ButtonPressedEventArgs : EventArgs
	{
		public ButtonPressedEventArgs(EditorButton button) { Button = button; }
		public EditorButton Button { get; }
	}
	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ConvertEditValueEventArgs : EventArgs
	{
		public ConvertEditValueEventArgs(object value) { Value = value; }
		public object Value { get; set; }
		public bool Handled { get; set; }
	}
	public delegate void ConvertEditValueEventHandler(object sender, ConvertEditValueEventArgs e);

	public class CustomDisplayTextEventArgs : EventArgs
	{
		public CustomDisplayTextEventArgs(object value, string displayText) { Value = value; DisplayText = displayText; }
		public object Value { get; }
		public string DisplayText { get; set; }
	}
	public delegate void CustomDisplayTextEventHandler(object sender, CustomDisplayTextEventArgs e);

	public class QueryDisplayTextEventArgs : EventArgs
	{
		public QueryDisplayTextEventArgs(object editValue, string displayText) { EditValue = editValue; DisplayText = displayText; }
		public object EditValue { get; }
		public string DisplayText { get; set; }
	}
	public delegate void QueryDisplayTextEventHandler(object sender, QueryDisplayTextEventArgs e);

	public class QueryResultValueEventArgs : EventArgs
	{
		public QueryResultValueEventArgs(object value) { Value = value; }
		public object Value { get; set; }
	}
	public delegate void QueryResultValueEventHandler(object sender, QueryResultValueEventArgs e);

	public class CloseUpEventArgs : EventArgs
	{
		public CloseUpEventArgs(object value, bool acceptValue) { Value = value; AcceptValue = acceptValue; }
		public CloseUpEventArgs(object value, bool acceptValue, PopupCloseMode closeMode) : this(value, acceptValue) { CloseMode = closeMode; }
		public object Value { get; set; }
		public bool AcceptValue { get; set; }
		public PopupCloseMode CloseMode { get; }
	}
	public delegate void CloseUpEventHandler(object sender, CloseUpEventArgs e);

	public class ClosedEventArgs : EventArgs
	{
		public ClosedEventArgs(PopupCloseMode closeMode) { CloseMode = closeMode; }
		public PopupCloseMode CloseMode { get; }
	}
	public delegate void ClosedEventHandler(object sender, ClosedEventArgs e);

	public class ItemCheckEventArgs : EventArgs
	{
		public ItemCheckEventArgs(int index, CheckState state) { Index = index; State = state; }
		public int Index { get; }
		public CheckState State { get; }
	}
	public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);






}
