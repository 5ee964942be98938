/*
 * Connects to a GALLEZA Dispatcher database on SQL Server and turns its meters, nodes, addresses
 * and scheme assignments into one ExternalData model. OnOpen checks the database version, then
 * opens one ExternalConnectionObvaTo3 for every server row that has a definition string, and keeps
 * these connections in sp3Connections keyed by the row id. LoadDefines pulls equipment, types and
 * tables from those linked connections, matches each meter to a Dispatcher equipment row, and
 * builds nodes, addresses, measure schemes and parameter bindings on top of that. The static
 * helpers near the end translate Dispatcher field names, common fields, channels, control
 * parameters and units into local terms. LoadTables and OnLoadDataTable forward table work to the
 * linked connections, and OnClose releases everything OnOpen created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Helpers;
using System.Data;
using Microsoft.Data.SqlClient;
using System.IO;
using Newtonsoft.Json;

using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External.ObvaTo3;

namespace ObvaTo.External.GallezaDispatcher {

	/// <summary>
	/// Holds two pieces of state that OnOpen creates and OnClose releases: the Dispatcher data
	/// store and the linked ObvaTo3 connections. LoadDefines, LoadTables and OnLoadDataTable read
	/// both, so they expect a successful OnOpen to have run first.
	/// </summary>
	public class ExternalConnectionGallezaDispatcher : ExternalConnection<ExternalConnectionSettingsGallezaDispatcher> {
		#region Fields

		/// <summary>
		/// Set by OnOpen for the MsSql and MsSqlEx source types and reset to null by OnClose.
		/// LoadDefines and LoadTables hand it to VspSimpleDataLayer.Create as it is.
		/// </summary>
		IDataStore dataStoreVd = null;

		/// <summary>
		/// Keyed by the Id of the DbVdSpServer row each connection was built from. LoadDefines uses
		/// this key to pair server rows with their connections, and it also becomes the id of the
		/// system node taken from that connection.
		/// </summary>
		Dictionary<int, ExternalConnectionObvaTo3> sp3Connections = new Dictionary<int, ExternalConnectionObvaTo3>();

		/// <summary>
		/// Common fields listed here are dropped from a scheme assignment before any mapping in
		/// LoadDefines. Contains is called on it directly, so the set must be filled before
		/// LoadDefines runs.
		/// </summary>
		internal static HashSet<VdCommonFieldEnum> SkipedVdCommonFields;
		#endregion

		/// <summary>
		/// Scheme types that CreateExternalScheme rejects with EquipSchemeError_NoSupported. Like
		/// SkipedVdCommonFields, it is read directly and must be filled before schemes are created.
		/// </summary>
		internal static HashSet<SchemeTypeEnum> NotSuportedSchemeTypes;

		#region Constructors

		#region ExternalConnectionGallezaDispatcher
		/// <summary>
		/// Only hands the settings to the base class; no database work happens until OnOpen.
		/// </summary>
		internal ExternalConnectionGallezaDispatcher(ExternalConnectionSettingsGallezaDispatcher connectionSettings)
			: base(connectionSettings) {
		}
		#endregion

		#endregion

		#region Methods

		#region OnOpen
		/// <summary>
		/// Returns true when the open completes, and also for any source type other than the two
		/// SQL ones, because then the switch does nothing. On failure, a cancel exception is always
		/// rethrown; any other exception is rethrown only when throwOnError is set, and false is
		/// returned otherwise. Whatever was opened before the failure stays in the fields until
		/// OnClose.
		/// </summary>
		protected override bool OnOpen(bool throwOnError) {
			try {
				switch (ConnectionSettings.SourceType) {
					case GallezaDispatcherSourceTypeEnum.MsSql:
					case GallezaDispatcherSourceTypeEnum.MsSqlEx: {
						// The connection string comes from the DataSource in the settings; the
						// second argument is passed as null.
						string connString = VspDataHelper.GetConnectionString(ConnectionSettings.DataSource, null);
						// AutoCreateOption.None keeps the provider from creating or changing
						// tables, so the schema call below can only probe.
						dataStoreVd = VspDataHelper.GetConnectionProvider(connString, AutoCreateOption.None, true);
						// The dictionary is filled with the persistent classes from the XPO
						// assembly and the assembly holding the Dispatcher types, so queries on
						// the DbVd classes can be resolved.
						ReflectionDictionary dictionary = new ReflectionDictionary();
						VspDataHelper.CreateXPClasses(dictionary, new System.Reflection.Assembly[] {
							typeof(XPObjectType).Assembly,
							typeof(DbVdVersion).Assembly
						});

						// Filled inside the session and read after it is disposed. The connections
						// are opened outside the Dispatcher session, one by one.
						List<DbVdSpServer> dbSpServers = new List<DbVdSpServer>();

						using (BaseDataLayer dataLayer = VspSimpleDataLayer.Create(dictionary, dataStoreVd)) {
							// Probes only the DbVdVersion table. FirstTableNotExists means the
							// database has no such table, so it is rejected as the wrong database
							// before any query runs.
							if (dataLayer.ConnectionProvider.UpdateSchema(true, dictionary.GetClassInfo(typeof(DbVdVersion)).Table) == UpdateSchemaResult.FirstTableNotExists) {
								throw new InvalidOperationException("Не подходящая база данных.");
							}
							using (Session session = new Session(dataLayer)) {
								// Проверка структуры БД
								bool isOk = false;
								// Only the row whose Component is "Database" counts. If it is
								// missing, the database is rejected with the same message as a
								// missing table.
								var dbVersion = session.Query<DbVdVersion>().FirstOrDefault(c => c.Component == "Database");
								if (dbVersion == null) {
									throw new InvalidOperationException("Не подходящая база данных.");
								}
								// Version1 must parse as System.Version and compare at or above
								// 1.30 through VspCompareTo. For example "1.29" fails, "1.30" and
								// "2.0" pass, and a string that does not parse fails as well.
								if (System.Version.TryParse(dbVersion.Version1, out var version) && VspCommonHelper.VspCompareTo(version, new System.Version("1.30")) >= 0) {
									isOk = true;
								}
								if (!isOk) {
									throw new InvalidOperationException("Не подходящая версия базы данных.");
								}

								// All server rows are read first, and rows whose SpDefString is
								// blank are dropped in memory, so no connection is opened for
								// them.
								var arrayDbSpServer = session.Query<DbVdSpServer>().ToArray();
								var arraySpDefString = arrayDbSpServer.Where(c => !StringHelper.IsNullOrWhiteSpace(c.SpDefString)).ToArray();
								if (arraySpDefString.Length > 0) {
									dbSpServers.AddRange(arraySpDefString);
								}
							}
						}

						// Each remaining row becomes an ObvaTo3 settings object.
						// SqlConnectionStringBuilder throws on a malformed string, and that
						// exception goes to the outer catch like any other open failure.
						foreach (var dbSpServer in dbSpServers) {
							// Server, database, user and password are read from the definition
							// string. Other keys in that string are not carried over.
							SqlConnectionStringBuilder cb = new SqlConnectionStringBuilder(dbSpServer.SpDefString);
							var item = new ExternalConnectionSettingsObvaTo3();
							item.SourceType = ObvaTo3SourceTypeEnum.MsSql;
							item.DataSourceSpDef = new DataSourceConfiguration();
							item.DataSourceSpDef.Provider = "MSSqlServer";
							item.DataSourceSpDef.Server = cb.DataSource;
							item.DataSourceSpDef.Database = cb.InitialCatalog;
							item.DataSourceSpDef.User = cb.UserID;
							item.DataSourceSpDef.Password = cb.Password;
							// With a blank SpBaseString, the data side reuses the same
							// DataSourceConfiguration instance as the definition side. Otherwise a
							// second configuration is parsed from SpBaseString with the same four
							// fields.
							if (StringHelper.IsNullOrWhiteSpace(dbSpServer.SpBaseString)) {
								item.DataSourceSpData = item.DataSourceSpDef;
							} else {
								cb = new SqlConnectionStringBuilder(dbSpServer.SpBaseString);
								item.DataSourceSpData = new DataSourceConfiguration();
								item.DataSourceSpData.Provider = "MSSqlServer";
								item.DataSourceSpData.Server = cb.DataSource;
								item.DataSourceSpData.Database = cb.InitialCatalog;
								item.DataSourceSpData.User = cb.UserID;
								item.DataSourceSpData.Password = cb.Password;
							}
							// The connection is stored before Open(true) is called. If Open
							// throws, the entry stays in the dictionary for OnClose to dispose,
							// and the exception reaches the outer catch.
							sp3Connections[dbSpServer.Id] = new ExternalConnectionObvaTo3(item);
							sp3Connections[dbSpServer.Id].Open(true);
						}
						break;
					}
				}
				// Also reached for source types the switch does not handle, with nothing opened.
				return true;
			} catch (Exception ex) {
				// Cancellation always propagates, even when the caller asked not to throw.
				if (VspCommonHelper.IsCancelException(ex)) {
					throw;
				}
				if (throwOnError) {
					throw;
				}
				return false;
			}
			
		}
		#endregion

		#region OnClose
		/// <summary>
		/// Closes the data store first, then disposes every linked connection and empties the
		/// dictionary, so a later OnOpen starts from an empty map. When nothing was opened, the
		/// null check and the empty loop make both steps do nothing.
		/// </summary>
		protected override void OnClose() {
			if (dataStoreVd != null) {
				VspDataHelper.CloseDataStoreConnection(dataStoreVd);
				dataStoreVd = null;
			}

			foreach (var pair in sp3Connections) {
				pair.Value.Dispose();
			}
			sp3Connections.Clear();
			
		}
		#endregion

		#region GetListOfAddressNames
		/// <summary>
		/// Builds the chain of names from the root down to the given address. It accepts a
		/// Dispatcher district, whose parent is AddressDistrictId, or an ExternalAddress, whose
		/// parent is Address; any other object gives an empty list. For example, a house "H" under
		/// street "S" under region "R" yields ["R", "S", "H"].
		/// </summary>
		private List<string> GetListOfAddressNames(object addressPart) {
			List <string>result = new List<string>();
			if (addressPart is DbVdAddressDistrict || addressPart is ExternalAddress) {
				object param = addressPart;
				while (param != null) {
					if (param is DbVdAddressDistrict) {
						// Inserting at index 0 puts each parent before its child, so the finished
						// list runs from root to leaf no matter how deep the chain is.
						result.Insert(0, ((DbVdAddressDistrict)param).Name);
						param = ((DbVdAddressDistrict)param).AddressDistrictId;
					} else {
						result.Insert(0, ((ExternalAddress)param).Name);
						param = ((ExternalAddress)param).Address;
					}
				}
			}
			return result;
		}
		#endregion

		#region FindAddress
		/// <summary>
		/// Uses the last name as a cheap filter before comparing the whole path with SequenceEqual.
		/// The first address in dictionary order that matches wins. An empty name list returns
		/// null.
		/// </summary>
		private ExternalAddress FindAddress(ExternalData externalData, List<string> addressNames) {
			ExternalAddress result = null;
			var searchAddressName = addressNames.LastOrDefault();
			if (searchAddressName != null) {
				foreach (ExternalAddress addr in externalData.Addresses.Values) {
					if (addr.Name == searchAddressName) {
						var names = GetListOfAddressNames(addr);
						if (names.SequenceEqual(addressNames)) {
							result = addr;
							break;
						}
					}
				}
			}
			return result;
		}
		#endregion

		#region FromAddress
		/// <summary>
		/// Maps a Dispatcher district or address row to an ExternalAddress in
		/// externalData.Addresses. Missing levels are created and existing ones reused, so calling
		/// it again for the same address adds nothing new. Any other object, including null, gives
		/// null.
		/// </summary>
		private ExternalAddress FromAddress(ExternalData externalData, object obj) {
			ExternalAddress result = null;
			if (obj is DbVdAddressDistrict) {
				DbVdAddressDistrict addressDistrict = (DbVdAddressDistrict)obj;
				var names = GetListOfAddressNames(addressDistrict);
				// Districts are matched by their full name path, not by id, so two districts with
				// the same names on the same chain map to one ExternalAddress.
				result = FindAddress(externalData, names);
				if (result == null) {
					// The parent is resolved recursively first, so the parent exists in Addresses
					// before this child gets its id.
					ExternalAddress addressRegion = addressDistrict.AddressDistrictId != null ? FromAddress(externalData, addressDistrict.AddressDistrictId) : null;

					result = new ExternalAddress();
					result.Address = addressRegion;
					// The id comes from GetDynamicId over the keys already present, so it does not
					// clash with addresses added earlier in this load.
					result.Id = externalData.GetDynamicId(externalData.Addresses.Keys);
					// Every district level is typed as Region, whatever its depth in the chain.
					result.Type = (byte)AddressTypeEnum.Region;
					result.Name = addressDistrict.Name;
					externalData.Addresses.Add(result.Id, result);
				}
			} else if (obj is DbVdAddress) {
				DbVdAddress dbAddress = (DbVdAddress)obj;
				ExternalAddress addressDistrict = null;
				// Without a district, the street gets a null parent, and the lookup below then
				// matches only streets whose parent is also null.
				if (dbAddress.AddressDistrictId != null) {
					addressDistrict = FromAddress(externalData, dbAddress.AddressDistrictId);
				}

				// A street is reused when it has the same parent object and the same name.
				// AddressStreetId is dereferenced here, so an address row must have a street.
				ExternalAddress addressStreet = externalData.Addresses.Values.FirstOrDefault(c =>
					(c.Address == addressDistrict) &&
					(c.Name == dbAddress.AddressStreetId.Name)
				);
				if (addressStreet == null) {
					addressStreet = new ExternalAddress();
					addressStreet.Address = addressDistrict;
					addressStreet.Id = externalData.GetDynamicId(externalData.Addresses.Keys);
					addressStreet.Type = (byte)AddressTypeEnum.Street;
					addressStreet.Name = dbAddress.AddressStreetId.Name;
					externalData.Addresses.Add(addressStreet.Id, addressStreet);
				}

				// The house name is built from the parts that are not blank, joined by ", ", with
				// the note added in brackets after a space. For example, house "12", building "3",
				// letter "А" and note "N" give "д. 12, к. 3, лит. А (N)". When every part is
				// blank, the name is empty and a house with an empty name is still created.
				string name = string.Empty;
				if (!StringHelper.IsNullOrWhiteSpace(dbAddress.HouseNumber)) {
					name += "д. " + dbAddress.HouseNumber;
				}
				if (!StringHelper.IsNullOrWhiteSpace(dbAddress.Building)) {
					if (name.Length > 0) {
						name += ", ";
					}
					name += "к. " + dbAddress.Building;
				}
				if (!StringHelper.IsNullOrWhiteSpace(dbAddress.Construction)) {
					if (name.Length > 0) {
						name += ", ";
					}
					name += "с. " + dbAddress.Construction;
				}
				if (!StringHelper.IsNullOrWhiteSpace(dbAddress.Letter)) {
					if (name.Length > 0) {
						name += ", ";
					}
					name += "лит. " + dbAddress.Letter;
				}

				if (!StringHelper.IsNullOrWhiteSpace(dbAddress.Note)) {
					if (name.Length > 0) {
						name += " ";
					}
					name += "(" + dbAddress.Note + ")";
				}

				// A house is reused when it has the same street object and the same built name.
				result = externalData.Addresses.Values.FirstOrDefault(c =>
					(c.Address == addressStreet) &&
					(c.Name == name)
				);
				if (result == null) {
					result = new ExternalAddress();
					result.Address = addressStreet;
					result.Id = externalData.GetDynamicId(externalData.Addresses.Keys);
					result.Type = (byte)AddressTypeEnum.House;
					result.Name = name;
					externalData.Addresses.Add(result.Id, result);
				}
			}
			return result;
		}
		#endregion

		#region CorrectVdFieldName
		/// <summary>
		/// First the generic ObvaTo3 name correction runs, then the per-type rules. In hour
		/// archives, trailing channel digits are cut from energy names, for example "Aс1" becomes
		/// "Aс".
		/// </summary>
		internal static CorrectSp3FieldNameResult CorrectVdFieldName(ExternalEquip equip, TableInfo tableInfo, ExternalEquipSourceTable equipSourceTable, string fieldName) {
			// The ObvaTo3 result may carry a null FieldName, which is why every rule below checks
			// for null before it changes the name.
			var result = ExternalConnectionObvaTo3.CorrectSp3FieldName(equip, tableInfo, equipSourceTable, fieldName);
			// The archive type is read once. Only the Magika_RS, NARTIS and MIRES rules depend on
			// it.
			ArchiveTypeEnum archiveType = tableInfo.GetArchiveType();

			// Equipment types not listed below get the ObvaTo3 result unchanged.
			switch(equip.EquipType.Code) {
				// ТВ7 Самарский вариант
				// Поле Tобр_с2 не идентифицируется как Тнар2
				case EquipTypeCodeEnum.TV_7_ECO_3: {
					if (result.FieldName != null && result.FieldName == "TнарГВС") {
						result.FieldName = "TоткГВС";
					}
					break;
				}

				// ЭР-Топаз Самарский вариант
				// Поле Vт1, Vт2, Vт3 не идентифицируется как Vот1, Vот2, Vот3
				case EquipTypeCodeEnum.ER_Topaz: {
					// Replace changes every "Vт" in the name, not only the leading one; for
					// example "Vт2" becomes "Vот2".
					if (result.FieldName != null && result.FieldName.StartsWith("Vт")) {
						result.FieldName = result.FieldName.Replace("Vт", "Vот");
					}
					break;
                }
				// Магика РС Самарский вариант
				case EquipTypeCodeEnum.Magika_RS: {
					if (archiveType == ArchiveTypeEnum.Hour && result.FieldName != null) {
						if (result.FieldName.StartsWith("A") || result.FieldName.StartsWith("R") || result.FieldName.StartsWith("СС")) {
							if (result.FieldName.EndsWith("с1") || result.FieldName.EndsWith("с2")) {
								// Only the final digit is removed, so "Rс2" becomes "Rс" and "СС1"
								// stays as it is, since it does not end in "с1" or "с2".
								result.FieldName = result.FieldName.Substring(0, result.FieldName.Length - 1);
							}
						}
					}
					break;
				}
				// НАРТИС Самарский вариант
				case EquipTypeCodeEnum.NARTIS: {
					if (archiveType == ArchiveTypeEnum.Hour && result.FieldName != null) {
						if (result.FieldName.StartsWith("A") || result.FieldName.StartsWith("R")) {
							if (result.FieldName.EndsWith("с1") || result.FieldName.EndsWith("с2")) {
								result.FieldName = result.FieldName.Substring(0, result.FieldName.Length - 1);
							}
						}
					}
					break;
				}
				// МИРИС Самарский вариант
				case EquipTypeCodeEnum.MIRES: {
					// В часовом архиве необходимо обрезать последний символ в старых архивах.
					if (archiveType == ArchiveTypeEnum.Hour && result.FieldName != null) {
						if (result.FieldName.StartsWith("E") || result.FieldName.StartsWith("Pmax")) {
							// Names with "_T" keep their digit. For example "Pmax2" becomes
							// "Pmax", while "E_T1" is left as it is.
							if (!result.FieldName.Contains("_T")) {
								if (result.FieldName.EndsWith("1") || result.FieldName.EndsWith("2")) {
									result.FieldName = result.FieldName.Substring(0, result.FieldName.Length - 1);
								}
							}
						}
					}
					break;
				}
			}
			return result;
		}
		#endregion

		#region ExistsVdSchemeParam
		/// <summary>
		/// A key that has both a channel id and a channel number must name a channel pair present
		/// in the scheme, and that channel's field set must contain the common field; this set
		/// includes the fields LoadDefines adds. A key missing either the id or the number is
		/// checked against the scheme's own common fields. A missing dictionary entry at any step
		/// gives false.
		/// </summary>
		private bool ExistsVdSchemeParam(DbVdScheme dbVdScheme, GallezaDispatcherSchemeParamKey vdSchemeParamKey, Dictionary<DbVdScheme, DbVdSchemeCommonField[]> dictDbVdSchemeCommonFields, Dictionary<DbVdScheme, DbVdSchemeMeasureChannel[]> dictDbVdSchemeMeasureChannels, Dictionary<int, HashSet<int>> dictDbVdMeasureChannelCommonFields) {
			if (vdSchemeParamKey.MeasureChannelId != null && vdSchemeParamKey.MeasureChannelNumber != null) {
				if (!dictDbVdSchemeMeasureChannels.TryGetValue(dbVdScheme, out var schemeMeasureChannels)) {
					return false;
				}
				if (!schemeMeasureChannels.Any(c => c.MeasureChannelId == vdSchemeParamKey.MeasureChannelId.Value && c.MeasureChannelNumber == vdSchemeParamKey.MeasureChannelNumber.Value)) {
					return false;
				}

				if (!dictDbVdMeasureChannelCommonFields.TryGetValue(vdSchemeParamKey.MeasureChannelId.Value, out var mcCommonFieldIds)) {
					return false;
				}
				if (!mcCommonFieldIds.Contains(vdSchemeParamKey.CommonFieldId)) {
					return false;
				}
			} else {
				if (!dictDbVdSchemeCommonFields.TryGetValue(dbVdScheme, out var schemeCommonFields)) {
					return false;
				}
				if (!schemeCommonFields.Any(c => c.CommonFieldId == vdSchemeParamKey.CommonFieldId)) {
					return false;
				}
			}

			return true;
		}
		#endregion

		#region LoadDefines
		/// <summary>
		/// Expects OnOpen to have filled dataStoreVd and sp3Connections. It reads the common
		/// properties, loads every Dispatcher table it needs into memory, adds extra fields to
		/// channels and builds a unit map. It then moves each linked server's objects into result
		/// under new ids, gives ids to the meters and marks duplicate serial numbers. Finally it
		/// walks the equipment assignments to build nodes, addresses, measure schemes, parameter
		/// bindings and start counters.
		/// </summary>
		public override ExternalData LoadDefines(ExternalWork work) {
			ReflectionDictionary dictionary = new ReflectionDictionary();
			ExternalData result = new ExternalData(this);
			List<ExternalEquipTable> equipTables = new List<ExternalEquipTable>();

			CommonProperties commonProps = null;
			// Only AllowDebugEquips from these properties is used below, when meter errors are
			// decided.
			using (UnitOfWork uow = work.Client.CreateUnitOfWork(false)) {
				commonProps = CommonProperties.FromDb(uow);
			}			

			using (BaseDataLayer dataLayer = VspSimpleDataLayer.Create(dictionary, dataStoreVd)) {
				using (Session session = new Session(dataLayer)) {
					ExternalNode exNode;
					work.SetProgressProvider.SetProgress($"Загрузка описаний...");
					List<GallezaDispatcherEquipBag> equipBags = new List<GallezaDispatcherEquipBag>();
					GallezaDispatcherEquipBag equipBag;
					// Every row is loaded once and grouped by its parent object, so the loops
					// below use dictionary lookups instead of queries. The keys are objects of
					// this one session, so lookups must use objects from the same session.
					DbVdEquip[] dbVdEquips = session.Query<DbVdEquip>().ToArray();
					Dictionary<DbVdEquip, DbVdEquipAssign[]> dictDbVdEquipAssigns = session.Query<DbVdEquipAssign>().ToArray().GroupBy(c => c.EquipId).ToDictionary(c => c.Key, c => c.ToArray());
					Dictionary<DbVdEquipAssign, DbVdEquipAssignScheme[]> dictDbVdEquipAssignSchemes = session.Query<DbVdEquipAssignScheme>().ToArray().GroupBy(c => c.EquipAssignId).ToDictionary(c => c.Key, c => c.ToArray());
					Dictionary<DbVdEquipAssignScheme, DbVdEquipAssignField[]> dictDbVdEquipAssignFields = session.Query<DbVdEquipAssignField>().ToArray().GroupBy(c => c.EquipAssignSchemeId).ToDictionary(c => c.Key, c => c.ToArray());
					Dictionary<DbVdEquipAssignScheme, DbVdEquipAssignParameter[]> dictDbVdEquipAssignParameters = session.Query<DbVdEquipAssignParameter>().ToArray().GroupBy(c => c.EquipAssignSchemeId).ToDictionary(c => c.Key, c => c.ToArray());

					DbVdSpServer[] dbVdSpServers = session.Query<DbVdSpServer>().ToArray();
					Dictionary<int, DbVdSpEquip> dictDbVdSpEquips = session.Query<DbVdSpEquip>().ToDictionary(c => c.Id, c => c);
					Dictionary<DbVdScheme, DbVdSchemeCommonField[]> dictDbVdSchemeCommonFields = session.Query<DbVdSchemeCommonField>().ToArray().GroupBy(c => c.SchemeId).ToDictionary(c => c.Key, c => c.ToArray());
					Dictionary<DbVdScheme, DbVdSchemeMeasureChannel[]> dictDbVdSchemeMeasureChannels = session.Query<DbVdSchemeMeasureChannel>().ToArray().GroupBy(c => c.SchemeId).ToDictionary(c => c.Key, c => c.ToArray());
					// Maps a channel id to the set of common field ids the channel supports. A
					// HashSet is used so the additions below do not create duplicates.
					Dictionary<int, HashSet<int>> dictDbVdMeasureChannelCommonFields = session.Query<DbVdMeasureChannelCommonField>().ToArray().GroupBy(c => c.MeasureChannelId, c => c.CommonFieldId).ToDictionary(c => c.Key, c => VspCommonHelper.ToHashSet(c));

					#region Создание единиц измерения
					// Extra fields are added only to channels that already have rows in the table.
					// These sets are the ones ExistsVdSchemeParam reads later, so the added fields
					// pass that existence check.
					foreach (var pair in dictDbVdMeasureChannelCommonFields) {
						var vdMeasureChannel = (VdMeasureChannelEnum)pair.Key;
						switch (vdMeasureChannel) {
							case VdMeasureChannelEnum.HVS: {
								// ГВС счетчика
								pair.Value.Add((int)VdCommonFieldEnum.ExpenseWeightAverage);
								pair.Value.Add((int)VdCommonFieldEnum.ExpenseVolumeAverage);

								// OWEN
								pair.Value.Add((int)VdCommonFieldEnum.ElectricEnergyActiveDirect);
								pair.Value.Add((int)VdCommonFieldEnum.ElectricEnergyActiveReverse);
								break;
							}
							case VdMeasureChannelEnum.Level: {
								// Уровень резервуара
								pair.Value.Add((int)VdCommonFieldEnum.Level);
								break;
							}
							case VdMeasureChannelEnum.GS:
							case VdMeasureChannelEnum.PS:
							case VdMeasureChannelEnum.Podpitka:
							case VdMeasureChannelEnum.SO_in:
							case VdMeasureChannelEnum.SO_out:
							case VdMeasureChannelEnum.GVS_in:
							case VdMeasureChannelEnum.GVS_out:
							case VdMeasureChannelEnum.Condensat:
							case VdMeasureChannelEnum.SN_in:
							case VdMeasureChannelEnum.SN_out:
							case VdMeasureChannelEnum.TS_in:
							case VdMeasureChannelEnum.TS_out:
							case VdMeasureChannelEnum.GVS_contr_in:
							{
								// Средние расходы канала
								pair.Value.Add((int)VdCommonFieldEnum.ExpenseWeightAverage);
								pair.Value.Add((int)VdCommonFieldEnum.ExpenseVolumeAverage);
								break;
							}
						}
					}

					List<DbVdMeasureUnit> dbVdMeasureUnits = session.Query<DbVdMeasureUnit>().ToList();
					// Парсим доступные ед. измерения
					Dictionary<int, MeasureUnitInfo> dictMeasureUnitInfo = new Dictionary<int, MeasureUnitInfo>();
					// The map is keyed by the unit row's own Id, while the conversion uses the
					// base unit it points to. Units with no conversion are left out, and the start
					// value of a field in such a unit is not turned into a counter later.
					foreach (var dbVdMeasureUnit in dbVdMeasureUnits) {
						var vdBaseMeasureUnitId = dbVdMeasureUnit.MeasureUnitId.Id;

						// Тонны не сопоставляем с Гкал, для Тонн создаем новую ед. измерения
						if (vdBaseMeasureUnitId == 17) {
							vdBaseMeasureUnitId = 15;
						}

						var muInfo = ConvertMeasureUnitFromVdToSp4(vdBaseMeasureUnitId);
						if (muInfo != null) {
							dictMeasureUnitInfo.Add(dbVdMeasureUnit.Id, muInfo);
						}
					}
					#endregion

					#region LoadEquips

					#region sp3
					// Server rows with no open connection, such as rows with a blank definition
					// string, add nothing.
					foreach (var dbSpServer in dbVdSpServers) {
						if (sp3Connections.TryGetValue(dbSpServer.Id, out var connSp3)) {
							// Each linked connection fills its own ExternalData. Its objects are
							// then moved into result by changing their Data and Id.
							var externalDataSp3 = connSp3.LoadDefines(work);

							#region перемаппинг ExternalEquipType
							// Equipment types are merged by Guid, and the first server's instance
							// is kept in result.EquipTypes.
							foreach (var sp3EquipType in externalDataSp3.EquipTypes.Values) {
								if (!result.EquipTypes.Values.Any(c => c.Guid == sp3EquipType.Guid)) {
									var extEquipType = sp3EquipType;
									extEquipType.Data = result;
									extEquipType.Id = result.GetDynamicId(result.EquipTypes.Keys);
									result.EquipTypes.Add(extEquipType.Id, extEquipType);
								}
							}
							#endregion

							#region Source Data
							// Only the first system node of the linked data is taken, and First
							// throws if there is none. The server row's Id and Name replace the
							// node's own, so the system node id equals the server id.
							var pairSystemNode = externalDataSp3.SystemNodes.First();
							var extSystemNode = pairSystemNode.Value;
							extSystemNode.Data = result;
							extSystemNode.Id = dbSpServer.Id;
							extSystemNode.Name = dbSpServer.Name;
							result.SystemNodes.Add(extSystemNode.Id, extSystemNode);

							// Group connections get new ids in result. Their meters are collected
							// into bags, and virtual meters are skipped.
							foreach (var extGroupConnection in extSystemNode.GroupConnections) {
								extGroupConnection.Data = result;
								extGroupConnection.Id = result.GetDynamicId(result.GroupConnections.Keys);
								result.GroupConnections.Add(extGroupConnection.Id, extGroupConnection);

								foreach (var equip in extGroupConnection.Equips) {
									if (!equip.IsVirtual) {
										// определение ошибок оборудования
										if ((int)equip.Error == (int)ErrorEnum.NotSet && equip.EquipType != null && equip.EquipType.Info != null && !VspGlobal.IsDebug) {
											if (equip.EquipType.Info.State != UsageStateEnum.Work) {
												if (equip.EquipType.Info.State != UsageStateEnum.DebugInSP || !commonProps.AllowDebugEquips) {
													equip.Error = ErrorEnum.NotUsed;
												}
											}
										}

										equipBag = new GallezaDispatcherEquipBag();
										equipBag.VdSpServer = dbSpServer;
										equipBag.Equip = equip;
										equip.Data = result;

										// сопоставление прибора
										var dbVdSpEquip = dictDbVdSpEquips.Values.FirstOrDefault(c => c.SpServerId == dbSpServer && c.SpId == equip.Id);
										if (dbVdSpEquip != null) {
											// A Dispatcher equipment row can point at the linked
											// meter either as its first or as its second device.
											equipBag.VdEquip = dbVdEquips.FirstOrDefault(c => c.SPEquipId == dbVdSpEquip || c.SPEquipSecondId == dbVdSpEquip);
											if (equipBag.VdEquip != null) {
												// Times already set on the meter are kept; the
												// Dispatcher times only fill in null values.
												equipBag.Equip.TimeCreateUtc = equipBag.Equip.TimeCreateUtc ?? equipBag.VdEquip.TimeCreate;
												equipBag.Equip.TimeLastEditUtc = equipBag.Equip.TimeLastEditUtc ?? equipBag.VdEquip.TimeLastEdit;
											}
										}
										equipBags.Add(equipBag);
									}
								}
							}

							// Tables get new ids in result. Temporary tables are moved without an
							// id.
							foreach (var externalEquipTable in externalDataSp3.EquipTables.Values) {
								externalEquipTable.Data = result;
								externalEquipTable.Id = result.GetDynamicId(result.EquipTables.Keys);
								result.EquipTables.Add(externalEquipTable.Id, externalEquipTable);
							}
							foreach (var externalEquipTable in externalDataSp3.TempEquipTables) {
								externalEquipTable.Data = result;
								result.TempEquipTables.Add(externalEquipTable);
							}
							#endregion
						}
					}
					#endregion

					#region ПРИБОРЫ GALLEZA DISPATCHER
					// сопоставленные приборы
					foreach (var equipBagPair in equipBags.Where(c => c.VdEquip != null)) {
						equipBagPair.Equip.Id = equipBagPair.VdEquip.Id;
						result.Equips.Add(equipBagPair.Equip.Id, equipBagPair.Equip);
					}
					// несопоставленные приборы
					foreach (var equipBagPair in equipBags.Where(c => c.VdEquip == null)) {
						equipBagPair.Equip.Id = result.GetDynamicId(result.Equips.Keys);
						result.Equips.Add(equipBagPair.Equip.Id, equipBagPair.Equip);
					}

					// Проверяем приборы на дубликаты серийных номеров. Если дубликат - выставляем ошибку оборудования приборам.
					foreach (var equipTypeGroup in equipBags.Where(c => c.VdEquip != null).Select(it => it.Equip).GroupBy(it => it.EquipType)) {
						var sns = equipTypeGroup.Key.Info != null ? equipTypeGroup.Key.Info.SerialNumberType : EquipSerialNumberTypeEnum.Numeric;
						foreach (var equipSNgroup in equipTypeGroup.GroupBy(it => it.SerialNumber, new SerialNumberEqualityComparer(sns))) {
							foreach (var equip in equipSNgroup) {
								if (equipSNgroup.Count() == 1) {
									if (equip.Error == ErrorEnum.EquipError_DuplicateSN) {
										equip.Error = ErrorEnum.NotSet;
									}
								} else if (equipSNgroup.Count() > 1) {
									if (equip.Error <= default(ErrorEnum)) {
										equip.Error = ErrorEnum.EquipError_DuplicateSN;
									}
								}
							}
						}
					}
					#endregion

					#region ПРИБОРЫ GALLEZA DISPATCHER
					// перемаппинг схем GalleZa Dispatcher.
					var archiveTypes = new ArchiveTypeEnum[] { ArchiveTypeEnum.Hour, ArchiveTypeEnum.Day };
					// Only matched meters get nodes, schemes and assignments; unmatched ones keep
					// just their equipment entry.
					foreach (var equipBagPair in equipBags.Where(c => c.VdEquip != null)) {
						if (dictDbVdEquipAssigns.TryGetValue(equipBagPair.VdEquip, out var vdEquipAssigns)) {
							// Assignment rows with the same TimeStart merge into one
							// ExternalEquipAssign, which collects the start counters of all their
							// schemes.
							Dictionary<DateTime, ExternalEquipAssign> dictExternalEquipAssigns = new Dictionary<DateTime, ExternalEquipAssign>();
							foreach (var vdEquipAssign in vdEquipAssigns) {
								// An assignment row with no scheme rows creates no assignment.
								if (dictDbVdEquipAssignSchemes.TryGetValue(vdEquipAssign, out var dbVdEquipAssignSchemes)) {
									if (!dictExternalEquipAssigns.TryGetValue(vdEquipAssign.TimeStart, out var exEquipAssign)) {
										exEquipAssign = new ExternalEquipAssign();
										exEquipAssign.Equip = equipBagPair.Equip;
										exEquipAssign.TimeStart = vdEquipAssign.TimeStart;
										dictExternalEquipAssigns.Add(exEquipAssign.TimeStart, exEquipAssign);
									}

									// Схемы
									foreach (var dbVdEquipAssignScheme in dbVdEquipAssignSchemes) {
										// Узел
										var dbVdNode = vdEquipAssign.EquipId.NodeId;
										if (!result.Nodes.TryGetValue(dbVdNode.Id, out exNode)) {
											ExternalAddress addr = FromAddress(result, dbVdNode.AddressId);

											exNode = new ExternalNode();
											exNode.Id = dbVdNode.Id;
											exNode.Type = (byte)NodeTypeEnum.Ordinary;
											exNode.Name = dbVdNode.Name;
											exNode.Address = addr;
											result.Nodes.Add(exNode.Id, exNode);
										}

										// One node–meter link is kept per node and meter pair and
										// reused by later schemes.
										ExternalNodeEquip exNodeEquip = result.NodeEquips.Values.FirstOrDefault(it =>
											it.Node == exNode && it.Equip == equipBagPair.Equip
										);
										if (exNodeEquip == null) {
											exNodeEquip = new ExternalNodeEquip() { Id = result.GetDynamicId(result.NodeEquips.Keys), Node = exNode, Equip = equipBagPair.Equip };
											result.NodeEquips.Add(exNodeEquip.Id, exNodeEquip);
										}

										// Схема
										ExternalMeasureScheme equipAssignScheme = new ExternalMeasureScheme();
										// The measure scheme keeps the id of the assignment scheme
										// row. It is added to result before any checks, so schemes
										// that get an error are still listed.
										equipAssignScheme.Id = dbVdEquipAssignScheme.Id;
										equipAssignScheme.TimeStart = vdEquipAssign.TimeStart;
										equipAssignScheme.Name = dbVdEquipAssignScheme.SchemeId.Name;
										equipAssignScheme.Node = exNode;
										equipAssignScheme.NodeEquip = exNodeEquip;
										// Null when the row has no equipment type channel. The
										// VTP_1_3_ECO and VTD_1_ECO name rules below need this
										// number.
										equipAssignScheme.EquipSystemNumber = dbVdEquipAssignScheme.EquipTypeChannelId?.Number;
										equipAssignScheme.TimeCreateUtc = equipBagPair.Equip.TimeCreateUtc;
										equipAssignScheme.TimeLastEditUtc = equipBagPair.Equip.TimeLastEditUtc;
										result.MeasureSchemes.Add(equipAssignScheme.Id, equipAssignScheme);

										// A positive meter error, such as NotUsed or DuplicateSN,
										// is copied onto the scheme, and no mapping is done.
										if (equipAssignScheme.Equip.Error > default(ErrorEnum)) {
											equipAssignScheme.Error = equipAssignScheme.Equip.Error;
										} else {
											// Проверка назначения тех. схемы
											// Вид тех. схемы
											if (!result.Schemes.TryGetValue(dbVdEquipAssignScheme.SchemeId.Id, out var schemeLocal)) {
												dictDbVdSchemeMeasureChannels.TryGetValue(dbVdEquipAssignScheme.SchemeId, out var vdMeasureChannels);
												schemeLocal = result.Schemes[dbVdEquipAssignScheme.SchemeId.Id] = CreateExternalScheme(work, dbVdEquipAssignScheme.SchemeId, vdMeasureChannels);
											}
											equipAssignScheme.Scheme = schemeLocal;

											if (equipAssignScheme.Scheme.Error > default(ErrorEnum)) {
												equipAssignScheme.Error = equipAssignScheme.Scheme.Error;
											} else {
												// Назначение прибора
												if (!dictDbVdEquipAssignFields.TryGetValue(dbVdEquipAssignScheme, out var dbEquipAssignFields)) {
													dbEquipAssignFields = null;
												}
												if (!dictDbVdEquipAssignParameters.TryGetValue(dbVdEquipAssignScheme, out var dbEquipAssignParameters)) {
													dbEquipAssignParameters = null;
												}
												if ((dbEquipAssignFields != null && dbEquipAssignFields.Length > 0) || (dbEquipAssignParameters != null && dbEquipAssignParameters.Length > 0)) {
													// Создаем список параметров
													var dictExternalMstParams = new Dictionary<GallezaDispatcherSchemeParamKey, GallezaDispatcherSchemeParamAssign>();
													if (dbEquipAssignFields != null && dbEquipAssignFields.Length > 0) {
														foreach (var equipAssignField in dbEquipAssignFields) {
															GallezaDispatcherSchemeParamKey key = new GallezaDispatcherSchemeParamKey(equipAssignField.CommonFieldId.Id, equipAssignField.MeasureChannelId, equipAssignField.MeasureChannelNumber);
															if (!dictExternalMstParams.TryGetValue(key, out var ema)) {
																ema = new GallezaDispatcherSchemeParamAssign();
																dictExternalMstParams.Add(key, ema);
															}
															ema.ArchiveField = equipAssignField;
														}
													}
													if (dbEquipAssignParameters != null && dbEquipAssignParameters.Length > 0) {
														foreach (var equipAssignParameter in dbEquipAssignParameters) {
															GallezaDispatcherSchemeParamKey key = new GallezaDispatcherSchemeParamKey(equipAssignParameter.CommonFieldId.Id, equipAssignParameter.MeasureChannelId, equipAssignParameter.MeasureChannelNumber);
															if (!dictExternalMstParams.TryGetValue(key, out var ema)) {
																ema = new GallezaDispatcherSchemeParamAssign();
																dictExternalMstParams.Add(key, ema);
															}
															ema.CurrentParametr = equipAssignParameter;
														}
													}
													// Перемаппинг 
													var dictExternalMst = new Dictionary<SchemeParamKey, ExternalMeasureSchemeParam>();
													// Each merged key goes through the same steps: skip
													// check, channel mapping, common parameter change,
													// existence check, scheme parameter lookup, then
													// archive and current binding. A break sets an error
													// on the scheme and leaves the remaining keys
													// unprocessed.
													foreach (var keyValuePair in dictExternalMstParams) {
														VdCommonFieldEnum vdCommonParam = (VdCommonFieldEnum)keyValuePair.Key.CommonFieldId;
														if (SkipedVdCommonFields.Contains(vdCommonParam)) {
															// Пропустить данный параметр.
															continue;
														}

														VdMeasureChannelEnum? vdChannel = keyValuePair.Key.MeasureChannelId != null ? (VdMeasureChannelEnum)keyValuePair.Key.MeasureChannelId.Value : (VdMeasureChannelEnum?)null;
														var hasVdChannel = true;
														SchemeChannelKey skChannelKey = null;
														if (keyValuePair.Key.MeasureChannelId != null && keyValuePair.Key.MeasureChannelNumber != null) {
															// In electric schemes, the ES_1_30, ES_2_30 and ES_0
															// channels get no channel key, so their parameters
															// are looked up among the scheme parameters without
															// a channel.
															if (equipAssignScheme.Scheme.SchemeInfo.SystemType == SchemeSystemTypeEnum.ES && vdChannel != null) {
																// Если активные и реактивные каналы разделены, то обрезаем активные и реактивные каналы.
																if (vdChannel == VdMeasureChannelEnum.ES_1_30 || vdChannel == VdMeasureChannelEnum.ES_2_30 || vdChannel == VdMeasureChannelEnum.ES_0) {
																	hasVdChannel = false;
																}
															}

															if (hasVdChannel) {
																if ((skChannelKey = ConvertSchemeChannelFromVdToSp4(vdChannel.Value, keyValuePair.Key.MeasureChannelNumber.Value)) == null) {
																	// Неизвестный канал
																	equipAssignScheme.Error = ErrorEnum.EquipSchemeError_No_MeasureCh;
																	break;
																}
															}
														}
														// commonParam is the Dispatcher field id cast
														// straight to CommonParamEnum and kept unchanged for
														// the replacement rule below. commonParamWork is the
														// copy that СhangeCommonParam rewrites.
														CommonParamEnum commonParam = (CommonParamEnum)keyValuePair.Key.CommonFieldId;
														CommonParamEnum commonParamWork = commonParam;
														// hasSchemeChannelKey is also false for the electric
														// channels dropped above, so those parameters go
														// through the mappings meant for parameters without
														// a channel.
														СhangeCommonParam(vdCommonParam, equipAssignScheme.Scheme.SchemeInfo, equipBagPair.Equip.EquipType.Code, skChannelKey != null, vdChannel != null, ref commonParamWork);

														// Keys that the scheme definition does not contain
														// are skipped without an error.
														if (ExistsVdSchemeParam(dbVdEquipAssignScheme.SchemeId, keyValuePair.Key, dictDbVdSchemeCommonFields, dictDbVdSchemeMeasureChannels, dictDbVdMeasureChannelCommonFields)) {
															SchemeParamInfo schemeParam = equipAssignScheme.Scheme.SchemeInfo.AllSchemeParams.FirstOrDefault(c => c.CommonParam.Type == commonParamWork && c.ChannelKey == skChannelKey);
															if (schemeParam == null) {
																// ОШИБКА
																equipAssignScheme.Error = ErrorEnum.EquipSchemeError_UnknownParam;
																break;
															}

															// Different Dispatcher keys can resolve to the same
															// scheme parameter and then share one entry. The
															// rules in the else branch below decide which
															// archive parameter is kept.
															var mstKey = new SchemeParamKey(schemeParam.CommonParam.Type, schemeParam.ChannelKey);
															if (!dictExternalMst.TryGetValue(mstKey, out var mst)) {
																mst = new ExternalMeasureSchemeParam();
																mst.MeasureScheme = equipAssignScheme;
																mst.SchemeParam = schemeParam;
																dictExternalMst.Add(mstKey, mst);
															}
															// Archive binding tries each archive type in order.
															// For each one it splits the field name list,
															// corrects every name, applies the per-type renames
															// and looks the result up in that archive table.
															if (keyValuePair.Value.ArchiveField != null) {
																MeasureParam measureParam = null;
																int unsupportedArchiveTypeCount = 0;
																foreach (var archiveType in archiveTypes) {
																	var tableInfo = equipBagPair.Equip.EquipType.Info.FindArchiveTable(archiveType);
																	if (tableInfo != null) {
																		// The field name can list several names separated by
																		// commas. For example "Q1,Q1,Q2" gives ["Q1", "Q2"],
																		// and the first name found in the table wins.
																		var ss = keyValuePair.Value.ArchiveField.ArchiveFieldId.Name.Split(',', StringSplitOptions.RemoveEmptyEntries).Distinct().ToArray();
																		foreach (var s in ss) {
																			var correctFieldNameResult = CorrectVdFieldName(equipBagPair.Equip, tableInfo, null, s);
																			// Names that ObvaTo3 does not need add to the
																			// counter. The counter is compared with the number
																			// of archive types at the end: a single name skipped
																			// in both Hour and Day reaches 2 and is then ignored
																			// without an error.
																			if (!correctFieldNameResult.IsSp3FieldNeed) {
																				unsupportedArchiveTypeCount++;
																				continue;
																			}
																			// A blank corrected name falls back to the name from
																			// the list.
																			var fieldName = !StringHelper.IsNullOrWhiteSpace(correctFieldNameResult.FieldName) ? correctFieldNameResult.FieldName : s;

																			// ??? Карат 315
																			// Переменные Ти в часовом и суточном не поддерживаются
																			// Переменные Tо_с1, Tо_с2 в часовом и суточном не поддерживаются
																			if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.Carat_315) {
																				if (fieldName == "Ти") {
																					fieldName = "Тш";
																				}
																			}

																			// ??? Карат 315 Самарский вариант
																			// Переменные Ти в часовом и суточном не поддерживаются
																			// Переменные Tо 1, Tо 2 в часовом и суточном не поддерживаются
																			else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.Carat_315_ECO_1) {
																				for (int i = 1; i <= 2; i++) {
																					if (fieldName == $"Ти_Тв{i}") {
																						fieldName = $"Тш_Тв{i}";
																					}
																				}
																			}

																			// Смоленск самарский вариант
																			// В часовом архиве поля TnoramРаб_ТВ1 и TnoramРаб_ТВ2 при пересчете TnoramРаб_ТВ1_T1 и TnоramРаб_ТВ2_T2 имеют нулевые значения 
																			// Заменять поле TnoramРаб_ТВ1 на TRV_1_T1
																			else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.Smolensk_ECO_2) {
																				for (int i = 1; i <= 4; i++) {
																					if (fieldName == $"Tраб_ТВ{i}") {
																						fieldName = $"TнормРаб_ТВ{i}";
																					}
																				}
																			}

																			// ВТР-1 Самарский вариант
																			// Поле ti не корректно заполняется. Определяется по fieldName == "tи"
																			else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.VTP_1_3_ECO) {
																				// For example, with system number 2, "tи" becomes
																				// "tрабп2". With no system number the name counts as
																				// unsupported.
																				if (fieldName == "tи") {
																					if (equipAssignScheme.EquipSystemNumber != null) {
																						fieldName = $"tрабп{equipAssignScheme.EquipSystemNumber.Value}";
																					} else {
																						unsupportedArchiveTypeCount++;
																						continue;
																					}

																				}
																			}

																			// ВТД-1 Самарский вариант
																			// Не отображается Tраб_штат# и tраб_штат#
																			else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.VTD_1_ECO) {
																				if (fieldName == "Tраб") {
																					if (equipAssignScheme.EquipSystemNumber != null) {
																						fieldName = $"Траб_штат{equipAssignScheme.EquipSystemNumber.Value}";
																					} else {
																						unsupportedArchiveTypeCount++;
																						continue;
																					}
																				}
																			}

																			// ВЗЛЕТ РСВ Котлы
																			// В нарядах сигнализации Time работы и Time нагрузки выставляются только на одном узле, что вызывает ошибки в формировании нарядов сигнализации.(Противоречивые данные по "Time работы" и "Time работы" у ОИ)
																			// После того как поля Tоткт+Tоткг (RSV_BOILER_3) не пустили в часо/сутчные архивы, проблема отвалилась.
																			else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.RSV_Boiler || equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.RSV_Boiler_3) {
																				// For both RSV boiler types these two names are
																				// always counted as unsupported, so they never bind
																				// to an archive field.
																				if (fieldName == "Tоткт" || fieldName == "Tоткг") {
																					unsupportedArchiveTypeCount++;
																					continue;
																				}
																			}

																			// Архивные:
																			var tableFieldInfo = tableInfo.Fields.FirstOrDefault(c =>
																				PollDataCommonHelper.EqualFieldNames(c.Name, fieldName)
																			);
																			// Finding a field sets measureParam and ends the
																			// name loop whatever happens next. Without a start
																			// value, no counter is made.
																			if (tableFieldInfo != null && tableFieldInfo.MeasureParam != null) {
																				measureParam = tableFieldInfo.MeasureParam;
																				if (keyValuePair.Value.ArchiveField.StartValue == null) {
																					break;
																				}

																				// Единицы измерения
																				int? gallezaBaseMeasureUnitId = null;
																				// The unit id prefers MeasureUnitId over
																				// MeasureUnitCId and is looked up in the map keyed
																				// by unit row id. With no unit, an unknown unit or a
																				// unit with no BaseConvert, no counter is made.
																				if (keyValuePair.Value.ArchiveField.ArchiveFieldId.MeasureUnitId != null) {
																					gallezaBaseMeasureUnitId = keyValuePair.Value.ArchiveField.ArchiveFieldId.MeasureUnitId;
																				} else if (keyValuePair.Value.ArchiveField.ArchiveFieldId.MeasureUnitCId != null) {
																					gallezaBaseMeasureUnitId = keyValuePair.Value.ArchiveField.ArchiveFieldId.MeasureUnitCId;
																				}
																				if (gallezaBaseMeasureUnitId == null || !dictMeasureUnitInfo.TryGetValue(gallezaBaseMeasureUnitId.Value, out var gallezaBaseMeasureUnit) || gallezaBaseMeasureUnit.BaseConvert == null) {
																					break;
																				}

																				// Добавить наработки на основании входного значения НСНН_НСНС данной интегральной величины для каждого архива.
																				var integratorCounter = tableInfo.Integrators.FirstOrDefault(c => c.Type == TableIntegratorTypeEnum.Integrator && c.DeltaField.Name == tableFieldInfo.Name);
																				if (integratorCounter != null && equipBagPair.Equip.EquipType.Info.FindTotalIntegrator(tableInfo, integratorCounter) == null) {
																					var equipAssignField = exEquipAssign.EquipAssignFields.FirstOrDefault(c => c.Name == tableFieldInfo.Name);
																					if (equipAssignField == null) {
																						equipAssignField = new ExternalEquipAssignField();
																						equipAssignField.EquipAssign = exEquipAssign;
																						equipAssignField.Name = tableFieldInfo.Name;
																						equipAssignField.TotalCounter = gallezaBaseMeasureUnit.BaseConvert.Convert(keyValuePair.Value.ArchiveField.StartValue.Value);
																						exEquipAssign.EquipAssignFields.Add(equipAssignField);
																					}
																				}

																				break;
																			}
																		}
																	}
																	// Сопоставленное поле найдено, выходим из цыкла по архивам.
																	if (measureParam != null) {
																		break;
																	}
																}
																// Поле не сопоставлено
																// Поле не поддерживается в данном типе архежа: Например, RSV_BOILER_85 не содержит поля W3 в часовом протоколе, но содержит -  в суточном.
																// Класс GallezaDispatcherEquipBag пропускает оборудование, которое не содержит часового и суточного архива, на данный момент в VD не поддерживаются диагностические архивы, поэтому, такие приборы не загружаются.
																if (measureParam == null) {
																	if (unsupportedArchiveTypeCount == archiveTypes.Length) {
																		continue;
																	}
																	// Исключения для поля W3.
																	else if ((equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.GALLEZA_TSRV || equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.GALLEZA_TSRV_5 || equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.GALLEZA_TSRV_5_1) && keyValuePair.Value.ArchiveField.ArchiveFieldId.Name == "W3") {
																		continue;
																	}
																	// ОВНеТ-М-1А содержит RV5, RV6 //V(Echo 5)(литры), V(Echo 6)(литры), M(Echo 5)(кг), M(Echo 6)(кг)
																	else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.OVNET_M_1A) {
																		switch (keyValuePair.Value.ArchiveField.ArchiveFieldId.Name) {
																			case "V12":
																			case "V23":
																			case "M12":
																			case "M23":
																				// This continue moves on to the next merged key; it
																				// does not just leave the switch.
																				continue;
																		}
																	}
																	// ИСТер-ДГ-В
																	else if ((equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.ISTer_DG_VE || equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.ISTer_DG_VR || equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.ISTer_DG_VS) && keyValuePair.Value.ArchiveField.ArchiveFieldId.Name == "Tпп") {
																		continue;
																	}
																	// ВИСТ-INVAR
																	// Присутствуют показания поля Vср, которые не показаны в настройках прибора
																	else if (equipBagPair.Equip.EquipType.Code == EquipTypeCodeEnum.VIST_INVAR && keyValuePair.Value.ArchiveField.ArchiveFieldId.Name == "Vср") {
																		continue;
																	}
																	// ОШИБКА
																	equipAssignScheme.Error = ErrorEnum.EquipSchemeError_UnknownEquipParam;
																	break;
																}
																// The first archive parameter found is kept. A later
																// one replaces it only when TimeNormal is being
																// mapped, or when the raw parameter was changed into
																// a member of its own group and the raw parameter is
																// that group's base. In that case the key bound to
																// the group's base wins over an earlier one.
																if (mst.ParamArchive == null) {
																	mst.ParamArchive = measureParam;
																} else {
																	bool isChange = false;
																	if (commonParam != commonParamWork) {
																		var commonParamInfo = CommonParamHelper.FindCommonParam(commonParam);
																		var commonParamWorkInfo = CommonParamHelper.FindCommonParam(commonParamWork);
																		if (commonParamInfo != null && commonParamWorkInfo != null && commonParamInfo.CommonParamGroup != null && commonParamInfo.CommonParamGroup == commonParamWorkInfo.CommonParamGroup) {
																			var baseCommonParamInfo = commonParamInfo.CommonParamGroup.FindBaseParam();
																			if (baseCommonParamInfo != null && baseCommonParamInfo == commonParamInfo) {
																				isChange = true;
																			}
																		}
																	}
																	// Дата архива. Параметр без группы, поэтому заменяем принудительно tpay на tarh.
																	if (vdCommonParam == VdCommonFieldEnum.TimeNormal) {
																		isChange = true;
																	}

																	if (isChange) {
																		mst.ParamArchive = measureParam;
																	}
																}
															}
															// The current parameter is found by SPParamId. Ids
															// on the skip list are dropped. Time and
															// SerialNumber switch to the id of the type's "Time"
															// or "SerialNumber" measure parameter when that
															// exists, and other ids go through
															// СhangeEquipTypeParamId. Exactly one measure
															// parameter must carry the resulting id; none or
															// several gives UnknownEquipParam.
															if (keyValuePair.Value.CurrentParametr != null) {
																int equipTypeParamId = keyValuePair.Value.CurrentParametr.CurrentParameterId.SPParamId;

																// Пропускаемые параметры из текущих значений.
																if (ExternalHelper.SkipedEquipTypParamIds.Contains(equipTypeParamId)) {
																	// Skips only the current binding of this key; an
																	// archive binding already made for it stays.
																	continue;
																}

																// Параметры СН и время. Их не преобразуем.
																if (commonParamWork == CommonParamEnum.Equip_Time) {
																	var dbMeasureParam = equipBagPair.Equip.EquipType.Info.FindMeasureParam("Time");
																	equipTypeParamId = dbMeasureParam?.EquipTypeParamId ?? equipTypeParamId;
																} else if (commonParamWork == CommonParamEnum.Equip_SerialNumber) {
																	var dbMeasureParam = equipBagPair.Equip.EquipType.Info.FindMeasureParam("SerialNumber");
																	equipTypeParamId = dbMeasureParam?.EquipTypeParamId ?? equipTypeParamId;
																} else {
																	ExternalHelper.СhangeEquipTypeParamId(ref equipTypeParamId);
																}

																var mps = equipBagPair.Equip.EquipType.Info.GetMeasureParams().Where(c => c.EquipTypeParamId.HasValue && c.EquipTypeParamId.Value == equipTypeParamId).ToArray();
																if (mps.Length == 0) {
																	// ОШИБКА
																	equipAssignScheme.Error = ErrorEnum.EquipSchemeError_UnknownEquipParam;
																	break;
																} else if (mps.Length > 1) {
																	// ОШИБКА
																	equipAssignScheme.Error = ErrorEnum.EquipSchemeError_UnknownEquipParam;
																	break;
																} else {
																	mst.ParamCurrent = mps[0];
																}
															}
														}
													}
													// Обработка стандартных параметров в протоколе Galleza DIspatcher
													if (equipAssignScheme.Error == ErrorEnum.NotSet) {
														// If no time parameter was bound, one is added with
														// a current value only. This needs the scheme to
														// have an Equip_Time parameter without a channel,
														// and the type to have a "Time" measure parameter
														// with a nonzero id.
														if (!dictExternalMst.TryGetValue(new SchemeParamKey(CommonParamEnum.Equip_Time, null), out var mst)) {
															var mp = equipBagPair.Equip.EquipType.Info.FindMeasureParam("Time");
															if (mp != null) {
																var equipTypeParamId = mp.EquipTypeParamId;
																if (equipTypeParamId != null) {
																	// Пропускаемые параметры из текущих значений.
																	if (equipTypeParamId != 0) {
																		var schemeParam = equipAssignScheme.Scheme.SchemeInfo.AllSchemeParams.FirstOrDefault(c => c.CommonParam.Type == CommonParamEnum.Equip_Time && c.ChannelKey == null);
																		if (schemeParam != null) {
																			mst = new ExternalMeasureSchemeParam();
																			mst.MeasureScheme = equipAssignScheme;
																			mst.SchemeParam = schemeParam;
																			mst.ParamCurrent = mp;
																			dictExternalMst.Add(new SchemeParamKey(CommonParamEnum.Equip_Time, null), mst);
																		}
																	}
																}
															}
														}
													}

													if (equipAssignScheme.Error == ErrorEnum.NotSet) {
														// Same default as for time, using the "SerialNumber"
														// measure parameter and the Equip_SerialNumber
														// scheme parameter.
														if (!dictExternalMst.TryGetValue(new SchemeParamKey(CommonParamEnum.Equip_SerialNumber, null), out var mst)) {
															var mp = equipBagPair.Equip.EquipType.Info.FindMeasureParam("SerialNumber");
															if (mp != null) {
																var equipTypeParamId = mp.EquipTypeParamId;
																if (equipTypeParamId != null) {
																	// Пропускаемые параметры из текущих значений.
																	if (equipTypeParamId != 0) {
																		var schemeParam = equipAssignScheme.Scheme.SchemeInfo.AllSchemeParams.FirstOrDefault(c => c.CommonParam.Type == CommonParamEnum.Equip_SerialNumber && c.ChannelKey == null);
																		if (schemeParam != null) {
																			mst = new ExternalMeasureSchemeParam();
																			mst.MeasureScheme = equipAssignScheme;
																			mst.SchemeParam = schemeParam;
																			mst.ParamCurrent = mp;
																			dictExternalMst.Add(new SchemeParamKey(CommonParamEnum.Equip_SerialNumber, null), mst);
																		}
																	}
																}
															}
														}
													}

													// For MIRES two maximum power parameters are bound
													// by name when nothing holds them yet. The archive
													// side is set when the measure parameter has the
													// Period flag, and the current side when it has the
													// Current flag and a nonzero id; a parameter can
													// have both.
													if (equipAssignScheme.Error == ErrorEnum.NotSet && equipAssignScheme.Equip.EquipType.Code == EquipTypeCodeEnum.MIRES) {
														VsDefaultParam[] paramArchive = new VsDefaultParam[] {
															new VsDefaultParam("PmaxTсум", CommonParamEnum.MaxPowerH),
															new VsDefaultParam("QmaxTсум", CommonParamEnum.MaxReactivePowerH),
														};
														for (int i = 0; i < paramArchive.Length; i++) {
															var pchDefaultParam = paramArchive[i];
															if (!dictExternalMst.TryGetValue(new SchemeParamKey(pchDefaultParam.CommonParam, null), out var mst)) {
																var mp = equipBagPair.Equip.EquipType.Info.FindMeasureParam(pchDefaultParam.MeasureParamName);
																if (mp != null) {
																	var schemeParam = equipAssignScheme.Scheme.SchemeInfo.AllSchemeParams.FirstOrDefault(c => c.CommonParam.Type == pchDefaultParam.CommonParam && c.ChannelKey == null);
																	if (schemeParam != null) {
																		mst = new ExternalMeasureSchemeParam();
																		mst.MeasureScheme = equipAssignScheme;
																		mst.SchemeParam = schemeParam;
																		if (mp.Type.HasFlag(MeasureTypeEnum.Period)) {
																			mst.ParamArchive = mp;
																		}
																		if (mp.Type.HasFlag(MeasureTypeEnum.Current)) {
																			if (mp.EquipTypeParamId != null && mp.EquipTypeParamId != 0) {
																				mst.ParamCurrent = mp;
																			}
																		}
																		dictExternalMst.Add(new SchemeParamKey(pchDefaultParam.CommonParam, null), mst);
																	}
																}
															}
														}
													}
													// A parameter bound only to an archive field also
													// gets it as its current value when that field has
													// the Current flag and a nonzero id. Parameters get
													// ids and are attached only when the scheme has no
													// error, so a failed scheme stays listed with no
													// parameters.
													if (equipAssignScheme.Error == ErrorEnum.NotSet) {
														// Проверка наличия архивных и текущих параметров
														foreach (var mst in dictExternalMst) {
															if (mst.Value.ParamArchive != null && mst.Value.ParamCurrent == null && mst.Value.ParamArchive.Type.HasFlag(MeasureTypeEnum.Current)) {
																if (mst.Value.ParamArchive.EquipTypeParamId != null && mst.Value.ParamArchive.EquipTypeParamId != 0) {
																	mst.Value.ParamCurrent = mst.Value.ParamArchive;
																}
															}
															mst.Value.Id = result.GetDynamicId(result.MeasureSchemeParams.Keys);
															equipAssignScheme.Params.Add(mst.Value);
															result.MeasureSchemeParams.Add(mst.Value.Id, mst.Value);
														}
													}
												}
											}
										}
									}
								}
							}
							// Assignments are published only after all rows of this meter are
							// done, so their start counters are complete before the counters get
							// ids.
							foreach (var pair in dictExternalEquipAssigns) {
								if (pair.Value.Error <= ErrorEnum.NotSet) {
									pair.Value.Equip.EquipAssigns.Add(pair.Value);

									pair.Value.Id = result.GetDynamicId(result.EquipAssigns.Keys);
									result.EquipAssigns.Add(pair.Value.Id, pair.Value);

									foreach (var equipAssignField in pair.Value.EquipAssignFields) {
										equipAssignField.Id = result.GetDynamicId(result.EquipAssignFields.Keys);
										result.EquipAssignFields.Add(equipAssignField.Id, equipAssignField);
									}
								}
							}
						}
					}
					#endregion

					#endregion
				}
			}
			return result;
		}

		/// <summary>
		/// The result always carries the Dispatcher scheme id. A positive UID selects a system
		/// scheme by type: it is converted, checked against the unsupported set, turned into a Guid
		/// and loaded from the server database. Otherwise a non-system scheme with the same name is
		/// used, or a dependent scheme is built from the channels. Every failure returns early with
		/// Error set and SchemeInfo left empty.
		/// </summary>
		private ExternalScheme CreateExternalScheme(ExternalWork work, DbVdScheme vdScheme, DbVdSchemeMeasureChannel[] vdMeasureChannels) {
			var result = new ExternalScheme();
			result.Id = vdScheme.Id;
			if (vdScheme.UID > 0) {
				// Конвертирование схемы
				var schemeType = ConvertSchemeTypeFromVdToSp4(vdScheme.UID);
				if (NotSuportedSchemeTypes.Contains(schemeType)) {
					// ОШИБКА support схема
					result.Error = ErrorEnum.EquipSchemeError_NoSupported;
					return result;
				}

				var schemeGuid = SchemeHelper.GetGuid(schemeType);
				if (schemeGuid == null) {
					//Неизвестная схема
					result.Error = ErrorEnum.EquipSchemeError_Unknown;
					return result;
				}

				// Загрузка схемы с сервера
				using (UnitOfWork uow = work.Client.CreateUnitOfWork(false)) {
					DbScheme dbScheme = SchemeHelper.GetScheme(uow, schemeGuid.Value);
					if (dbScheme == null) {
						// Неизвестная схема
						result.Error = ErrorEnum.EquipSchemeError_Unknonw_Type;
						return result;
					}
					SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbScheme));
					if (schemeInfo == null) {
						//Неизвестная схема
						result.Error = ErrorEnum.EquipSchemeError_Unknonw_Type;
						return result;
					}
					result.SchemeInfo = schemeInfo;
				}
			} else {
				// Загрузка схемы с сервера
				using (UnitOfWork uow = work.Client.CreateUnitOfWork(false)) {
					// Names are compared in lower case, so the match ignores case, and the first
					// matching scheme wins.
					DbScheme dbScheme = uow.Query<DbScheme>().FirstOrDefault(it => !it.IsSystem && it.Name.ToLower() == vdScheme.Name.ToLower());
					if (dbScheme != null) {
						var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbScheme));
						if (schemeInfo == null) {
							//Неизвестная схема
							result.Error = ErrorEnum.EquipSchemeError_Unknonw_Type;
							return result;
						}
						result.SchemeInfo = schemeInfo;
					} else {
						// Создание зависимой схемы
						var schemeInfo = new SchemeInfo();
						schemeInfo.Name = vdScheme.Name;
						schemeInfo.IsSystem = false;
						// Starts from the control parameter and is widened by the channel flags
						// below. For example, an unmapped control parameter with channels TS_in
						// and HVS gives TS | HVS. With no flag at all, the scheme fails with
						// EquipSchemeError_Type.
						schemeInfo.SystemType = ConvertControlParamFromVdToSp4((VdControlParamEnum)vdScheme.ControlParamId);
						schemeInfo.IsOpen = vdScheme.IsDependent;
						schemeInfo.IsDependent = true;

						if (vdMeasureChannels != null) {
							foreach (var dbVdSchemeMeasureChannel in vdMeasureChannels) {
								var vdMeasureChannel = (VdMeasureChannelEnum)dbVdSchemeMeasureChannel.MeasureChannelId;
								switch (vdMeasureChannel) {
									// These three channel kinds add no channel and no system flag.
									case VdMeasureChannelEnum.MBUS_SO:
									case VdMeasureChannelEnum.MBUS_GVS:
									case VdMeasureChannelEnum.ES_0:
										continue;
								}
								SchemeChannelKey key = null;
								if ((key = ConvertSchemeChannelFromVdToSp4(vdMeasureChannel, dbVdSchemeMeasureChannel.MeasureChannelNumber)) == null) {
									// ОШИБКА
									result.Error = ErrorEnum.EquipSchemeError_No_MeasureCh;
									return result;
								}
								schemeInfo.Channels.Add(new SchemeChannelInfo(schemeInfo, key));
								// continue inside this switch moves on to the next channel.
								// Channel types not listed still add their channel but no system
								// flag.
								switch (key.ChannelType) {
									case SchemeChannelTypeEnum.TS_in:
									case SchemeChannelTypeEnum.TS_out:
									case SchemeChannelTypeEnum.SO_1:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.TS;
										continue;
									case SchemeChannelTypeEnum.GVS_1:
									case SchemeChannelTypeEnum.GVS_2:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.GVS;
										continue;
									case SchemeChannelTypeEnum.HVS:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.HVS;
										continue;
									case SchemeChannelTypeEnum.G:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.GS;
										continue;
									case SchemeChannelTypeEnum.P_1:
									case SchemeChannelTypeEnum.V:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.PS;
										continue;
									case SchemeChannelTypeEnum.MS:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.MS;
										continue;
									case SchemeChannelTypeEnum.Podpitka:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.Podpitka;
										continue;
									case SchemeChannelTypeEnum.I:
									case SchemeChannelTypeEnum.Pn:
										schemeInfo.SystemType |= SchemeSystemTypeEnum.ES;
										continue;
								}
							}
						}
						if (schemeInfo.SystemType == SchemeSystemTypeEnum.NotSet) {
							result.Error = ErrorEnum.EquipSchemeError_Type;
							return result;
						}
						result.SchemeInfo = schemeInfo;
					}
				}
			}
			return result;
		}
		#endregion

		#region LoadTables
		/// <summary>
		/// Tables are cleared only when this connection owns the ExternalData. Then each linked
		/// connection loads its tables into the same work, in dictionary order.
		/// </summary>
		public override void LoadTables(ExternalWork work) {
			ExternalData external = work.ExternalData;
			if (external.Owner == this) {
				external.ClearTables();
			}

			ReflectionDictionary dictionary = new ReflectionDictionary();
			using (BaseDataLayer dataLayer = VspSimpleDataLayer.Create(dictionary, dataStoreVd)) {
				using (Session session = new Session(dataLayer)) {
					foreach (var connSp3 in sp3Connections.Values) {
						connSp3.LoadTables(work);
					}
				}
			}
		}
		#endregion

		#region OnLoadDataTable
		/// <summary>
		/// Objects that are not equipment tables, and tables without a meter, give null.
		/// </summary>
		protected override DataTable OnLoadDataTable(ExternalWork work, ExternalDataObject obj, int? rowsPart) {
			DataTable dt = null;
			ExternalEquipTable et = null;
			if (obj is ExternalEquipTable) {
				et = (ExternalEquipTable)obj;
				if (et.Equip != null) {
					// Only tables of meters that came from a linked ObvaTo3 server return data;
					// everything else gives null.
					if (et.Equip.Owner is ExternalConnectionObvaTo3) {
						dt = ((ExternalConnectionObvaTo3)et.Owner).LoadDataTable(work, obj, rowsPart);
					}
				}
			}
			return dt;
		}
		#endregion

		#region СhangeCommonParam
		/// <summary>
		/// Rewrites commonParamWork in four stages, and each later stage can overwrite an earlier
		/// one. The first stage depends on whether a channel key exists, the second on the
		/// equipment type, the third on the scheme's system type, and the last covers electric
		/// meters with a Dispatcher channel but no scheme channel. When no rule matches, the value
		/// stays as it came in.
		/// </summary>
		internal static void СhangeCommonParam(VdCommonFieldEnum vdCommonParam, SchemeInfo schemeInfo, EquipTypeCodeEnum? equipType, bool hasSchemeChannelKey, bool? hasVdChannel, ref CommonParamEnum commonParamWork) {
			// Часовой, суточный, диагностический танные.
			if (hasSchemeChannelKey == false) {
				switch (vdCommonParam) {
					case VdCommonFieldEnum.VolumeGasWork: // Вр_Vоб
						commonParamWork = CommonParamEnum.VolumeGasCustomH; // TVolumeGasWork
						break;

					case VdCommonFieldEnum.VolumeGasStandart: // Станд_Vоб
						commonParamWork = CommonParamEnum.VolumeGasStandartH; // TVolumeGasStandart
						break;

					case VdCommonFieldEnum.TimeNormal: // НСн_ДВС
						commonParamWork = CommonParamEnum.Equip_DateTime; // DateTime
						break;

					case VdCommonFieldEnum.TimeNS:
						commonParamWork = CommonParamEnum.Equip_TimeWork1;  // Time1
						break;

					// Without a channel, both volume fields map to the average; the equipment type
					// stage below can still send ExpenseVolume to the primary or secondary volume.
					case VdCommonFieldEnum.ExpenseVolumeAverage:
					case VdCommonFieldEnum.ExpenseVolume:
						commonParamWork = CommonParamEnum.ExpenseVolumeAverage;
						break;

					case VdCommonFieldEnum.SpecificVolumeThermalEnergy:
						commonParamWork = CommonParamEnum.SpecificVolumeThermalEnergy;
						break;

					case VdCommonFieldEnum.ThermalEnergyAtSensorFailureSO:
						commonParamWork = CommonParamEnum.ThermalEnergyAtSensorFailureSO;
						break;

					case VdCommonFieldEnum.ThermalEnergyAtSensorFailureGVS:
						commonParamWork = CommonParamEnum.ThermalEnergyAtSensorFailureGVS;
						break;
				}
			} else {
				switch (vdCommonParam) {
					case VdCommonFieldEnum.StatusWord:
					case VdCommonFieldEnum.StatusWordSO:
					case VdCommonFieldEnum.StatusWordGVS:
						commonParamWork = CommonParamEnum.StatusWord;
						break;

					case VdCommonFieldEnum.TimeWork: // Work
						commonParamWork = CommonParamEnum.TimeWork;
						break;

					case VdCommonFieldEnum.TimeIdle: // Idle
						commonParamWork = CommonParamEnum.TimeIdle;
						break;

					case VdCommonFieldEnum.TimeGLessGminHVS:
						commonParamWork = CommonParamEnum.TimeGLessGminHVS_s;
						break;

					case VdCommonFieldEnum.TimeGMoreGmaxHVS:
						commonParamWork = CommonParamEnum.TimeGMoreGmaxHVS_s;
						break;

					case VdCommonFieldEnum.TimePLessPminHVS:
						commonParamWork = CommonParamEnum.TimePLessPminHVS_s;
						break;

					case VdCommonFieldEnum.TimePMorePmaxHVS:
						commonParamWork = CommonParamEnum.TimePMorePmaxHVS_s;
						break;

					case VdCommonFieldEnum.TimeIdleSensorNotLink:
						commonParamWork = CommonParamEnum.TimeIdleSensorNotLink_s;
						break;

					case VdCommonFieldEnum.TimeIdleSensorFailureTS:
					case VdCommonFieldEnum.TimeIdleSensorFailureSO:
					case VdCommonFieldEnum.TimeIdleSensorFailureGVS:
						commonParamWork = CommonParamEnum.TimeIdleSensorFailure_s;
						break;

					case VdCommonFieldEnum.ExpenseWeightAverage:
						commonParamWork = CommonParamEnum.ExpenseWeightCurrent; // "G"
						break;

					case VdCommonFieldEnum.ExpenseVolumeAverage:
						commonParamWork = CommonParamEnum.ExpenseVolumeCurrent; // "V"
						break;

					case VdCommonFieldEnum.Level:
						commonParamWork = CommonParamEnum.Level; // LEVEL
						break;
				}
			}

			// With no equipment type, the type-specific overrides are skipped.
			if (equipType != null) {
				// Параметр Volume (VdCommonFieldEnum.ExpenseVolume)
				if (vdCommonParam == VdCommonFieldEnum.ExpenseVolume) {
					switch (equipType.Value) {
						// V_prim
						case EquipTypeCodeEnum.ESVG:
						case EquipTypeCodeEnum.ESVG_Migr:
						case EquipTypeCodeEnum.TV_7_4:
							commonParamWork = CommonParamEnum.ExpenseVolumePrimary;
							break;

						case EquipTypeCodeEnum.Estafeta:
						case EquipTypeCodeEnum.SVTC:
							commonParamWork = CommonParamEnum.ExpenseVolumeSecondary;
							break;
					}
				}
				// Время непроизвольного отсутствия/отключения питающего напряжения (VdCommonFieldEnum.TimeIdlePowerLack)
				else if (vdCommonParam == VdCommonFieldEnum.TimeIdlePowerLack) {
					switch (equipType.Value) {
						case EquipTypeCodeEnum.VPT_9_8:
						case EquipTypeCodeEnum.Carat_315_ECO_1:
						case EquipTypeCodeEnum.VTD_1_ECO:
							commonParamWork = CommonParamEnum.TimeIdlePowerLack;
							break;
					}
				}
				// Время отказа датчиков ТС
				else if (vdCommonParam == VdCommonFieldEnum.TimeIdleSensorFailureTS) {
					if (equipType.Value == EquipTypeCodeEnum.VTP_1_3_ECO) {
						commonParamWork = CommonParamEnum.TimeIdleSensorFailureTS_s;
					}
				}
				// Time, время 
				else if (vdCommonParam == VdCommonFieldEnum.TimeNS) {
					switch (equipType.Value) {
						case EquipTypeCodeEnum.Owen:
						case EquipTypeCodeEnum.IVTM_7_M1_07:
						case EquipTypeCodeEnum.IVTM_7_M2_07:
						case EquipTypeCodeEnum.IVTM_7_M5_01:
						case EquipTypeCodeEnum.Karat_84:
							commonParamWork = CommonParamEnum.TimeIdle;
							break;
					}
				}
			}

			#region чистые
			if (schemeInfo != null) {
				// Applies to schemes that have the GVS flag but not the TS flag.
				if (!schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.TS) && schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.GVS)) {
					if (vdCommonParam == VdCommonFieldEnum.TimeExpenseVolumeReverseMoreDirect) {
						commonParamWork = CommonParamEnum.TimeExpenseVolumeReverseMoreDirect_s;
					}
				}
				// Тепловые схемы
				if (schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.TS) || schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.SV)) {
					if (vdCommonParam == VdCommonFieldEnum.WeightAtLeak) {
						commonParamWork = CommonParamEnum.WeightAtLeak;
					} else if (vdCommonParam == VdCommonFieldEnum.VolumeAtLeak) {
						commonParamWork = CommonParamEnum.VolumeAtLeak;
					}
				}
				// В часовом архиве для СВКТ поля  и Vобр1 и Vобр2 интегралы с поля Vобр1, объеденить поля можно только для типов тепловых схем с "ТС"
				if (!hasSchemeChannelKey) {
					// The system type must equal one of these single types exactly, so combined
					// types such as TS | GVS skip this step. For example, in a TS scheme, a
					// parameter that is its group's base is replaced by the group member for TS;
					// an SV scheme with no SV member falls back to the TS member.
					if (schemeInfo.SystemType == SchemeSystemTypeEnum.TS || schemeInfo.SystemType == SchemeSystemTypeEnum.SV || schemeInfo.SystemType == SchemeSystemTypeEnum.GVS || schemeInfo.SystemType == SchemeSystemTypeEnum.Podpitka || schemeInfo.SystemType == SchemeSystemTypeEnum.HVS || schemeInfo.SystemType == SchemeSystemTypeEnum.PS || schemeInfo.SystemType == SchemeSystemTypeEnum.GS) {
						var commonParamInfo = CommonParamHelper.FindCommonParam(commonParamWork);
						if (commonParamInfo != null && commonParamInfo.CommonParamGroup != null) {
							var baseCommonParamInfo = commonParamInfo.CommonParamGroup.FindBaseParam();
							if (baseCommonParamInfo != null && baseCommonParamInfo.Type == commonParamWork) {
								var param = commonParamInfo.CommonParamGroup.FindParam(schemeInfo.SystemType);
								// SVKG pipelines
								if (param == null && schemeInfo.SystemType == SchemeSystemTypeEnum.SV) {
									param = commonParamInfo.CommonParamGroup.FindParam(SchemeSystemTypeEnum.TS);
								}
								if (param != null) {
									commonParamWork = param.Type;
								}
							}
						}
					}
				}
			}
			#endregion

			#region сложные типы
			// A null hasVdChannel skips this stage.
			if (equipType != null && hasVdChannel != null) {
				// This is the case of a Dispatcher channel with no scheme channel, as with the
				// electric channels dropped in LoadDefines.
				if (!hasSchemeChannelKey && hasVdChannel.Value) {
					if (equipType.Value == EquipTypeCodeEnum.NARTIS || equipType.Value == EquipTypeCodeEnum.Magika_RS) {
						switch (vdCommonParam) {
							// Активная энергия прямого направления
							case VdCommonFieldEnum.ElectricEnergyActiveDirect: {
								commonParamWork = CommonParamEnum.TElectricEnergyActiveDirect;
								break;
							}
							// Активная энергия обратного направления
							case VdCommonFieldEnum.ElectricEnergyActiveReverse: {
								commonParamWork = CommonParamEnum.TElectricEnergyActiveReverse;
								break;
							}
							// Реактивная энергия прямого направления
							case VdCommonFieldEnum.ElectricEnergyReactiveDirect: {
								commonParamWork = CommonParamEnum.TElectricEnergyReactiveDirect;
								break;
							}
							// Реактивная энергия обратного направления
							case VdCommonFieldEnum.ElectricEnergyReactiveReverse: {
								commonParamWork = CommonParamEnum.TElectricEnergyReactiveReverse;
								break;
							}
						}
					} else if (equipType.Value == EquipTypeCodeEnum.MIRES) {
						switch (vdCommonParam) {
							// Активная энергия прямого направлени
							case VdCommonFieldEnum.ElectricEnergyActiveDirect: {
								commonParamWork = CommonParamEnum.ET_A_p;
								break;
							}
							// Реактивная энергия прямого направлени
							case VdCommonFieldEnum.ElectricEnergyReactiveDirect: {
								commonParamWork = CommonParamEnum.ET_R_p;
								break;
							}
						}
					}
				}
			}
			#endregion
		}
		#endregion

		#region ConvertSchemeTypeFromVdToSp4
		/// <summary>
		/// One value is mapped to NotSupported. Every other value is cast to SchemeTypeEnum as a
		/// number, and the caller then checks it against NotSuportedSchemeTypes and
		/// SchemeHelper.GetGuid.
		/// </summary>
		private SchemeTypeEnum ConvertSchemeTypeFromVdToSp4(int schemeType) {
			SchemeTypeEnum result;
			if (schemeType == 83) {
				result = SchemeTypeEnum.NotSupported;
			} else {
				result = (SchemeTypeEnum)schemeType;
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Each branch builds a key. The control GVS input maps to GVS_1 with the third argument
		/// true, and the three phase channels map to Pn with fixed numbers 1 to 3, ignoring
		/// channelNumber. Any other channel is cast to SchemeChannelTypeEnum as a number and keeps
		/// its number.
		/// </summary>
		internal static SchemeChannelKey ConvertSchemeChannelFromVdToSp4(VdMeasureChannelEnum channelType, int channelNumber) {
			SchemeChannelKey result = null;
			switch (channelType) {
				case VdMeasureChannelEnum.GVS_contr_in: {
					// В galleza DIspatcher использует один канал для подключения обычного и контрольного прибора.
					result = new SchemeChannelKey(SchemeChannelTypeEnum.GVS_1, channelNumber, true);
					break;
				}
				case VdMeasureChannelEnum.TS_in: {
					result = new SchemeChannelKey(SchemeChannelTypeEnum.TS_in, channelNumber, false);
					break;
				}
				case VdMeasureChannelEnum.TS_out: {
					result = new SchemeChannelKey(SchemeChannelTypeEnum.TS_out, channelNumber, false);
					break;
				}
				case VdMeasureChannelEnum.ES_F1: {
					result = new SchemeChannelKey(SchemeChannelTypeEnum.Pn, 1, false);
					break;
				}
				case VdMeasureChannelEnum.ES_F2: {
					result = new SchemeChannelKey(SchemeChannelTypeEnum.Pn, 2, false);
					break;
				}
				case VdMeasureChannelEnum.ES_F3: {
					result = new SchemeChannelKey(SchemeChannelTypeEnum.Pn, 3, false);
					break;
				}
				default: {
					result = new SchemeChannelKey((SchemeChannelTypeEnum)channelType, channelNumber, false);
					break;
				}
			}
			return result;
		}

		#region ConvertControlParamFromVdToSp4
		/// <summary>
		/// SO and TS both map to TS; any value not listed gives NotSet.
		/// </summary>
		internal static SchemeSystemTypeEnum ConvertControlParamFromVdToSp4(VdControlParamEnum controlParam) {
			switch (controlParam) {
				case VdControlParamEnum.SO_GVS: {
					return SchemeSystemTypeEnum.SO_GVS;
				}
				case VdControlParamEnum.HVS: {
					return SchemeSystemTypeEnum.HVS;
				}
				case VdControlParamEnum.ES: {
					return SchemeSystemTypeEnum.ES;
				}
				case VdControlParamEnum.GS: {
					return SchemeSystemTypeEnum.GS;
				}
				case VdControlParamEnum.PS: {
					return SchemeSystemTypeEnum.PS;
				}
				case VdControlParamEnum.MS: {
					return SchemeSystemTypeEnum.MS;
				}
				case VdControlParamEnum.GVS: {
					return SchemeSystemTypeEnum.GVS;
				}
				case VdControlParamEnum.PODPITKA: {
					return SchemeSystemTypeEnum.Podpitka;
				}
				case VdControlParamEnum.SO:
				case VdControlParamEnum.TS: {
					return SchemeSystemTypeEnum.TS;
				}
				case VdControlParamEnum.SV: {
					return SchemeSystemTypeEnum.SV;
				}
				case VdControlParamEnum.LEVEL: {
					return SchemeSystemTypeEnum.Level;
				}
				case VdControlParamEnum.PRESSURE: {
					return SchemeSystemTypeEnum.Pressure;
				}
				case VdControlParamEnum.TEMPERATURE: {
					return SchemeSystemTypeEnum.Temperature;
				}
				case VdControlParamEnum.VO: {
					return SchemeSystemTypeEnum.VO;
				}
				default: {
					return SchemeSystemTypeEnum.NotSet;
				}
			}
		}
		#endregion

		#region ConvertMeasureUnitFromVdToSp4
		/// <summary>
		/// Перевод ед. измерения из GALLEZA Dispatcher.
		/// </summary>
		/// <param name="vdBaseMeasureUnitId">ID ед. измерения в GALLEZA Dispatcher.</param>
		/// <returns>Ед. измерения или null, если соответствия нет.</returns>
		private MeasureUnitInfo ConvertMeasureUnitFromVdToSp4(int vdBaseMeasureUnitId) {
			MeasureUnitInfo measureUnit = null;
			switch (vdBaseMeasureUnitId) {
				case 1: // Вт
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.W]; // Вт
					break;

				case 2: // Гкал
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Gkal]; // Гкал
					break;

				case 8: // Кубические метры (корректированные)
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3c];
					break;

				case 10: // м3
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3]; // м³
					break;

				case 13: // кг
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KiloGram]; // кг
					break;

				case 15: // т
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Thoun]; // т
					break;

				case 18: // об
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Count]; // шт
					break;

				case 20: // кПа
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.KPa]; // кПа
					break;

				case 22: // кВт*ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kWh]; // кВт*ч
					break;

				case 25: // МВт*ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MWh]; // МВт*ч
					break;

				case 36: // °C
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Gradus_celsii]; // °C
					break;

				case 38: // Тонн-км
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.ThounKm]; // Тонн-км
					break;

				case 47: // дм3
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.dm3]; // дм3
					break;

				case 49: // Гкал/ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Gkal_h]; // Гкал/ч
					break;

				case 59: // Тонн*°C
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.ThounGradusC]; // Тонн*°C
					break;

				case 61: // Вт*ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Wh]; // Вт*ч
					break;

				case 63: // кВт
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kW]; // кВт
					break;

				case 65: // кВА
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kVa]; // кВА
					break;

				case 66: // kB*A*ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kVAh]; // кВА*ч
					break;

				case 72: // кВАр*ч
					measureUnit = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.kVArh]; // кВАр*ч
					break;
			}
			return measureUnit;
		}
		#endregion

		#endregion
	}
}
