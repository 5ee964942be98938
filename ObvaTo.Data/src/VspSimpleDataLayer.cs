/*
 * XPO SimpleDataLayer that can fix its AutoCreateOption instead of using the base value. Its
 * private constructor is reached only through two factories: CreateSchemaAlreadyExists fixes the
 * option to SchemaAlreadyExists, while Create passes no override, so the base value applies.
 * Dispose forwards to the base class only while Dictionary is set.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data
{
    public class VspSimpleDataLayer : SimpleDataLayer
    {
        /// <summary>
        /// Null means no override, so the getter falls back to the base value.
        /// </summary>
        private AutoCreateOption? _autoCreateOptionOverride;

        public override AutoCreateOption AutoCreateOption
        {
            get
            {
                var ac = _autoCreateOptionOverride;
                if (ac.HasValue)
                {
                    return ac.GetValueOrDefault();
                }

                return base.AutoCreateOption;
            }
        }

        public static VspSimpleDataLayer CreateSchemaAlreadyExists(XPDictionary dictionary, IDataStore provider)
        {
            return new VspSimpleDataLayer(AutoCreateOption.SchemaAlreadyExists, dictionary, provider);
        }

        public static VspSimpleDataLayer Create(XPDictionary dictionary, IDataStore provider)
        {
            return new VspSimpleDataLayer(null, dictionary, provider);
        }

        VspSimpleDataLayer(AutoCreateOption? autoCreateOptionOverride, XPDictionary dictionary, IDataStore provider) : base(dictionary, provider)
        {
            _autoCreateOptionOverride = autoCreateOptionOverride;
        }

        protected override void Dispose(bool disposing)
        {
            // Base disposal runs with true whatever disposing is passed, and it is skipped once
            // Dictionary is null.
            if (Dictionary != null)
                base.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
