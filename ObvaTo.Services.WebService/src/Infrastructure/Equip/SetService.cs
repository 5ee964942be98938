/*
 * Serves one equipment's stored poll history as a JSON table and chart series, exports that table,
 * lists sets, equipment and parameters for pickers, loads and saves set definitions, and runs live
 * poll and write operations through TsHelper. Read-only queries each open their own unit of work
 * and return JArray or JObject results. The poll and write methods first store the action name,
 * the requested parameters and the convert flag in instance properties. The TsHelper Response and
 * Stopped handlers read those properties back and raise the Message event for every response,
 * failure or stop. A second operation started on the same instance overwrites the values that the
 * handlers of the first one read.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using ObvaTo.Api;
using ObvaTo.Api.Enums;
using ObvaTo.Api.EventArguments;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.Equip;
using ObvaTo.Services.WebService.Models.Set;
namespace ObvaTo.Services.WebService.Infrastructure.Equip
{
    /// <summary>
    /// Each operation opens its own session from the VspClient and StatusInfo handed to the base
    /// class. Only the live poll and write methods keep state between calls, through the properties
    /// below.
    /// </summary>
    internal class SetService : BaseService
    {
        #region Constants

        /// <summary>
        /// Goes into the "action" field of every message raised while a poll runs, so subscribers
        /// can tell poll results from write results.
        /// </summary>
        private const string PollSetMessage = "pollSet";
        /// <summary>
        /// Goes into the "action" field of every message raised while a write runs.
        /// </summary>
        private const string WriteSetMessage = "writeSet";

        #endregion Constants

        #region Events

        /// <summary>
        /// Raised through OnMessage with one Message per response item, per failed task and per
        /// stop. Its Data JObject always carries "action", and most messages also carry "state" set
        /// to "success", "error" or "stopped".
        /// </summary>
        public event EventHandler<MessageEventArgs> Message;

        #endregion Events

        #region Properties

        /// <summary>
        /// Holds the parameters of the running poll or write. OnResponse searches it by
        /// EquipTypeParamId, and only when Convert is true, to find the target unit and data type
        /// of a value.
        /// </summary>
        private IEnumerable<SetParameter> Parameters { get; set; } = null;
        /// <summary>
        /// Holds PollSetMessage or WriteSetMessage. OnResponse and the stop handlers copy it into
        /// each message they raise.
        /// </summary>
        private string SetMessage { get; set; } = null;
        /// <summary>
        /// When true, OnResponse converts every OK value into the unit and data type of the
        /// matching parameter. When false, the value is sent in the unit it was parsed with.
        /// </summary>
        private bool Convert { get; set; } = false;
        /// <summary>
        /// One wrapper per polled equipment, used only by the repeating PollSetAsync overload. The
        /// polling loop and the Stopped handler run on different threads and both lock this list
        /// before they touch it.
        /// </summary>
        private List<TaskWrapper> Wrappers { get; } = new List<TaskWrapper>();

        #endregion Properties

        #region Fields

        /// <summary>
        /// Builds the display text of an equipment item from its name, its serial number if that is
        /// not blank, and its type name unless that equals the name. For example ("Pump", "123",
        /// "PX") gives "Pump, 123, PX", and ("PX", null, "PX") gives "PX". A null name starts the
        /// text empty, so (null, "123", "PX") gives ", 123, PX".
        /// </summary>
        private Func<string, string, string, string> FullNameGetter = (name, serialNumber, equipTypeName) =>
        {
            var fullName = name ?? string.Empty;
            if (!serialNumber.IsNullOrWhiteSpace()) fullName += $", {serialNumber}";
            if (name != equipTypeName) fullName += $", {equipTypeName}";
            return fullName;
        };

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Adds no state of its own; the client and status info are kept by the base class.
        /// </summary>
        public SetService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        #endregion Constructor

        #region Methodes.Public

        /// <summary>
        /// Получить данные набора.
        /// </summary>
        /// <param name="param">Параметры набора.</param>
        /// <returns>Данные набора.</returns>
        public async Task<JObject> GetData(EquipSetParams param)
        {
            // Does all the work synchronously on a worker task. The result carries equipName,
            // columns (a time column plus one column per parameter and channel pair), values (one
            // row per poll time, newest first) and, except for Step and Log data, charts keyed by
            // Column.GetKey.
            return await Task<JObject>.Factory.StartNew(() =>
            {
                var jObject = new JObject();
                try
                {
                    // The session bag gives two sessions: SessionSpDef for definitions such as
                    // equipment, parameters and set parameters, and SessionSpData for the stored
                    // poll rows.
                    using (var session = VspClient.CreateSessionBag(true))
                    {
                        // One color is taken from this enumerator for each chartable column, in
                        // column order. The table column and its chart series therefore always get
                        // the same color.
                        var iterator = ObvaTo.Services.WebService.Helpers.ColorHelper.Colors().GetEnumerator();
                        // If no equipment has this Id, equip is null and the EquipTypeId access
                        // two lines below throws. The generic catch at the end then rethrows it as
                        // a plain Exception.
                        var equip = session.SessionSpDef.GetObjectByKey<DbEquip>(param.Id);
                        var spDataCurrentClass = VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary);
                        // The type description is needed later to find measure parameters and
                        // their event groups, which turn status-word values into hint text.
                        var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);

                        // Loads the stored rows of the requested data type and period for this
                        // equipment. Every later step, columns and values alike, is derived only
                        // from these rows.
                        var pollRows = PollDataCurrentStatistic.LoadCurrentRows(session.SessionSpData, equip, param.PollDataType,
                            null, param.PeriodStart, param.PeriodEnd, true);
                        // Sorting is applied only when the time column is the sort column. The
                        // order set here is the order in which the channels of one parameter are
                        // first met, so it decides the order of those channels' columns. The
                        // output rows are regrouped and ordered by poll time further down anyway.
                        if (param.SortIndex == ((int)EquipSetSortTypeEnum.Time))
                        {
                            if (param.Sort == SortType.Asc) pollRows = pollRows.OrderBy(r => r.TimeUtc).ToArray();
                            else pollRows = pollRows.OrderByDescending(r => r.TimeUtc).ToArray();
                        }

                        #region Values

                        jObject["equipName"] = equip.FullName;

                        // The distinct parameter ids filter both lookups below, so only parameters
                        // that actually occur in the rows are loaded.
                        var eqiupParamsIds = pollRows.Select(r => r.Key.EquipTypeParamId).Distinct();

                        // Every parameter id that occurs in the rows must be found here, because
                        // the column-building loop indexes this dictionary directly and would
                        // throw KeyNotFoundException otherwise.
                        var equipTypeParamById = session.SessionSpDef.Query<DbEquipTypeParam>()
                            .Where(c => eqiupParamsIds.Contains(c.Id)).ToDictionary(r => r.Id, r => r);

                        // Only set parameters whose set allows polling are kept. That filter runs
                        // in memory after ToArray. They are grouped by equipment type parameter id
                        // so each new column can look up its candidates cheaply.
                        var setParamsByEquipTypeParamId = session.SessionSpDef.Query<DbSetParam>().Where(c => eqiupParamsIds.Contains(c.EquipTypeParamId.Id)).ToArray()
                            .Where(c => c.SetId.IsPollAllowed).GroupBy(c => c.EquipTypeParamId.Id).ToDictionary(c => c.Key, c => c.ToArray());

                        // Maps parameter id to channel number to Column, which gives exactly one
                        // column per (parameter, channel) pair. Channel -1 stands for a parameter
                        // without channels.
                        Dictionary<int, Dictionary<int, Column>> declaredColumns = new Dictionary<int, Dictionary<int, Column>>();
                        foreach (var row in pollRows)
                        {
                            if (!declaredColumns.TryGetValue(row.Key.EquipTypeParamId, out var dict))
                            {
                                declaredColumns.Add(row.Key.EquipTypeParamId, dict = new Dictionary<int, Column>());
                            }
                            // The first row of a new pair creates the column and tries to attach a
                            // set parameter, whose name and data type are then preferred over the
                            // equipment type parameter's.
                            if (!dict.TryGetValue(row.Key.ChannelNumber, out var t))
                            {
                                t = new Column(row.Key.ChannelNumber, equipTypeParamById[row.Key.EquipTypeParamId]);
                                dict.Add(t.ChannelNumber, t);

                                setParamsByEquipTypeParamId.TryGetValue(row.Key.EquipTypeParamId, out DbSetParam[] pollSetParams);
                                // A channel column accepts set parameters with the same channel
                                // number. The channel -1 column accepts only set parameters whose
                                // ChannelNumber is null.
                                pollSetParams = t.ChannelNumber != -1 ? pollSetParams?.Where(c => c.ChannelNumber == t.ChannelNumber).ToArray() : pollSetParams?.Where(c => c.ChannelNumber.HasValue == false).ToArray();
                                // The set parameter is attached only when the match is unique.
                                // With zero or two or more candidates PollSetParam stays null, and
                                // the caption falls back to the parameter name plus the channel.
                                if (pollSetParams?.Length == 1)
                                {
                                    t.PollSetParam = pollSetParams[0];
                                }
                            }
                            // Only successful rows with a value add their unit. A row without a
                            // unit adds null, which the unit resolution below filters out again.
                            if (row.Error == (((int)ErrorEnum.Ok)) && row.Value != null)
                            {
                                t.MeasureUnits.Add(row.MeasureUnit.HasValue ? MeasureUnitHelper.FindMeasureUnit(row.MeasureUnit.Value, false) : null);
                            }
                        }

                        // Rebuilds the outer dictionary in ascending parameter id order. The
                        // column loop and the value loop both walk it in this same order, which
                        // keeps every value row's cells aligned with the column headers.
                        declaredColumns = declaredColumns.OrderBy(r => r.Key).ToDictionary(r => r.Key, r => r.Value);

                        // The time column is always index 0, matching the leading tick cell that
                        // every value row starts with.
                        JArray columns = new JArray();
                        columns.Add(new JObject
                        {
                            ["text"] = ReportHelper.TimeFieldName,
                            ["name"] = "Time",
                            ["type"] = typeof(DateTime).Name.ToCamelCase()
                        });

                        // The units requested by the caller, keyed by the type of their unit
                        // group. Two requested units from the same group type make ToDictionary
                        // throw on the duplicate key.
                        var measures = param.Measures.ToDictionary(r => MeasureUnitHelper.FindMeasureUnit(r, false).Group.Type, r => MeasureUnitHelper.FindMeasureUnit(r, false));

                        // Chart series keyed by Column.GetKey. Only numeric columns get an entry
                        // here, and the value loop adds points only to those keys.
                        var jCharts = new JObject();
                        // Captions already used. Captions also serve as column names, so they are
                        // kept unique.
                        HashSet<string> valuesKey = new HashSet<string>();
                        foreach (var channelColumns in declaredColumns.Values)
                        {
                            foreach (var channelColumn in channelColumns.Values)
                            {
                                // Every column starts as a string column. Unit and data type
                                // resolution below may change it to double, DateTime or the data
                                // type's CLR type.
                                channelColumn.Type = typeof(string);
                                DataTypeInfo columnDataType = null;
                                var caption = channelColumn.PollSetParam != null ? channelColumn.PollSetParam.Name : channelColumn.Param.Name;
                                // Channel columns without a set parameter get the channel number
                                // appended to the parameter name, so channels of one parameter do
                                // not share a caption.
                                if (channelColumn.PollSetParam == null && channelColumn.ChannelNumber != -1) caption += string.Format(", канал {0}", channelColumn.ChannelNumber);

                                if (!valuesKey.Contains(caption))
                                {
                                    valuesKey.Add(caption);
                                }
                                else
                                {
                                    // A repeated caption gets the first free suffix starting at
                                    // #2. Example: a first "Temp" stays as is, the second becomes
                                    // "Temp, #2", and for the third the loop finds #2 taken at i=1
                                    // and takes "Temp, #3" at i=2.
                                    for (int i = 1; i < 1000000; i++)
                                    {
                                        if (!valuesKey.Contains(string.Format("{0}, #{1}", caption, i + 1)))
                                        {
                                            caption = string.Format("{0}, #{1}", caption, i + 1);
                                            valuesKey.Add(caption);
                                            break;
                                        }
                                    }
                                }

                                channelColumn.Caption = caption;

                                // Picks one unit for the column. A single distinct non-null unit
                                // is used as is. Several units of the same group give that group's
                                // base unit, for example mV and V rows give the base unit of their
                                // group. Several units sharing a BaseType give the unit registered
                                // for that base type. Any other mix leaves the column without a
                                // unit.
                                if (channelColumn.MeasureUnits.Count > 0)
                                {
                                    var measureUnits = channelColumn.MeasureUnits.Where(c => c != null).ToArray();
                                    if (measureUnits.Length > 0)
                                    {
                                        if (measureUnits.Length == 1)
                                        {
                                            channelColumn.MeasureUnit = measureUnits[0];
                                        }
                                        else if (measureUnits[0].Group != null && measureUnits.All(c => c.Group != null && c.Group.Type == measureUnits[0].Group.Type))
                                        {
                                            channelColumn.MeasureUnit = measureUnits[0].Group.BaseMeasureUnit;
                                        }
                                        else if (measureUnits[0].BaseType != MeasureUnitTypeEnum.None && measureUnits.All(c => c.BaseType != MeasureUnitTypeEnum.None && c.BaseType == measureUnits[0].BaseType))
                                        {
                                            channelColumn.MeasureUnit = MeasureUnitHelper.MeasureUnits[measureUnits[0].BaseType];
                                        }
                                    }
                                    if (channelColumn.MeasureUnit != null)
                                    {
                                        // The caller's requested unit for the same group replaces
                                        // the resolved one. Values of the column are later
                                        // converted into it.
                                        if (channelColumn.MeasureUnit.Group != null && measures.TryGetValue(channelColumn.MeasureUnit.Group.Type, out var measureUnit))
                                            channelColumn.MeasureUnit = measureUnit;
                                        // Date-time units make a DateTime column, which gets no
                                        // chart series and no unit suffix.
                                        if (channelColumn.MeasureUnit.Type == MeasureUnitTypeEnum.DateTime)
                                        {
                                            channelColumn.Type = typeof(DateTime);
                                        }
                                        else if (channelColumn.MeasureUnit.Group != null)
                                        {
                                            // Units that belong to a group give a numeric column,
                                            // and the unit name is added to the caption, for
                                            // example "Voltage, V".
                                            channelColumn.Caption += ", " + channelColumn.MeasureUnit.Name;
                                            channelColumn.Type = typeof(double);
                                        }
                                        else
                                        {
                                            // Only a column whose unit has no group takes its data
                                            // type from the definitions, the set parameter's data
                                            // type first and the parameter's second. Columns
                                            // without any unit never get a data type here.
                                            columnDataType = channelColumn.PollSetParam?.DataType.HasValue == true ? DataTypeInfo.FindDataType(channelColumn.PollSetParam.DataType.Value, false) : (channelColumn.Param.DataType.HasValue == true ? DataTypeInfo.FindDataType(channelColumn.Param.DataType.Value, false) : null);
                                        }
                                    }
                                }

                                if (columnDataType != null)
                                {
                                    channelColumn.DataType = columnDataType;
                                    // A data type changes the CLR type only of a column that is
                                    // still a string column, and only if the data type itself is
                                    // not a string type.
                                    if (channelColumn.Type == typeof(string) && columnDataType.TypeCode != TypeCode.String)
                                    {
                                        channelColumn.Type = columnDataType.Type;
                                    }
                                }

                                // The column's name equals its caption, which the loop above made
                                // unique, so clients can use it as a key.
                                JObject chartColumn = new JObject
                                {
                                    ["text"] = channelColumn.Caption,
                                    ["name"] = channelColumn.Caption,
                                    ["type"] = channelColumn.Type.Name.ToCamelCase()
                                };

                                // The unit is sent as its numeric enum value.
                                if (channelColumn.MeasureUnit != null)
                                    chartColumn["mu"] = (int)channelColumn.MeasureUnit.Type;

                                // The title uses the caption from before the unit suffix was
                                // added, so it shows the parameter and channel without the unit.
                                if (channelColumn.ChannelNumber != -1)
                                    chartColumn["title"] = caption;
                                // Columns that are neither DateTime nor string are charted. The
                                // color is drawn from the shared iterator, and the series starts
                                // with an empty values array that the value loop fills.
                                if (channelColumn.Type != typeof(DateTime) && channelColumn.Type != typeof(string))
                                {
                                    iterator.MoveNext();
                                    chartColumn["color"] = iterator.Current;
                                    jCharts[channelColumn.GetKey()] = new JObject
                                    {
                                        ["text"] = channelColumn.Caption,
                                        ["values"] = new JArray(),
                                        ["color"] = iterator.Current,
                                        ["type"] = "line",
                                        ["visible"] = true
                                    };
                                }
                                columns.Add(chartColumn);
                            }
                        }

                        // Marks the sort column. Index 0 is the time column, and an index past the
                        // last column makes the JArray indexer throw.
                        columns[param.SortIndex]["sort"] = param.Sort.ToString().ToCamelCase();

                        JArray values = new JArray();
                        // Builds one output row per distinct poll time, in ascending time order.
                        // The order is reversed when the result is stored.
                        var valuesGroup = pollRows.GroupBy(r => r.Key.PollTimeUtc).OrderBy(r => r.Key);
                        foreach (var valuesGroupByTime in valuesGroup)
                        {
                            // Each row starts with the poll time as a tick, then holds exactly one
                            // cell per declared column, in column order.
                            var valuesByTime = new JArray(GetUnixDateTick(valuesGroupByTime.Key));
                            foreach (var channelColumns in declaredColumns)
                            {
                                foreach (var channelColumn in channelColumns.Value)
                                {
                                    // If several rows share the same time, parameter and channel,
                                    // only the first one is shown.
                                    var row = valuesGroupByTime.FirstOrDefault(r => r.Key.EquipTypeParamId == channelColumns.Key && r.Key.ChannelNumber == channelColumn.Key);
                                    JObject pointValue = null;
                                    if (row != null)
                                    {
                                        // A failed reading shows an error cell. Linear charts
                                        // receive an explicit null point there, so the line has a
                                        // gap instead of joining its neighbours.
                                        if (row.Error != (int)ErrorEnum.Ok)
                                        {
                                            valuesByTime.Add(GetErrorObject(row.Error.ToString(), ((ErrorEnum)row.Error).GetDescription()));

                                            if (param.PollDataType == (PollDataTypeEnum.Linear))
                                                pointValue = new JObject
                                                {
                                                    ["x"] = GetUnixDateTick(valuesGroupByTime.Key.ToLocalTime()),
                                                    ["y"] = null
                                                };
                                        }
                                        else
                                        {
                                            // Parses the raw value with the row's own unit,
                                            // converts it into the column's unit when that unit
                                            // has a group, and then converts it to the column's
                                            // CLR type. Any failure lands in the catch below as an
                                            // invalid-input cell.
                                            try
                                            {
                                                var measureUnits = channelColumn.Value.MeasureUnits.Where(c => c != null).ToArray();
                                                var measureUnit = row.MeasureUnit.HasValue ? MeasureUnitHelper.FindMeasureUnit(row.MeasureUnit.Value, false) : null;
                                                var measureValue = MeasureValue.Parse(row.Value, measureUnit, channelColumn.Value.DataType);
                                                if (channelColumn.Value.MeasureUnit?.Group != null)
                                                {
                                                    measureValue = measureValue.ConvertMeasureUnit(channelColumn.Value.MeasureUnit);
                                                }
                                                measureValue.ConvertDataType(DataTypeInfo.FindDataType(System.Type.GetTypeCode(channelColumn.Value.Type), false));

                                                // When the parameter defines an event group, the
                                                // value is decoded into event bits. If any bit is
                                                // set, the cell becomes an object whose title holds
                                                // the decoded hint.
                                                var measureParam = equipType.FindMeasureParam(channelColumn.Value.Param.Id);
                                                EquipEventBitNumberGroup evg = null;
                                                if (measureParam?.EventGroup != null)
                                                {
                                                    evg = equipType.GetEquipGroupValues(measureParam.EventGroup, measureValue.Value, true, measureParam.StatusWordFormatCurrent);
                                                }
                                                if (evg?.BitNumbers.NumberCount > 0)
                                                {
                                                    valuesByTime.Add(new JObject
                                                    {
                                                        ["value"] = JToken.FromObject(measureValue.Value),
                                                        ["title"] = EquipTypeInfo.GetHint(evg)
                                                    });
                                                }
                                                else
                                                {
                                                    valuesByTime.Add(measureValue.Value);
                                                }
                                                // Step and Log data produce no chart points for real
                                                // values, and no charts are returned for them.
                                                if (param.PollDataType != PollDataTypeEnum.Step
                                                    && param.PollDataType != PollDataTypeEnum.Log)
                                                {
                                                    pointValue = new JObject
                                                    {
                                                        ["x"] = GetUnixDateTick(valuesGroupByTime.Key.ToLocalTime()),
                                                        ["y"] = JToken.FromObject(measureValue.Value)
                                                    };
                                                }
                                            }
                                            catch
                                            {
                                                // A value that cannot be parsed or converted is
                                                // shown as an InvalidInputData error cell instead of
                                                // aborting the whole table.
                                                valuesByTime.Add(GetErrorObject(ErrorEnum.InvalidInputData.ToString(), ErrorEnum.InvalidInputData.GetDescription()));

                                                if (param.PollDataType == (PollDataTypeEnum.Linear))
                                                    pointValue = new JObject
                                                    {
                                                        ["x"] = GetUnixDateTick(valuesGroupByTime.Key.ToLocalTime()),
                                                        ["y"] = null
                                                    };
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // No row for this column at this time gives a null cell
                                        // and a null chart point, whatever the poll data type.
                                        valuesByTime.Add((JValue)null);

                                        pointValue = new JObject
                                        {
                                            ["x"] = GetUnixDateTick(valuesGroupByTime.Key.ToLocalTime()),
                                            ["y"] = null
                                        };
                                    }

                                    // Points are added only to columns that have a series, that is
                                    // the non-DateTime, non-string ones. Using GetKey here matches
                                    // the key the series was stored under.
                                    if (pointValue != null && channelColumn.Value.Type != typeof(DateTime) && channelColumn.Value.Type != typeof(string))
                                    {
                                        ((JArray)jCharts[channelColumn.Value.GetKey()]["values"]).Add(pointValue);
                                    }
                                }
                            }
                            values.Add(valuesByTime);
                        }

                        jObject["columns"] = columns;
                        // Rows were built oldest first and are stored newest first.
                        jObject["values"] = JArray.FromObject(values.Reverse());

                        if (param.PollDataType != PollDataTypeEnum.Step
                            && param.PollDataType != PollDataTypeEnum.Log)
                            jObject["charts"] = jCharts;
                        #endregion
                    }
                    return jObject;
                }
                catch (ResponseException responseException)
                {
                    // Keeps only the message of a ResponseException and marks it with status 550.
                    // The inner stack trace is not carried over.
                    throw new ResponseException(responseException.Message)
                    {
                        Status = 550
                    };
                }
                catch (Exception exception)
                {
                    // Any other failure is rethrown as a plain Exception holding only the message.
                    throw new Exception(exception.Message);
                }
            });
        }

        /// <summary>
        /// Builds an error cell: the tooltip title holds the code and its description, the
        /// background is tinted and the visible value holds the code. Export reads attrs.title, so
        /// exported files show the full description.
        /// </summary>
        private JObject GetErrorObject(string error, string description)
        {
            return new JObject
            {
                ["attrs"] = new JObject
                {
                    ["title"] = $"Ошибка {error}: {description}",
                },
                ["style"] = new JObject
                {
                    ["background-color"] = "#fde"
                },
                ["value"] = $"Ошибка {error}"
            };
        }

        /// <summary>
        /// Экспортировать данные.
        /// </summary>
        /// <param name="columns">Колонки.</param>
        /// <param name="values">Значения.</param>
        /// <param name="name">Имя файла.</param>
        /// <param name="type">Тип.</param>
        /// <returns>Данные и имя файла.</returns>
        public async Task<(byte[], string)> Export(IEnumerable<string> columns, IEnumerable<IEnumerable<string>> values, string name, ExportType type)
        {
            // The file name gets the export type's enum member name in lower case as its
            // extension; for example, a member named Csv would turn "report" into "report.csv".
            var data = await Export((columns, values), type);
            return (data, name + "." + type.ToString().ToLower());
        }

        /// <summary>
        /// Экспортировать данные.
        /// </summary>
        /// <param name="param">Параметры набора.</param>
        /// <returns>Данные и имя файла.</returns>
        public async Task<(byte[], string)> Export(EquipSetParams param)
        {
            // Rebuilds the same table that GetData gives the client, so the export matches what
            // the client sees for the same parameters.
            var data = await GetData(param);
            var columnNames = Array.Empty<string>();
            if (data["columns"] != null)
            {
                // Column headers are the "text" values, so the first header is the time field name
                // and the rest are the captions.
                columnNames = data["columns"].Children<JObject>().Select(r => r.Value<string>("text")).ToArray();
            }
            var columnValues = new List<IEnumerable<string>>();
            if (data["values"] != null)
            {
                // Turns every row into strings. The first cell of a row is the time tick and is
                // passed to UnixTimeStampToDateTime and formatted. Other plain values are read as
                // strings, and a null cell gives null. Error cells give their attrs.title, and
                // event-group cells give their title hint. Any other token gives an empty string.
                columnValues = data["values"].Children<JArray>().Select(r =>
                {
                    return r.Values<JToken>().Select(a =>
                    {
                        if (a.GetType() == typeof(JValue))
                        {
                            // a.Parent[0] == a compares token references, so only the row's first
                            // cell counts as the time cell.
                            if (a.Parent[0] == a) return UnixTimeStampToDateTime((double)a).ToString();
                            else return a.Value<string>();
                        }
                        else if (a.GetType() == typeof(JObject))
                        {
                            if (((JObject)a).ContainsKey("attrs"))
                                return a["attrs"]["title"].Value<string>();
                            return a["title"].Value<string>();
                        }
                        return "";
                    });
                }).ToList();
            }
            // The export type is required here; a null ExportType makes .Value throw.
            var resultData = await Export((columnNames, columnValues), param.ExportType.Value);
            return (resultData, param.FileName + "." + param.ExportType.ToString().ToLower());
        }

        /// <summary>
        /// Получить параметры изделия.
        /// </summary>
        /// <param name="setId">Идентификатор набора.</param>
        /// <param name="equipId">Идентификатор изделия.</param>
        /// <returns>Массив параметров.</returns>
        public JArray GetEquipParams(int setId, int equipId)
        {
            // Returns an empty array when the client is missing or closed, or when no equipment
            // has equipId.
            var jArray = new JArray();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var set = session.GetObjectByKey<DbSet>(setId);
                    var equip = session.GetObjectByKey<DbEquip>(equipId);
                    if (equip != null)
                    {
                        // Loads all parameters of the equipment's type except those whose
                        // ArrayCode is set and not zero. They are sorted by name in memory after
                        // ToArray.
                        jArray = JArray.FromObject(session.Query<DbEquipTypeParam>()
                            .Where(r => r.EquipTypeId.Id == equip.EquipTypeId.Id && !((r.ArrayCode != null) && (r.ArrayCode != 0))).ToArray().OrderBy(r => r.Name)
                            .Select(r =>
                            {
                                var setParam = new SetParam(r);
                                // The type name shown for each parameter depends on the set type.
                                // Equipment sets show the maker name for the set's equipment type
                                // code, group sets show the equipment's full name, and any other
                                // set type leaves it unset.
                                switch ((SetTypeEnum)set.Type)
                                {
                                    case SetTypeEnum.Equipment:
                                        var equipTypeDef = EquipTypeDef.FromDb(set.EquipTypeId);
                                        if (equipTypeDef != null)
                                        {
                                            setParam.EquipTypeName = EquipTypeHelper.FindEquipTypeMaker(equipTypeDef.Code)?.Name;
                                        }
                                        break;
                                    case SetTypeEnum.Group:
                                        setParam.EquipTypeName = equip.FullName;
                                        break;
                                }
                                // Every returned parameter carries the equipment id, so it can be
                                // saved later as a set parameter of that equipment.
                                setParam.EquipId = equip.Id;
                                return setParam;
                            }));
                    }
                }
            }
            return jArray;
        }

        /// <summary>
        /// Получить параметры типа изделия.
        /// </summary>
        /// <param name="equipTypeId">Идентификатор типа изделия.</param>
        /// <returns>Массив параметров.</returns>
        public JArray GetEquipTypeParams(int equipTypeId)
        {
            // Same filter and ordering as GetEquipParams, but for a whole equipment type and
            // without equipment-specific names or ids. Returns an empty array for a closed client
            // or an unknown type id.
            var jArray = new JArray();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var equipType = session.GetObjectByKey<DbEquipType>(equipTypeId);
                    if (equipType != null)
                    {
                        jArray = JArray.FromObject(session.Query<DbEquipTypeParam>()
                            .Where(r => r.EquipTypeId == equipType && !((r.ArrayCode != null) && (r.ArrayCode != 0))).ToArray().OrderBy(r => r.Name)
                            .Select(r =>
                            {
                                var setParam = new SetParam(r);
                                return setParam;
                            }));
                    }
                }
            }
            return jArray;
        }

        /// <summary>
        /// Получить наборы доступные для добавления.
        /// </summary>
        /// <param name="equipTypeId">Идентификатор типа изделия.</param>
        /// <returns>Массив наборов.</returns>
        public JArray GetSetsToAdd(int equipTypeId, int[] ids)
        {
            // Lists the equipment-type sets of the given type that are not available to everyone
            // and whose ids are not in ids. A null ids counts as no exclusions.
            JArray jArray = new JArray();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                // Loads the excluded sets by key. Except then removes these DbSet objects, which
                // come from the same session, from the candidates.
                var dbSets = session.GetObjectsByKey(VspDataHelper.XpoClasses.DbSet, ids ?? Array.Empty<int>(), true).Cast<DbSet>();
                jArray = JArray.FromObject(session.Query<DbSet>().ToArray()
                    .Where(r => r.EquipTypeId != null && r.Type == (int)SetTypeEnum.Equipment && r.EquipTypeId.Id == equipTypeId && !r.AvailableForAll)
                    .Except(dbSets)
                    .Select(r => new
                    {
                        id = r.Id,
                        type = (int)TreeItemTypeEnum.SetView,
                        text = r.Name,
                        setType = r.Type,
                        availableForAll = r.AvailableForAll
                    }));
            }
            return jArray;
        }

        /// <summary>
        /// Получить изделия доступные для добавления.
        /// </summary>
        /// <param name="setId">Идентификатор набора.</param>
        /// <returns>Массив изделий.</returns>
        public JArray GetEquipsToAdd(int setId)
        {
            // Lists connected equipment, meaning equipment with a group connection, that
            // StatusInfo allows and that is not yet linked to the set. An unknown set id gives an
            // empty array.
            JArray jArray = new JArray();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                var set = session.GetObjectByKey<DbSet>(setId);
                if (set != null)
                {
                    // Equipment already linked through the set's DbSetEquip rows. The filter runs
                    // in memory after loading every link row.
                    var dbEquips = session.Query<DbSetEquip>().ToArray().Where(r => r.SetId.Id == setId).Select(r => r.EquipId);
                    // Each item carries its worst common status and the group type of its
                    // connection type, which the client uses for its icon and state.
                    jArray = JArray.FromObject(session.Query<DbEquip>().ToArray()
                    .Where(r => r.GroupConnectionId != null && this.StatusInfo.IsAllowedEquip(r.Id))
                        .Except(dbEquips)
                        .Select(r => new
                        {
                            id = r.Id,
                            type = (int)TreeItemTypeEnum.Equip,
                            text = FullNameGetter(r.Name, r.SerialNumber, r.EquipTypeId.Name),
                            state = StatusInfo.GetEquipCommonStatus(r.Id).GetMaxCommonStatus(),
                            connectionGroupType = r.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0
                        }));
                }
            }
            return jArray;
        }

        /// <summary>
        /// Получить наборы.
        /// </summary>
        /// <param name="param">Параметры набора.</param>
        /// <returns>Массив наборов.</returns>
        public JArray GetSets(SetParams param)
        {
            // Filters the sets returned by StatusInfo, counts the matches, writes the total into
            // param.PageInfo.Items, and then returns one page.
            JArray jArray = new JArray();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                IEnumerable<DbSet> dbSets = this.StatusInfo.GetDbSets(session).OrderBy(r => r.Name);
                if (!param.Type.IsNullOrDefaultValue())
                {
                    // Each filter is skipped when its value is null or the type's default, so an
                    // empty request returns every set visible to the user.
                    dbSets = dbSets.Where(r => r.Type == (int)param.Type.Value);
                }
                if (!param.Name.IsNullOrDefaultValue())
                {
                    dbSets = dbSets.Where(r => r.Name.ToLower().Contains(param.Name.ToLower()));
                }
                if (!param.ObjectName.IsNullOrDefaultValue())
                {
                    // ObjectName is matched, ignoring case, against the equipment type name of
                    // equipment sets and against the system node name of group sets. Other set
                    // types never match.
                    dbSets = dbSets.Where(r => (r.Type == (int)SetTypeEnum.Equipment && r.EquipTypeId != null && r.EquipTypeId.Name.ToLower().Contains(param.ObjectName.ToLower())) || (r.Type == (int)SetTypeEnum.Group && r.SystemNodeId != null && r.SystemNodeId.Name.ToLower().Contains(param.ObjectName.ToLower())));
                }

                // The total is counted before paging, so the client sees the full number of
                // matches.
                int items = dbSets.Count();
                param.PageInfo.Items = items;
                // Pages are 1-based; for example page 2 with size 20 skips 20 sets and takes the
                // next 20.
                dbSets = dbSets
                    .Skip((param.PageInfo.Page - 1) * param.PageInfo.Size)
                    .Take(param.PageInfo.Size);

                jArray = JArray.FromObject(dbSets
                    .Select(r => new
                    {
                        id = r.Id,
                        text = r.Name,
                        type = (int)TreeItemTypeEnum.SetView,
                        setType = r.Type,
                        equipTypeId = r.EquipTypeId?.Id,
                        equipTypeText = r.EquipTypeId?.Name,
                        availableForAll = r.AvailableForAll,
                        isCustomizing = r.IsCustomizing
                    }));
            }
            return jArray;
        }

        /// <summary>
        /// Polls the given parameters repeatedly, one task per equipment. Each task is restarted
        /// once pause seconds have passed since it last stopped, until the token source is
        /// cancelled. Results arrive only through the Message event; the returned Result reports
        /// cancellation, an empty request or an exception.
        /// </summary>
        internal async Task<Result> PollSetAsync(IEnumerable<SetParameter> parameters, int pause, bool convert, CancellationTokenSource source)
        {
            // These properties are read by OnResponse on TsHelper's side for as long as the poll
            // runs.
            this.SetMessage = PollSetMessage;
            this.Parameters = parameters;
            this.Convert = convert;

            var tsHelper = new TsHelper()
            {
                Client = this.VspClient
            };

            tsHelper.Response += this.OnResponse;

            // Only single-connection tasks, as built by CreateTask, are tracked. A failed task
            // raises an error message. Its wrapper, found by equipment id rather than by task
            // object, gets a stop tick, which tells the loop below to schedule a restart.
            tsHelper.Stopped += (object sender, TsHelperStoppedEventArgs args) =>
            {
                if (args.Task.GroupConnections.Count == 1)
                {
                    lock (this.Wrappers)
                    {
                        if (!args.GoodRequest)
                        {
                            OnMessage(new Message
                            {
                                Data = new JObject
                                {
                                    ["action"] = this.SetMessage,
                                    ["state"] = "error",
                                    ["error"] = args.Message,
                                    ["equips"] = JArray.FromObject(args.Task.Equips.Select(r => r.Id))
                                }
                            });
                        }
                        var wrapper = this.Wrappers.FirstOrDefault(r => r.Equip.Id == args.Task.Equips[0].Id);
                        if (wrapper != null)
                        {
                            wrapper.LastTick = ObvaTo.VspCommonHelper.GetTickCount();
                            wrapper.Task = null;
                        }
                    }
                }
            };

            var result = new Result
            {
                Type = ResultType.Info,
                Text = "Опрос набора:"
            };

            // Negative pauses count as zero, so the task restarts on the next 150 ms check. A
            // pause of 5 means 5000 ms after the stop.
            TimeSpan period = pause < 0 ? new TimeSpan(0, 0, 0, 0) : new TimeSpan(0, 0, 0, pause);
            try
            {
                await Task.Run(async () =>
                {
                    using (DevExpress.Xpo.UnitOfWork session = VspClient.CreateUnitOfWork(true))
                    {
                        // Groups the parameters by equipment and keys them by the DbEquip loaded
                        // from this session. The wrapper list below fetches the key again from the
                        // same session to look the parameters up.
                        var setParams = parameters.GroupBy(r => r.EquipId).ToDictionary(r => session.GetObjectByKey<DbEquip>(r.Key), r => r.AsEnumerable());

                        // tasks is a lazy query, so each enumeration calls CreateTask again. The
                        // tasks stored in the wrappers and the ones passed to Start are separate
                        // objects, which is why the Stopped handler matches wrappers by equipment
                        // id.
                        IEnumerable<TsHelperTask> tasks = setParams.Select(r => this.CreateTask(r.Key, r.Value));

                        lock (Wrappers) Wrappers.AddRange(tasks.Select(r => new TaskWrapper { Task = r, Equip = session.GetObjectByKey<DbEquip>(r.Equips[0].Id), Params = setParams[session.GetObjectByKey<DbEquip>(r.Equips[0].Id)] }));

                        if (tasks.Any())
                        {
                            tsHelper.Start(tasks);

                            // This loop has no normal end. Only cancellation breaks out, or an
                            // exception, which the outer catch turns into an error result.
                            while (true)
                            {
                                if (source.IsCancellationRequested)
                                {
                                    tsHelper.Stop(true, ErrorEnum.CancelByUser.GetDescription());
                                    result.Type = ResultType.Error;
                                    result.Error = "Операция остановлена пользователем.";
                                    break;
                                }

                                List<TsHelperTask> postTasks = new List<TsHelperTask>();

                                lock (Wrappers)
                                {
                                    // A null LastTick means the task is running. The tick is
                                    // cleared before the restart, so one stop never schedules two
                                    // restarts.
                                    foreach (var wrapper in this.Wrappers.Where(r => r.LastTick != null && ObvaTo.VspCommonHelper.GetTickCountDiff(r.LastTick.Value) >= (uint)period.TotalMilliseconds))
                                    {
                                        wrapper.LastTick = null;
                                        wrapper.Task = this.CreateTask(wrapper.Equip, wrapper.Params);
                                        postTasks.Add(wrapper.Task);
                                    }
                                }

                                if (postTasks.Any())
                                {
                                    tsHelper.Start(postTasks);
                                }

                                // How often the loop checks for cancellation and for due restarts.
                                await Task.Delay(150);
                            }
                        }
                        else
                        {
                            // Reached only when no parameters were passed.
                            result.Type = ResultType.Error;
                            result.Error = "Нет параметров для опроса.";
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                result.Type = ResultType.Error;
                result.Error = exception.Message;
            }

            return result;
        }

        /// <summary>
        /// Polls each parameter once, again one task per equipment, and returns when TsHelper stops
        /// running or the token source is cancelled. Values arrive only through the Message event.
        /// </summary>
        internal async Task<Result> PollSetAsync(IEnumerable<SetParameter> parameters, bool convert, CancellationTokenSource source)
        {
            this.SetMessage = PollSetMessage;
            this.Parameters = parameters;
            this.Convert = convert;

            var tsHelper = new TsHelper()
            {
                Client = this.VspClient
            };

            tsHelper.Response += this.OnResponse;

            // OnStopped reports failed tasks, and sends "stopped" once the helper has finished all
            // tasks.
            tsHelper.Stopped += (object sender, TsHelperStoppedEventArgs args) => OnStopped(tsHelper, args);

            var result = new Result
            {
                Type = ResultType.Info,
                Text = "Опрос набора:"
            };

            try
            {
                await Task.Run(async () =>
                {
                    using (DevExpress.Xpo.UnitOfWork session = VspClient.CreateUnitOfWork(true))
                    {
                        // Lazy, like the repeating overload: each enumeration builds fresh tasks
                        // through CreateTask, which throws for equipment without a group
                        // connection.
                        IEnumerable<TsHelperTask> tasks = parameters.GroupBy(r => r.EquipId)
                            .Select(r => this.CreateTask(session.GetObjectByKey<DbEquip>(r.Key), r.AsEnumerable()));

                        if (tasks.Any())
                        {
                            tsHelper.Start(tasks);

                            while (tsHelper.IsRunning)
                            {
                                if (source.IsCancellationRequested)
                                {
                                    tsHelper.Stop(true, ErrorEnum.CancelByUser.GetDescription());
                                    result.Type = ResultType.Error;
                                    result.Error = "Операция остановлена пользователем.";
                                    // Leaves the worker lambda, so the result returned is the
                                    // cancellation error.
                                    return;
                                }

                                await Task.Delay(150);
                            }
                        }
                    }
                });
            }
            catch (Exception exception)
            {
                result.Type = ResultType.Error;
                result.Error = exception.Message;
            }

            return result;
        }

        /// <summary>
        /// Writes each parameter's Value to its equipment. Requests of equipment under the same
        /// system node are merged into one write task. Per-parameter results arrive through
        /// OnResponse under the writeSet action.
        /// </summary>
        internal async Task<Result> WriteSetAsync(IEnumerable<SetParameter> parameters, CancellationTokenSource source)
        {
            this.SetMessage = WriteSetMessage;
            this.Parameters = parameters;

            var tsHelper = new TsHelper()
            {
                Client = this.VspClient
            };

            tsHelper.Response += this.OnResponse;

            tsHelper.Stopped += (object sender, TsHelperStoppedEventArgs args) => OnStopped(tsHelper, args);
            var result = new Result
            {
                Type = ResultType.Info,
                Text = "Запись данных:"
            };

            try
            {
                await Task.Run(async () =>
                {
                    using (DevExpress.Xpo.UnitOfWork session = VspClient.CreateUnitOfWork(true))
                    {
                        var requestsGroup = parameters.Select(r =>
                        {
                            // The same value goes into Value and ValueWrite. The unit travels with
                            // the request, so the value is written in the unit the user entered it
                            // in.
                            var requestDef = new RequestDef
                            {
                                ParamId = r.EquipTypeParamId,
                                EquipId = r.EquipId,
                                Value = r.Value,
                                ValueWrite = r.Value,
                                MeasureUnitType = r.Unit
                            };
                            if (r.ChannelNumber.HasValue)
                            {
                                // Here the check uses the channel number sent in the request,
                                // unlike CreateTask, which checks the channel number of the
                                // parameter definition. Read and write codes are set only inside
                                // this branch.
                                if (EquipTypeInfo.IsNeedEnterChannel(r.ChannelNumber.Value))
                                {
                                    requestDef.ChannelNumber = r.ChannelNumber.Value;
                                    if (r.ReadCode.HasValue)
                                    {
                                        requestDef.ReadCode = r.ReadCode.Value;
                                    }
                                    if (r.WriteCode.HasValue)
                                    {
                                        requestDef.WriteCode = r.WriteCode.Value;
                                    }
                                }
                            }
                            return requestDef;
                        }).GroupBy(r => r.EquipId);
                        var requests = new List<TsHelperTask>();
                        foreach (var requestGroup in requestsGroup)
                        {
                            var equip = session.GetObjectByKey<DbEquip>(requestGroup.Key);
                            // One task per system node. For example, equipment A and B under node
                            // 7 share one task holding both equipments, their group connections
                            // and all their requests.
                            var request = requests.FirstOrDefault(it => it.SystemNodeId == equip.GroupConnectionId.SystemNodeId.Id);

                            if (request == null)
                            {
                                // Unlike poll tasks, write tasks get Type Write and
                                // ResponseEventTypeEnum.Common.
                                request = new TsHelperTask() { Type = TsHelperTaskTypeEnum.Write, ParamEvents = ResponseEventTypeEnum.Common, SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id };
                                requests.Add(request);
                            }
                            // Upsert keeps one entry per equipment and per group connection when
                            // several equipments share a task.
                            request.UpsertEquip(ObvaTo.Data.Transport.EquipDef.FromDb(equip, false));
                            request.UpsertGroupConnection(equip.GroupConnectionId);
                            request.Requests.AddRange(requestGroup);
                        }
                        if (requests.Any())
                        {
                            tsHelper.Start(requests);

                            while (tsHelper.IsRunning)
                            {
                                if (source.IsCancellationRequested)
                                {
                                    tsHelper.Stop(true, ErrorEnum.CancelByUser.GetDescription());
                                    result.Type = ResultType.Error;
                                    result.Error = "Операция остановлена пользователем.";
                                    break;
                                }

                                await Task.Delay(150);
                            }
                        }
                        else if (result.Type != ResultType.Error)
                        {
                            result.Type = ResultType.Error;
                            result.Error = "Нет параметров для записи.";
                        }
                    }
                });

            }
            catch (Exception exception)
            {
                result.Type = ResultType.Error;
                result.Error = exception.Message;
            }
            return result;
        }

        /// <summary>
        /// Builds one read task for one equipment: its group connection, its equipment definition
        /// and one request per parameter. SystemNodeId comes from the group connection, so
        /// equipment without one throws here.
        /// </summary>
        private TsHelperTask CreateTask(DbEquip equip, IEnumerable<SetParameter> setParams)
        {
            var task = new TsHelperTask() { ParamEvents = ResponseEventTypeEnum.Request, SystemNodeId = equip.GroupConnectionId.SystemNodeId.Id };
            task.UpsertGroupConnection(equip.GroupConnectionId);
            task.UpsertEquip(EquipDef.FromDb(equip, false));
            foreach (var setParameter in setParams)
            {
                var requestDef = new RequestDef()
                {
                    EquipId = equip.Id,
                    ParamId = setParameter.EquipTypeParamId
                };
                // Channel number and read and write codes are copied only when the stored
                // parameter definition's ChannelNumber needs a channel to be entered. A parameter
                // id without a definition makes this line throw.
                if (EquipTypeInfo.IsNeedEnterChannel(equip.Session.GetObjectByKey<DbEquipTypeParam>(setParameter.EquipTypeParamId).ChannelNumber))
                {
                    if (setParameter.ChannelNumber.HasValue)
                    {
                        requestDef.ChannelNumber = setParameter.ChannelNumber.Value;
                    }
                    if (setParameter.ReadCode.HasValue)
                    {
                        requestDef.ReadCode = setParameter.ReadCode.Value;
                    }
                    if (setParameter.WriteCode.HasValue)
                    {
                        requestDef.WriteCode = setParameter.WriteCode.Value;
                    }
                }
                task.Requests.Add(requestDef);
            }
            return task;
        }

        /// <summary>
        /// Each failed task raises its own error message listing the equipment ids of that task.
        /// The "stopped" message is raised only from the stop after which the helper no longer
        /// runs.
        /// </summary>
        private void OnStopped(TsHelper tsHelper, TsHelperStoppedEventArgs args)
        {
            if (!args.GoodRequest)
            {
                OnMessage(new Message
                {
                    Data = new JObject
                    {
                        ["action"] = SetMessage,
                        ["state"] = "error",
                        ["error"] = args.Message,
                        ["equips"] = JArray.FromObject(args.Task.Equips.Select(r => r.Id))
                    }
                });
            }
            if (!tsHelper.IsRunning)
            {
                OnMessage(new Message
                {
                    Data = new JObject
                    {
                        ["action"] = SetMessage,
                        ["state"] = "stopped",
                    }
                });
            }
        }

        /// <summary>
        /// Turns every response item into one message with action and paramId, plus channelNumber
        /// unless the channel is -1. Unknown and InProgress results, and values that fail to parse
        /// to null, still send a message, but one without state or value.
        /// </summary>
        private void OnResponse(object sender, TsHelperResponseEventArgs args)
        {
            if (args.ResponseContent is TsResponseContent response)
            {
                foreach (var item in response.Responses)
                {
                    Message message = new Message { Data = new JObject() { ["action"] = SetMessage, ["paramId"] = item.ParamId } };
                    if (item.ChannelNumber != -1)
                    {
                        message.Data["channelNumber"] = item.ChannelNumber;
                    }
                    MeasureValue measureValue = null;
                    switch (item.Result)
                    {
                        case ErrorEnum.Unknown:
                        case ErrorEnum.InProgress:
                            break;
                        case ErrorEnum.Ok:
                            MeasureUnitInfo equipMeasureUnit = null;
                            // Values[0] is the raw value. Values[1], when present and not null, is
                            // the unit reported by the device.
                            var responseData = ResponseData.Parse(item);
                            if (responseData.Values.Length > 1 && responseData.Values[1] != null)
                            {
                                equipMeasureUnit = MeasureUnitHelper.FindMeasureUnit(responseData.Values[1], false);
                            }

                            measureValue = MeasureValue.Parse(responseData.Values[0], equipMeasureUnit);
                            if (measureValue == null) break;
                            if (measureValue.Error == ErrorEnum.Ok)
                            {
                                if (this.Convert)
                                {
                                    // The parameter is matched by parameter id only. With several
                                    // equipments or channels polling the same parameter, the first
                                    // entry's unit and data type are used for all of them.
                                    var parameter = this.Parameters.FirstOrDefault(r => r.EquipTypeParamId == item.ParamId);
                                    if (parameter != null)
                                    {
                                        var replaceMeasureUnit = MeasureUnitHelper.FindMeasureUnit(parameter.Unit, false);
                                        // Unit types marked IsForReplace keep the value's own
                                        // unit. Any other unit set on the parameter is the target
                                        // of the conversion, and "mu" reports whichever unit was
                                        // used.
                                        if (replaceMeasureUnit.Type.IsForReplace())
                                        {
                                            replaceMeasureUnit = measureValue.MeasureUnit;
                                        }
                                        measureValue = measureValue.ConvertMeasureUnit(replaceMeasureUnit);
                                        message.Data["mu"] = (int)replaceMeasureUnit.Type;
                                        if (parameter.DataType.HasValue)
                                        {
                                            var type = DataTypeInfo.FindDataType(parameter.DataType.Value, false);
                                            if (type != null)
                                            {
                                                measureValue = measureValue.ConvertDataType(type);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    message.Data["mu"] = (int)measureValue.MeasureUnit.Type;
                                }
                                // equipMu is sent only when the device reported a unit, so the
                                // client can show both the device unit and the display unit.
                                if (equipMeasureUnit != null) message.Data["equipMu"] = (int)equipMeasureUnit.Type;
                                message.Data["value"] = new JValue(measureValue.Value);
                                message.Data["state"] = "success";
                            }
                            else
                            {
                                message.Data["state"] = "error";
                                // A parsed value can itself carry an error, which is reported as
                                // text rather than as a value.
                                message.Data["error"] = ServiceHelper.GetErrorText(measureValue.Error);
                            }

                            break;
                        default:
                            // Any other result code is a device or transport error and is reported
                            // as its text.
                            message.Data["state"] = "error";
                            message.Data["error"] = ServiceHelper.GetErrorText(item.Result);
                            break;
                    }
                    OnMessage(message);
                }
            }
        }

        private void OnMessage(Message message)
        {
            // Raises the event only when someone is subscribed; without subscribers messages are
            // dropped.
            this.Message?.Invoke(this, new MessageEventArgs(message));
        }

        #endregion Methodes.Public

        #region Methodes.Internal
        /// <summary>
        /// Получить изделия по идентификатору типа изделия.
        /// </summary>
        /// <param name="equipTypeId">Идентификатор типа изделия.</param>
        /// <returns>Массив изделий.</returns>
        internal JArray GetEquipsByEquipTypeId(int equipTypeId)
        {
            // Lists connected equipment of one type that StatusInfo allows, sorted by display
            // text. Returns an empty array when the client is missing or closed.
            JArray jArray = new JArray();
            if (this.VspClient != null && this.VspClient.IsOpened)
            {
                using (var session = this.VspClient.CreateUnitOfWork(true))
                {
                    // All equipment is loaded and filtered in memory, because the StatusInfo check
                    // cannot run inside the query.
                    var setEquips = session.Query<DbEquip>().ToArray().Where(r => this.StatusInfo.IsAllowedEquip(r.Id) && r.EquipTypeId.Id == equipTypeId
                          && r.GroupConnectionId != null);
                    jArray = new JArray(setEquips.Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["type"] = (int)TreeItemTypeEnum.Equip,
                        ["text"] = FullNameGetter(r.Name, r.SerialNumber, r.EquipTypeId.Name),
                        ["state"] = (int)StatusInfo.GetEquipCommonStatus(r.Id).GetMaxCommonStatus(),
                        ["connectionGroupType"] = r.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0
                    }).OrderBy(r => r["text"]));
                }
            }
            return jArray;
        }
        #endregion
        /// <summary>
        /// Получить набор для правки.
        /// </summary>
        /// <param name="id">Идентификатор набора.</param>
        /// <returns>Объект набора.</returns>
        public JObject Edit(int? id)
        {
            // Has three results: a filled object for an existing set, an empty object for an
            // unknown id or a closed client, and a template for a new set when id is null.
            var jObject = new JObject();
            if (VspClient != null && VspClient.IsOpened)
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    if (id.HasValue)
                    {
                        var set = session.Query<DbSet>().FirstOrDefault(r => r.Id == id);
                        if (set != null)
                        {
                            // params lists every set parameter of the set. equips lists only the
                            // links whose equipment StatusInfo allows. In equips, id is the link
                            // row's id and equipId is the equipment's.
                            jObject = new JObject
                            {
                                ["id"] = set.Id,
                                ["name"] = set.Name,
                                ["type"] = set.Type,
                                ["isOpcAllowed"] = set.IsOpcAllowed,
                                ["isPollAllowed"] = set.IsPollAllowed,
                                ["isCustomizing"] = set.IsCustomizing,
                                ["availableForAll"] = set.AvailableForAll,
                                ["params"] = JArray.FromObject(session.Query<DbSetParam>().ToArray().Where(r => r.SetId.Id == set.Id).Select(r => new SetParam(r))),
                                ["equips"] = JArray.FromObject(
                                session.Query<DbSetEquip>().ToArray().Where(r => r.SetId.Id == set.Id && this.StatusInfo.IsAllowedEquip(r.EquipId.Id))
                                .Select(r => new
                                {
                                    id = r.Id,
                                    equipId = r.EquipId.Id,
                                    type = (int)TreeItemTypeEnum.Equip,
                                    text = FullNameGetter(r.EquipId.Name, r.EquipId.SerialNumber, r.EquipId.EquipTypeId.Name),
                                    state = StatusInfo.GetEquipCommonStatus(r.EquipId.Id).GetMaxCommonStatus(),
                                    connectionGroupType = r.EquipId.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.EquipId.GroupConnectionId.Type].Group.Type : 0
                                }))
                            };
                            // Only equipment sets have an equipment type, so these two fields are
                            // absent for other set types.
                            if (set.EquipTypeId != null)
                            {
                                jObject["equipTypeId"] = set.EquipTypeId.Id;
                                jObject["equipType"] = set.EquipTypeId.Name;
                            }
                        }
                    }
                    else
                    {
                        // Template for a new set: an equipment set with every flag off. It has no
                        // id, which later makes Save create the set.
                        jObject = new JObject
                        {
                            ["name"] = "Новый набор",
                            ["type"] = (int)SetTypeEnum.Equipment,
                            ["isOpcAllowed"] = false,
                            ["isPollAllowed"] = false,
                            ["availableForAll"] = false,
                            ["isCustomizing"] = false
                        };

                    }
                }
            }

            return jObject;
        }
        /// <summary>
        /// Сохранить набор.
        /// </summary>
        /// <param name="set">Набор.</param>
        /// <returns>Массив обновленных параметров.</returns>
        public JArray Save(Set set)
        {
            // A null Id creates a new set, and a non-null Id updates that set. An Id with no
            // matching set saves nothing. The array returned holds only parameters created in this
            // call, and it is empty for new sets.
            var result = new JArray();
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                DbSet dbSet = null;
                if (set.Id != null)
                {
                    dbSet = session.Query<DbSet>().FirstOrDefault(r => r.Id == set.Id);
                }
                else
                {
                    // A new set gets its type and equipment type only here; later saves never
                    // change either.
                    dbSet = new DbSet(session)
                    {
                        Type = set.Type,
                        EquipTypeId = set.EquipTypeId.HasValue ? session.Query<DbEquipType>().FirstOrDefault(r => r.Id == set.EquipTypeId.Value) : null,
                    };
                    // A new set handles no equipment list and no parameters. It is linked at most
                    // to the single EquipId, and only when it is not available to everyone.
                    if (set.EquipId.HasValue && !set.AvailableForAll)
                    {
                        var dbEquip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == set.EquipId.Value);

                        var dbSetEquip = new DbSetEquip(session)
                        {
                            EquipId = dbEquip,
                            SetId = dbSet,
                        };
                    }
                }
                if (dbSet != null)
                {
                    dbSet.Name = set.Name;
                    dbSet.IsOpcAllowed = set.IsOpcAllowed;
                    dbSet.IsPollAllowed = set.IsPollAllowed;
                    dbSet.AvailableForAll = set.AvailableForAll;
                    dbSet.IsCustomizing = set.IsCustomizing;

                    if (set.Id != null)
                    {
                        var dbSetEquips = session.Query<DbSetEquip>().Where(r => r.SetId.Id == set.Id.Value).ToArray();
                        // A set available to everyone keeps no equipment links, so all existing
                        // links are deleted.
                        if (set.AvailableForAll)
                        {
                            foreach (var item in dbSetEquips) item.Delete();
                        }
                        else
                        {
                            // Brings the links in line with set.Equips: it deletes links to
                            // equipment not in the list and adds links for listed equipment that
                            // has none. Keys that do not exist are skipped by the loader.
                            var dbEquips = session.GetObjectsByKeys<DbEquip>(set.Equips, true).ToArray();
                            foreach (var item in dbSetEquips.Where(r => !dbEquips.Contains(r.EquipId))) item.Delete();
                            foreach (var item in dbEquips.Except(dbSetEquips.Select(r => r.EquipId)))
                            {
                                var dbSetEquip = new DbSetEquip(session)
                                {
                                    SetId = dbSet,
                                    EquipId = item,
                                };
                            }
                        }
                        var parameters = set.Parameters ?? new SetParam[0];
                        var dbSetParams = session.Query<DbSetParam>().Where(r => r.SetId.Id == set.Id.Value).ToArray();
                        // Parameters sent with an Id are the ones to keep. Every other stored
                        // parameter of this set is deleted on the next line.
                        var dbParams = session.GetObjectsByKeys<DbSetParam>(parameters.Where(r => r.Id.HasValue).Select(r => r.Id).ToArray(), true).ToList();

                        foreach (var item in dbSetParams.Where(r => !dbParams.Contains(r))) item.Delete();

                        var dbEquipTypeParams = session.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipTypeParam, parameters.Where(r => !r.Id.HasValue).Select(r => r.EquipTypeParamId).ToArray(), true).Cast<DbEquipTypeParam>();
                        var addedParams = new List<DbSetParam>();
                        // Parameters without an Id are created from their equipment type
                        // parameter, whose name becomes the set parameter's name. Mu is stored as
                        // its integer value.
                        foreach (var item in parameters.Where(r => !r.Id.HasValue))
                        {
                            var equipTypeParam = session.GetObjectByKey<DbEquipTypeParam>(item.EquipTypeParamId);
                            var equip = session.GetObjectByKey<DbEquip>(item.EquipId);
                            addedParams.Add(new DbSetParam(session)
                            {
                                SetId = dbSet,
                                EquipTypeParamId = equipTypeParam,
                                Name = equipTypeParam.Name,
                                MeasureUnit = (int)item.Mu,
                                DataType = (int?)item.DataType,
                                EquipId = equip,
                                ChannelNumber = item.ChannelNumber,
                                Value = item.Value,
                                ReadCode = item.ReadCode,
                                WriteCode = item.WriteCode
                            });
                        }

                        // Kept parameters get their unit, data type, value, channel and codes
                        // overwritten from the request. Their name, equipment and source parameter
                        // stay unchanged.
                        foreach (var param in dbParams)
                        {
                            var item = parameters.FirstOrDefault(r => r.Id == param.Id);
                            if (item != null)
                            {
                                param.MeasureUnit = (int)item.Mu;
                                param.DataType = (int?)item.DataType;
                                param.Value = item.Value;
                                param.ChannelNumber = item.ChannelNumber;
                                param.ReadCode = item.ReadCode;
                                param.WriteCode = item.WriteCode;
                            }
                        }

                        session.CommitChanges();
                        if (addedParams.Any())
                        {
                            // Built after CommitChanges, so the returned SetParam objects reflect
                            // the rows as committed.
                            result = JArray.FromObject(addedParams.Select(r => new SetParam(r)));
                        }
                    }
                    else
                    {
                        // New sets are committed here, after the link row, if any, was created in
                        // the same unit of work.
                        session.CommitChanges();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Tracks one equipment in the repeating poll: the parameters to rebuild its task from, the
        /// task itself, and when it last stopped.
        /// </summary>
        private class TaskWrapper
        {
            public TsHelperTask Task { get; set; }
            public DbEquip Equip { get; set; }
            public IEnumerable<SetParameter> Params { get; set; }
            /// <summary>
            /// Null while the task runs. The Stopped handler sets it to the tick count, and the
            /// poll loop compares it with the pause before restarting the task.
            /// </summary>
            public uint? LastTick { get; set; }
        }

        /// <summary>
        /// Gathers, while GetData builds the table, everything known about one (parameter, channel)
        /// column: the units seen in its rows, the resolved unit, the data type, the CLR type and
        /// the unique caption.
        /// </summary>
        private class Column
        {
            public Column(int channelNumber, DbEquipTypeParam param)
            {
                this.ChannelNumber = channelNumber;
                Param = param;
            }
            public DbEquipTypeParam Param { get; }
            public int ChannelNumber { get; }
            public Type Type { get; set; }
            public string Caption { get; set; }
            public MeasureUnitInfo MeasureUnit { get; set; }
            public DataTypeInfo DataType { get; set; }
            public DbSetParam PollSetParam { get; set; }
            /// <summary>
            /// Filled only from successful rows. It may hold null for rows without a unit, which
            /// unit resolution filters out.
            /// </summary>
            public HashSet<MeasureUnitInfo> MeasureUnits { get; } = new HashSet<MeasureUnitInfo>();
            /// <summary>
            /// Получить ключ.
            /// </summary>
            /// <returns>Ключ.</returns>
            public string GetKey()
            {
                // The key is the parameter id for channel -1 and "id:channel" otherwise; for
                // example parameter 12 gives "12", and its channel 3 gives "12:3".
                if (ChannelNumber == -1) return string.Format("{0}", Param.Id);
                return string.Format("{0}:{1}", Param.Id, ChannelNumber);
            }
        }
    }
}
