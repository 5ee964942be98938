/*
 * Builds and handles one set command for a single device, which sends a `"1"` or `"0"` value for
 * one parameter under the `setOscDownloadSettings` command. The stage starts at `Init`, and
 * `ProcessRequest` builds a request only while the stage is `Request`. `ProcessResponse` expects
 * that same stage and a known request id. It keeps the task open on `NoResponse` and otherwise
 * completes it with `Ok` or the first failed per-request result. Every stage change also refreshes
 * the task's last-transaction mark through the `Stage` setter.
 */
using System.Linq;
using System.Threading;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Задача DsEquipTask: Специализированное Управление вызывным осциллографом
    /// </summary>
    internal class DsEquipTaskSpecGallezaControl : DsEquipTask
    {
        // стадия задачи
        private DsEquipTaskSpecGallezaControlStageEnum stage;
        // откр/закрыть
        internal bool Open { get; set; }
        // конструктор
        internal DsEquipTaskSpecGallezaControl(DsEquip equip, PreTaskSpecGallezaControl task) : base(equip, task)
        {
            // A new task waits in `Init`, so no request is produced until the stage is moved to
            // `Request`.
            Stage = DsEquipTaskSpecGallezaControlStageEnum.Init;
            // The flag copied from the pre-task decides the sent value: `true` gives `"1"`,
            // `false` gives `"0"`.
            Open = task.Open;
        }
        // стадия
        internal DsEquipTaskSpecGallezaControlStageEnum Stage
        {
            get => stage;
            set
            {
                // Assign first so the transaction mark is taken after the new stage is in place.
                stage = value;
                UpdateLastTransaction();
            }
        }

        // запрос
        internal override VspContentRequest ProcessRequest(in System.Threading.CancellationToken ct)
        {
            // Any stage other than `Request` yields `null`, meaning there is nothing to send now.
            if (this.Stage != DsEquipTaskSpecGallezaControlStageEnum.Request) return null;
            var session = this.Equip.Session;
            var equip = this.Equip;
            // формирование запроса
            var request = new TsRequestContent()
            {
                ParamEvents = ResponseEventTypeEnum.afterFinish
            };
            // The request carries the session's group connection and, when set, its SIP account,
            // alongside the target device.
            request.GroupConnections.Add(this.Equip.Session.GroupConnection);
            if (this.Equip.Session.SipAccount != null) request.SipAccounts.Add(this.Equip.Session.SipAccount);
            request.Equips.Add(equip.EquipDef);
            try
            {
                if (this.Stage == DsEquipTaskSpecGallezaControlStageEnum.Request)
                {
                    // A separate short-lived database session is opened only to read the parameter
                    // definition, and it is disposed before the request is returned.
                    using (var db = new ObvaTo.Data.VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Concurrent, CachedTableCollection.Default))
                    using (var dataSession = db.CreateSession(false))
                    {
                        // The parameter is looked up by a fixed key, and its id is reused as the
                        // `ParamId` of the request definition.
                        var dbExecParam = dataSession.GetObjectByKey<DbEquipTypeParam>(83002);
                        // Without that parameter row no request can be formed, so the task sends
                        // nothing.
                        if (dbExecParam == null) return null;
                        request.Params.Add(ParamDef.FromDb(dbExecParam));
                        // A single request whose value is `"1"` when `Open` is set and `"0"`
                        // otherwise, for example `Open` = `true` sends `"1"`.
                        var requestDef = new RequestDef()
                        {
                            EquipId = equip.EquipDef.Id,
                            ParamId = dbExecParam.Id,
                            RequestType = RequestTypeEnum.single,
                            Value = this.Open ? "1" : "0"
                        };
                        request.CommandType = TransportServiceCommandEnum.setOscDownloadSettings;
                        request.Requests.Add(requestDef);
                    }
                    return request;
                }
                else return null;
            }
            catch
            {
                // Any failure while building is only logged at debug level and turns into "no
                // request" instead of an exception.
                string s = string.Format("Ошибка при формировании запроса для прибора Id={0}", equip.EquipDef.Id);
                Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", s);
                return null;
            }
        }

        // обработка ответа
        internal override void ProcessResponse(in VspContentResponse dataResponse, in CancellationToken cancellationToken)
        {
            // ответа не дождались
            if (!RequestId.HasValue || this.Stage != DsEquipTaskSpecGallezaControlStageEnum.Request)
            {
                // A response with no recorded request id, or one that arrives outside the
                // `Request` stage, ends the task as a wrong request id.
                this.Complete(ErrorEnum.wrongRequestId);
                return;
            }
            // Only transport response content has per-request results, so any other type ends the
            // task as a wrong server response.
            TsResponseContentBase dataResponse1 = dataResponse as TsResponseContentBase;
            if (dataResponse1 == null)
            {
                this.Complete(ErrorEnum.wrongServerResponse);
                return;
            }
            // The content-level error is the default, but the first per-request result that is not
            // `Ok` overrides it. For example, content `Ok` with one request `NoResponse` is
            // treated as `NoResponse`.
            ErrorEnum errorCode = dataResponse.Error;
            var equip = this.Equip; var session = this.Equip.Session;
            var requestDef = dataResponse1.Responses.FirstOrDefault(c => c.Result != ErrorEnum.Ok);
            if (requestDef != null) errorCode = requestDef.Result;
            // The session write lock is held while the task's state changes, so the outcome is
            // applied under the session lock.
            using (LockTicket timeoutExceptionLock = LockTicket.Create(in session.Locker, LockTypeEnum.Write, in cancellationToken))
            {
                switch (errorCode)
                {
                    // обмениваемся дальше
                    case ErrorEnum.NoResponse:
                        // `NoResponse` leaves the task unfinished and only refreshes its
                        // last-transaction mark, so the exchange can continue.
                        this.UpdateLastTransaction();
                        return;

                    // успех
                    case ErrorEnum.Ok:
                        this.Complete(ErrorEnum.Ok);
                        return;


                    default:
                        // новый информативный код
                        if (errorCode == ErrorEnum.Err153)
                        {
                            var pdRequest = dataResponse1.Responses.FirstOrDefault(c => c.Result != ErrorEnum.Ok);
                            if (pdRequest != null) errorCode = pdRequest.Result;
                        }
                        // Every remaining code, including the refined `Err153` case, finishes the
                        // task with that code.
                        this.Complete(errorCode);
                        break;
                }
            }
        }
    }
}
