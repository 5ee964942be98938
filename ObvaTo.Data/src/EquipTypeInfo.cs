/*
 * Describes one device type: a subclass calls the protected Define* methods to register measure
 * systems, channels, measure parameters, settings, tables, event groups and protocols into private
 * collections. The constructor has already wrapped those collections in read-only views. Public
 * queries read the collections to decide which poll data the type allows, which archive table
 * serves a span, how row keys step through a table, how scheme parameters map to measure
 * parameters and how status words decode into event bits. Most public methods ask a protected
 * virtual On* hook first and use built-in logic only when the hook returns null, Unknown or Empty.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Instances come only from the protected constructor, so each concrete device type is a
    /// subclass. It registers its definitions through the Define* methods and changes behaviour by
    /// overriding the On* hooks, most of which return null, Unknown, Empty or nothing in this base
    /// class.
    /// </summary>
    public class EquipTypeInfo
    {
        /// <summary>
        /// Each constant is the magnitude at which a counter of that width wraps. For example,
        /// 4294967296 is 2^32, where a UInt32 wraps.
        /// </summary>
        public const Double ZeroValue_Int32 = 2147483648;
        public const Double ZeroValue_UInt32 = 4294967296;
        public const Double ZeroValue_1_000 = 1000;
        public const Double ZeroValue_10_000 = 10000;
        public const Double ZeroValue_100_000 = 100000;
        public const Double ZeroValue_1_000_000 = 1000000;
        public const Double ZeroValue_10_000_000 = 10000000;
        public const Double ZeroValue_100_000_000 = 100000000;
        public const Double ZeroValue_1_000_000_000 = 1000000000;
        public const Double ZeroValue_10_000_000_000 = 10000000000;

        public const String TotalFieldPostfix = "_Total";
        public const String EquipEventFieldPostfix = "_Events";

        /// <summary>
        /// GetTableCreatingRowTime falls back to this row-creation time when neither the
        /// OnGetTableCreatingRowTime hook nor the table's own CreatingRowTime supplies a value.
        /// </summary>
        public static readonly TimeSpan DefaultCreatingRowTime = TimeSpan.FromMinutes(1);


        //
        // -1. Свойства и поля объекта.

        internal EquipTypeInfoSettings Settings { get; private set; }

        /// <summary>
        /// Each of these identity properties reads Settings on every call instead of caching a
        /// value, so they follow whatever the settings object holds. Settings itself cannot be
        /// null, because the constructor throws first.
        /// </summary>
        public EquipTypeCodeEnum Code { get => Settings.EquipTypeCode; }
        public ReprealCodeEnum ReprealCode { get => Settings.ReprealCode; }
        public String Name { get => Settings.Name; }
        public UsageStateEnum State { get => Settings.State; }
        public EquipSearchGroupEnum SearchGroup { get => Settings.SearchGroup; }
        public EquipTypePurposeEnum Purpose { get => Settings.Purpose; }
        public EquipSerialNumberTypeEnum SerialNumberType { get => Settings.SerialNumberType; }

        /// <summary>
        /// Assigned once in the constructor from the type code. Construction throws
        /// InvalidOperationException when EquipTypeHelper has no Guid for the code or returns
        /// Guid.Empty, so every instance carries a non-empty Guid.
        /// </summary>
        public Guid Guid { get; private set; }
        /// <summary>
        /// Category is fixed by the constructor argument, while Capability is left at its default
        /// value and has an internal setter.
        /// </summary>
        public EquipTypeCategoryEnum Category { get; private set; }
        /// <summary>
        /// Most Allow* checks below start from the Params flag of Capability. Without it,
        /// AllowSetParams, AllowColdWater, AllowSetDateTime and the related checks return false,
        /// whatever measure parameters are defined.
        /// </summary>
        public EquipTypeCapabilityEnum Capability { get; internal set; }

        public String DriverFileName { get; protected set; }
        /// <summary>
        /// IsAsdvFormat compares a device's bus address with this value for SET4TM03, Pch3Art, TV7
        /// and every type code handled by its default branch.
        /// </summary>
        public Int32 DefaultBusAddress { get; protected set; }
        public Boolean AllowDontUseBusAddress { get; protected set; }
        public String DefaultPassword { get; protected set; }
        public Boolean AllowProtocolMerge { get; protected set; }
        public Int32 DataBufferSize { get; protected set; }

        public ReadOnlyDictionary<Int32, Int32[]> Group4Registers { get; protected set; }
        public ReadOnlyDictionary<Int32, Range<Int32>[]> NotExistRegisters { get; protected set; }

        /// <summary>
        /// DefineSettings fills this collection through InnerList. SetDefaultEquipSettingValues and
        /// GetEquipSettingParams enumerate it, and GetMeasureParamValueFromEquipSettings searches
        /// it by ParamId.
        /// </summary>
        public EquipSettingCollection EquipSettings { get; private set; }

        public Int32 AlgorithmCalcLengthArchiveRow { get; protected set; }
        /// <summary>
        /// The constructor sets this to an empty array, so readers see a zero-length array rather
        /// than null unless a subclass assigns another one.
        /// </summary>
        public Int32[] StageLengthArray { get; protected set; }

        public EquipTypeCategoryEnum VersionAlgorithm { get; protected set; }
        public Int32[] VersionPositions { get; protected set; }

        public EquipTypeCategoryEnum SerialNumberAlgorithm { get; protected set; }
        public Int32[] SerialNumberPositions { get; protected set; }

        /// <summary>
        /// Public read-only view of connectionTypes. The constructor seeds the None entry with the
        /// All case through ResetConnectionTypes, and SetConnectionType or SetConnectionGroupType
        /// add or overwrite entries.
        /// </summary>
        public ReadOnlyDictionary<ConnectionTypeEnum, ConnectionTypeCaseEnum> ConnectionTypes { get; private set; }
        private Dictionary<ConnectionTypeEnum, ConnectionTypeCaseEnum> connectionTypes = new Dictionary<ConnectionTypeEnum, ConnectionTypeCaseEnum>();

        /// <summary>
        /// Starts as true for every type; a subclass can set it to false through the protected
        /// setter.
        /// </summary>
        public Boolean AllowEqualRequestMerge { get; protected set; } = true;

        public SchemeSystemTypeEnum SchemeSystemType { get; protected set; }

        /// <summary>
        /// Subclasses can add to this list directly because it is protected. DefineMeasureSystem is
        /// the helper that appends here, and MeasureSystems exposes the list read-only.
        /// </summary>
        protected List<MeasureSystem> measureSystems = new List<MeasureSystem>();
        public ReadOnlyCollection<MeasureSystem> MeasureSystems { get; private set; }

        /// <summary>
        /// Channel groups are private and GetMeasureParams enumerates them in registration order.
        /// The order of DefineMeasureChannelGroup calls therefore decides which group is tried
        /// first for each scheme channel.
        /// </summary>
        private List<MeasureChannelGroup> measureChannelGroups = new List<MeasureChannelGroup>();
        public ReadOnlyCollection<MeasureChannelGroup> MeasureChannelGroups { get; private set; }

        /// <summary>
        /// Channels registered by DefineMeasureChannel are stored here in call order. The list is
        /// protected, so a subclass may also touch it directly.
        /// </summary>
        protected List<MeasureChannel> measureChannels = new List<MeasureChannel>();
        public ReadOnlyCollection<MeasureChannel> MeasureChannels { get; private set; }

        /// <summary>
        /// Keyed by measure parameter name with the default ordinal, case-sensitive string
        /// comparer. FindMeasureParam(String) and GetMeasureParamValueFromEquipSettings look names
        /// up here.
        /// </summary>
        private Dictionary<String, MeasureParam> measureParams = new Dictionary<String, MeasureParam>();
        protected ReadOnlyDictionary<String, MeasureParam> MeasureParams { get; private set; }
        /// <summary>
        /// Secondary index by device parameter id, filled only for parameters whose
        /// EquipTypeParamId is set. When two parameters share an id, both stay in measureParams but
        /// only the later one is reachable through this index.
        /// </summary>
        private Dictionary<Int32, MeasureParam> measureParamsByEquipTypeParamId = new Dictionary<Int32, MeasureParam>();
        protected ReadOnlyDictionary<Int32, MeasureParam> MeasureParamsByEquipTypeParamId { get; private set; }

        /// <summary>
        /// Every defined table is stored by ParamId. Archive tables whose span maps to a known
        /// archive type are also stored in archives under that type. Both dictionaries throw on a
        /// repeated key, so each ParamId and each archive type can be defined only once.
        /// </summary>
        private Dictionary<Int32, TableInfo> tables = new Dictionary<Int32, TableInfo>();
        private Dictionary<ArchiveTypeEnum, TableInfo> archives = new Dictionary<ArchiveTypeEnum, TableInfo>();
        public ReadOnlyDictionary<Int32, TableInfo> Tables { get; private set; }

        /// <summary>
        /// Event groups keyed by group name; a non-empty dictionary is what makes AllowJournalEvent
        /// return true.
        /// </summary>
        private Dictionary<String, EquipEventGroup> equipEventGroups = new Dictionary<String, EquipEventGroup>();
        public ReadOnlyDictionary<String, EquipEventGroup> EquipEventGroups { get; private set; }

        /// <summary>
        /// Protocol names keyed by protocol number; DefineProtocol writes with the indexer, so
        /// redefining a number replaces its name instead of throwing.
        /// </summary>
        private Dictionary<Int32, String> protocols = new Dictionary<Int32, String>();
        public ReadOnlyDictionary<Int32, String> Protocols { get; private set; }


        //
        // 0. Конструкторы.

        protected EquipTypeInfo(EquipTypeInfoSettings? settings, EquipTypeCategoryEnum category)
        {
            // The null check comes first because the Guid lookup and every identity property read
            // Settings.
            Settings = settings ?? throw new ArgumentNullException(nameof(settings));

            // The Guid is looked up by type code rather than passed in, so a code that
            // EquipTypeHelper does not know stops construction with InvalidOperationException.
            Guid? guid = EquipTypeHelper.GetGuid(Settings.EquipTypeCode);
            if (guid is null || guid == Guid.Empty)
                throw new InvalidOperationException($"Отсутствует Guid у типа прибора - {Settings.EquipTypeCode.ToString()}");

            Guid = (Guid)guid;
            Category = category;

            // The settings collection is created here and receives this instance, so it exists by
            // the time DefineSettings first adds to it.
            EquipSettings = new EquipSettingCollection(this);

            // The read-only wrappers are views over the private collections. Anything a subclass
            // defines later therefore shows up through these properties.
            Protocols = new ReadOnlyDictionary<Int32, String>(protocols);
            ConnectionTypes = new ReadOnlyDictionary<ConnectionTypeEnum, ConnectionTypeCaseEnum>(connectionTypes);
            MeasureSystems = new ReadOnlyCollection<MeasureSystem>(measureSystems);
            MeasureChannelGroups = new ReadOnlyCollection<MeasureChannelGroup>(measureChannelGroups);
            MeasureChannels = new ReadOnlyCollection<MeasureChannel>(measureChannels);
            MeasureParams = new ReadOnlyDictionary<String, MeasureParam>(measureParams);
            MeasureParamsByEquipTypeParamId = new ReadOnlyDictionary<Int32, MeasureParam>(measureParamsByEquipTypeParamId);
            Tables = new ReadOnlyDictionary<Int32, TableInfo>(tables);
            EquipEventGroups = new ReadOnlyDictionary<String, EquipEventGroup>(equipEventGroups);

            // An empty array rather than null, so code that reads StageLengthArray on a type that
            // never sets it gets a length of zero.
            StageLengthArray = new Int32[0];

            // This puts back the None entry, which allows all cases, so every type accepts
            // ConnectionTypeEnum.None unless a subclass overrides it.
            ResetConnectionTypes();
        }


        //
        // 1. Системные методы и свойства.

        // Ознакомительные методы и свойства.

        public override String ToString() => Name;

        /// <summary>
        /// Seasons depend only on Purpose: heat meters report true and every other purpose false,
        /// whatever tables or parameters are defined.
        /// </summary>
        public Boolean IsHaveSeasons
        {
            get { return Purpose == EquipTypePurposeEnum.HeatMeter; }
        }

        public Boolean IsHaveArchives
        {
            // A table returned by the override also counts as an archive here, even when it was
            // not registered through DefineTable.
            get { return archives.Count > 0 || PollDataCommonHelper.ArchiveTypesAtSpanOrder.Any(c => FindArchiveTable(c) is not null); }
        }

        /// <summary>
        /// True when any archive exists or when Capability has Params, even if no measure parameter
        /// has been defined.
        /// </summary>
        public Boolean IsHaveAnyPollData
        {
            get { return IsHaveArchives || Capability.HasFlag(EquipTypeCapabilityEnum.Params); }
        }

        /// <summary>
        /// Unlike IsHaveArchives, this keeps only tables whose IsArchive flag is true, keyed by
        /// archive type and visited in ArchiveTypesAtSpanOrder. The dictionary is built fresh on
        /// each call, so a caller may change it without affecting this type.
        /// </summary>
        public Dictionary<ArchiveTypeEnum, TableInfo> GetArchiveTables()
        {
            Dictionary<ArchiveTypeEnum, TableInfo> archiveTables = new Dictionary<ArchiveTypeEnum, TableInfo>();

            foreach (ArchiveTypeEnum at in PollDataCommonHelper.ArchiveTypesAtSpanOrder)
                if (FindArchiveTable(at) is TableInfo ti && ti.IsArchive)
                    archiveTables.Add(at, ti);

            return archiveTables;
        }

        /// <summary>
        /// Clears every entry and restores the single None entry with the All case. A subclass can
        /// call it and then SetConnectionType to describe its own list from scratch.
        /// </summary>
        protected void ResetConnectionTypes()
        {
            connectionTypes.Clear();
            connectionTypes.Add(ConnectionTypeEnum.None, ConnectionTypeCaseEnum.All);
        }

        /// <summary>
        /// Adds or overwrites one entry, so the last call for a given connection type decides its
        /// case.
        /// </summary>
        protected void SetConnectionType(ConnectionTypeEnum connectionType, ConnectionTypeCaseEnum connectionTypeCase = ConnectionTypeCaseEnum.All)
        {
            if (!connectionTypes.ContainsKey(connectionType))
                connectionTypes.Add(connectionType, connectionTypeCase);
            else
                connectionTypes[connectionType] = connectionTypeCase;
        }

        /// <summary>
        /// Sets the same case on every connection type known to ConnectionTypeHelper whose group
        /// type matches; entries of other groups are left as they are.
        /// </summary>
        protected void SetConnectionGroupType(ConnectionGroupTypeEnum connectionGroupTypeLarge, ConnectionTypeCaseEnum connectionTypeCase = ConnectionTypeCaseEnum.All)
        {
            foreach (ConnectionTypeInfo cti in ConnectionTypeHelper.ConnectionTypes.Values)
                if (cti.Group.Type == connectionGroupTypeLarge)
                    SetConnectionType(cti.Type, connectionTypeCase);
        }

        /// <summary>
        /// A connection type that was never set gives None, not All.
        /// </summary>
        public ConnectionTypeCaseEnum GetConnectionTypeCase(ConnectionTypeEnum connectionType) => connectionTypes.TryGetValue(connectionType, out ConnectionTypeCaseEnum connectionTypeCase) 
            ? connectionTypeCase
            : ConnectionTypeCaseEnum.None;

        /// <summary>
        /// Fields are taken in table order, and only those whose store setting for the requested
        /// kind is set are kept. A field with neither setting is left out of both lists. Any table
        /// type other than Natural or Present returns null, not an empty array.
        /// </summary>
        public virtual ArchiveFieldInfo[] GetArchiveFields(TableInfo table, ArchiveTableTypeEnum archiveTableType)
        {
            ArchiveFieldInfo[] archiveFields = null;

            switch (archiveTableType)
            {
                case ArchiveTableTypeEnum.Natural:
                    archiveFields =
                    (
                        from tfi in table.Fields
                        where tfi.StoreNatural is not null
                        select new ArchiveFieldInfo(tfi.Name, tfi.StoreNatural, tfi.IsNoEquipDataSkip)
                    ).ToArray();
                    break;

                case ArchiveTableTypeEnum.Present:
                    archiveFields =
                    (
                        from tfi in table.Fields
                        where tfi.StorePresent is not null
                        select new ArchiveFieldInfo(tfi.Name, tfi.StorePresent, tfi.IsNoEquipDataSkip)
                    ).ToArray();
                    break;
            }

            return archiveFields;
        }

        /// <summary>
        /// The default accepts bus addresses from 0 to 255 inclusive.
        /// </summary>
        public virtual Boolean ValidateBusAddress(Int32 busAddress) => busAddress >= 0 && busAddress <= 255;

        /// <summary>
        /// The text form is only checked for being non-blank; the 0 to 255 range applies only to
        /// the integer overload.
        /// </summary>
        public virtual Boolean ValidateBusAddress(String busAddress) => !busAddress.IsNullOrWhiteSpace();

        /// <summary>
        /// Any non-blank password passes in the base class; the method is virtual so a type can
        /// apply its own format rules.
        /// </summary>
        public virtual Boolean ValidatePassword(String password) => !password.IsNullOrWhiteSpace();

        /// <summary>
        /// Uses the indexer, so defining the same protocol number twice keeps the last name.
        /// </summary>
        protected void DefineProtocol(Int32 protocol, String name)
        {
            protocols[protocol] = name;
        }

        // Методы настроек прибора.

        protected virtual String? OnGetDefaultEquipSettingValue(EquipSettingParam esParam) => null;

        /// <summary>
        /// A null parameter gives null. The hook result wins whenever it is not null, even an empty
        /// string. Only a null from the hook falls back to the parameter's own DefaultValue, which
        /// may itself be null.
        /// </summary>
        public String GetDefaultEquipSettingValue(EquipSettingParam esParam)
        {
            if (esParam is null)
                return null;

            String defValue = OnGetDefaultEquipSettingValue(esParam);
            if (defValue is null)
                defValue = esParam.DefaultValue;

            return defValue;
        }

        /// <summary>
        /// Fills only settings that are missing, meaning esInfo returns null for the name. A value
        /// that is present, including an empty string, is left alone, and a null default is not
        /// written. Nothing happens for a null esInfo or a type with no settings.
        /// </summary>
        public void SetDefaultEquipSettingValues(EquipSettingsInfo esInfo)
        {
            if (esInfo is not null && EquipSettings.Count > 0)
            {
                String defValue;
                foreach (EquipSettingParam esParam in EquipSettings)
                    if (esInfo[esParam.Name] is null)
                    {
                        defValue = GetDefaultEquipSettingValue(esParam);
                        if (defValue is not null)
                            esInfo[esParam.Name] = defValue;
                    }
            }
        }

        /// <summary>
        /// Returns a new settings object holding only the defaults that resolve to non-null values.
        /// </summary>
        public EquipSettingsInfo GetDefaultEquipSettings()
        {
            EquipSettingsInfo equipSettings = new EquipSettingsInfo();

            SetDefaultEquipSettingValues(equipSettings);

            return equipSettings;
        }

        /// <summary>
        /// The check is skipped only when the caller allows it and the settings are flagged
        /// SkipCheck. Either condition alone still runs OnCheckEquipSettings.
        /// </summary>
        public EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason, Boolean allowSkip = false)
        {
            if (allowSkip && equipSettings.SkipCheck)
                return EquipSettingsCheckResultEnum.Ok;

            return OnCheckEquipSettings(equipSettings, checkReason);
        }

        /// <summary>
        /// The base class accepts any settings, so types without an override pass every check,
        /// including the Extended check used by GetSchemeMeasureSystem.
        /// </summary>
        protected virtual EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            return EquipSettingsCheckResultEnum.Ok;
        }

        /// <summary>
        /// Builds one read request for a setting from the device id and the setting's ParamId. A
        /// row range is added only when the setting has a RowKey.
        /// </summary>
        public RequestDef GetEquipSettingRequest(EquipSettingParam esParam, Int32 equipId)
        {
            RequestDef reqDef = new RequestDef();

            reqDef.EquipId = equipId;
            reqDef.ParamId = esParam.ParamId;

            if (esParam.RowKey is not null)
                reqDef.Range = new RangeDef(esParam.RowKey);

            return reqDef;
        }

        public List<EquipSettingParam> GetEquipSettingParams(EquipSettingProcessReasonEnum reason)
        {
            // Only parameters with a non-negative id and a read order are read, and they are read
            // in ascending ReadOrder. When the read goes through an adapter, parameters owned by
            // the adapter are skipped unless they are flagged to always be read from the device.
            Func<EquipSettingParam, Boolean> predicate = reason != EquipSettingProcessReasonEnum.ViaAdapter
                // ---
                ? (c) => c.ParamId >= 0 && c.ReadOrder is not null && c.Purpose.HasFlag(EquipSettingParamPurposeEnum.Equip)
                // ---
                : (c) => c.ParamId >= 0 && c.ReadOrder is not null && c.Purpose.HasFlag(EquipSettingParamPurposeEnum.Equip) &&
                    (!c.Purpose.HasFlag(EquipSettingParamPurposeEnum.Adapter) || c.AlwaysReadFromEquip);
            // OrderBy is a stable sort, so settings with equal ReadOrder stay in the order
            // DefineSettings added them.
            return EquipSettings.Where(predicate).OrderBy(c => c.ReadOrder).ToList();
        }

        /// <summary>
        /// Builds one request per readable setting in read order, then lets
        /// OnGetEquipSettingProcessInfo adjust the request list before the info is returned. The
        /// matching responses are expected later in ProcessEquipSettingResponses.
        /// </summary>
        public EquipSettingProcessInfo GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum reason, Int32 equipId, EquipSettingsInfo? equipSettings)
        {
            List<EquipSettingParam> equipSettingParams = GetEquipSettingParams(reason);
            EquipSettingProcessInfo equipSettingProcess = new EquipSettingProcessInfo(reason, equipId, equipSettings);

            foreach (EquipSettingParam equipSettingParam in equipSettingParams)
                equipSettingProcess.Requests.Add(GetEquipSettingRequest(equipSettingParam, equipId));

            OnGetEquipSettingProcessInfo(equipSettingProcess);

            return equipSettingProcess;
        }

        /// <summary>
        /// Empty in the base class, so the requests added by GetEquipSettingProcessInfo stay as
        /// they are unless a subclass changes them here.
        /// </summary>
        protected virtual void OnGetEquipSettingProcessInfo(EquipSettingProcessInfo esProcessInfo)
        {
        }

        public void ProcessEquipSettingResponses(EquipSettingProcessInfo processInfo, List<RequestDef> responses)
        {
            // Pending requests are cleared before the responses are stored, so a processed info
            // can never be sent again.
            processInfo.Requests.Clear();
            // Responses are appended, so any responses already on the info stay ahead of the new
            // ones. The hook then receives both the info and the new list.
            processInfo.Responses.AddRange(responses);
            OnProcessEquipSettingResponses(processInfo, responses);
        }

        /// <summary>
        /// Empty in the base class, so without an override the responses are stored but not
        /// interpreted.
        /// </summary>
        protected virtual void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
        }


        /// <summary>
        /// Any exception from the override is turned into -1, which is also the default meaning "no
        /// group".
        /// </summary>
        public virtual Int32 GetVersionGroup(String version)
        {
            try
            {
                return OnGetVersionGroup(version);
            }
            catch
            {
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 in the base class, so every version falls into no group unless a subclass
        /// overrides this hook.
        /// </summary>
        protected virtual Int32 OnGetVersionGroup(String version)
        {
            return -1;
        }

        /// <summary>
        /// Static: it returns a new list of integers read from the first dotted run of digits that
        /// has at least minValuesCount parts.
        /// </summary>
        public static List<Int32>? GetVersionParts(String version, Int32 minValuesCount, Int32 needValuesCount)
        {
            Int32 idx;

            // Each pass of the loop looks at one dotted run of digits. Characters before the run
            // are cut off, and the scan continues after the first dot. For example, "ver 2.10.5"
            // with min 2 and need 4 gives [2,10,5,0]. A run that is too short moves on to the next
            // dot.
            while (!version.IsNullOrWhiteSpace() && (idx = version.IndexOf('.')) >= 0)
            {
                // Scans left from the dot to the first non-digit and cuts everything up to it, so
                // the digit run before the dot starts at index 0. When all characters before the
                // dot are digits, or the dot is at index 0, nothing is cut.
                for (Int32 i = idx - 1; i >= 0; i--)
                {
                    if (!Char.IsDigit(version[i]))
                    {
                        version = version.Substring(i + 1);
                        break;
                    }
                }

                // Copies characters from the start while they are digits or dots. For example,
                // "1.2a" gives "1.2", and a leading dot is kept here and later dropped by the
                // split.
                Int32 j = 0;
                String txtValue = "";
                while (j < version.Length && (Char.IsDigit(version[j]) || version[j] == '.'))
                    txtValue += version[j++];

                List<Int32> values = new List<Int32>();
                // Empty entries are removed, so "1..2." gives the tokens 1 and 2. A token too
                // large for Int32 fails TryParse and ends the run there.
                foreach (String token in txtValue.Split('.', StringSplitOptions.RemoveEmptyEntries))
                {
                    // The first token that does not parse ends collection, and the values gathered
                    // so far are kept.
                    if (!Int32.TryParse(token, out Int32 value))
                        break;

                    values.Add(value);
                }

                // A shorter list is padded with zeros up to needValuesCount. A longer list is
                // returned as it is.
                if (values.Count >= minValuesCount)
                {
                    if (values.Count < needValuesCount)
                        for (Int32 i = values.Count; i < needValuesCount; i++)
                            values.Add(0);

                    return values;
                }

                // Moves past the first remaining dot before the next pass. For example, "a.b
                // 1.2.3" with min 2 and need 3 first yields no values from ".b". It is then cut to
                // "b 1.2.3", and the next pass trims that to "1.2.3" and returns [1,2,3].
                if ((idx = version.IndexOf('.')) >= 0)
                    version = version.Substring(idx + 1);
            }

            // Returns null for a null or blank string, a string with no dot, or a string where no
            // run reaches minValuesCount.
            return null;
        }

        /// <summary>
        /// Empty hook in the base class; a non-null result from it bypasses the CommonParams search
        /// in FindMeasureParam(CommonParamEnum).
        /// </summary>
        protected virtual MeasureParam? OnFindMeasureParam(CommonParamEnum commonField) => null;

        /// <summary>
        /// Direct lookup in the id index; an unknown id leaves the out value null, so null is
        /// returned.
        /// </summary>
        public MeasureParam? FindMeasureParam(Int32 equipTypeParamId)
        {
            MeasureParamsByEquipTypeParamId.TryGetValue(equipTypeParamId, out MeasureParam measureParam);
            return measureParam;
        }

        /// <summary>
        /// The hook is asked first. Otherwise the result is the first parameter met while
        /// enumerating MeasureParams whose CommonParams contains the field, so with several
        /// candidates the choice follows dictionary enumeration.
        /// </summary>
        public MeasureParam? FindMeasureParam(CommonParamEnum commonField)
        {
            MeasureParam measureParam = OnFindMeasureParam(commonField);

            if (measureParam is null)
                measureParam = MeasureParams.Values.FirstOrDefault(c => c.CommonParams.Contains(commonField));

            return measureParam;
        }

        /// <summary>
        /// Returns the DateTime parameter only when it is a current value and has a device id; an
        /// archive-only DateTime parameter or one without an id gives null.
        /// </summary>
        public MeasureParam? FindMeasureParamOfCurrentDateTime()
        {
            MeasureParam mpCurDateTime = FindMeasureParam(CommonParamEnum.DateTime);
            if (mpCurDateTime is null || !mpCurDateTime.Type.HasFlag(MeasureTypeEnum.Current) || mpCurDateTime.EquipTypeParamId is null)
                return null;

            return mpCurDateTime;
        }

        /// <summary>
        /// Requires a readable current date-time parameter first. Only then is the hook asked,
        /// which returns true by default.
        /// </summary>
        public virtual Boolean IsEquipEnableCurrentTime(EquipSettingsInfo equipSettings)
        {
            if (FindMeasureParamOfCurrentDateTime() is null)
                return false;

            return OnIsEquipEnableCurrentTime(equipSettings);
        }

        protected virtual Boolean OnIsEquipEnableCurrentTime(EquipSettingsInfo equipSettings) => true;

        /// <summary>
        /// Needs a non-zero device id and a non-zero result from SetDataHelper for the cold-water
        /// purpose on the parameter's CommonParams.
        /// </summary>
        public static Boolean IsSetDataColdWaterMeasureParam(MeasureParam measureParam) =>
            measureParam.EquipTypeParamId is not null && measureParam.EquipTypeParamId.Value != 0 &&
                SetDataHelper.GetSetDataCommonParam(measureParam.CommonParams, SetDataPurposeEnum.ColdWater) != 0;

        /// <summary>
        /// Gated by the Params capability, then true if any defined parameter passes
        /// IsSetDataColdWaterMeasureParam.
        /// </summary>
        public Boolean AllowSetDataColdWater()
        {
            if (!Capability.HasFlag(EquipTypeCapabilityEnum.Params))
                return false;

            return MeasureParams.Values.Any(it => IsSetDataColdWaterMeasureParam(it));
        }

        public Boolean AllowSetDateTime()
        {
            if (!Capability.HasFlag(EquipTypeCapabilityEnum.Params))
                return false;

            return MeasureParams.Values.Any(it => IsSetDateTimeMeasureParam(it));
        }

        /// <summary>
        /// A parameter counts as a settable date-time when it has a non-zero device id and lists
        /// SetDateTime among its CommonParams.
        /// </summary>
        public static Boolean IsSetDateTimeMeasureParam(MeasureParam measureParam) =>
                    measureParam.EquipTypeParamId is not null && measureParam.EquipTypeParamId.Value != 0 &&
                        measureParam.CommonParams.Any(cp => cp == CommonParamEnum.SetDateTime);

        /// <summary>
        /// Where is deferred, so the returned sequence reflects MeasureParams when it is
        /// enumerated, not when this method was called. Unlike AllowSetDateTime, it does not check
        /// the Params capability.
        /// </summary>
        public IEnumerable<MeasureParam> GetSetDateTimeMeasureParams() => MeasureParams.Values.Where(it => IsSetDateTimeMeasureParam(it));

        public IEnumerable<MeasureParam> GetSetDataColdWaterMeasureParams() => MeasureParams.Values.Where(it => IsSetDataColdWaterMeasureParam(it));

        /// <summary>
        /// Cold water is recognized by a non-zero device id plus either the cold-water temperature
        /// or the cold-water pressure common parameter.
        /// </summary>
        public static Boolean IsColdWaterMeasureParam(MeasureParam measureParam) =>
            measureParam.EquipTypeParamId is not null && measureParam.EquipTypeParamId.Value != 0 &&
                measureParam.CommonParams.Any(cp => cp == CommonParamEnum.TemperatureColdWater || cp == CommonParamEnum.PressureColdWater);

        public Boolean AllowColdWater()
        {
            if (!Capability.HasFlag(EquipTypeCapabilityEnum.Params))
                return false;

            return MeasureParams.Values.Any(it => IsColdWaterMeasureParam(it));
        }

        /// <summary>
        /// Reads EquipDatabaseParams, which may run OnDefineEquipDatabaseParams on first access, or
        /// on every access in debug builds.
        /// </summary>
        public Boolean AllowEquipDatabaseParams()
        {
            if (!Capability.HasFlag(EquipTypeCapabilityEnum.Params))
                return false;

            return EquipDatabaseParams.Count > 0;
        }

        /// <summary>
        /// Several measure parameters may share one device id, so Distinct keeps each id once. The
        /// null-forgiving access holds because IsColdWaterMeasureParam requires the id to be set.
        /// </summary>
        public List<Int32> GetColdWaterCurrentParams()
        {
            List<Int32> paramIds =
            (
                from it in MeasureParams.Values
                where IsColdWaterMeasureParam(it)
                select it.EquipTypeParamId!.Value
            ).Distinct().ToList();

            return paramIds;
        }

        /// <summary>
        /// The general form of the checks above for any single common parameter: a non-zero device
        /// id and the common parameter present.
        /// </summary>
        public static Boolean IsValidCurrentMeasureParam(MeasureParam measureParam, CommonParamEnum commonParam) =>
            measureParam.EquipTypeParamId is not null && measureParam.EquipTypeParamId.Value != 0 &&
                measureParam.CommonParams.Any(cp => cp == commonParam);

        /// <summary>
        /// Returns each distinct device id of parameters passing IsValidCurrentMeasureParam. The
        /// parameter's Type flags are not examined, and an empty list comes back when nothing
        /// matches.
        /// </summary>
        public List<Int32> GetCurrentParams(CommonParamEnum commonParam)
        {
            return
            (
                from it in MeasureParams.Values
                where IsValidCurrentMeasureParam(it, commonParam)
                select it.EquipTypeParamId!.Value
            )
            .Distinct()
            .ToList();
        }

        /// <summary>
        /// Only the month, day and hour archives can be polled, even if other archive spans exist.
        /// </summary>
        public Boolean AllowPollDataArchive(ArchiveTypeEnum archiveType) => archiveType.In(ArchiveTypeEnum.Month, ArchiveTypeEnum.Day, ArchiveTypeEnum.Hour) &&
            FindArchiveTable(archiveType) is not null;

        /// <summary>
        /// All five conditions must hold: a non-zero device id, a status-word common parameter, a
        /// known current status-word format, StoreCurrent true, and an event group set by
        /// DefineEquipEventGroup. A null StoreCurrent counts as false through GetValueOrDefault.
        /// </summary>
        public static Boolean IsStoredStatusWordMeasureParam(MeasureParam measureParam) => 
            measureParam.EquipTypeParamId is not null && measureParam.EquipTypeParamId.Value != 0 &&
                measureParam.CommonParams.Any(cp => CommonParamHelper.IsStatusWord(cp)) && 
                measureParam.StatusWordFormatCurrent != StatusWordFormatEnum.Unknown && measureParam.StoreCurrent.GetValueOrDefault() &&
                measureParam.EventGroup is not null;

        /// <summary>
        /// Distinct device ids of the stored status-word parameters, the same parameters
        /// AllowPollDataEquipEvents looks for.
        /// </summary>
        public List<Int32> GetStatusWordCurrentParams()
        {
            List<Int32> paramIds =
            (
                from c in MeasureParams
                where IsStoredStatusWordMeasureParam(c.Value)
                // ---
                select c.Value.EquipTypeParamId!.Value
            ).Distinct().ToList();

            return paramIds;
        }

        /// <summary>
        /// Setting parameters depends only on the Params capability, not on any defined parameter.
        /// </summary>
        public Boolean AllowSetParams() => Capability.HasFlag(EquipTypeCapabilityEnum.Params);

        /// <summary>
        /// Needs the Params capability and at least one parameter passing
        /// IsStoredStatusWordMeasureParam. A type whose status-word parameters have no event group
        /// therefore does not poll events.
        /// </summary>
        public Boolean AllowPollDataEquipEvents() => Capability.HasFlag(EquipTypeCapabilityEnum.Params) &&
            MeasureParams.Any(c => IsStoredStatusWordMeasureParam(c.Value));

        /// <summary>
        /// Журнал событий прибора: есть, если тип описывает события (EquipEventGroups).
        /// </summary>
        public Boolean AllowJournalEvent() => EquipEventGroups.Count > 0;

        /// <summary>
        /// Типы опроса журнала событий прибора.
        /// </summary>
        public IEnumerable<PollDataTypeEnum> GetJournalEventParams() => AllowJournalEvent() ? new[] { PollDataTypeEnum.JournalEvent } : new PollDataTypeEnum[0];

        /// <summary>
        /// Combines flags from each check below. For example, a type with the Params capability and
        /// only an hour archive gets the hour archive's poll type plus SetParams and
        /// EquipCustomizing. EquipEvents, ColdWater and the other flags are added only if their
        /// Allow* checks pass.
        /// </summary>
        public PollDataTypeEnum GetAllowPollData()
        {
            PollDataTypeEnum pollDataType = PollDataTypeEnum.None;

            foreach (ArchiveTypeEnum at in PollDataCommonHelper.ArchiveTypesAtPollOrder)
                if (AllowPollDataArchive(at))
                    pollDataType |= PollDataCommonHelper.GetPollDataType(at);

            if (Capability.HasFlag(EquipTypeCapabilityEnum.Params))
                pollDataType |= PollDataTypeEnum.SetParams | PollDataTypeEnum.EquipCustomizing;

            if (AllowPollDataEquipEvents())
                pollDataType |= PollDataTypeEnum.EquipEvents;

            if (AllowColdWater())
                pollDataType |= PollDataTypeEnum.ColdWater;

            if (AllowEquipDatabaseParams())
                pollDataType |= PollDataTypeEnum.EquipDatabaseParams;

            if (AllowSetDataColdWater())
                pollDataType |= PollDataTypeEnum.SetDataColdWater;

            if (AllowSetDateTime())
                pollDataType |= PollDataTypeEnum.TimeSync;

            return pollDataType;
        }

        /// <summary>
        /// Converts the archive type to its span and reuses the span overload, so it returns null
        /// despite its signature when no table serves that span.
        /// </summary>
        public TableInfo FindArchiveTable(ArchiveTypeEnum archiveType) => FindArchiveTable(ArchiveTimeSpan.FromArchiveType(archiveType));

        /// <summary>
        /// The hook result wins. Otherwise the first table with IsArchive set and an equal Span is
        /// returned, in Tables enumeration order.
        /// </summary>
        public virtual TableInfo? FindArchiveTable(ArchiveTimeSpan archiveTimeSpan)
        {
            TableInfo? ti = OnFindArchiveTable(archiveTimeSpan);

            if (ti is null)
                return Tables.Values.FirstOrDefault(c => c.IsArchive && c.Span == archiveTimeSpan);

            return ti;
        }

        protected virtual TableInfo OnFindArchiveTable(ArchiveTimeSpan archiveTimeSpan) => null;

        /// <summary>
        /// Builds the name from the type code, the archive table kind and the postfix set by
        /// DefineTable. For an hour archive defined without an explicit postFix, the Natural kind
        /// gives "Table_&lt;code&gt;_Natural_Hour".
        /// </summary>
        public static String GetArchiveTableName(TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType) => $"Table_{tableInfo.EquipTypeInfo.Code.ToString()}_{archiveTableType.ToString()}_{tableInfo.Postfix}";

        public static String GetCurrentTableName() => "Table_CurVal_Params";

        public static String GetLoRaTableName() => "Table_LoRa_Messages";

        public virtual Int32 GetFirstStage() => 0;

        /// <summary>
        /// Null means no field-specific settings; the method is virtual so a type can derive them
        /// from the device settings.
        /// </summary>
        public virtual TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings) => null;

        
        // Методы описания и инициализации измеряемых параметров.
        #region описания и инициализации измеряемых параметров

        protected void DefineMeasureSystem(MeasureSystem measureSystem) => measureSystems.Add(measureSystem);

        protected void DefineMeasureChannelGroup(MeasureChannelGroup measureChannelGroup) => measureChannelGroups.Add(measureChannelGroup);

        /// <summary>
        /// Adds the channel to this type, and to the channel list of its system and of its group
        /// when those are set, so those objects can list their channels. There is no duplicate
        /// check, so defining the same channel twice lists it twice.
        /// </summary>
        protected void DefineMeasureChannel(MeasureChannel measureChannel)
        {
            measureChannels.Add(measureChannel);

            if (measureChannel.System is not null)
                measureChannel.System.channels.Add(measureChannel);

            if (measureChannel.Group is not null)
                measureChannel.Group.channels.Add(measureChannel);
        }

        protected MeasureParam DefineMeasureParam(MeasureParam measureParam)
        {
            // The owner and channel link are set before the duplicate check. A rejected parameter
            // therefore stays attached to its channel.
            measureParam.EquipTypeInfo = this;

            if (measureParam.Channel is not null)
                measureParam.Channel.measureParams.Add(measureParam);

            // Names must be unique within a type, and a duplicate throws. Param ids are not
            // checked for duplicates: a later parameter silently replaces an earlier one in the id
            // lookup.
            if (measureParams.ContainsKey(measureParam.Name))
                throw new Exception($"Дублирование измеряемого параметра. Тип прибора - '{Name}'. Измеряемый параметр - '{measureParam.Name}'.");

            measureParams[measureParam.Name] = measureParam;
            if (measureParam.EquipTypeParamId is not null) 
                measureParamsByEquipTypeParamId[(Int32)measureParam.EquipTypeParamId] = measureParam;

            // Returns the same instance so the caller can keep a reference to the parameter it
            // just defined.
            return measureParam;
        }
        #endregion

        // Методы описания и инициализации настроек.
        #region описания и инициализации настроек

        protected EquipSettingParam DefineSettings(EquipSettingParam equipSettingParam)
        {
            // Only parameters with a positive id get an automatic read order. Zero or negative ids
            // stay unordered, and GetEquipSettingParams then never reads them.
            if (equipSettingParam.ReadOrder is null && equipSettingParam.ParamId > 0)
                equipSettingParam.ReadOrder = EquipSettings.GetNextReadOrder();

            // The setting is added even when ReadOrder stays null. It is then listed in
            // EquipSettings and receives defaults through SetDefaultEquipSettingValues, but it is
            // not requested from the device.
            EquipSettings.InnerList.Add(equipSettingParam);

            // A setting named "SerialNumber" also defines a measure parameter of the same name.
            // Defining a second such setting throws a duplicate error in DefineMeasureParam.
            if (equipSettingParam.ParamId != 0 && equipSettingParam.Name == "SerialNumber")
                DefineMeasureParam(new MeasureParam(
                    name: "SerialNumber",
                    equipSettingParam.ParamId,
                    CommonParamEnum.SerialNumber));

            // The same instance is returned, with ReadOrder filled in when the rule above applied.
            return equipSettingParam;
        }
        #endregion

        // Методы описания и инициализации архивов.
        #region описания и инициализации архивов

        /// <summary>
        /// Стандартный метод описания архива.
        /// </summary>
        /// <param name="table">Описываемый архив.</param>
        /// <param name="tableSource">Архив-кандидат на основу поля описываемого архива.</param>
        /// <param name="postFix">Альтернативный постфикс.</param>
        protected TableInfo DefineTable(TableInfo table, TableInfo? tableSource = null, String? postFix = null)
        {
            // When a source table is given, its fields, integrators and event pairs are copied
            // into new collections, and OnDefineTable is not called.
            table.EquipTypeInfo = this;

            if (tableSource is not null)
            {
                // ToList gives this table new lists, but the field, integrator and event-pair
                // objects inside are the same objects the source table holds.
                table.Fields = new ReadOnlyCollection<TableFieldInfo>(tableSource.Fields.ToList());
                table.Integrators = new ReadOnlyCollection<TableIntegrator>(tableSource.Integrators.ToList());
                table.EventPairs = new ReadOnlyCollection<TableEventPair>(tableSource.EventPairs.ToList());
            }

            else
            {
                // The args carry the table being defined, so OnDefineTable can read its key type
                // and span while it fills the field, integrator and event-pair lists.
                DefineTableEventArgs args = new DefineTableEventArgs(table);

                OnDefineTable(args);

                if (args.Fields.Count > 0)
                {
                    // A key column is inserted first when it is missing. Time-keyed tables get
                    // "Time" and index-keyed tables get "Index". An empty field list gets no key
                    // column.
                    if (table.KeyType == TableKeyTypeEnum.Time && args.Fields[0].Name != "Time")
                        args.Fields.Insert(0, new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    else if (table.KeyType == TableKeyTypeEnum.Index && args.Fields[0].Name != "Index")
                        args.Fields.Insert(0, new TableFieldInfo("Index", TableFieldDataType.Int32));
                }

                // The lists from args are wrapped as read-only collections rather than copied, so
                // from here on the table reaches them only through these wrappers.
                table.Fields = new ReadOnlyCollection<TableFieldInfo>(args.Fields);
                table.Integrators = new ReadOnlyCollection<TableIntegrator>(args.Integrators);
                table.EventPairs = new ReadOnlyCollection<TableEventPair>(args.EventPairs);
            }

            // Adding a second table with the same ParamId throws, and so does adding a second
            // archive of the same type.
            tables.Add(table.ParamId, table);

            // An archive table whose span has no archive type, or maps to None, is handled like an
            // ordinary table. It is not entered in archives, so FindTotalIntegrator does not
            // search it, and it gets the Id postfix.
            if (table.IsArchive && ArchiveTimeSpan.GetArchiveType(table.Span) is ArchiveTypeEnum at && at != ArchiveTypeEnum.None)
            {
                archives.Add(at, table);
                // Archive tables are suffixed with their archive type and other tables with
                // Id<ParamId>. A non-blank postFix overrides both. For example, ParamId 7 gives
                // "Id7".
                table.Postfix = at.ToString();
            }

            else
                table.Postfix = $"Id{table.ParamId.ToString()}";
            
            // A non-blank postFix replaces the computed postfix after the archive is registered,
            // so it changes the table name but not the archive key.
            if (!postFix.IsNullOrWhiteSpace())
                table.Postfix = postFix;

            return table;
        }

        /// <summary>
        /// Empty in the base class. Without an override, a table defined without a source gets no
        /// fields, and no key column is inserted because the field list is empty.
        /// </summary>
        internal virtual void OnDefineTable(DefineTableEventArgs args)
        {
        }
        #endregion

        // Методы описания и инициализации текущих измеряемых параметров.
        #region описания и инициализации текущих измеряемых параметров

        internal virtual void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
        }

        /// <summary>
        /// These present-row hooks are empty in the base class and internal, so only types in this
        /// assembly can override them.
        /// </summary>
        internal virtual void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
        }

        internal virtual void OnMakePresentRowEnd(MakePresentRowEventArgs args)
        {
        }
        #endregion

        // Методы технологического времени.
        #region технологического времени

        /// <summary>
        /// Возвращает значение измеряемого параметра из настроек прибора. Если параметр неопределён, возвращается null.
        /// В настройках прибора может найтись параметр с конфликтующим значением, выбор будет не справедлив.
        /// </summary>
        /// <param name="nameOfMeasureParam">Имя измеряемого параметра.</param>
        /// <param name="equipSettingsInfo">Информация об используемых настройках прибора.</param>
        public String GetMeasureParamValueFromEquipSettings(String nameOfMeasureParam, EquipSettingsInfo? equipSettingsInfo)
        {
            // Only current-type measure parameters that have an id are looked up. The first
            // setting with that id is used.
            if (equipSettingsInfo is not null && MeasureParams.TryGetValue(nameOfMeasureParam, out MeasureParam measureParam) && 
                measureParam.EquipTypeParamId is not null && measureParam.Type.HasFlag(MeasureTypeEnum.Current))
            {
                // The setting is matched by ParamId, not by name, so the value comes from
                // whichever setting shares the parameter's device id, whatever that setting is
                // called.
                EquipSettingParam? esParam = EquipSettings.InnerList.FirstOrDefault(c => c.ParamId == measureParam.EquipTypeParamId);
                if (esParam is not null)
                    return equipSettingsInfo[esParam.Name];
            }

            return null;
        }

        /// <summary>
        /// Null in the base class, which sends GetContractTimeInfo to the settings-based
        /// calculation.
        /// </summary>
        protected virtual ContractTimeInfo OnGetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            return null;
        }

        public ContractTimeInfo GetContractTimeInfo(EquipSettingsInfo equipSettingsInfo)
        {
            ContractTimeInfo ctInfo = OnGetContractTimeInfo(equipSettingsInfo);
            if (ctInfo is null)
            {
                // Each value from the settings replaces the default only when it parses and is in
                // range. Month must be 1 to 12 and day 1 to 31. Time may be a whole hour from 0 to
                // 23, or any invariant TimeSpan text such as "06:30".
                Int32 month = ContractTimeInfo.Default.Month;
                Int32 day = ContractTimeInfo.Default.Day;
                TimeSpan time = ContractTimeInfo.Default.TimeSpan;

                if (equipSettingsInfo is not null)
                {
                    // The three names must match measure parameters defined by the subclass that
                    // have the Current flag and a device id. When one is missing, its value from
                    // ContractTimeInfo.Default stays.
                    String txtMeasureValue = GetMeasureParamValueFromEquipSettings("ContractMonth", equipSettingsInfo);
                    if (txtMeasureValue is not null && Int32.TryParse(txtMeasureValue, out Int32 i) && i >= 1 && i <= 12)
                        month = i;

                    txtMeasureValue = GetMeasureParamValueFromEquipSettings("ContractDay", equipSettingsInfo);
                    if (txtMeasureValue is not null && Int32.TryParse(txtMeasureValue, out i) && i >= 1 && i <= 31)
                        day = i;

                    txtMeasureValue = GetMeasureParamValueFromEquipSettings("ContractTime", equipSettingsInfo);
                    if (txtMeasureValue is not null)
                    {
                        // A plain integer is read as a whole hour, so "6" gives 06:00 while "24"
                        // keeps the default. An integer string never reaches TimeSpan.TryParse,
                        // and non-integer text that parses as a TimeSpan is used as parsed,
                        // without a range check.
                        if (Int32.TryParse(txtMeasureValue, out i))
                        {
                            if (i >= 0 && i <= 23)
                                time = new TimeSpan(i, 0, 0);
                        }
                        else
                        {
                            if (TimeSpan.TryParse(txtMeasureValue, CultureInfo.InvariantCulture, out TimeSpan ts))
                                time = ts;
                        }
                    }
                }

                ctInfo = new ContractTimeInfo(month, day, time);
            }

            return ctInfo;
        }

        /// <summary>
        /// Выдаёт описание времени таблицы по настройкам прибора и информации о таблице.
        /// </summary>
        /// <param name="equipSettingsInfo">Настройки прибора.</param>
        /// <param name="tableInfoBag">Информация о таблице.</param>
        public TableContractTimeInfo GetTableContractTime(EquipSettingsInfo? equipSettingsInfo, TableInfoBag tableInfoBag)
        {
            // Null settings use EquipSettingDefaultTime as the start, and GetContractTimeInfo then
            // gives the hook's result or the defaults.
            DateTime timeStart = equipSettingsInfo is not null ? equipSettingsInfo.TimeStart : EquipSettingsInfo.EquipSettingDefaultTime;
            ContractTimeInfo ctInfo = GetContractTimeInfo(equipSettingsInfo);
            TableRowTimeTypeEnum tableRowTimeType = GetTableRowTimeType(tableInfoBag.TableInfo);
            ArchiveTimeSpan timeSpan = tableInfoBag.UsedSpan;

            // The span comes from the bag's UsedSpan, not from the table, so a bag can carry a
            // span different from TableInfo.Span.
            return TableContractTimeInfo.GetTableContractTime(timeStart, ctInfo, tableRowTimeType, timeSpan);
        }

        /// <summary>
        /// Выдаёт список описаний времени таблицы по настройкам прибора и информации о таблице.
        /// Позволяет сэкономить при обработке списка настроек.
        /// </summary>
        /// <param name="equipSettingList">Список настроек приборов.</param>
        /// <param name="tableInfoBag">Информация о таблице.</param>
        public List<TableContractTimeInfo> GetTableContractTimes(List<EquipSettingsInfo> equipSettingList, TableInfoBag tableInfoBag)
        {
            // The row time type is computed once for the whole list because it depends only on the
            // table. Each settings entry gives one result, in input order.
            List<TableContractTimeInfo> result = new List<TableContractTimeInfo>();
            TableRowTimeTypeEnum tableRowTimeType = GetTableRowTimeType(tableInfoBag.TableInfo);

            foreach (EquipSettingsInfo equipSettings in equipSettingList)
                result.Add(
                    TableContractTimeInfo.GetTableContractTime(
                        equipSettings.TimeStart,
                        GetContractTimeInfo(equipSettings),
                        tableRowTimeType,
                        tableInfoBag.UsedSpan));

            return result;
        }

        /// <summary>
        /// Unknown in the base class, which lets GetTableKeyType fall through to the array-format
        /// rule.
        /// </summary>
        protected virtual TableKeyTypeEnum OnGetTableKeyType(Int32 paramId, Int32 paramArrayFormat) => TableKeyTypeEnum.Unknown;

        /// <summary>
        /// Both public overloads wrap their input in a TableParamInfo and share the private
        /// resolver below.
        /// </summary>
        public TableKeyTypeEnum GetTableKeyType(DbEquipTypeParam dbEquipTypeParam) => GetTableKeyType(new TableParamInfo(dbEquipTypeParam));

        public TableKeyTypeEnum GetTableKeyType(ParamDef param) => GetTableKeyType(new TableParamInfo(param));

        private TableKeyTypeEnum GetTableKeyType(TableParamInfo tableParamInfo)
        {
            // A table that is already defined always wins over the override and the format-based
            // guess.
            if (tables.TryGetValue(tableParamInfo.Id, out TableInfo tableInfo))
                return tableInfo.KeyType;

            TableKeyTypeEnum keyType = OnGetTableKeyType(tableParamInfo.Id, tableParamInfo.ArrayFormat);
            if (keyType != TableKeyTypeEnum.Unknown)
                return keyType;

            // These two array formats are the ones treated as time-keyed. Every other format,
            // including 0, falls to Index.
            return tableParamInfo.ArrayFormat == 62 || tableParamInfo.ArrayFormat == 63
                ? TableKeyTypeEnum.Time
                : TableKeyTypeEnum.Index;
        }

        /// <summary>
        /// Empty in the base class, so GetTableSpan falls back to the table's own span.
        /// </summary>
        protected virtual ArchiveTimeSpan OnGetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo? tableInfo, TableParamInfo? tableParamInfo) => ArchiveTimeSpan.Empty;

        public ArchiveTimeSpan GetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo? tableInfo, ParamDef? paramDef) => GetTableSpan(equipSettingsInfo, tableInfo, (paramDef is null) ? null : new TableParamInfo(paramDef));

        /// <summary>
        /// When only a table is given, a TableParamInfo is built from its ParamId with every other
        /// member zero, so the hook always sees the table's id. The order is hook, then
        /// TableInfo.Span. With no table and no hook result, the answer is ArchiveTimeSpan.Empty.
        /// </summary>
        public ArchiveTimeSpan GetTableSpan(EquipSettingsInfo equipSettingsInfo, TableInfo? tableInfo, TableParamInfo? tableParamInfo = null)
        {
            if (tableInfo is not null && tableParamInfo is null)
                tableParamInfo = new TableParamInfo(tableInfo.ParamId, 0, 0, 0, 0);

            ArchiveTimeSpan span = OnGetTableSpan(equipSettingsInfo, tableInfo, tableParamInfo);
            if (span == ArchiveTimeSpan.Empty && tableInfo is not null)
                span = tableInfo.Span;

            return span;
        }

        protected virtual TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo) => TableRowTimeTypeEnum.Unknown;

        /// <summary>
        /// Returns the hook result directly with no fallback, so a type without an override reports
        /// Unknown for every table.
        /// </summary>
        public TableRowTimeTypeEnum GetTableRowTimeType(TableInfo tableInfo) => OnGetTableRowTimeType(tableInfo);

        protected virtual TableKey? OnGetFirstRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, TableParamInfo? tableParamInfo) => null;

        /// <summary>
        /// A null paramDef passes a null TableParamInfo, which only the hook receives.
        /// </summary>
        public TableKey GetFirstRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, ParamDef paramDef) => GetFirstRowKey(equipDef, rowKey, tableInfo, archiveTimeSpan, (paramDef is null) ? null : new TableParamInfo(paramDef));

        private TableKey GetFirstRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, TableParamInfo? tableParamInfo)
        {
            // Index keys are already exact row positions, so they are returned unchanged. Only
            // time keys are aligned to the start of their span.
            if (rowKey.Type == TableKeyTypeEnum.Index)
                return rowKey;

            // For time keys the hook is asked first, and a non-null result is returned unchanged.
            TableKey firstRowKey = OnGetFirstRowKey(equipDef, rowKey, tableInfo, archiveTimeSpan, tableParamInfo);
            if (firstRowKey is null && tableInfo is not null)
            {
                // A table whose key type differs from the requested key's type cannot align it, so
                // null is returned. The request's key is not passed through in that case.
                if (tableInfo.KeyType != rowKey.Type)
                    return null;

                // The span passed in takes priority over the table's own span. If both are Empty,
                // the raw rowKey is used as is.
                if (archiveTimeSpan != ArchiveTimeSpan.Empty)
                    firstRowKey = new TableKey(new ArchiveTimeStamp(archiveTimeSpan, rowKey.GetTime()).Time);

                else if (tableInfo.Span != ArchiveTimeSpan.Empty)
                    firstRowKey = new TableKey(new ArchiveTimeStamp(tableInfo.Span, rowKey.GetTime()).Time);
            }

            // Reached when tableInfo is null or neither span is set; the requested key is then
            // returned without alignment.
            if (firstRowKey is null)
                firstRowKey = rowKey;

            return firstRowKey;
        }

        protected virtual TableKey? OnGetNextRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, TableParamInfo? tableParamInfo) => null;

        public TableKey GetNextRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, ParamDef paramDef) => GetNextRowKey(equipDef, rowKey, tableInfo, archiveTimeSpan, (paramDef is null) ? null : new TableParamInfo(paramDef));

        private TableKey GetNextRowKey(EquipDef equipDef, TableKey rowKey, TableInfo tableInfo, ArchiveTimeSpan archiveTimeSpan, TableParamInfo? tableParamInfo)
        {
            // Index keys skip the hook and every span rule, so index 5 becomes 6.
            if (rowKey.Type == TableKeyTypeEnum.Index)
                return new TableKey(rowKey.GetIndex() + 1);

            // For time keys the hook decides first, and a non-null key from it is final.
            TableKey nextRowKey = OnGetNextRowKey(equipDef, rowKey, tableInfo, archiveTimeSpan, tableParamInfo);
            if (nextRowKey is null && tableInfo is not null)
            {
                if (tableInfo.KeyType != rowKey.Type)
                    return null;

                // When there is no override, the next key steps one span back in time. This means
                // time-keyed archives are walked from newer rows to older ones, while index keys
                // go forward by one.
                if (archiveTimeSpan != ArchiveTimeSpan.Empty)
                    nextRowKey = new TableKey(ArchiveTimeStamp.Move(archiveTimeSpan, rowKey.GetTime(), -1));

                else if (tableInfo.Span != ArchiveTimeSpan.Empty)
                    nextRowKey = new TableKey(ArchiveTimeStamp.Move(tableInfo.Span, rowKey.GetTime(), -1));
            }

            // This is the last resort when neither the override nor a table span gives a key.
            // ArrayPeriod 0, 1 and 2 step back one hour, one day and one month. Any other period
            // leaves the key null, and callers must handle that null.
            if (nextRowKey is null && tableParamInfo is not null)
            {
                // For example, with ArrayPeriod 0 a key at 10:00 steps to 09:00. The time is only
                // moved, with no alignment to the start of the period.
                DateTime time = rowKey.GetTime();

                switch (tableParamInfo.Value.ArrayPeriod)
                {
                    case 0:
                        nextRowKey = new TableKey(time.AddHours(-1));
                        break;

                    case 1:
                        nextRowKey = new TableKey(time.AddDays(-1));
                        break;

                    case 2:
                        nextRowKey = new TableKey(time.AddMonths(-1));
                        break;
                }
            }

            // Null is possible here only for time keys: when the table's key type differs, or when
            // no hook, span or known ArrayPeriod applies.
            return nextRowKey;
        }

        public TimeSpan GetTableCreatingRowTime(TableInfo tableInfo, EquipDef equipDef)
        {
            TimeSpan? creatingRowTime = OnGetTableCreatingRowTime(tableInfo, equipDef);
            if (creatingRowTime is null)
            {
                creatingRowTime = DefaultCreatingRowTime;

                // A null table is accepted and keeps the one-minute default.
                if (tableInfo is not null)
                    if (tableInfo.CreatingRowTime is not null)
                        creatingRowTime = tableInfo.CreatingRowTime.Value;
            }

            // The override wins, then the table's own value, then one minute.
            return (TimeSpan)creatingRowTime;
        }

        /// <summary>
        /// Null in the base class. A non-null value from an override is used as is and takes
        /// priority over the table setting.
        /// </summary>
        protected virtual TimeSpan? OnGetTableCreatingRowTime(TableInfo tableInfo, EquipDef equipDef) => null;
        #endregion

        // Методы обработки интеграторов.
        #region обработки интеграторов

        protected virtual TableIntegratorBag? OnFindTotalIntegrator(TableInfo tableInfo, TableIntegrator integrator) => null;

        public TableIntegratorBag? FindTotalIntegrator(TableInfo tableInfo, TableIntegrator integrator)
        {
            TableIntegratorBag? tib = OnFindTotalIntegrator(tableInfo, integrator);

            // The lookup first searches this table for a delta integrator of the same measure
            // parameter, and then searches every archive of the type. The first match is used, in
            // dictionary order.
            if (tib is null && integrator.DeltaField.MeasureParam is not null)
            {
                // This table is searched before the other archives, so a matching delta integrator
                // on the same table wins over one elsewhere.
                TableIntegrator? ti = tableInfo.Integrators.FirstOrDefault(c => c.Type == TableIntegratorTypeEnum.MakeDelta && c.DeltaField.MeasureParam == integrator.DeltaField.MeasureParam);

                if (ti is not null)
                    tib = new TableIntegratorBag(tableInfo, ti);

                else
                {
                    // Archives are reached through the table's own EquipTypeInfo, set by
                    // DefineTable. Only archives registered under a known archive type are
                    // searched; plain tables are skipped.
                    foreach (KeyValuePair<ArchiveTypeEnum, TableInfo> kvp in tableInfo.EquipTypeInfo.archives)
                    {
                        ti = kvp.Value.Integrators.FirstOrDefault(c => c.Type == TableIntegratorTypeEnum.MakeDelta && c.DeltaField.MeasureParam == integrator.DeltaField.MeasureParam);

                        if (ti is not null)
                        {
                            tib = new TableIntegratorBag(kvp.Value, ti);
                            break;
                        }
                    }
                }
            }

            // Null when the hook gives nothing and the delta field has no measure parameter, or
            // when no MakeDelta integrator matches.
            return tib;
        }

        public TableInfo[] FindAnotherTablesWithTotalIntegrator(TableInfo tableInfo)
        {
            HashSet<TableInfo> tables = new HashSet<TableInfo>();

            // Only MakeTotal integrators are examined, each resolved through FindTotalIntegrator.
            // That lookup may return this same table, and such results are dropped below.
            foreach (TableIntegrator integrator in tableInfo.Integrators.Where(it => it.Type == TableIntegratorTypeEnum.MakeTotal))
            {
                TableIntegratorBag? tib = FindTotalIntegrator(tableInfo, integrator);

                // The result leaves out the table itself and any non-archive tables. The HashSet
                // removes duplicates.
                if (tib is not null && tib.Table != tableInfo && tib.Table.IsArchive)
                    tables.Add(tib.Table);
            }

            return tables.ToArray();
        }

        public TableFieldInfo? FindField(MeasureParam measureParam, TableInfo tableInfo, Boolean isTotal)
        {
            // A total integrator is preferred. If none exists, any integrator on the parameter is
            // used. When isTotal is true and no integrator exists, the result is null, because a
            // plain field never counts as a total.
            TableIntegrator? ti = tableInfo.Integrators.FirstOrDefault(it => it.DeltaField.MeasureParam == measureParam && it.Type == TableIntegratorTypeEnum.MakeTotal);

            if (ti is null)
                ti = tableInfo.Integrators.FirstOrDefault(it => it.DeltaField.MeasureParam == measureParam);

            if (ti is not null)
                return isTotal ? ti.TotalField : ti.DeltaField;

            // With no integrator, the first plain field bound to the parameter is returned for
            // delta requests.
            return isTotal ? null : tableInfo.Fields.FirstOrDefault(it => it.MeasureParam == measureParam);
        }
        #endregion

        // Методы описания и инициализации событий.
        #region описания и инициализации событий

        protected EquipEventGroup DefineEquipEventGroup(MeasureParam measureParam, EquipEventGroup equipEventGroup)
        {
            // A measure parameter can belong to only one event group, and a second assignment
            // throws. Group names must also be unique, because Add throws on a repeated name.
            if (measureParam.EventGroup is not null)
                throw new InvalidOperationException();

            // The owner is set before Add. A repeated group name therefore throws after the group
            // already points to this type and before the parameter is linked to the group.
            equipEventGroup.EquipTypeInfo = this;
            equipEventGroups.Add(equipEventGroup.Name, equipEventGroup);
            measureParam.EventGroup = equipEventGroup;

            return equipEventGroup;
        }

        internal virtual void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
        }

        /// <summary>
        /// The hook receives the raw value and format first, and any non-null result from it is
        /// returned without the built-in decoding.
        /// </summary>
        public EquipEventBitNumberGroup? GetEquipGroupValues(EquipEventGroup equipEventGroup, Object val, Boolean isCurrentValue, StatusWordFormatEnum statusWordFormat)
        {
            EquipEventBitNumberGroup equipEventBitNumberGroup = OnGetEquipGroupValues(equipEventGroup, val, isCurrentValue, statusWordFormat);

            // Built-in decoding runs only when the override returns null. A null or DBNull value,
            // or text that does not parse, gives a null result.
            if (equipEventBitNumberGroup is null)
            {
                if (val is not null && val is not DBNull)
                {
                    // Values read from archives are always decoded as binary, whatever format the
                    // parameter declares. The declared format applies only to current values.
                    if (!isCurrentValue)
                        statusWordFormat = StatusWordFormatEnum.Binary;

                    switch (statusWordFormat)
                    {
                        case StatusWordFormatEnum.Binary:
                            // A string of decimal digits is parsed as an unsigned 64-bit number. A
                            // sign, a separator or a value above UInt64.MaxValue leaves the result
                            // null.
                            if (VspCommonHelper.IsBitArrayConvertible(val))
                                equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(VspCommonHelper.GetBitArray(val)));
                            else if (val is String txtVal && txtVal.Length > 0 && txtVal.All(it => Char.IsDigit(it)) && UInt64.TryParse(txtVal, out UInt64 bits))
                                equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(VspCommonHelper.GetBitArray(bits)));

                            break;

                        case StatusWordFormatEnum.BitStringLowAtLeft:
                        case StatusWordFormatEnum.BitStringLowAtRight:
                            // Only strings made solely of 0 and 1 are decoded; any other
                            // character, an empty string or a non-string value leaves the result
                            // null.
                            if (val is not String bitString || bitString.Length <= 0 || !bitString.All(it => it == '1' || it == '0'))
                                break;

                            // The string is reversed so that index 0 holds the lowest bit. For
                            // example, "0010" read low-at-right becomes "0100", which sets bit 1.
                            if (statusWordFormat == StatusWordFormatEnum.BitStringLowAtRight)
                                bitString = new String(bitString.Reverse().ToArray());

                            equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(bitString.BitStringToBytes().GetBitArray()));

                            break;

                        case StatusWordFormatEnum.HexStringLowAtLeft:
                        case StatusWordFormatEnum.HexStringLowAtRight:
                            // The parity check runs before the "0x" prefix is stripped. A prefixed
                            // string therefore passes only when the full string, prefix included,
                            // has even length, for example "0x0A".
                            if (val is not String hexString || hexString.Length <= 0 || hexString.Length % 2 != 0)
                                break;

                            // Only a lowercase 0x prefix is removed; the remaining text goes to
                            // HexString.ToBytes.
                            if (hexString.StartsWith("0x"))
                                hexString = hexString.Remove(0, 2);

                            // When the low byte is on the right, the byte order is reversed before
                            // the bits are expanded. Bit order inside each byte is not changed.
                            if (statusWordFormat == StatusWordFormatEnum.HexStringLowAtRight)
                                equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(HexString.ToBytes(ref hexString).Reverse().ToArray().GetBitArray()));

                            else
                                equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, new BitNumberArray(HexString.ToBytes(ref hexString).GetBitArray()));

                            break;

                        case StatusWordFormatEnum.BitNumberStringSpace:
                            if (val is not String bitNumberStringSpace || bitNumberStringSpace.Length <= 0)
                                break;

                            // Tokens are bit numbers separated by spaces, and "-" tokens and
                            // non-numeric tokens are skipped, so "0 - 3" sets bits 0 and 3. A
                            // string with no valid token still yields a group with no bits set.
                            BitNumberArray bits4 = new BitNumberArray();
                            foreach (String token in bitNumberStringSpace.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                                if (token != "-" && Int32.TryParse(token, out Int32 num))
                                    bits4[num] = true;

                            equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, bits4);

                            break;

                        case StatusWordFormatEnum.BitNumberStringComma:
                        case StatusWordFormatEnum.BitNumberStringCommaBitPlusOne:
                            if (val is not String bitNumberStringComma || bitNumberStringComma.Length <= 0)
                                break;

                            // In the plain comma format, "1,3" sets bits 1 and 3, and non-numeric
                            // tokens are skipped without ending the loop. As with the space
                            // format, a string with no valid token gives an empty, non-null group.
                            BitNumberArray bits5 = new BitNumberArray();
                            foreach (String token in bitNumberStringComma.Split(',', StringSplitOptions.RemoveEmptyEntries))
                                if (Int32.TryParse(token, out Int32 num))
                                {
                                    // In the plus-one format, positions are numbered from 1, so
                                    // "1,3" sets bits 0 and 2. A number of 0 or less is dropped.
                                    if (statusWordFormat == StatusWordFormatEnum.BitNumberStringComma)
                                        bits5[num] = true;
                                    else
                                        if (num > 0)
                                        bits5[num - 1] = true;
                                }

                                equipEventBitNumberGroup = new EquipEventBitNumberGroup(equipEventGroup, bits5);

                            break;
                    }
                }
            }

            // Null when the format has no case above, such as Unknown, or when the value fails the
            // checks for its format.
            return equipEventBitNumberGroup;
        }

        protected virtual EquipEventBitNumberGroup? OnGetEquipGroupValues(EquipEventGroup equipEventGroup, Object val, Boolean isCurrentValue, StatusWordFormatEnum statusWordFormat) => null;

        /// <summary>
        /// Writes one line per set bit in the form "&lt;bit&gt; - &lt;event name&gt;", printing the
        /// bit in the value's Style. It uses the group's event for that bit number, or "&lt;нет
        /// описания&gt;" when none is defined. An empty bit set gives an empty string.
        /// </summary>
        public static String GetHint(EquipEventBitNumberGroup swValue)
        {
            StringBuilder sb = new StringBuilder();
            Int32 num;

            foreach (Int32 bitNumber in swValue.BitNumbers.GetNumbers())
            {
                if (sb.Length > 0)
                    sb.AppendLine();

                num = bitNumber;

                if (swValue.EquipEventGroup.EquipEvents.TryGetValue(num, out EquipEvent eventDesc))
                    sb.AppendFormat("{0} - {1}", BitNumberArray.NumToString(num, swValue.Style), eventDesc.Name);
                else
                    sb.AppendFormat("{0} - {1}", BitNumberArray.NumToString(num, swValue.Style), "<нет описания>");
            }

            return sb.ToString();
        }
        #endregion

        // Архивный, или сменный драйвер? Вот в чём один из вопросов прикладной философииии!
        public Boolean IsAsdvFormat(TableInfo tableInfo, GroupConnectionDef groupConnectionDef, EquipDef equipDef, AssvSysInfo? assvSysInfo)
        {
            // A connection flagged to skip this driver always gets false, before any type-specific
            // rule is applied.
            if (groupConnectionDef.Properties.HasFlag(DbGroupConnectionPropertyEnum.DontUseAsd))
                return false;

            // A connection type unknown to ConnectionTypeHelper, or one in another adapter group,
            // skips the whole check and reaches the final false.
            ConnectionTypeInfo ctInfo = ConnectionTypeHelper.FindConnectionType(groupConnectionDef.Type);

            if (ctInfo is not null && ctInfo.AdapterGroup == ConnectionAdapterGroupEnum.AssvAsev)
            {
                ReprealCodeEnum? reprealCode = assvSysInfo is null ? null : AssvHelper.GetReprealCode(assvSysInfo.DriverType);

                // An unknown or communicator driver code on the adapter side always gives false. A
                // null code, meaning no system info, continues but cannot match the cases below
                // that need a code.
                if (reprealCode is not null && (reprealCode == ReprealCodeEnum.Unknown || reprealCode == ReprealCodeEnum.Communicator))
                    return false;

                // Only the hour and day archives are ever routed to this driver. Every other table
                // reaches the final false.
                if (tableInfo == FindArchiveTable(ArchiveTypeEnum.Hour) || tableInfo == FindArchiveTable(ArchiveTypeEnum.Day))
                    switch (Code)
                    {
                        // Во всех случаях используем стандартный драйвер.
                        case EquipTypeCodeEnum.KM_5:
                        case EquipTypeCodeEnum.RM_5:
                            // These types need only a matching driver code; the bus address is not
                            // checked.
                            return reprealCode is not null && reprealCode == ReprealCode;

                        // Во всех случаях используем архивный драйвер.
                        case EquipTypeCodeEnum.SPG763:
                        // Every code in this list returns false for the hour and day archives,
                        // whatever the driver code or bus address.
                        case EquipTypeCodeEnum.SPE542:
                        case EquipTypeCodeEnum.Galleza_RS_URSV_010M:
                        case EquipTypeCodeEnum.GallezaRT:
                        case EquipTypeCodeEnum.Galleza_KG:
                        case EquipTypeCodeEnum.Mercury230:
                        case EquipTypeCodeEnum.ELF:
                        case EquipTypeCodeEnum.EscoT:
                        case EquipTypeCodeEnum.EscoT_MTR06:
                        case EquipTypeCodeEnum.TEM104:
                        case EquipTypeCodeEnum.Galleza_RO_2M:
                        case EquipTypeCodeEnum.Galleza_ER_Lite_M:
                        case EquipTypeCodeEnum.Multical602:
                        case EquipTypeCodeEnum.ApzTs11:
                        case EquipTypeCodeEnum.EU20M:
                        case EquipTypeCodeEnum.SPG742:
                        case EquipTypeCodeEnum.VKT_4:
                        case EquipTypeCodeEnum.VKT_4M:
                        case EquipTypeCodeEnum.VTD_UV:
                        case EquipTypeCodeEnum.Karat306:
                        case EquipTypeCodeEnum.Mayak302Art: // Захардкожено.
                        case EquipTypeCodeEnum.TEM104_TESMART:
                        case EquipTypeCodeEnum.TEM106:
                        case EquipTypeCodeEnum.TEM106_TESMART:
                        case EquipTypeCodeEnum.TMK_N12:
                        case EquipTypeCodeEnum.TMK_N13:
                        case EquipTypeCodeEnum.TMK_N1:
                        case EquipTypeCodeEnum.TMK_N2:
                        case EquipTypeCodeEnum.TMK_N3:
                        case EquipTypeCodeEnum.UNIMEX_KPR:
                        case EquipTypeCodeEnum.Galleza_SK:
                        case EquipTypeCodeEnum.TSRV_SMART: // Захардкожено.
                        case EquipTypeCodeEnum.TEM116:
                        case EquipTypeCodeEnum.SKU_01:
                        case EquipTypeCodeEnum.SA_94_1:
                        case EquipTypeCodeEnum.SA_94_2:
                        case EquipTypeCodeEnum.SA_94_2M:
                        case EquipTypeCodeEnum.SA_94_3:
                        case EquipTypeCodeEnum.SPT940:
                        case EquipTypeCodeEnum.TSRV_026M_03_50:
                        case EquipTypeCodeEnum.SPG763_1_2:
                        case EquipTypeCodeEnum.Multical601:
                        case EquipTypeCodeEnum.TMK_N5:
                        case EquipTypeCodeEnum.Multical66CDE:
                        case EquipTypeCodeEnum.Karat307:
                        case EquipTypeCodeEnum.MulticalIII:
                        case EquipTypeCodeEnum.Karat308:
                        case EquipTypeCodeEnum.MKTS_SB_04:
                        case EquipTypeCodeEnum.Mercury236:
                        case EquipTypeCodeEnum.TEM104M:
                        case EquipTypeCodeEnum.TEM104M1:
                        case EquipTypeCodeEnum.Mercury234:
                        case EquipTypeCodeEnum.MKTS_SB_05:
                        case EquipTypeCodeEnum.Galleza_RU:
                        case EquipTypeCodeEnum.Galleza_MR_URSV_7XX:
                        case EquipTypeCodeEnum.ADI: // Не совсем понятно, но пусть будет.
                        case EquipTypeCodeEnum.EK270_LIS200:
                        case EquipTypeCodeEnum.TSV:
                        case EquipTypeCodeEnum.VIST:
                        case EquipTypeCodeEnum.SKM_2:
                        case EquipTypeCodeEnum.Akron_01:
                        case EquipTypeCodeEnum.KSR_BI_03:
                        case EquipTypeCodeEnum.KM_5_6_I:
                        case EquipTypeCodeEnum.Magika:
                        case EquipTypeCodeEnum.Galleza_ASVD_010:
                        case EquipTypeCodeEnum.Teross_TM:
                        case EquipTypeCodeEnum.Irvis_RS_4:
                        case EquipTypeCodeEnum.Echo_R_02:
                        case EquipTypeCodeEnum.Echo_R_03_1:
                        case EquipTypeCodeEnum.Akron_02_2:
                        case EquipTypeCodeEnum.TV7M:
                        case EquipTypeCodeEnum.PulsarWaterMeter_V6:
                        case EquipTypeCodeEnum.PulsarGPRSRegistar_V2:
                        case EquipTypeCodeEnum.Pulsar2GSMRegistar:
                        case EquipTypeCodeEnum.PulsarWaterMeter_V1_9:
                        case EquipTypeCodeEnum.VTE_1_K12M:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V37:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V31:
                        case EquipTypeCodeEnum.PulsarRadio_24M:
                        case EquipTypeCodeEnum.Pulsar_16M:
                        case EquipTypeCodeEnum.Pulsar_2M:
                        case EquipTypeCodeEnum.Pulsar_4M:
                        case EquipTypeCodeEnum.Pulsar_6M:
                        case EquipTypeCodeEnum.Pulsar_10M:
                        case EquipTypeCodeEnum.VTE_1_P14XM_236:
                        case EquipTypeCodeEnum.STU_1_2:
                        case EquipTypeCodeEnum.VTE_2_P14XM_238:
                        case EquipTypeCodeEnum.VTE_1_K3_227:
                        case EquipTypeCodeEnum.VTE_2_P15XM_239:
                        case EquipTypeCodeEnum.VTE_1_P15XM_237:
                        case EquipTypeCodeEnum.VTE_1_P14XM_234:
                        case EquipTypeCodeEnum.VTE_1_P15XM_235:
                        case EquipTypeCodeEnum.VTE_1_P14X_229:
                        case EquipTypeCodeEnum.URG2KM_2:
                        case EquipTypeCodeEnum.URG2KM_3:
                        case EquipTypeCodeEnum.STU_1_3:
                        case EquipTypeCodeEnum.PulsarWaterMeter_V1_1:
                        case EquipTypeCodeEnum.Pulsar2GPRSRegistar:
                        case EquipTypeCodeEnum.WATERFLUX_3070:
                        case EquipTypeCodeEnum.PulsarWaterMeter_M:
                        case EquipTypeCodeEnum.PulsarGPRSRegistar_V3:
                        case EquipTypeCodeEnum.OPTIFLUX_2050:
                        case EquipTypeCodeEnum.OPTISONIC_3400:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V42:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V40:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V29: // Захардкожено.
                        case EquipTypeCodeEnum.Echo_R_03_2:
                        case EquipTypeCodeEnum.TERM_02:
                        case EquipTypeCodeEnum.TMK_N90:
                        case EquipTypeCodeEnum.TMK_N60:
                        case EquipTypeCodeEnum.Echo_As_01:
                        case EquipTypeCodeEnum.Echo_R_03_3:
                        case EquipTypeCodeEnum.Akron_02_1:
                        case EquipTypeCodeEnum.Akron_02_3:
                        case EquipTypeCodeEnum.VKG_2:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V45:
                        case EquipTypeCodeEnum.SPG740:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V44:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46_OD:
                        case EquipTypeCodeEnum.PulsarRegistar_3K_V1:
                        case EquipTypeCodeEnum.VKG_3T:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V46:
                        case EquipTypeCodeEnum.MasterFlow_MF_Ix:
                        case EquipTypeCodeEnum.UVP_280:
                        case EquipTypeCodeEnum.TEM104K:
                        case EquipTypeCodeEnum.PulsarHeatMeterMechanical_V15:
                        case EquipTypeCodeEnum.TSSh_1M_02:
                        case EquipTypeCodeEnum.PulsarWaterMeter_V1_20: // Захардкожено.
                        case EquipTypeCodeEnum.TST_1M:
                        case EquipTypeCodeEnum.Galleza_ER_Lite_M_bat:
                        case EquipTypeCodeEnum.Galleza_SK_bat:
                        case EquipTypeCodeEnum.Galleza_RG:
                        case EquipTypeCodeEnum.Piterflow_RS:
                        case EquipTypeCodeEnum.Piterflow_K:
                        case EquipTypeCodeEnum.Piterflow_T1:
                        case EquipTypeCodeEnum.Piterflow_T3:
                        case EquipTypeCodeEnum.Piterflow_SV:
                        case EquipTypeCodeEnum.SKM_2_V2:
                        case EquipTypeCodeEnum.APZ_3420:
                        case EquipTypeCodeEnum.NEO_TERM_EKT_PRO:
                        case EquipTypeCodeEnum.Galleza_ER_Lite_M_D:
                        case EquipTypeCodeEnum.UVR_011:
                        case EquipTypeCodeEnum.PulsarWaterMeterElectronic_V2:
                        case EquipTypeCodeEnum.PulsarWaterMeterElectronic_V1:
                        case EquipTypeCodeEnum.Mercury230_no_profile:
                        case EquipTypeCodeEnum.RT_05:
                        case EquipTypeCodeEnum.TVK_01:
                        case EquipTypeCodeEnum.TVK_02:
                        case EquipTypeCodeEnum.MICONT_186:
                        case EquipTypeCodeEnum.RusFlow:
                        case EquipTypeCodeEnum.TSRV_044_PRO:
                        case EquipTypeCodeEnum.PulsarHeatMeter_V9:
                        case EquipTypeCodeEnum.PulsarHeatMeterUltrasonic_V2:
                        case EquipTypeCodeEnum.PulsarHeatMeter_V8:
                        case EquipTypeCodeEnum.KaratCompact_2_223:
                        case EquipTypeCodeEnum.KaratCompact_2_213:
                        case EquipTypeCodeEnum.STREAMLUX_SLS_720F:
                        case EquipTypeCodeEnum.PulsarIoTReceiver:
                        case EquipTypeCodeEnum.PulsarIoTWaterMeter_V1: // Захардкожено.
                        case EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V2:
                        case EquipTypeCodeEnum.TSRV_024M_New:
                        case EquipTypeCodeEnum.PulsarRegistar_6K_V1:
                        case EquipTypeCodeEnum.SA_94_3A:
                        case EquipTypeCodeEnum.PulsarRegistar_3K_V2:
                        case EquipTypeCodeEnum.PulsarRegistar_10_16K_V1:
                        case EquipTypeCodeEnum.PulsarIoTWaterMeterElectronic_V1:
                        case EquipTypeCodeEnum.PulsarIoTRegistar_3K_V1:
                        case EquipTypeCodeEnum.PulsarIoTHeatMeterCompact_V1:
                        // The fallback search is ordered by the same comparers over system,
                        // channel and first common parameter, so the choice among equal candidates
                        // is stable between calls. CommonParams.First() throws on an empty list,
                        // so every candidate that reaches this ordering must carry at least one
                        // common parameter.
                        case EquipTypeCodeEnum.PulsarIoTRegistar_2K_V1:
                        case EquipTypeCodeEnum.PulsarIoTWaterMeterMini_V1:
                        case EquipTypeCodeEnum.PulsarIoTElectricMeter_1F4T_V1:
                        case EquipTypeCodeEnum.PulsarIoTElectricMeter_3F4T_V1:
                        case EquipTypeCodeEnum.PulsarIoTHeatDistributor_URT:
                        case EquipTypeCodeEnum.Esco_TM_3E:
                        case EquipTypeCodeEnum.Esco_Terra_M:
                        case EquipTypeCodeEnum.TSRV_043_New:
                        case EquipTypeCodeEnum.PulsarWaterMeterStandart:
                        case EquipTypeCodeEnum.PulsarWaterMeterStandartUltrasonic:
                        case EquipTypeCodeEnum.PulsarWaterMeterRS485:
                        case EquipTypeCodeEnum.TSRV_044_LITE:
                        case EquipTypeCodeEnum.PSCH4TM_05MK:
                        case EquipTypeCodeEnum.PulsarWaterMeterMini_V1:
                        case EquipTypeCodeEnum.PulsarWaterMeterMini_V2:
                        case EquipTypeCodeEnum.SVTU_10M_Mx:
                        case EquipTypeCodeEnum.SevenKT_442:
                        case EquipTypeCodeEnum.SevenKT_240:
                        case EquipTypeCodeEnum.SevenKT_444:
                        case EquipTypeCodeEnum.SevenKT_442_old:
                        case EquipTypeCodeEnum.Akron_01M:
                        case EquipTypeCodeEnum.PulsarHeatMeterStandart:
                        case EquipTypeCodeEnum.TS220_LIS200:
                        case EquipTypeCodeEnum.Teplo3:
                        case EquipTypeCodeEnum.Teplo3V:
                        case EquipTypeCodeEnum.Irga_2_OLD_AS485_Master:
                            return false;

                        // В этих случаях, при особом условии, используем стандартный драйвер.
                        case EquipTypeCodeEnum.SET4TM03:
                        case EquipTypeCodeEnum.Pch3Art:
                            // These types additionally require the default bus address, and only
                            // the day archive qualifies.
                            return reprealCode is not null && reprealCode == ReprealCode && equipDef.BusAddress == DefaultBusAddress &&
                                tableInfo == FindArchiveTable(ArchiveTypeEnum.Day);

                        // В этом особом случае, используем стандартный или протокольный драйвер.
                        case EquipTypeCodeEnum.TV7:
                            // Protocol 2 of this type is always handled without this driver.
                            if (equipDef.Protocol == 2) // Захардкожено.
                                return false;

                            // Other protocols follow the same rule as the default branch: a
                            // matching driver code and the default bus address, for either the
                            // hour or the day archive.
                            return reprealCode is not null && reprealCode == ReprealCode && equipDef.BusAddress == DefaultBusAddress;

                        // В этих особых случаях, используем стандартный драйвер.
                        default:
                            // Any type not listed explicitly needs a matching driver code and the
                            // default bus address.
                            return reprealCode is not null && reprealCode == ReprealCode && equipDef.BusAddress == DefaultBusAddress;
                    }
            }

            // Reached for connections outside the AssvAsev adapter group and for tables other than
            // the hour and day archives.
            return false;
        }

        public static ErrorEnum CheckEqualTypeAndSerialNumber(EquipTypeInfo equipTypeInfo, EquipDef equipDef, EquipSettingsInfo settings)
        {
            // The type derived from the version must equal this type. A missing Version setting is
            // treated as a mismatch and gives the same error.
            String version = settings["Version"];
            if (version is null ||
                equipTypeInfo.Code != EquipTypeHelper.GetEquipTypeByVersion(version, equipTypeInfo.SearchGroup, equipTypeInfo))
                return ErrorEnum.Err178;

            // The reported serial number comes from TempData, not from the settings values. A
            // missing key or a non-string value becomes null, which then matches only a null
            // stored serial number.
            String serialNumber = settings.TempData.TryGetValue("SerialNumber", out var serialNumberValue) && serialNumberValue is String serialNumberText ? serialNumberText : null;
            if (!EqualSerialNumbers(equipTypeInfo.SerialNumberType, equipDef.SerialNumber, serialNumber))
            {
                // For example, a stored "123(2)" and a reported "123" fail the first comparison,
                // then match at i = 2 by string equality, because "123(2)" does not parse as an
                // integer.
                Boolean errorNoAdd = true;

                // A stored serial number in the form "N(k)" can still match a device that reports
                // a bare "N". Suffixes from (1) to (99) are tried, and the check stops at the
                // first match.
                if (equipDef.SerialNumber is not null && equipDef.SerialNumber.Contains("(") && equipDef.SerialNumber.Contains(")") &&
                    serialNumber is not null && !serialNumber.Contains("(") && !serialNumber.Contains(")"))
                    for (Int32 i = 1; i < 100; i++)
                        if (EqualSerialNumbers(equipTypeInfo.SerialNumberType, equipDef.SerialNumber, serialNumber + $"({i})"))
                        {
                            errorNoAdd = false;
                            break;
                        }

                if (errorNoAdd)
                    return ErrorEnum.Err178;
            }

            return ErrorEnum.Ok;
        }

        public static Boolean EqualSerialNumbers(EquipSerialNumberTypeEnum serialNumberType, String? serialNumber1, String? serialNumber2)
        {
            // Numeric serial numbers are compared by value, so "00123" equals "123". If either
            // side does not parse, the comparison falls back to exact string equality, where two
            // nulls count as equal.
            if (serialNumberType == EquipSerialNumberTypeEnum.Number &&
                Decimal.TryParse(serialNumber1, NumberStyles.Integer, CultureInfo.InvariantCulture, out Decimal do1) &&
                Decimal.TryParse(serialNumber2, NumberStyles.Integer, CultureInfo.InvariantCulture, out Decimal do2))
                return do1 == do2;
            else
                return serialNumber1 == serialNumber2;
        }

        /// <summary>
        /// A null system gives null, and so do settings that fail the Extended check. allowSkip is
        /// not passed, so the SkipCheck flag on the settings is ignored here.
        /// </summary>
        public SchemeMeasureSystem? GetSchemeMeasureSystem(MeasureSystem measureSystem, EquipSettingsInfo equipSettings)
        {
            if (measureSystem is null)
                return null;

            if (CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.Extended) != EquipSettingsCheckResultEnum.Ok)
                return null;

            return OnGetSchemeMeasureSystem(measureSystem, equipSettings);
        }

        /// <summary>
        /// Null in the base class; GetMeasureParams builds the mapping automatically when it
        /// receives a null scheme system.
        /// </summary>
        protected virtual SchemeMeasureSystem? OnGetSchemeMeasureSystem(MeasureSystem measureSystem, EquipSettingsInfo equipSettings) => null;

        /// <summary>
        /// Возвращает описание соответствия измеряемых параметров, которыми будет опрашиваться прибор параметрам схемы опроса.
        /// </summary>
        /// <param name="scheme">Схема опроса.</param>
        /// <param name="system">Измерительная контура приборного учёта.</param>
        /// <param name="schemeMeasureSystem">Схема измерительной контуры приборного учёта.</param>
        public Dictionary<SchemeParamInfo, MeasureParamTuple>? GetMeasureParams(SchemeInfo scheme, MeasureSystem? system, SchemeMeasureSystem? schemeMeasureSystem)
        {
            // A scheme that is switched off gives null. A scheme type above Off uses its explicit
            // tuples. A null scheme, or any other type, builds the mapping automatically.
            if (schemeMeasureSystem is not null && schemeMeasureSystem.Type == SchemeTypeEnum.Off)
                return null;

            // The result maps each scheme parameter to a tuple of archive and current measure
            // parameters; scheme parameters with neither are absent.
            Dictionary<SchemeParamInfo, MeasureParamTuple> measureParams = new Dictionary<SchemeParamInfo, MeasureParamTuple>();
            MeasureParamTuple mpTuple = null;
            MeasureParam? mpArchive = null;
            MeasureParam? mpCurrent = null;

            // Схема описана классом MeasureParamTuple.
            if (schemeMeasureSystem is not null && schemeMeasureSystem.Type > SchemeTypeEnum.Off)
            {
                foreach (SchemeParamInfo schemeParam in scheme.AllSchemeParams)
                {
                    // In the explicit case every scheme parameter, visible or not, is looked up by
                    // channel key and common parameter type, and those without a tuple are left
                    // out.
                    mpTuple = schemeMeasureSystem.FindMeasureParamTuple(schemeParam.ChannelKey, schemeParam.CommonParam.Type);

                    if (mpTuple is not null)
                        measureParams[schemeParam] = mpTuple;
                }
            }

            // Схема строится автоматом.
            else
            {
                // These sets make sure each channel and each measure parameter is given out only
                // once. Channel parameters are taken before system parameters, so system-level
                // scheme parameters cannot claim them again.
                HashSet<MeasureChannel> addedChannels = new HashSet<MeasureChannel>();
                HashSet<MeasureParam> addedArchiveMeasureParams = new HashSet<MeasureParam>();
                HashSet<MeasureParam> addedCurrentMeasureParams = new HashSet<MeasureParam>();

                // Обход параметров каналов.
                foreach (SchemeChannelInfo schemeChannel in scheme.Channels.OrderBy(it => it, SchemeChannelComparer.Value))
                    foreach (MeasureChannelGroup mcg in measureChannelGroups)
                    {
                        // Every channel group is tried for each scheme channel, so one scheme
                        // channel can receive one measure channel from each group. A channel
                        // chosen once is recorded in addedChannels and cannot be chosen again.
                        MeasureChannel mc = GetDefaultMeasureChannel(schemeChannel, mcg, system, addedChannels);

                        if (mc is not null)
                        {
                            addedChannels.Add(mc);

                            // Scheme parameters are visited in SchemeParamComparer order and
                            // hidden ones are skipped, so earlier parameters claim measure
                            // parameters first.
                            foreach (SchemeParamInfo schemeParam in schemeChannel.SchemeParams.Values.OrderBy(it => it, SchemeParamComparer.Value))
                                if (schemeParam.Visible)
                                {
                                    mpTuple = null;

                                    // Archive and current candidates are picked separately, each
                                    // excluding what its own set already holds. A parameter
                                    // flagged as both Archive and Current can therefore fill both
                                    // sides of the same tuple.
                                    mpArchive = GetMeasureParam(schemeParam, MeasureTypeEnum.Archive, mc, addedArchiveMeasureParams);
                                    mpCurrent = GetMeasureParam(schemeParam, MeasureTypeEnum.Current, mc, addedCurrentMeasureParams);

                                    if (mpArchive is not null)
                                    {
                                        addedArchiveMeasureParams.Add(mpArchive);

                                        // The tuple is created only when one side is found. When
                                        // both sides are found, the second lookup returns the
                                        // tuple the first one created.
                                        if (!measureParams.TryGetValue(schemeParam, out mpTuple))
                                            measureParams[schemeParam] = mpTuple = new MeasureParamTuple();

                                        mpTuple.Archive = mpArchive;
                                    }

                                    if (mpCurrent is not null)
                                    {
                                        addedCurrentMeasureParams.Add(mpCurrent);

                                        if (!measureParams.TryGetValue(schemeParam, out mpTuple))
                                            measureParams[schemeParam] = mpTuple = new MeasureParamTuple();

                                        mpTuple.Current = mpCurrent;
                                    }
                                }
                        }
                    }

                // Обход параметров системы.
                foreach (SchemeParamInfo schemeParam in scheme.SchemeParams.Values.OrderBy(it => it, SchemeParamComparer.Value))
                    if (schemeParam.Visible)
                    {
                        mpTuple = null;

                        // System parameters use the system-wide search. It accepts parameters from
                        // any channel that lists the scheme channel type, or any parameter when
                        // the scheme parameter has no channel key, minus those already taken
                        // above.
                        mpArchive = GetMeasureParam(schemeParam, MeasureTypeEnum.Archive, system, addedArchiveMeasureParams);
                        mpCurrent = GetMeasureParam(schemeParam, MeasureTypeEnum.Current, system, addedCurrentMeasureParams);

                        if (mpArchive is not null)
                        {
                            addedArchiveMeasureParams.Add(mpArchive);

                            if (!measureParams.TryGetValue(schemeParam, out mpTuple))
                                measureParams[schemeParam] = mpTuple = new MeasureParamTuple();

                            mpTuple.Archive = mpArchive;
                        }

                        if (mpCurrent is not null)
                        {
                            addedCurrentMeasureParams.Add(mpCurrent);

                            if (!measureParams.TryGetValue(schemeParam, out mpTuple))
                                measureParams[schemeParam] = mpTuple = new MeasureParamTuple();

                            mpTuple.Current = mpCurrent;
                        }
                    }
            }

            return measureParams;
        }

        /// <summary>
        /// The hook result, even an empty list, replaces the built-in search; only null falls back
        /// to scanning the group's channels.
        /// </summary>
        public List<MeasureChannel> GetPossibleMeasureChannels(SchemeChannelInfo schemeChannel, MeasureChannelGroup group, MeasureSystem? system)
        {
            List<MeasureChannel> measureChannels = OnGetPossibleMeasureChannels(schemeChannel, group, system);

            if (measureChannels is null)
            {
                measureChannels = new List<MeasureChannel>();

                // A channel fits when it lists the scheme channel type and, when both a system and
                // a channel system are set, the two are equal.
                foreach (MeasureChannel mc in group.Channels)
                    if (mc.SchemeMeasureChannels is not null && mc.SchemeMeasureChannels.Contains(schemeChannel.Key.ChannelType))
                        if (system is null || mc.System is null || system == mc.System)
                            measureChannels.Add(mc);
            }

            return measureChannels;
        }


        protected virtual List<MeasureChannel> OnGetPossibleMeasureChannels(SchemeChannelInfo schemeChannel, MeasureChannelGroup group, MeasureSystem? system) => null;

        /// <summary>
        /// The hook is asked first with the set of used channels. Otherwise the first possible
        /// channel that is neither used nor flagged IsNotDefault is taken, ordered by system and
        /// then by channel with MeasureChannelBaseComparer.
        /// </summary>
        private MeasureChannel GetDefaultMeasureChannel(SchemeChannelInfo schemeChannel, MeasureChannelGroup group, MeasureSystem? system, HashSet<MeasureChannel> addedChannels)
        {
            MeasureChannel measureChannel = OnGetMeasureChannel(schemeChannel, group, system, addedChannels);

            if (measureChannel is null)
                measureChannel = GetPossibleMeasureChannels(schemeChannel, group, system)
                    .Where(it => !addedChannels.Contains(it) && !it.IsNotDefault)
                    .OrderBy(it => it.System, MeasureChannelBaseComparer.Value)
                    .ThenBy(it => it, MeasureChannelBaseComparer.Value)
                    .FirstOrDefault();

            return measureChannel;
        }

        protected virtual MeasureChannel OnGetMeasureChannel(SchemeChannelInfo schemeChannel, MeasureChannelGroup group, MeasureSystem? system, HashSet<MeasureChannel> addedChannels) => null;

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, the channel test passes when the scheme
        /// parameter has no channel key, when the parameter has no channel, or when that channel's
        /// SchemeMeasureChannels lists the key's channel type.
        /// </summary>
        public List<MeasureParam> GetPossibleMeasureParams(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureSystem? system)
        {
            List<MeasureParam> measureParams = new List<MeasureParam>();

            foreach (MeasureParam mp in MeasureParams.Values)
                if (mp.CommonParams is not null && mp.CommonParams.Contains(schemeParam.CommonParam.Type) && mp.Type.HasFlag(measureType))
                    if (system is null || mp.MeasureSystem is null || system == mp.MeasureSystem)
                        if (schemeParam.ChannelKey is null || mp.MeasureChannel is null || mp.MeasureChannel.SchemeMeasureChannels is not null && mp.MeasureChannel.SchemeMeasureChannels.Contains(schemeParam.ChannelKey.ChannelType))
                            measureParams.Add(mp);

            return measureParams;
        }

        /// <summary>
        /// Candidates flagged IsNoDefault or already taken are removed. The rest are ordered by
        /// system, channel and first common parameter, and the first is returned, or null when none
        /// remain.
        /// </summary>
        private MeasureParam GetMeasureParam(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureSystem? system, HashSet<MeasureParam> addedParams)
        {
            MeasureParam measureParam = OnGetMeasureParam(schemeParam, measureType, system, addedParams);

            if (measureParam is null)
                measureParam = GetPossibleMeasureParams(schemeParam, measureType, system)
                    .Where(it => !it.IsNoDefault)
                    .Where(it => addedParams is null || !addedParams.Contains(it))
                    .OrderBy(it => it.MeasureSystem, MeasureChannelBaseComparer.Value)
                    .ThenBy(it => it.MeasureChannel, MeasureChannelBaseComparer.Value)
                    .ThenBy(it => it.CommonParams.First(), CommonParamComparer.Value)
                    .FirstOrDefault();

            return measureParam;
        }

        protected virtual MeasureParam OnGetMeasureParam(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureSystem? system, HashSet<MeasureParam> addedParams) => null;

        /// <summary>
        /// Searches only the channel's own parameter list, which DefineMeasureParam fills for
        /// parameters whose Channel is set. Candidates are filtered by common parameter type and
        /// measure type flag.
        /// </summary>
        public List<MeasureParam> GetPossibleMeasureParams(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureChannel measureChannel)
        {
            // Null arguments throw NullReferenceException carrying the argument name.
            if (schemeParam is null)
                throw new NullReferenceException(nameof(schemeParam));

            if (measureChannel is null)
                throw new NullReferenceException(nameof(measureChannel));

            List<MeasureParam> measureParams = new List<MeasureParam>();

            foreach (MeasureParam mp in measureChannel.MeasureParams)
                if (mp.CommonParams is not null && mp.CommonParams.Contains(schemeParam.CommonParam.Type) && mp.Type.HasFlag(measureType))
                    measureParams.Add(mp);

            return measureParams;
        }

        /// <summary>
        /// Channel-scoped counterpart of the system overload: the hook first, then the first
        /// candidate that is not flagged IsNoDefault and not in addedParams, ordered by its first
        /// common parameter. A null addedParams excludes nothing.
        /// </summary>
        public MeasureParam? GetMeasureParam(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureChannel measureChannel, HashSet<MeasureParam>? addedParams)
        {
            if (schemeParam is null)
                throw new NullReferenceException(nameof(schemeParam));

            if (measureChannel is null)
                throw new NullReferenceException(nameof(measureChannel));

            MeasureParam mp = OnGetMeasureParam(schemeParam, measureType, measureChannel, addedParams);

            if (mp is null)
                mp = GetPossibleMeasureParams(schemeParam, measureType, measureChannel)
                    .Where(it => !it.IsNoDefault)
                    .Where(it => addedParams is null || !addedParams.Contains(it))
                    .OrderBy(it => it.CommonParams.First(), CommonParamComparer.Value)
                    .FirstOrDefault();

            return mp;
        }

        protected virtual MeasureParam OnGetMeasureParam(SchemeParamInfo schemeParam, MeasureTypeEnum measureType, MeasureChannel measureChannel, HashSet<MeasureParam>? addedParams) => null;

        /// <summary>
        /// Номер измерительного канала свыше 1024 в адаптере используется как признак добавления индивидуального номера устройства в таблице настроек. 
        /// </summary>
        /// <param name="paramChannelNumber">Номер измерительного канала.</param>
        public static Boolean IsNeedEnterChannel(Int32 paramChannelNumber) => paramChannelNumber > 1024;

        /// <summary>
        /// The base range for entered channel numbers is 0 to 65535; overrides can change it.
        /// </summary>
        public virtual Int32 GetMinEnterChannel() => 0;

        public virtual Int32 GetMaxEnterChannel() => 65535;

        /// <summary>
        /// All three edit permissions are off in the base class.
        /// </summary>
        public virtual Boolean IsEditableReadCode() => false;

        public virtual Boolean IsEditableWriteCode() => false;

        public virtual Boolean IsEditableChannelNumber() => false;

        public static String UpdateNameByChannel(String equipTypeParamName, String name, Int32 channelNumber)
        {
            // The prefix test ignores case, but the later comparison with == is ordinal and
            // case-sensitive. With base "T", the name "t, канал 2" passes the prefix test, fails
            // the exact comparison and has a different length, so it comes back unchanged. The
            // name "t" alone becomes "t, канал 5".
            if (name.StartsWith(equipTypeParamName, StringComparison.CurrentCultureIgnoreCase))
            {
                // Only an existing trailing ", канал N" with a numeric N is replaced. A name
                // exactly equal to the base gets the channel appended. Any other name is returned
                // unchanged. For example, "T, канал 2" with 5 becomes "T, канал 5".
                Int32 index = name.LastIndexOf(", канал ", StringComparison.CurrentCultureIgnoreCase);

                if (index >= 0 && name.Substring(0, index) == equipTypeParamName)
                {
                    String txtChannel = name.Substring(index).Replace(", канал ", "");

                    // Only a trailing number is accepted, so "T, канал 2a" fails TryParse and is
                    // returned unchanged.
                    if (txtChannel.Length > 0 && Int32.TryParse(txtChannel, out Int32 i))
                        return name.Substring(0, index) + $", канал {channelNumber}";
                }
                else if (name.Length == equipTypeParamName.Length)
                    return name + $", канал {channelNumber}";
            }

            return name;
        }

        // Методы обработки измеряемых параметров.
        #region обработки измеряемых параметров

        public IEnumerable<MeasureParam> GetMeasureParams() => MeasureParams.Values;

        /// <summary>
        /// The name passes through OnNormalizeMeasureParamName, which returns it unchanged by
        /// default. A null name also finds nothing because of the blank check.
        /// </summary>
        public MeasureParam? FindMeasureParam(String name)
        {
            String? normName = OnNormalizeMeasureParamName(name);

            // A null or blank normalized name finds nothing.
            if (!normName.IsNullOrWhiteSpace() && MeasureParams.TryGetValue(normName, out MeasureParam measureParam))
                return measureParam;

            return null;
        }

        protected virtual String? OnNormalizeMeasureParamName(String name) => name;

        /// <summary>
        /// The hook is tried first. A null from it falls back to the settings value of the measure
        /// parameter named nameOfCrc.
        /// </summary>
        public String GetCrc(EquipSettingsInfo equipSettingsInfo, String nameOfCrc)
        {
            String value = OnGetCrc(equipSettingsInfo, nameOfCrc);

            if (value is null)
                value = GetMeasureParamValueFromEquipSettings(nameOfCrc, equipSettingsInfo);

            return value;
        }

        protected virtual String OnGetCrc(EquipSettingsInfo equipSettingsInfo, String nameOfCrc) => null;

        /// <summary>
        /// There is no fallback here: without an override of OnGetSoftwareVersion the result is
        /// null.
        /// </summary>
        public String GetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) => OnGetSoftwareVersion(equipSettingsInfo);

        public virtual String OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo) => null;
        #endregion


        //
        // 2. Групповые методы и свойства.

        #region тексты приборов

        protected ReadOnlyDictionary<Int32, EquipTypeParamInfo> EquipTypeParamInfos
        {
            get
            {
                // In debug builds the dictionary is rebuilt on every access, so edits to the
                // definitions show up without a restart. Elsewhere it is built once and cached.
                if (VspGlobal.IsDebug || equipTypeParamInfos is null)
                {
                    DefineEquipTypeParamInfosEventArgs args = new DefineEquipTypeParamInfosEventArgs();
                    OnDefineEquipTypeParamInfos(args);
                    equipTypeParamInfos = new ReadOnlyDictionary<Int32, EquipTypeParamInfo>(args.EquipTypeParamInfos);
                }

                return equipTypeParamInfos;
            }
        }

        /// <summary>
        /// Cache behind EquipTypeParamInfos; it stays null until the first access.
        /// </summary>
        private ReadOnlyDictionary<Int32, EquipTypeParamInfo> equipTypeParamInfos;

        /// <summary>
        /// Returns false for an unknown id, with result left null. The first call may build the
        /// dictionary through OnDefineEquipTypeParamInfos.
        /// </summary>
        public Boolean TryGetEquipTypeParamInfo(Int32 paramId, out EquipTypeParamInfo result)
        {
            EquipTypeParamInfos.TryGetValue(paramId, out result);
            return result is not null;
        }

        protected virtual EquipTypeParamInfo OnGetEquipTypeParamInfo(Int32 paramId, EquipSettingsInfo equipSettingsInfo) => null;

        /// <summary>
        /// Unknown ids pass the value through unchanged; known ids defer to the info's Convert.
        /// </summary>
        public String ConvertEquipTypeParamValue(Int32 paramId, EquipSettingsInfo equipSettingsInfo, String value)
        {
            if (TryGetEquipTypeParamInfo(paramId, out EquipTypeParamInfo equipTypeParamInfo))
                return equipTypeParamInfo.Convert(value, equipSettingsInfo);

            return value;
        }

        /// <summary>
        /// Reverse of ConvertEquipTypeParamValue with the same lookup; unknown ids return the value
        /// unchanged.
        /// </summary>
        public String ConvertReverceEquipTypeParamValue(Int32 paramId, EquipSettingsInfo equipSettingsInfo, String value)
        {
            if (TryGetEquipTypeParamInfo(paramId, out EquipTypeParamInfo equipTypeParamInfo))
                return equipTypeParamInfo.ConvertReverce(value, equipSettingsInfo);

            return value;
        }

        /// <summary>
        /// Null for an unknown id; otherwise the info's Values are returned.
        /// </summary>
        public Dictionary<String, String>? GetEquipTypeParamValues(Int32 paramId, EquipSettingsInfo equipSettingsInfo)
        {
            if (TryGetEquipTypeParamInfo(paramId, out EquipTypeParamInfo equipTypeParamInfo))
                return equipTypeParamInfo.Values;

            return null;
        }

        /// <summary>
        /// Empty in the base class, so EquipTypeParamInfos is an empty dictionary unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void OnDefineEquipTypeParamInfos(DefineEquipTypeParamInfosEventArgs args)
        {
        }
        #endregion

        #region базы данных

        public ReadOnlyCollection<EquipDatabaseParam> EquipDatabaseParams
        {
            get {
                // This uses the same lazy rule as EquipTypeParamInfos: it is rebuilt on every
                // access in debug and cached otherwise. AllowEquipDatabaseParams reads this
                // property, so it can trigger the build.
                if (VspGlobal.IsDebug || equipDatabaseParams is null)
                {
                    DefineEquipDatabaseParamsEventArgs args = new DefineEquipDatabaseParamsEventArgs();
                    OnDefineEquipDatabaseParams(args);
                    equipDatabaseParams = new ReadOnlyCollection<EquipDatabaseParam>(args.EquipDatabaseParams);
                }

                return equipDatabaseParams;
            }
        }

        /// <summary>
        /// Cache behind EquipDatabaseParams; it stays null until the first access.
        /// </summary>
        private ReadOnlyCollection<EquipDatabaseParam> equipDatabaseParams;

        /// <summary>
        /// Empty in the base class, so AllowEquipDatabaseParams returns false for types that do not
        /// override this.
        /// </summary>
        protected virtual void OnDefineEquipDatabaseParams(DefineEquipDatabaseParamsEventArgs args)
        {
        }
        #endregion
    }
}
