/*
 * Builds read and write requests for one device family and turns its replies into text answers.
 * FillRequestRead and FillRequestWrite append request bytes chosen by the task's m_Format.
 * UnpackAnswer then runs CheckAnswer on the reply's leading function code, UnpackFormat to place a
 * typed value in one of its ref locals, and Algoritm or SpecAlgoritm to render it. The result goes
 * to myTask.m_Answer as tab, value, tab, unit and form feed, with bClear cleared wherever m_Answer
 * is set. Formats 5 and 6 read one value at a two-byte address, 30 asks for a count of 7, 13 sends
 * the lone byte 0x11 and gets text, and only format 5 can be written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers.ObvaTo3;

internal class Sp3Driver_GallezaControl : Sp3Driver {
    /// <summary>
    /// The expected first byte is the request's function code: 3 for reads, 6 for format 5 writes,
    /// 16 for format 30 writes and 17 for format 13.
    /// </summary>
    private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart) {
        // Every check needs the function byte and the byte after it, so shorter replies are
        // rejected first.
        if (Sp3DriverHelper.GetSize(Answer) < 2) {
            return (int) ErrorEnum.InvalidAnswer;
        }

        byte code;
        switch (iFormat) {
            case 5:
                if (iFlag == 0) {
                    code = 3;
                } else {
                    code = 6;
                }
                break;
            case 6:
                code = 3;
                break;
            case 30:
                if (iFlag == 0) {
                    code = 3;
                } else {
                    code = 16;
                }

                break;
            case 13:
                code = 17;
                break;
            default:
                return (int) ErrorEnum.FormatDisabled;
        }

        if (Sp3DriverHelper.GetAt(Answer, 0) == code) {
            return (int) ErrorEnum.Ok;
        }

        // The expected code with bit 0x80 set marks a refusal whose second byte gives the reason:
        // 3 maps to ErrorAccessing and any other value to ErrorParametr, so 0x86 0x02 after a
        // format 5 write gives ErrorParametr.
        if (Sp3DriverHelper.GetAt(Answer, 0) == (code | 0x80)) {
            code = Sp3DriverHelper.GetAt(Answer, 1);
            if (code == 3) {
                return (int)ErrorEnum.ErrorAccessing;
            }

            return (int) ErrorEnum.ErrorParametr;
        }

        // Any other first byte means the reply does not answer this request.
        return (int) ErrorEnum.UnknownAnswer;
    }

    /// <summary>
    /// Decodes the reply into one of the ref value slots and sets iDataType to name that slot; the
    /// other slots keep their values.
    /// </summary>
    private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
        ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
        ClientTask myTask, byte[] Answer, ref int iFlagReadWrite) {
        switch (myTask.m_Format) {
            case 5:
                if (iFlagReadWrite == 0) {
                    // In a read reply byte 1 must equal 2, and only the low data byte at index 3
                    // is kept.
                    if (Sp3DriverHelper.GetSize(Answer) < 4) {
                        return (int) ErrorEnum.InvalidAnswer;
                    }

                    if (Sp3DriverHelper.GetAt(Answer, 1) != 2) {
                        return (int) ErrorEnum.ErrorParametrsInAnswer;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 3);
                } else {
                    // A write reply echoes the address in bytes 1 and 2, which must equal
                    // m_ReadCode, and carries the written value's low byte at index 4.
                    if (Sp3DriverHelper.GetSize(Answer) < 5) {
                        return (int) ErrorEnum.InvalidAnswer;
                    }

                    if (((Sp3DriverHelper.GetAt(Answer, 1) << 8) | Sp3DriverHelper.GetAt(Answer, 2)) !=
                        myTask.m_ReadCode) {
                        return (int) ErrorEnum.ErrorAccessing;
                    }

                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    bValue = Sp3DriverHelper.GetAt(Answer, 4);
                }

                break;
            case 0x06:
                // Format 6 is read-only and decodes like a format 5 read.
                if (Sp3DriverHelper.GetSize(Answer) < 4) {
                    return (int) ErrorEnum.InvalidAnswer;
                }

                if (Sp3DriverHelper.GetAt(Answer, 1) != 2) {
                    return (int) ErrorEnum.ErrorParametrsInAnswer;
                }

                iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                bValue = Sp3DriverHelper.GetAt(Answer, 3);
                break;
            case 30:
                if (iFlagReadWrite == 0) {
                    // The value is the 32-bit integer in bytes 8 to 11 plus the float in bytes 12
                    // to 15, each reversed so that on a little-endian host the first byte is the
                    // most significant: 00 00 00 05 and 3F 00 00 00 give 5 + 0.5 = 5.5.
                    iDataType = Sp3DriverDataTypeEnum.t8_Double;
                    dValue = BitConverter.ToInt32(Answer.Skip(8).Take(4).Reverse().ToArray(),
                        0);
                    dValue += BitConverter.ToSingle(Answer.Skip(12).Take(4).Reverse().ToArray(),
                        0);
                } else {
                    // Format 30 replies to writes are not decoded.
                    return (int) ErrorEnum.FormatDisabled;
                }

                break;
            case 13:
                if (Sp3DriverHelper.GetSize(Answer) < 2) {
                    return (int) ErrorEnum.InvalidAnswer;
                }

                // The reply to function 0x11 is code page 1251 text from byte 2 up to the first
                // zero byte, or to the end of the reply.
                iDataType = Sp3DriverDataTypeEnum.t7_String;
                strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
                break;
            default:
                return (int) ErrorEnum.FormatDisabled;
        }

        return (int) ErrorEnum.Ok;
    }

    /// <summary>
    /// Renders the slot named by iDataType as text. Floats and doubles use up to 7 significant
    /// digits and the invariant culture, so the separator is always a point: 5.5 gives 5.5 and
    /// 123456789 gives 1.234568E+08.
    /// </summary>
    private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue,
        ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
        ClientTask myTask, ref int iFlagReadWrite, ref string Value) {
        switch (iDataType) {
            case Sp3DriverDataTypeEnum.t1_DWORD:
                Value = dwValue.ToString();
                break;
            case Sp3DriverDataTypeEnum.t2_FLOAT:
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
                Value = dValue.ToString("G7", CultureInfo.InvariantCulture);
                break;
            default:
                return (int) ErrorEnum.UnknownFormatData;
        }

        return (int) ErrorEnum.Ok;
    }

    /// <summary>
    /// Handles units ID 36. Parameters 1001, 1003 and 1102 succeed with Value and Unit left empty,
    /// so the answer is only the tab and form-feed separators, and any other parameter gives
    /// UnknownNameParametr.
    /// </summary>
    private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue,
        ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue,
        ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit) {
        switch (myTask.m_ParPar) {
            case 1001:
            case 1003:
            case 1102:
                return (int) ErrorEnum.Ok;
        }

        return (int) ErrorEnum.UnknownNameParametr;
    }

    /// <summary>
    /// Checks, decodes and formats a reply, then writes the text answer into myTask; failures other
    /// than a refusal are returned without touching m_Answer.
    /// </summary>
    internal override int UnpackAnswer(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer,
        List<UnitsDescription> Units, int iFlagReadWrite) {
        var iDataType = Sp3DriverDataTypeEnum.t0_Unknown;

        uint dwValue = 0;
        float flValue = 0;
        byte bValue = 0;
        sbyte chValue = 0;
        ushort wValue = 0;
        short shValue = 0;
        string strValue = "";
        double dValue = 0;
        int i;
        string Value = "";
        string Unit = "";

        var iError = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);
        // A refusal becomes a readable answer: on a read the function counts as unsupported, and
        // on a write the data as rejected, so 0x86 0x02 after a write gives AttemptUnload.
        if (iError == (int) ErrorEnum.ErrorParametr) {
            if (iFlagReadWrite == 0) {
                myTask.m_Answer = "\tФункция не поддерживается" + '\f';
                myTask.bClear = false;
                return (int) ErrorEnum.FunctionNotSupported;
            }

            myTask.m_Answer = "\tДанные отвергнуты" + '\f';
            myTask.bClear = false;
            return (int) ErrorEnum.AttemptUnload;
        } else if (iError != (int) ErrorEnum.Ok) {
            return iError;
        }

        iError = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
            ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
        if (iError == (int) ErrorEnum.NotAnswerRequest) {
            myTask.m_Answer = "\tДанные отвергнуты" + '\f';
            myTask.bClear = false;
            return (int) ErrorEnum.AttemptUnload;
        } else if (iError != (int) ErrorEnum.Ok) {
            return iError;
        }

        // Units ID 36 skips the units table and goes to SpecAlgoritm.
        if (myTask.m_UnitsID != 36) {
            // Linear search for the task's units; an index equal to the list size after the loop
            // means no entry matched.
            for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++) {
                if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID) {
                    Unit = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
                    break;
                }
            }

            if (i == Sp3DriverHelper.GetSize(Units)) {
                return (int) ErrorEnum.UnknownInputUnits;
            }

            iError = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue,
                ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);

            if (iError != (int) ErrorEnum.Ok) {
                return iError;
            }
        } else {
            iError = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue,
                ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref Unit);
            if (iError != (int) ErrorEnum.Ok) {
                return iError;
            }
        }

        myTask.m_Answer = "\t" + Value + "\t" + Unit + '\f';
        myTask.bClear = false;
        return (int) ErrorEnum.Ok;
    }

    internal override int FillRequestWrite(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask,
        UzelDesc myUzel, List<byte> Request, string NewValue) {
        // Decimal commas become points before parsing.
        NewValue = NewValue.Replace(",", ".");
        // Only format 5 is writable. The request is function 0x06, the address high byte then low
        // byte, a zero byte and the one-byte value, so m_ReadCode 0x0102 and value 7 give 06 01 02
        // 00 07.
        if (myTask.m_Format == 5) {
            Request.Add(0x06);
            Request.Add((byte) (myTask.m_ReadCode >> 8));
            Request.Add((byte) (myTask.m_ReadCode));
            byte Value;
            // A value that does not parse as a byte fails with ErrorTypeParametr before the last
            // two bytes are added, leaving the first three in Request.
            if (!Sp3DriverHelper.Scanf(NewValue, out Value)) {
                return (int) ErrorEnum.ErrorTypeParametr;
            }

            Request.Add(0);
            Request.Add(Value);
        } else {
            return (int) (ErrorEnum.UnknownNumberParametr);
        }

        return (int) ErrorEnum.Ok;
    }

    internal override int FillRequestRead(ObvaTo.Data.Transport.EquipManagerParams parameters, ClientTask myTask,
        UzelDesc myUzel, List<byte> Request) {
        // Bytes are appended to whatever Request already holds; formats 5 and 6 ask for a count of
        // 1 at m_ReadCode, and format 30 for a count of 7.
        switch (myTask.m_Format) {
            case 5:
            case 6:
                Request.Add(0x03);
                Request.Add((byte) (myTask.m_ReadCode >> 8));
                Request.Add((byte) (myTask.m_ReadCode));
                Request.Add(0);
                Request.Add(1);
                break;
            case 30:
                Request.Add(0x03);
                Request.Add((byte) (myTask.m_ReadCode >> 8));
                Request.Add((byte) (myTask.m_ReadCode));
                Request.Add(0);
                Request.Add(0x07);
                break;
            case 13:
                // Format 13 sends only the function byte 0x11, which CheckAnswer expects back as
                // code 17.
                Request.Add(0x11);
                break;
            default:
                return (int) (ErrorEnum.FormatDisabled);
        }

        return (int) ErrorEnum.Ok;
    }
}
