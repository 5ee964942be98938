/*
 * Shows one parameter reading on a schema label, formats it according to ParamFormat and colours
 * it by status. Readings arrive through SetValue (live) or SetValueArch (archive). These pass the
 * raw string to GetFormatedValue or GetUnFormatedValue, which store it in TextValue, set
 * ItemStatus and check limits through VerifyValue or, for temperature units, against a temperature
 * schedule and today's dispatcher graph. GetText then builds the shown string from a caption, the
 * value part, the separator, the unit and the end text, and OnItemStatusChanged maps each status
 * to a style. Live readings are also appended to the StructLabelValue history and announced
 * through ValuesChanged, and most setters skip unchanged values and then call
 * OnLocationChanged(null).
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    #pragma warning disable
    public partial class SchemaItemTemperatureLabelValue : SchemaItemLabel, IWritebleItem
    {
        #region Поля и свойства, доступные через дизайнер
        /// <summary>
        /// Status styles built in the constructor and chosen by OnItemStatusChanged. Operable
        /// status and edit mode use StyleNormal instead of any of these.
        /// </summary>
        internal SchemaItemStyle StyleDisabled;
        internal SchemaItemStyle StyleNotCriticalError;
        internal SchemaItemStyle StyleCriticalError;
        internal SchemaItemStyle StyleShowValue;
        internal SchemaItemStyle StyleBadFormat;
        internal SchemaItemStyle StyleHLDFormat;
        internal SchemaItemStyle StyleHLAGFormat;
        /// <summary>
        /// Backing field for SummariValue. Because it is internal, code in the assembly can change
        /// it without running the SummariValueChanged hook.
        /// </summary>
        internal TypeSummaryValue FSummariValue;
        /// <summary>
        /// SetValue and SetValueArch overwrite the backing field directly whenever they receive a
        /// non-null value, so those updates skip this setter and its notification.
        /// </summary>
        public string SpServerValue
        {
            get { return FSpServerValue; }
            set
            {
                // Strings are compared by value, so assigning equal text does nothing.
                if (FSpServerValue != value)
                {
                    FSpServerValue = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// On a change, the virtual SummariValueChanged hook runs before OnLocationChanged, so an
        /// override already sees the new value.
        /// </summary>
        public TypeSummaryValue SummariValue
        {
            get { return FSummariValue; }
            set
            {
                if (FSummariValue != value)
                {
                    FSummariValue = value;
                    this.SummariValueChanged();
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Backing field for ViewOnlyResult. Because it is internal, it can be changed without
        /// running the ViewOnlyResultValueChanged hook.
        /// </summary>
        internal bool FViewOnlyResult;
        /// <summary>
        /// Unlike most setters here, this one has no equality check, so every assignment runs
        /// ViewOnlyResultValueChanged and OnLocationChanged, even when the value is unchanged.
        /// </summary>
        public bool ViewOnlyResult
        {
            get { return FViewOnlyResult; }
            set
            {
                FViewOnlyResult = value;
                this.ViewOnlyResultValueChanged();
                this.OnLocationChanged(null);
            }
        }
        /// <summary>
        /// Changing the format re-renders the text and refreshes the cursor at once. The stored
        /// reading is not passed again through GetFormatedValue or GetUnFormatedValue, so only
        /// GetText's own rounding and placeholder follow the new format until the next reading
        /// arrives.
        /// </summary>
        public ParamFormat Format
        {
            get { return FFormat; }
            set
            {
                if (FFormat != value)
                {
                    FFormat = value;
                    this.OnLocationChanged(null);
                    this.ElemTextBox.Text = GetText();
                    this.ReloadCursor();
                }
            }
        }
        /// <summary>
        /// This count drives GetText's rounding and the '?' placeholder, and defaults to 2. Keep it
        /// within 0 to 15, the range Math.Round accepts for its digits argument.
        /// </summary>
        public int DotDigitCount
        {
            get { return FDotDigitCount; }
            set
            {
                if (FDotDigitCount != value)
                {
                    FDotDigitCount = value;
                    this.OnLocationChanged(null);
                    this.ElemTextBox.Text = GetText();
                }
            }
        }
        private bool FConvertMeasureUnit = false;

        /// <summary>
        /// Raw byte payloads for the GD and AG bands, kept as given.
        /// </summary>
        private byte[] imageSoundGD;
        private byte[] imageSoundAG;

        /// <summary>
        /// Master switches for the two band checks. While a switch is false, its band never
        /// produces HLD or HLAG status, either in VerifyValue or in the temperature branch of
        /// GetFormatedValue.
        /// </summary>
        private bool FGDOnOff;
        private bool FAGOnOff;

        /// <summary>
        /// When true, GetUnFormatedValue mirrors bit strings and digit strings before decoding
        /// them.
        /// </summary>
        private bool FReversBits = false;

        /// <summary>
        /// Three-state flag. Null and false both add the matched variant, and only true adds the
        /// variant at the mirrored list position.
        /// </summary>
        private bool? FReversDescBits;

        public bool ReversBits
        {
            get { return FReversBits; }
            set
            {
                if (FReversBits != value)
                {
                    FReversBits = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Like the graph ids and TemperatureParam, this notifies through OnChanged instead of
        /// OnLocationChanged.
        /// </summary>
        public bool? ReversDescBits
        {
            get { return FReversDescBits; }
            set
            {
                if (FReversDescBits != value)
                {
                    FReversDescBits = value;
                    this.OnChanged();
                }
            }
        }

        private bool FAllowWrite = false;
        private bool FAllowSave = false;
        private int FBitNumber = 0;

        private bool FDoWrite = false;

        /// <summary>
        /// No change check and no notification; the value is just stored.
        /// </summary>
        public bool DoWrite
        {
            get { return FDoWrite; }
            set { FDoWrite = value; }
        }

        /// <summary>
        /// A change re-evaluates the cursor and the background icon of the text box through
        /// OnItemAllowWriteChanged.
        /// </summary>
        public bool AllowWrite
        {
            get { return FAllowWrite; }
            set
            {
                if (FAllowWrite != value)
                {
                    FAllowWrite = value;
                    this.OnLocationChanged(null);
                    this.OnItemAllowWriteChanged();
                }
            }
        }
        /// <summary>
        /// A change refreshes only the cursor here. OnItemAllowSaveChanged is virtual, so
        /// subclasses can react further.
        /// </summary>
        public bool AllowSave
        {
            get { return FAllowSave; }
            set
            {
                if (FAllowSave != value)
                {
                    FAllowSave = value;
                    this.OnLocationChanged(null);
                    this.OnItemAllowSaveChanged();
                }
            }
        }
        /// <summary>
        /// Stored and reported on change. The bit decoding in GetUnFormatedValue works from variant
        /// codes, not from this number.
        /// </summary>
        public int BitNumber
        {
            get { return FBitNumber; }
            set
            {
                if (FBitNumber != value)
                {
                    FBitNumber = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        private int FIDTemperatureGraph;

        /// <summary>
        /// Key of the DbTemperatureGraph row that GetFormatedValue loads. A value of 0 or below
        /// skips the schedule lookup, and numeric temperature readings then get CriticalError
        /// status.
        /// </summary>
        public int IDTemperatureGraph
        {
            get { return FIDTemperatureGraph; }
            set
            {
                if (FIDTemperatureGraph != value)
                {
                    FIDTemperatureGraph = value;
                    this.OnChanged();
                }
            }
        }

        private int FIDDispatcherGraph;

        /// <summary>
        /// Key of the DbTemperatureOutside row that is loaded as the dispatcher graph. It must be
        /// positive together with IDTemperatureGraph for the schedule check to run.
        /// </summary>
        public int IDDispatcherGraph
        {
            get { return FIDDispatcherGraph; }
            set
            {
                if (FIDDispatcherGraph != value)
                {
                    FIDDispatcherGraph = value;
                    this.OnChanged();
                }
            }
        }

        private TemperatureParamEnum FTemperatureParam;

        /// <summary>
        /// Selects column T1 or column T2 of the temperature schedule as the reference value that
        /// the percentage bands in GetFormatedValue are built from.
        /// </summary>
        public TemperatureParamEnum TemperatureParam
        {
            get { return FTemperatureParam; }
            set
            {
                if (FTemperatureParam != value)
                {
                    FTemperatureParam = value;
                    this.OnChanged();
                }
            }
        }

        /// <summary>
        /// Held for writing. SetValue and the two formatting methods neither read nor change it.
        /// </summary>
        public string ValueToWrite
        {
            get { return FValueToWrite; }
            set
            {
                if (FValueToWrite != value)
                {
                    FValueToWrite = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Default band values. In the temperature branch they are percentages of the schedule, and
        /// in VerifyValue they are absolute limits.
        /// </summary>
        private double? FNGD = -3;
        /// <summary>
        /// Upper GD limit, default 3. In the temperature branch it is read with .Value, so a null
        /// limit there throws and the catch turns the status into BadFormat. In VerifyValue a null
        /// limit just disables that side.
        /// </summary>
        public double? VGD
        {
            get { return FVGD; }
            set
            {
                if (FVGD != value)
                {
                    FVGD = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Lower GD limit, default -3. Limits are inclusive in both checks: a reading equal to a
        /// limit counts as breaching it.
        /// </summary>
        public double? NGD
        {
            get { return FNGD; }
            set
            {
                if (FNGD != value)
                {
                    FNGD = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Byte arrays are compared by reference, so assigning a new array with identical bytes
        /// still counts as a change.
        /// </summary>
        public byte[] ImageSoundGD
        {
            get { return imageSoundGD; }
            set
            {
                if (imageSoundGD != value)
                {
                    imageSoundGD = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Default limits are GD from -3 to 3 and AG from 0 to 5. In the temperature branch these
        /// are percentages, so with AGOnOff set the default NAG of 0 flags any reading at or below
        /// the scheduled value.
        /// </summary>
        private double? FVGD = 3;
        private double? FNAG = 0;
        private double? FVAG = 5;
        /// <summary>
        /// Upper AG limit, default 5. It is checked only when the GD band did not already give HLD.
        /// </summary>
        public double? VAG
        {
            get { return FVAG; }
            set
            {
                if (FVAG != value)
                {
                    FVAG = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Lower AG limit, default 0. As with the GD limits, equality counts as a breach.
        /// </summary>
        public double? NAG
        {
            get { return FNAG; }
            set
            {
                if (FNAG != value)
                {
                    FNAG = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Compared by reference like ImageSoundGD.
        /// </summary>
        public byte[] ImageSoundAG
        {
            get { return imageSoundAG; }
            set
            {
                if (imageSoundAG != value)
                {
                    imageSoundAG = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Per-limit enable flags, stored and notified on change. The band checks in VerifyValue
        /// and GetFormatedValue test GDOnOff and AGOnOff, not these flags.
        /// </summary>
        private bool FEnableNGD = true;
        private bool FEnableVGD = true;

        private bool FEnableNAG = true;
        private bool FEnableVAG = true;
        public bool EnableVGD
        {
            get { return FEnableVGD; }
            set
            {
                if (FEnableVGD != value)
                {
                    FEnableVGD = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        public bool EnableNGD
        {
            get { return FEnableNGD; }
            set
            {
                if (FEnableNGD != value)
                {
                    FEnableNGD = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        public bool EnableVAG
        {
            get { return FEnableVAG; }
            set
            {
                if (FEnableVAG != value)
                {
                    FEnableVAG = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        public bool EnableNAG
        {
            get { return FEnableNAG; }
            set
            {
                if (FEnableNAG != value)
                {
                    FEnableNAG = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        
        /// <summary>
        /// Setting this only records the flag. The current status is not recomputed until the next
        /// reading passes through the formatting methods.
        /// </summary>
        public bool GDOnOff
        {
            get { return FGDOnOff; }
            set
            {
                if (FGDOnOff != value)
                {
                    FGDOnOff = value;
                    this.OnLocationChanged(null);
                }
            }
        }
        public bool AGOnOff
        {
            get { return FAGOnOff; }
            set
            {
                if (FAGOnOff != value)
                {
                    FAGOnOff = value;
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Default is "0". GetText shows it for an unbound label in non-numeric formats, or in the
        /// numeric format when TextValue does not parse.
        /// </summary>
        public string StartValue
        {
            get { return FStartValue; }
            set
            {
                if (FStartValue != value)
                {
                    FStartValue = value;
                    // An unbound label (IDParam < 0) displays its start value directly as its
                    // value.
                    if (IDParam < 0)
                    {
                        Value = value;
                    }
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Caption prefix that GetText uses outside tables and graphs, unless a non-blank AsoiText
        /// takes its place under UseTxtSystemSchema.
        /// </summary>
        public string StartText
        {
            get { return FStartText; }
            set
            {
                if (FStartText != value)
                {
                    FStartText = value;
                    this.ElemTextBox.Text = GetText();
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Appended after the value in every GetText result outside tables and graphs. SetValue
        /// also copies it into each history record.
        /// </summary>
        public string Separator
        {
            get { return FSeparator; }
            set
            {
                if (FSeparator != value)
                {
                    FSeparator = value;
                    this.ElemTextBox.Text = GetText();
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Last part of the text GetText builds, appended after the optional unit.
        /// </summary>
        public string EndText
        {
            get { return FEndText; }
            set
            {
                if (FEndText != value)
                {
                    FEndText = value;
                    this.ElemTextBox.Text = GetText();
                    this.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// No change check and no OnLocationChanged; every set rewrites the text box. GetText does
        /// not read FValue, so the shown value part comes from TextValue or StartValue, not from
        /// this argument.
        /// </summary>
        public string Value
        {
            get { return FValue; }
            set
            {
                FValue = value;
                this.ElemTextBox.Text = GetText();
            }
        }

        /// <summary>
        /// SetValue and SetValueArch overwrite FUnit directly when a non-null unit arrives. GetText
        /// shows it only while UseSpServerUnit is true.
        /// </summary>
        public string Unit
        {
            get { return FUnit; }
            set
            {
                if (FUnit != value)
                {
                    FUnit = value;
                    this.ElemTextBox.Text = GetText();
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Defaults to true, so the unit is shown unless this is turned off.
        /// </summary>
        public bool UseSpServerUnit
        {
            get { return FUseSpServerUnit; }
            set
            {
                if (FUseSpServerUnit != value)
                {
                    FUseSpServerUnit = value;
                    this.ElemTextBox.Text = GetText();
                    this.OnLocationChanged(null);
                }
            }
        }
        /// <summary>
        /// Unlike its neighbours, this setter refreshes the text but does not call
        /// OnLocationChanged.
        /// </summary>
        public bool ConvertMeasureUnit
        {
            get { return FConvertMeasureUnit; }
            set
            {
                if (FConvertMeasureUnit != value)
                {
                    FConvertMeasureUnit = value;
                    this.ElemTextBox.Text = GetText();
                }
            }
        }
        #endregion

        #region Обработчики событий
        /// <summary>
        /// SetValue raises this only when its real argument is true. SetValueArch raises it every
        /// time, before refreshing the text box.
        /// </summary>
        public event ValuesChangedEventHandler ValuesChanged;
        #endregion

        #region Создание и удаление объекта, загрузка и сохранение свойств
        /// <summary>
        /// The styles below are built from this.Font after InitializeComponent has run. Their
        /// foregrounds differ per status and their background is shared.
        /// </summary>
        public SchemaItemTemperatureLabelValue()
        {
            InitializeComponent();

            ItemType = SchemaItemType.TemperatureParamLabel;

            // All status styles share the same grey background and differ only in text colour.
            this.StyleShowValue = new SchemaItemStyle("StyleShowValue", this, Color.FromArgb(0xff, 0x00, 0x00, 0xc0), Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleDisabled = new SchemaItemStyle("StyleDisabled", this, Color.FromArgb(0xff, 0x80, 0x80, 0x80), Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleCriticalError = new SchemaItemStyle("StyleCriticalError", this, Color.FromArgb(0xff, 0x80, 0x00, 0x80), Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleNotCriticalError = new SchemaItemStyle("StyleNotCriticalError", this, Color.FromArgb(0xff, 0xff, 0x00, 0xff), Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleBadFormat = new SchemaItemStyle("StyleBadFormat", this, Color.FromArgb(0xff, 0xff, 0x80, 0xff), Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleHLDFormat = new SchemaItemStyle("StyleHLDFormat", this, Color.Yellow, Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));
            this.StyleHLAGFormat = new SchemaItemStyle("StyleHLAGFormat", this, Color.Red, Color.FromArgb(0xff, 0xc0, 0xc0, 0xc0), new Font(this.Font, FontStyle.Bold));

            // These lists must exist before any value is set, because the binary formats iterate
            // them.
            BinaryValueVariants = new List<PAMelvizaItemValue>();
            BinaryValues = new List<PAMelvizaItemValue>();

            // Sets the first cursor from EditMode and AllowWrite as they are at construction.
            this.ReloadCursor();
            // The start value is shown right away. For an unbound label this is "0" until it is
            // changed.
            this.Value = this.StartValue;
        }

        /// <summary>
        /// Empty hooks for subclasses, called from the SummariValue and ViewOnlyResult setters.
        /// </summary>
        public virtual void SummariValueChanged()
        {}
        public virtual void ViewOnlyResultValueChanged()
        { }
        #endregion

        #region Загрузка и сохранение свойств
        /// <summary>
        /// This builds the same "???" placeholder as GetText. For example, 3 digits gives
        /// "???.???".
        /// </summary>
        public virtual string GetValue()
        {
            // The result always starts with three '?'. The invariant decimal point and one '?' per
            // digit are added only for the numeric format with a positive digit count, so other
            // formats give just "???".
            string result = "";
            string _Value = string.Empty;
            result = result + "???";
            if (FFormat == ParamFormat.Число)
            {
                if (FDotDigitCount > 0)
                {
                    result += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;
                    
                    for (int i=0; i<FDotDigitCount; i++)
                    {
                        result += "?";
                    }
                }
            }
            return result;
        }
        
        /// <summary>
        /// Builds the text from a caption (AsoiText or StartText), a value part (TextValue,
        /// StartValue or a '???' placeholder), then the separator, optional unit and end text. For
        /// the numeric format it writes the rounded string back into TextValue, so calling it
        /// changes state. For example, StartText "T=", TextValue "21.456", 2 digits, Separator " "
        /// and unit "°C" give "T=21.46 °C".
        /// </summary>
        public override string GetText()
        {
            string result;
            double? value=default;

            // A disabled label shows nothing outside edit mode.
            if (!this.Enabled && !EditMode)
            {
                return String.Empty;
            }
            // Inside a table or graph only the caption is shown; the value, separator and unit are
            // omitted.
            if (this.Parent is SchemaItemTbl || this.Parent is SchemaItemGrph)
            {
                // Inside a table or graph, a non-blank AsoiText replaces DefaultText only when
                // FUzelSchema is set and UseTxtSystemSchema is on.
                if (FUzelSchema != null && FUzelSchema.UseTxtSystemSchema && !AsoiText.IsNullOrWhiteSpace())
                {
                    return AsoiText;
                }
                return DefaultText;
            }
            else
            {
                // Outside tables and graphs the system text gets ": " appended. StartText is used
                // as given, with no separator added.
                if (FUzelSchema != null && FUzelSchema.UseTxtSystemSchema && !AsoiText.IsNullOrWhiteSpace())
                {
                    result = AsoiText + ": ";
                }
                else
                {
                    result = StartText;
                }
            }
            string _Value = String.Empty;
           
            // A bound parameter (IDParam >= 0) shows the received text. An unbound one (IDParam <
            // 0) shows the static StartValue.
            if (!string.IsNullOrEmpty(TextValue) && IDParam >= 0)
            {
                if (Format == ParamFormat.Число)
                {
                    // StringToDouble returns null when the text does not parse, and the raw text
                    // is then shown unchanged.
                    value = TextValue.StringToDouble();
                    if (value == null)
                    {
                        result += TextValue;
                    }
                    else
                    {
                        // The value is rounded and TextValue is rewritten in fixed-point form.
                        // With DotDigitCount=2, "21.456" becomes "21.46".
                        value = Math.Round((double)value, FDotDigitCount);
                        // The F format pads as well as rounds, so 21.4 with 2 digits becomes
                        // "21.40".
                        TextValue = String.Format(CultureInfo.InvariantCulture, "{0:F" + FDotDigitCount.ToString() + "}", value);
                        result += TextValue;
                    }
                }
                else
                {
                    result += TextValue;
                }
            }
            else
            {
                // IDParam below zero means unbound. An unbound numeric label with a parseable
                // TextValue shows that value rounded; otherwise it shows StartValue.
                if (IDParam < 0)
                {
                    if (Format == ParamFormat.Число)
                    {
                        value = TextValue.StringToDouble();
                        if (value == null)
                        {
                            result += StartValue;
                        }
                        else
                        {
                            value = Math.Round((double)value, FDotDigitCount);
                            TextValue = String.Format(CultureInfo.InvariantCulture, "{0:F" + FDotDigitCount.ToString() + "}", value);
                            result += TextValue;
                        }
                    }
                    else
                    {
                        result += StartValue;
                    }
                }
                else
                {
                    // A bound parameter with no reading yet shows a placeholder. With a numeric
                    // format and 2 digits this is "???.??".
                    result = result + "???";
                    if (FFormat == ParamFormat.Число)
                    {
                        if (FDotDigitCount > 0)
                        {
                            result += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

                            for (int i = 0; i < FDotDigitCount; i++)
                            {
                                result += "?";
                            }
                        }
                    }
                }
            }
            // The unit is appended only when UseSpServerUnit is set; the separator and end text
            // are always appended.
            result = result + Separator + (FUseSpServerUnit ? FUnit : "") + EndText;
            // In edit mode every text refresh forces the LoadProg status, so the designer sees the
            // disabled style.
            if (EditMode) ItemStatus = SchemaItemStatus.СостояниеLoadProg;
            return result;
        }
        #endregion

        #region События
        /// <summary>
        /// Backing fields for the properties above. FStartValue starts at "0" and FDotDigitCount at
        /// 2, so a new label shows "0" and numbers round to two decimals.
        /// </summary>
        private string FStartValue = "0";
        private string FStartText = String.Empty;
        private string FSeparator = String.Empty;
        private string FEndText = String.Empty;
        private string FValue = String.Empty;
        /// <summary>
        /// Snapshots of the previous value and status, taken at the start of SetValue and
        /// SetValueArch before the new reading is applied. OnItemEditModeChanged resets the status
        /// snapshot to LoadProg.
        /// </summary>
        private string FOldValue = String.Empty;
        private SchemaItemStatus FOldItemStatus = SchemaItemStatus.СостояниеLoadProg;
        private string FUnit = String.Empty;
        private bool FUseSpServerUnit = true;
        private int FDotDigitCount = 2;
        private string FSpServerValue = String.Empty;
        private string FSpServerUnit = String.Empty;
        private ParamFormat FFormat = ParamFormat.Число;
        private string FValueToWrite = String.Empty;

        /// <summary>
        /// Times of the latest and the previous reading. SetValue moves FTimeVal into FOldTimeVal
        /// on each call, and refreshes FTimeVal only for parameter types that are not deep.
        /// </summary>
        private DateTime FTimeVal = DateTime.Now;
        private DateTime FOldTimeVal = DateTime.Now;

        #region Задание значения
        /// <summary>
        /// Working text of the current reading. The formatting methods set it, VerifyValue compares
        /// against it and GetText may rewrite it in rounded form. It becomes null after a null
        /// reading.
        /// </summary>
        internal string TextValue = String.Empty;
        /// <summary>
        /// Lock object guarding ListValue and BinaryValues. It is public so readers outside this
        /// class can take the same lock.
        /// </summary>
        public object RootSync = new object();
        /// <summary>
        /// A single history record reused by every SetValue call. Fields a call does not assign
        /// keep the contents from the previous call.
        /// </summary>
        private StructLabelValue FStructVal;
        /// <summary>
        /// Live history, capped at BufVal entries by SetValue. As a BindingList it raises
        /// ListChanged on each Add and RemoveAt.
        /// </summary>
        public BindingList<StructLabelValue> StructLabelValue = new BindingList<StructLabelValue>(); 
        public BindingList<StructLabelValue> StructArchLabelValue = new BindingList<StructLabelValue>();

        /// <summary>
        /// Candidate variants for decoding. Each variant's Value is matched in the ValueColor
        /// format, and its Code is matched against bit numbers or digit codes.
        /// </summary>
        internal List<PAMelvizaItemValue> BinaryValueVariants;
        /// <summary>
        /// Active variants, cleared and rebuilt under RootSync by each binary or digit decode that
        /// passes validation.
        /// </summary>
        internal List<PAMelvizaItemValue> BinaryValues;

        /// <summary>
        /// Variant matched by the last ValueColor decode, or null when none matched.
        /// </summary>
        public PAMelvizaItemValue ListValue;
        public int ViewTypeCode;
        //Буферизация учета значений
        public int BufVal = 1000;

        /// <summary>
        /// Applies one live reading. A non-null value and unit are stored first, then the status is
        /// set according to valueType, and the value is formatted only for Любое and Валидно. After
        /// that a history record is appended and ValuesChanged may be raised. The error cases
        /// change only the status.
        /// </summary>
        public void SetValue(SchemaItemSetValueType valueType, string newValue, string newUnit, bool real=true)
        {
            try
            {
                if (newValue != null) FSpServerValue = newValue;
                // A non-null unit replaces FUnit directly and bypasses the Unit setter, so the
                // text box is refreshed only if the case below calls GetText.
                if (newUnit != null)
                {
                    FSpServerUnit = newUnit;
                    FUnit = newUnit;
                }
                // The previous value and status are captured before the switch changes them.
                FOldValue = FValue;
                FOldItemStatus = ItemStatus;
                switch (valueType)
                {
                    case SchemaItemSetValueType.Любое:
                        ItemStatus = SchemaItemStatus.СостояниеShowValue;
                        if (newValue != null)
                        {
                            // Любое shows the value with its band status. Валидно goes through the
                            // same formatting, but GetFormatedValue replaces the Operable status
                            // with the band result.
                            FValue = GetFormatedValue(ItemStatus, this.Format, newValue, 1);
                        }
                        // The text box is refreshed even when newValue is null. FValue and
                        // TextValue then stay unchanged, so the old reading is still shown.
                        this.ElemTextBox.Text = GetText();
                        break;
                    // Отсутствует leaves the displayed text and value untouched and only greys the
                    // label out.
                    case SchemaItemSetValueType.Отсутствует:
                        //Оставить то, что есть
                        ItemStatus = SchemaItemStatus.СостояниеLoadProg;
                        break;
                    case SchemaItemSetValueType.Валидно:
                        ItemStatus = SchemaItemStatus.СостояниеOperable;
                        // Unlike Любое, a null newValue reaches GetFormatedValue here. That sets
                        // CriticalError and clears TextValue, so a bound label then shows the
                        // '???' placeholder.
                        FValue = GetFormatedValue(ItemStatus, this.Format, newValue);
                        this.ElemTextBox.Text = GetText();
                        break;
                    // Both error cases change only the status. FValue, TextValue and the text box
                    // keep the previous reading.
                    case SchemaItemSetValueType.Ошибка:
                        ItemStatus = SchemaItemStatus.СостояниеNotCriticalError;
                        break;
                    case SchemaItemSetValueType.КритичОшибка:
                        ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                        break;
                }
                // Identity fields are refreshed on every call, so each record carries the label's
                // current binding.
                FStructVal.idItem = IDItem;
                FStructVal.idParam = IDParam;
                FStructVal.idEquipAsoi = this.EquipIdAsoi;
                // When the value is absent, the history entry keeps whatever value the reused
                // struct held from the previous call.
                if (valueType != SchemaItemSetValueType.Отсутствует)
                    FStructVal.value = StringHelper.IsNullOrWhiteSpace(newValue) ? string.Empty : FValue;
                FStructVal.statusVal = ItemStatus;
                // For deep subscriber parameters the timestamp is not refreshed, so the entry
                // keeps the time already in the struct.
                if (TypeParamMelviza != ParamMelvizaTypeEnum.Глубинный_абонентский_параметр &&
                    TypeParamMelviza != ParamMelvizaTypeEnum.Часовой_глубинный_абонентской_параметр)
                    FStructVal.timeVal = DateTime.Now;
                FStructVal.unit = FUnit;
                FStructVal.separator = FSeparator;
                // A record is appended on every call, including Отсутствует and the error cases,
                // so the history holds one entry per call.
                this.StructLabelValue.Add(FStructVal);

                FOldTimeVal = FTimeVal;

                if (TypeParamMelviza != ParamMelvizaTypeEnum.Глубинный_абонентский_параметр &&
                    TypeParamMelviza != ParamMelvizaTypeEnum.Часовой_глубинный_абонентской_параметр)
                {
                    FTimeVal = FStructVal.timeVal;
                }
                // History is capped at BufVal entries, and the oldest is dropped. With 1000, the
                // 1001st reading removes entry 0.
                if (this.StructLabelValue.Count > BufVal)
                {
                    this.StructLabelValue.RemoveAt(0);
                }
                // Pass real=false to record a reading without notifying ValuesChanged subscribers.
                if (real && ValuesChanged != null)
                {
                    ValuesChanged(this, new EventArgs());
                }
                // Any exception in this method is swallowed, so a failed update leaves partial
                // state and raises no event.
                FError.FErrorText.Clear();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Archive values are formatted with GetUnFormatedValue and are not appended to
        /// StructLabelValue.
        /// </summary>
        public void SetValueArch(SchemaItemStatus newItemStatus, string newValue, string newUnit)
        {
            try
            {
                // As in SetValue, the stored value and unit are updated only for non-null input.
                // When a unit is given, FValue also takes the raw value before the snapshot, and
                // it is overwritten by the decoded result below.
                if (newValue != null) FSpServerValue = newValue;
                if (newUnit != null)
                {
                    FSpServerUnit = newUnit;
                    FUnit = newUnit;
                    FValue = newValue;
                }
                FOldValue = FValue;
                FOldItemStatus = ItemStatus;
                
                // TextValue gets the raw archive string before formatting, because the format
                // branches read and validate it.
                TextValue = newValue;
                // GetUnFormatedValue sets ItemStatus from its own checks, but the next line
                // replaces that result with newItemStatus. Archive readings therefore show the
                // caller's status, not the band result.
                FValue = this.GetUnFormatedValue(ItemStatus, this.Format, newValue);
                ItemStatus = newItemStatus;
                if (this.ValuesChanged != null)
                {
                    ValuesChanged(this, new EventArgs());
                }
                // The text box is refreshed after the event, so handlers see the new FValue and
                // status while the old text is still displayed.
                ElemTextBox.Text = GetText();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Classifies a number against the absolute limits, testing GD before AG. With the defaults
        /// and both switches on, 0 gives HLAG (0 &lt;= NAG), 2 gives ShowValue and 5 gives HLD,
        /// because 5 &gt;= VGD is checked before the AG band.
        /// </summary>
        private SchemaItemStatus VerifyValue(double val, double tkorr=1)
        {
            try
            {
                // The value is only checked when it equals what TextValue parses to. Otherwise the
                // result is BadFormat, so TextValue must be set before this call.
                if (TextValue.StringToDouble() == val)
                {
                    // tkorr scales all four limits, and 1 leaves them unchanged. A null limit
                    // makes the lifted comparison false, so that side never triggers.
                    if ((val <= FNGD * tkorr || val >= FVGD * tkorr) && FGDOnOff)
                    {
                        return SchemaItemStatus.СостояниеHLDFormat;
                    }
                    else if ((val <= FNAG * tkorr || val >= FVAG * tkorr) && FAGOnOff)
                    {
                        return SchemaItemStatus.СостояниеHLAGFormat;
                    }
                    else
                        return SchemaItemStatus.СостояниеShowValue;
                }
            }
            catch { }
            // Reached when val differs from what TextValue parses to, or when the comparison
            // throws.
            return SchemaItemStatus.СостояниеBadFormat;
        }

        /// <summary>
        /// Only the numeric format is handled. Any other format returns null with TextValue
        /// untouched and the status left at valueType. For a number, the raw string is kept as the
        /// result and TextValue, and the status comes either from the temperature schedule or from
        /// VerifyValue.
        /// </summary>
        public string GetFormatedValue(SchemaItemStatus valueType, ParamFormat format, string newValue, double tkorr = 1)
        {
            string result = null;
            // A null input is treated as a missing reading: the status becomes a critical error
            // and TextValue is cleared to null.
            if (newValue == null)
            {
                ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                result = newValue;
                TextValue = result;
                return result;
            }
            try
            {
                // The status is set to the caller's type first; the band checks below overwrite
                // it. Any exception, including a database failure, ends in BadFormat.
                ItemStatus = valueType;
                switch (format)
                {
                    case ParamFormat.Число:
                        result = newValue;
                        TextValue = result;
                        double? num = TextValue.StringToDouble();
                        // An empty or whitespace value is not flagged as BadFormat. It keeps the
                        // status passed in, and no bands are checked.
                        if (!newValue.IsNullOrWhiteSpace() && num == null)
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                            return result;
                        }
                        result = newValue;
                        TextValue = result;
                        // Temperature units take their bands from the schedule and the outside
                        // temperature. Every other unit falls through to VerifyValue, which uses
                        // NGD/VGD/NAG/VAG as absolute limits.
                        if (this.measureUnitForView.Type == MeasureUnitTypeEnum.Температура)
                        {
                            // Each numeric temperature reading opens and disposes its own unit of
                            // work for the two lookups by key.
                            using (var unitOfWork = VspClient.Default.CreateUnitOfWork(true))
                            {
                                // Both schedule ids must be positive. Otherwise there is nothing
                                // to compare against, and the reading is marked as a critical
                                // error even though it parsed.
                                if (IDDispatcherGraph > 0 && IDTemperatureGraph > 0)
                                {
                                    // Both rows are fetched by key, and a missing row ends in
                                    // CriticalError.
                                    DbTemperatureOutside dbdispatcherGraph = unitOfWork.GetObjectByKey<DbTemperatureOutside>(IDDispatcherGraph);
                                    DbTemperatureGraph dbtemperatureGraph = unitOfWork.GetObjectByKey<DbTemperatureGraph>(IDTemperatureGraph);
                                    if (dbdispatcherGraph != null && dbtemperatureGraph != null)
                                    {
                                        TemperatureGraph temperatureGraph = TemperatureGraph.FromDb(dbtemperatureGraph);
                                        var now = DateTime.Now;
                                        // The dispatcher graph is loaded only for today, from
                                        // local midnight to the next midnight, because it is
                                        // queried with the current time just below.
                                        DateTime dateStart = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
                                        DispatcherGraph dispatcherGraph = DispatcherGraph.FromDb(dbdispatcherGraph, dateStart, dateStart.AddDays(1));
                                        double? tnv = null;
                                        double? t1t2 = null;
                                        // The graph item for the current moment supplies the
                                        // outside temperature Tnv, and an item without Tnv counts
                                        // as missing.
                                        var dgraphItem = dispatcherGraph.GetValueByTime(DateTime.Now);
                                        if (dgraphItem != null && dgraphItem.Tnv != null)
                                        {
                                            tnv = dgraphItem.Tnv;
                                        }
                                        // A missing outside temperature at this moment means no
                                        // band can be computed, so the status becomes a critical
                                        // error rather than a plain value.
                                        if (tnv != null)
                                        {
                                            switch (TemperatureParam)
                                            {
                                                case TemperatureParamEnum.График_Т1:
                                                    // Используем Т1
                                                    var tres1 = temperatureGraph.GetValueByTnv((double)tnv);
                                                    if (tres1 != null && tres1.T1 != null)
                                                    {
                                                        t1t2 = tres1.T1;
                                                    }

                                                    break;
                                                case TemperatureParamEnum.График_Т2:
                                                    // Используем Т2
                                                    var tres2 = temperatureGraph.GetValueByTnv((double)tnv);
                                                    if (tres2 != null && tres2.T2 != null)
                                                    {
                                                        t1t2 = tres2.T2;
                                                    }
                                                    break;
                                            }

                                            // If the selected parameter has no T1/T2 entry for
                                            // this outside temperature, or TemperatureParam
                                            // matches neither case, the result is also a critical
                                            // error.
                                            if (t1t2 != null)
                                            {
                                                // Bands are percentages of the scheduled value, not
                                                // absolute degrees. With a scheduled value of 70 and
                                                // the defaults NGD=-3, VGD=3, NAG=0, VAG=5, the
                                                // bands are 67.9, 72.1, 70 and 73.5.
                                                var result1 = (double)t1t2 + (double)t1t2 / 100 * NGD.Value;
                                                var result2 = (double)t1t2 + (double)t1t2 / 100 * VGD.Value;
                                                var result3 = (double)t1t2 + (double)t1t2 / 100 * NAG.Value;
                                                var result4 = (double)t1t2 + (double)t1t2 / 100 * VAG.Value;
                                                // The GD band is tested first, so a reading outside
                                                // both bands gets the HLD status. The AG status only
                                                // applies when GD is off or not breached.
                                                if ((num <= result1 ||
                                                    num >= result2) && GDOnOff)
                                                {
                                                    ItemStatus = SchemaItemStatus.СостояниеHLDFormat;
                                                }
                                                else if ((num <= result3 ||
                                                    num >= result4) && AGOnOff)
                                                {
                                                    ItemStatus = SchemaItemStatus.СостояниеHLAGFormat;
                                                }
                                                else
                                                {
                                                    ItemStatus = SchemaItemStatus.СостояниеShowValue;
                                                }
                                            }
                                            else
                                            {
                                                ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                                            }
                                        }
                                        else
                                        {
                                            ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                                        }
                                      }
                                    else
                                    {
                                        ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                                    }
                                }
                                else
                                {
                                    ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                                }
                            }

                        }
                        else
                        if (num != null)
                            ItemStatus = VerifyValue((double)num, 1);
                        break;
                }
            }
            catch
            {
                ItemStatus = SchemaItemStatus.СостояниеBadFormat;
            }
            // The result is the raw input, not a rounded form; rounding happens later, in GetText.
            return result;
        }
        /// <summary>
        /// Decodes a raw reading by format and is used by SetValueArch. Each branch stores the text
        /// in TextValue and returns a display form: a matched variant's code, a number, a bit
        /// pattern, a digit string, or "1"/"0" for the two switch formats. Formats not listed
        /// return null with the caller's status, and binary and digit formats also rebuild
        /// BinaryValues under RootSync.
        /// </summary>
        public string GetUnFormatedValue(SchemaItemStatus valueType, ParamFormat format, string newValue)
        {
            string result = null;

            int ival;
            StringBuilder si = null;
            double? num;
            // The BinaruLS output indexes this string by bit position, so strings longer than it
            // go out of range and end in BadFormat.
            string sval = "123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
            if (newValue == null)
            {
                ItemStatus = SchemaItemStatus.СостояниеCriticalError;
                result = newValue;
                TextValue = result;
                return result;
            }
            try
            {
                ItemStatus = valueType;
                switch (format)
                {
                    // The raw string is passed through and the caller's status is kept.
                    case ParamFormat.Unknown:
                        result = newValue;
                        TextValue = result;
                        break;
                    case ParamFormat.ValueColor:
                        bool fl = false;
                        result = newValue;
                        TextValue = result;
                        for (int i = 0; i < BinaryValueVariants.Count; i++)
                        {
                            // The raw value is matched against each variant's Value. On a match
                            // the variant's Code becomes the result and ListValue is set;
                            // otherwise ListValue is cleared.
                            if (BinaryValueVariants[i].Value.ToString() == newValue)
                            {
                                // ListValue and BinaryValues are shared with code that locks
                                // RootSync, so they are written only under that lock.
                                lock (RootSync)
                                {
                                    fl = true;
                                    ListValue = BinaryValueVariants[i];
                                }
                                // The search stops at the first match, so duplicate Values resolve
                                // to the earliest variant in the list.
                                result = BinaryValueVariants[i].Code.ToString();
                                break;
                            }
                        }
                        if (!fl)
                        {
                            lock (RootSync)
                            {
                                ListValue = null;
                            }
                        }
                        break;
                    // These six formats share validation and bit decoding, and the inner switch
                    // then picks the output form.
                    case ParamFormat.Binaru:
                    case ParamFormat.BinaruL:
                    case ParamFormat.BinaruLS:
                    case ParamFormat.BinaryOut:
                    case ParamFormat.BinaryOut2:
                    case ParamFormat.BinaryOut3:
                        result = newValue;
                        TextValue = result;
                        si = new StringBuilder();
                        si.Length = 0;
                        si.Append(newValue);
                        if (si.Length == 0)
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                            return result;
                        }
                        // Only '0' and '1' are accepted, and an empty string is also BadFormat.
                        // The check runs before BinaryValues is cleared, so bad input keeps the
                        // previous bit list.
                        for (int i = 0; i < si.Length; i++)
                        {
                            if (!(si[i] == '0' || si[i] == '1'))
                            {
                                ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                                return result;
                            }
                        }
                        //СохраняемБВекторыТрансляции
                        lock (RootSync)
                        {
                            // The list is cleared and refilled inside one lock, so a reader
                            // holding RootSync never sees a half-built list.
                            BinaryValues.Clear();
                            ival = 0;
                            if (ReversBits)
                            {
                                //изменяем порядок бит
                                char ch;
                                // ReversBits mirrors the string in place, so "110" is read as
                                // "011". All the outputs below use the mirrored string.
                                for (int i = 0; i < si.Length / 2; i++)
                                {
                                    ch = si[i];
                                    si[i] = si[si.Length - i - 1];
                                    si[si.Length - i - 1] = ch;
                                }
                            }
                            for (int i = 0; i < si.Length; i++)
                            {
                                if (si[i] == '1')
                                {
                                    for (int j = 0; j < BinaryValueVariants.Count; j++)
                                    {
                                        // A character's bit number counts from the right end. In
                                        // "100" the leading '1' is bit 2, which matches a variant
                                        // with Code 2.
                                        if (BinaryValueVariants[j].Code == si.Length - i - 1)
                                        {
                                            if (ReversDescBits == null || ReversDescBits == false)
                                            {
                                                BinaryValues.Add(BinaryValueVariants[j]);
                                            }
                                            else
                                            {
                                                // When ReversDescBits is true, the variant at the
                                                // mirrored list position is added instead of the
                                                // matched one.
                                                BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - j - 1]);
                                            }
                                        }
                                    }
                                    // ival builds the integer value of the string, mirrored if
                                    // ReversBits is set. For example, "101" gives 4 + 1 = 5.
                                    ival += (int)(1 << (si.Length - i - 1));
                                }
                            }
                            switch (format)
                            {
                                case ParamFormat.Binaru:
                                    // Binaru returns that integer as decimal text, so "110" gives
                                    // "6".
                                    result = ival.ToString();
                                    break;
                                case ParamFormat.BinaruL:
                                    // BinaruL returns the bit string itself, mirrored when
                                    // ReversBits is set.
                                    result = si.ToString();
                                    break;
                                case ParamFormat.BinaryOut:
                                    result = si.ToString();
                                    // This gives one mark per bit, so "101" is shown as "X-X".
                                    result = result.Replace('1', 'X');
                                    result = result.Replace('0', '-');
                                    break;
                                case ParamFormat.BinaryOut2:
                                case ParamFormat.BinaryOut3:
                                    // The bit string is parsed in base 2 as a 64-bit integer, so
                                    // "110" also gives "6" here, via Convert.ToInt64.
                                    result = Convert.ToInt64(si.ToString(), 2).ToString();
                                    break;
                                case ParamFormat.BinaruLS:
                                    result = "";
                                    // Each set bit shows the character of sval at the same index
                                    // and each clear bit shows '-'. With sval as given, "101"
                                    // shows "1-3".
                                    for (int i = 0; i < si.Length; i++)
                                    {
                                        if (si[i] == '1')
                                        {
                                            result += sval[i];
                                        }
                                        else
                                        {
                                            result += "-";
                                        }
                                    }
                                    break;
                                case ParamFormat.ValueColor:
                                    break;
                            }
                        }
                        // The band check and BadFormat decision use TextValue, which here is the
                        // raw bit string.
                        num = TextValue.StringToDouble();
                        if (!TextValue.IsNullOrWhiteSpace() && num != null)
                            ItemStatus = VerifyValue((double)num, 1);
                        else
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                        break;
                    // Each decimal digit becomes a code of position * 10 + digit, with positions
                    // counted from the right, and every variant with that code is added to
                    // BinaryValues.
                    case ParamFormat.Десятичноеby1000:
                        si = new StringBuilder();
                        si.Append(newValue);
                        // The result is the digit string as received, taken before any mirroring.
                        result = si.ToString();
                        TextValue = result;
                        if (si.Length == 0)
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                            return result;
                        }

                        for (int i = 0; i < si.Length; i++)
                        {
                            // This format accepts decimal digits only, and an empty string is
                            // BadFormat.
                            if (si[i] < '0' || si[i] > '9')
                            {
                                ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                                return result;
                            }
                        }

                        //СохраняемБВекторыТрансляции
                        lock (RootSync)
                        {
                            BinaryValues.Clear();
                            ival = 0;
                            if (ReversBits)
                            {
                                //изменяем порядок бит
                                char ch;
                                for (int i = 0; i < si.Length / 2; i++)
                                {
                                    ch = si[i];
                                    si[i] = si[si.Length - i - 1];
                                    si[si.Length - i - 1] = ch;
                                }
                            }
                            for (int i = 0; i < si.Length; i++)
                            {
                                // Every character is a digit at this point, so TryParse succeeds,
                                // and ival is reused to hold first the digit and then the code.
                                if (int.TryParse(si[i].ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out ival))
                                {
                                    // For "120": '1' at position 2 gives code 21, '2' at position
                                    // 1 gives 12 and '0' at position 0 gives 0.
                                    ival = (int)((si.Length - i - 1) * 10 + ival);
                                    for (int j = 0; j < BinaryValueVariants.Count; j++)
                                    {
                                        if (BinaryValueVariants[j].Code != ival) continue;
                                        if (ReversDescBits == null || ReversDescBits == false)
                                        {
                                            BinaryValues.Add(BinaryValueVariants[j]);
                                        }
                                        else
                                        {
                                            BinaryValues.Add(BinaryValueVariants[BinaryValueVariants.Count - j - 1]);
                                        }
                                    }
                                }
                            }
                        }
                        // TextValue is replaced by the possibly mirrored digit string before the
                        // band check. With ReversBits set, "120" is checked as 21.
                        TextValue = si.ToString();
                        num = TextValue.StringToDouble();
                        if (!TextValue.IsNullOrWhiteSpace() && num != null)
                            ItemStatus = VerifyValue((double)num, 1);
                        else
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                        break;
                    // Same numeric handling as GetFormatedValue, but always checked against
                    // VerifyValue's absolute limits; the temperature schedule is not consulted for
                    // archive values.
                    case ParamFormat.Число:
                        result = newValue;
                        TextValue = result;
                        num = TextValue.StringToDouble();
                        if (!newValue.IsNullOrWhiteSpace() && num == null)
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                            return result;
                        }
                        result = newValue;
                        TextValue = result;
                        if (num != null)
                            ItemStatus = VerifyValue((double)num, 1);
                        break;
                    // BinaruR is passed through with ShowValue status and no validation.
                    case ParamFormat.BinaruR:
                        result = newValue;
                        TextValue = result;
                        ItemStatus = SchemaItemStatus.СостояниеShowValue;
                        break;
                    // Only the exact strings "Вкл." and "Выкл." map to "1" and "0". Anything else
                    // keeps the raw string as the result and gets BadFormat.
                    case ParamFormat.Да_Нет:
                        result = newValue;
                        TextValue = result;
                        ItemStatus = SchemaItemStatus.СостояниеShowValue;
                        if (newValue == "Вкл.")
                        {
                            result = "1";
                        }
                        else if (newValue == "Выкл.")
                        {
                            result = "0";
                        }
                        else
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                        }
                        break;
                    // Same mapping for "On" and "Off". The == comparison is ordinal, so the match
                    // is case-sensitive.
                    case ParamFormat.On_Off:
                        result = newValue;
                        TextValue = result;
                        ItemStatus = SchemaItemStatus.СостояниеShowValue;
                        if (newValue == "On")
                        {
                            result = "1";
                        }
                        else if (newValue == "Off")
                        {
                            result = "0";
                        }
                        else
                        {
                            ItemStatus = SchemaItemStatus.СостояниеBadFormat;
                        }
                        break;
                }
            }
            catch
            {
                ItemStatus = SchemaItemStatus.СостояниеBadFormat;
            }
            return result;
        }
        #endregion

        #region Работа с внешним видом
        /// <summary>
        /// Maps each status to its style. Any status not listed keeps the current style.
        /// </summary>
        protected override void OnItemStatusChanged()
        {
            switch (ItemStatus)
            {
                // Operable uses the normal style. A Валидно reading that stays Operable (an empty
                // reading, or a non-numeric format) therefore looks like a plain label.
                case SchemaItemStatus.СостояниеOperable:
                    ActiveItemStyle = StyleNormal;
                    break;
                case SchemaItemStatus.СостояниеHLAGFormat:
                    ActiveItemStyle = StyleHLAGFormat;
                    break;
                case SchemaItemStatus.СостояниеHLDFormat:
                    ActiveItemStyle = StyleHLDFormat;
                    break;
                case SchemaItemStatus.СостояниеShowValue:
                    ActiveItemStyle = StyleShowValue;
                    break;
                case SchemaItemStatus.СостояниеLoadProg:
                    ActiveItemStyle = StyleDisabled;
                    break;
                case SchemaItemStatus.СостояниеCriticalError:
                    ActiveItemStyle = StyleCriticalError;
                    break;
                case SchemaItemStatus.СостояниеNotCriticalError:
                    ActiveItemStyle = StyleNotCriticalError;
                    break;
                case SchemaItemStatus.СостояниеBadFormat:
                    ActiveItemStyle = StyleBadFormat;
                    break;
            }
            // The font always comes from StyleNormal, so status styles change only colours.
            ActiveItemStyle.Font = StyleNormal.Font;
        }
        protected override void OnItemEditModeChanged()
        {
            // Edit mode shows the normal style whatever the status. Leaving edit mode resets the
            // stored old status to LoadProg.
            if (EditMode)
            {
                ActiveItemStyle = StyleNormal;
            }
            else
            {
                this.FOldItemStatus = SchemaItemStatus.СостояниеLoadProg;
            }
            ElemTextBox.Text = GetText();
            // In edit mode, ReloadCursor also copies the text box background onto the control.
            this.ReloadCursor();
            this.BorderCursor();
        }

        public virtual void OnItemAllowWriteChanged()
        {
            // The cursor is refreshed first. The icon chosen below does not depend on EditMode.
            this.ReloadCursor();
            // A label linked to both a schema and equipment shows the link icon, which takes
            // precedence over the write icon.
            if (LinkSchema > 0 && LinkEquip > 0)
            {
                this.ElemTextBox.BackgroundImage = Properties.Resources.AllowLink;
                this.ElemTextBox.BackgroundImageLayout = ImageLayout.None;
            }
            else
            {
                if (AllowWrite)
                {
                    this.ElemTextBox.BackgroundImage = Properties.Resources.AllowWrite;
                    this.ElemTextBox.BackgroundImageLayout = ImageLayout.None;
                }
                else
                {
                    // Reached only for labels without both links, where it removes any earlier
                    // icon.
                    this.ElemTextBox.BackgroundImage = null;
                }
            }
        }
        protected virtual void OnItemAllowSaveChanged()
        {
            this.ReloadCursor();
        }
        /// <summary>
        /// A hand cursor marks a writable label only outside edit mode.
        /// </summary>
        private void ReloadCursor()
        {
            // EditMode is checked before AllowWrite, so a writable label keeps the default cursor
            // while it is being designed.
            if (EditMode)
            {
                this.Cursor = Cursors.Default;
                // In edit mode the control copies the text box background so it renders as one
                // block.
                this.BackColor = ElemTextBox.BackColor;
            }
            else if (AllowWrite)
            {
                this.Cursor = Cursors.Hand;
            }
            else
            {
                this.Cursor = Cursors.Default;
            }
        }
        #endregion

        /// <summary>
        /// Re-runs GetText on demand, for inputs such as EditMode, Enabled, Parent or AsoiText that
        /// change without going through a setter in this class.
        /// </summary>
        public void ReloadText()
        {
            ElemTextBox.Text = GetText();
        }
        #endregion
    }
}
