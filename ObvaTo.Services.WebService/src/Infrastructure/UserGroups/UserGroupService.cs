/*
 * Serves user groups as JSON and saves or deletes them, with each step run inside Task.Run on its
 * own unit of work. What a caller may see or change depends on the current user's rights from
 * VspClient.UserRights. Custom groups keep their rights in the database through
 * UserGroupPropertiesRights. Built-in groups take fixed rights from
 * UserRightHelper.GetSystemRights. Only the Custom code is ever assigned to a new group, and only
 * Custom groups are deleted.
 */
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.UserGroup;

namespace ObvaTo.Services.WebService.Infrastructure.UserGroups
{
    class UserGroupService : BaseService
    {
        public UserGroupService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        public async System.Threading.Tasks.Task<JArray> Groups()
        {
            var result = await Task.Run(() =>
            {
                using var session = VspClient.CreateUnitOfWork(true);

                var all = session
                    .Query<DbUserGroup>()
                    .ToArray();

                // Every group except System is listed. The System group appears only when the
                // caller's own group is System.
                var groups = all.Where(r => r.Code != (int) UserGroupEnum.System ||
                                            r.Code == (int) UserGroupEnum.System &&
                                            VspClient.UserRights.UserGroup == UserGroupEnum.System)
                    .Select(r =>
                        new JObject
                        {
                            ["id"] = r.Id,
                            ["code"] = ((UserGroupEnum) r.Code).ToString().ToCamelCase(),
                            ["name"] = r.Name
                        });

                return JArray.FromObject(groups);
            });

            return result;
        }

        /// <summary>
        /// Returns null for an unknown id. Otherwise it returns id, name, and the camel-cased enum
        /// name as code, plus a rights block for moderators.
        /// </summary>
        public async System.Threading.Tasks.Task<JObject> Group(int id)
        {
            var result = await Task.Run(() =>
            {
                var obj = new JObject();
                using var session = VspClient.CreateUnitOfWork(true);

                var info = session.Query<DbUserGroup>().FirstOrDefault(r => r.Id == id);
                if (info == null)
                {
                    return null;
                }

                // Custom groups read their stored rights. Any other code gets the fixed rights for
                // that enum value.
                var rights = info.Code == (int) UserGroupEnum.Custom
                    ? UserGroupPropertiesRights.FromDb(session, info).Rights
                    : UserRightHelper.GetSystemRights((UserGroupEnum) info.Code);

                obj["id"] = id;
                obj["name"] = info.Name;
                obj["code"] = ((UserGroupEnum) info.Code).ToString().ToCamelCase();

                // Callers who are not moderators get no rights block at all.
                if (VspClient.UserRights.IsModerator())
                {
                    obj["rights"] = new JObject();

                    // Every known right is listed, ordered by description, even when the group has
                    // no entry for it.
                    foreach (var value in UserRightHelper.UserRights.Values.OrderBy(r => r.Description))
                    {
                        var key = value.Code.ToString().ToCamelCase();
                        // Access is three-valued. True gives allow=true and deny=false, false
                        // gives allow=false and deny=true, and null gives both false.
                        var access = rights.GetAccess(value.Code);
                        obj["rights"][key] = new JObject
                        {
                            ["group"] = value.Group.ToString().ToCamelCase(),
                            ["description"] = value.Description,
                            ["allow"] = access ?? false,
                            ["deny"] = access == false
                        };

                        // The parent's camel-cased code lets the client nest dependent rights.
                        if (value.Parent != null)
                        {
                            obj["rights"][key]["parent"] = value.Parent.Code.ToString().ToCamelCase();
                        }
                    }
                }

                return obj;
            });

            return result;
        }

        /// <summary>
        /// An Id that matches no group returns without committing. A missing Id creates a new group
        /// with the Custom code.
        /// </summary>
        public async System.Threading.Tasks.Task Save(UserGroup group)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    DbUserGroup organization = null;
                    if (group.Id.HasValue)
                    {
                        organization = session.Query<DbUserGroup>().FirstOrDefault(r => r.Id == group.Id);
                        if (organization == null)
                        {
                            return;
                        }
                    }
                    else
                    {
                        organization = new DbUserGroup(session) {Code = (int) UserGroupEnum.Custom};
                    }

                    // For a caller who is not a moderator, nothing from the input is applied, but
                    // the commit below still runs, including for a group created above.
                    if (VspClient.UserRights.IsModerator())
                    {
                        // Built-in groups keep their names; only Custom group names are editable.
                        if (organization.Code == (int) UserGroupEnum.Custom)
                        {
                            organization.Name = group.Name;
                        }

                        // A null rights map leaves stored rights untouched. Otherwise the stored
                        // set is fully replaced: cleared, refilled from the input, and saved into
                        // the session before the commit.
                        if (group.UserRights != null)
                        {
                            var rights = UserGroupPropertiesRights.FromDb(session, organization);
                            rights.Rights.Clear();

                            foreach (var right in group.UserRights)
                            {
                                rights.Rights[right.Key] = right.Value;
                            }

                            rights.Save(session);
                        }
                    }

                    session.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Only groups whose code is Custom are deleted; ids of built-in groups are filtered out.
        /// </summary>
        public async System.Threading.Tasks.Task Delete(int[] ids)
        {
            await Task.Run(() =>
            {
                using (var session = VspClient.CreateUnitOfWork(true))
                {
                    var groups = session
                        .GetObjectsByKey(VspDataHelper.XpoClasses.DbUserGroup, ids, true)
                        .Cast<DbUserGroup>().ToArray().Where(r =>
                            r.Code == (int) UserGroupEnum.Custom);

                    var deleteObjects = VspClient.GetObjectsToDelete(groups);
                    VspClient.DeleteObjectsFromDb(deleteObjects);
                }
            });
        }
    }
}
