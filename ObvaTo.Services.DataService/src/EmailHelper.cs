using System;
using System.Collections.Generic;
using MailKit;
using MimeKit;
using MailKit.Net.Smtp;
using MailKit.Security;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
	/// <summary>Класс помощник для работы с Email.  </summary>
	internal static class EmailHelper
	{
		/// <summary>Отправка Email сообщения.  </summary>
		/// <param name="sptmProps">Настройки доступа к публичному серверу SMTP.  </param>
		/// <param name="RecipientEmail">Адрес получателя.  </param>
		/// <param name="subject">Тема сообщения.  </param>
		/// <param name="bodyContent">Содержимое сообщения. Может быть обычным текстом или HTML-разметкой.  </param>
		/// <param name="isHtml">true - bodyContent содержит HTML-разметку.  </param>
		/// <param name="cancellationToken">Событие остановки выполнения задачи.  </param>
		/// <param name="attachments">Вложения к сообщению.  </param>
		/// <returns>Возвращает статус OK или ошибку выполнения.  </returns>
		internal static ErrorEnum SendEmail(SmtpProperties sptmProps, string RecipientEmail, string subject, string bodyContent, bool isHtml, CancellationToken cancellationToken = default, params MimeEntity[] attachments)
		{

			try
			{
				var message = new MimeMessage();
				message.From.Add(new MailboxAddress(sptmProps.SenderName, sptmProps.SenderEmail));
				message.To.Add(MailboxAddress.Parse(RecipientEmail));
				message.Subject = subject;
				BodyBuilder builder = new BodyBuilder();
				if (isHtml)
				{
					builder.HtmlBody = bodyContent;
				}
				else
				{
					builder.TextBody = bodyContent;
				}

				if (attachments != null && attachments.Length > 0)
				{
					builder.Attachments.AddRange(attachments);
				}


				message.Body = builder.ToMessageBody();

				using var smtp = new SmtpClient();
				//Ошибки сертификата допускаются только при отключенной проверке SSL
				smtp.ServerCertificateValidationCallback = (s, c, h, err) => err == System.Net.Security.SslPolicyErrors.None || VspGlobal.NoEmailSSL;
				if (VspGlobal.NoEmailSSL)
				{
					smtp.CheckCertificateRevocation = false;
				}
				// SecureSocketOptions.Auto lets MailKit pick SSL or STARTTLS from the port and
				// server abilities.
				smtp.Connect(sptmProps.Host, sptmProps.Port, SecureSocketOptions.Auto, cancellationToken);
				// Authentication is skipped when no user name is set; the stored password is
				// decrypted before use.
				if (!sptmProps.User.IsNullOrWhiteSpace())
				{
					smtp.Authenticate(sptmProps.User, sptmProps.Password.CryptStringToStringUTF8(true), cancellationToken);
				}
				smtp.Send(message, cancellationToken);
				smtp.Disconnect(true, default);
				return ErrorEnum.Ok;
			}
			catch (Exception exp)
			{
				// Cancellation is rethrown instead of turned into an error code.
				if (VspCommonHelper.IsCancelException(exp)) throw;
				Program.Log.Write(VspLogMessageType.Error, "Не удалось отправить Email.", exp, true);
				if (exp is System.Net.Sockets.SocketException se)
				{
					return ErrorEnum.ERROR_CONNECT_SMTP;
				}

				if (exp is AuthenticationException ae)
				{
					return ErrorEnum.ERROR_AUTH;
				}

				if (exp is SmtpCommandException sce)
				{

					// Rejected sender or recipient addresses map to ERROR_ADDR; every other SMTP
					// failure falls through to ERROR_SMTP.
					if (sce.ErrorCode == SmtpErrorCode.RecipientNotAccepted || sce.ErrorCode == SmtpErrorCode.SenderNotAccepted)
					{
						return ErrorEnum.ERROR_ADDR;
					}

				}

				return ErrorEnum.ERROR_SMTP;

			}

		}
	}
}
