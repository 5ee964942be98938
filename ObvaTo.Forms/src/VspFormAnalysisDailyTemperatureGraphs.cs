using DevExpress.XtraBars;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using ObvaTo.Services.Clients;
using DevExpress.XtraGrid.Views.Grid;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using ObvaTo.Data.SpDef;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ObvaTo.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using ObvaTo.Services;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using SpDef = ObvaTo.Data.SpDef;
using SpData = ObvaTo.Data.SpData;

namespace ObvaTo.Forms
{
  public class VspFormAnalysisDailyTemperatureGraphs : VspDataForm
  {
    private RepositoryItem boolEdit;
    private BarCheckItem barItemT1Event;
    private BarCheckItem barItemT2Event;
    const int MaxCountMeasureSchemeForRequest = 50;
    private HashSet<int> MeasureSchemeIds;
    private string groupByColumnName;
    private BindingList<TemperatureGraphAnalysisRowByDateAndMeasureScheme> DataSource;

    public VspFormAnalysisDailyTemperatureGraphs()
    {
      InitializeComponent();

      boolEdit = CreateBoolEditorInstance();

      barItemFilter.Caption = "Показать/скрыть строку авто-фильтра";

      barItemTimeStart.EditValue = DateTime.Now.AddMonths(-1).Date;
      barItemTimeEnd.EditValue = DateTime.Now.Date;
      barDatePrev.EditValue = DateTime.Now.AddMonths(-2).Date;

      VspFormCommonHelper.SetArchiveTimeStampLimits(repositoryItemDateEdit1);
      VspFormCommonHelper.SetDateTimeFormat(repositoryItemDateEdit1, DateTimeAccuracyLevelEnum.Day);

      VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeStart);
      VspFormCommonHelper.SetDateTimeFormat(repTimeStart, DateTimeAccuracyLevelEnum.Day);
      VspFormCommonHelper.SetArchiveTimeStampLimits(repTimeEnd);
      VspFormCommonHelper.SetDateTimeFormat(repTimeEnd, DateTimeAccuracyLevelEnum.Day);

      var measureSchemeColumn = AddColumn(TemperatureGraphAnalysisRowByDateAndMeasureScheme.MeasureSchemeProperty, 370);
      measureSchemeColumn.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;
      measureSchemeColumn.OptionsColumn.AllowEdit = false;
      measureSchemeColumn.OptionsColumn.AllowShowHide = false;
      measureSchemeColumn.OptionsColumn.AllowMove = false;

