/*
 * Stores one modification of an equipment type, identified by a unique GUID string. It carries
 * nullable numeric limits, accuracy data and a system flag, and lists the equipment built to it.
 * Each modification belongs to one DbEquipType through a non-unique index, so one type can have
 * many modifications.
 */
using System;
using DevExpress.Xpo;

namespace ObvaTo.Data.SpDef {
    [
    Persistent("EquipTypeModification"),
    OptimisticLocking("RowVersion"),
    Custom("NotNull", "Name,Guid")
    ]
    [System.Reflection.Obfuscation]
    public class DbEquipTypeModification : XPLiteObject {
		int fId;
		/// <summary>
		/// Unique is false on purpose here: many modifications share one equipment type.
		/// </summary>
		[ Indexed(Name = "iEquipTypeModification", Unique = false), Association("DbEquipTypeModificationReferencesDbEquipType")]
		public DbEquipType EquipTypeId {
			get { return fEquipTypeId; }
			set { SetPropertyValue<DbEquipType>("EquipTypeId", ref fEquipTypeId, value); }
		}
		DbEquipType fEquipTypeId;
		/// <summary>
		/// Size(36) matches the hyphenated text form of a GUID, 32 hex digits plus 4 hyphens, and
		/// the unique index rejects a second row with the same string.
		/// </summary>
		[ Indexed(Name = "iEquipTypeModification2", Unique = true), Size(36)]
		public string Guid {
			get { return fGuid; }
			set { SetPropertyValue<string>("Guid", ref fGuid, value); }
		}
		string fGuid;
		public bool IsSystem {
			get { return fIsSystem; }
			set { SetPropertyValue<bool>("IsSystem", ref fIsSystem, value); }
		}
		bool fIsSystem;
		[ Size(80)]
		public string Name {
			get { return fName; }
			set { SetPropertyValue<string>("Name", ref fName, value); }
		}
		string fName;
		/// <summary>
		/// Nullable doubles let "not set" differ from a real zero; every numeric property below
		/// follows this pattern.
		/// </summary>
		public double? NominalDiameter {
			get { return fNominalDiameter; }
			set { SetPropertyValue<double?>("NominalDiameter", ref fNominalDiameter, value); }
		}
		double? fNominalDiameter;
		/// <summary>
		/// Size(4) limits the class to four characters.
		/// </summary>
		[ Size(4)]
		public string AccuracyClass {
			get { return fAccuracyClass; }
			set { SetPropertyValue<string>("AccuracyClass", ref fAccuracyClass, value); }
		}
		string fAccuracyClass;
		public double? RelativeAccuracy {
			get { return fRelativeAccuracy; }
			set { SetPropertyValue<double?>("RelativeAccuracy", ref fRelativeAccuracy, value); }
		}
		double? fRelativeAccuracy;
		/// <summary>
		/// Each minimum and maximum is its own nullable column, so either end of a range may be
		/// unset on its own.
		/// </summary>
		public double? Tmin {
			get { return fTmin; }
			set { SetPropertyValue<double?>("Tmin", ref fTmin, value); }
		}
		double? fTmin;
		public double? Tmax {
			get { return fTmax; }
			set { SetPropertyValue<double?>("Tmax", ref fTmax, value); }
		}
		double? fTmax;
		public double? Pmin {
			get { return fPmin; }
			set { SetPropertyValue<double?>("Pmin", ref fPmin, value); }
		}
		double? fPmin;
		public double? Pmax {
			get { return fPmax; }
			set { SetPropertyValue<double?>("Pmax", ref fPmax, value); }
		}
		double? fPmax;
		public double? Gvmin {
			get { return fGvmin; }
			set { SetPropertyValue<double?>("Gvmin", ref fGvmin, value); }
		}
		double? fGvmin;
		public double? Gvmax {
			get { return fGvmax; }
			set { SetPropertyValue<double?>("Gvmax", ref fGvmax, value); }
		}
		double? fGvmax;
		public double? Gmmin {
			get { return fGmmin; }
			set { SetPropertyValue<double?>("Gmmin", ref fGmmin, value); }
		}
		double? fGmmin;
		public double? Gmmax {
			get { return fGmmax; }
			set { SetPropertyValue<double?>("Gmmax", ref fGmmax, value); }
		}
		double? fGmmax;
		/// <summary>
		/// Equipment rows that point to this modification; XPO loads them lazily through the
		/// matching association.
		/// </summary>
		[ Association("DbEquipReferencesDbEquipTypeModification")]
		public XPCollection<DbEquip> Equips {
			get { return GetCollection<DbEquip>("Equips"); }
		}

        public DbEquipTypeModification(Session session) : base(session) { }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        [ Key(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
    }
}
