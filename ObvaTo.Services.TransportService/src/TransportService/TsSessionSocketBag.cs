using System;
using System.Net.Sockets;

namespace ObvaTo.Services.TransportService
{
  /// <summary>
  /// Ties a socket to the session lock. Session is set up in the constructor and can be replaced
  /// later.
  /// </summary>
  internal class TsSessionSocketBag
  {
    internal LockObject<TsSession> Session { get; set; }
    internal Socket Socket { get; private set; }

    /// <summary>
    /// Имеет значение для режима ожидания входящих пакетов, true - важно, и должно существовать в памяти, false - сокет неважен - просто держим его для запроса
    /// Влияет только на условие продолжения выполнения в отдельном потоке
    /// </summary>
    internal bool SocketWasInited { get; set; }
    internal byte[] ReceiveBuffer { get; set; }

    internal TsSessionSocketBag(TsSession session, Socket socket)
    {
      // Both arguments are required. A null socket is only possible after CloseSafely.
      if (session == null) throw new ArgumentNullException(nameof(session));
      Session = new LockObject<TsSession>("SocketBag." + nameof(Session), session);
      Socket = socket ?? throw new ArgumentNullException(nameof(socket));
    }

    /// <summary>
    /// Can be called again: the second call sees a null Socket and does nothing.
    /// </summary>
    internal void CloseSafely()
    {
      if (Socket != null)
      {
        ServiceHelper.CloseSafely(Socket);
        Socket = null;
      }
    }
  }
}
