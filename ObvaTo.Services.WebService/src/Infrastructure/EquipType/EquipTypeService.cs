/*
 * Serves equipment types and their modifications as JSON and writes edits back through XPO units
 * of work. Lookups of a single type by id or by code share one builder, which adds the type's
 * modifications queried in the same session. The list call instead filters types by their
 * EquipTypeHelper entry and the AllowDebugEquips setting, and it leaves out modifications. Display
 * names come from EquipTypeHelper's maker entry when one exists and otherwise from the stored
 * name. Save creates or updates a type and brings its modification rows in line with the request
 * in one commit. Every public method runs inside Task.Run with its own unit of work.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.EquipType;

namespace ObvaTo.Services.WebService.Infrastructure.EquipType

{
    internal class EquipTypeService : BaseService
    {
        public EquipTypeService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
        }

        public async Task<JObject> EquipType(int id)
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    var equipType = uow.Query<DbEquipType>().FirstOrDefault(r => r.Id == id);
                    // EquipTypeCommon must run inside the using block because it queries
                    // modifications through the same session.
                    return EquipTypeCommon(uow, equipType);
                }
            });
        }

        public async Task<JObject> EquipTypeByCode(int code)
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    var equipType = uow.Query<DbEquipType>().FirstOrDefault(r => r.Code == code);
                    return EquipTypeCommon(uow, equipType);
                }
            });
        }

        /// <summary>
        /// Takes the caller's session so the modification query runs in the same unit of work. A
        /// null type, meaning the id or code was not found, gives an empty object after logging.
        /// </summary>
        private JObject EquipTypeCommon(Session session, DbEquipType equipType)
        {
            if (equipType != null)
            {
                // Modifications are matched by reference to the type object, which is the
                // association field, not by numeric id.
                var mods = session.Query<DbEquipTypeModification>().Where(r => r.EquipTypeId == equipType).ToArray();
                var modifications = JArray.FromObject(mods.Select(r => new JObject
                {
                    ["id"] = r.Id,
                    ["name"] = r.Name,
                    ["diameter"] = r.NominalDiameter,
                    ["accuracyClass"] = r.AccuracyClass,
                    ["accuracy"] = r.RelativeAccuracy,
                    ["isSystem"] = r.IsSystem,
                    ["tmin"] = r.Tmin,
                    ["tmax"] = r.Tmax,
                    ["pmin"] = r.Pmin,
                    ["pmax"] = r.Pmax,
                    ["gvmin"] = r.Gvmin,
                    ["gvmax"] = r.Gvmax,
                    ["gmmin"] = r.Gmmin,
                    ["gmmax"] = r.Gmmax
                })
                );

                var result = new JObject
                {
                    ["id"] = equipType.Id,
                    ["code"] = equipType.Code,
                    ["name"] = GetEquipTypeName(equipType),
                    ["interval"] = equipType.CheckingInterval,
                    ["isTemperature"] = equipType.IsTemperatureSensor,
                    ["isPressure"] = equipType.IsPressureSensor,
                    ["isVolume"] = equipType.IsExpenseVolumeSensor,
                    ["isWeight"] = equipType.IsExpenseWeightSensor,
                    ["isSystem"] = equipType.IsSystem,
                    ["modifications"] = modifications,
                };
                return result;
            }

            Console.Error.WriteLine("An error occurred while get modifications");
            return new JObject();
        }

        public async Task<JArray> EquipTypes()
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // FromDb may return null, and a missing record is treated as a false
                    // AllowDebugEquips, so debug types stay hidden.
                    var allowDebugEquips = CommonProperties.FromDb(uow)?.AllowDebugEquips ?? false;

                    var equipTypes = uow.Query<DbEquipType>();
                    // ToHashSet loads all type rows while the session is open, and each row is
                    // paired with the helper's info for its code. A type with code 0 is always
                    // kept, even with no helper info; Save gives code 0 to new types. Any other
                    // code is kept only if the helper knows it and its state is not Disabled. A
                    // code in Debug state also needs AllowDebugEquips to be true, so with the flag
                    // false such a type is dropped. For a kept row with no info, purpose and
                    // schemas become null.
                    var equipTypesInfo = equipTypes
                        .ToHashSet()
                        .Select(r => (dbEquipType: r, info: EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) r.Code)))
                        .Where(r =>
                            r.dbEquipType.Code == 0 ||
                            (r.info is not null &&
                                r.info.State != UsageStateEnum.Disabled
                                && (r.info.State != UsageStateEnum.Debug || allowDebugEquips)
                            )
                        )
                        .Select(r => new JObject
                        {
                            ["id"] = r.dbEquipType.Id,
                            ["code"] = r.dbEquipType.Code,

                            ["name"] = GetEquipTypeName(r.dbEquipType),
                            ["purpose"] = r.info?.Purpose.ToString().ToCamelCase(),
                            ["interval"] = r.dbEquipType.CheckingInterval,
                            ["schemas"] = (int?) r.info?.SchemeSystemType,

                            ["isTemperature"] = r.dbEquipType.IsTemperatureSensor,
                            ["isPressure"] = r.dbEquipType.IsPressureSensor,
                            ["isVolume"] = r.dbEquipType.IsExpenseVolumeSensor,
                            ["isWeight"] = r.dbEquipType.IsExpenseWeightSensor,
                            ["isSystem"] = r.dbEquipType.IsSystem
                        });

                    // Serializing here enumerates the projection, so it runs before the unit of
                    // work is disposed.
                    var result = JArray.FromObject(equipTypesInfo);
                    return result;
                }
            });
        }

        private string GetEquipTypeName(DbEquipType dbEquipType)
        {
            string name;
            // Looks the code up with FindEquipTypeMaker, which is a separate lookup from the
            // FindEquipType call used by the list filter.
            var equipTypeInfo = EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum) dbEquipType.Code);
            if (equipTypeInfo != null)
            {
                name = equipTypeInfo.Name;
                // A type in Debug state gets a fixed suffix added to the helper's name.
                if (equipTypeInfo.State == UsageStateEnum.Debug)
                {
                    name += " (Отладка)";
                }
            }
            else
            {
                // When the helper has no entry for the code, the name stored in the database is
                // shown.
                name = dbEquipType.Name;
            }

            return name;
        }

        public async Task Delete(int[] ids)
        {
            await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // Loads the types for all given keys, passes them through
                    // VspClient.GetObjectsToDelete, and hands the output to DeleteObjectsFromDb.
                    var dbEquipTypes = uow.GetObjectsByKey(VspDataHelper.XpoClasses.DbEquipType, ids)
                        .Cast<DbEquipType>();
                    VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(dbEquipTypes));
                }
            });
        }

        public async Task Save(ObvaTo.Services.WebService.Models.EquipType.EquipType props)
        {
            await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    DbEquipType equipType = null;
                    // Starts empty, so a new type has no existing modifications to delete or to
                    // match incoming Ids against.
                    var modifications = new HashSet<DbEquipTypeModification>();

                    // A missing Id means a new user-defined type with code 0, a fresh GUID in
                    // hyphenated "D" format, and IsSystem false, so its fields get set just below.
                    if (!props.Id.HasValue)
                    {
                        equipType = new DbEquipType(uow)
                        {
                            Code = 0,
                            Guid = Guid.NewGuid().ToString("D"),
                            IsSystem = false
                        };
                    }
                    else
                    {
                        equipType = uow.Query<DbEquipType>()
                            .FirstOrDefault(r => r.Id == props.Id);
                        // Loads the type's current modifications. This set is the base for both
                        // the delete pass and the matching of incoming Ids.
                        modifications = uow.Query<DbEquipTypeModification>()
                            .Where(r => r.EquipTypeId == equipType)
                            .ToHashSet();
                    }

                    // System types keep their name, interval and sensor flags, and only their
                    // modifications change in this call.
                    if (!equipType.IsSystem)
                    {
                        equipType.Name = props.Name;
                        equipType.CheckingInterval = props.Interval;
                        equipType.IsTemperatureSensor = props.IsTemperature;
                        equipType.IsPressureSensor = props.IsPressure;
                        equipType.IsExpenseVolumeSensor = props.IsVolume;
                        equipType.IsExpenseWeightSensor = props.IsWeight;
                    }

                    // These are the Ids the request still carries. Any loaded modification missing
                    // from them is deleted below unless it is a system one. For example, with
                    // stored mods 1, 2 (system) and 3 and request Ids {1}, mod 3 is deleted and
                    // mod 2 is kept.
                    var ids = props.Modifications.Where(r => r.Id.HasValue).Select(r => r.Id);

                    //надо удалить
                    foreach (var dbMod in modifications.Where(r => !ids.Contains(r.Id) && !r.IsSystem))
                        dbMod.Delete();

                    //надо добавить или изменить
                    foreach (var modification in props.Modifications)
                    {
                        DbEquipTypeModification dbMod = null;

                        // An entry without an Id becomes a new modification linked to the type
                        // object. This works for a type created in this same call because the link
                        // points to the object, not to its Id.
                        if (!modification.Id.HasValue)
                        {
                            dbMod = new DbEquipTypeModification(uow)
                            {
                                EquipTypeId = equipType,
                                Guid = Guid.NewGuid().ToString("D"),
                                IsSystem = false
                            };
                        }
                        else
                        {
                            // Each incoming Id must belong to one of this type's loaded
                            // modifications. Otherwise First throws InvalidOperationException and
                            // CommitChanges is never reached.
                            dbMod = modifications.First(r => modification.Id.Value == r.Id);
                        }

                        // Field values are copied onto every matched entry, system modifications
                        // included.
                        dbMod.Name = modification.Name;
                        dbMod.NominalDiameter = modification.Diameter;
                        dbMod.AccuracyClass = modification.AccuracyClass;
                        dbMod.RelativeAccuracy = modification.Accuracy;
                        dbMod.Tmin = modification.Tmin;
                        dbMod.Tmax = modification.Tmax;
                        dbMod.Pmin = modification.Pmin;
                        dbMod.Pmax = modification.Pmax;
                        dbMod.Gvmin = modification.Gvmin;
                        dbMod.Gvmax = modification.Gvmax;
                        dbMod.Gmmin = modification.Gmmin;
                        dbMod.Gmmax = modification.Gmmax;
                    }

                    // All creates, updates and deletes for the type and its modifications are
                    // committed together in this single call.
                    uow.CommitChanges();
                }
            });
        }
    }
}
