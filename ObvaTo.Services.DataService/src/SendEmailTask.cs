/*
 * Sends a test HTML email to the recipient in a client's send-email request on a background worker
 * thread, then reports the outcome to the client content. The constructor casts the request and
 * connects the work and completion handlers. Start runs the worker and Stop aborts it. The work
 * handler stores an error code as the thread result. The completion handler passes that code to
 * the content under a write lock unless the run was canceled.
 */
using System;
using System.Threading;

using MimeKit;

using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    internal class SendEmailTask : IServiceTask
    {
        // ---------- Автоматические свойства ----------

        /// <summary>
        /// Объект потока задачи.
        /// </summary>
        internal VspThread Worker { get; private set; }

        /// <summary>
        /// Контент, ассоциированный с текущей задачей.
        /// </summary>
        internal DsClientContent ClientContent { get; private set; }

        /// <summary>
        /// Запрос-контент, ассоциированный с текущей задачей.
        /// </summary>
        internal DsSendEmailRequestContent ClientRequest { get; private set; }

        // ---------- Конструктор(ы) и Деструктор(ы) ----------

        public SendEmailTask(DsClientContent clientContent)
        {
            ClientContent = clientContent;
            // The explicit cast makes the constructor throw InvalidCastException when the content
            // holds a non-null request of another type.
            ClientRequest = (DsSendEmailRequestContent)ClientContent.ContentRequest;
            // Формируем поток.
            Worker = new VspThread();
            Worker.Work += Worker_Work;
            Worker.Complete += Worker_Complete;
            Worker.Priority = ThreadPriority.Normal;
            Worker.ThreadName = string.Format("SendEmailTask");
        }

        // ---------- Методы ----------

        public void Start()
        {
            Worker.Run();
        }

        public void Stop()
        {
            Worker.Abort(true);
        }

        // ---------- Обработчики событий ----------

        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            ErrorEnum errorEnum = ErrorEnum.__Last;

            try
            {
                errorEnum = EmailHelper.SendEmail(ClientRequest.SmtpProperties,
                    ClientRequest.RecipientEmail, "Тест", "<h2>Тест отправки сообщения.</h2>",
                    true, e.CancellationToken);
            }
            catch (Exception ex)
            {
                // A failure without cancellation is logged and reported as InvalidRequest. After
                // cancellation the exception is rethrown, so no result is stored.
                if (!e.Cancel)
                {
                    Program.Log.Write(VspLogMessageType.Error,
                        "Ошибка в SendEmailTask", ex, true);

                    errorEnum = ErrorEnum.InvalidRequest;
                }
                else
                    throw;
            }
            e.Result = errorEnum;
        }

        private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // The type check skips runs that stored no ErrorEnum result. The write lock on the
            // content's locker keeps Complete from running alongside other users of that locker.
            if (!e.IsCanceled && e.Result is ErrorEnum && ClientContent != null)
                using (LockTicket.Create(ClientContent.Locker, LockTypeEnum.Write))
                    ClientContent.Complete((ErrorEnum)e.Result);
        }
    }
}
