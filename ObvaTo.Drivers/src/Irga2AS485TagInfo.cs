/*
 * Keeps per-channel state for an archive read and builds the archive read request for one task.
 * FillRequestArchive derives a record address i1 and a selector i2 from the task's row time, the
 * requested parameter number and the channel. It then appends a fixed header and
 * complement-prefixed value bytes to the caller's list. Refresh clears the retry flag and the
 * stored archive bytes between reads. The archive bytes, device time and timestamp limits are
 * public fields that this class does not set itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Services;
using DevExpress.Xpo;

namespace ObvaTo.Drivers
{
    [Serializable]
    public class Irga2AS485TagInfo
    {
        public byte[] ArchiveArray;
        bool needRetry;

        /// <summary>
        /// Fixed at construction and always used as chNumber + 1. Values 0 and 1 pick the first i2
        /// pair, and values 1 and 3 set the high address bit.
        /// </summary>
        int chNumber { get; }

        public DateTime DeviceTime;

        public ArchiveTimeStamp OldestLimitTimeStamp;
        public ArchiveTimeStamp YoungestLimitTimeStamp;

        public Irga2AS485TagInfo(int chNumber)
        {
            this.chNumber = chNumber;
        }

        public bool NeedRetry() { return needRetry; }

        public void Refresh()
        {
            needRetry = false;
            ArchiveArray = null;
        }

        public void FillRequestArchive(ProcessRequestData data, List<byte> request)
        {
            DateTime dt = data.EquipTask.RowKey.GetTime();
            int i1 = 0;
            int i2 = 0;

            // The selector comes from month parity and channel. An even month gives 1 for chNumber
            // 0 or 1 and 2 otherwise; an odd month gives 3 or 4. Parameter 1502 later overrides it
            // with 7.
            if (dt.Month % 2 == 0) //четный месяц
            {
                i2 = chNumber + 1 < 3 ? 1 : 2;
            }
            else
            {
                i2 = chNumber + 1 < 3 ? 3 : 4;
            }

            switch (data.EquipTask.ReqParam.ParamNumber)
            {
                case 1500:
                    DateTime first = new DateTime(dt.Year, dt.Month, 1);
                    // byte.Parse throws when the setting is not a number from 0 to 255.
                    byte hourPublish = byte.Parse(data.EquipTask.Equip.EquipDef.Settings["ReportingHour"]);
                    // Hours since midnight on the 1st, minus the reporting hour, give the record
                    // number; before the reporting hour, 24 is added back. For example, the 3rd at
                    // 05:00 with ReportingHour 10 gives span 53, shift 53 - 10 + 24 = 67, and i1 =
                    // 26 * 67 = 1742.
                    double span = (dt - first).TotalHours;
                    int shift = 0;
                    if (dt.Hour >= hourPublish)
                    {
                        shift = (int)(span - hourPublish);
                    }
                    else
                    {
                        shift = (int)(span - hourPublish + 24);
                    }
                    i1 = 0x1A * shift;
                    break;
                case 1501:
                    // One 26-step record per day after base 0x5000: day 5 gives 0x5000 + 26 * 4 =
                    // 0x5068.
                    i1 = 0x5000 + 0x1A * (dt.Day - 1);
                    break;
                case 1502:
                    DateTime equipDate = DateTime.Parse(data.EquipTask.Equip.EquipDef.Settings["UnitCode5"]); // Дата и время прибора.
                    DateTime yearDate = new DateTime(equipDate.Year, 1, 1); // дата отсчета данных отчетного года
                    // Counts months from January of the UnitCode5 year to the task month, starting
                    // at 1. A UnitCode5 year one before the task year and a task month of 3 give
                    // 12 + 2 + 1 = 15.
                    int span1 = equipDate.Year == dt.Year && yearDate.Month == dt.Month ? 1 : Math.Abs(12 * (yearDate.Year - dt.Year)) + Math.Abs(yearDate.Month - dt.Month) + 1;
                    if (data.EquipTask.ReqParam.RawDataSize == 1)
                    {
                        // With span1 15 and chNumber 0, this is 0x68 * 14 = 1456; each channel
                        // step adds 26 months' worth of 0x68-sized blocks.
                        i1 = 0x68 * (span1 - 1 + 0x1A * (chNumber + 1 - 1)); //прибор Irga214
                    }
                    else
                    {
                        i1 = 0x68 * (span1 - 1 + 0x1A * (chNumber + 1 - 1)); //прибор Irga213, 212, 211
                    }
                    i2 = 0x7;
                    break;
            }

            //[0x10],[0x0] [0x0][0x0] [0x6][0xC] [~chSumm][chSumm] [~0x46][0x46] [~nSrvLo][nSrvLo] [~nSrvHi][nSrvHi] [~Count][Count] [~0x1A][0x1A] [CS1][CS2]

            request.Add(0x10);
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x00);
            request.Add(0x06);
            request.Add(0x0C);
            byte chSumm = 0x01;
            request.Add((byte)(~chSumm));
            request.Add(chSumm);
            byte ser = 0x46;
            request.Add((byte)(~ser));
            request.Add(ser);
            // Channel indexes 1 and 3 set bit 15 of the address by adding 32768.
            if (chNumber + 1 == 2 || chNumber + 1 == 4)
            {
                i1 += 32768;
            }

            // The address goes low byte first, each byte preceded by its complement, and the byte
            // casts drop anything above 16 bits. For example, i1 = 1300 (0x0514) gives 0xEB 0x14
            // 0xFA 0x05.
            request.Add((byte)(~(i1 & 0xFF)));
            request.Add((byte)(i1 & 0xFF));
            request.Add((byte)(~(i1 >> 8)));
            request.Add((byte)(i1 >> 8));
            request.Add((byte)(~i2));
            request.Add((byte)i2);
            int i3 = 0x1A;
            request.Add((byte)(~i3));
            request.Add((byte)i3);
        }
    }
}
