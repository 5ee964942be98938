/*
 * Sets the month, day and hour archive start addresses, record lengths and record counts for this
 * SevenKT model; SevenKTDriver does the rest.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    ///<inheritdoc />
    public class SevenKT_444Driver : SevenKTDriver
    {
        #region Constructor

        ///<inheritdoc />
        public SevenKT_444Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        #endregion

        #region Properties

        #region Archive
        ///<inheritdoc />
        protected override ushort MonthArchiveStartAddress => FORMAT_FLOAT_24;
        /// <summary>
        /// Month records start at the address FORMAT_FLOAT_24.
        /// </summary>
        protected override byte MonthArchiveRecordLength => 74;
        protected override int MonthArchiveMaxRecordCounts => 3 * 12; //2664/74

        protected override ushort DayArchiveStartAddress => 3000;
        protected override byte DayArchiveRecordLength => 58;
        protected override int DayArchiveMaxRecordCounts => 6 * 31; //10788/58

        protected override ushort HourArchiveStartAddress => 14000;
        protected override byte HourArchiveRecordLength => 30;
        /// <summary>
        /// There are 1488 hour records of 30 bytes from 14000, spanning 44640 bytes.
        /// </summary>
        protected override int HourArchiveMaxRecordCounts => 48 * 31;
        #endregion
        #endregion
    }
}
