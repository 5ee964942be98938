using System;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
	/// <summary>Класс помощник для работы с SMS-шлюзами.  </summary>
	internal static class SmsHelper
	{
		/// <summary>Отправка SMS-сообщения.  </summary>
		/// <param name="SystemNodeId">Id Системы.  </param>
		/// <param name="Client">Клиент службы транспорта.  </param>
		/// <param name="smsProps">Настройки SMS-шлюза.  </param>
		/// <param name="RecipientPhone">Номер телефона получателя.  </param>
		/// <param name="textMessage">Текст сообщения.  </param>
		/// <param name="cancellationToken">Событие остановки задачи.  </param>
		/// <returns>Ответ транспортной службы на запрос отправки SMS-сообщения.  </returns>
		internal static VspContentResponse SendSms(int SystemNodeId, global::VspServiceClientCallback Client, SmsProperties smsProps, string RecipientPhone, string textMessage, CancellationToken cancellationToken)
		{
			TsRequestContent reqContent = null;
			reqContent = new TsControlModemRequestContent
			{
				CommandType = TransportServiceCommandEnum.COMMAND_CONTROL_MODEM,
				ParamEvents = ResponseEventTypeEnum.Connections,
				MessageSmsPartCount = smsProps.MessageSmsPartCount
			};
			GroupConnectionDef tsConn = new GroupConnectionDef();
			tsConn.Type = ConnectionTypeEnum.Sms;
			tsConn.ComPortName = smsProps.PortName;
			tsConn.ModemId = smsProps.ModemId;
			tsConn.ModemPoolId = smsProps.ModemPoolId;
			tsConn.ComSpeed = smsProps.PortSpeed;
			tsConn.PhoneNumber = RecipientPhone;
			// The connection timeout is fixed at 30 for every send.
			tsConn.TimeOut = 30;
			reqContent.GroupConnections.Add(tsConn);
			RequestDef tsReq = new RequestDef();
			tsReq.RequestType = RequestTypeEnum.SMS_SEND;
			tsReq.Value = textMessage;
			// A random channel number from 0 to int.MaxValue - 1 tags this request; the shared
			// Random is not locked, so concurrent callers share one instance.
			tsReq.ChannelNumber = rnd.Next(0, int.MaxValue);
			reqContent.Requests.Add(tsReq);
			VspGrpcRequest rqSendSMS = new VspGrpcRequest();
			rqSendSMS.SenderType = VspMessageEndPointTypeEnum.DataService;
			rqSendSMS.SenderSystemNodeId = SystemNodeId;
			rqSendSMS.RecipientType = VspMessageEndPointTypeEnum.TransportService;
			// Sender and recipient are the same system node: the request goes from this service to
			// that node's transport service.
			rqSendSMS.RecipientSystemNodeId = SystemNodeId;
			rqSendSMS.AllowCallback = true;
			rqSendSMS.SetData(reqContent);
			VspGrpcResponse reaSendSMS = Client.Request(rqSendSMS, cancellationToken);
			// The transport reply is unpacked as VspContentResponse; a failed request surfaces as
			// whatever Client.Request throws.
			VspContentResponse data = reaSendSMS.GetData<VspContentResponse>();
			return data;
		}

		/// <summary>Чтение принятых SMS-сообщений.  </summary>
		/// <param name="SystemNodeId">Id Системы.  </param>
		/// <param name="Client">Клиент службы транспорта.  </param>
		/// <param name="smsProps">Настройки SMS-шлюза.  </param>
		/// <param name="cancellationToken">Событие остановки задачи.  </param>
		/// <returns>Ответ транспортной службы на запрос на чтение принятых SMS-сообщений.  </returns>
		internal static VspContentResponse ReadSms(int SystemNodeId, global::VspServiceClientCallback Client, SmsAssvProperties smsProps, CancellationToken cancellationToken)
		{
			TsRequestContent reqContent = null;
			reqContent = new TsControlModemRequestContent
			{
				CommandType = TransportServiceCommandEnum.COMMAND_CONTROL_MODEM,
				ParamEvents = ResponseEventTypeEnum.Connections
			};
			GroupConnectionDef tsConn = new GroupConnectionDef();
			tsConn.Type = ConnectionTypeEnum.Sms;
			// Reading uses only port name and speed; modem and pool ids are not set, unlike in
			// SendSms.
			tsConn.ComPortName = smsProps.PortName;
			tsConn.ComSpeed = smsProps.PortSpeed;
			tsConn.TimeOut = 30;
			reqContent.GroupConnections.Add(tsConn);
			RequestDef tsReq = new RequestDef();
			tsReq.RequestType = RequestTypeEnum.SMS_READ;
			tsReq.ChannelNumber = rnd.Next(0, int.MaxValue);
			reqContent.Requests.Add(tsReq);
			VspGrpcRequest rqSendSMS = new VspGrpcRequest();
			rqSendSMS.SenderType = VspMessageEndPointTypeEnum.DataService;
			rqSendSMS.SenderSystemNodeId = SystemNodeId;
			rqSendSMS.RecipientType = VspMessageEndPointTypeEnum.TransportService;
			rqSendSMS.RecipientSystemNodeId = SystemNodeId;
			rqSendSMS.AllowCallback = true;
			rqSendSMS.SetData(reqContent);
			VspGrpcResponse reaSendSMS = Client.Request(rqSendSMS, cancellationToken);
			VspContentResponse data = reaSendSMS.GetData<VspContentResponse>();
			return data;
		}

		/// <summary>Генератор случайных чисел.  </summary>
		private static Random rnd = new Random();
	}
}
