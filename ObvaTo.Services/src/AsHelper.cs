/*
 * Sends requests to the application service of a system node, one pool-thread task per request.
 * Start captures the current cancellation token and increments a running counter for each task.
 * Run sends the request that matches the task type through the client, stores the answer in the
 * task's Objects, raises Request on success and always ends with Stopped. Stop installs a fresh
 * token source and cancels the old one. Tasks already in flight then end with the result and
 * message passed to Stop, while later Starts are unaffected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    /// <summary>
    /// Тип задания службе приложений узла: пользователи на связи, сертификаты, подпись отчета.
    /// </summary>
    public enum AsHelperTaskTypeEnum
    {
        /// <summary>
        /// Certificates and GetCertificates send the same request, as do SignReport and
        /// SignPassiveReport, and each pair stores its answer under the same Objects key.
        /// </summary>
        CspUsers, Certificates, GetCertificates, CreateCertificate, AddTrustedCert, SignReport, SignPassiveReport,
    }

    /// <summary>
    /// Задание службе приложений узла SystemNodeId; результат кладется в Objects
    /// ("Users", "CryptCertificates", "CreateCertificate", "Certificate", "SignReport").
    /// </summary>
    public class AsHelperTask
    {
        public int SystemNodeId { get; set; }
        public AsHelperTaskTypeEnum Type { get; set; }
        public Dictionary<string, object> Objects { get; set; } = new Dictionary<string, object>();
        /// <summary>
        /// SubjectName, Password, Thumbprint, RootCertificate and Report are copied into the
        /// request only by the types that take them; for example, Thumbprint goes only with
        /// AddTrustedCert and the two sign types.
        /// </summary>
        public string SubjectName { get; set; }
        public string Thumbprint { get; set; }
        public string Password { get; set; }
        public bool RootCertificate { get; set; }
        public byte[] Report { get; set; }
        /// <summary>
        /// Stays Unknown until Run ends; it then becomes Ok, the result given to Stop, or the error
        /// mapped from the failure.
        /// </summary>
        public ErrorEnum Result { get; set; } = ErrorEnum.Unknown;
    }

    public class AsHelperStartedEventArgs : EventArgs
    {
        public AsHelperTask Task { get; private set; }

        public AsHelperStartedEventArgs(AsHelperTask task)
        {
            Task = task;
        }
    }

    public class AsHelperStoppedEventArgs : EventArgs
    {
        public AsHelperTask Task { get; private set; }
        /// <summary>
        /// True only when the request returned without throwing; Message is null in that case.
        /// </summary>
        public bool GoodRequest { get; private set; }
        public string Message { get; private set; }

        public AsHelperStoppedEventArgs(AsHelperTask task, bool goodRequest, string message = null)
        {
            Task = task;
            GoodRequest = goodRequest;
            Message = message;
        }
    }

    public delegate void AsHelperStartedEventHandler(object sender, AsHelperStartedEventArgs args);
    public delegate void AsHelperStoppedEventHandler(object sender, AsHelperStoppedEventArgs args);

    /// <summary>
    /// Runs each task as one request to the application service of its node: the result goes into the
    /// task's Objects and is announced as Request, then Stopped tells whether the task succeeded.
    /// </summary>
    public class AsHelper : Component
    {
        private VspClient client;
        /// <summary>
        /// Replaced on every Stop; each Start reads the token of whichever source is current at
        /// that moment.
        /// </summary>
        private CancellationTokenSource cancel = new CancellationTokenSource();
        /// <summary>
        /// Set by Stop before it cancels and read by cancelled tasks in Run; a later Stop
        /// overwrites these values for every task not yet finished.
        /// </summary>
        private ErrorEnum stopResult;
        private string stopMessage;
        /// <summary>
        /// Counts tasks that have been started and have not yet passed Run's finally block; it is
        /// changed only through Interlocked.
        /// </summary>
        private int running;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspClient Client
        {
            // Falls back to VspClient.Default on every read, so later requests use a default
            // client that was recreated in the meantime.
            get { return client ?? VspClient.Default; }
            set { client = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRunning => running > 0;

        public event AsHelperStartedEventHandler Request;
        public event AsHelperStoppedEventHandler Stopped;

        public AsHelper()
        {
        }

        public AsHelper(IContainer container) : this()
        {
            container.Add(this);
        }

        public void Start(AsHelperTask task) => Start(new[] { task });

        public void Start(IEnumerable<AsHelperTask> tasks)
        {
            var token = cancel.Token;
            // The sequence is enumerated exactly once, before any task is queued.
            foreach (var task in tasks.ToArray())
            {
                // The task is counted before it is queued, so IsRunning is already true when Start
                // returns.
                Interlocked.Increment(ref running);
                // Tasks run in parallel with no ordering, and both events are raised on pool
                // threads rather than on the caller's thread.
                System.Threading.Tasks.Task.Run(() => Run(task, token));
            }
        }

        /// <summary>
        /// Tasks still waiting for their answer end with tasksResult.
        /// </summary>
        public void Stop(ErrorEnum tasksResult, string message = null)
        {
            // The result and message are stored before cancelling so that a task failing because
            // of the cancellation finds them in its filtered catch.
            stopResult = tasksResult;
            stopMessage = message;
            var old = cancel;
            // The new source is installed before the old one is cancelled, so a Start called right
            // after Stop gets a live token.
            cancel = new CancellationTokenSource();
            old.Cancel();
        }

        private void Run(AsHelperTask task, CancellationToken cancellationToken)
        {
            bool goodRequest = false;
            string message = null;
            try
            {
                var recipient = new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, task.SystemNodeId);
                switch (task.Type)
                {
                    case AsHelperTaskTypeEnum.CspUsers:
                        task.Objects["Users"] = Client.ProcessMessage<VspConnectedUsersResponse>(false, new VspConnectedUsersRequest { SystemNodeId = task.SystemNodeId }, recipient, cancellationToken).Users;
                        break;
                    case AsHelperTaskTypeEnum.Certificates:
                    case AsHelperTaskTypeEnum.GetCertificates:
                        task.Objects["CryptCertificates"] = Client.ProcessMessage<VspCertificatesResponse>(false,
                            new VspCertificatesRequest { SystemNodeId = task.SystemNodeId, SubjectName = task.SubjectName, RootCertificate = task.RootCertificate }, recipient, cancellationToken).cryptCertificates;
                        break;
                    case AsHelperTaskTypeEnum.CreateCertificate:
                        task.Objects["CreateCertificate"] = Client.ProcessMessage<VspCreateCertificateResponse>(false,
                            new VspCreateCertificateRequest { SystemNodeId = task.SystemNodeId, SubjectName = task.SubjectName, Password = task.Password, RootCertificate = task.RootCertificate }, recipient, cancellationToken).Result;
                        break;
                    case AsHelperTaskTypeEnum.AddTrustedCert:
                        task.Objects["Certificate"] = Client.ProcessMessage<VspGetCertificatesResponse>(false,
                            new VspGetCertificatesRequest { SystemNodeId = task.SystemNodeId, SubjectName = task.SubjectName, Thumbprint = task.Thumbprint, Password = task.Password, RootCertificate = task.RootCertificate }, recipient, cancellationToken).Certificate;
                        break;
                    case AsHelperTaskTypeEnum.SignReport:
                    case AsHelperTaskTypeEnum.SignPassiveReport:
                        task.Objects["SignReport"] = Client.ProcessMessage<VspSignReportResponse>(false,
                            new VspSignReportRequest { SystemNodeId = task.SystemNodeId, SubjectName = task.SubjectName, Thumbprint = task.Thumbprint, Password = task.Password, Report = task.Report }, recipient, cancellationToken).Report;
                        break;
                }
                // Reached only when the selected request returned, so the answer is already in
                // Objects when Request fires.
                task.Result = ErrorEnum.Ok;
                goodRequest = true;
                Request?.Invoke(this, new AsHelperStartedEventArgs(task));
            }
            catch (Exception ex) when (cancellationToken.IsCancellationRequested)
            {
                // Any failure after cancellation counts as stopped, whatever caused it, and the
                // message given to Stop takes precedence over the exception's own.
                task.Result = stopResult;
                message = stopMessage ?? ex.Message;
            }
            catch (Exception ex)
            {
                // An error answer of the service arrives as an exception with the error's description.
                var error = ServiceHelper.GetErrorByDescription(ex.Message);
                // If the description maps to Ok, the task is marked Unknown instead, so a failed
                // task never reports Ok.
                task.Result = error != ErrorEnum.Ok ? error : ErrorEnum.Unknown;
                message = ex.Message;
            }
            finally
            {
                // Decremented before Stopped is raised, so a handler that checks IsRunning sees
                // only the tasks still running.
                Interlocked.Decrement(ref running);
            }
            // Raised exactly once for every task, after success and failure alike.
            Stopped?.Invoke(this, new AsHelperStoppedEventArgs(task, goodRequest, message));
        }
    }
}
