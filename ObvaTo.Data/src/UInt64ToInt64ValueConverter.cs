/*
 * Stores a ulong member in a signed 64-bit column by reinterpreting its bits, so values above
 * long.MaxValue are stored as negative numbers; e.g. ulong.MaxValue becomes -1 and back.
 */
using DevExpress.Xpo.Metadata;
namespace ObvaTo.Data
{
    public class UInt64ToInt64ValueConverter : ValueConverter
    {
        public override object ConvertFromStorageType(object value)
        {
            return value == null ? null : (ulong)(long)value;
        }
        public override object ConvertToStorageType(object value)
        {
            return value == null ? null : (long)(ulong)value;
        }
        public override System.Type StorageType => typeof(long);
    }
}
