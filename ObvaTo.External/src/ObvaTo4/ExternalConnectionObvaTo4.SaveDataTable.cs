/*
 * Saves one table of polled data to an external target chosen by the connection settings: either
 * sent to a data service through the connection's client, or written as XML into a zip archive.
 * Equipment tables are split into parts of the group connection's row count, and each part goes
 * out as a save request that skips presentation and statistics. After the last part, an optional
 * empty request carries the earliest row time, and the code then waits for the service's matching
 * reply. The reply is matched through the shared fields lastRequestId, lastResponse and
 * responseEvent, which are filled by the ReceiveDataService handler and by SetLastRequestId under
 * one lock.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using Ionic.Zip;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.External.ObvaTo4
{
    public partial class ExternalConnectionObvaTo4 : ExternalConnection<ExternalConnectionSettingsObvaTo4>
    {
        /// <summary>
        /// Sets obj.Error as its result instead of returning one, and lowers minTime to the
        /// earliest row time it sends, so a value passed in from earlier calls is kept unless a row
        /// is older. rowsPart is used only in the zip entry name.
        /// </summary>
        public override void OnSaveDataTable(ExternalWork work, ExternalDataObject obj, DataTable dataTable, int? rowsPart,
                                             bool allowUpdateTableStatistic, ref DateTime? minTime)
        {
            // Source types not handled here, and objects of other classes, fall through with no
            // action and leave Error unchanged.
            switch (ConnectionSettings.SourceType)
            {
                case ObvaTo4SourceTypeEnum.Database:
                    // Equipment tables need both a stored equipment record and its group
                    // connection; each is taken from the object's Tag first and looked up only
                    // when the Tag is missing or of another type.
                    if (obj is ExternalEquipTable table1)
                    {
                        var spDefEquip = table1.Equip.Tag as DbEquip ??
                            FindEquip(session.SessionSpDef.Query<DbEquip>(), table1.Equip);
                        if (spDefEquip == null)
                        {
                            table1.Error = ErrorEnum.OEE_EquipNotFound;
                            return;
                        }

                        var gc = table1.Equip?.GroupConnection?.Tag as DbGroupConnection ??
                                 spDefEquip.GroupConnectionId;
                        if (gc == null)
                        {
                            table1.Error = ErrorEnum.OEE_GroupConnNotFound;
                            return;
                        }

                        var equip = EquipDef.FromDb(spDefEquip);
                        var groupConnection = GroupConnectionDef.FromDb(gc);

                        // rowParts is the row count divided by the group row count, rounded up:
                        // with 250 rows and 100 per part, 250 % 100 is 50, so there are 2 + 1 = 3
                        // parts, covering rows 0–99, 100–199 and 200–249. An empty table gives 0
                        // parts, so nothing is sent and Error is left as it was.
                        var gcRowsCount = table1.GetGCRowsCount();
                        var rowParts = dataTable.Rows.Count % gcRowsCount == 0
                            ? dataTable.Rows.Count / gcRowsCount
                            : (dataTable.Rows.Count / gcRowsCount) + 1;

                        if (table1.PollDataType.HasAnyArchive())
                        {
                            // The key and service columns are left out of the headers and values,
                            // but Time is kept, so each row's values line up with ArchiveHeaders
                            // by index.
                            HashSet<DataColumn> exceptColumns = new()
                            {
                                dataTable.Columns[DbBaseArchive.StoreFields.EquipId],
                                dataTable.Columns[DbBaseArchive.StoreFields.TimeStamp],
                                dataTable.Columns[DbBaseArchive.StoreFields.Property],
                                dataTable.Columns[DbBaseArchive.StoreFields.RowVersion],
                            };
                            List<DataColumn> columns = dataTable.Columns.Cast<DataColumn>()
                                .Where(c => !exceptColumns.Contains(c)).ToList();
                            var colTime = dataTable.Columns[DbBaseArchive.StoreFields.Time];
                            var colProperty = dataTable.Columns[DbBaseArchive.StoreFields.Property];

                            // The reply state is cleared and the event reset before subscribing,
                            // so a reply or set event left from an earlier call cannot satisfy
                            // this call's wait. The finally block removes the handler on every
                            // exit, including the early returns below.
                            try
                            {
                                lastRequestId = null;
                                lastResponse = null;
                                responseEvent.Reset();
                                ConnectionSettings.Client.ReceiveDataService += Client_ReceiveDataService;

                                for (int i = 0; i < rowParts; i++)
                                {
                                    var archTable = new ArchiveTable()
                                    {
                                        TableInfoBag = table1.TableInfoBag,
                                        ArchiveHeaders = columns.Select(c => c.ColumnName).ToArray()
                                    };

                                    // Each part takes the rows from i times the part size up to
                                    // the next multiple, capped at the row count so the last part
                                    // can be shorter.
                                    var startRow = i * gcRowsCount;
                                    var endRow = Math.Min((i + 1) * gcRowsCount, dataTable.Rows.Count);
                                    for (int j = startRow; j < endRow; j++)
                                    {
                                        var row = dataTable.Rows[j];
                                        string[] values;
                                        // A row flagged NoData is sent as only its time and a
                                        // fixed text, instead of one value per column.
                                        if (((DbBaseArchivePropertyEnum) row.Field<int>(colProperty))
                                            .HasFlag(DbBaseArchivePropertyEnum.NoData))
                                        {
                                            values = new[] {row.Field<DateTime>(colTime).ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture), "Нет данных"};
                                        }
                                        else
                                        {
                                            values = new string[columns.Count];
                                            // Values are turned into text with the invariant
                                            // culture: DateTime as day.month.year with 24-hour
                                            // time, byte arrays as a hex string, and everything
                                            // else through Convert.ChangeType, so a double 1.5
                                            // becomes "1.5" whatever the local culture. A null
                                            // cell becomes an empty string.
                                            for (var k = 0; k < columns.Count; k++)
                                                if (!row.IsNull(columns[k]))
                                                {
                                                    if (columns[k].DataType == typeof(DateTime))
                                                        values[k] = row.Field<DateTime>(columns[k])
                                                            .ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                                                    else if (columns[k].DataType == typeof(byte[]))
                                                        values[k] = HexString.FromBytes(row.Field<byte[]>(columns[k]));
                                                    else
                                                        values[k] = (string) Convert.ChangeType(row[columns[k]], TypeCode.String, CultureInfo.InvariantCulture);
                                                }
                                                else
                                                {
                                                    values[k] = string.Empty;
                                                }
                                        }

                                        // The row's timestamp is built from the table's UsedSpan
                                        // and the integer TimeStamp column, not from the Time
                                        // column.
                                        var tableRow = new ArchiveTableRow(
                                            new ArchiveTimeStamp(table1.TableInfoBag.UsedSpan,
                                                row.Field<int>(DbBaseArchive.StoreFields.TimeStamp)), values);
                                        archTable.Rows.Add(tableRow);

                                        // minTime is taken from the Time column here, and from
                                        // PollTimeUtc in the current-values branch below.
                                        var time = row.Field<DateTime>(DbBaseArchive.StoreFields.Time);
                                        if (minTime == null || (time < minTime.Value))
                                        {
                                            minTime = time;
                                        }

                                        // Rebuilding the timestamp from Time must give the stored
                                        // timestamp; if it does not, the call stops with an
                                        // internal error. Parts sent before this row stay sent.
                                        if (new ArchiveTimeStamp(table1.TableInfoBag.UsedSpan, time) !=
                                            tableRow.TimeStamp)
                                        {
                                            table1.Error = ErrorEnum.SHARED_InternalError;
                                            return;
                                        }
                                    }

                                    var content = new DsSaveDataRequestContent()
                                    {
                                        GroupConnection = groupConnection,
                                        Equip = equip,
                                        PollDataType = table1.PollDataType,
                                        Table = archTable,
                                        UserId = work.Client.UserId,
                                        DontMakePresent = true,
                                        DontMakeStatistic = true
                                    };
                                    // Per-part requests are judged only by the returned response.
                                    // The first error stops the loop, so the remaining parts are
                                    // not sent.
                                    var response = ConnectionSettings.Client.ProcessMessage<VspContentResponse>(
                                        false, content, new VspMessageEndPoint(VspMessageEndPointTypeEnum.DataService,
                                            groupConnection.SystemNodeId), work.CancellationToken, false);
                                    if (response.Error != ErrorEnum.Ok)
                                    {
                                        table1.Error = response.Error;
                                        return;
                                    }

                                    // Only after the last part is sent is the table's final result
                                    // set. Without statistics it is Ok at once.
                                    if (i == rowParts - 1)
                                    {
                                        if (allowUpdateTableStatistic)
                                        {
                                            // This closing request has headers but no rows. It
                                            // carries minTime and the Extern and Justified source
                                            // flags, and it does not set DontMakePresent or
                                            // DontMakeStatistic.
                                            archTable = new ArchiveTable()
                                            {
                                                TableInfoBag = table1.TableInfoBag,
                                                ArchiveHeaders = columns.Select(c => c.ColumnName).ToArray()
                                            };
                                            content = new DsSaveDataRequestContent()
                                            {
                                                GroupConnection = groupConnection,
                                                Equip = equip,
                                                PollDataType = table1.PollDataType,
                                                Table = archTable,
                                                UserId = work.Client.UserId,
                                                MakePresentLookTimeStart = minTime,
                                                PollDataSource = PollDataSourceEnum.Extern | PollDataSourceEnum.Justified
                                            };
                                            response = ConnectionSettings.Client.ProcessMessage<VspContentResponse>(
                                                true, content, new VspMessageEndPoint(
                                                    VspMessageEndPointTypeEnum.DataService, groupConnection.SystemNodeId),
                                                work.CancellationToken, true);
                                            if (response.Error == ErrorEnum.Ok)
                                            {
                                                // The id is known only after ProcessMessage returns.
                                                // A reply raised before this line is kept in
                                                // lastResponse and matched here.
                                                SetLastRequestId(response.RequestId);
                                                // Returns true only once the event has been set for
                                                // the matching request id. After ten minutes without
                                                // that reply, the table gets a timeout error.
                                                if (responseEvent.Wait(TimeSpan.FromMinutes(10), work.CancellationToken)) 
                                                {
                                                    // Resetting here makes a later wait block again
                                                    // instead of passing on this reply's signal.
                                                    responseEvent.Reset();
                                                    // lastResponse now holds the reply whose RequestId
                                                    // matched, so its Error becomes the table's result.
                                                    response = lastResponse;
                                                    table1.Error = response.Error;
                                                }
                                                else
                                                {
                                                    //timeout;
                                                    table1.Error = ErrorEnum.SHARED_TimeoutError;
                                                }
                                            }
                                            else
                                            {
                                                table1.Error = response.Error;
                                            }
                                        }
                                        else
                                        {
                                            table1.Error = ErrorEnum.Ok;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Removing the handler stops replies to later requests on the
                                // shared client from writing into this connection's reply fields.
                                ConnectionSettings.Client.ReceiveDataService -= Client_ReceiveDataService;
                            }
                        }
                        else if(table1.PollDataType.HasAnyCurrent())
                        {
                            // The current-values branch follows the archive one, but sends each
                            // part as a DataTable copy and takes minTime from PollTimeUtc.
                            var colTimeUtc = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.PollTimeUtc];

                            try
                            {
                                lastRequestId = null;
                                lastResponse = null;
                                responseEvent.Reset();
                                ConnectionSettings.Client.ReceiveDataService += Client_ReceiveDataService;

                                for (int i = 0; i < rowParts; i++)
                                {
                                    // Clone copies only the schema. The rows of this part are
                                    // added with ImportRow, which leaves the source table
                                    // unchanged.
                                    var table = dataTable.Clone();

                                    var startRow = i * gcRowsCount;
                                    var endRow = Math.Min((i + 1) * gcRowsCount, dataTable.Rows.Count);
                                    for (int j = startRow; j < endRow; j++)
                                    {
                                        var time = dataTable.Rows[j].Field<DateTime>(colTimeUtc);
                                        if (minTime == null || (time < minTime.Value))
                                        {
                                            minTime = time;
                                        }
                                        table.ImportRow(dataTable.Rows[j]);
                                    }
                                    
                                    var content = new DsSaveDataRequestContent()
                                    {
                                        GroupConnection = groupConnection,
                                        Equip = equip,
                                        PollDataType = table1.PollDataType,
                                        DataTable = table,
                                        UserId = work.Client.UserId,
                                        DontMakePresent = true,
                                        DontMakeStatistic = true
                                    };
                                    // Unlike the archive branch, the per-part request here passes
                                    // true as the last argument. An error stops the remaining
                                    // parts, as above.
                                    var response = ConnectionSettings.Client.ProcessMessage<VspContentResponse>(
                                        false, content, new VspMessageEndPoint(VspMessageEndPointTypeEnum.DataService,
                                            groupConnection.SystemNodeId), work.CancellationToken, true);
                                    if (response.Error != ErrorEnum.Ok)
                                    {
                                        table1.Error = response.Error;
                                        return;
                                    }

                                    if (i == rowParts - 1)
                                    {
                                        if (allowUpdateTableStatistic)
                                        {
                                            // Clearing the rows lets the closing request reuse the
                                            // last part's schema with no data, matching the empty
                                            // ArchiveTable sent in the archive branch.
                                            table.Clear();
                                            content = new DsSaveDataRequestContent()
                                            {
                                                GroupConnection = groupConnection,
                                                Equip = equip,
                                                PollDataType = table1.PollDataType,
                                                DataTable = table,
                                                UserId = work.Client.UserId,
                                                MakePresentLookTimeStart = minTime,
                                                PollDataSource = PollDataSourceEnum.Extern | PollDataSourceEnum.Justified
                                            };
                                            response = ConnectionSettings.Client.ProcessMessage<VspContentResponse>(
                                                true, content, new VspMessageEndPoint(
                                                    VspMessageEndPointTypeEnum.DataService, groupConnection.SystemNodeId),
                                                work.CancellationToken, true);
                                            if (response.Error == ErrorEnum.Ok)
                                            {
                                                // The reply may already have arrived and been
                                                // stored, and SetLastRequestId then sets the event
                                                // at once.
                                                SetLastRequestId(response.RequestId);
                                                if (responseEvent.Wait(TimeSpan.FromMinutes(10), work.CancellationToken)) 
                                                {
                                                    responseEvent.Reset();
                                                    response = lastResponse;
                                                    table1.Error = response.Error;
                                                }
                                                else
                                                {
                                                    //timeout;
                                                    table1.Error = ErrorEnum.SHARED_TimeoutError;
                                                }
                                            }
                                            else
                                            {
                                                table1.Error = response.Error;
                                            }
                                        }
                                        else
                                        {
                                            table1.Error = ErrorEnum.Ok;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                ConnectionSettings.Client.ReceiveDataService -= Client_ReceiveDataService;
                            }
                        }
                    }
                    else if (obj is ExternalFileAlritroExcel table3)
                    {
                        // The handler is attached before the Tag check, and the finally block
                        // detaches it on the early return as well.
                        try
                        {
                            lastRequestId = null;
                            lastResponse = null;
                            responseEvent.Reset();
                            ConnectionSettings.Client.ReceiveDataService += Client_ReceiveDataService;

                            // The measure scheme must come from the object's Tag. There is no
                            // lookup, so a missing or other-typed Tag ends with the measure-scheme
                            // error.
                            var spDefMeasureScheme = table3.Tag as DbMeasureScheme;
                            if (spDefMeasureScheme == null)
                            {
                                table3.Error = ErrorEnum.AR_MeasureScheme;
                                return;
                            }

                            var measureScheme = MeasureSchemeDef.FromDb(spDefMeasureScheme);

                            // The whole table goes out in a single request with no splitting into
                            // parts, and minTime is not touched in this branch.
                            DsSaveDataMsRequestContent content = new()
                            {
                                MeasureScheme = measureScheme,
                                PollDataType = table3.PollDataType,
                                DataTable = dataTable,
                                UserId = work.Client.UserId,
                                DontMakePresent = true,
                                DontMakeStatistic = true
                            };
                            // SystemNodeId must have a value: reading .Value on an empty nullable
                            // throws InvalidOperationException.
                            var response = ConnectionSettings.Client.ProcessMessage<VspContentResponse>(
                                true, content, new VspMessageEndPoint(VspMessageEndPointTypeEnum.DataService,
                                    measureScheme.SystemNodeId!.Value), work.CancellationToken, true);
                            if (response.Error == ErrorEnum.Ok)
                            {
                                SetLastRequestId(response.RequestId);
                                // The same ten-minute wait for the matching reply as in the
                                // equipment branches decides the result.
                                if (responseEvent.Wait(TimeSpan.FromMinutes(10), work.CancellationToken))
                                {
                                    responseEvent.Reset();
                                    response = lastResponse;
                                    table3.Error = response.Error;
                                }
                                else
                                {
                                    //timeout;
                                    table3.Error = ErrorEnum.SHARED_TimeoutError;
                                }
                            }
                            else
                            {
                                table3.Error = response.Error;
                            }
                        }
                        finally
                        {
                            ConnectionSettings.Client.ReceiveDataService -= Client_ReceiveDataService;
                        }
                    }

                    break;
                case ObvaTo4SourceTypeEnum.File:
                    if (obj is ExternalEquipTable table2)
                    {
                        // The write delegate runs when the archive is saved, so the XML, schema
                        // included, is produced from dataTable at the Save call below.
                        zip.AddEntry(table2.Data.GetFileNameOfEquipTable(table2.Equip.Id, table2.TableName,
                            table2.PollDataType, rowsPart), (_, stream) =>
                        {
                            dataTable.WriteXml(stream,
                                XmlWriteMode.WriteSchema, false);
                        });

                        // Saving and disposing puts this entry into the archive now. zip is then
                        // reopened, so the next table is added through a fresh instance.
                        zip.Save();
                        zip.Dispose();
                        zip = OpenZipForWrite();

                        // Only the File branch sets the result on obj directly. minTime is never
                        // changed in this branch.
                        obj.Error = ErrorEnum.Ok;
                    }
                    break;
            }
        }

        /// <summary>
        /// Both SetLastRequestId and the reply handler take this lock, so storing the id and
        /// checking a stored reply cannot interleave with storing a reply and checking the id. This
        /// way a reply cannot be lost between the two.
        /// </summary>
        private readonly object responseLock = new();

        /// <summary>
        /// Stores the id of the request just accepted; a reply to it that came before releases
        /// the wait at once.
        /// </summary>
        private void SetLastRequestId(int requestId)
        {
            // Example: a reply with id 7 arrives after ProcessMessage returns but before this
            // call. The handler sees no id and keeps the reply, and this call then sees id 7 match
            // and sets the event.
            lock (responseLock)
            {
                lastRequestId = requestId;
                if (lastResponse != null && lastResponse.RequestId == requestId)
                    responseEvent.Set();
            }
        }

        private void Client_ReceiveDataService(object sender, ReceiveServiceResponseEventArgs args)
        {
            // Only the reply to the request being waited for wakes the sender. Replies to other
            // requests are ignored; a reply while lastRequestId is null is kept for matching.
            if (args.Content is VspContentResponse resp)
                lock (responseLock)
                {
                    // While no id is set, each incoming reply replaces the stored one, so only the
                    // latest is kept for matching.
                    if (lastRequestId == null)
                        lastResponse = resp;
                    else if (resp.RequestId == lastRequestId.Value)
                    {
                        // The reply is stored before the event is set, so a waiter that wakes
                        // finds it in lastResponse.
                        lastResponse = resp;
                        responseEvent.Set();
                    }
                }
        }
    }
}
