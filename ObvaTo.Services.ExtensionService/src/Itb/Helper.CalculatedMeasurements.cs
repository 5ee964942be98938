/*
 * Builds a calculated-measurements response. It first gets the measured data through the
 * MeasurementsRequest overload of GetData. Then, for each metering point in that data, it runs a
 * CalcIrcutsk calculation over the archive intervals of the requested period and stores the
 * totals, status and note in a CalculatedMeteringPointResponse. Data shared by all points (measure
 * schemes, outside temperatures, on/off records, commercial-approval-absence records and device
 * settings) is loaded once into dictionaries before the loop. A point with incomplete data gets an
 * error code and text instead of results, and the loop moves on to the next point.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Services.Extension.Itb;
using System.Linq;
using ObvaTo.Data.CalcAlritro;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.ExtensionService.Itb
{
    /// <summary>
    /// Содержиз методы доступа к данным и методы досчетов.
    /// </summary>
    public static partial class Helper
    {        
        /// <summary>
        /// Adds one calculated entry per measured point, in the order of MeteringPoints. Error
        /// codes set here are 1 for a wrong period or an unknown point, 2 for missing density, 5
        /// for no measured data, and 6 for device, archive or settings problems and for exceptions.
        /// Other codes come from CalcIrcutsk itself.
        /// </summary>
        private static CalculatedMeasurementsResponse GetData(VspDataSessionBase session, CalculatedMeasurementsRequest request, UserDef user = null)
        {
            // Counts whole days including the end date. A begin on day 1 and an end on day 31 of
            // the same month give 31 days; ending on day 15 gives 15.
            var period = request.EndDate.Date.AddDays(1) - request.BeginDate.Date;
            var mesResult = new CalculatedMeasurementsResponse(GetData(session, (MeasurementsRequest)request, user));
            // Only periods of 28 to 32 days pass. A 15-day period, or any request with
            // IsReturnTotalValues set, ends here with error code 1 on every point and no
            // calculation.
            if (period > new TimeSpan(32, 0, 0, 0) || period < new TimeSpan(28, 0, 0, 0) || request.IsReturnTotalValues)
            {
                foreach (var mp in mesResult.MeteringPoints)
                {
                    var meteringPoint = new CalculatedMeteringPointResponse()
                    {
                        Key = mp.Key,
                        ArchiveType = mp.ArchiveType,
                        ResourceCode = mp.ResourceCode
                    };
                    meteringPoint.ErrorString = "Досчеты: период не равен отчетному.";
                    meteringPoint.ErrorCode = 1;
                    mesResult.CalculatedMeteringPoints.Add(meteringPoint);
                }
                // The warning is logged once for the whole request, not once per point.
                Program.Log.Write(VspLogMessageType.Warning, "Досчеты: период не равен отчетному.");
                return mesResult;
            }

            // These dictionaries stay null until the loading below succeeds; a failure in that
            // loading goes to the outer catch.
            Dictionary<int, DbMeasureScheme> dictMeasureScheme = null;
            Dictionary<int, TemperatureOutside> dictTemperatureOutside = null;
            Dictionary<int, DbMeasureSchemeOnOffRecord[]> dictMeasureSchemeOnOffRecord = null;
            Dictionary<int, DbMeasureSchemeCommercialApprovalAbsenceRecord[]> dictMeasureSchemeCommercialApprovalAbsenceRecord = null;
            Dictionary<int, List<EquipSettingsInfo>> dictEquipSettings = null;
            try
            {
                // The point codes of the request serve as measure scheme ids in every query below.
                int[] measureSchemeIds = request.MeteringPoints.Select(it => it.Key.MeteringPointCode).ToArray();
                // Keyed by scheme id. A requested code with no scheme has no key here and is
                // reported in the loop with code 1.
                dictMeasureScheme = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => measureSchemeIds.Contains(it.Id)).ToDictionary(it => it.Id);
                // Outside temperatures are loaded for the requested dates, only for schemes that
                // reference one. The loop looks them up by the referenced id.
                dictTemperatureOutside = TemperatureOutside.FromDb(dictMeasureScheme.Values.Where(c => c.TemperatureOutsideId != null).Distinct().Select(d => d.TemperatureOutsideId).ToArray(), request.BeginDate, request.EndDate);
                // Records are grouped per scheme. A scheme without records has no key, so its
                // empty intervals get no on/off kind from records.
                dictMeasureSchemeOnOffRecord = session.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>().Where(it => measureSchemeIds.Contains(it.MeasureSchemeId.Id)).GroupBy(it => it.MeasureSchemeId.Id).ToDictionary(it => it.Key, it => it.ToArray());
                // Grouped the same way. A scheme with no absence records leaves IsUnserviceability
                // unset on its empty intervals.
                dictMeasureSchemeCommercialApprovalAbsenceRecord = session.SessionSpDef.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>().Where(it => measureSchemeIds.Contains(it.MeasureSchemeId.Id)).GroupBy(it => it.MeasureSchemeId.Id).ToDictionary(it => it.Key, it => it.ToArray());
                // Settings are loaded only for devices attached to a scheme and are keyed by
                // device id, which is the key the loop uses.
                dictEquipSettings = EquipSettingsInfo.LoadEquipSettings(session.SessionSpDef, dictMeasureScheme.Select(it => it.Value.NodeEquipId?.EquipId).Where(it => it != null).Distinct());
                // Target units handed to every row filled from the archive: heat in GCal, pressure
                // in kgcm2, temperature in Celsius, mass in MegaTon, volume in m3, and
                // ConventionalUnit for values with no group.
                var measureUnitInfo = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
                measureUnitInfo[MeasureUnitGroupTypeEnum.Q] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GCal];
                measureUnitInfo[MeasureUnitGroupTypeEnum.P] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kgcm2];
                measureUnitInfo[MeasureUnitGroupTypeEnum.T] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Celsius];
                measureUnitInfo[MeasureUnitGroupTypeEnum.M] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MegaTon];
                measureUnitInfo[MeasureUnitGroupTypeEnum.V] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3];
                measureUnitInfo[MeasureUnitGroupTypeEnum.None] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.ConventionalUnit];
                // Iterates the points of the measured response, not those of the request, so
                // entries follow the order of mesResult.MeteringPoints.
                foreach (var mp in mesResult.MeteringPoints)
                {
                    var meteringPoint = new CalculatedMeteringPointResponse()
                    {
                        Key = mp.Key,
                        ArchiveType = mp.ArchiveType,
                        ResourceCode = mp.ResourceCode
                    };
                    // The entry is added before any check, so a point that fails still has its
                    // entry, which the catch below marks with the error.
                    mesResult.CalculatedMeteringPoints.Add(meteringPoint);

                    try
                    {
                    if (request.BeginDate > request.EndDate)
                        continue;

                    // Density is copied into the calculation below. Zero or a negative value stops
                    // the point with code 2 before any further lookup for it.
                    if (request.Density <= 0)
                    {
                        meteringPoint.ErrorString = "Досчеты: в запросе не указана плотность.";
                        meteringPoint.ErrorCode = 2;
                        Program.Log.Write(VspLogMessageType.Warning, "Досчеты: в запросе не указана плотность.");
                        continue;
                    }

                    // Only a point with no measured parameters at all gets code 5. A point whose
                    // rows have gaps is still calculated, and the gaps become rows without data.
                    if (mp.Parameters.Count() == 0)
                    {
                        meteringPoint.ErrorString = "Нет измеряемых данных за запрошенный интервал.";
                        meteringPoint.ErrorCode = 5;
                        Program.Log.Write(VspLogMessageType.Warning, "Нет измеряемых данных за запрошенный интервал.");
                        continue;
                    }

                    DbMeasureScheme measureScheme;
                    // The point code must match a loaded measure scheme; otherwise the point gets
                    // code 1.
                    if (!dictMeasureScheme.TryGetValue(mp.Key.MeteringPointCode, out measureScheme))
                    {
                        meteringPoint.ErrorString = "Досчеты: не найдена запрашиваемая точка учета.";
                        meteringPoint.ErrorCode = 1;
                        Program.Log.Write(VspLogMessageType.Warning, "Досчеты: не найдена запрашиваемая точка учета.");
                        continue;
                    }

                    // Maps the measured archive type to the one the calculation uses. An unmapped
                    // type gives null and code 6.
                    var calcArchiveType = GetArchiveType(mp.ArchiveType);
                    if (calcArchiveType == null)
                    {
                        meteringPoint.ErrorString = $"Досчеты: неизвестный тип архива.";
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Warning, meteringPoint.ErrorString);
                        continue;
                    }

                    // The device model below comes from the device attached to the scheme, so a
                    // scheme without one cannot be calculated.
                    if (measureScheme.NodeEquipId == null)
                    {
                        meteringPoint.ErrorString = $"Досчеты: у точки учета не задан прибор.";
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Warning, meteringPoint.ErrorString);
                        continue;
                    }


                    // The model is looked up by the type code of the attached device; an unknown
                    // code gives null and code 6.
                    var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                    if (equipTypeInfo == null)
                    {
                        meteringPoint.ErrorString = $"Досчеты: не удалость определить модель прибора.";
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Warning, meteringPoint.ErrorString);
                        continue;
                    }
                    // The model's archive table for the calculation archive type must exist and
                    // have fields, otherwise the point gets code 6.
                    var tableArchive = equipTypeInfo.FindArchiveTable(calcArchiveType.ArchiveType);

                    if (tableArchive == null || tableArchive.Fields.Count == 0)
                    {
                        meteringPoint.ErrorString = $"Досчеты: не удалость определить таблицу архива прибора.";
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Warning, meteringPoint.ErrorString);
                        continue;
                    }

                    List<EquipSettingsInfo> equipSettings;
                    // A device without settings entries gets code 6, so from here on equipSettings
                    // holds at least one entry.
                    if (!dictEquipSettings.TryGetValue(measureScheme.NodeEquipId.EquipId.Id, out equipSettings) || equipSettings.Count == 0)
                    {
                        meteringPoint.ErrorString = $"Досчеты: не удалость определить настройки прибора прибора.";
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Warning, meteringPoint.ErrorString);
                        continue;
                    }

                    // The last settings entry decides the table span and the timestamp interval.
                    // The per-interval walk below takes the entries in list order instead.
                    var equipSettingsInfo = equipSettings.LastOrDefault();

                    var tableInfoBag = new TableInfoBag(tableArchive);
                    // A table whose span is Empty takes its span from the device settings.
                    if (tableArchive.Span == ArchiveTimeSpan.Empty)
                    {
                        tableInfoBag = new TableInfoBag(tableArchive, tableArchive.EquipTypeInfo.GetTableSpan(equipSettingsInfo, tableArchive));
                    }

                    // Gives the range of archive timestamps that covers BeginDate to EndDate under
                    // the contract time of the last settings entry.
                    var archiveTimeStampInterval = ReportViewHelper.GetArchiveTimeStampInterval(tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettingsInfo, tableInfoBag), request.BeginDate, request.EndDate);

                    // The calculation scheme is read from the file referenced by the measure
                    // scheme's SchemeId.
                    var scheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));

                    var propertiesContract = MeasureSchemePropertiesContract.FromDb(session.SessionSpDef, measureScheme);
                    var seasons = session.SessionSpDef.Query<DbMeasureSchemeSeason>().Where(c => c.MeasureSchemeId == measureScheme).ToArray();

                    // Indoor temperature is chosen in order: the contract value, then a value
                    // derived from the scheme's Tnv through the temperature graph, otherwise null.
                    double? tvn = default;
                    if (propertiesContract.TemperatureIndoor != null)
                    {
                        tvn = propertiesContract.TemperatureIndoor.Value;
                    }
                    else
                    {
                        if(measureScheme.Tnv != null)
                            tvn = TemperatureGraph.GetTemperatureInside(measureScheme.Tnv.Value);
                    }

                    // Stays null when the scheme has no reference or no temperature was loaded for
                    // it; every row's tnv below is then null.
                    TemperatureOutside temperatureOutside = null;
                    if (measureScheme.TemperatureOutsideId != null)
                    {
                        dictTemperatureOutside.TryGetValue(measureScheme.TemperatureOutsideId.Id, out temperatureOutside);
                    }

                    // Inputs shared by all rows: the scheme, the report settings, the contract
                    // powers ThermalPowerSO and ThermalPowerGVS, and the density, thws and tcw
                    // values from the request.
                    var calcIrcutsk = new CalcIrcutsk();
                    calcIrcutsk.scheme = scheme;
                    calcIrcutsk.ReportCalcInfo = ReportCalcInfo.LoadFromDb(measureScheme);
                    calcIrcutsk.ThermalPowerSO = propertiesContract.ThermalPowerSO;
                    calcIrcutsk.ThermalPowerGVS = propertiesContract.ThermalPowerGVS;
                    calcIrcutsk.Density = request.Density;
                    calcIrcutsk.thws = request.thws;
                    calcIrcutsk.tcw = request.tcw;
                    calcIrcutsk.tvn = tvn;

                    if (measureScheme.TemperatureGraphId != null)
                    {
                        // tnvCut is set only for schemes that have a temperature graph.
                        calcIrcutsk.tnvCut = TemperatureGraph.GetTnvCut(measureScheme.TemperatureGraphId);
                    }

                    // Source rows keep the order of the parameters. The scan below only moves
                    // forward, so rows out of ascending timestamp order would be passed over.
                    var mediumDbArchiveRows = mp.Parameters.Select(it => it.SourceRow).ToList();

                    TableContractTimeInfo tableContractTimeInfo = null; ;
                    // idxEquip points at the next settings entry still to be applied and becomes
                    // null once the last entry is in use.
                    int? idxEquip = null;
                    if (equipSettings.Count > 0)
                    {
                        idxEquip = 0;
                        tableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings[idxEquip.Value], tableInfoBag);
                    }
                    else
                    {
                        tableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(new EquipSettingsInfo(), tableInfoBag);
                    }

                    int idxMediumDbArchiveRow = 0;

                    // One calculation row is made for each archive timestamp of the interval, both
                    // ends included, whether or not measured data exists for it.
                    for (var ts = archiveTimeStampInterval.TimeStart; ts <= archiveTimeStampInterval.TimeEnd; ++ts)
                    {
                        // The integer form is the one source rows carry in Key.TimeStamp, and the
                        // scan below compares against it.
                        int dbTimeStamp = ts.ToInt();
                        // Turns the timestamp into its contract period and that period's end time.
                        // The end time stamps empty rows and bounds the settings walk.
                        var contractEndTimeStamp = tableContractTimeInfo.ContractEndToContractStart(ts);
                        var timeEnd = tableContractTimeInfo.ContractStartToContractEndTime(contractEndTimeStamp);

                        if (idxEquip != null)
                        {
                            // Applies every settings entry that starts before the end of the
                            // current interval. Take entries A and B, where B starts mid-period.
                            // On the first timestamp, A (index 0) is applied unconditionally and
                            // idxEquip moves to 1; B starts later, so the loop stops. At the first
                            // interval ending after B's start, B is applied and idxEquip becomes
                            // null, so later timestamps skip the walk.
                            do
                            {
                                bool newIdx = false;
                                if (equipSettings[idxEquip.Value].TimeStart < timeEnd || idxEquip.Value == 0)
                                {
                                    var equipSettingsInfoTest = equipSettings[idxEquip.Value];
                                    var tableContractTimeInfoTest = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettingsInfoTest, tableInfoBag);
                                    var contractEndTimeStampTest = tableContractTimeInfoTest.ContractEndToContractStart(ts);
                                    var timeEndTest = tableContractTimeInfoTest.ContractStartToContractEndTime(contractEndTimeStampTest);

                                    // The start is checked again against the end time computed
                                    // with the candidate entry's own contract time before that
                                    // entry is adopted.
                                    if (equipSettings[idxEquip.Value].TimeStart < timeEndTest || idxEquip.Value == 0)
                                    {
                                        tableContractTimeInfo = tableContractTimeInfoTest;
                                        contractEndTimeStamp = contractEndTimeStampTest;
                                        timeEnd = timeEndTest;
                                        // Moving past the last entry sets idxEquip to null. newIdx
                                        // then stays false and the do loop ends.
                                        idxEquip = (idxEquip < equipSettings.Count - 1) ? idxEquip + 1 : null;
                                        if (idxEquip != null)
                                            newIdx = true;
                                    }
                                }

                                if (!newIdx)
                                    break;

                            } while (true);
                        }

                        // The interval start comes from the same contract time and, together with
                        // timeEnd, bounds the record overlap and the season lookup.
                        var timeStart = tableContractTimeInfo.ContractStartToContractStartTime(contractEndTimeStamp);

                        DbArchiveMeasureScheme foundMediumDbArchiveRow = null;

                        // A merge-style scan. Rows earlier than the timestamp are passed over, a
                        // matching row is taken and consumed, and a later row stops the scan and
                        // waits for its own timestamp. With rows at 1, 2 and 4 and timestamps 1 to
                        // 4, data is found for 1, 2 and 4, and timestamp 3 gets an empty row.
                        while (idxMediumDbArchiveRow < mediumDbArchiveRows.Count)
                        {
                            if (mediumDbArchiveRows[idxMediumDbArchiveRow].Key.TimeStamp == dbTimeStamp)
                            {
                                foundMediumDbArchiveRow = mediumDbArchiveRows[idxMediumDbArchiveRow];
                                ++idxMediumDbArchiveRow;
                                break;
                            }
                            else if (mediumDbArchiveRows[idxMediumDbArchiveRow].Key.TimeStamp > dbTimeStamp)
                            {
                                break;
                            }

                            idxMediumDbArchiveRow++;
                        }

                        var calcIrcutskRow = new CalcIrcutskRow();
                        if (foundMediumDbArchiveRow != null)
                        {
                            // A found row is filled from the archive in the target units chosen
                            // above.
                            calcIrcutskRow.FillFromDbArchiveMeasureScheme(foundMediumDbArchiveRow, scheme, measureUnitInfo);
                        }
                        else
                        {
                            // A timestamp without data gets a row stamped with the interval end,
                            // so the calculation still covers that interval.
                            calcIrcutskRow = new CalcIrcutskRow()
                            {
                                Time = timeEnd,
                            };


                            if (dictMeasureSchemeOnOffRecord.TryGetValue(measureScheme.Id, out var onOffRecords))
                            {
                                // Only records overlapping timeStart to timeEnd count. The row
                                // takes the greatest on/off kind among them.
                                var record = onOffRecords.Where((DbMeasureSchemeOnOffRecord r) => r.OverlapsWith(timeStart, timeEnd));
                                calcIrcutskRow.OnOffKind = new MeasureSchemeOnOffRecordCollection(record).GetMaxOnOffKind();
                            }

                            if (dictMeasureSchemeCommercialApprovalAbsenceRecord.TryGetValue(measureScheme.Id, out var commercialApprovalAbsenceRecords))
                            {
                                var collection = commercialApprovalAbsenceRecords.Where((DbMeasureSchemeCommercialApprovalAbsenceRecord r) => r.OverlapsWith(timeStart, timeEnd));
                                // Unserviceability is worked out from the overlapping absence
                                // records, the scheme's own TimeStart and TimeEnd, and the
                                // interval bounds.
                                calcIrcutskRow.IsUnserviceability = new MeasureSchemeCommercialApprovalAbsenceRecordCollection(collection, measureScheme.TimeStart, measureScheme.TimeEnd, timeStart, timeEnd).Result;
                            }
                        }

                        // The outside temperature at the interval end is null when there is no
                        // temperature data or no value for that time.
                        calcIrcutskRow.tnv = temperatureOutside?.GetValueByTime(timeEnd)?.Tnv;

                        // Season flags for the interval. The debug log prints "от" when Winter is
                        // set and "меж" otherwise.
                        calcIrcutskRow.SeasonType = SeasonInfo.GetReportSeasons(seasons, new TimeRange(timeStart, timeEnd));

                        calcIrcutsk.Rows.Add(calcIrcutskRow);
                    }

                    // When Calc fails, the calculation's own error code and text go to the point,
                    // which then gets no values.
                    if (!calcIrcutsk.Calc())
                    {
                        meteringPoint.ErrorCode = calcIrcutsk.ErrorCode;
                        meteringPoint.ErrorString = calcIrcutsk.ErrorText;
                        Program.Log.Write(VspLogMessageType.Warning, calcIrcutsk.ErrorText);
                        continue;
                    }

                    // Status and note are set only after a successful Calc.
                    meteringPoint.Status = calcIrcutsk.calcHeatStatus;
                    meteringPoint.Note = calcIrcutsk.Note;

                    // Null totals from the calculation become 0 in the response.
                    meteringPoint.Q = calcIrcutsk.Qp.GetValueOrDefault();
                    meteringPoint.Qcorr = calcIrcutsk.Qcorr.GetValueOrDefault();
                    meteringPoint.M = calcIrcutsk.Mp.GetValueOrDefault();
                    meteringPoint.Mcorr = calcIrcutsk.Mcorr.GetValueOrDefault();
                    meteringPoint.V = calcIrcutsk.Vp.GetValueOrDefault();
                    meteringPoint.Vcorr = calcIrcutsk.Vcorr.GetValueOrDefault();

                    // Twork and Terr take the working time and the error time computed by the
                    // calculation.
                    meteringPoint.Twork = calcIrcutsk.Tmeas;
                    meteringPoint.Terr = calcIrcutsk.Terr;

                    {
                        // Builds the debug text: a header with the period times, status and
                        // totals, a line of inputs, and one line per row.
                        var lst = new List<string>();
                        lst.Add("---------------------------------------------------");
                        lst.Add($"Досчеты по точке учета: {measureScheme.FullName}");
                        lst.Add($"Tп={calcIrcutsk.Tperiod:F2}; Tраб={calcIrcutsk.Tmeas:F2}; Tнш={calcIrcutsk.Terr:F2}; Статус: {calcIrcutsk.calcHeatStatus.GetDescription()}.");
                        lst.Add($"Qп={calcIrcutsk.Qp:F3}; Qизм={calcIrcutsk.Qmeas:F3}; Qкорр={calcIrcutsk.Qcorr:F3}; Mп={calcIrcutsk.Mp:F3}; Mизм={calcIrcutsk.Mmeas:F3}; Mкорр={calcIrcutsk.Mcorr:F3}; Vп={calcIrcutsk.Vp:F3}; Vкорр={calcIrcutsk.Vcorr:F3}.");
                        lst.Add("---------------------------------------------------");
                        lst.Add($"Qср={calcIrcutsk.Qavg:F3} Qсргвс={calcIrcutsk.Qavghws:F3} Mср={calcIrcutsk.Mavg:F3} tвн={calcIrcutsk.tvn:F2} tизнв={calcIrcutsk.tmeasnv:F2} tнвсрез={calcIrcutsk.tnvCut:F2}" +
                            $" Qдогсо={calcIrcutsk.ThermalPowerSO:F3} Qдоггвс={calcIrcutsk.ThermalPowerGVS:F3} tгв={calcIrcutsk.thws:F2} tхв={calcIrcutsk.tcw:F2} p={calcIrcutsk.Density:F3}");
                        foreach (var it in calcIrcutsk.Rows)
                        {
                            // In each row line, НД shows the invalid-data flags as bit numbers,
                            // and Off shows "да" only when OnOffKind is Full.
                            lst.Add($"{it.Time:d} Tиз={it.Tmeas:00.00} Tош={it.Terr:00.00}" +
                            $" Qп={it.Qp:F3} Qиз={it.Qmeas:F3} Qк={it.Qcorr:F3}" +
                            $" Mп={it.Mp:F3} Mиз={it.Mmeas:F3} Mк={it.Mcorr:F3} Vп={it.Vp:F3} Vк={it.Vcorr:F3}" +
                            $" НД={it.InvalidData.ToBitNumberGroup(),-5} Off={(it.OnOffKind == OnOffKindEnum.Full ? "да": ""),-2}" +
                            $" Tts={it.Tts:F2} Tso={it.Tso:F2} Tgvs={it.Tgvs:F2}" +
                             $" Qts={it.Qts:F3} Qso={it.Qso:F3} Qgvs={it.Qgvs:F3}" +
                             $" Mts={it.Mts:F3} Mso={it.Mso:F3} Mgvs={it.Mgvs:F3}" +
                             $" M1={it.M1:F3} M2={it.M2:F3} M3={it.M3:F3} M4={it.M4:F3}" +
                             $" S={(it.SeasonType.HasFlag(SeasonTypeEnum.Winter) ? "от": "меж"),-3}" +
                             $" tнв={it.tnv:F2}");
                        }
                        lst.Add("-------------------------------------------------------------");

                        // The whole block goes out as a single Debug message joined with CRLF.
                        Program.Log.Write(VspLogMessageType.Debug, string.Join("\r\n", lst));
                    }
                    }
                    catch (Exception e)
                    {
                        // A failure affects only this point; the next point is still calculated.
                        meteringPoint.ErrorString = e.Message;
                        // Any exception gives the point code 6 with the exception message as its
                        // text.
                        meteringPoint.ErrorCode = 6;
                        Program.Log.Write(VspLogMessageType.Error, e.Message);
                    }
                }
            }
            catch (Exception e)
            {
                // Loading the shared data failed before the loop: every point gets an entry with
                // the error.
                foreach (var mp in mesResult.MeteringPoints.Skip(mesResult.CalculatedMeteringPoints.Count))
                    mesResult.CalculatedMeteringPoints.Add(new CalculatedMeteringPointResponse() { Key = mp.Key, ArchiveType = mp.ArchiveType, ResourceCode = mp.ResourceCode, ErrorString = e.Message, ErrorCode = 6 });
                // The message is logged once as an error, however many points received it.
                Program.Log.Write(VspLogMessageType.Error, e.Message);
            }

            // Returns the measured data together with the calculated entries in the order of
            // MeteringPoints.
            return mesResult;
        }
    }
}
