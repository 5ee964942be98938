/*
 * Runs an OPC UA reverse-connect server whose address space is driven by a database through an XPO
 * session. The constructor opens that session and registers for collection change events, which
 * are passed to the single VspNodeManager created when the SDK builds the master node manager. A
 * background worker, started with the application, calls the node manager's Process in a loop and
 * wakes every 100 ms or when the shared OPC process event is set. SDK session-closing and
 * subscription-deletion events are also handed to the node manager, and every access to it goes
 * through the Manager lock. At impersonation, user-name tokens are checked against database users
 * and certificate tokens against a validator built at startup from the user trust lists.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.Extensions.Logging;
using Opc.Ua;
using Opc.Ua.Server;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// The OPC UA server.
    /// </summary>
    internal class VspOpcServer : ReverseConnectServer, ISubscriberToCollections {
        #region Properties

        /// <summary>
        /// Filled once in the constructor with the six XPO classes listed there.
        /// </summary>
        internal HashSet<DevExpress.Xpo.Metadata.XPClassInfo> SubscriptionClasses { get; private set; }

        /// <summary>
        /// Opened in the constructor and used for the data-event subscription and as the data layer
        /// for password lookups. FreeResources disposes it and sets it to null, and
        /// DataEventToCollections checks for null to ignore events after shutdown.
        /// </summary>
        internal DevExpress.Xpo.Session Session { get; private set; }

        public event EventHandler Disposed;

        /// <summary>
        /// Set before cleanup runs, so a repeated Dispose skips FreeResources and does not raise
        /// Disposed again.
        /// </summary>
        public bool IsDisposed { get; private set; } = false;

        private VspThread ProcessWorker { get; set; }

        /// <summary>
        /// Guards the node manager shared by the worker loop and the SDK event handlers. Object
        /// stays null until CreateMasterNodeManager assigns it.
        /// </summary>
        private LockObject<VspNodeManager> Manager = new LockObject<VspNodeManager>("VspOpcServer.Manager");

        /// <summary>
        /// The certificate validator used for user certificates.
        /// </summary>
        private ICertificateValidator m_certificateValidator;

        #endregion

        internal VspOpcServer(VspDatabase database) {
            // The worker is only wired up here; it is started in StartApplication.
            ProcessWorker = new VspThread() {
                ThreadName = "ProcessWorkerOpc"
            };
            ProcessWorker.Work += WorkerOpcProcess_Work;

            Session = database.CreateSession(false);

            SubscriptionClasses = new HashSet<DevExpress.Xpo.Metadata.XPClassInfo>();
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSystemNode);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbGroupConnection);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbEquip);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSet);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSetEquip);
            SubscriptionClasses.Add(VspDataHelper.XpoClasses.DbSetParam);

            // Registers this object as a collection subscriber on the new session, so database
            // changes arrive through DataEventToCollections.
            database.SubscribeToDataEvents(Session, this, SubscriberTarget.Collections);
        }

        protected override void Dispose(bool disposing) {
            if(!IsDisposed) {
                IsDisposed = true;
                FreeResources();

                if(Disposed != null)
                    Disposed(this, EventArgs.Empty);
            }
            // The base Dispose runs on every call, even when this instance was already disposed.
            base.Dispose(disposing);
        }

        public override void Stop() {
            // Releasing the worker and session before the SDK stops means data events that arrive
            // during shutdown find Session null and are dropped.
            FreeResources();
            base.Stop();
        }

        private void FreeResources() {
            // Any exception from cancelling or disposing is swallowed so shutdown continues.
            // ProcessWorker is not cleared, so Stop and a later Dispose can both cancel it.
            try {
                if(ProcessWorker != null)
                    ProcessWorker.Cancel(250, true);

                if(Session != null) {
                    Session.Dispose();
                    Session = null;
                }
            }
            catch {
            }
        }

        /// <summary>
        /// Starts the server.
        /// </summary>
        protected override void StartApplication(ApplicationConfiguration configuration) {
            // Start the server.
            base.StartApplication(configuration);

            // Runs after the base startup, by which point CreateMasterNodeManager has normally
            // assigned the node manager.
            ProcessWorker?.Run();
        }

        private void WorkerOpcProcess_Work(object sender, VspThreadWorkEventArgs e) {
            // Each pass tries for the write lock for up to 50 ms. If the lock is busy the ticket
            // is null and Process is skipped for that pass. The loop then waits up to 100 ms for
            // the shared event. Idle, Process runs about ten times a second; a signal cuts the
            // wait short.
            while(!e.Cancel) {
                try {
                    // write lock to stop nodemanager activity while we process new 
                    // session requests from multiple client backlog
                    using(var lockTicket = Manager.TryWrite(50)) {
                        // Tolerates both a null ticket (lock not taken in time) and a null Object
                        // (node manager not yet created).
                        lockTicket?.Object?.Process();
                    }
                }
                catch(Exception ex) {
                    // Cancellation exceptions are rethrown to end the worker. Other errors are
                    // logged at debug level without details, and the loop goes on.
                    if(VspCommonHelper.IsCancelException(ex, e))
                        throw;
                    else if(Program.Log != null)
                        Program.Log.Write(VspLogMessageType.Debug, "WorkerOpcProcess: Error");
                }

                // wait till next invokation
                if(!e.Cancel)
                    if(Program.ServiceCore.ProcessEventOpc.Wait(100, e.CancellationToken)) {
                        // Resetting after a successful wait makes the next wait block again.
                        // Several Set calls made before the reset count as one extra pass.
                        Program.ServiceCore.ProcessEventOpc.Reset();
                    }
            }
        }

        protected override void OnServerStarting(ApplicationConfiguration configuration) {
            base.OnServerStarting(configuration);
            // Runs during startup, so m_certificateValidator is ready before any client session
            // can present a certificate token.
            CreateUserIdentityValidators(configuration);
        }

        /// <summary>
        /// Subscribes to the session and subscription events of the server.
        /// </summary>
        protected override void OnServerStarted(IServerInternal server) {
            base.OnServerStarted(server);

            // handle user impersonation and session/subscription cleanup.
            server.SessionManager.ImpersonateUser += new ImpersonateEventHandler(SessionManager_ImpersonateUser);
            // Session closing and subscription deletion are passed on to the node manager so it
            // can drop its per-session and per-subscription state.
            server.SessionManager.SessionClosing += SessionManager_SessionClosing;
            server.SubscriptionManager.SubscriptionDeleted += SubscriptionManager_SubscriptionDeleted;
        }

        protected override void OnServerStopping() {
            if(ServerInternal != null) {
                // Removes the two cleanup handlers added in OnServerStarted before the base server
                // stops.
                ServerInternal.SessionManager.SessionClosing -= SessionManager_SessionClosing;
                ServerInternal.SubscriptionManager.SubscriptionDeleted -= SubscriptionManager_SubscriptionDeleted;
            }

            base.OnServerStopping();
        }

        /// <summary>
        /// Creates the node managers for the server.
        /// </summary>
        /// <remarks>
        /// This method allows the sub-class create any additional node managers which it uses. The SDK
        /// always creates a CoreNodeManager which handles the built-in nodes defined by the specification.
        /// Any additional NodeManagers are expected to handle application specific nodes.
        /// </remarks>
        protected override MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration) {
            Console.WriteLine("Creating the Node Managers.");

            var nodeManagers = new List<INodeManager>();

            // create the custom node managers.
            using(var lockTicket = Manager.Write()) {
                // Assigning Object under the write lock makes the manager visible to the worker
                // and the handlers. It is the only custom manager passed to the MasterNodeManager.
                lockTicket.Object = new VspNodeManager(this, server, configuration);
                nodeManagers.Add(lockTicket.Object);
            }

            // create master node manager.
            return new MasterNodeManager(server, configuration, null, nodeManagers.ToArray());
        }

        /// <summary>
        /// Loads the non-configurable properties - application specific.
        /// </summary>
        protected override ServerProperties LoadServerProperties() {
            // Version, build number and build date are read from the assembly. The other values
            // are fixed text.
            var properties = new ServerProperties() {
                ManufacturerName = "Galleza JSC",
                ProductName = "ObvaTo",
                ProductUri = "http://galleza.example",
                SoftwareVersion = Utils.GetAssemblySoftwareVersion(),
                BuildNumber = Utils.GetAssemblyBuildNumber(),
                BuildDate = Utils.GetAssemblyTimestamp(),
            };

            return properties;
        }

        protected override void OnNodeManagerStarted(IServerInternal server) {
            base.OnNodeManagerStarted(server);

            // start any additional processing after all node managers have been started.
            if(Program.Log != null)
                Program.Log.Write(VspLogMessageType.Debug, "The NodeManagers have started.");
        }

        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs args) {
            // After FreeResources has run, incoming events are ignored.
            if(Session == null)
                return;

            using(var lockTicket = Manager.Write()) {
                lockTicket.Object.DataEventToCollections(sender, args);
            }
        }

        private void SubscriptionManager_SubscriptionDeleted(Opc.Ua.Server.Subscription subscription, bool deleted) {
            // Only subscriptions that were actually deleted are stopped in the node manager.
            if(deleted) {
                using(var lockTicket = Manager.Write()) {
                    lockTicket.Object.StopSubscription(subscription);
                }
            }
        }

        private void SessionManager_SessionClosing(Opc.Ua.Server.Session session, Opc.Ua.Server.SessionEventReason reason) {
            // Only the Closing reason stops the session. Other session events reaching this
            // handler are ignored.
            if(reason == Opc.Ua.Server.SessionEventReason.Closing) {
                using(var lockTicket = Manager.Write()) {
                    lockTicket.Object.StopSession(session);
                }
            }
        }

        #region User Identification

        /// <summary>
        /// Creates the objects used to validate the user identity tokens supported by the server.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        private void CreateUserIdentityValidators(ApplicationConfiguration configuration) {
            // Only certificate-type token policies are considered, and only when both user trust
            // lists are configured. The validator is first loaded from the general security
            // configuration, waiting on the task synchronously. It is then pointed at the user
            // issuer, trusted user and rejected stores. Each matching policy rebuilds it from the
            // same configuration, so the last one assigns the field.
            for(int ii = 0; ii < configuration.ServerConfiguration.UserTokenPolicies.Count; ii++) {
                UserTokenPolicy policy = configuration.ServerConfiguration.UserTokenPolicies[ii];
                if(policy.TokenType != UserTokenType.Certificate) {
                    continue;
                }

                if(configuration.SecurityConfiguration.TrustedUserCertificates != null &&
                   configuration.SecurityConfiguration.UserIssuerCertificates != null) {
                    CertificateValidator certificateValidator = new CertificateValidator();
                    certificateValidator.Update(configuration.SecurityConfiguration).Wait();
                    certificateValidator.Update(configuration.SecurityConfiguration.UserIssuerCertificates,
                                                configuration.SecurityConfiguration.TrustedUserCertificates,
                                                configuration.SecurityConfiguration.RejectedCertificateStore);
                    m_certificateValidator = certificateValidator.GetChannelValidator();
                }
            }
        }

        /// <summary>
        /// Verifies that the user token is trusted.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="args">The arguments.</param>
        /// <remarks>
        /// Determines whether the user identity is trusted.
        /// Sets IUserIdentity object if the user is authenticated.
        /// </remarks>
        private void SessionManager_ImpersonateUser(Opc.Ua.Server.Session session, ImpersonateEventArgs args) {
            // A token that is neither a user-name nor an X509 token leaves args.Identity as it is.
            UserNameIdentityToken userNameToken = args.NewIdentity as UserNameIdentityToken;

            // check for a user name token.
            if(userNameToken != null) {
                // VerifyPassword throws on failure, so args.Identity is set only for an accepted
                // user. The exception propagates out of the handler.
                VerifyPassword(userNameToken.UserName, userNameToken.DecryptedPassword);
                args.Identity = new UserIdentity(userNameToken);
                Utils.Trace("UserName Token Accepted: {0}", args.Identity.DisplayName);
                return;
            }

            X509IdentityToken x509Token = args.NewIdentity as X509IdentityToken;

            // check for x509 user token.
            if(x509Token != null) {
                VerifyCertificate(x509Token.Certificate);
                args.Identity = new UserIdentity(x509Token);
                Utils.Trace("X509 Token Accepted: {0}", args.Identity.DisplayName);
            }
        }

        /// <summary>
        /// Verifies the password for a username token.
        /// </summary>
        /// <param name="userName">The username.</param>
        /// <param name="password">The password.</param>
        private void VerifyPassword(string userName, string password) {
            // check for empty password, then for the password stored for the user in the database.
            UserDef user = null;
            // A null or empty password skips the lookup and leaves user null, so it is rejected
            // below. The lookup uses a short-lived session on the shared session's data layer
            // instead of the shared session itself.
            if(!String.IsNullOrEmpty(password)) {
                using(var session = new DevExpress.Xpo.Session(Session.DataLayer)) {
                    user = AuthHelper.GetUserByFullName(session, userName);
                }
            }
            // An unknown user and a wrong password produce the same BadIdentityTokenRejected
            // result, naming only the user.
            if(user == null || !AuthHelper.ValidateUserWeb(user, password)) {
                TranslationInfo info = new TranslationInfo(
                    "InvalidPassword",
                    "en-US",
                    "Specified password is not valid for user '{0}'.",
                    userName);

                throw new ServiceResultException(new ServiceResult(
                    StatusCodes.BadIdentityTokenRejected,
                    "InvalidPassword",
                    "http://opcfoundation.org/UA/Sample/",
                    new LocalizedText(info)));
            }
        }

        /// <summary>
        /// Verifies the certificate.
        /// </summary>
        /// <param name="certificate">The certificate.</param>
        private void VerifyCertificate(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate) {
            // verify certificate.
            try {
                // check for specialized certificate validator.
                if(m_certificateValidator != null) {
                    // The user-specific validator takes precedence. Without it, the server's
                    // CertificateValidator is used.
                    m_certificateValidator.Validate(certificate);
                    return;
                }

                // check base validator.
                CertificateValidator.Validate(certificate);
            }
            catch(Exception e) {
                TranslationInfo info;
                StatusCode result = StatusCodes.BadIdentityTokenRejected;

                ServiceResultException sre = e as ServiceResultException;

                // Maps the failure to a result. A ServiceResultException with
                // BadCertificateUseNotAllowed gives BadIdentityTokenInvalid and an "invalid"
                // message. Any other exception keeps BadIdentityTokenRejected with an "untrusted"
                // message.
                if(sre != null && sre.StatusCode == StatusCodes.BadCertificateUseNotAllowed) {
                    info = new TranslationInfo(
                        "InvalidCertificate",
                        "en-US",
                        "'{0}' is an invalid user certificate.",
                        certificate.Subject);

                    result = StatusCodes.BadIdentityTokenInvalid;
                }
                else {
                    info = new TranslationInfo(
                        "UntrustedCertificate",
                        "en-US",
                        "'{0}' is not a trusted user certificate.",
                        certificate.Subject);
                }

                throw new ServiceResultException(new ServiceResult(
                    result,
                    info.Key,
                    "http://opcfoundation.org/UA/Sample/",
                    new LocalizedText(info)));
            }
        }
        #endregion
    }
}
