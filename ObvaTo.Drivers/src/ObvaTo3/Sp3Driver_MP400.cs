/*
 * Builds MP400 request frames from a client task and turns device replies into the task's answer
 * text for the SP3 driver family; each method returns an integer code, with 0 meaning success.
 * FillRequestRead and FillRequestWrite append bytes to the caller's request list, with a layout
 * chosen by the task's format code. UnpackAnswer calls UnpackFormat to catch fixed reply markers
 * or decode the payload, looks up the task's unit, then calls Algoritm to scale or format the
 * value. Tasks with parameter 1100 run in two stages. A rejected stage-0 read sets iStage to 1, so
 * the next read request sends a different fixed command.
 */
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using DevExpress.Xpo;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Globalization;
using ObvaTo;

namespace ObvaTo.Drivers.ObvaTo3
{
    class Sp3Driver_MP400 : Sp3Driver
    {
		// Разбор прошел без ошибки (как 0 в остальных UnpackFormat драйверов СП3)
		const int UNIT_NOERR = 0;

		// Кодовые страницы текста ответов прибора
		static class TextFile
		{
			internal const int CodePage866 = 866;
			internal const int CodePage1251 = 1251;
		}

		/// <summary>
		/// Decodes a reply into one of the ref slots and sets iDataType to say which slot holds the
		/// value. On success every path sets iDataType to t7_String, t5_UShort or t3_BYTE. Text
		/// markers are checked before the format code, and the first match wins.
		/// </summary>
		int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
        {
			// The payload runs from the second byte up to, but not including, the last byte, and
			// stops at the first zero. For example, if GetSize reports 6 for bytes
			// [L,'A','B',0,'C',X], then Skip(1) and Take(4) give 'A','B',0,'C', and TakeWhile
			// leaves "AB".
			string str = StringHelper.StringFromBytes(TextFile.CodePage866,
				Answer.Skip(1).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0).ToArray());

			// These three markers return 22, which UnpackAnswer treats as a rejection rather than
			// as a decode failure.
			if (str.IndexOf("Не понимаю такое") != -1)
			{
				return 22;
			}
			if (str.IndexOf("Not implemented") != -1)
			{
				return 22;
			}
			if (str.IndexOf("Недопустимо") != -1)
			{
				return 22;
			}

			// These three markers still succeed, but the device text is replaced by a fixed
			// string.
			if (str.IndexOf("Слишком много") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Слишком мало") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Низзя") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			// These status texts are passed to the caller verbatim as the value.
			if (str.IndexOf("Сброс Watch Dog") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("MP400") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Калибровка") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Ошибка Кр") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}


