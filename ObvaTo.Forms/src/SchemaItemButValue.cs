using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// State of an element that shows one bit (BitNumber) of its parameter's value as on or off:
	/// the styles of its states, the last value and the history of the values it took.
	/// </summary>
	internal sealed class SchemaItemBitValue
	{
		private readonly SchemaItem FOwner;
		private StructLabelValue FStructVal;

		public SchemaItemStyle StyleDisabled, StyleCriticalError, StyleNotCriticalError, StyleBadFormat, StyleOnFormat, StyleOffFormat;
		public bool AllowSave;
		public int BitNumber;
		/// <summary>
		/// The bit shown: "1", "0" or empty while no value came.
		/// </summary>
		public string Value = string.Empty;
		/// <summary>
		/// The value as it came.
		/// </summary>
		public string TextValue = string.Empty;
		public string Unit = string.Empty;
		public int BufVal = 1000;
		public BindingList<StructLabelValue> StructLabelValue = new BindingList<StructLabelValue>();
		public BindingList<StructLabelValue> StructArchLabelValue = new BindingList<StructLabelValue>();

		public SchemaItemBitValue(SchemaItem owner, ISchemaItemWithStyle styled, Font font)
		{
			FOwner = owner;
			StyleDisabled = new SchemaItemStyle("StyleDisabled", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 128, 128, 128), font);
			StyleCriticalError = new SchemaItemStyle("StyleCriticalError", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 128, 0, 128), font);
			StyleNotCriticalError = new SchemaItemStyle("StyleNotCriticalError", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 255, 0, 255), font);
			StyleBadFormat = new SchemaItemStyle("StyleBadFormat", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 255, 128, 255), font);
			StyleOnFormat = new SchemaItemStyle("FStyleOnFormat", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 0, 128, 0), font);
			StyleOffFormat = new SchemaItemStyle("FStyleOffFormat", styled, Color.FromArgb(255, 192, 192, 192), Color.FromArgb(255, 64, 64, 64), font);
		}

		/// <summary>
		/// Takes a value delivered to the element or the state of its link and returns the
		/// element's new state: on or off by the bit, an error, or no value.
		/// </summary>
		public SchemaItemStatus SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit)
		{
			if (newUnit != null)
				Unit = newUnit;
			SchemaItemStatus status;
			switch (valueType)
			{
				case SchemaItemSetValueType.SetValue:
				case SchemaItemSetValueType.SetWriteValue:
					TextValue = newValue ?? string.Empty;
					if (long.TryParse(newValue, out long value))
					{
						Value = ((value >> BitNumber) & 1).ToString();
						status = Value == "1" ? SchemaItemStatus.OnFormat : SchemaItemStatus.OffFormat;
					}
					else
					{
						Value = string.Empty;
						status = StringHelper.IsNullOrWhiteSpace(newValue) ? SchemaItemStatus.Disabled : SchemaItemStatus.BadFormat;
					}
					break;
				case SchemaItemSetValueType.SetCriticalError:
					status = SchemaItemStatus.CriticalError;
					break;
				case SchemaItemSetValueType.SetNotCriticalError:
					status = SchemaItemStatus.NotCriticalError;
					break;
				default:
					Value = string.Empty;
					status = SchemaItemStatus.Disabled;
					break;
			}
			AddHistory(status);
			return status;
		}

		/// <summary>
		/// Takes an archived value with its state.
		/// </summary>
		public void SetValueArch(string newValue, string newUnit)
		{
			if (newUnit != null)
				Unit = newUnit;
			TextValue = newValue ?? string.Empty;
			Value = newValue ?? string.Empty;
		}

		private void AddHistory(SchemaItemStatus status)
		{
			FStructVal.idItem = FOwner.IDItem;
			FStructVal.idParam = FOwner.IDParam;
			FStructVal.nameParam = FOwner.NameParam;
			FStructVal.idEquipAsoi = FOwner.EquipIdAsoi;
			FStructVal.value = TextValue;
			FStructVal.statusVal = status;
			FStructVal.timeVal = DateTime.Now;
			FStructVal.unit = Unit;
			StructLabelValue.Add(FStructVal);
			if (StructLabelValue.Count > BufVal)
				StructLabelValue.RemoveAt(0);
		}

		/// <summary>
		/// Style of the state (null for the normal state).
		/// </summary>
		public SchemaItemStyle StyleOf(SchemaItemStatus status)
		{
			switch (status)
			{
				case SchemaItemStatus.OnFormat: return StyleOnFormat;
				case SchemaItemStatus.OffFormat: return StyleOffFormat;
				case SchemaItemStatus.Disabled: return StyleDisabled;
				case SchemaItemStatus.CriticalError: return StyleCriticalError;
				case SchemaItemStatus.NotCriticalError: return StyleNotCriticalError;
				case SchemaItemStatus.BadFormat: return StyleBadFormat;
				default: return null;
			}
		}
	}

	/// <summary>
	/// Button bound to a parameter: shows one bit of its value as on or off and, when pressed in
	/// the viewer, writes the value with that bit switched.
	/// </summary>
	public class SchemaItemButValue : SchemaItemLabel, IWritebleItem
	{
		internal readonly SchemaItemBitValue FBitValue;
		private bool FAllowAck;

		public SimpleButton ElemButton;

		public new event ValuesChangedEventHandler ValuesChanged;

		public SchemaItemButValue()
		{
			ElemButton = new SimpleButton { Name = "ElemButton", Location = new Point(0, 0), Size = Size };
			ElemButton.Click += (s, e) => OnClick(e);
			ElemButton.MouseClick += (s, e) => OnMouseClick(e);
			ElemButton.MouseDown += (s, e) => OnMouseDown(e);
			ElemButton.MouseMove += (s, e) => OnMouseMove(e);
			ElemButton.MouseUp += (s, e) => OnMouseUp(e);
			ElemButton.DoubleClick += (s, e) => OnDoubleClick(e);
			Controls.Add(ElemButton);
			ElemTextBox.Visible = false;
			FBitValue = new SchemaItemBitValue(this, this, new Font(Font, FontStyle.Bold));
			ItemType = SchemaItemType.ParamBut;
			Size = new Size(150, 25);
			ActiveItemStyle = StyleNormal;
		}

		#region Properties

		public SchemaItemStyle StyleDisabled { get => FBitValue.StyleDisabled; set => FBitValue.StyleDisabled = value; }
		public SchemaItemStyle StyleCriticalError { get => FBitValue.StyleCriticalError; set => FBitValue.StyleCriticalError = value; }
		public SchemaItemStyle StyleNotCriticalError { get => FBitValue.StyleNotCriticalError; set => FBitValue.StyleNotCriticalError = value; }
		public SchemaItemStyle StyleBadFormat { get => FBitValue.StyleBadFormat; set => FBitValue.StyleBadFormat = value; }
		public SchemaItemStyle StyleOnFormat { get => FBitValue.StyleOnFormat; set => FBitValue.StyleOnFormat = value; }
		public SchemaItemStyle StyleOffFormat { get => FBitValue.StyleOffFormat; set => FBitValue.StyleOffFormat = value; }

		public BindingList<StructLabelValue> StructLabelValue => FBitValue.StructLabelValue;
		public BindingList<StructLabelValue> StructArchLabelValue => FBitValue.StructArchLabelValue;
		public string TextValue => FBitValue.TextValue;

		/// <summary>
		/// The element's values may be saved.
		/// </summary>
		public bool AllowSave { get => FBitValue.AllowSave; set { if (FBitValue.AllowSave != value) { FBitValue.AllowSave = value; OnChanged(); } } }

		/// <summary>
		/// The user confirms each write.
		/// </summary>
		public bool AllowAck { get => FAllowAck; set { if (FAllowAck != value) { FAllowAck = value; OnChanged(); } } }

		/// <summary>
		/// Number of the bit the button shows and switches.
		/// </summary>
		public int BitNumber { get => FBitValue.BitNumber; set { if (FBitValue.BitNumber != value) { FBitValue.BitNumber = value; OnChanged(); } } }

		public string Value { get => FBitValue.Value; set => FBitValue.Value = value; }
		public string ValueToWrite { get; set; } = string.Empty;
		public bool DoWrite { get; set; }
		public string StartValue { get; set; } = "0";
		public string Unit { get => FBitValue.Unit; set => FBitValue.Unit = value; }

		#endregion

		/// <summary>
		/// Takes a value delivered to the button, or the state of its link.
		/// </summary>
		public void SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit, bool real = true)
		{
			ItemStatus = FBitValue.SetValue(valueType, newValue, newUnit);
			ElemButton.Text = GetText();
			if (real)
				ValuesChanged?.Invoke(this, EventArgs.Empty);
			FError.FErrorText.Clear();
		}

		/// <summary>
		/// Shows an archived value with its state.
		/// </summary>
		public void SetValueArch(SchemaItemStatus newItemStatus, string newValue, string newUnit)
		{
			FBitValue.SetValueArch(newValue, newUnit);
			ItemStatus = newItemStatus;
			ValuesChanged?.Invoke(this, EventArgs.Empty);
			ElemButton.Text = GetText();
		}

		/// <summary>
		/// Prepares the value to write: the last value (or the start value) with the button's bit
		/// switched. Returns false when the user does not confirm the write.
		/// </summary>
		public bool WriteValue()
		{
			if (AllowAck && XtraMessageBox.Show(FindForm(), "Изменить значение \"" + DefaultText + "\"?", "Ввод значения", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				return false;
			long.TryParse(StringHelper.IsNullOrWhiteSpace(FBitValue.TextValue) ? StartValue : FBitValue.TextValue, out long value);
			ValueToWrite = (value ^ (1L << BitNumber)).ToString();
			DoWrite = true;
			return true;
		}

		protected override void OnItemStatusChanged()
		{
			ActiveItemStyle = (EditMode ? null : FBitValue.StyleOf(ItemStatus)) ?? StyleNormal;
		}

		protected override void ApplyStyle(SchemaItemStyle style)
		{
			base.ApplyStyle(style);
			if (ElemButton == null || style == null)
				return;
			ElemButton.ForeColor = style.ForeColor;
			ElemButton.BackColor = style.BackColor;
			if (style.Font != null)
				ElemButton.Font = style.Font;
		}

		public override string GetText()
		{
			string text = base.GetText();
			if (ElemButton != null)
				ElemButton.Text = text;
			return text;
		}

		public override void DoAutoSizeChilds()
		{
			base.DoAutoSizeChilds();
			if (ElemButton == null)
				return;
			ElemTextBox.Visible = false;
			ElemButton.Bounds = new Rectangle(0, 0, ClientSize.Width, ClientSize.Height);
			ElemButton.Text = GetText();
			BorderCursor();
		}
	}
}
