/*
 * Builds the report-calculation settings view for a group of measure schemes and applies group
 * edits to those settings. UpdateDataDict keeps only schemes that have equipment and a heat
 * system, and stores for each one either its own settings or the system defaults for its node
 * type. FillDataRow then turns those entries into seven display columns, which InitTable must
 * create first. OnOpen and OnReset return the chosen settings, or null for a reset, and
 * OnProcessResult writes them to every selected scheme in one unit of work.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.GroupOperations.Shared;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms.GroupOperations.Managers {
	public class MeasureSchemeReportCalcPropertiesFormManager: MeasureSchemeGroupOperationFormManager<MeasureSchemeReportCalcPropertiesFormManagerDataItem> {
		System.Data.DataColumn cNodeType;
		System.Data.DataColumn cIsSystem;
		System.Data.DataColumn cEnableLosses;
		System.Data.DataColumn cEnableCorrection;
		System.Data.DataColumn cEnableAvgToPeriod;
		System.Data.DataColumn cEnableContract;
		System.Data.DataColumn cTimeWork;

		#region Методы

		/// <summary>
		/// Calls the base setup first, then adds seven string columns; FillDataRow writes to these
		/// column fields, so it cannot run before this method.
		/// </summary>
		public override void InitTable() {
			base.InitTable();

			cNodeType = VspDataHelper.AddColumn(Table, "NodeType", "Тип", typeof(string), true, false);

			cIsSystem = VspDataHelper.AddColumn(Table, "IsSystem", "Системные параметры?", typeof(string), true, false);

			cEnableLosses = VspDataHelper.AddColumn(Table, "EnableLosses", "Учитывать тепловые потери?", typeof(string), true, false);

			cEnableCorrection = VspDataHelper.AddColumn(Table, "EnableCorrection", "Использовать корректировку?", typeof(string), true, false);

			cEnableAvgToPeriod = VspDataHelper.AddColumn(Table, "EnableAvgToPeriod", "По среднему?", typeof(string), true, false);

			cEnableContract = VspDataHelper.AddColumn(Table, "EnableContract", "По договорным нагрузкам?", typeof(string), true, false);

			cTimeWork = VspDataHelper.AddColumn(Table, "TimeWork", "Рассчитывать средние значения", typeof(string), true, false);
		}

		public override Image GetFormIcon() {
			return ObvaTo.Forms.Properties.Resources.ReportCalcProps;
		}

		/// <summary>
		/// A false flag shows only its text; a true flag also shows the limit in days, with
		/// Convert.ToInt32 rounding the double (3.7 gives 4, 2.5 gives 2 under banker's rounding).
		/// </summary>
		string FormatValueWithLimit(bool value, double limit, string affix) {
			if (!value) {
				return VspBoolHelper.GetString(value);
			}

			return $"{VspBoolHelper.GetString(value)}, {affix}{Convert.ToInt32(limit)} дн.";
		}

		/// <summary>
		/// Every column starts as an empty string, so a scheme with no DataDict entry (null
		/// dataItem) shows blank settings.
		/// </summary>
		protected override void FillDataRow(System.Data.DataRow row, DbMeasureScheme measureScheme, MeasureSchemeReportCalcPropertiesFormManagerDataItem dataItem) {
			// Инициализируем значения по умолчанию
			var nodeTypeText = string.Empty;
			var isSystemText = string.Empty;
			var enableLossesText = string.Empty;
			var enableCorrectionText = string.Empty;
			var enableAvgToPeriodText = string.Empty;
			var enableContractText = string.Empty;
			var timeWorkText = string.Empty;

			// Если есть данные для точки учета, то заполняем значениями, иначе оставляем по умолчанию
			if (dataItem != null) {
				nodeTypeText = VspCommonHelper.GetDescription<NodeTypeEnum>(dataItem.NodeType);

				isSystemText = VspBoolHelper.GetString(dataItem.IsSystem);

				enableLossesText = VspBoolHelper.GetString(dataItem.ReportCalc.EnableLosses);

				enableCorrectionText = FormatValueWithLimit(
					dataItem.ReportCalc.EnableCorrection,
					dataItem.ReportCalc.TimeIdleForCorrection,
					string.Empty);

				enableAvgToPeriodText = FormatValueWithLimit(
					dataItem.ReportCalc.EnableAvgToPeriod,
					dataItem.ReportCalc.TimeIdleForAvgToPeriod,
					string.Empty);

				enableContractText = VspBoolHelper.GetString(dataItem.ReportCalc.EnableContract);

				// The day count is shown only when averaging is enabled; otherwise the cell stays
				// empty.
				timeWorkText = dataItem.ReportCalc.EnableAvgToPeriod
					? $"{Convert.ToInt32(dataItem.ReportCalc.TimeWork)} дн."
					: string.Empty;
			}

			// The base row is filled before this class's own columns are set.
			base.FillDataRow(row, measureScheme, dataItem);

			VspDataHelper.SetValue(row, cNodeType, nodeTypeText);
			VspDataHelper.SetValue(row, cIsSystem, isSystemText);
			VspDataHelper.SetValue(row, cEnableLosses, enableLossesText);
			VspDataHelper.SetValue(row, cEnableCorrection, enableCorrectionText);
			VspDataHelper.SetValue(row, cEnableAvgToPeriod, enableAvgToPeriodText);
			VspDataHelper.SetValue(row, cEnableContract, enableContractText);
			VspDataHelper.SetValue(row, cTimeWork, timeWorkText);
		}

		/// <summary>
		/// Schemes with no NodeEquipId are skipped before any scheme file is loaded from the
		/// database.
		/// </summary>
		protected override void UpdateDataDict() {
			// Определяем точки учета с тепловыми системами и с привязанным оборудованием
			var nodesDef = VspCommonHelper.ToHashSet<DbMeasureScheme>(DataSet.Distinct());

			var nodesAvailableReport = new List<DbMeasureScheme>();

			foreach (var measureScheme in nodesDef) {
				if (measureScheme.NodeEquipId == null) {
					continue;
				}

				var scheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
				if (scheme != null && SchemeHelper.IsHaveHeat(scheme.SystemType)) {
					nodesAvailableReport.Add(measureScheme);
				}
			}

			// If no scheme qualifies, the method returns without loading system properties, and
			// DataDict gets no new entries.
			if (nodesAvailableReport.Count == 0) {
				return;
			}

			// The system scope is loaded once and shared by all schemes; defaults are read for
			// both node types in advance.
			var systemScope = new SystemPropertiesScope("ReportProperties", true);
			systemScope.Load(Form.Session);

			// ReSharper disable once IdentifierTypo
			var systemSettingsUgoo = SystemPropertiesReportCalc.FromScope(systemScope, NodeTypeEnum.NodeTypeUgoo);
			// ReSharper disable once IdentifierTypo
			var systemSettingsUspd = SystemPropertiesReportCalc.FromScope(systemScope, NodeTypeEnum.NodeTypeUspd);

			foreach (var measureScheme in nodesAvailableReport) {
				var measureSchemeScope = new MeasureSchemePropertiesScope(measureScheme, "ReportProperties", true);
				measureSchemeScope.Load(Form.Session);

				var measureSchemeSettings = MeasureSchemePropertiesReportCalc.FromScope(measureSchemeScope);

				// Only the Ugoo node type picks the Ugoo defaults; any other type falls back to
				// the Uspd defaults.
				var systemSettings = (NodeTypeEnum)measureScheme.NodeId.Type == NodeTypeEnum.NodeTypeUgoo
					? systemSettingsUgoo
					: systemSettingsUspd;

				// A scheme with no ReportCalc of its own is marked as using system settings, and
				// the display uses the defaults for its node type.
				var isSystem = measureSchemeSettings.ReportCalc == null;
				var reportCalc = !isSystem
					? measureSchemeSettings.ReportCalc.Clone()
					: systemSettings.ReportCalc.Clone();

				var item = new MeasureSchemeReportCalcPropertiesFormManagerDataItem {
					NodeType = (NodeTypeEnum)measureScheme.NodeId.Type,
					ReportCalc = reportCalc,
					IsSystem = isSystem
				};

				// Writing by key replaces any entry already stored for the same scheme.
				DataDict[measureScheme] = item;
			}
		}

		public override GroupOperationManagerFormResult OnOpen() {
			var selectedSchemes = GetSelectedItems();

			var schemesCount = selectedSchemes.Count();

			// With nothing selected, no form opens and NoResult is returned.
			if (schemesCount > 0) {
				if (schemesCount == 1) {
					// Если одна точка учета - по сути редактирую эту точку учета

					var selectedMeasureScheme = selectedSchemes.First();
					// A single selection opens that scheme's own form on its "Reports" section;
					// the group path returns NoResult afterwards.
					VspFormManager.OpenForm<VspFormMeasureScheme>(VspFormManager.MainForm, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, selectedMeasureScheme, "Reports");
				}
				// Проверяем, все ли выбранные точки учета одного типа
				else if (selectedSchemes.Select(scheme => DataDict.TryGetValue(scheme, out var dataItem)
					? dataItem.NodeType
					: (NodeTypeEnum)(-1)
				).Distinct().ToArray().Length == 1) {
					// The modal's return value is cast to ReportCalcInfo; a cancelled or different
					// result gives null, and NoResult is returned.
					var wrap = VspFormManager.OpenForm<MeasureSchemeGroupSetReportCalcPropertiesModal>(Form.ParentForm, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.New, selectedSchemes) as ReportCalcInfo;

					// Просто возвращаю выбранные данные и процедуру групповых операций
					if (wrap != null) {
						return new GroupOperationManagerFormResult(new ReportCalcPropertiesManagerFormResult { ReportCalcProperties = wrap, Selected = selectedSchemes }, true);
					}
				} else {
					XtraMessageBox.Show(Form.Parent, "Все выбранные точки учета должны быть одного типа!", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}
			}

			return GroupOperationManagerFormResult.NoResult();
		}

		public override GroupOperationManagerFormResult OnReset() {
			var selectedSchemes = GetSelectedItems();

			// The question appears only when something is selected, and the short-circuit stops it
			// from showing for an empty selection.
			if (selectedSchemes.Any()
				&& XtraMessageBox.Show(Form.ParentForm, "Сбросить настройки для выбранных точек учета?", VspFormManager.AppCaptionName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
				// Просто возвращаю выбранные данные и процедуру групповых операций
				return new GroupOperationManagerFormResult(new ReportCalcPropertiesManagerFormResult { ReportCalcProperties = null, Selected = selectedSchemes }, true);
			}

			return GroupOperationManagerFormResult.NoResult();
		}

		public override bool IsResetEnabled() {
			return true;
		}

		/// <summary>
		/// A null result, null Data, or Data of another type saves nothing, yet Ok is still
		/// returned.
		/// </summary>
		public override GroupOperationManagerProcessingResult OnProcessResult(GroupOperationManagerFormResult result, VspThread worker) {
			// Пришли выбранные точки учета и данные для расчета, сохраняем
			if (result != null && result.Data != null) {
				if (result.Data is ReportCalcPropertiesManagerFormResult wrap) {
					using (var uow = VspClient.Default.CreateUnitOfWork(true)) {
						var now = uow.GetSystemTimeUtc();
						var user = uow.GetObjectByKey<DbUser>(VspClient.Default.UserId);

						var selectedMeasureSchemeIds = wrap.Selected.Select(s => s.Id).ToArray();
						// Schemes are reloaded by Id inside this unit of work, so selected schemes
						// that no longer exist are simply left out.
						var nodes = uow.Query<DbMeasureScheme>().Where(s => selectedMeasureSchemeIds.Contains(s.Id)).ToArray();

						var iterator = 0;
						var editNodes = new List<DbMeasureScheme>();

						foreach (var measureScheme in nodes) {
							iterator++;

							// The counter is raised before computing the percentage, so the last
							// scheme reports 100; with three schemes the progress is 33, 66 and
							// 100.
							var value = iterator * 100.0 / nodes.Length;
							worker.SetProgress((int)value);

							if (measureScheme == null) {
								continue;
							}

							// Each scheme's property scope is loaded and saved through the same
							// unit of work, so nothing is stored until the commit.
							var measureSchemeScope = new MeasureSchemePropertiesScope(measureScheme, "ReportProperties", true);
							measureSchemeScope.Load(uow);

							var msr = MeasureSchemePropertiesReportCalc.FromScope(measureSchemeScope);

							// Проставляем требуемые параметры
							msr.ReportCalc = wrap.ReportCalcProperties?.Clone();

							// Сохраняем настройки точки учета
							msr.Save(measureSchemeScope);
							measureSchemeScope.Save(uow);

							editNodes.Add(measureScheme);
						}

						// Устанавливаем время модификации и пользователя, который это делает
						foreach (var editNode in editNodes) {
							// The edit stamp is applied only to schemes that went through the
							// loop, using one server time taken before any change.
							editNode.UserIdLastEdit = user;
							editNode.TimeLastEditUtc = now;
						}

						// A single commit stores all schemes together; with no matching schemes it
						// commits an empty change set.
						uow.CommitChanges();
					}
				}
			}

			return GroupOperationManagerProcessingResult.Ok();
		}

		#endregion
	}
}
