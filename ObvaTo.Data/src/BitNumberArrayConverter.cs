/*
 * Lets XPO keep a BitNumberGroupCollection in a string column. Reads parse the stored text as XML
 * and rebuild the collection; writes turn the collection back into XML text. A null value maps to
 * null in both directions.
 */
namespace ObvaTo.Data
{
    using DevExpress.Xpo.Metadata;
    using System;
    using System.Runtime.CompilerServices;
    using System.Xml.Linq;

    public class BitNumberArrayConverter : ValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertFromStorageType(object value)
        {
            if (value == null)
            {
                return null;
            }
            return BitNumberGroupCollection.FromXml(XElement.Parse((string) value), null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ConvertToStorageType(object value)
        {
            if (value == null)
            {
                return null;
            }
            // Disabling formatting keeps the stored text on one line, with no indentation
            // whitespace.
            return ((BitNumberGroupCollection) value).ToXml().ToString(SaveOptions.DisableFormatting);
        }

        public override Type StorageType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return typeof(string);
            }
        }
    }
}
