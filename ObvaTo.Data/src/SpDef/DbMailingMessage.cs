/*
 * Records one message between a sender and a recipient in the MailingMessage table. The sender,
 * the recipient and the content are each given as a type code plus an integer id. CreateTime and
 * the flags are set on the record, while SentTime, SentError and SentRetryCount are nullable and
 * stay null until something assigns them. MergeGroupId and IsAllowMerge are plain columns with no
 * logic here. The RowVersion check means that two processes updating the same message do not
 * silently overwrite each other, because the stale save raises a locking error.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("MailingMessage"), OptimisticLocking("RowVersion")]
    public class DbMailingMessage : XPLiteObject
    {
        int fId;
        [Key(true)]
        public int Id
{
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        int fType;
        /// <summary>
        /// This is a non-unique composite index in the listed column order. A lookup can use it
        /// only when it filters from the left, for example on Type, SenderType and SenderId, but
        /// not on SenderId alone.
        /// </summary>
        [Indexed(@"SenderType;SenderId;RecipientType;RecipientId;IsDone;CreateTime;ContentType", Name="iMailingMessage1")]
        public int Type
        {
            get { return fType; }
            set { SetPropertyValue<int>(nameof(Type), ref fType, value); }
        }
        /// <summary>
        /// Sender, recipient and content are stored as type codes with ids rather than object
        /// references, so no association ties them to other tables and an id that points at nothing
        /// is not caught here.
        /// </summary>
        int fSenderType;
        public int SenderType
        {
            get { return fSenderType; }
            set { SetPropertyValue<int>(nameof(SenderType), ref fSenderType, value); }
        }
        int fSenderId;
        public int SenderId
        {
            get { return fSenderId; }
            set { SetPropertyValue<int>(nameof(SenderId), ref fSenderId, value); }
        }
        int fRecipientType;
        public int RecipientType
        {
            get { return fRecipientType; }
            set { SetPropertyValue<int>(nameof(RecipientType), ref fRecipientType, value); }
        }
        int fRecipientId;
        public int RecipientId
        {
            get { return fRecipientId; }
            set { SetPropertyValue<int>(nameof(RecipientId), ref fRecipientId, value); }
        }
        int fContentType;
        public int ContentType
        {
            get { return fContentType; }
            set { SetPropertyValue<int>(nameof(ContentType), ref fContentType, value); }
        }
        int fContentId;
        public int ContentId
        {
            get { return fContentId; }
            set { SetPropertyValue<int>(nameof(ContentId), ref fContentId, value); }
        }
        DateTime fCreateTime;
        public DateTime CreateTime
        {
            get { return fCreateTime; }
            set { SetPropertyValue<DateTime>(nameof(CreateTime), ref fCreateTime, value); }
        }
        bool fIsAllowMerge;
        public bool IsAllowMerge
        {
            get { return fIsAllowMerge; }
            set { SetPropertyValue<bool>(nameof(IsAllowMerge), ref fIsAllowMerge, value); }
        }
        bool fIsDone;
        public bool IsDone
        {
            get { return fIsDone; }
            set { SetPropertyValue<bool>(nameof(IsDone), ref fIsDone, value); }
        }
        /// <summary>
        /// Nullable, so "no error recorded" (null) is distinct from every code, including 0.
        /// </summary>
        int? fSentError;
        public int? SentError
        {
            get { return fSentError; }
            set { SetPropertyValue<int?>(nameof(SentError), ref fSentError, value); }
        }
        DateTime? fSentTime;
        public DateTime? SentTime
        {
            get { return fSentTime; }
            set { SetPropertyValue<DateTime?>(nameof(SentTime), ref fSentTime, value); }
        }
        /// <summary>
        /// A byte holds 0 to 255, so this retry count cannot store a value above 255.
        /// </summary>
        byte? fSentRetryCount;
        public byte? SentRetryCount
        {
            get { return fSentRetryCount; }
            set { SetPropertyValue<byte?>(nameof(SentRetryCount), ref fSentRetryCount, value); }
        }
        /// <summary>
        /// Not nullable, so a message that is never given a group stores 0.
        /// </summary>
        int fMergeGroupId;
        public int MergeGroupId
        {
            get { return fMergeGroupId; }
            set { SetPropertyValue<int>(nameof(MergeGroupId), ref fMergeGroupId, value); }
        }

        public DbMailingMessage(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
