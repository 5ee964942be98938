using System.Net.Sockets;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.TransportService
{
  /// <summary>
  /// Fixed default timings for sessions. The values come only from the constructor.
  /// </summary>
  internal class TsSessionProperties
  {
    #region SOCKET
    /// <summary>
    ///   Период таймаута для KeepAlive.
    /// </summary>
    internal uint TcpKeepAliveTime { get; private set; }
    /// <summary>
    ///   Период повторения для KeepAlive.
    /// </summary>
    internal uint TcpKeepAliveInterval { get; private set; }
    internal int CheckSocketConnectedTime { get; private set; }
    internal int TcpInputBufferLength { get; private set; }
    #endregion

    #region TIMES
    /// <summary>
    ///   Задержка перед InitRequest, пока устанавливается сессия.
    ///   1 секунда == 1000 мс. По умолчанию 7 с.
    /// </summary>
    internal int DelayBeforeInitRequest { get; private set; }
    /// <summary>
    ///   Максимальное время ошибочных попыток соединиться с СПД3.
    ///   Общее количество секунд. По умолчанию 120 с.
    /// </summary>
    internal int MaxSessionSilence { get; private set; }

    /// <summary>
    ///   Таймаут ожидания соединения по TCP/IP.
    ///   Общее количество секунд. По умолчанию 60 с.
    /// </summary>
    internal int MaxTcpConnectTime { get; private set; }
    /// <summary>
    ///   Таймаут ответа оборудования после InitRequest.
    ///   Общее количество секунд. По умолчанию 10 с.
    /// </summary>
    internal int MaxGprsWaitInitAnswer { get; private set; }
    /// <summary>
    ///   Таймаут между отправкой последнего запроса к журналу и ответом.
    ///   Общее количество секунд. По умолчанию 10 с.
    /// </summary>
    internal int MaxGprsWaitSwLogRows { get; private set; }
    /// <summary>
    ///   Общее количество секунд ожидания соединения по модему + время реакции модема.
    ///   По умолчанию 60 с.
    /// </summary>
    internal int MaxModemDialTime { get; private set; }
    /// <summary>
    ///   Время установления соединения по модему.
    ///   По умолчанию 20 с.
    /// </summary>
    internal int ModemDialTime { get; private set; }

    /// <summary>
    ///   Таймаут ожидания ВВОДА в регистр GPRS-порта после создания соединения.
    /// </summary>
    internal int MaxGprsWaitInputConnection { get; private set; }

    /// <summary>
    ///   Таймоут ожидания установки RTS =1 в асинхронном режиме. 
    /// </summary>
    internal int RtsWaitMillisecond { get; private set; }
    #endregion

    #region REQUESTS
    /// <summary>
    ///   Максимальное количество последовательных ошибочных запросов. 
    ///   По умолчанию 3.
    /// </summary>
    internal int MaxCountErrorRequests { get; private set; }
    /// <summary>
    /// Seconds, like the other timeouts in this group, going by the defaults beside them.
    /// </summary>
    internal int TimeOutSilenceProxying { get; private set; }
    internal int TimeOutConnectionToRedirectEndPoint { get; private set; }
    #endregion

    internal TsSessionProperties()
    {
      // Seconds; the comments on these two properties give their meaning.
      TcpKeepAliveTime = 30;
      TcpKeepAliveInterval = 10;
      // Максимально возможный размер выдаваемого массива при чтении потока сокета.
      TcpInputBufferLength = 2048;

      // Для периодической проверки доступности сокета.
      CheckSocketConnectedTime = 60; // Секунд;

      // Seconds, although the summary above mentions milliseconds.
      DelayBeforeInitRequest = 7;
      MaxSessionSilence = 120;
      MaxTcpConnectTime = 60;
      MaxGprsWaitInitAnswer = 10;
      MaxGprsWaitSwLogRows = 10;
      MaxModemDialTime = 60;
      ModemDialTime = 20;
      MaxGprsWaitInputConnection = 60;

      // Milliseconds, unlike the timings above.
      RtsWaitMillisecond = 100;

      MaxCountErrorRequests = 3;
      TimeOutSilenceProxying = 7;
      TimeOutConnectionToRedirectEndPoint = 8;
    }
  }
}
