/*
 * Keeps an editable copy of one DbMeasureSchemeSeason record: the start time and three enum-typed
 * codes. The constructor copies them out of the record, and SaveData writes them back or deletes
 * the record. CompareTo orders seasons by start time, then season type, source type and confirm
 * type.
 */
using System;

using DevExpress.Xpo;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.MeasureSchemeSeason
{
    public class WrapMeasureSchemeSeason : WrapObjectEx, IComparable
    {
        #region Properties

        /// <summary>
        /// Hides the base Object with the concrete record type; the cast fails if the base holds
        /// some other type.
        /// </summary>
        public new DbMeasureSchemeSeason Object
        {
            get { return ((DbMeasureSchemeSeason)base.Object); }
            protected set { base.Object = value; }
        }

        public DateTime TimeStart { get; set; }

        public SeasonTypeEnum SeasonType { get; set; }

        public PollDataTypeEnum SourceType { get; set; }

        public SeasonConfirmEnum ConfirmType { get; set; }

        #endregion

        public WrapMeasureSchemeSeason(DbMeasureSchemeSeason obj)
            : base(obj)
        {
            // With no record, the properties keep their defaults: DateTime.MinValue and the zero
            // value of each enum.
            if (this.Object != null)
            {
                this.TimeStart = this.Object.TimeStart;
                this.SeasonType = (SeasonTypeEnum)this.Object.SeasonType;
                this.SourceType = (PollDataTypeEnum)this.Object.SourceType;
                this.ConfirmType = (SeasonConfirmEnum)this.Object.ConfirmType;
            }
        }

        /// <summary>
        /// args[0] must be the owning DbMeasureScheme, because every non-removed save assigns it.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (this.IsRemoved)
            {
                // A removed season saved with saveAs is skipped, so the source record survives and
                // the copy simply lacks it.
                if (!saveAs)
                {
                    this.Delete();
                }
            }
            else
            {
                // saveAs always builds a new record, so the record this wrapper was loaded from is
                // left unchanged.
                if (saveAs || this.Object == null)
                {
                    this.Object = new DbMeasureSchemeSeason(session);
                }
                this.Object.MeasureSchemeId = (DbMeasureScheme)args[0];
                this.Object.TimeStart = this.TimeStart;
                this.Object.SeasonType = (Int32)this.SeasonType;
                this.Object.SourceType = (Int32)this.SourceType;
                this.Object.ConfirmType = (int)ConfirmType;

                // XPO commits objects created in a UnitOfWork along with it; any other session
                // needs an explicit Save.
                if (!(session is UnitOfWork))
                {
                    session.Save(this.Object);
                }
            }
        }

        public int CompareTo(object obj)
        {
            // A null or different-typed argument returns -1, so this instance sorts before it.
            if (obj == null || obj.GetType() != this.GetType())
            {
                return (-1);
            }

            var other = (WrapMeasureSchemeSeason)obj;

            // Example: two seasons with the same start time and season types 1 and 2 compare by
            // SeasonType and give a negative result.
            var i = this.TimeStart.CompareTo(other.TimeStart);
            if (i == 0)
                i = this.SeasonType.CompareTo(other.SeasonType);
            if (i == 0)
                i = this.SourceType.CompareTo(other.SourceType);
            if (i == 0)
                i = this.ConfirmType.CompareTo(other.ConfirmType);

            return i;
        }
    }
}