      var timeColumn = AddColumn(TemperatureGraphAnalysisRowByDate.TimeProperty, 70);
      timeColumn.DisplayFormat.FormatType = DevExpress.Utils.FormatType.DateTime;
      timeColumn.DisplayFormat.FormatString = ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day].GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Minute);
      timeColumn.Fixed = DevExpress.XtraGrid.Columns.FixedStyle.Left;

      AddColumn(TemperatureGraphAnalysisRow.TnvProperty, 70);
      AddColumn(TemperatureGraphAnalysisRow.T1Property, 70);
      AddColumn(TemperatureGraphAnalysisRow.T1grProperty, 70);
      AddColumn(TemperatureGraphAnalysisRow.Dt1Property, 70);
      AddColumn(TemperatureGraphAnalysisRow.Dt1PerProperty, 70);
      AddColumn(TemperatureGraphAnalysisRow.T1EventProperty, 90);
      AddColumn(TemperatureGraphAnalysisRow.T2Property, 70);
      AddColumn(TemperatureGraphAnalysisRow.T2grProperty, 70);
      AddColumn(TemperatureGraphAnalysisRow.Dt2Property, 70);
      AddColumn(TemperatureGraphAnalysisRow.Dt2PerProperty, 70);
      AddColumn(TemperatureGraphAnalysisRow.T2EventProperty, 90);

      if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
      {
        AddColumn(TemperatureGraphAnalysisRow.M1Property, 70);
        AddColumn(TemperatureGraphAnalysisRow.M2Property, 70);
        AddColumn(TemperatureGraphAnalysisRow.M1contractProperty, 70);
        AddColumn(TemperatureGraphAnalysisRow.M2contractProperty, 70);
        AddColumn(TemperatureGraphAnalysisRow.ratingT1Property, 70);
        AddColumn(TemperatureGraphAnalysisRow.ratingT2Property, 70);
        AddColumn(TemperatureGraphAnalysisRowByDate.TimePrevProperty, 70);
        AddColumn(TemperatureGraphAnalysisRow.TnvPropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.T1PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.T2PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.T1grPropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.T2grPropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.M1PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.M2PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.Dt1PerPropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.Dt2PerPropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.ratingT1PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.ratingT2PropertyPrev, 70);
        AddColumn(TemperatureGraphAnalysisRow.deltaRatingT1Property, 70);
        AddColumn(TemperatureGraphAnalysisRow.deltaRatingT2Property, 70);
      }
      else
      {
        barDatePrev.Visibility = BarItemVisibility.Never;
      }

      AddColumn(TemperatureGraphAnalysisRowByDate.OnOffRecordsProperty, 150);

      RestoreGridSettings();

      foreach (GridColumn column in gridView.Columns)
      {
        var propertyInfo = column.Tag as PropertyInfo;
        if (propertyInfo != null && propertyInfo.PropertyType == typeof(bool?))
        {
          column.ColumnEdit = boolEdit;
        }
      }

      barManager.ForceInitialize();

      barItemT1Event = AddFilterBarItem(TemperatureGraphAnalysisRow.T1EventProperty);
      barItemT2Event = AddFilterBarItem(TemperatureGraphAnalysisRow.T2EventProperty);

      BarItemLink groupLink;
      BarItemLink popupOpenLink;
      BarItemLink barOpenLink;

      groupLink = popupMenu1.ItemLinks.First(c => c.Item == barItemNewMeasureSchemeList);
      RegBarGroupItemLink(groupLink, popupMenu1.ItemLinks.First(c => c.Item == barItemNewEquipList));

      barOpenLink = bar1.ItemLinks.First(c => c.Item == barItemOpen);
      RegBarGroupItemLink(barOpenLink, bar1.ItemLinks.First(c => c.Item == barItemRemove));

      popupOpenLink = popupMenu1.ItemLinks.First(c => c.Item == barItemOpen);
      RegBarGroupItemLink(popupOpenLink, popupMenu1.ItemLinks.First(c => c.Item == barItemRemove));

      groupLink = bar1.ItemLinks.First(c => c.Item == this.barItemT1Event);
      groupLink.BeginGroup = true;

      RegBarGroupItemLink(groupLink, bar1.ItemLinks.First(c => c.Item == this.barItemT2Event));

      this.vspPrintHelper.CreateMenu(this.bar1, barItemT1Event);

      barGroupByItem.EditValue = 3;
    }

    private string GetGroupByColumnName(int v)
    {
      if (v == 1)
      {
        return TemperatureGraphAnalysisRowByDateAndMeasureScheme.MeasureSchemeProperty.Name;
      }
      else if (v == 2)
      {
        return TemperatureGraphAnalysisRowByDate.TimeProperty.Name;
      }
      else
        return null;
    }

    private List<BarCheckItem> filterBarItems = new List<BarCheckItem>();

    private BarCheckItem AddFilterBarItem(PropertyInfo property)
    {
      var it = new BarCheckItem(this.barManager);
      it.Tag = property;
      it.Caption = property.GetDescription();
      it.CheckedChanged += this.CheckItim_CheckedChanged;

      bar1.ItemLinks.Add(it);

      filterBarItems.Add(it);

      return it;
    }

    private void CheckItim_CheckedChanged(object sender, ItemClickEventArgs e)
    {
      gridControl.RefreshDataSource();

      UpdateStatusCounts();
    }

    protected override void OnLoadData()
    {
      VspClient.Default.UserRights.ThrowExceptionIfDeny(UserRightEnum.AnalysisTemperatureGraph);

      Session = VspClient.Default.CreateUnitOfWork(true);

      foreach (var param in this.Params.Objects)
      {
        var selectedData = param as VspSelectedData;
        if (selectedData != null)
          MeasureSchemeIds = selectedData.TotalMeasureSchemeIds;
        else
        {
          var graphSettings = param as AnalysisTemperatureGraphSettingsBase;
          if (graphSettings != null)
          {
            this.MeasureSchemeIds = graphSettings.MeasureSchemeIds.ToHashSet();

            this.barItemTimeStart.EditValue = graphSettings.TimeStart;
            this.barItemTimeEnd.EditValue = graphSettings.TimeEnd;
            barDatePrev.EditValue = graphSettings.TimeStartPrev;
          }
        }
      }

      if (MeasureSchemeIds == null)
        throw new ArgumentNullException("MeasureSchemes");

      OnUserRightsChanged();

      SubscribeToUserRightsChanged();
    }

    protected override void OnUserRightsChanged()
    {
      if (VspClient.Default.UserRights.Deny(UserRightEnum.AnalysisTemperatureGraph))
      {
        this.Close();
      }
    }

    void RunWorker()
    {
      if (worker.IsWork)
        return;

      gridControl.DataSource = null;
      DataSource = null;
      UpdateStatusCounts();

      var settings = new WorkerSettings();

      settings.MeasureSchemeIds = MeasureSchemeIds.ToList();
      settings.TimeStart = ((DateTime)barItemTimeStart.EditValue).Date;
      settings.TimeEnd = ((DateTime)barItemTimeEnd.EditValue).Date.AddDays(1).AddSeconds(-1);
      settings.TimeStartPrev = ((DateTime)barDatePrev.EditValue).Date;
      settings.TimeEndPrev = settings.TimeStartPrev.Add(settings.TimeEnd - settings.TimeStart);

      worker.Run(settings);
    }

    private List<SpDef.DbMeasureScheme> FilterValidMeasureSchemes(Dictionary<int, EquipSettingsInfo> equipSettingsData,
      WorkerResult result, IEnumerable<DbMeasureScheme> measureSchemes)
    {
      return measureSchemes.Where(measureScheme =>
      {
        if (measureScheme.NodeEquipId?.EquipId == null)
        {
          result.SetError(measureScheme, "Пропущено");
          return false;
        }

        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
        if (equipType == null)
        {
          result.SetError(measureScheme, "Не удалось определить модель прибора");
          return false;
        }

        EquipSettingsInfo equipSettings;
        if (!equipSettingsData.TryGetValue(measureScheme.NodeEquipId.EquipId.Id, out equipSettings) ||
          equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.IntegrationTGraph, true) != EquipSettingsCheckResultEnum.Ok)
        {
          result.SetError(measureScheme, "Не заданы настройки прибора");
          return false;
        }
        return true;
      }).ToList();
    }

    private List<SpDef.DbMeasureScheme> FilterMeasureSchemesByTemperatureGraphSettings(
      Dictionary<int, TemperatureGraph> temperatureGraphData,
      Dictionary<int, TemperatureOutside> temperatureOutsideData,
      WorkerResult result, IEnumerable<DbMeasureScheme> measureSchemes)
    {
      return measureSchemes.Where(measureScheme =>
      {
        TemperatureGraph temperatureGraph;
        if (measureScheme.TemperatureGraphId == null ||
          !temperatureGraphData.TryGetValue(measureScheme.TemperatureGraphId.Id, out temperatureGraph))
        {
          result.SetError(measureScheme, "Не удалось определить температурный график");
          return false;
        }

        if (temperatureGraph.Values.Count == 0)
        {
          result.SetError(measureScheme, "Температурный график не содержит значения");
          return false;
        }

        if (measureScheme.TemperatureGraphAnalysisType == (int)TemperatureGraphAnalysisTypeEnum.AutomaticControl)
        {
          TemperatureOutside temperatureOutside;
          if (measureScheme.TemperatureOutsideId == null ||
          !temperatureOutsideData.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutside))
          {
            result.SetError(measureScheme, "Не удалось определить справочник Тнв");
            return false;
          }

          if (temperatureOutside.Values.Count == 0)
          {
            result.SetError(measureScheme, "В справочнике Tнв нет данных за указанный период");
            return false;
          }
        }

        return true;
      }).ToList();
    }

    private Dictionary<SpDef.DbMeasureScheme, SpDef.DbMeasureSchemeOnOffRecord[]> GetOnOffRecordDict(VspDataSessionBase dataSession, List<SpDef.DbMeasureScheme> measureSchemes)
    {
      return dataSession.SessionSpDef.Query<SpDef.DbMeasureSchemeOnOffRecord>()
        .Where(r => measureSchemes.Contains(r.MeasureSchemeId))
        .GroupBy(i => i.MeasureSchemeId)
        .ToDictionary(
          g => g.Key,
          g => g.ToArray()
        );
    }

    private DevExpress.Data.Filtering.CriteriaOperatorCollection GetQueryProperties(SchemeChannelInfo directChannel, SchemeChannelInfo reversChannel)
    {
      var ParamHourEnergiDirect = directChannel.SchemeParams[CommonParamEnum.hourEnergi];
      var ParamHourEnergiDirectRevers = reversChannel.SchemeParams[CommonParamEnum.hourEnergi];
      var ParamHourTSVDirect = directChannel.SchemeParams[CommonParamEnum.hourTSV];
      var ParamHourTSVDirectRevers = reversChannel.SchemeParams[CommonParamEnum.hourTSV];

      var props = new CriteriaOperatorCollection();

      props.Add(SpData.DbArchiveMeasureScheme.Fields.MeasureSchemeId);
      props.Add(SpData.DbArchiveMeasureScheme.Fields.Time);
      props.Add(new OperandProperty(ParamHourEnergiDirect.GetFieldName()));
      props.Add(new OperandProperty(ParamHourEnergiDirectRevers.GetFieldName()));
      props.Add(new OperandProperty(ParamHourTSVDirect.GetFieldName()));
      props.Add(new OperandProperty(ParamHourTSVDirectRevers.GetFieldName()));

      return props;
    }

    private CriteriaOperator GetFilter(List<SpDef.DbMeasureScheme> measureSchemesForRequest, ArchiveTimeStamp timeStampStart, ArchiveTimeStamp timeStampEnd)
    {
      return CriteriaOperator.And(
        new InOperator(SpData.DbArchiveMeasureScheme.Fields.MeasureSchemeId,
          measureSchemesForRequest.Select(it => new ConstantValue(it.Id))),
        new BinaryOperator(SpData.DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
        new BinaryOperator(SpData.DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampEnd.ToInt()), BinaryOperatorType.LessOrEqual));
    }


    private List<TemperatureGraphAnalysisRowByDateAndMeasureScheme> GetMeasureSchemeRows(VspDataSessionBase dataSession,
      SpDef.DbMeasureScheme measureScheme,
      SchemeInfo schemeInfo,
      Dictionary<int, object[][]> data,
      Dictionary<int, Dictionary<DateTime, object[]>> dataPrev,
      Dictionary<int, TemperatureGraph> temperatureGraphData,
      Dictionary<int, TemperatureOutside> temperatureOutsideData,
      Dictionary<int, TemperatureOutside> temperatureOutsideDataPrev,
      Dictionary<SpDef.DbMeasureScheme, SpDef.DbMeasureSchemeOnOffRecord[]> onOffRecordDict,
      TemperatureGraphAnalysisProperties defaultAnalysisProperties,
      int dTimePrev,
      ArchiveTimeStampInterval interval)
    {
      var measureSchemeAnalysisProperties =
        TemperatureGraphAnalysisProperties.FromDb(dataSession.SessionSpDef, measureScheme) ?? defaultAnalysisProperties;

      TemperatureGraph temperatureGraph = temperatureGraphData[measureScheme.TemperatureGraphId.Id];
      TemperatureOutside temperatureOutside = null;
      TemperatureOutside temperatureOutsidePrev = null;

      if (measureScheme.TemperatureGraphAnalysisType == (int)TemperatureGraphAnalysisTypeEnum.AutomaticControl)
      {
        temperatureOutsideData.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutside);
        if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
        {
          temperatureOutsideDataPrev.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutsidePrev);
        }
      }

      MeasureSchemePropertiesContract contract;
      if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
      {
        contract = MeasureSchemePropertiesContract.FromDb(dataSession.SessionSpDef, measureScheme);
      }
      else
      {
        contract = new MeasureSchemePropertiesContract(measureScheme);
      }

      var result = new List<TemperatureGraphAnalysisRowByDateAndMeasureScheme>();

      object[][] measureSchemeData;

      if (data.TryGetValue(measureScheme.Id, out measureSchemeData))
      {
        foreach (var row in measureSchemeData)
        {
          TemperatureGraphAnalysisRowByDateAndMeasureScheme analysisRow = null;
          DateTime time = (DateTime)row[1];

          var timePrev = time.Date.AddDays(dTimePrev);
          object[] rowPrev = null;

          if (VspGlobal.IsAlritroTemperatureGraphFlagSet() && dataPrev != null)
          {
            if (dataPrev.TryGetValue(measureScheme.Id, out Dictionary<DateTime, object[]> measureSchemeDataPrev))
            {
              measureSchemeDataPrev.TryGetValue(timePrev, out rowPrev);
            }
          }

          double? valueTnv = null;
          double? valueT1 = null;
          double? valueT2 = null;
          double? valueM1 = null;
          double? valueM2 = null;

          var rowTimeStart = ArchiveTimeStamp.Move(interval.TimeStart.Span, time, -1).AddSeconds(1);

          if (row[2] != null)
            valueT1 = VspCommonHelper.Round(Convert.ToDouble(row[2]), 2);
          if (row[3] != null)
            valueT2 = VspCommonHelper.Round(Convert.ToDouble(row[3]), 2);

          if (temperatureOutside != null)
          {
            var tnvValue = temperatureOutside.GetValueByTime(time);
            valueTnv = tnvValue != null ? (double?)VspCommonHelper.Round(tnvValue.Tnv, 2) : null;
          }

          if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
          {
            if (row[4] != null)
              valueM1 = VspCommonHelper.Round(Convert.ToDouble(row[4]), 2);
            if (row[5] != null)
              valueM2 = VspCommonHelper.Round(Convert.ToDouble(row[5]), 2);

            double? valueTnvPrev = null;
            double? valueT1Prev = null;
            double? valueT2Prev = null;
            double? valueM1Prev = null;
            double? valueM2Prev = null;

            if (rowPrev != null)
            {
              timePrev = (DateTime)rowPrev[1];

              if (rowPrev[2] != null)
                valueT1Prev = VspCommonHelper.Round(Convert.ToDouble(rowPrev[2]), 2);
              if (rowPrev[3] != null)
                valueT2Prev = VspCommonHelper.Round(Convert.ToDouble(rowPrev[3]), 2);

              if (temperatureOutsidePrev != null)
              {
                var tnvValuePrev = temperatureOutsidePrev.GetValueByTime(timePrev);
                valueTnvPrev = tnvValuePrev != null ? (double?)VspCommonHelper.Round(tnvValuePrev.Tnv, 2) : null;
              }

              if (rowPrev[4] != null)
                valueM1Prev = VspCommonHelper.Round(Convert.ToDouble(rowPrev[4]), 2);
              if (rowPrev[5] != null)
                valueM2Prev = VspCommonHelper.Round(Convert.ToDouble(rowPrev[5]), 2);
            }
            analysisRow = new TemperatureGraphAnalysisRowByDateAndMeasureScheme(measureScheme, time,
              valueTnv, valueT1, valueT2, valueM1, valueM2,
              timePrev, valueTnvPrev, valueT1Prev, valueT2Prev, valueM1Prev, valueM2Prev);
            analysisRow.Аnalyze(measureSchemeAnalysisProperties, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);
            analysisRow.АnalyzePrev(measureSchemeAnalysisProperties, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);

            var thermalPowerSO = contract.ThermalPowerSO;
            var thermalPowerGVS = contract.ThermalPowerGVS;

            if (thermalPowerSO.HasValue && thermalPowerGVS.HasValue)
            {
              analysisRow.Аnalyze(thermalPowerSO.Value, thermalPowerGVS.Value, schemeInfo.IsOpen);
              analysisRow.АnalyzePrev(thermalPowerSO.Value, thermalPowerGVS.Value, schemeInfo.IsOpen);
            }
          }
          else
          {
            analysisRow = new TemperatureGraphAnalysisRowByDateAndMeasureScheme(measureScheme, time,
              valueTnv, valueT1, valueT2);
            analysisRow.Аnalyze(measureSchemeAnalysisProperties, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);
          }

          if (analysisRow != null)
          {
            SpDef.DbMeasureSchemeOnOffRecord[] recs;
            if (onOffRecordDict.TryGetValue(measureScheme, out recs) && recs != null)
            {
              var newRecs = recs.Where(r => r.OverlapsWith(rowTimeStart, time)).ToArray();
              analysisRow.OnOffRecords = new MeasureSchemeOnOffRecordCollection(newRecs);
            }

            result.Add(analysisRow);
          }
        }
      }

      return result;
    }

    private Dictionary<int, object[][]> GetDataForMeasureSchemes(
      VspDataSessionBase dataSession, DevExpress.Xpo.Metadata.XPClassInfo tableClassInfo, DevExpress.Data.Filtering.CriteriaOperatorCollection properties,
      IEnumerable<SpDef.DbMeasureScheme> measureSchemesForRequest,
      ArchiveTimeStamp timeStampStart, ArchiveTimeStamp timeStampEnd)
    {
      var filter = GetFilter(
        measureSchemesForRequest.ToList(),
        timeStampStart,
        timeStampEnd
        );

      return dataSession.SessionSpData.SelectData(tableClassInfo, properties, filter,
        null, null, false, 0, 0, null)
        .GroupBy(it => (int)it[0]).ToDictionary(it => it.Key, it => it.ToArray());
    }

    private Dictionary<int, Dictionary<DateTime, object[]>> GetDataPrevForMeasureSchemes(
      VspDataSessionBase dataSession, DevExpress.Xpo.Metadata.XPClassInfo tableClassInfo, DevExpress.Data.Filtering.CriteriaOperatorCollection properties,
      IEnumerable<SpDef.DbMeasureScheme> measureSchemesForRequest,
      ArchiveTimeStamp timeStampStartPrev, ArchiveTimeStamp timeStampEndPrev)
    {
      var filter = GetFilter(
        measureSchemesForRequest.ToList(),
        timeStampStartPrev,
        timeStampEndPrev
        );

      return dataSession.SessionSpData.SelectData(tableClassInfo, properties, filter,
        null, null, false, 0, 0, null)
        .GroupBy(it => (int)it[0]).ToDictionary(it => it.Key, it => it.ToArray())
        .ToDictionary(it => it.Key,
          it => it.Value
          .GroupBy(r => ((DateTime)r[1]).Date)
          .ToDictionary(m => m.Key, m => m.First()));
    }

    private void worker_Work(object sender, VspThreadWorkEventArgs e)
    {
      this.worker.SetProgress(null);

      VspDataSessionBase dataSession = null;

      var result = new WorkerResult();

      try
      {
        dataSession = VspClient.Default.CreateSessionBag();

        var settings = (WorkerSettings)e.Argument;

        var measureSchemes = dataSession.SessionSpDef.GetObjectsByKeys<SpDef.DbMeasureScheme>(settings.MeasureSchemeIds, true, false).ToList();

        result.Total = measureSchemes.Count;

        if (settings.TimeStart > settings.TimeEnd)
          throw new UserException("Время начала периода позже окончания периода");

        var timeStartAll = settings.TimeStart;
        var timeEndAll = settings.TimeEnd;
        var timeStartAllPrev = settings.TimeStartPrev;
        var timeEndAllPrev = settings.TimeStartPrev.Add(timeEndAll - timeStartAll);
        var dTimePrev = (timeStartAllPrev - timeStartAll).Days;


        ArchiveTimeStampInterval intervalAll = new ArchiveTimeStampInterval(new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], timeStartAll), new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], timeEndAll));
        var intervalAllPrev = new ArchiveTimeStampInterval(new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], timeStartAllPrev), new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], timeEndAllPrev));

        var TimestampStartAll = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], settings.TimeStart);
        var TimestampEndAll = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], settings.TimeEnd);
        var TimestampStartAllPrev = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], settings.TimeStartPrev);
        var TimestampEndAllPrev = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day], settings.TimeEndPrev);

        var equipDict = EquipSettingsInfo.LoadEquipSettingsLast(dataSession.SessionSpDef,
          measureSchemes.Select(it => it.NodeEquipId?.EquipId).Where(it => it != null).Distinct());

        var temperatureGraphDict = TemperatureGraph.FromDb(
          measureSchemes.Select(it => it.TemperatureGraphId).Where(it => it != null).Distinct());

        var temperatureOutsideDict = TemperatureOutside.FromDb(
          measureSchemes.Select(it => it.TemperatureOutsideId).Where(it => it != null).Distinct(),
          settings.TimeStart, settings.TimeEnd);

        var temperatureOutsideDictPrev = TemperatureOutside.FromDb(
          measureSchemes.Select(it => it.TemperatureOutsideId).Where(it => it != null).Distinct(),
          settings.TimeStartPrev, settings.TimeEndPrev);

        var defaultAnalysisProperty = TemperatureGraphAnalysisProperties.FromDb(dataSession.SessionSpDef);

        measureSchemes = FilterValidMeasureSchemes(equipDict, result, measureSchemes);

        var onOffRecordDict = GetOnOffRecordDict(dataSession, measureSchemes);

        worker.SetProgress(result.Percent);

        var schemeGroupes = measureSchemes.GroupBy(it => it.SchemeId);
        foreach (var schemeMeasureSchemes in schemeGroupes)
        {
          if (e.Cancel)
            return;

          int measureSchemesCount = schemeMeasureSchemes.Count();

          if (!SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)schemeMeasureSchemes.Key.SystemType))
          {
            result.SetError(schemeMeasureSchemes, "Пропущено");
            result.AddToProcessed(measureSchemesCount);

            worker.SetProgress(result.Percent);
            continue;
          }

          SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(schemeMeasureSchemes.Key));
          if (schemeInfo == null)
          {
            result.SetError(schemeMeasureSchemes, "Не удалось определить схему потребления");
            result.AddToProcessed(measureSchemesCount);

            worker.SetProgress(result.Percent);
            continue;
          }

          var directChannel = schemeInfo.Channels.FirstOrDefault(c => c.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.DirectPipe, 1)));
          var reversChannel = schemeInfo.Channels.FirstOrDefault(c => c.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.ReversPipe, 1)));

          if (directChannel == null || reversChannel == null)
          {
            result.SetError(schemeMeasureSchemes, "Пропущено");
            result.AddToProcessed(measureSchemesCount);

            worker.SetProgress(result.Percent);
            continue;
          }

          var measureSchemesTemp =
            FilterMeasureSchemesByTemperatureGraphSettings(temperatureGraphDict, temperatureOutsideDict, result, schemeMeasureSchemes);

          if (measureSchemesTemp.Count() != schemeMeasureSchemes.Count())
          {
            result.AddToProcessed(measureSchemesCount - measureSchemesTemp.Count());

            worker.SetProgress(result.Percent);
          }

          if (measureSchemesTemp.Count == 0)
            continue;

          var tableClassInfo = schemeInfo.GetXPClassInfo(dataSession, ArchiveTypeEnum.Day);

          if (!VspDataHelper.StorageTableExists(dataSession.SessionSpData, tableClassInfo))
          {
            result.SetError(measureSchemesTemp, "В базе данных отсутствует таблица архива");
            result.AddToProcessed(measureSchemesCount);

            worker.SetProgress(result.Percent);
            continue;
          }

          var properties = GetQueryProperties(directChannel, reversChannel);

          for (int i = 0; ; i += MaxCountMeasureSchemeForRequest)
          {
            if (e.Cancel)
              return;

            var measureSchemesForRequest = measureSchemesTemp.Skip(i).Take(MaxCountMeasureSchemeForRequest);
            if (measureSchemesForRequest.Count() == 0)
              break;

            // Получить данные, которые будут использоваться для построения таблицы

            var data = GetDataForMeasureSchemes(dataSession, tableClassInfo, properties,
              measureSchemesForRequest, TimestampStartAll, TimestampEndAll);

            Dictionary<int, Dictionary<DateTime, object[]>> dataPrev = null;
            if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
            {
              dataPrev = GetDataPrevForMeasureSchemes(dataSession, tableClassInfo, properties,
                measureSchemesForRequest, TimestampStartAllPrev, TimestampEndAllPrev);
            }
         
            foreach (var measureScheme in measureSchemesForRequest)
            {
              var measureSchemeRows = GetMeasureSchemeRows(dataSession, measureScheme, schemeInfo,
                data, dataPrev, temperatureGraphDict, temperatureOutsideDict, temperatureOutsideDictPrev, 
                onOffRecordDict, defaultAnalysisProperty, dTimePrev, intervalAll);

              if (measureSchemeRows.Count == 0)
                continue;

              // Вычисление диагноза системы по рейтингу
              if (VspGlobal.IsAlritroTemperatureGraphFlagSet())
              {
                AnalysisTemperatureGraphHelper.CalculateRatingsForAlritro(measureSchemeRows);
              }

              result.Rows.AddRange(measureSchemeRows);

              result.AddToProcessed(1);
              worker.SetProgress(result.Percent);
            }
          }
        }

      }
      catch (UserException ex)
      {
        result.Error = ex.Message;
      }
