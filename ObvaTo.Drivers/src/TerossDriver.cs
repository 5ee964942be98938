/*
 * Builds request frames for a Teross meter, adds the bus address and checksum, and decodes the
 * replies into value strings. Each frame has 16 bytes: four header bytes, ten data bytes starting
 * at index 4, and two trailing bytes for the checksum. Byte 4 carries the command code, and the
 * reply echoes it back, which is how OnProcessResponse spots device errors. An archive record is
 * read in ten steps that EquipTask.Stage counts. Stage 0 looks up a record index by date, and
 * stages 1 to 9 fetch blocks of that record. The replies are held in a TerossTagInfo array stored
 * in EquipTask.Tag, and GetParsedArchive moves the stage on and builds the next request itself.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;
using ObvaTo.Services;
#endregion
namespace ObvaTo.Drivers
{
  using static VspCommonHelper;
  public class TerossDriver : DriverStandartBaseValues
  {
    /// <summary>
    /// Command codes written to request byte 4. A reply whose byte 4 differs from the sent code is
    /// handled as a device error.
    /// </summary>
    public const int CMD_VERSION = 0x00;
    public const int CMD_DIALOG = 0x0d;
    public const int CMD_REQUEST_PARAM = 0x10;
    public const int CMD_ARCHIVE_INDEX = 0x12;
    public const int CMD_ARCHIVE_DATA = 0x0f;

    public const int SUB_CMD_DIALOG_DATE_TIME = 3;
    public const int SUB_CMD_REQUEST_PARAM_INSTANT_VAL = 0;

    public const int DATA_MASK_JOURNAL_SINGLE_REC = 0x0000;

    public const int ARCHIVE_NUMBER_HOUR = 0;
    public const int ARCHIVE_NUMBER_DAY = 1;
    public const int ARCHIVE_NUMBER_MONTH = 2;
    public const int ARCHIVE_NUMBER_YEAR = 3;
    public const int ARCHIVE_NUMBER_JOURNAL = 4;

    /// <summary>
    /// Parameter numbers sent in byte 7 of a CMD_REQUEST_PARAM request. GetParsedParam reads
    /// numbers 0 through PARAM_TA (22) as 4-byte floats and PARAM_STATUS as a 6-byte integer.
    /// </summary>
    public const int PARAM_Q = 0;
    public const int PARAM_M1 = 1;
    public const int PARAM_M2 = 2;
    public const int PARAM_M3 = 3;
    public const int PARAM_V1 = 4;
    public const int PARAM_V2 = 5;
    public const int PARAM_TIME_WORK = 6;
    public const int PARAM_G1 = 7;
    public const int PARAM_G2 = 8;
    public const int PARAM_G3 = 9;
    /// <summary>
    /// PARAM_W (10) also sets the count of zeroed data bytes in every request frame, giving data
    /// indices 4 to 13.
    /// </summary>
    public const int PARAM_W = 10;
    public const int PARAM_T1 = 11;
    public const int PARAM_T2 = 12;
    public const int PARAM_T3 = 13;
    public const int PARAM_P1 = 14;
    public const int PARAM_P2 = 15;
    public const int PARAM_P3 = 16;
    public const int PARAM_G1M = 17;
    public const int PARAM_G2M = 18;
    public const int PARAM_G3M = 19;
    public const int PARAM_T4 = 20;
    public const int PARAM_V3 = 21;
    public const int PARAM_TA = 22;
    public const int PARAM_STATUS = 50;

    public TerossDriver(EquipTypeInfo equipTypeInfo)
      : base(equipTypeInfo, Protocols.Teross)
    {
    }

    /// <summary>
    /// Writes the bus address over the start of the frame, then sums every byte except the last two
    /// and stores the sum at the end. The address must be copied first so that the sum covers it.
    /// The frame needs the two zero bytes that both request builders append.
    /// </summary>
    protected override void OnCompleteRequestData(ProcessRequestData data)
    {
      byte[] addr = Protocol.GetAddress(Equip.EquipDef.BusAddress);
      Array.Copy(addr, 0, data.RequestData, 0, addr.Length);
      byte[] crc = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 2);
      Array.Copy(crc, 0, data.RequestData, data.RequestData.Length - crc.Length, crc.Length);
    }

    /// <summary>
    /// Only a date/time write (Format 100) is accepted, and a null value or a DataType of 0 is
    /// rejected before any frame is built. The value must match "dd.MM.yyyy HH:mm:ss", or
    /// ParseExact throws. For example, "05.03.2024 14:07:09" puts 5, 3, 24, 14, 7, 9 into bytes 6
    /// to 11.
    /// </summary>
    protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
    {
      if (data.EquipTask.ReqParam.Format != 100)
      {
        data.Error = ErrorEnum.PROTOCOL_INVALID_REQUEST_WRITE_CONTRACT_DATA_TYPE;
        return;
      }
      if (data.EquipTask.ValueWrite == null)
      {
        data.Error = ErrorEnum.PROTOCOL_NULL_WRITE_DATA;
        return;
      }
      if (data.EquipTask.ReqParam.DataType == 0)
      {
        data.Error = ErrorEnum.TABLE_FIELD_TYPE_INVALID;
        return;
      }

      var request = new List<byte>();

      request.Add(0); // Rezerv_1
      // Address bytes stay zero here and are overwritten by OnCompleteRequestData.
      request.Add(0); // adress высылается всегда 0, надо будет - через OnCompleteRequestData
      request.Add(0);
      request.Add(0); // Num_block
      for (var i = 0; i < PARAM_W; i++)
      {
        request.Add(0); // data 0 - 9
      }
      // Byte 4 is the first data byte and holds the command code.
      request[4] = (byte)data.EquipTask.ReqParam.FunctionNumber;

      if ((data.EquipTask.ReqParam.FunctionNumber == CMD_DIALOG) || (data.EquipTask.ReqParam.FunctionNumber == CMD_REQUEST_PARAM))
      {
        request[5] = (byte)data.EquipTask.ReqParam.ReadCode;
      }

      if (data.EquipTask.ReqParam.Format == 100)
      {
        var dirtyTime = DateTime.ParseExact(data.EquipTask.ValueWrite, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        var cleanTime = new DateTime(dirtyTime.Year, dirtyTime.Month, dirtyTime.Day, dirtyTime.Hour, dirtyTime.Minute, dirtyTime.Second);
        request[6] = (byte)cleanTime.Day;
        request[7] = (byte)cleanTime.Month;
        // The year is sent as an offset from 2000, so only years 2000 to 2255 fit in the byte.
        request[8] = (byte)(cleanTime.Year - 2000);
        request[9] = (byte)cleanTime.Hour;
        request[10] = (byte)cleanTime.Minute;
        request[11] = (byte)cleanTime.Second;
      }
      // These two bytes reserve the slot where OnCompleteRequestData writes the checksum.
      request.Add(0);
      request.Add(0);

      data.RequestData = new byte[request.Count];
      request.CopyTo(data.RequestData);

      data.Error = ErrorEnum.Ok;
    }

    /// <summary>
    /// Format 76 reads archive values and Format 221 reads journal records. Any other format sends
    /// FunctionNumber as a plain command. The archive path depends on EquipTask.Stage: stage 0 asks
    /// for a record index by date, and stages 1 to 9 ask for one block of that record.
    /// </summary>
    protected override void OnProcessRequestReadInternal(ProcessRequestData data)
    {
      var request = new List<byte>();

      request.Add(0); // Rezerv_1
      request.Add(0); // Adress высылается всегда 0, надо будет - через OnCompleteRequestData
      request.Add(0);
      request.Add(0); // Num_block
      for (var i = 0; i < PARAM_W; i++)
      {
        request.Add(0); // data 0 - 9
      }

      if ((data.EquipTask.ReqParam.Format == 76)
      || (data.EquipTask.ReqParam.Format == 221))
      {
        if (data.EquipTask.ReqParam.Format == 76)
        {
          if (IsGetArchiveStructure(data))
          {
            // A structure read leaves command byte 4 at 0, the same value as CMD_VERSION.
            request[4] = 0; // structure
          }
          else
          {
            // The tag array is the one GetParsedArchive stored after the structure read.
            // tags[0].RecordIndex holds the index found at stage 0.
            var tags = (TerossTagInfo[]) data.EquipTask.Tag;
            if (data.EquipTask.Stage == 0)
            {
              request[4] = CMD_ARCHIVE_INDEX;
              request[5] = (byte) data.EquipTask.ReqParam.ArrayPeriod;
              var ctime = data.EquipTask.RowKey.GetTime();
              request[6] = (byte) ctime.Day;
              request[7] = (byte) ctime.Month;
              // Years 1970 to 1999 are sent as year minus 1900 and later years as year minus 2000,
              // so 1998 gives 98 and 2024 gives 24. Years before 1970 leave the byte at 0.
              if ((ctime.Year >= 1970) && (ctime.Year <= 1999))
              {
                request[8] = (byte) (ctime.Year - 1900);
              }
              else if (ctime.Year > 1999)
              {
                request[8] = (byte) (ctime.Year - 2000);
              }
            }
            else
            {
              request[4] = CMD_ARCHIVE_DATA;
              request[5] = (byte) data.EquipTask.ReqParam.ArrayPeriod;
              var index = tags[0].RecordIndex;
              // The archive record index is sent low byte first, so index 0x0123 gives 0x23, 0x01.
              request[6] = (byte) (index & 0xff);
              request[7] = (byte) ((index & 0xff00) >> 8);
              byte field = 0;
              // Each stage from 1 to 9 asks for one block number: 1→0, 2→4, 3→8, 4→5, 5→9, 6→6,
              // 7→10, 8→7, 9→11. Any other stage sends 0.
              if (data.EquipTask.Stage == 1)
              {
                field = 0;
              }
              else if (data.EquipTask.Stage == 2)
              {
                field = 4;
              }
              else if (data.EquipTask.Stage == 3)
              {
                field = 8;
              }
              else if (data.EquipTask.Stage == 4)
              {
                field = 5;
              }
              else if (data.EquipTask.Stage == 5)
              {
                field = 9;
              }
              else if (data.EquipTask.Stage == 6)
              {
                field = 6;
              }
              else if (data.EquipTask.Stage == 7)
              {
                field = 10;
              }
              else if (data.EquipTask.Stage == 8)
              {
                field = 7;
              }
              else if (data.EquipTask.Stage == 9)
              {
                field = 11;
              }
              request[8] = field;
            }
          }
        }// valArray
        else if (data.EquipTask.ReqParam.Format == 221)
        {
          if (IsGetArchiveStructure(data))
          {
            request[4] = 0; // structure
          }
          else
          {
            request[4] = CMD_ARCHIVE_DATA;
            // Journal reads always use 4 in byte 5.
            request[5] = 4;
            var index = data.EquipTask.RowKey.GetIndex();
            // Unlike the archive index, the journal index is sent high byte first, so 0x0123 gives
            // 0x01, 0x23.
            request[6] = (byte) ((index & 0xff00) >> 8);
            request[7] = (byte) (index & 0xff);
            request[8] = 0;
          }
        }// valJournal
      }
      else
      {
        request[4] = (byte)data.EquipTask.ReqParam.FunctionNumber;

        if ((data.EquipTask.ReqParam.FunctionNumber == CMD_DIALOG) || (data.EquipTask.ReqParam.FunctionNumber == CMD_REQUEST_PARAM))
        {
          request[5] = (byte)data.EquipTask.ReqParam.ReadCode;
        }

        if (data.EquipTask.ReqParam.FunctionNumber == CMD_REQUEST_PARAM)
        {
          // Channels are sent zero-based, so ChannelNumber 1 becomes 0.
          request[6] = (byte)(data.EquipTask.ReqParam.ChannelNumber - 1 ); // Channel
          request[7] = (byte)(data.EquipTask.ReqParam.ParamNumber); // Param
        }
      }

      request.Add(0);
      request.Add(0);

      data.RequestData = new byte[request.Count];
      request.CopyTo(data.RequestData);

      data.Error = ErrorEnum.Ok;
    }

    /// <summary>
    /// The two CMD_ARCHIVE_INDEX replies that report no record (5) or a date missing from the
    /// archive (255) are checked before the echo comparison. A mismatched command byte is then
    /// mapped to a specific error for 0xef, 0xf0, 0xf1 and 0xfe, and to DRIVER_ERROR_NO_ANSWER for
    /// any other value.
    /// </summary>
    protected override void OnProcessResponse(ProcessResponseData data)
    {
      if ((data.ResponseData[4] == CMD_ARCHIVE_INDEX) && (data.ResponseData[5] == 5))
      {
        data.Error = ErrorEnum.DRIVER_ERROR_NO_RECORD;
        return;
      }
      if ((data.ResponseData[4] == CMD_ARCHIVE_INDEX) && (data.ResponseData[5] == 255))
      {
        data.Error = ErrorEnum.DRIVER_ERROR_ARCHIVE_DATE_NOT_EXIST;
        return;
      }
      if (data.ResponseData[4] != data.EquipTask.RequestData[4])
      {
        var read = data.ResponseData[4];
        if (read == 0xef) //NO_ERROR_SYNC
        {
          data.Error = ErrorEnum.DRIVER_ERROR_SYNC;
          return;
        }
        else if (read == 0xf0) //NO_ERROR_PROT_VERS
        {
          data.Error = ErrorEnum.DRIVER_ERROR_PROTOCOL_VERSION;
          return;
        }
        else if (read == 0xf1) //NO_ERROR_UNSUPPORTED_FUN
        {
          data.Error = ErrorEnum.DRIVER_ERROR_UNSUPPORTED_FUNCTION;
          return;
        }
        else if (read == 0xfe) 
        {
          data.Error = ErrorEnum.DRIVER_ERROR_BAD_DATA;
          return;
        }
        else
        {
          data.Error = ErrorEnum.DRIVER_ERROR_NO_ANSWER;
          return;
        }
      }

      // The parser is chosen by Format, and a parser may set data.Error itself.
      var value = string.Empty;
      if ((data.EquipTask.ReqParam.Format == 76))
      {
        value = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
      }
      else if (data.EquipTask.ReqParam.Format == 221)
      {
        value = DriverHelper.SetFramesAndJoin(ParseJournalString(data));
      }
      else
        value = DriverHelper.SetFrames(GetParsedParam(data));

      // Any parser error other than NO_FURTHER_READ_DRIVER stops here, so Value and TableKey stay
      // unset. When processing continues, the error is reported as Ok.
      if ((data.Error != ErrorEnum.NO_FURTHER_READ_DRIVER) && (data.Error != ErrorEnum.Ok))
      {
        return;
      }

      data.TableKey = data?.EquipTask?.RowKey;
      data.Value = value;
      data.Error = ErrorEnum.Ok;
    }

    /// <summary>
    /// Returns "value&lt;TAB&gt;unit". For CMD_VERSION, RawDataOffset picks the field. For
    /// CMD_REQUEST_PARAM, ParamNumber picks the decoding. A CMD_DIALOG read with code 3 yields the
    /// device clock. Other combinations leave the value null but still format it. A missing measure
    /// unit sets an error and returns an empty string.
    /// </summary>
    protected override string GetParsedParam(ProcessResponseData data)
    {
      object value = null;
      var input = data.ResponseData;
      var type = (TypeCode)data.EquipTask.ReqParam.DataType;

      if (data.EquipTask.ReqParam.FunctionNumber == CMD_VERSION)
      {
        if (data.EquipTask.ReqParam.RawDataOffset == 0)
        {
          // The first four bytes are reversed before BCD decoding, so byte 3 comes first in the
          // array passed on.
          value = GetLongFromBCD(input.Take(4).Reverse().ToArray());
        }
        else if (data.EquipTask.ReqParam.RawDataOffset == 5)
        {
          var buffer = new byte[5];
          Array.Copy(input, 5, buffer, 0,5);
          value = ASCIIEncoding.Default.GetString(buffer);
        }
        else if (data.EquipTask.ReqParam.RawDataOffset == 10)
        {
          value = VspCommonHelper.GetRawDataValue(input,10, type);
        }
        else if (data.EquipTask.ReqParam.RawDataOffset == 12)
        {
          value = VspCommonHelper.GetRawDataValue(input, 12, type);
        }
      }

      else if (data.EquipTask.ReqParam.FunctionNumber == CMD_REQUEST_PARAM)
      {
        if ((data.EquipTask.ReqParam.ParamNumber >= 0) && (data.EquipTask.ReqParam.ParamNumber <= PARAM_TA)) //ACCESS_PARAM_INSTANT_VALUES
        {
          // The float is read from data offset 8 plus RawDataOffset, so offset 4 reads bytes 12 to
          // 15.
          value = BitConverter.ToSingle(input, 8 + (int)data.EquipTask.ReqParam.RawDataOffset);
        }
        else if (data.EquipTask.ReqParam.ParamNumber == PARAM_STATUS)
        {
          // The status has only six bytes. They are copied into an eight-byte zeroed buffer so
          // that ToUInt64 can read them, leaving the top two bytes zero.
          var newBuffer = new byte[8];
          Array.Copy(input, 8, newBuffer, 0, 6);
          value = BitConverter.ToUInt64(newBuffer, 0);
        }
      }
      else if ((data.EquipTask.ReqParam.FunctionNumber == CMD_DIALOG) && (data.EquipTask.ReqParam.ReadCode == 3))
      {
        var day = input[6];
        var month = input[7];
        var year = input[8];
        var hour = input[9];
        var minute = input[10];
        var sec = input[11];
        // The clock bytes 6 to 11 are day, month, year minus 2000, hour, minute and second.
        // Out-of-range values make the DateTime constructor throw.
        value = new DateTime(2000 + year, month, day, hour, minute, sec);
      }
      var measureInfo = GetMeasureUnitInfo(data);
      if (measureInfo == null)
      {
        data.Error = ErrorEnum.PROTOCOL_INVALID_RESPONSE_DATA_TYPE;
        return String.Empty;
      }
      return $"{ConvertDataValueToStrValue(value,true)}\t{MeasureUnitHelper.MeasureUnitToString(measureInfo)}";
    }



    /// <summary>
    /// A structure request returns only the field names. Otherwise, each table field with both a
    /// device type and a storage setting yields one string, in field order. Index comes from the
    /// row key, and the other fields come from fixed reply bytes.
    /// </summary>
    protected override IEnumerable<string> ParseJournalString(ProcessResponseData data)
    {
      var result = new List<string>();
      if (IsGetArchiveStructure(data))
      {
        result = GetFieldNameStrings(data,true).ToList();
      }
      else
      {
        var index = data.EquipTask.RowKey.GetIndex();
        var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
        .Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
        object value = null;
        foreach (var field in fields)
        {
          switch (field.Name)
          {
            case "Index":
              value = index;
              break;
            case "Time":
              // The journal timestamp sits one byte earlier than in the CMD_DIALOG reply (bytes 5
              // to 10), and its year is also an offset from 2000.
              var day = data.ResponseData[5];
              var month = data.ResponseData[6];
              var year = data.ResponseData[7];
              var hour = data.ResponseData[8];
              var minute = data.ResponseData[9];
              var sec = data.ResponseData[10];
              value = new DateTime(2000 + year, month, day, hour, minute, sec);
              break;
            case "Номер_объекта":
              value = data.ResponseData[11];
              break;
            case "Код_события":
              value = data.ResponseData[12];
              break;
          }
          result.Add(ConvertDataValueToStrValue(value, true));
        }

      }
      return result;
    }

    /// <summary>
    /// After a structure read, this creates one TerossTagInfo per stage (0 to 9) for the next
    /// reads. Each later reply is copied into the buffer of its stage. Stages 0 and 1 check that
    /// the device record matches the requested time, and stage 9 decodes all fields from the saved
    /// buffers. For stages 0 to 8, it advances Stage and builds the next request, returning an
    /// empty list meanwhile.
    /// </summary>
    protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
    {
      var strArray = new List<string>();
      if (IsGetArchiveStructure(data))
      {
         strArray = GetFieldNameStrings(data,true).ToList();
        var stageCount = 10;
        var tags = new TerossTagInfo[stageCount];
        for (var i = 0; i < tags.Length; i++)
        {
          tags[i] = new TerossTagInfo(i);
        }
        data.EquipTask.Tag = tags;
      }
      else
      {
        var receivedStage = data.EquipTask.Stage;
        // The table Span sets how precisely the stage 0 reply date must match: day, month and year
        // for hour and day archives, month and year for a month archive, and the year alone for a
        // year archive.
        var correctedSpan = ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span);
        var tableMaxRecordCount = (ushort)EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].MaxRowCount;
        var tags = (TerossTagInfo[])data.EquipTask.Tag;
        tags[data.EquipTask.Stage].ReceivedBuffer = new byte[data.ResponseData.Length];
        Array.Copy(data.ResponseData, tags[data.EquipTask.Stage].ReceivedBuffer, data.ResponseData.Length);
        if (receivedStage == 0)
        {
          var requestDate = data.EquipTask.RowKey.GetTime();
          var day = tags[0].ReceivedBuffer[8];
          var month = tags[0].ReceivedBuffer[9];
          var year = tags[0].ReceivedBuffer[10];
          ushort recIndex;
          // On a mismatch, all tags are cleared and Stage returns to 0. A no-data row is returned,
          // keyed to the contract start of the requested time, with no further request.
          if ((correctedSpan == ArchiveTypeEnum.Hour) && ((year != requestDate.Year - 2000) || (month != requestDate.Month) || (day != requestDate.Day))
              || ((correctedSpan == ArchiveTypeEnum.Day) && ((year != requestDate.Year - 2000) || (month != requestDate.Month) || (day != requestDate.Day)))
              || (correctedSpan == ArchiveTypeEnum.Month) && ((year != requestDate.Year - 2000) || (month != requestDate.Month))
              || (correctedSpan == ArchiveTypeEnum.Year) && (year != requestDate.Year - 2000))
          {
            for (var i = 0; i < tags.Length; i++)
            {
              tags[i].Refresh();
            }
            data.EquipTask.Tag = tags;
            data.EquipTask.Stage = 0;
            // повторить чтение с начала

            var startContract = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(startContract));
            return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(startContract));
          }
          else
          {
            // The index comes from reply bytes 6 and 7, decoded in machine byte order.
            recIndex = BitConverter.ToUInt16(tags[0].ReceivedBuffer.Skip(6).Take(2).ToArray(), 0);
            if (correctedSpan == ArchiveTypeEnum.Hour)
            {
              // For an hour archive, the index found for the day is moved forward by the requested
              // hour and wrapped once at MaxRowCount. With 720 rows, index 710 and hour 15 give
              // 725, which becomes 5.
              recIndex += (ushort)requestDate.Hour;
              if (recIndex >= tableMaxRecordCount)
              {
                recIndex -= tableMaxRecordCount;
              }
            }
            tags[0].RecordIndex = recIndex;
          }
        }
        else if (receivedStage == 1)
        {
          // The record time comes from bytes 5 to 8. An hour archive stamps it at hour minus 1
          // with :59:59, and the other archives at 23:59:59. An hour byte of 14 gives 13:59:59. An
          // hour byte of 0 gives AddHours(-1), which is 23:59:59 of the previous day.
          var day = tags[1].ReceivedBuffer[5];
          var month = tags[1].ReceivedBuffer[6];
          var year = tags[1].ReceivedBuffer[7];
          var hour = (int)tags[1].ReceivedBuffer[8];
          if (correctedSpan == ArchiveTypeEnum.Hour)
          {
            hour -= 1;
          }
          else
          {
            hour = 23;
          }
          var minute = 59;
          var sec = 59;
          var date = new DateTime(2000 + year, month, day).AddHours(hour).AddMinutes(minute).AddSeconds(sec);
          tags[1].ReceivedArchiveDate = date;

          var received = data.EquipTask.TimeStampRow;
          var check = new ArchiveTimeStamp(data.EquipTask.Span, date);
          if (ArchiveTimeStamp.GetDifferenceAbs(received, check) != 0) // if time of received date different from requested
          {
            // A record older than the requested time means the data is absent, so a reset and a
            // no-data row are returned as at stage 0.
            if (check < received)
            {
              for (var i = 0; i < tags.Length; i++)
              {
                tags[i]?.Refresh();
              }
              data.EquipTask.Tag = tags;
              data.EquipTask.Stage = 0;
              var startContract = data.EquipTask.TableContractTime.ArchiveToContractStart(new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
              data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(startContract));
              return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(startContract));
            }
            // A record newer than requested moves the index back by one, wrapping 0 to MaxRowCount
            // - 1. Stage is set to 0 here and incremented below, so the next request is stage 1
            // again for the previous index.
            if (tags[0].RecordIndex == 0)
            {
              tags[0].RecordIndex = (ushort) (tableMaxRecordCount - 1);
            }
            else
            {
              tags[0].RecordIndex--;
            }
            data.EquipTask.Stage = 0; // аналогично все обнулить и перечитать с начала с предыдущего индекса
          }
        }
        else if (receivedStage == 9)
        {
          var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields
            .Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
          object value = null;
          foreach (var field in fields)
          {
            // ArchiveNumber selects the stage buffer as ArchiveNumber + 1. Offset counts from byte
            // 5, skipping the reply header. A size or offset past the buffer end makes Array.Copy
            // throw.
            var tagId = field.DataTypeRealDevice.ArchiveNumber;
            var offset = field.DataTypeRealDevice.Offset;
            var type = Type.GetTypeCode(field.DataTypeRealDevice.Type);
            var rawBuffer = new byte[field.DataTypeRealDevice.Size];
            Array.Copy(tags[tagId + 1].ReceivedBuffer, offset + 5, rawBuffer, 0, field.DataTypeRealDevice.Size);

            switch (field.Name)
            {
              case "Time":
                value = tags[1].ReceivedArchiveDate;
                break;
              case "Отк_все_1":
              case "Отк_все_2":
              case "Отк_все_3":
              case "Отк_все_4":
                IEnumerable<byte> rawBytes = rawBuffer;
                value = HexString.FromBytes(ref rawBytes);
                break;
              default:
                value = VspCommonHelper.GetRawDataValue(rawBuffer, 0, type);
                break;
            }
            // TableKey is set on every field pass to the contract start of the stage 1 record
            // time, so the last pass gives the same key.
            var cTimeToCheck = new ArchiveTimeStamp(data.EquipTask.Span, tags[1].ReceivedArchiveDate.Value);
            var startContract = data.EquipTask.TableContractTime.ArchiveToContractStart(cTimeToCheck);
            data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(startContract));

            strArray.Add(ConvertDataValueToStrValue(value, true));
          }
          // Once the record is complete, the tags are cleared and Stage returns to 0. Because
          // receivedStage is 9, no further request is built.
          for (var i = 0; i < tags.Length; i++)
          {
            tags[i].Refresh();
          }
          data.EquipTask.Stage = 0;
        }
        data.EquipTask.Tag = tags;
        // Stages 0 to 8 that reach this point move the stage on and build the next request from
        // the same data object.
        if (receivedStage < 9)
        {
          data.EquipTask.Stage++;
          OnProcessRequest(data);
          return strArray;
        }
      }
      return strArray;
    }
  }

  /// <summary>
  /// Holds the reply of one archive stage. ReceivedBuffer keeps the raw reply. Only
  /// tags[0].RecordIndex is used, and only tags[1] receives a date.
  /// </summary>
  public class TerossTagInfo
  {
    public DateTime? ReceivedArchiveDate;
    public ushort RecordIndex;

    public byte[] ReceivedBuffer;
    private int Stage { get; }

    public TerossTagInfo(int Stage)
    {
      this.Stage = Stage;
    }

    public void Refresh()
    {
      // Refresh clears the buffer and date but keeps RecordIndex. This lets the index stepped back
      // at stage 1 survive a restart of the read.
      this.ReceivedArchiveDate = null;
      this.ReceivedBuffer = null;

    }
  }
}
