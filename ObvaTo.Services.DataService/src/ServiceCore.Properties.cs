/*
 * Holds the shared state of the data service core and drives its life cycle. The state is kept in
 * lock-wrapped caches: equipment, connections, statistics and system message statuses. The
 * statistic update methods work on a write ticket. They reject entries that are no newer or no
 * different, can save the new entry through their own database unit of work, and only then store
 * it in the cache. Message status changes pass through the SystemMessageStatusData cache under a
 * write lock. Start runs the main and database workers. Stop cancels both workers, stops every
 * background task and closes the database last.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using VspDatabase = ObvaTo.Data.VspDatabase;

namespace ObvaTo.Services.DataService
{
  internal partial class ServiceCore : VspServerCore<DataService>, ISubscriberToCollections
  {
    #region Automatic getters

    internal DataServiceTask MainTask { get; private set; }

    private VspThread MainWorker { get; set; }

    internal ManualResetEventSlim MainEvent { get; private set; }


    internal LockObject<LicenseBag> LicenseBag { get; private set; }

    /// <summary>
    /// Takes a read ticket on LicenseBag and releases it on return. The result is false when no
    /// license is loaded, as well as when the license is not an active subscription.
    /// </summary>
    internal bool HasActiveSubscription
    {
      get
      {
        using var ticket = LicenseBag.Read();
        return ticket.Object.License?.IsActiveSubscription ?? false;
      }
    }

    private VspThread DatabaseWorker { get; set; }

    private bool IsDatabaseOpened { get; set; }

    /// <summary>
    /// Shared database instance, guarded by its lock wrapper; CloseDatabaseAndStopDependencies
    /// disposes it and sets it to null.
    /// </summary>
    private LockObject<VspDatabase> Database { get; set; }

    private Session DatabaseSession { get; set; }

    internal SystemPropertiesEquipDefaultTimeZone DefaultEquipTimeZone { get; set; }

    /// <summary>
    /// Serves as the reference "now" for AutoResetMessageStatus when it computes the age cutoff.
    /// </summary>
    internal DateTimeOffset SystemTimeOffset { get; private set; }

    internal PollDataProperties SystemPollDataProperties { get; set; }

    internal CommonProperties SystemCommonProperties { get; set; }

    internal AnalysisCommonProperties SystemAnalysisCommonProperties { get; set; }


    internal LockObject<Dictionary<int, Data.Transport.EquipDef>> Equips { get; private set; }

    internal LockObject<Dictionary<int, Data.Transport.GroupConnectionDef>>GroupConnections { get; private set; }

    internal LockObject<Dictionary<int, SipAccountDef>> SipAccounts { get; private set; }

    internal LockObject<Dictionary<int, RedirectEndpointDef>> RedirectEndpoints { get; private set; }

    internal LockObject<Dictionary<int, DateTimeOffset>> LastPollDataStartTimes { get; private set; }


    internal LockObject<Dictionary<int, DateTimeOffset>> LastPollDataEquipSettings { get; private set; }

    internal LockObject<Dictionary<int, TimeSpan>> LastEquipTimeUtcOffsets { get; private set; }

    internal LockObject<Dictionary<int, MeasureSchemeDef>> MeasureSchemes { get; private set; }

    private TableStatisticServiceTask TableStatisticTask { get; set; }

    private LockObject<Dictionary<int, Dictionary<ArchiveTableType, PollDataTableStatistic>>> EquipTableStatisticData { get; set; }

    /// <summary>
    /// The outer key is the equipment id used by UpdateCurrentStatistic and RemoveCurrentStatistic;
    /// the inner key is the poll data type, so each equipment keeps at most one current statistic
    /// per type.
    /// </summary>
    private LockObject<Dictionary<int, Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>>> CurrentStatisticData { get; set; }
    // ключ 1: measureScheme id
    // ключ 2: тип статистики
    private LockObject<Dictionary<int, Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic>>> MeasureSchemeTableStatisticData { get; set; }

    /// <summary>
    /// The caller must already hold a write ticket, because this method mutates ticket.Object.
    /// Returns true only when the cache was updated. Returns false when the cached entry is at
    /// least as new, when its data are equal, or when saving is requested and the equipment row is
    /// missing. Example: a cached CreatedTime and a new CreatedTime that are equal reject the
    /// update, because the check is &gt;=.
    /// </summary>
    private bool UpdateCurrentStatistic(
        LockTicket<Dictionary<int, Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>>> ticket,
        int equipId,
        PollDataCurrentStatistic equipStatisticNew,
        bool allowUpdateDatabase)
    {
      try
      {
        // When the equipment has no entry, statistic stays null, and the null check further down
        // creates the inner dictionary. When the equipment exists but lacks this poll data type,
        // statistic is non-null and is reused.
        if (ticket.Object.TryGetValue(equipId, out Dictionary<PollDataTypeEnum, PollDataCurrentStatistic> statistic) &&
            statistic.TryGetValue(equipStatisticNew.ObjectKey.PollDataType, out PollDataCurrentStatistic equipStatisticOld))
        {
          if (equipStatisticOld.CreatedTime >= equipStatisticNew.CreatedTime)
          {
            return false;
          }

          if (equipStatisticOld.IsEqualDataTo(equipStatisticNew))
          {
            return false;
          }
        }

        // Saving opens its own connection against the existing schema, independent of the shared
        // Database property. The database write comes before the cache update, so an exception
        // from the commit leaves the cache unchanged and propagates to the caller.
        if (allowUpdateDatabase)
        {
          using var db = new VspDatabase(
            VspDataHelper.GetConnectionProvider(
              VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null),
              AutoCreateOption.SchemaAlreadyExists,
              true),
            default(DataLayerTypeEnum),
            CachedTableCollection.Default,
            false);
          using var uow = db.CreateUnitOfWork(false);

          DbEquip firstDisequilibriumDbEquipObject = uow.GetObjectByKey<DbEquip>(equipId);
          // A missing equipment row returns false before anything is cached, so the cache never
          // gets a statistic that has no database owner.
          if (firstDisequilibriumDbEquipObject == null)
          {
            return false;
          }

          var dbEquipProperty = equipStatisticNew.SaveToEquipProperty(uow, firstDisequilibriumDbEquipObject);
          uow.CommitChanges();
          // A statistic that already has an Id keeps it. Only a new one takes the Id of the
          // property row just saved.
          if (!equipStatisticNew.Id.HasValue)
          {
            equipStatisticNew.Id = dbEquipProperty.Id;
          }
        }

        if (statistic == null)
        {
          statistic = new Dictionary<PollDataTypeEnum, PollDataCurrentStatistic>();
          ticket.Object.Add(equipId, statistic);
        }

        // Replaces whatever entry was stored for the same poll data type.
        statistic[equipStatisticNew.ObjectKey.PollDataType] = equipStatisticNew;
        return true;
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Drops all poll-data-type entries of the equipment at once; a missing id is ignored.
    /// </summary>
    internal void RemoveCurrentStatistic(
      int equipId)
    {
      using var lt = CurrentStatisticData.Write();
      lt.Object.Remove(equipId);
    }

    /// <summary>
    /// Returns the cached instance itself, not a clone, or null when either key is missing. Changes
    /// a caller makes to the result therefore reach the cache.
    /// </summary>
    internal MeasureSchemeTableStatistic GetMeasureSchemeTableStatistic(
      int measureSchemeId,
      ArchiveTypeEnum archiveType)
    {
      using var lt = MeasureSchemeTableStatisticData.Read();
      if (lt.Object.TryGetValue(measureSchemeId, out Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic> measureSchemeStatistic) &&
          measureSchemeStatistic.TryGetValue(archiveType, out MeasureSchemeTableStatistic msStatistic))
      {
        return msStatistic;
      }
      return null;
    }

    /// <summary>
    /// The write ticket is held for the whole update, including any database save, so concurrent
    /// updates for other measure schemes wait.
    /// </summary>
    internal bool UpdateMeasureSchemeTableStatistic(
      int measureSchemeId,
      MeasureSchemeTableStatistic statisticNew,
      bool allowUpdateDatabase)
    {
      using var lt = MeasureSchemeTableStatisticData.Write();
      return UpdateMeasureSchemeTableStatistic(lt, measureSchemeId, statisticNew, allowUpdateDatabase);
    }

    /// <summary>
    /// Follows the same rules as UpdateCurrentStatistic, keyed by measure scheme id and archive
    /// type. It rejects stale or equal data, saves only when allowed and the measure scheme row
    /// exists, and fills a missing Id from the saved property.
    /// </summary>
    private bool UpdateMeasureSchemeTableStatistic(
        LockTicket<Dictionary<int, Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic>>> ticket,
        int measureSchemeId,
        MeasureSchemeTableStatistic statisticNew,
        bool allowUpdateDatabase)
    {
      try
      {
        if (ticket.Object.TryGetValue(measureSchemeId, out Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic> stat) &&
            stat.TryGetValue(statisticNew.ObjectKey.ArchiveType, out MeasureSchemeTableStatistic statisticOld))
        {
          if (statisticOld.CreatedTime >= statisticNew.CreatedTime)
          {
            return false;
          }

          if (statisticOld.IsEqualDataTo(statisticNew))
          {
            return false;
          }
        }

        if (allowUpdateDatabase)
        {
          using var db = new VspDatabase(
            VspDataHelper.GetConnectionProvider(
              VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null),
              AutoCreateOption.SchemaAlreadyExists,
              true),
            default(DataLayerTypeEnum),
            CachedTableCollection.Default,
            false);
          using var uow = db.CreateUnitOfWork(false);
          var dbObject = uow.GetObjectByKey<DbMeasureScheme>(measureSchemeId);
          if (dbObject == null)
          {
            return false;
          }

          var prop = statisticNew.SaveToMeasureSchemeProperty(uow, dbObject);
          uow.CommitChanges();
          if (!statisticNew.Id.HasValue)
          {
            statisticNew.Id = prop.Id;
          }
        }

        if (stat == null)
        {
          stat = new Dictionary<ArchiveTypeEnum, MeasureSchemeTableStatistic>();
          ticket.Object.Add(measureSchemeId, stat);
        }
        stat[statisticNew.ObjectKey.ArchiveType] = statisticNew;
        return true;
      }
      catch
      {
        throw;
      }
    }

    internal void RemoveMeasureSchemeTableStatistic(int measureSchemeId)
    {
      using var lt = MeasureSchemeTableStatisticData.Write();
      lt.Object.Remove(measureSchemeId);
    }

    private LockObject<Dictionary<int, PollDataProperties>> PollDataPropertiesData { get; set; }

    private LockObject<Dictionary<int, PollDataControlStatistic>> PollDataControlStatisticData { get; set; }

    private LockObject<Dictionary<int, DsSet>> PollSets { get; set; }

    private LockObject<Dictionary<int, DsSetDataSource>> SetDataSources { get; set; }

    internal PollDataServiceTask PollDataTask { get; private set; }

    internal PollDataControlServiceTask PollDataControlTask { get; private set; }


    /// <summary>
    /// Returns Ok at once when auto reset is disabled. Otherwise it marks as InActive every
    /// user-resettable status received before the cutoff. Example: with AutoResetMessageStatusAge
    /// 7, a status received more than 7 days before SystemTimeOffset is reset. One received exactly
    /// at the cutoff is kept, since the &gt;= check skips it.
    /// </summary>
    internal ErrorEnum AutoResetMessageStatus(in CancellationToken cancellationToken)
    {
      AnalysisCommonProperties properties = SystemAnalysisCommonProperties;
      if (!properties.AutoResetMessageStatus)
      {
        return ErrorEnum.Ok;
      }

      DateTime timeUtc = SystemTimeOffset.UtcDateTime.AddDays(-properties.AutoResetMessageStatusAge);
      var updateMessageData = new List<UpdateMessageData>();
      // Candidates are collected under a read ticket that is released at the end of this block,
      // before UpdateMessages takes a write ticket on the same cache.
      using (var ticket = SystemMessageStatusData.Read(cancellationToken))
      {
        foreach (var messageStatus in ticket.Object)
        {
          if (!SystemMessageHelper.AllowUserReset(messageStatus.Code.Type))
          {
            continue;
          }

          if (messageStatus.TimeReceivedUtc >= timeUtc)
          {
            continue;
          }

          updateMessageData.Add(new UpdateMessageData(messageStatus.Key, SystemMessageStatusEnum.InActive));
        }
      }

      if (updateMessageData.Count > 0)
      {
        var stringBuilder = "SERVICE: AutoResetMessageStatus COMPLETED:";
        stringBuilder += $"\r\n    Message count: {updateMessageData.Count}.";
        Program.Log.Write(VspLogMessageType.Debug, stringBuilder);
      }

      // The database is opened even when no candidate was found; UpdateMessages then returns Ok
      // without taking a lock.
      using var db = new VspDatabase(
        VspDataHelper.GetConnectionProvider(
          VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource, null),
          AutoCreateOption.SchemaAlreadyExists,
          true),
        default(DataLayerTypeEnum),
        CachedTableCollection.Default,
        false);
      using var uow = db.CreateUnitOfWork(false);
      return UpdateMessages(uow, updateMessageData);
    }

    /// <summary>
    /// An empty collection returns Ok without locking. Otherwise the write ticket is held for the
    /// whole helper call, which receives the caller's session, the current analysis properties and
    /// the cached status data.
    /// </summary>
    internal ErrorEnum UpdateMessages(
      DevExpress.Xpo.UnitOfWork session,
      IEnumerable<UpdateMessageData> updateMessageDataCollection)
    {
      if (!updateMessageDataCollection.Any())
      {
        return ErrorEnum.Ok;
      }

      using var ticket = SystemMessageStatusData.Write();
      AnalysisCommonProperties commonProperties = Program.ServiceCore.SystemAnalysisCommonProperties;
      var ss = ticket.Object;
      return SystemMessageUpdateHelper.UpdateMessages(in session, in commonProperties, in ss, in updateMessageDataCollection);
    }

    internal void UpdateMessage(
      DevExpress.Xpo.UnitOfWork session,
      SystemMessageObject messageObject,
      SystemMessageCode code,
      SystemMessageStatusEnum status)
    {
      // Wraps a single message into a one-element batch; the result of UpdateMessages is
      // discarded.
      UpdateMessages(session, new[] { new UpdateMessageData(messageObject, code, status) });
    }

    internal void UpdateMessage(
      DevExpress.Xpo.UnitOfWork session,
      SystemMessageObject messageObject,
      SystemMessageCode code,
      ErrorEnum error)
    {
      // Forces the Error status and attaches the error code to the update.
      UpdateMessages(session, new[] { new UpdateMessageData(messageObject, code, SystemMessageStatusEnum.Error) { Error = error } });
    }

    private LockObject<SystemMessageStatusData> SystemMessageStatusData { get; set; }

    internal void UpdateSystemMessageStatus(IEnumerable<SystemMessageStatusDef> systemMessageStatuses)
    {
      using var lt = SystemMessageStatusData.Write();
      lt.Object.Update(systemMessageStatuses);
    }

    internal SystemMessageStatusDef GetSystemMessageStatus(
      SystemMessageObject messageObject,
      SystemMessageCode code)
    {
      using var ticket = SystemMessageStatusData.Read();
      // Returns a clone, so callers cannot change the cached status without the lock; null when no
      // status matches the object and code.
      return (SystemMessageStatusDef)ticket.Object.Find(messageObject, code)?.Clone();
    }

    internal void RemoveSystemMessageStatus(
      SystemMessageObjectTypeEnum objectType,
      int objectId)
    {
      using var lt = SystemMessageStatusData.Write();
      // Removes the statuses belonging to the given object type and id under a write ticket.
      lt.Object.Remove(objectType, objectId);
    }

    internal void RemoveSystemMessageStatus(
      IEnumerable<int> ids)
    {
      using var lt = SystemMessageStatusData.Write();
      // Removes the statuses with the given ids under a write ticket.
      lt.Object.Remove(ids);
    }

    private CancellationTokenSource ServiceTaskCancellation { get; set; }

    internal ClearDataServiceTask ClearDataTask { get; private set; }

    internal ClearFilesControlServiceTask ClearFilesTask { get; private set; }

    internal FileMessageParserTask FileMessageParserTask { get; private set; }

    internal ReportServiceTask ReportTask { get; private set; }
    internal NotificationServiceTask NotificationTask { get; private set; }
    internal MailingEmailServiceTask MailingEmailTask { get; private set; }

    internal AutoResetMessageStatusServiceTask AutoResetMessageStatusTask { get; private set; }

    internal AccessObjectServiceTask AccessObjectServiceTask { get; private set; }
    internal LoRaUplinkServiceTask LoRaUplinkTask { get; private set; }
    internal IOTVegaServiceTask IOTVegaServiceTask { get; private set; }

    #endregion

    #region Dispose

    public bool IsDisposed { get; private set; }

    public event EventHandler Disposed;

    /// <summary>
    /// Only sets the flag and raises Disposed, once. Later calls do nothing. Workers and the
    /// database are not touched here; Stop handles those.
    /// </summary>
    public void Dispose()
    {
      if (!IsDisposed)
      {
        IsDisposed = true;

        Disposed?.Invoke(this, EventArgs.Empty);
      }
    }

    #endregion

    #region Process

    /// <summary>
    /// The order matters. The shared token is cancelled first so that running tasks can see it.
    /// Then the registered services are disposed, and each task is stopped in its own try, so one
    /// failing Stop is logged and the rest still run. The session and database are closed last.
    /// </summary>
    private void CloseDatabaseAndStopDependencies()
    {
      Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop...");
      // Skipped when no cancellation source exists or it was already cancelled.
      if (ServiceTaskCancellation?.Token.IsCancellationRequested == false)
      {
        ServiceTaskCancellation.Cancel(true);
      }

      DataService[] arSrv;
      // Services are copied to an array under the read ticket, so their disposal runs after the
      // ticket is released.
      using (var servicesTicket = Services.Read())
      {
        arSrv = servicesTicket.Object.Values.ToArray();
      }

      foreach (var srv in arSrv)
      {
        srv.Dispose();
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop TableStatistic...");
        TableStatisticTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping TableStatistic", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop PollData...");
        PollDataTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping PollData", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop ClearData...");
        ClearDataTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping ClearData", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop ClearFiles...");
        ClearFilesTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping ClearFiles", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop FileParser...");
        FileMessageParserTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping FileParser", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop PollDataControl...");
        PollDataControlTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping PollDataControl", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Report Task...");
        ReportTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping Report Task", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Notification Task...");
        NotificationTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping Notification Task", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop MailingEmail Task...");
        MailingEmailTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping MailingEmail Task", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop AutoResetMessageStatus Task...");
        AutoResetMessageStatusTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping AutoResetMessageStatus Task", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop AccessObjectServiceTask...");
        AccessObjectServiceTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping AccessObjectServiceTask", ex, false);
      }

      try
      {
        // The LoRa uplink task is stopped only when VspGlobal.IsNet5OrGreater is true.
        if (VspGlobal.IsNet5OrGreater)
        {
          Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop LoRa Uplink Task...");
          LoRaUplinkTask.Stop();
        }
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping LoRa Uplink Task", ex, false);
      }

      try
      {
        Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop IOTVegaServiceTask...");
        IOTVegaServiceTask.Stop();
      }
      catch (Exception ex)
      {
        Program.Log.Write(VspLogMessageType.Error, "SERVICE: Error stopping IOTVegaServiceTask", ex, false);
      }

      Program.Log.Write(VspLogMessageType.Debug, "SERVICE: Stop Database...");
      // The session is disposed before the database. Both references are set to null, so a second
      // call finds nothing left to dispose.
      if (DatabaseSession != null)
      {
        DatabaseSession.Dispose();
        DatabaseSession = null;
      }
      // The database instance is disposed and cleared under a write ticket on its lock wrapper.
      using (var ticket = Database.Write())
      {
        if (ticket.Object != null)
        {
          ticket.Object.Dispose();
          ticket.Object = null;
        }
      }
      Program.Log.Write(VspLogMessageType.Debug, "SERVICE: DB CLOSED");
    }

    /// <summary>
    /// Runs the main worker first, then the database worker.
    /// </summary>
    internal void Start()
    {
      MainWorker.Run();
      DatabaseWorker.Run();
    }

    /// <summary>
    /// Cancels the database worker before the main worker, passing 1000 to each. The second
    /// argument is true only while the global stopping token has not been signalled. The database
    /// and all tasks are closed after both workers.
    /// </summary>
    internal void Stop()
    {
      DatabaseWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
      MainWorker.Cancel(1000, !VspGlobal.StoppingToken.IsCancellationRequested);
      CloseDatabaseAndStopDependencies();
    }

    /// <summary>
    /// A worker that ends by cancellation while no global stop is under way triggers
    /// VspGlobal.Stop, which brings down the whole service. A completion that was not cancelled is
    /// ignored.
    /// </summary>
    private void SomeMainWorker_Complete(object sender, VspThreadCompleteEventArgs e)
    {
      if (e.IsCanceled)
      {
        if (!VspGlobal.StoppingToken.IsCancellationRequested)
        {
          VspGlobal.Stop();
        }
      }
    }

    /// <summary>
    /// Loops until cancellation. An exception from MainTask.Process is caught and logged as a debug
    /// entry, and ClearContents resets the task before the next pass. Between passes the loop waits
    /// up to 100 milliseconds on MainEvent. If the token is cancelled during that wait,
    /// OperationCanceledException leaves the loop.
    /// </summary>
    private void MainWorker_Work(object sender, VspThreadWorkEventArgs e)
    {
      while (!e.Cancel)
      {
        var hasUnprocessedError = false;
        try
        {
          MainTask.Process(e);
        }
        catch
        {
          hasUnprocessedError = true;
        }
        finally
        {
          if (hasUnprocessedError)
          {
            Program.Log.Write(VspLogMessageType.Debug, "SERVICE : ERROR");
            MainTask.ClearContents();
          }

          // e.Cancel is checked first so no wait happens once cancellation is requested. A
          // signalled event is reset so that the next pass blocks again until MainEvent is set
          // anew or the timeout expires.
          if (!e.Cancel && MainEvent.Wait(100, e.CancellationToken))
          {
            MainEvent.Reset();
          }
        }
      }
    }

    #endregion
  }
}
