/*
 * Runs a SignalR hub that signs a user in through a shared registry of map connections and sends
 * the browser everything it needs to start. `OnConnectedAsync`, `Connect` and `Reconnect` are the
 * entry points, and all three get a `MapConnection` from `Connections` and open its `VspClient`.
 * On success, `Login` fills the result's data with four parts: environment tables from
 * `GetInitJObject`, the client description from `GetVspJObject`, user data from `GetUserJObject`
 * and the current weather. `GetInitJObject` builds fixed lookup tables from enums and helpers, and
 * adds database-backed tables only when the client is opened. The message templates it includes
 * come from `GetEventTemplates`, which calls `GetEquipEventTemplates` and the recursive
 * `GetPointEventTemplates`.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.Analysis;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.WebService.Constants;
using ObvaTo.Services.WebService.Enums;
using ObvaTo.Services.WebService.Helpers;
using ObvaTo.Services.WebService.JsonConverters;

namespace ObvaTo.Services.WebService.Infrastructure
{
    /// <summary>
    /// Only the public methods `Connect` and `Reconnect`, plus the two overrides, are reachable by
    /// clients. Every other member builds JSON for them.
    /// </summary>
    public class ServiceHub : Hub
    {
        /// <summary>
        /// Created anew in the constructor, so each hub instance holds its own timer object.
        /// `Reconnect` and `Login` read its `Weather` value.
        /// </summary>
        private BackgroundServerTimer WeatherTimer { get; set; }
        /// <summary>
        /// Injected registry of connections keyed by user name and connection id. This hub calls
        /// its `Add`, `Remove` and name indexer.
        /// </summary>
        private MapConnections Connections { get; set; }

        public ServiceHub(MapConnections connections)
        {
            WeatherTimer = new BackgroundServerTimer();
            Connections = connections;
        }

        /// <summary>
        /// If the caller is authenticated and carries a `UserData` claim, the claim value is used
        /// as the password for a full `Login`. This lets a browser that already holds credentials
        /// get its startup payload without calling `Connect`. The `SendAsync` calls are not
        /// awaited; the method returns the base task.
        /// </summary>
        public override Task OnConnectedAsync()
        {
            if (Context.User.Identity.IsAuthenticated && Context.User.HasClaim(r => r.Type == System.Security.Claims.ClaimTypes.UserData))
            {
                // `HasClaim` above guarantees at least one `UserData` claim. `SingleOrDefault`
                // then throws if there are two or more.
                var password = Context.User.Claims.Where(r => r.Type == System.Security.Claims.ClaimTypes.UserData).Select(r => r.Value).SingleOrDefault();
                var login = Login(Context.User.Identity.Name, password);
                // Only a `Success` result counts as authenticated. An `Error` result sends
                // `false`, followed by the `login` payload that carries the error text.
                Clients.Caller.SendAsync("authentificated", login.Type == Api.Enums.ResultType.Success, Context.ConnectionAborted);
                // Null-valued properties of the result are left out of the JSON sent to the
                // client.
                Clients.Caller.SendAsync("login", JsonConvert.SerializeObject(login, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Context.ConnectionAborted);
            }
            else
            {
                // Without credentials the caller gets only the `false` flag and no `login`
                // payload.
                Clients.Caller.SendAsync("authentificated", false, Context.ConnectionAborted);
            }
            return base.OnConnectedAsync();
        }

        public override Task OnDisconnectedAsync(Exception exception)
        {
            // Removes just this connection id from the user's entry, so other connections of the
            // same user stay registered.
            Connections.Remove(Context.User.Identity.Name, Context.ConnectionId);
            return base.OnDisconnectedAsync(exception);
        }

        /// <summary>
        /// Explicit sign-in with credentials from the client. Unlike `OnConnectedAsync`, the result
        /// comes back as the method's return value rather than as a pushed event. `Login` also
        /// registers this connection id under the user.
        /// </summary>
        public string Connect(string user, string password)
        {
            var result = Login(user, password);
            return JsonConvert.SerializeObject(result, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore });
        }

        /// <summary>
        /// `[Authorize]` rejects callers that are not authenticated, so inside the method
        /// `IsAuthenticated` is always true. The `else` branch is therefore taken only when the
        /// `UserData` claim is missing.
        /// </summary>
        [Authorize]
        public void Reconnect()
        {
            // Weather is pushed first, whatever the outcome of the reconnect below.
            Clients.Caller.SendAsync("updateWeather", JsonConvert.SerializeObject(WeatherTimer.Weather, new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore }), Context.ConnectionAborted);
            MapConnection connect = null;
            if (Context.User.Identity.IsAuthenticated && Context.User.HasClaim(r => r.Type == System.Security.Claims.ClaimTypes.UserData))
            {
                var password = Context.User.Claims.Where(r => r.Type == System.Security.Claims.ClaimTypes.UserData).Select(r => r.Value).SingleOrDefault();
                // With a password claim the connection is added again under this connection id.
                connect = Connections.Add(Context.User.Identity.Name, Context.ConnectionId, password);
            }
            else
            {
                // Without a password, falls back to the entry already registered under the user
                // name. This can yield null, which is handled below.
                connect = Connections[Context.User.Identity.Name];
            }
            if (connect != null)
            {
                // Opens the client with `false`, while `Login` passes `true`. On failure, `error`
                // holds the text sent to clients.
                if (connect.VspClient.Connect(false, out var error))
                {
                    Clients.Caller.SendAsync("reconnected");
                }
                else
                {
                    // The failure goes to every connection id held by this map connection, not
                    // just the caller.
                    Clients.Clients(connect.Connections).SendAsync("notAvailable", error);
                }
            }
            else
            {
                // No registered connection: only the caller is told, with a fixed message.
                Clients.Caller.SendAsync("notAvailable", "Не удалось подключиться");
            }
        }

        /// <summary>
        /// Builds the `Result` returned by `Connect` and `OnConnectedAsync`. `Failed` is only the
        /// initial type: both branches below overwrite it, so a returned result is either `Success`
        /// with four data parts or `Error` with `Text` set and `Data` left empty.
        /// </summary>
        private Result Login(string user, string password)
        {
            var result = new Result
            {
                User = user,
                Title = "Вход в систему",
                Data = new JObject(),
                Type = Api.Enums.ResultType.Failed
            };
            // Registers this connection id with the password before opening, so
            // `OnDisconnectedAsync` can later remove it even if opening fails.
            var connect = Connections.Add(user, Context.ConnectionId, password);
            if (connect.VspClient.Connect(true, out var error))
            {
                result.Type = Api.Enums.ResultType.Success;
                // The four parts are built only after the client has opened. `GetInitJObject` and
                // `GetUserJObject` still check `IsOpened` themselves before any database work.
                result.Data["env"] = GetInitJObject(connect);
                result.Data["vsp"] = GetVspJObject(connect);
                result.Data["user"] = GetUserJObject(connect, user);
                result.Data["weather"] = WeatherTimer.Weather;
            }
            else
            {
                result.Type = Api.Enums.ResultType.Error;
                result.Text = error;
            }
            return result;
        }

        /// <summary>
        /// The JSON shape of the client is decided entirely by `VspClientJsonConverter`.
        /// </summary>
        private JObject GetVspJObject(MapConnection connection)
        {
            var vspClientHost = connection.VspClient;
            return JObject.FromObject(vspClientHost, new JsonSerializer
            {
                Converters = { new VspClientJsonConverter() }
            });
        }

        /// <summary>
        /// Starts from a baseline with the name and `isModerator` false, which is all a client that
        /// is not opened returns. An opened client adds the id, notifications, menus, default map
        /// and the full set of rights.
        /// </summary>
        private JObject GetUserJObject(MapConnection connection, string user)
        {
            JObject result = new JObject
            {
                ["name"] = user,
                ["userRights"] = new JObject { ["isModerator"] = false }
            };
            var vspClientHost = connection.VspClient;
            if (vspClientHost.IsOpened)
            {
                result["id"] = vspClientHost.User.Id;
                using (var uow = vspClientHost.Client.CreateUnitOfWork())
                {
                    // `dbUser` is null when no row matches the client's user id. It is passed on
                    // as is to the three `FromDb` calls.
                    var dbUser = uow.Query<DbUser>().FirstOrDefault(r => r.Id == vspClientHost.User.Id);
                    var sp = SystemPropertiesViewWeb.FromDb(uow);
                    var userProperties = UserPropertiesViewWeb.FromDb(uow, dbUser);
                    var userPropertiesNotifications = UserPropertiesNotifications.FromDb(uow, dbUser);
                    result["notification"] = new JObject
                    {
                        ["notificationsCount"] = vspClientHost.StatusInfo.AllCountNotConfirm,
                        ["sound"] = userPropertiesNotifications.AllowSound
                    };

                    // A user's own web view settings take precedence. The system-wide ones are
                    // used when the user has no properties or no `ViewWeb` value.
                    var appMenu = userProperties?.ViewWeb ?? sp.ViewWeb;
                    result["menus"] = new JObject
                    {
                        ["info"] = appMenu.Info,
                        ["points"] = appMenu.MeasureSchemes,
                        ["equips"] = appMenu.Equips,
                        ["extra"] = appMenu.Extra,
                        ["map"] = appMenu.Map && vspClientHost.Client.UserRights.Allow(UserRightEnum.accessToTheMap)
                    };

                    var defaultGis = UserPropertiesDefaultGis.FromDb(uow, dbUser);
                    result["map"] = new JObject
                    {
                        ["id"] = defaultGis.MapId,
                        ["connection"] = defaultGis.ConnectionName
                    };
                }
                // Replaces the baseline `userRights` object, so the rights written below land in
                // this new object.
                result["userRights"] = new JObject
                {
                    ["isModerator"] = vspClientHost.Client.UserRights.IsModerator()
                };
                // Every name of a right, also the other names of a stored right, which share its value.
                foreach (var name in Enum.GetNames(typeof(UserRightEnum)))
                {
                    // Each key is the camel-cased right name and each value is whether the
                    // client's rights allow that right.
                    result["userRights"][name.ToCamelCase()] = vspClientHost.Client.UserRights.Allow(Enum.Parse<UserRightEnum>(name));
                }
                // This flag and the three `VspGlobal` flags below are added only when true. A
                // client sees them absent, never false.
                if (VspLicenseHelper.IsAllowedCryptSign(VspLicense.LoadFromAppService(vspClientHost.Client)))
                {
                    result["userRights"]["allowCryptSign"] = true;
                }
                if (VspGlobal.AllowSendSMS)
                {
                    result["userRights"]["allowSendSMS"] = true;
                }
                if (VspGlobal.AllowSchemes)
                {
                    result["userRights"]["allowSchemes"] = true;
                }
                if (VspGlobal.AllowLoRa)
                {
                    result["userRights"]["allowLoRa"] = true;
                }
                // Unlike the flags above, this key is always present, with either true or false.
                result["userRights"]["allowRedirectEndpoints"] = VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints");
            }
            return result;
        }

        /// <summary>
        /// The `Select` lambda writes each entry into `result` as a side effect. `Select` is lazy,
        /// so `JArray.FromObject` is what enumerates it and triggers the writes; the array itself
        /// is discarded. Keys are the numeric format as a string, and formats with the same number
        /// overwrite each other.
        /// </summary>
        private JObject GetExportFileFormats()
        {
            var result = new JObject();
            JArray.FromObject(FileFormatInfo.ExportPrintFormats.Select(r => result[((int)r.Format).ToString()] = new JObject { ["type"] = r.Format.ToString().ToCamelCase(), ["text"] = r.DisplayName }));
            return result;
        }

        private JArray GetTimeZones()
        {
            // One object per time zone, in the order `VspGlobal.TimeZones` enumerates them, with
            // the key as `Id` and the value's `ToString()` as `Description`.
            var result = new JArray(VspGlobal.TimeZones.Select(tz => new JObject { ["Id"] = tz.Key, ["Description"] = tz.Value.ToString() }));
            return result;
        }

        /// <summary>
        /// Builds the environment part of the login data. Fixed tables come from enums, converters
        /// and helpers and are built the same way on every call. `userGroups`, `consumers`,
        /// `schemas` and `maps` are added only when the client is opened, so a client must cope
        /// with their absence.
        /// </summary>
        private JObject GetInitJObject(MapConnection connection)
        {
            var serverSettings = new ServerSettings();
            var gallezaConstants = new GallezaCommonConstants();
            var result = new JObject();
            result["collections"] = JObject.FromObject(gallezaConstants.Collections);
            result["enums"] = JObject.FromObject(gallezaConstants.Enums);
            result["addressTypes"] = Utils.GetEnumObject(new EnumJsonConverter<AddressTypeEnum>(), AddressTypeEnum.org);
            result["adminName"] = "admin";
            result["analyzeTypes"] = Utils.GetEnumObject(new EnumJsonConverter<AnalyseTypeEnum>());
            // Keyed by the numeric archive type as a string, for example
            // `(int)ArchiveTypeEnum.Day` gives the key for the daily entry. Each entry carries a
            // date format pattern, a label and the camel-cased enum name.
            result["archiveTypes"] = new JObject
            {
                [$"{(int)ArchiveTypeEnum.Hour}"] = new JObject
                {
                    ["format"] = "DD.MM.YYYY HH:mm:ss",
                    ["text"] = "Часовой",
                    ["type"] = Enum.GetName(typeof(ArchiveTypeEnum), ArchiveTypeEnum.Hour)?.ToCamelCase()
                },
                [$"{(int)ArchiveTypeEnum.Day}"] = new JObject
                {
                    ["format"] = "DD.MM.YYYY",
                    ["text"] = "Суточный",
                    ["type"] = Enum.GetName(typeof(ArchiveTypeEnum), ArchiveTypeEnum.Day)?.ToCamelCase()
                },
                [$"{(int)ArchiveTypeEnum.Month}"] = new JObject
                {
                    ["format"] = "MMMM YYYY",
                    ["text"] = "Месячный",
                    ["type"] = Enum.GetName(typeof(ArchiveTypeEnum), ArchiveTypeEnum.Month)?.ToCamelCase()
                }
            };
            // Copies the helper's speeds into a plain JSON array.
            result["comPortSpeeds"] = new JArray(SerialPortHelper.ComPortSpeeds.ToArray());
            result["gsmModemCBSTSpeeds"] = Utils.GetEnumArray(new ExtendedEnumJsonConverter<GsmModemCBSTSpeedEnum>());
            result["connectionGroupTypes"] = Utils.GetEnumObject(new ConnectionGroupTypeEnumJsonConverter());
            result["connectionTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ConnectionTypeEnum>());
            // Reads the coordinates from a fresh `ServerSettings` instance on every call.
            result["coords"] = new JObject
            {
                ["latitude"] = serverSettings.Latitude,
                ["longitude"] = serverSettings.Longitude
            };
            result["exportFileFormats"] = GetExportFileFormats();
            result["exportTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ExportType>());
            result["equipTypeCodes"] = Utils.GetEnumObject(new EnumJsonConverter<EquipTypeCodeEnum>());
            result["errorEnum"] = Utils.GetEnumObject(new EnumJsonConverter<ErrorEnum>());
            result["groupConnectionProperties"] = Utils.GetEnumObject(new EnumJsonConverter<DbGroupConnectionPropertyEnum>());
            result["itemTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ItemType>());
            result["internalComPorts"] = Utils.GetEnumObject(new EnumJsonConverter<LersPlusComPortsEnum>());
            result["networkProtocols"] = Utils.GetEnumObject(new EnumJsonConverter<NetworkProtocolEnum>(), default(NetworkProtocolEnum));
            result["nodeTypes"] = Utils.GetEnumObject(new NodeTypeEnumJsonConverter());
            // Keys are numeric system types as strings, some written as literals and some as casts
            // of enum members. The `[key] = value` initializer uses the indexer, so a repeated key
            // would overwrite the earlier entry instead of throwing. Only entries that have an
            // icon carry an `image` field.
            result["pointTypes"] = new JObject
            {
                [$"{(int)0}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.All.ToString(),
                    ["text"] = "Все",
                },
                [$"{(int)1}"] = new JObject
                {
                    ["image"] = "point-so",
                    ["type"] = SchemeSystemTypeEnum.SO.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.SO),
                },
                [$"{(int)2}"] = new JObject
                {
                    ["image"] = "point-gvs",
                    ["type"] = SchemeSystemTypeEnum.GVS.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.GVS),
                },
                [$"{(int)SchemeSystemTypeEnum.fake}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.fake.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.fake),
                },
                [$"{(int)4}"] = new JObject
                {
                    ["image"] = "point-hvs",
                    ["type"] = SchemeSystemTypeEnum.HVS.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.HVS),
                },
                [$"{(int)64}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.generic.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.generic),
                },
                [$"{(int)256}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.waterSupply1.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.waterSupply1),
                },
                [$"{(int)512}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.waterSupply2.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.waterSupply2),
                },
                [$"{(int)4096}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.waterSupply3.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.waterSupply3),
                },
                [$"{(int)135}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.soVirtual.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.soVirtual),
                },
                [$"{(int)384}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.waterSupplyVirtual.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.waterSupplyVirtual),
                },
                [$"{(int)133}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.voVirtual.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.voVirtual),
                },
                [$"{(int)SchemeSystemTypeEnum.VO}"] = new JObject
                {
                    ["image"] = "point-electric",
                    ["type"] = SchemeSystemTypeEnum.VO.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.VO)
                },
                [$"{(int)SchemeSystemTypeEnum.go}"] = new JObject
                {
                    ["image"] = "point-gas",
                    ["type"] = SchemeSystemTypeEnum.go.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.go),
                },
                [$"{(int)SchemeSystemTypeEnum.PS}"] = new JObject
                {
                    ["image"] = "point-ps",
                    ["type"] = SchemeSystemTypeEnum.PS.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.PS),
                },
                [$"{(int)SchemeSystemTypeEnum.windSpeed}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.windSpeed.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.windSpeed),
                },
                [$"{(int)2048}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.airTemperature.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.airTemperature),
                },
                [$"{(int)SchemeSystemTypeEnum.refillGvs}"] = new JObject
                {
                    ["image"] = "point-gvsrefill",
                    ["type"] = SchemeSystemTypeEnum.refillGvs.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.refillGvs),
                },
                [$"{(int)SchemeSystemTypeEnum.refillSo}"] = new JObject
                {
                    ["image"] = "point-sorefill",
                    ["type"] = SchemeSystemTypeEnum.refillSo.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.refillSo),
                },
                [$"{(int)SchemeSystemTypeEnum.SO_GVS}"] = new JObject
                {
                    ["image"] = "point-sogvs",
                    ["type"] = SchemeSystemTypeEnum.SO_GVS.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.SO_GVS),
                },
                [$"{(int)SchemeSystemTypeEnum.refillSoGvs}"] = new JObject
                {
                    ["image"] = "point-sogvsrefill",
                    ["type"] = SchemeSystemTypeEnum.refillSoGvs.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.refillSoGvs),
                },
                [$"{(int)SchemeSystemTypeEnum.Electric}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.Electric.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.Electric),
                },
                [$"{(int)134}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.gvsVirtual.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.gvsVirtual),
                },
                [$"{(int)SchemeSystemTypeEnum.PS_GVS}"] = new JObject
                {
                    ["image"] = "point-psgvs",
                    ["type"] = SchemeSystemTypeEnum.PS_GVS.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.PS_GVS)
                },
                [$"{(int)SchemeSystemTypeEnum.soNear}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.soNear.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.soNear)
                },
                [$"{(int)SchemeSystemTypeEnum.vis}"] = new JObject
                {
                    ["type"] = SchemeSystemTypeEnum.vis.ToString(),
                    ["text"] = SchemeHelper.GetSystemTypeName(SchemeSystemTypeEnum.vis)
                }
            };
            result["pollDataPeriodTypes"] = Utils.GetEnumObject(new EnumJsonConverter<PollDataPeriodTypeEnum>(), PollDataPeriodTypeEnum.archiveTimePeriod);
            result["pollDataTimeTypes"] = Utils.GetEnumObject(new EnumJsonConverter<PollDataTimeTypeEnum>());
            result["pollDataTypes"] = Utils.GetEnumObject(new EnumJsonConverter<PollDataTypeEnum>(), PollDataTypeEnum.All, PollDataTypeEnum.daysCount, PollDataTypeEnum.mainArchive, PollDataTypeEnum.Unknown);
            result["reportDataSource"] = Utils.GetEnumObject(new EnumJsonConverter<ReportDataSourceEnum>(), ReportDataSourceEnum.request);
            // Keyed by the lower-cased enum name. `type` is a literal number here, not a cast of
            // the enum, and `order` gives the display sequence 1 to 3.
            result["reportPeriodTypes"] = new JObject
            {
                [ReportPeriodTypeEnum.requestTimePeriod.ToString().ToLower()] = new JObject
                {
                    ["type"] = 1,
                    ["text"] = "Отчетный",
                    ["order"] = 1
                },
                [ReportPeriodTypeEnum.costCalculated.ToString().ToLower()] = new JObject
                {
                    ["type"] = 3,
                    ["text"] = "Расчетный",
                    ["order"] = 2
                },
                [ReportPeriodTypeEnum.eiPeriod.ToString().ToLower()] = new JObject
                {
                    ["type"] = 2,
                    ["text"] = "Заданный",
                    ["order"] = 3
                }
            };
            // An array rather than an object: each entry carries its numeric enum value as `id`.
            result["reportTimeTypes"] = new JArray
            {
                new JObject { ["id"] = (int)ReportTimeTypeEnum.lastTime, ["text"] = "Окончание расчетного периода" },
                new JObject { ["id"] = (int)ReportTimeTypeEnum.requestTime, ["text"] = "Приборные" },
            };
            result["reportTaskRunTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ReportTaskRunTypeEnum>());
            result["reportTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ReportTypeEnum>());
            result["reportObjectTypes"] = Utils.GetEnumObject(new EnumJsonConverter<ReportObjectTypeEnum>());
            result["reportTaskSourceEquip"] = Utils.GetEnumObject(new EnumJsonConverter<ReportTaskSourceEquip>(), ReportTaskSourceEquip.equip);
            result["reportTaskSourcePoint"] = Utils.GetEnumObject(new EnumJsonConverter<ReportTaskSourceMeasureScheme>(), ReportTaskSourceMeasureScheme.point);
            result["reportTaskRunPeriod"] = Utils.GetEnumObject(new EnumJsonConverter<ReportTaskRunPeriodEnum>(), ReportTaskRunPeriodEnum.afterArchiveIntegrationFirstDayMonth);
            result["resultTypes"] = Utils.GetEnumObject(new EnumJsonConverter<Api.Enums.ResultType>());
            result["seasonTypes"] = Utils.GetEnumObject(new EnumJsonConverter<SeasonTypeEnum>(), default(SeasonTypeEnum));
            result["serverModes"] = Utils.GetEnumObject(new EnumJsonConverter<ServerModeEnum>(), default(ServerModeEnum));
            result["setTypes"] = Utils.GetEnumObject(new EnumJsonConverter<SetTypeEnum>());
            result["setParamProperties"] = Utils.GetEnumObject(new EnumJsonConverter<EquipTypeParamPropertyEnum>());
            result["statuses"] = Utils.GetEnumObject(new CommonStatusEnumJsonConverter(), CommonStatusEnum.privateMode);
            result["portTypes"] = Utils.GetEnumObject(new EnumJsonConverter<PortType>());
            result["timeZones"] = GetTimeZones();
            // Only another name for `result`: additions through `initJObject` end up in the
            // returned object.
            var initJObject = result;
            initJObject["dbTypes"] = new JObject
            {
                ["dbEquip"] = typeof(DbEquip).Name,
                ["dbMeasureSchema"] = typeof(DbMeasureScheme).Name,
                ["dbNode"] = typeof(DbNode).Name,
                ["dbMeasureSchemaList"] = typeof(DbMeasureSchemeList).Name,
                ["dbBalanceGroup"] = typeof(DbBalanceGroup).Name
            };
            initJObject["mUnitGroups"] = new JObject();
            foreach (var mUnitGroup in MeasureUnitHelper.MeasureUnitGroups)
            {
                // Keyed by the numeric group id. Each group's shape is set by
                // `MuGroupJsonConverter`.
                initJObject["mUnitGroups"][$"{(int)mUnitGroup.Key}"] = JObject.FromObject(mUnitGroup.Value, new JsonSerializer { Converters = { new MuGroupJsonConverter() } });
            }
            initJObject["mUnits"] = new JObject();
            foreach (var mUnit in MeasureUnitHelper.MeasureUnits)
            {
                // Same pattern as the groups, using `MUnitJsonConverter`.
                initJObject["mUnits"][$"{(int)mUnit.Key}"] = JObject.FromObject(mUnit.Value, new JsonSerializer { Converters = { new MUnitJsonConverter() } });
            }
            var measureTypeEnum = typeof(MeasureTypeEnum);
            initJObject["measureTypeEnum"] = new JObject();
            // Iterates values and keys each by `Enum.GetName` lower-cased, not camel-cased. For
            // members that share a value, the same single name is written again, so only one name
            // per value appears.
            foreach (var item in Enum.GetValues(measureTypeEnum))
            {
                initJObject["measureTypeEnum"][$"{Enum.GetName(measureTypeEnum, item)?.ToLower()}"] = (int)item;
            }
            var measureUnitTypeEnum = typeof(MeasureUnitTypeEnum);
            initJObject["measureUnitTypes"] = new JObject();
            // Listed by name: a unit that an appended name points at has several names, and
            // Enum.GetName gives only one of them.
            foreach (var name in Enum.GetNames(measureUnitTypeEnum))
            {
                initJObject["measureUnitTypes"][name.ToCamelCase()] = (int)Enum.Parse(measureUnitTypeEnum, name);
            }
            var vspClient = connection.VspClient;
            // The database-backed tables below are added only when the client is opened.
            if (vspClient.IsOpened)
            {
                using (var uow = vspClient.Client.CreateUnitOfWork())
                {
                    // `ToArray` loads the rows before the projection. If a code has no
                    // `UserGroupEnum` member, `ToString` yields the number itself, camel-cased.
                    initJObject["userGroups"] = JArray.FromObject(
                        uow.Query<DbUserGroup>().ToArray()
                        .Select(r => new JObject
                        {
                            ["id"] = r.Id,
                            ["code"] = r.Code,
                            ["typeCode"] = ((UserGroupEnum)r.Code).ToString().ToCamelCase(),
                            ["name"] = r.Name,
                        })
                    );
                    initJObject["consumers"] = JArray.FromObject(
                        uow.Query<DbConsumer>().ToArray()
                        .Select(r => new JObject
                        {
                            ["id"] = r.Id,
                            ["name"] = r.Name,
                        })
                    );
                    var schemas = new JObject();
                    // Keyed by scheme id as a string, with the raw `SystemType` value.
                    foreach (var scheme in uow.Query<DbScheme>())
                    {
                        schemas[$"{scheme.Id}"] = new JObject
                        {
                            ["id"] = scheme.Id,
                            ["name"] = scheme.Name,
                            ["systemType"] = scheme.SystemType,
                        };
                    }
                    initJObject["schemas"] = schemas;
                    var maps = new JObject();
                    {
                        // Each map is keyed by id. `connections` holds one entry per parsed
                        // connect parameter, with its data parsed according to the map's GIS type.
                        foreach (var map in uow.Query<DbMap>().ToArray())
                        {
                            maps[$"{map.Id}"] = new JObject
                            {
                                ["name"] = map.Name,
                                ["type"] = ((TypeMapEnum)map.GISType).ToString().ToCamelCase(),
                                ["connections"] = new JArray(MapConnectParams.Parse(map.ConnectParams).Params.Select(r =>
                                        {
                                            object o = null;
                                            // Only the WMS, OpenStreetMap and raster types have a
                                            // parser. Any other GIS type returns null for each
                                            // parameter, so that entry carries no name or data.
                                            if (map.GISType == (int)TypeMapEnum.WmsMap)
                                            {
                                                o = WmsConnectParams.Parse(r.Data);
                                            }
                                            else if (map.GISType == (int)TypeMapEnum.OpenStreetMap)
                                            {
                                                o = OpenStreetConnectParams.Parse(r.Data);
                                            }
                                            else if (map.GISType == (int)TypeMapEnum.RasterMap)
                                            {
                                                o = RasterConnectParams.Parse(r.Data);
                                            }
                                            if (o == null) { return null; }
                                            return new JObject
                                            {
                                                ["name"] = r.Name,
                                                ["data"] = JObject.FromObject(o, new JsonSerializer { ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver() })
                                            };
                                        })
                                    )
                            };
                        }
                        initJObject["maps"] = maps;
                    }
                }
            }
            initJObject["userRightGroupEnum"] = new JObject();
            // `ToHashSet` keeps one entry per numeric value, which drops aliases. `None` is
            // skipped and entries are ordered by their description text.
            foreach (var item in ((UserRightGroupEnum[])Enum.GetValues(typeof(UserRightGroupEnum))).ToHashSet().Where(r => r != UserRightGroupEnum.None).OrderBy(r => r.GetDescription()))
            {
                initJObject["userRightGroupEnum"][$"{item.ToString().ToCamelCase()}"] = item.GetDescription();
            }
            initJObject["notificationPriorityEnum"] = new JObject();
            // Listed from the highest numeric priority down.
            foreach (var item in ((NotificationPriorityEnum[])Enum.GetValues(typeof(NotificationPriorityEnum))).ToHashSet().OrderByDescending(r => r))
            {
                initJObject["notificationPriorityEnum"][$"{item.ToString().ToCamelCase()}"] = item.GetDescription();
            }
            initJObject["equipTypePurposeEnum"] = new JObject();
            foreach (var item in ((EquipTypePurposeEnum[])Enum.GetValues(typeof(EquipTypePurposeEnum))).ToHashSet().OrderByDescending(r => r))
            {
                initJObject["equipTypePurposeEnum"][$"{item.ToString().ToCamelCase()}"] = item.GetDescription();
            }
            // Called whether or not the client is opened. With a client that is not opened, the
            // equipment part inside it comes out empty.
            initJObject["systemMessageTypeEnum"] = GetEventTemplates(vspClient);
            // The `null` key stands for automatic selection, with a null `value`. The other keys
            // are numeric `StopBits` values, and `value` is the literal bit count.
            initJObject["stopBitsEnum"] = new JObject
            {
                ["null"] = new JObject { ["type"] = StopBits.None.ToString().ToCamelCase(), ["text"] = "Авто", ["value"] = null },
                [$"{(int)StopBits.One}"] = new JObject { ["type"] = StopBits.One.ToString().ToCamelCase(), ["text"] = "1", ["value"] = 1 },
                [$"{(int)StopBits.Two}"] = new JObject { ["type"] = StopBits.Two.ToString().ToCamelCase(), ["text"] = "2", ["value"] = 2 },
            };
            // Same layout as the stop bits, with each `value` set to the numeric `Parity` value.
            initJObject["parityEnum"] = new JObject
            {
                ["null"] = new JObject { ["text"] = "Авто", ["value"] = null },
                [$"{(int)Parity.None}"] = new JObject { ["text"] = "Нет", ["value"] = (int)Parity.None },
                [$"{(int)Parity.Odd}"] = new JObject { ["text"] = "Нечет", ["value"] = (int)Parity.Odd },
                [$"{(int)Parity.Even}"] = new JObject { ["text"] = "Чет", ["value"] = (int)Parity.Even },
                [$"{(int)Parity.Mark}"] = new JObject { ["text"] = "Маркер", ["value"] = (int)Parity.Mark },
                [$"{(int)Parity.Space}"] = new JObject { ["text"] = "Пробел", ["value"] = (int)Parity.Space }
            };
            return result;
        }

        /// <summary>
        /// Builds message templates grouped by category. Each category has a display name and a
        /// `templates` object keyed by the numeric message value or table index.
        /// </summary>
        private JObject GetEventTemplates(VspClientСontainer vspClient)
        {
            var global = new JObject();
            // `ToHashSet` collapses members that share a value, so each numeric key is written
            // once.
            foreach (var item in VspCommonHelper.ToHashSet<CheckingMessageEnum>(Enum.GetValues(typeof(CheckingMessageEnum))))
            {
                global[$"{(int)item}"] = new JObject
                {
                    ["name"] = item.GetDescription()
                };
            }
            var pollData = new JObject();
            foreach (var item in VspCommonHelper.ToHashSet<PollDataMessageEnum>(Enum.GetValues(typeof(PollDataMessageEnum))))
            {
                pollData[$"{(int)item}"] = new JObject
                {
                    ["name"] = item.GetDescription()
                };
            }
            var errors = new JObject();
            foreach (var item in VspCommonHelper.ToHashSet<ErrorMessageEnum>(Enum.GetValues(typeof(ErrorMessageEnum))))
            {
                errors[$"{(int)item}"] = new JObject
                {
                    ["name"] = item.GetDescription()
                };
            }
            var control = new JObject();
            foreach (var item in VspCommonHelper.ToHashSet<PollDataControlMessageEnum>(Enum.GetValues(typeof(PollDataControlMessageEnum))))
            {
                control[$"{(int)item}"] = new JObject
                {
                    ["name"] = item.GetDescription()
                };
            }
            var spdErrors = new JObject();
            // Keys are positions in the helper's table. Entries equal to the placeholder text are
            // skipped but keep their index, leaving gaps. For example, `["A", placeholder, "B"]`
            // gives keys `0` and `2`.
            foreach (var item in SpdHelper.SwValues.Select((value, index) => new KeyValuePair<int, string>(index, value)).Where(r => r.Value != "Резервная строка"))
            {
                spdErrors[$"{item.Key}"] = new JObject
                {
                    ["name"] = item.Value
                };
            }
            var assv2Sw1 = new JObject();
            // Same index-based keying and placeholder skipping as the table above.
            foreach (var item in AssvHelper.SwValues1.Select((value, index) => new KeyValuePair<int, string>(index, value)).Where(r => r.Value != "Резервная строка"))
            {
                assv2Sw1[$"{item.Key}"] = new JObject
                {
                    ["name"] = item.Value
                };
            }
            var assv2Sw2 = new JObject();
            foreach (var item in AssvHelper.SwValues2.Select((value, index) => new KeyValuePair<int, string>(index, value)).Where(r => r.Value != "Резервная строка"))
            {
                assv2Sw2[$"{item.Key}"] = new JObject
                {
                    ["name"] = item.Value
                };
            }
            var settings = new JObject();
            foreach (var item in VspCommonHelper.ToHashSet<EquipCustomizingMessageEnum>(Enum.GetValues(typeof(EquipCustomizingMessageEnum))))
            {
                settings[$"{(int)item}"] = new JObject
                {
                    ["name"] = item.GetDescription()
                };
            }

            var result = new JObject();
            // Category keys are camel-cased `SystemMessageTypeEnum` names, each paired here with
            // one of the template tables built above.
            result[SystemMessageTypeEnum.assv2Sw1.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Внешние сигналы АССВ-030 и АСЕВ-040",
                ["templates"] = assv2Sw1
            };
            result[SystemMessageTypeEnum.signaling.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Внешние сигналы АССВ-030 2.0",
                ["templates"] = assv2Sw2
            };
            result[SystemMessageTypeEnum.Checking.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Контроль поступления данных",
                ["templates"] = control
            };
            result[SystemMessageTypeEnum.errors.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Ошибки",
                ["templates"] = errors
            };
            result[SystemMessageTypeEnum.spdErrors.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Ошибки Velvetro СПД",
                ["templates"] = spdErrors
            };
            result[SystemMessageTypeEnum.equip.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Приборы",
                ["templates"] = GetEquipEventTemplates(vspClient)
            };
            result[SystemMessageTypeEnum.assay.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Поверка",
                ["templates"] = global
            };
            result[SystemMessageTypeEnum.PollData.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Сбор данных",
                ["templates"] = pollData
            };
            // Passes only the top-level events (no parent); the recursion reaches the nested ones
            // through their children.
            result[SystemMessageTypeEnum.schemeObjects.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Точки учета",
                ["templates"] = GetPointEventTemplates(CommonEventHelper.Events.Values.Where(r => r.Parent == null))
            };
            result[SystemMessageTypeEnum.customizingMessages.ToString().ToCamelCase()] = new JObject
            {
                ["name"] = "Настроечные параметры",
                ["templates"] = settings
            };
            return result;
        }
        /// <summary>
        /// Returns an empty object when the client is not opened. Otherwise the result is keyed by
        /// camel-cased equipment type code, each entry holding the type's name and its event
        /// groups.
        /// </summary>
        private JObject GetEquipEventTemplates(VspClientСontainer vspClient)
        {
            var events = new JObject();
            if (vspClient.IsOpened)
            {
                using (var uow = vspClient.Client.CreateUnitOfWork())
                {
                    // Takes the distinct non-zero type codes from the database and maps each to
                    // its maker, dropping unknown codes. It keeps only types that
                    // `AllowEquipTypeInfo` permits under the debug-equipment setting, then orders
                    // them by name. The chain is lazy, so it must be enumerated inside the `using`
                    // block while the unit of work is still open. `CommonProperties.FromDb` runs
                    // once per code.
                    var equipTypes = VspCommonHelper.ToHashSet(uow.Query<DbEquipType>().Where(r => r.Code != 0).Select(r => r.Code)).Select(r => EquipTypeHelper.FindEquipTypeMaker((EquipTypeCodeEnum)r)).Where(r => r != null && EquipTypeHelper.AllowEquipTypeInfo(r, CommonProperties.FromDb(uow).AllowDebugEquips)).Select(r => r.EquipTypeInfo).OrderBy(r => r.Name);
                    foreach (var equipType in equipTypes)
                    {
                        var eventGroups = new JObject();
                        foreach (var eventGroup in equipType.EquipEventGroups.Values.OrderBy(r => r.Name))
                        {
                            var eventJObject = new JObject();
                            // Events are listed in ascending number order. Each value pairs the
                            // number, formatted with its group's `NumberStyle`, with the event
                            // name.
                            foreach (var equipEventWithNum in eventGroup.EquipEvents.OrderBy(equipEvent => equipEvent.Value.Number))
                            {
                                eventJObject[$"{equipEventWithNum.Value.Number}"] = $@"{BitNumberArray.NumToString(equipEventWithNum.Value.Number, equipEventWithNum.Value.Group.NumberStyle)} - {equipEventWithNum.Value.Name}";
                            }
                            // Groups are keyed by name, so two groups with the same name would
                            // keep only the later one.
                            eventGroups[eventGroup.Name] = eventJObject;
                        }
                        events[equipType.Code.ToString().ToCamelCase()] = new JObject
                        {
                            ["name"] = equipType.Name,
                            ["groups"] = eventGroups
                        };
                    }
                }
            }
            return events;
        }

        /// <summary>
        /// Recursively turns an event tree into nested objects keyed by the numeric event type. A
        /// node gets an `events` object only when it has children. Siblings of the same type
        /// overwrite each other. `Childs` must not be null, since `Any()` would throw.
        /// </summary>
        private JObject GetPointEventTemplates(IEnumerable<CommonEvent> children)
        {
            var events = new JObject();
            foreach (var group in children)
            {
                var key = $"{(int)group.Type}";
                events[key] = new JObject
                {
                    ["name"] = group.Name
                };
                if (group.Childs.Any())
                {
                    events[key]["events"] = GetPointEventTemplates(group.Childs);
                }
            }
            return events;
        }
    }
}
