/*
 * Shared report helpers that collect the archive fields available for an equipment type, check in
 * advance whether a report can be built for a report object and time range, and initialise and
 * fill a report data set. The pre-check turns composite report objects into their measure schemes
 * and succeeds once any scheme passes the per-object check. That per-object check runs through
 * equipment, equipment type, settings, archive table, contract time and stored-interval
 * statistics, and returns the first failure. Filling writes a settings row and a unit-group row,
 * then hands off to a filler chosen by the data set's concrete type.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraReports.UI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
	/// <summary>
	/// Общий помощник VspData и ObvaToLibWeb для работы с отчетами
	/// </summary>
	public static partial class ReportViewHelper
	{
		/// <summary>
		/// Возвращает список всех имен полей уведенных в архивах overall и period 
		/// </summary>
		/// <param name="equipTypeInfo">Тип оборудования</param>
		/// <param name="reportDataSource">Включаемые источники данных</param>
		/// <returns>Перечисление имен полей</returns>
		public static List<ReportTableFieldInfo> GetAllFields(EquipTypeInfo equipTypeInfo, ReportDataSourceEnum reportDataSource)
		{
			// Entries are merged by field name across every archive type selected by
			// reportDataSource, so a field stored in several archives gives one entry.
			var result = new List<ReportTableFieldInfo>();
			foreach (ArchiveTypeEnum archiveType in ReportHelper.GetArchiveTypes(reportDataSource))
			{
				var tableInfo = equipTypeInfo.FindArchiveTable(archiveType);
				if (tableInfo == null)
					continue;

				// Only fields with a non-null StorePresent are collected, and the time field is
				// left out because it is not a reportable value.
				foreach(var fieldInfo in tableInfo.Fields.Where(it => it.StorePresent != null))
				{
					if (fieldInfo.Name == ReportHelper.TimeFieldName)
						continue;

					var fieldExist = result.FirstOrDefault(it => it.Name == fieldInfo.Name);
					if (fieldExist == null)
					{
						fieldExist = new ReportTableFieldInfo();
						fieldExist.Name = fieldInfo.Name;
						fieldExist.TableFieldInfo = fieldInfo;
						result.Add(fieldExist);
					}
					else
					{
						// If a later archive defines the same name differently for report
						// purposes, TableFieldInfo is cleared. Once it is null the comparison is
						// skipped, so it stays null for all further archives. For example, a field
						// in both overall and period archives with unequal definitions ends with
						// TableFieldInfo null.
						if (fieldExist.TableFieldInfo != null)
						{
							if (!ReportBaseTemplate.TableFieldInfoEqualsForReport(fieldExist.TableFieldInfo, fieldInfo))
								fieldExist.TableFieldInfo = null;
						}
					}
					// Runs for both new and merged entries, so the flags end up as the OR of every
					// archive that stores the field.
					fieldExist.ReportDataSource |= ReportHelper.GetReportDataSource(archiveType);
				}
			}
			return result;
		}
		/// <summary>
		/// Предварительная проверка возможности построения отчета
		/// </summary>
		/// <param name="session">Сессия БД</param>
		/// <param name="reportObject">Единица учета</param>
		/// <param name="archiveType">Вид архива для построения отчета</param>
		/// <param name="archiveTableType">Тип архива</param>
		/// <param name="timeStart">Начало диапазона</param>
		/// <param name="timeEnd">Конец диапазона</param>
		/// <returns>ID ошибки</returns>
		public static ErrorEnum CheckOfView(Session session, ReportObject reportObject, ArchiveTypeEnum archiveType, ArchiveTableTypeEnum archiveTableType, DateTime timeStart, DateTime timeEnd)
			=> CheckOfViewInfo(session, reportObject, archiveType, archiveTableType, timeStart, timeEnd).Error;
		/// <summary>
		/// Предварительная проверка возможности построения отчета
		/// </summary>
		/// <param name="session">Сессия БД</param>
		/// <param name="reportObject">Единица учета</param>
		/// <param name="archiveType">Вид архива для построения отчета</param>
		/// <param name="archiveTableType">Тип архива</param>
		/// <param name="timeStart">Начало диапазона</param>
		/// <param name="timeEnd">Конец диапазона</param>
		/// <returns>Подробности</returns>
		public static ReportCheckViewInfo CheckOfViewInfo(Session session, ReportObject reportObject, ArchiveTypeEnum archiveType, ArchiveTableTypeEnum archiveTableType, DateTime timeStart, DateTime timeEnd)
		{
			// если нужно учесть периоды действия схем (в Информационном табло)
			if (reportObject.Type == ReportObjectTypeEnum.BalanceObject || reportObject.Type == ReportObjectTypeEnum.ListOfMeasureSchemes || reportObject.Type == ReportObjectTypeEnum.EquipGroup || reportObject.Type == ReportObjectTypeEnum.MeasureSchemeGroup)
			{
				// Composite objects have no single equipment, so each of their measure schemes is
				// checked on its own.
				var measureSchemes = reportObject.GetMeasureSchemes();
				if (measureSchemes == null || measureSchemes.Length == 0)
					return new ReportCheckViewInfo(ErrorEnum.Err282_Report_NoDataByRange);

				var timeRange = new TimeRange(timeStart, timeEnd);
				bool result = false;
				foreach (var measureScheme in measureSchemes)
				{
					// Excluded schemes and schemes without node equipment cannot supply data.
					if (measureScheme.IsExclude || measureScheme.NodeEquipId == null)
						continue;
					// A scheme with no end time is treated as running to DateTime.MaxValue, so
					// open schemes match any range after their start.
					if (!timeRange.IsIntersect(new TimeRange(measureScheme.TimeStart, measureScheme.TimeEnd ?? DateTime.MaxValue)))
						continue;
					var measureSchemeReportObject = ReportObject.FromDb(measureScheme);

					// Each remaining scheme is checked as a standalone report object through the
					// same per-object checks used for simple objects.
					var reportCheckViewInfo = CheckOfViewInfoInternal(session, measureSchemeReportObject, archiveType, archiveTableType, timeStart, timeEnd);
					// The first scheme that passes stops the search. The returned info then
					// carries only the error code, not the settings or statistics of that scheme.
					if (reportCheckViewInfo != null && reportCheckViewInfo.Error == ErrorEnum.Ok)
					{
						result = true;
						break;
					}
				}

				// Err282 is also returned when every scheme was skipped by the exclusion or
				// time-range filters.
				return new ReportCheckViewInfo(result ? ErrorEnum.Ok : ErrorEnum.Err282_Report_NoDataByRange);
			}
			else
				return CheckOfViewInfoInternal(session, reportObject, archiveType, archiveTableType, timeStart, timeEnd);
		}
		/// <summary>
		/// Each check returns its own error as soon as it fails, so the order decides which error
		/// the caller sees.
		/// </summary>
		private static ReportCheckViewInfo CheckOfViewInfoInternal(Session session, ReportObject reportObject, ArchiveTypeEnum archiveType, ArchiveTableTypeEnum archiveTableType, DateTime timeStart, DateTime timeEnd)
		{
			var equip = reportObject.GetEquip();
			if (equip == null)
				return new ReportCheckViewInfo(ErrorEnum.Err284_Report_NoEquip);
			// The equipment type is looked up by the numeric code of the equipment's type.
			var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
			if (equipTypeInfo == null)
				return new ReportCheckViewInfo(ErrorEnum.Err284_Report_NoEquip);

			var reportEquipSettingsInfo = EquipSettingsInfo.LoadEquipSettingsLast(session, equip.Id);
			// The latest saved settings must pass the Present check, because the table span and
			// contract time below are derived from them.
			if (equipTypeInfo.CheckEquipSettings(reportEquipSettingsInfo, EquipSettingsCheckReasonEnum.Present, true) != EquipSettingsCheckResultEnum.Ok)
				return new ReportCheckViewInfo(ErrorEnum.Err280_Report_NoEquipSettings);

			var archiveTableInfo = equipTypeInfo.FindArchiveTable(archiveType);
			if (archiveTableInfo == null)
				return new ReportCheckViewInfo(ErrorEnum.Err283_Report_NoArchive);
			// Span, contract time and the requested range together give the archive timestamp
			// interval. A null interval means the range falls outside what the archive can cover,
			// which gives Err281.
			var tableSpan = equipTypeInfo.GetTableSpan(reportEquipSettingsInfo, archiveTableInfo);
			var tableInfoBag = new TableInfoBag(archiveTableInfo, tableSpan);
			var tableContractTimeInfo = equipTypeInfo.GetTableContractTime(reportEquipSettingsInfo, tableInfoBag);
			var archiveTimeStampInterval = GetArchiveTimeStampInterval(tableContractTimeInfo, timeStart, timeEnd);
			if (archiveTimeStampInterval == null)
				return new ReportCheckViewInfo(ErrorEnum.Err281_Report_OutOfRange);

			IArchiveTableStatistic tableStatistic;
			// Measure schemes read statistics from scheme properties, and other objects read
			// poll-data statistics of their equipment for the given archive table type.
			if (reportObject.Type == ReportObjectTypeEnum.MeasureScheme)
				tableStatistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(session, reportObject.GetMeasureScheme(), archiveType);
			else
				tableStatistic = PollDataTableStatistic.FromEquipProperty(session, reportObject.GetEquip(), tableInfoBag, archiveTableType);
			// Data counts as present only if at least one stored interval intersects the computed
			// timestamp interval.
			if (tableStatistic == null || !tableStatistic.ExistIntervals.Any(c => c.IsIntersect(archiveTimeStampInterval)))
				return new ReportCheckViewInfo(ErrorEnum.Err282_Report_NoDataByRange);

			// On success every intermediate result is returned, so callers can reuse them without
			// recomputing.
			return new ReportCheckViewInfo(ErrorEnum.Ok, reportEquipSettingsInfo, tableInfoBag, tableContractTimeInfo, archiveTimeStampInterval, tableStatistic);
		}
		/// <summary>
		/// Инициализация набора данных
		/// </summary>
		/// <param name="session">Сессия БД</param>
		/// <param name="dataSet">Набор данных</param>
		/// <param name="reportInfo">Интерфейс динамического получения данных из сессии</param>
		public static void InitReportDataSet(Session session, ReportDataSet dataSet, IReportInfo reportInfo)
		{
			if (dataSet == null)
				throw new ArgumentNullException(nameof(dataSet));

			// Reset runs before Init so data from an earlier report does not remain in the set.
			dataSet.Reset();
			dataSet.Init(session, reportInfo);
		}
		/// <summary>
		/// Заполнить набор данных данными
		/// </summary>
		/// <param name="allowReportObjectData">Разрешить добавлять данные из базы данных (false - только структура таблиц)</param>
		/// <param name="dataSet">Набор данных</param>
		/// <param name="session">Сессия БД</param>
		/// <param name="reportInfo">Интерфейс динамического получения данных из сессии</param>
		/// <param name="reportParameters">Параметры для автоматического заполнения</param>
		/// <param name="usedVspBinding">Заполнение списка привязок, используемых в отчете</param>
		/// <returns>true - когда данные получены и заполнены</returns>
		internal static bool FillReportData(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, IReportInfo reportInfo, ReportParameters reportParameters, HashSet<VspBinding> usedVspBinding = null)
		{
			if (dataSet == null)
				throw new ArgumentNullException(nameof(dataSet));

			// The settings row is added for every data set type, but only the equipment,
			// equipment-group and summary-base sets get the period columns.
			var row = dataSet.Settings.NewRow();
			if (dataSet is ReportDataSetEquip || dataSet is ReportDataSetEquipGroup || dataSet is ReportDataSetSummaryBase)
			{
				// The display format depends on the archive type's time span at second accuracy.
				// The dictionary indexer throws if the archive type has no entry.
				var timeFormat = ArchiveTimeSpan.ArchiveSpans[reportParameters.ArchiveType].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Second);
				row["Report_TimeRangeText"] = string.Format("с {0} по {1}", reportParameters.PeriodTimeStart.ToString(timeFormat), reportParameters.PeriodTimeEnd.ToString(timeFormat));
				row["Report_TimeStart"] = reportParameters.PeriodTimeStart;
				row["Report_TimeEnd"] = reportParameters.PeriodTimeEnd;
			}
			dataSet.Settings.Rows.Add(row);


			// One pair of columns is filled per unit group type other than None, named after the
			// enum value: for a group X, "XId" holds the unit type number and "X" holds its name.
			var measureTypes = VspCommonHelper.GetEnumValues<MeasureUnitGroupTypeEnum>().Where(c => c != MeasureUnitGroupTypeEnum.None).ToArray();
			row = dataSet.UnitGroup.NewRow();
			foreach (MeasureUnitGroupTypeEnum measureType in measureTypes)
			{
				MeasureUnitInfo selectedMeasureUnit;
				MeasureUnitGroupInfo measureUnitGroupInfo;
				// A unit chosen in the report parameters takes precedence over the group's base
				// unit. If neither exists, that group's columns keep their default values.
				if (reportParameters.MeasureUnits != null && reportParameters.MeasureUnits.TryGetValue(measureType, out selectedMeasureUnit))
				{
					row[measureType.ToString() + "Id"] = (int)selectedMeasureUnit.Type;
					row[measureType.ToString()] = selectedMeasureUnit.Name;
				}
				else if (MeasureUnitHelper.MeasureUnitGroups.TryGetValue(measureType, out measureUnitGroupInfo))
				{
					row[measureType.ToString() + "Id"] = (int)measureUnitGroupInfo.BaseMeasureUnit.Type;
					row[measureType.ToString()] = measureUnitGroupInfo.BaseMeasureUnit.Name;
				}
			}
			dataSet.UnitGroup.Rows.Add(row);


			var result = false;
			// Dispatch follows the concrete data set type. Any type not listed leaves result
			// false, and the passport filler receives neither allowReportObjectData nor
			// usedVspBinding.
			if (dataSet is ReportDataSetEquip)
				result = FillReportDataEquip(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding);
			else if (dataSet is ReportDataSetBalance)
				result = FillReportDataBalance(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding);
			else if (dataSet is ReportDataSetSummary)
				result = FillReportDataSummary(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding);
			else if (dataSet is ReportDataSetEquipGroup)
				result = FillReportDataEquipGroup(allowReportObjectData, dataSet, session, reportInfo, reportParameters, usedVspBinding);
			else if (dataSet is ReportDataSetPassport)
				result = FillReportDataPassport(dataSet, session, reportInfo, reportParameters);
			return result;
		}
	}
}
