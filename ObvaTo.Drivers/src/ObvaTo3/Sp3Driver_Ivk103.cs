/*
 * Builds request frames for one family of devices and turns their byte replies into answer text on
 * a ClientTask, one cell per value, each cell a tab, the text and a form feed. FillRequestRead and
 * FillRequestWrite append command bytes chosen by the task's m_Format. UnpackAnswer takes the
 * reply: it checks the header with CheckAnswer, decodes single values through UnpackFormat and
 * then Algoritm or SpecAlgoritm, or lays out archive records using GetDateForAnswer,
 * GetValueFromAnswer and the arcStructure tables. When m_mLen and m_mStart are both 0, an archive
 * request becomes an enquiry, and its reply yields the column header from FillStruct. Format 18
 * takes two exchanges, tracked by myTask.iStage, and keeps both replies in the task's
 * pVerificationBuffer.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using System.Linq;

namespace ObvaTo.Drivers.ObvaTo3
{
	/// <summary>
	/// Sp3Driver variant whose behaviour is chosen mainly by myTask.m_Format, and for archive
	/// layouts and unit scaling by myTask.m_ParPar. Its only instance state is the arcStructure
	/// table, which no method here writes to.
	/// </summary>
	class Sp3Driver_Ivk103 : Sp3Driver
	{
		/// <summary>
		/// Writes the column header for an archive format into myTask.m_Answer. Formats 15, 18 and
		/// 20 pick a row of arcStructure by m_ParPar: 1500 or 1503 gives 0, 4 or 2, and anything
		/// else gives 1, 5 or 3. One cell per entry name is then appended. Formats 23 and 24 get
		/// fixed headers, and any other format gets a single fixed column. UnpackAnswer calls this
		/// right after FillVersionGalleza on an enquiry reply.
		/// </summary>
		private void FillStruct(ClientTask myTask)
		{
			int Index;

			switch (myTask.m_Format)
			{
				case 15:
				{
					if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
						Index = 0;
					else
						Index = 1;

					break;
				}
				case 18:
				{
					if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
						Index = 4;
					else
						Index = 5;

					break;
				}
				case 20:
				{
					if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
						Index = 2;
					else
						Index = 3;

					break;
				}
				case 23:
					// These fixed headers overwrite m_Answer, while the loop below appends to
					// whatever it already holds.
					myTask.m_Answer = "	ДатаВремяО\f	Канал\f	Ошибка\f";
					return;
				case 24:
					myTask.m_Answer = "	ДатаВремяР\f	Режим\f";
					return;
				default:
					myTask.m_Answer = "	Действие\f";
					return;
			}

			// An entry with an empty name ends the header early. UnpackAnswer uses the same stop
			// rule when it fills the values, which keeps header and value columns in step.
			for (int i = 0; i < arcStructure[Index].Length; i++)
			{
				if ("" == arcStructure[Index][i].ParamName) break;

				string NameParam = arcStructure[Index][i].ParamName;
				myTask.m_Answer += "	";
				myTask.m_Answer += NameParam;
				myTask.m_Answer += "\f";
			}
		}

		/// <summary>
		/// Checks the first reply byte for single-value formats. The expected command depends on
		/// iFormat and, for formats that can be read or written, on iFlag, where 0 means a read:
		/// format 5 expects cRead4 on a read and cWrite2 on a write. Replies shorter than 2 bytes
		/// give m_Err_Len, and formats with no case give m_Err_Format.
		/// </summary>
		private int CheckAnswer(int iFormat, byte[] Answer, int iFlag,
			int m_mLen, int m_mStart)
		{
			if (Sp3DriverHelper.GetSize(Answer) < 2)
				return (int)ErrorEnums.m_Err_Len;

			byte bAnswer;
			switch (iFormat)
			{
				case 1:
				case 3:
				case 14:
				{
					// Writes for formats 1, 3 and 14 are acknowledged with cWrite4, the command
					// FillRequestWrite sends for them.
					if (iFlag == 0)
						bAnswer = (byte)ComEnums.cRead4;
					else
						bAnswer = (byte)ComEnums.cWrite4;
					break;
				}
				case 2:
				case 4:
				case 6:
				case 8:
				case 10:
				case 12:
					bAnswer = (byte)ComEnums.cGetRA4;
					break;
				case 5:
				case 7:
				case 9:
				case 11:
				{
					if (iFlag == 0)
						bAnswer = (byte)ComEnums.cRead4;
					else
						bAnswer = (byte)ComEnums.cWrite2;
					break;
				}
				case 13:
					bAnswer = (byte)ComEnums.cEnquiry;
					break;
				case 15:
				case 16:
				case 18:
				{
					// Both values 0 is the enquiry form of an archive request in FillRequestRead,
					// so the reply must carry cEnquiry rather than cGetArchiv.
					if ((m_mLen == 0) && (m_mStart == 0))
						bAnswer = (byte)ComEnums.cEnquiry;
					else
						bAnswer = (byte)ComEnums.cGetArchiv;
					break;
				}
				case 17:
				{
					if (iFlag == 0)
						bAnswer = (byte)ComEnums.cGetRA4;
					else
						bAnswer = (byte)ComEnums.cWrite4;
					break;
				}
				default:
					return (int)ErrorEnums.m_Err_Format;
			}

			// An exact match of the expected command byte is success.
			if (Sp3DriverHelper.GetAt(Answer, 0) == bAnswer)
				return (int)ErrorEnums.m_Err_Ok;

			// The same command with the cPositiveAnswer bit set carries an error code in byte 1.
			// e_IVK_Nodata becomes m_Err_NoData, and any other code becomes m_Err_PosAnswer;
			// UnpackAnswer turns both into answer text.
			if (Sp3DriverHelper.GetAt(Answer, 0) == (byte)((byte)bAnswer | (byte)ComEnums.cPositiveAnswer))
			{
				bAnswer = Sp3DriverHelper.GetAt(Answer, 1);
				if (bAnswer == (byte)ErrorIVK.e_IVK_Nodata)
					return (int)ErrorEnums.m_Err_NoData;
				else
					return (int)ErrorEnums.m_Err_PosAnswer;
			}

			// Any other first byte, including a different command, is reported as m_Err_NegAnswer.
			return (int)ErrorEnums.m_Err_NegAnswer;
		}
		
		/// <summary>
		/// Decodes a single-value reply into exactly one of the ref outputs and sets iDataType to
		/// tell Algoritm which one to print. Multi-byte fields are big-endian on the wire and are
		/// reversed before BitConverter reads them: reply bytes 2..5 of 00 00 01 2C give 300. On
		/// the write path (iFlagReadWrite not 0) the reply only echoes the request code and a
		/// result word. For formats 1, 3, 14 and 17 the reported value is parsed back from
		/// myTask.m_Answer, where FillRequestWrite stored the value it sent.
		/// </summary>
		private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue,
			ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue,
			ref short shValue, ref string strValue, ref double dValue,
			ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
		{
			ulong ulTemp;

			switch (myTask.m_Format)
			{
                case 1:
                    {
                        // On a read the value sits in reply bytes 2..5, so at least 6 bytes are
                        // required.
                        if (iFlagReadWrite == 0)
                        {
                            // "0x10 0032 0000 02 0004 xxxxxxxxh, CRC"
                            if (Sp3DriverHelper.GetSize(Answer) < 6)
                                return (int)ErrorEnums.m_Err_Len;

                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // "0x03 00 32 yy yy, CRC,     yy yy-result code=1234"
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (int)ErrorEnums.m_Err_Len;

                            // Bytes 1 and 2 form the big-endian request code (00 32 gives 0x32).
                            // It must equal m_ReadCode, otherwise m_Err_IDRequest is returned.
                            ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            if (ulTemp != (uint)myTask.m_ReadCode)
                                return (int)ErrorEnums.m_Err_IDRequest;

                            // проверка на соответствие ID в запросе ID в ответе
                            ulTemp = Sp3DriverHelper.GetAt(Answer, 3);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            // Bytes 3 and 4 form a result word that must be 2. Any other value
                            // returns m_Err_DataType, which UnpackAnswer reports as rejected data
                            // with m_Err_NoWrite.
                            if (ulTemp != 2)
                                return (int)ErrorEnums.m_Err_DataType;

                            iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                            // Parses the number that FillRequestWrite stored in m_Answer when it
                            // built the request. A parse failure gives m_Err_FormatValue.
                            if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
                                return (int)ErrorEnums.m_Err_FormatValue;
                        }
                        break;
                    }
                case 2:
                    {
                        // Same layout as the format 1 read, but for cGetRA4 replies, which have no
                        // read/write split here.
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return (int)ErrorEnums.m_Err_Len;

                        iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        break;
                    }
                case 3:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // "0x10 0032 0000 02 0004 xxxxxxxxh, CRC"
                            if (Sp3DriverHelper.GetSize(Answer) < 6)
                                return (int)ErrorEnums.m_Err_Len;

                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                            // The reversal makes reply bytes 3F 80 00 00 read as the IEEE single
                            // 1.0.
                            flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // "0x03 00 32 yy yy, CRC,     yy yy-result code=1234"
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (int)ErrorEnums.m_Err_Len;

                            ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            // Format 3 writes can run in stages. Stage 0 must echo m_ReadCode and
                            // any later stage m_WriteCode.
                            if (myTask.iStage == 0)
                            {
                                if (ulTemp != (uint)myTask.m_ReadCode)
                                    return (int)ErrorEnums.m_Err_IDRequest;
                            }
                            else
                            {
                                if (ulTemp != (uint)myTask.m_WriteCode)
                                    return (int)ErrorEnums.m_Err_IDRequest;
                            }
                            // проверка на соответствие ID в запросе ID в ответе
                            ulTemp = Sp3DriverHelper.GetAt(Answer, 3);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            if (ulTemp != 2)
                                return (int)ErrorEnums.m_Err_DataType;

                            iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                            if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
                                return (int)ErrorEnums.m_Err_FormatValue;
                        }
                        break;
                    }
                case 4:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 6)
                            return (int)ErrorEnums.m_Err_Len;

                        iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
                        flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                        break;
                    }
                case 5:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // "0x10 0031 0000 01 0001 33h, CRC"
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (int)ErrorEnums.m_Err_Len;

                            // Two-byte reads must have 2 in byte 1, or m_Err_DataLength is
                            // returned. Only byte 3 becomes the byte value; byte 2 is not read.
                            if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                                return (int)ErrorEnums.m_Err_DataLength;

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            bValue = Sp3DriverHelper.GetAt(Answer, 3);
                        }
                        else
                        {
                            // "0x03 00 32 yy yy, CRC,     yy yy-result code=1234"
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (int)ErrorEnums.m_Err_Len;

                            ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            if (ulTemp != (uint)myTask.m_ReadCode)
                                return (int)ErrorEnums.m_Err_IDRequest;

                            iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                            // In the write echo the byte value is taken from byte 4, the low byte
                            // of the result word. Unlike formats 1 and 3, no check that the word
                            // equals 2 is made.
                            bValue = Sp3DriverHelper.GetAt(Answer, 4);
                        }
                        break;
                    }
                case 6:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (int)ErrorEnums.m_Err_Len;

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return (int)ErrorEnums.m_Err_DataLength;

                        iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
                        bValue = Sp3DriverHelper.GetAt(Answer, 3);
                        break;
                    }
                case 9:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // "0x10 0031 0000 01 0001 33h, CRC"
                            if (Sp3DriverHelper.GetSize(Answer) < 4)
                                return (int)ErrorEnums.m_Err_Len;

                            if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                                return (int)ErrorEnums.m_Err_DataLength;

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                            // Bytes 2..3 reversed give the unsigned 16-bit value, so 01 2C gives
                            // 300.
                            wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // "0x03 00 32 yy yy, CRC,     yy yy-result code=1234"
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (int)ErrorEnums.m_Err_Len;

                            ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            if (ulTemp != (uint)myTask.m_ReadCode)
                                return (int)ErrorEnums.m_Err_IDRequest;

                            iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                            // The write echo's value is taken from bytes 3..4, the word that
                            // follows the echoed request code.
                            wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
                        }
                        break;
                    }
                case 10:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (int)ErrorEnums.m_Err_Len;

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return (int)ErrorEnums.m_Err_DataLength;

                        iDataType = Sp3DriverDataTypeEnum.t5_UShort;
                        wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                        break;
                    }
                case 7:
                case 8:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (int)ErrorEnums.m_Err_Len;

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return (int)ErrorEnums.m_Err_DataLength;

                        iDataType = Sp3DriverDataTypeEnum.t4_SByte;
                        // The single data byte is reinterpreted as signed, so FF becomes -1.
                        chValue = (sbyte)Sp3DriverHelper.GetAt(Answer, 3);
                        break;
                    }
                case 11:
                case 12:
                    {
                        if (Sp3DriverHelper.GetSize(Answer) < 4)
                            return (int)ErrorEnums.m_Err_Len;

                        if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
                            return (int)ErrorEnums.m_Err_DataLength;

                        iDataType = Sp3DriverDataTypeEnum.t6_Short;
                        // Bytes 2..3 read as signed 16-bit: FF FE gives -2.
                        shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
                        break;
                    }
				case 13:
				{
					if (Sp3DriverHelper.GetSize(Answer) < 2)
						return (int)ErrorEnums.m_Err_Len;

					// The text runs from byte 2 up to the first zero byte or the end of the reply,
					// and is decoded with code page 1251.
					iDataType = Sp3DriverDataTypeEnum.t7_String;
					// "0x11 \"xxxx... xxxx\" , CRC"
					strValue = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 2).TakeWhile((c) => c != 0).ToArray());
					break;
				}
				case 14:
				{
					if (iFlagReadWrite == 0)
					{
						// "0x10 0032 0000 02 0004 xxxxxxxxh, CRC"
						if (Sp3DriverHelper.GetSize(Answer) < 6)
							return (int)ErrorEnums.m_Err_Len;

						iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
                        dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                    }
					else
					{
						// "0x03 00 32 yy yy, CRC,     yy yy-result code=1234"
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return (int)ErrorEnums.m_Err_Len;

						ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
						ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						if (ulTemp != (uint)myTask.m_ReadCode)
							return (int)ErrorEnums.m_Err_IDRequest;

						// проверка на соответствие ID в запросе ID в ответе
						ulTemp = Sp3DriverHelper.GetAt(Answer, 3);
						ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 4);
						if (ulTemp != 2)
							return (int)ErrorEnums.m_Err_DataType;

						iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
						if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
							return (int)ErrorEnums.m_Err_FormatValue;
					}
					break;
				}
                case 17:
                    {
                        if (iFlagReadWrite == 0)
                        {
                            // «0x10 0138 0000 04 0008 xxxxxxxx xxxxxxxx, CRC»
                            if (Sp3DriverHelper.GetSize(Answer) < 10)
                                return (int)ErrorEnums.m_Err_Len;

                            // Eight data bytes: bytes 2..5 are a big-endian unsigned integer and
                            // bytes 6..9 a big-endian float, and dValue is their sum. For example,
                            // 00 00 00 05 followed by 3F 00 00 00 (0.5) gives 5.5.
                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            dValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
                            dValue += BitConverter.ToSingle(Answer.Skip(6).Take(4).Reverse().ToArray(), 0);
                        }
                        else
                        {
                            // "0x03 0138 xxxx yyyy, CRC,     xxxx-ID yyyy-код результата=99"
                            if (Sp3DriverHelper.GetSize(Answer) < 5)
                                return (int)ErrorEnums.m_Err_Len;

                            ulTemp = Sp3DriverHelper.GetAt(Answer, 1);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 2);
                            if (ulTemp != (uint)myTask.m_ReadCode)
                                return (int)ErrorEnums.m_Err_IDRequest;

                            ulTemp = Sp3DriverHelper.GetAt(Answer, 3);
                            ulTemp = (ulTemp << 8) | Sp3DriverHelper.GetAt(Answer, 4);
                            // The format 17 write echo expects a result word of 4 instead of 2.
                            if (ulTemp != 4)
                                return (int)ErrorEnums.m_Err_DataType;

                            iDataType = Sp3DriverDataTypeEnum.t8_Double;
                            if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dValue))
                                return (int)ErrorEnums.m_Err_FormatValue;
                        }
                        break;
                    }
                // Any format without a case returns m_Err_Format. Archive formats 15, 18 and 20 to
                // 25 have already returned inside UnpackAnswer and never reach this method.
                default:
                    return (int)ErrorEnums.m_Err_Format;
            }

            return (int)ErrorEnums.m_Err_Ok;
        }

		/// <summary>
		/// Turns the decoded value into display text. When the task's algorithm code is
		/// c_AlgCodeTime, dwValue is taken as a count of seconds and printed as a date with the UTC
		/// shift, whatever iDataType says. Otherwise the field chosen by iDataType is printed. An
		/// unknown type returns m_Err_DataType, and UnpackAnswer passes that code straight back.
		/// </summary>
		private int Algoritm(ref Sp3DriverDataTypeEnum iDataType,
			ref uint dwValue, ref float flValue, ref byte bValue,
			ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue,
			ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
		{
			if (myTask.m_AlgorithmCode == (int)Sp3DriverDataAlgorithm.c_AlgCodeTime)
			{
				DateTime time = Sp3DriverHelper.TranslateSecsToDate(dwValue);
                // Only formats 1, 2 and 14 fill dwValue. With any other format it still holds the
                // 0 that UnpackAnswer started with.
                Value = Sp3DriverHelper.FormatDateTime(time, false, (int)Sp3DriverHelper.AcquisitionTimeshiftEnum.UtcShift);
			}
			else
			{
				switch (iDataType)
				{
					case Sp3DriverDataTypeEnum.t1_DWORD:
						Value = dwValue.ToString();
						break;
					case Sp3DriverDataTypeEnum.t2_FLOAT:
                        // G7 with the invariant culture always prints a dot and at most seven
                        // significant digits, so 1/3f prints as 0.3333333.
                        Value = flValue.ToString("G7", NumberFormatInfo.InvariantInfo);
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
						Value = dValue.ToString("G7", NumberFormatInfo.InvariantInfo);
						break;
					default:
						return (int)ErrorEnums.m_Err_DataType;
				}
			}

			return (int)ErrorEnums.m_Err_Ok;
		}
		
		/// <summary>
		/// Used instead of Algoritm when the task's unit id is 36. m_ParPar picks the decoded
		/// field, and the node's unit setting picks the scale factor and unit text. 1001 scales
		/// dValue from the unscaled cubic-metre default, 1002 scales flValue from the unscaled
		/// cubic-metres-per-hour default, and 1003 scales flValue from the unscaled
		/// litres-per-minute case. Value and Unit are both written here, so UnpackAnswer skips the
		/// Units list on this path. Any other m_ParPar returns m_Err_Unknown.
		/// </summary>
		private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType,
			ref uint dwValue, ref float flValue, ref byte bValue,
			ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue,
			ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite,
			ref string Value, ref string Unit)
		{
			int res = myTask.m_ParPar;
			switch (res)
			{
				case 1001:
					// 1 - л; 2 - м3
					switch (myUzel.m_iUnits2)
					{
						case 1:
							Unit = "л";
							// 2.5 cubic metres becomes 2500 litres.
							dValue *= 1000;
							break;
						case 2:
						default:
							Unit = "м3";
							break;
					}

					// G14 keeps up to 14 significant digits, so 12345.678 is printed in full. The
					// text is then passed by ref to Obrezanie.
					Value = dValue.ToString("G14", NumberFormatInfo.InvariantInfo);
					Sp3DriverHelper.Obrezanie(ref Value);
					break;
				case 1002:
					// 1 - л/мин; 2 - л/с; 3 - м3/с; 4 - м3/ч
					switch (myUzel.m_iUnits1)
					{
						case 1:
							Unit = "л/мин";
							// 1000 litres over 60 minutes: 3 cubic metres per hour becomes about
							// 50 litres per minute.
							flValue *= 16.66667f;
							break;
						case 2:
							Unit = "л/с";
							// 1000 litres over 3600 seconds: 3.6 cubic metres per hour becomes 1
							// litre per second.
							flValue *= 0.2777778f;
							break;
						case 3:
							Unit = "м3/с";
							// 3600 cubic metres per hour becomes 1 cubic metre per second.
							flValue /= 3600;
							break;
						case 4:
						default:
							Unit = "м3/ч";
							break;
					}

					Value = flValue.ToString("G7", NumberFormatInfo.InvariantInfo);
					break;
				case 1003:
					// 1 - л/мин; 2 - л/с; 3 - м3/с; 4 - м3/ч
					switch (myUzel.m_iUnits1)
					{
						case 1:
							Unit = "л/мин";
							break;
						case 2:
							Unit = "л/с";
							// Here the raw value is in litres per minute, so 60 becomes 1 litre
							// per second.
							flValue *= 0.01666667f;
							break;
						case 3:
							Unit = "м3/с";
							// 60000 litres per minute becomes 1 cubic metre per second.
							flValue *= 0.00001666667f;
							break;
						case 4:
						default:
							Unit = "м3/ч";
							// 1000 litres per minute becomes 60 cubic metres per hour.
							flValue *= 0.06f;
							break;
					}

					Value = flValue.ToString("G7", NumberFormatInfo.InvariantInfo);
					break;
				default:
					return (int)ErrorEnums.m_Err_Unknown;
			}

			return (int)ErrorEnums.m_Err_Ok;
		}

		/// <summary>
		/// Reads a record's timestamp from a verification buffer. Byte 0 of that buffer is a marker
		/// and bytes 1 onward hold the reply. bRes says whether the record is usable. It fails if
		/// the reply's command byte has the cPositiveAnswer bit set, or, unless i is 25, if the
		/// record type differs from the value i selects. For an hourly archive it also fails when
		/// the decoded time is outside TimeStamp up to, but not including, TimeStampNext. The
		/// result is the formatted time cell, plus a DopUkazatel cell for some values of i.
		/// </summary>
		private string GetDateForAnswer(EquipManagerParams parameters, VspSpan<byte> pByte, 
			ClientTask myTask, int i, ref bool bRes)
		{
			string sRes;
			DateTime dtOut = DateTime.MinValue;
			uint timeout;

			// Buffer index 1 is the reply's command byte. Its cPositiveAnswer bit is the same flag
			// that CheckAnswer treats as an error reply.
			if ((pByte[1] & (byte)ComEnums.cPositiveAnswer) > 0)
			{
				bRes = false;
			}
			else
			{
				bool bTypeOk = true;
				if (i != 25)
				{
					// проверка типа записи в ответе
					int var;
					// i is a format number, or the pass number 0 or 1 for the two halves of format
					// 18. Format 20 and pass 0 share type 24, while format 15 and pass 1 get 248.
					switch (i)
					{
						case 15:
							var = 248;
							break;
						case 20:
							var = 24;
							break;
						case 0:
							var = 24;
							break;
						case 23:
							var = 8;
							break;
						case 24:
							var = 6;
							break;
						default:
							var = 248;
							break;
					}

					// Buffer index 2 is reply byte 1, the byte compared as the record type.
					bTypeOk = (pByte[2] == var);
				}

				if (!bTypeOk)
				{
					bRes = false;
				}
				else
				{
					// Buffer bytes 3..6 (reply bytes 2..5) form a big-endian count of seconds, so
					// 00 00 0E 10 gives 3600.
					timeout = pByte[3];
					timeout = (timeout << 8) | pByte[4];
					timeout = (timeout << 8) | pByte[5];
					timeout = (timeout << 8) | pByte[6];
					dtOut = Sp3DriverHelper.TranslateSecsToDate(timeout);
					if (parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.ArchiveHour)
					{
						// Only hourly archives filter by time. Other table types accept any record
						// whose flag and type pass.
						bRes = (myTask.TimeStamp <= dtOut) && (dtOut < myTask.TimeStampNext);
					}
					else
					{
						bRes = true;
					}
				}
			}
			// Запишем дату
			if (!bRes && (parameters.EquipTask.RowKey.Type == TableKeyTypeEnum.ArchiveHour))
			{
				// A failed record in an hourly archive is still dated one second before
				// TimeStampNext. For other table types a failed record keeps DateTime.MinValue.
				dtOut = myTask.TimeStampNext.AddSeconds(-1);
			}

			// i of 0 (pass 0 of format 18), 15 or 20 uses the default shift and appends a
			// DopUkazatel cell. Every other i uses the UTC shift with no extra cell.
			switch (i)
			{
				case 0:
				case 15:
				case 20:
					sRes = Sp3DriverHelper.FormatDateTime(dtOut, true,
						(int)Sp3DriverHelper.AcquisitionTimeshiftEnum.DefaultShift) + "	DopUkazatel\f";
					break;
				default:
					sRes = Sp3DriverHelper.FormatDateTime(dtOut, true,
						(int)Sp3DriverHelper.AcquisitionTimeshiftEnum.UtcShift);
					break;
			}

			return sRes;
		}

		/// <summary>
		/// Formats field k of arcStructure[Index] as one answer cell. The field starts at buffer
		/// index 3 plus ParamOffset, that is reply byte 2 plus the offset, so offset 0 is the
		/// timestamp GetDateForAnswer reads and offset 4 is the first byte after it. ParamType
		/// chooses the decoding: 0 float, 1 unsigned 32-bit, 2 byte, 3 signed 16-bit, 5 an empty
		/// cell, 6 text, and anything else, including the 4 used in the tables, unsigned 16-bit.
		/// </summary>
		private string GetValueFromAnswer(VspSpan<byte> buffer, int Index, int k)
		{
			int j;

		    float FloatValue;
            string sRes;

            byte[] pByte = new byte[100];

            short ShortValue;
		    byte ByteValue;
		    uint UintValue;
            // Every case except 5 and 6 copies big-endian bytes from the field's offset and
            // reverses them into the order BitConverter reads.
            switch (arcStructure[Index][k].ParamType)
			{
				// float
				case 0:
				{
					for (j = 0; j < 4; j++)
					{
						pByte[j] = buffer[3 + j +
							(int)arcStructure[Index][k].ParamOffset];
					}

					// Swapping 0 with 3 and 1 with 2 reverses the four bytes, so 41 20 00 00 reads
					// as the float 10.
					ByteValue = pByte[3];
					pByte[3] = pByte[0];
					pByte[0] = ByteValue;
					ByteValue = pByte[2];
					pByte[2] = pByte[1];
					pByte[1] = ByteValue;
					FloatValue = BitConverter.ToSingle(pByte, 0);
                    sRes = "	" + FloatValue.ToString("G7", NumberFormatInfo.InvariantInfo) + "\f";
					break;
				}
				case 2:
				{
					ByteValue = buffer[3 +
					                    (int)arcStructure[Index][k].ParamOffset];
					sRes = "	" + ByteValue.ToString() + "\f";
					break;
				}
				case 1:
				{
					for (j = 0; j < 4; j++)
					{
						pByte[j] = buffer[3 + j +
						                    (int)arcStructure[Index][k].ParamOffset];
					}

					ByteValue = pByte[3];
					pByte[3] = pByte[0];
					pByte[0] = ByteValue;
					ByteValue = pByte[2];
					pByte[2] = pByte[1];
					pByte[1] = ByteValue;
					// Example: 00 01 86 A0 gives 100000.
					UintValue = BitConverter.ToUInt32(pByte, 0);
					sRes = "	" + UintValue.ToString() + "\f";
					break;
				}
				case 3:
				{
					for (j = 0; j < 2; j++)
					{
						pByte[j] = buffer[3 + j +
                                            (int)arcStructure[Index][k].ParamOffset];
					}

                    ByteValue = pByte[1];
					pByte[1] = pByte[0];
					pByte[0] = ByteValue;
					// Example: FF 9C gives -100.
					ShortValue = BitConverter.ToInt16(pByte, 0);
					sRes = "	" + ShortValue.ToString() + "\f";
					break;
				}
				// Type 5 prints an empty cell. UnpackAnswer's format-18 loop ends a pass on this
				// entry instead of calling here.
				case 5:
				{
					sRes = "	\f";
					break;
				}
				case 6:
				{
					// Type 6 ignores ParamOffset. The text always runs from buffer index 3 up to
					// the first zero byte and is decoded with code page 1251.
					sRes = "	" + StringHelper.StringFromBytes(1251,
                        buffer.Skip(3).TakeWhile((c) => c != 0).ToArray()) + "\f";
					break;
				}
				default:
				{
                    for (j = 0; j < 2; j++)
						pByte[j] = buffer[3 + j +
                            (int)arcStructure[Index][k].ParamOffset];

                    ByteValue = pByte[1];
                    pByte[1] = pByte[0];
                    pByte[0] = ByteValue;
                    // Type 4 fields land here: 00 2A gives 42, held in a uint.
                    UintValue = BitConverter.ToUInt16(pByte, 0);
                    sRes = "	" + UintValue.ToString() + "\f";
					break;
				}
			}

			return sRes;
		}

		/// <summary>
		/// Handles one reply for myTask. Single-value formats are checked by CheckAnswer, decoded
		/// by UnpackFormat and printed by Algoritm, or by SpecAlgoritm when m_UnitsID is 36, giving
		/// a value cell followed by a unit cell. Archive formats 15, 18 and 20 to 25 skip
		/// CheckAnswer and return from their own branches. Every path that returns m_Err_Ok sets
		/// bClear to false, except the first stage of format 18, which sets it true while a second
		/// reply is awaited.
		/// </summary>
		internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask,
			UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
		{
			int iRes;
			// Выходные данные
			Sp3DriverDataTypeEnum iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
			uint dwValue = 0;
			float flValue = 0;
			byte bValue = 0;
			sbyte chValue = 0;
			ushort wValue = 0;
			short shValue = 0;
			string strValue = "";
			double dValue = 0;

			int t = 0, i, j, k;
			string Value = "";
			string Unit = "";
			bool Ok = false;
			DOPSTRUCT myStruct = myTask.pAddStruct;

			string sRes;
			string Res;
			int Nachalo = 0;
			int ivkLen;
			VspSpan<byte> pBuffer;

			// Archive replies are not checked here. Formats 15 and 18 to 24 check each record in
			// GetDateForAnswer; format 25 and enquiry replies are used as they come.
			if ((myTask.m_Format != 18)
			    && (myTask.m_Format != 15)
			    && (myTask.m_Format != 20)
			    && (myTask.m_Format != 21)
			    && (myTask.m_Format != 22)
			    && (myTask.m_Format != 23)
			    && (myTask.m_Format != 24)
			    && (myTask.m_Format != 25))
			{
				iRes = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart);

                // A flagged reply becomes answer text rather than a bare error. For format 16 with
                // no data, it is a dated no-data row with m_Err_Ok. Otherwise a read gets the
                // not-supported text with m_Err_NoRead, and a write gets the rejected text with
                // m_Err_NoWrite.
                if ((iRes == (int)ErrorEnums.m_Err_PosAnswer) || (iRes == (int)ErrorEnums.m_Err_NoData))
                {
                    if (iRes == (int)ErrorEnums.m_Err_NoData)
                    {
                        if ((myTask.m_Format == 15)
                            || (myTask.m_Format == 16))
                        {
                            // taskTime is formatted with shift 1, followed by a DopUkazatel cell
                            // and the no-data cell.
                            sRes = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);
                            sRes += "	" + "DopUkazatel" + "\f";
                            sRes += "	" + "Нет данных" + "\f";
                            myTask.m_Answer = sRes;
                            myTask.bClear = false;
                            return (int)ErrorEnums.m_Err_Ok;
                        }
                    }
                    if (iFlagReadWrite == 0)
                    {
                        myTask.m_Answer = "	" + "Функция не поддерживается" + "\f";
                        myTask.bClear = false;
                        return (int)ErrorEnums.m_Err_NoRead;
                    }

                    myTask.m_Answer = "	" + "Данные отвергнуты" + "\f";
                    myTask.bClear = false;
                    return (int)ErrorEnums.m_Err_NoWrite;
				}
				if (iRes != (int)ErrorEnums.m_Err_Ok)
					return iRes;
			}

            // Formats 15 and 20 return either the enquiry reply, when m_mLen and m_mStart are both
            // 0, or one archive record read by time.
            if ((myTask.m_Format == 15)
                || (myTask.m_Format == 20))
            {
				if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
				{
					// The enquiry text is reply byte 2 up to, but not including, the last two
					// bytes, cut at the first zero: a 10-byte reply gives bytes 2..7.
					// FillVersionGalleza receives it before FillStruct appends the header.
					sRes = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 4).TakeWhile((c) => c != 0).ToArray());
					Sp3DriverHelper.FillVersionGalleza(myTask, sRes);
					FillStruct(myTask);
				}
				else
				{
					ivkLen = Sp3DriverHelper.GetSize(Answer);
					// The reply is copied into a fresh array ten bytes longer than the reply,
					// after a marker byte of 1, so buffer index i+1 holds reply byte i.
					// GetDateForAnswer and GetValueFromAnswer both index this shifted layout, and
					// the array stays on the task's DOPSTRUCT.
					myStruct.pVerificationBuffer = new byte[ivkLen + 10];
                    pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);
					myTask.m_Answer = "";
					pBuffer[0] = (byte)1;

                    for (j = 0; j < ivkLen; j++)
                        pBuffer[j + 1] = Sp3DriverHelper.GetAt(Answer, j);

                    Ok = false;

                    // The date cell comes first. Ok then decides whether each column is decoded or
                    // left as an empty cell, so a failed record still has one cell per column.
                    Res = GetDateForAnswer(parameters, pBuffer, myTask,
                        myTask.m_Format, ref Ok);

                    sRes = Res;

                    // Same table choice as FillStruct, so the values line up with the header. 1500
                    // or 1503 picks table 0 for format 15 or table 2 for format 20, and anything
                    // else picks 1 or 3.
                    if (myTask.m_Format == 15)
                    {
                        if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
                            t = 0;
                        else
                            t = 1;
                    }
                    else
                    {
                        if ((myTask.m_ParPar == 1500) || (myTask.m_ParPar == 1503))
                            t = 2;
                        else
                            t = 3;
                    }

                    // Stops at the table end or at an empty name, the same rule as FillStruct.
                    for (k = 0; k < arcStructure[t].Length; k++)
                    {
                        if ("" == arcStructure[t][k].ParamName)
                            break;
                        if (!Ok)
                        {
                            // A failed record gets an empty cell for each column instead of values
                            // decoded from the buffer.
                            Res = "	" + "" + "\f";
                        }
                        else
                        {
                            Res = GetValueFromAnswer(pBuffer, t, k);
                        }
                        sRes += Res;
                    }

                    // m_Answer was cleared above, so it ends with exactly one record row.
                    myTask.m_Answer += sRes;

                }
                myTask.bClear = false;
                return (int)ErrorEnums.m_Err_Ok;
            }

            // Formats 21 to 24 address records by index. Each row starts with an m_mStart cell and
            // a DopUkazatel cell, then the date cell from GetDateForAnswer, which adds no second
            // DopUkazatel for these formats.
            if ((myTask.m_Format == 21)
                || (myTask.m_Format == 22)
                || (myTask.m_Format == 23)
                || (myTask.m_Format == 24))
            {
				if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
				{
					sRes = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 4).TakeWhile((c) => c != 0).ToArray());
					Sp3DriverHelper.FillVersionGalleza(myTask, sRes);
					FillStruct(myTask);
				}
				else
				{
					ivkLen = Sp3DriverHelper.GetSize(Answer);
					myStruct.pVerificationBuffer = new byte[ivkLen + 10];
                    pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);
					myTask.m_Answer = "";
					pBuffer[0] = (byte)1;

                    for (j = 0; j < ivkLen; j++)
                        pBuffer[j + 1] = Sp3DriverHelper.GetAt(Answer, j);

                    Ok = false;
					sRes = string.Format("	{0}\f	DopUkazatel\f", myTask.m_mStart);

                    Res = GetDateForAnswer(parameters, pBuffer, myTask, myTask.m_Format, ref Ok);

                    sRes += Res;

                    // Format 23 reads table 6 and format 24 reads table 7.
                    switch (myTask.m_Format)
                    {
                        case 23:
                            t = 6;
                            break;
                        case 24:
                            t = 7;
                            break;
                        case 25:
                            t = 8;
                            break;
                    }
                    for (k = 0; k < arcStructure[t].Length; k++)
                    {
                        if (arcStructure[t][k].ParamName == "")
                            break;
                        if (!Ok)
                        {
                            Res = "	" + "" + "\f";
                        }
                        else
                        {
                            Res = GetValueFromAnswer(pBuffer, t, k);
                        }
                        sRes += Res;
                    }
                    myTask.m_Answer += sRes;
                }

                myTask.bClear = false;
                return (int)ErrorEnums.m_Err_Ok;
            }

            // Format 25 has no date or type check. The row is m_mStart, DopUkazatel, then the
            // single text column of table 8, decoded from reply byte 2 onward.
            if (myTask.m_Format == 25)
            {
				if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
				{
					sRes = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 4).TakeWhile((c) => c != 0).ToArray());
					Sp3DriverHelper.FillVersionGalleza(myTask, sRes);
					FillStruct(myTask);
				}
				else
				{
					ivkLen = Sp3DriverHelper.GetSize(Answer);
					myStruct.pVerificationBuffer = new byte[ivkLen + 10];
                    pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);
					myTask.m_Answer = "";
					pBuffer[0] = (byte)1;

                    for (j = 0; j < ivkLen; j++)
                        pBuffer[j + 1] = Sp3DriverHelper.GetAt(Answer, j);

                    sRes = string.Format("	{0}\f	DopUkazatel\f", myTask.m_mStart);
					t = 8;

                    for (k = 0; k < arcStructure[t].Length; k++)
                    {
                        if (arcStructure[t][k].ParamName == "")
                            break;

                        Res = GetValueFromAnswer(pBuffer, t, k);

                        sRes += Res;
                    }

                    myTask.m_Answer += sRes;
                }
                myTask.bClear = false;
                return (int)ErrorEnums.m_Err_Ok;
            }

			// Format 18 reads one record in two exchanges. Stage 0 copies the first reply into the
			// first 253-byte slot of the task's verification buffer (1024 bytes when newly
			// allocated) and returns with bClear true and iStage 1, so the next FillRequestRead
			// builds the second request. Stage 1 copies its reply into the next slot and only then
			// builds the row from both.
			if (myTask.m_Format == 18)
			{
				if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
				{
					sRes = StringHelper.StringFromBytes(1251,
                        Answer.Skip(2).Take(Answer.Length - 4).TakeWhile((c) => c != 0).ToArray());
					Sp3DriverHelper.FillVersionGalleza(myTask, sRes);
					FillStruct(myTask);
					myTask.bClear = false;
				}
				else
				{
					// Both m_ParPar pairs use 253-byte slots. 1500 and 1503 select table 4, and
					// 1501 and 1502 select table 5.
					switch (myTask.m_ParPar)
					{
						case 1500:
						case 1503:
							Nachalo = 253;
							t = 4;
							break;
						case 1501:
						case 1502:
							t = 5;
							Nachalo = 253;
							break;
					}
					ivkLen = Sp3DriverHelper.GetSize(Answer);

					// The buffer is created once and reused at stage 1, which keeps the stage-0
					// reply available for the second pass.
					if (myStruct.pVerificationBuffer == null)
						myStruct.pVerificationBuffer = new byte[1024];

					pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);

					// A stage beyond 1 copies nothing, sets bClear false and returns m_Err_Ok.
					switch (myTask.iStage)
					{
						case 0:
							pBuffer =
								new VspSpan<byte>(myStruct.pVerificationBuffer);
							break;
						case 1:
                            // Advancing Offset by Nachalo moves pBuffer's index 0 to the start of
                            // the second slot, so the stage-1 copy does not land on the stage-0
                            // reply.
                            pBuffer.Offset += Nachalo;
                            break;
						default:
							myTask.bClear = false;
							return (int)ErrorEnums.m_Err_Ok;
					}

					// At most 253 reply bytes are copied per stage, into slot indexes 1 to 253.
					if (ivkLen > Nachalo)
						ivkLen = Nachalo;

					pBuffer[0] = (byte)1;
					for (j = 0; j < ivkLen; j++)
					{
						pBuffer[j + 1] = Sp3DriverHelper.GetAt(Answer, j);
					}
					// The slot's last two bytes, indexes 251 and 252, are zeroed after the copy.
					// This overwrites reply bytes 250 and 251 when the reply was that long.
					pBuffer[Nachalo - 2] = 0;
					pBuffer[Nachalo - 1] = 0;

                    if (myTask.iStage == 0)
                    {
                        // Ожидание второго ответа
                        myTask.bClear = true;
                        // m_Answer is left as it is. FillRequestRead adds iStage shifted left by 2
                        // to the code byte, so the second request differs from the first.
                        myTask.iStage++;
                        return (int)ErrorEnums.m_Err_Ok;
                    }

                    myTask.m_Answer = "";
					// This no-data cell is appended at the end unless some column of either pass
					// is decoded from a usable record.
					string sRes1 = "	" + "Нет данных" + "\f";
                    // Pass 0 reads the second slot, the stage-1 reply, checked against record type
                    // 24. Pass 1 reads the first slot, the stage-0 reply, checked against type
                    // 248.
                    pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);
                    pBuffer.Offset += Nachalo;

					// k carries over between passes. Pass 0 stops at the type-5 entry and steps
					// past it, so pass 1 starts on the next entry. Each pass contributes its own
					// date cell before its columns.
					for (k = 0, i = 0; i < 2; i++)
					{
					    // Ok is reassigned on each pass, so each half's columns depend only on
					    // that half's own date and type check.
					    Res = GetDateForAnswer(parameters, pBuffer, myTask, i, ref Ok);

                        sRes = Res;

                        for (; k < arcStructure[t].Length; k++)
                        {
                            if ("" == arcStructure[t][k].ParamName)
                                break;
                            // The type-5 entry is the boundary between the two halves of tables 4
                            // and 5.
                            if (arcStructure[t][k].ParamType == 5)
                            {
                                k++;
                                break;
                            }
                            if (!Ok)
                            {
                                Res = "	" + "" + "\f";
                            }
                            else
                            {
                                Res = GetValueFromAnswer(pBuffer, t, k);
                                // Any decoded value clears the trailing no-data cell.
                                sRes1 = "";
                            }
                            sRes += Res;
                        }

                        // Switches pBuffer to the first slot for pass 1.
                        if (i == 0)
                            pBuffer = new VspSpan<byte>(myStruct.pVerificationBuffer);
                        else
                            pBuffer.Offset += Nachalo;

                        // The row therefore holds two date cells, one per pass.
                        myTask.m_Answer += sRes;
                    }

                    // Empty whenever a column in either pass was decoded.
                    myTask.m_Answer += (sRes1);
                    myTask.bClear = false;
                }
                return (int)ErrorEnums.m_Err_Ok;
            }

			// Only single-value formats reach this point.
			iRes = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue,
				ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
			// m_Err_DataType comes only from a write echo with an unexpected result word, and is
			// reported as rejected data.
			if (iRes == (int)ErrorEnums.m_Err_DataType)
			{
				myTask.m_Answer = "	" + "Данные отвергнуты" + "\f";
				myTask.bClear = false;
				return (int)ErrorEnums.m_Err_NoWrite;
			}
			if (iRes != (int)ErrorEnums.m_Err_Ok)
				return iRes;

			// Unit id 36 goes to SpecAlgoritm, which supplies both value and unit. Any other id
			// must appear in Units, whose SI text becomes the unit cell, or m_Err_MemoryUnits is
			// returned.
			if (myTask.m_UnitsID != 36)
			{
				// Ед. Измерения
				for (t = 0; t < Sp3DriverHelper.GetSize(Units); t++)
				{
					if (myTask.m_UnitsID == Sp3DriverHelper.GetAt(Units, t).m_UnitsID)
					{
						Unit = Sp3DriverHelper.GetAt(Units, t).m_sUnitsSI;
						break;
					}
				}

				// t equals the list size only when the loop finished without a match, which
				// includes an empty list.
				if (t == Sp3DriverHelper.GetSize(Units))
					return (int)ErrorEnums.m_Err_MemoryUnits;

				iRes = Algoritm(
					ref iDataType,
					ref dwValue,
					ref flValue,
					ref bValue,
					ref chValue,
					ref wValue,
					ref shValue,
					ref strValue,
					ref dValue,
					myTask,
					ref iFlagReadWrite,
					ref Value);

				if (iRes != (int)ErrorEnums.m_Err_Ok)
					return iRes;
			}
			else
			{
				iRes = SpecAlgoritm(
					ref iDataType,
					ref dwValue,
					ref flValue,
					ref bValue,
					ref chValue,
					ref wValue,
					ref shValue,
					ref strValue,
					ref dValue,
					myTask,
					myUzel,
					ref iFlagReadWrite,
					ref Value,
					ref Unit);

				if (iRes != (int)ErrorEnums.m_Err_Ok)
					return iRes;
			}
			// Формирование ответа
			myTask.m_Answer = "	" + Value
				+ "	" + Unit + "\f";

			// m_Answer now holds one row: a tab, the value, a tab, the unit and a form feed.
			myTask.bClear = false;
			return (int)ErrorEnums.m_Err_Ok;
		}

		/// <summary>
		/// Appends a write request for NewValue to Request. For m_ParPar 1001, 1002 and 1003 the
		/// value is first converted from the task's MeasureUnit to cubic metres, cubic metres per
		/// hour or litres per minute. A missing MeasureUnit, a parse failure or any exception
		/// during conversion gives m_Err_WriteValue. The bytes then depend on m_Format. For formats
		/// 1, 3 and 14 the value sent is also stored in m_Answer, where UnpackFormat parses it back
		/// when the echo arrives.
		/// </summary>
		internal override int FillRequestWrite(
			EquipManagerParams parameters,
			ClientTask myTask,
			UzelDesc myUzel,
			List<byte> Request,
			string NewValue)
		{
			// Commas become dots, so 12,5 becomes 12.5 before Scanf parses it.
			NewValue = NewValue.Replace(",", ".");

			byte bValue;
			ushort wValue;
			uint dwValue;
			float flValue;
			double d = 0;
			// Only these three m_ParPar values are converted. Any other leaves NewValue as given,
			// apart from the comma change.
			switch (myTask.m_ParPar)
			{
                case 1001:
                    try
                    {
                        if (!Sp3DriverHelper.Scanf(NewValue, out d) || parameters.EquipTask.MeasureUnit == null)
                        {
                            return (int)ErrorEnums.m_Err_WriteValue;
                        }
                        // NewValue is replaced by the converted number, so the format cases below
                        // parse the converted value, not the caller's text.
                        NewValue = Sp3DriverHelper.Format(MeasureUnitHelper.Convert(
                            d, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.Cubometer));
                        break;
                    }
                    catch
                    {
                        return (int)ErrorEnums.m_Err_WriteValue;
                    }
				case 1002:
					try
					{
						if (!Sp3DriverHelper.Scanf(NewValue, out flValue) || parameters.EquipTask.MeasureUnit == null)
						{
							return (int)ErrorEnums.m_Err_WriteValue;
						}
                        NewValue = Sp3DriverHelper.Format(
                            (float)MeasureUnitHelper.Convert(flValue, parameters.EquipTask.MeasureUnit.Type, 
                            MeasureUnitTypeEnum.CubometerPerHour));

						break;
					}
					catch
					{
						return (int)ErrorEnums.m_Err_WriteValue;
					}
				case 1003:
					try
					{
						if (!Sp3DriverHelper.Scanf(NewValue, out flValue) || parameters.EquipTask.MeasureUnit == null)
						{
							return (int)ErrorEnums.m_Err_WriteValue;
						}
                        NewValue = Sp3DriverHelper.Format((float)MeasureUnitHelper.Convert(
                            flValue, parameters.EquipTask.MeasureUnit.Type, MeasureUnitTypeEnum.LitrePerMinute));

						break;
					}
					catch
					{
						return (int)ErrorEnums.m_Err_WriteValue;
					}
			}

			// Formats 1, 3 and 14 send cWrite4 with a four-byte value, and formats 5 and 9 send
			// cWrite2 with two bytes. These match the commands CheckAnswer expects in their
			// echoes.
			switch (myTask.m_Format)
			{
                case 1:
                    {
                        // запросы "0x10 0031 0000 02 0004 xxxxxxxxh", crc, где xxxxxxxx - данные
                        // диапазон возможных ответов "0x10 xxxx 0000 01 0002 yyyy, crc" где yyyy = 1-...
                        // если ответ "0x10 xxxx yyyy 01 0002 zzzz, crc" , где zz = 2- код ошибки - нет доступа

                        Request.Add((byte)ComEnums.cWrite4);
                        // The request code goes out high byte first, then 0, 2 and 4, then the
                        // value big-endian: 0x12345678 is sent as 12 34 56 78.
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)(0));
                        Request.Add((byte)(2));
                        Request.Add((byte)(4));
                        if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                            return (int)ErrorEnums.m_Err_WriteValue;

                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        // UnpackFormat later parses this text back from m_Answer to report the
                        // written value.
                        myTask.m_Answer = dwValue.ToString();

                        break;
                    }
                case 3:
                    {
                        // запросы "0x10 0031 0000 02 0004 xxxxxxxxh", crc, где xxxxxxxx - данные
                        // диапазон возможных ответов "0x10 xxxx 0000 01 0002 yyyy, crc" где yyyy = 1-...
                        // если ответ "0x10 xxxx yyyy 01 0002 zzzz, crc" , где zz = 2- код ошибки - нет доступа

                        Request.Add((byte)ComEnums.cWrite4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)(0));
                        Request.Add((byte)(2));
                        Request.Add((byte)(4));
                        if (!Sp3DriverHelper.Scanf(NewValue, out flValue))
                            return (int)ErrorEnums.m_Err_WriteValue;

                        // The reversal sends the float big-endian on a little-endian machine, so
                        // 1.0 goes out as 3F 80 00 00.
                        Request.AddRange(BitConverter.GetBytes(flValue).Reverse().ToArray());
                        myTask.m_Answer = Sp3DriverHelper.Format(flValue);
                        break;
                    }
                case 5:
                    {
                        Request.Add((byte)ComEnums.cWrite2);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (!Sp3DriverHelper.Scanf(NewValue, out dwValue))
                            return (int)ErrorEnums.m_Err_WriteValue;

                        // Only the low byte of the parsed number is sent, so 300 goes out as 44.
                        bValue = (byte)dwValue;
                        // A zero byte precedes the value byte.
                        Request.Add((byte)(0));

                        Request.Add((byte)(bValue));
                        break;
                    }
                case 9:
                    {
                        Request.Add((byte)ComEnums.cWrite2);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        if (!Sp3DriverHelper.Scanf(NewValue, out wValue))
                            return (int)ErrorEnums.m_Err_WriteValue;

                        // High byte first: 300 is sent as 01 2C.
                        Request.Add((byte)(wValue >> 8));
                        Request.Add((byte)(wValue));
                        break;
                    }
                case 14:
                    {
                        Request.Add((byte)ComEnums.cWrite4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)(0));
                        Request.Add((byte)(2));
                        Request.Add((byte)(4));
                        if (!Sp3DriverHelper.Scanf(NewValue, out DateTime t))
                            return (int)ErrorEnums.m_Err_WriteValue;

                        // The date is converted by DateToSecs and sent as four big-endian bytes,
                        // and m_Answer keeps that number.
                        dwValue = Sp3DriverHelper.DateToSecs(t);
                        Request.Add((byte)(dwValue >> 24));
                        Request.Add((byte)(dwValue >> 16));
                        Request.Add((byte)(dwValue >> 8));
                        Request.Add((byte)(dwValue));
                        myTask.m_Answer = Sp3DriverHelper.Format(dwValue);
                        break;
                    }
				default:
					// Every other format returns the literal 38 without appending any bytes.
					return 38;
			}

			return (int)ErrorEnums.m_Err_Ok;
		}

		/// <summary>
		/// Appends the read request for m_Format to Request. Simple reads send a command, the
		/// big-endian request code, 0, and a final 2, 1 or 4 that matches the four, two or eight
		/// data bytes UnpackFormat reads. Archive formats send a lone cEnquiry when m_mLen and
		/// m_mStart are both 0, reject an m_mLen of -1 with m_Err_SendErrorPar, and otherwise ask
		/// for one record by time (15, 18, 20) or by index (21 to 25). Unknown formats return
		/// m_Err_Format.
		/// </summary>
		internal override int FillRequestRead(
			EquipManagerParams parameters,
			ClientTask myTask,
			UzelDesc myUzel,
			List<byte> Request)
		{
			int ivkTime;

			switch (myTask.m_Format)
			{
				case 1:
				case 3:
				{
					// запросы "0x03 0031 0000 02", crc
					// диапазон возможных ответов: "0x10 xxxx 0000 02 0004 yyyyyyyy, crc" где yyyyyyyy - value,xxxx -код запроса
					Request.Add((byte)ComEnums.cRead4);
					Request.Add((byte)(myTask.m_ReadCode >> 8));
					Request.Add((byte)(myTask.m_ReadCode));
					Request.Add((byte)(0));
					// The final 2 matches the four-byte value UnpackFormat reads at reply bytes
					// 2..5.
					Request.Add((byte)(2));
					break;
				}
				case 2:
				case 4:
				{
					// запросы "0x04 xxxx 0000 02"
					// диапазон возможных ответов: "0x10 xxxx 0000 02 0004 yyyyyyyy, crc" где yyyyyyyy - value,xxxx -код запроса
					Request.Add((byte)ComEnums.cGetRA4);
					Request.Add((byte)(myTask.m_ReadCode >> 8));
					Request.Add((byte)(myTask.m_ReadCode));
					Request.Add((byte)(0));
					Request.Add((byte)(2));
					break;
				}
				case 5:
				case 7:
				case 9:
				case 11:
				{
					Request.Add((byte)ComEnums.cRead4);
					Request.Add((byte)(myTask.m_ReadCode >> 8));
					Request.Add((byte)(myTask.m_ReadCode));
					Request.Add((byte)(0));
					// The final 1 matches the two-byte field UnpackFormat reads at reply bytes
					// 2..3.
					Request.Add((byte)(1));
					break;
				}
				case 6:
				case 8:
				case 10:
				case 12:
				{
					Request.Add((byte)ComEnums.cGetRA4);
					Request.Add((byte)(myTask.m_ReadCode >> 8));
					Request.Add((byte)(myTask.m_ReadCode));
					Request.Add((byte)(0));
					Request.Add((byte)(1));
					break;
				}
				case 13:
				{
					// A single command byte. UnpackFormat case 13 decodes its reply as text.
					Request.Add((byte)ComEnums.cEnquiry);
					break;
				}
				case 14:
				{
					Request.Add((byte)ComEnums.cRead4);
					Request.Add((byte)(myTask.m_ReadCode >> 8));
					Request.Add((byte)(myTask.m_ReadCode));
					Request.Add((byte)(0));
					Request.Add((byte)(2));
					break;
				}
				case 15:
				case 20:
				{
					// An m_mLen of -1 is rejected before anything is appended.
					if (myTask.m_mLen == -1)
						return (int)ErrorEnums.m_Err_SendErrorPar;
					if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
					{
						Request.Add((byte)ComEnums.cEnquiry);
					}
					else
					{
						// cGetArchiv, the request code, then 0, 1 and 1 come before the time
						// fields.
						Request.Add((byte)ComEnums.cGetArchiv);
						Request.Add((byte)(myTask.m_ReadCode >> 8));
						Request.Add((byte)(myTask.m_ReadCode));
						Request.Add((byte)(0));
						Request.Add((byte)(1));
						Request.Add((byte)(1));
						// m_ParPar 1503 sends the seconds, minutes and hours of taskTime, 1500
						// sends only the hour, and any other value sends zeros. Day, month and a
						// one-byte year follow.
						if (myTask.m_ParPar == 1503)
						{
							Request.Add((byte)Sp3DriverHelper.GetSecond(myTask.taskTime));
							Request.Add((byte)Sp3DriverHelper.GetMinute(myTask.taskTime));
							Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
						}
						else
							if (myTask.m_ParPar == 1500)
						{
							Request.Add((byte)(0));
							Request.Add((byte)(0));
							Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
						}
						else
						{
							Request.Add((byte)(0));
							Request.Add((byte)(0));
							Request.Add((byte)(0));
						}
						Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
						Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
						ivkTime = Sp3DriverHelper.GetYear(myTask.taskTime);
						// Years 1970 to 1999 are sent as year minus 1900 and later years as year
						// minus 2000, so the year fits one byte. Earlier years return
						// m_Err_DateTime.
						if ((ivkTime >= 1970) && (ivkTime <= 1999))
						{
							Request.Add((byte)(ivkTime - 1900));
						}
						if (ivkTime > 1999)
							Request.Add((byte)(ivkTime - 2000));
						if (ivkTime < 1970)
							return (int)ErrorEnums.m_Err_DateTime;
					}
					break;
				}
                case 17:
                    {
                        Request.Add((byte)ComEnums.cGetRA4);
                        Request.Add((byte)(myTask.m_ReadCode >> 8));
                        Request.Add((byte)(myTask.m_ReadCode));
                        Request.Add((byte)(0));
                        // The 4 matches the eight data bytes that UnpackFormat case 17 reads.
                        Request.Add((byte)(4));

                    }
                    break;
                case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				{
					if (myTask.m_mLen == -1)
						return (int)ErrorEnums.m_Err_SendErrorPar;
					if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
					{
						Request.Add((byte)ComEnums.cEnquiry);
					}
					else
					{
						Request.Add((byte)ComEnums.cGetArchiv);
						Request.Add((byte)(myTask.m_ReadCode >> 8));
						Request.Add((byte)(myTask.m_ReadCode));
						Request.Add((byte)(0));
						Request.Add((byte)(1));
						Request.Add((byte)(0));
						// The record index m_mStart is sent high byte first, so 300 becomes 01 2C.
						Request.Add((byte)(myTask.m_mStart >> 8));
						Request.Add((byte)(myTask.m_mStart));
					}
					break;
				}
				case 18:
				{
					if (myTask.m_mLen == -1)
						return (int)ErrorEnums.m_Err_SendErrorPar;

					if ((myTask.m_mLen == 0) && (myTask.m_mStart == 0))
					{
						Request.Add((byte)ComEnums.cEnquiry);
					}
					else
					{
						Request.Add((byte)ComEnums.cGetArchiv);
						Request.Add((byte)(0));
						// A zero byte replaces the code's high byte, and the code byte carries the
						// stage: m_ReadCode on stage 0 and m_ReadCode plus 4 on stage 1, so 3 then
						// 7. Only the low byte is sent.
						Request.Add((byte)(myTask.m_ReadCode + (myTask.iStage << 2)));
						//Запрос в два обращения
						Request.Add((byte)(0));
						Request.Add((byte)(1));
						Request.Add((byte)(1));
						Request.Add((byte)(0));
						Request.Add((byte)(0));
						// Only m_ParPar 1500 sends the hour, and seconds and minutes are always 0
						// for this format.
						if (myTask.m_ParPar == 1500)
						{
							Request.Add((byte)Sp3DriverHelper.GetHour(myTask.taskTime));
						}
						else
						{
							Request.Add((byte)(0));
						}
						Request.Add((byte)Sp3DriverHelper.GetDay(myTask.taskTime));
						Request.Add((byte)Sp3DriverHelper.GetMonth(myTask.taskTime));
						ivkTime = Sp3DriverHelper.GetYear(myTask.taskTime);
						if ((ivkTime >= 1970) && (ivkTime <= 1999))
						{
							Request.Add((byte)(ivkTime - 1900));
						}
						if (ivkTime > 1999)
							Request.Add((byte)(ivkTime - 2000));
						if (ivkTime < 1970)
							return (int)ErrorEnums.m_Err_DateTime;
					}
					break;
				}
				default:
					return (int)ErrorEnums.m_Err_Format;
			}

			return (int)ErrorEnums.m_Err_Ok;
		}

        /// <summary>
        /// Column layouts for archive records, indexed by the t or Index values chosen in
        /// UnpackAnswer and FillStruct: 0 and 1 for format 15, 2 and 3 for format 20, 4 and 5 for
        /// format 18, 6 for 23, 7 for 24 and 8 for 25. FillStruct reads the names, and
        /// GetValueFromAnswer reads the offsets and type codes. Offsets count from reply byte 2, so
        /// type-0 fields advance by 4 bytes and type-4 fields by 2. Tables 4 and 5 hold a type-5
        /// entry that splits format 18's two passes, and offsets restart at 4 after it.
        /// </summary>
        private ARCSTRUCT[][] arcStructure =
        {
            // c_Ivk103_0
            new[]
            {
new ARCSTRUCT("Vплюс1"		, 4		, 0, 0),
new ARCSTRUCT("Vплюс2"		, 8		, 0, 0),
new ARCSTRUCT("Vплюс3"		, 12	, 0, 0),
new ARCSTRUCT("Vплюс4"		, 16	, 0, 0),
new ARCSTRUCT("Vплюс5"		, 20	, 0, 0),
new ARCSTRUCT("Vплюс6"		, 24	, 0, 0),
new ARCSTRUCT("Vплюс7"		, 28	, 0, 0),
new ARCSTRUCT("Vплюс8"		, 32	, 0, 0),
new ARCSTRUCT("Vплюс9"		, 36	, 0, 0),
new ARCSTRUCT("Vплюс10"	, 40	, 0, 0),
new ARCSTRUCT("Vплюс11"	, 44	, 0, 0),
new ARCSTRUCT("Vплюс12"	, 48	, 0, 0),
new ARCSTRUCT("Vплюс13"	, 52	, 0, 0),
new ARCSTRUCT("Vплюс14"	, 56	, 0, 0),
new ARCSTRUCT("Vплюс15"	, 60	, 0, 0),

new ARCSTRUCT("Vминус1"	, 64	, 0, 0),
new ARCSTRUCT("Vминус2"	, 68	, 0, 0),
new ARCSTRUCT("Vминус3"	, 72	, 0, 0),
new ARCSTRUCT("Vминус4"	, 76	, 0, 0),
new ARCSTRUCT("Vминус5"	, 80	, 0, 0),
new ARCSTRUCT("Vминус6"	, 84	, 0, 0),
new ARCSTRUCT("Vминус7"	, 88	, 0, 0),
new ARCSTRUCT("Vминус8"	, 92	, 0, 0),
new ARCSTRUCT("Vминус9"	, 96	, 0, 0),
new ARCSTRUCT("Vминус10"	, 100	, 0, 0),
new ARCSTRUCT("Vминус11"	, 104	, 0, 0),
new ARCSTRUCT("Vминус12"	, 108	, 0, 0),
new ARCSTRUCT("Vминус13"	, 112	, 0, 0),
new ARCSTRUCT("Vминус14"	, 116	, 0, 0),
new ARCSTRUCT("Vминус15"	, 120	, 0, 0),

new ARCSTRUCT("Qср1"		, 124	, 0, 0),
new ARCSTRUCT("Qср2"		, 128	, 0, 0),
new ARCSTRUCT("Qср3"		, 132	, 0, 0),
new ARCSTRUCT("Qср4"		, 136	, 0, 0),
new ARCSTRUCT("Qср5"		, 140	, 0, 0),
new ARCSTRUCT("Qср6"		, 144	, 0, 0),
new ARCSTRUCT("Qср7"		, 148	, 0, 0),
new ARCSTRUCT("Qср8"		, 152	, 0, 0),
new ARCSTRUCT("Qср9"		, 156	, 0, 0),
new ARCSTRUCT("Qср10"		, 160	, 0, 0),
new ARCSTRUCT("Qср11"		, 164	, 0, 0),
new ARCSTRUCT("Qср12"		, 168	, 0, 0),
new ARCSTRUCT("Qср13"		, 172	, 0, 0),
new ARCSTRUCT("Qср14"		, 176	, 0, 0),
new ARCSTRUCT("Qср15"		, 180	, 0, 0),

new ARCSTRUCT("НС1"		, 184	, 4, 0),
new ARCSTRUCT("НС2"		, 186	, 4, 0),
new ARCSTRUCT("НС3"		, 188	, 4, 0),
new ARCSTRUCT("НС4"		, 190	, 4, 0),
new ARCSTRUCT("НС5"		, 192	, 4, 0),
new ARCSTRUCT("НС6"		, 194	, 4, 0),
new ARCSTRUCT("НС7"		, 196	, 4, 0),
new ARCSTRUCT("НС8"		, 198	, 4, 0),
new ARCSTRUCT("НС9"		, 200	, 4, 0),
new ARCSTRUCT("НС10"		, 202	, 4, 0),
new ARCSTRUCT("НС11"		, 204	, 4, 0),
new ARCSTRUCT("НС12"		, 206	, 4, 0),
new ARCSTRUCT("НС13"		, 208	, 4, 0),
new ARCSTRUCT("НС14"		, 210	, 4, 0),
new ARCSTRUCT("НС15"		, 212	, 4, 0),

new ARCSTRUCT("Tсс1"		, 214	, 4, 0),
new ARCSTRUCT("Tсс2"		, 216	, 4, 0),
new ARCSTRUCT("Tсс3"		, 218	, 4, 0),
new ARCSTRUCT("Tсс4"		, 220	, 4, 0),
new ARCSTRUCT("Tсс5"		, 222	, 4, 0),
new ARCSTRUCT("Tсс6"		, 224	, 4, 0),
new ARCSTRUCT("Tсс7"		, 226	, 4, 0),
new ARCSTRUCT("Tсс8"		, 228	, 4, 0),
new ARCSTRUCT("Tсс9"		, 230	, 4, 0),
new ARCSTRUCT("Tсс10"		, 232	, 4, 0),
new ARCSTRUCT("Tсс11"		, 234	, 4, 0),
new ARCSTRUCT("Tсс12"		, 236	, 4, 0),
new ARCSTRUCT("Tсс13"		, 238	, 4, 0),
new ARCSTRUCT("Tсс14"		, 240	, 4, 0),
new ARCSTRUCT("Tсс15"		, 242	, 4, 0),

new ARCSTRUCT("Вкл"		, 244	, 4, 0),
new ARCSTRUCT("Tнер"		, 246	, 4, 0)
            },
            // c_Ivk103_1
            new[]
            {
new ARCSTRUCT("Vплюс1"		, 4		, 0, 0),
new ARCSTRUCT("Vплюс2"		, 8		, 0, 0),
new ARCSTRUCT("Vплюс3"		, 12	, 0, 0),
new ARCSTRUCT("Vплюс4"		, 16	, 0, 0),
new ARCSTRUCT("Vплюс5"		, 20	, 0, 0),
new ARCSTRUCT("Vплюс6"		, 24	, 0, 0),
new ARCSTRUCT("Vплюс7"		, 28	, 0, 0),
new ARCSTRUCT("Vплюс8"		, 32	, 0, 0),
new ARCSTRUCT("Vплюс9"		, 36	, 0, 0),
new ARCSTRUCT("Vплюс10"	, 40	, 0, 0),
new ARCSTRUCT("Vплюс11"	, 44	, 0, 0),
new ARCSTRUCT("Vплюс12"	, 48	, 0, 0),
new ARCSTRUCT("Vплюс13"	, 52	, 0, 0),
new ARCSTRUCT("Vплюс14"	, 56	, 0, 0),
new ARCSTRUCT("Vплюс15"	, 60	, 0, 0),

new ARCSTRUCT("Vминус1"	, 64	, 0, 0),
new ARCSTRUCT("Vминус2"	, 68	, 0, 0),
new ARCSTRUCT("Vминус3"	, 72	, 0, 0),
new ARCSTRUCT("Vминус4"	, 76	, 0, 0),
new ARCSTRUCT("Vминус5"	, 80	, 0, 0),
new ARCSTRUCT("Vминус6"	, 84	, 0, 0),
new ARCSTRUCT("Vминус7"	, 88	, 0, 0),
new ARCSTRUCT("Vминус8"	, 92	, 0, 0),
new ARCSTRUCT("Vминус9"	, 96	, 0, 0),
new ARCSTRUCT("Vминус10"	, 100	, 0, 0),
new ARCSTRUCT("Vминус11"	, 104	, 0, 0),
new ARCSTRUCT("Vминус12"	, 108	, 0, 0),
new ARCSTRUCT("Vминус13"	, 112	, 0, 0),
new ARCSTRUCT("Vминус14"	, 116	, 0, 0),
new ARCSTRUCT("Vминус15"	, 120	, 0, 0),

new ARCSTRUCT("Qср1"		, 124	, 0, 0),
new ARCSTRUCT("Qср2"		, 128	, 0, 0),
new ARCSTRUCT("Qср3"		, 132	, 0, 0),
new ARCSTRUCT("Qср4"		, 136	, 0, 0),
new ARCSTRUCT("Qср5"		, 140	, 0, 0),
new ARCSTRUCT("Qср6"		, 144	, 0, 0),
new ARCSTRUCT("Qср7"		, 148	, 0, 0),
new ARCSTRUCT("Qср8"		, 152	, 0, 0),
new ARCSTRUCT("Qср9"		, 156	, 0, 0),
new ARCSTRUCT("Qср10"		, 160	, 0, 0),
new ARCSTRUCT("Qср11"		, 164	, 0, 0),
new ARCSTRUCT("Qср12"		, 168	, 0, 0),
new ARCSTRUCT("Qср13"		, 172	, 0, 0),
new ARCSTRUCT("Qср14"		, 176	, 0, 0),
new ARCSTRUCT("Qср15"		, 180	, 0, 0),

new ARCSTRUCT("НС1"		, 184	, 4, 0),
new ARCSTRUCT("НС2"		, 186	, 4, 0),
new ARCSTRUCT("НС3"		, 188	, 4, 0),
new ARCSTRUCT("НС4"		, 190	, 4, 0),
new ARCSTRUCT("НС5"		, 192	, 4, 0),
new ARCSTRUCT("НС6"		, 194	, 4, 0),
new ARCSTRUCT("НС7"		, 196	, 4, 0),
new ARCSTRUCT("НС8"		, 198	, 4, 0),
new ARCSTRUCT("НС9"		, 200	, 4, 0),
new ARCSTRUCT("НС10"		, 202	, 4, 0),
new ARCSTRUCT("НС11"		, 204	, 4, 0),
new ARCSTRUCT("НС12"		, 206	, 4, 0),
new ARCSTRUCT("НС13"		, 208	, 4, 0),
new ARCSTRUCT("НС14"		, 210	, 4, 0),
new ARCSTRUCT("НС15"		, 212	, 4, 0),

new ARCSTRUCT("Tсс1"		, 214	, 4, 0),
new ARCSTRUCT("Tсс2"		, 216	, 4, 0),
new ARCSTRUCT("Tсс3"		, 218	, 4, 0),
new ARCSTRUCT("Tсс4"		, 220	, 4, 0),
new ARCSTRUCT("Tсс5"		, 222	, 4, 0),
new ARCSTRUCT("Tсс6"		, 224	, 4, 0),
new ARCSTRUCT("Tсс7"		, 226	, 4, 0),
new ARCSTRUCT("Tсс8"		, 228	, 4, 0),
new ARCSTRUCT("Tсс9"		, 230	, 4, 0),
new ARCSTRUCT("Tсс10"		, 232	, 4, 0),
new ARCSTRUCT("Tсс11"		, 234	, 4, 0),
new ARCSTRUCT("Tсс12"		, 236	, 4, 0),
new ARCSTRUCT("Tсс13"		, 238	, 4, 0),
new ARCSTRUCT("Tсс14"		, 240	, 4, 0),
new ARCSTRUCT("Tсс15"		, 242	, 4, 0),

new ARCSTRUCT("Вкл"		, 244	, 4, 0),
new ARCSTRUCT("Tнер"		, 246	, 4, 0)
            },
            // c_Ivk103_2
            new[]
            {
new ARCSTRUCT("Vплюс"		, 4		, 0, 0),
new ARCSTRUCT("Vминус"		, 8		, 0, 0),
new ARCSTRUCT("Qср"		, 12	, 0, 0),

new ARCSTRUCT("НС"		, 16	, 4, 0),
new ARCSTRUCT("Вкл"		, 18	, 4, 0),
new ARCSTRUCT("Сумм"		, 20	, 4, 0),
new ARCSTRUCT("Tнер"		, 22	, 4, 0)
            },
            // c_Ivk103_3
            new[]
            {
new ARCSTRUCT("Vплюс"		, 4		, 0, 0),
new ARCSTRUCT("Vминус"		, 8		, 0, 0),
new ARCSTRUCT("Qср"		, 12	, 0, 0),

new ARCSTRUCT("НС"		, 16	, 4, 0),
new ARCSTRUCT("Вкл"		, 18	, 4, 0),
new ARCSTRUCT("Сумм"		, 20	, 4, 0),
new ARCSTRUCT("Tнер"		, 22	, 4, 0)
            },
            // c_Ivk103_4
            new[]
            {
new ARCSTRUCT("Vплюс"		, 4		, 0, 0),
new ARCSTRUCT("Vминус"		, 8		, 0, 0),
new ARCSTRUCT("Qср"		, 12	, 0, 0),

new ARCSTRUCT("НС"		, 16	, 4, 0),
new ARCSTRUCT("Вкл"		, 18	, 4, 0),
new ARCSTRUCT("Сумм"		, 20	, 4, 0),
new ARCSTRUCT("Tнер"		, 22	, 4, 0),

new ARCSTRUCT("ДатаВремя1"	, 0		, 5, 0),

new ARCSTRUCT("Vплюс1"		, 4		, 0, 0),
new ARCSTRUCT("Vплюс2"		, 8		, 0, 0),
new ARCSTRUCT("Vплюс3"		, 12	, 0, 0),
new ARCSTRUCT("Vплюс4"		, 16	, 0, 0),
new ARCSTRUCT("Vплюс5"		, 20	, 0, 0),
new ARCSTRUCT("Vплюс6"		, 24	, 0, 0),
new ARCSTRUCT("Vплюс7"		, 28	, 0, 0),
new ARCSTRUCT("Vплюс8"		, 32	, 0, 0),
new ARCSTRUCT("Vплюс9"		, 36	, 0, 0),
new ARCSTRUCT("Vплюс10"	, 40	, 0, 0),
new ARCSTRUCT("Vплюс11"	, 44	, 0, 0),
new ARCSTRUCT("Vплюс12"	, 48	, 0, 0),
new ARCSTRUCT("Vплюс13"	, 52	, 0, 0),
new ARCSTRUCT("Vплюс14"	, 56	, 0, 0),
new ARCSTRUCT("Vплюс15"	, 60	, 0, 0),

new ARCSTRUCT("Vминус1"	, 64	, 0, 0),
new ARCSTRUCT("Vминус2"	, 68	, 0, 0),
new ARCSTRUCT("Vминус3"	, 72	, 0, 0),
new ARCSTRUCT("Vминус4"	, 76	, 0, 0),
new ARCSTRUCT("Vминус5"	, 80	, 0, 0),
new ARCSTRUCT("Vминус6"	, 84	, 0, 0),
new ARCSTRUCT("Vминус7"	, 88	, 0, 0),
new ARCSTRUCT("Vминус8"	, 92	, 0, 0),
new ARCSTRUCT("Vминус9"	, 96	, 0, 0),
new ARCSTRUCT("Vминус10"	, 100	, 0, 0),
new ARCSTRUCT("Vминус11"	, 104	, 0, 0),
new ARCSTRUCT("Vминус12"	, 108	, 0, 0),
new ARCSTRUCT("Vминус13"	, 112	, 0, 0),
new ARCSTRUCT("Vминус14"	, 116	, 0, 0),
new ARCSTRUCT("Vминус15"	, 120	, 0, 0),

new ARCSTRUCT("Qср1"		, 124	, 0, 0),
new ARCSTRUCT("Qср2"		, 128	, 0, 0),
new ARCSTRUCT("Qср3"		, 132	, 0, 0),
new ARCSTRUCT("Qср4"		, 136	, 0, 0),
new ARCSTRUCT("Qср5"		, 140	, 0, 0),
new ARCSTRUCT("Qср6"		, 144	, 0, 0),
new ARCSTRUCT("Qср7"		, 148	, 0, 0),
new ARCSTRUCT("Qср8"		, 152	, 0, 0),
new ARCSTRUCT("Qср9"		, 156	, 0, 0),
new ARCSTRUCT("Qср10"		, 160	, 0, 0),
new ARCSTRUCT("Qср11"		, 164	, 0, 0),
new ARCSTRUCT("Qср12"		, 168	, 0, 0),
new ARCSTRUCT("Qср13"		, 172	, 0, 0),
new ARCSTRUCT("Qср14"		, 176	, 0, 0),
new ARCSTRUCT("Qср15"		, 180	, 0, 0),

new ARCSTRUCT("НС1"		, 184	, 4, 0),
new ARCSTRUCT("НС2"		, 186	, 4, 0),
new ARCSTRUCT("НС3"		, 188	, 4, 0),
new ARCSTRUCT("НС4"		, 190	, 4, 0),
new ARCSTRUCT("НС5"		, 192	, 4, 0),
new ARCSTRUCT("НС6"		, 194	, 4, 0),
new ARCSTRUCT("НС7"		, 196	, 4, 0),
new ARCSTRUCT("НС8"		, 198	, 4, 0),
new ARCSTRUCT("НС9"		, 200	, 4, 0),
new ARCSTRUCT("НС10"		, 202	, 4, 0),
new ARCSTRUCT("НС11"		, 204	, 4, 0),
new ARCSTRUCT("НС12"		, 206	, 4, 0),
new ARCSTRUCT("НС13"		, 208	, 4, 0),
new ARCSTRUCT("НС14"		, 210	, 4, 0),
new ARCSTRUCT("НС15"		, 212	, 4, 0),

new ARCSTRUCT("Tсс1"		, 214	, 4, 0),
new ARCSTRUCT("Tсс2"		, 216	, 4, 0),
new ARCSTRUCT("Tсс3"		, 218	, 4, 0),
new ARCSTRUCT("Tсс4"		, 220	, 4, 0),
new ARCSTRUCT("Tсс5"		, 222	, 4, 0),
new ARCSTRUCT("Tсс6"		, 224	, 4, 0),
new ARCSTRUCT("Tсс7"		, 226	, 4, 0),
new ARCSTRUCT("Tсс8"		, 228	, 4, 0),
new ARCSTRUCT("Tсс9"		, 230	, 4, 0),
new ARCSTRUCT("Tсс10"		, 232	, 4, 0),
new ARCSTRUCT("Tсс11"		, 234	, 4, 0),
new ARCSTRUCT("Tсс12"		, 236	, 4, 0),
new ARCSTRUCT("Tсс13"		, 238	, 4, 0),
new ARCSTRUCT("Tсс14"		, 240	, 4, 0),
new ARCSTRUCT("Tсс15"		, 242	, 4, 0),

new ARCSTRUCT("Вкл1"		, 244	, 4, 0),
new ARCSTRUCT("Tнер1"		, 246	, 4, 0)
            },

            // c_Ivk103_15
            new[]
            {
new ARCSTRUCT("Vплюс"		, 4		, 0, 0),
new ARCSTRUCT("Vминус"		, 8		, 0, 0),
new ARCSTRUCT("Qср"		, 12	, 0, 0),

new ARCSTRUCT("НС"		, 16	, 4, 0),
new ARCSTRUCT("Вкл"		, 18	, 4, 0),
new ARCSTRUCT("Сумм"		, 20	, 4, 0),
new ARCSTRUCT("Tнер"		, 22	, 4, 0),

new ARCSTRUCT("ДатаВремя1"	, 0		, 5, 0),

new ARCSTRUCT("Vплюс1"		, 4		, 0, 0),
new ARCSTRUCT("Vплюс2"		, 8		, 0, 0),
new ARCSTRUCT("Vплюс3"		, 12	, 0, 0),
new ARCSTRUCT("Vплюс4"		, 16	, 0, 0),
new ARCSTRUCT("Vплюс5"		, 20	, 0, 0),
new ARCSTRUCT("Vплюс6"		, 24	, 0, 0),
new ARCSTRUCT("Vплюс7"		, 28	, 0, 0),
new ARCSTRUCT("Vплюс8"		, 32	, 0, 0),
new ARCSTRUCT("Vплюс9"		, 36	, 0, 0),
new ARCSTRUCT("Vплюс10"	, 40	, 0, 0),
new ARCSTRUCT("Vплюс11"	, 44	, 0, 0),
new ARCSTRUCT("Vплюс12"	, 48	, 0, 0),
new ARCSTRUCT("Vплюс13"	, 52	, 0, 0),
new ARCSTRUCT("Vплюс14"	, 56	, 0, 0),
new ARCSTRUCT("Vплюс15"	, 60	, 0, 0),

new ARCSTRUCT("Vминус1"	, 64	, 0, 0),
new ARCSTRUCT("Vминус2"	, 68	, 0, 0),
new ARCSTRUCT("Vминус3"	, 72	, 0, 0),
new ARCSTRUCT("Vминус4"	, 76	, 0, 0),
new ARCSTRUCT("Vминус5"	, 80	, 0, 0),
new ARCSTRUCT("Vминус6"	, 84	, 0, 0),
new ARCSTRUCT("Vминус7"	, 88	, 0, 0),
new ARCSTRUCT("Vминус8"	, 92	, 0, 0),
new ARCSTRUCT("Vминус9"	, 96	, 0, 0),
new ARCSTRUCT("Vминус10"	, 100	, 0, 0),
new ARCSTRUCT("Vминус11"	, 104	, 0, 0),
new ARCSTRUCT("Vминус12"	, 108	, 0, 0),
new ARCSTRUCT("Vминус13"	, 112	, 0, 0),
new ARCSTRUCT("Vминус14"	, 116	, 0, 0),
new ARCSTRUCT("Vминус15"	, 120	, 0, 0),

new ARCSTRUCT("Qср1"		, 124	, 0, 0),
new ARCSTRUCT("Qср2"		, 128	, 0, 0),
new ARCSTRUCT("Qср3"		, 132	, 0, 0),
new ARCSTRUCT("Qср4"		, 136	, 0, 0),
new ARCSTRUCT("Qср5"		, 140	, 0, 0),
new ARCSTRUCT("Qср6"		, 144	, 0, 0),
new ARCSTRUCT("Qср7"		, 148	, 0, 0),
new ARCSTRUCT("Qср8"		, 152	, 0, 0),
new ARCSTRUCT("Qср9"		, 156	, 0, 0),
new ARCSTRUCT("Qср10"		, 160	, 0, 0),
new ARCSTRUCT("Qср11"		, 164	, 0, 0),
new ARCSTRUCT("Qср12"		, 168	, 0, 0),
new ARCSTRUCT("Qср13"		, 172	, 0, 0),
new ARCSTRUCT("Qср14"		, 176	, 0, 0),
new ARCSTRUCT("Qср15"		, 180	, 0, 0),

new ARCSTRUCT("НС1"		, 184	, 4, 0),
new ARCSTRUCT("НС2"		, 186	, 4, 0),
new ARCSTRUCT("НС3"		, 188	, 4, 0),
new ARCSTRUCT("НС4"		, 190	, 4, 0),
new ARCSTRUCT("НС5"		, 192	, 4, 0),
new ARCSTRUCT("НС6"		, 194	, 4, 0),
new ARCSTRUCT("НС7"		, 196	, 4, 0),
new ARCSTRUCT("НС8"		, 198	, 4, 0),
new ARCSTRUCT("НС9"		, 200	, 4, 0),
new ARCSTRUCT("НС10"		, 202	, 4, 0),
new ARCSTRUCT("НС11"		, 204	, 4, 0),
new ARCSTRUCT("НС12"		, 206	, 4, 0),
new ARCSTRUCT("НС13"		, 208	, 4, 0),
new ARCSTRUCT("НС14"		, 210	, 4, 0),
new ARCSTRUCT("НС15"		, 212	, 4, 0),

new ARCSTRUCT("Tсс1"		, 214	, 4, 0),
new ARCSTRUCT("Tсс2"		, 216	, 4, 0),
new ARCSTRUCT("Tсс3"		, 218	, 4, 0),
new ARCSTRUCT("Tсс4"		, 220	, 4, 0),
new ARCSTRUCT("Tсс5"		, 222	, 4, 0),
new ARCSTRUCT("Tсс6"		, 224	, 4, 0),
new ARCSTRUCT("Tсс7"		, 226	, 4, 0),
new ARCSTRUCT("Tсс8"		, 228	, 4, 0),
new ARCSTRUCT("Tсс9"		, 230	, 4, 0),
new ARCSTRUCT("Tсс10"		, 232	, 4, 0),
new ARCSTRUCT("Tсс11"		, 234	, 4, 0),
new ARCSTRUCT("Tсс12"		, 236	, 4, 0),
new ARCSTRUCT("Tсс13"		, 238	, 4, 0),
new ARCSTRUCT("Tсс14"		, 240	, 4, 0),
new ARCSTRUCT("Tсс15"		, 242	, 4, 0),

new ARCSTRUCT("Вкл1"		, 244	, 4, 0),
new ARCSTRUCT("Tнер1"		, 246	, 4, 0)
            },

            // c_Ivk103_34
            new[]
            {
new ARCSTRUCT("Канал"		, 4	, 4, 0),
new ARCSTRUCT("КодОшибки"		, 6	, 4, 0)
            },
            // c_Ivk103_Falt1
            new[]
            {
new ARCSTRUCT("Режим"	, 4		, 4, 0)
            },
            // c_Ivk103_60
            new[]
            {
new ARCSTRUCT("Описание"	, 0	, 6, 0)
            }
        };
	}
}
