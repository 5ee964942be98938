/*
 * Builds request frames for a device that names itself "WKG3T" and turns its replies into
 * tab-separated answer text. FillRequestRead writes the frame for the current myTask.iStage and
 * m_Format. UnpackAnswer reads the reply, and either sets bClear true and advances iStage so the
 * next frame can be built, or writes m_Answer and sets bClear false. Stages 0 and 1 come before
 * any format-specific stage and check the device name. For the table formats 15, 45 and 46, both
 * methods share myUzel.pDopStruct.pVerificationBuffer: the table reply is stored there, its 6-byte
 * entries are sent back in two halves, and the confirmation replies are appended after it. Those
 * replies are then decoded against arrHeaders, using scales taken from equipment settings.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
    /// <summary>
    /// Overrides FillRequestRead, FillRequestWrite and UnpackAnswer of Sp3Driver; the private
    /// helpers below supply scales, contract dates, header positions and half sizes for these
    /// overrides.
    /// </summary>
    class Sp3Driver_Vkg3 : Sp3Driver
    {
        private const byte	OPC_QUALITY_GOOD			= 0xC0;
        private const byte	OPC_QUALITY_BAD				= 0x00;
        private const byte	OPC_QUALITY_CONFIG_ERROR	= 0x04;
        private const byte	OPC_QUALITY_DEVICE_FAILURE	= 0x0C;
        private const byte	OPC_QUALITY_UNCERTAIN		= 0x40;
        private const byte	OPC_QUALITY_SENSOR_CAL		= 0x50;

        /// <summary>
        /// One row of the header table: address is compared with the 4-byte little-endian address
        /// of each table entry, sHeader becomes the column name in answers, and iType selects how
        /// UnpackAnswer decodes the value, with 1 meaning a 4-byte float.
        /// </summary>
        struct VKGHEADER
        {
            public int address;
            public string sHeader;
            public string sHeaderItog;
            public int iType;
            public int iNumOfPre;
            public int iNeedDS;

            public VKGHEADER(int address, string sHeader, string sHeaderItog, int iType, int iNumOfPre, int iNeedDS)
            {
                this.address = address;
                this.sHeader = sHeader;
                this.sHeaderItog = sHeaderItog;
                this.iType = iType;
                this.iNumOfPre = iNumOfPre;
                this.iNeedDS = iNeedDS;
            }
        };

        /// <summary>
        /// Fixed frame that FillRequestRead sends byte for byte at stage 2 of formats 5 and 6; none
        /// of its bytes come from task data.
        /// </summary>
        private static readonly byte[] bProp = {
            0x10, 0x3F, 0xFF, 0x00, 0x00, 0x9C, 0x3D, 0x00, 0x00, 0x40, 0x07, 0x00, 0x3E, 0x00, 0x00, 0x40, 
            0x07, 0x00, 0x3F, 0x00, 0x00, 0x40, 0x07, 0x00, 0x43, 0x00, 0x00, 0x40, 0x07, 0x00, 0x44, 0x00, 
            0x00, 0x40, 0x07, 0x00, 0x45, 0x00, 0x00, 0x40, 0x07, 0x00, 0x46, 0x00, 0x00, 0x40, 0x07, 0x00, 
            0x47, 0x00, 0x00, 0x40, 0x07, 0x00, 0x51, 0x00, 0x00, 0x40, 0x07, 0x00, 0x52, 0x00, 0x00, 0x40, 
            0x07, 0x00, 0x53, 0x00, 0x00, 0x40, 0x07, 0x00, 0x54, 0x00, 0x00, 0x40, 0x07, 0x00, 0x55, 0x00, 
            0x00, 0x40, 0x07, 0x00, 0x56, 0x00, 0x00, 0x40, 0x07, 0x00, 0x57, 0x00, 0x00, 0x40, 0x07, 0x00, 
            0x58, 0x00, 0x00, 0x40, 0x07, 0x00, 0x59, 0x00, 0x00, 0x40, 0x01, 0x00, 0x5A, 0x00, 0x00, 0x40, 
            0x01, 0x00, 0x5C, 0x00, 0x00, 0x40, 0x01, 0x00, 0x5F, 0x00, 0x00, 0x40, 0x01, 0x00, 0x60, 0x00, 
            0x00, 0x40, 0x01, 0x00, 0x61, 0x00, 0x00, 0x40, 0x01, 0x00, 0x62, 0x00, 0x00, 0x40, 0x01, 0x00, 
            0x63, 0x00, 0x00, 0x40, 0x01, 0x00, 0x6D, 0x00, 0x00, 0x40, 0x01, 0x00, 0x6E, 0x00, 0x00, 0x40, 
            0x01, 0x00
        };

        /// <summary>
        /// Returns 10 to the power of minus scale. It builds "1" followed by scale zeros, parses
        /// that as an int and divides 1.0f by it, so scale 3 gives "1000" and 0.001. A scale of 0
        /// or below never runs the loop and returns 1.
        /// </summary>
        private float GetDivider(int scale)
        {
            string sDivider= "1";
            float fDivider = 1.0f;
            int iDivider = 1;

            for (int i = 0; i < scale; i++)
                sDivider += "0";

            // The digit string must fit an int, so a scale of 10 or more makes int.Parse throw
            // OverflowException.
            iDivider = int.Parse(sDivider);
            fDivider /= iDivider;

            return fDivider;
        }

        /// <summary>
        /// Maps a parameter address to its number of decimal places, read from one of equipment
        /// settings 1–3 or 5–10 according to the address group; 0x4000000E, for example, reads
        /// setting 3. Addresses not listed return 0, which GetDivider turns into a divider of 1, so
        /// their values are shown unscaled.
        /// </summary>
        private int GetScale(ClientTask myTask, int adr)
        {
            int scale = 0;
            switch (adr)
            {
                case 0x40000000:
                case 0x40000001:
                case 0x4000001C:
                case 0x4000001D:
                    scale = myTask.EquipSettings.GetSetting(1);
                    break;
                case 0x40000002:
                case 0x40000007:
                case 0x4000001E:
                    scale = myTask.EquipSettings.GetSetting(2);
                    break;
                case 0x4000000C:
                case 0x4000000D:
                case 0x4000000E:
                case 0x4000000F:
                case 0x40000010:
                case 0x40000011:
                case 0x40000012:
                case 0x40000028:
                    scale = myTask.EquipSettings.GetSetting(3);
                    break;
                case 0x40000015:
                case 0x40000031:
                    scale = myTask.EquipSettings.GetSetting(5);
                    break;
                case 0x40000008:
                case 0x40000024:
                    scale = myTask.EquipSettings.GetSetting(6);
                    break;
                case 0x4000000A:
                case 0x4000000B:
                    scale = myTask.EquipSettings.GetSetting(7);
                    break;
                case 0x40000009:
                    scale = myTask.EquipSettings.GetSetting(8);
                    break;
                case 0x40000003:
                case 0x40000004:
                case 0x40000005:
                case 0x40000006:
                    scale = myTask.EquipSettings.GetSetting(9);
                    break;
                case 0x4000001F:
                case 0x40000020:
                case 0x40000021:
                    scale = myTask.EquipSettings.GetSetting(10);
                    break;
            }
            return scale;
        }

        /// <summary>
        /// Returns the contract day from setting 20, lowered to the last day of the task's month so
        /// that a DateTime can be built from it; 31 in a 30-day month becomes 30. Values of 0 or
        /// below come back unchanged, and the methods below check setting 20 for 1–31 on ParPar
        /// 1502 and 1503 before relying on it.
        /// </summary>
        private int GetContractDay(ClientTask myTask)
        {
            int day = myTask.EquipSettings.GetSetting(20);
            // The month length follows the task time's year, so the clamp respects leap years: 31
            // gives 29 in February 2024 and 28 in February 2023.
            int iDays = DateTime.DaysInMonth(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime));
            if (day > iDays)
                day = iDays;
            return day;
        }

        /// <summary>
        /// Returns the contract hour from setting 19, replacing anything outside 0–23 with 0, so
        /// the result is always a valid DateTime hour and fits a one-byte request field.
        /// </summary>
        private int GetContractHour(ClientTask myTask)
        {
            int hour = myTask.EquipSettings.GetSetting(19);
            if (hour < 0 || hour > 23)
                hour = 0;
            return hour;
        }

        /// <summary>
        /// Joins the four bytes into a little-endian address, with Byte1 lowest, and returns its
        /// position in the header list, or -1 when no row matches. For example, bytes 0x0C, 0x00,
        /// 0x00, 0x40 give 0x4000000C, which is row 12.
        /// </summary>
        private int GetElementIndex(byte Byte1, byte Byte2, byte Byte3, byte Byte4, UzelDesc myUzel)
        {
            int index = -1;
            int address = Byte1 + (Byte2 << 8) + (Byte3 << 16) + (Byte4 << 24);
            int i;
            int k = 0;
            // Both recognised equipment type IDs, and any other ID, select list 0, the single list
            // that arrHeaders holds.
            if (myUzel.m_iEqTypeID == 59)
                k = 0;
            else if (myUzel.m_iEqTypeID == 211)
                k = 0;
            for (i = 0; i < arrHeaders[k].Length; i++)
            {
                // The current list has no row with address 0, so every row is compared before -1
                // is returned.
                if (arrHeaders[k][i].address == 0)              // list terminator
                    break;
                if (arrHeaders[k][i].address == address)
                {
                    index = i;
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Compares the first reply byte with the function byte expected for iFormat and iFlag and
        /// returns a status. It returns 0 on a match, 51 for a reply under 2 bytes, 2 for an
        /// unknown format and 52 for any other first byte. A first byte equal to the expected
        /// function with bit 0x80 set is treated as an error reply, and its second byte then picks
        /// 53 (for 0x03) or 50.
        /// </summary>
        private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
        {
            if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;
            byte bFuncRepeat;
            // A zero iFlag expects the read function 0x03 for formats 1, 3, 5, 7, 9, 11, 14 and
            // 17, and a non-zero flag expects 0x10 or 0x06 depending on the group. Formats 2, 4,
            // 6, 8, 10 and 12 expect 0x04 regardless of the flag.
            switch (iFormat)
            {
                case 1:
                case 3:
                case 14:
                    if (iFlag == 0)
                        bFuncRepeat = 0x03;
                    else
                        bFuncRepeat = 0x10;
                    break;
                case 2:
                case 4:
                case 6:
                case 8:
                case 10:
                case 12:
                    bFuncRepeat = 0x04;
                    break;
                case 5:
                case 7:
                case 9:
                case 11:
                    if (iFlag == 0)
                        bFuncRepeat = 0x03;
                    else
                        bFuncRepeat = 0x06;
                    break;
                case 13:
                    bFuncRepeat = 0x11;
                    break;
                // Formats 15 and 16 expect 0x11 for the table query, where m_mLen and m_mStart are
                // both 0, and 0x41 for every other request.
                case 15:
                case 16:
                    if (m_mLen == 0 && m_mStart == 0)
                        bFuncRepeat = 0x11;
                    else
                        bFuncRepeat = 0x41;
                    break;
                case 17:
                    if (iFlag == 0)
                        bFuncRepeat = 0x03;
                    else
                        bFuncRepeat = 0x10;
                    break;
                default:
                    return 2;
            }
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == bFuncRepeat)
                return 0;
            // Example: with 0x03 expected, a reply starting 0x83, 0x03 returns 53, and one
            // starting 0x83, 0x02 returns 50.
            if (Sp3DriverHelper.GetAt<byte>(Answer, 0) == (bFuncRepeat | 0x80))
            {
                bFuncRepeat = Sp3DriverHelper.GetAt<byte>(Answer, 1);
                if (bFuncRepeat == 0x03)
                    return 53;
                else
                    return 50;
            }
            return 52;
        }

        /// <summary>
        /// Returns the size of the first half when iLen entries are split in two, rounding up: 5
        /// gives 3, 4 gives 2 and 0 gives 0. FillRequestRead and UnpackAnswer both call it, so the
        /// split used when sending the table matches the split used when parsing the two
        /// confirmation replies.
        /// </summary>
        int GetFirstCount(int iLen)
        {
            int count;
            if ((iLen & 1) > 0)
                count = (iLen >> 1) + 1;
            else
                count = (iLen >> 1);
            return count;
        }

        /// <summary>
        /// Appends to Request the frame for the current iStage and m_Format and returns 0, or
        /// returns a status. The statuses are 2 for an unknown format, 39 for a length error, 12
        /// for a contract day setting outside 1–31, 13 when no table is stored yet and 40 for a
        /// year before 1970. Stages 0 and 1 are checked first for every format, and UnpackAnswer
        /// moves iStage on after each reply.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            // Stage 0 sends this fixed write frame; UnpackAnswer takes nothing from its reply and
            // only moves to stage 1.
            if (myTask.iStage == 0)
            {
                Request.Add(0x10);
                Request.Add(0x3F);
                Request.Add(0xFF);
                Request.Add(0x00);
                Request.Add(0x00);
                Request.Add(0xCC);
                Request.Add(0x80);
                Request.Add(0x00);
                Request.Add(0x00);
                Request.Add(0x00);
            }
            else if (myTask.iStage == 1)
            {
                // Stage 1 reads the block whose reply UnpackAnswer checks for the "WKG3T" name.
                Request.Add(0x03);
                Request.Add(0x3F);
                Request.Add(0xFE);
                Request.Add(0x00);
                Request.Add(0x00);
            }
            else
            {
                int i,j;
                int iLen;
                VspSpan<byte> pData;
                switch (myTask.m_Format)
                {
                    // Formats 1–3 read the same block; UnpackAnswer requires at least 142 bytes of
                    // it and picks fields by m_ReadCode or a fixed offset.
                    case 1:
                    case 2:
                    case 3:
                        Request.Add(0x03);
                        Request.Add(0x3F);
                        Request.Add(0xF9);
                        Request.Add(0x00);
                        Request.Add(0x00);
                        break;
                    // Format 4 reads the block from which UnpackAnswer takes a 2-byte value at
                    // offset m_ReadCode.
                    case 4:
                        Request.Add(0x03);
                        Request.Add(0x3F);
                        Request.Add(0xE9);
                        Request.Add(0x00);
                        Request.Add(0x00);
                        break;
                    case 10:
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3F);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0xCC);
                            Request.Add(0x80);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xFE);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        break;
                    case 11:
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3F);
                            Request.Add(0xFD);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x02);		// количество байт
                            Request.Add(0x04);
                            Request.Add(0x00);		// доп. указатель, пока 0
                        }
                        else
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xE9);
                            Request.Add(0x00);
                            Request.Add(0x01);
                        }
                        break;
                    // For formats 5 and 6, stage 2 sends the fixed bProp frame and stage 3 reads
                    // 0xFE; UnpackAnswer splits that reply into 16 text fields and ten byte
                    // values. Stages 10 and 20 build a 0xFE read and a two-byte 0xFD write.
                    case 5:
                    case 6:
                        if (myTask.iStage == 0)
                        {
                            Request.Add(0x10);          // запись
                            Request.Add(0x3F);
                            Request.Add(0xFF);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0xCC);
                            Request.Add(0x80);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 10)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xFE);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 20)
                        {
                            Request.Add(0x10);
                            Request.Add(0x3F);
                            Request.Add(0xFD);
                            Request.Add(0x00);
                            Request.Add(0x00);
                            Request.Add(0x02);		// количество байт
                            Request.Add(0x06);
                            Request.Add(0x00);
                        }
                        else if (myTask.iStage == 2)
                        {
                            // The frame is copied byte for byte, so its length is bProp.Length.
                            for (i = 0; i < bProp.Length; i++)
                                Request.Add(bProp[i]);
                        }
                        else if (myTask.iStage == 3)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xFE);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        break;
                    // With m_mLen and m_mStart both 0, format 15 only reads the table (0xFC),
                    // which UnpackAnswer stores in the verification buffer. Otherwise it runs
                    // stages 2–7: a pointer select, a timestamp write, both table halves written
                    // back, and a confirmation read after each half.
                    case 15:
                        if (myTask.m_mLen == -1)
                            return 39;          // ошибка длины
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xFC);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            // ParPar 1502 and 1503 send the contract day taken from setting 20, so
                            // that setting is checked before any stage builds a frame.
                            if (myTask.m_ParPar == 1502 || myTask.m_ParPar == 1503)
                            {
                                if (myTask.EquipSettings.GetSetting(20) < 1 ||
                                    myTask.EquipSettings.GetSetting(20) > 31)
                                    return 12;
                            }
                            // The stages below copy entries out of the stored table, so a table
                            // query must have run on this node first.
                            if (myUzel.pDopStruct.pVerificationBuffer == null)
                                return 13;
                            switch (myTask.iStage)		// автомат этапов
                            {
                                case 2:
                                    Request.Add(0x10);
                                    Request.Add(0x3F);
                                    Request.Add(0xFD);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(0x02);		// количество байт
                                    // The pointer byte follows ParPar: 1500 gives 0, 1501 gives 1,
                                    // 1502 gives 2, and any other value gives 3.
                                    if (myTask.m_ParPar == 1500)
                                        Request.Add(0x00);	// доп. указатель
                                    else if (myTask.m_ParPar == 1501)
                                        Request.Add(0x01);	// доп. указатель
                                    else if (myTask.m_ParPar == 1502)
                                        Request.Add(0x02);	// доп. указатель
                                    else
                                        Request.Add(0x03);	// доп. указатель
                                    Request.Add(0x00);		// доп. указатель
                                    break;
                                // Stage 3 writes four bytes after the count: day, month, two-digit
                                // year and hour.
                                case 3:
                                    Request.Add(0x10);
                                    Request.Add(0x3F);
                                    Request.Add(0xFB);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(0x04);		// количество байт
                                    // The day is the contract day for ParPar 1502 and 1503 and the
                                    // task's own day for other values.
                                    if (myTask.m_ParPar == 1502 || myTask.m_ParPar == 1503)
                                        Request.Add((byte)GetContractDay(myTask));
                                    else
                                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                    Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                    i = Sp3DriverHelper.GetYear(myTask.taskTime);
                                    // The year is sent as an offset: 1970–1999 subtract 1900 and
                                    // later years subtract 2000, so 1995 gives 95 and 2024 gives
                                    // 24. Years before 1970 return 40.
                                    if (i >= 1970 && i <= 1999)
                                        Request.Add((byte)(i - 1900));
                                    if (i > 1999)
                                        Request.Add((byte)(i - 2000));
                                    if (i < 1970)
                                        return 40;
                                    // ParPar 1500 sends the task's own hour; every other value
                                    // sends the contract hour.
                                    if (myTask.m_ParPar == 1500)
                                        Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                    else
                                        Request.Add((byte)GetContractHour(myTask));
                                    break;
                                // Stages 4 and 6 send the table entries back in two parts. The
                                // buffer starts with a 2-byte little-endian size of the stored
                                // reply, followed by the reply itself. Byte 1 of that reply is the
                                // count of entry bytes, and the 6-byte entries start at reply
                                // offset 2.
                                case 4:
                                case 6:
                                    pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                    // iLen is the stored reply size from the buffer header; once
                                    // the header is skipped, pData[1] is byte 1 of the reply.
                                    iLen = (pData[0] + (pData[1] * 256));
                                    pData.Offset += 2;
                                    j = pData[1];
                                    // The stored reply must hold its two leading bytes plus every
                                    // entry byte it announces.
                                    if (iLen < j + 2)
                                        return 39;          // ошибка длины
                                    // Example: an entry byte count of 30 gives 5 entries.
                                    // GetFirstCount then gives 3, so stage 4 sends entries 0–2 (18
                                    // bytes) and stage 6 skips those 18 bytes and sends the
                                    // remaining 2 entries.
                                    iLen = j / 6;
                                    j = GetFirstCount(iLen);
                                    if (myTask.iStage == 4)
                                        pData.Offset += 2;
                                    else
                                    {
                                        // Skips the two leading reply bytes plus the entries
                                        // already sent in the first half.
                                        pData.Offset += 2 + j * 6;
                                        j = iLen - j;
                                    }
                                    Request.Add(0x10);
                                    Request.Add(0x3F);
                                    Request.Add(0xFF);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    // The length byte counts the entry bytes that follow, 6 per
                                    // entry, so 3 entries give 18.
                                    Request.Add((byte)(j * 6));
                                    for (i = 0; i < j; i++)
                                        for (int k = 0; k < 6; k++)
                                            Request.Add(pData[i * 6 + k]);
                                    break;
                                // Stages 5 and 7 read the confirmation after each half;
                                // UnpackAnswer appends these replies to the buffer after the
                                // table.
                                case 5:
                                case 7:
                                    Request.Add(0x03);
                                    Request.Add(0x3F);
                                    Request.Add(0xFE);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    // Format 17 uses stages 0–11 in this switch: 0 and 6 pick a pointer, 1 and 7
                    // write a timestamp, 2/4 and 8/10 write the table halves, and 3/5 and 9/11
                    // read confirmations.
                    case 17:
                        if (myTask.m_mLen == -1)
                            return 39;          // ошибка длины
                        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                        {
                            Request.Add(0x03);
                            Request.Add(0x3F);
                            Request.Add(0xFC);
                            Request.Add(0x00);
                            Request.Add(0x00);
                        }
                        else
                        {
                            // ParPar 1504 requires setting 12 to lie in 1–31 before any frame is
                            // built.
                            if (myTask.m_ParPar == 1504)
                            {
                                if (myTask.EquipSettings.GetSetting(12) < 1 ||
                                    myTask.EquipSettings.GetSetting(12) > 31)
                                    return 12;
                            }
                            if (myUzel.pDopStruct.pVerificationBuffer == null)
                                return 13;
                            switch (myTask.iStage)		// автомат этапов
                            {
                                case 0:
                                case 6:
                                    Request.Add(0x10);
                                    Request.Add(0x3F);
                                    Request.Add(0xFD);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(0x02);		// количество байт
                                    // For ParPar other than 1500 and 1501, the pointer depends on
                                    // the stage: 2 at stage 0 and 3 at stage 6.
                                    if (myTask.m_ParPar == 1500)
                                        Request.Add(0x00);	// доп. указатель
                                    else if (myTask.m_ParPar == 1501)
                                        Request.Add(0x01);	// доп. указатель
                                    else if (myTask.iStage == 0)
                                        Request.Add(0x02);	// доп. указатель
                                    else
                                        Request.Add(0x03);	// доп. указатель
                                    Request.Add(0x00);		// доп. указатель
                                    break;
                                case 1:
                                case 7:
                                    Request.Add(0x10);
                                    Request.Add(0x3F);
                                    Request.Add(0xFB);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add(0x04);		// количество байт
                                    // Only ParPar 1504 sends the contract day; the hour byte in
                                    // this branch is the task's own hour for every ParPar.
                                    if (myTask.m_ParPar == 1504)
                                        Request.Add((byte)GetContractDay(myTask));
                                    else
                                        Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                                    Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                                    i = Sp3DriverHelper.GetYear(myTask.taskTime);
                                    if (i >= 1970 && i <= 1999)
                                        Request.Add((byte)(i - 1900));
                                    if (i > 1999)
                                        Request.Add((byte)(i - 2000));
                                    if (i < 1970)
                                        return 40;

                                    Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                                    break;
                                // Same half split as format 15: stage 2 sends the first
                                // GetFirstCount entries and stage 4 sends the rest.
                                case 2:
                                case 4:
                                    pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                    iLen = (pData[0] + (pData[1] * 256));
                                    pData.Offset += 2;
                                    j = pData[1];
                                    if (iLen < j + 2)
                                        return 39;          // ошибка длины
                                    iLen = j / 6;
                                    j = GetFirstCount(iLen);
                                    if (myTask.iStage == 2)
                                        pData.Offset += 2;
                                    else
                                    {
                                        pData.Offset += 2 + j * 6;
                                        j = iLen - j;
                                    }
                                    Request.Add(0x10);				// запись
                                    Request.Add(0x3F);
                                    Request.Add(0xFF);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add((byte)(j * 6));
                                    for (i = 0; i < j; i++)
                                        for (int k = 0; k < 6; k++)
                                            Request.Add(pData[i * 6 + k]);
                                    break;
                                case 3:
                                case 5:
                                    Request.Add(0x03);		// запрос подтверждения
                                    Request.Add(0x3F);
                                    Request.Add(0xFE);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    break;
                                // Stages 8 and 10 rebuild the same two halves for the second round
                                // that began at stage 6.
                                case 8:
                                case 10:
                                    pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                    iLen = (pData[0] + (pData[1] * 256));
                                    pData.Offset += 2;
                                    j = pData[1];
                                    if (iLen < j + 2)
                                        return 39;          // ошибка длины
                                    iLen = j / 6;
                                    j = GetFirstCount(iLen);
                                    if (myTask.iStage == 8)
                                        pData.Offset += 2;
                                    else
                                    {
                                        pData.Offset += 2 + j * 6;
                                        j = iLen - j;
                                    }
                                    Request.Add(0x10);		// запись
                                    Request.Add(0x3F);
                                    Request.Add(0xFF);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    Request.Add((byte)(j * 6));
                                    for (i = 0; i < j; i++)
                                        for (int k = 0; k < 6; k++)
                                            Request.Add(pData[i * 6 + k]);
                                    break;
                                case 9:
                                case 11:
                                    Request.Add(0x03);		// запрос подтверждения
                                    Request.Add(0x3F);
                                    Request.Add(0xFE);
                                    Request.Add(0x00);
                                    Request.Add(0x00);
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    // Formats 45 and 46 fetch one value from the table: stage 2 selects a pointer,
                    // stage 3 reads the table, stages 4 and 6 write its halves back, and stages 5
                    // and 7 read the confirmations.
                    case 45:
                    case 46:
                        switch (myTask.iStage)		// автомат этапов
                        {
                            case 3:
                                Request.Add(0x03);
                                Request.Add(0x3F);
                                Request.Add(0xFC);
                                Request.Add(0x00);
                                Request.Add(0x00);
                                break;
                            case 2:
                                Request.Add(0x10);
                                Request.Add(0x3F);
                                Request.Add(0xFD);
                                Request.Add(0x00);
                                Request.Add(0x00);
                                Request.Add(0x02);		// количество байт
                                // ParPar 1000 gives pointer byte 5 and 1001 gives 6; any other
                                // value adds no pointer byte before the final 0.
                                if (myTask.m_ParPar == 1000)
                                    Request.Add(0x05);	// доп. указатель
                                else if (myTask.m_ParPar == 1001)
                                    Request.Add(0x06);	// доп. указатель
                                Request.Add(0x00);		// доп. указатель
                                break;
                            case 4:
                            case 6:
                                pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                iLen = (pData[0] + (pData[1] * 256));
                                pData.Offset += 2;
                                j = pData[1];
                                if (iLen < j + 2)
                                    return 39;          // ошибка длины
                                iLen = j / 6;
                                j = GetFirstCount(iLen);
                                if (myTask.iStage == 4)
                                    pData.Offset += 2;
                                else
                                {
                                    pData.Offset += 2 + j * 6;
                                    j = iLen - j;
                                }
                                Request.Add(0x10);		// запись
                                Request.Add(0x3F);
                                Request.Add(0xFF);
                                Request.Add(0x00);
                                Request.Add(0x00);
                                Request.Add((byte)(j * 6));
                                for (i = 0; i < j; i++)
                                    for (int k = 0; k < 6; k++)
                                        Request.Add(pData[i * 6 + k]);
                                break;
                            case 5:
                            case 7:
                                Request.Add(0x03);		// запрос подтверждения
                                Request.Add(0x3F);
                                Request.Add(0xFE);
                                Request.Add(0x00);
                                Request.Add(0x00);
                                break;
                            default:
                                break;
                        }
                        break;
                    // Format 50 sends a single 0xFB read.
                    case 50:
                        Request.Add(0x03);
                        Request.Add(0x3F);
                        Request.Add(0xFB);
                        Request.Add(0x00);
                        Request.Add(0x00);
                        break;
                    // Unknown formats return 2 and add no bytes to Request.
                    default:
                        return 2;
                }
            }
            return 0;
        }

        /// <summary>
        /// No write frame is built: the method returns 38 and leaves Request unchanged.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            return 38;
        }

        /// <summary>
        /// Parses Answer for the current iStage and m_Format. When another exchange is needed it
        /// sets bClear true, advances iStage and returns 0; when finished it writes m_Answer as
        /// columns, each starting with a tab and ending with a form feed, and sets bClear false.
        /// Non-zero returns are statuses: 2 for a wrong device name, 6 for a short reply or
        /// unmatched units, 12 for a bad contract day, 39 for data that does not fit the
        /// verification buffer, and 101 for an address missing from the table.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
            byte texD;
            UInt16 uiD;
            Int32 intD;
            Int32 iValue = 0;
            int i, j;
            int k, n, m;
            int r;
            int iLen;
            string sAnsBuf = "";
            string sSI;
            VspSpan<byte> pData;
            VspSpan<byte> pVal;
            int iSizeAll;
            Int32 iBuf = 0;
            int index = 0;
            // Only the first two bytes are ever filled, so ToInt16 reads exactly those two in the
            // platform's byte order.
            byte[] b2Convertor = new byte[10];
            byte[] b1Convertor;
            float fD;
            float scaleAnswerDivider;
            int cOut;

            // Nothing from the stage 0 reply is used; the next call builds the stage 1 read.
            if (myTask.iStage == 0)
            {
                myTask.bClear = true;
                myTask.iStage = 1;
                return 0;
            }
            if (myTask.iStage == 1)
            {
                // The device name starts at reply offset 2 and runs up to the first byte below
                // 0x20, decoded with code page 866. Any name other than "WKG3T" ends the task with
                // status 2.
                iSizeAll = Sp3DriverHelper.GetSize(Answer);
                if (iSizeAll < 8)
                    return 6;
                sAnsBuf = StringHelper.StringFromBytes(866, Answer.Skip(2).TakeWhile(c => c >= 0x20).ToArray());
                if (!sAnsBuf.Equals("WKG3T"))
                    return 2;
                // Format 0 asks only for the name, so the task ends here; every other format goes
                // on to stage 2.
                if (myTask.m_Format == 0)
                {
                    myTask.m_Answer += "\t" + sAnsBuf + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                    myTask.bClear = false;
                    return 0;
                }
                else
                {
                    myTask.bClear = true;
                    myTask.iStage = 2;
                    return 0;
                }
            }

            iSizeAll = Sp3DriverHelper.GetSize(Answer);
            switch (myTask.m_Format)
            {
                // Format 0 arriving at a later stage appends the name again, decoded the same way
                // as at stage 1.
                case 0:
                    if (iSizeAll < 8)
                        return 6;
                    sAnsBuf = StringHelper.StringFromBytes(866, Answer.Skip(2).TakeWhile(c => c >= 0x20).ToArray());
                    myTask.m_Answer += "\t" + sAnsBuf + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                    break;
                // Format 1 takes up to 8 bytes of text at offset m_ReadCode, stopping at the first
                // control byte, and appends it to m_Answer.
                case 1:
                    if (iSizeAll < 142)
                        return 6;
                    k = myTask.m_ReadCode;
                    sAnsBuf = StringHelper.StringFromBytes(866, Answer.Skip(k).Take(8).TakeWhile(c => c >= 0x20).ToArray());
                    myTask.m_Answer += "\t" + sAnsBuf + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                    break;
                // Format 2 returns one byte at offset m_ReadCode as a number, replacing m_Answer
                // instead of appending to it.
                case 2:
                    if (iSizeAll < 142)
                        return 6;
                    k = myTask.m_ReadCode;
                    uiD = Sp3DriverHelper.GetAt<byte>(Answer, k);
                    myTask.m_Answer = String.Format("\t{0}\t{1}\f",
                        uiD, Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID));
                    break;
                // Format 3 shows reply byte 2 as two digits split by nibble, with "-" as the
                // units: 0x23 becomes "2.3".
                case 3:
                    if (iSizeAll < 142)
                        return 6;
                    texD = Sp3DriverHelper.GetAt<byte>(Answer, 2);
                    i = (texD & 0xF0) >> 4;
                    j = texD & 0x0F;
                    myTask.m_Answer = String.Format("\t{0}.{1}\t-\f", i, j);
                    break;
                // Format 4 reads a signed 16-bit value from offsets m_ReadCode and m_ReadCode+1
                // and scales it by a number of decimals chosen by ParID.
                case 4:
                    if (iSizeAll < 12)
                        return 6;
                    k = myTask.m_ReadCode;
                    b2Convertor[0] = Sp3DriverHelper.GetAt<byte>(Answer, k);
                    b2Convertor[1] = Sp3DriverHelper.GetAt<byte>(Answer, k + 1);
                    intD = (BitConverter.ToInt16(b2Convertor, 0));
                    iBuf = 0;
                    // ParID 202010 uses 4 decimals, 202011 uses setting 8, and 202012 and 202013
                    // use setting 7; any other ParID keeps 0 decimals.
                    switch (myTask.m_ParID)
                    {
                        case 202010:
                            iBuf = 4;
                            break;
                        case 202011:
                            iBuf = myTask.EquipSettings.GetSetting(8);
                            break;
                        case 202012:
                        case 202013:
                            iBuf = myTask.EquipSettings.GetSetting(7);
                            break;
                    }
                    // Example: a raw value of 1234 with 4 decimals gives 0.0001 × 1234 = 0.1234,
                    // printed with up to 7 significant digits.
                    float fResultPrognoz1 = GetDivider(iBuf) * intD;
                    myTask.m_Answer = "\t" + fResultPrognoz1.ToString("G7", CultureInfo.InvariantCulture) +
                        "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                    break;
                case 5:
                case 6:
                    if (myTask.iStage == 0)
                    {
                        myTask.bClear = true;
                        myTask.iStage = 1;
                        return 0;
                    }
                    else if (myTask.iStage == 1)
                    {
                        iSizeAll = Sp3DriverHelper.GetSize(Answer);
                        if (iSizeAll < 67)
                            return 6;
                        texD = Sp3DriverHelper.GetAt<byte>(Answer, 63);
                        myUzel.m_iUnits10 = texD;
                        myTask.bClear = true;
                        myTask.iStage = 2;
                        return 0;
                    }
                    // Nothing from the stage 2 reply (the bProp frame) is read; the stage 3 reply
                    // is parsed below.
                    if (myTask.iStage == 2)
                    {
                        myTask.bClear = true;
                        myTask.iStage = 3;
                        return 0;
                    }
                    // The stage 3 reply holds 16 text fields starting at offset 2. Each field has
                    // a length byte at k, text from k+2 and two more bytes after the text, so k
                    // advances by length + 4.
                    iSizeAll = Sp3DriverHelper.GetSize(Answer);
                    k = 2;
                    for (int y = 0; y < 16; y++)
                    {
                        sAnsBuf = StringHelper.StringFromBytes(866, Answer.Skip(k + 2).Take((int)Answer[k]).TakeWhile(c => c >= 0x20).ToArray());
                        // Format 5 returns field number m_ReadCode (0–15) and stops; format 6
                        // walks all 16 fields.
                        if (myTask.m_Format == 5 && y == myTask.m_ReadCode)
                        {
                            myTask.m_Answer = "\t" + sAnsBuf + "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                            myTask.bClear = false;
                            return 0;
                        }
                        k += Answer[k] + 2;
                        k++;
                        k++;
                    }
                    myTask.m_Answer = "\t";
                    // After the 16 fields come ten byte values spaced 3 bytes apart, written as a
                    // comma-separated list.
                    for (int y = 0; y < 10; y++)
                    {
                        texD = Sp3DriverHelper.GetAt<byte>(Answer, k);
                        sAnsBuf = texD.ToString();
                        myTask.m_Answer += sAnsBuf;
                        myTask.m_Answer += ",";
                        k += 3;
                    }
                    // Drops the trailing comma, so "\t1,2," becomes "\t1,2", before the units
                    // column is added.
                    iSizeAll = Sp3DriverHelper.GetLength(myTask.m_Answer);
                    myTask.m_Answer = Sp3DriverHelper.Left(myTask.m_Answer, iSizeAll - 1);
                    myTask.m_Answer += "\t" + Sp3DriverHelper.GetMeasureUnitName(myTask.m_UnitsID) + "\f";
                    break;
                // Format 15 has two modes: the table query, when m_mLen and m_mStart are both 0,
                // and the stage sequence that writes the table back and decodes its values.
                case 15:
                    if (myTask.m_mLen == 0 && myTask.m_mStart == 0)		// запрос содержимого таблицы
                    {
                        iSizeAll = Sp3DriverHelper.GetSize(Answer);
                        // The reply plus its 2-byte size header must fit the 1024-byte buffer, so
                        // replies longer than 1022 bytes return 39.
                        if (iSizeAll > 1024 - 2)
                            return 39;          // ошибка длины
                        // A fresh buffer replaces any earlier one on this node, so a new table
                        // query discards previously stored confirmation blocks.
                        myUzel.pDopStruct.pVerificationBuffer = new byte[1024];
                        pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                        // Bytes 0–1 hold the reply size, little-endian, and the reply follows from
                        // offset 2; the confirmation blocks are appended after it later.
                        pData[0] = (byte)(iSizeAll & 0x00ff);		// size
                        pData.Offset++;
                        pData[0] = (byte)((iSizeAll & 0xff00) >> 8);
                        pData.Offset++;
                        for (k = 0; k < iSizeAll; k++)
                            pData[k] = Sp3DriverHelper.GetAt<byte>(Answer, k);			// copy pdata

                        // Reply byte 1 counts the entry bytes, so a value of 30 means 5 entries of
                        // 6 bytes, starting at offset 2.
                        texD = Sp3DriverHelper.GetAt<byte>(Answer, 1);		// количество записей в таблице
                        iSizeAll = texD / 6;
                        myTask.m_Answer = "";
                        // раскладка имён в ответ
                        k = 2;
                        // Each entry known to the header list yields two column names, its header
                        // and the header with "_НС" appended. These match the value column and the
                        // 2-byte second number that the decode loop writes for known entries. An
                        // unknown address yields one empty column.
                        for (n = 0; n < iSizeAll; n++)
                        {
                            m = GetElementIndex(Sp3DriverHelper.GetAt<byte>(Answer, k), Sp3DriverHelper.GetAt<byte>(Answer, k + 1),
                                Sp3DriverHelper.GetAt<byte>(Answer, k + 2), Sp3DriverHelper.GetAt<byte>(Answer, k + 3), myUzel);
                            if (m < 0)
                            {
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += "\f";
                            }
                            else
                            {
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += arrHeaders[index][m].sHeader;
                                myTask.m_Answer += "\f";
                                myTask.m_Answer += "\t";
                                myTask.m_Answer += arrHeaders[index][m].sHeader + "_НС";
                                myTask.m_Answer += "\f";
                            }
                            k += 6;
                        }
                    }
                    else
                    {
                        DateTime taskTime = myTask.taskTime;

                        switch (myTask.iStage)
                        {
                            // The stage 3 reply answers the timestamp write; m_Answer starts with
                            // that timestamp at minute 59, second 59, followed by a "DopUkazatel"
                            // column.
                            case 3:
                                if ((myTask.m_ParPar == 1502 || myTask.m_ParPar == 1503) &&
                                    (myTask.EquipSettings.GetSetting(20) < 1 || myTask.EquipSettings.GetSetting(20) > 31))
                                        return 12;
                                // ParPar 1500 uses the task's own day and hour, 1501 the task day
                                // with the contract hour, and other values the contract day and
                                // hour. GetContractDay keeps the day inside the month, so the
                                // DateTime constructor gets a valid date.
                                if (myTask.m_ParPar == 1500)
                                    sAnsBuf = Sp3DriverHelper.FormatDateTime(new DateTime(
                                        Sp3DriverHelper.GetYear(taskTime), Sp3DriverHelper.GetMonth(taskTime),
                                        Sp3DriverHelper.GetDay(taskTime), Sp3DriverHelper.GetHour(taskTime),
                                        59, 59), true, 1);
                                else if (myTask.m_ParPar == 1501)
                                    sAnsBuf = Sp3DriverHelper.FormatDateTime(new DateTime(
                                        Sp3DriverHelper.GetYear(taskTime), Sp3DriverHelper.GetMonth(taskTime),
                                        Sp3DriverHelper.GetDay(taskTime), GetContractHour(myTask),
                                        59, 59), true, 1);
                                else
                                    sAnsBuf = Sp3DriverHelper.FormatDateTime(new DateTime(
                                        Sp3DriverHelper.GetYear(taskTime), Sp3DriverHelper.GetMonth(taskTime),
                                        GetContractDay(myTask), GetContractHour(myTask),
                                        59, 59), true, 1);

                                sAnsBuf += "\tDopUkazatel\f";

                                myTask.m_Answer = sAnsBuf;

                                // Bit 0x80 in the first reply byte ends the task with a "no data"
                                // column after the timestamp.
                                texD = Sp3DriverHelper.GetAt<byte>(Answer, 0);
                                if ((texD & 0x80) > 0)
                                {
                                    myTask.m_Answer += "\tНет данных\f";
                                    myTask.bClear = false;
                                    return 0;
                                }
                                // Only nodes with swGrType 128 store this reply and decode
                                // immediately; all other nodes move to stage 4 to write the table
                                // halves.
                                if (myUzel.swGrType != 128)
                                {
                                    myTask.bClear = true;		// запросить подтверждение
                                    myTask.iStage += 1;
                                    return 0;
                                }
                                // Skips the size header and the stored table to reach the place
                                // where the first confirmation block goes.
                                pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                iSizeAll = (pData[0] + (pData[1] << 8));

                                pData.Offset += 2 + iSizeAll;
                                iSizeAll = Sp3DriverHelper.GetSize(Answer);
                                // A block is a 2-byte size, a marker byte 1, the reply and two
                                // zero bytes, so its size is the reply length + 3; a 10-byte reply
                                // gives 13.
                                m = iSizeAll + 3;
                                if (pData.Offset + m + 2 > myUzel.pDopStruct.pVerificationBuffer.Length)
                                    return 39;          // ошибка длины
                                pData[0] = (byte)(m & 0x00ff);		// size
                                pData[1] = (byte)((m & 0xff00) >> 8);		// size
                                pData.Offset += 2;
                                pData[0] = 1;
                                pData.Offset++;
                                for (k = 0; k < iSizeAll; k++)
                                    pData[k] = Sp3DriverHelper.GetAt<byte>(Answer, k);
                                pData[k++] = 0;
                                pData[k++] = 0;
                                break;
                            // Nothing from the replies to the pointer write and the half writes is
                            // used; the next stage follows.
                            case 2:
                            case 4:
                            case 6:
                                myTask.bClear = true;		// запросить подтверждение
                                myTask.iStage += 1;
                                return 0;
                            // Stages 5 and 7 store the confirmation replies after the table,
                            // unless the first reply byte has bit 0x80 set.
                            case 5:
                            case 7:		// запросить подтверждение, пока помещено сюда, после этого выходим
                                texD = Sp3DriverHelper.GetAt<byte>(Answer, 0);
                                if ((texD & 0x80) > 0)
                                {
                                    myTask.m_Answer += "\tНет данных\f";
                                    myTask.bClear = false;
                                    return 0;
                                }
                                else
                                {
                                    pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                                    // далее работаем с указателем
                                    iSizeAll = (pData[0] + (pData[1] << 8));

                                    pData.Offset += 2 + iSizeAll;
                                    iSizeAll = Sp3DriverHelper.GetSize(Answer);
                                    // Stage 7 extends the block written at stage 5. Its size
                                    // becomes the old size + this reply + 3, and the new marker,
                                    // reply and zero bytes follow the old content, so both halves
                                    // end up in one block.
                                    if (myTask.iStage == 7)
                                    {
                                        int iSizeAll2 = (pData[0] + (pData[1] << 8));
                                        if (pData.Offset + 2 + iSizeAll2 + iSizeAll + 3 > myUzel.pDopStruct.pVerificationBuffer.Length)
                                            return 39;          // ошибка длины
                                        iSizeAll += iSizeAll2;
                                        iSizeAll += 3;
                                        pData[0] = (byte)(iSizeAll & 0x00ff);		// size
                                        pData[1] = (byte)((iSizeAll & 0xff00) >> 8);		// size
                                        pData.Offset += 2 + iSizeAll2;
                                        iSizeAll = Sp3DriverHelper.GetSize(Answer);
                                    }
                                    else 
                                    {
                                        // Stage 5 opens the block right after the stored table,
                                        // using the same size rule as above.
                                        m = iSizeAll + 3;
                                        if (pData.Offset + m + 2 > myUzel.pDopStruct.pVerificationBuffer.Length)
                                            return 39;          // ошибка длины
                                        pData[0] = (byte)(m & 0x00ff);		// size
                                        pData[1] = (byte)((m & 0xff00) >> 8);		// size
                                        pData.Offset += 2;
                                    }

                                    // The marker byte, reply and two trailing zeros are the parts
                                    // counted in the block size.
                                    pData[0] = 1;
                                    pData.Offset++;
                                    for (k = 0; k < iSizeAll; k++)
                                    {
                                        pData[k] = Sp3DriverHelper.GetAt<byte>(Answer, k);
                                    }
                                    pData[k++] = 0;
                                    pData[k++] = 0;

                                    // After the first half is stored, the next stage writes the
                                    // second half; stage 7 goes on to decoding.
                                    if (myTask.iStage == 5)
                                    {
                                        myTask.bClear = true;		// запросить подтверждение
                                        myTask.iStage += 1;
                                        return 0;
                                    }
                                }
                                break;
                            // Any other stage ends the task without changing m_Answer.
                            default:
                                myTask.bClear = false;
                                return 0;
                        }

                        {
                        // Decodes both confirmation replies against the table: pData walks the
                        // 6-byte entries while pVal walks the values in the same order.
                        DOPSTRUCT dopStruct = myUzel.pDopStruct;
                        // далее работаем с указателем
                        pData = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                        iSizeAll = (pData[0] + (pData[1] << 8));

                        pData.Offset += 2;
                        // iLen is byte 1 of the table reply, the count of entry bytes.
                        iLen = pData[1];

                        // pVal starts at the block after the table and then skips that block's
                        // 2-byte size header.
                        pVal = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                        pVal.Offset += 2 + iSizeAll;
                        pVal.Offset += 2;

                        iSizeAll = iLen / 6;

                        // The entry count is split with GetFirstCount exactly as the halves were
                        // sent, so the first m entries have their values in the first reply and
                        // the rest in the second.
                        m = GetFirstCount(iSizeAll);

                        // Skips the first two bytes of the table reply to reach entry 0.
                        pData.Offset += 2;
                        for (n = 0; n < 2; n++)
                        {
                            // Skips the marker byte 1 and the two leading bytes of the reply
                            // before the first value.
                            pVal.Offset += 3;
                            for (k = 0; k < m; k++)
                            {
                                // Entry bytes 4–5 give the value length j, little-endian; bytes
                                // 0–3 hold the address.
                                j = pData[4] + (pData[5] << 8);
                                // The value plus its 2 trailing bytes must lie inside the buffer,
                                // otherwise 39 is returned.
                                if (pVal.Offset + j + 2 > dopStruct.pVerificationBuffer.Length)
                                    return 39;          // ошибка длины
                                i = GetElementIndex(pData[0], pData[1], pData[2], pData[3], myUzel);
                                intD = pData[0] + (pData[1] << 8) + (pData[2] << 16) + (pData[3] << 24);

                                // The scale read from settings is applied to integer values of
                                // more than one byte below.
                                cOut = GetScale(myTask, intD);
                                scaleAnswerDivider = GetDivider(cOut);
                                if (i < 0)
                                {
                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += "\f";
                                }
                                else
                                {
                                    // The header's iType decides the decoding: type 1 reads 4
                                    // bytes as a float in the platform's byte order, type 2 with
                                    // length 1 reads one code page 866 character, and anything
                                    // else is an integer of j bytes.
                                    if (arrHeaders[index][i].iType == 1)
                                    {
                                        fD = BitConverter.ToSingle(pVal.Take(4).ToArray(), 0);
                                        sAnsBuf = fD.ToString("R", CultureInfo.InvariantCulture);
                                    }
                                    else if (arrHeaders[index][i].iType == 2 && j == 1)
                                    {
                                        sAnsBuf = StringHelper.StringFromBytes(866, new byte[] { pVal[0] });
                                    }
                                    else
                                    {
                                        // Length 1 is a signed byte, 2 a signed 16-bit value and 4
                                        // a signed 32-bit value; any other length leaves iValue as
                                        // it was last set.
                                        switch (j)
                                        {
                                            case 1:
                                                iValue = (sbyte)(pVal[0]);
                                                break;
                                            case 2:
                                                iValue = (BitConverter.ToInt16(pVal.Take(2).ToArray(), 0));
                                                break;
                                            // Three bytes: bytes 1–2 are read as a signed 16-bit
                                            // value and multiplied by 256, then byte 0 is added,
                                            // or subtracted when the result is negative. Bytes
                                            // 0x10, 0x00, 0x01 give 256 × 256 + 16 = 65552.
                                            case 3:
                                                iValue = (BitConverter.ToInt16(pVal.Skip(1).Take(2).ToArray(), 0));
                                                iValue *= 256;
                                                if (iValue < 0)
                                                    iValue -= pVal[0];
                                                else
                                                    iValue += pVal[0];
                                                break;
                                            // For addresses 0x40000013, 0x40000014, 0x4000002F and
                                            // 0x40000030, the value is bytes 0–1 × 3600 + byte 2 ×
                                            // 60 + byte 3; bytes 0–1 worth 2, byte 2 = 3 and byte
                                            // 3 = 4 give 7384.
                                            case 4:
                                                if (intD == 0x40000013 || intD == 0x40000014 || intD == 0x4000002F || intD == 0x40000030)
                                                {
                                                    b1Convertor = pVal.Take(4).ToArray();
                                                    iValue = (BitConverter.ToInt16(pVal.Take(2).ToArray(), 0)) * 60 * 60 + b1Convertor[2] * 60 + b1Convertor[3];
                                                }
                                                else
                                                    iValue = BitConverter.ToInt32(pVal.Take(4).ToArray(), 0);
                                                break;
                                        }
                                        // Single-byte values are shown unscaled; other values are
                                        // multiplied by the divider, so 12345 at scale 3 gives
                                        // about 12.345.
                                        if (j == 1)
                                            sAnsBuf = iValue.ToString();
                                        else
                                        {
                                            fD = iValue;
                                            fD *= (float)scaleAnswerDivider;
                                            sAnsBuf = fD.ToString("R", CultureInfo.InvariantCulture);
                                        }
                                    }

                                    myTask.m_Answer += "\t";
                                    myTask.m_Answer += sAnsBuf;
                                    myTask.m_Answer += "\f";

                                    // The two bytes after each value are read big-endian as a
                                    // second number and form the "_НС" column: 0x01, 0x02 gives
                                    // 258.
                                    r = (pVal[j] * 256) + pVal[j + 1];
                                    sAnsBuf = String.Format("\t{0}\f", r);
                                    myTask.m_Answer += sAnsBuf;
                                }

                                // Moves to the next entry, and past the value and its 2 trailing
                                // bytes.
                                pData.Offset += 6;
                                pVal.Offset += j;
                                pVal.Offset += 2;
                            }
                            // Skips the two zero bytes that close the first reply's copy; the next
                            // pass then skips the next marker and leading bytes, and m becomes the
                            // count of the second half.
                            pVal.Offset += 2;
                            m = iSizeAll - m;
                        }
                        }
                    }
                    break;

                // Formats 45 and 46 pick one table value by the address m_ReadCode + 0x40000000.
                // Format 46 returns the second byte after the value, and format 45 returns the
                // decoded value with units.
                case 45:
                case 46:
                    // Nothing from the replies to the pointer write and the half writes is used;
                    // the next stage follows.
                    if (myTask.iStage == 2 || myTask.iStage == 4 || myTask.iStage == 6)
                    {
                        myTask.bClear = true;		// запросить подтверждение
                        myTask.iStage += 1;
                        return 0;
                    }

                    // Stage 3 stores the table with the same layout as the format 15 table query,
                    // without building column names, and moves on.
                    if (myTask.iStage == 3)
                    {
                        iSizeAll = Sp3DriverHelper.GetSize(Answer);
                        if (iSizeAll > 1024 - 2)
                            return 39;          // ошибка длины
                        DOPSTRUCT dopStruct2 = myUzel.pDopStruct;
                        dopStruct2.pVerificationBuffer = new byte[1024];
                        pData = new VspSpan<byte>(dopStruct2.pVerificationBuffer);
                        pData[0] = (byte)(iSizeAll & 0x00ff);		// size
                        pData.Offset++;
                        pData[0] = (byte)((iSizeAll & 0xff00) >> 8);
                        pData.Offset++;

                        for (k = 0; k < iSizeAll; k++)
                            pData[k] = Sp3DriverHelper.GetAt<byte>(Answer, k);

                        myTask.bClear = true;
                        myTask.iStage += 1;
                        return 0;
                    }

                    // Stages 5 and 7 store the confirmations using the same block layout as format
                    // 15.
                    if (myTask.iStage == 5 || myTask.iStage == 7)		// запросить подтверждение, пока помещено сюда, после этого выходим
                    {
                        pData = new VspSpan<byte>(myUzel.pDopStruct.pVerificationBuffer);
                        // далее работаем с указателем
                        iSizeAll = (pData[0] + (pData[1] << 8));

                        pData.Offset += 2 + iSizeAll;
                        iSizeAll = Sp3DriverHelper.GetSize(Answer);

                        if (myTask.iStage == 7)
                        {
                            int iSizeAll2 = pData[0] + (pData[1] << 8);
                            if (pData.Offset + 2 + iSizeAll2 + iSizeAll + 3 > myUzel.pDopStruct.pVerificationBuffer.Length)
                                return 39;          // ошибка длины
                            iSizeAll += iSizeAll2;
                            iSizeAll += 3;
                            pData[0] = (byte)(iSizeAll & 0x00ff);		// size
                            pData[1] = (byte)((iSizeAll & 0xff00) >> 8);		// size
                            pData.Offset += 2 + iSizeAll2;
                            iSizeAll = Sp3DriverHelper.GetSize(Answer);
                        }
                        else 
                        {
                            m = iSizeAll + 3;
                            if (pData.Offset + m + 2 > myUzel.pDopStruct.pVerificationBuffer.Length)
                                return 39;          // ошибка длины
                            pData[0] = (byte)(m & 0x00ff);		// size
                            pData[1] = (byte)((m & 0xff00) >> 8);		// size
                            pData.Offset += 2;
                        }

                        pData[0] = 1;
                        pData.Offset++;
                        for (k = 0; k < iSizeAll; k++)
                        {
                            pData[k] = Sp3DriverHelper.GetAt<byte>(Answer, k);
                        }
                        pData[k++] = 0;
                        pData[k++] = 0;

                        if (myTask.iStage == 5)
                        {
                            myTask.bClear = true;		// запросить подтверждение
                            myTask.iStage += 1;
                            return 0;
                        }

                        // идём дальше. ВНИМАНИЕ! ОТ ПРЕДЫДУЩЕЙ ЧАСТИ ЧИТАЕТСЯ ДЛИНА!

                        DOPSTRUCT dopStruct = myUzel.pDopStruct;
                        // далее работаем с указателем
                        pData = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                        // Decoding starts again from the buffer; the stored size of the table
                        // reply locates the confirmation block.
                        iSizeAll = (pData[0] + (pData[1] << 8));

                        pData.Offset += 2;
                        iLen = pData[1];

                        pVal = new VspSpan<byte>(dopStruct.pVerificationBuffer);
                        pVal.Offset += 2 + iSizeAll;
                        pVal.Offset += 2;

                        iSizeAll = iLen / 6;

                        m = GetFirstCount(iSizeAll);

                        pData.Offset += 2;
                        // The first pass only collects the entry addresses, in table order, so the
                        // requested address can be confirmed before any value is decoded.
                        int iAdr = 0;
                        int[] iAdresses = new int[iSizeAll];
                        // Saved so the second pass can restart at entry 0 and at the first value.
                        var iSav3 = pData.Offset;
                        var iSav5 = pVal.Offset;

                        for (n = 0; n < 2; n++)
                        {
                            pVal.Offset += 3;
                            for (k = 0; k < m; k++)
                            {
                                j = pData[4] + (pData[5] << 8);
                                if (pVal.Offset + j + 2 > dopStruct.pVerificationBuffer.Length)
                                    return 39;          // ошибка длины
                                intD = pData[0] + (pData[1] << 8) + (pData[2] << 16) + (pData[3] << 24);

                                iAdresses[iAdr] = intD;

                                pData.Offset += 6;
                                pVal.Offset += j;
                                pVal.Offset += 2;

                                iAdr++;
                            }

                            pVal.Offset += 2;
                            m = iSizeAll - m;
                        }

                        // Returns 101 when the requested address is not in the table; m_ReadCode
                        // 14, for example, looks for 0x4000000E.
                        if (Array.IndexOf(iAdresses, myTask.m_ReadCode + 0x40000000) < 0)
                            return 101;
                        pVal.Offset = iSav5;
                        pData.Offset = iSav3;

                        m = GetFirstCount(iSizeAll);
                        iAdr = 0;

                        // The second pass repeats the same walk and stops at the matching entry;
                        // earlier entries are only skipped over.
                        for (n = 0; n < 2; n++)
                        {
                            pVal.Offset += 3;
                            for (k = 0; k < m; k++)
                            {
                                j = pData[4] + (pData[5] << 8);
                                if (pVal.Offset + j + 2 > dopStruct.pVerificationBuffer.Length)
                                    return 39;          // ошибка длины
                                i = GetElementIndex(pData[0], pData[1], pData[2], pData[3], myUzel);
                                intD = pData[0] + (pData[1] << 8) + (pData[2] << 16) + (pData[3] << 24);

                                cOut = GetScale(myTask, intD);
                                scaleAnswerDivider = GetDivider(cOut);
                                // A matching address that the header list does not know gives a
                                // "no data" answer.
                                if (i < 0 && intD == myTask.m_ReadCode + 0x40000000)
                                {
                                    myTask.m_Answer = "\tНет данных\t-\f";
                                    myTask.bClear = false;
                                    return 0;
                                }
                                else if (intD == myTask.m_ReadCode + 0x40000000)
                                {
                                    // Format 46 returns the second of the two bytes after the
                                    // value, as a number, with an empty units column.
                                    if (myTask.m_Format == 46)
                                    {
                                        sAnsBuf = pVal[j + 1].ToString();
                                        myTask.m_Answer = "\t" + sAnsBuf + "\t\f";
                                        myTask.bClear = false;
                                        return 0;
                                    }

                                    // sSI stays empty unless a units name is found below.
                                    sSI = "";
                                    if (arrHeaders[index][i].iType == 1)
                                    {
                                        fD = BitConverter.ToSingle(pVal.Take(4).ToArray(), 0);
                                        sAnsBuf = fD.ToString("R", CultureInfo.InvariantCulture);
                                    }
                                    else if (arrHeaders[index][i].iType == 2 && j == 1)			// текстовая строка только для значения длиной 1
                                    {
                                        sAnsBuf = StringHelper.StringFromBytes(866, new byte[] { pVal[0] });
                                    }
                                    else if ((arrHeaders[index][i].iType == 2 || arrHeaders[index][i].iType == 3) && j == 10)
                                    {
                                        // A 10-byte value of type 2 or 3 is shown as five unsigned
                                        // 16-bit numbers separated by commas.
                                        sAnsBuf = "";
                                        for (r = 0; r < 5; r++)
                                        {
                                            uiD = (BitConverter.ToUInt16(pVal.Skip(r * 2).Take(2).ToArray(), 0));
                                            sAnsBuf += uiD.ToString();
                                            if (r != 4)
                                                sAnsBuf += ",";
                                        }
                                    }
                                    else
                                    {
                                        switch (j)
                                        {
                                            case 1:
                                                iValue = (sbyte)(pVal[0]);
                                                break;
                                            case 2:
                                                iValue = (BitConverter.ToInt16(pVal.Take(2).ToArray(), 0));
                                                break;
                                            case 3:
                                                iValue = (BitConverter.ToInt16(pVal.Skip(1).Take(2).ToArray(), 0));
                                                iValue *= 256;
                                                if (iValue < 0)
                                                    iValue -= pVal[0];
                                                else
                                                    iValue += pVal[0];
                                                break;
                                            case 4:
                                                if (intD == 0x40000013 || intD == 0x40000014 || intD == 0x4000002F || intD == 0x40000030)
                                                {
                                                    b1Convertor = pVal.Take(4).ToArray();
                                                    iValue = (BitConverter.ToInt16(pVal.Take(2).ToArray(), 0)) * 60 * 60 + b1Convertor[2] * 60 + b1Convertor[3];
                                                }
                                                else
                                                    iValue = BitConverter.ToInt32(pVal.Take(4).ToArray(), 0);
                                                break;
                                        }
                                        fD = iValue;
                                        fD *= (float)scaleAnswerDivider;

                                        // Scales 1–6 print exactly that many decimals, so 12345 at
                                        // scale 3 prints "12.345"; other scales use round-trip
                                        // formatting.
                                        if (j == 1)
                                            sAnsBuf = iValue.ToString();
                                        else if (cOut >= 1 && cOut <= 6)
                                            sAnsBuf = fD.ToString("f" + cOut.ToString(), CultureInfo.InvariantCulture);
                                        else
                                            sAnsBuf = fD.ToString("R", CultureInfo.InvariantCulture);
                                    }

                                    // For units other than 36, the SI name comes from the Units
                                    // entry with a matching m_UnitsID; if none matches, the method
                                    // returns 6.
                                    if (myTask.m_UnitsID != 36)
                                    {
                                        for (r = 0; r < Sp3DriverHelper.GetSize(Units); r++)
                                            if (myTask.m_UnitsID == Sp3DriverHelper.GetAt<UnitsDescription>(Units, r).m_UnitsID)
                                            {
                                                sSI = Sp3DriverHelper.GetAt<UnitsDescription>(Units, r).m_sUnitsSI;
                                                break;
                                            }
                                        if (r == Sp3DriverHelper.GetSize(Units))
                                            return 6;
                                    }
                                    else if (intD == 0x4000000C || intD == 0x4000000D || intD == 0x4000000E ||
                                        intD == 0x4000000F || intD == 0x40000010 || intD == 0x40000011 ||
                                        intD == 0x40000012 || intD == 0x40000028)
                                    {
                                        // With units 36, the pressure addresses take their unit
                                        // from an equipment setting whose index is the address
                                        // offset, so 0x4000000E uses setting 14. The exceptions
                                        // are 0x4000000C, which uses 11, and 0x40000028, which
                                        // uses 12.
                                        r = intD - 0x40000000;
                                        if (intD == 0x4000000C)
                                            r = 11;
                                        else if (intD == 0x40000028)
                                            r = 12;

                                        // Only these three setting texts give a units label; any
                                        // other text leaves the units column empty.
                                        switch (myTask.EquipSettings.GetSettingValue(r))
                                        {
                                            case " kПа":
                                                sSI = "кПа";
                                                break;
                                            case "кг/см2":
                                                sSI = "кгс/см2";
                                                break;
                                            case " МПа":
                                                sSI = "МПа";
                                                break;
                                        }
                                    }

                                    // The final answer is one value column followed by one units
                                    // column.
                                    myTask.m_Answer = "\t" + sAnsBuf + "\t" + sSI + "\f";
                                    myTask.bClear = false;
                                    return 0;
                                }

                                pData.Offset += 6;
                                pVal.Offset += j;
                                pVal.Offset += 2;
                                iAdr++;
                            }
                            pVal.Offset += 2;
                            m = iSizeAll - m;
                        }

                        // After a full walk, iAdr equals the entry count and the answer becomes an
                        // empty value with "-" as units; a shorter walk leaves m_Answer as it was.
                        if (iAdr < iSizeAll)
                        {
                            myTask.bClear = false;
                            return 0;
                        }

                        myTask.m_Answer = "\t\t-\f";
                        myTask.bClear = false;
                        return 0;
                    }
                    break;
            }
            // Formats that break out of the switch, and formats with no case here, end the task
            // with bClear false and status 0.
            myTask.bClear = false;
            return 0;
        }

        /// <summary>
        /// A single header list of 33 rows, searched by GetElementIndex and read through
        /// arrHeaders[index] in UnpackAnswer, where index stays 0. The row order here is only the
        /// search order; values are decoded in the order the device's table lists them.
        /// </summary>
        VKGHEADER[][] arrHeaders = new VKGHEADER[][]{ new VKGHEADER[]{
            new VKGHEADER(0x40000000, "Gр_Тр1", "", 1, 3, 0),
            new VKGHEADER(0x40000001, "Gс_Тр1", "", 1, 3, 0),
            new VKGHEADER(0x40000002, "t_Тр1", "", 0, 3, 1),
            new VKGHEADER(0x40000003, "Vр_Тр1", "", 0, 4, 1),
            new VKGHEADER(0x40000004, "Vс_Тр1", "", 0, 4, 1),
            new VKGHEADER(0x40000005, "VрДС_Тр1", "", 0, 4, 1),
            new VKGHEADER(0x40000006, "Vсс", "", 0, 5, 0),
            new VKGHEADER(0x40000007, "tт", "", 0, 5, 1),
            new VKGHEADER(0x40000008, "C_Тр1", "", 0, 5, 0),
            new VKGHEADER(0x40000009, "RO", "", 0, 6, 0),
            new VKGHEADER(0x4000000A, "N2", "", 0, 6, 0),
            new VKGHEADER(0x4000000B, "CO2", "", 0, 5, 0),
            new VKGHEADER(0x4000000C, "P_Тр1", "", 1, 7, 1),
            new VKGHEADER(0x4000000D, "Pб", "", 1, 7, 0),
            new VKGHEADER(0x4000000E, "Pдоп1", "", 1, 3, 1),
            new VKGHEADER(0x4000000F, "Pдоп2", "", 1, 3, 1),
            new VKGHEADER(0x40000010, "Pдоп3", "", 1, 3, 1),
            new VKGHEADER(0x40000011, "Pдоп4", "", 1, 3, 1),
            new VKGHEADER(0x40000012, "Pдоп5", "", 1, 3, 1),
            new VKGHEADER(0x40000013, "ВНР_Тр1", "", 0, 0, 0),
            new VKGHEADER(0x40000014, "ВОС_Тр1", "", 0, 0, 0),
            new VKGHEADER(0x40000015, "ДС_Тр1", "", 0, 0, 0),
            new VKGHEADER(0x4000001C, "Gр_Тр2", "", 1, 3, 0),
            new VKGHEADER(0x4000001D, "Gс_Тр2", "", 1, 3, 0),
            new VKGHEADER(0x4000001E, "t_Тр2", "", 0, 3, 1),
            new VKGHEADER(0x4000001F, "Vр_Тр2", "", 0, 4, 1),
            new VKGHEADER(0x40000020, "Vс_Тр2", "", 0, 4, 1),
            new VKGHEADER(0x40000021, "VрДС_Тр2", "", 0, 4, 1),
            new VKGHEADER(0x40000024, "C_Тр2", "", 0, 5, 0),
            new VKGHEADER(0x40000028, "P_Тр2", "", 1, 7, 1),
            new VKGHEADER(0x4000002F, "ВНР_Тр2", "", 0, 0, 0),
            new VKGHEADER(0x40000030, "ВОС_Тр2", "", 0, 0, 0),
            new VKGHEADER(0x40000031, "ДС_Тр2", "", 0, 0, 0)
        } };
    }
}
