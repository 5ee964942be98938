/*
 * Builds archive tables and charts for a measuring point or a piece of equipment, and exports
 * those tables to a file. FillPointData loads a point, its equipment type, the archive time span
 * and the stored rows for the requested interval into a LoadDataArchiveInfo, which GetPointData
 * and GetChartData turn into JSON on the caller's Result. GetEquipData does the same loading and
 * shaping itself for equipment archives. The table methods write "columns", "values" and
 * "measures" into Result.Data, and Export runs one of them, then reads those entries back as
 * strings for the file body. Database sessions are opened per call and disposed before each method
 * returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using DevExpress.AspNetCore.Reporting.WebDocumentViewer;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Controllers;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.Models.Archive;
using ObvaTo.Services.WebService.Models.Interfaces;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Infrastructure.Archive
{
    internal class ArchiveService : BaseService
    {
        /// <summary>
        /// FormatColumnCaption replaces this word with "+" wherever it appears in a column caption.
        /// </summary>
        private const string Plus = "плюс";
        /// <summary>
        /// FormatColumnCaption replaces this word with "-" in a column caption, before the plus
        /// replacement runs.
        /// </summary>
        private const string Minus = "минус";

        /// <summary>
        /// Maps the client's sort direction to the XPO sorting direction used in the point archive
        /// query. Both SortType values used by the client must be keys, because the lookup uses the
        /// indexer.
        /// </summary>
        private Dictionary<SortType, SortingDirection> SortAccordance =
            new Dictionary<SortType, SortingDirection>
            {
                {SortType.Asc, SortingDirection.Ascending}, {SortType.Desc, SortingDirection.Descending}
            };

        /// <summary>
        /// Maps a table column index to the database property used for ordering point archive rows.
        /// Only index 0, the time column, is present. The indexer lookup in FillPointData therefore
        /// needs param.SortIndex to be a key in this map.
        /// </summary>
        private Dictionary<int, OperandProperty> ColumnAccordance = new Dictionary<int, OperandProperty>
        {
            {
                0,
                DbArchiveMeasureScheme.Fields.TimeStamp
            }
        };

        /// <summary>
        /// Passes the client and status info to BaseService, which supplies VspClient to every
        /// method here.
        /// </summary>
        public ArchiveService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Fills data in steps: point and scheme, equipment, table span and contract time, the time
        /// stamp interval, then the database rows. Those rows are passed through
        /// PresentHelper.MakeViewScheme. If the point has no equipment, it returns right after
        /// setting Point, PointInfo and Equip, leaving Rows, Mu, TableSpan and EquipTypeInfo unset.
        /// Callers check data.Equip before using them.
        /// </summary>
        private void FillPointData(IArchiveParams param, LoadDataArchiveInfo data)
        {
            // The session bag is disposed at the end of the block, so every database read below,
            // including MakeViewScheme, must happen inside it.
            using (var sessions = this.VspClient.CreateSessionBag(false))
            {
                data.Point = sessions.SessionSpDef.GetObjectByKey<DbMeasureScheme>(param.Id);
                // Scheme info is loaded from the file store entry the point refers to, and it
                // drives the field list, measure groups and the XPO class used for the query.
                data.PointInfo = SchemeInfo.Load(FileStore.FromDatabase(data.Point.SchemeId));
                data.Equip = data.Point.NodeEquipId?.EquipId;
                // The null-conditional above makes Equip null when the point has no node
                // equipment. The rest depends on the equipment type, so loading stops here.
                if (data.Equip == null) return;
                data.EquipTypeInfo =
                    EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) data.Equip.EquipTypeId.Code);
                var tableInfo = data.EquipTypeInfo.FindArchiveTable(param.ArchiveType);
                var equipSettingsInfoList = EquipSettingsInfo.LoadEquipSettings(data.Equip);
                // The last of the stored equipment settings is used. With none stored, a default
                // EquipSettingsInfo is used instead, so the span and contract time calculations
                // still get an object.
                var equipSettingsInfo = equipSettingsInfoList.LastOrDefault() ?? new EquipSettingsInfo();
                var tableInfoBag = new TableInfoBag(tableInfo,
                    data.EquipTypeInfo.GetTableSpan(equipSettingsInfo, tableInfo));
                // UsedSpan is kept so GetPointData can choose the date format for the time column.
                data.TableSpan = tableInfoBag.UsedSpan;
                var tableContractTimeInfo =
                    data.EquipTypeInfo.GetTableContractTime(equipSettingsInfo,
                        new TableInfoBag(tableInfo, tableInfoBag.UsedSpan));
                // The requested start and end are turned into report period bounds with an hourly
                // period type. Those bounds are then mapped to archive time stamps under the
                // equipment's contract time.
                var reportPeriodData = ReportPeriodData.FromParameters(null, param.ArchiveType, ReportPeriodTypeEnum.Hours, param.PeriodStart, param.PeriodEnd);
                var timeStampInterval =
                    ReportViewHelper.GetArchiveTimeStampInterval(tableContractTimeInfo, reportPeriodData.TimeStart, reportPeriodData.TimeEnd);
                var class_info = data.PointInfo.GetXPClassInfo(sessions, param.ArchiveType);
                var timeStart = timeStampInterval.TimeStart;
                var anyIntegrator = tableInfo.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Integrator);
                // When the table has an integrator, the query start moves back one archive step so
                // the record before the interval is also loaded. The check against one step past
                // MinTimeValue keeps the decrement from going below the minimum stamp. The extra
                // row is removed again after MakeViewScheme, by the TimeStart filter at the end of
                // this method.
                if (anyIntegrator)
                {
                    var archiveTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, ArchiveTimeStamp.MinTimeValue);
                    archiveTimeStamp++;
                    if (timeStart >= archiveTimeStamp)
                        timeStart--;
                }

                // Selects rows of this point whose integer time stamp lies in the closed range
                // from the possibly adjusted start to the interval end.
                var criteryaOperator = CriteriaOperator.And(
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId,
                        new ConstantValue(data.Point.Id), BinaryOperatorType.Equal),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp,
                        new ConstantValue(timeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp,
                        new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
                );
                // The sort column comes from the client's SortIndex through ColumnAccordance, and
                // the direction from SortAccordance.
                var orders = new SortingCollection(
                    new SortProperty(ColumnAccordance[param.SortIndex], SortAccordance[param.Sort])
                );
                data.Rows = sessions.SessionSpData
                    .GetObjects(class_info, criteryaOperator, orders, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
                // Builds one entry per measure unit group used by the scheme. The unit is the one
                // the client asked for in param.Measures when a pair for that group exists,
                // otherwise the group's base unit. A FirstOrDefault that finds nothing returns a
                // default pair, which IsNullOrDefaultValue detects. The dictionary maps the group
                // type to the MeasureUnitInfo for the group's DefaultType.
                data.Mu = data.PointInfo.GetUsedMeasureUnitGroups(MeasureTypeEnum.Measure)
                    .Select(r =>
                    {
                        var value = new KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>();
                        if (param.Measures != null)
                            value = param.Measures.FirstOrDefault(value => value.Key == r.Type);
                        return value.IsNullOrDefaultValue()
                            ? new MeasureUnitGroup(r.Type, new HtmlString(r.Caption).Value, r.MeasureUnits,
                                r.BaseMeasureUnit.BaseType)
                            : new MeasureUnitGroup(r.Type, new HtmlString(r.Caption).Value, r.MeasureUnits,
                                value.Value);
                    }).ToDictionary(r => r.Type, r => MeasureUnitHelper.MeasureUnits[r.DefaultType]);
                var makeViewResult = PresentHelper.MakeViewScheme(sessions, data.Point, data.PointInfo,
                    param.ArchiveType, timeStampInterval, data.Rows, data.Mu, null, data.EquipTypeInfo);
                // Drops rows before TimeStart, which removes the extra integrator row loaded by
                // the adjusted query start.
                data.Rows = makeViewResult.Rows.Where(r => r.Key.TimeStamp >= timeStampInterval.TimeStart.ToInt()).ToList();
            }
        }

        /// <summary>
        /// Returns without writing anything when the point has no equipment or the result already
        /// carries a warning. Otherwise it builds the column list, then the "columns" JSON, an
        /// optional page of rows, the row "values" and the chosen "measures". Column order matters:
        /// each row's values are produced in the same order as the columns.
        /// </summary>
        public void GetPointData(global::ObvaTo.Services.WebService.Models.Archive.Archive param, Result result)
        {
            var data = new LoadDataArchiveInfo();
            FillPointData(param, data);
            if (data.Equip == null) return;
            if (result.Type == ResultType.Warning) return;
            // The time column is always first, which is why ColumnAccordance maps index 0 to the
            // time stamp. It starts with a descending sort marker until the client's choice is
            // applied below.
            var list = new List<TableColumn>
            {
                new TableColumn
                {
                    Name = ReportHelper.TimeFieldName,
                    Text = ReportHelper.TimeFieldName,
                    Format = GetFormatColumn(typeof(DateTime), data.TableSpan),
                    Sort = SortType.Desc
                }
            };
            // Fields are grouped by measure unit group, with fields that have no group counted as
            // None, and then ordered within a group by SchemeParamComparer.
            var schemeInfoFields = data.PointInfo.GetFields()
                .OrderBy(it => it.SchemeParam.CommonParam.UnitGroup?.Type ?? MeasureUnitGroupTypeEnum.None)
                .ThenBy(it => it.SchemeParam, SchemeParamComparer.Value);
            foreach (var fieldInfo in schemeInfoFields)
            {
                // HideTotalFields drops total fields and HideDeltaFields drops non-total fields.
                // Setting both leaves only the time and the two trailing columns.
                if (param.HideTotalFields && fieldInfo.IsTotal) continue;
                if (param.HideDeltaFields && !fieldInfo.IsTotal) continue;
                // HideEmptyFields drops a field when every loaded row holds null or the default
                // value for it. With no rows at all, All returns true, so every field is dropped.
                if (param.HideEmptyFields &&
                    data.Rows.All(c => c.GetMemberValue(fieldInfo.Name).IsNullOrDefaultValue())) continue;
                MeasureUnitInfo groupMeasureUnit = null;
                // The unit name is taken from the group's entry in data.Mu and appended to the
                // caption as "caption, unit".
                if (fieldInfo.SchemeParam?.CommonParam?.UnitGroup != null)
                    groupMeasureUnit = data.Mu.FirstOrDefault(c => c.Key == fieldInfo.SchemeParam?.CommonParam?.UnitGroup.Type).Value;

                list.Add(new TableColumn
                {
                    Name = fieldInfo.Name,
                    Text = groupMeasureUnit != null
                        ? string.Format("{0}, {1}", FormatColumnCaption(fieldInfo.SchemeParam.GetShortName(fieldInfo.IsTotal)), groupMeasureUnit.Name)
                        : FormatColumnCaption(fieldInfo.SchemeParam.GetShortName(fieldInfo.IsTotal)),
                    Format = GetFormatColumn(fieldInfo.SchemeParam.CommonParam.DataType.Type, data.TableSpan)
                });
            }

            // The events column names the "_Object" member of SourceEvents. Its values are
            // rendered with a hover hint in the values step below.
            list.Add(new TableColumn
            {
                Name = DbArchiveMeasureScheme.StoreFields.SourceEvents + ("_Object"),
                Text = "События",
                Format = GetFormatColumn(typeof(BitNumberGroupCollection), data.TableSpan),
            });
            // The on/off records column also uses the "_Object" member, so that the values step
            // can read the record collection.
            list.Add(new TableColumn
            {
                Name = DbArchiveMeasureScheme.StoreFields.OnOffRecords + ("_Object"),
                Text = "Отключения",
                Format = GetFormatColumn(typeof(MeasureSchemeOnOffRecordCollection), data.TableSpan),
            });
            // SortIndex indexes this list, so it must be a valid column position. Its marker
            // replaces the default descending marker on the time column when the index is 0.
            list[param.SortIndex].Sort = param.Sort;
            // The camel case resolver makes the JSON property names start lower case. Export
            // relies on that when it reads "text" back.
            result.Data["columns"] = JArray.FromObject(list, new JsonSerializer
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
            // Items gets the total row count before paging. Page is 1-based: Page 3 with Size 20
            // skips 40 rows and takes the next 20.
            if (param.PageInfo != null)
            {
                param.PageInfo.Items = data.Rows.Count;
                data.Rows = data.Rows.Skip((param.PageInfo.Page - 1) * param.PageInfo.Size)
                    .Take(param.PageInfo.Size).ToList();
            }

            // Each row becomes a JSON array with one entry per column, in column order. Every
            // value is formatted with a "{0:format}" pattern built from the column's format. For
            // example, "0.###" gives "{0:0.###}", and a value of 1.23456 renders as "1.235".
            result.Data["values"] = new JArray(data.Rows.Select(row => new JArray(list.Select(column =>
                {
                    var value = row.GetMemberValue(column.Name);
                    if (column.Name == (DbArchiveMeasureScheme.StoreFields.SourceEvents + ("_Object")))
                    {
                        // For event collections, a hint lists one line per set bit number as
                        // "number - description". When the collection has more than one group, the
                        // number is prefixed with the group name, as "group:number". Numbers print
                        // in the event group's number style, or decimal when the equipment type
                        // defines no such group.
                        if (value is BitNumberGroupCollection schemeEventBitNumberCollection)
                        {
                            var hint = new StringBuilder();
                            foreach (var group in schemeEventBitNumberCollection.Groups)
                            {
                                EquipEventGroup equipEventGroup = null;
                                if (data.EquipTypeInfo != null)
                                    data.EquipTypeInfo.EquipEventGroups.TryGetValue(group.Name, out equipEventGroup);
                                foreach (var number in group.BitNumbers.GetNumbers())
                                {
                                    string numString = null;
                                    string description = null;
                                    var bitNumberStyle = equipEventGroup?.NumberStyle ?? BitNumberStyleEnum.Dec;
                                    if (schemeEventBitNumberCollection.Groups.Count == 1)
                                        numString = string.Format("{0}", BitNumberArray.NumToString(number, bitNumberStyle));
                                    else
                                        numString = string.Format("{0}:{1}", group.Name, BitNumberArray.NumToString(number, bitNumberStyle));
                                    // Numbers that the equipment type does not describe get a
                                    // fixed placeholder description.
                                    if (equipEventGroup != null && equipEventGroup.EquipEvents.TryGetValue(number, out var equipEvent))
                                        description = equipEvent.Name;
                                    else
                                        description = "<Нет описания>";
                                    if (hint.Length > 0)
                                        hint.AppendLine();
                                    hint.AppendFormat("{0} - {1}", numString, description);
                                }

                                //сlosure to json-object
                                value = new JObject
                                {
                                    ["value"] = string.Format($"{{0:{column.Format}}}", schemeEventBitNumberCollection),
                                    ["title"] = hint.ToString(),
                                };
                            }
                        }
                    }
                    else if (column.Name == (DbArchiveMeasureScheme.StoreFields.OnOffRecords + ("_Object")))
                    {
                        // On/off values become an object holding the formatted value and a hint
                        // made of the value text and the collection's description. The method
                        // returns here, skipping the final return.
                        var onOffRecords = row.GetMemberValue(column.Name) as MeasureSchemeOnOffRecordCollection;
                        var onOffDescription = onOffRecords?.GetDescription();
                        var hove = new StringBuilder();
                        if (hove.Length > 0)
                            hove.AppendLine();
                        hove.AppendFormat("{0} - {1}", value.ToString(), onOffDescription);

                        //сlosure to json-object
                        value = new JObject
                        {
                            ["value"] = string.Format($"{{0:{column.Format}}}", value),
                            ["title"] = hove.ToString(),
                        };
                        return value;
                    }
                    else
                    {
                        // Every other column, the time column included, becomes a formatted
                        // string. This covers nulls too, so null values turn into empty text.
                        value = string.Format($"{{0:{column.Format}}}", value);
                    }

                    return value;
                }))
            ));
            // Reports the unit chosen for each measure group, so the client can send it back
            // through param.Measures.
            result.Data["measures"] = JArray.FromObject(data.Mu.Select(r => new {r.Key, r.Value.Type}));
        }

        /// <summary>
        /// Builds the same "columns", "values" and "measures" output as GetPointData for an
        /// equipment archive. The load is done inline against the equipment's archive table, using
        /// its present-data class. Unlike the point path, it always queries in ascending time order
        /// and reverses the rows in memory when descending order is requested.
        /// </summary>
        public void GetEquipData(global::ObvaTo.Services.WebService.Models.Archive.Archive param, Result result)
        {
            using (var sessions = this.VspClient.CreateSessionBag(false))
            {
                var equip = sessions.SessionSpDef.GetObjectByKey<DbEquip>(param.Id);
                // The equipment type is resolved from the type code stored on the equipment. The
                // archive table description, settings, span and contract time all come from it.
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) equip.EquipTypeId.Code);
                var tableInfo = equipTypeInfo.FindArchiveTable(param.ArchiveType);
                var equipSettingsInfoList = EquipSettingsInfo.LoadEquipSettings(equip);
                var equipSettingsInfo = equipSettingsInfoList.LastOrDefault() ?? new EquipSettingsInfo();
                var tableInfoBag = new TableInfoBag(tableInfo,
                    equipTypeInfo.GetTableSpan(equipSettingsInfo, tableInfo));
                var tableContractTimeInfo =
                    equipTypeInfo.GetTableContractTime(equipSettingsInfo,
                        new TableInfoBag(tableInfo, tableInfoBag.UsedSpan));
                // The client's period bounds go to the interval calculation as given. The point
                // path first passes them through ReportPeriodData.
                var timeStampInterval =
                    ReportViewHelper.GetArchiveTimeStampInterval(tableContractTimeInfo, param.PeriodStart, param.PeriodEnd);
                var class_info = tableInfo.GetXPClassInfo(sessions, ArchiveTableTypeEnum.Present);
                // Chooses a unit per measure group in the same way as FillPointData: the client's
                // choice from param.Measures, else the group's base unit.
                var mus = tableInfo.GetUsedMeasureUnitGroups(false).Select(r =>
                {
                    var value = new KeyValuePair<MeasureUnitGroupTypeEnum, MeasureUnitTypeEnum>();
                    if (param.Measures != null)
                        value = param.Measures.FirstOrDefault(value => value.Key == r.Type);
                    return value.IsNullOrDefaultValue()
                        ? new MeasureUnitGroup(r.Type, new HtmlString(r.Caption).Value, r.MeasureUnits,
                            r.BaseMeasureUnit.BaseType)
                        : new MeasureUnitGroup(r.Type, new HtmlString(r.Caption).Value, r.MeasureUnits,
                            value.Value);
                }).ToDictionary(r => r.Type, r => MeasureUnitHelper.MeasureUnits[r.DefaultType]);
                var timeStart = timeStampInterval.TimeStart;
                var anyIntegrator = tableInfo.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Integrator);
                // Same integrator adjustment as in FillPointData: the record one step before the
                // interval is also loaded, and it is filtered out again after MakeView.
                if (anyIntegrator)
                {
                    var archiveTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, ArchiveTimeStamp.MinTimeValue);
                    archiveTimeStamp++;
                    if (timeStart >= archiveTimeStamp)
                        timeStart--;
                }

                var criteryaOperator = CriteriaOperator.And(
                    new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equip.Id),
                        BinaryOperatorType.Equal),
                    new BinaryOperator(DbBaseArchive.Fields.TimeStamp,
                        new ConstantValue(timeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                    new BinaryOperator(DbBaseArchive.Fields.TimeStamp,
                        new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
                );
                var orders = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp,
                    SortingDirection.Ascending));
                var rows = sessions.SessionSpData
                    .GetObjects(class_info, criteryaOperator, orders, 0, false, true).Cast<DbBaseArchivePresent>().ToList();
                // MakeView receives all the equipment settings and the chosen units, so the row
                // values it returns can depend on both.
                var makeViewResult = PresentHelper.MakeView(sessions, equip, new TableInfoBag(tableInfo, tableInfoBag.UsedSpan), timeStampInterval, rows,
                    equipSettingsInfoList, mus
                );
                rows = makeViewResult.Rows.Where(r => r.TimeStamp >= timeStampInterval.TimeStart.ToInt()).ToList();
                // Rows are ascending at this point, from the query order, so only the descending
                // case needs a re-sort.
                if (param.Sort == SortType.Desc)
                    rows = rows.OrderByDescending(it => it.TimeStamp).ToList();

                var list = new List<TableColumn>();
                // Only fields with a present-data store become columns, and columns keep the
                // table's field order.
                foreach (var fieldInfo in tableInfo.Fields.Where(r => r.StorePresent != null))
                {
                    if (param.HideEmptyFields &&
                        rows.All(c => c.GetMemberValue(fieldInfo.Name).IsNullOrDefaultValue())) continue;
                    // HideDeltaFields keeps only fields ending in "_Total" plus the time field,
                    // and HideTotalFields drops the "_Total" fields. These tests go by name,
                    // unlike the IsTotal flag used for points.
                    if (param.HideDeltaFields && !fieldInfo.Name.EndsWith("_Total") &&
                        fieldInfo.Name != ReportHelper.TimeFieldName) continue;
                    if (param.HideTotalFields && fieldInfo.Name.EndsWith("_Total")) continue;
                    if (fieldInfo.StorePresent == null) continue;
                    MeasureUnitInfo measureUnit = null;
                    // The unit comes from the chosen unit of the field's measure group when that
                    // group is in mus. A field with a fixed unit and no group uses that unit. A
                    // field without settings gets no unit in its caption.
                    if (fieldInfo.Settings != null)
                    {
                        if (fieldInfo.Settings.MeasureUnitGroup != null)
                        {
                            if (mus.ContainsKey(fieldInfo.Settings.MeasureUnitGroup.Type))
                                measureUnit = mus[fieldInfo.Settings.MeasureUnitGroup.Type];
                        }
                        else
                            measureUnit = fieldInfo.Settings.MeasureUnit;
                    }
                    string header = fieldInfo.Name;
                    TableEventPair eventPair = null;
                    // Event fields come in pairs: a data field and a text field ending in
                    // "_Events". Only the data field of a pair becomes a column, so the text field
                    // is skipped. The pair is kept on the column so that the values step can read
                    // the companion "_Events" member.
                    if (fieldInfo.MeasureParam?.EventGroup != null)
                    {
                        //find class field with events
                        if (!fieldInfo.Name.EndsWith("_Events"))
                        {
                            eventPair = tableInfo.EventPairs.FirstOrDefault(c => c.DataField == fieldInfo);
                        }
                        else
                        {
                            eventPair = tableInfo.EventPairs.FirstOrDefault(c => c.TextField == fieldInfo);
                        }

                        if (eventPair != null)
                        {
                            if (fieldInfo != eventPair.DataField) continue;
                            else //replace field name to class field
                                header = eventPair.DataField.Name;
                        }
                    }

                    list.Add(new TableColumn
                    {
                        Name = fieldInfo.Name,
                        Text = measureUnit != null
                            ? string.Format("{0}, {1}", FormatColumnCaption(header), measureUnit.Name)
                            : FormatColumnCaption(header),
                        Format = GetFormatColumn(fieldInfo.StorePresent.DataType.Type, tableInfoBag.UsedSpan),
                        TableEventPair = eventPair
                    });
                }

                // SortIndex must be a valid position in the built list. Hidden fields shift later
                // columns, so a given index can name different columns for different Hide
                // settings.
                list[param.SortIndex].Sort = param.Sort;
                result.Data["columns"] = JArray.FromObject(list, new JsonSerializer
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver()
                });
                // Paging works as in GetPointData: the total count goes into Items, then one
                // 1-based page of rows is kept.
                if (param.PageInfo != null)
                {
                    param.PageInfo.Items = rows.Count;
                    rows = rows.Skip((param.PageInfo.Page - 1) * param.PageInfo.Size)
                        .Take(param.PageInfo.Size).ToList();
                }

                result.Data["values"] = new JArray(rows.Select(row => new JArray(list.Select(column =>
                {
                    var value = row.GetMemberValue(column.Name);
                    // For an event column with a value, the companion "_Events" member supplies
                    // the content. It becomes an object with the formatted events and a hint from
                    // EquipTypeInfo.GetHint, or null when no bit is set. If that member is not an
                    // event group, the raw value is returned unformatted.
                    if (column.TableEventPair != null && value != null)
                    {
                        if (row.GetMemberValue(column.Name + "_Events") is EquipEventBitNumberGroup
                                equipEventBitNumber)
                        {
                            if (equipEventBitNumber.BitNumbers.NumberCount > 0)
                            {
                                //сlosure to json-object
                                value = new JObject
                                {
                                    ["value"] = string.Format("{0:" + column.Format + "}", equipEventBitNumber),
                                    ["title"] = EquipTypeInfo.GetHint(equipEventBitNumber),
                                };
                            }
                            else
                                value = null;
                        }
                    }
                    else
                    {
                        // This path also runs for null values in event columns, so those columns
                        // render as formatted empty text rather than null.
                        value = string.Format("{0:" + column.Format + "}", value);
                    }

                    return value;
                }))
                ));
                result.Data["measures"] = JArray.FromObject(mus.Select(r => new {r.Key, r.Value.Type}));
            }
        }

        /// <summary>
        /// Returns chart data for one measure unit group of a point: the list of available groups,
        /// the chosen group, the point name and one line series per field. Fields qualify when they
        /// have deltas, are not totals and belong to the chosen group.
        /// </summary>
        public void GetChartData(ArchiveChart param, Result result)
        {
            var data = new LoadDataArchiveInfo();
            FillPointData(param, data);
            if (data.Equip == null) return;
            if (result.Type == ResultType.Warning) return;
            MeasureUnitGroupInfo groupInfo = null;
            var groups = data.PointInfo.GetUsedMeasureUnitGroups(MeasureTypeEnum.Measure)
                .OrderBy(g => g.Caption).ToArray();
            // The group is chosen in order: the one the client asked for, else the power group,
            // else the first group by caption. With no groups, group stays null and "group" is
            // reported as 0.
            if (groups.Any())
            {
                if (param.Group != null)
                    groupInfo = groups.FirstOrDefault(c => c.Type == param.Group);
                if (groupInfo == null)
                    groupInfo = groups.FirstOrDefault(c => c.Type == MeasureUnitGroupTypeEnum.Power);
                if (groupInfo == null)
                    groupInfo = groups[0];
            }

            result.Data["groups"] =
                new JArray(
                    groups.Select(r => new JObject {["value"] = (int) r.Type, ["text"] = r.Caption}));
            result.Data["group"] = groupInfo != null ? (int) groupInfo.Type : 0;
            result.Data["pointName"] = data.Point.FullName;

            var schemeInfoFields = data.PointInfo.GetFields().Where(c =>
                c.SchemeParam.CommonParam.ExistDelta && c.SchemeParam.CommonParam.UnitGroup != null &&
                c.SchemeParam.CommonParam.UnitGroup.Type == groupInfo.Type && !c.IsTotal).ToList();
            // Every field gets a point list, and each row adds one point to every list. All series
            // therefore share the same x values, with null y for missing values.
            var pointsByField = schemeInfoFields.ToDictionary(r => r, r => new List<JObject>());
            // Rows are ordered by time so each series runs left to right on the x axis.
            data.Rows = data.Rows.OrderBy(r => r.Time).ToList();
            foreach (var row in data.Rows)
            {
                foreach (var item in pointsByField)
                {
                    var val = row.GetMemberValue(item.Key.Name);
                    item.Value.Add(new JObject
                    {
                        ["x"] = GetUnixDateTick(row.Time),
                        ["y"] = val != null ? new JValue(val) : null
                    });
                }
            }
            result.Data["charts"] = new JObject();
            // Series without any non-null y are skipped and do not use up a color. Each series
            // that is kept takes the next color from ColorHelper.Colors().
            using (var enumColor = ColorHelper.Colors().GetEnumerator())
            {
                foreach (var item in pointsByField.Where(r =>
                    r.Value.Count > 0 && r.Value.Any(v => ((JValue)v["y"]).Value != null)))
                {
                    enumColor.MoveNext();
                    // The unit in the series caption is the chosen unit of the group when data.Mu
                    // has it, otherwise the group's base unit.
                    var unit = data.Mu.ContainsKey(item.Key.SchemeParam.CommonParam.UnitGroup.Type) ? data.Mu[item.Key.SchemeParam.CommonParam.UnitGroup.Type] : item.Key.SchemeParam.CommonParam.UnitGroup.BaseMeasureUnit;
                    result.Data["charts"][item.Key.Name] = new JObject
                    {
                        ["text"] = $"{item.Key.SchemeParam.GetShortName(item.Key.IsTotal) + ", " + unit.Name}",
                        ["color"] = enumColor.Current,
                        ["values"] = JArray.FromObject(item.Value),
                        ["visible"] = true,
                        ["type"] = "line"
                    };
                }
            }
        }

        /// <summary>
        /// Replaces every minus word with "-" first and then every plus word with "+". A caption
        /// containing both words gets both replacements.
        /// </summary>
        private string FormatColumnCaption(string caption)
        {
            var val = (caption.Contains(Minus) ? caption.Replace(Minus, "-") : caption);
            if (val.Contains(Plus)) return val.Replace(Plus, "+");
            return val;
        }

        /// <summary>
        /// Returns a .NET format string for values of the given type. Nullable types use their
        /// underlying type, so double? formats like double. Float and double values get up to three
        /// decimals, as "0.###". Dates use the view format for the archive time span. Any other
        /// type gets an empty string, which leaves the value's default formatting.
        /// </summary>
        private static string GetFormatColumn(Type type, ArchiveTimeSpan archiveTimeSpan)
        {
            var format = "";
            TypeCode typeCode;
            if (type.IsGenericType && type.FullName.StartsWith("System.Nullable"))
                typeCode = Type.GetTypeCode(type.GetGenericArguments()[0]);
            else
                typeCode = Type.GetTypeCode(type);
            switch (typeCode)
            {
                case TypeCode.Single:
                case TypeCode.Double:
                    format = "0.###";
                    break;
                case TypeCode.DateTime:
                    format = archiveTimeSpan.GetDateTimeFormatView(DateTimeAccuracyLevelEnum.S2);
                    break;
            }

            return format;
        }


        /// <summary>
        /// Runs GetEquipData for a device archive or GetPointData for a point archive, and takes
        /// the file's base name from the object's FullName. It then reads the column captions and
        /// the cell texts back out of the JSON result. Any other archive type leaves the result
        /// empty, so headers and rows stay empty and the name is blank.
        /// </summary>
        public async Task<(byte[] body, string fileName)> Export(global::ObvaTo.Services.WebService.Models.Archive.Archive param)
        {
            // The Result starts as Ok with an empty Data object. The Get methods fill it, or leave
            // it untouched when they return early.
            var result = new Result
            {
                Type = ResultType.Ok, Text = "Экспорт архива",
                Data = new JObject()
            };
            string name = "";
            var headers = new List<string>();
            var rowValues = new List<IEnumerable<string>>();
            using (var uow = VspClient.CreateUnitOfWork(true))
            {
                if (param.Type == ArchiveType.Device)
                {
                    GetEquipData(param, result);
                    var equip = uow.GetObjectByKey<DbEquip>(param.Id);
                    name = equip.FullName;
                }
                else if (param.Type == ArchiveType.Point)
                {
                    GetPointData(param, result);
                    var point = uow.GetObjectByKey<DbMeasureScheme>(param.Id);
                    name = point.FullName;
                }
            }
            
            // Without a "columns" entry, for example after an early return, the header list stays
            // empty.
            if(result.Data["columns"]!=null) {
                headers = result.Data["columns"].Children<JObject>().Select(r => r.Value<string>("text")).ToList();
            }
            if(result.Data["values"]!=null) {
                // A plain value exports as its string, and a null value exports as null. An object
                // cell exports its "title" hint, taken from a nested "attrs" object when there is
                // one, instead of its displayed "value". Any other token exports as an empty
                // string.
                rowValues = result.Data["values"].Children<JArray>().Select(r => r.Values<JToken>().Select(a =>
                {
                    if (a.GetType() == typeof(JValue))
                        return a.Value<string>();
                    if (a.GetType() == typeof(JObject))
                    {
                        var attrs = (JObject)a;
                        if (attrs.ContainsKey("attrs"))
                            return a["attrs"]["title"].Value<string>();
                        return a["title"].Value<string>();
                    }
                    return "";
                })).ToList();
            }

            string dimension = "";
            // The period in the file name is shown to the hour for hourly archives, to the day for
            // daily ones and to the month for monthly ones. Other archive types use an empty
            // format, which gives the default date text.
            switch (param.ArchiveType)
            {
                case ArchiveTypeEnum.Hour:
                    dimension = "dd.MM.yy HH";
                    break;
                case ArchiveTypeEnum.Day:
                    dimension = "dd.MM.yy";
                    break;
                case ArchiveTypeEnum.Month:
                    dimension = "MM.yy";
                    break;
            }
            // The file name takes the form "name, archive description (start - end).extension",
            // with the export type in lower case as the extension.
            var fileName = $"{name}, {param.ArchiveType.GetDescription()} ({param.PeriodStart.ToString(dimension)} - {param.PeriodEnd.ToString(dimension)}).{param.ExportType.ToString().ToLower()}";

            // The exported body comes from an Export overload that takes the header and row
            // strings and the export type. The caller gets it back together with the file name.
            var body = await Export((headers, rowValues), param.ExportType.Value);
            return (body, fileName);
        }
    }
}
