/*
 * Sets the month, day and hour archive layout for this SevenKT model and decodes record dates.
 * Each archive is a run of fixed-length records from a start address. The Calc methods map a
 * timestamp to its record address. The Parse methods rebuild a record's date from the packed year
 * and month and the day in the response, filling the full year and any missing day or hour from
 * the task's RowKey time and its SevenKT_ArchiveData tag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
 

namespace ObvaTo.Drivers
{
    ///<inheritdoc />
    public class SevenKT_442_old_Driver : SevenKTDriver
    {
        #region Constructor

        ///<inheritdoc />
        public SevenKT_442_old_Driver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        #endregion

        #region Methods

        #region ProcessHelper

        ///<inheritdoc />
        protected override ushort MonthArchiveStartAddress => 144;
        /// <summary>
        /// Twelve 25-byte month records start at 144, one per calendar month.
        /// </summary>
        protected override byte MonthArchiveRecordLength => 25;
        protected override int MonthArchiveMaxRecordCounts => 12;

        protected override ushort DayArchiveStartAddress => 512;
        protected override byte DayArchiveRecordLength => 36;
        /// <summary>
        /// There are two banks of 31 day records: odd months use the first bank and even months the
        /// second.
        /// </summary>
        protected override int DayArchiveMaxRecordCounts => 2 * 31;

        protected override ushort HourArchiveStartAddress => 2816;
        protected override byte HourArchiveRecordLength => 26;
        /// <summary>
        /// The hour archive covers 47 days of 24 hours, which is 1128 records.
        /// </summary>
        protected override int HourArchiveMaxRecordCounts => 24 * (31 + 16);



        protected override ushort CalcMonthRecordAddress(DateTime dateTime)
        {
            // Month 3 maps to 144 + 25 × 2 = 194, and every year reuses the same slot.
            var address = (ushort)(MonthArchiveStartAddress + MonthArchiveRecordLength * (dateTime.Month - 1));

            return address;
        }

        protected override ushort CalcDayRecordAddress(DateTime dateTime)
        {
            // Day 10 of month 2 gives 512 + 36 × 9 + 31 × 36 = 1952.
            var address = (ushort)(DayArchiveStartAddress + DayArchiveRecordLength * (dateTime.Day - 1));
            if (dateTime.Month % 2 == 0)
                address += (ushort)(31 * DayArchiveRecordLength);
            return address;
        }

        protected override ushort CalcHourRecordAddress(DateTime dateTime)
        {
            // The address is 24 records per day plus the hour, then shifted within each
            // three-month cycle. In months 2, 5, 8 and 11, days 1–16 move 31 days forward and
            // later days move 16 back; the else pairs with the inner if. Months 3, 6, 9 and 12
            // move 15 forward. This keeps every day slot within 0–46. Day 20 of month 5 at hour 5
            // gives 2816 + 26 × (24 × 3 + 5) = 4818.
            var address = (ushort)(HourArchiveStartAddress + 24 * HourArchiveRecordLength * (dateTime.Day - 1) + dateTime.Hour * HourArchiveRecordLength);

            if (dateTime.Month == 2 || dateTime.Month == 5 || dateTime.Month == 8 || dateTime.Month == 11)
                if (dateTime.Day < 17)
                    address = (ushort)(address + 31 * 24 * HourArchiveRecordLength);
            else
                    address = (ushort)(address - 16 * 24 * HourArchiveRecordLength);

            if (dateTime.Month == 3 || dateTime.Month == 6 || dateTime.Month == 9 || dateTime.Month == 12)
                address = (ushort)(address + 15 * 24 * HourArchiveRecordLength);

            return address;
        }


        ///<inheritdoc />
        protected override bool ParseDayHourArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var dateTimes = new List<byte>();
            // Response bytes 2 and 3 hold the date: byte 3 has the year's low nibble on top and
            // the month below, and byte 2 holds the day.
            dateTimes.AddRange(data.ResponseData.Skip(2).Take(2));
            var dtNow = data.EquipTask.RowKey.GetTime();
            var year = dateTimes[1] >> 4;
            int yearRecord;
            // A nibble equal to the RowKey year's uses that year. Otherwise 2000 + nibble is
            // raised by 16 until it reaches the Tag's youngest record year, so nibble 3 with 2018
            // gives 2003, then 2019. The Tag must be a SevenKT_ArchiveData.
            if (year == (dtNow.Year & 0x0f))
                yearRecord = dtNow.Year;
            else
            {
                var tag = (SevenKT_ArchiveData)data.EquipTask.Tag;
                yearRecord = 2000 + year;
                while (yearRecord < tag.YoungestRecordDateTime.Year)
                {
                    yearRecord += 16;
                }
            }

            var month = dateTimes[1] & 0x0f;
            int day;
            // For ParamNumber 1500 only the low five bits hold the day, covering 1–31.
            if (data.EquipTask.ReqParam.ParamNumber == 1500)
                day = dateTimes[0] & 0x1f;
            else
                day = dateTimes[0];

            try
            {
                // ParamNumber 1501 records are stamped at midnight; others take the hour from the
                // RowKey time.
                if (data.EquipTask.ReqParam.ParamNumber == 1501)
                {
                    //архив суточный со временем 0 00:00
                    archiveDate = new DateTime(yearRecord, month, day, 0, 0, 0);
                }
                else
                {
                    var hour = dtNow.Hour;
                    archiveDate = new DateTime(yearRecord, month, day, hour, 0, 0);
                }

                return true;
            }
            catch
            {
                // A bad month or day, such as month 0 or 13, fails construction and returns false
                // with DateTime.MinValue.
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        ///<inheritdoc />
        protected override bool ParseMonthArchiveDate(ProcessResponseData data, out DateTime archiveDate)
        {
            var dateTimes = new List<byte>();
            // A month record has one packed byte, with the year nibble on top and the month below.
            dateTimes.AddRange(data.ResponseData.Skip(2).Take(1));
            var dtNow = data.EquipTask.RowKey.GetTime();
            int year;
            var yr = dateTimes[0] >> 4;

            // Same year recovery as for day and hour records.
            if (yr == (dtNow.Year & 0xf))
                year = dtNow.Year;
            else
            {
                var tag = (SevenKT_ArchiveData)data.EquipTask.Tag;
                year = 2000 + yr;
                while (year < tag.YoungestRecordDateTime.Year)
                    year += 16;
            }

            var month = dateTimes[0] & 0x0f;
            // Day and hour come from the RowKey time. If that day is missing from the decoded
            // month, for example the 31st with month 4, construction fails and false is returned.
            var day = dtNow.Day;
            var hour = dtNow.Hour;

            try
            {
                archiveDate = new DateTime(year, month, day, hour, 0, 0);
                return true;
            }
            catch
            {
                archiveDate = DateTime.MinValue;
                return false;
            }
        }

        #endregion

        #endregion
    }
}
