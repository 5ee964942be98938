/*
 * Handles requests arriving on one client connection of the transport service. Request checks the
 * recipient and answers service-level content directly (cancel, ping, machine id, license fetch,
 * activation, removal); other content becomes a TsClientContent task with a fresh id. With
 * callback, the task is queued on RequestInvoker and AcceptClientContent answers only on refusal;
 * without callback, the request thread hands it over and waits on CompleteEvent. Shared task state
 * in ServiceCore.TransportTask.Bag is touched only under its lock. Disposal stops this
 * connection's tasks and removes its keep-alives.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Обработчик TransportService.
    /// </summary>
    internal class TransportService : VspServerListenService, IVspService
    {
        public static string FictionCallback = string.Empty;

        /// <summary>
        /// Обработчик выполняемых клиентских задач. 
        /// </summary>
        internal VspTaskInvoker RequestInvoker { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public TransportService()
        {
            // Each connection has its own task invoker; callback requests from this connection run
            // on it.
            RequestInvoker = new VspTaskInvoker();
            RequestInvoker.CompleteTask += requestInvoker_CompleteTask;
        }
        void requestInvoker_CompleteTask(object sender, VspTaskInvokerCompleteTaskEventArgs e)
        {
            // розрываем клиентское соединение если внутрь него произошла критическая ошибка связи
            if (e.Task.Error != null)
            {
                // Any task that completes with an error tears down the whole connection, which
                // stops every client task it owns.
                Dispose();
            }
        }

        /// <summary>
        /// Выполняется при закрытии клиентского соединения.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs only on explicit disposal, not on the finalizer path.
            if (disposing)
            {
                Program.Log.Write(VspLogMessageType.Debug, $"Connection {SessionId}: Clear contents...");
                // сбрасываем статус и заменяем обработчик всех клиентских задач
                using (var tb = Program.ServiceCore.TransportTask.Bag.Write())
                {
                    // While holding the shared bag's write lock, each session's keep-alive entry
                    // for this connection is removed under that session's own write lock, so here
                    // the bag lock is always taken before a session lock.
                    foreach (var session in tb.Object.CommSessions)
                    {
                        using (LockTicket ticket = LockTicket.Create(session.Locker, LockTypeEnum.Write))
                        {
                            session.DeleteKeepAlive(this);
                        }
                    }                
                    // ClientTasks holds tasks of all connections; only those whose Service is this
                    // connection are marked Stopped.
                    foreach (var item in tb.Object.ClientTasks.Where(c => c.Service == this))
                    {
                        item.State = TaskStateEnum.Stopped;
                    }
                }

                Program.Log.Write(VspLogMessageType.Debug, $"Connection {SessionId}: Closing requestInvoker...");

                // освобождаем обработчик клиентских задач
                if (RequestInvoker != null)
                {
                    // The completion handler is detached before the invoker is disposed, and the
                    // property is set to null so a second disposal skips this block.
                    RequestInvoker.CompleteTask -= requestInvoker_CompleteTask;
                    RequestInvoker.Dispose();
                    RequestInvoker = null;
                }
            }
        }

        /// <summary>
        /// Обработчик запроса.
        /// </summary>
        /// <param name="message">Запрос.</param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)       
        {
            // The request is refused unless the recipient type is Unknown or TransportService and
            // the recipient node id is 0 or this node's id. For example, node id 5 sent to a
            // server with node id 3 fails, while 0 is accepted by any node.
            if ((message.RecipientType != VspMessageEndPointTypeEnum.Unknown && message.RecipientType != VspMessageEndPointTypeEnum.TransportService)
                || (message.RecipientSystemNodeId != 0 && message.RecipientSystemNodeId != VspGlobal.ServerConfiguration.SystemNode.Id))
            {
                return VspGrpcServiceV1Extensions.MakeErrorResponse(message, "В запросе указан неверный получатель", VspMessageEndPointTypeEnum.TransportService, Program.ServiceCore.SystemNode.Id);
            }

            try
            {
                // An empty DataIdent, or one that decodes to an empty UTF-8 string, leaves the
                // payload untyped, so GetData is not attempted.
                if (message.DataIdent.IsEmpty || StringHelper.IsNullOrEmpty(message.DataIdent.ToStringUtf8()))
                {
                    return VspGrpcServiceV1Extensions.MakeErrorResponse(message, "No content ident id.", VspMessageEndPointTypeEnum.TransportService, Program.ServiceCore.SystemNode.Id);
                }
                var newRequest = message.GetData();

                // Проверка содержимого на тип запроса
                if (!VspCommonHelper.IsAssignableTo(newRequest, typeof(VspContentRequest)))
                {
                    // Content that is not a VspContentRequest is refused before the activity time
                    // is updated or any task state changes.
                    return VspGrpcServiceV1Extensions.MakeErrorResponse(message, "Unknown ident id.", VspMessageEndPointTypeEnum.TransportService, Program.ServiceCore.SystemNode.Id);
                }

                if (Program.Log.IsEnabled(LogLevel.Debug))
                {
                    Program.Log.Write(VspLogMessageType.Debug, $"SERVICE : Новая клиентская задача \"{newRequest.Ident.Id}\"", newRequest.ToString());
                }

                // обновляем время активности
                UpdateActiveTime();

                // The branches below answer service-level content directly, and only when no
                // callback was requested. Such content sent with a callback, or any other content,
                // leaves response null and goes on to client task creation.
                VspContentResponse response = null;
                // запрос на закрытие запроса
                if (newRequest.Ident.Id == VspContentCancelRequest.ContentIdent.Id && !message.AllowCallback)
                {
                    // The cancel result is ignored: the reply is Ok even when no task has that id.
                    CancelRequest(((VspContentCancelRequest)newRequest).RequestId);

                    // сообщаем об успешной обработке
                    response = new VspContentResponse();
                    response.Error = ErrorEnum.Ok;
                }
                else if (newRequest.Ident.Id == VspContentPingRequest.ContentIdent.Id && !message.AllowCallback)
                {
                    response = new VspContentPingResponse();
                    response.Error = ErrorEnum.Ok;
                }

                // запрос уникального id компьютера модуля
                else if (newRequest.Ident.Id == TsMachineIdRequestContent.ContentIdent.Id && !message.AllowCallback)
                {
                    // Reads the machine id under the bag's read lock; if none is set, an Ok
                    // response without XMachineId is returned.
                    using (var tb = Program.ServiceCore.MachineIdBag.Read())
                    {
                        var content = new TsMachineIdResponseContent();
                        if (tb.Object != null)
                        {
                            content.XMachineId = ((VspContent)tb.Object).ToXml();
                        }
                        content.Error = ErrorEnum.Ok;
                        response = content;
                    }
                }

                // запрос лицензии
                else if (newRequest.Ident.Id == TsLicenseRequestContent.ContentIdent.Id && !message.AllowCallback)
                {
                    using (var tb = Program.ServiceCore.LicenseBag.Read())
                    {
                        var request = (TsLicenseRequestContent)newRequest;

                        if (!StringHelper.IsNullOrWhiteSpace(request.Token))
                        {
                            // The client's token is transformed with CryptStringToStringUTF8
                            // before it is compared with the stored tokens, so a match needs the
                            // stored value in that transformed form.
                            string token = CryptHelper.CryptStringToStringUTF8(request.Token, true, true);
                            if (tb.Object.Tokens.Contains(token))
                            {
                                var content = new TsLicenseResponseContent();
                                if (tb.Object.License != null)
                                {
                                    content.XLicense = ((VspContent)tb.Object.License).ToXml();
                                }
                                content.Error = ErrorEnum.Ok;
                                response = content;
                            }
                        }

                        // A blank token or a token that is not listed both end here with a bare
                        // Failure, without saying which check failed.
                        if (response == null)
                        {
                            response = new VspContentResponse(ErrorEnum.Failure);
                        }
                    }
                }

                // запрос на активацию лицензии
                else if (newRequest is TsLicenseActivateRequestContent request1 && !message.AllowCallback)
                {
                    VspMachineId machineId;
                    // The machine id is copied out and the read lock released before
                    // ActivateLicense runs, so activation does not run inside the MachineIdBag
                    // lock.
                    using (var tb = Program.ServiceCore.MachineIdBag.Read())
                    {
                        machineId = tb.Object;
                    }
                    if (machineId == null)
                    {
                        response = new TsLicenseActivateResponseContent();
                        response.Error = ErrorEnum.ErrorActivate;
                    }
                    else
                    {
                        response = new TsLicenseActivateResponseContent();
                        response.Error = Program.ServiceCore.ActivateLicense(request1.License, machineId);
                    }
                }

                // запрос на удаления лицензии
                else if (newRequest is TsLicenseRemoveRequestContent && !message.AllowCallback)
                {
                    // Removal reuses the activation response type; only its Error carries the
                    // outcome.
                    response = new TsLicenseActivateResponseContent();
                    response.Error = Program.ServiceCore.RemoveLicense();
                }

                if (response == null)
                {
                    int rt;
                    int clientTasksCount;
                    TsClientContent clientContent;
                    using (var tbw = Program.ServiceCore.TransportTask.Bag.Write())
                    {
                        // The next task id and the current task count are read together under one
                        // write lock, so concurrent requests get distinct ids. The count is only a
                        // snapshot once the lock is released.
                        rt = Program.ServiceCore.TransportTask.GetNextIdClientTask(tbw.Object);
                        clientTasksCount = tbw.Object.ClientTasks.Count;
                    }

                    // The as cast gives null for request content that is not a
                    // TsRequestContentBase, and the task then carries no request.
                    clientContent = new TsClientContent(this, rt, newRequest as TsRequestContentBase);
                    clientContent.Sender = new VspMessageEndPoint(message.SenderType, message.SenderSystemNodeId);
                    clientContent.AllowCallback = message.AllowCallback;


                    if (message.AllowCallback)
                    {
                        // The test uses >, so with MaxClientTasks at 100 a new task is still
                        // accepted while 100 tasks exist and refused from 101 onward.
                        if (clientTasksCount > TransportServiceProperties.MaxClientTasks)
                        {
                            response = new VspContentResponse();
                            response.Error = ErrorEnum.TooManyClientTasks;
                        }
                        else
                        {
                            // добавляем на выполнение в потоковый обработчик
                            var task = new VspTask(new Action<TsClientContent, CancellationToken>(AcceptClientContent), clientContent, cancellationToken);
                            // If Add returns false, the client is told ServerBuzy. On success only
                            // the new task id is returned now, and results reach the client later
                            // through callbacks.
                            if (RequestInvoker.Add(task))
                            {
                                // сообщаем об успешной обработке
                                response = new VspContentResponse();
                                response.Error = ErrorEnum.Ok;
                                response.RequestId = clientContent.Id;
                            }
                            else
                            {
                                response = new VspContentResponse();
                                response.Error = ErrorEnum.ServerBuzy;
                            }
                        }
                    }
                    else
                    {
                        // Without callback, the request thread hands the task to TransportTask
                        // itself, wakes the transport loop through TransportEvent, and blocks
                        // until CompleteEvent is set or TimeoutServerBuzy elapses. Cancelling the
                        // token makes the wait throw, which ends in the generic error response
                        // below.
                        ErrorEnum err = Program.ServiceCore.TransportTask.AcceptClientContent(clientContent, cancellationToken);
                        if (err == ErrorEnum.Ok)
                        {
                            ServiceCore.TransportEvent.Set();

                            // ожидаем завершения задачи
                            if (clientContent.CompleteEvent.Wait(TransportServiceProperties.TimeoutServerBuzy, cancellationToken))
                            {
                                // ContentResponse is whatever the transport side stored before
                                // signalling; if it is null, the generic error below is returned.
                                response = clientContent.ContentResponse;
                            }
                            else
                            {
                                // сообщаем об ошибке
                                response = new VspContentResponse();
                                response.Error = ErrorEnum.ExceededServerWaitTime;
                            }

                            // переводим в конченное состояние, так как ответ уже получен
                            if (newRequest is TsRequestContent && ((TsRequestContent)newRequest).CommandType != TransportServiceCommandEnum.SessionExchange)
                            {
                                // A TsRequestContent task other than SessionExchange is stopped
                                // here because its single answer has been taken; SessionExchange
                                // tasks and other request types keep their state.
                                clientContent.State = TaskStateEnum.Stopped;
                            }
                        }
                        else
                        {
                            // When the handover is refused, the error returned by
                            // AcceptClientContent is passed to the client unchanged.
                            response = new VspContentResponse();
                            response.Error = err;
                        }
                    }
                }

                if (response == null)
                {
                    return VspGrpcServiceV1Extensions.MakeErrorResponse(message, "При выполнении запроса произошла непредвиденная ошибка", VspMessageEndPointTypeEnum.TransportService, Program.ServiceCore.SystemNode.Id);
                }

                // The reply swaps roles: the request's sender becomes the recipient, and this node
                // becomes the sender.
                var responseMessage = new VspGrpcResponse { SenderType = VspMessageEndPointTypeEnum.TransportService, SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id, RecipientType = message.SenderType, RecipientSystemNodeId = message.SenderSystemNodeId };
                responseMessage.SetData(response);
                return responseMessage;
            }
            catch
            {
                // Any exception, including a cancelled wait, becomes the same generic error
                // response, so the caller never receives the exception itself.
                return VspGrpcServiceV1Extensions.MakeErrorResponse(message, "При выполнении запроса произошла непредвиденная ошибка", VspMessageEndPointTypeEnum.TransportService, Program.ServiceCore.SystemNode.Id);
            }
        }

        /// <summary>
        /// Ожидает статус новой клиентской задачи.
        /// </summary>
        /// <param name="clientContent">Обертка задачи.</param>
        /// <param name="cancellationToken"></param>
        void AcceptClientContent(TsClientContent clientContent, CancellationToken cancellationToken)
        {
            // Runs on the invoker for callback requests. After a successful handover nothing is
            // sent from here, because the transport loop is woken and answers later. After a
            // refusal, an immediate error response addressed to the original sender goes out
            // through ResponseToInvoker.
            try
            {
                // кладем запрос в очередь
                var err = Program.ServiceCore.TransportTask.AcceptClientContent(clientContent, cancellationToken);
                if (err == ErrorEnum.Ok)
                {
                    ServiceCore.TransportEvent.Set();
                }
                else
                {
                    // в случае ошибки выставляем ошибку - при возвращении сразу будет реализован ответ
                    if ((int)err > 0)
                    {
                        // Error codes above zero are passed on as they are; an err whose numeric
                        // value is zero or below is reported as NoResponse.
                        clientContent.Error = err;
                    }
                    else
                    {
                        clientContent.Error = ErrorEnum.NoResponse;
                    }

                    var response = new VspContentResponse();
                    response.Error = clientContent.Error;
                    response.RequestId = clientContent.Id;

                    var message = new VspGrpcResponse();
                    message.SenderType = VspMessageEndPointTypeEnum.TransportService;
                    message.SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id;
                    message.RecipientType = clientContent.Sender.Type;
                    message.RecipientSystemNodeId = clientContent.Sender.SystemNodeId;
                    message.SetData(response);

                    // A failed send is only logged at debug level and is not retried.
                    if (ResponseToInvoker(message, cancellationToken, null))
                    {
                        if (Program.Log.IsEnabled(LogLevel.Debug))
                        {
                            Program.Log.Write(VspLogMessageType.Debug, $"Отослан ответ \"{response.Ident.Id}\". Задача {clientContent.Id}", response.ToString());
                        }
                    }
                    else
                    {
                        if (Program.Log.IsEnabled(LogLevel.Debug))
                        {
                            Program.Log.Write(VspLogMessageType.Debug, $"Ошибка отсылки ответа. Задача {clientContent.Id}");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Error is set before the cancellation check, so a cancelled task is marked
                // NoResponse as well.
                clientContent.Error = ErrorEnum.NoResponse;

                // прерывание работы потока - не записываем в лог
                if (VspCommonHelper.IsCancelException(e))
                {
                    // Cancellation exceptions are rethrown to the invoker instead of being written
                    // to the log.
                    throw;
                }
                Program.Log.Write(VspLogMessageType.Error, "Ошибка принятия задачи.", e, true);
            }
        }

        /// <summary>
        /// Отменяет выполняемый клиентский запрос.
        /// </summary>
        /// <param name="requestId">Идентификатор запроса.</param>
        /// <returns></returns>
        bool CancelRequest(int requestId)
        {
            // Searches the tasks of all connections in the shared bag, not only this one's, stops
            // the first task with the id, and returns false when no task matches.
            using (var tb = Program.ServiceCore.TransportTask.Bag.Write())
            {
                // ищем и закрываем запрос 
                var clientContent = tb.Object.ClientTasks.FirstOrDefault(c => c.Id == requestId);
                if (clientContent != null)
                {
                    clientContent.State = TaskStateEnum.Stopped;
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
