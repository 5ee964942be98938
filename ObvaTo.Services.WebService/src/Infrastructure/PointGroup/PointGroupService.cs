/*
 * Serves measure-point groups to the web layer. It can return a group with its visible points as
 * JSON, save a group's name, note and point membership, delete a group, and list every point the
 * caller may see. Each operation runs its database work on a thread-pool task inside its own unit
 * of work. Every point read or change passes through StatusInfo.IsAllowedMeasureScheme, so points
 * outside the caller's allowed set are never shown or altered. Edit and Points build per-point
 * JSON with the same status, system-type and archive fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.PointGroup;

namespace ObvaTo.Services.WebService.Infrastructure.PointGroup
{
    internal class PointGroupService : BaseService
    {
        public PointGroupService(VspClient client,
            StatusInfo statusInfo) : base(client, statusInfo)
        {
        }

        /// <summary>
        /// Expects id to name an existing group, since the group's fields are read without a null
        /// check.
        /// </summary>
        public async Task<JObject> Edit(int id)
        {
            var r = await Task.Run(() =>
            {
                using (var uof = VspClient.CreateUnitOfWork(true))
                {
                    var gr = uof.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == id);
                    // ToArray ends the database query, so the permission check below runs in
                    // memory on each loaded item.
                    var items = uof.Query<DbMeasureSchemeGroupItem>().Where(r => r.MeasureSchemeGroupId.Id == id).ToArray()
                        .Where(r =>
                        {
                            return StatusInfo.IsAllowedMeasureScheme(r.MeasureSchemeId.Id);
                        });

                    // The items sequence is lazy and is only enumerated when JArray.FromObject
                    // runs, which is why the whole object is built inside the using block. Each
                    // point is keyed by its scheme id, not the group-item id, and state is the
                    // highest common status cast to int.
                    var result = new JObject
                    {
                        ["id"] = gr.Id,
                        ["name"] = gr.Name,
                        ["note"] = gr.Note,
                        ["points"] = JArray.FromObject(items.Select(r => new JObject
                        {
                            ["id"] = r.MeasureSchemeId.Id,
                            ["name"] = r.MeasureSchemeId.FullName,
                            ["number"] = r.Number,
                            ["systemType"] = r.MeasureSchemeId.SchemeId.SystemType,
                            ["state"] = (int)StatusInfo.GetMeasureSchemeCommonStatus(r.MeasureSchemeId.Id).GetMaxCommonStatus(),
                            ["hasArchives"] = HasArchives(r.MeasureSchemeId),
                        })),
                    };

                    return result;
                }
            });

            return r;
        }

        /// <summary>
        /// A null id creates a new group, while an id with no match changes nothing and commits
        /// nothing. The caller's points list is consumed, because matched entries are removed from
        /// it.
        /// </summary>
        public async Task Save(int? id, string name, string note, List<PointGroupProp> points)
        {
            await Task.Run(() =>
            {
                using (var uof = VspClient.CreateUnitOfWork(true))
                {
                    DbMeasureSchemeGroup group = null;
                    if (id.HasValue)
                        group = uof.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == id);
                    else
                        group = new DbMeasureSchemeGroup(uof);

                    if (group != null)
                    {
                        group.Name = name;
                        group.Note = note;

                        var gri = uof.Query<DbMeasureSchemeGroupItem>().Where(r => r.MeasureSchemeGroupId == group).ToHashSet();
                        foreach (var item in gri)
                        {
                            // Items for schemes the caller may not see are left untouched, so
                            // saving from a restricted view keeps hidden members.
                            if (!StatusInfo.IsAllowedMeasureScheme(item.MeasureSchemeId.Id))
                                continue;
                            // A null points list removes every visible item from the group.
                            if (points == null)
                            {
                                item.Delete();
                                continue;
                            }
                            // Matching is by scheme id, so an existing item keeps its row and only
                            // takes the new number. For example, with existing schemes {5, 7} and
                            // points [{7, 2}, {9, 1}], the item for 5 is deleted, the item for 7
                            // gets number 2, and 9 is left over for the loop below. If an id
                            // appears twice in points, only the first entry is matched here and
                            // the second is added as a new item.
                            var point = points.FirstOrDefault(r => r.Id == item.MeasureSchemeId.Id);
                            if (point == null)
                            {
                                item.Delete();
                                continue;
                            }
                            item.Number = point.Number;
                            points.Remove(point);
                        }

                        if (points != null)
                        {
                            foreach (var p in points)
                            {
                                // Ids with no scheme, or with a scheme the caller may not see, are
                                // skipped without error.
                                var scheme = uof.GetObjectByKey<DbMeasureScheme>(p.Id, true, false);
                                if (scheme != null && StatusInfo.IsAllowedMeasureScheme(scheme.Id))
                                {
                                    var gritem = new DbMeasureSchemeGroupItem(uof);
                                    gritem.MeasureSchemeGroupId = group;
                                    gritem.MeasureSchemeId = scheme;
                                    gritem.Number = p.Number;
                                }
                            }
                        }

                        // A single commit writes the rename, the deletions, the renumbering and
                        // the additions together.
                        uof.CommitChanges();

                    }
                }
            });
        }

        public async Task Delete(int id)
        {
            await Task.Run(() =>
            {
                // Without the delete right, or when no group has this id, the method returns
                // without any change or error.
                if (VspClient.UserRights.Allow(UserRightEnum.DELETE_MEASURE_SCHEME_GROUP))
                {
                    using (var uof = VspClient.CreateUnitOfWork(true))
                    {
                        var gr = uof.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == id);
                        if (gr != null)
                        {
                            var objs = VspClient.GetObjectsToDelete(new[] { gr });
                            VspClient.DeleteObjectsFromDb(objs);
                        }
                    }
                }
            });
        }

        public async Task<JArray> Points()
        {
            var r = await Task.Run(() =>
            {
                var items = new JArray();
                using (var uof = VspClient.CreateUnitOfWork(true))
                {
                    // Every allowed scheme is listed, not just group members, and all entries
                    // carry the same type value.
                    items = JArray.FromObject(uof.Query<DbMeasureScheme>().ToArray().Where(r =>
                    {
                        return StatusInfo.IsAllowedMeasureScheme(r.Id);
                    }).Select(r => new JObject
                    {
                        ["id"] = r.Id,
                        ["type"] = 26,
                        ["name"] = r.FullName,
                        ["state"] = (int)StatusInfo.GetMeasureSchemeCommonStatus(r.Id).GetMaxCommonStatus(),
                        ["systemType"] = r.SchemeId.SystemType,
                        ["hasArchives"] = HasArchives(r),
                    }));
                }

                return items;
            });

            return r;
        }
    }
}
