/*
 * XPO ThreadSafeDataLayer built only through the static Create factory. It follows the same
 * Dispose rule as VspSimpleDataLayer: base disposal runs with true only while Dictionary is set,
 * and finalisation is suppressed.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data
{
    public class VspThreadSafeDataLayer : ThreadSafeDataLayer
    {
        public static VspThreadSafeDataLayer Create(XPDictionary dictionary, IDataStore provider)
        {
            return new VspThreadSafeDataLayer(dictionary, provider);
        }

        VspThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (Dictionary != null)
                base.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
