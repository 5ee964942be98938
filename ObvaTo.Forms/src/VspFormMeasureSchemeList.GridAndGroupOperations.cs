/*
 * Handlers for a form that lists measure schemes in a grid backed by a DataTable (table), whose
 * rows carry a WrapMeasureSchemeListItem in cObject. Menu commands check user rights, read the
 * current grid selection through GetSelectedMeasureSchemes, and then open another MDI form or run
 * an operation on it. Most group-operation commands funnel into one shared handler keyed by
 * GroupOperationEnum. A timer refreshes the poll-data and device time-difference cells. Grid
 * events colour cells, hide rows flagged invisible, feed the poll-data cell editor, and build
 * tooltips in two stages: GetActiveObjectInfo picks the cell, and BeforeShow sets the final text.
 */
namespace ObvaTo.Forms
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.Charts.Native;
    using DevExpress.Utils;
    using DevExpress.XtraBars;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Repository;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using ObvaTo.Data;
    using ObvaTo.Forms.GroupOperations.Managers;
    using ObvaTo.Forms.GroupOperations.Shared;
    using ObvaTo.Services;
    using ObvaTo.Services.Clients;
    using static ObvaTo.StringHelper;

    public partial class VspFormMeasureSchemeList :
        VspForm, ISubscriberToCollection
    {
        #region [~ ItemClick ~]

        /// <summary>
        /// Вывод на экран формы отображения качества данных ТУ для выбранной точки учета
        /// </summary>
        private void barAnalysisQualityHws_ItemClick(object sender, ItemClickEventArgs e) {
            // The rights check runs before the selection is read, so if it throws, no form is
            // opened.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureSchemeAnaliz);
            // Проверяем какие точки были выделены при вызове команды
            var schemes = GetSelectedMeasureSchemes();
            // The command needs exactly one selected scheme; with none or several selected it does
            // nothing and shows no message.
            if (schemes.Count == 1) {
                VspFormManager.OpenForm<VspFormAnalysisQualityHws>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, schemes.First());
            }
        }

        /// <summary>
        /// Вывод на экран формы анализа качества данных выбранных точек учета
        /// </summary>
        private void barAnalysisQualitysHws_ItemClick(object sender, ItemClickEventArgs e) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureSchemeAnaliz);
            // Проверяем какие точки были выделены при вызове команды
            VspSelectedData selected = new(GetSelectedMeasureSchemes());
            // The form opens only when the selection wrapper reports a scheme suitable for this
            // analysis; otherwise the click is silently ignored.
            if (selected.HasAnyMeasureSchemeForAnalysisQualityHws) {
                VspFormManager.OpenForm<VspFormAnalysisQualitysHws>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selected);
            }
        }

        /// <summary>
        /// Вывод на экран формы пересчета приведенных данных архива периодических данных ТУ.
        /// </summary>
        private void barServiceDeletePresentData_ItemClick(object sender, ItemClickEventArgs e) {
            // Unlike the analysis commands, this one uses Deny and returns quietly instead of
            // calling ThrowExceptionIfDeny.
            if (VspClient.Default.UserRights.Deny(UserRightEnum.MeasureSchemeParameters)) {
                return;
            }

            var schemes = GetSelectedMeasureSchemes();

            if (schemes.Count == 1) {
                var scheme = schemes.First();
                if (XtraMessageBox.Show(ParentForm, "Вы действительно хотите выполнить пересчет приведенных данных для выбранной точки учета?",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK) {
                    // The selection is read again after the modal confirmation and the
                    // single-scheme condition is checked again, because the grid can change while
                    // the dialog is open (for example through timer refreshes). The recalculation
                    // then runs on what is selected at that moment.
                    schemes = GetSelectedMeasureSchemes();
                    if (schemes.Count == 1) {
                        // The session is a using declaration, so it is disposed when this inner
                        // block ends, after the result message has been shown.
                        using var session = VspClient.Default.CreateSessionBag(true);
                        if (VspFormCommonHelper.DeletePresentMeasureSchemes(session, schemes)) {
                            XtraMessageBox.Show(ParentForm, "Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        } else {
                            XtraMessageBox.Show(ParentForm, "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Отправка выбранной точки учета на карту
        /// </summary>
        private void barPointToMap_ItemClick(object sender, ItemClickEventArgs e) {
            var schemes = GetSelectedMeasureSchemes();
            // Any non-empty selection is accepted here, so several schemes can be sent to the map
            // at once.
            if (schemes.Count > 0) {
                var helper = new MapSearchOSMHelper();
                if (helper.SendSelectedMeasurePointToMap(Session, schemes)) {
                    XtraMessageBox.Show(ParentForm, "Операция выполнена успешно.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                } else {
                    XtraMessageBox.Show(ParentForm, "Не удалось выполнить текущую операцию.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }

        /// <summary>
        /// Формирование отчетов - Технологических документов
        /// </summary>
        private void barReportFiles_ItemClick(object sender, ItemClickEventArgs e) {
            var schemes = GetSelectedMeasureSchemes();
            if (schemes.Count > 0) {
                // Reports are built for any non-empty selection wrapped in VspSelectedData.
                VspFormCommonHelper.ShowReportFiles(new VspSelectedData(schemes));
            }
        }

        /// <summary>
        /// Обновление отображения опроса данных и разницы времени приборов
        /// </summary>
        private void timerPollDataView_Tick(object sender, EventArgs e) {
            // Ticks are skipped entirely while the client connection is not open.
            if (!VspClient.Default.IsOpened) return;
            try {
                // Both update calls are stored in locals before the test, so both always run on
                // every tick. Written inline as a || expression, the second call would be skipped
                // whenever the first returned true.
                bool rUpdateViews = UpdateStatisticViewRange();
                bool rUpdateEquipTimeSpan = UpdateSystemTimeUtcSpan();
                if (rUpdateViews || rUpdateEquipTimeSpan) {
                    // EndUpdate sits in a finally block, so the grid is not left locked in update
                    // mode if filling a row throws.
                    BeginUpdate();
                    try {
                    foreach (DataRow row in table.Rows) {
                        var item = row.Field<WrapMeasureSchemeListItem>(cObject);
                        // Only the parts whose source data changed are refilled. If only the time
                        // span changed, the poll-data cells keep their current values.
                        if (rUpdateViews) {
                            FillPollDataView(row, item);
                        }
                        if (rUpdateEquipTimeSpan) {
                            FillEquipTimeSpan(row, item);
                        }
                    }
                    } finally {
                        EndUpdate();
                    }
                }
            } catch { }

        }

        #endregion [~ ItemClick ~]

        #region [~ Grid events ~]

        /// <summary>
        /// Выделение жирным шрифтом строк с не принятыми данными
        /// </summary>
        private void gridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e) {
            // Styling applies only to cells of colMeasureScheme in data rows. Group rows and the
            // auto-filter row have negative handles and are excluded by the >= 0 test.
            if (sender is DevExpress.XtraGrid.Views.Grid.GridView gridView && e.Column == colMeasureScheme && e.RowHandle >= 0) {
                var row = gridView.GetDataRow(e.RowHandle);
                // A missing row or a false cNotConfirm flag leaves the default appearance.
                // Otherwise the foreground colour becomes ColorTextNotConfirm.
                if (row is not null && row.Field<bool>(cNotConfirm)) {
                    e.Appearance.ForeColor = VspFormCommonHelper.ColorTextNotConfirm;
                }
            }
        }

        /// <summary>
        /// The poll-data repository item is shared by all cells of its columns, so PollDataInfo
        /// must be reassigned on every call. Otherwise a cell would show the intervals of whichever
        /// row was handled last.
        /// </summary>
        private void gridView_CustomRowCellEdit(object sender, DevExpress.XtraGrid.Views.Grid.CustomRowCellEditEventArgs e) {
            if (e.RepositoryItem is VspPollDataInfoEditRepositoryItem editItem) {
                if (e.RowHandle != GridControl.AutoFilterRowHandle && e.RowHandle != GridControl.InvalidRowHandle) {
                    var item = (gridView.GetRow(e.RowHandle) as DataRowView).Row.Field<WrapMeasureSchemeListItem>(cObject);
                    // The column's field name selects the archive type through
                    // LastArchiveRowTimeFields, and the row's scheme id selects the scheme, so
                    // each cell gets the intervals for its own scheme and archive.
                    var type = LastArchiveRowTimeFields[e.Column.FieldName];

                    editItem.PollDataInfo = GetArchiveIntervals(item.MeasureSchemeId, type);
                } else {
                    // The auto-filter row and invalid handles have no scheme behind them, so the
                    // editor is cleared instead of left with data from another row.
                    editItem.PollDataInfo = null;
                }
            }
        }

        /// <summary>
        /// Очень примитивный способ отобразить подробности о причине ошибки.
        /// </summary>
        private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e) {
            // Tooltip info is supplied only when nothing has set it yet. The text chosen here can
            // be replaced in BeforeShow.
            if (e.Info == null) {
                var hitInfo = gridView.CalcHitInfo(e.ControlMousePosition);
                if (hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
                    // Three kinds of column get tooltips: the error icon, the device time
                    // difference, and the archive poll-data columns listed in
                    // LastArchiveRowTimeFields.
                    if ((hitInfo.Column.FieldName == "ErrorIcon" || hitInfo.Column.FieldName == cEquipTimeSpan.ColumnName) || LastArchiveRowTimeFields.ContainsKey(hitInfo.Column.FieldName)) {
                        // A DBNull cell value passes the null check and gives an empty string as
                        // text. BeforeShow then decides whether anything is actually shown.
                        var text = (gridView.GetRow(hitInfo.RowHandle) as DataRowView).Row[hitInfo.Column.FieldName];
                        if (text != null) {
                            e.Info = new ToolTipControlInfo();
                            // The object key combines the row handle and field name, for example
                            // "3:ErrorIcon". Moving to another cell therefore gives a different
                            // tooltip object.
                            e.Info.Object = $"{hitInfo.RowHandle}:{hitInfo.Column.FieldName}";
                            e.Info.Text = text.ToString();
                        }
                    }
                }
            }
        }
        #endregion [~ Grid events ~]

        #region [~ IPrinting event handlers ~]
        private void vspPrintHelper_BeforeExport(object sender, CancelEventArgs e) {
            // With a group-set name of "A" the export file becomes "Список точек учета - A". A
            // null or blank name gives the plain base name.
            var groupsetName = barName.EditValue as string;
            if (groupsetName is not null && !groupsetName.IsNullOrWhiteSpace()) {
                vspPrintHelper.ExportFileName = $"Список точек учета - {groupsetName}";
            } else {
                vspPrintHelper.ExportFileName = $"Список точек учета";
            }
        }
        #endregion [~ IPrinting event handlers ~]

        private void barButtonItem1_ItemClick(object sender, ItemClickEventArgs e) {
            var selected = new VspSelectedData(GetSelectedMeasureSchemes());
            // The counters form opens with whatever is selected, an empty selection included.
            VspFormManager.OpenForm<VspFormMeasureSchemeCounters>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selected);
        }

        private void barAnalysisSettings_ItemClick(object sender, ItemClickEventArgs e) {
            // Both listed rights are passed to one check, which runs before the selection is read.
            VspClient.Default.UserRights.ThrowExceptionIfDeny(
                UserRightEnum.MeasureSchemeAnaliz,
                UserRightEnum.MeasureSchemeParameters);

            var selected = new VspSelectedData(GetSelectedMeasureSchemes());
            if (selected.HasAnyMeasureScheme) {
                VspFormManager.OpenForm<VspFromMeasureSchemesAnalysisSettings>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, selected);
            }
        }

        private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e) {
            // The bounds test keeps the table lookup within range when the grid asks about a
            // source row the table does not have.
            if (table is not null && e.ListSourceRow >= 0 && e.ListSourceRow < table.Rows.Count) {
                if (!table.Rows[e.ListSourceRow].Field<bool>(cVisible)) {
                    // Rows whose cVisible flag is false are hidden. Handled is left false for all
                    // other rows, so the grid's normal filtering still decides them.
                    e.Visible = false;
                    e.Handled = true;
                }
            }
        }

        private void barMeasureSchemeSeasonsItem_ItemClick(object sender, ItemClickEventArgs e) {
            // This and the similar handlers below differ only in the GroupOperationEnum value they
            // pass to the shared handler.
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeSeasons);
        }

        private void barCustomPropertiesItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeCustomProperties);
        }

        private void barReportCalcPropertiesItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeReportCalcProperties);
        }

        /// <summary>
        /// Shared path for group operations: check the rights, wrap the selection, create the
        /// manager for the operation, then open GroupOperationBaseForm.
        /// </summary>
        private void barGroupOperationItem_ClickHandler(object sender, ItemClickEventArgs e, GroupOperationEnum operation) {
            VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.MeasureSchemeParameters);

            var selected = new VspSelectedData(GetSelectedMeasureSchemes());
            if (selected.HasAnyMeasureScheme) {
                var manager = GroupOperationBaseForm.CreateGroupOperationFormManager(operation);
                // When no manager is created for the operation, the command ends without a
                // message.
                if (manager is null) { return; }
                // The manager, the selection and the operation kind are bundled into one parameter
                // object for the opened form.
                var param = new GroupOperationFormParameters(manager, selected, operation);
                VspFormManager.OpenForm<GroupOperationBaseForm>(ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, param);
            }
        }

        private void barReportCollectionItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeReportCollection);
        }

        private void barTemperatureGraphItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeTemperatureGraph);
        }

        private void barReportTimeItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeReportTime);
        }

        private void barNodeSettingsItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.NodeSettings);
        }

        private void barContractParametersItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeContractParameters);
        }

        private void barMeasureSchemeOnOffJournalItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeOnOffJournal);
        }

        private void barMeasureSchemeCAAJournalItem_ItemClick(object sender, ItemClickEventArgs e) {
            barGroupOperationItem_ClickHandler(sender, e, GroupOperationEnum.MeasureSchemeCAAJournal);
        }

        private void toolTipController1_BeforeShow(object sender, ToolTipControllerShowEventArgs e) {
            // Получаем позицию курсора относительно Control 
            var p = gridControl.PointToClient(MousePosition);

            // Получаем ячейку, над которой курсор мыши 
            var hitInfo = gridView.CalcHitInfo(p);
            // The same row and column tests as in GetActiveObjectInfo are applied, so both
            // handlers act on the same cells.
            if (hitInfo.InRow && hitInfo.RowHandle != GridControl.AutoFilterRowHandle && hitInfo.RowHandle >= 0 && hitInfo.Column != null) {
                // Инициализация вывода ошибки для WrapMeasureSchemeListItem
                if (hitInfo.Column.FieldName == "ErrorIcon") {
                    // For the error icon the tooltip text comes from the cError column, not from
                    // the icon cell's own value. A null or blank error suppresses the tooltip.
                    var text = (gridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<string>(cError);
                    if (text is not null && !text.IsNullOrWhiteSpace()) {
                        e.ToolTip = text;
                    } else {
                        e.Show = false;
                    }
                } else if (LastArchiveRowTimeFields.ContainsKey(hitInfo.Column.FieldName)) {
                    var item = (gridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<WrapMeasureSchemeListItem>(cObject);
                    var type = LastArchiveRowTimeFields[hitInfo.Column.FieldName];

                    // The tooltip uses the same archive intervals as the cell editor. When the
                    // painter returns no tooltip, nothing is shown.
                    var toolTip = VspPollDataInfoEditPainter.GetToolTip(GetArchiveIntervals(item.MeasureSchemeId, type));
                    if (toolTip is not null) {
                        e.Show = true;
                        // HTML is turned off and the result is shown as a SuperTip, the type the
                        // painter returns.
                        e.AllowHtmlText = DefaultBoolean.False;
                        e.SuperTip = toolTip;
                        e.ToolTipType = ToolTipType.SuperTip;
                    } else {
                        e.Show = false;
                    }
                } else if (hitInfo.Column.FieldName == cEquipTimeSpan.ColumnName) {
                    var item = (gridView.GetRow(hitInfo.RowHandle) as DataRowView).Row.Field<WrapMeasureSchemeListItem>(cObject);
                    // Schemes without an equipment id, or without a known time span for it, get no
                    // tooltip.
                    if (item.EquipId.HasValue) {
                        var span = GetEquipTimeSpan(item.EquipId.Value);
                        if (span.HasValue) {
                            var TS = span.Value;
                            // Custom TimeSpan format strings print no sign, so a minus is added by
                            // hand. For example, minus 93,784 seconds prints as "-1.02:03:04".
                            e.ToolTip = $"Разница времени: {(TS < TimeSpan.Zero ? "-" : "")}{TS.ToString(@"d\.hh\:mm\:ss", CultureInfo.InvariantCulture)} (дни.часы:минуты:секунды)";
                        } else {
                            e.Show = false;
                        }
                    } else {
                        e.Show = false;
                    }
                }
            }
        }

        #region [~ Dispose() ~]

        /// <summary>
        /// Освобождение ресурсов, используемых формы.
        /// </summary>
        /// <param name="disposing">Значение <c>true</c>, если управляемые ресурсы должны быть удалены, иначе - <c>false</c>.</param>
        protected override void Dispose(bool disposing) {
            // Designer components are released only when disposing is true and the container
            // exists. The base form is disposed in either case.
            if (disposing && (components is not null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
