/*
 * Maps EquipSeason rows, each attaching a start time and three integer codes to one DbEquip:
 * season type, source type and confirmation type. No unique constraint is declared, so several
 * rows may share an equip. The non-unique iEquipSeason1 index on EquipId speeds looking them up.
 */
using DevExpress.Xpo;
using System;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("EquipSeason")]
    [Custom("NotNull", "EquipId")]
    public class DbEquipSeason : XPLiteObject
    {
        public DbEquipSeason(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        DbEquip fEquipId;
        [Indexed(Name = "iEquipSeason1")]
        [Association("DbEquipSeasonReferencesDbEquip")]
        public DbEquip EquipId
        {
            get { return fEquipId; }
            set { SetPropertyValue(nameof(EquipId), ref fEquipId, value); }
        }

        /// <summary>
        /// TimeStart is non-nullable, so a new row holds DateTime.MinValue until it is set.
        /// </summary>
        DateTime fTimeStart;
        public DateTime TimeStart
        {
            get { return fTimeStart; }
            set { SetPropertyValue(nameof(TimeStart), ref fTimeStart, value); }
        }

        /// <summary>
        /// A new row starts with zero in each of the three codes, because AfterConstruction sets
        /// none of them.
        /// </summary>
        int fSeasonType;
        public int SeasonType
        {
            get { return fSeasonType; }
            set { SetPropertyValue(nameof(SeasonType), ref fSeasonType, value); }
        }

        int fSourceType;
        public int SourceType
        {
            get { return fSourceType; }
            set { SetPropertyValue(nameof(SourceType), ref fSourceType, value); }
        }

        int fConfirmType;
        public int ConfirmType
        {
            get { return fConfirmType; }
            set { SetPropertyValue(nameof(ConfirmType), ref fConfirmType, value); }
        }
    }
}
