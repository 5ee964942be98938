/*
 * Builds EquipmentCollectionItem rows for the equipment that the current StatusInfo allows. Get
 * loads the node links of all allowed equipment at once and groups them by equipment, while
 * GetItem queries the links of a single equipment. Both pass the equipment and its links to
 * CreateCollectionItem, which turns them into display strings and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;

namespace ObvaTo.Services.WebService.Infrastructure.EquipmentCollection
{
	internal class EquipmentCollectionService : BaseService
	{
		public EquipmentCollectionService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
		{
		}

		public static IEnumerable<int> GetEquipmentCollectionIds(StatusInfo statusInfo)
		{
			// ToArray materializes the result, so the permission filter runs once rather than on
			// each enumeration.
			return statusInfo.GetAllEquips(true).Where(id => statusInfo.IsAllowedEquip(id)).ToArray();
		}

		public async Task<IEnumerable<EquipmentCollectionItem>> Get()
		{
			var managedObjects = await Task<IEnumerable<EquipmentCollectionItem>>.Factory.StartNew(() =>
			{
				using (var uow = VspClient.CreateUnitOfWork())
				{
					// ToArray pulls every node link into memory first, so the IsAllowedEquip
					// filter runs as plain code; the result maps each allowed equipment to its set
					// of links.
					var nodeEquipMap = uow.Query<DbNodeEquip>()
					                      .ToArray()
					                      .Where(it => StatusInfo.IsAllowedEquip(it.EquipId.Id))
					                      .GroupBy(it => it.EquipId, it => it)
					                      .ToDictionary(it => it.Key, it => it.ToHashSet());

					// Equipment without an entry in the map is passed null links, which
					// CreateCollectionItem treats the same as an empty set.
					return
						StatusInfo.GetDbEquips(uow)
						          .Where(e => StatusInfo.IsAllowedEquip(e.Id))
						          .Select(equip => CreateCollectionItem(equip,
							          nodeEquipMap.ContainsKey(equip) ? nodeEquipMap[equip] : null, StatusInfo))
						          .ToArray();
				}
			});

			return managedObjects;
		}

		public async Task<EquipmentCollectionItem> GetItem(int id)
		{
			var obj = await Task<EquipmentCollectionItem>.Factory.StartNew(() =>
			{
				using (var uow = VspClient.CreateUnitOfWork())
				{
					var equip = uow.Query<DbEquip>().FirstOrDefault(e => e.Id == id);
					// A missing id and a disallowed id both return null, so callers can't tell
					// them apart.
					if (equip == null || !StatusInfo.IsAllowedEquip(equip.Id))
					{
						return null;
					}
					var nodeEquip = uow.Query<DbNodeEquip>().Where(it => it.EquipId == equip).ToHashSet();
					var item      = CreateCollectionItem(equip, nodeEquip, StatusInfo);
					return item;
				}
			});
			return obj;
		}

		public static EquipmentCollectionItem CreateCollectionItem(DbEquip equip, HashSet<DbNodeEquip> nodeEquips,
		                                                           StatusInfo statusInfo)
		{
			// State is the highest of the equipment's common statuses, cast to its integer code.
			var item = new EquipmentCollectionItem
			{
				Id   = equip.Id,
				Name = equip.Name,
				ModelName = equip.EquipTypeId.Name,
				State     = (int) statusInfo.GetEquipCommonStatus(equip.Id).GetMaxCommonStatus()
			};


			// Node full names are joined with "; "; when there are no links the result is an empty
			// string, and HasNode below uses the same test.
			item.NodeInfo = nodeEquips != null && nodeEquips.Count > 0
				                ? nodeEquips.Select(it => it.NodeId.FullName).ToList().Concat("; ", false)
				                : string.Empty;

			item.SerialNumber  = equip.SerialNumber;
			item.LastCheckDate = equip.TimeLastChecking?.ToString(DefaultDateTimeFormat);
			item.NextCheckDate = equip.TimeNextChecking?.ToString(DefaultDateTimeFormat);
			item.EndPoint      = equip.GroupConnectionId.GetGroupConnectionDescription();
			item.HasNode       = nodeEquips != null && nodeEquips.Count > 0;

			// A missing group connection, or one of type UnknownOrNone, counts as none, so
			// HasGroupConnection and HasNoGroupConnection are always opposite.
			item.HasGroupConnection = equip.GroupConnectionId != null &&
			                          equip.GroupConnectionId.Type != GroupConnectionTypeEnum.UnknownOrNone;

			item.HasNoGroupConnection = equip.GroupConnectionId == null ||
			                            equip.GroupConnectionId.Type == GroupConnectionTypeEnum.UnknownOrNone;

			return item;
		}
	}
}
