using System;
using System.Threading;
using ObvaTo;

#nullable enable

namespace ObvaTo.Services.AppService
{
	/// <summary>
	/// Данные, связанные с ответом прокси-объекта.
	/// </summary>
	public class VspProxyServiceResponseEventArgs : EventArgs
	{
		/// <summary>
		/// Ответ от сервера.
		/// </summary>
		public VspGrpcResponse Message { get; private set; }

		/// <summary>
		/// Маркер отмены операции.
		/// </summary>
		public CancellationToken CancellationToken { get; private set; }

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="message">Сообщение от сервера.</param>
		/// <param name="cancellationToken">Маркер отмены операции.</param>
		public VspProxyServiceResponseEventArgs(VspGrpcResponse message, CancellationToken cancellationToken)
		{
			Message = message;
			// Handlers can pass the token on to work that should stop when this operation is
			// cancelled.
			CancellationToken = cancellationToken;
		}
	}
}
