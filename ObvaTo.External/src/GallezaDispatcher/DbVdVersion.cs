/*
 * Maps the Version table, where each row pairs a component name of up to 50 characters with that
 * component's version text.
 */
using System;
using DevExpress.Xpo;
namespace ObvaTo.External.GallezaDispatcher
{
    [Persistent("Version")]
    public class DbVdVersion:XPLiteObject
    {
        private string fComponent;
        /// <summary>
        /// The string key is not generated, so Component must be set before a new row is saved.
        /// </summary>
        [Key,Size(50)]
        public string Component
        {
            get => fComponent;
            set => SetPropertyValue(nameof(Component), ref fComponent, value);
        }
        private string fVersion1;
        /// <summary>
        /// Persistent stores this property in the column Version instead of Version1.
        /// </summary>
        [Size(50), Persistent("Version")]
        public string Version1
        {
            get => fVersion1;
            set => SetPropertyValue(nameof(Version1), ref fVersion1, value);
        }

        public DbVdVersion(Session session) : base(session)
        {
        }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }
}
