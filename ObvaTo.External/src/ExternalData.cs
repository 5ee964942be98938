/*
 * Holds an in-memory set of "external" copies of database objects (system nodes, modems,
 * equipment, addresses, nodes, measure schemes, balance groups and related items), each kept in a
 * dictionary by Id. UpdateObject and FindObject build and look up these copies from database
 * objects, and link children into their parents' collections as they go. ToXml writes the selected
 * objects into one versioned XML element, and the static FromXml rebuilds an instance from such an
 * element, upgrading older file versions as it reads. The IsSelected and IsSaved flags on every
 * object are the shared state: selection decides what gets exported, and IsSaved stops an object
 * from being written twice within one ToXml call. Helper methods build the file names under which
 * the defines and the per-equipment table data are stored.
 */
namespace ObvaTo.External {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Xml.Linq;
	using DevExpress.Xpo;
	using ObvaTo.Data;
	using ObvaTo.Data.SpDef;
	using ObvaTo.Services.Clients;

	/// <summary>
	/// Данные.
	/// </summary>
	public class ExternalData {
		#region fields...
		/// <summary>
		/// Имя тэга в файле.
		/// </summary>
		private const string XName = "Vsp.ExternalData.v1";
		/// <summary>
		/// Последняя версия файла.
		/// </summary>
		private const string XLastVersion = "1.4";
		/// <summary>
		/// Префикс файла с объявлениями.
		/// </summary>
		private const string FilePrefixDefines = "Defines";
		/// <summary>
		/// Префикс файла с таблицами.
		/// </summary>
		private const string FilePrefixTables = "Tables";
		/// <summary>
		/// Префикс файла с объявлениями эквипментов.
		/// </summary>
		private const string FilePrefixEquip = "Equip";
		#endregion

		#region properties...
		/// <summary>
		/// Владелец.
		/// </summary>
		public ExternalConnectionBase Owner { get; internal set; }
		/// <summary>
		/// Версия файла.
		/// </summary>
		internal Version FileVersion { get; set; }
		/// <summary>
		/// Рядов в части файла архивных значений.
		/// </summary>
		internal int RowsAtPartArchive { get; set; } = 3000;
		/// <summary>
		/// Рядов в файле текущих значений.
		/// </summary>
		internal int RowsAtPartCurrent { get; set; } = 20000;
		/// <summary>
		/// Системные узлы по Id.
		/// </summary>
		public Dictionary<int, ExternalSystemNode> SystemNodes { get; private set; } = new Dictionary<int, ExternalSystemNode>();
		/// <summary>
		/// Модемы по Id.
		/// </summary>
		public Dictionary<int, ExternalModem> Modems { get; private set; } = new Dictionary<int, ExternalModem>();
		/// <summary>
		/// Модемные пулы по Id.
		/// </summary>
		public Dictionary<int, ExternalModemPool> ModemPools { get; private set; } = new Dictionary<int, ExternalModemPool>();
		/// <summary>
		/// LoRa-сервера по Id.
		/// </summary>
		public Dictionary<int, ExternalLoRaServer> LoRaServers { get; private set; } = new Dictionary<int, ExternalLoRaServer>();
		/// <summary>
		/// Sip-аккаунты по Id.
		/// </summary>
		public Dictionary<int, ExternalSipAccount> SipAccounts { get; private set; } = new Dictionary<int, ExternalSipAccount>();
		/// <summary>
		/// Группы подключения по Id.
		/// </summary>
		public Dictionary<int, ExternalGroupConnection> GroupConnections { get; private set; }
		/// <summary>
		/// Типы устройств по Id.
		/// </summary>
		public Dictionary<int, ExternalEquipType> EquipTypes { get; private set; }
		/// <summary>
		/// Устройства по Id.
		/// </summary>
		public Dictionary<int, ExternalEquip> Equips { get; private set; }
		/// <summary>
		/// Списки устройств по Id.
		/// </summary>
		public Dictionary<int, ExternalEquipList> EquipLists { get; private set; }
		/// <summary>
		/// Объявления записей таблиц устройств по Id.
		/// </summary>
		public Dictionary<int, ExternalEquipTable> EquipTables { get; private set; }
		/// <summary>
		/// Объявления назначений на устройство.
		/// </summary>
		public Dictionary<int, ExternalEquipAssign> EquipAssigns { get; private set; }
		/// <summary>
		/// Объявления полей назначений на устройство.
		/// </summary>
		public Dictionary<int, ExternalEquipAssignField> EquipAssignFields { get; private set; }
		/// <summary>
		/// Адреса по Id.
		/// </summary>
		public Dictionary<int, ExternalAddress> Addresses { get; private set; }
		/// <summary>
		/// Узлы по Id.
		/// </summary>
		public Dictionary<int, ExternalNode> Nodes { get; private set; }
		/// <summary>
		/// Узлы устройств по Id.
		/// </summary>
		public Dictionary<int, ExternalNodeEquip> NodeEquips { get; private set; }
		/// <summary>
		/// Схемы по Id.
		/// </summary>
		public Dictionary<int, ExternalScheme> Schemes { get; private set; }
		/// <summary>
		/// Схемы измерений по Id.
		/// </summary>
		public Dictionary<int, ExternalMeasureScheme> MeasureSchemes { get; private set; }
		/// <summary>
		/// Группы схем измерений по Id.
		/// </summary>
		public Dictionary<int, ExternalMeasureSchemeGroup> MeasureSchemeGroups { get; private set; }
		/// <summary>
		/// Списки схем измерений по Id.
		/// </summary>
		public Dictionary<int, ExternalMeasureSchemeList> MeasureSchemeLists { get; private set; }
		/// <summary>
		/// Параметры схем измерений по Id.
		/// </summary>
		public Dictionary<int, ExternalMeasureSchemeParam> MeasureSchemeParams { get; private set; }
		/// <summary>
		/// Балансные группы по Id.
		/// </summary>
		public Dictionary<int, ExternalBalanceGroup> BalanceGroups { get; private set; }
		/// <summary>
		/// Временные объявления записей таблиц устройств.
		/// </summary>
		public List<ExternalEquipTable> TempEquipTables { get; private set; }
		/// <summary>
		/// Файлы в Excel в которые выгружены значения.
		/// </summary>
		public List<ExternalFileAlritroExcel> Files { get; private set; }
		#endregion

