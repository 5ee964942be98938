/*
 * Builds JSON views of equipment lists and their equipment, and saves or deletes those lists
 * through XPO sessions opened on the shared VspClient. EquipList and GetEquips(int[]) gather
 * per-equip data in bulk first (measure schemes, statistics, custom properties, time offsets) and
 * then pass those lookups to GetEquipListItem, which assembles one object per equip. Live status
 * and access rights come from the shared StatusInfo rather than the database. Reads return empty
 * JSON when the client is missing or not opened, so callers cannot tell that apart from an empty
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Models;
using ObvaTo.Services.Clients;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure.Model;

namespace ObvaTo.Services.WebService.Infrastructure.Equip
{
	class EquipListService: EquipService
	{
		public EquipListService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo) { }
		
		public async Task<JObject> EquipList(int id)
		{
			// The session work runs on a thread-pool thread so the caller is not blocked. An
			// unknown id yields an empty object rather than an error.
			JObject result = await Task.Run(() =>
			{
				JObject output = new JObject();
				if (VspClient != null && VspClient.IsOpened)
				{
					using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
					{
						DbEquipList equipList = session.Query<DbEquipList>().FirstOrDefault(r => r.Id == id);
						if (equipList != null)
						{
							output["id"] = equipList.Id;
							output["name"] = equipList.Name;
							// GetEquips opens its own session, separate from the one used here,
							// and reloads the items by list id.
							output["equips"] = GetEquips(id);
							// Settings always carry the default PollDataSettings values; nothing
							// is read from the stored list.
							output["settings"] = JObject.FromObject(new PollDataSettings());
						}
					}
				}
				return output;
			});
			return result;
		}

		

		JArray GetEquips(int equipListId)
		{
			JArray output = new JArray();
			if (VspClient != null && VspClient.IsOpened)
			{
				using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
				{
					HashSet<DbEquipListItem> dbEquipListItems = session.Query<DbEquipListItem>().Where(r => r.EquipListId.Id == equipListId).ToHashSet();
					var points = GetPoints(session, dbEquipListItems.Select(r => r.EquipId.Id));
					var statistic = GetStatistic(session, dbEquipListItems.Select(r => r.EquipId));
					// The property table is fully loaded before filtering because the enum flag
					// test and bit mask run in memory. A property is kept only when its
					// ObjectTypes include Equip and bit 0 of DisplayIn is set. The result stays
					// lazy, so it is re-filtered each time GetEquipListItem enumerates it.
					var properties = session.Query<DbCustomProperty>().ToHashSet()
					                        .Where(r => ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip) &&
					                                    (r.DisplayIn & 1) == 1);
					var equipProperties = GetEquipProperties(session, dbEquipListItems.Select(r => r.EquipId));
					var timeOffsets = GetTimeOffsets(session, dbEquipListItems.Select(r => r.EquipId));
					// Each item is built from the lookups above, so no further queries run per
					// equip for those values.
					output.AddRange(dbEquipListItems.Select(r =>
						GetEquipListItem(r.EquipId, statistic, properties, equipProperties, points, timeOffsets)));
				}
			}
			return output;
		}

		public async Task Save(int? id, string name, int[] equips)
		{
			await Task.Run(() =>
			{
				using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
				{
					DbEquipList dbEquipList = null;
					// An id that matches no stored list leaves dbEquipList null, and the whole
					// save is skipped without error.
					if (id.HasValue)
					{
						dbEquipList = session.Query<DbEquipList>().FirstOrDefault(r => r.Id == id);
					}
					else
					{
						dbEquipList = new DbEquipList(session);
						var user = session.Query<DbUser>().FirstOrDefault(r => r.Id == VspClient.UserId);
						var userAccess = Data.UserPropertiesAccess.FromDb(session, user);
						// For a user whose equipment is limited, the new list is linked to that
						// user, presumably so it stays visible to them. The link is committed
						// together with the list.
						if (userAccess.LimitEquips)
						{
							var userEquipList = new DbUserEquipList(session)
							{
								EquipListId = dbEquipList,
								UserId = user,
							};
						}
					}

					if (dbEquipList != null)
					{
						dbEquipList.Name = name;
						var dbEquipListItems = session.Query<DbEquipListItem>()
						                              .Where(r => r.EquipListId == dbEquipList).ToHashSet();
						// A null array is treated as an empty selection, so every existing item of
						// the list is removed.
						var dbEquips = equips != null
							? session.GetObjectsByKeys<DbEquip>(equips, true, false)
							: new List<DbEquip>();
						// The items are reconciled against the requested set. For example, with
						// stored equips {1,2} and requested {2,3}, the item for 1 is deleted, 2 is
						// kept and an item for 3 is added.
						foreach (var dbEquipListItem in dbEquipListItems.Where(r => !dbEquips.Contains(r.EquipId)))
						{
							dbEquipListItem.Delete();
						}
						// Except yields distinct elements, so a repeated equip id in the request
						// creates only one item.
						foreach (var dbEquip in dbEquips.Except(dbEquipListItems.Select(r => r.EquipId)))
						{
							var dbEquipListItem = new DbEquipListItem(session)
							{
								EquipId = dbEquip,
								EquipListId = dbEquipList,
							};
						}
						session.CommitChanges();
					}
				}
			});
		}

		public JArray GetEquips(int[] equips)
		{
			JArray output = new JArray();
			if (VspClient != null && VspClient.IsOpened)
			{
				using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
				{
					// All equips are loaded and then filtered in memory. dbEquips stays a lazy
					// query and is enumerated again by each of the lookups below.
					var dbEquips = session.Query<DbEquip>().ToHashSet().Where(r => equips.Contains(r.Id));
					var equipIds = dbEquips.Select(r => r.Id);
					var points = GetPoints(session, equipIds);
					var statistic = GetStatistic(session, dbEquips);
					var properties = session.Query<DbCustomProperty>().ToHashSet()
					                        .Where(r => ((CustomPropertyObjectTypeEnum)r.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.Equip) &&
					                                    (r.DisplayIn & 1) == 1);
					var equipProperies = GetEquipProperties(session, dbEquips);
					var timeOffsets = GetTimeOffsets(session, dbEquips);
					output.AddRange(dbEquips.Select(r => GetEquipListItem(r, statistic, properties, equipProperies, points, timeOffsets)));
				}
			}
			return output;
		}

		JObject GetEquipListItem(DbEquip equip, Dictionary<DbEquip, Dictionary<ObvaTo.VspObjectKey, ObvaTo.IVspObjectKeySupport>> statistic, IEnumerable<DbCustomProperty> properties, Dictionary<DbEquip, Dictionary<DbCustomProperty, DbEquipCustomProperty>> equipProperties, Dictionary<int, DbMeasureScheme[]> points, Dictionary<int, double> timeOffsets)
		{
			// These defaults are used when no statistics exist for the equip. The archive and poll
			// times then serialize as null, and the poll source as Server.
			DateTime? lastHArchiveTime = null,
				lastDArchiveTime = null,
				lastMArchiveTime = null;
			TimeRange timeRange = null;
			DateTime? journalEventTime = null;
			PollDataSourceEnum pollDataSource = PollDataSourceEnum.Server;
			if (statistic.TryGetValue(equip, out var statistics))
			{
				lastHArchiveTime = GetLastArchiveTime(equip, ArchiveTypeEnum.Hour, statistics);
				lastDArchiveTime = GetLastArchiveTime(equip, ArchiveTypeEnum.Day, statistics);
				lastMArchiveTime = GetLastArchiveTime(equip, ArchiveTypeEnum.Month, statistics);
				timeRange = GetCurrentRange(equip, statistics);
				journalEventTime = GetJournalEventRange(equip, statistics)?.End;
				pollDataSource = GetPollDataSource(equip, statistics);
			}

			// GetPoints omits equips without measure schemes, so they fall back to an empty array,
			// which leaves "points" and "nodes" empty.
			if (!points.TryGetValue(equip.Id, out var equipPoints))
			{
				equipPoints = Array.Empty<DbMeasureScheme>();
			}

			
			var jEquip = new JObject
			{
				["equipId"] = equip.Id,
				["state"] = (int)StatusInfo.GetEquipCommonStatus(equip.Id).GetMaxCommonStatus(),
				["visible"] = StatusInfo.IsAllowedEquip(equip.Id),
				["name"] = equip.FullName,
				["note"] = equip.Note,
				["timeOffset"] = GetTimeOffset(timeOffsets, equip.Id),
				["timeCreate"] = equip.TimeCreateUtc.HasValue
					? new DateTime(equip.TimeCreateUtc.Value.Ticks, DateTimeKind.Utc).ToLocalTime()
					: (DateTime?)null,
				["timeLastEdit"] = equip.TimeLastEditUtc.HasValue
					? new DateTime(equip.TimeLastEditUtc.Value.Ticks, DateTimeKind.Utc).ToLocalTime()
					: (DateTime?)null,
				["endPoint"] = equip.GroupConnectionId.GetGroupConnectionDescription(),
				["points"] = new JArray(equipPoints.Select(r => new JObject
				{
					["id"] = r.Id,
					["systemType"] = r.SchemeId.SystemType,
					["name"] = r.Name,
					["fullName"] = r.FullName,
				}).ToList()),
				["archiveHourTime"] = lastHArchiveTime,
				["archiveDayTime"] = lastDArchiveTime,
				["archiveMonthTime"] = lastMArchiveTime,
				["pollCurrentTime"] = timeRange?.End.ToLocalTime(),
				["journalEventTime"] = journalEventTime,
				["nodes"] = new JArray(equipPoints.Select(r => r.NodeId).ToHashSet()
				                                  .Select(r => new JObject
				                                  {
					                                  ["id"] = r.Id,
					                                  ["name"] = r.Name,
					                                  ["fullName"] = r.FullName,
				                                  })),
				["pollSource"] = (int)pollDataSource,
				["custom"] = JArray.FromObject(properties.Select(it =>
					new JObject
					{
						["name"] = it.Name,
						["value"] = GetEquipPropertyValue(equipProperties, equip, it),
					})),
			};

			return jEquip;
		}
		
		public JArray Equips()
		{
			JArray output = new JArray();
			if (VspClient != null && VspClient.IsOpened)
			{
				using (Session session = VspClient.CreateUnitOfWork(true))
				{
					// The whole equip table is materialized; then equips the user may not access
					// and equips without a group connection are dropped. The connection group type
					// is looked up through the connection type table keyed by the connection's
					// type.
					output = JArray.FromObject(session.Query<DbEquip>().ToArray()
					                                  .Where(r => StatusInfo.IsAllowedEquip(r.Id) && r.GroupConnectionId != null)
					                                  .Select(r => new JObject
					                                  {
						                                  ["id"] = r.Id,
						                                  ["type"] = (int)ObjectTypeEnum.Equip,
						                                  ["name"] = r.FullName,
						                                  ["connectionGroupType"] = r.GroupConnectionId != null ? (int)ConnectionTypeHelper.ConnectionTypes[(ConnectionTypeEnum)r.GroupConnectionId.Type].Group.Type : 0,
						                                  ["state"] = (int)StatusInfo.GetEquipCommonStatus(r.Id).GetMaxCommonStatus(),
					                                  }));
				}
			}
			return output;
		}

		public Result Delete(int id)
		{
			// If the client is not opened or the id is unknown, the result carries only the title,
			// with no text and no error.
			Result result = new Result
			{
				Title = "Удаление списка приборов:",
			};
			try
			{
				if (VspClient != null && VspClient.IsOpened)
				{
					using (Session session = VspClient.CreateUnitOfWork(true))
					{
						DbEquipList equipList = session.Query<DbEquipList>().FirstOrDefault(r => r.Id == id);
						if (equipList != null)
						{
							// The deletion is delegated to the client, which first collects the
							// objects to remove for this list and then deletes them.
							VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(new[] { equipList }));
							result.Text = $"Список приборов '{equipList.Name}' успешно удален.";
						}
					} 
				}
			}
			catch (Exception e)
			{
				result.Type = Api.Enums.ResultType.Danger;
				result.Text = "Не удалось удалить выбранные элементы.";
				result.Error = e.Message;
			}
			return result;
		}

		/// <summary>
		/// Maps each equip id to its measure schemes, using the scheme ids from StatusInfo and then
		/// loading them in one keyed fetch per equip.
		/// </summary>
		Dictionary<int, DbMeasureScheme[]> GetPoints(UnitOfWork session, IEnumerable<int> equipIds)
		{
			Dictionary<int, DbMeasureScheme[]> output = new Dictionary<int, DbMeasureScheme[]>();
			foreach (var equipId in equipIds)
			{
				var mschemeIds = StatusInfo.GetMeasureSchemesByEquip(equipId);
				// Equips with no scheme ids, or whose ids load no objects, get no entry, so
				// callers must handle a missing key.
				if (mschemeIds.Length > 0)
				{
					var mschemes = session.GetObjectsByKeys<DbMeasureScheme>(mschemeIds, false, false).ToArray();
					if (mschemes.Length > 0)
					{
						output[equipId] = mschemes;
					}
				}
			}
			return output;
		}
	}
}
