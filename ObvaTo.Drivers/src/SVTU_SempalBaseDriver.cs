/*
 * Builds request frames for Sempal-protocol devices and decodes parameter and archive replies;
 * subclasses supply the archive column names. Each frame carries the "Data" signature, a payload
 * length, a one-byte sequence number and a two-byte checksum. On UART_485 the frame is wrapped in
 * a 13-byte "R485" header carrying the bus address. Archive reads take two stages: stage 0 fetches
 * the column structure, kept in a SempalData object in EquipTask.Tag, and later stages fetch a
 * record by time and slice its bytes by those columns. Times travel as seconds since 2000-01-01
 * UTC.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public abstract class SVTU_SempalBaseDriver : DriverStandartBaseValues
{
  /// <summary>
  /// Sequence number written into each request; a reply must carry the same byte to be accepted.
  /// </summary>
  public byte IDNum;

  /// <summary>
  /// Last byte of the R485 header before its checksum.
  /// </summary>
  public byte RequestByte485;

  /// <summary>
  /// Base for all device times, set by the static constructor.
  /// </summary>
  private static readonly DateTime Epoch;

  /// <summary>
  /// Maps each archive column identifier to its column name; identifiers missing here are dropped
  /// from the parsed structure.
  /// </summary>
  protected abstract Dictionary<int, string> GetParametersForArchiveType(ArchiveTypeEnum ArchiveType);

  public SVTU_SempalBaseDriver(EquipTypeInfo equipTypeInfo, Sempal232Protocol SempalProtocol)
    : base(equipTypeInfo, SempalProtocol)
  {
  }

  protected override void OnProcessRequestReadInternal(ProcessRequestData data)
  {
    if (data.EquipTask.RequestType == RequestTypeEnum.Write)
    {
      data.Error = ErrorEnum.OPERATION_NOT_SUPPORTED_FOR_EQUIP;
      return;
    }

    // The local copy keeps the value from before the increment, so this request uses it and the
    // next request gets the following number.
    byte IDNum = this.IDNum++;
    List<byte> bytes = new List<byte>();
    bytes.AddRange(Encoding.ASCII.GetBytes("Data"));
    bytes.Add(0);
    bytes.Add(0);
    bytes.Add(1);
    bytes.Add(IDNum);
    // Parameter requests carry the function code, a 2, the parameter code and three zero bytes.
    if (data.EquipTask.ReqParam.FunctionNumber == SempalProtocol.FUNCTION_CODE_PARAM)
    {
      bytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
      bytes.Add(2);
      bytes.Add((byte)data.EquipTask.ReqParam.ReadCode);
      bytes.Add(0);
      bytes.Add(0);
      bytes.Add(0);
    }
    else if (data.EquipTask.ReqParam.FunctionNumber == SempalProtocol.FUNCTION_CODE_ARCH)
    {
      // Stage 0 asks for the archive structure with two zero bytes; later stages ask for the
      // record at the row's time, sent as four bytes, low byte first.
      if (data.EquipTask.Stage == 0)
      {
        bytes.Add(SempalProtocol.FUNCTION_CODE_ARCH_STRUCT);
      }
      else
      {
        bytes.Add(SempalProtocol.FUNCTION_CODE_ARCH);
      }
      // DZO archives are selected with 1, every other archive type with 2.
      if (data.EquipTask.TableInfo.GetArchiveType() == ArchiveTypeEnum.DZO)
      {
        bytes.Add(0x01);
      }
      else
      {
        bytes.Add(0x02);
      }
      if (data.EquipTask.Stage == 0)
      {
        bytes.Add(0);
        bytes.Add(0);
      }
      else
      {
        // E.g. a device time of 2000-01-02 00:00:00 gives 86400, sent as 0x80, 0x51, 0x01, 0x00.
        uint timeBetweenSecondsArch = GetSecondsSinceEpoch(data.EquipTask.TableContractTime.ContractStartToContractEndTime(data.EquipTask.TimeStampRow));

        // заливка запроса архива
        bytes.Add((byte)(timeBetweenSecondsArch & 0xFF));
        bytes.Add((byte)(timeBetweenSecondsArch >> 8));
        bytes.Add((byte)(timeBetweenSecondsArch >> 16));
        bytes.Add((byte)(timeBetweenSecondsArch >> 24));
      }
    }
    else
    {
      bytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
    }
    // Контрольная сумма
    bytes.Add(0);
    bytes.Add(0);
    byte[] sempalData = new byte[bytes.Count];
    bytes.CopyTo(sempalData);

    // Both length bytes hold the payload length, the frame minus 4 signature, 2 length, 1,
    // sequence and 2 checksum bytes: a 16-byte parameter request gets 6.
    sempalData[4] = (byte)(sempalData.Length - 10);
    sempalData[5] = (byte)(sempalData.Length - 10);
    // The checksum covers every frame byte except its own two.
    byte[] checkSum = Protocol.GetSum(ref sempalData, 0, sempalData.Length - 2);
    // добавление КС Семпала
    sempalData[sempalData.Length - 2] = checkSum[0];
    sempalData[sempalData.Length - 1] = checkSum[1];

    bytes = new List<byte>();
    // The R485 header is 11 bytes (signature, frame length, sequence, 0x01, bus address low then
    // high, 0, RequestByte485); its own 2-byte checksum makes 13, the offset used when reading
    // replies.
    if (data.EquipTask.Equip.EquipDef.Protocol == (int)ProtocolType.UART_485)
    {
      bytes.AddRange(Encoding.ASCII.GetBytes("R485"));
      bytes.Add((byte)sempalData.Length);
      bytes.Add(IDNum);
      bytes.Add(0x01);
      // A bus address outside 0 to 65535 makes Convert.ToUInt16 throw.
      uint busAddr = Convert.ToUInt16(data.EquipTask.Equip.EquipDef.BusAddress);
      bytes.Add((byte)(busAddr & 0xff));
      bytes.Add((byte)(busAddr >> 8));
      bytes.Add(0);
      bytes.Add(RequestByte485);
      byte[] mKArray485header = new byte[bytes.Count];
      bytes.CopyTo(mKArray485header);
      byte[] modBusRtuCheckSum = Protocol.GetSum(ref mKArray485header, 0, mKArray485header.Length);
      bytes.Add(modBusRtuCheckSum[0]);
      bytes.Add(modBusRtuCheckSum[1]);
    }
    bytes.AddRange(sempalData);
    data.RequestData = new byte[bytes.Count];
    bytes.CopyTo(data.RequestData);
    data.Error = ErrorEnum.Ok;
  }

  protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
  {
    // Writes are never built for these devices.
    data.Error = ErrorEnum.OPERATION_NOT_SUPPORTED_FOR_EQUIP;
  }

  internal override byte[] GetClearedData(ProcessResponseData data)
  {
    // For UART_232 the payload follows the 8-byte frame header and stops before the 2-byte
    // checksum, so a 20-byte reply yields bytes 8 to 17; any other protocol skips 13 more header
    // bytes.
    if (data.EquipTask.Equip.EquipDef.Protocol == (int)ProtocolType.UART_232)
    {
      return data.ResponseData.Skip(8).Take(data.ResponseData.Length - 10).ToArray();
    }
    else
    {
      return data.ResponseData.Skip(8 + 13).Take(data.ResponseData.Length - 10 - 13).ToArray();
    }
  }


  public static uint GetSecondsSinceEpoch(DateTime time)
  {
    // E.g. 2000-01-01 01:00:00 UTC gives 3600; the cast drops fractions of a second.
    TimeSpan span = time - Epoch;
    return (uint)span.TotalSeconds;
  }

  public static DateTime FromSecondsSinceEpoch(uint seconds)
  {
    return Epoch.AddSeconds(seconds);
  }

  protected override void OnProcessResponse(ProcessResponseData data)
  {
    string result = string.Empty;
    // Byte 7 of the Sempal frame is the sequence number, 13 bytes later under the R485 header; a
    // reply with a different number is rejected.
    if ((data.EquipTask.Equip.EquipDef.Protocol == (int)ProtocolType.UART_232 && data.ResponseData[7] != data.EquipTask.RequestData[7]) || (data.EquipTask.Equip.EquipDef.Protocol == (int)ProtocolType.UART_485 && data.ResponseData[7 + 13] != data.EquipTask.RequestData[7 + 13]))
    {
      data.Error = ErrorEnum.INVALID_RESPONSE_TYPE;
      return;
    }
    // парсим результат ответа
    if (data.EquipTask.ReqParam.FunctionNumber == SempalProtocol.FUNCTION_CODE_ARCH)
    {
      result = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
    }
    else
    {
      // парсим результат ответа
      result = DriverHelper.SetFrames(GetParsedParam(data));
    }
    data.Value = result;
    data.Error = ErrorEnum.Ok;
    data.TableKey = data.EquipTask.RowKey;
  }

  protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
  {
    byte[] requestData = GetClearedData(data);

    List<string> list = new List<string>();

    // The Tag keeps the archive structure between stages, so it is created on the first reply.
    if (data.EquipTask.Tag == null)
    {
      data.EquipTask.Tag = new SempalData();
    }

    // The structure reply returns the column names as this stage's result, stores the columns and
    // advances Stage so the next request asks for a record.
    if (IsGetArchiveStructure(data))
    {
      SempalData sempalData = (SempalData)data.EquipTask.Tag;
      List<ArchHeader> paramList = ArchHeaderParser(requestData, data.EquipTask.TableInfo.GetArchiveType());
      foreach (ArchHeader item in paramList)
      {
        list.Add(item.ParamName);
      }
      sempalData.ParamList = paramList;
      ++data.EquipTask.Stage;
      data.Error = ErrorEnum.Ok;
      return list;
    }
    // архив пустой, отправим на хозяйство цепочка архива
    else if (requestData.Length == 0)
    {
      // An empty payload yields a no-data row keyed by the row time converted to contract start
      // and back to archive time.
      ArchiveTimeStamp timeArc = data.EquipTask.TableContractTime.ArchiveToContractStart(
          new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
      data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeArc));
      return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeArc));
    }

    List<ArchHeader> paramListData = (List<ArchHeader>)((SempalData)data.EquipTask.Tag).ParamList;

    // Columns are read in order, each taking ParamLength bytes: lengths 4, 2 and 4 start at
    // offsets 0, 4 and 6.
    int byteOffset = 0;
    foreach (ArchHeader header in paramListData)
    {
      byte[] paramBuffer = new byte[header.ParamLength];

      Array.Copy(requestData, byteOffset, paramBuffer, 0, paramBuffer.Length);

      string val = ConvertDataValueToStrValue(SVTU_SempalBaseDriver.GetValueFromBytes(paramBuffer, header.ParamType), true);
      // The record time must equal the requested row time, or the whole result becomes a no-data
      // row; ParseExact relies on ConvertDataValueToStrValue rendering a DateTime as dd.MM.yyyy
      // HH:mm:ss and throws FormatException otherwise.
      if (header.ParamType == SempalProtocol.VALUE_TYPE_DATETIME)
      {
        // умозрительное заполнение ArchTime
        ArchiveTimeStamp timeArch = new ArchiveTimeStamp(data.EquipTask.Span, DateTime.ParseExact(val, "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture));

        // время записи не совпадает с запрошенным, отправим на хозяйство цепочка архива
        if (ArchiveTimeStamp.GetDifferenceAbs(data.EquipTask.TimeStampRow, timeArch) != 0)
        {
          ArchiveTimeStamp timeNoData = data.EquipTask.TableContractTime.ArchiveToContractStart(
              new ArchiveTimeStamp(data.EquipTask.Span, data.EquipTask.RowKey.GetTime()));
          data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeNoData));
          return GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeNoData));
        }

        // иду на start чтобы заработало вычисление получения доступных данных
        ArchiveTimeStamp timeStart = data.EquipTask.TableContractTime.ArchiveToContractStart(timeArch);

        // получаем DateTime в таблице хозяйства
        DateTime timeEnd = data.EquipTask.TableContractTime.ContractStartToArchiveTime(timeStart);
        // The stored value is the record time shifted to contract start and back to table time.
        val = ConvertDataValueToStrValue(timeEnd, true);
      }

      // любое чтение с архива - данные
      list.Add(val);
      byteOffset += header.ParamLength;
    }

    return list;
  }

  public static object? GetValueFromBytes(byte[] buffer, int valueType)
  {
    // Null or empty buffers, negative types and unknown types give null.
    if (buffer == null || buffer.Length == 0 || valueType < 0)
    {
      return null;
    }
    switch (valueType)
    {
      case SempalProtocol.VALUE_TYPE_BYTE:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.Byte);
      case SempalProtocol.VALUE_TYPE_UINT16:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.UInt16);
      case SempalProtocol.VALUE_TYPE_UINT32:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.UInt32);
      case SempalProtocol.VALUE_TYPE_INT16:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.Int16);
      case SempalProtocol.VALUE_TYPE_INT32:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.Int32);
      case SempalProtocol.VALUE_TYPE_FLOAT32:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.Single);
      case SempalProtocol.VALUE_TYPE_DOUBLE64:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.Double);
      case SempalProtocol.VALUE_TYPE_INT8:
        return VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.SByte);
      case SempalProtocol.VALUE_TYPE_DATETIME:
        // Device times are UInt32 seconds since Epoch.
        return SVTU_SempalBaseDriver.FromSecondsSinceEpoch((uint)VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.UInt32));
      case SempalProtocol.VALUE_TYPE_FM32I32:
        {
          // The integer part from bytes 4 to 7 and the fractional digits from bytes 0 to 3 are
          // joined as text: 12 and 5 give "12.5", i.e. 12.5.
          string valStr = $"{VspCommonHelper.GetRawDataValue(buffer, 4, TypeCode.Int32)}.{(uint)VspCommonHelper.GetRawDataValue(buffer, 0, TypeCode.UInt32)}";
          return double.Parse(valStr, CultureInfo.InvariantCulture);
        }
      case SempalProtocol.VALUE_TYPE_FP24:
        {
          // парсинг float нейтрон 24 бита
          byte[] bufterTmp = new byte[]
          {
            0,
            0,
            0,
            (byte)(buffer[1] >> 1)
          };
          // The 16 bits buffer[1]:buffer[0] end up shifted left by 15: byte 3 holds the top 7
          // bits, byte 2 the next 8, and bit 7 of byte 1 the lowest bit, while byte 0 and the top
          // bit stay zero.
          bufterTmp[2] = (byte)((buffer[0] >> 1) | ((buffer[1] & 1) << 7));
          bufterTmp[1] = (byte)((buffer[0] & 1) << 7);

          return VspCommonHelper.GetRawDataValue(bufterTmp, 0, TypeCode.Single);
        }
      case SempalProtocol.VALUE_TYPE_BFLOAT16:
        // buffer[1] is the integer part and buffer[0] the fractional digits: [25, 3] gives "3.25".
        return float.Parse($"{buffer[1]}.{buffer[0]}", CultureInfo.InvariantCulture);
      default:
        return null;
    }
  }

  public virtual List<ArchHeader> ArchHeaderParser(byte[] inputArray, ArchiveTypeEnum ArchiveType)
  {
    // Subclasses choose the names per archive type; the byte parsing is shared.
    Dictionary<int, string> paramList = GetParametersForArchiveType(ArchiveType);
    return ArchiveHeaderParser(inputArray, paramList);
  }

  protected List<ArchHeader> ArchiveHeaderParser(byte[] inputArray, Dictionary<int, string> parameters)
  {
    var headerList = new List<ArchHeader>();
    // inputArray[3] counts the 4-byte column entries that start at offset 4, each holding the
    // length at +0, the identifier at +1 and the type at +3, so entry 1 reads bytes 8, 9 and 11.
    for (int i = 0; i < inputArray[3]; i++)
    {
      int identifier = inputArray[(4 * i) + 5];

      if (parameters.ContainsKey(identifier))
      {
        headerList.Add(new ArchHeader(inputArray[(4 * i) + 4], inputArray[(4 * i) + 5], inputArray[(4 * i) + 7], parameters[identifier]));
      }
    }
    return headerList;
  }

  static SVTU_SempalBaseDriver()
  {
    // Epoch is 2000-01-01 00:00:00 UTC.
    Epoch = new DateTime(2000, 1, 1, 0, 0, 0, DateTimeKind.Utc);
  }

  /// <summary>
  /// One archive column from the structure reply: byte length, identifier, value type and
  /// configured name.
  /// </summary>
  public struct ArchHeader
  {
    public string ParamName { get; }

    public int ParamLength { get; }

    public int ParamID { get; }

    public int ParamType { get; }

    public ArchHeader(int paramLength, int paramID, int paramType, string paramName)
    {
      ParamLength = paramLength;
      ParamID = paramID;
      ParamType = paramType;
      ParamName = paramName;
    }
  }
}
