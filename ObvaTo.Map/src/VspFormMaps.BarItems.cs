/*
 * Decides which toolbar and popup items of the map form are shown for the current map, selection,
 * map mode and user rights, and handles clicks on those items and progress events from the
 * poll-data helper. UpdateEnabledBarItems first collects visibility flags, then applies them to
 * the bar items. It then moves group separators off hidden headers, using the header-to-links
 * table that RegBarGroupItemLink fills. The dsHelper handlers switch to the UI thread, write
 * per-equipment progress into the shared percents dictionary and the hasAnyError flag, then
 * refresh the progress bar. The stop and settings items change dsHelper and pollDataRequestTask,
 * which those handlers and the refresh read back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraMap;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraTreeList;
using DevExpress.XtraBars;
using DevExpress.Data.Filtering;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Map
{
    public partial class VspFormMaps : VspForm, ISubscriberToCollection
    {
        /// <summary>
        /// Recomputes visibility of every bar item from scratch, so it can be called after any
        /// change of selection, mode or poll state. Flags start false and the selection sections
        /// only turn them on. The mode section then turns some off again, and only after that are
        /// the flags written to the items.
        /// </summary>
        private void UpdateEnabledBarItems()
        {
            // Everything below reads mapControl1.Map, so with no map loaded every item is hidden
            // and the method stops here.
            if (mapControl1.Map == null)
            {
                disableAllBarVisibility();
                return;
            }

            bool visibleAddress = false;
            bool visibleAddressAdd = false;
            bool visibleMeasureSchemeOpen = false;
            bool visibleMeasureSchemeRemove = false;
            // Null means no report menu at all; only View mode fills these sets, so in any other
            // mode both report menus stay hidden.
            HashSet<ReportTypeEnum> visibleViewReportTypes = null;
            HashSet<ReportTypeEnum> visibleMakeReportTypes = null;
            bool visibleViewReportFiles = false;
            bool visibleViewPollData = false;
            bool visibleRequestPollData = false;
            bool visibleMessageStatus = false;
            bool visibleMessageUser = false;
            bool visibleSymbolScheme = false;
            bool visibleAnalysis = false;
            bool visibleAnalysisTemperatureGraph = false;
            bool visibleAnalysisRegimeConsumption = false;
            bool visibleAnalysisQualityHws = false;
            bool visibleAnalysisSettings = false;
            bool visibleReadSelected = false;
            bool visibleFilter = false;

            // The map-size and node-size items depend only on this right, not on the selection or
            // the mode.
            bool visibleMapSize = false;
            if (VspClient.Default.UserRights.Allow(UserRightEnum.CanSetMapSizeAdnNodeSize) == true)
            {
                visibleMapSize = true;
            }

            // Only SelectedItem is ever added, so each set holds zero or one element and the Count
            // checks below are effectively tests of the selected item's type.
            var allowedMeasureSchemes = new HashSet<DbMeasureScheme>();
            var allowedNodes = new HashSet<DbNode>();
            if (SelectedItem is DbMeasureScheme) allowedMeasureSchemes.Add((DbMeasureScheme)SelectedItem);
            if (SelectedItem is DbNode) allowedNodes.Add((DbNode)SelectedItem);

            // Report, analysis and address-message options come from the selection wrapper and are
            // only computed in View mode.
            if (mapMode == MapMode.View)
            {
                var selected = new VspSelectedData(SelectedItem);
                visibleViewReportTypes = selected.GetReportTypesForViewReport();
                visibleMakeReportTypes = selected.GetReportTypesForMakeReports();
                visibleViewReportFiles = selected.GetAllowReportFiles();
                // General analysis needs a selected measurement scheme that SchemeHelper allows;
                // the three specific analyses below are driven by the wrapper's flags instead.
                if (SelectedItem is DbMeasureScheme && SchemeHelper.AllowAnalysis((DbMeasureScheme)SelectedItem) == true)
                {
                    visibleAnalysis = true;
                }
                if (selected.HasAnyMeasureSchemeWithAllowTemperatureGraph == true)
                {
                    visibleAnalysisTemperatureGraph = true;
                }
                if (selected.HasAnyMeasureSchemeForAnalysisRegimeComsumption == true)
                {
                    visibleAnalysisRegimeConsumption = true;
                }
                if (selected.HasAnyMeasureSchemeForAnalysisQualityHws == true)
                {
                    visibleAnalysisQualityHws = true;
                }
                if ((selected.HasAnyMeasureScheme == true) && (VspClient.Default.UserRights.Allow(UserRightEnum.CanSetAnalysis) == true))
                {
                    visibleAnalysisSettings = true;
                }
                // A selected address gets the message and address items here only in View mode,
                // unlike schemes and nodes, which get them in the sections below for any mode.
                if (SelectedItem is DbAddress)
                {
                    visibleMessageUser = true;
                    visibleMessageStatus = true;
                    visibleMessageUser = true;
                    visibleAddress = true;
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.CanEditAddress) == true)
                    {
                        visibleAddressAdd = true;
                    }
                }
            }

            // Selected measurement scheme: address, message and symbol-scheme items are offered,
            // and removal needs the map-size right.
            if (allowedMeasureSchemes.Count > 0)
            {
                if (VspClient.Default.UserRights.Allow(UserRightEnum.CanSetMapSizeAdnNodeSize) == true)
                {
                    visibleMeasureSchemeRemove = true;
                }
                visibleAddress = true;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.CanEditAddress) == true)
                {
                    visibleAddressAdd = true;
                }
                visibleMessageUser = true;
                visibleMessageStatus = true;
                visibleSymbolScheme = true;
                // Stops at the first scheme whose equipment type resolves. Poll data can be
                // requested only if that type has poll data and the user has the request right. A
                // scheme without equipment, or with an unknown type code, leaves the request items
                // hidden.
                foreach (var scheme in allowedMeasureSchemes)
                {
                    if (scheme.NodeEquipId != null)
                    {
                        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)scheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (equipType != null)
                        {
                            if ((equipType.IsHaveAnyPollData == true) && (VspClient.Default.UserRights.Allow(UserRightEnum.CanRequestPollData) == true))
                            {
                                visibleRequestPollData = true;
                            }
                            break;
                        }
                    }
                }
                if (allowedMeasureSchemes.Count > 0)
                {
                    visibleReadSelected = true;
                }
                // Viewing poll data, the temperature graph and the open item need exactly one
                // scheme, because each of them acts on a single scheme.
                if (allowedMeasureSchemes.Count == 1)
                {
                    var scheme = allowedMeasureSchemes.First();
                    if (scheme.NodeEquipId != null)
                    {
                        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)scheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        if (equipType != null)
                        {
                            if ((equipType.IsHaveAnyPollData == true) && (VspClient.Default.UserRights.Allow(UserRightEnum.CanViewPollData) == true))
                            {
                                visibleViewPollData = true;
                            }
                        }
                    }
                    if (SchemeHelper.AllowTemperatureGraph(scheme) == true)
                    {
                        visibleAnalysisTemperatureGraph = true;
                    }
                    if (VspClient.Default.UserRights.Allow(UserRightEnum.CanViewMeasureSchemeReports) == true)
                    {
                        visibleMeasureSchemeOpen = true;
                    }
                }
            }

            // A selected node shares most of the scheme's items, but the symbol-scheme item is
            // forced off for it.
            if (allowedNodes.Count > 0)
            {
                visibleMessageStatus = true;
                visibleMessageUser = true;
                visibleSymbolScheme = false;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.CanSetMapSizeAdnNodeSize) == true)
                {
                    visibleMeasureSchemeRemove = true;
                }
                visibleAddress = true;
                if (VspClient.Default.UserRights.Allow(UserRightEnum.CanEditAddress) == true)
                {
                    visibleAddressAdd = true;
                }

                // Opening needs a single node and the same report-viewing right that schemes use.
                if ((allowedNodes.Count == 1 && VspClient.Default.UserRights.Allow(UserRightEnum.CanViewMeasureSchemeReports) == true))
                {
                    visibleMeasureSchemeOpen = true;
                }
            }

            // The filter submenu is shown only on a work level whose TypeLevel is 1. The bounds
            // test keeps an index such as -1, or one past the end of WorkLevels, from being used
            // to index the list.
            if ((mapControl1.Map.IndexCurrentWorkLevel >= 0) &&
              (mapControl1.Map.IndexCurrentWorkLevel < mapControl1.Map.WorkLevels.Count()) &&
              (mapControl1.Map.WorkLevels[mapControl1.Map.IndexCurrentWorkLevel].TypeLevel == 1))
            {
                visibleFilter = true;
            }



            // Mode overrides are applied last so they win over the selection rules. View hides
            // removal. Edit hides the action items but keeps removal and map size. Any other mode
            // changes nothing.
            if (mapMode == MapMode.View)
            {
                visibleMeasureSchemeRemove = false;
            }
            else
            if (mapMode == MapMode.Edit)
            {
                visibleViewPollData = false;
                visibleReadSelected = false;
                visibleRequestPollData = false;
                visibleMessageStatus = false;
                visibleMessageUser = false;
                visibleAddress = false;
                visibleAddressAdd = false;
                visibleSymbolScheme = false;
                visibleMeasureSchemeOpen = false;
                visibleFilter = false;
                visibleAnalysisTemperatureGraph = false;
            }

            // Each flag is turned into a BarItemVisibility value through BarSetting.SetVisibility.
            barNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(visibleAddress).Visibility.Value;
            barNewEquipList.Visibility = BarSetting.SetVisibility(visibleAddressAdd).Visibility.Value;
            barOpen.Visibility = BarSetting.SetVisibility(visibleMeasureSchemeOpen).Visibility.Value;
            // The open item's caption follows the selection type. When neither count is 1, the
            // caption set on an earlier call is left as it was.
            if (allowedMeasureSchemes.Count == 1)
            {
                barOpen.Caption = "Открыть точку учета";
            }
            else
            if (allowedNodes.Count == 1)
            {
                barOpen.Caption = "Открыть объект учета";
            }
            barRemove.Visibility = BarSetting.SetVisibility(visibleMeasureSchemeRemove).Visibility.Value;

            // A parent report menu is shown when its set is non-empty, and each child is shown
            // only if its report type key is in the set. For example, a set holding one type shows
            // the parent and exactly that one child.
            barViewReport.Visibility = BarSetting.SetVisibility((visibleViewReportTypes != null) && visibleViewReportTypes.Any()).Visibility.Value;
            foreach (var pair in BarItemsViewReport)
            {
                pair.Value.Visibility = BarSetting.SetVisibility((visibleViewReportTypes != null) && visibleViewReportTypes.Contains(pair.Key)).Visibility.Value;
            }
            barMakeReports.Visibility = BarSetting.SetVisibility((visibleMakeReportTypes != null) && visibleMakeReportTypes.Any()).Visibility.Value;
            foreach (var pair in BarItemsMakeReports)
            {
                pair.Value.Visibility = BarSetting.SetVisibility((visibleMakeReportTypes != null) && visibleMakeReportTypes.Contains(pair.Key)).Visibility.Value;
            }
            barReportFiles.Visibility = BarSetting.SetVisibility(visibleViewReportFiles).Visibility.Value;

            barShowPollData.Visibility = BarSetting.SetVisibility(visibleViewPollData).Visibility.Value;
            barReadSelected.Visibility = BarSetting.SetVisibility(visibleReadSelected).Visibility.Value;
            barSystemMessageStatus.Visibility = BarSetting.SetVisibility(visibleMessageStatus).Visibility.Value;
            barSystemMessageUser.Visibility = BarSetting.SetVisibility(visibleMessageStatus).Visibility.Value;
            barSystemMessage.Visibility = BarSetting.SetVisibility(visibleMessageUser).Visibility.Value;
            barSymbolScheme.Visibility = BarSetting.SetVisibility(visibleSymbolScheme).Visibility.Value;
            MapSize.Visibility = BarSetting.SetVisibility(visibleMapSize).Visibility.Value;
            MapNodeSize.Visibility = BarSetting.SetVisibility(visibleMapSize).Visibility.Value;
            barCheckItemCluster.Visibility = BarSetting.SetVisibility(mapControl1.Map is OpenStreetMap && mapMode == MapMode.View).Visibility.Value;
            barAnalysis.Visibility = BarSetting.SetVisibility(visibleAnalysis).Visibility.Value;
            barAnalysisTemperatureGraph.Visibility = BarSetting.SetVisibility(visibleAnalysisTemperatureGraph).Visibility.Value;
            barAnalysisRegimeConsumption.Visibility = BarSetting.SetVisibility(visibleAnalysisRegimeConsumption).Visibility.Value;
            barAnalysisQualityHws.Visibility = BarSetting.SetVisibility(visibleAnalysisQualityHws).Visibility.Value;
            barAnalysisSettings.Visibility = BarSetting.SetVisibility(visibleAnalysisSettings).Visibility.Value;
            // This must run after the analysis items above are set: the menu is shown only if at
            // least one of its linked items is now visible.
            barAnalysisMenu.Visibility = BarSetting.SetVisibility(barAnalysisMenu.ItemLinks.Any(c => c.Item.Visibility == BarItemVisibility.Always)).Visibility.Value;
            barSubFilter.Visibility = BarSetting.SetVisibility(visibleFilter).Visibility.Value;

            // When poll requests are allowed, read, stop and settings are all shown, and their
            // Enabled state follows dsHelper.IsRunning so only stop can be used mid-run. This
            // replaces the read item's visibility set above.
            if (visibleRequestPollData)
            {
                barReadSelected.Enabled = !dsHelper.IsRunning;
                barStop.Enabled = dsHelper.IsRunning;
                barSettings.Enabled = !dsHelper.IsRunning;
                barReadSelected.Visibility = barStop.Visibility = barSettings.Visibility = BarSetting.SetVisibility(true).Visibility.Value;
            }
            else
            {
                barReadSelected.Visibility = barStop.Visibility = barSettings.Visibility = BarSetting.SetVisibility(false).Visibility.Value;
            }

            // Group separators are only adjusted at run time; the designer's layout is left
            // untouched.
            if (!DesignMode)
            {
                // For each registered header, its separator is moved to the first visible link of
                // its group, and only if the header itself is hidden. Example: a hidden header
                // with BeginGroup, and links [hidden A, visible B, visible C], gives A=false,
                // B=true, C=false. With a visible header, the first visible link gets false.
                bool? beginGroup = null;
                foreach (var pair in BarItemLinkGroups)
                {
                    if (pair.Key.Item != null)
                    {
                        beginGroup = pair.Key.BeginGroup && (pair.Key.Item.Visibility == BarItemVisibility.Never);
                        for (int i = 0; i < pair.Value.Count; i++)
                        {
                            if ((pair.Value[i].Item.Visibility != BarItemVisibility.Never) && beginGroup.HasValue)
                            {
                                pair.Value[i].BeginGroup = beginGroup.Value;
                                beginGroup = null;
                            }
                            else
                            {
                                pair.Value[i].BeginGroup = false;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Остановить сбор данных
        /// </summary>
        private void barStop_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The cancel flag is set even when nothing is running; Stop is only called on a
            // running helper, with TaskCancel as the reason.
            userCancelTask = true;
            if (dsHelper.IsRunning == true)
            {
                dsHelper.Stop(ErrorEnum.TaskCancel, "Задача остановлена пользователем");
            }
        }

        /// <summary>
        /// Opens the poll-data settings dialog modally with the current task. Only a one-element
        /// array result replaces the task, so a dialog that returns nothing keeps the old one. A
        /// non-task element makes the 'as' cast yield null.
        /// </summary>
        private void barSettings_ItemClick(object sender, ItemClickEventArgs e)
        {
            //  Параметры сбора данных
            object[] ret = VspFormManager.OpenForm<VspFormPollDataSettings>(this, VspFormShowTypeEnum.ShowDialog,
                VspFormReasonTypeEnum.ByUser, new object[] { pollDataRequestTask }) as object[];
            if ((ret != null) && (ret.Length == 1))
            {
                pollDataRequestTask = ret[0] as DsPollDataRequestTask;
            }
        }

        /// <summary>
        /// Shared handler for the make-report items. The item's Tag must carry a
        /// VspDataControlAction whose UserObject is MakeReportSettings; otherwise the click does
        /// nothing.
        /// </summary>
        private void MakeReports_ItemClick(object sender, ItemClickEventArgs e)
        {
            var dac = e.Item.Tag as VspDataControlAction;
            if (dac != null)
            {
                var reportSettings = dac.UserObject as MakeReportSettings;
                if (reportSettings != null)
                {
                    VspFormCommonHelper.MakeReports(new VspSelectedData(SelectedItem), reportSettings);
                }
            }
        }

        /// <summary>
        /// Poll data can only be shown for a measurement scheme; other selections are ignored.
        /// </summary>
        private void barShowPollData_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            if ((SelectedItem is DbMeasureScheme) == false)
            {
                return;
            }

            var allowedMeasureSchemes = new HashSet<DbMeasureScheme>() { (DbMeasureScheme)SelectedItem };

            if (allowedMeasureSchemes.Count == 1)
            {
                // The view opens non-modally under ParentForm for the single selected scheme.
                VspFormManager.OpenForm<VspFormPollDataView>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser, new object[] { allowedMeasureSchemes.First() });
            }
        }
        /// <summary>
        /// Opens the system-message status form for the selection. The precedence is measurement
        /// scheme, then node, then address, and the form gets an array of SystemMessageShowObject
        /// built from whichever set is filled.
        /// </summary>
        private void barSystemMessageStatus_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            var allowedMeasureSchemes = new HashSet<DbMeasureScheme>();
            var allowedNodes = new HashSet<DbNode>();
            var allowedAddresses = new HashSet<DbAddress>();

            // Because only SelectedItem is tested, at most one set gets an element, and the array
            // passed to the form has one entry.
            if (SelectedItem is DbMeasureScheme) allowedMeasureSchemes.Add((DbMeasureScheme)SelectedItem);
            if (SelectedItem is DbNode) allowedNodes.Add((DbNode)SelectedItem);
            if (SelectedItem is DbAddress) allowedAddresses.Add((DbAddress)SelectedItem);

            if (allowedMeasureSchemes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessageStatus>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser,
                    allowedMeasureSchemes.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
            else
            if (allowedNodes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessageStatus>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser, 
                    allowedNodes.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
            else
            if (allowedAddresses.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessageStatus>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser,
                    allowedAddresses.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }

        }

        /// <summary>
        /// Same selection rules and precedence as the status handler above, but opens
        /// VspFormSystemMessage instead.
        /// </summary>
        private void barSystemMessage_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            var allowedMeasureSchemes = new HashSet<DbMeasureScheme>();
            var allowedNodes = new HashSet<DbNode>();
            var allowedAddresses = new HashSet<DbAddress>();

            if (SelectedItem is DbMeasureScheme) allowedMeasureSchemes.Add((DbMeasureScheme)SelectedItem);
            if (SelectedItem is DbNode) allowedNodes.Add((DbNode)SelectedItem);
            if (SelectedItem is DbAddress) allowedAddresses.Add((DbAddress)SelectedItem);

            if (allowedMeasureSchemes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessage>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser,
                    allowedMeasureSchemes.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
            else
            if (allowedNodes.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessage>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser,
                    allowedNodes.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }
            else
            if (allowedAddresses.Count > 0)
            {
                VspFormManager.OpenForm<VspFormSystemMessage>(ParentForm, VspFormShowTypeEnum.Show, VspFormReasonTypeEnum.ByUser,
                    allowedAddresses.Select(it => SystemMessageShowObject.FormDb(it)).ToArray());
            }

        }

        /// <summary>
        /// Only a measurement scheme or a node can be opened; the rest of the work is done by
        /// OpenSettingMeasureScheme.
        /// </summary>
        private void barOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (SelectedItem == null)
            {
                return;
            }

            if ((SelectedItem is DbMeasureScheme) == false && (SelectedItem is DbNode) == false)
            {
                return;
            }

            OpenSettingMeasureScheme();
        }

        /// <summary>
        /// Регистрация связок кнопки на панели инструментов с кнопками на pm
        /// </summary>
        protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
        {
            // The list for a header is created the first time that header is registered. Links
            // keep their registration order, and UpdateEnabledBarItems uses that order to choose
            // which visible link gets the separator. Registering the same link twice adds it
            // twice.
            List<BarItemLink> groupItems;
            if (BarItemLinkGroups.TryGetValue(groupHeader, out groupItems) == false)
            {
                groupItems = new List<BarItemLink>();
                BarItemLinkGroups.Add(groupHeader, groupItems);
            }
            groupItems.Add(item);
        }

        /// <summary>
        /// Принято сообщение
        /// </summary>
        private void dsHelper_Response(object sender, ObvaTo.Services.DsHelperResponseEventArgs args)
        {
            // Helper events may arrive off the UI thread. The call is re-posted asynchronously
            // with BeginInvoke and returns, so percents and the controls are only touched on the
            // UI thread.
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new DsHelperResponseEventHandler(dsHelper_Response), new object[] { sender, args });
                return;
            }

            // Only poll-data responses are handled; the response is cast directly once its ident
            // string matches.
            if (args.Response.Ident.Id == "Response:Ds\\PollData")
            {
                var response = (DsPollDataResponseContent)args.Response;
                foreach (var equip in response.Equips)
                {
                    // Ok counts as finished (100). An error value greater than Ok also counts as
                    // finished and sets hasAnyError. Anything else uses the reported percent
                    // clamped to 0..100, so 130 gives 100, -5 gives 0, 42 stays 42, and a missing
                    // percent gives 0.
                    int percent = 0;
                    if (equip.Error == ErrorEnum.Ok)
                    {
                        percent = 100;
                    }
                    else
                    if (equip.Error > ErrorEnum.Ok)
                    {
                        hasAnyError = true;
                        percent = 100;
                    }
                    else
                    if (equip.Percent != null)
                    {
                        if (equip.Percent.Value < 0)
                        {
                            percent = 0;
                        }
                        else
                        if (equip.Percent.Value > 100)
                        {
                            percent = 100;
                        }
                        else
                        {
                            percent = equip.Percent.Value;
                        }
                    }
                    // The indexer overwrites the previous value, so the latest response for a
                    // piece of equipment replaces the earlier one.
                    percents[equip.Id] = percent;
                }
                //  Индикатор выполнения
                UpdateProgressBar();
            }
        }
        /// <summary>
        /// Same UI-thread marshalling as the response handler.
        /// </summary>
        private void dsHelper_Started(object sender, DsHelperStartedEventArgs args)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new DsHelperStartedEventHandler(dsHelper_Started), new object[] { sender, args });
                return;
            }

            // Every piece of equipment in the task starts at 0 percent, so the progress covers
            // equipment that has not reported yet.
            var equipIds = (from c in args.Task.Equips select c.Id).ToList();
            foreach (int equipId in equipIds)
            {
                percents[equipId] = 0;
            }

            StatusLabel.Caption = "Сбор данных...";
        }
        private void dsHelper_Stopped(object sender, DsHelperStoppedEventArgs args)
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke(new DsHelperStoppedEventHandler(dsHelper_Stopped), new object[] { sender, args });
                return;
            }

            // A failed task marks the error flag. It uses the helper's message when it is not
            // blank, and otherwise the text for the result code.
            if (args.Task.Result > ErrorEnum.Ok)
            {
                hasAnyError = true;
                string messageError = StringHelper.IsNullOrWhiteSpace(args.Message) == false ? args.Message : ServiceHelper.GetErrorText(args.Task.Result);
                // Сообщение - task.Result
                var equipIds = new List<int>();
                // Any equipment in the failed task is forced to 100 so the progress bar can
                // complete. Equipment not already at 100 is also collected into equipIds.
                foreach (int equipId in (from c in args.Task.Equips select c.Id))
                {
                    int percent;
                    if (percents.TryGetValue(equipId, out percent) == false || percent != 100)
                    {
                        equipIds.Add(equipId);
                    }
                    percents[equipId] = 100;
                }
            }

            //  Индикатор выполнения
            UpdateEnabledBarItems();
            // Bar items are refreshed first so that read, stop and settings pick up the new
            // IsRunning state, and then the progress bar is redrawn.
            UpdateProgressBar();

            // The status label is updated only once the helper reports it is no longer running.
            if (dsHelper.IsRunning == false)
            {
                UpdateStatusLabel();
            }
        }
    }
}
