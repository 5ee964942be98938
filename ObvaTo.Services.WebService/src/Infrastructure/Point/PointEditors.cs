/*
 * Assembles, in one read session, the option lists the point editor needs for a given poll data
 * type, point, schema and equipment: schemas, hour and day archives, report measures, analysis
 * settings, and the global and local custom properties. Editors calls each builder once and stores
 * its output under a fixed key. The builders only read, and all share the same unit of work, which
 * is disposed when Editors returns. GetAnalysis returns null unless both the equipment id and the
 * point id are given.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    /// <summary>
    /// Сервис работы с редакторами точек учета
    /// </summary>
    internal class PointEditors : BaseService
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public PointEditors(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo) { }

        /// <summary>
        /// Загрузка редакторов точек учета
        /// </summary>
        /// <param name="pollDataType">Тип данных опроса</param>
        /// <param name="pointId">Код точки учета</param>
        /// <param name="schemaId">Код схемы</param>
        /// <param name="equipId">Код оборудования</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        public JObject Editors(PollDataTypeEnum pollDataType, int? pointId, int? schemaId, int? equipId)
        {
            var result = new JObject()
            {
                ["pollDataType"] = (int)pollDataType,
            };
            using (var session = VspClient.CreateUnitOfWork())
            {
                result["schemas"] = GetSchemas(session, pollDataType, schemaId);
                result["archives"] = GetArchives(session, equipId);
                result["measures"] = GetMeasures(session, pollDataType, equipId);
                result["analysis"] = GetAnalysis(session, equipId, pointId);
                // HasFlag in GetCustomProps needs every bit of the combined value, so each list
                // holds properties marked for measure schemes and also for global or,
                // respectively, local scope.
                result["globalCustomProps"] = GetCustomProps(session, CustomPropertyObjectTypeEnum.MeasureScheme | CustomPropertyObjectTypeEnum.Global, pointId);
                result["localCustomProps"] = GetCustomProps(session, CustomPropertyObjectTypeEnum.MeasureScheme | CustomPropertyObjectTypeEnum.Local, pointId);
            };
            return result;
        }

        #region private
        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JArray
        /// </summary>
        /// <param name="session">Экземпляр класса DevExpress.Xpo.UnitOfWork</param>
        /// <param name="pollDataType">Тип данных опроса</param>
        /// <param name="id">Код схемы</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetSchemas(UnitOfWork session, PollDataTypeEnum? pollDataType = null, int? id = null)
        {
            var result = new JArray();
            // A schema is kept when its result poll types include the requested poll type flags.
            var schemas = session.Query<DbScheme>().Where(r => r.ResultTypes.PollDataTypes2.HasFlag(pollDataType)).ToList();
            // The currently selected schema is added even when it does not match the poll type, so
            // an existing point still shows its schema; an id that is not found adds nothing.
            if (!schemas.Any(r => r.Id == id))
            {
                var scheme = session.GetObjectByKey<DbScheme>(id);
                if (scheme != null)
                    schemas.Add(scheme);
            }

            // Sorting happens after that addition, so the extra schema also lands in name order.
            foreach (var schema in schemas.OrderBy(r => r.Name))
            {
                result.Add(new JObject()
                {
                    ["id"] = schema.Id,
                    ["name"] = schema.Name
                });
            }
            return result;
        }

        private JArray GetArchives(UnitOfWork session, int? id)
        {
            // Unknown equipment gives null type info, and therefore an empty list.
            var equipTypeInfo = session.GetObjectByKey<DbEquip>(id)?.EquipTypeId.Code is int code
                ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)code)
                : null;

            // Only hour and day archives are offered, each only when the equipment type has an
            // archive table for it with at least one field. Each entry also carries the matching
            // poll data type.
            return new JArray(new [] { ArchiveTypeEnum.HoursTz, ArchiveTypeEnum.DaysTz }
                .Select(r => (archiveType: r, tableInfo: equipTypeInfo?.FindArchiveTable(r)))
                .Where(r => r.tableInfo != null && r.tableInfo.Fields.Count > 0)
                .Select(r =>
                    {
                        var pollDataType = PollDataCommonHelper.GetPollDataType(r.archiveType);
                        return new JObject
                        {
                            ["name"] = r.archiveType.GetDescription(),
                            ["archiveType"] = (int)r.archiveType,
                            ["pollDataType"] = (int)pollDataType,
                        };
                    }
                ));
        }

        private JArray GetMeasures(UnitOfWork session, PollDataTypeEnum? pollDataType, int? equipId = null)
        {
            var result = new JArray();

            // These are the equipment's poll data flags, or null when the equipment or its type is
            // unknown.
            var pollDataEquipType = session.GetObjectByKey<DbEquip>(equipId)?.EquipTypeId.Code is int code
                    ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)code)?.MeasureType2
                    : null;

            // A report measure group is kept unless it names an equipment poll type outside the
            // equipment's flags, or a poll data type outside the requested one; an unset value on
            // either side never excludes. For example, with no equipment every group passes the
            // first test.
            var measures = session.Query<DbMeasureUnitGroup>()
                    .Where(r => r.IsReportMeasure)
                    .Select(r => new MeasureUnitGroupInfo(r))
                    .Where(r => (pollDataEquipType == null || !r.PollDataTypeEquip.HasValue || pollDataEquipType.Value.HasFlag(r.PollDataTypeEquip.Value)) &&
                                (pollDataType == null || !r.PollDataType.HasValue || pollDataType.Value.HasFlag(r.PollDataType.Value)))
                    .OrderBy(r => r.Type);

            foreach (var m in measures)
            {
                result.Add(new JObject()
                {
                    ["groupType"] = (int)m.Type,
                    ["measureType"] = (int)m.MeasureType,
                    ["name"] = m.Name,
                    ["required"] = m.IsRequired
                });
            }
            return result;
        }

        /// <summary>
        /// Lists the analysis settings that apply to the point's measures. In the node holding the
        /// equipment, the point must be among that link's measure schemes, its system must exist on
        /// the node, and the equipment type must reference a measure unit group.
        /// </summary>
        private JArray GetAnalysis(UnitOfWork session, int? equipId, int? pointId)
        {
            // Both ids are required; otherwise the result is null, which Editors stores under
            // analysis. Settings come from the point's node when the point has an equipment link
            // and that node has settings, and otherwise from the equipment's node, filtered by the
            // poll types of the event's scheme. Every event parameter is left-joined to goods
            // links, goods groups and calculation flows, turned into a MeasureUnitGroupInfo, and
            // paired with the settings whose common event analyses its type. Results are ordered
            // by event name.
            var analysisParams = !equipId.HasValue || !pointId.HasValue
                ? null
                : (from node in session.Query<DbNode>()
                   join nodeEquip in session.Query<DbNodeEquip>() on node equals nodeEquip.NodeId
                   where nodeEquip.EquipId.Id == equipId.Value
                   let measureScheme = nodeEquip.DbMeasureSchemes.FirstOrDefault(r => r.Id == pointId.Value)
                   where (measureScheme.NodeEquipId != null && measureScheme.NodeId.AnalysisSettings.Any() || node.AnalysisSettings.Any()) && measureScheme != null
                   let paramAnalysisSettings = measureScheme.NodeEquipId != null && measureScheme.NodeId.AnalysisSettings.Any() ? measureScheme.NodeId.AnalysisSettings.Where(e => e.SchemeEvent.Session == null || e.SchemeEvent.Session.ClassInfo == nameof(Scheme) && (e.SchemeEvent.Scheme as Scheme).ResultTypes.PollDataTypes2.HasFlag(PollDataTypeEnum.Trends)) : node.AnalysisSettings.Where(e => e.SchemeEvent.Session == null || e.SchemeEvent.Session.ClassInfo == nameof(Scheme) && (e.SchemeEvent.Scheme as Scheme).ResultTypes.PollDataTypes2.HasFlag(PollDataTypeEnum.HoursTz) || (e.SchemeEvent.Scheme as Scheme).ResultTypes.PollDataTypes2.HasFlag(PollDataTypeEnum.DaysTz))
                   let measureType = nodeEquip.EquipId.EquipTypeId.ReferenceOfMeasureUnitGroup
                   where measureType != null
                   let measureSystem = node.Systems.FirstOrDefault(r => r.Type.Id == measureScheme.EquipSystemType.Id && r.Number == measureScheme.EquipSystemNumber)
                   where measureSystem != null
                   let eventParams = (from eventParam in session.Query<DbEventParam>()
                                      join goodsLink in session.Query<DbGoodsSystemXGoodsGroup>() on eventParam.MeasureUnitGroupId equals goodsLink.UnitGroupId into grp1
                                      from goodsLink in grp1.DefaultIfEmpty()
                                      join goods in session.Query<DbMeasureUnitGroup>() on goodsLink == null || goodsLink.MeasureUnitGroupId == null ? Guid.Empty : goodsLink.MeasureUnitGroupId.Id equals goods.Id into grp2
                                      from goods in grp2.DefaultIfEmpty()
                                      join flow in session.Query<DbTurboCalcFlow>() on goodsLink == null ? "" : (goodsLink.TurboCalcFlow ?? "") equals flow.Ident into grp3
                                      from flow in grp3.DefaultIfEmpty()
                                      select new MeasureUnitGroupInfo(goods ?? eventParam.MeasureUnitGroupId, measureType, measureSystem, flow))
                   from r in eventParams
                                     where paramAnalysisSettings.Any(e => e.SchemeEvent.CommonEvent.MeasureUnitGroupsForAnalyse.Contains(r.Type))
                                     select new AnalysisSettingTuple(r, paramAnalysisSettings.Where(e => e.SchemeEvent.CommonEvent.MeasureUnitGroupsForAnalyse.Contains(r.Type))))
                      .OrderBy(r => r.SchemeEvent.Name);

            // Each entry gets a new random guid on every call, so it identifies the entry only
            // within this response. The event type is sent camel-cased, and the scope is
            // serialized as a whole.
            return analysisParams == null ? null : new JArray
            (
                analysisParams.Select(analysisParam => new JObject()
                {
                    ["guid"] = Guid.NewGuid(),
                    ["commonEventType"] = analysisParam.SchemeEvent.CommonEvent.Type.ToString().ToCamelCase(),
                    ["scope"] = JObject.FromObject(analysisParam.SchemeEvent.Scope),
                    ["name"] = analysisParam.SchemeEvent.Name,
                    ["measures"] = JArray.FromObject(analysisParam.SchemeEvent.Measures.Select(group => (int)group.Type)
                )
            }));
        }

        /// <summary>
        /// Получении списка Пользовательских свойств
        /// </summary>
        /// <param name="session">Объект работы с сессией</param>
        /// <param name="type">Тип объекта персистентной сущности</param>
        /// <returns></returns>
        private JArray GetCustomProps(UnitOfWork session, CustomPropertyObjectTypeEnum type, int? pointId)
        {
            // Properties are loaded and then filtered in memory. HasFlag with the combined type
            // needs every bit, so, for example, MeasureScheme|Local skips a property flagged only
            // MeasureScheme|Global.
            var customProps = from prop in session.Query<DbCustomProperty>().ToList()
                              where prop.ObjectTypes.HasFlag(type)
                              orderby prop.Name
                              select prop;

            // The point's stored values, searched once per property below.
            var customPointProps = session.Query<DbMeasureSchemeCustomProperty>()
                .Where(r => r.MeasureSchemeId.Id == pointId);

            // Json.NET adds each element of the projected sequence, so the result is a flat array
            // of property objects.
            return new JArray()
            {
                customProps.Select(r =>
                {
                    var obj = new JObject()
                    {
                        ["id"] = r.Id,
                        ["name"] = r.Name,
                        ["type"] = r.DataType,
                        ["value"] = null,
                    };
                    var customPointProp = customPointProps.FirstOrDefault(prop => prop.CustomPropertyId == r);
                    // Stored values are shown only for properties without predefined values; for
                    // the others, value stays null.
                    if (customPointProp != null && !r.UseValues)
                        try
                        {
                            // The stored string is converted to the property's data type. If that
                            // fails, the raw string goes out with the error message instead of
                            // failing the whole response.
                            obj["value"] = new JValue(CustomPropertyHelper.ConvertToValue(customPointProp.Value, r.DataType, true));
                        }
                        catch (Exception ex)
                        {
                            obj["value"] = customPointProp.Value;
                            obj["error"] = ex.Message;
                        }
                    return obj;
                })
            };
        }
        #endregion
    }
}
