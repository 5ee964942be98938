/*
 * Describes how a value is stored on a device: its .NET type and byte size, plus an optional extra
 * object, an offset and an archive number. Shared instances cover the common numeric types; the
 * constructors and the ConstructWithArchiveNumber factories build the rest, and the factories set
 * the archive number right after construction.
 */
using System;

namespace ObvaTo.Data
{
    public class RealDeviceDataType
    {
        /// <summary>
        /// A null reference, not an instance.
        /// </summary>
        public static RealDeviceDataType None = default;
        public static RealDeviceDataType Byte = new (typeof(byte), 1);
        public static RealDeviceDataType Int16 = new (typeof(short), 2);
        public static RealDeviceDataType Int32 = new (typeof(int), 4);
        public static RealDeviceDataType Int64 = new (typeof(long), 8);
        public static RealDeviceDataType Float = new (typeof(float), 4);
        public static RealDeviceDataType Double = new (typeof(double), 8);
        /// <summary>
        /// Same Type and Size as Double but a separate instance, so code comparing instances can
        /// tell the two apart.
        /// </summary>
        public static RealDeviceDataType LongFloat = new (typeof(double), 8);

        public Type Type { get; private set; }
        public int Size { get; private set; }
        public object Bag { get; private set; }
        public int Offset { get; private set; }
        public int ArchiveNumber { get; private set; }

        public void SetArchiveNumber(int archiveNumber)
        {
            this.ArchiveNumber = archiveNumber;
        }

        public RealDeviceDataType() { }

        /// <summary>Смещение значения в записи по адресу параметра.</summary>
        public Dictionary<int, int> AddressToPosition { get; set; }
        public RealDeviceDataType(Type type)
        {
            Type = type;
            // Uses -1 as the size for string and 0 for any other type; Offset and Bag keep their
            // defaults.
            Size = type == typeof(string) ? -1 : 0;
            this.ArchiveNumber = 0;
        }
        public RealDeviceDataType(Type type, int size, object bag = default)
        {
            Type = type;
            Size = size;
            Bag = bag;
            this.Offset = 0;
            this.ArchiveNumber = 0;
        }
        public RealDeviceDataType(Type type, int size, int offset, object bag = default)
        {
            Type = type;
            Size = size;
            this.Offset = offset;
            Bag = bag;
            this.ArchiveNumber = 0;
        }

        /// <summary>
        /// Builds through the size and bag constructor, so Offset stays 0, then sets the archive
        /// number.
        /// </summary>
        public static RealDeviceDataType ConstructWithArchiveNumber(Type type, int size, int archiveNumber, object bag = default)
        {
            var res = new RealDeviceDataType(type, size, bag);
            res.SetArchiveNumber(archiveNumber);
            return res;
        }

        public static RealDeviceDataType ConstructWithArchiveNumber(Type type, int size, int offset, int archiveNumber, object bag = default)
        {
            var res = new RealDeviceDataType(type, size, offset, bag);
            res.SetArchiveNumber(archiveNumber);
            return res;
        }
    }
}
