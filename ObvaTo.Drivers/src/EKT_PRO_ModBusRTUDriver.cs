/*
 * Builds Modbus-RTU read and write requests for this meter family and turns replies into
 * "value<TAB>unit" text, on top of GallezaModBusRTUDriver. Read requests carry a start register
 * and a register count derived from the configured data size. Writes go through only for the
 * multiple-register write code, and the base class builds them. Replies are checked for the
 * exception flag, then parsed as an archive or a single parameter from the byte-swapped payload.
 * Two format codes bypass decoding: one returns the stored serial number, the other a dotted
 * software version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

/// <summary>
/// Драйвер для счетчиков типа ЭКТ ПРО, соответствует спецификации протокола Modbus-RTU
/// </summary>
public class EKT_PRO_ModBusRTUDriver : GallezaModBusRTUDriver
{
  /// <summary>
  /// Format code for which the reply's first register is shown as a version string with a dot after
  /// its first digit.
  /// </summary>
  public const int FORMAT_SOFTWARE_VERSION = 300;
  /// <summary>
  /// Format code for which the serial number from the equipment definition is returned instead of
  /// decoded reply bytes.
  /// </summary>
  public const int FORMAT_USER_SERIAL_NUMBER = 304;

  /// <inheritdoc/>
  public EKT_PRO_ModBusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol) { }

  /// <inheritdoc/>
  protected override void OnProcessRequestReadInternal(ProcessRequestData data)
  {
    // Register reads add a two-byte start address and a two-byte register count between the
    // function and the checksum bytes; other function numbers get only address, function and
    // checksum.
    List<byte> bytes = new List<byte>();
    bytes.Add(0);
    bytes.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
    if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER ||
        data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_INPUT_REGISTER)
    {
      // Начальный адрес
      bytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
      bytes.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
      int dataSize;
      // Strings take their byte length from RawDataSize; other types take the size
      // GetDataSizeByTypeCode gives for DataType.
      if (data.EquipTask.ReqParam.DataType == (int)TypeCode.String)
      {
        dataSize = data.EquipTask.ReqParam.RawDataSize;
      }
      else
      {
        dataSize = VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
      }
      if (dataSize == 0)
      {
        data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
        return;
      }
      // Bytes round up to 16-bit registers: 4 bytes gives 2 registers, 5 bytes gives 3.
      dataSize = (dataSize % 2 == 0) ? dataSize >> 1 : (dataSize + 1) >> 1;
      // Количество читаемых регистров
      bytes.Add((byte)(dataSize >> 8));
      bytes.Add((byte)(dataSize & 0xFF));
    }
    // Контрольная сумма
    bytes.Add(0);
    bytes.Add(0);
    data.RequestData = new byte[bytes.Count];
    bytes.CopyTo(data.RequestData);
    data.Error = ErrorEnum.Ok;
  }

  /// <inheritdoc/>
  protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
  {
    // Any other write code is refused before the base class builds a frame.
    if (data.EquipTask.ReqParam.WriteCode != ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
    {
      data.Error = ErrorEnum.INCORRECT_WRITE_CODE;
      return;
    }
    base.OnProcessRequestWriteInternal(data);
  }

  /// <inheritdoc/>
  protected override void OnProcessResponse(ProcessResponseData data)
  {
    string str = string.Empty;
    // A set high bit in the function byte marks an exception reply; byte 2 is added to
    // Err270_ModBus, so exception code 2 gives Err270_ModBus + 2.
    if ((data.ResponseData[1] & 0x80) > 0)
    {
      data.Error = (ErrorEnum)((int)ErrorEnum.Err270_ModBus + data.ResponseData[2]);
      return;
    }
    if (data.EquipTask.ReqParam.Format == ARCHIVE)
    {
      str = DriverHelper.SetFramesAndJoin(GetParsedArchive(data));
    }
    else
    {
      str = DriverHelper.SetFrames(GetParsedParam(data));
    }
    // An error set while parsing ends processing here, leaving Value and TableKey unset.
    if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
    {
      return;
    }
    data.TableKey = data.EquipTask.RowKey;
    data.Value = str;
    data.Error = ErrorEnum.Ok;
  }

  internal override byte[] GetClearedAndSwappedData(ProcessResponseData data)
  {
    // Skips address, function and byte-count bytes and takes as many bytes as ResponseData[2]
    // announces, e.g. a count of 4 takes bytes 3 to 6.
    byte[] result = data.ResponseData.Skip(3).Take(data.ResponseData[2]).ToArray();
    ModBusRTUProtocol.SwapByte(result, 1);
    return result;
  }

  /// <inheritdoc/>
  protected override string GetParsedParam(ProcessResponseData data)
  {
    if (data.EquipTask.RequestType == RequestTypeEnum.Write)
    {
      // Writes are answered with the value that was sent.
      return data.EquipTask.ValueWrite;
    }
    object? resultValue = null;
    TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.RawDataType;
    byte[] responseData = GetClearedAndSwappedData(data);
    if (data.EquipTask.ReqParam.Format == FORMAT_USER_SERIAL_NUMBER)
    {
      resultValue = data.EquipTask.Equip.EquipDef.SerialNumber.Trim();
    }
    else if (data.EquipTask.ReqParam.Format == FORMAT_SOFTWARE_VERSION)
    {
      // 123 gives "1.23" and 1203 gives "1.203".
      resultValue = $"{BitConverter.ToUInt16(responseData, 0)}".Insert(1, ".");
    }
    else if (typeCode != TypeCode.Empty)
    {
      resultValue = VspCommonHelper.GetRawDataValue(responseData, 0, typeCode);
    }
    if (resultValue == null)
    {
      data.Error = ErrorEnum.INCORRECT_DATA_TYPE;
      return string.Empty;
    }
    MeasureUnitInfo? measureUnit = GetMeasureUnitInfo(data);
    if (measureUnit == null)
    {
      data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
      return string.Empty;
    }
    // A registered algorithm for AlgorithmCode transforms the decoded value before it is
    // formatted.
    if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
    {
      resultValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(resultValue);
    }
    return $"{ConvertDataValueToStrValue(resultValue, true)}\t{measureUnit.MeasureUnitToString()}";
  }
}
