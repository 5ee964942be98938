/*
 * Pulls hourly and daily archive readings for local measure schemes from remote servers over a WCF
 * client and writes them into the XPO archive tables of those schemes. ReadAllExternalDataAsync
 * opens a database from the server configuration, reads the enabled remote servers and starts one
 * worker per server, awaiting them all before it disposes the shared session and database. The
 * per-server reader matches local schemes to remote metering points by a house-code custom
 * property. For each match and each archive type it queues a task, throttled by a semaphore, that
 * asks for period values and then asks again row by row for running totals. Each task maps the
 * named parameters it gets back onto scheme fields through TransformToMeasureScheme, runs the
 * field handler and commits new or updated archive rows in its own session bag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Data.Filtering;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;



namespace ObvaTo.Services.ExtensionService
{
  /// <summary>
  /// Instances hold no fields of their own: every reading method receives the database and server
  /// settings it works on. The only static state is the row cap and the array that sets the order
  /// of delta and total fields.
  /// </summary>
  public class SpReadService
  {
    #region SpReadService
    /// <summary>
    /// Read from the global flag on every access, so a change to VspGlobal.AllowSpReadService takes
    /// effect at the next ReadAllExternalDataAsync call without recreating the service.
    /// </summary>
    public bool ServiceOn { get { return VspGlobal.AllowSpReadService; } }
    /// <summary>
    /// Caps how many archive intervals one period request may span. The end date is pulled back to
    /// BeginDate plus this many hours for the hourly archive, or this many days for the daily one.
    /// For the hourly archive, 1000 hours is about 41 days and 16 hours of rows per request.
    /// </summary>
    private static int MaxRequestRows = 1000;
    #endregion

    /// <summary>
    /// Sets the iteration order for GetMsPresentFields: false produces the delta field and true the
    /// total field. A parameter that has both therefore gets its delta field listed before its
    /// total field.
    /// </summary>
    static bool[] isTotals = { false, true };
    /// <summary>
    /// Builds the ordered list of archive columns that a row is filled through. Five fixed members
    /// without a scheme parameter come first. Then every scheme parameter flagged DB_PARMS gets one
    /// field for each delta or total column it declares, named by GetFieldName. Example: a flagged
    /// parameter with ExistDelta and ExistTotal yields two entries, one with only ExistTotal yields
    /// one entry with IsTotal true, and an unflagged one yields none.
    /// </summary>
    internal static List<MsPresentField> GetMsPresentFields(SchemeInfo schemeInfo, XPClassInfo xpoClassScheme, List<MeasureSchemeParamInfo> msParams)
    {
      List<MsPresentField> ret = new List<MsPresentField>();

      MsPresentField msPresentField;
      // The fixed columns carry a null SchemeParam, so every lookup in TransformToMeasureScheme,
      // which requires a non-null SchemeParam, passes over them. They are still reset and written
      // back with each row.
      ret.Add(msPresentField = new MsPresentField(xpoClassScheme.GetMember("ArchivePeriod"), null, false));
      ret.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents), null, false));
      ret.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object"), null, false));
      ret.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events), null, false));
      ret.Add(new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events + "_Object"), null, false));

      foreach (SchemeParamInfo schemeParam in schemeInfo.AllSchemeParams)
      {
        // Only parameters stored in the database get a column; all others are skipped before any
        // member lookup.
        if (!schemeParam.MeasureType.HasFlag(MeasureTypeEnum.DB_PARMS))
          continue;

        if (msParams != null)
        {
          MeasureSchemeParamInfo findParam = msParams.FirstOrDefault(c => c.SchemeParam == schemeParam);
        }

        // by is true for the total column and false for the delta column. Each is added only when
        // the common parameter declares it, so no member is looked up for a column kind the
        // parameter does not declare.
        foreach (bool by in isTotals)
        {
          if (by && !schemeParam.CommonParam.ExistTotal)
            continue;

          if (!by && !schemeParam.CommonParam.ExistDelta)
            continue;

          msPresentField = new MsPresentField(xpoClassScheme.GetMember(schemeParam.GetFieldName(null, by)), schemeParam, by);
          ret.Add(msPresentField);
        }
      }

      return ret;
    }

    /// <summary>
    /// Runs one reading pass. It returns at once when the service switch is off, when no connection
    /// provider can be made, or when no enabled remote server is configured. Otherwise it starts a
    /// worker for each enabled server of type Itb or Msk, all sharing the same database, and waits
    /// for every worker. Servers of any other type are skipped without a log entry. Exceptions,
    /// including one surfaced by Task.WhenAll, are logged rather than rethrown.
    /// </summary>
    public async Task ReadAllExternalDataAsync(CancellationToken cancellationToken)
    {
      if (!ServiceOn)
        return;

      VspDatabase database = null;
      Session session = null;
      try
      {
        var connectionString = VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null);
        // A null provider ends the pass with a debug log before anything is opened, so the finally
        // block has nothing to dispose.
        IDataStore provider = VspDataHelper.GetConnectionProvider(connectionString, AutoCreateOption.SchemaOnly, false);
        if (provider == null)
        {
          Program.Log.Write(VspLogMessageType.Debug, "SPPROTOCOLREADER: Нет подключения к базе данных.");
          return;
        }

        database = new VspDatabase(provider, DataLayerTypeEnum.Client, CachedTableCollection.Default, false);
        session = database.CreateUnitOfWork(false);
        // properties may be null; the null-conditional then makes allowedServers null and the pass
        // ends. allowedServers is a deferred query, so Any, Count and the foreach below each run
        // the enable filter over SpServers again.
        SpReaderServiceProperties properties = SpReaderServiceProperties.FromDb(session);
        var allowedServers = properties?.SpServers.Where(it => it.enable);
        if (allowedServers == null || !allowedServers.Any())
        {
          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER: Нет настроенных удаленных серверов.");
          return;
        }

        Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER: Считываем данные с {allowedServers.Count()} сервера(ов).");
        List<Task> allTask = new List<Task>();
        foreach (var oneServer in allowedServers)
        {
          if (oneServer.type == SpServerTypeEnum.Itb)
          {
            // WorkAsync is called for every server before any task is awaited, so all of them are
            // requested before Task.WhenAll collects them.
            SpReadServiceItb readService = new SpReadServiceItb { Database = database, SpServer = oneServer };
            allTask.Add(readService.WorkAsync(cancellationToken));
          }
          else if (oneServer.type == SpServerTypeEnum.Msk)
          {
            SpReadServiceMsk readService = new SpReadServiceMsk { Database = database, SpServer = oneServer };
            allTask.Add(readService.WorkAsync(cancellationToken));
          }
        }
        // Awaiting inside the try keeps the session and database alive until every worker has
        // finished, because the finally block runs only after this await completes.
        await Task.WhenAll(allTask);

        Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER: Прочитали все известные архивы у всех известных точек учета.");
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SPPROTOCOLREADER: " + ex.Message, ex, false);
      }
      finally
      {
        // The unit of work is disposed before the database it was created from.
        if (session != null)
          session.Dispose();

        if (database != null)
          database.Dispose();
      }
    }

    /// <summary>
    /// Builds a remote point key from a local scheme, using its Id as the point code, the serial
    /// number of the attached equipment and the given house code. FactoryNumber is null when the
    /// scheme has no NodeEquipId.
    /// </summary>
    MeteringPointKey GetMeteringPointKey(DbMeasureScheme dbMeasureScheme, int houseCode)
    {
      return new MeteringPointKey
      {
        MeteringPointCode = dbMeasureScheme.Id,
        FactoryNumber = dbMeasureScheme.NodeEquipId?.EquipId.SerialNumber,
        HouseCode = houseCode
      };
    }

    /// <summary>
    /// Runs the synchronous server reader on a thread-pool thread, so an awaiting caller is not
    /// blocked while the reader waits on WCF calls and Task.WaitAll.
    /// </summary>
    async Task ReadAllExternalDataFromSpServerType1Async(VspDatabase database, SpServerProperties spServer)
    {
      await Task.Run(() => ReadAllExternalDataFromSpServerType1(database, spServer));
    }

    /// <summary>
    /// Reads one remote server, and the order matters. It parses the depth, finds the house-code
    /// custom property, fetches the remote point list, and then walks every local measure scheme.
    /// For each scheme whose house code the server knows, it queues one task for the hourly archive
    /// and one for the daily archive. At most countThread tasks get past the semaphore at a time,
    /// and this method blocks in Task.WaitAll until all of them end. Setup errors end this server's
    /// pass; errors inside a task are logged by that task alone.
    /// </summary>
    void ReadAllExternalDataFromSpServerType1(VspDatabase database, SpServerProperties spServer)
    {
      Semaphore sem = null;
      UnitOfWork sessionXpo = null;
      // Cancelled in the finally block. Tasks check the token only after they take a semaphore
      // slot, so a task that gets there after cancellation returns without building a request.
      CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
      CancellationToken token = cancelTokenSource.Token;
      try
      {
        int depth;
        // A missing or non-numeric depth ends the pass for this server with no log entry, before
        // any session is opened. depth counts days; the hourly archive converts it to hours below.
        if (StringHelper.IsNullOrWhiteSpace(spServer.depth) || !int.TryParse(spServer.depth, out depth))
        {
          return;
        }

        sessionXpo = database.CreateUnitOfWork(false);
        DbCustomProperty houseCodeProperty = null;
        // The custom property that holds a scheme's house code is looked up by the code configured
        // in ItbConfiguration. Without it no scheme can be matched, so the method throws into its
        // own catch, which logs the error and ends this server's pass.
        houseCodeProperty = (from it in sessionXpo.Query<DbCustomProperty>() where it.Code == ItbConfiguration.Default.HouseCodeProperty select it).FirstOrDefault();
        if (houseCodeProperty == null)
          throw new Exception($"Не найдено описание дополнительного параметра \"Код дома\"");

        // One WCF client serves the point-list call and every call made by the tasks. It is
        // disposed only after Task.WaitAll returns, so it stays open while the tasks use it.
        using (var client = new ExtentionWcfClient(spServer.url))
        {
          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER: Обрабатываем сервер {spServer.url}.");
          AllMeasurePointResponse response = null;
          // The remote point list is requested with only the login and password. Any exception
          // from the call or from parsing lands in the outer catch and ends this server's pass.
          AllMeasurePointRequest request = new AllMeasurePointRequest { Login = spServer.login, Password = spServer.password };
          string sRequest = request.ToString();
          response = AllMeasurePointResponse.Parse(client.MeasurePointListGet(sRequest));
          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: Всего доступно точек учета на удаленном сервере: {response.MeteringPoints.Count}.");

          DbMeasureSchemeCustomProperty dbMeasureSchemeHouseCode = null;
          // Remote points with house code 0 are left out, so a local scheme whose property parses
          // to 0 never matches. Example: remote codes 0, 15, 15 and 40 give [15, 15, 40].
          // Duplicates stay in the array, but only the first point with a given code is used
          // below.
          int[] houseCodesAll = response.MeteringPoints.Where(c => c.Key.HouseCode != 0).Select(it => it.Key.HouseCode).ToArray();
          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: На удаленном сервере доступно точек учета с описанным Кодом дома: {houseCodesAll.Length}.");

          List<Task> allTasks = new List<Task>();
          int thread;
          // countThread falls back to 3 when it is missing or not a number, and the semaphore then
          // lets that many tasks talk to the server at once. A parsed value of 0 or less makes the
          // Semaphore constructor throw, and the outer catch logs it.
          if (!int.TryParse(spServer.countThread, out thread))
            thread = 3;
          sem = new Semaphore(thread, thread);
          // The scheme query is enumerated on this thread with sessionXpo. The tasks never use
          // sessionXpo; each one opens its own session bag instead.
          foreach (var scheme in from it in sessionXpo.Query<DbMeasureScheme>() select it)
          {
            {
              dbMeasureSchemeHouseCode = (from it in sessionXpo.Query<DbMeasureSchemeCustomProperty>() where it.MeasureSchemeId == scheme && it.CustomPropertyId == houseCodeProperty select it).FirstOrDefault();

              int houseCodeValue = 0;
              // A scheme gets tasks only when it has a house-code property, the value parses as an
              // int, and that int is among the remote house codes.
              if (dbMeasureSchemeHouseCode != null && int.TryParse(dbMeasureSchemeHouseCode.Value, out houseCodeValue) && houseCodesAll.Contains(houseCodeValue))
              {
                // point is the first remote metering point with this house code. It supplies the
                // metering point code and factory number sent in every request for this scheme.
                var point = response.MeteringPoints.Where(c => c.Key.HouseCode == houseCodeValue).FirstOrDefault();
                // Hourly first, then daily; each archive type gets its own task with its own start
                // date.
                foreach (var archive in new ArchiveTypeEnum[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day })
                {
                  DateTime maxDateStatistic;
                  MeasureSchemeTableStatistic statistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(sessionXpo, scheme, archive);
                  statistic = null;
                  if (statistic == null || statistic.ExistIntervals.Count == 0)
                  {
                    // Start date used when the scheme has no recorded intervals: depth days back,
                    // aligned to the archive. Example with depth 3 at 14:20: the hourly archive
                    // gives depth1 = 72 and a start at 14:00 three days earlier. The daily archive
                    // gives depth1 = 3 and a start at midnight three days before today.
                    int depth1 = archive == ArchiveTypeEnum.Hour ? depth * 24 : depth;
                    maxDateStatistic = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, archive == ArchiveTypeEnum.Hour ? DateTime.Now.Hour : 0, 0, 0)
                      - (archive == ArchiveTypeEnum.Hour ? new TimeSpan(depth1, 0, 0) : new TimeSpan(depth1, 0, 0, 0));
                  }
                  else
                  {
                    // With recorded intervals, reading resumes one interval after the latest
                    // recorded interval end. For example, a last hourly end of 09:00 gives a start
                    // of 10:00.
                    maxDateStatistic = statistic.ExistIntervals.Select(it => it.TimeEnd.Time).Max() + (archive == ArchiveTypeEnum.Hour ? new TimeSpan(1, 0, 0) : new TimeSpan(1, 0, 0, 0));
                  }

                  // The state array passes the scheme Id and its system type as plain ints, so the
                  // task never touches the DbMeasureScheme bound to sessionXpo. archive, point,
                  // houseCodeValue and maxDateStatistic are captured separately for each
                  // iteration.
                  allTasks.Add(Task.Factory.StartNew(data =>
                  {
                    if ((data as int[]).Length == 0)
                      return;

                    try
                    {
                      var measureSchemeId = (data as int[])[0];
                      var systemType = (SchemeSystemTypeEnum)(data as int[])[1];

                      // Blocks until one of the countThread slots is free. The finally block below
                      // gives the slot back on every exit path, including the early returns.
                      sem.WaitOne();

                      if (token.IsCancellationRequested)
                        return;

                      MeteringPointRequest point1 = new MeteringPointRequest();

                      // One request object carries this point through both phases. First it asks
                      // for period values over the whole range with IsReturnTotalValues false.
                      // Then it is switched to true and narrowed to one interval per row to fetch
                      // totals.
                      MeasurementsRequest msRequest = new MeasurementsRequest { IsReturnTotalValues = false, Login = spServer.login, Password = spServer.password };

                      TimeSpan minTimeInterval;
                      ArchiveTimeSpan archiveTimeSpan;
                      {
                        DateTime? maxDateRequest = default(DateTime?);
                        string sMsRequest, sMsResponse = null;
                        List<ParametersDataClass> parametersData, parametersDataTotal;
                        switch (archive)
                        {
                          case ArchiveTypeEnum.Hour:
                            point1.ArchiveType = "3600";
                            msRequest.BeginDate = maxDateStatistic;
                            minTimeInterval = new TimeSpan(1, 0, 0);
                            archiveTimeSpan = ArchiveTimeSpan.FromArchiveType(archive);
                            // The hourly range ends at the last completed hour. At 14:20, EndDate
                            // is today at 14:59:59 minus one hour, which is 13:59:59.
                            msRequest.EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, 59, 59) - minTimeInterval;
                            try
                            {
                              // AddHours throws when the result would pass DateTime.MaxValue. The
                              // empty catch then leaves maxDateRequest null, so no cap is applied;
                              // the daily case below works the same way.
                              maxDateRequest = msRequest.BeginDate.AddHours(MaxRequestRows);
                            }
                            catch
                            {
                            }
                            break;
                          case ArchiveTypeEnum.Day:
                          default:
                            point1.ArchiveType = "86400";
                            msRequest.BeginDate = maxDateStatistic;
                            minTimeInterval = new TimeSpan(1, 0, 0, 0);
                            archiveTimeSpan = ArchiveTimeSpan.FromArchiveType(archive);
                            // The daily range ends at the end of yesterday: today at 23:59:59
                            // minus one day.
                            msRequest.EndDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 23, 59, 59) - minTimeInterval;
                            try
                            {
                              maxDateRequest = msRequest.BeginDate.AddDays(MaxRequestRows);
                            }
                            catch
                            {
                            }
                            break;
                        }
                        // Caps the range at MaxRequestRows intervals. For example, an hourly start
                        // 2000 hours back is cut to end at start plus 1000 hours, and the rest of
                        // the range is not requested in this pass.
                        if (maxDateRequest.HasValue && maxDateRequest < msRequest.EndDate)
                        {
                          msRequest.EndDate = maxDateRequest.Value;
                          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: HouseCode: {point.Key.HouseCode}, Archive: {archive.GetDescription()}. Ограничение EndDate: {msRequest.EndDate}.");
                        }

                        // A start later than the end means nothing is due. For example, a daily
                        // start of today is past an end of yesterday at 23:59:59. The task then
                        // returns and releases its slot.
                        if (msRequest.BeginDate > msRequest.EndDate)
                        {
                          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: HouseCode: {point.Key.HouseCode}, Archive: {archive.GetDescription()}. Спрашивать нечего.");
                          return;
                        }

                        // The key sends the remote point's code and factory number with the local
                        // house code, which equals the remote point's house code because point was
                        // selected by it.
                        point1.Key = new MeteringPointKey
                        {
                          MeteringPointCode = point.Key.MeteringPointCode,
                          FactoryNumber = point.Key.FactoryNumber,
                          HouseCode = houseCodeValue
                        };

                        // Electricity is tested first, so a system type flagged as more than one
                        // kind takes the first match. TransformToMeasureScheme maps these same
                        // codes back to system types. Any other system type ends the task without
                        // a request.
                        if (systemType.HasFlag(SchemeSystemTypeEnum.Electr))
                          point1.ResourceCode = 3;
                        else if (systemType.HasFlag(SchemeSystemTypeEnum.Water))
                          point1.ResourceCode = 2;
                        else if (systemType.HasFlag(SchemeSystemTypeEnum.Gas))
                          point1.ResourceCode = 31;
                        else
                        {
                          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()} имеет не поддерживаемый тип схемы.");
                          return;
                        }

                        // Thirteen parameter names are requested. TransformToMeasureScheme maps
                        // every one of them except NSCALC onto scheme fields and skips any name it
                        // does not list.
                        point1.Parameters.Add(new Parameter { Name = "PHV" });
                        point1.Parameters.Add(new Parameter { Name = "THV" });
                        point1.Parameters.Add(new Parameter { Name = "TN" });
                        point1.Parameters.Add(new Parameter { Name = "T" });
                        point1.Parameters.Add(new Parameter { Name = "PA" });
                        point1.Parameters.Add(new Parameter { Name = "V" });
                        point1.Parameters.Add(new Parameter { Name = "M" });
                        point1.Parameters.Add(new Parameter { Name = "Q" });
                        point1.Parameters.Add(new Parameter { Name = "VNR" });
                        point1.Parameters.Add(new Parameter { Name = "VOS" });
                        point1.Parameters.Add(new Parameter { Name = "MU" });
                        point1.Parameters.Add(new Parameter { Name = "W" });
                        point1.Parameters.Add(new Parameter { Name = "NSCALC" });

                        msRequest.MeteringPoints.Add(point1);
                        sMsRequest = msRequest.ToString();
                        sMsResponse = null;
                        try
                        {
                          // A transport error ends only this point and archive; the other tasks
                          // keep running.
                          sMsResponse = client.MeasurementsGet(sMsRequest);
                        }
                        catch (Exception ex)
                        {
                          Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()}. Ошибка при получении данных от сервера в отдельном потоке.", ex, true);
                          return;
                        }
                        parametersData = null;

                        MeasurementsResponse msResponse = MeasurementsResponse.Parse(sMsResponse);
                        if (msResponse == null)
                        {
                          Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()}. Не удалось разобрать ответ от сервера.\n{sMsResponse}");
                          return;
                        }

                        // The response must pass MatchRequest against the request before any of
                        // its rows are used. A mismatch ends the task without writing anything.
                        if (!msResponse.MatchRequest(msRequest))
                        {
                          Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом {point.Key.HouseCode} ответ не соответсвует запросу.\n{sMsResponse}");
                          return;
                        }

                        if (msResponse.MeteringPoints.Count == 0)
                        {
                          Program.Log.Write(VspLogMessageType.Debug, $" SPPROTOCOLREADER {spServer.name}: Точки учета с кодом: {point.Key.HouseCode} в {archive.GetDescription()} несуществует.");
                          return;
                        }

                        Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: HouseCode: {point.Key.HouseCode}, Archive: {archive.GetDescription()}. В ответ на запрос с {msResponse.BeginDate} по {msResponse.EndDate} получили записей: {msResponse.MeteringPoints[0].Parameters.Count} шт.");
                        // Only the first metering point of the response is read.
                        if (msResponse.MeteringPoints[0].Parameters.Count == 0)
                          return;

                        // Rows are sorted by timestamp. Both the per-row total requests and the
                        // merge with stored archive rows below rely on this ascending order.
                        parametersData = msResponse.MeteringPoints[0].Parameters.OrderBy(it => it.TimeStamp).ToList();
                        msRequest.IsReturnTotalValues = true;
                        // parametersDataTotal is built in step with parametersData, so entry i
                        // holds the totals for row i; the write loop relies on this.
                        parametersDataTotal = new List<ParametersDataClass>(parametersData.Count);
                        for (int iParameterData = 0; iParameterData < parametersData.Count; iParameterData++)
                        {
                          MeasurementsResponse msResponseTotal = null;
                          msRequest.EndDate = parametersData[iParameterData].TimeStamp;
                          // Each total request covers exactly one interval ending at the row's
                          // timestamp. For an hourly row stamped 13:00:00 the window runs from
                          // 12:00:01 to 13:00:00, so only that interval's total can fall inside
                          // it.
                          msRequest.BeginDate = msRequest.EndDate - minTimeInterval + new TimeSpan(0, 0, 1);
                          sMsRequest = msRequest.ToString();
                          try
                          {
                            sMsResponse = client.MeasurementsGet(sMsRequest);
                          }
                          catch (Exception ex)
                          {
                            Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()}. Ошибка при получении тотальных данных от сервера в отдельном потоке.", ex, true);
                            return;
                          }
                          msResponseTotal = MeasurementsResponse.Parse(sMsResponse);
                          if (msResponseTotal == null)
                          {
                            Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()}. Не удалось разобрать ответ от сервера при запросе тотальных данных.\n{sMsResponse}");
                            return;
                          }

                          if (!msResponseTotal.MatchRequest(msRequest))
                          {
                            Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом {point.Key.HouseCode} ответ не соответсвует запросу.\n{sMsResponse}");
                            return;
                          }

                          if (msResponseTotal.MeteringPoints.Count == 0)
                          {
                            Program.Log.Write(VspLogMessageType.Debug, $" SPPROTOCOLREADER {spServer.name}: Точки учета с кодом: {point.Key.HouseCode} в {archive.GetDescription()} несуществует.");
                            return;
                          }

                          // An empty answer still adds a placeholder that carries only the
                          // timestamp, which keeps the two lists in step. A total stamped
                          // differently from its row ends the task for this point and archive
                          // before anything is written.
                          if (msResponseTotal.MeteringPoints[0].Parameters.Count == 0)
                            parametersDataTotal.Add(new ParametersDataClass { TimeStamp = parametersData[iParameterData].TimeStamp });
                          else if (msResponseTotal.MeteringPoints[0].Parameters[0].TimeStamp == parametersData[iParameterData].TimeStamp)
                            parametersDataTotal.Add(msResponseTotal.MeteringPoints[0].Parameters[0]);
                          else
                          {
                            Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом {point.Key.HouseCode} ответ не соответсвует запросу.\n{sMsResponse}");
                            return;
                          }
                        }
                        Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: HouseCode: {point.Key.HouseCode}, Archive: {archive.GetDescription()}. Получили тотальные значения.");

                        // Each task uses a fresh session bag, so its XPO objects are kept apart
                        // from other tasks and from sessionXpo; the scheme is reloaded by Id
                        // inside it.
                        using (var dataSesionContext = database.CreateSessionBag<UnitOfWork, UnitOfWork>(false))
                        {
                          DbMeasureScheme measureScheme = dataSesionContext.SessionSpDef.GetObjectByKey<DbMeasureScheme>(measureSchemeId, true);
                          // Scheme metadata, the XPO class of this archive's table and the field
                          // list are rebuilt for every task. Each task therefore works on its own
                          // MsPresentField objects, whose Value slots it changes row by row.
                          SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                          XPClassInfo xpoClassScheme = schemeInfo.GetXPClassInfo(dataSesionContext, archive);
                          List<MeasureSchemeParamInfo> msParams = SchemeHelper.LoadMeasureSchemeParams(measureScheme, schemeInfo);
                          List<MsPresentField> msPresentFields = GetMsPresentFields(schemeInfo, xpoClassScheme, msParams);
                          var msHandlerProperties = MsPresentHandlerProperies.LoadFromDb(measureScheme);
                          MsPresentValueObjectContext handlerContext = new MsPresentValueObjectContext(xpoClassScheme, msPresentFields, schemeInfo, archiveTimeSpan, msHandlerProperties);
                          MsPresentFieldHandlerContext handler = new MsPresentFieldHandlerContext(handlerContext);

                          int findMSArchivePresentObjectIndex = 0;
                          List<DbArchiveMeasureScheme> msArchivePresentObjects;
                          // Existing rows are loaded only when CreateArchiveTableIfNotExists
                          // returns false. In that case the rows of this scheme between the first
                          // and last received timestamps are fetched in ascending order. Otherwise
                          // the list starts empty and every received row creates a new object.
                          if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", xpoClassScheme, SystemMessageObjectTypeEnum.MeasureScheme, PollDataCommonHelper.GetPollDataType(archive)))
                          {
                            SortingCollection sortingArchivePresentValue = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, SortingDirection.Ascending));
                            ArchiveTimeSpan archiveTimeSpanMin = ArchiveTimeSpan.FromArchiveType(archive);
                            // The bounds come from parametersDataTotal, whose timestamps equal
                            // those of the sorted period rows, so its first and last entries span
                            // the received range.
                            ArchiveTimeStamp archiveTimeStampMin = new ArchiveTimeStamp(archiveTimeSpanMin, parametersDataTotal[0].TimeStamp);
                            ArchiveTimeSpan archiveTimeSpanMax = ArchiveTimeSpan.FromArchiveType(archive);
                            ArchiveTimeStamp archiveTimeStampMax = new ArchiveTimeStamp(archiveTimeSpanMax, parametersDataTotal[parametersDataTotal.Count - 1].TimeStamp);
                            CriteriaOperator archiveCriteria = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(measureScheme.Id), BinaryOperatorType.Equal);
                            archiveCriteria = CriteriaOperator.And(archiveCriteria, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(archiveTimeStampMin.ToInt()), BinaryOperatorType.GreaterOrEqual));
                            archiveCriteria = CriteriaOperator.And(archiveCriteria, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(archiveTimeStampMax.ToInt()), BinaryOperatorType.LessOrEqual));
                            msArchivePresentObjects = dataSesionContext.SessionSpData.GetObjects(xpoClassScheme, archiveCriteria, sortingArchivePresentValue, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
                          }
                          else
                            msArchivePresentObjects = new List<DbArchiveMeasureScheme>();

                          for (int iParameterData = 0; iParameterData < parametersData.Count; iParameterData++)
                          {
                            var parameterData = parametersData[iParameterData];
                            var parameterDataTotal = parametersDataTotal[iParameterData];
                            ArchiveTimeSpan archiveTimeSpan3 = ArchiveTimeSpan.FromArchiveType(archive);
                            ArchiveTimeStamp archiveTimeStamp2 = new ArchiveTimeStamp(archiveTimeSpan3, parameterData.TimeStamp);
                            int archiveTsI = archiveTimeStamp2.ToInt();
                            
                            DbArchiveMeasureScheme msArchivePresentObject1 = null;
                            if (msArchivePresentObjects != null)
                            {
                              // Walks two ascending lists together, and the index only moves
                              // forward. It stops at an exact timestamp match, which is taken and
                              // stepped past, or at the first larger timestamp. Example: with
                              // stored stamps 10 and 12 and received stamps 10, 11 and 12, stamp
                              // 10 matches index 0. Stamp 11 stops at 12 and gets a new object.
                              // Stamp 12 matches index 1.
                              for (; findMSArchivePresentObjectIndex < msArchivePresentObjects.Count; findMSArchivePresentObjectIndex++)
                              {
                                if (msArchivePresentObjects[findMSArchivePresentObjectIndex].Key.TimeStamp == archiveTimeStamp2.ToInt())
                                {
                                  msArchivePresentObject1 = msArchivePresentObjects[findMSArchivePresentObjectIndex];
                                  findMSArchivePresentObjectIndex++;
                                  break;
                                }
                                else if (msArchivePresentObjects[findMSArchivePresentObjectIndex].Key.TimeStamp > archiveTimeStamp2.ToInt())
                                {
                                  //ищем первый объект, равный или больший чем текущий
                                  break;
                                }
                              }
                            }
                            foreach (MsPresentField field in msPresentFields)
                            {
                              // Clearing every field first keeps a value from the previous row out
                              // of this one when the current row lacks that parameter. Every field
                              // is written to the object below, whatever it holds.
                              field.Value = null;
                            }

                            if (msArchivePresentObject1 == null)
                            {
                              // A new row is created in SessionSpData and keyed by scheme Id and
                              // the interval stamp. An existing row is reused and its fields are
                              // overwritten, with a debug note.
                              msArchivePresentObject1 = (DbArchiveMeasureScheme)xpoClassScheme.CreateNewObject(dataSesionContext.SessionSpData);
                              msArchivePresentObject1.Key.MeasureSchemeId = measureScheme.Id;
                              msArchivePresentObject1.Key.TimeStamp = archiveTimeStamp2.ToInt();
                            }
                            else
                            {
                              Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом: {point.Key.HouseCode} в {archive.GetDescription()} за {archiveTimeStamp2} присланная архивная запись уже существует.");
                            }
                            msArchivePresentObject1.Time = parameterData.TimeStamp;
                            msArchivePresentObject1.SetMemberValue(DbArchiveMeasureScheme.StoreFields.SourceTime, msArchivePresentObject1.Time);
                            msArchivePresentObject1.SourceRowVersion = null;
                            msArchivePresentObject1.Property = 1;

                            // Period values fill the delta fields and totals fill the total
                            // fields. handler.Calculate then runs on the context that wraps the
                            // same field list, before the values are copied into the row.
                            TransformToMeasureScheme(parameterData, measureScheme, msPresentFields, archive, point1.ResourceCode);
                            TransformToMeasureScheme(parameterDataTotal, measureScheme, msPresentFields, archive, point1.ResourceCode, true);
                            handler.Calculate(handlerContext);

                            foreach (MsPresentField field in msPresentFields)
                            {
                              field.PresentMember.SetValue(msArchivePresentObject1, SPReaderHelper.GetMeasureSchemeFieldValue(field));
                            }
                            msArchivePresentObjects.Add(msArchivePresentObject1);
                          }

                          // Changes are committed once per task, after all rows are filled. A
                          // commit failure is logged, and the task goes on to its final log line;
                          // nothing retries the batch.
                          if (dataSesionContext.SessionSpData.GetObjectsToSave().Count > 0)
                          {
                            try
                            {
                              dataSesionContext.SessionSpData.CommitChanges();
                            }
                            catch (Exception ex)
                            {
                              Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: {ex.Message}", ex, false);
                              Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом: {point.Key.HouseCode} в {archive.GetDescription()} не получилось сохранить все полученные записи.");
                            }
                          }
                          Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER {spServer.name}: У точки учета с кодом: {point.Key.HouseCode} в {archive.GetDescription()} обработали все присланные архивные записи.");
                        }
                      }
                    }
                    catch (Exception ex)
                    {
                      Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: Точка учета {point.Key.HouseCode} в {archive.GetDescription()}. Общая ошибка.", ex, true);
                    }
                    finally
                    {
                      // Runs on every exit from the try and returns the slot taken by WaitOne.
                      sem.Release();
                    }
                  }, new int[] { scheme.Id, scheme.SchemeId.SystemType }, token));
                }
              }
            }
          }
          // Blocks this thread until every queued task ends. Each task catches and logs its own
          // errors.
          Task.WaitAll(allTasks.ToArray());
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, $"SPPROTOCOLREADER {spServer.name}: {ex.Message}", ex, true);
        Program.Log.Write(VspLogMessageType.Debug, $"SPPROTOCOLREADER: Ошибка при получении данных от сервера {spServer.url}.");
      }
      finally
      {
        // Cancelling after the wait also covers the case where the outer try exits through an
        // exception, stopping tasks that have not yet passed the token check. The unit of work is
        // disposed last.
        cancelTokenSource.Cancel();
        cancelTokenSource.Dispose();
        if (sessionXpo != null)
          sessionXpo.Dispose();
      }
    }

    /// <summary>
    /// Copies one row of named remote parameters into the matching scheme fields of the requested
    /// kind, delta or total, chosen by isTotal. The resource code is turned back into a system
    /// type, which picks the CommonParam type for the volume names and for the conditional mass and
    /// volume names. The pipeline purpose then picks the channel, and the parsed number is stored
    /// through SPReaderHelper. Names not listed are skipped. A value that fails to parse, or that
    /// finds no field, leaves the field unchanged.
    /// </summary>
    void TransformToMeasureScheme(ParametersDataClass parData, DbMeasureScheme scheme, List<MsPresentField> fields, ArchiveTypeEnum archiveType, int ResourceCode, bool isTotal = false)
    {
      SchemeSystemTypeEnum systemType;
      List<MsPresentField> msFields = null;
      // The reader above sends only 2, 3 or 31, matching the codes it sets from the system type,
      // so None does not come from it.
      switch (ResourceCode)
      {
        case 2:
          systemType = SchemeSystemTypeEnum.Water;
          break;
        case 3:
          systemType = SchemeSystemTypeEnum.Electr;
          break;
        case 31:
          systemType = SchemeSystemTypeEnum.Gas;
          break;
        default:
          systemType = SchemeSystemTypeEnum.None;
          break;
      }

      // Each item is a named parameter with Name, Value and PipeLinePurpose.
      foreach (var parameter in parData)
      {
        MsPresentField findField = null;
        if (parameter.Name == "VNR") //Объем за период за период в прямом трубопроводе
        {
          // For this name and for VOS, MU and W, the target CommonParam type depends on the system
          // type; the other names use one type for every system.
          if (systemType == SchemeSystemTypeEnum.Electr)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.VolumeDirectUnclear).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Water)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.WaterVolumeOther).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Gas)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 900).ToList();
          }
        }
        else if (parameter.Name == "VOS") //Объем за период за период в обратном трубопроводе
        {
          if (systemType == SchemeSystemTypeEnum.Electr)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 141).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Water)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 142).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Gas)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 901).ToList();
          }
        }
        else if (parameter.Name == "M") //Масса
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.Mass).ToList();
        }
        else if(parameter.Name == "V") //Объем за час или день
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.Volume).ToList();
        }
        else if (parameter.Name == "T") //Температура
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.Temperature).ToList();
        }
        else if (parameter.Name == "PA") //Абсолютное давление
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.Pressure).ToList();
        }
        else if (parameter.Name == "Q") //Тепловая энергия
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.Energy).ToList();
        }
        else if (parameter.Name == "PHV") //Время наработки вычислителя
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.TimeWorkComputer).ToList();
        }
        else if (parameter.Name == "THV") //Время наработки с наличием протока
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.TimeWorkFlow).ToList();
        }
        else if (parameter.Name == "TN") //Время в состоянии нештатости работы системы учета
        {
          msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.TimeOutLimitMO).ToList();
        }
        else if (parameter.Name == "MU") //Масса условная
        {
          if (systemType == SchemeSystemTypeEnum.Electr)
          {
            // For electricity, open or independent schemes take the plain conditional type and all
            // other schemes take the One variant; W below follows the same rule.
            if (scheme.SchemeId.IsOpen || !scheme.SchemeId.IsDependent)
            {
              msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.MassСonditional).ToList();
            }
            else
            {
              msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.MassСonditionalOne).ToList();
            }
          }
          else if(systemType == SchemeSystemTypeEnum.Water)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.MassСonditionalWater).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Gas)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 940).ToList();
          }
        }
        else if (parameter.Name == "W") //Объем в стандартных условиях
        {
          if (systemType == SchemeSystemTypeEnum.Electr)
          {
            if (scheme.SchemeId.IsOpen || !scheme.SchemeId.IsDependent)
            {
              msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.VolumeСonditional).ToList();
            }
            else
            {
              msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.VolumeСonditionalOne).ToList();
            }
          }
          else if (systemType == SchemeSystemTypeEnum.Water)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.WaterNormativCondition).ToList();
          }
          else if (systemType == SchemeSystemTypeEnum.Gas)
          {
            msFields = fields.Where(c => c.IsTotal == isTotal && c.SchemeParam != null && c.SchemeParam.CommonParam != null && (int)c.SchemeParam.CommonParam.Type == 920).ToList();
          }
        }
        else
        {
          continue;
        }

        // The pipeline purpose picks the channel among the candidate fields. The two СО labels map
        // to channel types A and B, and the two ГВС labels map to C and D. Any other label,
        // including null or empty, takes the first candidate whatever its channel. A label must
        // match exactly, spacing included.
        switch (parameter.PipeLinePurpose)
        {
          case "СО (подающий)":
            findField = msFields.Where(c => c.SchemeParam != null && c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.A_ForwardFlowLine).FirstOrDefault();
            break;
          case "СО (обратный)":
            findField = msFields.Where(c => c.SchemeParam != null && c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.B_ReturnFlowLine).FirstOrDefault();
            break;
          case "ГВС(подающий)":
            findField = msFields.Where(c => c.SchemeParam != null && c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.C_ForwardFlowLine).FirstOrDefault();
            break;
          case "ГВС (обратный)":
            findField = msFields.Where(c => c.SchemeParam != null && c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.D_ReturnFlowLine).FirstOrDefault();
            break;
          default:
            findField = msFields.FirstOrDefault();
            break;
        }
        double dValue;
        // Double.TryParse uses the current culture. An unparsable value leaves the field as the
        // caller reset it.
        if (findField != null && Double.TryParse(parameter.Value, out dValue))
        {
          // Values whose unit group is per second are multiplied by 3600 before they are stored,
          // so 0.5 becomes 1800.
          if (findField.SchemeParam.CommonParam?.UnitGroup?.Type == MeasureUnitGroupTypeEnum.PerSecond)
          {
            dValue *= 3600;
          }

          SPReaderHelper.SetMeasureSchemeFieldValue(findField, dValue);
        }
      }
    }
  }
}
