/*
 * Stores one custom property entry of a measure scheme as a row of table
 * MeasureSchemeCustomProperty, mapped by XPO through a Session. Each row links a DbMeasureScheme
 * to a DbCustomProperty and can carry a DbCustomPropertyValue reference as well as a free-form
 * text Value. Every setter goes through SetPropertyValue, which raises the change notifications
 * the session relies on when it commits.
 */
namespace ObvaTo.Data.SpDef {
    using DevExpress.Xpo;

    /// <summary>
    /// RowVersion is the optimistic lock column, so a commit fails if another session changed the
    /// row after this one loaded it.
    /// </summary>
    [DevExpress.Xpo.OptimisticLockingAttribute("RowVersion")]
    [DevExpress.Xpo.CustomAttribute("NotNull", @"MeasureSchemeId,CustomPropertyId")]
    [DevExpress.Xpo.PersistentAttribute("MeasureSchemeCustomProperty")]
    [System.Reflection.Obfuscation]
    public class DbMeasureSchemeCustomProperty : DevExpress.Xpo.XPLiteObject, IObjectCustomProperty {
        private int fId;
        DbMeasureScheme fMeasureSchemeId;
        DbCustomProperty fCustomPropertyId;
        DbCustomPropertyValue fCustomPropertyValueId;
        string fValue;
        public DbMeasureSchemeCustomProperty(DevExpress.Xpo.Session session)
            : base(session) {
        }
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        /// <summary>
        /// The database generates the key on insert, so Id stays 0 on a new object until it is
        /// saved.
        /// </summary>
        [DevExpress.Xpo.KeyAttribute(true)]
        public int Id {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        /// <summary>
        /// The unique index spans MeasureSchemeId and CustomPropertyId, so a scheme holds at most
        /// one row per custom property; saving a second row for the same pair fails.
        /// </summary>
        [DevExpress.Xpo.IndexedAttribute("CustomPropertyId", Name = @"iMeasureSchemeCustomProperty1", Unique = true)]
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeCustomPropertyReferencesDbMeasureScheme")]
        public DbMeasureScheme MeasureSchemeId {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>("MeasureSchemeId", ref fMeasureSchemeId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeCustomPropertyReferencesDbCustomProperty")]
        public DbCustomProperty CustomPropertyId {
            get { return fCustomPropertyId; }
            set { SetPropertyValue<DbCustomProperty>("CustomPropertyId", ref fCustomPropertyId, value); }
        }
        [DevExpress.Xpo.AssociationAttribute("DbMeasureSchemeCustomPropertyReferencesDbCustomPropertyValue")]
        public DbCustomPropertyValue CustomPropertyValueId {
            get { return fCustomPropertyValueId; }
            set { SetPropertyValue<DbCustomPropertyValue>("CustomPropertyValueId", ref fCustomPropertyValueId, value); }
        }
        /// <summary>
        /// A size of -1 maps Value to a column of unlimited length.
        /// </summary>
        [DevExpress.Xpo.SizeAttribute(-1)]
        public string Value {
            get { return fValue; }
            set { SetPropertyValue<string>("Value", ref fValue, value); }
        }
    }

}
