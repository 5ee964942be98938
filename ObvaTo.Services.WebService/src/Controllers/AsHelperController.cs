/*
 * Exposes the certificate and user operations of AsHelperService over HTTP. Each action links the
 * framework's cancellation token with HttpContext.RequestAborted, creates a fresh service from
 * Client and StatusInfo, and awaits it. The two Certificate overloads read or create a certificate
 * and wrap it in a Result. TrustCertificate and Users return no body. Users reports its progress
 * only through the service's Message event, which is relayed to the client by SendMessage.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.EventArguments;
using ObvaTo.Api.Services.AsHelp;
using ObvaTo.Api.Services.Models;
using ObvaTo.Services.WebService.Controllers.Base;
using ObvaTo.Services.WebService.Infrastructure;
using ObvaTo.Services.WebService.Models.Certificate;

namespace ObvaTo.Services.WebService.Controllers
{
    [System.Reflection.Obfuscation]
    public class AsHelperController : BaseItemController
    {
        public AsHelperController(IHubContext<ServiceHub> hubContext, MapConnections connections) : base(hubContext, connections)
        {
        }

        [HttpGet]
        [Authorize]
        public async Task<ContentResult> Certificate(int id, CancellationToken cancelToken)
        {
            var disconnectToken = HttpContext.RequestAborted;
            // The linked source is cancelled when either the action's token fires or the client
            // disconnects. The service is given the source itself rather than its Token.
            var cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, disconnectToken);

            // Data starts as null and is replaced only when a certificate comes back. A missing
            // certificate therefore yields a Result carrying the caller's name and null Data, not
            // an error.
            var result = new Result { User = User.Identity.Name, Data = null };
            var service = new AsHelperService(Client, StatusInfo);

            var certificate = await service.GetCertificateAsync(id, cancellationToken);
            if (certificate != null)
                result.Data = JObject.FromObject(certificate);

            return GetContent(result);
        }

        [HttpPost]
        [Authorize]
        public async Task<ContentResult> Certificate([FromBody]CertificateModel model, CancellationToken cancelToken)
        {
            var disconnectToken = HttpContext.RequestAborted;
            var cancellationToken = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, disconnectToken);

            var result = new Result { User = User.Identity.Name, Data = null };
            var service = new AsHelperService(Client, StatusInfo);

            // This POST shares its name with the GET above; routing tells them apart by HTTP verb.
            // The certificate is created from the posted Id and Password.
            var certificate = await service.CreateCertificateAsync(model.Id, model.Password, cancellationToken);
            if (certificate != null)
                result.Data = JObject.FromObject(certificate);

            return GetContent(result);
        }

        [HttpPost]
        [Authorize]
        public async Task TrustCertificate([FromBody]CertificateModel model, CancellationToken cancellationToken)
        {
            var disconnectToken = HttpContext.RequestAborted;
            var cancel = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, disconnectToken);

            var service = new AsHelperService(Client, StatusInfo);
            // Success is signalled only by the request completing without an exception, since no
            // content is written.
            await service.TrustCertificateAsync(model.Id, model.Password, model.Thumbprint, cancel);
        }

        [HttpGet]
        [Authorize]
        public async Task Users(CancellationToken cancelToken)
        {
            var disconnectToken = HttpContext.RequestAborted;
            var cancel = CancellationTokenSource.CreateLinkedTokenSource(cancelToken, disconnectToken);

            var service = new AsHelperService(Client, StatusInfo);
            // The handler is attached before GetUsersAsync is awaited so that messages raised
            // during the call reach the client. Each one is forwarded through the base
            // controller's SendMessage.
            service.Message += (o, e) =>
            {
                SendMessage(e.Message);
            };
            // The action itself returns nothing. Users are delivered to the client only through
            // the relayed messages.
            await service.GetUsersAsync(cancel);
        }
    }
}
