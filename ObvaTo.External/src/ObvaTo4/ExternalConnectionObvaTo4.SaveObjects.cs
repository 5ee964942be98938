/*
 * Turns imported external objects (group connections, equipment timestamps, addresses, balance
 * groups and measure schemes) into XPO persistent objects, reusing matching stored rows where they
 * exist. Each resolved database object is written back into the external object's Tag with Error
 * set to Ok. Later steps read these Tags to link references, so referenced objects must be saved
 * before the objects that point to them. Only missing values are filled on existing rows; stored
 * data is mostly left as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.External.ObvaTo4
{
	public partial class ExternalConnectionObvaTo4 : ExternalConnection<ExternalConnectionSettingsObvaTo4>
	{
		/// <summary>
		/// Returns the connection found by FindGroupConnection unchanged. Only when none is found
		/// does it create one under dbSystemNodeForNewEquips and copy every field from the external
		/// connection.
		/// </summary>
		private DbGroupConnection SaveGroupConnection(ExternalGroupConnection exGroupConnection, DbSystemNode dbSystemNodeForNewEquips)
		{
			var dbGroupConnection = FindGroupConnection(session.SessionSpDef.Query<DbGroupConnection>(), exGroupConnection);
			if(dbGroupConnection is null)
			{
				dbGroupConnection = new DbGroupConnection(session.SessionSpDef);
				dbGroupConnection.SystemNodeId = dbSystemNodeForNewEquips;
				dbGroupConnection.Type = (int)exGroupConnection.Type;
				dbGroupConnection.Name = exGroupConnection.Name;
				dbGroupConnection.NetworkAddress = exGroupConnection.NetworkAddress;
				dbGroupConnection.NetworkPort = exGroupConnection.NetworkPort;
				dbGroupConnection.AdapterId = exGroupConnection.AdapterId;
				dbGroupConnection.AdapterPassword = exGroupConnection.AdapterPassword;
				dbGroupConnection.PhoneNumber = exGroupConnection.PhoneNumber;
				dbGroupConnection.PhoneIMEI = exGroupConnection.PhoneIMEI;
				dbGroupConnection.PhoneNumber2 = exGroupConnection.PhoneNumber2;
				dbGroupConnection.PhoneIMEI2 = exGroupConnection.PhoneIMEI2;
				dbGroupConnection.ComPortName = exGroupConnection.ComPortName;
				dbGroupConnection.ComSpeed = exGroupConnection.ComSpeed;
				dbGroupConnection.Properties = (int)exGroupConnection.Properties;
				dbGroupConnection.RxDelay = exGroupConnection.RxDelay;
				dbGroupConnection.TimeOut = exGroupConnection.TimeOut;
				dbGroupConnection.IsAlone = exGroupConnection.IsAlone;
				dbGroupConnection.InternalComPort = exGroupConnection.InternalComPort;
				dbGroupConnection.InternalComSpeed = exGroupConnection.InternalComSpeed;
				dbGroupConnection.InternalParity = exGroupConnection.InternalParity;
				dbGroupConnection.InternalStopBits = exGroupConnection.InternalStopBits;
				dbGroupConnection.InternalRtsEnable = exGroupConnection.InternalRtsEnable;
				dbGroupConnection.UsbDevice = exGroupConnection.UsbDevice;

				// Each link is set only when the referenced object was saved successfully, so its
				// Tag holds the matching database type. Otherwise the reference stays empty.
				if(exGroupConnection.Modem != null && exGroupConnection.Modem.Error == ErrorEnum.Ok)
				{
					dbGroupConnection.ModemId = (DbModem)exGroupConnection.Modem.Tag;
				}
				if(exGroupConnection.ModemPool != null && exGroupConnection.ModemPool.Error == ErrorEnum.Ok)
				{
					dbGroupConnection.ModemPoolId = (DbModemPool)exGroupConnection.ModemPool.Tag;
				}
				if(exGroupConnection.LoRaServer != null && exGroupConnection.LoRaServer.Error == ErrorEnum.Ok)
				{
					dbGroupConnection.LoRaServerId = (DbLoRaServer)exGroupConnection.LoRaServer.Tag;
				}
				if(exGroupConnection.SipAccount != null && exGroupConnection.SipAccount.Error == ErrorEnum.Ok)
				{
					dbGroupConnection.SipAccountId = (DbSipAccount)exGroupConnection.SipAccount.Tag;
				}
			}
			return dbGroupConnection;
		}

		/// <summary>
		/// Choose which fields to refresh by the stored connection type, not the external one. An
		/// unknown type changes nothing. A blank external phone number never overwrites a stored
		/// one.
		/// </summary>
		private void UpdateGroupConnectionIfNeed(DbGroupConnection dbGroupConnection, ExternalGroupConnection exGroupConnection)
		{
			var cti = ConnectionTypeHelper.FindConnectionType((ConnectionTypeEnum)dbGroupConnection.Type);
			if(cti != null)
			{
				switch(cti.Type)
				{
					case ConnectionTypeEnum.EthernetGsm:
						if(!StringHelper.IsNullOrWhiteSpace(exGroupConnection.PhoneNumber) && exGroupConnection.PhoneNumber != dbGroupConnection.PhoneNumber)
						{
							dbGroupConnection.PhoneNumber = exGroupConnection.PhoneNumber;
						}
						break;
					// The four Galleza GPRS variants carry a second phone number, so it is
					// refreshed under the same rule.
					case ConnectionTypeEnum.GallezaGprsServer:
					case ConnectionTypeEnum.GallezaGprsClient:
					case ConnectionTypeEnum.GallezaGprsServerV2:
					case ConnectionTypeEnum.GallezaGprsClientV2:
						if(!StringHelper.IsNullOrWhiteSpace(exGroupConnection.PhoneNumber) && exGroupConnection.PhoneNumber != dbGroupConnection.PhoneNumber)
						{
							dbGroupConnection.PhoneNumber = exGroupConnection.PhoneNumber;
						}
						if(!StringHelper.IsNullOrWhiteSpace(exGroupConnection.PhoneNumber2) && exGroupConnection.PhoneNumber2 != dbGroupConnection.PhoneNumber2)
						{
							dbGroupConnection.PhoneNumber2 = exGroupConnection.PhoneNumber2;
						}
						break;
				}
			}
		}

		/// <summary>
		/// Fill-only merge: each timestamp is copied only when the stored value is empty and the
		/// external one has a value, so existing times are never overwritten.
		/// </summary>
		private void UpdateEquipIfNeed(DbEquip dbEquip, ExternalEquip exEquip)
		{
			if(!dbEquip.TimeCreateUtc.HasValue)
			{
				if(exEquip.TimeCreateUtc.HasValue)
				{
					dbEquip.TimeCreateUtc = exEquip.TimeCreateUtc;
				}
			}
			if(!dbEquip.TimeLastEditUtc.HasValue)
			{
				if(exEquip.TimeLastEditUtc.HasValue)
				{
					dbEquip.TimeLastEditUtc = exEquip.TimeLastEditUtc;
				}
			}

			if(!dbEquip.TimeLastChecking.HasValue)
			{
				if(exEquip.TimeLastChecking.HasValue)
				{
					dbEquip.TimeLastChecking = exEquip.TimeLastChecking;
				}
			}
			if(!dbEquip.TimeNextChecking.HasValue)
			{
				if(exEquip.TimeNextChecking.HasValue)
				{
					dbEquip.TimeNextChecking = exEquip.TimeNextChecking;
				}
			}
		}

		/// <summary>
		/// Resolves the parent chain recursively from the root down, so each level is matched under
		/// its already-resolved parent. A non-empty Tag short-circuits, so an address shared by
		/// several objects is resolved once.
		/// </summary>
		private DbAddress SaveAddress(ref HashSet<DbAddress> dbDbAddresses, ExternalAddress exAddress)
		{
			if(exAddress.Tag is DbAddress dbAddress)
			{
				return dbAddress;
			}
			DbAddress dbAddressParent = exAddress.Address != null ? SaveAddress(ref dbDbAddresses, exAddress.Address) : null;
			// Match by same parent and case-insensitive name under the Russian culture. Root
			// addresses have a null parent and match only other roots. For example, "LENINA" under
			// parent P matches external "Lenina" under P.
			dbAddress = dbDbAddresses.FirstOrDefault(c => (c.AddressId == dbAddressParent && c.Name.ToLower(VspGlobal.CultureRu) == exAddress.Name.ToLower(VspGlobal.CultureRu)));
			if(dbAddress is null)
			{
				dbAddress = new DbAddress(session.SessionSpDef);
				dbAddress.AddressId = dbAddressParent;
				dbAddress.Name = exAddress.Name;
				dbAddress.Type = exAddress.Type;
				dbAddress.Hidden = exAddress.Hidden;
				// Adding the new address to the set lets siblings later in the same run find it
				// instead of creating a duplicate.
				dbDbAddresses.Add(dbAddress);
			}

			exAddress.Tag = dbAddress;
			exAddress.Error = ErrorEnum.Ok;
			return dbAddress;
		}

		/// <summary>
		/// Lookup order is the Tag, then processedBalanceGroups by external Id, then a name match
		/// that ignores case. Only newly created groups enter processedBalanceGroups.
		/// processedItems records parent/child Id pairs so nested groups that refer to each other
		/// do not recurse forever.
		/// </summary>
		private DbBalanceGroup SaveBalanceGroup(ExternalBalanceGroup exBalanceGroup, in HashSet<Tuple<int, int>> processedItems, Dictionary<int, DbBalanceGroup> processedBalanceGroups)
		{
			if(exBalanceGroup.Tag is DbBalanceGroup dbBalanceGroup)
			{
				return dbBalanceGroup;
			}

			dbBalanceGroup = processedBalanceGroups.ContainsKey(exBalanceGroup.Id)
				? processedBalanceGroups[exBalanceGroup.Id]
				: session.SessionSpDef.Query<DbBalanceGroup>().FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == exBalanceGroup.Name.ToLower(VspGlobal.CultureRu));
			DbBalanceGroupItem[] dbItems;
			if(dbBalanceGroup is null)
			{
				dbBalanceGroup = new DbBalanceGroup(session.SessionSpDef);
				dbBalanceGroup.Name = exBalanceGroup.Name;
				dbItems = null;
				processedBalanceGroups[exBalanceGroup.Id] = dbBalanceGroup;
			}
			else
			{
				// An existing group's stored items are loaded so that items already present are
				// skipped rather than duplicated. A new group has none, so dbItems stays null.
				dbItems = session.SessionSpDef.Query<DbBalanceGroupItem>().Where(c => c.ParentBalanceGroupId == dbBalanceGroup).ToArray();
			}

			// The Tag is set before the items loop so that a recursive call reaching this group
			// again returns at the Tag check.
			exBalanceGroup.Tag = dbBalanceGroup;
			exBalanceGroup.Error = ErrorEnum.Ok;
			foreach(var exItem in exBalanceGroup.Items)
			{
				// Only items whose Error is negative are processed. An item already handled keeps
				// its earlier result.
				if(exItem.Error >= 0)
				{
					continue;
				}

				// The first resolved reference decides the item kind: measure scheme, then scheme
				// list, then node, then nested group. Each kind has its own duplicate key.
				if(exItem.MeasureSchemeId != null && exItem.MeasureSchemeId.Error == ErrorEnum.Ok && exItem.MeasureSchemeId.Tag is DbMeasureScheme dbMeasureScheme)
				{
					if(dbItems is object && dbItems.Any(c => c.IsSource == exItem.IsSource && c.MeasureSchemeId == dbMeasureScheme))
					{
						continue;
					}
					var dbItem = new DbBalanceGroupItem(session.SessionSpDef);
					dbItem.ParentBalanceGroupId = dbBalanceGroup;
					dbItem.IsSource = exItem.IsSource;
					dbItem.MeasureSchemeId = dbMeasureScheme;
					exItem.Error = ErrorEnum.Ok;
					exItem.Tag = dbItem;
				}
				else if(exItem.MeasureSchemeListId != null && exItem.MeasureSchemeListId.Error == ErrorEnum.Ok && exItem.MeasureSchemeListId.Tag is DbMeasureSchemeList dbMeasureSchemeList)
				{
					if(dbItems is object && dbItems.Any(c => c.IsSource == exItem.IsSource && c.MeasureSchemeListId == dbMeasureSchemeList))
					{
						continue;
					}
					var dbItem = new DbBalanceGroupItem(session.SessionSpDef);
					dbItem.ParentBalanceGroupId = dbBalanceGroup;
					dbItem.IsSource = exItem.IsSource;
					dbItem.MeasureSchemeListId = dbMeasureSchemeList;
					exItem.Error = ErrorEnum.Ok;
					exItem.Tag = dbItem;
				}
				else if(exItem.NodeId != null && exItem.NodeId.Error == ErrorEnum.Ok && exItem.NodeId.Tag is DbNode dbNode)
				{
					// Node items also compare SubGroup, so the same node may appear once per
					// subgroup and source flag.
					if(dbItems is object && dbItems.Any(c => c.IsSource == exItem.IsSource && c.SubGroup == (int)exItem.SubGroup && c.NodeId == dbNode))
					{
						continue;
					}
					var dbItem = new DbBalanceGroupItem(session.SessionSpDef);
					dbItem.ParentBalanceGroupId = dbBalanceGroup;
					dbItem.IsSource = exItem.IsSource;
					dbItem.SubGroup = (int)exItem.SubGroup;
					dbItem.NodeId = dbNode;
					exItem.Error = ErrorEnum.Ok;
					exItem.Tag = dbItem;
				}
				else if(exItem.BalanceGroupId != null && !processedItems.Contains(Tuple.Create(exBalanceGroup.Id, exItem.BalanceGroupId.Id)) && !processedItems.Contains(Tuple.Create(exItem.BalanceGroupId.Id, exBalanceGroup.Id)))
				{
					processedItems.Add(Tuple.Create(exBalanceGroup.Id, exItem.BalanceGroupId.Id));
					// A group taken from processedBalanceGroups is not re-saved. Its own Error
					// from the earlier pass then decides the check below.
					var itemBalanceGroup = processedBalanceGroups.ContainsKey(exItem.BalanceGroupId.Id)
						? processedBalanceGroups[exItem.BalanceGroupId.Id]
						: SaveBalanceGroup(exItem.BalanceGroupId, processedItems, processedBalanceGroups);
					// The nested item is created only when the nested group itself saved
					// successfully.
					if(exItem.BalanceGroupId.Error == ErrorEnum.Ok)
					{
						if(dbItems is null || dbItems.Any(c => c.IsSource == exItem.IsSource && c.SubGroup == (int)exItem.SubGroup && c.BalanceGroupId == itemBalanceGroup) == false)
						{
							var dbItem = new DbBalanceGroupItem(session.SessionSpDef);
							dbItem.ParentBalanceGroupId = dbBalanceGroup;
							dbItem.IsSource = exItem.IsSource;
							dbItem.SubGroup = (int)exItem.SubGroup;
							dbItem.BalanceGroupId = itemBalanceGroup;
							exItem.Error = ErrorEnum.Ok;
							exItem.Tag = dbItem;
						}
					}
				}
			}
			return dbBalanceGroup;
		}

		/// <summary>
		/// Builds a name unique among the schemes of the same node, ignoring case and excluding the
		/// scheme already bound in Tag. Example: if "Input" and "Input (2)" exist, index 2 gives
		/// the taken "Input (2)", then index 3 gives the free "Input (3)". The node's Tag must
		/// already hold a DbNode.
		/// </summary>
		private string CreateMeasureSchemeName(HashSet<DbMeasureScheme> dbMeasureSchemes, ExternalMeasureScheme exMeasureScheme)
		{
			int index = 2;
			var exceptMeasureScheme = (DbMeasureScheme)exMeasureScheme.Tag;
			var items = dbMeasureSchemes.Where(c => (exceptMeasureScheme is null || exceptMeasureScheme.Id != c.Id) && c.NodeId.Id == ((DbNode)exMeasureScheme.Node.Tag).Id).ToArray();

			string result = exMeasureScheme.Name;
			while(items.FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == result.ToLower(VspGlobal.CultureRu)) is object)
			{
				result = exMeasureScheme.Name + $" ({index++})";
			}
			return result;
		}
		/// <summary>
		/// The session parameter hides the class's session member and may differ from it.
		/// </summary>
		private DbMeasureScheme CreateMeasureScheme(DevExpress.Xpo.Session session, ExternalMeasureScheme exMeasureScheme, string name)
		{
			var dbNode = (DbNode)exMeasureScheme.Node.Tag;
			// XPO references must point to objects of the same session, so the node, scheme and
			// node equipment are cloned into this session when they came from another.
			if(dbNode.Session != session)
			{
				dbNode = VspDataHelper.CloneObject(session, dbNode);
			}

			var dbScheme = (DbScheme)exMeasureScheme.Scheme.Tag;
			if(dbScheme.Session != session)
			{
				dbScheme = VspDataHelper.CloneObject(session, dbScheme);
			}

			var dbNodeEquip = (DbNodeEquip)exMeasureScheme.NodeEquip.Tag;
			if(dbNodeEquip.Session != session)
			{
				dbNodeEquip = VspDataHelper.CloneObject(session, dbNodeEquip);
			}

			// Name should come from CreateMeasureSchemeName, since this method does no uniqueness
			// check of its own.
			var result = new DbMeasureScheme(session)
			{
				NodeId = dbNode,
				SchemeId = dbScheme,
				NodeEquipId = dbNodeEquip,
				Name = name,
				Note = exMeasureScheme.Note,
				Events = exMeasureScheme.Events,

				TimeStart = exMeasureScheme.TimeStart,
				TimeEnd = exMeasureScheme.TimeEnd,
				IsExclude = exMeasureScheme.IsExclude,
				IsWorkInSummer = exMeasureScheme.IsWorkInSummer,
				IsWorkInWinter = exMeasureScheme.IsWorkInWinter,

				EquipSystemNumber = exMeasureScheme.EquipSystemNumber,
			};
			return result;
		}
	}
}
