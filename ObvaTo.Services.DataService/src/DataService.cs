/*
 * Turns each gRPC request addressed to the data service into a DsClientContent and queues it on
 * the shared main task, then sets MainEvent so the main thread picks it up. Callers without
 * callback block on the content's CompleteEvent until TimeoutServerBuzy runs out, while callback
 * callers get the assigned request id at once. When the session is disposed, every content it
 * still owns is completed with an internal error, which releases any request waiting on it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    internal class DataService : VspServerListenService, IVspService
    {
        public DataService() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ServerCore?.Logger.LogDebug("Connection " + SessionId + " closing. Clear Contents.");
                // The table's write ticket is held for the whole sweep, and each matching content
                // also takes its own write lock before Complete.
                using (var ticket = Program.ServiceCore.MainTask.ClientContents.Write())
                {
                    foreach (var content in ticket.Object.Values.Where(c => c.Service == this))
                    {
                        using (var ticket2 = LockTicket.Create(content.Locker, LockTypeEnum.Write))
                            content.Complete(ErrorEnum.ContentServerInternalError);
                    }
                }
                ServerCore?.Logger.LogDebug("Connection " + SessionId + " closing. Clear Completed.");
            }
        }

        [SuppressMessage("ReSharper", "InconsistentNaming")]
        public override VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
        {
            // Node id 0 matches any node, so with this node's id 5, recipient 0 or 5 passes and 7
            // is rejected; the recipient type may be Unknown or DataService.
            if (!(message.RecipientType is VspMessageEndPointTypeEnum.Unknown or VspMessageEndPointTypeEnum.DataService) ||
                message.RecipientSystemNodeId != 0 && message.RecipientSystemNodeId != VspGlobal.ServerConfiguration.SystemNode.Id)
            {
                return message.MakeErrorResponse("В запросе указан неверный получатель", VspMessageEndPointTypeEnum.DataService, Program.ServiceCore.SystemNode.Id);
            }

            try
            {
                // Rejects empty ident bytes, or bytes that decode to an empty UTF-8 string, before
                // GetData runs.
                if (message.DataIdent.IsEmpty || message.DataIdent.ToStringUtf8().IsNullOrEmpty())
                    return message.MakeErrorResponse("No content ident id.", VspMessageEndPointTypeEnum.DataService, Program.ServiceCore.SystemNode.Id);

                var requestIdent = message.GetData();

                if (!(requestIdent is VspContentRequest))
                    return message.MakeErrorResponse("Unknown ident id.", VspMessageEndPointTypeEnum.DataService, Program.ServiceCore.SystemNode.Id);

                if (Program.Log.IsEnabled(LogLevel.Debug))
                    Program.Log.Write(VspLogMessageType.Debug, "SERVICE : Новая клиентская задача \"" + requestIdent.Ident.Id + "\"", requestIdent.ToString());

                UpdateActiveTime();

                // The content is built and takes an id even for a ping that never reaches the main
                // task.
                var c = new DsClientContent(this, Program.ServiceCore.MainTask.GetNextContentRequsetId(cancellationToken), (VspContentRequest)requestIdent)
                {
                    Sender = new VspMessageEndPoint(message.SenderType, message.SenderSystemNodeId),
                    AllowCallback = message.AllowCallback
                };

                VspContentResponse ret;

                // Only a ping without callback is answered here; a ping with callback goes through
                // the main task like any request.
                if (requestIdent.Ident.Id == "Request:Common\\Ping" && !message.AllowCallback)
                {
                    ret = new VspContentPingResponse { Error = ErrorEnum.Ok };
                }
                else
                {
                    var retV = Program.ServiceCore.MainTask.AcceptClientContent(c, cancellationToken);

                    if (retV == ErrorEnum.Ok)
                    {
                        Program.ServiceCore.MainEvent.Set();

                        // If cancellation fires during Wait, the OperationCanceledException is
                        // caught below and turns into the generic error response.
                        if (!message.AllowCallback)
                        {
                            // ожидаем завершения задачи из главного потока 
                            if (c.CompleteEvent.Wait(Program.ServiceCore.MainTask.Settings.TimeoutServerBuzy, cancellationToken))
                                ret = c.ContentResponse;
                            else
                                ret = new VspContentResponse { Error = ErrorEnum.ContentServerBusy };
                        }
                        else
                        {
                            // Callback mode does not wait and returns Ok with the assigned content
                            // id.
                            ret = new VspContentResponse { Error = ErrorEnum.Ok, RequestId = c.Id };
                        }
                    }
                    else
                    {
                        ret = new VspContentResponse { Error = retV };
                    }
                }

                // The request's sender becomes the recipient of the reply.
                var response = new VspGrpcResponse
                {
                    SenderType = VspMessageEndPointTypeEnum.DataService,
                    SenderSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id,

                    RecipientType = message.SenderType,
                    RecipientSystemNodeId = message.SenderSystemNodeId,
                };
                response.SetData(ret);
                return response;
            }
            catch
            {
                // Any exception becomes an error response instead of reaching the gRPC layer.
                return message.MakeErrorResponse("При выполнении запроса произошла непредвиденная ошибка", VspMessageEndPointTypeEnum.DataService, Program.ServiceCore.SystemNode.Id);
            }
        }
    }
}