#if !DEBUG
      catch (Exception)
      {
        result.Error = "При запросе данных произошла ошибка";
      }
#endif
      finally
      {
        if (dataSession != null)
          dataSession.Dispose();

        e.Result = result;
      }
    }

    private void worker_ProgressChanged(object sender, VspThreadProgressChangedEventArgs e)
    {
      if (this.IsDisposed)
        return;

      UpdateWorkerStatus("Запрос данных...", e.Percent);
    }

    private void SetGrouping()
    {
      this.gridView.BeginSort();
      try
      {
        this.gridView.ClearGrouping();
        if (!String.IsNullOrEmpty(this.groupByColumnName))
        {
          this.gridView.Columns[this.groupByColumnName].GroupIndex = 0;
        }
      }
      finally
      {
        this.gridView.EndSort();
      }
    }

    private void worker_Complete(object sender, VspThreadCompleteEventArgs e)
    {
      if (this.IsDisposed)
        return;

      var status = "Готово";

      var workerResult = e.Result as WorkerResult;
      if (workerResult != null)
      {
        DataSource = new BindingList<TemperatureGraphAnalysisRowByDateAndMeasureScheme>(workerResult.Rows);
        gridControl.DataSource = DataSource;
        gridControl.OnAfterLoadData();

        SetGrouping();

        if (!StringHelper.IsNullOrWhiteSpace(workerResult.Error))
          status = workerResult.Error;
      }

      UpdateWorkerStatus(status);

      UpdateStatusCounts();
    }

    private void barItemRefrech_ItemClick(object sender, ItemClickEventArgs e)
    {
      RunWorker();
    }

    private void barItemCancel_ItemClick(object sender, ItemClickEventArgs e)
    {
      worker.Cancel();
      UpdateWorkerStatus("Запрос данных отменен");
    }

    private GridColumn AddColumn(PropertyInfo property, int? width = null)
    {
      var column = new GridColumn();
      column.Tag = property;
      column.FieldName = property.Name;
      column.Caption = property.GetDescription();
      column.Visible = true;

      if (width.HasValue)
      {
        column.Width = width.Value;
      }

      gridView.Columns.Add(column);

      return column;
    }

    private void gridView_RowCellStyle(object sender, RowCellStyleEventArgs e)
    {
      if (this.DataSource != null)
      {
        var rowIndex = gridView.GetDataSourceRowIndex(e.RowHandle);

        if (rowIndex >= 0 && rowIndex < this.DataSource.Count)
        {
          var row = this.DataSource[rowIndex];

          var propertyInfo = e.Column.Tag as PropertyInfo;
          if (propertyInfo != null)
          {
            if (propertyInfo == TemperatureGraphAnalysisRow.Dt1Property ||
              propertyInfo == TemperatureGraphAnalysisRow.Dt1PerProperty)
            {
              if (row.T1Event.GetValueOrDefault())
              {
                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                e.Appearance.Options.UseForeColor = true;
              }
            }
            else if (propertyInfo == TemperatureGraphAnalysisRow.Dt2Property ||
              propertyInfo == TemperatureGraphAnalysisRow.Dt2PerProperty)
            {
              if (row.T2Event.GetValueOrDefault())
              {
                e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
                e.Appearance.Options.UseForeColor = true;
              }
            }
            else if (propertyInfo.PropertyType == typeof(bool?) &&
                    Object.Equals(e.CellValue, true))
            {
              e.Appearance.ForeColor = VspFormCommonHelper.ColorDanger;
              e.Appearance.Options.UseForeColor = true;
            }
          }
        }
      }
    }

    private void gridView_CustomRowFilter(object sender, RowFilterEventArgs e)
    {
      if (this.DataSource == null ||
        e.ListSourceRow < 0 ||
        e.ListSourceRow >= this.DataSource.Count)
        return;

      var row = this.DataSource[e.ListSourceRow];

      if (filterBarItems.Any(it => it.Checked) &&
        !filterBarItems.Any(it => it.Checked && ((bool?)((PropertyInfo)it.Tag).GetValue(row, null)).GetValueOrDefault()))
      {
        e.Visible = false;
        e.Handled = true;
      }
    }

    private void barNewMeasureSchemeList_ItemClick(object sender, ItemClickEventArgs e)
    {
      var measureSchemes = GetSelectedMeasureSchemes();
      if (measureSchemes.Count > 0)
      {
        VspFormManager.OpenForm<VspFormMeasureSchemeList>(this.Params.PreviousForm,
          VspFormShowTypeEnum.Mdi,
          VspFormReasonTypeEnum.New,
          new VspSelectedData(measureSchemes));
      }
    }

    private void barNewEquipList_ItemClick(object sender, ItemClickEventArgs e)
    {
      var measureSchemes = GetSelectedMeasureSchemes();
      if (measureSchemes.Count > 0)
      {
        VspFormManager.OpenForm<VspFormEquipList>(this.Params.PreviousForm,
          VspFormShowTypeEnum.Mdi,
          VspFormReasonTypeEnum.New,
          new VspSelectedData(measureSchemes));
      }
    }

    private List<TemperatureGraphAnalysisRowByDateAndMeasureScheme> GetSelectedRows()
    {
      if (DataSource != null)
      {
        return gridView.GetSelectedRows().Select(it => gridView.GetDataSourceRowIndex(it))
          .Where(it => it >= 0 && it < DataSource.Count)
          .Select(it => DataSource[it])
          .ToList();
      }

      return new List<TemperatureGraphAnalysisRowByDateAndMeasureScheme>();
    }

    private List<SpDef.DbMeasureScheme> GetSelectedMeasureSchemes()
    {
      var measureSchemeIds = GetSelectedRows().Select(it => it.MeasureSchemeId).ToHashSet();

      if (measureSchemeIds.Count > 0)
      {
        return Session.GetObjectsByKeys<SpDef.DbMeasureScheme>(measureSchemeIds.ToArray(), true, false)
          .ToList();
      }

      return new List<SpDef.DbMeasureScheme>();
    }

    private void gridView_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
      if (e.MenuType == GridMenuType.Row)
      {
        this.popupMenu1.ShowPopup(this.gridControl.PointToScreen(e.Point));
      }
    }

    private void barItemOpen_ItemClick(object sender, ItemClickEventArgs e)
    {
      var measureSchemes = GetSelectedMeasureSchemes();

      if (measureSchemes.Count == 1)
      {
        VspFormManager.OpenForm<VspFormAnalysisTemperatureGraph>(this.ParentForm,
          VspFormShowTypeEnum.Mdi,
          VspFormReasonTypeEnum.Default,
          measureSchemes[0],
          (DateTime)barItemTimeStart.EditValue,
          (DateTime)barItemTimeEnd.EditValue,
          (DateTime)barDatePrev.EditValue);
      }
    }

    private void barItemRemove_ItemClick(object sender, ItemClickEventArgs e)
    {
      var rowsToRemove = GetSelectedRows();

      if (rowsToRemove.Count > 0 &&
        DevExpress.XtraEditors.XtraMessageBox.Show(this.ParentForm, "Удалить выбранные строки?",
          VspFormManager.AppCaptionName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK &&
        DataSource != null)
      {
        var measureSchemesToRemove = new HashSet<int>();

        this.BeginUpdate();

        foreach (var row in rowsToRemove)
        {
          int measureSchemeId = row.MeasureSchemeId;
          if (DataSource.Remove(row))
          {
            measureSchemesToRemove.Add(measureSchemeId);
          }
        }

        var idsToKeep = DataSource.Select(i => i.MeasureSchemeId).ToHashSet();

        this.MeasureSchemeIds.RemoveWhere(id => measureSchemesToRemove.Contains(id) && !idsToKeep.Contains(id));

        this.EndUpdate();
      }
    }

    private void barItemFilter_ItemClick(object sender, ItemClickEventArgs e)
    {
      if (!String.IsNullOrWhiteSpace(gridView.ActiveFilterString) || gridView.OptionsView.ShowAutoFilterRow)
      {
        gridView.ClearColumnsFilter();
        gridView.OptionsView.ShowAutoFilterRow = false;
      }
      else
      {
        gridView.OptionsView.ShowAutoFilterRow = true;
        gridView.FocusedRowHandle = GridControl.AutoFilterRowHandle;
      }
    }

    private void gridView_ColumnFilterChanged(object sender, EventArgs e)
    {
      UpdateStatusCounts();

      barItemFilter.ImageIndex =
        (!String.IsNullOrWhiteSpace(gridView.ActiveFilterString) &&
        gridView.ActiveFilterEnabled) ? 7 : 6;
    }

    private void gridView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      RaiseSelectionChanged();
    }

    private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
    {
      RaiseSelectionChanged();
    }

    private void gridView_RowCellClick(object sender, DevExpress.XtraGrid.Views.Grid.RowCellClickEventArgs e)
    {
      if (e.Clicks == 2 && e.Column != null)
      {
        barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
      }
    }

    private void gridView_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Return)
      {
        e.Handled = true;
        e.SuppressKeyPress = true;

        barItemOpen_ItemClick(sender, new ItemClickEventArgs(barItemOpen, null));
      }
    }

    protected override void OnSelectionChanged(VspDataControlSelectionChangedEventArgs args)
    {
      UpdateStatusCounts();
      UpdateEnabledBarItems();
    }

    void UpdateEnabledBarItems()
    {
      var rows = GetSelectedRows();
      var measureSchemes = GetSelectedMeasureSchemes();

      var selectedData = new VspSelectedData(measureSchemes);

      barItemOpen.Visibility = BarSetting.SetVisibility(rows.Count == 1 && measureSchemes.Count == 1).Visibility.Value;

      barItemRemove.Visibility = BarItemVisibility.Never;

      barItemNewEquipList.Visibility = BarSetting.SetVisibility(selectedData.HasAnyEquip).Visibility.Value;
      barItemNewMeasureSchemeList.Visibility = BarSetting.SetVisibility(selectedData.HasAnyMeasureScheme).Visibility.Value;

      if (!DesignMode)
      {
        bool? addOldGroup = null;
        foreach (var linkGroup in this.BarItemLinkGroups)
        {
          if (linkGroup.Key.Item != null)
          {
            addOldGroup = linkGroup.Key.BeginGroup && linkGroup.Key.Item.Visibility == BarItemVisibility.Never;

            for (int i = 0; i < linkGroup.Value.Count; i++)
            {
              if (linkGroup.Value[i].Item.Visibility != BarItemVisibility.Never &&
                addOldGroup.HasValue)
              {
                linkGroup.Value[i].BeginGroup = addOldGroup.Value;
                addOldGroup = null;
              }
              else
                linkGroup.Value[i].BeginGroup = false;
            }
          }
        }
      }
    }

    void UpdateWorkerStatus(string status, int? percent = null)
    {
      var f = worker.IsWork;

      barItemRefrech.Enabled = !f;
      barItemTimeStart.Enabled = !f;
      barItemTimeEnd.Enabled = !f;
      barItemMarqueeProgress.SetVisibility(f && !percent.HasValue);
      barItemProgress.SetVisibility(f && percent.HasValue);
      barItemCancel.SetVisibility(f);

      barItemStatus.Caption = status;
      if (percent.HasValue)
        barItemProgress.EditValue = percent;
    }

    void UpdateStatusCounts()
    {
      string statusSelection = null;

      if (DataSource != null)
      {
        statusSelection = VspFormCommonHelper.GetStatusCountText(
          gridView.SelectedRowsCount,
          gridView.RowCount,
          DataSource.Count);
      }

      if (!String.IsNullOrWhiteSpace(statusSelection))
      {
        barItemStatusSelection.Caption = statusSelection;

        if (this.barItemStatusSelection.Visibility != BarItemVisibility.Always)
          this.barItemStatusSelection.Visibility = BarItemVisibility.Always;
      }
      else if (this.barItemStatusSelection.Visibility != BarItemVisibility.Never)
        this.barItemStatusSelection.Visibility = BarItemVisibility.Never;
    }

    protected override void OnBeginUpdate()
    {
      gridView.BeginDataUpdate();
    }

    protected override void OnEndUpdate()
    {
      gridView.EndDataUpdate();
      RaiseSelectionChanged();
    }

    private void VspFormAnalysisTemperatureGraphs_FormClosed(object sender, FormClosedEventArgs e)
    {
      worker.Abort(true);
    }

    private void VspFormAnalysisTemperatureGraphs_Shown(object sender, EventArgs e)
    {
      RunWorker();
    }

    private void gridControl_DragOver(object sender, DragEventArgs e)
    {
      var dragObject = VspDragObject.GetData(e.Data);
      if (dragObject != null && dragObject.SourceControl != this && dragObject.DragObject is VspSelectedData)
      {
        var selectedData = (VspSelectedData)dragObject.DragObject;
        if (selectedData.HasAnyMeasureSchemeWithAllowTemperatureGraph && selectedData.TotalMeasureSchemeIds.Count > 0)
        {
          e.Effect = DragDropEffects.Copy;
          return;
        }
      }

      e.Effect = DragDropEffects.None;
    }

    private void gridControl_DragDrop(object sender, DragEventArgs e)
    {
      var dragObject = VspDragObject.GetData(e.Data);
      if (dragObject != null && dragObject.SourceControl != this && dragObject.DragObject is VspSelectedData)
      {
        var selectedData = (VspSelectedData)dragObject.DragObject;
        MeasureSchemeIds.AddRange(selectedData.TotalMeasureSchemeIds);
        RunWorker();
      }
    }

    private void RestoreGridSettings()
    {
      foreach (ConfigurationElement element in FormConfiguration.Elements)
      {
        var gridConfiguration = element as VspFormConfigurationGridControl;
        if (gridConfiguration != null)
        {
          foreach (ConfigurationElementColumn columnElement in gridConfiguration.Columns)
          {
            if (columnElement.Name.Contains("col"))
            {
              var column = gridView.Columns[columnElement.Name.Split(new string[] { "col" }, StringSplitOptions.None)[1]];
              if (column != null)
              {
                column.Visible = columnElement.Visible;
                if (columnElement.VisibleIndex.HasValue)
                {
                  column.VisibleIndex = columnElement.VisibleIndex.Value;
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

    private void groupByRadioItem_EditValueChanged(object sender, EventArgs e)
    {
      var edit = sender as BaseEdit;
      if (edit != null && edit.EditValue != null)
      {
        groupByColumnName = GetGroupByColumnName((int)edit.EditValue);
        SetGrouping();
      }
    }

    private void toolTipController1_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      if (e.Info != null)
        return;

      if (e.SelectedControl == gridControl)
      {
        GridHitInfo hitInfo = gridView.CalcHitInfo(e.ControlMousePosition);
        if (hitInfo.InRow &&
          hitInfo.RowHandle != GridControl.AutoFilterRowHandle &&
          hitInfo.RowHandle >= 0 &&
          hitInfo.Column != null &&
          hitInfo.Column.ColumnType == typeof(MeasureSchemeOnOffRecordCollection))
        {
          var records = gridView.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column) as MeasureSchemeOnOffRecordCollection;
          if (records != null)
          {
            string description = records.GetDescription();
            if (!String.IsNullOrWhiteSpace(description))
            {
              e.Info = new ToolTipControlInfo(records, description);
            }
          }
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysisDailyTemperatureGraphs));
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      this.barManager = new DevExpress.XtraBars.BarManager(this.components);
      this.bar1 = new DevExpress.XtraBars.Bar();
      this.barItemRefrech = new DevExpress.XtraBars.BarButtonItem();
      this.barItemTimeStart = new DevExpress.XtraBars.BarEditItem();
      this.repTimeStart = new VspDateEditRepositoryItem();
      this.barItemTimeEnd = new DevExpress.XtraBars.BarEditItem();
      this.repTimeEnd = new VspDateEditRepositoryItem();
      this.barItemTypeVisualization = new DevExpress.XtraBars.BarEditItem();
      this.repTypeVisualization = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
      this.barItemOpen = new DevExpress.XtraBars.BarButtonItem();
      this.barItemRemove = new DevExpress.XtraBars.BarButtonItem();
      this.barItemFilter = new DevExpress.XtraBars.BarButtonItem();
      this.barDatePrev = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemDateEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemDateEdit();
      this.barGroupByItem = new DevExpress.XtraBars.BarEditItem();
      this.groupByRadioItem = new DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup();
      this.bar3 = new DevExpress.XtraBars.Bar();
      this.barItemStatus = new DevExpress.XtraBars.BarStaticItem();
      this.barItemMarqueeProgress = new DevExpress.XtraBars.BarEditItem();
      this.repTimeStartPrev = new DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar();
      this.barItemProgress = new DevExpress.XtraBars.BarEditItem();
      this.repositoryItemProgressBar1 = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
      this.barItemCancel = new DevExpress.XtraBars.BarButtonItem();
      this.barItemStatusSelection = new DevExpress.XtraBars.BarStaticItem();
      this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
      this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
      this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
      this.imageCollection1 = new DevExpress.Utils.ImageCollection(this.components);
      this.barItemNewMeasureSchemeList = new DevExpress.XtraBars.BarButtonItem();
      this.barItemNewEquipList = new DevExpress.XtraBars.BarButtonItem();
      this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.gridControl = new VspGridControl();
      this.gridView = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.repositoryItemImageComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
      this.worker = new ObvaTo.VspThread(this.components);
      this.popupMenu1 = new DevExpress.XtraBars.PopupMenu(this.components);
      this.vspPrintHelper = new VspPrintHelper(this.components);
      this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualization)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.CalendarTimeProperties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupByRadioItem)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStartPrev)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).BeginInit();
      this.SuspendLayout();
      // 
      // barDockControlTop
      // 
      this.barDockControlTop.CausesValidation = false;
      this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControlTop.Location = new System.Drawing.Point(0, 28);
      this.barDockControlTop.Manager = null;
      this.barDockControlTop.Size = new System.Drawing.Size(1340, 0);
      // 
      // barManager
      // 
      this.barManager.AllowCustomization = false;
      this.barManager.AllowItemAnimatedHighlighting = false;
      this.barManager.AllowMoveBarOnToolbar = false;
      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;
      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar1,
            this.bar3});
      this.barManager.Controller = this.barAndDockingController1;
      this.barManager.DockControls.Add(this.barDockControl1);
      this.barManager.DockControls.Add(this.barDockControlBottom);
      this.barManager.DockControls.Add(this.barDockControlLeft);
      this.barManager.DockControls.Add(this.barDockControlRight);
      this.barManager.Form = this;
      this.barManager.Images = this.imageCollection1;
      this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barItemRefrech,
            this.barItemTimeStart,
            this.barItemTimeEnd,
            this.barItemTypeVisualization,
            this.barItemStatus,
            this.barItemProgress,
            this.barItemCancel,
            this.barItemMarqueeProgress,
            this.barItemNewMeasureSchemeList,
            this.barItemNewEquipList,
            this.barItemOpen,
            this.barItemRemove,
            this.barItemFilter,
            this.barItemStatusSelection,
            this.barDatePrev,
            this.barGroupByItem});
      this.barManager.MaxItemId = 23;
      this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repTimeStart,
            this.repTimeEnd,
            this.repTypeVisualization,
            this.repositoryItemProgressBar1,
            this.repositoryItemTextEdit1,
            this.repTimeStartPrev,
            this.repositoryItemDateEdit1,
            this.groupByRadioItem});
      this.barManager.StatusBar = this.bar3;
      // 
      // bar1
      // 
      this.bar1.BarName = "Сервис";
      this.bar1.DockCol = 0;
      this.bar1.DockRow = 0;
      this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeStart, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTimeEnd),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemTypeVisualization),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barDatePrev, true),
            new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.PaintStyle, this.barGroupByItem, "", true, true, true, 0, null, DevExpress.XtraBars.BarItemPaintStyle.Caption)});
      this.bar1.OptionsBar.DrawBorder = false;
      this.bar1.OptionsBar.DrawDragBorder = false;
      this.bar1.Text = "Сервис";
      // 
      // barItemRefrech
      // 
      this.barItemRefrech.Caption = "Обновить";
      this.barItemRefrech.Id = 1;
      this.barItemRefrech.ImageOptions.ImageIndex = 0;
      this.barItemRefrech.Name = "barItemRefrech";
      this.barItemRefrech.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRefrech_ItemClick);
      // 
      // barItemTimeStart
      // 
      this.barItemTimeStart.Caption = "C:";
      this.barItemTimeStart.Edit = this.repTimeStart;
      this.barItemTimeStart.EditWidth = 140;
      this.barItemTimeStart.Id = 2;
      this.barItemTimeStart.Name = "barItemTimeStart";
      this.barItemTimeStart.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
      // 
      // repTimeStart
      // 
      this.repTimeStart.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.repTimeStart.AutoHeight = false;
      this.repTimeStart.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repTimeStart.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repTimeStart.Name = "repTimeStart";
      // 
      // barItemTimeEnd
      // 
      this.barItemTimeEnd.Caption = "по:";
      this.barItemTimeEnd.Edit = this.repTimeEnd;
      this.barItemTimeEnd.EditWidth = 140;
      this.barItemTimeEnd.Id = 3;
      this.barItemTimeEnd.Name = "barItemTimeEnd";
      this.barItemTimeEnd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
      // 
      // repTimeEnd
      // 
      this.repTimeEnd.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.repTimeEnd.AutoHeight = false;
      this.repTimeEnd.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repTimeEnd.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repTimeEnd.Name = "repTimeEnd";
      // 
      // barItemTypeVisualization
      // 
      this.barItemTypeVisualization.Caption = "Представление:";
      this.barItemTypeVisualization.Edit = this.repTypeVisualization;
      this.barItemTypeVisualization.EditWidth = 150;
      this.barItemTypeVisualization.Id = 4;
      this.barItemTypeVisualization.Name = "barItemTypeVisualization";
      this.barItemTypeVisualization.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
      this.barItemTypeVisualization.Visibility = DevExpress.XtraBars.BarItemVisibility.Never;
      // 
      // repTypeVisualization
      // 
      this.repTypeVisualization.AllowNullInput = DevExpress.Utils.DefaultBoolean.False;
      this.repTypeVisualization.AutoHeight = false;
      this.repTypeVisualization.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repTypeVisualization.Name = "repTypeVisualization";
      // 
      // barItemOpen
      // 
      this.barItemOpen.Caption = "Открыть";
      this.barItemOpen.Id = 16;
      this.barItemOpen.ImageOptions.ImageIndex = 5;
      this.barItemOpen.Name = "barItemOpen";
      this.barItemOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemOpen_ItemClick);
      // 
      // barItemRemove
      // 
      this.barItemRemove.Caption = "Удалить";
      this.barItemRemove.Id = 17;
      this.barItemRemove.ImageOptions.ImageIndex = 4;
      this.barItemRemove.Name = "barItemRemove";
      this.barItemRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemRemove_ItemClick);
      // 
      // barItemFilter
      // 
      this.barItemFilter.Caption = "Фильтр";
      this.barItemFilter.Id = 18;
      this.barItemFilter.ImageOptions.ImageIndex = 6;
      this.barItemFilter.Name = "barItemFilter";
      this.barItemFilter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemFilter_ItemClick);
      // 
      // barDatePrev
      // 
      this.barDatePrev.Caption = "Пред.п.";
      this.barDatePrev.Edit = this.repositoryItemDateEdit1;
      this.barDatePrev.EditWidth = 140;
      this.barDatePrev.Id = 21;
      this.barDatePrev.Name = "barDatePrev";
      this.barDatePrev.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
      // 
      // repositoryItemDateEdit1
      // 
      this.repositoryItemDateEdit1.AutoHeight = false;
      this.repositoryItemDateEdit1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemDateEdit1.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemDateEdit1.Name = "repositoryItemDateEdit1";
      // 
      // barGroupByItem
      // 
      this.barGroupByItem.AutoFillWidthInMenu = DevExpress.Utils.DefaultBoolean.False;
      this.barGroupByItem.Caption = "Группировка:";
      this.barGroupByItem.Edit = this.groupByRadioItem;
      this.barGroupByItem.EditValue = 0;
      this.barGroupByItem.Id = 22;
      this.barGroupByItem.Name = "barGroupByItem";
      this.barGroupByItem.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.Caption;
      this.barGroupByItem.Size = new System.Drawing.Size(324, 0);
      // 
      // groupByRadioItem
      // 
      this.groupByRadioItem.Columns = 3;
      this.groupByRadioItem.Items.AddRange(new DevExpress.XtraEditors.Controls.RadioGroupItem[] {
            new DevExpress.XtraEditors.Controls.RadioGroupItem(1, "по точке учета"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(2, "по дате"),
            new DevExpress.XtraEditors.Controls.RadioGroupItem(3, "выкл.")});
      this.groupByRadioItem.ItemsLayout = DevExpress.XtraEditors.RadioGroupItemsLayout.Flow;
      this.groupByRadioItem.Name = "groupByRadioItem";
      this.groupByRadioItem.EditValueChanged += new System.EventHandler(this.groupByRadioItem_EditValueChanged);
      // 
      // bar3
      // 
      this.bar3.BarName = "Строка состояния";
      this.bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
      this.bar3.DockCol = 0;
      this.bar3.DockRow = 0;
      this.bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
      this.bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatus),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemMarqueeProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemProgress),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemCancel),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemStatusSelection)});
      this.bar3.OptionsBar.AllowQuickCustomization = false;
      this.bar3.OptionsBar.DrawDragBorder = false;
      this.bar3.OptionsBar.UseWholeRow = true;
      this.bar3.Text = "Строка состояния";
      // 
      // barItemStatus
      // 
      this.barItemStatus.Caption = "Готово";
      this.barItemStatus.Id = 5;
      this.barItemStatus.Name = "barItemStatus";
      // 
      // barItemMarqueeProgress
      // 
      this.barItemMarqueeProgress.Edit = this.repTimeStartPrev;
      this.barItemMarqueeProgress.EditWidth = 280;
      this.barItemMarqueeProgress.Id = 9;
      this.barItemMarqueeProgress.Name = "barItemMarqueeProgress";
      // 
      // repTimeStartPrev
      // 
      this.repTimeStartPrev.Name = "repTimeStartPrev";
      // 
      // barItemProgress
      // 
      this.barItemProgress.Edit = this.repositoryItemProgressBar1;
      this.barItemProgress.EditWidth = 280;
      this.barItemProgress.Id = 6;
      this.barItemProgress.Name = "barItemProgress";
      // 
      // repositoryItemProgressBar1
      // 
      this.repositoryItemProgressBar1.Name = "repositoryItemProgressBar1";
      this.repositoryItemProgressBar1.ShowTitle = true;
      // 
      // barItemCancel
      // 
      this.barItemCancel.Caption = "Отмена";
      this.barItemCancel.Id = 7;
      this.barItemCancel.ImageOptions.ImageIndex = 1;
      this.barItemCancel.Name = "barItemCancel";
      this.barItemCancel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barItemCancel_ItemClick);
      // 
      // barItemStatusSelection
      // 
      this.barItemStatusSelection.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
      this.barItemStatusSelection.Caption = "Выделено";
      this.barItemStatusSelection.Id = 19;
      this.barItemStatusSelection.Name = "barItemStatusSelection";
      // 
      // barDockControl1
      // 
      this.barDockControl1.CausesValidation = false;
      this.barDockControl1.Dock = System.Windows.Forms.DockStyle.Top;
      this.barDockControl1.Location = new System.Drawing.Point(0, 0);
      this.barDockControl1.Manager = this.barManager;
      this.barDockControl1.Size = new System.Drawing.Size(1340, 28);
      // 
      // barDockControlBottom
      // 
      this.barDockControlBottom.CausesValidation = false;
      this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.barDockControlBottom.Location = new System.Drawing.Point(0, 424);
      this.barDockControlBottom.Manager = this.barManager;
      this.barDockControlBottom.Size = new System.Drawing.Size(1340, 26);
      // 
      // barDockControlLeft
      // 
      this.barDockControlLeft.CausesValidation = false;
      this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.barDockControlLeft.Location = new System.Drawing.Point(0, 28);
      this.barDockControlLeft.Manager = this.barManager;
      this.barDockControlLeft.Size = new System.Drawing.Size(0, 396);
      // 
      // barDockControlRight
      // 
      this.barDockControlRight.CausesValidation = false;
      this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
      this.barDockControlRight.Location = new System.Drawing.Point(1340, 28);
      this.barDockControlRight.Manager = this.barManager;
      this.barDockControlRight.Size = new System.Drawing.Size(0, 396);
      // 
      // imageCollection1
      // 
      this.imageCollection1.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection1.ImageStream")));
      this.imageCollection1.Images.SetKeyName(0, "Action_Refresh.png");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Cancel, "Action_Cancel", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
      this.imageCollection1.Images.SetKeyName(1, "Action_Cancel");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfEquips_16x16, "EquipType_ListOfEquips_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
      this.imageCollection1.Images.SetKeyName(2, "EquipType_ListOfEquips_16x16");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_ListOfMeasureSchemes_16x16, "EquipType_ListOfMeasureSchemes_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
      this.imageCollection1.Images.SetKeyName(3, "EquipType_ListOfMeasureSchemes_16x16");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Delete_16x16, "Item_Delete_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
      this.imageCollection1.Images.SetKeyName(4, "Item_Delete_16x16");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Item_Edit_16x16, "Item_Edit_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 5);
      this.imageCollection1.Images.SetKeyName(5, "Item_Edit_16x16");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_Filter_16x16, "Action_Filter_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
      this.imageCollection1.Images.SetKeyName(6, "Action_Filter_16x16");
      this.imageCollection1.InsertImage(global::ObvaTo.Forms.Properties.Resources.Action_FilterClear_16x16, "Action_FilterClear_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
      this.imageCollection1.Images.SetKeyName(7, "Action_FilterClear_16x16");
      // 
      // barItemNewMeasureSchemeList
      // 
      this.barItemNewMeasureSchemeList.Caption = "Создать список точек учета";
      this.barItemNewMeasureSchemeList.Id = 14;
      this.barItemNewMeasureSchemeList.ImageOptions.ImageIndex = 3;
      this.barItemNewMeasureSchemeList.Name = "barItemNewMeasureSchemeList";
      this.barItemNewMeasureSchemeList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewMeasureSchemeList_ItemClick);
      // 
      // barItemNewEquipList
      // 
      this.barItemNewEquipList.Caption = "Создать список приборов";
      this.barItemNewEquipList.Id = 15;
      this.barItemNewEquipList.ImageOptions.ImageIndex = 2;
      this.barItemNewEquipList.Name = "barItemNewEquipList";
      this.barItemNewEquipList.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barNewEquipList_ItemClick);
      // 
      // repositoryItemTextEdit1
      // 
      this.repositoryItemTextEdit1.AutoHeight = false;
      this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
      // 
      // gridControl
      // 
      this.gridControl.AllowDrop = true;
      this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.gridControl.Location = new System.Drawing.Point(0, 28);
      this.gridControl.MainView = this.gridView;
      this.gridControl.MenuManager = this.barManager;
      this.gridControl.Name = "gridControl";
      this.gridControl.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemImageComboBox1});
      this.gridControl.Size = new System.Drawing.Size(1340, 396);
      this.gridControl.TabIndex = 5;
      this.gridControl.ToolTipController = this.toolTipController1;
      this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
      this.gridControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.gridControl_DragDrop);
      this.gridControl.DragOver += new System.Windows.Forms.DragEventHandler(this.gridControl_DragOver);
      // 
      // gridView
      // 
      this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.None;
      this.gridView.GridControl = this.gridControl;
      this.gridView.Name = "gridView";
      this.gridView.OptionsBehavior.Editable = false;
      this.gridView.OptionsCustomization.AllowGroup = false;
      this.gridView.OptionsMenu.EnableFooterMenu = false;
      this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
      this.gridView.OptionsMenu.ShowGroupSortSummaryItems = false;
      this.gridView.OptionsPrint.AutoWidth = false;
      this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.gridView.OptionsSelection.MultiSelect = true;
      this.gridView.OptionsView.ColumnAutoWidth = false;
      this.gridView.OptionsView.ShowGroupPanel = false;
      this.gridView.OptionsView.ShowIndicator = false;
      this.gridView.RowCellClick += new DevExpress.XtraGrid.Views.Grid.RowCellClickEventHandler(this.gridView_RowCellClick);
      this.gridView.RowCellStyle += new DevExpress.XtraGrid.Views.Grid.RowCellStyleEventHandler(this.gridView_RowCellStyle);
      this.gridView.PopupMenuShowing += new DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventHandler(this.gridView_PopupMenuShowing);
      this.gridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.gridView_SelectionChanged);
      this.gridView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridView_FocusedRowChanged);
      this.gridView.ColumnFilterChanged += new System.EventHandler(this.gridView_ColumnFilterChanged);
      this.gridView.CustomRowFilter += new DevExpress.XtraGrid.Views.Base.RowFilterEventHandler(this.gridView_CustomRowFilter);
      this.gridView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gridView_KeyDown);
      // 
      // repositoryItemImageComboBox1
      // 
      this.repositoryItemImageComboBox1.AutoHeight = false;
      this.repositoryItemImageComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemImageComboBox1.Name = "repositoryItemImageComboBox1";
      // 
      // worker
      // 
      this.worker.Priority = System.Threading.ThreadPriority.Normal;
      this.worker.ThreadName = null;
      this.worker.Work += new ObvaTo.VspThread.VspThreadWorkHandler(this.worker_Work);
      this.worker.Complete += new ObvaTo.VspThread.VspThreadCompleteHandler(this.worker_Complete);
      this.worker.ProgressChanged += new ObvaTo.VspThread.VspThreadProgressChangedHandler(this.worker_ProgressChanged);
      // 
      // popupMenu1
      // 
      this.popupMenu1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRefrech),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemNewMeasureSchemeList, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemNewEquipList),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemOpen, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.barItemFilter, true)});
      this.popupMenu1.Manager = this.barManager;
      this.popupMenu1.Name = "popupMenu1";
      // 
      // vspPrintHelper
      // 
      this.vspPrintHelper.AutoFitToPagesWidth = 1;
      this.vspPrintHelper.Bottom = 9.91D;
      this.vspPrintHelper.Component = this.gridControl;
      this.vspPrintHelper.Enabled = true;
      this.vspPrintHelper.ExportFileName = "Анализ температурных графиков (посуточно)";
      this.vspPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
      this.vspPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
      this.vspPrintHelper.Landscape = true;
      this.vspPrintHelper.Left = 20.07D;
      this.vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
      this.vspPrintHelper.ReportFooter = null;
      this.vspPrintHelper.ReportHeader = null;
      this.vspPrintHelper.Right = 9.91D;
      this.vspPrintHelper.ScaleFactor = 100F;
      this.vspPrintHelper.Top = 9.91D;
      // 
      // toolTipController1
      // 
      this.toolTipController1.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController1_GetActiveObjectInfo);
      // 
      // VspFormAnalysisDailyTemperatureGraphs
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.ClientSize = new System.Drawing.Size(1340, 450);
      this.Controls.Add(this.gridControl);
      this.Controls.Add(this.barDockControlTop);
      this.Controls.Add(this.barDockControlLeft);
      this.Controls.Add(this.barDockControlRight);
      this.Controls.Add(this.barDockControlBottom);
      this.Controls.Add(this.barDockControl1);
      this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysisDailyTemperatureGraphs.IconOptions.Icon")));
      this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.Analysis_TemperatureGraph_16x16;
      this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.LookAndFeel.UseWindowsXPTheme = true;
      this.Margin = new System.Windows.Forms.Padding(5);
      this.Name = "VspFormAnalysisDailyTemperatureGraphs";
      this.Text = "Анализ температурных графиков (посуточно)";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.VspFormAnalysisTemperatureGraphs_FormClosed);
      this.Shown += new System.EventHandler(this.VspFormAnalysisTemperatureGraphs_Shown);
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStart.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStart)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeEnd)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTypeVisualization)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1.CalendarTimeProperties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemDateEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.groupByRadioItem)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repTimeStartPrev)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgressBar1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.imageCollection1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemImageComboBox1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.popupMenu1)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    public class WorkerSettings : AnalysisTemperatureGraphSettingsBase
    {
      public DateTime TimeEndPrev { get; set; }
    }

    public class WorkerResult
    {
      public string Error { get; set; }
      public int Total { get; set; }
      public int Processed { get; private set; }

      public int Percent
      {
        get
        {
          if (this.Total <= 0)
            return 0;

          return 100 * this.Processed / this.Total;
        }
      }

      private void SetError(int measureSchemeId, string error)
      {
        HashSet<string> errors;
        if (!Errors.TryGetValue(measureSchemeId, out errors))
        {
          Errors.Add(measureSchemeId, new HashSet<string>());
        }
        Errors[measureSchemeId].Add(error);
      }

      public void SetError(SpDef.DbMeasureScheme measureSchemes, string error)
      {
        this.SetError(measureSchemes.Id, error);
      }

      public void SetError(IEnumerable<SpDef.DbMeasureScheme> measureSchemes, string error)
      {
        foreach (var measureScheme in measureSchemes)
        {
          this.SetError(measureScheme, error);
        }
      }

      internal void AddToProcessed(int count)
      {
        this.Processed += count;
      }


      public List<TemperatureGraphAnalysisRowByDateAndMeasureScheme> Rows { get; private set; } = new List<TemperatureGraphAnalysisRowByDateAndMeasureScheme>();
      public Dictionary<int, HashSet<string>> Errors { get; private set; } = new Dictionary<int, HashSet<string>>();
    }

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.BarButtonItem barItemRefrech;
    private DevExpress.XtraBars.BarEditItem barItemTimeStart;
    private DevExpress.XtraBars.BarEditItem barItemTimeEnd;
    private DevExpress.XtraBars.BarEditItem barItemTypeVisualization;
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repTypeVisualization;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarStaticItem barItemStatus;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
    private DevExpress.XtraBars.BarDockControl barDockControl1;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.Utils.ImageCollection imageCollection1;
    private VspGridControl gridControl;
    private DevExpress.XtraGrid.Views.Grid.GridView gridView;
    private ObvaTo.VspThread worker;
    private DevExpress.XtraBars.BarEditItem barItemProgress;
    private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgressBar1;
    private DevExpress.XtraBars.BarButtonItem barItemCancel;
    private RepositoryItemTextEdit repositoryItemTextEdit1;
    private DevExpress.XtraBars.BarEditItem barItemMarqueeProgress;
    private DevExpress.XtraEditors.Repository.RepositoryItemMarqueeProgressBar repTimeStartPrev;
    private DevExpress.XtraBars.BarButtonItem barItemNewMeasureSchemeList;
    private DevExpress.XtraBars.BarButtonItem barItemNewEquipList;
    private DevExpress.XtraBars.PopupMenu popupMenu1;
    private DevExpress.XtraBars.BarButtonItem barItemOpen;
    private DevExpress.XtraBars.BarButtonItem barItemRemove;
    private DevExpress.XtraBars.BarButtonItem barItemFilter;
    private DevExpress.XtraBars.BarStaticItem barItemStatusSelection;
    private VspPrintHelper vspPrintHelper;
    private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemImageComboBox1;
    private VspDateEditRepositoryItem repTimeStart;
    private VspDateEditRepositoryItem repTimeEnd;
    private DevExpress.XtraBars.BarEditItem barDatePrev;
    private DevExpress.XtraEditors.Repository.RepositoryItemDateEdit repositoryItemDateEdit1;
    private DevExpress.XtraBars.BarEditItem barGroupByItem;
    private DevExpress.XtraEditors.Repository.RepositoryItemRadioGroup groupByRadioItem;
    private DevExpress.Utils.ToolTipController toolTipController1;
  }
}
