/*
 * Builds request frames for reading and writing device parameters and turns the device's replies
 * into text in the task's m_Answer, with each field opened by a tab and closed by a form feed.
 * FillRequestRead and FillRequestWrite pick the frame from m_Format and emit a command byte, a
 * big-endian register taken from m_ReadCode or m_WriteCode, and a count or a value. UnpackAnswer
 * checks the echoed command with CheckAnswer. For formats 15 and 16 it then decodes identification
 * or a whole record; for other formats it goes through UnpackFormat, Algoritm or SpecAlgoritm and
 * the unit lookup. State carried between calls lives on ClientTask as iStage, bClear, m_sVersion
 * and ver1 to ver4, and it drives two multi-call sequences: a depth read that first needs
 * identification, and ParPar 1101 and 1102, which read two registers over two stages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Drivers.ObvaTo3
{
	/// <summary>
	/// Overrides the request-building and reply-parsing members of Sp3Driver. Every private helper
	/// below is called only from those three overrides, and several of them also read or change the
	/// same ClientTask.
	/// </summary>
	internal class Sp3Driver_Vkg : Sp3Driver
	{
		/// <summary>
		/// Returns true for supported firmware. The Version1 setting is tried first and must read
		/// 82.1.z.w with z of at least 17. Otherwise the result and the four numbers come from
		/// CheckVersionGalleza on m_sVersion.
		/// </summary>
		private bool CheckVersion(ClientTask clientTask, out int ver1, out int ver2, out int ver3, out int ver4)
		{
			// The outs are zeroed so that a Version1 value that gets rejected leaves no partial
			// numbers behind; on the fallback path CheckVersionGalleza assigns them.
			ver1 = ver2 = ver3 = ver4 = 0;
			if (clientTask.EquipSettings.TryGetValue("Version1", out var str))
			{
				// Only a four-part result is accepted here; for example, a Version1 that parses to
				// 82, 1, 17, 0 passes with ver3 of 17, while 82, 1, 16, 9 falls through to the
				// m_sVersion check.
				var versionParts = EquipTypeInfo.GetVersionParts(str, 4, 4);
				if (versionParts != null &&
				    versionParts.Count == 4 &&
				    versionParts[0] == 82 &&
				    versionParts[1] == 1 &&
				    versionParts[2] >= 17)
				{
					ver1 = versionParts[0];
					ver2 = versionParts[1];
					ver3 = versionParts[2];
					ver4 = versionParts[3];
					return true;
				}
			}
			// This is reached when Version1 is absent, does not split into four numbers, or is
			// below 82.1.17, so the identification text stored in m_sVersion decides the result.
			return Sp3DriverHelper.CheckVersionGalleza(clientTask.m_sVersion, out ver1, out ver2, out ver3, out ver4);
		}

		/// <summary>
		/// 0 - старая версия; 1 - версия E17 (и выше)
		/// </summary>
		private int GetVersionGroup(ClientTask clientTask)
		{
			if (clientTask.EquipSettings.TryGetValue("Version1", out var str))
			{
				var versionParts = EquipTypeInfo.GetVersionParts(str, 4, 4);
				if (versionParts != null &&
				    versionParts.Count == 4)
				{
					if (versionParts[0] == 82 &&
					    versionParts[1] == 1)
					{
						if (versionParts[2] == 17 && versionParts[3] >= 1 ||
						    versionParts[2] > 17)
							return 1;
					}
					return 0;
				}
			}
			return -1;
		}

		/// <summary>
		/// Writes the column header row into m_Answer for the record reads of formats 15 and 16,
		/// after the identification reply. Each label set must line up one-for-one with the values
		/// UnpackAnswer emits for the same read code and version group. An unlisted read code
		/// leaves m_Answer unchanged.
		/// </summary>
		private void FillStruct(ClientTask myTask)
		{
			switch (myTask.m_ReadCode)
			{
				case 0: //GetLastProccesingStuffAnalog																
					// Group 1 has 21 labels, matching the six UInt32 values, one UInt16, one
					// Int16, two floats and eleven bytes decoded from offsets 8 to 54. The older
					// layout has 17 labels, and a group of -1 also gets the older headers.
					if (GetVersionGroup(myTask) == 1)
						myTask.m_Answer = "\tVрабИзм\f\tVрабПр\f\tVст\f\tm\f\tVстПревЛим\f\tE\f\tСИ\f\tt\f\tP1\f\tP2\f\tTраб" +
						                  "\f\tTtвне\f\tTP1вне\f\tTP2вне\f\tTQвне\f\tTQнуль\f\tTQмин\f\tTотсПР\f\tTошВыч\f\tTснТочнВыч\f\tСС\f";
					else
						myTask.m_Answer = "\tt\f\tP1\f\tP2\f\tVрабПр\f\tVст\f\tm\f\tVстПревЛим\f\tE\f\tСИ\f\tTtвне\f\tTP1вне\f\tTP2вне\f\tTQвне\f\tTQнуль\f\tTQмин\f\tTотсПит\f\tСС\f";
					break;
				case 1: //Get last awarize info
				case 2: //Get 24 hours info
				case 3: //Get prev day info
					// Group 1 again has 21 labels, decoded as six UInt32 values, a UInt16, an
					// Int16, two floats, ten UInt16 values and a byte. The older list inserts one
					// label before the last, giving 18, to match its extra UInt32 at offset 58.
					if (GetVersionGroup(myTask) == 1)
						myTask.m_Answer = "\tVрабИзм\f\tVрабПр\f\tVст\f\tm\f\tVстПревЛим\f\tE\f\tСИ\f\tt\f\tP1\f\tP2\f\tTраб" +
						                  "\f\tTtвне\f\tTP1вне\f\tTP2вне\f\tTQвне\f\tTQнуль\f\tTQмин\f\tTотсПР\f\tTошВыч\f\tTснТочнВыч\f\tСС\f";
					else
						myTask.m_Answer = "\tt\f\tP1\f\tP2\f\tVрабПр\f\tVст\f\tm\f\tVстПревЛим\f\tE\f\tСИ\f\tTtвне\f\tTP1вне\f\tTP2вне\f\tTQвне\f\tTQнуль\f\tTQмин\f\tTотсПит\f\tVпрев\f\tСС\f";
					break;
				// Headers for the event-record reads: five labels for read code 4, and the same
				// list minus the last for read code 5. They match the date column plus the value
				// columns that UnpackAnswer writes for these records.
				case 4: //GetLastPresInput																
					myTask.m_Answer = "\tДатаВремя\f\tИндекс_параметра\f\tСтароеЗначение\f\tНовоеЗначение\f\tФлаги\f";
					break;
				case 5: //GetLastPresSecondaryInput														
					myTask.m_Answer = "\tДатаВремя\f\tИндекс_параметра\f\tСтароеЗначение\f\tНовоеЗначение\f";
					break;
			}
		}

		/// <summary>
		/// Picks the command byte the reply must echo, based on format, direction and depth fields,
		/// and compares it with Answer[0]. A match returns 0. If the reply carries the command with
		/// bit 0x80 set, Answer[1] equal to 3 gives 53 and any other value gives 50. Any other
		/// first byte gives 52, a reply under two bytes gives 51, and an unlisted format gives 2.
		/// Example: a read of format 1 expects 0x03, so a reply starting 0x83 0x03 returns 53.
		/// </summary>
		private int CheckAnswer(int iFormat, byte[] Answer, int iFlag, int m_mLen, int m_mStart)
		{
			if (Sp3DriverHelper.GetSize(Answer) < 2)
				return 51;
			byte cmd;
			switch (iFormat)
			{
                case 1: //Параметр без вренного среза, dword
                case 3: //Параметр без вренного среза, float
                case 14: //Массив float без овременного среза
                    // iFlag 0 is a read; any other value is a write, and writes of these formats
                    // are answered with 0x10, the same byte FillRequestWrite sends for formats 1
                    // and 3.
                    if (iFlag == 0)
                        cmd = 0x03;
                    else
                        cmd = 0x10;
                    break;
                case 2: //Параметр без временного среза, dword
                case 4: //Параметр без временного среза, float
                case 6: //Параметр без временного среза, byte
                case 8: //Параметр без временного среза, char
                case 10: //Параметр без временного среза, ushort
                case 12: //Параметр без временного среза, short
                case 27: //Параметр без временного среза, версия(string)
                    // These formats are read with 0x04 whatever iFlag holds, matching
                    // FillRequestRead.
                    cmd = 0x04;
					break;
                case 5: //Параметр со временным срезом, byte
                case 7: //Параметр со временным срезом, char
                case 9: //Параметр со временным срезом, ushort
                case 11: //Параметр со временным срезом, short
                    // FillRequestWrite sends writes of the byte, ushort and short formats as 0x06,
                    // so the reply must echo 0x06.
                    if (iFlag == 0)
                        cmd = 0x03;
                    else
                        cmd = 0x06;
                    break;
                case 13: //Серийный номер
                    cmd = 0x11;
					break;
                case 15: //Состояние УЗЕЛ автоматов уровня Украины
                case 16: //Состояние УЗЕЛ автоматов уровня Украины с дополнительным указателем
					// Zero length and zero start mark the identification request 0x11 in
					// FillRequestRead; any other pair means the depth read sent as 0x41.
					if (m_mLen == 0 && m_mStart == 0)
						cmd = 0x11;
					else
						cmd = 0x41;
					break;
                case 17: //Записать значения параметров в заданное FLASH
                    if (iFlag == 0)
						cmd = 0x03;
                    else
						cmd = 0x10;
					break;
				default:
					return 2;
			}
			if (Answer[0] == cmd)
				return 0;
			if (Answer[0] == (cmd | 0x80))
			{
				cmd = Answer[1];
				if (cmd == 3)
					return 53;
				return 50;
			}
			return 52;
		}

		/// <summary>
		/// Decodes the reply for m_Format into one of the ref value slots and sets iDataType to
		/// name the slot that is valid; the other slots keep their values. Multi-byte fields are
		/// big-endian from offset 2, so each one is taken, reversed and given to BitConverter,
		/// which reads little-endian on a little-endian machine. For example, bytes 00 00 01 2C
		/// give 300. A short reply gives 51 and an unlisted format gives 2.
		/// </summary>
		private int UnpackFormat(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, byte[] Answer, ref int iFlagReadWrite)
		{
			uint ii;
			switch (myTask.m_Format)
			{
                case 1: //Параметр без вренного среза, dword
                    if (iFlagReadWrite == 0)
					{
						// A read reply has the command, one byte at offset 1 and four data bytes
						// at 2 to 5, hence the six-byte minimum.
						if (Sp3DriverHelper.GetSize(Answer) < 6)
							return 51;
						iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
						dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
					}
					else
					{
						// A write reply echoes the register in bytes 1 and 2 and a count in bytes
						// 3 and 4. The register must equal m_ReadCode, otherwise 53 is returned.
						// The count must be 2, otherwise 22 is returned, which UnpackAnswer turns
						// into a rejected-data message and 100.
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return 51;
						ii = Sp3DriverHelper.GetAt(Answer, 1);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						if (ii != (uint) myTask.m_ReadCode)
							return 53;
						ii = Sp3DriverHelper.GetAt(Answer, 3);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 4);
						if (ii != 2)
							return 22;
						iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
						// The reply carries no value, so the written number is read back from
						// m_Answer, where FillRequestWrite stored its text; if that text does not
						// parse, 23 is returned.
						if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out dwValue))
							return 23;
					}
					break;
                case 2: //Параметр без временного среза, dword
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
						return 51;
					// For these ParPar values the same format is read twice. Stage 0 reads
					// m_ReadCode and takes the four bytes as an unsigned integer; a later stage
					// reads m_WriteCode and takes them as a float. Both land in dValue so that
					// UnpackAnswer can join them.
					if ((myTask.m_ParPar == 1100) || (myTask.m_ParPar == 1101) || (myTask.m_ParPar == 1102))
					{
						if (myTask.iStage == 0)
						{
							iDataType = Sp3DriverDataTypeEnum.t8_Double;
							dValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
						}
						else
						{
							iDataType = Sp3DriverDataTypeEnum.t8_Double;
							dValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
						}
					}
					else
					{
						iDataType = Sp3DriverDataTypeEnum.t1_DWORD;
						dwValue = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
					}
					break;
                case 3: //Параметр без вренного среза, float
                    if (iFlagReadWrite == 0)
					{
						if (Sp3DriverHelper.GetSize(Answer) < 6)
							return 51;
						iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
						flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
					}
					else
					{
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return 51;
						ii = Sp3DriverHelper.GetAt(Answer, 1);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						// At stage 0 the echoed register must equal m_ReadCode; at any later stage
						// it must equal m_WriteCode.
						if (myTask.iStage == 0)
						{
							if (ii != (uint) myTask.m_ReadCode)
								return 53;
						}
						else
						{
							if (ii != (uint) myTask.m_WriteCode)
								return 53;
						}
						ii = Sp3DriverHelper.GetAt(Answer, 3);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 4);
						if (ii != 2)
							return 22;
						iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
						// As for format 1, the value comes from the text FillRequestWrite left in
						// m_Answer, and 23 is returned if that text does not parse.
						if (!Sp3DriverHelper.Scanf(myTask.m_Answer, out flValue))
							return 23;
					}
					break;
                case 4: //Параметр без временного среза, float
                    if (Sp3DriverHelper.GetSize(Answer) < 6)
						return 51;
					iDataType = Sp3DriverDataTypeEnum.t2_FLOAT;
					flValue = BitConverter.ToSingle(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
					break;
                case 5: //Параметр со временным срезом, byte
                    if (iFlagReadWrite == 0)
					{
						if (Sp3DriverHelper.GetSize(Answer) < 4)
							return 51;
						// The read reply must have 2 at offset 1 followed by two data bytes,
						// otherwise 54 is returned; the byte format keeps only the second data
						// byte, at offset 3.
						if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
							return 54;
						iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
						bValue = Sp3DriverHelper.GetAt(Answer, 3);
					}
					else
					{
						// A 0x06 write reply echoes the register in bytes 1 and 2 and the value in
						// bytes 3 and 4; the byte format takes offset 4, the low half.
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return 51;
						ii = Sp3DriverHelper.GetAt(Answer, 1);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						if (ii != (uint) myTask.m_ReadCode)
							return 53;
						iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
						bValue = Sp3DriverHelper.GetAt(Answer, 4);
					}
					break;
                case 6: //Параметр без временного среза, byte
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
						return 51;
					if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
						return 54;
					iDataType = Sp3DriverDataTypeEnum.t3_BYTE;
					bValue = Sp3DriverHelper.GetAt(Answer, 3);
					break;
                case 9: //Параметр со временным срезом, ushort
                    if (iFlagReadWrite == 0)
					{
						if (Sp3DriverHelper.GetSize(Answer) < 4)
							return 51;
						if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
							return 54;
						iDataType = Sp3DriverDataTypeEnum.t5_UShort;
						wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
					}
					else
					{
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return 51;
						ii = Sp3DriverHelper.GetAt(Answer, 1);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						if (ii != (uint) myTask.m_ReadCode)
							return 53;
						iDataType = Sp3DriverDataTypeEnum.t5_UShort;
						// The value echoed by the device in bytes 3 and 4 becomes the result, not
						// the text of the request.
						wValue = BitConverter.ToUInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
					}
					break;
                case 10: //Параметр без временного среза, ushort
                    if (Sp3DriverHelper.GetSize(Answer) < 4)
						return 51;
					if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
						return 54;
					iDataType = Sp3DriverDataTypeEnum.t5_UShort;
					wValue = BitConverter.ToUInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
					break;
                case 11: //Параметр со временным срезом, short
                    if (iFlagReadWrite == 0)
					{
						if (Sp3DriverHelper.GetSize(Answer) < 4)
							return 51;
						if (Sp3DriverHelper.GetAt(Answer, 1) != 2)
							return 54;
						iDataType = Sp3DriverDataTypeEnum.t6_Short;
						shValue = BitConverter.ToInt16(Answer.Skip(2).Take(2).Reverse().ToArray(), 0);
					}
					else
					{
						if (Sp3DriverHelper.GetSize(Answer) < 5)
							return 51;
						ii = Sp3DriverHelper.GetAt(Answer, 1);
						ii = (ii << 8) | Sp3DriverHelper.GetAt(Answer, 2);
						if (ii != (uint) myTask.m_ReadCode)
							return 53;
						iDataType = Sp3DriverDataTypeEnum.t6_Short;
						shValue = BitConverter.ToInt16(Answer.Skip(3).Take(2).Reverse().ToArray(), 0);
					}
					break;
                case 13: //Серийный номер
                    if (Sp3DriverHelper.GetSize(Answer) < 3)
						return 51;
					iDataType = Sp3DriverDataTypeEnum.t7_String;
					// The serial number is the text from offset 2 up to the first zero byte,
					// decoded with code page 1251. The three-byte minimum allows for at least one
					// text byte.
					strValue = StringHelper.StringFromBytes(1251, Answer.Skip(2).TakeWhile(c => c != 0).ToArray(), 0);
					break;
				case 27: //Версия ПО
					if (Sp3DriverHelper.GetSize(Answer) < 6)
						return 51;
					iDataType = Sp3DriverDataTypeEnum.t7_String;
					// The version arrives as a four-byte big-endian number, which
					// GetVersionFromUI32 turns into text.
					strValue = Sp3DriverHelper.GetVersionFromUI32(BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0));
					break;
				default:
					return 2;
			}
			return 0;
		}

		/// <summary>
		/// Turns the decoded value into the display string Value. Codes 2 and 6 read dwValue, the
		/// float codes read flValue and 401 reads wValue, whatever iDataType says. Any other code
		/// formats the slot named by iDataType, and an unknown type gives 9. Invariant culture
		/// keeps the decimal separator a point.
		/// </summary>
		private int Algoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, ref int iFlagReadWrite, ref string Value)
		{
			switch (myTask.m_AlgorithmCode)
			{
                case 2: //Unix Time
                    Value = Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in dwValue), false, 0);
					break;
                case 6: //СекВВч
                    // Seconds become hours with two decimals: 5400 gives "1.50".
                    Value = (dwValue / 3600.0).ToString("f2", CultureInfo.InvariantCulture);
					break;
                case 7: //2 FloatF2
                    Value = flValue.ToString("f2", CultureInfo.InvariantCulture);
					break;
                case 20: //3 FloatF3
                    Value = flValue.ToString("f3", CultureInfo.InvariantCulture);
					break;
                case 21: //6 FloatF6
                    Value = flValue.ToString("f6", CultureInfo.InvariantCulture);
					break;
                case 22: //4 FloatF4
                    Value = flValue.ToString("f4", CultureInfo.InvariantCulture);
					break;
                case 23: //5 FloatF5
					Value = flValue.ToString("f5", CultureInfo.InvariantCulture);
					break;
				case 401: //Hex4
					// Four upper-case hex digits: 255 gives "00FF" and 4660 gives "1234".
					Value = wValue.ToString("X4");
					break;
				default:
					switch (iDataType)
					{
						case Sp3DriverDataTypeEnum.t1_DWORD:
							Value = dwValue.ToString();
							break;
						case Sp3DriverDataTypeEnum.t2_FLOAT:
							// G7 keeps up to seven significant digits, so 3.14159274f gives
							// "3.141593".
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
							// G7 is used for doubles too, so integers longer than seven digits
							// switch to exponent form: 12345678 gives "1.234568E+07".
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
		/// Returns 11 without touching its arguments; UnpackAnswer calls it for units ID 36 and
		/// returns that code.
		/// </summary>
		private int SpecAlgoritm(ref Sp3DriverDataTypeEnum iDataType, ref uint dwValue, ref float flValue, ref byte bValue, ref sbyte chValue, ref ushort wValue, ref short shValue, ref string strValue, ref double dValue, ClientTask myTask, UzelDesc myUzel, ref int iFlagReadWrite, ref string Value, ref string Unit)
		{
			return 11;
		}

		/// <summary>
		/// Turns the reply to a request from FillRequestRead or FillRequestWrite into text in
		/// myTask.m_Answer, with each field opened by a tab and closed by a form feed. It returns 0
		/// on success, 100 or 101 with a message when the device refuses, or a nonzero code passed
		/// up from the helpers. Paths that advance iStage set bClear to true, and paths that write
		/// a final answer set it to false.
		/// </summary>
		internal override int UnpackAnswer(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, byte[] Answer, List<UnitsDescription> Units, int iFlagReadWrite)
		{
			// The slots start at defaults; UnpackFormat fills one of them and Algoritm reads from
			// them, so a slot that was never filled shows as 0 or as an empty string.
			var iDataType = Sp3DriverDataTypeEnum.t0_Unknown;
			var dwValue = 0U;
			var flValue = 0f;
			byte bValue = 0;
			sbyte chValue = 0;
			ushort wValue = 0;
			short shValue = 0;
			var strValue = "";
			double dValue = 0;
			int ii, jj;
			var sUnits = "";
			var Value = "";

			// At stage 0 of a depth read with an unknown version, FillRequestRead sends
			// identification. Its answer stores m_sVersion, and the next stage sends the depth read.
			if (myTask.m_Format == 15 && myTask.iStage == 0 && !(myTask.m_mLen == 0 && myTask.m_mStart == 0) &&
			    myTask.ProductVersion[0] < 4 && myTask.ver1 == 0 && Sp3DriverHelper.GetSize(Answer) >= 3 && Answer[0] == 0x11)
			{
				myTask.m_sVersion = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0).ToArray(), 0);
				myTask.bClear = true;
				myTask.iStage = 1;
				return 0;
			}

			// A result of 50 is a refusal with a code other than 3. It becomes a not-supported
			// message with 101 for a read, or a rejected message with 100 for a write.
			if ((ii = CheckAnswer(myTask.m_Format, Answer, iFlagReadWrite, myTask.m_mLen, myTask.m_mStart)) == 50)
			{
				if (iFlagReadWrite == 0) //ReadGetErrCode
				{
					myTask.m_Answer = "\tФункция не поддерживается\f";
					myTask.bClear = false;
					return 101;
				}
				myTask.m_Answer = "\tДанные отвергнуты\f";
				myTask.bClear = false;
				return 100;
			}
			// A refusal with code 3 on a depth read of format 15 or 16 yields a "no data" row
			// stamped with taskTime. Other formats get the same messages as above but return 0.
			if (ii == 53)
			{
				if (myTask.m_Format == 15 || myTask.m_Format == 16) //набор параметров zzzz(003)
				{
					if (!(myTask.m_mLen == 0 && myTask.m_mStart == 0))
					{
						strValue = Sp3DriverHelper.FormatDateTime(myTask.taskTime, true, 1);
						strValue += "\tDopUkazatel\f";
						strValue += "\tНет данных\f";
						myTask.m_Answer = strValue;
						myTask.bClear = false;
						return 0;
					}
				}
				if (iFlagReadWrite == 0) //ReadGetErrCode
					myTask.m_Answer = "\tФункция не поддерживается\f";
				else
					myTask.m_Answer = "\tДанные отвергнуты\f";
				myTask.bClear = false;
				return 0;
			}
			// The remaining codes, such as 2, 51 and 52, are passed straight up.
			if (ii != 0)
				return ii;

			if (myTask.m_Format == 15 || myTask.m_Format == 16) //набор параметров zzzz(003)
			{
				// With zero length and zero start, the reply is identification: the text from
				// offset 2 to the first zero byte becomes m_sVersion. An unsupported version
				// returns 33 before any headers are written.
				if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
				{
					if (Sp3DriverHelper.GetSize(Answer) < 3)
						return 51;
					myTask.m_sVersion = StringHelper.StringFromBytes(1251, Answer.Skip(2).Take(Sp3DriverHelper.GetSize(Answer) - 2).TakeWhile(c => c != 0).ToArray(), 0);
					if (CheckVersion(myTask, out var ver1, out var ver2, out var ver3, out var ver4))
					{
						myTask.ver1 = ver1;
						myTask.ver2 = ver2;
						myTask.ver3 = ver3;
						myTask.ver4 = ver4;
					}
					else
						return 33;
					// Once the version numbers are stored, the header row is written; the value
					// rows come from later depth reads.
					FillStruct(myTask);
					myTask.bClear = false;
					return 0;
				}
				//моментальный срез по vsnTTYINFO('001'):zzzz(003)
				switch (myTask.m_ReadCode)
				{
					case 0: //0_LastProccesingStuffAnalog
					case 1: //1_LastAwarizeInfo
					case 2: //2_Last24HoursInfo
					case 3: //3_LastPreviosInfo
						// A group of -1, meaning no usable Version1, returns 12, the same code
						// FillRequestRead returns for it.
						if ((ii = GetVersionGroup(myTask)) < 0)
							return 12;
						// The minimum reply length depends on read code and version group; group 1
						// records are longer.
						int ctRecSize;
						if (myTask.m_ReadCode == 0)
						{
							if (ii == 1)
								ctRecSize = 53;
							else
								ctRecSize = 48;
						}
						else
						{
							if (ii == 1)
								ctRecSize = 63;
							else
								ctRecSize = 61;
						}

						if (Sp3DriverHelper.GetSize(Answer) < ctRecSize)
							return 51;

						//восстановить actual время и вычислить стартовое время, для которого нужно найти значения
						var actualTime = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
						var Date = Sp3DriverHelper.TranslateSecsToDate(in actualTime);
						var bNeedData = myTask.ContractStartTimeOfRow <= Date && Date < myTask.ContractStartTimeOfNextRow;
						// The row is always stamped one second before the next row's start, so a
						// next row at 10:00:00 gives 09:59:59. A record outside the range yields
						// "Нет данных" under that stamp.
						Date = myTask.ContractStartTimeOfNextRow - new TimeSpan(0, 0, 0, 1);
						if (!bNeedData)
						{
							strValue = Sp3DriverHelper.FormatDateTime(Date, true, 1);
							strValue += "\tDopUkazatel\f";
							strValue += "\tНет данных\f";
							myTask.m_Answer = strValue;
							myTask.bClear = false;
							return 0;
						}

						// The row holds the timestamp, the DopUkazatel marker, then the values in
						// the order of FillStruct's labels for the same read code and group.
						strValue = Sp3DriverHelper.FormatDateTime(Date, true, 1);
						strValue += "\tDopUkazatel\f";
						if (myTask.m_ReadCode == 0)
						{
							//E17Last Analog
							if (ii == 1)
							{
								// Group 1 analog record: six UInt32 values at offsets 8 to 28, a
								// UInt16 at 32, an Int16 at 34, floats at 36 and 40, then bytes 44
								// to 54, for 21 values in all.
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(8).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(12).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(16).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(20).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(24).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(28).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(32).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToInt16(Answer.Skip(34).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(36).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(40).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{Sp3DriverHelper.GetAt(Answer, 44)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 45)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 46)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 47)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 48)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 49)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 50)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 51)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 52)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 53)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 54)}\f";
							}
							else
							{
								// Older analog record: an Int16 at 8, floats at 10 and 14, five
								// UInt32 values from 18, a UInt16 at 38, bytes 40 to 46, and byte
								// 49, for 17 values; bytes 47 and 48 are not read.
								strValue +=
									$"\t{BitConverter.ToInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(14).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(18).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(22).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(26).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(30).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(34).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(38).Take(2).Reverse().ToArray(), 0)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 40)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 41)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 42)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 43)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 44)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 45)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 46)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 49)}\f";
							}
						}
						else
						{
							//E17Last Presense
							if (ii == 1)
							{
								// Group 1: the same first ten values as the analog record, then
								// ten UInt16 values from offsets 44 to 62 and the byte at 64.
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(8).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(12).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(16).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(20).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(24).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(28).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(32).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToInt16(Answer.Skip(34).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(36).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(40).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(44).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(46).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(48).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(50).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(52).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(54).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(56).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(58).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(60).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(62).Take(2).Reverse().ToArray(), 0)}\f";
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 64)}\f";
							}
							else
							{
								// Older record: an Int16, two floats, five UInt32 values, eight
								// UInt16 values from 38 to 52, a UInt32 at 58 and the byte at 62,
								// for 18 values; bytes 54 to 57 are not read.
								strValue +=
									$"\t{BitConverter.ToInt16(Answer.Skip(8).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(14).Take(4).Reverse().ToArray(), 0))}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(18).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(22).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(26).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(30).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(34).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(38).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(40).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(42).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(44).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(46).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(48).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(50).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt16(Answer.Skip(52).Take(2).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{BitConverter.ToUInt32(Answer.Skip(58).Take(4).Reverse().ToArray(), 0)}\f";
								strValue +=
									$"\t{Sp3DriverHelper.GetAt(Answer, 62)}\f";
							}

							// Read codes 1 to 3 finish here; read code 0 breaks out of the switch
							// and gets the same assignment after it.
							myTask.m_Answer = strValue;
							myTask.bClear = false;
							return 0;
						}

						break;
					case 4: //4_LastPresInput
					case 5: //5_LastPresSecondaryInput
						if ((ii = GetVersionGroup(myTask)) < 0)
							return 12;
						if (myTask.m_ReadCode == 4)
						{
							if (ii == 1)
								ctRecSize = 15;
							else
								ctRecSize = 13;
						}
						else
						{
							// The secondary-input record is read only in group 1; group 0 returns
							// 101, as FillRequestRead does before sending anything.
							if (ii == 0)
								return 101;
							ctRecSize = 14;
						}

						if (Sp3DriverHelper.GetSize(Answer) < ctRecSize)
						{
							// A three-byte reply with zero at offset 2 is an empty record. It
							// becomes a row keyed by m_mStart and marked "Нет данных" instead of
							// being rejected as short.
							if (Sp3DriverHelper.GetAt(Answer, 2) == 0 && Sp3DriverHelper.GetSize(Answer) == 3)
							{
								strValue = $"\t{myTask.m_mStart}\f";
								strValue += "\tDopUkazatel\f\tНет данных\f";
								myTask.m_Answer = strValue;
								myTask.bClear = false;
								return 0;
							}
							return 51;
						}

						// The row key is the UInt16 at offset 6, and the UInt32 at offset 2 is the
						// record time; a time of zero marks an empty slot.
						strValue = $"\t{BitConverter.ToUInt16(Answer.Skip(6).Take(2).Reverse().ToArray(), 0)}\f";
						strValue += "\tDopUkazatel\f";
						var recordSecs = BitConverter.ToUInt32(Answer.Skip(2).Take(4).Reverse().ToArray(), 0);
						if (recordSecs == 0)
							strValue += "\tНет данных\f";
						else
						{
							strValue += Sp3DriverHelper.FormatDateTime(Sp3DriverHelper.TranslateSecsToDate(in recordSecs), true, 0);
							// Group 0 takes the byte at 12 and the float at 8, which fills the
							// old-value column and leaves the new-value column blank. Group 1
							// takes the byte at 8 and the float at 10, which fills the new-value
							// column. For read code 4 a flags column follows: byte 14 in group 1,
							// blank in group 0.
							if (ii == 0)
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 12)}\f";
							else
								strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 8)}\f";
							if (ii == 0)
								strValue += $"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(8).Take(4).Reverse().ToArray(), 0))}\f";
							else
								strValue += "\t\f";
							if (ii == 0)
								strValue += "\t\f";
							else
								strValue += $"\t{Sp3DriverHelper.Format(BitConverter.ToSingle(Answer.Skip(10).Take(4).Reverse().ToArray(), 0))}\f";
							if (myTask.m_ReadCode == 4)
							{
								if (ii == 0)
									strValue += "\t\f";
								else
									strValue += $"\t{Sp3DriverHelper.GetAt(Answer, 14)}\f";
							}
						}

						break;
					default:
						return 14;
				}

				// Reached by read code 0 and by read codes 4 and 5.
				myTask.m_Answer = strValue;
				myTask.bClear = false;
				return 0;
			}

			//Распаковка ответа в значение
			ii = UnpackFormat(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, Answer, ref iFlagReadWrite);
			// A 22, from a write reply whose count is not 2, is reported as rejected data with
			// 100.
			if (ii == 22)
			{
				myTask.m_Answer = "\tДанные отвергнуты\f";
				myTask.bClear = false;
				return 100;
			}
			if (ii != 0)
				return ii;

			//Выполнение алгоритма для значения
			if (myTask.m_UnitsID != 36)
			{
				// The unit text is looked up by m_UnitsID, and the first match wins. If nothing
				// matches, jj ends equal to the list size and 6 is returned before any formatting.
				for (jj = 0; jj < Sp3DriverHelper.GetSize(Units); jj++)
				{
					if (myTask.m_UnitsID == (Sp3DriverHelper.GetAt(Units, jj)).m_UnitsID)
					{
						sUnits = (Sp3DriverHelper.GetAt(Units, jj)).m_sUnitsSI;
						break;
					}
				}
				if (jj == Sp3DriverHelper.GetSize(Units))
					return 6; //Unit not found
				ii = Algoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, ref iFlagReadWrite, ref Value);
				if (ii != 0)
					return ii;
			}
			else
			{
				// Units ID 36 goes to SpecAlgoritm, and its 11 is returned, so such tasks produce
				// no answer here.
				ii = SpecAlgoritm(ref iDataType, ref dwValue, ref flValue, ref bValue, ref chValue, ref wValue, ref shValue, ref strValue, ref dValue, myTask, myUzel, ref iFlagReadWrite, ref Value, ref sUnits);
				if (ii != 0)
					return ii;
			}

			//Задание размерности
			int l;
			// Most ParPar values write one field holding the value, a tab and the unit text; 1101
			// and 1102 join two stage readings into one number.
			switch (myTask.m_ParPar)
			{
                case 1101: //Тангенс угла, четыре знака
                case 1102: //Let отклонения по частоте
                    // Stage 0 stores a tab plus the integer's G10 text, moves to stage 1 and
                    // returns, so the next FillRequestRead reads m_WriteCode, whose float arrives
                    // here at stage 1. Example: 12 gives "\t12".
                    if (myTask.iStage == 0)
					{
						myTask.m_Answer = "\t" + dValue.ToString("G10", CultureInfo.InvariantCulture);
						myTask.bClear = true;
						myTask.iStage = 1;
						return 0;
					}
					else
					{
						// The stage 1 float is rounded to three decimals, so 0.3456 gives "0.346",
						// with ii as the point's index, 1, and l as the length, 5.
						var strMsg = ((float) dValue).ToString("f3", CultureInfo.InvariantCulture);
						ii = strMsg.IndexOf(".");
						if (ii >= 0)
						{
							l = Sp3DriverHelper.GetLength(strMsg);
							if (myTask.m_ParPar == 1102)
							{
								// For 1102, l - ii - 1 characters, the digits after the point, are
								// requested from Right and capped at three. The stage 0 text then
								// drops its leading tab. A single remaining character gets "\t0."
								// in front; longer text is cut at any point and gets a point
								// inserted before its last character.
								strMsg = Sp3DriverHelper.Right(strMsg, l - ii - 1);
								l = Sp3DriverHelper.GetLength(strMsg);
								if (l > 3)
									strMsg = Sp3DriverHelper.Left(strMsg, 3);
								l = Sp3DriverHelper.GetLength(myTask.m_Answer);
								if (l > 1)
								{
									myTask.m_Answer = Sp3DriverHelper.Right(myTask.m_Answer, l - 1);
									l--;
								}
								if (l < 2)
								{
									strValue = "\t0.";
									strValue += myTask.m_Answer;
									myTask.m_Answer = strValue;
								}
								else
								{
									ii = myTask.m_Answer.IndexOf(".");
									if (ii >= 0)
										myTask.m_Answer = Sp3DriverHelper.Left(myTask.m_Answer, ii);
									strValue = myTask.m_Answer;
									myTask.m_Answer = "\t";
									myTask.m_Answer += strValue;
									l = Sp3DriverHelper.GetLength(myTask.m_Answer);
									strValue = Sp3DriverHelper.Right(myTask.m_Answer, 1);
									myTask.m_Answer = Sp3DriverHelper.Left(myTask.m_Answer, l - 1);
									myTask.m_Answer += ".";
									myTask.m_Answer += strValue;
								}
							}
							else
								strMsg = Sp3DriverHelper.Right(strMsg, l - ii);
							myTask.m_Answer += strMsg;
						}
						// The unit follows in both cases; when the float text has no point, the
						// stage 0 text is sent without fraction digits.
						myTask.m_Answer = myTask.m_Answer + "\t" + sUnits + "\f";
						myTask.bClear = false;
						return 0;
					}
				default:
					myTask.m_Answer = "\t" + Value + "\t" + sUnits + "\f";
					myTask.bClear = false;
					return 0;
			}
		}

		/// <summary>
		/// Builds the write frame for the task's format into Request. For formats 1 and 3 it leaves
		/// the parsed value's text in m_Answer, which UnpackFormat reads back after the reply.
		/// Returns 13 when NewValue does not parse and 38 for formats it does not write.
		/// </summary>
		internal override int FillRequestWrite(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request, string NewValue)
		{
			// Commas become points so that a decimal written either way parses the same.
			NewValue = NewValue.Replace(",", ".");
			byte bb;
			ushort www;
			short shhh;
			uint ii;
			float flfl;

			// Under algorithm 2 the input is a date; it is turned into seconds and then parsed as
			// a number below, the reverse of TranslateSecsToDate.
			if (myTask.m_AlgorithmCode == 2)
			{
				if (!Sp3DriverHelper.Scanf(NewValue, out DateTime Date))
					return 13;
				NewValue = Sp3DriverHelper.DateToSecs(in Date).ToString();
			}

			switch (myTask.m_Format)
			{
                case 1: //Параметр без временного среза, dword
                    // The frame is command 0x10, register high and low bytes, a register count of
                    // 0x0002, a byte count of 4, then the value big-endian, so 300 is sent as 00
                    // 00 01 2C.
                    Request.Add(0x10);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					Request.Add(0);
					Request.Add(0x02);
					Request.Add(0x04);
					if (!Sp3DriverHelper.Scanf(NewValue, out ii))
						return 13;
					Request.Add((byte) (ii >> 24));
					Request.Add((byte) (ii >> 16));
					Request.Add((byte) (ii >> 8));
					Request.Add((byte) ii);
					myTask.m_Answer = ii.ToString();
                    break;
                case 3: //Параметр без временного среза, float
                    Request.Add(0x10);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					Request.Add(0);
					Request.Add(0x02);
					Request.Add(0x04);
					if (!Sp3DriverHelper.Scanf(NewValue, out flfl))
						return 13;
					// The float's bytes are reversed into big-endian order on a little-endian
					// machine, mirroring the reversal in UnpackFormat.
					Request.AddRange(BitConverter.GetBytes(flfl).Reverse().ToArray());
					myTask.m_Answer = Sp3DriverHelper.Format(flfl);
					break;
                case 5: //Параметр со временным срезом, byte
                    // Command 0x06 carries the register and then two value bytes; the byte format
                    // sends a zero high byte, so 7 goes out as 00 07.
                    Request.Add(0x06);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out bb))
						return 13;
					Request.Add(0);
					Request.Add(bb);
                    break;
                case 9: //Параметр со временным срезом, ushort
                    Request.Add(0x06);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out www))
						return 13;
					Request.Add((byte) (www >> 8));
					Request.Add((byte) www);
                    break;
                case 11: //Параметр со временным срезом, short
                    Request.Add(0x06);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					if (!Sp3DriverHelper.Scanf(NewValue, out shhh))
						return 13;
					// A short's sign lands in the high byte, so -2 is sent as FF FE.
					Request.Add((byte) (shhh >> 8));
					Request.Add((byte) shhh);
                    break;
				default:
					return 38;
			}
			return 0;
		}

		/// <summary>
		/// Builds the read frame for the task's format and stage into Request. Most formats send a
		/// command, the register high and low bytes, and a register count. Identification is the
		/// single byte 0x11, and depth reads use 0x41 with either a time or a pointer. Returns 2
		/// for unlisted formats, and 39, 12, 40 or 101 when a depth read cannot be built.
		/// </summary>
		internal override int FillRequestRead(EquipManagerParams parameters, ClientTask myTask, UzelDesc myUzel, List<byte> Request)
		{
			int ii, jj;

			switch (myTask.m_Format)
			{
				case 2: //Параметр без временного среза, dword
				case 4: //Параметр без временного среза, float
				case 27: //Версия ПО
					switch (myTask.m_ParPar)
					{
						case 1100: //Тангенс угла
						case 1101: //Тангенс угла, четыре знака
						case 1102: //Let отклонения по частоте
							// Stage 0 reads m_ReadCode, and later stages read m_WriteCode;
							// UnpackAnswer joins the two readings.
							if (myTask.iStage == 0)
							{
								Request.Add(0x04);
								Request.Add((byte) (myTask.m_ReadCode >> 8));
								Request.Add((byte) myTask.m_ReadCode);
								Request.Add(0);
								Request.Add(0x02);
							}
							else
							{
								Request.Add(0x04);
								Request.Add((byte) (myTask.m_WriteCode >> 8));
								Request.Add((byte) myTask.m_WriteCode);
								Request.Add(0);
								Request.Add(0x02);
							}

							break;
						default:
							Request.Add(0x04);
							Request.Add((byte) (myTask.m_ReadCode >> 8));
							Request.Add((byte) myTask.m_ReadCode);
							Request.Add(0);
							Request.Add(0x02);
							break;
					}
					break;
				case 1: //Параметр без вренного среза, dword
				case 3: //Параметр без вренного среза, float
					// These formats use 0x03 with a count of two registers; the byte, char, ushort
					// and short formats below ask for one.
					Request.Add(0x03);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					Request.Add(0x00);
					Request.Add(0x02);
					break;
				case 5: //Параметр со временным срезом, byte
				case 7: //Параметр со временным срезом, char
				case 9: //Параметр со временным срезом, ushort
				case 11: //Параметр со временным срезом, short
					Request.Add(0x03);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					Request.Add(0x00);
					Request.Add(0x01);
					break;
				case 6: //Параметр без временного среза, byte
				case 8: //Параметр без временного среза, char
				case 10: //Параметр без временного среза, ushort
				case 12: //Параметр без временного среза, short
					Request.Add(0x04);
					Request.Add((byte) (myTask.m_ReadCode >> 8));
					Request.Add((byte) myTask.m_ReadCode);
					Request.Add(0x00);
					Request.Add(0x01);
					break;
				case 13: //Серийный номер
					Request.Add(0x11); //0x11 Запрос идентификационной информации.
					break;
				case 15: //Состояние УЗЕЛ автоматов уровня Украины
					// An m_mLen of -1 is refused with 39 before any byte is added.
					if (myTask.m_mLen == -1)
						return 39;
					// With zero length and zero start, only identification is requested;
					// UnpackAnswer uses its reply for the version and the header row.
					if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
						Request.Add(0x11); //0x11 Запрос идентификационной информации.
					else
					{
						DateTime dd;
						// When the first ProductVersion part is 4 or more, the time sent is one
						// second before ContractStartTimeOfNextRow, the same stamp UnpackAnswer
						// puts on its rows. This needs a parsed Version1 and a next-row time that
						// is set; otherwise 12 is returned.
						if (myTask.ProductVersion[0] >= 4)
						{
							if (GetVersionGroup(myTask) < 0 || myTask.ContractStartTimeOfNextRow == DateTime.MinValue)
								return 12;
							dd = myTask.ContractStartTimeOfNextRow - new TimeSpan(0, 0, 0, 1);
						}
						else
						{
							// For older products, CheckVersion fills the task's version fields
							// from Version1 or m_sVersion. If ver1 is still 0 at stage 0, only
							// 0x11 is sent. UnpackAnswer then stores the reply in m_sVersion and
							// sets stage 1, so the next call sends the depth read stamped with
							// taskTime.
							CheckVersion(myTask, out myTask.ver1, out myTask.ver2, out myTask.ver3, out myTask.ver4);
							if (myTask.ver1 == 0 && myTask.iStage == 0)
							{
								Request.Add(0x11);
								return 0;
							}
							dd = myTask.taskTime;
						}

						// The frame is 0x41, the register, 0x0001, a flag byte of 1 where format
						// 16 sends 0, then second, minute, hour, day, month and a one-byte year.
						Request.Add(0x41); //чтение из ОЗУ с меткой глубины
						Request.Add((byte) (myTask.m_ReadCode >> 8));
						Request.Add((byte) myTask.m_ReadCode);
						Request.Add(0);
						Request.Add(0x01);
						Request.Add(0x01);
						Request.Add((byte) Sp3DriverHelper.GetSecond(dd));
						Request.Add((byte) Sp3DriverHelper.GetMinute(dd));
						Request.Add((byte) Sp3DriverHelper.GetHour(dd));
						Request.Add((byte) Sp3DriverHelper.GetDay(dd));
						Request.Add((byte) Sp3DriverHelper.GetMonth(dd));
						// A year Y from 1970 to 1999 is sent as Y - 1900, and later years as Y -
						// 2000; years before 1970 return 40.
						ii = Sp3DriverHelper.GetYear(dd);
						if (ii >= 1970 && ii <= 1999)
							Request.Add((byte) (ii - 1900));
						if (ii > 1999)
							Request.Add((byte) (ii - 2000));
						if (ii < 1970)
							return 40;
					}

					break;
				case 16: //Состояние УЗЕЛ автоматов уровня Украины с дополнительным указателем
					if (myTask.m_mLen == -1)
						return 39;
					if (myTask.m_mLen == 0 && myTask.m_mStart == 0)
						Request.Add(0x11); //0x11 Запрос идентификационной информации.
					else
					{
						// The version group must be known. Group 0 has no record for read code 5,
						// so 101 is returned without a request, matching UnpackAnswer.
						if ((jj = GetVersionGroup(myTask)) < 0)
							return 12;
						if (jj == 0 && myTask.m_ReadCode == 5)
							return 101;
						Request.Add(0x41); //чтение из ОЗУ с меткой глубины
						Request.Add((byte) (myTask.m_ReadCode >> 8));
						Request.Add((byte) myTask.m_ReadCode);
						Request.Add(0);
						Request.Add(0x01);
						// After the 0 flag byte comes m_mStart, big-endian, as the record pointer,
						// so 258 goes out as 01 02.
						Request.Add(0x00);
						Request.Add((byte) (myTask.m_mStart >> 8));
						Request.Add((byte) myTask.m_mStart);
					}

					break;
				default:
					return 2;
			}
			return 0;
		}
	}
}
