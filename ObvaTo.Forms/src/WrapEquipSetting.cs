/*
 * Wraps a DbEquipSetting for editing. The constructor copies the equipment id, start time and
 * property flags from the wrapped object. SkipCheck reads and writes one bit of those flags.
 * LoadData fills the list of setting values on demand from an XPO session.
 */
using DevExpress.Xpo;
using System.Linq;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class WrapEquipSetting : WrapObject
    {
        /// <summary>
        /// Hides the base Object with the typed DbEquipSetting by casting the base value, so a base
        /// object of another type makes the getter throw.
        /// </summary>
        public new DbEquipSetting Object
        {
            get { return (DbEquipSetting)base.Object; }
            protected set => base.Object = value;
        }

        public int EquipId { get; set; }

        public DateTime TimeStart { get; set; }

        public EquipSettingPropertyEnum Properies { get; set; }

        public bool SkipCheck
        {
            get { return Properies.HasFlag(EquipSettingPropertyEnum.SkipCheck); }

            set
            {
                // OR sets only the SkipCheck bit and AND with its complement clears only that bit,
                // so the other property flags stay as they were.
                if (value)
                    this.Properies |= EquipSettingPropertyEnum.SkipCheck;
                else
                    this.Properies &= ~EquipSettingPropertyEnum.SkipCheck;
            }
        }

        public List<WrapEquipSettingValue> EquipSettingValues = new List<WrapEquipSettingValue>();

        public WrapEquipSetting(DbEquipSetting obj) : base(obj)
        {
            if (Object != null)
            {
                EquipId = Object.EquipId.Id;
                TimeStart = Object.TimeStart;
                this.Properies = (EquipSettingPropertyEnum)Object.Properties;
            }
        }

        public override void LoadData(Session session)
        {
            // Once a load succeeds, later calls skip the query, so the list is not refreshed from
            // the session again.
            if (!IsDataLoaded)
            {
                if (Object != null)
                {
                    this.EquipSettingValues = session.Query<DbEquipSettingValue>().Where(c => c.EquipSettingId.Id == this.Object.Id).Select(c => new WrapEquipSettingValue(c)).ToList();

                    // The flag is set only when there was an object to query, so with a null
                    // Object each call tries again.
                    IsDataLoaded = true;
                }
            }
        }
    }
}
