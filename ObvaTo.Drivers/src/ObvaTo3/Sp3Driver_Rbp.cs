/*
 * Turns device requests and replies into text rows for one device driver. FillRequestRead and
 * FillRequestWrite append a request frame to the caller's byte list: a function byte, the register
 * address taken from m_ReadCode, and then a count and data. UnpackAnswer takes the reply. It first
 * checks the function byte through CheckAnswer. Archive formats 15 and 16 it decodes directly into
 * tab-and-form-feed rows. For every other format it has UnpackFormat decode one typed value, which
 * Algoritm or SpecAlgoritm then turns into text with a unit. The ClientTask is the shared state:
 * its m_Answer carries the value being written from FillRequestWrite to UnpackFormat, and it also
 * carries the finished row back to the caller, with bClear set to false.
 */
#nullable enable
namespace ObvaTo.Drivers.ObvaTo3;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

/// <summary>
/// Overrides the three Sp3Driver entry points. Each private helper writes its results into ref
/// parameters or into the ClientTask, so the order in which UnpackAnswer calls them matters.
/// </summary>
internal class Sp3Driver_Rbp : Sp3Driver
{
  /// <summary>
  /// Builds the column-name header for archive formats 15 and 16 when UnpackAnswer sees m_mLen and
  /// m_mStart both zero. Each name is wrapped in a tab and a form feed, the same framing the data
  /// rows use, so the header and the rows split alike. A ReadCode outside 0–8 leaves m_Answer as it
  /// was.
  /// </summary>
  private void FillStruct(ClientTask myTask)
    {
        switch (myTask.m_ReadCode)
        {
            case 0:
            case 1:
            case 2:
                // These 12 names match the 12 values UnpackAnswer writes for a ReadCode 0–2
                // record: 2 UInt16, then 2 UInt32, then 8 floats.
                myTask.m_Answer = "\tОбщиеНС\f\tОтказы\f\tФлИзменНС\f\tTпр\f\tHмин\f\tHмакс\f\tHср\f\tVмин\f\tVмакс\f\tVср\f\tVплюс\f\tVминус\f";
                break;
            case 3:
                // These 18 names match the ReadCode 3 record: 2 UInt16, then 2 UInt32, then 14
                // floats.
                myTask.m_Answer = "\tОбщиеНС\f\tОтказы\f\tФлИзменНС\f\tTпр\f\tHмин\f\tHмакс\f\tHср\f\tVмин\f\tVмакс\f\tVср\f\tVплюс\f\tVминус\f\tCмин\f\tCмакс\f\tCср\f\tWмин\f\tWмакс\f\tWср\f";
                break;
            case 4:
            case 5:
                // These four columns follow the order UnpackAnswer writes for codes 4–6: start
                // time, end time, then the two UInt16 fields at bytes 10 and 12.
                myTask.m_Answer = "\tДатаВремяНачала\f\tДатаВремяОкончания\f\tТипНС\f\tНомерНС\f";
                break;
            case 6:
                myTask.m_Answer = "\tДатаВремяНачала\f\tДатаВремяОкончания\f\tТипОтказа\f\tНомерОтказа\f";
                break;
            case 7:
                // Matches the ReadCode 7 branch, which writes one time and the UInt16 at bytes
                // 6–7.
                myTask.m_Answer = "\tДатаВремяСменыРежима\f\tРежим\f";
                break;
            case 8:
                // Matches the ReadCode 8 branch, which writes one text column.
                myTask.m_Answer = "\tДействие\f";
                break;
        }
    }
    /// <summary>
    /// Works out the function byte a good reply must start with, from the format and the direction
    /// (a non-zero iFlag means a write). It then compares that byte with Answer[0]. Results: 0 on a
    /// match; 60 for an error reply whose code byte is 2 or 3; 50 for any other error reply; 52 for
    /// any other first byte; 51 for a reply shorter than 2 bytes; 2 for an unknown format. For
    /// example, a format 3 write expects 0x10, so the reply 0x90 0x02 gives 60.
    /// </summary>
    private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
    {
        Byte WantedFunction;

        // Two bytes are needed because an error reply keeps its code in byte 1, which the 0x80
        // branch reads.
        if (Sp3DriverHelper.GetSize(Answer) < 2)
            return 51;

        switch (iFormat)
        {
            case 1: //(U)
            case 3: //(F)
            case 14: //(C)
            case 33: // unknown
                // For these formats FillRequestRead sends 0x03, and FillRequestWrite sends 0x10
                // for formats 1 and 3.
                if (iFlag == 0) WantedFunction = 3;
                else WantedFunction = 0x10;
                break;
            case 2: //(DU)
            case 4: //(DF)
            case 6: //(U)
            case 8: //(DU)
            case 10: //(U)
            case 12: //(DU)
            case 31: //(DF)
                // FillRequestRead sends 0x04 for each of these formats, and this switch ignores
                // iFlag for them.
                WantedFunction = 4;
                break;
            case 32: // (DU)
                // Format 32 reads with 0x04, like FillRequestRead, and writes with 0x10, like
                // FillRequestWrite.
                if (iFlag == 0) WantedFunction = 4;
                else WantedFunction = 0x10;
                break;
            case 5: //(U)
            case 7: //(DU)
            case 9: //(U)
            case 11: //(DU)
            case 30: //(U)
                // FillRequestWrite sends 0x06 when it writes formats 5 and 9, so a write reply
                // here must echo 6.
                if (iFlag == 0) WantedFunction = 3;
                else WantedFunction = 6;
                break;
            case 13: //(CC)
                // FillRequestRead sends the single byte 17 (0x11) for format 13.
                WantedFunction = 0x11;
                break;
            case 15: //(U)+(C)
            case 16: //(DU)+(C)
                // This is the same zero/zero test FillRequestRead uses to choose between a 0x11
                // header request and a 0x41 archive request, so the expected code always matches
                // the request that was sent.
                if (m_mLen == 0 && m_mStart == 0)
                    WantedFunction = 0x11;
                else
                    WantedFunction = 0x41;
                break;
            case 17: // #Ver
                if (iFlag == 0) WantedFunction = 3;
                else WantedFunction = 0x10;
                break;
            case 20: //(DU)
            case 22: //(S)
            case 23: //(FT)
            case 24: //(DF)
                if (iFlag == 0) WantedFunction = 4;
                else WantedFunction = 0x10;
                break;
            default:
                // UnpackAnswer returns this code to its caller unchanged.
                return 2;

        }

        // A reply that starts with the exact expected code is accepted. The payload is checked
        // later, by UnpackFormat or the archive branches.
        if (Sp3DriverHelper.GetAt(Answer, 0) == WantedFunction)
            return 0;
        // The cast is needed because the OR widens to int. A reply whose first byte is the
        // expected code with the 0x80 bit set is an error reply.
        if (Sp3DriverHelper.GetAt(Answer, 0) == (byte)(WantedFunction | 0x80))
        {
            // WantedFunction is reused here to hold the error code from byte 1.
            WantedFunction = Sp3DriverHelper.GetAt(Answer, 1);
            if (WantedFunction == 2 || WantedFunction == 3)
                return 60;
            else
                return 50;
        }

        return 52;
    }
    /// <summary>
    /// Decodes the reply payload for m_Format into one of the ref slots and sets iDataType to name
    /// the slot that is valid, since Algoritm reads only that one. Read replies carry the value
    /// big-endian from byte 2. Write replies echo the address in bytes 1–2 and the register count
    /// or value in bytes 3–4. A wrong address gives 53 and a wrong count gives 22, which
    /// UnpackAnswer reports as data rejected. Other returns: 51 for a reply too short, 54 for a
    /// wrong byte count, 23 when the stored text does not parse, 2 for an unknown format.
    /// </summary>
    private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
    {
        // Despite its name, this local holds first the echoed address and then the echoed count.
        uint m_mLen;
        switch (myTask.m_Format)
        {
            case 1: //Unsigned Little
                if (iFlagReadWrite == 0)
                {
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
                        return 51;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    // The four bytes are reversed so that BitConverter, on a little-endian
                    // machine, reads the big-endian order. For example, bytes 00 00 01 2C give
                    // 300.
                    dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                }
                else
                {
                    if (Sp3DriverHelper.GetSize(Answer) < 5)
                        return 51;
                    // Byte 1 is the high byte and byte 2 the low byte. FillRequestWrite put
                    // m_ReadCode there as the address, so the echo must equal it.
                    m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                    if (m_mLen != myTask.m_ReadCode)
                        return 53;
                    m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 3) << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                    // FillRequestWrite declares two registers for a 32-bit write, so any other
                    // echoed count means the device did not take the value as sent.
                    if (m_mLen != 2)
                        return 22;
                    iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                    // The write reply carries no value, so the reported value is the text
                    // FillRequestWrite stored in m_Answer before sending.
                    if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                        return 23;
                }
                break;
            case 2: //(DU) -нет этой функции
            // Decoded exactly as format 1, in both directions.
            case 32: //Unsigned Little
              if (iFlagReadWrite == 0)
              {
                if (Sp3DriverHelper.GetSize(Answer) < 6)
                  return 51;
                iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
              }
              else
              {
                if (Sp3DriverHelper.GetSize(Answer) < 5)
                  return 51;
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                if (m_mLen != myTask.m_ReadCode)
                  return 53;
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 3) << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                if (m_mLen != 2)
                  return 22;
                iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                  return 23;
              }
              break;
            case 3: //Float
              if (iFlagReadWrite == 0)
              {
                if (Sp3DriverHelper.GetSize(Answer) < 6)
                  return 51;
                iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                // The float is read from bytes 2–5 big-endian. For example, 3F 80 00 00 gives 1.0.
                flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
              }
              else
              {
                if (Sp3DriverHelper.GetSize(Answer) < 5)
                  return 51;
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                // At stage 0 the echoed address is checked against m_ReadCode; at any later stage
                // it is checked against m_WriteCode.
                if (myTask.iStage == 0)
                {
                  if (m_mLen != myTask.m_ReadCode)
                    return 53;
                }
                else if (m_mLen != myTask.m_WriteCode)
                  return 53;
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 3) << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                if (m_mLen != 2)
                  return 22;
                iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                // For formats 1 and 3, m_Answer holds the value as FillRequestWrite formatted it
                // for the log, and this parses it back.
                if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                  return 23;
              }
              break;
            // Format 4 has no write branch, so iFlagReadWrite is not consulted.
            case 4:          
              if (Sp3DriverHelper.GetSize(Answer) < 6)
                return 51;
              iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
              flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
              break;
            case 5: //Byte
              if (iFlagReadWrite == 0)
              {
                if (Sp3DriverHelper.GetSize(Answer) < 4)
                  return 51;
                // Byte 1 is the byte count; one register gives 2 bytes. Only the low byte, at
                // index 3, is kept. For example, 03 02 00 07 gives 7.
                if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                  return 54;
                iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                bValue = Sp3DriverHelper.GetAt(Answer, 3);
              }
              else
              {
                if (Sp3DriverHelper.GetSize(Answer) < 5)
                  return 51;
                // A 0x06 echo repeats the address in bytes 1–2 and the written register in bytes
                // 3–4. Byte 4 is the cValue that FillRequestWrite sent after a zero high byte.
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                if (m_mLen != myTask.m_ReadCode)
                  return 53;
                iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                bValue = Sp3DriverHelper.GetAt(Answer, 4);
              }
              break;
            case 6: //(U) - нет этой функции
              // Decoded the same way as a format 5 read, and iFlagReadWrite is ignored.
              if (Sp3DriverHelper.GetSize(Answer) < 4)
                return 51;
              if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                return 54;
              iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
              bValue = Sp3DriverHelper.GetAt(Answer, 3);
              break;
            case 9: //Unsigned Short
              if (iFlagReadWrite == 0)
              {
                if (Sp3DriverHelper.GetSize(Answer) < 4)
                  return 51;
                if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                  return 54;
                iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                // The two bytes at index 2–3 are read big-endian. For example, 01 F4 gives 500.
                wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
              }
              else
              {
                if (Sp3DriverHelper.GetSize(Answer) < 5)
                  return 51;
                m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
                if (m_mLen != myTask.m_ReadCode)
                  return 53;
                iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                // The value comes from the echo rather than from m_Answer, because
                // FillRequestWrite stores no log text for 0x06 writes.
                wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
              }
              break;
            case 10: //Unsigned Short - нет этой функции
              if (Sp3DriverHelper.GetSize(Answer) < 4)
                return 51;
              if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                return 54;
              iDataType = Sp3DriverDataTypeEnum.t5_UShort;
              wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
              break;
            case 13: // Byte by Byte
              // Only the 2-byte header is required. The text runs from byte 2 to the first zero
              // byte or to the end of the reply, and 1251 is passed to
              // StringHelper.StringFromBytes.
              if (Sp3DriverHelper.GetSize(Answer) < 2)
                return 51;

              iDataType = Sp3DriverDataTypeEnum.t7_String;
              strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
              break;
        case 24: //DoubleFloat
          if (iFlagReadWrite == 0)
          {
            if (Sp3DriverHelper.GetSize(Answer) < 10)
              return 51;
            iDataType = Sp3DriverDataTypeEnum.t8_Double;
            // The value is the sum of a signed 32-bit integer from bytes 2–5 and a float from
            // bytes 6–9, both big-endian. For example, 00 00 00 0A and 3F 00 00 00 give 10 + 0.5 =
            // 10.5.
            dValue = BitConverter.ToInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
            dValue += (double) BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
          }
          else
          {
            if (Sp3DriverHelper.GetSize(Answer) < 5)
               return 51;
            m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 1) << 8 | Sp3DriverHelper.GetAt(Answer, 2);
            // The write echo for this format is checked against m_WriteCode and a count of 4
            // registers, the 8 bytes of the read layout.
            if (m_mLen != myTask.m_WriteCode)
              return 53;
            m_mLen = (UInt32)Sp3DriverHelper.GetAt(Answer, 3) << 8 | Sp3DriverHelper.GetAt(Answer, 4);
            if (m_mLen != 4)
              return 22;
            iDataType = Sp3DriverDataTypeEnum.t8_Double;
            if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
              return 23;
          }
          break;
            default:
                return 2;
        }
        return 0;
    }

    /// <summary>
    /// Formats the decoded value as text in Value, according to m_AlgorithmCode. Algorithm 5 treats
    /// dwValue as seconds and formats it as a date. Algorithm 12 prints wValue in hex. Both read
    /// their slot whatever iDataType says. Any other code formats the slot that iDataType names,
    /// and an unset type (t0_Unknown) returns 9.
    /// </summary>
    private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
    {
        switch (myTask.m_AlgorithmCode)
        {

            case 5://unixtime->Date
                Value = Sp3DriverHelper.FormatDateTime(
                    Sp3DriverHelper.TranslateSecsToDate(dwValue), false, 0);
                break;
            case 12://HEX
                // Four upper-case hex digits, padded with zeros. For example, 500 gives 01F4.
                Value = wValue.ToString("X4", CultureInfo.InvariantCulture);
                break;

            default: // NoAlg
                switch (iDataType)
                {
                    case Sp3DriverDataTypeEnum.t1_DWORD:
                        Value = dwValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t2_FLOAT:
                        // InvariantCulture keeps a dot as the decimal separator. G7 gives at most
                        // 7 significant digits, about what a float holds.
                        Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                        break;
                    case Sp3DriverDataTypeEnum.t3_BYTE:
                        Value = bValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t4_SByte:
                        Value = chValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t5_UShort:
                        Value = wValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t6_Short:
                        Value = shValue.ToString();
                        break;
                    case Sp3DriverDataTypeEnum.t7_String:
                        Value = strValue;
                        break;
                    case Sp3DriverDataTypeEnum.t8_Double:
                        // The double is also cut to 7 significant digits here, while SpecAlgoritm
                        // uses G8.
                        Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                        break;
                    default:
                        return 9;
                }
                break;
        }
        return 0;
    }

    /// <summary>
    /// Called instead of Algoritm when m_UnitsID is 36. The unit comes from the node's settings
    /// rather than the Units table. Parameter 1006 (float) and 1007 (double) are volumes, shown in
    /// м3 or in litres when m_iUnits1 is 2. Parameter 1021 is a flow in m3/s, scaled by m_iUnits3.
    /// Any other parameter returns 11. FillRequestWrite converts typed values back to m3 or m3/s.
    /// </summary>
    private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
    {
        switch (myTask.m_ParPar)
        {
            case 1006:
                if (myUzel.m_iUnits1 == 2)
                {
                    Unit = "л";
                    // The device value is in m3. For example, 1.5 m3 is shown as 1500 л.
                    flValue *= 1000;
                }
                else
                    Unit = "м3";
                // G8 shows one digit more than Algoritm's G7, so large litre totals keep their
                // last unit.
                Value = flValue.ToString("G8", CultureInfo.InvariantCulture);
                break;
            case 1007:
                if (myUzel.m_iUnits1 == 2)
                {
                    Unit = "л";
                    // 1007 reads the double slot, so it must be decoded by a format that fills
                    // dValue.
                    dValue *= 1000;
                }
                else
                    Unit = "м3";
                Value = dValue.ToString("G8", CultureInfo.InvariantCulture);

                break;
            case 1021:
                // Zero and any unlisted setting both keep m3/s with no scaling. For example, 0.002
                // m3/s with setting 2 becomes 7.2 м3/ч.
                switch (myUzel.m_iUnits3)
                {
                    case 0:
                    default:
                        Unit = "м3/с"; break;
                    case 1:
                        Unit = "м3/мин"; flValue *= 60;
                        break;
                    case 2:
                        Unit = "м3/ч"; flValue *= 3600;
                        break;
                    case 3:
                        Unit = "л/c"; flValue *= 1000;
                        break;
                    case 4:
                        Unit = "л/мин"; flValue *= 60000;
                        break;
                    case 5:
                        // 3600 seconds times 1000 litres, for m3/s to л/ч.
                        Unit = "л/ч"; flValue *= 3600000;
                        break;
                }
                Value = flValue.ToString("G7", CultureInfo.InvariantCulture);
                break;
            default:
                return 11;
        }
        return 0;
    }
    /// <summary>
    /// Builds a no-data row stamped at the end of the period that holds myDate. ReadCode 0 uses the
    /// last second of that hour, so 14:20:05 becomes 14:59:59. Other codes use 23:59:59 of that
    /// day. The FormatDateTime arguments (true, 1) are the ones the real record rows use, so both
    /// kinds of row have the same time column.
    /// </summary>
    private string GetWrongDate(
    DateTime myDate, int ReadCode)
    {
        var m_Answer = "";
        if (ReadCode == 0)
            m_Answer = Sp3DriverHelper.FormatDateTime(
                        new DateTime(Sp3DriverHelper.GetYear(myDate),
                            Sp3DriverHelper.GetMonth(myDate),
                            Sp3DriverHelper.GetDay(myDate),
                            Sp3DriverHelper.GetHour(myDate), 59, 59)
                      , true, 1);
        else
            m_Answer = Sp3DriverHelper.FormatDateTime(
                        new DateTime(Sp3DriverHelper.GetYear(myDate),
                                     Sp3DriverHelper.GetMonth(myDate),
                                     Sp3DriverHelper.GetDay(myDate), 23,
                                     59, 59)
                       , true, 1);
        // The marker and the no-data text take the place of the data columns, so the consumer sees
        // a row for the period with no values.
        m_Answer += "\tDopUkazatel\f";
        m_Answer += "\tНет данных\f";
        return m_Answer;
    }
    /// <summary>
    /// Main decode entry. It checks the function byte, then either decodes an archive record
    /// (formats 15 and 16) straight into m_Answer, or decodes one scalar through UnpackFormat and
    /// formats it with Algoritm or SpecAlgoritm. It returns 0 on success. Codes 100 and 101 come
    /// with a message in m_Answer. Other codes are passed up from the helpers.
    /// </summary>
    internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
    {
        // Each typed slot starts at zero or empty with an unknown type. UnpackFormat fills exactly
        // one of them, and Algoritm chooses by iDataType.
        var iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
        uint dwValue = 0;
        float flValue = 0;
        byte bValue = 0;
        sbyte chValue = 0;
        ushort wValue = 0;
        short shValue = 0;
        String strValue = "";
        double dValue = 0;
        Int32 m_i = 0;
        int iRetCode;
        string Value = "";
        string Unit = "";
        string m_Answer = "";
        DateTime m_Time;
        Boolean m_TimeOk;

        // When ver4, read as a signed byte, is 88, the reply bytes are not looked at. The text
        // already in m_Answer is kept with a colon in front.
        if ((sbyte)myTask.ver4 == 88) //X - m_Codes Snt4
        {
            myTask.m_Answer = ":" + myTask.m_Answer;
            myTask.bClear = false;
            return 0;
        }


        // m_mLen and m_mStart are passed so the 0x11 or 0x41 choice for formats 15 and 16 matches
        // the request FillRequestRead built.
        iRetCode = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);




        switch (iRetCode)
        {
            case 50: // Error of Ansver 2
            case 60: // Error of Ansver 3
                // An error reply with code 2 or 3 to a format 15 request becomes a no-data row
                // stamped from taskTime through GetWrongDate. It returns 0, so the period still
                // gets a row.
                if (iRetCode == 60 && myTask.m_Format == 15) //IZM f04
                {
                    m_Time = myTask.taskTime; // используем время getQuery

                    myTask.m_Answer = GetWrongDate(m_Time, myTask.m_ReadCode);
                    myTask.bClear = false;
                    return 0;
                }
                // f06
                if (iRetCode == 60 && myTask.m_Format == 16)
                {
                    m_Time = myTask.taskTime; // используем время getQuery
                    m_Answer = "\t" + myTask.m_mStart + "\f";
                    m_Answer += "\tDopUkazatel\f";
                    m_Answer += "\tНет данных\f";

                    myTask.m_Answer = m_Answer;
                    myTask.bClear = false;
                    return 0;
                }

                // Any other error reply is reported as not supported (101) for a read, or as data
                // rejected (100) for a write, with the message in m_Answer.
                if (iFlagReadWrite == 0)
                {
                    myTask.m_Answer = "\tФункция не поддерживается\f";
                    myTask.bClear = false;
                    return 101;
                }
                else
                {
                    myTask.m_Answer = "\tДанные отвергнуты\f";
                    myTask.bClear = false;
                    return 100;

                }
            case 0:
                break;
            default:
                // Codes 51, 52 and 2 from CheckAnswer are returned as they are, and m_Answer is
                // not changed.
                return iRetCode;

        }


        // Resive f04 f06
        if (myTask.m_Format == 15 /*IZM f04*/ || myTask.m_Format == 16 /*IZM f06*/)
        {
            // This is the header request FillRequestRead sent as 0x11. Only the column names are
            // returned, and no payload is read.
            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
                FillStruct(myTask);
                myTask.bClear = false;
                return 0;
            }

            // A running byte offset into Answer, moved forward by each field's width.
            var size = 0;
            switch (myTask.m_ReadCode)
            {
                case 0:
                case 1:
                case 2:
                    {
                        // если m_Answer = 0 , запись не соответствует данным по времени из соответствующего рапорта SU
                          if (Sp3DriverHelper.GetSize(Answer) < 2) 
                         {
                             return 51;
                         }

                    if (Sp3DriverHelper.GetAt(Answer, 0) == 0xC1) 
                        {
                              m_Time = myTask.taskTime; // используем время getQuery

                             myTask.m_Answer = GetWrongDate(m_Time, myTask.m_ReadCode);
                          myTask.bClear = false;  
                           }
                        else
                        {
                        // Время записи
                         uint dwParamValue = Sp3DriverHelper.GetAt(Answer, 2);
                         // Bytes 2–5 hold the record time, big-endian, in seconds, which
                         // TranslateSecsToDate turns into a DateTime.
                         dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 3);
                         dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                         dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 5);
                        m_Time = Sp3DriverHelper.TranslateSecsToDate(dwParamValue);          
                        
                        var m_Now = myTask.taskTime;
                        
                        // With a Range row key, the record is kept only if its time is in
                        // [TimeStamp, TimeStampNext). With any other key type every time is
                        // accepted.
                        m_TimeOk = parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.Range ? (myTask.TimeStamp <= m_Time && m_Time < myTask.TimeStampNext) : true;                 
                        
                     if (m_TimeOk)                        
                     {
                        m_Answer = Sp3DriverHelper.FormatDateTime(m_Time, true, 1);
                         m_Answer += "\tDopUkazatel\f";
                         // 50 bytes is 6 header bytes, plus 2×2 for the UInt16s, plus 2×4 for the
                         // UInt32s, plus 8×4 for the floats. A shorter reply returns 51 before
                         // m_Answer is stored.
                         if (Sp3DriverHelper.GetSize(Answer) < 50)
                        {
                             return 51;
                        }
                        // The fields start at byte 6, right after the timestamp.
                        for (size = 6, m_i = 0; m_i < 2; m_i++)
                        {
                        m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(size).Take(2).Reverse().ToArray(), 0)}\f";
                        size += 2;
                        }

                      for (m_i = 0; m_i < 2; m_i++)
                        {
                         m_Answer += $"\t{BitConverter.ToUInt32(Answer.Skip(size).Take(4).Reverse().ToArray(), 0)}\f";
                         size += 4;
                         }

                        for (m_i = 0; m_i < 8; m_i++)
                        {
                         // Floats are written with "f7", fixed seven decimals, not the G7 used for
                         // scalar values.
                         m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(size).Take(4).Reverse().ToArray(), 0).ToString("f7", CultureInfo.InvariantCulture) + "\f";
                         size += 4;
                         }
                          myTask.m_Answer = m_Answer;
                          myTask.bClear = false;
                      }
                    else
                     {
                     // A record outside the window becomes a no-data row stamped one second before
                     // TimeStampNext. For example, a period ending at 15:00:00 gives 14:59:59,
                     // which GetWrongDate keeps for ReadCode 0 and moves to 23:59:59 for codes 1
                     // and 2.
                     m_Time = myTask.TimeStampNext.AddSeconds(-1);
                     myTask.m_Answer = GetWrongDate(m_Time, myTask.m_ReadCode);
                     myTask.bClear = false;
                     }

                     }
                    }
                    break;
                case 3:
                    {
                     // если m_Answer = 0 , запись не соответствует данным по времени из соответствующего рапорта SU
                         if (Sp3DriverHelper.GetSize(Answer) < 2) 
                         {
                             return 51;
                         }

                         if (Sp3DriverHelper.GetAt(Answer, 0) == 0xC1) 
                         {
                              m_Time = myTask.taskTime; // используем время getQuery
                              m_Answer = Sp3DriverHelper.FormatDateTime(m_Time, true, 1);
                              m_Answer += "\tDopUkazatel\f";
                              m_Answer += "\tНет данных\f";
                                
                              myTask.m_Answer = m_Answer;
                              myTask.bClear = false; 
                         }
                     
                         else
                         {

                       // 74 bytes is 6, plus 2×2, plus 2×4, plus 14×4. The length is checked
                       // before the timestamp and the zero test read up to byte 73.
                       if (Sp3DriverHelper.GetSize(Answer) < 74)
                           {
                               return 51;
                           }


                      // Время записи
                        uint dwParamValue = Sp3DriverHelper.GetAt(Answer, 2);
                        dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 3);
                        dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                        dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 5);
                        m_Time = Sp3DriverHelper.TranslateSecsToDate(dwParamValue);
                        
                        var m_Now = myTask.taskTime;

                        m_TimeOk = parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.Range ? (myTask.TimeStamp <= m_Time && m_Time < myTask.TimeStampNext) : true;

                        // When every byte after the timestamp is zero, the record is treated as
                        // empty, whatever the window test said.
                        if (Sp3DriverHelper.GetAt(Answer, 6)  == 0
                            && Sp3DriverHelper.GetAt(Answer, 7)  == 0
                            && Sp3DriverHelper.GetAt(Answer, 8)  == 0
                            && Sp3DriverHelper.GetAt(Answer, 9)  == 0
                            && Sp3DriverHelper.GetAt(Answer, 10) == 0
                            && Sp3DriverHelper.GetAt(Answer, 11) == 0
                            && Sp3DriverHelper.GetAt(Answer, 12) == 0
                            && Sp3DriverHelper.GetAt(Answer, 13) == 0
                            && Sp3DriverHelper.GetAt(Answer, 14) == 0
                            && Sp3DriverHelper.GetAt(Answer, 15) == 0
                            && Sp3DriverHelper.GetAt(Answer, 16) == 0
                            && Sp3DriverHelper.GetAt(Answer, 17) == 0
                            && Sp3DriverHelper.GetAt(Answer, 18) == 0
                            && Sp3DriverHelper.GetAt(Answer, 19) == 0
                            && Sp3DriverHelper.GetAt(Answer, 20) == 0
                            && Sp3DriverHelper.GetAt(Answer, 21) == 0
                            && Sp3DriverHelper.GetAt(Answer, 22) == 0
                            && Sp3DriverHelper.GetAt(Answer, 23) == 0
                            && Sp3DriverHelper.GetAt(Answer, 24) == 0
                            && Sp3DriverHelper.GetAt(Answer, 25) == 0
                            && Sp3DriverHelper.GetAt(Answer, 26) == 0
                            && Sp3DriverHelper.GetAt(Answer, 27) == 0
                            && Sp3DriverHelper.GetAt(Answer, 28) == 0
                            && Sp3DriverHelper.GetAt(Answer, 29) == 0
                            && Sp3DriverHelper.GetAt(Answer, 30) == 0
                            && Sp3DriverHelper.GetAt(Answer, 31) == 0
                            && Sp3DriverHelper.GetAt(Answer, 32) == 0
                            && Sp3DriverHelper.GetAt(Answer, 33) == 0
                            && Sp3DriverHelper.GetAt(Answer, 34) == 0
                            && Sp3DriverHelper.GetAt(Answer, 35) == 0
                            && Sp3DriverHelper.GetAt(Answer, 36) == 0
                            && Sp3DriverHelper.GetAt(Answer, 37) == 0
                            && Sp3DriverHelper.GetAt(Answer, 38) == 0
                            && Sp3DriverHelper.GetAt(Answer, 39) == 0
                            && Sp3DriverHelper.GetAt(Answer, 40) == 0
                            && Sp3DriverHelper.GetAt(Answer, 41) == 0
                            && Sp3DriverHelper.GetAt(Answer, 42) == 0
                            && Sp3DriverHelper.GetAt(Answer, 43) == 0
                            && Sp3DriverHelper.GetAt(Answer, 44) == 0
                            && Sp3DriverHelper.GetAt(Answer, 45) == 0
                            && Sp3DriverHelper.GetAt(Answer, 46) == 0
                            && Sp3DriverHelper.GetAt(Answer, 47) == 0
                            && Sp3DriverHelper.GetAt(Answer, 48) == 0
                            && Sp3DriverHelper.GetAt(Answer, 49) == 0
                            && Sp3DriverHelper.GetAt(Answer, 50) == 0
                            && Sp3DriverHelper.GetAt(Answer, 51) == 0
                            && Sp3DriverHelper.GetAt(Answer, 52) == 0
                            && Sp3DriverHelper.GetAt(Answer, 53) == 0
                            && Sp3DriverHelper.GetAt(Answer, 54) == 0
                            && Sp3DriverHelper.GetAt(Answer, 55) == 0
                            && Sp3DriverHelper.GetAt(Answer, 56) == 0
                            && Sp3DriverHelper.GetAt(Answer, 57) == 0
                            && Sp3DriverHelper.GetAt(Answer, 58) == 0
                            && Sp3DriverHelper.GetAt(Answer, 59) == 0
                            && Sp3DriverHelper.GetAt(Answer, 60) == 0
                            && Sp3DriverHelper.GetAt(Answer, 61) == 0
                            && Sp3DriverHelper.GetAt(Answer, 62) == 0
                            && Sp3DriverHelper.GetAt(Answer, 63) == 0
                            && Sp3DriverHelper.GetAt(Answer, 64) == 0
                            && Sp3DriverHelper.GetAt(Answer, 65) == 0
                            && Sp3DriverHelper.GetAt(Answer, 66) == 0
                            && Sp3DriverHelper.GetAt(Answer, 67) == 0
                            && Sp3DriverHelper.GetAt(Answer, 68) == 0
                            && Sp3DriverHelper.GetAt(Answer, 69) == 0
                            && Sp3DriverHelper.GetAt(Answer, 70) == 0
                            && Sp3DriverHelper.GetAt(Answer, 71) == 0
                            && Sp3DriverHelper.GetAt(Answer, 72) == 0
                            && Sp3DriverHelper.GetAt(Answer, 73) == 0)
                            m_TimeOk = false;
                        if (m_TimeOk)
                        {
                          m_Answer = Sp3DriverHelper.FormatDateTime(m_Time, true, 1);
                          m_Answer += "\tDopUkazatel\f";
                            // Same field layout as codes 0–2, but with 14 floats, so size ends at
                            // 74.
                            for (size = 6, m_i = 0; m_i < 2; m_i++)
                            {
                                m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(size).Take(2).Reverse().ToArray(), 0)}\f";
                                size += 2;
                            }
                            for (m_i = 0; m_i < 2; m_i++)
                            {
                                m_Answer += $"\t{BitConverter.ToUInt32(Answer.Skip(size).Take(4).Reverse().ToArray(), 0)}\f";
                                size += 4;
                            }
                            for (m_i = 0; m_i < 14; m_i++)
                            {
                                m_Answer += "\t" + BitConverter.ToSingle(Answer.Skip(size).Take(4).Reverse().ToArray(), 0).ToString("f7", CultureInfo.InvariantCulture) + "\f";
                                size += 4;
                            }
                            myTask.m_Answer = m_Answer;
                            myTask.bClear = false;
                        }
                       else
                          {
                          // Unlike codes 0–2, this no-data row uses taskTime as it is, without
                          // GetWrongDate rounding.
                          m_Time = myTask.taskTime; // используем время getQuery
                          
                          m_Answer = Sp3DriverHelper.FormatDateTime(m_Time, true, 1);
                          m_Answer += "\tDopUkazatel\f";
                          m_Answer += "\tНет данных\f";
                          myTask.m_Answer = m_Answer;
                          myTask.bClear = false;
                          }
                        }
                    }
                    break;
                // Event records: bytes 2–5 are the end time, 6–9 the start time, and 10–11 and
                // 12–13 two UInt16 fields. 14 bytes is the minimum.
                case 4: //ReadCode = 1008 (НС)
                case 5://ReadCode = [1009] (Отк)
                    case 6:
                        if (Sp3DriverHelper.GetSize(Answer) < 14)
                        {
                            return 51;
                        }
                        // The first column is the record index m_mStart that FillRequestRead sent
                        // for format 16.
                        m_Answer = "\t" + myTask.m_mStart + "\f";
                        m_Answer += "\tDopUkazatel\f";

                        Boolean bNoDescr = true;


                        // bNoDescr stays true for a real record. It is cleared only when the end
                        // time is all 0xFF, which gives a no-data row.
                        if (Sp3DriverHelper.GetAt(Answer, 2) == 0xFF && Sp3DriverHelper.GetAt(Answer, 3) == 0xFF && Sp3DriverHelper.GetAt(Answer, 4) == 0xFF && Sp3DriverHelper.GetAt(Answer, 5) == 0xFF)
                            bNoDescr = false;


                        if (!bNoDescr)
                        {
                            m_Answer += "\tНет данных\f";
                            myTask.m_Answer = m_Answer;
                            myTask.bClear = false;
                            // This break leaves the ReadCode switch, and the method then returns 0
                            // with the no-data row in m_Answer.
                            break;
                        }



                        {
                            // Начало:
                            uint dwParamValue = Sp3DriverHelper.GetAt(Answer, 6);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 7);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 8);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 9);

                            // A zero time still writes an empty column, so the row keeps its four
                            // fields.
                            if (dwParamValue == 0)
                                m_Answer += "\t" + "\f";
                            else
                                m_Answer += Sp3DriverHelper.FormatDateTime(
                                    Sp3DriverHelper.TranslateSecsToDate(dwParamValue), true, 0);

                        }
                        {
                            // Конец:
                            uint dwParamValue = Sp3DriverHelper.GetAt(Answer, 2);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 3);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 5);

                            if (dwParamValue == 0)
                                m_Answer += "\t" + "\f";
                            else
                                m_Answer += Sp3DriverHelper.FormatDateTime(
                                    Sp3DriverHelper.TranslateSecsToDate(dwParamValue), true, 0);
                        }
                        // For example, bytes 00 03 at index 10 give 3.
                        m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(10).Take(2).Reverse().ToArray(), 0)}\f";
                        m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(12).Take(2).Reverse().ToArray(), 0)}\f";
                        myTask.m_Answer = m_Answer;
                        myTask.bClear = false;
                        break;
                    // Mode-change record: bytes 2–5 are the time and 6–7 the mode as a UInt16, 8
                    // bytes in all.
                    case 7://ReadCode = [1011] (ПС)
                        if (Sp3DriverHelper.GetSize(Answer) < 8)
                        {
                            return 51;
                        }
                        m_Answer = "\t" + myTask.m_mStart + "\f";
                        m_Answer += "\tDopUkazatel\f";

                        bNoDescr = true;
                        if (Sp3DriverHelper.GetAt(Answer, 2) == 0xFF && Sp3DriverHelper.GetAt(Answer, 3) == 0xFF && Sp3DriverHelper.GetAt(Answer, 4) == 0xFF && Sp3DriverHelper.GetAt(Answer, 5) == 0xFF)
                            bNoDescr = false;

                        if (!bNoDescr)
                        {
                            m_Answer += "\tНет данных\f";
                            myTask.m_Answer = m_Answer;
                            myTask.bClear = false;
                            break;
                        }
                        {
                            // Начало:
                            uint dwParamValue = Sp3DriverHelper.GetAt(Answer, 2);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 3);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 4);
                            dwParamValue = dwParamValue << 8 | Sp3DriverHelper.GetAt(Answer, 5);

                            if (dwParamValue == 0)
                                m_Answer += "\t" + "\f";
                            else
                                m_Answer += Sp3DriverHelper.FormatDateTime(
                                    Sp3DriverHelper.TranslateSecsToDate(dwParamValue), true, 0);
                        }
                        // The mode field follows the time directly. For example, 00 02 gives 2.
                        m_Answer += $"\t{BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0)}\f";
                        myTask.m_Answer = m_Answer;
                        myTask.bClear = false;
                        break;
                    case 8://ReadCode = [1013] (Сп.Д)
                        // There is no length check of its own. CheckAnswer already required 2
                        // bytes, so the Take count is never negative, and a 2-byte reply gives an
                        // empty text column.
                        int wRetAnswerSize = Sp3DriverHelper.GetSize(Answer);
                        m_Answer = "\t" + myTask.m_mStart + "\f";
                        m_Answer += "\tDopUkazatel\f";

                        m_Answer += "\t" + StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(wRetAnswerSize - 2).TakeWhile(c => c != 0).ToArray(), 0) + "\f";

                        myTask.m_Answer = m_Answer;
                        myTask.bClear = false;
                        break;
                    default:
                        // 14 is returned for a ReadCode with no archive layout, before m_Answer is
                        // touched.
                        return 14;
            }
            return 0;

        }
        // Scalar formats. UnpackFormat picks the slot and type that the formatting step below
        // relies on.
        int iRet = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
            ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
        // A wrong echoed register count is shown as data rejected, the same as a write error
        // reply.
        if (iRet == 22)
        {
            myTask.m_Answer = "\tДанные отвергнуты\f";
            myTask.bClear = false;
            return 100;
        }

        if (iRet != 0)
            return iRet;

        // For every unit except 36, the unit text comes from the caller's Units list, matched by
        // ID.
        if (myTask.m_UnitsID != 36) // 36 = нет Спец_алгоритма
        {

            m_i = 0;

            while (m_i < Sp3DriverHelper.GetSize(Units))
            {
                if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, m_i).m_UnitsID)
                {
                    Unit = Sp3DriverHelper.GetAt(Units, m_i).m_sUnitsSI; // берем значения из Units Descr
                    break;
                }
                m_i++;
            }
            // The index reaches the count only when no entry matched, including when the list is
            // empty. Both return 6.
            if (m_i == Sp3DriverHelper.GetSize(Units))
            {
                return 6; // Единица измерения не найдена в таблице Units
            }


            iRet = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                          ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);

            if (iRet != 0)
                return iRet;
        }
        else
        {
            // SpecAlgoritm sets both Value and Unit and may rescale the value first.
            iRet = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                          ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);

            if (iRet != 0)
                return iRet;
        }

        // The finished row is tab, value, tab, unit, form feed. For example, 12.5 in м3 gives
        // "\t12.5\tм3\f".
        myTask.m_Answer = "\t" + Value + "\t" + Unit + "\f";
        myTask.bClear = false;

        return 0;

    }
    /// <summary>
    /// Builds a write request from the user's text. The comma is first replaced with a dot so that
    /// values typed with a comma decimal separator still parse. Converts values for the
    /// unit-selectable parameters back to the device units (m3, or m3/s for 1021) and turns dates
    /// into seconds for algorithm 5, then encodes the value big-endian for the format. The value as
    /// sent is stored in m_Answer for logging, and UnpackFormat parses it back to report the
    /// result.
    /// </summary>
    internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<Byte> Request, string NewValue)
    {
    // All parsing in this method, including the second parse in the format switch, reads this
    // edited text.
    NewValue = NewValue.Replace(",", ".");
    Byte cValue;
    ushort wValue;
    uint dwValue;
    float flValue;
    double dValue;


    switch (myTask.m_ParPar)
        {
        case 1006: // keep м3                                                
          // The entered unit is needed as the source of the conversion. The result is formatted
          // back to text because the format switch parses NewValue again.
          if((parameters.EquipTask.MeasureUnit == null) || !Sp3DriverHelper.Scanf(NewValue, out dValue)) 
            return 13; // Не удалось разобрать значение

          // 1006 is narrowed to float, matching its float read path. 1007 keeps double precision.
          NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubic));
            break;

        case 1007: // keep м3                        
            if ((parameters.EquipTask.MeasureUnit == null) || !Sp3DriverHelper.Scanf(NewValue, out dValue))
            return 13; // Не удалось разобрать значение
            NewValue = Sp3DriverHelper.Format(MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubic));

            break;

        case 1021:
            if ((parameters.EquipTask.MeasureUnit == null) || !Sp3DriverHelper.Scanf(NewValue, out dValue))
            return 13; // Не удалось разобрать значение
            NewValue = Sp3DriverHelper.Format((float)
                            MeasureUnitHelper.Convert(dValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.MeterCubicSecond));
          break;

        default:
        // Algorithm 5 shows a seconds count as a date, so a typed date is turned back into
        // seconds. NewValue becomes decimal text for the integer encoder.
        if (myTask.m_AlgorithmCode == 5) // Time -> Unixtime
        {

           if (!Sp3DriverHelper.Scanf(NewValue, out DateTime dwUnitTime))
                 return 13; // Не удалось разобрать значение

           dwValue = Sp3DriverHelper.DateToSecs(dwUnitTime);
           NewValue = dwValue.ToString();
        }

            break;
        }

        // Every frame built here starts with the function byte and then the register address from
        // m_ReadCode, high byte first.
        switch (myTask.m_Format)
        {
            case 1:
                // Multi-register write: the address, a count of 2 registers and a byte count of 4,
                // then the value. For example, ReadCode 0x1234 with 300 gives 10 12 34 00 02 04 00
                // 00 01 2C.
                Request.Add(0x10);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)myTask.m_ReadCode);
                Request.Add(0x00);
                Request.Add(0x02);
                Request.Add(0x04);
                if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                    return 13;
                // В СП3 числа считаются в формате Most significant byte first (big endian), знак учитывается.
                Request.Add((byte)(dwValue >> 24));
                Request.Add((byte)(dwValue >> 16));
                Request.Add((byte)(dwValue >> 8));
                Request.Add((byte)(dwValue));
                // UnpackFormat checks the echo and then reports this stored text as the written
                // value.
                myTask.m_Answer = dwValue.ToString(); // запись в лог
                break;
            case 32:
              Request.Add(0x10);
              Request.Add((byte)(myTask.m_ReadCode >> 8));
              Request.Add((byte)(myTask.m_ReadCode));
              Request.Add(0x00);
              Request.Add(0x02);
              Request.Add(0x04);
              if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                return 13;
              // В СП3 числа считаются в формате Most significant byte first (big endian), знак учитывается.
              Request.Add((byte)(dwValue >> 24));
              Request.Add((byte)(dwValue >> 16));
              Request.Add((byte)(dwValue >> 8));
              Request.Add((byte)(dwValue));
              myTask.m_Answer = dwValue.ToString(); // запись в лог
              break;
            case 3:
                Request.Add(0x10);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x02);
                Request.Add(0x04);
                if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                    return 13;
                // The bytes are reversed to put the most significant byte first, as in the integer
                // cases. For example, 1.0 is sent as 3F 80 00 00.
                Request.AddRange(BitConverter.GetBytes(flValue).Reverse());
                // The stored text is what the format 3 write branch of UnpackFormat parses back.
                myTask.m_Answer = Sp3DriverHelper.Format(flValue); // запись в лог
                break;
            case 5:
                // Single-register write: the address, then a 16-bit register value. A byte value
                // goes in the low byte behind a zero high byte.
                Request.Add(0x06);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                if (!Sp3DriverHelper.Scanf(NewValue, out cValue))
                    return 13;
                Request.Add(0x00);
                Request.Add(cValue);
                // No log text is stored here. UnpackFormat takes the byte from the echo instead.
                break;
            case 9:
                Request.Add(0x06);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                if (!Sp3DriverHelper.Scanf(NewValue, out wValue))
                    return 13;
                // Big-endian. For example, 500 is sent as 01 F4.
                Request.Add((byte)(wValue >> 8));
                Request.Add((byte)(wValue));

                break;

            // Every format listed, and any unlisted one, returns 38 before anything is added to
            // Request.
            case 2:
            case 4:
            case 6:
            case 8:
            case 10:
            case 12:
            case 13:
            case 14:

            case 15:
            case 16:
            default:
                return 38; // Формат не поддерживается для записи данных
        }

        return 0;


    }
    /// <summary>
    /// Builds the read frame: function 0x03 or 0x04 by format, the address from m_ReadCode, then
    /// the register count. The count is 2 for 32-bit values, 1 for byte and short values, 4 for
    /// formats 17, 24 and 31, and 10 for format 30. Archive formats 15 and 16 send either a
    /// one-byte header request or a 0x41 frame. An unknown format returns 2.
    /// </summary>
    internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<Byte> Request)
    {
        switch (myTask.m_Format)
        {
            case 1: //Unsigned Little (U)
            case 3: //Float (F)


                // For example, ReadCode 0x0100 gives 03 01 00 00 02.
                Request.Add(0x03);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x02);
                break;
            case 2: //Unsigned Little (DU)
            case 4: //Float (DF)
            case 32: //Unsigned Little (DU)
              Request.Add(0x04);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x02);
                break;
            case 5: //Byte (U)
            case 7: //Byte (DU)
            case 9: //Unsigned Short  (U)
            case 11: //Unsigned Short (DU)
                Request.Add(0x03);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x01);
                break;
            case 6: //Byte (U)
            case 8: //Byte (DU)
            case 10: //Unsigned Short  (U)
            case 12: //Unsigned Short (DU)
                Request.Add(0x04);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x01);
                break;
            case 13:  //(CC)
                // 17 is 0x11, the code CheckAnswer expects back for format 13.
                Request.Add(17);
                break;
            case 14:  //(C)
                Request.Add(0x03);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x02);
                break;
            case 15://(C)
                // A count of -1 means no count was given, and the request is refused with 39.
                if (myTask.m_mLen == -1)
                {
                    return 39; // "Не указано колличество записей в запросе"
                }

                // With no count and no start, only the header is requested, and UnpackAnswer
                // answers it with FillStruct.
                if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
                {
                    Request.Add(0x11);
                    break;
                }

                // Archive-by-time frame: 0x41, the address, 00 01 01, then second, minute, hour,
                // day and month of taskTime, and a one-byte year.
                Request.Add(0x41);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x01);
                Request.Add(0x01);

                Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
                Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
                Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
                Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
                Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
                // A year of 2000+N is sent as N, and a year of 1900+N between 1970 and 1999 is
                // also sent as N.
                int year = Sp3DriverHelper.GetYear(myTask.taskTime);
                if (year >= 1970 && year <= 1999)
                    Request.Add((byte)(year - 1900));
                if (year >= 2000)
                    Request.Add((byte)(year - 2000));
                // This test comes after the five time bytes are added, so the caller gets 40 with
                // those bytes already in Request.
                if (year < 1970)
                    return 40; // "Дата не может быть меньше 1970 года"
                break;
            // Archive-by-index frame: 0x41, the address, 00 01 00, then m_mStart high and low. For
            // example, index 5 gives 00 05. UnpackAnswer writes the same index as the first
            // column.
            case 16:{ //(DU) +(C)
            if (myTask.m_mLen == -1)
            {
                return 39; // "Не указано колличество записей в запросе"
            }

            if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
            {
                Request.Add(0x11);
                break;
            }

            Request.Add(0x41);
            Request.Add((byte)(myTask.m_ReadCode >> 8));
            Request.Add((byte)(myTask.m_ReadCode));
            Request.Add(0x00);

            Request.Add(0x01);
            Request.Add(0x00);
            Request.Add((byte)(myTask.m_mStart >> 8));
            Request.Add((byte)(myTask.m_mStart));
            break;
            }
            case 17://Read Ver(C)
                Request.Add(0x03);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                // Four registers, so 8 bytes of version data come back.
                Request.Add(0x04);
                break;
            case 30: //Unsigned Little (U)
                Request.Add(0x03);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                // 0x0A asks for ten registers.
                Request.Add(0x0A);
                break;
            case 31: //Unsigned Little (DF)
                Request.Add(0x04);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                Request.Add(0x04);
                break;
            case 24: //DoubleFloat (DF)
                Request.Add(0x04);
                Request.Add((byte)(myTask.m_ReadCode >> 8));
                Request.Add((byte)(myTask.m_ReadCode));
                Request.Add(0x00);
                // Four registers give the 8 bytes that the format 24 branch of UnpackFormat reads
                // from bytes 2–9.
                Request.Add(0x04);
                break;
            default:
                return 2;
        }

        return 0;
    }

}
