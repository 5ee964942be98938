/*
 * An OPC service connection that ties its task invoker's completion to its own teardown and
 * answers requests with error responses only. The constructor creates the invoker and subscribes
 * to its completion event. A completed task that carries an error makes the connection call
 * Dispose, which unsubscribes and releases the invoker. Request never returns a success response.
 */
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Hosting.WindowsServices;
using Microsoft.Extensions.Logging;
using Opc.Ua;
using Opc.Ua.Configuration;
using Opc.Ua.Server;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Data;
using Microsoft.AspNetCore.Hosting;
using System.Security.Cryptography.X509Certificates;

#nullable enable

namespace ObvaTo.Services.OpcService
{
  internal class OpcService : VspServerListenService, IVspService
  {
    internal VspTaskInvoker RequestInvoker { get; private set; }

    public OpcService()
    {
      RequestInvoker = new VspTaskInvoker();
      RequestInvoker.CompleteTask += new EventHandler<VspTaskInvokerCompleteTaskEventArgs>(requestInvoker_CompleteTask);
    }

    private void requestInvoker_CompleteTask(object sender, VspTaskInvokerCompleteTaskEventArgs e)
    {
      // A failed task ends the whole connection, not just that task.
      if (e.Task.Error != null)
        Dispose();
    }

    /// <summary>
    /// Освобождение ресурсов
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // ServerCore may be null at disposal, so the log line is guarded.
        if(ServerCore != null)
          ServerCore.Logger.LogDebug("Connection " + SessionId + " closing. Clear RequestInvoker.");

        if(RequestInvoker != null)
        {
          // Unsubscribing before disposing stops this handler from running again. Setting the
          // property to null makes a repeated Dispose skip this block.
          RequestInvoker.CompleteTask -= requestInvoker_CompleteTask;
          RequestInvoker.Dispose();
          RequestInvoker = null;
        }
      }
    }


    /// <summary>
    /// Обработка запроса
    /// </summary>
    public override VspGrpcResponse Request(VspGrpcRequest message, CancellationToken cancellationToken)
    {
      // A request is accepted only if the recipient type is Unknown or OpcService and the node id
      // is 0 or this server's node; anything else is rejected.
      if ((message.RecipientType != VspMessageEndPointTypeEnum.Unknown
        && message.RecipientType != VspMessageEndPointTypeEnum.OpcService) ||
        message.RecipientSystemNodeId != 0 && message.RecipientSystemNodeId != VspGlobal.ServerConfiguration.SystemNode.Id)
      {
        return message.MakeErrorResponse("В запросе указан неверный получатель", VspMessageEndPointTypeEnum.OpcService, Program.ServiceCore.SystemNode.Id);
      }
      
      // Requests that pass the recipient check still get an error, since no ident id is handled
      // here.
      return message.MakeErrorResponse("Unknown ident id.", VspMessageEndPointTypeEnum.OpcService, Program.ServiceCore.SystemNode.Id);
    }
  }
}
