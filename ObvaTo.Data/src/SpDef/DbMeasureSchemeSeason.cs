/*
 * Records the season timeline of a measure scheme in table MeasureSchemeSeason. Each row marks a
 * TimeStart from which a SeasonType applies, along with integer source and confirmation codes. A
 * unique index over scheme and start time keeps one entry per instant per scheme. No end time is
 * stored, and the rows carry no order of their own.
 */
namespace ObvaTo.Data.SpDef {
    using System;
    using DevExpress.Xpo;

    [DevExpress.Xpo.OptimisticLockingAttribute("RowVersion")]
    [DevExpress.Xpo.CustomAttribute("NotNull", @"MeasureSchemeId")]
    [DevExpress.Xpo.PersistentAttribute("MeasureSchemeSeason")]
    [System.Reflection.Obfuscation]
    public class DbMeasureSchemeSeason : DevExpress.Xpo.XPLiteObject {
        private int fId;
        DbMeasureScheme fMeasureSchemeId;
        DateTime fTimeStart;
        int fSeasonType;
        int fSourceType;
        int fConfirmType;
        public DbMeasureSchemeSeason(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [DevExpress.Xpo.KeyAttribute(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The index is unique over MeasureSchemeId and TimeStart. Two seasons of the same scheme
        /// cannot start at the same instant, but different schemes can share a start time.
        /// </summary>
        [DevExpress.Xpo.IndexedAttribute("TimeStart", Name = @"iMeasureSchemeSeason1", Unique = true)]
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeSeasonReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
        /// <summary>
        /// TimeStart is a non-nullable DateTime, so an unset value is DateTime.MinValue rather than
        /// null.
        /// </summary>
        public DateTime TimeStart {
            get { return fTimeStart; }
            set { SetPropertyValue<DateTime>("TimeStart", ref fTimeStart, value); }
        }
        /// <summary>
        /// The three integer codes are stored as given, and this class checks no value range.
        /// </summary>
        public int SeasonType {
            get { return fSeasonType; }
            set { SetPropertyValue<int>("SeasonType", ref fSeasonType, value); }
        }
        public int SourceType {
            get { return fSourceType; }
            set { SetPropertyValue<int>("SourceType", ref fSourceType, value); }
        }
        public int ConfirmType {
            get { return fConfirmType; }
            set { SetPropertyValue<int>("ConfirmType", ref fConfirmType, value); }
        }
    }

}
