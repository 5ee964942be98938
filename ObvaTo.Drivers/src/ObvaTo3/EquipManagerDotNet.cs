/*
 * Builds device requests and decodes device answers for one equipment task by driving the
 * Sp3Driver methods. Each instance keeps one ClientTask (pTask) and one UzelDesc (pEquip) that
 * live across calls. Before every request or response they are refreshed from the incoming
 * parameters: a full InitTaskSettings runs on the first call of a task, then UpdateTaskSettings
 * runs each time. Afterwards SaveTaskSettings writes the stage and pending flag back into
 * parameters.EquipTask, and that is how the multi-stage state makes its round trip.
 * ProcessResponse either formats the finished answer or, while the driver still has stages left,
 * builds the next request itself through CreateRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using System.Globalization;
namespace ObvaTo.Drivers.ObvaTo3
{
	internal class EquipManagerDotNet
	{
		/// <summary>
		/// Shared by all instances and handed to every UnpackAnswer call. It is filled once by the
		/// static constructor, and ClearResources sets it to null; nothing in this class rebuilds
		/// it.
		/// </summary>
		internal static List<UnitsDescription> units;

		internal Sp3Driver driverDotNet;
		/// <summary>
		/// Task state reused for every exchange of this manager. InitTaskSettings resets only the
		/// fields it assigns, so any other field keeps its value from earlier calls.
		/// </summary>
		internal ClientTask pTask;
		internal UzelDesc pEquip;

		/// <summary>
		/// Creates one UnitsDescription per entry of MeasureUnitHelper.MeasureUnits, taking the key
		/// cast to int as the id and the unit's Name as the SI text.
		/// </summary>
		static EquipManagerDotNet()
		{
			units = new List<UnitsDescription>();
			foreach (var measureUnit in MeasureUnitHelper.MeasureUnits)
			{
				UnitsDescription units_descr = new UnitsDescription();
				units_descr.m_UnitsID = (int)measureUnit.Key;
				units_descr.m_sUnitsSI = measureUnit.Value.Name;
				units.Add(units_descr);
			}
		}

		internal EquipManagerDotNet(Sp3Driver driverDotNet)
		{
			this.driverDotNet = driverDotNet;
			pEquip = new UzelDesc();
			pTask = new ClientTask();
			pTask.ProductVersion[0] = 4; 
		}
		//-----------------------------------------------------------------------
		static void ClearResources()
		{
			units.Clear();
			units = null;
		}
		//-----------------------------------------------------------------------
		GetParamInfoResult GetParamInfo(Data.Transport.EquipManagerParams parameters)
		{
			GetParamInfoResult result = new GetParamInfoResult();

			if (!driverDotNet.NeedUseGetParamType)
			{
				result.IsMultipleStage = true;
				result.Error = ErrorEnum.Ok;
				return result;
			}

			pTask.m_Format = parameters.Param.Format;
			pTask.m_ParPar = parameters.Param.ParamNumber;

			result.IsMultipleStage = driverDotNet.GetParamType(pTask);
			result.Error = ErrorEnum.Ok;

			return result;
		}
		//-----------------------------------------------------------------------
		private void InitTaskSettings(Data.Transport.EquipManagerParams parameters)
		{
			// While bClear is true the order is still in progress. ProcessResponse treats false as
			// "answer is ready".
			pTask.bClear = true;

			pTask.m_Answer = ""; 
			pTask.m_sVersion = "";
			pTask.strThrow = null;
			pTask.wasAsked = 0;
			pTask.ver1 = pTask.ver2 = pTask.ver3 = pTask.ver4 = 0;
			pTask.timeout = 0;

			pTask.EqPhAdr = 0; 

			pTask.iStage = parameters.EquipTask.Stage;
			pTask.m_ParID = parameters.Param.Id;
			pTask.m_Format = parameters.Param.Format;
			pTask.m_ReadCode = parameters.Param.ReadCode;
			pTask.m_WriteCode = parameters.Param.WriteCode;
			pTask.m_ParCh = parameters.Param.ChannelNumber;
			pTask.m_ParPar = parameters.Param.ParamNumber;
			pTask.m_CanCode = parameters.Param.ChannelCode;
			pTask.m_AlgorithmCode = parameters.Param.AlgorithmCode;
			pTask.m_UnitsID = parameters.Param.MeasureUnitCode;

			pTask.MassFormat = parameters.Param.ArrayFormat;
			pTask.MassID = parameters.Param.ArrayCode;
			pTask.ArrayPeriod = parameters.Param.ArrayPeriod;
			pTask.ArrayParam = parameters.Param.ArrayParam;

			pTask.m_sVersion = parameters.Equip.Settings.Version;
			// The version group is stored in pTask here and mirrored into pEquip and its
			// pDopStruct further down.
			pTask.pAddStruct.iEqVersion = parameters.EquipTypeInfo.GetVersionGroup(parameters.Equip.Settings.Version);

			pTask.EqPhAdr = parameters.Equip.BusAddress;
			pTask.EquipBusAdress = parameters.Equip.BusAddress;

			pEquip.m_eSettings = parameters.Equip.Settings;

			pEquip.m_iUnits1 = parameters.Equip.Settings.Units1;
			// Each chained assignment keeps the pEquip unit and its pDopStruct copy equal, for
			// units 2 to 10; unit 1 is set only on pEquip.
			pEquip.m_iUnits2 = pEquip.pDopStruct.iUnits2 = parameters.Equip.Settings.Units2;
			pEquip.m_iUnits3 = pEquip.pDopStruct.iUnits3 = parameters.Equip.Settings.Units3;
			pEquip.m_iUnits4 = pEquip.pDopStruct.iUnits4 = parameters.Equip.Settings.Units4;
			pEquip.m_iUnits5 = pEquip.pDopStruct.iUnits5 = parameters.Equip.Settings.Units5;
			pEquip.m_iUnits6 = pEquip.pDopStruct.iUnits6 = parameters.Equip.Settings.Units6;
			pEquip.m_iUnits7 = pEquip.pDopStruct.iUnits7 = parameters.Equip.Settings.Units7;
			pEquip.m_iUnits8 = pEquip.pDopStruct.iUnits8 = parameters.Equip.Settings.Units8;
			pEquip.m_iUnits9 = pEquip.pDopStruct.iUnits9 = parameters.Equip.Settings.Units9;
			pEquip.m_iUnits10 = pEquip.pDopStruct.iUnits10 = parameters.Equip.Settings.Units10;
			pEquip.m_iEqVersion = pEquip.pDopStruct.iEqVersion = pTask.pAddStruct.iEqVersion;
			pEquip.m_iEqTypeID = (int)parameters.EquipTypeInfo.Code;
			pEquip.swGrType = parameters.EquipTask.swGrType;

			// TSPICF and TSPICFIST get 512-byte verification buffers and UPZ gets 1600-byte ones.
			// Buffers are created only when absent, so later initializations reuse the existing
			// arrays. The password is copied into both structures only for TSPICF, TSPICFIST and
			// SPIRT2_1.
			if (null != parameters.EquipTypeInfo && (EquipTypeCodeEnum.TSPICF == parameters.EquipTypeInfo.Code ||
				EquipTypeCodeEnum.TSPICFIST == parameters.EquipTypeInfo.Code))
			{
				if (null == pTask.pAddStruct.pVerificationBuffer)
				{
					pTask.pAddStruct.pVerificationBuffer = new byte[512];
				}

				if (null == pEquip.pDopStruct.pVerificationBuffer)
				{
					pEquip.pDopStruct.pVerificationBuffer = new byte[512];
				}
				pTask.pAddStruct.sPSW =  pEquip.pDopStruct.sPSW = parameters.Equip.Password; 
			}
			else if (null != parameters.EquipTypeInfo && EquipTypeCodeEnum.SPIRT2_1 == parameters.EquipTypeInfo.Code)
			{
				pTask.pAddStruct.sPSW =  pEquip.pDopStruct.sPSW = parameters.Equip.Password; 
			}
			else if (null != parameters.EquipTypeInfo && EquipTypeCodeEnum.UPZ == parameters.EquipTypeInfo.Code)
			{
				if (null == pTask.pAddStruct.pVerificationBuffer)
				{
					pTask.pAddStruct.pVerificationBuffer = new byte[1600];
				}

				if (null == pEquip.pDopStruct.pVerificationBuffer)
				{
					pEquip.pDopStruct.pVerificationBuffer = new byte[1600];
				}
			}

			// When IsParseOnly is set on the parameters, ProcessResponse does not build a
			// follow-up request.
			pTask.IsParseOnly = parameters.EquipTask.IsParseOnly;
		}
		//-----------------------------------------------------------------------
		private void UpdateTaskSettings(Data.Transport.EquipManagerParams parameters)
		{
			pTask.iStage = parameters.EquipTask.Stage;
			pTask.bClear = parameters.EquipTask.IsResponseRequired;

			if (null == parameters.EquipTask.RowKey)
			{
				pTask.m_mLen = 0;
				pTask.m_mStart = 0;
			}
			else if (TableKeyTypeEnum.Index == parameters.TableKeyType)
			{
				pTask.m_mLen = 1;
				pTask.m_mStart = parameters.EquipTask.RowKey.GetIndex();
			}
			else
			{
				DateTime dt = parameters.EquipTask.RowKey.GetTime();
				pTask.m_mLen = 1;
				// Парсинг таблицы по времени будет только для СПТ924.
				// В СПТ 926 эта таблица будет так же быстро парситься по номеру записи. 
				// dt - время начала часа на который сформирована ссылка.
				// Далее от этого времени вычитаем время усредения и ищем запись с временем начала усредения. 
				pTask.m_mStart = int.Parse(dt.ToString("ddMMHH", CultureInfo.InvariantCulture) + "00");

				// If any step in this block throws, taskTime falls back to the current time.
				// Fields assigned before the throw keep their new values, and those after it keep
				// the values from the previous call.
				try
				{
					// Seconds and smaller parts of the key time are dropped; the value is
					// truncated to the minute.
					pTask.taskTime = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, 0);

					// Время записи по заказу предыдущей записи.
					if (ArchiveTimeStamp.Empty != parameters.EquipTask.TimeStampRow)
					{
						pTask.TimeStamp = new DateTime(parameters.EquipTask.TimeStampRow.Time.Year,
							parameters.EquipTask.TimeStampRow.Time.Month, parameters.EquipTask.TimeStampRow.Time.Day,
							parameters.EquipTask.TimeStampRow.Time.Hour, parameters.EquipTask.TimeStampRow.Time.Minute,
							parameters.EquipTask.TimeStampRow.Time.Second);
					}
					else
					{
						pTask.TimeStamp = DateTime.MinValue;
					}

					// Время записи по заказу следующей записи.
					if (ArchiveTimeStamp.Empty != parameters.EquipTask.TimeStampNextRow)
					{
						pTask.TimeStampNext = new DateTime(parameters.EquipTask.TimeStampNextRow.Time.Year,
							parameters.EquipTask.TimeStampNextRow.Time.Month, parameters.EquipTask.TimeStampNextRow.Time.Day,
							parameters.EquipTask.TimeStampNextRow.Time.Hour, parameters.EquipTask.TimeStampNextRow.Time.Minute,
							parameters.EquipTask.TimeStampNextRow.Time.Second);
					}
					else
					{
						pTask.TimeStampNext = DateTime.MinValue;
					}

					//  время первого интеграла группы по контрактному времени, для группы заказанной по ссылке
					if (DateTime.MinValue != parameters.EquipTask.ContractStartTimeOfRow)
					{
						pTask.ContractStartTimeOfRow = new DateTime(parameters.EquipTask.ContractStartTimeOfRow.Year, parameters.EquipTask.ContractStartTimeOfRow.Month, parameters.EquipTask.ContractStartTimeOfRow.Day,
							parameters.EquipTask.ContractStartTimeOfRow.Hour, parameters.EquipTask.ContractStartTimeOfRow.Minute, parameters.EquipTask.ContractStartTimeOfRow.Second);
					}
					else
					{
						pTask.ContractStartTimeOfRow = DateTime.MinValue;
					}

					//Время записи по заказу группы по контрактному времени, для группы заказанной по ссылке
					if (ArchiveTimeStamp.Empty != parameters.EquipTask.ContractStartTimeStampOfRow)
					{
						pTask.ContractStartTimeStampOfRow = new DateTime(parameters.EquipTask.ContractStartTimeStampOfRow.Time.Year,
							parameters.EquipTask.ContractStartTimeStampOfRow.Time.Month, parameters.EquipTask.ContractStartTimeStampOfRow.Time.Day,
							parameters.EquipTask.ContractStartTimeStampOfRow.Time.Hour, parameters.EquipTask.ContractStartTimeStampOfRow.Time.Minute,
							parameters.EquipTask.ContractStartTimeStampOfRow.Time.Second);
					}
					else
					{
						pTask.ContractStartTimeStampOfRow = DateTime.MinValue;
					}

					//  время первого интеграла группы по контрактному времени, для группы с заказом следующей группы 
					if (DateTime.MinValue != parameters.EquipTask.ContractStartTimeOfNextRow)
					{
						pTask.ContractStartTimeOfNextRow = new DateTime(parameters.EquipTask.ContractStartTimeOfNextRow.Year, parameters.EquipTask.ContractStartTimeOfNextRow.Month, parameters.EquipTask.ContractStartTimeOfNextRow.Day,
							parameters.EquipTask.ContractStartTimeOfNextRow.Hour, parameters.EquipTask.ContractStartTimeOfNextRow.Minute, parameters.EquipTask.ContractStartTimeOfNextRow.Second);
					}
					else
					{
						pTask.ContractStartTimeOfNextRow = DateTime.MinValue;
					}

					//  время первого интеграла группы по контрактному времени, для группы с заказом следующей группы 
					if (ArchiveTimeStamp.Empty != parameters.EquipTask.ContractStartTimeStampOfNextRow)
					{
						pTask.ContractStartTimeStampOfNextRow = new DateTime(parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Year,
							parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Month, parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Day,
							parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Hour, parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Minute,
							parameters.EquipTask.ContractStartTimeStampOfNextRow.Time.Second);
					}
					else
					{
						pTask.ContractStartTimeStampOfNextRow = DateTime.MinValue;
					}

				}
				catch
				{
					pTask.taskTime = DateTime.Now;
				}
				// YearStart is taken from taskTime after the block, so it still gets a value when
				// the fallback time was used.
				pTask.YearStart = pTask.taskTime.Year;
				// Типовой графики контрактного времени для таблиц с не нулевым временем. В основном для шаблона "ParamArchDataDayWeekMonthMinMax" 
				ContractTimeInfo contractTime = (null != parameters.EquipTask.TableContractTime && null != parameters.EquipTask.TableContractTime.ContractTime) ?
					parameters.EquipTask.TableContractTime.ContractTime : ContractTimeInfo.Default;
				pTask.TableContractTime.Month = contractTime.Month;
				pTask.TableContractTime.Day = contractTime.Day;
				pTask.TableContractTime.TimeSpan = new TimeSpan(contractTime.TimeSpan.Days, contractTime.TimeSpan.Hours,
					contractTime.TimeSpan.Minutes, contractTime.TimeSpan.Seconds);
			}
			// Entries are assigned by key, so settings with the same key overwrite the earlier
			// values.
			foreach (KeyValuePair<string, string> keyValue in parameters.Equip.Settings)
			{
				pTask.EquipSettings[keyValue.Key] = keyValue.Value;
			}

			// Заказ по значению - корректируем заказанные единицы измерения.
			if (null != parameters.EquipTypeInfo && EquipTypeCodeEnum.IVK == parameters.EquipTypeInfo.Code)
			{
				object objValue;
				if (parameters.Objects.TryGetValue("Units_1", out objValue))
				{
					pEquip.m_iUnits1 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_2", out objValue))
				{
					pEquip.m_iUnits2 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_3", out objValue))
				{
					pEquip.m_iUnits3 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_4", out objValue))
				{
					pEquip.m_iUnits4 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_5", out objValue))
				{
					pEquip.m_iUnits5 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_6", out objValue))
				{
					pEquip.m_iUnits6 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_7", out objValue))
				{
					pEquip.m_iUnits7 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_8", out objValue))
				{
					pEquip.m_iUnits8 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_9", out objValue))
				{
					pEquip.m_iUnits9 = (int)objValue;
				}

				if (parameters.Objects.TryGetValue("Units_10", out objValue))
				{
					pEquip.m_iUnits10 = (int)objValue;
				}

			}

		}
		//-----------------------------------------------------------------------
		private void SaveTaskSettings(Data.Transport.EquipManagerParams parameters)
		{
			parameters.EquipTask.Stage = pTask.iStage;
			parameters.EquipTask.IsResponseRequired = pTask.bClear;

			// Заказ по значению - корректируем заказанные единицы измерения.
			if (null != parameters.EquipTypeInfo && EquipTypeCodeEnum.IVK == parameters.EquipTypeInfo.Code)
			{
				parameters.Objects["Units_1"] = pEquip.m_iUnits1;
				parameters.Objects["Units_2"] = pEquip.m_iUnits2;
				parameters.Objects["Units_3"] = pEquip.m_iUnits3;
				parameters.Objects["Units_4"] = pEquip.m_iUnits4;
				parameters.Objects["Units_5"] = pEquip.m_iUnits5;
				parameters.Objects["Units_6"] = pEquip.m_iUnits6;
				parameters.Objects["Units_7"] = pEquip.m_iUnits7;
				parameters.Objects["Units_8"] = pEquip.m_iUnits8;
				parameters.Objects["Units_9"] = pEquip.m_iUnits9;
				parameters.Objects["Units_10"] = pEquip.m_iUnits10;
			}
		}
		//-----------------------------------------------------------------------
		private TableKey GetTableKey(Data.Transport.EquipManagerParams parameters, ref string strValue)
		{
			string[] pair = strValue.Split(new Char[] { '\t', '\f' }, StringSplitOptions.RemoveEmptyEntries);

			if (TableKeyTypeEnum.Index == parameters.TableKeyType)
			{
				int index;
				if (1 <= pair.Length && int.TryParse(pair[0], out index))
				{
					return new TableKey(index);
				}
			}
			else
			{
				if (6 <= pair.Length && pair.Take(6).All(c => { int x;  return int.TryParse(c, out x); }))
				{
					return new TableKey(new DateTime(int.Parse(pair[2]), int.Parse(pair[1]), int.Parse(pair[0]),
						int.Parse(pair[3]), int.Parse(pair[4]), int.Parse(pair[5])));
				}
			}
			return null;
		}
		//-----------------------------------------------------------------------
		private CreateRequestDataResult CreateRequest(Data.Transport.EquipManagerParams parameters)
		{
			return CreateRequest(parameters, null);
		}
		//-----------------------------------------------------------------------
		internal CreateRequestDataResult CreateRequest(Data.Transport.EquipManagerParams parameters, string valueToWrite)
		{
			CreateRequestDataResult result = new CreateRequestDataResult();
			try
			{
				List<byte> requestData = new List<byte>();
				int iRes = 0;

				if (parameters.EquipTask.IsInitialization)
				{
					// The flag is cleared before initializing, so the CreateRequest call nested
					// inside ProcessResponse does not initialize again.
					parameters.EquipTask.IsInitialization = false;
					InitTaskSettings(parameters);
				}
				UpdateTaskSettings(parameters);

				if (null == valueToWrite)
				{
					iRes = driverDotNet.FillRequestRead(parameters, pTask, pEquip, requestData);
				}
				else
				{
					iRes = driverDotNet.FillRequestWrite(parameters, pTask, pEquip, requestData, valueToWrite);
				}

				result.Error = EquipTypeHelper.ConvertDllResToServiceRes(iRes);
				SaveTaskSettings(parameters);

				if (ErrorEnum.Ok == result.Error)
				{
					int length = requestData.Count;
					// The data is placed between StuffBeforeRequest and StuffAfterRequest zero
					// bytes. Example: 10 data bytes, 2 before and 1 after give a 13-byte array
					// with the data at indexes 2 to 11.
					byte[] requestDatabyte = new byte[length + parameters.StuffBeforeRequest + parameters.StuffAfterRequest];
					Array.Copy(requestData.ToArray(), 0, requestDatabyte, parameters.StuffBeforeRequest, length);
					result.RequestData = requestDatabyte;
				}
			}
			catch
			{
				pTask.bClear = false;
				result.Error = ErrorEnum.IncorrectDataFromDriver;
			}
			return result;
		}
		//-----------------------------------------------------------------------
		internal ProcessResponseDataResult ProcessResponse(Data.Transport.EquipManagerParams parameters, byte[] responseData)
		{

			ProcessResponseDataResult result = new ProcessResponseDataResult();
			try
			{
				if (parameters.EquipTask.IsInitialization)
				{
					parameters.EquipTask.IsInitialization = false;
					InitTaskSettings(parameters);
				}
				UpdateTaskSettings(parameters);
				byte[] answerData;

				// For TSPICT with formats 200, 194, 195 or 199, the whole response goes to the
				// driver without removing the stuff bytes.
				if (EquipTypeCodeEnum.TSPICT == parameters.EquipTypeInfo.Code &&
					(200 == parameters.Param.Format || 194 == parameters.Param.Format ||
					195 == parameters.Param.Format || 199 == parameters.Param.Format))
				{
					answerData = new byte[responseData.Length];
					for (int i = 0; i < responseData.Length; i++)
					{
						answerData[i] = responseData[i];
					}
				}
				else
				{
					// Example: 20 response bytes, 3 before and 2 after leave 15 bytes, copied
					// starting at index 3. If the result is negative, array creation throws and
					// the catch below handles it.
					int length = responseData.Length - parameters.StuffBeforeResponse - parameters.StuffAfterResponse;
					answerData = new byte[length];
					for (int i = 0; i < length; i++)
					{
						answerData[i] = responseData[i + parameters.StuffBeforeResponse];
					}
				}

				// Write orders pass 1 to the driver and all other orders pass 0.
				int arch = (RequestTypeEnum.Write == parameters.EquipTask.RequestType ? 1 : 0);
				int iRes = driverDotNet.UnpackAnswer(parameters, pTask, pEquip, answerData, units, arch);

				result.Error = EquipTypeHelper.ConvertDllResToServiceRes(iRes);
				// On a driver error it returns before SaveTaskSettings, so parameters.EquipTask
				// keeps the stage and flag it had before this response.
				if (ErrorEnum.Ok != result.Error)
				{
					pTask.bClear = false; 
					return result;
				}

				// The driver cleared the pending flag, so the answer is complete. The stage is
				// reset to 0 before saving so the caller sees a finished order.
				if (!pTask.bClear)
				{
					pTask.iStage = 0; // этап - конец (pTask.bClear - статус - нет заказа)
				}

				SaveTaskSettings(parameters);

				if (!pTask.bClear)
				{
					string SValue = pTask.m_Answer;
					// ArrayCode 0 means a single value. When it is wrapped as "\t...\f" and holds
					// exactly one value with exactly one sub-value, it is rebuilt with the name of
					// the parameter's measure unit. Example: a sub-value 12.5 becomes
					// "\t12.5\t<unit name>\f". If no unit is found, the value stays unchanged.
					if (0 == parameters.Param.ArrayCode)
					{
						result.Value = SValue;
						// 888 Сообщение из карты текстовых значений. Преобразуем в правильную форму.
						if (result.Value.StartsWith("\t") && result.Value.EndsWith("\f"))
						{
							string[] arrValues = ResponseData.GetValues(result.Value);
							if (1 == arrValues.Length)
							{
								string[] subValues = ResponseData.GetSubValues(arrValues[0]);
								if (1 == subValues.Length)
								{
									MeasureUnitInfo measureUnit;
									if ((measureUnit = MeasureUnitHelper.FindMeasureUnit(parameters.Param.MeasureUnitCode, false)) != null)
									{
										result.Value = string.Format("\t{0}\t{1}\f", subValues[0], measureUnit.Name);
									}
								}
							}
						}

					}
					else if (null == parameters.EquipTask.RowKey)
					{
						// Без ключа просто отдаем таблицу.
						if (TableKeyTypeEnum.Index == parameters.TableKeyType)
						{
							SValue = "\tIndex\f" + SValue;
						}
						else
						{
							SValue = "\tTime\f" + SValue;
							SValue = SValue.Replace("ДатаВремя", "Time_");
						}
						result.Value = SValue;
						string strVersion = pTask.m_sVersion;
						result.Version = strVersion;
					}
					else
					{
						// The keyed row is expected to look like: key field, \f, next-key field,
						// \f, rest. A missing \f or a key that cannot be parsed ends with
						// IncorrectDataFromDriver.
						int fromColumn = 0;
						int toColumn = SValue.IndexOf('\f', fromColumn);
						if (-1 == toColumn)
						{
							result.Error = ErrorEnum.IncorrectDataFromDriver;
							return result;
						}
						var taskKeyValue = SValue.Substring(fromColumn, toColumn - fromColumn);
						result.TableKey = GetTableKey(parameters, ref taskKeyValue);
						if (null == result.TableKey)
						{
							result.Error = ErrorEnum.IncorrectDataFromDriver;
							return result;
						}

						fromColumn = toColumn + 1;
						toColumn = SValue.IndexOf('\f', fromColumn);
						if (-1 == toColumn)
						{
							result.Error = ErrorEnum.IncorrectDataFromDriver;
							return result;
						}

						taskKeyValue = SValue.Substring(fromColumn, toColumn - fromColumn);
						// На случай, когда ссылка на дополнительный указатель.
						if ("\tDopUkazatel" != taskKeyValue)
						{
							result.NextTableKey = GetTableKey(parameters, ref taskKeyValue);
							if (null == result.NextTableKey)
							{
								result.Error = ErrorEnum.IncorrectDataFromDriver;
								return result;
							}
						}
						fromColumn = toColumn + 1;

						// The reply is rebuilt as tab, the key text, \f, then the last
						// SValue.Length - fromColumn characters, which is everything after the
						// second \f.
						SValue = "\t" + result.TableKey.ToString() + "\f" + SValue.Right(SValue.Length - fromColumn);

						result.Value = SValue;
					}
				}
				else if (!parameters.EquipTask.IsParseOnly)
				{
					// Мы сейчас не в состоянии отдать значение. Надо создать новый запрос к устройству, чтобы продолжить заказ. 
					CreateRequestDataResult createRequestResult;
					// Если тип заказа "по значению" - создаем запрос не по записи архива, а по записи, содержащей записанное значение.
					if (RequestTypeEnum.Write == parameters.EquipTask.RequestType &&
						null != parameters.EquipTask.ValueWrite)
					{
						createRequestResult = CreateRequest(parameters, parameters.EquipTask.ValueWrite);
					}
					else
					{
						createRequestResult = CreateRequest(parameters);
					}

					result.Error = createRequestResult.Error;
					result.RequestData = createRequestResult.RequestData;
				}
			}
			catch
			{
				pTask.bClear = false;
				result.Error = ErrorEnum.IncorrectDataFromDriver;
			}
			return result;
		}
		//-----------------------------------------------------------------------
	}
}
