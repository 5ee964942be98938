/*
 * Keeps the equipment list form's toolbar and status bar in step with the current device
 * selection, the user's rights, feature switches and the running background task, and accepts
 * devices dragged in from other controls. UpdateEnabledBarItems first works out local flags from
 * the selected devices, their equipment types and group connection types, then applies them to the
 * bar items in one pass, and finally moves group separators past hidden items. UpdateProgressBar
 * and UpdateStatusLabel read the shared IsRunning, percents, lastTask, hasAnyError and
 * userCancelTask state. The drag handlers check the payload the same way; a drop adds rows for new
 * devices, marks the list changed and reruns the count and toolbar updates.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    // ПАНЕЛЬ ИНСТРУМЕНТОВ

    partial class VspFormEquipList {

        // методы обновления в зависимости от обстановки

        private void UpdateEnabledBarItems() {

            // Every flag starts off and is only turned on below, so with an empty selection
            // everything tied to selection stays hidden and both report type sets stay null.
            bool allowAddEquip = false;
            bool allowEditEquip = false;
            bool allowDeleteEquip = false;
            bool allowNewEquipList = false;
            bool allowDeleteEquipXList = false;
            HashSet<ReportTypeEnum> needViewReportTypes = null;
            HashSet<ReportTypeEnum> needMakeReportTypes = null;
            bool needReportFiles = false;
            bool needPollData = false;
            bool needShowPollData = false;
            bool needEditEquipCustomizing = false;
            bool needAnalysisEquipCustomizing = false;
            bool needSystemMessageStatus = false;
            bool needSystemMessageUser = false;
            bool needSystemMessage = false;
            bool needServiceChangeAssvSettings = false;
            bool needServiceSetAssvControl = false;
            bool needServiceSetAutoRequest = false;
            bool needServiceDeletePollData = false;
            bool needServiceDeletePresentData = false;
            bool needServiceChangeAddressAssv = false;
            bool needSet = false;
            bool needNewSetGroup = false;
            bool needSetArchives = false;
            bool needSymbolScheme = false;
            bool needNewSymbolSchemeGroup = false;

            HashSet<DbEquip> selectedEquips = GetSelectedEquips();
            // All selection-driven flags are decided inside this block; only allowAddEquip,
            // allowNewEquipList and the group operation items are set without looking at the
            // selection.
            if (selectedEquips.Count > 0) {
                // VspSelectedData wraps the whole selection and supplies the report types to view
                // and make and whether report files apply.
                var selectedData = new VspSelectedData(selectedEquips);
                allowDeleteEquip = true;
                allowDeleteEquipXList = true;
                needViewReportTypes = selectedData.GetReportTypesForViewReport();
                needMakeReportTypes = selectedData.GetReportTypesForMakeReports();
                needReportFiles = selectedData.GetAllowReportFiles();
                // Multi-device analysis customizing needs the EquipEditCustomization right; for a
                // single device it is switched to the single-item variant further down.
                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCustomization)) {
                    needAnalysisEquipCustomizing = selectedData.HasAnyEquipForAnalysisEquipCustomizing;
                }
                // The three system message items show for any non-empty selection, whatever the
                // device types or rights.
                needSystemMessageStatus = true;
                needSystemMessageUser = true;
                needSystemMessage = true;
                foreach (DbEquip dbEquip in selectedEquips) {
                    // When no equipment type is found for the device's type code, the type-based
                    // checks are skipped for that device, but its connection type is still
                    // checked.
                    EquipTypeInfo backEquipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
                    if (backEquipTypeInfo != null) {
                        // OR-ed, so needPollData turns on if any device checked before the loop
                        // ends or breaks has poll data, like the flags below that only ever turn on.
                        needPollData |= backEquipTypeInfo.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipShowPollData);
                        // Auto request needs the EquipEditSchedule right and a device type whose
                        // allowed poll data is anything other than None.
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditSchedule) && backEquipTypeInfo.GetAllowPollData() != PollDataTypeEnum.None) {
                            needServiceSetAutoRequest = true;
                        }
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipDeletePollData) && backEquipTypeInfo.IsHaveAnyPollData) {
                            needServiceDeletePollData = true;
                        }
                    }
                    ConnectionTypeInfo backGroupConnectionTypeInfo = ConnectionTypeHelper.FindConnectionType(dbEquip.GroupConnectionId);
                    if (backGroupConnectionTypeInfo != null) {
                        // For these connection types the EquipEditCanAddress right turns on the
                        // control item; address change also turns on for every one of them except
                        // ElrCOM.
                        switch (backGroupConnectionTypeInfo.Type) {
                            case ConnectionTypeEnum.AssvCOM:
                            case ConnectionTypeEnum.AssvTCP:
                            case ConnectionTypeEnum.ElrCOM:
                            case ConnectionTypeEnum.ElrUSB:
                            case ConnectionTypeEnum.EkomIntegraAsTCP:
                                if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCanAddress)) {
                                    needServiceSetAssvControl = true;
                                    if (backGroupConnectionTypeInfo.Type != ConnectionTypeEnum.ElrCOM) {
                                        needServiceChangeAddressAssv = true;
                                    }
                                }
                                break;
                        }
                        // A group connection with schedule capability plus the EquipGroupEdit
                        // right turns on both group-level items, the schedule set and the symbol
                        // scheme.
                        if (backGroupConnectionTypeInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.HaveSchedule) && VspClient.Default.UserRights.Allow(UserRightEnum.EquipGroupEdit)) {
                            needNewSetGroup = true;
                            needNewSymbolSchemeGroup = true;
                        }
                    }
                    // Once both of these are on, the loop stops and the remaining selected devices
                    // are not examined at all.
                    if (needServiceSetAssvControl && needServiceSetAutoRequest) {
                        break;
                    }
                }
                // Items that act on exactly one device are decided only here, from that device's
                // type and connection.
                if (selectedEquips.Count == 1) {
                    var selectedEquip = selectedEquips.First();
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEdit)) {
                        allowEditEquip = true;
                    }
                    EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)selectedEquip.EquipTypeId.Code);
                    if (equipTypeInfo != null) {
                        // Unlike needPollData, which checks EquipShowPollData, showing poll data
                        // for one device checks the EquipEditPollData right.
                        needShowPollData = equipTypeInfo.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditPollData);
                        // Deleting present data needs the EquipEditSchedule right and a device
                        // type that has archives.
                        if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditSchedule) && equipTypeInfo.IsHaveArchives) {
                            needServiceDeletePresentData = true;
                        }
                        ConnectionTypeInfo groupConnectionTypeInfo = ConnectionTypeHelper.FindConnectionType(selectedEquip.GroupConnectionId);
                        if (groupConnectionTypeInfo != null) {
                            // Schedule and archive items need schedule capability and the
                            // EnableDisableSchedule right; the symbol scheme also needs the type's
                            // CanSymbolScheme flag.
                            if (groupConnectionTypeInfo.Capability.HasFlag(ConnectionTypeCapabilityEnum.HaveSchedule) && VspClient.Default.UserRights.Allow(UserRightEnum.EnableDisableSchedule)) {
                                needSet = true;
                                needSetArchives = true;
                                needSymbolScheme = equipTypeInfo.Capability.HasFlag(EquipTypeCapabilityEnum.CanSymbolScheme);
                            }
                            // These are plain assignments, so for one device they replace what the
                            // loop set; ElrCOM and other types leave needServiceChangeAddressAssv
                            // as the loop left it.
                            switch (groupConnectionTypeInfo.Type) {
                                case ConnectionTypeEnum.AssvTCP:
                                case ConnectionTypeEnum.AssvCOM:
                                case ConnectionTypeEnum.ElrUSB:
                                case ConnectionTypeEnum.EkomIntegraAsTCP:
                                    needServiceChangeAddressAssv = VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCanAddress);
                                    needServiceChangeAssvSettings = VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCanAddress);
                                    break;
                                case ConnectionTypeEnum.ElrCOM:
                                    needServiceChangeAssvSettings = VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCanAddress);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // With one device the plural customizing item is swapped for the single one;
                    // for example, one eligible device gives needEditEquipCustomizing true and
                    // needAnalysisEquipCustomizing false.
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.EquipEditCustomization)) {
                        if (needAnalysisEquipCustomizing) {
                            needEditEquipCustomizing = true;
                            needAnalysisEquipCustomizing = false;
                        }
                    }
                }
            }

            // Chained assignment: both flags take the EquipAdd right, replacing their false
            // defaults, whether or not anything is selected.
            allowAddEquip =
                allowNewEquipList =
                    VspClient.Default.UserRights.Allow(UserRightEnum.EquipAdd);

            BarSetting.SetVisibility(allowAddEquip)
                .ApplyTo(barSave);
            BarSetting.SetVisibility(allowNewEquipList)
                .ApplyTo(barSaveAs);
            BarSetting.SetVisibility(allowEditEquip)
                .ApplyTo(barOpenEquip);
            BarSetting.SetVisibility(allowDeleteEquip)
                .ApplyTo(barNewEquipList);
            BarSetting.SetVisibility(allowDeleteEquipXList)
                .ApplyTo(barRemove);
            // The null check covers an empty selection, where no report type set was built.
            BarSetting.SetVisibility(needViewReportTypes != null && needViewReportTypes.Any())
                .ApplyTo(barViewReport);
            // BarItemsViewReport pairs a report type with its bar item; each item shows only if
            // its type is in the set, so an empty or null set hides them all.
            foreach (var barSetting in BarItemsViewReport) {
                BarSetting.SetVisibility(needViewReportTypes != null && needViewReportTypes.Contains(barSetting.Key))
                    .ApplyTo(barSetting.Value);
            }
            BarSetting.SetVisibility(needMakeReportTypes != null && needMakeReportTypes.Any())
                .ApplyTo(barMakeReports);
            foreach (var barSetting in BarItemsMakeReports) {
                BarSetting.SetVisibility(needMakeReportTypes != null && needMakeReportTypes.Contains(barSetting.Key))
                    .ApplyTo(barSetting.Value);
            }
            BarSetting.SetVisibility(needReportFiles)
                .ApplyTo(barReportFiles);
            BarSetting.SetVisibility(needShowPollData)
                .ApplyTo(barShowPollData);
            BarSetting.SetVisibility(needEditEquipCustomizing)
                .ApplyTo(barAnalysisEquipCustomizing);
            BarSetting.SetVisibility(needAnalysisEquipCustomizing)
                .ApplyTo(barAnalysisEquipCustomizings);
            // This reads the Visibility just applied to the customizing items above, so it has to
            // stay after those two calls or the menu would reflect stale child state.
            BarSetting.SetVisibility(barAnalysisMenu.ItemLinks.Any(c => c.Item.Visibility == BarItemVisibility.Always))
                .ApplyTo(barAnalysisMenu);
            BarSetting.SetVisibility(needSet)
                .ApplyTo(barSet);
            BarSetting.SetVisibility(needNewSetGroup)
                .ApplyTo(barNewSetGroup);
            BarSetting.SetVisibility(needSetArchives)
                .ApplyTo(barSetArchive);
            BarSetting.SetVisibility(needSymbolScheme)
                .ApplyTo(barSymbolScheme);
            BarSetting.SetVisibility(needNewSymbolSchemeGroup)
                .ApplyTo(barNewSymbolSchemeGroup);
            BarSetting.SetVisibility(needSystemMessageStatus)
                .ApplyTo(barSystemMessageStatus);
            BarSetting.SetVisibility(needSystemMessageUser)
                .ApplyTo(barSystemMessageUser);
            BarSetting.SetVisibility(needSystemMessage)
                .ApplyTo(barSystemMessage);
            // The service menu shows when at least one of its six items shows.
            BarSetting.SetVisibility(needServiceSetAssvControl || needServiceChangeAssvSettings || needServiceDeletePresentData || needServiceDeletePollData || needServiceSetAutoRequest || needServiceChangeAddressAssv)
                .ApplyTo(barServiceMenu);
            BarSetting.SetVisibility(needServiceSetAssvControl)
                .ApplyTo(barServiceSetAssvControl);
            BarSetting.SetVisibility(needServiceChangeAssvSettings)
                .ApplyTo(barServiceChangeAssvSettings);
            BarSetting.SetVisibility(needServiceChangeAddressAssv)
                .ApplyTo(barChangeAdressAssv);
            BarSetting.SetVisibility(needServiceDeletePresentData)
                .ApplyTo(barServiceDeletePresentData);
            BarSetting.SetVisibility(needServiceDeletePollData)
                .ApplyTo(barServiceDeletePollData);
            BarSetting.SetVisibility(needServiceSetAutoRequest)
                .ApplyTo(barServiceSetAutoRequest);

            // While a task runs, only Stop is enabled among these; barCleanData is enabled here
            // but its visibility is not set by this method.
            if (needPollData) {
                barReadAll.Enabled = !IsRunning;
                barReadSelected.Enabled = !IsRunning;
                barStop.Enabled = IsRunning;
                barSettings.Enabled = !IsRunning;
                barCleanData.Enabled = !IsRunning;
                BarSetting.SetVisibility(true).ApplyTo(barReadAll).ApplyTo(barReadSelected).ApplyTo(barStop).ApplyTo(barSettings);
            } else {
                BarSetting.SetVisibility(false).ApplyTo(barReadAll).ApplyTo(barReadSelected).ApplyTo(barStop).ApplyTo(barSettings);
            }
            // These enabled states are set whether or not the items are visible, so a running task
            // blocks them in every case.
            barServiceSetAssvControl.Enabled = !IsRunning;
            barServiceSetAutoRequest.Enabled = !IsRunning;
            barChangeAdressAssv.Enabled = !IsRunning;

            // Group operations depend only on client feature switches, not on the selection or the
            // user's rights.
            bool groupOpEquip = VspFeatures.Client.GroupOperations.Equip.Enabled;
            bool groupOpGroupConnection = VspFeatures.Client.GroupOperations.GroupConnection.Enabled;

            // The submenu shows if either the equipment or the group connection operations are on.
            barGroupOperationsSubItem.SetVisibility(groupOpEquip || groupOpGroupConnection);

            barSetColdWaterItem.SetVisibility(groupOpEquip);
            barCustomPropertiesItem.SetVisibility(groupOpEquip);

            barReportCollectionItem.SetVisibility(groupOpEquip);
            barReportTimeItem.SetVisibility(groupOpEquip);
            barReportParametersItem.SetVisibility(groupOpEquip);
            barPollDataModeSwitcherItem.SetVisibility(groupOpEquip);
            barPollDataParametersItem.SetVisibility(groupOpEquip);

            // Called only when the equipment group items are visible.
            if (groupOpEquip) {
                UIHelpers.SetBeginGroupForLinks(
                    barReportCollectionItem,
                    barReportTimeItem,
                    barReportParametersItem
                );
                UIHelpers.SetBeginGroupForLinks(
                    barPollDataModeSwitcherItem,
                    barPollDataParametersItem
                );
            }

            // Every group connection item follows the one group connection feature switch.
            barGroupConnectionGroupOpSubItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectTimeoutItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectionDisconnectFlagItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectionCallModeModemItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectionCallModeNoCallItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectionCallModeSMSItem.SetVisibility(groupOpGroupConnection);
            barGroupConnectionCallModeVoIPItem.SetVisibility(groupOpGroupConnection);

            // Skipped in the designer, so these BeginGroup rewrites happen only at run time.
            if (!DesignMode) {
                foreach (var barLinks in BarItemLinkGroups) {
                    // Key links without an item are left out, since their visibility can't be
                    // read.
                    if (barLinks.Key.Item == null) continue;

                    // first is true when the key link starts a group but its item is hidden,
                    // meaning its separator must move to the first visible follower; otherwise it
                    // is false.
                    bool? first = barLinks.Key.BeginGroup && barLinks.Key.Item.Visibility == BarItemVisibility.Never;

                    for (int i = 0; i < barLinks.Value.Count; i++) {
                        // Only the first visible link takes first.Value, then first becomes null
                        // and every other link, hidden or visible, gets BeginGroup false; for
                        // example key hidden with BeginGroup, followers A hidden, B and C visible
                        // gives A false, B true, C false.
                        if (barLinks.Value[i].Item.Visibility != BarItemVisibility.Never && first != null) {
                            barLinks.Value[i].BeginGroup = first.Value;
                            first = null;
                        } else {
                            barLinks.Value[i].BeginGroup = false;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// The progress item shows only while a task runs and at least one entry exists in
        /// percents; otherwise it is reset and hidden.
        /// </summary>
        private void UpdateProgressBar() {
            if (IsRunning && percents.Count > 0) {
                // Shows the mean of all entries, so two entries of 40 and 60 give 50; the Count
                // check keeps this from dividing by zero.
                barStatusProgress.EditValue = percents.Values.Sum() / percents.Count;
                barStatusProgress.Caption = $@"Выполняется {barStatusProgress.EditValue}%";
                barStatusProgress.Visibility = BarItemVisibility.Always;
            } else {
                // Value, visibility and caption are all reset so a later run starts from zero.
                barStatusProgress.EditValue = 0;
                barStatusProgress.Visibility = BarItemVisibility.Never;
                barStatusProgress.Caption = string.Empty;
            }
        }

        /// <summary>
        /// While running, the caption names the task in progress; afterwards it reports the outcome
        /// of lastTask using hasAnyError and userCancelTask.
        /// </summary>
        private void UpdateStatusLabel() {
            if (IsRunning) {
                switch (lastTask) {
                    case EquipListTaskEnum.PollData:
                        barStatusLabel.Caption = @"Сбор данных...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        barStatusLabel.Caption = @"Включение контроля и расписания...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        barStatusLabel.Caption = @"Выключение контроля и расписания...";
                        break;
                    case EquipListTaskEnum.DeletePollData:
                        barStatusLabel.Caption = @"Удаление собранных данных...";
                        break;
                    case EquipListTaskEnum.ChangeAdressAssv:
                        barStatusLabel.Caption = @"Отправка СМС для смены адреса АССВ-030...";
                        break;
                    // Any other task while running, including None and the two auto-request tasks,
                    // throws here.
                    default:
                        throw new Exception(@"Выполняется неизвестная задача");
                }
            } else {
                switch (lastTask) {
                    case EquipListTaskEnum.None:
                        barStatusLabel.Caption = @"Готово";
                        break;
                    case EquipListTaskEnum.PollData:
                        // The user-stop text shows only when hasAnyError is also set; with no
                        // error the success text shows even if userCancelTask is true.
                        if (hasAnyError) {
                            if (userCancelTask) {
                                barStatusLabel.Caption = @"Сбор данных остановлен пользователем";
                            } else {
                                barStatusLabel.Caption = @"Сбор данных завершен";
                            }
                        } else {
                            barStatusLabel.Caption = @"Сбор данных выполнен успешно";
                        }
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        if (hasAnyError) {
                            if (userCancelTask) {
                                barStatusLabel.Caption = @"Включение контроля и расписания остановлено пользователем";
                            } else {
                                barStatusLabel.Caption = @"Включение контроля и расписания завершено";
                            }
                        } else {
                            barStatusLabel.Caption = @"Включение контроля и расписания выполнено успешно";
                        }
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        if (hasAnyError) {
                            if (userCancelTask) {
                                barStatusLabel.Caption = @"Выключение контроля и расписания остановлено пользователем";
                            } else {
                                barStatusLabel.Caption = @"Выключение контроля и расписания завершено";
                            }
                        } else {
                            barStatusLabel.Caption = @"Выключение контроля и расписания выполнено успешно";
                        }
                        break;
                    // Both auto-request tasks always report success; their error and cancel flags
                    // are not read.
                    case EquipListTaskEnum.SetAutoRequestOn:
                        barStatusLabel.Caption = @"Включение автовызова выполнено успешно";
                        break;
                    case EquipListTaskEnum.SetAutoRequestOff:
                        barStatusLabel.Caption = @"Отключение автовызова выполнено успешно";
                        break;
                    case EquipListTaskEnum.DeletePollData:
                        if (hasAnyError) {
                            if (userCancelTask) {
                                barStatusLabel.Caption = @"Удаление собранных данных остановлено пользователем";
                            } else {
                                barStatusLabel.Caption = @"Удаление собранных данных завершено";
                            }
                        } else {
                            barStatusLabel.Caption = @"Удаление собранных данных выполнено успешно";
                        }
                        break;
                    case EquipListTaskEnum.ChangeAdressAssv:
                        if (hasAnyError) {
                            if (userCancelTask) {
                                barStatusLabel.Caption = @"Отправка СМС для смены адреса АССВ-030 остановлена пользователем";
                            } else {
                                barStatusLabel.Caption = @"Отправка СМС для смены адреса АССВ-030 завершена";
                            }
                        } else {
                            barStatusLabel.Caption = @"Отправка СМС для смены адреса АССВ-030 выполнена успешно";
                        }
                        break;
                    // For unlisted finished tasks the caption keeps whatever it last showed.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Offers Move only for a VspSelectedData payload from a different control that holds at
        /// least one device id; everything else gets None.
        /// </summary>
        void gridControl_DragOver(object sender, System.Windows.Forms.DragEventArgs e) {
            var dragData = VspDragObject.GetData(e.Data);
            // Comparing SourceControl with this refuses drags that start in this same list.
            if (dragData != null && dragData.SourceControl != this) {
                if (dragData.DragObject is VspSelectedData data) {
                    if (data.TotalEquipIds.Count > 0) {
                        e.Effect = System.Windows.Forms.DragDropEffects.Move;
                        return;
                    }
                }
            }
            e.Effect = System.Windows.Forms.DragDropEffects.None;
        }

        /// <summary>
        /// Adds dropped devices that are not already rows, reusing their list items where they
        /// exist, then marks the list changed and refreshes counts and toolbar.
        /// </summary>
        void gridControl_DragDrop(object sender, System.Windows.Forms.DragEventArgs e) {
            var dragData = VspDragObject.GetData(e.Data);
            if (dragData != null && dragData.SourceControl != this) {
                if (dragData.DragObject is VspSelectedData data) {

                    // Rows.Find looks up the table's primary key by device id, so devices already
                    // shown are dropped from the list and get no second row.
                    List<DbEquip> equips = data.TotalEquips(Session)
                        .Where(it => table.Rows.Find(it.Id) == null)
                        .ToList()
                    ;

                    int[] equipsIds = equips
                        .Select(it => it.Id)
                        .ToArray()
                    ;

                    // Custom properties and statistics for the new ids are loaded before any row
                    // is filled, so FillDataRow runs after these updates.
                    UpdateCustomPropertiesData(equipsIds);

                    StatisticBag.UpdateEquipStatistics(Session, equipsIds);
                    StatisticBag.UpdateEquipTimeSpans(Session, equipsIds);
                    StatisticBag.UpdateLastEquipPollDataSources(Session, equipsIds);

                    // BeginUpdate and EndUpdate bracket all row additions into one batch.
                    BeginUpdate();

                    DataRow row = null;
                    foreach (var equip in equips) {
                        // An item already in wrapEquipList is revived by clearing IsRemoved
                        // instead of adding a duplicate; only unknown devices get a new
                        // WrapEquipListItem.
                        var wrapEquipListItem = wrapEquipList.WrapEquipListItems.FirstOrDefault(it => it.EquipId == equip.Id);
                        if (wrapEquipListItem == null) {
                            wrapEquipListItem = new WrapEquipListItem(wrapEquipList, equip);
                            wrapEquipList.WrapEquipListItems.Add(wrapEquipListItem);
                        } else {
                            wrapEquipListItem.IsRemoved = false;
                        }
                        row = table.NewRow();
                        FillDataRow(row, wrapEquipListItem);
                        table.Rows.Add(row);
                    }

                    EndUpdate();

                    // Marks the list as having unsaved changes.
                    isChanged = true;

                    // Counts and toolbar are refreshed after the rows are in place, since the new
                    // rows can change what is selected and counted.
                    UpdateStatusCounts();
                    UpdateEnabledBarItems();
                }
            }
        }

    }

}
