using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.EventArguments;
using ObvaTo.Api.Models.AsHelp;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Services.AsHelp
{
	/// <summary>
	/// Tasks of the application services (AsHelper) for the web client: the user's certificate on the
	/// root certificate server, as the user form of the desktop client handles it, and the users on line.
	/// </summary>
	public class AsHelperService : BaseService
	{
		public event EventHandler<MessageEventArgs> Message;

		public AsHelperService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
		{
		}

		/// <summary>
		/// The first certificate of the user (id) that the root certificate server holds; null when none.
		/// </summary>
		public async Task<Certificate> GetCertificateAsync(int id, CancellationTokenSource cancel)
		{
			var task = await RunAsync(NewTask(id, AsHelperTaskTypeEnum.GetCertificates), cancel, "Список сертификатов пользователя не получен.");
			var certificate = (task.Objects.TryGetValue("CryptCertificates", out var list) ? (List<VspCryptCertificate>)list : null)?.FirstOrDefault();
			if (certificate == null)
				return null;
			return new Certificate
			{
				Subject = CryptSignHelper.GetCommonName(certificate.SubjectName),
				Issuer = CryptSignHelper.GetCommonName(certificate.IssuerName),
				ValidTo = certificate.NotAfter,
				Thumbprint = certificate.Thumbprint,
				IsLocal = false
			};
		}

		/// <summary>
		/// Creates the user's certificate on the root certificate server, then reads it back.
		/// </summary>
		public async Task<Certificate> CreateCertificateAsync(int id, string password, CancellationTokenSource cancel)
		{
			var task = NewTask(id, AsHelperTaskTypeEnum.CreateCertificate);
			task.Password = password;
			await RunAsync(task, cancel, "Сертификат пользователя не создан.");
			return await GetCertificateAsync(id, cancel);
		}

		/// <summary>
		/// Adds the user's certificate to the trusted ones of this machine (the web service's).
		/// </summary>
		public async Task TrustCertificateAsync(int id, string password, string thumbprint, CancellationTokenSource cancel)
		{
			var task = NewTask(id, AsHelperTaskTypeEnum.AddTrustedCert);
			task.Password = password;
			task.Thumbprint = thumbprint;
			await RunAsync(task, cancel, "Сертификат пользователя не добавлен к надежным сертификатам.");
			var import = new X509Certificate2((byte[])task.Objects["Certificate"], task.Password, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
			if (CryptSignHelper.SaveRootCertificateToStore(import) == null)
				throw new ResponseException("Сертификат пользователя не добавлен к надежным сертификатам.");
		}

		/// <summary>
		/// Asks every server the user may see for its connected users; each answer goes out as a message.
		/// </summary>
		public async Task GetUsersAsync(CancellationTokenSource cancel)
		{
			int[] systemNodes;
			using (var session = VspClient.CreateUnitOfWork(true))
				systemNodes = session.Query<DbSystemNode>().Select(r => r.Id).ToArray().Where(r => StatusInfo.IsAllowedSystemNode(r)).ToArray();

			await Task.WhenAll(systemNodes.Select(async systemNodeId =>
			{
				var task = await RunAsync(new AsHelperTask { SystemNodeId = systemNodeId, Type = AsHelperTaskTypeEnum.CspUsers }, cancel, null);
				Message?.Invoke(this, new MessageEventArgs(new Message
				{
					Data = new JObject
					{
						["action"] = "cspUsers",
						["systemNodeId"] = systemNodeId,
						["state"] = task.Result == ErrorEnum.Ok ? "success" : "error",
						["users"] = task.Objects.TryGetValue("Users", out var users) ? JArray.FromObject(users) : new JArray()
					}
				}));
			}));
		}

		private AsHelperTask NewTask(int userId, AsHelperTaskTypeEnum type)
		{
			using (var session = VspClient.CreateUnitOfWork(true))
			{
				var user = session.GetObjectByKey<DbUser>(userId) ?? throw new ResponseException("Пользователь не найден.");
				return new AsHelperTask
				{
					SystemNodeId = (SystemPropertiesRootCertificateServer.FromDb(session) ?? new SystemPropertiesRootCertificateServer()).RootCertificateSystemNode,
					SubjectName = user.FullName,
					Type = type
				};
			}
		}

		/// <summary>
		/// Runs one task and waits for its end; a failed task throws with errorText (when given) and the reason.
		/// </summary>
		private async Task<AsHelperTask> RunAsync(AsHelperTask task, CancellationTokenSource cancel, string errorText)
		{
			var stopped = new TaskCompletionSource<AsHelperStoppedEventArgs>();
			var helper = new AsHelper { Client = VspClient };
			helper.Stopped += (o, e) => stopped.TrySetResult(e);
			helper.Start(task);
			using (cancel.Token.Register(() => helper.Stop(ErrorEnum.UserCanceled)))
			{
				var result = await stopped.Task;
				if (!result.GoodRequest && errorText != null)
					throw new ResponseException($"{errorText} {result.Message ?? task.Result.GetDescription()}");
			}
			return task;
		}
	}
}
