/*
 * Pulls heating-network reference data from an external HTTP service and writes it into the XPO
 * database. The data covers temperature graphs and their value tables, equipment types and
 * modifications, heat sources and substations as nodes with measure schemes, meter bindings,
 * custom scheme properties, daily outdoor temperatures and season records. Load fetches JSON for
 * each key into the Settings dictionary, and the Save methods read those entries back by the same
 * keys. Save runs the private Save* steps in a fixed order on one unit of work, because earlier
 * steps fill the in-memory caches that later steps look up. Everything is gated on the
 * AllowLoadExternalData internal flag, and most exceptions are caught and logged rather than
 * passed to the caller.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Data.Filtering;
using ObvaTo.Services.Extension.Itb;
using System.Reflection;
using Newtonsoft.Json;

namespace ObvaTo.Services.ExtensionService
{


    /// <summary>
    /// Instances keep state between calls. Settings holds the last fetched data and the three
    /// private dictionaries cache database objects, so the expected sequence is Load followed by
    /// Save on the same instance.
    /// </summary>
    public class ItbAllSettings
    {
        /// <summary>
        /// True only when the registry's internal flags contain AllowLoadExternalData. When false,
        /// Load and Save return at once, and the public archive methods then work on whatever
        /// Settings already holds.
        /// </summary>
        public bool LoadExternalData { get; private set; }

        /// <summary>
        /// Maps each service method name to the object that parses its reply. Load finds entries by
        /// the part of the request before '?', and each Save step casts its entry back to the
        /// concrete type registered here, so a key and its type must stay paired. These initial
        /// instances stay in place until a successful Load replaces them.
        /// </summary>
        public Dictionary<string, Object> Settings = new Dictionary<string, Object>
        {
            {"GetHeatSources",new ItbHeatSources()},
            {"GetCTP",new ItbCTPs()},
            {"GetMUProperties",new ItbMUProperties() },
            {"GetTermalGraf",new ItbTermalGrafs() },
            {"GetTermalGrafTable",new ItbTermalGrafTable()},
            {"GetModelEquipList", new ItbModelEquipList() },
            {"GetContractSetting", new ItbContractSettings() },
            {"GetMeasurePointList",new  ItbMeasurePointList() },
            {"GetCurrenOutdoorTemperature",new ItbCurrentOutdoorTemperatureArchive() },
            {"GetCurrentState",new ItbCurrentStateArchive() },
        };

        /// <summary>
        /// Keys of the eight reference datasets that are requested without a query string. The two
        /// archive keys are left out because SaveOutdoorTemperature and SaveCurrentState load them
        /// with a dateStart/dateEnd range.
        /// </summary>
        public static string[] readAllSetting = { "GetHeatSources","GetCTP", "GetMUProperties", "GetTermalGraf", "GetTermalGrafTable", "GetModelEquipList", "GetContractSetting", "GetMeasurePointList" };

        /// <summary>
        /// Base address to which each Load item is appended unchanged, so it must end with the path
        /// separator. The url constructor overrides it.
        /// </summary>
        public string urlService= "http://metering-service.example:8733/DataAccess/MeteringUnit/pox/";

        /// <summary>
        /// Maps a thermal graph kind id from the service to its database graph. SaveTermalGraf
        /// fills it, and SaveTermalGrafTable, SaveMUProperties and addSources (for substations)
        /// read it.
        /// </summary>
        private Dictionary<Int32, DbTemperatureGraph> dbTemperatureGraphs = new Dictionary<int, DbTemperatureGraph>();
        /// <summary>
        /// Equipment type by model name, filled by SaveModelEquip. SaveMeasurePointList finds a
        /// type here from the model part of a modification name.
        /// </summary>
        private Dictionary<String, DbEquipType> dbEquipTypes = new Dictionary<string, DbEquipType>();
        /// <summary>
        /// Equipment type modification by the service's ModelId, filled by SaveModelEquip.
        /// SaveMeasurePointList needs it and ignores measure points whose ModelId is missing here.
        /// </summary>
        private Dictionary<int, DbEquipTypeModification> dbEquipTypeModification = new Dictionary<int, DbEquipTypeModification>();

        /// <summary>
        /// Keeps the built-in service address and reads the feature flag.
        /// </summary>
        public ItbAllSettings()
        {
            InitAllParams();
        }

        /// <summary>
        /// Uses the given base address. Because Load appends keys to it unchanged, it needs a
        /// trailing separator.
        /// </summary>
        public ItbAllSettings(string url)
        {
            urlService = url;
            InitAllParams();
        }

        private void InitAllParams()
        {
            // Read once per instance, so changing the registry flag later has no effect on an
            // existing object.
            LoadExternalData= VspGlobal.RegistrySettings.InternalFlags.Contains("AllowLoadExternalData");
        }
        /// <summary>
        /// Fetches each requested dataset with a blocking GET and swaps the parsed result into
        /// Settings. An item may carry a query string, like the archive requests built by the Save
        /// methods; only the text before the first '?' selects the entry, while the full item is
        /// sent. Items whose key is not in Settings are ignored. A failed request or parse is
        /// logged at Debug level and leaves the previous entry in place, so callers cannot tell a
        /// failure from success.
        /// </summary>
        public void Load(params String[] settings)
        {
            if (!LoadExternalData)
            {
                return;
            }
            foreach (String item in settings)
            {
                // For example, "GetCurrentState?dateStart=..." splits to the key
                // "GetCurrentState", while a plain "GetCTP" is its own key.
                String key = item.Split('?')[0];
                if (Settings.ContainsKey(key))
                {
                    HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(urlService + item);
                    // The timeout is in milliseconds, so each request may block for up to 200
                    // seconds.
                    webrequest.Timeout = 200000;
                    try
                    {
                        HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                        // Any status other than OK is dropped without logging. For many error
                        // statuses GetResponse throws a WebException instead, and those reach the
                        // catch below.
                        if (webresponse.StatusCode == HttpStatusCode.OK)
                        {
                            using (StreamReader stream = new StreamReader(webresponse.GetResponseStream(), Encoding.UTF8))
                            {
                                String answer = stream.ReadToEnd();
                                // The return value of fromJSON replaces the entry, so the stored
                                // object may be a new instance. The Save steps cast it back to the
                                // type registered in Settings, so fromJSON has to return that same
                                // concrete type.
                                Settings[key] = ((ItbSettings)Settings[key]).fromJSON(answer);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Writes the current contents of Settings to the database in one unit of work. Apart from
        /// the outdoor temperature archive, which its own step loads, nothing is fetched here, so
        /// Load must run first (for example with readAllSetting) for fresh data. If no connection
        /// provider is returned, database and unit of work stay null and the method ends without
        /// doing anything.
        /// </summary>
        public void Save()
        {
            if (!LoadExternalData)
            {
                return;
            }
            VspDatabase database = null;
            UnitOfWork unitOfWork = null;
            // AutoCreateOption.SchemaAlreadyExists means the tables are expected to exist; the
            // schema is not created or updated here.
            IDataStore provider = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
            try
            {
                if (provider != null)
                {
                    database = new VspDatabase(provider, DataLayerTypeEnum.Client, CachedTableCollection.Default, false);
                }
                if (database != null)
                {
                    unitOfWork = database.CreateUnitOfWork();
                }
                // Order matters. SaveTermalGraf fills dbTemperatureGraphs for the table, source
                // and property steps. SaveModelEquip fills the type caches for
                // SaveMeasurePointList. SaveOutdoorTemperature creates the outdoor temperature
                // record that SaveMUProperties links schemes to. Each step commits on its own, so
                // an exception in one step keeps the data of earlier steps but skips every later
                // step.
                if (unitOfWork != null)
                {
                    SaveTermalGraf(unitOfWork);
                    SaveTermalGrafTable(unitOfWork);
                    SaveModelEquip(unitOfWork);
                    SaveOutdoorTemperature(unitOfWork);
                    SaveSources(unitOfWork);
                    SaveMeasurePointList(unitOfWork);
                    SaveMUProperties(unitOfWork);
                }
            }
            catch (Exception ex)
            {
                // Logged at Debug level only; the caller gets no indication that a step failed.
                Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
            }
            finally
            {
                // The unit of work is disposed before its database, the reverse of the order of
                // creation.
                if (unitOfWork != null)
                {
                    unitOfWork.Dispose();
                }
                if (database != null)
                {
                    database.Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes the last few days of outdoor temperature on its own database connection. The
        /// request window runs from four days before today to yesterday, both at midnight and
        /// rendered with the current culture's DateTime.ToString(); on day D it asks for D-4 to
        /// D-1. Existing values for a day are overwritten and missing ones inserted, all in one
        /// commit, so an exception is logged as Error and nothing from that run is saved.
        /// </summary>
        public void SaveOutdoorTemperature()
        {
            // Load returns early when the flag is off, so the loop below then works on the current
            // Settings entry.
            Load("GetCurrenOutdoorTemperature?dateStart=" + new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Date.AddDays(-4).ToString()+"&dateEnd="+new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).Date.AddDays(-1).ToString());
            if (!Settings.ContainsKey("GetCurrenOutdoorTemperature"))
            {
                return;
            }
            VspDatabase database = null;
            UnitOfWork unitOfWork = null;
            IDataStore provider = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
            if (provider == null)
            {
                Program.Log.Write(VspLogMessageType.Debug, "SaveOutdoorTemperature. Нет подключения к базе данных");
                return;
            }
            try
            {
                if (provider != null)
                {
                    database = new VspDatabase(provider, DataLayerTypeEnum.Client, CachedTableCollection.Default, false);
                }
                if (database != null)
                {
                    unitOfWork = database.CreateUnitOfWork();
                }
                // Reads the outdoor temperature record by its fixed name. Unlike the private
                // overload called from Save, this method does not create the record.
                var temperatureOutside = unitOfWork.Query<DbTemperatureOutside>().Where(c => c.Name == "Санкт-Петербург").FirstOrDefault();
                foreach (var item in ((ItbCurrentOutdoorTemperatureArchive)Settings["GetCurrenOutdoorTemperature"]).outdoorTemperature)
                {
                    // Each day is stored under its last second. Day D becomes the start of D plus
                    // one day minus one second, that is D 23:59:59, which is the same key the
                    // private overload uses, so both update the same rows.
                    var time = new DateTime(item.Value.Date.Year, item.Value.Date.Month, item.Value.Date.Day).AddDays(1).AddSeconds(-1);
                        // The lookup is by time only, so a value at that moment under any outdoor
                        // temperature record counts as existing and is overwritten.
                        var temperatureValue = unitOfWork.Query<DbTemperatureOutsideValue>().Where(c => c.Key.Time == time).FirstOrDefault();
                        if (VspCommonHelper.IsNullOrDefaultValue(temperatureValue))
                        {
                            temperatureValue = new DbTemperatureOutsideValue(unitOfWork);
                            temperatureValue.Key.Time = time;
                            temperatureValue.Value = item.Value.Temperature;
                            temperatureValue.Key.TemperatureOutsideId = temperatureOutside;
                        }
                        else
                        {
                            temperatureValue.Value = item.Value.Temperature;
                        }
                }
                unitOfWork.CommitChanges();
            }
            catch (Exception ex)
            {
                Program.Log.Write(VspLogMessageType.Error, ex.ToString());
            }
            finally
            {
                if (unitOfWork != null)
                {
                    unitOfWork.Dispose();
                }
                if (database != null)
                {
                    database.Dispose();
                }
            }
        }
        /// <summary>
        /// Turns the latest heating-season state from the service into season records for every
        /// device and measure scheme that lacks one starting on or after that state's date. It
        /// requests the same four-days-to-yesterday window as SaveOutdoorTemperature and keeps only
        /// the entry with the greatest key. Each new record starts at the state's date and is
        /// marked as automatically confirmed. It gets OpenSystem for the heating-season label and
        /// ClosedSystem for anything else.
        /// </summary>
        public void SaveCurrentState()
        {
            var datenow = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            Load("GetCurrentState?dateStart=" + datenow.Date.AddDays(-4).ToString() + "&dateEnd=" + datenow.Date.AddDays(-1).ToString());
            if (!Settings.ContainsKey("GetCurrentState"))
            {
                return;
            }

            ItbCurrentStateArchive currenctStateArchive = (ItbCurrentStateArchive)Settings["GetCurrentState"];
            // A null or empty archive ends the method before any database work.
            if (currenctStateArchive.currentState == null || currenctStateArchive.currentState.Count == 0)
            {
                return;
            }

            // Orders by dictionary key and takes the last entry, which is the greatest key; with
            // keys 3, 7 and 5 the entry for 7 is used.
            var currentState = currenctStateArchive.currentState.OrderBy(c => c.Key).LastOrDefault().Value;
            VspDatabase database = null;
            UnitOfWork unitOfWork = null;
            IDataStore provider = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);

            try
            {
                if (provider != null)
                {
                    database = new VspDatabase(provider, DataLayerTypeEnum.Client, CachedTableCollection.Default, false);
                }
                if (database != null)
                {
                    unitOfWork = database.CreateUnitOfWork();
                }

                // изменяем тип сезона для всех счетчиков
                int[] equipsId = unitOfWork.Query<DbEquipSeason>().Where(c=>c.TimeStart>=currentState.Date).Select(c=>c.EquipId.Id).Distinct().ToArray();

                // Devices that already have a season starting on or after the state's date are
                // excluded, so running this again for the same state adds nothing for them.
                DbEquip[] equips = unitOfWork.Query<DbEquip>().Where(c => !equipsId.Contains(c.Id)).ToArray();

                for(var i=0;i<equips.Length;i++)
                {
                    var equip = equips[i];
                    // Finds this device's latest season by start time. A new one is added only
                    // when there is none or when it began before the state's date.
                    var equipSeason = unitOfWork.Query<DbEquipSeason>().Where(c => c.EquipId.Id == equip.Id).OrderBy(c=>c.TimeStart).LastOrDefault();
                    if (equipSeason==null ||equipSeason.TimeStart<currentState.Date)
                    {
                        equipSeason = new DbEquipSeason(unitOfWork)
                        {
                            EquipId =  equip,
                            TimeStart = currentState.Date,
                            ConfirmType = (int)DeviceSeasonConfirmTypeEnum.Auto
                        };
                        
                        // Only the two spellings of the heating-season label map to OpenSystem.
                        // The inter-season and periodic-heating labels, and any unknown text, fall
                        // to the default ClosedSystem.
                        switch(currentState.CurrentState)
                        {
                            case "Отопительный":
                            case "отопительный":
                                equipSeason.SeasonType=(int)DeviceSeasonTypeEnum.OpenSystem;
                                break;
                            case "Межотопительный":
                            case "межотопительный":
                            case "Периодическое протапливание":
                            default:
                                equipSeason.SeasonType = (int)DeviceSeasonTypeEnum.ClosedSystem;
                                break;
                        }
                    }
                }
                // теперь точки учета
                int[] schemesId = unitOfWork.Query<DbMeasureSchemeSeason>().Where(c => c.TimeStart >= currentState.Date).Select(c => c.MeasureSchemeId.Id).Distinct().ToArray();

                // Applies the same exclusion and creation rule as for devices to measure schemes
                // and their season records.
                DbMeasureScheme[] schemes = unitOfWork.Query<DbMeasureScheme>().Where(c => !schemesId.Contains(c.Id)).ToArray();

                for (var i = 0; i < schemes.Length; i++)
                {
                    var scheme = schemes[i];
                    var schemeSeason = unitOfWork.Query<DbMeasureSchemeSeason>().Where(c => c.MeasureSchemeId.Id == scheme.Id).OrderBy(c => c.TimeStart).LastOrDefault();
                    if (schemeSeason == null || schemeSeason.TimeStart < currentState.Date)
                    {
                        schemeSeason = new DbMeasureSchemeSeason(unitOfWork)
                        {
                            MeasureSchemeId = scheme,
                            TimeStart = currentState.Date,
                            ConfirmType = (int)DeviceSeasonConfirmTypeEnum.Auto
                        };

                        switch (currentState.CurrentState)
                        {
                            case "Отопительный":
                            case "отопительный":
                                schemeSeason.SeasonType = (int)DeviceSeasonTypeEnum.OpenSystem;
                                break;
                            case "Межотопительный":
                            case "межотопительный":
                            case "Периодическое протапливание":
                            default:
                                schemeSeason.SeasonType = (int)DeviceSeasonTypeEnum.ClosedSystem;
                                break;
                        }
                    }
                }
                // A single commit: an exception anywhere above leaves both device and scheme
                // seasons unsaved, since the unit of work is then disposed without committing.
                unitOfWork.CommitChanges();
            }
            catch (Exception ex)
            {
                Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
            }
            finally
            {
                if (unitOfWork != null)
                {
                    unitOfWork.Dispose();
                }
                if (database != null)
                {
                    database.Dispose();
                }
            }

        }

        /// <summary>
        /// Loads the outdoor temperature archive from a fixed start up to yesterday and upserts one
        /// value per day. It creates the fixed-name outdoor temperature record first if that record
        /// is missing. Runs inside Save's unit of work and commits there.
        /// </summary>
        private void SaveOutdoorTemperature(UnitOfWork session, bool lastmonth = false)
        {
            // Only the end of the range is computed; the start in the request is a literal.
            Load("GetCurrenOutdoorTemperature?dateStart=01.01.2018&dateEnd=" + (DateTime.Now.Date).AddDays(-1).ToString());
            if (!Settings.ContainsKey("GetCurrenOutdoorTemperature"))
            {
                return;
            }
            var temperatureOutside = session.Query<DbTemperatureOutside>().Where(c => c.Name == "Санкт-Петербург").FirstOrDefault();
            // A missing record is created and committed at once, then re-read from the session so
            // later values reference the stored object.
            if (VspCommonHelper.IsNullOrDefaultValue(temperatureOutside))
            {
                temperatureOutside = new DbTemperatureOutside(session);
                temperatureOutside.Name = "Санкт-Петербург";
                session.CommitChanges();
                temperatureOutside = session.Query<DbTemperatureOutside>().Where(c => c.Name == "Санкт-Петербург").FirstOrDefault();
            }
            ItbCurrentOutdoorTemperatureArchive outdoorArchive = (ItbCurrentOutdoorTemperatureArchive)Settings["GetCurrenOutdoorTemperature"];
            if (outdoorArchive.outdoorTemperature == null)
            {
                return;
            }
            foreach (var item in outdoorArchive.outdoorTemperature)
            {
                // Builds the same 23:59:59 key as the public method, directly from the date parts.
                var time = new DateTime(item.Value.Date.Year, item.Value.Date.Month, item.Value.Date.Day,23,59,59);
                var temperatureValue = session.Query<DbTemperatureOutsideValue>().Where(c => c.Key.Time == time).FirstOrDefault();
                if (VspCommonHelper.IsNullOrDefaultValue(temperatureValue))
                {
                    temperatureValue = new DbTemperatureOutsideValue(session);
                    temperatureValue.Key.Time = time;
                    temperatureValue.Value = item.Value.Temperature;
                    temperatureValue.Key.TemperatureOutsideId = temperatureOutside;
                }
                else
                {
                    temperatureValue.Value = item.Value.Temperature;
                }
            }
            // One commit covers all days of the archive.
            session.CommitChanges();
        }

        /// <summary>
        /// Returns the custom property whose Code equals propertyName. If none exists, it returns a
        /// new uncommitted string-typed property with that name as both Name and Code. The caller
        /// must commit the new property, as SaveMUProperties does after building its maps.
        /// </summary>
        private DbCustomProperty LoadCustomProperty(UnitOfWork session, String propertyName)
        {
            DbCustomProperty property = session.Query<DbCustomProperty>().Where(it => it.Code==propertyName).FirstOrDefault();
            if (VspCommonHelper.IsNullOrDefaultValue(property))
            {
                property = new DbCustomProperty(session)
                {
                    Name = propertyName,
                    Code = propertyName,
                    DataType = (Int32)CustomPropertyTypeEnum.String,
                    ObjectTypes=2,
                    UseValues = false
                };
            }
            return property;
        }


        /// <summary>
        /// Copies per-building attributes and contract values onto measure schemes found by the
        /// value of their house-code property. It also links those schemes to temperature graphs
        /// and to the outdoor temperature record. Property names come from ItbConfiguration:
        /// MUProperty names are read by reflection from each ItbMUProperty and ContractProperty
        /// names from each contract setting. It depends on dbTemperatureGraphs from SaveTermalGraf
        /// and on the outdoor record from SaveOutdoorTemperature, both of which run earlier in
        /// Save.
        /// </summary>
        private void SaveMUProperties(UnitOfWork session)
        {
            if (!Settings.ContainsKey("GetMUProperties"))
            {
                return;
            }
            if (!Settings.ContainsKey("GetCTP"))
            {
                return;
            }
            if (!Settings.ContainsKey("GetHeatSources"))
            {
                return;
            }

            if (!Settings.ContainsKey("GetContractSetting"))
            {
                return;
            }
            // The measure unit list and the contract list must both be present; either being null
            // ends the whole step.
            ItbMUProperties muProperties = (ItbMUProperties)Settings["GetMUProperties"];
            if (muProperties.MUProperties == null)
            {
                return;
            }
            
            ItbContractSettings contractSettings = (ItbContractSettings)Settings["GetContractSetting"];
            if (contractSettings.contractSettings == null)
            {
                return;
            }
           
            DbMeasureScheme scheme; 
            //точка учета, код дома
            DbCustomProperty houseCodeProperty=null;

            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> schemeHouseCodes = null;
            

           

            Dictionary<string, DbCustomProperty> customPropertyDictionary = new Dictionary<string, DbCustomProperty>();
            //код свойства, номер точки учета, свойство точки учета
            Dictionary<string, Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty>> customPropertyValueDictionary = new Dictionary<string, Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty>>();

            //(код дома)
            
            houseCodeProperty = session.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();

            // Holds the MUProperty names followed by the ContractProperty names. With 3 and 2
            // names the array has 5 slots and the contract names land at indexes 3 and 4. All
            // names across both lists must be distinct, since each is added once to the
            // dictionaries below.
            string[] propertyArray = new string[ItbConfiguration.Default.MUProperty.Length+ ItbConfiguration.Default.ContractProperty.Length];
            
            Array.Copy(ItbConfiguration.Default.MUProperty, propertyArray, ItbConfiguration.Default.MUProperty.Length);
            Array.Copy(ItbConfiguration.Default.ContractProperty, 0,propertyArray, ItbConfiguration.Default.MUProperty.Length, ItbConfiguration.Default.ContractProperty.Length);
            foreach (string propertyName in propertyArray)
            {
                DbCustomProperty property = LoadCustomProperty(session, propertyName);
                //схема, свойство схемы
                customPropertyDictionary.Add(propertyName, property);
                // Existing values of this property, keyed by their scheme. ToDictionary throws if
                // one scheme holds the same property twice.
                customPropertyValueDictionary.Add(propertyName, session.Query<DbMeasureSchemeCustomProperty>().Where(it => it.CustomPropertyId == property).ToDictionary(it => it.MeasureSchemeId));
            }
            // Persists any properties that LoadCustomProperty had to create, before values refer
            // to them.
            session.CommitChanges();

            // Maps each scheme to its house-code value. A building's schemes are found by
            // comparing this value with HouseCode.ToString().
            schemeHouseCodes = session.Query<DbMeasureSchemeCustomProperty>().Where(it => it.CustomPropertyId == houseCodeProperty).ToDictionary(it => it.MeasureSchemeId);
            DbTemperatureOutside temperatureOutside = session.Query<DbTemperatureOutside>().Where(c => c.Name == "Санкт-Петербург").FirstOrDefault();
            foreach (ItbMUProperty property in muProperties.MUProperties)
            {
                //Найден тер.график
                KeyValuePair<int, DbTemperatureGraph> temperatureGraph;
                // Graph choice: a substation code takes precedence over a heat source code. Each
                // is resolved to that object's ThermalGrafId and then to the cached database
                // graph. A code that is set but not among the loaded objects, or the absence of
                // both codes, skips this entry entirely.
                if (!VspCommonHelper.IsNullOrDefaultValue(property.CTPCode))
                {
                    if (((ItbCTPs)Settings["GetCTP"]).Sources.ContainsKey((int)property.CTPCode))
                    {
                        // If the ThermalGrafId is not cached, FirstOrDefault yields a default pair
                        // and the graph assignment below is skipped.
                        temperatureGraph = dbTemperatureGraphs.Where(c => c.Key == ((ItbCTP)((ItbCTPs)Settings["GetCTP"]).Sources[(int)property.CTPCode]).ThermalGrafId).FirstOrDefault();
                    }
                    else
                        continue;
                }
                else if (!VspCommonHelper.IsNullOrDefaultValue(property.HeatSourceCode))
                {                                                                                    
                    if (((ItbHeatSources)Settings["GetHeatSources"]).Sources.ContainsKey((int)property.HeatSourceCode))
                    {
                        //теормоперфик
                        temperatureGraph = dbTemperatureGraphs.Where(c => c.Key == ((ItbHeatSource)((ItbHeatSources)Settings["GetHeatSources"]).Sources[(int)property.HeatSourceCode])
                                               .ThermalGrafId).FirstOrDefault();
                    }
                    else
                        continue;
                }
                else
                {
                    continue;
                }
               
                //выборка потребителей
                //код дома и родительская схема
                foreach (var houseCodeProp in schemeHouseCodes.Where(c=>c.Value.Value==property.HouseCode.ToString()).ToList())                
                {
                    scheme = houseCodeProp.Key;
                    if (!VspCommonHelper.IsNullOrDefaultValue(scheme))
                    {
                        //Тестовая функция. Попала не на схему потребления. Контуры
                        SchemeInfo schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                        // Schemes whose loaded scheme file is of the Consumer system type are left
                        // untouched. Only other system types receive the graph, the outdoor
                        // reference and the properties.
                        if (schemeInfo.SystemType != SchemeSystemTypeEnum.Consumer)
                        {
                            if (!VspCommonHelper.IsNullOrDefaultValue(temperatureGraph))
                            {
                                scheme.TemperatureGraphId = temperatureGraph.Value;
                            }
                            if (!VspCommonHelper.IsNullOrDefaultValue(temperatureOutside))
                            {
                                // The Actual analysis type is set only together with the outdoor
                                // temperature record.
                                scheme.TemperatureGraphAnalysisType = (Int32)DbTemperatureGraphAnalysisTypeEnum.Actual;
                                scheme.TemperatureOutsideId = temperatureOutside;
                            }

                            // пройдемся по всем свойствам с текущей точки учета
                            foreach (string propertyName in ItbConfiguration.Default.MUProperty)
                            {
                                object valuePropError = typeof(ItbMUProperty).GetProperty(propertyName).GetValue(property,null);
                                // An existing value for this scheme is updated in place; otherwise
                                // a new value row is created for it.
                                if (!customPropertyValueDictionary[propertyName].ContainsKey(scheme))
                                {
                                    //есть свойство, значения нет. Добавляем.
                                    DbMeasureSchemeCustomProperty newProperty = new DbMeasureSchemeCustomProperty(session);
                                    newProperty.CustomPropertyId = customPropertyDictionary[propertyName];
                                    newProperty.MeasureSchemeId = scheme;
                                    newProperty.Value = Convert.ToDouble(valuePropError).ToString(VspXmlTypesHelper.FormatProvider);
                                }
                                else
                                {
                                    //есть свойство, есть значение. Изменим значения
                                    customPropertyValueDictionary[propertyName][scheme].Value = Convert.ToDouble(valuePropError).ToString(VspXmlTypesHelper.FormatProvider);
                                }
                                // Commits after each property of each matched scheme.
                                session.CommitChanges();
                            }

                        }

                    }
                }
            }


            //THeatloadFactor - колич. потреблений в св-ве НЕ МОЖЕТ БЫТЬ ОДИНАКОВЫМ. 
            // Сформируем словарь кода счетчика(строка, номер договора), Дом(св-во схемы, цифровое значение), Договор

            foreach (var contractSetting in contractSettings.contractSettings)
            {
                // Contract values follow the same insert-or-update rule for every scheme with the
                // contract's house code. There is no Consumer check and no graph change here, and
                // values are committed once per scheme.
                foreach (var houseCodeProp in schemeHouseCodes.Where(c => c.Value.Value == contractSetting.Value.HouseCode.ToString()).ToList())
                {
                    scheme = houseCodeProp.Key;
                    if (!VspCommonHelper.IsNullOrDefaultValue(scheme))
                    {
                        // пройдемся по всем свойствам с текущей точки учета
                        foreach (string propertyName in ItbConfiguration.Default.ContractProperty)
                        {
                            // Reads a ContractProperty name from ItbContractSeting by reflection.
                            // As for ItbMUProperty, the name must match one of its public
                            // properties.
                            object valuePropError = typeof(ItbContractSeting).GetProperty(propertyName).GetValue(contractSetting.Value, null);
                            if (!customPropertyValueDictionary[propertyName].ContainsKey(scheme))
                            {
                                //есть свойство, значения нет. Добавляем.
                                DbMeasureSchemeCustomProperty newProperty = new DbMeasureSchemeCustomProperty(session);
                                newProperty.CustomPropertyId = customPropertyDictionary[propertyName];
                                newProperty.MeasureSchemeId = scheme;
                                newProperty.Value = Convert.ToDouble(valuePropError).ToString(VspXmlTypesHelper.FormatProvider);
                            }
                            else
                            {
                                //есть свойство, есть значение. Изменим значения
                                customPropertyValueDictionary[propertyName][scheme].Value = Convert.ToDouble(valuePropError).ToString(VspXmlTypesHelper.FormatProvider);
                            }
                        }
                        session.CommitChanges();
                    }
                }
            }
        }

        /// <summary>
        /// Binds metered devices from the service's measure point list to measure scheme
        /// parameters. Each point needs the cached modification for its ModelId and the cached type
        /// for that modification's model name. The method picks the first scheme for the point's
        /// house code whose channels fit the pipeline. It then finds or creates the device and
        /// attaches it to that scheme's node. Last, it binds the device to the scheme parameter
        /// that matches both the pipeline channel and the measured quantity. A point that fails any
        /// step is skipped without logging.
        /// </summary>
        private void SaveMeasurePointList(UnitOfWork session)
        {
            if (!Settings.ContainsKey("GetMeasurePointList"))
            {
                return;
            }
            
            ItbMeasurePointList deviceProperties = (ItbMeasurePointList)Settings["GetMeasurePointList"];
            if (deviceProperties.ModelEquips == null)
            {
                return;
            }            

            DbEquipTypeModification typeModification;

            //код дома, схема потребления (родительская)
            List<KeyValuePair<DbMeasureScheme, DbMeasureSchemeCustomProperty>> houseCodeList = new List<KeyValuePair<DbMeasureScheme, DbMeasureSchemeCustomProperty>>();
            
            DbMeasureScheme scheme=null;
            //выборка свойства - код дома
            DbCustomProperty houseCodeProperty = null;
            //Словарь схемы с кодом дома (схема код дома)
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodePropertySchemes = null;
            DbNode node = null;
            DbEquip equip = null;
            DbEquipType equipType = null;
            DbNodeEquip nodeEquip = null;
            DbMeasureSchemeParam measurementPoint = null;
            SchemeInfo schemeInfo;
            List<MeasureSchemeParamInfo> measureSchemeParams = null;
            Boolean nextSheme = false;
            String notFoundHouseCode = String.Empty;

            houseCodeProperty = session.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();
            houseCodePropertySchemes = session.Query<DbMeasureSchemeCustomProperty>().Where(it => it.CustomPropertyId  == houseCodeProperty ).ToDictionary(it => it.MeasureSchemeId);

            String namefield;
            //проход по точкам учета
            foreach (ItbMeasurePoint model in deviceProperties.ModelEquips)
            {                
                if (dbEquipTypeModification.ContainsKey(model.ModelId))
                {
                    typeModification = dbEquipTypeModification[model.ModelId];
                    // SaveModelEquip builds modification names as "{Model} ID={ModelId}", so
                    // splitting on " ID=" recovers the model. "Model A ID=12" gives "Model A", the
                    // key into dbEquipTypes.
                    var name = typeModification.Name.Split(new string[] { " ID=" }, StringSplitOptions.RemoveEmptyEntries);
                    if (dbEquipTypes.ContainsKey(name[0]))
                    {
                        equipType = dbEquipTypes[name[0]];
                        //поиск схем с подходящим кодом дома
                        houseCodeList = houseCodePropertySchemes.Where(c => c.Value.Value == model.HouseCode.ToString()).ToList();
                        // Every scheme whose house-code value equals the point's HouseCode as text
                        // is a candidate.
                        if (houseCodeList.Count != 0)
                        {
                            scheme = null;
                            foreach (var schemeArray in houseCodeList)
                            {
                                if (!VspCommonHelper.IsNullOrDefaultValue(schemeArray.Key))
                                {
                                    // The flag is checked before the next candidate is loaded.
                                    // After a match the loop therefore ends with
                                    // measureSchemeParams still holding the chosen scheme's
                                    // parameters, which are filtered further below.
                                    if (nextSheme)
                                    {
                                        break;
                                    }
                                    schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(schemeArray.Key.SchemeId));
                                    //все схемы потребления загружены. Param
                                    measureSchemeParams = SchemeHelper.LoadMeasureSchemeParams(schemeArray.Key, schemeInfo);
                                    //поиск первичной схем.
                                    switch (model.Pipeline)//Разница в каналах
                                    {
                                        //Теплоноситель поиск
                                        case "Подающий трубопровод":
                                        case "Обратный трубопровод":
                                            // Heating supply and return pipelines need a scheme
                                            // with a WarmSupplementaryL0 or WarmSupplementaryL1
                                            // channel. Hot-water supply and circulation need
                                            // SupplyL0 or SupplyL1. Any other pipeline label
                                            // matches no scheme.
                                            if (measureSchemeParams.Any(c => c.SchemeParam.ChannelKey != null && (c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.WarmSupplementaryL0 ||
                                                c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.WarmSupplementaryL1)))
                                            {
                                                scheme = schemeArray.Key;
                                                nextSheme = true;
                                            }
                                            break;
                                        //ГВС поиск
                                        case "Подающий ГВС":
                                        case "Циркуляционный ГВС":
                                            if (measureSchemeParams.Any(c => c.SchemeParam.ChannelKey != null && (c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.SupplyL0 ||
                                                c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.SupplyL1)))
                                            {
                                                scheme = schemeArray.Key;
                                                nextSheme = true;
                                            }
                                            break;
                                    }
                                }
                            }
                            // Reset for the next measure point. scheme stays null when no
                            // candidate matched, which skips the device work.
                            nextSheme = false;
                            if (scheme != null)
                            {
                                //поиск прибора учета
                                node = scheme.NodeId;
                                // Devices are matched on exact serial number plus type, so the
                                // same serial under another type is a separate device.
                                equip = session.Query<DbEquip>().Where(c => c.SerialNumber == model.FactoryNumber && c.EquipTypeId == equipType).FirstOrDefault();
                                if (VspCommonHelper.IsNullOrDefaultValue(equip))
                                {
                                    equip = new DbEquip(session)
                                    {
                                        Name = equipType.Name + " " + model.Pipeline,
                                        EquipTypeModificationId = typeModification,
                                        EquipTypeId = equipType,
                                        TimeLastChecking = model.DateVerification,
                                        Protocol = (Int32)DbEquipProtocolEnum.Custom,
                                        AutoGetUnits = false,
                                        Properties = (Int32)DbEquipPropertiesEnum.Auto,
                                    };
                                    if (!StringHelper.IsNullOrWhiteSpace(model.FactoryNumber))
                                    {
                                        // Serial numbers are cut to at most 30 characters; a
                                        // 42-character serial keeps its first 30.
                                        notFoundHouseCode = model.FactoryNumber.Substring(0, model.FactoryNumber.Length > 30 ? 30 : model.FactoryNumber.Length);
                                    }
                                    else
                                        notFoundHouseCode = String.Empty;

                                    equip.SerialNumber = notFoundHouseCode;
                                    // The new device is committed straight away and re-read from
                                    // the session. If the re-read finds nothing, the null check
                                    // below skips the rest for this point.
                                    session.CommitChanges();
                                    //перезапрос сущности. Поменялся справочник
                                    equip = session.Query<DbEquip>().Where(c => c.SerialNumber == model.FactoryNumber && c.EquipTypeId == equipType).FirstOrDefault();
                                }
                                if (!VspCommonHelper.IsNullOrDefaultValue(equip))
                                {
                                    // An existing binding of this device to any node is kept as
                                    // is. Only a device with no binding gets one to the scheme's
                                    // node.
                                    nodeEquip = session.Query<DbNodeEquip>().Where(c => c.EquipId == equip).FirstOrDefault();
                                    if (VspCommonHelper.IsNullOrDefaultValue(nodeEquip))
                                    {
                                        // создается привязка оборудования к узлу
                                        nodeEquip = new DbNodeEquip(session)
                                        {
                                            NodeId = node,
                                            EquipId = equip
                                        };
                                        session.CommitChanges();
                                        //перезапрос по объекту
                                        nodeEquip = session.Query<DbNodeEquip>().Where(c => c.EquipId == equip).FirstOrDefault();
                                    }
                                    namefield = string.Empty;
                                    // Narrows to the single channel for this pipeline: heating
                                    // supply to WarmSupplementaryL0, return to
                                    // WarmSupplementaryL1, hot-water supply to SupplyL0 and
                                    // circulation to SupplyL1. An unknown pipeline moves on to the
                                    // next measure point, because continue here applies to the
                                    // outer foreach.
                                    switch (model.Pipeline)
                                    {
                                        case "Подающий трубопровод":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.WarmSupplementaryL0).ToList();
                                            break;
                                        case "Обратный трубопровод":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.WarmSupplementaryL1).ToList();
                                            break;
                                        case "Подающий ГВС":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.SupplyL0).ToList();
                                            break;
                                        case "Циркуляционный ГВС":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.ChannelKey.ChannelType == SchemeChannelTypeEnum.SupplyL1).ToList();
                                            break;
                                        default:
                                            continue;
                                    }
                                    // Then narrows by measured quantity: flow converters to V,
                                    // temperature converters to T and pressure converters to P.
                                    // Other sensor types skip the point the same way.
                                    switch (model.Type)
                                    {
                                        case "Преобразователь расхода":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.CommonParam.Type ==CommonParamEnum.V).ToList();
                                            break;
                                        case "Преобразователь температуры":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.T).ToList();
                                            break;
                                        case "Преобразователь давления":
                                            measureSchemeParams = measureSchemeParams.Where(c => c.SchemeParam.ChannelKey != null && c.SchemeParam.CommonParam.Type == CommonParamEnum.P).ToList();
                                            break;
                                        default:
                                            continue;
                                    }
                                    if (measureSchemeParams.Count > 0)
                                    {
                                        // Takes the first remaining parameter's archive name, or
                                        // its current name when it has no archive parameter. The
                                        // stored scheme parameter is then found by matching either
                                        // name field.
                                        namefield = measureSchemeParams[0].ArchiveMeasureParam != null ?
                                               measureSchemeParams[0].ArchiveMeasureParam.Name :
                                               measureSchemeParams[0].CurrentMeasureParam.Name;
                                        measurementPoint = session.Query<DbMeasureSchemeParam>().Where(c => c.MeasureSchemeId == scheme && (c.CurrentMeasureParam == namefield || c.ArchiveMeasureParam == namefield)).FirstOrDefault();
                                        if (!VspCommonHelper.IsNullOrDefaultValue(measurementPoint))
                                        {
                                            // Only an existing scheme parameter gets the device
                                            // binding; none is created here.
                                            measurementPoint.NodeEquipId = nodeEquip;
                                            session.CommitChanges();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }    
            }
        }

        /// <summary>
        /// Ensures each heat source or substation has a node and a measure scheme under the given
        /// address. For substations it also links the scheme to the temperature graph of the heat
        /// source named by the substation's HeatSourceCode. Sources is either the heat source entry
        /// or the substation entry from Settings. Both are read through ItbHeatSources with each
        /// item as ItbHeatSource, and the is ItbCTPs test tells them apart.
        /// </summary>
        private void addSources(Object Sources, UnitOfWork session, DbAddress address)
        {
            if (VspCommonHelper.IsNullOrDefaultValue(Sources))
            {
                return;
            }
            if (((ItbHeatSources)Sources).Sources == null)
            {
                return;
            }
            DbNode node;
            DbMeasureScheme scheme;
            // New schemes get this DbScheme, found by a fixed Guid fragment, as their scheme file.
            // If none is found, SchemeId stays empty.
            DbScheme schemeObject = session.Query<DbScheme>().Where(c => c.Guid.Contains("c4db4534-ed41-4eb2-8c81-04adbd7a88a3")).FirstOrDefault();
            String sourceName = String.Empty;
            foreach (KeyValuePair<Int32, Object> ctp in ((ItbHeatSources)Sources).Sources)
            {
                var i = (ItbHeatSource)ctp.Value;
                // Node names are the address cut to 80 characters. The lookup accepts any node
                // whose name contains that text, so an existing longer name also matches.
                sourceName = i.Address.Substring(0, i.Address.Length > 80 ? 80 : i.Address.Length);
                node = session.Query<DbNode>().Where(c => c.Name.Contains(sourceName)).FirstOrDefault();
                if (VspCommonHelper.IsNullOrDefaultValue(node))
                {
                    node = new DbNode(session)
                    {
                        Name =sourceName,
                        AddressId=address,
                        Type = (Int32)VspConnectionTypeEnum.Computer
                    };
                    // A failed commit is only logged, and node then keeps the unsaved object,
                    // which the scheme below references.
                    try
                    {
                        session.CommitChanges();
                        // дважды создается запись
                        node = session.Query<DbNode>().Where(c => c.Name.Contains(sourceName)).FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                    }
                }

                // Any scheme on this node is reused. A new one is named with a substation or
                // source prefix followed by the full address.
                scheme = session.Query<DbMeasureScheme>().Where(c => c.NodeId == node).FirstOrDefault();
                if (VspCommonHelper.IsNullOrDefaultValue(scheme))
                {

                    scheme = new DbMeasureScheme(session)
                    {
                        NodeId = node,
                        Name =(Sources is ItbCTPs?"ЦТП ":"Источник ")+ i.Address,
                        TimeStart = DateTime.Now.ToUniversalTime().Date,
                        TimeCreateUtc = DateTime.Now.ToUniversalTime(),
                        TimeLastEditUtc = DateTime.Now.ToUniversalTime(),
                        IsExclude = false, //Тестовые схемы потребления объекта исключены из расчета, снимаю флаг для возможности отчета 16.04.2018
                        IsWorkInSummer = true,
                        IsWorkInWinter = true,
                        TemperatureGraphAnalysisType = 0
                    };
                    if (VspCommonHelper.IsNullOrDefaultValue(scheme.SchemeId))
                    {
                        scheme.SchemeId = schemeObject;
                    }
                    try
                    {
                        session.CommitChanges();
                        // дважды создается запись

                        scheme = session.Query<DbMeasureScheme>().Where(c => c.Name.Contains(sourceName)).FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                    }
                }
                // For substations, the graph comes from the loaded heat source named by
                // HeatSourceCode. A code missing there skips this item, including its final
                // commit. The analysis type is set to Actual even when the graph id is not cached.
                if (Sources is ItbCTPs)//ЦТП
                {
                    if (!((ItbHeatSources)Settings["GetHeatSources"]).Sources.ContainsKey(i.HeatSourceCode))
                    {
                        continue;
                    }
                    Int32 th = ((ItbHeatSource)((ItbHeatSources)Settings["GetHeatSources"]).Sources[i.HeatSourceCode]).ThermalGrafId;
                    if (dbTemperatureGraphs.ContainsKey(th))
                    {
                        scheme.TemperatureGraphId = dbTemperatureGraphs[th];
                    }
                    scheme.TemperatureGraphAnalysisType = (Int32)DbTemperatureGraphAnalysisTypeEnum.Actual;
                }
                // Commits once per source item.
                session.CommitChanges();
            }
        }

        /// <summary>
        /// Finds or creates the address, matched by a name containing the fixed folder name. It
        /// then runs addSources for heat sources and afterwards for substations, both under that
        /// address.
        /// </summary>
        private void SaveSources(UnitOfWork session)
        {
            DbAddress address = session.Query<DbAddress>().Where(c => c.Name.Contains("Источники")).FirstOrDefault();
            if (VspCommonHelper.IsNullOrDefaultValue(address))
            {
                address = new DbAddress(session)
                {
                    Name = "Источники",
                    Type = (Int32)VspDeviceTypeEnum.AddressLocality,
                    Hidden = false
                };
                session.CommitChanges();
                address = session.Query<DbAddress>().Where(c => c.Name.Contains("Источники")).FirstOrDefault();
            }
            if (Settings.ContainsKey("GetHeatSources"))
            {
                addSources(Settings["GetHeatSources"] ,session, address);
            }

            if (Settings.ContainsKey("GetCTP"))
            {
                addSources(Settings["GetCTP"], session, address);
            }
        }

        /// <summary>
        /// Mirrors the service's equipment models into equipment types and type modifications, and
        /// fills dbEquipTypes and dbEquipTypeModification for SaveMeasurePointList. Heat
        /// calculators and heat meters are skipped. Every other model gets a type matched by name
        /// and a modification matched by the name "{Model} ID={ModelId}". Missing ones are created,
        /// with sensor flags and ranges chosen by the model's Type. A failure on one model is
        /// logged and the loop continues with the next.
        /// </summary>
        private void SaveModelEquip(UnitOfWork session)
        {
            if (!Settings.ContainsKey("GetModelEquipList"))
            {
                return;
            }
            DbEquipType equipType;
            DbEquipTypeModification typeModification;
            ItbModelEquipList modelEquipList = (ItbModelEquipList)Settings["GetModelEquipList"];
            if(modelEquipList == null)
            {
                return;
            }
            if (modelEquipList.ModelEquips == null)
            {
                return;
            }
            foreach (KeyValuePair<Int32, ItbModelEquip> keyValue in modelEquipList.ModelEquips)
            {
                // The type lookup uses the exact model name, so several ModelIds with the same
                // model share one type.
                equipType = session.Query<DbEquipType>().Where(c => c.Name == keyValue.Value.Model).FirstOrDefault();
                // The check uses Contains, so any Type text that includes either word is skipped,
                // and those models never reach the caches.
                if (keyValue.Value.Type.Contains("Тепловычислитель") || keyValue.Value.Type.Contains("Теплосчетчик"))
                {
                    //Пропускаем Вычислители и Теплосчетчики
                }
                else
                {
                    try
                    {
                        string guid = String.Empty;
                        if (VspCommonHelper.IsNullOrDefaultValue(equipType))
                        {
                            equipType = new DbEquipType(session)
                            {
                                Name = keyValue.Value.Model,
                                IsSystem = false,
                                Guid = guid = Guid.NewGuid().ToString(),
                                Code = 0,
                                CheckingInterval = keyValue.Value.VerificationPeriod == null ? 0 : (Int32)keyValue.Value.VerificationPeriod,
                                IsExpenseVolumeSensor = false,
                                IsPressureSensor = false,
                                IsTemperatureSensor = false,
                                IsExpenseWeightSensor = false
                            };
                            // Sets exactly one sensor flag for flow, pressure or temperature
                            // converters; other types keep all flags false.
                            switch (keyValue.Value.Type)
                            {
                                case "Преобразователь расхода":
                                    equipType.IsExpenseVolumeSensor = true;
                                    break;
                                case "Преобразователь давления":
                                    equipType.IsPressureSensor = true;
                                    break;
                                case "Преобразователь температуры":
                                    equipType.IsTemperatureSensor = true;
                                    break;
                            }
                            // Re-reads the row just committed by its newly generated Guid.
                            session.CommitChanges();
                            equipType = session.Query<DbEquipType>().Where(c => c.Guid.Contains(guid)).FirstOrDefault();
                        }
                        // The first type seen for a model name wins in the cache.
                        if (!dbEquipTypes.ContainsKey(keyValue.Value.Model))
                        {
                            dbEquipTypes.Add(keyValue.Value.Model, equipType);
                        }

                        // The modification name joins model and id; model "TX" with ModelId 12
                        // gives "TX ID=12", the text SaveMeasurePointList splits again.
                        typeModification = session.Query<DbEquipTypeModification>().Where(c => c.Name == string.Format("{0} ID={1}", keyValue.Value.Model, keyValue.Value.ModelId)).FirstOrDefault();
                        if (VspCommonHelper.IsNullOrDefaultValue(typeModification))
                        {

                            typeModification = new DbEquipTypeModification(session)
                            {
                                EquipTypeId = equipType,
                                Guid = guid = Guid.NewGuid().ToString(),
                                IsSystem = false,
                                Name = string.Format("{0} ID={1}", keyValue.Value.Model, keyValue.Value.ModelId)
                            };
                            // Min and Max fill the range fields of the matching quantity, and flow
                            // converters also take the nominal diameter. Other types store no
                            // range.
                            switch (keyValue.Value.Type)
                            {
                                case "Преобразователь расхода":
                                    typeModification.NominalDiameter = keyValue.Value.Diam;
                                    typeModification.Gvmin = keyValue.Value.Min;
                                    typeModification.Gvmax = keyValue.Value.Max;
                                    break;
                                case "Преобразователь давления":
                                    typeModification.Pmin = keyValue.Value.Min;
                                    typeModification.Pmax = keyValue.Value.Max;
                                    break;
                                case "Преобразователь температуры":
                                    typeModification.Tmin = keyValue.Value.Min;
                                    typeModification.Tmax = keyValue.Value.Max;
                                    break;
                            }
                            session.CommitChanges();
                            typeModification = session.Query<DbEquipTypeModification>().Where(c => c.Guid.Contains(guid)).FirstOrDefault();
                        }
                        // The first modification seen for a ModelId wins in the cache.
                        if (!dbEquipTypeModification.ContainsKey(keyValue.Value.ModelId))
                        {
                            dbEquipTypeModification.Add(keyValue.Value.ModelId, typeModification);
                        }
                    }
                    catch (Exception ex)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Upserts temperature graph value rows. For each row whose graph kind is in
        /// dbTemperatureGraphs, the value whose Tnv equals the row's air temperature in that graph
        /// gets T1 and T2, and is created if missing. Rows for kinds that SaveTermalGraf did not
        /// cache are skipped. Commits once per processed row.
        /// </summary>
        private void SaveTermalGrafTable(UnitOfWork session)
        {
            if (!Settings.ContainsKey("GetTermalGrafTable"))
            {
                return;
            }
            var keyValue = (ItbTermalGrafTable)Settings["GetTermalGrafTable"];
            if(keyValue == null)
            {
                return;
            }
            else if(keyValue.TermalGrafs == null)
            {
                return;
            }
            foreach (ItbTermalGrafRow row in keyValue.TermalGrafs)
            {
                //Existing graf
                var graph=dbTemperatureGraphs.Where(c => c.Key == row.IdThermalGrafKind).FirstOrDefault();
                if (!VspCommonHelper.IsNullOrDefaultValue(graph))
                {
                    // A value row is identified by graph plus air temperature. Two rows for the
                    // same graph at -10 therefore hit the same record, and the later one wins
                    // because the first is committed before the second is looked up.
                    var grafValue = session.Query<DbTemperatureGraphValue>().Where(c => c.Tnv == row.AirTemperature && c.TemperatureGraphId.Id == graph.Value.Id).FirstOrDefault();
                    if (VspCommonHelper.IsNullOrDefaultValue(grafValue))
                    {
                        try
                        {
                            grafValue = new DbTemperatureGraphValue(session)
                            {
                                TemperatureGraphId = graph.Value,
                                Tnv = row.AirTemperature,
                                T1 = row.Temperature1,
                                T2 = row.Temperature2
                            };
                        }
                        catch (Exception ex)
                        {
                            Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                        }
                    }
                    else
                    {
                        grafValue.T1 = row.Temperature1;
                        grafValue.T2 = row.Temperature2;
                    }
                    session.CommitChanges();
                }
            }
        }
        /// <summary>
        /// Extracts two numbers from a graph name: two or three digits, a slash or hyphen, then two
        /// digits, using the first such match in the name. "150/70" gives (150, 70), "95-70" gives
        /// (95, 70), and a name without the pattern gives (0, 0). SaveTermalGraf stores them as T1
        /// and T2.
        /// </summary>
        private Tuple<Int32, Int32> ParseTermalGraf(string termalGrafName)
        {
            Int32 tempMin = 0;
            Int32 tempMax =0;
            Regex parser = new Regex(@"([0-9]{2,3})[-\/]([0-9]{2})");
            Match match = parser.Match(termalGrafName);
            if (match.Success)
            {
                // TryParse cannot fail on the matched digits, so the zero defaults remain only
                // when there is no match.
                Int32.TryParse(match.Groups[1].Value, out tempMin);
                Int32.TryParse(match.Groups[2].Value, out tempMax);
            }
            return new Tuple<int, int>(tempMin, tempMax);
        }

        /// <summary>
        /// Finds or creates a temperature graph for each service entry and caches it under its
        /// ThermalGrafKindId. An existing graph is any whose name contains the entry's name. A new
        /// one takes T1 and T2 from ParseTermalGraf and a fixed Tnv of -26, and is committed and
        /// re-read. The cache uses Add, so each ThermalGrafKindId must be new for this instance; a
        /// repeated id throws out to Save, which logs it and skips the remaining steps.
        /// </summary>
        private void SaveTermalGraf(UnitOfWork session)
        {
            if (!Settings.ContainsKey("GetTermalGraf"))
            {
                return;
            }
            var keyValue = (ItbTermalGrafs)Settings["GetTermalGraf"];
            if (keyValue == null)
            {
                return;
            }
             else if(keyValue.TermalGraf == null)
            {
                return;
            }
            foreach (var termalGraf in keyValue.TermalGraf)
            {
                // Contains matching means an entry named "95/70" also reuses a stored graph named
                // "95/70 mod".
                var graph = session.Query<DbTemperatureGraph>().Where(c => c.Name.Contains(termalGraf.Value.Name)).FirstOrDefault();
                if (VspCommonHelper.IsNullOrDefaultValue(graph))
                {
                    try
                    {
                        graph = new DbTemperatureGraph(session)
                        {
                            Name = String.Format("{0}", termalGraf.Value.Name)
                        };
                        //качественный. напряженный режим дополняется поиском по температуре ...
                        Tuple<Int32, Int32> temper = ParseTermalGraf(termalGraf.Value.Name);
                        graph.Tnv = -26;
                        graph.T1 = temper.Item1;
                        graph.T2 = temper.Item2;
                        session.CommitChanges();
                        //считывание с текущего контекста БД
                        graph = session.Query<DbTemperatureGraph>().Where(c => c.Name.Contains(termalGraf.Value.Name)).FirstOrDefault();
                    }
                    catch (Exception ex)
                    {
                        Program.Log.Write(VspLogMessageType.Debug, ex.ToString());
                    }
                }
                dbTemperatureGraphs.Add(termalGraf.Value.ThermalGrafKindId, graph);
            }
        }
    }
}
