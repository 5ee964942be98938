/*
 * Wraps a stored commercial-approval absence record as an editable time interval. The constructor
 * copies PeriodStart and PeriodEnd from the database object, callers edit those properties, and
 * SaveData writes them back. SaveData expects args[0] to be the owning DbMeasureScheme and args[1]
 * the DbUser recorded as last editor. CompareTo sorts records by start and then by end.
 */
namespace ObvaTo.Data
{
    using System;
    using ObvaTo.Data.SpDef;
    using DevExpress.Xpo;

    public class WrapMeasureSchemeCommercialApprovalAbsenceRecord : WrapObjectEx, IComparable, ISimpleTimeInterval
    {
        /// <summary>
        /// Hides the base Object behind a typed view. The getter casts, so a base Object of another
        /// type throws InvalidCastException.
        /// </summary>
        new public DbMeasureSchemeCommercialApprovalAbsenceRecord Object
        {
            get
            {
                return (DbMeasureSchemeCommercialApprovalAbsenceRecord)base.Object;
            }
            protected set
            {
                base.Object = value;
            }
        }

        #region ISimpleTimeInterval
        public DateTime PeriodStart { get; set; }
        public DateTime? PeriodEnd { get; set; }
        #endregion ISimpleTimeInterval

        public WrapMeasureSchemeCommercialApprovalAbsenceRecord(DbMeasureSchemeCommercialApprovalAbsenceRecord obj)
            : base(obj)
        {
            if (Object != null)
            {
                PeriodStart = Object.PeriodStart;
                PeriodEnd = Object.PeriodEnd;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            #region if (Deleted)
            if (IsRemoved)
            {
                // A removed record is deleted only on a normal save. With saveAs it is skipped, so
                // it is not carried into the new copy.
                if (!saveAs)
                {
                    Delete();
                }
                return;
            }
            #endregion if (Deleted)

            #region if (SaveNew)
            // With saveAs, a fresh database object is created and the existing one is left
            // untouched; its creation time comes from the session clock.
            if (saveAs || Object == null)
            {
                Object = new DbMeasureSchemeCommercialApprovalAbsenceRecord(session);
                Object.TimeCreateUtc = session.GetSystemTimeUtc();
            }
            #endregion if (SaveNew)

            #region if (Write data)
            Object.MeasureSchemeId = (DbMeasureScheme)args[0];
            Object.PeriodStart = PeriodStart;
            Object.PeriodEnd = PeriodEnd;
            #endregion if (Write data)

            #region if (UpdateLastEdit)
            // The last-editor fields are stamped only when session.IsObjectToSave reports true for
            // the object.
            if (session.IsObjectToSave(Object))
            {
                Object.UserIdLastEdit = (DbUser)args[1];
                Object.TimeLastEditUtc = session.GetSystemTimeUtc();
            }
            #endregion if (UpdateLastEdit)

            #region if (Save)
            // Inside a UnitOfWork the object is persisted when that unit commits, so an explicit
            // Save is issued only for other session types.
            if (!(session is UnitOfWork))
            {
                session.Save(Object);
            }
            #endregion if (Save)
        }

        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }
            var other = (WrapMeasureSchemeCommercialApprovalAbsenceRecord)obj;

            var view = PeriodStart.CompareTo(other.PeriodStart);
            if (view == 0)
            {
                #region IfNull
                // When the starts are equal, an open-ended record (null PeriodEnd) sorts before
                // one with an end. A null or differently typed obj makes this method return -1.
                if ((PeriodEnd == null && other.PeriodEnd == null))
                {
                    view = 0;
                }
                else if ((PeriodEnd != null && other.PeriodEnd == null))
                {
                    view = 1;
                }
                else if ((PeriodEnd == null && other.PeriodEnd != null))
                {
                    view = -1;
                }
                #endregion IfNull
                else
                {
                    view = PeriodEnd.Value.CompareTo(other.PeriodEnd.Value);
                }
            }

            return view;
        }
    }
}
