/*
 * Builds request frames for a device from task settings and turns its reply bytes into answer
 * text, where each field opens with a tab and closes with a form feed. FillRequestRead and
 * FillRequestWrite append a function byte, the big-endian register address taken from m_ReadCode,
 * and a count or a value to Request. UnpackAnswer checks the first reply byte with CheckAnswer. It
 * decodes archive records for formats 15 and 16 itself, and sends every other format through
 * UnpackFormat, a unit lookup and Algoritm. Format 15 reads with read codes 0 to 2 take two round
 * trips: the first reads the equipment clock and caches it in the task's TempData, and the second
 * reads the record. Because both request building and answer checking consult that cache and
 * IsParseOnly, they must see the same cache state for one exchange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
  #region Реализация драйвера

  /// <summary>
  /// Driver for one device type. It holds no state of its own between calls; all progress between
  /// round trips lives in the ClientTask (iStage, TempData, m_Answer, bClear).
  /// </summary>
  internal class Sp3Driver_Ursv020 : Sp3Driver
  {
    /// <summary>
    /// TempData key under which the equipment clock is cached as "dd.MM.yyyy HH:mm:ss". While it is
    /// empty, format 15 archive reads first fetch the clock instead of a record.
    /// </summary>
    const string DefTimeOfEquip = "TimeOfEquip";
    /// <summary>
    /// Sets m_Answer to the column header row for a header-only archive request (m_mLen and
    /// m_mStart both 0). Read codes 0 to 2 get six column names, matching the six values
    /// UnpackAnswer emits per record. Read codes 3 to 6 get three names for event code, start and
    /// end. Any other code leaves m_Answer unchanged.
    /// </summary>
    private void FillStruct(ClientTask myTask)
    {
      switch (myTask.m_ReadCode)
      {
        case 0:
        case 1:
        case 2:
          myTask.m_Answer =
           "\tV1плюс\f" +
           "\tV1минус\f" +
           "\tV2плюс\f" +
           "\tV2минус\f" +
           "\tTпр1\f" +
           "\tTпр2\f";
          break;
        case 3:
        case 4:
        case 5:
        case 6:
          myTask.m_Answer =
            "\tКодСобытия\f" +
            "\tДатаВремяНачала\f" +
            "\tДатаВремяОкончания\f";
          break;
        default: break;
      }
    }
    /// <summary>
    /// Writes a "no data" row whose timestamp is the end of the requested period. Read code 0 gives
    /// the end of the hour (a task time of 10:20 gives 10:59:59). Code 1 gives 23:59:59 of the day.
    /// Code 2 gives 23:59:59 of the month's last day, using DaysInMonth so February of a leap year
    /// ends on the 29th. Other codes keep the task time as is.
    /// </summary>
    private void FillRequestNoData(ClientTask myTask)
    {
      if (myTask.m_ReadCode == 0)
        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime), Sp3DriverHelper.GetHour(myTask.taskTime), 59, 59), true, 1) + "\tDopUkazatel\f\tНет данных\f";
      else if (myTask.m_ReadCode == 1)
        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime), 23, 59, 59), true, 1) + "\tDopUkazatel\f\tНет данных\f";
      else if (myTask.m_ReadCode == 2)
        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), DateTime.DaysInMonth(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime)), 23, 59, 59), true, 1) + "\tDopUkazatel\f\tНет данных\f";
      else
        myTask.m_Answer = Sp3DriverHelper.FormatDateTime(new DateTime(Sp3DriverHelper.GetYear(myTask.taskTime), Sp3DriverHelper.GetMonth(myTask.taskTime), Sp3DriverHelper.GetDay(myTask.taskTime), Sp3DriverHelper.GetHour(myTask.taskTime), Sp3DriverHelper.GetMinute(myTask.taskTime), Sp3DriverHelper.GetSecond(myTask.taskTime)), true, 1) + "\tDopUkazatel\f\tНет данных\f";
      // Setting bClear to false keeps this answer. UnpackAnswer does the same after every answer
      // it fills.
      myTask.bClear = false;
    }
    /// <summary>
    /// Truncates a time to the start of the period for the read code: the hour for 0, the day for
    /// 1, and the first of the month for every other code. UnpackAnswer compares this start with
    /// the task's TimeStamp to decide whether any record can exist yet.
    /// </summary>
    private DateTime GetTimeStamp(ClientTask myTask, DateTime time)
    {
      DateTime dTime;
      if (myTask.m_ReadCode == 0)
        dTime = new DateTime(Sp3DriverHelper.GetYear(time), Sp3DriverHelper.GetMonth(time), Sp3DriverHelper.GetDay(time), Sp3DriverHelper.GetHour(time), 0, 0);
      else if (myTask.m_ReadCode == 1)
        dTime = new DateTime(Sp3DriverHelper.GetYear(time), Sp3DriverHelper.GetMonth(time), Sp3DriverHelper.GetDay(time), 0, 0, 0);
      else
        dTime = new DateTime(Sp3DriverHelper.GetYear(time), Sp3DriverHelper.GetMonth(time), 1, 0, 0, 0);
      return dTime;
    }
    /// <summary>
    /// Checks only the reply's first byte against the function byte the matching request used,
    /// which depends on format, read/write flag and archive stage. Returns 0 on a match, 50 when
    /// the byte has the 0x80 flag added to the expected function, 51 for too short or otherwise
    /// flagged write replies, 52 for anything else, and 2 for an unknown format.
    /// </summary>
    private int CheckAnswer(ClientTask myTask, int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
    {
      // A reply needs at least the function byte and one more byte; shorter replies count as
      // rejected data (51), which UnpackAnswer reports as code 100.
      if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
      byte B;
      switch (iFormat)
      {
        case 1:
        case 3:
        case 14:
          B = (iFlag == 0) ? (byte)3 : (byte)16;
          break;
        case 2:
        case 4:
        case 6:
        case 8:
        case 10:
        case 12:
          B = 4;
          break;
        case 5:
        case 7:
        case 9:
        case 11:
          B = (iFlag == 0) ? (byte)3 : (byte)6;
          break;
        case 13:
          B = 17;
          break;
        // Mirrors FillRequestRead: header-only requests use function 17. A format 15 request
        // without a cached clock reads the clock with function 3. All other archive requests use
        // 65. If TempData changes between building the request and checking the reply, this
        // expected byte no longer matches.
        case 15:
        case 16:
          if (m_mLen == 0 && m_mStart == 0) B = 17;
          else if (iFormat == 15)
          {
            string timeOfEquip = myTask.TempData.Get(DefTimeOfEquip);
            if (!myTask.IsParseOnly && timeOfEquip == string.Empty) B = 3;
            else B = 65;
          }
          else B = 65;
          break;
        case 17:
          B = (iFlag == 0) ? (byte)3 : (byte)16;
          break;
        case 18:
          B = (iFlag == 0) ? (byte)1 : (byte)5;
          break;
        default: return 2;
      }
      // Example: format 3 write expects 16, so a reply starting with 16 passes and one starting
      // with 0x90 (16 | 128) returns 50.
      if (Sp3DriverHelper.GetAt(Answer, 0) == B) return 0;
      if (Sp3DriverHelper.GetAt(Answer, 0) == (B | 128))
      {
        B = Sp3DriverHelper.GetAt(Answer, 1);
        return 50;
      }
      // For writes expecting 6 or 16, any other first byte with the high bit set is treated as too
      // short/rejected (51) rather than as an unexpected function (52).
      if (iFlag == 1)
      {
        if (B == 6 || B == 16)
        {
          if ((Sp3DriverHelper.GetAt(Answer, 0) & 128) == 128) return 51;
        }
      }
      return 52;
    }
    /// <summary>
    /// Decodes the reply payload into exactly one of the ref outputs and sets iDataType to say
    /// which one is valid; the others keep their incoming values. Read replies carry data after a
    /// byte count. Write replies echo the register address, so the address is checked and the value
    /// comes from the request's text or from the echo. Returns 0 on success, 51 if short, 53 on an
    /// address mismatch, 22 on a register count mismatch, 54 on a wrong byte count, 23 if the value
    /// text cannot be parsed, and 2 for any other format.
    /// </summary>
    private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
    {
      switch (myTask.m_Format)
      {
        case 1:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
              iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
              // The device sends the most significant byte first. Reversing bytes 2..5 gives the
              // little-endian order BitConverter reads on a little-endian host, so bytes 00 00 01
              // 2C become 300.
              dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
            }
            else
            {
              // Write echo layout: function byte, address high and low (bytes 1-2), then register
              // count (bytes 3-4). A 4-byte value spans 2 registers, so any other count means the
              // device did not take the value as sent.
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              Value = Sp3DriverHelper.GetAt(Answer, 3);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 4);
              if (Value != 2) return 22;
              iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
              // The written value is not in the echo. FillRequestWrite left it as text in
              // m_Answer, so it is parsed back here, which requires FillRequestWrite to have run
              // on this task first.
              if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue)) return 23;
            }
            break;
          }
        case 3:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
              iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
              flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              // At stage 0 the echoed address must equal m_ReadCode, and at any later stage it
              // must equal m_WriteCode.
              if (myTask.iStage == 0 && Value != myTask.m_ReadCode) return 53;
              if (myTask.iStage != 0 && Value != myTask.m_WriteCode) return 53;
              Value = Sp3DriverHelper.GetAt(Answer, 3);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 4);
              if (Value != 2) return 22;

              iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
              if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue)) return 23;
            }
            break;
          }
        case 5:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
              // A one-register read must report a byte count of 2; the low register byte at index
              // 3 is the value and the high byte at index 2 is ignored.
              if (Sp3DriverHelper.GetAt(Answer, 1) != 2) return 54;
              iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
              bValue = Sp3DriverHelper.GetAt(Answer, 3);
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
              // A single-register write echoes address then value, so the low value byte sits at
              // index 4.
              bValue = Sp3DriverHelper.GetAt(Answer, 4);
            }
            break;
          }
        case 9:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
              if (Sp3DriverHelper.GetAt(Answer, 1) != 2) return 54;
              iDataType = Sp3DriverDataTypeEnum.t5_UShort;
              // Read replies hold the register at bytes 2-3 after the byte count; the write echo
              // below holds it at bytes 3-4 after the address.
              wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              iDataType = Sp3DriverDataTypeEnum.t5_UShort;
              wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
            }
            break;
          }
        case 11:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 4) return 51;
              if (Sp3DriverHelper.GetAt(Answer, 1) != 2) return 54;
              iDataType = Sp3DriverDataTypeEnum.t6_Short;
              shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              iDataType = Sp3DriverDataTypeEnum.t6_Short;
              shValue = BitConverter.ToInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
            }
            break;
          }
        case 13:
          {
            if (Sp3DriverHelper.GetSize(Answer) < 2) return 51;
            iDataType = Sp3DriverDataTypeEnum.t7_String;
            // Bytes from index 2 up to the first zero byte are decoded with code page 1251. With
            // no zero byte, the rest of the reply is used.
            strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray());
          }
          break;
        case 17:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 10) return 51;
              iDataType = Sp3DriverDataTypeEnum.t8_Double;
              // If all eight data bytes (2..9) are 0xFF, the value is NaN, which Algoritm then
              // prints as an empty field.
              uint j = 2;
              for (; j < 10; j++)
                if (Sp3DriverHelper.GetAt(Answer, (int)j) != 255) break;
              if (j == 10)
                dValue = Double.NaN;
              else
              {
                // Otherwise the result is the sum of two big-endian floats, bytes 2-5 and 6-9,
                // widened to double; for example, 1000 and 0.25 give 1000.25.
                dValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
              }
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              Value = Sp3DriverHelper.GetAt(Answer, 3);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 4);
              if (Value != 4) return 22;
              iDataType = Sp3DriverDataTypeEnum.t8_Double;
              if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue)) return 23;
            }
          }
          break;
        case 18:
          {
            if (iFlagReadWrite == 0)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 3) return 51;
              // A bit read must report one data byte; only bit 0 of byte 2 is kept, so 0x03 yields
              // 1.
              if (Sp3DriverHelper.GetAt(Answer, 1) != 1) return 54;
              iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
              bValue = (byte)(Sp3DriverHelper.GetAt(Answer, 2) & 0x1);
            }
            else
            {
              if (Sp3DriverHelper.GetSize(Answer) < 5) return 51;
              uint Value = Sp3DriverHelper.GetAt(Answer, 1);
              Value <<= 8;
              Value |= Sp3DriverHelper.GetAt(Answer, 2);
              if (Value != myTask.m_ReadCode) return 53;
              iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
              // The bit write echo carries 0xFF or 0x00 in byte 3 (see FillRequestWrite format
              // 18), and bit 0 turns that back into 1 or 0.
              bValue = (byte)(Sp3DriverHelper.GetAt(Answer, 3) & 0x1);
            }
            break;
          }
        default: return 2;
      }
      return 0;
    }
    /// <summary>
    /// Turns the decoded value into text. Algorithm 1 formats dwValue as seconds converted to a
    /// date. Algorithm 2 prints the 16 bits of wValue, most significant first (5 gives
    /// 0000000000000101). Algorithm 3 prints the 8 bits of bValue. These three read their field
    /// whatever iDataType says, so the format must fill that field. Any other algorithm formats the
    /// field named by iDataType with invariant culture, and returns 9 for an unknown type.
    /// </summary>
    private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
    {
      switch (myTask.m_AlgorithmCode)
      {
        case 1:
          {
            Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
            break;
          }
        case 2:
          {
            Value = "";
            for (int i = 15; i >= 0; i--)
              Value = Value + (((wValue >> i) & 0x01) == 1 ? "1" : "0");
            break;
          }
        case 3:
          {
            Value = "";
            for (int i = 7; i >= 0; i--)
              Value = Value + (((bValue >> i) & 0x01) == 1 ? "1" : "0");
            break;
          }
        default:
          {
            switch (iDataType)
            {
              case Sp3DriverDataTypeEnum.t1_DWORD: Value = dwValue.ToString(); break;
              // Float values failing IsGood become an empty string. G7 limits the text to 7
              // significant digits, and doubles below use 15.
              case Sp3DriverDataTypeEnum.t2_FLOAT: if (flValue.IsGood()) Value = flValue.ToString("G7", CultureInfo.InvariantCulture); else Value = ""; break;
              case Sp3DriverDataTypeEnum.t3_BYTE: Value = bValue.ToString(); break;
              case Sp3DriverDataTypeEnum.t4_SByte: Value = chValue.ToString(); break;
              case Sp3DriverDataTypeEnum.t5_UShort: Value = wValue.ToString(); break;
              case Sp3DriverDataTypeEnum.t6_Short: Value = shValue.ToString(); break;
              case Sp3DriverDataTypeEnum.t7_String: Value = strValue; break;
              case Sp3DriverDataTypeEnum.t8_Double: if (dValue.IsGood()) Value = dValue.ToString("G15", CultureInfo.InvariantCulture); else Value = ""; break;
              default: return 9;
            }
            break;
          }
      }
      return 0;
    }
    /// <summary>
    /// Entry point for a device reply. It sets m_Answer and returns 0 on success, or a status code.
    /// Unlike most exits, the archive path may return 0 with iStage raised and m_Answer untouched,
    /// which means another round trip is needed.
    /// </summary>
    internal override int UnpackAnswer(EquipManagerParams? parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
    {
      Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
      uint dwValue = 0;
      float flValue = 0;
      byte bValue = 0;
      sbyte chValue = 0;
      ushort wValue = 0;
      short shValue = 0;
      string strValue = "";
      double dValue = 0;
      int j = 0, iSt;
      string Value = "";
      string DimLabel = "";

      // Status 50 means the device flagged the function as an error: a read reports it as
      // unsupported (101), and a write as rejected (100).
      iSt = CheckAnswer(myTask, myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
      if (iSt == 50)
      {
        if (iFlagReadWrite == 0)
        {
          myTask.m_Answer = "\tФункция не поддерживается\f";
          myTask.bClear = false;
          return 101; // Функция не поддерживается
        }
        myTask.m_Answer = "\tДанные отвергнуты\f";
        myTask.bClear = false;
        return 100; // Данные отвергнуты контроллером
      }
      if (iSt == 51)
      {
        myTask.m_Answer = "\tДанные отвергнуты\f";
        myTask.bClear = false;
        return 100;  // Данные отвергнуты контроллером
      }
      // Other non-zero checks, such as 52 for an unexpected function byte or 2 for an unknown
      // format, are returned unchanged.
      if (iSt != 0) return iSt;
      // Archive formats bypass UnpackFormat and the unit lookup entirely, building multi-field
      // rows instead of a value with a unit.
      if (myTask.m_Format == 15 || myTask.m_Format == 16)
      {
        if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
        {
          FillStruct(myTask);
          myTask.bClear = false;
          return 0;
        }
        byte B;
        switch (myTask.m_ReadCode)
        {
          case 0:
          case 1:
          case 2:
            // Read codes 0 to 2 are periodic records. Without a cached clock (and outside
            // parse-only mode) this reply is the clock read, with seconds in bytes 2-5, not a
            // record.
            string timeStr = myTask.TempData.Get(DefTimeOfEquip);
            if (!myTask.IsParseOnly && timeStr == string.Empty)
            {
              if (Sp3DriverHelper.GetSize(Answer) < 6) return 51;
              DateTime equipTime;
                uint dwTime = Sp3DriverHelper.GetAt(Answer, 2);
                dwTime <<= 8;
                dwTime |= Sp3DriverHelper.GetAt(Answer, 3);
                dwTime <<= 8;
                dwTime |= Sp3DriverHelper.GetAt(Answer, 4);
                dwTime <<= 8;
                dwTime |= Sp3DriverHelper.GetAt(Answer, 5);
              equipTime = Sp3DriverHelper.TranslateSecsToDate(dwTime);
              // Caching the clock makes the next FillRequestRead build the function 65 record
              // request and makes CheckAnswer expect 65.
              myTask.TempData[DefTimeOfEquip] = equipTime.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
              equipTime = GetTimeStamp(myTask, equipTime);
              // If the start of the device's current period is not later than the task's
              // TimeStamp, no record for the task can exist yet, so a no-data row ends the task
              // without a second request.
              if (equipTime <= myTask.TimeStamp)
              {
                FillRequestNoData(myTask);  // Нет данных
                return 0;
              }
              // iStage 1 with m_Answer untouched asks for the record request; bClear is not
              // cleared here.
              myTask.iStage = 1;
              return 0;
            }
            else if (!myTask.IsParseOnly)
            {
              // On the second round trip the cached clock is parsed back with the same format it
              // was written in and checked again, so a task answered from a cache still gets the
              // no-data check.
              var eqTime = DateTime.ParseExact(timeStr, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
              eqTime = GetTimeStamp(myTask, eqTime);
              if (eqTime <= myTask.TimeStamp)
              {
                FillRequestNoData(myTask);  // Нет данных
                return 0;
              }
            }
            // A record reply holds the record time at bytes 2-5, four floats at 6..21 and two
            // 32-bit counters at 22..29.
            if (Sp3DriverHelper.GetSize(Answer) < 31) return 51;
            uint Temp = Sp3DriverHelper.GetAt(Answer, 2);
            Temp <<= 8;
            Temp |= Sp3DriverHelper.GetAt(Answer, 3);
            Temp <<= 8;
            Temp |= Sp3DriverHelper.GetAt(Answer, 4);
            Temp <<= 8;
            Temp |= Sp3DriverHelper.GetAt(Answer, 5);
            DateTime dtBase = Sp3DriverHelper.TranslateSecsToDate(Temp), dtTask = myTask.taskTime;
            bool bFound = true;
            // A record whose time differs from the task time is still accepted when it falls
            // within the task's period widened by 3 minutes at the end (task earlier) or at the
            // start (task later). For example, with a task at 10:00 on the hourly code, the limit
            // is 10:59:59 + 3 min = 11:02:59: a record at 11:02 is found and one at 11:05 is not.
            if (dtTask != dtBase)
            {
              if (myTask.m_ReadCode == 0)
              {
                bFound = false;
                TimeSpan spHour = new TimeSpan(0, 0, 3, 0);
                if (dtTask < dtBase)
                {
                  dtTask = new DateTime(Sp3DriverHelper.GetYear(dtTask), Sp3DriverHelper.GetMonth(dtTask), Sp3DriverHelper.GetDay(dtTask), Sp3DriverHelper.GetHour(dtTask), 59, 59);
                  dtTask += spHour;
                  if (dtTask >= dtBase) bFound = true;
                }
                else
                {
                  dtTask = new DateTime(Sp3DriverHelper.GetYear(dtTask), Sp3DriverHelper.GetMonth(dtTask), Sp3DriverHelper.GetDay(dtTask), Sp3DriverHelper.GetHour(dtTask), 0, 0);
                  dtTask -= spHour;
                  if (dtTask <= dtBase) bFound = true;
                }
              }

              // Daily code: same rule with the day's 23:59:59 or 00:00:00 and the same 3-minute
              // margin.
              if (myTask.m_ReadCode == 1)
              {
                bFound = false;
                TimeSpan spDay = new TimeSpan(0, 0, 3, 0);
                if (dtTask < dtBase)
                {
                  dtTask = new DateTime(Sp3DriverHelper.GetYear(dtTask), Sp3DriverHelper.GetMonth(dtTask), Sp3DriverHelper.GetDay(dtTask), 23, 59, 59);
                  dtTask += spDay;
                  if (dtTask >= dtBase) bFound = true;
                }
                else
                {
                  dtTask = new DateTime(Sp3DriverHelper.GetYear(dtTask), Sp3DriverHelper.GetMonth(dtTask), Sp3DriverHelper.GetDay(dtTask), 0, 0, 0);
                  dtTask -= spDay;
                  if (dtTask <= dtBase) bFound = true;
                }
              }

              // Monthly code: same rule with the month's last day at 23:59:59 (via DaysInMonth) or
              // the first at 00:00:00.
              if (myTask.m_ReadCode == 2)
              {
                bFound = false;
                TimeSpan spMonth = new TimeSpan(0, 0, 3, 0);
                if (dtTask < dtBase)
                {
                  int nMonth = Sp3DriverHelper.GetMonth(dtTask);
                  int nYear = Sp3DriverHelper.GetYear(dtTask);
                  int nDays = DateTime.DaysInMonth(nYear, nMonth);
                  dtTask = new DateTime(nYear, nMonth, nDays, 23, 59, 59);
                  dtTask += spMonth;
                  if (dtTask >= dtBase) bFound = true;
                }
                else
                {
                  int nMonth = Sp3DriverHelper.GetMonth(dtTask);
                  int nYear = Sp3DriverHelper.GetYear(dtTask);
                  dtTask = new DateTime(nYear, nMonth, 1, 0, 0, 0);
                  dtTask -= spMonth;
                  if (dtTask <= dtBase) bFound = true;
                }
              }
            }
            // The row uses the record's own time, not the task time, and fills six value fields in
            // the order of the column names from FillStruct.
            if (bFound)
            {
              myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dtBase, true, 1);
              myTask.m_Answer += "\tDopUkazatel\f";
              myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0).ToString("G8", CultureInfo.InvariantCulture) + "\f";
              myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0).ToString("G8", CultureInfo.InvariantCulture) + "\f";
              // With ExtendedVersion set to "1", the second pair of floats (bytes 14-21) is
              // written as two empty fields, keeping the field count at six.
              if (myTask.EquipSettings.Get("ExtendedVersion") != "1")
              {
                myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(14).Take(4).Reverse().ToArray(), 0).ToString("G8", CultureInfo.InvariantCulture) + "\f";
                myTask.m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(18).Take(4).Reverse().ToArray(), 0).ToString("G8", CultureInfo.InvariantCulture) + "\f";
              }
              else
              {
                myTask.m_Answer += "\t\f";
                myTask.m_Answer += "\t\f";
              }
              // The two counters are unsigned, big-endian, and written without formatting.
              myTask.m_Answer += string.Format("\t{0}\f", BitConverter.ToUInt32(Answer.Skip(22).Take(4).Reverse().ToArray(), 0));
              myTask.m_Answer += string.Format("\t{0}\f", BitConverter.ToUInt32(Answer.Skip(26).Take(4).Reverse().ToArray(), 0));
              myTask.bClear = false;
            }
            else
            {
              FillRequestNoData(myTask);  // Нет данных
            }
            break;
          case 3:
          case 4:
          case 5:
          case 6:
            int iLen = Sp3DriverHelper.GetSize(Answer);
            // Event replies: byte 2 is the event code, then start and end as big-endian seconds.
            // The row opens with the requested record number m_mStart.
            if (Sp3DriverHelper.GetSize(Answer) < 10) return 51;
            myTask.m_Answer = string.Format("\t{0}\f", myTask.m_mStart);
            myTask.m_Answer += "\tDopUkazatel\f";
            // Event code 0 ends the row with a no-data field; the break still reaches the shared
            // bClear and return 0.
            B = Sp3DriverHelper.GetAt(Answer, 2);
            if (B == 0)
            {
              myTask.m_Answer += "\tНет данных\f";
              break;
            }
            myTask.m_Answer += string.Format("\t{0}\f", B);
            uint dwTemp = Sp3DriverHelper.GetAt(Answer, 3);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 4);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 5);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 6);
            // A zero start or end time produces an empty field, so the row keeps its three event
            // columns.
            if (dwTemp == 0)
              myTask.m_Answer += "\t\f";
            else
              myTask.m_Answer += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwTemp), true, 0);
            
            dwTemp = Sp3DriverHelper.GetAt(Answer, 7);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 8);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 9);
            dwTemp <<= 8;
            dwTemp |= Sp3DriverHelper.GetAt(Answer, 10);
            if (dwTemp == 0)
              myTask.m_Answer += "\t\f";
            else
              myTask.m_Answer += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(dwTemp), true, 0);
            
            break;
          default: return 14;
        }
        myTask.bClear = false;
        return 0;
      }
      iSt = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
      // A write echo with an unexpected register count (22) is reported as rejected data (100);
      // bClear is not changed on this path.
      if (iSt == 22)
      {
        myTask.m_Answer = "\tДанные отвергнуты\f";
        return 100; // Данные отвергнуты контроллером
      }
      if (iSt != 0) return iSt;
      //Находим исходные единицы измерения, в которых получены данные по лину
      for (j = 0; j < Sp3DriverHelper.GetSize(Units); j++)
      {
        // Linear search over the unit catalogue for the task's m_UnitsID; the first match supplies
        // the label, and a duplicate ID later in the list is never reached.
        if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, j).m_UnitsID)
        {
          DimLabel = Sp3DriverHelper.GetAt(Units, j).m_sUnitsSI;
          break;
        }
      }
      //Если для данной величины не задан список единиц измерения, то выход
      if (j == Sp3DriverHelper.GetSize(Units)) return 6;//Нет справочника единиц по идентификатору справочника
      iSt = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
      if (iSt != 0) return iSt;
      // Plain values produce two fields in one row: the value text and the unit label, separated
      // by a tab.
      myTask.m_Answer = "\t" + Value + "\t" + DimLabel + "\f";
      myTask.bClear = false;
      return 0;
    }
    /// <summary>
    /// Appends the write frame for the task's format to Request and puts the value's text into
    /// m_Answer for formats 1, 3 and 14, which UnpackFormat and other callers read back. Returns 13
    /// for an unparsable or out-of-range value and 38 for a format that cannot be written.
    /// </summary>
    internal override int FillRequestWrite(EquipManagerParams? parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
    {
      // Decimal commas are turned into dots before any parsing, so "12,5" is read as 12.5.
      NewValue = NewValue.Replace(",", "."); //В отчете засорение запятыми
      int iYear;
      byte cByte;
      ushort usWord;
      sbyte scByte;
      short shWord;
      uint dwValue;
      float flValue;
      DateTime dtTime;
      try
      {
        // Algorithms 1 to 3 first convert the display text into the plain number the format
        // expects. Any exception during conversion, such as an overflow, becomes 13.
        switch (myTask.m_AlgorithmCode)
        {
          case 1:
            {
              if (!Sp3DriverHelper.Scanf(NewValue, out dtTime)) return 13;
              dwValue = Sp3DriverHelper.DateToSecs(dtTime);
              NewValue = dwValue.ToString();
            };
            break;
          case 2:
            {
              if (Sp3DriverHelper.GetLength(NewValue) != 16) return 13;
              if (NewValue.Any(c => c != '1' && c != '0')) return 13;
              // Exactly 16 digits of 0 or 1 are required; "0000000000000101" becomes "5" and is
              // then written by the format branch below.
              usWord = Convert.ToUInt16(NewValue, 2);
              NewValue = usWord.ToString();
            };
            break;
          case 3:
            {
              if (Sp3DriverHelper.GetLength(NewValue) != 8) return 13;
              if (NewValue.Any(c => c != '1' && c != '0')) return 13;
              cByte = Convert.ToByte(NewValue, 2);
              NewValue = cByte.ToString();
            }
            break;
        }
      }
      catch
      {
        return 13;
      }
      // Each frame starts with the function byte and the high and low bytes of m_ReadCode.
      switch (myTask.m_Format)
      {
        case 1:
          {
            // Function 16 writes 2 registers (count 0, 2) carrying 4 data bytes, most significant
            // first; 300 is sent as 00 00 01 2C.
            Request.Add(16);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            Request.Add(0);
            Request.Add(2);
            Request.Add(4);
            if (!Sp3DriverHelper.Scanf(NewValue, out dwValue)) return 13;
            Request.Add((byte)(dwValue >> 24));
            Request.Add((byte)(dwValue >> 16));
            Request.Add((byte)(dwValue >> 8));
            Request.Add((byte)dwValue);
            myTask.m_Answer = dwValue.ToString();
          }
          break;
        case 3:
          {
            Request.Add(16);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            Request.Add(0);
            Request.Add(2);
            Request.Add(4);
            if (!Sp3DriverHelper.Scanf(NewValue, out flValue)) return 13;
            // GetBytes yields little-endian bytes on a little-endian host; reversing them sends
            // the float most significant byte first, as the reply decoder expects.
            Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
            myTask.m_Answer = Sp3DriverHelper.Format(flValue);
          }
          break;
        case 5:
          {
            // Function 6 writes one register. For byte-sized values the high byte is 0 and the
            // value goes in the low byte, which UnpackFormat reads back from index 4.
            Request.Add(6);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            if (!Sp3DriverHelper.Scanf(NewValue, out cByte)) return 13;
            Request.Add(0);
            Request.Add(cByte);
          }
          break;
        case 7:
          {
            Request.Add(6);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            if (!Sp3DriverHelper.Scanf(NewValue, out scByte)) return 13;
            Request.Add(0);
            Request.Add((byte)scByte);
          }
          break;
        case 9:
          {
            Request.Add(6);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            if (!Sp3DriverHelper.Scanf(NewValue, out usWord)) return 13;
            // Word-sized values are sent high byte first; the signed variant below sends the
            // two's-complement bytes of shWord.
            Request.Add((byte)(usWord >> 8));
            Request.Add((byte)usWord);
          }
          break;
        case 11:
          {
            Request.Add(6);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            if (!Sp3DriverHelper.Scanf(NewValue, out shWord)) return 13;
            Request.Add((byte)(shWord >> 8));
            Request.Add((byte)shWord);
          }
          break;
        case 14:
          {
            // Date and time are written as 6 registers (12 bytes), one field per register with a
            // zero high byte, in the order year, month, day, hour, minute, second.
            Request.Add(16);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            Request.Add(0);
            Request.Add(6);
            Request.Add(12);
            if (!Sp3DriverHelper.Scanf(NewValue, out dtTime)) return 13;
            Request.Add(0);
            // The year register holds a two-digit offset: 1970-1999 minus 1900 and 2000 on minus
            // 2000, so 1985 is sent as 85 and 2023 as 23. Years before 1970 return 13 after the
            // year's zero high byte is already in Request.
            iYear = Sp3DriverHelper.GetYear(dtTime);
            if (iYear >= 1970 && iYear <= 1999) Request.Add((byte)(iYear - 1900));
            if (iYear > 1999) Request.Add((byte)(iYear - 2000));
            if (iYear < 1970) return 13;
            Request.Add(0);
            Request.Add((byte)Sp3DriverHelper.GetMonth(dtTime));
            Request.Add(0);
            Request.Add((byte)Sp3DriverHelper.GetDay(dtTime));
            Request.Add(0);
            Request.Add((byte)Sp3DriverHelper.GetHour(dtTime));
            Request.Add(0);
            Request.Add((byte)Sp3DriverHelper.GetMinute(dtTime));
            Request.Add(0);
            Request.Add((byte)Sp3DriverHelper.GetSecond(dtTime));
            myTask.m_Answer = Sp3DriverHelper.FormatDateTime(dtTime, false, 0);
          }
          break;
        // Function 5 sets one bit: 1 is sent as FF 00 and 0 as 00 00; any other number returns 13.
        case 18:
          Request.Add(5);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          if (!Sp3DriverHelper.Scanf(NewValue, out cByte)) return 13;
          if (cByte != 1 && cByte != 0) return 13;
          if (cByte == 1)
          {
            Request.Add(0xFF);
          }
          else
          {
            Request.Add(0);
          }
          Request.Add(0);
          break;
        default: return 38;
      }
      return 0;
    }
    /// <summary>
    /// Appends the read frame for the task's format to Request. Returns 39 for unsupported
    /// parameters or an archive length of -1, 40 for a task year before 1970, and 2 for an unknown
    /// format.
    /// </summary>
    internal override int FillRequestRead(EquipManagerParams? parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
    {
      int iYear;
      // These six m_ParPar values are always refused with 39 before any byte is added.
      if (myTask.m_ParPar == 1001 || myTask.m_ParPar == 1002 || myTask.m_ParPar == 1003 ||
        myTask.m_ParPar == 2001 || myTask.m_ParPar == 2002 || myTask.m_ParPar == 2003)
        return 39; // Невыполняемая команда запроса
      // Functions 3 and 4 read 1, 2, 4 or 6 registers starting at m_ReadCode. The count must match
      // what UnpackFormat later expects for the same format.
      switch (myTask.m_Format)
      {
        case 1:
        case 3:
          Request.Add(3);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(2);
          break;
        case 2:
        case 4:
          Request.Add(4);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(2);
          break;
        case 5:
        case 7:
        case 9:
        case 11: 
          Request.Add(3);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(1);
          break;
        case 6:
        case 8:
        case 10:
        case 12:
          Request.Add(4);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(1);
          break;
        // Format 13 sends only function byte 17, with no address; the reply is decoded as a
        // zero-terminated string.
        case 13:
          Request.Add(17);
          break;
        case 14:
          Request.Add(3);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(6);
          break;
        // Format 15 either asks for the header row (function 17), reads the equipment clock from
        // registers 0-1 when it is not cached, or asks for the record at the task time.
        case 15:
          if (myTask.m_mLen == -1) return 39; // Невыполняемая команда запроса
          if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            Request.Add(17);
          else
          {
            string timeStr = myTask.TempData.Get(DefTimeOfEquip);
            if (!myTask.IsParseOnly && timeStr == string.Empty)
            {
              Request.Add(3);
              Request.Add(0);
              Request.Add(0);
              Request.Add(0);
              Request.Add(2);
            }
            else
            {
              // The record request sends 0, 1, 1 after the address, then the task time from
              // seconds up to the year offset, each as one byte.
              Request.Add(65);
              Request.Add((byte)(myTask.m_ReadCode >> 8));
              Request.Add((byte)myTask.m_ReadCode);
              Request.Add(0);
              Request.Add(1);
              Request.Add(1);
              Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
              Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
              Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
              Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
              Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
              iYear = Sp3DriverHelper.GetYear(myTask.taskTime);
              if (iYear >= 1970 && iYear <= 1999) Request.Add((byte)(iYear - 1900));
              if (iYear > 1999) Request.Add((byte)(iYear - 2000));
              // The year offset follows the same rule as writes; for years before 1970, 40 is
              // returned after the other time bytes are already appended.
              if (iYear < 1970) return 40; // Невалидные параметры запроса
            }
          }
          break;
        case 16:
          if (myTask.m_mLen == -1) return 39; // Невыполняемая команда запроса
          if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
          {
            Request.Add(17);
          }
          else
          {
            // Format 16 addresses records by index instead of time: after 0, 1, 0 comes m_mStart
            // high and low byte, and UnpackAnswer echoes m_mStart as the row's first field.
            Request.Add(65);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)myTask.m_ReadCode);
            Request.Add(0);
            Request.Add(1);
            Request.Add(0);
            Request.Add((byte)(myTask.m_mStart >> 8));
            Request.Add((byte)myTask.m_mStart);
          }
          break;
        case 17:
          Request.Add(3);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(4);
          break;
        // Function 1 reads one bit at m_ReadCode; format 18 replies keep only bit 0 of the data
        // byte.
        case 18:
          Request.Add(1);
          Request.Add((byte)(myTask.m_ReadCode >> 8));
          Request.Add((byte)myTask.m_ReadCode);
          Request.Add(0);
          Request.Add(1);
          break;
        default: return 2; // Неожидаемая ошибка
      }
      return 0;
    }
  }
  #endregion
}
