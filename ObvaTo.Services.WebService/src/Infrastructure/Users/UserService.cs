/*
 * Reads and writes user accounts through XPO units of work from VspClient. It turns stored users,
 * their link collections and their per-user property objects into JSON arrays or the User model,
 * and back again. Each public method opens its own unit of work and disposes it before returning.
 * Save is the only method that commits, and it builds every change in one session first. Lookup
 * lists hold only what the caller's StatusInfo permits. The test email and SMS methods read system
 * settings in a short-lived session and then pass the collected data to SystemService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Infrastructure.Systems;
using ObvaTo.Services.WebService.Infrastructure.UserGroups;
using ObvaTo.Services.WebService.Models.Systems;
using ObvaTo.Services.WebService.Models.User;

namespace ObvaTo.Services.WebService.Infrastructure.Users
{
	/// <summary>
	/// User accounts for the web client, by the rules of the desktop client's user form: groups, access
	/// lists, rights, password rules, mailing, notification and map settings, account events.
	/// </summary>
	internal class UserService : BaseService
	{
		public UserService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
		{
		}

		public async Task<JArray> Users()
		{
			// ToArray loads every user before the projection, so the JObjects are built in memory
			// inside Task.Run. A group link whose group is missing gives a null name in the groups
			// array.
			return await Task.Run(() =>
			{
				using var session = VspClient.CreateUnitOfWork(true);
				return JArray.FromObject(session.Query<DbUser>().ToArray().Select(r => new JObject
				{
					["id"] = r.Id,
					["name"] = r.FullName,
					["desc"] = r.Note,
					["enabled"] = r.Enabled,
					["email"] = r.Email,
					["phone"] = r.PhoneNumber,
					["groups"] = new JArray(r.UserGroupItems.Select(g => g.UserGroupId?.Name))
				}));
			});
		}

		/// <summary>
		/// The account 'admin' is never deleted.
		/// </summary>
		public Result Delete(int[] ids)
		{
			var result = new Result { Title = "Удаление пользователей:" };
			try
			{
				using var session = VspClient.CreateUnitOfWork(true);
				// An id with no stored user comes back as null and is dropped, so unknown ids are
				// skipped instead of failing the batch.
				var users = session.GetObjectsByKey(VspDataHelper.XpoClasses.DbUser, ids, true).Cast<DbUser>().Where(r => r != null).ToArray();
				// FullName is lower-cased before the comparison, so 'Admin' also matches. If any
				// selected user matches, nothing in the batch is deleted.
				if (users.Any(r => r.FullName.ToLower() == "admin"))
				{
					result.Type = ResultType.Warning;
					result.Text = "Пользователя 'admin' удалить нельзя.";
					return result;
				}

				VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(users));
				result.Text = "Пользователи удалены.";
			}
			catch (Exception e)
			{
				// Any exception, including one from the delete itself, becomes a Danger result
				// that carries the exception message instead of propagating.
				result.Type = ResultType.Danger;
				result.Text = "Не удалось удалить выбранные элементы.";
				result.Error = e.Message;
			}
			return result;
		}

		public Models.User.User User(int id)
		{
			using var session = VspClient.CreateUnitOfWork(true);
			// An unknown id returns null. Otherwise the model is assembled from the user row, its
			// link collections and five property objects, all read in this one session.
			var user = session.GetObjectByKey<DbUser>(id);
			if (user == null)
				return null;

			var access = UserPropertiesAccess.FromDb(session, user);
			var other = UserPropertiesOther.FromDb(session, user);
			var mailing = UserPropertiesMailing.FromDb(session, user);
			var notifications = UserPropertiesNotifications.FromDb(session, user);
			var gis = UserPropertiesDefaultGis.FromDb(session, user);
			// A DefaultSystemNode of 0 maps to SystemNodeUseSystem true with SystemNode null. The
			// stored mailing size is in bytes and is divided down to megabytes, so 5242880 becomes
			// 5. ServerSystemNodes lists every system node, not only the selected ones.
			return new Models.User.User
			{
				Id = user.Id,
				Name = user.Name,
				Domain = user.Domain,
				Desc = user.Note,
				Enabled = user.Enabled,
				SystemNodeUseSystem = other.DefaultSystemNode == 0,
				SystemNode = other.DefaultSystemNode == 0 ? null : other.DefaultSystemNode,
				LimitEquips = access.LimitEquips,
				IncludeRelatedEquips = access.IncludeRelatedEquips,
				LimitPoints = access.LimitMeasureSchemes,
				IncludeRelatedPoints = access.IncludeRelatedMeasureSchemes,
				LimitReports = access.LimitReports,
				UserGroups = user.UserGroupItems.Select(r => r.UserGroupId.Id).ToList(),
				Equips = user.UserEquips.Select(r => r.EquipId.Id).ToList(),
				EquipLists = user.UserEquipLists.Select(r => r.EquipListId.Id).ToList(),
				Points = user.UserMeasureSchemes.Select(r => r.MeasureSchemeId.Id).ToList(),
				PointLists = user.UserMeasureSchemeLists.Select(r => r.MeasureSchemeListId.Id).ToList(),
				PointGroups = user.UserMeasureSchemeGroups.Select(r => r.MeasureSchemeGroupId.Id).ToList(),
				Nodes = user.UserNodes.Select(r => r.NodeId.Id).ToList(),
				Addresses = user.UserAddresses.Select(r => r.AddressId.Id).ToList(),
				Reports = user.UserReports.Select(r => r.ReportId.Id).ToList(),
				BalanceGroups = user.UserBalanceGroups.Select(r => new BalanceGroupProp { Id = r.BalanceGroupId.Id, Value = r.SubGroup }).ToList(),
				ServerSystemNodes = session.Query<DbSystemNode>().ToArray().Select(r => new Models.User.SystemNode { Id = r.Id, Name = r.Name }).ToList(),
				ServerSystemNodesSelected = user.UserSystemNodes.Select(r => new Models.User.SystemNode { Id = r.SystemNodeId.Id, Name = r.SystemNodeId.Name }).ToList(),
				UserRights = UserPropertiesRights.FromDb(session, user).Rights.Select(r => new Models.UserRights.UserRight { Key = r.Key, Value = r.Value }).ToList(),
				Notification = new Notification { Sound = notifications.AllowSound },
				LowestPriority = ToModel(notifications.LowestPriority),
				NormalPriority = ToModel(notifications.NormalPriority),
				HighestPriority = ToModel(notifications.HighestPriority),
				Gis = new Gis { Map = gis.MapId, Connection = gis.ConnectionName },
				Mailing = new Mailing
				{
					Email = user.Email,
					Phone = user.PhoneNumber,
					UseSystem = mailing.UseSystemProperties,
					MaxFilesCount = mailing.ReportEmailMaxFilesCount,
					MaxFilesSize = mailing.ReportEmailMaxFilesSize / 1024 / 1024
				}
			};
		}

		/// <summary>
		/// Each lookup list holds only the objects that StatusInfo allows the caller to see, shaped
		/// by List into id and name pairs.
		/// </summary>
		public JArray Reports() => List<DbReport>(r => StatusInfo.IsAllowedReport(r.Id), r => r.Name);

		public async Task<JArray> Equips() => await Task.Run(() => List<DbEquip>(r => StatusInfo.IsAllowedEquip(r.Id), r => r.FullName));

		/// <summary>
		/// The equipment that the access list of the user (userId) holds.
		/// </summary>
		public async Task<JArray> EquipsFiltered(int userId) => await Task.Run(() =>
		{
			// An unknown userId gives an empty id set, and so an empty array. The result is the
			// user's access list intersected with what the caller may see.
			HashSet<int> ids;
			// The ids are copied out before this session closes, because List opens a session of
			// its own.
			using (var session = VspClient.CreateUnitOfWork(true))
				ids = session.GetObjectByKey<DbUser>(userId)?.UserEquips.Select(r => r.EquipId.Id).ToHashSet() ?? new HashSet<int>();
			return List<DbEquip>(r => ids.Contains(r.Id) && StatusInfo.IsAllowedEquip(r.Id), r => r.FullName);
		});

		public JArray EquipLists() => List<DbEquipList>(r => StatusInfo.IsAllowedEquipList(r.Id), r => r.Name);

		public JArray SystemNodeList() => List<DbSystemNode>(r => StatusInfo.IsAllowedSystemNode(r.Id), r => r.Name);

		public JArray PointGroups() => List<DbMeasureSchemeGroup>(r => StatusInfo.IsAllowedMeasureSchemeGroup(r.Id), r => r.Name);

		/// <summary>
		/// Blocks on the async group list of a UserGroupService created with the same client and
		/// status.
		/// </summary>
		public JArray Groups() => new UserGroupService(VspClient, StatusInfo).Groups().GetAwaiter().GetResult();

		/// <summary>
		/// A user without the right to edit accounts (RightSetDbUser) saves only the own account and only
		/// the password, contacts and personal settings, as in the desktop client.
		/// </summary>
		public Result Save(Models.User.User user, HttpContext httpContext)
		{
			var result = new Result { Title = "Сохранение пользователя:" };
			try
			{
				// Without RightSetDbUser, the groups, name, domain, access lists, rights and
				// enabled flag keep their stored values. Only the password, contacts and personal
				// settings below are written.
				var allowSetUser = VspClient.UserRights.Allow(UserRightEnum.RightSetDbUser);
				if (!allowSetUser && user.Id != VspClient.UserId)
					return Error(result, "Нет прав на изменение пользователя.");

				using var session = VspClient.CreateUnitOfWork(true);
				// A missing Id creates a new, enabled user in the session. It reaches the database
				// only at CommitChanges.
				var dbUser = user.Id.HasValue ? session.GetObjectByKey<DbUser>(user.Id.Value) : new DbUser(session) { Enabled = true };
				if (dbUser == null)
					return Error(result, "Пользователь не найден.");

				// Records who made the change and from which hosts, for the account events written
				// further down.
				var context = new UserAccountEventContext
				{
					User = httpContext.User.Identity?.Name,
					ServerHost = Helpers.Utils.GetLocal(httpContext.Connection),
					Logger = "Web",
					ClientHost = Helpers.Utils.GetRemote(httpContext.Connection)
				};
				// Must be taken before any field changes, because the event logging near the end
				// compares this old state with the new one.
				var snapshot = new UserStateSnapshot(dbUser.Enabled, dbUser.Name, dbUser.Password, dbUser.Domain, dbUser.Email, dbUser.PhoneNumber);
				// Groups are resolved first because the password rules depend on them. A caller
				// without the right, or a null list, keeps the current groups.
				var groups = allowSetUser && user.UserGroups != null
					? session.Query<DbUserGroup>().ToArray().Where(r => user.UserGroups.Contains(r.Id)).ToArray()
					: dbUser.UserGroupItems.Select(r => r.UserGroupId).ToArray();

				// A blank domain is stored as null. A non-null domain marks a domain account,
				// which skips password validation below.
				var domain = allowSetUser ? (!user.Domain.IsNullOrWhiteSpace() ? user.Domain.Trim() : null) : dbUser.Domain;
				// The name is checked as the desktop's user form checks it: not empty, unique with its domain.
				if (allowSetUser && user.Name.IsNullOrWhiteSpace())
					return Error(result, "Наименование не может быть пустым.");
				// The match is trimmed and case-insensitive, so 'abc ' and 'ABC' in the same
				// domain clash. A null domain clashes only with other null domains, and the user
				// being saved is excluded.
				if (allowSetUser && session.Query<DbUser>().ToArray().Any(it => it != dbUser && StringHelper.EqualCompareICTrim(it.Name, user.Name) &&
					(domain == null ? it.Domain == null : StringHelper.EqualCompareICTrim(it.Domain, domain))))
					return Error(result, "Наименование должно быть уникальным.");
				// Validation uses the account settings derived from the resolved groups. A null
				// password is checked as empty, which matches what gets hashed later.
				if (user.SavePassword && domain == null &&
					!AccountSettingsHelper.ValidatePasswordSettings(session, dbUser, AccountSettingsHelper.GetAccountSettings(dbUser, groups), user.Password ?? string.Empty, out var message))
					return Error(result, message);

				if (allowSetUser)
				{
					// Read before any changes so a creation event can be told apart from an
					// activation change.
					var isNew = session.IsNewObject(dbUser);
					dbUser.Enabled = user.Enabled;
					dbUser.Name = user.Name?.Trim();
					dbUser.Domain = domain;
					dbUser.Note = !user.Desc.IsNullOrWhiteSpace() ? user.Desc : null;
					// New group links reuse the group objects already loaded into groups.
					SyncLinks(dbUser.UserGroupItems, groups.Select(r => r.Id), r => r.UserGroupId?.Id, id => new DbUserGroupItem(session) { UserId = dbUser, UserGroupId = groups.First(g => g.Id == id) });

					// A moderator is never left with limits, as in the desktop client.
					var isModerator = groups.Select(r => (UserGroupEnum)r.Code).GetMaxGroupCode().IsModerator();
					var access = UserPropertiesAccess.FromDb(session, dbUser);
					access.LimitEquips = !isModerator && user.LimitEquips;
					access.IncludeRelatedEquips = !isModerator && user.IncludeRelatedEquips;
					access.LimitMeasureSchemes = !isModerator && user.LimitPoints;
					access.IncludeRelatedMeasureSchemes = !isModerator && user.IncludeRelatedPoints;
					access.LimitReports = !isModerator && user.LimitReports;
					if (!isModerator)
					{
						// Each call is skipped when its list in the model is null, so that kind of
						// link keeps its stored state.
						SyncLinks(dbUser.UserEquips, user.Equips, r => r.EquipId?.Id, id => new DbUserEquip(session) { UserId = dbUser, EquipId = session.GetObjectByKey<DbEquip>(id) });
						SyncLinks(dbUser.UserEquipLists, user.EquipLists, r => r.EquipListId?.Id, id => new DbUserEquipList(session) { UserId = dbUser, EquipListId = session.GetObjectByKey<DbEquipList>(id) });
						SyncLinks(dbUser.UserSystemNodes, user.ServerSystemNodesSelected?.Select(r => r.Id), r => r.SystemNodeId?.Id, id => new DbUserSystemNode(session) { UserId = dbUser, SystemNodeId = session.GetObjectByKey<DbSystemNode>(id) });
						SyncLinks(dbUser.UserMeasureSchemes, user.Points, r => r.MeasureSchemeId?.Id, id => new DbUserMeasureScheme(session) { UserId = dbUser, MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(id) });
						SyncLinks(dbUser.UserMeasureSchemeLists, user.PointLists, r => r.MeasureSchemeListId?.Id, id => new DbUserMeasureSchemeList(session) { UserId = dbUser, MeasureSchemeListId = session.GetObjectByKey<DbMeasureSchemeList>(id) });
						SyncLinks(dbUser.UserMeasureSchemeGroups, user.PointGroups, r => r.MeasureSchemeGroupId?.Id, id => new DbUserMeasureSchemeGroup(session) { UserId = dbUser, MeasureSchemeGroupId = session.GetObjectByKey<DbMeasureSchemeGroup>(id) });
						SyncLinks(dbUser.UserNodes, user.Nodes, r => r.NodeId?.Id, id => new DbUserNode(session) { UserId = dbUser, NodeId = session.GetObjectByKey<DbNode>(id) });
						SyncLinks(dbUser.UserAddresses, user.Addresses, r => r.AddressId?.Id, id => new DbUserAddress(session) { UserId = dbUser, AddressId = session.GetObjectByKey<DbAddress>(id) });
						SyncLinks(dbUser.UserReports, user.Reports, r => r.ReportId?.Id, id => new DbUserReport(session) { UserId = dbUser, ReportId = session.GetObjectByKey<DbReport>(id) });
						if (user.BalanceGroups != null)
						{
							// SyncLinks only deletes and creates links, so the SubGroup of each
							// kept link is updated here first. A link whose id is absent from the
							// model keeps its value and is then deleted.
							foreach (var link in dbUser.UserBalanceGroups)
								link.SubGroup = user.BalanceGroups.FirstOrDefault(r => r.Id == link.BalanceGroupId?.Id)?.Value ?? link.SubGroup;
							SyncLinks(dbUser.UserBalanceGroups, user.BalanceGroups.Select(r => r.Id), r => r.BalanceGroupId?.Id,
								id => new DbUserBalanceGroup(session) { UserId = dbUser, BalanceGroupId = session.GetObjectByKey<DbBalanceGroup>(id), SubGroup = user.BalanceGroups.First(r => r.Id == id).Value });
						}
					}
					access.Save(session);

					// A null list leaves the stored rights as they are; the list replaces them.
					if (user.UserRights != null)
					{
						// Rights are replaced as a whole: cleared, then refilled. A right left out
						// of the list is removed, and a duplicate key keeps its last value.
						var rights = UserPropertiesRights.FromDb(session, dbUser);
						rights.Rights.Clear();
						foreach (var right in user.UserRights)
							rights.Rights[right.Key] = right.Value;
						rights.Save(session);
					}

					// At most one event is written: creation for a new user, otherwise activation
					// or deactivation when Enabled changed.
					if (isNew)
						UserAccountEventHelper.CreateEvent(session, dbUser, UserAccountEventCodeEnum.UserCreatedCode, UserAccountEventStatusCodeEnum.UserCreatedCode, context);
					else if (snapshot.Enabled != dbUser.Enabled)
						UserAccountEventHelper.CreateEvent(session, dbUser, dbUser.Enabled ? UserAccountEventCodeEnum.UserActivatedCode : UserAccountEventCodeEnum.UserDeactivatedCode,
							dbUser.Enabled ? UserAccountEventStatusCodeEnum.UserActivatedCode : UserAccountEventStatusCodeEnum.UserDeactivatedCode, context);
				}

				// Only the hash of the password is stored.
				if (user.SavePassword)
					dbUser.Password = CryptHelper.GetHashFromString(user.Password ?? string.Empty);

				// A null Mailing leaves the email, phone and mailing settings as stored.
				if (user.Mailing != null)
				{
					dbUser.Email = !user.Mailing.Email.IsNullOrWhiteSpace() ? user.Mailing.Email : null;
					dbUser.PhoneNumber = !user.Mailing.Phone.IsNullOrWhiteSpace() ? user.Mailing.Phone : null;
					var mailing = UserPropertiesMailing.FromDb(session, dbUser);
					// The limits count only when the system's mailing settings are not used; the size is in megabytes.
					if (!(mailing.UseSystemProperties = user.Mailing.UseSystem))
					{
						mailing.ReportEmailMaxFilesCount = user.Mailing.MaxFilesCount;
						// Megabytes become bytes, so 5 gives 5242880. When UseSystem is true, the
						// stored limits are left untouched.
						mailing.ReportEmailMaxFilesSize = user.Mailing.MaxFilesSize * 1024 * 1024;
					}
					mailing.Save(session);
				}

				// 0 is the system's default server.
				var other = UserPropertiesOther.FromDb(session, dbUser);
				// SystemNodeUseSystem takes precedence over SystemNode, and a null SystemNode also
				// falls back to 0.
				other.DefaultSystemNode = user.SystemNodeUseSystem ? 0 : user.SystemNode ?? 0;
				other.Save(session);

				var notifications = UserPropertiesNotifications.FromDb(session, dbUser);
				// FromModel leaves the settings of a null priority model as they are. The
				// notifications object is saved either way.
				if (user.Notification != null)
					notifications.AllowSound = user.Notification.Sound;
				FromModel(user.LowestPriority, notifications.LowestPriority);
				FromModel(user.NormalPriority, notifications.NormalPriority);
				FromModel(user.HighestPriority, notifications.HighestPriority);
				notifications.Save(session);

				if (user.Gis != null)
				{
					var gis = UserPropertiesDefaultGis.FromDb(session, dbUser);
					gis.MapId = user.Gis.Map;
					gis.ConnectionName = user.Gis.Connection;
					gis.Save(session);
				}

				// Property change events are built from the snapshot before the commit, so they go
				// into the same commit.
				UserAccountEventHelper.LogUserPropEvents(session, dbUser, snapshot, context);
				// The user row is written with its properties.
				if (session.GetObjectsToSave().OfType<DbUserProperty>().Any())
					dbUser.Save();
				// Users, links, properties and events are all written by this single commit. An
				// exception before this line commits nothing.
				session.CommitChanges();

				result.Text = $"Пользователь '{dbUser.FullName}' сохранен.";
				// The id is read after the commit, so a new user returns its key.
				result.Data = new JObject { ["id"] = dbUser.Id };
			}
			catch (Exception e)
			{
				result.Type = ResultType.Danger;
				result.Text = "Не удалось сохранить пользователя.";
				result.Error = e.Message;
			}
			return result;
		}

		/// <summary>
		/// A test email through the system's mailing settings, from the server for common tasks.
		/// </summary>
		public async Task<Result> TestEmail(string email)
		{
			// The data is collected in a session that closes before the await, so no unit of work
			// is held while the test runs.
			SmtpData smtpData;
			using (var session = VspClient.CreateUnitOfWork(true))
			{
				var commonTasksSystemNode = CommonProperties.FromDb(session).CommonTasksSystemNode;
				var properties = SystemPropertiesMailing.FromDb(session);
				// Requires a server for common tasks, where 0 means none. The email settings must
				// be valid and at least one kind of email sending must be enabled.
				if (commonTasksSystemNode == 0)
					return Error(new Result(), "В системных параметрах необходимо задать экземпляр сервера для общих задач.");
				if (!properties.Email.IsGood() || (!properties.NotificationEmailEnable && !properties.ReportEmailEnable))
					return Error(new Result(), "В системных параметрах необходимо задать настройки отправки по Email и разрешить рассылку.");
				smtpData = new SmtpData
				{
					Email = email,
					SystemNodeId = commonTasksSystemNode,
					Host = properties.Email.Host,
					Port = properties.Email.Port,
					User = properties.Email.User,
					Password = CryptHelper.CryptStringToStringUTF8(properties.Email.Password, true),
					SenderEmail = properties.Email.SenderEmail,
					SenderName = properties.Email.SenderName
				};
			}
			return await new SystemService(VspClient, StatusInfo).TestEmail(smtpData);
		}

		/// <summary>
		/// A test SMS through the system's SMS settings, from the server for common tasks.
		/// </summary>
		public async Task<Result> TestSms(string phone)
		{
			SmsData smsData;
			using (var session = VspClient.CreateUnitOfWork(true))
			{
				var commonTasksSystemNode = CommonProperties.FromDb(session).CommonTasksSystemNode;
				var properties = SystemPropertiesSmsSending.FromDb(session);
				if (commonTasksSystemNode == 0)
					return Error(new Result(), "В системных параметрах необходимо задать экземпляр сервера для общих задач.");
				if (!properties.NotificationSmsEnable)
					return Error(new Result(), "В системных параметрах необходимо задать настройки отправки SMS и разрешить отправку уведомлений.");
				// The port is chosen in this order: a COM port name, then a modem id, then a modem
				// pool id, otherwise any modem. For example, no port name and ModemId 3 gives a
				// Modem port with Id 3.
				var sms = properties.Sms;
				smsData = new SmsData
				{
					Phone = phone,
					SystemNodeId = commonTasksSystemNode,
					PortSpeed = (ComPortSpeedEnum)sms.PortSpeed,
					MessageSmsPartCount = sms.MessageSmsPartCount,
					NotificationTextSend = sms.NotificationTextSend,
					Port = !sms.PortName.IsNullOrWhiteSpace() ? new Port { Type = Api.Services.Enums.PortType.Com, Name = sms.PortName }
						: sms.ModemId.HasValue ? new Port { Type = Api.Services.Enums.PortType.Modem, Id = sms.ModemId }
						: sms.ModemPoolId.HasValue ? new Port { Type = Api.Services.Enums.PortType.Pool, Id = sms.ModemPoolId }
						: new Port { Type = Api.Services.Enums.PortType.AnyModem }
				};
			}
			return await new SystemService(VspClient, StatusInfo).TestSms(smsData);
		}

		/// <summary>
		/// Loads every object of T into memory and filters it with allowed. The id comes from the
		/// session's key value, which must be an int.
		/// </summary>
		private JArray List<T>(Func<T, bool> allowed, Func<T, string> name) where T : XPLiteObject
		{
			using var session = VspClient.CreateUnitOfWork(true);
			return JArray.FromObject(session.Query<T>().ToArray().Where(allowed)
				.Select(r => new JObject { ["id"] = (int)session.GetKeyValue(r), ["name"] = name(r) }));
		}

		/// <summary>
		/// Makes the links of the user match ids: links to other ids are deleted, missing ones created
		/// (create sets the user, which puts the link into links). Null ids leave the links as they are.
		/// </summary>
		private static void SyncLinks<T>(XPCollection<T> links, IEnumerable<int> ids, Func<T, int?> idOf, Action<int> create) where T : XPLiteObject
		{
			if (ids == null)
				return;
			// Example: links to 1 and 2 with ids {2, 3} delete the link to 1 and create one to 3.
			// Duplicate ids count once, and a link whose target is null counts as id 0. The loop
			// runs over a copy so it stays valid while links are deleted.
			var wanted = ids.ToHashSet();
			foreach (var link in links.ToArray())
				if (!wanted.Remove(idOf(link) ?? 0))
					link.Delete();
			foreach (var id in wanted)
				create(id);
		}

		/// <summary>
		/// Only hours and minutes of the range reach the model. Seconds are dropped.
		/// </summary>
		private static NotificationPriority ToModel(UserPropertiesNotifications.PrioritySettings settings) => new NotificationPriority
		{
			Email = settings.AllowSendEmail,
			FromHour = settings.AllowSendRange.Start.Hours,
			FromMinutes = settings.AllowSendRange.Start.Minutes,
			ToHour = settings.AllowSendRange.End.Hours,
			ToMinutes = settings.AllowSendRange.End.Minutes
		};

		private static void FromModel(NotificationPriority priority, UserPropertiesNotifications.PrioritySettings settings)
		{
			if (priority == null)
				return;
			settings.AllowSendEmail = priority.Email;
			// The end gets 59 seconds so the whole end minute is inside the range: 08:00 to 17:30
			// is stored as 08:00:00 to 17:30:59.
			settings.AllowSendRange = new TimeSpanRange(new TimeSpan(priority.FromHour, priority.FromMinutes, 0), new TimeSpan(priority.ToHour, priority.ToMinutes, 59));
		}

		private static Result Error(Result result, string text)
		{
			// Validation failures get ResultType.RedRaven, unlike the Danger type set when an
			// exception is caught.
			result.Type = ResultType.RedRaven;
			result.Text = text;
			return result;
		}
	}
}
