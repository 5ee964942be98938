/*
 * Builds a per-measure-scheme report on how far heat consumption departs from its norm over a
 * chosen period, and shows it in a grid. The ids come from the form parameters in OnLoadData or
 * from a drag-drop, and are kept in MeasureSchemeIds. RunWorker passes a WorkerSettings snapshot
 * to the worker; worker_Work fills a WorkerRegimeConsumptionResult, and worker_Complete binds its
 * rows to the grid through DataSource. When the form is shown, RunWorker(true) lists the schemes
 * without analysing them; Refresh runs the full analysis. OnLoadData has to run before any
 * RunWorker call, because RunWorker reads MeasureSchemeIds.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SpData;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars;
using DevExpress.XtraPrinting;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Columns;
using System.Linq.Expressions;

namespace ObvaTo.Forms
{
	public partial class VspFormAnalysisRegimeConsumptions : VspDataForm
	{
		/// <summary>
		/// Largest number of scheme ids put in one archive query's IN list. For example, 120
		/// checked schemes are read in batches of 50, 50 and 20.
		/// </summary>
		private const int MaxCountMeasureSchemeForRequest = 50;

        /// <summary>
        /// Идентификаторы выбранных точек учета
        /// </summary>
		private HashSet<int> MeasureSchemeIds;

		/// <summary>
		/// Null while the worker runs, and replaced in worker_Complete. Grid handlers map row
		/// handles to indexes in this list and check the index against its Count.
		/// </summary>
		public BindingList<RegimeConsumptionAnalysisByMeasureScheme> DataSource;

		/// <summary>
		/// Maps a header link to the links that follow it. UpdateEnabledBarItems uses this to move
		/// a group separator to the first visible follower when the header is hidden.
		/// </summary>
		private Dictionary<BarItemLink,List<BarItemLink>> BarItemLinkGroups
		{
			get;
			set;
		} = new Dictionary<BarItemLink,List<BarItemLink>>();

		/// <summary>
		/// Check items made by AddFilterBarItem. When any of them is checked,
		/// gridView_CustomRowFilter keeps only the rows where at least one checked bool? property
		/// is true.
		/// </summary>
		private List<BarCheckItem> filterBarItems = new List<BarCheckItem>();

		/// <summary>
		/// Sets the default period and builds the columns. It then restores the saved column
		/// layout, assigns the bool editor and registers the separator groups.
		/// </summary>
		public VspFormAnalysisRegimeConsumptions()
		{
			InitializeComponent();
			barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";

			// Defaults to one month back through today. If today is 15 March, the period runs from
			// 15 February 00:00 to 15 March, and RunWorker stretches the end to 15 March 23:59:59.
			this.barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
			this.barItemTimeEnd.EditValue = DateTime.Now.Date;
			VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeStart);
			VspFormCommonHelper.SetDateTimeFormat(this.repTimeStart, DateTimeAccuracyLevelEnum.Day);
			VspFormCommonHelper.SetArchiveTimeStampLimits(this.repTimeEnd);
			VspFormCommonHelper.SetDateTimeFormat(this.repTimeEnd, DateTimeAccuracyLevelEnum.Day);

			// Assigned below to every column whose Tag property is of type bool?. This runs after
			// the columns are added and their saved settings restored.
			RepositoryItem repBool = CreateBoolEditorInstance();

			// Each column's Tag keeps its PropertyInfo, which RowCellStyle and the bool-editor
			// loop read. The measure scheme column is pinned to the left.
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.MeasureSchemeProperty, 370).Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.NodeProperty, 300);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.SchemeProperty, 200);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.SourceProperty, 130);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.TemperatureOusideProperty, 130);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.StatusProperty, 130);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessDurationProperty, 100);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessPercentProperty, 100);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionNormDurationProperty, 100);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionNormPercentProperty, 100);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMoreDurationProperty, 100);
			AddColumn(RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMorePercentProperty, 100);
			AddColumn(RegimeConsumptionAnalisysRow.QNotNormaEventProperty, 100);

			this.gridControl.OnAfterLoadData();
			RestoreSettingColumn();

			foreach (GridColumn column in gridView.Columns)
			{
				PropertyInfo property = column.Tag as PropertyInfo;
				if(property != null && property.PropertyType == typeof(bool?))
				{
					column.ColumnEdit = repBool;
				}
			}

			// Forces the bars and the popup menu to build their ItemLinks so the First lookups
			// below find them. First throws InvalidOperationException if a link is missing.
			barManager.ForceInitialize();

			// Registers three groups: in the popup, New measure scheme list followed by New equip
			// list; and Open followed by Remove, in both the toolbar and the popup.
			var implicitBarItemLink = popupMenu1.ItemLinks.First(c => c.Item == barItemNewMeasureSchemeList);
			RegBarGroupItemLink(implicitBarItemLink, popupMenu1.ItemLinks.First(c => c.Item == barItemNewEquipList));

			var thisBarItemLink = bar1.ItemLinks.First(c => c.Item == barItemOpen);
			RegBarGroupItemLink(thisBarItemLink, bar1.ItemLinks.First(c => c.Item == this.barItemRemove));
			
			implicitBarItemLink = popupMenu1.ItemLinks.First(c => c.Item == barItemOpen);
			RegBarGroupItemLink(implicitBarItemLink, popupMenu1.ItemLinks.First(c => c.Item == barItemRemove));

			this.vspPrintHelper.CreateMenu(this.bar1);
		}
		
		/// <summary>
		/// Creates a check item tagged with a bool? property and adds it to the toolbar and to
		/// filterBarItems. The tag is cast back in gridView_CustomRowFilter, so the property must
		/// belong to the row type.
		/// </summary>
		private BarCheckItem AddFilterBarItem(PropertyInfo property)
		{
			BarCheckItem item = new BarCheckItem(barManager);
			item.Tag = property;
			item.Caption = property.GetDescription();
			item.CheckedChanged += CheckItim_CheckedChanged;
			bar1.ItemLinks.Add(item);
			filterBarItems.Add(item);
			return item;
		}
		
		/// <summary>
		/// Refreshing the data source makes the grid re-run gridView_CustomRowFilter for every row,
		/// so the visible counts change and must be shown again.
		/// </summary>
		private void CheckItim_CheckedChanged(object sender, ItemClickEventArgs e)
		{
			this.gridControl.RefreshDataSource();
			UpdateStatusCounts();
		}

		/// <summary>
		/// Throws if the user lacks the analysis right. It opens the unit of work that
		/// GetSelectedMeasureSchemes later reads from. If several VspSelectedData objects are
		/// passed, the last one's ids win.
		/// </summary>
		protected override void OnLoadData()
		{
			VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.EditAnalysisRegimeConsumption);
			this.Session = VspClient.Default.CreateUnitOfWork(true);

			foreach (object obj in this.Params.Objects)
			{
				VspSelectedData data = obj as VspSelectedData;
				if(data != null)
				{
					MeasureSchemeIds = data.TotalMeasureSchemeIds;
				}
			}
			// Without any VspSelectedData in the parameters there is nothing to analyse, so
			// loading fails here.
			if(MeasureSchemeIds == null)
			{
				throw new ArgumentNullException("MeasureSchemes");
			}

			SetText();
			// Checks the right once right away, then subscribes so that a later revocation closes
			// the form through OnUserRightsChanged.
			OnUserRightsChanged();
			SubscribeToUserRightsChanged();
		}

		protected override void OnUserRightsChanged()
		{
			if(VspClient.Default.UserRights.Deny(UserRightEnum.EditAnalysisRegimeConsumption))
			{
				this.Close();
			}
		}

		/// <summary>
		/// Ignored while a run is in progress. The grid and DataSource are cleared first, so the
		/// grid handlers see null until worker_Complete binds new rows. With skipAnalysis set, only
		/// the descriptive columns are filled.
		/// </summary>
		private void RunWorker(bool skipAnalysis = false)
		{
			if(this.worker.IsWork)
			{
				return;
			}
			gridControl.DataSource = null;
			DataSource = null;
			UpdateStatusCounts();

			// The end date becomes the last second of that day. For example, an end date of 15
			// March gives 15 March 23:59:59, so the whole last day is included.
			WorkerSettings workerSettings = new WorkerSettings
			{
				MeasureSchemeIds = MeasureSchemeIds.ToList(),
				TimeStart = ((DateTime)barItemTimeStart.EditValue).Date,
				TimeEnd = ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1),
				SkipAnalysis = skipAnalysis
			};
			worker.Run(workerSettings);
		}

		private void worker_Work(object sender, VspThreadWorkEventArgs e)
		{
			worker.SetProgress((object)null);

			// e.Result is set in finally, so worker_Complete still receives the rows built so far
			// after an early return, a cancellation or an exception.
			VspDataSessionBase dataSession = null;
			WorkerRegimeConsumptionResult result = new WorkerRegimeConsumptionResult();
			try
			{
				dataSession = VspClient.Default.CreateSessionBag();
				WorkerSettings data = (WorkerSettings)e.Argument;

				List<DbMeasureScheme> measureSchemes = dataSession.SessionSpDef.GetObjectsByKeys<DbMeasureScheme>(data.MeasureSchemeIds).ToList();

                // One row per scheme, keyed by its Id. Every later SetError looks the row up by
                // this key, and Percent is computed over these rows. An id that GetObjectsByKeys
                // does not return gets no row.
                foreach (var measureScheme in measureSchemes)
                {
                    var row = new RegimeConsumptionAnalysisByMeasureScheme();
                    row.MeasureSchemeId = measureScheme.Id;
                    row.MeasureScheme = measureScheme.FullName;
                    row.Node = measureScheme.NodeId.FullName;
                    row.Source = measureScheme.TemperatureGraphId?.Name;
                    row.TemperatureOuside = measureScheme.TemperatureOutsideId?.Name;
                    row.Scheme = measureScheme.SchemeId?.Name;
                    result.Rows[measureScheme.Id] = row;
                }

                // This return still runs the finally block, so the grid shows names, node, scheme,
                // source and outside-temperature columns without any analysis.
                if (data.SkipAnalysis)
				{
					return;
				}
				// The period is checked only after the rows are built, so the grid still lists
				// every scheme while the status bar shows this message.
				if(data.TimeStart > data.TimeEnd)
				{
					throw new UserException("Время начала периода позже окончания периода");
				}
				List<DbMeasureScheme> checkMeasureSchemes = null;
				// Hour-archive timestamps for the period bounds. Their integer form is compared
				// below against the archive's TimeStamp field.
				ArchiveTimeStamp timeStampStart = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], data.TimeStart);
				ArchiveTimeStamp timeStampEnd = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], data.TimeEnd);

				TemperatureGraphAnalysisProperties.FromDb(dataSession.SessionSpDef);
				// Latest settings are keyed by equipment Id. Outside-temperature references are
				// loaded for the whole period and keyed by reference Id. Both are looked up per
				// scheme below.
				Dictionary<int, EquipSettingsInfo> equipSettingses = EquipSettingsInfo.LoadEquipSettingsLast(dataSession.SessionSpDef, measureSchemes.Select(it => it.NodeEquipId?.EquipId).Where(it => it != null).Distinct());
				Dictionary<int, TemperatureOutside> temperatureOutsides = TemperatureOutside.FromDb(measureSchemes.Select(it => it.TemperatureOutsideId).Where(it => it != null).Distinct(), data.TimeStart, data.TimeEnd);

                Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> loadHeats = null;
                Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> loadHotwaters = null;

                DbCustomProperty Property = LoadCustomProperty(dataSession.SessionSpDef, "LoadHeat");
                // These are fallbacks for the heating and hot-water loads, used when a scheme's
                // contract has no thermal power. ToDictionary throws ArgumentException if one
                // scheme has two values for the same property, which ends in the generic catch.
                loadHeats = dataSession.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Contains(it.MeasureSchemeId) && it.CustomPropertyId == Property).ToDictionary(it => it.MeasureSchemeId);

                Property = LoadCustomProperty(dataSession.SessionSpDef, "LoadHotwaterMax");
                loadHotwaters = dataSession.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Contains(it.MeasureSchemeId) && it.CustomPropertyId == Property).ToDictionary(it => it.MeasureSchemeId);

                checkMeasureSchemes = new List<DbMeasureScheme>();
				// First filter, on equipment. A scheme needs linked equipment, a known equipment
				// model and settings that pass the archive-read check. Failures are marked done
				// with a status, so Percent counts them as finished.
				foreach (DbMeasureScheme measureScheme in measureSchemes)
				{
					if(measureScheme.NodeEquipId?.EquipId == null)
					{
						result.SetError(measureScheme, "Пропущено");
						continue;
					}
					EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
					if(equipType == null)
					{
						result.SetError(measureScheme, "Не удалось определить модель прибора");
						continue;
					}
					EquipSettingsInfo equipSettings;
					if(!equipSettingses.TryGetValue(measureScheme.NodeEquipId.EquipId.Id, out equipSettings) ||
						equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.ReadArchive, true) != EquipSettingsCheckResultEnum.Ok)
					{
						result.SetError(measureScheme, "Не заданы настройки прибора");
						continue;
					}
					checkMeasureSchemes.Add(measureScheme);
				}
				measureSchemes = checkMeasureSchemes;
				worker.SetProgress(result.Percent);

				// Schemes that share a consumption scheme are handled together, so that scheme
				// file is loaded and checked once for the whole group. Cancellation is checked
				// before each group.
				foreach (IGrouping<DbScheme, DbMeasureScheme> grouping in measureSchemes.GroupBy(it => it.SchemeId))
				{
					if(e.Cancel)
					{
						return;
					}
					SchemeInfo scheme = SchemeInfo.Load(FileStore.FromDatabase(grouping.Key));
					if(scheme == null)
					{
						result.SetError(grouping, "Не удалось определить схему потребления");
						worker.SetProgress(result.Percent);
						continue;
					}
					// Neither a heating nor a hot-water system, so every scheme in the group gets
					// the same status.
					if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HeatingSystem) == false && 
						scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HotWaterSystem) == false)
					{
						result.SetError(grouping, "Неподходящая схема потребления.");
						worker.SetProgress(result.Percent);
						continue;
					}
					// A heating scheme whose stored system type does not allow a temperature graph
					// is skipped as a whole group.
					if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HeatingSystem) && 
						SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)grouping.Key.SystemType) == false)
					{
						result.SetError(grouping, "Пропущено");
						worker.SetProgress(result.Percent);
						continue;
					}

					checkMeasureSchemes = new List<DbMeasureScheme>();
					// Heating schemes also need an outside-temperature reference that was loaded,
					// has values in the period and has a Tnv set. Hot-water-only schemes pass this
					// step unchecked.
					foreach (var measureScheme in grouping)
					{
						if(((SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType).HasFlag(SchemeSystemTypeEnum.HeatingSystem))
						{
							TemperatureOutside temperatureOutside;
							if(measureScheme.TemperatureOutsideId == null ||
								!temperatureOutsides.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutside))
							{
								result.SetError(measureScheme, "Не удалось определить справочник Тнв");
								continue;
							}
							if(temperatureOutside.Values.Count == 0)
							{
								result.SetError(measureScheme, "В справочнике Tнв нет данных за указанный период");
								continue;
							}
							if(measureScheme.Tnv == null)
							{
								result.SetError(measureScheme, "Не удалось определить расчетную температуру наружного воздуха");
								continue;
							}
						}
						checkMeasureSchemes.Add(measureScheme);
					}

					// Progress is reported here only when some schemes were just marked with an
					// error.
					if(checkMeasureSchemes.Count() != grouping.Count())
					{
						worker.SetProgress(result.Percent);
					}
					if (checkMeasureSchemes.Count == 0)
					{
						continue;
					}

					// The hourly archive table for this scheme must exist in the data database
					// before it can be queried.
					XPClassInfo classInfo = scheme.GetXPClassInfo(dataSession, ArchiveTypeEnum.Hour);
					if (!VspDataHelper.StorageTableExists(dataSession.SessionSpData, classInfo))
					{
						result.SetError(checkMeasureSchemes, "В базе данных отсутствует таблица архива");
						worker.SetProgress(result.Percent);
						continue;
					}

					// The status parameter's field is the third selected column. Each archive row
					// therefore reads as [0] scheme id, [1] time, [2] status.
					SchemeParamInfo paramStatus = scheme.AllSchemeParams.Where(c => c.CommonParam.Type == CommonParamEnum.Status).FirstOrDefault();
					if (paramStatus.IsNullOrDefaultValue())
					{
						result.SetError(checkMeasureSchemes, "Нет необходимых для анализа данных.");
						worker.SetProgress(result.Percent);
						continue;
					}
					CriteriaOperatorCollection propertyCollaboration = new CriteriaOperatorCollection
					{
						DbArchiveMeasureScheme.Fields.MeasureSchemeId,
						DbArchiveMeasureScheme.Fields.Time,
						new OperandProperty(paramStatus.GetFieldName(""))
					};

					// Skip and Take walk through the checked schemes in batches. With 120 schemes,
					// skip takes the values 0, 50 and 100, then 150 yields nothing and the loop
					// ends. Cancellation is checked before each batch.
					int skip = 0;
					IEnumerable<DbMeasureScheme> measureScheme1;
					while ((measureScheme1 = checkMeasureSchemes.Skip(skip).Take(MaxCountMeasureSchemeForRequest)).Count() > 0)
					{
						if(e.Cancel)
						{
							return;
						}
						skip += MaxCountMeasureSchemeForRequest;
						CriteriaOperator criteria = CriteriaOperator.And(
							new InOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, measureScheme1.Select(it => new ConstantValue(it.Id))), 
							new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
							new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampEnd.ToInt()), BinaryOperatorType.LessOrEqual));

						// Archive rows are grouped by scheme id from column 0. A scheme with no
						// rows in the period gets no entry and ends as "no data".
						Dictionary<int, object[][]> archiveDatas = dataSession.SessionSpData.SelectData(classInfo, propertyCollaboration, criteria, null, null, false, 0, 0, null).GroupBy(it => (int)it[0]).ToDictionary(it => it.Key, it => it.ToArray());
						foreach (var measureScheme in measureScheme1)
						{
							TemperatureOutside temperatureOutside = null;
							if (measureScheme.TemperatureOutsideId != null)
							{
								temperatureOutsides.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutside);
							}
							double? thermalPowerTot = measureScheme.Tnv;

							List<RegimeConsumptionAnalisysRow> consumptionAnalisysRows = new List<RegimeConsumptionAnalisysRow>();
							scheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));

							object[][] datas;
							if(archiveDatas.TryGetValue(measureScheme.Id, out datas))
							{
								foreach (object[] row in datas)
								{
									// Rows without a DateTime time are ignored. A null status
									// counts as 0, and other values are rounded to three decimals.
									object objTime = row[1];
									if (!(objTime is DateTime)) { continue; }
									DateTime time = (DateTime)objTime;
									double? tnv = null;
									double status = 0;
									MeasureSchemePropertiesContract measureSchemeContract = MeasureSchemePropertiesContract.FromDb(dataSession.SessionSpDef, measureScheme);
									if (row[2] != null)
									{
										status = Convert.ToDouble(row[2]).Round(3);
									}
									double? q = null;
									// Heating is tested first, so a scheme flagged for both
									// systems is analysed as heating. An hour is skipped when the
									// scheme has an outside-temperature reference but no Tnv for
									// that time.
									if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HeatingSystem))
									{
										if (temperatureOutside != null)
										{
											TemperatureOutsideValue temperatureOutsideValue = temperatureOutside.GetValueByTime(time);
											tnv = temperatureOutsideValue?.Tnv;
											if (tnv == null)
											{
												continue;
											}
										}

										// The contract's heating thermal power is used first. If
										// it is null, the LoadHeat value is parsed from its
										// string, and with neither the hour adds no row.
										q = measureSchemeContract.ThermalPowerSO;
										if (q == null)
										{
											DbMeasureSchemeCustomProperty loadheat;
											if (!loadHeats.IsNullOrDefaultValue() && loadHeats.TryGetValue(measureScheme, out loadheat))
											{
												double? thermalConsumtion = loadheat.Value.StringToDouble();
												consumptionAnalisysRows.Add(new RegimeConsumptionAnalisysRow(status, thermalConsumtion, tnv, thermalPowerTot, false));
											}
										}
										else
										{
											consumptionAnalisysRows.Add(new RegimeConsumptionAnalisysRow(status, q, tnv, thermalPowerTot, false));
										}
									}
									else if (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HotWaterSystem))
									{
										// Hot water works the same way with the hot-water thermal
										// power and LoadHotwaterMax. tnv stays null here, and the
										// last argument is true.
										q = measureSchemeContract.ThermalPowerGVS;
										if (q == null)
										{
											DbMeasureSchemeCustomProperty loadhotwaters;
											if (!loadHotwaters.IsNullOrDefaultValue() && loadHotwaters.TryGetValue(measureScheme, out loadhotwaters))
											{
												double? thermalConsumtion = loadhotwaters.Value.StringToDouble();
												consumptionAnalisysRows.Add(new RegimeConsumptionAnalisysRow(status, thermalConsumtion, tnv, thermalPowerTot, true));
											}
										}
										else
										{
											consumptionAnalisysRows.Add(new RegimeConsumptionAnalisysRow(status, q, tnv, thermalPowerTot, true));
										}
									}
								}
							}
							// All hours were skipped or had no load value, so the scheme gets the
							// same status as one with no archive rows.
							if(consumptionAnalisysRows.Count == 0)
							{
								result.SetError(measureScheme, "Нет данных за указанный период");
							}
							else
							{
								RegimeConsumptionAnalysisByMeasureScheme regimeConsumptionAnalysisByMeasureScheme = result.Rows[measureScheme.Id];
								// Only heating schemes get counts, and hot-water schemes are just
								// marked done. The norm band is ±3% of Qn: with Qn = 100, Q below
								// 97 counts as less, 97 to 103 as norm, and above 103 as more. day
								// holds the number of analysed archive rows.
								if(scheme.SystemType.HasFlag(SchemeSystemTypeEnum.HeatingSystem))
								{
									int day = consumptionAnalisysRows.Count();
									regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessDuration = consumptionAnalisysRows.Where(c => c.Q < c.Qn - (c.Qn * 0.03)).Count();
									regimeConsumptionAnalysisByMeasureScheme.ConsumptionNormDuration = consumptionAnalisysRows.Where(c => c.Q >= c.Qn - (c.Qn * 0.03) && c.Q <= c.Qn + (c.Qn * 0.03)).Count();
									regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMoreDuration = consumptionAnalisysRows.Where(c => c.Q > c.Qn + (c.Qn * 0.03)).Count();

									regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessPercent = (((regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessDuration / day) * 100)).Round(2);
									regimeConsumptionAnalysisByMeasureScheme.ConsumptionNormPercent = (((regimeConsumptionAnalysisByMeasureScheme.ConsumptionNormDuration / day) * 100)).Round(2);
									regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMorePercent = (((regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMoreDuration / day) * 100)).Round(2);
									// Set when any part of the period fell outside the band.
									// gridView_RowCellStyle uses it to paint the deviation
									// columns.
									regimeConsumptionAnalysisByMeasureScheme.QNotNormaEvent = (regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessPercent > 0 || regimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMorePercent > 0);
								}
								regimeConsumptionAnalysisByMeasureScheme.Status = "Выполнено";
								regimeConsumptionAnalysisByMeasureScheme.IsDone = true;
							}
						}
						worker.SetProgress(result.Percent);
					}
				}
			}
			catch (UserException ex)
			{
				// A UserException's message is shown as is. Any other exception is replaced by a
				// general message, and the rows built so far are kept.
				result.Error = ex.Message;
			}
			catch
			{
				result.Error = "При запросе данных произошла ошибка";
			}
			finally
			{
				if(dataSession != null)
				{
					dataSession.Dispose();
				}
				e.Result = result;
			}
		}

		private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
		{
			// The worker can report after the form has closed, so events that reach a disposed
			// form are dropped.
			if(this.IsDisposed)
			{
				return;
			}
			UpdateWorkerStatus("Запрос данных...", e.Percent);
		}

		/// <summary>
		/// Binds the result rows in dictionary value order and puts any error in the status bar. If
		/// Result is not a WorkerRegimeConsumptionResult, the grid stays empty and the status reads
		/// "Готово".
		/// </summary>
		private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
		{
			if(this.IsDisposed)
			{
				return;
			}
			string progressStatus = "Готово";
			WorkerRegimeConsumptionResult result = e.Result as WorkerRegimeConsumptionResult;
			if (result != null)
			{
				this.DataSource = new BindingList<RegimeConsumptionAnalysisByMeasureScheme>(result.Rows.Values.ToList());
				this.gridControl.DataSource = this.DataSource;
				this.gridControl.OnAfterLoadData();
				if(!result.Error.IsNullOrWhiteSpace())
				{
					progressStatus = result.Error;
				}
			}
			UpdateWorkerStatus(progressStatus);
			UpdateStatusCounts();
		}

		private void barItemRefrech_ItemClick(object sender, ItemClickEventArgs e)
		{
			RunWorker();
		}

		/// <summary>
		/// worker_Work checks e.Cancel only before each scheme group and each batch, so a batch
		/// already requested still finishes.
		/// </summary>
		private void barItemCancel_ItemClick(object sender, ItemClickEventArgs e)
		{
			worker.Cancel();
			UpdateWorkerStatus("Запрос данных отменен");
		}

		/// <summary>
		/// FieldName binds the column to the row property of the same name. Tag keeps the
		/// PropertyInfo, and the caption comes from the property's description.
		/// </summary>
		private GridColumn AddColumn(PropertyInfo property, int? width = null)
		{
			GridColumn column = new GridColumn();
			column.Tag = property;
			column.FieldName = property.Name;
			column.Caption = property.GetDescription();
			column.Visible = true;
			if(width != null)
			{
				column.Width = width.Value;
			}
			this.gridView.Columns.Add(column);
			return column;
		}

		/// <summary>
		/// The row handle is mapped to a DataSource index, so sorting and filtering do not change
		/// which row is styled. Deviation columns turn the danger colour only when QNotNormaEvent
		/// is true, and null counts as false.
		/// </summary>
		private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
		{
			if (DataSource != null)
			{
				int index = gridView.GetDataSourceRowIndex(e.RowHandle);
				if (index >= 0 && index < DataSource.Count)
				{
					RegimeConsumptionAnalysisByMeasureScheme row = DataSource[index];
					PropertyInfo property = e.Column.Tag as PropertyInfo;
					if (property != null)
					{
						if (property == RegimeConsumptionAnalisysRow.QNotNormaEventProperty ||
							property == RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessDurationProperty ||
							property == RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultLessPercentProperty ||
							property == RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMoreDurationProperty ||
							property == RegimeConsumptionAnalysisByMeasureScheme.ConsumptionFaultMorePercentProperty)
						{
							if(row.QNotNormaEvent.GetValueOrDefault())
							{
								e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
								e.Appearance.Options.UseForeColor = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Acts only when a filter check item is checked. ListSourceRow indexes DataSource
		/// directly. A row is hidden unless at least one checked property is true on it; otherwise
		/// the grid's own filter decides.
		/// </summary>
		private void gridView_CustomRowFilter(object sender, DevExpress.XtraGrid.Views.Base.RowFilterEventArgs e)
		{
			if (DataSource != null)
			{
				if (e.ListSourceRow >= 0 && e.ListSourceRow < DataSource.Count)
				{
					RegimeConsumptionAnalysisByMeasureScheme row = DataSource[e.ListSourceRow];
					if (filterBarItems.Any(it => it.Checked))
					{
						if (!filterBarItems.Any(it => it.Checked && (bool?)((PropertyInfo)it.Tag).GetValue(row, null) == true))
						{
							e.Visible = false;
							e.Handled = true;
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Opens a new measure scheme list for the selected schemes, under the previous form.
		/// Nothing opens when the selection is empty.
		/// </summary>
		private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			if (selectedMeasureSchemes.Count > 0)
			{
				VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(selectedMeasureSchemes));
			}
		}

		/// <summary>
		/// Does the same for a new equipment list built from the selected schemes.
		/// </summary>
		private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
		{
			List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
			if (selectedMeasureSchemes.Count > 0)
			{
				VspFormManager.OpenForm<VspFormEquipList>(this.Params.PreviousForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new VspSelectedData(selectedMeasureSchemes));
			}
		}

		/// <summary>
		/// Selected handles are turned into DataSource indexes. Group and filter rows give indexes
		/// outside the list and are dropped.
		/// </summary>
		private List<RegimeConsumptionAnalysisByMeasureScheme> GetSelectedRows()
		{
			if(this.DataSource != null)
			{
				return gridView.GetSelectedRows()
					.Select(it => gridView.GetDataSourceRowIndex(it))
					.Where(it => it >= 0 && it < DataSource.Count)
					.Select(it => this.DataSource[it])
					.ToList();
			}
			return new List<RegimeConsumptionAnalysisByMeasureScheme>();
		}

		/// <summary>
		/// Reloads the schemes through the form's Session opened in OnLoadData. An id no longer in
		/// the database is left out of the result.
		/// </summary>
		private List<DbMeasureScheme> GetSelectedMeasureSchemes()
		{
			List<int> ids = GetSelectedRows().Select(it => it.MeasureSchemeId).ToList();
			if (ids.Count > 0)
			{
				return this.Session.GetObjectsByKeys<DbMeasureScheme>(ids).ToList();
			}
			return new List<DbMeasureScheme>();
		}

		private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			// Only row menus are replaced by popupMenu1, and e.Point is converted from grid
			// coordinates to screen coordinates.
			if (e.MenuType == GridMenuType.Row)
			{
				this.popupMenu1.ShowPopup(this.gridControl.PointToScreen(e.Point));
			}
		}
        /// <summary>
        /// Acts only when exactly one scheme is selected. It passes the scheme and the same period
        /// bounds that RunWorker uses, with the end at 23:59:59.
        /// </summary>
        private void barItemOpen_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<DbMeasureScheme> selectedMeasureSchemes = GetSelectedMeasureSchemes();
            if (selectedMeasureSchemes.Count == 1 )
            {
               VspFormManager.OpenForm<VspFormAnalysisRegimeConsumption>(this.ParentForm, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New,new object[] { selectedMeasureSchemes.First(), ((DateTime)barItemTimeStart.EditValue).Date,((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1) });
            }
        }

        /// <summary>
        /// After confirmation, rows are removed from the grid and their ids from MeasureSchemeIds,
        /// so the next refresh leaves them out. BeginUpdate and EndUpdate batch the grid changes,
        /// and EndUpdate raises the selection change.
        /// </summary>
        private void barItemRemove_ItemClick(object sender, ItemClickEventArgs e)
        {
            List<RegimeConsumptionAnalysisByMeasureScheme> regimeConsumptionAnalysisByMeasureSchemes = GetSelectedRows();
            if (regimeConsumptionAnalysisByMeasureSchemes.Count > 0)
            {
                if (DevExpress.XtraEditors.XtraMessageBox.Show(ParentForm, "Удалить выбранные точки учета?", VspFormManager.AppCaptionName,
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    if (DataSource != null)
                    {
                        BeginUpdate();
                        foreach (RegimeConsumptionAnalysisByMeasureScheme route in regimeConsumptionAnalysisByMeasureSchemes)
                        {
                            DataSource.Remove(route);
                            MeasureSchemeIds.Remove(route.MeasureSchemeId);
                        }
                        EndUpdate();
                    }
                }
            }
        }

		/// <summary>
		/// Toggles filtering. If a filter is active or the auto-filter row is shown, both are
		/// cleared; otherwise the auto-filter row is shown and focused for typing.
		/// </summary>
		private void barItemFilter_ItemClick(object sender, ItemClickEventArgs e)
		{
			if (!this.gridView.ActiveFilterString.IsNullOrWhiteSpace() ||
				gridView.OptionsView.ShowAutoFilterRow == true)
			{
				gridView.ClearColumnsFilter();
				gridView.OptionsView.ShowAutoFilterRow = false;
			}
			else
			{
				gridView.OptionsView.ShowAutoFilterRow = true;
				gridView.FocusedRowHandle = DevExpress.XtraGrid.GridControl.AutoFilterRowHandle;
			}
		}

		private void gridView_ColumnFilterChanged(object sender, EventArgs e)
		{
			UpdateStatusCounts();
			// Image 7 (filter clear) shows while an enabled filter is active, and image 6 (filter)
			// otherwise. These are the image collection's indexes.
			barItemFilter.ImageIndex = !gridView.ActiveFilterString.IsNullOrWhiteSpace() && gridView.ActiveFilterEnabled ? 7 : 6;
		}

		private void gridView_FocusedRowChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			RaiseSelectionChanged();
		}

		private void gridView_RowCellClick(object sender, RowCellClickEventArgs e)
		{
			// A double-click on a cell acts like the Open command.
			if (e.Clicks == 2 && e.Column != null)
			{
				this.barItemOpen_ItemClick(sender, new ItemClickEventArgs(this.barItemOpen, null));
			}
		}

		/// <summary>
		/// Enter opens and Delete removes the selection. Suppressing the key stops the grid from
		/// also acting on it.
		/// </summary>
		private void gridView_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Enter:
					e.Handled = true;
					e.SuppressKeyPress = true;
					this.barItemOpen_ItemClick(sender, new ItemClickEventArgs(this.barItemOpen, null));
					break;
				case Keys.Delete:
					e.Handled = true;
					e.SuppressKeyPress = true;
					this.barItemRemove_ItemClick(sender, new ItemClickEventArgs(this.barItemRemove, null));
					break;
			}
		}

		protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
		{
			UpdateStatusCounts();
			UpdateEnabledBarItems();
		}

		/// <summary>
		/// Open is shown only for exactly one selected row that resolves to one scheme. Remove is
		/// shown for any selection, and the new-list items follow what the selection contains.
		/// </summary>
		private void UpdateEnabledBarItems()
		{
			List<RegimeConsumptionAnalysisByMeasureScheme> regimeConsumptionAnalysisByMeasureSchemes = GetSelectedRows();
			List<DbMeasureScheme> measureSchemes = GetSelectedMeasureSchemes();
			VspSelectedData selection = new VspSelectedData(measureSchemes);
			barItemOpen.Visibility = BarSetting.SetVisibility(regimeConsumptionAnalysisByMeasureSchemes.Count == 1 && measureSchemes.Count == 1).Visibility.Value;
            barItemRemove.Visibility = BarSetting.SetVisibility(regimeConsumptionAnalysisByMeasureSchemes.Count > 0).Visibility.Value;

            barItemNewEquipList.Visibility = BarSetting.SetVisibility(selection.HasAnyEquip).Visibility.Value;
			barItemNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(selection.HasAnyMeasureScheme).Visibility.Value;

			if(!DesignMode)
			{
				// Within each group, the first visible follower gets a separator only when the
				// header starts a group and is hidden; every other follower gets none. For
				// example, with two rows selected the popup hides Open, so Remove takes over its
				// separator.
				bool? isBeginGroup = null;
				foreach (var barItemLink in this.BarItemLinkGroups)
				{
					if (barItemLink.Key.Item == null) { continue; }
					isBeginGroup = barItemLink.Key.BeginGroup && barItemLink.Key.Item.Visibility == BarItemVisibility.Never;
					for (int i = 0; i < barItemLink.Value.Count; i++)
					{
						if (barItemLink.Value[i].Item.Visibility != BarItemVisibility.Never && isBeginGroup != null)
						{
							barItemLink.Value[i].BeginGroup = (bool)isBeginGroup;
							isBeginGroup = null;
						}
						else
						{
							barItemLink.Value[i].BeginGroup = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// While working, refresh and the date editors are disabled. The marquee shows when there
		/// is no percent and the progress bar when there is one, and Cancel is visible only during
		/// a run.
		/// </summary>
		private void UpdateWorkerStatus(string status, int? percent = null)
		{
			bool work = worker.IsWork;
			barItemRefrech.Enabled = !work;
			barItemTimeStart.Enabled = !work;
			barItemTimeEnd.Enabled = !work;
			barItemMarqueeProgress.SetVisibility(work && percent == null);
			barItemProgress.SetVisibility(work && percent != null);
			barItemCancel.SetVisibility(work);
			barItemStatus.Caption = status;
			if(percent != null)
			{
				barItemProgress.EditValue = percent;
			}
		}

		/// <summary>
		/// The selection text is shown only when GetStatusCountText returns something, and
		/// visibility is set only when it actually changes.
		/// </summary>
		private void UpdateStatusCounts()
		{
			string statusSelection = null;
			if (DataSource != null)
			{
				statusSelection = VspFormCommonHelper.GetStatusCountText(gridView.SelectedRowsCount, gridView.RowCount, DataSource.Count);
			}
			if(!statusSelection.IsNullOrWhiteSpace())
			{
				barItemStatusSelection.Caption = statusSelection;
				if (barItemStatusSelection.Visibility != BarItemVisibility.Always)
				{
					barItemStatusSelection.Visibility = BarItemVisibility.Always;
				}
			}
			else
			{
				if (barItemStatusSelection.Visibility != BarItemVisibility.Never)
				{
					barItemStatusSelection.Visibility = BarItemVisibility.Never;
				}
			}
		}

		/// <summary>
		/// Adds a follower to the header's list, creating the list on first use. Followers are
		/// processed in the order they were registered.
		/// </summary>
		protected void RegBarGroupItemLink(BarItemLink groupHeader, BarItemLink item)
		{
			List<BarItemLink> barLinksItems;
			if(!BarItemLinkGroups.TryGetValue(groupHeader, out barLinksItems))
			{
				barLinksItems = new List<BarItemLink>();
				BarItemLinkGroups.Add(groupHeader, barLinksItems);
			}
			barLinksItems.Add(item);
		}

		protected override void OnBeginUpdate()
		{
			gridView.BeginDataUpdate();
		}

		/// <summary>
		/// Ending the update raises a selection change, so the counts and bar items reflect the
		/// rows that were removed.
		/// </summary>
		protected override void OnEndUpdate()
		{
			gridView.EndDataUpdate();
			RaiseSelectionChanged();
		}

		private void VspFormAnalysisTemperatureGraphs_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Stops any run still in progress so it does not outlive the form.
			worker.Abort(true);
		}

		private void VspFormAnalysisTemperatureGraphs_Shown(object sender, EventArgs e)
		{
			// The first load only lists the chosen schemes, and the analysis starts from Refresh.
			RunWorker(true);
		}

		/// <summary>
		/// Finds a custom property by Code. If there is none, a new double-typed measure-scheme
		/// property named after the code is created in the given session.
		/// </summary>
		private static DbCustomProperty LoadCustomProperty(Session session, string propertyName)
		{
			DbCustomProperty property = session.Query<DbCustomProperty>().Where(it => it.Code == propertyName).FirstOrDefault();

            if (property.IsNullOrDefaultValue())
            {
                property = new DbCustomProperty(session);
                property.Name = propertyName;
                property.Code = propertyName;
                property.DataType = (byte)CustomPropertyTypeEnum.Double;
                property.ObjectTypes = (byte)CustomPropertyObjectTypeEnum.MeasureScheme;
                property.UseValues = false;
            }
			return property;
		}

		/// <summary>
		/// Snapshot of the inputs handed to the worker. ToList copies the ids, so later changes to
		/// MeasureSchemeIds do not affect a run in progress.
		/// </summary>
		public class WorkerSettings
		{
			public List<int> MeasureSchemeIds { get; set; }
			public bool SkipAnalysis { get; set; }
			public DateTime TimeStart { get; set; }
			public DateTime TimeEnd { get; set; }
		}

		/// <summary>
		/// Rows are keyed by scheme id. Percent is done rows times 100 divided by the row count in
		/// integer arithmetic, so 7 of 20 gives 35, 1 of 3 gives 33, and an empty result gives 0.
		/// </summary>
		public class WorkerRegimeConsumptionResult
		{
			public Dictionary<int, RegimeConsumptionAnalysisByMeasureScheme> Rows { get; private set; } = new Dictionary<int, RegimeConsumptionAnalysisByMeasureScheme>();
			public string Error { get; set; }
			public int Percent
			{
				get
				{
					if (Rows.Count == 0) { return 0; }
					return (100 * Rows.Values.Where(it => it.IsDone).Count()) / Rows.Count;
				}
			}

			/// <summary>
			/// An error is stored as the row's status, and the row is marked done so that progress
			/// still moves forward.
			/// </summary>
			private void SetError(RegimeConsumptionAnalysisByMeasureScheme row, string error)
			{
				row.Status = error;
				row.IsDone = true;
			}

			/// <summary>
			/// Relies on the row created for every loaded scheme at the start of worker_Work. An Id
			/// without a row throws KeyNotFoundException.
			/// </summary>
			public void SetError(DbMeasureScheme measureSchemes, string error)
			{
				SetError(Rows[measureSchemes.Id], error);
			}

			public void SetError(IEnumerable<DbMeasureScheme> measureSchemes, string error)
			{
				foreach (DbMeasureScheme measureScheme in measureSchemes)
				{
					SetError(measureScheme, error);
				}
			}
		}

		private void SetText()
		{
			// The format has no placeholders, so the title is the fixed text. The export file name
			// follows it.
			this.Text = string.Format("Анализ соблюдения режимов теплопотребления", new object[0]);
			vspPrintHelper.ExportFileName = this.Text;
		}
		/// <summary>
		/// Accepts a link drop only from another control that carries VspSelectedData with at least
		/// one scheme id flagged as suitable for this analysis.
		/// </summary>
		private void gridControl_DragOver(object sender, DragEventArgs e)
		{
			VspDragObject data = VspDragObject.GetData(e.Data);
			if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData)
			{
				VspSelectedData dragObject = (VspSelectedData)data.DragObject;
				if (dragObject.HasAnyMeasureSchemeForAnalysisRegimeComsumption && dragObject.TotalMeasureSchemeIds.Count > 0)
				{
					e.Effect = DragDropEffects.Link;
					return;
				}
			}
			e.Effect = DragDropEffects.None;
		}

		private void gridControl_DragDrop(object sender, DragEventArgs e)
		{
			VspDragObject data = VspDragObject.GetData(e.Data);
			if (data != null && data.SourceControl != this && data.DragObject is VspSelectedData)
			{
				VspSelectedData dragObject = (VspSelectedData)data.DragObject;
				// The target is a HashSet, so a dropped id already in the list is not stored
				// twice. The list then reloads without running the analysis.
				this.MeasureSchemeIds.AddRange(dragObject.TotalMeasureSchemeIds);
				RunWorker(true);
			}
		}

		/// <summary>
		/// Saved column names are read as "col" plus a field name. "colNode" splits into "" and
		/// "Node", and that field's column gets its saved visibility and order. Names that match no
		/// column are skipped.
		/// </summary>
		private void RestoreSettingColumn()
		{
			GridColumn column = new GridColumn();

			foreach (ConfigurationElement configurationElement in this.FormConfiguration.Elements)
			{
				if (configurationElement is VspFormConfigurationGridControl)
				{
					foreach (var item in (configurationElement as VspFormConfigurationGridControl).Columns)
					{
						if (item.Name.Contains("col"))
						{
							column = this.gridView.Columns[item.Name.Split(new string[] { "col" }, StringSplitOptions.None)[1]];
							if (column != null)
							{
								column.Visible = item.Visible;
								if (item.VisibleIndex.HasValue)
								{
									column.VisibleIndex = item.VisibleIndex.Value;
								}

								column.OptionsColumn.AllowShowHide = true;
								column.OptionsColumn.ShowInCustomizationForm = true;
								column.OptionsColumn.AllowMove = true;
							}
						}
					}
				}
			}
		}
	}
}
