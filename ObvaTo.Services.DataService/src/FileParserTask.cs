/*
 * Parses one data file on a background worker thread, stores what it holds in the database, and
 * then moves the file into a backup or error folder. An instance is built either from an
 * archive-poll task part, which supplies the open stream and receives the result code, or from a
 * bare path that this class opens itself. Start runs the worker, and the worker calls ParseFile.
 * ParseFile loads the file through an adapter and calls SaveEquipSettings for each piece of
 * equipment. For each of its archive tables it then calls SaveEquipArchive followed by
 * MakeEquipPresent, which may in turn call MakeMeasureSchemeData. The static helpers rethrow
 * cancellation and turn every other exception into a log entry plus an error code or null, so
 * callers branch on return values; table and current statistics are read from and published back
 * to Program.ServiceCore.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Guardant;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Holds one file to parse and the worker thread that parses it; the static members are also
    /// usable without an instance.
    /// </summary>
    internal class FileParserTask
    {
        /// <summary>
        /// Used for the thread name, for choosing the adapter, for reading an equipment id from the
        /// file name, and as the source that is moved after parsing.
        /// </summary>
        internal string FilePath { get; private set; }
        /// <summary>
        /// Null in standalone mode. When set, ParseFile reads its DataFile stream, leaves that
        /// stream open, and reports the result code through Complete.
        /// </summary>
        internal DsEquipTaskPollArchivePart EquipTaskPart { get; private set; }
        /// <summary>
        /// Created once in Init; both Start and Stop act on this instance.
        /// </summary>
        internal VspThread Worker { get; private set; }

        /// <summary>
        /// Task-part mode: the path is copied from the part, so both properties describe the same
        /// file.
        /// </summary>
        internal FileParserTask(DsEquipTaskPollArchivePart equipTaskPart)
        {
            this.EquipTaskPart = equipTaskPart;
            this.FilePath = this.EquipTaskPart.FilePath;
            Init();
        }

        /// <summary>
        /// Standalone mode: EquipTaskPart stays null, so ParseFile opens and closes the file
        /// itself.
        /// </summary>
        internal FileParserTask(string filePath)
        {
            this.FilePath = filePath;
            Init();
        }

        /// <summary>
        /// Shared by both constructors so the handler is attached before Start can run the thread;
        /// the path in the thread name makes each parser's thread identifiable.
        /// </summary>
        private void Init()
        {
            Worker = new VspThread() { ThreadName = @"File Parser: " + FilePath, Priority = ThreadPriority.BelowNormal };
            Worker.Work += Worker_Work;
        }

        public void Start()
        {
            // Runs the worker, whose Work event invokes Worker_Work and so ParseFile.
            Worker.Run();
        }

        public void Stop()
        {
            // The worker's cancellation token reaches ParseFile only at the license read; every
            // catch in this class rethrows exceptions that IsCancelException classifies as
            // cancellation, so they are not logged as errors.
            Worker.Abort(true);
        }

        /// <summary>
        /// The boolean from ParseFile is discarded, because ParseFile itself reports to the task
        /// part and moves the file.
        /// </summary>
        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            try
            {
                ParseFile(e.CancellationToken);
            }
            catch (Exception ex)
            {
                // Cancellation goes back to the worker unlogged; any other failure is only logged
                // and the thread ends normally.
                if (VspCommonHelper.IsCancelException(ex, e)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в File Parser", ex, true);
            }
        }

        /// <summary>
        /// Moves the file into the data-store folder of the given kind under its original name,
        /// creating the folder first if it is missing, and returns true on success or false after
        /// logging.
        /// </summary>
        internal static bool ReplaceFile(string filePath, VspPathEnum vspPath)
        {
            try //для защиты от ошибок доступа к папке
            {
                string folderPath = VspGlobal.GetPath(vspPath, VspPathStoreEnum.Data);
                if (!Directory.Exists(folderPath)) Directory.CreateDirectory(folderPath);
                // Only the file name is kept, so a file named a.dat lands as a.dat directly inside
                // the target folder, whatever its source directory.
                string newFilePath = VspUtils.CombinePath(folderPath, Path.GetFileName(filePath));
                // File.Move throws when the destination already exists, so an earlier file with
                // the same name sends this call into the catch below.
                File.Move(filePath, newFilePath);
                return true;
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, string.Format("Ошибка в ReplaceFile {0}. Разбор файла {1}", (int)vspPath, filePath), ex, true);
                // On any failure the source is deleted instead, so an unmovable file is not left
                // where it was found; ParseFile ignores the boolean result.
                FileHelper.TryDelete(filePath); //т.к. файла может не быть, в журнал не записываем
                return false;
            }
        }

        /// <summary>
        /// Writes an archive table through PollDataHelper.SaveArchive, then optionally recollects
        /// the natural-table statistic and records the poll data source; lookTime comes from the
        /// statistic recollection and stays null when that step is skipped or fails.
        /// </summary>
        internal static ErrorEnum SaveEquipArchive(VspDatabase database, EquipDef equipDef, ArchiveTable archiveTable, bool allowUpdateTableStatistic, PollDataSourceEnum pollDataSource, out DateTime? lookTime)
        {
            // Assigned before anything else because an out parameter must be set on every return
            // path, including the early error returns.
            lookTime = null;
            try
            {
                //либо все сохраняем, либо ничего
                var error = PollDataHelper.SaveArchive(database, equipDef, archiveTable);
                if (error != ErrorEnum.Ok)
                {
                    Program.Log.Write(VspLogMessageType.Error, error.GetDescription());
                    return error;
                }
                else
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Архив сохранен");

                    if (allowUpdateTableStatistic)
                    {
                        // The cached natural statistic is passed in as the base from which the new
                        // one is collected.
                        var oldStatistic = Program.ServiceCore.GetEquipTableStatistic(equipDef.Id, archiveTable.TableInfoBag.TableInfo, ArchiveTableTypeEnum.Natural);
                        // A null result means collection failed and has already been logged; the
                        // method then logs a generic internal error and returns before the poll
                        // data source is updated.
                        if (CollectAndUpdateTableStatistic(database, equipDef.Id, archiveTable.TableInfoBag, ArchiveTableTypeEnum.Natural, oldStatistic, out lookTime) == null)
                        {
                            Program.Log.Write(VspLogMessageType.Error, ErrorEnum.ServerInternalError.GetDescription());
                            return error;
                        }
                    }

                    // Unknown means no source is recorded; ParseFile always passes File here.
                    if (pollDataSource != PollDataSourceEnum.Unknown)
                    {
                        Program.ServiceCore.UpdateLastEquipPollDataSource(database, equipDef.Id, pollDataSource);
                    }

                    return ErrorEnum.Ok;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в SaveEquipArchive.", ex, true);
                return ErrorEnum.AdvServerInternalError;
            }
        }

        /// <summary>
        /// Saves a table of current values; SaveCurrent reports through flags which current data
        /// types were written, and each written type then gets its own statistic refresh.
        /// </summary>
        internal static ErrorEnum SaveEquipCurrent(VspDatabase database, EquipDef equipDef, System.Data.DataTable dataTable, bool allowUpdateTableStatistic, PollDataSourceEnum pollDataSource)
        {
            try
            {
                //либо все сохраняем, либо ничего

                ErrorEnum error;
                PollDataTypeEnum pollDataTypeEnum;
                error = PollDataHelper.SaveCurrent(database, equipDef, dataTable, out pollDataTypeEnum);
                if (error != ErrorEnum.Ok)
                {
                    Program.Log.Write(VspLogMessageType.Error, error.GetDescription());
                    return error;
                }
                else
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Данные наборов сохранены");

                    if (allowUpdateTableStatistic && pollDataTypeEnum.HasAnyCurrent())
                    {
                        // Each set flag is handled separately, so a save that wrote two current
                        // types leads to two CollectAndUpdateCurrentStatistic calls; the first
                        // null result stops the loop, leaving later types unrefreshed and the poll
                        // data source unchanged.
                        foreach (var currentDataType in pollDataTypeEnum.GetCurrents().GetEnumUsedFlagValues())
                        {
                            if (CollectAndUpdateCurrentStatistic(database, equipDef.Id, currentDataType) == null)
                            {
                                Program.Log.Write(VspLogMessageType.Error, ErrorEnum.CurrentsMakePresentError.GetDescription());
                                return error;
                            }
                        }
                    }

                    // As in SaveEquipArchive, Unknown means the last poll source is not changed.
                    if (pollDataSource != PollDataSourceEnum.Unknown)
                    {
                        Program.ServiceCore.UpdateLastEquipPollDataSource(database, equipDef.Id, pollDataSource);
                    }
                }

                return ErrorEnum.Ok;
            }
            catch (Exception ex)
            {                
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в SaveEquipCurrent.", ex, true);
                return ErrorEnum.CurrentMakePresentError;
            }
        }

        /// <summary>
        /// Builds the processed ("present") data from an equipment's natural archive table. It uses
        /// both the natural and the present statistic snapshots, and starts from a time that also
        /// takes the table's earliest loaded row into account.
        /// </summary>
        internal static ErrorEnum MakeEquipPresent(VspDatabase database, EquipDef equipDef, ArchiveTable archiveTable, bool allowUpdateTableStatistic, DateTime? makePresentLookTimeStart)
        {
            try
            {
                // A direct lookup by type code, unlike the null-checked FindEquipType in
                // MakeMeasureSchemeData; a failed lookup ends in the catch below and yields
                // ArchiveMakePresentError.
                EquipTypeInfo equipType = EquipTypeHelper.EquipTypeMakers[equipDef.EquipTypeCode].EquipTypeInfo;

                var baseArchiveDbTableStatistic = Program.ServiceCore.GetEquipTableStatistic(equipDef.Id, archiveTable.TableInfoBag.TableInfo, ArchiveTableTypeEnum.Natural);
                var stabilDbTableStatistic = Program.ServiceCore.GetEquipTableStatistic(equipDef.Id, archiveTable.TableInfoBag.TableInfo, ArchiveTableTypeEnum.Present);
                bool isMakePresentError;
                DateTime? lookTime = makePresentLookTimeStart;

                // Only a non-empty table has a first timestamp; an empty table keeps the start
                // time exactly as passed in.
                if (archiveTable.Rows.Count > 0)
                {
                    ArchiveTimeStamp firstArchiveDate = archiveTable.Rows.Min(c => c.TimeStamp);
                    // The passed start is combined with the earliest row time through
                    // MinFromExists, so processing can begin at the oldest row just loaded.
                    lookTime = lookTime.MinFromExists(firstArchiveDate.Time);
                }

                // isMakePresentError is an extra outcome separate from the returned code, and it
                // is checked below.
                ErrorEnum error = PollDataHelper.MakePresent(database, equipType, equipDef.Id, archiveTable.TableInfoBag, lookTime, baseArchiveDbTableStatistic, stabilDbTableStatistic, true, out isMakePresentError);
              
                if (error != ErrorEnum.Ok)
                {                    
                    Program.Log.Write(VspLogMessageType.Error, error.GetDescription());
                    return error;
                }
                else
                {
                    Program.Log.Write(VspLogMessageType.Debug, "Архив обработан");

                    // The present statistic is recollected and measure-scheme data is recomputed
                    // only when MakePresent set isMakePresentError and statistic updates are
                    // allowed.
                    if (isMakePresentError && allowUpdateTableStatistic)
                    {
                        DateTime? statLookTime;
                        var updatedStatistic = CollectAndUpdateTableStatistic(database, equipDef.Id, archiveTable.TableInfoBag, ArchiveTableTypeEnum.Present, stabilDbTableStatistic, out statLookTime);
                        // A null statistic has already been logged; the method then skips the
                        // measure-scheme step and returns.
                        if (updatedStatistic == null)
                        {
                            Program.Log.Write(VspLogMessageType.Error, ErrorEnum.ServerInternalError.GetDescription());
                            return error;
                        }

                        // The statistic's look time is merged in the same way before being passed
                        // on; the measure-scheme result code is not checked here.
                        lookTime = lookTime.MinFromExists(statLookTime);
                        MakeMeasureSchemeData(database, equipDef, lookTime, archiveTable.TableInfoBag.TableInfo.GetArchiveType(), updatedStatistic);
                    }

                    return ErrorEnum.Ok;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в MakeEquipPresent.", ex, true);
                return ErrorEnum.ArchiveMakePresentError;
            }
        }

        /// <summary>
        /// Resolves the equipment type and its table for the given archive type, failing with
        /// CommonMakeError if either is missing. It then computes data for every measure scheme
        /// attached to this equipment, first for the given archive type and then for each other
        /// archive type linked to it through a total integrator.
        /// </summary>
        internal static ErrorEnum MakeMeasureSchemeData(VspDatabase database, EquipDef equipDef, DateTime? makePresentLookTimeStart, ArchiveTypeEnum archiveType, PollDataTableStatistic equipTableStatistic)
        {
            try
            {
                //для всех схем составов данного прибора выполняем расчет агрегационных, базовых (если указано), 3-часовых - 1-м и 24-часовых - 2-м

                EquipTypeInfo equipType = EquipTypeHelper.FindEquipType(equipDef.EquipTypeCode);
                if (equipType == null) return ErrorEnum.CommonMakeError;

                var equipTable = equipType.FindArchiveTable(archiveType);
                if (equipTable == null) return ErrorEnum.CommonMakeError;

                //определим, нужно ли выполнять расчет баз (для полинтегральных 3-часовых и 24-часовых)
                HashSet<ArchiveTypeEnum> intergalArchiveTypesOrder = new HashSet<ArchiveTypeEnum>();

                // Collects each other archive type whose table lists this equipment's table among
                // its total-integrator partners; the set holds each type at most once.
                foreach (var currArchiveType in PollDataCommonHelper.ArchiveTypesAtPollOrder)
                {
                    // The type being processed is excluded, so the secondary loop below never
                    // repeats the main calculation.
                    if (currArchiveType == archiveType) continue;

                    var currArchiveTable = equipType.FindArchiveTable(currArchiveType);
                    // Types without a table on this equipment are skipped, so every type later
                    // added to the set has a table, and FindArchiveTable on it below returns
                    // non-null.
                    if (currArchiveTable == null) continue;

                    foreach (var anotherArchiveTable in equipType.FindAnotherTablesWithTotalIntegrator(currArchiveTable))
                    {
                        if (anotherArchiveTable == equipTable)
                        {
                            intergalArchiveTypesOrder.Add(currArchiveType);
                            // One matching table is enough to include the type, so the search
                            // stops at the first match.
                            break;
                        }
                    }
                }

                // The session bag lives for the whole calculation, so the loaded schemes and their
                // related objects stay usable in both loops.
                using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                {
                    //загружаем схемы и связанные объекты
                    ErrorEnum error = ErrorEnum.Ok;

                    // Schemes with no node equipment link are excluded before the equipment id is
                    // compared.
                    var measureSchemes = (from c in bag.SessionSpDef.Query<DbMeasureScheme>() where c.NodeEquipId != null && c.NodeEquipId.EquipId.Id == equipDef.Id select c).ToList();
                    if (measureSchemes.Count > 0)
                    {
                        // Several measure schemes can share one scheme object, so each scheme's
                        // file is loaded only once, keyed by that scheme object.
                        Dictionary<DbScheme, SchemeInfo> schemeInfoCache = new Dictionary<DbScheme, SchemeInfo>();
                        foreach (var measureScheme in measureSchemes)
                        {
                            if (!schemeInfoCache.ContainsKey(measureScheme.SchemeId))
                            {
                                schemeInfoCache[measureScheme.SchemeId] = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                            }
                        }

                        foreach (var measureScheme in measureSchemes)
                        {
                            // The per-scheme statistic is taken for the same archive type as the
                            // equipment statistic passed in.
                            MeasureSchemeTableStatistic measureSchemeTableStatistic = Program.ServiceCore.GetMeasureSchemeTableStatistic(measureScheme.Id, archiveType);

                            //СЧ - основной
                            ErrorEnum currError = ErrorEnum.Ok;
                            bool isError;
                            // All schemes are processed even after a failure, but only the first
                            // error is returned: if scheme A succeeds, B fails with X and C fails
                            // with Y, the result is X.
                            if ((currError = PollDataHelper.MakeMeasureSchemeData(database, measureScheme, schemeInfoCache[measureScheme.SchemeId], archiveType, equipTableStatistic, measureSchemeTableStatistic, makePresentLookTimeStart, true, out isError)) != ErrorEnum.Ok
                                && error == ErrorEnum.Ok)
                            {
                                error = currError;
                            }

                            //СЧ - с другими 3-часовыми и 24-часовыми - для проинтегрированных базовых
                            foreach (var currArchiveType in intergalArchiveTypesOrder)
                            {
                                var equiCurrTable = equipType.FindArchiveTable(currArchiveType);
                                // Secondary passes read the present statistic of the linked table
                                // from ServiceCore instead of using the statistic passed in.
                                var currEquipTableStatistic = Program.ServiceCore.GetEquipTableStatistic(equipDef.Id, equiCurrTable, ArchiveTableTypeEnum.Present);
                                var currMeasureSchemeTableStatistic = Program.ServiceCore.GetMeasureSchemeTableStatistic(measureScheme.Id, currArchiveType);

                                bool currIsError;
                                // These passes use a null start time and their results and error
                                // flags are ignored, so they never change the returned code.
                                PollDataHelper.MakeMeasureSchemeData(database, measureScheme, schemeInfoCache[measureScheme.SchemeId], currArchiveType, currEquipTableStatistic, currMeasureSchemeTableStatistic, null, false, out currIsError);
                            }
                        }
                    }

                    return error;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в MakeMeasureSchemeData.", ex, true);
                return ErrorEnum.ArchiveMakePresentError;
            }
        }

        /// <summary>
        /// Collects a fresh statistic from the database table, starting from the old snapshot,
        /// publishes it to ServiceCore, and returns it; null signals failure, and callers test for
        /// it.
        /// </summary>
        internal static PollDataTableStatistic CollectAndUpdateTableStatistic(VspDatabase database, int equipId, TableInfoBag tableInfoBag, ArchiveTableTypeEnum archiveTableTypeEnum, PollDataTableStatistic pollDataTableStatisticOld, out DateTime? lookTime)
        {
            try
            {
                using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                {
                    PollDataTableStatistic pollDataTableStatistic = PollDataTableStatistic.CollectFromDbTable(bag, tableInfoBag, archiveTableTypeEnum, equipId, pollDataTableStatisticOld, out lookTime);
                    Program.ServiceCore.UpdateEquipTableStatistic(equipId, pollDataTableStatistic, true);

                    return pollDataTableStatistic;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в UpdateTableStatistic.Archive", ex, true);
                // The out value is set again here because the exception may have left it
                // unassigned; callers get a null time together with a null statistic.
                lookTime = null;
                return null;
            }
        }

        /// <summary>
        /// Current-values counterpart of CollectAndUpdateTableStatistic: it collects, publishes,
        /// and returns the statistic, or returns null after logging.
        /// </summary>
        internal static PollDataCurrentStatistic CollectAndUpdateCurrentStatistic(VspDatabase database, int equipId, PollDataTypeEnum pollDataType)
        {
            try
            {
                using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                {
                    PollDataCurrentStatistic currentStatistic = PollDataCurrentStatistic.CollectFromDbTable(bag, equipId, pollDataType);
                    Program.ServiceCore.UpdateCurrentStatistic(equipId, currentStatistic, true);

                    return currentStatistic;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в UpdateTableStatistic.Current", ex, true);
                return null;
            }
        }

        /// <summary>
        /// Copies the serial number and the driver's type code into the equipment's EquipDef before
        /// delegating, because the lookup uses both. The delegate may also write the resolved Id
        /// into that same EquipDef, and ParseFile relies on this for the archive saves that follow.
        /// </summary>
        internal static ErrorEnum SaveEquipSettings(VspDatabase database, AsdvEquip equip, bool autoCreateEquips)
        {
            equip.EquipDef.SerialNumber = equip.SerialNumber;
            equip.EquipDef.EquipTypeCode = equip.Driver.EquipTypeInfo.Code;

            return SaveEquipSettings(database, equip.EquipDef, autoCreateEquips);
        }

        /// <summary>
        /// Finds the database record for the definition, or creates one when allowed. It rejects
        /// duplicate serial numbers and equipment owned by another server node, writes the resolved
        /// Id back into equipDef, and then stores the settings merged with the last saved ones.
        /// </summary>
        internal static ErrorEnum SaveEquipSettings(VspDatabase database, EquipDef equipDef, bool autoCreateEquips, GroupConnectionDef groupConnectionDef = null, int? userId = null)
        {
            try
            {                
                using (var uow = database.CreateUnitOfWork())
                {
                    // Looked up by type code before the record search, because FindEquips and the
                    // creation branch both need the maker.
                    EquipTypeInfoMaker equipTypeMaker = EquipTypeHelper.EquipTypeMakers[equipDef.EquipTypeCode];

                    List<DbEquip> dbEquips;
                    // A nonzero Id must match an existing record exactly; an Id of zero means the
                    // record is searched for by serial number and type.
                    if (equipDef.Id != 0)
                    {
                        DbEquip dbEquip = uow.GetObjectByKey<DbEquip>(equipDef.Id, true);
                        if (dbEquip == null)
                        {
                            Program.Log.Write(VspLogMessageType.Warning, string.Format("Не найдено описание прибора с Id {0} (код типа {1})", equipDef.Id, (int)equipDef.EquipTypeCode));
                            return ErrorEnum.UnknownEquipDefId;
                        }
                        dbEquips = new List<DbEquip>();
                        dbEquips.Add(dbEquip);
                    }
                    else
                    {
                        // This search may return no records, one record, or several, and each case
                        // is handled below.
                        dbEquips = EquipTypeHelper.FindEquips(uow, equipDef.SerialNumber, equipTypeMaker);
                    }

                    if (dbEquips.Count == 0)
                    {
                        // Without auto-creation, unknown equipment is only logged at debug level
                        // and reported with this code.
                        if (!autoCreateEquips)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, string.Format("Не найдено описание прибора с серийным номером {0} (код типа {1})", equipDef.SerialNumber, (int)equipDef.EquipTypeCode));
                            return ErrorEnum.OldestEquipSettingMoreThanCurrent;
                        }

                        // Explicit connection details are copied field by field; the optional SIP
                        // account, modem pool and modem references are set only when their ids are
                        // present.
                        var dbGroupConnection = new DbGroupConnection(uow);                        
                        if (groupConnectionDef != null)
                        {
                            dbGroupConnection.SystemNodeId = uow.GetObjectByKey<DbSystemNode>(groupConnectionDef.SystemNodeId, true);
                            dbGroupConnection.Type = (int)groupConnectionDef.Type;
                            dbGroupConnection.Name = groupConnectionDef.Name;
                            dbGroupConnection.IsAlone = groupConnectionDef.IsAlone;
                            dbGroupConnection.ComPortName = groupConnectionDef.ComPortName;
                            dbGroupConnection.ComSpeed = groupConnectionDef.ComSpeed;

                            if (groupConnectionDef.SipAccountId != null) dbGroupConnection.SipAccountId = uow.GetObjectByKey<DbSipAccount>(groupConnectionDef.SipAccountId.Value, true);
                            if (groupConnectionDef.ModemPoolId != null) dbGroupConnection.ModemPoolId = uow.GetObjectByKey<DbModemPool>(groupConnectionDef.ModemPoolId.Value, true);
                            if (groupConnectionDef.ModemId != null) dbGroupConnection.ModemId = uow.GetObjectByKey<DbModem>(groupConnectionDef.ModemId.Value, true);

                            dbGroupConnection.RxDelay = groupConnectionDef.RxDelay;
                            dbGroupConnection.TimeOut = groupConnectionDef.TimeOut;
                        }
                        else
                        {
                            // The fallback connection is local, alone, bound to this server's
                            // system node, named after the equipment type, and uses COM1 at 115200
                            // with RxDelay 200 and TimeOut 3.
                            dbGroupConnection.SystemNodeId = uow.GetObjectByKey<DbSystemNode>(Program.ServiceCore.SystemNode.Id, true);
                            dbGroupConnection.Type = (int)(ConnectionTypeEnum.Local);
                            dbGroupConnection.Name = equipTypeMaker.Name;
                            dbGroupConnection.IsAlone = true;
                            dbGroupConnection.ComPortName = "COM1";
                            dbGroupConnection.ComSpeed = 115200;
                            dbGroupConnection.RxDelay = 200;
                            dbGroupConnection.TimeOut = 3;
                        }

                        var dbEquip = new DbEquip(uow);
                        dbEquip.GroupConnectionId = dbGroupConnection;
                        // First throws when no equipment type row has this code; the catch then
                        // returns AdvServerInternalError.
                        dbEquip.EquipTypeId = uow.Query<DbEquipType>().First(c => c.Code == (int)equipDef.EquipTypeCode);
                        dbEquip.Name = equipTypeMaker.Name;
                        dbEquip.BusAddress = equipTypeMaker.EquipTypeInfo.DefaultBusAddress;
                        dbEquip.SerialNumber = equipDef.SerialNumber;                        
                        // Creation and last-edit times are set to the same UTC instant from the
                        // service clock.
                        dbEquip.TimeCreateUtc = dbEquip.TimeLastEditUtc = Program.ServiceCore.SystemTimeOffset.UtcDateTime;
                        if (userId != null) dbEquip.UserIdLastEdit = uow.GetObjectByKey<DbUser>(userId.Value, true);

                        if (EquipTypeHelper.BusAddressEqualsSerialNumberEquipTypes.Contains(equipTypeMaker.Code))
                        {
                            // For the listed types, the serial number replaces the default bus
                            // address; a non-numeric serial makes int.Parse throw before the
                            // commit below, so no new rows are committed.
                            dbEquip.BusAddress = int.Parse(equipDef.SerialNumber);
                        }

                        // Added so that dbEquips[0] below refers to the new record.
                        dbEquips.Add(dbEquip);
                        // The new connection and equipment are committed before settings are saved
                        // against them.
                        uow.CommitChanges();
                    }
                    else
                    {
                        if (dbEquips.Count > 1)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, string.Format("Найдено несколько описаний прибора с серийным номером {0} (код типа {1})", equipDef.SerialNumber, (int)equipDef.EquipTypeCode));
                            return ErrorEnum.DuplicateEquipSerialNumber;
                        }

                        //запрещено обрабатывать и загружать настройки на чужой прибор
                        if (dbEquips[0].GroupConnectionId != null && dbEquips[0].GroupConnectionId.SystemNodeId.Id != Program.ServiceCore.SystemNode.Id)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, string.Format("Прибор с серийным номером {0} (код типа {1}) принадлежит другому экземпляру сервера", equipDef.SerialNumber, (int)equipDef.EquipTypeCode));
                            return ErrorEnum.EquipOwnedByAnotherServerInstance;
                        }
                    }

                    // Writes the resolved Id back into the caller's definition; later archive
                    // saves use equipDef.Id.
                    if (equipDef.Id != dbEquips[0].Id)
                    {
                        equipDef.Id = dbEquips[0].Id;
                    }

                    // With no settings in the file, nothing more is written and Ok is still
                    // returned.
                    if (equipDef.Settings.Count > 0)
                    {
                        // The last stored settings, if any, are copied into the incoming set
                        // before it is saved, in a second commit separate from any record
                        // creation.
                        EquipSettingsInfo old = EquipSettingsInfo.LoadEquipSettingsLast(uow, equipDef.Id);
                        if (old != null) old.CopyTo(equipDef.Settings, false);

                        EquipSettingsInfo.SaveEquipSettings(uow, equipDef.Id, equipTypeMaker.EquipTypeInfo, equipDef.Settings);
                        uow.CommitChanges();
                    }
                }

                return ErrorEnum.Ok;
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в SaveEquipSettings.", ex, true);
                return ErrorEnum.AdvServerInternalError;
            }
        }

        //возвращает признак успешности разбора, если ошибка, то возвращает в ошибке причину
        private bool ParseFile(CancellationToken ct)
        {
            // The error starts as Unknown and ends as Ok, a load or save error, or an exception
            // code. It drives the log message, the task-part completion, and which folder the file
            // is moved to.
            var error = ErrorEnum.Unknown;
            // Declared outside the try so the catch can tell whether a stream was obtained and the
            // finally can close it.
            FileStream file = null;
            try
            {               
                // In task-part mode the part owns the stream; in standalone mode FileShare.None
                // makes the open fail while another process holds the file, which the catch
                // reports as FileBusyLoadedAdapter.
                if (EquipTaskPart != null) //как часть задания на загрузку файлов
                    file = EquipTaskPart.DataFile;
                else //отдельное задание на загрузку файла
                    file = new FileStream(FilePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
                
                // An empty file skips license, adapter and database work and is reported as
                // AdvFileEmpty.
                if (file.Length > 0)
                {
                    VspLicense license;
                    // The license is read under a ticket that is released right after; the
                    // cancellation token is passed here.
                    using (var ticket = Program.ServiceCore.LicenseBag.Read(ref ct))
                    {
                        license = ticket.Object.License;
                    }

                    var adapterFile = AdapterHelper.GetAdapterFile(FilePath);
                    // The equipment id comes from the file name; zero means the name carries no
                    // id, and the binding step below is then skipped.
                    var equipId = AdapterHelper.GetEquipIdFromNameFile(FilePath);

                    if (adapterFile == null)
                    {
                        error = ErrorEnum.FileNotFoundLoadedAdapter;
                    }
                    else
                    {
                        // The adapter writes to the service log during Load.
                        adapterFile.Log = Program.Log;

                        // A separate database connection is created for each file and disposed
                        // when parsing ends.
                        using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource)), DataLayerTypeEnum.Transient, CachedTableCollection.Default))
                        {
                            CommonProperties commonProperties;

                            using (var db = database.CreateSession())
                            {
                                // The shared properties are captured once, so every piece of
                                // equipment in the file uses the same AutoCreateEquips flag.
                                commonProperties = Program.ServiceCore.SystemCommonProperties;

                                error = adapterFile.Load(db, license, file);

                                // Binding applies only when the file name gives an id, exactly one
                                // piece of equipment was loaded, and its definition Id is zero;
                                // with a null EquipDef, the null-conditional comparison is false
                                // and nothing happens.
                                if (equipId != 0 && adapterFile.Equips.Count == 1)
                                {
                                    if (adapterFile.Equips[0].EquipDef?.Id == 0) //для ревизоров опрашиваемый прибор может быть не определен
                                    {
                                        var equip = db.GetObjectByKey<DbEquip>(equipId, true);
                                        if (equip != null)
                                        {
                                            //если тип и серийный номер совпадают с указанными, то связываем данные загружаемого файла с прибором
                                            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                                            // The id is assigned only when the stored record's
                                            // type and serial number match the loaded settings;
                                            // otherwise SaveEquipSettings later searches by serial
                                            // number.
                                            if (equipType != null && EquipTypeInfo.CheckEqualTypeAndSerialNumber(equipType,
                                                    EquipDef.FromDb(equip, false), adapterFile.Equips[0].EquipDef.Settings) ==
                                                ErrorEnum.Ok)
                                                adapterFile.Equips[0].EquipDef.Id = equipId;
                                        }
                                    }
                                }
                            }

                            // A failed Load skips all saving, but the file is still completed and
                            // moved below according to that error.
                            if (error == ErrorEnum.Ok)
                            {
                                foreach (var equip in adapterFile.Equips)
                                {
                                    // Equipment without a driver is skipped; the SaveEquipSettings
                                    // overload reads the driver's type code.
                                    if (equip.Driver != null)
                                    {
                                        //поместили файл в базу данных
                                        var equipError = SaveEquipSettings(database, equip, commonProperties.AutoCreateEquips);

                                        // A failure on one piece of equipment does not stop the
                                        // others; only the first error is kept.
                                        if (equipError == ErrorEnum.Ok)
                                        {
                                            foreach (var table in equip.ArchiveTables)
                                            {
                                                // An empty used span is replaced with the span that
                                                // the equipment type derives from the equipment's
                                                // settings, so the archive save works on a defined
                                                // range.
                                                if (table.TableInfoBag.UsedSpan == ArchiveTimeSpan.Empty)
                                                {
                                                    table.TableInfoBag = new TableInfoBag(table.TableInfoBag.TableInfo, table.TableInfoBag.TableInfo.EquipTypeInfo.GetTableSpan(equip.EquipDef.Settings, table.TableInfoBag.TableInfo));
                                                }

                                                //1. архивные данные
                                                var error1 = SaveEquipArchive(database, equip.EquipDef, table, true, PollDataSourceEnum.File, out var lookTime);
                                                if (error1 == ErrorEnum.Ok)
                                                {
                                                    //2. обработка архива
                                                    MakeEquipPresent(database, equip.EquipDef, table, true, lookTime);
                                                }
                                                else if (error == ErrorEnum.Ok)
                                                {
                                                    // Only the first error is kept: if table 1 fails
                                                    // with X and table 2 with Y, the file is reported
                                                    // with X.
                                                    error = error1;
                                                }

                                                //Разбор СЧ теперь в MakePresent                                                
                                            }
                                        }
                                        else if (error == ErrorEnum.Ok)
                                        {
                                            error = equipError;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    error = ErrorEnum.AdvFileEmpty;
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex)) throw;
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в ParseFile.", ex, true);

                // A null stream means it was never obtained, for example because the file was
                // locked, which gives the busy code; otherwise the failure is attributed to the
                // adapter.
                if (file != null)
                    error = ErrorEnum.ExceptionFileLoadedAdapter;
                else
                    error = ErrorEnum.FileBusyLoadedAdapter;
            }
            finally
            {
                //закрываем файл
                if (EquipTaskPart == null && file != null)
                {
                    // Only a stream opened here is closed; a stream owned by a task part is left
                    // to the part.
                    file.Close(); file = null;
                }
            }

            if (error == ErrorEnum.Ok)
            {
                Program.Log.Write(VspLogMessageType.Debug, "Разбор файла: Успешно", FilePath);
            }
            else
            {
                Program.Log.Write(VspLogMessageType.Debug, "Разбор файла: " + error.GetDescription(), FilePath);
                // The busy code is logged as such and then replaced with Unknown, so Unknown is
                // what goes to the task part and to the move step.
                if (error == ErrorEnum.FileBusyLoadedAdapter) error = ErrorEnum.Unknown;
            }

            // The part is completed only when neither it nor its task has already ended in
            // CompleteError, under a write lock on the equipment session's locker.
            if (EquipTaskPart != null && EquipTaskPart.State != TaskStateEnum.CompleteError && EquipTaskPart.EquipTask != null && EquipTaskPart.EquipTask.State != TaskStateEnum.CompleteError)
            {
                using (LockTicket.Create(EquipTaskPart.EquipTask.Equip.Session.Locker, LockTypeEnum.Write))
                {
                    EquipTaskPart.Complete(error);
                }
            }

            // Only non-negative codes move the file: Ok goes to the backup folder and any other
            // code goes to the error folder; negative codes leave the file where it is, and the
            // move result is ignored.
            if (error >= 0)
            {
                if (error == ErrorEnum.Ok)
                    FileParserTask.ReplaceFile(FilePath, VspPathEnum.DataBackup);
                else
                    FileParserTask.ReplaceFile(FilePath, VspPathEnum.DataError);
            }

            // The same outcome is returned as a boolean; Worker_Work discards it.
            return error == ErrorEnum.Ok;
        }
    }
}
