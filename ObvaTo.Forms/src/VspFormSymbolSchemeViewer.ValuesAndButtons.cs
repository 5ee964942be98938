/*
 * Handles the symbol scheme viewer's toolbar, buttons and timers: stepping through archived
 * values, printing, exchange requests, selection, settings, the log window and sound. FArchPoint
 * is shared state, an index into each value item's StructArchLabelValue list, bounded by
 * FMaxArchPoint. Every navigation handler changes FArchPoint and then calls SetItemsValue, which
 * pushes the record at that index into each value item and sets the enabled state of the Prev/Next
 * buttons. Exchange handlers set FExchangeType before calling startRequest, and the settings
 * handlers copy values into a SettingSymbolSchemeExchange, run the editor dialog and copy the
 * results back into VspSymbolScheme.SymbolSchema.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;

namespace ObvaTo.Forms {
    public partial class VspFormSymbolSchemeViewer : VspForm, ISubscriberToObject {
        #region Public/private declarations

        /// <summary>
        /// Shows the archive record at index FArchPoint on every value item in fItems. Spreadsheet
        /// items are put in update mode first and released after all values are set. Types are
        /// matched with GetType() == typeof(...), so only these exact classes are handled and
        /// subclasses are skipped. The same five-branch pattern repeats for each value type. If an
        /// item has a record at FArchPoint, its status, value and unit are applied. Otherwise the
        /// item is set to NoInformationMax with an empty value and unit.
        /// </summary>
        private void SetItemsValue(List<SchemaItem> fItems) {
            try {
                SchemaItem[] vr = fItems.Where(it => (it.GetType() == typeof(SchemaItemSpreadsheet))).ToArray();
                for (int i = 0; i < vr.Length; i++)
                    ((SchemaItemSpreadsheet)vr[i]).spreadsheetControl.BeginUpdate();
                // Filters on the exact runtime type, so an item whose class derives from one of
                // these five types is not updated.
                SchemaItem[] ve = fItems.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) || it.GetType() == typeof(SchemaItemTemperatureLabelValue) || it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue)
                || it.GetType() == typeof(SchemaItemGrphObjValue))).ToArray();

                for (int i = 0; i < ve.Length; i++) {
                    if (ve[i].GetType() == typeof(SchemaItemLabelValue)) {

                        // An item with fewer archive records than FArchPoint + 1 gets the
                        // no-information state. For example, with 3 records and FArchPoint = 3,
                        // the test 3 < 3 fails and the else branch runs.
                        if (FArchPoint < ((SchemaItemLabelValue)ve[i]).StructArchLabelValue.Count) {
                            ((SchemaItemLabelValue)ve[i]).SetValueArch(((SchemaItemLabelValue)ve[i]).StructArchLabelValue[FArchPoint].statusVal,
                                ((SchemaItemLabelValue)ve[i]).StructArchLabelValue[FArchPoint].value,
                                ((SchemaItemLabelValue)ve[i]).StructArchLabelValue[FArchPoint].unit);
                            // Every item that has a record overwrites the shared date/time text,
                            // so the text shows the timestamp of the last matching item in list
                            // order.
                            VspSymbolScheme.dateTimeText.Text = ((SchemaItemLabelValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToShortDateString() + " " +
                                ((SchemaItemLabelValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToLongTimeString();
                        } else {
                            ((SchemaItemLabelValue)ve[i]).SetValueArch(SchemaItemStatus.NoInformationMax, "", "");
                        }
                    } else
                    if (ve[i].GetType() == typeof(SchemaItemTemperatureLabelValue)) {
                        if (FArchPoint < ((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue.Count) {
                            ((SchemaItemTemperatureLabelValue)ve[i]).SetValueArch(((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue[FArchPoint].statusVal,
                                ((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue[FArchPoint].value,
                                ((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue[FArchPoint].unit);
                            VspSymbolScheme.dateTimeText.Text = ((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToShortDateString() + " " +
                                ((SchemaItemTemperatureLabelValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToLongTimeString();
                        } else {
                            ((SchemaItemTemperatureLabelValue)ve[i]).SetValueArch(SchemaItemStatus.NoInformationMax, "", "");
                        }
                    } else
                    if (ve[i].GetType() == typeof(SchemaItemButValue)) {
                        if (FArchPoint < ((SchemaItemButValue)ve[i]).StructArchLabelValue.Count) {
                            ((SchemaItemButValue)ve[i]).SetValueArch(((SchemaItemButValue)ve[i]).StructArchLabelValue[FArchPoint].statusVal,
                                ((SchemaItemButValue)ve[i]).StructArchLabelValue[FArchPoint].value,
                                ((SchemaItemButValue)ve[i]).StructArchLabelValue[FArchPoint].unit);
                            VspSymbolScheme.dateTimeText.Text = ((SchemaItemButValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToShortDateString() + " " +
                                ((SchemaItemButValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToLongTimeString();
                        } else {
                            ((SchemaItemButValue)ve[i]).SetValueArch(SchemaItemStatus.NoInformationMax, "", "");
                        }
                    } else
                    if (ve[i].GetType() == typeof(SchemaItemPictValue)) {
                        if (FArchPoint < ((SchemaItemPictValue)ve[i]).StructArchLabelValue.Count) {
                            ((SchemaItemPictValue)ve[i]).SetValueArch(((SchemaItemPictValue)ve[i]).StructArchLabelValue[FArchPoint].statusVal,
                                ((SchemaItemPictValue)ve[i]).StructArchLabelValue[FArchPoint].value,
                                ((SchemaItemPictValue)ve[i]).StructArchLabelValue[FArchPoint].unit);
                            VspSymbolScheme.dateTimeText.Text = ((SchemaItemPictValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToShortDateString() + " " +
                                ((SchemaItemPictValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToLongTimeString();
                        } else {
                            ((SchemaItemPictValue)ve[i]).SetValueArch(SchemaItemStatus.NoInformationMax, "", "");
                        }
                    } else
                    if (ve[i].GetType() == typeof(SchemaItemGrphObjValue)) {
                        if (FArchPoint < ((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue.Count) {
                            ((SchemaItemGrphObjValue)ve[i]).SetValueArch(((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue[FArchPoint].statusVal,
                                ((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue[FArchPoint].value,
                                ((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue[FArchPoint].unit);
                            VspSymbolScheme.dateTimeText.Text = ((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToShortDateString() + " " +
                                ((SchemaItemGrphObjValue)ve[i]).StructArchLabelValue[FArchPoint].timeVal.ToLongTimeString();
                        } else {
                            ((SchemaItemGrphObjValue)ve[i]).SetValueArch(SchemaItemStatus.NoInformationMax, "", "");
                        }
                    }
                }
                // Takes the spreadsheet controls out of the update mode entered at the start of
                // the method, once every value has been applied.
                for (int i = 0; i < vr.Length; i++)
                    ((SchemaItemSpreadsheet)vr[i]).spreadsheetControl.EndUpdate();
                // Sets the navigation buttons from the position. With FArchPoint = 2 and
                // FMaxArchPoint = 5, both are enabled. With 0 and 5, only Next is enabled. With 5
                // and 5, only Prev is enabled. With 0 and 0, both are disabled.
                if (FArchPoint > 0 && FArchPoint < FMaxArchPoint) {
                    ButNext1.Enabled = true;
                    ButPrev1.Enabled = true;
                } else if (FArchPoint <= 0) {
                    ButPrev1.Enabled = false;
                    // At the first position, Next still depends on whether any later point exists,
                    // so a one-point archive (max 0) leaves both buttons off.
                    ButNext1.Enabled = FArchPoint < FMaxArchPoint;
                } else if (FArchPoint >= FMaxArchPoint) {
                    ButNext1.Enabled = false;
                    ButPrev1.Enabled = true;
                }
            } catch (Exception exc) {
                // Any exception while applying values is written to the scheme's log, followed by
                // a fixed error message, and is not rethrown.
                VspSymbolScheme.InsertLogMessage(exc.Message);
                VspSymbolScheme.InsertLogMessage("Ошибка загрузки данных");
            }
        }

        /// <summary>
        /// Steps one archive point back. The guard keeps FArchPoint from going below 0, so at 0
        /// nothing is redrawn.
        /// </summary>
        private void ButPrev_Click(object sender, EventArgs e) {
            if (FArchPoint > 0) {
                FArchPoint--;
                SetItemsValue(this.VspSymbolScheme.ItemsSchema);
            }
        }

        /// <summary>
        /// Steps one archive point forward. The guard keeps FArchPoint at or below FMaxArchPoint.
        /// </summary>
        private void ButNext_Click(object sender, EventArgs e) {
            if (FArchPoint < FMaxArchPoint) {
                FArchPoint++;
                SetItemsValue(this.VspSymbolScheme.ItemsSchema);
            }
        }

        private void ButUpdate_Click(object sender, EventArgs e) {
            UpdateArch();
        }

        private void ButSetting_Click(object sender, EventArgs e) {
            // Seeds the settings editor with the scheme's current server pause, unit flag and the
            // viewer's parameter type.
            var fForm = new SettingSymbolSchemeExchange
            {
                ServerPause = VspSymbolScheme.SymbolSchema.ServerPause,
                UseSystemUnit = VspSymbolScheme.SymbolSchema.UseSystemUnit,
                TypeParameter = TypeParameter
            };
            fForm = (SettingSymbolSchemeExchange)VspFormManager.OpenForm<ViewerSettingEditor>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, fForm);
            // A null result from the dialog leaves the schema settings unchanged. Unlike
            // barButtonItem13_ItemClick, this handler neither passes SoundPause nor refreshes
            // symbolSchemeSettings.Period.
            if (fForm != null) {
                VspSymbolScheme.SymbolSchema.ServerPause = fForm.ServerPause;
                VspSymbolScheme.SymbolSchema.UseSystemUnit = fForm.UseSystemUnit;
            }
        }

        /// <summary>
        /// Clears the snapshot set in PrintHelper_BeforeCreatDocument once the print document has
        /// been built.
        /// </summary>
        void PrintHelper_AfterCreatDocument(object sender, EventArgs e) {
            pictureEdit.Image = null;
        }

        /// <summary>
        /// Renders the scheme into a bitmap of the schema's size and places it in pictureEdit for
        /// printing. The hidden layoutControl is aligned with the scheme and sized 10 pixels larger
        /// on each axis. For an 800 x 600 schema, the layout becomes 810 x 610 and the bitmap 800 x
        /// 600.
        /// </summary>
        void PrintHelper_BeforeCreatDocument(object sender, EventArgs e) {
            Bitmap printscreen = null;
            layoutControl.Visible = false;
            layoutControl.Left = this.VspSymbolScheme.Left;
            layoutControl.Top = this.VspSymbolScheme.Top;
            layoutControl.Size = new System.Drawing.Size(VspSymbolScheme.SymbolSchema.WidthSchema + 10, VspSymbolScheme.SymbolSchema.HeightSchema + 10);
            printscreen = new Bitmap(VspSymbolScheme.SymbolSchema.WidthSchema, VspSymbolScheme.SymbolSchema.HeightSchema);
            Rectangle _bounds = new Rectangle(0, 0, VspSymbolScheme.SymbolSchema.WidthSchema, VspSymbolScheme.SymbolSchema.HeightSchema);

            // Brings every SchemaItem child to the front before drawing so the items sit above the
            // scheme's other child controls in the capture.
            for (int i = 0; i < this.VspSymbolScheme.Controls.Count; i++) {
                if (this.VspSymbolScheme.Controls[i] is SchemaItem)
                    this.VspSymbolScheme.Controls[i].BringToFront();
            }

            // Draws the scheme into the bitmap, clipped to the schema's width and height from the
            // origin.
            this.VspSymbolScheme.DrawToBitmap(printscreen, _bounds);
            for (int i = 0; i < this.VspSymbolScheme.Controls.Count; i++) {
                if (this.VspSymbolScheme.Controls[i] is SchemaItem)
                    this.VspSymbolScheme.Controls[i].BringToFront();
            }
            pictureEdit.Image = printscreen;
        }

        void toolStripPrintHelper_BeforeItemClick(object sender, EventArgs e) {
        }

        private void ButSchemaPU_Click(object sender, EventArgs e) {
        }
        #endregion

        /// <summary>
        /// Incoming data events may come from another thread. They are re-posted to the UI thread
        /// with BeginInvoke, and the method returns at once on the calling thread.
        /// </summary>
        public void DataEventToObject(object sender, DataEventToObjectEventArgs args) {
            if (InvokeRequired) {
                BeginInvoke(new DataEventToObjectEventHandler(DataEventToObject), sender, args);
                return;
            }

            var classInfo = args.ClassInfo;
            var xpoClasses = VspDataHelper.XpoClasses;
            var dbSymbolScheme = xpoClasses.DbSymbolScheme;
        }

        /// <summary>
        /// Reloads the archive through UpdateArch, the same call ButUpdate_Click makes.
        /// </summary>
        private void barButtonItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            UpdateArch();
        }

        #region Выделить все
        /// <summary>
        /// Selects every item of the listed exact types. Value graph objects and spreadsheets are
        /// not in this list.
        /// </summary>
        private void barButtonItem2_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var selectObjectsSchemes = VspSymbolScheme.ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) || it.GetType() == typeof(SchemaItemTemperatureLabelValue) || it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue) || it.GetType() == typeof(SchemaItemGroup) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph))).ToArray();
            foreach (var item in selectObjectsSchemes)
                item.Selected = true;
        }
        #endregion

        #region Снять выделение
        /// <summary>
        /// Clears selection on the same set of exact item types that "select all" uses.
        /// </summary>
        private void barButtonItem3_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var selectObjectsSchemes = VspSymbolScheme.ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) || it.GetType() == typeof(SchemaItemTemperatureLabelValue) || it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue) || it.GetType() == typeof(SchemaItemGroup) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph))).ToArray();
            foreach (var item in selectObjectsSchemes)
                item.Selected = false;
        }
        #endregion

        #region Обратить выделение
        /// <summary>
        /// Flips the selection of each item in the same type set independently, so selected items
        /// become unselected and the reverse.
        /// </summary>
        private void barButtonItem4_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            var selectObjectsSchemes = VspSymbolScheme.ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) || it.GetType() == typeof(SchemaItemTemperatureLabelValue) || it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue) || it.GetType() == typeof(SchemaItemGroup) || it.GetType() == typeof(SchemaItemTbl) || it.GetType() == typeof(SchemaItemGrph))).ToArray();
            for (int i = 0; i < selectObjectsSchemes.Length; i++)
                selectObjectsSchemes[i].Selected = !selectObjectsSchemes[i].Selected;
        }
        #endregion

        /// <summary>
        /// FExchangeType changes only in Operational mode. In any other mode, startRequest runs
        /// with whatever exchange type was set last.
        /// </summary>
        private void barButtonItem5_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (TypeParameter == TypeParameterViewSymbolSchemeEnum.Operational)
                FExchangeType = ExchangeType.ToLevelTwo;
            startRequest();
        }

        private void barButtonItem6_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (TypeParameter == TypeParameterViewSymbolSchemeEnum.Operational)
                FExchangeType = ExchangeType.FromLevelTwo;
            startRequest();
        }

        /// <summary>
        /// Unlike the two handlers above, this and the next handler set the exchange type
        /// regardless of TypeParameter.
        /// </summary>
        private void barButtonItem7_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            FExchangeType = ExchangeType.FromSychronize;
            startRequest();
        }

        private void barButtonItem8_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            FExchangeType = ExchangeType.Get00h00mConfiguration;
            startRequest();
        }

        private void barButtonItem9_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            StopRequest();
        }

        /// <summary>
        /// Menu counterpart of ButPrev_Click, with the same lower bound of 0.
        /// </summary>
        private void barButtonItem10_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (FArchPoint > 0) {
                FArchPoint--;
                SetItemsValue(this.VspSymbolScheme.ItemsSchema);
            }
        }

        /// <summary>
        /// Menu counterpart of ButNext_Click, with the same upper bound of FMaxArchPoint.
        /// </summary>
        private void barButtonItem11_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (FArchPoint < FMaxArchPoint) {
                FArchPoint++;
                SetItemsValue(this.VspSymbolScheme.ItemsSchema);
            }
        }

        private void barButtonItem12_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // Opens the graph viewer over the scheme's archive type, cast to int, and its archive
            // date range.
            LoadViewerGrph(0, -1, (int)VspSymbolScheme.SymbolSchema.TypeArch, VspSymbolScheme.DateHomeArch, VspSymbolScheme.DateEndArch);
        }

        private void barButtonItem14_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // Opens the table viewer with the same archive type and date range as the graph
            // viewer.
            LoadViewerTbl(-1, (int)VspSymbolScheme.SymbolSchema.TypeArch, VspSymbolScheme.DateHomeArch, VspSymbolScheme.DateEndArch);
        }

        private void barButtonItem13_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            // SoundPause is divided by 3600.0 for the editor and multiplied back on return, so
            // 5400 is shown as 1.5 and comes back as 5400.
            var fForm = new SettingSymbolSchemeExchange
            {
                ServerPause = VspSymbolScheme.SymbolSchema.ServerPause,
                UseSystemUnit = VspSymbolScheme.SymbolSchema.UseSystemUnit,
                SoundPause = VspSymbolScheme.SymbolSchema.SoundPause / 3600.0,
                TypeParameter = TypeParameter
            };
            fForm = (SettingSymbolSchemeExchange)VspFormManager.OpenForm<ViewerSettingEditor>(ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, fForm);
            if (fForm != null) {
                VspSymbolScheme.SymbolSchema.ServerPause = fForm.ServerPause;
                VspSymbolScheme.SymbolSchema.UseSystemUnit = fForm.UseSystemUnit;
                // The int cast truncates toward zero: an entered 0.3333 gives 1199.88, stored as
                // 1199.
                VspSymbolScheme.SymbolSchema.SoundPause = (int)(fForm.SoundPause * 3600.0);
                // ServerPause fills the seconds argument of TimeSpan, so a pause of 30 gives a
                // period of 30 seconds.
                symbolSchemeSettings.Period = new TimeSpan(0, 0, 0, VspSymbolScheme.SymbolSchema.ServerPause);
            }
        }

        /// <summary>
        /// Toggles whether a scheme picked in ComboBoxSchemes1 opens in a new window.
        /// openNewSymbolScheme reads this flag through the combo box handler.
        /// </summary>
        private void barCheckItem1_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            FOpenNewWindow = !FOpenNewWindow;
        }

        /// <summary>
        /// Recreates the log window. If a previous window exists, its position is kept and reused.
        /// Otherwise the new window is placed 35 pixels right of and below the scheme's corner,
        /// offset by the form's own position.
        /// </summary>
        private void barButtonItem1_ItemClick_1(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            int top = -1, left = -1;
            if (this.ViewerLog != null) {
                top = ViewerLog.Top;
                left = ViewerLog.Left;
                this.ViewerLog.Dispose();
                this.ViewerLog.Close();
            }
            this.ViewerLog = new ItemViewerLog();

            // The new window is bound to the scheme's LogMessages and holds a back reference to
            // this viewer as FMainSchema.
            ViewerLog.SetDataSource(VspSymbolScheme.LogMessages);
            ViewerLog.FMainSchema = this;
            ViewerLog.Text = this.Text;
            if ((top == -1) && (left == -1)) {
                ViewerLog.Top = Top + VspSymbolScheme.Top + 35;
                ViewerLog.Left = Left + VspSymbolScheme.Left + 35;
            } else {
                ViewerLog.Top = top;
                ViewerLog.Left = left;
            }
            ViewerLog.Show(Parent);
        }

        /// <summary>
        /// Opens the scheme selected in ComboBoxSchemes1 together with its single equipment entry.
        /// Nothing happens before the data is loaded or while the scheme is still loading. When
        /// newWindow is false, this form is passed as oldForm. When it is true, oldForm is null.
        /// </summary>
        public void openNewSymbolScheme(bool newWindow) {

            if (!IsDataLoaded)
                return;

            if (!VspSymbolScheme.Loading) {

                DataForOpenVspSymbolSchemeViewer vspSchemeViewerData = new DataForOpenVspSymbolSchemeViewer();
                var obj1 = ((ObjectEquipSymbolScheme)ComboBoxSchemes1.EditValue).SymbolScheme;

                if (obj1 != null)
                    vspSchemeViewerData.item = obj1;
                // A selection without a scheme logs a fixed message instead of opening anything.
                if (vspSchemeViewerData.item != null) {
                    vspSchemeViewerData.itemsEquip = new DbEquip[] { ((ObjectEquipSymbolScheme)ComboBoxSchemes1.EditValue).Equip };
                    if (!newWindow)
                        vspSchemeViewerData.oldForm = this;
                    else
                        vspSchemeViewerData.oldForm = null;
                    vspSchemeViewerData.UserReadOnly = UserReadOnly;
                    SymbolSchemeHelper.OpenVspSymbolSchemeViewer(this.Session, vspSchemeViewerData, ParentForm);
                } else {
                    VspSymbolScheme.InsertLogMessage("Схема не существует.");
                }
            }

        }

        private void ComboBoxSchemes1_EditValueChanged(object sender, EventArgs e) {
            openNewSymbolScheme(FOpenNewWindow);
        }

        /// <summary>
        /// Resize events before data is loaded are ignored so SchmResize only runs on a populated
        /// scheme.
        /// </summary>
        private void VspFormSymbolSchemeViewer_Resize(object sender, EventArgs e) {
            if (!IsDataLoaded)
                return;
            SchmResize();
        }

        /// <summary>
        /// Each tick refreshes all time labels. Whenever tick is a multiple of 60 (0, 60, 120,
        /// ...), the temperature graph labels and dispatcher graph tables are refreshed as well.
        /// </summary>
        private void timerCurrentTime_Tick(object sender, EventArgs e) {
            foreach (var schemaItem in VspSymbolScheme.ItemsSchema) {
                if (schemaItem is SchemaItemLabelTime labelTime)
                    labelTime.UpdateText();
            }
            if ((tick % 60) == 0) {
                foreach (var schemaItem in VspSymbolScheme.ItemsSchema) {
                    if (schemaItem is SchemaItemTempGraphLabelValue tempGraph) {
                        tempGraph.UpdateText();
                    } else if (schemaItem is SchemaItemDispatcherGraphTbl act) {
                        act.UpdateText();
                    }
                }
            }
            tick++;
        }

        /// <summary>
        /// The sound controls run only on Windows. Unchecking stops playback, records TimeNoSound
        /// and changes the caption to offer turning sound on. Checking resumes looping playback
        /// only when Player.Tag is set, and the caption then offers turning sound off.
        /// </summary>
        private void barSoundOff_CheckedChanged(object sender, DevExpress.XtraBars.ItemClickEventArgs e) {
            if (OperatingSystem.IsWindows()) {
                if (!barSoundOff.Checked) {
                    Player.Stop();
                    TimeNoSound = DateTime.Now;
                    barSoundOff.Caption = "Включить звук";
                } else {
                    if ((barSoundOff.Checked) && (Player.Tag != null)) {
                        Player.PlayLooping();
                    }
                }
                if (barSoundOff.Checked) {
                    barSoundOff.Caption = "Отключить звук";
                }
            }
        }

        /// <summary>
        /// Disposes the designer components container, if one was created, before the base form's
        /// own disposal.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
