/*
 * Builds request frames for the SKU-01 heat computer and turns its replies into framed text:
 * either a single current reading scaled by unit settings, or rows of a minute, hour or daily
 * archive. OnProcessRequestReadInternal assembles each frame with zeroed checksum placeholders and
 * a closing byte, and OnCompleteRequestData writes the checksum into it. Archive reading runs in
 * two passes that share an SKU01Data object kept in EquipTask.Tag. The structure pass stores the
 * device clock in EquipTime and returns the column header list. Each later row pass derives
 * CountBetween from that clock and the requested row time, and the same count selects the record
 * in the reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Драйвер вычислителя количества тепловой энергии SKU-01.
	/// </summary>
	public class SKU01Driver : DriverStandartBaseValues
	{
		/// <summary>
		/// Типы единиц измерения и разрядность после запятой:
		/// первый индекс - тип параметра (0 - тепловая энергия, 1 - объем расхода, 2 - средний расход, 3 - давление),
		/// второй индекс - код величины из модификации.
		/// </summary>
		private MeasureUnitTypeEnum[,] dim12 = new MeasureUnitTypeEnum[4, 6]
		{
			{ //Тепловая энергия
				/* 0.00000001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly, /* 0.0000001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly,  /* 0.000001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly,
				/* 0.00001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly, /* 0.0001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly,     /* 0.001 Гкал */ MeasureUnitTypeEnum.E_Gcal_Newly
			},
			{ //Объем
                //0.00000001 m3,  0.0000001 m3, 0.000001 m3, 
                MeasureUnitTypeEnum.V_M3, MeasureUnitTypeEnum.V_M3, MeasureUnitTypeEnum.V_M3, 
				//0.001 m3, 0.01 m3, 0.1 m3, 
				MeasureUnitTypeEnum.V_M3, MeasureUnitTypeEnum.V_M3, MeasureUnitTypeEnum.V_M3 
			},
			{ //Средний расход
				//0.00000001 m3, 0.0000001 m3, 0.000001 m3, 
				MeasureUnitTypeEnum.Vp_M3h, MeasureUnitTypeEnum.Vp_M3h, MeasureUnitTypeEnum.Vp_M3h,
				//0.001 m3, 0.01 m3, 0.1 m3, 
				MeasureUnitTypeEnum.Vp_M3h, MeasureUnitTypeEnum.Vp_M3h, MeasureUnitTypeEnum.Vp_M3h,
			},
			{ //Давление
				//0.000001 bar, 0.00001 bar, -
				MeasureUnitTypeEnum.Pressure_Bar, MeasureUnitTypeEnum.Pressure_Bar, MeasureUnitTypeEnum.Pressure_Bar,
				//0.001 bar, 0.01 bar, 0.1 bar,
				MeasureUnitTypeEnum.Pressure_Bar, MeasureUnitTypeEnum.Pressure_Bar, MeasureUnitTypeEnum.Pressure_Bar
			}
		};

		/// <summary>
		/// Values compared with ReqParam.Format. 301 to 305 choose how GetParsedParam scales a
		/// current reading and which dim12 row supplies its unit. 65 sends both request and reply
		/// through the archive path.
		/// </summary>
		public const int FORMAT_THERMALENERGY = 301;

		public const int FORMAT_QUANTITYOFWATER = 302;

		public const int FORMAT_TIMEOFWORK = 303;

		public const int FORMAT_EXPENSE = 304;

		public const int FORMAT_PRESSURE = 305;

		public const int FORMAT_ARCHIVE = 65;

		public SKU01Driver(EquipTypeInfo equipTypeInfo, Protocol protocol)
			: base(equipTypeInfo, protocol)
		{
		}

		#region Overrides
			
		/// <summary>
		/// Protocol.GetSum gets Length - 1 as its bound, so the closing byte is left out of its
		/// input. Its bytes are then copied so they end just before that closing byte, over the
		/// zero placeholders; in a 34-byte frame a three-byte sum fills indices 30 to 32.
		/// </summary>
		protected override void OnCompleteRequestData(ProcessRequestData data)
		{
			var sum = Protocol.GetSum(ref data.RequestData, 0, data.RequestData.Length - 1);
			Array.Copy(sum, 0, data.RequestData, data.RequestData.Length - sum.Length - 1, sum.Length);
		}

		/// <summary>
		/// A current-value request is a fixed 30-byte header whose last byte is the function
		/// number. The four appended bytes then bring it to 34 bytes.
		/// </summary>
		protected override void OnProcessRequestReadInternal(ProcessRequestData data)
		{
			var request = new List<byte>();
			if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				this.ProcessArchiveRequest(data, request);
				// An archive error such as ERROR_NO_DATA stops here and leaves RequestData as it
				// was.
				if (data.Error != ErrorEnum.Unknown && data.Error != ErrorEnum.Ok)
					return;
			}
			else
			{
				request = new List<byte>
				{
					0x68, 0x00, 0x22, 0x68, 0x00, 0x02,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
					0x00, 0x00, 0x00, 0x00, 0x00,
					(byte)data.EquipTask.ReqParam.FunctionNumber,
				};
			}

			request.Add(0x00);	// контрольная сумма
			request.Add(0x00);
			request.Add(0x00);
			request.Add(0x16);	// конец запроса

            // Unknown counts as success, so a task with no error set yet still gets its frame and
            // is marked Ok.
            if (data.Error == ErrorEnum.Ok || data.Error == ErrorEnum.Unknown)
            {
                data.RequestData = new byte[request.Count];
                request.CopyTo(data.RequestData);
                data.Error = ErrorEnum.Ok;
            }
        }

		/// <summary>
		/// Minute and hour archives use offset 4 and daily archives use 0. The third header byte,
		/// 0x22 + offset, equals the finished frame length: 38 or 34 bytes once the four trailing
		/// bytes are added. Byte 16 carries offset itself. On failure this sets data.Error and
		/// leaves request partly filled.
		/// </summary>
		private void ProcessArchiveRequest(ProcessRequestData data, List<byte> request)
		{
			// Определяем смещения
			int offset;
			switch (ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span))
			{
				case ArchiveTypeEnum.Minute:
				case ArchiveTypeEnum.Hour:
					offset = 4;
					break;
				case ArchiveTypeEnum.Day:
					offset = 0;
					break;
				default:
					data.Error = ErrorEnum.ErrorSelectFromDb;
					return;
			}

			request.AddRange(new List<byte>
			{
				0x68, 0x00, (byte)(0x22 + offset), 0x68, 0x00, 0x02,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, (byte)offset, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
				0x00, 0x00, 0x00, 0x00, 0x00,
			});

			// SKU01Data must persist across calls on one task. A missing or foreign Tag is
			// replaced, which resets EquipTime to MinValue until a structure pass fills it.
			if (data.EquipTask.Tag == null || data.EquipTask.Tag.GetType() != typeof(SKU01Data))
				data.EquipTask.Tag = new SKU01Data();

			switch (ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span))
			{
				case ArchiveTypeEnum.Minute:
				case ArchiveTypeEnum.Hour:
					if (this.IsGetArchiveStructure(data))
					{
						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber); // номер функции
						request.Add(0x00); // ко-во между
						request.Add(0x00);
					}
					else
					{
						var tag = (SKU01Data)data.EquipTask.Tag;

						// A row request made before any successful structure pass has no device
						// clock to count from, so it ends with ERROR_NO_DATA.
						if (tag.EquipTime == DateTime.MinValue)
						{
							data.Error = ErrorEnum.ERROR_NO_DATA;
							return;
						}

						var requestedTime = data.EquipTask.TableContractTime.TimeToContractStart(tag.EquipTime);
						var requestedArchiveTime = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);

						if (requestedTime <= requestedArchiveTime)
						{
							tag.CountBetween = 0;
						}
						else
						{
							tag.CountBetween = ArchiveTimeStamp.GetDifferenceAbs(requestedArchiveTime, requestedTime);
						}

                        // Only the low 16 bits are sent, high byte first on a little-endian host:
                        // a count of 300 (0x012C) goes out as 0x01, 0x2C.
                        var array = BitConverter.GetBytes(tag.CountBetween);

						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber); // номер функции
                        request.Add(array[1]); // ко-во между
						request.Add(array[0]);						
					}
					request.Add(0x00);
					request.Add(0x01);
					break;

				// A daily row request sends no count. The record is picked from the reply by
				// CountBetween in OnProcessResponse and GetParsedArchive instead.
				case ArchiveTypeEnum.Day:
					if (this.IsGetArchiveStructure(data))
					{
						request.Add(0x28); // номер функции
					}
					else
					{
						var tag = (SKU01Data)data.EquipTask.Tag;
						if (tag.EquipTime == DateTime.MinValue)
						{
							data.Error = ErrorEnum.ERROR_NO_DATA;
							return;
						}
						if (data.EquipTask.TableContractTime == null)
						{
							data.Error = ErrorEnum.ERROR_NO_DATA;
							return;
						}
						request.Add((byte)data.EquipTask.ReqParam.FunctionNumber);
					}
					break;

				default:
					data.Error = ErrorEnum.ErrorSelectFromDb;
					break;
			}
		}

		protected override void OnProcessResponse(ProcessResponseData data)
		{
			string value = string.Empty;

			int code = data.EquipTask.ReqParam.ReadCode;
			// обработка времени
			if (data.EquipTask.ReqParam.DataType == (int)TypeCode.DateTime)
			{
				int year = 0, month = 0, date = 0, hour = 0;
				// Only format 100 reads the four bytes starting at ReadCode. With any other format
				// every part stays 0, the DateTime constructor throws, and ErrorMakingDate is
				// reported.
				if (data.EquipTask.ReqParam.Format == 100) // время в формате мм.дд.гг.чч
				{
					year = data.ResponseData[code];
					month = data.ResponseData[code + 1];
					date = data.ResponseData[code + 2];
					hour = data.ResponseData[code + 3];
				}

				try
				{
					// Years above 100 map to 2000 onward and the rest map to the 1900s: 115 gives
					// 2015, 100 gives 2000 and 99 gives 1999.
					var dateToBeParsed = new DateTime(year > 100 ? year - 100 + 2000 : year + 1900, month, date, hour, 0, 0);
					value = this.ConvertDataValueToStrValue(dateToBeParsed, true).SetFrames();
				}
				catch
				{
					data.Error = ErrorEnum.ErrorMakingDate;
					return;
				}
			}

			// обработка архива
			else if (data.EquipTask.ReqParam.Format == FORMAT_ARCHIVE)
			{
				if (this.IsGetArchiveStructure(data))
				{
					DateTime dateToBeParsed;
					if (!FillDateTimeFromArchive(out dateToBeParsed, data))
					{
						data.Error = ErrorEnum.ErrorMakingDate;
						return;
					}

					// The device clock must fall inside the ArchiveTimeStamp range before it is
					// stored for later row requests.
					if (dateToBeParsed < ArchiveTimeStamp.MinTimeValue || ArchiveTimeStamp.MaxTimeValue < dateToBeParsed)
					{
						data.Error = ErrorEnum.ErrorOutOfArchiveRange;
						return;
					}

					((SKU01Data)data.EquipTask.Tag).EquipTime = dateToBeParsed;
					var model = (ModelCodeEnumSKU)data.EquipTask.Equip.EquipDef.Settings.Units6;

                    // The structure reply becomes the header list: Time, followed by the fields
                    // SKU01Helper selects for the model code in Units6 and the Units3 flag.
                    var stringList = new List<string> { "Time" };
                    stringList.AddRange(SKU01Helper.GetFieldsByModel(model, data.EquipTask.Equip.EquipDef.Settings.Units3 != 0));
					data.Value = DriverHelper.SetFramesAndJoin(stringList);
					data.Error = ErrorEnum.Ok;
					return;
				}

				if (data.EquipTask.ReqParam.ArrayFormat == 63)
				{
					var tag = (SKU01Data)data.EquipTask.Tag;
					var requestedTime = data.EquipTask.TableContractTime.TimeToContractStart(tag.EquipTime);
					var requestedArchiveTime = data.EquipTask.TableContractTime.ArchiveToContractStart(data.EquipTask.TimeStampRow);

					// A row at or after the device clock gets a no-data row keyed by its end time,
					// and the reply bytes are not read.
					if (requestedTime <= requestedArchiveTime)
					{
						data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(requestedArchiveTime));
						data.Value = DriverHelper.SetFramesAndJoin(this.GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(requestedArchiveTime)));
						data.Error = ErrorEnum.Ok;
						return;
					}

					tag.CountBetween = ArchiveTimeStamp.GetDifferenceAbs(requestedArchiveTime, requestedTime);

					int index;
					// Minute and hour replies hold one record at index 30. Daily replies are read
					// at 30 + 34 × CountBetween, so a count of 2 starts at 98.
					switch (ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span))
					{
						case ArchiveTypeEnum.Minute:
						case ArchiveTypeEnum.Hour:
							index = 30;
							break;
						case ArchiveTypeEnum.Day:
							index = 30 + tag.CountBetween * 34;
							break;
						default:
							data.Error = ErrorEnum.ErrorSelectFromDb;
							return;
					}
					// No-data is returned when the count is outside 1 to MaxRowCount, when fewer
					// than 38 bytes remain from index, or when the byte at index is nonzero.
					if (tag.CountBetween <= 0 ||
						tag.CountBetween > data.EquipTask.TableInfo.MaxRowCount ||
						(index > data.ResponseData.Length - 38) || data.ResponseData[index] != 0)
					{
						value = DriverHelper.SetFramesAndJoin(this.GetStringsNoData(data.EquipTask.TableContractTime.ContractStartToContractEndTime(requestedArchiveTime)));
					}
					else
					{
                        // A row is its end time in dd.MM.yyyy HH:mm:ss under VspGlobal.CultureRu,
                        // followed by the framed field values.
                        value = data.EquipTask.TableContractTime.ContractStartToContractEndTime(requestedArchiveTime).ToString("dd.MM.yyyy HH:mm:ss", VspGlobal.CultureRu).SetFrames() +
							DriverHelper.SetFramesAndJoin(this.GetParsedArchive(data));
					}

					data.TableKey = new TableKey(data.EquipTask.TableContractTime.ContractStartToContractEndTime(requestedArchiveTime));
				}
			}
			else
			{
				value = this.GetParsedParam(data).SetFrames();
			}

			if (data.Error != ErrorEnum.Ok && data.Error != ErrorEnum.Unknown)
				return;

			data.Value = value;
			data.Error = ErrorEnum.Ok;
		}

		/// <summary>
		/// Converts one archive row, in order, from the table fields that have both a device type
		/// and StoreNatural, narrowed by SKU01Helper to the model. Each field starts at its device
		/// offset plus skip, which grows by 34 per CountBetween for daily archives: offset 40 with
		/// a count of 1 reads from 74.
		/// </summary>
		protected override IEnumerable<string> GetParsedArchive(ProcessResponseData data)
		{
			var strings = new List<string>();

			var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.
				Where(f => f.DataTypeRealDevice != null && f.StoreNatural != null);
			var model = (ModelCodeEnumSKU)data.EquipTask.Equip.EquipDef.Settings.Units6;
			fields = SKU01Helper.GetIntersectionOfFieldsByModel(fields, model, data.EquipTask.Equip.EquipDef.Settings.Units3 != 0);
			object raw;
			int skip;
			switch (ArchiveTimeSpan.GetArchiveType(EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Span))
			{
				case ArchiveTypeEnum.Minute:
				case ArchiveTypeEnum.Hour:
					skip = 0;
					break;
				case ArchiveTypeEnum.Day:
					skip = ((SKU01Data)data.EquipTask.Tag).CountBetween * 34;
					break;
				default:
					data.Error = ErrorEnum.ErrorSelectFromDb;
					return strings;
			}

			foreach (var field in fields)
			{
				raw = null;

				// A field without a usable TypeCode stops the row with ErrorSelectFromDb and
				// returns the values gathered so far.
				var typeCode = Type.GetTypeCode(field.DataTypeRealDevice.Type);
				if (typeCode == TypeCode.Empty)
				{
					data.Error = ErrorEnum.ErrorSelectFromDb;
					return strings;
				}

				var index = field.DataTypeRealDevice.Offset + skip;
				// The bytes are reversed first, so the reply's byte order is the opposite of the
				// order GetRawDataValue reads.
				raw = data.ResponseData.Skip(index).Take(field.DataTypeRealDevice.Size).Reverse().ToArray().GetRawDataValue(0, typeCode);
				strings.Add(this.ConvertDataValueToStrValue(raw, true));
			}

			return strings;
		}

		/// <summary>
		/// Takes RawDataSize bytes from ReadCode, or the size of the type code when RawDataSize is
		/// 0, and reverses them. For the SKU formats it scales the integer or float by coefficients
		/// from the equipment settings. The result is the value and the unit name separated by a
		/// tab.
		/// </summary>
		protected override string GetParsedParam(ProcessResponseData data)
		{
			object raw = null;
			int size = 0;
			var code = (TypeCode)data.EquipTask.ReqParam.DataType;
			byte unit1 = (byte)data.EquipTask.Equip.EquipDef.Settings.Units1,
				unit2 = (byte)data.EquipTask.Equip.EquipDef.Settings.Units2,
				unit4 = (byte)data.EquipTask.Equip.EquipDef.Settings.Units4;
			var model = (ModelCodeEnumSKU)data.EquipTask.Equip.EquipDef.Settings.Units6;
			MeasureUnitInfo unit;

			if (code != TypeCode.Empty)
			{
				if (data.EquipTask.ReqParam.RawDataSize == 0)
				{
					size = code.GetDataSizeByTypeCode();
				}
				else
				{
					size = data.EquipTask.ReqParam.RawDataSize;
				}

				var responseBytes = new byte[size];
				Array.Copy(data.ResponseData, data.EquipTask.ReqParam.ReadCode, responseBytes, 0, size);
				Array.Reverse(responseBytes);

				if (data.EquipTask.ReqParam.Format != 0)
				{
					// thermCoef combines the diameter factor from GetСoef with the energy
					// resolution in Units1. The water coefficient uses the same factor times 0.01,
					// and pressure uses the Units2 resolution.
					int coef = SKU01Helper.GetСoef(data.EquipTask.Equip.EquipDef.Settings);
					float thermCoef = SKU01Helper.daugDiam[coef] * SKU01Helper.daug[0, unit1];
					float waterCoef = (float)(SKU01Helper.daugDiam[coef] * 0.01);
					float pressCoef = SKU01Helper.daug[1, unit2];
					// For these four models each channel has its own coefficient index. Channel 1
					// and parameters 118106 and 118107 use Units7, channel 2 uses Units8, and
					// other channels keep the GetСoef index.
					if (model == ModelCodeEnumSKU.SKU01_5_3 || model == ModelCodeEnumSKU.SKU01_5_4 ||
						model == ModelCodeEnumSKU.SKU01_6_3 || model == ModelCodeEnumSKU.SKU01_6_4)
					{
						int coef1 = data.EquipTask.Equip.EquipDef.Settings.Units7;
						int coef2 = data.EquipTask.Equip.EquipDef.Settings.Units8;

						if (data.EquipTask.ReqParam.ChannelNumber == 1 ||
							data.EquipTask.ReqParam.Id == 118106 || data.EquipTask.ReqParam.Id == 118107)
						{
							thermCoef = SKU01Helper.daugDiam[coef1] * SKU01Helper.daug[0, unit1];
							waterCoef = (float)(SKU01Helper.daugDiam[coef1] * 0.01);
						}
						else if (data.EquipTask.ReqParam.ChannelNumber == 2)
						{
							thermCoef = SKU01Helper.daugDiam[coef2] * SKU01Helper.daug[0, unit1];
							waterCoef = (float)(SKU01Helper.daugDiam[coef2] * 0.01);
						}
					}

					if (data.EquipTask.ReqParam.Format == FORMAT_THERMALENERGY) // тепловая энергия
					{
						raw = BitConverter.ToInt32(responseBytes, 0) * thermCoef;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_QUANTITYOFWATER) // количество воды
					{
						raw = BitConverter.ToInt32(responseBytes, 0) * waterCoef;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_TIMEOFWORK) // наработка
					{
						// Operating time arrives in seconds and is reported in hours, so 7200
						// becomes 2.0.
						raw = BitConverter.ToInt32(responseBytes, 0) / 3600.0;
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_EXPENSE) // средний расход
					{
						raw = BitConverter.ToSingle(responseBytes, 0);
					}
					else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURE) // давление
					{
						raw = BitConverter.ToSingle(responseBytes, 0) * pressCoef;
					}
				}
				else
				{
					raw = responseBytes.GetRawDataValue(0, code);
				}
				
				// A nonzero format outside 301 to 305 leaves raw null and is reported as
				// ErrorSelectFromDb.
				if (raw == null)
				{
					data.Error = ErrorEnum.ErrorSelectFromDb;
					return string.Empty;
				}
			}

			// Code 36 takes its unit from dim12, with the row chosen by parameter and the column
			// by the Units1, Units2 or Units4 code, which must be 0 to 5. Every column in a row
			// holds the same unit, so the code affects only the scaling above. Operating time has
			// no row and ends with ErrorNoCommandParam.
			if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
			{
				MeasureUnitTypeEnum type;
				if (data.EquipTask.ReqParam.Format == FORMAT_THERMALENERGY) // тепловая энергия
				{
					type = dim12[0, unit1];
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_QUANTITYOFWATER) // количество воды
				{
					type = dim12[1, unit4];
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_EXPENSE) // средний расход
				{
					type = dim12[2, unit4];
				}
				else if (data.EquipTask.ReqParam.Format == FORMAT_PRESSURE) // давление
				{
					type = dim12[3, unit2];
				}
				else
				{
					data.Error = ErrorEnum.ErrorNoCommandParam;
					return string.Empty;
				}

				if (!MeasureUnitHelper.MeasureUnits.TryGetValue(type, out unit))
				{
					data.Error = ErrorEnum.ErrorNoEquipParam;
					return string.Empty;
				}
			}
			else
			{
				unit = this.GetMeasureUnitInfo(data);
			}

			if (unit == null)
			{
				data.Error = ErrorEnum.ErrorLoadEquipTypeList;
				return string.Empty;
			}

			return string.Format("{0}\t{1}", ConvertDataValueToStrValue(raw, true), MeasureUnitHelper.MeasureUnitToString(unit));
		}

		/// <summary>
		/// Reads the device clock from reply bytes 25 to 28 as year, month, day and hour, using the
		/// same century rule. A short reply or an invalid date gives false and MinValue.
		/// </summary>
		private bool FillDateTimeFromArchive(out DateTime dateToBeFilled, ProcessResponseData data)
		{
			try
			{
				var hour = data.ResponseData[28];
				var date = data.ResponseData[27];
				var month = data.ResponseData[26];
				var year = data.ResponseData[25];

				dateToBeFilled = new DateTime(year > 100 ? year - 100 + 2000 : year + 1900, month, date, hour, 0, 0);
				return true;
			}
			catch
			{
				dateToBeFilled = DateTime.MinValue;
				return false;
			}
		}

		#endregion Overrides
	}

	/// <summary>
	/// Per-task archive state kept in EquipTask.Tag. The structure pass sets EquipTime, and later
	/// row requests and replies recompute CountBetween from it.
	/// </summary>
	internal class SKU01Data
	{
		/// <summary>
		/// Дата и время, выставленные на вычислителе.
		/// </summary>
		internal DateTime EquipTime { get; set; }

		/// <summary>
		/// Смещение от начала таблицы в архиве до запрашиваемого периода.
		/// </summary>
		internal int CountBetween { get; set; }
	}
}
