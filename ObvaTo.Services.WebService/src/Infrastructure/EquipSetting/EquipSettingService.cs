/*
 * Reads, deletes and saves equipment setting records through XPO units of work and returns them as
 * Newtonsoft JSON. Each public method runs its blocking database work inside Task.Run. Each one
 * opens its own unit of work from VspClient and disposes it before returning, so calls share no
 * session state. Reads map each record to an object holding only id and timeStart; Properties is
 * written by Save but is not put into the JSON. Lookups that find nothing log to standard error
 * and give an empty JSON value instead of throwing.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;

using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.EquipSetting;

using static ObvaTo.Data.VspDataHelper;

namespace ObvaTo.Services.WebService.Infrastructure.EquipSetting
{
    internal class EquipSettingService : BaseService
    {
        public EquipSettingService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
        }

        public async Task<JArray> EquipSettings()
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // ToList runs the query while the unit of work is still open, and the JSON is
                    // built from these loaded objects before the using block disposes it.
                    var equipSettingDb = uow.Query<DbEquipSetting>().ToList();
                    if (equipSettingDb is not null)
                    {
                        var equipSetting = new JArray(equipSettingDb.Select(equipSetting => new JObject
                        {
                            ["id"] = equipSetting.Id,
                            ["timeStart"] = equipSetting.TimeStart
                        }));

                        return equipSetting;
                    }
                    else
                    {
                        Console.Error.WriteLine("An error occurred while getting equipSettings");
                        return new JArray();
                    }
                }
            });
        }

        public async Task<JObject> EquipSettingById(int id)
        {
            return await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // FirstOrDefault gives null for an unknown id, which leads to the empty-object
                    // branch below; a caller can spot a miss only because the "id" key is missing.
                    var equipSetting = uow.Query<DbEquipSetting>().FirstOrDefault(r => r.Id == id);
                    if (equipSetting is not null)
                    {
                        return new JObject
                        {
                            ["id"] = equipSetting.Id,
                            ["timeStart"] = equipSetting.TimeStart
                        };
                    }
                    else
                    {
                        Console.Error.WriteLine("An error occurred while getting equipSetting");
                        return new JObject();
                    }
                }
            });
        }

        public async Task Delete(int[] ids)
        {
            await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    // Loads every record whose key is in ids in one call. The result goes through
                    // VspClient.GetObjectsToDelete, and that output goes to DeleteObjectsFromDb.
                    var dbEquipSettings = uow.GetObjectsByKey(XpoClasses.DbEquipSetting, ids)
                        .Cast<DbEquipSetting>();
                    if (dbEquipSettings is not null)
                    {
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(dbEquipSettings));
                    }
                    else
                    {
                        Console.Error.WriteLine("An error occurred while getting equipSettings to delete");
                    }
                }
            });
        }

        public async Task Save(Models.EquipSetting.EquipSetting props)
        {
            await Task.Run(() =>
            {
                using (var uow = VspClient.CreateUnitOfWork())
                {
                    DbEquipSetting equipSetting = null;
                    if (props != null)
                    {
                        // An Id above zero means update, while zero or a negative Id creates a
                        // record: Id 0 adds a new row, and Id 5 edits row 5 if it exists.
                        if (props.Id > 0)
                        {
                            equipSetting = uow.Query<DbEquipSetting>().FirstOrDefault(r => r.Id == props.Id);
                            if (equipSetting is not null)
                            {
                                equipSetting.Id = props.Id;
                                equipSetting.TimeStart = props.TimeStart;
                                equipSetting.Properties = props.Properties;
                            }
                            else
                            {
                                // A missing record is only logged; the commit below still runs,
                                // but this call has changed nothing.
                                Console.Error.WriteLine(
                                    $"An error occurred while getting existing equipSetting to update");
                            }
                        }
                        else
                        {
                            // The new object is created inside this unit of work, so the commit
                            // below inserts it; its Id does not come from props.
                            equipSetting = new DbEquipSetting(uow);
                            equipSetting.TimeStart = props.TimeStart;
                            equipSetting.Properties = props.Properties;
                        }

                        // One commit serves both the update path and the insert path.
                        uow.CommitChanges();
                    }
                    else
                    {
                        Console.Error.WriteLine("An error occurred while saving equipSetting: props is null");
                    }
                }
            });
        }
    }
}
