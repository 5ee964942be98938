/*
 * Refreshes the measure-scheme list form's toolbar and status bar, and handles drag and drop onto
 * its grid. UpdateEnabledBarItems turns the current selection, user rights, feature switches and
 * registry flags into booleans. It then writes them to bar item visibility, derives parent menus
 * from their children and moves group separators. UpdateProgressBar and UpdateStatusLabel render
 * the shared isRunning, percents, lastTask, hasAnyError and userCancelTask state. A drop adds grid
 * rows only for schemes not yet in the table, then reruns the counts and UpdateEnabledBarItems so
 * the toolbar matches the new rows.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.XtraWizard;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.Guardant;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.XtraBars;
using DevExpress.XtraSpreadsheet;
using ObvaTo.External;
namespace ObvaTo.Forms
{
    public partial class VspFormMeasureSchemeList : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Recomputes every toolbar item's visibility in two phases: first it decides each flag
        /// from the selection and rights, then it assigns the flags to items, so a condition can
        /// override an earlier flag before anything is shown.
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            // Every flag starts false, so any item whose condition is never reached ends up hidden
            // rather than keeping its previous state.
            Boolean allowAdd = false;
            Boolean allowSaveAs = false;
            Boolean allowEditLoad = false;
            Boolean allowEditMove = false;
            Boolean allowEditGroupProperties = false;
            Boolean allowOpenEquipProperties = false;
            Boolean allowReadPoll = false;
            HashSet<ReportTypeEnum>? availableReportsForViewReport = null;
            HashSet<ReportTypeEnum>? availableReportsForMakeReports = null;
            Boolean allowAnalysis = false;
            Boolean allowTemperatureGraph = false;
            Boolean allowRegimeConsumption = false;
            Boolean allowQualityHws = false;
            Boolean allowAnalysisTemperatureGraph = false;
            Boolean allowAnalysisRegimeComsumption = false;
            Boolean allowAnalysisQualityHws = false;
            Boolean allowAnalysisSettings = false;
            Boolean allowReportFiles = false;
            Boolean allowServiceDeletePresetData = false;
            Boolean allowBarSystemMessageStatus = false;
            Boolean allowBarSystemMessageUser = false;
            Boolean allowBarSystemMessage = false;
            Boolean allowBarItbTest = false;
            Boolean allowPointToMap = false;
            Boolean allowShowPollData = false;
            Boolean allowMeasureSchemeCounterReport = false;

            // The selection is wrapped once so the multi-scheme checks and the report type sets
            // below all come from the same snapshot.
            var selectedMeasureSchemes = GetSelectedMeasureSchemes();
            var selectedData = new VspSelectedData(selectedMeasureSchemes);

            // Multi-scheme analysis items need the AnalysisSpecific right plus at least one
            // matching selected scheme; a single-scheme selection may switch some of them off
            // again further down.
            if (VspClient.Default.UserRights.Allow(UserRightEnum.AnalysisSpecific))
            {
                if (selectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph)
                {
                    allowAnalysisTemperatureGraph = true;
                }
                if (selectedData.HasAnyMeasureSchemeForAnalysisRegimeComsumption)
                {
                    allowAnalysisRegimeComsumption = true;
                }
                if (selectedData.HasAnyMeasureSchemeForAnalysisQualityHws)
                {
                    allowAnalysisQualityHws = true;
                }
                // Analysis settings need both AnalysisSpecific and DataWork in addition to a
                // non-empty selection.
                if (selectedData.HasAnyMeasureScheme && VspClient.Default.UserRights.Allow(UserRightEnum.DataWork))
                {
                    allowAnalysisSettings = true;
                }
            }

            // These report sets and the report-files flag are taken from the selection regardless
            // of its size; a null set is treated below the same as an empty one.
            availableReportsForViewReport = selectedData.GetReportTypesForViewReport();
            availableReportsForMakeReports = selectedData.GetReportTypesForMakeReports();
            allowReportFiles = selectedData.GetAllowReportFiles();

            // With an empty selection every flag inside this block stays false, including the ones
            // driven only by registry flags.
            if (selectedMeasureSchemes.Count > 0)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.PointMove))
                {
                    allowMeasureSchemeCounterReport = true;
                }
                allowEditMove = true;
                allowEditLoad = true;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.PointEdit))
                {
                    allowEditGroupProperties = true;
                }
                allowBarSystemMessageStatus = true;
                allowBarSystemMessageUser = true;
                allowBarSystemMessage = true;
                // The first scheme with a known equipment type that has poll data grants reading;
                // typed schemes without poll data are skipped so later schemes are still
                // consulted.
                foreach (DbMeasureScheme measureScheme in selectedMeasureSchemes)
                {
                    // A scheme with no node equipment cannot grant poll reading and is passed
                    // over.
                    if (measureScheme.NodeEquipId != null)
                    {
                        // The equipment type code is cast to the enum and looked up; a null result
                        // (unknown type) also leaves reading off for that scheme.
                        EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (equipTypeInfo != null)
                        {
                            if (!equipTypeInfo.IsHaveAnyPollData || !VspClient.Default.UserRights.Allow(UserRightEnum.PollData))
                            {
                                // A typed scheme without poll data, or a user without the poll
                                // right, is skipped with reading left off.
                                continue;
                            }
                            allowReadPoll = true;
                            break;
                        }
                    }
                }
                // Items that act on exactly one scheme are decided only when the selection holds a
                // single scheme.
                if (selectedMeasureSchemes.Count == 1)
                {
                    DbMeasureScheme measureScheme = selectedMeasureSchemes.First();
                    if (measureScheme.NodeEquipId != null)
                    {
                        EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (equipTypeInfo != null)
                        {
                            // Showing poll data needs both an equipment type with poll data and
                            // the PointMove right; either missing hides it.
                            allowShowPollData = equipTypeInfo.IsHaveAnyPollData && VspClient.Default.UserRights.Allow(UserRightEnum.PointMove);
                            // Deleting preset data needs the DataWork right and an equipment type
                            // that has archives.
                            if (VspClient.Default.UserRights.Allow(UserRightEnum.DataWork) && equipTypeInfo.IsHaveArchives)
                            {
                                allowServiceDeletePresetData = true;
                            }
                        }
                    }
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.AnalysisSpecific))
                    {
                        if (SchemeHelper.AllowAnalysis(measureScheme))
                        {
                            allowAnalysis = true;
                        }
                        // When the single scheme supports a temperature graph, the per-scheme item
                        // is shown and the multi-scheme variant set above is hidden, so only one
                        // of the pair appears; the regime and quality pairs below follow the same
                        // rule.
                        if (SchemeHelper.AllowTemperatureGraph(measureScheme))
                        {
                            allowTemperatureGraph = true;
                            allowAnalysisTemperatureGraph = false;
                        }
                        if (SchemeHelper.AllowRegimeConsumption(measureScheme))
                        {
                            allowRegimeConsumption = true;
                            allowAnalysisRegimeComsumption = false;
                        }
                        if (SchemeHelper.AllowQualityHws(measureScheme))
                        {
                            allowQualityHws = true;
                            allowAnalysisQualityHws = false;
                        }
                    }
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.MeasureSchemeCounters))
                    {
                        allowOpenEquipProperties = true;
                    }
                }
                if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowVspFormItbTest"))
                {
                    allowBarItbTest = true;
                }
                if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowAutoSearchAdressMeasurePoints"))
                {
                    allowPointToMap = true;
                }
            }

            // Both items depend only on the PointAdd right and not on the selection, so they can
            // appear even when nothing is selected.
            allowAdd = allowSaveAs = VspClient.Default.UserRights.Allow(UserRightEnum.PointAdd);

            barSave.Visibility = BarSetting.SetVisibility(allowAdd).Visibility.Value;
            barSaveAs.Visibility = BarSetting.SetVisibility(allowSaveAs).Visibility.Value;
            barNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(allowEditMove).Visibility.Value;
            barNewEquipList.Visibility = BarSetting.SetVisibility(allowEditGroupProperties).Visibility.Value;
            barOpenMeasureScheme.Visibility = BarSetting.SetVisibility(allowOpenEquipProperties).Visibility.Value;
            barRemove.Visibility = BarSetting.SetVisibility(allowEditLoad).Visibility.Value;

            // The view-report menu is shown only when the set is non-null and non-empty; each
            // child item is shown only if its report type is in the set, so a null set hides every
            // child.
            barViewReport.Visibility = BarSetting.SetVisibility(availableReportsForViewReport != null ? availableReportsForViewReport.Any() : false).Visibility.Value;
            foreach (var pair in BarItemsViewReport)
            {
                pair.Value.Visibility = BarSetting.SetVisibility(availableReportsForViewReport?.Contains(pair.Key) ?? false).Visibility.Value;
            }
            barMakeReports.Visibility = BarSetting.SetVisibility(availableReportsForMakeReports != null ? availableReportsForMakeReports.Any() : false).Visibility.Value;
            foreach (var pair in BarItemsMakeReports)
            {
                pair.Value.Visibility = BarSetting.SetVisibility(availableReportsForMakeReports?.Contains(pair.Key) ?? false).Visibility.Value;
            }
            barReportFiles.Visibility = BarSetting.SetVisibility(allowReportFiles).Visibility.Value;
            barShowPollData.Visibility = BarSetting.SetVisibility(allowShowPollData).Visibility.Value;
            barAnalysis.Visibility = BarSetting.SetVisibility(allowAnalysis).Visibility.Value;
            barAnalysisTemperatureGraph.Visibility = BarSetting.SetVisibility(allowTemperatureGraph).Visibility.Value;
            barAnalysisTemperatureGraphs.Visibility = BarSetting.SetVisibility(allowAnalysisTemperatureGraph).Visibility.Value;
            barAnalysisDailyTemperatureGraphs.Visibility = BarSetting.SetVisibility(allowAnalysisTemperatureGraph).Visibility.Value;
            barAnalysisRegimeConsumption.Visibility = BarSetting.SetVisibility(allowRegimeConsumption).Visibility.Value;
            barAnalysisRegimeConsumptions.Visibility = BarSetting.SetVisibility(allowAnalysisRegimeComsumption).Visibility.Value;
            barAnalysisQualityHws.Visibility = BarSetting.SetVisibility(allowQualityHws).Visibility.Value;
            barAnalysisQualitysHws.Visibility = BarSetting.SetVisibility(allowAnalysisQualityHws).Visibility.Value;
            barAnalysisSettings.Visibility = BarSetting.SetVisibility(allowAnalysisSettings).Visibility.Value;
            // The analysis menu's visibility is read from the items linked into it, so this line
            // has to come after their assignments above or it would reflect the previous refresh.
            barAnalysisMenu.Visibility = BarSetting.SetVisibility(barAnalysisMenu.ItemLinks.Any(c => c.Item.Visibility == BarItemVisibility.Always)).Visibility.Value;
            barSystemMessageStatus.Visibility = BarSetting.SetVisibility(allowBarSystemMessageStatus).Visibility.Value;
            barSystemMessageUser.Visibility = BarSetting.SetVisibility(allowBarSystemMessageUser).Visibility.Value;
            barSystemMessage.Visibility = BarSetting.SetVisibility(allowBarSystemMessage).Visibility.Value;
            barMeasureSchemeCountersItem.Visibility = BarSetting.SetVisibility(allowMeasureSchemeCounterReport).Visibility.Value;
            barServiceDeletePresentData.Visibility = BarSetting.SetVisibility(allowServiceDeletePresetData).Visibility.Value;
            // The service menu likewise follows its linked items and must stay after any
            // assignment to an item linked into it.
            barService.Visibility = BarSetting.SetVisibility(barService.ItemLinks.Any(c => c.Item.Visibility == BarItemVisibility.Always)).Visibility.Value;

            barItbTest.Visibility = BarSetting.SetVisibility(allowBarItbTest).Visibility.Value;
            barPointToMap.Visibility = BarSetting.SetVisibility(allowPointToMap).Visibility.Value;

            // The four poll buttons are shown or hidden together. While dsHelper is running only
            // Stop is enabled; when idle, Stop is disabled and the rest are enabled.
            if (allowReadPoll)
            {
                barReadAll.Enabled = !dsHelper.IsRunning;
                barReadSelected.Enabled = !dsHelper.IsRunning;
                barStop.Enabled = dsHelper.IsRunning;
                barSettings.Enabled = !dsHelper.IsRunning;
                // barCleanData gets an enabled state here but its visibility is not set by this
                // method.
                barCleanData.Enabled = !dsHelper.IsRunning;
                barReadAll.Visibility = barReadSelected.Visibility = barStop.Visibility = barSettings.Visibility = BarSetting.SetVisibility(true).Visibility.Value;
            }
            else
            {
                // When reading is not allowed only visibility changes; the Enabled values keep
                // whatever they were last set to.
                barReadAll.Visibility = barReadSelected.Visibility = barStop.Visibility = barSettings.Visibility = BarSetting.SetVisibility(false).Visibility.Value;
            }

            // Every group-operation item follows the same feature switch, independent of selection
            // and rights.
            var allowBarGroupShow = VspFeatures.Client.GroupOperations.MeasureScheme.Enabled;
            barGroupOperationsSubItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barMeasureSchemeSeasonsItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barMeasureSchemeOnOffJournalItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barMeasureSchemeCAAJournalItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barCustomPropertiesItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barReportCalcPropertiesItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barReportCollectionItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barNodeSettingsItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barContractParametersItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barTemperatureGraphItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            barReportTimeItem.Visibility = BarSetting.SetVisibility(allowBarGroupShow).Visibility.Value;
            // Separators before these links are set only when the group items are shown.
            if (allowBarGroupShow)
            {
                UIHelpers.SetBeginGroupForLinks(barReportCalcPropertiesItem, barReportCollectionItem, barReportTimeItem);
                UIHelpers.SetBeginGroupForLinks(barNodeSettingsItem);
            }

            // Separator rewriting is skipped in the designer.
            if (!DesignMode)
            {
                // Each key link owns a list of follower links. If the key link begins a group but
                // its item is hidden, the separator moves to the first visible follower and every
                // other follower loses BeginGroup. Example: hidden key with BeginGroup and
                // followers [hidden A, visible B, visible C] gives B true, A and C false. If the
                // key is visible or has no separator, every follower is set to false.
                foreach (KeyValuePair<BarItemLink, List<BarItemLink>> link in BarItemLinkGroups)
                {
                    if (link.Key.Item != null)
                    {
                        var isBeginGroup = link.Key.BeginGroup && link.Key.Item.Visibility == BarItemVisibility.Never;
                        for (var i = 0; i < link.Value.Count; i++)
                        {
                            if (link.Value[i].Item.Visibility != BarItemVisibility.Never && isBeginGroup)
                            {
                                link.Value[i].BeginGroup = isBeginGroup;
                                isBeginGroup = false;
                            }
                            else
                            {
                                link.Value[i].BeginGroup = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reflects the shared percents collection in the status progress item; it is shown only
        /// while a task runs and at least one entry exists.
        /// </summary>
        private void UpdateProgressBar()
        {
            if (this.isRunning == true)
            {
                if (percents.Count > 0)
                {
                    // The displayed value is the mean of all entries, e.g. entries 40 and 80 give
                    // 60, and the caption appends that value followed by a percent sign.
                    barStatusProgress.EditValue = percents.Values.Sum() / percents.Count;
                    barStatusProgress.Caption = String.Format("{0} {1}%", "Выполняется", barStatusProgress.EditValue);
                    barStatusProgress.Visibility = BarItemVisibility.Always;
                }
                else
                {
                    // A running task with no entries yet hides the item and resets it, the same as
                    // the idle branch.
                    barStatusProgress.EditValue = 0;
                    barStatusProgress.Visibility =  BarItemVisibility.Never;
                    barStatusProgress.Caption = String.Empty;
                }
            }
            else
            {
                barStatusProgress.EditValue = 0;
                barStatusProgress.Visibility = BarItemVisibility.Never;
                barStatusProgress.Caption = String.Empty;
            }
        }

        /// <summary>
        /// Sets the status caption from lastTask, with separate texts for a running task and a
        /// finished one.
        /// </summary>
        private void UpdateStatusLabel()
        {
            if (this.isRunning == true)
            {
                // While running, only the poll task and the two control tasks have captions; any
                // other lastTask value, including None, throws.
                switch (lastTask)
                {
                    case EquipListTaskEnum.PollData:
                        barStatusLabel.Caption = "Сбор данных...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        barStatusLabel.Caption = "Включение контроля и расписания...";
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        barStatusLabel.Caption = "Выключение контроля и расписания...";
                        break;
                    default:
                        throw new Exception("Выполняется неизвестная задача");
                }
            }
            else
            {
                // After completion, a task is reported as successful only when hasAnyError is
                // false. Otherwise userCancelTask chooses between the stopped-by-user text and the
                // plain finished text, so a cancel with no error still shows success. Values with
                // no case here leave the caption unchanged.
                switch (lastTask)
                {
                    case EquipListTaskEnum.None:
                        barStatusLabel.Caption = "Готово";
                        break;
                    case EquipListTaskEnum.PollData:
                        if (hasAnyError == false)
                        {
                            barStatusLabel.Caption = "Сбор данных выполнен успешно";
                        }
                        else
                        {
                            if (userCancelTask == true)
                            {
                                barStatusLabel.Caption = "Сбор данных остановлен пользователем";
                            }
                            else
                            {
                                barStatusLabel.Caption = "Сбор данных завершен";
                            }
                        }
                        break;
                    case EquipListTaskEnum.SetAssvControlOn:
                        if (hasAnyError == false)
                        {
                            barStatusLabel.Caption = "Включение контроля и расписания выполнено успешно";
                        }
                        else
                        {
                            if (userCancelTask == true)
                            {
                                barStatusLabel.Caption = "Включение контроля и расписания остановлено пользователем";
                            }
                            else
                            {
                                barStatusLabel.Caption = "Включение контроля и расписания завершено";
                            }
                        }
                        break;
                    case EquipListTaskEnum.SetAssvControlOff:
                        if (hasAnyError == false)
                        {
                            barStatusLabel.Caption = "Выключение контроля и расписания выполнено успешно";
                        }
                        else
                        {
                            if (userCancelTask == true)
                            {
                                barStatusLabel.Caption = "Выключение контроля и расписания остановлено пользователем";
                            }
                            else
                            {
                                barStatusLabel.Caption = "Выключение контроля и расписания завершено";
                            }
                        }
                        break;
                    // The auto-request tasks always report success; hasAnyError and userCancelTask
                    // are not consulted for them.
                    case EquipListTaskEnum.SetAutoRequestOn:
                        barStatusLabel.Caption = "Включение автовызова выполнено успешно";
                        break;
                    case EquipListTaskEnum.SetAutoRequestOff:
                        barStatusLabel.Caption = "Выключение автовызова выполнено успешно";
                        break;
                }
            }
        }

        /// <summary>
        /// Accepts a drag only when the payload is selection data with at least one measure scheme
        /// id; anything else is given no effect, so it cannot be dropped here.
        /// </summary>
        private void gridControl_DragOver(Object sender, DragEventArgs e)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.DragObject is VspSelectedData vspSelectedData && vspSelectedData.TotalMeasureSchemeIds.Count > 0)
            {
                e.Effect = DragDropEffects.Move;
            }
            else {
                e.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// Adds the dragged schemes to the grid. Unlike DragOver, it does not check the id count;
        /// an empty result simply makes no change.
        /// </summary>
        private void gridControl_DragDrop(Object sender, DragEventArgs e)
        {
            var data = VspDragObject.GetData(e.Data);
            if (data != null && data.DragObject is VspSelectedData vspSelectedData)
            {
                // Schemes whose id already has a row are filtered out, so dropping the same
                // selection twice adds nothing; Rows.Find requires the table to have a primary
                // key.
                var items = vspSelectedData.TotalMeasureSchemes(Session).Where(it => table.Rows.Find(it.Id) == null).ToList();
                if (items.Count > 0)
                {
                    // Custom properties, statistics, time spans and last poll sources are loaded
                    // for the new ids before any row is filled.
                    UpdateCustomPropertiesData(items.Select(it => it.Id));
                    UpdateStatistics(items.Select(it => it.Id));
                    // Only schemes with node equipment contribute, and each equipment id appears
                    // once; e.g. two schemes on the same equipment plus one without any give a
                    // single id.
                    var equipIds = items.Where(c => c.NodeEquipId != null).Select(c => c.NodeEquipId.EquipId.Id).Distinct().ToArray();
                    UpdateEquipTimeSpans(equipIds);
                    UpdateLastEquipPollDataSources(equipIds);
                    // Row additions are bracketed by BeginUpdate and EndUpdate, and the counts and
                    // bar items are refreshed only after EndUpdate.
                    BeginUpdate();
                    System.Data.DataRow row = null;
                    foreach (var measureScheme in items)
                    {
                        // A wrap item for this scheme may already exist in the list with IsRemoved
                        // set; it is revived instead of a second item being added for the same
                        // scheme.
                        var wrapItem = wrapMeasureSchemeList.WrapMeasureSchemeListItems.FirstOrDefault(it => it.MeasureSchemeId == measureScheme.Id);
                        if (wrapItem == null)
                        {
                            wrapItem = new WrapMeasureSchemeListItem(wrapMeasureSchemeList, measureScheme);
                            wrapMeasureSchemeList.WrapMeasureSchemeListItems.Add(wrapItem);
                        }
                        else
                        {
                            wrapItem.IsRemoved = false;
                        }
						row = table.NewRow();
						FillDataRow(row, wrapItem);
						table.Rows.Add(row);
                    }
                    EndUpdate();
                    // Marks the list as modified, then refreshes counts and toolbar items because
                    // the set of rows has changed.
                    isChanged = true;
                    UpdateStatusCounts();
                    UpdateEnabledBarItems();
                }
            }
        }
    }
}
