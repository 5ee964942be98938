/*
 * Modbus RTU driver built on GallezaModBusRTUDriver that builds read requests and turns replies
 * into a value, a tab and the unit name. For functions 3 and 4 the request asks for as many
 * registers as the data type needs, plus two for format 102. GetParsedParam decodes by format: a
 * packed date-time for 100 and 101, a seconds and nanoseconds pair for 102, and otherwise the raw
 * value of the configured data type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Drivers
{
	public class BelugaModbus : GallezaModBusRTUDriver
	{
		public BelugaModbus(Data.EquipTypeInfo equipTypeInfo) : base(equipTypeInfo, Protocols.ModBusRTU)
		{
		}

		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			var list = new List<byte>();
			list.Add(0x00);
			list.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
			if (data.EquipTask.ReqParam.FunctionNumber == 3 || data.EquipTask.ReqParam.FunctionNumber == 4)
			{
				list.Add((byte)(data.EquipTask.ReqParam.ReadCode >> 8));
				list.Add((byte)(data.EquipTask.ReqParam.ReadCode & 0xFF));
				int dataSizeByTypeCode = ObvaTo.VspCommonHelper.GetDataSizeByTypeCode((TypeCode)data.EquipTask.ReqParam.DataType);
				if (data.EquipTask.ReqParam.Format == 102) dataSizeByTypeCode += 4;
				if (dataSizeByTypeCode == 0)
				{
					data.Error = Data.ErrorEnum.FORMAT_NOT_SUPPORTED;
					return;
				}
				// Bytes are rounded up to 16-bit registers: 8 bytes give 4 registers and 5 bytes
				// give (5+1)>>1 = 3. The count is written high byte first, like the register
				// address above.
				dataSizeByTypeCode = dataSizeByTypeCode % 2 == 0 ? dataSizeByTypeCode >> 1 : (dataSizeByTypeCode + 1) >> 1;	//размер параметра в регистратах
				list.Add((byte)(dataSizeByTypeCode>>8));
				list.Add((byte)(dataSizeByTypeCode & 0xFF));
			}
			list.Add(0x00);
			list.Add(0x00);
			data.RequestData = new byte[list.Count];
			list.CopyTo(data.RequestData);
			data.Error = Data.ErrorEnum.Ok;
		}
		protected override string GetParsedParam(ProcessResponseData data)
		{
			object dataValueObj = null;
			string resultValue = string.Empty;
			// Write tasks return the written value without parsing the reply.
			if (data.EquipTask.RequestType == Data.RequestTypeEnum.Write)
			{
				return data.EquipTask.ValueWrite;
			}
			//массив байтов параметра
			if (data.EquipTask.ReqParam.Format == 100
				|| data.EquipTask.ReqParam.Format == 101)
			{
				var clearedData = GetClearedData(data);
				ModBusRTUProtocol.SwapByte(clearedData, data.EquipTask.ReqParam.ChannelCode);
				dataValueObj = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 0, TypeCode.Int32);
				int dt = (int)dataValueObj;
				// From the top bit down, the 32-bit value packs year since 2000 (6 bits), month
				// (4), day (5), hour (5), minute (6) and second (6). A field out of range, such as
				// month 0, makes the DateTime constructor throw.
				dataValueObj = new DateTime(((dt >> 26) & 0x3F)+2000, ((dt >> 22) & 0x0F), (dt >> 17) & 0x1F, (dt >> 12) & 0x1F, (dt >> 6) & 0x3F, dt & 0x3F);
			}
			else if (data.EquipTask.ReqParam.Format == 102)
			{
				var rawData = GetClearedData(data);
				// Seconds come from bytes 0 to 3 and nanoseconds from bytes 8 to 11, skipping
				// bytes 4 to 7; each part is byte-swapped by channel code on its own.
				byte[] seconds = rawData.Skip(0).Take(4).ToArray();
				byte[] nanoseconds = rawData.Skip(8).Take(4).ToArray();
				ModBusRTUProtocol.SwapByte(seconds, data.EquipTask.ReqParam.ChannelCode);
				ModBusRTUProtocol.SwapByte(nanoseconds, data.EquipTask.ReqParam.ChannelCode);
				long s = (int)ObvaTo.VspCommonHelper.GetRawDataValue(seconds.ToArray(), 0, TypeCode.Int32);
				// The product is computed in long, so no value of the 32-bit field overflows it.
				long ns = ((int)ObvaTo.VspCommonHelper.GetRawDataValue(nanoseconds.ToArray(), 0, TypeCode.Int32))*1000000000L;
				dataValueObj = s + ns;
			}
			else if ((TypeCode)data.EquipTask.ReqParam.DataType != TypeCode.Empty)
			{
				var clearedData = GetClearedData(data);
				ModBusRTUProtocol.SwapByte(clearedData, data.EquipTask.ReqParam.ChannelCode);
				dataValueObj = ObvaTo.VspCommonHelper.GetRawDataValue(clearedData, 0, (TypeCode)data.EquipTask.ReqParam.DataType);
			}
			// Reached when no branch applied, such as an Empty data type with a format other than
			// 100 to 102.
			if (dataValueObj == null)
			{
				data.Error = Data.ErrorEnum.PARSE_ERROR;
				return string.Empty;
			}
			Data.MeasureUnitInfo mui = GetMeasureUnitInfo(data);
			if (mui == null)
			{
				data.Error = Data.ErrorEnum.MEASURE_UNIT_OUT_OF_RANGE;
				return string.Empty;
			}
			// Only algorithm codes registered in algorithmFuncs transform the value; any other
			// code leaves it unchanged.
			if (algorithmFuncs.ContainsKey(data.EquipTask.ReqParam.AlgorithmCode))
			{
				dataValueObj = algorithmFuncs[data.EquipTask.ReqParam.AlgorithmCode].Invoke(dataValueObj);
			}
			//в значении параметра заменяем запятку как разделитель целой и дробной части на точку
			resultValue = ConvertDataValueToStrValue(dataValueObj, true);
			return $"{resultValue}\t{mui.Name}";
		}
	}
}