		#region constructors...
		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		internal ExternalData(ExternalConnectionBase owner) {
			// The first five dictionaries are created by their property initializers and the rest
			// here, so every collection is non-null as soon as the constructor returns.
			// FileVersion stays null on an instance built this way, and GetFileNameOfEquipTable
			// treats null as the newest naming scheme.
			this.Owner = owner;
			this.GroupConnections = new Dictionary<int, ExternalGroupConnection>();
			this.EquipTypes = new Dictionary<int, ExternalEquipType>();
			this.Equips = new Dictionary<int, ExternalEquip>();
			this.EquipLists = new Dictionary<int, ExternalEquipList>();
			this.EquipTables = new Dictionary<int, ExternalEquipTable>();
			this.EquipAssigns = new Dictionary<int, ExternalEquipAssign>();
			this.EquipAssignFields = new Dictionary<int, ExternalEquipAssignField>();
			this.Addresses = new Dictionary<int, ExternalAddress>();
			this.Nodes = new Dictionary<int, ExternalNode>();
			this.NodeEquips = new Dictionary<int, ExternalNodeEquip>();
			this.Schemes = new Dictionary<int, ExternalScheme>();
			this.MeasureSchemes = new Dictionary<int, ExternalMeasureScheme>();
			this.MeasureSchemeGroups = new Dictionary<int, ExternalMeasureSchemeGroup>();
			this.MeasureSchemeLists = new Dictionary<int, ExternalMeasureSchemeList>();
			this.MeasureSchemeParams = new Dictionary<int, ExternalMeasureSchemeParam>();
			this.BalanceGroups = new Dictionary<int, ExternalBalanceGroup>();
			// TempEquipTables is kept apart from EquipTables: FromXml puts table definitions read
			// from a file here, while EquipTables only receives tables registered through
			// UpdateObject.
			this.TempEquipTables = new List<ExternalEquipTable>();
			this.Files = new List<ExternalFileAlritroExcel>();
		}
		#endregion

		#region methods...
		/// <summary>
		/// Очистить выбор.
		/// </summary>
		public void ClearSelection() {
			// Uses DoForAll, so it reaches every object held in the dictionaries. It does not
			// reach TempEquipTables, Files or balance group items, which live only inside their
			// groups.
			this.DoForAll((c) => c.IsSelected = false);
		}
		/// <summary>
		/// Очистить обработанные.
		/// </summary>
		internal void ClearSaved() {
			// ToXml calls this before writing, so IsSaved flags left over from an earlier export
			// do not suppress objects in the next one.
			this.DoForAll((c) => c.IsSaved = false);
		}
		/// <summary>
		/// Выполнить для всех.
		/// </summary>
		/// <param name="action">Действие.</param>
		private void DoForAll(Action<ExternalDataObject> action) {
			// The action runs over the values of all twenty-one dictionaries in declaration order.
			// Any new dictionary must be added here, or ClearSelection and ClearSaved will skip
			// its objects.
			foreach (var info in this.SystemNodes.Values) { action(info); }
			foreach (var info in this.Modems.Values) { action(info); }
			foreach (var info in this.ModemPools.Values) { action(info); }
			foreach (var info in this.LoRaServers.Values) { action(info); }
			foreach (var info in this.SipAccounts.Values) { action(info); }
			foreach (var info in this.GroupConnections.Values) { action(info); }
			foreach (var info in this.EquipTypes.Values) { action(info); }
			foreach (var info in this.Equips.Values) { action(info); }
			foreach (var info in this.EquipLists.Values) { action(info); }
			foreach (var info in this.EquipTables.Values) { action(info); }
			foreach (var info in this.EquipAssigns.Values) { action(info); }
			foreach (var info in this.EquipAssignFields.Values) { action(info); }
			foreach (var info in this.Addresses.Values) { action(info); }
			foreach (var info in this.Nodes.Values) { action(info); }
			foreach (var info in this.NodeEquips.Values) { action(info); }
			foreach (var info in this.Schemes.Values) { action(info); }
			foreach (var info in this.MeasureSchemes.Values) { action(info); }
			foreach (var info in this.MeasureSchemeGroups.Values) { action(info); }
			foreach (var info in this.MeasureSchemeLists.Values) { action(info); }
			foreach (var info in this.MeasureSchemeParams.Values) { action(info); }
			foreach (var info in this.BalanceGroups.Values) { action(info); }
		}

