/*
 * Pairs a table field's data type with a flag saying whether the field is stored; the flag is true
 * unless false is passed.
 */
using System;

namespace ObvaTo.Data
{
    public class TableFieldStoreInfo
    {
        public TableFieldDataType DataType { get; private set; }
        /// <summary>
        /// IsStored can be changed later from inside the assembly, whereas DataType is fixed at
        /// construction.
        /// </summary>
        public bool IsStored { get; internal set; }

        public TableFieldStoreInfo(TableFieldDataType dataType, bool isStored = true)
        {
            // Rejects null with NullReferenceException rather than ArgumentNullException.
            if (dataType == null) throw new NullReferenceException(nameof(dataType));
            this.DataType = dataType;
            this.IsStored = isStored;
        }
    }
}
