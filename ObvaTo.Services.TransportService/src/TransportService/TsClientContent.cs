using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Класс создания задачи.
    /// </summary>
    internal class TsClientContent
    {
        /// <summary>
        /// Время создания задачи (в целях таймаута задачи).
        /// </summary>
        public DateTime CreationTime;

        /// <summary>
        /// Set when the object is created and never updated here.
        /// </summary>
        public DateTime lastTime = DateTime.Now;

        /// <summary>
        /// Идентификатор запроса.
        /// </summary>
        internal int Id { get; private set; }
        /// <summary>
        /// Обработчик задачи.
        /// </summary>
        internal TransportService Service { get; private set; }
        /// <summary>
        /// Текущее состояние.
        /// </summary>
        public TaskStateEnum State { get; set; }
        /// <summary>
        /// Ошибка.
        /// </summary>
        public ErrorEnum Error { get; set; }
        /// <summary>
        /// Известные сессии.
        /// </summary>
        public Dictionary<int, TsSession> KnownCommSessionIds;
        /// <summary>
        /// Запрос.
        /// </summary>
        internal TsRequestContentBase ContentRequest { get; private set; }
        /// <summary>
        /// Ids of the equipment the task works with.
        /// </summary>
        internal IEnumerable<int> EquipTaskIds => ContentRequest.Equips.Select(c => c.Id);
        /// <summary>
        /// Ответ.
        /// </summary>
        internal TsResponseContentBase ContentResponse { get; set; }
        /// <summary>
        /// Отправитель запроса. Чтобы вернуть ответ.
        /// </summary>
        internal VspMessageEndPoint Sender { get; set; }

        /// <summary>
        /// Событие для ожидания выполнения запроса.
        /// </summary>
        public ManualResetEventSlim CompleteEvent;

        /// <summary>
        /// Разрешение на посылку запроса с callback.
        /// </summary>
        public bool AllowCallback = true;
        

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="service"></param>
        /// <param name="id"></param>
        /// <param name="contentRequest"></param>
        public TsClientContent(TransportService service, int id, TsRequestContentBase contentRequest)
        {
            Service = service;
            Id = id;
            ContentRequest = contentRequest;
            // Starts as None with Undefined error until the transport layer updates it.
            State = TaskStateEnum.None;
            Error = ErrorEnum.Unknown;

            // Not signalled at creation, so a waiter blocks until the transport layer sets it.
            CompleteEvent = new ManualResetEventSlim();
            CreationTime = DateTime.Now;
        }

        /// <summary>
        /// Создает новую задачу для ожидания.
        /// </summary>
        public void StartNewWaiting()
        {
            // Reset before the new creation time is taken, so a waiter does not see the signal
            // from the earlier exchange.
            CompleteEvent.Reset();
            CreationTime = DateTime.Now;
        }

        /// <summary>
        /// Вывод XML ответа на клиентский запрос.
        /// </summary>
        public string GetValue()
        {
            // Returns null if building or serialising the response throws.
            string str = null;
            try
            {
                str = GetResponse().ToXml().ToString();
            }
            catch
            { }
            return str;
        }

        /// <summary>
        /// Создание ответного пакета.
        /// </summary>
        /// <returns></returns>
        public TsResponseContentBase GetResponse()
        {
            TsResponseContentBase response = new TsResponseContent();
            response.CommandType = this.ContentRequest.CommandType;
            // Every branch sets RequestId; the status and description commands, the device list and
            // the TCP port check also carry ComDevices or Sessions, and any other command echoes back
            // the request's own Requests list.
            switch (response.CommandType)
            {
                case TransportServiceCommandEnum.GetComDevices:
                    response.RequestId = this.Id;
                    break;
                case TransportServiceCommandEnum.GetSessions:
                    response.RequestId = this.Id;
                    break;
                case TransportServiceCommandEnum.GetSessionComDeviceStatuses:
                    response.RequestId = this.Id;
                    response.ComDevices = this.ComDevices;
                    break;
                case TransportServiceCommandEnum.GetLsSessionComDeviceStatuses:
                case TransportServiceCommandEnum.GetExportAdapterConfig:
                case TransportServiceCommandEnum.TcpPortFree:
                    response.RequestId = this.Id;
                    response.ComDevices = this.ComDevices;
                    break;
                case TransportServiceCommandEnum.GetSessionDescriptions:
                    response.RequestId = this.Id;
                    response.Sessions = this.Sessions;
                    break;
                default:
                    response.RequestId = this.Id;
                    response.Responses = this.ContentRequest.Requests;
                    break;
            }
            response.Error = Error;
            return response;
        }

        /// <summary>
        /// Создание ответного пакета.
        /// </summary>
        /// <returns></returns>
        public TsResponseContentBase GetResponse(RequestDef clientRequest)
        {
            TsResponseContentBase response;
            // если соединение
            if (ContentRequest.CommandType == TransportServiceCommandEnum.Connect)
            {
                var c = new TsConnectResponseContent();
                if (clientRequest != null)
                {
                    c.Responses.Add(clientRequest);
                }
                response = c;
            }
            // если поддержание соединения
            else if (ContentRequest.CommandType == TransportServiceCommandEnum.KeepAlive)
            {
                var c = new TsKeepAliveResponseContent();
                if (clientRequest != null)
                {
                    c.Responses.Add(clientRequest);
                }
                response = c;
            }
            else
            {
                var c = new TsResponseContent();
                c.CommandType = ContentRequest.CommandType;
                if (clientRequest != null)
                {
                    c.Responses.Add(clientRequest);
                }
                response = c;
            }
            response.RequestId = Id;
            response.Error = Error;
            return response;
        }

        /// <summary>
        /// Получить последний статус о сессии клиента с устройствами.
        /// </summary>
        /// <returns></returns>
        public string GetLastStatus(RequestDef myReq)
        {
            string result = null;

            var response = new TsResponseContent();
            response.RequestId = Id;
            response.Error = Error;
            response.RequestStatus = LastSentStatus.ToString();
            response.RequestStatusInfo = LastSentStatus.GetDescription();

            // As in GetValue, a serialisation failure gives null instead of throwing.
            try
            {
                result = response.ToXml().ToString();
            }
            catch
            { }

            return result;
        }
       /// <summary>
       /// Отосланный статус: Success если Results и Responses пустой
       /// </summary>
        public TsSessionStateEnum LastSentStatus;
        /// <summary>
        /// Stays null until set from outside, so GetResponse can pass a null ComDevices.
        /// </summary>
        public List<DeviceDescription> ComDevices;
        public List<SessionDef> Sessions = new List<SessionDef>();
    }
}
