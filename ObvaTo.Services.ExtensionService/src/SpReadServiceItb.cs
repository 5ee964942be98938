/*
 * Reads hourly and daily archive records for metering points from a remote server and passes them
 * on to be saved. OnWork matches each measure scheme's "house code" custom property against the
 * metering points the remote server reports, and emits one hour and one day work item per match.
 * OnWorkItem then handles one such item with a single web client: it works out a request window,
 * asks for the archive records, checks the reply, and then asks separately for the total values at
 * each record's timestamp. Any failed step logs and returns before SaveData, so nothing from a
 * partial run is saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Services.Extension;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService
{
    /// <summary>
    /// Works with ITB-style metering points (house code, factory number, point code). Database,
    /// WriteLog, RequestMeteringPoints, GetClient, SpServer, MaxRequestRows, GetParamsForRequest
    /// and SaveData are used here but not declared in this class.
    /// </summary>
    public class SpReadServiceItb : SpReadServiceBase<MeteringPointItb>
    {
        /// <summary>
        /// Builds the work list for one pass. It returns an empty list when no scheme's house code
        /// matches a remote point, and throws when the house code property itself is not defined.
        /// </summary>
        public override List<WorkItem> OnWork()
        {
            using (UnitOfWork unitOfWork = this.Database.CreateUnitOfWork(false))
            {
                //Ищем описание дополнительного параметра "Код дома"
                var houseCodeProperty = unitOfWork.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();
                // A missing property definition aborts the whole pass instead of producing an
                // empty work list.
                if (houseCodeProperty == null)
                    throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");
                //Получили от удаленного сервера параметры точек учета.
                var meteringPointsOnRemote = RequestMeteringPoints();
                // The count logged is the number of entries in the dictionary keyed by house code.
                WriteLog(VspLogMessageType.Debug, null, $"На удаленном сервере доступно точек учета с описанным кодом дома: {meteringPointsOnRemote.Count}.");
                var result = new List<WorkItem>();

                // Scheme property rows are filtered by reference to the property object found
                // above, not by its code string.
                foreach (var measureSchemeCustomProperty in unitOfWork.Query<DbMeasureSchemeCustomProperty>().Where(it => it.CustomPropertyId == houseCodeProperty).ToArray())
                {
                    int houseCode;
                    // Values that do not parse as int, or whose code the remote server did not
                    // report, are skipped without logging. For example, "0125" parses to 125 and
                    // can match, while "12a" is dropped. Each work item gets its own copy of the
                    // three point fields rather than the shared dictionary instance.
                    if (int.TryParse(measureSchemeCustomProperty.Value, out houseCode) && meteringPointsOnRemote.TryGetValue(houseCode, out MeteringPointItb meteringPoint))
                        foreach (var archiveType in new ArchiveTypeEnum[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day })
                            result.Add(new WorkItem
                            {
                                MeasureSchemeId = measureSchemeCustomProperty.MeasureSchemeId.Id,
                                ArchiveType = archiveType,
                                MeteringPoint = new MeteringPointItb
                                {
                                    HouseCode = meteringPoint.HouseCode,
                                    FactoryNumber = meteringPoint.FactoryNumber,
                                    MeteringPointCode = meteringPoint.MeteringPointCode,
                                }
                            });
                }
                // Each matched scheme contributes two items, hour first and then day.
                return result;
            }
        }
        /// <summary>
        /// Processes one work item end to end. All early returns leave the database untouched,
        /// because SaveData is reached only after every check passes.
        /// </summary>
        public override void OnWorkItem(WorkItem workItem)
        {
            using (var sessionBag = this.Database.CreateSessionBag<UnitOfWork, UnitOfWork>(false))
            {
                using (var webClient = this.GetClient())
                {
                    var workItemData = new WorkItemData(workItem);
                    try
                    {
                        // Only UserException is caught here: its message is logged and the item is
                        // skipped. Any other exception from FillData propagates to the caller.
                        workItemData.FillData(sessionBag);
                    }
                    catch (UserException e)
                    {
                        WriteLog(VspLogMessageType.Error, workItem, e.Message);
                        return;
                    }

                    workItemData.ArchiveTimeSpan.GetDateTimeFormatView(DateTimeAccuracyLevelEnum.Second);
                    // The window ends at the archive timestamp built for the current time with
                    // this item's archive span. It starts SpServer.Depth days earlier, so with a
                    // Depth of 30 the start is 30 days before that end.
                    ArchiveTimeStamp timestampEnd = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, DateTime.Now);

                    var endDate = timestampEnd.Time;
                    var beginDate = endDate.AddDays(-SpServer.Depth);

                    // Конец должен быть меньше текущего времени.
                    var adjustedEndTime = endDate.AddSeconds(-1);

                    // начинаем после уже имеющихся интервалов
                    if (workItemData.Statistic != null && workItemData.Statistic.ExistIntervals.Count > 0)
                    {
                        // The start is moved to one archive step past the latest stored interval
                        // end. For example, on an hourly archive whose latest stored end is 10:00,
                        // the start becomes 11:00.
                        DateTime maxIntervalTime = workItemData.Statistic.ExistIntervals.Select(it => it.TimeEnd.Time).Max() + (workItemData.WorkItem.ArchiveType == ArchiveTypeEnum.Hour ? new TimeSpan(1, 0, 0) : new TimeSpan(1, 0, 0, 0));
                        // The start only moves forward, so it never goes back further than the
                        // Depth limit.
                        if (beginDate < maxIntervalTime)
                            beginDate = maxIntervalTime;
                    }

                    // EndDate is one second before the computed end, which keeps the request
                    // strictly below the current archive boundary.
                    var meteringPointDataListRequest = new MeteringPointDataListRequest<MeteringPointItb>
                    {
                        Login = SpServer.login,
                        Password = SpServer.password,
                        BeginDate = beginDate,
                        EndDate = adjustedEndTime,
                        IsReturnTotalValues = false
                    };

                    // Верхняя досигаемая граница
                    DateTime? maxRequestBounde = null;

                    try
                    {
                        // Any exception from Move is swallowed and leaves the bound null, which
                        // means the row cap is not applied.
                        maxRequestBounde = ArchiveTimeStamp.Move(workItemData.ArchiveTimeSpan, beginDate, MaxRequestRows);
                    }
                    catch { }

                    // The list request carries exactly one metering point, and the code below
                    // reads index 0 of the reply on that basis.
                    MeteringPointDataRequest<MeteringPointItb> meteringPointDataRequest = new MeteringPointDataRequest<MeteringPointItb>() { MeteringPoint = workItem.MeteringPoint };
                    meteringPointDataListRequest.MeteringPoints.Add(meteringPointDataRequest);

                    // The archive type is sent as a period in seconds. Any archive type other than
                    // Hour falls through to the daily value.
                    switch (workItemData.WorkItem.ArchiveType)
                    {
                        case ArchiveTypeEnum.Hour:
                            meteringPointDataRequest.ArchiveType = "3600"; // секунд
                            break;

                        default:
                        case ArchiveTypeEnum.Day:
                            meteringPointDataRequest.ArchiveType = "86400"; // 24 * 60 * 60
                            break;
                    }

                    // This caps the window at MaxRequestRows archive steps from the start, so a
                    // long gap is fetched over several runs.
                    if (maxRequestBounde != null && maxRequestBounde < meteringPointDataListRequest.EndDate)
                    {
                        meteringPointDataListRequest.EndDate = maxRequestBounde.Value;
                        WriteLog(VspLogMessageType.Debug, workItem, $"Ограничение EndDate: {meteringPointDataListRequest.EndDate}.");
                    }

                    // This happens when stored data already reaches the end of the window, or when
                    // the cap falls before the start.
                    if (meteringPointDataListRequest.BeginDate > meteringPointDataListRequest.EndDate)
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Спрашивать нечего.");
                        return;
                    }

                    // Удаленному серверу нужны конкретные схемы без множественных комбинаций
                    var simpleSystemType = ExtensionHelper.GetSimlpeSystemType((SchemeSystemTypeEnum)workItemData.DbMeasureScheme.SchemeId.SystemType);

                    // Берем код необходимого ресерса из системного типа схемы
                    var resourceCode = ExtensionHelper.GetResourceCode(simpleSystemType);

                    // Получаем параметры для ресурсов, которые регистрирует схема
                    // Разделение по "," это просто страховка
                    // Выбранная схема может регистрировать несколько параметров...
                    var paramsForRequest = GetParamsForRequest(simpleSystemType).Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    // Any one of the three conditions (undefined type, zero resource code, no
                    // parameters) ends the item, and each is logged with the same message.
                    if (simpleSystemType == SchemeSystemTypeEnum.Undefined ||
                        resourceCode == 0 ||
                        paramsForRequest.Length == 0)
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Неподдерживаемый тип схемы");
                        return;
                    }

                    meteringPointDataRequest.ResourceCode = resourceCode;
                    meteringPointDataRequest.Parameters.AddRange(paramsForRequest);
                    // The request is serialised once here. The same object is changed and
                    // serialised again in the totals loop below.
                    var strRequest = meteringPointDataListRequest.ToString();
                    string strResponse = null;
                    try
                    {
                        // Network or service errors are logged with the exception and end this
                        // item without retrying.
                        strResponse = webClient.MeasurementsGet(strRequest);
                    }
                    catch (Exception e)
                    {
                        WriteLog(VspLogMessageType.Error, workItem, "Ошибка при получении данных от сервера в отдельном потоке.", e, true);
                        return;
                    }
                    List<ParametersDataClass> archiveDatas = null;

                    // На этом этапе у нас только проверяется сколько точек пришло
                    var responseMeteringPoints = MeteringPointDataListResponse<MeteringPointItb>.Parse(strResponse);
                    // A null result from Parse means the reply text could not be read, and the raw
                    // reply is logged.
                    if (responseMeteringPoints == null)
                    {
                        WriteLog(VspLogMessageType.Error, workItem, $"Не удалось разобрать ответ от сервера.\n{strResponse}");
                        return;
                    }
                    // The reply must match the request before any of its data is used.
                    if (!responseMeteringPoints.MatchRequest(meteringPointDataListRequest))
                    {
                        WriteLog(VspLogMessageType.Error, workItem, $"Ответ не соответсвует запросу.\n{strResponse}");
                        return;
                    }
                    if (responseMeteringPoints.MeteringPoints.Count == 0)
                    {
                        WriteLog(VspLogMessageType.Debug, workItem, "Не существует.");
                        return;
                    }
                    WriteLog(VspLogMessageType.Debug, workItem, $"В ответ на запрос с {responseMeteringPoints.BeginDate} по {responseMeteringPoints.EndDate} получили записей: {responseMeteringPoints.MeteringPoints[0].ParametersDatas.Count} шт.");

                    // No records in the window is a normal outcome and needs no log entry beyond
                    // the count above.
                    if (responseMeteringPoints.MeteringPoints[0].ParametersDatas.Count == 0) //нет записей
                    {
                        return;
                    }
                    //по архивным меткам в ответе удаленного сервера формируем cписок всехархивных записей
                    if (responseMeteringPoints.MeteringPoints[0].ParametersDatas
                        .Select(it => new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, it.TimeStamp)).Distinct().Count() != responseMeteringPoints.MeteringPoints[0].ParametersDatas.Count) //размерность списка и уникальных архивных меток не совпадают 
                    {
                        // Each record is mapped to an ArchiveTimeStamp and the distinct count is
                        // compared with the record count. Two records that land on the same
                        // archive slot, as that type's equality judges them, reject the whole
                        // reply.
                        WriteLog(VspLogMessageType.Error, workItem, "Обнаружены записи с одинаковыми метками времени.");
                        return;
                    }
                    // Sorting by timestamp fixes the order that the totals loop and SaveData both
                    // follow.
                    archiveDatas = responseMeteringPoints.MeteringPoints[0].ParametersDatas.OrderBy(it => it.TimeStamp).ToList();

                    //сформируем запрос на получение тотальных значений 
                    meteringPointDataListRequest.IsReturnTotalValues = true;
                    //цикл по архивным записям
                    List<ParametersDataClass> totalValues = new List<ParametersDataClass>(archiveDatas.Count);
                    // The loop makes one extra request per archive record, with begin and end both
                    // set to that record's timestamp, so N records cost N more calls. After the
                    // loop, the shared request object holds the last record's timestamp.
                    for (int i = 0; i < archiveDatas.Count; i++)
                    {
                        MeteringPointDataListResponse<MeteringPointItb> responseTotalValues = null;
                        meteringPointDataListRequest.EndDate = archiveDatas[i].TimeStamp;
                        meteringPointDataListRequest.BeginDate = archiveDatas[i].TimeStamp;
                        strRequest = meteringPointDataListRequest.ToString();
                        try
                        {
                            strResponse = webClient.MeasurementsGet(strRequest);
                        }
                        catch (Exception e)
                        {
                            WriteLog(VspLogMessageType.Error, workItem, "Ошибка при получении тотальных данных от сервера в отдельном потоке.", e, true);
                            return;
                        }
                        responseTotalValues = MeteringPointDataListResponse<MeteringPointItb>.Parse(strResponse);
                        if (responseTotalValues == null)
                        {
                            WriteLog(VspLogMessageType.Error, workItem, $"Не удалось разобрать ответ от сервера при запросе тотальных данных.\n{strResponse}");
                            return;
                        }
                        if (!responseTotalValues.MatchRequest(meteringPointDataListRequest))
                        {
                            WriteLog(VspLogMessageType.Error, workItem, $"Ответ не соответсвует запросу.\n{strResponse}");
                            return;
                        }
                        if (responseTotalValues.MeteringPoints.Count == 0)
                        {
                            WriteLog(VspLogMessageType.Debug, workItem, "Не существует.");
                            return;
                        }
                        // An empty totals reply still adds an entry carrying only the timestamp,
                        // which keeps totalValues index-aligned with archiveDatas.
                        if (responseTotalValues.MeteringPoints[0].ParametersDatas.Count == 0)
                        {
                            totalValues.Add(new ParametersDataClass
                            {
                                TimeStamp = archiveDatas[i].TimeStamp
                            });
                        }
                        else
                        {
                            // Only the first returned record is checked. A timestamp different
                            // from the archive record's aborts the whole item, and the records
                            // gathered so far are not saved.
                            if (responseTotalValues.MeteringPoints[0].ParametersDatas[0].TimeStamp == archiveDatas[i].TimeStamp)
                            {
                                totalValues.Add(responseTotalValues.MeteringPoints[0].ParametersDatas[0]);
                            }
                            else
                            {
                                WriteLog(VspLogMessageType.Debug, workItem, $"Ответ не соответсвует запросу.\n{strResponse}");
                                return;
                            }
                        }
                    }
                    WriteLog(VspLogMessageType.Debug, workItem, $"Получили тотальные значения.");

                    // By this point archiveDatas and totalValues have equal length, and entries at
                    // the same index share a timestamp.
                    SaveData(workItemData, simpleSystemType, archiveDatas, totalValues);
                    WriteLog(VspLogMessageType.Debug, workItem, $"Обработали все присланные архивные записи.");
                }
            }
        }
    }
}
