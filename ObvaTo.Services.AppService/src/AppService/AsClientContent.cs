/*
 * Carries one client request to the main task and back: AppService creates it with itself, a
 * request id and the request, then reads ContentResponse once ProcessRequest returns.
 */
using System.Collections.Generic;
using System.Threading;

using ObvaTo.Data;

namespace ObvaTo.Services.AppService
{
    internal class AsClientContent
    {
        internal AppService Service { get; private set; }
        internal int Id { get; private set; }
        internal ErrorEnum Error { get; private set; }
        internal TaskStateEnum State { get; set; }
        internal bool AllowCallback { get; set; }
        internal List<IServiceTask> ServiceTasks { get; private set; }
        internal ManualResetEventSlim CompleteEvent { get; private set; }
        internal VspContentRequest ContentRequest { get; private set; }
        internal VspContentResponse ContentResponse { get; set; }

        internal AsClientContent(AppService service, int id, VspContentRequest contentRequest)
        {
            this.Service = service;
            this.Id = id;
            // A new request starts in state None with error Empty, an empty service task list and
            // an unset CompleteEvent.
            this.State = TaskStateEnum.None;
            this.Error = ErrorEnum.Empty;
            this.CompleteEvent = new ManualResetEventSlim(false);
            this.ContentRequest = contentRequest;
            this.ServiceTasks = new List<IServiceTask>();
        }
    }
}
