/*
 * Drives a multi-step exchange with a UVP280 device for one pipe, reading an archive record in two
 * passes. FillRequestArchive builds the request bytes for the current EquipTask.Stage.
 * ResponseAnswer parses the reply, moves or resets the stage and sets the flag that NeedRetry
 * reports. Stage 0 writes the archive times, stage 1 polls the request status, stage 2 reads the
 * record length, and stages 3 and up read 250-byte segments into RequiredRecordByteArray. The
 * first pass fills DeltaArchiveResponsesDictionary and sends the stage back to 0 for a second pass
 * that fills TotalArchiveResponsesDictionary, and Refresh clears this state.
 */
namespace ObvaTo.Drivers {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using ObvaTo.Data;
	using System.Text;
	using System.Text.RegularExpressions;

	public class UVP280TagInfo {
		/// <summary>
		/// Status word from the last stage-1 reply; Refresh leaves it as it is.
		/// </summary>
		public short RequestStatus;
		public bool IsCheckedStatus = false;
		public short RecordLength = 0;
		public bool IsReceivedRecordLength = false;
		/// <summary>
		/// Number of 250-byte segments the record needs, computed from the stage-2 length.
		/// </summary>
		public int RecordSegmentsCount = 0;
        /// <summary>
        /// Incremented before each stage-0 request, so the first request after Refresh carries 1.
        /// </summary>
        public short RequestId { get; set; }
        private int PipeNumber { get; }
        public int StatusRetryCount { get; set; }
		public DateTime? ReceivedStartArchiveDate;
        public DateTime? ReceivedEndArchiveDate;
        /// <summary>
        /// Zero-based segment being read; both the read address and the copy offset are derived
        /// from it.
        /// </summary>
        public int RecordSegmentIndex { get; set; }
        public byte[] RequiredRecordByteArray;
        public string RequiredRecord;
		/// <summary>
		/// False during the delta pass and true during the total pass; it selects the timestamps
		/// sent at stage 0 and which dictionary the last segment fills.
		/// </summary>
		public bool FirstHalfOfArchiveValuesСonsumed = false;
		public Dictionary<string, string> DeltaArchiveResponsesDictionary { get; private set; }
		public Dictionary<string, string> TotalArchiveResponsesDictionary { get; private set; }
		/// <summary>
		/// True when another request/response step should follow.
		/// </summary>
		bool needRetry = false;

		public UVP280TagInfo(int pipeNumber) {
			PipeNumber = pipeNumber;
		}

		public bool NeedRetry() {
			return this.needRetry;
		}

		/// <summary>
		/// Returns the per-collection state to its start values, so the next stage 0 begins a fresh
		/// delta pass; PipeNumber and RequestStatus keep their values.
		/// </summary>
		public void Refresh() {
			needRetry = false;
			StatusRetryCount = 0;
			IsCheckedStatus = false;
			RecordLength = 0;
			IsReceivedRecordLength = false;
			RecordLength = 0;
			RecordSegmentIndex = 0;
			RecordSegmentsCount = 0;
			RequestId = 0;
			ReceivedStartArchiveDate = null;
			ReceivedEndArchiveDate = null;
			RequiredRecordByteArray = null;
			RequiredRecord = null;
			FirstHalfOfArchiveValuesСonsumed = false;
			DeltaArchiveResponsesDictionary = null;
			TotalArchiveResponsesDictionary = null;
		}

