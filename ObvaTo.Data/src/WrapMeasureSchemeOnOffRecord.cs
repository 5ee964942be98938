/*
 * Wraps a stored on/off record of a measure scheme as an editable interval with an OnOffType and
 * an OnOffKind. The constructor copies the fields from the database object, converting the stored
 * ints to enums, and SaveData writes them back as ints. SaveData expects args[0] to be the
 * DbMeasureScheme and args[1] the DbUser used for last-edit stamping. CompareTo orders records by
 * start, then end, then type, then kind.
 */
namespace ObvaTo.Data
{
    using System;
    using ObvaTo.Data.SpDef;
    using DevExpress.Xpo;

    public class WrapMeasureSchemeOnOffRecord : WrapObjectEx, IComparable, ISimpleTimeInterval
    {
        /// <summary>
        /// A typed view over the base Object. A base Object of another type makes the getter's cast
        /// throw InvalidCastException.
        /// </summary>
        new public DbMeasureSchemeOnOffRecord Object
        {
            get
            {
                return (DbMeasureSchemeOnOffRecord)base.Object;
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

        public OnOffTypeEnum OnOffType { get; set; }
        public OnOffKindEnum OnOffKind { get; set; }

        public WrapMeasureSchemeOnOffRecord(DbMeasureSchemeOnOffRecord obj)
            : base(obj)
        {
            if (Object != null)
            {
                PeriodStart = Object.PeriodStart;
                PeriodEnd = Object.PeriodEnd;
                OnOffType = (OnOffTypeEnum)Object.OnOffType;
                OnOffKind = (OnOffKindEnum)Object.OnOffKind;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            #region if (Deleted)
            if (IsRemoved)
            {
                // A removed record is deleted only on a normal save. Under saveAs it is skipped
                // and not copied.
                if (!saveAs)
                {
                    Delete();
                }
                return;
            }
            #endregion if (Deleted)

            #region if (SaveNew)
            // saveAs always builds a new database object with a fresh creation time and leaves the
            // previously loaded one unchanged.
            if (saveAs || Object == null)
            {
                Object = new DbMeasureSchemeOnOffRecord(session);
                Object.TimeCreateUtc = session.GetSystemTimeUtc();
            }
            #endregion if (SaveNew)

            #region if (Write data)
            Object.MeasureSchemeId = (DbMeasureScheme)args[0];
            Object.PeriodStart = PeriodStart;
            Object.PeriodEnd = PeriodEnd;
            Object.OnOffKind = (int)OnOffKind;
            Object.OnOffType = (int)OnOffType;
            #endregion if (Write data)

            #region if (UpdateLastEdit)
            // The editor and edit time are written only when session.IsObjectToSave reports true
            // for the object.
            if (session.IsObjectToSave(Object))
            {
                Object.UserIdLastEdit = (DbUser)args[1];
                Object.TimeLastEditUtc = session.GetSystemTimeUtc();
            }
            #endregion if (UpdateLastEdit)

            #region if (Save)
            // A UnitOfWork saves its objects on commit, so Save is called directly only for other
            // sessions.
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
            var other = (WrapMeasureSchemeOnOffRecord)obj;

            var view = PeriodStart.CompareTo(other.PeriodStart);
            if (view == 0)
            {
                #region IfNull
                // When the starts are equal, a null PeriodEnd (open interval) sorts before a set
                // one, and two null ends tie. A null or differently typed obj makes this method
                // return -1.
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

                // Type and then kind break ties only when both start and end are equal, compared
                // by their underlying enum values.
                if (view == 0)
                {
                    view = OnOffType.CompareTo(other.OnOffType);
                }

                if (view == 0)
                {
                    view = OnOffKind.CompareTo(other.OnOffKind);
                }
            }

            return view;
        }
    }
}
