/*
 * Holds an editable snapshot of an equipment type variant's fields, so a form can change them
 * without touching the persistent object until SaveData. The constructor copies every field from
 * the stored object, or keeps defaults when given null for a new variant. SaveData then either
 * deletes the object, or creates one when saving as a copy or when none exists, and copies every
 * field back. Callers pass the owning equipment type as the first extra argument to attach the
 * variant to it.
 */
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Editable copy of an equipment type variant (DbEquipTypeModification); a null object stands
    /// for a variant not stored yet. SaveData writes it under the DbEquipType given as args[0].
    /// </summary>
    public class WrapEquipTypeModification : WrapObjectEx
    {
        /// <summary>
        /// Hides the base Object with its typed form. The setter is protected, so only this class
        /// or a subclass replaces the object, as SaveData does.
        /// </summary>
        public new DbEquipTypeModification Object
        {
            get => (DbEquipTypeModification)base.Object;
            protected set => base.Object = value;
        }

        public bool IsSystem { get; set; }
        public string Name { get; set; }
        public double? NominalDiameter { get; set; }
        public string AccuracyClass { get; set; }
        public double? RelativeAccuracy { get; set; }
        public double? Tmin { get; set; }
        public double? Tmax { get; set; }
        public double? Pmin { get; set; }
        public double? Pmax { get; set; }
        public double? Gvmin { get; set; }
        public double? Gvmax { get; set; }
        public double? Gmmin { get; set; }
        public double? Gmmax { get; set; }

        public WrapEquipTypeModification(DbEquipTypeModification obj) : base(obj)
        {
            if (obj == null)
                return;
            IsSystem = obj.IsSystem;
            Name = obj.Name;
            NominalDiameter = obj.NominalDiameter;
            AccuracyClass = obj.AccuracyClass;
            RelativeAccuracy = obj.RelativeAccuracy;
            Tmin = obj.Tmin;
            Tmax = obj.Tmax;
            Pmin = obj.Pmin;
            Pmax = obj.Pmax;
            Gvmin = obj.Gvmin;
            Gvmax = obj.Gvmax;
            Gmmin = obj.Gmmin;
            Gmmax = obj.Gmmax;
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed wrapper deletes its object only on a plain save. On save-as nothing is
            // written, so the variant is simply not copied.
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
                return;
            }
            // Save-as always creates a new object with a fresh GUID and leaves the original
            // untouched. A wrapper built from null also gets its object here.
            if (saveAs || Object == null)
                Object = new DbEquipTypeModification(session) { Guid = System.Guid.NewGuid().ToString("D") };
            // The owner is fetched again by key in the given session, so the reference belongs to
            // the same session as the saved object. Without this argument the existing owner is
            // kept.
            if (args.Length > 0 && args[0] is DbEquipType equipType)
                Object.EquipTypeId = session.GetObjectByKey<DbEquipType>(equipType.Id);
            Object.IsSystem = IsSystem;
            Object.Name = Name;
            Object.NominalDiameter = NominalDiameter;
            Object.AccuracyClass = AccuracyClass;
            Object.RelativeAccuracy = RelativeAccuracy;
            Object.Tmin = Tmin;
            Object.Tmax = Tmax;
            Object.Pmin = Pmin;
            Object.Pmax = Pmax;
            Object.Gvmin = Gvmin;
            Object.Gvmax = Gvmax;
            Object.Gmmin = Gmmin;
            Object.Gmmax = Gmmax;
        }

        /// <summary>
        /// Display text is the Name, null until one is set.
        /// </summary>
        public override string ToString() => Name;
    }
}
