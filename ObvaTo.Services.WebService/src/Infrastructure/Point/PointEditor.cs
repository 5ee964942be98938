/*
 * Serves the point editing screen of a node: it lists the node's equipment with its measuring
 * systems, builds JSON option lists for channel groups, schema channels and schema parameters,
 * loads a point for editing and writes it back. Params wraps the chosen equipment, schema, system
 * and point into a Data snapshot, and the builders it calls take that snapshot as input, so
 * groups, channels and stored selections are worked out once per request. Save goes the other way:
 * it updates the point row, syncs its parameter rows against the posted list and adds, updates or
 * removes custom property values, all in one unit of work committed at the end. Each public method
 * opens and disposes its own unit of work.
 */
using DevExpress.Xpo;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.Point;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    /// <summary>
    /// Сервис работы с создания и редактирования точек учета
    /// </summary>
    internal class PointEditor : BaseService
    {
        /// <summary>
        /// Label of the empty choice. The channel, parameter and sensor option lists start with it
        /// and a null value, and GetEquipChannelValue compares against it to tell whether a cell's
        /// text has been set yet.
        /// </summary>
        private const string None = "(Нет)";

        /// <summary>
        /// Конструктор
        /// </summary>
        public PointEditor(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo) { }

        /// <summary>
        /// Загрузка списка оборудования
        /// </summary>
        /// <param name="nodeId">Код узла учета</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        public JObject Equips(int nodeId)
        {
            var result = new JObject();
            // The unit of work lives only for this call; the returned JSON holds plain values
            // copied from the persistent objects, so nothing in it needs the session after
            // disposal.
            using (var session = VspClient.CreateUnitOfWork(true))
                result = GetEquips(session, nodeId);
            return result;
        }

        /// <summary>
        /// Загрузка параметров точки учета
        /// </summary>
        /// <param name="pointId">Код точки учета</param>
        /// <param name="equipId">Код оборудования</param>
        /// <param name="system">Номер измерительной системы</param>
        /// <param name="schemaId">Код схемы</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        public JObject Params(int pointId, int? equipId, int? system, int? schemaId)
        {
            var result = new JObject();
            // When the client is missing or not open, an empty object comes back instead of an
            // exception, so the caller gets no system, groups, channels or params keys.
            if (VspClient != null && VspClient.IsOpened)
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    // Objects that are not found leave the matching Data argument null, and Data
                    // then skips whatever depends on them. For example, without a schema there are
                    // no groups, channels or stored selections.
                    var data = new Data(session.GetObjectByKey<DbEquip>(equipId), session.GetObjectByKey<DbScheme>(schemaId), system, session.GetObjectByKey<DbMeasureScheme>(pointId));

                    // The response is the raw system number plus three sections built from the
                    // same snapshot: groups keyed by group number, the ordered schema channels
                    // with their parameter rows, and the schema-level parameters.
                    result["system"] = system;
                    result["groups"] = GetGroups(data);
                    result["channels"] = GetChannels(data);
                    result["params"] = GetSchemaParams(data);
                }
            return result;
        }

        /// <summary>
        /// Загрузка точки учета для редактирования: поля, которые принимает Save
        /// </summary>
        /// <param name="id">Код точки учета</param>
        public Models.Point.Point Edit(int id)
        {
            using (var session = VspClient.CreateUnitOfWork(true))
            {
                // An unknown id returns null rather than throwing.
                var point = session.GetObjectByKey<DbMeasureScheme>(id);
                if (point == null)
                    return null;
                // Only the fields that Save writes back are copied. Navigation properties are
                // reduced to their ids through ?., so a point without a node, schema or equipment
                // link yields null ids. EquipId is read through the node-equipment link, the same
                // link Save rebuilds from EquipId and the point's node.
                return new Models.Point.Point
                {
                    Id = point.Id,
                    NodeId = point.NodeId?.Id,
                    Name = point.Name,
                    Note = point.Note,
                    TimeStart = point.TimeStart,
                    TimeEnd = point.TimeEnd,
                    SchemaId = point.SchemeId?.Id,
                    EquipId = point.NodeEquipId?.EquipId?.Id,
                    System = point.EquipSystemNumber,
                };
            }
        }

        /// <summary>
        /// Сохраняет параметры точки учета. Обновляет или добавляет в базу данных
        /// </summary>
        /// <param name="props">Параметры точки учета</param>
        public async Task Save(Models.Point.Point props)
        {
            // The XPO work is synchronous, so it runs on a pool thread. Awaiting the task rethrows
            // any failure, and nothing is stored in that case because CommitChanges is the last
            // step.
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    DbMeasureScheme point = null;
                    // One timestamp taken from the session serves as both the creation time of a
                    // new point and its last-edit time, so a freshly created point has equal
                    // values.
                    var nowUtc = session.GetSystemTimeUtc();

                    // No id means a new point, attached to the node matching NodeId. With an id,
                    // the stored point is loaded; an unknown id leaves point null, and the field
                    // update below is skipped.
                    if (!props.Id.HasValue)
                    {
                        var node = session.Query<DbNode>().FirstOrDefault(r => r.Id == props.NodeId);
                        point = new DbMeasureScheme(session)
                        {
                            NodeId = node,
                            TimeCreateUtc = nowUtc,
                        };
                    }
                    else
                        point = session.GetObjectByKey<DbMeasureScheme>(props.Id);
                    if (point != null)
                    {
                        // Every editable field is overwritten, nulls included, so the caller must
                        // post the whole point as Edit returns it, not a partial patch.
                        point.SchemeId = session.GetObjectByKey<DbScheme>(props.SchemaId);
                        point.Name = props.Name;
                        point.Note = props.Note;
                        // TimeStart is required. Nullable.Value throws InvalidOperationException
                        // when it is null, which aborts the save before anything is committed.
                        point.TimeStart = props.TimeStart.Value;
                        point.TimeEnd = props.TimeEnd;
                        point.EquipSystemNumber = props.System;
                        // The equipment link is looked up by equipment id within the point's own
                        // node. If that equipment is not connected to the node, the link becomes
                        // null.
                        point.NodeEquipId = session.Query<DbNodeEquip>().FirstOrDefault(r => r.EquipId.Id == props.EquipId && r.NodeId.Id == point.NodeId.Id);
                        point.TimeLastEditUtc = nowUtc;
                        point.UserIdLastEdit = session.GetObjectByKey<DbUser>(VspClient.UserId);
                    }

                    // Parameter rows are synced only for an existing point; a new point is saved
                    // without parameter rows in this call.
                    if (props.Id.HasValue)
                    {
                        // All stored rows of the point go into a set. Each posted entry that
                        // matches a row removes it from the set, and whatever is left afterwards
                        // is deleted.
                        var pointParams = session.Query<DbMeasureSchemeParam>().Where(r => r.MeasureSchemeId.Id == props.Id.Value).ToHashSet();

                        if (props.Params?.Length > 0)
                        {
                            // Channels come from the posted schema, so a new row can only bind to
                            // a channel of that schema.
                            var schemaChannels = session.Query<DbSchemeChannel>().Where(r => r.SchemeId.Id == props.SchemaId);

                            foreach (var paramValues in props.Params)
                            {
                                // A row matches when both channel references are null or both
                                // channel ids are equal, and the common parameter type is the
                                // same. A matched row leaves the set, so a second posted entry
                                // with the same channel and type finds nothing and creates another
                                // row.
                                var pointParam = pointParams.FirstOrDefault(r => (r.SchemeChannelId == null && paramValues.Channel == null || paramValues.Channel != null && r.SchemeChannelId?.Id == paramValues.Channel.Value) && r.CommonParam == paramValues.Type);
                                if (pointParam == null)
                                    pointParam = new DbMeasureSchemeParam(session)
                                    {
                                        MeasureSchemeId = point,
                                        SchemeChannelId = paramValues.Channel.HasValue ? schemaChannels.FirstOrDefault(r => r.Id == paramValues.Channel.Value) : null,
                                        CommonParam = paramValues.Type,
                                    };
                                else
                                    pointParams.Remove(pointParam);
                                // Existing and new rows alike take the posted archive and current
                                // parameter names.
                                pointParam.ArchiveMeasureParam = paramValues.Archive;
                                pointParam.CurrentMeasureParam = paramValues.Current;
                            }
                        }
                        // This deletion also runs when Params is null or empty, because the set
                        // was filled before that check. Posting no params therefore deletes every
                        // stored row of the point.
                        foreach (var pointParam in pointParams)
                            pointParam.Delete();
                    }

                    // Custom property values are touched only when the list is posted; a null list
                    // leaves the stored values as they are.
                    if (props.CustomProps != null)
                    {
                        // The flag test runs in memory after ToList, and only properties defined
                        // for measure schemes can be attached.
                        var customProps = session.Query<DbCustomProperty>().ToList().Where(r => ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme));

                        // The point's existing values, filtered per posted property below.
                        var pointCustomProps = session.Query<DbMeasureSchemeCustomProperty>().Where(c => c.MeasureSchemeId == point);
                        foreach (var customProp in props.CustomProps)
                        {
                            var pointCustomProp = pointCustomProps.FirstOrDefault(r => r.CustomPropertyId.Id == customProp.Id);
                            // A null or empty value removes the stored value. A non-empty value
                            // whose id is not a measure-scheme property is ignored.
                            if (customProp.Value != null && customProp.Value != string.Empty)
                            {
                                var customProperty = customProps.FirstOrDefault(r => r.Id == customProp.Id);
                                if (customProperty != null)
                                {
                                    // A missing value row is created; an existing one is
                                    // overwritten with the value formatted by ValueToString.
                                    if (pointCustomProp == null)
                                        pointCustomProp = new DbMeasureSchemeCustomProperty(session) { MeasureSchemeId = point, CustomPropertyId = customProperty };
                                    pointCustomProp.Value = customProp.ValueToString();
                                }
                            }
                            else if (pointCustomProp != null)
                                pointCustomProp.Delete();
                        }
                    }
                    // One commit covers the point, its parameter rows and its custom property
                    // values.
                    session.CommitChanges();
                }
            });
        }

        #region private

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject
        /// </summary>
        /// <param name="session">Экземпляр класса DevExpress.Xpo.UnitOfWork</param>
        /// <param name="id">Код узла учета</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetEquips(UnitOfWork session, int id)
        {
            var result = new JObject();
            // Only equipment connected to the node and having a group connection is listed. Each
            // entry is keyed by the equipment id as a string, so an equipment linked twice is
            // written once.
            foreach (var equip in session.Query<DbNodeEquip>().Where(r => r.NodeId.Id == id && r.EquipId.GroupConnectionId != null).Select(r => r.EquipId))
            {
                // Equipment whose type code resolves to no type description is left out.
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipTypeInfo != null)
                {
                    result[equip.Id.ToString()] = new JObject()
                    {
                        ["id"] = equip.Id,
                        ["name"] = equip.FullName,
                        ["systemType"] = (int)equipTypeInfo.SchemeSystemType,
                    };
                    // The systems list always starts with an all-systems entry whose number is
                    // null; GetGroups treats a null system as no channel filter.
                    var systems = new JArray();
                    result[equip.Id.ToString()]["systems"] = systems;
                    systems.Add(new JObject()
                    {
                        ["name"] = "(Все)",
                        ["number"] = null
                    });
                    // After it comes one entry per measuring system of the equipment type, in the
                    // type's own order.
                    foreach (var system in equipTypeInfo.MeasureSystems)
                        systems.Add(new JObject()
                        {
                            ["name"] = system.Name,
                            ["number"] = system.Number
                        });
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the channel choices for each channel group of the equipment type, keyed by group
        /// number. The result is an empty object when Groups is null, that is, when the schema or
        /// the equipment type is missing.
        /// </summary>
        private JObject GetGroups(Data data)
        {
            var result = new JObject();
            data.Groups?.ForEach(group =>
            {
                // Each group's channel list opens with the empty choice, so a channel can be
                // unassigned.
                var channels = new JArray()
                {
                    new JObject()
                    {
                        ["value"] = null,
                        ["text"] = None,
                    },
                };
                // A channel is offered when no system is selected, when it belongs to no system,
                // or when it belongs to the selected one. For example, with system 2 selected, a
                // channel of system 1 is dropped and a system-less channel stays.
                group.Channels.Where(channel => data.System == null || channel.System == null || data.System == channel.System)
                    .ForEach(channel =>
                    {
                        channels.Add(new JObject()
                        {
                            ["value"] = channel.Number,
                            ["text"] = channel.ToString(),
                            ["types"] = new JArray(channel.SchemeMeasureChannels),
                        });
                    });

                result[group.Number.ToString()] = new JObject()
                {
                    ["number"] = group.Number,
                    ["text"] = group.Name,
                    ["allowDifferentChannels"] = group.Flags.HasFlag(MeasureChannelGroupFlagsEnum.AllowDifferentChannels),
                    ["channels"] = channels
                };
            });
            return result;
        }

        /// <summary>
        /// Получает список каналов учета
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetChannels(Data data)
        {
            var result = new JArray();
            // Channels is null without a schema or an equipment type, which gives an empty array.
            // Each schema channel carries its parameter rows and, for each channel group, the
            // measuring channel currently assigned.
            data.Channels?.ForEach(r =>
            {
                result.Add(new JObject()
                {
                    ["id"] = r.Id,
                    ["number"] = r.Key.Number,
                    ["name"] = r.Key.Name,
                    ["type"] = (int)r.Key.ChannelType,
                    ["rows"] = GetChannelParams(data, r),
                    ["equipChannelValues"] = GetEquipChannelValues(data, r),
                });
            });
            return result;
        }

        /// <summary>
        /// Получает строки параметров канала схемы опроса
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="channel">Канал схемы опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetEquipChannelValues(Data data, SchemeChannelInfo channel)
        {
            var result = new JArray();
            // Groups is never null here. Data sets Groups and Channels under the same condition,
            // and this runs only for an entry of Channels.
            data.Groups.ForEach(r => result.Add(GetEquipChannelValue(data, r, channel)));
            return result;
        }

        /// <summary>
        /// Получает объект, который содержит информацию о канале оборудования
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="group">Объект типа ObvaTo.Data.MeasureChannelGroup</param>
        /// <param name="channel">Объект типа ObvaTo.Data.SchemeChannelInfo</param>
        /// <returns>Объект, который содержит информацию о канале оборудования</returns>
        private JObject GetEquipChannelValue(Data data, MeasureChannelGroup group, SchemeChannelInfo channel)
        {
            // The cell is editable only when some channel of the group can serve this schema
            // channel's type.
            var editable = group.Channels.Any(r => r.SchemeMeasureChannels.Contains(channel.Key.ChannelType));
            var result = new JObject()
            {
                ["group"] = group.Number,
                ["channel"] = channel.Id,
                ["value"] = null,
                ["editable"] = editable,
            };

            if (editable)
            {
                result["text"] = None;

                // These are the stored selections of parameters that belong to this schema
                // channel.
                var pointParams = data.PointParams.Where(r => r.Key.Parent == channel).Select(r => r.Value)
                    .ToArray();

                // Archive selections are examined before current ones, and unset ones are skipped.
                foreach (var measureParam in pointParams.Select(r => r.Archive)
                    .Concat(pointParams.Select(r => r.Current)).Where(r => r != null))
                {
                    if (measureParam.MeasureChannel != null && measureParam.MeasureChannel.Group == group)
                    {
                        // The first measuring channel of this group that is found fixes the text
                        // and value. Any later one with different text turns the cell into the
                        // mixed marker with a null value. For example, archive on channel 1 and
                        // current on channel 2 of the same group give the mixed marker; both on
                        // channel 1 give channel 1.
                        if (result["text"].Value<string>() == None)
                        {
                            result["text"] = measureParam.MeasureChannel.ToString();
                            result["value"] = measureParam.MeasureChannel.Number;
                        }
                        else if (result["text"].Value<string>() != measureParam.MeasureChannel.ToString())
                        {
                            result["text"] = "(Разные)";
                            result["value"] = null;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JArray, который содержит параметры
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="channelInfo">Информация о канале для специальной схемы опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetChannelParams(Data data, SchemeChannelInfo channelInfo)
        {
            var result = new JArray();
            // Only parameters that pass AllowSchemaParam become rows.
            channelInfo.SchemeParams.Values.Where(r => AllowSchemaParam(data, r))
                .ForEach(r => result.Add(GetChannelParam(data, r)));
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject, который содержит значения об измерительных параметрах
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="schemaParam">Значения в схеме опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetChannelParam(Data data, SchemeParamInfo schemaParam)
        {
            MeasureParam archiveMeasureParam = null;
            MeasureParam currentMeasureParam = null;
            DbNodeEquip nodeEquip = null;
            // A parameter without a stored selection keeps a null archive, current and sensor,
            // which render as the empty choice.
            if (data.PointParams.TryGetValue(schemaParam, out var pointParams))
            {
                archiveMeasureParam = pointParams.Archive;
                currentMeasureParam = pointParams.Current;
                nodeEquip = pointParams.NodeEquip;
            }
            // EquipTypeInfo is non-null on this path, because channel rows exist only when Data
            // found both the schema and the equipment type.
            var archients = GetPossibleChannelParams(data, schemaParam, MeasureTypeEnum.Archive);
            var currents = GetPossibleChannelParams(data, schemaParam, MeasureTypeEnum.Current);
            var sensors = GetPossibleSensors(data, schemaParam);

            var result = new JObject()
            {
                ["type"] = (int)schemaParam.CommonParam.Type,
                ["name"] = schemaParam.CommonParam.Description,
            };
            // A section is written only when it has options. The option lists are empty exactly
            // when there is no real option, because the empty choice is added together with the
            // first real one.
            if (archients.Any())
                result["archive"] = new JObject()
                {
                    ["value"] = GetChannelParamValue(archiveMeasureParam),
                    ["values"] = archients,
                };
            if (currents.Any())
                result["current"] = new JObject()
                {
                    ["value"] = GetChannelParamValue(currentMeasureParam),
                    ["values"] = currents,
                };
            if (sensors.Any())
                result["sensor"] = new JObject()
                {
                    ["value"] = GetSensorValue(nodeEquip),
                    ["values"] = sensors,
                };
            return result;
        }

        /// <summary>
        /// Получить массив с возможными параметрами канала
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="schemaParam">Информация о параметрах схемы для определённого канала в схеме опроса</param>
        /// <param name="type">Тип получаемых данных (Архив/Текущие)</param>
        /// <returns>Массив с возможными параметрами канала</returns>
        private JArray GetPossibleChannelParams(Data data, SchemeParamInfo schemaParam, MeasureTypeEnum type)
        {
            var result = new JArray();
            data.EquipTypeInfo.GetPossibleMeasureParams(schemaParam, type, data.System).ForEach(r =>
            {
                // The empty choice is inserted just before the first real option, so no options
                // means an empty array rather than a lone empty choice.
                if (result.Count == 0)
                    result.Add(GetChannelParamValue(null));
                result.Add(GetChannelParamValue(r));
            });
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JArray, который содержит информацию об измерительных каналах
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetSchemaParams(Data data)
        {
            var result = new JArray();
            var schemeInfo = data.SchemaInfo;
            // Without a schema there are no schema-level parameters.
            if (schemeInfo == null)
                return result;

            // Parameters are ordered by CommonParamComparer before filtering, so the output
            // follows that comparer's order.
            schemeInfo.SchemeParams.Values.OrderBy(r => r.CommonParam, CommonParamComparer.Value)
                .Where(r => AllowSchemaParam(data, r))
                .ForEach(r => result.Add(GetSchemaParam(data, r)));
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject, который содержит значения об измерительных параметрах
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="schemaParam">Значения в схеме опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetSchemaParam(Data data, SchemeParamInfo schemaParam)
        {
            MeasureParam archiveMeasureParam = null;
            MeasureParam currentMeasureParam = null;
            DbNodeEquip nodeEquip = null;
            if (data.PointParams.TryGetValue(schemaParam, out var pointParams))
            {
                archiveMeasureParam = pointParams.Archive;
                currentMeasureParam = pointParams.Current;
                nodeEquip = pointParams.NodeEquip;
            }
            // This has the same shape as GetChannelParam, but the options carry only value and
            // text. The keys are the enum names in lower case, archive and current, the same keys
            // GetChannelParam writes.
            var archients = GetPossibleSchemaParams(data, schemaParam, MeasureTypeEnum.Archive);
            var currents = GetPossibleSchemaParams(data, schemaParam, MeasureTypeEnum.Current);
            var sensors = GetPossibleSensors(data, schemaParam);

            var result = new JObject()
            {
                ["type"] = (int)schemaParam.CommonParam.Type,
                ["name"] = schemaParam.CommonParam.Description,
            };
            if (archients.Any())
                result[MeasureTypeEnum.Archive.ToString().ToLower()] = new JObject()
                {
                    ["value"] = GetSchemaParamValue(archiveMeasureParam),
                    ["values"] = archients,
                };
            if (currents.Any())
                result[MeasureTypeEnum.Current.ToString().ToLower()] = new JObject()
                {
                    ["value"] = GetSchemaParamValue(currentMeasureParam),
                    ["values"] = currents,
                };
            if (sensors.Any())
                result["sensor"] = new JObject()
                {
                    ["value"] = GetSensorValue(nodeEquip),
                    ["values"] = sensors,
                };
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JArray, который содержит информацию об измерительных каналах
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="schemaParam">Параметр для определённого канала в схеме опроса</param>
        /// <param name="measureType">Тип получаемых данных (Архив/Текущие)</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JArray</returns>
        private JArray GetPossibleSchemaParams(Data data, SchemeParamInfo schemaParam, MeasureTypeEnum measureType)
        {
            var result = new JArray();
            // The null-conditional cuts off the whole chain, so without an equipment type the list
            // stays empty and the archive and current sections are left out.
            data.EquipTypeInfo?.GetPossibleMeasureParams(schemaParam, measureType, data.System).ForEach(r =>
            {
                if (result.Count == 0)
                    result.Add(GetSchemaParamValue(null));
                result.Add(GetSchemaParamValue(r));
            });
            return result;
        }

        /// <summary>
        /// Получает массив датчиков
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="schemaParam">Значения в схеме опроса</param>
        /// <returns>Массив датчиков</returns>
        private JArray GetPossibleSensors(Data data, SchemeParamInfo schemaParam)
        {
            var result = new JArray();
            // Sensors are looked up among all equipment of the point's node. Without an existing
            // point, no sensors are listed.
            if (data.Point == null)
                return result;
            // Candidates are all equipment connected to the point's node, queried through the
            // point's own session.
            foreach (var nodeEquip in data.Point.Session.Query<DbNodeEquip>().Where(r => r.NodeId.Id == data.Point.NodeId.Id))
            {
                var add = false;
                // The parameter type decides which sensor capability qualifies. Temperature and
                // pressure need the matching sensor flag, the volume-expense types need
                // IsExpenseVolumeSensor, and the weight-expense types plus TotalRate need
                // IsExpenseWeightSensor. Any other type gets no sensors.
                if (schemaParam.CommonParam.Type == CommonParamEnum.Temperature)
                    add = nodeEquip.EquipId.EquipTypeId.IsTemperatureSensor;
                else if (schemaParam.CommonParam.Type == CommonParamEnum.Pressure)
                    add = nodeEquip.EquipId.EquipTypeId.IsPressureSensor;
                else if (schemaParam.CommonParam.Type == CommonParamEnum.AverageExpenseVolume ||
                    schemaParam.CommonParam.Type == CommonParamEnum.AverageExpenseVolumeFromAdi ||
                    schemaParam.CommonParam.Type == CommonParamEnum.InstantExpenseVolume ||
                    schemaParam.CommonParam.Type == CommonParamEnum.ExpenseVolumeWork)
                    add = nodeEquip.EquipId.EquipTypeId.IsExpenseVolumeSensor;
                else if (schemaParam.CommonParam.Type == CommonParamEnum.AverageExpenseWeight ||
                    schemaParam.CommonParam.Type == CommonParamEnum.InstantExpenseWeight ||
                    schemaParam.CommonParam.Type == CommonParamEnum.TotalRate)
                    add = nodeEquip.EquipId.EquipTypeId.IsExpenseWeightSensor;

                if (add)
                {
                    // As in the other option lists, the empty choice comes before the first match.
                    if (result.Count == 0)
                        result.Add(GetSensorValue(null));
                    result.Add(GetSensorValue(nodeEquip));
                }
            }
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject, который содержит значения об измерительном канале
        /// </summary>
        /// <param name="param">Параметр в списке каналов</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetChannelParamValue(MeasureParam param)
        {
            var result = new JObject();
            if (param == null)
            {
                result["value"] = null;
                result["text"] = None;
            }
            else
            {
                // value is the parameter name. Save stores the posted archive and current strings,
                // and Data resolves stored strings again through FindMeasureParam.
                result["value"] = param.Name;
                result["text"] = param.ToString();
                result["type"] = (int)param.Type;
                // Channel-bound parameters also report their group, channel and system numbers; a
                // parameter without a measuring channel gets a null group and channel.
                result["group"] = param.MeasureChannel?.Group.Number;
                result["channel"] = param.MeasureChannel?.Number;
                result["system"] = param.MeasureSystem?.Number;
            }
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject, который содержит значения из параметров схемы опроса
        /// </summary>
        /// <param name="param">Параметр в схеме опроса</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetSchemaParamValue(MeasureParam param)
        {
            var result = new JObject();
            if (param == null)
            {
                result["value"] = null;
                result["text"] = None;
            }
            else
            {
                // Schema-level options need no channel location, so only value and text are
                // written.
                result["value"] = param.Name;
                result["text"] = param.ToString();
            }
            return result;
        }

        /// <summary>
        /// Получает объект типа Newtonsoft.Json.Linq.JObject, который содержит информацию об датчике
        /// </summary>
        /// <param name="nodeEquip">Оборудование в узле учета</param>
        /// <returns>Объект типа Newtonsoft.Json.Linq.JObject</returns>
        private JObject GetSensorValue(DbNodeEquip nodeEquip)
        {
            var result = new JObject();
            if (nodeEquip == null)
            {
                result["id"] = null;
                result["name"] = None;
            }
            else
            {
                // The id is the node-equipment link id, not the equipment id, while the name comes
                // from the equipment.
                result["id"] = nodeEquip.Id;
                result["name"] = nodeEquip.EquipId.FullName;
            }
            return result;
        }

        /// <summary>
        /// Проверяет можно ли добавить параметр
        /// </summary>
        /// <param name="data">Структура данных о параметрах измерения, оборудовании и схеме опроса</param>
        /// <param name="param">Измерительный параметр</param>
        /// <returns>Да или Нет</returns>
        private bool AllowSchemaParam(Data data, SchemeParamInfo param)
        {
            // A parameter that already has a stored selection is always shown, so saved data stays
            // visible in the editor.
            if (data.PointParams != null && data.PointParams.ContainsKey(param))
                return true;
            var type = param.CommonParam.Type;
            switch (type)
            {
                // Temperature, pressure and the expense and rate types are always shown. These are
                // exactly the types for which GetPossibleSensors can offer sensors.
                case CommonParamEnum.Temperature:
                case CommonParamEnum.Pressure:
                    return true;
                case CommonParamEnum.AverageExpenseVolume:
                case CommonParamEnum.AverageExpenseVolumeFromAdi:
                case CommonParamEnum.AverageExpenseWeight:
                case CommonParamEnum.InstantExpenseVolume:
                case CommonParamEnum.InstantExpenseWeight:
                case CommonParamEnum.TotalRate:
                case CommonParamEnum.ExpenseVolumeWork: return true;
            }
            // Any other type is shown only when an equipment type is known, the parameter is
            // visible, and at least one measure parameter of that equipment type lists this common
            // parameter type.
            return data.EquipTypeInfo != null &&
                param.Visible &&
                data.EquipTypeInfo.GetMeasureParams().Any(к => к.CommonParams != null && к.CommonParams.Contains(param.CommonParam.Type));
        }

        #endregion
        /// <summary>
        /// A snapshot for one request, built once in Params. It holds the resolved equipment type,
        /// the loaded schema, the selected measuring system, the ordered groups and channels, and
        /// the point's stored selections keyed by schema parameter.
        /// </summary>
        private class Data
        {
            public Data(DbEquip equip, DbScheme schema, int? system, DbMeasureScheme point)
            {
                Equip = equip;
                Point = point;
                Schema = schema;
                // Both descriptors are worked out up front; a missing equipment or schema leaves
                // the matching descriptor null.
                EquipTypeInfo = equip != null ? EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code) : null;
                // The schema description is loaded from its stored file content through FileStore.
                SchemaInfo = schema != null ? SchemeInfo.Load(FileStore.FromDatabase(schema)) : null;

                // A system number unknown to the equipment type leaves System null, which
                // GetGroups treats like no selection.
                if (EquipTypeInfo != null && system != null)
                    this.System = EquipTypeInfo.MeasureSystems.FirstOrDefault(r => r.Number == system.Value);

                // Groups and Channels are set under the same condition, so they are either both
                // null or both set, and the builders rely on this.
                if (SchemaInfo != null && EquipTypeInfo != null)
                    Groups = EquipTypeInfo.MeasureChannelGroups.OrderBy(r => r.Number).ToList();

                if (SchemaInfo != null && EquipTypeInfo != null)
                    Channels = SchemaInfo.Channels.OrderBy(r => r, SchemeChannelComparer.Value).ToList();

                // PointParams is always created, possibly empty, so lookups on it need no null
                // check.
                PointParams = new Dictionary<SchemeParamInfo, MeasureParamTuple>();

                // Stored rows are read only for an existing point that has a schema.
                if (SchemaInfo != null && point != null)
                    foreach (var r in point.Session.Query<DbMeasureSchemeParam>().Where(r => r.MeasureSchemeId.Id == point.Id))
                    {
                        SchemeParamInfo schemeParam = null;
                        MeasureParam archiveParam = null;
                        MeasureParam currentParam = null;
                        // Channel-bound rows are resolved through the schema channel whose key
                        // matches the stored channel, and rows without a channel resolve to
                        // schema-level parameters. If the channel or the parameter is not in the
                        // schema, schemeParam stays null and the row is skipped.
                        if (r.SchemeChannelId != null)
                        {
                            var channelKey = SchemeChannelKey.FormOther(r.SchemeChannelId);
                            var channel = SchemaInfo.Channels.FirstOrDefault(it => Equals(channelKey, it.Key));
                            channel?.SchemeParams.TryGetValue((CommonParamEnum)r.CommonParam, out schemeParam);
                        }
                        else
                            SchemaInfo.SchemeParams.TryGetValue((CommonParamEnum)r.CommonParam, out schemeParam);

                        // Stored parameter strings are resolved against the equipment type; blank
                        // strings, or a missing equipment type, give null.
                        if (!r.ArchiveMeasureParam.IsNullOrWhiteSpace())
                            archiveParam = EquipTypeInfo?.FindMeasureParam(r.ArchiveMeasureParam);

                        if (!r.CurrentMeasureParam.IsNullOrWhiteSpace())
                            currentParam = EquipTypeInfo?.FindMeasureParam(r.CurrentMeasureParam);

                        // A row is kept only when its schema parameter resolved and it carries at
                        // least one of archive, current or sensor. A later row for the same
                        // parameter overwrites an earlier one.
                        if (schemeParam != null && (archiveParam != null || currentParam != null || r.NodeEquipId != null))
                            PointParams[schemeParam] = new MeasureParamTuple()
                            {
                                Archive = archiveParam,
                                Current = currentParam,
                                NodeEquip = r.NodeEquipId,
                            };
                    }
            }

            /// <summary>
            /// Получает объект типа ObvaTo.Data.SpDef.DbMeasureScheme
            /// </summary>
            public DbMeasureScheme Point { get; }
            /// <summary>
            /// Получает объект типа ObvaTo.Data.SpDef.DbEquip
            /// </summary>
            public DbEquip Equip { get; }
            /// <summary>
            /// Получает объект типа ObvaTo.Data.SpDef.DbScheme
            /// </summary>
            public DbScheme Schema { get; }
            /// <summary>
            /// Получает объект типа ObvaTo.Data.EquipTypeInfo
            /// </summary>
            public EquipTypeInfo EquipTypeInfo { get; }
            /// <summary>
            /// Получает объект типа ObvaTo.Data.SchemeInfo
            /// </summary>        
            public SchemeInfo SchemaInfo { get; }
            /// <summary>
            /// Получает объект типа ObvaTo.Data.MeasureSystem
            /// </summary>
            public MeasureSystem System { get; }
            /// <summary>
            /// Получает объекты типа System.Collections.Generic.Dictionary
            /// </summary>
            public Dictionary<SchemeParamInfo, MeasureParamTuple> PointParams { get; }
            /// <summary>
            /// Получает объекты типа System.Collections.Generic.List
            /// </summary>
            public List<SchemeChannelInfo> Channels { get; }
            /// <summary>
            /// Получает объекты типа System.Collections.Generic.List
            /// </summary>
            public List<MeasureChannelGroup> Groups { get; }
        }
    }
}
