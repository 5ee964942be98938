/*
 * Listens for TCP connections on a port on every local IPv4 address and hands each accepted socket
 * to subscribers of Accepted. The listening socket is kept in a LockObject, and Open, Close and
 * the accept callback each take its write ticket before touching it. Open starts one asynchronous
 * accept, and each completion starts the next one while the socket is still set, so accepting goes
 * on until Close clears the socket and raises Disconnected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Socket-сервер.
    /// </summary>
    internal class ListenSocket
    {
        /// <summary>
        /// Прослушивающий сокет.
        /// </summary>
        private readonly LockObject<Socket> SocketBag;

        public ListenSocket()
        {
            string name = "SocketBag";

            this.SocketBag = new LockObject<Socket>(name);
        }

        /// <summary>
        /// Источник события подключения клиента.
        /// </summary>
        internal event EventHandler<ListenSocketAcceptEventArgs> Accepted;

        /// <summary>
        /// Источник события разрыва соединения.
        /// </summary>
        internal event EventHandler Disconnected;

        /// <summary>
        /// Открытие соединения.
        /// </summary>
        /// <param name="port">Порт.</param>
        /// <returns>Удалось ли открыть соединение.</returns>
        internal Boolean Open(Int32 port)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                // A second Open without Close throws instead of replacing the live listener.
                if (ticket.Object != null)
                {
                    throw new InvalidOperationException();
                }

                try
                {
                    IPEndPoint ipEndPoint = new IPEndPoint(IPAddress.Any, port);

                    ticket.Object = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    ticket.Object.Bind(ipEndPoint);
                    // Up to 100 connections may wait in the system queue before they are accepted.
                    ticket.Object.Listen(100);

                    // Запускаем подключение.
                    ticket.Object.BeginAccept(this.TcpAcceptCallback, null);

                    return true;
                }
                catch
                {
                    // Failures such as an already used port land here: Close drops the half-built
                    // socket and raises Disconnected before false is returned.
                    this.Close();
                    return false;
                }
            }
        }

        /// <summary>
        /// Закрытие соединения.
        /// </summary>
        internal void Close()
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                if (ticket.Object != null)
                {
                    ticket.Object.CloseSafely();
                    ticket.Object = null;

                    this.Disconnected?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Событие произведения подключения.
        /// </summary>
        /// <param name="ar">Обработчик асинхронного ожидания завершения операции.</param>
        private void TcpAcceptCallback(IAsyncResult ar)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                // Close sets the socket to null, so an accept that completes after Close does
                // nothing.
                if (ticket.Object != null)
                {
                    // Errors from EndAccept or from an Accepted handler are swallowed, so one bad
                    // connection does not stop the accept loop.
                    try
                    {
                        // Закрепляем подключение.
                        Socket socket = ticket.Object.EndAccept(ar);

                        this.Accepted?.Invoke(this, new ListenSocketAcceptEventArgs(socket));
                    }
                    catch
                    {
                    }

                    // Re-arms the accept so the next client can connect.
                    try
                    {
                        // Запускаем прослушивание еще одной сессии.
                        ticket.Object.BeginAccept(this.TcpAcceptCallback, null);
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    /// <summary>
    /// The listener keeps no reference to the accepted socket, so the Accepted handler must use or
    /// close it.
    /// </summary>
    internal class ListenSocketAcceptEventArgs : EventArgs
    {
        internal Socket Socket { get; private set; }

        internal ListenSocketAcceptEventArgs(Socket socket)
        {
            Socket = socket;
        }
    }
}
