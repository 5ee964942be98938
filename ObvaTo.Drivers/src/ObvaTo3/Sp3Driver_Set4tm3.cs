/*
 * Drives one meter model over a byte protocol. FillRequestRead builds the request bytes for a
 * task's format and stage: 3 single values, 4, 5 load profile, 6 and 7 day and month tables, 8
 * event logs and maxima, 9 tariff energy. UnpackAnswer parses the matching reply, moves
 * myTask.iStage and sets bClear, either to ask for another exchange or to finish with m_Answer.
 * Every format except 4 starts with a password request at stage 0. The multi-step flows keep their
 * state between calls in myTask.pAddStruct.pVerificationBuffer and, for the profile, in
 * myTask.TempData, so requests and replies must alternate in stage order. Node settings in
 * myUzel.pDopStruct supply the ratios, the meter constant code and the profile intervals used for
 * scaling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Driver for this meter model. Each poll is a short exchange driven by myTask.iStage:
    /// FillRequestRead builds the request for the current stage, and UnpackAnswer parses the reply
    /// and then advances, resets or ends the stage. bClear = true asks for another exchange, and
    /// false ends the task with m_Answer as its result.
    /// </summary>
    internal class Sp3Driver_Set4tm3 : Sp3Driver
    {
        /// <summary>
        /// Keys into myTask.TempData. The archive-state reply in format 5 stores these values, and
        /// the later profile read uses them to build the search request.
        /// </summary>
        private const string IsArchiveOverflow = nameof(IsArchiveOverflow);
        /// <summary>
        /// Written as "dd.MM.yyyy HH:mm:ss" invariant text with seconds 0, and read back with
        /// ParseExact using the same pattern in two places, so the pattern must not change on only
        /// one side.
        /// </summary>
        private const string CurrentRowTime = nameof(CurrentRowTime);
        /// <summary>
        /// Holds the 16-bit newest-row address as decimal text, built high byte first from bytes 5
        /// and 6 of the archive-state reply, and read back with ushort.Parse.
        /// </summary>
        private const string CurrentRowAddress = nameof(CurrentRowAddress);

        /// <summary>
        /// Parameter ids that choose the archive kind. The profile ids also choose between settings
        /// iUnits2 and iUnits9 and set the profile byte sent to the meter.
        /// </summary>
        private const int ParamId_ArchiveDayStart = 45488;
        /// <summary>
        /// FillRequestReadArchive_Vsp4 sends command 6 for this id. FillRequestReadArchive_Vsp3
        /// type 1 tests the literal 45487 instead of this constant, so a changed value has to be
        /// changed in both places.
        /// </summary>
        private const int ParamId_ArchiveDay = 45487;
        /// <summary>
        /// Profile 1 selects interval iUnits2, wire profile byte 0 and memory selector 3 in the
        /// address reads. Any id that is not profile 1 gets selector 8 in those reads.
        /// </summary>
        private const int ParamId_ArchiveProfile1 = 45489;
        /// <summary>
        /// Profile 2 selects interval iUnits9 and wire profile byte 1. Its search reply must carry
        /// 1 in byte 2, or stage 3 rejects it with 9.
        /// </summary>
        private const int ParamId_ArchiveProfile2 = 45490;
        /// <summary>
        /// Month-start rows use table command 131 and are stamped on the first of the month at
        /// 00:00:00.
        /// </summary>
        private const int ParamId_ArchiveMonthStart = 45492;
        /// <summary>
        /// Month-end rows share command 131 with month start. At stage 1 the requested month is
        /// moved one month later, and the row is stamped on the last day at 23:59:59.
        /// </summary>
        private const int ParamId_ArchiveMonthEnd = 45493;
        /// <summary>
        /// Unpacks one packed-BCD byte into its decimal value, e.g. 0x59 -&gt; 59. Any nibble above
        /// 9 gives 0, so a date field that fails to decode reads as zero, and callers check day or
        /// month for zero.
        /// </summary>
        private byte Get10x(byte code)
        {
            // The high nibble carries the tens and the low nibble the units. For example 0x3A
            // splits into 3 and 10, so the whole byte is rejected instead of half decoded.
            byte hi = (byte)(code >> 4);
            byte lo = (byte)(code & 15);

            // A zero result is also what a real 0x00 gives, so callers can only trust zero where
            // the field can never be zero, such as day and month.
            if (hi > 9 || lo > 9)
            {
                return 0;
            }
            else
            {
                return (byte)(hi * 10 + lo);
            }
        }
        /// <summary>
        /// Packs 0..99 into packed BCD, e.g. 23 -&gt; 0x23. Values of 100 or more give 0, which is
        /// why years are always sent as year - 2000.
        /// </summary>
        private byte Get2x(byte code)
        {
            // Year 2024 has to be passed as 24. Passing 2024 cast to byte wraps first, and the
            // result depends on that wrap, not on this check.
            if (code >= 100)
            {
                return 0;
            }

            // Example: 45 gives s = 4 and e = 5, so the packed byte is 0x45, which is 69 in
            // decimal on the wire.
            byte s = (byte)(code / 10);
            byte e = (byte)(code % 10);
            return (byte)((s << 4) + e);
        }
        /// <summary>
        /// Returns true when an integration interval in minutes does not evenly divide the hour.
        /// For example, 0, 7 and 61 are bad, while 1, 15, 30 and 60 are good. The profile slot
        /// arithmetic assumes a whole number of slots per hour.
        /// </summary>
        private bool IfBadTInt(int Value)
        {
            // Zero is rejected first so the modulo below never divides by zero, and anything past
            // one hour cannot split an hour into slots.
            if (Value == 0 || Value > 60)
            {
                return true;
            }

            // Example: 60 % 7 = 4, so 7 is bad; 60 % 12 = 0, so 12 gives five slots per hour and
            // passes.
            if ((60 % Value) != 0)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Maps a meter-constant code 0..6 to its numeric constant. Any other code gives 0, so
        /// callers range-check iUnits6 first, because the result is used as a divisor.
        /// </summary>
        private uint GetConstA(int code)
        {
            // The code comes from iUnits6. Each use in this class divides by 2 * constant, so code
            // 0 gives a divisor of 10000 and code 1 gives 50000.
            switch (code)
            {
                case 0: return 5000;
                case 1: return 25000;
                case 2: return 1250;
                case 3: return 6250;
                case 4: return 500;
                case 5: return 250;
                case 6: return 6400;
            }
            return 0;
        }
        /// <summary>
        /// Returns the integration interval for the profile parameter: iUnits2 for profile 1 and
        /// iUnits9 for profile 2. Any other parameter gives -1, which callers must treat as an
        /// error before dividing by the result.
        /// </summary>
        private int GetTIntFromSettings(ClientTask myTask, UzelDesc myUzel)
        {
            DOPSTRUCT sett = myUzel.pDopStruct;

            // Only the two profile ids have an interval. Day, month and event ids get -1, so
            // GetArchiveTime_Vsp4, which divides by this value, must only run for a profile id.
            if (myTask.m_ParID == ParamId_ArchiveProfile1)
            {
                return sett.iUnits2;
            }

            if (myTask.m_ParID == ParamId_ArchiveProfile2)
            {
                return sett.iUnits9;
            }

            return -1;
        }
        /// <summary>
        /// Returns the profile index sent on the wire: 0 for profile 1 and 1 for profile 2. Any
        /// other parameter gives -1.
        /// </summary>
        private int GetProfileNumberFromSettings(ClientTask myTask, UzelDesc myUzel)
        {
            DOPSTRUCT sett = myUzel.pDopStruct;

            // The wire profile index differs from the parameter id. FillRequestRead returns 13 for
            // a header run when this gives -1.
            if (myTask.m_ParID == ParamId_ArchiveProfile1)
            {
                return 0;
            }

            if (myTask.m_ParID == ParamId_ArchiveProfile2)
            {
                return 1;
            }

            return -1;
        }
        /// <summary>
        /// The transformation ratios come from node settings: iUnits8 is the current ratio and
        /// iUnits7 is the voltage ratio. A value below 1 counts as absent.
        /// </summary>
        private bool ExistTRA(ClientTask task, UzelDesc uzel)
        {
            // Ids 45321..45323 return 12 when this is false, even when UsingTransformationRatio is
            // off and the ratio would not be applied.
            return uzel.pDopStruct.iUnits8 >= 1;
        }
        private bool ExistTRV(ClientTask task, UzelDesc uzel)
        {
            // Ids 45314..45320 and 45343..45349 return 12 when this is false, whatever the
            // UsingTransformationRatio setting is.
            return uzel.pDopStruct.iUnits7 >= 1;
        }
        /// <summary>
        /// Multiplies by the current and/or voltage ratio only when the equipment setting
        /// UsingTransformationRatio is exactly "1". Otherwise the raw value is returned unchanged.
        /// </summary>
        private double GetPresentValueWithTR(ClientTask task, UzelDesc uzel, double val, bool useTRA, bool useTRV)
        {
            double v = val;
            // The comparison is exact, so any value other than "1" leaves the reading unscaled.
            // Example: 2.5 with iUnits8 = 40, iUnits7 = 100 and both flags gives 2.5 * 40 * 100 =
            // 10000.
            if (task.EquipSettings.Get("UsingTransformationRatio") == "1")
            {
                if (useTRA && ExistTRA(task, uzel))
                {
                    // Each ratio is applied on its own, so a caller can scale by current only, by
                    // voltage only, or by both.
                    v *= uzel.pDopStruct.iUnits8;
                }

                if (useTRV && ExistTRV(task, uzel))
                {
                    v *= uzel.pDopStruct.iUnits7;
                }
            }

            return v;
        }
        /// <summary>
        /// Returns the end second of the profile slot that contains requestTime. With tInt = 30 and
        /// 10:17, 17/30 = 0, so the minute is (0+1)*30-1 = 29 and the result is 10:29:59. tInt must
        /// be a valid, positive divisor of 60, or the minute falls outside 0..59.
        /// </summary>
        private System.DateTime GetArchiveTime_Vsp4(ClientTask myTask, UzelDesc myUzel, System.DateTime requestTime)
        {
            // The integer division finds the slot that holds the minute. With tInt 15 and 10:47,
            // 47 / 15 = 3 and (3 + 1) * 15 - 1 = 59, giving 10:59:59; 10:44 gives slot 2 and
            // 10:44:59.
            int tInt = GetTIntFromSettings(myTask, myUzel);
            int minute = Sp3DriverHelper.GetMinute(requestTime) / tInt;
            minute = ((minute + 1) * tInt) - 1;
            // The seconds are forced to 59 and the date parts come from requestTime, so the end
            // time never leaves the hour of the request.
            return new System.DateTime(Sp3DriverHelper.GetYear(requestTime), Sp3DriverHelper.GetMonth(requestTime), Sp3DriverHelper.GetDay(requestTime),
                                       Sp3DriverHelper.GetHour(requestTime), minute, 59);
        }
        /// <summary>
        /// Builds a "no data" answer, stamped according to the archive kind, and ends the task.
        /// Profiles use the slot end time, day and month archives use the start or end of the
        /// period, and other kinds use the task time.
        /// </summary>
        private void FillRequestNoData(ClientTask myTask, UzelDesc myUzel)
        {
            // A profile no-data row gets the slot end time of taskTime, the same kind of stamp a
            // found slot gets, so missing and present rows line up on the same time key.
            if (myTask.m_Format == 5)
            {
                System.DateTime dtArchive = GetArchiveTime_Vsp4(myTask, myUzel, myTask.taskTime);
                // Every row stamp built here passes 1 as the last FormatDateTime argument, while
                // the event cells of format 8 pass 0.
                myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dtArchive, true, 1) + "\tDopUkazatel\u000C";
                // Profile answers add a mark naming the slot with no data, so the result still
                // carries the time it refers to.
                myTask.m_Answer += "\tНет данных\u000C";
            }
            else if (myTask.m_Format == 6)
            {
                // Day-start answers are stamped at 00:00:00. Other day archives are stamped at
                // 23:59:59 of the same day.
                if (myTask.m_ParID == ParamId_ArchiveDayStart)
                {
                    // The stamp is built from taskTime's date only, so the time of day in taskTime
                    // has no effect on day rows.
                    myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 0, 0, 0), true, 1) + "\tDopUkazatel\u000C";
                }
                else
                {
                    myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 23, 59, 59), true, 1) + "\tDopUkazatel\u000C";
                }
                myTask.m_Answer += "\tНет данных\u000C";
            }
            else if (myTask.m_Format == 7)
            {
                // Month-start rows are stamped on the 1st at midnight, whichever day of the month
                // taskTime falls on.
                if (myTask.m_ParID == ParamId_ArchiveMonthStart)
                {
                    myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, 1, 0, 0, 0), true, 1) + "\tDopUkazatel\u000C";
                }
                else
                {
                    // Month-end answers use the last calendar day, so February and leap years come
                    // out correct.
                    myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, System.DateTime.DaysInMonth(myTask.taskTime.Year, myTask.taskTime.Month), 23, 59, 59), true, 1) + "\tDopUkazatel\u000C";
                }
                myTask.m_Answer += "\tНет данных\u000C";
            }
            else
            {
                // Formats other than 5, 6 and 7 keep taskTime exactly as given, seconds included.
                myTask.m_Answer = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1) + "\tDopUkazatel\u000C";
                // Each branch ends with the same no-data cell after the marker, so the result
                // always holds a stamp, the marker and one cell.
                myTask.m_Answer += "\tНет данных\u000C";
            }
            // Ends the exchange; no further request is sent for this task.
            myTask.bClear = false;
        }
        /// <summary>
        /// Builds requests for the older archive layout. Type chooses the request family: 0 is
        /// profile search, 1 is day/month table, 2 is event log, 3 is power maxima and 4 is tariff
        /// energy. It returns false only on a failed profile address step. Other failures inside
        /// the try blocks are swallowed and still return true, so the request may be partly built.
        /// </summary>
        private bool FillRequestReadArchive_Vsp3(UzelDesc myUzel, ClientTask myTask, System.Collections.Generic.List<byte> Request, int Type)
        {
            // myTime and address only carry values between the steps of one branch. Nothing here
            // lasts to the next call except what goes into the verification buffer.
            DateTime myTime = DateTime.MinValue;
            TimeSpan ts;
            DOPSTRUCT sett, task;
            ushort address = 0;

            // sett supplies the profile intervals. task is the per-task structure whose
            // pVerificationBuffer keeps the search state between the separate request and reply
            // calls.
            sett = myUzel.pDopStruct;
            task = myTask.pAddStruct;
            // There is no default case. An unknown Type adds nothing to Request and still returns
            // true.
            switch (Type)
            {
                // Profile search family: stage 1 searches by time, stage 2 polls the archive
                // state, and stage 3 reads the header or the slot, depending on buffer byte 3.
                case 0:
                    try
                    {
                        // The profile search request carries a time that is not at the start of an
                        // hour. At minute 0, the time steps back to the previous hour's last
                        // second, so the search falls on the hour that has just ended.
                        if (myTask.iStage == 1)                                    //Запрос адреса записи
                        {
                            // Search request layout: command 3, sub-command 0x28, profile byte,
                            // two 0xFF bytes, BCD hour, day, month and year, 0xFF and the
                            // interval. FillRequestReadArchive_Vsp4 puts a computed lower bound in
                            // place of the two 0xFF bytes.
                            Request.Add(3);
                            Request.Add(0x28);
                            if (myTask.m_ParID == ParamId_ArchiveProfile1)
                            {
                                Request.Add(0x00);
                            }
                            else
                            {
                                Request.Add(0x01);
                            }
                            Request.Add(0xFF);
                            Request.Add(0xFF);
                            // The search works from taskTime, and only an exact minute-0 time is
                            // moved. A time such as 14:17:05 is sent unchanged.
                            myTime = myTask.taskTime;
                            if (Sp3DriverHelper.GetMinute(myTime) == 0)
                            {
                                if (Sp3DriverHelper.GetSecond(myTime) < 59)
                                {
                                    // Subtracting seconds+1 at minute 0 gives the previous hour's
                                    // hh:59:59. A second value of 59 is not expected at minute 0,
                                    // so one minute is subtracted instead.
                                    ts = new TimeSpan(0, 0, 0, Sp3DriverHelper.GetSecond(myTime) + 1);
                                }
                                else
                                {
                                    ts = new TimeSpan(0, 0, 1, 0);
                                }
                                // Example: taskTime 14:00:20 minus 21 seconds gives 13:59:59, so
                                // the hour byte sent below becomes 0x13 and the date may also fall
                                // back one day at midnight.
                                myTime = myTime - ts;
                            }
                            // Bytes 10..15 of the verification buffer keep the searched day,
                            // month, year (minus 2000), hour, minute and second. Later stages
                            // compare the stored record against these bytes.
                            task.pVerificationBuffer[10] = (byte)Sp3DriverHelper.GetDay(myTime);
                            task.pVerificationBuffer[11] = (byte)Sp3DriverHelper.GetMonth(myTime);
                            task.pVerificationBuffer[12] = (byte)(Sp3DriverHelper.GetYear(myTime) - 2000);
                            task.pVerificationBuffer[13] = (byte)Sp3DriverHelper.GetHour(myTime);
                            task.pVerificationBuffer[14] = (byte)Sp3DriverHelper.GetMinute(myTime);
                            task.pVerificationBuffer[15] = (byte)Sp3DriverHelper.GetSecond(myTime);
                            // A search time of xx:59:59 is stored as minute 60. This makes it fall
                            // in the last slot in the minute test of stage 3, which checks minute
                            // > mIndex and minute <= mIndex + step.
                            if (task.pVerificationBuffer[14] == 59 && task.pVerificationBuffer[15] == 59)
                            {
                                task.pVerificationBuffer[14] = 60;
                                task.pVerificationBuffer[15] = 0x00;
                            }
                            // Hour, day, month and year go out as BCD, while the buffer copy above
                            // stays binary. Later stages compare the binary copy, not the bytes
                            // sent.
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetHour(myTime)));
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetDay(myTime)));
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetMonth(myTime)));
                            Request.Add(Get2x((byte)(Sp3DriverHelper.GetYear(myTime) - 2000)));
                            // After the 0xFF byte the interval goes out as a plain binary byte,
                            // not BCD, so 30 is sent as 0x1E.
                            Request.Add(0xFF);
                            // An id that is neither profile leaves the interval out, giving a
                            // request one byte shorter than for the profiles.
                            if (myTask.m_ParID == ParamId_ArchiveProfile1)
                            {
                                Request.Add((byte)sett.iUnits2);
                            }
                            else if (myTask.m_ParID == ParamId_ArchiveProfile2)
                            {
                                Request.Add((byte)sett.iUnits9);
                            }
                        }
                        else if (myTask.iStage == 2)    //Запрос информации о состоянии архива
                        {
                            // Archive state request: command 8, sub-command 0x18, argument 0.
                            // FillRequestReadArchive_Vsp4 sends the same three bytes at its stage
                            // 3.
                            Request.Add(8);
                            Request.Add(0x18);
                            Request.Add(0);
                        }
                        else if (myTask.iStage == 3)    //Чтение адреса записи
                        {
                            // Byte 3 of the buffer is the state flag. 0 means the record address
                            // has just been found, so the record header is read next. 1 means the
                            // header has already been checked, so a data slot is read.
                            if (task.pVerificationBuffer[3] == 0)
                            {
                                // Header read: command 6, memory selector 3 or 8, the two address
                                // bytes saved from the search reply, then 7, the size of the
                                // header parsed at stage 4.
                                Request.Add(6);
                                if (myTask.m_ParID == ParamId_ArchiveProfile1)
                                {
                                    Request.Add(3);
                                }
                                else
                                {
                                    Request.Add(8);
                                }
                                // Bytes 1 and 2 of the buffer hold the address high and low byte,
                                // saved by UnpackAnswer when the status byte of the search reply
                                // was 0.
                                Request.Add(task.pVerificationBuffer[1]);
                                Request.Add(task.pVerificationBuffer[2]);
                                Request.Add(7);
                            }
                            else if (task.pVerificationBuffer[3] == 1)
                            {
                                bool Flag = false;
                                // mStep starts at 60 and Flag at false. If no slot matches they
                                // stay that way, and the method returns false after bytes 16..21
                                // are written.
                                ushort mStep = 60;
                                ushort mIndex = 0;
                                // Buffer byte 9 holds the slot length in minutes. If it is 0, this
                                // loop never ends; callers must make sure it is non-zero.
                                for (mIndex = 0; mIndex < 60; mIndex += task.pVerificationBuffer[9])
                                {
                                    // Slot test with length 30: minute 17 matches mIndex 0, since
                                    // 17 > 0 and 17 <= 30, and minute 60 matches mIndex 30. Minute
                                    // 0 matches nothing, which is why stage 1 moves an on-the-hour
                                    // time back to hh:59:59.
                                    if (task.pVerificationBuffer[14] > mIndex && task.pVerificationBuffer[14] <= mIndex + task.pVerificationBuffer[9])
                                    {
                                        // mStep is the zero-based slot number: with 30-minute
                                        // slots, mIndex 30 gives 30 / 30 = 1, the second half
                                        // hour.
                                        mStep = (ushort)(mIndex / task.pVerificationBuffer[9]);
                                        // Each profile record is 8 bytes: a header first, then one
                                        // 8-byte entry per slot. Slot mStep is at base +
                                        // (mStep+1)*8.
                                        address = (ushort)(((task.pVerificationBuffer[1] << 8) + task.pVerificationBuffer[2]) + ((mStep + 1) << 3));
                                        // mIndex now holds the end minute of the slot. Slot 0 of
                                        // 30 minutes ends at 30, so the record time becomes
                                        // hh:30:00, and slot 1 reaches 60, which takes the branch
                                        // below.
                                        mIndex += task.pVerificationBuffer[9];
                                        if (mIndex < 60)
                                        {
                                            // Date and hour come from taskTime, while the
                                            // next-hour branch takes the hour from buffer byte 13.
                                            // The two agree unless stage 1 moved the search back
                                            // an hour.
                                            myTime = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime),
                                                                  Sp3DriverHelper.GetHour(myTask.taskTime), mIndex, 0);
                                        }
                                        else
                                        {
                                            // When the slot ends exactly on the hour, its time is
                                            // set to the start of the next hour and not to minute
                                            // 60.
                                            myTime = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime),
                                                                  task.pVerificationBuffer[13], 0, 0);
                                            ts = new TimeSpan(0, 1, 0, 0);
                                            myTime += ts;
                                        }
                                        // Flag records that a slot was found, so the address
                                        // request below is built only for a real match.
                                        Flag = true;
                                        break;
                                    }
                                }
                                // Bytes 16..21 keep the record time that UnpackAnswer later puts
                                // on the answer. They are written before Flag is checked, so they
                                // change even when no slot matched.
                                task.pVerificationBuffer[16] = (byte)Sp3DriverHelper.GetDay(myTime);
                                task.pVerificationBuffer[17] = (byte)Sp3DriverHelper.GetMonth(myTime);
                                task.pVerificationBuffer[18] = (byte)(Sp3DriverHelper.GetYear(myTime) - 2000);
                                task.pVerificationBuffer[19] = (byte)Sp3DriverHelper.GetHour(myTime);
                                task.pVerificationBuffer[20] = (byte)Sp3DriverHelper.GetMinute(myTime);
                                task.pVerificationBuffer[21] = (byte)Sp3DriverHelper.GetSecond(myTime);
                                // Same read layout as the header read, but with the computed slot
                                // address and the byte 8 for one 8-byte entry.
                                if (Flag)
                                {
                                    Request.Add(6);
                                    if (myTask.m_ParID == ParamId_ArchiveProfile1)
                                    {
                                        Request.Add(3);
                                    }
                                    else
                                    {
                                        Request.Add(8);
                                    }
                                    // Example: base 0x0120 and slot 1 give 0x0120 + 16 = 0x0130,
                                    // sent as 0x01 then 0x30.
                                    Request.Add((byte)((address >> 8) & 255));
                                    Request.Add((byte)(address & 255));
                                    // The final 8 matches the 8-byte slot reply, with four 16-bit
                                    // values, that UnpackAnswer parses at stage 4.
                                    Request.Add(8);
                                }
                                else
                                {
                                    // No matching slot gives false, which FillRequestRead turns
                                    // into error 13.
                                    return false;
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Unlike the other families, the profile family turns an exception into
                        // false instead of swallowing it.
                        return false;
                    }
                    break;
                // Day and month table family: one 32-byte part per call, picked by the index in
                // byte 9 and the part in byte 8.
                case 1:
                    try
                    {
                        // Table request: command 10, table selector, index, part, 255 and 0.
                        // FillRequestReadArchive_Vsp4 builds the same layout for workType 1 and 7.
                        Request.Add(10);
                        // 45487 is the day archive; any other id uses the day-start table command.
                        if (myTask.m_ParID == 45487)
                        {
                            // Every id other than 45487 gets selector 134, month ids included,
                            // which differs from the 131 that FillRequestReadArchive_Vsp4 sends
                            // for months.
                            Request.Add(6);
                        }
                        else
                        {
                            Request.Add(134);
                        }
                        // Bytes 9 and 8 of the buffer are the day (or month) index and the table
                        // part index. The day/month parsing stages in UnpackAnswer set them.
                        Request.Add(task.pVerificationBuffer[9]);
                        // The part byte follows the index byte, so the meter gets index 5, part 0
                        // as the bytes 5, 0.
                        Request.Add(task.pVerificationBuffer[8]);
                        Request.Add(255);
                        Request.Add(0);
                    }
                    catch
                    {
                    }
                    break;
                // Event log family: command 9, the log number for the id, then the entry index.
                case 2:
                    try
                    {
                        // The log numbers do not follow id order, so each id is listed on its own,
                        // except one run that maps by an offset.
                        Request.Add(9);
                        // Each event-log parameter maps to its own meter log number. m_mStart is
                        // the entry index within that log.
                        if (myTask.m_ParID == 45200)
                        {
                            Request.Add(1);
                        }
                        else if (myTask.m_ParID == 45201)
                        {
                            Request.Add(7);
                        }
                        else if (myTask.m_ParID == 45202)
                        {
                            Request.Add(8);
                        }
                        else if (myTask.m_ParID == 45203)
                        {
                            Request.Add(9);
                        }
                        else if (myTask.m_ParID == 45204)
                        {
                            Request.Add(10);
                        }
                        else if (myTask.m_ParID == 45205)
                        {
                            Request.Add(64);
                        }
                        else if (myTask.m_ParID == 45206)
                        {
                            Request.Add(65);
                        }
                        else if (myTask.m_ParID == 45207)
                        {
                            Request.Add(3);
                        }
                        else if (myTask.m_ParID == 45208)
                        {
                            Request.Add(4);
                        }
                        else if (myTask.m_ParID == 45209)
                        {
                            Request.Add(62);
                        }
                        else if (myTask.m_ParID == 45210)
                        {
                            Request.Add(63);
                        }
                        else if (myTask.m_ParID == 45211)
                        {
                            Request.Add(2);
                        }
                        else if (myTask.m_ParID == 45212)
                        {
                            Request.Add(5);
                        }
                        else if (myTask.m_ParID == 45213)
                        {
                            Request.Add(6);
                        }
                        else if (myTask.m_ParID == 45214)
                        {
                            Request.Add(61);
                        }
                        else if (myTask.m_ParID == 45215)
                        {
                            Request.Add(69);
                        }
                        else if (myTask.m_ParID == 45216)
                        {
                            Request.Add(70);
                        }
                        else if (myTask.m_ParID == 45217)
                        {
                            Request.Add(71);
                        }
                        else if (myTask.m_ParID >= 45220 && myTask.m_ParID <= 45267)
                        {
                            // These ids map onto a run of log numbers: 45220 -> 11 up to 45267 ->
                            // 58.
                            Request.Add((byte)(myTask.m_ParID - 45209));
                        }
                        else if (myTask.m_ParID == 45268)
                        {
                            Request.Add(59);
                        }
                        else if (myTask.m_ParID == 45269)
                        {
                            Request.Add(66);
                        }
                        else if (myTask.m_ParID == 45270)
                        {
                            Request.Add(67);
                        }
                        else if (myTask.m_ParID == 45271)
                        {
                            Request.Add(68);
                        }
                        else if (myTask.m_ParID == 45272)
                        {
                            Request.Add(60);
                        }
                        // Every id that FillRequestRead sends here, 45200..45217 and 45220..45272,
                        // has a log number, so the request is three bytes. m_mStart has already
                        // been limited there to 0..9 or 0..19 before the byte cast.
                        Request.Add((byte)myTask.m_mStart);
                    }
                    catch
                    {
                    }
                    break;
                // Maximum power family: 45379 asks for interval lengths, and 45380 and 45381 ask
                // for a maxima descriptor of profile 1 or 2.
                case 3:
                    try
                    {
                        // 45379 sends m_mStart unchanged, and FillRequestRead allows 1..12 for it.
                        if (myTask.m_ParID == 45379)        //Запрос длительности интервалов.
                        {
                            Request.Add(0x08);
                            Request.Add(0x1C);
                            Request.Add(0x00);
                            // The index is the fourth byte of a four-byte request. The descriptor
                            // request below is five bytes, with an extra profile byte.
                            Request.Add((byte)myTask.m_mStart);
                        }
                        else if (myTask.m_ParID == 45380 || myTask.m_ParID == 45381)    //Запрос описателя записи
                        {
                            // Other ids build nothing in this family and still return true.
                            Request.Add(0x08);
                            Request.Add(0x1C);
                            Request.Add(0x01);
                            // Gives 0 for profile 1 and 1 for profile 2. The meter numbers the
                            // maxima entries from 0, while m_mStart starts at 1, hence the -1.
                            Request.Add((byte)(myTask.m_ParID - 45380));
                            Request.Add((byte)(myTask.m_mStart - 1));
                        }
                    }
                    catch
                    {
                    }
                    break;
                // Tariff energy family: 0x0A, energy array selector, month or 0, tariff, 0xFF,
                // 0x00, six bytes for every id in 45382..45414.
                case 4:
                    try
                    {
                        // Tariff energy requests. The second byte chooses the energy array, and
                        // m_mStart is the tariff, where 0 is the total. For 45391..45414, the
                        // third byte is the month 1..12.
                        if (myTask.m_ParID == 45382)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            // FillRequestRead allows tariff 0..8 here, where 0 is the total, so
                            // the byte cast never wraps.
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45383)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x01);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45384)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x02);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45385)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x04);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45386)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x05);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45387)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x81);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45388)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x82);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45389)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x84);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID == 45390)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x85);
                            Request.Add(0x00);
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID >= 45391 && myTask.m_ParID <= 45402)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x03);
                            // Example: 45395 gives 45395 - 45390 = 5, the fifth month, on array
                            // 0x03. 45391 gives month 1 and 45402 gives 12.
                            Request.Add((byte)(myTask.m_ParID - 45390));
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                        else if (myTask.m_ParID >= 45403 && myTask.m_ParID <= 45414)
                        {
                            Request.Add(0x0A);
                            Request.Add(0x83);
                            // Example: 45403 gives month 1 and 45414 gives 12, on array 0x83.
                            Request.Add((byte)(myTask.m_ParID - 45402));
                            Request.Add((byte)myTask.m_mStart);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                        }
                    }
                    catch
                    {
                    }
                    break;
            }

            // Reached by every family except a profile failure, so true does not show that any
            // bytes were added.
            return true;
        }
        /// <summary>
        /// Builds requests for the current archive layout; workType is 0 for the profile or 1/7 for
        /// the day/month table. It returns false when a setting or a stored archive state is
        /// missing. The caller then returns error 13 instead of sending a request.
        /// </summary>
        private bool FillRequestReadArchive_Vsp4(UzelDesc myUzel, ClientTask myTask, System.Collections.Generic.List<byte> Request, int workType)
        {
            // sett holds node settings such as the intervals. task holds the per-task buffer that
            // carries search and table state across calls.
            DOPSTRUCT sett = myUzel.pDopStruct;
            DateTime dtStart;
            DOPSTRUCT task = myTask.pAddStruct;

            // workType 0 handles the profile flow of format 5; workType 1 and 7 share one table
            // branch for formats 6 and 7.
            switch (workType)
            {
                case 0:
                    {
                        if (myTask.iStage == 2)
                        {
                            // If the header found earlier is for the very hour requested, the
                            // address search is skipped. The code jumps straight to reading the
                            // slot at stage 4, with the minute and second taken from the task
                            // time.
                            if (task.pVerificationBuffer[3] == 1)                                   // Запись неопределенного/потерянного адреса
                            {
                                // The shortcut needs the stored search time in bytes 10..13 to
                                // equal taskTime's day, month, year and hour, and also the header
                                // fields in bytes 5, 6, 7 and 4. A task for any other hour falls
                                // through and searches again.
                                if (task.pVerificationBuffer[10] == Sp3DriverHelper.GetDay(myTask.taskTime) &&
                                    task.pVerificationBuffer[11] == Sp3DriverHelper.GetMonth(myTask.taskTime) &&
                                    task.pVerificationBuffer[12] == Sp3DriverHelper.GetYear(myTask.taskTime) - 2000 &&
                                    task.pVerificationBuffer[13] == Sp3DriverHelper.GetHour(myTask.taskTime) &&
                                    task.pVerificationBuffer[10] == task.pVerificationBuffer[5] &&
                                    task.pVerificationBuffer[11] == task.pVerificationBuffer[6] &&
                                    task.pVerificationBuffer[12] == task.pVerificationBuffer[7] &&
                                    task.pVerificationBuffer[13] == task.pVerificationBuffer[4])
                                {
                                    // Moving to stage 4 here makes the else-if chain below build
                                    // the slot read in this same call, so one request goes out,
                                    // not a search followed by a read.
                                    myTask.iStage = 4;
                                    // Byte 14 is refreshed because the stage-4 slot arithmetic
                                    // reads it. Its earlier value belongs to the earlier search.
                                    task.pVerificationBuffer[14] = (byte)Sp3DriverHelper.GetMinute(myTask.taskTime);
                                    task.pVerificationBuffer[15] = (byte)Sp3DriverHelper.GetSecond(myTask.taskTime);
                                }
                            }
                        }
                        //1) read settings
                        if (myTask.iStage == 2)
                        {
                            // Search request layout: command 3, sub-command 0x28, profile byte,
                            // 16-bit lower bound, BCD hour, day, month and year, 0xFF, then the
                            // interval.
                            Request.Add(3);
                            Request.Add(0x28);

                            // These lookups fail only for a non-profile id. The first two bytes
                            // are already in Request then, and FillRequestRead returns 13 instead
                            // of sending it.
                            int tInt = GetTIntFromSettings(myTask, myUzel);
                            if (tInt == -1)
                            {
                                return false;
                            }

                            // The profile byte here is 0 or 1 from the settings lookup, not a test
                            // on the id as in the older layout.
                            int profile = GetProfileNumberFromSettings(myTask, myUzel);
                            if (profile == -1)
                            {
                                return false;
                            }
                            // Until the checks below pass, the request holds only command,
                            // sub-command and profile, so a false return always leaves a partial
                            // request behind.
                            Request.Add((byte)profile);

                            ushort endOfArchive = 0xFFFF;  // Лента ещё не заполнялась
                            string tempValue;
                            // The archive state reply (format 5, header call) must have filled
                            // TempData. Without it there is no start address, so the request
                            // cannot be built.
                            if (ObvaTo.StringHelper.IsNullOrEmpty(tempValue = myTask.TempData.Get(IsArchiveOverflow)))
                            {
                                return false;
                            }
                            // The texts stored by the archive-state parse are plain decimal
                            // numbers, so byte.Parse and ushort.Parse read them back unchanged.
                            byte isArchiveOverflow = byte.Parse(tempValue);
                            if (ObvaTo.StringHelper.IsNullOrEmpty(tempValue = myTask.TempData.Get(CurrentRowAddress)))
                            {
                                return false;
                            }
                            // The address is the newest row address from the archive-state reply.
                            // The search bound below counts back from it.
                            ushort currentRowAddress = ushort.Parse(tempValue);

                            // CurrentRowTime is written in the same step as the two keys checked
                            // above, so it exists whenever they do.
                            System.DateTime firstRowTime = DateTime.ParseExact(myTask.TempData.Get(CurrentRowTime), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                            // The lower search bound is counted back from the newest record. That
                            // covers the hours between the request and the newest row, plus 3
                            // spare hours. Each hour takes (60/tInt + 1) records of 8 bytes, and
                            // 0xFFFF marks a bound that is not used.
                            if (firstRowTime >= myTask.taskTime)
                            {
                                // Only a newest row at or after the requested time gives a bound.
                                // An older row keeps 0xFFFF, so the meter searches without a lower
                                // bound.
                                System.TimeSpan tdiff = firstRowTime - myTask.taskTime;
                                double hoursDiff = tdiff.TotalHours;
                                // Example: tInt 15 and a 1.5-hour gap give (4 + 1) * 8 = 40 bytes
                                // per hour times 4.5, which is 180 after the cast drops any
                                // fraction.
                                if (hoursDiff >= 0)
                                {
                                    // Worked example: tInt = 30 and a 2-hour gap give (2+1)*8 = 24
                                    // bytes per hour, times 5 hours, which is 120.
                                    ushort lastOverRownum = (ushort)((ushort)((60 / tInt + 1) * 8) * (hoursDiff + 3)); // hoursDiff+3 --- запас на переход лета/зимы и т.д.
                                    // When the archive has not wrapped and the back-count passes
                                    // address 0, the search starts from 0. Otherwise the
                                    // subtraction wraps around the ushort range.
                                    if (isArchiveOverflow == 0 && currentRowAddress <= lastOverRownum)
                                    { 
                                        endOfArchive = 0; // Перезапись уже началась 
                                    }
                                    else
                                    { 
                                        // Example: address 1024 minus 180 gives 844, 0x034C. With
                                        // a wrapped archive and address 100, 100 - 180 is -80, and
                                        // the ushort cast turns it into 65456, which points into
                                        // the older end of the ring.
                                        endOfArchive = (ushort)(currentRowAddress - lastOverRownum);
                                    }
                                }
                            }
                            // The bound goes high byte first, the same order as the address bytes
                            // in the archive-state reply.
                            Request.Add((byte)((endOfArchive >> 8) & 0xFF));
                            Request.Add((byte)(endOfArchive & 0xFF));

                            dtStart = myTask.taskTime;
                            // Bytes 10..15 keep the searched time in binary with year minus 2000,
                            // unlike the BCD bytes sent. The next stage-2 shortcut and the stage-4
                            // slot read use them.
                            task.pVerificationBuffer[10] = (byte)Sp3DriverHelper.GetDay(dtStart);
                            task.pVerificationBuffer[11] = (byte)Sp3DriverHelper.GetMonth(dtStart);
                            task.pVerificationBuffer[12] = (byte)(Sp3DriverHelper.GetYear(dtStart) - 2000);
                            task.pVerificationBuffer[13] = (byte)Sp3DriverHelper.GetHour(dtStart);
                            task.pVerificationBuffer[14] = (byte)Sp3DriverHelper.GetMinute(dtStart);
                            task.pVerificationBuffer[15] = (byte)Sp3DriverHelper.GetSecond(dtStart);
                            
                            // The searched time is taskTime as given, without the minute-0 step
                            // back used by the older layout.
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetHour(dtStart)));
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetDay(dtStart)));
                            Request.Add(Get2x((byte)Sp3DriverHelper.GetMonth(dtStart)));
                            Request.Add(Get2x((byte)(Sp3DriverHelper.GetYear(dtStart) - 2000)));
                            Request.Add(0xFF);
                            // The last request byte is the slot length, so the meter returns
                            // matching records for that interval only.
                            Request.Add((byte)tInt);
                            // The request is complete here, and UnpackAnswer's stage 2 expects a
                            // one-byte acknowledgement with low nibble 0.
                            return true;
                        }
                        else if (myTask.iStage == 3)//  показать индекс последней записи 
                        {
                            // Status poll: UnpackAnswer stays at stage 3 while the meter answers
                            // status 1, so this request repeats until another status arrives.
                            Request.Add(8);
                            Request.Add(0x18);
                            Request.Add(0);
                            // These three bytes do not depend on the profile. The profile is
                            // checked in the reply instead, through its byte 2.
                            return true;
                        }
                        //2) read archive addres
                        else if (myTask.iStage == 4)
                        {
                            if (task.pVerificationBuffer[3] == 0)   // Запись определенного/найденного адреса
                            {
                                // Same header read as the older layout: command 6, selector 3 or
                                // 8, the address bytes saved from the search reply, then 7.
                                Request.Add(6);
                                if (myTask.m_ParID == ParamId_ArchiveProfile1)
                                {
                                    Request.Add(3);
                                }
                                else
                                {
                                    Request.Add(8);
                                }
                                Request.Add(task.pVerificationBuffer[1]);
                                Request.Add(task.pVerificationBuffer[2]);
                                // Reads the 7-byte record header at the found address: date/time
                                // fields, the slot length and a sum byte.
                                Request.Add(7);         // Архив интегрального профиля мощности
                                return true;
                            }
                            else if (task.pVerificationBuffer[3] == 1)
                            {
                                // Byte 14 holds taskTime's minute, set at stage 2 or by the
                                // shortcut. Byte 9 is the raw slot length from the header and must
                                // be non-zero for the division below.
                                int iMin = task.pVerificationBuffer[14];
                                // Uses the slot arithmetic from the older layout: the slot at base
                                // + (slot+1)*8 ends at (slot+1)*len - 1 minutes and 59 seconds.
                                // For example, with len 30 and minute 40, slot 1 is at base+16 and
                                // ends at xx:59:59.
                                int iStep = iMin / task.pVerificationBuffer[9];
                                // The base address is rebuilt from bytes 1 and 2, high byte first,
                                // as saved from the search reply.
                                ushort address = (ushort)((task.pVerificationBuffer[1] << 8) + task.pVerificationBuffer[2]);
                                address += (ushort)((iStep + 1) * 8);
                                // The record time uses taskTime's date and hour with the slot end
                                // minute. With 15-minute slots and 10:05, slot 0 gives 10:14:59.
                                DateTime dtRecord = new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime),
                                                                      Sp3DriverHelper.GetHour(myTask.taskTime), (iStep + 1) * task.pVerificationBuffer[9] - 1, 59);
                                // Bytes 16..21 keep the record time for the stamp that
                                // UnpackAnswer builds from the 8-byte slot reply.
                                task.pVerificationBuffer[16] = (byte)Sp3DriverHelper.GetDay(dtRecord);
                                task.pVerificationBuffer[17] = (byte)Sp3DriverHelper.GetMonth(dtRecord);
                                task.pVerificationBuffer[18] = (byte)(Sp3DriverHelper.GetYear(dtRecord) - 2000);
                                task.pVerificationBuffer[19] = (byte)Sp3DriverHelper.GetHour(dtRecord);
                                task.pVerificationBuffer[20] = (byte)Sp3DriverHelper.GetMinute(dtRecord);
                                task.pVerificationBuffer[21] = (byte)Sp3DriverHelper.GetSecond(dtRecord);

                                Request.Add(6);
                                if (myTask.m_ParID == ParamId_ArchiveProfile1)
                                {
                                    Request.Add(3);
                                }
                                else
                                {
                                    Request.Add(8);
                                }
                                // The slot address goes high byte first, then 8, the size of one
                                // slot entry.
                                Request.Add((byte)((address >> 8) & 255));
                                Request.Add((byte)(address & 255));
                                Request.Add(8);
                                return true;
                            }
                        }
                        // A stage outside 2..4, or stage 4 with a state byte other than 0 or 1,
                        // reaches the final false.
                        break;
                    }
                // Day and month tables share one builder. Only the command byte depends on the id.
                case 1:
                case 7:
                    {
                        byte cmd;

                        // Month ids use command 131, the day-start id uses 134 and the day id uses
                        // 6. Any other id builds no request.
                        if (myTask.m_ParID == ParamId_ArchiveMonthStart || myTask.m_ParID == ParamId_ArchiveMonthEnd)
                        {
                            // Month start and month end read the same table. They differ only in
                            // how stage 1 picks the month index and how the row is stamped.
                            cmd = 131;
                        }
                        else if (myTask.m_ParID == ParamId_ArchiveDayStart)
                        {
                            // The day-start id uses 134, the same selector the older layout sends
                            // for every non-day id.
                            cmd = 134;
                        }
                        else if (myTask.m_ParID == ParamId_ArchiveDay)
                        {
                            cmd = 6;
                        }
                        else
                        {
                            // Returning false leaves Request empty here, since the check runs
                            // before any byte is added.
                            return false;
                        }

                        Request.Add(10);
                        Request.Add(cmd);
                        // UnpackAnswer set byte 9 to the day or month index at stage 1. Byte 8 is
                        // the part counter that it increases after each 32-byte part.
                        Request.Add(task.pVerificationBuffer[9]);
                        Request.Add(task.pVerificationBuffer[8]);
                        Request.Add(255);
                        Request.Add(0);
                        return true;
                    }
            }

            // Reached when the profile branch breaks out without building a request, and for any
            // workType other than 0, 1 and 7.
            return false;
        }


        // Сервисные функции
        private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                                 ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
            return 0;
        }

        /// <summary>
        /// Turns one single-value reply into its text for format 3, or for formats handled by the
        /// generic path. Return codes: 9 means a bad reply shape, 12 means bad settings or a failed
        /// conversion, and 0 means success with Value set.
        /// </summary>
        private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                             ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel,
                             byte[] Answer, ref int iFlagReadWrite, ref string Value)
        {
            double cmp;
            uint tmp = 0;
            // bItem is a scratch array for decoded or raw reply bytes. No branch reads more than
            // 16 of its 64 entries.
            byte[] bItem = new byte[64];

            DOPSTRUCT sett = myUzel.pDopStruct;
            int i;

            // Only algorithm code 1 decodes the raw reply by parameter id. Ids without a branch,
            // such as 45220..45272 or 45379..45414, end with 9.
            if (myTask.m_AlgorithmCode == 1)
            {
                // Tariff energy, scaled as raw * TR / (2 * constant). For example, raw 10000 with
                // ratios 1 and constant 5000 gives 1.0000.
                if (myTask.m_ParID >= 45415 && myTask.m_ParID <= 45486)
                {
                    try
                    {
                        // The energy reply is exactly four bytes, one 32-bit count, big-endian.
                        if (Answer.Length != 4)
                        {
                            return 9;
                        }
                        // The length is checked before the settings, so a short reply reports 9
                        // even when the settings are also bad.
                        if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                        {
                            return 12;
                        }
                        // Both ratios must be in 1..65535 even when UsingTransformationRatio is
                        // off and they are not applied.
                        if (sett.iUnits7 <= 0 || sett.iUnits7 > 65535)
                        {
                            return 12;
                        }
                        if (sett.iUnits8 <= 0 || sett.iUnits8 > 65535)
                        {
                            return 12;
                        }

                        // The 4 reply bytes are big-endian, so they are reversed before
                        // BitConverter reads them.
                        cmp = System.BitConverter.ToUInt32(Answer.Take(4).Reverse().ToArray(), 0);
                        // Both ratio flags are set, so with UsingTransformationRatio = "1" the
                        // count is multiplied by iUnits8 and then by iUnits7.
                        cmp = GetPresentValueWithTR(myTask, myUzel, cmp, true, true);
                        // 2u times the constant gives the divisor. Constant code 1 gives 50000, so
                        // a raw 50000 with ratios off reads 1.0000.
                        cmp /= 2u * GetConstA(sett.iUnits6);
                        // Four decimals with the invariant culture, so the decimal separator is
                        // always a point.
                        Value = cmp.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch
                    {
                        return 12;
                    }
                }
                else if (myTask.m_ParID >= 45218 && myTask.m_ParID <= 45219)
                {
                    // Clock reply: 8 BCD bytes holding seconds, minutes and hours, a byte not read
                    // here, day, month, year since 2000 and a flag.
                    if (Sp3DriverHelper.GetLength(Answer) != 8)
                    {
                        return 9;
                    }

                    // All eight bytes go through Get10x, so a bad nibble turns a field into 0
                    // instead of failing.
                    for (i = 0; i <= 7; i++)
                    {
                        bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                    }

                    // Byte 7 of the clock reply is 0 or 1. 45219 reports it, and any other value
                    // means a bad reply.
                    if (bItem[7] != 0 && bItem[7] != 1)
                    {
                        return 9;
                    }
                    // A day or month of 0 means the BCD did not decode or the date is empty; in
                    // either case DateTime cannot be built.
                    if (bItem[4] == 0 || bItem[5] == 0)
                    {
                        return 9;
                    }

                    // 45218 reports the clock time and 45219 the flag, from the same reply.
                    if (myTask.m_ParID == 45218)
                    {
                        // Example: bytes 0x30, 0x15, 0x09, x, 0x21, 0x06, 0x24, 0x00 give
                        // "21.06.2024 09:15:30".
                        Value = (new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0])).ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        Value = (bItem[7] != 0) ? "1" : "0";
                    }
                }
                else if (myTask.m_ParID == 45273 || myTask.m_ParID == 45274)
                {
                    // Seven bytes: bytes 0..3 raw and bytes 4..6 as BCD day, month and year.
                    if (Sp3DriverHelper.GetLength(Answer) != 7)
                    {
                        return 9;
                    }

                    for (i = 0; i < 7; i++)
                    {
                        if (i < 4)
                        {
                            bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                        }
                        else
                        {
                            bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                        }
                    }

                    if (bItem[4] == 0 || bItem[5] == 0)
                    {
                        return 9;
                    }

                    if (myTask.m_ParID == 45274)
                    {
                        // Example: bytes 4..6 of 0x01, 0x02, 0x23 give "01.02.2023".
                        Value = (new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4])).ToString("dd.MM.yyyy", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Four raw bytes, big-endian, padded to 10 digits.
                        tmp = 0;
                        // The four raw bytes are shifted in high byte first to form one 32-bit
                        // number.
                        for (i = 0; i < 4; i++)
                        {
                            tmp <<= 8;
                            tmp |= bItem[i];
                        }
                        // Example: 0x00, 0x01, 0xE2, 0x40 give 123456, printed as "0000123456".
                        Value = tmp.ToString("D10");
                    }
                }
                else if (myTask.m_ParID == 45275)
                {
                    // Two-byte reply in which only the second byte counts, so 0xFE reads as -2.
                    if (Sp3DriverHelper.GetLength(Answer) != 2)
                    {
                        return 9;
                    }

                    // The second byte is read as a signed value.
                    Value = ((sbyte)Sp3DriverHelper.GetAt<byte>(Answer, 1)).ToString();
                }
                else if (myTask.m_ParID == 45276 || myTask.m_ParID == 45277)
                {
                    // Ten-byte reply; only bytes 0..3 are read, as two big-endian 16-bit values,
                    // one for each id.
                    if (Sp3DriverHelper.GetLength(Answer) != 10)
                    {
                        return 9;
                    }

                    for (i = 0; i < 4; i++)
                    {
                        bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                    }

                    if (myTask.m_ParID == 45276)
                    {
                        // Example: bytes 0x01, 0x2C give 300 for 45276. 45277 reads bytes 2 and 3
                        // the same way.
                        Value = (((bItem[0] << 8) + bItem[1])).ToString();
                    }
                    else
                    {
                        Value = (((bItem[2] << 8) + bItem[3])).ToString();
                    }
                }
                else if (myTask.m_ParID == 45278)
                {
                    // Three BCD bytes are printed as two-digit groups joined by dots.
                    if (Sp3DriverHelper.GetLength(Answer) != 3)
                    {
                        return 9;
                    }

                    for (i = 0; i < 3; i++)
                    {
                        bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                    }

                    // Example: 0x01, 0x23, 0x45 give "01.23.45". A byte with a nibble above 9
                    // prints as 00.
                    Value = bItem[0].ToString("D2") + "." + bItem[1].ToString("D2") + "." + bItem[2].ToString("D2");
                }
                else if (myTask.m_ParID == 45279 || myTask.m_ParID == 45280)
                {
                    // Two bytes; the first must be zero and the second is the value.
                    if (Sp3DriverHelper.GetLength(Answer) != 2)
                    {
                        return 9;
                    }

                    // A non-zero first byte rejects the reply, so only 0..255 can be reported.
                    if (Sp3DriverHelper.GetAt<byte>(Answer, 0) != 0)
                    {
                        return 9;
                    }

                    Value = (Sp3DriverHelper.GetAt<byte>(Answer, 1)).ToString();
                }
                else if (myTask.m_ParID == 45281 || myTask.m_ParID == 45282)
                {
                    // 45281 and 45282 use different request sub-commands but the same three-byte
                    // layout.
                    if (Sp3DriverHelper.GetLength(Answer) != 3)
                    {
                        return 9;
                    }

                    for (i = 0; i < 3; i++)
                    {
                        bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                    }

                    // The middle field has a minimum of one digit: 0x12, 0x03, 0x45 give
                    // "12.3.45". Values of 10 or more still print two digits.
                    Value = bItem[0].ToString("D2") + "." + bItem[1].ToString("D1") + "." + bItem[2].ToString("D2");
                }
                else if (myTask.m_ParID >= 45283 && myTask.m_ParID <= 45289)
                {
                    // Seven ids read single bits from one two-byte status reply.
                    if (Sp3DriverHelper.GetLength(Answer) != 2)
                    {
                        return 9;
                    }

                    // 45283..45286 take bits 0..3 of byte 1, and 45287 and 45288 take bits 0 and 1
                    // of byte 0.
                    if (myTask.m_ParID == 45283)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 1) & 1)).ToString();
                    }
                    else if (myTask.m_ParID == 45284)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 1) >> 1) & 1).ToString();
                    }
                    else if (myTask.m_ParID == 45285)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 1) >> 2) & 1).ToString();
                    }
                    else if (myTask.m_ParID == 45286)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 1) >> 3) & 1).ToString();
                    }
                    else if (myTask.m_ParID == 45287)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 0) >> 0) & 1).ToString();
                    }
                    else if (myTask.m_ParID == 45288)
                    {
                        Value = ((Sp3DriverHelper.GetAt<byte>(Answer, 0) >> 1) & 1).ToString();
                    }
                    else if (myTask.m_ParID == 45289)
                    {
                        // A clear bit 2 gives "1"; a set bit 2 gives "5".
                        if (((Sp3DriverHelper.GetAt<byte>(Answer, 0) >> 2) & 1) == 0)
                        {
                            Value = "1";
                        }
                        else
                        {
                            Value = "5";
                        }
                    }
                }
                else if (myTask.m_ParID == 45290)
                {
                    // Five bytes shown as hexadecimal, without any decoding.
                    if (Sp3DriverHelper.GetLength(Answer) != 5)
                    {
                        return 9;
                    }

                    // Example: 01 0A FF 00 10 gives "01-0A-FF-00-10"; the bytes are printed in
                    // reply order.
                    Value = Sp3DriverHelper.GetAt<byte>(Answer, 0).ToString("X2") + "-" +
                            Sp3DriverHelper.GetAt<byte>(Answer, 1).ToString("X2") + "-" +
                            Sp3DriverHelper.GetAt<byte>(Answer, 2).ToString("X2") + "-" +
                            Sp3DriverHelper.GetAt<byte>(Answer, 3).ToString("X2") + "-" +
                            Sp3DriverHelper.GetAt<byte>(Answer, 4).ToString("X2");
                }
                else if (myTask.m_ParID == 45291)
                {
                    // Exactly 16 bytes are required even for shorter text, and trailing zero bytes
                    // are dropped before decoding.
                    if (Sp3DriverHelper.GetLength(Answer) != 16)
                    {
                        return 9;
                    }

                    // Reads up to 16 bytes of text in code page 1251, stopping at the first zero
                    // byte.
                    Value = ObvaTo.StringHelper.StringFromBytes(1251, Answer.Take(16).TakeWhile(c => c != 0).ToArray(), 0);
                }
                else if (myTask.m_ParID == 45292)
                {
                    // Seven-byte reply, of which only the last byte is used.
                    if (Sp3DriverHelper.GetLength(Answer) != 7)
                    {
                        return 9;
                    }

                    // Byte 6 must be 0..7. Anything higher is a bad reply and not a value.
                    bItem[0] = Sp3DriverHelper.GetAt<byte>(Answer, 6);
                    if (bItem[0] > 7)
                    {
                        return 9;
                    }
                    // A code in 0..7 is reported as 1..8.
                    Value = (bItem[0] + 1).ToString();
                }
                else if (myTask.m_ParID >= 45293 && myTask.m_ParID <= 45301)
                {
                    // Three raw bytes that several ids read as bit fields.
                    if (Sp3DriverHelper.GetLength(Answer) != 3)
                    {
                        return 9;
                    }

                    for (i = 0; i < 3; i++)
                    {
                        bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                    }

                    // 45293 and 45294 look up two-bit fields in a four-entry table of the text
                    // values 0.2, 0.5, 1.0 and 2.0.
                    if (myTask.m_ParID == 45293)
                    {
                        // The top two bits of byte 0 select one of four values; the same table is
                        // used on bits 5..4 for 45294.
                        switch ((bItem[0] & (3 << 6)) >> 6)
                        {
                            case 0: Value = "0.2"; break;
                            case 1: Value = "0.5"; break;
                            case 2: Value = "1.0"; break;
                            case 3: Value = "2.0"; break;
                        }
                    }
                    else if (myTask.m_ParID == 45294)
                    {
                        switch ((bItem[0] & (3 << 4)) >> 4)
                        {
                            case 0: Value = "0.2"; break;
                            case 1: Value = "0.5"; break;
                            case 2: Value = "1.0"; break;
                            case 3: Value = "2.0"; break;
                        }
                    }
                    else if (myTask.m_ParID == 45295)
                    {
                        // 45295 returns bits 3..2 of byte 0 as a number 0..3, with no lookup
                        // table.
                        Value = (((bItem[0] & (3 << 2)) >> 2)).ToString();
                    }
                    else if (myTask.m_ParID == 45296)
                    {
                        // Bits 1..0 give 5, 1 or 10 for the codes 0, 1 and 2. The code 3 is
                        // rejected with 9.
                        switch (bItem[0] & 3)
                        {
                            case 0: Value = "5"; break;
                            case 1: Value = "1"; break;
                            case 2: Value = "10"; break;
                            default:
                                {
                                    return 9;
                                }
                        }
                    }
                    else if (myTask.m_ParID == 45297)
                    {
                        // 45297 and 45298 read bits 7 and 6 of byte 1, and 45300 and 45301 read
                        // bits 3 and 2 of byte 2.
                        Value = (((bItem[1] & (1 << 7)) >> 7)).ToString();
                    }
                    else if (myTask.m_ParID == 45298)
                    {
                        Value = (((bItem[1] & (1 << 6)) >> 6)).ToString();
                    }
                    else if (myTask.m_ParID == 45299)
                    {
                        // Only the low nibble counts, and values above 6 are rejected.
                        tmp = (uint)(bItem[1] & 15);
                        if (tmp > 6)
                        {
                            return 9;
                        }
                        Value = tmp.ToString();
                    }
                    else if (myTask.m_ParID == 45300)
                    {
                        Value = (((bItem[2] & (1 << 3)) >> 3)).ToString();
                    }
                    else if (myTask.m_ParID == 45301)
                    {
                        Value = (((bItem[2] & (1 << 2)) >> 2)).ToString();
                    }
                }
                else if (myTask.m_ParID >= 45302 && myTask.m_ParID <= 45357)
                {
                    // Three bytes form the reading for every id in 45302..45357. The top two bits
                    // of byte 0 are masked off below.
                    for (i = 0; i < 3; i++)
                    {
                        bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                    }

                    // 45302..45313 are scaled to thousandths, with both ratios applied through the
                    // setting switch.
                    if (myTask.m_ParID >= 45302 && myTask.m_ParID <= 45313)
                    {
                        try
                        {
                            if (sett == null)
                            {
                                return 12;
                            }
                            if (sett.iUnits7 <= 0 || sett.iUnits7 > 65535)
                            {
                                return 12;
                            }
                            if (sett.iUnits8 <= 0 || sett.iUnits8 > 65535)
                            {
                                return 12;
                            }
                            // iUnits3 is an on/off switch for the doubling below, so only 0 and 1
                            // are accepted.
                            if (sett.iUnits3 != 0 && sett.iUnits3 != 1)
                            {
                                return 12;
                            }
                            if (sett.iUnits4 != 1 && sett.iUnits4 != 5 && sett.iUnits4 != 10)
                            {
                                return 12;
                            }

                            // Current values are 22-bit. The top two bits of byte 0 are masked off
                            // as flags.
                            tmp = (uint)((bItem[0] & 0x3F) << 16) + (uint)(bItem[1] << 8) + bItem[2];
                            // With iUnits3 set, the raw value is doubled before scaling to
                            // thousandths.
                            if (sett.iUnits3 != 0)
                            {
                                tmp *= 2u;
                            }
                            // Example: 0x00, 0x27, 0x10 give 10000, so 10.000. With iUnits3 = 1
                            // the value is 20000, so 20.000.
                            cmp = tmp / 1000.0;
                            // iUnits7 and iUnits8 passed the range checks above, so no ExistTR
                            // test is needed before scaling.
                            cmp = GetPresentValueWithTR(myTask, myUzel, cmp, true, true);
                            Value = cmp.ToString("f3", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            return 12;
                        }
                    }
                    else if ((myTask.m_ParID >= 45314 && myTask.m_ParID <= 45320) ||
                            (myTask.m_ParID >= 45324 && myTask.m_ParID <= 45357))
                    {
                        // Same 22-bit value as above. Example: 0x00, 0x56, 0x2E give 22062, which
                        // reads 220.62.
                        tmp = (uint)((bItem[0] & 0x3F) << 16) + (uint)(bItem[1] << 8) + bItem[2];
                        // Hundredths for all these ids. 45324..45342 and 45350..45357 are printed
                        // without any ratio.
                        cmp = tmp / 100.0;
                        // These ids need a voltage ratio and fail with 12 when none is set. Ids
                        // 45321..45323 need a current ratio in the same way.
                        if ((myTask.m_ParID >= 45314 && myTask.m_ParID <= 45320) || (myTask.m_ParID >= 45343 && myTask.m_ParID <= 45349))
                        {
                            if (!ExistTRV(myTask, myUzel))
                            {
                                return 12;
                            }
                            cmp = GetPresentValueWithTR(myTask, myUzel, cmp, false, true);
                        }
                        // Two decimals, invariant culture.
                        Value = cmp.ToString("f2", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if (myTask.m_ParID >= 45321 && myTask.m_ParID <= 45323)
                    {
                        // 45321..45323 use ten-thousandths and the current ratio only.
                        tmp = (uint)((bItem[0] & 0x3F) << 16) + (uint)(bItem[1] << 8) + bItem[2];
                        // Example: 0x00, 0x27, 0x10 give 10000, so 1.0000 before the current
                        // ratio.
                        cmp = tmp / 10000.0;
                        if (!ExistTRA(myTask, myUzel))
                        {
                            return 12;
                        }
                        cmp = GetPresentValueWithTR(myTask, myUzel, cmp, true, false);
                        Value = cmp.ToString("f4", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else if (myTask.m_ParID >= 45358 && myTask.m_ParID <= 45378)
                {
                    // The first three bytes of the block are read whatever the id. Each id then
                    // uses only some of them.
                    for (i = 0; i < 3; i++)
                    {
                        bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                    }

                    // 45363 is handled here, so it never reaches the tenths branch below that also
                    // lists it.
                    if (myTask.m_ParID == 45358 || myTask.m_ParID == 45363)
                    {
                        // These ids reject readings below the given floor as bad replies.
                        if (bItem[0] < 20)
                        {
                            return 9;
                        }
                        Value = bItem[0].ToString();
                    }
                    else if (myTask.m_ParID == 45369 || myTask.m_ParID == 45372)
                    {
                        // 45369 and 45372 reject a byte 0 below 3, and print the byte unscaled.
                        if (bItem[0] < 3)
                        {
                            return 9;
                        }
                        Value = bItem[0].ToString();
                    }
                    else if (myTask.m_ParID >= 45375 && myTask.m_ParID <= 45378)
                    {
                        try
                        {
                            // Power ids need a valid constant code, and the interval of the
                            // profile that byte 0 chooses.
                            if (sett == null)
                            {
                                return 12;
                            }
                            if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                            {
                                return 12;
                            }
                            // Byte 0 chooses the profile whose interval scales the power: 0 uses
                            // iUnits2 and any other value uses iUnits9. The interval replaces byte
                            // 0 before the division.
                            if (bItem[0] == 0)
                            {
                                if (sett.iUnits2 <= 0 || sett.iUnits2 > 60)
                                {
                                    return 12;
                                }
                                // Byte 0 is replaced by the interval, so it no longer holds the
                                // profile choice after this step.
                                bItem[0] = (byte)sett.iUnits2;
                            }
                            else
                            {
                                if (sett.iUnits9 <= 0 || sett.iUnits9 > 60)
                                {
                                    return 12;
                                }
                                bItem[0] = (byte)sett.iUnits9;
                            }
            
                            // The raw power is bytes 1 and 2, big-endian.
                            tmp = ((uint)bItem[1] << 8) + bItem[2];
                            cmp = tmp;
                            // Per-interval power: raw * 60000 / (2 * constant * interval minutes).
                            // With raw 500, constant 5000 and a 30-minute interval, the result is
                            // 100.0.
                            cmp = cmp * 60000.0 / (2u * GetConstA(sett.iUnits6) * bItem[0]);
                            // One decimal. Example: raw 1000, constant code 0 and a 15-minute
                            // interval give 1000 * 60000 / 150000 = 400.0.
                            Value = cmp.ToString("f1", System.Globalization.CultureInfo.InvariantCulture);
                        }
                        catch
                        {
                            return 12;
                        }
                    }
                    else if ((myTask.m_ParID >= 45359 && myTask.m_ParID <= 45362) || myTask.m_ParID == 45368)
                    {
                        // Each pair of ids reads byte 1 or byte 2 of one block, because
                        // FillRequestRead sends the same block index for both. Example: byte 0x32
                        // is 50, so 0.50.
                        if (myTask.m_ParID == 45359 || myTask.m_ParID == 45361)
                        {
                            tmp = bItem[1];
                        }
                        else if (myTask.m_ParID == 45360 || myTask.m_ParID == 45362)
                        {
                            tmp = bItem[2];
                        }
                        else if (myTask.m_ParID == 45368)
                        {
                            // 45368 uses a 16-bit value: 0x13, 0x88 give 5000, so 50.00.
                            tmp = ((uint)bItem[1] << 8) + bItem[2];
                        }
                        // All the ids in this branch use hundredths with no ratio applied.
                        cmp = tmp / 100.0;
                        Value = cmp.ToString("f2", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else if ((myTask.m_ParID >= 45363 && myTask.m_ParID <= 45367) || (myTask.m_ParID == 45370 || myTask.m_ParID == 45371 || myTask.m_ParID == 45373 || myTask.m_ParID == 45374))
                    {
                        // 45364/45366 and 45370/45373 read byte 1, and their partners read byte 2
                        // of the same block.
                        if (myTask.m_ParID == 45364 || myTask.m_ParID == 45366)
                        {
                            tmp = bItem[1];
                        }
                        else if (myTask.m_ParID == 45365 || myTask.m_ParID == 45367)
                        {
                            tmp = bItem[2];
                        }
                        else if (myTask.m_ParID == 45370 || myTask.m_ParID == 45373)
                        {
                            tmp = bItem[1];
                        }
                        else if (myTask.m_ParID == 45371 || myTask.m_ParID == 45374)
                        {
                            tmp = bItem[2];
                        }
                        // Tenths: a byte of 125 reads 12.5.
                        cmp = tmp / 10.0;
                        Value = cmp.ToString("f1", System.Globalization.CultureInfo.InvariantCulture);
                    }
                }
                else
                {
                    // An id inside 45218..45486 with no branch above ends here as a bad reply.
                    return 9;
                }
            }
            else
            {
                // Generic path: formats one value already unpacked by UnpackFormat, according to
                // its type. An unknown type is rejected.
                switch (iDataType)
                {
                    case (Sp3DriverDataTypeEnum.t1_DWORD):
                        {
                            Value = dwValue.ToString();
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t2_FLOAT):
                        {
                            Value = flValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t3_BYTE):
                        {
                            Value = bValue.ToString();
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t4_SByte):
                        {
                            Value = chValue.ToString();
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t5_UShort):
                        {
                            Value = wValue.ToString();
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t6_Short):
                        {
                            Value = shValue.ToString();
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t7_String):
                        {
                            Value = strValue;
                            break;
                        }
                    case (Sp3DriverDataTypeEnum.t8_Double):
                        {
                            Value = dValue.ToString("G7", System.Globalization.CultureInfo.InvariantCulture);
                            break;
                        }
                    default:
                        {
                            return 9;
                        }
                }
            }

            return 0;
        }

        private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue,
                                 ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel,
                                 ref int iFlagReadWrite, ref string Value, ref string Unit)
        {
            return 0;
        }

        /// <summary>
        /// Parses one reply for the task's format and stage, and sets the next stage and bClear.
        /// When m_mLen and m_mStart are both 0, the call only builds the column-header answer.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            // These locals are passed by reference to the helper methods, and only the last,
            // generic branch uses them.
            Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
            uint dwValue = 0;
            float flValue = 0;
            byte bValue = 0;
            sbyte chValue = 0;
            ushort wValue = 0;
            short shValue = 0;
            string strValue = "";
            double dValue = 0;

            int ret, i, j;
            string Value = "";
            string Unit = "";
            double cmp;
            uint tmp;
            DOPSTRUCT sett, task;
            // bItem holds reply bytes during parsing. The longest reply copied into it is 32
            // bytes.
            byte[] bItem = new byte[256];

            sett = myUzel.pDopStruct;
            task = myTask.pAddStruct;
            for (i = 0; i < 256; i++)
            {
                bItem[i] = 0x00;
            }

            if (myTask.m_Format == 3)
            {
                // Stage 0 is the login reply. The low nibble 0 means accepted and 3 gives code
                // 102. Any later stage resets to 0 and falls through, parsing the value.
                if (myTask.iStage == 0)
                {
                    if (Answer.Length == 1)
                    {
                        if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0)
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return 0;
                        }
                        else if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 3)
                        {
                            return 102;
                        }
                    }
                    // Any other status, or any length other than 1, gives 13 and leaves iStage at
                    // 0.
                    return 13;
                }
                else
                {
                    // Resetting the stage before the value is parsed means a failure in the parse
                    // still leaves the task ready to start again with the password.
                    myTask.iStage = 0;
                    myTask.bClear = false;
                }
            }
            if (myTask.m_Format == 5)
            {
                // Both zero selects the header-only run: stage 0 sends the password and stage 1
                // reads the archive state for the profile.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    bool acceptResult = false;
                    // A parse-only call with a 6-byte reply accepts without reading the archive
                    // state.
                    if (myTask.IsParseOnly && Answer.Length == 6)
                    {
                        acceptResult = true;
                    }
                    else
                    {
                        // Stage 0 of the header run needs a one-byte password reply with low
                        // nibble 0, and anything else is 9.
                        if (myTask.iStage == 0)
                        {
                            if (Answer.Length == 1 && ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0))
                            {
                                myTask.iStage = 1;
                                myTask.bClear = true;
                                return 0;
                            }
                            return 9;
                        }
                        // The 7-byte archive-state reply holds byte 0 with the flag and minute,
                        // bytes 1..4 with BCD hour, day, month and year, and bytes 5..6 with the
                        // newest row address.
                        if (Answer.Length != 7)
                        {
                            return 9;
                        }

                        byte b1 = Sp3DriverHelper.GetAt<byte>(Answer, 0);
                        // The top bit of byte 0 flags an archive that has wrapped. The remaining 7
                        // bits are the minute of the newest row, in BCD.
                        byte isArchiveOverflow = (byte)(((b1 & 0x80) > 0) ? 1 : 0);
                        // Example: byte 0 of 0xB0 gives overflow 1 and minute 0x30, which Get10x
                        // turns into 30.
                        b1 = (byte)(b1 & 0x7F);
                        b1 = Get10x(b1);

                        // The address is built high byte first, the same order the search bound is
                        // later sent in.
                        ushort currentArchiveAddress = (ushort)((Sp3DriverHelper.GetAt<byte>(Answer, 5) << 8) + Sp3DriverHelper.GetAt<byte>(Answer, 6));

                        // These values are saved for FillRequestReadArchive_Vsp4 stage 2, which
                        // needs them to bound the search.
                        myTask.TempData[IsArchiveOverflow] = (isArchiveOverflow).ToString();
                        // Example: bytes 0x30, 0x14, 0x21, 0x06, 0x24 give 21.06.2024 14:30:00. A
                        // BCD field that decodes to an impossible date makes new DateTime throw.
                        myTask.TempData[CurrentRowTime] = (new DateTime(Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 4)) + 2000, Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 3)),
                                                                                Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 2)), Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 1)),
                                                                                b1, 00)).ToString("dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        myTask.TempData[CurrentRowAddress] = currentArchiveAddress.ToString();
                        acceptResult = true;
                    }

                    // The header lists six columns, matching the six cells the slot parse writes
                    // after the marker: interval, bMask and four values.
                    if (acceptResult)
                    {
                        myTask.m_Answer = "\tTинт\u000C";
                        myTask.m_Answer += "\tСС\u000C";
                        myTask.m_Answer += "\tAплюс\u000C";
                        myTask.m_Answer += "\tAминус\u000C";
                        myTask.m_Answer += "\tRплюс\u000C";
                        myTask.m_Answer += "\tRминус\u000C";
                        myTask.bClear = false;
                        return 0;
                    }
                    return 13;
                }
                else
                {
                    if (myTask.iStage == 0)
                    {
                        // Settings are checked before the reply, so a misconfigured node fails
                        // with 12 at the first exchange, before any archive read.
                        if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                        {
                            return 12;
                        }
                        if (sett.iUnits7 <= 0 || sett.iUnits7 > 65535)
                        {
                            return 12;
                        }
                        if (sett.iUnits8 <= 0 || sett.iUnits8 > 65535)
                        {
                            return 12;
                        }

                        // The interval is checked here because GetArchiveTime_Vsp4 and the slot
                        // arithmetic divide by it later in the same task.
                        int tInt = GetTIntFromSettings(myTask, myUzel);
                        if (IfBadTInt(tInt))
                        {
                            return 12;
                        }

                        // A password reply of the wrong length or status is 13 here, not 9 as in
                        // the header run.
                        if (Answer.Length != 1)
                        {
                            return 13;
                        }
                        if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) != 0)
                        {
                            return 13;
                        }

                        // The data run needs the archive state saved by a header-only run. Without
                        // it the task fails here with 13, before any archive request.
                        string stm = myTask.TempData.Get(CurrentRowTime);
                        if (ObvaTo.StringHelper.IsNullOrEmpty(stm))
                        {
                            return 13;
                        }
                        int nStage = 1;
                        // If the requested time is older than one interval before the newest row,
                        // the clock check is skipped and the search goes straight to stage 2.
                        // Otherwise the meter clock is read first.
                        DateTime dtEndTime = DateTime.ParseExact(myTask.TempData.Get(CurrentRowTime), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                        TimeSpan sp = new TimeSpan(0, 0, tInt, 0);
                        dtEndTime -= sp;
                        if (myTask.taskTime < dtEndTime)
                        {
                            nStage = 2;
                        }

                        // bClear true makes the next call build the request for the stage chosen
                        // here.
                        myTask.iStage = nStage;
                        myTask.bClear = true;
                        return 0;
                    }
                    else if (myTask.iStage == 1)
                    {
                        // The clock reply has the same 8-byte BCD layout as the format-3 clock
                        // read.
                        if (Answer.Length != 8)
                        {
                            return 9;
                        }

                        // проверяем время
                        for (i = 0; i <= 7; i++)
                        {
                            // Bytes 0..2 are seconds, minutes and hours, and 4..6 are day, month
                            // and year, as used for dt below.
                            bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                        }

                        // Часы, минуты, секунды, день, месяц, год
                        if (bItem[7] != 0 && bItem[7] != 1)
                        {
                            return 9;
                        }
                        if (bItem[4] == 0 || bItem[5] == 0)
                        {
                            return 9;
                        }

                        // Any value that Get10x turned into an impossible hour or date makes new
                        // DateTime throw here.
                        DateTime dt = new DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]);
                        // A slot that has not ended by the meter clock time cannot have a record
                        // yet, so the result is "no data" and not an error.
                        if (GetArchiveTime_Vsp4(myTask, myUzel, myTask.taskTime) >= dt)
                        {
                            FillRequestNoData(myTask, myUzel);
                            return 0;
                        }

                        myTask.iStage = 2;
                        myTask.bClear = true;
                        return 0;
                    }
                    else if (myTask.iStage == 2)                        //Чтение состояния архива
                    {
                        // Stage 2 parses the one-byte acknowledgement of the search request, and
                        // low nibble 0 moves on to the status poll.
                        if (Answer.Length != 1)
                        {
                            myTask.bClear = false;
                            return 9;
                        }
                        // A non-zero status ends the task with 13.
                        if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) != 0)
                        {
                            myTask.bClear = false;
                            return 13;
                        }
                        myTask.iStage = 3;
                        myTask.bClear = true;
                        return 0;
                    }
                    else if (myTask.iStage == 3)                        //Проверяем состояние архива
                    {
                        // Search reply: byte 0 is the status, byte 1 must be 0, byte 2 must match
                        // the profile, and bytes 3..4 hold the address.
                        if (Sp3DriverHelper.GetSize(Answer) != 5)
                        {
                            myTask.bClear = false;
                            return 9;
                        }

                        if (Sp3DriverHelper.GetAt<byte>(Answer, 1) != 0)
                        {
                            myTask.bClear = false;
                            return 9;
                        }

                        // Byte 2 must equal the wire profile byte, 0 for profile 1 and 1
                        // otherwise, so a reply for the other profile is rejected.
                        if (myTask.m_ParID == ParamId_ArchiveProfile1)
                        {
                            if (Sp3DriverHelper.GetAt<byte>(Answer, 2) != 0)
                            {
                                myTask.bClear = false;
                                return 9;
                            }
                        }
                        else
                        {
                            if (Sp3DriverHelper.GetAt<byte>(Answer, 2) != 1)
                            {
                                myTask.bClear = false;
                                return 9;
                            }
                        }

                        // Status 1 keeps iStage at 3, so the next request is the same status poll.
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == 1)        // Запись найдена успешно
                        {
                            myTask.bClear = true;
                            return 0;
                        }
                        else if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == 0)   // Запись найдена, но ходить надо в другой адрес
                        {
                            // Buffer byte 0 takes the profile byte and bytes 1..2 the address,
                            // high then low. Byte 3 becomes 0 so that the header is read next.
                            task.pVerificationBuffer[0] = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                            task.pVerificationBuffer[1] = Sp3DriverHelper.GetAt<byte>(Answer, 3);
                            task.pVerificationBuffer[2] = Sp3DriverHelper.GetAt<byte>(Answer, 4);
                            task.pVerificationBuffer[3] = 0;
                            // bClear is not set here. It is still true from the stage-2
                            // acknowledgement, so the header read follows.
                            myTask.iStage = 4;                                  // Переход на чтение значений по найденному адресу
                            return 0;
                        }
                        else if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == 2)   // Неопределенный адрес, вероятно, что нужное время находится в одной из порций, потерянных при выгрузке информации
                        {
                            FillRequestNoData(myTask, myUzel);
                            return 0;
                        }
                        else if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == 10)
                        {
                            myTask.bClear = false;
                            return 12;
                        }
                        else if (Sp3DriverHelper.GetAt<byte>(Answer, 0) >= 3)
                        {
                            myTask.bClear = false;
                            return 13;
                        }
                        else
                        {
                            myTask.bClear = false;
                            return 9;
                        }
                    }
                    else if (myTask.iStage == 4)                            //Разбор ответа
                    {
                        // State byte 0 means the reply is the 7-byte header, and any other value
                        // means it is the 8-byte slot.
                        if (task.pVerificationBuffer[3] == 0)               //Запись определенного/найденного адреса
                        {
                            if (Answer.Length != 7)
                            {
                                myTask.bClear = false;
                                return 9;
                            }
                            // проверяем время
                            tmp = 0;
                            // The 7th header byte is the low byte of the sum of the first six. The
                            // first five bytes are BCD hour, day, month, year and one more field,
                            // stored into buffer bytes 4..8. The sixth byte is the slot length,
                            // kept raw in byte 9.
                            for (i = 0; i < 6; i++)
                            {
                                tmp += Sp3DriverHelper.GetAt<byte>(Answer, i);
                                if (i < 5)
                                {
                                    // Buffer bytes 4..8 get the decoded fields and byte 9 the raw
                                    // slot length, so byte 9 is used unchanged as a divisor later.
                                    task.pVerificationBuffer[i + 4] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                                }
                                else
                                {
                                    task.pVerificationBuffer[i + 4] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }
                            }

                            tmp &= 255;
                            // Example: header bytes 0x14, 0x21, 0x06, 0x24, 0x00, 0x1E sum to 125,
                            // 0x7D, so byte 6 must be 0x7D. The raw bytes are summed, not the
                            // decoded ones.
                            if (tmp != Sp3DriverHelper.GetAt<byte>(Answer, 6))
                            {
                                myTask.bClear = false;
                                return 9;
                            }

                            // A header with day, month or year of 0 is treated as corrupt.
                            if (task.pVerificationBuffer[5] == 0 || task.pVerificationBuffer[6] == 0 || task.pVerificationBuffer[7] == 0)
                            {
                                // A zero date field ends the task with 9 before the state changes,
                                // so the header is not marked as checked.
                                myTask.bClear = false;
                                return 9;
                            }

                            // Sets the flag to 1 so the next request reads the data slot and not
                            // the header again.
                            task.pVerificationBuffer[3] = 1;
                            // Byte 22 is cleared each time a header passes, together with the
                            // state flag.
                            task.pVerificationBuffer[22] = 0x00;
                            myTask.bClear = true;
                            return 0;
                        }
                        else                                                //Запись неопределенного/потерянного адреса
                        {
                            // The slot reply must be exactly 8 bytes: four 16-bit values.
                            if (Answer.Length != 8)
                            {
                                myTask.bClear = false;
                                return 9;
                            }
                            bool FlagEmptyArchive = true;

                            // All 0xFF bytes mean an empty slot.
                            for (i = 0; i < 8; i++)
                            {
                                // Each byte is copied into bItem during the test, so the flag
                                // clearing below works on the copy and leaves the reply array
                                // unchanged.
                                if ((bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i)) != 0xFF)
                                {
                                    FlagEmptyArchive = false;
                                }
                            }

                            // An all-0xFF slot is reported as no data, not as an error.
                            if (FlagEmptyArchive)
                            {
                                FillRequestNoData(myTask, myUzel);
                                return 0;
                            }

                            for (i = 0; i < 8; i++)
                            {
                                // Bytes 23..30 keep the raw slot, flag bits included, before the
                                // bits are cleared below.
                                task.pVerificationBuffer[23 + i] = bItem[i];
                            }

                            byte bMask = 0;

                            // The top bit of each value's high byte is a per-channel flag. It goes
                            // into bMask (bit 0 = A+ ... bit 3 = R-) and is cleared before the
                            // value is read.
                            if (bItem[0] >> 7 == 1)
                            {
                                // Example: value bytes 0x81, 0x2C set bit 0 of bMask and give
                                // 0x012C = 300.
                                bMask |= 0x01;
                                bItem[0] &= 0x7F;
                            }

                            if (bItem[2] >> 7 == 1)
                            {
                                bMask |= 0x02;
                                bItem[2] &= 0x7F;
                            }

                            if (bItem[4] >> 7 == 1)
                            {
                                bMask |= 0x04;
                                bItem[4] &= 0x7F;
                            }

                            if (bItem[6] >> 7 == 1)
                            {
                                bMask |= 0x08;
                                bItem[6] &= 0x7F;
                            }

                            // The answer is stamped with the slot end time that was saved in
                            // buffer bytes 16..21 when the request was built.
                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(task.pVerificationBuffer[18] + 2000, task.pVerificationBuffer[17], task.pVerificationBuffer[16],
                                                                                                      task.pVerificationBuffer[19], task.pVerificationBuffer[20], task.pVerificationBuffer[21]), true, 1) + "\tDopUkazatel\u000C";
                            // The interval cell is the raw header byte 9, not the configured
                            // iUnits2 or iUnits9.
                            myTask.m_Answer += string.Format("\t{0}\u000C\t{1}\u000C", task.pVerificationBuffer[9], bMask);
                            for (i = 0; i < 4; i++)
                            {
                                // After the flag is cleared each value is 15 bits, so 0x7F, 0xFF
                                // gives 32767 at most.
                                tmp = (uint)((bItem[i * 2] << 8) + (bItem[i * 2 + 1]));
                                myTask.m_Answer += string.Format("\t{0}\u000C", tmp);
                            }
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    else if (myTask.iStage == 10)
                    {
                        // Stage 10 is a 29-byte reply with a check-summed header and two fixed
                        // 30-minute slots at offset 13. No request path shown here sets this
                        // stage.
                        if (Sp3DriverHelper.GetSize(Answer) != 29)
                        {
                            myTask.bClear = false;
                            return 9;
                        }

                        // Byte 5 is a status: 0 goes on, 2 means no data, and anything else gives
                        // 13.
                        if (Sp3DriverHelper.GetAt<byte>(Answer, 5) != 0)
                        {
                            if (Sp3DriverHelper.GetAt<byte>(Answer, 5) == 2)
                            {
                                FillRequestNoData(myTask, myUzel);
                                return 0;
                            }
                            myTask.bClear = false;
                            return 13;
                        }
                        else
                        {
                            tmp = 0;
                            for (i = 0; i < 6; i++)
                            {
                                // Here the header sits at bytes 6..11 with its sum in byte 12, six
                                // bytes later than in the stage-4 header reply.
                                tmp += Sp3DriverHelper.GetAt<byte>(Answer, i + 6);
                                if (i < 5)
                                {
                                    bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i + 6));
                                }
                                else
                                {
                                    bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i + 6);
                                }
                            }

                            tmp &= 255;
                            if (tmp != Sp3DriverHelper.GetAt<byte>(Answer, 12))
                            {
                                myTask.bClear = false;
                                return 9;
                            }

                            // Decoded header fields 1, 2 and 3 must be non-zero, as for the
                            // stage-4 header.
                            if (bItem[1] == 0 || bItem[2] == 0 || bItem[3] == 0)
                            {
                                myTask.bClear = false;
                                return 9;
                            }

                            // The first four decoded header fields are compared with reply bytes
                            // 0..3 as they arrived, not decoded.
                            for (i = 0; i < 4; i++)
                            {
                                if (bItem[i] != Sp3DriverHelper.GetAt<byte>(Answer, i))
                                {
                                    myTask.bClear = false;
                                    return 9;
                                }
                            }

                            // The slot is picked from taskTime's minute with a fixed 30-minute
                            // split, not from byte 5 of the header.
                            int iMin = Sp3DriverHelper.GetMinute(myTask.taskTime);
                            // With 30-minute slots, minutes 0..29 pick slot 0 and minutes 30..59
                            // pick slot 1.
                            int mStep = iMin / 30;

                            int jPos;
                            bool EmptyFlag = true;

                            for (j = 0; j < 8; j++)
                            {
                                // Slot mStep starts at byte 13 + mStep * 8. Eight 0xFF bytes there
                                // mean no data.
                                if (Sp3DriverHelper.GetAt<byte>(Answer, 13 + mStep * 8 + j) != 0xFF)
                                {
                                    EmptyFlag = false;
                                    break;
                                }
                            }

                            if (EmptyFlag)
                            {
                                FillRequestNoData(myTask, myUzel);
                                return 0;
                            }

                            byte bValidMask = 0x00;

                            for (j = 0; j < 4; j++)
                            {
                                // Each value's high byte sits at an even offset in the slot: 13,
                                // 15, 17 and 19 for slot 0.
                                jPos = 13 + mStep * 8 + j * 2;

                                // The flag bit is cleared in the Answer array itself, so the reply
                                // buffer also changes for the caller.
                                if ((Sp3DriverHelper.GetAt<byte>(Answer, jPos) & 128) == 128)
                                {
                                    Answer[jPos] = (byte)(Sp3DriverHelper.GetAt<byte>(Answer, jPos) & (127u));
                                    bValidMask |= ((byte)(1 << j));
                                }
                            }

                            // The stamp uses the configured interval through GetArchiveTime_Vsp4,
                            // while the slot choice above uses 30.
                            DateTime dtRecord = GetArchiveTime_Vsp4(myTask, myUzel, myTask.taskTime);

                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dtRecord, true, 1) + "\tDopUkazatel\u000C";
                            // The interval cell is the fixed 30 used for the slot choice, not a
                            // setting.
                            myTask.m_Answer += string.Format("\t{0}\u000C", 30);
                            myTask.m_Answer += string.Format("\t{0}\u000C", bValidMask);
                            for (j = 0; j < 4; j++)
                            {
                                jPos = 13 + mStep * 8 + j * 2;
                                tmp = (uint)((Sp3DriverHelper.GetAt<byte>(Answer, jPos) << 8) + (Sp3DriverHelper.GetAt<byte>(Answer, jPos + 1)));
                                myTask.m_Answer += string.Format("\t{0}\u000C", tmp);
                            }

                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    else
                    {
                        myTask.iStage = 0;
                        myTask.bClear = false;
                        return 13;
                    }
                }
            }
            if (myTask.m_Format == 6 || myTask.m_Format == 7)
            {
                // Both zero selects the header-only run, which only sends a password and returns
                // the column names.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    bool acceptResult = false;
                    // Stage 0 accepts a one-byte reply with low nibble 0. In this run
                    // FillRequestRead sends a request only at stage 0.
                    if (myTask.iStage == 0)
                    {
                        if (Answer.Length == 1)
                        {
                            if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0)
                            {
                                acceptResult = true;
                            }
                        }
                    }
                    else if (myTask.iStage == 1)
                    {
                        // Stage 1 accepts any 6-byte reply without reading it.
                        if (Answer.Length == 6)
                        {
                            acceptResult = true;
                        }
                    }
                    if (acceptResult)
                    {
                        // Eight total columns come first, then eight per tariff for tariffs 1..8,
                        // giving 72 names in that order.
                        myTask.m_Answer = "\tAплюсTсум\u000C";
                        myTask.m_Answer += "\tAминусTсум\u000C";
                        myTask.m_Answer += "\tRплюсTсум\u000C";
                        myTask.m_Answer += "\tRминусTсум\u000C";
                        myTask.m_Answer += "\tR1Tсум\u000C";
                        myTask.m_Answer += "\tR2Tсум\u000C";
                        myTask.m_Answer += "\tR3Tсум\u000C";
                        myTask.m_Answer += "\tR4Tсум\u000C";
                        // The per-tariff names repeat the eight total names with the tariff number
                        // in place of the sum mark.
                        for (int m = 1; m <= 8; m++)
                        {
                            myTask.m_Answer += $"\tAплюсT{m}\u000C";
                            myTask.m_Answer += $"\tAминусT{m}\u000C";
                            myTask.m_Answer += $"\tRплюсT{m}\u000C";
                            myTask.m_Answer += $"\tRминусT{m}\u000C";
                            myTask.m_Answer += $"\tR1T{m}\u000C";
                            myTask.m_Answer += $"\tR2T{m}\u000C";
                            myTask.m_Answer += $"\tR3T{m}\u000C";
                            myTask.m_Answer += $"\tR4T{m}\u000C";
                        }
                        myTask.bClear = false;
                        return 0;
                    }
                    return 13;
                }
                else
                {
                    // The settings are checked at stage 0 although the counters are printed raw,
                    // so a bad constant or ratio still stops the table read with 12.
                    if (myTask.iStage == 0)         // Разбор настроек
                    {
                        if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                        {
                            return 12;
                        }
                        if (sett.iUnits7 <= 0 || sett.iUnits7 > 65535)
                        {
                            return 12;
                        }
                        if (sett.iUnits8 <= 0 || sett.iUnits8 > 65535)
                        {
                            return 12;
                        }

                        // A password reply with low nibble 0 moves to the clock read. Anything
                        // else gives 13 without setting bClear.
                        if (Answer.Length == 1)
                        {
                            if ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0)
                            {
                                myTask.iStage = 1;
                                myTask.bClear = true;
                                return 0;
                            }
                        }
                        return 13;
                    }
                    else if (myTask.iStage == 1)    // Разбор состояния архива
                    {
                        // The clock reply has to be exactly 8 bytes. Other sizes end the task with
                        // 9.
                        if (Sp3DriverHelper.GetSize(Answer) != 8)
                        {
                            myTask.bClear = false;
                            return 9;
                        }
                        // An exception in this stage, such as an impossible clock date in new
                        // DateTime, becomes a no-data answer, not an error.
                        try
                        {
                            //Часы, минуты, секунды, день, месяц, год, день недели
                            for (i = 0; i <= 7; i++)
                            {
                                // Buffer bytes 0..7 take the decoded clock. This format reads 0..2
                                // as seconds, minutes and hours and 4..6 as day, month and year
                                // since 2000.
                                task.pVerificationBuffer[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                            }

                            int nDay = 0;
                            // Format 7 picks a month from the month counts. Format 6 picks a day
                            // from the date window.
                            if (myTask.m_Format == 7)
                            {
                                DateTime recordDate = new DateTime(task.pVerificationBuffer[6] + 2000, task.pVerificationBuffer[5], task.pVerificationBuffer[4], task.pVerificationBuffer[2], task.pVerificationBuffer[1], task.pVerificationBuffer[0]);

                                // Months are counted as year*12 + month-1. The archive keeps the
                                // 12 months ending at the newest record. A month-end request
                                // refers to the next month's record.
                                int ls = Sp3DriverHelper.GetYear(recordDate) * 12 + (Sp3DriverHelper.GetMonth(recordDate) - 1);  //Последняя запись
                                // Example: a meter date in March 2024 gives ls = 2024 * 12 + 2 =
                                // 24290 and fs = 24279, April 2023. January 2024 gives rs = 24288,
                                // so nDay = 24288 % 12 + 1 = 1.
                                int fs = ls - 11;                                                                                 //Первая запись
                                // The month comes from myTask.TimeStamp, while the day branch and
                                // the answer stamps use taskTime.
                                int rs = Sp3DriverHelper.GetYear(myTask.TimeStamp) * 12 + (Sp3DriverHelper.GetMonth(myTask.TimeStamp) - 1);     //Запрашиваемая запись

                                if (myTask.m_ParID == ParamId_ArchiveMonthEnd)
                                {
                                    // Example: month end for December 2023 is moved to January
                                    // 2024, rs = 24288, which gives table index 1.
                                    rs += 1;
                                }

                                if (rs >= fs && rs <= ls)
                                {
                                    // Gives the month 1..12 as the table index.
                                    nDay = rs % 12 + 1;
                                }
                            }
                            else
                            {
                                // Only requests in the meter's current year, or in December of the
                                // year before, can give a day index.
                                if (Sp3DriverHelper.GetYear(myTask.taskTime) == task.pVerificationBuffer[6] + 2000)
                                {
                                    // The day archive covers roughly one month back from the meter
                                    // date. The request must fall either in the current month up
                                    // to today, or in the previous month after today's day number.
                                    if ((Sp3DriverHelper.GetMonth(myTask.taskTime) == task.pVerificationBuffer[5] && Sp3DriverHelper.GetDay(myTask.taskTime) <= task.pVerificationBuffer[4]) || (Sp3DriverHelper.GetMonth(myTask.taskTime) == task.pVerificationBuffer[5] - 1 && Sp3DriverHelper.GetDay(myTask.taskTime) > task.pVerificationBuffer[4]))
                                    {
                                        // Example: with meter date 10 May, a request for 5 May
                                        // gives index 5, 20 April gives 20, and 5 April gives 0
                                        // and so no data.
                                        nDay = Sp3DriverHelper.GetDay(myTask.taskTime);
                                    }
                                }
                                else if (Sp3DriverHelper.GetYear(myTask.taskTime) == task.pVerificationBuffer[6] + 1999)
                                {
                                    // The one-month window wraps across a year end when the meter
                                    // date is in January.
                                    if (Sp3DriverHelper.GetMonth(myTask.taskTime) == 12 && task.pVerificationBuffer[5] == 1 && Sp3DriverHelper.GetDay(myTask.taskTime) > task.pVerificationBuffer[4])
                                    {
                                        // Example: with meter date 10 January 2025, a request for
                                        // 20 December 2024 gives index 20, and 5 December gives 0.
                                        nDay = Sp3DriverHelper.GetDay(myTask.taskTime);
                                    }
                                }
                            }

                            // Запрошенная дата за пределами хранимых в архиве
                            if (nDay == 0)
                            {
                                // Buffer byte 300 marks whether the requested period exists. It is
                                // reset so stage 3 reports no data.
                                task.pVerificationBuffer[300] = 0;
                                FillRequestNoData(myTask, myUzel);
                                return 0;
                            }

                            // The index goes to byte 9 and the part counter to byte 8 for
                            // FillRequestReadArchive_Vsp4. Byte 300 set to 1 records that a period
                            // was chosen.
                            task.pVerificationBuffer[9] = (byte)nDay;
                            task.pVerificationBuffer[8] = 0;
                            // Byte 300 sits above the data area of bytes 10..297, so storing the
                            // parts never overwrites it.
                            task.pVerificationBuffer[300] = 1;
                            myTask.iStage = 2;
                            myTask.bClear = true;
                            return 0;
                        }
                        catch
                        {
                            FillRequestNoData(myTask, myUzel);
                            return 0;
                        }
                    }
                    else if (myTask.iStage == 2)    //Разбор данных по табличным значениям
                    {
                        // A reply of any other size ends the task with no data, not an error.
                        if (Sp3DriverHelper.GetSize(Answer) != 32)
                        {
                            FillRequestNoData(myTask, myUzel);
                            return 0;
                        }
                        else
                        {
                            try
                            {
                                for (i = 0; i < 32; i++)
                                {
                                    // Buffer byte 8 is the part counter. Each 32-byte part is
                                    // stored at 10 + part*32, so parts 0..8 fill bytes 10..297.
                                    // Byte 300 stays clear of this range.
                                    task.pVerificationBuffer[task.pVerificationBuffer[8] * 32 + 10 + i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }

                                // After the ninth part, the clock is read again at stage 3. This
                                // checks the date did not roll over while the table was being
                                // read.
                                if (task.pVerificationBuffer[8] == 8)
                                {
                                    // Чтение завершено - вывести ответ
                                    if (myTask.m_ParID == ParamId_ArchiveDayStart)
                                    {
                                        // The stamp is set when the last part arrives, but the
                                        // counters are only added at stage 3, after the date
                                        // check.
                                        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 0, 0, 0), true, 1) + "\tDopUkazatel\u000C";
                                    }
                                    else if (myTask.m_ParID == ParamId_ArchiveMonthStart)
                                    {
                                        // Month-start tables are stamped on the 1st at midnight of
                                        // taskTime's month.
                                        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, 1, 0, 0, 0), true, 1) + "\tDopUkazatel\u000C";
                                    }
                                    else if (myTask.m_ParID == ParamId_ArchiveMonthEnd)
                                    {
                                        // Month-end tables are stamped on the last calendar day at
                                        // 23:59:59.
                                        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(myTask.taskTime.Year, myTask.taskTime.Month, System.DateTime.DaysInMonth(myTask.taskTime.Year, myTask.taskTime.Month), 23, 59, 59), true, 1) + "\tDopUkazatel\u000C";
                                    }
                                    else
                                    {
                                        // For today's day archive, the answer is stamped with the
                                        // meter clock time and not the end of the day.
                                        if ((Sp3DriverHelper.GetYear(myTask.taskTime) == task.pVerificationBuffer[6] + 2000) && (Sp3DriverHelper.GetMonth(myTask.taskTime) == task.pVerificationBuffer[5]) && (Sp3DriverHelper.GetDay(myTask.taskTime) == task.pVerificationBuffer[4]))
                                        {
                                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new System.DateTime(task.pVerificationBuffer[6] + 2000, task.pVerificationBuffer[5], task.pVerificationBuffer[4], task.pVerificationBuffer[2], task.pVerificationBuffer[1], task.pVerificationBuffer[0]), true, 1) + "\tDopUkazatel\u000C";
                                        }
                                        else
                                        {
                                            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new DateTime(myTask.taskTime.Year, myTask.taskTime.Month, myTask.taskTime.Day, 23, 59, 59), true, 1) + "\tDopUkazatel\u000C";
                                        }
                                    }
                                    myTask.iStage = 3;
                                    myTask.bClear = true;
                                    return 0;
                                }
                                // Parts 0..7 only move the counter on. bClear keeps its true value
                                // from stage 1, so the next part is requested at stage 2.
                                task.pVerificationBuffer[8]++;
                                return 0;
                            }
                            catch
                            {
                                FillRequestNoData(myTask, myUzel);
                                return 0;
                            }
                        }
                    }
                    else if (myTask.iStage == 3)                //Разбор даты
                    {
                        // The second clock read has the same 8-byte layout. Other sizes end with
                        // 9.
                        if (Answer.Length != 8)
                        {
                            myTask.bClear = false;
                            return 9;
                        }
                        try
                        {
                            // The date in buffer bytes 4..6 came from the first clock read. Equal
                            // dates mean the table was read within one meter day.
                            if (task.pVerificationBuffer[6] == Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 6)) &&
                               task.pVerificationBuffer[5] == Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 5)) &&
                               task.pVerificationBuffer[4] == Get10x(Sp3DriverHelper.GetAt<byte>(Answer, 4)))
                            { // Нужная дата - вывести ответ
                                // Outputs 9 parts of 8 big-endian 32-bit counters, which matches
                                // the 72 header columns.
                                for (int ii = 0; ii <= 8; ii++)
                                {
                                    for (i = 0; i < 8; i++)
                                    {
                                        // Example: for part 0, counter 1 reads bytes 14..17, and
                                        // 0x00, 0x01, 0x86, 0xA0 give 100000.
                                        tmp = (uint)((task.pVerificationBuffer[ii * 32 + 10 + i * 4] << 24) +
                                                (task.pVerificationBuffer[ii * 32 + 11 + i * 4] << 16) +
                                                (task.pVerificationBuffer[ii * 32 + 12 + i * 4] << 8) +
                                                (task.pVerificationBuffer[ii * 32 + 13 + i * 4]));
                                        // Counters are added raw, without the ratio and constant
                                        // scaling used in format 9.
                                        myTask.m_Answer += string.Format("\t{0}\u000C", tmp);
                                    }
                                }
                                // No-data replaces the counters just added when no period was
                                // chosen, so such a run never returns counters.
                                if (task.pVerificationBuffer[300] == 0)
                                {
                                    FillRequestNoData(myTask, myUzel);
                                    return 0;
                                }
                                myTask.bClear = false;
                                return 0;
                            }
                            else if (task.pVerificationBuffer[300] == 1)
                            { //  Значит повтор еще не  производился
                                myTask.bClear = false;
                                return 9;
                            }
                            else
                            { // Нулевая запись - нужного дня в архиве нет.
                                // Otherwise the read starts over from the clock at stage 1, which
                                // chooses a new index.
                                myTask.iStage = 1;
                                myTask.bClear = true;
                                return 0;
                            }
                        }
                        catch
                        {
                            FillRequestNoData(myTask, myUzel);
                            return 0;
                        }
                    }
                    else
                    {
                        // Any stage beyond 3 resets and ends with 13.
                        myTask.iStage = 0;
                        myTask.bClear = false;
                        return 13;
                    }
                }
            }
            else if (myTask.m_Format == 9)
            {
                // Header-only run for tariff energy: only the password reply is needed.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    // The first column name depends on the id. Every id from 45391 upward reuses
                    // the name of 45390.
                    if (Answer.Length == 1 && ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0))
                    {
                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        myTask.m_Answer = "";

                        // 45382..45390 each have their own name for the first column.
                        if (myTask.m_ParID == 45382)
                        {
                            myTask.m_Answer = "\tТарифЭнергииОтСброса\u000C";
                        }
                        else if (myTask.m_ParID == 45383)
                        {
                            myTask.m_Answer = "\tТарифЭнергииЗаТекГод\u000C";
                        }
                        else if (myTask.m_ParID == 45384)
                        {
                            myTask.m_Answer = "\tТарифЭнергииЗаПредГод\u000C";
                        }
                        else if (myTask.m_ParID == 45385)
                        {
                            myTask.m_Answer = "\tТарифЭнергииЗаТекСутки\u000C";
                        }
                        else if (myTask.m_ParID == 45386)
                        {
                            myTask.m_Answer = "\tТарифЭнергииЗаПредСутки\u000C";
                        }
                        else if (myTask.m_ParID == 45387)
                        {
                            myTask.m_Answer = "\tТарифЭнергииНаНачТекГода\u000C";
                        }
                        else if (myTask.m_ParID == 45388)
                        {
                            myTask.m_Answer = "\tТарифЭнергииНаНачПредГода\u000C";
                        }
                        else if (myTask.m_ParID == 45389)
                        {
                            myTask.m_Answer = "\tТарифЭнергииНаНачТекСуток\u000C";
                        }
                        else if (myTask.m_ParID == 45390)
                        {
                            myTask.m_Answer = "\tТарифЭнергииНаНачПредСуток\u000C";
                        }
                        else if (myTask.m_ParID >= 45391)
                        {
                            // The monthly ids 45391..45414 share one first-column name.
                            myTask.m_Answer = "\tТарифЭнергииНаНачПредСуток\u000C";
                        }

                        // Eight channel names follow, one for each 32-bit counter parsed at stage
                        // 1.
                        myTask.m_Answer += "\tAплюс\u000C";
                        myTask.m_Answer += "\tAминус\u000C";
                        myTask.m_Answer += "\tRплюс\u000C";
                        myTask.m_Answer += "\tRминус\u000C";
                        myTask.m_Answer += "\tR1\u000C";
                        myTask.m_Answer += "\tR2\u000C";
                        myTask.m_Answer += "\tR3\u000C";
                        myTask.m_Answer += "\tR4\u000C";
                        myTask.bClear = false;
                        return 0;
                    }
                    return 13;
                }
                else
                {
                    // The data run is two steps: password, then one tariff request.
                    if (myTask.iStage == 0)
                    {
                        if (Answer.Length == 1 && ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0))
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return 0;
                        }
                        return 13;
                    }
                    else if (myTask.iStage == 1)
                    {
                        // Ids outside 45382..45414 fall out of this branch to the reset and 13
                        // below.
                        if ((myTask.m_ParID >= 45382) && (myTask.m_ParID <= 45414))
                        {
                            try
                            {
                                //Дата, время, день недели, показания Tсум.
                                if (Sp3DriverHelper.GetSize(Answer) != 32)
                                {
                                    return 9;
                                }
                                // Inside the try, a bad size gives 9 and bad settings give 12.
                                // Only exceptions reach the catch, which also gives 12.
                                if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                                {
                                    return 12;
                                }
                                if (sett.iUnits7 <= 0 || sett.iUnits7 > 65535)
                                {
                                    return 12;
                                }
                                if (sett.iUnits8 <= 0 || sett.iUnits8 > 65535)
                                {
                                    return 12;
                                }

                                // All 32 bytes are copied because eight big-endian 32-bit counters
                                // fill the reply.
                                for (i = 0; i < 32; i++)
                                {
                                    bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }

                                // Tariff counters: Wh = raw * I-ratio * V-ratio / (2 * constant).
                                // For example, raw 20000 with ratios 1 and constant 5000 gives
                                // 2.0000. The long cast keeps the product from overflowing int.
                                myTask.m_Answer = string.Format("\t{0}\u000C\tDopUkazatel\u000C", myTask.m_mStart);
                                // The cell under the first column name is a fixed total label when
                                // m_mStart is 0, otherwise the tariff number.
                                if (myTask.m_mStart == 0)
                                {
                                    myTask.m_Answer += "\tСумма\u000C";
                                }
                                else
                                {
                                    myTask.m_Answer += string.Format("\t{0}\u000C", myTask.m_mStart);
                                }

                                //Считываем тарифы и выводим их
                                for (i = 0; i < 8; i++)
                                {
                                    // Example: bytes 0x00, 0x00, 0x4E, 0x20 give 20000.
                                    tmp = (uint)((bItem[i * 4] << 24) + (bItem[i * 4 + 1] << 16) + (bItem[i * 4 + 2] << 8) + (bItem[i * 4 + 3]));
                                    // This scaling always applies both ratios and does not look at
                                    // UsingTransformationRatio, unlike GetPresentValueWithTR.
                                    cmp = (long)tmp * sett.iUnits7 * sett.iUnits8;       //Приведение к Ватт/часам
                                    // Example: raw 20000 with constant code 0 gives 20000 / 10000
                                    // = 2.0000 when both ratios are 1.
                                    cmp /= (2u * GetConstA(sett.iUnits6));  //Коэффициент
                                    myTask.m_Answer += $"\t{cmp.ToString("f4", System.Globalization.CultureInfo.InvariantCulture)}\u000C";
                                }

                                iDataType = Sp3DriverDataTypeEnum.t7_String;
                                myTask.bClear = false;
                                return 0;
                            }
                            catch
                            {
                                return 12;
                            }
                        }
                    }
                    else
                    {
                        myTask.iStage = 0;
                        myTask.bClear = false;
                        return 13;
                    }
                }
                // Reached only when stage 1 has an id outside 45382..45414.
                myTask.iStage = 0;
                myTask.bClear = false;
                return 13;
            }
            else if (myTask.m_Format == 8)
            {
                // Header-only run for event logs and maxima: only the password reply is needed,
                // then column names are chosen by id.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    // An id with no names below falls through to 13.
                    if (Answer.Length == 1 && ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0))
                    {
                        iDataType = Sp3DriverDataTypeEnum.t7_String;
                        // Power logs have two columns, one for each of the two time stamps parsed
                        // at stage 1.
                        if (myTask.m_ParID == 45200)
                        {
                            myTask.m_Answer = "\tВыключениеСчетчика\u000C";
                            myTask.m_Answer += "\tВключениеСчетчика\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45201)
                        {
                            myTask.m_Answer = "\tВыключениеФазы1\u000C";
                            myTask.m_Answer += "\tВключениеФазы1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45202)
                        {
                            myTask.m_Answer = "\tВыключениеФазы2\u000C";
                            myTask.m_Answer += "\tВключениеФазы2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45203)
                        {
                            myTask.m_Answer = "\tВыключениеФазы3\u000C";
                            myTask.m_Answer += "\tВключениеФазы3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45204)
                        {
                            myTask.m_Answer = "\tОткрытиеКрышки\u000C";
                            myTask.m_Answer += "\tЗакрытиеКрышки\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45205)
                        {
                            // Maximum-power reset logs have three columns: time, reason and
                            // channel, as written by the stage-1 parse.
                            myTask.m_Answer = "\tВремяСбросаМаксМощности1\u000C";
                            myTask.m_Answer += "\tПричинаСброса\u000C";
                            myTask.m_Answer += "\tКаналСброса\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45206)
                        {
                            myTask.m_Answer = "\tВремяСбросаМаксМощности2\u000C";
                            myTask.m_Answer += "\tПричинаСброса\u000C";
                            myTask.m_Answer += "\tКаналСброса\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45207)
                        {
                            // Single-stamp logs have one column, matching the one 7-byte time
                            // stamp parsed at stage 1.
                            myTask.m_Answer = "\tВремяКоррекцииРаспПраздДней\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45208)
                        {
                            myTask.m_Answer = "\tВремяКоррекцииТарифРасп\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45209)
                        {
                            myTask.m_Answer = "\tВремяКоррекцииСпискаПеренесДней\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45210)
                        {
                            myTask.m_Answer = "\tВремяКоррекцииРаспМаксМощности\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45211)
                        {
                            // 45211 has two columns and is parsed with the two-stamp layout at
                            // stage 1.
                            myTask.m_Answer = "\tВремяДоКоррекции\u000C";
                            myTask.m_Answer += "\tВремяПослеКоррекции\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45212)
                        {
                            // 45212..45214 use the one-stamp layout, like 45207..45210.
                            myTask.m_Answer = "\tВремяСбросаЭнергии\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45213)
                        {
                            myTask.m_Answer = "\tВремяИницМассива1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45214)
                        {
                            myTask.m_Answer = "\tВремяИницМассива2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45215)
                        {
                            // 45215 is parsed with the two-stamp layout, like the power logs.
                            myTask.m_Answer = "\tВремяВключенияРезПит\u000C";
                            myTask.m_Answer += "\tВремяВыключенияРезПит\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45216)
                        {
                            // 45216 and 45217 have a time column and a count column, from the
                            // 14-byte reply at stage 1.
                            myTask.m_Answer = "\tВремяПоследНесанкцДоступа\u000C";
                            myTask.m_Answer += "\tЧислоРаз\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45217)
                        {
                            myTask.m_Answer = "\tВремяПоследПерепрограммирования\u000C";
                            myTask.m_Answer += "\tЧислоРаз\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45220)
                        {
                            // Each id from 45220 to 45271 has two columns, one for each of the two
                            // time stamps in its 14-byte entry.
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_Частоты\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_Частоты\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45221)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_Частоты\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_Частоты\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45222)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_Напр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45223)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_Напр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_Напр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45224)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_Напр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45225)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_Напр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_Напр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45226)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_Напр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_Напр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45227)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_Напр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_Напр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45228)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_Частоты\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_Частоты\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45229)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_Частоты\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_Частоты\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45230)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45231)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_Напр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45232)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45233)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_Напр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45234)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_Напр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_Напр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45235)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_Напр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_Напр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45236)
                        {
                            // The names differ by limit and phase pair only; the parse at stage 1
                            // is the same for all of these ids.
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45237)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45238)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_МежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45239)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45240)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45241)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45242)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_МежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45243)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45244)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_МежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_МежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45245)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_МежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_МежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45246)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_МежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_МежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45247)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_МежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_МежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45248)
                        {
                            // These logs also use two columns, parsed with the shared two-stamp
                            // layout.
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45249)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45250)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45251)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф2\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф2\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45252)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойНапр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45253)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф3\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойНапр_Ф3\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45254)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45255)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U12\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U12\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45256)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45257)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U23\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U23\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45258)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфИскажСинусКривойМежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45259)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U31\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфИскажСинусКривойМежФНапр_U31\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45260)
                        {
                            // Same two-column layout; only the column names change with the id.
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K0u\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфНесиммНапрПоНулевойПослед_K0u\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45261)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K0u\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфНесиммНапрПоНулевойПослед_K0u\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45262)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_ПДЗ_КоэфНесиммНапрПоОбратнойПослед_K2u\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_ПДЗ_КоэфНесиммНапрПоОбратнойПослед_K2u\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45263)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_Гран_НДЗ_КоэфНесиммНапрПоОбратнойПослед_K2u\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_Гран_НДЗ_КоэфНесиммНапрПоОбратнойПослед_K2u\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45264)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_ПДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_ПДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45265)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_ВГ_НДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_ВГ_НДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45266)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_НДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_НДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45267)
                        {
                            myTask.m_Answer = "\tВремяВыходаЗа_НГ_ПДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.m_Answer += "\tВремяВозвратаЗа_НГ_ПДЗ_НапрПрямойПослед_U1\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45268)
                        {
                            // 45268..45271 stay inside the two-stamp range at stage 1, like the
                            // ids above them.
                            myTask.m_Answer = "\tВремяВыходаСредЗнач_АктМощнПрямНаправ_ЗаУстанПорог\u000C";
                            myTask.m_Answer += "\tВремяВозвратаСредЗнач_АктМощнПрямНаправ_ЗаУстанПорог\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45269)
                        {
                            myTask.m_Answer = "\tВремяВыходаСредЗнач_АктМощнОбратНаправ_ЗаУстанПорог\u000C";
                            myTask.m_Answer += "\tВремяВозвратаСредЗнач_АктМощнОбратНаправ_ЗаУстанПорог\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45270)
                        {
                            myTask.m_Answer = "\tВремяВыходаСредЗнач_РеактМощнПрямНаправ_ЗаУстанПорог\u000C";
                            myTask.m_Answer += "\tВремяВозвратаСредЗнач_РеактМощнПрямНаправ_ЗаУстанПорог\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45271)
                        {
                            myTask.m_Answer = "\tВремяВыходаСредЗнач_РеактМощнОбратНаправ_ЗаУстанПорог\u000C";
                            myTask.m_Answer += "\tВремяВозвратаСредЗнач_РеактМощнОбратНаправ_ЗаУстанПорог\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45272)
                        {
                            // 45272 has a time column and a status column, printed as five hex
                            // bytes at stage 1.
                            myTask.m_Answer = "\tВремяИзмененияСловаСостояния\u000C";
                            myTask.m_Answer += "\tЗначСловаСостояния\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45379)
                        {
                            // Four interval bounds, matching the four hh:mm cells at stage 1.
                            myTask.m_Answer = "\tВремИнтервалУтрМаксНачало\u000C";
                            myTask.m_Answer += "\tВремИнтервалУтрМаксОкончание\u000C";
                            myTask.m_Answer += "\tВремИнтервалВечМаксНачало\u000C";
                            myTask.m_Answer += "\tВремИнтервалВечМаксОкончание\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45380)
                        {
                            // Ten names: channel, period, current and voltage ratio, then time,
                            // value and flag for each of two maxima.
                            myTask.m_Answer = "\tМощностьПрофиль1\u000C";
                            myTask.m_Answer += "\tПериодИнтегр\u000C";
                            myTask.m_Answer += "\tКоэфТрансПоТоку\u000C";
                            myTask.m_Answer += "\tКоэфТрансПоНапряж\u000C";
                            myTask.m_Answer += "\tВремяУтрМаксимума\u000C";
                            myTask.m_Answer += "\tЗначениеУтрМаксимума\u000C";
                            myTask.m_Answer += "\tПризнакНедостоверУтрМакс\u000C";
                            myTask.m_Answer += "\tВремяВечМаксимума\u000C";
                            myTask.m_Answer += "\tЗначениеВечМаксимума\u000C";
                            myTask.m_Answer += "\tПризнакНедостоверВечМакс\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                        else if (myTask.m_ParID == 45381)
                        {
                            myTask.m_Answer = "\tМощностьПрофиль2\u000C";
                            myTask.m_Answer += "\tПериодИнтегр\u000C";
                            myTask.m_Answer += "\tКоэфТрансПоТоку\u000C";
                            myTask.m_Answer += "\tКоэфТрансПоНапряж\u000C";
                            myTask.m_Answer += "\tВремяУтрМаксимума\u000C";
                            myTask.m_Answer += "\tЗначениеУтрМаксимума\u000C";
                            myTask.m_Answer += "\tПризнакНедостоверУтрМакс\u000C";
                            myTask.m_Answer += "\tВремяВечМаксимума\u000C";
                            myTask.m_Answer += "\tЗначениеВечМаксимума\u000C";
                            myTask.m_Answer += "\tПризнакНедостоверВечМакс\u000C";
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                    // Reached by a failed password reply and by ids with no column names.
                    return 13;
                }
                else
                {
                    // The data run is two steps: password, then one log entry or descriptor read.
                    if (myTask.iStage == 0)
                    {
                        if (Answer.Length == 1 && ((Sp3DriverHelper.GetAt<byte>(Answer, 0) & 15) == 0))
                        {
                            myTask.iStage = 1;
                            myTask.bClear = true;
                            return 0;
                        }
                        return 13;
                    }
                    else if (myTask.iStage == 1)
                    {
                        // These ids share one layout: two 7-byte BCD time stamps, each seconds,
                        // minutes, hours, a byte not read, day, month and year.
                        if ((myTask.m_ParID >= 45200 && myTask.m_ParID <= 45204) ||
                            (myTask.m_ParID == 45211) ||
                            (myTask.m_ParID == 45215) ||
                            (myTask.m_ParID >= 45220 && myTask.m_ParID <= 45271))
                        {
                            // Sizes other than 14 give 9, and bClear is not changed on this path.
                            if (Sp3DriverHelper.GetSize(Answer) != 14)
                            {
                                return 9;
                            }

                            for (i = 0; i < 14; i++)
                            {
                                bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                            }

                            // The row starts with the entry index and the marker, so each entry is
                            // one row keyed by m_mStart.
                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";

                            // Each event holds two 7-byte BCD time stamps. A zero day or month
                            // means no event, and an empty column is written for it.
                            if (bItem[4] != 0 && bItem[5] != 0)     //Если не нули
                            {
                                // Example: bytes 0x00, 0x15, 0x09, x, 0x21, 0x06, 0x24 give the
                                // time 21.06.2024 09:15:00 for the first cell.
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                            }
                            else
                            {
                                myTask.m_Answer += $"\t\u000C";
                            }

                            // The second stamp fills bytes 7..13 in the same order, with byte 10
                            // not read.
                            if (bItem[11] != 0 && bItem[12] != 0)   //Если не нули
                            {
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[13] + 2000, bItem[12], bItem[11], bItem[9], bItem[8], bItem[7]), true, 0);
                            }
                            else
                            {
                                myTask.m_Answer += $"\t\u000C";
                            }

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }

                        // 45205 and 45206 hold one time stamp followed by a reason byte and a
                        // channel byte.
                        if (myTask.m_ParID == 45205 || myTask.m_ParID == 45206)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) != 14)
                            {
                                return 9;
                            }

                            // Only the first nine bytes are read: 0..6 as the BCD time, 7 as the
                            // reason and 8 as the channel, both raw.
                            for (i = 0; i < 9; i++)
                            {
                                if (i < 7)
                                {
                                    bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                                }
                                else
                                {
                                    bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }
                            }

                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";
                            // An entry with a zero day or month is written as three empty cells.
                            if (bItem[4] != 0 && bItem[5] != 0)     //Если не нули
                            {
                                // The reset reason in byte 7 is raw. The channel in byte 8 is
                                // reported only when the reason is 1.
                                if (bItem[7] == 1)
                                {
                                    myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                                    myTask.m_Answer += "\t" + bItem[7].ToString("D2") + "\u000C\t" + bItem[8].ToString("D2") + "\u000C";
                                }
                                else
                                {
                                    // Other reasons keep the channel cell empty, so the row still
                                    // has three cells.
                                    myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                                    myTask.m_Answer += "\t" + bItem[7].ToString("D2") + "\u000C\t" + "\u000C";
                                }
                            }
                            else
                            {
                                // An empty event still writes three empty cells, which keeps the
                                // columns aligned.
                                myTask.m_Answer += "\t\u000C\t\u000C\t\u000C";
                            }

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }

                        // 45379 returns two intervals as four minute-hour BCD pairs.
                        if (myTask.m_ParID == 45379)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) != 8)
                            {
                                return 9;
                            }

                            // All 8 bytes are BCD, in minute-hour pairs.
                            for (i = 0; i < 8; i++)
                            {
                                bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                            }

                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";
                            // Each pair prints the hour first: bytes 0x30, 0x07 give "07:30".
                            myTask.m_Answer += "\t" + bItem[1].ToString("D2") + ":" + bItem[0].ToString("D2") + "\u000C";
                            myTask.m_Answer += "\t" + bItem[3].ToString("D2") + ":" + bItem[2].ToString("D2") + "\u000C";
                            myTask.m_Answer += "\t" + bItem[5].ToString("D2") + ":" + bItem[4].ToString("D2") + "\u000C";
                            myTask.m_Answer += "\t" + bItem[7].ToString("D2") + ":" + bItem[6].ToString("D2") + "\u000C";

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }

                        // The descriptor is 19 bytes: two maxima with time and value, then period
                        // and the two ratios.
                        if (myTask.m_ParID == 45380 || myTask.m_ParID == 45381)
                        {
                            try
                            {
                                if (Sp3DriverHelper.GetSize(Answer) != 19)
                                {
                                    return 9;
                                }

                                // The constant code must be in 0..6 because it becomes part of the
                                // divisor below.
                                if (sett.iUnits6 < 0 || sett.iUnits6 > 6)
                                {
                                    return 12;
                                }
                                // iUnits10 switches the top-bit flag in the power values on or
                                // off, so only 0 and 1 are accepted.
                                if (sett.iUnits10 != 0 && sett.iUnits10 != 1)
                                {
                                    return 12;
                                }

                                for (i = 0; i < 19; i++)
                                {
                                    // In the maxima descriptor, bytes 5-6 and 12-13 are raw power
                                    // values and bytes 12..18 are raw. The other bytes are BCD
                                    // time fields.
                                    if (i != 5 && i != 6 && i < 12)
                                    {
                                        bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                                    }
                                    else
                                    {
                                        bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                    }
                                }

                                // The integration period is a divisor below, so 0 or a value above
                                // 60 is rejected.
                                if (bItem[14] == 0 || bItem[14] > 60)
                                {
                                    return 9;
                                }

                                myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";

                                // m_mStart 1..4 picks the channel name, and FillRequestRead has
                                // already limited it to that range.
                                switch (myTask.m_mStart)
                                {
                                    case 1: myTask.m_Answer += "\tP+\u000C"; break;
                                    case 2: myTask.m_Answer += "\tP-\u000C"; break;
                                    case 3: myTask.m_Answer += "\tQ+\u000C"; break;
                                    case 4: myTask.m_Answer += "\tQ-\u000C"; break;
                                }
                                // Period, current ratio and voltage ratio come from reply bytes
                                // 14..18, not from node settings.
                                myTask.m_Answer += $"\t{bItem[14]}\u000C";            // Период интегрирования
                                // Each ratio is a big-endian 16-bit value: 0x00, 0x28 gives 40.
                                myTask.m_Answer += $"\t{(bItem[15] << 8) + bItem[16]}\u000C";   //Коэффициент по току
                                myTask.m_Answer += $"\t{(bItem[17] << 8) + bItem[18]}\u000C";   //Коэффициент по напряжению

                                // A zero day or month means there is no morning maximum, written
                                // as three empty cells.
                                if (bItem[2] != 0 && bItem[3] != 0)
                                {
                                    // The morning value is bytes 5 and 6, kept raw by the decode
                                    // loop.
                                    tmp = (uint)((bItem[5] << 8) + bItem[6]);
                                    // With iUnits10 = 1, the top bit of the value is a flag and is
                                    // cut off. The evening maximum stores its own flag in byte 19
                                    // the same way.
                                    if (sett.iUnits10 == 1)
                                    {
                                        bItem[19] = (byte)((tmp & 0x8000) >> 15);
                                        tmp = tmp & 0x7FFF;
                                    }
                                    else
                                    {
                                        bItem[19] = 0;
                                    }
                                    // Power = raw * 60 * I-ratio * V-ratio / (2 * constant *
                                    // period). For example, raw 100, ratios 1, constant 5000 and a
                                    // 30-minute period give 0.0200.
                                    cmp = tmp * 60u * ((bItem[15] << 8) + bItem[16]) * ((bItem[17] << 8) + bItem[18]);
                                    cmp /= (2u * GetConstA(sett.iUnits6) * (bItem[14]));
                                    // The maxima times have no seconds field, so the stamp uses
                                    // 00.
                                    myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[4] + 2000, bItem[3], bItem[2], bItem[1], bItem[0], 00), true, 0);
                                    myTask.m_Answer += "\t" + cmp.ToString("f4", System.Globalization.CultureInfo.InvariantCulture) + "\u000C";
                                    myTask.m_Answer += $"\t{bItem[19]}\u000C";       // Признаки
                                }
                                else
                                {
                                    myTask.m_Answer += "\t\u000C\t\u000C\t\u000C";
                                }

                                // The evening maximum is tested the same way, on its day and month
                                // in bytes 9 and 10.
                                if (bItem[9] != 0 && bItem[10] != 0)
                                {
                                    tmp = (uint)((bItem[12] << 8) + bItem[13]);
                                    if (sett.iUnits10 == 1)
                                    {
                                        bItem[19] = (byte)((tmp & 0x8000) >> 15);
                                        tmp = tmp & 0x7FFF;
                                    }
                                    else
                                    {
                                        bItem[19] = 0;
                                    }
                                    // The evening value from bytes 12 and 13 is scaled with the
                                    // same period, ratios and constant as the morning value.
                                    cmp = tmp * 60u * ((bItem[15] << 8) + bItem[16]) * ((bItem[17] << 8) + bItem[18]);
                                    cmp /= (2u * GetConstA(sett.iUnits6) * (bItem[14]));
                                    myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[11] + 2000, bItem[10], bItem[9], bItem[8], bItem[7], 0), true, 0);
                                    myTask.m_Answer += "\t" + cmp.ToString("f4", System.Globalization.CultureInfo.InvariantCulture) + "\u000C";
                                    myTask.m_Answer += $"\t{bItem[19]}\u000C";       // Признаки
                                }
                                else
                                {
                                    myTask.m_Answer += "\t\u000C\t\u000C\t\u000C";
                                }

                                iDataType = Sp3DriverDataTypeEnum.t7_String;
                                myTask.bClear = false;
                                return 0;
                            }
                            catch
                            {
                                // Any exception, an impossible BCD date included, is reported as
                                // 12.
                                return 12;
                            }
                        }

                        // 45207..45210 and 45212..45214 hold a single 7-byte time stamp.
                        if ((myTask.m_ParID >= 45207 && myTask.m_ParID <= 45210) ||
                           (myTask.m_ParID >= 45212 && myTask.m_ParID <= 45214))
                        {
                            // Seven BCD bytes: seconds, minutes, hours, a byte not read, day,
                            // month and year.
                            if (Sp3DriverHelper.GetSize(Answer) != 7)
                            {
                                return 9;
                            }
                            for (i = 0; i < 7; i++)
                            {
                                bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                            }

                            // The single cell after the marker is either the time or empty, so one
                            // column is always filled.
                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";
                            //Дата, время с точностью до сек и день недели.
                            if ((bItem[4] != 0) && (bItem[5] != 0))
                            {
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                            }
                            else
                            {
                                myTask.m_Answer += $"\t\u000C";
                            }

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }

                        // 45216 and 45217 hold a time stamp and a 32-bit count in bytes 10..13.
                        if (myTask.m_ParID >= 45216 && myTask.m_ParID <= 45217)
                        {
                            //Дата последнего перепрограммирования с точностью до сек,число перепрограммирований.
                            if (Sp3DriverHelper.GetSize(Answer) != 14)
                            {
                                return 9;
                            }
                            // Bytes 0..6 are BCD and bytes 7..13 raw; only 10..13 of the raw part
                            // form the count.
                            for (i = 0; i < 14; i++)
                            {
                                if (i < 7)
                                {
                                    bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                                }
                                else
                                {
                                    bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }
                            }

                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";

                            // Число перепрограммирований.
                            tmp = 0;
                            // Example: raw bytes 10..13 of 0x00, 0x00, 0x01, 0x02 give 258.
                            for (i = 10; i < 14; i++)
                            {
                                tmp <<= 8;
                                tmp |= bItem[i];
                            }

                            // With no time stamp both cells are left empty, the count included.
                            if ((bItem[4] != 0) && (bItem[5] != 0))
                            {
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                                myTask.m_Answer += $"\t{tmp}\u000C";
                            }
                            else
                            {
                                myTask.m_Answer += $"\t\u000C\t\u000C";
                            }

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }

                        // 45272 holds a time stamp and five raw bytes shown in hexadecimal.
                        if (myTask.m_ParID == 45272)
                        {
                            if (Sp3DriverHelper.GetSize(Answer) != 14)
                            {
                                return 9;
                            }
                            for (i = 0; i < 14; i++)
                            {
                                if (i < 7)
                                {
                                    bItem[i] = Get10x(Sp3DriverHelper.GetAt<byte>(Answer, i));
                                }
                                else
                                {
                                    bItem[i] = Sp3DriverHelper.GetAt<byte>(Answer, i);
                                }
                            }

                            myTask.m_Answer = $"\t{myTask.m_mStart}\u000C\tDopUkazatel\u000C";

                            if (bItem[4] != 0 && bItem[5] != 0)
                            {
                                myTask.m_Answer += Sp3DriverHelper.FormatDateTime(new System.DateTime(bItem[6] + 2000, bItem[5], bItem[4], bItem[2], bItem[1], bItem[0]), true, 0);
                                // Bytes 9..13 print as hex joined by "-". Bytes 7 and 8 are not
                                // read.
                                myTask.m_Answer += "\t" + bItem[9].ToString("X2") + "-" + bItem[10].ToString("X2") + "-" + bItem[11].ToString("X2") + "-" + bItem[12].ToString("X2") + "-" + bItem[13].ToString("X2") + "\u000C";
                            }
                            else
                            {
                                myTask.m_Answer += "\t\u000C\t\u000C";
                            }

                            iDataType = Sp3DriverDataTypeEnum.t7_String;
                            myTask.bClear = false;
                            return 0;
                        }
                    }
                }
                // Reached when stage 1 matches no id, or when the stage is neither 0 nor 1.
                myTask.iStage = 0;
                myTask.bClear = false;
                return 13;
            }
            else
            {
                // Formats 3, 4 and any format not handled above end here, format 3 after its stage
                // reset.
                ret = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
                // Code 22 from the unpacker means the meter refused the data. The caller receives
                // 100 with a "rejected" answer.
                if (ret == 22)
                {
                    myTask.m_Answer = "\tДанные отвергнуты\u000C";
                    myTask.bClear = false;

                    return 100;
                }
                // Any other non-zero code is passed on unchanged, and m_Answer is not touched.
                if (ret != 0)
                {
                    return ret;
                }

                // Units id 36 uses the special calculation. For any other id, the SI unit name
                // must be in Units, or the call fails with 6.
                if (myTask.m_UnitsID != 36)
                { //Код возвращается если параметр имеет единицы измерения, отличные от вольт-ампер/квар/кратность/Гц. Для них расчет ведется отдельно
                    // A linear scan. i ends equal to the size when no entry matched, which the
                    // check below relies on.
                    for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
                    {
                        if (myTask.m_UnitsID == Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_UnitsID)
                        {
                            Unit = Sp3DriverHelper.GetAt<UnitsDescription>(Units, i).m_sUnitsSI;
                            break;
                        }
                    }
                    // An unknown units id stops with 6 before the value is parsed.
                    if (i == Sp3DriverHelper.GetSize(Units))
                    {
                        return 6;
                    }

                    // Algoritm fills Value from the reply. Its 9 or 12 codes are passed straight
                    // back.
                    ret = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, Answer, ref iFlagReadWrite, ref Value);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }
                else
                {
                    ret = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
                    if (ret != 0)
                    {
                        return ret;
                    }
                }

                // The answer is a single cell holding the value, a tab and the unit name.
                myTask.m_Answer = "\t" + Value + "\t" + Unit + "\u000C";
                myTask.bClear = false;
                return 0;
            }
        }

        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Every write request returns code 38 and leaves Request unchanged.
            return 38;
        }
        /// <summary>
        /// Login request: command 1 followed by exactly 6 password bytes in code page 1251. Shorter
        /// passwords are padded with zeros and longer ones are cut. Encoding errors leave the
        /// request partly built.
        /// </summary>
        private void FillRequestReadPass(UzelDesc myUzel, System.Collections.Generic.List<byte> Request)
        {
            try
            {
                // Command 1 goes in first, so even a failed conversion leaves a one-byte request.
                Request.Add(1);

                // A null password counts as empty, giving six zero bytes.
                string psw = myUzel.pDopStruct.sPSW ?? "";
                // Code page 1251 stores one byte per character, so the six bytes hold the first
                // six characters.
                byte[] pswBytes = Encoding.Convert(Encoding.Unicode, Encoding.GetEncoding(1251), Encoding.Unicode.GetBytes(psw));
                for (int i = 0; i <= 5; i++)
                {
                    // Example: "1234" gives 1, then 0x31, 0x32, 0x33, 0x34, 0x00, 0x00.
                    Request.Add(i < pswBytes.Length ? pswBytes[i] : (byte)0);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Builds the request for the task's format and stage. Stage 0 is always the login. Codes:
        /// 39 means the read is not supported when m_mLen is -1, 2 means a bad parameter or index,
        /// and 13 means the archive request could not be built.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            byte b;
            int Profile, _workType;
            // Each format has its own stage scheme, and the matching reply is parsed in the same
            // format branch of UnpackAnswer.
            switch (myTask.m_Format)
            {
                case 5:
                    {
                        // m_mLen = -1 is answered with 39 before any stage logic.
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                // Header-only run: stage 0 sends the password and stage 1 reads
                                // the archive state for the profile. Other stages add nothing and
                                // return 0.
                                switch (myTask.iStage)
                                {
                                    case 0:
                                        {
                                            FillRequestReadPass(myUzel, Request);
                                            break;
                                        }
                                    case 1:
                                        {
                                            // The profile byte comes from the id, so a non-profile
                                            // id stops here with 13.
                                            Profile = GetProfileNumberFromSettings(myTask, myUzel);
                                            if (Profile == -1)
                                            {
                                                return 13;
                                            }
                                            // Archive-state request: command 8, sub-command 4 and
                                            // the profile byte. Its 7-byte reply fills TempData.
                                            Request.Add(8);
                                            Request.Add(4);
                                            Request.Add((byte)Profile);
                                            return 0;
                                        }
                                }
                            }
                            else
                            {
                                // Data run: stage 0 password, stage 1 clock, stages 2..4 search
                                // and read.
                                switch (myTask.iStage)
                                {
                                    case 0:
                                        {
                                            FillRequestReadPass(myUzel, Request);
                                            break;
                                        }
                                    case 1:
                                        {
                                            // Reads the meter clock; the reply is parsed at stage
                                            // 1 of the profile and day/month flows.
                                            Request.Add(4);
                                            Request.Add(0x00);
                                            break;
                                        }
                                    case 2:
                                    case 3:
                                    case 4:
                                        // Запрос значений на заданную дату
                                        {
                                            // Stages 2 to 4 all go through
                                            // FillRequestReadArchive_Vsp4, which picks its own
                                            // step from iStage and may move the task from 2 to 4.
                                            if (!FillRequestReadArchive_Vsp4(myUzel, myTask, Request, 0))
                                            {
                                                return 13;
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }
                case 6:
                case 7:
                    {
                        // Formats 6 and 7 share every step, and they differ only inside the table
                        // builder and the stage-1 parse.
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                // Only stage 0 sends anything in the header run. At other stages
                                // Request stays empty and 0 is returned.
                                if (myTask.iStage == 0)
                                {
                                    FillRequestReadPass(myUzel, Request);
                                }
                            }
                            else
                            {
                                // Data run: password, clock, table parts, then the second clock
                                // read.
                                switch (myTask.iStage)
                                {
                                    case 0:
                                        {
                                            FillRequestReadPass(myUzel, Request);
                                            break;
                                        }
                                    case 1:
                                        {
                                            Request.Add(4);
                                            Request.Add(0x00);
                                            break;
                                        }
                                    case 2:
                                        // Запрос значений для данного дня
                                        {
                                            // Format 7 uses workType 7 and format 6 uses 1.
                                            // FillRequestReadArchive_Vsp4 treats both the same and
                                            // picks the command from the id.
                                            _workType = myTask.m_Format == 7 ? 7 : 1;
                                            if (!FillRequestReadArchive_Vsp4(myUzel, myTask, Request, _workType))
                                            {
                                                return 13;
                                            }
                                            break;

                                        }
                                    // Reads the clock again after the table is read, so the date
                                    // can be checked in stage 3 of UnpackAnswer.
                                    case 3:
                                        {
                                            Request.Add(4);
                                            Request.Add(0x00);
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }
                case 9:
                    {
                        // m_mLen = -1 again gives 39 before any request is built.
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                // For format 9 the header run sends the password at every stage.
                                FillRequestReadPass(myUzel, Request);
                            }
                            else
                            {
                                switch (myTask.iStage)
                                {
                                    case 0:
                                        {
                                            FillRequestReadPass(myUzel, Request);
                                            break;
                                        }
                                    case 1:
                                        {
                                            // Ids outside 45382..45414 send nothing at stage 1,
                                            // and UnpackAnswer then answers 13.
                                            if (myTask.m_ParID >= 45382 && myTask.m_ParID <= 45414)
                                            {//Загружаем значения счетчиков тарифа
                                                // Indexes 0..8 are the total and tariffs 1..8.
                                                if (myTask.m_mStart > 8)
                                                {
                                                    return 2;
                                                }
                                                // Type 4 never returns false, so the 13 here is not
                                                // reached through it.
                                                if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 4))
                                                {
                                                    return 13;
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }

                case 8:
                    {
                        // Format 8 also answers m_mLen = -1 with 39.
                        if (myTask.m_mLen == -1)
                        {
                            return 39;
                        }
                        else
                        {
                            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                            {
                                FillRequestReadPass(myUzel, Request);
                            }
                            else
                            {
                                switch (myTask.iStage)
                                {
                                    case 0:
                                        {
                                            FillRequestReadPass(myUzel, Request);
                                            break;
                                        }
                                    case 1:
                                        {
                                            if (myTask.m_ParID >= 45220 && myTask.m_ParID <= 45272)
                                            {
                                                // The listed ids are checked against the larger
                                                // bound, and the default case below against the
                                                // smaller one.
                                                switch (myTask.m_ParID)
                                                {
                                                    case 45220:
                                                    case 45221:
                                                    case 45222:
                                                    case 45223:
                                                    case 45224:
                                                    case 45225:
                                                    case 45226:
                                                    case 45227:
                                                    case 45237:
                                                    case 45238:
                                                    case 45241:
                                                    case 45242:
                                                    case 45245:
                                                    case 45246:
                                                    case 45249:
                                                    case 45251:
                                                    case 45253:
                                                    case 45255:
                                                    case 45257:
                                                    case 45259:
                                                    case 45261:
                                                    case 45263:
                                                    case 45265:
                                                    case 45266:
                                                        {
                                                            // These logs accept indexes 0..19; the others accept
                                                            // 0..9.
                                                            if (myTask.m_mStart > 19)
                                                            {
                                                                return 2;
                                                            }
                                                            if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 2))
                                                            {
                                                                return 13;
                                                            }
                                                            break;
                                                        }
                                                    // Ids 45220..45272 that are not listed, 45272
                                                    // included, take this smaller range.
                                                    default:
                                                        {
                                                            if (myTask.m_mStart > 9)
                                                            {
                                                                return 2;
                                                            }
                                                            if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 2))
                                                            {
                                                                return 13;
                                                            }
                                                            break;
                                                        }
                                                }
                                            }
                                            // 45200..45217 take entries 0..9 and use the same
                                            // event request.
                                            if (myTask.m_ParID >= 45200 && myTask.m_ParID <= 45217)
                                            {
                                                if (myTask.m_mStart > 9)
                                                {
                                                    return 2;
                                                }
                                                if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 2))
                                                {
                                                    return 13;
                                                }
                                            }
                                            // 45379 takes indexes 1..12, sent as they are. 45380
                                            // and 45381 take 1..4, sent minus one.
                                            if (myTask.m_ParID == 45379)
                                            {
                                                if (myTask.m_mStart == 0 || myTask.m_mStart > 12)
                                                {
                                                    return 2;
                                                }
                                                if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 3))
                                                {
                                                    return 13;
                                                }
                                            }
                                            // An index of 0 is refused here because the request
                                            // subtracts one before sending.
                                            if (myTask.m_ParID == 45380 || myTask.m_ParID == 45381)
                                            {
                                                if (myTask.m_mStart == 0 || myTask.m_mStart > 4)
                                                {
                                                    return 2;
                                                }
                                                if (!FillRequestReadArchive_Vsp3(myUzel, myTask, Request, 3))
                                                {
                                                    return 13;
                                                }
                                            }
                                            // Ids with no branch here leave Request empty and
                                            // still return 0.
                                            break;
                                        }
                                }
                            }
                        }
                        break;
                    }

                case 3:
                    {
                        // Format 3 runs two steps: the password, then one request chosen by the
                        // id.
                        if (myTask.iStage == 0)
                        {
                            FillRequestReadPass(myUzel, Request);
                        }
                        else if (myTask.iStage == 1)
                        {
                            // Energy ids form nine groups of eight. Example: 45450 is in the group
                            // from 45447, so the array byte is 4 and b = 1 << 3 = 8.
                            if (myTask.m_ParID >= 45415 && myTask.m_ParID <= 45486)
                            {
                                Request.Add(0x0A);
                                if (myTask.m_ParID >= 45415 && myTask.m_ParID <= 45422)
                                {
                                    // Energy by phase: the third byte picks the array, and b is a
                                    // one-bit mask choosing the tariff or channel. For example,
                                    // 45417 gives 1 << 2 = 4.
                                    b = (byte)(1 << (myTask.m_ParID - 45415));
                                    // Each request is 0x0A, 0, 0, the array byte, the mask and 0,
                                    // six bytes for every group.
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                // Every group repeats this layout; only the array byte and the
                                // starting id change.
                                if (myTask.m_ParID >= 45423 && myTask.m_ParID <= 45430)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45423));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x01);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45431 && myTask.m_ParID <= 45438)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45431));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x02);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45439 && myTask.m_ParID <= 45446)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45439));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x03);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45447 && myTask.m_ParID <= 45454)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45447));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x04);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45455 && myTask.m_ParID <= 45462)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45455));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x05);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45463 && myTask.m_ParID <= 45470)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45463));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x06);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                if (myTask.m_ParID >= 45471 && myTask.m_ParID <= 45478)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45471));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x07);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                                // The last group uses array 8. An id past 45486 falls outside the
                                // range test above and goes on to the later branches.
                                if (myTask.m_ParID >= 45479 && myTask.m_ParID <= 45486)
                                {
                                    b = (byte)(1 << (myTask.m_ParID - 45479));
                                    Request.Add(0);
                                    Request.Add(0x00);
                                    Request.Add(0x08);
                                    Request.Add(b);
                                    Request.Add(0x00);
                                }
                            }
                            else if (myTask.m_ParID >= 45218 && myTask.m_ParID <= 45219)
                            {
                                // The clock read uses the same two bytes as the profile and table
                                // flows.
                                Request.Add(0x04);
                                Request.Add(0x00);
                            }
                            else if (myTask.m_ParID == 45273 || myTask.m_ParID == 45274)
                            {
                                // 45273 and 45274 read one block and take different bytes of it in
                                // Algoritm.
                                Request.Add(0x08);
                                Request.Add(0x00);
                            }
                            else if (myTask.m_ParID == 45275)
                            {
                                Request.Add(0x08);
                                Request.Add(0x01);
                            }
                            else if (myTask.m_ParID == 45276 || myTask.m_ParID == 45277)
                            {
                                Request.Add(0x08);
                                Request.Add(0x02);
                            }
                            else if (myTask.m_ParID == 45278)
                            {
                                Request.Add(0x08);
                                Request.Add(0x03);
                            }
                            else if (myTask.m_ParID == 45279 || myTask.m_ParID == 45280)
                            {
                                Request.Add(0x08);
                                Request.Add(0x06);
                                // 45279 and 45280 send a third byte of 0 or 1.
                                Request.Add((byte)(myTask.m_ParID - 45279));
                            }
                            else if (myTask.m_ParID == 45281)
                            {
                                Request.Add(0x08);
                                Request.Add(0x07);
                            }
                            else if (myTask.m_ParID == 45282)
                            {
                                Request.Add(0x08);
                                Request.Add(0x08);
                            }
                            else if (myTask.m_ParID >= 45283 && myTask.m_ParID <= 45289)
                            {
                                // All of 45283..45289 read the same block, and Algoritm picks the
                                // bit.
                                Request.Add(0x08);
                                Request.Add(0x09);
                            }
                            else if (myTask.m_ParID == 45290)
                            {
                                Request.Add(0x08);
                                Request.Add(0x0A);
                            }
                            else if (myTask.m_ParID == 45291)
                            {
                                Request.Add(0x08);
                                Request.Add(0x0B);
                            }
                            else if (myTask.m_ParID == 45292)
                            {
                                Request.Add(0x08);
                                Request.Add(0x0E);
                            }
                            else if (myTask.m_ParID >= 45293 && myTask.m_ParID <= 45301)
                            {
                                // 45293..45301 share one block of three bytes, and Algoritm picks
                                // the field.
                                Request.Add(0x08);
                                Request.Add(0x12);
                            }
                            else if (myTask.m_ParID >= 45302 && myTask.m_ParID <= 45357)
                            {
                                // 45302..45357 all use sub-command 0x11 and differ only in the
                                // third byte.
                                Request.Add(0x08);
                                Request.Add(0x11);
                                // Each id maps to its own third byte. The values skip numbers, so
                                // the table cannot be replaced by an offset.
                                switch (myTask.m_ParID)
                                {
                                    case 45302: { Request.Add(0x00); break; }
                                    case 45303: { Request.Add(0x01); break; }
                                    case 45304: { Request.Add(0x02); break; }
                                    case 45305: { Request.Add(0x03); break; }
                                    case 45306: { Request.Add(0x04); break; }
                                    case 45307: { Request.Add(0x05); break; }
                                    case 45308: { Request.Add(0x06); break; }
                                    case 45309: { Request.Add(0x07); break; }
                                    case 45310: { Request.Add(0x08); break; }
                                    case 45311: { Request.Add(0x09); break; }
                                    case 45312: { Request.Add(0x0A); break; }
                                    case 45313: { Request.Add(0x0B); break; }
                                    case 45314: { Request.Add(0x11); break; }
                                    case 45315: { Request.Add(0x12); break; }
                                    case 45316: { Request.Add(0x13); break; }
                                    case 45317: { Request.Add(0x15); break; }
                                    case 45318: { Request.Add(0x16); break; }
                                    case 45319: { Request.Add(0x17); break; }
                                    case 45320: { Request.Add(0x18); break; }
                                    case 45321: { Request.Add(0x21); break; }
                                    case 45322: { Request.Add(0x22); break; }
                                    case 45323: { Request.Add(0x23); break; }
                                    case 45324: { Request.Add(0x25); break; }
                                    case 45325: { Request.Add(0x26); break; }
                                    case 45326: { Request.Add(0x27); break; }
                                    case 45327: { Request.Add(0x28); break; }
                                    case 45328: { Request.Add(0x2C); break; }
                                    case 45329: { Request.Add(0x30); break; }
                                    case 45330: { Request.Add(0x31); break; }
                                    case 45331: { Request.Add(0x32); break; }
                                    case 45332: { Request.Add(0x33); break; }
                                    case 45333: { Request.Add(0x40); break; }
                                    case 45334: { Request.Add(0x81); break; }
                                    case 45335: { Request.Add(0x82); break; }
                                    case 45336: { Request.Add(0x83); break; }
                                    case 45337: { Request.Add(0x85); break; }
                                    case 45338: { Request.Add(0x86); break; }
                                    case 45339: { Request.Add(0x87); break; }
                                    case 45340: { Request.Add(0x88); break; }
                                    case 45341: { Request.Add(0x8C); break; }
                                    case 45342: { Request.Add(0x90); break; }
                                    case 45343: { Request.Add(0xA1); break; }
                                    case 45344: { Request.Add(0xA2); break; }
                                    case 45345: { Request.Add(0xA3); break; }
                                    case 45346: { Request.Add(0xA5); break; }
                                    case 45347: { Request.Add(0xA6); break; }
                                    case 45348: { Request.Add(0xA7); break; }
                                    case 45349: { Request.Add(0xA8); break; }
                                    case 45350: { Request.Add(0xB1); break; }
                                    case 45351: { Request.Add(0xB2); break; }
                                    case 45352: { Request.Add(0xB3); break; }
                                    case 45353: { Request.Add(0xB5); break; }
                                    case 45354: { Request.Add(0xB6); break; }
                                    case 45355: { Request.Add(0xB7); break; }
                                    case 45356: { Request.Add(0xB8); break; }
                                    case 45357: { Request.Add(0xBC); break; }
                                }
                            }
                            else if (myTask.m_ParID >= 45358 && myTask.m_ParID <= 45378)
                            {
                                // 45358..45378 all use sub-command 0x15, and the third byte picks
                                // the block.
                                Request.Add(0x08);
                                Request.Add(0x15);
                                switch (myTask.m_ParID)
                                {
                                    // Several ids read the same block and take different bytes of
                                    // it in Algoritm.
                                    case 45358: { Request.Add(0x00); break; }
                                    case 45359: { Request.Add(0x00); break; }
                                    case 45360: { Request.Add(0x00); break; }
                                    case 45361: { Request.Add(0x03); break; }
                                    case 45362: { Request.Add(0x03); break; }
                                    case 45363: { Request.Add(0x01); break; }
                                    case 45364: { Request.Add(0x01); break; }
                                    case 45365: { Request.Add(0x01); break; }
                                    case 45366: { Request.Add(0x04); break; }
                                    case 45367: { Request.Add(0x04); break; }
                                    case 45368: { Request.Add(0x02); break; }
                                    case 45369: { Request.Add(0x05); break; }
                                    case 45370: { Request.Add(0x05); break; }
                                    case 45371: { Request.Add(0x05); break; }
                                    case 45372: { Request.Add(0x06); break; }
                                    case 45373: { Request.Add(0x06); break; }
                                    case 45374: { Request.Add(0x06); break; }
                                    case 45375: { Request.Add(0x08); break; }
                                    case 45376: { Request.Add(0x09); break; }
                                    case 45377: { Request.Add(0x0A); break; }
                                    case 45378: { Request.Add(0x0B); break; }
                                }
                            }
                            else
                            {
                                // Any other id in format 3 returns 2 and adds nothing.
                                return 2;
                            }
                        }
                        // Stages past 1 add nothing for format 3 and return 0.
                        break;
                    }
                case 4:
                    {
                        // Format 4 knows only id 43802 and sends a single 0x00 byte at any stage.
                        if (myTask.m_ParID == 43802)
                        {
                            Request.Add(0x00);
                        }
                        else
                        {
                            return 2;
                        }
                        break;
                    }
                default:
                    {
                        // Unknown formats return 2 without building a request.
                        return 2;
                    }
            }

            // 0 means the request is ready. An empty Request can still come with 0 in the header
            // and unmatched-id paths above.
            return 0;
        }

    }
}
