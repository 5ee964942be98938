/*
 * Stores one outside-temperature reading per series and moment in the TemperatureOutsideValue
 * table. Rows are keyed by a composite of the series reference and Time rather than by a generated
 * id.
 */
using DevExpress.Xpo;
using System;
using System.Reflection;


namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("TemperatureOutsideValue")]
    public class DbTemperatureOutsideValue : XPLiteObject
    {
        /// <summary>
        /// Composite key: a new object with the same series and Time as an existing row clashes on
        /// commit. To change a reading, load its object and set Value.
        /// </summary>
        public struct KeyStruct
        {
            [Persistent("TemperatureOutsideId"), Association(@"DbTemperatureOutsideValueReferencesDbTemperatureOutside")]
            public DbTemperatureOutside TemperatureOutsideId;
            [Persistent("Time")]
            public DateTime Time;
        }

        [Key, Persistent]
        public KeyStruct Key;

        /// <summary>
        /// Non-nullable, so a new row holds 0 until it is set.
        /// </summary>
        private double fValue;
        public double Value
        {
            get { return fValue; }
            set { SetPropertyValue("Value", ref fValue, value); }
        }

        public DbTemperatureOutsideValue(Session session) : base(session) { }

        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования
}
