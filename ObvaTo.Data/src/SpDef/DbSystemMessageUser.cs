/*
 * Maps a row of the SystemMessageUser table, recording for one user and one DbSystemMessage a
 * priority and whether the message was confirmed, emailed and sent by SMS. The three composite
 * indexes all start with UserId and end with SystemMessageId. They serve lookups for one user by
 * confirmation state, or by priority with the email or SMS flag. No version check is made on save.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.DB;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;

namespace ObvaTo.Data.SpDef {
	// Persistent class for DbSystemMessageUser.
	[System.Reflection.ObfuscationAttribute(Exclude = true, ApplyToMembers = true)]
	[IndicesAttribute(@"UserId;IsConfirm;SystemMessageId", @"UserId;Priority;EmailDone;SystemMessageId", @"UserId;Priority;SmsDone;SystemMessageId"), PersistentAttribute(@"SystemMessageUser"), CustomAttribute(@"NotNull", @"SystemMessageId,UserId")]
	public class DbSystemMessageUser : XPLiteObject {
		int fId;
		[Key(true)]
		public int Id {
			get { return fId; }
			set { SetPropertyValue<int>(nameof(Id), ref fId, value); }
		}
		DbSystemMessage fSystemMessageId;
		[Association(@"DbSystemMessageUserReferencesDbSystemMessage")]
		public DbSystemMessage SystemMessageId {
			get { return fSystemMessageId; }
			set { SetPropertyValue<DbSystemMessage>(nameof(SystemMessageId), ref fSystemMessageId, value); }
		}
		int fUserId;
		/// <summary>
		/// UserId is a plain int, not a reference to a user object, so no association or collection
		/// is kept for it. The unique index iSystemMessageUser1 on this column and SystemMessageId
		/// allows one row per user per message.
		/// </summary>
		[Indexed(@"SystemMessageId", Name = @"iSystemMessageUser1", Unique = true)]
		public int UserId {
			get { return fUserId; }
			set { SetPropertyValue<int>(nameof(UserId), ref fUserId, value); }
		}
		int fPriority;
		public int Priority {
			get { return fPriority; }
			set { SetPropertyValue<int>(nameof(Priority), ref fPriority, value); }
		}
		/// <summary>
		/// IsConfirm, EmailDone and SmsDone default to false on a new row, and each is the second
		/// or third key of one of the class's indexes.
		/// </summary>
		bool fIsConfirm;
		public bool IsConfirm {
			get { return fIsConfirm; }
			set { SetPropertyValue<bool>(nameof(IsConfirm), ref fIsConfirm, value); }
		}
		bool fEmailDone;
		public bool EmailDone {
			get { return fEmailDone; }
			set { SetPropertyValue<bool>(nameof(EmailDone), ref fEmailDone, value); }
		}
		bool fSmsDone;
		public bool SmsDone {
			get { return fSmsDone; }
			set { SetPropertyValue<bool>(nameof(SmsDone), ref fSmsDone, value); }
		}
		public DbSystemMessageUser(Session session) : base(session) { }
		public override void AfterConstruction() { base.AfterConstruction(); }
	}
}
