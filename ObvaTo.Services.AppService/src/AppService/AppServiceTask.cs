/*
 * Runs the app service's request handling and its background upkeep. ProcessRequest picks a
 * handler by the request's identifier string, and that handler fills in the client's response;
 * most node-specific requests are answered only when the request names this node. A worker calls
 * Process, which at most once a second closes file path streams that have been idle for three
 * seconds, across all services. Short lock timeouts mean a busy lock only postpones that sweep.
 * Request ids come from a process-wide counter that skips any id still keyed in the client content
 * table, and Stop empties that table.
 */
using Grpc.Core;
using Ionic.Zip;
using Microsoft.AspNetCore.Hosting.Server;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Guardant;

namespace ObvaTo.Services.AppService
{
    internal class AppServiceTask
    {
        /// <summary>
        /// Shared by every instance and advanced before each use, so the first id handed out is 2.
        /// It is guarded by the lock object below, not by the ClientContents lock.
        /// </summary>
        private static int lastContentRequsetId = 1;
        private static readonly object lastContentRequsetIdSync = new object();
        /// <summary>
        /// Client contents keyed by request id; the id generator reads these keys so it never hands
        /// out an id that is still present.
        /// </summary>
        private LockObject<Dictionary<int, AsClientContent>> ClientContents;
        internal AppServiceSettings Settings { get; private set; }
        internal AppServiceTask()
        {
            ClientContents = new LockObject<Dictionary<int, AsClientContent>>("AppServiceTask.ClientContents", new Dictionary<int, AsClientContent>());
            Settings = new AppServiceSettings();
        }
        public void Stop()
        {
            // Takes the write lock so the clear cannot overlap an id lookup or another writer.
            using (var l = ClientContents.Write())
                l.Object.Clear();
        }
        /// <summary>
        /// Возвращает следующий уникальный идентификатор запроса пользователя.
        /// </summary>
        /// <returns>Возвращает следующий уникальный идентификатор запроса пользователя.</returns>
        internal int GetNextContentRequsetId(CancellationToken cancellationToken)
        {
            // The table's read lock is taken before the static lock, so the key set stays stable
            // while the counter searches for a free id.
            using (var l = ClientContents.Read(cancellationToken))
            lock (lastContentRequsetIdSync)
            {
                // Advances with wraparound from Int32.MaxValue back to 1, so 0 and negatives never
                // appear, and keeps going past taken ids. For example, with the counter at 5 and
                // ids 6 and 7 in the table, the loop returns 8.
                do { lastContentRequsetId = lastContentRequsetId < Int32.MaxValue ? lastContentRequsetId + 1 : 1; }
                while (l.Object.ContainsKey(lastContentRequsetId));
                return lastContentRequsetId;
            }
        }
        internal void Process(VspThreadWorkEventArgs args)
        {
            // A cancelled work cycle does nothing.
            if (args.Cancel) return;

            // Exceptions from the sweep are discarded so that a failed pass ends quietly; the next
            // call tries again.
            try
            {
                Process_CloseOldFilePathStreams(args);
            }
            catch { }
        }
        /// <summary>
        /// Zero means not yet started. The first call only stores the current tick, so nothing is
        /// swept until a second has passed.
        /// </summary>
        uint lastTickCountCloseOldFilePathStreams = 0;
        private void Process_CloseOldFilePathStreams(ICancel e)
        {
            if (lastTickCountCloseOldFilePathStreams == 0)
                lastTickCountCloseOldFilePathStreams = VspCommonHelper.GetTickCount();
            // Limits the sweep to once per 1000 ms of tick count.
            if (VspCommonHelper.GetTickCountDiff(lastTickCountCloseOldFilePathStreams) > 1 * 1000)
            {
                lastTickCountCloseOldFilePathStreams = VspCommonHelper.GetTickCount();

                var services = Program.ServiceCore.Services;
                // Waits at most 50 ms for the services table; a null ticket means the table was
                // busy and this round is skipped.
                using (var servicesTicket = services.TryRead(50, e.CancellationToken))
                {
                    if (servicesTicket != null)
                    {
                        foreach (var item in servicesTicket.Object.Values)
                        {
                            // Takes the write lock on the service's stream collection, also
                            // limited to 50 ms, because idle streams are removed from it.
                            using (var streamsTicket = item.FilePathStreams.TryWrite(50, e.CancellationToken))
                            {
                                // Iterates over a copy, so removing entries inside the loop does
                                // not alter the sequence being walked.
                                var items = streamsTicket.Object.ToArray();
                                for (int i = 0; i < items.Length; i++)
                                {
                                    var stream = items[i];
                                    // Each stream's own write lock is tried for 50 ms; a stream
                                    // busy on another thread is left for a later round.
                                    using (var streamTicket = LockTicket.Create(stream.Locker, LockTypeEnum.Write, TimeSpan.FromMilliseconds(50), e.CancellationToken))
                                    {
                                        if (streamTicket != null)
                                        {
                                            // Closes any stream whose last recorded tick is at
                                            // least 3000 ms old. For example, a stream last
                                            // touched at 10 000 with the tick now at 13 500 gives
                                            // 3500, so it is disposed and dropped.
                                            if (VspCommonHelper.GetTickCountDiff(stream.LastTickCount) >= 3 * 1000)
                                            {
                                                stream.Dispose();
                                                streamsTicket.Object.Remove(stream);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Chooses a handler by the request identifier and stores its result in
        /// clientContent.ContentResponse; an identifier that matches no case leaves the response as
        /// it was. The node-specific cases compare the request's SystemNodeId with this node and
        /// answer BadClientRequest on a mismatch.
        /// </summary>
        internal void ProcessRequest(AsClientContent clientContent, CancellationToken cancellationToken)
        {
            switch (clientContent.ContentRequest.Ident.Id)
            {
                case "Request:Common\\DataEvent":
                    // Returns the service core's current data event together with success.
                    clientContent.ContentResponse = new VspContentDataEventResponse()
                    {
                        Error = ErrorEnum.Ok,
                        DataEvent = Program.ServiceCore.DataEvent
                    };
                    break;
                case "Request:Common\\Authorization":
                    // Authorization is delegated to the client's own service, which builds the
                    // response.
                    clientContent.ContentResponse = clientContent.Service.Authorize(clientContent.ContentRequest as VspContentAuthorizationRequest, cancellationToken);
                    break;
                case "Request:Common\\Ping":
                    // Ping only confirms that the service answers.
                    clientContent.ContentResponse = new VspContentResponse(ErrorEnum.Ok);
                    break;
                case "Request:As\\FilePath":
                    // FilePathHelper builds the file path listing, download and update responses
                    // from the full client content.
                    clientContent.ContentResponse = FilePathHelper.GetFilePaths(clientContent);
                    break;
                case "Request:As\\FilePathDownload":
                    clientContent.ContentResponse = FilePathHelper.GetFilePathDownload(clientContent);
                    break;
                case "Request:As\\FilePathUpdate":
                    clientContent.ContentResponse = FilePathHelper.GetUpdateFilePaths(clientContent);
                    break;
                case "Request:Ts\\License":
                    // Reads the license under the bag's read lock. A missing license still yields
                    // Ok, just without XLicense.
                    using (var l = Program.ServiceCore.LicenseBag.Read())
                    {
                        var response = new TsLicenseResponseContent();
                        if (l.Object.License != null)
                            response.XLicense = l.Object.License.ToXml();
                        response.Error = ErrorEnum.Ok;
                        clientContent.ContentResponse = response;
                    }
                    break;
                case "Request:As\\ConnectedUsers":
                    {
                        var request = clientContent.ContentRequest as VspConnectedUsersRequest;
                        if (Program.ServiceCore.SystemNode.Id == request.SystemNodeId)
                        {
                            using (var itemDic = Program.ServiceCore.Services.Read())
                            {
                                // Lists each user once across all services and ignores services
                                // with no authorization. For example, two services for user 7 plus
                                // one unauthorized service give the list [7].
                                var uniqueUserIds = itemDic.Object.Values
                                                        .Where(c => c.Authorization != null)
                                                        .Select(d => d.Authorization.UserId)
                                                        .Distinct()
                                                        .ToList();

                                var response = new VspConnectedUsersResponse()
                                {
                                    Users = uniqueUserIds,
                                    Error = ErrorEnum.Ok,
                                };

                                clientContent.ContentResponse = response;
                            }
                        }
                        else
                            clientContent.ContentResponse = new VspContentResponse(ErrorEnum.BadClientRequest);
                        break;
                    }
                case "Request:As\\Certificates":
                    {
                        var request = clientContent.ContentRequest as VspCertificatesRequest;
                        if (Program.ServiceCore.SystemNode.Id == request.SystemNodeId)
                        {
                            // RootCertificate selects the root certificate; otherwise the handler
                            // lists the certificates in the LocalMachineMy store that match
                            // SubjectName.
                            if (request.RootCertificate)
                            {
                                var response = new VspCertificatesResponse()
                                {
                                    cryptCertificates = CryptSignHelper.GetRootCertificate(),
                                    Error = ErrorEnum.Ok,
                                };

                                clientContent.ContentResponse = response;
                            }
                            else
                            {
                                var response = new VspCertificatesResponse()
                                {
                                    cryptCertificates = CryptSignHelper.GetListOfLocalCertificates(request.SubjectName, CertificateStoreEnum.LocalMachineMy),
                                    Error = ErrorEnum.Ok,
                                };

                                clientContent.ContentResponse = response;
                            }
                        }
                        else
                            clientContent.ContentResponse = new VspContentResponse(ErrorEnum.BadClientRequest);
                        break;
                    }
                case "Request:As\\CreateCertificate":
                    {
                        var request = clientContent.ContentRequest as VspCreateCertificateRequest;
                        if (Program.ServiceCore.SystemNode.Id == request.SystemNodeId)
                        {
                            var password = request.Password;
                            // Either creates and stores a root certificate, or creates a
                            // self-signed user certificate in LocalMachineMy that is valid for
                            // five years from now. A null result from either call ends processing
                            // with the matching failure code.
                            if (request.RootCertificate)
                            {
                                if (CryptSignHelper.CreateAndStoreRootCertificate() == null)
                                {
                                    clientContent.ContentResponse = new VspContentResponse(ErrorEnum.CreateCertificateFailed);
                                    return;
                                }
                            }
                            else
                            {
                                var subjectName = request.SubjectName;
                                if (CryptSignHelper.CreateAndStoreUserSelfSignedCertificate(DateTimeOffset.Now.AddYears(5),
                                        subjectName, password, CertificateStoreEnum.LocalMachineMy) == null)
                                {
                                    clientContent.ContentResponse = new VspContentResponse(ErrorEnum.CreateUserCertificateFailed);
                                    return;
                                }
                            }
                            // Reached only when creation succeeded.
                            var response = new VspCreateCertificateResponse()
                            {
                                Result = "OK",
                                Error = ErrorEnum.Ok
                            };

                            clientContent.ContentResponse = response;
                        }
                        else
                            clientContent.ContentResponse = new VspContentResponse(ErrorEnum.BadClientRequest);
                        break;
                    }
                case "Request:As\\SignReport":
                    {
                        var request = clientContent.ContentRequest as VspSignReportRequest;
                        if (Program.ServiceCore.SystemNode.Id == request.SystemNodeId)
                        {
                            var password = request.Password;
                            // Looks up the certificate by thumbprint with the supplied password;
                            // if none is found, the request fails before any report work starts.
                            X509Certificate2 cryptCertificate = CryptSignHelper.GetCertificateByThumbprint(request.Thumbprint, password,
                                                                CertificateStoreEnum.LocalMachineMy);
                            if (cryptCertificate == null)
                            {
                                clientContent.ContentResponse = new VspContentResponse(ErrorEnum.SignReportFailed);
                                return;
                            }

                            byte[] signedReport = null;
                            // A request without report bytes still succeeds and returns a null
                            // Report.
                            if (request.Report != null)
                            {
                                try
                                {
                                    //загружаем
                                    DevExpress.XtraReports.UI.XtraReport xtraReport = new DevExpress.XtraReports.UI.XtraReport();
                                    // Loads the report document from the supplied bytes; the next
                                    // steps set up PDF signing with the certificate that was
                                    // found.
                                    xtraReport.PrintingSystem.LoadDocument(new MemoryStream(request.Report));

                                    //экспортируем с подписью
                                    var signatureOptions = xtraReport.ExportOptions.Pdf.SignatureOptions;
                                    signatureOptions.Certificate = cryptCertificate;
                                    signatureOptions.Reason = "Подписано программным комплексом Альтаир.";
                                    signatureOptions.Location = "Россия";
                                    using (var memoryStream = new MemoryStream())
                                    {
                                        // Exports the PDF with an embedded signature. The exported
                                        // bytes are then passed to SignMsg, and the response's
                                        // Report holds what SignMsg returns.
                                        xtraReport.ExportToPdf(memoryStream);

                                        //подписываем выгруженный отчет и формируем ответ
                                        signedReport = CryptSignHelper.SignMsg(memoryStream.ToArray(), cryptCertificate);
                                    }
                                }
                                catch
                                {
                                    // Any failure while loading, exporting or signing sets
                                    // SignReportFailed. The break then leaves the switch, so the
                                    // Ok response below is not built.
                                    clientContent.ContentResponse = new VspContentResponse(ErrorEnum.SignReportFailed);
                                    break;
                                }
                            }
                            var response = new VspSignReportResponse()
                            {
                                Result = "OK",
                                Error = ErrorEnum.Ok,
                                Report = signedReport
                            };

                            clientContent.ContentResponse = response;
                        }
                        else
                            clientContent.ContentResponse = new VspContentResponse(ErrorEnum.BadClientRequest);
                        break;
                    }
                case "Request:As\\GetCertificates":
                    {
                        var request = clientContent.ContentRequest as VspGetCertificatesRequest;
                        if (Program.ServiceCore.SystemNode.Id == request.SystemNodeId)
                        {
                            var password = request.Password;
                            X509Certificate2 cryptCertificate = CryptSignHelper.GetCertificateByThumbprint(request.Thumbprint, password,
                                                                CertificateStoreEnum.LocalMachineMy);
                            // Fails with GetCertificateFailed when no certificate matches the
                            // thumbprint and password.
                            if (cryptCertificate == null)
                            {
                                clientContent.ContentResponse = new VspContentResponse(ErrorEnum.GetCertificateFailed);
                                return;
                            }
                            // Exports the found certificate as PFX bytes protected by the same
                            // password the client supplied.
                            var response = new VspGetCertificatesResponse()
                            {
                                Error = ErrorEnum.Ok,
                                Certificate = cryptCertificate.Export(X509ContentType.Pfx, password)
                            };

                            clientContent.ContentResponse = response;
                        }
                        else
                            clientContent.ContentResponse = new VspContentResponse(ErrorEnum.BadClientRequest);
                        break;
                    }
            }
        }
    }
}