		/// <summary>
		/// Appends the request body for the current stage to the list and never clears it.
		/// </summary>
		public void FillRequestArchive(ProcessRequestData data, List<byte> request) {
			// сформировать запрос к УВП - время архива
			if (data.EquipTask.Stage == 0) {
				// After these six header bytes comes a 30-byte payload: the id, the pipe, twelve
				// 16-bit time fields and the control word.
				request.Add(0x10);
				request.Add(0x1E);
				request.AddRange(new byte[] { 0xDC, 0x00 });
				request.AddRange(new byte[] { 0x0F, 0x1E });
				RequestId++;
                var t = RequestId;
				request.Add((byte)(t >> 8));            //  идентификатор запроса.
				request.Add((byte)(t & 0x00FF));		//
				request.Add((byte)(PipeNumber >> 8));    //  Номер трубопровода в линии
				request.Add((byte)(PipeNumber & 0x00FF));//
				var totalArchiveValuesTimeStamp = data.EquipTask.TimeStampRow;	// время запрашиваемого архива
				// The delta time is the requested time stepped back once by the timestamp type's
				// decrement operator.
				var deltaArchiveValuesTimeStamp = totalArchiveValuesTimeStamp;
				--deltaArchiveValuesTimeStamp;									// для получения Дельта архива следует запросить время Дельта и Тотал архивов
				if (!FirstHalfOfArchiveValuesСonsumed) {						// если еще не получили ответ с данными Дельта архива, то подставляем в запрос время Дельта и Тотал архива
					// Each field is a 16-bit value from VspCommonHelper.GetBytes with its bytes
					// reversed; the year goes as an offset, so year 2000+n is sent as n.
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Day)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Month)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Year - 2000)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Hour)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Minute)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(deltaArchiveValuesTimeStamp.Time.Second)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Day)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Month)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Year - 2000)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Hour)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Minute)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Second)).Reverse());
				} else {													// если получили Дельта архив, то в запрос подставляем время Тотал архива и нули
					// Second pass: the total time fills the first six fields and the last six are
					// zero.
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Day)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Month)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Year - 2000)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Hour)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Minute)).Reverse());
					request.AddRange(VspCommonHelper.GetBytes(Convert.ToInt16(totalArchiveValuesTimeStamp.Time.Second)).Reverse());
					request.Add(0x00); // день Тотал равен 0
					request.Add(0x00);
					request.Add(0x00); // месяц Тотал равен 0
					request.Add(0x00);
					request.Add(0x00); // год Тотал равен 0
					request.Add(0x00);
					request.Add(0x00); // час Тотал равен 0
					request.Add(0x00);
					request.Add(0x00); // минута Тотал равна 0
					request.Add(0x00);
					request.Add(0x00); // секунда Тотал равна 0
					request.Add(0x00);
				}
				request.AddRange(new byte[] { 0x00, 0x04 }); // дополнительное управление
				// Stage 0 always expects a follow-up exchange.
				needRetry = true;
			// сформировать запрос к УВП - уточнение(подтверждение) статуса
			} else if (data.EquipTask.Stage == 1) {
				// Count 2 at address 0x1F40 (8000); ResponseAnswer reads the status from reply
				// bytes 3 and 4.
				request.Add(0x03);
				request.Add(0x1F);
				request.Add(0x40);
				request.Add(0x00);
				request.Add(0x02);
			} else if (data.EquipTask.Stage == 2) {
				// Count 1 at address 0x1F42 (8002); the reply holds the record length in bytes.
				request.Add(0x03);
				request.Add(0x1F);
				request.Add(0x42);
				request.Add(0x00);
				request.Add(0x01);
			} else {
				request.Add(0x03);
				// Segments advance 125 units here and 250 bytes in ResponseAnswer; for example,
				// index 2 gives 8003 + 250 = 8253, sent as 0x20 0x3D.
				var startAddress = 8003 + (125 * RecordSegmentIndex);
				request.Add((byte)(startAddress >> 8));
				request.Add((byte)(startAddress & 0x00FF));
				request.Add(0x00);
				request.Add(125);
			}
		}

		/// <summary>
		/// Parses the reply for the current stage, moves EquipTask.Stage and sets needRetry;
		/// failures go to data.Error with needRetry false.
		/// </summary>
		public void ResponseAnswer(ProcessResponseData data) {
			// получен ответ на запрос времени архива
			if (data.EquipTask.Stage == 0) {
				data.EquipTask.Stage++;
				needRetry = true;
			// получен ответ на запрос подтверждения статуса
			} else if (data.EquipTask.Stage == 1) {
				// Reply bytes 3 and 4 form a big-endian 16-bit value; reversing them gives the
				// right number from BitConverter on a little-endian host.
				RequestStatus = BitConverter.ToInt16(data.ResponseData.Skip(3).Take(2).Reverse().ToArray(), 0);
				switch (RequestStatus) {
					// A status of 2 advances to stage 2, and a status of 3 ends the exchange
					// without an error.
					case 2:
						needRetry = true;
						data.EquipTask.Stage++;
						break;
					case 3:
						needRetry = false;
						break;
					// A status of 1 re-polls up to 100 times, and the 101st reply of 1 resets the
					// counter and fails with Err594.
					case 1:
						if (StatusRetryCount < 100) {
							StatusRetryCount++;
							data.EquipTask.Stage = 1;
							needRetry = true;
						} else {
							StatusRetryCount = 0;
                            needRetry = false;
                            data.Error = ErrorEnum.Err594_UVP280_CollectingProcessing;
                        }
						break;
					case 0:
						needRetry = false;
						data.Error = ErrorEnum.Err589_UVP280_RequestFail;
						break;
					case 4:
						needRetry = false;
						data.Error = ErrorEnum.Err590_UVP280_StartDateFail;
						break;
					case 5:
						needRetry = false;
						data.Error = ErrorEnum.Err591_UVP280_EndDateFail;
						break;
					case 6:
						needRetry = false;
						data.Error = ErrorEnum.Err592_UVP280_IncorrectPipeNumber;
						break;
					case 7:
						needRetry = false;
						data.Error = ErrorEnum.Err593_UVP280_CollectingTimeOutFail;
						break;
					// Any other value leaves the stage at 1 and needRetry unchanged.
					default:
						break;
				}
			// получен ответ на запрос длины запрашиваемой записи
			} else if (data.EquipTask.Stage == 2) {
				// Length in bytes, with negative values clamped to 0; for example, 600 gives
				// ceil(600/250) = 3 segments and a 600-byte buffer.
				RecordLength = BitConverter.ToInt16(data.ResponseData.Skip(3).Take(2).Reverse().ToArray(), 0);
				if (RecordLength < 0) {
					RecordLength = 0;
				}
				RecordSegmentsCount = (int) Math.Ceiling(((double) RecordLength / 250));
                RequiredRecordByteArray = new byte[RecordLength];
                data.EquipTask.Stage++;
				needRetry = true;
			// получен сегмент данных запрашиваемой записи
			} else {
				// Byte 2 of the reply gives the payload length, and the payload starts at byte 3.
				var receivedRecordSegment = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
				var currentIndexCopyingStartFrom = RecordSegmentIndex * 250;
				// Segments before the last are copied whole, and the stage stays at 3 for the next
				// read.
				if (RecordSegmentIndex < RecordSegmentsCount - 1) {
					CopyRecordSegment(receivedRecordSegment, currentIndexCopyingStartFrom, receivedRecordSegment.Length);
					RecordSegmentIndex++;
					data.EquipTask.Stage = 3;
					needRetry = true;
				} else {
					// этап сокращения сегментов
					for (var i = receivedRecordSegment.Length - 1; i > 0 ; i--) {
						if ((receivedRecordSegment[i] == 0) && (receivedRecordSegment[i - 1] == ';')) {
							CopyRecordSegment(receivedRecordSegment, currentIndexCopyingStartFrom, i + 1);
							break;
						}
					}
					this.RequiredRecord = Encoding.GetEncoding(1251).GetString(this.RequiredRecordByteArray, 0, this.RequiredRecordByteArray.Length);
					// The first pass ends here: the Time field gives the start and end dates, and
					// stage 0 is reissued for the total pass.
					if (!FirstHalfOfArchiveValuesСonsumed) {
						DeltaArchiveResponsesDictionary = GetArchiveFieldsDictoinary(data);
						DeltaArchiveResponsesDictionary.TryGetValue("Time", out var timeString);
						// Runs of non-'-' characters are the candidate dates; a missing Time field
						// gives no matches, and an unparseable run leaves that date unchanged.
						var fff = new Regex("([^-]+)").Matches(timeString ?? string.Empty);
						if (fff.Count > 0 && DateTime.TryParse(fff[0].Groups[1].Value, out var timeStampValue)) {
							ReceivedStartArchiveDate = timeStampValue;
						}
						if (fff.Count > 1 && DateTime.TryParse(fff[1].Groups[1].Value, out var timeStampValue1)) {
							ReceivedEndArchiveDate = timeStampValue1;
						}
						FirstHalfOfArchiveValuesСonsumed = true;
						RecordSegmentIndex = 0;
						data.EquipTask.Stage = 0;
						needRetry = true;
					} else {
						// The second pass ends the exchange and clears the flag, so a later stage
						// 0 starts with delta timestamps again.
						TotalArchiveResponsesDictionary = GetArchiveFieldsDictoinary(data);
						FirstHalfOfArchiveValuesСonsumed = false;
						needRetry = false;
					}
				}
			}
		}

		/// <summary>
		/// Copies at most length bytes, clipped to the segment and to the room left in the buffer;
		/// for example, a 600-byte buffer at offset 500 takes 100 of 250 bytes. A negative offset
		/// or no room copies nothing.
		/// </summary>
		private void CopyRecordSegment(byte[] segment, int offset, int length) {
			var count = Math.Min(Math.Min(length, segment.Length), this.RequiredRecordByteArray.Length - offset);
			if (offset >= 0 && count > 0) {
				Array.Copy(segment, 0, this.RequiredRecordByteArray, offset, count);
			}
		}

		/// <summary>
		/// Decodes the buffer as code page 1251 and turns each ';'-separated field that contains
		/// '=' into a pair: the key is the text before the field's last '=', so 'A=B=C' gives key
		/// 'A=B' and value 'C'. Fields without '=' are skipped, and a repeated key makes
		/// Dictionary.Add throw.
		/// </summary>
		private Dictionary<string, string> GetArchiveFieldsDictoinary(ProcessResponseData data) {
			var fullRecord = Encoding.GetEncoding(1251).GetString(this.RequiredRecordByteArray, 0, this.RequiredRecordByteArray.Length);
			var fieldNames = new Regex("([^;]+(?==))([^;]+(?<==))([^;]*)").Matches(fullRecord);
			var fieldValuesDictionary = new Dictionary<string, string>(fieldNames.Count);
			for (var i = 0; i < fieldNames.Count; i++) {
				fieldValuesDictionary.Add(fieldNames[i].Groups[1].Value, fieldNames[i].Groups[3].Value);
			}
			return fieldValuesDictionary;
		}

		/// <summary>
		/// Splits the decoded record into runs of non-';' characters and returns every run except
		/// the last.
		/// </summary>
		private List<string> GetArchiveFieldValues(ProcessResponseData data) {
			var fullRecord = Encoding.GetEncoding(1251).GetString(this.RequiredRecordByteArray, 0, this.RequiredRecordByteArray.Length);
			var fieldsValues = new Regex("([^;]+)").Matches(fullRecord);
			var values = new List<string>(fieldsValues.Count);
			for (var i = 0; i < fieldsValues.Count - 1; i++) {
				values.Add(fieldsValues[i].Groups[1].Value);
			}
			return values;
		}
	}
}
