/*
 * Turns pending equipment tasks into wire requests and turns device replies back into task
 * results, values and archive rows, with protocol-specific work left to subclass hooks and the
 * attached Protocol. ProcessRequest picks the next task to send, ProcessResponse or
 * ProcessNoResponse consumes the answer and either returns a follow-up EquipRequest or reports
 * completion, and StopRequestOnError decides when failures end a request. Each task moves through
 * Phase, RequestData, RowKey and Error fields shared by these methods. Equip must be assigned
 * before any processing method runs, since they read its task list and definition. The serial-port
 * methods let a driver adjust port settings around each transmission.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers.Ports;

namespace ObvaTo.Drivers
{
	/// <summary>
	/// Subclasses supply OnProcessRequest and OnProcessResponse; the public Process methods call
	/// them and act on the Error, RequestData and Value they leave in the data object.
	/// </summary>
	public abstract class Driver
	{
		public const int FORMAT_HEX_WITH_INDICATOR = 600;

		public const int FORMAT_HEX_WITHOUT_INDICATOR = 601;

		/// <summary>
		/// Set from inside the assembly after construction; ProcessRequest, ProcessResponse and
		/// StopRequestOnError dereference it, so it must be set first.
		/// </summary>
		public EquipBase Equip
		{
			get;
			internal set;
		}

		public EquipTypeInfo EquipTypeInfo
		{
			get;
			private set;
		}

		public Protocol Protocol
		{
			get;
			protected set;
		}

		public Driver(EquipTypeInfo equipTypeInfo, Protocol protocol)
		{
			this.EquipTypeInfo = equipTypeInfo;
			this.Protocol = protocol;
		}

		protected virtual void OnCompleteRequestData(ProcessRequestData data)
		{
		}

		protected virtual void OnProcessNoResponse(ProcessRequestData data)
		{
		}

		protected abstract void OnProcessRequest(ProcessRequestData data);

		protected abstract void OnProcessResponse(ProcessResponseData data);

		/// <summary>
		/// Default cleaning copies the response unchanged; subclasses override it to strip framing.
		/// </summary>
		internal virtual byte[] GetClearedData(ProcessResponseData data)
		{
			return data.ResponseData.ToArray<byte>();
		}

		internal virtual byte[] GetClearedData(byte[] data)
		{
			return data;
		}

		/// <summary>
		/// ToArray makes a new array, so the swap only changes the copy and leaves
		/// data.ResponseData as received.
		/// </summary>
		internal virtual byte[] GetClearedAndSwappedData(ProcessResponseData data)
		{
			byte[] clearedData = data.ResponseData.ToArray<byte>();
			ModBusRTUProtocol.SwapByte(clearedData, 1);
			return clearedData;
		}

		internal void DoProcessRequest(ProcessRequestData data)
		{
			this.OnProcessRequest(data);
		}

		internal void DoProcessResponse(ProcessResponseData data)
		{
			this.OnProcessResponse(data);
		}

		internal void DoCompleteRequestData(ProcessRequestData data)
		{
			this.OnCompleteRequestData(data);
		}

		internal void DoProcessNoResponse(ProcessRequestData data)
		{
			this.OnProcessNoResponse(data);
		}

		/// <summary>
		/// The ref arguments are this method's own parameters, so if the protocol reassigns the
		/// stream or request, the caller's variables keep their old objects.
		/// </summary>
		public byte[] GetResponse(MemoryStream stream, EquipRequest equipRequest)
		{
			return this.Protocol.GetResponse(ref stream, ref equipRequest);
		}

		public virtual int GetDelayBeforeRequest(GroupConnectionDef groupConnection, EquipRequest equipRequest)
		{
			return 0;
		}

		public virtual int? GetRequestTimeOut(GroupConnectionDef groupConnection, EquipRequest equipRequest)
		{
			return null;
		}

		protected virtual MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
		{
			return null;
		}

		/// <summary>
		/// The subclass hook wins; otherwise the task's MeasureUnitCode is cast to
		/// MeasureUnitTypeEnum and looked up, giving null when the code is not in the table.
		/// </summary>
		protected virtual MeasureUnitInfo GetMeasureUnitInfo(ProcessResponseData data)
		{
			MeasureUnitInfo mu = this.OnGetMeasureUnitInfo(data);
			if (mu != null)
			{
				return mu;
			}
			if (MeasureUnitHelper.MeasureUnits.TryGetValue((MeasureUnitTypeEnum)data.EquipTask.ReqParam.MeasureUnitCode, out mu))
			{
				return mu;
			}
			return null;
		}

		/// <summary>
		/// A task with no RowKey yet is still asking for the table header rather than a row;
		/// ProcessResponse uses the same test to choose its header branch.
		/// </summary>
		public bool IsGetArchiveStructure(ProcessRequestData data)
		{
			return data.EquipTask.RowKey == null;
		}

		public bool IsGetArchiveStructure(ProcessResponseData data)
		{
			return data.EquipTask.RowKey == null;
		}

		/// <summary>
		/// Keeps only fields with StoreNatural set, and with the flag also requires
		/// DataTypeRealDevice; the query is lazy and runs each time the result is enumerated.
		/// </summary>
		protected IEnumerable<string> GetTableFieldNames(TableInfo tableInfo, bool onlyWithDataTypeRealDevice)
		{
			return tableInfo.Fields.Where<TableFieldInfo>((TableFieldInfo info) => 
			{
				if (info.StoreNatural == null)
				{
					return false;
				}
				if (!onlyWithDataTypeRealDevice)
				{
					return true;
				}
				return info.DataTypeRealDevice != null;
			}).Select<TableFieldInfo, string>((TableFieldInfo f) => 
			{
				return f.Name;
			});
		}

		/// <summary>
		/// Builds a 10-byte archive job: byte 0 Retry, byte 1 PollDataType, bytes 2-5 start hour,
		/// day, month and year minus 2000, bytes 6-9 the finish values in the same order.
		/// </summary>
		public static byte[] FillPacketJobRequest(ArchJob reqJob)
		{
			byte[] jobRequest;
			if (reqJob == null)
			{
				return null;
			}
			jobRequest = new byte[10];
			jobRequest[0] = (byte)reqJob.Retry;
			jobRequest[1] = (byte)reqJob.PollDataType;
			try
			{
				// Dates are split on space, dot, colon and slash and read as day, month, year,
				// hour, so "d.m.yyyy h:mm" yields five parts with the hour at index 3.
				string[] str = reqJob.DateStart.Split(new char[] { ' ', '.', ':', '/' });
				int startPartCount = str.Length;
				DateTime dateTime = DateTime.Now;
				// The start is only written when an hour is present; any parse failure in the
				// inner catch leaves bytes 2-5 zero and still goes on to the finish date.
				if (startPartCount > 3)
				{
					try
					{
						dateTime = new DateTime(Convert.ToInt32(str[2]), Convert.ToInt32(str[1]), Convert.ToInt32(str[0]), Convert.ToInt32(str[3]), 0, 0);
						// Subtracting 25 hours moves the start one day and one hour earlier, for
						// example hour 10 becomes hour 9 of the previous day, crossing month and
						// year when needed.
						dateTime = dateTime.AddHours(-25);
						jobRequest[2] = (byte)dateTime.Hour;
						jobRequest[3] = (byte)dateTime.Day;
						jobRequest[4] = (byte)dateTime.Month;
						jobRequest[5] = (byte)(dateTime.Year - 2000);
					}
					catch
					{
					}
				}
				// The finish date is not shifted, and each byte is written only if its part
				// exists, so a finish with three parts leaves the hour byte 6 at zero.
				str = reqJob.DateFinish.Split(new char[] { ' ', '.', ':', '/' });
				int finishPartCount = str.Length;
				if (finishPartCount > 3)
				{
					jobRequest[6] = (byte)Convert.ToInt32(str[3]);
				}
				if (finishPartCount > 0)
				{
					jobRequest[7] = (byte)Convert.ToInt32(str[0]);
				}
				if (finishPartCount > 1)
				{
					jobRequest[8] = (byte)Convert.ToInt32(str[1]);
				}
				if (finishPartCount > 2)
				{
					// A failure here, or a null date string, drops to the outer catch and the
					// array is returned with whatever bytes were already filled.
					jobRequest[9] = (byte)(Convert.ToInt32(str[2]) - 2000);
				}
			}
			catch
			{
			}
			return jobRequest;
		}

		/// <summary>
		/// Prepares every not-yet-started task and then returns a request for the first task
		/// holding request bytes and no error; null means there is nothing to send.
		/// </summary>
		public EquipRequest ProcessRequest(bool IsFirstRequestDone)
		{
			if (this.Equip.EquipTasks.Count == 0)
			{
				return null;
			}
			foreach (EquipTask equipTask in this.Equip.EquipTasks)
			{
				// Only Phase 0 tasks are prepared; tasks already moved on keep their state across
				// calls.
				if (equipTask.Phase > 0)
				{
					continue;
				}
				try
				{
					// Phase is raised before anything can fail, so a task is prepared once even if
					// it throws or belongs to a group connection.
					equipTask.Phase = 1;
					equipTask.IsFirstRequestDone = IsFirstRequestDone;
					if (equipTask.IsOwnedOfGroupConnection)
					{
						continue;
					}
					// Archive reads are returned at once, unmerged, with the job packet as
					// payload; any later Phase 0 tasks wait for the next call.
					if (equipTask.RequestType == RequestTypeEnum.ReadArchive)
					{
						byte[] jobRequest = Driver.FillPacketJobRequest(equipTask.ArchiveJob);
						if (jobRequest == null)
						{
							equipTask.Complete(ErrorEnum.RequestJobNotCreated);
							continue;
						}
						equipTask.RequestData = jobRequest;
						equipTask.Phase = 25;
						return new EquipRequest(equipTask)
						{
							RequestData = jobRequest,
							RequestType = equipTask.RequestType
						};
					}
					// A task whose request could not be built was already completed with an error
					// inside CreateEquipTaskRequest and stays at Phase 1.
					if (!this.CreateEquipTaskRequest(equipTask))
					{
						continue;
					}
					equipTask.Phase = 2;
				}
				catch
				{
					equipTask.Complete(ErrorEnum.RequestDataNotCreated);
				}
			}
			// The chosen task may have been prepared on an earlier call; tasks completed with an
			// error are skipped because their Error is no longer Unknown.
			EquipTask enabledTask = this.Equip.EquipTasks.FirstOrDefault<EquipTask>((EquipTask c) => 
			{
				if (c.Error != ErrorEnum.Unknown || c.RequestData == null)
				{
					return false;
				}
				return true;
			});
			if (enabledTask == null)
			{
				return null;
			}
			return this.CreateEquipRequest(enabledTask);
		}

		/// <summary>
		/// Runs the subclass request hook and copies the built bytes and NoResponse flag onto the
		/// task; false means the task has been completed with the hook's error or with
		/// RequestDataNotCreated.
		/// </summary>
		internal bool CreateEquipTaskRequest(EquipTask equipTask)
		{
			ProcessRequestData data = new ProcessRequestData(equipTask);
			this.DoProcessRequest(data);
			if (data.Error != ErrorEnum.Ok)
			{
				equipTask.Complete(data.Error);
				return false;
			}
			if (data.RequestData == null)
			{
				equipTask.Complete(ErrorEnum.RequestDataNotCreated);
				return false;
			}
			// The completion hook sees the data before it is stored on the task, so it can change
			// RequestData that is then sent.
			this.OnCompleteRequestData(data);
			equipTask.RequestData = data.RequestData;
			equipTask.NoResponse = data.NoResponse;
			return true;
		}

		/// <summary>
		/// Tries protocol merging first, then a plain request for the task, optionally joined by
		/// other tasks whose request bytes are identical.
		/// </summary>
		private EquipRequest CreateEquipRequest(EquipTask equipTask)
		{
			EquipRequest equipRequest = null;
			// Protocol merging needs both the equipment-type flag and a Protocol implementing
			// IProtocolMerge, plus at least two tasks with pending request bytes.
			if (this.EquipTypeInfo != null && this.EquipTypeInfo.AllowProtocolMerge)
			{
				IProtocolMerge merge = this.Protocol as IProtocolMerge;
				if (merge != null)
				{
					List<EquipTask> tasks = (
						from c in this.Equip.EquipTasks
						where c.RequestData != null
						select c).ToList<EquipTask>();
					if (tasks.Count > 1)
					{
						equipRequest = merge.Merge(equipTask, tasks, this.EquipTypeInfo);
						if (equipRequest != null)
						{
							// The completion hook runs on the merged bytes under the chosen task,
							// so driver post-processing also applies to merged packets.
							ProcessRequestData data = new ProcessRequestData(equipTask)
							{
								RequestData = equipRequest.RequestData
							};
							this.OnCompleteRequestData(data);
						}
					}
				}
			}
			if (equipRequest == null)
			{
				equipRequest = new EquipRequest(equipTask);
				equipRequest.RequestType = equipRequest.Task.RequestType;
				equipRequest.RequestData = equipRequest.Task.RequestData;
				equipRequest.NoResponse = equipRequest.Task.NoResponse;
				// Equal merging lets one transmission answer several tasks; ProcessResponse later
				// hands the same response to each task in EquipTasks.
				if (this.EquipTypeInfo != null && this.EquipTypeInfo.AllowEqualRequestMerge)
				{
					List<EquipTask> tasks = (
						from c in this.Equip.EquipTasks
						where c.RequestData != null
						select c).ToList<EquipTask>();
					if (tasks.Count > 1)
					{
						foreach (EquipTask task in tasks)
						{
							// A task is skipped if it is the request's own task or its byte length
							// differs; for the Modbus TCP driver it is also skipped when both
							// ReadCode and FunctionNumber differ, since && binds tighter than ||.
							if (task == equipTask || task.RequestData.Length != equipTask.RequestData.Length || this.EquipTypeInfo.Code == EquipTypeCodeEnum.ModbusTcpDriver && equipTask.ReqParam.ReadCode != task.ReqParam.ReadCode && equipTask.ReqParam.FunctionNumber != task.ReqParam.FunctionNumber)
							{
								continue;
							}
							bool equal = true;
							for (int n = 0; n < equipTask.RequestData.Length; n++)
							{
								if (equipTask.RequestData[n] != task.RequestData[n])
								{
									equal = false;
									break;
								}
							}
							if (!equal)
							{
								continue;
							}
							// Only byte-for-byte equal requests get here; the merge type is set
							// only when at least one such task is found.
							equipRequest.MergeType = RequestMergeTypeEnum.Equal;
							equipRequest.EquipTasks.Add(task);
						}
					}
				}
			}
			return equipRequest;
		}

		/// <summary>
		/// Subclasses may override to validate against a different equipment; the default checks
		/// against this driver's Equip.
		/// </summary>
		protected virtual ErrorEnum CheckResponse(EquipRequest equipRequest)
		{
			return this.CheckResponseInternal(equipRequest, this.Equip);
		}

		/// <summary>
		/// Runs the checks in a fixed order, checksum, bus address, data format and then the
		/// protocol's own response check, and returns the first failure, so a bad checksum is
		/// reported even when the address is also wrong.
		/// </summary>
		internal ErrorEnum CheckResponseInternal(EquipRequest equipRequest, EquipBase equip)
		{
			// ResponseData is passed by ref, so each check may replace the buffer the next check
			// sees.
			if (!equip.Driver.Protocol.CheckSum(ref equipRequest.ResponseData))
			{
				return ErrorEnum.ChecksumError;
			}
			if (!equip.Driver.Protocol.CheckAddress(ref equipRequest.ResponseData, equip.EquipDef.BusAddress))
			{
				return ErrorEnum.WrondAddress;
			}
			if (!equip.Driver.Protocol.CheckData(ref equipRequest.ResponseData))
			{
				return ErrorEnum.ErrorFormatResponse;
			}
			ErrorEnum err = equip.Driver.Protocol.CheckResponse(ref equipRequest);
			if (err != ErrorEnum.Ok)
			{
				return err;
			}
			return ErrorEnum.Ok;
		}

		/// <summary>
		/// Handles a request that got no reply: each task's no-response hook may ask for a
		/// follow-up request, and the first such task becomes the next EquipRequest.
		/// </summary>
		public ProcessResponseResult ProcessNoResponse(EquipRequest equipRequest)
		{
			ProcessResponseResult result = new ProcessResponseResult();
			// StopRequestOnError with allowRetry false always stops and completes the request, so
			// IsComplete is true here.
			if (equipRequest.Error != ErrorEnum.Unknown)
			{
				result.IsComplete = this.StopRequestOnError(equipRequest, equipRequest.Error, false);
				return result;
			}
			// When every task on the request is deleted there is nothing to continue.
			if (equipRequest.EquipTasks.FirstOrDefault<EquipTask>((EquipTask c) => 
			{
				return !c.IsDeleted;
			}) == null)
			{
				result.IsComplete = true;
				return result;
			}
			EquipTask firstEquipTask = null;
			List<EquipTask> list;
			// Only an Equal merge spreads the no-response handling to all tasks; other requests
			// handle just their main task.
			if (equipRequest.MergeType != RequestMergeTypeEnum.Equal)
			{
				list = new List<EquipTask>();
				list.Add(equipRequest.Task);
			}
			else
			{
				list = equipRequest.EquipTasks;
			}
			foreach (EquipTask equipTask in list)
			{
				ProcessRequestData data = new ProcessRequestData(equipTask);
				this.DoProcessNoResponse(data);
				// One hook error completes that task and ends the whole request, leaving later
				// tasks in the list unhandled.
				if (data.Error != ErrorEnum.Ok)
				{
					data.EquipTask.Complete(data.Error);
					result.IsComplete = true;
					return result;
				}
				// A null RequestData means this task needs no follow-up.
				if (data.RequestData == null)
				{
					continue;
				}
				this.OnCompleteRequestData(data);
				data.EquipTask.RequestData = data.RequestData;
				data.EquipTask.NoResponse = data.NoResponse;
				data.EquipTask.IsResponseRequired = true;
				if (firstEquipTask != null)
				{
					continue;
				}
				firstEquipTask = data.EquipTask;
			}
			// Only a task whose Error is still Unknown is resent; otherwise the request is
			// reported complete.
			if (firstEquipTask != null && firstEquipTask.Error == ErrorEnum.Unknown && (result.EquipRequest = this.CreateEquipRequest(firstEquipTask)) != null)
			{
				result.IsComplete = false;
				return result;
			}
			result.IsComplete = true;
			return result;
		}

		/// <summary>
		/// Consumes a received reply: validates it, splits it among the request's tasks, stores
		/// values or table rows, and returns a follow-up request while any task needs more
		/// exchanges.
		/// </summary>
		public ProcessResponseResult ProcessResponse(EquipRequest equipRequest)
		{
			ProcessResponseResult result = new ProcessResponseResult();
			if (equipRequest.Error != ErrorEnum.Unknown)
			{
				result.IsComplete = this.StopRequestOnError(equipRequest, equipRequest.Error, false);
				return result;
			}
			EquipTask task = equipRequest.EquipTasks.FirstOrDefault<EquipTask>((EquipTask c) => 
			{
				return !c.IsDeleted;
			});
			if (task == null)
			{
				result.IsComplete = true;
				return result;
			}
			// Archive jobs bypass parsing: 0 from TranslatePacketAnswer means finished, 1 means
			// keep waiting with no new request, and -1 completes the task with RequestJobError.
			if (task.RequestType == RequestTypeEnum.ReadArchive)
			{
				switch (Driver.TranslatePacketAnswer(equipRequest, task))
				{
					case 0:
					{
						result.IsComplete = true;
						return result;
					}
					case 1:
					{
						result.IsComplete = false;
						return result;
					}
				}
				task.Complete(ErrorEnum.RequestJobError);
				result.IsComplete = true;
				return result;
			}
			List<Tuple<EquipTask, byte[]>> tasks = null;
			ErrorEnum respErr = ErrorEnum.Ok;
			EquipTask firstEquipTask = null;
			// Parse-only tasks skip validation because their response was not just read from the
			// device.
			if (!task.IsParseOnly)
			{
				respErr = this.CheckResponse(equipRequest);
				if (respErr != ErrorEnum.Ok)
				{
					// Retry is allowed here; when the request is not stopped, the same
					// EquipRequest is returned so it is sent again.
					result.IsComplete = this.StopRequestOnError(equipRequest, respErr, true);
					if (!result.IsComplete)
					{
						result.EquipRequest = equipRequest;
					}
					return result;
				}
			}
			// Builds (task, response slice) pairs: Equal merges share the whole reply, Protocol
			// merges are split by the protocol, and anything else pairs the main task with the
			// reply.
			switch (equipRequest.MergeType)
			{
				case RequestMergeTypeEnum.Equal:
				{
					tasks = new List<Tuple<EquipTask, byte[]>>();
					foreach (EquipTask t in equipRequest.EquipTasks)
					{
						tasks.Add(new Tuple<EquipTask, byte[]>(t, equipRequest.ResponseData));
					}
					break;
				}
				case RequestMergeTypeEnum.Protocol:
				{
					// The split must yield exactly one slice per merged task; any other count
					// stops the request with RespDateNotParce.
					tasks = ((IProtocolMerge)this.Protocol).Separate(equipRequest, this.EquipTypeInfo);
					if (tasks == null || tasks.Count != equipRequest.EquipTasks.Count)
					{
						result.IsComplete = this.StopRequestOnError(equipRequest, ErrorEnum.RespDateNotParce, true);
						return result;
					}
					// In Modbus a function byte of 128 or more marks an exception reply, with the
					// exception code in the next byte; for codes 2 or 3 on a merged,
					// non-parse-only request the pairs are dropped.
					if (!Protocols.IsModbus(this.Protocol) || equipRequest.EquipTasks.Count <= 1 || equipRequest.EquipTasks[0].IsParseOnly || equipRequest.ResponseData.Length < 3 || equipRequest.ResponseData[1] < 128 || equipRequest.ResponseData[2] != 2 && equipRequest.ResponseData[2] != 3)
					{
						break;
					}
					// Every task is flagged IsNotForMerge and the first one is resent by the code
					// below, so no task is parsed from this reply.
					equipRequest.EquipTasks.ForEach((EquipTask c) => 
					{
						c.IsNotForMerge = true;
					});
					tasks = new List<Tuple<EquipTask, byte[]>>();
					firstEquipTask = equipRequest.EquipTasks.First<EquipTask>();
					break;
				}
				default:
				{
					tasks = new List<Tuple<EquipTask, byte[]>>();
					tasks.Add(new Tuple<EquipTask, byte[]>(equipRequest.Task, equipRequest.ResponseData));
					break;
				}
			}
			// A null slice leaves its task untouched.
			foreach (Tuple<EquipTask, byte[]> t1 in tasks)
			{
				if (t1.Item2 == null)
				{
					continue;
				}
				t1.Item1.ResponseData = t1.Item2;
				ProcessResponseData data = new ProcessResponseData(t1.Item1, t1.Item2);
				this.DoProcessResponse(data);
				if (data.Error != ErrorEnum.Ok)
				{
					data.EquipTask.Complete(data.Error);
					continue;
				}
				// A returned RequestData means the parser needs another exchange; the first such
				// task is the one sent next.
				if (data.RequestData != null)
				{
					this.OnCompleteRequestData(data);
					data.EquipTask.RequestData = data.RequestData;
					data.EquipTask.NoResponse = data.NoResponse;
					data.EquipTask.IsResponseRequired = true;
					if (firstEquipTask != null)
					{
						continue;
					}
					firstEquipTask = data.EquipTask;
					continue;
				}
				// Error is Ok at this point, so a non-parse-only task with no value completes
				// successfully without a value.
				if (data.Value == null)
				{
					if (data.EquipTask.IsParseOnly)
					{
						continue;
					}
					data.EquipTask.Complete(data.Error);
					continue;
				}
				// ArrayCode 0 means a single value rather than a table.
				if (data.EquipTask.ReqParam.ArrayCode == 0)
				{
					string val = data.Value;
					// When the value is tab-started and form-feed-ended with exactly one value and
					// one sub-value, the unit name is appended; "\t12.5\f" becomes "\t12.5\t"
					// followed by the unit name and "\f".
					if (val != null && val.StartsWith("\t") && val.EndsWith("\f"))
					{
						string[] values = ResponseData.GetValues(val);
						if (values.Length == 1)
						{
							string[] subValues = ResponseData.GetSubValues(values[0]);
							if (subValues.Length == 1)
							{
								MeasureUnitInfo measureUnit = MeasureUnitHelper.FindMeasureUnit(data.EquipTask.ReqParam.MeasureUnitCode, false);
								if (measureUnit != null)
								{
									val = string.Format("\t{0}\t{1}\f", subValues[0], measureUnit.Name);
								}
							}
						}
					}
					data.EquipTask.Value = val;
					data.EquipTask.Complete(ErrorEnum.Ok);
					continue;
				}
				// A key supplied by the parser overrides the key computed from the equipment type
				// below.
				TableKey nextRowKey = data.NextTableKey;
				// No RowKey means this reply was the table header; it is stored as both Value and
				// Header and row reading starts next.
				if (data.EquipTask.RowKey == null)
				{
					data.EquipTask.Phase = 3;
					data.EquipTask.IsResponseRequired = true;
					data.EquipTask.Value = data.Value;
					data.EquipTask.Header = data.Value;
					if (!data.EquipTask.IsParseOnly && nextRowKey == null)
					{
						if (data.EquipTask.Range.KeyType == TableKeyTypeEnum.Time)
						{
							data.EquipTask.Span = this.EquipTypeInfo.GetTableSpan(this.Equip.EquipDef.Settings, data.EquipTask.TableInfo, data.EquipTask.ReqParam);
							// The archive range is only built from the task's range when both ends
							// lie within ArchiveTimeStamp's bounds and a span is known, the task's
							// span taking precedence over the table's.
							if (data.EquipTask.TableInfo != null && data.EquipTask.Range != null && data.EquipTask.ArchiveRange == null && ArchiveTimeStamp.MinTimeValue <= data.EquipTask.Range.Start.GetTime() && data.EquipTask.Range.End.GetTime() <= ArchiveTimeStamp.MaxTimeValue)
							{
								ArchiveTimeSpan span = (data.EquipTask.Span != ArchiveTimeSpan.Empty ? data.EquipTask.Span : data.EquipTask.TableInfo.Span);
								if (span != ArchiveTimeSpan.Empty)
								{
									data.EquipTask.ArchiveRange = new ArchiveTimeStampInterval(new ArchiveTimeStamp(span, data.EquipTask.Range.Start.GetTime(), null), new ArchiveTimeStamp(span, data.EquipTask.Range.End.GetTime(), null));
								}
							}
						}
						// Time-keyed tables start reading from the end of the range, other tables
						// from its start.
						nextRowKey = this.EquipTypeInfo.GetFirstRowKey(this.Equip.EquipDef, (data.EquipTask.Range.KeyType == TableKeyTypeEnum.Time ? data.EquipTask.Range.End : data.EquipTask.Range.Start), data.EquipTask.TableInfo, data.EquipTask.Span, data.EquipTask.ReqParam);
					}
				}
				else
				{
					// RowComplete suppresses storing this reply as a row, while the next-key logic
					// still runs.
					if (!data.EquipTask.RowComplete)
					{
						data.EquipTask.Rows.Add(new Row(data.TableKey)
						{
							Result = ErrorEnum.Ok,
							Value = data.Value,
							RawData = data.ResponseData
						});
					}
					if (!data.EquipTask.IsParseOnly)
					{
						if (nextRowKey == null)
						{
							// Modbus RTU drivers step from the key that was requested; other
							// drivers step from the key reported in the reply.
							if (data.EquipTask.Equip.EquipDef.EquipTypeCode == EquipTypeCodeEnum.ModbusRtuDriver || data.EquipTask.Equip.Driver.EquipTypeInfo.Code == EquipTypeCodeEnum.ModbusRtuDriver)
							{
								nextRowKey = this.EquipTypeInfo.GetNextRowKey(this.Equip.EquipDef, data.EquipTask.RowKey, data.EquipTask.TableInfo, data.EquipTask.Span, data.EquipTask.ReqParam);
							}
							else
							{
								nextRowKey = this.EquipTypeInfo.GetNextRowKey(this.Equip.EquipDef, data.TableKey, data.EquipTask.TableInfo, data.EquipTask.Span, data.EquipTask.ReqParam);
							}
							// No next key, or a next key equal to the current one, would stall the
							// walk, so the task ends with RequestDataNotCreated.
							if (nextRowKey == null)
							{
								data.EquipTask.Complete(ErrorEnum.RequestDataNotCreated);
								continue;
							}
							if (nextRowKey.Equals(data.EquipTask.RowKey.Value))
							{
								data.EquipTask.Complete(ErrorEnum.RequestDataNotCreated);
								continue;
							}
						}
						// Time keys are checked against the snapped ArchiveRange when present,
						// otherwise against the task's range; a key outside it ends the walk
						// successfully below.
						if (!(data.EquipTask.Range.KeyType == TableKeyTypeEnum.Time && data.EquipTask.ArchiveRange != null ? data.EquipTask.ArchiveRange.Contains(nextRowKey.GetTime()) : data.EquipTask.Range.Contains(nextRowKey)))
						{
							nextRowKey = null;
						}
					}
				}
				// Phase 100 is set only after Complete, on both parse-only and end-of-range paths.
				if (data.EquipTask.IsParseOnly || nextRowKey == null)
				{
					data.EquipTask.Complete(ErrorEnum.Ok);
					data.EquipTask.Phase = 100;
				}
				else
				{
					data.EquipTask.RowKey = nextRowKey;
					data.EquipTask.IsResponseRequired = true;
					// TimeStampRow is the span-aligned stamp for the new key and TimeStampNextRow
					// is one span later; either stays Empty when out of bounds or when no span is
					// set.
					if (data.EquipTask.Range.KeyType == TableKeyTypeEnum.Time)
					{
						ArchiveTimeStamp t2 = ArchiveTimeStamp.Empty;
						ArchiveTimeStamp t3 = ArchiveTimeStamp.Empty;
						if (data.EquipTask.Span != ArchiveTimeSpan.Empty && ArchiveTimeStamp.MinTimeValue <= nextRowKey.GetTime() && nextRowKey.GetTime() <= ArchiveTimeStamp.MaxTimeValue)
						{
							t2 = new ArchiveTimeStamp(data.EquipTask.Span, nextRowKey.GetTime(), null);
							DateTime t2Time = ArchiveTimeStamp.Move(data.EquipTask.Span, t2.Time, 1);
							if (ArchiveTimeStamp.MinTimeValue <= t2Time && t2Time <= ArchiveTimeStamp.MaxTimeValue)
							{
								t3 = new ArchiveTimeStamp(data.EquipTask.Span, t2Time, null);
							}
						}
						data.EquipTask.TimeStampRow = t2;
						data.EquipTask.TimeStampNextRow = t3;
					}
					// The next row's request is built at once; only the first task that builds
					// successfully is sent, the others wait with their RequestData set.
					if (this.CreateEquipTaskRequest(data.EquipTask) && firstEquipTask == null)
					{
						firstEquipTask = data.EquipTask;
					}
				}
			}
			if (firstEquipTask != null && firstEquipTask.Error == ErrorEnum.Unknown && (result.EquipRequest = this.CreateEquipRequest(firstEquipTask)) != null)
			{
				result.IsComplete = false;
				return result;
			}
			result.IsComplete = true;
			return result;
		}

		/// <summary>
		/// Returns 0 when the archive task is finished, 1 when more answers are expected, and -1
		/// for a request type or missing job it cannot handle.
		/// </summary>
		public static int TranslatePacketAnswer(EquipRequest myReq, EquipTask myTask)
		{
			int Result = 0;
			if (myReq.RequestType != RequestTypeEnum.ReadArchive && myReq.RequestType != RequestTypeEnum.PollData)
			{
				return -1;
			}
			if (myReq.RequestType == RequestTypeEnum.ReadArchive && myTask.ArchiveJob == null)
			{
				return -1;
			}
			// An empty or missing reply is not an error here; the caller keeps waiting.
			if (myReq.ResponseData == null)
			{
				return 1;
			}
			if (myReq.ResponseData.Length == 0)
			{
				return 1;
			}
			Row responseRow = new Row()
			{
				Result = myReq.Error
			};
			// A non-negative request error finishes the task with that error.
			if (responseRow.Result >= 0)
			{
				Result = 0;
			}
			else
			{
				// For a negative error the SpData package decides: an unknown status keeps the
				// reply as a hex row, while known statuses are mapped to an ErrorEnum value.
				SpDataErrorEnum error = SpDataProtocol.GetSpDataError(myReq.SpDataPackage);
				if (error == SpDataErrorEnum.Unknown)
				{
					Row str = responseRow;
					IEnumerable<byte> responseData = myReq.ResponseData;
					str.Value = HexString.FromBytes(ref responseData);
					Result = 1;
				}
				else
				{
					if (error == SpDataErrorEnum.Error)
					{
						responseRow.Result = ErrorEnum.RespNotModbus;
					}
					else if (error == SpDataErrorEnum.Busy)
					{
						responseRow.Result = ErrorEnum.RespNoData;
					}
					else if (error == SpDataErrorEnum.ErrorCrc)
					{
						responseRow.Result = ErrorEnum.RespCrcInMsg;
					}
					else if (error == SpDataErrorEnum.Ok)
					{
						responseRow.Result = ErrorEnum.Answer;
					}
					else
					{
						responseRow.Result = ErrorEnum.Ok;
					}
					Result = 0;
				}
			}
			// The return value depends only on this final test of the row's Result: non-negative
			// completes the task, negative stores the row and keeps the job open.
			if (responseRow.Result >= 0)
			{
				myTask.Complete(responseRow.Result);
				Result = 0;
			}
			else
			{
				myTask.Rows.Add(responseRow);
				Result = 1;
			}
			return Result;
		}

		/// <summary>
		/// Each port method snapshots the port into TsSerialProperties, lets the subclass hook
		/// change it, and writes it back with the equipment definition, null when Equip is not set.
		/// </summary>
		public void SetComPortCondition(SerialPort serialPort)
		{
			TsSerialProperties portProperties = TsSerialProperties.FromSerialPort(serialPort);
			this.OnSetComPortCondition(portProperties);
			portProperties.ToSerialPort(serialPort, this.Equip?.EquipDef);
		}

		protected virtual void OnSetComPortCondition(TsSerialProperties portProperties)
		{
		}

		/// <summary>
		/// The hook may change the number of bytes to send, and the caller gets the adjusted
		/// length.
		/// </summary>
		public int BeforeSendingBuffer(SerialPort serialPort, int len)
		{
			TsSerialProperties portProperties = TsSerialProperties.FromSerialPort(serialPort);
			len = this.OnBeforeSendingBuffer(portProperties, len);
			portProperties.ToSerialPort(serialPort, this.Equip?.EquipDef);
			return len;
		}

		protected virtual int OnBeforeSendingBuffer(TsSerialProperties portProperties, int len)
		{
			return len;
		}

		public void AfterSendingAllBuffer(SerialPort serialPort)
		{
			TsSerialProperties portProperties = TsSerialProperties.FromSerialPort(serialPort);
			this.OnAfterSendingAllBuffer(portProperties);
			portProperties.ToSerialPort(serialPort, this.Equip?.EquipDef);
		}

		protected virtual void OnAfterSendingAllBuffer(TsSerialProperties portProperties)
		{
		}

		/// <summary>
		/// Called between chunks; the returned length is whatever the hook decides.
		/// </summary>
		public int AfterSendingPartBuffer(SerialPort serialPort, int len)
		{
			TsSerialProperties portProperties = TsSerialProperties.FromSerialPort(serialPort);
			len = this.OnAfterSendingPartBuffer(portProperties, len);
			portProperties.ToSerialPort(serialPort, this.Equip?.EquipDef);
			return len;
		}

		protected virtual int OnAfterSendingPartBuffer(TsSerialProperties portProperties, int len)
		{
			return len;
		}

		/// <summary>
		/// Decides whether a failed request ends: true completes the request with the error, false
		/// lets the caller retry.
		/// </summary>
		public bool StopRequestOnError(EquipRequest equipRequest, ErrorEnum error, bool allowRetry)
		{
			// Stopping is immediate without retry permission, for archive reads and writes, or
			// once GetTickCountDiff since the request stamp reaches 0x1d4c0 (120000).
			bool stopRequest = !allowRetry || equipRequest.Task.RequestType == RequestTypeEnum.ReadArchive || equipRequest.Task.RequestType == RequestTypeEnum.WriteData || equipRequest.RequestTimeStamp.HasValue && VspCommonHelper.GetTickCountDiff(equipRequest.RequestTimeStamp.Value) >= (long)0x1d4c0;
			bool useDefaultVal = true;
			if (!stopRequest)
			{
				// For other errors, and for RespNoData without a timestamp, 60 retries is the hard
				// cap.
				if (error != ErrorEnum.RespNoData || !equipRequest.RequestTimeStamp.HasValue)
				{
					stopRequest = equipRequest.RetryCount >= 60;
				}
				else
				{
					// RespNoData with a timestamp is judged only by elapsed ticks, 0x7530 (30000),
					// and skips the hook and configured retry count.
					stopRequest = VspCommonHelper.GetTickCountDiff(equipRequest.RequestTimeStamp.Value) >= (long)0x7530;
					useDefaultVal = false;
				}
			}
			// Below the cap, the subclass may decide; null falls back to the configured retry, so
			// with RetryCount 3 and a configured Retry giving 3 the request stops.
			if (useDefaultVal && !stopRequest)
			{
				bool? stop = this.OnStopRequestOnError(equipRequest, error);
				if (stop.HasValue)
				{
					stopRequest = stop.Value;
				}
				else
				{
					stopRequest = equipRequest.RetryCount >= ConnectionTypeHelper.GetRetry(this.Equip.EquipDef.Retry);
				}
			}
			// Completing here marks the request with the error that caused the stop.
			if (stopRequest)
			{
				equipRequest.Complete(error);
			}
			return stopRequest;
		}

		/// <summary>
		/// Returns null unless overridden, leaving the decision to the configured retry count.
		/// </summary>
		protected virtual bool? OnStopRequestOnError(EquipRequest equipRequest, ErrorEnum error)
		{
			return null;
		}
	}
}
