using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    /// <summary>
    /// Socket-клиент.
    /// </summary>
    internal class ClientSocket
    {
        /// <summary>
        /// Сокет.
        /// </summary>
        private readonly LockObject<Socket> SocketBag;

        internal ClientSocket()
        {
            string name = "SocketBag";

            this.SocketBag = new LockObject<Socket>(name);

            // Replies arrive in chunks of at most InputBufferSize (2048) bytes; each chunk is
            // appended to InputStream, which keeps growing across replies.
            this.InputBuffer = new byte[ClientSocket.InputBufferSize];
            this.InputStream = new MemoryStream();
        }

        /// <summary>
        /// Wraps a socket that is already connected, such as one handed out by ListenSocket;
        /// Connect() would then throw because the socket is set.
        /// </summary>
        internal ClientSocket(Socket socket) : this()
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                ticket.Object = socket;
            }
        }

        /// <summary>
        /// Источник события установки связи с сервером.
        /// </summary>
        internal event EventHandler Connected;

        /// <summary>
        /// Источник события разрыва связи с сервером.
        /// </summary>
        internal event EventHandler Disconnected;

        /// <summary>
        /// Источник события принятия ответа от сервера.
        /// </summary>
        internal event EventHandler<ClientSocketResponseEventArgs> Response;

        /// <summary>
        /// Подключиться к серверу.
        /// </summary>
        /// <param name="url">Сетевой адрес сервера.</param>
        /// <param name="port">Порт сервера.</param>
        /// <returns>Удалось ли обратиться к серверу.</returns>
        internal bool Connect(string url, int port)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                // A ClientSocket connects only once while open; Close() must run before Connect is
                // called again.
                if (ticket.Object != null)
                {
                    throw new InvalidOperationException();
                }

                try
                {
                    ticket.Object = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    // Keep-alive lets a silently dropped link be noticed while no request is in
                    // flight, which then surfaces as a receive failure and Disconnected.
                    ticket.Object.SetKeepAlive(true, 30u, 10u);
                    // Only name resolution and starting the connect happen here, so true means the
                    // attempt was started; success or failure arrives later as Connected or
                    // Disconnected.
                    ticket.Object.BeginConnect(Dns.GetHostAddresses(url), port, this.TcpConnectCallback, this);
                    return true;
                }
                catch
                {
                    // The socket created above is dropped without being closed, and Disconnected
                    // is not raised because no connection was made.
                    ticket.Object = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Закрыть соединение.
        /// </summary>
        internal void Close()
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                if (ticket.Object != null)
                {
                    ticket.Object.CloseSafely();
                    ticket.Object = null;

                    // Disconnected is raised only when a socket was actually open, so calling
                    // Close() again raises nothing more.
                    this.Disconnected?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Отправить запрос на сервер.
        /// </summary>
        /// <param name="request">Запрос.</param>
        /// <returns>Удалось ли отправить запрос.</returns>
        internal bool Send(Byte[] request)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                try
                {
                    // Отправляем запрос.
                    ticket.Object.Send(request);
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex.IsCancelException())
                    {
                        throw;
                    }
                    else
                    {
                        // Закрываем Socket.
                        this.Close();
                        return false;
                    }
                }
            }
        }

        /// <summary>
        /// Принять ответ от сервера.
        /// </summary>
        /// <returns>Удалось ли принять ответ.</returns>
        internal bool Receive()
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                try
                {
                    ticket.Object.BeginReceive(this.InputBuffer, 0, this.InputBuffer.Length, SocketFlags.None, this.TcpReceiveCallback, this);
                    return true;
                }
                catch (Exception ex)
                {
                    if (ex.IsCancelException())
                    {
                        throw;
                    }
                    else
                    {
                        // Закрываем Socket и вызываем событие разрыва связи.
                        this.Close();
                        return false;
                    }
                }
            }
        }

        #region Обработка событий

        /// <summary>
        /// Обработка подключения.
        /// </summary>
        /// <param name="ar">Результат ассинхронной операции.</param>
        private void TcpConnectCallback(IAsyncResult ar)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                // The socket is null if Close() ran before the connect completed; the callback
                // then does nothing and raises no event.
                if (ticket.Object != null)
                {
                    try
                    {
                        // Закрепляем подключение.
                        ticket.Object.EndConnect(ar);
                        // Запускаем прием ответа.
                        this.Receive();
                        // Вызываем событие установки связи.
                        this.Connected?.Invoke(this, EventArgs.Empty);
                    }
                    catch (Exception ex)
                    {
                        // Cancel exceptions are rethrown from every catch here so they are not
                        // turned into a disconnect.
                        if (ex.IsCancelException())
                        {
                            throw;
                        }
                        else
                        {
                            // Закрываем Socket и вызываем событие разрыва связи.
                            this.Close();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Обработка приема ответа.
        /// </summary>
        /// <param name="ar">Результат ассинхронной операции.</param>
        private void TcpReceiveCallback(IAsyncResult ar)
        {
            using (LockTicket<Socket> ticket = this.SocketBag.Write())
            {
                if (ticket.Object != null)
                {
                    try
                    {
                        // Закрепляем получение.
                        Int32 receiveByteCount = ticket.Object.EndReceive(ar);

                        // A zero-byte completion means the remote side closed the connection, so
                        // it is handled as a disconnect, not as an empty reply.
                        if (receiveByteCount > 0)
                        {
                            // Записываем полученные данные в поток.
                            this.InputStream.Write(this.InputBuffer, 0, receiveByteCount);

                            // Вызываем событие приема ответа.
                            this.Response?.Invoke(this, new ClientSocketResponseEventArgs(this.InputStream));
                        }
                        else
                        {
                            // Соединение закрыто удаленной стороной.
                            this.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        if (ex.IsCancelException())
                        {
                            throw;
                        }
                        else
                        {
                            // Закрываем Socket и вызываем событие разрыва связи.
                            this.Close();
                        }
                    }

                    // Close() above sets the socket to null, so the next receive is only queued
                    // while the connection is still open.
                    if (ticket.Object != null)
                    {
                        // Запускаем прием следующего ответа.
                        this.Receive();
                    }
                }
            }
        }

        #endregion

        #region Вспомогательные поля

        /// <summary>
        /// Размер входного буфера.
        /// </summary>
        private const Int32 InputBufferSize = 2048;
        /// <summary>
        /// Входной буфер.
        /// </summary>
        private readonly byte[] InputBuffer;
        /// <summary>
        /// Поток для входного буфера.
        /// </summary>
        private readonly MemoryStream InputStream;

        #endregion
    }

    /// <summary>
    /// Данные принятия ответа от сервера.
    /// </summary>
    internal class ClientSocketResponseEventArgs : EventArgs
    {
        /// <summary>
        /// Поток с полученными данными.
        /// </summary>
        internal MemoryStream Stream { get; private set; }

        internal ClientSocketResponseEventArgs(MemoryStream stream)
        {
            this.Stream = stream;
        }
    }

    internal static class SocketExtensions
    {
        /// <summary>
        /// TCP keep-alive, times in seconds.
        /// </summary>
        internal static void SetKeepAlive(this Socket socket, bool on, uint keepAliveTime, uint keepAliveInterval)
        {
            var values = new byte[12];
            BitConverter.GetBytes(on ? 1u : 0u).CopyTo(values, 0);
            BitConverter.GetBytes(keepAliveTime * 1000).CopyTo(values, 4);
            BitConverter.GetBytes(keepAliveInterval * 1000).CopyTo(values, 8);
            socket.IOControl(IOControlCode.KeepAliveValues, values, null);
        }
    }
}
