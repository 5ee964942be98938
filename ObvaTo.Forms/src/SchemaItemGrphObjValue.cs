using System;
using System.ComponentModel;
using System.Drawing;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Graphic shape bound to a parameter: in the viewer it is painted in the colour of the state
	/// of one bit (BitNumber) of the parameter's value.
	/// </summary>
	public class SchemaItemGrphObjValue : SchemaItemGrphObj
	{
		internal readonly SchemaItemBitValue FBitValue;
		private Color FObjColor;

		public new event ValuesChangedEventHandler ValuesChanged;

		public SchemaItemGrphObjValue()
		{
			FBitValue = new SchemaItemBitValue(this, this, new Font(Font, FontStyle.Bold));
			ItemType = SchemaItemType.ParamSimpleGrphObj;
		}

		public SchemaItemStyle StyleDisabled { get => FBitValue.StyleDisabled; set => FBitValue.StyleDisabled = value; }
		public SchemaItemStyle StyleCriticalError { get => FBitValue.StyleCriticalError; set => FBitValue.StyleCriticalError = value; }
		public SchemaItemStyle StyleNotCriticalError { get => FBitValue.StyleNotCriticalError; set => FBitValue.StyleNotCriticalError = value; }
		public SchemaItemStyle StyleBadFormat { get => FBitValue.StyleBadFormat; set => FBitValue.StyleBadFormat = value; }
		public SchemaItemStyle StyleOnFormat { get => FBitValue.StyleOnFormat; set => FBitValue.StyleOnFormat = value; }
		public SchemaItemStyle StyleOffFormat { get => FBitValue.StyleOffFormat; set => FBitValue.StyleOffFormat = value; }

		public BindingList<StructLabelValue> StructLabelValue => FBitValue.StructLabelValue;
		public BindingList<StructLabelValue> StructArchLabelValue => FBitValue.StructArchLabelValue;
		public string TextValue => FBitValue.TextValue;
		public string Value { get => FBitValue.Value; set => FBitValue.Value = value; }

		public bool AllowSave { get => FBitValue.AllowSave; set { if (FBitValue.AllowSave != value) { FBitValue.AllowSave = value; OnChanged(); } } }

		/// <summary>
		/// Number of the bit the shape shows.
		/// </summary>
		public int BitNumber { get => FBitValue.BitNumber; set { if (FBitValue.BitNumber != value) { FBitValue.BitNumber = value; OnChanged(); } } }

		/// <summary>
		/// Takes a value delivered to the shape, or the state of its link.
		/// </summary>
		public void SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit, bool real = true)
		{
			ItemStatus = FBitValue.SetValue(valueType, newValue, newUnit);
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
		}

		protected override void OnItemStatusChanged()
		{
			base.OnItemStatusChanged();
			SchemaItemStyle style = EditMode ? null : FBitValue.StyleOf(ItemStatus);
			if (style == null)
				return;
			// The shape keeps the colour set in the editor and takes the state's colour while it
			// shows a value.
			if (FObjColor.IsEmpty)
				FObjColor = ObjBackColor;
			ActiveItemStyle = style;
			ObjBackColor = style.BackColor;
		}

		protected override void OnItemEditModeChanged()
		{
			base.OnItemEditModeChanged();
			if (EditMode && !FObjColor.IsEmpty)
			{
				ObjBackColor = FObjColor;
				FObjColor = Color.Empty;
			}
		}
	}
}
