/*
 * Copies the objects selected in an external data set into a target, either a database or a zip
 * file, depending on the connection's source type. For a database it works through fixed stages in
 * dependency order: equipment types, modem pools, modems, LoRa servers, SIP accounts, equips,
 * group connections, equip lists, addresses, nodes, node equipment, schemes, measure schemes,
 * measure scheme groups and lists, and balance groups. Each stage finds or creates a record,
 * stores it in the external object's Tag and marks the object ErrorEnum.Ok. Later stages read
 * those Tags to link records, so reordering the stages breaks the links. For a file it clears the
 * zip and writes the whole external data set as one XML defines entry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;
using ObvaTo.Data;
using ObvaTo.Services;
using Newtonsoft.Json.Linq;
using System.IO;
using ObvaTo.External.GallezaDispatcher;
using Ionic.Zip;

namespace ObvaTo.External.ObvaTo4
{
	public partial class ExternalConnectionObvaTo4 : ExternalConnection<ExternalConnectionSettingsObvaTo4>
	{
		public override void SaveDefines(ExternalWork work)
		{
			switch (ConnectionSettings.SourceType)
			{
				case ObvaTo4SourceTypeEnum.Database:
					{
						// New modem pools, modems, LoRa servers, SIP accounts and group
						// connections are attached to this node, and pools, modems, LoRa servers
						// and SIP accounts are also looked up on it. It is the work's explicit
						// node when one is given, otherwise the default node of the requesting
						// user.
						DbSystemNode dbSystemNodeForNewEquips = null;
						if (work.SystemNodeId != null)
						{
							dbSystemNodeForNewEquips = session.SessionSpDef.GetObjectByKey<DbSystemNode>(work.SystemNodeId);
						}
						else
						{
							DbUser user = session.SessionSpDef.GetObjectByKey<DbUser>(work.Client.UserId);
							dbSystemNodeForNewEquips = SystemNodeHelper.GetDefaultSystemNode(user, SetupComponent.Server);
						}

						//Выделение объектов SelectedObjects
						var balanceGroups = work.SelectedObjects.OfType<ExternalBalanceGroup>().ToList();
						var equipLists = work.SelectedObjects.OfType<ExternalEquipList>().ToList();
						var measureSchemeGroups = work.SelectedObjects.OfType<ExternalMeasureSchemeGroup>().ToList();
						var measureSchemeLists = work.SelectedObjects.OfType<ExternalMeasureSchemeList>().ToList();
						var groupConnections = work.SelectedObjects.OfType<ExternalGroupConnection>().ToList();
						// The set holds equips without a parent Equip first, and then the rest
						// ordered so that parentless ones come first (false sorts before true). A
						// child links to its parent at 227 only if the parent's Tag already holds
						// a DbEquip, which requires the parent to be processed before the child.
						var equips = work.SelectedObjects.OfType<ExternalEquip>().Where(c => c.Equip == null).ToHashSet();
						equips.AddRange(work.SelectedObjects.OfType<ExternalEquip>().OrderBy(c => c.Equip != null));

						//Оборудование -> Типы приборов
						foreach (var exEquipType in work.SelectedObjects.OfType<ExternalEquipType>())
						{
							// Equipment types are matched by GUID, compared case-insensitively in
							// "D" form, and then by Code when Code is non-zero. A system type with
							// no match throws, because only non-system types may be created. A
							// type that was found but has an empty external GUID gets the database
							// GUID copied back.
							var dbEquipType = session.SessionSpDef.Query<DbEquipType>().FirstOrDefault(c => c.Guid.ToLower() == exEquipType.Guid.ToString("D").ToLower());
							if (dbEquipType == null && exEquipType.Code != 0)
							{
								int equipTypeCode = (int)exEquipType.Code;
								dbEquipType = session.SessionSpDef.Query<DbEquipType>().FirstOrDefault(c => c.Code == equipTypeCode);
							}
							if (dbEquipType == null)
							{
								if (!exEquipType.IsSystem)
								{
									dbEquipType = new DbEquipType(session.SessionSpDef)
									{
										Name = exEquipType.Name,
										IsSystem = exEquipType.IsSystem,
										Code = (int)exEquipType.Code,
										Guid = exEquipType.Guid.ToString("D"),
										CheckingInterval = exEquipType.CheckingInterval,
										IsTemperatureSensor = exEquipType.IsTemperatureSensor,
										IsPressureSensor = exEquipType.IsPressureSensor,
										IsExpenseVolumeSensor = exEquipType.IsExpenseVolumeSensor,
										IsExpenseWeightSensor = exEquipType.IsExpenseWeightSensor
									};
								}
								else
								{
									throw new Exception("Неизвестный тип прибора");
								}
							}
							else if (exEquipType.Guid == Guid.Empty)
							{
								exEquipType.Guid = Guid.Parse(dbEquipType.Guid);
							}

							// The equip stage casts this Tag to DbEquipType, so every equip's type
							// must be handled here first.
							exEquipType.Tag = dbEquipType;
							exEquipType.Error = ErrorEnum.Ok;
						}

						//Оборудование -> Пулы модемов
						foreach (var exModemPool in work.SelectedObjects.OfType<ExternalModemPool>())
						{
							// Pools are matched by node and exact name. An existing pool is reused
							// as is and its fields are not overwritten.
							var dbModemPool = session.SessionSpDef.Query<DbModemPool>().FirstOrDefault(c => c.SystemNodeId == dbSystemNodeForNewEquips && c.Name == exModemPool.Name);
							if (dbModemPool == null)
							{
								dbModemPool = new DbModemPool(session.SessionSpDef);
								dbModemPool.SystemNodeId = dbSystemNodeForNewEquips;
								dbModemPool.Name = exModemPool.Name;
							}

							exModemPool.Tag = dbModemPool;
							exModemPool.Error = ErrorEnum.Ok;
						}

						//Оборудование -> Модемы
						foreach (var exModem in work.SelectedObjects.OfType<ExternalModem>())
						{
							// Modems are matched by node and exact name. Only a newly created
							// modem gets the remaining fields below, including its pool taken from
							// the pool stage's Tag.
							var dbModem = session.SessionSpDef.Query<DbModem>().FirstOrDefault(c => c.SystemNodeId == dbSystemNodeForNewEquips && c.Name == exModem.Name);
							if (dbModem == null)
							{
								dbModem = new DbModem(session.SessionSpDef);
								dbModem.SystemNodeId = dbSystemNodeForNewEquips;
								if (exModem.ModemPool != null)
								{
									dbModem.ModemPoolId = (DbModemPool)exModem.ModemPool.Tag;
								}
								dbModem.Name = exModem.Name;
								dbModem.ComPortName = exModem.ComPortName;
								dbModem.ComSpeeds = exModem.ComSpeeds;
								dbModem.ModemInitString = exModem.ModemInitString;
							}

							exModem.Tag = dbModem;
							exModem.Error = ErrorEnum.Ok;
						}

						//Оборудование -> LoRa серверы
						foreach (var exLoRaServer in work.SelectedObjects.OfType<ExternalLoRaServer>())
						{
							// LoRa servers are matched by node and name. For new servers the
							// password and token pass through CryptHelper before storage.
							var dbLoRaServer = session.SessionSpDef.Query<DbLoRaServer>().FirstOrDefault(c => c.SystemNodeId == dbSystemNodeForNewEquips && c.Name == exLoRaServer.Name);
							if (dbLoRaServer == null)
							{
								dbLoRaServer = new DbLoRaServer(session.SessionSpDef);
								dbLoRaServer.SystemNodeId = dbSystemNodeForNewEquips;
								dbLoRaServer.Name = exLoRaServer.Name;
								dbLoRaServer.NetworkAddress = exLoRaServer.NetworkAddress;
								dbLoRaServer.NetworkPort = exLoRaServer.NetworkPort;
								dbLoRaServer.UserName = exLoRaServer.UserName;
								dbLoRaServer.Password = CryptHelper.CryptStringToStringUTF8(exLoRaServer.Password, false, false);
								dbLoRaServer.Token = CryptHelper.CryptStringToStringUTF8(exLoRaServer.Token, false, false);
								dbLoRaServer.Note = exLoRaServer.Note;
							}

							exLoRaServer.Tag = dbLoRaServer;
							exLoRaServer.Error = ErrorEnum.Ok;
						}

						//Оборудование -> SIP аккаунты
						foreach (var exSipAccount in work.SelectedObjects.OfType<ExternalSipAccount>())
						{
							// SIP accounts follow the same find-by-node-and-name pattern. Only new
							// accounts are filled, and the password goes through CryptHelper.
							var dbSipAccount = session.SessionSpDef.Query<DbSipAccount>().FirstOrDefault(c => c.SystemNodeId == dbSystemNodeForNewEquips && c.Name == exSipAccount.Name);
							if (dbSipAccount == null)
							{
								dbSipAccount = new DbSipAccount(session.SessionSpDef);
								dbSipAccount.SystemNodeId = dbSystemNodeForNewEquips;
								dbSipAccount.Name = exSipAccount.Name;
								dbSipAccount.RegistrarServer = exSipAccount.RegistrarServer;
								dbSipAccount.StunServer = exSipAccount.StunServer;
								dbSipAccount.Domain = exSipAccount.Domain;
								dbSipAccount.UserName = exSipAccount.UserName;
								dbSipAccount.AuthenticationName = exSipAccount.AuthenticationName;
								dbSipAccount.Password = CryptHelper.CryptStringToStringUTF8(exSipAccount.Password, false, false);
								dbSipAccount.CountThread = exSipAccount.CountThread;
								dbSipAccount.Protocol = exSipAccount.Protocol;
							}

							exSipAccount.Tag = dbSipAccount;
							exSipAccount.Error = ErrorEnum.Ok;
						}

						//Приборы
						foreach (var exEquip in equips)
						{
							// Equips whose Error is already non-negative were handled earlier and
							// are skipped.
							if (exEquip.Error >= 0)
							{
								continue;
							}

							DbGroupConnection dbGroupConnection = null;
							DbEquip dbEquip = null;
							DbSystemNode dbNodeOfGroupConnection = null;

							//1-й этап: Прибор
							dbEquip = FindEquip(session.SessionSpDef.Query<DbEquip>(), exEquip);
							dbGroupConnection = null;
							dbNodeOfGroupConnection = null;
							if (dbEquip == null)
							{ //Если определить прибор нельзя, то создаём прибор-заготовку для заполнения информацией
								dbEquip = new DbEquip(session.SessionSpDef);
								dbEquip.EquipTypeId = (DbEquipType)exEquip.EquipType.Tag;
								dbEquip.Name = exEquip.Name;
								dbEquip.Note = exEquip.Note;
								dbEquip.Properties = exEquip.Properties;
								dbEquip.AutoGetUnits = exEquip.AutoGetUnits;
								dbEquip.SerialNumber = exEquip.SerialNumber;
								dbEquip.Password = exEquip.Password;

								dbEquip.UserIdLastEdit = session.SessionSpDef.GetObjectByKey<DbUser>(work.Client.UserId, true);
								DateTime now = session.SessionSpDef.GetSystemTimeUtc();
								// Creation and edit times fall back to the server's UTC time when
								// the external object does not carry them.
								dbEquip.TimeCreateUtc = exEquip.TimeCreateUtc ?? now;
								dbEquip.TimeLastEditUtc = exEquip.TimeLastEditUtc ?? now;
							}
							// A group connection already on the database equip takes priority. The
							// external connection and its bus, protocol, parity, stop bits and
							// retry values are applied only when the database equip has none.
							if (dbEquip.GroupConnectionId != null)
							{
								dbGroupConnection = dbEquip.GroupConnectionId;
								dbNodeOfGroupConnection = dbGroupConnection.SystemNodeId;
							}
							else if (exEquip.GroupConnection != null)
							{
								// A connection saved earlier, either by another equip or by this
								// stage, already carries a DbGroupConnection in its Tag and is
								// reused. Otherwise SaveGroupConnection produces one on the node
								// for new equips.
								if (exEquip.GroupConnection.Tag is DbGroupConnection)
								{
									dbGroupConnection = (DbGroupConnection)exEquip.GroupConnection.Tag;
									dbNodeOfGroupConnection = dbGroupConnection.SystemNodeId;
								}
								else
								{
									dbGroupConnection = SaveGroupConnection(exEquip.GroupConnection, dbSystemNodeForNewEquips);
									dbNodeOfGroupConnection = dbGroupConnection.SystemNodeId;
								}

								dbEquip.GroupConnectionId = dbGroupConnection;
								dbEquip.BusAddress = exEquip.BusAddress;
								dbEquip.Protocol = exEquip.Protocol;
								dbEquip.Parity = exEquip.Parity;
								dbEquip.StopBits = exEquip.StopBits;
								dbEquip.Retry = exEquip.Retry;
								if (exEquip.Equip != null)
								{
									if (exEquip.Equip.Tag is DbEquip)
									{
										dbEquip.EquipId = (DbEquip)exEquip.Equip.Tag;
									}
								}
							}
							// UpdateEquipIfNeed may change the equip. The editing user is stamped
							// only when the session reports that the object has pending changes to
							// save.
							UpdateEquipIfNeed(dbEquip, exEquip);
							// Если обновление или создание, проставляем пользователя изменившего данные
							if (session.SessionSpDef.IsObjectToSave(dbEquip))
							{
								dbEquip.UserIdLastEdit = session.SessionSpDef.GetObjectByKey<DbUser>(work.Client.UserId, true);
							}
							// Committing here writes the equip before its Id is passed to
							// SaveEquipSettings in stage 2. It also makes the count query at 244
							// see the new link.
							session.SessionSpDef.CommitChanges();

							exEquip.Tag = dbEquip;
							if (dbGroupConnection != null)
							{
								// A connection flagged as alone is switched to shared once more
								// than one equip in the database references it.
								if (dbGroupConnection.IsAlone == true && session.SessionSpDef.Query<DbEquip>().Where(c => c.GroupConnectionId == dbGroupConnection).Count() > 1)
								{
									dbGroupConnection.IsAlone = false;
									session.SessionSpDef.CommitChanges();
								}
								// Tagging the external connection here lets later equips reuse it
								// at 208 and makes the group connection stage at 328 skip it.
								if (exEquip.GroupConnection != null && exEquip.GroupConnection.Tag == null)
								{
									exEquip.GroupConnection.Tag = dbGroupConnection;
									exEquip.GroupConnection.SystemNode.Tag = dbNodeOfGroupConnection;
								}
								if (exEquip.GroupConnection != null && exEquip.GroupConnection.Error < 0)
								{
									exEquip.GroupConnection.Error = ErrorEnum.Ok;
								}
							}

							//2-й этап: Настройки прибора
							if (exEquip.EquipSettings.Count > 0)
							{
								List<EquipSettingsInfo> dbEquipSettings = EquipSettingsInfo.LoadEquipSettings(dbEquip);
								foreach (EquipSettingsInfo exEquipSettings in exEquip.EquipSettings)
								{
									//Запись настроек прибора происходит только если необходимо
									// для начала проверяем что есть параметры которые не по умолчанию
									if (exEquipSettings.TimeStart == DateTime.MinValue
										|| (exEquipSettings.TimeStart == EquipSettingsInfo.EquipSettingDefaultTime
										&& dbEquipSettings.Any(c => c.TimeStart != EquipSettingsInfo.EquipSettingDefaultTime)))
										continue;

									EquipSettingsInfo.SaveEquipSettings(session.SessionSpDef, dbEquip.Id, exEquip.EquipType.Info, exEquipSettings, exEquipSettings.TimeStart);
								}
							}
							session.SessionSpDef.CommitChanges();

							//3-й этап: Назначения приборов
							if (exEquip.EquipAssigns.Count > 0)
							{
								foreach (var exEquipAssign in exEquip.EquipAssigns)
								{
									// Assignments are matched by equip and exact TimeStart. Their
									// fields are then matched by name among that assignment's
									// existing fields.
									var dbEquipAssign = session.SessionSpDef.Query<DbEquipAssign>().FirstOrDefault(c => c.EquipId == dbEquip && c.TimeStart == exEquipAssign.TimeStart);
									if (dbEquipAssign == null)
									{
										dbEquipAssign = new DbEquipAssign(session.SessionSpDef);
										dbEquipAssign.EquipId = dbEquip;
										dbEquipAssign.TimeStart = exEquipAssign.TimeStart;
									}
									if (exEquipAssign.EquipAssignFields.Count > 0)
									{
										var dbEquipAssignFields = session.SessionSpDef.Query<DbEquipAssignField>().Where(c => c.EquipAssignId == dbEquipAssign).ToArray();
										foreach (var exEquipAssignField in exEquipAssign.EquipAssignFields)
										{
											var dbEquipAssignField = dbEquipAssignFields.FirstOrDefault(c => c.Name == exEquipAssignField.Name);
											if (dbEquipAssignField == null)
											{
												dbEquipAssignField = new DbEquipAssignField(session.SessionSpDef);
												dbEquipAssignField.EquipAssignId = dbEquipAssign;
												dbEquipAssignField.Name = exEquipAssignField.Name;
											}
											// A null TotalCounter in the external field leaves any
											// stored counter unchanged.
											if (exEquipAssignField.TotalCounter != null)
											{
												dbEquipAssignField.TotalCounter = exEquipAssignField.TotalCounter;
											}
										}
									}
								}
							}

							//4-й этап: Обновление облекченных полей
							if (dbEquip.EquipTypeId.IsExpenseVolumeSensor && !string.IsNullOrEmpty(exEquip.ImpulseWeight))
							{
								var properties = new EquipPropertiesExpVolumeSensorSettings(dbEquip);
								properties.Load(session.SessionSpDef);
								properties.ImpulseWeight = exEquip.ImpulseWeight;
								properties.Save(session.SessionSpDef);
							}

							session.SessionSpDef.CommitChanges();

							exEquip.Error = ErrorEnum.Ok;
						}

						//Оборудование -> Группы связей
						foreach (var groupConnection in groupConnections)
						{
							// Connections already tagged during the equip stage are not saved a
							// second time.
							if (groupConnection.Error >= 0 || groupConnection.Tag != null)
								continue;

							var dbGroupConnection = SaveGroupConnection(groupConnection, dbSystemNodeForNewEquips);
							session.SessionSpDef.CommitChanges();

							groupConnection.Tag = dbGroupConnection;
							groupConnection.Error = ErrorEnum.Ok;
						}

						//Оборудование -> Списки приборов
						if (equipLists.Count > 0)
						{
							foreach (var exEquipList in equipLists)
							{
								if (exEquipList.Error >= 0)
									continue;

								// Lists are matched by name, compared lower-cased with the Russian
								// culture.
								var dbEquipList = session.SessionSpDef.Query<DbEquipList>().FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == exEquipList.Name.ToLower(VspGlobal.CultureRu));
								DbEquipListItem[] dbEquipListItems = null;
								if (dbEquipList == null)
								{
									dbEquipList = new DbEquipList(session.SessionSpDef);
									dbEquipList.Name = exEquipList.Name;
								}
								else
								{
									dbEquipListItems = session.SessionSpDef.Query<DbEquipListItem>().Where(c => c.EquipListId == dbEquipList).ToArray();
								}
								foreach (var exEquip in exEquipList.Equips)
								{
									// Only equips that ended with ErrorEnum.Ok and a DbEquip Tag
									// are added. Items already in the list stay, and none are
									// removed.
									if (exEquip.Error == ErrorEnum.Ok
										&& exEquip.Tag is DbEquip dbEquip)
									{
										//Создавать записи, если их нет
										if (dbEquipListItems == null || !dbEquipListItems.Any(c => c.EquipId == dbEquip))
										{
											var dbEquipListItem = new DbEquipListItem(session.SessionSpDef)
											{
												EquipListId = dbEquipList,
												EquipId = dbEquip
											};
										}
									}
								}
								exEquipList.Tag = dbEquipList;
								exEquipList.Error = ErrorEnum.Ok;
							}
							session.SessionSpDef.CommitChanges();
						}

						//Оборудование -> Адреса
						{
							var addresses = work.SelectedObjects.OfType<ExternalAddress>().ToList();
							if (addresses.Count > 0)
							{
								// All database addresses are loaded once into one set, and that
								// set is shared by every SaveAddress call.
								var dbAddresses = session.SessionSpDef.Query<DbAddress>().ToHashSet();
								foreach (var exAddress in addresses)
								{
									if (exAddress.Error >= 0)
										continue;

									SaveAddress(ref dbAddresses, exAddress);
								}
								session.SessionSpDef.CommitChanges();
							}
						}

						//Оборудование -> Узлы
						{
							var nodes = work.SelectedObjects.OfType<ExternalNode>().ToList();
							if (nodes.Count > 0)
							{
								foreach (var exNode in nodes)
								{
									if (exNode.Error >= 0)
										continue;

									DbAddress dbAddressOfNode = null;
									if (exNode.Address != null)
									{
										// A node whose address was not saved successfully is
										// skipped and stays unresolved. A node without an address
										// is matched and created with a null AddressId.
										if (exNode.Address.Error != ErrorEnum.Ok
											|| exNode.Address.Tag == null)
										{
											continue;
										}
										dbAddressOfNode = (DbAddress)exNode.Address.Tag;
									}

									// Nodes are matched by address and by name, compared
									// lower-cased with the Russian culture. An existing node is
									// reused without updating its fields.
									var node = session.SessionSpDef.Query<DbNode>().FirstOrDefault(c => c.AddressId == dbAddressOfNode && c.Name.ToLower(VspGlobal.CultureRu) == exNode.Name.ToLower(VspGlobal.CultureRu));
									if (node == null)
									{
										node = new DbNode(session.SessionSpDef)
										{
											AddressId = dbAddressOfNode,
											Type = exNode.Type,
											Name = exNode.Name,
											Note = exNode.Note
										};
									}
									exNode.Tag = node;
									exNode.Error = ErrorEnum.Ok;
								}
								session.SessionSpDef.CommitChanges();
							}
						}

						//Оборудование -> Прочее оборудование в узлах
						{
							var nodeEquips = work.SelectedObjects.OfType<ExternalNodeEquip>().ToList();
							if (nodeEquips.Count > 0)
							{
								foreach (var nodeEquip in nodeEquips)
								{
									// A node equipment entry is skipped when its own Error is
									// non-negative, or when its node or equip has a positive Error
									// or no Tag.
									if (nodeEquip.Error >= 0 || nodeEquip.Node.Error > 0 || nodeEquip.Node.Tag == null || nodeEquip.Equip.Error > 0 || nodeEquip.Equip.Tag == null)
										continue;

									var node = (DbNode)nodeEquip.Node.Tag;
									var equip = (DbEquip)nodeEquip.Equip.Tag;
									// The pair of node and equip identifies the link, so an
									// existing link is reused and a duplicate is never inserted.
									var dbNodeEquip = session.SessionSpDef.Query<DbNodeEquip>().FirstOrDefault(it => it.NodeId == node && it.EquipId == equip);
									if (dbNodeEquip == null)
									{
										dbNodeEquip = new DbNodeEquip(session.SessionSpDef)
										{
											NodeId = node,
											EquipId = equip
										};
									}

									nodeEquip.Tag = dbNodeEquip;
									nodeEquip.Error = ErrorEnum.Ok;
								}
								session.SessionSpDef.CommitChanges();
							}
						}

						//Оборудование -> Схемы -> Определить схемы
						var schemes = work.SelectedObjects.OfType<ExternalScheme>().ToList();
						if (schemes.Count > 0)
						{
							foreach (var exScheme in schemes)
							{
								if (exScheme.Error < 0 && exScheme.SchemeInfo != null)
								{
									DbScheme dbScheme = null;
									// Schemes with a GUID are resolved through SchemeHelper.
									// Otherwise they are matched against non-system schemes by
									// case-insensitive name. A new scheme has its content written
									// through SchemeInfo.Save into a database file store.
									if (exScheme.SchemeInfo.Guid != Guid.Empty)
									{
										dbScheme = SchemeHelper.GetScheme(session.SessionSpDef, exScheme.SchemeInfo.Guid);
									}
									else
									{
										dbScheme = session.SessionSpDef.Query<DbScheme>().FirstOrDefault(it => !it.IsSystem && it.Name.ToLower() == exScheme.SchemeInfo.Name.ToLower());
									}
									if (dbScheme == null)
									{
										dbScheme = new DbScheme(session.SessionSpDef);
										exScheme.SchemeInfo.Save(FileStore.FromDatabase(dbScheme));
									}
									exScheme.Tag = dbScheme;
									exScheme.Error = ErrorEnum.Ok;
								}
							}
							session.SessionSpDef.CommitChanges();
						}

						//Оборудование -> Схемы -> Определить схемы 2
						if (dataClient != null)
							dataClient.Dispose();
						var replaceMeasureSchemeById = false;
						if (work.ExternalData.Owner is ExternalConnectionGallezaDispatcher)
						{
							replaceMeasureSchemeById = work.Options.ReplaceMeasureSchemeById;
							dataClient = work.Client.CreateDataClient(default(DataLayerTypeEnum), work.CancellationToken);
						}

						//Оборудование -> Точки учета
						var exMeasureSchemes = work.SelectedObjects.OfType<ExternalMeasureScheme>().ToHashSet();
						if (exMeasureSchemes.Count > 0)
						{
							DbMeasureScheme dbMeasureScheme = null;

							{
								var dbMeasureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().ToHashSet();

								var exMeasureSchemesCheck = new List<ExternalMeasureScheme>();
								foreach (var exMeasureScheme in exMeasureSchemes)
								{
									// A measure scheme is eligible only if its own Error is
									// negative and both its scheme and node have Error zero and a
									// Tag.
									if (exMeasureScheme.Error < 0
										&& exMeasureScheme.Scheme != null && exMeasureScheme.Scheme.Error == 0 && exMeasureScheme.Scheme.Tag != null
										&& exMeasureScheme.Node != null && exMeasureScheme.Node.Error == 0 && exMeasureScheme.Node.Tag != null
										)
									{
										exMeasureSchemesCheck.Add(exMeasureScheme);
									}
								}

								var exMeasureSchemesToCreateWithId = new HashSet<ExternalMeasureScheme>();
								// In replace-by-Id mode, database measure schemes are matched by
								// Id. Missing ones are inserted with the external Id through a
								// separate session on the data client.
								if (replaceMeasureSchemeById)
								{
									foreach (var exMeasureScheme in exMeasureSchemesCheck)
									{
										dbMeasureScheme = dbMeasureSchemes.FirstOrDefault(c => c.Id == exMeasureScheme.Id);
										if (dbMeasureScheme != null)
										{
											exMeasureScheme.Tag = dbMeasureScheme;
										}
										else
										{
											exMeasureSchemesToCreateWithId.Add(exMeasureScheme);
										}
									}
									if (exMeasureSchemesToCreateWithId.Count > 0)
									{
										using (var dl = dataClient.CreateDataLayerSpDef())
										using (var sessionSpDef = new Session(dl))
										{
											foreach (var exMeasureSchemeToCreate in exMeasureSchemesToCreateWithId)
											{
												// CreateMeasureSchemeName receives the current set
												// of measure schemes. Adding each created record to
												// that set at 555 keeps it up to date for later
												// names.
												var dbMeasureSchemeToCreate = CreateMeasureScheme(sessionSpDef, exMeasureSchemeToCreate, CreateMeasureSchemeName(dbMeasureSchemes, exMeasureSchemeToCreate));
												dbMeasureSchemeToCreate.Id = exMeasureSchemeToCreate.Id;
												sessionSpDef.MakeInsertWithId(dbMeasureSchemeToCreate);
												// The record inserted through the other session is
												// re-read into the main session. If it cannot be
												// found there, the Id did not carry over and the
												// whole save aborts.
												dbMeasureScheme = session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(exMeasureSchemeToCreate.Id, true);
												if (dbMeasureScheme == null)
												{
													exMeasureSchemeToCreate.Error = ErrorEnum.ExternalDbUnknownException;
													throw new InvalidOperationException("Не удалось синхронизировать ключ точки учета.");
												}
												dbMeasureSchemes.Add(dbMeasureScheme);
												exMeasureSchemeToCreate.Tag = dbMeasureScheme;
												exMeasureSchemeToCreate.Error = ErrorEnum.Ok;
											}
										}
									}
								}

								int countSavedObject = 0;
								foreach (var exMeasureScheme in exMeasureSchemesCheck)
								{
									if (exMeasureScheme.Error >= 0)
										continue;

									DbNodeEquip dbNodeEquip = (DbNodeEquip)exMeasureScheme.NodeEquip?.Tag;
									if (replaceMeasureSchemeById)
									{
										dbMeasureScheme = (DbMeasureScheme)exMeasureScheme.Tag;
									}
									else
									{
										// Outside replace-by-Id mode, a match needs the same node,
										// scheme, node equipment, equip system number and
										// TimeStart.
										dbMeasureScheme = dbMeasureSchemes.FirstOrDefault(c => c.NodeId == (DbNode)exMeasureScheme.Node.Tag
										&& c.SchemeId == (DbScheme)exMeasureScheme.Scheme.Tag
										&& c.NodeEquipId == dbNodeEquip
										&& c.EquipSystemNumber == exMeasureScheme.EquipSystemNumber
										&& c.TimeStart == exMeasureScheme.TimeStart);
									}
									// In replace-by-Id mode every eligible measure scheme is
									// rewritten. Otherwise only newly created ones receive the
									// fields below, and matched ones keep their stored values.
									if (dbMeasureScheme == null || replaceMeasureSchemeById)
									{
										if (dbMeasureScheme == null)
										{
											if (replaceMeasureSchemeById)
											{
												exMeasureScheme.Error = ErrorEnum.ExternalDbUnknownException;
												throw new InvalidOperationException("Не удалось синхронизировать ключ точки учета.");
											}
											dbMeasureScheme = new DbMeasureScheme(session.SessionSpDef);
										}
										var measureSchemeName = CreateMeasureSchemeName(dbMeasureSchemes, exMeasureScheme);
										dbMeasureScheme.NodeId = (DbNode)exMeasureScheme.Node.Tag;
										dbMeasureScheme.NodeEquipId = dbNodeEquip;
										dbMeasureScheme.SchemeId = (DbScheme)exMeasureScheme.Scheme.Tag;
										dbMeasureScheme.Name = measureSchemeName;
										dbMeasureScheme.Note = exMeasureScheme.Note;
										dbMeasureScheme.Events = exMeasureScheme.Events;
										dbMeasureScheme.TimeStart = exMeasureScheme.TimeStart;
										dbMeasureScheme.TimeEnd = exMeasureScheme.TimeEnd;
										dbMeasureScheme.IsExclude = exMeasureScheme.IsExclude;
										dbMeasureScheme.IsWorkInSummer = exMeasureScheme.IsWorkInSummer;
										dbMeasureScheme.IsWorkInWinter = exMeasureScheme.IsWorkInWinter;
										dbMeasureScheme.EquipSystemNumber = exMeasureScheme.EquipSystemNumber;

										dbMeasureScheme.UserIdLastEdit = session.SessionSpDef.GetObjectByKey<DbUser>(work.Client.UserId, true);
										exMeasureScheme.AnalysisSettingsTuple?.ToDb(dbMeasureScheme);
										var now = session.SessionSpDef.GetSystemTimeUtc();
										dbMeasureScheme.TimeCreateUtc = exMeasureScheme.TimeCreateUtc ?? now;
										dbMeasureScheme.TimeLastEditUtc = exMeasureScheme.TimeLastEditUtc ?? now;

										// New records join the set so that later lookups and name
										// generation in this loop see them.
										if (session.SessionSpDef.IsNewObject(dbMeasureScheme))
											dbMeasureSchemes.Add(dbMeasureScheme);

										// Every stored parameter that is matched is removed from
										// this dictionary, and whatever remains is deleted after
										// the loop. For example, three stored parameters and two
										// matching external ones leave one to delete.
										var dbMeasureSchemeParamOfMsDic = session.SessionSpDef.Query<DbMeasureSchemeParam>()
											.Where(c => c.MeasureSchemeId == dbMeasureScheme).ToDictionary(c => c.Id, c => c);

										var dbSchemeChannels = session.SessionSpDef.Query<DbSchemeChannel>().Where(c => c.SchemeId == dbMeasureScheme.SchemeId).ToArray();
										foreach (var exMeasureSchemeParam in exMeasureScheme.Params)
										{
											DbSchemeChannel dbSchemeChannel = null;
											if (exMeasureSchemeParam.SchemeParam.ChannelKey != null)
											{
												// A channel is matched by type, number and exclusion
												// flag. When none matches, the parameter is skipped
												// and the measure scheme's Error is set, so the
												// check at 659 no longer marks it Ok.
												dbSchemeChannel = dbSchemeChannels.FirstOrDefault(it => it.ChannelType == (int)exMeasureSchemeParam.SchemeParam.ChannelKey.ChannelType && it.Number == exMeasureSchemeParam.SchemeParam.ChannelKey.Number && exMeasureSchemeParam.SchemeParam.ChannelKey.IsExclude == it.IsExclude);
												if (dbSchemeChannel == null)
												{
													exMeasureScheme.Error = ErrorEnum.ExternalNotFoundMeasureSchemeParamChannel;
													continue;
												}
											}

											// A parameter is identified by its channel, which may
											// be null, together with its common parameter type.
											var dbMeasureSchemeParam = dbMeasureSchemeParamOfMsDic.Values.FirstOrDefault(c => c.SchemeChannelId == dbSchemeChannel && c.CommonParam == (int)exMeasureSchemeParam.SchemeParam.CommonParam.Type);
											if (dbMeasureSchemeParam == null)
											{
												dbMeasureSchemeParam = new DbMeasureSchemeParam(session.SessionSpDef)
												{
													MeasureSchemeId = dbMeasureScheme,
													SchemeChannelId = dbSchemeChannel,
													CommonParam = (int)exMeasureSchemeParam.SchemeParam.CommonParam.Type
												};
											}
											else
											{
												dbMeasureSchemeParamOfMsDic.Remove(dbMeasureSchemeParam.Id);
											}

											dbMeasureSchemeParam.ArchiveMeasureParam = exMeasureSchemeParam.ParamArchive?.Name;
											dbMeasureSchemeParam.CurrentMeasureParam = exMeasureSchemeParam.ParamCurrent?.Name;
											dbMeasureSchemeParam.NodeEquipId = (DbNodeEquip)exMeasureSchemeParam.NodeEquip?.Tag;
										}
										foreach (var removed in dbMeasureSchemeParamOfMsDic.Values)
										{
											removed.Delete();
										}

										countSavedObject++;
									}
									if (exMeasureScheme.Error == ErrorEnum.Default)
									{
										exMeasureScheme.Tag = dbMeasureScheme;
										exMeasureScheme.Error = ErrorEnum.Ok;
									}
									// Every MaxObjectCountToSave rewritten measure schemes,
									// pending changes are committed and a garbage collection is
									// forced. This keeps the number of pending objects bounded
									// during large imports.
									if (countSavedObject >= MaxObjectCountToSave)
									{
										countSavedObject = 0;
										session.SessionSpDef.CommitChanges();
										GC.Collect();
									}
								}
							}
							session.SessionSpDef.CommitChanges();
						}

						//Оборудование -> Точки учета -> Группы
						if (measureSchemeGroups.Count > 0)
						{
							foreach (var exMeasureSchemeGroup in measureSchemeGroups)
							{
								if (exMeasureSchemeGroup.Error >= 0)
									continue;

								// A group is skipped entirely unless every member measure scheme
								// was saved Ok and has a DbMeasureScheme Tag.
								if (exMeasureSchemeGroup.MeasureSchemes.Any(ms => !(ms.Tag is DbMeasureScheme) || ms.Error != ErrorEnum.Ok))
									continue;

								var dbMeasureSchemeGroup = session.SessionSpDef.Query<DbMeasureSchemeGroup>().FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == exMeasureSchemeGroup.Name.ToLower(VspGlobal.CultureRu));
								List<DbMeasureSchemeGroupItem> dbMeasureSchemeGroupItems = null;
								if (dbMeasureSchemeGroup == null)
								{
									dbMeasureSchemeGroup = new DbMeasureSchemeGroup(session.SessionSpDef);
									dbMeasureSchemeGroup.Name = exMeasureSchemeGroup.Name;
								}
								else
								{
									dbMeasureSchemeGroupItems = session.SessionSpDef.Query<DbMeasureSchemeGroupItem>().Where(c => c.MeasureSchemeGroupId == dbMeasureSchemeGroup).ToList();
								}
								for (int i = 0; i < exMeasureSchemeGroup.MeasureSchemes.Count; i++)
								{
									var dbMeasureScheme = exMeasureSchemeGroup.MeasureSchemes[i].Tag as DbMeasureScheme;
									if (dbMeasureScheme != null)
									{
										// Group items are keyed by position. A reused item is
										// taken out of the list, and the items left over are
										// deleted at 716. For example, a stored group of four
										// items given three external members loses the item
										// numbered 3.
										var dbMeasureSchemeGroupItem = dbMeasureSchemeGroupItems?.FirstOrDefault(it => it.Number == i);
										if (dbMeasureSchemeGroupItem == null)
										{
											dbMeasureSchemeGroupItem = new DbMeasureSchemeGroupItem(session.SessionSpDef);
											dbMeasureSchemeGroupItem.MeasureSchemeGroupId = dbMeasureSchemeGroup;
											dbMeasureSchemeGroupItem.Number = i;
										}
										else
										{
											dbMeasureSchemeGroupItems.Remove(dbMeasureSchemeGroupItem);
										}
										dbMeasureSchemeGroupItem.MeasureSchemeId = dbMeasureScheme;
									}
								}
								dbMeasureSchemeGroupItems?.ForEach(it => it.Delete());

								exMeasureSchemeGroup.Tag = dbMeasureSchemeGroup;
								exMeasureSchemeGroup.Error = ErrorEnum.Ok;
							}
							session.SessionSpDef.CommitChanges();
						}

						//Оборудование -> Точки учета -> Списки
						if (measureSchemeLists.Count > 0)
						{
							foreach (var exMeasureSchemeList in measureSchemeLists)
							{
								if (exMeasureSchemeList.Error >= 0)
									continue;

								var dbMeasureSchemeList = session.SessionSpDef.Query<DbMeasureSchemeList>().FirstOrDefault(c => c.Name.ToLower(VspGlobal.CultureRu) == exMeasureSchemeList.Name.ToLower(VspGlobal.CultureRu));
								DbMeasureSchemeListItem[] dbMeasureSchemeListItems = null;
								if (dbMeasureSchemeList == null)
								{
									dbMeasureSchemeList = new DbMeasureSchemeList(session.SessionSpDef);
									dbMeasureSchemeList.Name = exMeasureSchemeList.Name;
								}
								else
								{
									dbMeasureSchemeListItems = session.SessionSpDef.Query<DbMeasureSchemeListItem>().Where(c => c.MeasureSchemeListId == dbMeasureSchemeList).ToArray();
								}
								foreach (var exMeasureScheme in exMeasureSchemeList.MeasureSchemes)
								{
									// As with equip lists, items are only added for measure
									// schemes saved Ok, and existing items are kept.
									if (exMeasureScheme.Error == ErrorEnum.Ok
										&& exMeasureScheme.Tag is DbMeasureScheme dbMeasureScheme)
									{
										//Создавать записи, если их нет
										if (dbMeasureSchemeListItems == null || !dbMeasureSchemeListItems.Any(c => c.MeasureSchemeId == dbMeasureScheme))
										{
											var dbMeasureSchemeListItem = new DbMeasureSchemeListItem(session.SessionSpDef)
											{
												MeasureSchemeListId = dbMeasureSchemeList,
												MeasureSchemeId = dbMeasureScheme
											};
										}
									}
								}
								exMeasureSchemeList.Tag = dbMeasureSchemeList;
								exMeasureSchemeList.Error = ErrorEnum.Ok;
							}
							session.SessionSpDef.CommitChanges();
						}

						//Оборудование -> Вычисления по балансу -> Наборы балансов
						if (balanceGroups.Count > 0)
						{
							// The same set and dictionary are passed to every SaveBalanceGroup
							// call, so all the calls share them.
							var measureSchemeRelBys = new HashSet<Tuple<int, int>>();
							var fictitiousMeasureSchemeByKeyforBalanceGroups = new Dictionary<int, DbBalanceGroup>();
							foreach (var exBalanceGroup in balanceGroups)
							{
								SaveBalanceGroup(exBalanceGroup, in measureSchemeRelBys, fictitiousMeasureSchemeByKeyforBalanceGroups);
							}
							session.SessionSpDef.CommitChanges();
						}

						// The data client created for the Id stage is disposed and cleared once
						// the database stages finish.
						if (dataClient != null)
						{
							dataClient.Dispose();
							dataClient = null;
						}
					}
					break;

				case ObvaTo4SourceTypeEnum.File:
					// Every existing entry is removed and the archive saved before writing. The
					// zip then ends up holding only the defines entry added below.
					var entriesToRemove = zip.Entries.ToList();
					if (entriesToRemove.Count > 0)
					{
						zip.RemoveEntries(entriesToRemove);
						zip.Save();
					}

					foreach (ExternalEquipTable equipTable in work.ExternalData.EquipTables.Values)
					{
						// Archive tables get a name built from their table info and archive type,
						// and only when that info exists. Tables with only current data get the
						// common current table name.
						if (equipTable.PollDataType.HasAnyArchive())
						{
							if (equipTable.TableInfoBag?.TableInfo != null)
								equipTable.TableName = EquipTypeInfo.GetArchiveTableName(equipTable.TableInfoBag.TableInfo, equipTable.ArchiveTableType);
						}
						else if (equipTable.PollDataType.HasAnyCurrent())
							equipTable.TableName = EquipTypeInfo.GetCurrentTableName();
					}
					// DotNetZip calls this write delegate while the archive is being saved. The
					// XML of the external data set is written into the entry stream as UTF-8.
					zip.AddEntry(ExternalData.GetFileNameOfDefines(), (name, stream) =>
					{
						using (StreamWriter textWriter = new StreamWriter(stream, Encoding.UTF8))
						{
							var xml = work.ExternalData.ToXml(work.Options);
							textWriter.Write(xml.ToString());
							textWriter.Flush();
						}
					});
					zip.Save();
					break;
			}
		}
	}
}