		/// <summary>
		/// Очистить таблицы устройств.
		/// </summary>
		internal void ClearTables() {
			// Only the selection flag of the file-read table definitions is reset, and the
			// definitions themselves are kept. Registered tables are dropped both from EquipTables
			// and from each equipment's Tables list, so the two views stay consistent.
			foreach (var info in this.TempEquipTables) {
				info.IsSelected = false;
			}
			this.EquipTables.Clear();
			foreach (var equip in this.Equips.Values) {
				equip.Tables.Clear();
			}
		}
		/// <summary>
		/// Вернууть значение по ключу, или значение по умолчанию, если ключ не найден.
		/// </summary>
		/// <param name="dict">Словарь.</param>
		/// <param name="key">Ключ.</param>
		private static TValue GetValueOrDefault<TKey, TValue>(IDictionary<TKey, TValue> dict, TKey key) {
			// Returns default(TValue) when the key is absent, which is null for the reference
			// types stored here. This lets FindObject report "not yet registered" by returning
			// null instead of throwing.
			return dict.TryGetValue(key, out TValue result) ? result : default(TValue);
		}
		/// <summary>
		/// Получить внешний объект.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="obj">Объект.</param>
		/// <param name="caches">Кэши.</param>
		/// <returns>Результат.</returns>
		public T FromObject<T>(object obj, params object[] caches) where T : ExternalDataObject, new() {
			// Passes this instance as the owning data set. The caches array is forwarded
			// unchanged; UpdateObject supplies it only for equipment and measure schemes.
			return ExternalDataObject.FromObject<T>(this, obj, caches);
		}
		/// <summary>
		/// Найти объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <returns>Внешний объект или нуль, если не найден.</returns>
		internal ExternalDataObject FindObject(object obj) {
			// Dispatches on the exact runtime type through GetType() comparisons, so a subclass of
			// a listed database type matches no branch and ends in the ArgumentException below. A
			// null obj throws at GetType().
			var type = obj.GetType();
			if (type == typeof(DbSystemNode)) {
				return GetValueOrDefault(this.SystemNodes, ((DbSystemNode)obj).Id);
			} else if (type == typeof(DbModem)) {
				return GetValueOrDefault(this.Modems, ((DbModem)obj).Id);
			} else if (type == typeof(DbModemPool)) {
				return GetValueOrDefault(this.ModemPools, ((DbModemPool)obj).Id);
			} else if (type == typeof(DbLoRaServer)) {
				return GetValueOrDefault(this.LoRaServers, ((DbLoRaServer)obj).Id);
			} else if (type == typeof(DbSipAccount)) {
				return GetValueOrDefault(this.SipAccounts, ((DbSipAccount)obj).Id);
			} else if (type == typeof(DbGroupConnection)) {
				return GetValueOrDefault(this.GroupConnections, ((DbGroupConnection)obj).Id);
			} else if (type == typeof(DbEquipType)) {
				return GetValueOrDefault(this.EquipTypes, ((DbEquipType)obj).Id);
			} else if (type == typeof(DbEquip)) {
				return GetValueOrDefault(this.Equips, ((DbEquip)obj).Id);
			} else if (type == typeof(DbEquipProperty) && ((DbEquipProperty)obj).Name.StartsWith("PollDataTableStatistic")) {
				return GetValueOrDefault(this.EquipTables, ((DbEquipProperty)obj).Id);
			} else if (type == typeof(DbEquipList)) {
				return GetValueOrDefault(this.EquipLists, ((DbEquipList)obj).Id);
			} else if (type == typeof(DbEquipListItem)) {
				// A list item has no entry of its own. The owning list is found by EquipListId,
				// then the member equipment is searched by EquipId. The result is null when either
				// the list or the member is missing.
				var list = GetValueOrDefault(this.EquipLists, ((DbEquipListItem)obj).EquipListId.Id);
				if (list != null) {
					return list.Equips.FirstOrDefault(c => c.Id == ((DbEquipListItem)obj).EquipId.Id);
				} else {
					return null;
				}
			} else if (type == typeof(DbAddress)) {
				return GetValueOrDefault(this.Addresses, ((DbAddress)obj).Id);
			} else if (type == typeof(DbNode)) {
				return GetValueOrDefault(this.Nodes, ((DbNode)obj).Id);
			} else if (type == typeof(DbNodeEquip)) {
				return GetValueOrDefault(this.NodeEquips, ((DbNodeEquip)obj).Id);
			} else if (type == typeof(DbScheme)) {
				return GetValueOrDefault(this.Schemes, ((DbScheme)obj).Id);
			} else if (type == typeof(DbMeasureScheme)) {
				return GetValueOrDefault(this.MeasureSchemes, ((DbMeasureScheme)obj).Id);
			} else if (type == typeof(DbMeasureSchemeGroup)) {
				return GetValueOrDefault(this.MeasureSchemeGroups, ((DbMeasureSchemeGroup)obj).Id);
			} else if (type == typeof(DbMeasureSchemeGroupItem)) {
				// Group items are resolved the same way as list items: find the group by
				// MeasureSchemeGroupId, then the member scheme by MeasureSchemeId.
				var group = GetValueOrDefault(this.MeasureSchemeGroups, ((DbMeasureSchemeGroupItem)obj).MeasureSchemeGroupId.Id);
				if (group != null) {
					return group.MeasureSchemes.FirstOrDefault(c => c.Id == ((DbMeasureSchemeGroupItem)obj).MeasureSchemeId.Id);
				} else {
					return null;
				}
			} else if (type == typeof(DbMeasureSchemeList)) {
				return GetValueOrDefault(this.MeasureSchemeLists, ((DbMeasureSchemeList)obj).Id);
			} else if (type == typeof(DbMeasureSchemeListItem)) {
				// Works like the group-item branch, but looks the list up in MeasureSchemeLists.
				var group = GetValueOrDefault(this.MeasureSchemeLists, ((DbMeasureSchemeListItem)obj).MeasureSchemeListId.Id);
				if (group != null) {
					return group.MeasureSchemes.FirstOrDefault(c => c.Id == ((DbMeasureSchemeListItem)obj).MeasureSchemeId.Id);
				} else {
					return null;
				}
			} else if (type == typeof(DbBalanceGroup)) {
				return GetValueOrDefault(this.BalanceGroups, ((DbBalanceGroup)obj).Id);
			} else if (type == typeof(DbBalanceGroupItem)) {
				// Balance group items have no Id lookup. An item is matched inside its parent
				// group by IsSource plus five nullable references compared by Id, where both sides
				// being null counts as equal. If two items in one group agree on all six values,
				// FirstOrDefault returns the first.
				var group = GetValueOrDefault(this.BalanceGroups, ((DbBalanceGroupItem)obj).ParentBalanceGroupId.Id);
				if (group != null) {
					return group.Items.FirstOrDefault(
						c => c.IsSource == ((DbBalanceGroupItem)obj).IsSource &&
						(c.MeasureSchemeId?.Id) == ((DbBalanceGroupItem)obj).MeasureSchemeId?.Id &&
						(c.MeasureSchemeListId?.Id) == ((DbBalanceGroupItem)obj).MeasureSchemeListId?.Id &&
						(c.BalanceGroupId?.Id) == ((DbBalanceGroupItem)obj).BalanceGroupId?.Id &&
						(c.NodeId?.Id) == ((DbBalanceGroupItem)obj).NodeId?.Id);
				} else {
					return null;
				}
			}
			// Reached for any type not handled above, including equipment properties whose name
			// lacks the statistic prefix.
			throw new ArgumentException("Неизвестный тип аргумента.");
		}
		/// <summary>
		/// Создать внутренний объект.
		/// </summary>
		/// <param name="obj">Объект.</param>
		/// <param name="caches">Кэши.</param>
		internal ExternalDataObject UpdateObject(object obj, params object[] caches) {
			// Returns the already registered copy when there is one. This keeps repeated calls
			// idempotent and stops Dictionary.Add below from failing on a duplicate Id for the
			// same database object.
			var eObj = this.FindObject(obj);
			if (eObj != null) {
				return eObj;
			}
			var type = obj.GetType();
			if (type == typeof(DbSystemNode)) {
				// Each branch builds the copy with FromObject, registers it by its Id, and for
				// child types also appends it to the parent's collection. The parent link is
				// dereferenced without a null check, so it must already be set by FromObject.
				var aObj = this.FromObject<ExternalSystemNode>(obj);
				this.SystemNodes.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbModem)) {
				var aObj = this.FromObject<ExternalModem>(obj);
				this.Modems.Add(aObj.Id, aObj);
				// aObj.SystemNode is dereferenced unchecked, so a modem copy without a system node
				// throws a NullReferenceException here.
				aObj.SystemNode.Modems.Add(aObj);
				return aObj;
			} else if (type == typeof(DbModemPool)) {
				var aObj = this.FromObject<ExternalModemPool>(obj);
				this.ModemPools.Add(aObj.Id, aObj);
				aObj.SystemNode.ModemPools.Add(aObj);
				return aObj;
			} else if (type == typeof(DbLoRaServer)) {
				var aObj = this.FromObject<ExternalLoRaServer>(obj);
				this.LoRaServers.Add(aObj.Id, aObj);
				aObj.SystemNode.LoRaServers.Add(aObj);
				return aObj;
			} else if (type == typeof(DbSipAccount)) {
				var aObj = this.FromObject<ExternalSipAccount>(obj);
				this.SipAccounts.Add(aObj.Id, aObj);
				aObj.SystemNode.SipAccounts.Add(aObj);
				return aObj;
			} else if (type == typeof(DbGroupConnection)) {
				var aObj = this.FromObject<ExternalGroupConnection>(obj);
				this.GroupConnections.Add(aObj.Id, aObj);
				aObj.SystemNode.GroupConnections.Add(aObj);
				return aObj;
			} else if (type == typeof(DbEquipType)) {
				var aObj = this.FromObject<ExternalEquipType>(obj);
				this.EquipTypes.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbEquip)) {
				// Equipment is one of only two types that receive the caches array. Its group
				// connection is optional: equipment without one is registered but not added to any
				// connection's Equips list.
				var aObj = this.FromObject<ExternalEquip>(obj, caches);
				this.Equips.Add(aObj.Id, aObj);
				if (aObj.GroupConnection != null) {
					aObj.GroupConnection.Equips.Add(aObj);
				}
				return aObj;
			} else if (type == typeof(DbEquipList)) {
				var aObj = this.FromObject<ExternalEquipList>(obj);
				this.EquipLists.Add(aObj.Id, aObj);
				return aObj;
			} else if (obj is DbEquipListItem equipItem) {
				// For a list item, both ends are first registered recursively, then the equipment
				// is appended to the list. The equipment is returned, not the list. If FindObject
				// already found the member, this branch is skipped, so the equipment is not
				// appended twice.
				var eObj1 = (ExternalEquip)this.UpdateObject(equipItem.EquipId);
				var aObj = (ExternalEquipList)this.UpdateObject(equipItem.EquipListId);
				aObj.Equips.Add(eObj1);
				return eObj1;
			} else if (type == typeof(DbEquipProperty) && ((DbEquipProperty)obj).Name.StartsWith("PollDataTableStatistic")) {
				// A statistic-named equipment property becomes a table definition. It is
				// registered in EquipTables and appended to its equipment's Tables, and aObj.Equip
				// must be non-null here.
				var aObj = this.FromObject<ExternalEquipTable>(obj);
				this.EquipTables.Add(aObj.Id, aObj);
				aObj.Equip.Tables.Add(aObj);
				return aObj;
			} else if (type == typeof(DbAddress)) {
				var aObj = this.FromObject<ExternalAddress>(obj);
				this.Addresses.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbNode)) {
				var aObj = this.FromObject<ExternalNode>(obj);
				this.Nodes.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbNodeEquip)) {
				var aObj = this.FromObject<ExternalNodeEquip>(obj);
				this.NodeEquips.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbScheme)) {
				var aObj = this.FromObject<ExternalScheme>(obj);
				this.Schemes.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbMeasureScheme)) {
				// Measure schemes also receive the caches array. Unlike equipment, they are not
				// linked into any parent collection at this point.
				var aObj = this.FromObject<ExternalMeasureScheme>(obj, caches);
				this.MeasureSchemes.Add(aObj.Id, aObj);
				return aObj;
			} else if (type == typeof(DbMeasureSchemeGroup)) {
				var aObj = this.FromObject<ExternalMeasureSchemeGroup>(obj);
				this.MeasureSchemeGroups.Add(aObj.Id, aObj);
				return aObj;
			} else if (obj is DbMeasureSchemeGroupItem eSchemeItem) {
				// Works like list items: the scheme and its group are registered, the scheme is
				// appended to the group's MeasureSchemes, and the scheme is returned.
				var eObj1 = (ExternalMeasureScheme)this.UpdateObject(eSchemeItem.MeasureSchemeId);
				var aObj = (ExternalMeasureSchemeGroup)this.UpdateObject(eSchemeItem.MeasureSchemeGroupId);
				aObj.MeasureSchemes.Add(eObj1);
				return eObj1;
			} else if (type == typeof(DbMeasureSchemeList)) {
				var aObj = this.FromObject<ExternalMeasureSchemeList>(obj);
				this.MeasureSchemeLists.Add(aObj.Id, aObj);
				return aObj;
			} else if (obj is DbMeasureSchemeListItem eSchemeListItem) {
				// Works like the group-item branch, but for measure scheme lists.
				var eObj1 = (ExternalMeasureScheme)this.UpdateObject(eSchemeListItem.MeasureSchemeId);
				var aObj = (ExternalMeasureSchemeList)this.UpdateObject(eSchemeListItem.MeasureSchemeListId);
				aObj.MeasureSchemes.Add(eObj1);
				return eObj1;
			} else if (type == typeof(DbBalanceGroup)) {
				var aObj = this.FromObject<ExternalBalanceGroup>(obj);
				this.BalanceGroups.Add(aObj.Id, aObj);
				return aObj;
			} else if (obj is DbBalanceGroupItem eBalanceGroupItem) {
				// The parent group is registered first, then the item is built and attached to it.
				// Items are kept only in the group's Items list, which is why FindObject searches
				// by field values instead of by Id.
				var eObj1 = (ExternalBalanceGroup)this.UpdateObject(eBalanceGroupItem.ParentBalanceGroupId);
				var aObj1 = this.FromObject<ExternalBalanceGroupItem>(eBalanceGroupItem);
				aObj1.ParentBalanceGroup = eObj1;
				eObj1.Items.Add(aObj1);
				return aObj1;
			} else { 
				// Matches FindObject's exception for the same unsupported types.
				throw new ArgumentException("Неизвестный тип аргумента.");
			}
		}

		#region Static methods...
		/// <summary>
		/// Получить наименование файла определений.
		/// </summary>
		/// <returns>Результат.</returns>
		internal static string GetFileNameOfDefines() {
			// The defines file sits at the top level as "Defines.<ext>", where the extension comes
			// from VspGlobal.FileExtentions.ExternalData.
			return $"{FilePrefixDefines}.{VspGlobal.FileExtentions.ExternalData}";
		}
		/// <summary>
		/// Получить наименование файла таблицы ссылочного объекта.
		/// </summary>
		/// <param name="equipId">Идентификатор ссылочного объекта.</param>
		/// <param name="tableName">Имя таблицы ссылочного объекта.</param>
		/// <param name="pollDataType">Тип таблицы.</param>
		/// <param name="rowsPart">Часть таблицы или нуль, при равенстве нулю.</param>
		/// <returns>Результат.</returns>
		internal string GetFileNameOfEquipTable(int equipId, string tableName, PollDataTypeEnum pollDataType, int? rowsPart) {
			// When a file was read and VspCompareTo reports its version below XLastVersion, the
			// older naming without the poll data type is used. A null FileVersion skips this
			// branch and takes the current naming.
			if (this.FileVersion != null && this.FileVersion.VspCompareTo(Version.Parse(XLastVersion)) < 0) {
				// rowsPart is zero-based but the suffix is one-based: equipId 12, tableName "T"
				// and rowsPart 2 give "Tables/Equip(12)_T+P3.<ext>". A null rowsPart adds no "+P"
				// suffix.
				return $"{FilePrefixTables}/{FilePrefixEquip}({equipId})_{tableName}{(rowsPart.HasValue ? "+P" + (rowsPart.Value + 1).ToString() : "")}.{VspGlobal.FileExtentions.ExternalDataTable}";
			} else {
				if (pollDataType.HasAnyCurrent()) {
					// In the current naming, tables whose type HasAnyCurrent reports true get "_"
					// plus the enum's string form before the part suffix. Two current-type tables
					// of one equipment with the same tableName therefore stay in separate files.
					return $"{FilePrefixTables}/{FilePrefixEquip}({equipId})_{tableName}_{pollDataType}{(rowsPart.HasValue ? "+P" + (rowsPart.Value + 1).ToString() : "")}.{VspGlobal.FileExtentions.ExternalDataTable}";
				} else {
					// Types for which HasAnyCurrent is false keep the same name as the older
					// naming scheme.
					return $"{FilePrefixTables}/{FilePrefixEquip}({equipId})_{tableName}{(rowsPart.HasValue ? "+P" + (rowsPart.Value + 1).ToString() : "")}.{VspGlobal.FileExtentions.ExternalDataTable}";
				}
			}
		}
		#endregion

		/// <summary>
		/// Генерировать XML.
		/// </summary>
		/// <returns>Результат.</returns>
		internal XElement ToXml(ExternalWorkOptions options) {
			// The root always carries XLastVersion, so FromXml reading the output takes the
			// newest-version paths. The two row-count attributes are written back so part sizes
			// survive a save and load.
			var xObject = new XElement(XName);
			xObject.Add(new XAttribute("Version", XLastVersion));
			xObject.Add(new XAttribute("ProductVersion", VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2)));
			xObject.Add(new XAttribute("RowsAtPartArchive", this.RowsAtPartArchive));
			xObject.Add(new XAttribute("RowsAtPartCurrent", this.RowsAtPartCurrent));
			// Must run before any section is written, because the Equips, Addresses and
			// BalanceGroups sections use IsSaved to avoid duplicates and to emit referenced
			// objects ahead of the objects that refer to them.
			this.ClearSaved();
			// Each section follows the same pattern: only selected objects are written, and the
			// section element is added only when it received at least one child, so empty sections
			// never appear.
			if (this.SystemNodes.Count > 0) {
				var xItems = new XElement("SystemNodes");
				foreach (var info in this.SystemNodes.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.Modems.Count > 0) {
				var xItems = new XElement("Modems");
				foreach (var info in this.Modems.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.ModemPools.Count > 0) {
				var xItems = new XElement("ModemPools");
				foreach (var info in this.ModemPools.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.LoRaServers.Count > 0) {
				// The section name is spelled "LoraServers", which differs from the property name.
				// FromXml reads the same spelling, so the two must be changed together.
				var xItems = new XElement("LoraServers");
				foreach (var info in this.LoRaServers.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.SipAccounts.Count > 0) {
				var xItems = new XElement("SipAccounts");
				foreach (var info in this.SipAccounts.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.GroupConnections.Count > 0) {
				var xItems = new XElement("GroupConnections");
				foreach (var info in this.GroupConnections.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.EquipTypes.Count > 0) {
				var xItems = new XElement("EquipTypes");
				foreach (var info in this.EquipTypes.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.Equips.Count > 0) {
				var xItems = new XElement("Equips");
				foreach (var info in this.Equips.Values) {
					// Before writing an equipment, the walk follows its Equip reference chain and
					// writes each linked equipment first, as long as the link is non-null,
					// selected and not yet saved. For example, with A referring to B and B to C,
					// all selected, the output order is B, C, A. An unselected link stops the
					// walk, and IsSaved keeps any equipment from being written twice.
					if (info.IsSelected && !info.IsSaved) {
						var xEquip = info.Equip;
						while (xEquip != null && xEquip.IsSelected && !xEquip.IsSaved) {
							xItems.Add(xEquip.ToXml());
							xEquip.IsSaved = true;
							xEquip = xEquip.Equip;
						}
						xItems.Add(info.ToXml());
						info.IsSaved = true;
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.EquipLists.Count > 0) {
				var xItems = new XElement("EquipLists");
				foreach (var info in this.EquipLists.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.EquipTables.Count > 0) {
				var xItems = new XElement("EquipTables");
				foreach (var info in this.EquipTables.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.Addresses.Count > 0) {
				var xItems = new XElement("Addresses");
				foreach (var info in this.Addresses.Values) {
					// Addresses use the same chain walk as equipment, through the Address
					// reference, so a referenced address is written before the address that refers
					// to it.
					if (info.IsSelected && !info.IsSaved) {
						var xAddress = info.Address;
						while (xAddress != null && xAddress.IsSelected && !xAddress.IsSaved) {
							xItems.Add(xAddress.ToXml());
							xAddress.IsSaved = true;
							xAddress = xAddress.Address;
						}
						xItems.Add(info.ToXml());
						info.IsSaved = true;
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.Nodes.Count > 0) {
				var xItems = new XElement("Nodes");
				foreach (var info in this.Nodes.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.NodeEquips.Count > 0) {
				var xItems = new XElement("NodeEquips");
				foreach (var info in this.NodeEquips.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.Schemes.Count > 0) {
				var xItems = new XElement("Schemes");
				foreach (var info in this.Schemes.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.MeasureSchemes.Count > 0) {
				var xItems = new XElement("MeasureSchemes");
				foreach (var info in this.MeasureSchemes.Values) {
					if (info.IsSelected) {
						var xItem = info.ToXml();
						// Parameters are nested in a "Params" child of each scheme element, not
						// written as a top-level section. FromXml reads them back from that child.
						if (info.Params.Count > 0) {
							var xItem1 = new XElement("Params");
							foreach (var param in info.Params) {
								xItem1.Add(param.ToXml());
							}
							xItem.Add(xItem1);
						}
						xItems.Add(xItem);
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.MeasureSchemeGroups.Count > 0) {
				var xItems = new XElement("MeasureSchemeGroups");
				foreach (var info in this.MeasureSchemeGroups.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.MeasureSchemeLists.Count > 0) {
				var xItems = new XElement("MeasureSchemeLists");
				foreach (var info in this.MeasureSchemeLists.Values) {
					if (info.IsSelected) {
						xItems.Add(info.ToXml());
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			if (this.BalanceGroups.Count > 0) {
				var xItems = new XElement("BalanceGroups");
				foreach (var info in this.BalanceGroups.Values) {
					// For each selected, unsaved group, the groups it references are gathered
					// ahead of it. All of them are written in that order, skipping any already
					// saved. A referenced group is written even if it is not itself selected.
					if (info.IsSelected && !info.IsSaved) {
						var aUsedBalanceGroups = new List<ExternalBalanceGroup>();
						aUsedBalanceGroups.Add(info);
						// The list starts with the group itself, which lets the Contains check in
						// CollectChildBalanceGroups stop a group from being collected through its
						// own items.
						this.CollectChildBalanceGroups(aUsedBalanceGroups, info);
						foreach (var group in aUsedBalanceGroups) {
							if (!group.IsSaved) {
								xItems.Add(group.ToXml());
								group.IsSaved = true;
							}
						}
					}
				}
				if (xItems.HasElements) {
					xObject.Add(xItems);
				}
			}
			return xObject;
		}
		/// <summary>
		/// Сбор балансных групп опросов.
		/// </summary>
		/// <param name="resultList">Список с результатом.</param>
		/// <param name="balanceGroup">Балансная группа.</param>
		private void CollectChildBalanceGroups(List<ExternalBalanceGroup> resultList, ExternalBalanceGroup balanceGroup) {
			// Takes the distinct groups referenced by this group's items that are not already in
			// the result. Because of the Contains check, a reference cycle such as A to B to A
			// stops instead of recursing forever.
			var items = balanceGroup.Items.Where(
				c => c.BalanceGroupId != null &&
				!resultList.Contains(c.BalanceGroupId)).Select(
					c => c.BalanceGroupId).Distinct().ToArray();
			if (items.Length > 0) {
				// Inserting at the front places referenced groups before the groups that use them.
				// Starting from [A] where A refers to B and B to C, the list becomes [B, A], then
				// [C, B, A].
				resultList.InsertRange(0, items);
				foreach (var info in items) this.CollectChildBalanceGroups(resultList, info);
			}
		}

		#region Static methods...
		/// <summary>
		/// Получить экземпляр из Xml.
		/// </summary>
		/// <param name="owner">Владелец.</param>
		/// <param name="xObject">Объект.</param>
		/// <param name="dataClient">Клиент данных.</param>
		/// <returns>Экземпляр.</returns>
		public static ExternalData FromXml(ExternalConnectionBase owner, XElement xObject, VspClient dataClient) {
			// A missing Version attribute on the root throws a NullReferenceException when its
			// value is read below. Versions that VspCompareTo places above XLastVersion are
			// rejected with a UserException.
			if (xObject == null) {
				throw new ArgumentNullException(nameof(xObject));
			}
			// Two root element names are accepted: the current XName and an alternative one.
			var names = new List<string> { XName, "VspExternalData" };
			if (!names.Contains(xObject.Name.LocalName)) {
				throw new ArgumentException("xObject.Name");
			}
			XElement xItem;
			XAttribute xAttribute;
			var version = Version.Parse(xObject.Attribute("Version").Value);
			if (version.VspCompareTo(Version.Parse(XLastVersion)) > 0) {
				throw new UserException($"Данная версия файла ({version.ToString()}) не поддерживается. Для его открытия необходимо обновить Взлет СП.");
			}
			var vObject = new ExternalData(owner);
			vObject.FileVersion = version;
			// The archive part size falls back to an attribute named "RowsAtPart" when
			// "RowsAtPartArchive" is absent. Missing attributes leave the defaults of 3000 and
			// 20000, and a non-numeric value makes int.Parse throw.
			if ((xAttribute = xObject.Attribute("RowsAtPartArchive")) != null || (xAttribute = xObject.Attribute("RowsAtPart")) != null) {
				vObject.RowsAtPartArchive = int.Parse(xAttribute.Value);
			}
			if ((xAttribute = xObject.Attribute("RowsAtPartCurrent")) != null) {
				vObject.RowsAtPartCurrent = int.Parse(xAttribute.Value);
			}
			// Sections are read in dependency order: system nodes come first because the following
			// sections dereference info.SystemNode without a null check. Indexer assignment is
			// used, so a duplicate Id in the file replaces the earlier entry instead of throwing.
			if ((xItem = xObject.Element("SystemNodes")) != null) {
				foreach (var obj in xItem.Elements("SystemNode")) {
					var info = ExternalDataObject.FromXml<ExternalSystemNode>(vObject, obj);
					vObject.SystemNodes[info.Id] = info;
				}
			}
			if ((xItem = xObject.Element("ModemPools")) != null) {
				foreach (var obj in xItem.Elements("ModemPool")) {
					var info = ExternalDataObject.FromXml<ExternalModemPool>(vObject, obj);
					vObject.ModemPools[info.Id] = info;
					// Here the indexer can replace a duplicate, but the Add call still appends to
					// the system node's list. A repeated Id would therefore leave two pool objects
					// in that list.
					info.SystemNode.ModemPools.Add(info);
				}
			}
			if ((xItem = xObject.Element("Modems")) != null) {
				foreach (var obj in xItem.Elements("Modem")) {
					var info = ExternalDataObject.FromXml<ExternalModem>(vObject, obj);
					vObject.Modems[info.Id] = info;
					info.SystemNode.Modems.Add(info);
				}
			}
			if ((xItem = xObject.Element("LoraServers")) != null) {
				foreach (var obj in xItem.Elements("LoraServer")) {
					var info = ExternalDataObject.FromXml<ExternalLoRaServer>(vObject, obj);
					vObject.LoRaServers[info.Id] = info;
					info.SystemNode.LoRaServers.Add(info);
				}
			}
			if ((xItem = xObject.Element("SipAccounts")) != null) {
				foreach (var obj in xItem.Elements("SipAccount")) {
					var info = ExternalDataObject.FromXml<ExternalSipAccount>(vObject, obj);
					vObject.SipAccounts[info.Id] = info;
					info.SystemNode.SipAccounts.Add(info);
				}
			}
			if ((xItem = xObject.Element("GroupConnections")) != null) {
				foreach (var obj in xItem.Elements("GroupConnection")) {
					var info = ExternalDataObject.FromXml<ExternalGroupConnection>(vObject, obj);
					vObject.GroupConnections[info.Id] = info;
					info.SystemNode.GroupConnections.Add(info);
				}
			}
			// For version 1.0 the file holds no equipment types; they are loaded from the database
			// through a unit of work that the using block disposes.
			if (Version.Parse("1.0").VspCompareTo(version) == 0) {
				#region ...
				using (var uow = dataClient.CreateUnitOfWork(false)) {
					// Only system types with a positive Code are taken. Types whose Info is null
					// are skipped, and each kept type is re-keyed by its Code so equipment read
					// from the file can find it.
					foreach (var obj in uow.Query<DbEquipType>().Where(c => c.IsSystem && c.Code > 0)) {
						var info = ExternalDataObject.FromObject<ExternalEquipType>(vObject, obj);
						if (info.Info == null) continue;
						info.Id = (int)info.Code;
						vObject.EquipTypes.Add(info.Id, info);
					}
				}
				#endregion
			} else if (Version.Parse("1.1").VspCompareTo(version) <= 0) {
				#region ...
				// From 1.1 on, equipment types come from the file's own EquipTypes section.
				if ((xItem = xObject.Element("EquipTypes")) != null) {
					foreach (var obj in xItem.Elements("EquipType")) {
						var info = ExternalDataObject.FromXml<ExternalEquipType>(vObject, obj);
						vObject.EquipTypes[info.Id] = info;
					}
				}
				#endregion
			}
			if ((xItem = xObject.Element("Equips")) != null) {
				// Equipment elements are named with FilePrefixEquip, so that constant serves both
				// as an element name here and as part of table file names.
				foreach (var obj in xItem.Elements(FilePrefixEquip)) {
					var info = ExternalDataObject.FromXml<ExternalEquip>(vObject, obj);
					// Equipment whose type did not resolve is dropped entirely and is not added to
					// a group connection.
					if (info.EquipType != null) {
						vObject.Equips[info.Id] = info;
						info.GroupConnection?.Equips.Add(info);
					}
				}
			}
			if ((xItem = xObject.Element("EquipLists")) != null) {
				foreach (var obj in xItem.Elements("EquipList")) {
					var info = ExternalDataObject.FromXml<ExternalEquipList>(vObject, obj);
					vObject.EquipLists[info.Id] = info;
				}
			}
			if ((xItem = xObject.Element("EquipTables")) != null) {
				// Table definitions are collected into TempEquipTables, not EquipTables, and only
				// those attached to known equipment are kept.
				foreach (var obj in xItem.Elements("Equip.Table")) {
					var info = ExternalDataObject.FromXml<ExternalEquipTable>(vObject, obj);
					if (info.Equip != null) {
						vObject.TempEquipTables.Add(info);
					}
				}
				// For files VspCompareTo places below XLastVersion, a table whose PollDataType
				// combines several flag values is split into one definition per flag. This matches
				// the per-type file names used for current-type tables in the newest naming.
				if (version.VspCompareTo(Version.Parse(XLastVersion)) < 0) {
					if (vObject.TempEquipTables.Any(c => c.PollDataType.HasAnyCurrent())) {
						// The list holds every Id already used by the temporary tables, so each
						// generated copy gets an unused Id, and each new Id is added back to the
						// list.
						var iDynamicId = vObject.TempEquipTables.Select(c => c.Id).Distinct().ToList();
						var addConfigs = vObject.TempEquipTables.Where(c => c.PollDataType.HasAnyCurrent()).ToArray();
						foreach (var info in addConfigs) {
							var pollDataTypes = info.PollDataType.GetEnumUsedFlagValues().ToArray();
							if (pollDataTypes.Length > 1) {
								for (int i = 0; i < pollDataTypes.Length; i++) {
									if (i == 0) {
										// The first flag value stays on the original definition
										// with its original Id.
										info.PollDataType = pollDataTypes[i];
									} else {
										// Each further flag value gets a copy made by serializing
										// the original and reading it back, then a fresh Id and
										// that single flag value. The original was already
										// narrowed to the first flag, so the flag value is
										// overwritten on every copy.
										var item = ExternalDataObject.FromXml<ExternalEquipTable>(vObject, info.ToXml());
										item.Id = vObject.GetDynamicId(iDynamicId);
										item.PollDataType = pollDataTypes[i];
										vObject.TempEquipTables.Add(item);
										iDynamicId.Add(item.Id);
									}
								}
							}
						}
					}
				}
			}
			if ((xItem = xObject.Element("Addresses")) != null) {
				foreach (var obj in xItem.Elements("Address")) {
					var info = ExternalDataObject.FromXml<ExternalAddress>(vObject, obj);
					vObject.Addresses[info.Id] = info;
				}
			}
			if ((xItem = xObject.Element("Nodes")) != null) {
				foreach (var obj in xItem.Elements("Node")) {
					var info = ExternalDataObject.FromXml<ExternalNode>(vObject, obj);
					vObject.Nodes[info.Id] = info;
				}
			}
			// Files below 1.2 have no NodeEquips section, so node-equipment pairs are rebuilt from
			// the NodeId and EquipId attributes of measure scheme elements. The MeasureSchemes
			// section is read twice, here and again below.
			if (Version.Parse("1.2").VspCompareTo(version) > 0) {
				if ((xItem = xObject.Element("MeasureSchemes")) != null) {
					foreach (var obj in xItem.Elements("MeasureScheme")) {
						ExternalNode node = null;
						ExternalEquip equip = null;
						if ((xAttribute = obj.Attribute("NodeId")) != null) {
							// The Nodes indexer throws KeyNotFoundException if a scheme names a
							// node that was not read. An unknown equipment Id, by contrast, just
							// yields null.
							node = vObject.Nodes[int.Parse(xAttribute.Value)];
						}
						if ((xAttribute = obj.Attribute("EquipId")) != null && !vObject.Equips.TryGetValue(int.Parse(xAttribute.Value), out equip)) {
							equip = null;
						}
						if (node != null && equip != null) {
							var nodeEquip = vObject.NodeEquips.Values.FirstOrDefault(it => it.Node == node && it.Equip == equip);
							if (nodeEquip == null) {
								// Each distinct node and equipment pair is created once. Its Id
								// comes from GetDynamicId over the existing keys.
								nodeEquip = new ExternalNodeEquip() {
									Id = vObject.GetDynamicId(vObject.NodeEquips.Keys),
									Node = node,
									Equip = equip,
								};
								vObject.NodeEquips[nodeEquip.Id] = nodeEquip;
							}
						}
					}
				}
			} else if (Version.Parse("1.2").VspCompareTo(version) <= 0) {
				// From 1.2 on, the pairs are read directly, and pairs without resolved equipment
				// are dropped.
				if ((xItem = xObject.Element("NodeEquips")) != null) {
					foreach (var obj in xItem.Elements("NodeEquip")) {
						var info = ExternalDataObject.FromXml<ExternalNodeEquip>(vObject, obj);
						if (info.Equip != null) {
							vObject.NodeEquips[info.Id] = info;
						}
					}
				}
			}
			if ((xItem = xObject.Element("Schemes")) != null) {
				foreach (var obj in xItem.Elements("Scheme")) {
					var info = ExternalDataObject.FromXml<ExternalScheme>(vObject, obj);
					vObject.Schemes[info.Id] = info;
				}
			}
			if ((xItem = xObject.Element("MeasureSchemes")) != null) {
				foreach (var obj in xItem.Elements("MeasureScheme")) {
					var info = ExternalDataObject.FromXml<ExternalMeasureScheme>(vObject, obj);
					// For files below 1.2, each scheme is linked to the pair built earlier. This
					// is done only when the equipment has a type and the type has Info, so a
					// scheme can end up without a NodeEquip.
					if (Version.Parse("1.2").VspCompareTo(version) > 0) {
						ExternalNode node = null;
						ExternalEquip equip = null;
						ExternalNodeEquip nodeEquip = null;
						if ((xAttribute = obj.Attribute("NodeId")) != null) {
							node = vObject.Nodes[int.Parse(xAttribute.Value)];
						}
						if ((xAttribute = obj.Attribute("EquipId")) != null) {
							equip = vObject.Equips.TryGetValue(int.Parse(xAttribute.Value), out ExternalEquip value) ? value : null;
						}
						if (node != null && equip != null && equip.EquipType != null && equip.EquipType.Info != null) {
							nodeEquip = vObject.NodeEquips.Values.FirstOrDefault(it => it.Node == node && it.Equip == equip);
							if (nodeEquip != null) {
								info.NodeEquip = nodeEquip;
							}
						}
					}
					vObject.MeasureSchemes[info.Id] = info;
					#region Params...
					var xItem2 = obj.Element("Params");
					// Parameters are registered both in MeasureSchemeParams and in their scheme's
					// Params list, which ToXml uses to nest them again.
					if (xItem2 != null && obj.HasElements) {
						foreach (var xObject1 in xItem2.Elements("MeasureSchemeParam")) {
							var info1 = ExternalDataObject.FromXml<ExternalMeasureSchemeParam>(vObject, xObject1);
							vObject.MeasureSchemeParams[info1.Id] = info1;
							info.Params.Add(info1);
						}
					}
					#endregion
				}
			}
			if ((xItem = xObject.Element("MeasureSchemeGroups")) != null) {
				foreach (var obj in xItem.Elements("MeasureSchemeGroup")) {
					var info = ExternalDataObject.FromXml<ExternalMeasureSchemeGroup>(vObject, obj);
					vObject.MeasureSchemeGroups[info.Id] = info;
				}
			}
			if ((xItem = xObject.Element("MeasureSchemeLists")) != null) {
				foreach (var obj in xItem.Elements("MeasureSchemeList")) {
					var info = ExternalDataObject.FromXml<ExternalMeasureSchemeList>(vObject, obj);
					vObject.MeasureSchemeLists[info.Id] = info;
				}
			}
			// Groups are read last. Nothing here connects them into Items lists, so any linking
			// between groups happens inside ExternalDataObject.FromXml.
			if ((xItem = xObject.Element("BalanceGroups")) != null) {
				foreach (var obj in xItem.Elements("BalanceGroup")) {
					var info = ExternalDataObject.FromXml<ExternalBalanceGroup>(vObject, obj);
					vObject.BalanceGroups[info.Id] = info;
				}
			}
			return vObject;
		}
		/// <summary>
		/// Получить динамический Id.
		/// </summary>
		/// <param name="keyCollection">Коллекция ключей.</param>
		/// <returns>Id.</returns>
		internal int GetDynamicId(ICollection<int> keyCollection) {
			// Starts at the collection size plus one and moves up until it finds a free value.
			// Keys {1, 2, 5} give 4, and keys {1, 3, 4} give 5. With n keys, there is always a
			// free value no higher than 2n + 1.
			var result = keyCollection.Count + 1;
			while (keyCollection.Contains(result)) { result++; }
			return result;
		}
		#endregion
		#endregion
	}
}
