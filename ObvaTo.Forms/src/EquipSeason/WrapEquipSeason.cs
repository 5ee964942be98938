/*
 * Wraps one stored equipment season entry, meaning a start time with season, source and
 * confirmation kinds, as editable properties. The constructor copies from the database object, and
 * SaveData writes back or deletes. CompareTo sorts entries chronologically.
 */
using System;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms.EquipSeason
{
    public class WrapEquipSeason : WrapObjectEx, IComparable
    {
        public new DbEquipSeason Object
        {
            get => (DbEquipSeason)base.Object;
            protected set => base.Object = value;
        }

        public EquipTypeInfo EquipTypeInfo { get; set; }

        public DateTime TimeStart { get; set; }

        public SeasonTypeEnum SeasonType { get; set; }
        public ReportDataSourceEnum SourceType { get; set; }

        public SeasonConfirmEnum ConfirmType { get; set; }


        public WrapEquipSeason(DbEquipSeason obj)
            : base(obj)
        {
            if (Object != null)
            {
                // Requires the loaded object's EquipId and its equipment type to be set, since the
                // type code is read through them.
                EquipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)Object.EquipId.EquipTypeId.Code);
                TimeStart = Object.TimeStart;
                SeasonType = (SeasonTypeEnum)Object.SeasonType;
                SourceType = (ReportDataSourceEnum)Object.SourceType;
                ConfirmType = (SeasonConfirmEnum)Object.ConfirmType;
            }
        }

        /// <summary>
        /// args[0] must be the owning DbEquip. A removed wrapper saved as a copy is neither deleted
        /// nor written.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs) // При созданиии копии объект удалять не нужно.
                {
                    Delete();
                    return;
                }
            }
            else
            {
                // A copy or a never-saved wrapper gets a new row, so the loaded row stays
                // unchanged when saving as a copy.
                if (saveAs || Object == null)
                {
                    Object = new DbEquipSeason(session);
                }

                Object.EquipId = (DbEquip)args[0];
                Object.TimeStart = TimeStart;
                Object.SeasonType = (int)SeasonType;
                Object.SourceType = (int)SourceType;
                Object.ConfirmType = (int)ConfirmType;
                // Only a plain Session needs an explicit Save, because a UnitOfWork writes tracked
                // objects when it commits.
                if (!(session is UnitOfWork))
                {
                    session.Save(Object);
                }
            }
        }

        /// <summary>
        /// Uses an exact runtime type check, so a subclass instance or null compares as -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
            {
                return -1;
            }

            var item = (WrapEquipSeason)obj;

            // Ties on start time fall through to season type, then source type, then confirmation
            // type, each compared by enum value. Two entries starting at the same moment with
            // season values 0 and 1 order the 0 first.
            var ret = TimeStart.CompareTo(item.TimeStart);
            if (ret == 0)
            {
                ret = SeasonType.CompareTo(item.SeasonType);
            }

            if (ret == 0)
            {
                ret = SourceType.CompareTo(item.SourceType);
            }

            if (ret == 0)
            {
                ret = ConfirmType.CompareTo(item.ConfirmType);
            }

            return ret;
        }
    }
}
