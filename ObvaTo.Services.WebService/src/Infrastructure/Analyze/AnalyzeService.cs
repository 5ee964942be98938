/*
 * Produces three kinds of analysis for one metering point. Two of them read its minute archive: a
 * temperature-graph check of supply and return temperatures, and a hot water supply quality check.
 * The third is a settings-driven event analysis. GetData and Export both load the DbMeasureScheme
 * by id inside one session bag and call FillTemperatureData or FillQualityHwsData. Those methods
 * validate equipment, settings, scheme file and archive table, throwing UserException with a
 * user-facing message at the first gap, then return one row per archive record in time order.
 * GetData shapes the rows into column, data and chart JSON, while Export flattens them into string
 * cells for the inherited Export. Analyze is separate: it checks access, resolves an event setting
 * and copies a DataTable built by MeasureSchemeAnalysisContext into JSON rows.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Analysis;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Infrastructure.Base;
using System.Reflection;

namespace ObvaTo.Services.WebService.Infrastructure.Analyze
{
    class AnalyzeService : BaseService
    {
        /// <summary>
        /// Hands the client and status info to BaseService; VspClient opens every session here and
        /// StatusInfo gates access in Analyze.
        /// </summary>
        public AnalyzeService(VspClient client, StatusInfo statusInfo)
            : base(client, statusInfo)
        {

        }

        /// <summary>
        /// Reports domain failures inside the returned JSON instead of throwing. A UserException
        /// from a fill method is caught per branch, so columns and an empty data array are still
        /// sent with an "error" key. A UserException elsewhere reaches the outer catch, and other
        /// exceptions propagate. For an analyzeType other than the two handled, only pointName is
        /// set.
        /// </summary>
        public JObject GetData(int id, DateTime timeStart, DateTime timeEnd, AnalyseTypeEnum analyzeType)
        {
            var json = new JObject();
            try
            {
                using (var session = VspClient.CreateSessionBag(true))
                {
                    // Looks the point up in the definitions session; this one object feeds the
                    // properties lookup, the fill method and pointName.
                    var scheme = session.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);
                    if (analyzeType == AnalyseTypeEnum.TemperatureGraph)
                    {
                        // When FromDb returns null for this scheme, the result of FromDb with a
                        // null scheme is used instead.
                        var analysisProperties = TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, scheme) ?? TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, null);

                        List<TemperatureGraphAnalysisRowByDate> lst;
                        try
                        {
                            // Validation failures inside the fill method surface here as
                            // UserException; an empty list keeps the column, data and chart
                            // building below uniform.
                            lst = FillTemperatureData(session, analysisProperties, timeStart, timeEnd, scheme);
                        }
                        catch (UserException ex)
                        {
                            json["error"] = ex.Message;
                            lst = new List<TemperatureGraphAnalysisRowByDate>();
                        }

                        // Column order comes from GetTemperatureColumns; "prop" is the camel-cased
                        // property name, which is exactly the key each data row uses below, so the
                        // client can pair them.
                        json["columns"] = JArray.FromObject(GetTemperatureColumns().
                            Select(r => new JObject
                            {
                                ["prop"] = r.Name.ToCamelCase(),
                                ["name"] = r.GetDescription()
                            }));

                        // Every key is derived from the same PropertyInfo names through
                        // ToCamelCase, so renaming a property changes the JSON contract; the
                        // record collections are nested as objects via ToJObject.
                        json["data"] = new JArray(lst.Select(r => new JObject
                        {
                            [TemperatureGraphAnalysisRowByDate.TimeProperty.Name.ToCamelCase()] = r.Time,
                            [TemperatureGraphAnalysisRowByDate.OnOffRecordsProperty.Name.ToCamelCase()] = r.OnOffRecords.ToJObject(),
                            [TemperatureGraphAnalysisRowByDate.CAARecordsProperty.Name.ToCamelCase()] = r.CAARecords.ToJObject(),
                            [TemperatureGraphAnalysisRow.TnvProperty.Name.ToCamelCase()] = r.Tnv,
                            [TemperatureGraphAnalysisRow.T1Property.Name.ToCamelCase()] = r.T1,
                            [TemperatureGraphAnalysisRow.T1grProperty.Name.ToCamelCase()] = r.T1gr,
                            [TemperatureGraphAnalysisRow.Dt1Property.Name.ToCamelCase()] = r.Dt1,
                            [TemperatureGraphAnalysisRow.Dt1PerProperty.Name.ToCamelCase()] = r.Dt1Per,
                            [TemperatureGraphAnalysisRow.T1EventProperty.Name.ToCamelCase()] = r.T1Event,
                            [TemperatureGraphAnalysisRow.T2Property.Name.ToCamelCase()] = r.T2,
                            [TemperatureGraphAnalysisRow.T2grProperty.Name.ToCamelCase()] = r.T2gr,
                            [TemperatureGraphAnalysisRow.Dt2Property.Name.ToCamelCase()] = r.Dt2,
                            [TemperatureGraphAnalysisRow.Dt2PerProperty.Name.ToCamelCase()] = r.Dt2Per,
                            [TemperatureGraphAnalysisRow.T2EventProperty.Name.ToCamelCase()] = r.T2Event
                        }));
                        // Every series is added twice: chartsByDate plots it against the row date,
                        // chartsByTnv against the outside temperature Tnv.
                        var chartsByDate = new JObject();
                        var chartsByTnv = new JObject();

                        // The T1 bound series are drawn only when the scheme's analysis type is 1
                        // and the matching T1 threshold is set, while the T2 bound series depend
                        // on their threshold alone. Example: type 0 with T1more set gives fek
                        // false, so no T1grmax chart appears.
                        var fek = scheme.TemperatureGraphAnalysisType == 1 && analysisProperties.T1more != null;
                        var rer = scheme.TemperatureGraphAnalysisType == 1 && analysisProperties.T1less != null;
                        var rel = analysisProperties.T2more != null;
                        var rem = analysisProperties.T2less != null;

                        // Rows without Tnv are dropped and the rest are ordered by Tnv descending.
                        // When the analysis type is not 1, FillTemperatureData leaves every Tnv
                        // null, so this sequence is empty and every chartsByTnv series has no
                        // values. The query is deferred and re-evaluated by each Select below.
                        var ros = lst.Where(r => r.Tnv.HasValue).OrderByDescending(r => r.Tnv);

                        //по дате -------------------------------------------
                        if (fek)
                        {
                            // Keys of both chart objects are the raw property names, not
                            // camel-cased like the data keys.
                            chartsByDate[TemperatureGraphAnalysisRow.T1grmaxProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T1grmaxProperty, lst.Select(r => new JObject
                            {
                                ["x"] = r.Time,
                                ["y"] = r.T1grmax
                            }), Color.DarkRed);
                            chartsByTnv[TemperatureGraphAnalysisRow.T1grmaxProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T1grmaxProperty, ros.Select(r => new JObject
                            {
                                ["x"] = r.Tnv,
                                ["y"] = r.T1grmax
                            }), Color.DarkRed);
                        }

                        // T1 is always charted; against Tnv it is passed type "point" rather than
                        // the default "line".
                        chartsByDate[TemperatureGraphAnalysisRow.T1Property.Name] = GetChart(TemperatureGraphAnalysisRow.T1Property, lst.Select(r => new JObject
                        {
                            ["x"] = r.Time,
                            ["y"] = r.T1
                        }), Color.Red);
                        chartsByTnv[TemperatureGraphAnalysisRow.T1Property.Name] = GetChart(TemperatureGraphAnalysisRow.T1Property, ros.Select(r => new JObject
                        {
                            ["x"] = r.Tnv,
                            ["y"] = r.T1
                        }), Color.Red, "point");

                        // Paired with fek: this T1 bound appears only for analysis type 1 with
                        // T1less set.
                        if (rer)
                        {
                            chartsByDate[TemperatureGraphAnalysisRow.T1grminProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T1grminProperty, lst.Select(r => new JObject
                            {
                                ["x"] = r.Time,
                                ["y"] = r.T1grmin
                            }), Color.Orange);
                            chartsByTnv[TemperatureGraphAnalysisRow.T1grminProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T1grminProperty, ros.Select(r => new JObject
                            {
                                ["x"] = r.Tnv,
                                ["y"] = r.T1grmin
                            }), Color.Orange);
                        }

                        // T2 bound charts need only T2more, whatever the analysis type.
                        if (rel)
                        {
                            chartsByDate[TemperatureGraphAnalysisRow.T2grmaxProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T2grmaxProperty, lst.Select(r => new JObject
                            {
                                ["x"] = r.Time,
                                ["y"] = r.T2grmax
                            }), Color.MediumSlateBlue);
                            chartsByTnv[TemperatureGraphAnalysisRow.T2grmaxProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T2grmaxProperty, ros.Select(r => new JObject
                            {
                                ["x"] = r.Tnv,
                                ["y"] = r.T2grmax
                            }), Color.MediumSlateBlue);
                        }

                        // T2, like T1, is unconditional and drawn as points on the Tnv axis.
                        chartsByDate[TemperatureGraphAnalysisRow.T2Property.Name] = GetChart(TemperatureGraphAnalysisRow.T2Property, lst.Select(r => new JObject
                        {
                            ["x"] = r.Time,
                            ["y"] = r.T2
                        }), Color.DodgerBlue);
                        chartsByTnv[TemperatureGraphAnalysisRow.T2Property.Name] = GetChart(TemperatureGraphAnalysisRow.T2Property, ros.Select(r => new JObject
                        {
                            ["x"] = r.Tnv,
                            ["y"] = r.T2
                        }), Color.DodgerBlue, "point");

                        // Only when T2less is set.
                        if (rem)
                        {
                            chartsByDate[TemperatureGraphAnalysisRow.T2grminProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T2grminProperty, lst.Select(r => new JObject
                            {
                                ["x"] = r.Time,
                                ["y"] = r.T2grmin
                            }), Color.LightBlue);
                            chartsByTnv[TemperatureGraphAnalysisRow.T2grminProperty.Name] = GetChart(TemperatureGraphAnalysisRow.T2grminProperty, ros.Select(r => new JObject
                            {
                                ["x"] = r.Tnv,
                                ["y"] = r.T2grmin
                            }), Color.LightBlue);
                        }

                        // Tnv is plotted only against date; chartsByTnv gets no Tnv series.
                        chartsByDate[TemperatureGraphAnalysisRow.TnvProperty.Name] = GetChart(TemperatureGraphAnalysisRow.TnvProperty, lst.Select(r => new JObject
                        {
                            ["x"] = r.Time,
                            ["y"] = r.Tnv
                        }), Color.Gray);

                        json["chartsByDate"] = chartsByDate;
                        json["chartsByTnv"] = chartsByTnv;
                    }
                    else if (analyzeType == AnalyseTypeEnum.QualityHws)
                    {
                        // Same error handling as the temperature branch: a UserException becomes
                        // an "error" key with an empty data list.
                        List<QualityHwsAnalisysByDate> data;
                        try
                        {
                            data = FillQualityHwsData(session, timeStart, timeEnd, scheme);
                        }
                        catch (UserException ex)
                        {
                            json["error"] = ex.Message;
                            data = new List<QualityHwsAnalisysByDate>();
                        }

                        // Rows are serialized wholesale with JObject.FromObject, so keys follow
                        // Json.NET's default naming of the public members rather than the explicit
                        // camel-case mapping used above.
                        json["data"] = new JArray(data.Select(r => JObject.FromObject(r)));

                        // Here "columns" is an object keyed by raw property name with the
                        // description as value, not the array of prop and name pairs the
                        // temperature branch sends.
                        var columns = new JObject();
                        foreach (var prop in GetQualityHwsColumns())
                        {
                            columns[prop.Name] = prop.GetDescription();
                        }
                        json["columns"] = columns;

                        // Quality data has only date-based charts: the inlet temperature and its
                        // max and min, with no Tnv axis.
                        json["chartsByDate"] = new JObject
                        {
                            [QualityHwsAnalisysRow.tHwsInMaxProperty.Name] = GetChart(
                                            QualityHwsAnalisysRow.tHwsInMaxProperty,
                                            data.Select(r => new JObject
                                            {
                                                ["x"] = r.Time,
                                                ["y"] = r.tHwsInMax
                                            }),
                                            Color.DarkRed),
                            [QualityHwsAnalisysRow.tHwsInProperty.Name] = GetChart(
                                            QualityHwsAnalisysRow.tHwsInProperty,
                                            data.Select(r => new JObject
                                            {
                                                ["x"] = r.Time,
                                                ["y"] = r.tHwsIn
                                            }),
                                            Color.Red),
                            [QualityHwsAnalisysRow.tHwsInMinProperty.Name] = GetChart(
                                            QualityHwsAnalisysRow.tHwsInMinProperty,
                                            data.Select(r => new JObject
                                            {
                                                ["x"] = r.Time,
                                                ["y"] = r.tHwsInMin
                                            }),
                                            Color.DarkOrange)
                        };
                    }
                    // Set after either branch, so the name is returned even when the fill failed
                    // and data is empty.
                    json["pointName"] = scheme.FullName;
                }
            }
            catch (UserException ex)
            {
                json["error"] = ex.Message;
            }
            return json;
        }

        /// <summary>
        /// Returns a result tuple instead of throwing: StatusCode is 0 on success, 550 for a
        /// UserException and 500 otherwise. Unlike GetData, a validation failure in a fill method
        /// is not turned into an empty table but fails the whole export with 550. For an unhandled
        /// analyzeType, columns and rows stay null and are still passed on.
        /// </summary>
        public async Task<(bool Status, byte[] Data, string FileName, string Error, int StatusCode)> Export(int id, DateTime timeStart, DateTime timeEnd, ExportType type, AnalyseTypeEnum analyzeType)
        {
            try
            {
                using (var session = VspClient.CreateSessionBag(true))
                {
                    var scheme = session.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);

                    IEnumerable<string> columns = null;
                    if (analyzeType == AnalyseTypeEnum.TemperatureGraph)
                    {
                        // Header texts are the property descriptions in GetTemperatureColumns
                        // order; the hand-built row arrays below must keep that exact order.
                        columns = GetTemperatureColumns().Select(r => r.GetDescription());
                    }
                    else if (analyzeType == AnalyseTypeEnum.QualityHws)
                    {
                        columns = GetQualityHwsColumns().Select(r => r.GetDescription());
                    }
                    IEnumerable<IEnumerable<string>> rows = null;
                    if (analyzeType == AnalyseTypeEnum.TemperatureGraph)
                    {
                        var analysisProperties = TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, scheme) ?? TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, null);
                        // Each row becomes fourteen cells in header order. The date is formatted
                        // dd.MM.yyyy and numbers use the invariant culture, so 70.5 is always
                        // "70.5" whatever the server locale. A null value gives an empty cell,
                        // booleans become Да or Нет, and the record collections use their
                        // ToString.
                        rows = FillTemperatureData(session, analysisProperties, timeStart, timeEnd, scheme).Select(r => new[] { r.Time.ToString("dd.MM.yyyy"), r.Tnv.HasValue ? r.Tnv.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.T1.HasValue ? r.T1.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.T1gr.HasValue ? r.T1gr.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.Dt1.HasValue ? r.Dt1.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.Dt1Per.HasValue ? r.Dt1Per.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.T1Event.HasValue ? (r.T1Event.Value ? "Да" : "Нет") : "",
                                r.T2.HasValue ? r.T2.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.T2gr.HasValue ? r.T2gr.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.Dt2.HasValue ? r.Dt2.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.Dt2Per.HasValue ? r.Dt2Per.Value.ToString(CultureInfo.InvariantCulture) : "",
                                r.T2Event.HasValue ? (r.T2Event.Value ? "Да" : "Нет") : "",
                                r.OnOffRecords.ToString(),
                                r.CAARecords.ToString() });
                    }
                    else if (analyzeType == AnalyseTypeEnum.QualityHws)
                    {
                        // Eight cells matching GetQualityHwsColumns: date, inlet temperature, then
                        // each range flag as Да, Нет or empty when null.
                        rows = FillQualityHwsData(session, timeStart, timeEnd, scheme).Select(r => new[] { r.Time.ToString("dd.MM.yyyy"),
                            r.tHwsIn.HasValue ? r.tHwsIn.Value.ToString(CultureInfo.InvariantCulture) : "",
                            r.TMore75Event.HasValue?(r.TMore75Event.Value?"Да":"Нет"):"",
                            r.TMore60less75Event.HasValue?(r.TMore60less75Event.Value?"Да":"Нет"):"",
                            r.TMore57less60Event.HasValue?(r.TMore57less60Event.Value?"Да":"Нет"):"",
                            r.TMore54less57Event.HasValue?(r.TMore54less57Event.Value?"Да":"Нет"):"",
                            r.TMore51less54Event.HasValue?(r.TMore51less54Event.Value?"Да":"Нет"):"",
                            r.Tless51Event.HasValue?(r.Tless51Event.Value?"Да":"Нет"):""});
                    }
                    // The name combines a prefix chosen by analysis type, the point's full name,
                    // and the ExportType member name lower-cased as the extension.
                    var fileName = "Анализ " + (analyzeType == AnalyseTypeEnum.TemperatureGraph ? "температурного графика" : "качества поставки ГВС ТУ") + " - " + scheme.FullName + "." + type.ToString().ToLower();
                    // The base Export receives the header and rows as one tuple; it is awaited
                    // inside the using block, so the session is still open.
                    var data = await Export((columns, rows), type);
                    return (true, data, fileName, string.Empty, 0);
                }
            }
            catch (AggregateException ex)
            {
                // A task failure wrapped in AggregateException maps to 500 like any unexpected
                // error; these specific catches must stay above the general one.
                return (false, null, null, ex.Message, 500);
            }
            catch (UserException ex)
            {
                // Validation messages get the distinct code 550 so the caller can tell them from
                // server faults.
                return (false, null, null, ex.Message, 550);
            }
            catch (Exception ex)
            {
                return (false, null, null, ex.Message, 500);
            }
        }

        /// <summary>
        /// Checks run in a fixed order, and each failure throws a UserException with a user-facing
        /// message. The order is period, equipment, equipment type, its latest settings, system
        /// type, scheme file, supply and return channels, temperature graph, outside temperatures
        /// when needed, and archive table. Only then is the minute archive read. Note that schema
        /// is the database row and scheme is the SchemeInfo loaded from it.
        /// </summary>
        private List<TemperatureGraphAnalysisRowByDate> FillTemperatureData(VspDataSession<UnitOfWork, UnitOfWork> session, TemperatureGraphAnalysisProperties reviewProperties, DateTime timeStart, DateTime timeEnd, DbMeasureScheme schema)
        {
            // Equal start and end pass; only a reversed period is rejected.
            if (timeStart > timeEnd)
            {
                throw new UserException("Время начала периода позже окончания периода.");
            }
            // The null-conditional chain makes a point without node equipment take the same error
            // path as one whose node has no equipment.
            var equip = schema.NodeEquipId?.EquipId;
            if (equip == null)
            {
                throw new UserException("Не удалось определить прибор точки учета.");
            }
            // The stored type code is cast to the enum and looked up; an unknown code yields null.
            var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType == null)
            {
                throw new UserException("Не удалось определить модель прибора.");
            }

            var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(equip);
            // Only the last saved settings are checked, with the MeasureSchemeManage reason; any
            // result other than Ok aborts.
            if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.MeasureSchemeManage, true) != EquipSettingsCheckResultEnum.Ok)
            {
                throw new UserException("Не заданы настройки прибора.");
            }

            // The scheme's system type must be one that permits temperature-graph analysis.
            if (!SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)schema.SchemeId.SystemType))
            {
                throw new UserException("Система не поддерживается.");
            }

            // Channel definitions come from a scheme file stored in the database, not from the
            // schema row itself.
            var scheme = SchemeInfo.Load(FileStore.FromDatabase(schema.SchemeId));
            if (scheme == null)
            {
                throw new UserException("Не удалось определить схему потребления.");
            }

            // Only channel number 1 of the Supply type is used; further supply channels are
            // ignored.
            var supply = scheme.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.Supply, 1)));
            if (supply == null)
            {
                throw new UserException("Не удалось найти подающий трубопровод.");
            }
            var discharge = scheme.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.Discharge, 1)));
            if (discharge == null)
            {
                throw new UserException("Не удалось найти обратный трубопровод.");
            }

            // Both temperature field names come from these parameters and are selected below as
            // columns 1 and 2.
            var temperatureParamSup = supply.SchemeParams[CommonParamEnum.Temperature];
            var temperatureParamDs = discharge.SchemeParams[CommonParamEnum.Temperature];

            if (schema.TemperatureGraphId == null)
            {
                throw new UserException("Не удалось определить температурный график.");
            }
            // An empty graph is rejected, so the row analysis always has values to compare
            // against.
            var graph = Data.TemperatureGraph.FromDb(schema.TemperatureGraphId);
            if (graph.Values.Count == 0)
            {
                throw new UserException("Температурный график не содержит значения.");
            }

            TemperatureOutside outside = null;
            // Outside temperatures are required and loaded only for analysis type 1; otherwise
            // outside stays null and every row gets a null Tnv.
            if (schema.TemperatureGraphAnalysisType == 1)
            {
                if (schema.TemperatureOutsideId == null)
                {
                    throw new UserException("Не удалось определить справочник Тнв.");
                }
                // Outside values are loaded only for the requested period, and an empty result
                // aborts.
                outside = TemperatureOutside.FromDb(schema.TemperatureOutsideId, timeStart, timeEnd);
                if (outside.Values.Count == 0)
                {
                    throw new UserException("В справочнике Tнв нет данных за указанный период");
                }
            }

            // The minute-archive class is resolved for this scheme, and its table is checked first
            // so a missing table gives a readable message instead of a database error.
            var xpInfo = scheme.GetXPClassInfo(session, ArchiveTypeEnum.Minute);
            if (!VspDataHelper.StorageTableExists(session.SessionSpData, xpInfo))
            {
                throw new UserException("В базе данных отсутствует таблица архива.");
            }

            // Both ends use the span FromTimes(0, 1); their ToInt forms are compared with the
            // integer TimeStamp column.
            var timeInterval = new ArchiveTimeStampInterval(
                 new ArchiveTimeStamp(ArchiveTimeSpan.FromTimes(0, 1), timeStart),
                 new ArchiveTimeStamp(ArchiveTimeSpan.FromTimes(0, 1), timeEnd)
            );

            // Selection order is fixed: the loop reads item[0] as time, item[1] as supply and
            // item[2] as return temperature, so reordering this list breaks the mapping.
            var properties = new CriteriaOperatorCollection
            {
                DbBaseArchive.Fields.Time,
                new OperandProperty(temperatureParamSup.GetFieldName()),
                new OperandProperty(temperatureParamDs.GetFieldName())
            };

            // Both period bounds are inclusive, and only archive rows of this point are taken.
            var criteria = CriteriaOperator.And(
                new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(schema.Id), BinaryOperatorType.Equal),
                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
            );

            // Ascending timestamps make the rows, and thus the date charts, chronological.
            var sortings = new SortingCollection { new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending) };

            // XPO SelectData with no grouping, no group criteria, deleted rows excluded, no skip
            // and a top of 0, which returns all matches in the given order.
            var selectResult = session.SessionSpData.SelectData(
                xpInfo,
                properties,
                criteria,
                null,
                null,
                false,
                0,
                0,
                sortings);

            // An empty archive for the period is reported as a user error rather than an empty
            // table.
            if (selectResult.Count == 0)
            {
                throw new UserException("Нет данных за указанный период.");
            }

            // All on/off and commercial-approval-absence records of the point are loaded once and
            // then filtered in memory per row, so no query runs per archive row.
            var archiveEventRecords = session.SessionSpData.Query<DbMeasureSchemeOnOffRecord>().Where(r => r.MeasureSchemeId.Id == schema.Id).ToArray();
            var caaRecords = session.SessionSpData.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>().Where(r => r.MeasureSchemeId.Id == schema.Id).ToArray();

            var rows = new List<TemperatureGraphAnalysisRowByDate>();
            foreach (var item in selectResult)
            {
                double? valSupA = null;
                double? valDsA = null;

                // Position 0 is the time column from the selection list above.
                var time = (DateTime)item[0];
                // The row's window start is the row time moved by the interval's span with a step
                // of -1, plus one second. Records overlapping the window from this start to the
                // row time are attached to the row below.
                var rowTimeStart = ArchiveTimeStamp.Move(timeInterval.TimeStart.Span, time, -1).AddSeconds(1);

                if (item[1] != null)
                {
                    // Temperatures are rounded to two decimals before analysis, so comparisons use
                    // the rounded values.
                    valSupA = VspCommonHelper.Round(Convert.ToDouble(item[1]), 2);
                }
                if (item[2] != null)
                {
                    valDsA = VspCommonHelper.Round(Convert.ToDouble(item[2]), 2);
                }

                // Tnv is null when there is no outside reference or when GetValueByTime returns
                // nothing of type TemperatureOutsideValue for this time.
                double? tnv = outside?.GetValueByTime(time) is TemperatureOutsideValue outsideValue ? VspCommonHelper.Round(outsideValue.Tnv, 2) : (double?)null;
                // Only the date part is kept, so two archive records on the same day give two rows
                // with equal dates.
                var row = new TemperatureGraphAnalysisRowByDate(time.Date, tnv, valSupA, valDsA);
                // The properties, the scheme's analysis type cast to the enum and the graph go
                // into the row's Аnalyze call; GetData and Export then read the row's bound, delta
                // and event members.
                row.Аnalyze(reviewProperties, (TemperatureGraphAnalysisTypeEnum)schema.TemperatureGraphAnalysisType, graph);

                var onOffRecords = archiveEventRecords.Where(r => r.OverlapsWith(rowTimeStart, time)).ToArray();
                row.OnOffRecords = new MeasureSchemeOnOffRecordCollection(onOffRecords);

                var cAARecords = caaRecords.Where(r => r.OverlapsWith(rowTimeStart, time)).ToArray();
                // Unlike on/off records, the absence collection is also given the point's own
                // start and end together with the row window.
                row.CAARecords = new MeasureSchemeCommercialApprovalAbsenceRecordCollection(cAARecords, schema.TimeStart, schema.TimeEnd, rowTimeStart, time);

                rows.Add(row);
            }
            return rows;
        }

        /// <summary>
        /// Same validation chain as FillTemperatureData up to the archive table, but it needs the
        /// first hot water supply channel instead of supply and return, and no temperature graph or
        /// outside temperatures. It reads temperature and delta temperature from the minute
        /// archive.
        /// </summary>
        private List<QualityHwsAnalisysByDate> FillQualityHwsData(VspDataSession<UnitOfWork, UnitOfWork> session, DateTime timeStart, DateTime timeEnd, DbMeasureScheme schema)
        {
            if (timeStart > timeEnd)
            {
                throw new UserException("Время начала периода позже окончания периода.");
            }
            DbEquip equip = schema.NodeEquipId?.EquipId;
            if (equip == null)
            {
                throw new UserException("Не удалось определить прибор точки учета.");
            }
            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
            if (equipType == null)
            {
                throw new UserException("Не удалось определить модель прибора.");
            }

            EquipSettingsInfo equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(equip);
            if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.MeasureSchemeManage, true) != EquipSettingsCheckResultEnum.Ok)
            {
                throw new UserException("Не заданы настройки прибора.");
            }

            if (!SchemeHelper.AllowQualityHws((SchemeSystemTypeEnum)schema.SchemeId.SystemType))
            {
                throw new UserException("Система не поддерживается.");
            }

            var scheme = SchemeInfo.Load(FileStore.FromDatabase(schema.SchemeId));
            if (scheme == null)
            {
                throw new UserException("Не удалось определить схему потребления.");
            }

            // Only hot water supply channel 1 is considered.
            var supply = scheme.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.HotWaterSupply, 1)));
            if (supply == null)
            {
                throw new UserException("Не удалось найти подающий трубопровод.");
            }
            var temperatureParamSup = supply.SchemeParams[CommonParamEnum.Temperature];
            // Column 2 of the selection carries this delta parameter, not a second temperature.
            var deltaParamSup = supply.SchemeParams[CommonParamEnum.DeltaTemperature];
            var xpInfo = scheme.GetXPClassInfo(session, ArchiveTypeEnum.Minute);
            if (!VspDataHelper.StorageTableExists(session.SessionSpData, xpInfo))
            {
                throw new UserException("В базе данных отсутствует таблица архива.");
            }

            var timeInterval = new ArchiveTimeStampInterval(
                 new ArchiveTimeStamp(ArchiveTimeSpan.FromTimes(0, 1), timeStart),
                 new ArchiveTimeStamp(ArchiveTimeSpan.FromTimes(0, 1), timeEnd)
            );

            // Order here fixes item[1] as temperature and item[2] as delta in the loop below.
            var properties = new CriteriaOperatorCollection
            {
                DbBaseArchive.Fields.Time,
                new OperandProperty(temperatureParamSup.GetFieldName()),
                new OperandProperty(deltaParamSup.GetFieldName())
            };

            var criteria = CriteriaOperator.And(
                new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(schema.Id), BinaryOperatorType.Equal),
                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
            );

            var sortings = new SortingCollection { new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending) };

            var selectResult = session.SessionSpData.SelectData(
                xpInfo,
                properties,
                criteria,
                null,
                null,
                false,
                0,
                0,
                sortings);

            if (selectResult.Count == 0)
            {
                throw new UserException("Нет данных за указанный период.");
            }

            var rows = new List<QualityHwsAnalisysByDate>();
            foreach (var item in selectResult)
            {
                double? valSupA = null;
                double? valDeltaA = null;

                var time = (DateTime)item[0];

                if (item[1] != null)
                {
                    valSupA = VspCommonHelper.Round(Convert.ToDouble(item[1]), 2);
                }
                if (item[2] != null)
                {
                    // Delta keeps three decimals while temperature keeps two.
                    valDeltaA = VspCommonHelper.Round(Convert.ToDouble(item[2]), 3);
                }

                // The constructor takes delta before temperature, the reverse of the selection
                // order.
                rows.Add(new QualityHwsAnalisysByDate(time.Date, valDeltaA, valSupA));
            }
            return rows;
        }

        /// <summary>
        /// Defines the column order shared by GetData's column list and Export's header; Export's
        /// row cells are written by hand in this same order.
        /// </summary>
        private PropertyInfo[] GetTemperatureColumns()
        {
            return new[] {
                TemperatureGraphAnalysisRowByDate.TimeProperty,
                TemperatureGraphAnalysisRow.TnvProperty,
                TemperatureGraphAnalysisRow.T1Property,
                TemperatureGraphAnalysisRow.T1grProperty,
                TemperatureGraphAnalysisRow.Dt1Property,
                TemperatureGraphAnalysisRow.Dt1PerProperty,
                TemperatureGraphAnalysisRow.T1EventProperty,
                TemperatureGraphAnalysisRow.T2Property,
                TemperatureGraphAnalysisRow.T2grProperty,
                TemperatureGraphAnalysisRow.Dt2Property,
                TemperatureGraphAnalysisRow.Dt2PerProperty,
                TemperatureGraphAnalysisRow.T2EventProperty,
                TemperatureGraphAnalysisRowByDate.OnOffRecordsProperty,
                TemperatureGraphAnalysisRowByDate.CAARecordsProperty
            };
        }

        /// <summary>
        /// Order must match the eight cells Export builds per quality row.
        /// </summary>
        private PropertyInfo[] GetQualityHwsColumns()
        {
            return new[] {
                QualityHwsAnalisysByDate.TimeProperty,
                QualityHwsAnalisysRow.tHwsInProperty,
                QualityHwsAnalisysRow.TMore75EventProperty,
                QualityHwsAnalisysRow.TMore60less75EventProperty,
                QualityHwsAnalisysRow.TMore57less60EventProperty,
                QualityHwsAnalisysRow.TMore54less57EventProperty,
                QualityHwsAnalisysRow.TMore51less54EventProperty,
                QualityHwsAnalisysRow.Tless51EventProperty,
            };
        }

        /// <summary>
        /// Builds one chart series. The color becomes uppercase hex RGB with alpha dropped, so
        /// Color.Red gives "#FF0000"; every series starts visible.
        /// </summary>
        private JObject GetChart(PropertyInfo prop, IEnumerable<JObject> values, Color color, string type = "line")
        {
            return new JObject
            {
                ["text"] = prop.GetDescription(),
                ["color"] = $"#{color.R:X2}{color.G:X2}{color.B:X2}",
                ["values"] = new JArray(values),
                ["type"] = type,
                ["visible"] = true
            };
        }

        /// <summary>
        /// Unlike GetData, failures are thrown. A UserException is rewrapped as a warning-type
        /// ResponseException, and other exceptions, including the ResponseExceptions raised here,
        /// pass out unchanged. When no setting matches the resolved event, the result holds only
        /// pointName and empty columns and rows.
        /// </summary>
        public JObject Analyze(Models.Analyze.Analyze analyze)
        {
            try
            {
                var data = new JObject
                {
                    ["columns"] = new JArray(),
                    ["rows"] = new JArray()
                };
                using (var session = VspClient.CreateSessionBag(true))
                {
                    // Access is checked before anything is read from the database.
                    if (!StatusInfo.IsAllowedMeasureScheme(analyze.Id))
                    {
                        throw new Api.Services.Models.ResponseException($"Доступ к данным точки учета запрещен.");
                    }

                    var scheme = session.SessionSpDef.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == analyze.Id);
                    if (scheme == null)
                    {
                        throw new Api.Services.Models.ResponseException("Не найдена точка учета.");
                    }
                    var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                    if (schemeInfo == null)
                    {
                        throw new Api.Services.Models.ResponseException("Не удалось определить схему потребления.");
                    }

                    var equip = scheme.NodeEquipId?.EquipId;
                    if (equip == null)
                    {
                        throw new Api.Services.Models.ResponseException("Не удалось определить прибор");
                    }
                    var equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                    if (equipType == null)
                    {
                        throw new Api.Services.Models.ResponseException("Не удалось определить EquipTypeInfo");
                    }

                    data["pointName"] = scheme.FullName;

                    // The requested event is looked up by its common event type and paired with
                    // the requested scope.
                    var schemeEvent = new SchemeEventMeaning(CommonEventHelper.Events[analyze.CommonEventType], analyze.Scope);
                    // If the event does not allow analysis for the requested poll data type, a
                    // substitute is searched for.
                    if (schemeEvent != null && !schemeEvent.CommonEvent.PollDataForAnalyse.HasFlag(analyze.PollDataType))
                    {
                        CommonEvent newCommonEvent = null;
                        switch (schemeEvent.CommonEvent.EventGroupType)
                        {
                            case CommonEventGroupTypeEnum.Alarm:
                            case CommonEventGroupTypeEnum.Failture:
                            case CommonEventGroupTypeEnum.UserInfluenceX1:
                            case CommonEventGroupTypeEnum.UserInfluenceX2:
                                {
                                    // For the four alarm, failure and user-influence groups, the
                                    // first event from any of those groups with the same source
                                    // and measure parameter type that does allow this poll type is
                                    // taken. Events of other groups get no substitute.
                                    newCommonEvent = CommonEventHelper.Events.Values
                                        .Where(it => it.EventGroupType == CommonEventGroupTypeEnum.Alarm
                                            || it.EventGroupType == CommonEventGroupTypeEnum.Failture
                                            || it.EventGroupType == CommonEventGroupTypeEnum.UserInfluenceX1
                                            || it.EventGroupType == CommonEventGroupTypeEnum.UserInfluenceX2)
                                        .Where(it => it.SourceType == schemeEvent.CommonEvent.SourceType
                                            && it.MeasureParamType == schemeEvent.CommonEvent.MeasureParamType)
                                        .Where(it => it.PollDataForAnalyse.HasFlag(analyze.PollDataType))
                                        .FirstOrDefault();
                                }
                                break;
                            default:
                                break;
                        }
                        // The original scope is kept on the substitute; when none is found,
                        // schemeEvent becomes null and still goes into the settings lookup below.
                        schemeEvent = newCommonEvent != null
                                ? new SchemeEventMeaning(newCommonEvent, schemeEvent.Scope)
                                : null;
                    }

                    var tuples = AnalysisSettingsTuple.FromDb(scheme, schemeInfo);

                    var settings = tuples.GetSettings(analyze.PollDataType);

                    // The first setting for this poll type whose event equals the resolved one is
                    // taken; later matches are ignored.
                    var analysisSetting = settings.Where(r => r.SchemeEvent.Equals(schemeEvent)).FirstOrDefault();

                    if (analysisSetting != null)
                    {
                        // Each measure entry pairs a unit group type at index 0 with a unit key at
                        // index 1; a repeated group overwrites the earlier entry.
                        var measureUnits = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
                        foreach (var measure in analyze.Measures)
                        {
                            measureUnits[(MeasureUnitGroupTypeEnum)measure[0]] = MeasureUnitHelper.FindMeasureUnit(measure[1]);
                        }

                        // The archive type is derived from the poll data type; the resulting
                        // mapping supplies the fields, the DataTable and the event ranges used
                        // below.
                        var mapping = MeasureSchemeAnalysisContext.GetMeasureSchemeAnalysisData(session,
                            scheme, schemeInfo,
                            analyze.TimeStart, analyze.TimeEnd,
                            analyze.PollDataType.GetArchiveType(),
                            measureUnits,
                            analysisSetting);

                        // This color string is lowercase hex, unlike the uppercase form in
                        // GetChart; "mu" is sent only for fields that have a unit.
                        data["columns"] = JArray.FromObject(mapping.Fields.Select(r =>
                        {
                            var json = new JObject
                            {
                                ["name"] = r.CaptionMU,
                                ["isSetPoint"] = r.IsSetPoint,
                                ["color"] = $"#{r.Color.R:x2}{r.Color.G:x2}{r.Color.B:x2}",
                                ["typeCode"] = r.TypeCode.ToString()
                            };
                            if (r.MeasureUnit != null)
                            {
                                json["mu"] = (int)r.MeasureUnit.Type;
                            }
                            return json;
                        }));

                        // Table columns 0 and 1 always come first, followed by one index per
                        // non-time field in field order, matched by column name. Example: fields
                        // Time, A, B over table columns [c0, c1, B, A] give indices [0, 1, 3, 2].
                        // The time check is case-insensitive through ToLower.
                        var indices = new List<int> { 0, 1 };
                        indices.AddRange(mapping.Fields.Where(r => r.Name.ToLower() != "time")
                            .Select(r => mapping.Table.Columns.IndexOf(mapping.Table.Columns[r.Name]))
                            .ToList());

                        data["rows"] = JArray.FromObject(mapping.Table.AsEnumerable()
                            .Select(r =>
                            {
                                // Each table row becomes an array holding only the chosen columns,
                                // in index order.
                                var items = new object[indices.Count];
                                for (var i = 0; i < indices.Count; i++)
                                {
                                    items[i] = r.ItemArray[indices[i]];
                                }
                                return new JArray(items);
                            })
                        );

                        // Each event range is sent as its own array under "wrongs".
                        data["wrongs"] = JArray.FromObject(mapping.EventRanges.Select(r => new JArray(r)));
                    }
                }
                return data;
            }
            catch (UserException ex)
            {
                // Domain errors from the analysis context reach the client as warnings rather than
                // errors.
                throw new Api.Services.Models.ResponseException(ex.Message)
                {
                    Type = Api.Enums.ErrorType.Warning
                };
            }
            catch
            {
                // The bare throw keeps the original stack trace for everything that is not a
                // UserException.
                throw;
            }
        }
    }
}
