/*
 * Reads a binary archive file that starts with a table of 12-byte headers, each pointing at a
 * block of data elsewhere in the stream, and turns those blocks into equipment entries with parsed
 * archive tables. Load walks the header table in order. It tracks the current job and mark data,
 * and creates one AsdvEquip for each device run. ParseAsdData cuts the bytes between one header's
 * address and the next header's address into checksummed responses and appends them to the
 * equipment's Responses list. Setting responses build up in that list across headers until a
 * header with request number 255 arrives; ParseAsdResponses then feeds the settings and the
 * archive responses through the device driver to fill an ArchiveTable, and the list is cleared.
 * ProcessEquipSettings passes the collected setting values to the equipment type once, before the
 * first archive row of a device is parsed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Loader for one file format; Load fills the Equips list inherited from AdapterFile.
	/// </summary>
	public class AsdvFile : AdapterFile
	{
		/// <summary>
		/// Upper bound on header records read by Load, so the header table spans at most 1012 * 12
		/// = 12144 bytes from the start of the stream.
		/// </summary>
		public const int MaxHeaderCount = 1012;

		/// <summary>
		/// Size of each header record; also the stride between headers and the offset at which the
		/// following header is read to find where a data block ends.
		/// </summary>
		private const int HeaderSize = 12;

		/// <summary>
		/// Size of the job record read at a job header's address.
		/// </summary>
		private const int JobSize = 12;

		public AsdvFile()
		{
		}

		/// <summary>
		/// Returns Ok when the first equipment in Equips holds at least one archive table, even if
		/// later headers failed; otherwise it returns the last error recorded. Per-device problems
		/// such as an unknown driver code are added to Equips as error entries instead of stopping
		/// the walk.
		/// </summary>
		public override ErrorEnum Load(Session session, VspLicense license, CommonProperties commonProperties, Stream stream)
		{
			// currentAsdvJob is the first job seen and only decides whether data headers are
			// allowed; lastAsdvJob is the most recent job and is the one passed to ParseAsdData
			// for time ranges and logging.
			AsdvJob               currentAsdvJob = null, lastAsdvJob = null;
			AsdvMarkData          asdvMarkData   = null;
			AsdvEquip             equip          = null;
			// After a failure, skipEquip makes later data headers of the same device be ignored
			// until a mark-data or end header resets it together with equip.
			bool                  skipEquip      = false;
			byte[]                buf            = new byte[HeaderSize];
			AsdvHeader            header;
			byte[]                asdvJobBuf = new byte[JobSize];
			ushort                fileVersion   = 0;
			ErrorEnum             error         = ErrorEnum.Ok;

			for (int headerLoopCount = 0; headerLoopCount < MaxHeaderCount; headerLoopCount++)
			{
				int headerIndex = headerLoopCount * HeaderSize;
				// The check needs at least one byte past the header, so a header ending exactly at
				// the end of the stream counts as truncated; whatever was parsed before stays in
				// Equips.
				if (headerIndex + HeaderSize >= stream.Length)
				{
					error = ErrorEnum.AsdvFileTruncated;
					break;
				}

				VspCommonHelper.ReadAt(stream, headerIndex, buf, 0, HeaderSize);
				header = AsdvHeader.Parse(buf);
				if (header == null)
				{
					error = ErrorEnum.AsdvFileInvalidHeader;
					break;
				}

				// A header with all four identifying bytes at 255 carries the file format version
				// in Reserv; the value 1024 switches ParseAsdData to length-prefixed records.
				if (header.DriverType == 255 && header.DriverVersion == 255 && header.RequestNumber == 255 && header.InfoType == 255)
				{
					fileVersion = header.Reserv;
					continue;
				}

				// Any other header with driver type 255 ends the header table, and it is accepted
				// only after at least one job header.
				if (header.DriverType == 255)
				{
					if (currentAsdvJob == null)
					{
						error = ErrorEnum.AsdvFileEquipNotDefined;
						break;
					}

					skipEquip = false;
					equip     = null;
					break;
				}

				// Job headers: the job record they point to supplies the polling time range used
				// by the archive headers that follow.
				if ((header.DriverType == 0 && header.DriverVersion == 0 && header.RequestNumber == 0 && header.InfoType == 1) ||
					(header.RequestNumber == 255 && header.InfoType == 3) ||
					(header.RequestNumber == 255 && header.InfoType == 7))
				{
					VspCommonHelper.ReadAt(stream, header.Address, asdvJobBuf, 0, JobSize);
					lastAsdvJob = AsdvJob.Parse(asdvJobBuf);
					if (lastAsdvJob == null)
					{
						error = ErrorEnum.AsdvFileInvalidFormat;
						break;
					}

					if (currentAsdvJob == null)
					{
						currentAsdvJob = lastAsdvJob;
					}

					continue;
				}

				// A mark-data header starts a new device: clearing equip makes the next data
				// header create a fresh AsdvEquip, and the mark data may carry a driver code that
				// replaces the generic code 250.
				if (header.DriverType == 0 && header.InfoType == 0 && header.DriverVersion == 0 && header.RequestNumber == 0)
				{
					if (currentAsdvJob == null)
					{
						error = ErrorEnum.AsdvFileEquipNotDefined;
						break;
					}

					asdvMarkData = null;
					// Mark data is read only when Reserv + 2 is at least 6, that is when Reserv is
					// 4 or more; otherwise, or when parsing fails, asdvMarkData stays null and
					// code 250 is kept as is.
					if (6 <= header.Reserv + 2)
					{
						byte[] asdvMarkDataBuf = new byte[header.Reserv + 2];
						VspCommonHelper.ReadAt(stream, header.Address, asdvMarkDataBuf, 0, asdvMarkDataBuf.Length);

						AsdvMarkData o = AsdvMarkData.Parse(asdvMarkDataBuf);
						if (o != null)
						{
							asdvMarkData = o;
						}
					}
					skipEquip = false;
					equip     = null;
					continue;
				}

				// Every remaining header is a data header and must follow a job header.
				if (currentAsdvJob == null)
				{
					error = ErrorEnum.AsdvFileInvalidFormat;
					break;
				}

				if (!skipEquip)
				{
					// The following header gives the end address of this header's data block; if
					// it cannot be parsed, ParseAsdData returns AsdvFileInvalidFormat.
					VspCommonHelper.ReadAt(stream, headerIndex + HeaderSize, buf, 0, HeaderSize);
					AsdvHeader headerNext = AsdvHeader.Parse(buf);
					if (equip == null)
					{
						int driverType = header.DriverType;

						if (driverType == 250 && asdvMarkData != null)
						{
							driverType = asdvMarkData.DriverType;
						}

						// An unknown or unsupported type is recorded as an error equipment entry,
						// and its data headers are skipped until the next device.
						EquipDriverType equipDriverType = EquipTypeHelper.GetNormalizeDeviceDriverType((ReprealCodeEnum)driverType);
						if (equipDriverType.EquipTypeMaker == null)
						{
							skipEquip = true;
							Equips.Add(CreateErrorEquip(ErrorEnum.UnknonwEquipType, $"Неизвестный тип прибора. Код драйвера: {driverType.ToString()}."));
							continue;
						}

						Driver driver = DriverHelper.GetDriver(equipDriverType.EquipTypeMaker.Code);
						if (driver == null)
						{
							skipEquip = true;
							Equips.Add(CreateErrorEquip(ErrorEnum.EquipTypeUnsupported, $"Неподдерживаемый тип прибора: \"{equipDriverType.EquipTypeMaker.Name}\"."));
							continue;
						}

						// Outside debug builds, types not in Release state are rejected, except
						// Debug-state types when commonProperties.AllowDebugEquips is set.
						if (VspGlobal.IsDebug == false &&
							driver.EquipTypeInfo.State != UsageStateEnum.Release)
						{
							if (!(driver.EquipTypeInfo.State == UsageStateEnum.Debug && commonProperties.AllowDebugEquips))
							{
								skipEquip = true;
								Equips.Add(CreateErrorEquip(ErrorEnum.EquipTypeUnsupported, $"Неподдерживаемый тип прибора: \"{equipDriverType.EquipTypeMaker.Name}\"."));
								continue;
							}
						}

						// The new equipment starts from the type's default bus address and code;
						// version and serial number are filled in later from the parsed responses.
						Data.Transport.EquipDef def = new Data.Transport.EquipDef();

						def.BusAddress    = driver.EquipTypeInfo.DefaultBusAddress;
						def.EquipTypeCode = driver.EquipTypeInfo.Code;

						equip = new AsdvEquip(driver, def);
						Equips.Add(equip);
					}

					// error is overwritten on every data block, so when no table was produced Load
					// returns the value from the last block handled. A failure stops processing
					// for this device, but the loop carries on with later headers.
					error = ParseAsdData(session, license, stream, fileVersion, header, headerNext, equip, lastAsdvJob);
					if (error != 0)
					{
						skipEquip = true;
					}
				}
			}

			return Equips.Count > 0 && Equips[0].ArchiveTables.Count > 0 ? ErrorEnum.Ok : error;
		}

		/// <summary>
		/// Splits the bytes from header.Address up to headerNext.Address into records, checks each
		/// against its two-byte checksum and appends the payload to equip.Responses. Headers whose
		/// request number is not 255 only add setting responses. A request number of 255 marks an
		/// archive block, which triggers parsing of everything gathered so far into a new
		/// ArchiveTable on equip.
		/// </summary>
		private ErrorEnum ParseAsdData(Session session, VspLicense license, Stream stream, ushort fileVersion, AsdvHeader header, AsdvHeader headerNext, AsdvEquip equip, AsdvJob currentAsdvJob)
		{
			if (headerNext == null)
			{
				return ErrorEnum.AsdvFileInvalidFormat;
			}

			// Info type 0 marks a setting request; its request number becomes the read order of a
			// new bag, so bags are added in the same order as their responses.
			if (header.InfoType == 0)
			{
				EquipSettingBag bag = new EquipSettingBag();
				bag.ReadOrder = header.RequestNumber;

				equip.EquipSettingBags.Add(bag);
			}

			int rowLength;
			// The default record length comes from Reserv, taken whole or only its low byte
			// depending on the type's row-length algorithm; with Reserv 0x0112 this gives 274 or
			// 18.
			if (equip.Driver.EquipTypeInfo.AlgorithmCalcLengthArchiveRow == 0)
			{
				rowLength = header.Reserv;
			}
			else
			{
				rowLength = header.Reserv & 255;
			}
			int     length = rowLength;
			byte[]  buf;
			int     offset;

			buf    = null;
			offset = 0;
			// Each record takes offset prefix bytes, length payload bytes and a two-byte checksum,
			// so the next record starts right after the checksum. length carries over between
			// iterations unless a branch below computes it again.
			for (int position = header.Address; position < headerNext.Address; position += offset + length + 2)
			{
				// Version 1024 records start with a 4-byte little-endian zero marker and a 4-byte
				// little-endian payload length, and that length must fit in what remains of the
				// stream after the prefix and checksum. For example, bytes 00 00 00 00 20 00 00 00
				// give a 32-byte payload starting 8 bytes after position.
				if (fileVersion == 1024)
				{
					stream.Position = position;
					if (stream.ReadByte() + (stream.ReadByte() << 8) + (stream.ReadByte() << 16) + (stream.ReadByte() << 24) != 0)
					{
						return ErrorEnum.AsdvFileInvalidFormat;
					}
					length  = stream.ReadByte();
					length += stream.ReadByte() << 8;
					length += stream.ReadByte() << 16;
					length += stream.ReadByte() << 24;
					offset  = 8;
					if (length < 0 || length > stream.Length - position - offset - 2)
					{
						return ErrorEnum.AsdvFileInvalidFormat;
					}
				}
				else if (header.RequestNumber == 255)
				{
					// For archive blocks of the listed device families, the record length comes
					// from the record's own framing instead of Reserv; other families keep the
					// Reserv-based length.
					int remaining = headerNext.Address - position;
					switch (equip.Driver.EquipTypeInfo.ReprealCode)
					{
						case ReprealCodeEnum.Uspd:
						case ReprealCodeEnum.UspdJ:
						case ReprealCodeEnum.UspdV:
						case ReprealCodeEnum.USPD52:
						case ReprealCodeEnum.Vkg:
						case ReprealCodeEnum.Vkgm:
						case ReprealCodeEnum.Vtk:
						case ReprealCodeEnum.Upsd:
						case ReprealCodeEnum.Upsv:
						case ReprealCodeEnum.TrmR:
						case ReprealCodeEnum.Bva:
							{
								#region
								// A record needs at least 20 bytes before the end of the block.
								if (remaining < 20)
								{
									return ErrorEnum.AsdvFileInvalidFormat;
								}

								// These records are framed with DLE (0x10) and ETX (0x03): the
								// scan starts 10 bytes into the record and stops at the first 0x10
								// 0x03 pair. The length counts the 10 skipped bytes, the bytes up
								// to and including ETX, and two more bytes; an ETX at scan index 5
								// gives 10 + 6 + 2 = 18. A block without the end marker is a
								// format error.
								byte current  = 0;
								byte previous = 0;
								length = 0;
								stream.Position = position + 10;
								for (int i = 0; i < remaining - 10; i++)
								{
									current = (byte)stream.ReadByte();

									if (current == 0x03 && previous == 0x10)
									{
										length = 10 + i + 1 + 2;
										break;
									}

									// After an escaped 0x10 0x10 pair, previous is cleared so that
									// a following 0x03 is not taken as the end marker.
									if (current == 0x10 && previous == 0x10)
									{
										previous = 0;
									}
									else
									{
										previous = current;
									}
								}

								if (length == 0)
								{
									return ErrorEnum.AsdvFileInvalidFormat;
								}
								break;
								#endregion
							}
						case ReprealCodeEnum.CRG600:
							{
								#region

								// A CRG600 record holds two frames when info type is 1 and one
								// otherwise. Each frame's payload size is a little-endian 16-bit
								// value 5 bytes into the frame, and the frame takes 9 bytes plus
								// that size; size bytes 64 00 give 100 + 9 = 109 bytes. Both the
								// size field and the whole frame plus checksum must fit before the
								// next block.
								length = 0;

								for (int i = 0; i < (header.InfoType == 1 ? 2 : 1); i++)
								{
									if (remaining < length + 11)
									{
										return ErrorEnum.AsdvFileInvalidFormat;
									}

									stream.Position = position + length + 5;
									length         += 9 + (stream.ReadByte() + (stream.ReadByte() << 8));

									if (remaining < length + 2)
									{
										return ErrorEnum.AsdvFileInvalidFormat;
									}
								}
								break;
								#endregion
							}
						case ReprealCodeEnum.BminControlPanelTrk:
						case ReprealCodeEnum.Bkgm:
						case ReprealCodeEnum.Mkts0:
						case ReprealCodeEnum.Mkts1:
						case ReprealCodeEnum.Mkts2:
							{
								#region
								// These families use the low byte of Reserv. A 17-byte record
								// keeps that length only when its text (from the second byte to
								// the first zero, read with code page 866) contains "Not
								// implemented"; otherwise the record is taken as 46 bytes long.
								length = header.Reserv & 255;
								if (length == 17)
								{
									byte[] buf2 = VspCommonHelper.ReadAt(stream, position + offset, length);
									if (StringHelper.StringFromBytes(866, buf2.Skip(1).TakeWhile(c => c != 0x00).ToArray(), 0).IndexOf(@"Not implemented") == -1)
									{
										length = 46;
									}
								}
								break;
								#endregion
							}
					}
				}

				// offset is 0 here except for version 1024 records; a short read or a checksum
				// mismatch rejects the whole block.
				buf = VspCommonHelper.ReadAt(stream, position + offset, length);
				if (buf.Length != length)
				{
					return ErrorEnum.AsdvFileInvalidFormat;
				}

				byte[] sum = VspCommonHelper.ReadAt(stream, position + offset + buf.Length, 2);
				if (sum.Length != 2)
				{
					return ErrorEnum.AsdvFileInvalidFormat;
				}

				// The stored checksum must match Protocols.SpData.GetSum over the payload, byte
				// for byte.
				byte[] calculatedSum = Protocols.SpData.GetSum(ref buf, 0, buf.Length);
				if (sum[0] != calculatedSum[0] || sum[1] != calculatedSum[1])
				{
					return ErrorEnum.AsdvFileInvalidFormat;
				}
				equip.Responses.Add(buf);
			}
			ErrorEnum ret = ErrorEnum.Ok;

			// An archive block: everything gathered in Responses, meaning setting responses from
			// earlier headers of this device followed by this block's records, is parsed now.
			if (header.RequestNumber == 255)
			{
				// Version and serial number are taken from the setting responses only while the
				// version is still empty; they decide the driver variant below.
				if (equip.Version.IsNullOrWhiteSpace())
				{
					equip.Version      = ParseAsdResponseEquipSetting(equip, session, "Version");
					equip.SerialNumber = ParseAsdResponseEquipSetting(equip, session, "SerialNumber");
				}

				// The driver may be swapped for the one matching the device version; if no driver
				// exists for that variant, the table is recorded with UnknonwEquipType.
				EquipDriverType equipDriverType = EquipTypeHelper.GetNormalizeDeviceDriverType(equip.Driver.EquipTypeInfo.ReprealCode, equip.Version);

				if (equipDriverType.EquipTypeMaker != null &&
					equip.Driver.EquipTypeInfo != equipDriverType.EquipTypeMaker.EquipTypeInfo)
				{
					Driver driver = DriverHelper.GetDriver(equipDriverType.EquipTypeMaker.Code);
					if (driver != null)
					{
						equip.SetDriver(driver);
					}
					else
					{
						ret = ErrorEnum.UnknonwEquipType;
					}
				}

				ArchiveTable archiveTable = new ArchiveTable();

				if (ret == ErrorEnum.Ok)
				{
					// The header's info type must map to exactly one poll data type, which selects
					// the driver's archive table definition.
					List<PollDataTypeEnum> pollDataTypes = VspCommonHelper.GetEnumUsedFlagValues<PollDataTypeEnum>(PollDataCommonHelper.GetPollDataType((AsdvJobPollDataTypeEnum)header.InfoType));
					if (pollDataTypes.Count != 1)
					{
						ret = ErrorEnum.AsdvFileInvalidFormat;
					}
					else
					{
						archiveTable.TableInfoBag = new TableInfoBag(equip.Driver.EquipTypeInfo.FindArchiveTable(PollDataCommonHelper.GetArchiveType(pollDataTypes.First())));
						if (archiveTable.TableInfoBag.TableInfo == null)
						{
							ret = ErrorEnum.NotImplement;
						}
					}
				}

				if (ret == ErrorEnum.Ok)
				{
					if (license.IsAllowedEquipType(equip.Driver.EquipTypeInfo.Code, ConnectionTypeEnum.Undefine))
					{
						ret = ParseAsdResponses(session, equip, archiveTable, currentAsdvJob);
					}
					else
					{
						ret = ErrorEnum.LicenseExclusionEquipType;
					}
				}

				// The table is added even when parsing failed, carrying its error, and Responses
				// is emptied so the next block starts from an empty list.
				archiveTable.Error = ret;
				equip.ArchiveTables.Add(archiveTable);

				equip.Responses.Clear();
				if (Log != null)
				{
					string taskDepth;
					// A job whose start year, month, day and hour are all zero is logged by its
					// retry count instead of a time range; years are stored as offsets from 2000.
					if (currentAsdvJob.TimeStart.Year == 0 &&
						currentAsdvJob.TimeStart.Month == 0 &&
						currentAsdvJob.TimeStart.Day == 0 &&
						currentAsdvJob.TimeStart.Hour == 0)
					{
						taskDepth = $"{currentAsdvJob.Retry}";
					}
					else
					{
						taskDepth = $"{currentAsdvJob.TimeStart.Year + 2000:d4}.{currentAsdvJob.TimeStart.Month:d2}.{currentAsdvJob.TimeStart.Day:d2}:{currentAsdvJob.TimeStart.Hour:d2}-{currentAsdvJob.TimeEnd.Year + 2000:d4}.{currentAsdvJob.TimeEnd.Month:d2}.{currentAsdvJob.TimeEnd.Day:d2}:{currentAsdvJob.TimeEnd.Hour:d2}";
					}

					Log.Write(VspLogMessageType.Debug, (ret == ErrorEnum.Ok ? "Успешный разбор архива прибора" : ret == ErrorEnum.LicenseExclusionEquipType ? "Разбор архива пропущен" : "Неудачный разбор архива прибора"),
						$"EquipTypeId={((int) equip.Driver.EquipTypeInfo.Code).ToString()}, SerialNumber={equip.SerialNumber}, TablePostfix={archiveTable.TableInfoBag.TableInfo.Postfix}, RowCount={archiveTable.Rows.Count.ToString()}, TaskDepth={taskDepth}");
				}
			}

			return ret;
		}

		/// <summary>
		/// Looks up the named setting, uses its read order directly as an index into Responses, and
		/// runs that response through the driver in parse-only mode, returning the first sub-value
		/// of the first value. Returns null when the setting has no read order, the index is beyond
		/// the gathered responses or bags, the parameter is unknown, the driver reports an error,
		/// or anything throws.
		/// </summary>
		private string ParseAsdResponseEquipSetting(AsdvEquip equip, Session session, string equipSettingName)
		{
			if (equip == null || equip.Driver.EquipTypeInfo == null)
			{
				return null;
			}

			try
			{
				EquipSettingParam esi = equip.Driver.EquipTypeInfo.EquipSettings.FindByName(equipSettingName);
				if (esi != null)
				{
					if (esi.ReadOrder.HasValue)
					{
						if (esi.ReadOrder.Value < equip.Responses.Count)
						{
							if (esi.ReadOrder.Value < equip.EquipSettingBags.Count)
							{
								byte[] buffer = equip.Responses[esi.ReadOrder.Value];

								ParamDef paramInfo           = ParamDef.FromDb(session, esi.ParamId);
								if (paramInfo == null)
								{
									return null;
								}

								paramInfo.sUnit = MeasureUnitHelper.FindMeasureUnit(paramInfo.MeasureUnitCode)?.Name ?? string.Empty;

								EquipTask        task = new EquipTask(equip, paramInfo);
								task.RowKey = esi.RowKey;
								task.IsParseOnly = true;
								EquipRequest request = new EquipRequest(task);

								request.ResponseData = buffer;
								equip.Driver.ProcessResponse(request);
								if (task.Error != ErrorEnum.Ok)
								{
									Log?.Write(VspLogMessageType.Debug, VspCommonHelper.GetDescription<ErrorEnum>(task.Error));
									return null;
								}

								return ResponseData.GetSubValues(ResponseData.GetValues(task.Value)[0])[0];
							}
						}
					}
				}
			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Turns equip.Responses into setting values and archive rows. The first
		/// archiveSettingsCount responses are setting responses, and there are any only for the
		/// device's first archive table. The response at that index triggers one-time setup of
		/// settings, time stamps and the archive header. Every response from there on is parsed as
		/// an archive row, and any exception gives ArchiveParseError.
		/// </summary>
		private ErrorEnum ParseAsdResponses(Session session, AsdvEquip equip, ArchiveTable archiveTable,
			AsdvJob currentAsdvJob)
		{
			try
			{
				int
					      archiveSettingsCount = 0;
				ArchiveTimeStamp
					      timeStampPollStart    = ArchiveTimeStamp.Empty,
					      timeStampPollEnd        = ArchiveTimeStamp.Empty,
					      timeStampRowCurrent     = ArchiveTimeStamp.Empty;
				ParamDef               paramInfo;
				DateTime pollStart, pollEnd;

				try
				{
					// The poll window starts 25 hours after the job's start hour and ends at its
					// end hour, with years as offsets from 2000; a start of day 10, hour 4 becomes
					// day 11, hour 5. An impossible date throws and is reported as a time format
					// error.
					pollStart = new DateTime(currentAsdvJob.TimeStart.Year + 2000, currentAsdvJob.TimeStart.Month, currentAsdvJob.TimeStart.Day, currentAsdvJob.TimeStart.Hour, 0, 0).AddHours(25);
					pollEnd   = new DateTime(currentAsdvJob.TimeEnd.Year   + 2000, currentAsdvJob.TimeEnd.Month,   currentAsdvJob.TimeEnd.Day,   currentAsdvJob.TimeEnd.Hour,   0, 0);
				}
				catch
				{
					return ErrorEnum.AsdvFileInvalidTimeFormat;
				}

				if (pollStart < ArchiveTimeStamp.MinTimeValue || pollStart > ArchiveTimeStamp.MaxTimeValue ||
					pollEnd < ArchiveTimeStamp.MinTimeValue || pollEnd > ArchiveTimeStamp.MaxTimeValue)
				{
					return ErrorEnum.AsdvFileInvalidTimeFormat;
				}

				paramInfo = null;

				EquipSettingParam versionEquipSettingParam = equip.Driver.EquipTypeInfo.EquipSettings.FindByName("Version");
				EquipSettingParam serialNumberEquipSettingParam = equip.Driver.EquipTypeInfo.EquipSettings.FindByName("SerialNumber");

				EquipTask  equipTask = null;

				bool hasVersionCount = false;

				// For these types the expected row stamp handed to the driver is not advanced
				// after each row, so it stays at the poll start unless a case below changes the
				// flag.
				bool adjustArchiveTimeStampRowCurrent = true;
				if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VktA2401 &&
					archiveTable.TableInfoBag.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour)
				{
					adjustArchiveTimeStampRowCurrent = false;
				}
				else if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.OpcClient)
				{
					adjustArchiveTimeStampRowCurrent = false;
				}
				else if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.TmrA ||
					equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.TmrI)
				{
					adjustArchiveTimeStampRowCurrent = false;
				}
				else if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Bmz ||
					equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.BmzTsm)
				{
					adjustArchiveTimeStampRowCurrent = false;
				}
				else if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.TSM32)
				{
					adjustArchiveTimeStampRowCurrent = false;
				}

				bool equipSettingsProcessed = false;
				bool hasArchiveTimeStampCorrections = false;
				bool hasHeaderResponse = false;

				if (equip.Driver.EquipTypeInfo != null)
				{
					// Setting responses are present only for the device's first archive table, and
					// later tables treat every response as an archive row. Having fewer responses
					// than bags means the file lacks setting data.
					if (equip.ArchiveTables.Count == 0)
					{
						if (equip.Responses.Count < equip.EquipSettingBags.Count)
						{
							return ErrorEnum.ArchiveParseError;
						}
						archiveSettingsCount = equip.EquipSettingBags.Count;
					}

					int paramId = 0;
					for (int ii = 0; ii < equip.Responses.Count; ii++)
					{
						byte[] responseBuf = equip.Responses[ii];
						paramId = 0;
						TableKey rowKey = null;

						// With exactly four settings, these three types look up settings by read
						// order minus one.
						if (archiveSettingsCount == 4)
						{
							if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.UspdV ||
								equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.RvaM ||
								equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VktA2208)
							{
								hasVersionCount = true;
							}
						}

						if (ii < archiveSettingsCount)
						{
							EquipSettingParam esp;
							if (hasVersionCount)
							{
								esp = equip.Driver.EquipTypeInfo.EquipSettings.FindByReadOrder(equip.EquipSettingBags[ii].ReadOrder - 1);
							}
							else
							{
								esp = equip.Driver.EquipTypeInfo.EquipSettings.FindByReadOrder(equip.EquipSettingBags[ii].ReadOrder);
							}
							equip.EquipSettingBags[ii].ParamInfo = esp;
							equip.EquipSettingBags[ii].ResponseData = responseBuf;

							// A setting without a parameter gets a fixed placeholder value, the
							// same one ProcessEquipSettings uses as its default, and is not sent
							// to the driver.
							if (esp.ParamId == 0)
							{
								equip.EquipSettingBags[ii].Value = "\x09\x0c";
								continue;
							}

							paramId = esp.ParamId;
							if (esp.RowKey != null)
							{
								rowKey = esp.RowKey;
							}
						}
						else
						{
							paramId = archiveTable.TableInfoBag.TableInfo.ParamId;
						}

						// ParamDef is loaded again only when the parameter id changes; setting
						// responses also get their unit name filled in.
						if (paramInfo == null || paramInfo.Id != paramId)
						{
							paramInfo = ParamDef.FromDb(session, paramId);
							if (paramInfo == null)
							{
								return ErrorEnum.ArchiveParseError;
							}
						}

						if (ii < archiveSettingsCount)
						{
							paramInfo.sUnit = MeasureUnitHelper.FindMeasureUnit(paramInfo.MeasureUnitCode)?.Name ?? string.Empty;
						}

						// Each setting response gets its own task, which is reset to null after
						// use. Archive rows share one task created at the first row, whose table,
						// span and range are set once in the setup below.
						if (equipTask == null)
						{
							equipTask = new EquipTask(equip, paramInfo);
							equipTask.IsParseOnly = true;
							if (!equip.Version.IsNullOrWhiteSpace())
							{
								equip.EquipDef.Settings.Version = equip.Version;
							}
						}

						EquipRequest req = new EquipRequest(equipTask);

						req.ResponseData = responseBuf;

						if (ii < archiveSettingsCount)
						{
							if (rowKey != null)
							{
								equipTask.RowKey = rowKey;
								equipTask.Range  = new RangeDef(rowKey);
							}

							equip.Driver.ProcessResponse(req);
							if (equipTask.Error != ErrorEnum.Ok)
							{
								Log?.Write(VspLogMessageType.Debug, VspCommonHelper.GetDescription<ErrorEnum>(equipTask.Error));
								return ErrorEnum.ArchiveParseError;
							}

							// return value
							if (equipTask.RowKey != null)
							{
								// Range-keyed settings deliver their value in the first row and
								// others in Value; the version and serial number bags also update
								// equip directly.
								equip.EquipSettingBags[ii].Value = equipTask.Rows[0].Value;
							}
							else
							{
								equip.EquipSettingBags[ii].Value = equipTask.Value;
							}

							if (equip.EquipSettingBags[ii].ParamInfo == versionEquipSettingParam)
							{
								equip.Version = ResponseData.GetSubValues(ResponseData.GetValues(equipTask.Value)[0])[0];
							}
							else if (equip.EquipSettingBags[ii].ParamInfo == serialNumberEquipSettingParam)
							{
								equip.SerialNumber = ResponseData.GetSubValues(ResponseData.GetValues(equipTask.Value)[0])[0];
							}
							equipTask = null;
						}
						else
						{
							// At the first archive response of the first table, the settings
							// gathered so far are passed to the equipment type before any row is
							// parsed. The version then falls back to the settings' version, or for
							// Ittm to the version setting's default.
							if (ii == archiveSettingsCount && !equipSettingsProcessed && equip.ArchiveTables.Count == 0)
							{
								equipSettingsProcessed = true;

								if (!ProcessEquipSettings(equip))
								{
									return ErrorEnum.ArchiveParseError;
								}

								if (equip.Version.IsNullOrWhiteSpace() && !equip.EquipDef.Settings.Version.IsNullOrWhiteSpace())
								{
									equip.Version = equip.EquipDef.Settings.Version;
								}

								if (equip.Version == null)
								{
									if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Ittm)
									{
										equip.Version = versionEquipSettingParam.DefaultValue;
									}
								}
							}

							// Once per table, the span is either fixed by the table or computed
							// from the device settings, and the poll window is converted into
							// stamps on that span; rows are then keyed starting from the poll
							// start.
							if (ii == archiveSettingsCount && !hasArchiveTimeStampCorrections)
							{
								hasArchiveTimeStampCorrections = true;

								if (archiveTable.TableInfoBag.TableInfo.Span == ArchiveTimeSpan.Empty)
								{
									archiveTable.TableInfoBag = new TableInfoBag(archiveTable.TableInfoBag.TableInfo, archiveTable.TableInfoBag.TableInfo.EquipTypeInfo.GetTableSpan(equip.EquipDef.Settings, archiveTable.TableInfoBag.TableInfo));
								}
								else
								{
									archiveTable.TableInfoBag = new TableInfoBag(archiveTable.TableInfoBag.TableInfo, archiveTable.TableInfoBag.TableInfo.Span);
								}

								try
								{
									timeStampPollStart = new ArchiveTimeStamp(archiveTable.TableInfoBag.UsedSpan, pollStart);
									timeStampPollEnd   = new ArchiveTimeStamp(archiveTable.TableInfoBag.UsedSpan, pollEnd);

									timeStampRowCurrent = timeStampPollStart;
								}
								catch
								{
									return ErrorEnum.AsdvFileInvalidTimeFormat;
								}
								equipTask.TableInfo = archiveTable.TableInfoBag.TableInfo;
								equipTask.Span      = archiveTable.TableInfoBag.UsedSpan;
								equipTask.Range     = new RangeDef(pollStart, pollEnd);

								// Vtk tables need a span from 10 minutes to one day that divides
								// 24 hours evenly; spans longer than one hour keep the row stamp
								// fixed.
								if (archiveTable.TableInfoBag.TableInfo.EquipTypeInfo.Code == EquipTypeCodeEnum.Vtk)
								{
									if (archiveTable.TableInfoBag.UsedSpan < ArchiveTimeSpan.FromTimes(0, 10, 0) ||
										archiveTable.TableInfoBag.UsedSpan > ArchiveTimeSpan.FromDays(0, 0, 1))
									{
										return ErrorEnum.TableNotPartOfDay;
									}

									if (archiveTable.TableInfoBag.UsedSpan.IsPartOf(24 * 3600) == false)
									{
										return ErrorEnum.TableNotPartOfDay;
									}

									if (archiveTable.TableInfoBag.UsedSpan > ArchiveTimeSpan.FromTimes(1, 0, 0))
									{
										adjustArchiveTimeStampRowCurrent = false;
									}
								}
							}

							// Once per table, the driver parses a header response describing the
							// archive structure. It is taken from a setting bag chosen by device
							// type (and by day or hour span for some types) and stored on equip,
							// so later tables reuse it.
							if (ii == archiveSettingsCount && !hasHeaderResponse)
							{
								hasHeaderResponse = true;

								if (equip.HeaderResponse == null)
								{
									EquipSettingBag equipSettingBagArchiveStruct;

									switch (equip.Driver.EquipTypeInfo.Code)
									{
										case EquipTypeCodeEnum.OgorozX3:
											// Состав и структура архивной записи
											equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "ArchiveStruct");
											break;

										case EquipTypeCodeEnum.Usio:
											// Номер версии
											equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "VersionNumber");
											break;

										case EquipTypeCodeEnum.Mkp2:
										case EquipTypeCodeEnum.RvaM:
										case EquipTypeCodeEnum.MT5212:
										case EquipTypeCodeEnum.EM3:
										case EquipTypeCodeEnum.VktA2208:
										case EquipTypeCodeEnum.VtKRT:
										case EquipTypeCodeEnum.IC2:
										case EquipTypeCodeEnum.M300:
										case EquipTypeCodeEnum.RvaVram:
										case EquipTypeCodeEnum.VKT_7:
										case EquipTypeCodeEnum.VktVram:
											if (archiveTable.TableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
											{
												// Состав и структура архивной записи суточных данных
												equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "StructDayArray");
											}
											else if (archiveTable.TableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
											{
												// Состав и структура архивной записи часовых данных
												equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "StructHourArray");
											}
											else
											{
												equipSettingBagArchiveStruct = null;
											}
											break;

										case EquipTypeCodeEnum.Gkm:
											// Расширенная версия
											equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "ExtendedVersion");
											break;

										default:
											// Версия
											equipSettingBagArchiveStruct = equip.EquipSettingBags.FirstOrDefault(c => c.ParamInfo.Name == "Version");
											break;
									}

									if (equipSettingBagArchiveStruct == null)
									{
										return ErrorEnum.ArchiveParseError;
									}

									equip.HeaderResponse = equipSettingBagArchiveStruct.ResponseData;
								}

								// For TrmK the header sits among the archive responses: the day
								// header is the first of them and the hour header the second. Both
								// are skipped, so row parsing starts two responses later; other
								// spans are errors.
								if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.TrmK)
								{
									if (archiveTable.TableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Day])
									{
										req.ResponseData = equip.Responses[ii];
									}
									else if (archiveTable.TableInfoBag.UsedSpan == ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
									{
										req.ResponseData = equip.Responses[ii + 1];
									}
									else
									{
										return ErrorEnum.ArchiveParseError;
									}

									ii          += 2;
									responseBuf =  equip.Responses[ii];
								}
								else
								{
									req.ResponseData = equip.HeaderResponse;
								}
								equipTask.RowKey = null;
								equip.Driver.ProcessResponse(req);
								if (equipTask.Error != ErrorEnum.Ok)
								{
									Log?.Write(VspLogMessageType.Debug, VspCommonHelper.GetDescription<ErrorEnum>(equipTask.Error));
									return ErrorEnum.ArchiveParseError;
								}
								// The parsed header values become the table's column headers.
								archiveTable.ArchiveHeaders = ResponseData.GetValues(equipTask.Value);
								equipTask.ClearError();
							}

							// All three stamps must have been set by the setup above before any
							// row is parsed.
							if (timeStampPollStart == ArchiveTimeStamp.Empty || timeStampPollEnd == ArchiveTimeStamp.Empty || timeStampRowCurrent == ArchiveTimeStamp.Empty)
							{
								return ErrorEnum.AsdvFileInvalidTimeFormat;
							}

							// The driver receives the expected row time as the row key, plus the
							// next row's stamp when one more span still stays within the valid
							// time range.
							equipTask.RowKey = new TableKey(timeStampRowCurrent.Time);

							if (timeStampRowCurrent.Time < ArchiveTimeStamp.MaxTimeValue)
							{
								DateTime t = ArchiveTimeStamp.Move(equipTask.Span, timeStampRowCurrent.Time, 1);
								if (ArchiveTimeStamp.MinTimeValue <= t && t <= ArchiveTimeStamp.MaxTimeValue)
								{
									equipTask.TimeStampRow   = timeStampRowCurrent;
									equipTask.TimeStampNextRow = new ArchiveTimeStamp(equipTask.Span, t);
								}
							}

							equip.EquipDef.Settings.Version = equip.Version;
							req.ResponseData                = responseBuf;

							// Tells the driver when it is handling the last response of the block.
							equipTask.IsLastASDVRecord = (ii == equip.Responses.Count - 1);

							equip.Driver.ProcessResponse(req);

							if (equipTask.Error != ErrorEnum.Ok)
							{
								Log?.Write(VspLogMessageType.Debug, VspCommonHelper.GetDescription<ErrorEnum>(equipTask.Error));
								return ErrorEnum.ArchiveParseError;
							}

							// Metran300 and Gkm in parse-only mode may return all rows at once;
							// those rows are taken when the driver reports a complete row on the
							// last response.
							bool isParseAll = false;

							if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Metran300 ||
								equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Gkm)
							{
								if (equipTask.IsParseOnly)
								{
									isParseAll = true;
								}
							}

							// When the driver produced no row, the task's stage and value are not
							// reset and the row stamp is not advanced, so the next response
							// continues with the same task state.
							if (equipTask.Rows.Count == 0)
							{
								continue;
							}

							bool adjustTimeRow;

							if (isParseAll && equipTask.RowComplete && equipTask.IsLastASDVRecord)
							{
								adjustTimeRow = false;

								if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Gkm ||
									equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.Metran300)
								{
									adjustTimeRow = true;
								}

								// The first value of each row is its time in dd.MM.yyyy HH:mm:ss
								// format; a value in any other format throws and the whole table
								// fails.
								foreach (Row row in equipTask.Rows)
								{
									string[] values = ResponseData.GetValues(row.Value);

									archiveTable.Rows.Add(new ArchiveTableRow(new ArchiveTimeStamp(
										archiveTable.TableInfoBag.UsedSpan,
										DateTime.ParseExact(values[0], "dd.MM.yyyy HH:mm:ss",
											CultureInfo.InvariantCulture)), values));
								}

								// Rows sharing a time stamp are merged by keeping the first of
								// those with the fewest blank values, then sorted by time.
								if (adjustTimeRow)
								{
									// update time by time stamp, merge duplicate track records at one point

									List<ArchiveTableRow> rows = new List<ArchiveTableRow>();
									rows.AddRange(archiveTable.Rows
										.GroupBy(r => r.TimeStamp)
										.Select(group =>
										{
											if (group.Count() == 1)
											{
												return group.First();
											}

											int minNullCount =
												group.Min(row => row.Values.Where(val => val.IsNullOrWhiteSpace()).Count());
											return group.First(row =>
												row.Values.Where(val => val.IsNullOrWhiteSpace()).Count() == minNullCount);
										}));

									archiveTable.Rows.Clear();

									archiveTable.Rows.AddRange(rows.OrderBy(c => c.TimeStamp));
								}

								continue;
							}


							// Only the first row of the task is used for each response.
							string[] _values = ResponseData.GetValues(equipTask.Rows[0].Value);
							ArchiveTableRow archiveTableRow = new ArchiveTableRow(new ArchiveTimeStamp(
								archiveTable.TableInfoBag.UsedSpan,
								DateTime.ParseExact(_values[0], "dd.MM.yyyy HH:mm:ss",
									CultureInfo.InvariantCulture)), _values);

							bool isActive = true;

							adjustTimeRow = false;

							switch (equip.Driver.EquipTypeInfo.Code)
							{
								// For these types, a "Нет данных" (no data) row may cause the next
								// response to be skipped. It is skipped when its bytes 1 and 2
								// match this response, or when it reports "Not implemented";
								// otherwise it is parsed normally.
								case EquipTypeCodeEnum.Uspd:
								case EquipTypeCodeEnum.UspdJ:
								case EquipTypeCodeEnum.USPD52:
								{
									// skip not implement
									if (_values.Length > 1 && _values[1] == "Нет данных")
									{
										if (ii < equip.Responses.Count - 1)
										{
											byte[] nextResponseBuf = equip.Responses[ii + 1];
											if (responseBuf.Length > 2 &&
												nextResponseBuf.Length > 2)
											{
												if (responseBuf[1] != nextResponseBuf[1] ||
													responseBuf[2] != nextResponseBuf[2])
												{
													if (StringHelper.StringFromBytes(866, nextResponseBuf.Skip(1).TakeWhile(c => c != 0x00).ToArray(), 0).IndexOf(@"Not implemented") == -1)
													{
														break;
													}
												}

												ii++;
											}
										}
									}

									break;
								}

								case EquipTypeCodeEnum.TSM:
								case EquipTypeCodeEnum.TSMD:
								case EquipTypeCodeEnum.Upsv:
								{
									// For 30-minute tables, a row stamped on a full hour is valid
									// only while the expected stamp is also on the full hour. In
									// that case ii is stepped back so the same response is parsed
									// again for the next expected slot; otherwise the table fails.
									if (archiveTable.TableInfoBag.UsedSpan == ArchiveTimeSpan.FromTimes(0, 30, 0))
									{
										if (archiveTableRow.TimeStamp.Time.Minute == 0)
										{
											if (timeStampRowCurrent.Time.Minute == 0)
											{
												ii--;
											}
											else
											{
												return ErrorEnum.ArchiveParseError;
											}
										}
									}
									break;
								}

								case EquipTypeCodeEnum.ELF:
								{
									// For sub-hour ELF tables, the same response is parsed again
									// for each expected slot up to the last one before the next
									// full hour. With a 15-minute span stepping by one span per
									// stamp, an expected stamp of 10:00 gives a next hour of 11:00
									// and a last slot of 10:45. Spans over one hour merge rows
									// with equal stamps instead.
									if (archiveTable.TableInfoBag.UsedSpan < ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
									{
										ArchiveTimeStamp nextTimestampSpanH = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour], timeStampRowCurrent.Time) + 1;
										ArchiveTimeStamp nextTimestamp = new ArchiveTimeStamp(archiveTable.TableInfoBag.UsedSpan, nextTimestampSpanH.Time) - 1;

										if (timeStampRowCurrent < nextTimestamp)
										{
											// skip record
											ii--;
										}
									}
									else if (archiveTable.TableInfoBag.UsedSpan > ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour])
									{
										adjustTimeRow = true;
									}

									break;
								}

								case EquipTypeCodeEnum.Vng:
								case EquipTypeCodeEnum.VngA:
									adjustTimeRow = true;
									break;

								case EquipTypeCodeEnum.VktA2401:
								case EquipTypeCodeEnum.OpcClient:
								{
									// Outside parse-only mode, the same response is parsed again
									// while the row key is still before the end of the task range.
									if (!equipTask.IsParseOnly &&
										(equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VktA2401 ||
											equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.OpcClient))
									{
										ArchiveTimeStamp equipTaskStartStamp =
											new ArchiveTimeStamp(equipTask.Span, equipTask.RowKey.GetTime());
										ArchiveTimeStamp equipTaskEndStamp = new ArchiveTimeStamp(equipTask.Span,
											equipTask.Range.End.GetTime());
										if (equipTaskStartStamp < equipTaskEndStamp)
										{
											ii--;
										}
									}

									break;
								}

								case EquipTypeCodeEnum.Mkts:
								case EquipTypeCodeEnum.Mkts0:
								case EquipTypeCodeEnum.Mkts1:
								case EquipTypeCodeEnum.Mkts2:
								case EquipTypeCodeEnum.Mkts1Ts:
								case EquipTypeCodeEnum.Bkgm:
								case EquipTypeCodeEnum.ZM3:
								case EquipTypeCodeEnum.BminControlPanelTrk:
								{
									// skip read empty values
									MKTSTagInfo info = (MKTSTagInfo) equipTask.Tag;
									// For parameter 1500, a row is kept only when the tag allows
									// saving and the 16-bit value in response bytes 22 and 23 is
									// nonzero. The bytes are reversed before conversion, which on
									// a little-endian machine reads them as big-endian.
									if (equipTask.ReqParam.ParamNumber == 1500)
									{
										if (info.IsNotSavedInDB == false)
										{
											isActive = BitConverter.ToUInt16(responseBuf.Skip(22).Take(2).Reverse()
												.ToArray(), 0) != 0;
										}
										else
										{
											isActive = false;
										}
									}

									break;
								}
							}

							// When a row with the same stamp already exists, the stored row is
							// replaced if it has fewer blank values than the new one; otherwise
							// the new row is dropped.
							if (adjustTimeRow)
							{
								// update time by time stamp, merge duplicate track records at one point

								ArchiveTableRow currentArchiveTableRow = archiveTable.Rows.FirstOrDefault(c => c.TimeStamp == archiveTableRow.TimeStamp);
								if (currentArchiveTableRow != null)
								{
									if (currentArchiveTableRow.Values.Where(c => c.IsNullOrWhiteSpace()).Count() <
										archiveTableRow.Values.Where(c => c.IsNullOrWhiteSpace()).Count())
									{
										archiveTable.Rows.Remove(currentArchiveTableRow);
									}
									else
									{
										isActive = false;
									}
								}
							}

							if (isActive)
							{
								archiveTable.Rows.Add(archiveTableRow);
							}

							// Advances the expected stamp by one span for the next response, then
							// resets the shared task for the next row.
							if (adjustArchiveTimeStampRowCurrent)
							{
								timeStampRowCurrent++;
							}

							equipTask.ClearError();

							equipTask.Stage  = 0;
							equipTask.Value  = null;
							equipTask.Rows.Clear();
						}
					}
				}

				// VtmVektor hourly tables are rebuilt to cover every hour of the poll window. Rows
				// outside the window are dropped, and a later row with the same stamp wins. Each
				// missing hour gets a row timed at minute 59, second 59 with the value "Нет
				// данных" (no data).
				if (equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.VtmVektor &&
					archiveTable.TableInfoBag.TableInfo.GetArchiveType() == ArchiveTypeEnum.Hour &&
					archiveTable.Rows.Count > 0)
				{
					Dictionary<ArchiveTimeStamp, ArchiveTableRow> archiveTableRows = new Dictionary<ArchiveTimeStamp, ArchiveTableRow>();
					foreach (ArchiveTableRow row in archiveTable.Rows)
					{
						if (timeStampPollStart <= row.TimeStamp && row.TimeStamp <= timeStampPollEnd)
						{
							archiveTableRows[row.TimeStamp] = row;
						}
					}

					// With no row inside the window, the table ends up empty.
					if (archiveTableRows.Count > 0)
					{
						timeStampRowCurrent = timeStampPollStart;
						while (timeStampRowCurrent <= timeStampPollEnd)
						{
							if (archiveTableRows.TryGetValue(timeStampRowCurrent, out ArchiveTableRow row) == false)
							{
								DateTime t = new DateTime(timeStampRowCurrent.Time.Year, timeStampRowCurrent.Time.Month, timeStampRowCurrent.Time.Day, timeStampRowCurrent.Time.Hour, 59, 59);
								row = new ArchiveTableRow(timeStampRowCurrent, new string[]
								{
									t.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
									"Нет данных"
								});
								archiveTableRows[row.TimeStamp] = row;
							}

							++timeStampRowCurrent;
						}
					}

					archiveTable.Rows.Clear();
					archiveTable.Rows.AddRange(archiveTableRows.Values.OrderBy(c => c.TimeStamp));
				}

				return ErrorEnum.Ok;
			}
			catch
			{
				return ErrorEnum.ArchiveParseError;
			}
		}

		/// <summary>
		/// Builds one settings request per bag, pre-filled as successful with the bag's value
		/// (placed in a row at the range start for range requests). It passes them all to the
		/// equipment type as a get-settings result for the EquipDef's settings. Returns false and
		/// logs when anything throws.
		/// </summary>
		private bool ProcessEquipSettings(AsdvEquip equip)
		{
			try
			{
				RequestDef req;
				List<RequestDef> responses = new List<RequestDef>();
				EquipSettingProcessInfo esPinfo;

				for (int ii = 0; ii < equip.EquipSettingBags.Count; ii++)
				{
					req = equip.Driver.EquipTypeInfo.GetEquipSettingRequest(equip.EquipSettingBags[ii].ParamInfo, equip.EquipDef.Id);
					req.Result = ErrorEnum.Ok;
					req.Value  = "\x09\x0c";

					if (req.Range != null)
					{
						Row row = new Row(req.Range.Start);
						row.Result = ErrorEnum.Ok;
						row.Value  = equip.EquipSettingBags[ii].Value;
						req.Rows.Add(row);
					}
					else
					{
						req.Value = equip.EquipSettingBags[ii].Value;
					}

					responses.Add(req);
				}
				esPinfo = new EquipSettingProcessInfo(EquipSettingProcessReasonEnum.EquipGetSettings, equip.EquipDef.Id, equip.EquipDef.Settings);
				equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(esPinfo, responses);
				return true;
			}
			catch
			{
				Log?.Write(VspLogMessageType.Debug, "Ошибка при разборе/сохранении единиц");

				return false;
			}
		}
	}
}
