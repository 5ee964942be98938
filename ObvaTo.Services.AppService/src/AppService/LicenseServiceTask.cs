/*
 * Runs a background loop that every minute reads from the database which node holds the licence,
 * asks that node's transport service for the licence and stores the result in the service core's
 * LicenseBag. The database session is closed before the network call, so none is held while
 * waiting for the remote service.
 */
using System;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Services.AppService
{
    /// <summary>
    /// Keeps LicenseBag up to date: asks the transport service of the node that holds the licence
    /// (CommonProperties.LicenseSystemNode), as the other instances of the transport service do.
    /// </summary>
    internal class LicenseServiceTask
    {
        private VspThread Worker;

        internal void Start(CancellationToken cancellationToken)
        {
            Worker = new VspThread() { ThreadName = "AppService.License" };
            Worker.Work += Worker_Work;
            Worker.Run(null, cancellationToken);
        }

        internal void Stop()
        {
            // Stop only asks the thread to cancel; if Start was never called there is nothing to
            // stop.
            Worker?.Cancel(1000, false);
        }

        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            while (!e.Cancel)
            {
                VspLicense license;
                try
                {
                    license = Load(e.CancellationToken);
                }
                catch (Exception ex)
                {
                    // Cancellation is passed on and ends the loop. Any other failure is logged and
                    // replaced by an error licence, so the bag always gets a value.
                    if (VspCommonHelper.IsCancelException(ex))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "SERVICE : Не удалось обновить сведения о лицензии.", ex);
                    license = VspLicense.MakeError(null, null);
                }

                using (var ticket = Program.ServiceCore.LicenseBag.Write(e.CancellationToken))
                {
                    // LastChangedTime is stamped only when a different licence object is stored.
                    if (!ReferenceEquals(ticket.Object.License, license))
                        ticket.Object.LastChangedTime = VspCommonHelper.GetTickCount();
                    ticket.Object.License = license;
                }

                if (!e.Cancel)
                    e.Thread.Sleep(60000);
            }
        }

        private static VspLicense Load(CancellationToken cancellationToken)
        {
            SystemNodeDef licenseNode;
            string tokenCrypto;
            using (var ticket = Program.ServiceCore.Database.Read(cancellationToken))
            using (var session = ticket.Object.CreateSession(false))
            {
                var commonProperties = CommonProperties.FromDb(session);
                var dbNode = commonProperties.LicenseSystemNode == 0 ? null : session.GetObjectByKey<DbSystemNode>(commonProperties.LicenseSystemNode, true);
                // A zero LicenseSystemNode means no node is set. That case, or a node not found by
                // key, yields an empty VspLicense without any remote call.
                if (dbNode == null)
                    return new VspLicense();
                licenseNode = SystemNodeDef.FromDb(dbNode);
                tokenCrypto = VspLicense.LoadToken(session);
            }

            using (var client = new VspServiceClientCallback())
            {
                // The service is reached over HTTP at the node's internal address and transport
                // port, with a 60-second TimeSpan passed to Open.
                client.Open(new Uri($"http://{licenseNode.InternalAddress}:{licenseNode.TransportServicePort}"), cancellationToken, TimeSpan.FromSeconds(60));
                // The request goes from this node's AppService endpoint to the licence node's
                // TransportService endpoint and carries the token read from the database.
                return VspLicense.LoadFromService(client, new VspMessageEndPoint(VspMessageEndPointTypeEnum.AppService, VspGlobal.ServerConfiguration.SystemNode.Id),
                    new VspMessageEndPoint(VspMessageEndPointTypeEnum.TransportService, licenseNode.Id), tokenCrypto, cancellationToken);
            }
        }
    }
}
