/*
 * Address directory operations over DbAddress rows, which form a tree through AddressId parent
 * links. Each method runs its work on Task.Run inside its own UnitOfWork from VspClient, so no
 * database state is kept between calls. Edit returns the form fields, splitting house names into
 * their parts. Save creates or updates a row, and Delete removes an address through VspClient.
 * Points lists the measurement schemes under an address with their status from StatusInfo.
 * Addresses lists every address with its full parent path.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Address;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.Address;

namespace ObvaTo.Services.WebService.Infrastructure.Address
{
    class AddressService : BaseService
    {
        public AddressService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Returns an empty JObject when no address has the given id.
        /// </summary>
        public async Task<JObject> Edit(int id)
        {
            return await Task.Run(() =>
            {
                var result = new JObject();
                using (UnitOfWork unitOfWork = VspClient.CreateUnitOfWork())
                {
                    var addr = unitOfWork.Query<DbAddress>().FirstOrDefault(r => r.Id == id);

                    if (addr != null)
                    {
                        switch ((AddressTypeEnum)addr.Type)
                        {
                            case AddressTypeEnum.House:
                                // House names hold several parts in one string; AddressHouse.Parse
                                // splits them so the form can edit number, building, construction,
                                // letter and note separately.
                                var house = AddressHouse.Parse(addr.Name);
                                result = new JObject
                                {
                                    ["id"] = addr.Id,
                                    ["addressId"] = addr.AddressId?.Id,
                                    ["type"] = addr.Type,
                                    ["number"] = house.Number,
                                    ["building"] = house.Building,
                                    ["construction"] = house.Construction,
                                    ["letter"] = house.Letter,
                                    ["note"] = house.Note,
                                    ["hidden"] = addr.Hidden
                                };
                                break;
                            // These named types fall through to default and share the single
                            // "name" shape.
                            case AddressTypeEnum.Country:
                            case AddressTypeEnum.Region:
                            case AddressTypeEnum.City:
                            case AddressTypeEnum.Street:
                            default:
                                result = new JObject
                                {
                                    ["id"] = addr.Id,
                                    ["addressId"] = addr.AddressId?.Id,
                                    ["type"] = addr.Type,
                                    ["name"] = addr.Name,
                                    ["hidden"] = addr.Hidden
                                };
                                break;
                        }
                    }
                }
                return result;
            });
        }

        /// <summary>
        /// With an Id the existing row is updated, and only its Name and Hidden change. Without an
        /// Id a new row is created, and its Type and parent are set only here. A parent id that
        /// matches no row leaves the new address at top level.
        /// </summary>
        public async Task Save(Models.Address.Address address)
        {
            await Task.Run(() =>
            {
                using (UnitOfWork unitOfWork = VspClient.CreateUnitOfWork())
                {
                    DbAddress dbAddress = null;
                    if (address.Id.HasValue)
                    {
                        dbAddress = unitOfWork.Query<DbAddress>().FirstOrDefault(r => r.Id == address.Id);
                    }
                    else
                    {
                        dbAddress = new DbAddress(unitOfWork)
                        {
                            AddressId = address.AddressId.HasValue ? unitOfWork.Query<DbAddress>().FirstOrDefault(r => r.Id == address.AddressId) : null,
                            Type = (int)address.Type
                        };
                    }
                    // Names longer than 200 characters are cut, so a 250-character name keeps its
                    // first 200.
                    dbAddress.Name = address.Name.Length > 200 ? address.Name.Substring(0, 200) : address.Name;
                    dbAddress.Hidden = address.Hidden;

                    unitOfWork.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Does nothing when the id is not found. The unit of work only locates the row; the
        /// objects returned by GetObjectsToDelete are removed through VspClient.
        /// </summary>
        public async Task Delete(int id)
        {
            await Task.Run(() =>
            {
                using (UnitOfWork unitOfWork = VspClient.CreateUnitOfWork())
                {
                    var dbAddress = unitOfWork.Query<DbAddress>().FirstOrDefault(r => r.Id == id);
                    if (dbAddress != null)
                        VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new[] { dbAddress }));                    
                }
            });
        }

        public async Task<JArray> Points(int id)
        {
            return await Task.Run(() =>
            {
                JArray result = new JArray();
                using (UnitOfWork unitOfWork = VspClient.CreateUnitOfWork())
                {
                    var dbAddress = unitOfWork.GetObjectByKey<DbAddress>(id);

                    // GetDbMeasureSchemes is called with false for the address row. Each scheme's
                    // "state" is the maximum of its common statuses as an integer, and "node" and
                    // "nodeId" come from the scheme's node.
                    result = JArray.FromObject(StatusInfo.GetDbMeasureSchemes(dbAddress, false)
                        .Select(r => new JObject 
                        { 
                            ["id"] = r.Id,
                            ["type"] = 26,
                            ["systemType"] = r.SchemeId.SystemType,
                            ["name"] = r.FullName,
                            ["state"] = (int)StatusInfo.GetMeasureSchemeCommonStatus(r.Id).GetMaxCommonStatus(),
                            ["node"] = r.NodeId.FullName,
                            ["nodeId"] = r.NodeId.Id
                        }));
                }
                return result;
            });
        }

        public async Task<JArray> Addresses()
        {
            return await Task.Run(() =>
            {
                JArray result = new JArray();
                using (UnitOfWork unitOfWork = VspClient.CreateUnitOfWork())
                {
                    // All addresses are loaded once and indexed by id, so the recursive path
                    // building below reads memory instead of querying per level.
                    var addresses = unitOfWork.Query<DbAddress>().ToArray();
                    var addressDictionary = addresses.ToDictionary(a => a.Id, a => a);
                    // Walks up the parent chain and joins the names from root to leaf with " > ".
                    // A street "Main" under city "Town" with no further parent gives "Town >
                    // Main". A null or unknown id ends the walk with an empty string.
                    string GetNames(int? addressId)
                    {
                        if (!addressId.HasValue || !addressDictionary.ContainsKey(addressId.Value)) return string.Empty;

                        var a = addressDictionary[addressId.Value];
                        var name = GetNames(a.AddressId?.Id);
                        return string.IsNullOrEmpty(name) ? a.Name : $"{name} > {a.Name}";
                    };
                    foreach(var a in addresses)
                    {
                        result.Add(new JObject
                        {
                            ["id"] = a.Id,
                            ["name"] = GetNames(a.Id),
                            ["type"] = a.Type,
                            ["hidden"] = a.Hidden
                        });
                    }
                }
                return result;
            });
        }
    }
}
