/*
 * Plots the values of child SchemaItemLabelValue controls as time series on a DevExpress chart,
 * inside a schema element that also carries a toolbar, a range label and an export helper. When a
 * child is added, SchemaGrph_ControlAdded hides it and gives it a main series; for Analog children
 * outside edit mode it also adds six limit-line series. All of these carry the child in Tag and
 * are named by a key built from IDParam, EquipIdAsoi and ChanelNumberParam. Values flow from the
 * child's StructLabelValue list (live) or StructArchLabelValue list (archive) through
 * Grph_LoadData into the main series. Grph_UpdateData then trims the points to StartTime..EndTime,
 * which the toolbar handlers pan, zoom and reset, and redraws the placeholder and limit lines.
 * Mouse and key handlers hit-test the chart and pass clicks on series and legend entries to
 * FUzelSchema as if the child itself had been clicked.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using DefaultBoolean = DevExpress.Utils.DefaultBoolean;


namespace ObvaTo.Forms
{
    public partial class SchemaItemGrph : SchemaItemLabel, ISchemaItemWithValue, ISchemaItemWithAutoSizeCheck
    {
        /// <summary>
        /// The suppression attribute attaches to the delegate declared below it, because region
        /// directives are not declarations. It only silences the CA1303 analyzer rule for that
        /// declaration and does not affect behaviour.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1303")]
        #region Перечисления и константы

        public delegate void SelectedItemChangedEventHandler(object sender, ItemChangedEventArgs e);

        #endregion


        #region Поля

        /// <summary>
        /// Rebuilt in SchemaGrph_ControlAdded from every public property of System.Drawing.Color
        /// whose type is Color, sorted by property name. A new child that still has the default
        /// grey fore colour takes its series colour from this array at an index derived from the
        /// child count.
        /// </summary>
        private Color[] Colors;

        /// <summary>
        /// Written by ChildToParentItem, which clears it at the start of every edit-mode call and
        /// sets it only when the point lands on a legend entry whose series carries a child item.
        /// It is public so the caller can read which child was picked after ChildToParentItem
        /// returns true.
        /// </summary>
        public SchemaItemLabelValue FAddMoveItem = null;

        /// <summary>
        /// Stays null until SchemaGrph_Update first runs with a schema and creates the placeholder
        /// series. ChildElement_ValuesChanged returns early while it is null, so values that arrive
        /// before that first update are not plotted.
        /// </summary>
        private XYDiagram FxyDiagram;

        /// <summary>
        /// This is the visible title docked at the top of the chart. The two titles from the
        /// designer stay hidden. DoAutoSizeChilds and GetText refresh its text, font and colour
        /// from DefaultText and StyleNormal, so set those instead of the title itself.
        /// </summary>
        private ChartTitle FTitle;
        #endregion

        /// <summary>
        /// InitializeComponent has to run first, because every later step uses controls it creates:
        /// chartControl, ElemTextBox, bar1 and misarenPrintHelper.
        /// </summary>
        public SchemaItemGrph()
        {
            InitializeComponent();

            // MinValue means no time has been requested yet. Only a click on a DateTime axis label
            // in ChildElement_MouseClick sets a real value.
            RequestTime = DateTime.MinValue;
            toolTipController = new DevExpress.Utils.ToolTipController();

            // Black on white replaces the base style. SchemaGrph_Update later copies
            // StyleNormal.BackColor to this control, the chart and the diagram pane, and the
            // grid-visibility checks compare grid colours against it.
            StyleNormal.BackColor = Color.White;
            StyleNormal.ForeColor = Color.Black;

            ElemTextBox.Left = 0;
            ElemTextBox.Width = Width;

            // These WinForms styles make the control paint itself into an off-screen buffer and
            // skip background erasing, which keeps the frequent redraws from flickering.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            // The designer adds a demo series named "Series 1". Clearing it leaves the collection
            // empty, so the first SchemaGrph_Update with a schema can create the unnamed
            // placeholder at index 0, which Grph_UpdateData and the insert positions in
            // SchemaGrph_ControlAdded depend on.
            chartControl.Series.Clear();

            // The first window ends now and is FWorkDpzTime seconds wide. With the default of 600
            // it covers the last ten minutes.
            EndTime = DateTime.Now;
            StartTime = DateTime.Now.AddSeconds(-FWorkDpzTime);

            FTitle = new ChartTitle();
            FTitle.Text = DefaultText;
            FTitle.Font = StyleNormal.Font;
            FTitle.Visibility = DefaultBoolean.True;
            FTitle.TextColor = ElemTextBox.ForeColor;
            FTitle.Alignment = StringAlignment.Center;
            FTitle.Dock = ChartTitleDockStyle.Top;
            chartControl.Titles.Add(FTitle);
            
            // The base label's text box is hidden. DefaultText reaches the screen through FTitle
            // instead.
            ElemTextBox.Visible = false;
            
            // The print helper gets the toolbar and the six export formats to offer. Its Component
            // is set to the chart in the designer, so the export covers the chart.
            misarenPrintHelper.CreateMenu(bar1, new[] { FileFormatEnum.Pdf, FileFormatEnum.Xls, FileFormatEnum.Xlsx, FileFormatEnum.Mht, FileFormatEnum.Png, FileFormatEnum.Txt });

            // Sets the default export file name. Pass a caption to the string overload to extend
            // it.
            SetText();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1303")]
        void SetText()
        {
            misarenPrintHelper.ExportFileName = "Графические данные из мнемосхемы";
        }

        /// <summary>
        /// The name is rebuilt from the fixed prefix on every call, so repeated calls replace the
        /// caption after " - " instead of stacking captions.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1303")]
        public void SetText(string text)
        {
            misarenPrintHelper.ExportFileName =  "Графические данные из мнемосхемы" + " - " + text;
        }

        /// <summary>
        /// Decides whether a point given in the parent's coordinates belongs to this graph while
        /// the schema is being edited. It returns false outside edit mode and true for any hit the
        /// chart reports. FAddMoveItem tells the caller whether that hit was a legend entry with a
        /// child behind it.
        /// </summary>
        public bool ChildToParentItem(Point location)
        {
            SchemaItemLabelValue item = null;

            if (EditMode)
            {
                FAddMoveItem = null;
                // The location is in parent coordinates, so it is shifted by this control's
                // position and by the chart's top offset before hit-testing.
                ChartHitInfo hit = chartControl.CalcHitInfo(new Point(location.X - Left, location.Y - Top - chartControl.Top), true);

                if (hit != null)
                {
                    if (hit.InLegend)
                    {
                        if (hit.InSeries || hit.InSeriesLabel)
                        {
                            // A series' Tag holds the child set in SchemaGrph_ControlAdded. The
                            // placeholder series has no Tag, so the cast yields null for it and
                            // the method falls through to the general return true.
                            item = (SchemaItemLabelValue)((Series)hit.Series).Tag;

                            if (item != null)
                            {
                                FAddMoveItem = item;

                                return true;
                            }
                        }
                    }

                    // Any hit on the chart claims the point, whether or not it is a legend series.
                    // Only a hit on a tagged legend entry also sets FAddMoveItem.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Clicks on the chart and on the top dock area are raised again as this control's own
        /// Click, so subscribers to the graph see them as clicks on the graph.
        /// </summary>
        private void ChildElement_Click(object sender, EventArgs e)
        {
            OnClick(e);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1303")]
        private void ChildElement_MouseClick(object sender, MouseEventArgs e)
        {
            SchemaItemLabelValue item = null;
            MouseEventArgs Mouse = null;

            try
            {
                ChartHitInfo hit = chartControl.CalcHitInfo(e.Location, true);

                // In edit mode these paths do not return: a right-click on a legend entry with no
                // child, a right-click elsewhere after the popup opens, and any left-click. All of
                // them skip the block below, because EditMode is true, and end in OnMouseClick.
                if (e.Button == MouseButtons.Right && EditMode)
                {
                    if (hit.InLegend && hit.InSeries)
                    {
                        item = (SchemaItemLabelValue)((Series)hit.Series).Tag;

                        if (item != null)
                        {
                            // The mouse position is offset by 10 px before it is passed to the
                            // item's own click handler.
                            Mouse = new MouseEventArgs(e.Button, e.Clicks, e.X + 10, e.Y + 10, e.Delta);
                            item.Left = Left;
                            item.Top = Top;
                            item.SchemaItem_MouseClick(item, Mouse);
                            // The schema handler gets the original arguments, while the child's
                            // own handler got the copy shifted by 10 px.
                            FUzelSchema.Item_MouseClick(item, e);
                            return;
                        }
                    }
                    else
                    {
                        popupMenu.ShowPopup(PointToScreen(e.Location));
                    }
                }

                // Every path inside this block reaches the return below it, so OnMouseClick runs
                // only in edit mode.
                if (EditMode == false)
                {
                    // Only hits on the plotted series count here, not legend markers. The Tag then
                    // leads back to the child the point belongs to.
                    if (hit.InSeries && !hit.InLegend)
                    {
                        item = (SchemaItemLabelValue)((Series)hit.Series).Tag;

                        if (item != null)
                        {
                            // Argument-only points, which Grph_LoadData adds for gaps and for
                            // out-of-range samples, are empty. A click on one leaves the child's
                            // value alone but still forwards the click below.
                            if (hit.SeriesPoint != null && hit.SeriesPoint.IsEmpty == false && hit.Series != null)
                            {
                                // This is the same set of seven discrete formats for which
                                // Grph_LoadData plotted a bit position instead of the raw value,
                                // so the point value is read back as a bit position.
                                if (item.Format == ParamFormat.DiscreteEx | item.Format == ParamFormat.DiscreteExD | item.Format == ParamFormat.DiscreteC | item.Format == ParamFormat.DiscreteCD | item.Format == ParamFormat.DiscreteExDG | item.Format == ParamFormat.DiscreteCDG | item.Format == ParamFormat.DiscreteExU)
                                {
                                    // For discrete formats the point value is the bit index that
                                    // was plotted by Grph_LoadData.
                                    int BitActiv = (int)hit.SeriesPoint.Values[0];
                                    // A value of -1 is the marker Grph_LoadData plots when the
                                    // sample string had no '1'.
                                    if (BitActiv > -1)
                                    {
                                        if (item.ReversDescBits == true)
                                        {
                                            // When BinaryValueVariants.Count - BitActiv - 1 is
                                            // zero or negative, the loop does not run and the text
                                            // is just "1".
                                            item.TextValue = "1";

                                            // This rebuilds a bit string from the plotted bit
                                            // index so GetUnFormatedValue can parse it. With
                                            // reversed bits and BinaryValueVariants.Count = 4,
                                            // BitActiv = 1 gives "1" followed by 4-1-1 = 2 zeros,
                                            // which is "100". Without reversal, BitActiv = 2 gives
                                            // "100" as well.
                                            for (int j = 0; j < item.BinaryValueVariants.Count - BitActiv - 1; j++)
                                            {
                                                item.TextValue = item.TextValue + "0";
                                            }
                                        }
                                        else
                                        {
                                            // Without reversal, the '1' is followed by BitActiv
                                            // zeros, which puts it BitActiv places from the right.
                                            // For example, BitActiv = 0 gives "1" and BitActiv = 3
                                            // gives "1000".
                                            item.TextValue = "1";

                                            for (int j = 0; j < BitActiv; j++)
                                            {
                                                item.TextValue = item.TextValue + "0";
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // A negative plotted value stands for no active bit. The
                                        // string then becomes "0" followed by one '0' per variant,
                                        // so it is one character longer than the count of
                                        // variants.
                                        item.TextValue = "0";

                                        for (int j = 0; j < item.BinaryValueVariants.Count; j++)
                                        {
                                            item.TextValue = item.TextValue + "0";
                                        }
                                    }
                                    // The rebuilt text goes through the child's GetUnFormatedValue
                                    // with status OPERATIVE and the child's own Format, and the
                                    // result replaces item.Value.
                                    item.Value = item.GetUnFormatedValue(SchemaItemStatus.OPERATIVE, item.Format, item.TextValue);
                                }
                                else
                                {
                                    // For non-discrete formats the Y value is written back as text
                                    // using double.ToString, which follows the current culture's
                                    // decimal separator.
                                    item.TextValue = hit.SeriesPoint.Values[0].ToString();
                                    item.Value = item.GetUnFormatedValue(SchemaItemStatus.OPERATIVE, item.Format, item.TextValue);
                                }
                            }

                            // The schema is told about the click on the child even when the point
                            // was empty and no value was written.
                            FUzelSchema.Item_MouseClick(item, e);
                        }
                    }
                    else if (hit.InAxis)
                    {
                        // A click on an X-axis label sets RequestTime to that label's time and
                        // then forwards the click.
                        if (hit.AxisLabelItem.AxisValue.GetType() == typeof(DateTime))
                        {
                            // Y-axis labels carry numeric values, so the DateTime type check picks
                            // out X-axis labels.
                            RequestTime = (DateTime)hit.AxisLabelItem.AxisValue;
                            FUzelSchema.Item_MouseClick(this, e);
                        }
                    }
                    return;
                }
                OnMouseClick(e);
            }
            catch { }
        }

        /// <summary>
        /// A double-click on a legend entry goes to the schema's Item_DoubleClick with the child as
        /// sender. A legend entry without a child is consumed with no action. Any other
        /// double-click, or arguments that are not mouse arguments, is raised as this control's
        /// DoubleClick.
        /// </summary>
        private void ChildElement_DoubleClick(object sender, EventArgs e)
        {
            SchemaItemLabelValue item = null;

            if (e is MouseEventArgs)
            {
                Point aP = ((MouseEventArgs)e).Location;
                ChartHitInfo hit = chartControl.CalcHitInfo(aP, true);

                if (hit.InLegend && hit.InSeries)
                {
                    item = (SchemaItemLabelValue)((Series)hit.Series).Tag;

                    if (item != null)
                    {
                        FUzelSchema.Item_DoubleClick(item, e);
                    }

                    return;
                }
            }

            OnDoubleClick(e);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Globalization", "CA1303")]
        private void ChildElement_MouseMove(object sender, MouseEventArgs e)
        {
            string P;

            ChartHitInfo hit = chartControl.CalcHitInfo(e.Location, true);

            SchemaItemLabelValue item = null;

            try
            {
                if (EditMode == false)
                {
                    System.Text.StringBuilder s = new System.Text.StringBuilder();
                    string temp = "";

                    if (hit.InSeries || hit.InSeriesLabel)
                    {
                        if (!hit.InLegend)
                        {
                            s.AppendLine(((Series)hit.Series).LegendText);

                            if (hit.SeriesPoint != null)
                            {
                                // The legend text appended just above is cleared again when a
                                // point was hit, so the hint shows the value and time instead.
                                s.Remove(0, s.Length);

                                if (hit.SeriesPoint.IsEmpty == false && hit.Series != null)
                                {
                                    SchemaItemLabelValue it = (SchemaItemLabelValue)((Series)hit.Series).Tag;
                                    item = it;

                                    if (it != null)
                                    {
                                        // This key is used only as the last fallback prompt. It is
                                        // built without the channel number, so it does not match
                                        // the series name.
                                        if (item.IDParam >= 0)
                                            P = item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString();
                                        else
                                            P = item.IDItem.ToString() + item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString();

                                        // The prompt falls back in this order: GetText, then
                                        // ToolTip, then ParamName, then the key.
                                        // SchemaGrph_Update, SchemaGrph_ControlAdded and
                                        // Grph_UpdateData use the same chain, so change them
                                        // together or the legend and the hints will disagree.
                                        string prompt = item.GetText();

                                        if (string.IsNullOrEmpty(prompt))
                                            prompt = item.ToolTip;

                                        if (string.IsNullOrEmpty(prompt))
                                            prompt = item.ParamName;

                                        if (string.IsNullOrEmpty(prompt))
                                            prompt = P;


                                        // The four analog formats print the point's Y value as it
                                        // is. The discrete branch below prints the plotted bit
                                        // position instead.
                                        if (item.Format == ParamFormat.Analog | item.Format == ParamFormat.AnalogG | item.Format == ParamFormat.AnalogFV | item.Format == ParamFormat.AnalogGFV)
                                        {
                                            temp = prompt + "= " + hit.SeriesPoint.Values[0].ToString();

                                            // A unit is added only when UseSpServerUnit is set and
                                            // Unit is not blank, joined by the child's Separator.
                                            // The same rule builds the legend text elsewhere.
                                            if (!StringHelper.IsNullOrWhiteSpace(item.UseSpServerUnit ? item.Unit : ""))
                                            {
                                                temp = temp + item.Separator + (item.UseSpServerUnit ? item.Unit : "");
                                            }
                                        }
                                        else if (item.Format == ParamFormat.DiscreteEx | item.Format == ParamFormat.DiscreteExD | item.Format == ParamFormat.DiscreteC | item.Format == ParamFormat.DiscreteCD | item.Format == ParamFormat.DiscreteExDG | item.Format == ParamFormat.DiscreteCDG | item.Format == ParamFormat.DiscreteExU)
                                        {
                                            // A value of -1 means no active bit and shows as a
                                            // blank after "= ".
                                            if (hit.SeriesPoint.Values[0] > -1)
                                                temp = prompt + "= " + hit.SeriesPoint.Values[0].ToString();
                                            else
                                                temp = prompt + "=  ";

                                            if (!StringHelper.IsNullOrWhiteSpace(item.UseSpServerUnit ? item.Unit : ""))
                                            {
                                                temp = temp + item.Separator + (item.UseSpServerUnit ? item.Unit : "");
                                            }
                                        }
                                        s.AppendLine(temp);
                                    }
                                }

                                // The point argument is parsed back into a DateTime and formatted
                                // to suit the archive type. Any other archive type gets an empty
                                // time line.
                                switch (FUzelSchema.SymbolSchema.TypeArch)
                                {
                                    case TypeParam.NotArch:
                                        temp = DateTime.Parse(hit.SeriesPoint.Argument).ToString(" dd/MM/yyyy HH:mm:ss ");
                                        break;
                                    case TypeParam.Day:
                                        temp = DateTime.Parse(hit.SeriesPoint.Argument).ToString(" dd/MM/yyyy ");
                                        break;
                                    case TypeParam.Hour:
                                        temp = DateTime.Parse(hit.SeriesPoint.Argument).ToString(" dd/MM/yyyy HH:mm");
                                        break;
                                    default:
                                        temp = "";
                                        break;
                                }

                                s.AppendLine(temp);
                            }

                            // The schema-wide tooltip is hidden before this control's hint is
                            // shown, so the two never appear together.
                            FUzelSchema.ToolTip.Hide(FUzelSchema);
                            if (s.Length > 0)
                            {
                                toolTipController.ShowHint(s.ToString(), chartControl.PointToScreen(e.Location));
                            }
                            else
                            {
                                toolTipController.HideHint();
                            }

                            // Plot-area series hits end here outside edit mode. Legend hits fall
                            // through to the legend branch below.
                            return;
                        }
                    }

                    if (hit.InAxis)
                    {
                        FUzelSchema.ToolTip.Hide(FUzelSchema);

                        // The hint shows AxisValue.ToString with default DateTime formatting, not
                        // the axis TextPattern.
                        if (hit.AxisLabelItem != null && hit.AxisLabelItem.AxisValue.GetType() == typeof(DateTime))
                        {
                            s.AppendLine(hit.AxisLabelItem.AxisValue.ToString());
                            toolTipController.ShowHint(s.ToString(), chartControl.PointToScreen(e.Location));
                        }
                        else
                        {
                            toolTipController.HideHint();
                        }

                        return;
                    }
                }

                // This is reached in edit mode for every hit. Outside edit mode it is reached only
                // for hits not handled above, such as legend entries.
                if (hit.InSeries & hit.InLegend)
                {
                    SchemaItemLabelValue it = (SchemaItemLabelValue)((Series)hit.Series).Tag;
                    item = it;

                    if (it != null)
                    {
                        FUzelSchema.ToolTip.Hide(FUzelSchema);

                        if (!StringHelper.IsNullOrWhiteSpace(item.FullEquipName))
                        {
                            toolTipController.ShowHint(item.FullEquipName + ". " + item.ToolTip, chartControl.PointToScreen(e.Location));
                        }
                        else
                        {
                            toolTipController.ShowHint(item.ToolTip, chartControl.PointToScreen(e.Location));
                        }
                    }
                    else
                    {
                        toolTipController.HideHint();

                        return;
                    }
                }
                else if (hit.InChart)
                {
                    toolTipController.HideHint();
                    OnMouseMove(e);
                    return;
                }
                else
                {
                    toolTipController.HideHint();
                    FUzelSchema.ToolTip.Hide(FUzelSchema);
                    return;
                }
            }
            catch { }
        }

        /// <summary>
        /// A release on a legend entry goes to the schema's Item_MouseUp when the entry has a
        /// child, and is consumed either way. A release sent by a child value item causes a redraw.
        /// Everything else is raised as this control's MouseUp.
        /// </summary>
        private void ChildElement_MouseUp(object sender, MouseEventArgs e)
        {
            SchemaItemLabelValue item = null;

            ChartHitInfo hit = chartControl.CalcHitInfo(e.Location, true);

            if (hit.InLegend && hit.InSeries)
            {
                item = (SchemaItemLabelValue)((Series)hit.Series).Tag;
                if (item != null)
                {
                    FUzelSchema.Item_MouseUp(item, e);

                }
                return;
            }

            // Mouse events raised by a child value item trigger a redraw instead of being
            // forwarded.
            if (sender.GetType() == typeof(SchemaItemLabelValue))
            {
                // SchemaGrph_Update recomputes layout, legend texts and data, so releasing a
                // dragged child refreshes the chart.
                SchemaGrph_Update();
                return;
            }

            OnMouseUp(e);
        }

        private void ChildElement_MouseDown(object sender, MouseEventArgs e)
        {
            SchemaItemLabelValue item = null;

            // A press on a legend entry is reported to the schema's Item_MouseDown when the entry
            // has a child.
            ChartHitInfo hit = chartControl.CalcHitInfo(e.Location, true);

            if (hit.InLegend && hit.InSeries)
            {
                item = (SchemaItemLabelValue)((Series)hit.Series).Tag;
                if (item != null)
                {
                    FUzelSchema.Item_MouseDown(item, e);
                }

                // The data is refreshed after any legend press, even when the entry has no child.
                Grph_UpdateData();

                return;
            }

            // Presses sent by child value items are swallowed. Only other senders reach this
            // control's MouseDown.
            if (sender.GetType() != typeof(SchemaItemLabelValue))
            {
                OnMouseDown(e);
            }
        }

        /// <summary>
        /// Only moves of child value items cause a full redraw. Other senders are ignored.
        /// </summary>
        private void ChildElement_Move(object sender, EventArgs e)
        {
            if (sender.GetType() == typeof(SchemaItemLabelValue))
            {
                SchemaGrph_Update();
            }
        }

        /// <summary>
        /// Set to false to stop ChildElement_Resize from sorting and redrawing.
        /// SchemaGrph_AutoSorting and SchemaGrph_ControlAdded clear it, and SchemaGrph_ControlAdded
        /// sets it back to true once a series has been inserted.
        /// </summary>
        internal bool ResizeOn = true;

        /// <summary>
        /// SchemaGrph_ControlAdded subscribes this to each child's LocationChanged and SizeChanged,
        /// so dragging or resizing a child runs it.
        /// </summary>
        private void ChildElement_Resize(object sender, EventArgs e)
        {
            if (!ResizeOn)
                return;

            if (sender.GetType() == typeof(SchemaItemLabelValue))
            {
                // Resizing a selected child re-sorts the children and clears the selection on
                // every other child, so only one stays selected.
                if (((SchemaItemLabelValue)(sender)).Selected)
                {
                    SchemaGrph_AutoSorting();
                    foreach (Control item in Controls.Cast<Control>().Where(it => (it.GetType() == typeof(SchemaItemLabelValue) && ((SchemaItemLabelValue)(it)).Selected && !((SchemaItemLabelValue)it == (SchemaItemLabelValue)sender))).ToArray())
                    {
                        ((SchemaItemLabelValue)(item)).Selected = false;
                    }
                }

                SchemaGrph_Update();
            }
        }

        /// <summary>
        /// Key events from the chart and the top dock area are passed to the parent scheme's
        /// handlers, so keyboard shortcuts still work while focus is inside the graph. With any
        /// other kind of parent they are dropped.
        /// </summary>
        private void ChildElement_KeyDown(object sender, KeyEventArgs e)
        {
            if (Parent is VspSymbolScheme)
            {
                ((VspSymbolScheme)Parent).VspSymbolScheme_KeyDown(sender, e);
            }
        }

        /// <summary>
        /// The release counterpart of the KeyDown forwarding, with the same parent check.
        /// </summary>
        private void ChildElement_KeyUp(object sender, KeyEventArgs e)
        {
            if (Parent is VspSymbolScheme)
            {
                ((VspSymbolScheme)Parent).VspSymbolScheme_KeyUp(sender, e);
            }
        }

        /// <summary>
        /// Key presses from the chart and the dock area are wired here and consumed with no action.
        /// </summary>
        private void ChildElement_KeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// Добавление последнего полученного значения в график оперативных данных
        /// </summary>
        public void ChildElement_ValuesChanged(object sender, EventArgs e)
        {
            // Both must exist: FUzelSchema supplies the archive type, and FxyDiagram is non-null
            // only after the placeholder series has been created.
            if (FUzelSchema == null || FxyDiagram == null)
                return;

            // Live appends apply only to a non-archive schema, outside edit mode, in live mode.
            if (FUzelSchema.SymbolSchema.TypeArch != TypeParam.NotArch)
                return;

            if (EditMode || !RealArch)
                return;

            // In live mode each new value slides the window so that it ends at the present moment.
            // The window width is the working period, not the configured one.
            EndTime = DateTime.Now;
            StartTime = DateTime.Now.AddSeconds(-FWorkDpzTime);

            // The sender is a child's StructLabelValue list, subscribed in
            // SchemaGrph_ControlAdded. For any other sender, or an empty list, the window above
            // has already moved, but nothing is appended or redrawn.
            BindingList<StructLabelValue> values = sender as BindingList<StructLabelValue>;

            if (values != null && values.Count > 0)
            {
                // The newest entry is wrapped in a one-element list because Grph_LoadData appends
                // every entry it is given. Passing the whole list would plot the older values a
                // second time.
                BindingList<StructLabelValue> structValue = new BindingList<StructLabelValue>();
                structValue.Add(values[values.Count - 1]);

                // Only the newest entry of the changed list is appended, and only to the first
                // child whose IDItem matches. The earlier entries are expected to be plotted
                // already.
                Control[] items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue) && ((SchemaItemLabelValue)it).IDItem == structValue[0].idItem).ToArray();

                if (items.Length != 0)
                    Grph_LoadData((SchemaItemLabelValue)items[0], structValue);

                // The redraw trims points that are now older than the new StartTime, which keeps
                // the live plot sliding instead of growing.
                Grph_UpdateData();
            }
        }

        /// <summary>
        /// "GrphD" makes Analog children added in view 0 use StackedLine. Any other value gives
        /// ScatterLine. The type is read only when a series is created, and SchemaGrph_Update does
        /// not change the views of existing series.
        /// </summary>
        private string FTypeGrph = "GrphA";
        
        /// <summary>
        /// Число миниочек сетки по вертикали
        /// </summary>
        private int FCountMinorGridHeight = 4;
        /// <summary>
        /// Число миниочек сетки по горизонтали
        /// </summary>
        private int FCountMinorGridWidth = 4;

        #region Публичные переменные

        /// <summary>
        /// Most setters in this region share one pattern: nothing happens when the value is
        /// unchanged; otherwise the value is stored, OnChanged is raised and the chart is redrawn.
        /// The order of those two calls varies between properties.
        /// </summary>
        public string TypeGrph
        {
            set
            {
                if (FTypeGrph != value)
                {
                    FTypeGrph = value;
                    OnChanged();
                    SchemaGrph_Update();
                }
            }
            get
            {
                return FTypeGrph;
            }
        }

        /// <summary>
        /// Число миниочек сетки по вертикали
        /// </summary>
        public int CountMinorGridHeight
        {
            // Becomes AxisY.MinorCount on every update, whatever the view.
            set
            {
                if (FCountMinorGridHeight != value)
                {
                    FCountMinorGridHeight = value;
                    OnChanged();
                    SchemaGrph_Update();
                }
            }
            get
            {
                return FCountMinorGridHeight;
            }
        }

        /// <summary>
        /// Число миниочек сетки по горизонтали
        /// </summary>
        public int CountMinorGridWidth
        {
            // Becomes AxisX.MinorCount only when ViewGrph is 0. Other views use 1.
            set
            {
                if (FCountMinorGridWidth != value)
                {
                    FCountMinorGridWidth = value;
                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FCountMinorGridWidth;
            }
        }
        /// <summary>
        /// The configured window width, in seconds, default 600. It changes only through DpzTime,
        /// and the default button copies it back into FWorkDpzTime.
        /// </summary>
        private long FDpzTime = 600;

        /// <summary>
        /// The working window width that the constructor, panning, zoom buttons and live updates
        /// use. The zoom buttons change it; the DpzTime setter and the default button reset it to
        /// FDpzTime.
        /// </summary>
        private long FWorkDpzTime = 600;
        public long DpzTime
        {
            set
            {
                if (FDpzTime != value)
                {
                    FDpzTime = value;
                    FWorkDpzTime = FDpzTime;

                    // In edit mode the preview window is restarted at now. When EditRealArch is
                    // false the period counts as days: 600 becomes 600 × 24 × 3600 = 51,840,000
                    // seconds.
                    if (EditMode)
                    {
                        EndTime = DateTime.Now;

                        if (EditRealArch)
                            StartTime = EndTime.AddSeconds(-FWorkDpzTime);
                        else
                            StartTime = EndTime.AddSeconds(-FWorkDpzTime * 24 * 3600);
                    }

                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FDpzTime;
            }
        }
        /// <summary>
        /// Copied to each child's BufVal in SchemaGrph_ControlAdded when the child is added.
        /// SchemaGrph_Update does not pass it on, so a later change does not reach children that
        /// are already present.
        /// </summary>
        private int FBufVal = 1000;
        public int BufVal
        {
            set
            {
                if (FBufVal != value)
                {
                    FBufVal = value;
                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FBufVal;
            }
        }

        private bool FAutoSizeCheck = true;
        public bool AutoSizeCheck
        {
            set
            {
                if (FAutoSizeCheck != value)
                {
                    FAutoSizeCheck = value;
                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FAutoSizeCheck;
            }
        }

        /// <summary>
        /// Chooses how SchemaGrph_ControlAdded places new series: by legend text when true, by
        /// ColumnTbl when false. In edit mode a change also renumbers the children through
        /// SchemaGrph_AutoSorting, which rebuilds their series.
        /// </summary>
        private bool FAutoSortCheck = true;
        public bool AutoSortCheck
        {
            set
            {
                if (FAutoSortCheck != value)
                {
                    FAutoSortCheck = value;

                    if (EditMode)
                    {
                        SchemaGrph_AutoSorting();
                    }
                    OnChanged();
                }
            }
            get
            {
                return FAutoSortCheck;
            }
        }
        /// <summary>
        /// The default for the major grid lines on both axes is opaque dark grey (92, 92, 92). The
        /// minor grid default below is lighter (128, 128, 128).
        /// </summary>
        private Color FMajorGridColor = Color.FromArgb(0xff, 92, 92, 92);
        public Color MajorGridColor
        {
            set
            {
                if (FMajorGridColor != value)
                {
                    FMajorGridColor = value;
                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FMajorGridColor;
            }
        }
        private Color FMinorGridColor = Color.FromArgb(0xff, 128, 128, 128);
        public Color MinorGridColor
        {
            set
            {
                if (FMinorGridColor != value)
                {
                    FMinorGridColor = value;
                    SchemaGrph_Update();
                    OnChanged();
                }
            }
            get
            {
                return FMinorGridColor;
            }
        }

        /// <summary>
        /// Unlike the properties above, this accessor raises no OnChanged and triggers no redraw.
        /// </summary>
        public string ValueToWrite
        {
            set
            {
                FValueToWrite = value;
            }
            get
            {
                return FValueToWrite;
            }
        }
        #endregion

        /// <summary>
        /// Holds the time of the last X-axis label clicked outside edit mode, so the schema can
        /// read it when the forwarded click arrives.
        /// </summary>
        public DateTime RequestTime { get; set; }

        /// <summary>
        /// The central redraw. It sizes the chart to the control, sets the colours and the enabled
        /// state of the settings button, and creates the placeholder series on first use. It then
        /// reapplies axis and grid settings, rebuilds legend text and visibility for every tagged
        /// series, and calls Grph_UpdateData. Without a schema, only the layout and colour steps at
        /// the top run.
        /// </summary>
        public void SchemaGrph_Update()
        {
            chartControl.Left = 0;
            // The chart fills the control below chartControl.Top. For a non-archive schema,
            // SchemaGrph_Resize and DoAutoSizeChilds move that top down to the bottom of the range
            // label.
            chartControl.Height = Height - chartControl.Top;
            chartControl.Width = Width;

            DoAutoSizeChilds();

            this.BackColor = StyleNormal.BackColor;

            // The settings button is off in edit mode. barEnabled sets the same button together
            // with the rest of the toolbar.
            if (EditMode)
            {
                ButSetting1.Enabled = false;
            }
            else
            {
                ButSetting1.Enabled = true;
            }

            if (FUzelSchema != null)
            {
                chartControl.BackColor = StyleNormal.BackColor;
                if (FxyDiagram != null)
                    FxyDiagram.DefaultPane.BackColor = StyleNormal.BackColor;

                // The first update on an empty chart creates the unnamed placeholder series and
                // caches the diagram. After that the placeholder stays at index 0.
                if (chartControl.Series.Count == 0)
                {
                    // The placeholder uses DateTime arguments like the item series, so it shares
                    // their X axis. Its markers are off, and it only ever receives argument-only
                    // points.
                    Series series = new Series("", ViewType.ScatterLine);
                    LineSeriesView lineView;
                    series.LegendText = "";
                    series.LabelsVisibility = DefaultBoolean.False;
                    series.ArgumentScaleType = ScaleType.DateTime;

                    lineView = (LineSeriesView)series.View;
                    if (lineView != null)
                        lineView.MarkerVisibility = DefaultBoolean.False;

                    chartControl.Series.Add(series);

                    FxyDiagram = (DevExpress.XtraCharts.XYDiagram)chartControl.Diagram;
                }

                if (FxyDiagram != null)
                {
                    FxyDiagram.DefaultPane.BackColor = StyleNormal.BackColor;
                    FxyDiagram.DefaultPane.BorderColor = Color.Black;

                    FxyDiagram.AxisX.Label.Font = StyleNormal.Font;
                    FxyDiagram.AxisX.DateTimeScaleOptions.AutoGrid = true;
                    FxyDiagram.AxisX.Label.Angle = 0;
                    FxyDiagram.AxisX.Label.EnableAntialiasing = DefaultBoolean.False;
                    // Staggered labels alternate between two rows, so long date-time labels do not
                    // overlap.
                    FxyDiagram.AxisX.Label.Staggered = true;
                    FxyDiagram.AxisX.Alignment = AxisAlignment.Near;
                    FxyDiagram.AxisX.Color = Color.Black;
                    FxyDiagram.AxisX.GridLines.Color = FMajorGridColor;


                    // The custom minor grid count on the X axis is used only in view 0. Other
                    // views use 1.
                    if (ViewGrph == 0)
                        FxyDiagram.AxisX.MinorCount = FCountMinorGridWidth;
                    else
                        FxyDiagram.AxisX.MinorCount = 1;

                    FxyDiagram.AxisX.GridLines.MinorColor = FMinorGridColor;

                    // For a non-archive schema the X axis works in seconds with full date-time
                    // labels. For archive types these scale settings are not set here.
                    if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.NotArch)
                    {
                        FxyDiagram.AxisX.DateTimeScaleOptions.MeasureUnit = DateTimeMeasureUnit.Second;
                        FxyDiagram.AxisX.DateTimeScaleOptions.ScaleMode = ScaleMode.Automatic;
                        FxyDiagram.AxisX.Label.TextPattern = "{A:dd/MM/yyyy HH:mm:ss}";
                    }

                    // Both axes range automatically, so the X axis spans the placeholder's
                    // StartTime and EndTime points plus any data.
                    FxyDiagram.AxisX.WholeRange.Auto = true;

                    FxyDiagram.AxisY.Label.Font = StyleNormal.Font;
                    FxyDiagram.AxisY.WholeRange.Auto = true;
                    FxyDiagram.AxisY.WholeRange.AlwaysShowZeroLevel = false;
                    FxyDiagram.AxisY.Color = Color.Black;
                    FxyDiagram.AxisY.GridLines.Color = FMajorGridColor;

                    FxyDiagram.AxisY.MinorCount = FCountMinorGridHeight;
                    FxyDiagram.AxisY.GridLines.MinorColor = FMinorGridColor;
                    FxyDiagram.AxisY.NumericScaleOptions.AutoGrid = true;
                    FxyDiagram.AxisY.DateTimeScaleOptions.AutoGrid = true;

                    // A grid colour equal to the background is treated as hiding that grid.
                    // Nothing here sets Visible back to false.
                    if (FMajorGridColor != StyleNormal.BackColor)
                        FxyDiagram.AxisX.GridLines.Visible = true;

                    if (FMajorGridColor != StyleNormal.BackColor)
                        FxyDiagram.AxisY.GridLines.Visible = true;

                    if (FMinorGridColor != StyleNormal.BackColor)
                        FxyDiagram.AxisX.GridLines.MinorVisible = true;

                    if (FMinorGridColor != StyleNormal.BackColor)
                        FxyDiagram.AxisY.GridLines.MinorVisible = true;
                }

                // Main and limit series all carry the child in Tag, so both get the legend text
                // and visibility set here. The placeholder has no Tag and is skipped.
                Series[] series1 = chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue))).ToArray();

                for (int i = 0; i < series1.Length; i++)
                {
                    SchemaItemLabelValue item = (SchemaItemLabelValue)series1[i].Tag;

                    string P;

                    // This key, with the channel number, is the same name SchemaGrph_ControlAdded
                    // gives the main series.
                    if (item.IDParam >= 0)
                        P = item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString()+ "_" + item.ChanelNumberParam.ToString();
                    else
                        P = item.IDItem.ToString() + "_" + item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString()+ "_" + item.ChanelNumberParam.ToString();

                    string prompt = item.GetText();

                    if (string.IsNullOrEmpty(prompt))
                        prompt = item.ToolTip;

                    if (string.IsNullOrEmpty(prompt))
                        prompt = item.ParamName;
                    if (string.IsNullOrEmpty(prompt))
                        prompt = P;

                    series1[i].LegendText = prompt;

                    if (!StringHelper.IsNullOrWhiteSpace(item.UseSpServerUnit ? item.Unit : ""))
                    {
                        series1[i].LegendText += item.Separator;
                        series1[i].LegendText += item.UseSpServerUnit ? item.Unit : "";
                    }

                    // When the schema uses system text, series whose item has no AsoiText are
                    // hidden.
                    if (FUzelSchema.UseTxtSystemSchema && StringHelper.IsNullOrWhiteSpace(((SchemaItemLabelValue)series1[i].Tag).AsoiText))
                    {
                        series1[i].Visible = false;
                    }
                    else
                    {
                        series1[i].Visible = true;
                    }
                }

                // Grph_UpdateData refills the placeholder, trims every main series to the window
                // and redraws the limit lines.
                Grph_UpdateData();
            }
        }

        /// <summary>
        /// Wired to this control's LocationChanged and SizeChanged. For a non-archive schema it
        /// shows the range label and puts the chart under it, then redraws.
        /// </summary>
        private void SchemaGrph_Resize(object sender, EventArgs e)
        {
            if (FUzelSchema == null)
                return;

            // This check is always true after the return above.
            if (!(FUzelSchema == null))
            {
                if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.NotArch)
                {
                    dateTimeText.Visible = true;
                    chartControl.Top = dateTimeText.Bottom;
                }
                else
                {
                    dateTimeText.Visible = false;
                }
            }
            SchemaGrph_Update();
        }

        /// <summary>
        /// Сортировка отображаемых элементов цепочки и вывод на экран
        /// </summary>
        private void SchemaGrph_AutoSorting()
        {
            // ResizeOn is cleared before the EditMode check, so outside edit mode this method only
            // disables resize handling. It is re-enabled only by the next SchemaGrph_ControlAdded.
            ResizeOn = false;

            if (!EditMode)
                return;

            // The children are renumbered 1..n in their current ColumnTbl order, then removed and
            // re-added in that order. That makes the Controls order match ColumnTbl.
            Control[] Items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue)).OrderBy(it => ((SchemaItemLabelValue)it).ColumnTbl).ToArray();

            // Numbering starts at 1, which keeps every value non-negative. SchemaGrph_ControlAdded
            // treats a negative ColumnTbl as unset and would renumber it.
            for (int i = 0; i < Items.Length; i++)
            {
                ((SchemaItemLabelValue)Items[i]).ColumnTbl = i + 1;

                Controls.Remove(Items[i]);
            }

            // Removing and re-adding each child raises SchemaGrph_ControlRemoved and then
            // SchemaGrph_ControlAdded for it, so every child's series and event handlers are
            // deleted and recreated in ColumnTbl order. That re-add is also what sets ResizeOn
            // back to true.
            Controls.AddRange(Items);
        }

        /// <summary>
        /// Добавление аналогового или дискретного элемента
        /// </summary>
        private void SchemaGrph_ControlAdded(object sender, ControlEventArgs e)
        {
            string P = "";

            try
            {
                // The count already includes the child being added, because WinForms raises
                // ControlAdded after the control has joined the collection. For the first child,
                // Length is 1.
                Control[] TItems = Controls.Cast<Control>().Where(it => it is SchemaItemLabelValue).ToArray();

                // The colour list is rebuilt by reflection on every add. Sorting by name gives a
                // stable order from one run to the next.
                Colors = typeof(Color).GetProperties().Where(it => it.PropertyType == typeof(System.Drawing.Color)).OrderBy(it => it.Name).Select(it => ((Color)it.GetValue(null, null))).ToArray();

                this.BringToFront();

                SchemaItemLabelValue item = e.Control as SchemaItemLabelValue;

                if (item != null)
                {
                    item.BringToFront();
                    item.Left = 0;
                    // The buffer size, the schema reference and the parent ID are copied to the
                    // child at the moment it is added. Later changes to this control do not reach
                    // it.
                    item.BufVal = this.FBufVal;
                    item.FUzelSchema = this.FUzelSchema;
                    item.IDParentItem = this.IDItem;

                    if (item.StyleNormal.ForeColor == System.Drawing.Color.FromArgb(255,128,128,128))
                    {
                        // Children that still have the default grey fore colour get a colour from
                        // the list of named Color properties, sorted by name. The index is offset
                        // by 8 and grows with the child count, so the Colors array bounds the
                        // number of children. The catch below swallows any out-of-range index.
                        item.StyleNormal.ForeColor = Colors[TItems.Length + 8];
                    }

                    // The child is not drawn itself. It appears only through its series and legend
                    // entry.
                    item.Visible = false;

                    // ResizeOn is turned off so that ColumnTbl and position changes made while the
                    // series is added do not trigger ChildElement_Resize. It is turned back on
                    // after the insert.
                    ResizeOn = false;
                    if (item.ColumnTbl < 0)
                    {
                        // The first child with an unset column therefore gets 2, because TItems
                        // already counts it.
                        item.ColumnTbl = TItems.Length + 1;
                    }

                    Series series = null;

                    // P is the main series' name. Grph_LoadData and Grph_UpdateData build the same
                    // key to find this series, and the limit series append suffixes to it, so all
                    // of these must build it the same way.
                    if (item.IDParam >= 0)
                        P = item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();
                    else
                        P = item.IDItem.ToString() + "_" + item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();

                    // Plain Analog children get ScatterLine in view 0, or StackedLine when
                    // TypeGrph is "GrphD". In other views they get a plain Line series and the
                    // settings button is disabled.
                    if (item.Format == ParamFormat.Analog)
                    {
                        LineSeriesView lineView = null;
                        
                        if (ViewGrph == 0)
                        {
                            ViewType V = ViewType.ScatterLine;

                            if (FTypeGrph == "GrphD")
                            {
                                V = ViewType.StackedLine;
                            }

                            series = new Series(P, V);                            
                            // ScatterLine and StackedLine views both derive from LineSeriesView,
                            // so the cast succeeds. In other views lineView stays null and the
                            // default markers stay.
                            lineView = (LineSeriesView)series.View;
                            ButSetting1.Enabled = true;
                        }
                        else
                        {
                            series = new Series(P, ViewType.Line);
                            ButSetting1.Enabled = false;
                        }

                        if (lineView != null)
                        {
                            lineView.MarkerVisibility = DefaultBoolean.True;
                            lineView.LineMarkerOptions.Kind = MarkerKind.Circle;
                            lineView.LineMarkerOptions.Size = 5;
                            lineView.LineMarkerOptions.FillStyle.FillMode = FillMode.Solid;
                        }
                    }
                    else if (item.Format == ParamFormat.DiscreteEx | item.Format == ParamFormat.DiscreteExD | item.Format == ParamFormat.DiscreteC | item.Format == ParamFormat.DiscreteCD | item.Format == ParamFormat.DiscreteExDG | item.Format == ParamFormat.DiscreteCDG | item.Format == ParamFormat.AnalogG | item.Format == ParamFormat.AnalogFV | item.Format == ParamFormat.AnalogGFV | item.Format == ParamFormat.DiscreteExU)
                    {
                        LineSeriesView lineView = null;

                        if (ViewGrph == 0)
                        {
                            series = new Series(P, ViewType.StackedLine);
                            lineView = (LineSeriesView)series.View;
                            ButSetting1.Enabled = true;
                        }
                        else
                        {
                            series = new Series(P, ViewType.Line);
                            ButSetting1.Enabled = false;
                        }

                        if (lineView != null)
                        {
                            lineView.MarkerVisibility = DefaultBoolean.True;
                            lineView.LineMarkerOptions.Kind = MarkerKind.Circle;
                            lineView.LineMarkerOptions.Size = 5;
                            lineView.LineMarkerOptions.FillStyle.FillMode = FillMode.Solid;
                        }
                    }

                    if (series != null)
                    {
                        // The line takes the child's fore colour, which is either its own or the
                        // one picked from Colors above.
                        series.View.Color = item.StyleNormal.ForeColor;
                        series.Tag = item;
                        series.ShowInLegend = true;

                        string prompt = item.GetText();

                        if (string.IsNullOrEmpty(prompt))
                            prompt = item.ToolTip;

                        if (string.IsNullOrEmpty(prompt))
                            prompt = item.ParamName;
                        if (string.IsNullOrEmpty(prompt))
                            prompt = P;

                        series.LegendText = prompt;
                        
                        if (!StringHelper.IsNullOrWhiteSpace(item.UseSpServerUnit ? item.Unit : ""))
                        {
                            series.LegendText += item.Separator;
                            series.LegendText += item.UseSpServerUnit ? item.Unit : "";
                        }

                        if (ViewLabelGrph == true)
                            series.LabelsVisibility = DefaultBoolean.True;
                        else
                            series.LabelsVisibility = DefaultBoolean.False;

                        chartControl.Legend.TextOffset = 5;
                        // The legend marker height follows the child's font. A font height of 13
                        // px gives floor(1.2 × 13) = 15.
                        chartControl.Legend.MarkerSize = new Size(90, (int)Math.Floor(1.2 * (item.StyleNormal.Font.Height)));
                        chartControl.Legend.Font = item.StyleNormal.Font;
                        series.ArgumentScaleType = ScaleType.DateTime;

                        Series[] Literal = null;

                        if (FAutoSortCheck == true)
                        {
                            // With auto-sort on, the new series is inserted after every legend
                            // series whose text sorts before it. The +1 skips the placeholder
                            // series at index 0.
                            Literal = chartControl.Series.Cast<Series>().Where(it => it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && it.ShowInLegend && it.LegendText.CompareTo(series.LegendText) < 0).OrderBy(it => it.LegendText).ToArray();
                            
                            // The main series occupy indices 1..n after the placeholder. Limit
                            // series are added at the end with Add and stay behind them. For
                            // example, with legend entries "A" and "C", a new "B" gives
                            // Literal.Length 1 and is inserted at index 2.
                            if (Literal != null)
                                chartControl.Series.Insert(Literal.Length + 1, series);
                        }
                        else
                        {
                            // With auto-sort off, the insert position counts the series whose
                            // ColumnTbl is not greater than the new item's ColumnTbl. When
                            // ResizeOn is set, the item's ColumnTbl is renumbered to match that
                            // position.
                            Literal = chartControl.Series.Cast<Series>().Where(it => it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && it.ShowInLegend && !(((SchemaItemLabelValue)it.Tag).ColumnTbl > ((SchemaItemLabelValue)series.Tag).ColumnTbl)).ToArray();
                            if (Literal != null)
                            {
                                // The new series is not yet in the collection, so it does not
                                // count itself. With existing columns 1 and 3, a new column 2
                                // counts one series and goes to index 2.
                                chartControl.Series.Insert(Literal.Length + 1, series);
                                if (ResizeOn)
                                    item.ColumnTbl = Literal.Length + 1;
                            }
                            else
                            {
                                chartControl.Series.Add(series);
                            }
                        }

                        ResizeOn = true;

                        // ReloadSeries restyles the markers of every tagged series, so the
                        // selected state of all children is shown again.
                        ReloadSeries(item);
                    }

                    // Limit series are added only for children added outside edit mode. Switching
                    // modes later does not add or remove them.
                    if (EditMode == false)
                    {
                        Series seriesNgd = null;
                        Series seriesVgd = null;
                        Series seriesNag = null;
                        Series seriesVag = null;
                        Series seriesNrg = null;
                        Series seriesVrg = null;

                        // The six limit series are created only for Analog items outside edit
                        // mode. The name suffix pairs are Ngd/Vgd (dash-dot), Nag/Vag (dash) and
                        // Nrg/Vrg (dot). Grph_UpdateData finds them by these suffixes.
                        if (item.Format == ParamFormat.Analog)
                        {
                            seriesNgd = new Series(P + "Ngd", ViewType.ScatterLine);
                            LineSeriesView lineViewDown;
                            lineViewDown = (LineSeriesView)seriesNgd.View;
                            lineViewDown.LineStyle.DashStyle = DashStyle.DashDot;
                            if (lineViewDown != null)
                                lineViewDown.MarkerVisibility = DefaultBoolean.False;

                            seriesVgd = new Series(P + "Vgd", ViewType.ScatterLine);
                            LineSeriesView lineViewDownR;
                            lineViewDownR = (LineSeriesView)seriesVgd.View;
                            lineViewDownR.LineStyle.DashStyle = DashStyle.DashDot;
                            if (lineViewDownR != null)
                                lineViewDownR.MarkerVisibility = DefaultBoolean.False;

                            if (seriesNgd != null)
                            {
                                seriesNgd.View.Color = item.StyleNormal.ForeColor;
                                seriesNgd.Tag = item;
                                // Hidden from the legend, so the sorted insert and the legend hit
                                // tests ignore them. Because they share the Tag, lookups by Tag
                                // alone, such as removal, clearing points and ReloadSeries,
                                // include them.
                                seriesNgd.ShowInLegend = false;
                                seriesNgd.LabelsVisibility = DefaultBoolean.False;
                                seriesNgd.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesNgd);
                            }
                            if (seriesVgd != null)
                            {
                                seriesVgd.View.Color = item.StyleNormal.ForeColor;
                                seriesVgd.Tag = item;
                                seriesVgd.ShowInLegend = false;
                                seriesVgd.LabelsVisibility = DefaultBoolean.False;
                                seriesVgd.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesVgd);
                            }

                            seriesNag = new Series(P + "Nag", ViewType.ScatterLine);
                            LineSeriesView lineViewUp;
                            lineViewUp = (LineSeriesView)seriesNag.View;
                            lineViewUp.LineStyle.DashStyle = DashStyle.Dash;
                            if (lineViewUp != null)
                                lineViewUp.MarkerVisibility = DefaultBoolean.False;

                            seriesVag = new Series(P + "Vag", ViewType.ScatterLine);
                            LineSeriesView lineViewUpR;
                            lineViewUpR = (LineSeriesView)seriesVag.View;
                            lineViewUpR.LineStyle.DashStyle = DashStyle.Dash;
                            if (lineViewUpR != null)
                                lineViewUpR.MarkerVisibility = DefaultBoolean.False;

                            if (seriesNag != null)
                            {
                                seriesNag.View.Color = item.StyleNormal.ForeColor;
                                seriesNag.Tag = item;
                                seriesNag.ShowInLegend = false;
                                seriesNag.LabelsVisibility = DefaultBoolean.False;
                                seriesNag.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesNag);
                            }
                            if (seriesVag != null)
                            {
                                seriesVag.View.Color = item.StyleNormal.ForeColor;
                                seriesVag.Tag = item;
                                seriesVag.ShowInLegend = false;
                                seriesVag.LabelsVisibility = DefaultBoolean.False;
                                seriesVag.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesVag);
                            }

                            seriesNrg = new Series(P + "Nrg", ViewType.ScatterLine);
                            LineSeriesView lineViewUpRez;
                            lineViewUpRez = (LineSeriesView)seriesNrg.View;
                            lineViewUpRez.LineStyle.DashStyle = DashStyle.Dot;
                            if (lineViewUpRez != null)
                                lineViewUpRez.MarkerVisibility = DefaultBoolean.False;

                            seriesVrg = new Series(P + "Vrg", ViewType.ScatterLine);
                            LineSeriesView lineViewUpRezR;
                            lineViewUpRezR = (LineSeriesView)seriesVrg.View;
                            lineViewUpRezR.LineStyle.DashStyle = DashStyle.Dot;
                            if (lineViewUpRezR != null)
                                lineViewUpRezR.MarkerVisibility = DefaultBoolean.False;

                            if (seriesNrg != null)
                            {
                                seriesNrg.View.Color = item.StyleNormal.ForeColor;
                                seriesNrg.Tag = item;
                                seriesNrg.ShowInLegend = false;
                                seriesNrg.LabelsVisibility = DefaultBoolean.False;
                                seriesNrg.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesNrg);
                            }
                            if (seriesVrg != null)
                            {
                                seriesVrg.View.Color = item.StyleNormal.ForeColor;
                                seriesVrg.Tag = item;
                                seriesVrg.ShowInLegend = false;
                                seriesVrg.LabelsVisibility = DefaultBoolean.False;
                                seriesVrg.ArgumentScaleType = ScaleType.DateTime;
                                chartControl.Series.Add(seriesVrg);
                            }
                        }
                    }
                    // The redraw fills the new series. The event subscriptions come after it, so
                    // ChildElement_ValuesChanged cannot fire for this child before its series
                    // exists.
                    SchemaGrph_Update();

                    // Moves and resizes of the child go through ChildElement_Resize, which is
                    // gated by ResizeOn.
                    item.LocationChanged += ChildElement_Resize;
                    item.SizeChanged += ChildElement_Resize;
                    // The ValuesChanged subscription is what feeds live points into the chart.
                    // SchemaGrph_ControlRemoved must remove exactly these three handlers.
                    item.StructLabelValue.ListChanged += ChildElement_ValuesChanged;
                }
            }
            catch { }
        }

        /// <summary>
        /// Удаление аналогового или дискретного элемента
        /// </summary>
        private void SchemaGrph_ControlRemoved(object sender, ControlEventArgs e)
        {
            try
            {
                Control cont = e.Control;

                SchemaItemLabelValue item = cont as SchemaItemLabelValue;

                if (item != null)
                {
                    // A handler left subscribed would keep appending to a chart that no longer
                    // shows this child, so the removal mirrors the add exactly.
                    item.LocationChanged -= ChildElement_Resize;
                    item.SizeChanged -= ChildElement_Resize;
                    item.StructLabelValue.ListChanged -= ChildElement_ValuesChanged;

                    // This removes every series tagged with the item: the main series and all of
                    // its limit series.
                    Series[] series1 = chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == item)).ToArray();

                    for (int i = 0; i < series1.Length; i++)
                    {
                        chartControl.Series.Remove(series1[i]);
                    }
                    SchemaGrph_Update();
                }

            }
            catch { }
        }
        #region Графики реального архива

        /// <summary>
        /// Загрузка реального архива
        /// </summary>
        public void Grph_LoadRealArchData()
        {
            try
            {
                // When not in live mode, the stored archive values of all children are cleared
                // before the series are refilled.
                if (!RealArch)
                    Grph_GetRealArchData();

                // The range label uses the current culture's short date and long time for both
                // ends, joined by " - ". Several methods here repeat this format.
                dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

                Control[] items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue)).ToArray();

                for (int i = 0; i < items.Length; i++)
                {
                    // Clearing by Tag also empties the limit series. Grph_UpdateData fills them
                    // again at the end.
                    foreach (Series series in chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == (SchemaItemLabelValue)items[i])).ToArray())
                    {
                        series.Points.Clear();
                    }

                    Grph_LoadData((SchemaItemLabelValue)items[i], ((SchemaItemLabelValue)items[i]).StructArchLabelValue);
                }
                Grph_UpdateData();
            }
            catch { }
        }

        /// <summary>
        /// Загрузка реального архива (точечно)
        /// </summary>
        public void Grph_LoadRealArchData(SchemaItemLabelValue item)
        {
            try
            {
                if (!RealArch)
                    Grph_GetRealArchData();

                dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

                foreach (Series series in chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == item)).ToArray())
                {
                    series.Points.Clear();
                }

                Grph_LoadData(item, item.StructArchLabelValue);
                Grph_UpdateData();
            }
            catch { }
        }

        /// <summary>
        /// Удаление реальных архивных данных графиков
        /// </summary>
        private void Grph_GetRealArchData()
        {
            Control[] items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue)).ToArray();

            try
            {
                for (int i = 0; i < items.Length; i++)
                {
                    ((SchemaItemLabelValue)items[i]).StructArchLabelValue.Clear();
                }
            }
            catch { }
        }

        #endregion

        #region Постоянно обновляемые данные
        /// <summary>
        /// Загрузка оперативных данных
        /// </summary>
        public void Grph_LoadRealData()
        {
            try
            {
                Control[] items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue)).ToArray();

                for (int i = 0; i < items.Length; i++)
                {
                    foreach (Series series in chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == (SchemaItemLabelValue)items[i])).ToArray())
                    {
                        series.Points.Clear();
                    }
                    Grph_LoadData((SchemaItemLabelValue)items[i], ((SchemaItemLabelValue)items[i]).StructLabelValue);
                }
                Grph_UpdateData();
            }
            catch { }
        }
        /// <summary>
        /// Добавление данных в график
        /// </summary>
        private void Grph_LoadData(SchemaItemLabelValue item, BindingList<StructLabelValue> structVal)
        {
            string _seriesName;

            try
            {
                // An empty list or a null child leaves the chart unchanged.
                if (structVal.Count > 0 && item != null)
                {
                    if (item.IDParam >= 0)
                        _seriesName = item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();
                    else
                        _seriesName = item.IDItem.ToString() + "_" + item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();

                    long BitActiv;

                    System.Collections.Generic.List<SeriesPoint> _seriesPoints = new System.Collections.Generic.List<SeriesPoint>();

                    for (int i = 0; i < structVal.Count; i++)
                    {
                        // Both window ends are inclusive.
                        if (structVal[i].timeVal >= StartTime && structVal[i].timeVal <= EndTime)
                        {
                            if (structVal[i].statusVal != SchemaItemStatus.NONEQUIPMENT && structVal[i].statusVal != SchemaItemStatus.EMERGENCY && structVal[i].statusVal != SchemaItemStatus.OFFSERVICE && structVal[i].statusVal != SchemaItemStatus.ABSENTS)
                            {
                                if (item.Format == ParamFormat.Analog)
                                {
                                    // Analog text is parsed to a double through
                                    // StringHelper.StringToDouble.
                                    _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal, StringHelper.StringToDouble(structVal[i].value)));
                                }
                                else if (item.Format == ParamFormat.DiscreteEx | item.Format == ParamFormat.DiscreteExD | item.Format == ParamFormat.DiscreteC | item.Format == ParamFormat.DiscreteCD | item.Format == ParamFormat.DiscreteExDG | item.Format == ParamFormat.DiscreteCDG | item.Format == ParamFormat.DiscreteExU)
                                {
                                    BitActiv = -1;
                                    for (int j = 0; j < structVal[i].value.Length; j++)
                                    {
                                        if (structVal[i].value[j] == '1')
                                        {
                                            if (item.ReversDescBits == true)
                                            {
                                                // With ReversDescBits the point's Y value is the
                                                // character index of the '1' counted from the left;
                                                // otherwise it is the index counted from the right.
                                                // For "0100", reversed gives 1 and not reversed
                                                // gives 2. Each '1' in the string adds its own point
                                                // at the same time.
                                                BitActiv = j;
                                            }
                                            else
                                            {
                                                BitActiv = structVal[i].value.Length - j - 1;
                                            }

                                            _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal, BitActiv));
                                        }
                                    }

                                    // BitActiv is still -1 when the string has no '1', and then a
                                    // -1 point marks the sample.
                                    if (BitActiv == -1)
                                    {
                                        _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal, BitActiv));
                                    }
                                }
                                else if (item.Format == ParamFormat.AnalogG | item.Format == ParamFormat.AnalogFV | item.Format == ParamFormat.AnalogGFV)
                                {
                                    // For these three formats the value text goes into the point
                                    // as a one-element object array, without being parsed here.
                                    _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal, new object[] { structVal[i].value }));
                                }
                                else
                                {
                                    // Formats not covered above get argument-only points, which
                                    // keep the time but plot nothing.
                                    _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal));
                                }
                            }
                            else
                            {
                                // Samples whose status is NONEQUIPMENT, EMERGENCY, OFFSERVICE or
                                // ABSENTS are added as argument-only points. That leaves a gap in
                                // the line at that time instead of plotting a stale value.
                                _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal));
                            }
                        }
                        else
                        {
                            // Samples outside StartTime..EndTime are still added, as empty points.
                            // Grph_UpdateData then trims them from the ends of the series.
                            _seriesPoints.Add(new SeriesPoint(structVal[i].timeVal));
                        }
                    }

                    Series[] series = null;
                    // Only the main series whose Name equals the item key gets the data. The limit
                    // series share the same Tag but have a suffix on the name, so they are left
                    // out here.
                    series = chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == item && it.Name == _seriesName)).ToArray();

                    if (series != null)
                    {
                        for (int i = 0; i < series.Length; i++)
                        {
                            SeriesPoint[] _seriesPoint = new SeriesPoint[_seriesPoints.Count];

                            for (int j = 0; j < _seriesPoints.Count; j++)
                            {
                                _seriesPoint[j] = _seriesPoints[j];
                            }
                            series[i].Points.AddRange(_seriesPoint);
                        }
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Добавление данных в график
        /// </summary>
        public void Grph_UpdateData()
        {
            string P;

            try
            {
                dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

                Control[] items = Controls.Cast<Control>().Where(it => it.GetType() == typeof(SchemaItemLabelValue)).ToArray();

                SchemaItemLabelValue item = null;

                int kol = 0;

                // Series[0] is the unnamed placeholder created in SchemaGrph_Update. It is
                // refilled with two points at StartTime and EndTime, so the X axis always spans
                // the whole window even when no item has data in it.
                if (chartControl.Series.Count > 0)
                {
                        if (chartControl.Series[0].Points.Count > 0)
                        {
                            chartControl.Series[0].Points.Clear();
                        }
                        // This placeholder series has no Tag, so every lookup that filters on a
                        // SchemaItemLabelValue tag skips it.
                        chartControl.Series[0].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime),
                                                                                new SeriesPoint(EndTime)});

                        

                    // The child loop runs only when the chart has at least one series, which after
                    // the first SchemaGrph_Update includes the placeholder.
                    for (int i = 0; i < items.Length; i++)
                    {
                        item = (SchemaItemLabelValue)items[i];

                        if (item.IDParam >= 0)
                            P = item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();
                        else
                            P = item.IDItem.ToString() + "_" + item.IDParam.ToString() + "_" + item.EquipIdAsoi.ToString() + "_" + item.ChanelNumberParam.ToString();

                        Series[] series = chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue) && (SchemaItemLabelValue)it.Tag == item)).ToArray();

                        for (int j = 0; j < series.Length; j++)
                        {
                            if (series[j].Name == P)
                            {
                                // Example: points at 10:00, 10:05 and 10:12 with StartTime 10:03
                                // give kol = 1, so the 10:00 point is removed.
                                kol = 0;
                                foreach (SeriesPoint oSeriesPoint in series[j].Points)
                                {
                                    // This counts the points before StartTime and removes that
                                    // many from the front. That assumes the points are in
                                    // ascending time order. If an older point sits after a newer
                                    // one, the wrong points are removed.
                                    if (oSeriesPoint.DateTimeArgument < StartTime)
                                        kol++;
                                }
                                if (kol > 0)
                                    series[j].Points.RemoveRange(0, kol);

                                kol = 0;
                                foreach (SeriesPoint oSeriesPoint in series[j].Points)
                                {
                                    if (oSeriesPoint.DateTimeArgument > EndTime)
                                        kol++;
                                }
                                // The same order assumption holds at the tail: the points after
                                // EndTime are taken to be the last kol entries of the series.
                                if (kol > 0)
                                    series[j].Points.RemoveRange(series[j].Points.Count - kol, kol);
                                string prompt = item.GetText();

                                if (string.IsNullOrEmpty(prompt))
                                    prompt = item.ToolTip;

                                if (string.IsNullOrEmpty(prompt))
                                    prompt = item.ParamName;
                                if (string.IsNullOrEmpty(prompt))
                                    prompt = P;

                                series[j].LegendText = prompt;

                                if (!StringHelper.IsNullOrWhiteSpace(item.UseSpServerUnit ? item.Unit : ""))
                                {
                                    series[j].LegendText += item.Separator;
                                    series[j].LegendText += item.UseSpServerUnit ? item.Unit : "";
                                }
                            } else if (series[j].Name == P + "Ngd")
                            {
                                // When a flag is false the limit series is only hidden. Its old
                                // points stay until the flag is turned on again and it is redrawn.
                                series[j].Visible = AllowGD;

                                if (AllowGD)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    // Each limit line is redrawn as a horizontal segment from
                                    // StartTime to EndTime at the item's limit value. It is
                                    // rebuilt on every update so it follows pans and zooms.
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.NGD),
                                                                                new SeriesPoint(EndTime, item.NGD) });
                                }
                            }
                            else if (series[j].Name == P + "Vgd")
                            {
                                series[j].Visible = AllowGD;

                                if (AllowGD)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.VGD),
                                                                                new SeriesPoint(EndTime, item.VGD) });
                                }
                            }
                            else if (series[j].Name == P + "Nag")
                            {
                                // The pair with the Nag and Vag suffixes uses the NAG and VAG
                                // values and the AllowAG flag, in the same way as the GD pair.
                                series[j].Visible = AllowAG;

                                if (AllowAG)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.NAG),
                                                                                new SeriesPoint(EndTime, item.NAG) });
                                }
                            }
                            else if (series[j].Name == P + "Vag")
                            {
                                series[j].Visible = AllowAG;

                                if (AllowAG)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.VAG),
                                                                                new SeriesPoint(EndTime, item.VAG) });
                                }
                            }
                            else if (series[j].Name == P + "Nrg")
                            {
                                // The pair with the Nrg and Vrg suffixes uses the NRG and VRG
                                // values and the AllowRG flag.
                                series[j].Visible = AllowRG;

                                if (AllowRG)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.NRG),
                                                                                new SeriesPoint(EndTime, item.NRG) });
                                }
                            }
                            else if (series[j].Name == P + "Vrg")
                            {
                                series[j].Visible = AllowRG;

                                if (AllowRG)
                                {
                                    if (series[j].Points.Count > 0)
                                    {
                                        series[j].Points.Clear();
                                    }
                                    series[j].Points.AddRange(new SeriesPoint[] {  new SeriesPoint(StartTime, item.VRG),
                                                                                new SeriesPoint(EndTime, item.VRG) });
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
        #endregion
        #region Дополнительные функции оформления

        /// <summary>
        /// Повторное добавление аналогового или дискретного элемента с переопределением типа элемента
        /// </summary>
        public void ReloadSeries(SchemaItemLabelValue item)
        {
            // A null argument skips all styling, even though the loop below restyles every tagged
            // series.
            if (item == null)
                return;

            LineSeriesView LineView = null;

            Series[] series = chartControl.Series.Cast<Series>().Where(it => (it.Tag != null && it.Tag.GetType() == typeof(SchemaItemLabelValue))).ToArray();

            for (int i = 0; i < series.Length; i++)
            {
                // The parameter is reused as a loop variable, so every tagged series gets
                // restyled, not only the one passed in.
                item = (SchemaItemLabelValue)series[i].Tag;

                if (series[i].View is LineSeriesView)
                {
                    LineView = (LineSeriesView)series[i].View;

                    if (item != null && item.StyleNormal != null)
                    {
                        if (item.Selected)
                        {
                            // Selected items show larger markers painted in the chart background
                            // colour, which makes them look hollow.
                            LineView.LineMarkerOptions.Color = chartControl.BackColor;
                            LineView.LineMarkerOptions.Size = 9;
                        }
                        else
                        {
                            LineView.LineMarkerOptions.Color = item.StyleNormal.ForeColor;
                            LineView.LineMarkerOptions.Size = 5;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Изменение размеров графических элементов
        /// </summary>
        public override void DoAutoSizeChilds()
        {
            dateTimeText.Left = 0;
            dateTimeText.Width = this.Width;

            ElemTextBox.Left = 0;
            ElemTextBox.Top = dateTimeText.Bottom;
            ElemTextBox.Width = this.Width;

            if (FUzelSchema != null)
            {
                if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.NotArch)
                {
                    dateTimeText.Visible = true;
                    dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();
                    chartControl.Top = dateTimeText.Bottom;
                }

                FTitle.Text = DefaultText;
                FTitle.Font = StyleNormal.Font;
                FTitle.TextColor = StyleNormal.ForeColor;
            }
        }

        /// <summary>
        /// Returns DefaultText, and as a side effect repeats the layout and title refresh. Here the
        /// title colour comes from ElemTextBox.ForeColor rather than StyleNormal.ForeColor, as it
        /// does in DoAutoSizeChilds.
        /// </summary>
        public override string GetText()
        {
            dateTimeText.Left = 0;
            dateTimeText.Width = this.Width;

            ElemTextBox.Left = 0;
            ElemTextBox.Top = dateTimeText.Bottom;
            ElemTextBox.Width = this.Width;

            FTitle.Text = DefaultText;
            FTitle.Font = StyleNormal.Font;
            FTitle.TextColor = ElemTextBox.ForeColor;
            return DefaultText;
        }

        /// <summary>
        /// Включение/выключение режима редактирования
        /// </summary>
        protected override void OnItemEditModeChanged()
        {
            dateTimeText.Left = 0;
            dateTimeText.Width = this.Width;

            ElemTextBox.Left = 0;
            ElemTextBox.Top = dateTimeText.Bottom;
            ElemTextBox.Width = this.Width;

            if (FUzelSchema != null)
            {
                ItemType = SchemaItemType.ParamGrph;
                
                if (FUzelSchema.TypeParemeter == TypeParameterViewSymbolSchemeEnum.Real)
                {
                    // The DpzTime setter reads EditRealArch to decide whether the period counts in
                    // seconds or in days.
                    EditRealArch = true;
                }

                if (FUzelSchema.SymbolSchema.TypeArch == TypeParam.NotArch)
                {
                    dateTimeText.Visible = true;
                    dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();
                }
            }            

            // Each edit-mode change resets the fore colour to opaque black.
            StyleNormal.ForeColor = Color.FromArgb(255,0,0,0);

            if (EditMode)
            {
                // In edit mode the pan, zoom, reset and settings buttons and the export helper are
                // all disabled, so the window cannot change while the schema is edited.
                barEnabled(false);
            }
            else
            {
                barEnabled(true);
            }

            BorderCursor();

            DoAutoSizeChilds();
            SchemaGrph_Update();
        }

        /// <summary>
        /// Switches every toolbar button and the export helper together.
        /// </summary>
        private void barEnabled(bool enabled)
        {
            toolStripButtonLeft1.Enabled = enabled;
            toolStripButtonRight1.Enabled = enabled;
            toolStripButtonLarge1.Enabled = enabled;
            toolStripButtonSmall1.Enabled = enabled;
            toolStripButtonDefault1.Enabled = enabled;
            ButSetting1.Enabled = enabled;
            misarenPrintHelper.Enabled = enabled;
        }

        private void toolStripGrph_BeforeItemClick(Object sender, EventArgs e)
        {
        }
        #endregion

        private void barButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Panning moves both ends of the window by half the working period, so the width stays
            // the same. For a 600 s period, each click shifts the window by 300 s.
            StartTime = StartTime.AddSeconds(-FWorkDpzTime / 2);
            // Division by two is integer division on a long, so an odd period of 601 s shifts the
            // window by 300 s.
            EndTime = EndTime.AddSeconds(-FWorkDpzTime / 2);
            dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();
            // This always reloads the archive, even in live mode.
            Grph_LoadRealArchData();
        }

        private void barButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Moves the window forward by half the period, the mirror of the left pan, and also
            // reloads the archive. Nothing here stops the window from moving past the present.
            StartTime = StartTime.AddSeconds(FWorkDpzTime / 2);
            EndTime = EndTime.AddSeconds(FWorkDpzTime / 2);
            dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();
            Grph_LoadRealArchData();
        }

        private void barButtonItem3_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            toolStripButtonSmall1.Enabled = true;
            toolStripButtonLarge1.Enabled = true;
            // Example: a 600 s period becomes 1200 s, and the start moves to EndTime minus 1200 s.
            long TempDpzTime = FWorkDpzTime * 2;
            // The period doubles only while the new start stays after the fixed lower bound.
            // Otherwise the window is left as it is and the enlarge button is disabled.
            if (EndTime.AddSeconds(-TempDpzTime) > new DateTime(2010, 1, 1))
            {
                // EndTime stays where it is, so the window grows backwards in time.
                FWorkDpzTime = TempDpzTime;
                StartTime = EndTime.AddSeconds(-FWorkDpzTime);
            }
            else
            {
                toolStripButtonLarge1.Enabled = false;
            }
            dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

            // In live mode only the points already loaded are re-trimmed. In archive mode the
            // series are reloaded for the wider window.
            if (!RealArch)
                Grph_LoadRealArchData();
            else
                Grph_UpdateData();

        }

        private void barButtonItem4_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            toolStripButtonLarge1.Enabled = true;
            toolStripButtonSmall1.Enabled = true;

            // The period halves down to a floor of about 10 s; 600 becomes 300. The start is
            // recomputed from EndTime in both branches.
            if (FWorkDpzTime > 10)
            {
                // Integer halving from 600 gives 300, 150, 75, 37, 18 and then 9. At 9 the test
                // fails, so 9 s is the narrowest window reachable from the default.
                FWorkDpzTime = FWorkDpzTime / 2;
            }
            else
            {
                toolStripButtonSmall1.Enabled = false;
            }
            StartTime = EndTime.AddSeconds(-FWorkDpzTime);
            dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

            if (!RealArch)
                Grph_LoadRealArchData();
            else
                Grph_UpdateData();
        }

        private void barButtonItem5_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Resetting restores the configured period, ends the window now, and reloads either
            // the archive or the live buffer.
            EndTime = DateTime.Now;
            FWorkDpzTime = FDpzTime;
            StartTime = EndTime.AddSeconds(-FWorkDpzTime);
            dateTimeText.Text = StartTime.ToShortDateString() + " " + StartTime.ToLongTimeString() + " - " + EndTime.ToShortDateString() + " " + EndTime.ToLongTimeString();

            // Live mode reloads from each child's StructLabelValue buffer, archive mode from its
            // archive list.
            if (!RealArch)
                Grph_LoadRealArchData();
            else
                Grph_LoadRealData();
        }

        private void barButtonItem6_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // The flags travel to and from the settings dialog in the fixed order GD, AG, RG, zero
            // level. A null result means the dialog was cancelled and nothing changes.
            bool[] temp = new bool[] { AllowGD, AllowAG, AllowRG, FxyDiagram.AxisY.WholeRange.AlwaysShowZeroLevel };

            // The dialog opens modally over the parent form and receives the current flags. Its
            // result is read back as a bool array in the same order.
            temp = (bool[])VspFormManager.OpenForm<VspGrphSettingEditor>(this.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, temp);

            if (temp != null)
            {
                AllowGD = temp[0];
                AllowAG = temp[1];
                AllowRG = temp[2];
                // FxyDiagram is set only once SchemaGrph_Update has created the placeholder
                // series. Before that, this dereference would throw.
                FxyDiagram.AxisY.WholeRange.AlwaysShowZeroLevel = temp[3];
                Grph_UpdateData();
            }
        }


        /// <summary>
        /// The window bounds that loading, trimming, the range label and the limit lines all use.
        /// The constructor overwrites these initial values right away.
        /// </summary>
        internal DateTime EndTime = DateTime.Now;
        internal DateTime StartTime = DateTime.Now;
        /// <summary>
        /// Created in the constructor and kept apart from FUzelSchema.ToolTip, which the hover code
        /// hides while this controller shows its hints.
        /// </summary>
        internal DevExpress.Utils.ToolTipController toolTipController;

        /// <summary>
        /// True selects live mode: ChildElement_ValuesChanged appends new values, and the zoom
        /// buttons only redraw. False selects archive mode: ValuesChanged does nothing, and the
        /// zoom buttons reload the archive.
        /// </summary>
        internal bool RealArch = true;
        internal bool EditRealArch = true;

        /// <summary>
        /// Backing field of ValueToWrite. It is internal, so it can be written without going
        /// through the property.
        /// </summary>
        internal string FValueToWrite = string.Empty;

        /// <summary>
        /// 0 selects scatter or stacked views with custom markers and the settings button, plus the
        /// custom X minor grid count. Any other value gives plain Line series and disables
        /// settings.
        /// </summary>
        internal int ViewGrph = 0;
        /// <summary>
        /// Read when a series is created: true turns on point labels for that main series.
        /// </summary>
        internal bool ViewLabelGrph = false;

        /// <summary>
        /// Default false, so the limit series stay hidden until the settings dialog enables them.
        /// Grph_UpdateData reads these to show and redraw each limit pair.
        /// </summary>
        private bool AllowGD = false;
        private bool AllowAG = false;
        private bool AllowRG = false;
    }
}
