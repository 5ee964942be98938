/*
 * A background worker polls the outbox store once a second for .asl and then .aspdl log files. It
 * parses each file into system messages and moves it to the parsed or unknown folder. Files are
 * processed oldest first, by the timestamp in their name. The ParseAslFile and ParseAspdlFile
 * methods post adapter-group messages, then their *Equip counterparts post device messages plus
 * measure-scheme messages from MakeMeasureSchemeData. All of this goes through one unit of work
 * per batch. A file that is still locked stays in place and is retried on the next pass. Start and
 * Stop hold a write lock so running and aborting never interleave.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService {

	internal class FileMessageParserTask {
		/// <summary>
		/// Recursive lock taken in write mode by Start and Stop only; the worker loop itself runs
		/// without it.
		/// </summary>
		readonly VspLockerSlim Locker = new VspLockerSlim(nameof(FileMessageParserTask), LockRecursionPolicy.SupportsRecursion);
		VspThread Worker { get; set; }

		#region Construct and Destruct

		/// <summary>
		/// Only wires the thread name and handlers; nothing runs until Start is called.
		/// </summary>
		internal FileMessageParserTask() {
			Worker = new VspThread();
			Worker.ThreadName = "FileMessageParser";
			Worker.Work += Worker_Work;
			Worker.Complete += Worker_Complete;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Cancellation is the expected way to end, so it is logged at debug level; any other
		/// completion is logged as an error together with e.Error.
		/// </summary>
		void Worker_Complete(object sender, VspThreadCompleteEventArgs e) {
			if (e.IsCanceled) {
				Program.Log.Write(VspLogMessageType.Debug, $"Остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
			} else {
				Program.Log.Write(VspLogMessageType.Error, $"Внеплановая остановка задачи \"{Worker.ThreadName}\".", e.Error, true);
			}
		}

		/// <summary>
		/// The worker receives no argument; the token is what ends the loop in Worker_Work through
		/// e.Cancel.
		/// </summary>
		internal void Start(CancellationToken cancellationToken) {
			using (LockTicket.Create(Locker, LockTypeEnum.Write)) {
				Worker.Run(null, cancellationToken);
			}
		}

		internal void Stop() {
			using (LockTicket.Create(Locker, LockTypeEnum.Write)) {
				Worker.Abort();
			}
		}
		
		/// <summary>
		/// Reads the creation time from the part of the file name before the first '+', which must
		/// match the exact format with seven fractional-second digits. It returns null when there
		/// is no '+' or the prefix does not parse, and the caller then treats the file as unknown.
		/// </summary>
		private DateTime? GetTimeCreateFromName(string file) {
			var name = Path.GetFileName(file);
			var index = name.IndexOf('+');
			if (index == -1) {
				return null;
			}
			if (!DateTime.TryParseExact(name.Substring(0, index), "yyyy-MM-dd-HH-mm-ss-fffffff", VspGlobal.CultureRu, System.Globalization.DateTimeStyles.None, out DateTime time)) {
				return null;
			}
			return time;
		}

		/// <summary>
		/// Polling loop: each pass handles the .asl files and then the .aspdl files of the outbox,
		/// then sleeps. It runs until cancellation is requested.
		/// </summary>
		private void Worker_Work(object sender, VspThreadWorkEventArgs e) {
			// Null until the first pass, so the watchdog line is written immediately on start.
			uint? tickWatchDog = null;
			while (!e.Cancel) {
				// After that, the watchdog line is logged at most once every 60000 tick units.
				if (!tickWatchDog.HasValue || VspCommonHelper.GetTickCountDiff(tickWatchDog.Value) >= 60000) {
					tickWatchDog = VspCommonHelper.GetTickCount();
					Program.Log.Write(VspLogMessageType.Debug, $"Watch dog service: \"{Worker.ThreadName}\".");
				}
				try {
					// The path is resolved on every pass, so a missing directory simply skips the
					// pass until it appears.
					var path = VspGlobal.GetPath(VspPathEnum.Outbox, VspPathStoreEnum.AslSt);
					if (Directory.Exists(path)) {
						// The listing is taken as an array snapshot, so files arriving during the
						// pass wait for the next one.
						var filePaths = Directory.EnumerateFiles(path, "*.asl", SearchOption.TopDirectoryOnly).ToArray();
						var parsedFiles = new List<string>();
						var unknownFiles = new List<string>();

						// Each file is paired with the time parsed from its name, so ordering and
						// classification use a single parse.
						var query = filePaths
						   .Select(it => new Tuple<string, DateTime?>(it, GetTimeCreateFromName(it)))
						   .ToArray();
						// Timestamped files are sorted ascending so older events reach the
						// database before newer ones; files without a parsable name go to the
						// unknown list.
						filePaths = query.Where(it => it.Item2 != null).OrderBy(it => it.Item2.Value).Select(it => it.Item1).ToArray();
						unknownFiles.AddRange(query.Where(it => it.Item2 == null).Select(it => it.Item1));

						if (filePaths.Length > 0) {
							// One connection and one unit of work serve the whole batch.
							// SchemaAlreadyExists means the schema must already be present.
							using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists))) {
								using (var uow = db.CreateUnitOfWork(false)) {
									foreach (var filePath in filePaths) {
										// Three outcomes. True means parsed. False with isUnknown
										// means moved to the unknown folder. False without
										// isUnknown means a locked file, which is left where it is
										// and retried.
										if (ParseAslFile(uow, filePath, out var isUnknown)) {
											parsedFiles.Add(filePath);
										} else if (isUnknown) {
											unknownFiles.Add(filePath);
										}
									}
								}
							}

							// Files are moved only after the database scope has been disposed.
							foreach (var filePath in parsedFiles) {
								FileParserTask.ReplaceFile(filePath, VspPathEnum.ParsedFile);
							}
							foreach (var filePath in unknownFiles) {
								FileParserTask.ReplaceFile(filePath, VspPathEnum.UnknownFile);
							}
						}

						// Same sequence for .aspdl files, with fresh lists so the .asl results are
						// not moved twice.
						filePaths = Directory.EnumerateFiles(path, "*.aspdl", SearchOption.TopDirectoryOnly).ToArray();
						parsedFiles = new List<string>();
						unknownFiles = new List<string>();

						query = filePaths
						   .Select(it => new Tuple<string, DateTime?>(it, GetTimeCreateFromName(it)))
						   .ToArray();
						filePaths = query.Where(it => it.Item2 != null).OrderBy(it => it.Item2.Value).Select(it => it.Item1).ToArray();
						unknownFiles.AddRange(query.Where(it => it.Item2 == null).Select(it => it.Item1));

						if (filePaths.Length > 0) {
							using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists))) {
								using (var uow = db.CreateUnitOfWork(false)) {
									foreach (var filePath in filePaths) {
										if (ParseAspdlFile(uow, filePath, out var isUnknown)) {
											parsedFiles.Add(filePath);
										} else if (isUnknown) {
											unknownFiles.Add(filePath);
										}
									}
								}
							}

							foreach (var filePath in parsedFiles) {
								FileParserTask.ReplaceFile(filePath, VspPathEnum.ParsedFile);
							}
							foreach (var filePath in unknownFiles) {
								FileParserTask.ReplaceFile(filePath, VspPathEnum.UnknownFile);
							}
						}
					}
				} catch (Exception exc) {
					// Cancellation exceptions are rethrown so the thread can stop. Any other error
					// is logged and the loop continues with the next pass.
					if (VspCommonHelper.IsCancelException(exc, e)) { throw; }
					Program.Log.Write(VspLogMessageType.Error, "Ошибка в FileMessageParserTask.", exc, true);
				}
				// Sleep is skipped once cancel is requested, so shutdown is not delayed by up to a
				// second.
				if (!e.Cancel) {
					e.Thread.Sleep(1000);
				}
			}
		}

		/// <summary>
		/// Parses an .aspdl file. The first row's flags become messages on the adapter group, and
		/// the remaining rows go to ParseAspdlFileEquip. isUnknown is set on every failure except a
		/// lock error.
		/// </summary>
		private bool ParseAspdlFile(UnitOfWork session, string filePath, out bool isUnknown) {
			isUnknown = false;
			// lockError tells a busy file apart from an unreadable one when the load returns
			// nothing usable.
			var res = SpdSwLogFile.LoadFromFile(filePath, out var lockError);
			if (res != null && res.SysInfo != null && res.LogInfo != null) {
				try {
					// The group is looked up by the AspS adapter type, this service's system node
					// and the adapter id stored in the file; the first match is used.
					var group = ConnectionTypeHelper.FindAdapterConnections(session, ConnectionAdapterGroupEnum.AspS, Program.ServiceCore.SystemNode.Id, null, res.SysInfo.Id).FirstOrDefault();
					if (group == null) {
						Program.Log.Write(VspLogMessageType.Debug, $"Не найдена группа AdapterId - {res.SysInfo.Id}. Разбор файла {filePath}");
						isUnknown = true;
						return false;
					}

					var listEquipData = new List<UpdateMessageData>();
					// Only row 0 carries group-level flags. ParseAspdlFileEquip starts from row 1.
					if (res.LogInfo.Rows.Count > 0) {
						var row = res.LogInfo.Rows[0];
						// Bits are tested on the reversed byte sequence of the row's flags.
						var flags = row.CurrentFlags.Reverse().ToArray();
						// Only the first SwValues.Count bits are examined, and each set bit i
						// becomes a Set message with code FromSpd(i).
						for (short i = 0; i < SpdHelper.SwValues.Count; i++) {
							var status = SystemMessageStatusEnum.Reset;
							if (SystemMessageHelper.HasBit(flags, i)) {
								status = SystemMessageStatusEnum.Set;
							}
							if (status != SystemMessageStatusEnum.Reset) {
								listEquipData.Add(new UpdateMessageData(SystemMessageObject.FromGroupConnection(group.Id), SystemMessageCode.FromSpd(i), status) {
									TimeReceivedUtc = res.TimeReceivedUtc,
									TimeEvent = row.SysDateTime,
									SourceType = SystemMessageSourceTypeEnum.FileAsp
								});
							}
						}
					}

					// Group messages are posted before equipment parsing. If equipment parsing
					// fails, these updates remain in the unit of work while the file is still
					// marked unknown.
					Program.ServiceCore.UpdateMessages(session, listEquipData);

					if (!ParseAspdlFileEquip(session, res, filePath, group)) {
						isUnknown = true;
						return false;
					}

					Program.Log.Write(VspLogMessageType.Debug, $"Файл успешно разобран: {filePath}");
					return true;
				} catch (Exception exc) {
					if (VspCommonHelper.IsCancelException(exc)) { throw; }
					Program.Log.Write(VspLogMessageType.Debug, $"Ошибка при разборе файла: {filePath}");
					isUnknown = true;
					return false;
				}
			} else {
				// A failed load that is not a lock error means the file is unreadable, so it is
				// sent to unknown.
				if (!lockError) {
					Program.Log.Write(VspLogMessageType.Debug, $"Ошибка при разборе файла: {filePath}");
					isUnknown = true;
					return false;
				}

				// Файл будет занят архиватором
				Program.Log.Write(VspLogMessageType.Debug, $"Файл занят, или не найден: {filePath}");
				// Returning false without isUnknown leaves the file in the outbox for the next
				// pass.
				return false;
			}
		}

		/// <summary>
		/// Produces device messages for an .aspdl file according to the driver type in its header.
		/// None succeeds with no messages. SpdBlock needs the matching device registered in the
		/// group. Any other type is rejected as unsupported.
		/// </summary>
		private bool ParseAspdlFileEquip(UnitOfWork session, SpdSwLogFile logfile, string filePath, DbGroupConnection group) {
			var equipTypeCode = (EquipTypeCodeEnum)logfile.SysInfo.DriverType;
			switch (equipTypeCode) {
				case EquipTypeCodeEnum.None:
					// пустой драйвер
					return true;
				case EquipTypeCodeEnum.SpdBlock:
					// All devices of the group are loaded, then filtered in memory by type code;
					// the first match is taken.
					var dbEquip = group.Session.Query<DbEquip>().Where(it => it.GroupConnectionId == group).ToArray().FirstOrDefault(e => e.EquipTypeId.Code == (int)equipTypeCode);
					if (dbEquip == null) {
						// не зарегистрирован на сервере, не добавляем
						Program.Log.Write(VspLogMessageType.Debug, $"Не найден прибор. Разбор файла {filePath}");
						return false;
					}

					var listEquipData = new List<UpdateMessageData>();
					// Starts at row 1 because row 0 was already used for the group messages. Every
					// bit of each row is checked, for example 2 flag bytes give bits 0 to 15.
					for (int i = 1; i < logfile.LogInfo.Rows.Count; i++) {
						var row = logfile.LogInfo.Rows[i];
						var flags = row.CurrentFlags.Reverse().ToArray();
						for (short j = 0; j < flags.Length * 8; j++) {
							var status = SystemMessageStatusEnum.Reset;
							if (SystemMessageHelper.HasBit(flags, j)) {
								status = SystemMessageStatusEnum.Set;
							}
							if (status != SystemMessageStatusEnum.Reset) {
								listEquipData.Add(new UpdateMessageData(SystemMessageObject.FromEquip(dbEquip.Id), SystemMessageCode.FromSpd(j), status) {
									TimeReceivedUtc = logfile.TimeReceivedUtc,
									TimeEvent = row.SysDateTime,
									SourceType = SystemMessageSourceTypeEnum.FileAsp
								});
							}
						}
					}
					// Scheme-level messages are derived from the device messages and posted in the
					// same call.
					listEquipData.AddRange(MakeMeasureSchemeData(listEquipData, dbEquip, EquipTypeHelper.FindEquipType(equipTypeCode)));

					Program.ServiceCore.UpdateMessages(session, listEquipData);
					return true;
			}

			Program.Log.Write(VspLogMessageType.Debug, $"Неподдерживаемый тип прибора - {equipTypeCode}. Разбор файла {filePath}");
			return false;
		}

		/// <summary>
		/// Parses an .asl file in the same way as ParseAspdlFile, but uses the Assv adapter type
		/// and per-row signal bytes. Device flags are handled by ParseAslFileEquip.
		/// </summary>
		private bool ParseAslFile(UnitOfWork session, string filePath, out bool isUnknown) {
			isUnknown = false;
			var res = AssvSwLogFile.LoadFromFile(filePath, out var lockError);
			if (res != null && res.SysInfo != null && res.LogInfo != null) {
				try {
					var group = ConnectionTypeHelper.FindAdapterConnections(session, ConnectionAdapterGroupEnum.Assv, Program.ServiceCore.SystemNode.Id, null, res.SysInfo.Id).FirstOrDefault();
					if (group == null) {
						Program.Log.Write(VspLogMessageType.Debug, $"Не найдена группа AdapterId - {res.SysInfo.Id}. Разбор файла {filePath}");
						isUnknown = true;
						return false;
					}

					System.Collections.ObjectModel.ReadOnlyCollection<string> values;
					SystemMessageTypeEnum systemMessageGroup;
					// An Ias device type selects the AssvIas message group and the SwValues2
					// labels; everything else uses AssvRas and SwValues1.
					if (res.SysInfo.DeviceType.HasFlag(AssvDeviceTypeEnum.Ias)) {
						systemMessageGroup = SystemMessageTypeEnum.AssvIas;
						values = AssvHelper.SwValues2;
					} else {
						systemMessageGroup = SystemMessageTypeEnum.AssvRas;
						values = AssvHelper.SwValues1;
					}

					var listEquipData = new List<UpdateMessageData>();
					// Rows are walked from last to first. Each row contributes 8 signal bits.
					for (int i = res.LogInfo.Rows.Count - 1; i >= 0; i--) {
						var row = res.LogInfo.Rows[i];
						for (short j = 0; j < 8; j++) {
							// Slots labelled as a reserve line carry no signal and are skipped.
							if (values[j] == "Резервная строка") {
								continue;
							}
							var status = SystemMessageStatusEnum.Reset;
							// A message is produced only when a bit is both currently on and
							// marked as changed in the same row.
							if (SystemMessageHelper.HasBit(row.CurrentSignals, j) && SystemMessageHelper.HasBit(row.ChangeSignals, j)) {
								status = SystemMessageStatusEnum.Set;
							}
							if (status != SystemMessageStatusEnum.Reset) {
								listEquipData.Add(new UpdateMessageData(SystemMessageObject.FromGroupConnection(group.Id), new SystemMessageCode(systemMessageGroup, j), status) {
									TimeReceivedUtc = res.TimeReceivedUtc,
									TimeEvent = row.SysDateTime,
									SourceType = SystemMessageSourceTypeEnum.FileAsp
								});
							}
						}
					}

					Program.ServiceCore.UpdateMessages(session, listEquipData);

					if (!ParseAslFileEquip(session, res, filePath, group)) {
						isUnknown = true;
						return false;
					}

					Program.Log.Write(VspLogMessageType.Debug, $"Файл успешно разобран: {filePath}");
					return true;
				} catch (Exception exc) {
					if (VspCommonHelper.IsCancelException(exc)) { throw; }
					Program.Log.Write(VspLogMessageType.Debug, $"Ошибка при разборе файла: {filePath}");
					isUnknown = true;
					return false;
				}
			} else {
				if (!lockError) {
					Program.Log.Write(VspLogMessageType.Debug, $"Ошибка при разборе файла: {filePath}");
					isUnknown = true;
					return false;
				}

				// Файл будет занят архиватором
				Program.Log.Write(VspLogMessageType.Debug, $"Файл занят, или не найден: {filePath}");
				return false;
			}
		}

		/// <summary>
		/// Turns the device flags of an .asl file into messages for the registered device. It
		/// validates the whole file first, then resolves the device and its type, then maps every
		/// changed bit through the driver description. Any unmapped bit rejects the file.
		/// </summary>
		private bool ParseAslFileEquip(UnitOfWork session, AssvSwLogFile logfile, string filePath, DbGroupConnection group) {
			var driverCode = AssvHelper.GetReprealCode(logfile.SysInfo.DriverType);
			// These driver codes have no device flags to parse, so the file counts as parsed with
			// no device messages.
			if (driverCode == ReprealCodeEnum.None || driverCode == ReprealCodeEnum.Supervisor) {
				// РПДО-1, пустой драйвер
				return true;
			}

			AssvDriverInfo driver;
			// Without a driver description the bit meanings are unknown, so the file is rejected.
			if (!AssvHelper.DriversByDriverType.TryGetValue((int)driverCode, out driver)) {
				Program.Log.Write(VspLogMessageType.Debug, $"Не найдено описание драйвера DriverType - {logfile.SysInfo.DriverType}. Разбор файла {filePath}");
				return false;
			}

			// Every row is checked before any message is built. The header bit length must equal
			// the driver's mask byte count, and each row's change and current flags must both have
			// that length. Any mismatch rejects the whole file.
			foreach (var row in logfile.LogInfo.Rows) {
				if (logfile.LogInfo.Header.bitlen != driver.iEqNumMaskBytes || row.ChangeFlags.Length != row.CurrentFlags.Length || row.ChangeFlags.Length != logfile.LogInfo.Header.bitlen) {
					Program.Log.Write(VspLogMessageType.Debug, $"Ошибка длины битовых флагов. Разбор файла {filePath}");
					return false;
				}
			}

			DbEquip dbEquip = null;
			EquipTypeInfo equipTypeInfo = null;
			// Candidate device types for this driver; if there are none, dbEquip stays null and
			// the file is rejected below.
			var equipTypeInfoMakers = EquipTypeHelper.GetPossibleEquipTypeInfos(driverCode);
			if (equipTypeInfoMakers != null && equipTypeInfoMakers.Length > 0) {
				// When the first candidate is one of these types, the device is matched by that
				// type code alone. Otherwise it is matched by type code together with the
				// candidate's default bus address.
				if (equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.KEDR || 
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IVKE ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PUZ || 
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.BR300 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.MTZ2000 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PersonalNotice ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.BMRZ ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IES ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SpectrumModule3 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IES5 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA100 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IKA49 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IKA ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IGSM ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IVV40 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IVV4 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.MMR5R ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.MMR8 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.KPD4 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.LineSensor ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.LTC ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.MARS ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.EXP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SBI ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IPTV ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IDelFa ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.GPSDSP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IRMS ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IPAS ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IRD ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.WSN ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IKSPR ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.LTCv2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA118 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA119 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA203 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA138 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA220 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IES6 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IOP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP04 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IPE ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP03 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP03Cl ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA138m ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.ISOT ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IMO ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IDIG ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.CDA ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA122 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA138d ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA134 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IES7 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA137 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZA205 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP02 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.ISOT2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.ISOT3 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IOPSh ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.MMR8BSh ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PG ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IVP4 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IVP6 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP03m ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.UO ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IZC ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IPP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.AutoRANG ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IKA149 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IGK ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP03K ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.IEP04m ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.EKIP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.CEP ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.RS485 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.DSR ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarHeatMeter_V8 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarHeatMeter_V9 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.STREAMLUX_SLS_720F ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTReceiver ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTWaterMeter_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.TSRV_024M_New ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarRegistar_6K_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarRegistar_3K_V2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarRegistar_10_16K_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.TSRV_043_New ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.STREAMLUX_SLD_850 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarWaterMeterStandart ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarWaterMeterRS485 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.TSRV_044_LITE ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarWaterMeterMini_V1 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarWaterMeterMini_V2 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SevenKT_442 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SevenKT_240 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SevenKT_444 ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.SevenKT_442_old ||
					equipTypeInfoMakers[0].Code == EquipTypeCodeEnum.PulsarHeatMeterStandart
					) {
					// All devices of the group are loaded, then the first with the first
					// candidate's type code is taken.
					dbEquip = group.Session.Query<DbEquip>().Where(it => it.GroupConnectionId == group).ToArray().FirstOrDefault(e =>
						e.EquipTypeId.Code == (int)equipTypeInfoMakers[0].Code
						);
				} else {
					// Any candidate whose type code and default bus address both match the device
					// is accepted.
					dbEquip = group.Session.Query<DbEquip>().Where(it => it.GroupConnectionId == group).ToArray().FirstOrDefault(e => equipTypeInfoMakers.Any(et =>
						e.BusAddress == et.EquipTypeInfo.DefaultBusAddress &&
						e.EquipTypeId.Code == (int)et.Code)
					);
				}
			}
			if (dbEquip == null) {
				// не зарегистрирован на сервере, не добавляем
				Program.Log.Write(VspLogMessageType.Debug, $"Не найден прибор. Разбор файла {filePath}");
				return false;
			}
			// The device type description is needed below to check that each event group exists
			// for this device.
			if (!EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code, out equipTypeInfo)) {
				// не зарегистрирован тип прибора, не добавляем
				Program.Log.Write(VspLogMessageType.Debug, $"Не найден тип прибора EquipTypeCode {dbEquip.EquipTypeId.Code}. Разбор файла {filePath}");
				return false;
			}

			var listEquipData = new List<UpdateMessageData>();
			// Rows are walked from last to first, over all bitlen * 8 bits, with the same
			// current-and-changed rule as the group signals.
			for (int i = logfile.LogInfo.Rows.Count - 1; i >= 0; i--) {
				var row = logfile.LogInfo.Rows[i];
				for (short j = 0; j < logfile.LogInfo.Header.bitlen * 8; j++) {
					var status = SystemMessageStatusEnum.Reset;
					if (SystemMessageHelper.HasBit(row.CurrentFlags, j) && SystemMessageHelper.HasBit(row.ChangeFlags, j)) {
						status = SystemMessageStatusEnum.Set;
					}
					if (status != SystemMessageStatusEnum.Reset) {
						// A changed bit with no driver event rejects the whole file unless its
						// status is AuxiliaryChange.
						if (!driver.SwValues.TryGetValue(j, out var eqEvent)) {
							if (status != SystemMessageStatusEnum.AuxiliaryChange) {
								// в логе битовые флаги длиннее, чем описано в конфигурации прибора - это нормально для old IES, IEP, итд.
								Program.Log.Write(VspLogMessageType.Debug, $"Не найдено событие АССВ. DriverType - {logfile.SysInfo.DriverType}, Number {j}. Разбор файла {filePath}");
								return false;
							}
						} else if (!eqEvent.Skip) {
							// An event without a device group or with number -1 has no device
							// counterpart, so the file is rejected.
							if (eqEvent.Group == null || eqEvent.Number == -1) {
								if (status != SystemMessageStatusEnum.AuxiliaryChange) {
									// в драйвере указано обозначение события прибора,
									// но на самом деле этого события у прибора нет
									Program.Log.Write(VspLogMessageType.Debug, $"В событии АССВ не указано событие прибора. DriverType - {logfile.SysInfo.DriverType}, Number {j}. Разбор файла {filePath}");
									return false;
								}
							} else if (!equipTypeInfo.EquipEventGroups.ContainsKey(eqEvent.Group)) {
								if (status != SystemMessageStatusEnum.AuxiliaryChange) {
									Program.Log.Write(VspLogMessageType.Debug, $"Не найдена группа событий. EquipTypeCode - {dbEquip.EquipTypeId.Code}, EquipEventGroup {eqEvent.Group}. Разбор файла {filePath}");
									return false;
								}
							} else {
								listEquipData.Add(new UpdateMessageData(SystemMessageObject.FromEquip(dbEquip.Id), SystemMessageCode.FromEquipEvent(eqEvent.Group, eqEvent.Number), status) {
									TimeReceivedUtc = logfile.TimeReceivedUtc,
									TimeEvent = row.SysDateTime,
									SourceType = SystemMessageSourceTypeEnum.FileAsp
								});
							}
						}
					}
				}
			}
			
			// Scheme messages are appended after all rows so they are posted together with the
			// device messages.
			listEquipData.AddRange(MakeMeasureSchemeData(listEquipData, dbEquip, equipTypeInfo));

			Program.ServiceCore.UpdateMessages(session, listEquipData);
			return true;
		}

		#endregion

		#region Helper

		/// <summary>
		/// Builds measure-scheme messages from device messages and returns a new list without
		/// changing the input. It returns an empty list when no input message is Set or the feature
		/// is disabled. For each measure scheme bound to the device, it loads the scheme, its
		/// parameters, the event groups in use and the event formulas. Each Set message whose event
		/// is in a used group yields one Set message per resulting meaning, with the source's times
		/// and source type.
		/// </summary>
		internal static List<UpdateMessageData> MakeMeasureSchemeData(List<UpdateMessageData> listEquipData, DbEquip dbEquip, EquipTypeInfo equipTypeInfo) {
			if (!listEquipData.Any(it => it.Status == SystemMessageStatusEnum.Set)) {
				// В блоке нет событий, которые меняются
				return new List<UpdateMessageData>();
			}

			var session = dbEquip.Session;
			var details = Program.ServiceCore.SystemAnalysisCommonProperties;
			// The global analysis setting can switch off all scheme events.
			if (!details.EnableEquipToSchemeEvents) {
				return new List<UpdateMessageData>();
			}

			var listResult = new List<UpdateMessageData>();

			// Only schemes whose node equipment is this device are considered, and each is handled
			// independently.
			var measureSchemes = session.Query<DbMeasureScheme>().Where(it => it.NodeEquipId.EquipId == dbEquip).ToArray();
			for (int i = 0; i < measureSchemes.Length; i++) {
				var measureScheme = measureSchemes[i];
				var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
				var dbMeasureParams = SchemeHelper.LoadMeasureSchemeParams(measureScheme, schemeInfo);
				var usedEquipEventGroups = SchemeHelper.GetUsedEquipEventGroups(equipTypeInfo, null, measureScheme.EquipSystemNumber, dbMeasureParams);

				var measureSchemeEventFormulas = SchemeEventDef.LoadFromDb(measureScheme, usedEquipEventGroups, dbMeasureParams);

				// Seasons are loaded only for system types that have them; null means the Static
				// season is used for every message.
				var measureSchemeSeasons = SchemeHelper.IsHaveSeasons(schemeInfo.SystemType) ?
					session.Query<DbMeasureSchemeSeason>().Where(it => it.MeasureSchemeId == measureScheme).ToArray() : null;

				foreach (var equipData in listEquipData) {
					var selectedSeason = SeasonTypeEnum.Static;
					if (measureSchemeSeasons != null && equipData.TimeEvent.HasValue) {
						// The season is chosen from a zero-length range at the event time.
						selectedSeason = SeasonInfo.GetReportSeasons(measureSchemeSeasons, new TimeRange(equipData.TimeEvent.Value, equipData.TimeEvent.Value));
					}

					// A set so that duplicate meanings from one event produce only one message.
					var schemeEventMeanings = new HashSet<SchemeEventMeaning>();
					if (equipData.Status == SystemMessageStatusEnum.Set &&
						equipTypeInfo.EquipEventGroups.TryGetValue(equipData.Code.EventGroup, out var equipEventGroup) &&
						usedEquipEventGroups.Contains(equipEventGroup) &&
						equipEventGroup.EquipEvents.TryGetValue((int)equipData.Code.Code, out var equipEvent)) {

						schemeEventMeanings.AddRange(SchemeHelper.GetSchemeEventMeanings(equipEvent, measureSchemeEventFormulas, selectedSeason));
					}

					if (schemeEventMeanings.Count > 0) {
						schemeEventMeanings.ForEach(schemeEventMeaning => {
							listResult.Add(new UpdateMessageData(SystemMessageObject.FromMeasureScheme(measureScheme.Id), SystemMessageCode.FromSchemeEvent(schemeEventMeaning), SystemMessageStatusEnum.Set) {
								TimeReceivedUtc = equipData.TimeReceivedUtc,
								TimeEvent = equipData.TimeEvent,
								SourceType = equipData.SourceType
							});
						});
					}
				}
			}

			return listResult;
		}

		#endregion
	}
}
