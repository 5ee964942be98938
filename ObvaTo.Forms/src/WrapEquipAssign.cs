using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using System.Windows.Forms;
using ObvaTo.Data;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public class WrapEquipAssignField:WrapObject
    {
        /// <summary>
        /// Casts the base object, so a null object reads as null, but a non-null object of another
        /// type makes this getter throw.
        /// </summary>
        public new DbEquipAssignField Object
        {
            get => (DbEquipAssignField)base.Object;
            protected set => base.Object = value;
        }

        internal string Name { get; set; }
        internal double? TotalCounter { get; set; }

        internal TableFieldInfo TableFieldInfo { get; set; }
        internal TableIntegrator TableIntegrator { get; set; }
        internal TableIntegratorBag TableIntegratorBagTotal { get; set; }


        /// <summary>
        /// Copies Name and TotalCounter only when a record is wrapped; with null they stay null,
        /// and the table properties are never set here.
        /// </summary>
        internal WrapEquipAssignField(DbEquipAssignField obj) : base(obj)
        {
            if (Object != null)
            {
                Name = Object.Name;
                TotalCounter = Object.TotalCounter;
            }
        }
    }

    public class WrapEquipAssign:WrapObject
    {
        public new DbEquipAssign Object
        {
            get => (DbEquipAssign)base.Object;
            protected set => base.Object = value;
        }

        public int EquipId { get; set; }
        public DateTime TimeStart { get; set; }

        /// <summary>
        /// Starts empty so callers can iterate before LoadData, which replaces the whole list
        /// rather than appending to it.
        /// </summary>
        public List<WrapEquipAssignField> EquipAssignFields = new List<WrapEquipAssignField>();

        /// <summary>
        /// With a null record, EquipId stays 0 and TimeStart stays DateTime.MinValue.
        /// </summary>
        public WrapEquipAssign(DbEquipAssign obj) : base(obj)
        {
            if (Object != null)
            {
                EquipId = Object.EquipId.Id;
                TimeStart = Object.TimeStart;
            }
        }

        public override void LoadData(Session session)
        {
            // IsDataLoaded makes the query run once; with a null Object the flag stays false, so a
            // later call tries again.
            if (IsDataLoaded == false)
            {
                if (Object != null)
                {
                    // Selects the fields whose EquipAssignId matches this assignment's Id and
                    // wraps each in its own WrapEquipAssignField.
                    EquipAssignFields = session.Query<DbEquipAssignField>().Where(c => c.EquipAssignId.Id == Object.Id).Select(c => new WrapEquipAssignField(c)).ToList();

                    IsDataLoaded = true;
                }
            }
        }
    }
}
