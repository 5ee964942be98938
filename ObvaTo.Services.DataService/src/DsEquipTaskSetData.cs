/*
 * Writes cold-water set-data values into a device through a staged request/response exchange.
 * Prepare builds SetDataItems from a configured data source, which is either constant values or
 * the latest stored current values of another device. ProcessRequest builds the transport request
 * for the current Stage. ProcessResponse checks the reply, moves Stage from ReadSettings to
 * ReadParams to WriteParams, and after the write stores one current-value row per item and
 * refreshes the cached statistics. SetDataItems is shared by all stages, and each item's Error and
 * ReadValue carry results from the read stage into the write stage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
	internal class DsEquipTaskSetData : DsEquipTask
	{
		/// <summary>
		/// Backing field for Stage; ProcessRequest switches on it directly, and the setter's side
		/// effects only run through the property.
		/// </summary>
		private DsEquipTaskSetDataStageEnum stage;

		#region Properties

		internal PollDataTypeEnum PollDataType { get; private set; }

		internal bool ForcePollEquipSettings { get; private set; }

		/// <summary>
		/// Built lazily on the first ReadSettings request and reused across settings rounds;
		/// ProcessEquipSettingResponses consumes its Requests as replies arrive.
		/// </summary>
		internal EquipSettingProcessInfo EquipSettingProcessInfo { get; private set; }
		/// <summary>
		/// Stays null when Prepare completes early, because it is only assigned after every
		/// validation passes.
		/// </summary>
		internal List<DsEquipTaskSetDataItem> SetDataItems { get; private set; }

		#endregion

		internal DsEquipTaskSetData(DsEquip equip, PreTaskSetData task) : base(equip, task)
		{
			this.Stage = DsEquipTaskSetDataStageEnum.Init;
			this.PollDataType = task.PollDataType;
			this.ForcePollEquipSettings = task.ForcePollEquipSettings;
		}

		#region Extract

		/// <summary>
		/// Changing the stage clears RequestId, and ProcessResponse rejects any reply while
		/// RequestId is null. Every assignment refreshes the last-transaction time, even one that
		/// does not change the stage.
		/// </summary>
		internal DsEquipTaskSetDataStageEnum Stage
		{
			get => stage;
			set {
				if (this.stage != value) {
					this.stage = value;
					this.RequestId = null;
				}
				this.UpdateLastTransaction();
			}
		}

		/// <summary>
		/// The setter only clears RequestId on a change, so re-entering ReadSettings from
		/// ReadSettings clears it here explicitly and another settings round starts like a fresh
		/// stage.
		/// </summary>
		internal void SetStage(DsEquipTaskSetDataStageEnum stage) {
			var current = this.Stage;
			this.Stage = stage;
			if (stage == DsEquipTaskSetDataStageEnum.ReadSettings)
				if (stage == current) this.RequestId = null;
		}

		/// <summary>
		/// Maps each item of the given set-data source to its value. When commonParams is null,
		/// every item is kept. Items whose value resolves to null are dropped, and a repeated
		/// CommonParam keeps the last value read, because the indexer overwrites.
		/// </summary>
		private Dictionary<CommonParamEnum, MeasureValue> GetCommonParamsSetDataSourceValues(VspDataSession<UnitOfWork, UnitOfWork> session, int setDataSourceId, HashSet<CommonParamEnum> commonParams)
		{
			var result = new Dictionary<CommonParamEnum, MeasureValue>();
			foreach (var dbSetDataSourceItem in session.SessionSpDef.Query<DbSetDataSourceItem>().Where(it => it.SetDataSourceId.Id == setDataSourceId).ToArray()) {
				if (commonParams == null || commonParams.Contains((CommonParamEnum)dbSetDataSourceItem.CommonParam)) {
					var value = GetSetDataSourceItemValue(session, dbSetDataSourceItem);
					if (value != null)
						result[(CommonParamEnum)dbSetDataSourceItem.CommonParam] = value;
				}
			}
			return result;
		}

		/// <summary>
		/// A Const item parses its stored string, with unit code 0 when none is set. An Equip item
		/// takes the newest error-free current value of the referenced device parameter. Any other
		/// type, missing ids or a missing storage table give null.
		/// </summary>
		private MeasureValue GetSetDataSourceItemValue(VspDataSession<UnitOfWork, UnitOfWork> session, DbSetDataSourceItem dbSetDataSourceItem)
		{
			if (dbSetDataSourceItem.Type == (byte)SetDataSourceItemTypeEnum.Const) {
				if (dbSetDataSourceItem.Value != null)
					return MeasureValue.Parse(dbSetDataSourceItem.Value, MeasureUnitHelper.FindMeasureUnit(dbSetDataSourceItem.MeasureUnit ?? 0, false), null);
			}
			else if (dbSetDataSourceItem.Type == (byte)SetDataSourceItemTypeEnum.Equip) {
				if (dbSetDataSourceItem.EquipId != null && dbSetDataSourceItem.EquipTypeParamId != null) {
					var spDataTableClass = VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary);
					if (!VspDataHelper.StorageTableExists(session.SessionSpData, spDataTableClass))
						return null;
					var criteria = CriteriaOperator.And(
						new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipId, new ConstantValue(dbSetDataSourceItem.EquipId.Id), BinaryOperatorType.Equal)
						,new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipTypeParamId, new ConstantValue(dbSetDataSourceItem.EquipTypeParamId.Id), BinaryOperatorType.Equal)
						,new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.Error, new ConstantValue(0), BinaryOperatorType.Equal)
					);
					// Descending PollTimeUtc with a limit of one row returns the most recent
					// reading.
					var sorting = new SortingCollection(new SortProperty(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, SortingDirection.Descending));
					var value = session.SessionSpData.GetObjects(spDataTableClass, criteria, sorting, 1, false, true).Cast<DbTable_CurVal_ParamsBase>().FirstOrDefault();
					if (value != null && value.Value != null) {
						var unit = MeasureUnitHelper.FindMeasureUnit(value.MeasureUnit ?? 0, false);
						return MeasureValue.Parse(value.Value, unit, null);
					}
				}
			}
			return null;
		}

		#endregion

		internal override void Prepare()
		{
			var setDataItems = new List<DsEquipTaskSetDataItem>();
			// Prepare opens its own connection and expects the schema to exist already.
			using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
			using (var sessionBag = db.CreateSessionBag<UnitOfWork, UnitOfWork>())
			{
				// Items are built only when the task asks for cold-water set data, the driver
				// allows it and the service core enables it for this device. The service core also
				// supplies the props that name the source.
				if (this.PollDataType.HasFlag(PollDataTypeEnum.SetDataColdWater) && this.Equip.Driver.EquipTypeInfo.AllowSetDataColdWater() && Program.ServiceCore.EnableEquipSetDataColdWater(this.Equip.EquipDef.Id, out var props)) {
					var commonParams = SetDataHelper.GetCommonParams(props).ToHashSet();
					// Each target common parameter is mapped to the source parameter it reads
					// from, so only the needed source items are loaded.
					var setDataSourceCommonParams = commonParams.Select(it => SetDataHelper.GetSourceCommonParam(it)).ToHashSet();
					var setDataSourceValues = this.GetCommonParamsSetDataSourceValues(sessionBag, props.SetDataSourceId.Value, setDataSourceCommonParams);
					// Measure parameters repeated under the same EquipTypeParamId are collapsed to
					// their first entry.
					foreach (var measureParam in this.Equip.Driver.EquipTypeInfo.GetSetDataColdWaterMeasureParams().GroupBy(it => it.EquipTypeParamId).Select(it => it.First())) {
						var commonParam = SetDataHelper.GetSetDataCommonParam(measureParam.CommonParams, SetDataPurposeEnum.Write);
						if (commonParams.Contains(commonParam)) {
							var setDataSourceCommonParam = SetDataHelper.GetSourceCommonParam(commonParam);
							// A target whose source has no value is skipped silently and does not
							// fail the task.
							if (setDataSourceValues.TryGetValue(setDataSourceCommonParam, out var setDataSourceValue)) {
								// A ParamDef that comes back null is caught by the check further
								// down instead of here.
								setDataItems.Add(new DsEquipTaskSetDataItem(ParamDef.FromDb(sessionBag.SessionSpDef, (int)measureParam.EquipTypeParamId), setDataSourceValue, PollDataTypeEnum.SetDataColdWater));
							}
						}
					}
				}

				// With nothing to write, the task ends as NotOccured and no request is ever built.
				if (setDataItems.Count == 0) {
					Complete(ErrorEnum.NotOccured);
					return;
				}
				if (setDataItems.Any(it => it.ParamDef == null)) {
					this.Complete(ErrorEnum.UnknownEquipParameter);
					return;
				}
				// Two items aimed at the same parameter id would write conflicting values, so the
				// whole task fails.
				if (setDataItems.GroupBy(it => it.ParamDef.Id).Any(it => it.Count() > 1)) {
					this.Complete(ErrorEnum.SetData_SameParamDif);
					return;
				}
				this.SetDataItems = setDataItems;
			}
		}

		internal override VspContentRequest ProcessRequest(in CancellationToken cancellationToken)
		{
			// Init and any other stage fall through to return null, so no request is sent.
			switch (this.stage) {
			case DsEquipTaskSetDataStageEnum.ReadSettings:
			case DsEquipTaskSetDataStageEnum.ReadParams:
			case DsEquipTaskSetDataStageEnum.WriteParams: {
					var session = this.Equip.Session;
					var equip = this.Equip;
					TsRequestContent dataRequest = null;

					try {
						switch (this.Stage) {
						case DsEquipTaskSetDataStageEnum.ReadSettings: {
								if (this.EquipSettingProcessInfo == null)
									this.EquipSettingProcessInfo = this.Equip.Driver.EquipTypeInfo.GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.PollData, equip.EquipDef.Id, equip.EquipDef.Settings);

								// No pending settings requests means no request for this round.
								if (this.EquipSettingProcessInfo.Requests.Count == 0)
									return null;

								dataRequest = new TsRequestContent();
								this.AddGroupConnectionDef(dataRequest, session);
								dataRequest.Equips.Add(equip.EquipDef);

								using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
								using (var dbSession = db.CreateSession()) {
									dataRequest.ParamEvents = ResponseEventTypeEnum.EquipSetting;

									foreach (var requestDef in this.EquipSettingProcessInfo.Requests) {
										DbEquipTypeParam dbEquipTypeParam;
										// If any requested parameter is missing from the database,
										// no settings request is sent at all.
										if ((dbEquipTypeParam = dbSession.Query<DbEquipTypeParam>().FirstOrDefault(c => c.Id == requestDef.ParamId)) == null)
											return null;

										dataRequest.Params.Add(ParamDef.FromDb(dbEquipTypeParam));
										dataRequest.Requests.Add(requestDef);
									}
								}
								return dataRequest;
							}
						case DsEquipTaskSetDataStageEnum.ReadParams: {
								dataRequest = new TsRequestContent();
								// Unlike ReadSettings, this stage takes the group connection
								// straight from the session and adds the SIP account only when one
								// is set.
								dataRequest.GroupConnections.Add(this.Equip.Session.GroupConnection);
								if (this.Equip.Session.SipAccount != null)
									dataRequest.SipAccounts.Add(this.Equip.Session.SipAccount);
								dataRequest.Equips.Add(equip.EquipDef);
								dataRequest.CommandType = TransportServiceCommandEnum.Read;

								// Reads the current value of every target parameter, so the write
								// stage can convert the new value into the unit the device
								// reports.
								foreach (var setDataItem in this.SetDataItems) {
									dataRequest.Params.Add(setDataItem.ParamDef);

									var requestDef = new RequestDef();
									requestDef.EquipId = equip.EquipDef.Id;
									requestDef.ParamId = setDataItem.ParamDef.Id;
									requestDef.RequestType = RequestTypeEnum.Read;
									requestDef.Properties = RequestPropertiesEnum.IgnoreSecurity;
									dataRequest.Requests.Add(requestDef);
								}
								// This only happens when SetDataItems is empty.
								if (dataRequest.Requests.Count == 0) {
									this.Complete(ErrorEnum.NotOccured);
									return null;
								}
								return dataRequest;
							}
						case DsEquipTaskSetDataStageEnum.WriteParams: {
								dataRequest = new TsRequestContent();
								dataRequest.GroupConnections.Add(this.Equip.Session.GroupConnection);
								if (this.Equip.Session.SipAccount != null)
									dataRequest.SipAccounts.Add(this.Equip.Session.SipAccount);
								dataRequest.Equips.Add(equip.EquipDef);
								dataRequest.CommandType = TransportServiceCommandEnum.Write;

								foreach (var setDataItem in this.SetDataItems) {
									// Only items the read stage left with Error UnknownError are
									// written; items that already failed are left out of the
									// request.
									if (setDataItem.Error == ErrorEnum.UnknownError) {
										dataRequest.Params.Add(setDataItem.ParamDef);
										var requestDef = new RequestDef();
										requestDef.EquipId = equip.EquipDef.Id;
										requestDef.ParamId = setDataItem.ParamDef.Id;
										requestDef.RequestType = RequestTypeEnum.Write;
										requestDef.Properties = RequestPropertiesEnum.IgnoreSecurity;
										// Converts the source value into the unit read back from
										// the device. Value and ValueWrite both receive the
										// converted text.
										var setDataValue = setDataItem.Value.ConvertMeasureUnit(setDataItem.ReadValue.MeasureUnit);
										requestDef.Value = requestDef.ValueWrite = setDataValue.ToString();
										// The unit type is sent only when a real unit is known,
										// otherwise null.
										requestDef.MeasureUnitType = setDataValue.MeasureUnit != null && setDataValue.MeasureUnit.Type != MeasureUnitTypeEnum.None ? setDataValue.MeasureUnit.Type : (MeasureUnitTypeEnum?)null;
										dataRequest.Requests.Add(requestDef);
									}
								}

								if (dataRequest.Requests.Count == 0) {
									this.Complete(ErrorEnum.NotOccured);
									return null;
								}
								return dataRequest;
							}
						}
					} catch {
						var message = string.Format("Ошибка при формировании запроса для прибора Id={0}", equip.EquipDef.Id);
						Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", message);
					}

					break;
				}
			}
			return null;
		}

		internal override void ProcessResponse(in VspContentResponse dataResponse, in CancellationToken cancellationToken)
		{
			// In the three working stages, a reply is accepted only while RequestId is still set.
			// In any other stage, or after RequestId was cleared, the task fails with
			// ResponseIdNotFound.
			var requestIdEquals = false;
			switch (this.Stage) {
				case DsEquipTaskSetDataStageEnum.ReadSettings:
				case DsEquipTaskSetDataStageEnum.ReadParams:
				case DsEquipTaskSetDataStageEnum.WriteParams:
					requestIdEquals = this.RequestId != null;
					break;
			}
			if (!requestIdEquals) {
				this.Complete(ErrorEnum.ResponseIdNotFound);
				return;
			}

			var typedResponseContent = dataResponse as TsResponseContentBase;
			if (typedResponseContent == null) {
				this.Complete(ErrorEnum.ResponseNotTypified);
				return;
			}

			var errorCode = dataResponse.Error;
			var equip = this.Equip;

			// All response handling runs under a write lock on the equipment session, honouring
			// the cancellation token.
			using (LockTicket.Create(equip.Session.Locker, LockTypeEnum.Write, cancellationToken)) {
				switch (this.Stage) {
					case DsEquipTaskSetDataStageEnum.ReadSettings: {
						var response = (TsResponseContentBase)dataResponse;
						if (response.Responses.Count == 0) {
							this.Complete(ErrorEnum.DataResponseEmpty);
							return;
						}
						// The first per-parameter result above Ok overrides the transport-level
						// error code.
						var result = response.Responses.FirstOrDefault(c => (int)c.Result > (int)ErrorEnum.Ok);
						if (result != null)
							errorCode = result.Result;
						if (errorCode != ErrorEnum.Ok) {
							this.Complete(errorCode);
							return;
						}

						// The driver absorbs the replies and may queue further settings requests.
						// While any remain, another ReadSettings round follows.
						equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(this.EquipSettingProcessInfo, response.Responses);
						if (this.EquipSettingProcessInfo.Requests.Count > 0) {
							this.SetStage(DsEquipTaskSetDataStageEnum.ReadSettings);
							return;
						}

						using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists)))
						using (var uow = db.CreateUnitOfWork()) {
							// The device's reported Version must resolve to this driver's type
							// code, otherwise the settings are treated as belonging to another
							// type.
							if (equip.Driver.EquipTypeInfo.Code != EquipTypeHelper.GetEquipTypeByVersion(equip.EquipDef.Settings["Version"], equip.Driver.EquipTypeInfo.SearchGroup, equip.Driver.EquipTypeInfo)) {
								this.Complete(ErrorEnum.EquipPollSettingsIsEmpty_Type);
								return;
							}
							// The configured serial number must match the one read from the
							// device, either as is or with a "(1)" or "(2)" suffix appended.
							if (!(EquipTypeInfo.EqualSerialNumbers(equip.Driver.EquipTypeInfo.SerialNumberType, equip.EquipDef.SerialNumber, (string)equip.EquipDef.Settings.TempData["SerialNumber"])
								|| EquipTypeInfo.EqualSerialNumbers(equip.Driver.EquipTypeInfo.SerialNumberType, equip.EquipDef.SerialNumber, (string)equip.EquipDef.Settings.TempData["SerialNumber"] + "(1)")
								|| EquipTypeInfo.EqualSerialNumbers(equip.Driver.EquipTypeInfo.SerialNumberType, equip.EquipDef.SerialNumber, (string)equip.EquipDef.Settings.TempData["SerialNumber"] + "(2)"))) {
								this.Complete(ErrorEnum.EquipPollSettingsIsEmpty_Type);
								return;
							}
							// Settings are saved and committed before the last-poll time and the
							// success message are updated.
							EquipSettingsInfo.SaveEquipSettings(uow, equip.EquipDef.Id, equip.Driver.EquipTypeInfo, equip.EquipDef.Settings);
							uow.CommitChanges();

							Program.ServiceCore.UpdateLastPollDataEquipSettings(equip.EquipDef.Id, Program.ServiceCore.SystemTimeOffset, db);
							Program.ServiceCore.UpdateMessage(uow, SystemMessageObject.FromEquip(equip.EquipDef.Id), SystemMessageCode.FromEnum(PollDataMessageEnum.ReadEquipSettingsSucc), ErrorEnum.Ok);
						}

						this.SetStage(DsEquipTaskSetDataStageEnum.ReadParams);

						break;
					}
					case DsEquipTaskSetDataStageEnum.ReadParams: {
						// The task stays in ReadParams and only refreshes its transaction time,
						// without completing.
						if (errorCode == ErrorEnum.NotStartedFromService) {
							this.UpdateLastTransaction();
							return;
						}
						// An Ok reply with no results counts as empty. If no result is one worth
						// saving, a result shared by all responses becomes the error; mixed
						// results count as empty.
						if (errorCode == ErrorEnum.Ok) {
							if (typedResponseContent.Responses.Count == 0)
								errorCode = ErrorEnum.DataRequestResultsIsEmpty;
							else if (!typedResponseContent.Responses.Any(c => DsEquipTaskPollCurrent.CurrentResultsForSave.Contains(c.Result))) {
								if (typedResponseContent.Responses.All(c => c.Result == typedResponseContent.Responses[0].Result))
									errorCode = typedResponseContent.Responses[0].Result;
								else
									errorCode = ErrorEnum.DataRequestResultsIsEmpty;
							}
						}
						if (errorCode != ErrorEnum.Ok) {
							this.Complete(errorCode);
							return;
						}

						// Each item is matched to its reply by parameter id. Values[0] holds the
						// value and an optional non-blank Values[1] names its unit. A parse error
						// or a non-Ok result is recorded on the item.
						foreach (var setDataItem in this.SetDataItems) {
							var requestDef = typedResponseContent.Responses.FirstOrDefault(it => it.ParamId == setDataItem.ParamDef.Id);
							if (requestDef == null) {
								setDataItem.Error = ErrorEnum.ResponseByParamIdNotFound;
							}
							else if (requestDef.Result == ErrorEnum.Ok) {
								var responseData = ResponseData.Parse(requestDef);
								MeasureUnitInfo measureUnit = null;
								if (responseData.Values.Length > 1 && !StringHelper.IsNullOrWhiteSpace(responseData.Values[1])) {
									measureUnit = MeasureUnitHelper.FindMeasureUnit(responseData.Values[1], false);
								}
								setDataItem.ReadValue = MeasureValue.Parse(responseData.Values[0], measureUnit, null);
								if ((int)setDataItem.ReadValue.Error > 0) {
									setDataItem.Error = setDataItem.ReadValue.Error;
								}
							}
							else {
								setDataItem.Error = requestDef.Result;
							}
						}

						// The task moves on even when some items failed; those items are simply
						// left out of the write request.
						this.SetStage(DsEquipTaskSetDataStageEnum.WriteParams);
						break;
					}
					case DsEquipTaskSetDataStageEnum.WriteParams: {
						// Uses the same result validation as the read stage. A failure skips
						// storage and only completes the task with the error.
						if (errorCode == ErrorEnum.Ok) {
							if (typedResponseContent.Responses.Count == 0)
								errorCode = ErrorEnum.DataRequestResultsIsEmpty;
							else if (!typedResponseContent.Responses.Any(c => DsEquipTaskPollCurrent.CurrentResultsForSave.Contains(c.Result))) {
								if (typedResponseContent.Responses.All(c => c.Result == typedResponseContent.Responses[0].Result))
									errorCode = typedResponseContent.Responses[0].Result;
								else
									errorCode = ErrorEnum.DataRequestResultsIsEmpty;
							}
						}
						if (errorCode == ErrorEnum.Ok) {
							// Opens the connection with SchemaOnly, unlike the other connections
							// in this class.
							using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaOnly))) {
								// The first successful write also records the device's poll start
								// time, both in memory and in the database.
								var lastPollStartTime = equip.LastPollDataStartTime;
								if (lastPollStartTime == null) {
									equip.LastPollDataStartTime = Program.ServiceCore.SystemTimeOffset.LocalDateTime;
									Program.ServiceCore.UpdateLastPollDataStartTime(equip.EquipDef.Id, equip.LastPollDataStartTime.Value, db);
								}

								using (var sessionBag = db.CreateSessionBag<UnitOfWork, UnitOfWork>()) {
									var spDataCurrentValParamsClass = VspDataHelper.CreateSpDataCurrentClass(sessionBag.SessionSpData.Dictionary);
									// Makes sure the archive table for cold-water set data exists
									// before any rows are created.
									db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", spDataCurrentValParamsClass, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.SetDataColdWater);

									var requests = typedResponseContent.Responses.Where(c => c.ResponseTime != null).ToArray();
									// The latest response time becomes the shared poll time; for
									// example, responses stamped t1 and t2 with t2 later give t2.
									// With no timestamps, the current UTC time is used.
									var pollTimeUtc = requests.Length != 0 ? requests.Max(c => (DateTimeOffset)c.ResponseTime).UtcDateTime : DateTime.UtcNow;

									var spPollCurrentList = new List<DbTable_CurVal_ParamsBase>();
									var pollType = PollDataTypeEnum.None;
									// A row is created for every item, including items that failed
									// earlier. Only items still marked UnknownError take their
									// result from the write reply.
									foreach (var setDataItem in this.SetDataItems) {
										RequestDef requestDef = null;
										if (setDataItem.Error == ErrorEnum.UnknownError) {
											requestDef = typedResponseContent.Responses.FirstOrDefault(it => it.ParamId == setDataItem.ParamDef.Id);
											setDataItem.Error = requestDef != null ? requestDef.Result : ErrorEnum.ResponseByParamIdNotFound;
										}

										var spPollCurrent = (DbTable_CurVal_ParamsBase)spDataCurrentValParamsClass.CreateObject(sessionBag.SessionSpData);
										spPollCurrent.Key.EquipId = equip.EquipDef.Id;
										// The key time goes through LimitAsCurrentTS, while
										// TimeUtc keeps the item's own response time when one is
										// present.
										spPollCurrent.Key.PollTimeUtc = VspCommonHelper.LimitAsCurrentTS(pollTimeUtc);
										spPollCurrent.Key.EquipTypeParamId = setDataItem.ParamDef.Id;
										spPollCurrent.Key.ChannelNumber = setDataItem.ChannelNumber;
										spPollCurrent.TimeUtc = requestDef != null ? requestDef.ResponseTime?.UtcDateTime ?? pollTimeUtc : pollTimeUtc;
										spPollCurrent.PollDataType = (int)setDataItem.PollDataType;
										spPollCurrent.Error = (int)(setDataItem.Error != ErrorEnum.RequestToDriverFailed ? setDataItem.Error : errorCode);
										// Collects the poll-type flags of all items, which selects
										// the statistics to refresh below.
										pollType |= setDataItem.PollDataType;

										// A value and unit are stored only for items whose write
										// succeeded.
										if (setDataItem.Error == ErrorEnum.Ok) {
											var responseData = ResponseData.Parse(requestDef);
											MeasureUnitInfo measureUnit = null;
											if (responseData.Values.Length > 1 && !StringHelper.IsNullOrWhiteSpace(responseData.Values[1])) {
												measureUnit = MeasureUnitHelper.FindMeasureUnit(responseData.Values[1], false);
											}
											spPollCurrent.Value = responseData.Values[0];
											if (measureUnit != null)
												spPollCurrent.MeasureUnit = (int)measureUnit.Type;
										}

										spPollCurrentList.Add(spPollCurrent);
									}

									// All rows are committed in one batch before the statistics
									// read them.
									sessionBag.SessionSpData.CommitChanges();

									// For each current poll type, an existing cached statistic is
									// extended with the new rows and replaced only if it changed.
									// Otherwise a new statistic is built from the database table.
									foreach (var pollType_ in VspCommonHelper.GetEnumUsedFlagValues(PollDataCommonHelper.GetCurrents(pollType))) {
										var currentStatistic = Program.ServiceCore.GetCurrentStatistic(equip.EquipDef.Id, pollType_);
										if (currentStatistic != null) {
											if (currentStatistic.AppendFromRows(sessionBag, spPollCurrentList, out var currentStatistic_)) {
												Program.ServiceCore.UpdateCurrentStatistic(equip.EquipDef.Id, currentStatistic_);
											}
										}
										else {
											currentStatistic = PollDataCurrentStatistic.CollectFromDbTable(sessionBag, equip.EquipDef.Id, pollType_);
											Program.ServiceCore.UpdateCurrentStatistic(equip.EquipDef.Id, currentStatistic);
										}
									}

									Program.ServiceCore.UpdateLastEquipPollDataSource(db, equip.EquipDef.Id, PollDataSourceEnum.Polling);
								}
							}
						}

						// The task completes with the final error code in both cases, Ok after
						// storage or the validation error.
						this.Complete(errorCode);
						return;
					}
				}
			}
		}

	}
}
