/*
 * Shows one parameter value as a schema label made of prefix text, value, separator, unit and end
 * text, and colors the label by a status. SetValue takes a live reading and runs it through
 * GetFormatedValue. That call turns the raw string into display text in TextValue, fills
 * BinaryValues or ListValue from the BinaryValueVariants table, and picks a status, partly through
 * the VerifyValue threshold bands. SetValue then appends a snapshot to the bounded
 * StructLabelValue history and raises ValuesChanged. SetValueArch goes the other way through
 * GetUnFormatedValue, and GetText builds the shown string while OnItemStatusChanged maps the
 * status to one of the constructor's styles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data.SymbolSchema;
using System.Windows.Forms;

namespace ObvaTo.Forms
{
	public class SchemaItemLabelValue : SchemaItemLabel, IWritebleItem
	{
		/// <summary>
		/// Declared with new, so it hides an inherited member of the same name; code that
		/// subscribes through a base-class reference does not reach the event raised by SetValue
		/// and SetValueArch.
		/// </summary>
		public new event ValuesChangedEventHandler ValuesChanged;

		/// <summary>
		/// Three threshold pairs, GD, AG and RG, each with a lower and an upper bound, all read by
		/// VerifyValue. A null bound makes its comparison false, so that side of the band never
		/// triggers. By default each band spans 0 to 100.
		/// </summary>
		private double? FNGD = 0;
		private double? FVGD = 100;
		private double? FNAG = 0;
		private double? FVAG = 100;
		private double? FNRG = 0;
		private double? FVRG = 100;
		/// <summary>
		/// Status styles chosen by OnItemStatusChanged. They are built in the constructor after
		/// InitializeComponent, so they copy the designer font.
		/// </summary>
		internal SchemaItemStyle StyleDisabled;
		internal SchemaItemStyle StyleNotCriticalError;
		internal SchemaItemStyle StyleCriticalError;
		internal SchemaItemStyle StyleShowValue;
		internal SchemaItemStyle StyleBadFormat;
		internal SchemaItemStyle StyleHLDFormat;
		internal SchemaItemStyle StyleHLAGFormat;
		internal SchemaItemStyle StyleHLRGFormat;

        /// <summary>
        /// Byte arrays held per band and exposed through ImageSoundGD, ImageSoundAG and
        /// ImageSoundRG.
        /// </summary>
        byte[] imageSoundGD = null;
        byte[] imageSoundAG = null;
        byte[] imageSoundRG = null;

		/// <summary>
		/// In VerifyValue a band is skipped while its GDOnOff, AGOnOff or RGOnOff flag is false,
		/// even when the value lies outside its bounds.
		/// </summary>
		bool FEnableNGD = true;
		bool FEnableVGD = true;
        bool FGDOnOff = false;
		bool FEnableNAG = true;
		bool FEnableVAG = true;
        bool FAGOnOff = false;
		bool FEnableNRG = true;
		bool FEnableVRG = true;
        bool FRGOnOff = false;
		/// <summary>
		/// Shown in place of the value when IDParam is negative; the constructor also seeds Value
		/// with it.
		/// </summary>
		string FStartValue = "0";
		string FStartText = string.Empty;
		string FSeparator = string.Empty;
		string FEndText = string.Empty;
		/// <summary>
		/// FValue keeps the form returned by the format conversions, which for most formats is the
		/// raw input. TextValue holds what GetText displays. The two can differ, for example a list
		/// code and its label.
		/// </summary>
		string FValue = string.Empty;
		string FOldValue = string.Empty;
        /// <summary>
        /// Starts as Alarm and is reset to Alarm when edit mode is left; SetValue and SetValueArch
        /// store the pre-update status here.
        /// </summary>
        SchemaItemStatus FOldItemStatus = SchemaItemStatus.ItemStatusAlarm;
		string FUnit = string.Empty;
		bool FUseSpServerUnit = true;
		/// <summary>
		/// Decimal places used by GetText and GetValue for float values.
		/// </summary>
		int FDotDigitCount = 2;
		bool FConvertMeasureUnit;
		bool FReversBits;
		bool? FReversDescBits;
		/// <summary>
		/// Last non-null value and unit passed to SetValue or SetValueArch, kept even when
		/// formatting then fails.
		/// </summary>
		string FSpServerValue = string.Empty;
		string FSpServerUnit = string.Empty;
		ParamFormat FFormat = ParamFormat.FormatFloat;
		bool FAllowWrite;
		bool FAllowSave;
		int FBitNumber;

		string FValueToWrite = string.Empty;
		bool FDoWrite = false;
        internal TypeSummaryValue FSummariValue = TypeSummaryValue.TypeSummaryValueUnknown;
        internal bool FViewOnlyResult = false;

		DateTime FTimeVal = DateTime.Now;
		DateTime FOldTimeVal = DateTime.Now;

		/// <summary>
		/// Display text of the current value, written by both conversions and rewritten again by
		/// GetText when it rounds a float.
		/// </summary>
		internal string TextValue = string.Empty;

		/// <summary>
		/// Record refilled on each SetValue call and appended to StructLabelValue. Fields a call
		/// does not set keep what the previous call left, such as the value after an alarm.
		/// </summary>
		StructLabelValue FStructVal;

		/// <summary>
		/// Lock held while ListValue or BinaryValues are replaced, so readers that lock the same
		/// object see a complete set.
		/// </summary>
		public object RootSync = new object();

		/// <summary>
		/// History of SetValue snapshots, oldest first, trimmed against BufVal.
		/// </summary>
		public BindingList<StructLabelValue> StructLabelValue = new BindingList<StructLabelValue>();
        public BindingList<StructLabelValue> StructArchLabelValue = new BindingList<StructLabelValue>();
		
        /// <summary>
        /// BinaryValueVariants is the code-to-label table for the list and bit formats.
        /// GetFormatedValue sorts it by Code before each conversion, and the mirrored lookup under
        /// ReversDescBits depends on that order. BinaryValues receives the entries matched by the
        /// last conversion.
        /// </summary>
        internal List<PAMelvizaItemValue> BinaryValueVariants;
        internal List<PAMelvizaItemValue> BinaryValues;

        /// <summary>
        /// Entry matched by the last list conversion, or null when no code or label matched.
        /// </summary>
        public PAMelvizaItemValue ListValue;

        public int ViewTypeCode = 0;
        
        /// <summary>
        /// Limit for StructLabelValue: each SetValue removes the single oldest entry once the count
        /// exceeds it.
        /// </summary>
        public int BufVal = 1000;        

        private IContainer components;

		/// <summary>
		/// InitializeComponent must run first because it sets the bold font that every style below
		/// copies. Each style gets its own first color and the same light gray second color.
		/// Assigning StartValue to Value at the end fills FValue and draws the initial text.
		/// </summary>
		public SchemaItemLabelValue()
		{
			// Required for Windows Form Designer support
			InitializeComponent();

			ItemType = SchemaItemType.ParamLabel;

			StyleShowValue = new SchemaItemStyle("StyleShowValue", this, Color.FromArgb(0xFF, 0x00, 0x00, 0xC0), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleDisabled = new SchemaItemStyle("StyleDisabled", this, Color.FromArgb(0xFF, 0x80, 0x80, 0x80), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleCriticalError = new SchemaItemStyle("StyleCriticalError", this, Color.FromArgb(0xFF, 0x80, 0x00, 0x80), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleNotCriticalError = new SchemaItemStyle("StyleNotCriticalError", this, Color.FromArgb(0xFF, 0xFF, 0x00, 0xFF), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleBadFormat = new SchemaItemStyle("StyleBadFormat", this, Color.FromArgb(0xFF, 0xFF, 0x80, 0xFF), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleHLDFormat = new SchemaItemStyle("StyleHLDFormat", this, Color.FromArgb(0xFF, 0xC0, 0x00, 0x00), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleHLAGFormat = new SchemaItemStyle("StyleHLAGFormat", this, Color.FromArgb(0xFF, 0xFF, 0x00, 0x00), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));
			StyleHLRGFormat = new SchemaItemStyle("StyleHLRGFormat", this, Color.FromArgb(0xFF, 0xFF, 0x80, 0x80), Color.FromArgb(0xFF, 0xC0, 0xC0, 0xC0), new Font(Font, FontStyle.Bold));

			BinaryValueVariants = new List<PAMelvizaItemValue>();
			BinaryValues        = new List<PAMelvizaItemValue>();

			ReloadCursor();
			Value = StartValue;
		}
               
        /// <summary>
        /// Called by the SummariValue setter after a real change; it is empty here so derived
        /// labels can react.
        /// </summary>
        public virtual void SummariValueChanged()
		{

		}

        /// <summary>
        /// Called by every ViewOnlyResult assignment, even one that keeps the same value; empty
        /// here.
        /// </summary>
        public virtual void ViewOnlyResultValueChanged()
        {

        }
        /// <summary>
        /// Builds the no-value placeholder: three question marks, and for the float format the
        /// invariant decimal point plus one question mark per decimal place, so two places give
        /// "???.??". GetText produces the same text for a bound parameter whose TextValue is empty.
        /// </summary>
        public virtual string GetValue()
		{
			var s  = "";

			s += "???";
			if (FFormat == ParamFormat.FormatFloat)
			{
				if (FDotDigitCount > 0)
				{
					s += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
					
					for (var i = 0; i < FDotDigitCount; i++)
					{
						s += "?";
					}
				}
			}

			return s;
		}

        /// <summary>
        /// Composes the label text, with side effects: it can rewrite TextValue with a rounded
        /// float, and in edit mode it sets ItemStatus to Alarm. A disabled label outside edit mode
        /// shows nothing. Inside a table or graph only the caption is returned, never the value.
        /// </summary>
        public override string GetText()
		{
			if (!Enabled && !EditMode)
			{
				return string.Empty;
			}

            if (Parent is SchemaItemTbl || Parent is SchemaItemGrph)
            {
                // The system caption is used only when the schema asks for it and AsoiText is not
                // blank; otherwise DefaultText is used.
                if (FUzelSchema is { UseTxtSystemSchema: true } && !ObvaTo.StringHelper.IsNullOrWhiteSpace(AsoiText))
                {
					return AsoiText;
                }
                return DefaultText;
            }

            string s;
            // Same caption rule, but here the caption is followed by ": " and takes the place of
            // StartText.
            if (FUzelSchema is { UseTxtSystemSchema: true } && !ObvaTo.StringHelper.IsNullOrWhiteSpace(AsoiText))
            {
                s = AsoiText + ": ";
            }
            else
            {
                s = StartText;
            }

		    double? val = 0;

			// Three cases: a bound parameter (IDParam zero or more) with a value, a negative
			// IDParam, and a bound parameter still without a value, which gets the placeholder.
			if (!string.IsNullOrEmpty(TextValue) && IDParam >= 0)
			{
				if (Format == ParamFormat.FormatFloat)
				{
					val = StringHelper.StringToDouble(TextValue);
					
                    if (!val.HasValue)
					{
						s += TextValue;
					}
					else
					{
						// Math.Round uses banker's rounding by default, and F formatting then pads
						// with zeros: with two places 0.125 becomes 0.12 and 3 becomes 3.00. The
						// result is written back, so later reads of TextValue see the rounded
						// text.
						val = Math.Round((double) val, FDotDigitCount);
						TextValue = string.Format(CultureInfo.InvariantCulture, "{0:F" + FDotDigitCount + "}", val);
						s += TextValue;
					}
				}
				else
				{
					s += TextValue;
				}
			}
			else 
			{
				// With a negative IDParam, a float TextValue that parses is still shown rounded;
				// anything else falls back to StartValue.
				if (IDParam < 0)
				{
					if (Format == ParamFormat.FormatFloat)
					{
						val = StringHelper.StringToDouble(TextValue);
						
                        if (!val.HasValue)					
						{
							s += StartValue;
						}
						else
						{
							val = Math.Round((double) val, FDotDigitCount);
							TextValue = string.Format(CultureInfo.InvariantCulture, "{0:F" + FDotDigitCount + "}", val);
							s += TextValue;
						}
					}
					else
					{
						s += StartValue;
					}
				}
				else
				{
					s += "???";
					
					if (FFormat == ParamFormat.FormatFloat)
					{
						if (FDotDigitCount > 0)
						{
							s += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
	
							for (var i = 0; i < FDotDigitCount; i++)
							{
								s += "?";
							}
						}
					}
				}
			}

			s += Separator;

			// The unit is added only when UseSpServerUnit is on; Separator and EndText are always
			// appended, even when empty.
			s += FUseSpServerUnit ? FUnit : "";

			s += EndText;

			if (EditMode)
			{
				ItemStatus = SchemaItemStatus.ItemStatusAlarm;
			}

			return s;
		}       

        /// <summary>
        /// Applies a live reading. valueType picks the starting status and decides whether the
        /// value is reformatted; GetFormatedValue may then replace that status with its own
        /// verdict. Any exception is swallowed, so a failure partway through leaves the earlier
        /// steps applied and skips the later ones.
        /// </summary>
        public void SetValue(SchemaItemSetValueType valueType, string? newValue, string newUnit, bool real = true)
		{
		    try
			{
				// A null argument leaves the stored server value or unit unchanged; a non-null
				// unit also becomes the displayed unit.
				if (newValue != null)
                {
                    FSpServerValue = newValue;
                }

                if (newUnit != null)
                {
                    FSpServerUnit = newUnit;
                    FUnit = newUnit;
                }

                FOldValue = FValue;
				FOldItemStatus = ItemStatus;

                switch (valueType)
				{
					case SchemaItemSetValueType.TypeValue:
						// Updated is only the starting point, since GetFormatedValue overwrites
						// it, for instance with a band status or BadFormat. A null value leaves
						// FValue and TextValue untouched but still redraws.
						ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						if (newValue != null)
						{
						    FValue = GetFormatedValue(ItemStatus, FFormat, newValue);
						}

						ElemTextBox.Text = GetText();
						break;
					case SchemaItemSetValueType.TypeAlarm:
						// An alarm changes only the status; FValue, TextValue and the shown text
						// stay as they were.
						ItemStatus = SchemaItemStatus.ItemStatusAlarm;
						break;
					case SchemaItemSetValueType.TypeNoData:
						// No-data with a null value reaches GetFormatedValue's null branch, which
						// sets CorrectCritical and clears TextValue. A bound parameter then shows
						// the placeholder.
						ItemStatus = SchemaItemStatus.ItemStatusCorrect;
                        FValue = GetFormatedValue(ItemStatus, FFormat, newValue);
                        ElemTextBox.Text = GetText();

						break;
					case SchemaItemSetValueType.TypeNoDataNotCritical:
						ItemStatus = SchemaItemStatus.ItemStatusNotCorrect;
						break;
					case SchemaItemSetValueType.TypeNoDataCritical:
						ItemStatus = SchemaItemStatus.ItemStatusCorrectCritical;
						break;
				}

				FStructVal.idItem = IDItem;
				FStructVal.idParam = IDParam;
				FStructVal.idEquipAsoi = EquipIdAsoi;

                if (valueType != SchemaItemSetValueType.TypeAlarm)
                {
                    // A blank input is recorded as an empty value; for an alarm the record keeps
                    // the value from the previous call.
                    FStructVal.value = StringHelper.IsNullOrWhiteSpace(newValue) ? string.Empty : FValue;
                }

                FStructVal.statusVal = ItemStatus;

                // For Ctt and Ttt parameters the time is not refreshed, so both the record and
                // FTimeVal keep the earlier time.
                if (TypeParamMelviza != ParamMelvizaTypeEnum.Ctt && TypeParamMelviza != ParamMelvizaTypeEnum.Ttt)
                {
                    FStructVal.timeVal = DateTime.Now;
                }

                FStructVal.unit = FUnit;
				FStructVal.separator = FSeparator;

				StructLabelValue.Add(FStructVal);
				
                FOldTimeVal = FTimeVal;
				
                if (TypeParamMelviza != ParamMelvizaTypeEnum.Ctt && TypeParamMelviza != ParamMelvizaTypeEnum.Ttt)
                {
                    FTimeVal = FStructVal.timeVal;
                }

                // Only one entry is dropped per call, which caps the list at BufVal while BufVal
                // stays fixed; with BufVal 1000, the 1001st add removes the oldest entry.
                if (StructLabelValue.Count > BufVal)
                {
                    StructLabelValue.RemoveAt(0);
                }

                // Passing real as false updates the display and the history without raising
                // ValuesChanged.
                if (real && ValuesChanged != null)
                {
                    ValuesChanged(this, new EventArgs());
                }

                FError.FErrorText.Remove(0, FError.FErrorText.Length);
            }
			catch
			{
			}
		}

        /// <summary>
        /// Applies a reading given in display form. GetUnFormatedValue converts it back, and then
        /// the status passed in replaces whatever status the conversion chose. ValuesChanged is
        /// always raised here, nothing is added to StructLabelValue, and exceptions are swallowed.
        /// </summary>
        public void SetValueArch(SchemaItemStatus newItemStatus, string? newValue, string newUnit)
        {
            try
            {
                if (newValue != null)
                {
                    FSpServerValue = newValue;
                }

                if (newUnit != null)
                {
                    FSpServerUnit = newUnit;
                    FUnit = newUnit;
                    FValue = newValue;
                }

                FOldValue = FValue;
                FOldItemStatus = ItemStatus;

                TextValue = newValue;
                FValue = GetUnFormatedValue(ItemStatus, FFormat, newValue);
                ItemStatus = newItemStatus;

                if (ValuesChanged != null)
                {
                    ValuesChanged(this, new EventArgs());
                }

                // The redraw comes after the event, so handlers run before the text box shows the
                // new value.
                ElemTextBox.Text = GetText();
            }
            catch
            {

            }
        }
                     
        /// <summary>
        /// Grades a value against the bands in the fixed order GD, AG, RG and returns the first
        /// switched-on band whose bound is reached. The bounds are inclusive. With bounds 0 and 100
        /// and GD on, both 0 and 100 give HLDFormat, while 50 gives Updated. The value is graded
        /// only if it equals TextValue read as a number; otherwise, or on an exception, the result
        /// is BadFormat.
        /// </summary>
        SchemaItemStatus VerifyValue(double val, double tkorr = 1.0)
		{
		    try
			{
				if (StringHelper.StringToDouble(TextValue) == val)
                {
                    // tkorr multiplies both bounds: with tkorr 2 and FVGD 100, the upper limit
                    // becomes 200.
                    if (val <= FNGD * tkorr || val >= FVGD * tkorr)
                    {
                        if (FGDOnOff)
                            return SchemaItemStatus.ItemStatusHLDFormat;
                    }

                    if (val <= FNAG * tkorr || val >= FVAG * tkorr)
                    {
                        if (FAGOnOff)
                            return SchemaItemStatus.ItemStatusHLAGFormat;
                    }

                    if (val <= FNRG * tkorr || val >= FVRG * tkorr)
                    {
                        if (FRGOnOff)
                            return SchemaItemStatus.ItemStatusHLRGFormat;
                    }
                    return SchemaItemStatus.ItemStatusUpdated;
                }
			}
			catch {}

		    return SchemaItemStatus.ItemStatusBadFormat;
        }

        /// <summary>
        /// Converts a raw string into display form. TextValue gets the text to show, BinaryValues
        /// or ListValue get the matched entries, and ItemStatus starts as valueType before a
        /// verdict replaces it. The return value is the raw form: usually newValue itself, the
        /// extracted bit for bit formats, and null when a check fails before s is assigned. Any
        /// exception gives BadFormat.
        /// </summary>
        public string GetFormatedValue(SchemaItemStatus valueType, ParamFormat format, string? newValue, double tkorr = 1.0)
		{
			string? s = null;
			var  i  = 0;
			long l;
		    double? val;
			StringBuilder sb = null;
			
			// Sorted on every call, so the lookups below see Code order, including the mirrored
			// index used when ReversDescBits is true.
			BinaryValueVariants = BinaryValueVariants
				.OrderBy(bvv => bvv.Code)
				.ToList();

			// Null input means no data: the status becomes CorrectCritical, TextValue is cleared,
			// and null is returned.
			if (newValue == null)
			{
				ItemStatus = SchemaItemStatus.ItemStatusCorrectCritical;
				s = newValue;
				TextValue = s;				
				return s;
			}
			
			try
			{
				ItemStatus = valueType;
				
				switch (format)
				{
					case ParamFormat.FormatUnknown:
						s = newValue;
						TextValue = s;
						break;
					case ParamFormat.FormatListNumber:
						// A non-integer code fails before s is assigned, so null is returned.
						if (!int.TryParse(newValue, out i))
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						var ii = i;
						var find = false;

						s = newValue;
						TextValue = s;

						// Example: input "3" with a variant of Code 3 shows that variant's Value
						// and sets ListValue, while "3" is still returned. An unknown code shows
						// the number itself and clears ListValue.
						for (var j = 0; j < BinaryValueVariants.Count; j++)
						{
							if (BinaryValueVariants[j].Code == ii)
							{
								TextValue = BinaryValueVariants[j].Value;
								lock (RootSync)
								{
									find = true;
									ListValue = BinaryValueVariants[j];
									break;
								}
							}
						}

						if (!find)
						{
							lock (RootSync)
							{
								ListValue = null;
							}
						}

						break;
					case ParamFormat.FormatBinary1:
					case ParamFormat.FormatBinary2:
					case ParamFormat.FormatBinary3:
						sb = new StringBuilder();

						sb.Append(newValue);
						s = sb.ToString();
						TextValue = s;

						sb.Length = 0;

						// Binary1 takes a decimal integer and expands it to bits, so "5" becomes
						// "101"; Binary2 and Binary3 take the bit string as given.
						if (format == ParamFormat.FormatBinary1)
						{
							if (!int.TryParse(newValue, out i))
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
								return s;
							}

							sb.Append(Convert.ToString(i, 2));
						}
						else
						{
							sb.Append(newValue);
						}

						// Characters for a clear and a set bit: 0 and 1, or - and X for Binary3.
						var cv = '0';
						var cr = '1';
						
                        switch (format)
						{
							case ParamFormat.FormatBinary1:
								cv = '0';
								cr = '1';
								break;
							case ParamFormat.FormatBinary2:
								cv = '0';
								cr = '1';
								break;
							case ParamFormat.FormatBinary3:
								cv = '-';
								cr = 'X';
								break;
						}

						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}
						
                        // Any other character rejects the whole value, so "10a1" gives BadFormat
                        // and TextValue stays the raw input.
                        for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] != cv && sb[j] != cr)
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
								return s;
							}
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							// Bits are numbered from the right: in "101" the set characters are
							// bits 2 and 0, so the variants with Code 2 and Code 0 are collected.
							// When ReversDescBits is true, each match is replaced by its mirror in
							// the sorted table, at index Count - k - 1.
							for (var j = 0; j < sb.Length; j++)
							{
								if ((format == ParamFormat.FormatBinary1 && sb[j] == '1') ||
								    (format == ParamFormat.FormatBinary2 && sb[j] == '1') || (format == ParamFormat.FormatBinary3 && sb[j] == 'X'))
								{
									for (var k = 0; k < BinaryValueVariants.Count; k++)
									{
										if (BinaryValueVariants[k].Code == sb.Length - j - 1)
										{
											if (!FReversDescBits.HasValue || !FReversDescBits.Value)
											{
												BinaryValues.Add(BinaryValueVariants[k]);
											}
											else
											{
                                                BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
											}
										}
									}
								}
							}

							// Reversal happens after the lookup, so it changes only the displayed
							// string, not which variants were collected.
							if (ReversBits)
							{
								for (var j = 0; j < sb.Length/2; j++)
								{
									var ch = sb[j];
									sb[j] = sb[sb.Length - j - 1];
									sb[sb.Length - j - 1] = ch;
								}
							}
						}
						
                        // X and - are normalised to 1 and 0, so Binary3 shows the same digits as
                        // Binary1 and Binary2.
                        TextValue = sb.ToString();
						TextValue = TextValue.Replace('X', '1');
						TextValue = TextValue.Replace('-', '0');
						// The bit string is graded as a decimal number: "101" is checked as one
						// hundred and one, so with default bounds and GD on it falls in the GD
						// band.
						val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							ItemStatus = VerifyValue((double)val, 1.0);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					case ParamFormat.FormatBinary4:
						sb = new StringBuilder();
						
                        sb.Append(newValue);
						s = sb.ToString();
						TextValue = s;

						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						// Binary4 accepts digits, uppercase letters, spaces and dashes; a dash
						// marks an empty position.
						for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] != ' ' && sb[j] != '-')
							{
								if ((sb[j] < '0' || sb[j] > '9') && (sb[j] < 'A' || sb[j] > 'Z'))
								{
									ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
									return s;
								}
							}
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							var cnt = 0;

						    // Spaces are removed first, then positions are counted from the left
						    // starting at 0. Every position except a dash, including a 0, collects
						    // the variants with that Code, so "A-C" gives codes 0 and 2.
						    sb = sb.Replace(" ", "");
							for (var j = 0; j < sb.Length; j++)
							{
								if(sb[j] != '-' && sb[j] != ' ') 
								for (var k = 0; k < BinaryValueVariants.Count; k++)
								{
									if (BinaryValueVariants[k].Code == cnt)
									{
										if (!FReversDescBits.HasValue || !FReversDescBits.Value)
										{
											BinaryValues.Add(BinaryValueVariants[k]);
										}
										else
										{
                                            BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
										}
									}
								}
								cnt++;
							}

							if (ReversBits)
							{
								for (var j = 0; j < sb.Length/2; j++)
								{
									var ch = sb[j];
									sb[j] = sb[sb.Length - j - 1];
									sb[sb.Length - j - 1] = ch;
								}
							}
						}
						
                        // After the lookup, each position other than a dash or 0 is shown as 1 and
                        // each dash as 0, so "A-C" displays as "101".
                        for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] != '-' && sb[j] != ' ' && sb[j] != '0')
							{
								sb[j] = '1';
							}
						}

						TextValue = sb.ToString();
						TextValue = TextValue.Replace('-', '0');
						val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							ItemStatus = VerifyValue((double)val, 1.0);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					case ParamFormat.FormatBinary5:
						sb = new StringBuilder();
						
                        sb.Append(newValue);
						s = sb.ToString();
						TextValue = s;
						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						// Binary5 accepts decimal digits only.
						for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] < '0' || sb[j] > '9')
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
								return s;
							}
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							var cnt = 0;
							for (var j = 0; j < sb.Length; j++)
							{
                                // Each digit d at position j from the left yields code (Length - j
                                // - 1) * 10 + d, which gives each position its own block of ten
                                // codes: "27" gives 12 and 7.
                                if (int.TryParse(sb[j].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                                {
								    i = (sb.Length - cnt - 1)*10 + i;
								    for (var k = 0; k < BinaryValueVariants.Count; k++)
								    {
									    if (BinaryValueVariants[k].Code == i)
									    {
										    if (!FReversDescBits.HasValue || !FReversDescBits.Value)
										    {
											    BinaryValues.Add(BinaryValueVariants[k]);
										    }
										    else
										    {
                                                BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
										    }
									    }
								    }

								    cnt++;
                                }
							}

							if (ReversBits)
							{
								for (var j = 0; j < sb.Length/2; j++)
								{
									var ch = sb[j];
									sb[j] = sb[sb.Length - j - 1];
									sb[sb.Length - j - 1] = ch;
								}
							}

						}

						
						// The digit string, reversed if ReversBits is set, is shown and graded as
						// it is.
						TextValue = sb.ToString();
						val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							ItemStatus = VerifyValue((double)val, 1.0);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					case ParamFormat.FormatBinary8:
					case ParamFormat.FormatBinaryReverse:
						sb = new StringBuilder();

						// BinaryReverse drops dashes; both formats then read the text as uppercase
						// hexadecimal.
						if (format == ParamFormat.FormatBinaryReverse)
						{
							newValue = newValue.Replace("-", "");
						}

						sb.Append(newValue);
						s = sb.ToString();
						TextValue = s;
						
                        for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] < '0' || sb[j] > '9')
							{
								if (sb[j] != 'A' && sb[j] != 'B' && sb[j] != 'C' && sb[j] != 'D' && sb[j] != 'E' && sb[j] != 'F')
								{
									ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
									return s;
								}
							}
						}

						// The character check rejects lowercase letters before parsing. The parse
						// can still fail, for example on empty text or on a value too large for a
						// long.
						if (!long.TryParse(sb.ToString(), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out l))
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						sb.Length = 0;
						// The hexadecimal value becomes its binary digits: "A" is 10, shown as
						// "1010", which collects codes 3 and 1 by the same right-to-left numbering
						// as Binary1.
						sb.Append(Convert.ToString(l, 2));

						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							var cnt = 0;
							
                            for (var j = 0; j < sb.Length; j++)
							{
								if (sb[j] == '1')
								{
									for (var k = 0; k < BinaryValueVariants.Count; k++)
									{
										if (BinaryValueVariants[k].Code == sb.Length - cnt - 1)
										{
											if (!FReversDescBits.HasValue || !FReversDescBits.Value)
											{
												BinaryValues.Add(BinaryValueVariants[k]);
											}
											else
											{
                                                BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
											}
										}
									}
								}
								cnt++;
							}

							if (ReversBits)
							{
								for (var j = 0; j < sb.Length/2; j++)
								{
									var ch = sb[j];
									sb[j] = sb[sb.Length - j - 1];
									sb[sb.Length - j - 1] = ch;
								}
							}
						}
						
                        TextValue = sb.ToString();
						val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							// Only this branch passes the caller's tkorr to VerifyValue; the
							// others use 1.
							ItemStatus = VerifyValue((double)val, tkorr);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					case ParamFormat.FormatFloat:						
						s = newValue;
						TextValue = s;
						val = StringHelper.StringToDouble(TextValue);

                        // Non-blank text that does not parse is BadFormat; blank text keeps the
                        // status passed in and is not graded.
                        if (!StringHelper.IsNullOrWhiteSpace(newValue) && !val.HasValue)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							TextValue = s;
							return s;
						}

						s = newValue;

						TextValue = s;
						if (val.HasValue)
						{
							ItemStatus = VerifyValue((double)val);
						}
						break;
					case ParamFormat.FormatBitNumber:
						// Convert.ToInt32 throws on non-numeric text, and the catch turns that
						// into BadFormat with null returned. The selected bit is isolated: 6 with
						// BitNumber 1 gives 6 & 2 = 2, shifted down to 1.
						i = Convert.ToInt32(newValue);

						s = ((i & (1 << BitNumber)) >> BitNumber).ToString();
						TextValue = s;
						
                        // The single extracted bit always parses, so this branch reports Updated
                        // without grading against the bands.
                        if (int.TryParse(TextValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						{
							ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						
                        break;
					case ParamFormat.FormatDiscretRusEN:
						i = Convert.ToInt32(newValue);
						s = ((i & (1 << BitNumber)) >> BitNumber).ToString();
						
                        TextValue = s;
						
                        if (int.TryParse(TextValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						{
							ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						
                        // The returned raw bit stays "1" or "0"; only the displayed TextValue
                        // becomes the Cyrillic on or off label.
                        if (TextValue == "1")
                        {
                            TextValue = "Вкл.";
                        }

                        if (TextValue == "0")
                        {
                            TextValue = "Выкл.";
                        }
						break;
					case ParamFormat.FormatDiscretEngRus:
						i = Convert.ToInt32(newValue);
						s = ((i & (1 << BitNumber)) >> BitNumber).ToString();
						
                        TextValue = s;
						
                        if (int.TryParse(TextValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
						{
							ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						
                        // Same mapping as the branch above, with the English On and Off labels.
                        if (TextValue == "1")
                        {
                            TextValue = "On";
                        }

                        if (TextValue == "0")
                        {
                            TextValue = "Off";
                        }
						break;
				}
			}
			catch
			{
				ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
			}

			return s;
		}

        /// <summary>
        /// Inverse direction of GetFormatedValue, used by SetValueArch. It takes display text and
        /// returns the raw form, while TextValue keeps the display text and BinaryValues or
        /// ListValue are rebuilt. ItemStatus starts as valueType and gets the same kinds of verdict
        /// as in the forward conversion.
        /// </summary>
        public string GetUnFormatedValue(SchemaItemStatus valueType, ParamFormat format, string? newValue)
        {
            string? s = null;
            int i = 0;
            double? val;
            // Symbols for Binary4 output: a set position x is written as chars[x], so the first
            // position shows 1 and the tenth shows A.
            string chars = "123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            StringBuilder sb = null;

            if (newValue == null)
            {
                ItemStatus = SchemaItemStatus.ItemStatusCorrectCritical;
                s = newValue;
                TextValue = s;
                return s;
            }

            try
            {
                ItemStatus = valueType;

                switch (format)
                {
                    case ParamFormat.FormatUnknown:
                        s = newValue;
                        TextValue = s;
                        break;
                    case ParamFormat.FormatListNumber:
                        bool find = false;

                        s = newValue;
                        TextValue = s;

                        for (int j = 0; j < BinaryValueVariants.Count; j++)
                        {
                            // Matches on the label text and returns its code: the label of a Code
                            // 3 variant gives "3". An unknown label is returned as given and
                            // clears ListValue.
                            if (BinaryValueVariants[j].Value.ToString() == newValue)
                            {
                                i = BinaryValueVariants[j].Code;
                                s = i.ToString();
                                lock (RootSync)
                                {
                                    find = true;
                                    ListValue = BinaryValueVariants[j];
                                    break;
                                }
                            }
                        }

                        if (!find)
                        {
                            lock (RootSync)
                            {
                                ListValue = null;
                            }
                        }
                        break;

                    case ParamFormat.FormatBinary1:
					case ParamFormat.FormatBinary2:
					case ParamFormat.FormatBinary3:
                    case ParamFormat.FormatBinary4:
					case ParamFormat.FormatBinary8:						
                    case ParamFormat.FormatBinaryReverse:

						s         = newValue;
						TextValue = s;
						sb = new StringBuilder();
						sb.Length = 0;
						
                        sb.Append(newValue);

						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}
                        
                        // Every bit format expects plain 0 and 1 here, whatever symbols its
                        // forward form used.
                        for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] != '0' && sb[j] != '1')
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
								return s;
							}
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							
                            i = 0;
							
                            // Unlike the forward conversion, reversal comes before the lookup, so
                            // a string that was reversed for display is turned back before its
                            // bits are numbered.
                            if (ReversBits)
                            {
                                for (var j = 0; j < sb.Length / 2; j++)
                                {
                                    var ch = sb[j];
                                    sb[j] = sb[sb.Length - j - 1];
                                    sb[sb.Length - j - 1] = ch;
                                }
                            }

                            for (var j = 0; j < sb.Length; j++)
							{
								if (sb[j] == '1')
								{
									for (var k = 0; k < BinaryValueVariants.Count; k++)
									{
										if (BinaryValueVariants[k].Code == sb.Length - j - 1)
										{
											if (!FReversDescBits.HasValue || !FReversDescBits.Value)
											{
												BinaryValues.Add(BinaryValueVariants[k]);
											}
											else
											{
                                                BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
											} 
										}
									}
									// i accumulates the integer value of the set bits, numbered
									// from the right: "101" gives 4 + 1 = 5.
									i += 1 << (sb.Length - j - 1);
								}
							}

							// Output per format: Binary1 gives decimal ("101" to "5"), Binary2 the
							// bits, and Binary3 X and - for 1 and 0. Binary8 and BinaryReverse
							// give decimal through a 64-bit parse, not hexadecimal. Binary4 gives
							// one symbol or dash per position, so "101" becomes "1-3".
							switch (format)
							{
								case ParamFormat.FormatBinary1:
									s = i.ToString();
									break;
								case ParamFormat.FormatBinary2:
									s = sb.ToString();
									break;
								case ParamFormat.FormatBinary3:
									s = sb.ToString();
									s = s.Replace('1', 'X');
									s = s.Replace('0', '-');
									break;
								case ParamFormat.FormatBinary8:
								case ParamFormat.FormatBinaryReverse:
									s = Convert.ToInt64(sb.ToString(), 2).ToString();
									break;
								case ParamFormat.FormatBinary4:
									s = "";
									for (int x = 0; x < sb.Length; x++)
									{
										if (sb[x] == '1')
										{
											s += chars[x].ToString();
										}
										else
										{
											s += "-";
										}
									}
									break;
							}
						}
						
                        // Grading uses TextValue, the incoming display text, not the converted
                        // output.
                        val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							ItemStatus = VerifyValue((double)val);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					
                    case ParamFormat.FormatBinary5:
						sb = new StringBuilder();
						
                        sb.Append(newValue);
						s = sb.ToString();
						TextValue = s;

						if (sb.Length == 0)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						for (var j = 0; j < sb.Length; j++)
						{
							if (sb[j] < '0' || sb[j] > '9')
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
								return s;
							}
						}

						lock (RootSync)
						{
							BinaryValues.Clear();
							var cnt = 0;

							if (ReversBits)
							{
								for (var j = 0; j < sb.Length/2; j++)
								{
									var ch = sb[j];
									sb[j] = sb[sb.Length - j - 1];
									sb[sb.Length - j - 1] = ch;
								}
							}

							// Same code scheme as the forward Binary5 branch, (Length - j - 1) *
							// 10 + digit, but applied after any reversal.
							for (var j = 0; j < sb.Length; j++)
							{
                                if (int.TryParse(sb[j].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
                                {
								    i = (sb.Length - cnt - 1)*10 + i;
								    for (var k = 0; k < BinaryValueVariants.Count; k++)
								    {
									    if (BinaryValueVariants[k].Code != i) continue;
									    if (!FReversDescBits.HasValue || !FReversDescBits.Value)
									    {
										    BinaryValues.Add(BinaryValueVariants[k]);
									    }
									    else
									    {
                                            BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - k - 1]);
									    }
								    }
								    cnt++;
                                }
							}
						}
						
                        TextValue = sb.ToString();
						val = StringHelper.StringToDouble(TextValue);

						if (!StringHelper.IsNullOrWhiteSpace(TextValue) && val.HasValue)
						{
							ItemStatus = VerifyValue((double)val);
						}
						else
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
						}
						break;
					
                    case ParamFormat.FormatFloat:
						s = newValue;
						TextValue = s;
						val = StringHelper.StringToDouble(TextValue);

                        // Floats pass through unchanged; only non-blank text that does not parse
                        // is rejected.
                        if (!StringHelper.IsNullOrWhiteSpace(newValue) && !val.HasValue)
						{
							ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							return s;
						}

						s = newValue;
						TextValue = s;

						if (val.HasValue)
						{
							ItemStatus = VerifyValue((double)val);
						}
						break;
					
                    // Bit numbers pass through unchanged and are always Updated.
                    case ParamFormat.FormatBitNumber:
						s = newValue;
						TextValue = s;
						ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						break;
					
                    case ParamFormat.FormatDiscretRusEN:
						s = newValue;
						TextValue = s;
						ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						// Only the exact Cyrillic labels map back to 1 and 0; any other text is
						// BadFormat and is returned as given.
						if (newValue == "Вкл.")
						{
							s = "1";
						}
						else
						{
							if (newValue == "Выкл.")
							{
								s = "0";
							}
							else
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							}
						}
						break;
					
                    case ParamFormat.FormatDiscretEngRus:
						s = newValue;
						TextValue = s;
						ItemStatus = SchemaItemStatus.ItemStatusUpdated;
						if (newValue == "On")
						{
							s = "1";
						}
						else
						{
							if (newValue == "Off")
							{
								s = "0";
							}
							else
							{
								ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
							}
						}
						break;
				}
			}
			catch
			{
				ItemStatus = SchemaItemStatus.ItemStatusBadFormat; // bad format
			}

			return s;
		}

        #region Свойства

        /// <summary>
        /// Band bounds are read by VerifyValue on its next call. Each setter calls
        /// OnLocationChanged(null) only on a real change, and nullable comparison treats null to
        /// null as no change.
        /// </summary>
        public double? VGD
		{
			get 
			{ 
				return FVGD; 
			}
			set
			{
				if (FVGD != value)
				{
					FVGD = value;
					OnLocationChanged(null);
				}
			}
		}

		public double? NGD
		{
			get 
			{ 
				return FNGD; 
			}
			set
			{
				if (FNGD != value)
				{
					FNGD = value;
					OnLocationChanged(null);
				}
			}
		}

        /// <summary>
        /// Arrays are compared by reference, so assigning a new array with the same bytes still
        /// counts as a change.
        /// </summary>
        public byte[] ImageSoundGD
        {
            get
            {
                return imageSoundGD;
            }
            set
            {
               
                if (imageSoundGD != value)
                {
                    imageSoundGD = value;
                    OnLocationChanged(null);
                }
            }
        }

        public double? VAG
		{
			get 
			{ 
				return FVAG; 
			}
			set
			{
				if (FVAG != value)
				{
					FVAG = value;
					OnLocationChanged(null);
				}
			}
		}

		public double? NAG
		{
			get 
			{ 
				return FNAG; 
			}
			set
			{
				if (FNAG != value)
				{
					FNAG = value;
					OnLocationChanged(null);
				}
			}
		}

        public byte[] ImageSoundAG
        {
            get
            {
                return imageSoundAG;
            }
            set
            {

                if (imageSoundAG != value)
                {
                    imageSoundAG = value;
                    OnLocationChanged(null);
                }
            }
        }
		
        public double? VRG
		{
			get 
			{ 
				return FVRG; 
			}
			set
			{
				if (FVRG != value)
				{
					FVRG = value;
					OnLocationChanged(null);
				}
			}
		}

		public double? NRG
		{
			get 
			{ 
				return FNRG; 
			}
			set
			{
				if (FNRG != value)
				{
					FNRG = value;
					OnLocationChanged(null);
				}
			}
		}

        public byte[] ImageSoundRG
        {
            get
            {
                return imageSoundRG;
            }
            set
            {

                if (imageSoundRG != value)
                {
                    imageSoundRG = value;
                    OnLocationChanged(null);
                }
            }
        }
		
        public bool EnableVGD
		{
			get
			{
				return FEnableVGD;
			}
			set
			{
				if (FEnableVGD != value)
				{
					FEnableVGD = value;
					OnLocationChanged(null);
				}
			}
		}

		public bool EnableNGD
		{
			get
			{
				return FEnableNGD;
			}
			set
			{
				if (FEnableNGD != value)
				{
					FEnableNGD = value;
					OnLocationChanged(null);
				}
			}
		}

		public bool EnableVRG
		{
			get
			{
				return FEnableVRG;
			}
			set
			{
				if (FEnableVRG != value)
				{
					FEnableVRG = value;
					OnLocationChanged(null);
				}
			}
		}

		public bool EnableNRG
		{
			get
			{
				return FEnableNRG;
			}
			set
			{
				if (FEnableNRG != value)
				{
					FEnableNRG = value;
					OnLocationChanged(null);
				}
			}
		}

		public bool EnableVAG
		{
			get
			{
				return FEnableVAG;
			}
			set
			{
				if (FEnableVAG != value)
				{
					FEnableVAG = value;
					OnLocationChanged(null);
				}
			}
		}

		public bool EnableNAG
		{
			get
			{
				return FEnableNAG;
			}
			set
			{
				if (FEnableNAG != value)
				{
					FEnableNAG = value;
					OnLocationChanged(null);
				}
			}
		}

        /// <summary>
        /// These switches decide in VerifyValue whether a band may produce its highlight status.
        /// </summary>
        public bool GDOnOff
        {
            get
            {
                return FGDOnOff;
            }
            set
            {
                if (FGDOnOff != value)
                {
                    FGDOnOff = value;
                    OnLocationChanged(null);
                }
            }
        }

        public bool AGOnOff
        {
            get
            {
                return FAGOnOff;
            }
            set
            {
                if (FAGOnOff != value)
                {
                    FAGOnOff = value;
                    OnLocationChanged(null);
                }
            }
        }

        public bool RGOnOff
        {
            get
            {
                return FRGOnOff;
            }
            set
            {
                if (FRGOnOff != value)
                {
                    FRGOnOff = value;
                    OnLocationChanged(null);
                }
            }
        }
		
        /// <summary>
        /// For a negative IDParam the new start value is also pushed into Value, which redraws the
        /// text; a bound parameter keeps its current value.
        /// </summary>
        public string StartValue
		{
			get
			{
				return FStartValue;
			}
			set
			{
				if (FStartValue != value)
				{
					FStartValue = value;
 
                    if (IDParam < 0)
  					{
  						Value = value;
  					}

					OnLocationChanged(null);
				}
			}
		}

		/// <summary>
		/// Text-bearing setters redraw ElemTextBox through GetText before calling
		/// OnLocationChanged.
		/// </summary>
		public string StartText
		{
			get
			{
				return FStartText;
			}
			set
			{
				if (FStartText != value)
				{
					FStartText = value;
					ElemTextBox.Text = GetText();
					OnLocationChanged(null);
				}
			}
		}

		public string Separator
		{
			get
			{
				return FSeparator;
			}
			set
			{
				if (FSeparator != value)
				{
					FSeparator = value;
					ElemTextBox.Text = GetText();
					OnLocationChanged(null);
				}
			}
		}

		public string EndText
		{
			get
			{
				return FEndText;
			}
			set
			{
				if (FEndText != value)
				{
					FEndText = value;
					ElemTextBox.Text = GetText();
					OnLocationChanged(null);
				}
			}
		}
		
        /// <summary>
        /// No equality check: each assignment stores the value as given, with no format conversion,
        /// and redraws.
        /// </summary>
        public string Value
		{
			get
			{
				return FValue;
			}
			set
			{
				FValue = value;
 				ElemTextBox.Text = GetText();
			}
		}

		public string Unit
		{
			get
			{
				return FUnit;
			}
			set
			{
				if (FUnit != value)
				{
					FUnit = value;
					ElemTextBox.Text = GetText();
					OnLocationChanged(null);
				}
			}
		}

		public bool UseSpServerUnit
		{
			get
			{
				return FUseSpServerUnit;
			}
			set
			{
				if (FUseSpServerUnit != value)
				{
					FUseSpServerUnit = value;

                    ElemTextBox.Text = GetText();
                    OnLocationChanged(null);
				}
			}
		}

		/// <summary>
		/// Redraws the text on change but does not call OnLocationChanged.
		/// </summary>
		public bool ConvertMeasureUnit
		{
			get
			{
				return FConvertMeasureUnit;
			}
			set
			{
				if (FConvertMeasureUnit != value)
				{
					FConvertMeasureUnit = value;

					ElemTextBox.Text = GetText();
				}
			}
		}

		public TypeSummaryValue SummariValue
		{
            get
            {
                return FSummariValue;
            }
            set
            {
                if (FSummariValue != value)
                {
                    FSummariValue = value;
					SummariValueChanged();
					OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Unlike the other setters this one has no change check, so every assignment runs the hook
        /// and OnLocationChanged.
        /// </summary>
        public bool ViewOnlyResult
        {
            get
            {
                return FViewOnlyResult;
            }
            set
            {
                FViewOnlyResult = value;
				ViewOnlyResultValueChanged();
				OnLocationChanged(null);
            }
        }

        /// <summary>
        /// A new format redraws with the current TextValue, which was converted under the old
        /// format, and then refreshes the cursor.
        /// </summary>
        public ParamFormat Format
		{
			get
			{
				return FFormat;
			}
			set
			{
				if (FFormat != value)
				{
					FFormat = value;
					OnLocationChanged(null);
					ElemTextBox.Text = GetText();
					ReloadCursor();
				}
			}
		}

		/// <summary>
		/// Affects only the float rounding in GetText and the length of the placeholder.
		/// </summary>
		public int DotDigitCount
		{
			get
			{
				return FDotDigitCount;
			}
			set
			{
				if (FDotDigitCount != value)
				{
                    FDotDigitCount = value;
					OnLocationChanged(null);
					ElemTextBox.Text = GetText();
				}
			}
		}

		/// <summary>
		/// Read by the bit conversions: the forward ones reverse the display string after
		/// collecting variants, the backward one before.
		/// </summary>
		public bool ReversBits
		{
			get
			{
				return FReversBits;
			}
			set
			{
				if (FReversBits != value)
				{
					FReversBits = value;
					OnLocationChanged(null);
				}
			}
		}

        /// <summary>
        /// Null and false both keep the direct lookups; only true switches to mirrored entries.
        /// This setter calls OnChanged rather than OnLocationChanged.
        /// </summary>
        public bool? ReversDescBits
        {
            get
            {
                return FReversDescBits;
            }
            set
            {
                if (FReversDescBits != value)
                {
                    FReversDescBits = value;
                    OnChanged();
                }
            }
        }

        public string SpServerValue
		{
			get
			{
				return FSpServerValue;
			}
			set
			{
				if (FSpServerValue != value)
				{
					FSpServerValue = value;
					OnLocationChanged(null);
				}
			}
		}

        public bool DoWrite
        {
            get
            {
                return FDoWrite;
            }
            set
            {
                FDoWrite = value;
            }
        }

        /// <summary>
        /// Also updates the cursor and the background icon through OnItemAllowWriteChanged.
        /// </summary>
        public bool AllowWrite
		{
			get
			{
				return FAllowWrite;
			}
			set
			{
				if (FAllowWrite != value)
				{
					FAllowWrite = value;
					OnLocationChanged(null);
					OnItemAllowWriteChanged();
				}
			}
		}

		public bool AllowSave
		{
			get
			{
				return FAllowSave;
			}
			set
			{
				if (FAllowSave != value)
				{
					FAllowSave = value;
					OnLocationChanged(null);
					OnItemAllowSaveChanged();
				}
			}
		}

		/// <summary>
		/// Bit chosen by the bit-number and discrete formats, where bit 0 is the lowest.
		/// </summary>
		public int BitNumber
		{
			get
			{
				return FBitNumber;
			}
			set
			{
				if (FBitNumber != value)
				{
					FBitNumber = value;
					OnLocationChanged(null);
				}
			}
		}

		public string ValueToWrite
		{
			get
			{
				return FValueToWrite;
			}
			set
			{
				if (FValueToWrite != value)
				{
					FValueToWrite = value;
					OnLocationChanged(null);
				}
			}
		}

        #endregion

        /// <summary>
        /// Maps the current status to its style. The chosen style then takes StyleNormal's font, so
        /// statuses differ by color rather than by font.
        /// </summary>
        protected override void OnItemStatusChanged()
		{
			switch (ItemStatus)
			{
				case SchemaItemStatus.ItemStatusCorrect: // correct, not updated
					ActiveItemStyle = StyleNormal;
					break;
				case SchemaItemStatus.ItemStatusHLRGFormat:
					ActiveItemStyle = StyleHLRGFormat;
					break;
				case SchemaItemStatus.ItemStatusHLAGFormat:
					ActiveItemStyle = StyleHLAGFormat;
					break;
				case SchemaItemStatus.ItemStatusHLDFormat:
					ActiveItemStyle = StyleHLDFormat;
					break;
				case SchemaItemStatus.ItemStatusUpdated: // correct, updated
					ActiveItemStyle = StyleShowValue;
					break;
				case SchemaItemStatus.ItemStatusAlarm: // alarm state
					ActiveItemStyle = StyleDisabled;
					break;
				case SchemaItemStatus.ItemStatusCorrectCritical: // no data, critical error value
					ActiveItemStyle = StyleCriticalError;
					break;
				case SchemaItemStatus.ItemStatusNotCorrect: // no data, not critical error value
					ActiveItemStyle = StyleNotCriticalError;
					break;
				case SchemaItemStatus.ItemStatusBadFormat: // data, bad format value
					ActiveItemStyle = StyleBadFormat;
					break;
			}

			ActiveItemStyle.Font = StyleNormal.Font;
		}

		/// <summary>
		/// Entering edit mode shows the normal style, and leaving it resets FOldItemStatus to
		/// Alarm; in both cases the text, cursor and border are refreshed.
		/// </summary>
		protected override void OnItemEditModeChanged()
		{
			if (EditMode)
			{
				ActiveItemStyle = StyleNormal;
			}
			else
			{
				FOldItemStatus = SchemaItemStatus.ItemStatusAlarm;
			}

			ElemTextBox.Text = GetText();
			ReloadCursor();
			BorderCursor();
		}

		/// <summary>
		/// The link icon, shown when both LinkSchema and LinkEquip are positive, takes priority
		/// over the write icon; otherwise the background image is cleared.
		/// </summary>
		public virtual void OnItemAllowWriteChanged()
		{
			ReloadCursor();

			if(LinkSchema > 0 && LinkEquip > 0)
			{
                ElemTextBox.BackgroundImage       = Properties.Resources.AllowLink;
                ElemTextBox.BackgroundImageLayout = ImageLayout.None;
			}
			else if (AllowWrite)
			{
                ElemTextBox.BackgroundImage       = Properties.Resources.AllowWrite;
                ElemTextBox.BackgroundImageLayout = ImageLayout.None;
			}
			else
			{
				ElemTextBox.BackgroundImage = null;
			}

		}

		protected virtual void OnItemAllowSaveChanged()
		{
			ReloadCursor();
		}

		/// <summary>
		/// In edit mode the cursor is the default and BackColor copies the text box color; outside
		/// it, a hand cursor marks a writable label.
		/// </summary>
		private void ReloadCursor()
		{
			if (EditMode)
			{
				Cursor = Cursors.Default;
				BackColor = ElemTextBox.BackColor;
			}
			else
			{
				Cursor = AllowWrite ? Cursors.Hand : Cursors.Default;
			}
		}

		public void ReloadText()
		{
			ElemTextBox.Text = GetText();
		}

        /// <summary>
        /// Disposes the designer container, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Designer layout: sets the bold 8.25 point font that the styles copy and a 150 by 15
        /// size, and places ElemTextBox at x 75 in front of the other child controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ElemTextBox
            // 
            this.ElemTextBox.ImageAlign = ContentAlignment.TopLeft;
            this.ElemTextBox.Location = new Point(75, 1);
            // 
            // SchemaItemLabelValue
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = Color.Transparent;
            this.BackgroundImageLayout = ImageLayout.None;
            this.DoubleBuffered = true;
            this.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold);
            this.Name = "SchemaItemLabelValue";
            this.Size = new Size(150, 15);
            this.Controls.SetChildIndex(this.ElemTextBox, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

    }
}
