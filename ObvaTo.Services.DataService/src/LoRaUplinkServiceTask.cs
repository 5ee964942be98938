using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using JsonSerializer = System.Text.Json.JsonSerializer;
using ObvaTo.Data;
using static ObvaTo.Data.PollDataProperties;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Background task that, on the node assigned to common tasks, finds devices with unprocessed
    /// LoRa messages and passes each device to the driver for its equipment type.
    /// </summary>
    internal class LoRaUplinkServiceTask
    {
        #region Fields

        const int partCount = 100;

        const int PollRetryCount = 3;
        const int ContentTypeArchiveRequest = 0;

        #endregion Fields

        #region Properties

        VspThread Worker { get; set; }
        internal ManualResetEventSlim WaitHandle { get; private set; }

        #endregion Properties

        #region Constructors

        internal LoRaUplinkServiceTask()
        {
            // Created unsignalled, so the loop waits the full timeout unless another thread sets
            // the handle to wake it early.
            this.WaitHandle = new ManualResetEventSlim(false);
            this.Worker = new VspThread() { ThreadName = "LoRaUplinkServiceTask", Priority = ThreadPriority.BelowNormal };
            this.Worker.Work += Worker_Work;
            this.Worker.Complete += Worker_Complete;
        }

        #endregion Constructors

        #region Thread Worker

        private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (!e.IsCanceled)
                Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{this.Worker.ThreadName}\".", e.Error, true);
            else
                Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{this.Worker.ThreadName}\".", e.Error, true);
        }

        #endregion Thread Worker

        #region Locker

        readonly VspLockerSlim Locker = new VspLockerSlim(nameof(LoRaUplinkServiceTask), LockRecursionPolicy.SupportsRecursion);

        #endregion Locker

        #region Public Methods

        internal void Start(CancellationToken cancellationToken)
        {
            // Start and Stop take the same write lock, so a start and a stop never overlap on the
            // worker.
            using (LockTicket loc = LockTicket.Create(in Locker, LockTypeEnum.Write))
                this.Worker.Run(null, cancellationToken);
        }

        internal void Stop()
        {
            using (LockTicket loc = LockTicket.Create(in Locker, LockTypeEnum.Write))
                this.Worker.Abort(true);
        }

        #endregion Public Methods

        #region Private Methods

        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            int timeout = VspGlobal.IsDebug ? 1000 : 10000;
            // Zero makes the first pass skip the wait entirely; null means the short timeout, and
            // any positive value is waited as given.
            int? longTimeout = 0;
            uint? wwwWatchDogStart = null;
            while (!e.Cancel)
            {
                // Writes a debug line at most once per 60000 ticks, so the log shows the loop is
                // still alive without logging on every pass.
                if (wwwWatchDogStart is null || VspCommonHelper.GetTickCountDiff((uint)wwwWatchDogStart) >= 60000)
                {
                    wwwWatchDogStart = VspCommonHelper.GetTickCount();
                    Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{this.Worker.ThreadName}\".");
                }

                try
                {
                    if (longTimeout is null)
                        this.WaitHandle.Wait(timeout, e.CancellationToken);
                    else if (longTimeout > 0)
                        this.WaitHandle.Wait((int)longTimeout, e.CancellationToken);
                    // Reset to null so that a "continue" taken below, which skips the assignment
                    // at the bottom of the loop, still waits the normal timeout on the next pass.
                    longTimeout = null;

                    // Each "continue" below skips the assignment at the bottom of the loop, so the
                    // next pass waits the short timeout because longTimeout is null.
                    if (!VspGlobal.AllowErLoRa)
                        continue;

                    VspLicense license;
                    using (LockTicket<LicenseBag> ticket = Program.ServiceCore.LicenseBag.Read(e.CancellationToken))
                        license = ticket.Object.License;
                    if (license == null)
                        continue;

                    using (VspDatabase database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaOnly, true), DataLayerTypeEnum.Normal, CachedTableCollection.Default))
                    using (VspDataSession<UnitOfWork, UnitOfWork> sessionBag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                    {
                        // Only the node named as the common tasks node processes messages, so two
                        // service nodes never handle the same messages.
                        if (Program.ServiceCore.SystemCommonProperties.CommonTasksSystemNode != Program.ServiceCore.SystemNode.Id)
                            continue;

                        var loraClassInfo = VspDataHelper.CreateSpDataLoRaClass(sessionBag.SessionSpData.Dictionary);
                        // If the LoRa message table does not exist yet, there is nothing to read.
                        if (sessionBag.DataLayerSpData.ConnectionProvider.UpdateSchema(true, loraClassInfo.Table) == DevExpress.Xpo.DB.UpdateSchemaResult.FirstTableNotExists)
                            continue;

                        // Selects EquipId with EquipId also passed as the grouping field, which
                        // yields one row per device that has messages with IsDone false.
                        var fields = new CriteriaOperatorCollection() { DbTable_LoRa_MessageBase.Fields.EquipId };
                        var filter = CriteriaOperator.And(new BinaryOperator(DbTable_LoRa_MessageBase.Fields.IsDone, new ConstantValue(false), BinaryOperatorType.Equal));
                        var fields2 = new CriteriaOperatorCollection() { DbTable_LoRa_MessageBase.Fields.EquipId };
                        var equipIds = sessionBag.SessionSpData.SelectData(loraClassInfo, fields, filter, fields2, null, false, 0, 0, null).Cast<object[]>().Select(r => (int)r[0]).ToArray();

                        // GetObjectsByKeys receives an empty array when no messages are pending,
                        // and the check below then ends the pass.
                        var equips = sessionBag.SessionSpDef.GetObjectsByKeys<DbEquip>(equipIds, true, true).ToArray();
                        if (equips.Length == 0)
                            continue;

                        foreach (var equip in equips)
                        {
                            // Equipment types with no LoRa driver are skipped, and their messages
                            // stay unprocessed.
                            LoRaBaseDriver driver = LoRaBaseDriver.GetLoRaDriver((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                            if (driver == null)
                                continue;
#if LORA_PROCESSING
                            driver.ProcessLoRaResponse(equip, sessionBag, license, database, e);
#endif
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A cancellation is rethrown so the loop ends and Worker_Complete reports a
                    // planned stop; lock timeouts are logged as errors and any other exception
                    // only as debug before the loop goes on.
                    if (VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    else if (ex is LockTimeOutException)
                        Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                    else
                        Program.Log.Write(VspLogMessageType.Debug, ex.Message, ex, true);
                }
                // After a pass that ran to the end, or ended in a caught exception, the next wait
                // uses the normal timeout, which has the same value as the short one.
                longTimeout = timeout;
            }
        }

        private static ErrorEnum GetSpError(HttpStatusCode status)
        {
            // 2xx maps to no error, 4xx splits into specific codes, 5xx to a server error and
            // anything else to unknown; for example 404 gives NotFound and 503 gives
            // LoRaSendRequestInternalServerError.
            if ((int)HttpStatusCode.OK <= (int)status && (int)status < (int)HttpStatusCode.MultipleChoices)
                return ErrorEnum.Ok;

            if ((int)HttpStatusCode.BadRequest <= (int)status && (int)status < (int)HttpStatusCode.InternalServerError)
            {
                if (status == HttpStatusCode.MethodNotAllowed)
                    return ErrorEnum.InvalidRequestType;
                else if (status == HttpStatusCode.NotFound)
                    return ErrorEnum.NotFound;
                else if (status == HttpStatusCode.Unauthorized)
                    return ErrorEnum.InvalidSoftwareKey;
                else
                    return ErrorEnum.LoRaSendRequestError;
            }
            else if ((int)HttpStatusCode.InternalServerError <= (int)status && (int)status < 600)
                return ErrorEnum.LoRaSendRequestInternalServerError;
            else
                return ErrorEnum.LoRaHttpRequestUnknown;
        }

        private static LoRaArchiveTypeEnum GetLoraArchiveType(ArchiveTypeEnum archiveType)
        {
            switch (archiveType)
            {
                case ArchiveTypeEnum.Hour:
                    return LoRaArchiveTypeEnum.Hour;
                case ArchiveTypeEnum.Day:
                    return LoRaArchiveTypeEnum.Day;
                case ArchiveTypeEnum.Month:
                    return LoRaArchiveTypeEnum.Month;
                default:
                    return LoRaArchiveTypeEnum.Unknown;
            }
        }
        #endregion Private Methods
    }
}
