using System;
using System.Threading;
using ObvaTo;

#nullable enable

namespace ObvaTo.Services.AppService
{
	/// <summary>
	/// Прокси-объект для сервера сервиса.
	/// </summary>
	public class VspProxyService : IDisposable, IVspService
	{
		bool isDisposed;

		/// <summary>
		/// The callback client sits behind this lock, so Connect and Disconnect take it exclusively
		/// while Request and response forwarding take it shared. It is null whenever the proxy is
		/// not open.
		/// </summary>
		readonly LockObject<VspServiceClientCallback?> proxy = new(nameof(VspProxyService) + "." + nameof(proxy));

		private readonly VspMessageEndPoint endPoint;

		/// <summary>
		/// Получение данных о том, открыт ли объект.
		/// </summary>
		public bool IsOpened { get; private set; }

		/// <summary>
		/// Событие. Возникает при получении ответа.
		/// </summary>
		public event VspServiceClientResponseEventHandler? ReceiveMessage;

		/// <summary>
		/// Событие. Возникает при отключении коммуникационного объекта.
		/// </summary>
		public event VspProxyServiceDisconnectedEventHandler? Disconnected;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="endPoint">Конечная точка коммуникации.</param>
		public VspProxyService(VspMessageEndPoint endPoint)
		{
			this.endPoint = endPoint;
		}

		/// <summary>
		/// Подключение к серверу.
		/// </summary>
		/// <param name="address">IP-адрес.</param>
		/// <param name="port">Порт.</param>
		/// <param name="connectTimeOut">Таймаут подключения.</param>
		/// <param name="cancellationToken">Маркер отмены операции.</param>
		/// <returns>Успешно ли выполнилась операция.</returns>
		public bool Connect(string address, int port, int connectTimeOut, CancellationToken cancellationToken)
		{
			return ConnectInternal(address, port, connectTimeOut, cancellationToken);
		}

		bool ConnectInternal(string address, int port, int connectTimeOut, CancellationToken cancellationToken)
		{
			// Taking the write lock first means two concurrent Connect calls cannot both see
			// IsOpened as false and each open a client.
			using(var proxyTicket = proxy.Write(cancellationToken))
			{
				if(IsOpened)
					throw new InvalidOperationException("Коммуникационный объект уже находится в открытом состоянии.");

				VspServiceClientCallback? newProxy = null;
				// Any failure from construction or Open is swallowed, so the caller only ever sees
				// false. The finally block then closes the half-built client so no handlers stay
				// attached to it.
				try
				{
					newProxy = new VspServiceClientCallback();
					newProxy.Open(new Uri($"{Uri.UriSchemeHttp}://{address}:{port}"), cancellationToken, TimeSpan.FromSeconds(connectTimeOut));
					// Handlers are attached only after Open returns, so a client that failed to
					// open never raises events into this proxy.
					newProxy.ReceivedResponse += proxy_ReceivedResponse;
					newProxy.Stopped += proxy_Stopped;

					proxyTicket.Object = newProxy;
					IsOpened = true;
				}
				catch { }
				finally
				{
					if(!IsOpened)
						SafelyFreeResources(newProxy);
				}
			}
			return IsOpened;
		}

		/// <summary>
		/// Событие возникает при получении ответа от службы.
		/// </summary>
		/// <param name="sender">Объект, инициировавший событие.</param>
		/// <param name="e">Данные, связанные с событием.</param>
		void proxy_ReceivedResponse(object? sender, VspServiceClientResponseEventArgs e)
		{
			// The shared lock keeps Disconnect from swapping the client out while a reply is still
			// being forwarded.
			using var proxyTicket = proxy.Read(e.CancellationToken);

			ReceiveMessage?.Invoke(this, e);
		}

		/// <summary>
		/// Событие возникает при принудительном закрытии объекта прокси.
		/// </summary>
		/// <param name="sender">Объект, инициировавший событие.</param>
		/// <param name="e">Данные, связанные с событием.</param>
		void proxy_Stopped(object? sender, EventArgs e)
		{
			// A stop from the client side goes through the same path as a manual Disconnect, so
			// the Disconnected event fires for it too.
			Disconnect();
		}

		/// <summary>
		/// Освобождение управляемых и неуправляемых ресурсов.
		/// </summary>
		public void Dispose()
		{
			if(!isDisposed)
			{
				// The flag is set before Disconnect runs, so a second Dispose call does nothing.
				isDisposed = true;
				Disconnect();
			}
		}

		/// <summary>
		/// Отключение от сервера.
		/// </summary>
		public void Disconnect()
		{
			using var proxyTicket = proxy.Write();
			if(proxyTicket.Object != null)
			{
				SafelyFreeResources(proxyTicket.Object);
				proxyTicket.Object = null;
			}

			IsOpened = false;

			// This event fires on every call, including when nothing was connected, so subscribers
			// can receive it more than once.
			Disconnected?.Invoke(this, new(endPoint, CancellationToken.None));
		}

		/// <summary>
		/// Закрытие клиента и освобождение его ресурсов.
		/// </summary>
		/// <param name="proxy">Прокси-клиент.</param>
		/// <param name="objectForDispose">Сопутствующие объекты для освобождения.</param>
		void SafelyFreeResources(VspServiceClientCallback? proxy, params IDisposable?[] objectForDispose)
		{
			try
			{
				if(proxy != null)
				{
					// Handlers are detached before Close, so the closing client cannot call back
					// into this proxy while it shuts down.
					proxy.ReceivedResponse -= proxy_ReceivedResponse;
					proxy.Stopped -= proxy_Stopped;
				}

				for(var i = 0; i < objectForDispose.Length; i++)
					objectForDispose[i]?.Dispose();

				proxy?.Close();
			}
			catch { }
		}

		/// <summary>
		/// Выполнить запрос.
		/// </summary>
		/// <param name="message">Сообщение.</param>
		/// <param name="cancellationToken">Маркер отмены операции.</param>
		/// <returns>Ответ.</returns>
		public VspGrpcResponse? Request(VspGrpcRequest message, CancellationToken cancellationToken)
		{
			using var proxyTicket = proxy.Read(cancellationToken);
			// With no open connection the object is null here, so Request must only be called
			// after a successful Connect.
			return proxyTicket.Object.Request(message, cancellationToken);
		}
	}
}
