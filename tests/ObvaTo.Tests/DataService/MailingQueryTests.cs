using System;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Tests.Data;
using Xunit;

namespace ObvaTo.Tests.DataService
{
    public class MailingQueryTests
    {
        /// <summary>
        /// The mailing task's query (020 MailingEmailServiceTask) runs on PostgreSQL and returns the report-file
        /// messages never sent or sent longer than the retry interval ago.
        /// </summary>
        [Fact]
        public void MailingQueryReturnsDueMessages()
        {
            using var database = new PgTestDatabase();
            using (var setupProvider = database.CreateProvider())
                database.CreateSchemaWithTriggers(setupProvider);
            using var db = new VspDatabase(database.CreateProvider(), DataLayerTypeEnum.Simple);
            using var session = db.CreateUnitOfWork();
            var utcNow = DateTime.UtcNow;
            DbMailingMessage Message(DateTime? sentTime) => new DbMailingMessage(session) { Type = (int)MailingMessageTypeEnum.Email,
                SenderType = (int)MailingEndpointTypeEnum.System, RecipientType = (int)MailingEndpointTypeEnum.User, RecipientId = 1,
                ContentType = (int)MailingMessageContentTypeEnum.ReportFile, CreateTime = utcNow, SentTime = sentTime };
            var unsent = Message(null);
            var retry = Message(utcNow.AddMinutes(-20));
            Message(utcNow.AddMinutes(-5));
            session.CommitChanges();

            var retryInterval = TimeSpan.FromMinutes(15);
            var mailingMessages = session.Query<DbMailingMessage>().Where(c =>
                c.Type == (int)MailingMessageTypeEnum.Email &&
                c.SenderType == (int)MailingEndpointTypeEnum.System && c.SenderId == 0 &&
                c.RecipientType == (int)MailingEndpointTypeEnum.User &&
                c.IsDone == false &&
                (c.SentTime == null || c.SentTime.Value + retryInterval < utcNow) &&
                c.ContentType == (int)MailingMessageContentTypeEnum.ReportFile).OrderBy(c => c.CreateTime).Take(100).ToArray();

            Assert.Equal(new[] { unsent.Id, retry.Id }, mailingMessages.Select(c => c.Id).OrderBy(i => i));
        }
    }
}
