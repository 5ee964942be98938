/*
 * Matches local measure schemes to metering points listed by a remote server and pulls their daily
 * archives. OnWork links each scheme whose "MeteringPointCode" custom property parses to an
 * integer found in the remote list. It copies device descriptors back into scheme custom
 * properties through SyncCustomProperties and returns one day-archive work item per match.
 * OnWorkItem then builds a request window that resumes after already stored intervals and queries
 * measurements. It splits the time-sorted reply into per-interval differences of counter readings
 * plus raw readings, and passes both to SaveData.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService
{
    public class SpReadServiceMsk : SpReadServiceBase<MeteringPointMsk>
    {
        /// <summary>
        /// MskHeat schemes get a fixed list of six readings plus Events; every other type falls
        /// back to the base. OnWorkItem splits this list on commas and treats an empty result as an
        /// unsupported scheme.
        /// </summary>
        protected override string GetParamsForRequest(SchemeSystemTypeEnum systemType)
        {
            switch (systemType)
            {
                case SchemeSystemTypeEnum.MskHeat:
                    return "Vfor,Vrev,Vref,Vgen,Top,Tes,Events";
            }
            return base.GetParamsForRequest(systemType);
        }
        public override List<WorkItem> OnWork()
        {
            using (var session = Database.CreateUnitOfWork(false))
            {
                // If several property definitions share this code, the first one returned is used;
                // if there is none, the whole pass stops with an exception before any remote
                // request is made.
                var meteringPointCodeProperty = session.Query<DbCustomProperty>().Where(it => it.Code == "MeteringPointCode").ToArray().FirstOrDefault();
                if (meteringPointCodeProperty == null)
                {
                    throw new Exception("Не найдено описание дополнительного параметра c кодом \"MeteringPointCode\"");
                }

                // Holds (scheme, remote point) pairs so SyncCustomProperties can write the remote
                // descriptors into the matched schemes.
                var meteringPointsList = new List<Tuple<DbMeasureScheme, MeteringPointMsk>>();
                var meteringPoints = RequestMeteringPoints();

                WriteLog(VspLogMessageType.Debug, null, string.Format("На удаленном сервере доступно точек учета: {0}.", meteringPoints.Count));

                var workItems = new List<WorkItem>();

                foreach (var dbMeasureSchemeCustomProperty in session.Query<DbMeasureSchemeCustomProperty>().Where(it => it.CustomPropertyId == meteringPointCodeProperty).ToArray())
                {
                    // A value that is not an integer, or whose id is not a key of the remote
                    // dictionary, is skipped silently, so that scheme gets no work item and no
                    // property sync.
                    if (int.TryParse(dbMeasureSchemeCustomProperty.Value, out var id) && meteringPoints.TryGetValue(id, out var meteringPoint))
                    {
                        meteringPointsList.Add(new Tuple<DbMeasureScheme, MeteringPointMsk>(dbMeasureSchemeCustomProperty.MeasureSchemeId, meteringPoint));
                        // Only the Day archive is requested; adding types here would create one
                        // work item per type for each matched scheme.
                        foreach (ArchiveTypeEnum archiveType in new ArchiveTypeEnum[] { ArchiveTypeEnum.Day })
                        {
                            // The work item gets a new MeteringPointMsk holding only these six
                            // descriptor fields, not the remote instance itself.
                            workItems.Add(new WorkItem
                            {
                                MeasureSchemeId = dbMeasureSchemeCustomProperty.MeasureSchemeId.Id,
                                ArchiveType = archiveType,
                                MeteringPoint = new MeteringPointMsk
                                {
                                    MeteringType = meteringPoint.MeteringType,
                                    MeteringPointCode = meteringPoint.MeteringPointCode,
                                    UnitType = meteringPoint.UnitType,
                                    NumberUnitType = meteringPoint.NumberUnitType,
                                    NameDevice = meteringPoint.NameDevice,
                                    NumberDevice = meteringPoint.NumberDevice
                                }
                            });
                        }
                    }
                }

                // Runs in the same unit of work before the work items are returned, and commits
                // its own changes.
                SyncCustomProperties(session, meteringPointsList);

                return workItems;
            }
        }
        public override void OnWorkItem(WorkItem workItem)
        {
            using (var session = Database.CreateSessionBag<UnitOfWork, UnitOfWork>(false))
            {
                using (var client = GetClient())
                {
                    var workItemData = new WorkItemData(workItem);

                    try
                    {
                        // A UserException from FillData skips only this item after logging; any
                        // other exception propagates to the caller.
                        workItemData.FillData(session);
                    }
                    catch (UserException ex)
                    {
                        WriteLog(VspLogMessageType.Error, workItem, ex.Message);
                        return;
                    }

                    // timeEnd comes from the current time for the item's archive span; timeBegin
                    // is built the same way from timeEnd moved back SpServer.Depth days, so Depth
                    // = 10 gives a ten-day window.
                    var timeEnd = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, DateTime.Now).Time;
                    var timeBegin = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, timeEnd.AddDays(-SpServer.Depth)).Time;

                    //Запросы идут с привязкой к времени, поэтому если задать endDate = "2021-04-27T00:00:00", то в ответ придет запись за 2021-04-27 00:00:00
                    //Чтобы избежать этой проблемы задаем время окончания запроса - 1 секунда
                    var timeEndAcctual = timeEnd.AddSeconds(-1);

                    // Resumes after stored data: maxStart is one archive step after the latest
                    // stored interval end, and it replaces timeBegin only when it is later, so the
                    // window never reaches further back than Depth.
                    if (workItemData.Statistic != null && workItemData.Statistic.ExistIntervals.Count > 0)
                    {
                        var maxStart = ArchiveTimeStamp.Move(workItemData.ArchiveTimeSpan, workItemData.Statistic.ExistIntervals.Select(it => it.TimeEnd.Time).Max(), 1);
                        if (timeBegin < maxStart)
                        {
                            timeBegin = maxStart;
                        }
                    }

                    // When stored data already reaches the end of the window, there is nothing to
                    // request.
                    if (timeBegin > timeEndAcctual)
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Спрашивать нечего.");
                        return;
                    }

                    //Чтобы включить первый запрашиваемый интервал в ответ, идется уменьшить время начала интервала
                    timeBegin = ArchiveTimeStamp.Move(workItemData.ArchiveTimeSpan, timeBegin, -1);

                    // Both values are checked below; a None type or a zero resource code makes the
                    // scheme unsupported.
                    var schemeSystemType = ExtensionHelper.GetSimlpeSystemType((SchemeSystemTypeEnum)workItemData.DbMeasureScheme.SchemeId.SystemType);
                    var resource = ExtensionHelper.GetResourceCode(schemeSystemType);

                    var request = new MeteringPointDataListRequest<MeteringPointMsk>
                    {
                        IsReturnTotalValues = false,
                        Login = SpServer.login,
                        Password = SpServer.password,
                        BeginDate = timeBegin,
                        EndDate = timeEndAcctual
                    };
                    // RemoveEmptyEntries means an empty or comma-only list gives zero parameters,
                    // which the next check rejects.
                    var param = GetParamsForRequest(schemeSystemType).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                    // The request built above is discarded on this path and never sent.
                    if (schemeSystemType == SchemeSystemTypeEnum.None || resource == 0 || param.Length == 0)
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Неподдерживаемый тип схемы");
                        return;
                    }
                    var meteringPointDataRequest = new MeteringPointDataRequest<MeteringPointMsk>
                    {
                        MeteringPoint = workItem.MeteringPoint,
                        ArchiveType = "86400",
                        ResourceCode = resource
                    };
                    meteringPointDataRequest.Parameters.AddRange(param);

                    request.MeteringPoints.Add(meteringPointDataRequest);

                    // The serialized request is what gets sent to MeasurementsGet.
                    var outputString = request.ToString();
                    string response = null;
                    try
                    {
                        // Any client failure is logged and only this work item is skipped.
                        response = client.MeasurementsGet(outputString);
                    }
                    catch (Exception ex)
                    {
                        WriteLog(VspLogMessageType.Error, workItem, "Ошибка при получении данных от сервера в отдельном потоке.", ex, true);
                        return;
                    }

                    List<MeteringPointDataListResponse<MeteringPointMsk>> responseMsk = MeteringPointDataListResponse<MeteringPointMsk>.ParseMsk(response);

                    // A null list, or a null element in it, counts as a parse failure, and the raw
                    // response is appended to the log entry.
                    if (responseMsk == null || responseMsk.Contains(null))
                    {
                        WriteLog(VspLogMessageType.Error, workItem, string.Format("Не удалось разобрать ответ от сервера (запрос с {0} по {1}).\n", request.BeginDate, request.EndDate) + response);
                        return;
                    }

                    // If any response has no metering points, the point is treated as missing on
                    // the server.
                    if (responseMsk.Any(it => it.MeteringPoints.Count == 0))
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Не существует.");
                        return;
                    }

                    //Если не сделать сортировку по времени и без нее мы сделаем while то получим из-за этого путаницу в полученных данных
                    List<ParametersDataClass> data = responseMsk.SelectMany(it => it.MeteringPoints[0].ParametersDatas).OrderBy(it => it.TimeStamp).ToList();
                    //В первой записи возможно будет остаток предыдущей записи
                    if (data.Count <= 1)
                    {
                        // At least two records are needed, because the first one serves only as
                        // the baseline for differences.
                        WriteLog(VspLogMessageType.Debug, workItem, "Нет данных в ответе.");
                        return;
                    }

                    WriteLog(VspLogMessageType.Debug, workItem, string.Format("В ответ на запрос с {0} по {1} получили записей: {2} шт.", request.BeginDate, request.EndDate, responseMsk.Count));
                    // The first record yields no output, so each list holds at most data.Count - 1
                    // entries.
                    var dataCounter = new List<ParametersDataClass>(data.Count - 1);
                    var dataNoCounter = new List<ParametersDataClass>(data.Count - 1);
                    // Every record from index 1 gets an entry in both lists with its own
                    // timestamp, even when no parameters end up in it.
                    for (int i = 1; i < data.Count; i++)
                    {
                        var parametersDataCounter = new ParametersDataClass { TimeStamp = data[i].TimeStamp };
                        dataCounter.Add(parametersDataCounter);
                        var parametersDataNoCounter = new ParametersDataClass { TimeStamp = data[i].TimeStamp };
                        dataNoCounter.Add(parametersDataNoCounter);
                        foreach (Parameter parameter in data[i].Parameters)
                        {
                            switch (parameter.Name)
                            {
                                case "Vfor":
                                case "Vrev":
                                case "Vref":
                                case "Vgen":
                                case "Top":
                                case "Tes":
                                    // The raw reading goes into the non-counter set whether or not
                                    // it parses as a number.
                                    parametersDataNoCounter.Parameters.Add(parameter);
                                    // Only the directly preceding record is used, matched by
                                    // parameter name; a gap in the previous record means no
                                    // difference for this one.
                                    Parameter prevs = data[i - 1].Parameters.FirstOrDefault((it) => it.Name == parameter.Name);
                                    // Example: Vfor at 120.5 in the previous record and 123.0 in
                                    // this one adds 2.5 to the counter set under this record's
                                    // timestamp. If either value is empty, unparsable or absent,
                                    // no counter entry is added for that parameter.
                                    if (!parameter.Value.IsNullOrWhiteSpace() && parameter.Value.TryStringToDouble(out double value) && prevs != null && !prevs.Value.IsNullOrWhiteSpace() && prevs.Value.TryStringToDouble(out double prev_val))
                                    {
                                        var dif = value - prev_val;
                                        // Invariant culture keeps a dot as the decimal separator;
                                        // the heat input and pipeline attributes are copied so the
                                        // difference maps to the same channel as the reading.
                                        var pa = new Parameter { Name = parameter.Name, Value = dif.ToString(CultureInfo.InvariantCulture), HeatInputNumber=parameter.HeatInputNumber, PipeLinePurpose=parameter.PipeLinePurpose, PipeLineNumber=parameter.PipeLineNumber };
                                        parametersDataCounter.Parameters.Add(pa);
                                    }
                                    break;
                                case "Events":
                                    // Events are passed unchanged into the counter set only;
                                    // parameter names not listed in this switch are dropped.
                                    parametersDataCounter.Parameters.Add(parameter);
                                    break;
                            }
                        }
                    }

                    SaveData(workItemData, schemeSystemType, dataCounter, dataNoCounter);
                }
            }
        }
        /// <summary>
        /// Composite dictionary key for (scheme, property). The hash is the XOR of both objects'
        /// hashes, equality uses the default field-by-field struct comparison, and both fields must
        /// be non-null or GetHashCode throws.
        /// </summary>
        private struct Key
        {
            public DbMeasureScheme DbMeasureScheme;
            public DbCustomProperty DbCustomProperty;
            public override int GetHashCode()
            {
                return DbMeasureScheme.GetHashCode() ^ DbCustomProperty.GetHashCode();
            }
        }
        private void SyncCustomProperties(UnitOfWork session, List<Tuple<DbMeasureScheme, MeteringPointMsk>> meteringPoints)
        {
            var measureSchemes = meteringPoints.Select(it => it.Item1).ToArray();
            // Only codes that have a DbCustomProperty definition take part; the rest are ignored
            // without notice.
            var codes = "MeteringType,UnitType,NumberUnitType,NameDevice,NumberDevice,Location,NameMeteringPoint".Split(',');
            var customProperties = session.Query<DbCustomProperty>().Where(it => codes.Contains(it.Code)).ToArray();
            // Loads existing links for the matched schemes in a single query; ToDictionary throws
            // if a scheme has two links to the same property.
            var dict = session.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Contains(it.MeasureSchemeId) && customProperties.Contains(it.CustomPropertyId)).ToDictionary(it => new Key { DbMeasureScheme = it.MeasureSchemeId, DbCustomProperty = it.CustomPropertyId });

            foreach (var mp in meteringPoints)
            {
                foreach (var customProperty in customProperties)
                {
                    DbMeasureSchemeCustomProperty dbMeasureSchemeCustomProperty;
                    // A missing link is created in the session, so it is saved by the commit
                    // below.
                    if (!dict.TryGetValue(new Key { DbMeasureScheme = mp.Item1, DbCustomProperty = customProperty }, out dbMeasureSchemeCustomProperty))
                    {
                        dbMeasureSchemeCustomProperty = new DbMeasureSchemeCustomProperty(session)
                        {
                            MeasureSchemeId = mp.Item1,
                            CustomPropertyId = customProperty
                        };
                    }
                    // The value is read from the remote point's indexer by property code and
                    // overwrites whatever was stored, on every run.
                    dbMeasureSchemeCustomProperty.Value = mp.Item2[customProperty.Code];
                }
            }
            // All created and updated links are committed together.
            session.CommitChanges();
        }

        /// <summary>
        /// Flattens the metering points of every parsed response into one list.
        /// </summary>
        public override List<MeteringPointMsk> ParseResponseMeteringPointList(string str)
        {
            return MeteringPointListResponse<MeteringPointMsk>
                .ParseMsk(str, false)
                .SelectMany(it => it.MeteringPoints)
                .ToList();
        }
    }
}
