/*
 * Drives a meter over a frame-based protocol whose data records are parsed with wMBusModule.
 * Requests are built as byte frames and then completed with the bus address and a checksum, and
 * responses become tab-separated "value and unit" strings or archive rows. Each task walks the
 * stages kept in EquipTask.Stage: stage 0 sends a fixed five-byte frame, stage 1 sends a command
 * frame carrying FunctionNumber, and each advances only when the reply starts with 0xE5. From
 * stage 2 on, the task reads either current values or the archive (format 65). An archive read
 * spans two responses, and its progress is kept in a TSVData stored in EquipTask.Tag, whose
 * FirstHalfOfArchiveСonsumed flag picks both the next request frame and the half of the table
 * fields that applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo;
using ObvaTo.Data;
using Project_WMBus;
using static Project_WMBus.wMBusModule;

namespace ObvaTo.Drivers
{
	public class TSVDriver : DriverStandartBaseValues
	{
		/// <summary>
		/// Codes compared against ReqParam.Format. The value 65 of FORMAT_ARCHIVE is also tested as
		/// a literal in OnProcessResponse, so both must change together.
		/// </summary>
		public const int FORMAT_ARCHIVE = 65;
		public const int FORMAT_SOFTWAREVERSIONANDSUBVERSION = 300;
		public const int FORMAT_IMPULSEWEIGHT = 301;
		public const int FORMAT_TEMPERATURE = 302;
		public const int FORMAT_PRESSURE = 303;
		public const int FORMAT_FLOWTRANSDUCERS = 304;
		public const int FORMAT_TEMPERATURETRANSDUCERS = 305;
		public const int FORMAT_PRESSURETRANSDUCERS = 306;
		public const int FORMAT_FLOWMETERFILTERS = 307;
		public const int FORMAT_QUANTITYOFWATER = 308;
		public const int FORMAT_EXPENSE = 309;
		public const int FORMAT_THERMALENERGY = 310;
		public const int FORMAT_ERRORSTATUSCOMMON = 311;
		public const int FORMAT_ERRORSTATUSEXPENSE = 312;
		public const int FORMAT_ERRORSTATUSTEMPERATURE = 313;

		#region Reference to Sharp Project.

		/// <summary>
		/// Maps a parameter's ReadCode to its DIF byte followed by its DIFE bytes, for
		/// GetParsedParam. Each key is its byte sequence read as one big-endian number, so
		/// 0x84,0x40 gives 0x8440 = 33856. A ReadCode with no entry makes the indexer throw
		/// KeyNotFoundException.
		/// </summary>
		private IDictionary<long, byte[]> dibKeyValues = new Dictionary<long, byte[]>()
		{
			{ 4, new byte[] { 0x04 } },
			{ 33856, new byte[] { 0x84, 0x40 } },
			{ 8683584, new byte[] { 0x84, 0x80, 0x40 } },
			{ 8699968, new byte[] { 0x84, 0xC0, 0x40 } },
			{ 2223013952, new byte[] { 0x84, 0x80, 0x80, 0x40 } },
			{ 2227208256, new byte[] { 0x84, 0xC0, 0x80, 0x40 } },
			{ 2223030336, new byte[] { 0x84, 0x80, 0xC0, 0x40 } },
			{ 2227224640, new byte[] { 0x84, 0xC0, 0xC0, 0x40 } },
			{ 569091588160, new byte[] { 0x84, 0x80, 0x80, 0x80, 0x40 } },
			{ 570165329984, new byte[] { 0x84, 0xC0, 0x80, 0x80, 0x40 } },
			{ 569095782464, new byte[] { 0x84, 0x80, 0xC0, 0x80, 0x40 } },
			{ 570169524288, new byte[] { 0x84, 0xC0, 0xC0, 0x80, 0x40 } },
			{ 569091604544, new byte[] { 0x84, 0x80, 0x80, 0xC0, 0x40 } },

			{ 5, new byte[] { 0x05 } },
			{ 34112, new byte[] { 0x85, 0x40 } },
			{ 8749120, new byte[] { 0x85, 0x80, 0x40 } },
			{ 8765504, new byte[] { 0x85, 0xC0, 0x40 } },
			{ 2239791168, new byte[] { 0x85, 0x80, 0x80, 0x40 } },

			{ 3, new byte[] { 0x03 } },
			{ 33600, new byte[] { 0x83, 0x40 } },
			{ 8618048, new byte[] { 0x83, 0x80, 0x40 } },
			{ 8634432, new byte[] { 0x83, 0xC0, 0x40 } },
			{ 2206236736, new byte[] { 0x83, 0x80, 0x80, 0x40 } },

			{ 2, new byte[] { 0x02 } },
			{ 33344, new byte[] { 0x82, 0x40 } },
			{ 8552512, new byte[] { 0x82, 0x80, 0x40 } }
		};

		/// <summary>
		/// Maps a requested VIF byte to every received VIF byte that counts as a match in
		/// GetVDBStructDataByParam, and each list starts with the key itself. A VIF that is not a
		/// key never matches any record. The extra bytes under 7 and 22 are the ones
		/// GetValueThermalEnergy and GetValueQuantityOfWater switch on to pick a scale.
		/// </summary>
		private IDictionary<int, byte[]> vibKeyValues = new Dictionary<int, byte[]>()
		{
			{ 7, new byte[] { 0x07, 0x06 } },
			{ 22, new byte[] { 0x16, 0x1E, 0x15, 0x1D, 0x14, 0x1C, 0x13, 0x1B } },
			{ 46, new byte[] { 0x2E } },
			{ 62, new byte[] { 0x3E, 0x56 } },
			{ 89, new byte[] { 0x59 } },
			{ 93, new byte[] { 0x5D } },
			{ 101, new byte[] { 0x65 } },
			{ 104, new byte[] { 0x68 } },
			{ 253, new byte[] {	0xFD } },
			{ 32, new byte[] { 0x20 } },
			{ 36, new byte[] { 0x24 } },
			{ 116, new byte[] {	0x74 } },
			{ 109, new byte[] {	0x6D } },
		};

		#endregion

		public TSVDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

		/// <summary>
		/// Runs on a finished request. For frames that begin with 0x10 or 0x68 and end with 0x16,
		/// it writes the equipment bus address and then the checksum into the frame, overwriting
		/// the bytes the request builders put at those positions.
		/// </summary>
		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			// Reading [0] and [Length - 1] needs a non-empty RequestData; an empty array throws
			// IndexOutOfRangeException.
			if((data.RequestData[0] == 0x10 && data.RequestData[data.RequestData.Length - 1] == 0x16) ||
				(data.RequestData[0] == 0x68 && data.RequestData[data.RequestData.Length - 1] == 0x16))
			{
				var address = Protocol.GetAddress(Equip.EquipDef.BusAddress);
				// The five-byte stage 0 frame takes the address at index 2; the ten-byte stage 1
				// frame takes it at index 5.
				var addressOffset = data.RequestData[0] == 0x68 ? 5 : 2;
				Array.Copy(address, 0, data.RequestData, addressOffset, address.Length);

				// The checksum covers everything from offset 1 or 4 up to the byte before the
				// checksum. A 5-byte frame sums indices 1–2 (5 - 1 - 2 = 2 bytes) and writes at
				// index 3, and the 10-byte frame sums indices 4–7 and writes at index 8. The
				// address is written first so that the sum includes it.
				var crcOffset = data.RequestData[0] == 0x68 ? 4 : 1;
				var crc = Protocol.GetSum(ref data.RequestData, crcOffset, data.RequestData.Length - crcOffset - 2);
				Array.Copy(crc, 0, data.RequestData, data.RequestData.Length - 2, crc.Length);
			}
		}

		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			// A missing Tag, or one of another type, is replaced by a fresh TSVData with the half
			// flag false. The archive methods cast Tag to TSVData without checking, so this must
			// run before them.
			if(data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(TSVData))
			{
				data.EquipTask.Tag = new TSVData();
			}

			var request = new List<byte>();

			if(data.EquipTask.Stage == 0)
			{
				ProcessIdentificationRequest(data, request);
			}
			else if(data.EquipTask.Stage == 1)
			{
				ProcessSendCommandRequest(data, request);
			}
			else if(data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				ProcessArchiveRequest(data, request);
			}
			else
			{
				ProcessGetValuesRequest(data, request);
			}

			data.RequestData = new byte[request.Count];
			request.CopyTo(data.RequestData);
			data.Error = 0;
		}

		/// <summary>
		/// Stage 0 frame of five bytes; OnCompleteRequestData fills index 2 with the address and
		/// index 3 with the checksum.
		/// </summary>
		private void ProcessIdentificationRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10);

			request.Add(0x40);

			request.Add(0x00);

			request.Add(0x00);

			request.Add(0x16);

		}

		/// <summary>
		/// Ten-byte stage 1 frame: 0x68, two bytes equal to 4 (the count of bytes at indices 4–7),
		/// 0x68 again, the four summed bytes, the checksum at index 8, and 0x16. Index 5 receives
		/// the bus address, and index 7 carries the low byte of FunctionNumber.
		/// </summary>
		private void ProcessSendCommandRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x68);

			request.Add(0x04);
			request.Add(0x04);
			request.Add(0x68);

			request.Add(0x53);
			request.Add(0x00);
			request.Add(0x50);
			request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
			request.Add(0x00);

			request.Add(0x16);
		}

		/// <summary>
		/// Current-value frame, the same bytes as the first-half archive request.
		/// </summary>
		private void ProcessGetValuesRequest(ProcessRequestData data, List<byte> request)
		{
			request.Add(0x10);

			request.Add(0x5b);

			request.Add(0x00);

			request.Add(0x00);

			request.Add(0x16);
		}

		/// <summary>
		/// Structure reads and record reads use separate builders, but both choose between the 0x5b
		/// and 0x7b frames from the same half flag.
		/// </summary>
		private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			if(IsGetArchiveStructure(data))
			{
				ProcessStructureRequest(data, request);
				return;
			}

			ProcessArchiveRecordRequest(data, request);
		}

		/// <summary>
		/// Sends the 0x5b frame while the first half is still wanted, and the 0x7b frame once
		/// GetParsedArchive has set FirstHalfOfArchiveСonsumed.
		/// </summary>
		private void ProcessStructureRequest(ProcessRequestData data, List<byte> request)
		{
			if(!((TSVData)data.EquipTask.Tag).FirstHalfOfArchiveСonsumed)
			{
				request.Add(0x10);

				request.Add(0x5b);

				request.Add(0x00);

				request.Add(0x00);

				request.Add(0x16);
				return;
			}

			request.Add(0x10);

			request.Add(0x7b);

			request.Add(0x00);

			request.Add(0x00);

			request.Add(0x16);
		}

		/// <summary>
		/// GetParsedArchive sets or clears the flag before re-issuing the request, and that choice
		/// decides which of these two frames goes out.
		/// </summary>
		private void ProcessArchiveRecordRequest(ProcessRequestData data, List<byte> request)
		{
			if(!((TSVData)data.EquipTask.Tag).FirstHalfOfArchiveСonsumed)
			{
				request.Add(0x10);

				request.Add(0x5b);

				request.Add(0x00);

				request.Add(0x00);

				request.Add(0x16);
				return;
			}

			request.Add(0x10);

			request.Add(0x7b);

			request.Add(0x00);

			request.Add(0x00);

			request.Add(0x16);
		}

		/// <summary>
		/// Handles a reply according to the stage. In stages 0 and 1, a reply starting with 0xE5
		/// advances Stage and issues the next request at once through OnProcessRequest; any other
		/// reply is ParseData. Later stages parse archive or value data and store the resulting
		/// string.
		/// </summary>
		protected override void OnProcessResponse(ProcessResponseData data)
		{
			string answer = string.Empty;
			if(data.EquipTask.Stage == 0)
			{
				if(data.ResponseData[0] == 0xE5)
				{
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					return;
				}
				data.Error = ErrorEnum.ParseData;
				return;
			}
			else if(data.EquipTask.Stage == 1)
			{
				if(data.ResponseData[0] == 0xE5)
				{
					data.EquipTask.Stage++;
					OnProcessRequest(data);
					return;
				}
				data.Error = ErrorEnum.ParseData;
				return;
			}
			else if(data.EquipTask.ReqParam.Format == 65)
			{
				answer = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
			}
			else
			{
				answer = DriverHelper.SetFrames(GetParsedParam(data));
			}

			// Parsers report problems through data.Error. Any value other than 0 or -1 leaves that
			// error in place and stores no value.
			if(data.Error != (ErrorEnum)(-1) && data.Error != 0)
				return;

			data.TableKey = data.EquipTask.RowKey;
			data.Value = answer;
			data.Error = 0;
		}

		/// <summary>
		/// Runs the two-response archive exchange. A structure read collects matching field
		/// definitions from both halves and returns their names. A record read accepts a first
		/// record only when its time lies one archive step after the task target, parses both
		/// halves, and returns the first date, first-half values, second date and second-half
		/// values. An empty list returned right after OnProcessRequest marks a step where another
		/// response is awaited.
		/// </summary>
		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			List<string> list = new List<string>();
			TSVData internalData = (TSVData)data.EquipTask.Tag;

			if(IsGetArchiveStructure(data))
			{
				if(!internalData.FirstHalfOfArchiveСonsumed)
				{
					internalData.ArchiveFields = GetFieldNameStrings(data);
					internalData.FirstHalfOfArchiveСonsumed = true;
					data.EquipTask.Tag = internalData;
					OnProcessRequest(data);
					return list;
				}

				// Resetting the flag and setting Stage to 0 make the next request of this task
				// start again with the stage 0 frame.
				internalData.ArchiveFields = internalData.ArchiveFields.Concat(GetFieldNameStrings(data));
				internalData.FirstHalfOfArchiveСonsumed = false;
				data.EquipTask.Tag = internalData;
				data.EquipTask.Stage = 0;

				list = internalData.ArchiveFields.Select(f => f.Name).ToList();

				return list;
			}

			ArchiveTimeStamp archiveArchiveToDate = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);

			if(!internalData.FirstHalfOfArchiveСonsumed)
			{
				// Byte 15 of the response is kept as TransmissionCount, and bytes 21–24 hold the
				// packed record time decoded by GetParsedDateTime; both are checked again against
				// the second response.
				internalData.TransmissionCount = data.ResponseData.ElementAt(15);

				internalData.FirstReceivedArchiveDate = GetParsedDateTime(data, data.ResponseData.Skip(21).Take(4).ToArray());
				var nearestRecord = data.EquipTask.TableContractTime.TimeToContractStart(internalData.FirstReceivedArchiveDate);

				// Only a record exactly one step after the target is parsed. A later record that
				// is off by more still sets the flag and increments RetryCount, so the 0x7b frame
				// goes out next. A record at or before the target yields no data for the task.
				if(nearestRecord > archiveArchiveToDate)
				{
					if(ArchiveTimeStamp.GetDifferenceAbs(nearestRecord, archiveArchiveToDate) == 1)
					{
						internalData.FirstArchiveValues = ParseArchive(data);
						internalData.FirstHalfOfArchiveСonsumed = true;
						data.EquipTask.Tag = internalData;
						OnProcessRequest(data);
						return list;
					}
					internalData.FirstHalfOfArchiveСonsumed = true;
					internalData.RetryCount++;
					data.EquipTask.Tag = internalData;
					OnProcessRequest(data);
					return list;
				}

				internalData.FirstHalfOfArchiveСonsumed = false;
				data.EquipTask.Tag = internalData;

				return GetStringsNoData(data.EquipTask);
			}

			int secondTransmissionCount = data.ResponseData.ElementAt(15);
			internalData.SecondReceivedArchiveDate = GetParsedDateTime(data, data.ResponseData.Skip(21).Take(4).ToArray());

			// Both times are normalized to the task Span, so that records within the same period
			// compare as equal.
			var normalizeFirstDate = new ArchiveTimeStamp(data.EquipTask.Span, internalData.FirstReceivedArchiveDate);
			var normalizeSecondDate = new ArchiveTimeStamp(data.EquipTask.Span, internalData.SecondReceivedArchiveDate);

			// The halves are treated as inconsistent when their times fall into different periods
			// while the transmission byte is unchanged; no data is then reported for the first
			// record's time.
			if(ArchiveTimeStamp.GetDifferenceAbs(normalizeFirstDate, normalizeSecondDate) != 0 && internalData.TransmissionCount == secondTransmissionCount)
			{
				internalData.FirstHalfOfArchiveСonsumed = false;
				data.EquipTask.Tag = internalData;
				return GetStringsNoData(internalData.FirstReceivedArchiveDate);
			}
			else
			{
				// Re-checks the first record with the same one-step rule. On success the row is
				// the first date, first-half values, second date and second-half values, with
				// dates formatted as dd.MM.yyyy HH:mm:ss under VspGlobal.CultureRu. A later record
				// that is not adjacent clears the flag and sends the first-half request again.
				var firstNearestRecord = data.EquipTask.TableContractTime.TimeToContractStart(internalData.FirstReceivedArchiveDate);

				if(firstNearestRecord > archiveArchiveToDate)
				{
					if(ArchiveTimeStamp.GetDifferenceAbs(firstNearestRecord, archiveArchiveToDate) == 1)
					{
						internalData.SecondArchiveValues = ParseArchive(data);
						internalData.FirstHalfOfArchiveСonsumed = false;
						data.EquipTask.Tag = internalData;

						list.Add(internalData.FirstReceivedArchiveDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
						list.AddRange(internalData.FirstArchiveValues);
						list.Add(internalData.SecondReceivedArchiveDate.ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu));
						list.AddRange(internalData.SecondArchiveValues);

						return list;
					}
					internalData.FirstHalfOfArchiveСonsumed = false;
					data.EquipTask.Tag = internalData;
					OnProcessRequest(data);
					return list;
				}

				internalData.FirstHalfOfArchiveСonsumed = false;
				data.EquipTask.Tag = internalData;

				return GetStringsNoData(data.EquipTask);
			}
		}

		/// <summary>
		/// Returns the first received record whose DIF equals dif, whose DIFE bytes equal
		/// extraDifes in order, whose VIF is listed under vif in vibKeyValues, and whose VIFE bytes
		/// equal extraVifes. A null extra array counts as empty, so any record with extension bytes
		/// then fails. With no match, the result equals default(VDBStruct), the value that callers
		/// compare against.
		/// </summary>
		private VDBStruct GetVDBStructDataByParam(VDBStruct[] receivedVDBStructures, byte dif, byte[] extraDifes, byte vif, byte[] extraVifes)
		{
			return receivedVDBStructures.FirstOrDefault(c =>
			{
				if(dif == c._DIF._Value)
				{
					byte[] vifes;
					if((extraDifes ?? new byte[] { }).SequenceEqual(c._DIFEs.Select(v => v._Value)) && vibKeyValues.TryGetValue(vif, out vifes) && vifes.Contains(c._VIF._Value))
					{
						return (extraVifes ?? new byte[] { }).SequenceEqual(c._VIFEs.Select(v => v._Value));
					}
				}

				return false;
			});
		}

		/// <summary>
		/// Keeps the table fields of the current half that have StoreNatural and DataTypeRealDevice
		/// set (IsSecondHalf equals the flag, so false selects first-half fields). Of those, it
		/// keeps only the fields whose DIF, DIFE, VIF and VIFE in the Bag match a record in this
		/// response, in table order. The stored ArchiveFields therefore name only fields the device
		/// actually sent.
		/// </summary>
		private IEnumerable<TableFieldInfo> GetFieldNameStrings(ProcessResponseData data)
		{
			var realArchiveParts = new List<TableFieldInfo>();
			TSVData internalData = (TSVData)data.EquipTask.Tag;

			var selectedArchiveParts = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
								 .Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null
									 && ((TSVArchiveStructure)info.DataTypeRealDevice.Bag).IsSecondHalf == internalData.FirstHalfOfArchiveСonsumed).ToList();

			// Records are parsed after removing the first 19 and last 2 bytes; a 100-byte response
			// yields bytes 19 through 97 (100 - 21 = 79 bytes).
			var receivedParts = wMBusModule.FillVDBStructs(data.ResponseData.Skip(19).Take(data.ResponseData.Length - 21).ToArray());

			foreach(var selectedArchivePart in selectedArchiveParts)
			{
				var dif = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Dif;
				var difes = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Difes;
				var vif = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Vif;
				var vifes = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Vifes;

				var receivedStructurePart = GetVDBStructDataByParam(receivedParts, dif, difes, vif, vifes);
				if(!receivedStructurePart.Equals(default(VDBStruct)))
				{
					realArchiveParts.Add(selectedArchivePart);
				}
			}

			return realArchiveParts;
		}

		private IEnumerable<string> ParseArchive(ProcessResponseData data)
		{
			List<string> list = new List<string>();
			TSVData internalData = (TSVData)data.EquipTask.Tag;

			// Selects from the ArchiveFields stored by the structure read. The flag is still false
			// during the first response and still true during the second when this runs, so each
			// call picks its own half.
			var selectedArchiveParts = internalData.ArchiveFields.Where(info => ((TSVArchiveStructure)info.DataTypeRealDevice.Bag).IsSecondHalf == internalData.FirstHalfOfArchiveСonsumed);

			var receivedParts = wMBusModule.FillVDBStructs(data.ResponseData.Skip(19).Take(data.ResponseData.Length - 21).ToArray());

			// The first selected field of each half is skipped; GetParsedArchive places the
			// received date ahead of each half's values instead.
			foreach(var selectedArchivePart in selectedArchiveParts.Skip(1))
			{
				object columnValue = null;
				var dif = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Dif;
				var difes = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Difes;
				var vif = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Vif;
				var vifes = ((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).Vifes;

				var receivedStructurePart = GetVDBStructDataByParam(receivedParts, dif, difes, vif, vifes);
				// A field with no matching record, or with TypeCode.Empty, adds nothing to the
				// list.
				if(!receivedStructurePart.Equals(default(VDBStruct)))
				{
					var typeCode = Type.GetTypeCode(selectedArchivePart.DataTypeRealDevice.Type);
					if(typeCode != TypeCode.Empty)
					{
						var dataSize = selectedArchivePart.DataTypeRealDevice.Size;

						// A 3-byte value gets a 4-byte buffer whose top byte stays zero, so it can
						// be read as a 32-bit number. Array.Copy throws if the record holds more
						// bytes than the buffer.
						var receivedBuffer = dataSize == 3 ? new byte[dataSize + 1] : new byte[dataSize];
						if(!((TSVArchiveStructure)selectedArchivePart.DataTypeRealDevice.Bag).IsVariousMeasureUnit)
						{
							Array.Copy(receivedStructurePart._Data, 0, receivedBuffer, 0, receivedStructurePart._Data.Length);
						}
						else
						{
							// For fields flagged IsVariousMeasureUnit, the value is the received
							// VIF byte rather than the record data: the first byte of
							// BitConverter.GetBytes applied to the VIF.
							Array.Copy(BitConverter.GetBytes((short)receivedStructurePart._VIF._Value), 0, receivedBuffer, 0, 1);
						}

						columnValue = VspCommonHelper.GetRawDataValue(receivedBuffer, 0, typeCode);
						list.Add(ConvertDataValueToStrValue(columnValue, true));
					}
				}
			}

			return list;
		}

		/// <summary>
		/// Turns one response into "value\tunit". Raw bytes come either from a matched data record
		/// when ReadCode is nonzero, or from a fixed response offset when it is zero. They are then
		/// decoded by Format and paired with a unit chosen by MeasureUnitCode, and float or double
		/// values are converted when the record's own unit differs.
		/// </summary>
		protected override string GetParsedParam(ProcessResponseData data)
		{
			object paramFloat = null;
			int dataSize = 0;
			TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;

			// A RawDataSize of 0 means the size follows from RawDataType.
			if(data.EquipTask.ReqParam.RawDataSize == 0)
			{
				dataSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
			}
			else
			{
				dataSize = data.EquipTask.ReqParam.RawDataSize;
			}

			var receivedBuffer = dataSize == 3 ? new byte[dataSize + 1] : new byte[dataSize];

			int receivedOffset;
			MeasureUnitInfo equipMeasureUnitInfo = null;

			if(typeCode != TypeCode.Empty)
			{
				// ReadCode selects the DIF and DIFE bytes through dibKeyValues, the low byte of
				// WriteCode is the VIF, and a nonzero low byte of ChannelCode becomes a single
				// VIFE. For example, ReadCode 33856 with WriteCode 22 matches DIF 0x84, DIFE 0x40
				// and any VIF listed under 22.
				if(data.EquipTask.ReqParam.ReadCode != 0)
				{
					var receivedParts = wMBusModule.FillVDBStructs(data.ResponseData.Skip(19).Take(data.ResponseData.Length - 21).ToArray());

					var dif = dibKeyValues[(long)data.EquipTask.ReqParam.ReadCode].First();
					var difes = dibKeyValues[(long)data.EquipTask.ReqParam.ReadCode].Skip(1).ToArray();
					var vif = (byte)data.EquipTask.ReqParam.WriteCode;
					var vifes = (byte)data.EquipTask.ReqParam.ChannelCode != 0 ? new byte[] { (byte)data.EquipTask.ReqParam.ChannelCode } : new byte[] { };

					var receivedStructurePart = GetVDBStructDataByParam(receivedParts, dif, difes, vif, vifes);

					if(!receivedStructurePart.Equals(default(VDBStruct)))
					{
						Array.Copy(receivedStructurePart._Data, 0, receivedBuffer, 0, receivedStructurePart._Data.Length);
						// receivedOffset holds the received VIF here, not a byte offset; the water
						// and energy scalers switch on it.
						receivedOffset = receivedStructurePart._VIF._Value;
						equipMeasureUnitInfo = GetEquipMeasureUnitInfo(receivedStructurePart);
					}
					else
					{
						data.Error = ErrorEnum.ParseData;
						return string.Empty;
					}
				}
				else
				{
					if(!data.EquipTask.ReqParam.RawDataOffset.HasValue)
					{
						data.Error = ErrorEnum.ParseReqParameterRawDataOffset;
						return string.Empty;
					}

					// Without ReadCode, the value is read at RawDataOffset, adjusted by the body
					// length (Length - 23). At 128 bytes, offsets 0x99–0xA0 move back 12. At 127
					// bytes they move back 13, and 0x2F–0x80 move back 1, so 0x40 reads from 0x3F.
					// Offset 0x9E returns a fixed string, and 0x81–0x97 (plus 0x2E at 127) set
					// ParseEquipmentIdentificator. Other lengths and offsets use RawDataOffset
					// unchanged. Array.Copy throws if the offset plus the size passes the end.
					if(data.ResponseData.Length - 23 == 128)
					{
						if(data.EquipTask.ReqParam.RawDataOffset == 0x9E)
						{
							return string.Format("{0}\t{1}", "2.12", MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Ginkal].Name);
						}
						else if(data.EquipTask.ReqParam.RawDataOffset >= 0x81 && data.EquipTask.ReqParam.RawDataOffset <= 0x97)
						{
							data.Error = ErrorEnum.ParseEquipmentIdentificator;
							return string.Empty;
						}
						else if(data.EquipTask.ReqParam.RawDataOffset >= 0x99 && data.EquipTask.ReqParam.RawDataOffset <= 0xA0)
						{
							receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value - 12;
							Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
						}
						else
						{
							receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
							Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
						}
					}
					else if(data.ResponseData.Length - 23 == 127)
					{
						if(data.EquipTask.ReqParam.RawDataOffset == 0x9E)
						{
							return string.Format("{0}\t{1}", "2.12", MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Ginkal].Name);
						}
						else if(data.EquipTask.ReqParam.RawDataOffset >= 0x81 && data.EquipTask.ReqParam.RawDataOffset <= 0x97)
						{
							data.Error = ErrorEnum.ParseEquipmentIdentificator;
							return string.Empty;
						}
						else if(data.EquipTask.ReqParam.RawDataOffset >= 0x99 && data.EquipTask.ReqParam.RawDataOffset <= 0xA0)
						{
							receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value - 13;
							Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
						}
						else if(data.EquipTask.ReqParam.RawDataOffset == 0x2E)
						{
							data.Error = ErrorEnum.ParseEquipmentIdentificator;
							return string.Empty;
						}
						else if(data.EquipTask.ReqParam.RawDataOffset >= 0x2F && data.EquipTask.ReqParam.RawDataOffset <= 0x80)
						{
							receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value - 1;
							Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
						}
						else
						{
							receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
							Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
						}
					}
					else
					{
						receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
						Array.Copy(data.ResponseData, receivedOffset, receivedBuffer, 0, dataSize);
					}
				}

				// Decodes receivedBuffer according to Format; BitConverter reads in machine byte
				// order.
				switch(data.EquipTask.ReqParam.Format)
				{
					case FORMAT_SOFTWAREVERSIONANDSUBVERSION:
						// GetSoftwareInfo ignores receivedBuffer and the adjusted offset, reading
						// the two bytes at RawDataOffset directly.
						paramFloat = GetSoftwareInfo(data);
						break;

					case VspFormats.FORMAT_DATETIME:
						paramFloat = GetParsedDateTime(data, receivedBuffer);
						break;

					case FORMAT_FLOWTRANSDUCERS:
					case FORMAT_FLOWMETERFILTERS:
						// Keeps the low five bits, so 0xE3 gives 3.
						paramFloat = receivedBuffer[0] & 0b00011111;
						break;

					case FORMAT_TEMPERATURETRANSDUCERS:
					case FORMAT_PRESSURETRANSDUCERS:
						// Keeps the low six bits, so 0xC5 gives 5.
						paramFloat = receivedBuffer[0] & 0b00111111;
						break;

					case FORMAT_IMPULSEWEIGHT:
						// Takes the inverse of the stored float times 1000, so a stored 0.5 gives
						// 2000. A stored 0 gives infinity rather than an exception.
						paramFloat = 1.0f / BitConverter.ToSingle(receivedBuffer, 0) * 1000.0f;
						break;

					case FORMAT_TEMPERATURE:
						// Signed hundredths, so 2150 gives 21.5 as a double.
						paramFloat = BitConverter.ToInt16(receivedBuffer, 0) * 0.01;
						break;

					case FORMAT_PRESSURE:
						// Only Int16 and Int32 are scaled by 0.1; any other type code leaves the
						// value null.
						switch(typeCode)
						{
							case TypeCode.Int16:
								paramFloat = BitConverter.ToInt16(receivedBuffer, 0) * 0.1;
								break;
							case TypeCode.Int32:
								paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.1;
								break;
						}
						break;

					case FORMAT_QUANTITYOFWATER:
						paramFloat = GetValueQuantityOfWater(data, receivedOffset, receivedBuffer);
						break;

					case FORMAT_THERMALENERGY:
						paramFloat = GetValueThermalEnergy(data, receivedOffset, receivedBuffer);
						break;

					case FORMAT_ERRORSTATUSCOMMON:
						// ParamNumber 1001 takes bits 2–3 and any other number takes bits 6–7, so
						// a raw 0xC4 gives 1 and 3 respectively.
						if(data.EquipTask.ReqParam.ParamNumber - 1000 == 1)
						{
							paramFloat = (BitConverter.ToInt16(receivedBuffer, 0) & 0b00001111) >> 2;
						}
						else
						{
							paramFloat = ((BitConverter.ToInt16(receivedBuffer, 0) & 0b11110000) >> 2) >> 4;
						}
						break;

					case FORMAT_ERRORSTATUSEXPENSE:
						// ParamNumber 1001 keeps the low six bits, and any other number shifts
						// right by 6, so 0x00C5 gives 5 and 3. The shift is arithmetic, so bit 15
						// carries in as a sign.
						if(data.EquipTask.ReqParam.ParamNumber - 1000 == 1)
						{
							paramFloat = BitConverter.ToInt16(receivedBuffer, 0) & 0b00111111;
						}
						else
						{
							paramFloat = BitConverter.ToInt16(receivedBuffer, 0) >> 6;
						}
						break;

					case FORMAT_ERRORSTATUSTEMPERATURE:
						// ParamNumber 1001 keeps bits 0–5 and 12–14 together; any other number
						// shifts right by 6.
						if(data.EquipTask.ReqParam.ParamNumber - 1000 == 1)
						{
							paramFloat = BitConverter.ToInt16(receivedBuffer, 0) & 0b111000000111111;
						}
						else
						{
							paramFloat = BitConverter.ToInt16(receivedBuffer, 0) >> 6;
						}
						break;

					case FORMAT_EXPENSE:
					default:
						paramFloat = VspCommonHelper.GetRawDataValue(receivedBuffer, 0, typeCode);
						break;
				}
			}

			MeasureUnitInfo dataReqMeasureUnitInfo = null;

			// MeasureUnitCode 0x24 takes the unit from the equipment settings. "UnitCode" followed
			// by ChannelNumber set to "0" or "1" picks volume or flow units for water quantity and
			// expense, and Settings.Units6 of 0–2 picks the energy unit. Any other setting value
			// or format is ParseSettingsParameterForUnits.
			if(data.EquipTask.ReqParam.MeasureUnitCode == 0x24)
			{
				MeasureUnitTypeEnum measureUnitTypeEnum;
				if(data.EquipTask.ReqParam.Format == TSVDriver.FORMAT_QUANTITYOFWATER)
				{
					switch(data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber])
					{
						case "0":
							measureUnitTypeEnum = MeasureUnitTypeEnum.CubicMeter;
							break;
						case "1":
							measureUnitTypeEnum = MeasureUnitTypeEnum.Gallon;
							break;
						default:
							data.Error = ErrorEnum.ParseSettingsParameterForUnits;
							return string.Empty;
					}
				}
				else if(data.EquipTask.ReqParam.Format == TSVDriver.FORMAT_EXPENSE)
				{
					switch(data.EquipTask.Equip.EquipDef.Settings["UnitCode" + data.EquipTask.ReqParam.ChannelNumber.ToString()])
					{
						case "0":
							measureUnitTypeEnum = MeasureUnitTypeEnum.CubicMeterDevidedHour;
							break;
						case "1":
							measureUnitTypeEnum = MeasureUnitTypeEnum.GallonDevidedHour;
							break;
						default:
							data.Error = ErrorEnum.ParseSettingsParameterForUnits;
							return string.Empty;
					}
				}
				else if(data.EquipTask.ReqParam.Format == TSVDriver.FORMAT_THERMALENERGY)
				{
					switch(data.EquipTask.Equip.EquipDef.Settings.Units6)
					{
						case 0:
							measureUnitTypeEnum = MeasureUnitTypeEnum.GigaCalory;
							break;
						case 1:
							measureUnitTypeEnum = MeasureUnitTypeEnum.MegaWatt;
							break;
						case 2:
							measureUnitTypeEnum = MeasureUnitTypeEnum.Gigajoul;
							break;
						default:
							data.Error = ErrorEnum.ParseSettingsParameterForUnits;
							return string.Empty;
					}
				}
				else
				{
					data.Error = ErrorEnum.ParseSettingsParameterForUnits;
					return string.Empty;
				}

				if(!MeasureUnitHelper.MeasureUnits.TryGetValue(measureUnitTypeEnum, out dataReqMeasureUnitInfo))
				{
					data.Error = ErrorEnum.ParseDeterminingMeasurementUnit;
					return string.Empty;
				}
			}
			else
			{
				dataReqMeasureUnitInfo = GetMeasureUnitInfo(data);
			}

			if(dataReqMeasureUnitInfo == null)
			{
				data.Error = ErrorEnum.ParseMeasureUnit;
				return string.Empty;
			}

			// Conversion applies only to float or double results whose record unit is known and
			// has a Group. Integer results, null values and the raw-offset path, which never sets
			// equipMeasureUnitInfo, keep the device value.
			if(paramFloat is float || paramFloat is double)
			{
				if(equipMeasureUnitInfo?.Group != null && dataReqMeasureUnitInfo != null && equipMeasureUnitInfo != dataReqMeasureUnitInfo)
				{
					paramFloat = MeasureUnitHelper.Convert(Convert.ToDouble(paramFloat), equipMeasureUnitInfo, dataReqMeasureUnitInfo);
				}
			}

			return string.Format("{0}\t{1}", ConvertDataValueToStrValue(paramFloat, true), MeasureUnitHelper.MeasureUnitToString(dataReqMeasureUnitInfo));
		}

		/// <summary>
		/// Maps the record's VIF unit to the unit its value is in; VIF units outside this switch
		/// give null, which turns conversion off.
		/// </summary>
		private MeasureUnitInfo GetEquipMeasureUnitInfo(VDBStruct structurePart)
		{
			MeasureUnitInfo result = null;

			switch(structurePart._VIF._UnitAndMultiplier)
			{
				case PrimaryVIFCode.PowerWatt_10n:
				case PrimaryVIFCode.PowerWatt_10n1:
					result = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MegaWatt];
					break;

				case PrimaryVIFCode.Volumel_10n:
				case PrimaryVIFCode.Volumel_10n1:
				case PrimaryVIFCode.Volumel_10n2:
				case PrimaryVIFCode.Volumel_10n3:
					result = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.CubicMeter];
					break;

				case PrimaryVIFCode.Gal_10n:
				case PrimaryVIFCode.Gal_10n1:
				case PrimaryVIFCode.Gal_10n2:
				case PrimaryVIFCode.Gal_10n3:
					result = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Gallon];
					break;

				case PrimaryVIFCode.VolumelFlow_10n:
					result = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.CubicMeterDevidedHour];
					break;

				case PrimaryVIFCode.GalFlow_10n:
					result = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GallonDevidedHour];
					break;
			}

			return result;
		}

		/// <summary>
		/// Scales a 32-bit count by the received VIF byte: 0x16/0x1E unchanged as an int, 0x15/0x1D
		/// by 0.1, 0x14/0x1C by 0.01, 0x13/0x1B by 0.001. A raw 12345 with 0x14 gives 123.45. Other
		/// bytes give null. On the raw-offset path, the switch sees the offset's low byte.
		/// </summary>
		private object GetValueQuantityOfWater(ProcessResponseData data, int receivedOffset, byte[] receivedBuffer)
		{
			object paramFloat = null;
			switch((byte)receivedOffset)
			{
				case 0x16:
				case 0x1E:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0);
					break;

				case 0x15:
				case 0x1D:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.1;
					break;

				case 0x14:
				case 0x1C:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.01;
					break;

				case 0x13:
				case 0x1B:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.001;
					break;
			}
			return paramFloat;
		}

		/// <summary>
		/// Scales energy: 0x06 by 0.001 and 0x07 by 0.01; a raw 5000 with 0x07 gives 50. Other
		/// bytes give null.
		/// </summary>
		private object GetValueThermalEnergy(ProcessResponseData data, int receivedOffset, byte[] receivedBuffer)
		{
			object paramFloat = null;
			switch((byte)receivedOffset)
			{
				case 0x06:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.001;
					break;

				case 0x07:
					paramFloat = BitConverter.ToInt32(receivedBuffer, 0) * 0.01;
					break;
			}
			return paramFloat;
		}

		/// <summary>
		/// Formats the two response bytes at RawDataOffset as two-digit numbers joined by a dot, so
		/// 2 and 5 give "02.05". Without an offset, it sets ParseReqParameterRawDataOffset.
		/// </summary>
		private string GetSoftwareInfo(ProcessResponseData data)
		{
			if(data.EquipTask.ReqParam.RawDataOffset.HasValue)
			{
				int receivedOffset = data.EquipTask.ReqParam.RawDataOffset.Value;
				var sbyte1 = data.ResponseData[receivedOffset];
				var sbyte2 = data.ResponseData[receivedOffset + 1];
				return string.Format("{0:D2}.{1:D2}", sbyte1, sbyte2);
			}
			data.Error = ErrorEnum.ParseReqParameterRawDataOffset;
			return string.Empty;
		}

		/// <summary>
		/// Unpacks a 32-bit time: minute in bits 0–5, hour in bits 8–12, day in bits 16–20 and
		/// month in bits 24–27. The seven-bit year offset from 2000 takes its low three bits from
		/// bits 21–23 and its high four from bits 28–31, and seconds are always zero. On a
		/// little-endian machine, bytes 1E 08 give minute 30 and hour 8, and a top byte 0x35 gives
		/// month 5 and year bits worth 24.
		/// </summary>
		private DateTime GetParsedDateTime(ProcessResponseData data, byte[] receivedBuffer)
		{
			DateTime result = DateTime.MinValue;
			uint rawDatetime = BitConverter.ToUInt32(receivedBuffer, 0);

			var Year_1_2 = (int)(byte)((rawDatetime & 0b11110000_00000000_00000000_00000000) >> 25);
			var Year_3_5 = (int)(byte)((rawDatetime & 0b00000000_11100000_00000000_00000000) >> 21);
			var Year = Year_1_2 | Year_3_5;
			var Month = (int)(byte)((rawDatetime & 0b00001111_00000000_00000000_00000000) >> 24);
			var Day = (int)(byte)((rawDatetime & 0b00000000_00011111_00000000_00000000) >> 16);
			var Hour = (int)(byte)((rawDatetime & 0b00000000_00000000_00011111_00000000) >> 8);
			var Minute = (int)(byte)(rawDatetime & 0b00000000_00000000_00000000_00111111);

			// Invalid fields, such as month 0 or day 31 in a 30-day month, make the constructor
			// throw; the error is then recorded as ParseDate and DateTime.MinValue is returned.
			try
			{
				result = new DateTime(Year + 2000, Month, Day, Hour, Minute, 0);
			}
			catch
			{
				data.Error = ErrorEnum.ParseDate;
			}

			return result;
		}
	}

}