			// The same payload is decoded again with code page 1251 and run through the same
			// checks, so a marker is recognised in either encoding.
			str = StringHelper.StringFromBytes(TextFile.CodePage1251,
				Answer.Skip(1).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0).ToArray());

			if (str.IndexOf("Не понимаю такое") != -1)
			{
				return 22;
			}
			if (str.IndexOf("Not implemented") != -1)
			{
				return 22;
			}
			if (str.IndexOf("Недопустимо") != -1)
			{
				return 22;
			}

			if (str.IndexOf("Слишком много") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Слишком мало") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Низзя") != -1)
			{
				strValue = "Недопустимое значение";
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Сброс Watch Dog") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("MP400") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Калибровка") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}
			if (str.IndexOf("Ошибка Кр") != -1)
			{
				strValue = str;
				iDataType = Sp3DriverDataTypeEnum.t7_String;
				return UNIT_NOERR;
			}

			// Only replies that contain none of the markers reach the format-specific decoding.
			switch (myTask.m_Format)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 6:
				case 7:
                case 9:
				case 10:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 4;
                    iDataType = Sp3DriverDataTypeEnum.t7_String;
					// Text formats are always decoded with code page 866, even if the markers
					// above were checked in both encodings.
					strValue = StringHelper.StringFromBytes(TextFile.CodePage866, Answer.Skip(1).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0).ToArray());
					break;
                // The character at payload position i sets bit i-1 when it is '1', and decoding
                // stops at a zero byte. For example, "101" sets bits 0 and 2, so wValue is 5.
                case 17: // байтовая маска
                    if (Sp3DriverHelper.GetSize(Answer) < 2)
                        return 4;
                    iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                    wValue = 0;
                    for (int i = 1; i < Sp3DriverHelper.GetSize(Answer) - 1; i++)
                    {
						if (Sp3DriverHelper.GetAt(Answer, i) == 0) break;
                        if (Sp3DriverHelper.GetAt(Answer, i) == (byte)'1')
                            wValue |= (UInt16)(1 << (i - 1));
                    }
                    break;
                case 5:
                    iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                    // iDataType is set before the size check, but a reply shorter than 3 bytes
                    // still returns 4.
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
                        return 4;
					// The first payload byte is taken as the raw value, not parsed as text.
					bValue = Sp3DriverHelper.GetAt(Answer, 1);
                    break;
                default:
                    // Code 2 means the format code has no decoding here; FillRequestRead and
                    // FillRequestWrite return the same code.
                    return 2;
            }
            return UNIT_NOERR;
        }
		/// <summary>
		/// Turns the decoded value into the answer text. Algorithm codes 1 and 6 parse strValue and
		/// rescale it, so they ignore iDataType. Any other code formats the slot that iDataType
		/// selects.
		/// </summary>
		int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref UInt32 dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, 
            ref UInt16 wValue, ref Int16 shValue, ref string strValue, ref double dValue, 
            ClientTask myTask, ref int iFlagReadWrite, ref string Value)
        {
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    // Code 10 is returned when the text does not parse as a byte. Multiplying by
                    // 10 is done in int, so "255" becomes 2550 without wrapping.
                    if (!Sp3DriverHelper.Scanf(strValue, out bValue))
						return 10;
                    Value = (bValue * 10).ToString();
                    break;
                case 6:
                    // Code 6 divides by 10, so "123" becomes "12.3". The invariant culture keeps a
                    // dot as the decimal separator.
                    if (!Sp3DriverHelper.Scanf(strValue, out flValue))
						return 10;
					Value = (flValue / 10f).ToString("G7", CultureInfo.InvariantCulture);
					break;
                default:
                    switch (iDataType)
                    {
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
							// Code 9 is returned for t0_Unknown, but UnpackFormat sets a known
							// type on every successful path.
							return 9;
					}
                    break;
            }
            return UNIT_NOERR;
        }
        /// <summary>
        /// Entry point for a reply. On success it writes "\tvalue\tunit\f" into m_Answer. bClear is
        /// set on each path that returns 0, 100 or 101; other error codes return without touching
        /// the task.
        /// </summary>
        internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
        {
			Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
			UInt32 dwValue = 0;
			float flValue = 0;
			byte bValue = 0;
			sbyte chValue = 0;
			UInt16 wValue = 0;
			Int16 shValue = 0;
			string strValue = "";
			double dValue = 0;
			int err, i;
			string str = "";
			string Value = "";

			err = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
			if (err != UNIT_NOERR)
			{
				if (err == 22)
				{
					// For a write, a rejection becomes the answer text with code 100. For a
					// stage-0 read of parameter 1100, it advances to stage 1 and returns 0 without
					// writing m_Answer. Any other rejection gives code 101.
					if (iFlagReadWrite == 1)
					{
						myTask.m_Answer = "\tДанные отвергнуты\u000C";
						myTask.bClear = false;
						return 100;
					}
					else if (myTask.m_ParPar == 1100 && myTask.iStage == 0)
					{
						myTask.bClear = true;
						myTask.iStage = 1;
					}
					else
					{
						myTask.m_Answer = "\tФункция не поддерживается\u000C";
						myTask.bClear = false;
						return 101;
					}
					return UNIT_NOERR;
				}
				else
				{
					return err;
				}
			}

			// Linear search for the task's unit; the first matching ID supplies the unit text.
			for (i = 0; i < Sp3DriverHelper.GetSize(Units); i++)
			{
				if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, i).m_UnitsID)
				{
					str = Sp3DriverHelper.GetAt(Units, i).m_sUnitsSI;
					break;
				}
			}
			// The loop leaves i equal to the list size only when no unit matched, including an
			// empty list, so code 6 is returned before any value is formatted.
			if (i == Sp3DriverHelper.GetSize(Units))
			{
				return 6;
			}

			err = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
			if (err != UNIT_NOERR)
            {
                return err;
            }
			myTask.m_Answer = "\t" + Value + "\t" + str + "\u000C";
			myTask.bClear = false;
			return UNIT_NOERR;
		}
        /// <summary>
        /// Appends a write frame to Request: an optional five-byte zero prefix, then a leading
        /// count byte, the write code and a format-specific body. Algorithm codes 1 and 6 reverse
        /// the scaling that Algoritm applies on read.
        /// </summary>
        internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
        {
            // Code 38 is returned before anything is appended, so Request stays unchanged.
            if (myTask.m_WriteCode == 0xff)
			{
				return 38;
			}
            // Group types 12, 13 and 14 get five zero bytes before the frame; FillRequestRead adds
            // the same prefix.
            if (myUzel.swGrType == 12 || myUzel.swGrType == 13 || myUzel.swGrType == 14)
            {
                Request.Add(0x00);
                Request.Add(0x00);
                Request.Add(0x00);
                Request.Add(0x00);
                Request.Add(0x00);
            }
            // A value typed with a decimal comma reaches the parsers with a dot.
            NewValue = NewValue.Replace(",", ".");
            switch (myTask.m_AlgorithmCode)
            {
                case 1:
                    if (!Sp3DriverHelper.Scanf(NewValue, out UInt32 dw))
                        return 13;
                    // Integer division truncates, so "255" is sent as "25".
                    NewValue = (dw / 10).ToString();
                    break;
                case 6:
                    // The upper bound keeps the scaled value at or below 255, the largest byte,
                    // which the byte formats below must parse.
                    if (!Sp3DriverHelper.Scanf(NewValue, out float fl) || fl < 0 || fl > 25.54)
                        return 13;
					// Adding 0.5 rounds to the nearest tenth. For example, 12.3 gives 123.5, which
					// truncates to 123.
					Int32 i = (Int32)(Math.Abs(fl * 10 + 0.5));
					NewValue = i.ToString();
					break;
            }
            switch (myTask.m_Format)
            {
				// The count byte is the text length plus 4. For "12" it is 6, followed by the
				// write code, the text bytes and a terminating zero.
				case 1:
					// Ввод текста
					Request.Add((byte)(NewValue.Length + 4));
					Request.Add((byte)myTask.m_WriteCode);
					Request.AddRange(StringHelper.ToBytesDos(NewValue));
					Request.Add(0);
					break;
				case 2:
				case 9:
					Request.Add((byte)(NewValue.Length + 5));
					Request.Add((byte)myTask.m_WriteCode);
					Request.Add((byte)myTask.m_CanCode);
					Request.AddRange(StringHelper.ToBytesDos(NewValue));
					Request.Add(0);
					break;
				// Formats 4 to 7 and 14 parse the value as a single byte, and code 13 is returned
				// if it does not fit.
				case 4:
					Request.Add(4);
					Request.Add((byte)myTask.m_WriteCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out byte b))
						return 13;
					Request.Add(b);
					break;
				case 5:
				case 7:
					Request.Add(5);
					Request.Add((byte)myTask.m_WriteCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out b))
						return 13;
					Request.Add(b);
					Request.Add(0);
					break;
				case 6:
					Request.Add(6);
					Request.Add((byte)myTask.m_WriteCode);
					Request.Add((byte)myTask.m_CanCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out b))
						return 13;
					Request.Add(b);
					Request.Add(0);
					break;
				// Formats 12 and 15 send no value bytes at all; NewValue is ignored.
				case 12:
					Request.Add(4);
					Request.Add((byte)myTask.m_WriteCode);
					Request.Add((byte)myTask.m_CanCode);
					break;
				case 14:
					Request.Add(6);
					Request.Add((byte)myTask.m_WriteCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out b))
						return 13;
					Request.Add(b);
					Request.Add(0xff);
					Request.Add(0);
					break;
				case 15:
					Request.Add(6);
					Request.Add((byte)myTask.m_WriteCode);
					Request.Add((byte)myTask.m_CanCode);
					Request.Add(0xff);
					Request.Add(0);
					break;
				// Same layout as format 2, except that the fixed byte 1 takes the place of the CAN
				// code.
				case 16:
					// Ввод текста
					Request.Add((byte)(NewValue.Length + 5));
					Request.Add((byte)myTask.m_WriteCode);
					Request.Add(1);
					Request.AddRange(StringHelper.ToBytesDos(NewValue));
					Request.Add(0);
					break;
				default:
					return 2;
            }
            return UNIT_NOERR;
        }
        /// <summary>
        /// Appends a read frame: an optional zero prefix, a count byte, a command byte and one more
        /// byte. Parameter 1100 uses fixed commands chosen by stage, and every other task uses its
        /// format code.
        /// </summary>
        internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
        {
            // This check comes before the parameter-1100 branch, so the fixed-command stages also
            // need a read code other than 0xff.
            if (myTask.m_ReadCode == 0xff)
			{
				return 39;
			}
			if (myUzel.swGrType == 12 || myUzel.swGrType == 13 || myUzel.swGrType == 14)
			{
				Request.Add(0x00);
				Request.Add(0x00);
				Request.Add(0x00);
				Request.Add(0x00);
				Request.Add(0x00);
			}
			// Stage 0 is sent until UnpackAnswer sees a rejection for it and sets iStage to 1.
			if (myTask.m_ParPar == 1100 && myTask.iStage == 0)
			{
				Request.Add(4);
				Request.Add(0x4F);
				Request.Add(0);
				return UNIT_NOERR;
			}
			if (myTask.m_ParPar == 1100 && myTask.iStage == 1)
			{
				Request.Add(4);
				Request.Add(0x46);
				Request.Add(0);
				return UNIT_NOERR;
			}
			switch (myTask.m_Format)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 11:
                case 14:
                case 17:
					Request.Add(4);
                	Request.Add((byte)myTask.m_ReadCode);
					Request.Add((byte)myTask.m_CanCode);
					break;
                case 9:
                    Request.Add(5);
                    Request.Add((byte)myTask.m_ReadCode);
                    Request.Add((byte)myTask.m_CanCode);
                    Request.Add(0);
					break;
                // Format 10 sends a fixed command and ignores the task's read code.
                case 10:
                    Request.Add(4);
                    Request.Add(0x43);
                    Request.Add(0);
                    break;
                // Format 16 sends zero in place of the CAN code.
                case 16:
					Request.Add(4);
					Request.Add((byte)myTask.m_ReadCode);
					Request.Add(0);
					break;
				default:
					return 2;
            }
            return UNIT_NOERR;
        }
    }
}
