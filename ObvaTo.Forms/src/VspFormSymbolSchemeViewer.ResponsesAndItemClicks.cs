/*
 * Drives a symbol-scheme viewer form at run time. Poll results from tsHelper are matched to scheme
 * items, which then show the value, an error or a cleared state, and the loudest alarm sound among
 * all items is chosen. Stop notifications reset the items and the exchange state (FExchangeType,
 * isExchange, tasksByGroup). Mouse handlers open linked schemes, write values through WriteData,
 * and route an item to the value viewer held in FIItemValueViewer. Selection changes enable the
 * table and graph buttons. Closing stops every timer, viewer and sound before disposing the
 * scheme.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ObvaTo;
using ObvaTo.Api;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    public partial class VspFormSymbolSchemeViewer : VspForm, ISubscriberToObject
    {
        /// <summary>
        /// Sets FExchangeType to None before stopping tsHelper, so any stop notification handled by
        /// tsHelper_OnStopRequest finds no active exchange type and skips resetting the items.
        /// Player.Tag is cleared with the stop so a later alarm comparison starts fresh.
        /// </summary>
        private void VspSymbolSchemeViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            timerExchange.Stop();
            timerCurrentTime.Stop();
            FExchangeType = ExchangeType.None;
            tsHelper.Stop(true, "Опрос остановлен пользователем");
            if (OperatingSystem.IsWindows())
            {
                Player.Tag = null;
                Player.Stop();
            }
            if (ViewerTbl != null)
            {
                // Loops over a copy so the loop does not break if closing a viewer changes
                // ViewerTbl. The graph viewers below use the same pattern.
                foreach (ItemViewerTbl viewer in new List<ItemViewerTbl>(ViewerTbl)) { viewer.Close(); }
            }
            if (ViewerGrph != null)
            {
                foreach (ItemViewerGrph viewer in new List<ItemViewerGrph>(ViewerGrph)) { viewer.Close(); }
            }
            ViewerLog?.Close();
            FIItemValueViewer?.Close();
            // The field is set to null after disposal, and SchmResize returns early when it sees
            // null.
            VspSymbolScheme?.Dispose();
            VspSymbolScheme = null;
            // Forces three full collections and then waits for pending finalizers, so memory from
            // the closed viewers and the disposed scheme is reclaimed as the form closes.
            for (int i = 0; i < 3; i++)
            {
                GC.Collect(GC.MaxGeneration, GCCollectionMode.Forced);
            }
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Handles a batch of poll results. Each RequestDef is matched to scheme items, which then
        /// show either the read value or an error state. A successful read also re-evaluates alarm
        /// sound across the whole scheme.
        /// </summary>
        private void tsHelper_OnAnalysisResponse(object sender, TsHelperResponseEventArgs args)
        {
            // Events can arrive on a worker thread. BeginInvoke queues the same handler on the UI
            // thread without waiting, and this call returns, so all item updates below run on the
            // UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperResponseEventHandler(tsHelper_OnAnalysisResponse), sender, args);
                return;
            }
            TsResponseContent content = args.ResponseContent as TsResponseContent;
            // Response content of any other type is ignored.
            if (content != null)
            {
                foreach (RequestDef response in content.Responses)
                {
                    string unit = null;
                    object message = DBNull.Value;
                    object time = DBNull.Value;
                    MeasureValue value = null;
                    // && binds tighter than ||. An item matches when its IDParam equals the
                    // response ParamId and its EquipID is -1 (any equipment) or equal to the
                    // response EquipId. In addition, either the item needs no channel (its
                    // equipment type is not a channel type and its channel does not require entry)
                    // or its ChanelNumberParam equals the response ChannelNumber. Example: an item
                    // on channel 2 of a channel-type device matches only responses with
                    // ChannelNumber 2.
                    SchemaItem[] items = VspSymbolScheme.ItemsSchema.Where(it => it.IDParam == response.ParamId
                        && (it.EquipID == -1 || it.EquipID == response.EquipId)
                        && (!EquipTypeHelper.EquipWithChanel.Contains((EquipTypeCodeEnum)it.EquipTypeID)
                        && !EquipTypeInfo.IsNeedEnterChannel(it.ChanelNumberParam)
                        || it.ChanelNumberParam == response.ChannelNumber)).ToArray();
                    switch (response.Result)
                    {
                        case ErrorEnum.Ok:
                            // Values[0] holds the reading and the optional Values[1] holds a unit
                            // string. That unit is looked up so MeasureValue.Parse can attach it
                            // to the value.
                            ResponseData data = ResponseData.Parse(response);
                            MeasureUnitInfo measureUnit = null;
                            if ((data.Values.Length > 1) && (data.Values[1] != null))
                            {
                                string unit2 = data.Values[1];
                                measureUnit = MeasureUnitHelper.FindMeasureUnit(data.Values[1], false);
                            }
                            string currentValue = data.Values[0];
                            value = MeasureValue.Parse(data.Values[0], measureUnit, null);
                            SetStatus("Связь установлена.");
                            // A unit that is blank or whitespace is treated as absent. In that
                            // case, or when the unit lookup fails, text1 stays an empty string.
                            if ((data.Values.Length > 1) && !StringHelper.IsNullOrWhiteSpace(data.Values[1]))
                            {
                                unit = data.Values[1];
                            }
                            string text1 = "";
                            if (unit != null)
                            {
                                MeasureUnitInfo measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(unit, false);
                                if (measureUnitInfo != null)
                                {
                                    text1 = measureUnitInfo.Name;
                                }
                            }
                            // value0 and text1 are reset from the raw response at the start of
                            // every item. This is needed because a converting label overwrites
                            // both, and the next item must not see that label's converted text.
                            string value0 = currentValue.ToString();
                            string responseUnitName = text1;
                            for (int i = 0; i < items.Length; i++)
                            {
                                value0 = currentValue.ToString();
                                text1 = responseUnitName;
                                // Type tests are exact GetType comparisons, so subclasses of these
                                // item types fall through every branch and are only logged.
                                if (items[i].GetType() == typeof(SchemaItemLabelValue))
                                {
                                    // When the parsed value is null, a plain value label is left
                                    // as it was.
                                    if (value != null)
                                    {
                                        MeasureValue value2 = value;
                                        // Conversion happens only when the scheme uses system
                                        // units and the label itself asks for conversion.
                                        // Otherwise the label gets the raw text and the unit name
                                        // from the response.
                                        if ((VspSymbolScheme.SymbolSchema).UseSystemUnit && (((SchemaItemLabelValue)items[i]).ConvertMeasureUnit))
                                        {
                                            MeasureUnitInfo measureUnitForView = items[i].measureUnitForView;
                                            // Units with no type, date or time units, and units
                                            // without a group are not converted. Such labels still
                                            // receive the raw value0 and text1.
                                            if (((measureUnitForView != null) && (measureUnitForView.Type != MeasureUnitTypeEnum.None) && (measureUnitForView.Type != MeasureUnitTypeEnum.Date) && (measureUnitForView.Type != MeasureUnitTypeEnum.Time) && (measureUnitForView.Group != null)))
                                            {
                                                // For replaceable unit types, the item's display
                                                // unit becomes the unit parsed from the response. It
                                                // is stored back on the item, so later responses
                                                // convert to it as well.
                                                if (MeasureUnitHelper.IsForReplace(measureUnitForView.Type))
                                                {
                                                    MeasureUnitInfo measureUnitInfo2 = value.MeasureUnit;//system-unit
                                                    items[i].measureUnitForView = measureUnitForView = measureUnitInfo2;
                                                }
                                                // The unit conversion runs first and the optional
                                                // data-type conversion second. The label then shows
                                                // the display unit's name instead of the response
                                                // unit.
                                                value2 = value2.ConvertMeasureUnit(measureUnitForView);
                                                DataTypeInfo dataTypeInfo = items[i].dataType;
                                                if (dataTypeInfo != null)
                                                {
                                                    value2 = value2.ConvertDataType(dataTypeInfo);
                                                }
                                                text1 = measureUnitForView.Name;
                                                value0 = value2.ToString();
                                            }
                                            ((SchemaItemLabelValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                        }
                                        else
                                        {
                                            ((SchemaItemLabelValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                        }
                                    }
                                }
                                else if (items[i].GetType() == typeof(SchemaItemTemperatureLabelValue))
                                {
                                    ((SchemaItemTemperatureLabelValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemPictValue))
                                {
                                    ((SchemaItemPictValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemButValue))
                                {
                                    ((SchemaItemButValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemGrphObjValue))
                                {
                                    ((SchemaItemGrphObjValue)items[i]).SetValue(SchemaItemSetValueType.Normal, value0, text1, true);
                                }//Тоже записываем значения в гистограмму
                                // Every matched item is logged, including labels skipped above
                                // because the value was null.
                                VspSymbolScheme.InsertLogMessage(("Чтение: " + items[i].ToolTip + "= " + value0));
                            }
                            //обработка сигнализации на схеме
                            SchemaItemStatus itmStatus = SchemaItemStatus.Undefined;
                            byte[] buffSound = null;
                            foreach (SchemaItem item in VspSymbolScheme.ItemsSchema)
                            {
                                if (itmStatus < item.ItemStatus)
                                {
                                    itmStatus = item.ItemStatus;
                                    // Temperature labels carry only the ChangeHigh and ChangeLow
                                    // sounds. continue skips the general switch, which also
                                    // handles ChangeRange.
                                    if (item is SchemaItemTemperatureLabelValue)
                                    {
                                        switch (itmStatus)
                                        {
                                            case SchemaItemStatus.ChangeHigh:
                                                if (((SchemaItemTemperatureLabelValue)item).ImageSoundGD != null) { buffSound = ((SchemaItemTemperatureLabelValue)item).ImageSoundGD; }
                                                break;
                                            case SchemaItemStatus.ChangeLow:
                                                if (((SchemaItemTemperatureLabelValue)item).ImageSoundAG != null) { buffSound = ((SchemaItemTemperatureLabelValue)item).ImageSoundAG; }
                                                break;
                                            default:
                                                break;
                                        }
                                        continue;
                                    }
                                    switch (itmStatus)
                                    {
                                        case SchemaItemStatus.ChangeHigh:
                                            if (((SchemaItemLabelValue)item).ImageSoundGD != null) { buffSound = ((SchemaItemLabelValue)item).ImageSoundGD; }
                                            break;
                                        case SchemaItemStatus.ChangeLow:
                                            if (((SchemaItemLabelValue)item).ImageSoundAG != null) { buffSound = ((SchemaItemLabelValue)item).ImageSoundAG; }
                                            break;
                                        case SchemaItemStatus.ChangeRange:
                                            if (((SchemaItemLabelValue)item).ImageSoundRG != null) { buffSound = ((SchemaItemLabelValue)item).ImageSoundRG; }
                                            break;
                                    }
                                }
                            }
                            if (OperatingSystem.IsWindows())
                            {
                                if (buffSound != null)
                                {
                                    // Player.Tag stores the status whose sound is playing. A new
                                    // sound replaces it only for a strictly higher status, so
                                    // repeated responses at the same level do not restart
                                    // playback. Playback loops only while barSoundOff is checked.
                                    if (Player.Tag == null || (SchemaItemStatus)Player.Tag < itmStatus)
                                    {
                                        Player.Tag = itmStatus;
                                        Player.Stream = new MemoryStream(buffSound);
                                        if (barSoundOff.Checked) { Player.PlayLooping(); }
                                    }
                                }
                                else
                                {
                                    // When no item offers a sound, the player stops and the stored
                                    // status is cleared. Any later alarm can then start playing
                                    // again.
                                    Player.Tag = null;
                                    Player.Stop();
                                }
                            }                            
                            break;
                        default:
                            // NotConnected, NotResponse, MaxRetryCount and
                            // MaxRepeatRequestRetryCount all map to NotResponseForRequest. Every
                            // other failure maps to Error.
                            SchemaItemSetValueType type = SchemaItemSetValueType.Error;
                            if (response.Result == ErrorEnum.NotConnected)
                            {
                                type = SchemaItemSetValueType.NotResponseForRequest;
                            }
                            if (response.Result == ErrorEnum.NotResponse)
                            {
                                type = SchemaItemSetValueType.NotResponseForRequest;
                            }
                            if (response.Result == ErrorEnum.MaxRetryCount)
                            {
                                type = SchemaItemSetValueType.NotResponseForRequest;
                            }
                            if (response.Result == ErrorEnum.MaxRepeatRequestRetryCount)
                            {
                                type = SchemaItemSetValueType.NotResponseForRequest;
                            }
                            // Matched items are blanked with empty text and unit, and the error
                            // type sets their state.
                            for (int i = 0; i < items.Length; i++)
                            {
                                if (items[i].GetType() == typeof(SchemaItemLabelValue))
                                {
                                    ((SchemaItemLabelValue)items[i]).SetValue(type, string.Empty, string.Empty, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemTemperatureLabelValue))
                                {
                                    ((SchemaItemTemperatureLabelValue)items[i]).SetValue(type, string.Empty, string.Empty, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemPictValue))
                                {
                                    ((SchemaItemPictValue)items[i]).SetValue(type, string.Empty, string.Empty, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemButValue))
                                {
                                    ((SchemaItemButValue)items[i]).SetValue(type, string.Empty, string.Empty, true);
                                }
                                else if (items[i].GetType() == typeof(SchemaItemGrphObjValue))
                                {
                                    ((SchemaItemGrphObjValue)items[i]).SetValue(type, string.Empty, string.Empty, true);
                                }
                            }
                            // The error text for the result code is shown in the status bar and
                            // written to the scheme log.
                            message = ServiceHelper.GetErrorText(response.Result);
                            SetStatus(message.ToString());
                            VspSymbolScheme.InsertLogMessage(message.ToString());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Runs when a tsHelper task stops. It logs the stop message for each of the task's
        /// equipment. For the Auto, Manual and ByParams exchange types it clears all items and ends
        /// the exchange.
        /// </summary>
        private void tsHelper_OnStopRequest(object sender, TsHelperStoppedEventArgs args)
        {
            // Marshals to the UI thread with BeginInvoke in the same way as the response handler.
            if (InvokeRequired)
            {
                BeginInvoke(new TsHelperStoppedEventHandler(tsHelper_OnStopRequest), sender, args);
                return;
            }
            foreach (var item in args.Task.Equips) { VspSymbolScheme.InsertLogMessage(item.FullName + " " + args.Message); }
            SymbolSchemeTaskInfo data = null;
            switch (FExchangeType)
            {
                case ExchangeType.Auto:
                case ExchangeType.Manual:
                case ExchangeType.ByParams:                     
                    //обработка вывода ошибки на схеме
                    SchemaItem[] items = VspSymbolScheme.ItemsSchema.ToArray();
                    // Every item in the scheme is reset to NotSet, not only the items that belong
                    // to the stopped task.
                    for (int i = 0; i < items.Length; i++)
                    {
                        if (items[i].GetType() == typeof(SchemaItemLabelValue))
                        {
                            ((SchemaItemLabelValue)items[i]).SetValue(SchemaItemSetValueType.NotSet, null, null, true);
                        }
                        else if (items[i].GetType() == typeof(SchemaItemTemperatureLabelValue))
                        {
                            ((SchemaItemTemperatureLabelValue)items[i]).SetValue(SchemaItemSetValueType.NotSet, null, null, true);
                        }
                        else if (items[i].GetType() == typeof(SchemaItemPictValue))
                        {
                            ((SchemaItemPictValue)items[i]).SetValue(SchemaItemSetValueType.NotSet, null, null, true);
                        }
                        else if (items[i].GetType() == typeof(SchemaItemButValue))
                        {
                            ((SchemaItemButValue)items[i]).SetValue(SchemaItemSetValueType.NotSet, null, null, true);
                        }
                        else if (items[i].GetType() == typeof(SchemaItemGrphObjValue))
                        {
                            ((SchemaItemGrphObjValue)items[i]).SetValue(SchemaItemSetValueType.NotSet, null, null, true);
                        }
                    }
                    // Clearing isExchange here makes the check below false for these three
                    // exchange types.
                    isExchange = false; 
                    break;
                default: break;
            }
            // Short-circuit order matters. The dictionary is read only when an exchange is still
            // active and the task has exactly one group connection. The key used is the first
            // equipment's Id.
            bool flag = isExchange && args.Task.GroupConnections.Count == 1 && tasksByGroup.TryGetValue(args.Task.Equips[0].Id, out data);
            if (flag)
            {
                // Records the stop time in ticks and detaches the finished task from this group's
                // entry.
                data.LastTick = new uint?(VspCommonHelper.GetTickCount());
                data.Task = null;
            }

            // The request bar items are re-enabled only once the helper has stopped running and no
            // exchange remains.
            if (!tsHelper.IsRunning && !isExchange)
            {
                SetEnableRequesBarItem();
                SetStatus("Опрос остановлен");
            }
        }

        /// <summary>
        /// Left click handler. A plain label with complete links opens the linked scheme. A value
        /// button with rights writes its value. A value display item is sent to an already open
        /// value viewer. Clicks are ignored while VspSymbolScheme.KeyDownControl is set.
        /// </summary>
        private void VspSymbolScheme_LeftClickItem(object sender, VspSymbolScheme.ItemChangedEventArgs e)
        {
            if (e == null) {
                return; 
            }
            if (VspSymbolScheme.KeyDownControl) {
                return; 
            }

            if (e.Item is SchemaItemLabel || e.Item is SchemaItemLabelTime)
            {
                DbEquip equip = null;
                // All three link fields must be non-negative. A negative value in any of them
                // means the label has no link.
                if (((SchemaItemLabel)e.Item).LinkEquip >= 0 && ((SchemaItemLabel)e.Item).LinkSchemaType >= 0 && ((SchemaItemLabel)e.Item).LinkSchema >= 0)
                {
                    equip = Session.GetObjectByKey<DbEquip>(((SchemaItemLabel)e.Item).LinkEquip);
                    DataForOpenVspSymbolSchemeViewer dataForOpenSymbolSchemeViewer = new DataForOpenVspSymbolSchemeViewer();

                    // Only LinkSchemaType 1 is resolved here, with a direct key lookup of the
                    // scheme. Any other type leaves item null and logs that the scheme does not
                    // exist.
                    if (((SchemaItemLabel)e.Item).LinkSchemaType == 1)
                    {
                        DbSymbolScheme symbolScheme = Session.GetObjectByKey<DbSymbolScheme>(((SchemaItemLabel)e.Item).LinkSchema);
                        if (symbolScheme != null)
                        {
                            dataForOpenSymbolSchemeViewer.item = symbolScheme;
                        }
                    }
                    if (dataForOpenSymbolSchemeViewer.item != null)
                    {
                        dataForOpenSymbolSchemeViewer.itemsEquip = new DbEquip[] { Session.GetObjectByKey<DbEquip>(((SchemaItemLabel)e.Item).LinkEquip) };
                        // This form is passed as oldForm unless FOpenNewWindow is set, in which
                        // case null is passed.
                        if (!this.FOpenNewWindow)
                        {
                            dataForOpenSymbolSchemeViewer.oldForm = this;
                        }
                        else
                        {
                            dataForOpenSymbolSchemeViewer.oldForm = null;
                        }
                        dataForOpenSymbolSchemeViewer.UserReadOnly = UserReadOnly;

                        SymbolSchemeHelper.OpenVspSymbolSchemeViewer(Session, dataForOpenSymbolSchemeViewer, ParentForm);
                        return;
                    }
                    VspSymbolScheme.InsertLogMessage("Схема не существует.");
                    return;
                }
                else if ((e.Item.GetType() == typeof(SchemaItemButValue)) && (e.Item.IDParam >= 0))
                {
                    SchemaItemButValue but = (SchemaItemButValue)e.Item;
                    // The equipment is looked up by the button's EquipIdAsoi. If no record is
                    // found, the click is reported and nothing is written.
                    equip = Session.GetObjectByKey<DbEquip>(but.EquipIdAsoi);
                    if (equip == null)
                    {
                        SetStatus("Ошибка описания прибора");
                        VspSymbolScheme.InsertLogMessage("Ошибка описания прибора");
                        return;
                    }

                    if (UserReadOnly)
                    {
                        XtraMessageBox.Show(this, "У Вас нет прав на ввод значения!", "Ввод значения", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        VspSymbolScheme.InsertLogMessage(equip.FullName + ". Нет прав на ввод значения. " + but.ToolTip);
                        return;
                    }
                    // A disabled button does nothing. WriteValue must return true before the write
                    // is sent. WriteData logs its own record when IDParam >= 0, so one write can
                    // appear twice in the log.
                    if (!but.ElemButton.Enabled) { return; }
                    if (but.WriteValue())
                    {
                        WriteData(but);//запись только при нажатии
                        VspSymbolScheme.InsertLogMessage(equip.FullName + ". Запись: " + but.ToolTip + "= " + but.ValueToWrite);
                    }
                }
                else if (e.Item.GetType() == typeof(SchemaItemLabelValue) || e.Item.GetType() == typeof(SchemaItemTemperatureLabelValue) ||
                    e.Item.GetType() == typeof(SchemaItemPictValue) || e.Item.GetType() == typeof(SchemaItemGrphObjValue))
                {
                    // A left click only retargets a value viewer that is already open and not
                    // disposed. Opening a new viewer is done by right click.
                    if (FIItemValueViewer != null && !FIItemValueViewer.IsDisposed)
                    {
                        FIItemValueViewer.SchemaItem = e.Item;
                    }
                }
            }
            
        }

        /// <summary>
        /// Right click on a value item replaces any open value viewer with a new modeless
        /// ItemViewerBinary owned by this form. The viewer converts units according to the scheme's
        /// UseSystemUnit.
        /// </summary>
        private void VspSymbolScheme_RightClickItem(object sender, VspSymbolScheme.ItemChangedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Item == null)
            {
                return;
            }
            if (e.Item.GetType() == typeof(SchemaItemLabelValue) || e.Item.GetType() == typeof(SchemaItemTemperatureLabelValue) ||
                     e.Item.GetType() == typeof(SchemaItemButValue) || e.Item.GetType() == typeof(SchemaItemPictValue) ||
                     e.Item.GetType() == typeof(SchemaItemGrphObjValue))
            {
                if (FIItemValueViewer != null) { FIItemValueViewer.Close(); }
                FIItemValueViewer = new ItemViewerBinary();
                FIItemValueViewer.Show(this);
                FIItemValueViewer.ConvertMeasureUnits = VspSymbolScheme.SymbolSchema.UseSystemUnit;
                FIItemValueViewer.SchemaItem = e.Item;
            }
            
        }

        /// <summary>
        /// Double click handler. The value viewer is closed first. A linked label then only checks
        /// that its target scheme exists. A writable value label opens an edit dialog and writes
        /// the result.
        /// </summary>
        private void VspSymbolScheme_DoubleClickItem(object sender, VspSymbolScheme.ItemChangedEventArgs e)
        {
            
            if (FIItemValueViewer != null) { FIItemValueViewer.Close(); }
            

            if (e.Item is SchemaItemLabel || (e.Item is SchemaItemLabelTime))
            {
                DbEquip equip = null;
                if ((((SchemaItemLabel)e.Item).LinkEquip >= 0) &&
                    (((SchemaItemLabel)e.Item).LinkSchemaType >= 0) && (((SchemaItemLabel)e.Item).LinkSchema >= 0))
                {
                    equip = Session.GetObjectByKey<DbEquip>(((SchemaItemLabel)e.Item).LinkEquip);
                    DataForOpenVspSymbolSchemeViewer dataForOpenSymbolSchemeViewer = new DataForOpenVspSymbolSchemeViewer();

                    // LinkSchemaType 0 searches the schemes of the linked equipment by Id. Type 1
                    // searches the equipment's auxiliary scheme records and maps the match to its
                    // SymbolSchemeId.
                    if (((SchemaItemLabel)e.Item).LinkSchemaType == 0)
                    {
                        DbSymbolScheme symbolScheme = SymbolSchemeHelper.GetSymbolSchemeForEquip(Session, equip).FirstOrDefault(it => it.Id == ((SchemaItemLabel)e.Item).LinkSchema);
                        if (symbolScheme != null) { dataForOpenSymbolSchemeViewer.item = symbolScheme; }
                    }
                    else if (((SchemaItemLabel)e.Item).LinkSchemaType == 1)
                    {
                        DbSymbolSchemeEquip auxiliarySchema = SymbolSchemeHelper.GetSymbolSchemeEquipForEquip(Session, equip).FirstOrDefault(it => it.Id == ((SchemaItemLabel)e.Item).LinkSchema);
                        if (auxiliarySchema != null) { dataForOpenSymbolSchemeViewer.item = Session.GetObjectByKey<DbSymbolScheme>(auxiliarySchema.SymbolSchemeId); }
                    }                    
                    // Returns after the lookup whether or not a scheme was found. Only a missing
                    // scheme is reported.
                    if (dataForOpenSymbolSchemeViewer.item == null)
                    {
                        VspSymbolScheme.InsertLogMessage("Схема не существует.");
                    }
                    return;
                }

                if (UserReadOnly)
                {
                    XtraMessageBox.Show(this, "У Вас нет прав на ввод значения!", "Ввод значения", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    VspSymbolScheme.InsertLogMessage("Нет прав на ввод значения.");
                    return;
                }

                // Only exact SchemaItemLabelValue items with AllowWrite set are editable here.
                if ((e.Item.GetType() == typeof(SchemaItemLabelValue)))
                {
                    SchemaItemLabelValue label = (SchemaItemLabelValue)e.Item;
                    if (!label.AllowWrite) { return; }
                    // When no exchange is running, a ByParams exchange is started so the written
                    // value can be sent and read back.
                    if (FExchangeType == ExchangeType.None)
                    {
                        FExchangeType = ExchangeType.ByParams;
                        SetStart(FExchangeType); //запуск обмена если стоял стоп
                    }
                    // DoWrite is cleared before the dialog opens. WriteData sends only when
                    // DoWrite is set and ValueToWrite is non-empty, so the dialog must set them
                    // again for a write to happen.
                    label.DoWrite = false;
                    if (label.Format == ParamFormat.RealPointList)
                    {
                        // RealPointList labels are edited in the list dialog and all other formats
                        // in the text dialog. A null result from the dialog skips the write.
                        label = (SchemaItemLabelValue)VspFormManager.OpenForm<ItemViewerList>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, label);//SchemaLabel
                    }
                    else
                    {
                        label = (SchemaItemLabelValue)VspFormManager.OpenForm<ItemViewerText>(this, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, label);//SchemaLabel
                    }
                    if (label != null)
                    {
                        WriteData(label);
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the state of the table (ButTbl1) and graph (ButGrph1) buttons from the
        /// selected value items and groups. Temperature labels are not part of this filter.
        /// </summary>
        private void VspSymbolScheme_SelectedItemChanged(object sender, VspSymbolScheme.ItemChangedEventArgs e)
        {
            bool flag = false;
            bool v1 = false;
            SchemaItem[] items = null;
            FSelectedItem = false;
            v1 = true;
            flag = true;
            items = VspSymbolScheme.ItemsSchema.Where(it => (it.GetType() == typeof(SchemaItemLabelValue) ||
                it.GetType() == typeof(SchemaItemButValue) || it.GetType() == typeof(SchemaItemPictValue) ||
                it.GetType() == typeof(SchemaItemGrphObjValue) || it.GetType() == typeof(SchemaItemGroup)) && it.Selected).ToArray();
            // v1 stays true unless a selected value label uses RealPointList. flag stays true only
            // if every selected value label is Crc32. Example: selecting a Crc32 label and a
            // RealPointList label disables both buttons, while a Crc32 label plus a picture item
            // enables both.
            for (int i = 0; i < items.Length; i++)
            {
                FSelectedItem = true;
                if (items[i].GetType() == typeof(SchemaItemLabelValue))
                {
                    if (((SchemaItemLabelValue)items[i]).Format == ParamFormat.RealPointList)
                    {
                        v1 = false;
                        flag = false;
                    }
                    if (((SchemaItemLabelValue)items[i]).Format != ParamFormat.Crc32)
                    {
                        flag = false;
                    }
                }
            }
            // An empty selection disables both buttons. FSelectedItem also stays false in that
            // case, so the else branch below runs.
            if (items.Length == 0)
            {
                v1 = false;
                flag = false;
            }

            #region обработка кнопок ПКМ
            if (FSelectedItem)
            {
                SetEnableRequesBarItem();
                if (flag)
                {
                    ButGrph1.Enabled = true;
                }
                else
                {
                    ButGrph1.Enabled = false;
                }

                if (v1)
                {
                    ButTbl1.Enabled = true;
                }
                else
                {
                    ButTbl1.Enabled = false;
                }
            }
            else
            {
                ButGrph1.Enabled = false;
                ButTbl1.Enabled = false;
            }
            // SetEnableRequesBarItem always runs here, so with a selection it runs twice.
            SetEnableRequesBarItem();
            #endregion
        }

        /// <summary>
        /// Writes a writable item's value. With a parameter id (IDParam &gt;= 0) a write task is
        /// sent through tsHelper and recorded in the user action history. Without one, the value is
        /// only applied locally and logged. The rights check comes before any other step.
        /// </summary>
        public void WriteData(SchemaItemLabel item)
        {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.VspSymbolSchemeWriteData);
            // Items that do not implement IWritebleItem are ignored without any message.
            if (!(item is IWritebleItem)) { return; }

            DbEquip equip = Session.GetObjectByKey<DbEquip>(item.EquipIdAsoi);
            if (item.IDParam >= 0)
            {
                // Nothing is sent unless DoWrite is set and ValueToWrite holds text.
                if (((IWritebleItem)item).DoWrite && !string.IsNullOrEmpty(((IWritebleItem)item).ValueToWrite))
                {
                    // The single write task is started as its own list on tsHelper.
                    var task = CreateWriteTask(equip, item);
                    var tasks = new List<TsHelperTask>(); tasks.Add(task);
                    tsHelper.Start(tasks);
                    VspSymbolScheme.InsertLogMessage(equip.FullName + ". Запись: " + item.ToolTip + "= " + ((IWritebleItem)item).ValueToWrite);
                    //История действий пользователя
                    FActionUser.dateTimeActionUser = DateTime.Now;
                    // The history entry pairs the item's current Value as the old value with
                    // ValueToWrite as the new value. The shared FActionUser field is filled in and
                    // then added to ActionUser.
                    FActionUser.actionUser = "Изменен параметр " + equip.FullName + " " + item.ToolTip + ". Старое значение: " + ((IWritebleItem)item).Value + " Новое значение: " + ((IWritebleItem)item).ValueToWrite;
                    ActionUser.Add(FActionUser);
                };
            }
            else
            {
                ((IWritebleItem)item).StartValue = ((IWritebleItem)item).ValueToWrite;
                ((IWritebleItem)item).SetValue(SchemaItemSetValueType.Normal, ((IWritebleItem)item).StartValue, ((IWritebleItem)item).Unit, true);
                // Items without a parameter take ValueToWrite as both StartValue and displayed
                // value. The log line includes the equipment name only when the equipment record
                // exists.
                if (equip != null)
                {
                    VspSymbolScheme.InsertLogMessage(equip.FullName + ". Запись: " + item.ToolTip + "= " + ((IWritebleItem)item).ValueToWrite);
                }
                else
                {
                    VspSymbolScheme.InsertLogMessage("Запись: " + item.ToolTip + "= " + ((IWritebleItem)item).ValueToWrite);
                }

            }

        }

        /// <summary>
        /// Fills the form with the scheme control, leaving one pixel on the right and bottom edges.
        /// When the scheme has exactly one top-level item and that item is set to auto-size, the
        /// item is stretched over the area below the date picker.
        /// </summary>
        private void SchmResize()
        {
            if (VspSymbolScheme == null) { return; }
            this.Dock = DockStyle.Fill;
            VspSymbolScheme.Height = ClientSize.Height - VspSymbolScheme.Top - 1;
            VspSymbolScheme.Width = ClientSize.Width - 1;
            VspSymbolScheme.AutoScroll = true;
            SchemaItem[] arr = null;
            arr = VspSymbolScheme.ItemsSchema.Where(it => it.IDParentItem == -1).ToArray();//берем в расчет текущую схему только
            // Items with IDParentItem -1 are top-level. With more than one of them, only the
            // control size and scrolling above are applied.
            if (arr.Length > 1) { return; }
            foreach (SchemaItem item in arr)
            {
                if (item is ISchemaItemWithAutoSizeCheck && ((ISchemaItemWithAutoSizeCheck)item).AutoSizeCheck)
                {
                    item.Selected = false;
                    item.DisableSelected = true;
                    item.Left = 0;
                    // The item starts three pixels below dateTimePickerHome and fills the rest of
                    // the client area. Scrolling is turned off, and the item can no longer be
                    // selected. Example: client height 600 with the picker's bottom at 30 gives
                    // Top 33 and Height 567.
                    item.Top = VspSymbolScheme.dateTimePickerHome.Bottom + 3;
                    VspSymbolScheme.AutoScroll = false;
                    item.Width = VspSymbolScheme.ClientSize.Width;
                    item.Height = VspSymbolScheme.ClientSize.Height - VspSymbolScheme.dateTimePickerHome.Bottom - 3;
                }
            }
        }
        /// <summary>
        /// Действия пользователя
        /// </summary>
        public struct StructActionUser
        {
            /// <summary>
            /// Пользовательские действия
            /// </summary>
            public string actionUser;
            /// <summary>
            /// Дата и время выполнения
            /// </summary>
            public DateTime dateTimeActionUser;
        }
    }
}
