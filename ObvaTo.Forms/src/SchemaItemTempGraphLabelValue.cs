/*
 * Shows one value from a temperature graph as a schema label. It looks up the outside temperature
 * from today's dispatcher graph for the current moment, then either shows it directly or maps it
 * through the temperature graph to T1 or T2. The result is formatted with DotDigitCount decimals
 * and wrapped in start text, separator, unit and end text. The text-piece setters rebuild
 * ElemTextBox.Text through GetText, while the graph-selection setters only call OnChanged. Each
 * status change picks one of the styles built in the constructor. Any GetText call that gets past
 * its early returns opens a unit of work on VspClient.Default.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public class SchemaItemTempGraphLabelValue : SchemaItemLabel
    {
        /// <summary>
        /// InitializeComponent must run before the styles are built, because each style takes a
        /// bold copy of the Font that InitializeComponent sets. The closing Value assignment
        /// already runs GetText, so a new enabled label composes its text during construction.
        /// </summary>
        public SchemaItemTempGraphLabelValue()
        {
            InitializeComponent();
            ItemType = SchemaItemType.TemperatureGraphParamLabel;
            // The styles all share the same grey background (192,192,192) and differ only in
            // foreground colour.
            StyleShowValue = new SchemaItemStyle("StyleShowValue", this, Color.FromArgb(255, 0, 0, 192), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleDisabled = new SchemaItemStyle("StyleDisabled", this, Color.FromArgb(255, 128, 128, 128), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleCriticalError = new SchemaItemStyle("StyleCriticalError", this, Color.FromArgb(255, 128, 0, 128), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleNotCriticalError = new SchemaItemStyle("StyleNotCriticalError", this, Color.FromArgb(255, 255, 0, 255), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleBadFormat = new SchemaItemStyle("StyleBadFormat", this, Color.FromArgb(255, 255, 128, 255), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleHLDFormat = new SchemaItemStyle("StyleHLDFormat", this, Color.FromArgb(255, 192, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            StyleHLAGFormat = new SchemaItemStyle("StyleHLAGFormat", this, Color.FromArgb(255, 255, 0, 0), Color.FromArgb(255, 192, 192, 192), new Font(Font, FontStyle.Bold));
            ReloadCursor();
            Value = StartValue;
        }

        #region Поля

        private int FIDTemperatureGraph { get; set; }
        private int FIDDispatcherGraph { get; set; }
        private TemperatureGraphParamEnum FTemperatureGraphParam { get; set; }
        /// <summary>
        /// StartValue defaults to "0", and the constructor copies it into Value.
        /// </summary>
        private string FStartValue = "0";
        private string FStartText = "";
        private string FSeparator = "";
        private string FEndText = "";
        private string FValue = "";
        private string FOldValue = "";
        private string FUnit = "";
        /// <summary>
        /// When true, GetText appends FUnit after the separator; when false, the Unit property is
        /// left out of the text.
        /// </summary>
        private bool FUseSpServerUnit = true;
        /// <summary>
        /// GetText uses this both as the Math.Round digit count and as the precision in the "F"
        /// format string.
        /// </summary>
        private int FDotDigitCount = 2;
        private string FSpServerValue = "";
        private string FSpServerUnit = "";
        private ParamFormat FFormat = ParamFormat.Float;
        internal bool FViewOnlyResult;
        private string FValueToWrite = "";
        private bool FConvertMeasureUnit;
        private bool FReversBits;
        private bool? FReversDescBits = null;
        private int FBitNumber;
        private bool FDoWrite;
        private DateTime FTimeVal = DateTime.Now;
        private DateTime FOldTimeVal = DateTime.Now;

        #endregion

        #region Свойства

        /// <summary>
        /// The setter has no equality check, so it runs the ViewOnlyResultValueChanged hook and
        /// OnLocationChanged on every assignment, even when the value is the same.
        /// </summary>
        public bool ViewOnlyResult
        {
            get { return FViewOnlyResult; }
            set
            {
                FViewOnlyResult = value;
                ViewOnlyResultValueChanged();
                OnLocationChanged(null);
            }
        }

        /// <summary>
        /// Declared with new, so code that holds the item as SchemaItemLabel reaches the base
        /// Format and not this one. Changing it rebuilds the text and reloads the cursor.
        /// </summary>
        public new ParamFormat Format
        {
            get { return FFormat; }
            set
            {
                if (FFormat != value)
                {
                    FFormat = value;
                    base.OnLocationChanged(null);
                    ElemTextBox.Text = GetText();
                    ReloadCursor();
                }
            }
        }

        /// <summary>
        /// Because GetText passes this to Math.Round, a value below 0 or above 15 makes that call
        /// throw once a numeric value is present.
        /// </summary>
        public int DotDigitCount
        {
            get { return FDotDigitCount; }
            set
            {
                if (FDotDigitCount != value)
                {
                    FDotDigitCount = value;
                    base.OnLocationChanged(null);
                    ElemTextBox.Text = GetText();
                }
            }
        }

        public bool ReversBits
        {
            get { return FReversBits; }
            set
            {
                if (FReversBits != value)
                {
                    FReversBits = value;
                    base.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// The nullable comparison treats null, false and true as three distinct values, so going
        /// from null to false counts as a change and raises OnChanged.
        /// </summary>
        public bool? ReversDescBits
        {
            get { return FReversDescBits; }
            set
            {
                if (FReversDescBits != value)
                {
                    FReversDescBits = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Plain storage, with no change notification, unlike the other setters.
        /// </summary>
        public bool DoWrite
        {
            get { return FDoWrite; }
            set { FDoWrite = value; }
        }

        public int BitNumber
        {
            get { return FBitNumber; }
            set
            {
                if (FBitNumber != value)
                {
                    FBitNumber = value;
                    base.OnLocationChanged(null);
                }
            }
        }

        public string ValueToWrite
        {
            get { return FValueToWrite; }
            set
            {
                if (FValueToWrite != value)
                {
                    FValueToWrite = value;
                    base.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// When IDParam is negative, the new start value is also pushed into Value, which rebuilds
        /// the displayed text.
        /// </summary>
        public string StartValue
        {
            get { return FStartValue; }
            set
            {
                if (FStartValue != value)
                {
                    FStartValue = value;
                    if (this.IDParam < 0) Value = value;
                    base.OnLocationChanged(null);
                }
            }
        }

        public string StartText
        {
            get { return FStartText; }
            set
            {
                if (FStartText != value)
                {
                    FStartText = value;
                    ElemTextBox.Text = GetText();
                    base.OnLocationChanged(null);
                }
            }
        }

        public string Separator
        {
            get { return FSeparator; }
            set
            {
                if (FSeparator != value)
                {
                    FSeparator = value;
                    ElemTextBox.Text = GetText();
                    base.OnLocationChanged(null);
                }
            }
        }

        public string EndText
        {
            get { return FEndText; }
            set
            {
                if (FEndText != value)
                {
                    FEndText = value;
                    ElemTextBox.Text = GetText();
                    base.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// The setter has no equality check, so every assignment reruns GetText and its data
        /// lookup.
        /// </summary>
        public string Value
        {
            get { return FValue; }
            set
            {
                FValue = value;
                ElemTextBox.Text = GetText();
            }
        }

        public string Unit
        {
            get { return FUnit; }
            set
            {
                if (FUnit != value)
                {
                    FUnit = value;
                    ElemTextBox.Text = GetText();
                    base.OnLocationChanged(null);
                }
            }
        }

        public bool UseSpServerUnit
        {
            get { return FUseSpServerUnit; }
            set
            {
                if (FUseSpServerUnit != value)
                {
                    FUseSpServerUnit = value;
                    ElemTextBox.Text = GetText();
                    base.OnLocationChanged(null);
                }
            }
        }

        /// <summary>
        /// Unlike the neighbouring setters, this one rebuilds the text but does not call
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
                    ElemTextBox.Text = GetText();
                }
            }
        }

        #endregion /Свойства

        #region Свойства температурного графика
        /// <summary>
        /// Температурный график
        /// </summary>
        public int IDTemperatureGraph
        {
            get { return FIDTemperatureGraph; }
            // GetText shows a value only when this ID and IDDispatcherGraph are both positive. The
            // setter raises OnChanged but does not rebuild the text; that happens on the next
            // GetText caller, such as Value or UpdateText.
            set
            {
                if (FIDTemperatureGraph != value)
                {
                    FIDTemperatureGraph = value;
                    OnChanged();
                }
            }
        }
        /// <summary>
        /// Диспетчерский график
        /// </summary>
        public int IDDispatcherGraph
        {
            get { return FIDDispatcherGraph; }
            // This is the source of the outside temperature that GetText reads for the current
            // time of day.
            set
            {
                if (FIDDispatcherGraph != value)
                {
                    FIDDispatcherGraph = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Параметр температурного графика, который нужно выводить
        /// </summary>
        public TemperatureGraphParamEnum TemperatureGraphParam
        {
            get { return FTemperatureGraphParam; }
            // GetText handles T1, T2 and Tof. Any other member leaves its local value at the
            // initial 0, which is then printed as a number.
            set
            {
                if (FTemperatureGraphParam != value)
                {
                    FTemperatureGraphParam = value;
                    OnChanged();
                }
            }
        }
        #endregion /Свойства температурного графика

        #region методы/события
        public virtual void SummariValueChanged() { }
        public virtual void ViewOnlyResultValueChanged() { }

        /// <summary>
        /// GetText is evaluated once and stored in DefaultText, which GetText itself returns when
        /// the label sits in a table or graph. The Value setter then runs GetText a second time to
        /// fill the text box.
        /// </summary>
        public void UpdateText()
        {
            Value = DefaultText = GetText();
        }

        /// <summary>
        /// Builds a placeholder mask in place of a real value. For example, Float with
        /// DotDigitCount 2 gives "???" plus the invariant "." plus "??", which is "???.??". Other
        /// formats, or zero digits, give just "???".
        /// </summary>
        public virtual string GetValue()
        {
            string ret = "";
            ret += "???";

            if (FFormat == ParamFormat.Float)
            {
                if (FDotDigitCount > 0)
                {
                    ret += CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator;

                    for (int i = 0; i < FDotDigitCount; i++)
                    {
                        ret += "?";
                    }
                }
            }

            return ret;
        }

        public override string GetText()
        {
            // A disabled label outside edit mode shows nothing.
            if (!Enabled && !EditMode)
                return string.Empty;
            // Inside a table or graph item, no data is read. The label returns AsoiText when the
            // node schema asks for system texts and that text is non-blank, and otherwise returns
            // the DefaultText last stored by UpdateText.
            if (Parent is SchemaItemTbl || Parent is SchemaItemGrph)
            {
                if (FUzelSchema != null && FUzelSchema.UseTxtSystemSchema && !StringHelper.IsNullOrWhiteSpace(AsoiText))
                    return AsoiText;
                return DefaultText;

            }
            string Text;
            // With system texts in use, AsoiText plus ": " replaces StartText as the prefix.
            if (FUzelSchema != null && FUzelSchema.UseTxtSystemSchema && !StringHelper.IsNullOrWhiteSpace(AsoiText))
                Text = AsoiText + ": ";
            else
                Text = StartText;

            // The unit of work is created before the ID check, so it is opened even when neither
            // graph is set.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                if (IDDispatcherGraph > 0 && IDTemperatureGraph > 0)
                {
                    DbTemperatureOutside dispGraphDb = uow.GetObjectByKey<DbTemperatureOutside>(IDDispatcherGraph);
                    DbTemperatureGraph tempGraphDb = uow.GetObjectByKey<DbTemperatureGraph>(IDTemperatureGraph);
                    // If either record is missing, neither a value nor "Нет данных " is appended.
                    // The text then holds only the prefix, separator, unit and end text.
                    if (dispGraphDb != null && tempGraphDb != null)
                    {
                        TemperatureGraph graphTemp = TemperatureGraph.FromDb(tempGraphDb);
                        DateTime fromDate = DateTime.Now;
                        // The dispatcher graph is loaded from today's midnight up to tomorrow's
                        // midnight, and then sampled at the current time. Tnv comes out null when
                        // no point covers that time.
                        fromDate = new DateTime(fromDate.Year, fromDate.Month, fromDate.Day, 0, 0, 0);
                        double? value = 0;
                        double? tNar = 0;
                        tNar = DispatcherGraph.FromDb(dispGraphDb, fromDate, fromDate.AddDays(1)).GetValueByTime(DateTime.Now)?.Tnv;
                        if (tNar.HasValue)
                        {
                            // T1 and T2 map the outside temperature through the temperature graph,
                            // where a null lookup result becomes a null value. Tof shows the
                            // outside temperature itself.
                            switch (TemperatureGraphParam)
                            {
                                case TemperatureGraphParamEnum.T1:
                                    value = graphTemp.GetValueByTnv(tNar.Value)?.T1;
                                    break;
                                case TemperatureGraphParamEnum.T2:
                                    value = graphTemp.GetValueByTnv(tNar.Value)?.T2;
                                    break;
                                case TemperatureGraphParamEnum.Tof:
                                    value = tNar.Value;
                                    break;
                            }
                            if (value.HasValue)
                            {
                                // Round first, then format with the invariant culture, so the
                                // decimal mark is always ".". For example, 64.456 with 2 digits
                                // becomes 64.46, and with StartText "T1 = ", Separator " " and
                                // Unit "°C" the label reads "T1 = 64.46 °C".
                                value = Math.Round(value.Value, FDotDigitCount);
                                Text += string.Format(CultureInfo.InvariantCulture, "{0:F" + FDotDigitCount.ToString() + "}", value);
                            }
                            else
                            {
                                // The no-data text ends in a space, and the separator, unit and
                                // end text still follow it.
                                Text += "Нет данных ";
                            }
                        }
                        else
                        {
                            Text += "Нет данных ";
                        }
                    }
                }
                else
                {
                    Text += "Нет данных ";
                }
            }

            Text += Separator;

            Text += (this.FUseSpServerUnit ? this.FUnit : "");

            Text += EndText;

            // In edit mode, building the text also sets the status to Dissabled, which
            // OnItemStatusChanged maps to StyleDisabled.
            if (EditMode)
                ItemStatus = SchemaItemStatus.Dissabled;

            return Text;
        }

        /// <summary>
        /// A status not listed here leaves the previous ActiveItemStyle in place.
        /// </summary>
        protected override void OnItemStatusChanged()
        {
            switch (ItemStatus)
            {
                case SchemaItemStatus.Normal:
                    ActiveItemStyle = StyleNormal;
                    break;
                case SchemaItemStatus.HLAGFormatInternal:
                    ActiveItemStyle = StyleHLAGFormat;
                    break;
                case SchemaItemStatus.HLDFormatInternal:
                    ActiveItemStyle = StyleHLDFormat;
                    break;
                case SchemaItemStatus.ShowValueInternal:
                    ActiveItemStyle = StyleShowValue;
                    break;
                case SchemaItemStatus.Dissabled:
                    ActiveItemStyle = StyleDisabled;
                    break;
                case SchemaItemStatus.CriticalErrorInternal:
                    ActiveItemStyle = StyleCriticalError;
                    break;
                case SchemaItemStatus.NotCriticalErrorInternal:
                    ActiveItemStyle = StyleNotCriticalError;
                    break;
                case SchemaItemStatus.BadFormatInternal:
                    ActiveItemStyle = StyleBadFormat;
                    break;
            }
            // This runs after every switch, so a status change alters the colours while the font
            // follows StyleNormal.
            ActiveItemStyle.Font = StyleNormal.Font;
        }

        /// <summary>
        /// The normal style is set before GetText, and GetText then switches the status to
        /// Dissabled in edit mode. After that, the cursor and border are refreshed for the new
        /// mode.
        /// </summary>
        protected override void OnItemEditModeChanged()
        {
            if (EditMode)
                ActiveItemStyle = StyleNormal;
            ElemTextBox.Text = GetText();
            ReloadCursor();
            BorderCursor();
        }

        /// <summary>
        /// The link image appears only when LinkSchema and LinkEquip are both positive; otherwise
        /// any image is cleared.
        /// </summary>
        public virtual void OnItemAllowWriteChanged()
        {
            ReloadCursor();
            if (this.LinkSchema > 0 && this.LinkEquip > 0)
            {
                this.ElemTextBox.BackgroundImage = Properties.Resources.AllowLink;
                this.ElemTextBox.BackgroundImageLayout = ImageLayout.None;
            }
            else
                this.ElemTextBox.BackgroundImage = null;
        }

        /// <summary>
        /// Both branches set the default cursor. In edit mode, the control also takes the text
        /// box's back colour in place of the Transparent set in InitializeComponent.
        /// </summary>
        void ReloadCursor()
        {
            if (EditMode)
            {
                Cursor = Cursors.Default;
                BackColor = ElemTextBox.BackColor;
            }
            else
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Disposes the designer container if one was created, then lets the base release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-style layout: the text box sits at (75,1) in a 150x15 control that is scaled by
        /// DPI. SetChildIndex 0 brings the text box to the front of the z-order. The bold font set
        /// here is the one the constructor's styles copy.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ElemTextBox.ImageAlign = ContentAlignment.TopLeft;
            this.ElemTextBox.Location = new Point(75, 1);
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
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


        #region Данные

        /// <summary>
        /// Designer component container, disposed in Dispose when not null.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Public lock object, hidden from designer serialization.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public object RootSync = new object();

        /// <summary>
        /// Hidden from designer serialization, so it is never written into designer code.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public BindingList<StructLabelValue> StructLabelValue = new BindingList<StructLabelValue>();
        /// <summary>
        /// Структура старых значений на случай архива
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public BindingList<StructLabelValue> StructArchLabelValue = new BindingList<StructLabelValue>();
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public ObvaTo.Data.SymbolSchema.PAMelvizaItemValue ListValue;
        public int ViewTypeCode;
        /// <summary>
        /// Defaults to 1000.
        /// </summary>
        public int BufVal = 1000;

        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal string TextValue = "";

        /// <summary>
        /// The styles are hidden from designer serialization, so the constructor recreates them for
        /// every instance and they are not saved.
        /// </summary>
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleDisabled;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleNotCriticalError;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleCriticalError;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleShowValue;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleBadFormat;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleHLDFormat;
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        internal SchemaItemStyle StyleHLAGFormat;
        #endregion
    }
}
