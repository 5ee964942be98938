/*
 * Holds one numeric Value for a time span tied to an outside temperature record, keyed by the
 * temperature reference, TimeStart and TimeEnd together. The class has no OptimisticLocking
 * attribute, so it keeps XPLiteObject's default of no version check, and concurrent saves of the
 * same row are not detected.
 */
using System;
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("DispatcherGraphValue")]
    public class DbDispatcherGraphValue : XPLiteObject
    {
        /// <summary>
        /// Composite key: each field maps to its own column, so one temperature record can have
        /// many rows as long as their time spans differ.
        /// </summary>
        public struct KeyStruct
        {
            [Association(@"DbDispatcherGraphValueReferencesDbTemperatureOutside"), Persistent("TemperatureOutsideId")]
            public DbTemperatureOutside TemperatureOutsideId;
            [Persistent("TimeStart")]
            public DateTime TimeStart;
            [Persistent("TimeEnd")]
            public DateTime TimeEnd;
        }
        [Key, Persistent]
        public KeyStruct Key;
        double fValue;
        public double Value
        {
            get { return fValue; }
            set { SetPropertyValue<double>(nameof(Value), ref fValue, value); }
        }

        public DbDispatcherGraphValue(Session session) : base(session) { }
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
