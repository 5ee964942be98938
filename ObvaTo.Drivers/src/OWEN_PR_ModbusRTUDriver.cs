/*
 * Builds Modbus-RTU read and write requests for these devices and decodes replies into
 * "value<TAB>unit" text, extending OWEN_ModbusRTUDriver. Register reads size themselves in 16-bit
 * registers from the configured type, while coil and discrete reads send a bit count. Reads and
 * writes share one byte-order rule: Single values are reordered by SwapByte with 1, other types
 * with the channel code. A time format is decoded from six alternating payload bytes into a UTC
 * DateTime, falling back to a time-of-day string when the date is invalid. Writes accept three
 * write codes and are routed to register or coil frames by function number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class OWEN_PR_ModbusRTUDriver : OWEN_ModbusRTUDriver
{
  public OWEN_PR_ModbusRTUDriver(EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
  {
  }

  protected override void OnProcessRequestReadInternal(ProcessRequestData data)
  {
    // Each read frame starts with a zero address byte and the function number and ends with two
    // zero checksum bytes; only register and bit reads add a start address and a count.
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
      // Bit fields, strings and DateTime values take their size from RawDataSize; other types use
      // RawDataType when it is set, otherwise DataType.
      if (data.EquipTask.ReqParam.Format == FormatEnum.FORMAT_BITFIELD ||
        data.EquipTask.ReqParam.DataType == (int)TypeCode.String ||
        data.EquipTask.ReqParam.DataType == (int)TypeCode.DateTime)
      {
        dataSize = data.EquipTask.ReqParam.RawDataSize;
      }
      else
      {
        TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
        TypeCode rawDataTypeEnum = (TypeCode)data.EquipTask.ReqParam.RawDataType;
        if (rawDataTypeEnum != TypeCode.Empty)
        {
          typeCode = rawDataTypeEnum;
        }

        dataSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
      }
      if (dataSize == 0)
      {
        data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
        return;
      }
      // Bytes round up to 16-bit registers: 4 bytes gives 2 registers, 3 bytes also gives 2.
      dataSize = (dataSize % 2 == 0) ? dataSize >> 1 : (dataSize + 1) >> 1;
      // Количество читаемых регистров
      bytes.Add((byte)(dataSize >> 8));
      bytes.Add((byte)(dataSize & 0xFF));
    }
    else if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_COILS ||
         data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_DISCRETES)
    {
      // Начальный адрес
      bytes.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
      bytes.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
      // Количество запрашиваемых битов
      int dataSize = data.EquipTask.ReqParam.RawDataSize;
      if (dataSize == 0)
      {
        data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
        return;
      }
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

  protected override string GetParsedParam(ProcessResponseData data)
  {
    object? resultValue = null;
    string resultString = string.Empty;
    if (data.EquipTask.RequestType == RequestTypeEnum.Write)
    {
      return data.EquipTask.ValueWrite;
    }
    if (data.EquipTask.ReqParam.Format == FORMAT_TIME_VFP)
    {
      byte[] responseData = GetClearedData(data);
      // Time fields sit at odd payload offsets: second at 1, minute at 3, hour at 5, day at 7,
      // month at 9 and year minus 2000 at 11, so 24 at offset 11 gives 2024.
      int year = 2000 + responseData[11];
      int month = responseData[9];
      int day = responseData[7];
      int hour = responseData[5];
      int minute = responseData[3];
      int second = responseData[1];
      try
      {
        resultValue = new DateTime(year, month, day, hour, minute, second, DateTimeKind.Utc);
      }
      catch
      {
        // The DateTime constructor throws on values such as month 0 or day 32; only the time of
        // day is then returned, e.g. "07:05:09".
        resultValue = string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
      }
    }
    else
    {
      TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
      TypeCode rawDataTypeEnum = (TypeCode)data.EquipTask.ReqParam.RawDataType;
      if (rawDataTypeEnum != TypeCode.Empty)
      {
        typeCode = rawDataTypeEnum;
      }
      if (typeCode != TypeCode.Empty)
      {
        byte[] responseData = GetClearedData(data);
        // Matches the swap applied to register payloads on the write path.
        if (typeCode != TypeCode.Single)
        {
          ModBusRTUProtocol.SwapByte(responseData, data.EquipTask.ReqParam.ChannelCode);
        }
        else
        {
          ModBusRTUProtocol.SwapByte(responseData, 1);
        }
        resultValue = VspCommonHelper.GetRawDataValue(responseData, 0, typeCode);
      }
    }
    if (resultValue == null)
    {
      data.Error = ErrorEnum.INCORRECT_DATA_TYPE;
      return string.Empty;
    }
    MeasureUnitInfo measureUnit = GetMeasureUnitInfo(data);
    if (measureUnit == null)
    {
      data.Error = ErrorEnum.MEASURE_UNIT_NOT_FOUND;
      return string.Empty;
    }
    if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
    {
      resultValue = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(resultValue);
    }
    resultString = ConvertDataValueToStrValue(resultValue, true);
    // The unit text here is measureUnit.Name.
    return $"{resultString}\t{measureUnit.Name}";
  }
  protected override void OnProcessRequestWriteInternal(ProcessRequestData data)
  {
    // A null ValueWrite is rejected before any type checks.
    if (data.EquipTask.ValueWrite == null)
    {
      data.Error = ErrorEnum.NOT_GIVEN_PARAMETER_VALUE;
      return;
    }
    if (data.EquipTask.ReqParam.WriteCode != ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_REGISTER &&
      data.EquipTask.ReqParam.WriteCode != ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_COIL &&
      data.EquipTask.ReqParam.WriteCode != ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
    {
      data.Error = ErrorEnum.INCORRECT_WRITE_CODE;
      return;
    }
    // RawDataType overrides DataType whenever it isn't Empty, as on the read path.
    TypeCode typeCode = (TypeCode)data.EquipTask.ReqParam.DataType;
    TypeCode rawDataTypeEnum = (TypeCode)data.EquipTask.ReqParam.RawDataType;
    if (rawDataTypeEnum != TypeCode.Empty)
    {
      typeCode = rawDataTypeEnum;
    }
    if (typeCode == TypeCode.Empty)
    {
      data.Error = ErrorEnum.INCORRECT_DATA_TYPE;
      return;
    }
    object? value;
    if (data.EquipTask.ReqParam.Format == FormatEnum.FORMAT_TIME_SPAN_IN_SECONDS)
    {
      // Time spans are sent as whole seconds: "01:30:00" gives 5400.
      value = Convert.ToUInt32((TimeSpan.Parse(data.EquipTask.ValueWrite)).TotalSeconds);
    }
    else
    {
      value = ConvertStrValueToDataValue(data, data.EquipTask.ValueWrite, typeCode, false);
    }
    if (value == null)
    {
      data.Error = ErrorEnum.INCORRECT_DATA_DECIMAL_BITFIELD;
      return;
    }
    // Apart from DateTime values, GetBytes must return no more bytes than GetDataSizeByTypeCode
    // gives for the type.
    int dataSize = VspCommonHelper.GetDataSizeByTypeCode(typeCode);
    byte[]? valueBytes = VspCommonHelper.GetBytes(value);
    if (value.GetType() != typeof(DateTime))
    {
      if (valueBytes == null || valueBytes.Length > dataSize)
      {
        data.Error = ErrorEnum.INCORRECT_DATA_DECIMAL_BITFIELD;
        return;
      }
    }
    // The function number, not the write code, picks the frame kind; the holding-register read
    // number also takes the register path.
    if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_HOLDING_REGISTER ||
      data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_REGISTER ||
      data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_MULTILE_REGISTERS)
    {
      // простая заливка в массив для записи
      byte[] bytes = dataSize == 1 ? new byte[2] : new byte[valueBytes.Length];
      Array.Copy(valueBytes, 0, bytes, 0, valueBytes.Length);
      if (typeCode != TypeCode.Single)
      {
        ModBusRTUProtocol.SwapByte(bytes, data.EquipTask.ReqParam.ChannelCode);
      }
      else
      {
        ModBusRTUProtocol.SwapByte(bytes, 1);
      }
      // A payload over 6 bytes yields an empty request and a data size error.
      if (bytes.Length > 6)
      {
        data.RequestData = Enumerable.Empty<byte>().ToArray();
        data.Error = ErrorEnum.INCORRECT_DATA_SIZE;
        return;
      }
      else
      {
        data.RequestData = WriteRegisterRequest(data, bytes);
      }
      data.Error = ErrorEnum.Ok;
    }
    else if (data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_READ_COILS ||
         data.EquipTask.ReqParam.FunctionNumber == ModBusRTUProtocol.MODBUS_FUNCTION_NUMBER_WRITE_SINGLE_COIL)
    {
      // Coil frames get the value bytes without padding or swapping.
      data.RequestData = WriteCoilRequest(data, valueBytes);
      data.Error = ErrorEnum.Ok;
    }
    else
    {
      data.Error = ErrorEnum.INCORRECT_WRITE_CODE;
    }
  }
}
